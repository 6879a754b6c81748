/*
 * Builds a diff tree for the language font settings of a visual manager object and records which
 * differences the user accepts. GetTree produces a root, one list node for all languages, one
 * member per language, and under each member a font name node and a size factor node.
 * CanAcceptSingle and AcceptSingle classify a selected pair as a value change or a one-sided
 * language; they record it in the shared modifications table instead of applying it. Finish with
 * commit hands that table to the object. The nodes reach the object's configuration back through
 * this provider, and the language string serves as the key throughout.
 */
#region using
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare.ToolingStructs;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

#endregion

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
    /// <summary>
    /// Diff provider for the language specific font settings.
    /// </summary>
    internal  class FontsEditorDiffProvider : IDiffGenericSnippetProvider
    {
        /// <summary>
        /// Only stored and returned through Parent; this class never reads it itself.
        /// </summary>
        private IDiffGenericContentProviderBase _parent;

        /// <summary>
        /// Created once per provider and shared by every accept call; it collects all accepted
        /// changes until Finish and is the only source for IsDirty.
        /// </summary>
        private IDiffGenericModificationsTable _modifications = APEnvironment.CreateDiffGenericModificationsTable();

        public IDiffGenericContentProviderBase Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Return the IDiffGenericNode of the snippet
        /// </summary>
        /// <param name="obj">the modifiable object</param>
        /// <param name="ctx">the IDiffGenericSnippetContext</param>
        /// <returns>the root element of the snippet tree</returns>
        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            // A non-matching object gives a root without children; a matching object whose
            // LanguageFontsConfig is null gives a root with an empty list node.
            Debug.Assert(obj != null, "obj != null");

            IVisualManagerObject7 vmo = obj as IVisualManagerObject7;
            // The config may be null here; the root keeps it only to compare null against non-null
            // in EqualsFlat.
            ILanguageFontsConfiguration LangConfig = vmo != null ? vmo.LanguageFontsConfig : null;

            DiffNodeRoot root = new DiffNodeRoot(this, LangConfig);
            if (vmo != null)
            {
                root.AddChild(CreateLanguageNodes(LangConfig));
            }

            return root;
        }

        /// <summary>
        /// finish the changes to object
        /// </summary>
        /// <param name="obj">modified object</param>
        /// <param name="commit">true if wants change to the obj object. false if discard all changes</param>
        public void Finish(IObject obj, bool commit)
        {
            // Discarding returns at once and leaves the recorded modifications in the table
            // untouched.
            if (!commit)
                return;

            // The table writes the recorded changes into obj, which the nodes support through
            // AssignValue and InsertAndDeleteFromList.
            _modifications.AssignModifications(obj);
        }

        /// <summary>
        /// Can handle the selection pair
        /// </summary>
        /// <param name="selection">seclected IDiffGenericNodePair</param>
        /// <returns>true if I can handle the selection pair</returns>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // Value pairs are tested first; a pair with both sides being language members falls
            // through every check and is refused, so such languages are reconciled through their
            // font and size children.
            if (IsSimpleValueModification(selection))
                return true;

            //single node on one side
            if (selection.Left is DiffNodeListNodeSingleLanguage && selection.Right == null)
                return true;
            // A language present on only one side is the only list-level change this provider
            // accepts.
            if (selection.Right is DiffNodeListNodeSingleLanguage && selection.Left == null)
                return true;

            return false;
        }

        /// <summary>
        /// accept only this modification
        /// </summary>
        /// <param name="selection">selected IDiffGenericNodePair</param>
        /// <returns>true if modify succeeds</returns>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if (IsSimpleValueModification(selection))
            {
                _modifications.AcceptValueModification(selection);
                // Every simple value pair ends here once its value change is recorded.
                return true;
            }

            // A left-only language is recorded as a deletion from its list, a right-only one
            // further down as an insertion.
            DiffNodeListNodeSingleLanguage lan = selection.Left as DiffNodeListNodeSingleLanguage;
            if (lan != null && selection.Right == null)
            {
                // The list is found through the viewer's parent pair, not through the node itself,
                // because nodes keep no parent reference.
                IDiffGenericListNode list = GetParentListNode(selection);
                _modifications.AcceptDeletionFromList(list, lan);
                return true;
            }

            lan = selection.Right as DiffNodeListNodeSingleLanguage;
            if (lan != null && selection.Left == null)
            {
                IDiffGenericListNode list = GetParentListNode(selection);
                _modifications.AcceptInsertionToList(list, lan);
                return true;
            }
            // Reached for any pair that CanAcceptSingle would also refuse.
            return false;
        }

        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        /// <summary>
        /// A pair with one side null never counts as a value modification, because null matches
        /// neither type test.
        /// </summary>
        private bool IsSimpleValueModification(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null, "selection != null");

            return selection.Left is IDiffGenericNodeWithSimpleValue
                && selection.Right is IDiffGenericNodeWithSimpleValue;
        }

        /// <summary>
        /// For a language member, the parent pair holds the DiffNodeListAllLanguages nodes.
        /// </summary>
        private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null, "selection != null");

            IDiffGenericNodePair parent = GetParent(selection);
            Debug.Assert(parent != null, "parent != null");

            // Only the Left side of the parent pair is used, so that side must exist for one-sided
            // language selections too.
            IDiffGenericListNode list = parent.Left as IDiffGenericListNode;
            Debug.Assert(list != null, "list != null");

            return list;
        }

        private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null, "selection != null");

            // The viewer is located from this provider, which is why the provider must already be
            // attached to a viewer when accepting list changes.
            IDiffGenericViewer viewer = Utilities.GetParentViewer(this);
            Debug.Assert(viewer != null, "viewer != null");

            return viewer.GetParentNode(selection);
        }

        /// <summary>
        /// Adds one member per entry of Configuration, in that order, each with the font name child
        /// followed by the size factor child. For a config with two languages this yields a list
        /// node with two members and four leaves; a null config yields an empty list node.
        /// </summary>
        private IDiffGenericNode CreateLanguageNodes(ILanguageFontsConfiguration LangFontObj)
        {
            IDiffGenericNode rootNode;

            // Declared as the interface type, hence the cast when adding members below.
            rootNode = new DiffNodeListAllLanguages(this);

            if (LangFontObj != null)
            {
                foreach (ISingleLanguageFont setting in LangFontObj.Configuration)
                {
                    DiffNodeListNodeSingleLanguage node = new DiffNodeListNodeSingleLanguage(this, setting);
                    // Leaves receive the language rather than the setting object, so AssignValue
                    // can later look up the matching setting in whichever object is being
                    // modified.
                    node.AddChild(new DiffNodeSimpleFontnameSetting(this, setting.Language, setting.Fontname));
                    node.AddChild(new DiffNodeSimpleSizeFactorSetting(this, setting.Language, setting.SizeFactor));
                    (rootNode as DiffNodeListAllLanguages).AddChild(node);
                }
            }
            return rootNode;
        }

        /// <summary>
        /// The asserts act only in debug builds; callers rely on the object being an
        /// IVisualManagerObject7.
        /// </summary>
        internal ILanguageFontsConfiguration GetLanguageFontsConfigObj(IObject modifiableObject)
        {
            Debug.Assert(modifiableObject != null, "modifiableObject != null");

            IVisualManagerObject7 vmo = modifiableObject as IVisualManagerObject7;
            Debug.Assert(vmo != null, "vmo != null");

            return vmo.LanguageFontsConfig;
        }
    }

    /// <summary>
    /// Base class for all nodes.
    /// </summary>
    internal abstract class DiffNodeBase : IDiffGenericNodeWithProvider
    {
        /// <summary>
        /// Child order is insertion order, and ChildNodes exposes this same list rather than a
        /// copy.
        /// </summary>
        private readonly List<IDiffGenericNode> _children = new List<IDiffGenericNode>();

        private readonly FontsEditorDiffProvider _provider;

        protected DiffNodeBase(FontsEditorDiffProvider provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }

        /// <summary>
        /// Null children are rejected only by the debug assert.
        /// </summary>
        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }

        #region IDiffGenericNodeWithProvider Members

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        #endregion

        #region IDiffGenericNode Members

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }


        /// <summary>
        /// Only the root overrides this with its own icon.
        /// </summary>
        public virtual Icon Icon
        {
            get { return null; }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();

        #endregion

        /// <summary>
        /// Lets every node subclass reach the configuration of the object under modification
        /// without knowing its type.
        /// </summary>
        protected ILanguageFontsConfiguration GetLanguageFontConfig(IObject modifiableObject)
        {
            return _provider.GetLanguageFontsConfigObj(modifiableObject);
        }
    }

    /// <summary>
    /// Node representing the root node of the snippet.
    /// </summary>
    internal class DiffNodeRoot : DiffNodeBase, IDiffGenericNodeOpposeDespiteChanges
    {
        /// <summary>
        /// Used only for the null check in EqualsFlat; its contents are never compared here.
        /// </summary>
        private readonly ILanguageFontsConfiguration _LangConfig;

        internal DiffNodeRoot(FontsEditorDiffProvider provider, ILanguageFontsConfiguration LangConfig)
            : base(provider)
        {
            this._LangConfig = LangConfig;
        }

        public override Icon Icon
        {
            get { return Icons.FontsSmall; }
        }

        /// <summary>
        /// Two roots match when both or neither have a configuration. For example, a left object
        /// without LanguageFontsConfig against a right one with it makes the roots differ, while
        /// differing languages surface only in the children.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeRoot other = other_ as DiffNodeRoot;
            return other != null
                && (other._LangConfig == null) == (_LangConfig == null);
        }

        public override string GetString()
        {
            return Strings.Fonts_EditorPage;
        }

    }

    /// <summary>
    /// Class to show Category of settings in DiffTool folder View
    /// </summary>
    internal class DiffNodeCategory : DiffNodeBase
    {
        /// <summary>
        /// Both display text and identity of the category.
        /// </summary>
        private readonly string _text;

        internal DiffNodeCategory(FontsEditorDiffProvider provider, string text)
            : base(provider)
        {
            Debug.Assert(text != null, "text != null");
            _text = text;
        }

        /// <summary>
        /// Categories pair up by exact text only.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeCategory other = other_ as DiffNodeCategory;
            return other != null && other._text == this._text;
        }

        public override string GetString()
        {
            return _text;
        }

    }

    /// <summary>
    /// Category Lanugage Specific Settings
    /// </summary>
    internal class DiffNodeListAllLanguages : DiffNodeCategory, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
    {
        /// <summary>
        /// Every instance uses the same text, so two language list nodes always compare flat-equal.
        /// </summary>
        internal DiffNodeListAllLanguages(FontsEditorDiffProvider provider)
            : base(provider, Strings.Fonts_Settings)
        {
        }

        #region IDiffGenericListNode Members

        /// <summary>
        /// Delegates the merge to the environment's list algorithm, giving it an adapter over the
        /// target config, this node, and the member nodes to insert and delete.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            ILanguageFontsConfiguration LangConfig = GetLanguageFontConfig(obj);
            Debug.Assert(LangConfig != null, "LangConfig != null");

            IDiffGenericListModificationAlgorithm modification = APEnvironment.CreateDiffGenericListModificationAlgorithm();
            Debug.Assert(modification != null, "modification != null");

            modification.ExecuteListModifications(
                CreateAdapter(LangConfig),
                this,
                insertions,
                deletions
                );
        }
        #endregion

        #region adapter for modifications of language setting list (IDiffGenericListModificationAdapter)

        /// <summary>
        /// Bridges the generic list algorithm to one ILanguageFontsConfiguration: it maps member
        /// nodes to settings and writes the final list back.
        /// </summary>
        private class LanguageListAdapter : IDiffGenericListModificationAdapter
        {
            private ILanguageFontsConfiguration _LangConfig;

            internal LanguageListAdapter(ILanguageFontsConfiguration LangConfig)
            {
                Debug.Assert(LangConfig != null, "LangConfig != null");
                this._LangConfig = LangConfig;
            }
            #region IDiffGenericListModificationAdapter Members

            /// <summary>
            /// Get language Specific Font settings
            /// </summary>
            /// <param name="listMember"></param>
            /// <returns></returns>
            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
            {
                // The lookup goes by the node's language in the target config, not by the setting
                // the node carries; the target must therefore already contain that language.
                if (listMember == null)
                {
                    throw new ArgumentNullException("listMember");
                }

                DiffNodeListNodeSingleLanguage langNode = listMember as DiffNodeListNodeSingleLanguage;
                Debug.Assert(langNode != null && (langNode.languageFont as ISingleLanguageFont) != null, "langNode != null && langNode.languageFont != null");

                ISingleLanguageFont setting = _LangConfig.GetLanguageSetting(langNode.languageFont.Language);
                Debug.Assert(setting != null, "setting != null");

                return setting;
            }

            /// <summary>
            /// Giving the resulting list to the object
            /// </summary>
            /// <param name="resultingList"></param>
            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                // The configuration is emptied first and rebuilt in the order of resultingList, so
                // that sequence alone defines the final list and its order.
                _LangConfig.ClearConfiguration();

                foreach (IDiffGenericListModificationAssignmentBase modification in resultingList)
                {
                    IDiffGenericListModificationAssignmentValue valueModification = modification as IDiffGenericListModificationAssignmentValue;
                    IDiffGenericListModificationAssignmentListMember memberModification = modification as IDiffGenericListModificationAssignmentListMember;

                    ISingleLanguageFont langFont;
                    // A value assignment carries the content directly; a member assignment carries
                    // a node, whose own setting object is added as is.
                    if (valueModification != null)
                    {
                        langFont = valueModification.Value as ISingleLanguageFont;
                    }
                    else if (memberModification != null)
                    {
                        DiffNodeListNodeSingleLanguage langNode = memberModification.ListMember as DiffNodeListNodeSingleLanguage;
                        Debug.Assert(langNode != null && (langNode.languageFont as ISingleLanguageFont) != null, "langNode != null && langNode.languageFont != null");

                        langFont = langNode.languageFont;
                    }
                    else
                    {
                        // Debug.Fail has an effect only in debug builds; in every build the
                        // continue drops this entry from the rebuilt list.
                        Debug.Fail("Not yet implemented assignment type in IDiffGenericListModificationAdapter.AssignListContent");
                        continue;
                    }

                    Debug.Assert(langFont != null, "langFont != null");

                    // Entries are re-added one by one after the earlier clear.
                    _LangConfig.AddLanguage(langFont);
                }
            }

            #endregion
        }



        private IDiffGenericListModificationAdapter CreateAdapter(ILanguageFontsConfiguration LangConfig)
        {
            return new LanguageListAdapter(LangConfig);
        }


        #endregion
    }

    /// <summary>
    /// Node representing the category with a particular language font.
    /// </summary>
    internal class DiffNodeListNodeSingleLanguage : DiffNodeBase, IDiffGenericListMemberNode
    {
        private readonly ISingleLanguageFont _langsetting;
        /// <summary>
        /// Storage for the list algorithm; starts at 0 and is never read by this class.
        /// </summary>
        private int _virtualIndex = 0;

        internal DiffNodeListNodeSingleLanguage(FontsEditorDiffProvider provider, ISingleLanguageFont setting)
            : base(provider)
        {
            Debug.Assert(setting != null, "setting != null");
            this._langsetting = setting;
        }

        /// <summary>
        /// Members pair up by language string alone, so the same language with a different font
        /// still forms one pair, and the differences appear in its children.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeListNodeSingleLanguage other = other_ as DiffNodeListNodeSingleLanguage;

            return other != null && other._langsetting.Language == this._langsetting.Language;
        }

        public override string GetString()
        {
            return _langsetting.Language;
        }

        internal ISingleLanguageFont languageFont
        {
            get { return _langsetting; }
        }

        #region IDiffGenericListMemberNode Members

        public int VirtualIndex
        {
            get
            {
                return _virtualIndex;
            }
            set
            {
                _virtualIndex = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Node representing a fontname.
    /// </summary>
    internal class DiffNodeSimpleFontnameSetting : DiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Key used to find the setting to change; _value is the font name captured when the tree
        /// was built.
        /// </summary>
        readonly string _lang;

        string _value;

        internal DiffNodeSimpleFontnameSetting(FontsEditorDiffProvider provider,string lang, string value)
            : base(provider)
        {
            _lang = lang;
            _value = value;
        }


        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Looks up the setting for _lang in the modifiable object and overwrites its Fontname; a
        /// null value is passed through, but a non-string value throws InvalidCastException at the
        /// cast.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            ILanguageFontsConfiguration Config = GetLanguageFontConfig(modifiableObject);
            Debug.Assert(Config != null, "Config != null");

            ISingleLanguageFont setting = Config.GetLanguageSetting(this._lang);
            Debug.Assert(setting != null, "setting != null");

            string font = (string)value;
            setting.Fontname = font;
        }

        public object Value
        {
            get { return _value; }
        }

        #endregion

        /// <summary>
        /// The checks on other_ guarantee that other is non-null below; object.Equals compares
        /// string contents and treats two nulls as equal.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeSimpleFontnameSetting other = other_ as DiffNodeSimpleFontnameSetting;

            if (other_ == null)
            {
                return false;
            }

            if (other_.GetType() != GetType())
            {
                return false;
            }

            return object.Equals(other._value, _value);
        }

        /// <summary>
        /// A null font name is shown as an empty string.
        /// </summary>
        public override string GetString()
        {
            if (_value == null)
                return string.Empty;
            else
                return _value.ToString();
        }
    }

    /// <summary>
    /// Node representing a sizefactor.
    /// </summary>
    internal class DiffNodeSimpleSizeFactorSetting : DiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Language key for the lookup; _value is the size factor captured at tree creation.
        /// </summary>
        readonly string _lang;

        float _value;

        internal DiffNodeSimpleSizeFactorSetting(FontsEditorDiffProvider provider, string lang, float value)
            : base(provider)
        {
            _lang = lang;
            _value = value;
        }


        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// The unboxing cast requires a boxed float; a boxed double or int throws
        /// InvalidCastException.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            ILanguageFontsConfiguration Config = GetLanguageFontConfig(modifiableObject);
            Debug.Assert(Config != null, "Config != null");

            ISingleLanguageFont setting = Config.GetLanguageSetting(this._lang);
            Debug.Assert(setting != null, "setting != null");

            float sizeFactor = (float)value;
            setting.SizeFactor = sizeFactor;
        }

        public object Value
        {
            get { return _value; }
        }

        #endregion

        /// <summary>
        /// Comparison is exact with no tolerance, so 1.0f and 1.0000001f form a difference; boxed
        /// float equality also treats two NaN values as equal.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeSimpleSizeFactorSetting other = other_ as DiffNodeSimpleSizeFactorSetting;

            if (other_ == null)
            {
                return false;
            }

            if (other_.GetType() != GetType())
            {
                return false;
            }

            return object.Equals(other._value, _value);
        }

        /// <summary>
        /// Returns the SizeFactor as string
        /// </summary>
        /// <returns>Value as string</returns>
        public override string GetString()
        {
            // Invariant formatting always uses a point as the decimal separator, so 1.5 shows as
            // "1.5" under any UI culture.
            return _value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
        }
    }

}
