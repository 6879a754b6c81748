/*
 * Builds the list of visualizations reachable from the start visualizations of a visual manager's
 * clients, then hands that list to the manager's instantiation page so the page can deactivate the
 * rest. CreateBatchArguments reads the manager GUID from the editor in front, and ExecuteBatch
 * takes it back as its single argument. ExecuteBatch walks the available clients and collects the
 * referenced visualizations for each start visualization. It then sorts the list, drops adjacent
 * repeats, brings the manager's Visualizations page to front and calls
 * DeactivateUnusedVisualizations on it. IsVisible and CurrentEditor tie the command to a context
 * menu shown while an instantiation page is in front.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualAlgorithm;
    using PELTELOR.ElreVia.VisualEditor;
    using PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor;
    using PELTELOR.ElreVia.VisualObject;

    #endregion

    /// <summary>
    /// Command to deactivate all visualizations not used in the visu application.
    /// </summary>
    [TypeGuid("{AE0DD382-4634-442D-96BB-5AF683FBABE3}")]
    public class DeactivateUnusedVisualizationsCommand : IStandardCommand
    {
        #region Fields

        /// <summary>
        /// Batch path under which the command is registered. BatchCommand returns this same array
        /// instance on every call, and it is also passed into the argument-count exceptions.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new String[]
                                                             {
                                                                "VisualManagerEditor", "Visualizations", "DeactivateUnusedVisualizations"
                                                             };

        #endregion

        #region IStandardCommand Members

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

		public Guid Category
		{
			get { return new Guid( "{9238BA34-691E-47FA-AB85-9FC5919E74F1}" ); }
		}

		public string Description
        {
            get
            {
                return Strings.DeactivateUnusedVisualizationsCommand_Description;
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Name
        {
            get
            {
                return Strings.DeactivateUnusedVisualizationsCommand_Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Strings.DeactivateUnusedVisualizationsCommand_Description;
            }
        }

        public void AddedToUI()
        { }

        /// <summary>
        /// Returns the GUID of the manager in front as the one argument ExecuteBatch needs. When no
        /// instantiation page is in front this is the empty GUID, which ExecuteBatch accepts but
        /// does no work for.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            Guid visuManagerGuid = VisuManagerGuid();
            return new String[] { visuManagerGuid.ToString() };
        }

        /// <summary>
        /// Executes the command <see cref="BatchCommand"/>.
        /// </summary>
        /// <param name="arguments">The additional arguments for executing the command.</param>
        /// <exception cref="BatchTooFewArgumentsException">if at least one argument should be given but <paramref name="arguments"/> is empty</exception>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length < 1)
            {
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 1);
            }

            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 1);
            }

            // new Guid throws FormatException if the argument is not a GUID string. An empty GUID,
            // as CreateBatchArguments yields when no manager editor is in front, skips all of the
            // work below.
            Guid visuManagerGuid = new Guid(arguments[0]);
            if( visuManagerGuid !=  Guid.Empty)
            {
                List<IVisualObjectId> refVisualizations = new List<IVisualObjectId>();
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // The application that owns the manager bounds every reference search below.
                Guid appGuid = Utilities.GetApplicationGuid(projectHandle, visuManagerGuid);
                // Only the IVisualizationReferenceSearcher2 overload receives this flag, so that
                // search does not skip deactivated clients.
                const bool bIgnoreDeactivatedClients = false;
                // get the currently active state of the instantiation
                string startVisu = null;
                IVisualizationClientInstantiation visuClientInstantiation = APEnvironment.CreateVisualizationInstantiation();
                visuClientInstantiation.Initialize(projectHandle, visuManagerGuid);

                IVisualizationInstantiationAvailableObjects availableObjects = visuClientInstantiation.GetCurrentlyAvailableObjects();
                IVisualizationCollector visuCollector = APEnvironment.CreateVisualizationCollector();
                foreach (IVisualizationClientsReference clientRef in availableObjects.CurrentlyAvailableClients)
                {
                    foreach (Guid visuClientGuid in clientRef.ClientObjectGuids)
                    {
                        // Reset for each client so that a start visualization from the previous
                        // client never reaches this client's search.
                        startVisu = null;
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, visuClientGuid);
                        // Each of the three client kinds exposes StartVisu through its own
                        // ViewSettings, and clients without a start visualization are skipped.
                        // Objects of any other type leave startVisu null and fall through without
                        // a search.
                        if (mo.Object is ITargetVisualizationObject)
                        {
                            ITargetVisualizationObject cv = mo.Object as ITargetVisualizationObject;
                            if (cv == null)
                            {
                                continue;
                            }
                            startVisu = cv.ViewSettings.StartVisu;
                            if (String.IsNullOrEmpty(startVisu))
                            {
                                continue;
                            }
                        }
                        else if (mo.Object is IWebVisualizationObject)
                        {
                            IWebVisualizationObject cv = mo.Object as IWebVisualizationObject;
                            if (cv == null)
                            {
                                continue;
                            }
                            startVisu = cv.ViewSettings.StartVisu;
                            if (String.IsNullOrEmpty(startVisu))
                            {
                                continue;
                            }
                        }
                        // handle remote targets
                        else if (mo.Object is IRemoteTargetVisualizationObject)
                        {
                            IRemoteTargetVisualizationObject cv = mo.Object as IRemoteTargetVisualizationObject;
                            if (cv != null)
                            {
                                startVisu = cv.ViewSettings.StartVisu;
                                if (String.IsNullOrEmpty(startVisu))
                                {
                                    continue;
                                }
                            }
                        }
                        if (startVisu != null)
                        {
                            int type;
                            Guid subType;
                            // FindVisualization resolves the start visualization name into the
                            // type and subtype that the reference searchers expect. When it
                            // reports no match, this client adds nothing.
                            bool isVisu = APEnvironment.CreateVisualizationAlgorithmHelper().FindVisualization(startVisu, projectHandle, out type, out subType);
                            if (isVisu && visuCollector is IVisualizationReferenceSearcher)
                            {
                                IVisualObjectId[] refVisus = null;

                                // The newer searcher interface is preferred because it accepts the
                                // deactivated-client flag; the older interface is used otherwise.
                                if (visuCollector is IVisualizationReferenceSearcher2)
                                {
                                    refVisus = (visuCollector as IVisualizationReferenceSearcher2).GetReferencedVisualizations(projectHandle,
                                                                                                                               appGuid, type, subType,
                                                                                                                               bIgnoreDeactivatedClients);
                                }
                                else
                                {
                                    refVisus = (visuCollector as IVisualizationReferenceSearcher).GetReferencedVisualizations(projectHandle, appGuid,
                                                                                                                              type, subType);

                                }

                                // Results from all clients are appended, so one visualization can
                                // appear several times when clients share references.
                                refVisualizations.AddRange(refVisus);
                            }
                        }
                    }
                }

                // Sorting groups the entries by project handle and then by object name, so the
                // loop below can drop repeats by looking only at the previous entry.
                refVisualizations.Sort(new VisualObjectIdComparer());
                List<IVisualObjectId> refVisu2 = new List<IVisualObjectId>();
                IVisualObjectId last = null;
                foreach (IVisualObjectId cur in refVisualizations)
                {
                    // The != operator on an interface type compares references, so an entry is
                    // skipped only when it is the same instance as its predecessor. For example,
                    // sorted [A, A, B], where both A entries are one instance, gives [A, B].
                    if (cur != last)
                    {
                        refVisu2.Add(cur);
                    }
                    last = cur;
                }
                
                // Brings the Visualizations page of the named manager to front, also in a batch run.
                Utilities.OpenVisuManagerEditorAndSelectVisualizationsPage(projectHandle, visuManagerGuid);
                // The page is looked up again after the manager's editor is brought to front, so
                // it must now be the instantiation page in front. The assert fires only in debug
                // builds.
                InstantiationEditorPage editorPage = this.CurrentEditor;
                System.Diagnostics.Debug.Assert(editorPage != null);
                editorPage.DeactivateUnusedVisualizations(refVisu2);
            }
        }

        /// <summary>
        /// Shown only in a context menu, and only while an editor view is in front and the active
        /// view is a VisualManagerEditor whose selected tab is an InstantiationEditorPage.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            bool bVisible = false;
            if (bContextMenu && APEnvironment.Engine.Frame != null &&
                APEnvironment.Engine.Frame.EditorViewInFront != null)
            {
                bVisible = this.InstantiationEditorPageActive;
            }
            return bVisible;
        }

        public void RemovedFromUI()
        { }
        #endregion
        #region Properties
        private bool InstantiationEditorPageActive
        {
            get
            {
                return this.CurrentEditor != null;
            }
        }

        /// <summary>
        /// Resolves the instantiation page from the active view. IsVisible uses it through
        /// InstantiationEditorPageActive, and ExecuteBatch uses it after the editor is brought to
        /// front.
        /// </summary>
        private InstantiationEditorPage CurrentEditor
        {
            get
            {
                // check if the editor in front is an VisualManagerEditor and instantiation in front
                if (APEnvironment.Engine.Frame.ActiveView is VisualManagerEditor)
                {
                    object selectedTab = ((VisualManagerEditor)APEnvironment.Engine.Frame.ActiveView).GetCurrentlySelectedTabControl;
                    if (selectedTab is InstantiationEditorPage)
                    {
                        return (InstantiationEditorPage)selectedTab;
                    }
                }
                return null;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Runs the same check as CurrentEditor, but also guards against a missing frame or no
        /// editor in front, and returns the manager object's GUID instead of the page.
        /// </summary>
        private Guid VisuManagerGuid()
        {
            if (APEnvironment.Engine.Frame != null &&
                APEnvironment.Engine.Frame.EditorViewInFront != null &&
                APEnvironment.Engine.Frame.ActiveView is VisualManagerEditor)
            {
                VisualManagerEditor vmEditor = (VisualManagerEditor) APEnvironment.Engine.Frame.ActiveView;
                if (vmEditor.GetCurrentlySelectedTabControl is InstantiationEditorPage)
                {
                    return vmEditor.ObjectGuid;
                }
            }
            return System.Guid.Empty;
        }
        #endregion

        /// <summary>
        /// Orders identifiers first by project handle, then by the name of each object's stub in
        /// that project. If either stub is missing, the two compare as equal and the sort decides
        /// their relative order.
        /// </summary>
        private class VisualObjectIdComparer : IComparer<IVisualObjectId>
        {
            public int Compare(IVisualObjectId x, IVisualObjectId y)
            {
                if (x.ProjectHandle == y.ProjectHandle)
                {
                    IMetaObjectStub sX = APEnvironment.ObjectMgr.GetMetaObjectStub(x.ProjectHandle, x.VisualObject);
                    IMetaObjectStub sY = APEnvironment.ObjectMgr.GetMetaObjectStub(y.ProjectHandle, y.VisualObject);
                    if (sX == null || sY == null)
                    {
                        return 0;
                    }
                    return String.Compare(sX.Name, sY.Name);
                }
                return x.ProjectHandle.CompareTo(y.ProjectHandle);
            }
        }
    }
}
