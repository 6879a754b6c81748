using System;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  /// <summary>
  /// This is the item for setting the number of instances.
  /// </summary>
  public class SetNumberOfInstancesUndoAction : AbstractUndoAction
  {
    /// <summary>
    /// This saves the id of the entry which number of instances is changed.
    /// </summary>
    /// <remarks>This is needed because for Redo the entry must be created. After that the entry is not to get from the instantiation by the visualization id - but 
    /// with e.g. a different client. Note that the object identification itself will not change. For undo the entry is got by this id.</remarks>
    private long _lNodeId;

    /// <summary>
    /// The id of the visu object.
    /// </summary>
    private IVisualObjectIdentification _visuId;

    /// <summary>
    /// This is the new value for the number of instances.
    /// </summary>
    private int _nInstancesNew;

    /// <summary>
    /// This is the old value for the number of instances.
    /// </summary>
    private int _nInstancesOld;

    /// <summary>
    /// This is the constructor.
    /// </summary>
    /// <param name="editor">The editor the items in the undo/redo queue belong to.</param>
    /// <param name="visuId">The id of the visu object.</param>
    /// <param name="nInstances">This is the new value for the number of instances.</param>
    public SetNumberOfInstancesUndoAction(InstantiationEditorPage editor, IVisualObjectIdentification visuId, int nInstances)
      : base(editor)
    {
      // The id is needed on every Redo to find or create the entry, so null is rejected up front.
      if (visuId == null)
        throw new ArgumentNullException("visuId");
      _visuId = visuId;
      _nInstancesNew = nInstances;
    }

    #region Implementation of IUndoableAction

    /// <summary>
    /// This fill sets the new value for the number of instances.
    /// </summary>
    /// <returns>Always <c>null</c>.</returns>
    public override object Redo()
    {
      IVisualizationClientInstantiationStorage instantiation = GetInstantiationToModify();
      Debug.Assert(instantiation != null, "instantiation != null");
      IVisualizationClientInstantiationExplicitEntry entry;
      if (!instantiation.TryGetEntry(_visuId, out entry))
      {
        entry = instantiation.CreateAndAddEntry(_visuId);
      }
      Debug.Assert(entry != null);
      // This is a hard cast: an entry without the second entry interface throws
      // InvalidCastException here, whereas Undo uses 'as' and only asserts.
      IVisualizationClientInstantiationExplicitEntry2 entry2 = (IVisualizationClientInstantiationExplicitEntry2)entry;
      // Old count and node id are taken fresh on each Redo, so a later Undo restores the count
      // present just before that Redo.
      _nInstancesOld = entry2.NumberOfInstances;
      _lNodeId = entry2.Id;
      entry2.NumberOfInstances = _nInstancesNew;
      Editor.RefreshNumberOfInstances(_visuId, _nInstancesNew);
      return null;
    }

    /// <summary>
    /// This function restores the old value for the number of instances.
    /// </summary>
    /// <returns>Always <c>null</c>.</returns>
    public override object Undo()
    {
      IVisualizationClientInstantiationStorage instantiation = GetInstantiationToModify();
      Debug.Assert(instantiation != null, "instantiation != null");
      // The lookup uses the node id set in Redo, so Undo relies on Redo having run first.
      IVisualizationClientInstantiationExplicitEntry2 entry = instantiation.GetEntryById(_lNodeId) as IVisualizationClientInstantiationExplicitEntry2;
      Debug.Assert(entry != null);
      // An entry that Redo created stays in the storage; only its count is reset.
      entry.NumberOfInstances = _nInstancesOld;
      Editor.RefreshNumberOfInstances(_visuId, _nInstancesOld);
      return null;
    }
    #endregion
  }
}
