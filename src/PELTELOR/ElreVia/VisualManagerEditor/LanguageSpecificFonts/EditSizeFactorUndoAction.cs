/*
 * Undoable change of one language's size factor, built like the font name action. DoRedo clones
 * the current setting as the undo snapshot, then writes the new float factor. DoUndo restores only
 * SizeFactor from the snapshot and refreshes the size node, leaving the font name as it currently
 * is.
 */
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
	public class EditSizeFactorUndoAction : SingleFontSettingUndoAction {
		private ISingleLanguageFont _storedOldInput;
		/// <summary>
		/// Set by the first DoRedo; only the redos after that refresh the size node.
		/// </summary>
		private bool _bFirstRedoDone;

		#region Fields

		private float _newSizeFactor;

		#endregion

		#region Constructors

		public EditSizeFactorUndoAction(FontsEditorPage editor, string language, float newSizeFactor)
			: base(editor, language) {
			_newSizeFactor = newSizeFactor;
		}

		#endregion

		#region Properties

		public override string Description {
			get { return "EditSizeFactor"; }
		}

		#endregion

		#region Methods

		protected override object DoUndo() {
			// Undo needs the snapshot stored by a previous DoRedo.
			System.Diagnostics.Debug.Assert(_storedOldInput != null);
			ILanguageFontsConfiguration languageFontsConfiguration = this.Editor.GetLanguageFontsConfig(true);
			
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);
			ISingleLanguageFont singleLangSetting = languageFontsConfiguration.GetLanguageSetting(this.Language);
			
			System.Diagnostics.Debug.Assert(singleLangSetting != null);
			singleLangSetting.SizeFactor = _storedOldInput.SizeFactor;

			this.Editor.RefreshSizeNode(singleLangSetting);

			return null;
		}

		protected override object DoRedo() {
			ILanguageFontsConfiguration languageFontsConfiguration = this.Editor.GetLanguageFontsConfig(true);
			
			System.Diagnostics.Debug.Assert(languageFontsConfiguration != null);
			ISingleLanguageFont singleLangSetting = languageFontsConfiguration.GetLanguageSetting(this.Language);
			
			System.Diagnostics.Debug.Assert(singleLangSetting != null);
			// Taken again on every redo, so undo returns to the value present just before the
			// latest redo.
			_storedOldInput = (ISingleLanguageFont)((ICloneable)singleLangSetting).Clone();

			singleLangSetting.SizeFactor = _newSizeFactor;

			if (_bFirstRedoDone) {
				this.Editor.RefreshSizeNode(singleLangSetting);
			}
			_bFirstRedoDone = true;

			return null;
		}

		#endregion

	}
}
