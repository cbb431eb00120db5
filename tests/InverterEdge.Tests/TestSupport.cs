using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using Xunit;
using MainWindow = OneButtonCommissioning.InverterEdge;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InverterEdge.Tests
{
    /// <summary>
    /// The program's main window on a UI thread of its own, as Program.Main runs it, in the run
    /// folder test.sh lays out (the working folder is out/test/app).
    /// </summary>
    public static class Ui
    {
        /// <summary>The data folder, once the first load has copied the templates into it.</summary>
        public static string Data { get { _ = Main; return "C:/Siemens Drive/"; } }
        private static MainWindow main;

        /// <summary>The runner starts in the test assembly's folder; the program's is the one test.sh laid out.</summary>
        static Ui() { Environment.CurrentDirectory = Environment.GetEnvironmentVariable("INVERTEREDGE_APP"); }

        public static MainWindow Main
        {
            get
            {
                if (main != null) return main;
                // Mono's GDI+ now and then fails a paint while a worker thread shows a box; go on
                // as the error dialog's Continue would, instead of blocking the window on it.
                Application.ThreadException += (s, e) => Console.WriteLine("UI thread: " + e.Exception.Message);
                var ready = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    main = new MainWindow();
                    main.Load += (s, e) => ready.Set();
                    Application.Run(main);
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne(30000);
                Relink();
                return main;
            }
        }

        /// <summary>Links the sheets the first load copied under the code's backslash names (layout.sh).</summary>
        public static void Relink() => Process.Start("bash", "../../../layout.sh ..").WaitForExit();

        public static void OnUi(Action action) => Main.Invoke(action);

        public static ToolStripMenuItem Menu(params string[] path)
        {
            var item = (ToolStripMenuItem)Main.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == path[0]);
            foreach (var text in path.Skip(1))
                item = (ToolStripMenuItem)item.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text);
            return item;
        }

        /// <summary>
        /// Clicks a menu entry of 功能 > 一键调试 and waits until the run it starts has ended and the
        /// status is idle again (after the box of a run that failed, if any).
        /// </summary>
        public static void Commission(string series, int seconds = 180)
        {
            var worker = (System.ComponentModel.BackgroundWorker)Field("backgroundWorker_Openness");
            var status = (ToolStripStatusLabel)Field("toolStripStatusLabel1");
            Thread.Sleep(1000);   // the flows back up an older project folder under a name to the second
            OnUi(() => Menu("功能", "一键调试", series).PerformClick());
            for (int i = 0; i < seconds * 10 && worker.IsBusy; i++) Thread.Sleep(100);
            Assert.False(worker.IsBusy, "the run did not end");
            string text = null;
            for (int i = 0; i < 100 && text != "当前状态：空闲"; i++) { Thread.Sleep(100); OnUi(() => text = status.Text); }
        }

        private static object Field(string name) =>
            typeof(MainWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);

        /// <summary>Runs a flow on a worker thread, as the BackgroundWorker does, and waits for it.</summary>
        public static void RunFlow(Action flow, int seconds = 120)
        {
            Exception error = null;
            var worker = new Thread(() => { try { flow(); } catch (Exception e) { error = e; } }) { IsBackground = true };
            worker.Start();
            Assert.True(worker.Join(seconds * 1000), "the flow did not finish");
            if (error != null) throw new Exception("the flow threw", error);
        }

        /// <summary>Sets cells of a data-folder sheet; row r is the reader's row r (sheet row r + 1).</summary>
        public static void SetCells(string file, int sheet, params (int row, int col, string value)[] cells)
        {
            XSSFWorkbook book;
            using (var stream = File.OpenRead(Data + file)) book = new XSSFWorkbook(stream);
            foreach (var (row, col, value) in cells)
            {
                var r = book.GetSheetAt(sheet).GetRow(row + 1) ?? book.GetSheetAt(sheet).CreateRow(row + 1);
                (r.GetCell(col) ?? r.CreateCell(col)).SetCellValue(value);
            }
            using (var stream = File.Create(Data + file)) book.Write(stream);
        }

        /// <summary>Opens a project a run saved, with the TIA Portal stand-in.</summary>
        public static Siemens.Engineering.Project OpenProject(string file) =>
            new Siemens.Engineering.TiaPortal(Siemens.Engineering.TiaPortalMode.WithoutUserInterface).Projects.Open(new FileInfo(file));

        /// <summary>Puts a template back into the data folder.</summary>
        public static void Restore(string file) => File.Copy("../" + file, Data + file, true);
    }

    /// <summary>
    /// Answers the message boxes a flow shows: a watcher thread finds each new box, records its
    /// text and sets the answer the test chooses (OK unless told otherwise).
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        private static readonly FieldInfo TextField = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)
            .GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly Func<string, DialogResult> answer;
        private readonly HashSet<Form> seen = new HashSet<Form>();
        private readonly Thread watcher;
        private volatile bool stop;
        public readonly List<string> Texts = new List<string>();

        public Dialogs(Func<string, DialogResult> answer = null)
        {
            this.answer = answer ?? (text => DialogResult.OK);
            watcher = new Thread(Watch) { IsBackground = true };
            watcher.Start();
        }

        /// <summary>Declines download and copies, so only the configuration from the sheet runs.</summary>
        public static DialogResult ConfigureOnly(string text) =>
            text.StartsWith("请确认是否下载设备") || text.StartsWith("请确定是否需要拷贝设备") ? DialogResult.Cancel : DialogResult.OK;

        public bool Saw(string part) { lock (Texts) return Texts.Any(t => t.Contains(part)); }

        private void Watch()
        {
            while (!stop)
            {
                Form[] forms;
                try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }
                foreach (var form in forms.Where(f => f.GetType() == TextField.DeclaringType && f.Visible && !seen.Contains(f)))
                {
                    seen.Add(form);
                    string text = (string)TextField.GetValue(form);
                    lock (Texts) Texts.Add(text);
                    var result = answer(text);
                    form.BeginInvoke(new Action(() => form.DialogResult = result));
                }
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            stop = true;
            watcher.Join();
        }
    }

    /// <summary>The S7 drive stand-in (stubs/S7Drive) at the given loopback addresses, with the writes it printed.</summary>
    public sealed class S7Drives : IDisposable
    {
        private readonly Process process;
        public readonly List<string> Writes = new List<string>();

        public S7Drives(params string[] addresses)
        {
            Ui.Relink();
            process = Process.Start(new ProcessStartInfo("mono", "../../../stubs/S7Drive/bin/Debug/net48/S7Drive.exe " + string.Join(" ", addresses))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Writes) Writes.Add(e.Data); };
            process.BeginOutputReadLine();
            Assert.Contains("listening", process.StandardError.ReadLine());
            for (int i = 1; i < addresses.Length; i++) process.StandardError.ReadLine();
        }

        public bool Wrote(string line) { lock (Writes) return Writes.Contains(line); }

        public void Dispose()
        {
            if (process.HasExited) return;
            process.Kill();
            process.WaitForExit();
        }
    }
}

namespace InverterEdge.Tests
{
    /// <summary>Answers the next file dialog (Mono's own dialog form): opens the path given, or cancels on null.</summary>
    public static class FileDialogs
    {
        public static void Answer(string path)
        {
            new Thread(() =>
            {
                for (int i = 0; i < 600; i++)
                {
                    Form form;
                    try { form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible); }
                    catch (InvalidOperationException) { form = null; }
                    if (form != null)
                    {
                        form.BeginInvoke(new Action(() =>
                        {
                            if (path == null)
                            {
                                form.CancelButton.PerformClick();
                                return;
                            }
                            Descendants(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path.GetFullPath(path);
                            form.AcceptButton.PerformClick();
                        }));
                        return;
                    }
                    Thread.Sleep(100);
                }
            }) { IsBackground = true }.Start();
        }

        private static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
