/*
 * Undoable change of the HMI communication path. Redo writes the chosen gateway, device name and
 * device address into the modifiable communication settings. Undo puts back the address, device
 * name and gateway fields from a snapshot taken at construction. Both directions refresh the
 * communication path view and then show tab page 1.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	#region class AssignHMICommUndoAction

	public class AssignHMICommUndoAction : AbstractUndoAction
	{
		#region fields
		private IGateway				_newGateway;
		private string					_stNewDeviceName;
		private IDeviceAddress			_newDevAddress;

		private ICommunicationSettings	_oldCommSettings;
		#endregion fields

		#region constructors
		public AssignHMICommUndoAction(	HMIVisualizationEditor editor, IGateway gateway, string stDeviceName, IDeviceAddress addrNew,
			ICommunicationSettings commSettingsOld)
			: base(editor)
		{
			if(commSettingsOld == null) throw new ArgumentNullException("commSettingsOld");
			_newGateway = gateway;
			_stNewDeviceName = stDeviceName;
			_newDevAddress = addrNew;

			// Undo reads from this clone, not from commSettingsOld itself; a settings object that
			// does not implement ICloneable makes this cast throw InvalidCastException.
			_oldCommSettings = (ICommunicationSettings) ((ICloneable)commSettingsOld).Clone();
		}
		#endregion constructors
		
		protected override void DoUndo()
		{
			ICommunicationSettings commSettings = GetModifiableCommSettings();
			Debug.Assert(commSettings != null);
			commSettings.DeviceAddress = _oldCommSettings.DeviceAddress;
			commSettings.DeviceName    = _oldCommSettings.DeviceName;
			commSettings.GatewayGuid   = _oldCommSettings.GatewayGuid;
			commSettings.GatewayName   = _oldCommSettings.GatewayName;
			Editor.RefreshHmiCommPath();
		}
		protected override void DoRedo()
		{
			ICommunicationSettings commSettings = GetModifiableCommSettings();
			Debug.Assert(commSettings != null);
			if(_newGateway != null)
			{
				commSettings.GatewayGuid = _newGateway.GatewayGuid;
				commSettings.GatewayName = _newGateway.Name;
			}
			else
			{
				// With no gateway, both gateway fields are cleared rather than left at their old
				// values.
				commSettings.GatewayGuid = Guid.Empty;
				commSettings.GatewayName = string.Empty;
			}
			commSettings.DeviceAddress	= _newDevAddress;
			commSettings.DeviceName		= _stNewDeviceName;
			Editor.RefreshHmiCommPath();
		}
		#region overrides
		protected override int AffectedTabPageIndex { get{ return 1; } }
		#endregion overrides
	} //AssignHMICommUndoAction
	#endregion class AssignHMICommUndoAction
}
