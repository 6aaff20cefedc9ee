using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLor.Model;
using ZalriLor.Properties;

namespace ZalriLor
{
    /// <summary>
    /// The only access to the database, whose path is the DatabasePath setting. A new database is
    /// created from the schema.sql that ships beside the program. Calls are serialised, so the
    /// background profile save and the UI can share it.
    /// </summary>
    public static class SQLiteHelper
    {
        private static readonly object gate = new object();
        private static string createdPath;

        private static SQLiteConnection Open()
        {
            string path = Settings.Default.DatabasePath;
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + path + ";Version=3;BusyTimeout=5000");
            bool isNew = createdPath != path && !File.Exists(path);
            if (isNew)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            }
            conn.Open();
            if (isNew)
            {
                Create(conn);
            }
            createdPath = path;
            return conn;
        }

        private static void Create(SQLiteConnection conn)
        {
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
            using (SQLiteCommand cmd = new SQLiteCommand(schema, conn))
            {
                cmd.ExecuteNonQuery();
            }
            Seed(conn, "DefaultMouseProfileValue", new Entity_MouseProfile());
            Seed(conn, "DefaultMouseLightValue", new DefaultValue_MouseLight());
        }

        private static void Seed(SQLiteConnection conn, string table, object value)
        {
            using (SQLiteCommand cmd = new SQLiteCommand("INSERT OR IGNORE INTO " + table + "(PID, Datas) VALUES (1, @Datas)", conn))
            {
                cmd.Parameters.Add(new SQLiteParameter("@Datas", DbType.Binary) { Value = JsonHelper.SerializeObjectToData(value) });
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The SQL's parameter names are matched without regard to case, as the queries of the
        /// stores spell them differently from their parameters (@Pid for @PID).
        /// </summary>
        private static SQLiteCommand Command(string sql, SQLiteParameter[] ps, SQLiteConnection conn)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            if (ps != null)
            {
                string[] names = Regex.Matches(sql, @"@\w+").Cast<Match>().Select(m => m.Value).ToArray();
                foreach (SQLiteParameter p in ps)
                {
                    string name = names.FirstOrDefault(n => string.Equals(n, p.ParameterName, StringComparison.OrdinalIgnoreCase));
                    if (name != null)
                    {
                        p.ParameterName = name;
                    }
                }
                cmd.Parameters.AddRange(ps);
            }
            return cmd;
        }

        /// <summary>One statement on its own connection, one call at a time.</summary>
        private static T Run<T>(string sql, SQLiteParameter[] ps, Func<SQLiteCommand, T> work)
        {
            lock (gate)
            {
                using (SQLiteConnection conn = Open())
                using (SQLiteCommand cmd = Command(sql, ps, conn))
                {
                    T result = work(cmd);
                    cmd.Parameters.Clear();
                    return result;
                }
            }
        }

        public static DataTable ExecuteDataTable(string sql, SQLiteParameter[] ps)
        {
            return Run(sql, ps, cmd =>
            {
                DataTable dt = new DataTable();
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    dt.Load(reader);
                }
                return dt;
            });
        }

        /// <summary>
        /// Runs a statement; true when it changed a row.
        /// </summary>
        public static bool UpdateData(string sql, params SQLiteParameter[] ps)
        {
            return Run(sql, ps, cmd => cmd.ExecuteNonQuery() > 0);
        }
    }
}
