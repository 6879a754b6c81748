using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>
    /// Helper class for the implementation of CommandExtensions which work on the FontsEditor.
    /// </summary>
    abstract class FontsEditorCommandHelper
    {
        /// <summary>
        /// Returns a boolean, which monitors if a FontsEditorPage is opened currently or not.
        /// </summary>
        /// <returns>boolean, indicating a FontsEditorPage is opened currently.</returns>
        public static bool FontsEditorActive
        {
            get
            {
                return (CurrentEditor != null);
            }
        }

        /// <summary>
        /// Returns null unless the active view is a VisualManagerEditor whose selected tab is a
        /// fonts editor page; this null is what disables and hides the commands.
        /// </summary>
        public static FontsEditorPage CurrentEditor
        {
            get
            {
                // The frame is not null-checked here; the callers' Enabled checks test it first,
                // but IsVisible does not.
                if (APEnvironment.Engine.Frame.ActiveView is VisualManagerEditor)
                {
                    VisualManagerEditor editor = (VisualManagerEditor)APEnvironment.Engine.Frame.ActiveView;
                    if (editor.IsFontsEditorPageSelected)
                    {
                        object tab = editor.GetCurrentlySelectedTabControl;
                        if (tab is FontsEditorPage)
                        {
                            return (FontsEditorPage)tab;
                        }
                    }
                }
                return null;
            }
        }
    }
}
