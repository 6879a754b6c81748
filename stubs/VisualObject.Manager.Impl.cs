// Host stand-in: PELTELOR.ElreVia.VisualObject, the visualization manager object (plain data for the object manager), its
// view settings and target properties, and the small services around it (target visu light, project settings, back image storage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The visualization manager of an application.</summary>
    public class VisualManagerObject : ObjectBase, IVisualManagerObject11, ILanguageModelProvider
    {
        private readonly VisualManagerViewSettings _viewSettings = new VisualManagerViewSettings();
        private readonly HotkeysConfiguration _hotkeys = new HotkeysConfiguration();
        private VisualizationTargetProperties _targetProperties = new VisualizationTargetProperties();
        private IVisualizationClientInstantiationStorage _instantiationStorage;
        private IVisuUserManagement _visuUserMgmt;
        private ILanguageFontsConfiguration _languageFontsConfig;
        private FontDownloadConfig _fontDownloadConfig;
        private VisualManagerFontSettings _fontSettings;

        public IVisualManagerViewSettings ViewSettings
        {
            get { return _viewSettings; }
        }

        public IHotkeysConfiguration Hotkeys
        {
            get { return _hotkeys; }
        }

        public IVisualizationTargetProperties TargetProperties
        {
            get { return _targetProperties; }
        }

        /// <summary>The target's properties as the host sets them up for the manager.</summary>
        public VisualizationTargetProperties VisualizationTargetProperties
        {
            get { return _targetProperties; }
            set { _targetProperties = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        public IVisualizationClientInstantiationStorage VisualizationInstantiationStorage
        {
            get { return _instantiationStorage; }
        }

        public IVisualizationClientInstantiationStorage CreateVisualizationInstantiationStorage()
        {
            _instantiationStorage = new VisualizationClientInstantiationStorage();
            return _instantiationStorage;
        }

        public IVisuUserManagement VisuUserMgmt
        {
            get { return _visuUserMgmt; }
        }

        public void CreateVisuUserManagement()
        {
            _visuUserMgmt = new VisuUserManagement();
        }

        public void InsertVisuUserManagement(IVisuUserManagement userManagement)
        {
            _visuUserMgmt = userManagement;
        }

        public void RemoveVisuUserManagement()
        {
            _visuUserMgmt = null;
        }

        public ILanguageFontsConfiguration LanguageFontsConfig
        {
            get { return _languageFontsConfig; }
        }

        public void CreateLanguageFontsConfigWithTempData(ILanguageFontsConfiguration tempData)
        {
            _languageFontsConfig = tempData == null ? new LanguageFontsConfiguration() : ObjectCopier.Copy(tempData);
        }

        public IFontDownloadConfig FontDownloadConfig
        {
            get { return _fontDownloadConfig; }
        }

        public void CreateEmptyFontDownloadConfig()
        {
            _fontDownloadConfig = new FontDownloadConfig();
        }

        public string VisuInitializationCode { get; set; } = string.Empty;

        public Guid LanguageModelApplicationGuid
        {
            get { return ApplicationOfObject.Find(MetaObject); }
        }

        /// <summary>The global variable CurrentVisu when the visualizations use it globally.</summary>
        public ISignature[] GetLanguageModel()
        {
            if (MetaObject == null || !_viewSettings.UseCurrentVisuGlobally)
                return new ISignature[0];
            Signature globals = new Signature(MetaObject.Name, Operator.VAR_GLOBAL, MetaObject.ObjectGuid);
            globals.AddVariable("CurrentVisu", "STRING");
            return new ISignature[] { globals };
        }

        public IVisualManagerFontSettings FontSettings
        {
            get { return _fontSettings; }
        }

        public void CreateFontSettings()
        {
            _fontSettings = new VisualManagerFontSettings();
        }

        /// <summary>Whether the application defines the overlay visualization (the host sets it).</summary>
        public bool OverlayVisuDefine { get; set; }

        public bool IsOverlayVisuDefineSet()
        {
            return OverlayVisuDefine;
        }

        /// <summary>Usable when the primary project has a visualization manager.</summary>
        public EOverlayNotUsableReason IsOverlayUsable()
        {
            IEngine engine = HostComponentModel.Singleton.Create<IEngine9>() ?? HostComponentModel.Singleton.Create<IEngine>();
            IObjectManager objectManager = HostComponentModel.Singleton.Create<IObjectManager>();
            IProject project = engine?.Projects?.PrimaryProject;
            if (project == null || objectManager == null)
                return EOverlayNotUsableReason.ENoVisualManager;
            bool bHasManager = objectManager.GetAllObjects(project.Handle)
                .Any(guid => typeof(IVisualManagerObject).IsAssignableFrom(objectManager.GetMetaObjectStub(project.Handle, guid).ObjectType));
            return bHasManager ? EOverlayNotUsableReason.EOverlayUsable : EOverlayNotUsableReason.ENoVisualManager;
        }
    }

    /// <summary>The application an object belongs to: the first application among its parents.</summary>
    internal static class ApplicationOfObject
    {
        public static Guid Find(IMetaObject metaObject)
        {
            if (metaObject == null)
                return Guid.Empty;
            IObjectManager objectManager = HostComponentModel.Singleton.Create<IObjectManager>();
            Guid guid = metaObject.ParentObjectGuid;
            while (guid != Guid.Empty)
            {
                IMetaObjectStub stub = objectManager.GetMetaObjectStub(metaObject.ProjectHandle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                    return guid;
                guid = stub.ParentObjectGuid;
            }
            return Guid.Empty;
        }
    }

    public class VisualManagerViewSettings : IVisualManagerViewSettings17
    {
        public bool ExtendedSettings { get; set; }

        public int MemoryBufferSize { get; set; } = 400000;

        public int PaintBufferSize { get; set; } = 50000;

        public bool InternalVisualization { get; set; }

        /// <summary>Whether the target can run the visualization in the PLC (the host sets it).</summary>
        public bool SupportsVisualizationInPlc { get; set; } = true;

        public bool UseCurrentVisuGlobally { get; set; }

        public bool TransferFilesToPlc { get; set; } = true;

        public string VisualizationStyle { get; set; }

        public int MaxNumOfClients { get; set; } = 100;

        public string Language { get; set; } = string.Empty;

        public string NumpadDialog { get; set; } = string.Empty;

        public string KeypadDialog { get; set; } = string.Empty;

        public bool UseInputWithLimits { get; set; }

        public string InputWithLimitsDialog { get; set; } = string.Empty;

        public bool TouchHandlingActive { get; set; }

        public bool SemiTransparentDrawingActive { get; set; }

        public bool TransferSvgAndConvertedImages { get; set; }

        public string LoginDialog { get; set; } = string.Empty;

        public string ChangePasswordDialog { get; set; } = string.Empty;

        public string ChangeConfigDialog { get; set; } = string.Empty;

        public GlobalOpenNumpadKeypadType GlobalOpenNumpadKeypadType { get; set; }

        public string PositionX { get; set; } = string.Empty;

        public string PositionY { get; set; } = string.Empty;

        public string BackImage { get; set; } = string.Empty;

        public int BackImageLeft { get; set; }

        public int BackImageTop { get; set; }

        public int BackImageRight { get; set; }

        public int BackImageBot { get; set; }

        public bool BackImageWarning { get; set; }

        public bool BackImageLimit { get; set; }
    }

    /// <summary>What the manager's target offers: its hotkeys, fonts and image support.</summary>
    public class VisualizationTargetProperties : IVisualizationTargetProperties2
    {
        public IAvailableHotkeysProvider AvailableHotkeys { get; set; }

        public IAvailableTargetConstraintsProvider2 AvailableTargetConstraints { get; set; } = new AvailableTargetConstraints();

        /// <summary>Whether the target runs the reduced ("light") target visualization.</summary>
        public bool TargetVisuLight { get; set; }
    }

    public class AvailableTargetConstraints : IAvailableTargetConstraintsProvider7
    {
        public IVisualTargetFonts TargetFonts { get; set; }

        public bool SVGFullSupported { get; set; }
    }

    public class VisualTargetFonts : IVisualTargetFonts
    {
        public VisualTargetFonts(params IVisualTargetFont[] fonts)
        {
            TargetFonts = fonts;
        }

        public IVisualTargetFont[] TargetFonts { get; }
    }

    public class VisualTargetFont : IVisualTargetFont
    {
        public VisualTargetFont(string stFontName, string stWindowsMatchingFontName)
        {
            FontName = stFontName;
            WindowsMatchingFontName = stWindowsMatchingFontName;
        }

        public string FontName { get; }

        public string WindowsMatchingFontName { get; }
    }

    /// <summary>
    /// The keys that may be configured as hotkeys. Without arguments: the function keys, Enter, Escape,
    /// Tab, the cursor keys and the letters and digits, each alone and with Ctrl, Shift and Alt.
    /// </summary>
    public class AvailableHotkeysProvider : IAvailableHotkeysProvider
    {
        private readonly List<Keys> _keys;

        public AvailableHotkeysProvider()
        {
            List<Keys> keyCodes = new List<Keys> { Keys.Enter, Keys.Escape, Keys.Tab, Keys.Space, Keys.Left, Keys.Right, Keys.Up, Keys.Down, Keys.PageUp, Keys.PageDown, Keys.Home, Keys.End };
            for (Keys key = Keys.F1; key <= Keys.F12; key++)
                keyCodes.Add(key);
            for (Keys key = Keys.A; key <= Keys.Z; key++)
                keyCodes.Add(key);
            for (Keys key = Keys.D0; key <= Keys.D9; key++)
                keyCodes.Add(key);
            Keys[] modifiers = { Keys.None, Keys.Control, Keys.Shift, Keys.Alt };
            _keys = modifiers.SelectMany(modifier => keyCodes.Select(key => key | modifier)).ToList();
        }

        public AvailableHotkeysProvider(IEnumerable<Keys> keys)
        {
            _keys = keys.ToList();
        }

        public IEnumerable<Keys> AvailableHotkeys
        {
            get { return _keys; }
        }
    }

    public class HotkeysConfiguration : IHotkeysConfiguration
    {
        public IList<IHotkeyInput> ConfiguredHotkeys { get; } = new List<IHotkeyInput>();
    }

    public class VisualManagerFontSettings : IVisualManagerFontSettings
    {
        public bool AutoFontSizeReduction { get; set; }

        public object Clone()
        {
            return ObjectCopier.Copy(this);
        }
    }

    /// <summary>Tells from the manager's target properties whether the target runs the light target visualization.</summary>
    public class TargetVisuLight : ITargetVisuLight
    {
        private int _nProjectHandle;
        private Guid _objectGuid;

        public void Initialize(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public bool IsTargetVisuLight()
        {
            IObjectManager objectManager = HostComponentModel.Singleton.Create<IObjectManager>();
            IMetaObject metaObject = objectManager.GetObjectToRead(_nProjectHandle, _objectGuid);
            VisualizationTargetProperties properties = (metaObject?.Object as IVisualManagerObject2)?.TargetProperties as VisualizationTargetProperties;
            return properties != null && properties.TargetVisuLight;
        }
    }

    /// <summary>The project's visualization settings, as the host sets them up.</summary>
    public class VisualProjectSettingsProvider : IVisualProjectSettingsProvider
    {
        public VisualProjectSettingsProvider(bool bUsePropertyHandling)
        {
            UsePropertyHandling = bUsePropertyHandling;
        }

        public bool UsePropertyHandling { get; }
    }

    /// <summary>
    /// Keeps one default background image configuration (image id, content area and flags) in the file
    /// BackImageConfiguration.txt of <see cref="StorageDirectory"/>.
    /// </summary>
    public class BackImageStorageHelper : IBackImageStorageHelper
    {
        private const string FileName = "BackImageConfiguration.txt";

        public static string StorageDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HostStandIn");

        private static string FilePath
        {
            get { return Path.Combine(StorageDirectory, FileName); }
        }

        public void SaveBackImageData(IVisualManagerObject manager)
        {
            IVisualManagerViewSettings17 settings = GetSettings(manager);
            Directory.CreateDirectory(StorageDirectory);
            File.WriteAllLines(FilePath, new[]
            {
                "BackImage=" + settings.BackImage,
                "Left=" + settings.BackImageLeft.ToString(CultureInfo.InvariantCulture),
                "Top=" + settings.BackImageTop.ToString(CultureInfo.InvariantCulture),
                "Right=" + settings.BackImageRight.ToString(CultureInfo.InvariantCulture),
                "Bottom=" + settings.BackImageBot.ToString(CultureInfo.InvariantCulture),
                "Warning=" + settings.BackImageWarning,
                "Limit=" + settings.BackImageLimit
            });
        }

        public bool LoadAndSetBackImageData(IVisualManagerObject manager)
        {
            IVisualManagerViewSettings17 settings = GetSettings(manager);
            if (!File.Exists(FilePath))
                return false;
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string stLine in File.ReadAllLines(FilePath))
            {
                int nIndex = stLine.IndexOf('=');
                if (nIndex > 0)
                    values[stLine.Substring(0, nIndex)] = stLine.Substring(nIndex + 1);
            }
            if (!values.TryGetValue("BackImage", out string stImage) || stImage.Length == 0)
                return false;
            settings.BackImage = stImage;
            settings.BackImageLeft = ReadInt(values, "Left");
            settings.BackImageTop = ReadInt(values, "Top");
            settings.BackImageRight = ReadInt(values, "Right");
            settings.BackImageBot = ReadInt(values, "Bottom");
            settings.BackImageWarning = ReadBool(values, "Warning");
            settings.BackImageLimit = ReadBool(values, "Limit");
            return true;
        }

        public bool CheckForExistingBackImageData(IVisualManagerObject manager)
        {
            return File.Exists(FilePath);
        }

        private static IVisualManagerViewSettings17 GetSettings(IVisualManagerObject manager)
        {
            if (manager == null)
                throw new ArgumentNullException(nameof(manager));
            return manager.ViewSettings as IVisualManagerViewSettings17
                ?? throw new ArgumentException("The manager has no background image settings", nameof(manager));
        }

        private static int ReadInt(Dictionary<string, string> values, string stKey)
        {
            return values.TryGetValue(stKey, out string stValue) && int.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int nValue) ? nValue : 0;
        }

        private static bool ReadBool(Dictionary<string, string> values, string stKey)
        {
            return values.TryGetValue(stKey, out string stValue) && bool.TryParse(stValue, out bool bValue) && bValue;
        }
    }
}
