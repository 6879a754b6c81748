/*
 * Produces the comparison tree for the user management of a visual manager object and records
 * which differences the user accepts. GetTree builds a root with four children in a fixed order:
 * the mode category, the group list, the user list and the settings category. Each leaf setting
 * carries a delegate that writes its value back. Acceptance checks walk the pair tree upward
 * through the parent viewer to find the root and read whether the management is RTS based.
 * Accepted changes collect in one modifications table until Finish applies them on commit.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Text;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.VisualObject;

	internal class DiffProvider : IDiffGenericSnippetProvider
	{
		/// <summary>
		/// Collects every accepted change across AcceptSingle calls; IsDirty and Finish read from
		/// it.
		/// </summary>
		private IDiffGenericModificationsTable _modifications = APEnvironment.CreateDiffGenericModificationsTable();
		private IDiffGenericContentProviderBase _parent;

		public IDiffGenericContentProviderBase Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
		{
			Debug.Assert(obj != null);

			// An object that is not an IVisualManagerObject5 still gets a root, but with a null
			// management and no children. The two sides then compare only by whether a management
			// exists.
			var vmo = obj as IVisualManagerObject5;
			var userMgmt = vmo != null ? vmo.VisuUserMgmt : null;
			var root = new DiffNodeRoot(this, userMgmt);

			if (vmo != null)
			{
				// IsRtsUsrMgt later finds the mode category among the root's children by its text,
				// so this node must stay a direct child of the root.
				root.AddChild(CreateRtsBasedNode(userMgmt));
				root.AddChild(CreateGroupsNode(userMgmt));
				root.AddChild(CreateUsersNode(userMgmt));
				root.AddChild(CreateSettingsNode(userMgmt, vmo));
			}

			return root;
		}

		IDiffGenericNode CreateSettingsNode(IVisuUserManagement userMgmt, IVisualManagerObject5 vmo)
		{
			Debug.Assert(vmo != null);

			// Settings that an interface lacks are left out. For a management implementing neither
			// IVisuUserManagement2 nor IVisuUserManagement3, this category stays empty.
			var node = new DiffNodeCategory(this, Strings.Settings);

			if (userMgmt != null)
			{
				var userMgmt2 = userMgmt as IVisuUserManagement2;
				if (userMgmt2 != null)
				{
					var compareGroupChangeToStartVisu = new DiffNodeCategory(this, Strings.ChangeToStartVisu);
					compareGroupChangeToStartVisu.AddChild(new DiffNodeGlobalSetting(
													this,
													userMgmt2.ChangeToStartVisuAtLogout,
													UserMgtMode.Both,
													delegate(IVisuUserManagement userMgmtToModify, object value) { ((IVisuUserManagement2)userMgmtToModify).ChangeToStartVisuAtLogout = (bool)value; }));
					node.AddChild(compareGroupChangeToStartVisu);
				}

				var userMgmt3 = userMgmt as IVisuUserManagement3;
				if (userMgmt3 != null)
				{
					var compareGroupLogin = new DiffNodeCategory(this, Strings.CompareLoginSettings);

					// The login restriction settings are marked LegacyOnly, so CanAcceptSingle
					// refuses them when the left tree is RTS based.
					var compareGroupApplyRestrictions = new DiffNodeCategory(this, Strings.CompareLoginApplyRestrictions);
					compareGroupApplyRestrictions.AddChild(new DiffNodeGlobalSetting(
													this,
													userMgmt3.ApplyLoginRestrictions,
													UserMgtMode.LegacyOnly,
													delegate(IVisuUserManagement userMgmtToModify, object value) { ((IVisuUserManagement3)userMgmtToModify).ApplyLoginRestrictions = (bool)value; }));
					compareGroupLogin.AddChild(compareGroupApplyRestrictions);

					var compareGroupNumberAttempts = new DiffNodeCategory(this, Strings.CompareLoginNumberAttempts);
					compareGroupNumberAttempts.AddChild(new DiffNodeGlobalSetting(
													this,
													userMgmt3.MaxNumberOfAutenthicationAttempts,
													UserMgtMode.LegacyOnly,
													delegate(IVisuUserManagement userMgmtToModify, object value) { ((IVisuUserManagement3)userMgmtToModify).MaxNumberOfAutenthicationAttempts = (int)value; }));
					compareGroupLogin.AddChild(compareGroupNumberAttempts);

					var compareGroupUserLockout = new DiffNodeCategory(this, Strings.CompareLoginUserLockout);
					compareGroupUserLockout.AddChild(new DiffNodeGlobalSetting(
													this,
													userMgmt3.UserLockout,
													UserMgtMode.LegacyOnly,
													delegate(IVisuUserManagement userMgmtToModify, object value) { ((IVisuUserManagement3)userMgmtToModify).UserLockout = (int)value; }));
					compareGroupLogin.AddChild(compareGroupUserLockout);

					node.AddChild(compareGroupLogin);
				}
			}
			return node;
		}

		IDiffGenericNode CreateRtsBasedNode(IVisuUserManagement userMgmt)
		{
			// The category is created even without IVisuUserManagement4. It then has no RTSBased
			// child, and SearchForRTSBased yields false.
			var node = new DiffNodeCategory(this, Strings.UserMgtMode);

			if (userMgmt != null)
			{
				var userMgmt4 = userMgmt as IVisuUserManagement4;
				if (userMgmt4 != null)
				{
					var compareGroup = new DiffNodeCategory(this, Strings.RTSBased);
					compareGroup.AddChild(new DiffNodeGlobalSetting(
													this,
													userMgmt4.RtsBased,
													UserMgtMode.Both,
													delegate(IVisuUserManagement userMgmtToModify, object value) { ((IVisuUserManagement4)userMgmtToModify).RtsBased = (bool)value; }));
					node.AddChild(compareGroup);
				}
			}
			return node;
		}


		private string CreateUserGroupString(IVisuUser user)
		{
			// Users keep Group unless they are an IVisuUser2 with a Groups collection. In that
			// case the names are joined with commas: groups A and B give "A,B", and an empty
			// collection gives an empty string.
			var groupString = user.Group;
			var user2 = user as IVisuUser2;
			if(user2 != null && user2.Groups != null)
			{
				var i = 0;
				StringBuilder str = new StringBuilder();
				foreach(var group in user2.Groups)
				{
					if(i > 0)
					{
						str.Append(",");
					}
					str.Append(group);
					i++;
				}
				groupString = str.ToString();
			}
			return groupString;
		}

		IDiffGenericNode CreateUsersNode(IVisuUserManagement userMgmt)
		{
			var usersNode = new DiffNodeListUsers(this);

			if (userMgmt != null)
			{
				// Every user becomes a node with five categories. Each category holds one setting
				// keyed by the user Id and a delegate that sets that field on the target user.
				foreach (IVisuUser user in userMgmt.GetUser())
				{
					var userNode = new DiffNodeUser(this, user);

					var groupNode = new DiffNodeCategory(this, Strings.FullName);
					groupNode.AddChild(new DiffNodeUserSimpleSetting(
												this,
												user.Id,
												user.FullName,
											   delegate(IVisuUser modifiableUser, object value) { modifiableUser.FullName = (string)value; }));
					userNode.AddChild(groupNode);

					groupNode = new DiffNodeCategory(this, Strings.Password);
					groupNode.AddChild(new DifFNodeUserPasswordSetting(
												this,
												user.Id,
												user.Password,
											   delegate(IVisuUser modifiableUser, object value) { modifiableUser.Password = (string)value; }));
					userNode.AddChild(groupNode);

					var groupString = CreateUserGroupString(user);
					
					groupNode = new DiffNodeCategory(this, Strings.Group);
					// The compared value is the joined group string, and accepting it writes that
					// whole string into Group on the target user.
					groupNode.AddChild(new DiffNodeUserSimpleSetting(
												this,
												user.Id,
												groupString,
											   delegate(IVisuUser modifiableUser, object value) { modifiableUser.Group = (string)value; }));
					userNode.AddChild(groupNode);
					
					groupNode = new DiffNodeCategory(this, Strings.Deactivate);
					groupNode.AddChild(new DiffNodeUserSimpleSetting(
												this,
												user.Id,
												user.IsDeactivated,
											   delegate(IVisuUser modifiableUser, object value) { modifiableUser.IsDeactivated = (bool)value; }));
					userNode.AddChild(groupNode);

					groupNode = new DiffNodeCategory(this, Strings.Description);
					groupNode.AddChild(new DiffNodeUserSimpleSetting(
												this,
												user.Id,
												user.Description,
											   delegate(IVisuUser modifiableUser, object value) { modifiableUser.Description = (string)value; }));
					userNode.AddChild(groupNode);
					
					usersNode.AddChild(userNode);
				}
			}

			return usersNode;
		}

		IDiffGenericNode CreateGroupsNode(IVisuUserManagement userMgmt)
		{
			var groupsNode = new DiffNodeListGroups(this);

			if (userMgmt != null)
			{
				foreach (IVisuGroup group in userMgmt.GetGroups())
				{
					// hide "None" group
					if (group.Name == "None")
					{
						continue;
					}

					// Each group setting carries a mode that CanAcceptForGroups checks against the
					// left tree: RightToChangeUser is LegacyOnly and the mapped name is RtsOnly.
					var groupNode = new DiffNodeGroup(this, group);

					var attribNode = new DiffNodeCategory(this, Strings.AutoLogOff);
					attribNode.AddChild(new DiffNodeGroupSimpleSetting(
												this,
												group.Id,
												group.AutoLogOff,
												UserMgtMode.Both,
											   delegate(IVisuGroup modifiableGroup, object value) { modifiableGroup.AutoLogOff = (bool)value; }));
					groupNode.AddChild(attribNode);

					attribNode = new DiffNodeCategory(this, Strings.LogOffTime);
					// Unit and value are compared as one DiffTimeAndUnit, so a change to either is
					// accepted as a pair, and the delegate writes both fields.
					attribNode.AddChild(new DiffNodeGroupSimpleSetting(
												this,
												group.Id,
												new DiffTimeAndUnit(group.LogOffTimeUnit, group.LogOffTimeValue),
												UserMgtMode.Both,
											   delegate(IVisuGroup modifiableGroup, object value)
											   {
												   modifiableGroup.LogOffTimeUnit = ((DiffTimeAndUnit)value).TimeUnit;
												   modifiableGroup.LogOffTimeValue = ((DiffTimeAndUnit)value).Time;
											   }));
					groupNode.AddChild(attribNode);

					attribNode = new DiffNodeCategory(this, Strings.RightChangeUser);
					attribNode.AddChild(new DiffNodeGroupSimpleSetting(
												this,
												group.Id,
												group.RightToChangeUser,
												UserMgtMode.LegacyOnly,
											   delegate(IVisuGroup modifiableGroup, object value) { modifiableGroup.RightToChangeUser = (bool)value; }));
					groupNode.AddChild(attribNode);

					attribNode = new DiffNodeCategory(this, Strings.Description);
					attribNode.AddChild(new DiffNodeGroupSimpleSetting(
												this,
												group.Id,
												group.Description,
												UserMgtMode.Both,
											   delegate(IVisuGroup modifiableGroup, object value) { modifiableGroup.Description = (string)value; }));
					groupNode.AddChild(attribNode);

					var group2 = group as IVisuGroup2;
					// Only IVisuGroup2 groups get a mapping category, so a group on one side may
					// have a child the other side lacks.
					if (group2 != null)
					{
						attribNode = new DiffNodeCategory(this, Strings.GrpMapping);
						attribNode.AddChild(new DiffNodeGroupSimpleSetting(
													this,
													group.Id,
													group2.MappedGroupName,
													UserMgtMode.RtsOnly,
													delegate(IVisuGroup modifiableGroup, object value) { ((IVisuGroup2)modifiableGroup).MappedGroupName = (string)value; }));
						groupNode.AddChild(attribNode);
					}

					groupsNode.AddChild(groupNode);
				}
			}

			return groupsNode;
		}

		#region IVisuUsrMgmtContentProviderBase Members

		public void Finish(IObject obj, bool commit)
		{
			// Without commit, the recorded modifications are not applied to obj.
			if (commit == false)
			{
				return;
			}

			_modifications.AssignModifications(obj);
		}

		#endregion


		#region IVisuUsrMgmtContentProvider Members
		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
			{
				throw new ArgumentNullException("selection");
			}

			// no acceptance permitted if superior node was accepted before
			if (IsRootAccepted(selection))
			{
				return false;
			}

			// The mode checks come before the shape checks. A right-side user under an RTS
			// management, or a setting whose mode does not match, is refused even when its pair
			// shape would qualify.
			if(!CanAcceptForUsers(selection) || !CanAcceptForGroups(selection) || !CanAcceptForSettings(selection))
			{
				return false;
			}

			// direct modification of simple values
			if (IsSimpleValueModification(selection))
			{
				return true;
			}

			// removal of list item
			if (selection.Left is DiffNodeListItemBase && selection.Right == null)
			{
				return true;
			}

			// insertion of list item
			if (selection.Right is DiffNodeListItemBase && selection.Left == null)
			{
				return true;
			}

			// Pairs of any other shape cannot be accepted on their own, such as category or list
			// nodes present on both sides.
			return false;
		}

		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if (selection == null)
			{
				throw new ArgumentNullException("selection");
			}

			// if selection can be accepted for simple values does not matter whether it
			// is one of the simple value nodes which is selected: if so, no modification
			// back in destination object will be needed directly (as the node at hand is
			// already reset at that time) and the following condition will fail.
			if (IsSimpleValueModification(selection))
			{
				// A value is recorded for every simple value pair. Only a root pair returns here;
				// other pairs go on to the list checks below.
				_modifications.AcceptValueModification(selection);
				if(selection.Left is DiffNodeRoot && selection.Right is DiffNodeRoot)
				{
					return true;
				}
			}

			var left = selection.Left as DiffNodeListItemBase;
			if (left != null && selection.Right == null)
			{
				// The deletion is recorded against the list node on the left side of the selected
				// pair's parent.
				var list = GetParentListNode(selection);
				_modifications.AcceptDeletionFromList(list, left);
				return true;
			}

			var right = selection.Right as DiffNodeListItemBase;
			if (right != null && selection.Left == null)
			{
				// Insertions also take the list from the parent's left node, even though the item
				// itself exists only on the right.
				var list = GetParentListNode(selection);
				_modifications.AcceptInsertionToList(list, right);
				return true;
			}

			return false;
		}

		public bool IsDirty()
		{
			return _modifications.IsDirty();
		}

		internal IVisuUserManagement GetUserManagement(IObject modifiableObject)
		{
			Debug.Assert(modifiableObject != null);

			var vmo = modifiableObject as IVisualManagerObject5;
			Debug.Assert(vmo != null);

			// Creating the management when it is absent gives modifications a destination, so a
			// target without one gains one here.
			if (vmo.VisuUserMgmt == null)
			{
				vmo.CreateVisuUserManagement();
			}

			return vmo.VisuUserMgmt;
		}

		#endregion

		private bool IsRootAccepted(IDiffGenericNodePair current)
		{
			Debug.Assert(current != null);

			// Climbs until it reaches a pair whose left node is the root. A value recorded for the
			// root means the whole management was accepted, which overrides any finer choice below
			// it.
			while (current.Left is DiffNodeRoot == false)
			{
				current = GetParent(current);
				Debug.Assert(current != null);
			}

			object unused;
			return _modifications.TryGetAcceptValue(current.Left, out unused);
		}

		private bool IsSimpleValueModification(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);

			if (selection.Left is IDiffGenericNodeWithSimpleValue &&
				selection.Right is IDiffGenericNodeWithSimpleValue)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private bool CanAcceptForUsers(IDiffGenericNodePair selection)
		{
			// should not be possible to accept users with an RTS user management
			var acceptAllowed = true;
			// Because of the null-conditional, a null selection passes as allowed.
			if(selection?.Right is DiffNodeUser && IsRtsUsrMgt(selection))
			{
				acceptAllowed = false;
			}
			return acceptAllowed;
		}

		private bool CanAcceptForGroups(IDiffGenericNodePair selection)
		{
			// should not be possible to accept groups with an ini user management even though RTS has the more groups fields
			var acceptAllowed = true;

			var rightDiffGrp = selection?.Right as DiffNodeGroupSimpleSetting;
			if(rightDiffGrp != null)
			{
				// The mode of the right-side setting is checked against the RTS state read from
				// the left tree.
				acceptAllowed = IsUsrMgtModeOk(selection, rightDiffGrp.Mode);
			}
			return acceptAllowed;
		}

		private bool CanAcceptForSettings(IDiffGenericNodePair selection)
		{
			var acceptAllowed = true;
			var rightDiffGlobalSetting = selection?.Right as DiffNodeGlobalSetting;
			if (rightDiffGlobalSetting != null)
			{
				acceptAllowed = IsUsrMgtModeOk(selection, rightDiffGlobalSetting.Mode);
			}
			return acceptAllowed;
		}

		private bool IsUsrMgtModeOk(IDiffGenericNodePair selection, UserMgtMode mode)
		{
			var usrMgmtModeAllowed = true;
			// Uses the same rule as the base class check, but the RTS state comes from the left
			// tree rather than from a management object. With the left tree RTS based, LegacyOnly
			// gives false, and Both always gives true.
			var isRtsUserMgmt = IsRtsUsrMgt(selection);
			if (mode == UserMgtMode.LegacyOnly || mode == UserMgtMode.RtsOnly)
			{
				usrMgmtModeAllowed = false;
				if ((isRtsUserMgmt && mode == UserMgtMode.RtsOnly) || (!isRtsUserMgmt && mode == UserMgtMode.LegacyOnly))
				{
					usrMgmtModeAllowed = true;
				}
			}

			return usrMgmtModeAllowed;
		}

		private bool IsRtsUsrMgt(IDiffGenericNodePair selection)
		{
			var isRtsUserMgmt = false;
			if (selection != null)
			{
				// An insertion pair has no left node, so the search first climbs to the nearest
				// pair that has one.
				var searchNode = selection;
				// find first node with a non-null value for Left
				while (searchNode.Left == null)
				{
					searchNode = GetParent(searchNode);
				}

				var isChildNodeUsrMgtMode = false;
				// Then it climbs toward the root and scans the root's children for the mode
				// category. The loop ends once that category is found or GetParent returns null;
				// the second case leaves the result false.
				while(searchNode != null && !isChildNodeUsrMgtMode)
				{
					var searchNodeLeftRoot = searchNode.Left as DiffNodeRoot;
					if(searchNodeLeftRoot != null)
					{
						foreach(var child in searchNode.Left.ChildNodes)
						{
							if(child.GetString() == Strings.UserMgtMode)
							{
								isRtsUserMgmt = SearchForRTSBased(child);
								isChildNodeUsrMgtMode = true;
								break;
							}
						}
					}
					searchNode = GetParent(searchNode);
				}
			}
			return isRtsUserMgmt;
		}

		private bool SearchForRTSBased(IDiffGenericNode node)
		{
			var isRtsUsrMgmt = false;
			// Looks for the RTSBased category and compares the text of its first setting with
			// true.ToString(). Any other text, or a missing category, gives false.
			foreach(var c in node.ChildNodes)
			{
				if(c.GetString() == Strings.RTSBased)
				{
					var child = c.ChildNodes[0];
					if(child.GetString() != true.ToString())
					{
						break;
					}

					isRtsUsrMgmt = true;
					break;
				}
			}
			return isRtsUsrMgmt;
		}

		IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);

			// The parent of a list item pair is the list pair, and its left node is used as the
			// list.
			var parent = GetParent(selection);
			Debug.Assert(parent != null);
			var list = parent.Left as IDiffGenericListNode;
			Debug.Assert(list != null);
			return list;
		}

		IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);

			// Parent pairs are known only to the viewer showing this provider, which is found
			// through Utilities.
			var viewer = Utilities.GetParentViewer(this);
			Debug.Assert(viewer != null);
			return viewer.GetParentNode(selection);
		}
	}
}
