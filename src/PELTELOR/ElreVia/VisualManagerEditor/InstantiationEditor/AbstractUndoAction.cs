using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  /// <summary>
  /// These base class abstracts one item from the undo/redo queue.
  /// </summary>
  public abstract class AbstractUndoAction : IUndoableAction
  {
    /// <summary>
    /// This is the editor the items in the undo/redo queue belong to.
    /// </summary>
    private InstantiationEditorPage _editor;

    /// <summary>
    /// This is the constructor.
    /// </summary>
    /// <param name="editor">The editor the items in the undo/redo queue belong to</param>
    protected AbstractUndoAction(InstantiationEditorPage editor)
    {
      // Every action reads and writes through the editor, so a missing editor is rejected at
      // construction rather than failing later in Undo or Redo.
      if (editor == null)
        throw new ArgumentNullException("editor");
      _editor = editor;
    }

    #region Implementation of IUndoableAction

    /// <summary>
    /// Just a dummy description of what the item does.
    /// </summary>
    public string Description
    {
      get
      {
        // The property is not virtual, so every action in the queue reports this same fixed text.
        return "NoDescription";
      }
    }

    /// <summary>
    /// Transfers the contents of the <c>action</c> to this instance.
    /// </summary>
    /// <remarks>Dummy implementation for being overwritten in derived classes.</remarks>
    /// <param name="action">Dummy param</param>
    /// <returns>Always <c>false</c>.</returns>
    public virtual bool Merge(IUndoableAction action)
    {
      // Unless a derived class overrides this, consecutive edits are never folded together and
      // each stays its own item in the queue.
      return false;
    }

    /// <summary>
    /// Calls the <c>Undo()</c> implementation of the derived instance.
    /// </summary>
    /// <returns>The result of the derived instance's undo.</returns>
    public abstract object Undo();

    /// <summary>
    /// Calls the <c>Redo()</c> implementation of the derived instance.
    /// </summary>
    /// <returns>The result of the derived instance's redo.</returns>
    public abstract object Redo();

    #endregion

    /// <summary>
    /// Gets the editor the items in the undo/redo queue belong to.
    /// </summary>
    protected InstantiationEditorPage Editor
    {
      get
      {
        return _editor;
      }
    }

    /// <summary>
    /// Gets the instantiation to modify.
    /// </summary>
    /// <returns>If the instantiation to modify exists the function will return it. If it doesn't exist a new one
    /// will be created, added to the <see cref="IVisualizationInstantiationStorage"/>-device and returned.</returns>
    protected IVisualizationClientInstantiationStorage GetInstantiationToModify()
    {
      // Passing true makes the editor create the instantiation when none exists yet, so Undo and
      // Redo always have storage to write to.
      return _editor.GetInstantiationObject(true);
    }
  }
}
