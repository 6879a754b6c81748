namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using System;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.ObjectManager;


	static class DownloadTransferHelper
	{
		#region Members
		/// <summary>
		/// Lowest runtime version that supports synchronized file transfer.
		/// </summary>
		private static readonly System.Version	RTS_VERSION_3580				= new Version("3.5.8.0");
		#endregion Members



		static bool SupportsSynchronizedFileTransfer(Guid guidDeviceObject) {
			return GetRtsVersionFromDevdesc(guidDeviceObject) >= RTS_VERSION_3580;
		}

		/// <summary> Returns the directory to store the runtime system files depending on targetsettings </summary>
		internal static string	GetDefaultVisuDir(Guid guidDeviceObject) {
			if(DownloadTransferHelper.SupportsSynchronizedFileTransfer(guidDeviceObject) && CompilerVersions.GE_V35_8_0)
				return "$PlcLogic$/$visu$";
			else
				return "visu";
		}

		/// <summary> Get RTS Version from Devdesc.xml </summary>
		private static System.Version GetRtsVersionFromDevdesc(Guid guidDeviceObject) {
			System.Version rtsVersion = new Version("0.0.0.0");

			try {
				IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
				if(prj != null) {
					int iPrjHandle = prj.Handle;
					if(APEnvironment.ObjectMgr.ExistsObject(iPrjHandle, guidDeviceObject)) {
						// get device object from object manager
						IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(iPrjHandle, guidDeviceObject).Object as IDeviceObject;
						if(deviceObject != null) {
							// get target settings
							PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);

							// get runtime version from target settings
							rtsVersion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(ts));
						} // if
					} // if
				} // if
			} catch {
			}

			return rtsVersion;
		}
	}
}
