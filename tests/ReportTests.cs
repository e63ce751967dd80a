/*
 * Runs AB45MSUMReport through ExcelAgent against a copy of the template under a temporary folder
 * that drive C maps to, then reads the saved year workbook with NPOI to check where each
 * supplier's batch count lands and what each print type leaves open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ExcelX.ExcelLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class ReportTests : IDisposable
    {
        private readonly string drive = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// The sheet and year-book names follow the clock when the test runs; a run in March looks
        /// for a sheet whose name starts with 03.
        /// </summary>
        private readonly string month = DateTime.Now.Month.ToString("00") + "月份";
        private string Template => Path.Combine(drive, "intex.w", "Report", "ZENVAREL", "ZENVARELProduction.xls");
        private string YearBook => Path.Combine(drive, "intex.w", "Report", "ZENVAREL", "Production", "浆纱", "浆纱月份统计" + DateTime.Now.Year + ".xls");
        private ExcelAgent agent;

        public ReportTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Template));
            // Copied so that a test can rewrite its template without touching the one beside the
            // program.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "drive_c", "intex.w", "Report", "ZENVAREL", "ZENVARELProduction.xls"), Template);
            // MapPath reads this variable at each call, so every C: path of the run lands under
            // the temporary folder.
            Environment.SetEnvironmentVariable("EXCEL_DRIVE_C", drive);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("EXCEL_DRIVE_C", null);
            Directory.Delete(drive, true);
        }

        /// <summary>Joined as AB45MSUM.GenerateReport joins it; agent is the Excel agent it writes through.</summary>
        private void Write(string printType, params object[] rows)
        {
            DataSet setUI = new DataSet();
            DataTable table = setUI.Tables.Add("AB45ABPOS");
            foreach (string column in new[] { "SUMYEAR", "SUMMONTH", "LSLIEFNR", "FACTORY", "ABPPOSTYP" })
            {
                table.Columns.Add(column, typeof(string));
            }
            table.Columns.Add("BATCHES", typeof(long));
            // Rows come as triples of supplier, type and count, all in year 2026, month 11 and
            // factory F.
            for (int i = 0; i < rows.Length; i += 3)
            {
                table.Rows.Add("2026", "11", rows[i], "F", rows[i + 1], rows[i + 2]);
            }

            Dictionary<string, object> dicParamater = new Dictionary<string, object>
            {
                ["Company"] = "ZENVAREL",
                ["ExcelFile"] = "ZENVAREL\\ZENVARELProduction.xls",
            };
            AB45MSUMData dataX = new AB45MSUMData(dicParamater);
            dataX.exAgent._app.Visible = false;
            AB45MSUMReport rpt = new AB45MSUMReport(dicParamater);
            rpt.dsSource = setUI;
            rpt.PrintType = printType;
            // Assigned before WriteExcelReport, so agent is set even when the write throws.
            rpt.exAgent = agent = dataX.exAgent;
            rpt.WriteExcelReport("EXCEL");
        }

        private ISheet Saved(out int sheets)
        {
            using (FileStream stream = File.OpenRead(YearBook))
            {
                HSSFWorkbook book = new HSSFWorkbook(stream);
                sheets = book.NumberOfSheets;
                return book.GetSheet(month);
            }
        }

        private static string Cell(ISheet sheet, int row, int col)
        {
            // Row and column counted from 1 as in Excel; a missing row or cell reads as an empty
            // string.
            return sheet.GetRow(row - 1)?.GetCell(col - 1)?.ToString() ?? "";
        }

        [Fact]
        public void JustExcel_writes_each_count_into_its_supplier_column_of_the_month_sheet()
        {
            Write("JustExcel", "S01", "B", 9L, "S05", "B", 1L);
            Write("JustExcel", "S01", "B", 3L, "S01", "A", 1L, "S03", "X", 2L, "S99", "B", 7L);

            ISheet sheet = Saved(out int sheets);
            // Two sheets: the blank Sheet1 of the workbook that the first run created, and the
            // month sheet, the second run's copy having replaced the first run's.
            Assert.Equal(2, sheets);
            Assert.Equal("11", Cell(sheet, 1, 3));
            Assert.Equal("S01", Cell(sheet, 2, 3));
            // Supplier columns follow the codes of row 2 from column 3 (S01 in 3, S03 in 5), with
            // the counts in rows 4 and 5.
            Assert.Equal(new[] { "3", "1" }, new[] { Cell(sheet, 4, 3), Cell(sheet, 5, 3) });
            Assert.Equal(new[] { "", "2" }, new[] { Cell(sheet, 4, 5), Cell(sheet, 5, 5) });
            // S05's count of the first run went with the sheet it replaced; S99 has no column.
            for (int col = 6; col <= 20; col++)
            {
                Assert.Equal("", Cell(sheet, 4, col) + Cell(sheet, 5, col));
            }
            // JustExcel quits Excel, which here leaves no workbook open.
            Assert.Equal(0, agent._app.Workbooks.Count);
        }

        [Fact]
        public void A_fill_that_fails_saves_nothing_and_fails_the_report()
        {
            // A template with only 16 suppliers: its last header cell is empty.
            HSSFWorkbook book;
            using (FileStream stream = File.OpenRead(Template))
            {
                book = new HSSFWorkbook(stream);
            }
            IRow codes = book.GetSheet("AB45MSUM").GetRow(1);
            // Cell index 18, counted from 0, is column 19, the last of the supplier columns that
            // start at column 3.
            codes.RemoveCell(codes.GetCell(18));
            using (FileStream stream = File.Create(Template))
            {
                book.Write(stream);
            }

            Assert.ThrowsAny<Exception>(() => Write("OpenExcel", "S02", "B", 4L));
            // The failure comes before the save, so no year workbook exists, and the agent has
            // still quit.
            Assert.False(File.Exists(YearBook));
            Assert.Equal(0, agent._app.Workbooks.Count);
        }

        [Fact]
        public void DirectPrint_prints_the_month_sheet()
        {
            Write("DirectPrint", "S02", "B", 4L);

            string[] printed = File.ReadAllLines(Path.Combine(drive, "Printer", month + ".txt"));
            // Printed lines are the sheet's rows joined by tabs: row 1 holds the month in column
            // 3, and row 4 holds S02's count in column 4.
            Assert.Equal(new[] { "月份\t\t11", "B类批次\t\t\t4" }, new[] { printed[0], printed[3] });
            Assert.Equal("4", Cell(Saved(out _), 4, 4));
            Assert.Equal(0, agent._app.Workbooks.Count);
        }

        [Fact]
        public void OpenExcel_leaves_Excel_visible_with_the_workbook_open()
        {
            Write("OpenExcel", "S02", "B", 4L);

            Assert.True(agent._app.Visible);
            // OpenExcel does not quit, so the template and the year workbook both stay open.
            Assert.Equal(2, agent._app.Workbooks.Count);
            Assert.Equal("4", Cell(Saved(out _), 4, 4));
        }
    }
}
