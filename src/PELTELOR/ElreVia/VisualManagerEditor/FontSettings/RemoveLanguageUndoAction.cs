using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// An undoable action that removes a language from the font configuration
    /// </summary>
    public class RemoveLanguageUndoAction : AbstractUndoAction
    {
        #region Fields (2)

        /// <summary>
        /// Set by redo. If the language did not exist this can be null, and undo then passes null
        /// to AddLanguage.
        /// </summary>
        private ISingleLanguageFont _DeletedSetting;
        private string _LanguageToDelete;

        #endregion Fields

        #region Properties (1)
        public override string Description
        {
            get { return "RemoveLanguage"; }
        }
        #endregion
        #region Constructors (1)

        public RemoveLanguageUndoAction(FontsEditorPage editor, string language)
            : base(editor)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            _LanguageToDelete = language;
        }

        #endregion Constructors

        #region Methods (4)

        // Protected Methods (4) 

        /// <summary>
        /// Adds the language setting stored in _DeletedSetting back to the
        /// current configuration
        /// </summary>
        protected override object DoUndo()
        {
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            // The language is added back through AddLanguage, so where it ends up in the list is
            // decided by the configuration.
            config.AddLanguage(_DeletedSetting);

            // A full reload, because removing or adding a language changes the structure of the
            // table and not just one cell.
            Editor.ReloadEditor(true, false);
            return null;
        }

        /// <summary>
        /// First tries to get the deleted languages setting (if any) for
        /// storing it to _DeletedSetting, then deletes the language with that
        /// the name that has been given to the constructor
        /// </summary>
        protected override object DoRedo()
        {
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            // The setting is read before the delete, so it can still be found by name.
            _DeletedSetting = config.GetLanguageSetting(_LanguageToDelete);
            config.DeleteLanguage(_LanguageToDelete);

            Editor.ReloadEditor(true, false);
            return null;
        }

        #endregion Methods
    }
}
