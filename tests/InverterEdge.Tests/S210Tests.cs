/*
 * These tests run the S210 flow on a new project built from S210_Device_List.xlsx, and on existing
 * projects that MakeProject creates through TIA Portal Openness without a UI. RunExisting queues
 * the project file for the file dialog and answers Cancel to the new-project question, so that
 * file is opened. It returns the Dialogs object already disposed, and its texts are still read
 * afterwards. The checks cover device types, names, IP addresses, offline parameters, the AML
 * export, and refusing a project whose device is not an S210.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Siemens.Engineering;
using Siemens.Engineering.HW;
using Siemens.Engineering.HW.Features;
using Siemens.Engineering.MC.Drives;
using Xunit;

namespace InverterEdge.Tests
{
    public class S210Tests
    {
        private static Project Open(string file) => Ui.OpenProject(Ui.Data + file);

        private static object Offline(Device device, string name) =>
            device.Items[0].Items[0].GetService<DriveObjectContainer>().DriveObjects[0].Parameters.Find(name).Value;

        /// <summary>A saved project of its own whose first device has the given order number, at 127.0.0.41.</summary>
        private static string MakeProject(string name, string orderNumber)
        {
            Assert.NotNull(Ui.Main);
            // A leftover folder of that name is deleted first, so Create starts with no earlier
            // project of the same name.
            if (Directory.Exists(Ui.Data + name)) Directory.Delete(Ui.Data + name, true);
            var project = new TiaPortal(TiaPortalMode.WithoutUserInterface).Projects.Create(new DirectoryInfo(Ui.Data), name);
            // The device is created from the order number. The first subitem of its item [1]
            // carries the network interface whose first node is given the address and put on
            // subnet PN/IE_1.
            var node = project.Devices.CreateWithItem(orderNumber, name + "_A", null)
                .DeviceItems[1].DeviceItems[0].GetService<NetworkInterface>().Nodes[0];
            node.SetAttribute("Address", "127.0.0.41");
            node.CreateAndConnectToSubnet("PN/IE_1");
            project.Save();
            // The returned path is relative to Ui.Data, which is what Open and RunExisting expect.
            return name + "/" + name + ".ap17";
        }

        /// <summary>Answers Cancel to the new-or-existing question (opening the file given) and OK to the rest.</summary>
        private static Dialogs RunExisting(string file)
        {
            var dialogs = new Dialogs(text => text.StartsWith("如创建一个新项目") ? DialogResult.Cancel : DialogResult.OK);
            FileDialogs.Answer(Ui.Data + file);
            Ui.Commission("S210");
            // The dialogs are disposed before returning, but Saw and Texts are still used on the
            // returned object.
            dialogs.Dispose();
            return dialogs;
        }

        [Fact]
        public void NewProjectIsCreatedDownloadedCopiedExportedAndSaved()
        {
            Assert.NotNull(Ui.Main);
            Ui.Restore("S210_Device_List.xlsx");
            Ui.SetCells("S210_Device_List.xlsx", 0, (1, 1, "2"), (3, 1, "127.0.0.31"), (7, 0, "p1082[0]"), (7, 1, "1500"));
            // The AML file is deleted first, so the check at the end proves this run exported it.
            File.Delete(Ui.Data + "DeviceFile_S210_01.aml");
            using (var dialogs = new Dialogs())
            {
                Ui.Commission("S210");
                Assert.True(dialogs.Saw("S210创建完成"), string.Join(" | ", dialogs.Texts));
                // No dialog mentions 原因, which every failure reason in these flows contains.
                Assert.False(dialogs.Saw("原因"), string.Join(" | ", dialogs.Texts));
            }
            var project = Open("01_S210_OneButton_Config_Commissioning/01_S210_OneButton_Config_Commissioning.ap17");
            Assert.Equal(new[] { "System:Device.S210", "System:Device.S210" }, project.Devices.Select(d => d.TypeIdentifier));
            Assert.Equal(new[] { "S210_01", "S210_01_1" }, project.Devices.Select(d => d.Items[0].Items[0].Name));
            Assert.Equal(new[] { "127.0.0.31", "127.0.0.32" }, project.Devices.Select(d => Ui.Main.GetDriveDeviceIPAddress(d)));
            // p1082[0] comes back as an int and p1121[0] as a float, so the expected values differ
            // in type.
            Assert.Equal(1500, Offline(project.Devices[0], "p1082[0]"));
            Assert.Equal(0.5f, Offline(project.Devices[1], "p1121[0]"));
            Assert.Contains("System:Device.S210", File.ReadAllText(Ui.Data + "DeviceFile_S210_01.aml"));
        }

        [Fact]
        public void ExistingS210ProjectOpensByCancelAndGetsItsCopy()
        {
            Ui.Restore("S210_Device_List.xlsx");
            // The order number ends in /V5.2, and the project built from it has an S210 as its
            // first device.
            string file = MakeProject("S210_Existing", "OrderNumber:6SL3210-5HB10-1UF0/V5.2");
            File.Delete(Ui.Data + "DeviceFile_S210_Existing_A.aml");
            var dialogs = RunExisting(file);
            Assert.True(dialogs.Saw("S210创建完成"), string.Join(" | ", dialogs.Texts));
            var project = Open(file);
            Assert.Equal(2, project.Devices.Count);
            Assert.Equal("127.0.0.42", Ui.Main.GetDriveDeviceIPAddress(project.Devices[1]));
            Assert.True(File.Exists(Ui.Data + "DeviceFile_S210_Existing_A.aml"));
        }

        [Fact]
        public void ProjectWithoutS210IsRefused()
        {
            Ui.Restore("S210_Device_List.xlsx");
            string file = MakeProject("S210_NotS210", "OrderNumber:6SL3246-0BA22-1FA0/4.7");
            var dialogs = RunExisting(file);
            Assert.True(dialogs.Saw("S210一键调试暂不支持除了S210系列驱动器以外的产品"), string.Join(" | ", dialogs.Texts));
            Assert.False(dialogs.Saw("S210创建完成"));
            // The refused project is left with its single device.
            Assert.Equal(1, Open(file).Devices.Count);
        }
    }
}
