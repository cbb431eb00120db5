/*
 * Each test prepares G120_Device_List.xlsx with Ui.Restore and Ui.SetCells, then runs
 * Ui.Commission("G120"). During the run a Dialogs object answers and records every message box,
 * and an S7Drives object collects the writes sent to the given addresses. Afterwards the test
 * reopens the saved .ap17 project and checks its offline parameters. Tests that edit the sheet
 * restore it in finally, so the next test starts from the template. To open an existing project, a
 * test queues FileDialogs.Answer before the run and answers Cancel to the new-project question.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Siemens.Engineering;
using Siemens.Engineering.MC.Drives;
using Xunit;

namespace InverterEdge.Tests
{
    public class G120Tests
    {
        private const string Sheet = "G120_Device_List.xlsx";
        /// <summary>
        /// A new G120 run saves its project to this path, and the same path is given to the file
        /// dialog when an existing project is opened; OpenSaved reads it after each run.
        /// </summary>
        private static readonly string ProjectFile = Ui.Data + "01_G120_OneButton_Config_Commissioning/01_G120_OneButton_Config_Commissioning.ap17";

        private static Project OpenSaved() => Ui.OpenProject(ProjectFile);

        /// <summary>
        /// Goes from the first device to its nested item's first drive object and returns the
        /// parameter value as a boxed object, so Assert.Equal compares its type as well: 1500f
        /// matches a stored float, but 1500 as an int would not.
        /// </summary>
        private static object Offline(Project project, string parameter) =>
            project.Devices[0].Items[0].Items[0].GetService<DriveObjectContainer>().DriveObjects[0].Parameters.Find(parameter).Value;

        [Fact]
        public void NewProjectIsCommissionedCopiedExportedAndSaved()
        {
            Ui.Restore(Sheet);
            using (var drives = new S7Drives("127.0.0.11", "127.0.0.12"))
            using (var dialogs = new Dialogs())
            {
                Ui.Commission("G120");
                // The joined dialog texts are the failure message, so a failed check shows what
                // was displayed instead of the finish text.
                Assert.True(dialogs.Saw("SINAMICS G120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                Assert.Contains("127.0.0.11 write DB10 start 0 bytes 00 03", drives.Writes);
                // A motor by nameplate gives no inertia or mass: p341 and p344 keep the drive's values.
                Assert.DoesNotContain(drives.Writes, w => w.Contains("DB341") || w.Contains("DB344"));
                Assert.Contains("127.0.0.11 write DB10 start 0 bytes 00 00", drives.Writes);
            }
            var project = OpenSaved();
            // A run creates the device from the sheet plus one copy; the copy takes the _1 suffix
            // and the second address passed to S7Drives.
            Assert.Equal(new[] { "G120_01", "G120_01_1" }, project.Devices.Select(d => d.Items[0].Items[0].Name));
            Assert.Equal("127.0.0.12", Ui.Main.GetDriveDeviceIPAddress(project.Devices[1]));
            Assert.Equal(1500f, Offline(project, "p1082[0]"));
            // p840[0] is interconnected, so its value is a DriveParameter rather than a number,
            // and its Name gives the source, r722.0.
            Assert.Equal("r722.0", ((DriveParameter)Offline(project, "p840[0]")).Name);
            // The exported AML file has to contain the drive name; its mere existence is not
            // enough.
            Assert.Contains("G120_01", File.ReadAllText(Ui.Data + "DeviceFile_G120.aml"));
        }

        [Fact]
        public void SimogearMotorAndEncoderAreLookedUpByOrderNumberVoltageAndFrequency()
        {
            Ui.Restore(Sheet);
            // The order number, 460 and 60 are the lookup keys named in the test; 460 and 60 come
            // back unchanged below as p304 and p310.
            Ui.SetCells(Sheet, 0, (10, 2, "2KJ8001-0EA00-0AA0"), (11, 2, "460"), (12, 2, "60"), (0, 5, "Q79"));
            try
            {
                using (var drives = new S7Drives("127.0.0.11", "127.0.0.12"))
                using (var dialogs = new Dialogs())
                {
                    Ui.Commission("G120");
                    Assert.True(dialogs.Saw("SINAMICS G120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                    // Its inertia (0.0012 kgm²) and mass (9.5 kg) go to p341 and p344.
                    Assert.Contains("127.0.0.11 write DB341 start 0 bytes 3A 9D 49 52", drives.Writes);
                    Assert.Contains("127.0.0.11 write DB344 start 0 bytes 41 18 00 00", drives.Writes);
                }
                var project = OpenSaved();
                // p305 and p311 (1.43 and 1690) are not among the sheet edits, so they can only
                // come from the lookup; the values are compared as boxed floats in the listed
                // parameter order.
                Assert.Equal(new object[] { 460f, 1.43f, 60f, 1690f }, new[] { "p304", "p305", "p310", "p311" }.Select(p => Offline(project, p)));
                // The encoder values are compared as uint, so the same numbers stored as int would
                // not match.
                Assert.Equal(new object[] { 1024u, 8192u, 4096u }, new[] { "p408", "p423", "p421" }.Select(p => Offline(project, p)));
            }
            finally
            {
                // Restoring in finally removes the order number and nameplate edits even when an
                // assertion above fails.
                Ui.Restore(Sheet);
            }
        }

        [Fact]
        public void ExistingProjectOpensByCancelAndAnotherFamilyIsRefused()
        {
            Ui.Restore(Sheet);
            Ui.Restore("S120_Device_List.xlsx");
            using (new Dialogs(Dialogs.ConfigureOnly))
            {
                Ui.Commission("G120");
                Ui.Commission("S120");
            }
            File.Delete(Ui.Data + "DeviceFile_G120.aml");
            using (var dialogs = new Dialogs(text => text.StartsWith("如创建一个新项目") ? DialogResult.Cancel : Dialogs.ConfigureOnly(text)))
            {
                FileDialogs.Answer(ProjectFile);
                Ui.Commission("G120");
                Assert.True(dialogs.Saw("SINAMICS G120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                Assert.True(File.Exists(Ui.Data + "DeviceFile_G120.aml"));

                FileDialogs.Answer(Ui.Data + "01_S120_OneButton_Config_Commissioning/01_S120_OneButton_Config_Commissioning.ap17");
                Ui.Commission("G120");
                Assert.True(dialogs.Saw("暂不支持除了G120系列变频器以外的产品"));
            }
        }

        [Fact]
        public void RefusedMotorOrEncoderDataEndsTheRunUnsaved()
        {
            Ui.Restore(Sheet);
            // The cell that held 460 in the Simogear test is set to 0 here, and the motor data
            // check refuses that value.
            Ui.SetCells(Sheet, 0, (11, 2, "0"));
            try
            {
                using (var dialogs = new Dialogs())
                {
                    Ui.Commission("G120");
                    Assert.True(dialogs.Saw("电机配置错误，请修改配置参数并重新开始一键调试。"));
                    // The download question never appears, because the run stops before any
                    // download.
                    Assert.False(dialogs.Saw("请确认是否下载设备"));
                }
                // After the refused run, the project at ProjectFile holds no device.
                Assert.Empty(OpenSaved().Devices);

                // An SSI encoder typed into the sheet has no coding or resolutions there.
                Ui.Restore(Sheet);
                Ui.SetCells(Sheet, 0, (1, 5, "DriveCliQ"), (2, 5, "SSI+HTL"));
                using (var dialogs = new Dialogs())
                {
                    Ui.Commission("G120");
                    // A refused SSI encoder produces two messages: the coding error first, then
                    // the general encoder configuration error.
                    Assert.True(dialogs.Saw("绝对值编码方式参数错误！"));
                    Assert.True(dialogs.Saw("编码器配置错误，请修改配置参数并重新开始一键调试。"));
                    Assert.False(dialogs.Saw("请确认是否下载设备"));
                }
                Assert.Empty(OpenSaved().Devices);
            }
            finally
            {
                Ui.Restore(Sheet);
            }
        }
    }
}
