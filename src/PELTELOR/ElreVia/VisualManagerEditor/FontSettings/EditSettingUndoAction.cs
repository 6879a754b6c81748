/*
 * Replaces one language's size factor, font name and listed fonts with those of a given setting,
 * and restores them on undo. Redo saves the old size factor and font name. It then walks the new
 * setting's fonts in order, writing the first to row 1 and the rest to rows 2 upward, and saves
 * each overwritten value from row 2 on in a nine-slot list. Undo writes back the size factor, the
 * font name and the saved rows up to the last row redo touched, then refreshes the language in the
 * editor. Both return without change when the config lacks ILanguageFontsConfiguration2.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public class EditSettingUndoAction : SingleFontSettingUndoAction
    {
        #region Fields (5)

        private float SizeFactorOld;
        private string Font1_Old;
        /// <summary>
        /// Saved fonts of rows 2 to 10, with the font of row r kept at index r - 2.
        /// </summary>
        private List<string> ListOldOfAdditionalFonts;
        /// <summary>
        /// Highest row written by the last redo. Undo stops there, so rows that redo never touched
        /// keep their current fonts.
        /// </summary>
        private int iLastRowChanged;
        private readonly IAdditionalFontsForLanguage _newSetting;

        #endregion Fields
        #region Properties (1)
        public override string Description
        {
            get { return "EditSetting"; }
        }
        #endregion
        #region Constructors (1)

        public EditSettingUndoAction(FontsEditorPage editor, string language, IAdditionalFontsForLanguage newSetting)
            : base(editor, language)
        {
            this._newSetting = newSetting;
        }

        #endregion Constructors

        #region Methods (4)

        // Protected Methods (4) 

        protected override object DoUndo()
        {
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            if (!(config is ILanguageFontsConfiguration2))
            {
                return null;
            }
            IAdditionalFontsForLanguage language = (config as ILanguageFontsConfiguration2).GetLanguageSettingWithAdditionalFonts(Language);
            System.Diagnostics.Debug.Assert(language != null);
            language.SizeFactor = SizeFactorOld;
            language.Fontname = Font1_Old;
            // Starts at row 2 because the list holds no value for row 1.
            int iRow = 2;
            foreach (string stOldValue in ListOldOfAdditionalFonts)
            {
                if (iRow > iLastRowChanged)
                {
                    break;
                }
                language.SetFont(iRow, stOldValue);
                iRow++;
            }

            Editor.RefreshLanguageSettingsWithAllFonts(language);
            return null;
        }

        protected override object DoRedo()
        {
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            if (!(config is ILanguageFontsConfiguration2))
            {
                return null;
            }
            IAdditionalFontsForLanguage language = (config as ILanguageFontsConfiguration2).GetLanguageSettingWithAdditionalFonts(Language);
            System.Diagnostics.Debug.Assert(language != null);

            // save old values
            SizeFactorOld = language.SizeFactor;
            Font1_Old = language.Fontname;

            // change settings
            language.SizeFactor = _newSetting.SizeFactor;
            language.Fontname = _newSetting.Fontname;
            // The list is made once with nine empty entries and then reused by later redos.
            // Entries a redo does not fill stay empty or keep a value from an earlier redo.
            if (ListOldOfAdditionalFonts == null)
            {
                ListOldOfAdditionalFonts = new List<string>(9);
                for (int iRow = 0; iRow < 9; iRow++)
                {
                    ListOldOfAdditionalFonts.Add(string.Empty);
                }
            }
            // Example: if the new setting lists three fonts, rows 1, 2 and 3 are set. The old
            // fonts of rows 2 and 3 go to list[0] and list[1], and the last row changed is 3.
            int iLizstStart = 1;
            foreach (string stOtherFont in _newSetting.GetAllFontsEnumerable)
            {
                if (iLizstStart > 1)
                {
                    ListOldOfAdditionalFonts[iLizstStart - 2] = language.GetFont(iLizstStart);
                }
                language.SetFont(iLizstStart, stOtherFont);
                iLizstStart++;
            }
            iLastRowChanged = iLizstStart - 1;

            Editor.RefreshLanguageSettingsWithAllFonts(language);
            return null;
        }
        #endregion Methods
    }
}
