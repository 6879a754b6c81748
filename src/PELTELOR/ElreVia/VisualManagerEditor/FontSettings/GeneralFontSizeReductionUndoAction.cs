/*
 * Undoable switch of the AutoFontSizeReduction flag in the general font settings, with the base
 * class supplying the settings. Redo sets the flag to the constructor's value. Undo copies the
 * flag from the clone stored before the last redo. Both then pass the resulting flag to the
 * editor's auto-adjust-size refresh.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Code for changing property: IVisualManagerFontSettings.AutoFontSizeReduction
    /// </summary>
    public class GeneralFontSizeReductionUndoAction : GeneralFontSettingUndoAction
    {
        #region Fields (1)
        private bool _bNewValue;
        #endregion
        #region Constructors (1)

        public GeneralFontSizeReductionUndoAction(FontsEditorPage editor, bool bValue)
            : base(editor)
        {
            this._bNewValue = bValue;
        }

        #endregion Constructors

        #region Methods (3)

        // Protected Methods (3) 

        /// <summary>
        /// changedFontSetting is already a copy!
        /// </summary>
        /// <param name="changedFontSetting"></param>
        protected override void DoRedoSingleValue(ref IVisualManagerFontSettings changedFontSetting)
        {
            changedFontSetting.AutoFontSizeReduction = this._bNewValue;
        }

        /// <summary>
        /// changedFontSetting is already a copy!
        /// </summary>
        /// <param name="changedFontSetting"></param>
        protected override void DoUndoSingleValue(IVisualManagerFontSettings StoredFontSetting, ref IVisualManagerFontSettings changedFontSetting)
        {
            // Only this one flag is copied back; other values in the stored clone are not applied.
            changedFontSetting.AutoFontSizeReduction = StoredFontSetting.AutoFontSizeReduction;
        }


        protected override void RefreshEditor(IVisualManagerFontSettings RefreshFontSetting)
        {
            // The editor is shown the flag now held in the settings, which after undo is the
            // restored one.
            this.Editor.Refresh_AutoAdjustSize(RefreshFontSetting.AutoFontSizeReduction);
        }

        #endregion Methods
    }
}
