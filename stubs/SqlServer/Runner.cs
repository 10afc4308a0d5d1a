// SQL Server stand-in: runs one T-SQL batch on a SQLite connection. "create procedure" stores the procedure
// in the table __procedure of the SQLite file; "exec" runs a stored body with its parameters bound as SQLite
// parameters; every other statement is translated (TSql.Translate) and run. Each statement that returns
// columns becomes one DataTable, in order.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    internal static class Runner
    {
        const int MaxNesting = 32;

        // values: parameter values by canonical name (lower case, no '@'); may be null.
        public static List<DataTable> RunBatch(SqliteConnection cn, SqliteTransaction tx, string batch, IDictionary<string, object> values)
        {
            var results = new List<DataTable>();
            var procedure = TSql.ParseCreateProcedure(batch); // before splitting: the body holds ';'
            if (procedure != null)
            {
                SaveProcedure(cn, tx, procedure);
                return results;
            }
            foreach (string statement in TSql.SplitStatements(batch))
                RunStatement(cn, tx, statement, values, results, 0);
            return results;
        }

        static void RunStatement(SqliteConnection cn, SqliteTransaction tx, string statement,
            IDictionary<string, object> values, List<DataTable> results, int depth)
        {
            var call = TSql.ParseExec(statement);
            if (call != null)
            {
                RunProcedure(cn, tx, call, values, results, depth + 1);
                return;
            }
            string dropped = TSql.ParseDropProcedure(statement);
            if (dropped != null)
            {
                if (ProcedureTableExists(cn, tx))
                    Execute(cn, tx, "delete from __procedure where name = @name", dropped);
                return;
            }

            string sql = TSql.Translate(statement);
            using (var cmd = new SqliteCommand(sql, cn, tx))
            {
                if (values != null)
                {
                    foreach (string name in TSql.ParameterNames(sql))
                    {
                        object value;
                        if (values.TryGetValue(name, out value)) cmd.Parameters.AddWithValue("@" + name, value);
                    }
                }
                using (var reader = cmd.ExecuteReader())
                {
                    if (reader.FieldCount > 0) results.Add(ReadTable(reader));
                }
            }
        }

        static void RunProcedure(SqliteConnection cn, SqliteTransaction tx, TSql.ExecCall call,
            IDictionary<string, object> callerValues, List<DataTable> results, int depth)
        {
            if (depth > MaxNesting) throw new InvalidOperationException("Maximum stored procedure nesting level exceeded (limit 32).");
            string parameters = null, body = null;
            if (ProcedureTableExists(cn, tx))
            {
                using (var cmd = new SqliteCommand("select params, body from __procedure where name = @name", cn, tx))
                {
                    cmd.Parameters.AddWithValue("@name", call.Name);
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            parameters = reader.GetString(0);
                            body = reader.GetString(1);
                        }
                    }
                }
            }
            if (body == null) throw new InvalidOperationException("Could not find stored procedure '" + call.Name + "'.");

            var values = TSql.BindArguments(call, TSql.ParseParameters(parameters), callerValues);
            foreach (string statement in TSql.SplitStatements(body))
                RunStatement(cn, tx, statement, values, results, depth);
        }

        static void SaveProcedure(SqliteConnection cn, SqliteTransaction tx, TSql.Procedure procedure)
        {
            Execute(cn, tx, "create table if not exists __procedure (name text primary key collate nocase, params text not null, body text not null)");
            Execute(cn, tx, "insert or replace into __procedure (name, params, body) values (@name, @params, @body)",
                procedure.Name, procedure.Parameters, procedure.Body);
        }

        static bool ProcedureTableExists(SqliteConnection cn, SqliteTransaction tx)
        {
            using (var cmd = new SqliteCommand("select count(*) from sqlite_master where type = 'table' and name = '__procedure'", cn, tx))
                return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
        }

        // Runs sql with its parameters @name, @params, @body bound in that order.
        static void Execute(SqliteConnection cn, SqliteTransaction tx, string sql, params string[] args)
        {
            using (var cmd = new SqliteCommand(sql, cn, tx))
            {
                string[] names = { "@name", "@params", "@body" };
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue(names[i], args[i]);
                cmd.ExecuteNonQuery();
            }
        }

        // ---- reading a result set ----

        // Columns are typed object; cells hold DBNull, or the value as SQLite stores it (long, double, string,
        // byte[]), except that a column declared as a date type holds a DateTime where its text parses.
        static DataTable ReadTable(SqliteDataReader reader)
        {
            var table = new DataTable();
            int n = reader.FieldCount;
            var declared = new string[n];
            var textFirst = new bool[n];
            for (int i = 0; i < n; i++)
            {
                string name = reader.GetName(i);
                if (string.IsNullOrEmpty(name)) name = "Column" + (i + 1);
                string unique = name;
                for (int k = 1; table.Columns.Contains(unique); k++) unique = name + k;
                table.Columns.Add(unique, typeof(object));
                declared[i] = (reader.GetDataTypeName(i) ?? "").ToLowerInvariant();
                textFirst[i] = declared[i].Contains("char") || declared[i].Contains("text") || declared[i].Contains("date");
            }
            table.BeginLoadData();
            var row = new object[n];
            while (reader.Read())
            {
                for (int i = 0; i < n; i++)
                {
                    object value = declared[i].Length == 0
                        ? reader.GetValue(i) // no declared type: Mono returns the stored value unconverted
                        : StoredValue(reader, i, IsRealAffinity(declared[i]), ref textFirst[i]);
                    row[i] = declared[i].Contains("date") ? AsDate(value) : value;
                }
                table.LoadDataRow(row, true);
            }
            table.EndLoadData();
            return table;
        }

        // Mono's GetValue converts to the declared type (int column holding 3.7 -> 3, float holding 'abc' -> 0,
        // datetime holding '12/10/2026' -> FormatException). Its typed getters instead accept only values
        // stored in a matching class, so trying them finds the stored value; textFirst remembers a text column.
        static object StoredValue(SqliteDataReader reader, int i, bool realAffinity, ref bool textFirst)
        {
            if (reader.IsDBNull(i)) return DBNull.Value;
            if (textFirst)
            {
                try { return reader.GetString(i); }
                catch (InvalidCastException) { textFirst = false; }
            }
            try
            {
                double d = reader.GetDouble(i); // stored as integer or real
                // Outside REAL affinity SQLite stores whole numbers as integers: read those exactly.
                if (!realAffinity && d == Math.Floor(d))
                {
                    try { return reader.GetInt64(i); }
                    catch (InvalidCastException) { }
                }
                return d;
            }
            catch (InvalidCastException) { }
            try
            {
                string s = reader.GetString(i);
                textFirst = true;
                return s;
            }
            catch (InvalidCastException) { }
            var bytes = new byte[reader.GetBytes(i, 0, null, 0, 0)];
            reader.GetBytes(i, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        // SQLite's affinity rules: a declared type without "int", "char", "clob", "text", "blob" but with
        // "real", "floa" or "doub" stores numbers as reals.
        static bool IsRealAffinity(string declared)
        {
            if (declared.Contains("int") || declared.Contains("char") || declared.Contains("clob")
                || declared.Contains("text") || declared.Contains("blob")) return false;
            return declared.Contains("real") || declared.Contains("floa") || declared.Contains("doub");
        }

        static readonly string[] IsoFormats = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };

        static object AsDate(object value)
        {
            var text = value as string;
            if (text == null) return value;
            DateTime d;
            if (DateTime.TryParseExact(text.Trim(), IsoFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d;
            return text;
        }
    }
}
