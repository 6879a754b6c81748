using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Base row of the font table. The shown nodes are only ever added as root rows with no
    /// children, so the child list stays empty.
    /// </summary>
    public abstract class FontsEditorNodeBase : ITreeTableNode
    {
        private List<FontsEditorNodeBase> _lstChildren = new List<FontsEditorNodeBase>();
        private FontsEditorNodeBase _nodeParent = null;
        private FontsEditorModel _model;

        protected FontsEditorNodeBase(FontsEditorModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            _model = model;
        }

        protected FontsEditorModel Model { get { return _model; } }

        #region ITreeTableNode Members

        /// <summary>
        /// Tells, wether this node has children that can be expanded. 
        /// </summary>
        public bool HasChildren { get { return ChildCount > 0; } }

        /// <summary>
        /// Gives the number of children of this node. 
        /// </summary>
        public int ChildCount { get { return _lstChildren.Count; } }

        /// <summary>
        /// Gives the child of this node at the given index. 
        /// </summary>
        /// <param name="nIndex"></param>
        public ITreeTableNode GetChild(int nIndex)
        {
            return _lstChildren[nIndex];
        }

        /// <summary>
        /// Gives the parent of this node. Null, if this node is a root node.
        /// </summary>
        public ITreeTableNode Parent { get { return _nodeParent; } }

        /// <summary>
        /// Gives the index of the given node in the children list. 
        /// </summary>
        /// <param name="node"></param>
        public int GetIndex(ITreeTableNode node)
        {
            return _lstChildren.IndexOf(node as FontsEditorNodeBase);
        }

        /// <summary>
        /// Should return true, if the cell content of the column at the specified index is editable. 
        /// </summary>
        /// <param name="nColumnIndex"></param>
        public bool IsEditable(int nColumnIndex)
        {
            // Throws for columns that have no language mapping, so the default branches below
            // cannot be reached.
            ColumnIndices columnIndex = _model.GetLogicalColumnIndex(nColumnIndex);
            switch (columnIndex)
            {
                case ColumnIndices.Naming:
                    return false;
                case ColumnIndices.Language:
                    return true; 
                default:
                    Debug.Fail("Should be caught by GetLogicalColumnIndex before");
                    throw new ArgumentOutOfRangeException("nColumnIndex"); 
            }
        }

        /// <summary>
        /// Gets the value of the cell content of the column identified by the given index. 
        /// </summary>
        /// <param name="nColumnIndex"></param>
        public object GetValue(int nColumnIndex)
        {
            ColumnIndices columnIndex = _model.GetLogicalColumnIndex(nColumnIndex);
            switch (columnIndex)
            {
                case ColumnIndices.Naming:
                    return NamingData;
                case ColumnIndices.Language:
                    return GetSettingValueByLanguage(GetLanguageByColumn(nColumnIndex));
                default:
                    Debug.Fail("Should be caught by GetLogicalColumnIndex before");
                    throw new ArgumentOutOfRangeException("nColumnIndex"); 
            }
        }

        /// <summary>
        /// Derived rows override this; reaching the base version is an error.
        /// </summary>
        protected virtual object GetSettingValueByLanguage(string language)
        {
            throw new InvalidOperationException("The method GetClientCheckedValue must be overridden in a derived class.");
        }



        protected abstract string NamingData { get; }
       
        /// <summary>
        /// Sets the value of the cell content of the column identified by the given index.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <param name="value"></param>
        public virtual void SetValue(int nColumnIndex, object value)
        {
            ColumnIndices columnIndex = _model.GetLogicalColumnIndex(nColumnIndex);
            if (columnIndex == ColumnIndices.Language)
            {
                SetValueInDerivedNode(GetLanguageByColumn(nColumnIndex), value);
            }
            else
            {
                Debug.Fail("Node is readonly");
                throw new InvalidOperationException("Node is readonly");
            }
        }

        protected virtual void SetValueInDerivedNode(string language, object value)
        {
            throw new InvalidOperationException("Node is readonly");
        }

        /// <summary>
        /// Swaps the execution order of the children at the two given indices. 
        /// </summary>
        /// <param name="nIndex1"></param>
        /// <param name="nIndex2"></param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            FontsEditorNodeBase child = _lstChildren[nIndex1];
            _lstChildren[nIndex1] = _lstChildren[nIndex2];
            _lstChildren[nIndex2] = child;
        }

        #endregion

        private string GetLanguageByColumn(int nColumnIndex)
        {
            return _model.GetLanguageByColumnn(nColumnIndex);
        }
    }
   
    
    /// <summary>
    /// One numbered font row; holds the current font name for each language column.
    /// </summary>
    public class FontsEditorNodeFontname : FontsEditorNodeBase
    {        
        internal FontNameSettingsSet _FontSettingsSet = new FontNameSettingsSet();
        internal FontNameList _Fontnames;
        /// <summary>
        /// Index into _Fontnames from the last read or write. It is shared by all language cells of
        /// the row, so it only reflects the most recent one.
        /// </summary>
        internal int _index = -1;        
        /// <summary>
        /// 1-based row number, used both as the label and as the font slot passed to GetFont and to
        /// the change event.
        /// </summary>
        private int _iFontRowIndex = -1;

        public FontsEditorNodeFontname(FontsEditorModel model, IEnumerable<ISingleLanguageFont> availableLanguages, FontNameList Fontnames, int iFontRowIndex)
            : base(model)
        {
            _Fontnames = Fontnames;

            _iFontRowIndex = iFontRowIndex;

            if (availableLanguages != null)
            {
                foreach (ISingleLanguageFont item in availableLanguages)
                {
                    IAdditionalFontsForLanguage AdditionalFontsForLanguage = item as IAdditionalFontsForLanguage;
                    if (AdditionalFontsForLanguage != null)
                    {
                        // Languages without additional fonts fall back to their single Fontname
                        // for every row.
                        _FontSettingsSet.Add(item.Language, AdditionalFontsForLanguage.GetFont(iFontRowIndex));
                    }
                    else
                    {
                        _FontSettingsSet.Add(item.Language, item.Fontname);
                    }
                }
            }
        }


        protected override void SetValueInDerivedNode(string language, object value)
        {  
            string fontname;
            if (value is string)
            {
                fontname = (string)value;
            }
            else
            {
                // A non-string value must be a boxed int, or the cast throws. An index outside the
                // list gives an empty font name.
                _index = (int)value;
                fontname = _Fontnames[_index]?.LatinName ?? "";
            }

            // Unchanged values raise no event, so reselecting the current font does not mark the
            // settings dirty.
            if (this._FontSettingsSet.GetFontname(language) == fontname)
            {
                return; // same, nothing to do
            }

            // Remove followed by Add is equivalent to the indexer overwrite in Add, which already
            // replaces the value.
            this._FontSettingsSet.Remove(language);
            this._FontSettingsSet.Add(language, fontname);

            Model.RaiseFontSettingChangedWithFontIndex(this, language, fontname, _iFontRowIndex);
        }

        /// <summary>
        /// Method for forced update of display of combobox   
        /// </summary>
        /// <param name="languageSetting"></param>
        public void SetSettingForLanguage(ISingleLanguageFont languageSetting)
        {           
           this._FontSettingsSet.Remove(languageSetting.Language);
           this._FontSettingsSet.Add(languageSetting.Language, languageSetting.Fontname);            
        }
        
        /// <summary>
        /// Method for forced update of display of combobox   
        /// </summary>
        /// <param name="FontSetting"></param>
        /// <param name="iFontRowIndex"></param>
        public void RefreshFontSetting(IAdditionalFontsForLanguage FontSetting, int iFontRowIndex)
        {
            this._FontSettingsSet.Remove(FontSetting.Language);
            this._FontSettingsSet.Add(FontSetting.Language, FontSetting.GetFont(iFontRowIndex));
        }

        protected override object GetSettingValueByLanguage(string language)
        {

            //it can be possible, that the font in the Table isn't also present in targetconstraints
            // get name for this stored index
            string fontname = this._FontSettingsSet.GetFontname(language);            
            // A null or empty name returns -1, which the editor shows as no selection.
            if (!String.IsNullOrEmpty(fontname))
            {         
                _index = _Fontnames.GetIndexFromFontName(fontname);

                //if the font name is not in current Configuration, return name as a string and display by text editor
                //or empty string
                //if font with code "-1" should be set by cell editor it will be reset to the index defined in targetconstraints only
                if (_index == -1)
                {
                    // Names not in the current font list (a target change, for example) are
                    // returned as text so they stay visible and are not lost.
                    return fontname;   
                }
                
                return _index; //return index on current target device's font list
            }
            
            // no valid names in targetconstraints, choose empty cell editor
            return -1;
        }
        
        protected override string NamingData
        {
            get
            {
                return Strings.Fonts_Font + " " + _iFontRowIndex.ToString();
            }
        }
        

        internal void SetDisplayedFontRowIndex(int iNewFontRowIndex)
        {
            _iFontRowIndex = iNewFontRowIndex;
        }
    }
           
   
    /// <summary>
    /// The single size-factor row at child 0; holds one float per language.
    /// </summary>
    public class FontsEditorNodeSizeFaktor : FontsEditorNodeBase
    {        
        private SizeFactorSettingsSet _SizeSettingsSet = new SizeFactorSettingsSet();

        public FontsEditorNodeSizeFaktor(FontsEditorModel model, IEnumerable<ISingleLanguageFont> availableLanguages)
            : base(model)
        {

            foreach (ISingleLanguageFont item in availableLanguages)
            {
                _SizeSettingsSet.Add(item.Language, item.SizeFactor); 
            }
        }

        protected override void SetValueInDerivedNode(string language, object value)
        {

            // A value that is neither string nor float becomes 0. Strings use invariant parsing,
            // so "1.5" works whatever the locale, and a bad string throws FormatException.
            float size = 0;
            if (value is string)
            {
                size = Single.Parse((string)value, NumberFormatInfo.InvariantInfo);
            }
            else if (value is float)
            {
                size = (float)value;
            }
            

            // Exact float comparison: only a bit-identical value counts as unchanged.
            if (this._SizeSettingsSet.GetSizeFactor(language) == size)
            {
                return; // same, nothing to do
            }

            this._SizeSettingsSet.Remove(language);
            this._SizeSettingsSet.Add(language, size);
            

            Model.RaiseSizeFactorChanged(this, language, size);
        }

        protected override object GetSettingValueByLanguage(string language)
        {
            return _SizeSettingsSet.GetSizeFactor(language);
         }        
        

        protected override string NamingData
        {
            get
            {
                return Strings.Fonts_SizeFactor;
            }
        }


        /// <summary>
        /// Method for forced update of display of combobox   
        /// </summary>
        /// <param name="languageSetting"></param>
        public void SetSettingForLanguage(ISingleLanguageFont languageSetting)
        {
            this._SizeSettingsSet.Remove(languageSetting.Language);
            this._SizeSettingsSet.Add(languageSetting.Language, languageSetting.SizeFactor);
           
        }
        
    }

    /// <summary>
    /// Per-language font names. Add overwrites, so a duplicate language keeps the last value.
    /// </summary>
    public class FontNameSettingsSet
    {
        private Dictionary<string, string> _dict = new Dictionary<string, string>();

        public bool Contains(string language)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            return _dict.ContainsKey(language);
        }

        public void Add(string language, string fontname)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
           this._dict[language] = fontname;
        }

        public void Remove(string language)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            _dict.Remove(language);
        }

        public string GetFontname(string language)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            // An empty set returns an empty string, but a missing language in a non-empty set
            // throws KeyNotFoundException.
            if(_dict.Count != 0)
            {
                return _dict[language];
            }

            return string.Empty;
        }
        
    }


    /// <summary>
    /// Per-language size factors. GetSizeFactor throws KeyNotFoundException for a language not
    /// added.
    /// </summary>
    public class SizeFactorSettingsSet
    {
        private Dictionary<string, float> _dict = new Dictionary<string, float>();

        public bool Contains(string language)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            return _dict.ContainsKey(language);
        }

        public void Add(string language, float size)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            _dict[language] = size;
        }

        public void Remove(string language)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            _dict.Remove(language);
        }

        public float GetSizeFactor(string language)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            return _dict[language];
        }
        
    }

  
}
