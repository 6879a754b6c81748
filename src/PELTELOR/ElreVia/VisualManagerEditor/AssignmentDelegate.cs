using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	/// <summary>
	/// Delegate for assigning a value to a visualization manager object
	/// </summary>
	/// <param name="vmo">the visualization manager object</param>
	/// <param name="value">the value to assign</param>
	internal delegate void AssignmentDelegate(IVisualManagerObject vmo, object value);
}
