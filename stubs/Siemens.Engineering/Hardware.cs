// Stand-in for Siemens.Engineering (TIA Portal Openness): devices, device items and the network.
// The item tree follows the paths the callers walk: Items[0].Items[0] is the drive's control
// unit item with the download, online and drive object services, DeviceItems[1].DeviceItems[0]
// ([1] on G120C) holds the PROFINET interface, and for S120 every drive object plugged into the
// device is one more entry of Items and of DeviceItems, DeviceItems counting one more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Siemens.Engineering.Download;
using Siemens.Engineering.HW.Features;
using Siemens.Engineering.Library.MasterCopies;
using Siemens.Engineering.MC.Drives;
using Siemens.Engineering.Online;
using Siemens.Engineering.Upload;

namespace Siemens.Engineering.HW
{
    public enum DeviceItemClassifications { None, CPU, HM }

    public enum AddressIoType { Input, Output }

    [Serializable]
    public class DeviceComposition : Composition<Device>
    {
        /// <summary>
        /// Creates the device of "OrderNumber:MLFB/firmware[/S120]". The order number decides the
        /// type: "/S120" an S120, 6SL3210-5… an S210, 6SL3210-1KE… a G120C, any other 6SL3… a G120.
        /// </summary>
        public Device CreateWithItem(string typeIdentifier, string name, string deviceName)
        {
            string[] parts = Device.OrderNumberOf(typeIdentifier).Split('/');
            string mlfb = parts[0];
            string type = parts.Length > 2 && parts[2] == "S120" ? "System:Device.S120"
                : mlfb.StartsWith("6SL3210-5") ? "System:Device.S210"
                : mlfb.StartsWith("6SL3210-1KE") ? "System:Device.G120C-2"
                : mlfb.StartsWith("6SL3") ? "System:Device.G120-2" : null;
            if (type == null || parts.Length < 2 || parts[1].Length == 0)
                throw new ArgumentException("No device in the catalogue for " + typeIdentifier);

            var device = new Device { Name = name, TypeIdentifier = type, OrderNumber = typeIdentifier };
            var driveObject = new DriveObject(type == "System:Device.S120" ? 1 : 12);
            var unit = new DeviceItem(device, name) { DriveObject = driveObject };
            var controlUnit = new DeviceItem(device, name) { DriveObject = driveObject, IsControlUnit = true };
            var profinet = new DeviceItem(device, "PROFINET interface") { Interface = new NetworkInterface() };
            unit.Items.List.Add(controlUnit);
            if (type == "System:Device.G120C-2")
                unit.DeviceItems.List.Add(controlUnit);
            unit.DeviceItems.List.Add(profinet);
            var rack = new DeviceItem(device, "Rack") { Classification = type == "System:Device.G120-2" ? DeviceItemClassifications.HM : DeviceItemClassifications.None };
            device.DeviceItems.List.Add(rack);
            device.DeviceItems.List.Add(unit);
            device.Items.List.Add(unit);
            List.Add(device);
            return device;
        }

        /// <summary>Adds a copy of the master copy after the existing devices, named after its position.</summary>
        public Device CreateFrom(MasterCopy masterCopy)
        {
            var device = Copier.Load<Device>(masterCopy.Data);
            device.Name += "_" + List.Count;
            device.Items[0].Items[0].Name = device.Name;
            List.Add(device);
            return device;
        }
    }

    [Serializable]
    public class DeviceItemComposition : Composition<DeviceItem> { }

    [Serializable]
    public class Device : IMasterCopySource
    {
        internal string OrderNumber;
        [NonSerialized] internal bool Online;

        public string Name { get; set; }
        public string TypeIdentifier { get; internal set; }
        public DeviceItemComposition Items { get; } = new DeviceItemComposition();
        public DeviceItemComposition DeviceItems { get; } = new DeviceItemComposition();

        /// <summary>
        /// Plugs an S120 module. The two digits after "6SL33" tell what it is (30 line module,
        /// 20 motor module with the axis count at index 8, 55 TM31); each axis is a drive object.
        /// </summary>
        public DeviceItem PlugNew(string typeIdentifier, string name, int positionNumber)
        {
            string mlfb = OrderNumberOf(typeIdentifier);
            string kind = mlfb.Length > 8 ? mlfb.Substring(5, 2) : "";
            int type = kind == "30" ? 10 : kind == "20" ? 11 : kind == "55" ? 200 : 0;
            int axes = kind == "20" ? mlfb[8] - '0' : 1;
            if (type == 0 || axes < 1 || axes > 2)
                throw new ArgumentException("No module in the catalogue for " + typeIdentifier);
            DeviceItem first = null;
            // positionNumber is ignored in this stub: each axis is appended to the ends of Items
            // and DeviceItems, whereas Openness plugs the module into the slot that number names.
            for (int axis = 1; axis <= axes; axis++)
            {
                var item = new DeviceItem(this, axis == 1 ? name : name + "_" + axis) { DriveObject = new DriveObject(type) };
                Items.List.Add(item);
                DeviceItems.List.Add(item);
                first = first ?? item;
            }
            return first;
        }

