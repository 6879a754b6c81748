using PELTELOR.ElreVia.VisualObject;
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Changes the name of a set font
    /// </summary>
    public class EditFontNameUndoAction : SingleFontSettingUndoAction
    {
        /// <summary>
        /// Snapshot of the whole language setting taken on each redo; undo reads only its font
        /// name, and it is null until the first redo has run.
        /// </summary>
        ISingleLanguageFont _storedOldInput;
        /// <summary>
        /// Set after the first redo, so that only that first run skips refreshing the font node.
        /// </summary>
        bool _bFirstRedoDone = false;
        string _newFontName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editor">The <see cref="FontsEditorPage"/> that was editing that language font</param>
        /// <param name="language">The language to be changed</param>
        /// <param name="newFontName">The new font name</param>
        public EditFontNameUndoAction(FontsEditorPage editor, string language, string newFontName)
            :
            base(editor, language)
        {
            _newFontName = newFontName;
        }

        #region Base class overrides

        public override string Description
        {
            get { return "EditFontSetting"; }
        }

        /// <summary>
        /// Resets the font name of the language setting that is temporarily stored to the old value
        /// </summary>
        protected override object DoUndo()
        {
            // Undo is only valid after a redo has stored the old setting.
            Debug.Assert(_storedOldInput != null);

            // Each step looks the setting up again by language rather than holding the object
            // across undo and redo.
            ILanguageFontsConfiguration languagefonsconfig = Editor.GetLanguageFontsConfig(true);
            Debug.Assert(languagefonsconfig != null);
            ISingleLanguageFont lang = languagefonsconfig.GetLanguageSetting(Language);
            Debug.Assert(lang != null);

            // Reset the font name
            lang.Fontname = _storedOldInput.Fontname;
            Editor.RefreshFontNode(lang);

            return null;
        }

        /// <summary>
        /// Stores the current font name of the language, and changes it to the new value
        /// </summary>
        protected override object DoRedo()
        {
            // Storing the old value here instead of in the constructor means every redo captures
            // whatever name was in place just before it.
            ILanguageFontsConfiguration languagefonsconfig = Editor.GetLanguageFontsConfig(true);
            Debug.Assert(languagefonsconfig != null);
            ISingleLanguageFont lang = languagefonsconfig.GetLanguageSetting(Language);
            Debug.Assert(lang != null);

            // Store the old font name:
            _storedOldInput = (ISingleLanguageFont)((ICloneable)lang).Clone();

            // Replace the current font data with the new font data
            lang.Fontname = _newFontName;
            if (_bFirstRedoDone)
            {
                // don't refresh the node the first time, to avoid directory tree scaning twice    
                // at startup, because on undo executing with the action as global parameter, the
                // directory tree is refreshed first, and afterwards the undo manager calls Redo(()
                // For special first font "Standard visualization DE" the tree is recreated new, so
                // it takes a while.        
                // But font setting item must not have document context as property, otherwise at closing
                // loaded but untouched settings come up with changed dependency
                Editor.RefreshFontNode(lang);
            }
            // Set after the check, so the refresh is skipped only on the first call.
            _bFirstRedoDone = true;
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Carries the language and the font name involved in a font change.
    /// </summary>
    public delegate void FontSettingEventHandler(string language, string FontName);
}
