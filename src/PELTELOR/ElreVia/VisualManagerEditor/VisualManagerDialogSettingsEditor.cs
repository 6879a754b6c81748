/*
 * Shows and edits which dialogs a visual manager object uses for user management and for numeric
 * and text input, and how and where the numpad and keypad open. Reload fills the controls from the
 * object the parent editor gives for reading. Each control's change handler passes a setter to
 * Modify, which writes into the object given for modifying. A flag set during Reload keeps the
 * change events raised by filling from being written back. Each group is shown only when the view
 * settings implement the interface version that carries its values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>
    /// Dialog settings tab of the visual manager editor: the dialogs the visualization opens for
    /// login, password and configuration changes and for numeric and text input, and where the
    /// numpad and keypad open. An empty stored dialog shows the target's preset.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager.html")]
    public partial class VisualManagerDialogSettingsEditor : UserControl, IVisualManagerEditorPage2, IVisualManagerEditorPage
    {
        /// <summary>
        /// Gives the objects to read and modify and, when it is a VisualManagerEditor, the target
        /// settings it already holds.
        /// </summary>
        private IEditor _parentEditor;

        /// <summary>
        /// True while Reload fills the controls, so the TextChanged and SelectedIndexChanged events
        /// raised by filling are not taken as user edits.
        /// </summary>
        private bool _bDuringReload = false;

        public VisualManagerDialogSettingsEditor()
        {
            InitializeComponent();
        }

        public VisualManagerDialogSettingsEditor(IEditor parentEditor)
            : this()
        {
            _parentEditor = parentEditor;
        }

        #region IVisualManagerEditorPage Members

        public string PageName
        {
            get { return Strings.Dialogs; }
        }

        public System.Drawing.Icon Icon
        {
            get { return Icons.VisualSmall; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // The finally resets the flag even if loading throws; otherwise every later edit would
            // be ignored.
            try
            {
                _bDuringReload = true;
                LoadVisualManagerObject();
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The page offers no standard commands, and it has no selection of its own: Select
            // does nothing and GetSelection reports length 0 at position 0.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = 0;
            nLength = 0;
        }

        #endregion IVisualManagerEditorPage Members

        private IVisualManagerViewSettings ViewSettingsToRead
        {
            get
            {
                // The cast assumes the edited object is an IVisualManagerObject.
                IMetaObject metaObj = _parentEditor.GetObjectToRead();
                Debug.Assert(metaObj != null);
                return ((IVisualManagerObject)metaObj.Object).ViewSettings;
            }
        }

        /// <summary>
        /// Null when the object cannot be modified.
        /// </summary>
        private IVisualManagerViewSettings ViewSettingsToModify
        {
            get
            {
                IMetaObject metaObj = _parentEditor.GetObjectToModify();
                // A null object to modify gives null here, and Modify takes that as the cue to
                // reload instead of writing.
                return (metaObj == null) ? null : ((IVisualManagerObject)metaObj.Object).ViewSettings;
            }
        }

        private VisualizationTargetsettings TargetSettings
        {
            get
            {
                // Uses the target settings the VisualManagerEditor already holds; otherwise builds
                // new ones from the read object on each access.
                VisualManagerEditor editor = _parentEditor as VisualManagerEditor;
                return (editor != null && editor.VisualizationTargetsettings != null)
                    ? editor.VisualizationTargetsettings
                    : new VisualizationTargetsettings(_parentEditor.GetObjectToRead());
            }
        }

        private void LoadVisualManagerObject()
        {
            IVisualManagerViewSettings viewSettings = ViewSettingsToRead;
            VisualizationTargetsettings targetSettings = TargetSettings;
            // With no target settings the lists include visualization dialogs; otherwise the
            // target's UseVisuDialogs flag decides.
            bool bUseVisuDialogs = targetSettings.TargetSettings == null || targetSettings.DialogSettings_UseVisuDialogs;

            IVisualManagerViewSettings11 vs11 = viewSettings as IVisualManagerViewSettings11;
            // A hidden group is not refilled, so its controls keep whatever they held before.
            _gbUserManagementDialogs.Visible = vs11 != null;
            if (vs11 != null)
            {
                // The three user management boxes share one list without numpads and keypads, and
                // they have no fallback default, so with no preset they show empty text.
                string[] dialogs = GetDialogs(Utilities.DialogSearchType.AllWithoutNumpadsKeypads, bUseVisuDialogs);
                Fill(_cbLoginDialog, dialogs, vs11.LoginDialog, Preset(targetSettings, () => targetSettings.DialogSettings_LoginPreset, null));
                Fill(_cbChangePasswordDialog, dialogs, vs11.ChangePasswordDialog, Preset(targetSettings, () => targetSettings.DialogSettings_ChangePWPreset, null));
                Fill(_cbChangeConfigDialog, dialogs, vs11.ChangeConfigDialog, Preset(targetSettings, () => targetSettings.DialogSettings_UserConfigtPreset, null));
            }

            IVisualManagerViewSettings8 vs8 = viewSettings as IVisualManagerViewSettings8;
            _gbInputDialogs.Visible = vs8 != null;
            if (vs8 != null)
            {
                string[] numpadsKeypads = GetDialogs(Utilities.DialogSearchType.OnlyNumpadsKeypads, bUseVisuDialogs);
                // Numpad and keypad fall back to the Common defaults. For example, with no target
                // settings, or with an empty numpad preset, an empty stored numpad shows
                // DIALOG_NUMPAD_DEFAULT.
                Fill(_cbNumpadDialog, numpadsKeypads, vs8.NumpadDialog, Preset(targetSettings, () => targetSettings.DialogSettings_NumpadPreset, Common.DIALOG_NUMPAD_DEFAULT));
                Fill(_cbKeypadDialog, numpadsKeypads, vs8.KeypadDialog, Preset(targetSettings, () => targetSettings.DialogSettings_KeypadPreset, Common.DIALOG_KEYPAD_DEFAULT));
                Fill(_cbInputWithLimitsDialog, GetDialogs(Utilities.DialogSearchType.AllDialogs, bUseVisuDialogs), vs8.InputWithLimitsDialog,
                    Preset(targetSettings, () => targetSettings.DialogSettings_InputWithLimitPreset, null));
                // The box is filled even when UseInputWithLimits is off; it is then only disabled.
                _cbInputWithLimitsDialog.Enabled = vs8.UseInputWithLimits;
            }

            IVisualManagerViewSettings14 vs14 = viewSettings as IVisualManagerViewSettings14;
            _gbNumpadKeypadPosition.Visible = vs14 != null;
            if (vs14 != null)
            {
                // The items are all the enum's values. Setting SelectedItem raises
                // SelectedIndexChanged, which Modify skips while reloading.
                _cbOpenType.Items.Clear();
                foreach (GlobalOpenNumpadKeypadType openType in Enum.GetValues(typeof(GlobalOpenNumpadKeypadType)))
                    _cbOpenType.Items.Add(openType);
                _cbOpenType.SelectedItem = vs14.GlobalOpenNumpadKeypadType;
                _tbPositionX.Text = vs14.PositionX;
                _tbPositionY.Text = vs14.PositionY;
            }
        }

        private static string[] GetDialogs(int searchType, bool bUseVisuDialogs)
        {
            // The list only satisfies the ref parameter; only the returned dialog names are used.
            List<IMetaObjectStub> stubs = new List<IMetaObjectStub>();
            return Utilities.GetAllDialogs(searchType, true, ref stubs, bUseVisuDialogs);
        }

        /// <summary>
        /// The target's preset, or the given default when the target has none.
        /// </summary>
        private static string Preset(VisualizationTargetsettings targetSettings, Func<string> readPreset, string stDefault)
        {
            // readPreset runs only when TargetSettings exists. An empty preset counts as none, so
            // a preset of "" with a default of null gives null.
            string stPreset = targetSettings.TargetSettings != null ? readPreset() : null;
            return string.IsNullOrEmpty(stPreset) ? stDefault : stPreset;
        }

        private static void Fill(ComboBox comboBox, string[] dialogs, string stStored, string stPreset)
        {
            comboBox.Items.Clear();
            comboBox.Items.AddRange(dialogs);
            // A stored name wins, then the preset, then empty text. A shown preset is not written
            // into the object, because the TextChanged it raises comes during reload.
            comboBox.Text = string.IsNullOrEmpty(stStored) ? (stPreset ?? string.Empty) : stStored;
        }

        /// <summary>
        /// Writes one setting into the modifiable object, or reloads the page when the object
        /// cannot be modified.
        /// </summary>
        private void Modify(Action<IVisualManagerViewSettings> assign)
        {
            // Skips the writes caused by LoadVisualManagerObject setting control values.
            if (_bDuringReload)
                return;

            IVisualManagerViewSettings viewSettings = ViewSettingsToModify;
            if (viewSettings == null)
            {
                // Reloading puts the stored values back into the controls, undoing the user's
                // change on screen. Reload sets the flag, so the change events it raises do not
                // come back here.
                Reload();
                return;
            }
            assign(viewSettings);
        }

        private void _cbLoginDialog_TextChanged(object sender, EventArgs e)
        {
            // The cast relies on this box being visible only when the view settings implement
            // IVisualManagerViewSettings11.
            Modify(vs => ((IVisualManagerViewSettings11)vs).LoginDialog = _cbLoginDialog.Text);
        }

        private void _cbChangePasswordDialog_TextChanged(object sender, EventArgs e)
        {
            Modify(vs => ((IVisualManagerViewSettings11)vs).ChangePasswordDialog = _cbChangePasswordDialog.Text);
        }

        private void _cbChangeConfigDialog_TextChanged(object sender, EventArgs e)
        {
            Modify(vs => ((IVisualManagerViewSettings11)vs).ChangeConfigDialog = _cbChangeConfigDialog.Text);
        }

        private void _cbNumpadDialog_TextChanged(object sender, EventArgs e)
        {
            Modify(vs => ((IVisualManagerViewSettings8)vs).NumpadDialog = _cbNumpadDialog.Text);
        }

        private void _cbKeypadDialog_TextChanged(object sender, EventArgs e)
        {
            Modify(vs => ((IVisualManagerViewSettings8)vs).KeypadDialog = _cbKeypadDialog.Text);
        }

        private void _cbInputWithLimitsDialog_TextChanged(object sender, EventArgs e)
        {
            Modify(vs => ((IVisualManagerViewSettings8)vs).InputWithLimitsDialog = _cbInputWithLimitsDialog.Text);
        }

        private void _cbOpenType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null after Items.Clear or when nothing is selected, and the pattern
            // test then skips the write.
            if (_cbOpenType.SelectedItem is GlobalOpenNumpadKeypadType openType)
                Modify(vs => ((IVisualManagerViewSettings14)vs).GlobalOpenNumpadKeypadType = openType);
        }

        private void _tbPositionX_TextChanged(object sender, EventArgs e)
        {
            // The position is stored as the typed text, with no number parsing.
            Modify(vs => ((IVisualManagerViewSettings14)vs).PositionX = _tbPositionX.Text);
        }

        private void _tbPositionY_TextChanged(object sender, EventArgs e)
        {
            Modify(vs => ((IVisualManagerViewSettings14)vs).PositionY = _tbPositionY.Text);
        }
    }
}
