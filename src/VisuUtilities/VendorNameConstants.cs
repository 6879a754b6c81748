namespace VisuUtilities
{
	internal static class VendorNameConstants
	{
		/// <summary>
		/// Lowercase vendor identifier; string comparisons elsewhere may be case sensitive.
		/// </summary>
		public const string DEFAULT_VENDOR_ID = "elrevia";

		// This is the VendorName used in older versions so that we can convert
		// Organizer objects tagged with it by other editors.
		public const string OLD_VENDOR_ID = "3s-smart software solutions gmbh";
	}
}
