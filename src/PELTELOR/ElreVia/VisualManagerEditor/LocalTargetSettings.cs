/*
 * Gives the visualization editor named, static access to target settings. Each property passes a
 * fixed backslash-separated path to APEnvironment.TargetSettingsProvider.GetSetting and returns
 * the registered setting it yields. Nothing is cached, so every read repeats the lookup and
 * reflects whatever the provider returns at that moment. The properties are independent of one
 * another, and no call order is required.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	[TypeGuid("{62FC4E13-0F5B-45B0-B522-5CE0D33E9623}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// The path strings are the lookup keys, so editing one points the property at a different
		/// registered setting. The doubled backslashes are C# escapes that produce single
		/// separators, so the key passed is
		/// visualization\targetsupport\targetvisualization_antialiasing.
		/// </summary>
		internal static IRegisteredTargetSetting TargetvisualizationAntialiasing { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_antialiasing"); } }
		internal static IRegisteredTargetSetting VisualizationInPlc { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\visualizationinplc"); } }
		internal static IRegisteredTargetSetting SupportsLocalVisualizationFiles { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\supportslocalvisualizationfiles"); } }
		/// <summary>
		/// These three font-download entries differ only in their path suffix. The last one keeps
		/// mixed case in its key, and the key is passed exactly as written.
		/// </summary>
		internal static IRegisteredTargetSetting FontDownloadVisutype { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_fontdownloadusage"); } }
		internal static IRegisteredTargetSetting FontDownloadDefaultControlValue { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_fontdownloaddefaulttype"); } }
		internal static IRegisteredTargetSetting FontDownloadTargetFonts { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\targetvisualization_fontdownloadTargetFonts"); } }

		/// <summary>
		/// This key lies under runtime_identification, outside the visualization\targetsupport
		/// branch that every other property here reads.
		/// </summary>
		internal static IRegisteredTargetSetting RuntimeVersion { get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); } }
		internal static IRegisteredTargetSetting MaxNumberOfClientsLimit { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\maximum_number_of_visualization_clients_limit"); } }

		#region Dialogs
		internal static IRegisteredTargetSetting DialogSettings_UseVisuDialogs { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_UseVisuDialogs"); } }

		/// <summary>
		/// Each preset property reads its own dialogsettings_ key, one per dialog kind, alongside
		/// the UseVisuDialogs entry above.
		/// </summary>
		internal static IRegisteredTargetSetting DialogSettings_NumpadPreset { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_numpad_preset"); } }
		internal static IRegisteredTargetSetting DialogSettings_KeypadPreset { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_keypad_preset"); } }
		internal static IRegisteredTargetSetting DialogSettings_InputWithLimitPreset { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_inputlimit_preset"); } }
		internal static IRegisteredTargetSetting DialogSettings_LoginPreset { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_login_preset"); } }
		internal static IRegisteredTargetSetting DialogSettings_ChangePWPreset { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_changepw_preset"); } }
		internal static IRegisteredTargetSetting DialogSettings_UserConfigtPreset { get { return APEnvironment.TargetSettingsProvider.GetSetting("visualization\\targetsupport\\dialogsettings_userconfig_preset"); } }
		#endregion
	}
}
