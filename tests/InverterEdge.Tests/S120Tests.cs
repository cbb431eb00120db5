using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using Siemens.Engineering;
using Siemens.Engineering.HW;
using Siemens.Engineering.MC.Drives;
using Xunit;

namespace InverterEdge.Tests
{
    public class S120Tests
    {
        private const string Sheet = "S120_Device_List.xlsx";
        private static readonly string ProjectFile = Ui.Data + "01_S120_OneButton_Config_Commissioning/01_S120_OneButton_Config_Commissioning.ap17";

        private static Project OpenSaved() => Ui.OpenProject(ProjectFile);

        /// <summary>
        /// Takes a DeviceItem rather than a Project, because here the parameters are read per item
        /// of one device: CU_01, LM_01, the axes and TM31_01.
        /// </summary>
        private static object Offline(DeviceItem item, string parameter) =>
            item.GetService<DriveObjectContainer>().DriveObjects[0].Parameters.Find(parameter).Value;

        [Fact]
        public void NewProjectIsConfiguredIdentifiedCopiedExportedAndSaved()
        {
            Ui.Restore(Sheet);
            using (var drives = new S7Drives("127.0.0.21", "127.0.0.22"))
            using (var dialogs = new Dialogs())
            {
                Ui.Commission("S120", 300);
                Assert.True(dialogs.Saw("SINAMICS S120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                // Axis_02 (Items[3], S7 drive object 4) has the user-defined motor of the sheet.
                Assert.Contains("127.0.0.21 write DB864 start 4096 bytes 00 01 00 00", drives.Writes);
                // DB304 and DB311 are written at the same start, 4096, as DB864, so all three go
                // to the same drive object.
                Assert.Contains("127.0.0.21 write DB304 start 4096 bytes 43 C8 00 00", drives.Writes);
                Assert.Contains("127.0.0.21 write DB311 start 4096 bytes 44 B4 00 00", drives.Writes);
                // DB2104 is written at start 3072, which is a different drive object from the
                // three writes above.
                Assert.Contains("127.0.0.21 write DB2104 start 3072 bytes 00 01 00 00", drives.Writes);
            }
            var devices = OpenSaved().Devices;
            var items = devices[0].Items;
            Assert.Equal(new[] { "CU_01", "LM_01", "Axis_01", "Axis_02", "Axis_03", "TM31_01" }, items.Select(i => i.Name));
            // There is one r107 value for each item after CU_01, compared as boxed ints in item
            // order.
            Assert.Equal(new object[] { 10, 11, 12, 11, 200 }, items.Skip(1).Select(i => Offline(i, "r107")));
            // p864 of Axis_02 is interconnected, so its value is a DriveParameter rather than a
            // number.
            Assert.IsType<DriveParameter>(Offline(items[3], "p864"));
            Assert.Equal("127.0.0.22", Ui.Main.GetDriveDeviceIPAddress(devices[1]));
            Assert.True(File.Exists(Ui.Data + "DeviceFile_S120_01.aml"));
        }

        [Fact]
        public void WithoutALineModuleTheAxesStartAtTheFirstDriveObject()
        {
            Ui.Restore(Sheet);
            // Blanking this cell leaves the sheet without a line module, so LM_01 is missing below
            // and Axis_01 becomes Items[1].
            Ui.SetCells(Sheet, 0, (1, 3, ""));
            try
            {
                using (var dialogs = new Dialogs(Dialogs.ConfigureOnly))
                {
                    Ui.Commission("S120");
                    Assert.True(dialogs.Saw("SINAMICS S120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                }
                var project = OpenSaved();
                var items = project.Devices[0].Items;
                Assert.Equal(new[] { "CU_01", "Axis_01", "Axis_02", "Axis_03", "TM31_01" }, items.Select(i => i.Name));
                // These values are compared as boxed ints, so a float 3000 would not match.
                Assert.Equal(3000, Offline(items[1], "p1082[0]"));
                Assert.Equal(0, Offline(items[4], "p4076[0]"));

                // Downloading that project sets p864 of every motor module to 0, the first one included.
                items[1].GetService<DriveObjectContainer>().DriveObjects[0].Parameters.Find("p864").Value = 1;
                project.Save();
                // Cancel answers both the new-project question and any question mentioning 辨识, so
                // the saved project is opened and identification is skipped; every other dialog
                // gets OK.
                using (new S7Drives("127.0.0.21"))
                using (var dialogs = new Dialogs(text => text.StartsWith("如创建一个新项目") || text.Contains("辨识") ? DialogResult.Cancel : DialogResult.OK))
                {
                    FileDialogs.Answer(ProjectFile);
                    Ui.Commission("S120");
                    Assert.True(dialogs.Saw("SINAMICS S120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                }
                Assert.Equal(0, Offline(OpenSaved().Devices[0].Items[1], "p864"));
            }
            finally
            {
                Ui.Restore(Sheet);
            }
        }

        [Fact]
        public void ExistingProjectOpensByCancelAndIsExportedAgain()
        {
            Ui.Restore(Sheet);
            // A configure-only run creates the project; its AML file is then deleted, so the
            // second run has to export it again.
            using (new Dialogs(Dialogs.ConfigureOnly))
                Ui.Commission("S120");
            File.Delete(Ui.Data + "DeviceFile_S120_01.aml");
            using (var dialogs = new Dialogs(text => text.StartsWith("如创建一个新项目") ? DialogResult.Cancel : Dialogs.ConfigureOnly(text)))
            {
                FileDialogs.Answer(ProjectFile);
                Ui.Commission("S120");
                // The download question names the device, S120_01, which comes from the existing
                // project.
                Assert.True(dialogs.Saw("请确认是否下载设备S120_01"), string.Join(" | ", dialogs.Texts));
                Assert.True(dialogs.Saw("SINAMICS S120 自动组态与调试结束"));
            }
            Assert.True(File.Exists(Ui.Data + "DeviceFile_S120_01.aml"));
        }

        [Fact]
        public void ADriveLostDuringTheRotatingMeasurementEndsItsIdentification()
        {
            Ui.Restore(Sheet);
            // The drives are created outside a using so the dialog handler can dispose them; the
            // finally disposes them a second time, so Dispose must tolerate being called twice.
            var drives = new S7Drives("127.0.0.21", "127.0.0.22");
            try
            {
                using (var dialogs = new Dialogs(text =>
                {
                    // Disposing when the rotation warning appears cuts the drives off during the
                    // measurement. Axis_02 then reports that it cannot read p1960, but the run
                    // still reaches its finish message.
                    if (text.StartsWith("危险！电机即将开始转动")) drives.Dispose();
                    return DialogResult.OK;
                }))
                {
                    Ui.Commission("S120");
                    Assert.True(dialogs.Saw("无法完成Axis_02动态辨识的原因：无法读取p1960"), string.Join(" | ", dialogs.Texts));
                    Assert.True(dialogs.Saw("SINAMICS S120 自动组态与调试结束"));
                }
            }
            finally
            {
                drives.Dispose();
            }
        }

        [Fact]
        public void AnEmptyFirstSheetOrAControlUnitThatCannotBeCreatedEndsTheRun()
        {
            // A workbook with one sheet, holding only A1, replaces the device list, so the flow
            // finds an empty configuration table.
            var book = new XSSFWorkbook();
            book.CreateSheet("sheet1").CreateRow(0).CreateCell(0).SetCellValue("项目");
            using (var stream = File.Create(Ui.Data + Sheet)) book.Write(stream);
            try
            {
                using (var dialogs = new Dialogs())
                {
                    Ui.Commission("S120");
                    Assert.True(dialogs.Saw("配置表为空"));
                    // An empty table stops the run before the finish message.
                    Assert.False(dialogs.Saw("SINAMICS S120 自动组态与调试结束"));
                }

                // A blank firmware version: the message says why, and the run ends there.
                Ui.Restore(Sheet);
                Ui.SetCells(Sheet, 0, (7, 1, ""));
                using (var dialogs = new Dialogs())
                {
                    Ui.Commission("S120");
                    // The reason for the failure is the last dialog, so nothing else is shown
                    // after it.
                    Assert.StartsWith("无法创建设备控制单元的原因", dialogs.Texts.Last());
                }
            }
            finally
            {
                Ui.Restore(Sheet);
            }
        }
    }
}
