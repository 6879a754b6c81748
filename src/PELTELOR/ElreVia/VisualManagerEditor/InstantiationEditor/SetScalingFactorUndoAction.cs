using System;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  /// <summary>
  /// This is the item for setting the scaling factor.
  /// </summary>
  public class SetScalingFactorUndoAction : AbstractUndoAction
  {
    /// <summary>
    /// This saves the id of the entry which scaling factor is changed.
    /// </summary>
    /// <remarks>This is needed because for Redo the entry must be created. After that the entry is not to get from the instantiation by the visualization id - but 
    /// with e.g. a different client. Note that the object identification itself will not change. For undo the entry is got by this id.</remarks>
    private long _lNodeId;

    /// <summary>
    /// The id of the visu object.
    /// </summary>
    private readonly IVisualObjectIdentification _visuId;

    /// <summary>
    /// This is the new value for the scaling factor.
    /// </summary>
    private readonly int _iValueNew;

    /// <summary>
    /// This is the old value for the scaling factor.
    /// </summary>
    private int _iValueOld;

    /// <summary>
    /// This is the constructor.
    /// </summary>
    /// <param name="editor">The editor the items in the undo/redo queue belong to.</param>
    /// <param name="visuId">The id of the visu object.</param>
    /// <param name="iValueNew">This is the new value for the scaling factor.</param>
    public SetScalingFactorUndoAction(InstantiationEditorPage editor, IVisualObjectIdentification visuId, int iValueNew)
      : base(editor)
    {
      // The throw expression rejects a null id in the same statement as the assignment; the
      // readonly field keeps the id fixed for the action's lifetime.
      _visuId = visuId ?? throw new ArgumentNullException("visuId");
      _iValueNew = iValueNew;
    }

    #region Implementation of IUndoableAction

    /// <summary>
    /// This fill sets the new value for the scaling factor.
    /// </summary>
    /// <returns>Always <c>null</c>.</returns>
    public override object Redo()
    {
      IVisualizationClientInstantiationStorage instantiation = GetInstantiationToModify();
      Debug.Assert(instantiation != null, "instantiation != null");
      if (!instantiation.TryGetEntry(_visuId, out IVisualizationClientInstantiationExplicitEntry entry))
      {
        entry = instantiation.CreateAndAddEntry(_visuId);
      }
      Debug.Assert(entry != null);
      // This is a hard cast: an entry without the third entry interface throws
      // InvalidCastException here, whereas Undo uses 'as' and only asserts.
      IVisualizationClientInstantiationExplicitEntry3 entry3 = (IVisualizationClientInstantiationExplicitEntry3)entry;
      // Old factor and node id are taken fresh on each Redo, so a later Undo restores the factor
      // present just before that Redo.
      _iValueOld = entry3.ScalingFactor;
      _lNodeId = entry3.Id;
      entry3.ScalingFactor = _iValueNew;
      Editor.RefreshScalingFactor(_visuId, _iValueNew);
      return null;
    }

    /// <summary>
    /// This function restores the old value for the scaling factor.
    /// </summary>
    /// <returns>Always <c>null</c>.</returns>
    public override object Undo()
    {
      IVisualizationClientInstantiationStorage instantiation = GetInstantiationToModify();
      Debug.Assert(instantiation != null, "instantiation != null");
      // The lookup uses the node id set in Redo, so Undo relies on Redo having run first.
      IVisualizationClientInstantiationExplicitEntry3 entry3 = instantiation.GetEntryById(_lNodeId) as IVisualizationClientInstantiationExplicitEntry3;
      Debug.Assert(entry3 != null);
      // An entry that Redo created stays in the storage; only its scaling factor is reset.
      entry3.ScalingFactor = _iValueOld;
      Editor.RefreshScalingFactor(_visuId, _iValueOld);
      return null;
    }
    #endregion
  }
}
