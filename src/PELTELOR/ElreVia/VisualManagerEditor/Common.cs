/*
 * Shared helpers for the visualization manager editor: string keys for user-management actions,
 * default dialog names, timing limits, and routines that add the visualization user-management
 * library to a project unless a matching one is already referenced. TryToInsertVisuUserMgmtLibrary
 * finds the owning application from the object's parent and reads the primary project's
 * references. When no library with the same name and version is found, it goes through
 * TryToInsertVisuUserMgmtLibrary2, TryLoadLibrary and LoadLibrary, which checks again against
 * project-level and application-level references before loading the placeholder library. Failures
 * on this path are caught and surface only as a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Progress;
using PELTELOR.ElreVia.Core.Languages;
using PELTELOR.ElreVia.Core.UndoManager;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.DeviceEditor;  

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	internal static class Common
	{
		#region Constants & Fields

		public const string VisuUserMgmtPlaceholder = "VisuUserManagement";	// for singleusers or Classic User Management
		/// <summary>
		/// Used both as the name handed to FindCorrelatingLibIf and as the start of the default
		/// display name passed to the library loader.
		/// </summary>
		public const string VisuUserMgmtLibrary = "VisuUserMgmt";
		public const string DeleteUserMgmt = "DeleteUserMgmt";
		public const string CreateEmptyUserMgmt = "CreateEmptyUserMgmt";
		public const string CreateDefaultUserMgmt = "CreateDefaultUserMgmt";
		public const string CreateEmptyUserMgmtRts = "CreateEmptyUserMgmtRts";
		public const string CreateDefaultUserMgmtRts = "CreateDefaultUserMgmtRts";
		public const string CreateTransformedLegacyToRts = "CreateTransformedLegacyToRts";
		public const string CreateTransformedRtsToLegacy = "CreateTransformedRtsToLegacy";
		public const string ImportUserMgmt = "ImportUserMgmt";

		public const string DIALOG_KEYPAD_DEFAULT = "VisuDialogs.Keypad2";
		public const string DIALOG_NUMPAD_DEFAULT = "VisuDialogs.NumPad2";

		public const int MinimalUpdateRate_ms = 40;
		public const int MinimalProposedTaskCycle_ms = 10;

		#endregion
		
		#region Library Loading

		
		/// <summary>
		/// Returns the first referenced library whose parsed name and version equal those of
		/// stLibtoLoad, or null if stLibtoLoad cannot be parsed or nothing matches. Entries that
		/// fail to parse are skipped. Company is not part of the match; it only sets bExactMatch,
		/// so an entry with the same name and version but another company is returned with
		/// bExactMatch false.
		/// </summary>
		private static string FindCorrelatingLibIf(string stLibtoLoad, string[] stsCurrentLibs, out bool bExactMatch)
		{
			System.Diagnostics.Debug.Assert(stLibtoLoad != null);
			System.Diagnostics.Debug.Assert(stsCurrentLibs != null);
			// Assigned before any return so the out value is defined on both null paths.
			bExactMatch = false;
			string stNameToLoad, stCompanyToLoad, stVersionToLoad;
			if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stNameToLoad, out stCompanyToLoad, out stVersionToLoad))
			{
				return null;
			}
			foreach (string stLib in stsCurrentLibs)
			{
				string stName, stCompany, stVersion;
				if (APEnvironment.LibraryLoader.ParseDisplayName(stLib, out stName, out stCompany, out stVersion) &&
					stVersion == stVersionToLoad &&
					stName == stNameToLoad)
				{
					bExactMatch = (stCompany == stCompanyToLoad);
					return stLib;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the display name by appending ", * (System)" to the library name and reports
		/// failure as false instead of throwing.
		/// </summary>
		public static bool TryToInsertVisuUserMgmtLibrary2(int nProjectHandle, Guid gdApplication)
		{
			return TryLoadLibrary(nProjectHandle, gdApplication, VisuUserMgmtPlaceholder, VisuUserMgmtLibrary + ", * (System)");
		}
		
		/// <summary> Tries to load the specified library. </summary>
		/// <param name="nProjectHandle">project object containing the project configuration</param>
		/// <param name="gdApplication">Guid of application containing the application configuration</param>
		/// <param name="stPlaceholder">name of the placeholder library</param>
		/// <param name="stDefaultDisplayName">display name of the library that shall be loaded</param>
		/// <returns>true, if library is loaded; false otherwise</returns>
		private static bool TryLoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholder, string stDefaultDisplayName)
		{
			if (stPlaceholder == null)
				throw new ArgumentNullException("stPlaceholder");
			if (stDefaultDisplayName == null)
				throw new ArgumentNullException("stDefaultDisplayName");
			
			// Any exception thrown while loading, including from the library loader itself,
			// becomes a false result.
			try 
			{
				LoadLibrary(nProjectHandle, gdApplication, stPlaceholder, stDefaultDisplayName);
				return true;
			}
			catch // do not print to Messsage output
			{
				return false;
			}
		}
		
		/// <summary> Loads the specified library. </summary>
		/// <param name="nProjectHandle">project object containing the project configuration</param>
		/// <param name="gdApplication">Guid of application containing the application configuration</param>
		/// <param name="stPlaceholderToLoad">name of the placeholder library</param>
		/// <param name="stDefaultDisplayNameToLoad">display name of the library that shall be loaded</param>
		private static void LoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultDisplayNameToLoad)
		{
			if (stDefaultDisplayNameToLoad == null)
				throw new ArgumentNullException("stsLibsToLoad");

			// Gathers project-level references (Guid.Empty) and, when an application is given,
			// that application's references too, so a library referenced in either place counts as
			// present.
			System.Collections.Generic.List<string> lstCurrentlyReferencedLibs = new System.Collections.Generic.List<string>();
			lstCurrentlyReferencedLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));
			if (gdApplication != Guid.Empty) lstCurrentlyReferencedLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));				
			
			bool bExactMatch;
			// Loads only when no entry with the same name and version exists; a match with a
			// different company also prevents loading.
			if (Common.FindCorrelatingLibIf(stDefaultDisplayNameToLoad, lstCurrentlyReferencedLibs.ToArray(), out bExactMatch) == null)
			{
				APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderToLoad, stDefaultDisplayNameToLoad, nProjectHandle, gdApplication, Guid.Empty, true);
			}
		}

		/// <summary>
		/// nProjectHandle is used only to look up the object's stub; the references are read from
		/// the primary project, and any insertion also targets the primary project.
		/// </summary>
		private static void TryToInsertLibrary(int nProjectHandle, string stLibrary, Guid objectGuid)
		{
			Guid appGuid = Guid.Empty;

			int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			IMetaObjectStub visuMgrObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			// Without a stub or a parent, appGuid stays Guid.Empty and only project-level
			// references are checked.
			if ((visuMgrObjStub != null) && (visuMgrObjStub.ParentObjectGuid != Guid.Empty))
			{
				appGuid = visuMgrObjStub.ParentObjectGuid;
			}

			string[] references = APEnvironment.LibraryLoader.GetReferencedLibraries(nPrimaryProjectHandle, appGuid, null, null);
			bool exact = false;
			string correlatingLibIf = FindCorrelatingLibIf(stLibrary, references, out exact);
			// An entry with the same name, version and company is already referenced, so nothing
			// is added.
			if (exact == true)
			{
				return;
			}
			// lib file (visualization user management) isn't currently an application lib file.

			if (correlatingLibIf == null)
			{
				TryToInsertVisuUserMgmtLibrary2(nPrimaryProjectHandle, appGuid);
			}
		}
		
		/// <summary>
		/// Returns true whenever no exception escapes, even if the library was already present,
		/// because the bool from TryToInsertVisuUserMgmtLibrary2 is not passed on.
		/// </summary>
		public static bool TryToInsertVisuUserMgmtLibrary(int nProjectHandle, Guid objectGuid)
		{
			try
			{
				string stVisuUserMgmtLibPlaceholder = Common.VisuUserMgmtLibrary;

				TryToInsertLibrary(nProjectHandle, stVisuUserMgmtLibPlaceholder, objectGuid);
				return true;
			}
			catch
			{
				return false;
			}
		}
		
		#endregion	

		/// <summary>
		/// Returns null when no custom provider can be created.
		/// </summary>
		internal static ISelectDeviceService GetCustomSelectDeviceProvider()
		{
			ICustomSelectDeviceServiceProvider provider = APEnvironment.TryCreateFirstCustomSelectDeviceServiceProvider();
			if (provider != null)
				return provider.GetCustomSelectDeviceService();
			return null;
		}
	}
}
