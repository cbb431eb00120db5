/*
 * Loads the parameter list from the backup workbook into a grid when the form is first shown, then
 * tracks which value cells the user changes. A read opens the port, fills each value cell from the
 * drive and then rewrites the workbook's value column from the grid. A write opens the port and
 * sends only the tracked rows, top to bottom. The `filling` flag and the `edited` set tie these
 * together: cells set by the code are not tracked, and a row leaves the set once it has been read
 * or written. Each grid row's Tag holds its sheet row, which `SaveBackup` needs to find the cell
 * to update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using UssSerial;

namespace parameter_modify
{
    /// <summary>
    /// 在线修改参数 panel shared by G120X/G120XA and V20. Lists the parameters of the series' backup
    /// workbook in C:\Siemens Drive (sheet 0, first row headings; columns 参数号, 下标 (blank for a
    /// parameter without index), 数值, 说明). 读取并备份 reads every listed parameter from the drive,
    /// shows it and writes it into the workbook's 数值 column; 写入修改的参数 writes the values edited
    /// since to the drive (RAM). The port is opened only for a read or a write, so the constructor
    /// opens nothing. Failures show a message and leave the panel usable.
    /// </summary>
    public class UssParameterPanel : Form
    {
        private readonly string comPort;
        private readonly string backupPath;
        private readonly DataGridView grid = new DataGridView();
        /// <summary>
        /// Rows whose value cell was changed by hand since the list was loaded, or since that row
        /// was last read or written; a set, so editing one row twice still sends it once.
        /// </summary>
        private readonly HashSet<DataGridViewRow> edited = new HashSet<DataGridViewRow>();
        /// <summary>
        /// True while the code itself sets value cells, so `Grid_CellValueChanged` does not count
        /// those changes as edits.
        /// </summary>
        private bool filling;

        public UssParameterPanel(string comPort, string backupFile, string title)
        {
            this.comPort = comPort;
            backupPath = Path.Combine("C:\\Siemens Drive", backupFile);
            Text = title + " 在线修改参数（串口 " + comPort + "）";
            ClientSize = new Size(560, 420);

            grid.Name = "grid";
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add("number", "参数号");
            grid.Columns.Add("index", "下标");
            grid.Columns.Add("value", "数值");
            grid.Columns.Add("name", "说明");
            // Only column 2 (数值) stays editable, which is the one column `Grid_CellValueChanged`
            // tracks.
            grid.Columns[0].ReadOnly = true;
            grid.Columns[1].ReadOnly = true;
            grid.Columns[3].ReadOnly = true;
            grid.CellValueChanged += Grid_CellValueChanged;

            Button readButton = new Button { Name = "readButton", Text = "读取并备份", AutoSize = true };
            readButton.Click += (s, e) => ReadFromDrive();
            Button writeButton = new Button { Name = "writeButton", Text = "写入修改的参数", AutoSize = true };
            writeButton.Click += (s, e) => WriteToDrive();
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, Padding = new Padding(6) };
            buttons.Controls.Add(readButton);
            buttons.Controls.Add(writeButton);

            Controls.Add(grid);
            Controls.Add(buttons);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // If the workbook is missing, the message appears when the form opens and the grid
            // stays empty; a read then fails in `SaveBackup` and lists that failure, and a write
            // reports that nothing was changed.
            LoadList();
        }

        // 从备份表读取参数列表，每行的 Tag 是它在表中的行号
        private void LoadList()
        {
            DataTable dt = OneButtonCommissioning.InverterEdge.ReadAnySheetofExcelFile(backupPath, 0);
            // A sheet with fewer than three columns has no value column; the fourth (description)
            // column is optional and shows as empty when absent.
            if (dt == null || dt.Columns.Count < 3)
            {
                MessageBox.Show("参数备份表 " + backupPath + " 不存在或无法读取", "提示");
                return;
            }
            filling = true;
            grid.Rows.Clear();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string number = dt.Rows[i][0].ToString().Trim();
                // Blank rows are skipped, but i still advances, so the Tag of later rows still
                // matches their sheet row.
                if (number == "")
                    continue;
                int n = grid.Rows.Add(number, dt.Rows[i][1].ToString().Trim(), dt.Rows[i][2].ToString().Trim(),
                                      dt.Columns.Count > 3 ? dt.Rows[i][3].ToString() : "");
                // The first sheet row holds the headings, so DataTable row i is sheet row i + 1;
                // for example, the first data row gets Tag 1, which `SaveBackup` writes back to.
                grid.Rows[n].Tag = i + 1;
            }
            filling = false;
            edited.Clear();
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative RowIndex is a header cell; changes to any column other than the value
            // column are ignored.
            if (filling || e.RowIndex < 0 || e.ColumnIndex != 2)
                return;
            edited.Add(grid.Rows[e.RowIndex]);
            grid.Rows[e.RowIndex].Cells[2].Style.BackColor = Color.LightYellow;
        }

        /// <summary>
        /// Builds "number" or "number[index]" from the first two cells, for example "1082" and "1"
        /// give "1082[1]". Parsing is left to `UssDrive.ParseName`, and the result is false when
        /// that name is not accepted.
        /// </summary>
        private static bool RowParameter(DataGridViewRow row, out int pnu, out int index)
        {
            string idx = Convert.ToString(row.Cells[1].Value).Trim();
            string name = Convert.ToString(row.Cells[0].Value).Trim() + (idx == "" ? "" : "[" + idx + "]");
            return UssDrive.ParseName(name, out pnu, out index);
        }

        /// <summary>
        /// Text of the same name with a "p" prefix, used in messages even when parsing failed.
        /// </summary>
        private static string RowName(DataGridViewRow row)
        {
            string idx = Convert.ToString(row.Cells[1].Value).Trim();
            return "p" + Convert.ToString(row.Cells[0].Value).Trim() + (idx == "" ? "" : "[" + idx + "]");
        }

        /// <summary>读取参数并备份到备份表</summary>
        public void ReadFromDrive()
        {
            List<string> failed = new List<string>();
            Cursor = Cursors.WaitCursor;
            using (UssDrive drive = new UssDrive(comPort))
            {
                try
                {
                    drive.Open();
                }
                catch (UssException ex)
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show(ex.Message, "提示");
                    return;
                }
                // A read overwrites any unsent edit in a row; on success, the row's highlight and
                // its place in `edited` are dropped.
                filling = true;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    int pnu, index;
                    try
                    {
                        if (!RowParameter(row, out pnu, out index))
                            throw new UssException("参数号 " + RowName(row) + " 无效", 0);
                        row.Cells[2].Value = drive.ReadText(pnu, index);
                        row.Cells[2].Style.BackColor = Color.Empty;
                        edited.Remove(row);
                    }
                    catch (UssException ex)
                    {
                        failed.Add(ex.Message);
                        // 无应答时不再逐个等待
                        if (ex.ErrorNumber < 0)
                            break;
                    }
                }
                filling = false;
            }

            // Saving runs even after failed reads or an early break, and it writes every row's
            // shown value, including edits that were never sent. Only a failed `Open` returns
            // before saving.
            try
            {
                SaveBackup();
            }
            catch (Exception ex)
            {
                failed.Add("无法保存参数备份的原因：" + ex.Message);
            }
            Cursor = Cursors.Default;
            if (failed.Count == 0)
                MessageBox.Show("参数读取完成，已备份至 " + backupPath, "提示");
            else
                MessageBox.Show("以下参数读取失败：\r\n" + string.Join("\r\n", failed), "提示");
        }

        private void SaveBackup()
        {
            IWorkbook workbook;
            // The read stream is closed before `File.Create` truncates the same file further down.
            using (FileStream fileStream = File.OpenRead(backupPath))
                workbook = new XSSFWorkbook(fileStream);
            ISheet sheet = workbook.GetSheetAt(0);
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Tag is the sheet row set in `LoadList`; a missing row or cell is created.
                IRow sheetRow = sheet.GetRow((int)row.Tag) ?? sheet.CreateRow((int)row.Tag);
                ICell cell = sheetRow.GetCell(2) ?? sheetRow.CreateCell(2);
                string text = Convert.ToString(row.Cells[2].Value);
                double number;
                // Text that parses as a number in the invariant culture, such as "50" or "1.5", is
                // stored as a numeric cell; anything else, including an empty cell, is stored as
                // text.
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    cell.SetCellValue(number);
                else
                    cell.SetCellValue(text);
            }
            using (FileStream fileStream = File.Create(backupPath))
                workbook.Write(fileStream);
        }

        /// <summary>把修改过的数值写入变频器</summary>
        public void WriteToDrive()
        {
            // Commits a cell still being edited, so its change event fires and the row is in
            // `edited` before the count is checked.
            grid.EndEdit();
            if (edited.Count == 0)
            {
                MessageBox.Show("没有修改过的参数", "提示");
                return;
            }
            Cursor = Cursors.WaitCursor;
            string message = "参数写入完成";
            using (UssDrive drive = new UssDrive(comPort))
            {
                try
                {
                    drive.Open();
                    // `ToList` takes a copy because the loop removes rows from `edited`. After the
                    // first failure, the rows already written stay cleared, and the remaining rows
                    // stay highlighted and tracked for the next write.
                    foreach (DataGridViewRow row in edited.OrderBy(r => r.Index).ToList())
                    {
                        int pnu, index;
                        if (!RowParameter(row, out pnu, out index))
                            throw new UssException("参数号 " + RowName(row) + " 无效", 0);
                        // The cell text goes to the drive as it stands; `WriteText` does the
                        // conversion.
                        drive.WriteText(pnu, index, Convert.ToString(row.Cells[2].Value));
                        row.Cells[2].Style.BackColor = Color.Empty;
                        edited.Remove(row);
                    }
                }
                catch (UssException ex)
                {
                    message = "无法写入参数的原因：" + ex.Message;
                }
            }
            Cursor = Cursors.Default;
            MessageBox.Show(message, "提示");
        }
    }
}
