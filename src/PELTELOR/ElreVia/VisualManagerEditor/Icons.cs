/*
 * Icons for the visualization manager editor, each read from an embedded resource through the
 * engine's resource manager during static initialization, so the engine must be ready before any
 * field is first read. Each icon is created once and then shared by every caller.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	internal static class Icons
	{
		internal static readonly Icon VisualSmall			= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualSmall.ico");
		internal static readonly Icon KeyboardUsageSmall	= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.KeyboardUsageSmall.ico");
		/// <summary>
		/// Reads the same resource as UsersAndGroupsSmall.
		/// </summary>
		internal static readonly Icon UserMgmt				= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UsersAndGroupsSmall.ico");		

		/// <summary>
		/// The checked, unchecked and grayed unchecked icons form a set for showing check states.
		/// </summary>
		internal static readonly Icon Checked				= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.Checked.ico");
		internal static readonly Icon Unchecked				= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.Unchecked.ico");
		internal static readonly Icon UncheckedGrayed		= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UncheckedGrayed.ico");

		internal static readonly Icon UserSmall				= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UserSmall.ico");		
		internal static readonly Icon UsersAndGroupsSmall	= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UsersAndGroupsSmall.ico");
		/// <summary>
		/// Loads the LanguageFontsSmall resource even though the field is named FontsSmall.
		/// </summary>
		internal static readonly Icon FontsSmall			= APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualManagerEditor.Resources.LanguageFontsSmall.ico");
	}	
}
