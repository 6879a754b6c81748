using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
  /// <summary>
  /// Control to manage the Visualization user mangement which is part of the target visualization.
  /// </summary>
  [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager_user_management.html")] //Target vis.
  [AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visu_manager_user_management.htm")] //PLC vis.
  public class VisuUserManagementPage : UserControl, IVisualManagerEditorPage2
  {
    /// <summary>
    /// The editor in which this page is embedded.
    /// </summary>
    private IEditor _parentEditor;

    /// <summary>
    /// The model of the user table.
    /// </summary>
    private VisuUsersModel _usersModel;

    /// <summary>
    /// The model of the group table.
    /// </summary>
    private VisuGroupsModel _groupsModel;

    /// <summary>
    /// The runtime version of the target.
    /// </summary>
    private System.Version _rtsVersion;

    /// <summary>
    /// The online device used for file transfers.
    /// </summary>
    private IOnlineDevice3 _onlineDevice;

    /// <summary>
    /// Column widths as last dragged by the user. They are restored after edits and when a model is
    /// rebuilt.
    /// </summary>
    private int[] _nUserColumnWidths;
    private int[] _nGroupColumnWidths;
    /// <summary>
    /// Set while widths are restored, so the width-changed handlers do not record them.
    /// </summary>
    private bool _bInUpdateUserColumnWidths;
    private bool _bInUpdateGroupColumnWidths;
    /// <summary>
    /// Set during Reload, so the settings handlers do not write controls back to the object.
    /// </summary>
    private bool _bDuringReload;
    /// <summary>
    /// Set while a handler reverts a control, so the CheckedChanged and ValueChanged it raises are
    /// ignored.
    /// </summary>
    private bool _bDuringProcessingOfEventHandler;

    /// <summary>
    /// The UndoManager for the group operations.
    /// </summary>
    private PELTELOR.ElreVia.Core.Objects.IUndoManager _undoMgrGroups = APEnvironment.CreateUndoMgr();

    /// <summary>
    /// The UndoManager for the user node operations.
    /// </summary>
    private PELTELOR.ElreVia.Core.Objects.IUndoManager _undoMgrUser = APEnvironment.CreateUndoMgr();

    /// <summary>
    /// Runtime version from which on the rts-based user management is supported.
    /// </summary>
    private readonly System.Version RTS_BASED_VERSION = new System.Version(3,5,18,0);

    /// <summary>
    /// Group names uploaded from the runtime system.
    /// </summary>
    private readonly PELTELOR.ElreVia.Utilities.LList<string> _rtsGroups = new PELTELOR.ElreVia.Utilities.LList<string>();

    /// <summary>
    /// Tag used for the infopanel to display runtime information.
    /// </summary>
    private readonly Guid _infoPanelTag = new Guid("4030824D-258D-408A-8C0D-C99782B95105");

    /// <summary>
    /// Login visualization assigned to visualizations that have none when an RTS management is
    /// created or converted.
    /// </summary>
    private readonly string DefaultLoginVisu = "VisuUserManagement.VUM_LoginVisualization";

    /// <summary>
    /// Names the login control that changed, so that only that control is reverted when the object
    /// cannot be modified.
    /// </summary>
    private enum LoginSettingsControlChanged
    {
      CheckboxApplyRestrictions, NumberLoginAttempts, RadioLockoutTemp, NumberLockoutTime, RadioLockoutPermanent

    }

    #region Constructor
    /// <summary>
    /// Creates a ne insta1nce of VisuUserManagementPage.
    /// </summary>
    /// <param name="parentEditor">The edotor in which this page is embedded.</param>
    public VisuUserManagementPage(IEditor parentEditor)
    {
      InitializeComponent();
      _parentEditor = parentEditor;
    }

    /// <summary>
    /// Depending on whether or not there is a user management object or or legacy user mgmt to show,
    /// display the corresponding controls or show the buttons. No attention is paid to the mode, i.e. rts-based or legacy.
    /// </summary>
    public void HandleVisibilityOfControls()
    {
      // are we live or are we invisible?
      IVisuUserManagement iUserMgmt = GetUserMgmt(false);

      // always hide the part for copying unassigments and take the complete window
      _scVisuUserMgmt.Panel2Collapsed = true;

      // Without a user management, the create buttons matching the runtime are shown instead of
      // the tabs.
      if (iUserMgmt == null)
      { // nope, don't. show buttons.
        _tcVisuUserManagement.Visible = false;

        // if create user managemant button exists, relocate them to their respective placeholder
        if (_rtsVersion >= RTS_BASED_VERSION)
        {
          _btCreateEmptyUserMgmtRts.Visible = true;
          _btCreateDefaultUserMgmtRts.Visible = true;

          _btCreateEmptyUserMgmt.Visible = false;
          _btCreateDefaultUserMgmt.Visible = false;

          // The RTS buttons take the place of the legacy buttons, so both sets appear at the same
          // spot.
          _btCreateEmptyUserMgmtRts.Location = _btCreateEmptyUserMgmt.Location;
          _btCreateDefaultUserMgmtRts.Location = _btCreateDefaultUserMgmt.Location;
        }
        else
        {
          _btCreateEmptyUserMgmtRts.Visible = false;
          _btCreateDefaultUserMgmtRts.Visible = false;

          _btCreateEmptyUserMgmt.Visible = true;
          _btCreateDefaultUserMgmt.Visible = true;
        }
      }
      else
      { // yep, show management stuff.
        _tcVisuUserManagement.Visible = true;
        _btCreateEmptyUserMgmtRts.Visible = false;
        _btCreateDefaultUserMgmtRts.Visible = false;
        _btCreateDefaultUserMgmt.Visible = false;
        _btCreateEmptyUserMgmt.Visible = false;
      }
    }

    /// <summary>
    /// The editor which is parent of this pages window and which actually holds the IVisualManagerObject2 there is.
    /// </summary>
    public IEditor Editor
    {
      get { return _parentEditor; }
    }

    /// <summary>
    /// The tree table view of the users.
    /// </summary>
    public TreeTableView TTVUser
    {
      get { return _ttvUsers; }
    }

    /// <summary>
    /// The UndoManager for the user node operations.
    /// </summary>
    public IUndoManager UndoMgrUser
    {
      get { return _undoMgrUser; }
    }

    /// <summary>
    /// The icon for tem mapping groups.
    /// </summary>
    public Icon RtsGroupIcon
    {
      get { return APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisuGroupNode), "PELTELOR.ElreVia.VisualManagerEditor.Resources.TargetVisualizationSmall.ico"); }
    }
    #endregion Constructor


    #region Component Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisuUserManagementPage));
      this._Images = new System.Windows.Forms.ImageList(this.components);
      this._tabUsers = new System.Windows.Forms.TabPage();
      this._buttonUserDown = new System.Windows.Forms.Button();
      this._buttonUserUp = new System.Windows.Forms.Button();
      this._ttvUsers = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._panelUsersButtons = new System.Windows.Forms.Panel();
      this._btImportUserMgmt_2 = new System.Windows.Forms.Button();
      this._btExportUserMgmt_2 = new System.Windows.Forms.Button();
      this._btDownloadUser = new System.Windows.Forms.Button();
      this._btUploadUser = new System.Windows.Forms.Button();
      this._tcVisuUserManagement = new System.Windows.Forms.TabControl();
      this._tabGroups = new System.Windows.Forms.TabPage();
      this._buttonGroupDown = new System.Windows.Forms.Button();
      this._buttonGroupUp = new System.Windows.Forms.Button();
      this._ttvGroups = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this._panelGroups = new System.Windows.Forms.Panel();
      this._btConvertToFromRts = new System.Windows.Forms.Button();
      this._btList = new System.Windows.Forms.Button();
      this._btUpdate = new System.Windows.Forms.Button();
      this._btLoadGroupsToOptions = new System.Windows.Forms.Button();
      this._btDelete = new System.Windows.Forms.Button();
      this._btExportUserMgmt = new System.Windows.Forms.Button();
      this._btImportUserMgmt = new System.Windows.Forms.Button();
      this._btUploadGrpRts = new System.Windows.Forms.Button();
      this._btDownloadToRts = new System.Windows.Forms.Button();
      this._tabSettings = new System.Windows.Forms.TabPage();
      this._gbLoginSettings = new System.Windows.Forms.GroupBox();
      this._labelLockoutPermanent = new System.Windows.Forms.Label();
      this._labelLoginLockout = new System.Windows.Forms.Label();
      this._labelLoginMaxAttempts = new System.Windows.Forms.Label();
      this._cbLoginSettings = new System.Windows.Forms.CheckBox();
      this._rbLoginTime = new System.Windows.Forms.RadioButton();
      this._rbLoginPermanent = new System.Windows.Forms.RadioButton();
      this._labelLoginMinutes = new System.Windows.Forms.Label();
      this._numLoginDeactivationTime = new System.Windows.Forms.NumericUpDown();
      this._numLoginMaxTrials = new System.Windows.Forms.NumericUpDown();
      this._gbChangeToStartVisuAtLogout = new System.Windows.Forms.GroupBox();
      this._cbChangeToStartVisuAtLogout = new System.Windows.Forms.CheckBox();
      this._groupBoxHierarchy = new System.Windows.Forms.GroupBox();
      this._cbHierarchy = new System.Windows.Forms.CheckBox();
      this._groupBoxDownloadUser = new System.Windows.Forms.GroupBox();
      this._radAskOnDownloadUser = new System.Windows.Forms.RadioButton();
      this._radNeverDownloadUser = new System.Windows.Forms.RadioButton();
      this._radioAlwaysDownloadUser = new System.Windows.Forms.RadioButton();
      this._toolTipButton = new System.Windows.Forms.ToolTip(this.components);
      this.toolTipGroupUpDown = new System.Windows.Forms.ToolTip(this.components);
      this._btCreateEmptyUserMgmt = new System.Windows.Forms.Button();
      this._btCreateDefaultUserMgmt = new System.Windows.Forms.Button();
      this._scVisuUserMgmt = new System.Windows.Forms.SplitContainer();
      this._btCreateEmptyUserMgmtRts = new System.Windows.Forms.Button();
      this._btCreateDefaultUserMgmtRts = new System.Windows.Forms.Button();
      this._toolTipListButton = new System.Windows.Forms.ToolTip(this.components);
      this._toolTipUpdateButton = new System.Windows.Forms.ToolTip(this.components);
      this._toolTipConvertToFromRts = new System.Windows.Forms.ToolTip(this.components);
      this._toolTipUploadGrpRts = new System.Windows.Forms.ToolTip(this.components);
      this._toolTipDownloadToRts = new System.Windows.Forms.ToolTip(this.components);
      this._tabUsers.SuspendLayout();
      this._panelUsersButtons.SuspendLayout();
      this._tcVisuUserManagement.SuspendLayout();
      this._tabGroups.SuspendLayout();
      this._panelGroups.SuspendLayout();
      this._tabSettings.SuspendLayout();
      this._gbLoginSettings.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numLoginDeactivationTime)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._numLoginMaxTrials)).BeginInit();
      this._gbChangeToStartVisuAtLogout.SuspendLayout();
      this._groupBoxHierarchy.SuspendLayout();
      this._groupBoxDownloadUser.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._scVisuUserMgmt)).BeginInit();
      this._scVisuUserMgmt.Panel1.SuspendLayout();
      this._scVisuUserMgmt.SuspendLayout();
      this.SuspendLayout();
      // 
      // _Images
      // 
      this._Images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_Images.ImageStream")));
      this._Images.TransparentColor = System.Drawing.Color.Transparent;
      this._Images.Images.SetKeyName(0, "ArrowUp.ico");
      this._Images.Images.SetKeyName(1, "ArrowDown.ico");
      // 
      // _tabUsers
      // 
      this._tabUsers.BackColor = System.Drawing.SystemColors.Control;
      this._tabUsers.Controls.Add(this._buttonUserDown);
      this._tabUsers.Controls.Add(this._buttonUserUp);
      this._tabUsers.Controls.Add(this._ttvUsers);
      this._tabUsers.Controls.Add(this._panelUsersButtons);
      resources.ApplyResources(this._tabUsers, "_tabUsers");
      this._tabUsers.Name = "_tabUsers";
      // 
      // _buttonUserDown
      // 
      resources.ApplyResources(this._buttonUserDown, "_buttonUserDown");
      this._buttonUserDown.ImageList = this._Images;
      this._buttonUserDown.Name = "_buttonUserDown";
      this._buttonUserDown.UseVisualStyleBackColor = true;
      this._buttonUserDown.Click += new System.EventHandler(this._buttonUserDown_Click);
      // 
      // _buttonUserUp
      // 
      resources.ApplyResources(this._buttonUserUp, "_buttonUserUp");
      this._buttonUserUp.ImageList = this._Images;
      this._buttonUserUp.Name = "_buttonUserUp";
      this._buttonUserUp.UseVisualStyleBackColor = true;
      this._buttonUserUp.Click += new System.EventHandler(this._buttonUserUp_Click);
      // 
      // _ttvUsers
      // 
      this._ttvUsers.AllowColumnReorder = false;
      resources.ApplyResources(this._ttvUsers, "_ttvUsers");
      this._ttvUsers.AutoRestoreSelection = false;
      this._ttvUsers.BackColor = System.Drawing.SystemColors.Window;
      this._ttvUsers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._ttvUsers.DoNotShrinkColumnsAutomatically = true;
      this._ttvUsers.ForceFocusOnClick = true;
      this._ttvUsers.GridLines = true;
      this._ttvUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
      this._ttvUsers.HideSelection = false;
      this._ttvUsers.ImmediateEdit = true;
      this._ttvUsers.Indent = 20;
      this._ttvUsers.KeepColumnWidthsAdjusted = false;
      this._ttvUsers.Model = null;
      this._ttvUsers.MultiSelect = true;
      this._ttvUsers.Name = "_ttvUsers";
      this._ttvUsers.NoSearchStrings = false;
      this._ttvUsers.OnlyWhenFocused = false;
      this._ttvUsers.OpenEditOnDblClk = true;
      this._ttvUsers.ReadOnly = false;
      this._ttvUsers.Scrollable = true;
      this._ttvUsers.ShowLines = false;
      this._ttvUsers.ShowPlusMinus = false;
      this._ttvUsers.ShowRootLines = false;
      this._ttvUsers.SmallImageList = null;
      this._ttvUsers.ToggleOnDblClk = false;
      this._ttvUsers.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnttvUsers_ColumnClick);
      this._ttvUsers.SelectionChanged += new System.EventHandler(this.OnttvUsersSelectionChanged);
      // 
      // _panelUsersButtons
      // 
      resources.ApplyResources(this._panelUsersButtons, "_panelUsersButtons");
      this._panelUsersButtons.Controls.Add(this._btImportUserMgmt_2);
      this._panelUsersButtons.Controls.Add(this._btExportUserMgmt_2);
      this._panelUsersButtons.Controls.Add(this._btDownloadUser);
      this._panelUsersButtons.Controls.Add(this._btUploadUser);
      this._panelUsersButtons.Name = "_panelUsersButtons";
      // 
      // _btImportUserMgmt_2
      // 
      resources.ApplyResources(this._btImportUserMgmt_2, "_btImportUserMgmt_2");
      this._btImportUserMgmt_2.Name = "_btImportUserMgmt_2";
      this._btImportUserMgmt_2.UseVisualStyleBackColor = true;
      this._btImportUserMgmt_2.Click += new System.EventHandler(this._btImportUserMgmt_2_Click);
      // 
      // _btExportUserMgmt_2
      // 
      resources.ApplyResources(this._btExportUserMgmt_2, "_btExportUserMgmt_2");
      this._btExportUserMgmt_2.Name = "_btExportUserMgmt_2";
      this._btExportUserMgmt_2.UseVisualStyleBackColor = true;
      this._btExportUserMgmt_2.Click += new System.EventHandler(this._btExportUserMgmt_2_Click);
      // 
      // _btDownloadUser
      // 
      resources.ApplyResources(this._btDownloadUser, "_btDownloadUser");
      this._btDownloadUser.Name = "_btDownloadUser";
      this._btDownloadUser.UseVisualStyleBackColor = true;
      this._btDownloadUser.Click += new System.EventHandler(this._btDownloadUser_Click);
      // 
      // _btUploadUser
      // 
      resources.ApplyResources(this._btUploadUser, "_btUploadUser");
      this._btUploadUser.Name = "_btUploadUser";
      this._btUploadUser.UseVisualStyleBackColor = true;
      this._btUploadUser.Click += new System.EventHandler(this._btUploadUser_Click);
      // 
      // _tcVisuUserManagement
      // 
      this._tcVisuUserManagement.Controls.Add(this._tabGroups);
      this._tcVisuUserManagement.Controls.Add(this._tabUsers);
      this._tcVisuUserManagement.Controls.Add(this._tabSettings);
      resources.ApplyResources(this._tcVisuUserManagement, "_tcVisuUserManagement");
      this._tcVisuUserManagement.Name = "_tcVisuUserManagement";
      this._tcVisuUserManagement.SelectedIndex = 0;
      // 
      // _tabGroups
      // 
      this._tabGroups.BackColor = System.Drawing.SystemColors.Control;
      this._tabGroups.Controls.Add(this._buttonGroupDown);
      this._tabGroups.Controls.Add(this._buttonGroupUp);
      this._tabGroups.Controls.Add(this._ttvGroups);
      this._tabGroups.Controls.Add(this._panelGroups);
      resources.ApplyResources(this._tabGroups, "_tabGroups");
      this._tabGroups.Name = "_tabGroups";
      // 
      // _buttonGroupDown
      // 
      resources.ApplyResources(this._buttonGroupDown, "_buttonGroupDown");
      this._buttonGroupDown.ImageList = this._Images;
      this._buttonGroupDown.Name = "_buttonGroupDown";
      this.toolTipGroupUpDown.SetToolTip(this._buttonGroupDown, resources.GetString("_buttonGroupDown.ToolTip"));
      this._buttonGroupDown.UseVisualStyleBackColor = true;
      this._buttonGroupDown.Click += new System.EventHandler(this._buttonGroupDown_Click);
      // 
      // _buttonGroupUp
      // 
      resources.ApplyResources(this._buttonGroupUp, "_buttonGroupUp");
      this._buttonGroupUp.ImageList = this._Images;
      this._buttonGroupUp.Name = "_buttonGroupUp";
      this.toolTipGroupUpDown.SetToolTip(this._buttonGroupUp, resources.GetString("_buttonGroupUp.ToolTip"));
      this._buttonGroupUp.UseVisualStyleBackColor = true;
      this._buttonGroupUp.Click += new System.EventHandler(this._buttonGroupUp_Click);
      // 
      // _ttvGroups
      // 
      this._ttvGroups.AllowColumnReorder = false;
      resources.ApplyResources(this._ttvGroups, "_ttvGroups");
      this._ttvGroups.AutoRestoreSelection = false;
      this._ttvGroups.BackColor = System.Drawing.SystemColors.Window;
      this._ttvGroups.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._ttvGroups.DoNotShrinkColumnsAutomatically = true;
      this._ttvGroups.ForceFocusOnClick = true;
      this._ttvGroups.GridLines = true;
      this._ttvGroups.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this._ttvGroups.HideSelection = false;
      this._ttvGroups.ImmediateEdit = true;
      this._ttvGroups.Indent = 20;
      this._ttvGroups.KeepColumnWidthsAdjusted = false;
      this._ttvGroups.Model = null;
      this._ttvGroups.MultiSelect = true;
      this._ttvGroups.Name = "_ttvGroups";
      this._ttvGroups.NoSearchStrings = false;
      this._ttvGroups.OnlyWhenFocused = false;
      this._ttvGroups.OpenEditOnDblClk = true;
      this._ttvGroups.ReadOnly = false;
      this._ttvGroups.Scrollable = true;
      this._ttvGroups.ShowLines = false;
      this._ttvGroups.ShowPlusMinus = true;
      this._ttvGroups.ShowRootLines = true;
      this._ttvGroups.SmallImageList = null;
      this._ttvGroups.ToggleOnDblClk = false;
      this._ttvGroups.SelectionChanged += new System.EventHandler(this.OnttvGroupsSelectionChanged);
      // 
      // _panelGroups
      // 
      resources.ApplyResources(this._panelGroups, "_panelGroups");
      this._panelGroups.Controls.Add(this._btConvertToFromRts);
      this._panelGroups.Controls.Add(this._btList);
      this._panelGroups.Controls.Add(this._btUpdate);
      this._panelGroups.Controls.Add(this._btLoadGroupsToOptions);
      this._panelGroups.Controls.Add(this._btDelete);
      this._panelGroups.Controls.Add(this._btExportUserMgmt);
      this._panelGroups.Controls.Add(this._btImportUserMgmt);
      this._panelGroups.Controls.Add(this._btUploadGrpRts);
      this._panelGroups.Controls.Add(this._btDownloadToRts);
      this._panelGroups.Name = "_panelGroups";
      // 
      // _btConvertToFromRts
      // 
      resources.ApplyResources(this._btConvertToFromRts, "_btConvertToFromRts");
      this._btConvertToFromRts.Name = "_btConvertToFromRts";
      this._toolTipConvertToFromRts.SetToolTip(this._btConvertToFromRts, resources.GetString("_btConvertToFromRts.ToolTip"));
      this._btConvertToFromRts.UseVisualStyleBackColor = true;
      this._btConvertToFromRts.Click += new System.EventHandler(this._btConvertToFromRts_Click);
      // 
      // _btList
      // 
      resources.ApplyResources(this._btList, "_btList");
      this._btList.Name = "_btList";
      this._toolTipListButton.SetToolTip(this._btList, resources.GetString("_btList.ToolTip"));
      this._btList.UseVisualStyleBackColor = true;
      this._btList.Click += new System.EventHandler(this._btList_Click);
      // 
      // _btUpdate
      // 
      resources.ApplyResources(this._btUpdate, "_btUpdate");
      this._btUpdate.Name = "_btUpdate";
      this._toolTipUpdateButton.SetToolTip(this._btUpdate, resources.GetString("_btUpdate.ToolTip"));
      this._btUpdate.UseVisualStyleBackColor = true;
      this._btUpdate.Click += new System.EventHandler(this._btUpdate_Click);
      // 
      // _btLoadGroupsToOptions
      // 
      resources.ApplyResources(this._btLoadGroupsToOptions, "_btLoadGroupsToOptions");
      this._btLoadGroupsToOptions.Name = "_btLoadGroupsToOptions";
      this._toolTipButton.SetToolTip(this._btLoadGroupsToOptions, resources.GetString("_btLoadGroupsToOptions.ToolTip"));
      this._btLoadGroupsToOptions.UseVisualStyleBackColor = true;
      this._btLoadGroupsToOptions.Click += new System.EventHandler(this._btLoadGroupsToOptions_Click);
      // 
      // _btDelete
      // 
      resources.ApplyResources(this._btDelete, "_btDelete");
      this._btDelete.Name = "_btDelete";
      this._btDelete.UseVisualStyleBackColor = true;
      this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
      // 
      // _btExportUserMgmt
      // 
      resources.ApplyResources(this._btExportUserMgmt, "_btExportUserMgmt");
      this._btExportUserMgmt.Name = "_btExportUserMgmt";
      this._btExportUserMgmt.UseVisualStyleBackColor = true;
      this._btExportUserMgmt.Click += new System.EventHandler(this._btExportUserMgmt_Click);
      // 
      // _btImportUserMgmt
      // 
      resources.ApplyResources(this._btImportUserMgmt, "_btImportUserMgmt");
      this._btImportUserMgmt.Name = "_btImportUserMgmt";
      this._btImportUserMgmt.UseVisualStyleBackColor = true;
      this._btImportUserMgmt.Click += new System.EventHandler(this._btImportUserMgmt_Click);
      // 
      // _btUploadGrpRts
      // 
      resources.ApplyResources(this._btUploadGrpRts, "_btUploadGrpRts");
      this._btUploadGrpRts.Name = "_btUploadGrpRts";
      this._toolTipUploadGrpRts.SetToolTip(this._btUploadGrpRts, resources.GetString("_btUploadGrpRts.ToolTip"));
      this._btUploadGrpRts.UseVisualStyleBackColor = true;
      this._btUploadGrpRts.Click += new System.EventHandler(this._btUploadGrpRts_Click);
      // 
      // _btDownloadToRts
      // 
      resources.ApplyResources(this._btDownloadToRts, "_btDownloadToRts");
      this._btDownloadToRts.Name = "_btDownloadToRts";
      this._toolTipDownloadToRts.SetToolTip(this._btDownloadToRts, resources.GetString("_btDownloadToRts.ToolTip"));
      this._btDownloadToRts.UseVisualStyleBackColor = true;
      this._btDownloadToRts.Click += new System.EventHandler(this._btDownloadToRts_Click);
      // 
      // _tabSettings
      // 
      resources.ApplyResources(this._tabSettings, "_tabSettings");
      this._tabSettings.BackColor = System.Drawing.SystemColors.Control;
      this._tabSettings.Controls.Add(this._gbLoginSettings);
      this._tabSettings.Controls.Add(this._gbChangeToStartVisuAtLogout);
      this._tabSettings.Controls.Add(this._groupBoxHierarchy);
      this._tabSettings.Controls.Add(this._groupBoxDownloadUser);
      this._tabSettings.Name = "_tabSettings";
      // 
      // _gbLoginSettings
      // 
      this._gbLoginSettings.Controls.Add(this._labelLockoutPermanent);
      this._gbLoginSettings.Controls.Add(this._labelLoginLockout);
      this._gbLoginSettings.Controls.Add(this._labelLoginMaxAttempts);
      this._gbLoginSettings.Controls.Add(this._cbLoginSettings);
      this._gbLoginSettings.Controls.Add(this._rbLoginTime);
      this._gbLoginSettings.Controls.Add(this._rbLoginPermanent);
      this._gbLoginSettings.Controls.Add(this._labelLoginMinutes);
      this._gbLoginSettings.Controls.Add(this._numLoginDeactivationTime);
      this._gbLoginSettings.Controls.Add(this._numLoginMaxTrials);
      resources.ApplyResources(this._gbLoginSettings, "_gbLoginSettings");
      this._gbLoginSettings.Name = "_gbLoginSettings";
      this._gbLoginSettings.TabStop = false;
      // 
      // _labelLockoutPermanent
      // 
      resources.ApplyResources(this._labelLockoutPermanent, "_labelLockoutPermanent");
      this._labelLockoutPermanent.Name = "_labelLockoutPermanent";
      // 
      // _labelLoginLockout
      // 
      resources.ApplyResources(this._labelLoginLockout, "_labelLoginLockout");
      this._labelLoginLockout.Name = "_labelLoginLockout";
      // 
      // _labelLoginMaxAttempts
      // 
      resources.ApplyResources(this._labelLoginMaxAttempts, "_labelLoginMaxAttempts");
      this._labelLoginMaxAttempts.Name = "_labelLoginMaxAttempts";
      // 
      // _cbLoginSettings
      // 
      resources.ApplyResources(this._cbLoginSettings, "_cbLoginSettings");
      this._cbLoginSettings.Name = "_cbLoginSettings";
      this._cbLoginSettings.UseVisualStyleBackColor = true;
      this._cbLoginSettings.CheckedChanged += new System.EventHandler(this._cbLoginSettings_CheckedChanged);
      // 
      // _rbLoginTime
      // 
      resources.ApplyResources(this._rbLoginTime, "_rbLoginTime");
      this._rbLoginTime.Name = "_rbLoginTime";
      this._rbLoginTime.UseVisualStyleBackColor = true;
      this._rbLoginTime.CheckedChanged += new System.EventHandler(this._rbLoginTime_CheckedChanged);
      // 
      // _rbLoginPermanent
      // 
      resources.ApplyResources(this._rbLoginPermanent, "_rbLoginPermanent");
      this._rbLoginPermanent.Checked = true;
      this._rbLoginPermanent.Name = "_rbLoginPermanent";
      this._rbLoginPermanent.TabStop = true;
      this._rbLoginPermanent.UseVisualStyleBackColor = true;
      this._rbLoginPermanent.CheckedChanged += new System.EventHandler(this._rbLoginPermanent_CheckedChanged);
      // 
      // _labelLoginMinutes
      // 
      resources.ApplyResources(this._labelLoginMinutes, "_labelLoginMinutes");
      this._labelLoginMinutes.Name = "_labelLoginMinutes";
      // 
      // _numLoginDeactivationTime
      // 
      resources.ApplyResources(this._numLoginDeactivationTime, "_numLoginDeactivationTime");
      this._numLoginDeactivationTime.Maximum = new decimal(new int[] {
            2880,
            0,
            0,
            0});
      this._numLoginDeactivationTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._numLoginDeactivationTime.Name = "_numLoginDeactivationTime";
      this._numLoginDeactivationTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._numLoginDeactivationTime.ValueChanged += new System.EventHandler(this._numLoginDeactivationTime_ValueChanged);
      // 
      // _numLoginMaxTrials
      // 
      resources.ApplyResources(this._numLoginMaxTrials, "_numLoginMaxTrials");
      this._numLoginMaxTrials.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
      this._numLoginMaxTrials.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._numLoginMaxTrials.Name = "_numLoginMaxTrials";
      this._numLoginMaxTrials.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._numLoginMaxTrials.ValueChanged += new System.EventHandler(this._numLoginMaxTrials_ValueChanged);
      // 
      // _gbChangeToStartVisuAtLogout
      // 
      this._gbChangeToStartVisuAtLogout.Controls.Add(this._cbChangeToStartVisuAtLogout);
      resources.ApplyResources(this._gbChangeToStartVisuAtLogout, "_gbChangeToStartVisuAtLogout");
      this._gbChangeToStartVisuAtLogout.Name = "_gbChangeToStartVisuAtLogout";
      this._gbChangeToStartVisuAtLogout.TabStop = false;
      // 
      // _cbChangeToStartVisuAtLogout
      // 
      resources.ApplyResources(this._cbChangeToStartVisuAtLogout, "_cbChangeToStartVisuAtLogout");
      this._cbChangeToStartVisuAtLogout.Name = "_cbChangeToStartVisuAtLogout";
      this._cbChangeToStartVisuAtLogout.UseVisualStyleBackColor = true;
      this._cbChangeToStartVisuAtLogout.CheckedChanged += new System.EventHandler(this._cbChangeToStartVisuAtLogout_CheckedChanged);
      // 
      // _groupBoxHierarchy
      // 
      this._groupBoxHierarchy.Controls.Add(this._cbHierarchy);
      resources.ApplyResources(this._groupBoxHierarchy, "_groupBoxHierarchy");
      this._groupBoxHierarchy.Name = "_groupBoxHierarchy";
      this._groupBoxHierarchy.TabStop = false;
      // 
      // _cbHierarchy
      // 
      resources.ApplyResources(this._cbHierarchy, "_cbHierarchy");
      this._cbHierarchy.Name = "_cbHierarchy";
      this._cbHierarchy.UseVisualStyleBackColor = true;
      this._cbHierarchy.CheckedChanged += new System.EventHandler(this._cbHierarchy_CheckedChanged);
      // 
      // _groupBoxDownloadUser
      // 
      this._groupBoxDownloadUser.Controls.Add(this._radAskOnDownloadUser);
      this._groupBoxDownloadUser.Controls.Add(this._radNeverDownloadUser);
      this._groupBoxDownloadUser.Controls.Add(this._radioAlwaysDownloadUser);
      resources.ApplyResources(this._groupBoxDownloadUser, "_groupBoxDownloadUser");
      this._groupBoxDownloadUser.Name = "_groupBoxDownloadUser";
      this._groupBoxDownloadUser.TabStop = false;
      // 
      // _radAskOnDownloadUser
      // 
      resources.ApplyResources(this._radAskOnDownloadUser, "_radAskOnDownloadUser");
      this._radAskOnDownloadUser.Name = "_radAskOnDownloadUser";
      this._radAskOnDownloadUser.TabStop = true;
      this._radAskOnDownloadUser.UseVisualStyleBackColor = true;
      this._radAskOnDownloadUser.CheckedChanged += new System.EventHandler(this._radAskOnDownloadUser_CheckedChanged);
      // 
      // _radNeverDownloadUser
      // 
      resources.ApplyResources(this._radNeverDownloadUser, "_radNeverDownloadUser");
      this._radNeverDownloadUser.Name = "_radNeverDownloadUser";
      this._radNeverDownloadUser.TabStop = true;
      this._radNeverDownloadUser.UseVisualStyleBackColor = true;
      this._radNeverDownloadUser.CheckedChanged += new System.EventHandler(this._radNeverDownloadUser_CheckedChanged);
      // 
      // _radioAlwaysDownloadUser
      // 
      resources.ApplyResources(this._radioAlwaysDownloadUser, "_radioAlwaysDownloadUser");
      this._radioAlwaysDownloadUser.Name = "_radioAlwaysDownloadUser";
      this._radioAlwaysDownloadUser.TabStop = true;
      this._radioAlwaysDownloadUser.UseVisualStyleBackColor = true;
      this._radioAlwaysDownloadUser.CheckedChanged += new System.EventHandler(this._radioAlwaysDownloadUser_CheckedChanged);
      // 
      // _btCreateEmptyUserMgmt
      // 
      resources.ApplyResources(this._btCreateEmptyUserMgmt, "_btCreateEmptyUserMgmt");
      this._btCreateEmptyUserMgmt.Name = "_btCreateEmptyUserMgmt";
      this._btCreateEmptyUserMgmt.UseVisualStyleBackColor = true;
      this._btCreateEmptyUserMgmt.Click += new System.EventHandler(this._btCreateEmptyUserMgmt_Click);
      // 
      // _btCreateDefaultUserMgmt
      // 
      resources.ApplyResources(this._btCreateDefaultUserMgmt, "_btCreateDefaultUserMgmt");
      this._btCreateDefaultUserMgmt.Name = "_btCreateDefaultUserMgmt";
      this._btCreateDefaultUserMgmt.UseVisualStyleBackColor = true;
      this._btCreateDefaultUserMgmt.Click += new System.EventHandler(this._btCreateDefaultUserMgmt_Click);
      // 
      // _scVisuUserMgmt
      // 
      resources.ApplyResources(this._scVisuUserMgmt, "_scVisuUserMgmt");
      this._scVisuUserMgmt.Name = "_scVisuUserMgmt";
      // 
      // _scVisuUserMgmt.Panel1
      // 
      this._scVisuUserMgmt.Panel1.Controls.Add(this._tcVisuUserManagement);
      this._scVisuUserMgmt.Panel1.Controls.Add(this._btCreateEmptyUserMgmt);
      this._scVisuUserMgmt.Panel1.Controls.Add(this._btCreateDefaultUserMgmt);
      this._scVisuUserMgmt.Panel1.Controls.Add(this._btCreateEmptyUserMgmtRts);
      this._scVisuUserMgmt.Panel1.Controls.Add(this._btCreateDefaultUserMgmtRts);
      // 
      // _btCreateEmptyUserMgmtRts
      // 
      resources.ApplyResources(this._btCreateEmptyUserMgmtRts, "_btCreateEmptyUserMgmtRts");
      this._btCreateEmptyUserMgmtRts.Name = "_btCreateEmptyUserMgmtRts";
      this._btCreateEmptyUserMgmtRts.UseVisualStyleBackColor = true;
      this._btCreateEmptyUserMgmtRts.Click += new System.EventHandler(this._btCreateEmptyUserMgmtRts_Click);
      // 
      // _btCreateDefaultUserMgmtRts
      // 
      resources.ApplyResources(this._btCreateDefaultUserMgmtRts, "_btCreateDefaultUserMgmtRts");
      this._btCreateDefaultUserMgmtRts.Name = "_btCreateDefaultUserMgmtRts";
      this._btCreateDefaultUserMgmtRts.UseVisualStyleBackColor = true;
      this._btCreateDefaultUserMgmtRts.Click += new System.EventHandler(this._btCreateDefaultUserMgmtRts_Click);
      // 
      // VisuUserManagementPage
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this._scVisuUserMgmt);
      this.Name = "VisuUserManagementPage";
      resources.ApplyResources(this, "$this");
      this._tabUsers.ResumeLayout(false);
      this._panelUsersButtons.ResumeLayout(false);
      this._tcVisuUserManagement.ResumeLayout(false);
      this._tabGroups.ResumeLayout(false);
      this._panelGroups.ResumeLayout(false);
      this._tabSettings.ResumeLayout(false);
      this._gbLoginSettings.ResumeLayout(false);
      this._gbLoginSettings.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numLoginDeactivationTime)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._numLoginMaxTrials)).EndInit();
      this._gbChangeToStartVisuAtLogout.ResumeLayout(false);
      this._gbChangeToStartVisuAtLogout.PerformLayout();
      this._groupBoxHierarchy.ResumeLayout(false);
      this._groupBoxHierarchy.PerformLayout();
      this._groupBoxDownloadUser.ResumeLayout(false);
      this._groupBoxDownloadUser.PerformLayout();
      this._scVisuUserMgmt.Panel1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._scVisuUserMgmt)).EndInit();
      this._scVisuUserMgmt.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList _Images;
    private System.Windows.Forms.TabPage _tabUsers;
    private System.Windows.Forms.Button _buttonUserDown;
    private System.Windows.Forms.Button _buttonUserUp;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvUsers;
    private System.Windows.Forms.TabControl _tcVisuUserManagement;
    private System.Windows.Forms.ToolTip _toolTipButton;
    private System.Windows.Forms.Button _btDownloadUser;
    private System.Windows.Forms.Button _btUploadUser;
    private System.Windows.Forms.ToolTip toolTipGroupUpDown;
    private System.Windows.Forms.Button _btCreateDefaultUserMgmt;
    private System.Windows.Forms.Button _btCreateEmptyUserMgmt;
    private System.Windows.Forms.SplitContainer _scVisuUserMgmt;
    private System.Windows.Forms.Button _btImportUserMgmt_2;
    private System.Windows.Forms.Button _btExportUserMgmt_2;
    private System.Windows.Forms.TabPage _tabSettings;
    private System.Windows.Forms.GroupBox _groupBoxDownloadUser;
    private System.Windows.Forms.RadioButton _radAskOnDownloadUser;
    private System.Windows.Forms.RadioButton _radNeverDownloadUser;
    private System.Windows.Forms.RadioButton _radioAlwaysDownloadUser;
    private System.Windows.Forms.GroupBox _groupBoxHierarchy;
    private System.Windows.Forms.CheckBox _cbHierarchy;
    private System.Windows.Forms.GroupBox _gbChangeToStartVisuAtLogout;
    private System.Windows.Forms.CheckBox _cbChangeToStartVisuAtLogout;
    private System.Windows.Forms.ToolTip _toolTipListButton;
    private System.Windows.Forms.TabPage _tabGroups;
    private System.Windows.Forms.Button _btList;
    private System.Windows.Forms.Button _btUpdate;
    private System.Windows.Forms.Button _btDelete;
    private System.Windows.Forms.Button _btImportUserMgmt;
    private System.Windows.Forms.Button _btExportUserMgmt;
    private System.Windows.Forms.Button _btLoadGroupsToOptions;
    private System.Windows.Forms.Button _buttonGroupDown;
    private System.Windows.Forms.Button _buttonGroupUp;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvGroups;
    private System.Windows.Forms.ToolTip _toolTipUpdateButton;
    private System.Windows.Forms.Panel _panelUsersButtons;
    private System.Windows.Forms.Panel _panelGroups;
    private System.Windows.Forms.GroupBox _gbLoginSettings;
    private System.Windows.Forms.Label _labelLoginMinutes;
    private System.Windows.Forms.NumericUpDown _numLoginDeactivationTime;
    private System.Windows.Forms.NumericUpDown _numLoginMaxTrials;
    private System.Windows.Forms.RadioButton _rbLoginTime;
    private System.Windows.Forms.RadioButton _rbLoginPermanent;
    private System.Windows.Forms.Label _labelLoginLockout;
    private System.Windows.Forms.Label _labelLoginMaxAttempts;
    private System.Windows.Forms.CheckBox _cbLoginSettings;
    private System.Windows.Forms.Button _btCreateEmptyUserMgmtRts;
    private System.Windows.Forms.Button _btUploadGrpRts;
    private System.Windows.Forms.Button _btConvertToFromRts;
    private System.Windows.Forms.ToolTip _toolTipConvertToFromRts;
    private System.Windows.Forms.Button _btDownloadToRts;
    private System.Windows.Forms.ToolTip _toolTipDownloadToRts;
    private System.Windows.Forms.ToolTip _toolTipUploadGrpRts;
    private System.Windows.Forms.Button _btCreateDefaultUserMgmtRts;
    private System.Windows.Forms.Label _labelLockoutPermanent;

    #endregion Component Designer generated code

    #region IVisualManagerEditorPage implementation
    ///<summary>
    ///Name of the pages in the visualization manager.
    /// </summary>
    public string PageName
    {
      get { return Strings.UserManagement; }
    }

    /// <summary>
    /// The icon of the page.
    /// </summary>
    public Icon Icon
    {
      get { return Icons.UserMgmt; }
    }

    /// <summary>
    /// The control to represent the page.
    /// </summary>
    public Control Control
    {
      get { return this; }
    }

    /// <summary>
    /// Reload the date, called e.g. when the focus is gained.
    /// </summary>
    public void Reload()
    {
      // find out if in RTS mode is applicable
      _rtsVersion = Utilities.GetRtsVersion(_parentEditor.GetObjectToRead()); //target's runtime version

      // The page becomes read-only only when the object is in RTS mode and the runtime is older
      // than RTS_BASED_VERSION. A legacy object on an old runtime stays editable.
      bool bRuntimeTooOld = false;
      if (_rtsVersion < RTS_BASED_VERSION)
      {
        if (IsUsedAsRtsBased())
        {
          bRuntimeTooOld = true;
        }
      }
      InfoPanelHandling(bRuntimeTooOld);

      //treetableview handling
      _ttvUsers.ReadOnly = bRuntimeTooOld;
      _ttvGroups.ReadOnly = bRuntimeTooOld;

      // buttons's on/off handling
      _btUpdate.Enabled = !bRuntimeTooOld;
      _btList.Enabled = !bRuntimeTooOld;
      _btLoadGroupsToOptions.Enabled = !bRuntimeTooOld;
      _btUploadGrpRts.Enabled = !bRuntimeTooOld;
      _btDownloadToRts.Enabled = !bRuntimeTooOld;

      // the GUI decides, which controls is needed in which mode
      if (IsUsedAsRtsBased())
      {
        if (_tcVisuUserManagement.TabPages.Contains(_tabUsers))
        {
          _tcVisuUserManagement.TabPages.Remove(_tabUsers);
        }

        _btExportUserMgmt.Visible = false;
        _btImportUserMgmt.Visible = false;

        _btUploadGrpRts.Visible = true;
        _btDownloadToRts.Visible = true;

        _btConvertToFromRts.Visible = true;
        _btConvertToFromRts.Text = Strings.Visu_UserMgmt_ChgToLegacy;
        // _btConvertToFromRts_Click reads this Tag to choose the direction of the conversion.
        _btConvertToFromRts.Tag = 1; //Button identificator 1 means change to legacy
        _toolTipConvertToFromRts.SetToolTip(_btConvertToFromRts, Strings.VisuUserMgmt_Conv_ToolTip1);

        _gbLoginSettings.Visible = false;
        _cbChangeToStartVisuAtLogout.Text = Strings.LogoutBehaviourRtb;
        _gbChangeToStartVisuAtLogout.Update();
      }
      else
      {
        _btExportUserMgmt.Visible = true;
        _btImportUserMgmt.Visible = true;

        _btUploadGrpRts.Visible = false;
        _btDownloadToRts.Visible = false;

        // Switching to RTS mode is only offered when the target runtime supports it.
        _btConvertToFromRts.Visible = _rtsVersion >= RTS_BASED_VERSION;
        _btConvertToFromRts.Text = Strings.Visu_UserMgmt_ChgToRts;
        _btConvertToFromRts.Tag = 0; //Button identificator 0 means change to rts
        _toolTipConvertToFromRts.SetToolTip(_btConvertToFromRts, Strings.VisuUserMgmt_Conv_ToolTip2);

        _gbLoginSettings.Visible = true;
        _cbChangeToStartVisuAtLogout.Text = Strings.LogoutBehaviourLegacy;
        _gbChangeToStartVisuAtLogout.Update();
      }

      // While this flag is set, the settings handlers neither write back to the object nor revert
      // controls. LoadLoginSettings and UpdateTabSettingsState can then set checkboxes, radios and
      // numbers freely.
      _bDuringReload = true;
      try
      {
        _ttvGroups.BeginUpdate();
        _ttvUsers.BeginUpdate();

        // detach old model
        if (_groupsModel != null)
        {
          DetachFromGroupsModel();
          _groupsModel = null;
          _ttvGroups.Model = null;
        }
        if (_usersModel != null)
        {
          DetachFromUsersModel();
          _usersModel = null;
          _ttvUsers.Model = null;
        }
        IVisualManagerObject5 iVisuMaOb5 = GetVisualManagerObject5(false);

        IVisuUserManagement iUserMgmt = GetUserMgmt(false);
        HandleVisibilityOfControls();
        
        if (iUserMgmt != null)
        {
          _usersModel = new VisuUsersModel(iUserMgmt, this);
          _usersModel.Initialize(iUserMgmt);
          _groupsModel = new VisuGroupsModel(this);
          _groupsModel.Initialize(iUserMgmt);

          AttachToUsersModel();
          AttachToGroupsModel();

          _ttvUsers.Model = _usersModel;
          _ttvGroups.Model = _groupsModel;

          // AddMappingGroupFromObject leaves out names already in _rtsGroups, so each mapping name
          // is listed only once across the two calls.
          AddMappingGroupFromRTS();
          AddMappingGroupFromObject();
          // This needs both models assigned first, because it sets the widths of six columns in
          // each view.
          AdjustColumnWidthOnStart();
          _ttvUsers.ColumnWidthChanged += new EventHandler(OnUsersColumnWidthChanged);
          _ttvUsers.AfterEdit += new TreeTableViewEditEventHandler(OnUsersAfterEdit);

          _ttvGroups.ColumnWidthChanged += new EventHandler(OnGroupColumnWidthChanged);
          _ttvGroups.AfterEdit += new TreeTableViewEditEventHandler(OnGroupsAfterEdit);

          UpdateUserButtonState();
          UpdateGroupButtonState();
          UpdateTabSettingsState();

          if (iUserMgmt is IVisuUserManagement2)
          {
            _cbChangeToStartVisuAtLogout.Checked = ((IVisuUserManagement2)iUserMgmt).ChangeToStartVisuAtLogout;
          }

          LoadLoginSettings(iUserMgmt);
        }
      }
      catch
      {
      }
      finally
      {
        try
        {
          _ttvGroups.EndUpdate(); _ttvUsers.EndUpdate();
        }
        catch { }
        _bDuringReload = false;
      }
      // The rebuild runs after _bDuringReload has been cleared and outside the swallowing catch
      // above.
      RefreshGroupTable();
      
      // In RTS mode the users tab is removed. In legacy mode RefreshUserTable puts it back.
      if (IsUsedAsRtsBased())
      {
        RemoveUserTable();
      }
      else
      {
        RefreshUserTable();
      }
    }

    /// <summary>
    /// Returns true if the command for the given command guid is executable.
    /// </summary>
    /// <param name="gdCommand">The command guid of the command to check.</param>
    /// <returns>Whether the command for the given command guid is executable.</returns>
    public bool CanExecuteStandardCommand(Guid gdCommand)
    {
      //differ on which page the focus is
      if (_tcVisuUserManagement.SelectedTab == _tabGroups)
      {
        if (gdCommand == Guids.EditUndo)
        {
          return _undoMgrGroups.CanUndo;
        }
        if (gdCommand == Guids.EditRedo)
        {
          return _undoMgrGroups.CanRedo;
        }
        if (gdCommand == Guids.EditDelete)
        {
          if (_ttvGroups.SelectedNodes.Count > 0)
          {
            //prevent the delete of the none group
            if (_ttvGroups.SelectedNodes.Count == 1)
            {
              foreach (TreeTableViewNode node in _ttvGroups.SelectedNodes)
              {
                // A single selected "None" group blocks Delete. With several nodes selected,
                // Delete is allowed, and SelectedGroupsToDelete leaves "None" out.
                if (((VisuGroupNode)_ttvGroups.GetModelNode(node)).Group.Name.Equals("None"))
                {
                  return false;
                }
              }
            }

            // the problem remains, that when i am editing the combobox in the group view of the user dialog 
            // i can push the delete button and remove an essential group.
            for (int col = 0; col < _ttvGroups.Model.ColumnCount; col++)
            {
              // The column is matched by its localized header text. The first matching mapping
              // column decides the result. While its combo box has the focus, Delete is refused so
              // that the key cannot remove a group during the edit.
              if (_ttvGroups.Model.GetColumnName(col) == APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GrpMapping"))
              {
                ComboBoxMappingTreeTableViewEditor cmbMapEditor = _ttvGroups.Model.GetColumnEditor(col) as ComboBoxMappingTreeTableViewEditor;
                if (cmbMapEditor != null)
                {
                  if (cmbMapEditor.Combo != null)
                  {
                    return !cmbMapEditor.Combo.Focused;
                  }
                }
              }
            }

            //everything else
            return true;
          }
          return false;
        }
      }
      else if (_tcVisuUserManagement.SelectedTab == _tabUsers)
      {
        if (gdCommand == Guids.EditUndo)
        {
          return _undoMgrUser.CanUndo;
        }
        if (gdCommand == Guids.EditRedo)
        {
          return _undoMgrUser.CanRedo;
        }
        if (gdCommand == Guids.EditDelete)
        {
          if (_ttvUsers.SelectedNodes.Count != 0)
          {
            return true;
          }
          return false;
        }
      }
      return false;
    }

    /// <summary>
    /// Execute an inherited command of the guid.
    /// </summary>
    /// <param name="gdCommand">The command guid of the command to execute.</param>
    public void ExecuteStandardCommand(Guid gdCommand)
    {
      //differ on which page the focus is
      if (_tcVisuUserManagement.SelectedTab == _tabGroups)
      {
        if (gdCommand == Guids.EditDelete)
        {
          DeleteGroups();
          return;
        }
        if (gdCommand == Guids.EditUndo)
        {
          UndoGroups();
          return;
        }
        if (gdCommand == Guids.EditRedo)
        {
          RedoGroups();
          return;
        }
      }
      else if (_tcVisuUserManagement.SelectedTab == _tabUsers)
      {
        if (gdCommand == Guids.EditDelete)
        {
          DeleteUser();
          return;
        }
        if (gdCommand == Guids.EditUndo)
        {
          UndoUser();
          return;
        }
        if (gdCommand == Guids.EditRedo)
        {
          RedoUser();
          return;
        }
      }
    }

    /// <summary>
    /// Currently not implemented (always returns -1, 0).
    /// </summary>
    /// <param name="nPosition">The position of the selection.</param>
    /// <param name="nLength">The length of the selection.</param>
    public void Select(long nPosition, int nLength)
    {
    }

    /// <summary>
    /// Currently not implemented (always returns -1, 0).
    /// </summary>
    /// <param name="nPosition">The position of the selection.</param>
    /// <param name="nLength">The length of the selection.</param>
    public void GetSelection(out long nPosition, out int nLength)
    {
      nPosition = -1;
      nLength = 0;
    }
    #endregion IVisualManagerEditorPage implementation

    #region data handling
    /// <summary>
    /// Loads the stored setting of the login settings controlls.
    /// </summary>
    /// <param name="userMgmt">UserManagementObject where the settings are loaded from.</param>
    internal void LoadLoginSettings(IVisuUserManagement userMgmt)
    {
      IVisuUserManagement3 iVisuUserMgmt3 = userMgmt as IVisuUserManagement3;
      if (iVisuUserMgmt3 != null)
      {
        _cbLoginSettings.Checked = iVisuUserMgmt3.ApplyLoginRestrictions;
        // -1 means no restriction. The control then keeps its current value, because NumericUpDown
        // accepts only 1 to 10 here.
        if (iVisuUserMgmt3.MaxNumberOfAutenthicationAttempts != -1) // -1 -> no restriction
        {
          _numLoginMaxTrials.Value = iVisuUserMgmt3.MaxNumberOfAutenthicationAttempts;
        }
        if (iVisuUserMgmt3.UserLockout != -1) // -1 -> no restriction
        {
          // 0 means permanent lockout, and any other value is the lockout time in minutes, which
          // the control limits to 1 to 2880. A stored value outside a control's range makes the
          // Value assignment throw.
          if (iVisuUserMgmt3.UserLockout == 0) // permanent lock
          {
            _rbLoginPermanent.Checked = true;
          }
          else
          {
            _rbLoginTime.Checked = true;
            _numLoginDeactivationTime.Value = iVisuUserMgmt3.UserLockout;
          }
        }

        // When restrictions are off, the Enabled states are left as they are.
        if (_cbLoginSettings.Checked)
        {
          _numLoginMaxTrials.Enabled = true;
          _rbLoginTime.Enabled = true;
          _rbLoginPermanent.Enabled = true;
          _numLoginDeactivationTime.Enabled = _rbLoginTime.Checked;
          _labelLoginMinutes.Enabled = _rbLoginTime.Checked;
          _labelLoginMaxAttempts.Enabled = true;
          _labelLoginLockout.Enabled = true;
        }
      }
    }
    #endregion Data handling

    #region column size functinalities
    /// <summary>
    /// Sets the column width on first loading.
    /// </summary>
    internal void AdjustColumnWidthOnStart()
    {
      // set up minimal widths when not set yet for first time
      _ttvUsers.Columns[0].Width = 150;
      _ttvUsers.Columns[1].Width = 150;
      _ttvUsers.Columns[2].Width = 120;
      _ttvUsers.Columns[3].Width = 120;
      _ttvUsers.Columns[4].Width = 90;
      _ttvUsers.Columns[5].Width = 170;
      // The starting widths are stored as the baseline that AfterEdit and the refresh methods
      // restore.
      _nUserColumnWidths = new int[_ttvUsers.Columns.Count];
      for (int i = 0; i < _nUserColumnWidths.Length; i++)
      {
        _nUserColumnWidths[i] = _ttvUsers.Columns[i].Width;
      }

      // In RTS mode the group columns are in another order, so the 180-pixel width goes to the
      // last column instead of the fourth.
      if (!IsUsedAsRtsBased())
      {
        _ttvGroups.Columns[0].Width = 150;
        _ttvGroups.Columns[1].Width = 120;
        _ttvGroups.Columns[2].Width = 120;
        _ttvGroups.Columns[3].Width = 180;
        _ttvGroups.Columns[4].Width = 170;
        _ttvGroups.Columns[5].Width = 80;
      }
      else
      {
        _ttvGroups.Columns[0].Width = 150;
        _ttvGroups.Columns[1].Width = 120;
        _ttvGroups.Columns[2].Width = 120;
        _ttvGroups.Columns[3].Width = 170;
        _ttvGroups.Columns[4].Width = 80;
        _ttvGroups.Columns[5].Width = 180;
      }
      _nGroupColumnWidths = new int[_ttvGroups.Columns.Count];
      for (int i = 0; i < _nGroupColumnWidths.Length; i++)
      {
        _nGroupColumnWidths[i] = _ttvGroups.Columns[i].Width;
      }
    }

    internal void AdjustUserColumns()
    {
      if(_nUserColumnWidths != null && _nUserColumnWidths.Length > 0)
      {
        for (int i = 0; i < _nUserColumnWidths.Length; i++)
        {
          // This skips stored widths for columns that the current model does not have.
          if (i < _ttvUsers.Columns.Count)
          {
            _ttvUsers.Columns[i].Width = _nUserColumnWidths[i];
          }
        }
      }
    }

    /// <summary>
    /// Event from ttv to note column change.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnUsersColumnWidthChanged(object sender, EventArgs e)
    {
      if (_bInUpdateUserColumnWidths)
      {
        return;
      }
      // Widths are only recorded while the left mouse button is down, which is when a header
      // divider is dragged. Width changes made by the view itself are not recorded.
      if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.None)
      {
        _nUserColumnWidths = new int[_ttvUsers.Columns.Count];
        for (int i = 0; i < _nUserColumnWidths.Length; i++)
        {
          _nUserColumnWidths[i] = _ttvUsers.Columns[i].Width;
        }
      }
    }

    /// <summary>
    /// Event from ttv to note edit over.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnUsersAfterEdit(object sender, TreeTableViewEditEventArgs e)
    {
      try
      {
        // Restoring the widths raises ColumnWidthChanged. The flag keeps that handler from
        // recording the restored widths as new user widths.
        _bInUpdateUserColumnWidths = true;

        if (_nUserColumnWidths != null && _nUserColumnWidths.Length > 0)
        {
          for (int i = 0; i < _nUserColumnWidths.Length; i++)
          {
            if (i < _ttvUsers.Columns.Count)
            {
              _ttvUsers.Columns[i].Width = _nUserColumnWidths[i];
            }
          }
        }
      }
      finally
      {
        _bInUpdateUserColumnWidths = false;
      }
    }

    internal void AdjustGroupColumns()
    {
      if(_nGroupColumnWidths != null && _nGroupColumnWidths.Length > 0)
      {
        for (int i = 0; i < _nGroupColumnWidths.Length; i++)
        {
          if(i < _ttvGroups.Columns.Count)
          {
            _ttvGroups.Columns[i].Width = _nGroupColumnWidths[i];
          }
        }
      }
    }

    /// <summary>
    /// Adds own mappingsgroups to list, e.g. the groupname uploaded from the object.
    /// </summary>
    private void AddMappingGroupFromObject()
    {
      if (IsUsedAsRtsBased())
      {
        IVisuGroup[] groups = GetUserMgmt(false).GetGroups().GetAll();
        LList<string> unknownGroups = AddMappingGroupFromObjectSQ(groups);

        _groupsModel.AddOwnGroups(unknownGroups);
      }
    }

    /// <summary>
    /// Adds a object group to local mapping group if not an known RTS group, a member of the VUMs mapping groups or containing by the local mapping groups.
    /// </summary>
    /// <param name="arrGrp">Groups from object, global or local groups without difference.</param>
    private LList<string> AddMappingGroupFromObjectSQ(IVisuGroup[] arrGrp)
    {
      LList<string> unknownGroups = new LList<string>();
      foreach (IVisuGroup group in arrGrp)
      {
        IVisuGroup2 group2 = group as IVisuGroup2;
        if (group2 != null)
        {
          if (!string.IsNullOrEmpty(group2.MappedGroupName))
          {
            // Names are collected once each, and empty names and names already uploaded from the
            // runtime are left out. Mappings "A", "A", "B" with _rtsGroups {"B"} give ["A"].
            if (!unknownGroups.Contains(group2.MappedGroupName))
            {
              if ((_rtsGroups != null) && (!_rtsGroups.Contains(group2.MappedGroupName)))
              {
                unknownGroups.Add(group2.MappedGroupName);
              }
            }
          }
        }
      }
      return unknownGroups;
    }

    /// <summary>
    /// Add Mapping group from runtime system.
    /// </summary>
    private void AddMappingGroupFromRTS()
    {
      if (IsUsedAsRtsBased())
      {
        _groupsModel.AddRtsGroups(_rtsGroups);
      }
    }

    /// <summary>
    /// Event from ttv to note column change.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnGroupColumnWidthChanged(object sender, EventArgs e)
    {
      if (_bInUpdateGroupColumnWidths)
      {
        return;
      }
      if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.None)
      {
        _nGroupColumnWidths = new int[_ttvGroups.Columns.Count];
        for (int i = 0; i < _nGroupColumnWidths.Length; i++)
        {
          _nGroupColumnWidths[i] = _ttvGroups.Columns[i].Width;
        }
      }
    }

    /// <summary>
    /// Event from ttv to note edit over.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnGroupsAfterEdit(object sender, TreeTableViewEditEventArgs e)
    {
      try
      {
        // The flag keeps the group width handler from recording the widths being restored here.
        _bInUpdateGroupColumnWidths = true;

        if (_nGroupColumnWidths != null && _nGroupColumnWidths.Length > 0)
        {
          for (int i = 0; i < _nGroupColumnWidths.Length; i++)
          {
            if (i < _ttvGroups.Columns.Count)
            {
              _ttvGroups.Columns[i].Width = _nGroupColumnWidths[i];
            }
          }
        }
      }
      finally
      {
        _bInUpdateGroupColumnWidths = false;
      }
    }
    #endregion column size functinalities 

    #region User managing methods
    /// <summary>
    /// Gets the usermanagement object.
    /// </summary>
    /// <param name="bToModify">Modify or read the object.</param>
    /// <returns>Simple user managemant object if there are any to reload.</returns>
    internal IVisuUserManagement GetUserMgmt(bool bToModify)
    {
      IMetaObject metaObject = bToModify
        ? _parentEditor.GetObjectToModify()
        : _parentEditor.GetObjectToRead();
      if (metaObject != null)
      {
        IVisualManagerObject5 vmo = metaObject.Object as IVisualManagerObject5;
        // Unlike GetVisualManagerObject5, a wrong object type throws here instead of returning
        // null. A missing meta object still returns null.
        if (vmo == null)
          throw new ArgumentException("Wrong object type in VisualManagerEditorVisuUserManagementPage");

        return vmo.VisuUserMgmt;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Gets the complete usermanagement object.
    /// </summary>
    /// <param name="bToModify">Modify or read the object.</param>
    /// <returns>Visual manager object 5 if there for complete updating.</returns>
    internal IVisualManagerObject5 GetVisualManagerObject5(bool bToModify)
    {

      IMetaObject metaObject = bToModify
        ? _parentEditor.GetObjectToModify()
        : _parentEditor.GetObjectToRead();
      if (metaObject != null)
      {
        return metaObject.Object as IVisualManagerObject5;
      }
      return null;
    }

    /// <summary>
    /// Gets the usermanagement object.
    /// </summary>
    /// <param name="bToModify">Modify or read the object.</param>
    /// <returns>Simple user managemant object if there are any to reload.</returns>
    internal IVisualManagerObject6 GetVisualManagerObject6(bool bToModify)
    {
      IMetaObject metaObject = bToModify
        ? _parentEditor.GetObjectToModify()
        : _parentEditor.GetObjectToRead();
      if (metaObject != null)
      {
        return metaObject.Object as IVisualManagerObject6;
      }
      return null;
    }

    /// <summary>
    /// Gets the usermanagements groups.
    /// </summary>
    /// <param name="bToModify">Modify or read the object.</param>
    /// <returns>If given the usermanagement group object.</returns>
    internal IVisuGroupList GetGroupList(bool bToModify)
    {
      IVisuUserManagement iUserMgmt = GetUserMgmt(bToModify);
      if (iUserMgmt != null)
      {
        return iUserMgmt.GetGroups();
      }
      return null;
    }

    /// <summary>
    /// Sets the bool flag in usermanagenets which detects if this is uses as RTS based user management.
    /// </summary>
    /// <param name="enable">True switch to RTS based mode, false to legacy mode.</param>
    public void SetUseAsRtsBased(bool enable)
    {
      IVisuUserManagement4 iUserMgmt = GetUserMgmt(true) as IVisuUserManagement4;
      if (iUserMgmt != null)
      {
        iUserMgmt.RtsBased = enable;
      }
    }

    /// <summary>
    /// Check the bool flag in usermanagenets which detects if this is uses as RTS based user management.
    /// </summary>
    /// <returns>True if the visu is handled as RTS based user managalemt, false if it's legacy.</returns>
    public bool IsUsedAsRtsBased()
    {
      IVisuUserManagement4 iUserMgmt = GetUserMgmt(false) as IVisuUserManagement4;
      // This is false when there is no user management or when it does not support
      // IVisuUserManagement4.
      return iUserMgmt != null && iUserMgmt.RtsBased;
    }
    #endregion User managing methods

    #region usermodel handling
    /// <summary>
    /// Attached the user model operations to an events of changed matching methods.
    /// </summary>
    private void AttachToUsersModel()
    {
      _usersModel.OnAdded += new UserEventHandler(OnUserAdded);
      _usersModel.OnChanged += new UserEventHandler(OnUserChanged);
      _usersModel.OnRemoved += new UserEventHandler(OnUserRemoved);
      _usersModel.OnEditEmptyRow += new UserEventHandler(OnEditUserChanged);
    }

    /// <summary>
    /// Attached the user model operations to an events of changed matching methods.
    /// </summary>
    private void AttachToGroupsModel()
    {
      _groupsModel.OnAdded += new GroupEventHandler(OnGroupAdded);
      _groupsModel.OnChanged += new GroupEventHandler(OnGroupChanged);
      _groupsModel.OnRemoved += new GroupEventHandler(OnGroupRemoved);
      _groupsModel.OnEditEmptyRow += new GroupEventHandler(OnEditGroupChanged);
    }

    /// <summary>
    /// Detached the user model operations to an events of changed matching methods.
    /// </summary>
    private void DetachFromUsersModel()
    {
      _usersModel.OnAdded -= new UserEventHandler(OnUserAdded);
      _usersModel.OnChanged -= new UserEventHandler(OnUserChanged);
      _usersModel.OnRemoved -= new UserEventHandler(OnUserRemoved);
      _usersModel.OnEditEmptyRow -= new UserEventHandler(OnEditUserChanged);
    }

    /// <summary>
    /// Detached the user model operations to an events of changed matching methods.
    /// </summary>
    private void DetachFromGroupsModel()
    {
      _groupsModel.OnAdded -= new GroupEventHandler(OnGroupAdded);
      _groupsModel.OnChanged -= new GroupEventHandler(OnGroupChanged);
      _groupsModel.OnRemoved -= new GroupEventHandler(OnGroupRemoved);
      _groupsModel.OnEditEmptyRow -= new GroupEventHandler(OnEditGroupChanged);
    }

    /// <summary>
    /// Delegate for smart reload.
    /// </summary>
    private delegate void VoidDelegate();

    /// <summary>
    /// Smart reload.
    /// </summary>
    private void SmartReload()
    {
      // reload current user
      Reload();
    }

    /// <summary>
    /// Event for new user created.
    /// </summary>
    /// <param name="node">The node being added.</param>
    /// <param name="newUser">The new user.</param>
    public void OnUserAdded(VisuUserNode node, IVisuUser newUser)
    {
      // The name and password are copied onto the node before the undo action is created, so the
      // action records the entered values.
      node.User.Name = newUser.Name;
      node.User.Password = newUser.Password;
      IVisuUserList iUserList = GetUserList(true);
      if (iUserList != null)
      {

        PerformUndoActionForUser(new AddUserInputUndoAction(this, node));
      }
      else
      {
        // Without a writable user list the edit is dropped by reloading. Reload replaces the model
        // that raised this event, so it is handed to InvokeInPrimaryThread instead of being called
        // here.
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }

    /// <summary>
    /// Event for a user changed.
    /// </summary>
    /// <param name="node">The node being changed.</param>
    /// <param name="newUser">The new user.</param>
    public void OnUserChanged(VisuUserNode node, IVisuUser changedUser)
    {
      IVisuUserList iUserList = GetUserList(true);
      if (iUserList != null)
      {
        PerformUndoActionForUser(new ChangeUserInputUndoAction(this, node, changedUser));
      }
      else
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }

    /// <summary>
    /// Event for a user changed.
    /// </summary>
    /// <param name="node">The node being changed.</param>
    /// <param name="newUser">The new user.</param>
    public void OnEditUserChanged(VisuUserNode node, IVisuUser changedUser)
    {
      IVisuUserList iUserList = GetUserList(true);
      if (iUserList == null)
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }

    /// <summary>
    /// Event for a user removed.
    /// </summary>
    /// <param name="node">The node being changed.</param>
    /// <param name="newUser">The new user.</param>
    public void OnUserRemoved(VisuUserNode node, IVisuUser changedGroup)
    {
      IVisuUserList iUserList = GetUserList(true);
      if (iUserList != null)
      {
        PerformUndoActionForUser(new RemoveUserInputUndoAction(this, new UserNodeGuidAndIndex[] { new UserNodeGuidAndIndex(node) }));
      }
      else
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }

    /// <summary>
    /// Adds a User to its asigned group.
    /// </summary>
    /// <param name="user">The user to add.</param>
    public void AddUserToGroup(IVisuUser user)
    {
      IVisuUserManagement userMgmt = GetUserMgmt(true);
      if (user != null)
      {
        IVisuGroup group = userMgmt.GetGroups()[user.Group];
        if (group != null)
        {
          // The "None" group never gets members.
          if (group.Name != "None")
          {
            group.AddMember(user);
          }
        }
      }
    }

    /// <summary>
    /// Reload group assignment for a user.
    /// </summary>
    /// <param name="user">The user to refresh.</param>
    public void UpdateGroupsFromUser(IVisuUser user, IEnumerable<string> groups)
    {
      IVisuUserManagement userMgmt = GetUserMgmt(true);
      if (user != null)
      {
        IVisuGroupList objectGroups = userMgmt.GetGroups();
        foreach (IVisuGroup visuGroup in objectGroups)
        {
          // The user is first removed from every group, so the list given becomes the complete
          // membership. A null list leaves the user in no group. Unknown names and "None" are
          // skipped.
          visuGroup.RemoveMember(user.Id);
        }
        if (groups != null)
        {
          foreach (string newGroup in groups)
          {
            IVisuGroup group = objectGroups[newGroup];
            if (group != null)
            {
              if (group.Name != "None")
              {
                group.AddMember(user);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Reload the complete treetableview for groups.
    /// </summary>
    public void RefreshGroupTable()
    {
      IVisuUserManagement iUserMgmt = GetUserMgmt(false);
      if (iUserMgmt != null)
      {
        _ttvGroups.BeginUpdate();

        _groupsModel = new VisuGroupsModel(this);
        _groupsModel.Initialize(iUserMgmt);

        AttachToGroupsModel();

        _ttvGroups.Model = _groupsModel;

        AdjustGroupColumns();
        AddMappingGroupFromRTS();
        AddMappingGroupFromObject();
        _ttvGroups.EndUpdate();
      }
    }

    /// <summary>
    /// Reload the complete group list to read the user.
    /// </summary>
    public void UpdateUserlistsInGroups()
    {
      IVisuUserManagement iUserMgmt = GetUserMgmt(true);
      // Memberships are rebuilt only from each user's Group value.
      foreach(IVisuGroup group in iUserMgmt.GetGroups().GetAll())
      {
        if(group.HasUserMembers())
        {
          group.DeleteAllUserMember();
        }
      }
      foreach(IVisuUser user in iUserMgmt.GetUser().GetAll())
      {
        AddUserToGroup(user);
      }
    }
    #endregion

    #region groupmodelhandling
    /// <summary>
    /// Event for a group created.
    /// </summary>
    /// <param name="node">The node being added.</param>
    /// <param name="newUser">The new user.</param>
    public void OnGroupAdded(VisuGroupNode node, IVisuGroup group)
    {
      node.Group.Name = group.Name;
      IVisuGroupList iGroupList = GetGroups(true);
      if (iGroupList != null)
      {
        PerformUndoActionForGroups(new AddGroupInputUndoAction(this, node));
      }
      else
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }

    /// <summary>
    /// Event for a group changed.
    /// </summary>
    /// <param name="node">The node being changed.</param>
    /// <param name="newUser">The new user.</param>
    public void OnGroupChanged(VisuGroupNode node, IVisuGroup changedGroup)
    {
      IVisuGroupList iGroupList = GetGroups(true);
      if (iGroupList != null)
      {
        PerformUndoActionForGroups(new ChangeGroupInputUndoAction(this, node, changedGroup));
      }
      else
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }


    /// <summary>
    /// Event for a group changed.
    /// </summary>
    /// <param name="node">The node being changed.</param>
    /// <param name="newUser">The new user.</param>
    public void OnEditGroupChanged(VisuGroupNode node, IVisuGroup changedGroup)
    {
      IVisuGroupList iGroupList = GetGroups(true);
      if (iGroupList == null)
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }

    /// <summary>
    /// Event for a group changed.
    /// </summary>
    /// <param name="node">The node being changed.</param>
    /// <param name="newUser">The new user.</param>
    public void OnGroupRemoved(VisuGroupNode node, IVisuGroup changedGroup)
    {
      IVisuGroupList iGroupList = GetGroups(true);
      if (iGroupList != null)
      {
        PerformUndoActionForGroups(new RemoveGroupInputUndoAction(this, new GroupNodeGuidAndIndex[] { new GroupNodeGuidAndIndex(node) }));
      }
      else
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
      }
    }

    /// <summary>
    /// Reload the complete treetableview for users.
    /// </summary>
    public void RefreshUserTable()
    {
      if (IsUsedAsRtsBased())
        return;
      if (!_tcVisuUserManagement.TabPages.Contains(_tabUsers))
      {
        // Index 1 puts the users tab between the groups and settings tabs, the order the designer
        // uses.
        _tcVisuUserManagement.TabPages.Insert(1, _tabUsers);
      }
      IVisuUserManagement iUserMgmt = GetUserMgmt(false);
      if (iUserMgmt != null)
      {
        _ttvUsers.BeginUpdate();
        _usersModel = new VisuUsersModel(iUserMgmt, this);
        _usersModel.Initialize(iUserMgmt);

        AttachToUsersModel();
        _ttvUsers.Model = _usersModel;

        AdjustUserColumns();
        _ttvUsers.EndUpdate();
      }
    }

    public void RemoveUserTable()
    {
      _tcVisuUserManagement.TabPages.Remove(_tabUsers);
    }
    #endregion

    #region group managing methods
    /// <summary>
    /// Gets the usermanagement groups.
    /// </summary>
    /// <param name="bToModify">Modify or read the object.</param>
    /// <returns>Simple user managemant group object if there is one.</returns>
    internal IVisuGroupList GetGroups(bool bToModify)
    {
      IVisuUserManagement iUserMgmt = GetUserMgmt(bToModify);
      if (iUserMgmt != null)
      {
        return iUserMgmt.GetGroups();
      }
      return null;
    }

    /// <summary>
    /// Performs action for groups.
    /// </summary>
    /// <param name="action">The action to perform.</param>
    /// <returns>The return value.</returns>
    private object PerformUndoActionForGroups(AbstractUndoAction action)
    {
      // The action is applied before it is recorded. If Redo throws, nothing is added to the undo
      // history.
      object ret = action.Redo();
      _undoMgrGroups.AddAction(action);
      return ret;
    }

    /// <summary>
    /// Removes group node from view.
    /// </summary>
    /// <param name="groupId">Index of group to remove.</param>
    internal void RemoveGroupNodeFromView(int groupId)
    {
      _groupsModel.RemoveGroupFromView(groupId);
    }

    /// <summary>
    /// Removes group node from object.
    /// </summary>
    /// <param name="groupId">Index of group to remove.</param>
    internal void RemoveGroupNodeFromObject(int groupId)
    {
      IVisuUserManagement iUserMgmt = GetUserMgmt(true);
      _groupsModel.RemoveGroupFromObject(groupId, iUserMgmt);
    }

    /// <summary>
    /// Adds a group node to view.
    /// </summary>
    /// <param name="user">Group to change.</param>
    internal void AddGroupNodeToView(IVisuGroup group, int Index)
    {
      _groupsModel.AddGroupToView(group, Index);
    }

    /// <summary>
    /// Adds a group node to object.
    /// </summary>
    /// <param name="user">Group to change.</param>
    /// <param name="Index">Index where to add.</param>
    internal void AddGroupNodeToObject(IVisuGroup group, int Index)
    {
      _groupsModel.AddGroupToOject(group, Index);
    }

    ///<summary>
    /// Adds a new entry (group name) to the existing global text list. 
    ///</summary>
    /// <param name="name">The name of the new group.</param>
    /// <returns>Name which was entered.</returns>
    internal string AddGroupNameToGlobalTextList(string name)
    {
      return GetUserMgmt(true).GetGroups().AddGroupNameToGlobalTextList(_parentEditor.ObjectGuid, name);
    }

    /// <summary>
    /// Is called to check if there already exists a textlist for the current visumanagermanager object.
    /// </summary>
    internal void CheckTextlistExists()
    {
      Utilities.CheckTextlistExists(_parentEditor.ObjectGuid);
    }

    /// <summary>
    /// Refreshes the a group.
    /// </summary>
    /// <param name="group">Group to refresh.</param>
    internal void RefreshGroup(IVisuGroup group)
    {
      VisuGroupNode node = _groupsModel.GetNode(group.Id);
      _groupsModel.ChangeGroupInView(node, group);
    }

    /// <summary>
    /// Moves the a group.
    /// </summary>
    /// <param name="iOldIndex">Old index of group.</param>
    /// <param name="iNewIndex">New index of group.</param>
    internal void MoveGroupInObject(int iOldIndex, int iNewIndex)
    {
      _groupsModel.MoveGroupInObject(iOldIndex, iNewIndex);
    }

    /// <summary>
    /// Moves the a group.
    /// </summary>
    /// <param name="iOldIndex">Old index of group.</param>
    /// <param name="iNewIndex">New index of group.</param>
    internal void MoveGroupNodeinView(int iOldIndex, int iNewIndex)
    {
      TreeTableViewNode node = _ttvGroups.Nodes[iOldIndex];
      // The move would lose the selection, so the selection state moves with the node from the old
      // index to the new one.
      bool bWasSelected = node.Selected;
      node.Selected = false;
      _groupsModel.MoveGroupNodeinView(iOldIndex, iNewIndex);
      _ttvGroups.Nodes[iNewIndex].Selected = bWasSelected;
    }
    #endregion

    #region Group changing methods
    /// <summary>
    /// Undoes the last change on groups.
    /// </summary>
    private void UndoGroups()
    {
      string text = _undoMgrGroups.NextUndoAction;
      // These names are compared with the next undo description. Such actions replace the whole
      // user management, so both views are suspended and the visibility of the controls is
      // evaluated again. A new whole-management action needs its name in this list and in
      // RedoGroups.
      if (text.Equals("DeleteUserMgmt") || text.Equals("CreateEmptyUserMgmt") || text.Equals("CreateDefaultUserMgmt")
        || text.Equals("ImportUserMgmt") || text.Equals("CreateDefaultUserMgmtRts") || text.Equals("CreateEmptyUserMgmtRts")
        || text.Equals("CreateTransformedLegacyToRts") || text.Equals("CreateTransformedRtsToLegacy"))
      {
        try
        {
          _ttvGroups.BeginUpdate();
          _ttvUsers.BeginUpdate();
          _undoMgrGroups.Undo();
          HandleVisibilityOfControls();
        }
        finally
        {
          _ttvGroups.EndUpdate();
          _ttvUsers.EndUpdate();
        }
      }
      else if (GetGroups(true) != null)
      {
        try
        {
          _ttvGroups.BeginUpdate();
          _undoMgrGroups.Undo();
        }
        finally
        {
          _ttvGroups.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Redoes the group changes.
    /// </summary>
    private void RedoGroups()
    {
      string text = _undoMgrGroups.NextRedoAction;
      if (text.Equals("DeleteUserMgmt") || text.Equals("CreateEmptyUserMgmt") || text.Equals("CreateDefaultUserMgmt")
        || text.Equals("ImportUserMgmt") || text.Equals("CreateDefaultUserMgmtRts") || text.Equals("CreateEmptyUserMgmtRts")
        || text.Equals("CreateTransformedLegacyToRts") || text.Equals("CreateTransformedRtsToLegacy"))
      {
        try
        {
          _ttvGroups.BeginUpdate();
          _ttvUsers.BeginUpdate();
          _undoMgrGroups.Redo();
          HandleVisibilityOfControls();
        }
        finally
        {
          _ttvGroups.EndUpdate();
          _ttvUsers.EndUpdate();
        }
      }
      else if (GetGroups(true) != null)
      {
        try
        {
          _ttvGroups.BeginUpdate();
          _undoMgrGroups.Redo();
        }
        finally
        {
          _ttvGroups.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Move the selected group one up or down
    /// </summary>
    /// <param name="iOffset">-1 if moved up, 1 if moved down</param>
    private void ExecuteMoveGroup(int iOffset)
    {
      if (GetUserMgmt(true) == null)
        return;

      try
      {
        Cursor = Cursors.WaitCursor;
        _ttvGroups.BeginUpdate();

        List<VisuGroupNode> nodesToMove = new List<VisuGroupNode>();

        // get affected nodes
        foreach (TreeTableViewNode node in _ttvGroups.SelectedNodes)
        {
          // Child nodes and the empty edit row are deselected and left out, so only root groups
          // move.
          if (IsNonEmptyGroupNode(node)) // don't allow a move out of empty edit row
            nodesToMove.Add((VisuGroupNode)_ttvGroups.GetModelNode(node));
        }
        string text;
        if (iOffset < 0)
        {
          text = "MoveUp";
        }
        else
        {
          text = "MoveDown";
          // Moving down handles the nodes in reverse order. With rows 2 and 3 selected, row 3
          // moves to 4 before row 2 moves to 3, instead of row 2 swapping with the selected row 3.
          nodesToMove.Reverse();
        }

        //Start an undo call and start move the group nodes
        _undoMgrGroups.BeginCompoundAction(text);
        foreach (VisuGroupNode node in nodesToMove)
        {
          PerformUndoActionForGroups(new MoveGroupNodeUndoAction(this, node, iOffset));
        }
      }
      finally
      {
        _undoMgrGroups.EndCompoundAction();
        _ttvGroups.EndUpdate();
        Cursor = Cursors.Default;
      }
    }

    // We need more than one methos to delete groups,
    // because there are two ways to delete groups:
    // a) Using the keyboard:    execute
    // or
    // b) Using the GUI buttons: DeleteSelectedGroups
    /// <summary>
    /// Removes the selected group.
    /// </summary>
    private void DeleteGroups()
    {
      if (GetUserMgmt(true) == null)
        return;

      GroupNodeGuidAndIndex[] groupsToDelete = SelectedGroupsToDelete;
      if (groupsToDelete.Length == 0)
      {
        return;
      }

      try
      {
        _ttvGroups.BeginUpdate();

        PerformUndoActionForGroups(new RemoveGroupInputUndoAction(this, groupsToDelete));
      }
      finally
      {
        _ttvGroups.EndUpdate();
      }
    }

    /// <summary>
    /// Returns the selected groups
    /// </summary>
    private GroupNodeGuidAndIndex[] SelectedGroupsToDelete
    {
      get
      {
        TreeTableViewNode[] aNodes = new TreeTableViewNode[_ttvGroups.SelectedNodes.Count];
        _ttvGroups.SelectedNodes.CopyTo(aNodes, 0);
        List<GroupNodeGuidAndIndex> groupsToDel = new List<GroupNodeGuidAndIndex>();
        foreach (TreeTableViewNode node in aNodes)
        {
          // handle root nodes only
          if (node.Parent == null)
          {
            VisuGroupNode iNode = (VisuGroupNode)_ttvGroups.GetModelNode(node);
            // Only root groups are deleted, and never the empty edit row or the "None" group.
            if (!iNode.Group.IsEmpty && !iNode.Group.Name.Equals("None"))
            {
              groupsToDel.Add(new GroupNodeGuidAndIndex(iNode));
            }
          }
        }

        return groupsToDel.ToArray();
      }
    }

    /// <summary>
    /// Check if the selected node is a group node and not the edit row of the TTV
    /// </summary>
    /// <param name="node">The node which should be checked</param>
    /// <returns>True if the node is not the edit node, false if it is</returns>
    private bool IsNonEmptyGroupNode(TreeTableViewNode node)
    {
      Debug.Assert(node != null);
      if (node.Parent != null)
      {
        node.Selected = false;
        return false;
      }
      VisuGroupNode vmNode = (VisuGroupNode)_ttvGroups.GetModelNode(node);
      if (vmNode.Group.IsEmpty)
      {
        node.Selected = false;
      }

      return vmNode.Group.IsEmpty == false;
    }

    /// <summary>
    /// Are all nodes of the TTV selected?
    /// </summary>
    /// <returns>True if not all nodes are selected</returns>
    private bool NotAllGroupNodesAreSelected()
    {
      // The last node is the empty edit row. With 4 groups plus the edit row, up to 4 selected
      // nodes count as not all.
      if (_ttvGroups.SelectedNodes.Count <= _ttvGroups.Nodes.Count - 1)
        // the -1 allows the user to select all entries but not the empty row
        return true;
      return false;
    }

    /// <summary>
    /// Check if the first node is selected
    /// </summary>
    /// <returns>Returns false if the first node is selected</returns>
    private bool FirstGroupIsNotSelected()
    {
      foreach (TreeTableViewNode node in _ttvGroups.SelectedNodes)
        if (node.Parent == null && node.Index == 0)
          return false;
      return true;
    }

    /// <summary>
    /// Check if the last node is selected
    /// </summary>
    /// <returns>Returns false if the last node is selected</returns>
    private bool LastGroupIsNotSelected()
    {
      // The edit row is the last node, so Count - 2 is the last real row. With 5 nodes, selecting
      // index 3 disables moving down.
      foreach (TreeTableViewNode node in _ttvGroups.SelectedNodes)
        if (node.Index >= _ttvGroups.Nodes.Count - 2)
          return false;
      return true;
    }

    /// <summary>
    /// Is TTV edit row selected?
    /// </summary>
    /// <returns>True, if edit row is selected</returns>
    private bool IsOnlyGroupEditRowSelected()
    {
      if (_ttvGroups.SelectedNodes.Count == 1)
      {
        if (_ttvGroups.SelectedNodes[0].Index == _ttvGroups.Nodes.Count - 1) //the edit row
          return true;
      }
      return false;
    }

    /// <summary>
    /// Updates the state of button groupup and groupdown.
    /// </summary>
    private void UpdateGroupButtonState()
    {
      if (_ttvGroups.SelectedNodes.Count > 0)
      {
        bool bMoreThanOneGroupButNotIncludingTheEditRow = NotAllGroupNodesAreSelected();
        bool bGroupMoveAllowed = !IsOnlyGroupEditRowSelected();
        _buttonGroupUp.Enabled = (bMoreThanOneGroupButNotIncludingTheEditRow && FirstGroupIsNotSelected()) && bGroupMoveAllowed;
        _buttonGroupDown.Enabled = (bMoreThanOneGroupButNotIncludingTheEditRow && LastGroupIsNotSelected()) && bGroupMoveAllowed;
      }
      else
      {
        _buttonGroupUp.Enabled = false;
        _buttonGroupDown.Enabled = false;
      }
    }

    /// <summary>
    /// Action to perform when deleted whole 
    /// </summary>
    /// <param name="action">The action to perform.</param>
    /// <returns>Undo action.</returns>
    private object PerformUndoWholeUserMgmt(AbstractVisuUserMgmtAction action)
    {
      object ret = action.Redo();
      _undoMgrGroups.AddAction(action);
      return ret;
    }

    /// <summary>
    /// Performs the group import undo action.
    /// </summary>
    /// <param name="action">The undo action.</param>
    /// <returns>Undo import.</returns>
    public object PerformUndoImportUserMgmt(UndoImportVisuUserMgmtAction action)
    {
      object ret = action.Redo();
      _undoMgrGroups.AddAction(action);
      return ret;
    }
    #endregion

    #region User changing methods
    /// <summary>
    /// Gets the usermanagements user.
    /// </summary>
    /// <param name="bToModify">Modify or read the object.</param>
    /// <returns>Simple user managemant user object if there is one.</returns>
    internal IVisuUserList GetUserList(bool bToModify)
    {
      IVisuUserManagement iUserMgmt = GetUserMgmt(bToModify);
      if (iUserMgmt != null)
      {
        return iUserMgmt.GetUser();
      }
      return null;
    }

    /// <summary>
    /// Performs the given undo action for users.
    /// </summary>
    /// <param name="action">The action to perform.</param>
    /// <returns>The return value.</returns>
    private object PerformUndoActionForUser(AbstractUndoAction action)
    {
      object ret = action.Redo();
      _undoMgrUser.AddAction(action);
      return ret;
    }

    /// <summary>
    /// Adds a user node to view.
    /// </summary>
    /// <param name="user">The user to add.</param>
    /// <param name="Index">Index where to add.</param>
    internal void AddUserNodeToView(IVisuUser user, int Index)
    {
      _usersModel.AddUserToView(user, Index);
    }

    /// <summary>
    /// Adds a user node to object.
    /// </summary>
    /// <param name="user">The user to add.</param>
    /// <param name="Index">Index where to add.</param>
    internal void AddUserNodeToObject(IVisuUser user, int index)
    {
      _usersModel.AddUserToOject(user, index);
    }

    /// <summary>
    /// Removes user node from view.
    /// </summary>
    /// <param name="userId">Index of user to remove.</param>
    internal void RemoveUserNodeFromView(int userId)
    {
      _usersModel.RemoveUserFromView(userId);
    }

    /// <summary>
    /// Removes user node from object.
    /// </summary>
    /// <param name="userId">Index of user to remove.</param>
    internal void RemoveUserNodeFromObject(int userId)
    {
      _usersModel.RemoveUserFromObject(userId);
    }

    /// <summary>
    /// Refreshes a user.
    /// </summary>
    /// <param name="user">User to refresh.</param>
    internal void RefreshUser(IVisuUser user)
    {
      VisuUserNode node = _usersModel.GetNode(user.Id);
      _usersModel.ChangeUserInView(node, user);
    }

    /// <summary>
    /// Change group name in user.
    /// </summary>
    /// <param name="oldName">Old name of the group.</param>
    /// <param name="newName">New name of the group.</param>
    internal void ChangeGroupNameInUser(string oldName, string newName)
    {
      _usersModel.UpdateGroupInUsers(oldName, newName);
    }

    /// <summary>
    /// Moves the a user.
    /// </summary>
    /// <param name="iOldIndex">Old index of group.</param>
    /// <param name="iNewIndex">New index of group.</param>
    internal void MoveUserInObject(int iOldIndex, int iNewIndex)
    {
      _usersModel.MoveUserInObject(iOldIndex, iNewIndex);
    }

    /// <summary>
    /// Moves the a user.
    /// </summary>
    /// <param name="iOldIndex">Old index of group.</param>
    /// <param name="iNewIndex">New index of group.</param>
    internal void MoveUserNodeinView(int iOldIndex, int iNewIndex)
    {
      TreeTableViewNode node = _ttvUsers.Nodes[iOldIndex];
      bool bWasSelected = node.Selected;
      node.Selected = false;
      _usersModel.MoveUserNodeinView(iOldIndex, iNewIndex);
      _ttvUsers.Nodes[iNewIndex].Selected = bWasSelected;
    }

    /// <summary>
    /// Undoes the last change on users.
    /// </summary>
    private void UndoUser()
    {
      IVisuUserList iUserList = GetUserList(true);
      if (iUserList != null)
      {
        try
        {
          _ttvUsers.BeginUpdate();
          _undoMgrUser.Undo();
        }
        finally
        {
          _ttvUsers.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Redoes the group changes.
    /// </summary>
    private void RedoUser()
    {
      IVisuUserList iUserList = GetUserList(true);
      if (iUserList != null)
      {
        try
        {
          _ttvUsers.BeginUpdate();
          _undoMgrUser.Redo();
        }
        finally
        {
          _ttvUsers.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Move the selected group one up or down
    /// </summary>
    /// <param name="iOffset">-1 if moved up, 1 if moved down</param>
    private void ExecuteMoveUser(int iOffset)
    {
      if (GetUserMgmt(true) == null)
        return;

      try
      {
        Cursor = Cursors.WaitCursor;
        _ttvUsers.BeginUpdate();

        List<VisuUserNode> nodesToMove = new List<VisuUserNode>();

        // get affected nodes
        foreach (TreeTableViewNode node in _ttvUsers.SelectedNodes)
        {
          // The empty edit row is deselected and skipped, so it never moves.
          if (IsNonEmptyUserNode(node)) // don't allow a move out of empty edit row
            nodesToMove.Add((VisuUserNode)_ttvUsers.GetModelNode(node));
        }
        string text;
        if (iOffset < 0)
        {
          text = "MoveUp";
        }
        else
        {
          text = "MoveDown";
          // The reverse order keeps adjacent selected users from swapping with each other when
          // moving down.
          nodesToMove.Reverse();
        }

        //Start an undo call and start move the user nodes
        _undoMgrUser.BeginCompoundAction(text);
        foreach (VisuUserNode node in nodesToMove)
        {
          PerformUndoActionForUser(new MoveUserNodeUndoAction(this, node, iOffset));
        }
      }
      finally
      {
        _undoMgrUser.EndCompoundAction();
        _ttvUsers.EndUpdate();
        Cursor = Cursors.Default;
      }
    }

    // We need more than one methos to delete groups,
    // because there are two ways to delete groups:
    // a) Using the keyboard:    execute
    // or
    // b) Using the GUI buttons: DeleteSelectedGroups
    /// <summary>
    /// Removes the selected group.
    /// </summary>
    private void DeleteUser()
    {
      if (GetUserMgmt(true) == null)
        return;

      UserNodeGuidAndIndex[] usersToDelete = SelectedUser;
      if (usersToDelete.Length == 0)
      {
        return;
      }

      try
      {
        _ttvUsers.BeginUpdate();

        PerformUndoActionForUser(new RemoveUserInputUndoAction(this, usersToDelete));
      }
      finally
      {
        _ttvUsers.EndUpdate();
      }
    }

    /// <summary>
    /// Returns the selected groups
    /// </summary>
    private UserNodeGuidAndIndex[] SelectedUser
    {
      get
      {
        TreeTableViewNode[] aNodes = new TreeTableViewNode[_ttvUsers.SelectedNodes.Count];
        _ttvUsers.SelectedNodes.CopyTo(aNodes, 0);
        List<UserNodeGuidAndIndex> usersToDel = new List<UserNodeGuidAndIndex>();
        foreach (TreeTableViewNode node in aNodes)
        {
          VisuUserNode iNode = (VisuUserNode)_ttvUsers.GetModelNode(node);
          // The empty edit row is never deleted.
          if (!iNode.User.IsEmpty)
          {
            usersToDel.Add(new UserNodeGuidAndIndex(iNode));
          }
        }

        return usersToDel.ToArray();
      }
    }

    /// <summary>
    /// Returns a list of the selected user.
    /// </summary>
    /// <returns>The list of selected users.</returns>
    public List<VisuUserNode> SelectedUserNodes()
    {
      List<VisuUserNode> users = new List<VisuUserNode>();
      foreach (TreeTableViewNode node in _ttvUsers.SelectedNodes)
      {
        users.Add((VisuUserNode)_ttvUsers.GetModelNode(node));
      }
      return users;
    }

    /// <summary>
    /// Returns a list of the selected users.
    /// </summary>
    /// <returns>The list of selected users.</returns>
    public List<TreeTableViewNode> SelectedUserTreeTableNodes()
    {
      List<TreeTableViewNode> users = new List<TreeTableViewNode>();
      foreach (TreeTableViewNode node in _ttvUsers.SelectedNodes)
      {
        users.Add(node);
      }
      return users;
    }

    /// <summary>
    /// Check if the selected node is a user node and not the edit row of the TTV
    /// </summary>
    /// <param name="node">The node which should be checked</param>
    /// <returns>True if the node is not the edit node, false if it is</returns>
    private bool IsNonEmptyUserNode(TreeTableViewNode node)
    {
      Debug.Assert(node != null);
      VisuUserNode vmNode = (VisuUserNode)_ttvUsers.GetModelNode(node);
      if (vmNode.User.IsEmpty)
      {
        node.Selected = false;
      }

      return vmNode.User.IsEmpty == false;
    }

    /// <summary>
    /// Are all nodes of the TTV selected?
    /// </summary>
    /// <returns>True if not all nodes are selected</returns>
    private bool NotAllUserNodesAreSelected()
    {
      if (_ttvUsers.SelectedNodes.Count <= _ttvUsers.Nodes.Count - 1)
        // the -1 allows the user to select all entries but not the empty row
        return true;
      return false;
    }

    /// <summary>
    /// Check if the first node is selected
    /// </summary>
    /// <returns>Returns false if the first node is selected</returns>
    private bool FirstUserIsNotSelected()
    {
      foreach (TreeTableViewNode node in _ttvUsers.SelectedNodes)
        if (node.Index == 0)
          return false;
      return true;
    }

    /// <summary>
    /// Check if the last node is selected
    /// </summary>
    /// <returns>Returns false if the last node is selected</returns>
    private bool LastUserIsNotSelected()
    {
      foreach (TreeTableViewNode node in _ttvUsers.SelectedNodes)
        if (node.Index >= _ttvUsers.Nodes.Count - 2)
          return false;
      return true;
    }

    /// <summary>
    /// Is TTV edit row selected?
    /// </summary>
    /// <returns>True, if edit row is selected</returns>
    private bool IsOnlyUserEditRowSelected()
    {
      if (_ttvUsers.SelectedNodes.Count == 1)
      {
        if (_ttvUsers.SelectedNodes[0].Index == _ttvUsers.Nodes.Count - 1) //the edit row
          return true;
      }
      return false;
    }

    /// <summary>
    /// Updates the state of button userup and userdown.
    /// </summary>
    private void UpdateUserButtonState()
    {
      if (_ttvUsers.SelectedNodes.Count > 0)
      {
        bool bMoreThanOneUserButNotIncludingTheEditRow = NotAllUserNodesAreSelected();
        bool bUserMoveAllowed = !IsOnlyUserEditRowSelected();
        _buttonUserUp.Enabled = (bMoreThanOneUserButNotIncludingTheEditRow && FirstUserIsNotSelected()) && bUserMoveAllowed;
        _buttonUserDown.Enabled = (bMoreThanOneUserButNotIncludingTheEditRow && LastUserIsNotSelected()) && bUserMoveAllowed;
      }
      else
      {
        _buttonUserUp.Enabled = false;
        _buttonUserDown.Enabled = false;
      }
    }
    #endregion

    /// <summary>
    /// Sets the focus on the new group.
    /// </summary>
    public void SetFocusOnNewGroup()
    {
      _buttonGroupUp.Enabled = true;
    }

    /// <summary>
    /// Sets the focus on the new user.
    /// </summary>
    public void SetFocusOnNewUser()
    {
      _buttonUserUp.Enabled = true;
    }

    /// <summary>
    /// Event from ttv to note selection changed.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnttvGroupsSelectionChanged(object sender, EventArgs e)
    {
      UpdateGroupButtonState();
    }

    /// <summary>
    /// Event from ttv to note selection changed.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void OnttvUsersSelectionChanged(object sender, EventArgs e)
    {
      UpdateUserButtonState();
    }

    /// <summary>
    /// Event for header pushed.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event to handle.</param>
    private void OnttvUsers_ColumnClick(object sender, ColumnClickEventArgs e)
    {
      // Only the login name and full name columns can be sorted.
      if (e.Column == VisuUserNode.COLIDX_LOGIN_NAME || e.Column == VisuUserNode.COLIDX_FULL_NAME)
      {
        _usersModel.Sort(e.Column);
      }
    }

    #region Control methods
    private void _buttonUserUp_Click(object sender, EventArgs e)
    {
      try
      {
        if (_ttvUsers.SelectedNodes.Count > 0)
        {
          ExecuteMoveUser(-1);
        }
      }
      catch (Exception exp)
      {
        APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_UserUp_Error");
      }
    }

    private void _buttonUserDown_Click(object sender, EventArgs e)
    {
      try
      {
        if (_ttvUsers.SelectedNodes.Count > 0)
        {
          ExecuteMoveUser(1);
        }
      }
      catch (Exception exp)
      {
        APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_UserDown_Error");
      }
    }

    private void _buttonGroupUp_Click(object sender, EventArgs e)
    {
      try 
      {
        if (_ttvGroups.SelectedNodes.Count > 0)
        {
          ExecuteMoveGroup(-1);
        }
      }
      catch (Exception exp)
      {
        APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_GroupUp_Error");
      }
    }

    private void _buttonGroupDown_Click(object sender, EventArgs e)
    {
      try
      {
        if (_ttvGroups.SelectedNodes.Count > 0)
        {
          ExecuteMoveGroup(1);
        }
      }
      catch (Exception exp)
      {
        APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_GroupDown_Error");
      }
    }

    /// <summary>
    /// Event for the button _btLoadGroupsToOptions pushed. Loads the defined groups from the User and Group TreeTableView into to Options (VisuManager).
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event to handle.</param>
    private void _btLoadGroupsToOptions_Click(object sender, EventArgs e)
    {
      // Two nodes means only the "None" group and the edit row exist.
      if (_ttvGroups.GetNodeCount(false) == 2)
      {
        // avoid call because of only standard dummy none group
        APEnvironment.MessageService.Error(Strings.LoadGroupsNoGroups, "VisualManagerEditor_LoadGroupsNoGroups_Error");
        return;
      }
      string groupList = string.Empty;
      //Loop through all Group nodes of the TreeTableView
      IEnumerator enumerator = _ttvGroups.Nodes.GetEnumerator();
      while (enumerator.MoveNext())
      {
        TreeTableViewNode node = enumerator.Current as TreeTableViewNode;

        VisuGroupNode iNode = (VisuGroupNode)_ttvGroups.GetModelNode(node);
        groupList += iNode.Group.Name;
        groupList += ",";
      }

      if (groupList != string.Empty)
      {
        // remove last comma
        while (groupList.EndsWith(","))
          groupList = groupList.Remove(groupList.Length - 1, 1);
      }

      OptionsHelper.POULibUserMgmtUsageSpecify = groupList;
    }

    /// <summary>
    /// Event for the button _btDelete_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event to hande.</param>
    private void _btDelete_Click(object sender, EventArgs e)
    {
      // The prompt defaults to No, so the management is only deleted after an explicit Yes.
      if (APEnvironment.MessageService.Prompt(Strings.Visu_UserMgmt_DeleteWarning, PromptChoice.YesNo,
        PromptResult.No, "VisualManagerEditor_Visu_UserMgmt_DeleteWarning_Prompt") == PromptResult.Yes)
      {
        IMetaObject iMObjToModify = _parentEditor.GetObjectToModify();
        if (iMObjToModify != null)
        {
          IVisualManagerObject6 iVisuMgmt6 = iMObjToModify.Object as IVisualManagerObject6;
          if (iVisuMgmt6 != null)
          {
            // Deleting is recorded on the groups undo manager, so it can be undone from the groups
            // tab.
            PerformUndoWholeUserMgmt(new UndoDeleteActionVisuUserMgmt(iVisuMgmt6, iVisuMgmt6.VisuUserMgmt, this));
            HandleVisibilityOfControls();
          }
        }
      }
    }

    /// <summary>
    /// Gets the default directory where to download and upload to.
    /// </summary>
    /// <returns>The default path.</returns>
    private string GetDefaultVisuDir()
    {
      IMetaObjectStub dev = APEnvironment.ObjectMgr.GetMetaObjectStub(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
      // The walk stops at the nearest device or at the root object, and the root's guid is used
      // when there is no device above.
      while (!typeof(IDeviceObject).IsAssignableFrom(dev.ObjectType) && !Guid.Empty.Equals(dev.ParentObjectGuid))
      {
        dev = APEnvironment.ObjectMgr.GetMetaObjectStub(_parentEditor.ProjectHandle, dev.ParentObjectGuid);
      }

      return DownloadTransferHelper.GetDefaultVisuDir(dev.ObjectGuid);
    }

    /// <summary>
    /// Event for the button _btUploadUser_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btUploadUser_Click(object sender, EventArgs e)
    {
      #region Upload user management with ftp mechanisms.
      IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
      while (!typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
      {
        appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_parentEditor.ProjectHandle, appStub.ParentObjectGuid);
      }

      string sLocalIPlcFilename = string.Empty;
      sLocalIPlcFilename = GetApplikationNameInSimulationMode(appStub);
      if (string.IsNullOrEmpty(sLocalIPlcFilename))
      {
        if(typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
        {
          sLocalIPlcFilename = appStub.Name;
        }
      }

      sLocalIPlcFilename += "_VisuUserMgmtDB.csv";
      // Only the file name part is lower-cased, and separators are turned into '/'. The
      // application "App" gives "app_visuusermgmtdb.csv" inside the default visu directory. In
      // simulation mode the name starts with "sim." followed by the device and application names.
      string sTargetFileName = Path.Combine(GetDefaultVisuDir(), Path.GetFileName(sLocalIPlcFilename).ToLowerInvariant()).Replace("\\", "/");

      IProgressCallback iProgCallback = APEnvironment.Engine.StartLengthyOperation();
      object sharedConnectToken = new object();
      Stream uploadStream = null;
      try
      {
        iProgCallback.Abortable = true;

        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid) as IOnlineDevice3;
        _onlineDevice.SharedConnect(sharedConnectToken);

        uploadStream = new ChunkedMemoryStream();

        if (uploadStream != null)
        {
          // upload
          bool bAbort = false;
          UploadStream(iProgCallback, uploadStream, sTargetFileName, out bAbort);
        }
      }
      catch (Exception exp)
      {
        // An exception while aborting is not shown, because the cancel message has already been
        // reported.
        if (!iProgCallback.Aborting)
        {
          APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_Upload_Error");
        }
      }
      finally
      {
        try
        {
          // Disconnect errors are swallowed so that Finish always closes the progress operation.
          _onlineDevice.SharedDisconnect(sharedConnectToken);
        }
        catch
        {

        }

        iProgCallback.Finish();
      }
      #endregion Upload user management with ftp mechanisms.

      bool bRestored = false;
      try
      {
        if (uploadStream != null)
        {
          // A cancelled upload closes the stream inside UploadStream. CanRead is then false and
          // nothing is imported.
          if (uploadStream.CanRead)
          {
            #region read from stream
            StreamReader importReader = null;
            uploadStream.Position = 0;
            importReader = new StreamReader(uploadStream, Encoding.Unicode);
            string kompletttext = importReader.ReadToEnd();//read the entire text to calculate the hash

            // calculate and store current hash 
            IVisuUserManagement visuMgmt = GetUserMgmt(true);
            int stoppPos = kompletttext.Length;
            // The last 32 characters of the uploaded text are the stored hash, and everything
            // before them is hashed together with EXTRA_WORD. For a 500-character text, characters
            // 468 to 499 are the stored hash and characters 0 to 467 are hashed. A text shorter
            // than 32 characters makes Substring throw, and the outer catch reports that as an
            // upload error.
            string oldHash = kompletttext.Substring(stoppPos - 32, 32);
            string newHash = visuMgmt.GetMD5Hash(kompletttext.Substring(0, stoppPos - 32) + EXTRA_WORD);

            //check if hash match
            if (oldHash == newHash)
            {
              uploadStream.Position = 0;
              string importString = string.Empty;
              importReader = new StreamReader(uploadStream, Encoding.Unicode);
              importString = importReader.ReadLine();
              if (importString != VERSION_VISUUSERMGMTDB)
              {
                APEnvironment.MessageService.Error(Strings.Visu_UserMgmt_FileError, "VisualManagerEditor_Visu_UserMgmt_FileError");

                // Returning here leaves the user list untouched, because it is only cleared
                // further down. The finally block still closes the stream.
                return;
              }

              IVisuUser[] arrOldUsers = visuMgmt.GetUser().GetAll();
              int iOldActualUserId = visuMgmt.GetActualUserId();
              IVisuUserList userList = visuMgmt.GetUser();
              // The old users and the actual user id are captured before the list is cleared, so
              // that a line with the wrong field count can put them back. An exception thrown
              // while parsing goes to the outer catch and does not reach the restore below.
              userList.ClearUserList();
              while ((importString = importReader.ReadLine()) != null)
              {
                // User lines end at the line that holds the stored hash. A file whose hash sits on
                // its own last line therefore needs no other end marker.
                if (importString == oldHash)
                {
                  break;//till the hash
                }                
                string[] importStringSplitted = importString.Split(new char[1] { ';' });
                // A user line has exactly five ';'-separated fields: login name, full name,
                // password, group id(s) and the deactivated flag. Any other count aborts the
                // import and restores the previous users.
                if (importStringSplitted.Length == 5) //user
                {
                  string sName = importStringSplitted[0];
                  string sFullName = importStringSplitted[1];
                  string sPassword = importStringSplitted[2];
                  string sGroup = GetGroupName(importStringSplitted[3]);
                  List<string> lGroups = new List<string>();
                  // Several group ids are joined with '|', for example "3|7". Each id is resolved
                  // through GetGroupName, and an unknown id yields an empty name.
                  if (importStringSplitted[3].Contains('|'))
                  {
                    string[] splittedGroup = importStringSplitted[3].Split(new char[1] { '|' });
                    foreach (string sGroupId in splittedGroup)
                    {
                      lGroups.Add(GetGroupName(sGroupId));
                    }
                  }
                  bool bDeactivated;
                  bDeactivated = false;
                  // Only the exact upper-case text "TRUE" marks the user as deactivated. "true" or
                  // "1" leave the user active.
                  if (importStringSplitted[4].Equals("TRUE"))
                  {
                    bDeactivated = true;
                  }

                  IVisuUser newUser = null;
                  IVisuUserList2 uList2 = userList as IVisuUserList2;
                  // lGroups is only filled when the field held a '|'. A single group id therefore
                  // always goes through the single-group Create with sGroup.
                  if(uList2 != null && lGroups.Count > 0)
                  {
                    newUser = uList2.Create(sName, sFullName, sPassword, lGroups, string.Empty, bDeactivated, false);
                  }
                  else
                  {
                    newUser = userList.Create(sName, sFullName, sPassword, sGroup, string.Empty, bDeactivated, false);
                  }
                 
                  userList.AddUserToObject(newUser, -1, visuMgmt);
                }
                else
                {
                  APEnvironment.MessageService.Error(Strings.Visu_UserMgmt_FileError, "VisualManagerEditor_Visu_UserMgmt_FileError");
                  // The flag means that the old users must be put back. It does not mean that they
                  // already were.
                  bRestored = true;

                  break;
                }
              }

              if (bRestored)
              {
                // import faild restore old Users
                visuMgmt.GetUser().ClearUserList();

                foreach (IVisuUser user in arrOldUsers)
                {
                  visuMgmt.GetUser().AddUserToObject(user, -1, visuMgmt);
                }
                visuMgmt.SetActualUserId(iOldActualUserId);
              }
              else
              {
                // The user table is rebuilt before the group memberships are derived from it, and
                // the group table is rebuilt last so that it shows those memberships.
                RefreshUserTable();
                UpdateUserlistsInGroups();
                RefreshGroupTable();
              }
            }
            else
            {
              APEnvironment.MessageService.Error(Strings.Visu_UserMgmt_FileError, "VisualManagerEditor_Visu_UserMgmt_FileError");
            }
            #endregion
          }
        }

      }
      catch (Exception exp) 
      {
        APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_Upload_Error");
      }
      finally
      {
        if (uploadStream != null)
        {
          uploadStream.Close();
        }
      }
    }    

    /// <summary>
    /// Gets the group name with the ...
    /// </summary>
    /// <param name="sGroupIndex">The id of the group form the exported visu user mgmt db.</param>
    /// <returns>Name of the corresponding group if it exists, an empty string otherwise. </returns>
    public string GetGroupName(string sGroupIndex)
    {
      string sGroupName = string.Empty;
      foreach (IVisuGroup bufferedGroup in GetGroups(false))
      {
        // Groups are matched by their Id as text. A missing id gives an empty name.
        if (sGroupIndex.Equals(bufferedGroup.Id.ToString()))
        {
          sGroupName = bufferedGroup.Name;
          return sGroupName;
        }
      }
      return sGroupName;
    }

    /// <summary>
    /// Gets the group name with the ...
    /// </summary>
    /// <param name="sGroupIndex">The id of the group form the exported visu user mgmt db.</param>
    /// <returns>Name of the corresponding group if it exists, an empty string otherwise. </returns>
    public string GetGroupNameFromBufferedGroups(string sGroupIndex, IVisuGroupList GroupList)
    {
      string sGroupName = string.Empty;
      foreach (IVisuGroup bufferedGroup in GroupList)
      {
        if (sGroupIndex.Equals(bufferedGroup.Id.ToString()))
        {
          sGroupName = bufferedGroup.Name;
          return sGroupName;
        }
      }

      return sGroupName;
    }

    /// <summary>
    /// Upload a stram from the device.
    /// </summary>
    /// <param name="cb">Callback object for progress dialog.</param>
    /// <param name="uploadStream">The stream to uploa dto.</param>
    /// <param name="stTargetFileName">The target filename.</param>
    /// <param name="bAborted">Where the step was aborted.</param>
    /// <returns>True if upload succeeded, false otherwise.</returns>
    private bool UploadStream(IProgressCallback cb, Stream uploadStream, string stTargetFileName, out bool bAborted)
    {
      bool bSuccess = true;
      bool bAbort = false;
      IAsyncResult asyncResult = null;
      UploadProgress stage;
      long done = 0, max = -1, lastCbDone = 0;
      bool firstPoll = true;
      IFileUpload2 iFileUpload = _onlineDevice.CreateFileUpload(uploadStream, stTargetFileName) as IFileUpload2;
      asyncResult = iFileUpload.BeginUpload(true, null, null);
      try
      {
        cb.NextTask(stTargetFileName, 1, "");
        // The upload is polled every 10 ms on the UI thread. Application.DoEvents below keeps the
        // progress dialog and its abort button responsive between polls.
        while (!asyncResult.AsyncWaitHandle.WaitOne(10, false))
        {
          iFileUpload.GetProgress(asyncResult, out stage, out done, out max);

          switch (stage)
          {
            case UploadProgress.GetInfo: cb.TaskProgress("Get Info", 0); break;
            case UploadProgress.Initialize: cb.TaskProgress("Initialize", 0); break;
            case UploadProgress.Upload:
              {
                // On the first poll in the Upload stage, the task is restarted with the total size
                // as its maximum. The total is only known once the transfer runs.
                if (firstPoll)
                {
                  cb.NextTask(stTargetFileName, (int)max, " bytes");
                  firstPoll = false;
                }
                // The callback receives the bytes transferred since the previous poll, not the
                // running total. If done reads 4096 and then 10240, the values 4096 and 6144 are
                // passed.
                cb.TaskProgress("Uploading", (int)(done - lastCbDone));
                lastCbDone = done;
                break;
              }
            case UploadProgress.Finish: cb.TaskProgress("Finish", 0); break;
          }

          if (cb.Aborting)
          {
            // After an abort the stream is closed and the upload cancelled. The loop keeps polling
            // until the wait handle signals.
            uploadStream.Close();

            iFileUpload.CancelUpload(asyncResult);
            APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UploadCancel"), "VisualManagerEditor_UploadCancel");

            bAbort = true;
            bSuccess = false;
          }

          Application.DoEvents();
        }
      }
      catch(Exception exp)
      {
        asyncResult = null;
        throw exp;
      }

      bAborted = bAbort;
      iFileUpload.EndUpload(asyncResult);

      return bSuccess;
    }

    /// <summary>
    /// Download the visu user managemnt db.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event object.</param>
    private void _btDownloadUser_Click(object sender, EventArgs e)
    {
      #region Download user management with ftp mechanisms.
      IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
      while (!typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
      {
        appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_parentEditor.ProjectHandle, appStub.ParentObjectGuid);
      }

      string sLocalIPlcFilename = string.Empty;
      sLocalIPlcFilename = GetApplikationNameInSimulationMode(appStub);
      if (string.IsNullOrEmpty(sLocalIPlcFilename))
      {
        if(typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
        {
          sLocalIPlcFilename = appStub.Name;
        }
      }

      sLocalIPlcFilename += "_VisuUserMgmtDB.csv";
      string sTargetFileName = Path.Combine(GetDefaultVisuDir(), Path.GetFileName(sLocalIPlcFilename).ToLowerInvariant()).Replace("\\", "/");

      IProgressCallback iProgCallback = APEnvironment.Engine.StartLengthyOperation();
      object sharedConnectToken = new object();
      Stream downloadStream = null;
      try
      {
        iProgCallback.Abortable = true;

        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid) as IOnlineDevice3;
        _onlineDevice.SharedConnect(sharedConnectToken);

        #region create file to download
        IVisuUserList iVisuUserList = GetUserList(false);
        if (iVisuUserList != null)
        {
          downloadStream = new ChunkedMemoryStream();
          StreamWriter exportWriter = null;
          // The file is written as UTF-16 with Encoding.Unicode, and the upload side reads with
          // the same encoding.
          exportWriter = new StreamWriter(downloadStream, Encoding.Unicode);
          IVisuGroupList iGroupList = GetGroupList(false);
          iVisuUserList.Dump(exportWriter, iGroupList, GetUserMgmt(false));
          exportWriter.Flush();
          downloadStream.Flush();
        }
        #endregion create file to download

        if (downloadStream != null)
        {
          // DOWNLOAD
          bool bAbort = false;
          // Writing left the position at the end of the stream. It is reset so the transfer sends
          // the whole content.
          downloadStream.Position = 0;
          DownloadStream(iProgCallback, downloadStream, sTargetFileName, out bAbort);

        }

      }
      catch (Exception exp)
      {
        APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_DownloadUser_Error");
      }
      finally
      {
        if (_onlineDevice != null)
        {
          _onlineDevice.SharedDisconnect(sharedConnectToken);
        }

        iProgCallback.Finish();
      }
      #endregion Download user management with ftp mechanisms.
    }

    /// <summary>
    /// Gets the application name in simulation mode.
    /// </summary>
    /// <param name="moStub">The meta object stub.</param>
    private string GetApplikationNameInSimulationMode(IMetaObjectStub moStub)
    {
      string name = "";
      // The cast throws when the device guid does not lead to a device object.
      IDeviceObject deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(moStub.ProjectHandle, DeviceGuid).Object;
      string sAppName = "Application";
      if (typeof(IApplicationObject).IsAssignableFrom(moStub.ObjectType))
      {
        sAppName = moStub.Name;
      }

      if (deviceObject != null && deviceObject is IDeviceObject4 && ((IDeviceObject4)deviceObject).SimulationMode == true)
      {
        // In simulation mode the file name carries the device name. Device "PLC1" with application
        // "App" gives "Sim.PLC1.App". Outside simulation an empty string is returned, so the
        // caller falls back to the application name.
        name = "Sim." + deviceObject.MetaObject.Name + "." + sAppName;
      }

      return name;
    }

    /// <summary>
    /// The guid of the device above the edited object, Guid.Empty if there is none.
    /// </summary>
    public Guid DeviceGuid
    {
      get
      {
        Guid deviceGuid = Guid.Empty;
        if (_parentEditor.ObjectGuid != Guid.Empty)
        {
          IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
          if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
          {
            deviceGuid = stub.ObjectGuid;
          }
          // The search starts at the parent, so the edited object itself is never taken as the
          // device. Any application guid set above is replaced by the device found. Reaching a
          // root object without a device returns Guid.Empty.
          stub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
          while (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
          {
            if (stub.ParentObjectGuid == Guid.Empty)
            {
              return Guid.Empty;
            }
            stub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
          }
          deviceGuid = stub.ObjectGuid;
        }
        return deviceGuid;
      }
    }

    /// <summary>
    /// Download a stream to the device.
    /// </summary>
    /// <param name="cb">Callback object for progress dialog.</param>
    /// <param name="downloadStream">Stream to download.</param>
    /// <param name="stLocalFileName">The local filename.</param>
    /// <param name="bAborted">Where the step was aborted.</param>
    /// <returns>True if download succeeded, false otherwise.</returns>
    private bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, out bool bAborted)
    {
      bool bSuccess = true;
      bool bAbort = false;
      DownloadProgress stage;
      long done = 0, max = -1, lastCbDone = 0;

      // The stream is complete before the transfer starts, so its length can be given as the task
      // maximum right away.
      cb.NextTask(stLocalFileName, (int)downloadStream.Length, " bytes");
      IFileDownload2 iFileDownload = _onlineDevice.CreateFileDownload(downloadStream, stLocalFileName) as IFileDownload2;
      IAsyncResult asyncResult = iFileDownload.BeginDownload(true, null, null);
      try
      {
        while (!asyncResult.AsyncWaitHandle.WaitOne(10, false))
        {
          iFileDownload.GetProgress(asyncResult, out stage, out done, out max);

          switch (stage)
          {
            case DownloadProgress.Initialize: cb.TaskProgress("Initialize", 0); break;
            // Like the upload, the download reports the byte increment since the last poll, for
            // example 2048 after 0 and then 3072 after 2048.
            case DownloadProgress.Download: cb.TaskProgress("Download", (int)(done - lastCbDone)); lastCbDone = done; break;
            case DownloadProgress.Finish: cb.TaskProgress("Finish", 0); break;
          }

          if (cb.Aborting)
          {
            iFileDownload.CancelDownload(asyncResult);

            bAbort = true;
            bSuccess = false;
          }

          Application.DoEvents();
        }

      }
      catch (Exception exp)
      {
        APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_DownloadUsermgmtStream_Error");
        bSuccess = false;
      }
      finally
      {
        // The stream is always closed here, even after a failed or aborted transfer. The caller
        // must not reuse it.
        downloadStream.Close();
      }

      bAborted = bAbort;
      iFileDownload.EndDownload(asyncResult);

      return bSuccess;
    }

    /// <summary>
    /// Create a new empty VisuUserManagement.
    /// </summary>
    private void CreateEmptyUserMgmt()
    {
      IMetaObject iMObjToModify = _parentEditor.GetObjectToModify();
      if (iMObjToModify != null)
      {
        IVisualManagerObject6 iVisuMgmt6 = iMObjToModify.Object as IVisualManagerObject6;
        if (iVisuMgmt6 != null)
        {
          // The action is applied and recorded first, and SetObject then commits the modified
          // object.
          PerformUndoWholeUserMgmt(new UndoCreateActionEmptyVisuUserMgmt(iVisuMgmt6, this));
          APEnvironment.ObjectMgr.SetObject(iMObjToModify, true, this);
        }
      }
    }

    /// <summary>
    /// Create a default VisuUserManagement.
    /// </summary>
    private void CreateDefaultUserMgmt()
    {
      IMetaObject iMObjToModify = _parentEditor.GetObjectToModify();
      if (iMObjToModify != null)
      {
        IVisualManagerObject6 iVisuMgmt6 = iMObjToModify.Object as IVisualManagerObject6;
        if (iVisuMgmt6 != null)
        {
          PerformUndoWholeUserMgmt(new UndoCreateActionDefaultVisuUserMgmt(iVisuMgmt6, this));
          APEnvironment.ObjectMgr.SetObject(iMObjToModify, true, this);
        }
      }
    }

    /// <summary>
    /// Create a new empty VisuUserManagementRts.
    /// </summary>
    private void CreateEmptyUserMgmtRts()
    {
      IMetaObject iMetaObjectToModify = _parentEditor.GetObjectToModify();
      if (iMetaObjectToModify != null)
      {
        IVisualManagerObject6 iVisuMgmt6 = iMetaObjectToModify.Object as IVisualManagerObject6;
        if (iVisuMgmt6 != null)
        {
          PerformUndoWholeUserMgmt(new UndoCreateActionVisuUserMgmtRts(iVisuMgmt6, this, true));
          APEnvironment.ObjectMgr.SetObject(iMetaObjectToModify, true, this);
        }
      }
    }

    /// <summary>
    /// Create a default VisuUserManagementRts.
    /// </summary>
    private void CreateDefaultUserMgmtRts()
    {
      IMetaObject iMObjToModify = _parentEditor.GetObjectToModify();
      if (iMObjToModify != null)
      {
        IVisualManagerObject6 iVisuMgmt6 = iMObjToModify.Object as IVisualManagerObject6;
        if (iVisuMgmt6 != null)
        {
          PerformUndoWholeUserMgmt(new UndoCreateActionVisuUserMgmtRts(iVisuMgmt6, this, false));
          APEnvironment.ObjectMgr.SetObject(iMObjToModify, true, this);
        }
      }
    }

    /// <summary>
    /// Convert VisualManager Legacy to RTS.
    /// </summary>
    private void CreateTransformedLegacyToRts()
    {
      IMetaObject iMetaObjectToModify = _parentEditor.GetObjectToModify();
      if (iMetaObjectToModify != null)
      {
        IVisualManagerObject6 iVisuMgmt6 = iMetaObjectToModify.Object as IVisualManagerObject6;
        if (iVisuMgmt6 != null)
        {
          PerformUndoWholeUserMgmt(new UndoActionTransformLegacyToRtsVisuUserMgmt(iVisuMgmt6, this));
          APEnvironment.ObjectMgr.SetObject(iMetaObjectToModify, true, this);
        }
      }
    }

    /// <summary>
    /// Convert VisualManager RTS to Legacy.
    /// </summary>
    private void CreateTransformedRtsToLegacy()
    {
      IMetaObject iMetaObjectToModify = _parentEditor.GetObjectToModify();
      if (iMetaObjectToModify != null)
      {
        IVisualManagerObject6 iVisuMgmt6 = iMetaObjectToModify.Object as IVisualManagerObject6;
        if (iVisuMgmt6 != null)
        {
          PerformUndoWholeUserMgmt(new UndoActionTransformRtsToLegacyVisuUserMgmt(iVisuMgmt6, this));
          APEnvironment.ObjectMgr.SetObject(iMetaObjectToModify, true, this);
        }
      }
    }

    /// <summary>
    /// Event for the button _btCreateEmptyUserMgmt_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btCreateEmptyUserMgmt_Click(object sender, EventArgs e)
    {
      CreateEmptyUserMgmt();
      CommonCreate();
    }

    /// <summary>
    /// Event for the button _btCreateDefaultUserMgmt_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btCreateDefaultUserMgmt_Click(object sender, EventArgs e)
    {
      CreateDefaultUserMgmt();
      CommonCreate();
    }

    /// <summary>
    /// Event for the button _btCreateEmptyUserMgmtRts_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btCreateEmptyUserMgmtRts_Click(object sender, EventArgs e)
    {
      CreateEmptyUserMgmtRts();
      // Only RTS creation assigns the default login visualization and sets user data download to
      // Always.
      AssignLoginVisu();
      OptionsHelper.UserDataDownload = VisuUserDataDownload.Always;
      CommonCreate();
    }

    /// <summary>
    /// Event for the button _btCreateDefaultUserMgmtRts_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btCreateDefaultUserMgmtRts_Click(object sender, EventArgs e)
    {
      CreateDefaultUserMgmtRts();
      AssignLoginVisu();
      OptionsHelper.UserDataDownload = VisuUserDataDownload.Always;
      CommonCreate();
    }

    /// <summary>
    /// Common methods for RTS and Legacy mode creation.
    /// </summary>
    private void CommonCreate()
    {
      // The page is reloaded first, so that the library check reads the newly created management.
      Reload();
      HandleVisibilityOfControls();
      LoadVisuUsermanagementLibrary();
    }

    /// <summary>
    /// Sets the loginvisu if no text ist assigned
    /// </summary>
    private void AssignLoginVisu()
    {
      Guid applicationGuid = Utilities.GetApplicationGuid(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
      foreach (IWebVisualizationObject iVisuObject in Utilities.GetAllObjectsOfTypeBelow<IWebVisualizationObject>(_parentEditor.ProjectHandle, applicationGuid))
      {
        IWebVisualizationViewSettings7 iViewSet = iVisuObject.ViewSettings as IWebVisualizationViewSettings7;
        // Visualizations that already have a login visualization keep it. Only empty ones get
        // DefaultLoginVisu.
        if (iViewSet != null && iViewSet.LoginVisu == string.Empty)
        {
          IMetaObject moToModify =
           APEnvironment.ObjectMgr.GetObjectToModify(((IObject)iVisuObject).MetaObject.ProjectHandle, ((IObject)iVisuObject).MetaObject.ObjectGuid);
          IWebVisualizationObject visuToModify = moToModify == null ? null : moToModify.Object as IWebVisualizationObject;
          if (visuToModify != null)
          {
            IWebVisualizationViewSettings7 iViewSToEdit = visuToModify.ViewSettings as IWebVisualizationViewSettings7;
            if (iViewSToEdit != null)
            {
              iViewSToEdit.LoginVisu = DefaultLoginVisu;
              APEnvironment.ObjectMgr.SetObject(moToModify, true, null);
            }
          }
        }
      }
    }

    /// <summary>
    /// Loads the visumanagerlibrary and inserts it into the project.
    /// </summary>
    private void LoadVisuUsermanagementLibrary()
    {
      IMetaObject iMetaObjectToRead = _parentEditor.GetObjectToRead();
      if (iMetaObjectToRead != null)
      {
        IVisualManagerObject5 iVisuMgmt = iMetaObjectToRead.Object as IVisualManagerObject5;
        if (iVisuMgmt != null)
        {
          IVisuUserManagement objectUserManagement = iVisuMgmt.VisuUserMgmt;
          if (objectUserManagement != null)
          {
            // The library is only inserted when the management has at least one group.
            if (objectUserManagement.GetGroups().GetAll().Length != 0)
            {
              Common.TryToInsertVisuUserMgmtLibrary(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
            }
          }
        }
      }
    }

    /// <summary>
    /// Event for the button _btExportUserMgmt_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btExportUserMgmt_Click(object sender, EventArgs e)
    {
      if (APEnvironment.Engine.Frame != null)
      {
        ContextMenu contextMenu = ExportFileVersions.GetContextMenu(ExportUserManagement);
        Button btn = (Button)sender;
        Point mp = new Point(0, btn.Size.Height);
        contextMenu.Show(btn, mp);
      }
    }

    /// <summary>
    /// Exports the user management for a specific version.
    /// </summary>
    /// <param name="stFileVersion">The correspondent file version</param>
    private void ExportUserManagement(string stFileVersion)
    {
      String title = Strings.Visu_UserMgmt_Export;
      String fileName = APEnvironment.Engine.Projects.PrimaryProject.Path;
      // The default file name is the project file name without its extension, in the project's
      // directory.
      String stFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fileName), System.IO.Path.GetFileNameWithoutExtension(fileName));
      if (!FileCommandHelper.DisplayStandardSaveFileAsDialog(title, ref stFileName))
        return; // user abort
      if (stFileName == null)
        throw new ArgumentNullException("stFileName");

      FileCommandHelper.ExportUserMgmt(stFileName, GetUserMgmt(false), stFileVersion);
    }

    /// <summary>
    /// Event for the button _btImportUserMgmt_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btImportUserMgmt_Click(object sender, EventArgs e)
    {
      String title = Strings.Visu_UserMgmt_Import;
      string stFileName = null;
      if (!FileCommandHelper.DisplayStandardOpenFileDialog(title, out stFileName))
        return; // user abort
      if (stFileName == null)
        throw new ArgumentNullException("stFileName");

      try
      {
        FileCommandHelper.ImportUserMgmt(stFileName, GetUserMgmt(true), this);
      }
      catch (Exception exc)
      {
        string message = Strings.ImportFailed;
        if (!String.IsNullOrEmpty(exc.Message))
        {
          message += Environment.NewLine + Environment.NewLine + exc.Message;
        }
        APEnvironment.MessageService.Error(message, "VisualManagerEditor_btImportUserMgmt_Click");
      }
    }

    /// <summary>
    /// Event for the button _btExportUserMgmt_2_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btExportUserMgmt_2_Click(object sender, EventArgs e)
    {
      _btExportUserMgmt_Click(sender, e);
    }

    /// <summary>
    /// Event for the button _btImportUserMgmt_2_Click clicked.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event arguments.</param>
    private void _btImportUserMgmt_2_Click(object sender, EventArgs e)
    {
      _btImportUserMgmt_Click(sender, e);
    }

    /// <summary>
    /// Update the control state of the settings tab..
    /// </summary>
    private void UpdateTabSettingsState()
    {
      if (OptionsHelper.UserDataDownload == VisuUserDataDownload.Always)
      {
        _radioAlwaysDownloadUser.Checked = true;
      }
      else if (OptionsHelper.UserDataDownload == VisuUserDataDownload.Never)
      {
        _radNeverDownloadUser.Checked = true;
      }
      else
      {
        _radAskOnDownloadUser.Checked = true;
      }
      _cbHierarchy.Checked = OptionsHelper.UseGroupHierarchy;
    }

    /// <summary>
    /// Handles the check changed event of the radio buttons in the settings tab, __radioAlwaysDownloadUser, __radNeverDownloadUser, _radAskOnDownloadUser
    /// </summary>
    /// <param name="changedRadioButton">The current state of the control which has changed.</param>
    /// <param name="eValueToStoreInOptionsInCaseOfSuccess">The value which corresponds to the just checked radio button.</param>
    private void HandleDownloadUserCheckChange(RadioButton changedRadioButton, VisuUserDataDownload eValueToStoreInOptionsInCaseOfSuccess)
    {
      if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
      {
        // CheckedChanged fires for the button being unchecked as well. Only the newly checked one
        // is handled.
        if (changedRadioButton != null && changedRadioButton.Checked)
        {
          // When the object cannot be modified, the radios are set back from the options. The
          // guard flag keeps those assignments from re-entering this handler.
          if (GetVisualManagerObject5(true) == null)
          {
            try
            {
              _bDuringProcessingOfEventHandler = true;
              switch (OptionsHelper.UserDataDownload)
              {
                case VisuUserDataDownload.Always: _radioAlwaysDownloadUser.Checked = true; break;
                case VisuUserDataDownload.Ask: _radAskOnDownloadUser.Checked = true; break;
                case VisuUserDataDownload.Never: _radNeverDownloadUser.Checked = true; break;
              }
            }
            finally
            {
              _bDuringProcessingOfEventHandler = false;
            }
          }
          else
          {
            OptionsHelper.UserDataDownload = eValueToStoreInOptionsInCaseOfSuccess;
          }
        }
      }
    }

    /// <summary>
    /// Event handler for the check state of the radio button for Always reactivate in the settings tab.
    /// </summary>
    /// <param name="sender">The radio button.</param>
    /// <param name="e">Event arguments.</param>
    private void _radioAlwaysDownloadUser_CheckedChanged(object sender, EventArgs e)
    {
      HandleDownloadUserCheckChange(sender as RadioButton, VisuUserDataDownload.Always);
    }

    /// <summary>
    /// Event handler for the check state of the radio button for Never reactivate in the settings tab.
    /// </summary>
    /// <param name="sender">The radio button.</param>
    /// <param name="e">Event arguments.</param>
    private void _radNeverDownloadUser_CheckedChanged(object sender, EventArgs e)
    {
      HandleDownloadUserCheckChange(sender as RadioButton, VisuUserDataDownload.Never);
    }


    /// <summary>
    /// Event handler for the check state of the radio button for ask user reactivate in the settings tab.
    /// </summary>
    /// <param name="sender">The radio button.</param>
    /// <param name="e">Event arguments.</param>
    private void _radAskOnDownloadUser_CheckedChanged(object sender, EventArgs e)
    {
      HandleDownloadUserCheckChange(sender as RadioButton, VisuUserDataDownload.Ask);
    }

    /// <summary>
    /// Event handler if the group hierarchy checkbox in the settings tab has been checked or unchecked.
    /// </summary>
    /// <param name="sender">The checkbox for the group hierarchy.</param>
    /// <param name="e">Event arguments.</param>
    private void _cbHierarchy_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
      {
        if (GetVisualManagerObject5(true) == null)
        {
          try
          {
            _bDuringProcessingOfEventHandler = true;
            _cbHierarchy.Checked = OptionsHelper.UseGroupHierarchy;
          }
          finally
          {
            _bDuringProcessingOfEventHandler = false;
          }
        }
        else
        {
          OptionsHelper.UseGroupHierarchy = _cbHierarchy.Checked;
        }
      }
    }

    /// <summary>
    /// Event handler if the change to start visualization at logout checkbox in the settings tab has been checked or unchecked.
    /// </summary>
    /// <param name="sender">The checkbox for the attribute.</param>
    /// <param name="e">Event arguments.</param>
    private void _cbChangeToStartVisuAtLogout_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
      {
        // Management without IVisuUserManagement2 ignores the checkbox. An object that cannot be
        // modified gets the stored value back on the checkbox.
        IVisuUserManagement2 iVisuUserMgmt2 = GetUserMgmt(false) as IVisuUserManagement2;
        if (iVisuUserMgmt2 == null)
        {
          return;
        }
        IVisuUserManagement iVisuUserMgmt = GetUserMgmt(true);
        if (iVisuUserMgmt == null)
        {
          try
          {
            _bDuringProcessingOfEventHandler = true;
            _cbChangeToStartVisuAtLogout.Checked = iVisuUserMgmt2.ChangeToStartVisuAtLogout;
          }
          finally
          {
            _bDuringProcessingOfEventHandler = false;
          }
        }
        else if (iVisuUserMgmt is IVisuUserManagement2)
        {
          (iVisuUserMgmt as IVisuUserManagement2).ChangeToStartVisuAtLogout = _cbChangeToStartVisuAtLogout.Checked;
        }
      }
    }

    #region Login Settings
    /// <summary>
    /// Event handler if the login settings have been cheanged. Enable and diable all login settings control. Call the update method.
    /// </summary>
    /// <param name="sender">The checkbox for the login attempts.</param>
    /// <param name="e">Event arguments.</param>
    private void _cbLoginSettings_CheckedChanged(object sender, EventArgs e)
    {
      // The Enabled states only change when the values were written. A reverted change leaves them
      // as they were.
      if (UpdateLoginValuesInUserManagement(LoginSettingsControlChanged.CheckboxApplyRestrictions))
      {
        if (_cbLoginSettings.Checked)
        {
          _numLoginMaxTrials.Enabled = true;
          _rbLoginTime.Enabled = true;
          _rbLoginPermanent.Enabled = true;
          _numLoginDeactivationTime.Enabled = _rbLoginTime.Checked;
          _labelLoginMinutes.Enabled = _rbLoginTime.Checked;
          _labelLoginMaxAttempts.Enabled = true;
          _labelLoginLockout.Enabled = true;
          _labelLockoutPermanent.Enabled = true;
        }
        else
        {
          _numLoginMaxTrials.Enabled = false;
          _numLoginDeactivationTime.Enabled = false;
          _labelLoginMinutes.Enabled = false;
          _rbLoginTime.Enabled = false;
          _rbLoginPermanent.Enabled = false;
          _labelLoginMaxAttempts.Enabled = false;
          _labelLoginLockout.Enabled = false;
          _labelLockoutPermanent.Enabled = false;
        }
      }
    }

    /// <summary>
    /// Event handler if the radio buttons lockout time has been cheanged. Enable and diable controls. Call the update method.
    /// </summary>
    /// <param name="sender">The radion button for lockout time settings.</param>
    /// <param name="e">Event arguments.</param>
    private void _rbLoginTime_CheckedChanged(object sender, EventArgs e)
    {
      // Both radio buttons raise CheckedChanged, and only the one that became checked acts.
      if (_rbLoginTime.Checked)
      {
        if (UpdateLoginValuesInUserManagement(LoginSettingsControlChanged.RadioLockoutTemp))
        {
          _numLoginDeactivationTime.Enabled = _rbLoginTime.Checked;
          _labelLoginMinutes.Enabled = _rbLoginTime.Checked;
        }
      }
    }

    /// <summary>
    /// Event handler if the radio buttons permanent lockout has been cheanged. Enable and diable controls. Call the update method.
    /// </summary>
    /// <param name="sender">The radion button for permanent lockout settings.</param>
    /// <param name="e">Event arguments.</param>
    private void _rbLoginPermanent_CheckedChanged(object sender, EventArgs e)
    {
      if (_rbLoginPermanent.Checked)
      {
        if (UpdateLoginValuesInUserManagement(LoginSettingsControlChanged.RadioLockoutPermanent))
        {
          _numLoginDeactivationTime.Enabled = false;
          _labelLoginMinutes.Enabled = false;
        }
      }
    }

    /// <summary>
    /// Event handler if the MaxLoginAttempts value has been cheanged. Call the update method.
    /// </summary>
    /// <param name="sender">The numeric up down box for the max login attempts.</param>
    /// <param name="e">Event arguments.</param>
    private void _numLoginMaxTrials_ValueChanged(object sender, EventArgs e)
    {
      UpdateLoginValuesInUserManagement(LoginSettingsControlChanged.NumberLoginAttempts);
    }

    /// <summary>
    /// Event handler if the deactivations interval value has been cheanged. Call the update method.
    /// </summary>
    /// <param name="sender">The numeric up down box for the lockout time.</param>
    /// <param name="e">Event arguments.</param>
    private void _numLoginDeactivationTime_ValueChanged(object sender, EventArgs e)
    {
      UpdateLoginValuesInUserManagement(LoginSettingsControlChanged.NumberLockoutTime);
    }

    /// <summary>
    /// Updates the login settings in the user management object.
    /// </summary>
    /// <param name="changedControl">Current influenced control.</param>
    private bool UpdateLoginValuesInUserManagement(LoginSettingsControlChanged changedControl)
    {
      bool bSuccess = false;
      if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
      {
        IVisuUserManagement3 iVisuUserMgmt3 = GetUserMgmt(false) as IVisuUserManagement3;
        if (iVisuUserMgmt3 == null)
        {
          return bSuccess;
        }
        IVisuUserManagement iVisuUserMgmt = GetUserMgmt(true);
        IVisuUserManagement3 iVisuUserMgmt3_2 = iVisuUserMgmt as IVisuUserManagement3;
        // No writable copy means the change is refused, and only the control that changed is set
        // back from the stored values. Its handler is kept from running again by the guard flag.
        if (iVisuUserMgmt == null)
        {
          try
          {
            _bDuringProcessingOfEventHandler = true;
            switch (changedControl)
            {
              case LoginSettingsControlChanged.CheckboxApplyRestrictions:
                _cbLoginSettings.Checked = iVisuUserMgmt3.ApplyLoginRestrictions;
                break;
              case LoginSettingsControlChanged.NumberLoginAttempts:
                if (0 < iVisuUserMgmt3.MaxNumberOfAutenthicationAttempts)
                {
                  _numLoginMaxTrials.Value = iVisuUserMgmt3.MaxNumberOfAutenthicationAttempts;
                }
                else if (-1 == iVisuUserMgmt3.MaxNumberOfAutenthicationAttempts)
                {
                  // A stored -1 (no restriction) shows as 1, the control's minimum.
                  _numLoginMaxTrials.Value = 1;
                }
                break;
              case LoginSettingsControlChanged.RadioLockoutTemp:
                // The radio reverts to its previous state, and the other radio gets the opposite
                // value.
                _rbLoginTime.Checked = !_rbLoginTime.Checked;
                _rbLoginPermanent.Checked = !_rbLoginTime.Checked;
                break;
              case LoginSettingsControlChanged.NumberLockoutTime:
                if (0 < iVisuUserMgmt3.UserLockout)
                {
                  _numLoginDeactivationTime.Value = iVisuUserMgmt3.UserLockout;
                }
                else if (-1 == iVisuUserMgmt3.UserLockout)
                {
                  _numLoginDeactivationTime.Value = 1;
                }
                break;
              case LoginSettingsControlChanged.RadioLockoutPermanent:
                _rbLoginPermanent.Checked = !_rbLoginPermanent.Checked;
                _rbLoginTime.Checked = !_rbLoginPermanent.Checked;
                break;
            }
          }
          finally
          {
            _bDuringProcessingOfEventHandler = false;
          }
        }
        else if (iVisuUserMgmt3_2 != null)
        {
          //update all controls
          iVisuUserMgmt3_2.ApplyLoginRestrictions = _cbLoginSettings.Checked;
          // Any single change writes all login values. 0 stands for a permanent lockout, and
          // otherwise the number of minutes is stored.
          iVisuUserMgmt3_2.MaxNumberOfAutenthicationAttempts = (int)_numLoginMaxTrials.Value;
          
          if (_rbLoginPermanent.Checked)
          {
            iVisuUserMgmt3_2.UserLockout = 0;
          }
          else
          {
            iVisuUserMgmt3_2.UserLockout = (int)_numLoginDeactivationTime.Value;
          }

          bSuccess = true;
        }
      }

      return bSuccess;
    }
    #endregion Login Settings

    /// <summary>
    /// Event handler for the list button which reports about the user mgmt.
    /// </summary>
    /// <param name="sender">The checkbox for the attribute.</param>
    /// <param name="e">Event arguments.</param>
    private void _btList_Click(object sender, EventArgs e)
    {
      Cursor.Current = Cursors.WaitCursor;
      VisuUserMgmtUpdateDialog updateDialog = new VisuUserMgmtUpdateDialog(this, false);
      updateDialog.RunCheckofVisus(false, true, false, false, false);
      if (updateDialog.AddMessageInfo)
      {
        AddDefaultCheckMessage();
      }
      Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Event handler for the updates button which performs the user mgmt update.
    /// </summary>
    /// <param name="sender">The checkbox for the attribute.</param>
    /// <param name="e">Event arguments.</param>
    private void _btUpdate_Click(object sender, EventArgs e)
    {
      Cursor.Current = Cursors.WaitCursor;
      VisuUserMgmtUpdateDialog updateDialog = new VisuUserMgmtUpdateDialog(this);
      Cursor.Current = Cursors.Default;
      if (!updateDialog.NoElementUsesAccessRights)
      {
        updateDialog.ShowDialog();
      }
    }

    /// <summary>
    /// Adds CHECK-Message.
    /// </summary>
    private void AddDefaultCheckMessage()
    {
      APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
         new VisualMessage(Guid.Empty, _parentEditor.ProjectHandle, Strings.Visu_UserMgmt_Update_Check, Severity.Information));
      APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
                  new VisualMessage(Guid.Empty, _parentEditor.ProjectHandle, Strings.Visu_UserMgmt_Update_NotFound, Severity.Text));
    }
    #endregion

    /// <summary>
    /// Triggers the mechanism for uploading the user group management from the device and import it into the visu user mgmt.
    /// </summary>
    /// <param name="sender">The checkbox for the attribute.</param>
    /// <param name="e">Event arguments.</param>
    private void _btUploadGrpRts_Click(object sender, EventArgs e)
    {
      // The error starts as "not connected", so a device without IOnlineDevice5 reports that
      // message.
      string sErrorMsg = Strings.Error_PlcNotConn;
      IDeviceGroupList iDevGroupList = null;
      IOnlineDevice5 iOnDevice5 = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid) as IOnlineDevice5;
      if (iOnDevice5 != null)
      {
        Cursor = Cursors.WaitCursor;
        // A connection opened here is closed again afterwards. An existing connection is left
        // open.
        bool bWasAlreadyConnected = ConnectPlc(iOnDevice5, out sErrorMsg);
        if (sErrorMsg == string.Empty)
        {
          iDevGroupList = UploadGroup(iOnDevice5, out sErrorMsg);
        }
        if (!bWasAlreadyConnected)
        {
          DisconnectPlc(iOnDevice5);
        }
        Cursor = Cursors.Default;
      }

      if (sErrorMsg == string.Empty)
      {
        if (iDevGroupList != null)
        {
          // The uploaded names replace any names from an earlier upload.
          _rtsGroups.Clear();
          foreach (IDeviceGroup iDevGroup in iDevGroupList)
          {
            _rtsGroups.Add(iDevGroup.Name);
            string sMsg = string.Format(Strings.Visu_UserMgmt_GrpAdd, iDevGroup.Name);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
              new VisualMessage(Guid.Empty, _parentEditor.ProjectHandle, sMsg, Severity.Information));
          }

          AddMappingGroupFromRTS();
          AddMappingGroupFromObject();
        }
      }
      else
      {
        APEnvironment.MessageService.Error(sErrorMsg, "VisualManagerEditor_PlcCOnnection");
      }
    }

    /// <summary>
    /// Uploads the group and displays any error which might appear.
    /// </summary>
    private IDeviceGroupList UploadGroup(IOnlineDevice5 onlineDevice, out string error)
    {
      // The error text stays set unless the upload completes. Exceptions are swallowed and leave
      // that text in place.
      error = Strings.Visu_UserMgmt_ImportRtsGrp_Error;
      IDeviceGroupList groupList = null;
      try
      {
        IDeviceUserManagement devUserManagement = onlineDevice.CreateUserManagement();
        if (devUserManagement != null)
        {
          devUserManagement.Upload();
          groupList = devUserManagement.GroupList;
          error = string.Empty;
        }
      }
      catch
      {
      }

      return groupList;
    }

    /// <summary>
    /// Monitors the connection status of the device which is responsible for the management group upload.
    /// </summary>
    /// <param name="onlineDevice">The device which contains the group management.</param>
    /// <param name="error">Empty stream for returned error messages.</param>
    /// <returns>Returns true if the device was already connected and remains so after leaving the function. Returns false if the device was not yet connected and has to be disconnected.</returns>
    private bool ConnectPlc(IOnlineDevice5 onlineDevice, out string error)
    {
      bool bWasAlreadyConnected = true;
      error = String.Empty;
      if (!onlineDevice.IsConnected)
      {
        try
        {
          onlineDevice.SharedConnect(this);
        }
        catch (Exception exc)
        {
          error = exc.Message;
        }
        // A failed connection still returns true, so the caller does not try to disconnect.
        if (error == String.Empty)
        {
          if (!onlineDevice.IsConnected)
          {
            error = Strings.Error_PlcNotConn;
          }
          else
          {
            bWasAlreadyConnected = false;
          }
        }
      }

      return bWasAlreadyConnected;
    }

    /// <summary>
    ///  Disconnects the device which contains the group management.
    /// </summary>
    /// <param name="onlineDevice">The device to disconnect.</param>
    private void DisconnectPlc(IOnlineDevice5 onlineDevice)
    {
      try
      {
        if (onlineDevice.IsConnected)
        {
          onlineDevice.SharedDisconnect(this);
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Triggers the mechanism to convert the visu user management from legacy to rts and vice versa.
    /// </summary>
    /// <param name="sender">The checkbox for the attribute.</param>
    /// <param name="e">Event arguments.</param>
    private void _btConvertToFromRts_Click(object sender, EventArgs e)
    {
      Button button = sender as Button;
      // Tag 0 converts to RTS and also assigns the login visualization. Tag 1 converts to legacy.
      if (button != null && button.Tag is int)
      {
        if ((int)button.Tag == 0)
        {
          //RTS=0
          CreateTransformedLegacyToRts();
          AssignLoginVisu();
        }
        else if ((int)button.Tag == 1)
        {
          //legacy=1 
          CreateTransformedRtsToLegacy();
        }
      }
    }

    /// <summary>
    /// Converts a legacy visu user management to an rts-based visu user management.
    /// </summary>
    public void ConvertToRts()
    {
      // The groups are read from the read copy before the modified copy is cleared.
      IVisuGroup[] arrFieldsOfGroup = GetUserMgmt(false).GetGroups().GetAll();
      int index = 0;
      IVisuUserManagement userMgmt = GetUserMgmt(true);

      userMgmt.GetGroups().ClearGroupList();
      // Users are dropped, because RTS mode shows no user table.
      userMgmt.GetUser().ClearUserList();

      foreach (IVisuGroup group in arrFieldsOfGroup)
      {
        IVisuGroup2 group2 = group as IVisuGroup2;
        // Of several groups with the same name, only the first is kept.
        if (group2 != null && userMgmt.GetGroups()[group.Name] == null)
        {
          // Change RightToChangeUser
          if (group2.RightToChangeUser == true)
          {
            group2.RightToChangeUser = false;
            string msg = string.Format(Strings.Visu_UserMgmt_RightsToChange_error, group2.Name, Strings.RightChangeUser);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
              new VisualMessage(Guid.Empty, _parentEditor.ProjectHandle, msg, Severity.Warning));
          }
          //Check Name length and maybe correct name
          if (System.Text.Encoding.UTF8.GetBytes(group2.Name).Length > 59)
          {
            string msg = string.Format(Strings.Visu_UserMgmt_NameLen_error, group2.Name);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
              new VisualMessage(Guid.Empty, _parentEditor.ProjectHandle, msg, Severity.Warning));
          }

          group2.MappedGroupName = string.Empty;
          AddGroupNodeToObject(group2, index++);
        }
      }
    }

    /// <summary>
    /// Converts an rts-based visu user management to a legacy visu user management.
    /// </summary>
    public void ConvertToLegacy()
    {
      IVisuGroup[] arrFieldsOfGroup = GetUserMgmt(false).GetGroups().GetAll();
      int index = 0;
      IVisuUserManagement userMgmt = GetUserMgmt(true);

      userMgmt.GetGroups().ClearGroupList();
      foreach (IVisuGroup group in arrFieldsOfGroup)
      {
        IVisuGroup2 group2 = group as IVisuGroup2;
        // Users are kept in legacy mode, only the groups are rebuilt, without change rights or
        // mappings.
        if (group2 != null && userMgmt.GetGroups()[group.Name] == null)
        {
          group2.RightToChangeUser = false;
          group2.MappedGroupName = string.Empty;
          AddGroupNodeToObject(group2, index++);
        }
      }
    }

    /// <summary>
    /// Restores the user management after a failed conversion.
    /// </summary>
    /// <param name="usermgmtToRestore">User management which stores the original state.</param>
    public void RestoreUserManagement(IVisuUserManagement usermgmtToRestore)
    {
      IMetaObject iMetaObjectToModify = _parentEditor.GetObjectToModify();
      if (iMetaObjectToModify != null)
      {
        IVisualManagerObject6 iVisuMgmt6 = iMetaObjectToModify.Object as IVisualManagerObject6;
        if (iVisuMgmt6 != null)
        {
          //restore groups user managment
          IVisuUserManagement iVisuUsermgmt = iVisuMgmt6.VisuUserMgmt;
          IVisuGroup[] arrFieldsToRestore = usermgmtToRestore.GetGroups().GetAll();
          RestoreUserManagementGroups(arrFieldsToRestore, iVisuUsermgmt);

          //restore user managment
          IVisuUser[] arrUserFieldToRestore = usermgmtToRestore.GetUser().GetAll();
          RestoreUserManagementUsers(arrUserFieldToRestore, iVisuUsermgmt);
        }
      }
    }

    /// <summary>
    /// Restores all groups of the user management.
    /// </summary>
    /// <param name="arrGrpToRestore">Groups to restore.</param>
    /// <param name="userMgmt">USer managemnet to restore to.</param>
    private void RestoreUserManagementGroups(IVisuGroup[] arrGrpToRestore, IVisuUserManagement userMgmt)
    {
      int index = 0;

      userMgmt.GetGroups().ClearGroupList();

      foreach (IVisuGroup restoreGroup in arrGrpToRestore)
      {
        if (userMgmt.GetGroups()[restoreGroup.Name] == null)
        {
          // Clones are added, so the restored management shares no group instances with the
          // backup. Duplicate names are skipped.
          userMgmt.GetGroups().AddGroupToObject(restoreGroup.Clone() as IVisuGroup, index++, userMgmt);
        }
      }
    }

    /// <summary>
    /// Restores all users of the user management.
    /// </summary>
    /// <param name="arrUserToRestore">Users to restore.</param>
    /// <param name="userMgmt">USer managemnet to restore to.</param>
    private void RestoreUserManagementUsers(IVisuUser[] arrUserToRestore, IVisuUserManagement userMgmt)
    {
      int index = 0;

      userMgmt.GetUser().ClearUserList();

      foreach (IVisuUser restoreUser in arrUserToRestore)
      {
        if (userMgmt.GetUser()[restoreUser.Name] == null)
        {
          // Clones are added, and a second user with the same name is skipped.
          userMgmt.GetUser().AddUserToObject(restoreUser.Clone() as IVisuUser, index++, userMgmt);
        }
      }
    }

    /// <summary>
    /// Display info panel if a specific panel is not visible yet.
    /// Remove info panel if it is.
    /// </summary>
    /// <param name="view">If true a panel is required to show, if false hide panel.</param>
    private void InfoPanelHandling(bool view)
    {
      IFrame13 iFrame13 = APEnvironment.Engine.Frame as IFrame13;
      if (iFrame13 != null)
      {
        IEditorView editorView = _parentEditor as IEditorView;
        Debug.Assert(editorView != null);
        if (view)
        {
          // The tag identifies this panel, so it is added only once and removed again by the same
          // tag.
          if (!iFrame13.EditorViewDecorationHandler.ExistsInfoPanel(editorView, _infoPanelTag))
          {
            iFrame13.EditorViewDecorationHandler.AddInfoPanel(
                    editorView, Strings.VisuUserMgmt_Error_Runtime, Severity.Error, null, _infoPanelTag);
          }
        }
        else
        {
          iFrame13.EditorViewDecorationHandler.RemoveInfoPanel(editorView, _infoPanelTag);
        }
      }
    }

    /// <summary>
    /// Download the group configuration to the device, displays messages which might occur.
    /// </summary>
    /// <param name="sender">The checkbox for the attribute.</param>
    /// <param name="e">Event arguments.</param>
    private void _btDownloadToRts_Click(object sender, EventArgs e)
    {
      IRtsUserManagementOnLine rtsUserMgmt = APEnvironment.CreateRtsUserManagementOnLine();
      if (rtsUserMgmt != null)
      {
        object sharedConnectToken = new object();
        IOnlineDevice3 iOnDevice3 = null;
        try
        {
          iOnDevice3 = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid) as IOnlineDevice3;
          iOnDevice3.SharedConnect(sharedConnectToken);
          rtsUserMgmt.Initialize(iOnDevice3, GetVisualManagerObject5(false));
          // Groups are downloaded before the rights are set.
          rtsUserMgmt.DownloadGroups();
          rtsUserMgmt.SetRights();
        }
        catch (Exception exp)
        {
          APEnvironment.MessageService.Error(exp.Message, "VisualManagerEditor_DownloadToRts_Error");
        }
        finally
        {
          // Disconnect errors are swallowed, so that only the download error is reported.
          try
          {
            if (iOnDevice3 != null)
            {
              iOnDevice3.SharedDisconnect(sharedConnectToken);
            }
          }
          catch
          {
          }
        }
      }
    }

    //Header and key of a visumgmt.
    private static String VERSION_VISUUSERMGMTDB = "V1.0.0.0";
    /// <summary>
    /// The import appends this word to the text before computing the hash. A file whose hash was
    /// built without the same suffix fails the check.
    /// </summary>
    private static String EXTRA_WORD = "{EXTRA-WORD-PLACEHOLDER}";
  }
}
