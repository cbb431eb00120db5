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
                Assert.Contains("127.0.0.21 write DB304 start 4096 bytes 43 C8 00 00", drives.Writes);
                Assert.Contains("127.0.0.21 write DB311 start 4096 bytes 44 B4 00 00", drives.Writes);
                Assert.Contains("127.0.0.21 write DB2104 start 3072 bytes 00 01 00 00", drives.Writes);
            }
            var devices = OpenSaved().Devices;
            var items = devices[0].Items;
            Assert.Equal(new[] { "CU_01", "LM_01", "Axis_01", "Axis_02", "Axis_03", "TM31_01" }, items.Select(i => i.Name));
            Assert.Equal(new object[] { 10, 11, 12, 11, 200 }, items.Skip(1).Select(i => Offline(i, "r107")));
            Assert.IsType<DriveParameter>(Offline(items[3], "p864"));
            Assert.Equal("127.0.0.22", Ui.Main.GetDriveDeviceIPAddress(devices[1]));
            Assert.True(File.Exists(Ui.Data + "DeviceFile_S120_01.aml"));
        }

        [Fact]
        public void WithoutALineModuleTheAxesStartAtTheFirstDriveObject()
        {
            Ui.Restore(Sheet);
            Ui.SetCells(Sheet, 0, (1, 3, ""));
            try
            {
                using (var dialogs = new Dialogs(Dialogs.ConfigureOnly))
                {
                    Ui.Commission("S120");
                    Assert.True(dialogs.Saw("SINAMICS S120 自动组态与调试结束"), string.Join(" | ", dialogs.Texts));
                }
                var items = OpenSaved().Devices[0].Items;
                Assert.Equal(new[] { "CU_01", "Axis_01", "Axis_02", "Axis_03", "TM31_01" }, items.Select(i => i.Name));
                Assert.Equal(3000, Offline(items[1], "p1082[0]"));
                Assert.Equal(0, Offline(items[4], "p4076[0]"));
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
            using (new Dialogs(Dialogs.ConfigureOnly))
                Ui.Commission("S120");
            File.Delete(Ui.Data + "DeviceFile_S120_01.aml");
            using (var dialogs = new Dialogs(text => text.StartsWith("如创建一个新项目") ? DialogResult.Cancel : Dialogs.ConfigureOnly(text)))
            {
                FileDialogs.Answer(ProjectFile);
                Ui.Commission("S120");
                Assert.True(dialogs.Saw("请确认是否下载设备S120_01"), string.Join(" | ", dialogs.Texts));
                Assert.True(dialogs.Saw("SINAMICS S120 自动组态与调试结束"));
            }
            Assert.True(File.Exists(Ui.Data + "DeviceFile_S120_01.aml"));
        }

        [Fact]
        public void AnEmptyFirstSheetEndsTheRun()
        {
            var book = new XSSFWorkbook();
            book.CreateSheet("sheet1").CreateRow(0).CreateCell(0).SetCellValue("项目");
            using (var stream = File.Create(Ui.Data + Sheet)) book.Write(stream);
            try
            {
                using (var dialogs = new Dialogs())
                {
                    Ui.Commission("S120");
                    Assert.True(dialogs.Saw("配置表为空"));
                    Assert.False(dialogs.Saw("SINAMICS S120 自动组态与调试结束"));
                }
            }
            finally
            {
                Ui.Restore(Sheet);
            }
        }
    }
}
