/*
 * Holds a single integer licensing constant, fixed at compile time.
 */
namespace VisuUtilities
{
	internal static class LicensingConstants
	{
		public const int SPECIAL_CONTROL_TAGS = 100;
	}
}
