// Host stand-in: PELTELOR.ElreVia.VisualObject, the target, web, remote target and HMI visualization client objects and their settings.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualizationClientObject : IObject
    {
    }

    public interface IVisualizationClientObject2 : IVisualizationClientObject
    {
        ICommonVisualizationClientViewSettings2 CommonViewSettings { get; }
    }

    public interface ICommonVisualizationClientViewSettings2
    {
        bool AntiAliasing { get; set; }
    }

    public interface ICommonVisualizationClientViewSettings3 : ICommonVisualizationClientViewSettings2
    {
        string StartVisu { get; set; }

        bool BestFit { get; set; }
    }

    public interface ICommonVisualizationClientViewSettings4 : ICommonVisualizationClientViewSettings3
    {
        bool ScaleTypeIsotropic { get; set; }
    }

    public interface ICommonVisualizationClientViewSettings5 : ICommonVisualizationClientViewSettings4
    {
        bool UseScalingOptionsForDialogs { get; set; }
    }

    public enum VisualClientSizeMode
    {
        Auto,
        Fixed,
        eAutoClientSize = Auto,
        eClientSizeDefined = Fixed
    }

    public enum eDefaultInputSetting
    {
        NoInputSetting,
        PCInput,
        TablettInput,
        NoKeyboardTarget,
        PcKeyboard,
        JoystickTarget
    }

    /// <summary>The positions (IVisualSourcePosition.VisuClientPosition) of a client editor's fields.</summary>
    public enum VisuClientPositions
    {
        StartVisu = 1,
        LoginVisu = 2
    }

    /// <summary>The same positions under the name the target visualization editor uses.</summary>
    public enum VisuClientPosition : ushort
    {
        StartVisu = VisuClientPositions.StartVisu,
        LoginVisu = VisuClientPositions.LoginVisu
    }

    public interface ITargetVisualizationObject : IVisualizationClientObject2
    {
        ITargetVisualizationViewSettings ViewSettings { get; }
    }

    public interface ITargetVisualizationViewSettings
    {
        string StartVisu { get; set; }

        /// <summary>Update rate in ms.</summary>
        int UpdateRate { get; set; }

        bool BestFit { get; set; }

        Size ClientSize { get; set; }

        VisualClientSizeMode ClientSizeMode { get; set; }
    }

    public interface ITargetVisualizationViewSettings3 : ITargetVisualizationViewSettings
    {
        eDefaultInputSetting ClientOperationType { get; set; }
    }

    public interface ITargetVisualizationViewSettings4 : ITargetVisualizationViewSettings3
    {
        bool ScaleTypeIsotropic { get; set; }
    }

    public interface ITargetVisualizationViewSettings5 : ITargetVisualizationViewSettings4
    {
        bool FillBackground { get; set; }
    }

    public interface IWebVisualizationObject : IVisualizationClientObject2
    {
        IWebVisualizationViewSettings ViewSettings { get; }
    }

    public interface IWebVisualizationViewSettings
    {
        string StartVisu { get; set; }

        /// <summary>Update rate in ms.</summary>
        int UpdateRate { get; set; }

        int CommBufferSize { get; set; }

        string HtmFileName { get; set; }

        bool BestFit { get; set; }

        Size ClientSize { get; set; }

        VisualClientSizeMode ClientSizeMode { get; set; }
    }

    public interface IWebVisualizationViewSettings3 : IWebVisualizationViewSettings
    {
        eDefaultInputSetting ClientOperationType { get; set; }
    }

    public interface IWebVisualizationViewSettings4 : IWebVisualizationViewSettings3
    {
        bool ScaleTypeIsotropic { get; set; }
    }

    public interface IWebVisualizationViewSettings5 : IWebVisualizationViewSettings4
    {
        /// <summary>Whether this client's page is the web server's main start page.</summary>
        bool MainStartHtm { get; set; }
    }

    public interface IWebVisualizationViewSettings6 : IWebVisualizationViewSettings5
    {
        bool HandleTouchEvents { get; set; }
    }

    public interface IWebVisualizationViewSettings7 : IWebVisualizationViewSettings6
    {
        bool FillBackground { get; set; }

        string LoginVisu { get; set; }
    }

    public interface IWebVisualizationViewSettings8 : IWebVisualizationViewSettings7
    {
        bool UseBrowserLanguage { get; set; }
    }

    /// <summary>A client with a login visualization whose error texts belong into the global text list.</summary>
    public interface ILoginVisualization
    {
        /// <summary>Text id to default text.</summary>
        IDictionary<string, string> LoginVisuErrors { get; }
    }

    public interface IRemoteTargetVisualizationObject : IVisualizationClientObject2
    {
        IRemoteTargetVisualizationViewSettings ViewSettings { get; }
    }

    public interface IRemoteTargetVisualizationViewSettings
    {
        string StartVisu { get; set; }
    }

    public enum HMIBuildTime
    {
        BeforeDownload,
        AfterDownloadNoBootProjectChange,
        AfterDownloadMayChangeBootProject,
        OnlyBootProject
    }

    public enum HMIBuildType
    {
        DownloadApplicationOnly,
        DownloadApplicationAndStartAfterDownload,
        DownloadApplicationAndBootProject
    }

    public enum HMISourceCommunicationType
    {
        LocalDevice,
        FixedAddress,
        NetworkScan
    }

    public enum HMISourceCommunicationLoginType
    {
        NoLogin,
        UseCredentials
    }

    /// <summary>Which properties a PLC found by the network scan must match.</summary>
    [Flags]
    public enum HMISourceCommunicationNetworkScanFlags
    {
        None = 0,
        PlcName = 1,
        PlcTargetType = 2,
        PlcTargetId = 4,
        PlcTargetVersion = 8,
        PlcChildOf = 16
    }

    public interface IHMIVisualizationObject : IVisualizationClientObject2
    {
        /// <summary>The device type the HMI runs on.</summary>
        IDeviceIdentification HMIDeviceIdentification { get; set; }

        /// <summary>The communication path to the HMI device.</summary>
        ICommunicationSettings HMICommunicationSettings { get; }

        /// <summary>How the HMI reaches the PLC whose data it shows.</summary>
        IHMISourceCommunicationSettings HMI2PlcCommunicationSettings { get; }

        HMIBuildTime BuildTime { get; set; }

        IHMIBuildTypeSettings BuildType { get; }
    }

    public interface IHMIVisualizationObject2 : IHMIVisualizationObject
    {
        string VisualizationStyle { get; set; }
    }

    public interface IHMIBuildTypeSettings
    {
        HMIBuildType BuildType { get; set; }
    }

    public interface IHMISourceCommunicationSettings
    {
        HMISourceCommunicationType CommunicationType { get; set; }

        IHMISourceCommunicationLoginSettings LoginSettings { get; }

        IHMISourceCommunicationNetworkScanSettings ScanSettings { get; }
    }

    public interface IHMISourceCommunicationLoginSettings
    {
        HMISourceCommunicationLoginType LoginType { get; set; }

        IHMISourceCommunicationCredentials Credentials { get; }
    }

    public interface IHMISourceCommunicationCredentials
    {
        string Username { get; set; }

        string Password { get; set; }
    }

    public interface IHMISourceCommunicationNetworkScanSettings
    {
    }

    public interface IHMISourceCommunicationNetworkScanSettings2 : IHMISourceCommunicationNetworkScanSettings
    {
        HMISourceCommunicationNetworkScanFlags ScanFlags { get; set; }

        string PlcName { get; set; }

        string PlcTargetType { get; set; }

        string PlcTargetId { get; set; }

        string PlcTargetVersion { get; set; }

        /// <summary>The address of the parent the PLC must be a child of.</summary>
        string PlcChildOf { get; set; }
    }

    /// <summary>The HMI controller; the plug-in asks for it but calls no member of it.</summary>
    public interface IHMIController2
    {
    }
}
