/*
 * Holds seven fixed long position codes, 1 to 7, and a helper that loads the small HMI icon from
 * embedded resources. The helper asks the engine's resource manager again on each read.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	#region class HMISourcePosition

	internal class HMISourcePosition 
	{
		public const long	DeviceConfiguration		= 1;
		public const long	MissingDeviceCommunication	= 2;
		public const long	MissingStartVisu			= 3;
		public const long	MissingScanPlcName			= 4;
		public const long	MissingScanPlcId			= 5;
		public const long	MissingScanPlcVersion		= 6;
		public const long	MissingScanPlcParentAddr	= 7;
	}

	#endregion class HMISourcePosition

	#region class Icons

	internal static class Icons
	{
		internal static Icon HMIIconSmall { get { return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.HMIVisualizationSmall.ico"); } }
	}

	#endregion class Icons
}
