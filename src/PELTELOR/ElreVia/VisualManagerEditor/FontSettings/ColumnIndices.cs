namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
	/// <summary>
	/// Column indices of the font settings.
	/// </summary>
	public enum ColumnIndices
    {
        /// <summary>
        /// Separate from the top-level ColumnIndices enum of the same name; the namespace decides
        /// which one is used.
        /// </summary>
        Naming = 0,
        Language = 1,
    }
}
