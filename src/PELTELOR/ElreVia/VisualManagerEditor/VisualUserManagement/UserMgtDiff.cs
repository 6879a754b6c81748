/*
 * Defines the nodes of a comparison tree for visualization user management, and writes merged
 * results back into the user management being edited. The user list node hands the generic list
 * merge an adapter. The adapter maps compared user nodes to live users by Id, and rebuilds the
 * whole user list from the merge result. User and group item nodes match each other by name. The
 * setting nodes each hold one value and an assignment delegate. When a value is applied, a setting
 * node finds the live user management (and the group or user by its stored id), checks the mode or
 * RTS condition, and only then calls the delegate. DiffTimeAndUnit gives a time and its unit value
 * equality, so the setting nodes' object.Equals comparison matches them by content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
  /// <summary>
  /// Diff node for the whole user list; the base class drives the list comparison, and this class
  /// only supplies the adapter that applies the merged list.
  /// </summary>
  internal class DiffNodeListUsers : DiffNodeListBase, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
  {
    internal DiffNodeListUsers(DiffProvider provider)
      : base(provider, Strings.Users)
    {
    }


    /// <summary>
    /// Called with the user management being modified, so each adapter is bound to that one target.
    /// </summary>
    protected override IDiffGenericListModificationAdapter CreateAdapter(IVisuUserManagement userMgmt)
    {
      return new UserListAdapter(userMgmt);
    }


    private class UserListAdapter : IDiffGenericListModificationAdapter
    {
      /// <summary>
      /// The target whose user list is read by Id and rebuilt by AssignListContent.
      /// </summary>
      private IVisuUserManagement _userMgmt;


      internal UserListAdapter(IVisuUserManagement userMgmt)
      {
        Debug.Assert(userMgmt != null, "userMgmt != null");
        _userMgmt = userMgmt;
      }

      #region IDiffGenericListModificationAdapter methods


      /// <summary>
      /// Translates a user node from the compared tree into the live user with the same Id in the
      /// target, so later assignments refer to the target's own object rather than the compared
      /// copy.
      /// </summary>
      public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
      {
        if (listMember == null)
        {
          throw new ArgumentNullException("listMember");
        }
        DiffNodeUser userNode = (listMember as DiffNodeUser);
        System.Diagnostics.Debug.Assert(userNode != null && userNode.User != null, "userNode != null && userNode.User != null");
        IVisuUser user = _userMgmt.GetUser()[userNode.User.Id];
        Debug.Assert(user != null, "user != null");
        return user;
      }


      /// <summary>
      /// Replaces the entire user list with the merge result: the list is cleared, then each
      /// assignment produces a newly created copy of its source user, added in the order of
      /// resultingList.
      /// </summary>
      public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
      {
        // An RTS-based user management is left completely unchanged; a user management that does
        // not implement IVisuUserManagement4 falls through and is rebuilt.
        if ((_userMgmt as IVisuUserManagement4) is { RtsBased: true })
        {
          return;
        }

        var userList = _userMgmt.GetUser();
        // Clearing first means nothing survives unless it appears in resultingList; an empty
        // result leaves an empty user list.
        userList.ClearUserList();
        foreach (IDiffGenericListModificationAssignmentBase asg in resultingList)
        {
          // An assignment either carries the user object directly as a value or refers to a member
          // node of the comparison tree; the two casts tell the cases apart.
          IDiffGenericListModificationAssignmentValue asgValue = (asg as IDiffGenericListModificationAssignmentValue);
          IDiffGenericListModificationAssignmentListMember asgList = (asg as IDiffGenericListModificationAssignmentListMember);
          IVisuUser srcUser;
          if (asgValue != null)
          {
            srcUser = asgValue.Value as IVisuUser;
          }
          else if (asgList != null)
          {
            var userNode = (asgList.ListMember as DiffNodeUser);
            Debug.Assert(userNode != null && userNode.User != null, "userNode != null && userNode.User != null");
            srcUser = userNode.User;
          }
          else
          {
            // Any other assignment kind is skipped in release builds, so that entry is dropped
            // from the rebuilt list.
            Debug.Fail("Not yet implemented assignment type in IDiffGenericListModificationAdapter.AssignListContent");
            continue;
          }
          Debug.Assert(srcUser != null, "srcUser != null");
          // A fresh user is built from the source's name, full name, password, group, description
          // and deactivated flag instead of reusing the source object.
          IVisuUser destUser = userList.Create(srcUser.Name, srcUser.FullName, srcUser.Password, srcUser.Group, srcUser.Description, srcUser.IsDeactivated, false);

          // The multi-group list is copied only when both the new user and the source implement
          // IVisuUser2; otherwise only the single Group passed to Create is kept.
          var destUser2 = destUser as IVisuUser2;
          if (destUser2 is { })
          {
            var srcUser2 = srcUser as IVisuUser2;
            if (srcUser2 is { })
            {
              destUser2.Groups = srcUser2.Groups;
            }
          }

          Debug.Assert(destUser != null, "user != null");
          userList.AddUserToObject(destUser, -1, _userMgmt);
        }
      }

      #endregion
    }
  }

  // List items (base of user and group class)
  internal abstract class DiffNodeListItemBase : DiffNodeBase, IDiffGenericListMemberNode
  {
    /// <summary>
    /// Position assigned through IDiffGenericListMemberNode during the list comparison; the node
    /// only stores it.
    /// </summary>
    private int _virtualIndex;

    internal DiffNodeListItemBase(DiffProvider provider)
      : base(provider)
    {
    }

    #region IDiffGenericListMemberNode methods

    public int VirtualIndex
    {
      get
      {
        return _virtualIndex;
      }
      set
      {
        _virtualIndex = value;
      }
    }

    #endregion
  }


  // List items (groups)
  internal class DiffNodeGroup : DiffNodeListItemBase
  {
    private readonly IVisuGroup _group;


    internal DiffNodeGroup(DiffProvider provider, IVisuGroup group)
      : base(provider)
    {
      Debug.Assert(group != null, "group != null");
      _group = group;
    }


    #region IDiffGenericNode overrides

    public override string GetString()
    {
      return _group.Name;
    }


    /// <summary>
    /// Groups match by name alone, so a group named "Admin" with Id 3 on one side and Id 5 on the
    /// other counts as the same group.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other_)
    {
      var other = other_ as DiffNodeGroup;
      return other != null && other._group.Name == _group.Name;
    }

    #endregion

    internal IVisuGroup Group
    {
      get
      {
        return _group;
      }
    }

    public override Icon Icon
    {
      get
      {
        return Icons.UsersAndGroupsSmall;
      }
    }
  }


  // List items (users)
  internal class DiffNodeUser : DiffNodeListItemBase
  {
    private readonly IVisuUser _user;


    internal DiffNodeUser(DiffProvider provider, IVisuUser user)
      : base(provider)
    {
      Debug.Assert(user != null, "user != null");
      _user = user;
    }


    #region IDiffGenericNode overrides

    public override string GetString()
    {
      return _user.Name;
    }


    /// <summary>
    /// Users match by name alone; differences in other fields are left to the setting nodes below
    /// the user.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other_)
    {
      var other = other_ as DiffNodeUser;
      return other != null && other._user.Name == _user.Name;
    }

    #endregion

    internal IVisuUser User
    {
      get
      {
        return _user;
      }
    }

    public override Icon Icon
    {
      get
      {
        return Icons.UserSmall;
      }
    }
  }


  // base class for diff nodes that have a assignable simplevalue property (string, int, etc.)
  internal abstract class DiffNodeSimpleSettingBase : DiffNodeBase, IDiffGenericNodeWithSimpleValue
  {
    /// <summary>
    /// May be null, which GetString shows as an empty string.
    /// </summary>
    protected readonly object _value;

    public abstract void AssignValue(IObject modifiableObject, object value);


    internal DiffNodeSimpleSettingBase(DiffProvider provider, object value)
      : base(provider)
    {
      _value = value;
    }


    public override string GetString()
    {
      if (_value == null)
      {
        return string.Empty;
      }
      return _value.ToString();
    }


    /// <summary>
    /// Both nodes must have the exact same runtime type. A DiffNodeGlobalSetting and a
    /// DiffNodeVisuMgrSetting that both hold 5 are therefore unequal. Values are compared with
    /// object.Equals, so two boxed 5s match, while reference values need their own Equals override.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other_)
    {
      DiffNodeSimpleSettingBase other = other_ as DiffNodeSimpleSettingBase;
      if (other_ == null)
      {
        return false;
      }
      if (other_.GetType() != GetType())
      {
        return false;
      }
      return object.Equals(other._value, _value);
    }

    public object Value
    {
      get
      {
        return _value;
      }
    }
  }


  internal abstract class DiffNodeSimpleSettingWithIdBase : DiffNodeSimpleSettingBase
  {
    /// <summary>
    /// Id of the group or user in the target user management, looked up again when the value is
    /// applied.
    /// </summary>
    protected readonly int _itemId;

    internal DiffNodeSimpleSettingWithIdBase(DiffProvider provider, int itemId, object value)
      : base(provider, value)
    {
      _itemId = itemId;
    }
  }

  // diff node for global settings
  internal class DiffNodeGlobalSetting : DiffNodeSimpleSettingBase
  {
    /// <summary>
    /// Writes the value into the user management; it is only invoked when the stored mode passes
    /// IsUsrMgtModeOk.
    /// </summary>
    private readonly AssignmentGlobalSettingDelegate _assignment;
    private readonly UserMgtMode _mode;

    internal DiffNodeGlobalSetting(DiffProvider provider, object value, UserMgtMode mode, AssignmentGlobalSettingDelegate assignment)
      : base(provider, value)
    {
      Debug.Assert(assignment != null, "assignment != null");
      _assignment = assignment;
      _mode = mode;

    }


    /// <summary>
    /// When the current user management mode does not fit the mode captured at construction,
    /// nothing is written and no error is raised.
    /// </summary>
    public override void AssignValue(IObject modifiableObject, object value)
    {
      IVisuUserManagement userMgt = GetUserManagement(modifiableObject);
      Debug.Assert(userMgt != null, "userMgmt != null");
      if (IsUsrMgtModeOk(userMgt, _mode))
      {
        _assignment(userMgt, value);
      }
    }


    public UserMgtMode Mode
    {
      get
      {
        return _mode;
      }
    }
  }

  // diff node for visumgrsettings
  internal class DiffNodeVisuMgrSetting : DiffNodeSimpleSettingBase
  {
    private readonly AssignmentDelegate _assignment;

    internal DiffNodeVisuMgrSetting(DiffProvider provider, object value, AssignmentDelegate assignment)
      : base(provider, value)
    {
      Debug.Assert(assignment != null, "assignment != null");
      _assignment = assignment;
    }


    /// <summary>
    /// Writes to the visual manager object itself, not to the user management, but is still skipped
    /// when the user management is RTS-based.
    /// </summary>
    public override void AssignValue(IObject modifiableObject, object value)
    {
      IVisualManagerObject vmo = (modifiableObject as IVisualManagerObject);
      Debug.Assert(vmo != null, "vmo != null");
      IVisuUserManagement userMgt = GetUserManagement(modifiableObject);
      if (!IsRtsUsrMgt(userMgt))
      {
        _assignment(vmo, value);
      }
    }
  }

  #region DiffValue base classes

  // diff node for group settings
  internal class DiffNodeGroupSimpleSetting : DiffNodeSimpleSettingWithIdBase
  {
    private readonly AssignmentGroupSettingDelegate _assignment;
    private readonly UserMgtMode _mode;

    internal DiffNodeGroupSimpleSetting(DiffProvider provider, int groupId,
                                        object value, UserMgtMode mode, AssignmentGroupSettingDelegate assignment)
      : base(provider, groupId, value)
    {
      Debug.Assert(assignment != null, "assignment != null");
      _assignment = assignment;
      _mode = mode;
    }


    public override void AssignValue(IObject modifiableObject, object value)
    {
      IVisuUserManagement userMgt = GetUserManagement(modifiableObject);
      Debug.Assert(userMgt != null, "userMgmt != null");
      // The group is looked up by Id before the mode check, so a missing group trips the assertion
      // even when nothing would be written.
      IVisuGroup group = userMgt.GetGroups()[_itemId];
      Debug.Assert(group != null, "group != null");
      if (IsUsrMgtModeOk(userMgt, _mode))
      {
        _assignment(group, value);
      }
    }


    public UserMgtMode Mode
    {
      get
      {
        return _mode;
      }
    }
  }

  // diff node for user settings
  internal class DiffNodeUserSimpleSetting : DiffNodeSimpleSettingWithIdBase
  {
    private readonly AssignmentUserSettingDelegate _assignment;

    internal DiffNodeUserSimpleSetting(DiffProvider provider, int userId,
                                       object value, AssignmentUserSettingDelegate assignment)
      : base(provider, userId, value)
    {
      Debug.Assert(assignment != null, "assignment != null");
      _assignment = assignment;
    }


    public override void AssignValue(IObject modifiableObject, object value)
    {
      IVisuUserManagement userMgt = GetUserManagement(modifiableObject);
      Debug.Assert(userMgt != null, "userMgmt != null");
      // The live user is resolved by the stored Id; the write is then skipped for an RTS-based
      // user management.
      IVisuUser user = userMgt.GetUser()[_itemId];
      Debug.Assert(user != null, "user != null");
      if (! IsRtsUsrMgt(userMgt))
      {
        _assignment(user, value);
      }
    }


    /// <summary>
    /// Unlike the base, the runtime type is not checked, so a password node and a plain user
    /// setting node holding the same value compare equal.
    /// </summary>
    public override bool EqualsFlat(IDiffGenericNode other_)
    {
      DiffNodeUserSimpleSetting other = other_ as DiffNodeUserSimpleSetting;
      return other != null && object.Equals(_value, other._value);
    }
  }

  // specializations for special data types and stuffs

  internal class DifFNodeUserPasswordSetting : DiffNodeUserSimpleSetting
  {
    internal DifFNodeUserPasswordSetting(DiffProvider provider, int id, string password, AssignmentUserSettingDelegate assignment)
      : base(provider, id, password, assignment)
    {
    }


    /// <summary>
    /// Masks the text shown for the password. EqualsFlat still compares the real strings, so a
    /// changed password is reported even though both sides display the same asterisks.
    /// </summary>
    public override string GetString()
    {
      return "*****";
    }
  }
  #endregion

  #region special value classes

  // helper class for diff value stuff
  internal class DiffTimeAndUnit
  {
    /// <summary>
    /// Unit and amount are kept together so that a changed unit counts as a difference even when
    /// the number is unchanged.
    /// </summary>
    private TimeUnit _tu;
    private int _time;

    internal DiffTimeAndUnit(TimeUnit tu, int time)
    {
      _tu = tu;
      _time = time;
    }

    internal TimeUnit TimeUnit
    {
      get
      {
        return _tu;
      }
    }

    internal int Time
    {
      get
      {
        return _time;
      }
    }


    public override string ToString()
    {
      return Utilities.FormatTimeAndUnit(_tu, _time);
    }


    /// <summary>
    /// Both fields must match; the same time of 10 paired with two different units is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
      DiffTimeAndUnit other = obj as DiffTimeAndUnit;
      return other != null && other._tu == _tu && other._time == _time;
    }


    /// <summary>
    /// Equal instances have equal fields and therefore the same XOR hash, which keeps hashing
    /// consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return _tu.GetHashCode() ^ _time.GetHashCode();
    }
  }
  #endregion
}
