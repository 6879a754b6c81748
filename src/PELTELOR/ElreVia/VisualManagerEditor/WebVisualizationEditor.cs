/*
 * Provides the editor view for a web visualization object, binding each WinForms control to one
 * property of the object's view settings. The editor caches a single meta object in m_metaObject.
 * GetObjectToRead fills it with a read-only object, GetObjectToModify swaps in a modifiable copy
 * when an edit needs it, and Save hands that copy back to the object manager and clears the cache.
 * Most control handlers follow one pattern: skip while m_bDuringReload is set, compare the control
 * value with ViewSettingsToRead, then either write it through ViewSettingsToModify or, when no
 * modifiable object is available, put the stored value back into the control. Handlers on the
 * global ObjectModified event reload the view or re-check the login fields when related objects
 * change, and they are removed when the control handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.DataObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities.Forms;
using PELTELOR.ElreVia.VisualObject;
using Strings = PELTELOR.ElreVia.VisualManagerEditor.Strings;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    [TypeGuid("{C5AF9E01-737E-497b-8E97-00AA8F58C555}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_webvisu.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/Web-Visualization.htm")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/Web-Visualization.htm")]
    public partial class WebVisualizationEditor : System.Windows.Forms.UserControl, IEditor, IEditorView, IView
    {
        #region Constructor

        /// <summary>
        /// The order matters here. InitializeComponent creates m_warningProvider, so its icon can
        /// only be assigned afterwards. The global ObjectModified subscriptions added here are
        /// removed again in OnHandleDestroyed.
        /// </summary>
        public WebVisualizationEditor()
        {
            InitializeComponent();
            AttachToEvents();
            m_warningProvider.Icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
                                                                                 "PELTELOR.ElreVia.VisualManagerEditor.Resources.Warning.ico");
        }

        /// <summary>
        /// Both handlers hang on the same process-wide ObjectModified event, so they are called for
        /// changes to any object and must filter by object type themselves.
        /// </summary>
        private void AttachToEvents()
        {
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnMainStartHtmChanged);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnUserManagementChanged);
        }

        private void DetachFromEvents()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method. Without this step the object manager would keep calling into a control
            // whose window is gone.
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnMainStartHtmChanged);
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnUserManagementChanged);
        }

        #endregion

        #region Properties

        public int ProjectHandle
        {
            get { return m_nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return m_objectGuid; }
        }

        /// <summary>
        /// Switches the editor to another object. The cached meta object is discarded so the next
        /// GetObjectToRead or GetObjectToModify fetches the new target instead of returning the
        /// previous one.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            m_metaObject = null;
            m_nProjectHandle = nProjectHandle;
            m_objectGuid = objectGuid;
        }

        public void Reload()
        {
            // Returns at once while Save is running, so a Reload call made before the object
            // manager's SetObject returns does not touch the cache.
            if (m_bDuringSave)
                return;

            try
            {
                // Set for the whole reload so that control handlers fired by programmatic value
                // changes skip writing back to the settings. The finally block clears it even when
                // loading throws.
                m_bDuringReload = true;

                // A cached object is only discarded here, so later reads fetch the current state
                // from the object manager. The assertion expects no unsaved modifiable copy at
                // this point. With an empty cache the object is fetched now.
                if (m_metaObject != null)
                {
                    Debug.Assert(!m_metaObject.IsToModify);
                    m_metaObject = null;
                }
                else
                    GetObjectToRead();

                LoadWebVisualizationObject();
            }
            finally
            {
                m_bDuringReload = false;
            }
        }

        /// <summary>
        /// Returns the settings of whatever object is cached. After an edit that is the modifiable
        /// copy, so the comparisons in the handlers see pending edits rather than the stored state.
        /// The direct cast throws if the object is not a web visualization.
        /// </summary>
        public IWebVisualizationViewSettings ViewSettingsToRead
        {
            get
            {
                IMetaObject metaObject = GetObjectToRead();
                Debug.Assert(metaObject != null);
                return ((IWebVisualizationObject)metaObject.Object).ViewSettings;
            }
        }

        /// <summary>
        /// Yields null instead of throwing when the object cannot be obtained for modification or
        /// the cast fails. Every handler treats null as read-only and restores its control from
        /// ViewSettingsToRead.
        /// </summary>
        public IWebVisualizationViewSettings ViewSettingsToModify
        {
            get
            {
                try
                {
                    IMetaObject metaObject = GetObjectToModify();
                    if (metaObject != null)
                        return ((IWebVisualizationObject)metaObject.Object).ViewSettings;
                }
                catch
                {
                    return null;
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Cleanup is tied to handle destruction, so the global event subscriptions end as soon as
        /// the view's window goes away. The task adjuster is disposed if one is set, and the field
        /// is cleared so a second call finds nothing to dispose.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            DetachFromEvents();

            if (m_taskAdjuster != null)
            {
                m_taskAdjuster.Dispose();
            }
            m_taskAdjuster = null;
        }

        //private method to update the visibility and the state of the display width/height labels
        void UpdateDisplaySizeLabels()
        {
            // The labels mirror the enabled state of their text boxes, so this must run after
            // those boxes have been enabled or disabled.
            m_lbDisplayWidth.Enabled = m_tbClientWidth.Enabled;
            m_lbDisplayHeight.Enabled = m_tbClientHeight.Enabled;
        }

        public void EnableLoginVisuFields()
        {
            // The login visu is editable by default. Only a visual manager implementing
            // IVisualManagerObject5, whose user management implements IVisuUserManagement4, can
            // restrict it, and then RtsBased decides. For example, RtsBased false makes the text
            // box read-only and hides the assistant button.
            var loginVisuEditable = true;
            var vm = Utilities.GetVisManagerObject(this.ProjectHandle, this.ObjectGuid) as IVisualManagerObject5;
            if (vm != null)
            {
                var vmUM = vm.VisuUserMgmt as IVisuUserManagement4;
                if (vmUM != null)
                    loginVisuEditable = vmUM.RtsBased;
            }

            m_tbLoginVisu.ReadOnly = !loginVisuEditable;
            m_btLoginVisu.Visible = loginVisuEditable;
        }

        //public method to enable or disable best fit settings
        public void EnableBestFitFields(bool bBestFit)
        {
            // The size boxes are editable only when scaling is fixed and the stored client size
            // mode is Fixed. For example, best fit with any mode disables them, and so does fixed
            // scaling with mode Auto.
            m_tbClientWidth.Enabled = (!bBestFit && ViewSettingsToRead.ClientSizeMode == VisualClientSizeMode.Fixed);
            m_tbClientHeight.Enabled = (!bBestFit && ViewSettingsToRead.ClientSizeMode == VisualClientSizeMode.Fixed);
            UpdateDisplaySizeLabels();

            m_cbUseScalingOptionsForDialogs.Enabled = (bBestFit);
            m_cbAutoClientSize.Enabled = !bBestFit;
            // Best fit forces the auto size box on. Setting Checked raises
            // m_cbAutoClientSize_CheckedChanged, which returns early while the anisotropic or
            // isotropic button is checked, so this display-only change does not overwrite the
            // stored ClientSizeMode. With best fit off, the box shows the stored mode again.
            if (bBestFit)
            {
                m_cbAutoClientSize.Checked = true;
            }
            else
            {
                m_cbAutoClientSize.Checked = ViewSettingsToRead.ClientSizeMode == VisualClientSizeMode.Auto;
            }
        }

        //public method to enable or disable isotropic settings
        public void EnableIsotropicFields(bool bIso)
        {
            m_cbFillBackground.Enabled = bIso;
        }

        //public method to save changes
        public void Save(bool bCommit)
        {
            try
            {
                // Marks the save so that any Reload call made before SetObject returns is ignored.
                m_bDuringSave = true;
                // Only a modifiable copy is written back; with a read-only or empty cache nothing
                // happens. Afterwards the cache is cleared, so the next access reads the stored
                // object again instead of reusing the copy just handed over.
                if (m_metaObject != null && m_metaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(m_metaObject, bCommit, this);
                    m_metaObject = null;
                }
            }
            finally
            {
                m_bDuringSave = false;
            }
        }

        #region IEditor Members

        //method to get object to read
        public IMetaObject GetObjectToRead()
        {
            // Fetches lazily and caches the result. The cache may already hold the modifiable
            // copy, in which case that copy is returned rather than a fresh read-only object.
            if (m_metaObject == null)
                m_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(m_nProjectHandle, m_objectGuid);

            return m_metaObject;
        }

        //method to get object to modify
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // Reuses an existing modifiable copy, so repeated edits accumulate on one object
                // until Save.
                if ((m_metaObject != null) && m_metaObject.IsToModify)
                    return m_metaObject;

                // Replaces a read-only cache entry with a modifiable one. If the request throws,
                // the cache stays as it was and null is returned, which the handlers read as
                // "cannot edit".
                m_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(m_nProjectHandle, m_objectGuid);
                return m_metaObject;
            }
            catch
            {
                return null;
            }
        }

        //property to get itself
        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Marking is not supported; these calls are accepted and ignored.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        //method to select the text box defined by the position
        public void Select(long nPosition, int nLength)
        {
            // The encoded position is assigned to a fresh helper and read back as a client
            // position. Only the start and login visu positions focus and select a text box. Any
            // other position, or a helper that does not implement IVisualSourcePosition12, leaves
            // the focus unchanged.
            IVisualSourcePosition12 visualSourcePosition = APEnvironment.CreateVisualSourcePosition() as IVisualSourcePosition12;
            if (visualSourcePosition != null)
            {
                visualSourcePosition.Position = nPosition;
                if (visualSourcePosition.IsVisuClientPosition)
                {
                    switch ((VisuClientPositions)visualSourcePosition.VisuClientPosition)
                    {
                        case VisuClientPositions.StartVisu:
                            this.ActiveControl = m_tbStartVisu;
                            m_tbStartVisu.Focus();
                            m_tbStartVisu.SelectAll();
                            break;
                        case VisuClientPositions.LoginVisu:
                            this.ActiveControl = m_tbLoginVisu;
                            m_tbLoginVisu.Focus();
                            m_tbLoginVisu.SelectAll();
                            break;
                    }
                }
            }
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            // This is the counterpart of Select. It reports position 0 and length 0 unless one of
            // the two visu text boxes is active; otherwise it encodes the matching client position
            // into Position and uses the whole text length.
            nLength = 0;
            nPosition = 0;
            IVisualSourcePosition12 visualSourcePosition = APEnvironment.CreateVisualSourcePosition() as IVisualSourcePosition12;
            if (visualSourcePosition != null)
            {
                visualSourcePosition.IsVisuClientPosition = true;
                if (this.ActiveControl == m_tbStartVisu)
                {
                    visualSourcePosition.VisuClientPosition = (int)VisuClientPositions.StartVisu;
                    nPosition = visualSourcePosition.Position;
                    nLength = m_tbStartVisu.Text.Length;
                }
                else if (this.ActiveControl == m_tbLoginVisu)
                {
                    visualSourcePosition.VisuClientPosition = (int)VisuClientPositions.LoginVisu;
                    nPosition = visualSourcePosition.Position;
                    nLength = m_tbLoginVisu.Text.Length;
                }
            }
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // All pairs of positions compare as equal.
            return 0;
        }

        #endregion

        #region IEditorView Members

        //method to execute standard command, there are no standard commands like cut, copy, paste 
        // and so forth.
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is ever offered, matching the empty ExecuteStandardCommand
            // below.
            return false;
        }

        public Control[] Panes
        {
            get { return null; }
        }

        #endregion

        #region IView Members

        //property to get itself
        public Control Control
        {
            get { return this; }
        }

        //property to get LargeIcon, we return SmallIcon -> because we have none.
        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        //property to get description
        public string Description
        {
            get
            {
                return APEnvironment.ObjectMgr.GetFullName(m_nProjectHandle, m_objectGuid);
            }
        }

        //property to get caption, this is the webvisulization name (like "Visu2")
        public string Caption
        {
            // Read from the object manager's stub on every access rather than cached in the
            // editor.
            get { return APEnvironment.ObjectMgr.GetMetaObjectStub(m_nProjectHandle, m_objectGuid).Name; }
        }

        //property to get default docking position
        public DockingPosition DefaultDockingPosition
        {
            // Document docking is both the default and the only possible position.
            get { return DockingPosition.Document; }
        }

        //execute standard command
        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        //property to get small icon
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
                                                "PELTELOR.ElreVia.VisualManagerEditor.Resources.WebVisualizationSmall.ico");
            }
        }

        //property which defines the possible docking positions
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        #endregion

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Disposes the designer container, which holds the tool tip and both error providers.
        /// Event subscriptions are removed in OnHandleDestroyed, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Equals and GetHashCode

        /// <summary>
        /// Two editors are equal when they show the same object guid in the same project handle.
        /// GetHashCode combines the same two values with XOR, so equal editors hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            WebVisualizationEditor other = obj as WebVisualizationEditor;
            return (other != null) && (m_nProjectHandle == other.m_nProjectHandle) && (m_objectGuid == other.m_objectGuid);
        }

        public override int GetHashCode()
        {
            return m_nProjectHandle.GetHashCode() ^ m_objectGuid.GetHashCode();
        }
        #endregion

        #region Designer Code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebVisualizationEditor));
            this.m_panelAll = new System.Windows.Forms.Panel();
            this.m_gbLanguageOptions = new System.Windows.Forms.GroupBox();
            this.m_cbUseBrowserLanguage = new System.Windows.Forms.CheckBox();
            this.m_btLoginVisu = new System.Windows.Forms.Button();
            this.m_tbLoginVisu = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cbMainStartHtm = new System.Windows.Forms.CheckBox();
            this.m_gbInputEditor = new System.Windows.Forms.GroupBox();
            this.m_cbHandleTouchEvents = new System.Windows.Forms.CheckBox();
            this.m_cbWebClientType = new System.Windows.Forms.ComboBox();
            this.m_lbWebVisu = new System.Windows.Forms.Label();
            this.m_llAdjustVisuTask = new System.Windows.Forms.LinkLabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_cbAntiAliasing = new System.Windows.Forms.CheckBox();
            this.m_llDownloadedVisus = new System.Windows.Forms.LinkLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cbAutoClientSize = new System.Windows.Forms.CheckBox();
            this.m_cbFillBackground = new System.Windows.Forms.CheckBox();
            this.m_cbUseScalingOptionsForDialogs = new System.Windows.Forms.CheckBox();
            this.m_rbFixed = new System.Windows.Forms.RadioButton();
            this.m_rbAnisotropic = new System.Windows.Forms.RadioButton();
            this.m_rbIsotropic = new System.Windows.Forms.RadioButton();
            this.m_lbDisplayWidth = new System.Windows.Forms.Label();
            this.m_tbClientWidth = new System.Windows.Forms.TextBox();
            this.m_lbDisplayHeight = new System.Windows.Forms.Label();
            this.m_tbClientHeight = new System.Windows.Forms.TextBox();
            this.m_tbHtmFileName = new System.Windows.Forms.TextBox();
            this.m_lbHtmFileName = new System.Windows.Forms.Label();
            this.m_tbCommBufferSize = new System.Windows.Forms.TextBox();
            this.m_lbCommBufferSize = new System.Windows.Forms.Label();
            this.m_tbUpdateRate = new System.Windows.Forms.TextBox();
            this.m_lbUpdateRate = new System.Windows.Forms.Label();
            this.m_btStartVisu = new System.Windows.Forms.Button();
            this.m_tbStartVisu = new System.Windows.Forms.TextBox();
            this.m_lbStartVisu = new System.Windows.Forms.Label();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_warningProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_panelAll.SuspendLayout();
            this.m_gbLanguageOptions.SuspendLayout();
            this.m_gbInputEditor.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panelAll
            // 
            resources.ApplyResources(this.m_panelAll, "_panelAll");
            this.m_panelAll.Controls.Add(this.m_gbLanguageOptions);
            this.m_panelAll.Controls.Add(this.m_btLoginVisu);
            this.m_panelAll.Controls.Add(this.m_tbLoginVisu);
            this.m_panelAll.Controls.Add(this.label1);
            this.m_panelAll.Controls.Add(this.m_cbMainStartHtm);
            this.m_panelAll.Controls.Add(this.m_gbInputEditor);
            this.m_panelAll.Controls.Add(this.m_llAdjustVisuTask);
            this.m_panelAll.Controls.Add(this.groupBox2);
            this.m_panelAll.Controls.Add(this.m_llDownloadedVisus);
            this.m_panelAll.Controls.Add(this.groupBox1);
            this.m_panelAll.Controls.Add(this.m_tbHtmFileName);
            this.m_panelAll.Controls.Add(this.m_lbHtmFileName);
            this.m_panelAll.Controls.Add(this.m_tbCommBufferSize);
            this.m_panelAll.Controls.Add(this.m_lbCommBufferSize);
            this.m_panelAll.Controls.Add(this.m_tbUpdateRate);
            this.m_panelAll.Controls.Add(this.m_lbUpdateRate);
            this.m_panelAll.Controls.Add(this.m_btStartVisu);
            this.m_panelAll.Controls.Add(this.m_tbStartVisu);
            this.m_panelAll.Controls.Add(this.m_lbStartVisu);
            this.m_panelAll.Name = "_panelAll";
            // 
            // m_gbLanguageOptions
            // 
            this.m_gbLanguageOptions.Controls.Add(this.m_cbUseBrowserLanguage);
            resources.ApplyResources(this.m_gbLanguageOptions, "_gbLanguageOptions");
            this.m_gbLanguageOptions.Name = "_gbLanguageOptions";
            this.m_gbLanguageOptions.TabStop = false;
            // 
            // m_cbUseBrowserLanguage
            // 
            resources.ApplyResources(this.m_cbUseBrowserLanguage, "_cbUseBrowserLanguage");
            this.m_cbUseBrowserLanguage.Name = "_cbUseBrowserLanguage";
            this.m_toolTip.SetToolTip(this.m_cbUseBrowserLanguage, resources.GetString("_cbUseBrowserLanguage.ToolTip"));
            this.m_cbUseBrowserLanguage.UseVisualStyleBackColor = true;
            this.m_cbUseBrowserLanguage.CheckedChanged += new System.EventHandler(this.m_cbUseBrowserLanguage_CheckedChanged);
            // 
            // m_btLoginVisu
            // 
            resources.ApplyResources(this.m_btLoginVisu, "_btLoginVisu");
            this.m_btLoginVisu.Name = "_btLoginVisu";
            this.m_btLoginVisu.UseVisualStyleBackColor = true;
            this.m_btLoginVisu.Click += new System.EventHandler(this.m_btLoginVisu_Click);
            // 
            // m_tbLoginVisu
            // 
            resources.ApplyResources(this.m_tbLoginVisu, "_tbLoginVisu");
            this.m_tbLoginVisu.Name = "_tbLoginVisu";
            this.m_toolTip.SetToolTip(this.m_tbLoginVisu, resources.GetString("_tbLoginVisu.ToolTip"));
            this.m_tbLoginVisu.TextChanged += new System.EventHandler(this.m_tbLoginVisu_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.m_toolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // m_cbMainStartHtm
            // 
            resources.ApplyResources(this.m_cbMainStartHtm, "_cbMainStartHtm");
            this.m_cbMainStartHtm.Name = "_cbMainStartHtm";
            this.m_cbMainStartHtm.UseVisualStyleBackColor = true;
            this.m_cbMainStartHtm.CheckedChanged += new System.EventHandler(this.m_cbMainStartHtm_CheckedChanged);
            // 
            // m_gbInputEditor
            // 
            this.m_gbInputEditor.Controls.Add(this.m_cbHandleTouchEvents);
            this.m_gbInputEditor.Controls.Add(this.m_cbWebClientType);
            this.m_gbInputEditor.Controls.Add(this.m_lbWebVisu);
            resources.ApplyResources(this.m_gbInputEditor, "_gbInputEditor");
            this.m_gbInputEditor.Name = "_gbInputEditor";
            this.m_gbInputEditor.TabStop = false;
            // 
            // m_cbHandleTouchEvents
            // 
            resources.ApplyResources(this.m_cbHandleTouchEvents, "_cbHandleTouchEvents");
            this.m_cbHandleTouchEvents.Checked = true;
            this.m_cbHandleTouchEvents.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbHandleTouchEvents.Name = "_cbHandleTouchEvents";
            this.m_cbHandleTouchEvents.UseVisualStyleBackColor = true;
            this.m_cbHandleTouchEvents.CheckedChanged += new System.EventHandler(this.m_cbHandleTouchEvents_CheckedChanged);
            // 
            // m_cbWebClientType
            // 
            this.m_cbWebClientType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbWebClientType.FormattingEnabled = true;
            this.m_cbWebClientType.Items.AddRange(new object[] {
            resources.GetString("_cbWebClientType.Items"),
            resources.GetString("_cbWebClientType.Items1")});
            resources.ApplyResources(this.m_cbWebClientType, "_cbWebClientType");
            this.m_cbWebClientType.Name = "_cbWebClientType";
            this.m_cbWebClientType.SelectedIndexChanged += new System.EventHandler(this.m_cbWebClientType_SelectedIndexChanged);
            // 
            // m_lbWebVisu
            // 
            resources.ApplyResources(this.m_lbWebVisu, "_lbWebVisu");
            this.m_lbWebVisu.Name = "_lbWebVisu";
            // 
            // m_llAdjustVisuTask
            // 
            resources.ApplyResources(this.m_llAdjustVisuTask, "_llAdjustVisuTask");
            this.m_llAdjustVisuTask.Name = "_llAdjustVisuTask";
            this.m_llAdjustVisuTask.TabStop = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_cbAntiAliasing);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_cbAntiAliasing
            // 
            resources.ApplyResources(this.m_cbAntiAliasing, "_cbAntiAliasing");
            this.m_cbAntiAliasing.Name = "_cbAntiAliasing";
            this.m_toolTip.SetToolTip(this.m_cbAntiAliasing, resources.GetString("_cbAntiAliasing.ToolTip"));
            this.m_cbAntiAliasing.UseVisualStyleBackColor = true;
            this.m_cbAntiAliasing.CheckedChanged += new System.EventHandler(this.m_cbAntiAliasing_CheckedChanged);
            // 
            // m_llDownloadedVisus
            // 
            resources.ApplyResources(this.m_llDownloadedVisus, "_llDownloadedVisus");
            this.m_llDownloadedVisus.Name = "_llDownloadedVisus";
            this.m_llDownloadedVisus.TabStop = true;
            this.m_llDownloadedVisus.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_llDownloadedVisus_LinkClicked);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_cbAutoClientSize);
            this.groupBox1.Controls.Add(this.m_cbFillBackground);
            this.groupBox1.Controls.Add(this.m_cbUseScalingOptionsForDialogs);
            this.groupBox1.Controls.Add(this.m_rbFixed);
            this.groupBox1.Controls.Add(this.m_rbAnisotropic);
            this.groupBox1.Controls.Add(this.m_rbIsotropic);
            this.groupBox1.Controls.Add(this.m_lbDisplayWidth);
            this.groupBox1.Controls.Add(this.m_tbClientWidth);
            this.groupBox1.Controls.Add(this.m_lbDisplayHeight);
            this.groupBox1.Controls.Add(this.m_tbClientHeight);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_cbAutoClientSize
            // 
            resources.ApplyResources(this.m_cbAutoClientSize, "_cbAutoClientSize");
            this.m_cbAutoClientSize.Name = "_cbAutoClientSize";
            this.m_toolTip.SetToolTip(this.m_cbAutoClientSize, resources.GetString("_cbAutoClientSize.ToolTip"));
            this.m_cbAutoClientSize.UseVisualStyleBackColor = true;
            this.m_cbAutoClientSize.CheckedChanged += new System.EventHandler(this.m_cbAutoClientSize_CheckedChanged);
            // 
            // m_cbFillBackground
            // 
            resources.ApplyResources(this.m_cbFillBackground, "_cbFillBackground");
            this.m_cbFillBackground.Name = "_cbFillBackground";
            this.m_toolTip.SetToolTip(this.m_cbFillBackground, resources.GetString("_cbFillBackground.ToolTip"));
            this.m_cbFillBackground.UseVisualStyleBackColor = true;
            this.m_cbFillBackground.CheckedChanged += new System.EventHandler(this.m_cbFillBackground_CheckedChanged);
            // 
            // m_cbUseScalingOptionsForDialogs
            // 
            resources.ApplyResources(this.m_cbUseScalingOptionsForDialogs, "_cbUseScalingOptionsForDialogs");
            this.m_cbUseScalingOptionsForDialogs.Name = "_cbUseScalingOptionsForDialogs";
            this.m_toolTip.SetToolTip(this.m_cbUseScalingOptionsForDialogs, resources.GetString("_cbUseScalingOptionsForDialogs.ToolTip"));
            this.m_cbUseScalingOptionsForDialogs.UseVisualStyleBackColor = true;
            this.m_cbUseScalingOptionsForDialogs.CheckedChanged += new System.EventHandler(this.m_cbUseScalingOptionsForDialogs_CheckedChanged);
            // 
            // m_rbFixed
            // 
            resources.ApplyResources(this.m_rbFixed, "_rbFixed");
            this.m_rbFixed.Name = "_rbFixed";
            this.m_rbFixed.TabStop = true;
            this.m_rbFixed.UseVisualStyleBackColor = true;
            this.m_rbFixed.CheckedChanged += new System.EventHandler(this.ScalingTypeRadioButtons_CheckedChanged);
            // 
            // m_rbAnisotropic
            // 
            resources.ApplyResources(this.m_rbAnisotropic, "_rbAnisotropic");
            this.m_rbAnisotropic.Name = "_rbAnisotropic";
            this.m_rbAnisotropic.TabStop = true;
            this.m_rbAnisotropic.UseVisualStyleBackColor = true;
            this.m_rbAnisotropic.CheckedChanged += new System.EventHandler(this.ScalingTypeRadioButtons_CheckedChanged);
            // 
            // m_rbIsotropic
            // 
            resources.ApplyResources(this.m_rbIsotropic, "_rbIsotropic");
            this.m_rbIsotropic.Name = "_rbIsotropic";
            this.m_rbIsotropic.TabStop = true;
            this.m_rbIsotropic.UseVisualStyleBackColor = true;
            this.m_rbIsotropic.CheckedChanged += new System.EventHandler(this.ScalingTypeRadioButtons_CheckedChanged);
            // 
            // m_lbDisplayWidth
            // 
            resources.ApplyResources(this.m_lbDisplayWidth, "_lbDisplayWidth");
            this.m_lbDisplayWidth.Name = "_lbDisplayWidth";
            // 
            // m_tbClientWidth
            // 
            resources.ApplyResources(this.m_tbClientWidth, "_tbClientWidth");
            this.m_tbClientWidth.Name = "_tbClientWidth";
            this.m_tbClientWidth.TextChanged += new System.EventHandler(this.m_tbClientWidth_TextChanged);
            // 
            // m_lbDisplayHeight
            // 
            resources.ApplyResources(this.m_lbDisplayHeight, "_lbDisplayHeight");
            this.m_lbDisplayHeight.Name = "_lbDisplayHeight";
            // 
            // m_tbClientHeight
            // 
            resources.ApplyResources(this.m_tbClientHeight, "_tbClientHeight");
            this.m_tbClientHeight.Name = "_tbClientHeight";
            this.m_tbClientHeight.TextChanged += new System.EventHandler(this.m_tbClientHeight_TextChanged);
            // 
            // m_tbHtmFileName
            // 
            resources.ApplyResources(this.m_tbHtmFileName, "_tbHtmFileName");
            this.m_tbHtmFileName.Name = "_tbHtmFileName";
            this.m_tbHtmFileName.TextChanged += new System.EventHandler(this.m_tbHtmFileName_TextChanged);
            // 
            // m_lbHtmFileName
            // 
            resources.ApplyResources(this.m_lbHtmFileName, "_lbHtmFileName");
            this.m_lbHtmFileName.Name = "_lbHtmFileName";
            // 
            // m_tbCommBufferSize
            // 
            resources.ApplyResources(this.m_tbCommBufferSize, "_tbCommBufferSize");
            this.m_tbCommBufferSize.Name = "_tbCommBufferSize";
            this.m_tbCommBufferSize.TextChanged += new System.EventHandler(this.m_tbCommBufferSize_TextChanged);
            // 
            // m_lbCommBufferSize
            // 
            resources.ApplyResources(this.m_lbCommBufferSize, "_lbCommBufferSize");
            this.m_lbCommBufferSize.Name = "_lbCommBufferSize";
            // 
            // m_tbUpdateRate
            // 
            resources.ApplyResources(this.m_tbUpdateRate, "_tbUpdateRate");
            this.m_tbUpdateRate.Name = "_tbUpdateRate";
            this.m_tbUpdateRate.TextChanged += new System.EventHandler(this.m_tbUpdateRate_TextChanged);
            // 
            // m_lbUpdateRate
            // 
            resources.ApplyResources(this.m_lbUpdateRate, "_lbUpdateRate");
            this.m_lbUpdateRate.Name = "_lbUpdateRate";
            // 
            // m_btStartVisu
            // 
            resources.ApplyResources(this.m_btStartVisu, "_btStartVisu");
            this.m_btStartVisu.Name = "_btStartVisu";
            this.m_btStartVisu.UseVisualStyleBackColor = true;
            this.m_btStartVisu.Click += new System.EventHandler(this.m_btStartVisu_Click);
            // 
            // m_tbStartVisu
            // 
            resources.ApplyResources(this.m_tbStartVisu, "_tbStartVisu");
            this.m_tbStartVisu.Name = "_tbStartVisu";
            this.m_tbStartVisu.TextChanged += new System.EventHandler(this.m_tbStartVisu_TextChanged);
            // 
            // m_lbStartVisu
            // 
            resources.ApplyResources(this.m_lbStartVisu, "_lbStartVisu");
            this.m_lbStartVisu.Name = "_lbStartVisu";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_warningProvider
            // 
            this.m_warningProvider.ContainerControl = this;
            // 
            // WebVisualizationEditor
            // 
            this.Controls.Add(this.m_panelAll);
            resources.ApplyResources(this, "$this");
            this.Name = "WebVisualizationEditor";
            this.m_panelAll.ResumeLayout(false);
            this.m_panelAll.PerformLayout();
            this.m_gbLanguageOptions.ResumeLayout(false);
            this.m_gbLanguageOptions.PerformLayout();
            this.m_gbInputEditor.ResumeLayout(false);
            this.m_gbInputEditor.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Event of Controls
        //event handler for starting visu editing
        private void m_tbStartVisu_TextChanged(object sender, System.EventArgs e)
        {
            // Ignores text set while the controls are being reloaded.
            if (m_bDuringReload)
                return;

            var viewSettings = ViewSettingsToRead;
            if (viewSettings == null) return;
            // Only a real difference requests a modifiable object. If none can be obtained, the
            // stored text is put back; that assignment re-enters this handler, which then finds
            // equal values and stops. Example: stored "Main", user types "Main2", modify request
            // fails, and the text returns to "Main".
            if (viewSettings.StartVisu != m_tbStartVisu.Text)
            {
                var settings = ViewSettingsToModify;
                if (settings == null)
                {
                    m_tbStartVisu.Text = viewSettings.StartVisu;
                }
                else
                {
                    settings.StartVisu = m_tbStartVisu.Text;
                }
            }
        }

        private void m_btStartVisu_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Passing true selects the first branch of VisuInputAssistantService.
                string sNewString = VisuInputAssistantService(true);
                if (sNewString != null)
                {
                    // A null result counts as no selection, and an unchanged name writes nothing.
                    // Setting Text first raises m_tbStartVisu_TextChanged, which already stores
                    // the name, and the direct assignment repeats the same value. Without
                    // modifiable settings the box is left as it was.
                    if (sNewString != m_tbStartVisu.Text)
                    {
                        var settings = ViewSettingsToModify;
                        if (settings == null)
                        {
                            return;
                        }
                        else
                        {
                            m_tbStartVisu.Text = sNewString;
                            settings.StartVisu = sNewString;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        //event handler for starting login visu
        private void m_tbLoginVisu_TextChanged(object sender, System.EventArgs e)
        {
            // Same read, compare, write-or-revert pattern, but it only acts when the settings
            // implement IWebVisualizationViewSettings7, which carries LoginVisu.
            if (!m_bDuringReload)
            {
                var viewSettings = ViewSettingsToRead as IWebVisualizationViewSettings7;
                if (viewSettings != null && viewSettings.LoginVisu != m_tbLoginVisu.Text)
                {
                    var settings = ViewSettingsToModify as IWebVisualizationViewSettings7;
                    if (settings == null)
                    {
                        m_tbLoginVisu.Text = viewSettings.LoginVisu;
                    }
                    else
                    {
                        settings.LoginVisu = m_tbLoginVisu.Text;
                    }
                }
            }
            // Runs on every text change, reloads included, because it sits outside the reload
            // check.
            AddErrorTextsInGlobaltextlist();
        }

        /// <summary>
        /// Adds every login error entry of the visualization to the given text list, passing the
        /// value first and the key second. Nothing is added when the object is not a login
        /// visualization.
        /// </summary>
        private void AddErrorTextsInGlobaltextlist(IGlobalTextListObject2 tl)
        {
            var visu = GetObjectToRead().Object as ILoginVisualization;
            if (visu != null)
            {
                foreach (var p in visu.LoginVisuErrors)
                {
                    tl.AddText(p.Value, p.Key);
                }
            }
        }

        /// <summary>
        /// Returns true at the first error key whose lookup yields the supplied default, meaning
        /// the list has no text for it. It returns false when every key is found, when the list
        /// lacks ITextListObject, or when the object is not a login visualization.
        /// </summary>
        private bool CheckIfErrorTextsInGlobaltextlist(IGlobalTextListObject2 tl)
        {
            var showMsg = false;
            var visu = GetObjectToRead().Object as ILoginVisualization;
            if (visu != null)
            {
                var errorTexts = visu.LoginVisuErrors;
                var globalList = tl as ITextListObject;
                if (globalList != null)
                {
                    foreach (var p in errorTexts)
                    {
                        if (globalList.GetTextFromID(p.Key, "") == "")
                        {
                            showMsg = true;
                            break;
                        }
                    }
                }
            }
            return showMsg;
        }

        //event handler for starting login visu assistance
        private void m_btLoginVisu_Click(object sender, System.EventArgs e)
        {
            // Passing false selects the second SetList branch of VisuInputAssistantService. The
            // box changes only when the modifiable settings implement
            // IWebVisualizationViewSettings7.
            string sNewString = VisuInputAssistantService(false);
            if (sNewString != null)
            {
                if (sNewString != m_tbLoginVisu.Text)
                {
                    var settings = ViewSettingsToModify as IWebVisualizationViewSettings7;
                    if (settings != null)
                    {
                        m_tbLoginVisu.Text = sNewString;
                        settings.LoginVisu = sNewString;
                    }
                }
            }
        }

        //method to call the input assistance
        string VisuInputAssistantService(bool loginExcluded)
        {
            // Stays null unless service.Invoke returns a value. Any exception while building the
            // categories or invoking the service is swallowed, so callers only ever see a string
            // or null.
            string sNewString = null;

            try
            {
                IInputAssistantService service = APEnvironment.CreateInputAssistantService();

                // Exactly two categories are built, one for visualizations in the project and one
                // for visualizations in libraries, in that order.
                IInputAssistantCategory[] categories = new IInputAssistantCategory[2];

                IInputAssistantCategoryVisuInProjectSelect targetType;
                IInputAssistantCategoryVisuInLibrarySelect libType;
                var excludedVisuTypes = new [] { VisualUsageType.LoginVisualization };

                // loginExcluded changes only the first argument of SetList; both branches pass the
                // same array of excluded usage types.
                if (loginExcluded)
                {
                    targetType = APEnvironment.CreateVisualizationsInProjectInputAssCategorySelect();
                    targetType.SetList(false, excludedVisuTypes);
                    categories[0] = targetType;

                    libType = APEnvironment.CreateVisualizationsInLibrariesInputAssCategorySelect();
                    libType.SetList(false, excludedVisuTypes);
                    categories[1] = libType;

                }
                else
                {
                    targetType = APEnvironment.CreateVisualizationsInProjectInputAssCategorySelect();
                    targetType.SetList(true, excludedVisuTypes);
                    categories[0] = targetType;

                    libType = APEnvironment.CreateVisualizationsInLibrariesInputAssCategorySelect();
                    libType.SetList(true, excludedVisuTypes);
                    categories[1] = libType;
                }

                // The assistant is scoped to the primary project's handle and to this object's
                // parent guid, which the assertion expects to be set.
                IMetaObject visuObject = GetObjectToRead();
                Debug.Assert(visuObject != null && visuObject.ParentObjectGuid != Guid.Empty);
                sNewString = service.Invoke(categories, null, null, null,
                    null, null, APEnvironment.Engine.Projects.PrimaryProject.Handle,
                    visuObject.ParentObjectGuid,
                    this);
            }
            catch
            {
            }
            return sNewString;
        }

        //event handler for UpdateRate
        private void m_tbUpdateRate_TextChanged(object sender, System.EventArgs e)
        {
            if (!m_bDuringReload)
            {
                // Non-numeric text and values below Common.MinimalUpdateRate_ms get an error
                // marker and store nothing. The marker is cleared once the value is valid.
                // Example: "abc" fails TryParse, and a number one below the minimum fails the
                // range check.
                Int32 nUpdateRate = 0;

                if ((Int32.TryParse(m_tbUpdateRate.Text, out nUpdateRate) == false) || (nUpdateRate < Common.MinimalUpdateRate_ms))
                {
                    m_errorProvider.SetError(m_tbUpdateRate, Strings.InvalidUpdateRateValue);
                    return;
                }
                else
                {
                    m_errorProvider.SetError(m_tbUpdateRate, null);
                }

                // The rate is compared as a number, so typing "0200" over a stored 200 parses to
                // 200 and causes no write. On revert the stored number is written back as text.
                var viewSettings = ViewSettingsToRead;
                if (viewSettings == null) return;

                if (viewSettings.UpdateRate != nUpdateRate)
                {
                    var settings = ViewSettingsToModify;
                    if (settings == null)
                        m_tbUpdateRate.Text = viewSettings.UpdateRate.ToString();
                    else
                        settings.UpdateRate = nUpdateRate;
                }
            }
        }

        private void m_tbCommBufferSize_TextChanged(object sender, System.EventArgs e)
        {
            if (m_bDuringReload)
                return;

            var viewSettings = ViewSettingsToRead;
            if (viewSettings == null) return;

            // Unlike the other handlers, this one requests a modifiable object without first
            // comparing with the stored value. Unparsable text is ignored with no error marker and
            // no revert; for example "12a" leaves CommBufferSize unchanged.
            var settings = ViewSettingsToModify;
            
            if (settings != null)
            {
                int commBufferSize = 0;
                if (int.TryParse(m_tbCommBufferSize.Text, out commBufferSize))
                {
                    settings.CommBufferSize = commBufferSize;
                }
            }
        }
        
        //event handler for htm filename
        private void m_tbHtmFileName_TextChanged(object sender, System.EventArgs e)
        {
            // Same pattern as the start visu text box.
            if (!m_bDuringReload)
            {
                var viewSettings = ViewSettingsToRead;
                if (viewSettings == null)
                    return;

                if (viewSettings.HtmFileName != m_tbHtmFileName.Text)
                {
                    var settings = ViewSettingsToModify;
                    if (settings == null)
                    {
                        m_tbHtmFileName.Text = viewSettings.HtmFileName;
                    }
                    else
                    {
                        settings.HtmFileName = m_tbHtmFileName.Text;
                    }
                }
            }

            // The lowercase warning is refreshed on every change, reload included, so a loaded
            // mixed-case name shows it too. IsLower is an extension method on string.
            if(!m_tbHtmFileName.Text.IsLower())
                m_warningProvider.SetError(m_tbHtmFileName, Strings.WebVisuFileNameWillBeLowerCase_Warning);
            else
                m_warningProvider.SetError(m_tbHtmFileName, null);
        }
        
        //event handler for client width
        private void m_tbClientWidth_TextChanged(object sender, System.EventArgs e)
        {
            if (!m_bDuringReload)
            {
                var viewSettings = ViewSettingsToRead;
                if (viewSettings == null) return;

                int nClientWidth = 0;

                // Non-numeric text is ignored. A new width is combined with the height of the
                // modifiable copy; for example, 800 typed over a stored 640x480 becomes 800x480.
                if (Int32.TryParse(m_tbClientWidth.Text, out nClientWidth) == true)
                {
                    if (viewSettings.ClientSize.Width != nClientWidth)
                    {
                        var settings = ViewSettingsToModify;
                        if (settings == null)
                        {
                            m_tbClientWidth.Text = viewSettings.ClientSize.Width.ToString();
                        }
                        else
                        {
                            settings.ClientSize = new Size(nClientWidth, settings.ClientSize.Height);
                        }
                    }
                }
            }
        }

        //event handler for client height
        private void m_tbClientHeight_TextChanged(object sender, System.EventArgs e)
        {
            if (!m_bDuringReload)
            {
                var viewSettings = ViewSettingsToRead;
                if (viewSettings == null) return;

                int nClientHeight = 0;
                // Mirrors the width handler and keeps the width of the modifiable copy; for
                // example, 600 typed over a stored 640x480 becomes 640x600.
                if (Int32.TryParse(m_tbClientHeight.Text, out nClientHeight) == true)
                {
                    if (viewSettings.ClientSize.Height != nClientHeight)
                    {
                        var settings = ViewSettingsToModify;
                        if (settings == null)
                        {
                            m_tbClientHeight.Text = viewSettings.ClientSize.Height.ToString();
                        }
                        else
                        {
                            settings.ClientSize = new Size(settings.ClientSize.Width, nClientHeight);
                        }
                    }
                }
            }
        }

        //event handler for LinkLabel to DownloadedVisus
        private void m_llDownloadedVisus_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the visual manager editor for this object's parent only if the object
                // still exists. Any exception is shown through the message service instead of
                // escaping the click handler.
                if (APEnvironment.ObjectMgr.ExistsObject(m_nProjectHandle, m_objectGuid))
                {
                    IMetaObjectStub visuMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(m_nProjectHandle, m_objectGuid);
                    Utilities.OpenVisuManagerEditorAndSelectVisualizationsPage(visuMeta.ProjectHandle, visuMeta.ParentObjectGuid);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualManagerEditor_DownloadedWebvisuLink_Error");
            }
        }

        private void m_cbAntiAliasing_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bDuringReload)
            {
                // Anti-aliasing is read and written through
                // ICommonVisualizationClientViewSettings2; without that interface the checkbox is
                // not stored.
                var viewSettings = ViewSettingsToRead as ICommonVisualizationClientViewSettings2;
                if (viewSettings == null) return;

                if (viewSettings.AntiAliasing != m_cbAntiAliasing.Checked)
                {
                    var settings = ViewSettingsToModify as ICommonVisualizationClientViewSettings2;
                    if (settings == null)
                    {
                        m_cbAntiAliasing.Checked = viewSettings.AntiAliasing;
                    }
                    else
                    {
                        settings.AntiAliasing = m_cbAntiAliasing.Checked;
                    }
                }
            }
        }

        private void m_cbWebClientType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_bDuringReload)
            {
                var viewSettings = (IWebVisualizationViewSettings3)ViewSettingsToRead;
                if (viewSettings == null) return;

                eDefaultInputSetting type = eDefaultInputSetting.NoInputSetting;

                // Index 0 maps to PC input, index 1 to tablet input, and anything else, such as -1
                // for no selection, to NoInputSetting. On revert the mapping runs backwards, with
                // NoInputSetting giving -1. That clears the selection and re-enters this handler,
                // which then finds NoInputSetting equal and writes nothing.
                if (m_cbWebClientType.SelectedIndex == 0) type = eDefaultInputSetting.PCInput;
                if (m_cbWebClientType.SelectedIndex == 1) type = eDefaultInputSetting.TablettInput;

                if (viewSettings.ClientOperationType != type)
                {
                    var settings = ViewSettingsToModify as IWebVisualizationViewSettings3;
                    if (settings == null)
                        m_cbWebClientType.SelectedIndex = viewSettings.ClientOperationType == eDefaultInputSetting.PCInput ? 0 :
                            (viewSettings.ClientOperationType == eDefaultInputSetting.TablettInput ? 1 : -1);
                    else
                        settings.ClientOperationType = type;
                }
            }
        }

        private void ScalingTypeRadioButtons_CheckedChanged(object sender, System.EventArgs e)
        {
            // Each click changes two radio buttons and Windows Forms raises CheckedChanged for
            // both, so this runs twice and the second run writes the same values. With a writable
            // object the button state goes into the settings; otherwise the buttons are reset from
            // the stored BestFit and ScaleTypeIsotropic.
            if (!m_bDuringReload)
            {
                var modifyableViewSetting = ViewSettingsToModify as IWebVisualizationViewSettings4;
                if (modifyableViewSetting != null)
                {
                    UpdateViewSettings(modifyableViewSetting);    
                }
                else
                {
                    var viewSettings = ViewSettingsToRead as IWebVisualizationViewSettings4;
                    if (viewSettings == null) return;
                    SetScalingTypeRadioButtonsState(viewSettings);
                }
                // On either path the dependent fields are then refreshed from the radio buttons:
                // every choice except fixed counts as best fit, and only isotropic enables fill
                // background.
                EnableBestFitFields(!m_rbFixed.Checked);
                EnableIsotropicFields(m_rbIsotropic.Checked);
            }
        }

        /// <summary>
        /// Fixed gives BestFit false. Anisotropic gives BestFit true with ScaleTypeIsotropic false,
        /// and isotropic sets both to true.
        /// </summary>
        private void UpdateViewSettings(IWebVisualizationViewSettings4 viewSettings)
        {
            viewSettings.BestFit = !m_rbFixed.Checked;
            viewSettings.ScaleTypeIsotropic = m_rbIsotropic.Checked;
        }

        /// <summary>
        /// The inverse of UpdateViewSettings. With BestFit false, the fixed button is checked
        /// whatever ScaleTypeIsotropic holds.
        /// </summary>
        private void SetScalingTypeRadioButtonsState(IWebVisualizationViewSettings4 viewSettings)
        {
            if (viewSettings.BestFit)
            {
                if (viewSettings.ScaleTypeIsotropic)
                {
                    m_rbIsotropic.Checked = true;
                    m_rbAnisotropic.Checked = false;
                    m_rbFixed.Checked = false;
                }
                else
                {
                    m_rbIsotropic.Checked = false;
                    m_rbAnisotropic.Checked = true;
                    m_rbFixed.Checked = false;
                }
            }
            else
            {
                m_rbIsotropic.Checked = false;
                m_rbAnisotropic.Checked = false;
                m_rbFixed.Checked = true;
            }
        }

        private void m_cbMainStartHtm_CheckedChanged(object sender, EventArgs e)
        {
            if(!m_bDuringReload)
            {
                // Unlike most handlers, this one writes without comparing with the stored value.
                // Without modifiable settings the checkbox is reset from the stored MainStartHtm.
                if(ViewSettingsToRead as IWebVisualizationViewSettings5 == null) return;

                var settings = ViewSettingsToModify as IWebVisualizationViewSettings5;
                if (settings == null)
                {
                    m_cbMainStartHtm.Checked = ((IWebVisualizationViewSettings5)ViewSettingsToRead).MainStartHtm;
                    return;
                }
                settings.MainStartHtm = m_cbMainStartHtm.Checked;

                // m_metaObject is the modifiable copy here, because the ViewSettingsToModify call
                // above has just cached it.
                Utilities.AdjustMainHtmSettingInAllWebvisuObjects(m_metaObject, m_cbMainStartHtm.Checked);
            }
        }

        private void OnMainStartHtmChanged(object sender, ObjectModifiedEventArgs e)
        {
            // Only web visualization objects matter here. The other object is read, and this
            // editor reloads only if that object has MainStartHtm set while this editor's own box
            // is checked. The single & evaluates both operands, all of which are plain property
            // reads.
            IMetaObjectStub subObj = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle,e.ObjectGuid);
            if(typeof(IWebVisualizationObject).IsAssignableFrom(subObj.ObjectType))
            {
                // Events about the object this editor currently caches are ignored, so they never
                // lead into Reload from here.
                if (m_metaObject != null && m_metaObject.ObjectGuid == subObj.ObjectGuid) return;
                IWebVisualizationObject webObj = (IWebVisualizationObject)APEnvironment.ObjectMgr.GetObjectToRead(subObj.ProjectHandle, subObj.ObjectGuid).Object;
                if (webObj.ViewSettings is IWebVisualizationViewSettings5 &&
                    ((IWebVisualizationViewSettings5)webObj.ViewSettings).MainStartHtm &
                    m_cbMainStartHtm.Checked)
                {
                    Reload();
                }
            }
        }

        private void OnUserManagementChanged(object sender, ObjectModifiedEventArgs e)
        {
            // A change to any object assignable to IVisualManagerObject re-evaluates whether the
            // login visu may be edited, because EnableLoginVisuFields depends on the visual
            // manager's user management.
            IMetaObjectStub subObj = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IVisualManagerObject).IsAssignableFrom(subObj.ObjectType))
            {
                EnableLoginVisuFields();
            }
        }

        private void m_cbUseScalingOptionsForDialogs_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bDuringReload)
            {
                // Writable settings implementing ICommonVisualizationClientViewSettings5 take the
                // checkbox state. Otherwise the box is forced off only when the read settings
                // implement ITargetVisualizationViewSettings4. That assignment re-enters this
                // handler, which sets false again without raising a further change.
                ICommonVisualizationClientViewSettings5 viewSettings = ViewSettingsToModify as ICommonVisualizationClientViewSettings5;
                if (viewSettings == null)
                {
                    var targetSetttings = ViewSettingsToRead as ITargetVisualizationViewSettings4;
                    if (targetSetttings == null)
                    {
                        return;
                    }
                    m_cbUseScalingOptionsForDialogs.Checked = false;
                }
                else
                {
                    viewSettings.UseScalingOptionsForDialogs = m_cbUseScalingOptionsForDialogs.Checked;
                }
            }
        }

        private void m_cbHandleTouchEvents_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bDuringReload)
            {
                // Same pattern through IWebVisualizationViewSettings6. The designer starts this
                // box checked, so a settings value of false is what reload normally has to show.
                var viewSettings = ViewSettingsToRead as IWebVisualizationViewSettings6;
                if (viewSettings == null)
                    return;

                if (viewSettings.HandleTouchEvents != m_cbHandleTouchEvents.Checked)
                {
                    var settings = ViewSettingsToModify as IWebVisualizationViewSettings6;
                    if (settings == null)
                    {
                        m_cbHandleTouchEvents.Checked = viewSettings.HandleTouchEvents;
                    }
                    else
                    {
                      settings.HandleTouchEvents = m_cbHandleTouchEvents.Checked;
                    }
                }
            }
        }

        private void m_cbFillBackground_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bDuringReload)
            {
                // Same pattern through IWebVisualizationViewSettings7. The box is only enabled for
                // isotropic scaling, via EnableIsotropicFields.
                var viewSettings = ViewSettingsToRead as IWebVisualizationViewSettings7;
                if (viewSettings != null && viewSettings.FillBackground != m_cbFillBackground.Checked)
                {
                     var settings = ViewSettingsToModify as IWebVisualizationViewSettings7;
                    if (settings == null)
                    {
                        m_cbFillBackground.Checked = viewSettings.FillBackground;
                    }
                    else
                    {
                       settings.FillBackground = m_cbFillBackground.Checked;
                    }
                }
            }
        }

        private void m_cbUseBrowserLanguage_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_bDuringReload)
            {
                // Same pattern through IWebVisualizationViewSettings8, which carries
                // UseBrowserLanguage.
                var viewSettings = ViewSettingsToRead as IWebVisualizationViewSettings8;
                if (viewSettings != null && viewSettings.UseBrowserLanguage != m_cbUseBrowserLanguage.Checked)
                {
                    var settings = ViewSettingsToModify as IWebVisualizationViewSettings8;
                    if (settings == null)
                    {
                        m_cbUseBrowserLanguage.Checked = viewSettings.UseBrowserLanguage;
                    }
                    else
                    {
                        settings.UseBrowserLanguage = m_cbUseBrowserLanguage.Checked;
                    }
                }
            }
        }

        private void m_cbAutoClientSize_CheckedChanged(object sender, EventArgs e)
        {
            // Returns early while a best-fit radio button is checked, so EnableBestFitFields can
            // force the box on without storing Auto. With fixed scaling, checked maps to
            // ClientSizeMode Auto and unchecked to Fixed.
            if(m_bDuringReload || m_rbAnisotropic.Checked || m_rbIsotropic.Checked)
            {
                return;
            }

            var viewSettings = ViewSettingsToRead;
            if (viewSettings == null) return;

            if (viewSettings.ClientSizeMode != (m_cbAutoClientSize.Checked ? VisualClientSizeMode.Auto : VisualClientSizeMode.Fixed))
            {
                var settings = ViewSettingsToModify;
                if (settings == null)
                {
                    m_cbAutoClientSize.Checked = viewSettings.ClientSizeMode == VisualClientSizeMode.Auto;
                }
                else
                {
                    settings.ClientSizeMode = m_cbAutoClientSize.Checked ? VisualClientSizeMode.Auto : VisualClientSizeMode.Fixed;
                }
            }

            // The size boxes follow the box's final state. Checked is read after any revert, so a
            // refused write leaves the boxes matching the stored mode.
            m_tbClientWidth.Enabled = !m_cbAutoClientSize.Checked;
            m_tbClientHeight.Enabled = !m_cbAutoClientSize.Checked;
            UpdateDisplaySizeLabels();
        }
        #endregion

        #region Variables

        //members of the interface
        IMetaObject m_metaObject = null;
        /// <summary>
        /// Project handle and object guid identify the edited object. Both are set only by
        /// SetObject, and Equals and GetHashCode rely on them.
        /// </summary>
        int m_nProjectHandle;
        Guid m_objectGuid;
        //when saving the webvis settings object changes -> do not reload
        bool m_bDuringSave = false;
        //during reload no values shall be saved. Otherwise webvis settings object will be changed
        bool m_bDuringReload = false;
        /// <summary>
        /// Disposed and cleared in OnHandleDestroyed when it is set.
        /// </summary>
        VisuTaskAdjuster m_taskAdjuster;

        //UI controls
        private System.Windows.Forms.Panel m_panelAll;
        private System.Windows.Forms.TextBox m_tbCommBufferSize;
        private System.Windows.Forms.Label m_lbCommBufferSize;
        private System.Windows.Forms.TextBox m_tbUpdateRate;
        private System.Windows.Forms.Label m_lbUpdateRate;
        private System.Windows.Forms.Button m_btStartVisu;
        private System.Windows.Forms.TextBox m_tbStartVisu;
        private System.Windows.Forms.Label m_lbStartVisu;
        private System.Windows.Forms.TextBox m_tbHtmFileName;
        private System.Windows.Forms.Label m_lbHtmFileName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label m_lbDisplayWidth;
        private System.Windows.Forms.TextBox m_tbClientWidth;
        private System.Windows.Forms.Label m_lbDisplayHeight;
        private System.Windows.Forms.TextBox m_tbClientHeight;
        private System.Windows.Forms.LinkLabel m_llDownloadedVisus;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox m_cbAntiAliasing; 
        private System.Windows.Forms.ToolTip m_toolTip;
        /// <summary>
        /// Two providers are used: m_errorProvider marks invalid update rates, and
        /// m_warningProvider shows the lowercase file name warning with the icon loaded in the
        /// constructor.
        /// </summary>
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.LinkLabel m_llAdjustVisuTask;
        private System.Windows.Forms.GroupBox m_gbInputEditor;
        /// <summary>
        /// Item order matters: m_cbWebClientType_SelectedIndexChanged treats index 0 as PC input
        /// and index 1 as tablet input.
        /// </summary>
        private System.Windows.Forms.ComboBox m_cbWebClientType;
        private System.Windows.Forms.Label m_lbWebVisu;
        /// <summary>
        /// The three scaling radio buttons share ScalingTypeRadioButtons_CheckedChanged, and their
        /// combination decides BestFit and ScaleTypeIsotropic.
        /// </summary>
        private System.Windows.Forms.RadioButton m_rbFixed;
        private System.Windows.Forms.RadioButton m_rbAnisotropic;
        private System.Windows.Forms.RadioButton m_rbIsotropic;
        private System.Windows.Forms.CheckBox m_cbMainStartHtm;
        private System.Windows.Forms.CheckBox m_cbUseScalingOptionsForDialogs;
        private System.Windows.Forms.ErrorProvider m_warningProvider;
        private System.Windows.Forms.CheckBox m_cbHandleTouchEvents;
        private System.Windows.Forms.Button m_btLoginVisu;
        private System.Windows.Forms.TextBox m_tbLoginVisu;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_cbFillBackground;
        private System.Windows.Forms.GroupBox m_gbLanguageOptions;
        private System.Windows.Forms.CheckBox m_cbUseBrowserLanguage;
        /// <summary>
        /// In fixed scaling this box switches ClientSizeMode between Auto and Fixed. Under best fit
        /// it is forced checked and disabled.
        /// </summary>
        private System.Windows.Forms.CheckBox m_cbAutoClientSize;
        #endregion

    }
}
