// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Device that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceIdentification
    {
    }

    public interface IDeviceDescription
    {
    }


    public interface IDeviceCategory
    {
    }

    public interface IDeviceFamily
    {
    }

    public interface IDeviceInfo
    {
    }
}
