/*
 * Provides a project-level option page for visualization user management, finds the visualization
 * managers in a project that have groups, and stores related project options. OptionEditorUserMgmt
 * creates the option control and, on save, only asks that control whether its input is valid.
 * AvailableUserManagementSearcher scans every object of one project for managers.
 * GetCurrentUserMgmtProviders must run before the path and GUID getters, which return null until
 * then. OptionsHelper reads and writes typed values under one sub key of the project option root,
 * and returns a fixed default when a value is missing or has another type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	[TypeGuid("{4CEDA44C-DC9C-4956-8A89-268CC07E0216}")]
	class OptionEditorUserMgmt : IOptionEditor
	{
		#region IOptionEditor member

		public OptionRoot OptionRoot
		{
			get { return OptionRoot.Project; }
		}

		public string Name
		{
			get { return Strings.Visu_UserMgmt; }
		}

		public string Description
		{
			get { return Strings.Visu_UserMgmt; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return Icons.UsersAndGroupsSmall; }
		}
		public System.Drawing.Icon LargeIcon
		{
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),"PELTELOR.ElreVia.VisualManagerEditor.Resources.UsersAndGroupsLarge.ico");
			}
			
		}
		public Control CreateControl()
		{
			return new OptionControlVisuUserMgmt();
		}

		/// <summary>
		/// Only validation happens here. Any other control type passes with true. On failure
		/// stMessage is set to the group-name error and failedControl is left unchanged.
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			bool bRet = true;
			if (control is OptionControlVisuUserMgmt)
			{
				bRet = ((OptionControlVisuUserMgmt)control).InputIsCorrect();
				if (!bRet)
					stMessage = Strings.Visu_UserMgmt_groupname_Error;
			}
			return bRet;
		}

		#endregion
	}

	#region class AvailableUserManagementSearcher
	/// <summary>
	/// This class handles the search for existing UserManagements.
	/// </summary>
	class AvailableUserManagementSearcher
	{
		int _nProjectHandle;
		/// <summary>
		/// Filled in parallel with VisuManagerGuids and the returned group lists, so one index
		/// refers to the same manager in all three arrays.
		/// </summary>
		string[] groupPaths; // full path (with "visualization:device [...]"
		Guid[] VisuManagerGuids;
		public AvailableUserManagementSearcher(int nProjectHandle)
		{
			_nProjectHandle = nProjectHandle;
		}

		/// <summary>
		/// Returns all Manager's IVisuGroupLists.
		/// Returns an array with one "null" entry if no userlist available.
		/// </summary>
		public IVisuGroupList[] GetCurrentUserMgmtProviders()
		{
			ICollection<IMetaObjectStub> managers = FindAllVisualizationManagers();

			// With no managers, a one-element array holding null is returned, and groupPaths and
			// VisuManagerGuids keep whatever they held before.
			if (managers.Count == 0)
			{
				return new IVisuGroupList[] { null };
			}
			// The arrays are sized for all managers, but only managers whose user management has
			// at least one group fill a slot. Slots are packed from the front: with three managers
			// where only the second has groups, index 0 holds its data and indices 1 and 2 stay
			// null or Guid.Empty.
			IVisuGroupList[] ret = new IVisuGroupList[managers.Count];
			groupPaths = new string[managers.Count];
			VisuManagerGuids = new Guid[managers.Count];

			int nCount = 0;
			foreach (IMetaObjectStub managerStub in managers)
			{
				// The cast needs an IVisualManagerObject5, which FindAllVisualizationManagers
				// ensures by returning only stubs whose type is assignable to it.
				IVisualManagerObject5 manager = (IVisualManagerObject5)APEnvironment.ObjectMgr.GetObjectToRead(managerStub.ProjectHandle, managerStub.ObjectGuid).Object;
				IVisuUserManagement visuUserMgmt = manager.VisuUserMgmt;
				if (visuUserMgmt != null && visuUserMgmt.GetGroups().GetAll().Count() > 0)
				{
					ret[nCount] = visuUserMgmt.GetGroups();
					groupPaths[nCount] = APEnvironment.ObjectMgr.GetFullName(managerStub.ProjectHandle, managerStub.ObjectGuid);
					VisuManagerGuids[nCount] = managerStub.ObjectGuid;
					nCount++;
				}
			}
			return ret;
		}

		public string[] getGroupPaths()
		{
			return groupPaths;
		}
		public Guid[] getVisuManagerGuids()
		{
			return VisuManagerGuids;
		}
		/// <summary>
		/// Decides by the stub type of every object in the project, without reading the objects
		/// themselves.
		/// </summary>
		ICollection<IMetaObjectStub> FindAllVisualizationManagers()
		{
			List<IMetaObjectStub> managers = new List<IMetaObjectStub>();
			foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(_nProjectHandle))
			{
				IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, objGuid);
				if (typeof(IVisualManagerObject5).IsAssignableFrom(objectStub.ObjectType))
				{
					managers.Add(objectStub);
				}
			}
			return managers;
		}
	}
	#endregion

	#region class OptionsHelper
	public static class OptionsHelper
	{
		const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

		const string POULIBUSERMGMT = "PouLibUserMgmt";
		const string POULIBUSERMGMT_SPECIFYUSERMGMT = "PouLibUserMgmt_SpecifiyUserMgmt";
		const string POULIBUSERMGMT_AUTOUSERMGMT = "PouLibUserMgmt_AutoUserMgmt";
		const string POULIBUSERMGMT_MANAGERGUID = "PouLibUserMgmt_ManagerGuid";
		const string USERDATADOWNLOAD = "UserDataDownload";
		const string USEGROUPHIERARCHY = "UseGroupHierarchy";

		/// <summary>
		/// Stored as an int. A missing value, or one that is not an int, yields Automatic.
		/// </summary>
		internal static POULibUserMgmtUsage POULibUserMgmtUsage
		{
			set
			{
				UserRootKey[POULIBUSERMGMT] = (int)value;
			}
			get
			{
				if (UserRootKey.HasValue(POULIBUSERMGMT, typeof(int)))
					return (POULibUserMgmtUsage)(int)UserRootKey[POULIBUSERMGMT];
				else
					return POULibUserMgmtUsage.Automatic;
			}
		}

		internal static string POULibUserMgmtUsageSpecify
		{
			set
			{
				UserRootKey[POULIBUSERMGMT_SPECIFYUSERMGMT] = value;
			}
			get
			{
				if (UserRootKey.HasValue(POULIBUSERMGMT_SPECIFYUSERMGMT, typeof(string)))
					return (string)UserRootKey[POULIBUSERMGMT_SPECIFYUSERMGMT];
				else
					return null;
			}
		}

		internal static string POULibUserMgmtUsageAuto
		{
			set
			{
				UserRootKey[POULIBUSERMGMT_AUTOUSERMGMT] = value;
			}
			get
			{
				if (UserRootKey.HasValue(POULIBUSERMGMT_AUTOUSERMGMT, typeof(string)))
					return (string)UserRootKey[POULIBUSERMGMT_AUTOUSERMGMT];
				else
					return null;
			}
		}

		/// <summary>
		/// Guid.Empty is returned when no GUID of the right type is stored.
		/// </summary>
		internal static Guid POULibUserMgmtManagerGuid
		{
			set
			{
				UserRootKey[POULIBUSERMGMT_MANAGERGUID] = value;
			}
			get
			{
				if (UserRootKey.HasValue(POULIBUSERMGMT_MANAGERGUID, typeof(Guid)))
					return (Guid)UserRootKey[POULIBUSERMGMT_MANAGERGUID];
				else
					return Guid.Empty;
			}
		}

		/// <summary>
		/// Stored as an int, with LightWeight as the default when no value is present.
		/// </summary>
		public static VisuUserDataDownload UserDataDownload
		{
			set
			{
				UserRootKey[USERDATADOWNLOAD] = (int)value;
			}
			get
			{
				if (UserRootKey.HasValue(USERDATADOWNLOAD, typeof(int)))
					return (VisuUserDataDownload)(int)UserRootKey[USERDATADOWNLOAD];
				else
					return VisuUserDataDownload.LightWeight;
			}
		}

		public static bool UseGroupHierarchy
		{
			set
			{
				UserRootKey[USEGROUPHIERARCHY] = value;
			}
			get
			{
				if (UserRootKey.HasValue(USEGROUPHIERARCHY, typeof(bool)))
					return (bool)UserRootKey[USEGROUPHIERARCHY];
				else
					return false;
			}
		}
		/// <summary>
		/// Resolved through CreateSubKey on each access, so every getter and setter goes through
		/// the project option root current at the time of the call.
		/// </summary>
		static IOptionKey UserRootKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
			}
		}
	}
	#endregion
}
