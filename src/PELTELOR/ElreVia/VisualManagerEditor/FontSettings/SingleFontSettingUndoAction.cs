/*
 * Base for undo actions that change the font setting of one language, keeping that language's name
 * so subclasses can look up the setting on each undo and redo.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public abstract class SingleFontSettingUndoAction : AbstractUndoAction
    {
        #region Fields (1)

        private string _language;

        #endregion Fields

        #region Properties (1)

        protected string Language
        {
            get
            {
                return _language;
            }
        }

        #endregion Properties

        #region Constructors (1)

        protected SingleFontSettingUndoAction(FontsEditorPage editor, string language)
            : base(editor)
        {
            // A null language is rejected here, so the Language property is never null in any
            // subclass.
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            _language = language;
        }

        #endregion Constructors
    }
}
