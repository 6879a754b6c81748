/*
 * Names of IEC structure and function block types, kept as string constants.
 */
namespace VisuUtilities
{
	internal static class IecStructureNames
	{
		public const string Font = "VisuStructFont";
		public const string VisuFbComboboxArray = "VisuFbComboBoxArray";
		public const string VisuFbElemTable = "VisuFbElemTable";
	}
}
