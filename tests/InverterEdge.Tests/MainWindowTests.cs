/*
 * These tests check the main window: the entries of its 功能 menu, the copying of sheet templates
 * into Ui.Data, the serial port dialog, and what a failed run or a run without a port reports. UI
 * work is marshalled through Ui.OnUi, and Dialogs collects the message texts. A test that changes
 * a sheet, a link or comPort puts it back in finally, because Ui.Main and the data folder are used
 * by every test class.
 */
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using MainWindow = OneButtonCommissioning.InverterEdge;

namespace InverterEdge.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Each template must be in Ui.Data with exactly the same bytes as the file of the same
        /// name one folder up.
        /// </summary>
        private static readonly string[] Templates = { "G120_Device_List.xlsx", "G120XA_Device_List.xlsm", "V20_Device_List.xlsm",
            "G120XA parameter backup.xlsx", "V20 parameter backup.xlsx", "S120_Device_List.xlsx", "S210_Device_List.xlsx" };

        [Fact]
        public void MainWindowOpensWithItsMenuAndLoadingCopiesOnlyMissingTemplates()
        {
            var main = Ui.Main;
            Ui.OnUi(() =>
            {
                Assert.Equal(new[] { "G120", "G120X/G120XA", "V20", "S120", "S210" },
                    Ui.Menu("功能", "一键调试").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(new[] { "G120X/G120XA", "V20" }, Ui.Menu("功能", "在线修改参数").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.NotNull(Ui.Menu("功能", "串口设置"));
            });
            foreach (var file in Templates)
                Assert.Equal(File.ReadAllBytes("../" + file), File.ReadAllBytes(Ui.Data + file));

            // An edited sheet stays; a missing one is copied again by the next load (its link under
            // the backslash name goes too, as Mono takes a dangling link for a file).
            File.WriteAllText(Ui.Data + "S210_Device_List.xlsx", "edited");
            File.Delete(Ui.Data + "V20_Device_List.xlsm");
            File.Delete("C:\\Siemens Drive\\V20_Device_List.xlsm");
            try
            {
                // A second window runs the load again; it is closed at once, and only its effect
                // on Ui.Data is checked.
                Ui.OnUi(() => { var second = new MainWindow(); second.Show(); second.Close(); });
                // The edited sheet keeps its text, so the load does not overwrite existing files.
                Assert.Equal("edited", File.ReadAllText(Ui.Data + "S210_Device_List.xlsx"));
                // The deleted sheet is back and equals its template byte for byte.
                Assert.Equal(File.ReadAllBytes("../V20_Device_List.xlsm"), File.ReadAllBytes(Ui.Data + "V20_Device_List.xlsm"));
            }
            finally
            {
                Ui.Restore("S210_Device_List.xlsx");
                Ui.Restore("V20_Device_List.xlsm");
                // Relink pairs with the deletion of the backslash-named link in the try.
                Ui.Relink();
            }
        }

        [Fact]
        public void PortSettingListsThePortsAndSetsThePickedOne()
        {
            var main = Ui.Main;
            // comPort is shared through Ui.Main, so the previous value is kept and written back in
            // finally.
            string before = main.comPort;
            try
            {
                Ui.OnUi(() => Ui.Menu("功能", "串口设置").PerformClick());
                Ui.OnUi(() =>
                {
                    var selection = Application.OpenForms.OfType<SPSelect.SPortSelection>().Single();
                    var ports = selection.Controls.OfType<ComboBox>().Single().Items.Cast<string>();
                    // The combo box lists exactly SerialPort.GetPortNames(), in the same order.
                    Assert.Equal(SerialPort.GetPortNames(), ports);
                    // The picked name is not in that list, so the comPort check below shows the
                    // value comes from Pick.
                    selection.Pick("/dev/ttyTEST");
                    // Picking a port disposes both online panels, so the next menu click builds
                    // them for the new port.
                    Assert.True(MainWindow.Form_WriteOnlineV20.IsDisposed && MainWindow.Form_WriteOnlineG120XA.IsDisposed);
                });
                Assert.Equal("/dev/ttyTEST", main.comPort);
            }
            finally
            {
                main.comPort = before;
            }
        }

        [Fact]
        public void ARunThatFailsSaysWhy()
        {
            Ui.Restore("G120_Device_List.xlsx");
            // Putting text where the sheet expects a number makes the run fail; the last dialog
            // must then start with the failure prefix.
            Ui.SetCells("G120_Device_List.xlsx", 0, (2, 2, "zwei"));
            try
            {
                using (var dialogs = new Dialogs())
                {
                    Ui.Commission("G120");
                    Assert.StartsWith("一键调试因错误结束：", dialogs.Texts.Last());
                }
            }
            finally
            {
                Ui.Restore("G120_Device_List.xlsx");
            }
        }

        [Fact]
        public void InverterSelectionStartsThePickedSeriesAndAsksForAPortFirst()
        {
            var main = Ui.Main;
            // A comPort of "0" counts as no port chosen: picking V20 then shows only the request
            // to choose a port, which Assert.Single checks.
            main.comPort = "0";
            // Cancel goes to the new-project question and OK to every other dialog.
            using (var dialogs = new Dialogs(text => text.StartsWith("如创建一个新项目") ? DialogResult.Cancel : DialogResult.OK))
            {
                Ui.OnUi(() => main.button1_Click(null, null));
                Ui.OnUi(() => Application.OpenForms.OfType<InverterSelections.InverterSelection>().Single().Pick(MainWindow.InverterSeries.V20));
                Assert.True(dialogs.Saw("请先选择连接变频器使用的串口号"));
                Assert.Equal(MainWindow.InverterSeries.V20, main.SeriesSelection);
                Assert.Single(dialogs.Texts);

                Ui.OnUi(() => main.button1_Click(null, null));
                // The file dialog gets no file, so after Cancel to the new-project question no
                // project is opened.
                FileDialogs.Answer(null);
                Ui.OnUi(() => Application.OpenForms.OfType<InverterSelections.InverterSelection>().Single().Pick(MainWindow.InverterSeries.G120));
                // The G120 run reports after Pick returns, so the test polls up to 200 × 100 ms =
                // 20 s for the closing message before it asserts.
                for (int i = 0; i < 200 && !dialogs.Saw("没有打开任何项目"); i++) Thread.Sleep(100);
                Assert.True(dialogs.Saw("如创建一个新项目"));
                Assert.True(dialogs.Saw("没有打开任何项目，调试结束。"));
            }
        }
    }
}
