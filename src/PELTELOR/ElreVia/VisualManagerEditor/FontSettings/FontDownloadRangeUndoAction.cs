/*
 * Changes the font download range string in the editor's download config, and restores the
 * previous one on undo. Redo saves the current range just before writing the new one, so undo
 * returns to the value replaced by the latest redo. The editor's range display is refreshed on
 * undo and on every redo after the first.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public class FontDownloadRangeUndoAction : AbstractUndoAction
    {
        #region Fields (3)

        /// <summary>
        /// Range replaced by the latest redo, which undo writes back.
        /// </summary>
        private string _StoredRange;
        private string _changedRange;
        /// <summary>
        /// Stays false until the first redo, which writes the range without refreshing the display.
        /// </summary>
        private bool _bFirstRedoDone = false;

        #endregion Fields
        #region Properties (1)
        public override string Description
        {
            get { return "ChangeFontDownloadtype"; }
        }
        #endregion
        #region Constructors (1)

        /// <summary>
        /// Constructor for <see cref="FontDownloadRangeUndoAction"/>
        /// </summary>
        /// <param name="editor">editor</param>
        /// <param name="stRange">Stores the changed range</param>
        public FontDownloadRangeUndoAction(FontsEditorPage editor, string stRange)
            : base(editor)
        {
            this._changedRange = stRange;
        }
        #endregion Constructors


        #region Methods
        protected override object DoUndo()
        {
            IFontDownloadConfig fontDownload = Editor.GetFontDownloadConfiguration(true);
            System.Diagnostics.Debug.Assert(fontDownload != null);
            fontDownload.FontDownloadRange = this._StoredRange;
            Editor.RefreshFontRangeValue(this._StoredRange, true);
            return null;
        }

        protected override object DoRedo()
        {
            IFontDownloadConfig fontDownload = Editor.GetFontDownloadConfiguration(true);
            System.Diagnostics.Debug.Assert(fontDownload != null);
            // Read before the write below so that undo gets the value this change replaced.
            _StoredRange = fontDownload.FontDownloadRange;
            fontDownload.FontDownloadRange = _changedRange;
            // only refresh if not the first redo was executed
            if (this._bFirstRedoDone)
            {
                Editor.RefreshFontRangeValue(this._changedRange, true);
            }
            this._bFirstRedoDone = true;
            return null;
        }
        #endregion Methods

    }

}
