/*
 * Undoable removal of one language's font setting from the language fonts configuration. DoRedo
 * fetches the setting object for the language, deletes the language, and reloads the editor.
 * DoUndo adds that same object back and reloads the editor again.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	public class RemoveLanguageUndoAction : AbstractUndoAction {
		/// <summary>
		/// Set by DoRedo before the delete; undo re-adds this object itself, not a copy.
		/// </summary>
		private ISingleLanguageFont _DeletedSetting;
		private string _LanguageToDelete;

		#region Constructors

		public RemoveLanguageUndoAction(FontsEditorPage editor, string language)
			: base(editor) {
			if (language == null) {
				throw new System.ArgumentNullException("language");
			}
			_LanguageToDelete = language;
		}

		#endregion

		#region Properties

		public override string Description {
			get {
				return "RemoveLanguage";
			}
		}

		#endregion

		#region Methods

		protected override object DoUndo() {
			ILanguageFontsConfiguration languageFontsConfiguration = Editor.GetLanguageFontsConfig(true);
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);

			languageFontsConfiguration.AddLanguage(_DeletedSetting);

			Editor.ReloadEditor(true, false); //language to delete was available previously

			return null;
		}

		protected override object DoRedo() {
			ILanguageFontsConfiguration languageFontsConfiguration = Editor.GetLanguageFontsConfig(true);
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);

			// Captured before DeleteLanguage runs, so undo has the object to add back.
			_DeletedSetting = languageFontsConfiguration.GetLanguageSetting(_LanguageToDelete);

			languageFontsConfiguration.DeleteLanguage(_LanguageToDelete);

			Editor.ReloadEditor(true, false);

			return null;
		}

		#endregion

	}
}
