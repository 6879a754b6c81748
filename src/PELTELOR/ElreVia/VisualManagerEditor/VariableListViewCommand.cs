/*
 * Opens the variable list window, or refreshes it when one is already shown, for a visual manager
 * and optionally for one visualization. IsVisible clears the three cached GUIDs and then fills
 * them from the navigator selection or from the compound visual editor in front. ExecuteBatch
 * reads the GUIDs left by the last IsVisible call and falls back to the active application's
 * visual manager when no manager was found. Enabled turns the command off when the application
 * uses the integrated visualization.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.OptionStorage;
    using PELTELOR.ElreVia.VisualEditor;
    using PELTELOR.ElreVia.VisualObject;

    [TypeGuid("{FB3A809B-309B-471B-885B-ED83BD7C525C}")]
    public class VariableListViewCommand : IStandardCommand
    {
        /// <summary>
        /// Cached application GUID, filled by IsVisible or, when still empty, by Enabled from the
        /// project's active application.
        /// </summary>
        private Guid _apGuid = Guid.Empty;
        /// <summary>
        /// Visualization to show in the window; it stays empty when a visual manager itself is
        /// selected.
        /// </summary>
        private Guid _objGuid = Guid.Empty;
        /// <summary>
        /// Visual manager to show in the window; ExecuteBatch looks it up from the active
        /// application when this is empty.
        /// </summary>
        private Guid _vmGuid = Guid.Empty;
        #region Properties

        public Guid Category
        {
            get { return new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}"); }
        }

        public string Name
        {
            get
            {
                return Strings.VariableListViewCommand_cmd_name;
            }
        }

        public string Description
        {
            get
            {
                return Strings.VariableListViewCommand_cmd_description;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Strings.VariableListViewCommand_cmd_tooltip;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                // When IsVisible found no application, the active application of the primary
                // project is used and cached here.
                if (this._apGuid == Guid.Empty)
                {
                    this._apGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                }
                // Disabled exactly when VariableListViewUtilities reports that the application
                // uses the integrated visualization.
                return !VariableListViewUtilities.UseIntegratedVisualization(APEnvironment.Engine.Projects.PrimaryProject.Handle, this._apGuid);
            }
        }

        public string[] BatchCommand
        {
            get { return new string[] {"VisualManagerEditor", "VariableList"}; }
        }
        #endregion

        public void AddedToUI()
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (this._vmGuid == Guid.Empty)
            {
                this._vmGuid = Utilities.FindVisualManager(projHandle, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
            }
            // Only one window is kept at a time: a new one is created and shown on the frame form,
            // otherwise the existing instance is updated with the current GUIDs.
            if (VariableListView.OneInstanceVisible == false)
            {
                VariableListView vlw = new VariableListView(projHandle, this._vmGuid, this._objGuid);
                vlw.Show(APEnvironment.FrameForm);
            }
            else
            {
                VariableListView.GetInstance.Update(projHandle, this._vmGuid, this._objGuid, false);
            }
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
        public bool IsVisible(bool bContextMenu)
        {
            // All cached GUIDs are cleared first, so a previous selection cannot carry over into
            // Enabled or ExecuteBatch.
            this._apGuid = Guid.Empty;
            this._objGuid = Guid.Empty;
            this._vmGuid = Guid.Empty;
            if (bContextMenu && APEnvironment.Engine.Frame != null && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
                // In the navigator exactly one node must be selected. A visual manager is taken as
                // it is, a visual object is taken together with the manager of its application,
                // and a node of any other type keeps the command hidden.
                if (APEnvironment.Engine.Frame.ActiveView is INavigatorControl && proj.SelectedSVNodes.Length == 1)
                {
                    this._apGuid = Utilities.GetApplicationGuid(proj.Handle, proj.SelectedSVNodes[0].ObjectGuid);
                    if (typeof(IVisualManagerObject).IsAssignableFrom(proj.SelectedSVNodes[0].ObjectType))
                    {
                        this._vmGuid = proj.SelectedSVNodes[0].ObjectGuid;
                        return true;
                    }
                    else if (typeof(IVisualObject).IsAssignableFrom(proj.SelectedSVNodes[0].ObjectType))
                    {
                        this._objGuid = proj.SelectedSVNodes[0].ObjectGuid;
                        this._vmGuid = Utilities.FindVisualManager(proj.Handle, this._apGuid);
                        return true;
                    }
                }
                else
                {
                    ICompoundVisualEditor cvEditor = APEnvironment.Engine.Frame.ActiveView as ICompoundVisualEditor;
                    if (cvEditor != null)
                    {
                        this._objGuid = cvEditor.Editor.ObjectGuid;
                        this._apGuid = Utilities.GetApplicationGuid(cvEditor.Editor.ProjectHandle, this._objGuid);
                        this._vmGuid = Utilities.FindVisualManager(cvEditor.Editor.ProjectHandle, this._apGuid);
                        return true;
                    }
                }
            }
            else if (!bContextMenu)
            {
                // Outside context menus, the editor in front decides rather than the active view,
                // and the command is shown only for a compound visual editor.
                if (APEnvironment.Engine.Frame?.EditorViewInFront != null)
                {
                    ICompoundVisualEditor cvEditor = APEnvironment.Engine.Frame.EditorViewInFront as ICompoundVisualEditor;
                    if (cvEditor != null)
                    {
                        this._objGuid = cvEditor.Editor.ObjectGuid;
                        this._apGuid = Utilities.GetApplicationGuid(cvEditor.Editor.ProjectHandle, this._objGuid);
                        this._vmGuid = Utilities.FindVisualManager(cvEditor.Editor.ProjectHandle, this._apGuid);
                        return true;
                    }
                }
            }
            return false;
        }

        public void RemovedFromUI()
        {
        }
    }
}
