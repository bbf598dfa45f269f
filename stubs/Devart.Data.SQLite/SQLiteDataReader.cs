// Stand-in for the Devart.Data.SQLite provider, which is not served. It offers only the members
// the project calls and hands the work on to System.Data.SQLite 2.0.4 (see README, "Stubs").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Sds = System.Data.SQLite;

namespace Devart.Data.SQLite
{
    /// <summary>
    /// A reader over a System.Data.SQLite reader. Each row's values are taken as SQLite stores
    /// them (integer, real, text, blob or null). GetString gives any value as text; columns can also
    /// be read by name, matched without regard to case. A page reader holds its page of rows.
    /// </summary>
    public class SQLiteDataReader : DbDataReader
    {
        private readonly Sds.SQLiteCommand command;
        private readonly Sds.SQLiteDataReader inner;
        private Queue<object[]> page;
        private object[] current;
        private bool closed;

        internal SQLiteDataReader(Sds.SQLiteCommand command, Sds.SQLiteDataReader inner)
        {
            this.command = command;
            this.inner = inner;
        }

        /// <summary>
        /// Skips startRecord rows, keeps the next maxRecords rows and counts the rest; returns the
        /// number of rows of the whole result.
        /// </summary>
        internal int LoadPage(int startRecord, int maxRecords)
        {
            page = new Queue<object[]>();
            int count = 0;
            while (ReadInner())
            {
                if (count >= startRecord && page.Count < maxRecords)
                    page.Enqueue(current);
                count++;
            }
            current = null;
            return count;
        }

        private bool ReadInner()
        {
            try
            {
                if (!inner.Read())
                    return false;
                current = new object[inner.FieldCount];
                for (int i = 0; i < current.Length; i++)
                    current[i] = StoredValue(i);
                return true;
            }
            catch (Sds.SQLiteException e) { throw new SQLiteException(e); }
        }

        private object StoredValue(int i)
        {
            switch (inner.GetFieldAffinity(i))
            {
                case Sds.TypeAffinity.Null: return DBNull.Value;
                case Sds.TypeAffinity.Int64: return inner.GetInt64(i);
                case Sds.TypeAffinity.Double: return inner.GetDouble(i);
                case Sds.TypeAffinity.Blob: return inner.GetValue(i);
                default: return inner.GetString(i);
            }
        }

        public override bool Read()
        {
            if (page == null)
                return ReadInner();
            current = page.Count > 0 ? page.Dequeue() : null;
            return current != null;
        }

        private object Value(int ordinal)
        {
            if (current == null)
                throw new InvalidOperationException("No current row.");
            return current[ordinal];
        }

        public override int FieldCount { get { return inner.FieldCount; } }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < FieldCount; i++)
                if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
                    return i;
            throw new IndexOutOfRangeException(name);
        }

        public override object GetValue(int ordinal) { return Value(ordinal); }
        public object GetValue(string name) { return Value(GetOrdinal(name)); }

        /// <summary>The value as text; null gives an empty string.</summary>
        public override string GetString(int ordinal)
        {
            object v = Value(ordinal);
            if (v is DBNull) return string.Empty;
            if (v is byte[] bytes) return BitConverter.ToString(bytes).Replace("-", "");
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public override bool GetBoolean(int ordinal)
        {
            object v = Value(ordinal);
            if (v is string s && long.TryParse(s, out long n)) return n != 0;
            return Convert.ToBoolean(v, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(string name) { return GetBoolean(GetOrdinal(name)); }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++)
                values[i] = Value(i);
            return n;
        }

        public override object this[int ordinal] { get { return Value(ordinal); } }
        public override object this[string name] { get { return Value(GetOrdinal(name)); } }
        public override bool IsDBNull(int ordinal) { return Value(ordinal) is DBNull; }
        public override byte GetByte(int ordinal) { return Convert.ToByte(Value(ordinal), CultureInfo.InvariantCulture); }
        public override char GetChar(int ordinal) { return Convert.ToChar(Value(ordinal), CultureInfo.InvariantCulture); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(Value(ordinal), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(Value(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(Value(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(Value(ordinal), CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int ordinal) { object v = Value(ordinal); return v is byte[] b ? new Guid(b) : new Guid(Convert.ToString(v)); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(Value(ordinal), CultureInfo.InvariantCulture); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(Value(ordinal), CultureInfo.InvariantCulture); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(Value(ordinal), CultureInfo.InvariantCulture); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var bytes = (byte[])Value(ordinal);
            if (buffer == null) return bytes.Length;
            int n = (int)Math.Max(0, Math.Min(length, bytes.Length - dataOffset));
            Array.Copy(bytes, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        /// <summary>A SQLite column may hold values of any storage class, so its type is object.</summary>
        public override Type GetFieldType(int ordinal) { return typeof(object); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        /// <summary>
        /// The inner provider names a schema that SQLite's SQL does not know; it is left out so
        /// that built commands name "catalog"."table".
        /// </summary>
        public override DataTable GetSchemaTable()
        {
            DataTable schema = inner.GetSchemaTable();
            if (schema.Columns.Contains(SchemaTableColumn.BaseSchemaName))
                foreach (DataRow row in schema.Rows)
                    row[SchemaTableColumn.BaseSchemaName] = DBNull.Value;
            // When the select leaves its table's key out (the inner provider adds it hidden), the
            // columns it reads stand as the key, so that a command builder builds an update for
            // the table, as Devart's does: the update finds its row by the values that were read.
            bool hasHidden = schema.Columns.Contains(SchemaTableOptionalColumn.IsHidden);
            bool keyHidden = false, keyRead = false;
            foreach (DataRow row in schema.Rows)
                if (true.Equals(row[SchemaTableColumn.IsKey]))
                {
                    if (hasHidden && true.Equals(row[SchemaTableOptionalColumn.IsHidden])) keyHidden = true;
                    else keyRead = true;
                }
            if (keyHidden && !keyRead)
                foreach (DataRow row in schema.Rows)
                    row[SchemaTableColumn.IsKey] = !true.Equals(row[SchemaTableOptionalColumn.IsHidden])
                        && !string.IsNullOrEmpty(row[SchemaTableColumn.BaseTableName] as string);
            return schema;
        }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }

        public override bool NextResult()
        {
            page = null;
            current = null;
            try { return inner.NextResult(); }
            catch (Sds.SQLiteException e) { throw new SQLiteException(e); }
        }

        public override int Depth { get { return 0; } }
        public override bool HasRows { get { return page != null ? page.Count > 0 || current != null : inner.HasRows; } }
        public override bool IsClosed { get { return closed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }

        public override void Close()
        {
            if (closed) return;
            closed = true;
            inner.Dispose();
            command.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
