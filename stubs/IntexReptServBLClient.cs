// Stand-in for the report service's client. The real server runs the screens' SQL on the company
// database and answers a DataSet; that server and its database can't be had, so this client runs
// the SQL on a local SQLite database file instead and answers the rows as the database gives them.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        private readonly string connectionString;

        /// <summary>
        /// Opens (or creates) the database file and adds the tables and columns of schema.sql that
        /// it lacks.
        /// </summary>
        public IntexReptServBLClient(string databaseFile)
        {
            connectionString = new SqliteConnectionStringBuilder { DataSource = databaseFile }.ToString();
            string schema;
            using (Stream stream = typeof(IntexReptServBLClient).Assembly.GetManifestResourceStream("schema.sql"))
            using (StreamReader reader = new StreamReader(stream))
            {
                schema = reader.ReadToEnd();
            }

            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                foreach (Match table in Regex.Matches(schema, @"CREATE TABLE (\w+) \(([^)]*)\)"))
                {
                    string name = table.Groups[1].Value;
                    Query(connection, "CREATE TABLE IF NOT EXISTS " + name + " (" + table.Groups[2].Value + ")");

                    HashSet<string> present = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (DataRow column in Query(connection, "PRAGMA table_info(" + name + ")").Tables[0].Rows)
                    {
                        present.Add(column["name"].ToString());
                    }
                    foreach (string column in table.Groups[2].Value.Split(','))
                    {
                        if (!present.Contains(column.Trim().Split(' ')[0]))
                        {
                            Query(connection, "ALTER TABLE " + name + " ADD COLUMN " + column.Trim());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one SQL text and answers a DataSet with one table of its rows.
        /// </summary>
        public DataSet GetDataSet(string sqlText)
        {
            using (SqliteConnection connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                return Query(connection, sqlText);
            }
        }

        private static DataSet Query(SqliteConnection connection, string sqlText)
        {
            DataSet set = new DataSet();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sqlText;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    set.Tables.Add().Load(reader);
                }
            }
            return set;
        }
    }
}
