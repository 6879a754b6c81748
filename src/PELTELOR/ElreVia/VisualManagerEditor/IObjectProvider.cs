namespace PELTELOR.ElreVia.VisualManagerEditor
{
	/// <summary>
	/// For cooperative behaviour in variable tables when editing IEC code, this interface is implemented 
	/// by the textlist viewer, the visualization tree viewers, the DUT editor ...
	/// </summary>
	internal interface IObjectProvider
	{
		/// <summary>
		/// Returns the object to read, but do not store it. 
		/// Needed for cooperative behaviour in variable tables when editing IEC code.
		/// </summary>
		/// <returns>the current object without storing any changes</returns>
		PELTELOR.ElreVia.Core.Objects.IObject GetToRead();

		/// <summary>
		/// Returns the object to modify and store
		/// </summary>
		/// <returns>the current object for modification an store</returns>
		PELTELOR.ElreVia.Core.Objects.IObject GetToModify();
	}
}
