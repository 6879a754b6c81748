using System;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  /// <summary>
  /// This undo/redo action sets and changes the IVisualizationClientInstantiationBehaviour for a specific visualization client for a specific
  /// IVisualizationClientInstantiationEntryBase.
  /// </summary>
  public class SetExplicitClientBehaviourUndoAction : SingleClientAbstractUndoAction
  {
    /// <summary>
    /// This stores the id of the identified IVisualizationClientInstantiationEntryBase.
    /// </summary>
    /// <remarks>This is used in Redo because, if no entry exists, it must be created first. The IVisualizationClientInstantiationEntryBase is stored
    /// otherwise it would not be found in Undo. If there exists an entry it's id is stored nonetheless to avoid another look into the instantiation.</remarks>
    private long _lNodeId;

    /// <summary>
    /// This stores the id of the IVisualizationClientInstantiationEntryBase - The node to modify.
    /// </summary>
    private IVisualObjectIdentification _visuId;

    /// <summary>
    /// This is the new IVisualizationClientInstantiationBehaviour for the specified visualization client and the identified IVisualizationClientInstantiationEntryBase.
    /// </summary>
    private VisualizationClientInstantiationBehaviour _newBehaviour;

    /// <summary>
    /// This is the previous IVisualizationClientInstantiationBehaviour for the specified visualization client and the identified IVisualizationClientInstantiationEntryBase.
    /// </summary>
    private VisualizationClientInstantiationBehaviour _oldBehaviour;

    /// <summary>
    /// This is the constructor.
    /// </summary>
    /// <param name="editor">The editor the items in the undo/redo queue belong to.</param>
    /// <param name="client">The visualization client this undo/redo action effects.</param>
    /// <param name="visuId">The id of the IVisualizationClientInstantiationEntryBase to manipulate.</param>
    /// <param name="newBehaviour">The new IVisualizationClientInstantiationBehaviour for the specified visualization client and the identified IVisualizationClientInstantiationEntryBase.</param>
    public SetExplicitClientBehaviourUndoAction(InstantiationEditorPage editor, IVisualizationClientsReference client, IVisualObjectIdentification visuId, VisualizationClientInstantiationBehaviour newBehaviour)
      : base(editor, client)
    {
      // The id is needed on every Redo to find or create the entry, so null is rejected up front.
      if (visuId == null)
        throw new ArgumentNullException("visuId");
      _visuId = visuId;
      _newBehaviour = newBehaviour;
    }

    #region Implementation of IUndoableAction

    /// <summary>
    /// Resets the behaviour of the <see cref="IVisualizationClientInstantiationEntryBase"/> for the specified visualization client.
    /// </summary>
    /// <returns>Always <c>null</c>.</returns>
    public override object Undo()
    {
      IVisualizationClientInstantiationStorage instantiation = GetInstantiationToModify();
      Debug.Assert(instantiation != null, "instantiation != null");
      // The entry is found by the node id that Redo recorded, not by the visualization id, so Undo
      // relies on Redo having run first.
      IVisualizationClientInstantiationExplicitEntry entry = instantiation.GetEntryById(_lNodeId);
      Debug.Assert(entry != null);
      // An entry that Redo created stays in the storage; Undo only puts the previous behaviour
      // back.
      entry.SetBehaviourForClient(Client, _oldBehaviour);
      Editor.RefreshNode(_visuId, Client, _oldBehaviour);
      return null;
    }

    /// <summary>
    /// This function sets the behaviour for the identified <see cref="IVisualizationClientInstantiationEntryBase"/> and the
    /// specified visualization client.
    /// </summary>
    /// <returns>Always <c>null</c>.</returns>
    public override object Redo()
    {
      IVisualizationClientInstantiationStorage instantiation = GetInstantiationToModify();
      Debug.Assert(instantiation != null, "instantiation != null");
      IVisualizationClientInstantiationExplicitEntry entry;
      // If the object has no explicit entry yet, one is created so the behaviour has somewhere to
      // be stored.
      if (!instantiation.TryGetEntry(_visuId, out entry))
      {
        entry = instantiation.CreateAndAddEntry(_visuId);
      }
      Debug.Assert(entry != null);
      // The old behaviour and the node id are captured on every Redo, just before overwriting, so
      // after an undo and redo cycle Undo still restores the value present right before this Redo.
      _oldBehaviour = entry.GetBehaviourForClient(Client);
      _lNodeId = entry.Id;
      entry.SetBehaviourForClient(Client, _newBehaviour);
      // The view is refreshed after the model change, with the value just written.
      Editor.RefreshNode(_visuId, Client, _newBehaviour);
      return null;
    }

    #endregion
  }
}
