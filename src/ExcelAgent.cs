using System;

using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelX.ExcelLib
{
    /// <summary>
    /// Drives one Excel instance for a report: the template it copies from, and the workbook and
    /// sheet that the report writes.
    /// </summary>
    public class ExcelAgent
    {
        public Excel.Application _app;
        public string Company;
        public string strExcelFile;

        private Excel.Workbook template;
        private Excel.Workbook workbook;
        private Excel.Worksheet sheet;
        private string fileName;

        public ExcelAgent()
        {
            _app = new Excel.Application();
            // Replacing a sheet and saving over a workbook would otherwise wait on Excel's prompts.
            _app.DisplayAlerts = false;
        }

        /// <summary>
        /// Opens the template workbook.
        /// </summary>
        public void Open(string path)
        {
            template = _app.Workbooks.Open(path);
        }

        /// <summary>
        /// Opens C:\intex.w\Report\&lt;Company&gt;\&lt;shortFileName&gt;, or a new workbook where
        /// there is none, and copies the template's sheet into it under sheetName, in place of a
        /// sheet of that name left by an earlier run. The copy is the sheet that GetCellValue and
        /// SetCellValue work on.
        /// </summary>
        public void CreateNewSheet(string shortFileName, string standardSheet, string sheetName)
        {
            fileName = @"C:\intex.w\Report\" + Company + @"\" + shortFileName;
            try
            {
                workbook = _app.Workbooks.Open(fileName);
            }
            catch (Exception)
            {
                workbook = _app.Workbooks.Add();
            }

            Excel.Sheets sheets = workbook.Worksheets;
            ((Excel.Worksheet)template.Worksheets[standardSheet]).Copy(Type.Missing, sheets[sheets.Count]);
            sheet = (Excel.Worksheet)sheets[sheets.Count];
            foreach (Excel.Worksheet old in sheets)
            {
                if (old.Name == sheetName)
                {
                    old.Delete();
                    break;
                }
            }
            sheet.Name = sheetName;
        }

        /// <summary>
        /// The value of a cell of the sheet, its row and column counted from 1.
        /// </summary>
        public object GetCellValue(int row, int col)
        {
            return ((Excel.Range)sheet.Cells[row, col]).Value2;
        }

        /// <summary>
        /// Writes a value into a cell of the sheet; asText keeps it as text, so that Excel does not
        /// read "03" as the number 3.
        /// </summary>
        public void SetCellValue(int row, int col, object value, bool asText)
        {
            ((Excel.Range)sheet.Cells[row, col]).Value2 = asText ? "'" + value : value;
        }

        public void Save()
        {
            workbook.SaveAs(fileName);
        }

        public void PrintOut()
        {
            sheet.PrintOut();
        }

        /// <summary>
        /// Quits Excel, which closes the workbooks; the report's workbook is saved by then and the
        /// template unchanged.
        /// </summary>
        public void Quit()
        {
            _app.Quit();
        }
    }
}
