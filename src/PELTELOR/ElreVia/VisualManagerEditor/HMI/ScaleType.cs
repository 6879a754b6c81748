namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	#region Enums
	/// <summary>
	/// Lists the possible values about scaling visualization manager elements.
	/// </summary>
	public enum ScaleType
	{
		/// <summary>
		/// Fixed - the VisuElems is displayed with its original size
		/// </summary>
		Fixed,

		/// <summary>
		/// Isotropic - length and width of the VisuElems are scaled with the same factor
		/// </summary>
		Isotropic,

		/// <summary>
		/// Anisotrop - Length and Width of the VisuElems are scaled with different factors
		/// </summary>
		Anisotropic
	}
	#endregion
}
