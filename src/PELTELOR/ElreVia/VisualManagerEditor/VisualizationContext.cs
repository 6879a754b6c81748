/*
 * Bundles the identifiers needed to resolve expressions for one visualization: its project handle,
 * its object guid, the application guid and the language-model context guid. When built from a
 * stub, the application is the stub's parent, and the context guid is derived from the parent's
 * precompile context. GetIntellisenseItems treats an empty context guid as a visualization without
 * its own signature.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor;

internal class VisualizationContext
{
	private int _iProjectHandleVisualization;

	private Guid _gdVisualization;

	private Guid _gdLanguageModelContext;

	private Guid _gdApplication;

	public int VisualizationProjectHandle => _iProjectHandleVisualization;

	public Guid VisualizationObjectGuid => _gdVisualization;

	public Guid ApplicationGuid => _gdApplication;

	public Guid LanguageModelContextGuid => _gdLanguageModelContext;

	/// <summary>
	/// Only the visualization guid is checked; the application and context guids may be empty.
	/// </summary>
	public VisualizationContext(int iProjectHandleVisualization, Guid gdVisualization, Guid gdApplication, Guid gdLanguageModelContext)
	{
		if (gdVisualization == Guid.Empty)
		{
			throw new ArgumentException("Invalid Visualization identification", "gdVisualization");
		}
		_iProjectHandleVisualization = iProjectHandleVisualization;
		_gdVisualization = gdVisualization;
		_gdApplication = gdApplication;
		_gdLanguageModelContext = gdLanguageModelContext;
	}

	public VisualizationContext(IMetaObjectStub mosVisu)
	{
		if (mosVisu == null)
		{
			throw new ArgumentNullException("mosVisu");
		}
		_iProjectHandleVisualization = mosVisu.ProjectHandle;
		_gdVisualization = mosVisu.ObjectGuid;
		_gdApplication = mosVisu.ParentObjectGuid;
		_gdLanguageModelContext = GetLanguageModelContextGuid(mosVisu);
	}

	/// <summary>
	/// If the application's precompile context exists and holds a signature for the visualization,
	/// the visualization guid is the context. If the context exists but lacks that signature,
	/// Guid.Empty is returned. If there is no context at all, the visualization guid is returned.
	/// </summary>
	private static Guid GetLanguageModelContextGuid(IMetaObjectStub mosVisu)
	{
		Debug.Assert(mosVisu != null);
		IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(mosVisu.ParentObjectGuid);
		if (preCompileContext != null)
		{
			if (preCompileContext.GetSignature(mosVisu.ObjectGuid) != null)
			{
				return mosVisu.ObjectGuid;
			}
			return Guid.Empty;
		}
		return mosVisu.ObjectGuid;
	}
}
