using System.IO;
using System.Linq;
using System.Windows.Forms;
using Siemens.Engineering;
using Xunit;

namespace InverterEdge.Tests
{
    public class G120Tests
    {
        private const string ProjectFile = "01_G120_OneButton_Config_Commissioning/01_G120_OneButton_Config_Commissioning.ap17";

        private static Project OpenSaved() =>
            new TiaPortal(TiaPortalMode.WithoutUserInterface).Projects.Open(new FileInfo(Ui.Data + ProjectFile));

        [Fact]
        public void NewProjectIsCommissionedCopiedExportedAndSaved()
        {
            Ui.Restore("G120_Device_List.xlsx");
            using (var drives = new S7Drives("127.0.0.11", "127.0.0.12"))
            using (var dialogs = new Dialogs())
            {
                Ui.Commission("G120");
                Assert.True(dialogs.Saw("SINAMICS G120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                Assert.True(drives.Wrote("127.0.0.11 write DB10 start 0 bytes 00 03"));
                Assert.True(drives.Wrote("127.0.0.11 write DB341 start 0 bytes 00 00 00 00"));
                Assert.True(drives.Wrote("127.0.0.11 write DB344 start 0 bytes 00 00 00 00"));
                Assert.True(drives.Wrote("127.0.0.11 write DB10 start 0 bytes 00 00"));
            }
            var project = OpenSaved();
            Assert.Equal(new[] { "G120_01", "G120_01_1" }, project.Devices.Select(d => d.Items[0].Items[0].Name));
            Assert.Equal("127.0.0.12", Ui.Main.GetDriveDeviceIPAddress(project.Devices[1]));
            Assert.Contains("G120_01", File.ReadAllText(Ui.Data + "DeviceFile_G120.aml"));
        }
    }
}
