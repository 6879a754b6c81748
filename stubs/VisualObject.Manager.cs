// Host stand-in: PELTELOR.ElreVia.VisualObject, the visualization manager object, its settings, fonts and hotkeys.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IAvailableTargetConstraintsProvider2
    {
    }

    public interface IVisualProjectSettingsProvider
    {
    }

    public interface IVisualTargetFont
    {
    }

    public interface IVisualManagerObject2 : IVisualManagerObject
    {
    }

    public interface IVisualizationTargetProperties2
    {
    }

    public enum FontDownloadSetting
    {
    }

    public enum VisuTypeForDownload
    {
    }

    public enum EDisplayVariant
    {
    }

    public enum EOverlayNotUsableReason
    {
    }

    public interface IAdditionalFontsForLanguage
    {
    }

    public interface IAvailableHotkeysProvider
    {
    }

    public interface IBackImageStorageHelper
    {
    }

    public interface IFontDownloadConfig
    {
    }

    public interface IFontDownloadInfo
    {
    }

    public interface IFontDownloadInfoSet
    {
    }

    public interface IHotkeysConfiguration
    {
    }

    public interface IHotkeysConfigurationEditor
    {
    }

    public interface IHotkeysConfigurationProvider
    {
    }

    public interface IHotkeysDiffSnippetProvider
    {
    }

    public interface ILanguageFontsConfiguration
    {
    }

    public interface ILanguageFontsConfiguration2 : ILanguageFontsConfiguration
    {
    }

    public interface ISingleFontAndRangeInfo
    {
    }

    public interface ISingleLanguageFont
    {
    }

    public interface ITargetVisuLight
    {
    }

    public interface IVisualManagerFontSettings
    {
    }

    public interface IVisualManagerObject
    {
    }

    public interface IVisualManagerObject11 : IVisualManagerObject10
    {
    }

    public interface IVisualManagerObject3 : IVisualManagerObject2
    {
    }

    public interface IVisualManagerObject5 : IVisualManagerObject3
    {
    }

    public interface IVisualManagerObject6 : IVisualManagerObject5
    {
    }

    public interface IVisualManagerViewSettings
    {
    }

    public interface IVisualManagerViewSettings17 : IVisualManagerViewSettings14
    {
    }

    public interface IAvailableTargetConstraintsProvider7 : IAvailableTargetConstraintsProvider2
    {
    }

    public enum GlobalOpenNumpadKeypadType
    {
    }

    public interface IVisualManagerObject7 : IVisualManagerObject6
    {
    }

    public interface IVisualManagerObject8 : IVisualManagerObject7
    {
    }

    public interface IVisualManagerObject9 : IVisualManagerObject8
    {
    }

    public interface IVisualManagerObject10 : IVisualManagerObject9
    {
    }

    public interface IVisualManagerViewSettings2 : IVisualManagerViewSettings
    {
    }

    public interface IVisualManagerViewSettings3 : IVisualManagerViewSettings2
    {
    }

    public interface IVisualManagerViewSettings4 : IVisualManagerViewSettings3
    {
    }

    public interface IVisualManagerViewSettings5 : IVisualManagerViewSettings4
    {
    }

    public interface IVisualManagerViewSettings6 : IVisualManagerViewSettings5
    {
    }

    public interface IVisualManagerViewSettings7 : IVisualManagerViewSettings6
    {
    }

    public interface IVisualManagerViewSettings8 : IVisualManagerViewSettings7
    {
    }

    public interface IVisualManagerViewSettings9 : IVisualManagerViewSettings8
    {
    }

    public interface IVisualManagerViewSettings10 : IVisualManagerViewSettings9
    {
    }

    public interface IVisualManagerViewSettings11 : IVisualManagerViewSettings10
    {
    }

    public interface IVisualManagerViewSettings14 : IVisualManagerViewSettings11
    {
    }

    public interface IVisualTargetFonts
    {
    }

    public enum VisualManagerObjectExtType
    {
    }

    public interface IVisualElementForHotkeysProvider
    {
    }
}
