/*
 * Collects the services the visual manager plug-in depends on as auto-properties on one object:
 * engine, options, online, language model, objects, messages, devices, styles, fonts, diff
 * viewing, image pools and input assistance. The constructor hands the object and its runtime type
 * to the component model singleton for injection. No member of the class assigns any property
 * itself, since every setter is private. The attribute decides the property's type: Shared = true
 * goes with ISharedSingleInstanceProvider, a plain InjectSingleInstance with
 * ISingleInstanceProvider, and InjectMultipleInstances with IMultipleInstancesProvider.
 * FrameFormProxy is the one exception.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>
    /// Bag for used Dependency-Injection-Dependencies in visual manager plug-in.
    /// </summary>
    class DependencyBag :
        IDependencyInjectable
    {
        #region Constructors

        /// <summary>
        /// Injection is requested inside the constructor, so the attributed properties have already
        /// been passed to the component model when construction returns. Passing this.GetType()
        /// rather than a fixed type means a derived class would be scanned under its own runtime
        /// type.
        /// </summary>
        public DependencyBag()
        {
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #endregion Constructors

        #region [02] Overridden Methods

        /// <summary>
        /// Required by IDependencyInjectable. The body is empty, so no checks or setup follow
        /// injection. A property the injector does not set keeps the default null of an
        /// auto-property.
        /// </summary>
        public void InjectionComplete()
        {

        }

        #endregion [02] Overridden Methods

        #region [09] Dependency injection

        /// <summary>
        /// Gets the shared <see cref="IEngine9"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider
        {
            // The setter is private, so users of the bag can read the engine provider but cannot
            // swap it. Assignment has to come through the injection requested in the constructor.
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared <see cref="IOptionStorage"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            // Shared, like the engine provider above. The attribute and the
            // ISharedSingleInstanceProvider type are kept in step, as on every Shared = true
            // entry.
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared <see cref="IOnlineManager"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared <see cref="ILanguageModelManager2"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.LanguageModel.ILanguageModelManager2> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared <see cref="ILMServiceProvider"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.LanguageModel.ILMServiceProvider> LMServiceProviderProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared <see cref="IObjectManager"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Objects.IObjectManager> ObjectMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the provider properties, this holds the frame form's IWinFormWrapperProxy
        /// directly rather than a provider of it. It uses the separate InjectFrameForm attribute
        /// instead of an instance-provider attribute.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Gets the shared <see cref="ITargetSettingsManager"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared Messageservice with keys. 
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Shared, and distinct from TargetSettingsMgrProvider above: one wraps
        /// ITargetSettingsProvider, the other ITargetSettingsManager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The first entry without Shared = true, and so typed as ISingleInstanceProvider rather
        /// than ISharedSingleInstanceProvider. When an entry is switched between shared and
        /// non-shared, the attribute and the property type must change together.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<InputAssistant.IInputAssistantService> InputAssistantServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The undo manager is requested non-shared, unlike the shared message storage just above
        /// it.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The archive reader and the writer below are separate non-shared providers. Code that
        /// reads and writes binary archives obtains each from its own property.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider
        {
            get;
            private set;
        }

        #region Visual Element
        /// <summary>
        /// Gets the shared <see cref="IVisualElementRepository"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<VisualElemRepository.IVisualElementRepository> VisualElementRepositoryProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared <see cref="ICompilerVersionManager6"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// This property and HMIMessageCategoryProvider below both wrap IMessageCategory with
        /// identical Shared = true attributes. Within this class only the property names set the
        /// two apart.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> VisualMessageCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> HMIMessageCategoryProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The same IObjectManagerUtilities3 interface is requested again as
        /// ObjectMgrUtilitiesProvider, but there as shared and through
        /// ISharedSingleInstanceProvider. The two properties differ in attribute and type, so
        /// callers must pick the one with the sharing they need.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ObjectManagerUtilities.IObjectManagerUtilities3> ObjectManagerUtilitiesProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<TextList.IGlobalTextListSearcher2> GlobalTextListSearcherProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<Core.LanguageModel.IBuildProperty> BuildPropertyProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<LibManObject.ILibraryLoader6> LibraryLoaderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IHotkeysConfigurationEditor> HotkeysConfigurationEditorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IAvailableHotkeysProvider> AvailableHotkeysProviderProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// InjectMultipleInstances yields an IMultipleInstancesProvider, a provider for a set of
        /// device catalogues rather than one. Optional = true is set on it.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<DeviceObject.IDeviceCatalogue> DeviceCataloguesProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<VisualObject.IHMIController2> HMIControllerProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// One of the few entries carrying Optional = true. It pairs with
        /// CustomSelectDeviceServiceProvidersProvider further down, which gathers the custom
        /// select-device service providers as multiple instances.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ISelectDeviceService2> SelectDeviceServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Wraps IVisualizationClientInstantiation2. VisualizationInstantiationProvider further
        /// down wraps the different interface IVisualizationClientInstantiation.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualizationClientInstantiation2> VisualizationClientInstantiationProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// IVisualObjectSearchAlgorithms2 is requested twice: here and as
        /// VisualizationAlgorithmHelperProvider. Both are plain non-shared InjectSingleInstance
        /// entries, so only the property names distinguish them.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualObjectSearchAlgorithms2> CompatibilityCachingVisualizationAlgorithmHelperProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.ILanguageFontsConfiguration> LanguageFontsConfigurationProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// VisualizationStylesRepositoryProvider
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVisualizationStylesRepository2> VisualizationStylesRepositoryProvider
        {
            // The only entry that sets both Shared = true and Optional = true. Its type therefore
            // stays ISharedSingleInstanceProvider, as the Shared flag requires.
            get;
            private set;
        }

        /// <summary>
        /// StyleListHelperProvider.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStyleListHelper3> StyleListHelperProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualSourcePosition7> VisualSourcePositionProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts a run of ProjectCompare providers for generic diffing: comparison service,
        /// viewer, modifications table, list modification algorithm. A hotkeys diff snippet
        /// provider sits among them, and a node print painter is requested further down.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ProjectCompare.IDiffGenericComparisonService> DiffGenericComparisonServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ProjectCompare.IDiffGenericViewer> DiffGenericViewerProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IHotkeysDiffSnippetProvider> HotkeysDiffSnippetProviderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ProjectCompare.IDiffGenericModificationsTable> DiffGenericModificationsTableProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ProjectCompare.IDiffGenericListModificationAlgorithm> DiffGenericListModificationAlgorithmProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The second InjectMultipleInstances entry, also Optional. It gathers any number of
        /// ICustomSelectDeviceServiceProvider implementations next to the single optional
        /// select-device service.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomSelectDeviceServiceProvider> CustomSelectDeviceServiceProvidersProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// This and AvailableVisualizationsLibrariesInputAssistantCategoryProvider both wrap the
        /// general IInputAssistantCategory. Each is followed by its own specific select interface,
        /// one for visualizations in the project and one for those in libraries.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<InputAssistant.IInputAssistantCategory> VisualizationsInProjectInputAssCategoryProvider
        {
            get;
            private set;
        }
        
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IInputAssistantCategoryVisuInProjectSelect> VisualizationsInProjectInputAssCategorySelectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<InputAssistant.IInputAssistantCategory> AvailableVisualizationsLibrariesInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IInputAssistantCategoryVisuInLibrarySelect> VisualizationsInLibrariesInputAssCategorySelectProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Same interface and attribute as CompatibilityCachingVisualizationAlgorithmHelperProvider
        /// above. Each is still its own property and is assigned separately.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.ITargetVisuLight> TargetVisuLightProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// IVisualInformationService2 is requested again as
        /// VisualizationInformationServiceProvider. Both are non-shared and differ only in name.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualInformationService2> VisualInformationServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional = true, as on the select-device service, but without Shared.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<VisualStyles.IStylePreviewControlFactory> StylePreviewControlFactoryProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// ICommand is a general interface, so the property name alone says which command this
        /// provider yields.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ICommand> UpdateLmInAllVisualisationsCommandProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisuUserManagement> VisuUserManagementProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Comes from the VisualElem namespace, while the hotkey counterpart below,
        /// VisuAccessRightHotkeyInfoProvider, comes from VisualObject.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualElem.IVisuAccessRightInfo> VisuAccessRightInfoProvider
        {
            get;
            private set;
        }
        
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisuAccessRightHotkeyInfo> VisuAccessRightHotkeyInfoProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualInterfaceService2> VisualInterfaceServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the shared <see cref="IDpiAdapter"/>
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.Views.IDpiAdapter> DpiAdapterProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IFlatVisualElementList> FlatVisualElementWrapperProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Shared style utilities, alongside the shared style list helper and the optional shared
        /// style repository above.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStyleUtilities> StyleUtilitiesProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The single font-and-range info, the font download info and the download info set below
        /// are three separate non-shared providers.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.ISingleFontAndRangeInfo> SingleFontAndRangeInfoProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IFontDownloadInfo> FontDownloadInfoProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IFontDownloadInfoSet> FontDownloadInfoSetProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The ProjectCompare node print painter, requested non-shared like the other diff helpers.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ProjectCompare.IDiffGenericNodePrintPainter> DiffGenericNodePainterProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// GetVisualizationProfileManager.
        /// </summary>
        /// <value>The visualization profile manager provider.</value>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<VisualElemRepository.Profiles.IVisualizationProfileManager6> VisualizationProfileMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// InputAssistant Variables category
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<InputAssistant.IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// IntelliSenseBuilder
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<InputAssistant.IIntelliSenseBuilder> IntelliSenseBuilderProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// SingleLineIECTextEditor
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IECTextEditor.ISingleLineIECTextEditor> SingleLineIECTextEditorProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// POUsInputAssistantCategory
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<InputAssistant.IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Duplicates the interface of VisualInformationServiceProvider. A change of interface
        /// version on one property does not carry over to the other.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualInformationService2> VisualizationInformationServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The visual manager object itself is requested shared, through the numbered
        /// IVisualManagerObject11 interface.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<VisualObject.IVisualManagerObject11> VisualManagerObjectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualProjectSettingsProvider> VisualProjectSettingsProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The older IVisualizationClientInstantiation interface.
        /// VisualizationClientInstantiationProvider above holds the
        /// IVisualizationClientInstantiation2 variant.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualizationClientInstantiation> VisualizationInstantiationProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualizationCollector> VisualizationCollectorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ImagePool.IImagePoolInputAssistantHelper> InputAssistantImagePoolTreeTableViewEditorProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The shared counterpart of ObjectManagerUtilitiesProvider. Both wrap
        /// IObjectManagerUtilities3 but through different provider types.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ObjectManagerUtilities.IObjectManagerUtilities3> ObjectMgrUtilitiesProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts the image pool group: the global pool object and the pool searcher, then the
        /// editor factory and the editor used by the input assistant.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ImagePool.IGlobalImagePoolObject> GlobalImagePoolObjectProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ImagePool.IImagePoolSearcher2> ImagePoolSearcherProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Typed as the general IPropertyViewEditorFactory. The property name alone ties it to the
        /// image pool input assistant editor requested next.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<PropertyView.IPropertyViewEditorFactory> InputAssistantImagePoolEditorFactoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualElem.IInputAssistantImagePoolEditor> InputAssistantImagePoolEditorProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IBackImageStorageHelper> BackImageConfigurationStorageProvider
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Non-shared, like the other runtime-facing user management entries such as
        /// VisuUserManagementProvider above.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IRtsUserManagementOnLine> RtsUserManagementOnLineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.ISingleLanguageFont> SingleLanguageFontProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The last entry in the bag, non-shared. A new dependency added here must follow the same
        /// attribute-to-provider-type pairing so it agrees with the injection the constructor
        /// requests.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<VisualObject.IVisualizationCountVariablesService> VisualizationCountVariablesServiceProvider
        {
            get;
            private set;
        }
        #endregion Visual Element
        #endregion [09] Dependency injection
    }
}
