using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  /// <summary>
  /// This is the base class for the undo/redo actions that only effect one visualization client.
  /// </summary>
  public abstract class SingleClientAbstractUndoAction : AbstractUndoAction
  {
    /// <summary>
    /// This is the visualization client this undo/redo action effects.
    /// </summary>
    private IVisualizationClientsReference _client;

    /// <summary>
    /// This is the constructor.
    /// </summary>
    /// <param name="editor">The editor the items in the undo/redo queue belong to.</param>
    /// <param name="client">The visualization client this undo/redo action effects.</param>
    public SingleClientAbstractUndoAction(InstantiationEditorPage editor, IVisualizationClientsReference client)
      : base(editor)
    {
      // Every derived action stores or refreshes a value for exactly this client, so null is
      // rejected once here instead of in each Undo and Redo.
      if (client == null)
        throw new ArgumentNullException("client");
      _client = client;
    }

    /// <summary>
    /// Gets the visualization client this undo/redo action effects.
    /// </summary>
    protected IVisualizationClientsReference Client
    {
      get
      {
        return _client;
      }
    }
  }
}
