using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the screens' Excel reports: the result to write, the Excel agent to write it through,
    /// and what happens to the workbook once it is written.
    /// </summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public DataSet dsSource;
        /// <summary>"JustExcel", "DirectPrint" or "OpenExcel".</summary>
        public string PrintType;
        public ExcelAgent exAgent;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// The last n characters of the text, or all of it when it is shorter.
        /// </summary>
        public string Right(string text, int n)
        {
            return text.Length > n ? text.Substring(text.Length - n) : text;
        }

        /// <summary>
        /// Saves the workbook of the sheet that the report wrote, then: JustExcel closes it and quits
        /// Excel; DirectPrint prints the sheet first; OpenExcel shows Excel with it open.
        /// </summary>
        public virtual void WriteExcelReport(string fileType)
        {
            exAgent.Save();
            switch (PrintType)
            {
                case "JustExcel":
                    exAgent.Quit();
                    break;
                case "DirectPrint":
                    exAgent.PrintOut();
                    exAgent.Quit();
                    break;
                case "OpenExcel":
                    exAgent._app.Visible = true;
                    break;
            }
        }
    }
}
