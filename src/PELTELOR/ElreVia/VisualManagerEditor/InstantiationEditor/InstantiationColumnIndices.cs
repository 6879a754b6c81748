namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	/// <summary>
	/// enum for column indices
	/// </summary>
	public enum InstantiationColumnIndices
	{
		/// <summary>
		/// Column "name" (tree view column)
		/// </summary>
		Name = 0,

		/// <summary>
		/// Column with the visualization clients
		/// </summary>
		ClientColumn = 1,

		/// <summary>
		/// Checkbox column (instance count)
		/// </summary>
		NumberOfInstancesColumn = 2,

		/// <summary>
		/// Checkbox column (scaling factor)
		/// </summary>
		ScalingFactorColumn = 3
	}
}
