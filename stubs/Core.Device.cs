// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Device that the plug-in calls
// (device identification and the description of a device type), with plain data classes for them.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceIdentification
    {
        int Type { get; }

        string Id { get; }

        string Version { get; }
    }

    public interface IDeviceDescription
    {
        IDeviceIdentification DeviceIdentification { get; }

        IDeviceInfo DeviceInfo { get; }
    }

    public interface IDeviceCategory
    {
        string Name { get; }
    }

    public interface IDeviceFamily
    {
        string Name { get; }
    }

    public interface IDeviceInfo
    {
        string Name { get; }

        string Vendor { get; }

        string OrderNumber { get; }

        string Description { get; }

        /// <summary>Null if the device has no icon of its own.</summary>
        Icon Icon { get; }

        /// <summary>Null if the device has no picture of its own.</summary>
        Image Image { get; }

        /// <summary>Ids of the vendor-specific device families (see IDeviceRepository.GetDeviceFamily).</summary>
        string[] Families { get; }

        /// <summary>Ids of the device categories (see IDeviceRepository.GetDeviceCategory).</summary>
        int[] Categories { get; }
    }

    /// <summary>Identifies a device type: two identifications are equal when type, id and version are.</summary>
    public class DeviceIdentification : IDeviceIdentification
    {
        public DeviceIdentification(int type, string id, string version)
        {
            Type = type;
            Id = id ?? string.Empty;
            Version = version ?? string.Empty;
        }

        public int Type { get; }

        public string Id { get; }

        public string Version { get; }

        public static bool AreEqual(IDeviceIdentification a, IDeviceIdentification b)
        {
            if (a == null || b == null)
                return a == b;
            return a.Type == b.Type && string.Equals(a.Id, b.Id, StringComparison.OrdinalIgnoreCase) && string.Equals(a.Version, b.Version, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return AreEqual(this, obj as IDeviceIdentification);
        }

        public override int GetHashCode()
        {
            return Type ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Id) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Version);
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", Type, Id, Version);
        }
    }

    public class DeviceInfo : IDeviceInfo
    {
        public string Name { get; set; } = string.Empty;

        public string Vendor { get; set; } = string.Empty;

        public string OrderNumber { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public Icon Icon { get; set; }

        public Image Image { get; set; }

        public string[] Families { get; set; } = new string[0];

        public int[] Categories { get; set; } = new int[0];
    }

    public class DeviceDescription : IDeviceDescription
    {
        public DeviceDescription(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo)
        {
            DeviceIdentification = deviceIdentification ?? throw new ArgumentNullException(nameof(deviceIdentification));
            DeviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));
        }

        public IDeviceIdentification DeviceIdentification { get; }

        public IDeviceInfo DeviceInfo { get; }
    }

    public class DeviceCategory : IDeviceCategory
    {
        public DeviceCategory(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }
    }
}
