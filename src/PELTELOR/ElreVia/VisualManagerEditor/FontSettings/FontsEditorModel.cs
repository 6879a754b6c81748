/*
 * Builds the grid model behind the per-language font editor. Column 0 holds row labels and each
 * later column belongs to one language. Root row 0 is the size-factor row, and rows 1 to n are
 * numbered font rows, so a font row's number equals its child index under Sentinel. The
 * constructor first fills the shared font list, then creates the columns and then the rows. Every
 * renderer, editor and font row holds that same list. Row add and delete calls keep the row count
 * and the displayed row numbers in step. The node change callbacks first refresh the grid and then
 * raise the editor's own events.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public class FontsEditorModel : AbstractTreeTableModel
    {

        /// <summary>
        /// Number of font rows below the size-factor row. It is also the child index of the last
        /// font row, which the refresh and renumbering loops rely on.
        /// </summary>
        private int _iCurrentNumberFontRows;
        /// <summary>
        /// Maps grid column index to language. Only languages that are not null get an entry, and
        /// the keys start at 1 because column 0 holds the labels.
        /// </summary>
        private Dictionary<int, string> _dictColumnIndex2Language = new Dictionary<int, string>();
        private FontNameList _Fontnames = new FontNameList();
        
        public FontsEditorModel(IEnumerable<ISingleLanguageFont> Configuration, IMetaObject visManagerObj, List<string> deletedLanguages, short iInitalFontRows)
        {

            //retain all system available fonts
            UpdateFonts(visManagerObj);

            //create columns in grid
            CreateColumns(Configuration, deletedLanguages);

            //fill with initial settings, add all language/fontname pairs
            Refill(Configuration, iInitalFontRows);

        }

        private void CreateColumns(IEnumerable<ISingleLanguageFont> Configuration, List<string> deletedLanguages)
        {
            // Column 0 is the read-only label column, and it never appears in the language map.
            UnderlyingModel.AddColumn(Strings.Fonts_Language, HorizontalAlignment.Left, new LabelOwnColumnSizeViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
            
            // The column counter only advances for languages that are not null. For example, the
            // languages [en, null, de] give column 1 = en and column 2 = de.
            int i = 1;

            foreach (ISingleLanguageFont langSetting in Configuration)
            {
                string language = langSetting.Language;
                
                if (language != null)
                {
                    // Languages listed as deleted get a renderer that is given their column index.
                    // All other languages get -1.
                    if (deletedLanguages.Contains(language))
                    {
                        UnderlyingModel.AddColumn(language, HorizontalAlignment.Left, new GenericLanguagageSettingsRenderer(_Fontnames, i), new GenericLanguagageSettingsEditor(_Fontnames), true);
                    }
                    else
                    {
                        UnderlyingModel.AddColumn(language, HorizontalAlignment.Left, new GenericLanguagageSettingsRenderer(_Fontnames, -1), new GenericLanguagageSettingsEditor(_Fontnames), true);
                    }

                    _dictColumnIndex2Language[i] = langSetting.Language;

                    i++;
                }
            }
        }

        /// <summary>
        /// Retains the collection of fonts usable on current target device
        /// </summary>
        /// <param name="visManagerObj"></param>
        private void UpdateFonts(IMetaObject visManagerObj)
        {
            // Both stay null unless the target properties expose the second interfaces. In that
            // case the installed-fonts branch below is used.
            IVisualTargetFonts targetFonts = null;
            IAvailableTargetConstraintsProvider2 constProvider = null;
            
            // Try to find if target has font explicitly defined
            IVisualManagerObject2 visMngObject = (IVisualManagerObject2)visManagerObj.Object;

            // get fonts list from targetconstraints
            if (visMngObject.TargetProperties is IVisualizationTargetProperties2)
            {
                constProvider = (visMngObject.TargetProperties as IVisualizationTargetProperties2).AvailableTargetConstraints as IAvailableTargetConstraintsProvider2;

                if (constProvider != null)
                {
                    targetFonts = constProvider.TargetFonts;
                }
            }

            // A non-empty target font list is used exactly as delivered: it is not sorted and no
            // CSS generic names are added.
            if(targetFonts != null && targetFonts.TargetFonts != null && targetFonts.TargetFonts.Length > 0)
            {
                foreach (IVisualTargetFont font in targetFonts.TargetFonts)
                {
                    _Fontnames.Add(new FontItem(font));
                }
            }
            else
            {
                //otherwise option for no constraints: read fonts from PC OS Font List
                InstalledFontCollection col = new InstalledFontCollection();
                foreach (System.Drawing.FontFamily fam in col.Families)
                {
                    // Only families that offer a regular style are offered.
                    if(fam.IsStyleAvailable(System.Drawing.FontStyle.Regular))
                        _Fontnames.Add(new FontItem(fam));
                }
                // The generic names are added before sorting, so they end up mixed alphabetically
                // among the installed families.
                AddCssGenericFonts();
                _Fontnames.Sort();
            }

        }

        private void AddCssGenericFonts()        
        {            
            /*CSS has 7 generic fonts, maybe unnecessary to use custom lists for each generic font ...
             * place only globally generic fonts here, if the constraints dont provide something else*/           
            _Fontnames.Add(new FontItem("monospace"));            
            _Fontnames.Add(new FontItem("sans-serif"));            
            _Fontnames.Add(new FontItem("serif"));            
            _Fontnames.Add(new FontItem("system-ui"));            
            _Fontnames.Add(new FontItem("ui-monospace"));            
            _Fontnames.Add(new FontItem("ui-sans-serif"));            
            _Fontnames.Add(new FontItem("ui-serif"));

        }

        /// <summary>
        /// Creates TreeTableViewNodes from Configuration and adds it to this model
        /// </summary>
        private void Refill(IEnumerable<ISingleLanguageFont> Configuration, short iInitalFontRows)
        {
            // add sizefactor row first
            FontsEditorNodeSizeFaktor node = new FontsEditorNodeSizeFaktor(this, Configuration);
            // The size-factor node must be the first root child. GetSizeFactorNode,
            // RefreshSizeSetting and the index-0 guard on delete all assume it is at child 0.
            this.UnderlyingModel.AddRootNode(node);

            // Any other value, such as 0 or a negative other than -1, leaves only the size-factor
            // row and a count of 0.
            _iCurrentNumberFontRows = 0;

            //if input parameter is -1 this is leading on avoid adding additional font rows
            if (iInitalFontRows == -1)
            {
                // add all for reverse-compatibility from 4.3 to 4.4
                // exactly 4.4
                for (int i = 1; i < 5; i++)
                {
                    // For -1, exactly four font rows are created, numbered 1 to 4.
                    FontsEditorNodeFontname FontRow = new FontsEditorNodeFontname(this, Configuration, _Fontnames, i);
                    this.UnderlyingModel.AddRootNode(FontRow);

                }  
              
                _iCurrentNumberFontRows = 4;
            }
            else if (iInitalFontRows > 0)
            {
                // when a positive number of additional font rows is retains for the VisualizationProperties this number of rows will be instanceiated
                for (int i = 1; i < iInitalFontRows + 1; i++)
                {
                    // For example, a value of 3 builds the root children [size factor, Font 1,
                    // Font 2, Font 3] and sets the count to 3.
                    FontsEditorNodeFontname FontRow = new FontsEditorNodeFontname(this, Configuration, _Fontnames, i);
                   this.UnderlyingModel.AddRootNode(FontRow);
                }
                _iCurrentNumberFontRows = iInitalFontRows;
            }
        }

        internal IEnumerable<ISingleLanguageFont> GetAllLanguageColumnsForNewRows
        {
            get
            {
                // Builds fresh language-only settings, one per language column, in column order.
                // If two columns share a language, Add throws on the duplicate key.
                Dictionary<string, ISingleLanguageFont> dictAllLanguages = new Dictionary<string, ISingleLanguageFont>();

                foreach (string Language in _dictColumnIndex2Language.Values)
                {
                    ISingleLanguageFont LangSetting = APEnvironment.CreateSingleLanguageFont();
                    LangSetting.Language = Language;
                    dictAllLanguages.Add(LangSetting.Language, LangSetting);
                }
                return dictAllLanguages.Values;
            }
        }

        internal string GetLanguageByColumnn(int nColumnIndex)
        {
            string language;
            // Column 0 and any unmapped index throw, so only language columns resolve to a
            // language.
            if (! _dictColumnIndex2Language.TryGetValue(nColumnIndex, out language))
            {
                throw new ArgumentOutOfRangeException("Invalid Columnindex");
            }
            return language;
        }

        /// <summary>
        /// Every node's IsEditable, GetValue and SetValue call goes through here. An unknown column
        /// throws before a node's switch is reached.
        /// </summary>
        internal ColumnIndices GetLogicalColumnIndex(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                return ColumnIndices.Naming;
            }
            else if (_dictColumnIndex2Language.ContainsKey(nColumnIndex))
            {
                return ColumnIndices.Language;
            }

            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        internal FontsEditorNodeFontname GetFontNode(int iRow)
        {
            // Callers pass a font row number of 1 or more, because child 0 is the size-factor node
            // and would not cast to a font node.
            if (Sentinel.ChildCount > iRow)
            {                      
                return (FontsEditorNodeFontname)Sentinel.GetChild(iRow);
            }
            return null;
        }

        internal FontsEditorNodeSizeFaktor GetSizeFactorNode()
        {
            //as long as we have undeletable fontnames, we could assume, the first children is allways a sizefactornode
            if(Sentinel.ChildCount >= 2)
            {
                return (FontsEditorNodeSizeFaktor)Sentinel.GetChild(0);                
            }
            return null;
        }

        internal void RefreshFontSetting(IAdditionalFontsForLanguage FontSetting, int iFontRowIndex)
        {
            Debug.Assert(FontSetting != null);
                        
            // The font row number is used directly as the child index, which relies on the
            // size-factor row occupying index 0.
            ITreeTableNode ttvn = Sentinel.GetChild(iFontRowIndex);
           
            FontsEditorNodeFontname node = ttvn as FontsEditorNodeFontname;

            if(node != null)
            {     
                node.RefreshFontSetting(FontSetting, iFontRowIndex);               
            }

            // The grid is notified even when the child is not a font row.
            RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(ttvn), ttvn));            
        }

        internal void RefreshSizeSetting(ISingleLanguageFont langSetting)
        {
            Debug.Assert(langSetting != null);            
            
            // The size-factor node is always looked up at child 0.
            ITreeTableNode ttvn = Sentinel.GetChild(0);            
            FontsEditorNodeSizeFaktor node = ttvn as FontsEditorNodeSizeFaktor;

            if(node != null)
            {
                node.SetSettingForLanguage(langSetting);                
                RaiseChanged(CreateEventArgs(node));                
            }            
        }

        internal void RefreshWholeSetting(IAdditionalFontsForLanguage FontSetting)
        {
            Debug.Assert(FontSetting != null);
            
            // Passing the font setting here relies on IAdditionalFontsForLanguage also being an
            // ISingleLanguageFont.
            RefreshSizeSetting(FontSetting);

            // Visits font rows 1 to the count inclusive. For example, with 4 rows it refreshes
            // children 1, 2, 3 and 4.
            for (var i = 1; i < _iCurrentNumberFontRows+1; i++)
            {
                RefreshFontSetting(FontSetting, i);
            }                    
        }

        /// <summary>
        /// Raised after the grid has been told that the node changed. It carries the language, the
        /// new font name and the row number.
        /// </summary>
        public event FontSettingWithIndexEventHandler FontSettingWithIndexChanged; // to be called after setting changed with index parameter
        public event SizeFactorEventHandler SizeFactorChanged;

        public void RaiseFontSettingChangedWithFontIndex(FontsEditorNodeBase node, string language, string fontsetting, int FontRowIndex)
        {            
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // The grid redraw happens before the listeners run, so they see the cell already
            // updated.
            RaiseChanged(CreateEventArgs(node));
            
            if (FontSettingWithIndexChanged != null)
            {
                // The last argument is always false on this path.
                FontSettingWithIndexChanged(language, fontsetting, FontRowIndex, false);
            }
        }
        
        public void UpdateTableAfterRowIsAdded(int iIndexOfNewFontRow, ITreeTableNode ttvNode, bool bAddEmptyRow)
        {
            if(bAddEmptyRow)
            {
                //limit number of possible rows 
                if (_iCurrentNumberFontRows < 10)
                {

                    _iCurrentNumberFontRows++;

                    // index of row to be inserted shouldn't be higher then  _iCurrentNumberFontRows+1, add in editor column
                    FontsEditorNodeFontname node = new FontsEditorNodeFontname(this, GetAllLanguageColumnsForNewRows, _Fontnames, _iCurrentNumberFontRows);
                    UnderlyingModel.AddRootNode(node);
                    
                }
            }
            else
            {
                // Inserting a supplied node has no cap. The count rises first so the renumbering
                // loop reaches the new last row.
                _iCurrentNumberFontRows++;                
                UnderlyingModel.InsertRootNode(iIndexOfNewFontRow, ttvNode);

                //hier muss aktualisert werden, alle weiter darunter stehenden Zeilenindizes im Namen aktualisieren
                for (var j = iIndexOfNewFontRow+1; j <= _iCurrentNumberFontRows; j++)
                {
                    FontsEditorNodeFontname FontRowName = UnderlyingModel.Sentinel.GetChild(j) as FontsEditorNodeFontname;

                    if (FontRowName != null)
                    {
                        FontRowName.SetDisplayedFontRowIndex(j);
                        RaiseChanged(CreateEventArgs(FontRowName));
                    }                    
                }
            }
            
        }

        public void UpdateTableAfterRowIsDeleted(int iRowIndexToDelete)
        {
            // Index 0 is ignored, so the size-factor row can never be removed this way.
            if (iRowIndexToDelete > 0)
            {
                UnderlyingModel.RemoveRootNode(iRowIndexToDelete);
                _iCurrentNumberFontRows--;

                //hier muss aktualisert werden, alle weiter darunter stehenden Zeilenindizes im Namen aktualisieren
                for (var j = iRowIndexToDelete; j <= _iCurrentNumberFontRows; j++)
                {
                    FontsEditorNodeFontname FontRowName = UnderlyingModel.Sentinel.GetChild(j) as FontsEditorNodeFontname;

                    if (FontRowName != null)
                    {
                        FontRowName.SetDisplayedFontRowIndex(j);
                        RaiseChanged(CreateEventArgs(FontRowName));
                    }                    
                }
            }
            
        }

        public void RaiseSizeFactorChanged(FontsEditorNodeBase node, string language, float size)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // The grid is refreshed first, then the listeners receive the language and the new
            // factor.
            RaiseChanged(CreateEventArgs(node));

            if (SizeFactorChanged != null)
            {
                SizeFactorChanged(language, size);
            }
        }

        //this is not public anymore:
        //RaiseChanged to set as public again: method must be wrapped
        private TreeTableModelEventArgs CreateEventArgs(FontsEditorNodeBase node)
        {
            Debug.Assert(node != null, "node != null");
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Rows are added as root nodes and have no parent set, so Sentinel stands in as the
            // parent. The row's position under that parent supplies the event index.
            ITreeTableNode parent = node.Parent != null ? node.Parent : Sentinel;
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(parent, parent.GetIndex(node), node);

            return args;
        }

    }
}
