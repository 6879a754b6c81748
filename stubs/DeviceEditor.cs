// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.DeviceEditor that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface ICustomSelectDeviceServiceProvider
    {
    }

}
