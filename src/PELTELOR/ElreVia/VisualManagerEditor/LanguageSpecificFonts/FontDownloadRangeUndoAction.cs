/*
 * Undoable change of the font download range string in the editor's download configuration. DoRedo
 * saves the current range, writes the new one, and refreshes the range display only from the
 * second redo on. DoUndo writes the saved range back and refreshes the display with it every time.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	public class FontDownloadRangeUndoAction : AbstractUndoAction {
		/// <summary>
		/// Filled by DoRedo and read by DoUndo, so a redo has to come first.
		/// </summary>
		private string _StoredRange;
		private string _changedRange;
		private bool _bFirstRedoDone;

		public FontDownloadRangeUndoAction(FontsEditorPage editor, string stRange)
			: base(editor) {
			_changedRange = stRange;
		}

		#region IUndoableAction Members

		public override string Description {
			get { return "ChangeFontDownloadtype"; }
		}

		protected override object DoUndo() {
			IFontDownloadConfig fontConfig = Editor.GetFontDownloadConfiguration(true);

			System.Diagnostics.Debug.Assert(fontConfig != null);

			fontConfig.FontDownloadRange = _StoredRange;

			Editor.RefreshFontRangeValue(_StoredRange, true);

			return null;
		}

		protected override object DoRedo() {
			IFontDownloadConfig fontConfig = Editor.GetFontDownloadConfiguration(true);

			System.Diagnostics.Debug.Assert(fontConfig != null);

			//save old range for undo
			_StoredRange = fontConfig.FontDownloadRange;

			fontConfig.FontDownloadRange = _changedRange;

			if (_bFirstRedoDone) {
				Editor.RefreshFontRangeValue(_changedRange, true);
			}

			_bFirstRedoDone = true;

			return null;
		}

		#endregion
	}
}
