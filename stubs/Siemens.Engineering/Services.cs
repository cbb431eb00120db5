// Stand-in for Siemens.Engineering (TIA Portal Openness): download, upload, going online,
// master copies and the AML export. A download takes the project's parameters into the drive
// behind the online objects; the connection is found through the PN/IE mode, the subnet and the
// address the device has in the project.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Siemens.Engineering.Connection;
using Siemens.Engineering.Download.Configurations;
using Siemens.Engineering.HW;
using Siemens.Engineering.Library.MasterCopies;
using Siemens.Engineering.Upload.Configurations;

namespace Siemens.Engineering.Connection
{
    public interface IConfiguration { }

    public class ConfigurationItem
    {
        public string Name { get; internal set; }
    }

    public class ConfigurationComposition<T> : Composition<T> where T : ConfigurationItem
    {
        public T Find(string name) => List.FirstOrDefault(item => item.Name == name);
    }

    public class ConnectionConfiguration
    {
        /// <summary>One PN/IE mode with one PC interface that reaches the device's subnet and address.</summary>
        internal ConnectionConfiguration(Device device)
        {
            // This offers one fixed mode, PN/IE, with one interface, PC, built from the device's
            // own subnet and address. The library lists the modes and PC interfaces the
            // engineering computer actually has.
            Node node = device.Node;
            var pcInterface = new ConfigurationPcInterface { Name = "PC" };
            if (node.ConnectedSubnet != null)
            {
                var subnet = new ConfigurationSubnet { Name = node.ConnectedSubnet.Name };
                subnet.Addresses.List.Add(new ConfigurationAddress { Name = (string)node.GetAttribute("Address") });
                pcInterface.Subnets.List.Add(subnet);
            }
            var mode = new ConfigurationMode { Name = "PN/IE" };
            mode.PcInterfaces.List.Add(pcInterface);
            Modes.List.Add(mode);
        }

        public ConfigurationComposition<ConfigurationMode> Modes { get; } = new ConfigurationComposition<ConfigurationMode>();
    }

    public class ConfigurationMode : ConfigurationItem
    {
        public ConfigurationComposition<ConfigurationPcInterface> PcInterfaces { get; } = new ConfigurationComposition<ConfigurationPcInterface>();
    }

    public class ConfigurationPcInterface : ConfigurationItem
    {
        public ConfigurationComposition<ConfigurationSubnet> Subnets { get; } = new ConfigurationComposition<ConfigurationSubnet>();
    }

    public class ConfigurationSubnet : ConfigurationItem
    {
        public ConfigurationComposition<ConfigurationAddress> Addresses { get; } = new ConfigurationComposition<ConfigurationAddress>();
    }

    public class ConfigurationAddress : ConfigurationItem, IConfiguration { }
}

namespace Siemens.Engineering.Download.Configurations
{
    public class DownloadConfiguration
    {
        public string Message { get; internal set; }
    }

    public class StartDriveDownloadCheckConfiguration : DownloadConfiguration
    {
        public bool Checked { get; set; }
    }
}

namespace Siemens.Engineering.Download
{
    public delegate void DownloadConfigurationDelegate(DownloadConfiguration configuration);

    [Flags]
    public enum DownloadOptions { None = 0, Hardware = 1, Software = 2 }

    public class DownloadProvider
    {
        private readonly Device device;

        internal DownloadProvider(Device device) { this.device = device; }

        public ConnectionConfiguration Configuration => new ConnectionConfiguration(device);

        /// <summary>Needs the start-drive check confirmed by the pre-download callback.</summary>
        public void Download(IConfiguration target, DownloadConfigurationDelegate preConfiguration, DownloadConfigurationDelegate postConfiguration, DownloadOptions options)
        {
            // The options are ignored, as is which address is given beyond its name in the
            // messages: every call copies the project parameters of all drive objects. The library
            // downloads what the hardware and software flags select.
            var address = target as ConfigurationAddress ?? throw new ArgumentException("No address to download to.");
            var check = new StartDriveDownloadCheckConfiguration { Message = "Download " + device.Name + " to " + address.Name };
            preConfiguration(check);
            if (!check.Checked)
                throw new InvalidOperationException("The download of " + device.Name + " was not confirmed.");
            foreach (var driveObject in device.DriveObjects())
                driveObject.OnlineParameters = driveObject.Parameters.Copy(true);
            postConfiguration(new DownloadConfiguration { Message = "Downloaded " + device.Name + " to " + address.Name });
        }
    }
}

