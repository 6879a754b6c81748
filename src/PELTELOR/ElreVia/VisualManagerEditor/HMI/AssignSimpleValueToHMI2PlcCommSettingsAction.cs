/*
 * Intermediate bases that route an HMI object to the sub-object a setting lives in. The first
 * passes HMI2PlcCommunicationSettings to a new Assign hook and selects tab page 2. The second goes
 * one step further to the scan settings and refreshes the scan settings view for every scan
 * action.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	public abstract class AssignSimpleValueToHMI2PlcCommSettingsAction<T> : AssignSimpleValueAction<T>
	{	
		#region abstract methods
		protected abstract void Assign(IHMISourceCommunicationSettings commSettings, T value);
		#endregion abstract methods

		public AssignSimpleValueToHMI2PlcCommSettingsAction(HMIVisualizationEditor editor, T newValue, T oldValue)
			: base(editor, newValue, oldValue) {}

		#region implemenation
		protected override void Assign(IHMIVisualizationObject hmi, T value)
		{
			Debug.Assert(hmi != null);
			// A null HMI2PlcCommunicationSettings is passed on unchanged; the subclass hooks only
			// assert against it.
			Assign(hmi.HMI2PlcCommunicationSettings, value);
		}
		#endregion implementation

		#region overrides
		protected override int  AffectedTabPageIndex  { get{ return 2; } }
		#endregion overrides
	}

	public abstract class AssignSimpleValueToHMI2PlcCommScanSettingsAction<T> : AssignSimpleValueToHMI2PlcCommSettingsAction<T>
	{
		#region constructor
		public AssignSimpleValueToHMI2PlcCommScanSettingsAction(HMIVisualizationEditor editor, T newValue, T oldValue)
			: base(editor, newValue, oldValue) {}
		#endregion constructor

		#region abstract hook methods
		protected abstract void Assign (IHMISourceCommunicationNetworkScanSettings2 scanSettings, T value);
		#endregion abstract hook methods

		#region overrides
		protected override void Assign (IHMISourceCommunicationSettings commSettings, T value)
		{
			Debug.Assert(commSettings != null);
			// This assert exists only in debug builds; in release, scan settings of another type
			// make the cast below throw InvalidCastException.
			Debug.Assert(commSettings.ScanSettings is IHMISourceCommunicationNetworkScanSettings2);
			// Do not modify settings sent by the gateway! Instead: modify the 
			// modifiable copy. This is essential for undo/redo.
			Assign((IHMISourceCommunicationNetworkScanSettings2)commSettings.ScanSettings, value);
		}

		protected override void RefreshEditor()
		{
			Editor.RefreshSourceCommunicationScanSettings();
		}
		#endregion overrides
	}
}
