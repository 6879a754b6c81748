// Host stand-in: what the host IDE does when it starts: it creates its services, registers them in
// the component model, and registers the classes of a plug-in by their [TypeGuid].
using System;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// The services of the started stand-in host.
    /// </summary>
    public class StandInHost
    {
        public HostObjectManager ObjectManager { get; private set; }

        public HostEngine Engine { get; private set; }

        public HostMessageService MessageService { get; private set; }

        public HostMessageStorage MessageStorage { get; private set; }

        public HostOptionStorage OptionStorage { get; private set; }

        public LanguageModelManager LanguageModel { get; private set; }

        public OnlineManager OnlineManager { get; private set; }

        public TargetSettingsManager TargetSettingsManager { get; private set; }

        public TargetSettingsProvider TargetSettingsProvider { get; private set; }

        public DeviceRepository DeviceRepository { get; private set; }

        public SelectDeviceService SelectDeviceService { get; private set; }

        public VisualizationProfileManager ProfileManager { get; private set; }

        public VisualElementRepository ElementRepository { get; private set; }

        private static StandInHost s_started;

        /// <summary>
        /// Creates the host's services and registers them. The host starts once per process; a
        /// second call gives the started host.
        /// </summary>
        public static StandInHost Start(string[] commandLine)
        {
            if (s_started != null)
                return s_started;

            HostComponentModel cm = HostComponentModel.Singleton;
            StandInHost host = s_started = new StandInHost();

            host.ObjectManager = new HostObjectManager();
            host.Engine = new HostEngine(host.ObjectManager, commandLine);
            cm.RegisterShared<IObjectManager>(host.ObjectManager);
            cm.RegisterShared<IEngine9>(host.Engine);

            host.OptionStorage = new HostOptionStorage();
            host.MessageService = new HostMessageService();
            host.MessageStorage = new HostMessageStorage();
            cm.RegisterShared<IOptionStorage>(host.OptionStorage);
            cm.RegisterShared<IMessageServiceWithKeys>(host.MessageService);
            cm.RegisterShared<IMessageStorage>(host.MessageStorage);
            cm.RegisterShared<IMessageCategory>(new MessageCategory("Visualization"), "VisualMessageCategoryProvider");
            cm.RegisterShared<IMessageCategory>(new MessageCategory("HMI"), "HMIMessageCategoryProvider");
            cm.Register<IUndoManager>(() => new HostUndoManager());
            cm.Register<IArchiveReader>(() => new BinaryArchiveReader());
            cm.Register<IArchiveWriter>(() => new BinaryArchiveWriter());
            cm.Register<IObjectManagerUtilities3>(() => new HostObjectManagerUtilities(host.ObjectManager));
            cm.RegisterShared<IObjectManagerUtilities3>(new HostObjectManagerUtilities(host.ObjectManager), "ObjectMgrUtilitiesProvider");
            cm.RegisterShared<ILibraryLoader6>(new HostLibraryLoader(host.ObjectManager));
            cm.RegisterShared<IDpiAdapter>(new HostDpiAdapter());

            // Language model, input assistant, IEC text editor
            host.LanguageModel = new LanguageModelManager();
            cm.RegisterShared<ILanguageModelManager2>(host.LanguageModel);
            cm.RegisterShared<ILMServiceProvider>(null);
            cm.RegisterShared<ICompilerVersionManager6>(new CompilerVersionManager(new Version(3, 5, 18, 0)));
            cm.Register<IBuildProperty>(() => null);
            cm.Register<IInputAssistantService>(() => new InputAssistantService());
            cm.Register<IVariablesInputAssistantCategory>(() => new VariablesInputAssistantCategory(host.LanguageModel));
            cm.Register<IPOUsInputAssistantCategory>(() => new POUsInputAssistantCategory(host.LanguageModel));
            cm.Register<IIntelliSenseBuilder>(() => new IntelliSenseBuilder());
            cm.Register<ISingleLineIECTextEditor>(() => new SingleLineIECTextEditor());

            // Online, devices, target settings, user management
            host.OnlineManager = new OnlineManager();
            host.TargetSettingsManager = new TargetSettingsManager();
            host.TargetSettingsProvider = new TargetSettingsProvider();
            host.DeviceRepository = new DeviceRepository();
            host.SelectDeviceService = new SelectDeviceService();
            cm.RegisterShared<IOnlineManager>(host.OnlineManager);
            cm.RegisterShared<ITargetSettingsManager>(host.TargetSettingsManager);
            cm.RegisterShared<ITargetSettingsProvider>(host.TargetSettingsProvider);
            cm.RegisterShared<IDeviceRepository>(host.DeviceRepository);
            cm.Register<IDeviceCatalogue>(() => new DeviceCatalogue(host.DeviceRepository));
            cm.Register<ISelectDeviceService2>(() => host.SelectDeviceService);
            cm.Register<IVisuUserManagement>(() => new VisuUserManagement());
            cm.Register<IVisuAccessRightHotkeyInfo>(() => new VisuAccessRightHotkeyInfo());
            cm.Register<IRtsUserManagementOnLine>(() => new RtsUserManagementOnLine());
            cm.Register<ICommunicationSettings>(() => new CommunicationSettings());

            // Visualizations, elements, instantiation
            host.ElementRepository = new VisualElementRepository();
            host.ProfileManager = new VisualizationProfileManager();
            cm.RegisterShared<IVisualElementRepository>(host.ElementRepository);
            cm.RegisterShared<IVisualizationProfileManager6>(host.ProfileManager);
            cm.Register<IVisuAccessRightInfo>(() => new VisuAccessRightInfo());
            cm.Register<IInputAssistantImagePoolEditor>(() => new InputAssistantImagePoolEditor());
            cm.Register<IVisualizationClientInstantiation2>(() => new VisualizationClientInstantiation());
            cm.Register<IVisualizationClientInstantiation>(() => new VisualizationClientInstantiation());
            cm.Register<IVisualObjectSearchAlgorithms2>(() => new VisualObjectSearchAlgorithms());
            cm.Register<IVisualizationCollector>(() => new VisualizationCollector());
            cm.Register<IVisualSourcePosition7>(() => new VisualSourcePosition());
            cm.Register<IVisualInformationService2>(() => new VisualInformationService());
            cm.Register<IVisualInterfaceService2>(() => new VisualInterfaceService());
            cm.Register<IFlatVisualElementList>(() => new FlatVisualElementList());
            cm.Register<IVisualizationCountVariablesService>(() => new VisualizationCountVariablesService());
            cm.Register<IEditorViewFactory>(() => new VisualEditorViewFactory());
            cm.Register<IInputAssistantCategoryVisuInProjectSelect>(() => new VisualizationsInProjectInputAssistantCategory());
            cm.Register<IInputAssistantCategoryVisuInLibrarySelect>(() => new VisualizationsInLibrariesInputAssistantCategory());
            cm.Register<IInputAssistantCategory>(() => new VisualizationsInProjectInputAssistantCategory(), "VisualizationsInProjectInputAssCategoryProvider");
            cm.Register<IInputAssistantCategory>(() => new VisualizationsInLibrariesInputAssistantCategory(), "AvailableVisualizationsLibrariesInputAssistantCategoryProvider");
            cm.Register<ICommand>(() => null, "UpdateLmInAllVisualisationsCommandProvider");

            // Manager object, clients, styles, image pool, text lists; compare engine
            VisualManagerServices.Register(cm);
            ProjectCompareServices.Register(cm);
            return host;
        }

        /// <summary>
        /// Registers every class of the plug-in assembly that carries a [TypeGuid] under each
        /// interface it implements, as the host does when it loads a plug-in.
        /// </summary>
        public static void RegisterPlugIn(Assembly plugIn, HostEngine engine)
        {
            HostComponentModel cm = HostComponentModel.Singleton;
            foreach (Type type in plugIn.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetCustomAttributes(typeof(TypeGuidAttribute), false).Length > 0))
            {
                foreach (Type contract in type.GetInterfaces())
                    cm.Register(contract, type);

                if (typeof(ICommand).IsAssignableFrom(type))
                    engine.CommandManager.Register((ICommand)Activator.CreateInstance(type, true));
                else if (typeof(ICommandCategory).IsAssignableFrom(type))
                    engine.CommandManager.Register((ICommandCategory)Activator.CreateInstance(type, true));
                else if (typeof(ICommandLineSwitchDescription).IsAssignableFrom(type))
                    engine.CommandLineManager.SwitchDescriptions.Add((ICommandLineSwitchDescription)Activator.CreateInstance(type, true));
            }
        }
    }
}
