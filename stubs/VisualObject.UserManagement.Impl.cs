// Host stand-in: plain data implementation of the visualization user management (PELTELOR.ElreVia.VisualObject).
// It is part of the visualization manager object, which the object manager copies field by field: the
// classes hold data only (ids, names, lists); services are looked up when a method needs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TextList;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace PELTELOR.ElreVia.VisualObject
{
    public class VisuUserManagement : IVisuUserManagement4
    {
        /// <summary>The first line of the user list file (<see cref="IVisuUserList.Dump"/>).</summary>
        public const string DumpVersion = "V1.0.0.0";

        private VisuGroupList _groups = new VisuGroupList();
        private VisuUserList _users = new VisuUserList();
        private int _nextGroupId = 1;
        private int _nextUserId;

        /// <summary>The hidden word appended to the text of the user list file before hashing it.</summary>
        public static string DumpExtraWord { get; set; } = "{EXTRA-WORD-PLACEHOLDER}";

        public bool ChangeToStartVisuAtLogout { get; set; }

        public bool ApplyLoginRestrictions { get; set; }

        public int MaxNumberOfAutenthicationAttempts { get; set; } = -1;

        public int UserLockout { get; set; } = -1;

        public bool RtsBased { get; set; }

        public IVisuGroupList GetGroups()
        {
            return _groups;
        }

        public IVisuUserList GetUser()
        {
            return _users;
        }

        public int GetNumberofGroups()
        {
            return _groups.Count;
        }

        public int GetNumberofUsers()
        {
            return _users.Count;
        }

        public int GetActualUserId()
        {
            return _nextUserId;
        }

        public void SetActualUserId(int id)
        {
            _nextUserId = id;
        }

        public void SetActualGroupId(int id)
        {
            _nextGroupId = id;
        }

        internal int TakeGroupId(int nExplicitId)
        {
            if (nExplicitId < 0)
                return _nextGroupId++;
            _nextGroupId = Math.Max(_nextGroupId, nExplicitId + 1);
            return nExplicitId;
        }

        internal int TakeUserId(int nExplicitId)
        {
            if (nExplicitId < 0)
                return _nextUserId++;
            _nextUserId = Math.Max(_nextUserId, nExplicitId + 1);
            return nExplicitId;
        }

        public string GetMD5Hash(string stText)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(stText ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        public object Clone()
        {
            VisuUserManagement copy = (VisuUserManagement)MemberwiseClone();
            copy._groups = _groups.Copy();
            copy._users = _users.Copy();
            return copy;
        }
    }

    public class VisuGroup : IVisuGroup2
    {
        private List<int> _memberIds = new List<int>();

        public int Id { get; set; } = -1;

        public string Name { get; set; } = string.Empty;

        public bool IsEmpty => string.IsNullOrEmpty(Name);

        public bool AutoLogOff { get; set; }

        public int LogOffTimeValue { get; set; } = 10;

        public TimeUnit LogOffTimeUnit { get; set; } = TimeUnit.Minutes;

        public bool RightToChangeUser { get; set; }

        public string Description { get; set; } = string.Empty;

        public string GroupNameIndex { get; set; } = string.Empty;

        public string MappedGroupName { get; set; } = string.Empty;

        public void AddMember(IVisuUser user)
        {
            if (user != null && !_memberIds.Contains(user.Id))
                _memberIds.Add(user.Id);
        }

        public void RemoveMember(int userId)
        {
            _memberIds.Remove(userId);
        }

        public void DeleteAllUserMember()
        {
            _memberIds.Clear();
        }

        public bool HasUserMembers()
        {
            return _memberIds.Count > 0;
        }

        public IVisuUser[] GetAllUserMembers(IVisuUserList userList)
        {
            if (userList == null)
                return new IVisuUser[0];
            return _memberIds.Select(id => userList[id]).Where(u => u != null).ToArray();
        }

        public object Clone()
        {
            VisuGroup copy = (VisuGroup)MemberwiseClone();
            copy._memberIds = new List<int>(_memberIds);
            return copy;
        }
    }

    public class VisuUser : IVisuUser2
    {
        private List<string> _groups;

        public int Id { get; internal set; } = -1;

        public string Name { get; set; } = string.Empty;

        public bool IsEmpty => string.IsNullOrEmpty(Name);

        public string FullName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public string Group { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public bool IsDeactivated { get; set; }

        public IEnumerable<string> Groups
        {
            get { return _groups; }
            set { _groups = value?.ToList(); }
        }

        public object Clone()
        {
            VisuUser copy = (VisuUser)MemberwiseClone();
            copy.Groups = _groups;
            return copy;
        }
    }

    public class VisuGroupList : IVisuGroupList2
    {
        private List<VisuGroup> _groups = new List<VisuGroup>();

        public int Count => _groups.Count;

        public IVisuGroup this[string stName] => _groups.FirstOrDefault(g => g.Name == stName);

        public IVisuGroup this[int id] => _groups.FirstOrDefault(g => g.Id == id);

        public IVisuGroup[] GetAll()
        {
            return _groups.ToArray();
        }

        public IVisuGroup Create(string stName)
        {
            return new VisuGroup { Name = stName ?? string.Empty };
        }

        public IVisuGroup Create(string stName, bool bAutoLogOff, int nLogOffTimeValue, TimeUnit logOffTimeUnit, bool bRightToChangeUser, string stDescription)
        {
            return new VisuGroup
            {
                Name = stName ?? string.Empty,
                AutoLogOff = bAutoLogOff,
                LogOffTimeValue = nLogOffTimeValue,
                LogOffTimeUnit = logOffTimeUnit,
                RightToChangeUser = bRightToChangeUser,
                Description = stDescription ?? string.Empty
            };
        }

        public IVisuGroup2 Create(IVisuGroup2 group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));
            if (group is VisuGroup visuGroup)
                return (VisuGroup)visuGroup.Clone();
            return new VisuGroup
            {
                Id = group.Id,
                Name = group.Name,
                AutoLogOff = group.AutoLogOff,
                LogOffTimeValue = group.LogOffTimeValue,
                LogOffTimeUnit = group.LogOffTimeUnit,
                RightToChangeUser = group.RightToChangeUser,
                Description = group.Description,
                GroupNameIndex = group.GroupNameIndex,
                MappedGroupName = group.MappedGroupName
            };
        }

        public void AddGroupToObject(IVisuGroup group, int nIndex, IVisuUserManagement userManagement)
        {
            VisuGroup visuGroup = group as VisuGroup ?? (VisuGroup)Create(group as IVisuGroup2 ?? throw new ArgumentException("Not a group of this user management.", nameof(group)));
            if (userManagement is VisuUserManagement management)
                visuGroup.Id = management.TakeGroupId(visuGroup.Id);
            else if (visuGroup.Id < 0)
                visuGroup.Id = _groups.Count == 0 ? 1 : _groups.Max(g => g.Id) + 1;
            group.Id = visuGroup.Id;
            if (nIndex < 0 || nIndex > _groups.Count)
                _groups.Add(visuGroup);
            else
                _groups.Insert(nIndex, visuGroup);
        }

        public void RemoveGroupById(int id)
        {
            _groups.RemoveAll(g => g.Id == id);
        }

        public void MoveGroup(int nOldIndex, int nNewIndex)
        {
            VisuGroup group = _groups[nOldIndex];
            _groups.RemoveAt(nOldIndex);
            _groups.Insert(nNewIndex, group);
        }

        public void ClearGroupList()
        {
            _groups.Clear();
        }

        /// <summary>The text id is the name itself; the global text list is created if the project has none.</summary>
        public string AddGroupNameToGlobalTextList(Guid objectGuid, string stName)
        {
            HostComponentModel model = HostComponentModel.Singleton;
            IObjectManager objectManager = model.Create<IObjectManager>();
            IEngine engine = model.Create<IEngine9>() ?? model.Create<IEngine>();
            if (objectManager == null || engine == null)
                throw new InvalidOperationException("The object manager or the engine is not available.");
            IProject project = engine.Projects.Projects.FirstOrDefault(p => objectManager.ExistsObject(p.Handle, objectGuid))
                ?? throw new InvalidOperationException(string.Format("The object {0} is in no open project.", objectGuid));
            IGlobalTextListSearcher2 searcher = model.Create<IGlobalTextListSearcher2>()
                ?? throw new InvalidOperationException("The global text list searcher is not available.");
            searcher.Initialize(project.Handle, objectGuid, false);
            IMetaObjectStub stub = searcher.SearchGlobalTextList() ?? searcher.CreateGlobalTextlist();
            IMetaObject textList = objectManager.GetObjectToModify(project.Handle, stub.ObjectGuid);
            try
            {
                ((IGlobalTextListObject2)textList.Object).AddText(stName, stName);
            }
            finally
            {
                objectManager.SetObject(textList, true);
            }
            return stName;
        }

        internal VisuGroupList Copy()
        {
            VisuGroupList copy = new VisuGroupList();
            copy._groups = _groups.Select(g => (VisuGroup)g.Clone()).ToList();
            return copy;
        }

        public IEnumerator<IVisuGroup> GetEnumerator()
        {
            return ((IEnumerable<IVisuGroup>)_groups.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class VisuUserList : IVisuUserList2
    {
        private List<VisuUser> _users = new List<VisuUser>();

        public int Count => _users.Count;

        public IVisuUser this[string stName] => _users.FirstOrDefault(u => u.Name == stName);

        public IVisuUser this[int id] => _users.FirstOrDefault(u => u.Id == id);

        public IVisuUser[] GetAll()
        {
            return _users.ToArray();
        }

        public IVisuUser Create(string stName, bool bInitPassword)
        {
            return new VisuUser { Name = stName ?? string.Empty, Password = bInitPassword ? Hash(string.Empty) : string.Empty };
        }

        public IVisuUser Create(string stName, string stFullName, string stPassword, string stGroup, string stDescription, bool bDeactivated, bool bHashPassword)
        {
            return new VisuUser
            {
                Name = stName ?? string.Empty,
                FullName = stFullName ?? string.Empty,
                Password = bHashPassword ? Hash(stPassword) : stPassword ?? string.Empty,
                Group = stGroup ?? string.Empty,
                Description = stDescription ?? string.Empty,
                IsDeactivated = bDeactivated
            };
        }

        public IVisuUser Create(string stName, string stFullName, string stPassword, IEnumerable<string> groups, string stDescription, bool bDeactivated, bool bHashPassword)
        {
            List<string> groupNames = groups?.ToList() ?? new List<string>();
            VisuUser user = (VisuUser)Create(stName, stFullName, stPassword, groupNames.FirstOrDefault(), stDescription, bDeactivated, bHashPassword);
            user.Groups = groupNames;
            return user;
        }

        public void AddUserToObject(IVisuUser user, int nIndex, IVisuUserManagement userManagement)
        {
            VisuUser visuUser = user as VisuUser ?? throw new ArgumentException("Not a user of this user management.", nameof(user));
            if (userManagement is VisuUserManagement management)
                visuUser.Id = management.TakeUserId(visuUser.Id);
            else if (visuUser.Id < 0)
                visuUser.Id = _users.Count == 0 ? 0 : _users.Max(u => u.Id) + 1;
            if (nIndex < 0 || nIndex > _users.Count)
                _users.Add(visuUser);
            else
                _users.Insert(nIndex, visuUser);
        }

        public void RemoveUserByUserid(int id)
        {
            _users.RemoveAll(u => u.Id == id);
        }

        public void MoveUser(int nOldIndex, int nNewIndex)
        {
            VisuUser user = _users[nOldIndex];
            _users.RemoveAt(nOldIndex);
            _users.Insert(nNewIndex, user);
        }

        public void ChangeGroupNameInUser(int userId, string stNewGroupName)
        {
            IVisuUser user = this[userId];
            if (user != null)
                user.Group = stNewGroupName;
        }

        public void ChangeGroupNameInUser(int userId, string stOldGroupName, string stNewGroupName)
        {
            VisuUser user = (VisuUser)this[userId];
            if (user == null)
                return;
            if (user.Group == stOldGroupName)
                user.Group = stNewGroupName;
            if (user.Groups != null)
                user.Groups = user.Groups.Select(g => g == stOldGroupName ? stNewGroupName : g);
        }

        public void ClearUserList()
        {
            _users.Clear();
        }

        public void Dump(TextWriter writer, IVisuGroupList groups, IVisuUserManagement userManagement)
        {
            StringBuilder text = new StringBuilder();
            text.Append(VisuUserManagement.DumpVersion).Append("\r\n");
            foreach (VisuUser user in _users)
            {
                IEnumerable<string> groupNames = user.Groups != null && user.Groups.Any() ? user.Groups : new[] { user.Group };
                IEnumerable<int> groupIds = groupNames.Select(name => groups?[name]?.Id ?? -1);
                text.Append(user.Name).Append(';')
                    .Append(user.FullName).Append(';')
                    .Append(user.Password).Append(';')
                    .Append(string.Join("|", groupIds)).Append(';')
                    .Append(user.IsDeactivated ? "TRUE" : "FALSE").Append("\r\n");
            }
            writer.Write(text.ToString());
            writer.Write(userManagement.GetMD5Hash(text + VisuUserManagement.DumpExtraWord));
        }

        internal VisuUserList Copy()
        {
            VisuUserList copy = new VisuUserList();
            copy._users = _users.Select(u => (VisuUser)u.Clone()).ToList();
            return copy;
        }

        private static string Hash(string stPassword)
        {
            return new VisuUserManagement().GetMD5Hash(stPassword);
        }

        public IEnumerator<IVisuUser> GetEnumerator()
        {
            return ((IEnumerable<IVisuUser>)_users.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class VisuAccessRightHotkeyInfo : IVisuAccessRightHotkeyInfo
    {
        public string GroupName { get; set; } = string.Empty;

        public int GroupId { get; set; } = -1;

        public bool IsOperable { get; set; }
    }

    /// <summary>
    /// Downloads the groups of the visualization user management to the runtime user management of a device:
    /// a group mapped to a runtime group stands for that group, an unmapped one for a runtime group of its own name.
    /// </summary>
    public class RtsUserManagementOnLine : IRtsUserManagementOnLine
    {
        /// <summary>The right that <see cref="SetRights"/> grants.</summary>
        public const string VisualizationRight = "Visualization";

        private IOnlineDevice3 _onlineDevice;
        private IVisualManagerObject5 _visualManager;

        public void Initialize(IOnlineDevice3 onlineDevice, IVisualManagerObject5 visualManager)
        {
            _onlineDevice = onlineDevice ?? throw new ArgumentNullException(nameof(onlineDevice));
            _visualManager = visualManager ?? throw new ArgumentNullException(nameof(visualManager));
        }

        public void DownloadGroups()
        {
            DeviceUserManagement deviceUserManagement = UploadDeviceUserManagement();
            foreach (string stName in GetRuntimeGroupNames())
            {
                if (deviceUserManagement.Groups[stName] == null)
                    deviceUserManagement.Groups.Add(new DeviceGroup(stName));
            }
            deviceUserManagement.Download();
        }

        public void SetRights()
        {
            DeviceUserManagement deviceUserManagement = UploadDeviceUserManagement();
            foreach (string stName in GetRuntimeGroupNames())
            {
                DeviceGroup group = deviceUserManagement.Groups[stName];
                if (group != null && !group.Rights.Contains(VisualizationRight))
                    group.Rights.Add(VisualizationRight);
            }
            deviceUserManagement.Download();
        }

        private DeviceUserManagement UploadDeviceUserManagement()
        {
            if (_onlineDevice == null)
                throw new InvalidOperationException("Initialize was not called.");
            DeviceUserManagement deviceUserManagement = (_onlineDevice as IOnlineDevice5)?.CreateUserManagement() as DeviceUserManagement
                ?? throw new InvalidOperationException("The device has no runtime user management.");
            deviceUserManagement.Upload();
            return deviceUserManagement;
        }

        private IEnumerable<string> GetRuntimeGroupNames()
        {
            IVisuUserManagement userManagement = _visualManager.VisuUserMgmt;
            if (userManagement == null)
                return new string[0];
            return userManagement.GetGroups()
                .Where(g => !g.IsEmpty && g.Name != "None")
                .Select(g => g is IVisuGroup2 group2 && !string.IsNullOrEmpty(group2.MappedGroupName) ? group2.MappedGroupName : g.Name)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }
}
