/*
 * Registers three standard commands that act on the fonts editor page of the active visual manager
 * editor: deleting a language, copying language settings and pasting them. It also declares the
 * command category they share. Each command is visible only in context menus while a fonts editor
 * page is the selected tab. It is enabled only when a primary project exists, the active view has
 * focus, and that view can run the matching standard delete, copy or paste command. Batch
 * execution accepts no arguments, forwards to the current page, and does nothing when no such page
 * is active.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
    /// <summary>
    /// Command Extension for deleting a language from the textlist and refreshing all validity information for all fonts in the FontsEditor.
    /// </summary>
    [TypeGuid("{DD791567-8AC4-4C9A-912E-A382320B8D7A}")]
    public class DeleteLanguageCommand : IStandardCommand
    {
        /// <summary>
        /// Produces no arguments, which matches ExecuteBatch, since it rejects any.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Hidden outside context menus; inside them, shown only while FontsEditorCommandHelper
        /// finds a selected fonts editor page in the active view.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu)
                return false;
            else
                return FontsEditorCommandHelper.FontsEditorActive;
        }

        /// <summary>
        /// The large icon reuses the small one.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Description
        {
            get { return Strings.Fonts_DeleteLanguage; }
        }

        public string Name
        {
            get { return Strings.Fonts_DeleteLanguage; }
        }

        /// <summary>
        /// The checks run in order, so ActiveView is dereferenced only after it is known to be
        /// non-null. The last check ties enabling to the view's own support for the standard delete
        /// command.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject != null &&
                    APEnvironment.Engine.Frame != null &&
                    APEnvironment.Engine.Frame.ActiveView != null &&
                    APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus &&
                    APEnvironment.Engine.Frame.ActiveView.CanExecuteStandardCommand(Guids.EditDelete);
            }
        }

        /// <summary>
        /// The batch path is the category name followed by the command name.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = { "VisualManagerTextlistSettings", "deletelanguage" };

        /// <summary>
        /// A null array throws ArgumentNullException, and any argument throws
        /// BatchTooManyArgumentsException. With no fonts editor page active, the call does nothing.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            FontsEditorPage editor = FontsEditorCommandHelper.CurrentEditor;
            if (editor != null)
                editor.DeleteLanguage();
        }

        public void AddedToUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // Loaded through the resource manager for this type on every access.
                return (Icon) APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.RemoveLanguageSmall.ico");
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            // All three commands report the category declared at the end of this namespace.
            get { return VisualManagerCommandCategory.Guid;}
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
    }

    /// <summary>
    /// Command Extension for copy the current language settings to the global clipboard.
    /// </summary>
    [TypeGuid("{5C2F7C99-F95E-4D18-84FD-F30CC8F4A356}")]
    public class CopyLanguageSettingsCommand : IStandardCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu)
                return false;
            else
                return FontsEditorCommandHelper.FontsEditorActive;
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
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
                // Same guard as the delete command, but checked against the standard copy command.
                return APEnvironment.Engine.Projects.PrimaryProject != null &&
                    APEnvironment.Engine.Frame != null &&
                    APEnvironment.Engine.Frame.ActiveView != null &&
                    APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus &&
                    APEnvironment.Engine.Frame.ActiveView.CanExecuteStandardCommand(Guids.EditCopy);
            }
        }

        private static readonly string[] BATCH_COMMAND = { "VisualManagerTextlistSettings", "copylanguagesetting" };

        /// <summary>
        /// Same argument rules as the delete command; forwards to CopyToClipboard of the current
        /// page.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            FontsEditorPage editor = FontsEditorCommandHelper.CurrentEditor;
            if (editor != null)
                editor.CopyToClipboard();
        }

        public void AddedToUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return (Icon)APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.EditCopy.ico");
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return VisualManagerCommandCategory.Guid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
    }

    /// <summary>
    /// Command Extension for pasting current language settings from the global clipboard and refreshing all validity information for all fonts in the FontsEditor.
    /// </summary>
    [TypeGuid("{B1279D33-FC9A-41FE-872E-2ABD59A51799}")]
    public class PasteLanguageSettingsCommand : IStandardCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu)
                return false;
            else
                return FontsEditorCommandHelper.FontsEditorActive;
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return this.SmallIcon; }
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
                // Same guard again, this time checked against the standard paste command.
                return APEnvironment.Engine.Projects.PrimaryProject != null &&
                    APEnvironment.Engine.Frame != null &&
                    APEnvironment.Engine.Frame.ActiveView != null &&
                    APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus &&
                    APEnvironment.Engine.Frame.ActiveView.CanExecuteStandardCommand(Guids.EditPaste);
            }
        }

        private static readonly string[] BATCH_COMMAND = { "VisualManagerTextlistSettings", "pastelanguagesetting" };

        /// <summary>
        /// Same argument rules; forwards to PasteFromClipboard of the current page.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

            FontsEditorPage editor = FontsEditorCommandHelper.CurrentEditor;
            if (editor != null)
                editor.PasteFromClipboard();
        }

        public void AddedToUI()
        {
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return (Icon)APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.EditPaste.ico");
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return VisualManagerCommandCategory.Guid; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
    }

    /// <summary>
    /// Command category
    /// </summary>
    [TypeGuid("{9238BA34-691E-47FA-AB85-9FC5919E74F1}")]
    public class VisualManagerCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Guid of the command category.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                // Read by reflection from this class's own TypeGuid attribute on every access; the
                // attribute declared on the class guarantees that index 0 exists.
                object[] attributes = typeof(VisualManagerCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                TypeGuidAttribute att = (TypeGuidAttribute)attributes[0];
                return att.Guid;
            }
        }

        #region ICommandCategory Member

        /// <summary>Gets the description of the category.</summary>
        public string Description
        {
            get { return Strings.Fonts_CommandCategoryDescription; }
        }

        /// <summary>Gets the name of the category.</summary>
        public string Text
        {
            get { return Strings.Fonts_CommandCategoryName; }
        }

        #endregion
    }
}
