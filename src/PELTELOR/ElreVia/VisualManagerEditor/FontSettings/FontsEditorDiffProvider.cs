/*
 * Builds the compare tree for the font settings of visual manager objects and turns accepted
 * differences into recorded modifications. GetTree creates a root that holds a language list and,
 * when available, a general font settings category. CanAcceptSingle and AcceptSingle then classify
 * each selected node pair as a simple value change, an insertion (left side missing) or a deletion
 * (right side missing). Accepted changes go into one modifications table shared with the setting
 * nodes, and Finish writes that table into the target object only on commit. Parent nodes are
 * found through the viewer that hosts this provider.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    internal class FontsEditorDiffProvider : IDiffGenericSnippetProvider
    {
        #region Data

        /// <summary>
        /// One table per provider instance collects accepted changes until Finish. IsDirty reports
        /// from it, and the SettingDiffNode built in CreateFontSettingNodes receives it too.
        /// </summary>
        private IDiffGenericModificationsTable _modifications
            = APEnvironment.CreateDiffGenericModificationsTable();

        /// <summary>
        /// Stored and returned unchanged; no other code in this class reads it.
        /// </summary>
        private IDiffGenericContentProviderBase _parent;
        public IDiffGenericContentProviderBase Parent
        {
            get
            {
                return this._parent;
            }
            set
            {
                this._parent = value;
            }
        }

        #endregion

        #region IDiffGenericSnippetProvider Members

        /// <summary>
        /// Gets the tree for a given object.
        /// </summary>
        /// <param name="obj">the visual manager object that (might) contain font settings.</param>
        /// <param name="ctx">passed on to the IDiffNodeBase.Setup method</param>
        /// <returns>the tree constructed from the objects</returns>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            Debug.Assert(obj != null, "obj != null");

            // An object that is not an IVisualManagerObject7 gets a root without a language list.
            IVisualManagerObject7 vmo = obj as IVisualManagerObject7;

            ILanguageFontsConfiguration LangFontObj = vmo?.LanguageFontsConfig;

            DiffNodeRoot root_ = new DiffNodeRoot(this, Strings.Fonts_EditorPage);
            if (vmo != null)
            {
                // Added even when LangFontObj is null, in which case the language list has no
                // children.
                root_.AddChild(CreateLanguageNodes(LangFontObj));
            }
            IVisualManagerObject10 vmo10 = obj as IVisualManagerObject10;
            IVisualManagerFontSettings FontSettingsObj = (vmo10 != null) ? vmo10.FontSettings : null;
            // Only IVisualManagerObject10 instances with non-null FontSettings get the general
            // category, and it always comes after the language list.
            if (FontSettingsObj != null)
            {
                root_.AddChild(CreateFontSettingNodes(FontSettingsObj));
            }

            return root_;
        }

        /// <summary>
        /// Operations after modification are finished on one object.
        /// </summary>
        /// <param name="obj">the object that was possibly modified (as given to <see cref="GetTree"/>)</param>
        /// <param name="commit">true for final commit; false if action was annullated</param>
        public void Finish(IObject obj, bool commit)
        {
            // On cancel, nothing is written to obj.
            if (!commit)
                return;

            this._modifications.AssignModifications(obj);
        }

        /// <summary>
        /// Checks whether possibly replaced or new snippets can be accepted.
        /// </summary>
        /// <param name="selection">selected node pair as given to the diff nodes by the engine</param>
        /// <returns>true if <see cref="IDiffGenericSnippetProvider.AcceptSingle"/> can be executed for the node or any of its children</returns>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            // Checked before the one-sided cases, so any pair of two simple value nodes is
            // acceptable.
            if (selection == null)
                throw new ArgumentNullException("selection");

            // delegate replacement to impl nodes
            if (IsSimpleValueModification(selection))
                return true;

            // delegate list modifications to impl nodes if necessary
            if (selection.Right == null)
                return CanDelete(selection.Left);
            // A pair present on both sides that is not a value pair, such as two categories or two
            // language nodes, is refused below.
            if (selection.Left == null)
                return CanInsert(selection.Right);

            // nothing else here
            return false;
        }

        /// <summary>
        /// Performs the modification action.
        /// </summary>
        /// <param name="selection">selected node pair as given to the diff nodes by the engine</param>
        /// <returns>true if possible children modifications were taken over</returns>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException("selection");

            // delegate list algorithm to impl nodes
            if (selection.Left == null)
                return Insert(selection);
            if (selection.Right == null)
                return this.Delete(selection);

            // simple value modification: replace instruction -> recursion
            if (IsSimpleValueModification(selection))
            {
                // Only recorded here; the target object changes when Finish commits the table.
                this._modifications.AcceptValueModification(selection);

                if (selection.Left is DiffNodeRoot && selection.Right is DiffNodeRoot)
                    return true;
            }
            // Value changes otherwise return false, so children are not reported as taken over.
            return false;
        }

        /// <summary>
        /// Checks whether there are modifications to write to the target file.
        /// </summary>
        /// <returns>false if there are no modifications to save on the target file</returns>
        public bool IsDirty()
        {
            return this._modifications.IsDirty();
        }

        #endregion

        #region helpers

        /// <summary>
        /// Insertable nodes are whole language nodes and categories directly under a language node
        /// (size factor or Font n). Categories elsewhere, such as the general font settings, are
        /// not insertable.
        /// </summary>
        private bool CanInsert(IDiffGenericNode nodeRight)
        {
            Debug.Assert(nodeRight != null, "nodeRight != null");

            DiffNodeListNodeSingleLanguage langNode;
            return (nodeRight is DiffNodeListNodeSingleLanguage) || IsLanguageChild(nodeRight, out langNode);
        }

        /// <summary>
        /// Deletable nodes are whole language nodes and font name value nodes. Size factor values
        /// and categories cannot be removed on their own.
        /// </summary>
        private bool CanDelete(IDiffGenericNode nodeLeft)
        {
            Debug.Assert(nodeLeft != null, "nodeLeft != null");

            return (nodeLeft is DiffNodeListNodeSingleLanguage) || nodeLeft is DiffNodeSimpleFontnameSetting;
        }

        private bool Insert(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection.Right != null, "selection.Right != null");

            DiffNodeListNodeSingleLanguage langNode;
            if (IsLanguageChild(selection.Right, out langNode))
            {
                // Records the whole right-side category with child index 0.
                // AssignChildReplacements places a category by its font node's FontIndex, so the 0
                // does not pick the slot.
                this._modifications.AcceptChildReplacements(langNode, 0, selection.Right);
                return true;
            }
            DiffNodeListNodeSingleLanguage newLangNode = selection.Right as DiffNodeListNodeSingleLanguage;
            // AcceptSingle calls Insert only with Left null, so the second test always holds here.
            if (newLangNode != null && selection.Left == null)
            {
                IDiffGenericListNode listNode = this.GetParentListNode(selection);
                this._modifications.AcceptInsertionToList(listNode, newLangNode);
                return true;
            }
            return false;
        }

        private bool Delete(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection.Left != null, "selection.Left != null");
            DiffNodeListNodeSingleLanguage langNode = selection.Left as DiffNodeListNodeSingleLanguage;
            DiffNodeSimpleFontnameSetting simpleFontnameNode_ = selection.Left as DiffNodeSimpleFontnameSetting;
            // A font value is walked up two levels: value, then its Font n category, then the
            // language node. Deleting the value under "Font 3" records slot 3 with a null
            // replacement, which AssignChildReplacements turns into an empty font name. If the
            // chain does not match, nothing is recorded and false is returned.
            if (simpleFontnameNode_ != null)
            {
                IDiffGenericNodePair parentPair = GetParent(simpleFontnameNode_);
                if (parentPair != null)
                {
                    DiffNodeCategory catNode = parentPair.Left as DiffNodeCategory;
                    if (catNode != null)
                    {
                        parentPair = GetParent(catNode);
                        if (parentPair != null && parentPair.Left is DiffNodeListNodeSingleLanguage)

                        {
                            DiffNodeListNodeSingleLanguage parentListNode = (DiffNodeListNodeSingleLanguage)parentPair.Left;
                            this._modifications.AcceptChildReplacements(parentListNode, simpleFontnameNode_.FontIndex, null);
                            return true; }
                    }
                }
            }
            else if (langNode != null && selection.Right == null)
            {
                // Removes the whole language from the list node that is the parent of the selected
                // pair.
                IDiffGenericListNode listNode = this.GetParentListNode(selection);
                    this._modifications.AcceptDeletionFromList(listNode, langNode);
                    return true;
                
            }
            return false;
        }

        /// <summary>
        /// A category counts as a language child when the left node of its parent pair is a
        /// language node. On success, parent receives that node; otherwise it stays null.
        /// </summary>
        private bool IsLanguageChild(IDiffGenericNode node, out DiffNodeListNodeSingleLanguage parent)
        {
            Debug.Assert(node != null, "node != null");

            parent = null;
            if (node is DiffNodeCategory)
            {
                IDiffGenericNodePair parentPair = this.GetParent(node);
                // Only Left of the parent pair is checked, so a language present only on the right
                // side does not qualify.
                if (parentPair != null && parentPair.Left is DiffNodeListNodeSingleLanguage)
                {
                    parent = (DiffNodeListNodeSingleLanguage)parentPair.Left;
                    return true;
                }
            }
            return false;
        }

        private bool IsSimpleValueModification(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null, "selection != null");

            // Categories, list nodes and the root carry no simple value, so only leaf value nodes
            // pass.
            return (selection.Left is IDiffGenericNodeWithSimpleValue) && (selection.Right is IDiffGenericNodeWithSimpleValue);
        }

        private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null, "selection != null");

            IDiffGenericNodePair parentPair = this.GetParent(selection);
            Debug.Assert(parentPair != null, "parent != null");

            // The parent pair's Left must be the list node; the assertions expect both the pair
            // and the list to exist.
            IDiffGenericListNode list = parentPair.Left as IDiffGenericListNode;
            Debug.Assert(list != null, "list != null");
            return list;
        }

        #endregion
        private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null, "selection != null");

            // The viewer is found from this provider and asked for the node pair that is the
            // parent of the given pair. The overload below does the same for a single node.
            IDiffGenericViewer viewer = Utilities.GetParentViewer(this);
            Debug.Assert(viewer != null, "viewer != null");

            return viewer.GetParentNode(selection);
        }

        private IDiffGenericNodePair GetParent(IDiffGenericNode childNode)
        {
            Debug.Assert(childNode != null, "selecchildNodetion != null");

            IDiffGenericViewer viewer = Utilities.GetParentViewer(this);
            Debug.Assert(viewer != null, "viewer != null");

            return viewer.GetParentNode(childNode);
        }

        /// <summary>
        /// Builds a list node with one child per language. With ILanguageFontsConfiguration2, each
        /// language gets the categories Size factor, Font 1, then Font 2 up to
        /// NumberDisplayedFontRows, each holding one value node. With 3 rows, Size factor, Font 1,
        /// Font 2 and Font 3 sit at child indices 0 to 3, so a font's child index equals its
        /// FontIndex. Other configurations put a size factor node and a Font 1 node directly under
        /// the language, without categories. A null configuration gives an empty list.
        /// </summary>
        private IDiffGenericNode CreateLanguageNodes(ILanguageFontsConfiguration LangFontObj)
        {
            DiffNodeListAllLanguages ListAllLanguages = new DiffNodeListAllLanguages(this);
            if (LangFontObj != null)
            {
                ILanguageFontsConfiguration2 langFontConfig2 = LangFontObj as ILanguageFontsConfiguration2;
                if (langFontConfig2 != null)
                {
                    foreach (IAdditionalFontsForLanguage AdditionalFontsForLangObj in langFontConfig2.GetAllLanguagesWithAllFonts)
                    {
                        DiffNodeListNodeSingleLanguage SingleLanguageNode = new DiffNodeListNodeSingleLanguage(this, AdditionalFontsForLangObj);

                        DiffNodeCategory Category = new DiffNodeCategory(this, Strings.Fonts_SizeFactor);
                        Category.AddChild(new DiffNodeSimpleSizeFactorSetting(this, AdditionalFontsForLangObj.Language, AdditionalFontsForLangObj.SizeFactor));
                        SingleLanguageNode.AddChild(Category);

                        Category = new DiffNodeCategory(this, Strings.Fonts_Font + " 1");
                        Category.AddChild(new DiffNodeSimpleFontnameSetting(this, AdditionalFontsForLangObj.Language, AdditionalFontsForLangObj.Fontname, 1));
                        SingleLanguageNode.AddChild(Category);
                        // The row count is read once from the configuration, so every language
                        // gets the same number of font rows. With 0 or 1 rows, only Font 1
                        // appears.
                        for (int i = 2; i < langFontConfig2.NumberDisplayedFontRows+1; i++)
                        {
                            Category = new DiffNodeCategory(this, Strings.Fonts_Font + " " + i.ToString());
                            Category.AddChild(new DiffNodeSimpleFontnameSetting(this, AdditionalFontsForLangObj.Language, AdditionalFontsForLangObj.GetFont(i), i));
                            SingleLanguageNode.AddChild(Category);
                        }
                        ListAllLanguages.AddChild(SingleLanguageNode);
                    }


                }
                else

                {
                    foreach (ISingleLanguageFont LangSetting in LangFontObj.Configuration)
                    {
                        DiffNodeListNodeSingleLanguage SingleLanguageNode = new DiffNodeListNodeSingleLanguage(this, LangSetting);
                        SingleLanguageNode.AddChild(new DiffNodeSimpleSizeFactorSetting(this, LangSetting.Language, LangSetting.SizeFactor));
                        SingleLanguageNode.AddChild(new DiffNodeSimpleFontnameSetting(this, LangSetting.Language, LangSetting.Fontname, 1));

                        ListAllLanguages.AddChild(SingleLanguageNode);
                    }
                }
            }
            return ListAllLanguages;
        }

        private IDiffGenericNode CreateFontSettingNodes(IVisualManagerFontSettings FontSettings)
        {
            //Alle FontSettings in die Category FontSettings packen (kommt als varianter Unterknoten dann im Diff Dialog)
            DiffNodeCategory FontSettingsCategoryNode = new DiffNodeCategory(this, Strings.FontSettings_General);
            // The delegate writes into the target: it casts the modified object to
            // IVisualManagerObject10 and unboxes the value as bool, and it throws if either does
            // not fit.
            SettingDiffNode FontReduceBox = new SettingDiffNode(this, _modifications, Strings.FontSettings_BoxFontReduction, FontSettings.AutoFontSizeReduction, (vmoModify, value) => ((IVisualManagerObject10)vmoModify).FontSettings.AutoFontSizeReduction = (bool)value);
            FontSettingsCategoryNode.AddChild(FontReduceBox);
            return FontSettingsCategoryNode;
        }

        /// <summary>
        /// Used by the nodes' write-back methods; the object must be an IVisualManagerObject7. When
        /// it has no language font configuration yet, a new one is created and attached first. The
        /// result is null when the configuration does not implement ILanguageFontsConfiguration2.
        /// </summary>
        internal ILanguageFontsConfiguration2 GetLanguageFontsConfigObj(IObject modifiableObject)
        {
            Debug.Assert(modifiableObject != null, "modifiableObject != null");
            IVisualManagerObject7 vmo = modifiableObject as IVisualManagerObject7;
            Debug.Assert(vmo != null, "vmo != null");
            if (((ILanguageFontsConfiguration)vmo.LanguageFontsConfig) == null)
            {
                ILanguageFontsConfiguration LangConfig_ = APEnvironment.CreateLanguageFontsConfiguration();
                vmo.CreateLanguageFontsConfigWithTempData(LangConfig_);
            }
            return vmo.LanguageFontsConfig as ILanguageFontsConfiguration2;
        }
    }
}
