/*
 * Defines three context-menu commands for the fonts page of the visual manager editor, along with
 * the command category they report and a helper that finds the active fonts page. The commands
 * delete a language column, copy language settings and paste language settings. Each command is
 * visible only in a context menu while the helper finds a fonts page, and its ExecuteBatch
 * forwards to that page when one is found. The helper goes from the frame's active view to a
 * VisualManagerEditor, checks that its fonts page is selected, and returns the selected tab
 * control if it is a FontsEditorPage. Every command reports the Guid of
 * VisualManagerCommandCategory as its category.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualManagerEditor.FontSettings;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    #region DeleteLanguageCommand

    [TypeGuidAttribute("{DD791567-8AC4-4C9A-912E-A382320B8D7A}")]
    public class DeleteLanguageCommand : IStandardCommand
    {
        /// <summary>
        /// Batch name under which this command is invoked; ExecuteBatch accepts no further
        /// arguments after it.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "VisualManagerTextlistSettings", "deletelanguage" };
        /// <summary>
        /// Holds the same value as the TypeGuidAttribute on this class.
        /// </summary>
        internal static Guid GUID_DELETE_LANGUAGE = new Guid("{DD791567-8AC4-4C9A-912E-A382320B8D7A}");

        #region IStandardCommand Members

        /// <summary>
        /// Returns an empty array, which matches the zero-argument check in ExecuteBatch.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Shown only in context menus, and there only while a fonts page is the selected tab of
        /// the active visual manager editor.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu)
                return false;

            return FontsEditorCommandHelper.FontsEditorActive;
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.Fonts_DeleteLanguage; }
        }

        public string Name
        {
            get { return Strings.Fonts_DeleteLanguage; }
        }

        public bool Enabled
        {
            get 
            {
                // Enabled only when a primary project exists, the active view holds the keyboard
                // focus and the current fonts page allows deleting a language column; every other
                // path, including no fonts page being found, yields false.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    if (APEnvironment.Engine.Frame != null &&
                        APEnvironment.Engine.Frame.ActiveView != null &&
                        APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus)
                    {
                        FontsEditorPage page = FontsEditorCommandHelper.CurrentEditor;
                        if (page != null)
                        {
                            return page.CanDeleteLanguageColumn();
                        }
                    }
                    else
                    { return false; }
                }
                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Rejects null and any non-empty argument array before acting; if no fonts page is
            // selected, the call does nothing.
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            FontsEditorPage page = FontsEditorCommandHelper.CurrentEditor;
            if (page != null)
            {
                page.DeleteLanguage();
            }
        }

        public void AddedToUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.RemoveLanguageSmall.ico"); }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            // Groups this command with the copy and paste commands under
            // VisualManagerCommandCategory.
            get { return VisualManagerCommandCategory.Guid; }
        }

        #endregion

        #region IBatchCommand Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        #endregion
    }
    #endregion

    #region CopyLanguageSettingsCommand

    [TypeGuidAttribute("{5C2F7C99-F95E-4D18-84FD-F30CC8F4A356}")]
    public class CopyLanguageSettingsCommand : IStandardCommand
    {
        /// <summary>
        /// Batch name for copying, in the same group as the delete command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "VisualManagerTextlistSettings", "copylanguagesetting" };
        internal static Guid GUID_COPY_LANGUAGE = new Guid("{5C2F7C99-F95E-4D18-84FD-F30CC8F4A356}");

        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu)
                return false;

            return FontsEditorCommandHelper.FontsEditorActive;
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.Fonts_CopyLanguage; }
        }

        public string Name
        {
            get { return Strings.Fonts_CopyLanguage; }
        }

        public bool Enabled
        {
            get 
            {
                // Unlike the delete command, this check does not consult the fonts page: the
                // command is enabled whenever a primary project exists, the active view has focus
                // and that view reports the standard EditCopy command as executable.
                if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                    APEnvironment.Engine.Frame != null &&
                    APEnvironment.Engine.Frame.ActiveView != null &&
                    APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus &&
                    APEnvironment.Engine.Frame.ActiveView.CanExecuteStandardCommand(PELTELOR.ElreVia.Core.Commands.Guids.EditCopy))
                { return true; }

                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // Copies through the current fonts page; nothing happens if no fonts page is selected,
            // even though Enabled is judged on the active view.
            FontsEditorPage page = FontsEditorCommandHelper.CurrentEditor;
            if (page != null)
            {
                page.CopyToClipboard();
            }
        }

        public void AddedToUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.EditCopy.ico"); }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return VisualManagerCommandCategory.Guid; }
        }

        #endregion

        #region IBatchCommand Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        #endregion
    }
    #endregion

    #region PasteLanguageSettingsCommand

    [TypeGuidAttribute("{B1279D33-FC9A-41FE-872E-2ABD59A51799}")]
    public class PasteLanguageSettingsCommand : IStandardCommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "VisualManagerTextlistSettings", "pastelanguagesetting" };
        internal static Guid GUID_PASTE_LANGUAGE = new Guid("{B1279D33-FC9A-41FE-872E-2ABD59A51799}");

        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu)
                return false;

            return FontsEditorCommandHelper.FontsEditorActive;
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.Fonts_PasteLanguage; }
        }

        public string Name
        {
            get { return Strings.Fonts_PasteLanguage; }
        }

        public bool Enabled
        {
            get 
            {
                // Mirrors the copy command's check but asks the active view about the standard
                // EditPaste command instead.
                if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                    APEnvironment.Engine.Frame != null &&
                    APEnvironment.Engine.Frame.ActiveView != null &&
                    APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus &&
                    APEnvironment.Engine.Frame.ActiveView.CanExecuteStandardCommand(PELTELOR.ElreVia.Core.Commands.Guids.EditPaste))
                { return true; }

                return false;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            FontsEditorPage page = FontsEditorCommandHelper.CurrentEditor;
            if (page != null)
            {
                // Pasting is delegated entirely to the fonts page; this command does not read the
                // clipboard itself.
                page.PasteFromClipboard();
            }
        }

        public void AddedToUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.EditPaste.ico"); }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return VisualManagerCommandCategory.Guid; }
        }

        #endregion

        #region IBatchCommand Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        #endregion
    }
    #endregion

    #region VisualManagerCommandCategory
    /// <summary>
    /// Category reported by all three commands; its Guid is read back by reflection from this
    /// TypeGuidAttribute, so removing the attribute would make the index into the empty attribute
    /// array throw.
    /// </summary>
    [TypeGuidAttribute("{9238BA34-691E-47FA-AB85-9FC5919E74F1}")]
    public class VisualManagerCommandCategory : ICommandCategory
    {
    #region Implementation of ICommandCategory
    /// <summary>
    /// Command category Guid (same as the Guid for the class VisualManagerCommandCategory)
    /// </summary>
    public static Guid Guid { get { return ((TypeGuidAttribute)typeof(VisualManagerCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }
    public string Description { get { return Strings.Fonts_CommandCategoryDescription; } }
    public string Text { get { return Strings.Fonts_CommandCategoryName; } }
    #endregion
    }
    #endregion

    #region FontsEditorCommandHelper
    /// <summary>
    /// Holds only static members and is never instantiated here; the commands call it on each
    /// visibility, enable and execute check, so the lookup is redone every time and nothing is
    /// cached.
    /// </summary>
    abstract class FontsEditorCommandHelper
    {
        /// <summary>
        /// True exactly when CurrentEditor finds a fonts page.
        /// </summary>
        public static bool FontsEditorActive
        {
            get
            {
                if (CurrentEditor != null)
                {
                    return true;
                }

                return false;
            }
        }
        public static FontsEditorPage CurrentEditor
        {
            get
            {
                // Returns null unless the active view is a VisualManagerEditor whose fonts page is
                // selected and whose selected tab control is a FontsEditorPage.
                if (APEnvironment.Engine.Frame.ActiveView is VisualManagerEditor)
                {
                    VisualManagerEditor editor = (VisualManagerEditor)APEnvironment.Engine.Frame.ActiveView;
                    if (editor.IsFontsEditorPageSelected)
                    {
                        object selectedTabControl = editor.GetCurrentlySelectedTabControl;
                        if (selectedTabControl is FontsEditorPage)
                        {
                            return (FontsEditorPage)selectedTabControl;
                        }
                    }
                }
                return null;
            }
        }
}
    #endregion
}
