// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0), which exists only on 32-bit
// Windows. It holds only what DBAccessor calls and hands the work on to SQLite
// (Microsoft.Data.Sqlite): the Data Source of the Jet connection string is opened as a SQLite
// database file, and the Jet SQL that the program sends is turned into SQLite's.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : SqliteConnection
    {
        public OleDbConnection(string connectionString)
            : base(ToSqlite(connectionString))
        {
        }

        private static string ToSqlite(string jetConnectionString)
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder { ConnectionString = jetConnectionString };
            string source = ((string)jet["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
            // ReadWrite: like Jet, a missing database file is an error, not a new database.
            return new SqliteConnectionStringBuilder { DataSource = source, Mode = SqliteOpenMode.ReadWrite }.ToString();
        }
    }

    public class OleDbCommand : SqliteCommand
    {
        // A string literal (left as it is) or a Jet date literal between # delimiters.
        private static readonly Regex Literal = new Regex("'(?:[^']|'')*'|#([^#]*)#");

        public override string CommandText
        {
            get { return base.CommandText; }
            set { base.CommandText = ToSqlite(value); }
        }

        public new OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(base.ExecuteReader());
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(base.ExecuteReader(behavior));
        }

        /// <summary>
        /// "DELETE * FROM" becomes "DELETE FROM"; a date literal, which Jet reads month first
        /// whatever the culture, becomes the text form in which Microsoft.Data.Sqlite stores
        /// DateTime values.
        /// </summary>
        private static string ToSqlite(string jetSql)
        {
            string sql = Regex.Replace(jetSql ?? string.Empty, @"^\s*DELETE\s+\*\s+FROM", "DELETE FROM", RegexOptions.IgnoreCase);
            return Literal.Replace(sql, m => !m.Groups[1].Success ? m.Value
                : "'" + DateTime.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'");
        }
    }

    /// <summary>
    /// Wraps the SQLite reader and hands every call on to it.
    /// </summary>
    public class OleDbDataReader : DbDataReader
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public override DataTable GetSchemaTable() { return reader.GetSchemaTable(); }
        public override Type GetFieldType(int ordinal) { return reader.GetFieldType(ordinal); }
        public override object GetValue(int ordinal) { return reader.GetValue(ordinal); }
        public override int GetValues(object[] values) { return reader.GetValues(values); }
        public override object this[int ordinal] { get { return reader[ordinal]; } }
        public override object this[string name] { get { return reader[name]; } }
        public override int Depth { get { return reader.Depth; } }
        public override int FieldCount { get { return reader.FieldCount; } }
        public override bool HasRows { get { return reader.HasRows; } }
        public override bool IsClosed { get { return reader.IsClosed; } }
        public override int RecordsAffected { get { return reader.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return reader.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return reader.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return reader.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return reader.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return reader.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return reader.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return reader.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return reader.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return reader.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return reader.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return reader.GetOrdinal(name); }
        public override string GetString(int ordinal) { return reader.GetString(ordinal); }
        public override bool IsDBNull(int ordinal) { return reader.IsDBNull(ordinal); }
        public override bool NextResult() { return reader.NextResult(); }
        public override bool Read() { return reader.Read(); }
        public override IEnumerator GetEnumerator() { return reader.GetEnumerator(); }
        public override void Close() { reader.Close(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                reader.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
