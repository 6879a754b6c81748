/*
 * Undoable edit actions for the groups and users on a VisuUserManagementPage. Each action holds
 * the page and performs its edit through page methods, usually changing the user-management object
 * first, then the tree view, and then refreshing the other table. Redo performs the edit and Undo
 * reverses it. The remove and change actions capture their restore data during Redo, so Redo must
 * run before the first Undo. No action merges with another. The add actions touch the view only on
 * redos that follow an Undo, which removed the node from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	public abstract class AbstractUndoAction : IUndoableAction
	{
		private VisuUserManagementPage _editor;

		protected AbstractUndoAction(VisuUserManagementPage editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");
			_editor = editor;
		}

		protected abstract object DoUndo();

		protected abstract object DoRedo();

		#region IUndoableAction Members
		public virtual string Description
		{
			get { return "NoDescription"; }
		}

		public virtual object Undo()
		{
			return DoUndo();
		}

		public virtual object Redo()
		{
			return DoRedo();
		}

		/// <summary>
		/// Returning false keeps every action as a separate undo step.
		/// </summary>
		public virtual bool Merge(IUndoableAction action)
		{
			return false;
		}
		#endregion
		/// <summary>
		/// Both helpers pass true to the page, while the add actions read counts through
		/// GetUserMgmt(false).
		/// </summary>
		protected IVisuUserList GetUser()
		{
			return _editor.GetUserList(true);
		}

		protected IVisuGroupList GetGroups()
		{
			return _editor.GetGroups(true);
		}
		protected VisuUserManagementPage Editor
		{
			get { return _editor; }
		}
	}

	/// <summary>
	/// Holds the group an action works on, taken either from a tree node or passed in directly. The
	/// node constructor rejects a null node.
	/// </summary>
	public abstract class SingleGroupInputUndoAction : AbstractUndoAction
	{
		private IVisuGroup _group;

		protected SingleGroupInputUndoAction(VisuUserManagementPage editor, VisuGroupNode node) 
			: base(editor)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			Initialize(node.Group);
		}

		protected SingleGroupInputUndoAction(VisuUserManagementPage editor, IVisuGroup group)
			: base(editor)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			Initialize(group);
		}

		private void Initialize(IVisuGroup group)
		{
			_group = group;
		}

		protected IVisuGroup Group
		{
			get { return _group; }
			set { _group = value; }
		}
	}

	public class RemoveGroupInputUndoAction : AbstractUndoAction
	{
		private GroupNodeGuidAndIndex[] _groupsToDelete;
		private IVisuGroup[] _restoredGroups;

		public RemoveGroupInputUndoAction(VisuUserManagementPage editor, GroupNodeGuidAndIndex[] groups)
			: base(editor)
		{
			if (groups == null)
				throw new ArgumentNullException("groups");
			_groupsToDelete = groups;
		}

		public override string Description
		{
			get
			{
				return "RemoveGroup";
			}
		}

		/// <summary>
		/// Re-adds each restored group at its recorded index, in the order the groups were removed,
		/// first to the object and then to the view. The asserts require that Redo already ran and
		/// found a group for every entry.
		/// </summary>
		protected override object DoUndo()
		{
			System.Diagnostics.Debug.Assert(GetGroups() != null);
			System.Diagnostics.Debug.Assert(_restoredGroups != null);
			System.Diagnostics.Debug.Assert(_groupsToDelete != null);
			System.Diagnostics.Debug.Assert(_restoredGroups.Length == _groupsToDelete.Length);

			for (int iGroupCounter = 0; iGroupCounter < _restoredGroups.Length; iGroupCounter++)
			{
				GroupNodeGuidAndIndex groupNodeGuidAndIndex = _groupsToDelete[iGroupCounter];
				IVisuGroup visuGroup = _restoredGroups[iGroupCounter];

				Editor.AddGroupNodeToObject(visuGroup, groupNodeGuidAndIndex.Index);
				Editor.AddGroupNodeToView(visuGroup, groupNodeGuidAndIndex.Index);
			}
			Editor.RefreshUserTable();
			return null;
		}

		protected override object DoRedo()
		{
			IVisuGroupList groupList = GetGroups();
			System.Diagnostics.Debug.Assert(groupList != null);

			List<IVisuGroup> groups = new List<IVisuGroup>();
			List<GroupNodeGuidAndIndex> guidsAndIndex = new List<GroupNodeGuidAndIndex>();

			// Every entry is removed from the object and the view, but only groups actually found
			// by Id are kept for restoring.
			foreach(GroupNodeGuidAndIndex groupToDelete in _groupsToDelete)
			{
				IVisuGroup group = groupList[groupToDelete.Id];
				if (group != null)
					groups.Add(group);
				Editor.RemoveGroupNodeFromObject(groupToDelete.Id);
				Editor.RemoveGroupNodeFromView(groupToDelete.Id);
				guidsAndIndex.Add(groupToDelete);
			}
			_restoredGroups = groups.ToArray();
			_groupsToDelete = guidsAndIndex.ToArray();
			Editor.RefreshUserTable();
			return null;
		}
	}

	public class AddGroupInputUndoAction : SingleGroupInputUndoAction
	{
		private bool _bFirstRedoDone;
		/// <summary>
		/// Stays -1 until the first Redo. That Redo passes -1 and then records the group's position
		/// as the group count minus one, for example 2 when the list now holds three groups. Later
		/// redos reuse that position.
		/// </summary>
		private int _iInsertIndex = -1;

		public AddGroupInputUndoAction(VisuUserManagementPage editor, VisuGroupNode node)
			: base(editor, node)
		{
		}

		public override string Description
		{
			get
			{
				return "AddGroup";
			}
		}

		protected override object DoUndo()
		{
			System.Diagnostics.Debug.Assert(GetGroups() != null);
			Editor.RemoveGroupNodeFromObject(Group.Id);
			Editor.RemoveGroupNodeFromView(Group.Id);
			Editor.RefreshUserTable();
			return null;
		}

		protected override object DoRedo()
		{
			Editor.AddGroupNodeToObject(Group, _iInsertIndex);
			if (_iInsertIndex == -1)
				_iInsertIndex = Editor.GetUserMgmt(false).GetNumberofGroups() - 1;
			// Skipped on the first Redo. Later redos follow an Undo that removed the node from the
			// view, so they add it back.
			if (_bFirstRedoDone)
				Editor.AddGroupNodeToView(Group, _iInsertIndex);
			_bFirstRedoDone = true;
 
			Editor.RefreshUserTable();

			// Runs on every Redo, so the group's name reference is set again each time the group
			// is re-added.
			string strGroupNameRef = Editor.AddGroupNameToGlobalTextList(Group.Name);
			Group.GroupNameIndex = strGroupNameRef;

			return null;
		}
	}

	public class ChangeGroupInputUndoAction : SingleGroupInputUndoAction
	{
		private IVisuGroup _storedOldGroup;
		private IVisuGroup _changedGroup;

		public ChangeGroupInputUndoAction(VisuUserManagementPage editor, VisuGroupNode node, IVisuGroup changedGroup)
			: base (editor, node)
		{
			_changedGroup = changedGroup;
		}

		public override string Description
		{
			get
			{
				return "ChangeGroup";
			}
		}

		/// <summary>
		/// Finds the group by the name of Group. It then either restores the stored name and
		/// renames the group in users, or restores the other properties, never both, mirroring the
		/// branch DoRedo took.
		/// </summary>
		protected override object DoUndo()
		{
			System.Diagnostics.Debug.Assert(_storedOldGroup != null);
			IVisuGroupList groupList = GetGroups();
			System.Diagnostics.Debug.Assert(groupList != null);
			IVisuGroup group = groupList[Group.Name];
			System.Diagnostics.Debug.Assert(group != null);

			string groupName = null;
			if (group.Name != _storedOldGroup.Name)
			{
				groupName = group.Name;
				group.Name = _storedOldGroup.Name;
				Editor.ChangeGroupNameInUser(groupName, _storedOldGroup.Name);
			}
			else
			{
				group.AutoLogOff = _storedOldGroup.AutoLogOff;
				group.LogOffTimeValue = _storedOldGroup.LogOffTimeValue;
				group.LogOffTimeUnit = _storedOldGroup.LogOffTimeUnit;
				group.RightToChangeUser = _storedOldGroup.RightToChangeUser;
				group.Description = _storedOldGroup.Description;
				IVisuGroup2 oldGroup2 = group as IVisuGroup2;
				if (oldGroup2 != null)
				{
					IVisuGroup2 storedOldGroup = _storedOldGroup as IVisuGroup2;
					if (storedOldGroup != null)
						oldGroup2.MappedGroupName = storedOldGroup.MappedGroupName;
				}
			}
			Editor.RefreshGroup(group);
			Editor.RefreshUserTable();
			return null;
		}

		protected override object DoRedo()
		{
			IVisuGroupList groupList = GetGroups();
			System.Diagnostics.Debug.Assert(groupList != null);
			IVisuGroup group = groupList[Group.Name];
			System.Diagnostics.Debug.Assert(group != null);

			// A clone taken before any change, so Undo can restore from it. Each Redo replaces it.
			_storedOldGroup = (IVisuGroup)group.Clone();

			// A rename changes only the name, the users' group references and the text-list entry.
			// The other properties of _changedGroup are applied only when the name stays the same.
			if (group.Name != _changedGroup.Name)
			{
				group.Name = _changedGroup.Name;
				Editor.ChangeGroupNameInUser(_storedOldGroup.Name, _changedGroup.Name);

				string strGroupNameRef = Editor.AddGroupNameToGlobalTextList(_changedGroup.Name);
				group.GroupNameIndex = strGroupNameRef;
			}
			else
			{
				group.AutoLogOff = _changedGroup.AutoLogOff;
				group.LogOffTimeValue = _changedGroup.LogOffTimeValue;
				group.LogOffTimeUnit = _changedGroup.LogOffTimeUnit;
				group.RightToChangeUser = _changedGroup.RightToChangeUser;
				group.Description = _changedGroup.Description;
				// MappedGroupName is copied only when both the group and _changedGroup implement
				// IVisuGroup2.
				IVisuGroup2 oldGroup2 = group as IVisuGroup2;
				if (oldGroup2 != null)
				{
					IVisuGroup2 changed = _changedGroup as IVisuGroup2;
					if (changed != null)
						oldGroup2.MappedGroupName = changed.MappedGroupName;
				}
			}
			Editor.RefreshGroup(group);
			Editor.RefreshUserTable();
			return null;
		}
	}

	public class MoveGroupNodeUndoAction : SingleGroupInputUndoAction
	{
		private int _iOldIndex;
		private int _iNewIndex;

		public MoveGroupNodeUndoAction(VisuUserManagementPage editor, VisuGroupNode node, int iOffset)
			: base(editor, node)
		{
			_iOldIndex = node.GetIndex(node);
			// For example, old index 3 with offset -1 gives new index 2. Redo then moves the group
			// from 3 to 2, and Undo moves it from 2 back to 3.
			_iNewIndex = _iOldIndex + iOffset;
		}

		protected override object DoUndo()
		{
			MoveGroup(_iNewIndex, _iOldIndex);
			Editor.RefreshUserTable();
			return null;
		}

		protected override object DoRedo()
		{
			MoveGroup(_iOldIndex, _iNewIndex);
			Editor.RefreshUserTable();
			return null;
		}

		private void MoveGroup(int iOldIndex, int iNewIndex)
		{
			IVisuGroupList groupList = GetGroups();
			System.Diagnostics.Debug.Assert(groupList != null);
			System.Diagnostics.Debug.Assert(groupList[Group.Name] != null);

			// The object is moved before the view, using the same pair of indices.
			Editor.MoveGroupInObject(iOldIndex, iNewIndex);
			Editor.MoveGroupNodeinView(iOldIndex, iNewIndex);
		}
	}
	
	/// <summary>
	/// The node is kept only when the action is built from one, so Node is null after the IVisuUser
	/// constructor.
	/// </summary>
	public abstract class SingleUserInputUndoAction : AbstractUndoAction
	{
		private IVisuUser _user;
		private VisuUserNode _node;

		protected SingleUserInputUndoAction(VisuUserManagementPage editor, VisuUserNode node)
			: base (editor)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			_node = node;
			Initialize(node.User);
		}

		protected SingleUserInputUndoAction(VisuUserManagementPage editor, IVisuUser user) :
			base (editor)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			Initialize(user);
		}

		private void Initialize(IVisuUser user)
		{
			_user = user;
		}

		protected IVisuUser User
		{
			get { return _user; }
			set { _user = value; }
		}

		protected VisuUserNode Node
		{
			get { return _node; }
		}
	}
	
	public class RemoveUserInputUndoAction : AbstractUndoAction
	{
		private UserNodeGuidAndIndex[] _userToDelete;
		private IVisuUser[] _restoredUser;

		public RemoveUserInputUndoAction(VisuUserManagementPage editor, UserNodeGuidAndIndex[] user)
			: base(editor)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			_userToDelete = user;
		}

		/// <summary>
		/// Besides restoring each user at its recorded index in the object and the view, each user
		/// is added back to its groups. The group table is then refreshed because membership
		/// changed.
		/// </summary>
		protected override object DoUndo()
		{
			System.Diagnostics.Debug.Assert(GetUser() != null);
			System.Diagnostics.Debug.Assert(_restoredUser != null);
			System.Diagnostics.Debug.Assert(_userToDelete != null);
			System.Diagnostics.Debug.Assert(_restoredUser.Length == _userToDelete.Length);

			for (int iUserCounter = 0; iUserCounter < _restoredUser.Length; iUserCounter++)
			{
				UserNodeGuidAndIndex userNodeGuidAndIndex = _userToDelete[iUserCounter];
				IVisuUser visuUser = _restoredUser[iUserCounter];

				Editor.AddUserNodeToObject(visuUser, userNodeGuidAndIndex.Index);
				Editor.AddUserNodeToView(visuUser, userNodeGuidAndIndex.Index);
				Editor.AddUserToGroup(visuUser);
			}
			Editor.RefreshGroupTable();
			return null;
		}

		protected override object DoRedo()
		{
			IVisuUserList userList = GetUser();
			System.Diagnostics.Debug.Assert(userList != null);

			List<IVisuUser> users = new List<IVisuUser>();
			List<UserNodeGuidAndIndex> guidsAndIndex = new List<UserNodeGuidAndIndex>();

			// Like the group removal, every entry is removed, but only users found by Id are kept
			// for Undo. Groups are updated after each removal so the refreshed group table
			// reflects it.
			foreach (UserNodeGuidAndIndex userToDelete in _userToDelete)
			{
				IVisuUser user = userList[userToDelete.Id];
				if (user != null)
					users.Add(user);
				Editor.RemoveUserNodeFromObject(userToDelete.Id);
				Editor.RemoveUserNodeFromView(userToDelete.Id);
				Editor.UpdateGroupsFromUser(user, null);
				guidsAndIndex.Add(userToDelete);
			}
			_restoredUser = users.ToArray();
			_userToDelete = guidsAndIndex.ToArray();
			Editor.RefreshGroupTable();
			return null;
		}
	}

	public class AddUserInputUndoAction : SingleUserInputUndoAction
	{
		private bool _bFirstRedoDone;
		private int _iInsertIndex = -1;

		public AddUserInputUndoAction(VisuUserManagementPage editor, VisuUserNode node)
			: base(editor, node)
		{
		}

		protected override object DoUndo()
		{
			System.Diagnostics.Debug.Assert(GetUser() != null);
			Editor.RemoveUserNodeFromObject(User.Id);
			Editor.RemoveUserNodeFromView(User.Id);
			Editor.UpdateGroupsFromUser(User, null);
			Editor.RefreshGroupTable();
			return null;
		}

		protected override object DoRedo()
		{
			Editor.AddUserNodeToObject(User, _iInsertIndex);
			// Unlike the group action, the index is recomputed on every Redo as the user count
			// minus one. For example, with five users it becomes 4, the position of the last user
			// in the object.
			_iInsertIndex = Editor.GetUserMgmt(false).GetNumberofUsers() - 1;
			if (_bFirstRedoDone)
				Editor.AddUserNodeToView(User, _iInsertIndex);
			_bFirstRedoDone = true;

			// Reads the user through Node, so this action needs the node constructor, where
			// Node.User is the same object stored as User.
			Editor.AddUserToGroup(this.Node.User);
			Editor.RefreshGroupTable();
			return null;
		}
	}
}
