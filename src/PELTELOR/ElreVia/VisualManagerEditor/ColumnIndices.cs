namespace PELTELOR.ElreVia.VisualManagerEditor
{
	/// <summary>
	/// enum for column indices
	/// </summary>
	public enum ColumnIndices
	{
		/// <summary>
		/// Values are used as grid column positions, so they must stay zero-based and contiguous.
		/// </summary>
		VisualizationPath = 0,
		ElementId = 1,
		VariableName = 2,
		Tags = 3,
		AllTags = 4
	}
}
