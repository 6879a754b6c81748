// Host stand-in: a stand-in PLC for PELTELOR.ElreVia.Core.Online. Each device is a folder on this machine:
// file downloads write into it, uploads read from it; the device keeps the runtime user groups downloaded to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>
    /// The online devices by device object guid. A device is reachable when a folder is configured for it
    /// (<see cref="ConfigureDevice"/>); any other guid gives a device that cannot be connected.
    /// </summary>
    public class OnlineManager : IOnlineManager
    {
        private readonly Dictionary<Guid, OnlineDevice> _devices = new Dictionary<Guid, OnlineDevice>();

        /// <summary>The default folder of a device: HostStandIn/Plc/&lt;guid&gt; in the temp folder.</summary>
        public static string GetDefaultDeviceFolder(Guid deviceGuid)
        {
            return Path.Combine(Path.GetTempPath(), "HostStandIn", "Plc", deviceGuid.ToString("N"));
        }

        /// <summary>Makes the device reachable with its files in <paramref name="stFolder"/> (null: the default folder), which is created.</summary>
        public OnlineDevice ConfigureDevice(Guid deviceGuid, string stFolder = null)
        {
            OnlineDevice device = GetDevice(deviceGuid);
            device.Folder = stFolder ?? GetDefaultDeviceFolder(deviceGuid);
            Directory.CreateDirectory(device.Folder);
            return device;
        }

        /// <summary>Makes the device unreachable (its connections are dropped).</summary>
        public void SetUnreachable(Guid deviceGuid)
        {
            GetDevice(deviceGuid).Folder = null;
        }

        public OnlineDevice GetDevice(Guid deviceGuid)
        {
            if (!_devices.TryGetValue(deviceGuid, out OnlineDevice device))
                _devices[deviceGuid] = device = new OnlineDevice(deviceGuid);
            return device;
        }

        public IOnlineDevice3 GetOnlineDevice(Guid deviceGuid)
        {
            return GetDevice(deviceGuid);
        }
    }

    public class OnlineDevice : IOnlineDevice5
    {
        private readonly List<object> _connectTokens = new List<object>();
        private string _folder;

        public OnlineDevice(Guid deviceGuid)
        {
            DeviceGuid = deviceGuid;
        }

        public Guid DeviceGuid { get; }

        /// <summary>The folder that holds the device's files; null when the device is not reachable.</summary>
        public string Folder
        {
            get { return _folder; }
            set
            {
                _folder = value;
                if (value == null)
                    _connectTokens.Clear();
            }
        }

        public bool IsReachable => Folder != null;

        public bool IsConnected => _connectTokens.Count > 0;

        /// <summary>The groups of the runtime user management on the device.</summary>
        public List<DeviceGroup> Groups { get; } = new List<DeviceGroup>();

        public void SharedConnect(object token)
        {
            if (token == null)
                throw new ArgumentNullException(nameof(token));
            if (!IsReachable)
                throw new InvalidOperationException(string.Format("The device {0} is not reachable.", DeviceGuid));
            if (!_connectTokens.Contains(token))
                _connectTokens.Add(token);
        }

        public void SharedDisconnect(object token)
        {
            _connectTokens.Remove(token);
        }

        public IFileDownload2 CreateFileDownload(Stream source, string stFileName)
        {
            return new FileDownload(this, source, stFileName);
        }

        public IFileUpload2 CreateFileUpload(Stream target, string stFileName)
        {
            return new FileUpload(this, target, stFileName);
        }

        public IDeviceUserManagement CreateUserManagement()
        {
            return new DeviceUserManagement(this);
        }

        internal void CheckConnected()
        {
            if (!IsConnected)
                throw new InvalidOperationException(string.Format("The device {0} is not connected.", DeviceGuid));
        }

        /// <summary>The local path of a device file name such as "visu/a.csv" or "$PlcLogic$/$visu$/a.csv".</summary>
        public string GetLocalPath(string stFileName)
        {
            if (string.IsNullOrEmpty(stFileName))
                throw new ArgumentException("No device file name given.", nameof(stFileName));
            string[] parts = stFileName.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Any(p => p == ".." || p.IndexOf(':') >= 0))
                throw new ArgumentException(string.Format("Invalid device file name '{0}'.", stFileName), nameof(stFileName));
            return Path.Combine(new[] { Folder }.Concat(parts).ToArray());
        }
    }

    /// <summary>The state of one running transfer; the transfer runs on a pool thread.</summary>
    internal class TransferOperation : IAsyncResult
    {
        private readonly ManualResetEvent _done = new ManualResetEvent(false);

        public TransferOperation(object state)
        {
            AsyncState = state;
        }

        public volatile int Stage;
        public long Done;
        public long Max = -1;
        public volatile bool Cancelled;
        public Exception Error;

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle => _done;

        public bool CompletedSynchronously => false;

        public bool IsCompleted { get; private set; }

        public void Start(Action work, AsyncCallback callback)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    Error = e;
                }
                IsCompleted = true;
                _done.Set();
                callback?.Invoke(this);
            });
        }

        public void End()
        {
            _done.WaitOne();
            if (Error != null && !Cancelled)
                ExceptionDispatchInfo.Capture(Error).Throw();
        }

        public static TransferOperation Of(IAsyncResult asyncResult)
        {
            return asyncResult as TransferOperation ?? throw new ArgumentException("Not a result of this transfer.", nameof(asyncResult));
        }

        /// <summary>Copies the rest of <paramref name="from"/> in blocks; false if cancelled.</summary>
        public bool Copy(Stream from, Stream to)
        {
            byte[] buffer = new byte[4096];
            int n;
            while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (Cancelled)
                    return false;
                to.Write(buffer, 0, n);
                Interlocked.Add(ref Done, n);
            }
            return !Cancelled;
        }
    }

    internal class FileDownload : IFileDownload2
    {
        private readonly OnlineDevice _device;
        private readonly Stream _source;
        private readonly string _stFileName;

        public FileDownload(OnlineDevice device, Stream source, string stFileName)
        {
            _device = device;
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _stFileName = stFileName;
        }

        public IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object state)
        {
            _device.CheckConnected();
            string stPath = _device.GetLocalPath(_stFileName);
            TransferOperation op = new TransferOperation(state);
            op.Stage = (int)DownloadProgress.Initialize;
            op.Start(() =>
            {
                if (!bOverwrite && File.Exists(stPath))
                    throw new IOException(string.Format("The file '{0}' exists already on the device.", _stFileName));
                Directory.CreateDirectory(Path.GetDirectoryName(stPath));
                op.Max = _source.CanSeek ? _source.Length - _source.Position : -1;
                op.Stage = (int)DownloadProgress.Download;
                bool bComplete;
                using (FileStream file = new FileStream(stPath, FileMode.Create, FileAccess.Write))
                    bComplete = op.Copy(_source, file);
                if (!bComplete)
                    File.Delete(stPath);
                op.Stage = (int)DownloadProgress.Finish;
            }, callback);
            return op;
        }

        public void GetProgress(IAsyncResult asyncResult, out DownloadProgress stage, out long done, out long max)
        {
            TransferOperation op = TransferOperation.Of(asyncResult);
            stage = (DownloadProgress)op.Stage;
            done = Interlocked.Read(ref op.Done);
            max = op.Max;
        }

        public void CancelDownload(IAsyncResult asyncResult)
        {
            TransferOperation.Of(asyncResult).Cancelled = true;
        }

        public void EndDownload(IAsyncResult asyncResult)
        {
            TransferOperation.Of(asyncResult).End();
        }
    }

    internal class FileUpload : IFileUpload2
    {
        private readonly OnlineDevice _device;
        private readonly Stream _target;
        private readonly string _stFileName;

        public FileUpload(OnlineDevice device, Stream target, string stFileName)
        {
            _device = device;
            _target = target ?? throw new ArgumentNullException(nameof(target));
            _stFileName = stFileName;
        }

        public IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object state)
        {
            _device.CheckConnected();
            string stPath = _device.GetLocalPath(_stFileName);
            TransferOperation op = new TransferOperation(state);
            op.Stage = (int)UploadProgress.GetInfo;
            op.Start(() =>
            {
                if (!File.Exists(stPath))
                    throw new FileNotFoundException(string.Format("The file '{0}' does not exist on the device.", _stFileName), _stFileName);
                op.Max = new FileInfo(stPath).Length;
                op.Stage = (int)UploadProgress.Initialize;
                if (bOverwrite && _target.CanSeek)
                    _target.SetLength(0);
                op.Stage = (int)UploadProgress.Upload;
                using (FileStream file = new FileStream(stPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    op.Copy(file, _target);
                op.Stage = (int)UploadProgress.Finish;
            }, callback);
            return op;
        }

        public void GetProgress(IAsyncResult asyncResult, out UploadProgress stage, out long done, out long max)
        {
            TransferOperation op = TransferOperation.Of(asyncResult);
            stage = (UploadProgress)op.Stage;
            done = Interlocked.Read(ref op.Done);
            max = op.Max;
        }

        public void CancelUpload(IAsyncResult asyncResult)
        {
            TransferOperation.Of(asyncResult).Cancelled = true;
        }

        public void EndUpload(IAsyncResult asyncResult)
        {
            TransferOperation.Of(asyncResult).End();
        }
    }

    /// <summary>A group of the runtime user management, with the rights granted to it.</summary>
    public class DeviceGroup : IDeviceGroup
    {
        public DeviceGroup(string stName)
        {
            Name = stName ?? throw new ArgumentNullException(nameof(stName));
        }

        public string Name { get; }

        /// <summary>The names of the objects the group may access (e.g. "Visualization").</summary>
        public List<string> Rights { get; } = new List<string>();

        public DeviceGroup Clone()
        {
            DeviceGroup copy = new DeviceGroup(Name);
            copy.Rights.AddRange(Rights);
            return copy;
        }
    }

    public class DeviceGroupList : IDeviceGroupList
    {
        private readonly List<DeviceGroup> _groups = new List<DeviceGroup>();

        public DeviceGroupList(IEnumerable<DeviceGroup> groups)
        {
            _groups.AddRange(groups);
        }

        public int Count => _groups.Count;

        public DeviceGroup this[string stName] => _groups.FirstOrDefault(g => string.Equals(g.Name, stName, StringComparison.OrdinalIgnoreCase));

        public void Add(DeviceGroup group)
        {
            _groups.Add(group);
        }

        public IEnumerator<IDeviceGroup> GetEnumerator()
        {
            return _groups.Cast<IDeviceGroup>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Works on a copy of the device's groups: <see cref="Upload"/> reads them, <see cref="Download"/> writes
    /// the <see cref="GroupList"/> back to the device.
    /// </summary>
    public class DeviceUserManagement : IDeviceUserManagement
    {
        private readonly OnlineDevice _device;

        public DeviceUserManagement(OnlineDevice device)
        {
            _device = device ?? throw new ArgumentNullException(nameof(device));
        }

        public DeviceGroupList Groups { get; private set; } = new DeviceGroupList(new DeviceGroup[0]);

        public IDeviceGroupList GroupList => Groups;

        public void Upload()
        {
            _device.CheckConnected();
            Groups = new DeviceGroupList(_device.Groups.Select(g => g.Clone()));
        }

        public void Download()
        {
            _device.CheckConnected();
            _device.Groups.Clear();
            _device.Groups.AddRange(Groups.Cast<DeviceGroup>().Select(g => g.Clone()));
        }
    }

    /// <summary>Plain data (cloneable) communication path.</summary>
    public class CommunicationSettings : ICommunicationSettings, ICloneable
    {
        public IDeviceAddress DeviceAddress { get; set; }

        public string DeviceName { get; set; } = string.Empty;

        public Guid GatewayGuid { get; set; }

        public string GatewayName { get; set; } = string.Empty;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class Gateway : IGateway
    {
        public Gateway(Guid gatewayGuid, string stName)
        {
            GatewayGuid = gatewayGuid;
            Name = stName ?? string.Empty;
        }

        public Guid GatewayGuid { get; }

        public string Name { get; }
    }

    /// <summary>An address in its text form (e.g. "0301.1001" or "192.168.0.10").</summary>
    public class DeviceAddress : IDeviceAddress
    {
        private readonly string _stAddress;

        public DeviceAddress(string stAddress)
        {
            _stAddress = stAddress ?? string.Empty;
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceAddress other && other._stAddress == _stAddress;
        }

        public override int GetHashCode()
        {
            return _stAddress.GetHashCode();
        }

        public override string ToString()
        {
            return _stAddress;
        }
    }
}
