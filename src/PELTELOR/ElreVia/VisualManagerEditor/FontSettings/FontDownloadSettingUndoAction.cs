/*
 * Switches the font download setting in the editor's download config to a given value, and
 * switches back on undo. Redo saves the current setting just before writing the new one, so undo
 * returns to the value replaced by the latest redo. The editor's radio buttons are refreshed on
 * undo and on every redo after the first.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public class FontDownloadSettingUndoAction : AbstractUndoAction
    {
        #region Fields (3)

        /// <summary>
        /// Setting replaced by the latest redo, which undo writes back.
        /// </summary>
        private FontDownloadSetting _StoredType;
        private FontDownloadSetting _changedType;
        /// <summary>
        /// Stays false until the first redo, which changes the setting without refreshing the radio
        /// buttons.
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
        /// Constructor for <see cref="FontDownloadSettingUndoAction"/>
        /// </summary>
        /// <param name="editor">editor</param>
        /// <param name="changedType">Stores the changed Type</param>
        public FontDownloadSettingUndoAction(FontsEditorPage editor, FontDownloadSetting changedType)
            : base(editor)
        {
            this._changedType = changedType;
        }
        #endregion Constructors


        #region Methods
        protected override object DoUndo()
        {
            IFontDownloadConfig fontDownload = Editor.GetFontDownloadConfiguration(true);
            System.Diagnostics.Debug.Assert(fontDownload != null);
            fontDownload.FontDownloadSetting = this._StoredType;
            Editor.RefreshFontDownloadRadios(this._StoredType, true);
            return null;
        }

        protected override object DoRedo()
        {
            IFontDownloadConfig fontDownload = Editor.GetFontDownloadConfiguration(true);
            System.Diagnostics.Debug.Assert(fontDownload != null);
            // Read before the write below so that undo gets the value this change replaced.
            _StoredType = fontDownload.FontDownloadSetting;
            fontDownload.FontDownloadSetting = this._changedType;
            // only refresh if not the first redo was executed
            if (this._bFirstRedoDone)
            {
                Editor.RefreshFontDownloadRadios(this._changedType, true);
            }
            this._bFirstRedoDone = true;
            return null;
        }
        #endregion Methods

    }

}
