using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Text;

using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the screens' data layers: the connection, the report-service client that runs their
    /// SQL, and the Excel agent that their reports write through.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public ExcelAgent exAgent;
        public string ABPOS = "ABPOS";

        static BaseFunction()
        {
            // The data layers decode gb2312 text, which .NET gives only with the code-page provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public BaseFunction()
        {
        }

        /// <summary>
        /// For reports: starts the Excel agent.
        /// </summary>
        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        /// <summary>
        /// The last n characters of the text, or all of it when it is shorter.
        /// </summary>
        public string Right(string text, int n)
        {
            return text.Length > n ? text.Substring(text.Length - n) : text;
        }

        /// <summary>
        /// Hands the command's SQL to the report service and returns the DataSet that it answers.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCmd)
        {
            return proxy.GetDataSet(orlCmd.CommandText);
        }

        /// <summary>
        /// Gives each column a default for new rows (empty text, or zero for numbers) and puts it in
        /// place of the nulls in the rows already there.
        /// </summary>
        public void SetDefault(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                Type type = column.DataType;
                if (type != typeof(string) && !type.IsPrimitive && type != typeof(decimal))
                {
                    continue;
                }
                column.DefaultValue = type == typeof(string) ? "" : Convert.ChangeType(0, type);
                foreach (DataRow row in table.Rows)
                {
                    if (row.IsNull(column))
                    {
                        row[column] = column.DefaultValue;
                    }
                }
            }
        }
    }
}
