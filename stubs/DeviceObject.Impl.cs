// Host stand-in: plain implementations for PELTELOR.ElreVia.DeviceObject: device objects (plain data in the
// object manager), a device repository filled by the start, a catalogue and a network device choice as dialogs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A device (PLC) of the project: its device type and the communication path to it.</summary>
    public class DeviceObject : ObjectBase, IDeviceObject5
    {
        public DeviceObject()
        {
        }

        public DeviceObject(IDeviceIdentification deviceIdentification)
        {
            DeviceIdentificationNoSimulation = deviceIdentification;
        }

        public IDeviceIdentification DeviceIdentificationNoSimulation { get; set; }

        /// <summary>The device type used in simulation mode (null: the real one).</summary>
        public IDeviceIdentification SimulationDeviceIdentification { get; set; }

        public bool SimulationMode { get; set; }

        public IDeviceIdentification DeviceIdentification
        {
            get { return SimulationMode && SimulationDeviceIdentification != null ? SimulationDeviceIdentification : DeviceIdentificationNoSimulation; }
        }

        public ICommunicationSettings CommunicationSettings { get; set; } = new CommunicationSettings();
    }

    public class DeviceRepository : IDeviceRepository
    {
        private readonly List<IDeviceDescription> _devices = new List<IDeviceDescription>();
        private readonly Dictionary<int, IDeviceCategory> _categories = new Dictionary<int, IDeviceCategory>();

        public IList<IDeviceDescription> Devices => _devices.AsReadOnly();

        /// <summary>Installs the description (replacing one with the same identification).</summary>
        public void AddDevice(IDeviceDescription description)
        {
            _devices.RemoveAll(d => Core.Device.DeviceIdentification.AreEqual(d.DeviceIdentification, description.DeviceIdentification));
            _devices.Add(description);
        }

        public void AddCategory(int nCategoryId, string stName)
        {
            _categories[nCategoryId] = new DeviceCategory(nCategoryId, stName);
        }

        public IDeviceDescription GetDevice(IDeviceIdentification deviceIdentification)
        {
            return _devices.FirstOrDefault(d => Core.Device.DeviceIdentification.AreEqual(d.DeviceIdentification, deviceIdentification));
        }

        /// <summary>The stand-in installs no device families.</summary>
        public IDeviceFamily GetDeviceFamily(string stFamilyId)
        {
            return null;
        }

        public IDeviceCategory GetDeviceCategory(int nCategoryId)
        {
            return _categories.TryGetValue(nCategoryId, out IDeviceCategory category) ? category : null;
        }
    }

    /// <summary>Shows the devices of a repository in a dialog.</summary>
    public class DeviceCatalogue : IDeviceCatalogue
    {
        private readonly DeviceRepository _repository;

        public DeviceCatalogue(DeviceRepository repository)
        {
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        public IDeviceIdentification SelectDevice(IWin32Window owner)
        {
            IList<IDeviceDescription> devices = _repository.Devices;
            int nIndex = ChoiceDialog.Show(owner, "Device catalogue",
                devices.Select(d => string.Format("{0} ({1}), version {2}", d.DeviceInfo.Name, d.DeviceInfo.Vendor, d.DeviceIdentification.Version)).ToList());
            return nIndex < 0 ? null : devices[nIndex].DeviceIdentification;
        }
    }

    /// <summary>Shows the devices found on the network (as the start configures them) in a dialog.</summary>
    public class SelectDeviceService : ISelectDeviceService2
    {
        public class NetworkDevice
        {
            public NetworkDevice(IGateway gateway, string stName, IDeviceAddress address)
            {
                Gateway = gateway;
                Name = stName;
                Address = address;
            }

            public IGateway Gateway { get; }

            public string Name { get; }

            public IDeviceAddress Address { get; }
        }

        public List<NetworkDevice> Devices { get; } = new List<NetworkDevice>();

        public void AddDevice(IGateway gateway, string stName, IDeviceAddress address)
        {
            Devices.Add(new NetworkDevice(gateway, stName, address));
        }

        public bool SelectDevice(IWin32Window owner, out IGateway gateway, out string stDeviceName, out IDeviceAddress address)
        {
            int nIndex = ChoiceDialog.Show(owner, "Select device",
                Devices.Select(d => string.Format("{0} [{1}] via {2}", d.Name, d.Address, d.Gateway != null ? d.Gateway.Name : "-")).ToList());
            NetworkDevice device = nIndex < 0 ? null : Devices[nIndex];
            gateway = device?.Gateway;
            stDeviceName = device?.Name;
            address = device?.Address;
            return device != null;
        }
    }

    /// <summary>A modal list to choose one entry from; gives its index, -1 if cancelled.</summary>
    internal static class ChoiceDialog
    {
        public static int Show(IWin32Window owner, string stTitle, IList<string> items)
        {
            using (Form form = new Form())
            {
                form.Text = stTitle;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(420, 300);
                ListBox list = new ListBox { Bounds = new Rectangle(8, 8, 404, 250), IntegralHeight = false };
                list.Items.AddRange(items.Cast<object>().ToArray());
                if (items.Count > 0)
                    list.SelectedIndex = 0;
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(256, 266, 75, 25) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(337, 266, 75, 25) };
                list.DoubleClick += (sender, e) => { if (list.SelectedIndex >= 0) form.DialogResult = DialogResult.OK; };
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog(owner) == DialogResult.OK ? list.SelectedIndex : -1;
            }
        }
    }
}
