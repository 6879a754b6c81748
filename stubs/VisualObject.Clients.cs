// Host stand-in: PELTELOR.ElreVia.VisualObject, the target, web, remote target and HMI visualization client objects and their settings.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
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

    public interface ICommonVisualizationClientViewSettings3 : ICommonVisualizationClientViewSettings2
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

    public interface IRemoteTargetVisualizationViewSettings
    {
    }

    public interface ITargetVisualizationViewSettings4 : ITargetVisualizationViewSettings3
    {
    }

    public interface IWebVisualizationViewSettings4 : IWebVisualizationViewSettings3
    {
    }

    public interface ICommonVisualizationClientViewSettings4 : ICommonVisualizationClientViewSettings3
    {
    }

    public interface ICommonVisualizationClientViewSettings5 : ICommonVisualizationClientViewSettings4
    {
    }

    public interface IRemoteTargetVisualizationObject
    {
    }

    public interface ITargetVisualizationObject
    {
    }

    public interface ITargetVisualizationViewSettings3 : ITargetVisualizationViewSettings
    {
    }

    public interface ITargetVisualizationViewSettings5 : ITargetVisualizationViewSettings4
    {
    }

    public interface IVisualizationClientObject2 : IVisualizationClientObject
    {
    }

    public interface IWebVisualizationViewSettings3 : IWebVisualizationViewSettings
    {
    }

    public interface IWebVisualizationViewSettings5 : IWebVisualizationViewSettings4
    {
    }

    public interface IWebVisualizationViewSettings6 : IWebVisualizationViewSettings5
    {
    }

    public interface IWebVisualizationViewSettings7 : IWebVisualizationViewSettings6
    {
    }

    public interface IWebVisualizationViewSettings8 : IWebVisualizationViewSettings7
    {
    }

    public enum VisuClientPositions
    {
    }

    public enum eDefaultInputSetting
    {
    }

    public enum VisualClientSizeMode
    {
    }

    public interface IWebVisualizationViewSettings
    {
    }

    public interface IVisualizationClientObject
    {
    }

    public enum HMIBuildTime
    {
    }

    public interface IHMIController2
    {
    }

    public interface ITargetVisualizationViewSettings
    {
    }

    public interface ICommonVisualizationClientViewSettings2
    {
    }

    public interface ILoginVisualization
    {
    }
}
