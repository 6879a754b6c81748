/*
 * Bitmaps for the editor's toolbar and tree, loaded once from embedded resources during static
 * initialization.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	internal static class Images
	{
		/// <summary>
		/// Reads the same .ico resource as Icons.VisualSmall, but as an Image through GetBitmap.
		/// </summary>
		internal static readonly Image Visualization = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(Images), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualSmall.ico");
		internal static readonly Image Variable	= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(Images), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VarSmall.ico");

		internal static readonly Image Refresh		= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(Images), "PELTELOR.ElreVia.VisualManagerEditor.Resources.Refresh.ico");
		internal static readonly Image CollapseAll	= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(Images), "PELTELOR.ElreVia.VisualManagerEditor.Resources.Collapse.png");
		internal static readonly Image ExpandAll	= APEnvironment.Engine.ResourceManager.GetBitmap(typeof(Images), "PELTELOR.ElreVia.VisualManagerEditor.Resources.Expand.png");
	}
}
