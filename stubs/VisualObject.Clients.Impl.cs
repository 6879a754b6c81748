// Host stand-in: PELTELOR.ElreVia.VisualObject, the visualization client objects (target, web, remote target, HMI) as plain
// data for the object manager, their view and communication settings, and the HMI controller.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The settings every client has.</summary>
    public class CommonVisualizationClientViewSettings : ICommonVisualizationClientViewSettings5
    {
        public string StartVisu { get; set; } = string.Empty;

        public bool BestFit { get; set; }

        public bool ScaleTypeIsotropic { get; set; }

        public bool AntiAliasing { get; set; }

        public bool UseScalingOptionsForDialogs { get; set; }
    }

    public class TargetVisualizationViewSettings : CommonVisualizationClientViewSettings, ITargetVisualizationViewSettings5
    {
        public int UpdateRate { get; set; } = 200;

        public Size ClientSize { get; set; } = new Size(800, 600);

        public VisualClientSizeMode ClientSizeMode { get; set; } = VisualClientSizeMode.Auto;

        public eDefaultInputSetting ClientOperationType { get; set; } = eDefaultInputSetting.NoKeyboardTarget;

        public bool FillBackground { get; set; }
    }

    public class WebVisualizationViewSettings : CommonVisualizationClientViewSettings, IWebVisualizationViewSettings8
    {
        public int UpdateRate { get; set; } = 200;

        public int CommBufferSize { get; set; } = 50000;

        public string HtmFileName { get; set; } = "webvisu.htm";

        public Size ClientSize { get; set; } = new Size(800, 600);

        public VisualClientSizeMode ClientSizeMode { get; set; } = VisualClientSizeMode.Auto;

        public eDefaultInputSetting ClientOperationType { get; set; } = eDefaultInputSetting.PCInput;

        public bool MainStartHtm { get; set; }

        public bool HandleTouchEvents { get; set; }

        public bool FillBackground { get; set; }

        public string LoginVisu { get; set; } = string.Empty;

        public bool UseBrowserLanguage { get; set; }
    }

    public class RemoteTargetVisualizationViewSettings : CommonVisualizationClientViewSettings, IRemoteTargetVisualizationViewSettings
    {
    }

    public class TargetVisualizationObject : ObjectBase, ITargetVisualizationObject
    {
        private readonly TargetVisualizationViewSettings _viewSettings = new TargetVisualizationViewSettings();

        public ITargetVisualizationViewSettings ViewSettings
        {
            get { return _viewSettings; }
        }

        public ICommonVisualizationClientViewSettings2 CommonViewSettings
        {
            get { return _viewSettings; }
        }
    }

    /// <summary>A web visualization; its login visualization reports errors with the texts of <see cref="LoginVisuErrors"/>.</summary>
    public class WebVisualizationObject : ObjectBase, IWebVisualizationObject, ILoginVisualization
    {
        private readonly WebVisualizationViewSettings _viewSettings = new WebVisualizationViewSettings();
        private readonly Dictionary<string, string> _loginVisuErrors = new Dictionary<string, string>
        {
            { "LoginVisu_WrongCredentials", "Wrong user name or password" },
            { "LoginVisu_UserLocked", "The user is locked" },
            { "LoginVisu_PasswordExpired", "The password has expired" }
        };

        public IWebVisualizationViewSettings ViewSettings
        {
            get { return _viewSettings; }
        }

        public ICommonVisualizationClientViewSettings2 CommonViewSettings
        {
            get { return _viewSettings; }
        }

        public IDictionary<string, string> LoginVisuErrors
        {
            get { return _loginVisuErrors; }
        }
    }

    public class RemoteTargetVisualizationObject : ObjectBase, IRemoteTargetVisualizationObject
    {
        private readonly RemoteTargetVisualizationViewSettings _viewSettings = new RemoteTargetVisualizationViewSettings();

        public IRemoteTargetVisualizationViewSettings ViewSettings
        {
            get { return _viewSettings; }
        }

        public ICommonVisualizationClientViewSettings2 CommonViewSettings
        {
            get { return _viewSettings; }
        }
    }

    /// <summary>An HMI client: a device of its own that shows the visualization of a PLC.</summary>
    public class HMIVisualizationObject : ObjectBase, IHMIVisualizationObject2
    {
        private readonly CommonVisualizationClientViewSettings _viewSettings = new CommonVisualizationClientViewSettings();
        private readonly CommunicationSettings _hmiCommunicationSettings = new CommunicationSettings();
        private readonly HMISourceCommunicationSettings _hmi2PlcCommunicationSettings = new HMISourceCommunicationSettings();
        private readonly HMIBuildTypeSettings _buildType = new HMIBuildTypeSettings();

        public ICommonVisualizationClientViewSettings2 CommonViewSettings
        {
            get { return _viewSettings; }
        }

        public IDeviceIdentification HMIDeviceIdentification { get; set; }

        public ICommunicationSettings HMICommunicationSettings
        {
            get { return _hmiCommunicationSettings; }
        }

        public IHMISourceCommunicationSettings HMI2PlcCommunicationSettings
        {
            get { return _hmi2PlcCommunicationSettings; }
        }

        public HMIBuildTime BuildTime { get; set; } = HMIBuildTime.AfterDownloadNoBootProjectChange;

        public IHMIBuildTypeSettings BuildType
        {
            get { return _buildType; }
        }

        public string VisualizationStyle { get; set; }
    }

    public class HMIBuildTypeSettings : IHMIBuildTypeSettings
    {
        public HMIBuildType BuildType { get; set; } = HMIBuildType.DownloadApplicationAndStartAfterDownload;
    }

    public class HMISourceCommunicationSettings : IHMISourceCommunicationSettings
    {
        private readonly HMISourceCommunicationLoginSettings _loginSettings = new HMISourceCommunicationLoginSettings();
        private readonly HMISourceCommunicationNetworkScanSettings _scanSettings = new HMISourceCommunicationNetworkScanSettings();

        public HMISourceCommunicationType CommunicationType { get; set; } = HMISourceCommunicationType.LocalDevice;

        public IHMISourceCommunicationLoginSettings LoginSettings
        {
            get { return _loginSettings; }
        }

        public IHMISourceCommunicationNetworkScanSettings ScanSettings
        {
            get { return _scanSettings; }
        }
    }

    public class HMISourceCommunicationLoginSettings : IHMISourceCommunicationLoginSettings
    {
        private readonly HMISourceCommunicationCredentials _credentials = new HMISourceCommunicationCredentials();

        public HMISourceCommunicationLoginType LoginType { get; set; } = HMISourceCommunicationLoginType.NoLogin;

        public IHMISourceCommunicationCredentials Credentials
        {
            get { return _credentials; }
        }
    }

    public class HMISourceCommunicationCredentials : IHMISourceCommunicationCredentials
    {
        public string Username { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;
    }

    public class HMISourceCommunicationNetworkScanSettings : IHMISourceCommunicationNetworkScanSettings2
    {
        public HMISourceCommunicationNetworkScanFlags ScanFlags { get; set; } = HMISourceCommunicationNetworkScanFlags.PlcName;

        public string PlcName { get; set; } = string.Empty;

        public string PlcTargetType { get; set; } = string.Empty;

        public string PlcTargetId { get; set; } = string.Empty;

        public string PlcTargetVersion { get; set; } = string.Empty;

        public string PlcChildOf { get; set; } = string.Empty;
    }

    /// <summary>The HMI controller.</summary>
    public class HMIController : IHMIController2
    {
    }
}
