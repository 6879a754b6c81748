using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    #region class APEnvironment
    /// <summary>
    /// Provides access to singleton objects (services) which are required by this plugin.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// The bag is built on the first access to any member below, not when the type loads. The
        /// default Lazy mode is thread-safe, so concurrent first calls share one bag. If the
        /// DependencyBag constructor throws, Lazy caches that exception and rethrows it on every
        /// later access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #region Engine, OptionStorage, OnlineManager, LanguageModelManager

        /// <summary>
        /// The reference to the engine.
        /// </summary>
        public static IEngine9 Engine
        {
            // Properties in this class read the provider's Value. Members named Create call Create
            // on the provider each time and keep nothing here, so callers should not assume two
            // calls return the same object.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Provides functions to read and write options as key-value pairs from/to a central storage.
        /// This central storage is completely file-based serves all plugins.
        /// </summary>
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>
        /// The reference to the IOnlineManager service object.
        /// </summary>
        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// The reference to the ILanguageModelManager2 service object.
        /// </summary>
        public static ILanguageModelManager2 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// The reference to <see cref="ILMServiceProvider"/>.
        /// </summary>
        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }
        #endregion

        #region VisualObjectManager, FrameForm

        /// <summary>
        /// The reference to the object manager.
        /// </summary>
        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// The reference to the wrapper object for the main window.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            // Unlike the other properties, this one reads FrameForm through the frame-form proxy
            // on every access. It keeps no Value of its own.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// The reference to the ITargetSettingsManager implementation.
        /// </summary>
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        /// <summary>
        /// The reference to the IMessageService implementation.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Provides global properties for the target
        /// </summary>
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }
        #endregion

        #region InputAssistantService
        public static IInputAssistantService CreateInputAssistantService()
        {
            // This returns a new service on each call, and nothing in this class holds the
            // returned instance.
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }
        #endregion

        #region MessageStorage
        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }
        #endregion

        #region UndoManger
        /// <summary>
        /// Creates a new instance of IUndoManager.
        /// </summary>
        /// <returns>
        /// New instance of IUndoManager.
        /// </returns>
        public static IUndoManager CreateUndoMgr()
        {
            // The undo manager comes from Create on every call, so two callers get separate
            // instances unless the provider reuses one.
            return s_bag.Value.UndoMgrProvider.Create();
        }
        #endregion

        #region BinaryArchive
        /// <summary>
        /// Provides a method to restore object data from an archive.
        /// </summary>
        /// <returns>A new instance of <see cref="IArchiveReader"/></returns>
        public static IArchiveReader CreateBinaryArchiveReader()
        {
            // The reader and writer come from separate providers. Neither call depends on the
            // other having been made first.
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        /// <summary>
        /// Provides a method to save object data to an archive.
        /// </summary>
        /// <returns>A new instance of <see cref="IArchiveWriter"/></returns>
        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }
        #endregion

        #region VisualElementRepository
        /// <summary>
        /// The reference to the IVisualElementRepository service object.
        /// </summary>
        public static IVisualElementRepository VisualElementRepository
        {
            get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
        }
        #endregion

        #region CompilerVersionManager
        /// <summary>
        /// The reference to the ICompilerVersionManager6 implementation.
        /// </summary>
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            // CompilerVersions reaches this on every property read, so it is resolved through the
            // bag each time rather than captured once.
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        #endregion

        #region Visualization MessageCategory
        /// <summary>
        /// Returns the message category that should be used by this visualization plugin.
        /// </summary>
        public static IMessageCategory VisualMessageCategory
        {
            // This category and HMIMessageCategory come from separate providers. Pick the one that
            // matches where the message belongs.
            get { return s_bag.Value.VisualMessageCategoryProvider.Value; }
        }
        #endregion

        #region HMIMessageCategory
        /// <summary>
        /// Returns the message category that should be used by the HMI.
        /// </summary>
        public static IMessageCategory HMIMessageCategory
        {
            get { return s_bag.Value.HMIMessageCategoryProvider.Value; }
        }
        #endregion

        #region ObjectManagerUtilities
        /// <summary>
        /// Provides utilities which are related to objects.
        /// </summary>
        public static IObjectManagerUtilities3 CreateObjectManagerUtilities()
        {
            // This returns the same interface as the ObjectMgrUtilities property below. That
            // property reads the provider's Value, while this method calls Create every time.
            return s_bag.Value.ObjectManagerUtilitiesProvider.Create();
        }
        #endregion

        #region GlobalTextListSearcher

        /// <summary>
        /// Provides functions for searching and opening global text lists
        /// </summary>
        public static IGlobalTextListSearcher2 CreateGlobalTextListSearcher()
        {
            return s_bag.Value.GlobalTextListSearcherProvider.Create();
        }
        #endregion

        #region BuildProperty
        /// <summary>
        /// Provides the handling of the "Allow compilation in parallel" build property.
        /// (e.g. if someone wants to display general build properties in a settings dialog)
        /// </summary>
        public static IBuildProperty CreateBuildProperty()
        {
            return s_bag.Value.BuildPropertyProvider.Create();
        }
        /// <summary>
        /// Returns the unique argument type guid of the "Allow compilation in parallel" build property.
        /// </summary>
        public static Guid BuildPropertyTypeGuid
        {
            // This reads TypeGuid from the same provider as CreateBuildProperty without creating a
            // build property instance.
            get { return s_bag.Value.BuildPropertyProvider.TypeGuid; }
        }
        #endregion

        #region DeviceRepository
        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }
        #endregion

        #region LibraryLoader
        public static ILibraryLoader6 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }
        #endregion

        #region HotkeysConfigurationEditor
        /// <summary>
        /// DefaultKeysEditorPage calls this once per page, so every page hosts its own editor
        /// control.
        /// </summary>
        public static IHotkeysConfigurationEditor CreateHotkeysConfigurationEditor()
        {
            return s_bag.Value.HotkeysConfigurationEditorProvider.Create();
        }

        /// <summary>
        /// Creates a new <see cref="IAvailableHotkeysProvider"/> instance.
        /// </summary>
        public static IAvailableHotkeysProvider CreateAvailableHotkeysProvider()
        {
            // DefaultKeysEditorPage.Reload falls back to this when the edited object has no
            // available-hotkeys provider of its own.
            return s_bag.Value.AvailableHotkeysProviderProvider.Create();
        }
        #endregion

        #region DeviceCatalogue
        /// <summary>
        /// Provides the list of devices in the device catalogues.
        /// </summary>
        /// <returns>The service or null when not found.</returns>
        public static IDeviceCatalogue TryCreateFirstDeviceCatalogue()
        {
            // This uses CreateFirst rather than Create. Check the result for null before use.
            return s_bag.Value.DeviceCataloguesProvider.CreateFirst();
        }
        #endregion

        #region HMIController
        /// <summary>
        /// Provides functions of the HMI Controller and its plugins.
        /// </summary>
        public static IHMIController2 HMIController
        {
            get { return s_bag.Value.HMIControllerProvider.Value; }
        }
        #endregion

        #region SelectDeviceService
        /// <summary>
        /// Provides methods to add devices from the device catalogues to the current project.
        /// </summary>
        /// <returns>The service or null when not found.</returns>
        public static ISelectDeviceService2 TryCreateSelectDeviceService()
        {
            // This goes through plain Create, not CreateFirst, but the result still needs a null
            // check like the other Try members.
            return s_bag.Value.SelectDeviceServiceProvider.Create();
        }
        #endregion

        #region VisualizationClientInstantiation
        /// <summary>
        /// Provides definition file access.
        /// </summary>
        public static IVisualizationClientInstantiation2 CreateVisualizationClientInstantiation()
        {
            // This is a different provider from CreateVisualizationInstantiation, which returns
            // IVisualizationClientInstantiation rather than the 2 interface.
            return s_bag.Value.VisualizationClientInstantiationProvider.Create();
        }
        #endregion

        #region CompatibilityCachingVisualizationAlgorithmHelper
        /// <summary>
        /// Provides visualization search algorithms that support caching results for subsequent calls.
        /// </summary>
        public static IVisualObjectSearchAlgorithms2 CreateCompatibilityCachingVisualizationAlgorithmHelper()
        {
            // This is the caching counterpart of CreateVisualizationAlgorithmHelper. Both return
            // IVisualObjectSearchAlgorithms2, so the choice is made per call site.
            return s_bag.Value.CompatibilityCachingVisualizationAlgorithmHelperProvider.Create();
        }
        #endregion

        #region LanguageFontsConfiguration
        /// <summary>
        /// Holds the general languages and fonts configuration for the target setting.
        /// </summary>
        /// <returns>the language font configuration</returns>
        public static ILanguageFontsConfiguration CreateLanguageFontsConfiguration()
        {
            return s_bag.Value.LanguageFontsConfigurationProvider.Create();
        }
        #endregion

        #region VisualizationStylesRepository
        /// <summary>
        /// The reference to the IVisualizationStylesRepository service object or null when not available.
        /// </summary>
        public static IVisualizationStylesRepository2 VisualizationStylesRepositoryOrNull
        {
            // The OrNull suffix marks a value that can be null. Dereference it only after a check.
            get { return s_bag.Value.VisualizationStylesRepositoryProvider.Value; }
        }
        #endregion
        #region StyleListHelper
        /// <summary>
        /// Helper methods for views of styles in the STYLES tree.
        /// </summary>
        public static IStyleListHelper3 StyleListHelper
        {
            get { return s_bag.Value.StyleListHelperProvider.Value; }
        }
        #endregion

        #region VisualSourcePosition
        /// <summary>
        /// This returns the IVisualSourcePosition7 interface, and each call creates a new instance.
        /// </summary>
        public static IVisualSourcePosition7 CreateVisualSourcePosition()
        {
            return s_bag.Value.VisualSourcePositionProvider.Create();
        }
        #endregion

        #region DiffGenericComparisonService
        /// <summary>
        /// Provides generic compare services for project compare
        /// </summary>
        /// <returns>a new instance of IDiffGenericComparisonService</returns>
        public static IDiffGenericComparisonService CreateDiffGenericComparisonService()
        {
            return s_bag.Value.DiffGenericComparisonServiceProvider.Create();
        }
        #endregion
        #region DiffGenericViewer
        /// <summary>
        /// Provides generic viewer in the compare for project compare
        /// </summary>
        /// <returns>a new instance of IDiffGenericViewer</returns>
        public static IDiffGenericViewer CreateDiffGenericViewer()
        {
            return s_bag.Value.DiffGenericViewerProvider.Create();
        }
        #endregion

        #region HotkeyDiffSnippetProvider
        /// <summary>
        /// Provides diff snippet plugin to for compare the hotkey setting for project comparing.
        /// </summary>
        /// <returns>The new instance of <see cref="IHotkeysDiffSnippetProvider" /> with the specified parameter.</returns>
        public static IHotkeysDiffSnippetProvider CreateHotkeysDiffSnippetProvider()
        {
            // This provides hotkey comparison for project compare. The generic diff services above
            // it come from their own providers.
            return s_bag.Value.HotkeysDiffSnippetProviderProvider.Create();
        }

        #endregion

        #region DiffGenericModificationsTable

        /// <summary>
        /// Indicates the source and target deletions that are specific to a list, node or attribute
        /// </summary>
        /// <returns>The new instance of IGenericDiffModificationsTable with the specified parameter.</returns>
        public static IDiffGenericModificationsTable CreateDiffGenericModificationsTable()
        {
            // Each call yields its own modifications table, so deletions recorded in one table do
            // not show up in another.
            return s_bag.Value.DiffGenericModificationsTableProvider.Create();
        }

        #endregion

        #region DiffGenericListModificationAlgorithm

        /// <summary>
        /// Compares the member variables of the visualization
        /// </summary>
        /// <returns>The new instance of IDiffGenericListModificationAlgorithm with the specified parameter.</returns>
        public static IDiffGenericListModificationAlgorithm CreateDiffGenericListModificationAlgorithm()
        {
            return s_bag.Value.DiffGenericListModificationAlgorithmProvider.Create();
        }
        #endregion

        #region SelectDeviceService

        /// <summary>
        /// Creates the first available plugin that provides the service <see cref="ICustomSelectDeviceServiceProvider"/>.
        /// </summary>
        /// <returns>the service or null if not found</returns>
        public static ICustomSelectDeviceServiceProvider TryCreateFirstCustomSelectDeviceServiceProvider()
        {
            // This has the same null handling as TryCreateFirstDeviceCatalogue, because it also
            // uses CreateFirst on the provider.
            return s_bag.Value.CustomSelectDeviceServiceProvidersProvider.CreateFirst();
        }

        #endregion

        #region VisualizationsInProjectInputAssCategory
        /// <summary>
        /// Defines methods to search visualizations in a project which are based on a specific visualization profile.
        /// </summary>
        public static IInputAssistantCategory CreateVisualizationsInProjectInputAssCategory()
        {
            // The category and its Select counterpart below come from separate providers and are
            // created independently.
            return s_bag.Value.VisualizationsInProjectInputAssCategoryProvider.Create();
        }
        #endregion

        #region VisualizationsInProjectInputAssCategorySelect
        /// <summary>
        /// Provides methods to select a visualization of the project with the input assistant's category method.
        /// </summary>
        public static IInputAssistantCategoryVisuInProjectSelect CreateVisualizationsInProjectInputAssCategorySelect()
        {
            return s_bag.Value.VisualizationsInProjectInputAssCategorySelectProvider.Create();
        }
        #endregion

        #region AvailableVisualizationsLibrariesInputAssistantCategory
        /// <summary>
        /// The reference to the IVisuAvailableLibrariesInputAssistantCategory service object.
        /// This service object provides all visualization objects in the project visucat_object_library library.
        /// </summary>
        public static IInputAssistantCategory CreateAvailableVisualizationsLibrariesInputAssistantCategory()
        {
            // This method and CreateVisualizationsInLibrariesInputAssCategorySelect are backed by
            // different providers.
            return s_bag.Value.AvailableVisualizationsLibrariesInputAssistantCategoryProvider.Create();
        }
        #endregion
        #region VisualizationsInLibrariesInputAssistantCategory
        /// <summary>
        /// The reference to the IVisuAvailableLibrariesInputAssistantCategorySelect service object.
        /// </summary>
        public static IInputAssistantCategoryVisuInLibrarySelect CreateVisualizationsInLibrariesInputAssCategorySelect()
        {
            return s_bag.Value.VisualizationsInLibrariesInputAssCategorySelectProvider.Create();
        }
        #endregion

        #region VisualizationAlgorithmHelper
        /// <summary>
        /// Provides visualization search algorithms that work without caching.
        /// </summary>
        public static IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
        {
            // This is the non-caching counterpart of
            // CreateCompatibilityCachingVisualizationAlgorithmHelper.
            return s_bag.Value.VisualizationAlgorithmHelperProvider.Create();
        }
        #endregion

        #region TargetVisuLight
        public static ITargetVisuLight CreateTargetVisuLight()
        {
            return s_bag.Value.TargetVisuLightProvider.Create();
        }
        #endregion

        #region VisualInformationService
        /// <summary>
        /// CreateVisualizationInformationService returns the same IVisualInformationService2
        /// interface but is backed by a different provider.
        /// </summary>
        public static IVisualInformationService2 CreateVisualInformationService()
        {
            return s_bag.Value.VisualInformationServiceProvider.Create();
        }
        #endregion
        #region StylePreviewControl
        /// <summary>
        /// Provides means to create a new instance of <see cref="IStylePreviewControl"/>.
        /// </summary>
        /// <returns>null if plugin not present or not usable.</returns>
        public static IStylePreviewControlFactory TryCreateStylePreviewControlFactory()
        {
            // Check the factory for null before creating any preview control from it.
            return s_bag.Value.StylePreviewControlFactoryProvider.Create();
        }
        #endregion

        #region UpdateLMInAllVisualizations
        public static ICommand CreateUpdateLmInAllVisualisationsCommand()
        {
            // This returns a command object; running it is left to the caller.
            return s_bag.Value.UpdateLmInAllVisualisationsCommandProvider.Create();
        }
        #endregion

        #region VisuUserManagement
        public static IVisuUserManagement CreateVisuUserManagement()
        {
            return s_bag.Value.VisuUserManagementProvider.Create();
        }
        #endregion

        #region VisuAccessRightInfo
        public static IVisuAccessRightInfo CreateVisuAccessRightInfo()
        {
            return s_bag.Value.VisuAccessRightInfoProvider.Create();
        }
        /// <summary>
        /// Creates a new instance of IVisuAccessRightHotkeyInfo
        /// </summary>
        /// <returns>An instance of IVisuAccessRightHotkeyInfo.</returns>
        public static IVisuAccessRightHotkeyInfo CreateVisuAccessRightHotkeyInfo()
        {
            // Hotkey access-right info has its own provider, separate from
            // CreateVisuAccessRightInfo.
            return s_bag.Value.VisuAccessRightHotkeyInfoProvider.Create();
        }
        #endregion

        #region VisualInterfaceService
        public static IVisualInterfaceService2 CreateVisualInterfaceService()
        {
            return s_bag.Value.VisualInterfaceServiceProvider.Create();
        }
        #endregion

        #region DpiAdapter
        public static IDpiAdapter DpiAdapter
        {
            // DefaultKeysEditorPage adapts its hosted hotkeys control through this adapter before
            // docking it.
            get { return s_bag.Value.DpiAdapterProvider.Value; }
        }
        #endregion

        #region FlatVisualElementList
        /// <summary>
        /// Defines a service created from a <see cref="IVisualElement"/>. Adds recursively all sub visual elements to this service.
        /// </summary>
        /// <see cref="IFlatVisualElementList"/>
        /// <returns>the service</returns>
        public static IFlatVisualElementList CreateFlatVisualElementWrapper()
        {
            // The member name says Wrapper, while the returned type is IFlatVisualElementList.
            return s_bag.Value.FlatVisualElementWrapperProvider.Create();
        }
        #endregion

        #region StyleUtilities
        /// <summary>
        /// Helper methods that do not belong to any particular class.
        /// Most of them are required to avoid dependencies from the assembly CmpVisualUserInterface on UI specific assemblies.
        /// </summary>
        public static IStyleUtilities StyleUtilities
        {
            get { return s_bag.Value.StyleUtilitiesProvider.Value; }
        }
        #endregion

        #region SingleFontAndRangeInfo
        /// <summary>
        /// Describes a font as it can appear in a list of all project target settings fonts:
        /// One font instance and its ranges
        /// </summary>
        /// <returns>The service provider.</returns>
        public static ISingleFontAndRangeInfo CreateSingleFontAndRangeInfo()
        {
            // The single font info, the download info and the download set below are each created
            // by their own provider. Creating one does not create the others.
            return s_bag.Value.SingleFontAndRangeInfoProvider.Create();
        }
        /// <summary>
        /// Describes a font as it will be downloaded to the controller:
        /// One font instance and it ranges.
        /// </summary>
        public static IFontDownloadInfo CreateFontDownloadInfo()
        {
            return s_bag.Value.FontDownloadInfoProvider.Create();
        }
        /// <summary>
        /// Describes all fonts as it will be downloaded to the controller:
        /// A set of font instances and their ranges.
        /// </summary>
        public static IFontDownloadInfoSet CreateFontDownloadInfoSet()
        {
            return s_bag.Value.FontDownloadInfoSetProvider.Create();
        }
        #endregion

        #region DiffGenericNodePainter
        /// <summary>
        /// Provides Color to ProjectCompare
        /// </summary>
        /// <returns>a new instance of IDiffGenericNodePrintPainter</returns>
        public static IDiffGenericNodePrintPainter CreateDiffGenericNodePainter()
        {
            return s_bag.Value.DiffGenericNodePainterProvider.Create();
        }
        #endregion

        #region VisualizationProfileMgr
        public static IVisualizationProfileManager6 VisualizationProfileMgr
        {
            // This is read through the provider's Value like the other properties, and it exposes
            // IVisualizationProfileManager6.
            get { return s_bag.Value.VisualizationProfileMgrProvider.Value; }
        }
        #endregion

        #region VariablesInputAssistantCategory
        /// <summary>
        /// Provides access to all variables on project / application level
        /// </summary>
        /// <returns>the IVariablesInputAssistantCategory service, maybe a sub type of it</returns>
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }
        #endregion
        #region IntelliSenseBuilder
        /// <summary>
        /// Builds and combines item lists to be displayed in the IntelliSense popup.
        /// </summary>
        /// <returns>the new IIntelliSenseBuilder</returns>
        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }
        #endregion

        #region SingleLineIECTextEditor
        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }
        #endregion

        #region POUsInputAssistantCategory
        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }
        #endregion

        #region VisualizationInformationService
        /// <summary>
        /// This is backed by VisualizationInformationServiceProvider, not
        /// VisualInformationServiceProvider, although both return IVisualInformationService2.
        /// </summary>
        public static IVisualInformationService2 CreateVisualizationInformationService()
        {
            return s_bag.Value.VisualizationInformationServiceProvider.Create();
        }
        #endregion

        #region VisualManagerObject
        /// <summary>
        /// Returns the IVisualManagerObject.
        /// </summary>
        public static IVisualManagerObject11 VisualManagerObject
        {
            // This returns IVisualManagerObject11 through Value, without any link to the object an
            // editor page is currently reading.
            get { return s_bag.Value.VisualManagerObjectProvider.Value; }
        }
        #endregion

        #region VisualProjectSettings

        /// <summary>
        /// Creates a visual project settings by specified parameter.
        /// </summary>
        /// <returns>The new instance of IVisualProjectSettingsProvider with the specified parameter.</returns>
        public static IVisualProjectSettingsProvider CreateVisualProjectSettings()
        {
            return s_bag.Value.VisualProjectSettingsProvider.Create();
        }
        #endregion

        #region VisualizationInstantiation
        /// <summary>
        /// Provides methods to instantiate a visualization.
        /// </summary>
        public static IVisualizationClientInstantiation CreateVisualizationInstantiation()
        {
            return s_bag.Value.VisualizationInstantiationProvider.Create();
        }
        #endregion

        #region VisualizationCollector
        /// <summary>
        /// Returns the direct or indirect Link-VisulizationXRefs of this visualization and all its elements.
        /// </summary>
        public static IVisualizationCollector CreateVisualizationCollector()
        {
            return s_bag.Value.VisualizationCollectorProvider.Create();
        }
        #endregion

        #region InputAssistantImagePoolTreeTableViewEditor
        public static IImagePoolInputAssistantHelper CreateInputAssistantImagePoolTreeTableViewEditor()
        {
            return s_bag.Value.InputAssistantImagePoolTreeTableViewEditorProvider.Create();
        }
        #endregion

        #region ObjectMgrUtilities
        /// <summary>
        /// Provides utilities which are related to objects.
        /// </summary>
        public static IObjectManagerUtilities3 ObjectMgrUtilities
        {
            // This returns the same interface as CreateObjectManagerUtilities, but through Value
            // instead of a Create call per access.
            get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        }
        #endregion

        #region GlobalImagePoolObject
        /// <summary>
        /// Provides the GlobalImagePool and functions to search for UIElements.
        /// </summary>
        public static IGlobalImagePoolObject CreateGlobalImagePoolObject()
        {
            return s_bag.Value.GlobalImagePoolObjectProvider.Create();
        }
        #endregion
        #region ImagePoolSearcher
        /// <summary>
        /// Provides methods to search images and UIElements within an image pool.
        /// </summary>
        public static IImagePoolSearcher2 CreateImagePoolSearcher()
        {
            return s_bag.Value.ImagePoolSearcherProvider.Create();
        }
        #endregion

        #region InputAssistantImagePoolEditorFactory
        /// <summary>
        /// Provides a factory of <see cref="IPropertyViewEditorFactory"/> which creates a input assistant image pool editor.
        /// </summary>
        public static IPropertyViewEditorFactory CreateInputAssistantImagePoolEditorFactory()
        {
            // The factory and the editor below come from separate providers. Create the factory
            // when a property view needs to build editors itself.
            return s_bag.Value.InputAssistantImagePoolEditorFactoryProvider.Create();
        }
        #endregion
        #region InputAssistantImagePoolEditor
        /// <summary>
        /// Provides a factory of <see cref="IPropertyViewEditor"/> which opens a input assistant image pool editor within the current property view cell.
        /// </summary>
        public static IInputAssistantImagePoolEditor CreateInputAssistantImagePoolEditor()
        {
            return s_bag.Value.InputAssistantImagePoolEditorProvider.Create();
        }
        #endregion

        #region BackImageStorage
        /// <summary>
        /// Provides helper methods to build a controller BackImageConfiguration serializable stream.
        /// </summary>
        public static IBackImageStorageHelper CreateBackImageConfigurationStorage()
        {
            // Each call returns a fresh storage helper for building a back image configuration
            // stream.
            return s_bag.Value.BackImageConfigurationStorageProvider.Create();
        }
        #endregion

        #region RtsUserManagementOnLine
        /// <summary>
        /// Provides instructions for editing the visualization class represented by an IVisualManagerObject.
        /// </summary>
        public static IRtsUserManagementOnLine CreateRtsUserManagementOnLine()
        {
            return s_bag.Value.RtsUserManagementOnLineProvider.Create();
        }
        #endregion

        #region SingleLanguageFont
        /// <summary>
        /// Parameters of a font configuration that proxy configuation and font property configuration need to have.
        /// Contains methods to transform the font configuration into serializable streams.
        /// </summary>
        /// <returns>The service provider.</returns>
        public static ISingleLanguageFont CreateSingleLanguageFont()
        {
            // Each call returns a new single language font instance from its own provider.
            return s_bag.Value.SingleLanguageFontProvider.Create();
        }
        #endregion

        #region VisualizationCountVariablesService
        public static IVisualizationCountVariablesService CreateVisualizationCountVariablesService()
        {
            return s_bag.Value.VisualizationCountVariablesServiceProvider.Create();
        }
        #endregion
    }
    #endregion
}
