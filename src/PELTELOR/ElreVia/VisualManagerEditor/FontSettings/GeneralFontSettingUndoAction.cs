/*
 * Base for undoable changes to the visual manager's general font settings, with each subclass
 * handling one value. Redo fetches the settings from the editor's visual manager, creating them
 * when none exist. It clones them as the old state, lets the subclass write its new value, then
 * lets the subclass refresh the editor. Undo hands the subclass that clone together with the live
 * settings so it can copy its value back, then refreshes again. Undo relies on the clone made by a
 * prior redo.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Base class for <see cref="FontsEditorPage"/> undo actions that
    /// do operations that modify general settings.<br/>
    /// E.g. "Scaling when texts width exceeded".
    /// </summary>
    public abstract class GeneralFontSettingUndoAction : AbstractUndoAction
    {
        #region Fields (1)
        /// <summary>
        /// Clone taken at the start of each redo, replacing the one from any earlier redo.
        /// </summary>
        private IVisualManagerFontSettings _StoredOldSetting;
        #endregion

        #region Properties (1)
        public override string Description
        {
            get { return "EditGeneralFontSetting"; }
        }
        #endregion
        #region Abstract Methods (3)

        /// <summary>
        /// The ref parameters let a subclass swap the settings object, and RefreshEditor receives
        /// whichever object is left there.
        /// </summary>
        protected abstract void DoUndoSingleValue(IVisualManagerFontSettings StoredFontSetting, ref IVisualManagerFontSettings changedFontSetting);
        protected abstract void DoRedoSingleValue(ref IVisualManagerFontSettings changedFontSetting);
        protected abstract void RefreshEditor(IVisualManagerFontSettings RefreshFontSetting);
        #endregion Abstract Methods

        #region Constructors (1)

        public GeneralFontSettingUndoAction(FontsEditorPage editor)
            : base(editor)
        {
        }

        #endregion Constructors

        #region Methods (2)

        // Protected Methods (2) 

        protected override object DoRedo()
        {
            IVisualManagerObject10 visman =
                this.Editor.GetObjectMetaObjVisuManager(true).Object as IVisualManagerObject10;
            System.Diagnostics.Debug.Assert(visman != null);
            IVisualManagerFontSettings fontSetting = visman.FontSettings;
            // CreateFontSettings runs only when the visual manager has no settings yet. The
            // settings are read again afterwards so the new instance is the one that gets changed.
            if (fontSetting == null)
            {
                visman.CreateFontSettings();
                fontSetting = visman.FontSettings;
            }
            System.Diagnostics.Debug.Assert(fontSetting != null);
            // Cloned before the change so the stored state holds the value undo must restore.
            this._StoredOldSetting = (IVisualManagerFontSettings)fontSetting.Clone();

            DoRedoSingleValue(ref fontSetting);

            RefreshEditor(fontSetting);
            return null;
        }

        protected override object DoUndo()
        {
            System.Diagnostics.Debug.Assert(this._StoredOldSetting != null);
            IVisualManagerObject10 visman =
                this.Editor.GetObjectMetaObjVisuManager(true).Object as IVisualManagerObject10;
            System.Diagnostics.Debug.Assert(visman != null);
            IVisualManagerFontSettings fontSetting = visman.FontSettings;
            System.Diagnostics.Debug.Assert(fontSetting != null);

            DoUndoSingleValue(this._StoredOldSetting, ref fontSetting);

            RefreshEditor(fontSetting);
            return null;
        }

        #endregion Methods
    }
}
