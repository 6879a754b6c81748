// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.DeviceObject that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject
    {
    }

    public interface IDeviceCatalogue
    {
    }

    public interface IDeviceRepository
    {
    }

    public interface ISelectDeviceService
    {
    }

    public interface ISelectDeviceService2 : ISelectDeviceService
    {
    }


    public interface IDeviceObject4 : IDeviceObject
    {
    }

    public interface IDeviceObject5 : IDeviceObject4
    {
    }
}
