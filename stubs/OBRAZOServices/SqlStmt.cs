// Stand-in for OBRAZOServices.SqlStmt, the maker's SQL Server statement wrapper: it runs the
// controllers' T-SQL on SQLite through Mono.Data.Sqlite.
using System;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace OBRAZOServices
{
    /// <summary>
    /// One open connection running one query at a time, positioned on a current row.
    /// </summary>
    public class SqlStmt
    {
        private readonly SqliteConnection conn;
        private SqliteDataReader reader;

        /// <summary>
        /// Opens the connection that connStr names.
        /// </summary>
        public SqlStmt(string connStr)
        {
            conn = new SqliteConnection(connStr);
            conn.Open();
        }

        /// <summary>
        /// Formats the statement, rewrites the T-SQL forms SQLite lacks (TOP n [WITH TIES],
        /// with (nolock), {ts '...'}), runs it and stands on the first row.
        /// </summary>
        /// <returns>Whether there is a first row</returns>
        public bool DoSQLFormat(string format, params object[] args)
        {
            string sql = string.Format(format, args);
            sql = Regex.Replace(sql, @"\{ts ('[^']*')\}", "$1");
            sql = Regex.Replace(sql, @"\s+with \(nolock\)", "", RegexOptions.IgnoreCase);
            Match ties = Regex.Match(sql, @"^SELECT TOP (\d+) WITH TIES (.*) ORDER BY (\w+)$", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"^SELECT TOP (\d+) ", RegexOptions.IgnoreCase);
            if (ties.Success)
            {
                // Every row ranked within the first n, so the rows tied with the n-th come too.
                sql = "SELECT * FROM (SELECT RANK() OVER (ORDER BY " + ties.Groups[3].Value + ") AS tie_rank, " + ties.Groups[2].Value
                    + ") WHERE tie_rank <= " + ties.Groups[1].Value + " ORDER BY " + ties.Groups[3].Value;
            }
            else if (top.Success)
            {
                sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            }
            if (reader != null) reader.Close();
            reader = new SqliteCommand(sql, conn).ExecuteReader();
            return reader.Read();
        }

        /// <summary>
        /// Moves to the next row.
        /// </summary>
        /// <returns>Whether there is one</returns>
        public bool dbSkip()
        {
            return reader.Read();
        }

        private object value(string name)
        {
            object v = reader[name];
            return v is DBNull ? null : v;
        }

        /// <summary>The named column of the current row as text.</summary>
        public string fetch(string name) { return value(name) as string; }

        /// <summary>The named column of the current row as an integer.</summary>
        public int ifetch(string name) { return Convert.ToInt32(value(name)); }

        /// <summary>The named column of the current row as a double.</summary>
        public double dfetch(string name) { return Convert.ToDouble(value(name)); }

        /// <summary>The named column of the current row as a flag.</summary>
        public bool tfetch(string name) { return Convert.ToBoolean(value(name)); }

        /// <summary>The named column of the current row as a UTC time.</summary>
        public DateTime dtfetch(string name) { return DateTime.SpecifyKind(Convert.ToDateTime(value(name)), DateTimeKind.Utc); }

        /// <summary>
        /// Releases the reader and the connection.
        /// </summary>
        public void Close()
        {
            if (reader != null) reader.Close();
            conn.Close();
        }
    }
}
