/*
 * Undoable change of the FontDownloadSetting value in the editor's download configuration,
 * parallel to the range action. DoRedo stores the current setting, assigns the new one, and from
 * the second call on refreshes the radio buttons. DoUndo assigns the stored setting back and
 * refreshes the radios with it every time.
 */
#region Using


	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualObject;
#endregion

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	public class FontDownloadSettingUndoAction : AbstractUndoAction {

		private FontDownloadSetting _StoredType;
		private FontDownloadSetting _changedType;
		/// <summary>
		/// False until DoRedo first runs; that first call leaves the radios untouched.
		/// </summary>
		private bool _bFirstRedoDone;

		public FontDownloadSettingUndoAction(FontsEditorPage editor, FontDownloadSetting changedType)
			: base(editor) {
			_changedType = changedType;
		}

		#region IUndoableAction Members

		public override string Description {
			get { return "ChangeFontDownloadtype"; }
		}

		protected override object DoUndo() {
			IFontDownloadConfig fontConfig = Editor.GetFontDownloadConfiguration(true);

			System.Diagnostics.Debug.Assert(fontConfig != null);

			fontConfig.FontDownloadSetting = _StoredType;

			Editor.RefreshFontDownloadRadios(_StoredType, true);

			return null;
		}

		protected override object DoRedo() {
			IFontDownloadConfig fontConfig = Editor.GetFontDownloadConfiguration(true);

			System.Diagnostics.Debug.Assert(fontConfig != null);

			//save old type for undo
			_StoredType = fontConfig.FontDownloadSetting;

			fontConfig.FontDownloadSetting = _changedType;

			if (_bFirstRedoDone) {
				Editor.RefreshFontDownloadRadios(_changedType, true);
			}

			_bFirstRedoDone = true;

			return null;
		}

		#endregion
	}
}
