using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  /// <summary>
  /// This is the item for setting the option 'inherit client behaviour'.
  /// </summary>
  public class SetDefaultBehaviourForClientUndoAction : SingleClientAbstractUndoAction
  {
    /// <summary>
    /// This is the new status for the option 'inherit client behaviour'.
    /// </summary>
    private bool _bNewValue;

    /// <summary>
    /// This is the constructor.
    /// </summary>
    /// <param name="editor">The editor the items in the undo/redo queue belong to</param>
    /// <param name="client">The visualization client this undo/redo action effects</param>
    /// <param name="bNewValue">The new status for the option 'inherit client behaviour'</param>
    public SetDefaultBehaviourForClientUndoAction(InstantiationEditorPage editor, IVisualizationClientsReference client, bool bNewValue)
      : base(editor, client)
    {
      _bNewValue = bNewValue;
    }

    #region Overrides of AbstractUndoAction

    /// <summary>
    /// Sets the 'inherit client behaviour' option for the client to it's old value.
    /// </summary>
    /// <returns>Always <c>null</c></returns>
    public override object Undo()
    {
      // The previous value is not recorded but taken as the negation of the new one, so undo only
      // restores the prior state if the action was created for a real change.
      SetDefaultBehaviour(!_bNewValue);
      return null;
    }

    /// <summary>
    /// Sets the 'inherit client behaviour' option for the client.
    /// </summary>
    /// <returns>Always <c>null</c></returns>
    public override object Redo()
    {
      SetDefaultBehaviour(_bNewValue);
      return null;
    }

    #endregion

    /// <summary>
    /// Sets the option 'inherit client behaviour' for the client.
    /// </summary>
    /// <param name="bNewValue">The new status for the option 'inherit client behaviour'</param>
    private void SetDefaultBehaviour(bool bNewValue)
    {
      // The storage is fetched on every call rather than kept, so the action always works on the
      // instantiation the editor holds at that moment.
      IVisualizationClientInstantiationStorage instantiation = GetInstantiationToModify();
      Debug.Assert(instantiation != null, "instantiation != null");
      instantiation.SetUseDefaultBehaviourForClient(Client, bNewValue);
      // The model is changed before the editor is refreshed, so the view shows the value just
      // stored.
      Editor.RefreshDefaultBehaviour(Client, bNewValue);
    }
  }
}
