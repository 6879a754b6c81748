// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.DeviceEditor that the plug-in calls.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>A plug-in that replaces the host's device selection.</summary>
    public interface ICustomSelectDeviceServiceProvider
    {
        ISelectDeviceService GetCustomSelectDeviceService();
    }
}
