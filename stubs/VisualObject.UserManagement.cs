// Host stand-in: PELTELOR.ElreVia.VisualObject, visualization user management (groups, users, the runtime user management).
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Writes the groups of a visualization manager's user management to the runtime user management of a device.</summary>
    public interface IRtsUserManagementOnLine
    {
        void Initialize(IOnlineDevice3 onlineDevice, IVisualManagerObject5 visualManager);

        /// <summary>Creates the runtime groups of the visualization groups on the device (the device must be connected).</summary>
        void DownloadGroups();

        /// <summary>Grants these runtime groups the access to the visualization on the device.</summary>
        void SetRights();
    }

    /// <summary>The singular and lower-case names are other names of the same units.</summary>
    public enum TimeUnit
    {
        Milliseconds,
        Seconds,
        Minutes,
        Hours,
        Days,
        Second = Seconds,
        seconds = Seconds,
        Minute = Minutes,
        minutes = Minutes,
        Hour = Hours,
        hours = Hours
    }

    /// <summary>Whether the user data is downloaded with the application.</summary>
    public enum VisuUserDataDownload
    {
        Never,
        Always,
        Ask,
        LightWeight
    }

    /// <summary>Whether a user group may operate a hotkey.</summary>
    public interface IVisuAccessRightHotkeyInfo
    {
        string GroupName { get; set; }

        int GroupId { get; set; }

        bool IsOperable { get; set; }
    }

    public interface IVisuGroup : ICloneable
    {
        /// <summary>-1 until the group is added to a group list.</summary>
        int Id { get; set; }

        string Name { get; set; }

        /// <summary>True for a group without a name (the row for entering a new group).</summary>
        bool IsEmpty { get; }

        bool AutoLogOff { get; set; }

        int LogOffTimeValue { get; set; }

        TimeUnit LogOffTimeUnit { get; set; }

        bool RightToChangeUser { get; set; }

        string Description { get; set; }

        /// <summary>The id of the group's name in the global text list.</summary>
        string GroupNameIndex { get; set; }

        void AddMember(IVisuUser user);

        void RemoveMember(int userId);

        void DeleteAllUserMember();

        bool HasUserMembers();

        /// <summary>The members found in <paramref name="userList"/>.</summary>
        IVisuUser[] GetAllUserMembers(IVisuUserList userList);
    }

    public interface IVisuGroup2 : IVisuGroup
    {
        /// <summary>The runtime group the group is mapped to (empty: none).</summary>
        string MappedGroupName { get; set; }
    }

    public interface IVisuGroupList : IEnumerable<IVisuGroup>
    {
        /// <summary>Null if there is none.</summary>
        IVisuGroup this[string stName] { get; }

        /// <summary>Null if there is none.</summary>
        IVisuGroup this[int id] { get; }

        IVisuGroup[] GetAll();

        /// <summary>A new group that is not in the list.</summary>
        IVisuGroup Create(string stName);

        /// <summary>A new group that is not in the list.</summary>
        IVisuGroup Create(string stName, bool bAutoLogOff, int nLogOffTimeValue, TimeUnit logOffTimeUnit, bool bRightToChangeUser, string stDescription);

        /// <summary>Adds the group at the index (-1: at the end); a group without id gets the next id of <paramref name="userManagement"/>.</summary>
        void AddGroupToObject(IVisuGroup group, int nIndex, IVisuUserManagement userManagement);

        void RemoveGroupById(int id);

        void MoveGroup(int nOldIndex, int nNewIndex);

        void ClearGroupList();

        /// <summary>Adds the name to the global text list of the project of <paramref name="objectGuid"/>; returns its text id.</summary>
        string AddGroupNameToGlobalTextList(Guid objectGuid, string stName);
    }

    public interface IVisuGroupList2 : IVisuGroupList
    {
        /// <summary>A copy of the group that is not in the list.</summary>
        IVisuGroup2 Create(IVisuGroup2 group);
    }

    public interface IVisuUser : ICloneable
    {
        /// <summary>-1 until the user is added to a user list.</summary>
        int Id { get; }

        /// <summary>The login name.</summary>
        string Name { get; set; }

        /// <summary>True for a user without a name (the row for entering a new user).</summary>
        bool IsEmpty { get; }

        string FullName { get; set; }

        /// <summary>The MD5 hash of the password (see IVisuUserManagement.GetMD5Hash), empty for none.</summary>
        string Password { get; set; }

        /// <summary>The name of the (first) group.</summary>
        string Group { get; set; }

        string Description { get; set; }

        bool IsDeactivated { get; set; }
    }

    public interface IVisuUser2 : IVisuUser
    {
        /// <summary>The names of all groups of the user; null if only <see cref="IVisuUser.Group"/> is used.</summary>
        IEnumerable<string> Groups { get; set; }
    }

    public interface IVisuUserList : IEnumerable<IVisuUser>
    {
        /// <summary>Null if there is none.</summary>
        IVisuUser this[string stName] { get; }

        /// <summary>Null if there is none.</summary>
        IVisuUser this[int id] { get; }

        IVisuUser[] GetAll();

        /// <summary>A new user that is not in the list; <paramref name="bInitPassword"/>: with the hash of the empty password.</summary>
        IVisuUser Create(string stName, bool bInitPassword);

        /// <summary>A new user that is not in the list; <paramref name="bHashPassword"/>: the password is plain text and is stored as its hash.</summary>
        IVisuUser Create(string stName, string stFullName, string stPassword, string stGroup, string stDescription, bool bDeactivated, bool bHashPassword);

        /// <summary>Adds the user at the index (-1: at the end); a user without id gets the next id of <paramref name="userManagement"/>.</summary>
        void AddUserToObject(IVisuUser user, int nIndex, IVisuUserManagement userManagement);

        void RemoveUserByUserid(int id);

        void MoveUser(int nOldIndex, int nNewIndex);

        void ChangeGroupNameInUser(int userId, string stNewGroupName);

        void ClearUserList();

        /// <summary>
        /// Writes the users as the user list file of the device: a version line, one line per user
        /// (login;full name;password hash;group ids separated by '|';TRUE/FALSE deactivated), then the MD5 hash
        /// of that text (plus a hidden word) without a line end.
        /// </summary>
        void Dump(TextWriter writer, IVisuGroupList groups, IVisuUserManagement userManagement);
    }

    public interface IVisuUserList2 : IVisuUserList
    {
        /// <summary>As <see cref="IVisuUserList.Create(string, string, string, string, string, bool, bool)"/>, with several groups.</summary>
        IVisuUser Create(string stName, string stFullName, string stPassword, IEnumerable<string> groups, string stDescription, bool bDeactivated, bool bHashPassword);

        /// <summary>Renames the group in the user's groups.</summary>
        void ChangeGroupNameInUser(int userId, string stOldGroupName, string stNewGroupName);
    }

    public interface IVisuUserManagement : ICloneable
    {
        IVisuGroupList GetGroups();

        IVisuUserList GetUser();

        int GetNumberofGroups();

        int GetNumberofUsers();

        /// <summary>The id the next added user gets.</summary>
        int GetActualUserId();

        void SetActualUserId(int id);

        /// <summary>Sets the id the next added group gets.</summary>
        void SetActualGroupId(int id);

        /// <summary>The MD5 hash of the text as 32 hex digits.</summary>
        string GetMD5Hash(string stText);
    }

    public interface IVisuUserManagement2 : IVisuUserManagement
    {
        bool ChangeToStartVisuAtLogout { get; set; }
    }

    public interface IVisuUserManagement3 : IVisuUserManagement2
    {
        bool ApplyLoginRestrictions { get; set; }

        /// <summary>-1: no limit.</summary>
        int MaxNumberOfAutenthicationAttempts { get; set; }

        /// <summary>Minutes a user is locked out; 0: for ever, -1: no lockout.</summary>
        int UserLockout { get; set; }
    }

    public interface IVisuUserManagement4 : IVisuUserManagement3
    {
        /// <summary>True: the groups map to the runtime user management of the device (no users of its own).</summary>
        bool RtsBased { get; set; }
    }
}
