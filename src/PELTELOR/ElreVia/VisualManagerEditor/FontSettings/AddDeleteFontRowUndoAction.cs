/*
 * Adds a font row to, or deletes one from, the font table of every language in the configuration,
 * and undoes that. Redo of an add clears the row after the last one and raises the displayed row
 * count. Redo of a delete saves each language's font at the given row, shifts the rows below it up
 * by one and lowers the count. Undo reverses this, shifting rows back down and writing the saved
 * fonts in at that row again. Both directions return without change when the config lacks
 * ILanguageFontsConfiguration2, and each tells the editor page to update its table.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public class AddDeleteFontRowUndoAction : AbstractUndoAction
    {
        #region Fields (6)
        /// <summary>
        /// Row removed by a delete redo, and the row where undo of that delete puts the saved fonts
        /// back. It is not read when adding.
        /// </summary>
        private readonly int _iFontRowIndexToDelete;
        private readonly bool _bAdd;
        /// <summary>
        /// Row count of the table when the action was made. The row shifts run up to this row, and
        /// an add writes the row one past it.
        /// </summary>
        private readonly int _iCurrentNumberFontRowsInTheTable;
        /// <summary>
        /// Table node handed back to the editor when undo restores a deleted row.
        /// </summary>
        private readonly ITreeTableNode _ttNode;
        // Annahme Anordnung/Reihenfolge wie in AllLanguagesWithAllFontsEnumerable
        private readonly List<string> FontValuesOfTheRow = new List<string>();
        #endregion Fields

        #region Constructors (1)

        public AddDeleteFontRowUndoAction(FontsEditorPage editor, int iFontRowIndexToDelete, bool bAdd, int iCurrentNumberFontRowsInTheTable, ITreeTableNode ttNode)
            : base(editor)
        {
            this._iFontRowIndexToDelete = iFontRowIndexToDelete;
            this._bAdd = bAdd;
            _iCurrentNumberFontRowsInTheTable = iCurrentNumberFontRowsInTheTable;
            _ttNode = ttNode;
        }

        #endregion Constructors

        #region Methods (2)
        /// <summary>
        /// Redo additionally increases NumberDisplayed FontRows
        /// If a modification has NO index (e.g. at the currently displayed rows), the undo just decreases the number
        /// instead of deleting of a row.
        /// </summary>
        /// <returns></returns>
        protected override object DoUndo()
        {
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            if (!(config is ILanguageFontsConfiguration2))
            {
                return null;
            }
            ILanguageFontsConfiguration2 config2 = config as ILanguageFontsConfiguration2;
            if (this._bAdd)
            {
                Editor.RaiseUpdateTableAfterRowIsDeleted(_iCurrentNumberFontRowsInTheTable + 1);
                config2.NumberDisplayedFontRows--;
            }
            else
            {
                // Steps once per language, in the order GetAllLanguagesWithAllFonts yields them,
                // matching the order in which redo filled the saved list.
                int iFontValueIndex = 0;
                IEnumerable<IAdditionalFontsForLanguage> allLanguages = config2.GetAllLanguagesWithAllFonts;
                foreach (IAdditionalFontsForLanguage currentLanguage in allLanguages)
                {
                    // Shifts rows down to free the restored row. With row 2 deleted from 4 rows,
                    // row 4 gets row 3, row 3 gets row 2, and then row 2 gets the saved font.
                    for (int iRow = this._iCurrentNumberFontRowsInTheTable; iRow > this._iFontRowIndexToDelete; iRow--)
                    {
                        currentLanguage.SetFont(iRow, currentLanguage.GetFont(iRow - 1));
                    }
                    // The count check skips the restore for any language that has no saved entry,
                    // such as when undo runs before any delete redo.
                    if (this.FontValuesOfTheRow.Count > iFontValueIndex)
                    {
                        currentLanguage.SetFont(_iFontRowIndexToDelete, FontValuesOfTheRow[iFontValueIndex]);
                    }
                    iFontValueIndex++;
                }

                config2.NumberDisplayedFontRows++;
                Editor.RaiseUpdateTableAfterRowIsAdded(_iFontRowIndexToDelete, this._ttNode, false);
            }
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
            ILanguageFontsConfiguration2 config2 = config as ILanguageFontsConfiguration2;
            if  (this._bAdd)
            {
                foreach (IAdditionalFontsForLanguage currentLanguage in config2.GetAllLanguagesWithAllFonts)
                {
                    // The new row is one past the current count and is cleared for every language,
                    // so it starts empty.
                    currentLanguage.SetFont(_iCurrentNumberFontRowsInTheTable + 1, string.Empty);
                }
                CheckAndUpdateInitialValue(config2);
                config2.NumberDisplayedFontRows++;
            }
            else
            {
                foreach (IAdditionalFontsForLanguage currentLanguage in config2.GetAllLanguagesWithAllFonts)
                {
                    FontValuesOfTheRow.Add(currentLanguage.GetFont(_iFontRowIndexToDelete));
                    // After the font of the deleted row is saved, each later row moves up one.
                    // Deleting row 2 from 4 rows copies row 3 into 2 and row 4 into 3.
                    for (int iRow = this._iFontRowIndexToDelete; iRow < this._iCurrentNumberFontRowsInTheTable; iRow++)
                    {
                        currentLanguage.SetFont(iRow, currentLanguage.GetFont(iRow + 1));
                    }
                }
                // Running this before the decrement makes an unset count of -1 end as 3 rather
                // than -2.
                CheckAndUpdateInitialValue(config2);
                config2.NumberDisplayedFontRows--;
            }
            if (this._bAdd)
            {
                // The table is updated only after all languages are changed. An add passes -1 and
                // no node instead of a row index.
                Editor.RaiseUpdateTableAfterRowIsAdded(-1, null, true);
            }
            else
            { 
                Editor.RaiseUpdateTableAfterRowIsDeleted(_iFontRowIndexToDelete);
            }
            return null;
        }
        #endregion Methods
    }
}
