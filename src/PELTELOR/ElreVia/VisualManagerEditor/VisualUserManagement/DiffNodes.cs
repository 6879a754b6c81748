/*
 * Builds the nodes of a comparison tree for a visualization user management and writes accepted
 * group list changes back to the target. Every node keeps the DiffProvider that created it and an
 * ordered child list, which the provider fills top-down with AddChild. The root carries the whole
 * user management as one value. Category nodes are labeled containers compared by their text. List
 * nodes hand accepted insertions and deletions to the environment's list modification algorithm
 * together with an adapter, and the group adapter rebuilds the destination group list from the
 * resulting sequence.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Reflection;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// Shared base for the nodes. The provider is fixed at construction and exposed as Provider,
	/// and children stay in the order AddChild was called, which is the order the comparison sees
	/// them.
	/// </summary>
	internal abstract class DiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
	{
		readonly DiffProvider _provider;
		readonly List<IDiffGenericNode> _children = new List<IDiffGenericNode>();

		protected DiffNodeBase(DiffProvider provider)
		{
			Debug.Assert(provider != null);

			_provider = provider;
		}

		internal void AddChild(IDiffGenericNode node)
		{
			Debug.Assert(node != null);
			_children.Add(node);
		}

		

		#region IDiffGenericNode Implementation

		public IDiffGenericContentProviderBase Provider
		{
			get
			{
				return _provider;
			}
		}

		public IList<IDiffGenericNode> ChildNodes
		{
			get
			{
				return _children;
			}
		}

		public abstract bool EqualsFlat(IDiffGenericNode other);

		public abstract string GetString();

		public virtual Icon Icon
		{
			get
			{
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Returns active UserManagement
		/// </summary>
		protected IVisuUserManagement GetUserManagement(IObject modifiableObject)
		{
			// Delegates to the provider, which creates a user management on the target object when
			// it has none, so callers always get a destination to modify.
			return _provider.GetUserManagement(modifiableObject);
		}

		/// <summary>
		/// Returns bool value whether current UsrMgtMode is a valid value for the given selection
		/// </summary>
		internal bool IsUsrMgtModeOk(IVisuUserManagement userMgmt, UserMgtMode mode)
		{
			// Both is always allowed, as is any user management that does not implement
			// IVisuUserManagement4. Only LegacyOnly and RtsOnly are checked against the RtsBased
			// flag: with RtsBased true, LegacyOnly gives false and RtsOnly gives true.
			var usrMgmtModeAllowed = true;
			if (mode == UserMgtMode.LegacyOnly || mode == UserMgtMode.RtsOnly)
			{
				var userMgmt4 = userMgmt as IVisuUserManagement4;
				if (userMgmt4 != null)
				{
					usrMgmtModeAllowed = false;
					if ((userMgmt4.RtsBased && mode == UserMgtMode.RtsOnly) || (!userMgmt4.RtsBased && mode == UserMgtMode.LegacyOnly))
					{
						usrMgmtModeAllowed = true;
					}
				}
			}

			return usrMgmtModeAllowed;
		}

		/// <summary>
		/// Returns bool whether current UsrMgtMode is RtsBased
		/// </summary>
		internal bool IsRtsUsrMgt(IVisuUserManagement userMgmt)
		{
			// Only an IVisuUserManagement4 with RtsBased set counts as RTS based; a null or older
			// management yields false.
			var isRtsUserMgmt = false;
			var userMgmt4 = userMgmt as IVisuUserManagement4;
			if (userMgmt4 != null && userMgmt4.RtsBased)
			{
				isRtsUserMgmt = true;
			}
			return isRtsUserMgmt;
		}
	}


	/// <summary>
	/// Top node of the tree. Its value is the entire user management, so accepting the root
	/// replaces the target's user management as a whole.
	/// </summary>
	internal class DiffNodeRoot : DiffNodeBase, IDiffGenericNodeWithSimpleValue, IDiffGenericNodeOpposeDespiteChanges
	{
		readonly IVisuUserManagement _userMgmt;

		internal DiffNodeRoot(DiffProvider provider, IVisuUserManagement userMgmt) : base(provider)
		{
			_userMgmt = userMgmt;
		}

		#region IDiffGenericNode Implementation

		public override string GetString()
		{
			return Strings.UserManagement;
		}

		public override Icon Icon
		{
			get
			{
				return Icons.UserMgmt;
			}
		}

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			var other = other_ as DiffNodeRoot;
			// Roots match when both have a user management or both lack one; differences in
			// content are left to the child nodes.
			return other != null && (other._userMgmt == null) == (_userMgmt == null);
		}

		#endregion

		#region IDiffGenericNodeWithSimpleValue Implementation

		public void AssignValue(IObject modifiableObject, object value)
		{
			// The value is the other side's user management, which is inserted into the target;
			// the target must implement IVisualManagerObject6.
			var vmo = modifiableObject as IVisualManagerObject6;
			Debug.Assert(vmo != null);

			vmo.InsertVisuUserManagement((IVisuUserManagement)value);
		}

		public object Value
		{
			get
			{
				return _userMgmt;
			}
		}

		#endregion
	}


	/// <summary>
	/// Labeled grouping node. Two categories are flat-equal only when their texts match exactly,
	/// and that is how corresponding subtrees are paired.
	/// </summary>
	internal class DiffNodeCategory : DiffNodeBase
	{
		readonly string _text;

		internal DiffNodeCategory(DiffProvider provider, string text)
			: base(provider)
		{
			Debug.Assert(text != null);

			_text = text;
		}


		#region IDiffGenericNode Implementation

		public override string GetString()
		{
			return _text;
		}

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			var other = other_ as DiffNodeCategory;
			return other != null && other._text == _text;
		}

		#endregion
	}

	internal abstract class DiffNodeListBase : DiffNodeCategory, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
	{
		internal DiffNodeListBase(DiffProvider provider, string text)
			: base(provider, text)
		{
		}

		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			var userMgmt = GetUserManagement(obj);
			Debug.Assert(userMgmt != null);

			var modification = APEnvironment.CreateDiffGenericListModificationAlgorithm();
			Debug.Assert(modification != null);

			// The algorithm receives an adapter on the target's user management, this node as the
			// list, and the accepted insertions and deletions.
			modification.ExecuteListModifications(CreateAdapter(userMgmt), this, insertions, deletions);
		}

		protected abstract IDiffGenericListModificationAdapter CreateAdapter(IVisuUserManagement userMgmt);
	}


	internal class DiffNodeListGroups : DiffNodeListBase
	{
		internal DiffNodeListGroups(DiffProvider provider)
			: base(provider, Strings.Groups)
		{
		}


		protected override IDiffGenericListModificationAdapter CreateAdapter(IVisuUserManagement userMgmt)
		{
			return new UserGroupListAdapter(userMgmt);
		}


		#region Subtypes

		/// <summary>
		/// Connects the generic list algorithm to the group list of one user management.
		/// </summary>
		private class UserGroupListAdapter : IDiffGenericListModificationAdapter
		{
			IVisuUserManagement _userMgmt;

			internal UserGroupListAdapter(IVisuUserManagement userMgmt)
			{
				Debug.Assert(userMgmt != null);

				_userMgmt = userMgmt;
			}

			public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
			{
				if (listMember == null)
				{
					throw new ArgumentNullException("listMember");
				}

				// The member must be a group node. Its group Id is used to look up the instance
				// held by the target management rather than the compared copy.
				var groupNode = listMember as DiffNodeGroup;
				Debug.Assert(groupNode != null && groupNode.Group != null);

				// get original group instance from management
				var group = _userMgmt.GetGroups()[groupNode.Group.Id];
				Debug.Assert(group != null);

				return group;
			}

			public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
			{
				var groups = _userMgmt.GetGroups();
				// remove all groups from destination
				// all instances which have been in the list, must be removed/disposed
				groups.ClearGroupList();

				// Each entry is either a newly created value from the other side or an existing
				// list member node, and both are reduced to a source group. That group is then
				// copied into a new group, so the final list follows the order of resultingList.
				// Entries of any other kind are skipped.
				foreach (var assignBase in resultingList)
				{
					var assignCreate = assignBase as IDiffGenericListModificationAssignmentValue;
					var assignMember = assignBase as IDiffGenericListModificationAssignmentListMember;

					IVisuGroup srcGroup;
					if (assignCreate != null)
					{
						srcGroup = assignCreate.Value as IVisuGroup;
					}
					else if (assignMember != null)
					{
						var groupNode = assignMember.ListMember as DiffNodeGroup;
						Debug.Assert(groupNode != null && groupNode.Group != null);

						srcGroup = groupNode.Group;
					}
					else
					{
						Debug.Fail("Not yet implemented assignment type in " + typeof(IDiffGenericListModificationAdapter).Name + "." + MethodInfo.GetCurrentMethod().Name);
						continue;
					}

					Debug.Assert(srcGroup != null);


					IVisuGroup destGroup;
					// The IVisuGroup2 overload is used only when both the list and the source
					// group support it. Otherwise the group is created from six basic fields, and
					// fields beyond these are not passed to Create.
					var groupList2 = groups as IVisuGroupList2;
					if(groupList2 != null)
					{
					var group2 = srcGroup as IVisuGroup2;
						if (group2 != null)
						{
							destGroup = groupList2.Create(group2);
						}
						else
						{
							destGroup = groups.Create(srcGroup.Name, srcGroup.AutoLogOff, srcGroup.LogOffTimeValue,
							srcGroup.LogOffTimeUnit, srcGroup.RightToChangeUser, srcGroup.Description);
						}
					}
					else
					{
						destGroup = groups.Create(srcGroup.Name, srcGroup.AutoLogOff, srcGroup.LogOffTimeValue,
							srcGroup.LogOffTimeUnit, srcGroup.RightToChangeUser, srcGroup.Description);
					}
					Debug.Assert(destGroup != null);

					// GroupNameIndex is not part of either Create call, so it is copied separately
					// before the group is added.
					destGroup.GroupNameIndex = srcGroup.GroupNameIndex;

					// The group is added with -1 as the position and the owning management.
					groups.AddGroupToObject(destGroup, -1, _userMgmt);
				}
			}
		}

		#endregion
	}
}
