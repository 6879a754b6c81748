/*
 * Builds the node types of a compare tree for a visual manager's per-language font settings and
 * writes accepted differences back into a target object. Every node keeps its
 * FontsEditorDiffProvider and a child list. The provider assembles the tree, and the write-back
 * methods ask it, through GetLanguageFontConfig, for the target's language font configuration.
 * Language nodes match by language name, categories by label, and value nodes by their value. The
 * list node rebuilds the target's language list through an adapter, language nodes set or clear
 * font slots from child replacements, and value nodes write a font name or size factor for their
 * language.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Handles an unidentified inner node of the snippet tree.
    /// </summary>
    internal abstract class DiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        /// <summary>
        /// Returned as the Provider of every node of the tree, and used by GetLanguageFontConfig to
        /// reach the target's configuration.
        /// </summary>
        readonly FontsEditorDiffProvider _provider;

        /// <summary>
        /// The provider fills this list in a fixed order. Under a language node with categories,
        /// the size factor comes first at index 0 and Font n sits at index n.
        /// </summary>
        readonly List<IDiffGenericNode> _children
            = new List<IDiffGenericNode>();

        protected DiffNodeBase(FontsEditorDiffProvider provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }

        /// <summary>
        /// Duplicates are accepted and no parent link is kept; the order of calls fixes the order
        /// that ChildNodes returns.
        /// </summary>
        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            this._children.Add(node);
        }

        #region IDiffGenericNode methods

        public IDiffGenericContentProviderBase Provider
        {
            get
            {
                return this._provider;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that changes it changes the tree.
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                return this._children;
            }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();

        public virtual Icon Icon
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Resolves the configuration on the object being modified, not on the one this node was
        /// built from. If the target has none yet, the provider creates and attaches an empty
        /// configuration first.
        /// </summary>
        protected ILanguageFontsConfiguration2 GetLanguageFontConfig(IObject modifiableObject)
        {
            return this._provider.GetLanguageFontsConfigObj(modifiableObject);
        }
    }

    /// <summary>
    /// Represents the root node.
    /// </summary>
    internal class DiffNodeRoot : DiffNodeBase
    {
        private readonly String _stNodeName;
        internal DiffNodeRoot(FontsEditorDiffProvider provider, String stNodeName)
            : base(provider)
        {
            this._stNodeName = stNodeName;
        }

        public override string GetString()
        {
            return this._stNodeName;
        }

        public override Icon Icon
        {
            get
            {
                return Icons.FontsSmall;
            }
        }

        /// <summary>
        /// Requires the exact same runtime type, so a root never matches a subclass instance. The
        /// names are compared with ordinal string equality.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            if (this.GetType() != other_.GetType())
                return false;

            DiffNodeRoot other = other_ as DiffNodeRoot;
            return other != null && other._stNodeName == this._stNodeName;
        }
    }

    /// <summary>
    /// Represents a category (e.g. size factor).
    /// </summary>
    internal class DiffNodeCategory : DiffNodeBase
    {
        private readonly string _text;
        internal DiffNodeCategory(FontsEditorDiffProvider provider, string text)
            : base(provider)
        {
            Debug.Assert(text != null, "text != null");
            this._text = text;
        }

        public override string GetString()
        {
            return this._text;
        }

        /// <summary>
        /// The cast also accepts subclasses, so a DiffNodeListAllLanguages matches any category
        /// that carries the same label text.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeCategory other = other_ as DiffNodeCategory;
            return other != null && other._text == this._text;
        }
    }

    /// <summary>
    /// Represents the complete list of all DiffNodeListNodeSingleLanguage.
    /// </summary>

    internal class DiffNodeListAllLanguages : DiffNodeCategory, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
    {
        /// <summary>
        /// The label is always the fonts settings string, so two language lists always match each
        /// other flatly.
        /// </summary>
        internal DiffNodeListAllLanguages(FontsEditorDiffProvider provider)
            : base(provider, Strings.Fonts_Settings) { }

        #region IDiffGenericListNode Members

        /// <summary>
        /// Applies list modifications.
        /// </summary>
        /// <param name="obj">the changeable object to modify</param>
        /// <param name="insertions">instructions to insert into the list</param>
        /// <param name="deletions">instructions to delete from the list</param>
        /// <remarks>The result must be written to the given object.</remarks>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            //Vorhandene Einstellungen der Sprachliste dieser Instanz ermitteln
            ILanguageFontsConfiguration2 LangConfig = GetLanguageFontConfig(obj);
            Debug.Assert(LangConfig != null, "LangConfig != null");
            // The algorithm works on the target's language configuration, not on the tree this
            // node came from.
            IDiffGenericListModificationAlgorithm modification = APEnvironment.CreateDiffGenericListModificationAlgorithm();
            Debug.Assert(modification != null, "modification != null");

            // The adapter wraps LangConfig, and its AssignListContent is the only code here that
            // changes the target's language list.
            modification.ExecuteListModifications(CreateAdapter(LangConfig), this, insertions, deletions);
        }

        /// <summary>
        /// Creates a ListModificationAdapter
        /// </summary>
        /// <param name="LangConfig">the language fonts configuration to modify</param>
        /// <returns>an instance of IDiffGenericListModificationAdapter</returns>
        private IDiffGenericListModificationAdapter CreateAdapter(ILanguageFontsConfiguration LangConfig)
        {
            return new LanguageListAdapter(LangConfig);
        }
        #endregion

        /// <summary>
        /// Bridges the generic list algorithm to a language font configuration. Members are
        /// identified by language name, and the result replaces the whole language list.
        /// </summary>
        private class LanguageListAdapter : IDiffGenericListModificationAdapter
        {
            ILanguageFontsConfiguration _LangConfig;
            internal LanguageListAdapter(ILanguageFontsConfiguration LangConfig)
            {
                Debug.Assert(LangConfig != null, "LangConfig != null");
                this._LangConfig = LangConfig;
            }

            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
            {
                if (listMember == null)
                {
                    throw new ArgumentNullException("listMember");
                }
                DiffNodeListNodeSingleLanguage langNode = listMember as DiffNodeListNodeSingleLanguage;
                Debug.Assert(langNode != null && langNode.languageFont != null, "langNode != null && langNode.languageFont != null");
                // Looks up by the node's language name in the target, so a node built from the
                // other side maps to the target's own entry for that language.
                ISingleLanguageFont setting = this._LangConfig.GetLanguageSetting(langNode.languageFont.Language);
                Debug.Assert(setting != null, "setting != null");
                return setting;
            }

            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                // Clears first, then re-adds each entry in the given order, so the configuration
                // ends up holding exactly the resulting list in that order. An empty sequence
                // leaves no languages at all.
                this._LangConfig.ClearConfiguration();

                foreach (IDiffGenericListModificationAssignmentBase listContent in resultingList)
                {
                    IDiffGenericListModificationAssignmentValue valueAssignment = listContent as IDiffGenericListModificationAssignmentValue;
                    IDiffGenericListModificationAssignmentListMember listAssignment = listContent as IDiffGenericListModificationAssignmentListMember;

                    ISingleLanguageFont langFont;
                    // A value assignment supplies the setting object itself. A list member
                    // assignment supplies a language node, and that node's own setting object is
                    // added.
                    if (valueAssignment != null)
                    {
                        //Wert setzen
                        langFont = valueAssignment.Value as ISingleLanguageFont;
                    }
                    else if (listAssignment != null)
                    {
                        //Listenmitglied setzen
                        DiffNodeListNodeSingleLanguage langNode = listAssignment.ListMember as DiffNodeListNodeSingleLanguage;
                        Debug.Assert(langNode != null && langNode.languageFont != null, "langNode != null && langNode.languageFont != null");
                        langFont = langNode.languageFont;
                    }
                    else
                    {
                        // Any other assignment kind is skipped, so its entry is missing from the
                        // rebuilt list.
                        Debug.Fail("Not yet implemented assignment type in IDiffGenericListModificationAdapter.AssignListContent");
                        continue;
                    }
                    Debug.Assert(langFont != null, "langFont != null");
                    this._LangConfig.AddLanguage(langFont);
                }
            }
        }
    }

    /// <summary>
    /// Represents the single node for a language in the Fonts. E.g. Englisch.
    /// </summary>
    internal class DiffNodeListNodeSingleLanguage : DiffNodeBase, IDiffGenericListMemberNode, IDiffGenericNodeWithReplacableChildren
    {
        /// <summary>
        /// The setting this node was built from. Its Language is used for matching and for lookups
        /// in the target, and the object itself is what AssignListContent adds when this node
        /// arrives as a list member.
        /// </summary>
        readonly ISingleLanguageFont _langsetting;

        /// <summary>
        /// Only stored and handed back through VirtualIndex; this class never reads it.
        /// </summary>
        private int _virtualIndex = 0;

        internal DiffNodeListNodeSingleLanguage(FontsEditorDiffProvider provider, ISingleLanguageFont setting)
            : base(provider)
        {
            Debug.Assert(setting != null, "setting != null");
            this._langsetting = setting;
        }

        public override string GetString()
        {
            return this._langsetting.Language;
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeListNodeSingleLanguage other = other_ as DiffNodeListNodeSingleLanguage;
            // Two language nodes match when their language strings are ordinally equal, whatever
            // their fonts or size factors.
            return other != null && other._langsetting.Language == this._langsetting.Language;
        }

        internal ISingleLanguageFont languageFont
        {
            get
            {
                return this._langsetting;
            }
        }

        #region IDiffGenericListMemberNode Members

        /// <summary>
        /// the virtual member index separates an original sequence index from gap markers and different member types in the interface
        /// </summary>
        /// <remarks>used by compare internal controls</remarks>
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

        /// <summary>
        /// Applies font slot changes for this language to the target. A null replacement clears the
        /// slot at ChildIndex to an empty name. A category replacement writes its first child's
        /// font name into the slot given by that node's FontIndex, not by ChildIndex. In the
        /// provider's tree, Font n sits at child index n, so removing Font 3 clears slot 3.
        /// </summary>
        public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
        {
            Debug.Assert(modifiableObject != null, "modifiableObject != null");
            Debug.Assert(replacements != null, "replacements != null");
            ILanguageFontsConfiguration2 LangConfig = GetLanguageFontConfig(modifiableObject);
            // The language is looked up by name in the target, and the assertion expects it to
            // exist there.
            IAdditionalFontsForLanguage AddFontsPerLang = LangConfig.GetLanguageSettingWithAdditionalFonts(_langsetting.Language);
            Debug.Assert(AddFontsPerLang != null, "setting != null");
            foreach (IDiffGenericChildReplacement childReplacement in replacements)
            {
                if (childReplacement != null)
                {
                    if (childReplacement.Replacement == null)
                    {
                        // There is no else here, but the category test below fails for a null
                        // replacement, so clearing the slot is the whole effect of a removal.
                        AddFontsPerLang.SetFont(childReplacement.ChildIndex, string.Empty);
                    }
                    DiffNodeCategory catNode = childReplacement.Replacement as DiffNodeCategory;
                    if (catNode != null)
                    {
                        // Only the first child is read; the categories the provider builds hold
                        // exactly one value node each.
                        DiffNodeSimpleFontnameSetting simpleFontnameNode = catNode.ChildNodes[0] as DiffNodeSimpleFontnameSetting;
                                                AddFontsPerLang.SetFont(simpleFontnameNode.FontIndex, simpleFontnameNode.GetString());
                        // Grows the displayed row count so the new slot is shown. With 3 rows and
                        // a Font 5 replacement, the count becomes 5; it never shrinks here.
                        if (LangConfig.NumberDisplayedFontRows < simpleFontnameNode.FontIndex) {
                            LangConfig.NumberDisplayedFontRows = (short)simpleFontnameNode.FontIndex;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Represents a simple value node for a fontname
    /// </summary>
    internal class DiffNodeSimpleFontnameSetting : DiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        private readonly string _value;
        private readonly string _lang;
        /// <summary>
        /// 1 selects the primary font name on the single language setting, and 2 and above select
        /// additional font slots. It matches the n of the Font n category this node sits under.
        /// </summary>
        private readonly int _iFontIndex;

        internal DiffNodeSimpleFontnameSetting(FontsEditorDiffProvider provider, string lang, string value, int iFontIndex)
            : base(provider)
        {
            this._lang = lang;
            this._value = value;
            this._iFontIndex = iFontIndex;
        }

        /// <summary>
        /// A missing font name shows as an empty string rather than null.
        /// </summary>
        public override string GetString()
        {
            if (_value == null)
                return string.Empty;
            else
                return this._value.ToString();
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeSimpleFontnameSetting other = other_ as DiffNodeSimpleFontnameSetting;
            if (other_ == null)
                return false;

            // Exact type match, so a subclass instance never matches. It also guarantees that
            // other is not null below.
            if (other_.GetType() != this.GetType())
                return false;

            // object.Equals gives ordinal value equality for the strings and treats two nulls as
            // equal.
            return object.Equals(other._value, this._value);
        }

        internal int FontIndex
        {
            get
            {
                return _iFontIndex;
            }
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Writes the other side's value into the target for this node's language. Slot 1 goes to
        /// the setting's Fontname, slots above 1 go to the additional fonts, and index 0 or less
        /// writes nothing. The cast throws InvalidCastException unless value is a string or null.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            ILanguageFontsConfiguration2 LangConfig = GetLanguageFontConfig(modifiableObject);
            Debug.Assert(LangConfig != null, "Config != null");

            string FontValue = (string)value;
            if (this._iFontIndex == 1)
            {
                // Looked up by language name, so the assertion expects the target to hold that
                // language.
                ISingleLanguageFont langSetting = LangConfig.GetLanguageSetting(this._lang);
                Debug.Assert(langSetting != null, "setting != null");
                langSetting.Fontname = FontValue;
            }
            else {
                if (this._iFontIndex > 1)
                {
                    IAdditionalFontsForLanguage AddFonts = LangConfig.GetLanguageSettingWithAdditionalFonts(this._lang);
                    Debug.Assert(AddFonts != null, "setting != null");
                    AddFonts.SetFont(this._iFontIndex, FontValue);
                }
            }
        }

        public object Value
        {
            get { return this._value; }
        }
        #endregion
    }

    /// <summary>
    /// Represents a simple value node for a SizeFactor
    /// </summary>
    internal class DiffNodeSimpleSizeFactorSetting : DiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        private float _value;
        private string _lang;

        internal DiffNodeSimpleSizeFactorSetting(FontsEditorDiffProvider provider, string lang, float value)
            : base(provider)
        {
            this._lang = lang;
            this._value = value;
        }

        public override string GetString()
        {
            // Invariant culture keeps the text independent of the UI culture, so 1.5 is shown as
            // "1.5", never as "1,5".
            return this._value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffNodeSimpleSizeFactorSetting other = other_ as DiffNodeSimpleSizeFactorSetting;
            if (other_ == null)
                return false;

            if (other_.GetType() != this.GetType())
                return false;

            // The floats are boxed and compared exactly with float.Equals, so 1.0f and 1.0000001f
            // count as different.
            return object.Equals(other._value, this._value);
        }

        #region IDiffGenericNodeWithSimpleValue Members

        public void AssignValue(IObject modifiableObject, object value)
        {
            ILanguageFontsConfiguration2 LangConfig = GetLanguageFontConfig(modifiableObject);
            Debug.Assert(LangConfig != null, "Config != null");

            ISingleLanguageFont langSetting = LangConfig.GetLanguageSetting(this._lang);
            Debug.Assert(langSetting != null, "setting != null");
            // Unboxing requires a boxed float exactly; a boxed double or int throws
            // InvalidCastException.
            float Value_ = (float)value;
            langSetting.SizeFactor = Value_;
        }
        public object Value
        {
            get { return this._value; }
        }
        #endregion
    }
}
