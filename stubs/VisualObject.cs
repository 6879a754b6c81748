// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualObject that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IInstantiationEditorPage
    {
    }

    public enum TimeUnit
    {
    }

    public enum VisuUserDataDownload
    {
    }

    public enum VisualizationClientInstantiationBehaviour
    {
    }

    public enum FontDownloadSetting
    {
    }

    public enum HMIBuildTime
    {
    }

    public enum HMIBuildType
    {
    }

    public enum HMISourceCommunicationLoginType
    {
    }

    public enum HMISourceCommunicationNetworkScanFlags
    {
    }

    public enum HMISourceCommunicationType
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

    public interface ICommonVisualizationClientViewSettings3
    {
    }

    public interface IFlatVisualElementList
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

    public interface IHMIController2
    {
    }

    public interface IHMISourceCommunicationNetworkScanSettings2
    {
    }

    public interface IHMISourceCommunicationSettings
    {
    }

    public interface IHMIVisualizationObject
    {
    }

    public interface IHMIVisualizationObject2 : IHMIVisualizationObject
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

    public interface IInputAssistantCategoryVisuInLibrarySelect
    {
    }

    public interface IInputAssistantCategoryVisuInProjectSelect
    {
    }

    public interface ILanguageFontsConfiguration
    {
    }

    public interface ILanguageFontsConfiguration2 : ILanguageFontsConfiguration
    {
    }

    public interface IRemoteTargetVisualizationViewSettings
    {
    }

    public interface IRtsUserManagementOnLine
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

    public interface ITargetVisualizationViewSettings
    {
    }

    public interface ITargetVisualizationViewSettings4 : ITargetVisualizationViewSettings
    {
    }

    public interface IUsedVariablesInfo
    {
    }

    public interface IVisuAccessRightHotkeyInfo
    {
    }

    public interface IVisuGroup
    {
    }

    public interface IVisuGroup2 : IVisuGroup
    {
    }

    public interface IVisuGroupList
    {
    }

    public interface IVisuUser
    {
    }

    public interface IVisuUserList
    {
    }

    public interface IVisuUserManagement
    {
    }

    public interface IVisualElementForHotkeysProvider
    {
    }

    public interface IVisualInformationService2
    {
    }

    public interface IVisualInterfaceService2
    {
    }

    public interface IVisualManagerFontSettings
    {
    }

    public interface IVisualManagerObject
    {
    }

    public interface IVisualManagerObject11 : IVisualManagerObject6
    {
    }

    public interface IVisualManagerObject3 : IVisualManagerObject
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

    public interface IVisualManagerViewSettings17 : IVisualManagerViewSettings
    {
    }

    public interface IVisualObject
    {
    }

    public interface IVisualObjectId
    {
    }

    public interface IVisualObjectIdentification
    {
    }

    public interface IVisualObjectIdentification2 : IVisualObjectIdentification
    {
    }

    public interface IVisualObjectSearchAlgorithms2
    {
    }

    public interface IVisualProjectSettingsProvider
    {
    }

    public interface IVisualSourcePosition7
    {
    }

    public interface IVisualTargetFont
    {
    }

    public interface IVisualizationClientInstantiation
    {
    }

    public interface IVisualizationClientInstantiation2 : IVisualizationClientInstantiation
    {
    }

    public interface IVisualizationClientInstantiationAvailableEntry
    {
    }

    public interface IVisualizationClientInstantiationEntryBase
    {
    }

    public interface IVisualizationClientInstantiationExplicitEntry
    {
    }

    public interface IVisualizationClientInstantiationStorage
    {
    }

    public interface IVisualizationClientsReference
    {
    }

    public interface IVisualizationCollector
    {
    }

    public interface IVisualizationCountVariablesService
    {
    }

    public interface IVisualizationInstantiationAvailableObjects
    {
    }

    public interface IVisualizationVariableInfo
    {
    }

    public interface IWebVisualizationViewSettings
    {
    }

    public interface IWebVisualizationViewSettings4 : IWebVisualizationViewSettings
    {
    }

}
