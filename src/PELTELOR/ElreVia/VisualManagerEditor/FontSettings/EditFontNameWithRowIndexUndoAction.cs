/*
 * Sets one language's font at a given row index to a new name, and puts the previous name back on
 * undo. Redo reads the current font just before overwriting it, so the saved old name always comes
 * from the latest redo. The language setting is fetched through ILanguageFontsConfiguration2 when
 * the config supports it, and otherwise from the plain single-language setting cast to
 * IAdditionalFontsForLanguage. The editor's font node for that row is refreshed on undo and on
 * every redo except the first, unless the constructor's flag marks the first redo as already done.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public class EditFontNameWithRowIndexUndoAction : SingleFontSettingUndoAction
    {
        #region Fields (3)

        private string _stOldFont;
        /// <summary>
        /// Set from bUpdateTTV in the constructor. When true, even the first redo refreshes the row
        /// and skips CheckAndUpdateInitialValue.
        /// </summary>
        private bool _bFirstRedoDone = false;
        private readonly string _newFontName;
        private readonly int _iFontRowIndex;

        #endregion Fields

        #region Properties (1)
        public override string Description
        {
            get { return "EditFontSetting"; }
        }
        #endregion

        #region Constructors (1)

        public EditFontNameWithRowIndexUndoAction(FontsEditorPage editor, string language, string newFontName, int iFontRowIndex, bool bUpdateTTV = false)
            : base(editor, language)
        {
            this._newFontName = newFontName;
            this._iFontRowIndex = iFontRowIndex;
            _bFirstRedoDone = bUpdateTTV;
        }

        #endregion Constructors

        #region Methods (4)

        // Protected Methods (4) 

        protected override object DoUndo()
        {

            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            IAdditionalFontsForLanguage language;
            ILanguageFontsConfiguration2 config2 = config as ILanguageFontsConfiguration2;
            if (config2 != null)
            {
                language = config2.GetLanguageSettingWithAdditionalFonts(Language);
            }
            else
            {
                ISingleLanguageFont oneLanguage = config.GetLanguageSetting(Language);
                System.Diagnostics.Debug.Assert(oneLanguage != null);
                // The cast yields a language only when the plain setting also implements
                // IAdditionalFontsForLanguage.
                language = oneLanguage as IAdditionalFontsForLanguage;
            }
            System.Diagnostics.Debug.Assert(language != null);

            language.SetFont(this._iFontRowIndex, this._stOldFont);

            Editor.RefreshFontNodeWithIndex(language, this._iFontRowIndex);

            return null;
        }

        protected override object DoRedo()
        {
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            IAdditionalFontsForLanguage language;
            ILanguageFontsConfiguration2 config2 = config as ILanguageFontsConfiguration2;
            if (config2 != null)
            {
                language = config2.GetLanguageSettingWithAdditionalFonts(Language);
                // Only a first redo on a row above 1, and only with the extended config, replaces
                // an unset displayed row count with 4. Rows 0 and 1 leave the count as it is.
                if (!this._bFirstRedoDone && this._iFontRowIndex > 1)
                {
                    CheckAndUpdateInitialValue(config2);
                }
            }
            else
            {
                ISingleLanguageFont oneLanguage = config.GetLanguageSetting(Language);
                System.Diagnostics.Debug.Assert(oneLanguage != null);
                language = oneLanguage as IAdditionalFontsForLanguage;
            }
            System.Diagnostics.Debug.Assert(language != null);
            // The name captured here is what undo later writes back to the same row.
            this._stOldFont = language.GetFont(this._iFontRowIndex);
            language.SetFont(this._iFontRowIndex, this._newFontName);

            // only refresh if not the first redo was executed
            if (this._bFirstRedoDone)
            {
                Editor.RefreshFontNodeWithIndex(language, this._iFontRowIndex);
            }
            this._bFirstRedoDone = true;
            return null;
        }
        #endregion Methods
    }
}