        /// <summary>
        /// Only Name and TypeIdentifier are listed in this stub, whereas Openness lists every
        /// attribute the device has.
        /// </summary>
        public IList<EngineeringAttributeInfo> GetAttributeInfos() =>
            new List<EngineeringAttributeInfo> { new EngineeringAttributeInfo { Name = "Name" }, new EngineeringAttributeInfo { Name = "TypeIdentifier" } };

        public IList<object> GetAttributes(IList<string> names) =>
            names.Select(n => n == "Name" ? Name : n == "TypeIdentifier" ? (object)TypeIdentifier : null).ToList();

        internal static string OrderNumberOf(string typeIdentifier)
        {
            const string prefix = "OrderNumber:";
            if (typeIdentifier == null || !typeIdentifier.StartsWith(prefix) || typeIdentifier.Length == prefix.Length)
                throw new ArgumentException("Not an order number: " + typeIdentifier);
            return typeIdentifier.Substring(prefix.Length);
        }

        /// <summary>The drive objects of the device, each once.</summary>
        internal IEnumerable<DriveObject> DriveObjects() => Items.Select(i => i.DriveObject).Where(d => d != null).Distinct();

        internal Node Node => DeviceItems.SelectMany(i => i.DeviceItems).First(i => i.Interface != null).Interface.Nodes[0];
    }

    [Serializable]
    public class DeviceItem
    {
        internal readonly Device Device;
        internal DriveObject DriveObject;
        internal NetworkInterface Interface;
        internal bool IsControlUnit;

        internal DeviceItem(Device device, string name) { Device = device; Name = name; }

        public string Name { get; set; }
        public DeviceItemClassifications Classification { get; internal set; }
        public DeviceItemComposition Items { get; } = new DeviceItemComposition();
        public DeviceItemComposition DeviceItems { get; } = new DeviceItemComposition();

        /// <summary>Plugs a power unit into its slot, or a motor or encoder into a drive object.</summary>
        public DeviceItem PlugNew(string typeIdentifier, string name, int positionNumber)
        {
            Device.OrderNumberOf(typeIdentifier);
            // Here too positionNumber is ignored and the new item goes to the end of both lists,
            // unlike Openness, where that number picks the slot.
            var item = new DeviceItem(Device, name);
            Items.List.Add(item);
            DeviceItems.List.Add(item);
            return item;
        }

        public T GetService<T>() where T : class
        {
            Type t = typeof(T);
            if (t == typeof(NetworkInterface)) return Interface as T;
            if (DriveObject == null) return null;
            if (t == typeof(DriveObjectContainer)) return new DriveObjectContainer(DriveObject) as T;
            if (t == typeof(OnlineDriveObjectContainer)) return new OnlineDriveObjectContainer(Device, DriveObject) as T;
            if (!IsControlUnit) return null;
            if (t == typeof(DownloadProvider)) return new DownloadProvider(Device) as T;
            if (t == typeof(OnlineProvider)) return new OnlineProvider(Device) as T;
            if (t == typeof(StationUploadProvider)) return new StationUploadProvider(Device) as T;
            return null;
        }
    }

    [Serializable]
    public class Subnet
    {
        public string Name { get; internal set; }
    }

    [Serializable]
    public class Node
    {
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public Subnet ConnectedSubnet { get; private set; }

        /// <summary>"Address" takes an IPv4 address only.</summary>
        public void SetAttribute(string name, object value)
        {
            if (name == "Address" && !(IPAddress.TryParse(value as string ?? "", out IPAddress ip) && ((string)value).Split('.').Length == 4))
                throw new ArgumentException("'" + value + "' is not a valid IP address.");
            attributes[name] = value;
        }

        public object GetAttribute(string name) =>
            attributes.TryGetValue(name, out object value) ? value : throw new ArgumentException("The node has no attribute " + name);

        public Subnet CreateAndConnectToSubnet(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A subnet needs a name.");
            return ConnectedSubnet = new Subnet { Name = name };
        }

        public void ConnectToSubnet(Subnet subnet) => ConnectedSubnet = subnet ?? throw new ArgumentNullException(nameof(subnet));
    }
}

namespace Siemens.Engineering.HW.Features
{
    [Serializable]
    public class NetworkInterface
    {
        public NetworkInterface() { Nodes.List.Add(new Node()); }

        public Composition<Node> Nodes { get; } = new Composition<Node>();
    }
}
