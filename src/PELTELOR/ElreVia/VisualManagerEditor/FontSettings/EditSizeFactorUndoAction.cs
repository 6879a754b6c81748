/*
 * Changes the size factor of one language's font setting and restores it on undo. Redo stores a
 * clone of the whole setting before writing the new factor. Undo reads only the size factor back
 * from that clone, so it depends on a prior redo. The size node in the editor is refreshed on undo
 * and on every redo after the first.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    public class EditSizeFactorUndoAction : SingleFontSettingUndoAction
    {
        #region Fields (3)

        /// <summary>
        /// Filled by redo with a clone taken before the change; undo asserts that it is set.
        /// </summary>
        private ISingleLanguageFont _storedOldInput;
        /// <summary>
        /// False until the first redo, which changes the value without refreshing the size node.
        /// </summary>
        private bool _bFirstRedoDone = false;
        private float _newSizeFactor;

        #endregion Fields
        #region Properties (1)
        public override string Description
        {
            get { return "EditSizeFactor"; }
        }
        #endregion
        #region Constructors (1)

        public EditSizeFactorUndoAction(FontsEditorPage editor, string language, float newSizeFactor)
            : base(editor, language)
        {
            this._newSizeFactor = newSizeFactor;
        }

        #endregion Constructors

        #region Methods (4)

        // Protected Methods (4) 

        protected override object DoUndo()
        {
            System.Diagnostics.Debug.Assert(this._storedOldInput != null);
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            ISingleLanguageFont language = config.GetLanguageSetting(Language);
            System.Diagnostics.Debug.Assert(language != null);
            language.SizeFactor = this._storedOldInput.SizeFactor;

            Editor.RefreshSizeNode(language);
            return null;
        }

        protected override object DoRedo()
        {
            ILanguageFontsConfiguration config = Editor.GetLanguageFontsConfig(true);
            System.Diagnostics.Debug.Assert(config != null);
            ISingleLanguageFont language = config.GetLanguageSetting(Language);
            System.Diagnostics.Debug.Assert(language != null);
            // Cloning before the write keeps the old factor unaffected by the change below.
            this._storedOldInput = (ISingleLanguageFont)language.Clone();
            language.SizeFactor = this._newSizeFactor;

            // only refresh if not the first redo was executed
            if (this._bFirstRedoDone)
            {
                Editor.RefreshSizeNode(language);
            }
            this._bFirstRedoDone = true;
            return null;
        }

        #endregion Methods
    }
}
