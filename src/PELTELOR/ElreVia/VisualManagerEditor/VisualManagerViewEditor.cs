/*
 * Shows and edits the general view settings of a visual manager object on one editor page. Reload
 * fills the controls from the object to read while _bDuringReload is set, so the change handlers
 * wired up by the designer store nothing while code sets values. After that, every handler goes
 * through Modify, which writes into the modifiable object or reloads the page when there is none.
 * Which controls appear depends on which versioned settings interfaces the stored object
 * implements. While loaded, the page listens to option changes so it can refill the style list or
 * set UpdateLanguageModelOfVisus.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>
    /// Settings tab of the visual manager editor: the general settings of the manager's view
    /// settings. Each control writes its value into the modifiable object; on a read-only object
    /// the control goes back to the stored value.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager.html")]
    public partial class VisualManagerViewEditor : UserControl, IVisualManagerEditorPage2, IVisualManagerEditorPage
    {
        /// <summary>
        /// Supplies the objects to read and to modify. With the parameterless constructor it stays
        /// null, and every property that reaches the object dereferences it.
        /// </summary>
        private IEditor _parentEditor;

        /// <summary>
        /// True while controls are filled by code. Modify and the display-all handler return early
        /// while it is set, so loaded values are not written back. It also stops a Reload started
        /// from Modify from calling Modify again through the change events it raises.
        /// </summary>
        private bool _bDuringReload = false;

        /// <summary>
        /// Makes InitializeInitializationCodeEditor do its work only once per instance, on the
        /// first load that finds an IVisualManagerObject9.
        /// </summary>
        private bool _bInitializationCodeEditorInitialized = false;

        public VisualManagerViewEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the controls exist before the parent editor
        /// is stored.
        /// </summary>
        public VisualManagerViewEditor(IEditor parentEditor)
            : this()
        {
            _parentEditor = parentEditor;
        }

        /// <summary>
        /// Set when a change needs the language model of the visualizations to be built again; the
        /// editor does that after saving and resets the flag.
        /// </summary>
        public bool UpdateLanguageModelOfVisus { get; set; }

        #region IVisualManagerEditorPage Members

        public string PageName
        {
            get { return Strings.ViewPageName; }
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
            // The finally resets the flag even when loading throws, so a failed load does not
            // leave the page ignoring every later edit.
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

        /// <summary>
        /// The page has no standard commands and no selection: it reports none, ignores requests
        /// and returns position 0, length 0.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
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

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // OnHandleDestroyed removes this subscription. Removing it with a new delegate
            // instance works because delegates compare equal by target and method.
            APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// The style list follows the "display all style versions" option; the options for unicode
        /// strings and the overlay change the code generated for the visualizations.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // In the display-all case the box is re-checked and the list refilled under the reload
            // guard. That way the checkbox handler does not write the option back, and the
            // selection change made by FillStyles stores no style.
            if (OptionsHelper.IsDisplayAllStylesOption(e))
            {
                try
                {
                    _bDuringReload = true;
                    _cbDisplayAllStyleVersions.Checked = OptionsHelper.DisplayAllStyleVersions;
                    // When the settings lack IVisualManagerViewSettings5 this passes null, and
                    // FillStyles then selects the first entry.
                    FillStyles(ViewSettingsToRead as IVisualManagerViewSettings5);
                }
                finally
                {
                    _bDuringReload = false;
                }
            }
            else if (OptionsHelper.IsUseUnicodeStrings(e) || (OptionsHelper.IsUseOverlay(e) && VisualizationProfileVersions.OVERLAY_DEV))
            {
                UpdateLanguageModelOfVisus = true;
            }
        }

        private IVisualManagerObject VisualManagerObjectToRead
        {
            get
            {
                IMetaObject metaObj = _parentEditor.GetObjectToRead();
                // The assert only checks in debug builds; in other builds a null fails on the next
                // line.
                Debug.Assert(metaObj != null);
                return (IVisualManagerObject)metaObj.Object;
            }
        }

        /// <summary>
        /// Null when the object cannot be modified.
        /// </summary>
        private IVisualManagerObject VisualManagerObjectToModify
        {
            get
            {
                IMetaObject metaObj = _parentEditor.GetObjectToModify();
                return (metaObj == null) ? null : (IVisualManagerObject)metaObj.Object;
            }
        }

        private IVisualManagerViewSettings ViewSettingsToRead
        {
            get { return VisualManagerObjectToRead.ViewSettings; }
        }

        private IVisualManagerViewSettings ViewSettingsToModify
        {
            get
            {
                IVisualManagerObject vmo = VisualManagerObjectToModify;
                return vmo == null ? null : vmo.ViewSettings;
            }
        }

        private void LoadVisualManagerObject()
        {
            IVisualManagerViewSettings viewSettings = ViewSettingsToRead;

            IVisualManagerViewSettings3 vs3 = viewSettings as IVisualManagerViewSettings3;
            _cbUseCurrentVisuGlobally.Visible = vs3 != null;
            _cbUseCurrentVisuGlobally.Checked = vs3 != null && vs3.UseCurrentVisuGlobally;

            IVisualManagerViewSettings5 vs5 = viewSettings as IVisualManagerViewSettings5;
            // Styles need the version 5 settings, a new VisuElemBaseVersion reporting GE_V35_8,
            // and a styles repository. If any of these is missing, all three style controls are
            // hidden and the list is not filled.
            bool bStyles = vs5 != null && new VisuElemBaseVersion().GE_V35_8 && APEnvironment.VisualizationStylesRepositoryOrNull != null;
            _lbStyle.Visible = _cbStyle.Visible = _cbDisplayAllStyleVersions.Visible = bStyles;
            // The box follows the global option even when hidden; the reload guard keeps its
            // handler from writing the option back.
            _cbDisplayAllStyleVersions.Checked = OptionsHelper.DisplayAllStyleVersions;
            if (bStyles)
                FillStyles(vs5);

            IVisualManagerViewSettings7 vs7 = viewSettings as IVisualManagerViewSettings7;
            _lbLanguage.Visible = _tbLanguage.Visible = vs7 != null;
            _tbLanguage.Text = vs7 != null ? vs7.Language : string.Empty;

            IVisualManagerViewSettings8 vs8 = viewSettings as IVisualManagerViewSettings8;
            _cbUseInputWithLimits.Visible = vs8 != null;
            _cbUseInputWithLimits.Checked = vs8 != null && vs8.UseInputWithLimits;

            IVisualManagerViewSettings9 vs9 = viewSettings as IVisualManagerViewSettings9;
            // Touch handling and semi-transparency need both their interface and
            // VisualizationProfileVersions.GE_V35_8. Checked still follows the stored value when
            // the box is hidden.
            _cbTouchHandling.Visible = vs9 != null && VisualizationProfileVersions.GE_V35_8;
            _cbTouchHandling.Checked = vs9 != null && vs9.TouchHandlingActive;

            IVisualManagerViewSettings10 vs10 = viewSettings as IVisualManagerViewSettings10;
            _cbSemiTransparency.Visible = vs10 != null && VisualizationProfileVersions.GE_V35_8;
            _cbSemiTransparency.Checked = vs10 != null && vs10.SemiTransparentDrawingActive;

            IVisualManagerObject9 vmo9 = VisualManagerObjectToRead as IVisualManagerObject9;
            _lbInitializationCode.Visible = _iecInitializationCode.Visible = vmo9 != null;
            if (vmo9 != null)
            {
                // The editor is set up before its text is assigned. The text change that this
                // raises reaches Modify while the guard is set, so it stores nothing.
                InitializeInitializationCodeEditor();
                _iecInitializationCode.Text = vmo9.VisuInitializationCode;
            }

            // ExtendedSettings sits on the base interface, so this box is never hidden here.
            _cbExtendedSettings.Checked = viewSettings.ExtendedSettings;
        }

        /// <summary>
        /// The style list holds "nothing selected", the installed styles, and a stored style that
        /// is not installed.
        /// </summary>
        private void FillStyles(IVisualManagerViewSettings5 vs5)
        {
            _cbStyle.Items.Clear();
            _cbStyle.Items.Add(new NoStyleItem());
            // Example: if the stored name equals an installed item's DisplayNameToStore, that item
            // is selected. If the name is not found, an UnavailableStyleItem is appended last and
            // selected. If the name is null or empty, entry 0 (no style) is selected.
            string stStored = vs5 != null ? vs5.VisualizationStyle : null;
            IStyleListItem selected = null;
            foreach (IStyleListItem item in APEnvironment.StyleListHelper.GetStyleListItems(OptionsHelper.DisplayAllStyleVersions))
            {
                _cbStyle.Items.Add(item);
                // When several items share the stored name, the last one wins because the loop
                // keeps overwriting selected.
                if (stStored != null && item.DisplayNameToStore == stStored)
                    selected = item;
            }
            if (!string.IsNullOrEmpty(stStored) && selected == null)
            {
                selected = new UnavailableStyleItem(stStored);
                _cbStyle.Items.Add(selected);
            }
            // Both callers run this under the reload guard, so the resulting SelectedIndexChanged
            // stores nothing.
            _cbStyle.SelectedItem = selected ?? _cbStyle.Items[0];
        }

        private void InitializeInitializationCodeEditor()
        {
            if (_bInitializationCodeEditorInitialized)
                return;
            _bInitializationCodeEditorInitialized = true;
            // The application guid derived from the project and this object scopes the
            // suggestions. The same POU category array is passed for both category parameters.
            Guid applicationGuid = Utilities.GetApplicationGuid(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
            IInputAssistantCategory[] categories = new IInputAssistantCategory[] { APEnvironment.CreatePOUsInputAssistantCategory() };
            _iecInitializationCode.InitializeIntellisense(_parentEditor.ProjectHandle, applicationGuid, categories, categories, null);
            _iecInitializationCode.AttachEventHandler(new EventHandler(_iecInitializationCode_TextChanged));
        }

        /// <summary>
        /// Writes one setting into the modifiable object, or reloads the page when the object
        /// cannot be modified, so that the controls show the stored values again.
        /// </summary>
        private void Modify(Action<IVisualManagerObject> assign)
        {
            if (_bDuringReload)
                return;

            IVisualManagerObject vmo = VisualManagerObjectToModify;
            if (vmo == null)
            {
                // Reloading puts the stored values back into the controls, which undoes the user's
                // change on a read-only object.
                Reload();
                return;
            }
            // The casts in the handlers rely on each control being shown only when its matching
            // interface is present.
            assign(vmo);
        }

        private void _cbUseCurrentVisuGlobally_CheckedChanged(object sender, EventArgs e)
        {
            Modify(vmo =>
            {
                ((IVisualManagerViewSettings3)vmo.ViewSettings).UseCurrentVisuGlobally = _cbUseCurrentVisuGlobally.Checked;
                // The variable CurrentVisu is declared either globally or in every visualization.
                UpdateLanguageModelOfVisus = true;
            });
        }

        private void _cbStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items.Clear in FillStyles leaves no selection, so the event fired then ends here
            // without storing.
            IStyleListItem item = _cbStyle.SelectedItem as IStyleListItem;
            if (item == null)
                return;
            Modify(vmo =>
            {
                ((IVisualManagerViewSettings5)vmo.ViewSettings).VisualizationStyle = item.DisplayNameToStore;
                // Only a non-null stored name becomes the last-used style option. Picking an entry
                // that stores null leaves the option unchanged.
                if (item.DisplayNameToStore != null)
                    OptionsHelper.LastUsedVisualizationStyle = item.DisplayNameToStore;
            });
        }

        private void _cbDisplayAllStyleVersions_CheckedChanged(object sender, EventArgs e)
        {
            // This box edits a global option rather than the object, so it needs no modifiable
            // object and does not go through Modify.
            if (!_bDuringReload)
                OptionsHelper.DisplayAllStyleVersions = _cbDisplayAllStyleVersions.Checked;
        }

        private void _tbLanguage_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke stores the current text at once.
            Modify(vmo => ((IVisualManagerViewSettings7)vmo.ViewSettings).Language = _tbLanguage.Text);
        }

        private void _cbUseInputWithLimits_CheckedChanged(object sender, EventArgs e)
        {
            Modify(vmo => ((IVisualManagerViewSettings8)vmo.ViewSettings).UseInputWithLimits = _cbUseInputWithLimits.Checked);
        }

        private void _cbTouchHandling_CheckedChanged(object sender, EventArgs e)
        {
            Modify(vmo => ((IVisualManagerViewSettings9)vmo.ViewSettings).TouchHandlingActive = _cbTouchHandling.Checked);
        }

        private void _cbSemiTransparency_CheckedChanged(object sender, EventArgs e)
        {
            Modify(vmo => ((IVisualManagerViewSettings10)vmo.ViewSettings).SemiTransparentDrawingActive = _cbSemiTransparency.Checked);
        }

        private void _iecInitializationCode_TextChanged(object sender, EventArgs e)
        {
            // The cast matches the load: this handler is attached only after a load found an
            // IVisualManagerObject9.
            Modify(vmo => ((IVisualManagerObject9)vmo).VisuInitializationCode = _iecInitializationCode.Text);
        }

        private void _cbExtendedSettings_CheckedChanged(object sender, EventArgs e)
        {
            Modify(vmo => vmo.ViewSettings.ExtendedSettings = _cbExtendedSettings.Checked);
        }
    }
}
