// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.DeviceObject that the plug-in calls
// (device objects, the device repository and catalogue, the service that selects a device on the network).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject : IObject
    {
        /// <summary>The device type in use (the simulation device's while in simulation mode).</summary>
        IDeviceIdentification DeviceIdentification { get; }
    }

    public interface IDeviceObject4 : IDeviceObject
    {
        bool SimulationMode { get; }
    }

    public interface IDeviceObject5 : IDeviceObject4
    {
        /// <summary>The real device type, also while in simulation mode.</summary>
        IDeviceIdentification DeviceIdentificationNoSimulation { get; }
    }

    /// <summary>Lets the user choose a device type.</summary>
    public interface IDeviceCatalogue
    {
        /// <summary>The chosen device type, or null if the user cancelled.</summary>
        IDeviceIdentification SelectDevice(IWin32Window owner);
    }

    /// <summary>The installed device descriptions.</summary>
    public interface IDeviceRepository
    {
        /// <summary>The description of the device type, or null if it is not installed.</summary>
        IDeviceDescription GetDevice(IDeviceIdentification deviceIdentification);

        /// <summary>Null for an unknown id.</summary>
        IDeviceFamily GetDeviceFamily(string stFamilyId);

        /// <summary>Null for an unknown id.</summary>
        IDeviceCategory GetDeviceCategory(int nCategoryId);
    }

    /// <summary>Lets the user choose a device on the network (the communication path to it).</summary>
    public interface ISelectDeviceService
    {
        /// <summary>False if the user cancelled (the out values are null then).</summary>
        bool SelectDevice(IWin32Window owner, out IGateway gateway, out string stDeviceName, out IDeviceAddress address);
    }

    public interface ISelectDeviceService2 : ISelectDeviceService
    {
    }
}
