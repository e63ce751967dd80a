using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Windows;

namespace WPFExcelReport
{
    /// <summary>
    /// Does the host shell's part: builds the parameter dictionary, sets the screen up and shows it.
    /// The report service's database file is the first argument, or else AB45MSUM_DB.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application app = new Application();
            string database = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("AB45MSUM_DB");

            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection();
            dicParamater["proxy"] = new IntexReptServBLClient(database);
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = "ZENVAREL\\ZENVARELProduction.xls";

            AB45MSUM screen = new AB45MSUM();
            screen.SetUp(dicParamater);
            app.Run(new Window { Title = screen.Title, Content = screen });
        }
    }
}
