using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PriviZo.SDK.Utility
{
    /// <summary>
    /// Runs SQL on a SQLite connection; a failure gives null, -1 or false and its message in err.
    /// </summary>
    public static class SQLiteClass
    {
        /// <summary>An opened connection.</summary>
        public static SQLiteConnection GetSQLiteConnection(string connectionString)
        {
            SQLiteConnection conn = new SQLiteConnection(connectionString);
            conn.Open();
            return conn;
        }

        /// <summary>Text made safe inside '...' of SQL: each ' doubled.</summary>
        public static string ReplaceSQL(string text)
        {
            return text == null ? null : text.Replace("'", "''");
        }

        public static int ExecuteNoneQuery(string sql, SQLiteConnection conn)
        {
            string err = string.Empty;
            return ExecuteNoneQuery(sql, conn, null, null, ref err);
        }

        /// <summary>The number of rows changed, or -1 with the error in err.</summary>
        public static int ExecuteNoneQuery(string sql, SQLiteConnection conn, SQLiteParameter[] parameters, SQLiteTransaction trans, ref string err)
        {
            try
            {
                using (SQLiteCommand cmd = Command(sql, conn, parameters, trans))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return -1;
            }
        }

        /// <summary>The rows of a query, or null with the error in err.</summary>
        public static DataTable ExecuteSQL(string sql, SQLiteConnection conn, ref string err)
        {
            try
            {
                using (SQLiteCommand cmd = Command(sql, conn, null, null))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    DataTable table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = reader.GetName(i);
                        while (table.Columns.Contains(name))
                        {
                            name += "1";
                        }
                        table.Columns.Add(name, typeof(object));
                    }
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                    return table;
                }
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }
        }

        /// <summary>A reader over a query, or null with the error in err.</summary>
        public static IDataReader ExecuteReader(string sql, SQLiteConnection conn, ref string err)
        {
            try
            {
                return Command(sql, conn, null, null).ExecuteReader();
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return null;
            }
        }

        /// <summary>Whether a query gives at least one row.</summary>
        public static bool CheckHasData(string sql, SQLiteConnection conn, ref string err)
        {
            DataTable table = ExecuteSQL(sql, conn, ref err);
            return table != null && table.Rows.Count > 0;
        }

        private static SQLiteCommand Command(string sql, SQLiteConnection conn, SQLiteParameter[] parameters, SQLiteTransaction trans)
        {
            SQLiteCommand cmd = new SQLiteCommand(sql, conn);
            if (trans != null)
            {
                cmd.Transaction = trans;
            }
            if (parameters != null)
            {
                cmd.Parameters.AddRange(parameters);
            }
            return cmd;
        }
    }

    /// <summary>
    /// An insert of some columns of a table's rows into a database table, its values taken as
    /// parameters. A date value is stored as seconds after the base time.
    /// </summary>
    public class InsertParameter
    {
        public InsertParameter(string columns, string table, DataColumnCollection dataColumns)
            : this(columns, table, dataColumns, DateTime.MinValue)
        {
        }

        public InsertParameter(string columns, string table, DataColumnCollection dataColumns, DateTime baseTime)
        {
            Columns = new List<string>();
            foreach (string column in columns.Split(','))
            {
                if (column.Trim().Length > 0 && dataColumns.Contains(column.Trim()))
                {
                    Columns.Add(column.Trim());
                }
            }
            Table = table;
            BaseTime = baseTime;
        }

        public List<string> Columns { get; private set; }
        public string Table { get; private set; }
        public DateTime BaseTime { get; private set; }

        public string Sql
        {
            get
            {
                List<string> names = new List<string>(), values = new List<string>();
                for (int i = 0; i < Columns.Count; i++)
                {
                    names.Add("[" + Columns[i] + "]");
                    values.Add("@p" + i);
                }
                return "insert into " + Table + " (" + string.Join(",", names.ToArray()) + ") values (" + string.Join(",", values.ToArray()) + ")";
            }
        }
    }

    /// <summary>
    /// Carries rows of a table (a backup or an export) into a database.
    /// </summary>
    public static class SQLiteOperator
    {
        /// <summary>A column that the table lacks is added with defaultValue in every row.</summary>
        public static void CheckField(object defaultValue, DataTable table, string column, Type type)
        {
            if (!table.Columns.Contains(column))
            {
                table.Columns.Add(column, type).DefaultValue = defaultValue;
                foreach (DataRow row in table.Rows)
                {
                    row[column] = defaultValue;
                }
            }
        }

        /// <summary>A column that the table lacks is added and its rows numbered from firstId.</summary>
        public static void CheckField(DataTable table, string column, Type type, int firstId)
        {
            if (!table.Columns.Contains(column))
            {
                table.Columns.Add(column, type);
                foreach (DataRow row in table.Rows)
                {
                    row[column] = Convert.ChangeType(firstId++, type);
                }
            }
        }

        /// <summary>A column that the table lacks is added with the values of sourceColumn.</summary>
        public static void CheckField(DataTable table, string column, string sourceColumn, Type type)
        {
            if (!table.Columns.Contains(column) && table.Columns.Contains(sourceColumn))
            {
                table.Columns.Add(column, type);
                foreach (DataRow row in table.Rows)
                {
                    row[column] = row[sourceColumn];
                }
            }
        }

        /// <summary>Inserts a row with each of the inserts; the rows changed.</summary>
        public static int InsertExecuteNonQuery(List<InsertParameter> inserts, DataColumnCollection columns, DataRow row, SQLiteConnection conn)
        {
            int count = 0;
            foreach (InsertParameter insert in inserts)
            {
                count += InsertExecuteNonQuery(insert, columns, row, conn, null);
            }
            return count;
        }

        public static int InsertExecuteNonQuery(InsertParameter insert, DataColumnCollection columns, DataRow row, SQLiteConnection conn, SQLiteTransaction trans)
        {
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            for (int i = 0; i < insert.Columns.Count; i++)
            {
                object value = row[insert.Columns[i]];
                if (value is DateTime)
                {
                    value = Common.GetPhoneTime((DateTime)value, insert.BaseTime);
                }
                parameters.Add(new SQLiteParameter("@p" + i, value));
            }
            string err = string.Empty;
            return SQLiteClass.ExecuteNoneQuery(insert.Sql, conn, parameters.ToArray(), trans, ref err);
        }
    }
}