namespace Siemens.Engineering.Upload.Configurations
{
    public class UploadConfiguration
    {
        public string Message { get; internal set; }
    }
}

namespace Siemens.Engineering.Upload
{
    public delegate void UploadConfigurationDelegate(UploadConfiguration configuration);

    public class StationUploadProvider
    {
        private readonly Device device;

        internal StationUploadProvider(Device device) { this.device = device; }

        public ConnectionConfiguration Configuration => new ConnectionConfiguration(device);

        /// <summary>Takes the drive's parameters back into the project.</summary>
        public void StationUpload(ConfigurationAddress address, UploadConfigurationDelegate preConfiguration)
        {
            preConfiguration(new UploadConfiguration { Message = "Upload " + device.Name + " from " + address.Name });
            foreach (var driveObject in device.DriveObjects())
                if (driveObject.OnlineParameters == null)
                    throw new InvalidOperationException("The drive " + device.Name + " holds no parameters.");
                else
                    driveObject.Parameters.CopyFrom(driveObject.OnlineParameters);
        }
    }
}

namespace Siemens.Engineering.Online
{
    public class OnlineProvider
    {
        private readonly Device device;

        internal OnlineProvider(Device device) { this.device = device; }

        /// <summary>Only a downloaded device can go online.</summary>
        public void GoOnline()
        {
            if (device.DriveObjects().Any(d => d.OnlineParameters == null))
                throw new InvalidOperationException("The device " + device.Name + " has not been downloaded.");
            device.Online = true;
        }

        public void GoOffline() => device.Online = false;
    }
}

namespace Siemens.Engineering.Library.MasterCopies
{
    public interface IMasterCopySource { }

    [Serializable]
    public class MasterCopy
    {
        internal byte[] Data;
    }

    [Serializable]
    public class MasterCopyComposition : Composition<MasterCopy>
    {
        public MasterCopy Create(IMasterCopySource source)
        {
            var copy = new MasterCopy { Data = Copier.Save(source) };
            List.Add(copy);
            return copy;
        }
    }

    [Serializable]
    public class MasterCopySystemFolder
    {
        public MasterCopyComposition MasterCopies { get; } = new MasterCopyComposition();
    }
}

namespace Siemens.Engineering.Library
{
    [Serializable]
    public class ProjectLibrary
    {
        public MasterCopySystemFolder MasterCopyFolder { get; } = new MasterCopySystemFolder();
    }
}

namespace Siemens.Engineering.Cax
{
    public enum CaxImportOptions { None, MoveToParkingLot }

    /// <summary>Writes a device as an AML (CAEX) file with a log, and creates devices from such a file.</summary>
    public class CaxProvider
    {
        private readonly Project project;

        internal CaxProvider(Project project) { this.project = project; }

        public void Export(Device device, FileInfo exportFilePath, FileInfo logFilePath)
        {
            XElement Item(DeviceItem item) => new XElement("InternalElement", new XAttribute("Name", item.Name), item.Items.Select(Item));
            new XDocument(new XElement("CAEXFile", new XAttribute("FileName", exportFilePath.Name),
                new XElement("InstanceHierarchy", new XAttribute("Name", project.Path.Name),
                    new XElement("InternalElement", new XAttribute("Name", device.Name),
                        new XAttribute("OrderNumber", device.OrderNumber), new XAttribute("TypeIdentifier", device.TypeIdentifier),
                        new XAttribute("Address", device.Node.GetAttribute("Address")), device.Items.Select(Item))))).Save(exportFilePath.FullName);
            File.WriteAllText(logFilePath.FullName, DateTime.Now.ToString("s") + " Export of " + device.Name + " to " + exportFilePath.Name + " finished." + Environment.NewLine);
        }

        public void Import(FileInfo importFilePath, FileInfo logFilePath, CaxImportOptions options)
        {
            foreach (var element in XDocument.Load(importFilePath.FullName).Root.Element("InstanceHierarchy").Elements("InternalElement"))
                project.Devices.CreateWithItem((string)element.Attribute("OrderNumber"), (string)element.Attribute("Name"), null);
            File.WriteAllText(logFilePath.FullName, DateTime.Now.ToString("s") + " Import of " + importFilePath.Name + " finished." + Environment.NewLine);
        }
    }
}
