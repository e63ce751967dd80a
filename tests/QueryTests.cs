/*
 * Checks AB45MSUMData.BuildWBBST against a SQLite file made fresh for each test: rows go in
 * through plain SQL, a detached UI row carries the date range, and the tests assert on the
 * AB45ABPOS table of the result, or on an empty set when the query fails.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class QueryTests : IDisposable
    {
        /// <summary>
        /// A new file name per instance; xUnit builds one instance for each test, so no test sees
        /// another's rows.
        /// </summary>
        private readonly string database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly AB45MSUMData data = new AB45MSUMData();

        public QueryTests()
        {
            // Joined as AB45MSUM.SetUp joins it.
            data.OracleDB = new OracleConnection();
            // Its constructor creates the tables of schema.sql in the file, which the INSERTs in
            // Execute rely on.
            data.proxy = new IntexReptServBLClient(database);
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the file open, and File.Delete would then fail on
            // Windows.
            SqliteConnection.ClearAllPools();
            File.Delete(database);
        }

        private void Execute(string sql, params string[] values)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    // Each value binds to the placeholder $0, $1 and so on, in the order given.
                    command.Parameters.AddWithValue("$" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// One order under the same first and third keys in all four tables; each batch is its own
        /// BABST row, so a batch named twice stays twice.
        /// </summary>
        private void Order(string number, string kind, string type, string completed, string date, string supplier, params string[] batches)
        {
            Execute("INSERT INTO ABPOS VALUES ('25', $0, '001', $1, $2, $3, $4)", number, kind, type, completed, date);
            Execute("INSERT INTO ABFOLGE VALUES ('25', $0, '001', 'VW', $1)", number, supplier);
            Execute("INSERT INTO BABEW VALUES ('25', $0, '001')", number);
            foreach (string batch in batches)
            {
                Execute("INSERT INTO BABST VALUES ('25', $0, '001', $1)", number, batch);
            }
        }

        private DataSet Query(string start, string end)
        {
            DataTable tableUI = new DataTable("UIData");
            tableUI.Columns.Add("WBSRTDATE", typeof(string));
            tableUI.Columns.Add("WBENTDATE", typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["WBSRTDATE"] = start;
            dwUI["WBENTDATE"] = end;
            return data.BuildWBBST(dwUI);
        }

        [Fact]
        public void Counts_distinct_batches_of_completed_VW_orders_per_supplier_and_type()
        {
            // As the database hands it: the name's gb2312 bytes read as ISO-8859-1.
            string stored = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.GetEncoding("gb2312").GetBytes("华纺"));
            Execute("INSERT INTO LIEFDAT VALUES ('S01', $0)", stored);
            Execute("INSERT INTO LIEFDAT VALUES ('S02', 'ACME')");
            Order("000001", "VW", "B", "J", "20261101", "S01", "B1", "B2", "B2");
            Order("000002", "VW", "B", "J", "20261120", "S01", "B3", "B1");
            Order("000003", "VW", "A", "J", "20261115", "S01", "C1");
            Order("000004", "VW", "B", "J", "20261130", "S02", "D1", "D2");
            Order("000005", "VW", "B", "J", "20261201", "S02", "X1");
            Order("000006", "VW", "B", "N", "20261110", "S02", "X2");
            Order("000007", "VV", "B", "J", "20261110", "S02", "X3");

            // Traced: S01 type B has B1, B2 and B3 across orders 1 and 2, so 3, repeats counted
            // once; S01 type A has C1; S02 type B has D1 and D2, while order 5 lies after the
            // range, order 6 has N as completed and order 7 is of kind VV.
            DataSet result = Query("20261101", "20261130");

            string[] rows = result.Tables["AB45ABPOS"].AsEnumerable()
                .Select(r => string.Join("|", r["LSLIEFNR"], r["FACTORY"], r["ABPPOSTYP"], r["BATCHES"], r["SUMYEAR"], r["SUMMONTH"]))
                .OrderBy(r => r, StringComparer.Ordinal).ToArray();
            // FACTORY comes back as the name first written, so the data layer decodes the stored
            // text back into gb2312 text.
            Assert.Equal(new[] { "S01|华纺|A|1|2026|11", "S01|华纺|B|3|2026|11", "S02|ACME|B|2|2026|11" }, rows);
        }

        [Fact]
        public void A_failing_query_gives_an_empty_set()
        {
            Execute("DROP TABLE BABST");

            DataSet result = Query("20261101", "20261130");

            // With BABST gone the query fails, and BuildWBBST answers a DataSet with no tables
            // rather than throwing.
            Assert.Empty(result.Tables);
        }
    }
}
