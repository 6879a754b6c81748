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


    public interface IDeviceUserManagement
    {
    }

    public interface IDeviceGroup
    {
    }

    public interface IFileDownload2
    {
    }

    public interface IFileUpload2
    {
    }

    public enum DownloadProgress
    {
    }

    public enum UploadProgress
    {
    }
}
