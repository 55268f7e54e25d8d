// Stand-in for the Jet 4.0 OLE DB provider (Access .mdb and dBASE IV), which Mono lacks; hands work to SQLite through Mono.Data.Sqlite.
// Access mode: "Data Source" is one SQLite file at exactly that path. dBASE IV mode ("Extended Properties=dBASE IV"):
// "Data Source" is a folder; the .dbf files a statement names are read into an in-memory SQLite database first.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public sealed class OleDbException : DbException
    {
        internal OleDbException(string message, Exception inner) : base(message, inner) { }
    }

    public class OleDbConnection : DbConnection
    {
        string connectionString = "";
        SqliteConnection db;
        Dictionary<string, string> dbfFiles;   // dBASE mode: table name -> .dbf path
        HashSet<string> loaded;                // dBASE mode: tables already read into memory
        internal OleDbTransaction Pending;

        static OleDbConnection() { Jet.RegisterFunctions(); }
        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString { get { return connectionString; } set { connectionString = value ?? ""; } }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return Jet.Key(connectionString, "data source"); } }
        /// <summary>
        /// This stub always returns a fixed version string, while OleDbConnection throws when the
        /// connection is closed.
        /// </summary>
        public override string ServerVersion { get { return "04.00.0000"; } }
        public override ConnectionState State { get { return db == null ? ConnectionState.Closed : ConnectionState.Open; } }
        bool IsDbase { get { return Jet.Key(connectionString, "extended properties").IndexOf("dbase", StringComparison.OrdinalIgnoreCase) >= 0; } }

        /// <summary>
        /// This stub never reads the Provider key, while the real class rejects a connection string
        /// that has none. In Access mode Data Source must be an SQLite file, so a real .mdb cannot
        /// be read.
        /// </summary>
        public override void Open()
        {
            if (db != null)
                throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            string path = DataSource;
            if (path.Length == 0)
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            var b = new SqliteConnectionStringBuilder();
            if (IsDbase)
            {
                if (!Directory.Exists(path))
                    throw new OleDbException("'" + path + "' is not a valid path.", null);
                dbfFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string f in Directory.GetFiles(path))
                    if (string.Equals(Path.GetExtension(f), ".dbf", StringComparison.OrdinalIgnoreCase))
                        dbfFiles[Path.GetFileNameWithoutExtension(f)] = f;
                loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // Jet's dBASE driver writes changes back to the .dbf files, but here they go to an
                // in-memory copy, so INSERT, UPDATE and DELETE are lost at Close.
                b.DataSource = ":memory:";
            }
            else
            {
                if (!File.Exists(path))
                    throw new OleDbException("Could not find file '" + path + "'.", null);
                b.DataSource = path;
                b.FailIfMissing = true;
            }
            var c = new SqliteConnection(b.ConnectionString);
            try { c.Open(); }
            catch (SqliteException e) { c.Dispose(); throw new OleDbException(e.Message, e); }
            db = c;
        }

        public override void Close()
        {
            if (db == null)
                return;
            Pending = null;
            db.Dispose();   // really releases the file
            db = null;
            dbfFiles = null;
            loaded = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        protected override DbCommand CreateDbCommand() { return new OleDbCommand("", this); }
        public new OleDbTransaction BeginTransaction() { return (OleDbTransaction)BeginDbTransaction(IsolationLevel.ReadCommitted); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel level)
        {
            if (db == null)
                throw new InvalidOperationException("BeginTransaction requires an open and available Connection.");
            if (Pending != null)
                throw new InvalidOperationException("OleDbConnection does not support parallel transactions.");
            Pending = new OleDbTransaction(this, dbfFiles == null ? db.BeginTransaction() : null);
            return Pending;
        }

        // Lists user tables (TABLE_NAME, TABLE_TYPE) like Jet's OleDbSchemaGuid.Tables rowset.
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            // Only the Tables schema is answered, while the real class also gives columns,
            // indexes, keys and other rowsets; its Tables rowset also has more columns, such as
            // TABLE_GUID, DESCRIPTION and DATE_CREATED, and it lists system tables, which this
            // stub leaves out.
            if (schema != OleDbSchemaGuid.Tables)
                throw new NotSupportedException("Only OleDbSchemaGuid.Tables is supported.");
            string name = restrictions != null && restrictions.Length > 2 ? restrictions[2] as string : null;
            string type = restrictions != null && restrictions.Length > 3 ? restrictions[3] as string : null;
            var t = new DataTable("Tables");
            foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" })
                t.Columns.Add(c, typeof(string));
            // The real method throws on a closed connection; this stub opens one for the call and
            // closes it again.
            bool wasClosed = db == null;
            if (wasClosed)
                Open();
            try
            {
                var found = new List<string[]>();
                if (dbfFiles != null)
                    foreach (string n in dbfFiles.Keys)
                        found.Add(new[] { n, "TABLE" });
                else
                    using (var cmd = new SqliteCommand("SELECT name, type FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' ORDER BY name", db))
                    using (var r = cmd.ExecuteReader())
                        while (r.Read())
                            found.Add(new[] { r.GetString(0), r.GetString(1) == "view" ? "VIEW" : "TABLE" });
                foreach (string[] f in found)
                    if ((name == null || string.Equals(name, f[0], StringComparison.OrdinalIgnoreCase)) && (type == null || string.Equals(type, f[1], StringComparison.OrdinalIgnoreCase)))
                        t.Rows.Add(DBNull.Value, DBNull.Value, f[0], f[1]);
            }
            finally
            {
                if (wasClosed)
                    Close();
            }
            return t;
        }

        // Translates and runs one Jet statement; returns its rows (an empty table for non-queries).
        // Its ? and @name marks take the command's parameters in order, as Jet binds them.
        internal DataTable Execute(string jetSql, out int affected, OleDbParameterCollection pars)
        {
            if (db == null)
                throw new InvalidOperationException("The command requires an open and available Connection. The connection's current state is closed.");
            DataTable result = null;
            affected = 0;
            try
            {
                foreach (string sql in Jet.Translate(jetSql))
                {
                    if (dbfFiles != null)
                        LoadDbfTables(sql);
                    using (var cmd = new SqliteCommand(sql, db))
                    {
                        if (Pending != null && Pending.Inner != null)
                            cmd.Transaction = Pending.Inner;
                        for (int i = 0; i < pars.Count; i++)
                            cmd.Parameters.AddWithValue("@P" + i, Jet.SqliteValue(pars[i].Value ?? DBNull.Value));
                        using (var r = cmd.ExecuteReader())
                        {
                            result = Jet.Read(r);
                            r.Close();
                            affected += Math.Max(0, r.RecordsAffected);
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
            return result ?? new DataTable();
        }

        // dBASE mode: every identifier of the statement that names a .dbf of the folder is read into memory.
        void LoadDbfTables(string sql)
        {
            string code = Regex.Replace(sql, "'(?:[^']|'')*'", "''");
            foreach (Match m in Regex.Matches(code, @"\[([^\]]+)\]|\b[^\W\d]\w*"))
            {
                string name = m.Groups[1].Success ? m.Groups[1].Value : m.Value, path;
                // A .dbf is read only the first time a statement names it while the connection is
                // open, so later changes to the file on disk are not seen until Close and Open,
                // unlike Jet, which reads the file itself.
                if (loaded.Contains(name) || !dbfFiles.TryGetValue(name, out path))
                    continue;
                Jet.Load(db, name, Dbf.DbfTabla.Lee(path));
                loaded.Add(name);
            }
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        readonly OleDbConnection connection;
        internal SqliteTransaction Inner;   // null in dBASE mode (reads only)

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
        public override void Commit() { End(true); }
        public override void Rollback() { End(false); }

        void End(bool commit)
        {
            if (connection.Pending != this)
                throw new InvalidOperationException("This OleDbTransaction has completed; it is no longer usable.");
            connection.Pending = null;
            if (Inner == null)
                return;
            try
            {
                if (commit)
                    Inner.Commit();
                else
                    Inner.Rollback();
            }
            catch (SqliteException e) { throw new OleDbException(e.Message, e); }
            finally { Inner.Dispose(); Inner = null; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && connection.Pending == this)
                Rollback();
            base.Dispose(disposing);
        }
    }

    public class OleDbCommand : DbCommand
    {
        string text = "";
        OleDbConnection connection;
        OleDbTransaction transaction;
        readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { }
        public OleDbCommand(string cmdText, OleDbConnection connection) { CommandText = cmdText; this.connection = connection; }

        public override string CommandText { get { return text; } set { text = value ?? ""; } }
        public override int CommandTimeout { get; set; } = 30;
        /// <summary>
        /// The command type is stored but ignored, so the text always runs as SQL; the real command
        /// treats TableDirect text as a table name.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get { return connection; } set { connection = value; } }
        public new OleDbTransaction Transaction { get { return transaction; } set { transaction = value; } }
        protected override DbConnection DbConnection { get { return connection; } set { connection = (OleDbConnection)value; } }
        protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (OleDbTransaction)value; } }
        public new OleDbParameterCollection Parameters { get { return parameters; } }
        /// <summary>
        /// Code that reaches parameters through the DbCommand base type (Parameters or
        /// CreateParameter) throws here, while the real command returns its
        /// OleDbParameterCollection and a new OleDbParameter.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection { get { throw new NotSupportedException("The Jet stand-in takes parameters only through OleDbCommand.Parameters."); } }
        protected override DbParameter CreateDbParameter() { throw new NotSupportedException("The Jet stand-in takes parameters only through OleDbCommand.Parameters."); }
        public override void Cancel() { }
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            int affected;
            Run(out affected);
            return affected;
        }

        public override object ExecuteScalar()
        {
            int affected;
            DataTable t = Run(out affected);
            return t.Rows.Count > 0 && t.Columns.Count > 0 ? t.Rows[0][0] : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            int affected;
            DataTable t = Run(out affected);
            // The whole result is read before the reader is returned. CloseConnection closes the
            // connection at once rather than when the reader closes, and flags such as SchemaOnly
            // or SingleRow are ignored.
            if ((behavior & CommandBehavior.CloseConnection) != 0)
                connection.Close();
            return new DataTableReader(t);
        }

        DataTable Run(out int affected)
        {
            if (connection == null)
                throw new InvalidOperationException("The Connection property has not been initialized.");
            return connection.Execute(text, out affected, parameters);
        }
    }

    // A value for the statement's next ? or @name mark.
    public sealed class OleDbParameter
    {
        /// <summary>
        /// Unlike the real OleDbParameter, this one has only a name and a value, with no OleDbType,
        /// Size or Direction, so output and return values cannot be read back.
        /// </summary>
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter AddWithValue(string name, object value) { var p = new OleDbParameter(name, value); Add(p); return p; }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) { SelectCommand = new OleDbCommand(selectCommandText, selectConnection); }
        public OleDbDataAdapter(string selectCommandText, string selectConnectionString) : this(selectCommandText, new OleDbConnection(selectConnectionString)) { }
        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
    }

    // Jet SQL -> SQLite SQL, result typing, and the Jet functions SQLite lacks.
    internal static class Jet
    {
        const RegexOptions Ic = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Regex IsoDate = new Regex(@"^\d{4}-\d\d-\d\d( \d\d:\d\d:\d\d(\.\d+)?)?$");
        static readonly string[] DateFormats =
        {
            "yyyy-M-d", "yyyy-M-d H:m:s", "yyyy-M-d H:m:s.FFFFFFF", "yyyy-M-d H:m", "yyyy-M-dTH:m:s", "yyyy/M/d",
            "M/d/yyyy", "M/d/yyyy H:m:s", "M/d/yyyy H:m", "M/d/yyyy h:m:s tt", "M-d-yyyy", "M-d-yyyy H:m:s",
            "d/M/yyyy", "d/M/yyyy H:m:s", "d-M-yyyy", "d-M-yyyy H:m:s", "yyyyMMdd"
        };
        /// <summary>
        /// COLLATE NOCASE folds only ASCII letters, so unlike Jet, comparisons here tell "Ñ" from
        /// "ñ" and "Á" from "á".
        /// </summary>
        static readonly string[,] TypeMap =   // Jet DDL type -> SQLite declared type (read back by TypeOf)
        {
            { "CHAR|VARCHAR|NCHAR|NVARCHAR|TEXT|STRING|ALPHANUMERIC|LONGCHAR|LONGTEXT|MEMO|NOTE|NTEXT", "TEXT COLLATE NOCASE" },
            { "DOUBLE|FLOAT8|FLOAT4|FLOAT|REAL|SINGLE|NUMBER|IEEEDOUBLE|IEEESINGLE", "DOUBLE" },
            { "DECIMAL|DEC|NUMERIC|CURRENCY|MONEY", "DECIMAL" },
            { "DATETIME|DATE|TIME|TIMESTAMP", "DATETIME" },
            { "COUNTER|AUTOINCREMENT|IDENTITY", "INTEGER PRIMARY KEY AUTOINCREMENT" },
            { "INTEGER4|INTEGER|INT|LONG", "INTEGER" },
            { "SMALLINT|SHORT|INTEGER2|INTEGER1|TINYINT|BYTE", "SMALLINT" },
            { "BIT|YESNO|LOGICAL1|LOGICAL|BOOLEAN", "BIT" },
            { "OLEOBJECT|LONGBINARY|GENERAL|IMAGE|VARBINARY|BINARY", "BLOB" }
        };

        // Value of a connection string key ("a=b; c = \"d;e\""), case-insensitive; "" when absent.
        internal static string Key(string cs, string key)
        {
            int i = 0;
            while (i < cs.Length)
            {
                int eq = cs.IndexOf('=', i);
                if (eq < 0)
                    break;
                string k = cs.Substring(i, eq - i).Trim(' ', ';');
                int j = eq + 1;
                while (j < cs.Length && cs[j] == ' ')
                    j++;
                string v;
                if (j < cs.Length && (cs[j] == '"' || cs[j] == '\''))
                {
                    int end = cs.IndexOf(cs[j], j + 1);
                    if (end < 0)
                        end = cs.Length;
                    v = cs.Substring(j + 1, end - j - 1);
                    j = cs.IndexOf(';', Math.Min(end, cs.Length));
                }
                else
                {
                    int end = cs.IndexOf(';', j);
                    v = cs.Substring(j, (end < 0 ? cs.Length : end) - j).Trim();
                    j = end;
                }
                if (string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                    return v;
                if (j < 0)
                    break;
                i = j + 1;
            }
            return "";
        }

        internal static List<string> Translate(string jet)
        {
            var lits = new List<string>();
            string s = Mask(jet ?? "", lits);
            var list = new List<string>();
            Match m;
            if ((m = Regex.Match(s, @"^\s*ALTER\s+TABLE\s+(\[[^\]]*\]|\S+)\s+(ADD|DROP)\s+(?:COLUMN\s+)?(.*?)[\s;]*$", Ic)).Success)
            {
                bool add = m.Groups[2].Value.ToUpperInvariant() == "ADD";
                foreach (string part in SplitTop(m.Groups[3].Value))
                    list.Add("ALTER TABLE " + m.Groups[1].Value + (add ? " ADD COLUMN " + ColumnDef(part) : " DROP COLUMN " + part));
            }
            else if ((m = Regex.Match(s, @"^\s*CREATE\s+TABLE\s+(\[[^\]]*\]|[^\s(]+)\s*\((.*)\)[\s;]*$", Ic)).Success)
            {
                list.Add("CREATE TABLE " + m.Groups[1].Value + " (" + string.Join(", ", SplitTop(m.Groups[2].Value).ConvertAll(ColumnDef)) + ")");
            }
            else
            {
                // DISTINCTROW becomes DISTINCT, which compares only the selected columns, while
                // Jet compares whole rows of the underlying tables.
                s = Regex.Replace(s, @"\bDISTINCTROW\b", "DISTINCT", Ic);
                s = Regex.Replace(s, @"^(\s*DELETE)\s+\*\s+FROM\b", "$1 FROM", Ic);
                // Jet's & treats a Null operand as empty text, but SQLite's || gives Null when
                // either side is Null.
                s = s.Replace("&", "||");   // Jet string concatenation
                int k = 0;
                s = Regex.Replace(s, @"\?|(?<!@)@\w+", p => "@P" + k++);   // parameter marks, in order
                // TOP n PERCENT is read as TOP n, so it returns n rows rather than n percent of
                // them; Jet's TOP also keeps rows tied with the last one under ORDER BY, which
                // LIMIT does not.
                m = Regex.Match(s, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s+(\d+)\s+(?:PERCENT\s+)?", Ic);
                if (m.Success)
                    s = m.Groups[1].Value + s.Substring(m.Length).TrimEnd().TrimEnd(';') + " LIMIT " + m.Groups[2].Value;
                list.Add(s);
            }
            return list.ConvertAll(x => Regex.Replace(x, "\u0001(\\d+)\u0002", n => lits[int.Parse(n.Groups[1].Value)]));
        }

        // Replaces string and #date# literals by placeholders (so rewrites never touch them); "x" becomes 'x'.
        static string Mask(string s, List<string> lits)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                int j;
                if (c == '\'' || c == '"')
                {
                    var lit = new StringBuilder();
                    for (j = i + 1; j < s.Length; j++)
                    {
                        if (s[j] != c)
                            lit.Append(s[j]);
                        else if (j + 1 < s.Length && s[j + 1] == c)
                            lit.Append(s[++j]);
                        else
                            break;
                    }
                    sb.Append(Literal(lits, lit.ToString()));
                    i = j;
                }
                else if (c == '#' && (j = s.IndexOf('#', i + 1)) > i)
                {
                    string raw = s.Substring(i + 1, j - i - 1);
                    DateTime d;
                    // Date literals become quoted text, not date values, and text that does not
                    // parse as a date is kept as it is, where Jet would reject the statement.
                    sb.Append(Literal(lits, TryDate(raw, out d) ? DateText(d) : raw));
                    i = j;
                }
                else if (c == '[' && (j = s.IndexOf(']', i)) > i)
                {
                    sb.Append(s, i, j - i + 1);
                    i = j;
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        static string Literal(List<string> lits, string value)
        {
            lits.Add("'" + value.Replace("'", "''") + "'");
            return "\u0001" + (lits.Count - 1) + "\u0002";
        }

        static List<string> SplitTop(string s)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || (s[i] == ',' && depth == 0))
                {
                    string p = s.Substring(start, i - start).Trim();
                    if (p.Length > 0)
                        parts.Add(p);
                    start = i + 1;
                }
                else if (s[i] == '(')
                    depth++;
                else if (s[i] == ')')
                    depth--;
            }
            return parts;
        }

        static string ColumnDef(string def)
        {
            if (Regex.IsMatch(def, @"^(CONSTRAINT|PRIMARY|UNIQUE|FOREIGN|CHECK)\b", Ic))
                return def;
            Match m = Regex.Match(def, @"^(\[[^\]]*\]|[^\s\[(]+)\s*(.*)$", Ic);
            string name = m.Groups[1].Value, rest = m.Groups[2].Value;
            for (int i = 0; i < TypeMap.GetLength(0); i++)
            {
                Match t = Regex.Match(rest, @"^(?:" + TypeMap[i, 0] + @")\b\s*(\([^)]*\))?", Ic);
                if (t.Success)
                    return (name + " " + TypeMap[i, 1] + " " + rest.Substring(t.Length)).Trim();
            }
            return (name + " " + rest).Trim();
        }

        internal static bool TryDate(string raw, out DateTime d)
        {
            raw = (raw ?? "").Trim();
            return DateTime.TryParseExact(raw, DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out d)
                || DateTime.TryParse(raw, CultureInfo.CurrentCulture, DateTimeStyles.None, out d);
        }

        // How dates are stored: text that sorts and compares like the dates themselves.
        internal static string DateText(DateTime d)
        {
            return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", Inv);
        }

        // .NET type Jet gives for a declared column type; null when there is none (expressions).
        static Type TypeOf(string decl)
        {
            string d = (decl ?? "").ToUpperInvariant();
            if (d.Length == 0)
                return null;
            if (d.Contains("BIT") || d.Contains("BOOL"))
                return typeof(bool);
            if (d.Contains("BIGINT"))
                return typeof(long);
            if (d.Contains("INT"))
                return typeof(int);
            if (d.Contains("CHAR") || d.Contains("TEXT") || d.Contains("CLOB"))
                return typeof(string);
            if (d.Contains("BLOB"))
                return typeof(byte[]);
            if (d.Contains("DOUB") || d.Contains("FLOA") || d.Contains("REAL"))
                return typeof(double);
            if (d.Contains("DEC") || d.Contains("NUM") || d.Contains("MONEY"))
                return typeof(decimal);
            if (d.Contains("DATE") || d.Contains("TIME"))
                return typeof(DateTime);
            return null;
        }

        // Type of an expression column, from the values it holds (COUNT -> int, SUM of doubles -> double, MAX(date) -> DateTime).
        static Type Infer(List<object[]> rows, int i)
        {
            bool str = false, dbl = false, lng = false, dates = true;
            Type other = null;
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v == null || v is DBNull)
                    continue;
                if (v is string)
                {
                    str = true;
                    dates &= IsoDate.IsMatch((string)v);
                }
                else if (v is long)
                    lng = true;
                else if (v is double)
                    dbl = true;
                else
                    other = v.GetType();
            }
            if (str)
                return dates && !dbl && !lng && other == null ? typeof(DateTime) : typeof(string);
            if (other != null && !dbl && !lng)
                return other;
            return dbl ? typeof(double) : lng ? typeof(int) : typeof(object);
        }

        internal static DataTable Read(SqliteDataReader r)
        {
            var t = new DataTable();
            int n = r.FieldCount;
            var types = new Type[n];
            for (int i = 0; i < n; i++)
                types[i] = TypeOf(r.GetDataTypeName(i));
            var rows = new List<object[]>();
            while (r.Read())
            {
                var v = new object[n];
                for (int i = 0; i < n; i++)
                {
                    try { v[i] = r.GetValue(i); }
                    catch (Exception)   // e.g. a DATE column holding text that is no date
                    {
                        try { v[i] = r.GetString(i); }
                        catch (Exception) { v[i] = DBNull.Value; }
                    }
                }
                rows.Add(v);
            }
            for (int i = 0; i < n; i++)
            {
                Type type = types[i] ?? Infer(rows, i);
                if (type == typeof(int) && rows.Exists(v => v[i] is long && ((long)v[i] > int.MaxValue || (long)v[i] < int.MinValue)))
                    type = typeof(long);
                string name = r.GetName(i);
                // SQLite names an unaliased expression by its own text, such as SUM(x), so only a
                // nameless column gets an Expr name; Jet names every unaliased expression
                // Expr1000, Expr1001 and so on.
                if (string.IsNullOrEmpty(name))
                    name = "Expr" + (1000 + i);
                string unique = name;
                for (int k = 1; t.Columns.Contains(unique); k++)
                    unique = name + k;
                t.Columns.Add(unique, type);
            }
            t.BeginLoadData();
            foreach (object[] v in rows)
            {
                for (int i = 0; i < n; i++)
                    v[i] = Coerce(v[i], t.Columns[i].DataType);
                t.Rows.Add(v);
            }
            t.EndLoadData();
            return t;
        }

        static object Coerce(object v, Type type)
        {
            if (v == null || v is DBNull)
                return DBNull.Value;
            if (type.IsInstanceOfType(v))
                return v;
            try
            {
                DateTime d;
                if (type == typeof(DateTime))
                    return TryDate(Convert.ToString(v, Inv), out d) ? (object)d : DBNull.Value;
                if (type == typeof(byte[]))
                    return v is string ? Encoding.UTF8.GetBytes((string)v) : (object)DBNull.Value;
                if (type == typeof(string))
                    return Text(v);
                return Convert.ChangeType(v, type, Inv);
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        internal static string Text(object v)
        {
            return v is double ? ((double)v).ToString("R", Inv) : v is DateTime ? DateText((DateTime)v) : Convert.ToString(v, Inv);
        }

        // A value as SQLite stores it: dates as their text, yes/no as 1/0.
        internal static object SqliteValue(object v)
        {
            return v is DateTime ? DateText((DateTime)v) : v is bool ? ((bool)v ? 1 : 0) : v;
        }

        // Creates table `name` in db with the columns and rows of t (used for .dbf files).
        internal static void Load(SqliteConnection db, string name, DataTable t)
        {
            var cols = new List<string>();
            var pars = new List<string>();
            foreach (DataColumn c in t.Columns)
            {
                Type ty = c.DataType;
                cols.Add("[" + c.ColumnName + "] " + (ty == typeof(double) ? "DOUBLE" : ty == typeof(DateTime) ? "DATE" : ty == typeof(bool) ? "BIT"
                    : ty == typeof(int) ? "INTEGER" : ty == typeof(decimal) ? "DECIMAL" : ty == typeof(byte[]) ? "BLOB" : "TEXT COLLATE NOCASE"));
                pars.Add("@p" + pars.Count);
            }
            using (var cmd = new SqliteCommand("CREATE TABLE [" + name + "] (" + string.Join(", ", cols) + ")", db))
                cmd.ExecuteNonQuery();
            using (SqliteTransaction tx = db.BeginTransaction())
            using (var cmd = new SqliteCommand("INSERT INTO [" + name + "] VALUES (" + string.Join(", ", pars) + ")", db, tx))
            {
                foreach (string p in pars)
                    cmd.Parameters.Add(new SqliteParameter(p));
                foreach (DataRow row in t.Rows)
                {
                    for (int i = 0; i < pars.Count; i++)
                        cmd.Parameters[i].Value = SqliteValue(row[i]);
                    cmd.ExecuteNonQuery();
                }
                tx.Commit();
            }
        }

        internal static void RegisterFunctions()
        {
            // Only YEAR, MONTH, DAY and MID are added, so other Jet functions with no SQLite
            // counterpart, such as Nz or Left, fail as unknown functions.
            foreach (Type f in new[] { typeof(FnYear), typeof(FnMonth), typeof(FnDay), typeof(FnMid) })
                SqliteFunction.RegisterFunction(f);
        }
    }

    internal abstract class JetFunction : SqliteFunction
    {
        protected static bool Null(object v) { return v == null || v is DBNull; }

        protected static object DatePart(object v, int part)
        {
            DateTime d;
            if (Null(v) || !Jet.TryDate(Jet.Text(v), out d))
                return DBNull.Value;
            return part == 0 ? d.Year : part == 1 ? d.Month : d.Day;
        }
    }

    [SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class FnYear : JetFunction { public override object Invoke(object[] a) { return DatePart(a[0], 0); } }

    [SqliteFunction(Name = "MONTH", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class FnMonth : JetFunction { public override object Invoke(object[] a) { return DatePart(a[0], 1); } }

    [SqliteFunction(Name = "DAY", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal sealed class FnDay : JetFunction { public override object Invoke(object[] a) { return DatePart(a[0], 2); } }

    // MID(s, start[, length]), 1-based; numbers become text as Jet writes them (1010100, not 1010100.0).
    [SqliteFunction(Name = "MID", Arguments = -1, FuncType = FunctionType.Scalar)]
    internal sealed class FnMid : JetFunction
    {
        public override object Invoke(object[] a)
        {
            if (a.Length < 2 || Null(a[0]) || Null(a[1]))
                return DBNull.Value;
            string s = Jet.Text(a[0]);
            // A start below 1 is treated as 1 and a negative length as 0, while Jet's Mid raises
            // an error for either.
            int start = Math.Max(0, Convert.ToInt32(a[1]) - 1);
            if (start >= s.Length)
                return "";
            int len = a.Length > 2 && !Null(a[2]) ? Convert.ToInt32(a[2]) : s.Length;
            return s.Substring(start, Math.Max(0, Math.Min(len, s.Length - start)));
        }
    }
}
