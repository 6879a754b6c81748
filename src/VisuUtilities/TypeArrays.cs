/*
 * Provides shared arrays of time-related types: the four standard date and time type classes and
 * three local time variants from the visualization enums.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace VisuUtilities
{
	using LangTypes = StandardTypePool;
	using VisuEnums = Enums;
	/// <summary>
	/// Some common type lists.
	/// </summary>
	public static class TypeArrays
	{

		#region Static fields
		/// <summary>
		/// readonly fixes only the array reference, so all users of the field share the same four
		/// elements.
		/// </summary>
		internal static readonly TypeClass[] s_TimeDateTypes = {
															  LangTypes.T_DATE,
															  LangTypes.T_DT,
															  LangTypes.T_TIME,
															  LangTypes.T_TOD
														  };

		/// <summary>
		/// These variants come from the visualization Enums and are kept apart from the standard
		/// type classes.
		/// </summary>
		internal static readonly VisuEnums.AdditionalTimeTypes[] s_AdditionalTimeTypes = {
																			  VisuEnums.AdditionalTimeTypes.LocalTime,
																			  VisuEnums.AdditionalTimeTypes.LocalDateTime,
																			  VisuEnums.AdditionalTimeTypes.LocalDate
																		  };
		#endregion
	}
}
