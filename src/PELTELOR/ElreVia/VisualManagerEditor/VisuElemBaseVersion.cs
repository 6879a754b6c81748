/*
 * Reads the visual element base version once at construction and reports whether it is at least
 * 3.5.8.0.
 */
using System;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	internal sealed class VisuElemBaseVersion
	{
		private Version _versionFromVisuProfile;

		/// <summary>
		/// Construktor.
		/// </summary>
		internal VisuElemBaseVersion()
		{
			_versionFromVisuProfile = Utilities.GetCurrentVisuElemBaseVersion();
		}
		internal bool GE_V35_8
		{
			get
			{
				return _versionFromVisuProfile >= new Version(3,5,8,0);
			}
		}
	}
}
