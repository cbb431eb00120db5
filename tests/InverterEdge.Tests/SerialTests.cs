/*
 * These tests cover the USS serial code and the G120XA and V20 flows that use it, against a drive
 * served by stubs/SerialDrive/start.sh on its own pty pair. SerialDrive starts that script and
 * takes the port, the log path and the process ids from the export lines it prints. A test can
 * then read a parameter back through a fresh UssDrive or look for a line in the log, and Dispose
 * kills the processes. The pure tests check frame building and parameter numbering. The rest go
 * through the one-button flows and the online panels, restoring edited sheets, comPort and the
 * backup file afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using UssSerial;
using Xunit;
using MainWindow = OneButtonCommissioning.InverterEdge;

namespace InverterEdge.Tests
{
    /// <summary>The serial drive stand-in (stubs/SerialDrive/start.sh) on a pty pair of its own.</summary>
    public sealed class SerialDrive : IDisposable
    {
        /// <summary>
        /// Port is the pty that Read and the flows open, and Log is the file that Wrote searches;
        /// both come from the script's output.
        /// </summary>
        public readonly string Port, Log;
        private readonly string[] pids;

        public SerialDrive(string series, string link = "/dev/ttyUSB7")
        {
            string script = Path.Combine(Path.GetDirectoryName(typeof(SerialDrive).Assembly.Location), "../../../../../stubs/SerialDrive/start.sh");
            // The script path is quoted because the assembly folder may contain spaces; series and
            // link are passed as the script's two arguments.
            var start = Process.Start(new ProcessStartInfo("bash", "\"" + script + "\" " + series + " " + link)
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Only lines starting with "export " count. Each is split at its first '=' and
            // surrounding quotes are trimmed, so export SERIAL_PORT="/dev/pts/3" gives SERIAL_PORT
            // → /dev/pts/3. A repeated name makes ToDictionary throw.
            var vars = start.StandardOutput.ReadToEnd().Split('\n').Where(l => l.StartsWith("export "))
                .Select(l => l.Substring(7).Split(new[] { '=' }, 2)).ToDictionary(a => a[0], a => a[1].Trim('"'));
            // Output is read to the end before waiting, so a full output pipe cannot stall the
            // script.
            start.WaitForExit();
            Port = vars["SERIAL_PORT"];
            Log = vars["SERIAL_DRIVE_LOG"];
            // The ids are separated by spaces; Dispose passes them to kill in reverse order.
            pids = vars["SERIAL_DRIVE_PIDS"].Split(' ');
        }

        public string Read(int pnu, int index)
        {
            // Each read opens and closes its own UssDrive, so the port is not held between calls.
            using (var drive = new UssDrive(Port)) { drive.Open(); return drive.ReadText(pnu, index); }
        }

        /// <summary>
        /// Only whole, exactly equal log lines match, such as "p971[0] = 1".
        /// </summary>
        public bool Wrote(string line) => File.ReadAllLines(Log).Contains(line);

        public void Dispose()
        {
            Process.Start("kill", string.Join(" ", Enumerable.Reverse(pids))).WaitForExit();  // socat removes its link
        }
    }

    public class SerialTests
    {
        [Fact]
        public void UssFrameIsStxLengthAddressWordsAndXorChecksum()
        {
            // With address 3 and a request for parameter 1082, index 2 and value 0, the expected
            // first word 0x643A equals 6 in the top four bits (0x6000) OR 1082 (0x43A).
            byte[] frame = UssDrive.BuildFrame(3, UssDrive.RequestWords(6, 1082, 2, 0));
            // Take(15) leaves out the last byte, the checksum, which the next line checks instead.
            Assert.Equal(new byte[] { 0x02, 14, 3, 0x64, 0x3A, 0x00, 0x02, 0, 0, 0, 0, 0, 0, 0, 0 }, frame.Take(15));
            // XOR over every byte, the checksum included, comes to 0, so the checksum is the XOR
            // of all bytes before it.
            Assert.Equal(0, frame.Aggregate(0, (bcc, b) => bcc ^ b));
        }

        [Fact]
        public void UssParameterNumberAboveTwoThousandGoesToTheIndexPage()
        {
            ushort[] words = UssDrive.RequestWords(8, 3900, 5, 0x12345678);
            // 3900 − 2000 = 1900 goes into the first word with bit 0x8000 set, the index word
            // carries 0x8000 together with index 5, and 0x12345678 is split into its high and low
            // words.
            Assert.Equal(new ushort[] { 0x8000 | 1900, 0x8005, 0x1234, 0x5678 }, words.Take(4));
            // ParameterNumber reverses the split, turning the two words back into 3900.
            Assert.Equal(3900, UssDrive.ParameterNumber(words[0], words[1]));
            Assert.Equal(20000, UssDrive.ParameterNumber(0, 0x5000));
            // Both letter cases and leading zeros parse; without brackets the index is −1.
            Assert.True(UssDrive.ParseName("P0304", out int pnu, out int index) && pnu == 304 && index == -1);
            Assert.True(UssDrive.ParseName("p1300[2]", out pnu, out index) && pnu == 1300 && index == 2);
            Assert.False(UssDrive.ParseName("x12", out pnu, out index));
        }

        [Fact]
        public void DriveErrorAnswerAndNoAnswerAndAClosedPortAreFailures()
        {
            using (var stand = new SerialDrive("G120XA"))
            {
                using (var drive = new UssDrive(stand.Port))
                {
                    drive.Open();
                    // Failures carry the drive's error number: 0 for reading parameter 9999 and 17
                    // for writing p304.
                    Assert.Equal(0, Assert.Throws<UssException>(() => drive.ReadText(9999, -1)).ErrorNumber);
                    Assert.Equal(17, Assert.Throws<UssException>(() => drive.WriteText(304, -1, "380")).ErrorNumber);
                }
                // A UssDrive built with 5 gets no answer from this drive, so the read fails with
                // the 无应答 message once the Timeout of 300 runs out.
                using (var other = new UssDrive(stand.Port, 5) { Timeout = 300 })
                {
                    other.Open();
                    var silent = Assert.Throws<UssException>(() => other.ReadRaw(10, -1));
                    Assert.Contains("无应答", silent.Message);
                }
            }
            // A port that cannot be opened throws with error number −1.
            Assert.Equal(-1, Assert.Throws<UssException>(() => new UssDrive("/dev/ttyNONE").Open()).ErrorNumber);
        }

        [Theory]
        [InlineData("G120XA", "G120XA_Device_List.xlsm", "p", "p971[0] = 1")]
        [InlineData("V20", "V20_Device_List.xlsm", "P", "P0971[0] = 1")]
        public void OneButtonCommissioningWritesTheSheetThenFinishesAndSaves(string series, string sheet, string p, string romWrite)
        {
            var main = Ui.Main;
            using (var stand = new SerialDrive(series))
            using (var dialogs = new Dialogs())
            {
                try
                {
                    // nameplate voltage and speed, a list row, a blank name, a row past it
                    Ui.SetCells(sheet, 0, (0, 2, "380"), (5, 2, "1450"), (11, 1, p + "1082[0]"), (11, 2, "45"),
                        (12, 1, ""), (13, 1, p + "1121[0]"), (13, 2, "99"));
                    // G120XA and V20 each have their own flow class, and both take the port from
                    // the running drive.
                    if (series == "G120XA")
                        Ui.RunFlow(() => new G120XA_Onebuttontuning.Onebuttontuing().OneButtonTuning(stand.Port));
                    else
                        Ui.RunFlow(() => new V20_Commission.V20_Onebuttontuning().Onebuttontuning(stand.Port));
                    Assert.True(dialogs.Saw("一键调试结束"), string.Join(" | ", dialogs.Texts));
                }
                finally
                {
                    Ui.Restore(sheet);
                }
                // 380 and 1450 come straight from the sheet edits and 45 from the p1082[0] row.
                // p1121[0] reads 10, not 99, because the blank name row ends the list before the
                // row after it.
                Assert.Equal("380", stand.Read(304, -1));
                Assert.Equal("1450", stand.Read(311, -1));
                Assert.Equal("0.82", stand.Read(308, -1));
                Assert.Equal("45", stand.Read(1082, 0));
                Assert.Equal("10", stand.Read(1121, 0));
                Assert.Equal("0", stand.Read(3900, -1));
                // The V20 writes P0971 with a capital letter and four digits, the G120XA writes
                // p971; the log line matches the prefix passed to the sheet.
                Assert.True(stand.Wrote(romWrite));
            }
        }

        [Fact]
        public void OneButtonCommissioningEndsWithAMessageWhenThePortDoesNotOpen()
        {
            var main = Ui.Main;
            using (var dialogs = new Dialogs())
            {
                Ui.RunFlow(() => new G120XA_Onebuttontuning.Onebuttontuing().OneButtonTuning("/dev/ttyNONE"));
                Ui.RunFlow(() => new V20_Commission.V20_Onebuttontuning().Onebuttontuning("/dev/ttyNONE"));
                // Each flow shows the open failure once, so the count is 2.
                Assert.Equal(2, dialogs.Texts.Count(t => t.Contains("无法打开串口 /dev/ttyNONE")));
            }
        }

        /// <summary>The menu entry with a panel rebuilt for the port, as after 串口设置.</summary>
        private static Form OpenPanel(MainWindow main, string port, string menuText)
        {
            Form panel = null;
            Ui.OnUi(() =>
            {
                main.comPort = port;
                // Both static panels are disposed, so the menu click below builds a new one for
                // the port just set.
                MainWindow.Form_WriteOnlineG120XA.Dispose();
                MainWindow.Form_WriteOnlineV20.Dispose();
                // Items[0] is the top menu that holds 在线修改参数.
                var online = (ToolStripMenuItem)((ToolStripMenuItem)main.MainMenuStrip.Items[0]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "在线修改参数");
                online.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == menuText).PerformClick();
                // The panel is taken from the static field after the click, because the click has
                // replaced the disposed form.
                panel = menuText == "V20" ? (Form)MainWindow.Form_WriteOnlineV20 : MainWindow.Form_WriteOnlineG120XA;
                Assert.True(panel.Visible);
            });
            return panel;
        }

        /// <summary>
        /// Searches the panel's whole control tree by name and clicks the first match.
        /// </summary>
        private static void Click(Form panel, string button) => Ui.OnUi(() => ((Button)panel.Controls.Find(button, true)[0]).PerformClick());

        [Theory]
        [InlineData("G120XA", "G120X/G120XA", "G120XA parameter backup.xlsx", "1500", "1750")]
        [InlineData("V20", "V20", "V20 parameter backup.xlsx", "50", "45.5")]
        public void OnlinePanelReadsBacksUpWritesAndOpensAgain(string series, string menuText, string backup, string before, string after)
        {
            var main = Ui.Main;
            using (var stand = new SerialDrive(series))
            using (var dialogs = new Dialogs())
            {
                try
                {
                    var panel = OpenPanel(main, stand.Port, menuText);
                    var grid = (DataGridView)panel.Controls.Find("grid", true)[0];
                    int row = 0;
                    // The row is located by the parameter number 1082 in column 0, so the test
                    // does not depend on the grid order.
                    Ui.OnUi(() => row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells[0].Value.ToString() == "1082").Index);
                    Click(panel, "readButton");
                    Assert.True(dialogs.Saw("参数读取完成"), string.Join(" | ", dialogs.Texts));
                    Ui.OnUi(() => Assert.Equal(before, (string)grid.Rows[row].Cells[2].Value));
                    // The read also fills the backup workbook, whose row at the same index holds
                    // the value in column 2.
                    Assert.Equal(before, (string)MainWindow.ReadAnySheetofExcelFile(Ui.Data + backup, 0).Rows[row][2]);

                    Ui.OnUi(() => grid.Rows[row].Cells[2].Value = after);
                    Click(panel, "writeButton");
                    Assert.True(dialogs.Saw("参数写入完成"));
                    // The grid edit reaches the drive only through the write button.
                    Assert.Equal(after, stand.Read(1082, 0));

                    Ui.OnUi(() => panel.Close());
                    // Reopening after Close gives a visible panel again.
                    Assert.True(OpenPanel(main, stand.Port, menuText).Visible);
                }
                finally
                {
                    // Whichever panel is current is closed if still open; comPort returns to "0"
                    // and the backup file to its template.
                    Ui.OnUi(() => { if (MainWindow.currentForm?.IsDisposed == false) MainWindow.currentForm.Close(); });
                    main.comPort = "0";
                    Ui.Restore(backup);
                }
            }
        }

        [Fact]
        public void OnlinePanelStaysUsableWhenThePortDoesNotOpen()
        {
            var main = Ui.Main;
            using (var dialogs = new Dialogs())
            {
                var panel = OpenPanel(main, "/dev/ttyNONE", "V20");
                Click(panel, "readButton");
                // A failed port open leaves the panel visible, and the failure appears as a
                // dialog.
                Ui.OnUi(() => Assert.True(panel.Visible));
                Ui.OnUi(() => panel.Close());
                main.comPort = "0";
                Assert.True(dialogs.Saw("无法打开串口 /dev/ttyNONE"));
            }
        }
    }
}
