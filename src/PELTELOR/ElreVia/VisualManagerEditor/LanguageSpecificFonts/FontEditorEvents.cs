using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	#region Delegates

	#region FontSettingEventHandler

	/// <summary>
	/// Delegate for a changed font name of a language.
	/// </summary>
	public delegate void FontSettingEventHandler(string language, string FontName);

	#endregion

	#region SizeFactorEventHandler

	/// <summary>
	/// Delegate for a changed size factor of a language.
	/// </summary>
	public delegate void SizeFactorEventHandler(string language, float sizeFaktor);

	#endregion

	#endregion

	#region Enums

	#region Anonymous Enumerations

	/// <summary>
	/// Enumeration of columns.
	/// </summary>
	public enum ColumnIndices {
		/// <summary>
		/// Order gives the column positions: the naming column is index 0 and the language column
		/// is index 1.
		/// </summary>
		Naming,
		Language,
	}

	#endregion

	#endregion
}
