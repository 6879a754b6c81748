/*
 * Undoable change of one language's font name. DoRedo must run before DoUndo: it clones the
 * language's current setting as the undo snapshot, then writes the new name. DoUndo copies only
 * the name back from that snapshot and refreshes the font node. Each redo takes the snapshot
 * again, so undo returns to the state just before the latest redo.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	public class EditFontNameUndoAction : SingleFontSettingUndoAction {
		private ISingleLanguageFont _storedOldInput;
		/// <summary>
		/// False until the first DoRedo; that first run leaves the font node unrefreshed, while
		/// every later redo refreshes it.
		/// </summary>
		private bool _bFirstRedoDone;

		#region Fields

		private string _newFontName;

		#endregion

		#region Constructors

		public EditFontNameUndoAction(FontsEditorPage editor, string language, string newFontName)
			: base(editor, language) {
			_newFontName = newFontName;
		}

		#endregion

		#region Properties

		public override string Description {
			get { return "EditFontSetting"; }
		}

		#endregion

		#region Methods

		protected override object DoUndo() {
			// Fails in debug builds if DoRedo has not yet stored a snapshot.
			System.Diagnostics.Debug.Assert(_storedOldInput != null);
			ILanguageFontsConfiguration languageFontsConfiguration = this.Editor.GetLanguageFontsConfig(true); 
			
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);
			ISingleLanguageFont singleLangSetting = languageFontsConfiguration.GetLanguageSetting(this.Language); 
			
			System.Diagnostics.Debug.Assert(singleLangSetting != null);
			singleLangSetting.Fontname = _storedOldInput.Fontname;

			this.Editor.RefreshFontNode(singleLangSetting);

			return null;
		}

		protected override object DoRedo() {
			ILanguageFontsConfiguration languageFontsConfiguration = this.Editor.GetLanguageFontsConfig(true);
			
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);
			ISingleLanguageFont singleLangSetting = languageFontsConfiguration.GetLanguageSetting(this.Language);
			
			System.Diagnostics.Debug.Assert(singleLangSetting != null);
			_storedOldInput = (ISingleLanguageFont)((System.ICloneable)singleLangSetting).Clone();

			singleLangSetting.Fontname = _newFontName;

			if (_bFirstRedoDone) {
				this.Editor.RefreshFontNode(singleLangSetting);
			}
			_bFirstRedoDone = true;

			return null;
		}

		#endregion

	}
}
