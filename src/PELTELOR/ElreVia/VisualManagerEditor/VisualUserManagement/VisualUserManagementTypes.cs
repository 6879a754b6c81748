/*
 * Declares callbacks that assign a value to the user management's global settings, to a group or
 * to a user, and events that report a changed group or user along with its tree node.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	internal delegate void AssignmentGlobalSettingDelegate(IVisuUserManagement userMgmt, object value);

	internal delegate void AssignmentGroupSettingDelegate(IVisuGroup group, object value);

	internal delegate void AssignmentUserSettingDelegate(IVisuUser user, object value);

	public delegate void GroupEventHandler(VisuGroupNode node, IVisuGroup changedGroup);

	public delegate void UserEventHandler(VisuUserNode node, IVisuUser changedGroup);

	/// <summary>
	/// Each member has an explicit value, so reordering the members does not change the stored
	/// numbers.
	/// </summary>
	internal enum POULibUserMgmtUsage
	{
		None = 0,
		Automatic = 1,
		Specify = 2
	}

	internal enum UserMgtMode
	{
		Both = 0,
		RtsOnly = 1,
		LegacyOnly = 2
	}
}
