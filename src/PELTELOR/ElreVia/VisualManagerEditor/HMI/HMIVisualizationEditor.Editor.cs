/*
 * Edits one HMI visualization object in three tabs and keeps it in step with the object manager.
 * SetObject names the object by project handle and guid. GetObjectToRead and GetObjectToModify
 * load it lazily into one shared _metaObject field, and Save writes a modifiable copy back and
 * drops it, so the next access loads again. Each control event compares its control with the
 * stored value and, when they differ, passes a new undo action to PerformUndoAction. The Refresh
 * methods copy stored values into the controls under _bDuringRefresh, so the change events this
 * raises create no actions.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	/// <summary>
	/// Editor of an HMI visualization object. Tab 0 holds the visualization settings (start
	/// visualization, scaling, antialiasing, build time and type, style), tab 1 the device type and
	/// the communication path, tab 2 the communication with the PLC (type, login and network scan).
	/// Every change is an undo action of the editor's own undo manager; the actions select their
	/// tab and call the Refresh methods after undo and redo.
	/// </summary>
	[TypeGuid("{95FCBF24-D539-429F-B966-9E86088880B8}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_hmi.htm")]
	public partial class HMIVisualizationEditor : UserControl, IEditor, IEditorView, IView
	{
		/// <summary>
		/// The cached meta object, either read-only or a modifiable copy; null means the next
		/// access loads it. SetObject, Reload and Save set it back to null.
		/// </summary>
		private IMetaObject _metaObject;
		/// <summary>
		/// Project handle and guid name the edited object; Equals and GetHashCode compare editors
		/// by these two alone.
		/// </summary>
		private int _nProjectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// True while Save writes, so a Reload call arriving meanwhile returns at once and leaves
		/// the cache alone.
		/// </summary>
		private bool _bDuringSave;
		/// <summary>
		/// True while a Refresh call updates controls; every change handler checks it and records
		/// no action while it is set.
		/// </summary>
		private bool _bDuringRefresh;
		/// <summary>
		/// History of this editor only; SetObject clears it, since its actions belong to the
		/// previous object.
		/// </summary>
		private readonly IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();

		public HMIVisualizationEditor()
		{
			InitializeComponent();
		}

		#region Properties used by the undo actions

		public int SelectedTabPageIndex
		{
			get { return _tabControl.SelectedIndex; }
			set { _tabControl.SelectedIndex = value; }
		}

		/// <summary>
		/// The HMI object of the modifiable copy, or null when the object cannot be modified.
		/// </summary>
		public IHMIVisualizationObject HMIObjectToModify
		{
			get
			{
				// Reading this property takes a modifiable copy as a side effect: the cached
				// read-only object is replaced by it.
				IMetaObject metaObject = GetObjectToModify();
				return metaObject == null ? null : (IHMIVisualizationObject)metaObject.Object;
			}
		}

		private IHMIVisualizationObject HMIObjectToRead
		{
			get
			{
				// Returns whatever is cached, which is the modifiable copy once one has been
				// taken, so reads see unsaved changes.
				IMetaObject metaObject = GetObjectToRead();
				Debug.Assert(metaObject != null);
				return (IHMIVisualizationObject)metaObject.Object;
			}
		}

		private ICommonVisualizationClientViewSettings3 ViewSettingsToRead
		{
			// The cast throws if the object is not an IVisualizationClientObject2; the as-cast
			// yields null when its common settings do not implement version 3.
			get { return ((IVisualizationClientObject2)HMIObjectToRead).CommonViewSettings as ICommonVisualizationClientViewSettings3; }
		}

		#endregion Properties used by the undo actions

		#region IEditor

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public IEditor Editor
		{
			get { return this; }
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			// Only resets the cache, identity and history; the controls are filled later by Reload
			// through RefreshAll.
			_metaObject = null;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_undoMgr.Clear();
		}

		public void Reload()
		{
			// Skips a reload that arrives while Save is writing the object.
			if (_bDuringSave)
				return;

			if (_metaObject != null)
			{
				// A reload expects no unsaved modifiable copy; the read-only cache is dropped so
				// RefreshAll loads the object anew.
				Debug.Assert(!_metaObject.IsToModify);
				_metaObject = null;
			}
			RefreshAll();
		}

		public void Save(bool bCommit)
		{
			try
			{
				_bDuringSave = true;
				// Only a modifiable copy is written, with bCommit passed on; a read-only cache is
				// left as it is.
				if (_metaObject != null && _metaObject.IsToModify)
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
					// After writing, the copy is dropped, so later reads load the stored object
					// again. If SetObject throws, this line is skipped and the copy stays cached.
					_metaObject = null;
				}
			}
			finally
			{
				_bDuringSave = false;
			}
		}

		public IMetaObject GetObjectToRead()
		{
			// Loads only when nothing is cached, so a modifiable copy, if held, is returned
			// instead.
			if (_metaObject == null)
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			return _metaObject;
		}

		public IMetaObject GetObjectToModify()
		{
			try
			{
				// An existing modifiable copy is reused, so all actions until the next Save change
				// the same copy.
				if (_metaObject != null && _metaObject.IsToModify)
					return _metaObject;
				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				// Any failure to get a modifiable copy yields null, which callers treat as a
				// read-only object; the previous cache stays as it was.
				return null;
			}
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		/// <summary>
		/// Brings up the tab and the control that an HMISourcePosition names.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			// Maps a source position to its control; nLength is not used, and a position not
			// listed here selects nothing.
			Control control = null;
			if (nPosition == HMISourcePosition.MissingStartVisu)
				control = _tbStartVisu;
			else if (nPosition == HMISourcePosition.DeviceConfiguration)
				control = _btSelectDeviceType;
			else if (nPosition == HMISourcePosition.MissingDeviceCommunication)
				control = _btSelectDevice;
			else if (nPosition == HMISourcePosition.MissingScanPlcName)
				control = _tbPlcName;
			else if (nPosition == HMISourcePosition.MissingScanPlcId)
				control = _tbPlcTargetId;
			else if (nPosition == HMISourcePosition.MissingScanPlcVersion)
				control = _tbPlcTargetVersion;
			else if (nPosition == HMISourcePosition.MissingScanPlcParentAddr)
				control = _tbPlcChildOf;

			if (control != null)
			{
				// Walks up the parents because most controls sit inside group boxes: _tbPlcName
				// goes through _gbNetworkScan to the communication tab.
				for (Control parent = control.Parent; parent != null; parent = parent.Parent)
				{
					if (parent is TabPage)
					{
						_tabControl.SelectedTab = (TabPage)parent;
						break;
					}
				}
				control.Focus();
			}
		}

		public void GetSelection(out long nPosition, out int nLength)
		{
			// This editor reports no selection: both values are always zero.
			nPosition = 0;
			nLength = 0;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			// The sign of the difference orders two positions: 5 and 3 give 2, so the first comes
			// after the second.
			return (int)(nPosition1 - nPosition2);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Only undo and redo are enabled, and only as this editor's own undo manager allows
			// them.
			if (commandGuid == Guids.EditUndo)
				return _undoMgr.CanUndo;
			if (commandGuid == Guids.EditRedo)
				return _undoMgr.CanRedo;
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// The HMIObjectToModify check takes a modifiable copy before the action runs; on a
			// read-only object, undo and redo do nothing.
			if (commandGuid == Guids.EditUndo && HMIObjectToModify != null)
				_undoMgr.Undo();
			else if (commandGuid == Guids.EditRedo && HMIObjectToModify != null)
				_undoMgr.Redo();
		}

		#endregion IEditor

		#region IView

		public Control[] Panes
		{
			// This view has no extra panes.
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		public Icon SmallIcon
		{
			get { return Icons.HMIIconSmall; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			// Both texts are looked up on each call from the object manager, so a renamed object
			// shows its new name.
			get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
		}

		public string Caption
		{
			get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name; }
		}

		public DockingPosition DefaultDockingPosition
		{
			// Floating is both the default and the only allowed docking position.
			get { return DockingPosition.Floating; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Floating; }
		}

		#endregion IView

		public override bool Equals(object obj)
		{
			HMIVisualizationEditor other = obj as HMIVisualizationEditor;
			// Two editors on the same project and object are equal, whatever their state.
			return other != null && _nProjectHandle == other._nProjectHandle && _objectGuid == other._objectGuid;
		}

		public override int GetHashCode()
		{
			// Combines both identity fields, as Equals does, so equal editors give equal hash
			// codes.
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
		}

		#region Refresh methods called by the undo actions

		/// <summary>
		/// Reloads every control from the stored object; each Refresh method reads through
		/// HMIObjectToRead.
		/// </summary>
		private void RefreshAll()
		{
			RefreshStartVisu();
			RefreshScaleType();
			RefreshAntialiasing();
			RefreshBuildTimeInfo();
			RefreshBuildTypeInfo();
			RefreshStyles();
			RefreshSelectedDeviceType();
			RefreshHmiCommPath();
			RefreshSourceCommunicationType();
			RefreshLoginType();
			RefreshLoginUsername();
			RefreshLoginPassword();
			RefreshSourceCommunicationScanSettings();
		}

		/// <summary>
		/// Sets controls from the object without turning the change events into new actions.
		/// </summary>
		private void Refresh(Action update)
		{
			// The old value is restored, not false, so a Refresh nested in another keeps the outer
			// suppression until the outer one ends.
			bool bOld = _bDuringRefresh;
			try
			{
				_bDuringRefresh = true;
				update();
			}
			finally
			{
				_bDuringRefresh = bOld;
			}
		}

		public void RefreshStartVisu()
		{
			Refresh(() => _tbStartVisu.Text = ViewSettingsToRead.StartVisu);
		}

		public void RefreshScaleType()
		{
			Refresh(() =>
			{
				// Exactly one radio button ends up checked, as CurrentScaleType returns one of the
				// three types.
				ScaleType scaleType = CurrentScaleType;
				_rbFixed.Checked = scaleType == ScaleType.Fixed;
				_rbIsotropic.Checked = scaleType == ScaleType.Isotropic;
				_rbAnisotropic.Checked = scaleType == ScaleType.Anisotropic;
			});
		}

		public void RefreshAntialiasing()
		{
			Refresh(() => _cbAntialiasing.Checked = ViewSettingsToRead.AntiAliasing);
		}

		public void RefreshBuildTimeInfo()
		{
			Refresh(() =>
			{
				HMIBuildTime buildTime = HMIObjectToRead.BuildTime;
				// Two checkboxes encode the build time: AfterDownloadNoBootProjectChange checks
				// only the first, AfterDownloadMayChangeBootProject both, OnlyBootProject only the
				// second, and any other value neither.
				_cbBuildAfterDownload.Checked = buildTime == HMIBuildTime.AfterDownloadNoBootProjectChange || buildTime == HMIBuildTime.AfterDownloadMayChangeBootProject;
				_cbBuildForBootProject.Checked = buildTime == HMIBuildTime.AfterDownloadMayChangeBootProject || buildTime == HMIBuildTime.OnlyBootProject;
			});
		}

		public void RefreshBuildTypeInfo()
		{
			Refresh(() =>
			{
				HMIBuildType buildType = HMIObjectToRead.BuildType.BuildType;
				// Download is checked for every build type except
				// DownloadApplicationAndBootProject; start after download is checked only for its
				// own type and enabled only while download is checked.
				_cbDownloadApplication.Checked = buildType != HMIBuildType.DownloadApplicationAndBootProject;
				_cbStartAfterDownload.Checked = buildType == HMIBuildType.DownloadApplicationAndStartAfterDownload;
				_cbStartAfterDownload.Enabled = _cbDownloadApplication.Checked;
			});
		}

		/// <summary>
		/// Lists the installed styles, and the stored style when it is not installed.
		/// </summary>
		public void RefreshStyles()
		{
			Refresh(() =>
			{
				IHMIVisualizationObject2 hmi2 = HMIObjectToRead as IHMIVisualizationObject2;
				// Objects without IHMIVisualizationObject2 have no style, so the label and combo
				// box are hidden.
				_lbStyle.Visible = _cbStyle.Visible = hmi2 != null;
				if (hmi2 == null)
					return;

				// The list is rebuilt on each refresh, with the no-style entry first as the
				// fallback selection.
				_cbStyle.Items.Clear();
				_cbStyle.Items.Add(new NoStyleItem());
				IStyleListItem selected = null;
				foreach (IStyleListItem item in APEnvironment.StyleListHelper.GetStyleListItems(OptionsHelper.DisplayAllStyleVersions))
				{
					_cbStyle.Items.Add(item);
					if (item.DisplayNameToStore == hmi2.VisualizationStyle)
						selected = item;
				}
				// A stored style that matches no installed item is added as an unavailable entry
				// and selected, so the stored value stays visible; with no stored style and no
				// match, index 0 is selected.
				if (!string.IsNullOrEmpty(hmi2.VisualizationStyle) && selected == null)
				{
					selected = new UnavailableStyleItem(hmi2.VisualizationStyle);
					_cbStyle.Items.Add(selected);
				}
				_cbStyle.SelectedItem = selected ?? _cbStyle.Items[0];
			});
		}

		public void RefreshSelectedDeviceType()
		{
			Refresh(() =>
			{
				IDeviceIdentification deviceId = HMIObjectToRead.HMIDeviceIdentification;
				// Without a device type, null is passed to the info control.
				IDeviceDescription description = deviceId != null ? APEnvironment.DeviceRepository.GetDevice(deviceId) : null;
				_deviceInfo.SetDeviceToDisplay(description, false);
			});
		}

		public void RefreshHmiCommPath()
		{
			Refresh(() =>
			{
				ICommunicationSettings commSettings = HMIObjectToRead.HMICommunicationSettings;
				_tbGateway.Text = commSettings.GatewayName;
				_tbDeviceName.Text = commSettings.DeviceName;
				// A missing address shows as empty text.
				_tbDeviceAddress.Text = commSettings.DeviceAddress != null ? commSettings.DeviceAddress.ToString() : string.Empty;
			});
		}

		public void RefreshSourceCommunicationType()
		{
			Refresh(() =>
			{
				HMISourceCommunicationType communicationType = HMIObjectToRead.HMI2PlcCommunicationSettings.CommunicationType;
				_cbCommunicationType.SelectedItem = communicationType;
				// The network scan group is enabled only for NetworkScan communication.
				_gbNetworkScan.Enabled = communicationType == HMISourceCommunicationType.NetworkScan;
			});
		}

		public void RefreshLoginType()
		{
			Refresh(() =>
			{
				HMISourceCommunicationLoginType loginType = HMIObjectToRead.HMI2PlcCommunicationSettings.LoginSettings.LoginType;
				_cbLoginType.SelectedItem = loginType;
				// User name and password are enabled only for UseCredentials login.
				_tbUser.Enabled = _tbPassword.Enabled = loginType == HMISourceCommunicationLoginType.UseCredentials;
			});
		}

		public void RefreshLoginUsername()
		{
			Refresh(() => _tbUser.Text = HMIObjectToRead.HMI2PlcCommunicationSettings.LoginSettings.Credentials.Username);
		}

		public void RefreshLoginPassword()
		{
			Refresh(() => _tbPassword.Text = HMIObjectToRead.HMI2PlcCommunicationSettings.LoginSettings.Credentials.Password);
		}

		public void RefreshSourceCommunicationScanSettings()
		{
			Refresh(() =>
			{
				IHMISourceCommunicationNetworkScanSettings2 scanSettings = ScanSettingsToRead;
				HMISourceCommunicationNetworkScanFlags flags = scanSettings.ScanFlags;
				// Each flag bit sets one control: flags PlcName and PlcTargetId check _cbPlcName
				// and _rbPlcTargetId and clear the other three.
				_cbPlcName.Checked = (flags & HMISourceCommunicationNetworkScanFlags.PlcName) != 0;
				_rbPlcTargetType.Checked = (flags & HMISourceCommunicationNetworkScanFlags.PlcTargetType) != 0;
				_rbPlcTargetId.Checked = (flags & HMISourceCommunicationNetworkScanFlags.PlcTargetId) != 0;
				_cbPlcTargetVersion.Checked = (flags & HMISourceCommunicationNetworkScanFlags.PlcTargetVersion) != 0;
				_cbPlcChildOf.Checked = (flags & HMISourceCommunicationNetworkScanFlags.PlcChildOf) != 0;
				_tbPlcName.Text = scanSettings.PlcName;
				_tbPlcTargetType.Text = scanSettings.PlcTargetType;
				_tbPlcTargetId.Text = scanSettings.PlcTargetId;
				_tbPlcTargetVersion.Text = scanSettings.PlcTargetVersion;
				_tbPlcChildOf.Text = scanSettings.PlcChildOf;
			});
		}

		#endregion Refresh methods called by the undo actions

		private ScaleType CurrentScaleType
		{
			get
			{
				ICommonVisualizationClientViewSettings3 viewSettings = ViewSettingsToRead;
				// Without best fit the scale is fixed; with it, only version 4 settings can report
				// isotropic, so older settings always read as anisotropic.
				if (!viewSettings.BestFit)
					return ScaleType.Fixed;
				ICommonVisualizationClientViewSettings4 viewSettings4 = viewSettings as ICommonVisualizationClientViewSettings4;
				return viewSettings4 != null && viewSettings4.ScaleTypeIsotropic ? ScaleType.Isotropic : ScaleType.Anisotropic;
			}
		}

		private IHMISourceCommunicationNetworkScanSettings2 ScanSettingsToRead
		{
			// The cast throws InvalidCastException if the scan settings do not implement version
			// 2.
			get { return (IHMISourceCommunicationNetworkScanSettings2)HMIObjectToRead.HMI2PlcCommunicationSettings.ScanSettings; }
		}

		/// <summary>
		/// Applies the action and records it; on a read-only object the controls go back to the
		/// stored values.
		/// </summary>
		private void PerformUndoAction(AbstractUndoAction action)
		{
			// Reading HMIObjectToModify takes the modifiable copy here; when none can be had, the
			// controls go back to the stored values so the edit does not stay on screen.
			if (HMIObjectToModify == null)
			{
				RefreshAll();
				return;
			}
			// The action is applied before it is recorded, so the manager's first undo reverses a
			// change already made.
			action.Redo();
			_undoMgr.AddAction(action);
		}

		#region Control event handlers

		private void _tbStartVisu_TextChanged(object sender, EventArgs e)
		{
			// Also runs when _btStartVisu_Click writes a selection into the box, so both ways
			// record the same action.
			string stOld = ViewSettingsToRead.StartVisu;
			if (!_bDuringRefresh && stOld != _tbStartVisu.Text)
				PerformUndoAction(new ChangeStartVisualizationAction(this, _tbStartVisu.Text, stOld));
		}

		private void _btStartVisu_Click(object sender, EventArgs e)
		{
			IMetaObject metaObject = GetObjectToRead();
			// The input assistant searches from the parent object; null means the choice was
			// cancelled and nothing changes.
			string stSelection = Utilities.SelectStartVisualizationByInputAssistant(_nProjectHandle, metaObject.ParentObjectGuid, this);
			if (stSelection != null)
				_tbStartVisu.Text = stSelection;
		}

		private void ScaleType_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton radioButton = (RadioButton)sender;
			// Switching buttons raises CheckedChanged on both the old and the new one; only the
			// newly checked one goes on.
			if (_bDuringRefresh || !radioButton.Checked)
				return;

			ScaleType newType = radioButton == _rbIsotropic ? ScaleType.Isotropic : radioButton == _rbAnisotropic ? ScaleType.Anisotropic : ScaleType.Fixed;
			ScaleType oldType = CurrentScaleType;
			if (newType == oldType)
				return;
			// Version 4 settings record the scale type itself; older ones record only best fit, so
			// choosing isotropic there sets best fit and then reads back as anisotropic.
			if (ViewSettingsToRead is ICommonVisualizationClientViewSettings4)
				PerformUndoAction(new ChangeIsotropicAction(this, newType, oldType));
			else
				PerformUndoAction(new ChangeBestFitAction(this, newType != ScaleType.Fixed, oldType != ScaleType.Fixed));
		}

		private void _cbAntialiasing_CheckedChanged(object sender, EventArgs e)
		{
			bool bOld = ViewSettingsToRead.AntiAliasing;
			if (!_bDuringRefresh && bOld != _cbAntialiasing.Checked)
				PerformUndoAction(new ChangeAntialiasingAction(this, _cbAntialiasing.Checked, bOld));
		}

		private void BuildTime_CheckedChanged(object sender, EventArgs e)
		{
			// Records the state of both checkboxes with the old build time, without checking
			// whether they already match it.
			if (!_bDuringRefresh)
				PerformUndoAction(new AssignBuildTimeAction(this, _cbBuildAfterDownload.Checked, _cbBuildForBootProject.Checked, HMIObjectToRead.BuildTime));
		}

		private void BuildType_CheckedChanged(object sender, EventArgs e)
		{
			// Same as for build time: both checkboxes and the old build type are recorded on every
			// change.
			if (!_bDuringRefresh)
				PerformUndoAction(new AssignBuildTypeAction(this, _cbDownloadApplication.Checked, _cbStartAfterDownload.Checked, HMIObjectToRead.BuildType.BuildType));
		}

		private void _cbStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			IStyleListItem item = _cbStyle.SelectedItem as IStyleListItem;
			IHMIVisualizationObject2 hmi2 = HMIObjectToRead as IHMIVisualizationObject2;
			// A selection equal to the stored style, an object without styles, or an entry that is
			// not an IStyleListItem records nothing.
			if (_bDuringRefresh || item == null || hmi2 == null || item.DisplayNameToStore == hmi2.VisualizationStyle)
				return;
			PerformUndoAction(new AssignVisualizationStyleAction(this, item.DisplayNameToStore, hmi2.VisualizationStyle));
		}

		/// <summary>
		/// The device type is chosen in the device catalogue.
		/// </summary>
		private void _btSelectDeviceType_Click(object sender, EventArgs e)
		{
			// Without a catalogue, or when the selection is cancelled and returns null, nothing is
			// recorded.
			IDeviceCatalogue catalogue = APEnvironment.TryCreateFirstDeviceCatalogue();
			if (catalogue == null)
				return;
			IDeviceIdentification deviceId = catalogue.SelectDevice(this);
			if (deviceId != null)
				PerformUndoAction(new AssignDeviceTypeUndoAction(this, deviceId, HMIObjectToRead.HMIDeviceIdentification));
		}

		/// <summary>
		/// The communication path is chosen with the select device service; a custom service of the
		/// host takes precedence.
		/// </summary>
		private void _btSelectDevice_Click(object sender, EventArgs e)
		{
			// A custom select-device service of the host is used first; the default is created
			// only when there is none.
			ISelectDeviceService service = Common.GetCustomSelectDeviceProvider() ?? APEnvironment.TryCreateSelectDeviceService();
			if (service == null)
				return;
			IGateway gateway;
			string stDeviceName;
			IDeviceAddress address;
			if (service.SelectDevice(this, out gateway, out stDeviceName, out address))
				PerformUndoAction(new AssignHMICommUndoAction(this, gateway, stDeviceName, address, HMIObjectToRead.HMICommunicationSettings));
		}

		private void _cbCommunicationType_SelectedIndexChanged(object sender, EventArgs e)
		{
			HMISourceCommunicationType oldType = HMIObjectToRead.HMI2PlcCommunicationSettings.CommunicationType;
			// The pattern match skips a selection that is null or not of the enum type.
			if (!_bDuringRefresh && _cbCommunicationType.SelectedItem is HMISourceCommunicationType newType && newType != oldType)
				PerformUndoAction(new ChangeCommunicationTypeAction(this, newType, oldType));
		}

		private void _cbLoginType_SelectedIndexChanged(object sender, EventArgs e)
		{
			HMISourceCommunicationLoginType oldType = HMIObjectToRead.HMI2PlcCommunicationSettings.LoginSettings.LoginType;
			if (!_bDuringRefresh && _cbLoginType.SelectedItem is HMISourceCommunicationLoginType newType && newType != oldType)
				PerformUndoAction(new ChangeCommunicationLoginTypeAction(this, newType, oldType));
		}

		private void _tbUser_TextChanged(object sender, EventArgs e)
		{
			string stOld = HMIObjectToRead.HMI2PlcCommunicationSettings.LoginSettings.Credentials.Username;
			if (!_bDuringRefresh && stOld != _tbUser.Text)
				PerformUndoAction(new ChangeCommunicationLoginUsername(this, _tbUser.Text, stOld));
		}

		private void _tbPassword_TextChanged(object sender, EventArgs e)
		{
			string stOld = HMIObjectToRead.HMI2PlcCommunicationSettings.LoginSettings.Credentials.Password;
			if (!_bDuringRefresh && stOld != _tbPassword.Text)
				PerformUndoAction(new ChangeCommunicationLoginPassword(this, _tbPassword.Text, stOld));
		}

		private void ScanFlag_CheckedChanged(object sender, EventArgs e)
		{
			if (_bDuringRefresh)
				return;
			HMISourceCommunicationNetworkScanFlags oldFlags = ScanSettingsToRead.ScanFlags;
			// The two radio buttons share one mask of both bits; the action gets the mask and the
			// chosen bit, and unchecking the other button records nothing.
			if (sender == _rbPlcTargetType || sender == _rbPlcTargetId)
			{
				// The target is identified either by its type or by its id.
				if (!((RadioButton)sender).Checked)
					return;
				HMISourceCommunicationNetworkScanFlags flag = sender == _rbPlcTargetType ? HMISourceCommunicationNetworkScanFlags.PlcTargetType : HMISourceCommunicationNetworkScanFlags.PlcTargetId;
				PerformUndoAction(new AssignScanFlagsWithMaskAction(this, HMISourceCommunicationNetworkScanFlags.PlcTargetType | HMISourceCommunicationNetworkScanFlags.PlcTargetId, flag, oldFlags));
				return;
			}

			// Any other sender is one of the three checkboxes; a sender that is neither _cbPlcName
			// nor _cbPlcTargetVersion maps to PlcChildOf.
			CheckBox checkBox = (CheckBox)sender;
			HMISourceCommunicationNetworkScanFlags flagToSet = checkBox == _cbPlcName ? HMISourceCommunicationNetworkScanFlags.PlcName
				: checkBox == _cbPlcTargetVersion ? HMISourceCommunicationNetworkScanFlags.PlcTargetVersion
				: HMISourceCommunicationNetworkScanFlags.PlcChildOf;
			// Records the checkbox state and its bit together with the flags as they stood before.
			PerformUndoAction(new AssignScanFlagAction(this, checkBox.Checked, flagToSet, oldFlags));
		}

		private void _tbPlcName_TextChanged(object sender, EventArgs e)
		{
			// The scan text handlers below each compare with the stored value, so a Refresh that
			// writes the same text records nothing.
			string stOld = ScanSettingsToRead.PlcName;
			if (!_bDuringRefresh && stOld != _tbPlcName.Text)
				PerformUndoAction(new AssignScanPlcNameAction(this, _tbPlcName.Text, stOld));
		}

		private void _tbPlcTargetType_TextChanged(object sender, EventArgs e)
		{
			string stOld = ScanSettingsToRead.PlcTargetType;
			if (!_bDuringRefresh && stOld != _tbPlcTargetType.Text)
				PerformUndoAction(new AssignScanPlcTypeAction(this, _tbPlcTargetType.Text, stOld));
		}

		private void _tbPlcTargetId_TextChanged(object sender, EventArgs e)
		{
			string stOld = ScanSettingsToRead.PlcTargetId;
			if (!_bDuringRefresh && stOld != _tbPlcTargetId.Text)
				PerformUndoAction(new AssignScanPlcIdAction(this, _tbPlcTargetId.Text, stOld));
		}

		private void _tbPlcTargetVersion_TextChanged(object sender, EventArgs e)
		{
			string stOld = ScanSettingsToRead.PlcTargetVersion;
			if (!_bDuringRefresh && stOld != _tbPlcTargetVersion.Text)
				PerformUndoAction(new AssignScanPlcVersionAction(this, _tbPlcTargetVersion.Text, stOld));
		}

		private void _tbPlcChildOf_TextChanged(object sender, EventArgs e)
		{
			string stOld = ScanSettingsToRead.PlcChildOf;
			if (!_bDuringRefresh && stOld != _tbPlcChildOf.Text)
				PerformUndoAction(new AssignScanPlcChildOfAddrAction(this, _tbPlcChildOf.Text, stOld));
		}

		#endregion Control event handlers
	}
}
