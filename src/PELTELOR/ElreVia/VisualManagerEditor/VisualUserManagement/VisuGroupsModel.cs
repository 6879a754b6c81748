/*
 * Builds the group table: one column per group property, laid out to match the column indexes
 * VisuGroupNode uses in each mode, and one root row per group followed by an empty placeholder row
 * for entering a new group. _idToNode mirrors the order of the root rows, so every add, remove and
 * move updates both together. Edits made in rows come back through the Raise methods, which fire
 * events for the page to apply and then refresh the row. AddGroupToOject, RemoveGroupFromObject
 * and MoveGroupInObject change the stored data, while the methods ending in View change only the
 * table.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
	#region namespace imports

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualManagerEditor;
	using PELTELOR.ElreVia.Utilities;

	#endregion

	public class VisuGroupsModel : DefaultTreeTableModel {
		/// <summary>
		/// Static, so it guards creating the "None" group across all model instances, not just this
		/// one.
		/// </summary>
		static bool _bInUpdate;
		/// <summary>
		/// Group rows in root-row order, including the placeholder row; positions here equal the
		/// row indexes.
		/// </summary>
		ArrayList _idToNode = new ArrayList();
		VisuUserManagementPage _parent;

		public VisuGroupsModel(VisuUserManagementPage page)
			: base() {
			_parent = page;

			// Columns are added in the order of VisuGroupNode's COLIDX constants; RightChangeUser
			// appears only in legacy mode and the mapping column only when RTS-based, so both
			// lists must stay aligned.
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Groupname"), HorizontalAlignment.Left, new GroupsIconLabelRenderer(), IconTextBoxTreeTableViewEditor.TextBox, true); //GroupName
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AutoLogOff"), HorizontalAlignment.Left, new GroupsCheckboxRenderer(), CheckBoxTreeTableViewEditor.CheckBox, true);//AutoLogOff
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LogOffTime"), HorizontalAlignment.Left, new GroupsLabelRenderer(), new LogOffTimeEditor(_parent), true);//LogOffTime
			if(!this._parent.IsUsedAsRtsBased()) {
				AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RightChangeUser"), HorizontalAlignment.Left, new GroupsCheckboxRenderer(), CheckBoxTreeTableViewEditor.CheckBox, true);//right change user
			}
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Description"), HorizontalAlignment.Left, new GroupsLabelRenderer(), TextBoxTreeTableViewEditor.TextBox, true);//description
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Id"), HorizontalAlignment.Left, new GroupsLabelRenderer(), TextBoxTreeTableViewEditor.TextBox, true);//Id
			if(this._parent.IsUsedAsRtsBased()) {
				AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GrpMapping"), HorizontalAlignment.Left, new GroupsIconLabelRenderer(), new ComboBoxMappingTreeTableViewEditor(_parent), true); //maps visu groups to rtsx groups
			}
		}

		public event GroupEventHandler OnAdded;
		public event GroupEventHandler OnChanged;
		public event GroupEventHandler OnEditEmptyRow;
		public event GroupEventHandler OnRemoved;

		/// <summary>
		/// Shows every existing group, creates the reserved "None" group with Id 0 if it is
		/// missing, and then appends the placeholder row, so the placeholder ends up last.
		/// </summary>
		public void Initialize(IVisuUserManagement VisuUserMgmt) {
			IVisuGroup[] groups = VisuUserMgmt.GetGroups().GetAll();
			Debug.Assert(groups != null);
			bool noneFound = true;
			foreach (IVisuGroup group in groups) {
				AddGroupToView(group, -1);
				if (group.Name.Equals("None")) {
				    noneFound = false;
				}
			}
			if (groups.Length == 0 || noneFound) {
				// The flag blocks a second creation while one is running.
				if (!_bInUpdate) {
					_bInUpdate = true;
					IVisuGroup newGrp = _parent.GetUserMgmt(true).GetGroups().Create("None");
					newGrp.Id = 0;
					// The name is registered in the global text list, and the returned index is
					// stored on the group before it is added to data and view.
					string index = _parent.AddGroupNameToGlobalTextList(newGrp.Name);
					newGrp.GroupNameIndex = index;
					AddGroupToOject(newGrp, -1);
					AddGroupToView(newGrp, -1);
					_bInUpdate = false;
				}
			}
			VisuGroupNode node = new VisuGroupNode(VisuUserMgmt.GetGroups().Create(string.Empty), this, _parent);
			_idToNode.Add(node);
			AddRootNode(node);
		}

		/// <summary>
		/// Linear search by group Id; the first row whose group has that Id wins, and null means
		/// none matched.
		/// </summary>
		public VisuGroupNode GetNode(int groupId) {
			foreach (VisuGroupNode node in _idToNode) {
				if (node.Group.Id.Equals(groupId)) {
					return node;
				}
			}
			return null;
		}

		public void AddGroupToOject(IVisuGroup group, int Index) {
			IVisuUserManagement userMgmt = _parent.GetUserMgmt(true);
			userMgmt.GetGroups().AddGroupToObject(group, Index, userMgmt);
		}

		/// <summary>
		/// An index of -1 appends the row at the end of both _idToNode and the root rows; a null
		/// group adds nothing.
		/// </summary>
		public void AddGroupToView(IVisuGroup group, int Index) {
			if (group != null) {
				VisuGroupNode node = new VisuGroupNode(group, this, _parent);
				if (Index != -1) {
					_idToNode.Insert(Index, node);
				} else {
					_idToNode.Add(node);
				}
				InsertRootNode(Index >= 0 ? Index : Sentinel.ChildCount, node);
			}
		}

		/// <summary>
		/// Each node copies the list into its own, so later changes to the passed list do not reach
		/// the nodes.
		/// </summary>
		public void AddRtsGroups(LList<string> groups) {
			foreach(var item in this._idToNode) {
				((VisuGroupNode) item).RtsGroups = groups;
			}
		}

		public void AddOwnGroups(LList<string> groups) {
			foreach(var item in this._idToNode) {
				((VisuGroupNode) item).OwnGroups = groups;
			}
		}

		public void AddOwnGroupSingle(string group) {
			foreach(var item in this._idToNode) {
				((VisuGroupNode) item).AddOwnGroupSingle(group);
			}
		}

		/// <summary>
		/// Copies the changed values onto the row's existing group object rather than replacing it,
		/// then refreshes the row and rebuilds its member children.
		/// </summary>
		public void ChangeGroupInView(VisuGroupNode node, IVisuGroup group) {
			if (node != null) {
				node.Group.Name = group.Name;
				node.Group.LogOffTimeValue = group.LogOffTimeValue;
				node.Group.LogOffTimeUnit = group.LogOffTimeUnit;
				node.Group.AutoLogOff = group.AutoLogOff;
				node.Group.Description = group.Description;
				node.Group.RightToChangeUser = group.RightToChangeUser;

				var groupIn = node.Group as IVisuGroup2;
				if (groupIn != null) {
					var groupOut = group as IVisuGroup2;
					if (groupOut != null) {
						groupIn.MappedGroupName = groupOut.MappedGroupName;
					}
				}

				RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
				node.RefillChildren();
			}
		}

		public void RemoveGroupFromObject(int groupId, IVisuUserManagement userMgmt) {
			userMgmt.GetGroups().RemoveGroupById(groupId);
		}

		/// <summary>
		/// Does nothing when no row has that Id.
		/// </summary>
		public void RemoveGroupFromView(int groupId) {
			VisuGroupNode node = GetNode(groupId);
			if (node != null) {
				_idToNode.Remove(node);
				RemoveRootNode(node);
			}
		}

		public void MoveGroupInObject(int iOldIndex, int iNewIndex) {
			IVisuUserManagement userMgmt = _parent.GetUserMgmt(true);
			userMgmt.GetGroups().MoveGroup(iOldIndex, iNewIndex);
		}

		/// <summary>
		/// Removes first, so the new index counts after removal: moving 0 to 2 in A,B,C,D gives
		/// B,C,A,D.
		/// </summary>
		public void MoveGroupNodeinView(int iOldIndex, int iNewIndex) {
			VisuGroupNode node = (VisuGroupNode) _idToNode[iOldIndex];
			if (node != null) {
				_idToNode.RemoveAt(iOldIndex);
				RemoveRootNode(node);
				_idToNode.Insert(iNewIndex, node);
				InsertRootNode(iNewIndex, node);
			}
		}

		/// <summary>
		/// After the handlers run and the row is refreshed, a new empty placeholder row is appended
		/// and focused, keeping an empty row available for the next group.
		/// </summary>
		public void RaiseGroupAdded(VisuGroupNode node, IVisuGroup changedGroup) {
			if (node == null) {
				throw new ArgumentNullException("node");
			}

			if (OnAdded != null) {
				OnAdded(node, changedGroup); //Aufrufen mit der VisuGroup ojekt
			}

			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
			IVisuUserManagement userMgmt = _parent.GetUserMgmt(true);
			if (userMgmt != null) {
				VisuGroupNode newNode = new VisuGroupNode(userMgmt.GetGroups().Create(string.Empty), this, _parent);
				_idToNode.Add(newNode);
				AddRootNode(newNode);
				RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(newNode), newNode));
				_parent.SetFocusOnNewGroup();
			}
		}

		public void RaiseGroupChanged(VisuGroupNode node, IVisuGroup changedgroup) {
			if (node == null) {
				throw new ArgumentNullException("node");
			}

			// A group already present in the data list goes to OnChanged; otherwise, as for the
			// placeholder row, OnEditEmptyRow fires and every value except the name is copied
			// directly onto the row's group.
			if (_parent.GetUserMgmt(false).GetGroups()[node.Group.Id] != null) {
				if (OnChanged != null) {
					OnChanged(node, changedgroup);	//Aufrufen mit der VisuGroup ojekt
				}
			} else {
				if (OnEditEmptyRow != null) {
					OnEditEmptyRow(node, changedgroup);
				}

				node.Group.AutoLogOff = changedgroup.AutoLogOff;
				node.Group.LogOffTimeValue = changedgroup.LogOffTimeValue;
				node.Group.LogOffTimeUnit = changedgroup.LogOffTimeUnit;
				node.Group.RightToChangeUser = changedgroup.RightToChangeUser;
				node.Group.Description = changedgroup.Description;

				var groupIn = node.Group as IVisuGroup2;
				if (groupIn != null) {
					var groupOut = changedgroup as IVisuGroup2;
					if (groupOut != null) {
						groupIn.MappedGroupName = groupOut.MappedGroupName;
					}
				}
			}
			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		}

		public void RaiseGroupDeleted(VisuGroupNode node) {
			if (node == null) {
				throw new ArgumentNullException("node");
			}

			// Handlers receive the node and a null group; the row itself is only refreshed here,
			// not removed.
			if (OnRemoved != null) {
				OnRemoved(node, null);
			}
			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		}
	}
}
