using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	/// <summary>
	/// Delegate for a changed usage of a visualization client
	/// </summary>
	public delegate void ClientUsageChangedEventHandler(InstantiationEditorNodeVisualization node, IVisualizationClientsReference client, bool bDefaultBehaviourChanging, bool bUseDefaultNow);

	/// <summary>
	/// Delegate for a changed default behaviour of a visualization client
	/// </summary>
	public delegate void DefaultBehaviourChangedEventHandler(InstantiationEditorNodeDefaultBehaviour node, IVisualizationClientsReference client);

	/// <summary>
	/// Delegate for a changed number of instances
	/// </summary>
	public delegate void NumberOfInstancesChangedEventHandler(InstantiationEditorNodeVisualization node, int nInstancesNew);

	/// <summary>
	/// Delegate for a changed scaling factor
	/// </summary>
	public delegate void ScalingFactorChangedEventHandler(InstantiationEditorNodeVisualization node, int iScalingFactorNew);
}
