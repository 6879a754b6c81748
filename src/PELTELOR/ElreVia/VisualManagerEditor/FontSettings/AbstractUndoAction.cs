/*
 * Base for the font editor page's undoable actions. It keeps the non-null editor page handed in by
 * each subclass and passes the public Undo and Redo calls on to the subclass's DoUndo and DoRedo.
 * It refuses every merge. It also offers CheckAndUpdateInitialValue, which subclasses call before
 * changing the displayed font row count so that the unset marker is first replaced by a real
 * count.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Base class for <see cref="FontsEditorPage"/> undo actions.
    /// </summary>
    public abstract class AbstractUndoAction : IUndoableAction
    {
        #region Fields (1)

        private FontsEditorPage _editor;

        #endregion Fields

        #region Properties (2)

        /// <summary>
        /// Subclasses override this with a fixed label; the base label is used only when they
        /// don't.
        /// </summary>
        public virtual string Description
        {
            get { return "NoDescription"; }
        }

        /// <summary>
        /// Returns the editor that is used in this instance
        /// </summary>
        protected FontsEditorPage Editor
        {
            get
            {
                return _editor;
            }
        }

        #endregion Properties

        #region Abstract Methods (2)

        /// <summary>
        /// Implements undo
        /// </summary>
        protected abstract object DoUndo();

        /// <summary>
        /// Implements redo
        /// </summary>
        protected abstract object DoRedo();

        #endregion Abstract Methods

        #region Constructors (1)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editor"></param>
        protected AbstractUndoAction(FontsEditorPage editor)
        {
            // This check is what lets every subclass use Editor without testing it for null.
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            _editor = editor;
        }

        #endregion Constructors

        #region Methods (4)

        public virtual object Undo()
        {
            return DoUndo();
        }

        public virtual object Redo()
        {
            return DoRedo();
        }

        /// <summary>
        /// Returning false keeps each action as its own undo step, so no two actions are ever
        /// combined here.
        /// </summary>
        public virtual bool Merge(IUndoableAction action)
        {
            return false;
        }

        #region >> Checks and Updates 

        protected void CheckAndUpdateInitialValue(ILanguageFontsConfiguration2 config2)
        {
            // A count of -1 is treated as not yet set and becomes 4, so a following ++ gives 5 and
            // a following -- gives 3. Any other count is left alone.
            if (config2.NumberDisplayedFontRows == -1)
            {
                config2.NumberDisplayedFontRows = 4;
            }
        }

        #endregion

        #endregion Methods
    }
}
