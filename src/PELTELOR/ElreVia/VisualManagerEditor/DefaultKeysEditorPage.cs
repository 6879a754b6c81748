using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>
    /// Editor page for editing all hotkeys for a visualization
    /// </summary>
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager_hotkeys_configuration.html")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_manager_default_hotkeys.htm")]
    public class DefaultKeysEditorPage : UserControl, IVisualManagerEditorPage2, IVisualManagerEditorPage
    {
        #region fields
        /// <summary>
        /// Shared by every page instance. The provider class below has no fields, so one static
        /// instance can serve all pages.
        /// </summary>
        private static readonly IHotkeysConfigurationProvider VISUALMANAGER_HOTKEYSPROVIDER = new VisualManagerObjectHotkeyConfigurationProvider();
        private IHotkeysConfigurationEditor _hotkeysEditor;
        private IEditor _parentEditor;
        private IContainer components;
        #endregion

        /// <summary>
        /// Creates an instance of the editor page with the specified parent editor.
        /// </summary>
        /// <param name="parentEditor">Editor which this page belongs to.</param>
        public DefaultKeysEditorPage(IEditor parentEditor)
        {
            // This check runs before any hotkeys editor is created, so a null argument creates no
            // editor control.
            if (parentEditor == null)
            {
                throw new ArgumentNullException("parentEditor");
            }
            _parentEditor = parentEditor;

            // The editor gets the edited object and its providers only in Reload, not here.
            _hotkeysEditor = APEnvironment.CreateHotkeysConfigurationEditor();

            Control ctrl = _hotkeysEditor.Control;
            // The hosted control is DPI-adapted before it is docked and added to this page.
            APEnvironment.DpiAdapter.AdaptControl(ctrl);
            ctrl.Dock = DockStyle.Fill;
            // As a child control, the hosted editor is disposed along with this page by Windows
            // Forms.
            this.Controls.Add(ctrl);
        }

        #region ITabEditorPage Members

        /// <summary>
        /// Gets the name of this tab in the document view.
        /// </summary>
        public string PageName
        {
            get { return Strings.DefaultKeysPageName; }
        }

        /// <summary>
        /// Gets the icon for this tab in the document view.
        /// </summary>
        public Icon Icon
        {
            get { return Icons.KeyboardUsageSmall; }
        }

        /// <summary>
        /// Gets the Windows Forms control for this tab in the document view.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        #endregion
        #region IVisualManagerEditorPage Members
        /// <summary>
        /// Initializes the hotkeys editor with the hotkeys of the edited object.
        /// </summary>
        public void Reload()
        {
            // If the edited object is not an IVisualManagerObject2, or its target properties offer
            // no available hotkeys, the environment's default provider is used instead.
            IVisualManagerObject2 visMgrObject = _parentEditor.GetObjectToRead().Object as IVisualManagerObject2;
            IAvailableHotkeysProvider availHotkeysProvider = visMgrObject != null ? visMgrObject.TargetProperties.AvailableHotkeys : null;
            if (availHotkeysProvider == null)
            {
                availHotkeysProvider = APEnvironment.CreateAvailableHotkeysProvider();
            }

            // This runs on every Reload, always with the shared static configuration provider.
            _hotkeysEditor.Initialize(_parentEditor, VISUALMANAGER_HOTKEYSPROVIDER, availHotkeysProvider);
        }

        /// <summary>
        /// Checks if a particular command is currently available for execution.
        /// </summary>
        /// <param name="commandGuid">Unique ID of the command to check.</param>
        /// <returns>True: the command is currently available.
        /// False: the command is not available.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Command and selection calls below are passed on unchanged to the hosted hotkeys
            // editor.
            return _hotkeysEditor.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Executes a particular command.
        /// </summary>
        /// <param name="commandGuid">Unique ID of the command to execute.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _hotkeysEditor.ExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Selects text in the editor control.
        /// </summary>
        /// <param name="nPosition">Position where string selection is to start.</param>
        /// <param name="nLength">Length of string to be selected.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Exception thrown if <paramref name="nPosition"/> is negative or 
        /// if <paramref name="nPosition"/> + <paramref name="nLength"/>  
        /// is greater than the length of all the text in the editor.
        /// Please use IEditor.GetObjectToRead().Object.Properties.TextProperties.Length to get length of text.
        /// </exception>
        public void Select(long nPosition, int nLength)
        {
            _hotkeysEditor.Select(nPosition, nLength);
        }

        /// <summary>
        /// Gets information about the current text selection in the editor control.
        /// </summary>
        /// <param name="lPosition">Start position of current text selection</param>
        /// <param name="nLength">Length of current text selection</param>
        public void GetSelection(out long lPosition, out int nLength)
        {
            _hotkeysEditor.GetSelection(out lPosition, out nLength);
        }

        /// <summary>
        /// This is the same instance that the constructor creates and Reload initializes. There is
        /// no setter, so callers cannot replace it.
        /// </summary>
        internal IHotkeysConfigurationEditor HotkeysEditor
        {
            get { return _hotkeysEditor; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Name = "DefaultKeysEditorPage";
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Maps a visual manager object to its hotkeys configuration for the hotkeys editor. It holds
    /// no state.
    /// </summary>
    internal class VisualManagerObjectHotkeyConfigurationProvider : IHotkeysConfigurationProvider
    {
        #region IHotkeysConfigurationProvider Members

        public IHotkeysConfiguration GetHotkeysConfiguration(IObject obj)
        {
            IVisualManagerObject2 visMgrObj = obj as IVisualManagerObject2;
            // A null object also fails this test, so null and any other type both end in
            // ArgumentException.
            if (obj is IVisualManagerObject2 == false)
            {
                throw new ArgumentException("Wrong object type in VisualManagerObjectHotkeyConfigurationProvider");

            }

            return visMgrObj.Hotkeys;
        }

        /// <summary>
        /// Null means no element provider is supplied for visual manager hotkeys.
        /// </summary>
        public IVisualElementForHotkeysProvider ElementProvider
        {
            get { return null; }
        }
        #endregion
    }
}
