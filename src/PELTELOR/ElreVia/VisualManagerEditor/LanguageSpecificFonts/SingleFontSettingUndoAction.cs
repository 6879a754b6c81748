/*
 * Base for actions that edit one language's font setting: it adds the language name, rejecting
 * null, which subclasses pass to GetLanguageSetting.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts {
	public abstract class SingleFontSettingUndoAction : AbstractUndoAction {
		private string _language;
		protected SingleFontSettingUndoAction(FontsEditorPage editor, string language)
			: base(editor) {
			if (language == null) {
				throw new System.ArgumentNullException("language");
			}
			_language = language;
		}


		protected string Language {
			get { return _language; }
		}
	}
}
