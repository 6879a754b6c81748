/*
 * Represents one group as a root row of a tree-table and maps column indexes to the group's
 * properties. It uses one column layout when the page is not RTS-based and another when it is.
 * Reads go straight to the wrapped group, while each edit builds a copy through
 * IVisuGroupList2.Create, changes one field on it and hands it to VisuGroupsModel, whose events
 * decide what happens to the stored data. Renaming differs: depending on whether the row is the
 * empty placeholder and whether the new name is empty, it can add, delete or replace a group. The
 * row's children are the group's user members, built lazily and cached until refilled.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
	#region namespace imports

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.VisualObject;
	using System.Diagnostics;

	#endregion

	public class VisuGroupNode : ITreeTableNode {
		private IVisuGroup _group;
		private VisuGroupsModel _model;
		private VisuUserManagementPage _parent;
		/// <summary>
		/// Cached member rows; null until FillChildren first runs, and null again after
		/// RefillChildren clears it.
		/// </summary>
		private ITreeTableNode[] _childNodes;

		#region constant member data
		/// <summary>
		/// Legacy layout indexes; they follow the order in which VisuGroupsModel adds its columns
		/// when the page is not RTS-based, with RightChangeUser at 3.
		/// </summary>
		public const int COLIDX_NAME = 0;
		public const int COLIDX_AUTOLOGOFF = 1;
		public const int COLIDX_LOGOFFTIME = 2;
		public const int COLIDX_RIGHTCHANGEUSER = 3;
		public const int COLIDX_DESCRIPTION = 4;
		public const int COLIDX_ID = 5;

		/// <summary>
		/// RTS-based layout: RightChangeUser is absent, so Description and Id each move up one
		/// place and the group mapping column takes index 5.
		/// </summary>
		public const int COLIDX_NAME_RTS = 0;
		public const int COLIDX_AUTOLOGOFF_RTS = 1;
		public const int COLIDX_LOGOFFTIME_RTS = 2;
		public const int COLIDX_DESCRIPTION_RTS = 3;
		public const int COLIDX_ID_RTS = 4;
		public const int COLIDX_MAPPING_RTS = 5;
        #endregion constant member data

        /// <summary>
        /// Static, so the icons are created once and shared by every node.
        /// </summary>
        private static Image IMAGE_GROUP = Bitmap.FromHicon(Icons.UsersAndGroupsSmall.Handle);
		private static Image IMAGE_GROUP_NONE = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisuGroupNode), "PELTELOR.ElreVia.VisualManagerEditor.Resources.GroupNoneSmall.ico").Handle);
		/// <summary>
		/// Both lists are readonly and the setters copy into them, so each node keeps its own list
		/// even when one source list is assigned to many nodes.
		/// </summary>
		private readonly LList<string> _rtsGroups = new LList<string>();
		private readonly LList<string> _ownGroups = new LList<string>();

		/// <summary>
		/// The group is required; model and page are stored unchecked, but GetValue, SetValue and
		/// IsEditable dereference the page.
		/// </summary>
		public VisuGroupNode(IVisuGroup group, VisuGroupsModel model, VisuUserManagementPage page) {
			if (group == null) {
				throw new ArgumentNullException("group");
			}
			_group = group;
			_model = model;
			_parent = page;
		}

		#region ITreeTableNode Member

		/// <summary>
		/// Leaves group, model and page null; of these only the group can be assigned later,
		/// through Group.
		/// </summary>
		public VisuGroupNode() {
		}

		public IVisuGroup Group {
			get {
				return _group;
			}
			set {
				_group = value;
			}
		}

		/// <summary>
		/// Building the children on first access makes the count available; a group with no members
		/// reports false.
		/// </summary>
		public bool HasChildren {
			get {
				FillChildren();
				return _childNodes.Count() == 0 ? false : true;
			}
		}

		public int ChildCount {
			get {
				FillChildren();
				Debug.Assert(_childNodes != null);
				return _childNodes.Length;
			}
		}

		/// <summary>
		/// Resolves the index through the mode check so callers need not know the layout; with the
		/// constants as defined, both layouts give 2 here and 0 for Name.
		/// </summary>
		public int ColId_LogoffTime {
			get {
				if (!this._parent.IsUsedAsRtsBased()) {
					return COLIDX_LOGOFFTIME;
				}
				return COLIDX_LOGOFFTIME_RTS;
			}
		}

		public int ColId_Name {
			get {
				if (!this._parent.IsUsedAsRtsBased()) {
					return COLIDX_NAME;
				}
				return COLIDX_NAME_RTS;
			}
		}

		public LList<string> RtsGroups {
			get {
				return _rtsGroups;
			}
			// Replaces the contents rather than the reference, keeping the readonly list instance.
			set {
				_rtsGroups.Clear();
				_rtsGroups.AddRange(value);
			}
		}

		public LList<string> OwnGroups {
			get {
				return _ownGroups;
			}
			set {
				_ownGroups.Clear();
				_ownGroups.AddRange(value);
			}
		}

		/// <summary>
		/// Skips duplicates, so calling it on every node with the same name adds that name at most
		/// once per node.
		/// </summary>
		public void AddOwnGroupSingle(string group) {
			if(!_ownGroups.Contains(group)) {
				_ownGroups.Add(group);
			}
		}

		/// <summary>
		/// The mode is rechecked on every call, so one index can mean different columns: 3 is
		/// RightChangeUser in legacy mode but Description when RTS-based.
		/// </summary>
		public object GetValue(int nColumnIndex) {
			if (!this._parent.IsUsedAsRtsBased()) {
				return GetValueLegacyMode(nColumnIndex);
			}
			return GetValueRtsMode(nColumnIndex);
		}

		private object GetValueLegacyMode(int nColumnIndex) {
			switch (nColumnIndex) {
				case COLIDX_NAME:
					return GetValue_Name();
				case COLIDX_AUTOLOGOFF:
					return _group.AutoLogOff;
				case COLIDX_LOGOFFTIME:
					return GetValue_LogoffTime();
				case COLIDX_RIGHTCHANGEUSER:
					return _group.RightToChangeUser;
				case COLIDX_DESCRIPTION:
					return _group.Description;
				case COLIDX_ID:
					return GetValue_Id();
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		private object GetValueRtsMode(int nColumnIndex) {
			switch (nColumnIndex) {
				case COLIDX_NAME_RTS:
					return GetValue_Name();
				case COLIDX_AUTOLOGOFF_RTS:
					return _group.AutoLogOff;
				case COLIDX_LOGOFFTIME_RTS:
					return GetValue_LogoffTime();
				case COLIDX_DESCRIPTION_RTS:
					return _group.Description;
				case COLIDX_ID_RTS:
					return GetValue_Id();
				case COLIDX_MAPPING_RTS:
					return GetValue_Mapping();
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// An empty name, as on the placeholder row, shows no icon; the reserved group "None" gets
		/// its own icon and every other name gets the standard group icon.
		/// </summary>
		private object GetValue_Name() {
			if (_group.Name == string.Empty) {
				return new IconLabelTreeTableViewCellData(null, string.Empty);
			}
			return new IconLabelTreeTableViewCellData(_group.Name.Equals("None") ? IMAGE_GROUP_NONE : IMAGE_GROUP, _group.Name);
		}

		private object GetValue_LogoffTime() {
			return Utilities.FormatTimeAndUnit(_group.LogOffTimeUnit, _group.LogOffTimeValue);
		}

		private object GetValue_Id() {
			// A negative Id is shown as an empty cell instead of the number.
			if (_group.Id < 0) {
				return string.Empty;
			}
			return _group.Id.ToString();
		}

		/// <summary>
		/// Only an IVisuGroup2 with a non-empty mapped name shows the RTS group icon and that name;
		/// anything else yields an empty cell.
		/// </summary>
		private object GetValue_Mapping() {
			var result = new IconLabelTreeTableViewCellData(null, string.Empty);

			var group2 = _group as IVisuGroup2;
			if (group2 != null) {
				if (!string.IsNullOrEmpty(group2.MappedGroupName)) {
					result = new IconLabelTreeTableViewCellData(Bitmap.FromHicon(_parent.RtsGroupIcon.Handle), group2.MappedGroupName);
				}
			}

			return result;
		}

		public void SetValue(int nColumnIndex, object value) {
			if (!this._parent.IsUsedAsRtsBased()) {
				SetValueLegacyMode(nColumnIndex, value);
				return;
			}
			SetValueRtsMode(nColumnIndex, value);
		}

		/// <summary>
		/// Each setter below works on a copy and reports it to the model; there is no case for Id,
		/// so writing it throws like an unknown index.
		/// </summary>
		public void SetValueLegacyMode(int nColumnIndex, object value) {
			IVisuUserManagement userMgmt = _parent.GetUserMgmt(false);
			switch (nColumnIndex) {
				case COLIDX_NAME:
					SetValue_Name(value, userMgmt);
					break;
				case COLIDX_AUTOLOGOFF:
					SetValue_AutoLogoff(value, userMgmt, COLIDX_LOGOFFTIME);
					break;
				case COLIDX_LOGOFFTIME:
					SetValue_LogoffTime(value, userMgmt);
					break;
				case COLIDX_RIGHTCHANGEUSER:
					SetValue_RightChange(value, userMgmt);
					break;
				case COLIDX_DESCRIPTION:
					SetValue_Description(value, userMgmt);
					break;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValueRtsMode(int nColumnIndex, object value) {
			IVisuUserManagement userMgmt = _parent.GetUserMgmt(false);
			switch (nColumnIndex) {
				case COLIDX_NAME_RTS:
					SetValue_Name(value, userMgmt);
					break;
				case COLIDX_AUTOLOGOFF_RTS:
					SetValue_AutoLogoff(value, userMgmt, COLIDX_LOGOFFTIME_RTS);
					break;
				case COLIDX_LOGOFFTIME_RTS:
					SetValue_LogoffTime(value, userMgmt);
					break;
				case COLIDX_DESCRIPTION_RTS:
					SetValue_Description(value, userMgmt);
					break;
				case COLIDX_MAPPING_RTS:
					SetValue_Mapping(value, userMgmt);
					break;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Rejects a null value, and silently ignores values that are not icon-label cell data and
		/// names that fail NameIsValidValue.
		/// </summary>
		private void SetValue_Name(object value, IVisuUserManagement userMgmtObject) {
			if (value == null) {
				throw new ArgumentNullException("value");
			}

			if (!(value is IconLabelTreeTableViewCellData)) {
				return;
			}

			string newValue = (value as IconLabelTreeTableViewCellData).Label.ToString();
			if (newValue == null) {
				throw new ArgumentNullException("value");
			}

			if (!NameIsValidValue(newValue)) {
				return;
			}

			bool deleteGroup = false;//true only if a existing group is deleted
			// A case-only change, e.g. "Admin" to "admin", skips the uniqueness check, which
			// compares ignoring case and would match the group itself.
			if (!_group.Name.Equals(newValue)) {
				if (!_group.Name.Equals(newValue, StringComparison.OrdinalIgnoreCase)) {
					if (!string.IsNullOrEmpty(newValue)) {
						if (!CheckValidGroupNameForNewGroup(newValue)) {
							return;
						}
					} else {//Group becomes deleted/empty
						deleteGroup = true;
					}
				}
			} else {
				return;//Identical name, don't change anything
			}

			bool isEmptyGroup = _group.IsEmpty;//New group (only one group can be empty while editing, because otherwise it would not be shown)
			IVisuGroup newGroup = null;
			// The placeholder row gets a real group created with the typed name before the outcome
			// is decided.
			if (isEmptyGroup) {
				newGroup = userMgmtObject.GetGroups().Create(newValue);
			}
			if (isEmptyGroup && isEmptyGroup == deleteGroup) {
				return;//Empty Group becomes again empty (F2->Escape)
			}

			// Three outcomes: a placeholder given a name becomes an added group, a real group
			// given an empty name is deleted, and any other rename creates a group with the new
			// name and passes it as the change.
			if (isEmptyGroup) {
				_model.RaiseGroupAdded(this, newGroup);
			} else if (deleteGroup) {
				_model.RaiseGroupDeleted(this);
			} else {
				newGroup = userMgmtObject.GetGroups().Create(newValue);
				_model.RaiseGroupChanged(this, newGroup);
			}
		}

		/// <summary>
		/// The cell value is cast straight to bool, so a non-bool value throws
		/// InvalidCastException.
		/// </summary>
		private void SetValue_AutoLogoff(object value, IVisuUserManagement userMgmtObject, int columnId) {
			IVisuGroup2 groupToChange = CreateGroup(userMgmtObject, _group);
			groupToChange.AutoLogOff = (bool) value;
			_model.RaiseGroupChanged(this, groupToChange);
			_model.GetColumnRenderer(columnId);
		}

		private void SetValue_LogoffTime(object value, IVisuUserManagement userMgmtObject) {
			// Expects "<number> <unit>" split on a single space, e.g. "30 seconds" gives 30 and
			// seconds; any other number of parts leaves 0 minutes, and an unknown unit keeps
			// minutes.
			string[] value_array = value.ToString().Split(' ');
			int timeValue = 0;
			TimeUnit timeUnit = TimeUnit.minutes;
			if (value_array.Length == 2) {
				try {
					timeValue = Convert.ToInt32(value_array[0]);
				} catch (OverflowException) {
					timeValue = 0;
					throw new OverflowException("Value is too big");
				}
				if (value_array[1] == TimeUnit.seconds.ToString()) {
					timeUnit = TimeUnit.seconds;
				} else if (value_array[1] == TimeUnit.minutes.ToString()) {
					timeUnit = TimeUnit.minutes;
				} else if (value_array[1] == TimeUnit.hours.ToString()) {
					timeUnit = TimeUnit.hours;
				} else if (value_array[1] == TimeUnit.Milliseconds.ToString()) {
					timeUnit = TimeUnit.Milliseconds;
				}
			}
			IVisuGroup2 groupToChange = CreateGroup(userMgmtObject, _group);
			groupToChange.LogOffTimeValue = timeValue;
			groupToChange.LogOffTimeUnit = timeUnit;
			_model.RaiseGroupChanged(this, groupToChange);
		}

		private void SetValue_RightChange(object value, IVisuUserManagement userMgmtObject) {
			IVisuGroup2 groupToChange = CreateGroup(userMgmtObject, _group);
			groupToChange.RightToChangeUser = (bool) value;
			_model.RaiseGroupChanged(this, groupToChange);
		}

		private void SetValue_Description(object value, IVisuUserManagement userMgmtObject) {
			IVisuGroup2 groupToChange = CreateGroup(userMgmtObject, _group);
			groupToChange.Description = value.ToString();
			_model.RaiseGroupChanged(this, groupToChange);
		}

		/// <summary>
		/// A mapping name not in the RTS group list is added, through the model, to the OwnGroups
		/// of every node.
		/// </summary>
		private void SetValue_Mapping(object value, IVisuUserManagement userMgmtObject) {
			string cellValue = value.ToString();
			if (!RtsGroups.Contains(cellValue)) {
				_model.AddOwnGroupSingle(cellValue);
			}

			IVisuGroup2 groupToChange = CreateGroup(userMgmtObject, _group);
			groupToChange.MappedGroupName = cellValue;

			_model.RaiseGroupChanged(this, groupToChange);
		}

		/// <summary>
		/// Builds the editable copy through IVisuGroupList2; if the group list or the group lacks
		/// the extended interface, it throws ArgumentNullException naming the argument that failed.
		/// </summary>
		private IVisuGroup2 CreateGroup(IVisuUserManagement userMgmtObject, IVisuGroup group) {
			if (userMgmtObject.GetGroups() is IVisuGroupList2) {
				if (group is IVisuGroup2) {
					var createdGroup = ((IVisuGroupList2)(userMgmtObject.GetGroups())).Create(group as IVisuGroup2);
					return createdGroup;
				}
				throw new ArgumentNullException("group");
			}
			throw new ArgumentNullException("userMgmtObject");
		}

		/// <summary>
		/// Group rows are root nodes, so indexes come from the model's sentinel root.
		/// </summary>
		public int GetIndex(ITreeTableNode node) {
			return _model.Sentinel.GetIndex(node);
		}

		/// <summary>
		/// Swaps only the cached array; RefillChildren rebuilds it from the group and drops this
		/// order.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2) {
			FillChildren();
			Debug.Assert(_childNodes != null);
			ITreeTableNode temp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = temp;
		}

		public ITreeTableNode GetChild(int nIndex) {
			FillChildren();
			Debug.Assert(_childNodes != null);
			return _childNodes[nIndex];
		}

		/// <summary>
		/// The reserved "None" group is read-only in every column; otherwise Id is never editable,
		/// and log-off time only while auto log-off is on.
		/// </summary>
		public bool IsEditable(int nColumnIndex) {
			if(_group.Name.Equals("None")){//prev.voted Name "None" cannot be changed
				return false;
			}
			bool state = true;
			if (!_parent.IsUsedAsRtsBased()) {
				// Reads the auto log-off state through GetValue, which returns the group's bool
				// for this index.
				if (nColumnIndex == COLIDX_LOGOFFTIME && !((bool) GetValue(COLIDX_AUTOLOGOFF))) {
					state = false;
				} else if (nColumnIndex == COLIDX_ID) {
					state = false;
				}
			}
			else{
				if(nColumnIndex == COLIDX_LOGOFFTIME_RTS && !((bool) GetValue(COLIDX_AUTOLOGOFF_RTS))) {
					state = false;
				} else if (nColumnIndex == COLIDX_ID_RTS) {
					state = false;
				}
			}
			return state;
		}

		/// <summary>
		/// Always null, as each group row sits directly under the model's root.
		/// </summary>
		public ITreeTableNode Parent {
			get {
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Forces the member rows to be rebuilt from the group's current members.
		/// </summary>
		public void RefillChildren() {
			_childNodes = null;
			FillChildren();
		}

		/// <summary>
		/// Each member becomes a VisuUserMemberNode with this node as parent; the array is kept
		/// until RefillChildren.
		/// </summary>
		private void FillChildren() {
			if (_childNodes == null) {
				IVisuUserList userList = _parent.GetUserList(false);
				IVisuUser[] members = _group.GetAllUserMembers(userList);
				Debug.Assert(members != null);
				_childNodes = new ITreeTableNode[members.Length];
				for (int i = 0; i < members.Length; i++)
					_childNodes[i] = new VisuUserMemberNode(this, members[i]);
			}
		}

		/// <summary>
		/// Compares, ignoring case, against each existing group up to GetNumberofGroups; each match
		/// sets the result to false and shows the duplicate-name message.
		/// </summary>
		private bool CheckValidGroupNameForNewGroup(string value) {
			bool isValid = true;
			int NumEntry = 0;
			IVisuUserManagement userMgmt = _parent.GetUserMgmt(false);
			NumEntry = userMgmt.GetNumberofGroups();
			IVisuGroup[] existingGroups = userMgmt.GetGroups().GetAll();
			for (int i = 0; i < NumEntry; i++) {
				if (existingGroups[i].Name.Equals(value, StringComparison.OrdinalIgnoreCase)) {
					isValid = false;
					APEnvironment.MessageService.Information(global::PELTELOR.ElreVia.VisualManagerEditor.Strings.Visu_UserMgmt_groupname_Error, "VisualManagerEditor_Visu_UserMgmt_groupname_Error");
				}
			}
			return isValid;
		}

		/// <summary>
		/// An empty name passes, as it stands for clearing or deleting; otherwise a leading '#' or
		/// any comma rejects it, e.g. "#ops" or "a,b", with one message.
		/// </summary>
		private bool NameIsValidValue(string name) {
			bool isValid = true;
			if (name != string.Empty) {
				if (name[0] == '#' || name.Contains(',')) {
					isValid = false;
				}
				if (!isValid) {
					APEnvironment.MessageService.Information(global::PELTELOR.ElreVia.VisualManagerEditor.Strings.Visu_UserMgmt_InvalidSigns, "VisualManagerEditor_Visu_UserMgmt_InvalidSigns");
				}
			}
			return isValid;
		}
	}
}
