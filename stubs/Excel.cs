// Stand-in for Excel, a host program these machines lack, under the names of its interop assembly,
// which is not served: only the members that ExcelAgent calls. Workbooks are real .xls files kept
// through NPOI. Paths keep their Windows form; drive C: maps to the folder that the environment
// variable EXCEL_DRIVE_C names, or else to the folder drive_c beside the program. A printed sheet
// goes, as tab-separated cells, to C:\Printer\<sheet name>.txt under that mapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Imitates the Excel interop members that ExcelAgent calls, holding each workbook in memory
    /// through NPOI and writing saved workbooks and printed sheets under the folder that drive C
    /// maps to.
    /// </summary>
    public class Application
    {
        public bool Visible { get; set; }

        /// <summary>
        /// In this stub DisplayAlerts is only stored and nothing reads it, since nothing here ever
        /// prompts; in Excel it decides whether prompts appear.
        /// </summary>
        public bool DisplayAlerts { get; set; } = true;

        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            Workbooks.Close();
            Visible = false;
        }

        internal static string MapPath(string path)
        {
            if (!path.StartsWith(@"C:\", StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            string drive = Environment.GetEnvironmentVariable("EXCEL_DRIVE_C");
            if (string.IsNullOrEmpty(drive))
            {
                drive = Path.Combine(AppContext.BaseDirectory, "drive_c");
            }
            return Path.Combine(drive, path.Substring(3).Replace('\\', Path.DirectorySeparatorChar));
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> books = new List<Workbook>();

        public int Count => books.Count;

        public Workbook Open(string Filename)
        {
            using (FileStream stream = File.OpenRead(Application.MapPath(Filename)))
            {
                return Keep(new Workbook(new HSSFWorkbook(stream)));
            }
        }

        /// <summary>A new workbook that, as in Excel, holds one empty sheet.</summary>
        public Workbook Add()
        {
            HSSFWorkbook book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            return Keep(new Workbook(book));
        }

        public void Close()
        {
            books.Clear();
        }

        private Workbook Keep(Workbook book)
        {
            books.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        internal readonly HSSFWorkbook Book;

        internal Workbook(HSSFWorkbook book)
        {
            Book = book;
        }

        public Sheets Worksheets => new Sheets(this);

        public void SaveAs(object Filename)
        {
            string path = Application.MapPath(Filename.ToString());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                Book.Write(stream);
            }
        }
    }

    public class Sheets : IEnumerable<Worksheet>
    {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count => workbook.Book.NumberOfSheets;

        /// <summary>A sheet by its name, or by its position counted from 1.</summary>
        public object this[object Index] =>
            new Worksheet(workbook, Index is string name ? workbook.Book.GetSheet(name) : workbook.Book.GetSheetAt(Convert.ToInt32(Index) - 1));

        public IEnumerator<Worksheet> GetEnumerator() =>
            Enumerable.Range(1, Count).Select(i => (Worksheet)this[i]).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Worksheet
    {
        private readonly Workbook workbook;
        internal readonly ISheet Sheet;

        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            this.workbook = workbook;
            Sheet = sheet ?? throw new ArgumentException("No such sheet");
        }

        private int Index => workbook.Book.GetSheetIndex(Sheet);

        public string Name
        {
            get => Sheet.SheetName;
            set => workbook.Book.SetSheetName(Index, value);
        }

        public Range Cells => new Range(Sheet, 0, 0);

        /// <summary>Copies this sheet, with its styles, before or after a sheet of any workbook.</summary>
        public void Copy(object Before, object After)
        {
            Worksheet at = (After as Worksheet) ?? (Worksheet)Before;
            HSSFWorkbook target = at.workbook.Book;
            string name = Name;
            for (int n = 2; target.GetSheetIndex(name) >= 0; n++)
            {
                name = Name + " (" + n + ")";
            }
            ((HSSFSheet)Sheet).CopyTo(target, name, true, true);
            target.SetSheetOrder(name, at.Index + (After is Worksheet ? 1 : 0));
        }

        public void Delete()
        {
            workbook.Book.RemoveSheetAt(Index);
        }

        public void PrintOut()
        {
            string path = Application.MapPath(@"C:\Printer\" + Name + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, Enumerable.Range(0, Sheet.LastRowNum + 1).Select(r => Sheet.GetRow(r)).Select(row => row == null ? "" :
                string.Join("\t", Enumerable.Range(0, Math.Max(0, (int)row.LastCellNum)).Select(c => row.GetCell(c)?.ToString()))));
        }
    }

    public class Range
    {
        private readonly ISheet sheet;
        private readonly int row;
        private readonly int column;

        internal Range(ISheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        /// <summary>One cell, its row and column counted from 1 as in Excel.</summary>
        public Range this[object RowIndex, object ColumnIndex] =>
            new Range(sheet, Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex));

        public object Value2
        {
            get
            {
                // Only numeric and text cells give a value in this stub; a boolean, formula or
                // error cell gives null, where Excel gives its value.
                ICell cell = sheet.GetRow(row - 1)?.GetCell(column - 1);
                switch (cell?.CellType)
                {
                    case CellType.Numeric: return cell.NumericCellValue;
                    case CellType.String: return cell.StringCellValue;
                    default: return null;
                }
            }
            set
            {
                ICell cell = (sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1)).GetCell(column - 1, MissingCellPolicy.CREATE_NULL_AS_BLANK);
                if (value == null)
                {
                    cell.SetBlank();
                }
                else if (value is string text)
                {
                    // A leading apostrophe stays in the stored text in this stub, whereas Excel
                    // takes it as a text marker and leaves it out of the cell's value.
                    cell.SetCellValue(text);
                }
                else
                {
                    cell.SetCellValue(Convert.ToDouble(value));
                }
            }
        }
    }
}
