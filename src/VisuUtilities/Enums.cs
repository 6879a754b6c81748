namespace VisuUtilities
{
	/// <summary>
	/// Enumerations shared by the visualization utilities.
	/// </summary>
	public static class Enums
	{
		/// <summary>
		/// Time types of the visualization beyond the standard IEC time and date types.
		/// </summary>
		public enum AdditionalTimeTypes
		{
			LocalTime,
			LocalDateTime,
			LocalDate
		}
	}
}
