/*
 * Builds one sample project through the host's object manager and registers the matching data in
 * the host's device repository, target settings, online manager, language model, select-device
 * service, option storage, element repository and profile manager. Build adds the project, makes
 * it primary, then adds objects from the top down, each under a parent whose guid an earlier
 * AddObject call returned, so the order of its steps matters. The guids and handles kept in the
 * properties let callers find each object again. The dialog library lives in a static field, so
 * only the first Build of a process adds it and every later sample shares its handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;

namespace ExampleHost
{
    /// <summary>
    /// The sample project of the start: a device with an application that holds a visualization
    /// manager with a target, two web and a remote target client, an HMI visualization (and an HMI
    /// device type in the device repository), three
    /// visualizations whose elements use variables and colour values, a task for the visualization,
    /// a global text list, an image pool, and a library with the standard dialogs.
    /// </summary>
    public class SampleProject
    {
        /// <summary>
        /// Handle returned by AddProject for this sample; every object Build adds lives in this
        /// project, apart from the dialog library.
        /// </summary>
        public int ProjectHandle { get; private set; }
        public int LibraryHandle { get; private set; }
        /// <summary>
        /// Guids returned by AddObject for the sample's objects; they stay Guid.Empty until Build
        /// assigns them.
        /// </summary>
        public Guid Device { get; private set; }
        public Guid Application { get; private set; }
        public Guid VisualManager { get; private set; }
        public Guid TargetVisualization { get; private set; }
        public Guid WebVisualization { get; private set; }
        public Guid SecondWebVisualization { get; private set; }
        public Guid RemoteTargetVisualization { get; private set; }
        public Guid HMIVisualization { get; private set; }
        public Guid MainVisualization { get; private set; }
        public Guid SubVisualization { get; private set; }
        public Guid UnusedVisualization { get; private set; }
        public Guid TextList { get; private set; }
        public Guid ImagePool { get; private set; }
        /// <summary>
        /// Keys under which Build registers the device descriptions and the target settings, so
        /// lookups by device id find them.
        /// </summary>
        public DeviceIdentification DeviceId { get; private set; }
        public DeviceIdentification HMIDeviceId { get; private set; }
        /// <summary>
        /// Second device with its own application, visualization manager and web client, separate
        /// from the first device's tree.
        /// </summary>
        public Guid RtsDevice { get; private set; }
        public Guid RtsVisualManager { get; private set; }
        public Guid RtsWebVisualization { get; private set; }
        /// <summary>
        /// The PLC_PRG signature itself, kept so callers can read the variables that the
        /// visualization expressions refer to.
        /// </summary>
        public Signature PlcPrg { get; private set; }

        /// <summary>
        /// -1 means the dialog library has not been added yet; being static, the value outlives one
        /// Build, so later samples reuse the first library project.
        /// </summary>
        private static int s_nLibraryHandle = -1;

        public static SampleProject Build(StandInHost host)
        {
            var om = host.ObjectManager;
            var sample = new SampleProject();
            // The chained assignment stores the handle in the sample and in h, which every later
            // AddObject call of Build receives.
            int h = sample.ProjectHandle = om.AddProject("Sample");
            // Each Build call makes its own new project the primary one of the engine.
            host.Engine.Projects.SetPrimaryProject(h);

            // The device with its description and target settings; its PLC keeps files in a folder.
            sample.DeviceId = new DeviceIdentification(4096, "1000 0001", "3.5.17.0");
            host.DeviceRepository.AddDevice(new DeviceDescription(sample.DeviceId, new DeviceInfo
            {
                Name = "Stand-in PLC",
                Vendor = "Stand-in",
                OrderNumber = "SP-1",
                Description = "PLC of the stand-in host",
            }));
            var settings = new TargetSettings();
            // Setting keys are backslash-separated paths; the doubled backslash in the C# literal
            // yields a single one. The version matches the one in DeviceId.
            settings.Set("runtime_identification\\version", "3.5.17.0");
            // Four visualization clients with a limit of ten.
            settings.Set("visualization\\targetsupport\\maximum_number_of_visualization_clients", 4);
            settings.Set("visualization\\targetsupport\\maximum_number_of_visualization_clients_limit", 10);
            settings.Set("visualization\\targetsupport\\transferfilestoplc", true);
            settings.Set("visualization\\targetsupport\\supportslocalvisualizationfiles", true);
            settings.Set("visualization\\targetsupport\\targetvisualization_antialiasing", true);
            settings.Set("visualization\\targetsupport\\targetvisualization_fontdownloadusage", 1);
            settings.Set("visualization\\targetsupport\\targetvisualization_fontdownloaddefaulttype", 1);
            settings.Set("visualization\\targetsupport\\targetvisualization_fontdownloadTargetFonts", "");
            // The preset values below name NumPad2 and Keypad2, which Build adds to the dialog
            // library further down.
            settings.Set("visualization\\targetsupport\\dialogsettings_UseVisuDialogs", true);
            settings.Set("visualization\\targetsupport\\dialogsettings_numpad_preset", "VisuDialogs.NumPad2");
            settings.Set("visualization\\targetsupport\\dialogsettings_keypad_preset", "VisuDialogs.Keypad2");
            // Stored under DeviceId, the same identification the device description and the device
            // object carry.
            host.TargetSettingsManager.Add(sample.DeviceId, settings);
            // A Guid.Empty parent makes the device a top-level object of the project.
            sample.Device = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(sample.DeviceId), "Device", -1);
            // Needs the guid that the AddObject call above returns, so it must follow it.
            host.OnlineManager.ConfigureDevice(sample.Device);

            // The application is a child of the device; the language model context, task
            // configuration, visualizations and manager below all hang under it.
            sample.Application = om.AddObject(h, sample.Device, Guid.NewGuid(), new PlainApplicationObject(), "Application", -1);

            // Language model: the POU the visualizations use, and a global variable list.
            PreCompileContext context = host.LanguageModel.AddApplication(h, sample.Application);
            // The element expressions below refer to these variables by the text "PLC_PRG.<name>",
            // so the names must stay in step with them.
            sample.PlcPrg = new Signature("PLC_PRG", Operator.PROGRAM, Guid.NewGuid());
            sample.PlcPrg.AddVariable("bLamp", "BOOL");
            sample.PlcPrg.AddVariable("nValue", "INT");
            sample.PlcPrg.AddVariable("dwAlarm", "DWORD");
            sample.PlcPrg.AddVariable("rTemp", "REAL");
            context.AddSignature(sample.PlcPrg);
            // Global variable list whose gCounter the Sub button uses as "GVL.gCounter".
            var gvl = new Signature("GVL", Operator.VAR_GLOBAL, Guid.NewGuid());
            gvl.AddVariable("gCounter", "DINT");
            context.AddSignature(gvl);

            // The task that runs the visualization.
            Guid taskConfig = om.AddObject(h, sample.Application, Guid.NewGuid(),
                new TaskConfigObject { TargetTaskInfo = new TargetTaskInfo(1000, 10000000, 1000) }, "Task Configuration", -1);
            // A cyclic task of 200 ms under the task configuration, naming the program
            // VisuElems.Visu_Prg.
            om.AddObject(h, taskConfig, Guid.NewGuid(), new TaskObject(KindOfTask.Cyclic, "T#200ms", "ms", "VisuElems.Visu_Prg"), "VISU_TASK", -1);

            // Visualizations: Main uses Sub in a frame; Unused is referenced by nobody.
            var main = new VisualizationObject()
                .AddElement(new VisualElement(1, "Rectangle", "GenElemInst_1")
                    .SetExpression("Toggle", "PLC_PRG.bLamp")
                    .SetExpression("Text", "PLC_PRG.nValue")
                    .AddColorVariables("Colors", 0x00FF0000u, 0x0000FF00u, "PLC_PRG.dwAlarm", 0x00FFFFFFu))
                .AddElement(Frame(2, "Sub"))
                .AddElement(new VisualElement(3, "Table", "GenElemInst_3")
                    .SetExpression("Data", "PLC_PRG.rTemp")
                    .AddTableColumns("Columns", new VisualElement(4, "Rectangle", "Column_0").AddSingleColorVariable("CellColor", 0x00112233u)));
            // Main's frame refers to Sub only by the name string "Sub", the name given to Sub's
            // object further down.
            sample.MainVisualization = AddVisualization(host, h, sample.Application, main, "Main", VisualUsageType.Normal);
            // The button of Sub, whose text colour follows PLC_PRG.dwAlarm.
            var sub = new VisualElement(1, "Button", "GenElemInst_1")
                .SetExpression("Tap", "GVL.gCounter")
                .AddTextColor("TextColor", "PLC_PRG.dwAlarm");
            // Access rights of user groups on the button and a hotkey of Sub: "Operators" is an old
            // name of group 3, group 7 is in no user management, group 2 is missing.
            sub.UserMgmtAccesRights.Add(new VisuAccessRightInfo("Admin", 1, VisuAccessRightType.Full));
            sub.UserMgmtAccesRights.Add(new VisuAccessRightInfo("Operators", 3, VisuAccessRightType.Normal));
            sub.UserMgmtAccesRights.Add(new VisuAccessRightInfo("Maintenance", 7, VisuAccessRightType.Invisible));
            // Sub holds just the button and declares one interface variable, nSetpoint of type
            // INT.
            var subVisualization = new VisualizationObject().AddElement(sub).AddInterfaceVariable("nSetpoint", "INT", false);
            // Hotkey F2 with access entries for groups 1 and 7 only.
            var hotkey = new HotkeyInput(1, new Hotkey(Keys.F2));
            hotkey.AccessRights.Add(new VisuAccessRightHotkeyInfo { GroupName = "Admin", GroupId = 1, IsOperable = true });
            hotkey.AccessRights.Add(new VisuAccessRightHotkeyInfo { GroupName = "Maintenance", GroupId = 7, IsOperable = false });
            subVisualization.Hotkeys.ConfiguredHotkeys.Add(hotkey);
            sample.SubVisualization = AddVisualization(host, h, sample.Application, subVisualization, "Sub", VisualUsageType.Normal);
            // One lamp bound to PLC_PRG.bLamp; no frame or client names this visualization.
            sample.UnusedVisualization = AddVisualization(host, h, sample.Application,
                new VisualizationObject().AddElement(new VisualElement(1, "Lamp", "GenElemInst_1").SetExpression("Value", "PLC_PRG.bLamp")), "Unused", VisualUsageType.Normal);

            // The visualization manager and its clients.
            sample.VisualManager = om.AddObject(h, sample.Application, Guid.NewGuid(), new VisualManagerObject(), "Visualization Manager", -1);
            // Each client names its start visualization by the name string, here the visualization
            // added as "Main".
            var target = new TargetVisualizationObject();
            target.ViewSettings.StartVisu = "Main";
            sample.TargetVisualization = om.AddObject(h, sample.VisualManager, Guid.NewGuid(), target, "TargetVisualization", -1);
            var web = new WebVisualizationObject();
            web.ViewSettings.StartVisu = "Main";
            sample.WebVisualization = om.AddObject(h, sample.VisualManager, Guid.NewGuid(), web, "WebVisualization", -1);
            // The second web client starts with Sub and writes its own page file, second.htm.
            var secondWeb = new WebVisualizationObject();
            secondWeb.ViewSettings.StartVisu = "Sub";
            secondWeb.ViewSettings.HtmFileName = "second.htm";
            ((IWebVisualizationViewSettings5)secondWeb.ViewSettings).MainStartHtm = true;
            sample.SecondWebVisualization = om.AddObject(h, sample.VisualManager, Guid.NewGuid(), secondWeb, "SecondWebVisualization", -1);
            var remote = new RemoteTargetVisualizationObject();
            remote.ViewSettings.StartVisu = "Main";
            sample.RemoteTargetVisualization = om.AddObject(h, sample.VisualManager, Guid.NewGuid(), remote, "RemoteTargetVisualization", -1);
            // The HMI object is top-level, not under the application; Build sets no HMI device
            // type or communication path on it.
            sample.HMIVisualization = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new HMIVisualizationObject(), "HMI", -1);
            // Device type 4102 is the same number as the category added next and listed in
            // Categories, so the panel shows under "HMI panels".
            sample.HMIDeviceId = new DeviceIdentification(4102, "1000 0002", "3.5.17.0");
            host.DeviceRepository.AddCategory(4102, "HMI panels");
            host.DeviceRepository.AddDevice(new DeviceDescription(sample.HMIDeviceId, new DeviceInfo
            {
                Name = "Stand-in HMI panel",
                Vendor = "Stand-in",
                OrderNumber = "SP-HMI-7",
                Description = "Touch panel of the stand-in host",
                Categories = new[] { 4102 },
            }));
            // Adds the gateway entry only while the service lists no devices, so a service that
            // already has entries keeps its list unchanged.
            if (host.SelectDeviceService.Devices.Count == 0)
                host.SelectDeviceService.AddDevice(new Gateway(Guid.NewGuid(), "Gateway-1"), "PLC on the network", new DeviceAddress("0301.1001"));

            // Global text list with two languages, and the global image pool.
            var textList = new GlobalTextListObject("en", "de");
            textList.AddRow("Hello", "Hello", "Hello", "Hallo");
            sample.TextList = om.AddObject(h, Guid.Empty, Guid.NewGuid(), textList, "GlobalTextList", -1);

            // The user option with the fonts whose download an earlier download to the PLC decided
            // (the fonts tab lists them): a binary archive as Base64 text.
            var fontInfos = new FontDownloadInfoSet();
            // Both fonts have a defined download behaviour; only Arial is downloaded.
            fontInfos.AddInfo("Arial", new FontDownloadInfo { Fontname = "Arial", DownloadActiv = true, BehaviourForDownloadDefined = true });
            fontInfos.AddInfo("Courier New", new FontDownloadInfo { Fontname = "Courier New", DownloadActiv = false, BehaviourForDownloadDefined = true });
            // The set is written as a binary archive into memory with UTF-8 text encoding.
            var fontInfoArchive = new System.IO.MemoryStream();
            var fontInfoWriter = new PELTELOR.ElreVia.Core.Objects.BinaryArchiveWriter();
            fontInfoWriter.Initialize(fontInfoArchive, System.Text.Encoding.UTF8);
            fontInfoWriter.Save(fontInfos);
            // ToArray takes the whole written buffer, and its Base64 text goes into the value
            // "Fontdownloadinformation" of a subkey under the user option root.
            host.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.User).CreateSubKey("{246001F4-279D-43AC-B241-948EB31120E1}")["Fontdownloadinformation"] = Convert.ToBase64String(fontInfoArchive.ToArray());
            var pool = new GlobalImagePoolObject();
            // A blank 32 by 32 bitmap as the pool's single item.
            pool.AddItem("Logo", new Bitmap(32, 32));
            sample.ImagePool = om.AddObject(h, Guid.Empty, Guid.NewGuid(), pool, "GlobalImagePool", -1);

            // A library with the standard dialogs, loaded once like a library of the host.
            if (s_nLibraryHandle < 0)
            {
                // The dialog library is its own project, apart from the sample project.
                s_nLibraryHandle = om.AddProject("VisuDialogs, 4.1.0.0 (System)", null, true);
                // Four empty visualizations, each with the usage type the dialog settings look
                // for; all are top-level objects of the library project.
                AddVisualization(host, s_nLibraryHandle, Guid.Empty, new VisualizationObject(), "NumPad2", VisualUsageType.NumPad);
                AddVisualization(host, s_nLibraryHandle, Guid.Empty, new VisualizationObject(), "Keypad2", VisualUsageType.NumPad);
                AddVisualization(host, s_nLibraryHandle, Guid.Empty, new VisualizationObject(), "Login", VisualUsageType.LoginVisualization);
                AddVisualization(host, s_nLibraryHandle, Guid.Empty, new VisualizationObject(), "InputWithLimits", VisualUsageType.Dialog);
            }
            // Every sample returns the same library handle, whether or not this Build added the
            // library.
            sample.LibraryHandle = s_nLibraryHandle;

            // The element types of the visualization profile.
            foreach (string stType in new[] { "Rectangle", "Frame", "Table", "Button", "Lamp" })
                host.ElementRepository.Install(new PELTELOR.ElreVia.VisualElemRepository.VisualElementIdentification(stType, stType));

            // Sets version 4.1 as the active visualization profile, with one System library,
            // VisuElemBase, also at 4.1.
            host.ProfileManager.SetActiveProfile(new VisualizationProfile("Visualization 4.1", new Version(4, 1, 0, 0),
                new VisualizationProfileLibrary("System", "VisuElemBase", new Version(4, 1, 0, 0))));

            // A second PLC whose runtime (3.5.18) allows the runtime-based user management, with a manager of its own.
            var rtsDeviceId = new DeviceIdentification(4096, "1000 0002", "3.5.18.0");
            // Only the runtime version is set here, none of the visualization keys the first
            // device has.
            var rtsSettings = new TargetSettings();
            rtsSettings.Set("runtime_identification\\version", "3.5.18.0");
            host.TargetSettingsManager.Add(rtsDeviceId, rtsSettings);
            // Top-level like the first device, with its own device id.
            sample.RtsDevice = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(rtsDeviceId), "Device 3.5.18", -1);
            host.OnlineManager.ConfigureDevice(sample.RtsDevice);
            // The application guid stays a local; only the manager and web client below it are
            // kept in properties.
            Guid rtsApplication = om.AddObject(h, sample.RtsDevice, Guid.NewGuid(), new PlainApplicationObject(), "Application", -1);
            sample.RtsVisualManager = om.AddObject(h, rtsApplication, Guid.NewGuid(), new VisualManagerObject(), "Visualization Manager", -1);
            sample.RtsWebVisualization = om.AddObject(h, sample.RtsVisualManager, Guid.NewGuid(), new WebVisualizationObject(), "WebVisualization", -1);
            return sample;
        }

        /// <summary>
        /// Frame element referring to one visualization by name; its instance name follows the
        /// other elements, so id 2 gives "GenElemInst_2".
        /// </summary>
        private static VisualElement Frame(int id, string stReferenced)
        {
            var frame = new VisualElement(id, "Frame", "GenElemInst_" + id);
            frame.ReferencedVisualizations.Add(stReferenced);
            return frame;
        }

        /// <summary>
        /// Adds the visualization under parent and then stores a VisualProperty with the given
        /// usage under PropertyGuid; the property needs the guid from the first call, so the order
        /// is fixed.
        /// </summary>
        private static Guid AddVisualization(StandInHost host, int h, Guid parent, VisualizationObject visu, string stName, VisualUsageType usage)
        {
            Guid guid = host.ObjectManager.AddObject(h, parent, Guid.NewGuid(), visu, stName, -1);
            host.ObjectManager.SetProperty(h, guid, VisualProperty.PropertyGuid, new VisualProperty(usage, false));
            return guid;
        }
    }
}
