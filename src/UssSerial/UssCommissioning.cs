using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace UssSerial
{
    /// <summary>
    /// One-button commissioning over USS, shared by G120X/G120XA and V20. It runs on the worker
    /// thread, so every box uses DefaultDesktopOnly.
    /// Device list (sheet 0 of an .xlsm, opened as XSSF): first row headings; columns 说明, 参数,
    /// 数值. Rows 2-7 are the motor nameplate in the order of Nameplate below (their 参数 column is
    /// only a label); from row 8 on, a parameter name ("p1082[0]", "P0700[0]") and its value per
    /// row, up to the first blank name.
    /// </summary>
    public static class UssCommissioning
    {
        public static readonly int[] Nameplate = { 304, 305, 307, 308, 310, 311 };

        /// <summary>True when the drive has finished and saved; false after any message that ends it.</summary>
        public static bool Run(string comPort, string deviceListFile, string seriesName)
        {
            string path = Path.Combine("C:\\Siemens Drive", deviceListFile);
            List<string[]> rows = ReadDeviceList(path);
            if (rows == null || rows.Count < Nameplate.Length)
            {
                Show("配置表为空，请将软件安装路径下的驱动配置表" + deviceListFile + "复制到C:\\Siemens Drive文件夹，按照实际设备填写配置表，并重新开始一键调试。");
                return false;
            }
            for (int i = 0; i < Nameplate.Length; i++)
            {
                if (rows[i][2] == "")
                {
                    Show("请在" + deviceListFile + "中正确填写电机铭牌数据（第" + (i + 2) + "行），并重新开始一键调试");
                    return false;
                }
            }
            DialogResult dialogResult = MessageBox.Show("请确认" + seriesName + "变频器已连接到串口 " + comPort + "，是否开始写入参数？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            if (dialogResult != DialogResult.OK)
                return false;

            using (UssDrive drive = new UssDrive(comPort))
            {
                try
                {
                    drive.Open();
                    // 快速调试开始，写入电机铭牌数据
                    drive.WriteText(10, -1, "1");
                    for (int i = 0; i < Nameplate.Length; i++)
                        drive.WriteText(Nameplate[i], -1, rows[i][2]);

                    // 配置表中的其它参数，直到第一个空的参数名
                    for (int i = Nameplate.Length; i < rows.Count && rows[i][1] != ""; i++)
                    {
                        int pnu, index;
                        if (!UssDrive.ParseName(rows[i][1], out pnu, out index))
                            throw new UssException("参数名 " + rows[i][1] + " 无效", -1);
                        drive.WriteText(pnu, index, rows[i][2]);
                    }

                    // 结束快速调试（只计算电机数据，不恢复其它参数的出厂设置），等待完成
                    drive.WriteText(3900, -1, "3");
                    if (!drive.WaitUntilZero(3900, 120000))
                    {
                        Show("快速调试没有在规定时间内结束，请检查变频器状态，并重新开始一键调试");
                        return false;
                    }

                    // RAM到ROM
                    drive.WriteText(971, -1, "1");
                    if (!drive.WaitUntilZero(971, 60000))
                    {
                        Show("参数没有能保存到ROM，请检查变频器状态");
                        return false;
                    }
                }
                catch (UssException ex)
                {
                    Show("一键调试中止的原因：" + ex.Message);
                    return false;
                }
            }
            Show("SINAMICS " + seriesName + " 一键调试结束");
            return true;
        }

        /// <summary>Cell texts of columns 0-2 of each row after the first; null when the file cannot be read.</summary>
        public static List<string[]> ReadDeviceList(string path)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                ISheet sheet;
                using (FileStream fileStream = File.OpenRead(path))
                    sheet = new XSSFWorkbook(fileStream).GetSheetAt(0);
                List<string[]> rows = new List<string[]>();
                for (int i = 1; i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    string[] cells = new string[3];
                    for (int j = 0; j < 3; j++)
                    {
                        ICell cell = row == null ? null : row.GetCell(j);
                        cells[j] = cell == null ? "" : cell.ToString().Trim();
                    }
                    rows.Add(cells);
                }
                return rows;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void Show(string message)
        {
            MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }
    }
}
