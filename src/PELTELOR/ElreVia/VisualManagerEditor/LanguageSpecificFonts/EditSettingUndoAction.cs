/*
 * Undoable replacement of one language's font name and size factor together, taken from a setting
 * object the caller supplies. DoRedo clones the language's current setting before overwriting both
 * values, and DoUndo copies both back from that clone. Unlike the single-field actions, both
 * directions refresh the whole language entry through RefreshLanguageSettings, including the first
 * redo.
 */
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	public class EditSettingUndoAction : SingleFontSettingUndoAction {
		private ISingleLanguageFont _storedOldInput;
		/// <summary>
		/// Only Fontname and SizeFactor are read from this object; it is never added to the
		/// configuration itself.
		/// </summary>
		private ISingleLanguageFont _newSetting; 

		#region Constructors

		public EditSettingUndoAction(FontsEditorPage editor, string language, ISingleLanguageFont newSetting)
			: base(editor, language) {
			_newSetting = newSetting;				
		}

		#endregion

		#region Properties

		public override string Description {
			get { return "EditSetting"; }
		}

		#endregion

		#region Methods

		protected override object DoUndo() {
			System.Diagnostics.Debug.Assert(_storedOldInput != null);
			ILanguageFontsConfiguration languageFontsConfiguration = this.Editor.GetLanguageFontsConfig(true);
			
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);
			ISingleLanguageFont singleLangSetting = languageFontsConfiguration.GetLanguageSetting(this.Language);
			
			System.Diagnostics.Debug.Assert(singleLangSetting != null);
			singleLangSetting.Fontname = _storedOldInput.Fontname;
			singleLangSetting.SizeFactor = _storedOldInput.SizeFactor;

			this.Editor.RefreshLanguageSettings(singleLangSetting);

			return null;
		}

		protected override object DoRedo() {
			ILanguageFontsConfiguration languageFontsConfiguration = this.Editor.GetLanguageFontsConfig(true);
			
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);
			ISingleLanguageFont oldLangSetting = languageFontsConfiguration.GetLanguageSetting(this.Language);
			
			System.Diagnostics.Debug.Assert(oldLangSetting != null);
			// The clone is kept instead of the live object, because the next two lines overwrite
			// the live object's values.
			_storedOldInput = (ISingleLanguageFont)((ICloneable)oldLangSetting).Clone();

			oldLangSetting.Fontname = _newSetting.Fontname;
			oldLangSetting.SizeFactor = _newSetting.SizeFactor;

			this.Editor.RefreshLanguageSettings(oldLangSetting);
			return null;
		}

		#endregion

	}
}
