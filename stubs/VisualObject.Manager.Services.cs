// Host stand-in: registers the services of the visualization manager's area (manager, clients, fonts, hotkeys, styles,
// image pools, text lists) with the stand-in component model, as the host does when it starts.
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
    public static class VisualManagerServices
    {
        /// <param name="bUsePropertyHandling">The project setting that IVisualProjectSettingsProvider reports.</param>
        public static void Register(HostComponentModel componentModel, bool bUsePropertyHandling = true)
        {
            componentModel.Register<IGlobalTextListSearcher2>(() => new GlobalTextListSearcher());
            componentModel.Register<IHotkeysConfigurationEditor>(() => new HotkeysConfigurationEditor());
            componentModel.Register<IAvailableHotkeysProvider>(() => new AvailableHotkeysProvider());
            componentModel.RegisterShared<IHMIController2>(new HMIController());
            componentModel.Register<ILanguageFontsConfiguration>(() => new LanguageFontsConfiguration());
            componentModel.RegisterShared<IVisualizationStylesRepository2>(new VisualizationStylesRepository());
            componentModel.RegisterShared<IStyleListHelper3>(new StyleListHelper());
            componentModel.RegisterShared<IStyleUtilities>(new StyleUtilities());
            componentModel.Register<IHotkeysDiffSnippetProvider>(() => new HotkeysDiffSnippetProvider());
            componentModel.Register<ITargetVisuLight>(() => new TargetVisuLight());
            componentModel.Register<IFontDownloadInfo>(() => new FontDownloadInfo());
            componentModel.Register<IFontDownloadInfoSet>(() => new FontDownloadInfoSet());
            componentModel.Register<ISingleLanguageFont>(() => new SingleLanguageFont());
            componentModel.RegisterShared<IVisualManagerObject11>(new VisualManagerObject());
            componentModel.Register<IVisualProjectSettingsProvider>(() => new VisualProjectSettingsProvider(bUsePropertyHandling));
            componentModel.Register<IBackImageStorageHelper>(() => new BackImageStorageHelper());
            componentModel.Register<IGlobalImagePoolObject>(() => new GlobalImagePoolObject());
            componentModel.Register<IImagePoolSearcher2>(() => new ImagePoolSearcher());
            // Contracts the plug-in asks for but never uses an instance of.
            componentModel.RegisterShared<ISingleFontAndRangeInfo>(null);
            componentModel.RegisterShared<IImagePoolInputAssistantHelper>(null);
            componentModel.RegisterShared<IPropertyViewEditorFactory>(null);
        }
    }
}
