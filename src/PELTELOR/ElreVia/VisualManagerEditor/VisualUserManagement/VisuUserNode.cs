using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	//====================================================================================================================
	/// <summary>
	/// This class represents a visualization user in the model.
	/// </summary>
	public class VisuUserNode : ITreeTableNode
	{
		/// <summary>_user</summary>
		private IVisuUser _user;
		/// <summary>The module</summary>
		private VisuUsersModel _model;

		/// <summary>The parent</summary>
		private VisuUserManagementPage _parent;

		/// <summary> index of login name column </summary>
		public const int COLIDX_LOGIN_NAME = 0;
		/// <summary> index of full name column</summary>
		public const int COLIDX_FULL_NAME  = 1;
		/// <summary> index of password column </summary>
		public const int COLIDX_PASSWORD   = 2;
		/// <summary> index of group column </summary>
		public const int COLIDX_GROUP      = 3;
		/// <summary> index of checkbox column </summary>
		public const int COLIDX_DEACTIVE   = 4;
		/// <summary> index of description column</summary>
		public const int COLIDX_DESCRIPTION = 5;

        /// <summary>
        /// Declared but not referenced in this class.
        /// </summary>
        private readonly List<string> _groups = new List<string>();

       /// <summary> IMAGE_INACTIVE_USER</summary>
		private static readonly Image IMAGE_INACTIVE_USER;
		/// <summary> IMAGE_ACTIVE_USER</summary>
		private static readonly Image IMAGE_ACTIVE_USER;

		/// <summary>
		/// Constructor requiring the user.
		/// </summary>
		/// <param name="user">The user to show.</param>
		/// <param name="model">The user model</param>
		/// <param name="page">The PropertyPage for access the UserGroupMgmt</param>
		public VisuUserNode(IVisuUser user, VisuUsersModel model, VisuUserManagementPage page)
		{
			if (user == null) throw new ArgumentNullException("user");

			_user = user;
			_model = model;
			_parent = page;
		}

		/// <summary>
		/// Static constructor
		/// </summary>
		static VisuUserNode()
		{
			System.Drawing.Icon IconUserActive			= APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisuUserNode), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UserSmall.ico");
			System.Drawing.Icon IconUserInactive		= APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisuUserNode), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UserInactiveSmall.ico");

			// The icons are turned into bitmaps once for all nodes; a missing resource makes the
			// type initializer fail.
			IMAGE_ACTIVE_USER							= Bitmap.FromHicon(IconUserActive.Handle);
			IMAGE_INACTIVE_USER							= Bitmap.FromHicon(IconUserInactive.Handle);
		}

		#region ITreeTableNode Members

		/// <summary>
		/// Gets the user.
		/// </summary>
		public IVisuUser User
		{
			get{return _user;}
		}

		/// <summary>
		/// Returns whether this is an inner node (i.e. has children) or a leaf node.
		/// </summary>
		/// <returns>whether this node has children.</returns>
		public bool HasChildren
		{
			get{return false;}
		}

		/// <summary>
		/// returns whether this node has children.
		/// </summary>
		public int ChildCount
		{
			get{return 0;}
		}

		private bool IsValidGroup(string stGroup)
		{
            // Values are compared by exact, case-sensitive string match, including the empty entry
            // at index 0.
            foreach (var valuesGroup in _model.ExistingGroups.Values)
            {
                var stValueOfGroup = (string)valuesGroup;
                if (stValueOfGroup.Equals(stGroup))
                        return true;
            }
			return false;
		}

		/// <summary>
		/// Checks if all groups are still known
		/// </summary>
		/// <param name="user">The user</param>
		/// <returns>a valid group</returns>
		private string ValidatedGroups(IVisuUser user)
		{
			// Groups that no longer exist in ExistingGroups are dropped from the display but not
			// from the user.
			List<string> checkedGroups = new List<string>();
			// Check first if multiple groups are supported 
			if(user is IVisuUser2)
			{
				IVisuUser2 user2                = user as IVisuUser2;
				// Check, if there is a configuration of multiple groups
				if(user2.Groups == null)
				{
					// Use only the one group attribute 
					if(IsValidGroup(user.Group))
						checkedGroups.Add(user.Group);
				}
				else
				{
					foreach(string group in user2.Groups)
					{
						if(IsValidGroup(group))
							checkedGroups.Add(group);
					}
				}
			}
			else
			{
				// Use only the one group attribute 
				if(IsValidGroup(user.Group))
					checkedGroups.Add(user.Group);
			}

			// Make it printable
			if(checkedGroups.Count == 0)
			{
				return string.Empty;
			}
			else
			{
				// Joins valid groups with commas, for example "Admin" and "Service" become
				// "Admin,Service"; this is why names may not contain a comma.
				string ret = checkedGroups[0];
				for(int i=1; i<checkedGroups.Count; i++)
				{
					ret += "," + checkedGroups[i];
				}
				return ret;
			}
		}

		/// <summary>
		/// Gets the column's value.
		/// </summary>
		/// <param name="nColumnIndex">The columnintdex.</param>
		/// <returns>The value.</returns>
		public object GetValue(int nColumnIndex)
		{
            switch (nColumnIndex)
            {
                case COLIDX_LOGIN_NAME:
                    // The empty row shows no icon; other rows show the inactive icon when the user
                    // is deactivated.
                    return _user.Name == string.Empty ? new IconLabelTreeTableViewCellData(null, string.Empty) : (object)new IconLabelTreeTableViewCellData(_user.IsDeactivated ? IMAGE_INACTIVE_USER : IMAGE_ACTIVE_USER, _user.Name);
                case COLIDX_FULL_NAME:
                    return _user.FullName;
                case COLIDX_PASSWORD:
                    // Only the length of the password is visible: "abc" shows as "***".
                    return CodedPassword(_user.Password);
                case COLIDX_GROUP:
                    return ValidatedGroups(_user);
                case COLIDX_DEACTIVE:
                    return _user.IsDeactivated;
                case COLIDX_DESCRIPTION:
                    return _user.Description;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

		public void MySetValueForGroupColumn(object value)
		{
			SetValue(COLIDX_GROUP, value);
		}

		public void MySetValueForActiveColumn(object value)
		{
			SetValue(COLIDX_DEACTIVE, value);
		}
		/// <summary>
		/// Sets the column's value. 
		/// </summary>
		/// <param name="nColumnIndex">The columnindex</param>
		/// <param name="value">The value.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			IVisuUserManagement VisuUserMgmt    = _parent.GetUserMgmt(false);
			IVisuUser changedUser;

			switch (nColumnIndex)
			{
				case COLIDX_LOGIN_NAME:
				{
					#region LoginName
					if(value == null) throw new ArgumentNullException("value");

					if(value is IconLabelTreeTableViewCellData)
					{
						// Values that are not IconLabelTreeTableViewCellData are ignored silently.
						string name             = ((IconLabelTreeTableViewCellData)value).Label.ToString();
						//Check if signs are allowed
						if(NameIsValidValue(name) == true)
						{
							bool userdeleted    = false;
							// Unchanged names do nothing; a case-only change skips the duplicate
							// check so the user does not clash with itself.
							if(!_user.Name.Equals(name))
							{
								//Check if name already exists
								if(!name.Equals(_user.Name, StringComparison.OrdinalIgnoreCase))
								{
									if(!string.IsNullOrEmpty(name))
									{										
										if(CheckValidUserNameForNewUser(name)== false)
										{											
											return ;
										}																				
									}
									else
									{
										// Clearing the name of an existing user deletes that user.
										userdeleted = true;
									}
								}

								bool userWasEmpty = _user.IsEmpty;
								// An empty name typed into the empty row is neither an add nor a
								// delete, so nothing happens.
								if (!userWasEmpty || userWasEmpty != userdeleted)
								{
									changedUser     = null;
									if(userWasEmpty) //=> add an new user
									{
										changedUser = VisuUserMgmt.GetUser().Create(name, true);
										_model.RaiseUserAdded(this, changedUser);
									}
									else if(userdeleted)//=> delete the actual user
									{
										_model.RaiseUserDeleted(this);
									}
									else 
									{
										changedUser = VisuUserMgmt.GetUser().Create(name, false);
										_model.RaiseUserChanged(this, changedUser);
									}
								}
							}
						}
						else
						{
							return;
						}
					}
                    break;
					#endregion
				}
				case COLIDX_FULL_NAME:
				{
					if(NameIsValidValue(value.ToString()))
					{
					    // Every column edit builds a new user from the current fields with one
					    // value replaced; the group info keeps list or single form.
					    changedUser				= CreateUser(VisuUserMgmt, _user.Name, value.ToString(), _user.Password, ExistingGroupInfo(_user), _user.Description, _user.IsDeactivated);
					    _model.RaiseUserChanged(this, changedUser);
					}
                    break;
				}

				case COLIDX_PASSWORD:
				{
					changedUser				    = CreateUser(VisuUserMgmt, _user.Name, _user.FullName, value.ToString(), ExistingGroupInfo(_user), _user.Description, _user.IsDeactivated);
					_model.RaiseUserChanged(this, changedUser);
                    break;
				}

				case COLIDX_GROUP:
				{
					changedUser				    = CreateUser(VisuUserMgmt, _user.Name, _user.FullName, _user.Password, value, _user.Description, _user.IsDeactivated);
					_model.RaiseUserChanged(this, changedUser);
                    break;
				}

				case COLIDX_DEACTIVE:
				{
					// The value must be a bool; any other type throws an InvalidCastException.
					changedUser				    = CreateUser(VisuUserMgmt, _user.Name, _user.FullName, _user.Password, ExistingGroupInfo(_user), _user.Description, (bool)value);
					_model.RaiseUserChanged(this, changedUser);
                    break;
				}

				case COLIDX_DESCRIPTION:
				{
					changedUser				    = CreateUser(VisuUserMgmt, _user.Name, _user.FullName, _user.Password, ExistingGroupInfo(_user), value.ToString(), _user.IsDeactivated);
					_model.RaiseUserChanged(this, changedUser);
                    break;
				}
				default:
				{
					throw new ArgumentOutOfRangeException("nColumnIndex");
				}
			}
		}

		/// <summary>
		/// Gets the specific group-info (list of groups or legacy single group name)
		/// </summary>
		private static object ExistingGroupInfo(IVisuUser user)
		{
			System.Diagnostics.Debug.Assert(user != null, "user != null");
			var user2 = user as IVisuUser2;
			if(user2 != null && user2.Groups != null)
				return user2.Groups;
			return user.Group;
		}

		/// <summary>
		/// Creates an user by the calling of the Create method. Checks if the groups consists of still known groups.
		/// </summary>
		/// <param name="userMgmt">Reference to visualization user management.</param>
		/// <param name="userName">Name of the user directory</param>
		/// <param name="fullName">Full name for the given user</param>
		/// <param name="password">Password for the given user</param>
		/// <param name="groupInfo"> assigned group for the user (if string) specified by its name or the list of group names (if IList&lt;string&gt;)</param>
		/// <param name="description">Description for the given user</param>
		/// <param name="deactivated">Signal that tells if the user is deactivated</param>
		/// <returns>The user</returns>
		private static IVisuUser CreateUser(IVisuUserManagement userMgmt, string userName, string fullName, string password, object groupInfo, string description, bool deactivated)
		{
			// is single group ?
			string singleGroup = groupInfo as string;
			// A string means a single legacy group; checked first because strings also implement
			// IEnumerable<char>, not IEnumerable<string>.
			if(singleGroup != null)
				return userMgmt.GetUser().Create(userName, fullName, password, singleGroup, description, deactivated, false);

			// is multiple-groupnames ?
			IEnumerable<string> groupNames = groupInfo as IEnumerable<string>;
			if(groupNames != null)
			{
				// IVisuUser list support multiple group
				IVisuUserList2 userList = userMgmt.GetUser() as IVisuUserList2;
				if(userList != null)
					return userList.Create(userName, fullName, password, groupNames, description, deactivated, false);

				// A group list cannot be stored by a user list without multi-group support, so
				// this throws instead of losing groups.
				throw new InvalidOperationException("Inconsistent implementation: List of visu-usergroups configured but missing support in VisualObject.plugin");
			}

			// nothing ? remember as empty...
			return userMgmt.GetUser().Create(userName, fullName, password, string.Empty, description, deactivated, false);
		}

		/// <summary>
		/// Gets the this node's index as child of the given parent node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>Its index</returns>
		public int GetIndex(ITreeTableNode node)
		{
		    return _model.Sentinel.GetIndex(node);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// has no children. Method is not needed.
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentNullException("GetChildinUserNode");
		}

		public bool IsEditable(int nColumnIndex)
		{
			if(nColumnIndex == COLIDX_PASSWORD)
			{
				// The empty row cannot have a password until it has a login name.
				if(this.User.IsEmpty == true)
				{
					return false;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Gets this node's parent.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}
		#endregion

		/// <summary>
		/// Checks if the name, entered for a new user is a valid name
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private bool CheckValidUserNameForNewUser(string value)
		{
			bool result						= true;
			
			int iCount						= 0;
			// Get the Users
			IVisuUserManagement VisuUserMgmt       = _parent.GetUserMgmt(false);
			// The loop bound comes from GetNumberofUsers, so it must not exceed the length of the
			// array from GetAll.
			iCount							= VisuUserMgmt.GetNumberofUsers();

			// Check if the Username is already used
			IVisuUser[] aUsers				= VisuUserMgmt.GetUser().GetAll();
			
			//Check against index -1 =>No Users in the collection
			for(int i=0; i<  iCount; i ++)
			{
				// Comparison ignores case, so "Admin" and "admin" count as duplicates; the message
				// appears once per match.
				if(aUsers[i].Name.Equals(value, StringComparison.OrdinalIgnoreCase))
				{
					result						= false;
					APEnvironment.MessageService.Information(Strings.Visu_UserMgmt_username_error, "VisualManagerEditor_Visu_UserMgmt_username_error");
				}
			}
			return result;
		}

		/// <summary>
		/// Check if the username is a valid name
		/// </summary>
		/// <param name="name">The name of the user</param>
		/// <returns>true: if valid; false: if not</returns>
		private bool NameIsValidValue(string name)
		{
			bool result                 = true;
			// An empty name counts as valid, since it is used to delete a user or leave the empty
			// row blank.
			if(name != string.Empty)
			{
				// Check the name for the first sign
				if(name[0] == '#')
				{
					result				= false;
				}

				// Contains Name a ,
				if(name.Contains(','))
				{
					result				= false;
				}

				if(result == false)
				{
					APEnvironment.MessageService.Information(Strings.Visu_UserMgmt_InvalidSigns, "VisualManagerEditor_Visu_UserMgmt_InvalidSigns");
				}
			}
			return result;
		}

		/// <summary>
		/// Coded the Password with * chars
		/// </summary>
		/// <param name="password">The password</param>
		/// <returns>the coded password</returns>
		private string CodedPassword(string password)
		{
			string newPassword		= string.Empty;
			if (password == string.Empty)
			{
				newPassword   = password;
			}
			else
			{
				string strValue		= "*";
				for (int i			= 0; i < password.Length; i++)
				{
					newPassword		+= strValue;
				}
			}
			return newPassword;
		}
	}
	//====================================================================================================================
}
