// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Online that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager
    {
    }

    public interface IOnlineDevice3
    {
    }

    public interface IOnlineDevice5 : IOnlineDevice3
    {
    }

    public interface ICommunicationSettings
    {
    }

    public interface IGateway
    {
    }

    public interface IDeviceAddress
    {
    }

    public interface IDeviceGroupList
    {
    }

}
