/*
 * Concrete undo actions for single HMI settings: login type, user name, password and communication
 * type of the HMI-to-PLC settings; scan flags and scan PLC fields; build time, build type and
 * visualization style. Each class only supplies the Assign hook that writes one property and,
 * where needed, the editor refresh. The generic bases keep the old and new value and route undo to
 * the old value and redo to the new one. The flag and build actions turn checkbox states into the
 * target value once, in the constructor, so every redo writes that same value.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	#region class ChangeCommunicationLoginTypeAction

	/// <summary>
	/// Switches the login type; tab page 2 comes from the HMI-to-PLC base class.
	/// </summary>
	public class ChangeCommunicationLoginTypeAction : AssignSimpleValueToHMI2PlcCommSettingsAction<HMISourceCommunicationLoginType>
	{
		#region constructors
		public ChangeCommunicationLoginTypeAction(HMIVisualizationEditor editor, HMISourceCommunicationLoginType newType, HMISourceCommunicationLoginType oldType)
			: base(editor, newType, oldType) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationSettings commSettings, 
										HMISourceCommunicationLoginType value)
		{
			Debug.Assert(commSettings != null);
			// The login type lives on the LoginSettings sub-object, so LoginSettings must be
			// non-null here.
			commSettings.LoginSettings.LoginType = value;
		}

		protected override void RefreshEditor()
		{
			// Refreshes only the login type display; DoAssign runs this after Assign, and the tab
			// switch follows in Undo or Redo.
			Editor.RefreshLoginType();
		}

		#endregion implementation
	} //ChangeCommunicationLoginTypeAction

	#endregion class ChangeCommunicationLoginTypeAction

	#region class ChangeCommunicationLoginUsername

	/// <summary>
	/// Changes the user name kept in the login credentials; undo writes back whatever old value was
	/// passed in, including null or empty.
	/// </summary>
	public class ChangeCommunicationLoginUsername : AssignSimpleValueToHMI2PlcCommSettingsAction<string>
	{
		#region constructors
		public ChangeCommunicationLoginUsername(HMIVisualizationEditor editor, string stNewUser, string stOldUser)
			: base(editor, stNewUser, stOldUser) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationSettings commSettings, 
										string value)
		{
			Debug.Assert(commSettings != null);
			commSettings.LoginSettings.Credentials.Username = value;
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshLoginUsername();
		}
		#endregion implementation
	} //ChangeCommunicationLoginUsername

	#endregion class ChangeCommunicationLoginUsername

	#region class ChangeCommunicationLoginPassword

	/// <summary>
	/// Same pattern as the user name action, for the password in the same credentials object.
	/// </summary>
	public class ChangeCommunicationLoginPassword : AssignSimpleValueToHMI2PlcCommSettingsAction<string>
	{
		#region constructors
		public ChangeCommunicationLoginPassword(HMIVisualizationEditor editor, string stNewPassword, string stOldPassword)
			: base(editor, stNewPassword, stOldPassword) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationSettings commSettings, 
										string value)
		{
			Debug.Assert(commSettings != null);
			commSettings.LoginSettings.Credentials.Password = value;
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshLoginPassword();
		}
		#endregion implementation
	} //ChangeCommunicationLoginPassword

	#endregion class ChangeCommunicationLoginPassword

	#region class ChangeCommunicationTypeAction

	/// <summary>
	/// Switches the communication type of the HMI-to-PLC settings and refreshes the communication
	/// type display.
	/// </summary>
	public class ChangeCommunicationTypeAction : AssignSimpleValueToHMI2PlcCommSettingsAction<HMISourceCommunicationType>
	{
		#region constructors
		public ChangeCommunicationTypeAction(HMIVisualizationEditor editor, HMISourceCommunicationType newCommType, HMISourceCommunicationType oldCommType)
			: base(editor, newCommType, oldCommType) {}
		#endregion constructors

		#region implementation
		protected override void Assign	(IHMISourceCommunicationSettings commSettings, 
										HMISourceCommunicationType value)
		{
			Debug.Assert(commSettings != null);
			// Do not modify settings sent by gateway! Instead: modify the modifiable copy.
			// This is essential for undo/redo.
			commSettings.CommunicationType = value; 
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshSourceCommunicationType();
		}
		#endregion implementation
	} //ChangeCommunicationTypeAction

	#endregion class ChangeCommunicationTypeAction

	#region class AssignScanFlagAction

	/// <summary>
	/// Sets or clears scan flags. It adds no refresh hook, so the base refresh of the scan settings
	/// applies, and tab page 2 is shown.
	/// </summary>
	public class AssignScanFlagAction : AssignSimpleValueToHMI2PlcCommScanSettingsAction<HMISourceCommunicationNetworkScanFlags>
	{
		#region constructors
		/// <summary>
		/// Public entry point: derives the full new flag word from the old word before chaining to
		/// the protected constructor.
		/// </summary>
		public AssignScanFlagAction(HMIVisualizationEditor editor, bool bSet, HMISourceCommunicationNetworkScanFlags flagToSet, HMISourceCommunicationNetworkScanFlags oldFlags)
			: this(editor, GetNewFlagValue(bSet, flagToSet, oldFlags), oldFlags) {}

		/// <summary>
		/// Protected so that subclasses can pass a flag word they computed themselves, as the mask
		/// action does.
		/// </summary>
		protected AssignScanFlagAction(HMIVisualizationEditor editor, HMISourceCommunicationNetworkScanFlags newFlags, HMISourceCommunicationNetworkScanFlags oldFlags)
			: base(editor, newFlags, oldFlags) {}
		#endregion constructors

		#region implementation
		/// <summary>
		/// Example: old flags 0101 and flagToSet 0010 give 0111 when bSet is true, and old 0111
		/// with bSet false gives 0101. Setting a bit that is already set, or clearing one that is
		/// already clear, returns the old word unchanged. flagToSet may hold several bits at once.
		/// </summary>
		private static HMISourceCommunicationNetworkScanFlags GetNewFlagValue(bool bSet, HMISourceCommunicationNetworkScanFlags flagToSet, HMISourceCommunicationNetworkScanFlags oldFlags)
		{
			HMISourceCommunicationNetworkScanFlags newFlags;
			if(bSet)
			{
				newFlags = oldFlags | flagToSet;
			}
			else
			{
				// ~flagToSet keeps every bit except the ones being cleared.
				newFlags = oldFlags & ~flagToSet;
			}
			return newFlags;
		}

		protected override void Assign(	IHMISourceCommunicationNetworkScanSettings2 scanSettings, 
										HMISourceCommunicationNetworkScanFlags value)
		{
			Debug.Assert(scanSettings != null);
			scanSettings.ScanFlags = value;
		}
		#endregion implementation
	} //AssignScanFlagAction

	#endregion class AssignScanFlagAction

	#region class AssignScanFlagsWithMaskAction

	/// <summary>
	/// Replaces all bits selected by a mask with new bits in one undo step, rather than setting or
	/// clearing single bits.
	/// </summary>
	public class AssignScanFlagsWithMaskAction : AssignScanFlagAction
	{
		#region constructors
		public AssignScanFlagsWithMaskAction(HMIVisualizationEditor editor, HMISourceCommunicationNetworkScanFlags mask, HMISourceCommunicationNetworkScanFlags flagToSet, HMISourceCommunicationNetworkScanFlags oldFlags)
			: base(editor, GetNewFlagValue(mask, flagToSet, oldFlags), oldFlags) {}
		#endregion constructors

		#region implementation
		/// <summary>
		/// Clears every bit in mask, then ORs in flagToSet. Example: old 1010, mask 1100, flagToSet
		/// 0100; old &amp; ~mask gives 0010, and OR 0100 gives 0110. Bits of flagToSet outside the
		/// mask are still set.
		/// </summary>
		private static HMISourceCommunicationNetworkScanFlags GetNewFlagValue(HMISourceCommunicationNetworkScanFlags mask, HMISourceCommunicationNetworkScanFlags flagToSet, HMISourceCommunicationNetworkScanFlags oldFlags)
		{
			HMISourceCommunicationNetworkScanFlags flagsWithoutMasked = (oldFlags & (~mask));
			return (flagsWithoutMasked | flagToSet);
		}
		#endregion implementation
	} //AssignScanFlagsWithMaskAction

	#endregion class AssignScanFlagsWithMaskAction

	#region class AssignScanPlcNameAction

	/// <summary>
	/// Each string scan action writes one text field of the scan settings and shares the base
	/// class's undo, refresh and tab handling.
	/// </summary>
	public class AssignScanPlcNameAction : AssignSimpleValueToHMI2PlcCommScanSettingsAction<string>
	{
		#region constructors
		public AssignScanPlcNameAction(HMIVisualizationEditor editor, string stNewValue, string stOldValue)
			: base(editor, stNewValue, stOldValue) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationNetworkScanSettings2 scanSettings, 
										string value)
		{
			Debug.Assert(scanSettings != null);
			scanSettings.PlcName = value;
		}
		#endregion implementation
	} //AssignScanPlcNameAction

	#endregion class AssignScanPlcNameAction

	#region class AssignScanPlcTypeAction

	public class AssignScanPlcTypeAction : AssignSimpleValueToHMI2PlcCommScanSettingsAction<string>
	{
		#region constructors
		public AssignScanPlcTypeAction(HMIVisualizationEditor editor, string stNewValue, string stOldValue)
			: base(editor, stNewValue, stOldValue) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationNetworkScanSettings2 scanSettings, 
										string value)
		{
			Debug.Assert(scanSettings != null);
			scanSettings.PlcTargetType = value;
		}
		#endregion implementation
	} //AssignScanPlcTypeAction

	#endregion class AssignScanPlcTypeAction

	#region class AssignScanPlcIdAction

	public class AssignScanPlcIdAction : AssignSimpleValueToHMI2PlcCommScanSettingsAction<string>
	{
		#region constructors
		public AssignScanPlcIdAction(HMIVisualizationEditor editor, string stNewValue, string stOldValue)
			: base(editor, stNewValue, stOldValue) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationNetworkScanSettings2 scanSettings, 
										string value)
		{
			Debug.Assert(scanSettings != null);
			scanSettings.PlcTargetId = value;
		}
		#endregion implementation
	} //AssignScanPlcIdAction

	#endregion class AssignScanPlcIdAction

	#region class AssignScanPlcVersionAction

	public class AssignScanPlcVersionAction : AssignSimpleValueToHMI2PlcCommScanSettingsAction<string>
	{
		#region constructors
		public AssignScanPlcVersionAction(HMIVisualizationEditor editor, string stNewValue, string stOldValue)
			: base(editor, stNewValue, stOldValue) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationNetworkScanSettings2 scanSettings, 
										string value)
		{
			Debug.Assert(scanSettings != null);
			scanSettings.PlcTargetVersion = value;
		}
		#endregion implementation
	} //AssignScanPlcVersionAction

	#endregion class AssignScanPlcVersionAction

	#region class AssignScanPlcChildOfAddrAction

	/// <summary>
	/// Writes PlcChildOf; the value is stored as given, with no check of its form.
	/// </summary>
	public class AssignScanPlcChildOfAddrAction : AssignSimpleValueToHMI2PlcCommScanSettingsAction<string>
	{
		#region constructors
		public AssignScanPlcChildOfAddrAction(HMIVisualizationEditor editor, string stNewValue, string stOldValue)
			: base(editor, stNewValue, stOldValue) {}
		#endregion constructors

		#region implementation
		protected override void Assign(	IHMISourceCommunicationNetworkScanSettings2 scanSettings, 
										string value)
		{
			Debug.Assert(scanSettings != null);
			scanSettings.PlcChildOf = value;
		}
		#endregion implementation
	} //AssignScanPlcChildOfAddrAction

	#endregion class AssignScanPlcChildOfAddrAction

	#region class AssignBuildTimeAction

	/// <summary>
	/// Maps two checkbox states to one build time; tab page 0 is shown on undo and redo.
	/// </summary>
	public class AssignBuildTimeAction : AssignSimpleValueAction<HMIBuildTime>
	{
		#region constructors
		public AssignBuildTimeAction(HMIVisualizationEditor editor, bool bAfterDownload, bool bAfterBootproject, HMIBuildTime oldTime)
			: base(editor, GetBuildTime(bAfterDownload, bAfterBootproject), oldTime) {}
		#endregion constructors

		#region implementation
		/// <summary>
		/// Download and boot project give AfterDownloadMayChangeBootProject, download alone gives
		/// AfterDownloadNoBootProjectChange, boot project alone gives OnlyBootProject, and neither
		/// gives BeforeDownload.
		/// </summary>
		private static HMIBuildTime GetBuildTime(bool bAfterDownload, bool bAfterBootproject)
		{
			if(bAfterDownload)
			{
				if(bAfterBootproject)
				{
					return HMIBuildTime.AfterDownloadMayChangeBootProject;
				}
				else
				{
					return HMIBuildTime.AfterDownloadNoBootProjectChange;
				}
			}
			else
			{
				if(bAfterBootproject)
				{
					return HMIBuildTime.OnlyBootProject;
				}
				else
				{
					return HMIBuildTime.BeforeDownload;
				}
			}
		}
		
		protected override void Assign(	IHMIVisualizationObject hmi, 
										HMIBuildTime value)
		{
			hmi.BuildTime = value;
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshBuildTimeInfo();
		}
		#endregion implementation

		#region overrides
		protected override int AffectedTabPageIndex { get{ return 0; } }
		#endregion overrides
	} //AssignBuildTimeAction

	#endregion class AssignBuildTimeAction

	#region class AssignBuildTypeAction

	/// <summary>
	/// Maps the download and start checkboxes to one build type; the old value is passed through
	/// unchanged.
	/// </summary>
	public class AssignBuildTypeAction : AssignSimpleValueAction<HMIBuildType>
	{
		#region constructors
		public AssignBuildTypeAction(HMIVisualizationEditor editor, bool bDownload, bool bStart, HMIBuildType oldTime)
			: base(editor, GetBuildType(bDownload, bStart), oldTime) {}
		#endregion constructors

		#region implementation
		/// <summary>
		/// When bDownload is false the result is DownloadApplicationAndBootProject whatever bStart
		/// is, so the four input pairs give only three distinct values.
		/// </summary>
		private static HMIBuildType GetBuildType(bool bDownload, bool bStart)
		{
			if(bDownload)
			{
				if(bStart)
				{
					return HMIBuildType.DownloadApplicationAndStartAfterDownload;
				}
				else
				{
					return HMIBuildType.DownloadApplicationOnly;
				}
			}
			else
			{
				return HMIBuildType.DownloadApplicationAndBootProject;
			}
		}
		
		protected override void Assign(	IHMIVisualizationObject hmi, 
										HMIBuildType value)
		{
			// Writes into the BuildType sub-object rather than replacing it, so hmi.BuildType must
			// be non-null.
			hmi.BuildType.BuildType = value;
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshBuildTypeInfo();
		}
		#endregion implementation

		#region overrides
		protected override int AffectedTabPageIndex { get{ return 0; } }
		#endregion overrides
	} //AssignBuildTypeAction

	#endregion class AssignBuildTypeAction

	#region class AssignVisualizationStyleAction	

	/// <summary>
	/// Sets the visualization style, which exists only on IHMIVisualizationObject2.
	/// </summary>
	public class AssignVisualizationStyleAction : AssignSimpleValueToExtension<string, IHMIVisualizationObject2>
	{
		#region constructors
		public AssignVisualizationStyleAction(HMIVisualizationEditor editor, string stNewValue, string stOldValue)
			: base(editor, stNewValue, stOldValue) { }
		#endregion constructors

		#region implementation
		/// <summary>
		/// Called only when the HMI object implements IHMIVisualizationObject2. Otherwise nothing
		/// is written, yet RefreshEditor still runs and tab page 0 is still selected.
		/// </summary>
		protected override void Assign(IHMIVisualizationObject2 hmiObject, string value)
		{
			hmiObject.VisualizationStyle = value;
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshStyles();
		}

		#region overrides
		protected override int AffectedTabPageIndex { get{ return 0; } }
		#endregion overrides
		#endregion implementation
	} //AssignVisualizationStyleAction

	#endregion class AssignVisualizationStyleAction
}
