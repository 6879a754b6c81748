// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Online that the plug-in calls
// (online manager, online devices with file transfer and runtime user management, communication settings).
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineManager
    {
        /// <summary>The online device of the device object with the guid.</summary>
        IOnlineDevice3 GetOnlineDevice(Guid deviceGuid);
    }

    public interface IOnlineDevice3
    {
        /// <summary>Opens the connection for <paramref name="token"/>; the device stays connected while any token holds it.</summary>
        void SharedConnect(object token);

        void SharedDisconnect(object token);

        /// <summary>A download of <paramref name="source"/> into the device file <paramref name="stFileName"/>.</summary>
        IFileDownload2 CreateFileDownload(Stream source, string stFileName);

        /// <summary>An upload of the device file <paramref name="stFileName"/> into <paramref name="target"/>.</summary>
        IFileUpload2 CreateFileUpload(Stream target, string stFileName);
    }

    public interface IOnlineDevice5 : IOnlineDevice3
    {
        bool IsConnected { get; }

        IDeviceUserManagement CreateUserManagement();
    }

    /// <summary>The communication path to a device (gateway and device address).</summary>
    public interface ICommunicationSettings
    {
        IDeviceAddress DeviceAddress { get; set; }

        string DeviceName { get; set; }

        Guid GatewayGuid { get; set; }

        string GatewayName { get; set; }
    }

    public interface IGateway
    {
        Guid GatewayGuid { get; }

        string Name { get; }
    }

    /// <summary>A device address; ToString gives its text form.</summary>
    public interface IDeviceAddress
    {
    }

    public interface IDeviceGroupList : IEnumerable<IDeviceGroup>
    {
    }

    /// <summary>The user management of the runtime system on a device.</summary>
    public interface IDeviceUserManagement
    {
        /// <summary>The groups read by the last <see cref="Upload"/>.</summary>
        IDeviceGroupList GroupList { get; }

        /// <summary>Reads the device's groups into <see cref="GroupList"/> (the device must be connected).</summary>
        void Upload();
    }

    public interface IDeviceGroup
    {
        string Name { get; }
    }

    public interface IFileDownload2
    {
        /// <param name="bOverwrite">False: fails if the device file exists already.</param>
        IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object state);

        void GetProgress(IAsyncResult asyncResult, out DownloadProgress stage, out long done, out long max);

        void CancelDownload(IAsyncResult asyncResult);

        /// <summary>Waits for the end; throws the error of a failed (not cancelled) transfer.</summary>
        void EndDownload(IAsyncResult asyncResult);
    }

    public interface IFileUpload2
    {
        /// <param name="bOverwrite">True: the target stream's content is replaced; false: the data is written at its position.</param>
        IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object state);

        void GetProgress(IAsyncResult asyncResult, out UploadProgress stage, out long done, out long max);

        void CancelUpload(IAsyncResult asyncResult);

        /// <summary>Waits for the end; throws the error of a failed (not cancelled) transfer.</summary>
        void EndUpload(IAsyncResult asyncResult);
    }

    public enum DownloadProgress
    {
        Initialize,
        Download,
        Finish
    }

    public enum UploadProgress
    {
        GetInfo,
        Initialize,
        Upload,
        Finish
    }
}
