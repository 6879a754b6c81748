namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
	#region Delegates
	#region Font settings
	/// <summary>
	/// Delegate for setting/getting the font of a certain font row
	/// </summary>
	/// <param name="language">Language of the visualization element</param>
	/// <param name="FontName">the font for the visuaization element</param>
	/// <param name="FontRowIndex">Index of the font row</param>
	/// <param name="bUpdateTtv">true, if components have to be refreshed</param>
	public delegate void FontSettingWithIndexEventHandler(string language, string FontName, int FontRowIndex, bool bUpdateTtv);
	#endregion

	#region SizeFactor
	/// <summary>
	/// Delegate for setting a new size faktor
	/// </summary>
	/// <param name="language">language of the visualization element</param>
	/// <param name="sizeFaktor">the new sizeFactor</param>
	public delegate void SizeFactorEventHandler(string language, float sizeFaktor);
	#endregion
	#endregion
}
