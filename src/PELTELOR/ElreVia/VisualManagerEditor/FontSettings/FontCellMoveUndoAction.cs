/*
 * Swaps the font at a chosen row of one language with the font in the row just above or below it,
 * and swaps them back on undo. Redo works out the neighbour row from the direction flag, stores
 * both fonts, then writes each into the other row. Undo writes the two stored fonts back to their
 * own rows. Both refresh the editor's font nodes for the two rows. Undo uses the values and
 * neighbour row stored by the latest redo, so it must follow one.
 */
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Swaps two fonts of a language
    /// </summary>
    public class FontCellMoveUndoAction : AbstractUndoAction
    {
        #region Fields (5)


        private readonly int iRow = 0;

        /// <summary>
        /// Font of iRow before the swap, written back to iRow on undo.
        /// </summary>
        private string storedRowValue;

        /// <summary>
        /// Neighbour row found by the latest redo.
        /// </summary>
        private int iStoredOtherRow;

        private string storedOtherRowValue;

        private readonly string selectedLanguage;

        private readonly bool bDown = false;
        #endregion Fields
        #region Properties (1)
        public override string Description
        {
            get { return "FontCellMoveAction"; }
        }
        #endregion
        #region Constructors (1)

        public FontCellMoveUndoAction(FontsEditorPage editor, bool bDown, string selectedLanguage, int iRow)
            : base(editor)
        {
            this.iRow = iRow;
            this.selectedLanguage = selectedLanguage;
            this.bDown = bDown;
        }

        #endregion Constructors

        #region Methods (3)

        /// <summary>
        /// Moving down adds one and moving up subtracts one, so row 3 gives 4 when moving down and
        /// 2 when moving up.
        /// </summary>
        private int GetNextOrPreviousIndex(int currentIndex, bool bDown)
        {
            if (!bDown)
            {
                return currentIndex - 1;
            }
            else
            {
                return currentIndex + 1;
            }
        }

        // Protected Methods (2) 

        protected override object DoRedo()
        {

            ILanguageFontsConfiguration2 config2 = this.Editor.GetLanguageFontsConfig(true) as ILanguageFontsConfiguration2;
            System.Diagnostics.Debug.Assert(config2 != null);
            IAdditionalFontsForLanguage language = config2.GetLanguageSettingWithAdditionalFonts(selectedLanguage);
            System.Diagnostics.Debug.Assert(language != null);

            // Both fonts are read before either is written, so the swap needs no extra temporary.
            this.iStoredOtherRow = GetNextOrPreviousIndex(iRow, bDown);
            this.storedRowValue = language.GetFont(iRow);
            this.storedOtherRowValue = language.GetFont(iStoredOtherRow);
            language.SetFont(iRow, storedOtherRowValue);
            language.SetFont(iStoredOtherRow, storedRowValue);

            Editor.RefreshFontNodeWithIndex(language, iRow);
            Editor.RefreshFontNodeWithIndex(language, iStoredOtherRow);

            return null;
        }

        protected override object DoUndo()
        {
            ILanguageFontsConfiguration2 config2 = this.Editor.GetLanguageFontsConfig(true) as ILanguageFontsConfiguration2;
            System.Diagnostics.Debug.Assert(config2 != null);
            IAdditionalFontsForLanguage language = config2.GetLanguageSettingWithAdditionalFonts(selectedLanguage);
            // Writing the stored values, rather than swapping the current ones again, restores
            // exactly the state from before the redo.
            language.SetFont(this.iRow, storedRowValue);
            language.SetFont(this.iStoredOtherRow, storedOtherRowValue);

            Editor.RefreshFontNodeWithIndex(language, iRow);
            Editor.RefreshFontNodeWithIndex(language, iStoredOtherRow);
            return null;
        }
        #endregion Methods
    }
}
