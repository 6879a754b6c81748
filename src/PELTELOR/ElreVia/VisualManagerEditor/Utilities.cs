/*
 * Static helpers that find and read objects in the loaded projects for the visual manager editor,
 * always through APEnvironment's object manager and services, and that edit web visualization
 * settings. Objects are found by GUID: GetApplicationGuid climbs the parent chain to the owning
 * application, while FindVisualManager and GetAllObjectStubsOfTypeBelow search downward from it,
 * and GetVisManagerObject chains both. Dialog listing combines GetAllVisualizationStubs, the usage
 * property stored under VisualPropertyGuid and GetFullVisuname into a sorted, de-duplicated list
 * of names. No mutable state is kept between calls; every result is read fresh from the
 * environment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.Shared;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.Properties;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ComponentModel;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Printing;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.PropertyView.ItemProvider;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal static class Utilities
    {
        #region Members and constants

        /// <summary>
        /// Key under which each visualization stub stores its IVisualProperty, whose UsageType
        /// tells dialogs (any value other than Normal) from ordinary visualizations.
        /// </summary>
        public static readonly Guid VisualPropertyGuid = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

        /// <summary>
        /// Integer codes for the searchType argument of GetAllDialogs; a value outside these three
        /// matches no dialog, so the result is empty.
        /// </summary>
        internal abstract class DialogSearchType
        {
            protected DialogSearchType()
            {
            }

            public static readonly int AllDialogs = 0;
            public static readonly int OnlyNumpadsKeypads = 1;
            public static readonly int AllWithoutNumpadsKeypads = 2;

        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the global text list searcher in the context of the given owning object in the
        /// primary project and asks it to create the global text list.
        /// </summary>
        public static void CheckTextlistExists(Guid guidOwningObject)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null
                             ? APEnvironment.Engine.Projects.PrimaryProject.Handle
                             : -1;
            // The assert only fires in debug builds; in release builds the searcher is initialized
            // with handle -1 when no primary project is open.
            Debug.Assert(nProjectHandle >= 0);

            IGlobalTextListSearcher2 searcher = APEnvironment.CreateGlobalTextListSearcher();
            searcher.Initialize(nProjectHandle, guidOwningObject, false);
            searcher.CreateGlobalTextlist();
        }

        /// <summary>
        /// Returns the stubs of every object in the given project whose type implements
        /// ITextListObject, in the order the object manager lists them; the result is empty when
        /// none match.
        /// </summary>
        public static IMetaObjectStub[] GetAllTextListStubs(int nProjectHandle)
        {
            Guid[] metaObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);

            List<IMetaObjectStub> listAll = new List<IMetaObjectStub>();
            foreach (Guid metaObjectGuid in metaObjects)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectGuid);

                if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
                {
                    listAll.Add(mos);
                }
            }

            return listAll.ToArray();
        }

        /// <summary>
        /// Resolves an image ID to an image: the whole ID selects the image pool, and only the text
        /// after the last dot selects the image inside it. For example "Pool.Arrow" searches with
        /// "Pool.Arrow" and then asks the pool for "Arrow"; an ID with no dot is passed unchanged
        /// to both.
        /// </summary>
        public static Image FindImageFromImageId(string imageId, int projHandle, Guid objectGuid)
        {
            if (!String.IsNullOrEmpty(imageId))
            {
                IImagePoolSearcher2 imageSearcher = APEnvironment.CreateImagePoolSearcher();
                imageSearcher.Initialize(projHandle, objectGuid, false);
                IImagePoolObject imageObject = imageSearcher.SearchForImagePool(imageId);
                string[] parts = imageId.Split('.');
                if (null != imageObject)
                {
                    return (imageObject.GetImageFromID(parts[parts.Length - 1]));
                }
            }

            // Reached for a null or empty ID and when no image pool is found for the ID.
            return null;
        }


        /// <summary>
        /// Opens the editor for the visual manager object and, if a view opens, selects a source
        /// position flagged as an instantiation position.
        /// </summary>
        public static void OpenVisuManagerEditorAndSelectVisualizationsPage(int nProjectHandle, Guid gdVisuManager)
        {
            IMetaObjectStub foundVisuManagerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisuManager);
            IEditorView view = APEnvironment.Engine.Frame.OpenEditorView(foundVisuManagerStub, Guid.Empty, null);
            if (view != null)
            {
                IVisualSourcePosition4 pos = APEnvironment.CreateVisualSourcePosition();
                pos.IsInstantiationPosition = true;
                view.Select(pos.Position, 0);
            }
        }

        public static Version GetRtsVersion(IMetaObject currentObjectInApplication)
        {
            Version version = new Version(0, 0, 0, 0);
            VisualizationTargetsettings targetSettings = new VisualizationTargetsettings(currentObjectInApplication);
            if (targetSettings.TargetSettings != null)
            {
                version = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings.TargetSettings));
            }
            return version;
        }

        /// <summary>
        /// On success eSet holds the current display variants of the application that owns the
        /// object and the method returns true; when no owning application is found, eSet stays 0
        /// and it returns false.
        /// </summary>
        public static bool GetCurrentDisplayVariant(int iProjectHandle, Guid gdObjectGuid, out EDisplayVariant eSet)
        {
            bool results = false;

            eSet = 0;
            IVisualInformationService2 ms = APEnvironment.CreateVisualInformationService();
            Guid applicationGuid = Utilities.GetApplicationGuid(iProjectHandle, gdObjectGuid);
            if (applicationGuid != Guid.Empty)
            {
                eSet = ms.GetCurrentDisplayVariants(iProjectHandle, applicationGuid);
                results = true;
            }
            return results;
        }

        /// <summary>
        /// Climbs from the object through ParentObjectGuid until it reaches a stub whose type
        /// implements IApplicationObject. If no application is found on the way, the loop stops at
        /// the top-level object and that object's GUID is returned, so Guid.Empty comes back only
        /// when a stub lookup yields null.
        /// </summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid gdObject)
        {
            IMetaObjectStub foundMos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);

            while ((null != foundMos) && (typeof(IApplicationObject).IsAssignableFrom(foundMos.ObjectType) == false) &&
                   foundMos.ParentObjectGuid != Guid.Empty)
            {
                foundMos = APEnvironment.ObjectMgr.GetMetaObjectStub(foundMos.ProjectHandle, foundMos.ParentObjectGuid);
            }

            return (null != foundMos ? foundMos.ObjectGuid : Guid.Empty);
        }

        /// <summary>
        /// Finds the device object that owns the application through the owning-object lookup and
        /// returns it opened for reading, or null when no such owner exists.
        /// </summary>
        internal static IDeviceObject GetDeviceObject(int iProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdApplication, typeof(IDeviceObject));
            if (mos != null)
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
            }
            return null;
        }

        /// <summary>
        /// Shows the input assistant with two categories, visualizations in the project and in
        /// libraries, both limited to Normal usage so that dialogs are not offered, and returns the
        /// string the assistant returns for the selection.
        /// </summary>
        public static string SelectStartVisualizationByInputAssistant(int nProjectHandle, Guid gdVisuManager, IWin32Window ownerWindow)
        {
            IInputAssistantService assistant = APEnvironment.CreateInputAssistantService();

            IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
            IInputAssistantCategoryVisuInProjectSelect projectCat;
            IInputAssistantCategoryVisuInLibrarySelect libraryCat;
            VisualUsageType[] usage = { VisualUsageType.Normal };

            projectCat = APEnvironment.CreateVisualizationsInProjectInputAssCategorySelect();
            projectCat.SetList(true, usage);
            categories[0] = projectCat;

            libraryCat = APEnvironment.CreateVisualizationsInLibrariesInputAssCategorySelect();
            libraryCat.SetList(true, usage);
            categories[1] = libraryCat;

            return assistant.Invoke(categories, null, null, null, null, null, nProjectHandle, gdVisuManager, ownerWindow);
        }

        /// <summary>
        /// Yields application stubs of the primary project lazily, so the object list is fetched
        /// only when enumeration starts and stubs are checked one by one as the caller iterates.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetAllApplications()
        {
            int hPrim = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            var metaObjects = APEnvironment.ObjectMgr.GetAllObjects(hPrim);

            foreach (Guid metaObjectGuid in metaObjects)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(hPrim, metaObjectGuid);

                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    yield return mos;
                }
            }
        }

        /// <summary>
        /// True only when the application was started with the "debug" command-line switch; the
        /// switch is checked again on every read.
        /// </summary>
        public static bool DebugMode => APEnvironment.Engine.CommandLineManager.HasSwitch("debug");

        /// <summary>
        /// Opens each stub found by GetAllObjectStubsOfTypeBelow for reading and casts it to T,
        /// lazily and in the same depth-first order.
        /// </summary>
        public static IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            foreach (IMetaObjectStub mos in GetAllObjectStubsOfTypeBelow<T>(projectHandle, objectGuid))
            {
                yield return (T)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
            }
        }

        /// <summary>
        /// Depth-first, pre-order walk: the start object itself is yielded first if its type
        /// matches, then each subtree in SubObjectGuids order. For example, an application whose
        /// two children each hold one match yields child one's match before child two's. Nested
        /// iterators make deep trees cost one iterator per level.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetAllObjectStubsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            if (typeof(T).IsAssignableFrom(mos.ObjectType))
            {
                yield return mos;
            }

            foreach (Guid subObjectGuid in mos.SubObjectGuids)
            {
                foreach (var stub in GetAllObjectStubsOfTypeBelow<T>(projectHandle, subObjectGuid))
                {
                    yield return stub;
                }
            }
        }
        /// <summary>
        /// Returns the OEM customization value cast to T, or default(T) when the section and key
        /// are absent; a stored value of another type makes the cast throw.
        /// </summary>
        internal static T GetOEMCustomizationValue<T>(string section, string key)
        {
            if (APEnvironment.Engine.OEMCustomization.HasValue(section, key))
            {
                return (T)APEnvironment.Engine.OEMCustomization.GetValue(section, key);
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Collects the full names of dialog visualizations from every loaded project, filtered by
        /// searchType, and returns them sorted and without duplicates. Each matching stub is also
        /// appended to optionalList, which the method does not clear. With bFromAllApplications,
        /// names are built in the context of every application of the primary project; otherwise
        /// each visualization is named relative to its own parent.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "The dialog search goes through all applications and object types in one method.")] 
        public static string[] GetAllDialogs(int searchType, bool bFromAllApplications, ref List<IMetaObjectStub> optionalList, bool bUseVisuDialogs = true)
        {
            //at the moment we fill all Dialogs raw - with Attributes
            IMetaObjectStub[] visuStubs = Utilities.GetAllVisualizationStubs();

            // Used only as a set of names; the key assignment further down makes a name produced
            // by several applications appear once.
            Dictionary<string, object> dialogs = new Dictionary<string, object>();

            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null 
                            ? APEnvironment.Engine.Projects.PrimaryProject.Handle 
                            : -1;

            // Filled only when names are wanted for all applications and a primary project exists;
            // otherwise it stays empty and is not used.
            List<Guid> applicationGuids = new List<Guid>();
            if (bFromAllApplications && nProjectHandle != -1)
            {
                Guid[] metaObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);

                foreach (Guid metaObjectGuid in metaObjects)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectGuid);
                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    {
                        applicationGuids.Add(metaObjectGuid);
                    }
                }
            }

            foreach (IMetaObjectStub mosCurrent in visuStubs)
            {
                IVisualProperty usageAttr = mosCurrent.GetProperty(VisualPropertyGuid) as IVisualProperty;
                // Normal usage marks an ordinary visualization, and stubs without the property are
                // skipped as well, so only dialogs go on.
                if (usageAttr != null && usageAttr.UsageType != VisualUsageType.Normal)
                {
                    // AllDialogs takes every dialog, OnlyNumpadsKeypads only the NumPad usage
                    // type, and AllWithoutNumpadsKeypads every other dialog type.
                    if (searchType == DialogSearchType.AllDialogs ||
                        (searchType == DialogSearchType.OnlyNumpadsKeypads && usageAttr.UsageType == VisualUsageType.NumPad) ||
                        (searchType == DialogSearchType.AllWithoutNumpadsKeypads && usageAttr.UsageType != VisualUsageType.NumPad))
                    {
                        optionalList.Add(mosCurrent);
                        IEnumerable<string> displayNames;

                        if (nProjectHandle == -1 || !bFromAllApplications)
                        {
                            displayNames = new string[] { GetFullVisuname(mosCurrent) };
                        }
                        else
                        {
                            List<string> names = new List<string>();
                            foreach (Guid appGuid in applicationGuids)
                            {
                                //a display name can lead just from one project => for current project we didn't need display names with '.'
                                string displayName = GetFullVisuname(mosCurrent, nProjectHandle, appGuid);
                                // Names with two or more dots are dropped. For example
                                // "Lib.Sub.Dlg" is skipped, while "Lib.Dlg" and "Dlg" go on to the
                                // next check.
                                if (displayName.Contains("."))
                                {
                                    int firstPoint = displayName.IndexOf(".");
                                    if (displayName.IndexOf(".", firstPoint + 1) > -1)
                                    {
                                        continue;
                                    }
                                } 

                                // A name without a dot is kept only for a visualization of the
                                // primary project. "Dlg" from another project is dropped, but
                                // "Lib.Dlg" from that project is kept.
                                if (mosCurrent.ProjectHandle == nProjectHandle ||
                                    displayName.Contains("."))
                                {
                                    names.Add(displayName);
                                }
                            }
                            displayNames = names;
                        }

                        foreach (string fullVisualizationName in displayNames)
                        {
                            // Names containing these three user-management visualization names are
                            // never offered, whatever the search type.
                            if (!fullVisualizationName.Contains("VUM_UserManagement") &&
                                !fullVisualizationName.Contains("VUM_Login") &&
                                !fullVisualizationName.Contains("VUM_ChangePassword"))
                            {
                                // With bUseVisuDialogs false, names beginning with "VisuDialogs"
                                // are left out too.
                                if (!bUseVisuDialogs && fullVisualizationName.StartsWith("VisuDialogs"))
                                {
                                    continue;
                                }

                                dialogs[fullVisualizationName] = null;
                            }
                        }
                    }
                }
            }

            // List.Sort uses the default string comparer, so the order follows the current
            // culture.
            List<string> results = new List<string>(dialogs.Keys);
            results.Sort();
            return results.ToArray();
        }

        /// <summary>
        /// Gathers the stubs of all objects implementing IVisualObject from every loaded project,
        /// grouped project by project in the order the engine lists the projects.
        /// </summary>
        public static IMetaObjectStub[] GetAllVisualizationStubs()
        {
            ArrayList allMos = new ArrayList();
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                Guid[] metaObjects = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
                foreach (Guid metaObjectGuid in metaObjects)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, metaObjectGuid);
                    if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                    {
                        allMos.Add(mos);
                    }
                }
            }

            IMetaObjectStub[] visuStubs = new IMetaObjectStub[allMos.Count];
            allMos.CopyTo(visuStubs);
            return visuStubs;
        }

        /// <summary>
        /// Names the visualization in the context of its own project and parent object.
        /// </summary>
        public static string GetFullVisuname(IMetaObjectStub mosVisu)
        {
            return GetFullVisuname(mosVisu, mosVisu.ProjectHandle, mosVisu.ParentObjectGuid);
        }


        /// <summary>
        /// Builds the visualization's path as seen from the given project and application, which is
        /// why the same visualization can yield different names in GetAllDialogs. Throws for a null
        /// stub or one whose type is not a visual object.
        /// </summary>
        public static string GetFullVisuname(IMetaObjectStub mosVisu, int iSearchingProjectHandle, Guid gdSearchApplication)
        {
            if (mosVisu == null)
            {
                throw new ArgumentNullException("mosVisu");
            }

            if (!(typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType)))
            {
                throw new ArgumentException("mosVisu");
            }

            return APEnvironment.CreateVisualizationAlgorithmHelper().GetVisualizationPathWithContext(mosVisu.ProjectHandle,
                                                                                                      mosVisu.ObjectGuid,
                                                                                                      iSearchingProjectHandle,
                                                                                                      gdSearchApplication);
        }


        /// <summary>
        /// Formats a time with its localized unit name, for example Minute and 5 give "5" followed
        /// by the localized word for minutes; any other unit gives the bare number.
        /// </summary>
        internal static string FormatTimeAndUnit(TimeUnit tu, int time)
        {
            if (tu == VisualObject.TimeUnit.Second)
            {
                return string.Format("{0} {1}", time, Strings.Visu_UserMgmt_Sekunden);
            }
            if (tu == VisualObject.TimeUnit.Minute)
            {
                return string.Format("{0} {1}", time, Strings.Visu_UserMgmt_Minuten);
            }
            if (tu == VisualObject.TimeUnit.Hour)
            {
                return string.Format("{0} {1}", time, Strings.Visu_userMgmt_Stunden);
            }
            return time.ToString();
        }


        /// <summary>
        /// Walks up the chain of snippet providers to the first content provider and returns its
        /// parent viewer. Returns null when the chain ends or reaches a provider that is neither
        /// kind.
        /// </summary>
        internal static IDiffGenericViewer GetParentViewer(IDiffGenericContentProviderBase provider)
        {
            Debug.Assert(provider != null, "provider != null");

            IDiffGenericContentProviderBase p = provider;
            while (p != null)
            {
                if (p is IDiffGenericContentProvider)
                    return ((IDiffGenericContentProvider)p).ParentViewer;

                if (p is IDiffGenericSnippetProvider)
                    p = ((IDiffGenericSnippetProvider)p).Parent;
                else
                    break;
            }

            return null;
        }

        /// <summary>
        /// Version of the VisuElemBase library from the company "System" in the active
        /// visualization profile, or null when there is no profile or no such library.
        /// </summary>
        public static Version GetCurrentVisuElemBaseVersion()
        {
            return GetCurrentVisuLibVersion("System", "VisuElemBase");
        }

        /// <summary>
        /// Company and title are both compared ordinally and case-insensitively; the first library
        /// that matches wins.
        /// </summary>
        private static Version GetCurrentVisuLibVersion(string company, string title)
        {
            IVisualizationProfile profile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
            //In some cases this may be null :
            //  - No visualization possible in current project: then we also shouldn't be here
            //  - we are in OnlineChange => then this is just a workaround, because otherwise a NullReferenceException
            // occurs.
            if (profile == null)
                return null;
            foreach (var lib in profile.Libraries)
            {
                if (lib.Company.Equals(company, StringComparison.OrdinalIgnoreCase) &&
                    lib.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
                {
                    return lib.Version;
                }
            }
            return null;
        }

        /// <summary>
        /// A visualization counts as a dialog when its usage property exists and is anything other
        /// than Normal. The property is read here under Guids.VisualProperty.
        /// </summary>
        public static bool IsDialogVisualization(IMetaObjectStub mosVisu)
        {
            Debug.Assert(mosVisu != null);

            IVisualProperty usageAttr = mosVisu.GetProperty(Guids.VisualProperty) as IVisualProperty;
            if (usageAttr == null)
                return false;

            if (usageAttr.UsageType == VisualUsageType.Normal)
                return false;

            return true;
        }

        /// <summary>
        /// Only acts when the flag is being set: every other web visualization in the same
        /// application that has a positive update rate and is marked as main start page loses that
        /// mark. The changed object is never touched here, since its own GUID is skipped. Clearing
        /// the flag is a no-op.
        /// </summary>
        public static void AdjustMainHtmSettingInAllWebvisuObjects(IMetaObject moChangedWebvisuObj, bool bNewCheckState)
        {
            if (bNewCheckState)
            {
                Guid appGuid = GetApplicationGuid(moChangedWebvisuObj.ProjectHandle, moChangedWebvisuObj.ObjectGuid);
                if (appGuid != Guid.Empty)
                {
                    IEnumerable<IWebVisualizationObject> webvisualizationObjects =
                        GetAllObjectsOfTypeBelow<IWebVisualizationObject>(moChangedWebvisuObj.ProjectHandle, appGuid);

                    foreach (IWebVisualizationObject currentWebvisuObj in webvisualizationObjects)
                    {
                        if ((currentWebvisuObj.MetaObject.ObjectGuid != moChangedWebvisuObj.ObjectGuid) &&
                          currentWebvisuObj.ViewSettings.UpdateRate > 0 &&
                          currentWebvisuObj.ViewSettings is IWebVisualizationViewSettings5 &&
                          ((IWebVisualizationViewSettings5)currentWebvisuObj.ViewSettings).MainStartHtm)
                        {
                            // The object is opened for modification only after it passed the
                            // checks on the read copy; the flag is checked again on the modifiable
                            // copy before it is cleared.
                            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(currentWebvisuObj.MetaObject.ProjectHandle,
                                                                                       currentWebvisuObj.MetaObject.ObjectGuid);
                            IWebVisualizationObject g = null;
                            bool bModified = false;
                            if (mo != null)
                            {
                                g = mo.Object as IWebVisualizationObject;
                                if (g != null && g.ViewSettings is IWebVisualizationViewSettings5)
                                {
                                    IWebVisualizationViewSettings5 vs5 = g.ViewSettings as IWebVisualizationViewSettings5;
                                    if (vs5.MainStartHtm)
                                    {
                                        vs5.MainStartHtm = false;
                                        bModified = true;
                                    }
                                }
                            }

                            // Called for every object opened above, with bModified telling whether
                            // the settings were changed.
                            APEnvironment.ObjectMgr.SetObject(mo, bModified, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// False whenever no visual manager exists: the define check then defaults to true, but
        /// IsOverlayUsable reports ENoVisualManager.
        /// </summary>
        internal static bool GenerateOverlayVisu
        {
            get
            {

                return IsOverlayVisuDefineSet && IsOverlayUsable == EOverlayNotUsableReason.EOverlayUsable;
            }
        }

        internal static bool IsOverlayVisuDefineSet
        {
            get
            {
                // Falls back to true when there is no visual manager object.
                return APEnvironment.VisualManagerObject?.IsOverlayVisuDefineSet() ?? true;
            }
        }

        /// <summary>
        /// ENoVisualManager when no visual manager object is present; otherwise the manager's own
        /// reason.
        /// </summary>
        internal static EOverlayNotUsableReason IsOverlayUsable
        {
            get
            {
                EOverlayNotUsableReason result = EOverlayNotUsableReason.ENoVisualManager;
                if (APEnvironment.VisualManagerObject != null)
                {
                    result = APEnvironment.VisualManagerObject.IsOverlayUsable();
                }
                return result;
            }
        }

        internal static Version GetVisualizationProfileVersion()
        {
            Version profileVersion = new Version(0, 0, 0, 0);
            IVisualizationProfile profile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
            if (profile != null)
            {
                foreach (var lib in profile.Libraries)
                {
                    if ("VisuElemBase".Equals(lib.Title, StringComparison.OrdinalIgnoreCase))
                    {
                        profileVersion = lib.Version;
                        break;
                    }
                }
            }
            return profileVersion;
        }

        /// <summary>
        /// Resolves object, owning application, visual manager stub and then the manager object
        /// opened for reading. Returns null if any step finds nothing or the object is not a visual
        /// manager.
        /// </summary>
        internal static IVisualManagerObject GetVisManagerObject(int ProjectHandle, Guid ObjectGuid)
        {
            IVisualManagerObject visManObj = null;
            var applicationGuid = GetApplicationGuid(ProjectHandle, ObjectGuid);
            if (applicationGuid != Guid.Empty)
            {
                var visualManagerGuid = Utilities.FindVisualManager(ProjectHandle, applicationGuid);
                if (visualManagerGuid != Guid.Empty)
                {
                    var foundVisuManagerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, visualManagerGuid);
                    if (foundVisuManagerStub != null)
                    {
                        visManObj = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, foundVisuManagerStub.ObjectGuid)?.Object as IVisualManagerObject;
                    }
                }
            }

            return visManObj;
        }

        /// <summary>
        /// Only the direct children of the application are searched, and the first one whose type
        /// is a visual manager wins. Guid.Empty is returned when none is found.
        /// </summary>
        internal static Guid FindVisualManager(int nProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub moApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
            Debug.Assert(moApp != null);
            foreach (Guid gdSubObj in moApp.SubObjectGuids)
            {
                IMetaObjectStub moSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSubObj);
                if (typeof(IVisualManagerObject).IsAssignableFrom(moSub.ObjectType))
                {
                    return gdSubObj;
                }
            }
            return Guid.Empty;
        }
        #endregion
    }
}
