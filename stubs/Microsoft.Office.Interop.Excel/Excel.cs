// Stand-in for the Excel COM interop (Microsoft.Office.Interop.Excel): only the members InverterEdge
// calls, doing the work on the workbook file through NPOI instead of a running Excel.
// Sheets, rows and columns are 1-based as in Excel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; }
        public bool Visible { get; set; }
        public bool UserControl { get; set; }
        public bool DisplayAlerts { get; set; }

        /// <summary>Closes every workbook still open, without saving.</summary>
        public void Quit()
        {
            Workbooks.CloseAll();
        }
    }

    public class Workbooks
    {
        readonly List<Workbook> open = new List<Workbook>();

        /// <summary>A new workbook that is a copy of the template file; it has no file name until SaveAs.</summary>
        public Workbook Add(object Template = null)
        {
            var book = new Workbook(this, Load((string)Template), null);
            open.Add(book);
            return book;
        }

        /// <summary>Opens the file; Save writes back to it. The other arguments are not used.</summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            var book = new Workbook(this, Load(Filename), Filename);
            open.Add(book);
            return book;
        }

        internal void Remove(Workbook book)
        {
            open.Remove(book);
        }

        internal void CloseAll()
        {
            foreach (var book in open.ToArray())
                book.Close();
        }

        static IWorkbook Load(string path)
        {
            // Read the whole file first so the file itself is not held open and can be overwritten.
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                return WorkbookFactory.Create(stream);
        }
    }

    public class Workbook
    {
        readonly Workbooks owner;
        IWorkbook book;
        string path;

        internal Workbook(Workbooks owner, IWorkbook book, string path)
        {
            this.owner = owner;
            this.book = book;
            this.path = path;
            Sheets = new Sheets(book);
        }

        public Sheets Sheets { get; }

        public void Save()
        {
            if (path == null)
                throw new InvalidOperationException("The workbook has no file name yet; use SaveAs.");
            Write(path);
        }

        /// <summary>Writes the workbook to Filename, which becomes its file name. The other arguments are not used.</summary>
        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null,
            object Local = null)
        {
            path = (string)Filename;
            Write(path);
        }

        /// <summary>Closes the workbook without saving.</summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            if (book == null)
                return;
            book.Close();
            book = null;
            owner.Remove(this);
        }

        void Write(string file)
        {
            using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write))
                book.Write(stream, false);
        }
    }

    public class Sheets
    {
        readonly IWorkbook book;

        internal Sheets(IWorkbook book)
        {
            this.book = book;
        }

        /// <summary>The sheet at a 1-based index, or null when there is no such sheet.</summary>
        public Worksheet this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index);
                return i >= 1 && i <= book.NumberOfSheets ? new Worksheet(book.GetSheetAt(i - 1)) : null;
            }
        }
    }

    public class Worksheet
    {
        internal Worksheet(ISheet sheet)
        {
            Cells = new Range(sheet);
        }

        public Range Cells { get; }
    }

    public class Range
    {
        readonly ISheet sheet;

        internal Range(ISheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>
        /// Sets the cell at a 1-based row and column. As when typed into Excel, a string that reads as a
        /// number is stored as a number; null empties the cell.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            set
            {
                int r = Convert.ToInt32(RowIndex) - 1, c = Convert.ToInt32(ColumnIndex) - 1;
                IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                ICell cell = row.GetCell(c) ?? row.CreateCell(c);
                double number;
                if (value == null)
                    cell.SetBlank();
                else if (value is bool)
                    cell.SetCellValue((bool)value);
                else if (value is string s)
                {
                    if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && !double.IsNaN(number) && !double.IsInfinity(number))
                        cell.SetCellValue(number);
                    else
                        cell.SetCellValue(s);
                }
                else if (value is IConvertible && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture),
                             NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    cell.SetCellValue(number);
                else
                    cell.SetCellValue(value.ToString());
            }
        }
    }
}
