/*
 * Base for the font editor's undoable actions: it holds the FontsEditorPage that every subclass
 * edits and refreshes through, sends IUndoableAction.Undo and Redo to the abstract DoUndo and
 * DoRedo, and declines every merge.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	public abstract class AbstractUndoAction : IUndoableAction {
		private FontsEditorPage _editor;

		/// <summary>
		/// Rejects a null editor, so Editor is non-null in every subclass.
		/// </summary>
		protected AbstractUndoAction(FontsEditorPage editor) {
			if (editor == null) {
				throw new System.ArgumentNullException("editor");
			}
			_editor = editor;
		}
		#region IUndoableAction Members

		public virtual string Description {
			get { return "NoDescription"; }
		}

		public virtual object Undo() {
			return DoUndo();
		}

		public virtual object Redo() {
			return DoRedo();
		}

		public virtual bool Merge(IUndoableAction action) {
			return false;
		}

		#endregion

		protected FontsEditorPage Editor {
			get { return _editor; }
		}

		/// <summary>Undo the action.</summary>
		protected abstract object DoUndo();

		/// <summary>Redo the action.</summary>
		protected abstract object DoRedo();
	}
}
