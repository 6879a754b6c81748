// Host stand-in: PELTELOR.ElreVia.VisualObject, the visualization manager object, its settings, fonts and hotkeys.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualManagerObject : IObject
    {
        IVisualManagerViewSettings ViewSettings { get; }
    }

    public interface IVisualManagerObject2 : IVisualManagerObject
    {
        IHotkeysConfiguration Hotkeys { get; }

        IVisualizationTargetProperties TargetProperties { get; }
    }

    public interface IVisualManagerObject3 : IVisualManagerObject2
    {
        /// <summary>Null until <see cref="CreateVisualizationInstantiationStorage"/> was called.</summary>
        IVisualizationClientInstantiationStorage VisualizationInstantiationStorage { get; }

        IVisualizationClientInstantiationStorage CreateVisualizationInstantiationStorage();
    }

    public interface IVisualManagerObject5 : IVisualManagerObject3
    {
        /// <summary>Null until <see cref="CreateVisuUserManagement"/> was called.</summary>
        IVisuUserManagement VisuUserMgmt { get; }

        void CreateVisuUserManagement();
    }

    public interface IVisualManagerObject6 : IVisualManagerObject5
    {
        void InsertVisuUserManagement(IVisuUserManagement userManagement);

        void RemoveVisuUserManagement();
    }

    public interface IVisualManagerObject7 : IVisualManagerObject6
    {
        /// <summary>Null until a configuration was created.</summary>
        ILanguageFontsConfiguration LanguageFontsConfig { get; }

        /// <summary>Makes a copy of <paramref name="tempData"/> the object's language fonts configuration.</summary>
        void CreateLanguageFontsConfigWithTempData(ILanguageFontsConfiguration tempData);
    }

    public interface IVisualManagerObject8 : IVisualManagerObject7
    {
        IFontDownloadConfig FontDownloadConfig { get; }

        void CreateEmptyFontDownloadConfig();
    }

    public interface IVisualManagerObject9 : IVisualManagerObject8
    {
        string VisuInitializationCode { get; set; }
    }

    public interface IVisualManagerObject10 : IVisualManagerObject9
    {
        IVisualManagerFontSettings FontSettings { get; }

        void CreateFontSettings();
    }

    public interface IVisualManagerObject11 : IVisualManagerObject10
    {
        bool IsOverlayVisuDefineSet();

        EOverlayNotUsableReason IsOverlayUsable();
    }

    public interface IVisualManagerViewSettings
    {
        bool ExtendedSettings { get; set; }

        int MemoryBufferSize { get; set; }

        int PaintBufferSize { get; set; }
    }

    public interface IVisualManagerViewSettings2 : IVisualManagerViewSettings
    {
        bool InternalVisualization { get; set; }

        bool SupportsVisualizationInPlc { get; }
    }

    public interface IVisualManagerViewSettings3 : IVisualManagerViewSettings2
    {
        bool UseCurrentVisuGlobally { get; set; }
    }

    public interface IVisualManagerViewSettings4 : IVisualManagerViewSettings3
    {
        bool TransferFilesToPlc { get; set; }
    }

    public interface IVisualManagerViewSettings5 : IVisualManagerViewSettings4
    {
        /// <summary>The stored style name; null when none is selected.</summary>
        string VisualizationStyle { get; set; }
    }

    public interface IVisualManagerViewSettings6 : IVisualManagerViewSettings5
    {
        int MaxNumOfClients { get; set; }
    }

    public interface IVisualManagerViewSettings7 : IVisualManagerViewSettings6
    {
        string Language { get; set; }
    }

    public interface IVisualManagerViewSettings8 : IVisualManagerViewSettings7
    {
        string NumpadDialog { get; set; }

        string KeypadDialog { get; set; }

        bool UseInputWithLimits { get; set; }

        string InputWithLimitsDialog { get; set; }
    }

    public interface IVisualManagerViewSettings9 : IVisualManagerViewSettings8
    {
        bool TouchHandlingActive { get; set; }
    }

    public interface IVisualManagerViewSettings10 : IVisualManagerViewSettings9
    {
        bool SemiTransparentDrawingActive { get; set; }

        bool TransferSvgAndConvertedImages { get; set; }
    }

    public interface IVisualManagerViewSettings11 : IVisualManagerViewSettings10
    {
        string LoginDialog { get; set; }

        string ChangePasswordDialog { get; set; }

        string ChangeConfigDialog { get; set; }
    }

    public interface IVisualManagerViewSettings14 : IVisualManagerViewSettings11
    {
        GlobalOpenNumpadKeypadType GlobalOpenNumpadKeypadType { get; set; }

        string PositionX { get; set; }

        string PositionY { get; set; }
    }

    public interface IVisualManagerViewSettings17 : IVisualManagerViewSettings14
    {
        /// <summary>The image pool id of the background image; empty when none.</summary>
        string BackImage { get; set; }

        int BackImageLeft { get; set; }

        int BackImageTop { get; set; }

        int BackImageRight { get; set; }

        int BackImageBot { get; set; }

        bool BackImageWarning { get; set; }

        bool BackImageLimit { get; set; }
    }

    public enum GlobalOpenNumpadKeypadType
    {
        Default,
        CursorPosition,
        FixedPosition
    }

    public enum EOverlayNotUsableReason
    {
        EOverlayUsable,
        ENoVisualManager
    }

    [Flags]
    public enum EDisplayVariant
    {
        None = 0,
        TargetVisu = 1,
        WebVisu = 2,
        RemoteTargetVisu = 4
    }

    /// <summary>The general positions (IVisualSourcePosition.VisuManagerGeneralPosition) of the manager's settings.</summary>
    public static class VisualManagerObjectExtType
    {
        public const int VisuSettings = 1;
        public const int FrameManualEditor = 2;
        public const int FrameManualSkinEditor = 3;
        public const int UserManagement = 4;
        public const int VisuRemoteUpdate = 5;
    }

    public interface IVisualManagerFontSettings : ICloneable
    {
        bool AutoFontSizeReduction { get; set; }
    }

    public interface ISingleLanguageFont : ICloneable, IArchivable
    {
        string Language { get; set; }

        /// <summary>The first font of the language (font row 1).</summary>
        string Fontname { get; set; }

        float SizeFactor { get; set; }
    }

    /// <summary>A language's fonts in rows 1..n; row 1 is <see cref="ISingleLanguageFont.Fontname"/>.</summary>
    public interface IAdditionalFontsForLanguage : ISingleLanguageFont
    {
        /// <summary>The font of row <paramref name="nRow"/> (1-based); empty when not set.</summary>
        string GetFont(int nRow);

        void SetFont(int nRow, string stFont);

        /// <summary>The fonts of all rows, starting with row 1.</summary>
        IEnumerable<string> GetAllFontsEnumerable { get; }
    }

    public interface ILanguageFontsConfiguration
    {
        IEnumerable<ISingleLanguageFont> Configuration { get; }

        bool ContainsLanguage(string stLanguage);

        /// <summary>Adds a language with default settings.</summary>
        void AddLanguage(string stLanguage);

        /// <summary>Adds the setting (replacing one of the same language).</summary>
        void AddLanguage(ISingleLanguageFont setting);

        void DeleteLanguage(string stLanguage);

        /// <summary>The setting of the language, or null.</summary>
        ISingleLanguageFont GetLanguageSetting(string stLanguage);

        void ClearConfiguration();
    }

    public interface ILanguageFontsConfiguration2 : ILanguageFontsConfiguration
    {
        /// <summary>The number of font rows shown; -1 until set.</summary>
        short NumberDisplayedFontRows { get; set; }

        IAdditionalFontsForLanguage GetLanguageSettingWithAdditionalFonts(string stLanguage);

        IEnumerable<IAdditionalFontsForLanguage> GetAllLanguagesWithAllFonts { get; }
    }

    public enum FontDownloadSetting
    {
        None,
        Min,
        Full,
        CustomSelection,
        DownloadNotPossible,
        Download,
        DownloadInRange,
        ResetFontDownloading
    }

    public enum VisuTypeForDownload
    {
        NotSupported,
        StaticText
    }

    public interface IFontDownloadConfig
    {
        FontDownloadSetting FontDownloadSetting { get; set; }

        /// <summary>Unicode ranges such as "U+0041-U+005A;U+00C4;".</summary>
        string FontDownloadRange { get; set; }
    }

    public interface IFontDownloadInfo
    {
        string Fontname { get; set; }

        bool DownloadActiv { get; set; }

        bool BehaviourForDownloadDefined { get; set; }
    }

    public interface IFontDownloadInfoSet : IArchivable
    {
        IEnumerable<IFontDownloadInfo> FontDownloadInfos { get; }

        /// <summary>Adds the info unless the font is already in the set.</summary>
        void AddInfo(string stFontname, IFontDownloadInfo info);

        void AddRange(IDictionary<string, IFontDownloadInfo> infos);

        bool TryGetValue(string stFontname, out IFontDownloadInfo info);
    }

    public interface ISingleFontAndRangeInfo
    {
    }

    public interface IVisualTargetFont
    {
        string FontName { get; }

        string WindowsMatchingFontName { get; }
    }

    public interface IVisualTargetFonts
    {
        IVisualTargetFont[] TargetFonts { get; }
    }

    public interface IVisualizationTargetProperties
    {
        /// <summary>The hotkeys the target offers; null when the target sets no constraint.</summary>
        IAvailableHotkeysProvider AvailableHotkeys { get; }
    }

    public interface IVisualizationTargetProperties2 : IVisualizationTargetProperties
    {
        IAvailableTargetConstraintsProvider2 AvailableTargetConstraints { get; }
    }

    public interface IAvailableTargetConstraintsProvider2
    {
        /// <summary>The fonts of the target; null when the target sets no constraint.</summary>
        IVisualTargetFonts TargetFonts { get; }
    }

    public interface IAvailableTargetConstraintsProvider7 : IAvailableTargetConstraintsProvider2
    {
        bool SVGFullSupported { get; }
    }

    public interface IVisualProjectSettingsProvider
    {
        bool UsePropertyHandling { get; }
    }

    public interface ITargetVisuLight
    {
        void Initialize(int nProjectHandle, Guid objectGuid);

        bool IsTargetVisuLight();
    }

    public interface IBackImageStorageHelper
    {
        /// <summary>Stores the background image settings of the manager as the default configuration.</summary>
        void SaveBackImageData(IVisualManagerObject manager);

        /// <summary>Copies the stored default configuration into the manager; false when none is stored.</summary>
        bool LoadAndSetBackImageData(IVisualManagerObject manager);

        bool CheckForExistingBackImageData(IVisualManagerObject manager);
    }

    public interface IHotkeysConfiguration
    {
        IList<IHotkeyInput> ConfiguredHotkeys { get; }
    }

    public interface IHotkeysConfigurationProvider
    {
        IHotkeysConfiguration GetHotkeysConfiguration(IObject obj);

        IVisualElementForHotkeysProvider ElementProvider { get; }
    }

    public interface IAvailableHotkeysProvider
    {
        /// <summary>The keys (key code with modifiers) that may be configured as hotkeys.</summary>
        IEnumerable<Keys> AvailableHotkeys { get; }
    }

    public interface IVisualElementForHotkeysProvider
    {
    }

    public interface IHotkeysConfigurationEditor
    {
        Control Control { get; }

        void Initialize(IEditor editor, IHotkeysConfigurationProvider configurationProvider, IAvailableHotkeysProvider availableHotkeys);

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);

        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);

        int ComparePositions(long nPosition1, long nPosition2);
    }

    public interface IHotkeysDiffSnippetProvider : ProjectCompare.IDiffGenericSnippetProvider
    {
        void Initialize(IHotkeysConfigurationProvider configurationProvider);
    }
}
