using System;
using System.Collections;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	/// <summary>
	/// Zugriff auf die Visualisierungsbenutzerverwaltung
	/// </summary>
	public class VisuUsersModel : DefaultTreeTableModel
	{
		//================================================================================================================
		#region attributes
		private VisuUserManagementPage		 _parent;
		/// <summary>index to node</summary>
		private ArrayList			 _idToNode			= new ArrayList();
		/// <summary>SortedList with the Groups of the groupstore</summary>
		private SortedList			 _existingGroups	= new SortedList();

		/// <summary>The number of the last sorted column.</summary>
		private int					_iLastSortedColumn =-1;

		/// <summary>Determines if the last sorted column ist ascending or descending</summary>
		private bool				_bLastSortedAscending = true;
		#endregion
		//================================================================================================================
		#region ctor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="VisuUserMgmt">The visual User Management</param>
		/// <param name="page">The Page</param>
		public VisuUsersModel(IVisuUserManagement VisuUserMgmt,  VisuUserManagementPage page)
		{
			// The page is stored before CreateColumns runs because the password and group editors
			// are built with it.
			_parent = page;
			// Create Columns 
			CreateColumns(VisuUserMgmt);
		}
		#endregion
		//================================================================================================================
		#region public
		#region initialization methods
		public event UserEventHandler OnAdded;
		public event UserEventHandler OnChanged;
		public event UserEventHandler OnRemoved;

		/// <summary>
		/// Creates the user nodes.
		/// </summary>
		/// <param name="VisuUserMgmt">The Visu Mgmt</param>
		public void Initialize(IVisuUserManagement VisuUserMgmt)
		{
			//Get Users
			IVisuUser[] aUsers = VisuUserMgmt.GetUser().GetAll();

			// An empty array only leaves the trailing empty row; a null would throw in the loop
			// below.
			Debug.Assert(aUsers != null);

			foreach(IVisuUser user in aUsers)
			{
				// Passing -1 appends, so users keep the order returned by the user list.
				AddUserToView(user, -1);
			}
			//AddEmptyUserNode
			AddEmptyUserNode(VisuUserMgmt);
		}
		
		#endregion
		#region Properties
		/// <summary>
		/// Gets the existing Groups
		/// </summary>
		internal SortedList ExistingGroups
		{
			get{return _existingGroups;}
		}
		#endregion
		//================================================================================================================
		//================================================================================================================
		#region Private
		/// <summary>
		/// Creates the columns
		/// </summary>
		/// <param name="VisuUserMgmt">The Visu User Management</param>
		private void CreateColumns(IVisuUserManagement VisuUserMgmt)
		{
			// Loginname, Fullname, Description  => IconLabel
			// Password, Group                   => goto Dialog 
			// Active                            => Checkbox
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "LoginName")
						, System.Windows.Forms.HorizontalAlignment.Left
						, IconLabelTreeTableViewRenderer.NormalString
						, IconTextBoxTreeTableViewEditor.TextBox
						, true);

			// Column order here must match the COLIDX_ constants in VisuUserNode, which GetValue
			// and SetValue switch on.
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "FullName")
						, System.Windows.Forms.HorizontalAlignment.Left
						, LabelTreeTableViewRenderer.NormalString
						, TextBoxTreeTableViewEditor.TextBox
						, true);
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Password")
						, System.Windows.Forms.HorizontalAlignment.Left
						, new UsersPasswortLabelRenderer()
						, new PasswordEditor(_parent)
						, true);

			// Create the groupEditor
			AssignGroupsToUserTreeTableViewEditor GroupEditor	= CreateGroupEditor(VisuUserMgmt);
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Group")
						, System.Windows.Forms.HorizontalAlignment.Left
						, LabelTreeTableViewRenderer.NormalString
						, GroupEditor
						, true);

			// The checkbox column holds the deactivated flag, so a checked box means the user is
			// deactivated.
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Deactivate")
						, System.Windows.Forms.HorizontalAlignment.Left
						, CheckBoxTreeTableViewRenderer.CheckBox
						, CheckBoxTreeTableViewEditor.CheckBox
						, true);
			
			AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "Description")
						, System.Windows.Forms.HorizontalAlignment.Left
						, LabelTreeTableViewRenderer.NormalString
						, TextBoxTreeTableViewEditor.TextBox
						, true);
		}

		/// <summary>
		/// Creates the GroupEditor for the UserComboBox.
		/// </summary>
		/// <param name="VisuUserMgmt">The Visu User Manager</param>
		/// <returns>The <code>TreeTableEditor</code> for the group.</returns>
		private AssignGroupsToUserTreeTableViewEditor CreateGroupEditor (IVisuUserManagement VisuUserMgmt)
		{
			// add existing groups to usergroups
			IVisuGroup[] Groups = VisuUserMgmt.GetGroups().GetAll();
			
			Debug.Assert(Groups != null);

			// Clear Existing Groups 
			_existingGroups.Clear();

			// add empty Entry with Index 0
			int iIndex                     = 0;
			// Key 0 is always the empty entry, so a user without a group maps to index 0 and real
			// groups start at 1.
			_existingGroups.Add(iIndex, string.Empty);
			foreach( IVisuGroup curGroup in Groups)
			{
				// The group named "None" is never offered; the others are numbered 1, 2, 3 in the
				// order the group list returns them.
				if(!curGroup.Name.Equals("None"))
				{
					iIndex++;
					_existingGroups.Add(iIndex, curGroup.Name);
				}
			}

			// The editor receives the live Values collection of the sorted list, so it reflects
			// later changes to _existingGroups.
			return new AssignGroupsToUserTreeTableViewEditor(_existingGroups.Values, _parent);
		}

		/// <summary>
		/// Returns the Groupname of which ist the Groupname of the index
		/// </summary>
		/// <param name="iIndex">The index</param>
		/// <returns>string</returns>
		public string GetGroupName(int iIndex)
		{
			string stResult = string.Empty;
			// Check if the list conatins the index
			if(_existingGroups.Count <= iIndex)
			{
				// An index at or past Count yields the text "Error" instead of throwing; a
				// negative index is not checked here.
				stResult = "Error";
			}
			else
			{
				stResult = _existingGroups[iIndex].ToString();
			}

			return stResult;
		}

		/// <summary>
		/// Returns the index of the Group
		/// </summary>
		/// <param name="GroupName">The Groupname</param>
		/// <returns>Index of the Group; if not exist -1</returns>
		public int GetGroupIndex(string GroupName)
		{
			int iResult = 0;
			if(_existingGroups.Count > 0)
			{
				// Because index 0 holds the empty entry, an empty group name returns 0 and an
				// unknown name returns -1.
				iResult = _existingGroups.IndexOfValue(GroupName);
			}
			else
			{
				iResult = -1;
			}

			return iResult;
		}

		public int GetGroup(string stGroup)
		{
			int iResult = -1;

			for(int i=0; i < _existingGroups.Count; i++)
			{
				// The sorted list is indexed by its integer keys, which run 0..Count-1 without
				// gaps, so key and position coincide.
				if(_existingGroups[i].ToString().Equals(stGroup))
				{
					iResult = i;
					break;
				}
			}
			return iResult;
		}

		public VisuUserNode GetNode(int userId)
		{
			foreach(VisuUserNode node in _idToNode)
			{
				// The first matching node wins; the empty row is also in _idToNode, so its user's
				// Id takes part in the match.
				if(node.User.Id.Equals(userId)) return node;
			}
			return null;
		}

		/// <summary>
		/// Add the dummy users at the end of the collection.
		/// </summary>
		/// <param name="VisuUserMgmt">The Visu User Management</param>
		private VisuUserNode AddEmptyUserNode(IVisuUserManagement VisuUserMgmt)
		{
			// The empty row is backed by a user created with an empty name and not added to the
			// user list, so the row can be typed into.
			VisuUserNode node					= new VisuUserNode(VisuUserMgmt.GetUser().Create(string.Empty, false), this, _parent);
			
			// Add to indexnode
			_idToNode.Add(node);
			// Add UserNode
			AddRootNode(node);
			return node;
		}
		#endregion
		//================================================================================================================
		#region Raise methods using the model
		/// <summary>
		/// Raises the UserAdded event.
		/// </summary>
		/// <param name="node">The node which should be added to tree table view node</param>
		/// <param name="changedUser">a IVisuUser reference</param>
		public void RaiseUserAdded(VisuUserNode node, IVisuUser changedUser)
		{
			if (node == null) throw new ArgumentNullException("node");

			if(OnAdded != null)
			{
				OnAdded(node, changedUser);
			}

			// The edited row is refreshed before the next empty row is appended, so its index is
			// still valid.
			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		
			IVisuUserManagement VisuUserMgmt = _parent.GetUserMgmt(true);
			if(VisuUserMgmt != null)
			{
				// Once the empty row becomes a real user, a fresh empty row is appended so one is
				// always last.
				VisuUserNode addedNode				= AddEmptyUserNode(VisuUserMgmt);

				RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(addedNode), addedNode));

				// Set the focus on the new user
				_parent.SetFocusOnNewUser();
			}
		}

		/// <summary>
		/// Raises the UserChanged event.
		/// </summary>
		/// <param name="node">The node which has to be changed</param>
		public void RaiseUserChanged(VisuUserNode node, IVisuUser changeduser)
		{
			if (node == null) throw new ArgumentNullException("node");

			// A name unknown to the user list means this row is still the empty row, so its fields
			// are copied onto the node instead of raising OnChanged.
			if(_parent.GetUserMgmt(false).GetUser()[node.User.Name] != null)
			{
				if(OnChanged != null)
				{
					OnChanged(node, changeduser);
				}
			}
			else
			{
				// Usernode is an new Node
				if(OnEditEmptyRow != null)
					OnEditEmptyRow(node, changeduser);

				// Name is not copied; the login name is set only through the add path.
				node.User.FullName		= changeduser.FullName;
				node.User.Password		= changeduser.Password;
				node.User.Group			= changeduser.Group;				
				node.User.IsDeactivated	= changeduser.IsDeactivated;
				node.User.Description	= changeduser.Description;
			}

			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		}

		public event UserEventHandler OnEditEmptyRow;

		/// <summary>
		/// Raises the UserDeleted event.
		/// </summary>
		/// <param name="node">The node which ist deleted</param>
		public void RaiseUserDeleted(VisuUserNode node)
		{
			if (node == null) throw new ArgumentNullException("node");

			if(OnRemoved != null)
			{
				OnRemoved(node, null);
			}

			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		}
		#endregion
		//================================================================================================================
		#region private Functions
		public void AddUserToOject(IVisuUser user, int index)
		{
			IVisuUserManagement VisuUserMgmt	= _parent.GetUserMgmt(true);
			VisuUserMgmt.GetUser().AddUserToObject(user, index, VisuUserMgmt);
		}
		/// <summary>
		/// Adds a user to list
		/// </summary>
		/// <param name="user">The user to add</param>
		/// <param name="Index">The index on which the user should add. (-1= append)</param>
		public void AddUserToView(IVisuUser user, int Index)
		{
			if(user != null)
			{
				VisuUserNode userNode		= new VisuUserNode(user, this, _parent);
				// add to indexnode
				if(Index != -1)
				{
					// The same index is used for _idToNode and the view so both lists keep the
					// same order.
					_idToNode.Insert(Index, userNode);
				}
				else
				{
					_idToNode.Add(userNode);
				}
				// add to Viewnode

				InsertRootNode(Index >= 0 ? Index : Sentinel.ChildCount, userNode);
			}
		}

		/// <summary>
		/// Remove the user from the list.
		/// </summary>
		/// <param name="userId">The id of the user</param>
		public void RemoveUserFromObject(int userId)
		{
			IVisuUserManagement VisuUserMgmt	= _parent.GetUserMgmt(true);
			VisuUserMgmt.GetUser().RemoveUserByUserid(userId);
		}

		/// <summary>
		/// Remove the user from the view list.
		/// </summary>
		/// <param name="userId">The id of the user</param>
		public void RemoveUserFromView(int userId)
		{
			VisuUserNode oUserNode				= GetNode(userId);
			if(oUserNode != null)
			{
				// Removing from both lists keeps their positions aligned for MoveUserNodeinView.
				_idToNode.Remove(oUserNode);

				RemoveRootNode(oUserNode);
			}
		}

		/// <summary>
		/// Changes the given user in the model and the view
		/// </summary>
		/// <param name="node">The node</param>
		/// <param name="user">The user to change</param>
		public void ChangeUserInView(VisuUserNode node, IVisuUser user)
		{
			if (node != null)
			{
				node.User.Name					= user.Name;
				node.User.FullName				= user.FullName;
				node.User.Password				= user.Password;
				node.User.Group					= user.Group;
				// The multi-group list is copied only when both sides support it; otherwise only
				// the single Group field is kept.
				if(node.User is IVisuUser2 && user is IVisuUser2)
				{
					((IVisuUser2)node.User).Groups   = ((IVisuUser2)user).Groups;
				}
				node.User.IsDeactivated			= user.IsDeactivated;
				node.User.Description			= user.Description;
				RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
			}
		}

        /// <summary>
        /// Update Name in all users
        /// </summary>
        /// <param name="oldName">The old Name</param>
        /// <param name="newName">The new Name</param>
        public void UpdateGroupInUsers(string oldName, string newName)
        {
            IVisuUserManagement VisuUserMgmt= _parent.GetUserMgmt(true);
			IVisuUserList VisuUserList      = VisuUserMgmt.GetUser();
			IVisuUserList2 userList2        = VisuUserList as IVisuUserList2;
            
			foreach(IVisuUser usr in VisuUserList.GetAll())
            {
				// Without IVisuUserList2 only users whose single Group equals oldName are renamed;
				// with it the list handles every user.
				if(userList2 == null)
				{
					// rename the groups
					if(usr.Group.Equals(oldName))
						VisuUserMgmt.GetUser().ChangeGroupNameInUser(usr.Id, newName);
				}
				else
				{
					userList2.ChangeGroupNameInUser(usr.Id, oldName, newName);
				}
			}
        }

		/// <summary>
		/// move the user in the model
		/// </summary>
		/// <param name="iOldIndex">the index where the user is</param>
		/// <param name="iNewIndex">where to put it.</param>
		public void MoveUserInObject(int iOldIndex, int iNewIndex)
		{
			IVisuUserManagement VisuUserMgmt    = _parent.GetUserMgmt(true);
			VisuUserMgmt.GetUser().MoveUser(iOldIndex, iNewIndex);
		}

		/// <summary>
		/// move the user in the view list.
		/// </summary>
		/// <param name="iOldIndex">the index where the user is</param>
		/// <param name="iNewIndex">where to put it.</param>
		public void MoveUserNodeinView(int iOldIndex, int iNewIndex)
		{
			// The node is removed and reinserted at iNewIndex after removal, so moving 2 to 5 ends
			// at position 5 of the shortened list.
			VisuUserNode oUserNode				= (VisuUserNode)_idToNode[iOldIndex];
			if(oUserNode != null)
			{
				// Remove it on oldPosition
				_idToNode.RemoveAt(iOldIndex);

				RemoveRootNode(oUserNode);

				// Insert it on the new position
				_idToNode.Insert(iNewIndex, oUserNode);

				InsertRootNode(iNewIndex, oUserNode);
			}
		}

		/// <summary>
		/// sorts a column
		/// </summary>
		/// <param name="iColumnIndex"></param>
		public void Sort(int iColumnIndex)
		{
			// if otherway ... ->  exit sort
			if(iColumnIndex < 0)
			{
				return;
			}
	
			// determines the last column
			if(_iLastSortedColumn == -1)
			{
				// The first sort is always ascending; each later sort, on any column, flips the
				// direction.
				_bLastSortedAscending = true;
			}
			else
			{
				_bLastSortedAscending = !_bLastSortedAscending;	// Change the Ascending
			}

			// The empty row is taken out before sorting and re-added afterwards so it stays last;
			// this relies on GetNode(-1) finding it.
			RemoveUserFromView(-1);
			// Call to browser
			base.Sort(Sentinel, false, new UsersColumnComparer(iColumnIndex, _bLastSortedAscending));

			// Only read to detect the first sort; the direction flips even when the column
			// changes.
			_iLastSortedColumn			= iColumnIndex;

			// add empty node on the end.
			AddEmptyUserNode(_parent.GetUserMgmt(false));
		}
		#endregion
		//================================================================================================================
		#endregion
	}
}
