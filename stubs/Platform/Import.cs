// Stand-in of the host platform (not STOR's code): the file-to-SQL converters of the import: they load DBF files
// (dBase III and its FoxPro/Clipper variants) or Excel workbooks into tables of a database schema (idb.*), inside
// the transaction of the running process, for the import procedures to read.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Npgsql;

namespace VCLib.Tools
{
    /// <summary>A file to load and the table (in ConverterParam.SQLSchemaName) it goes to.</summary>
    public class FileToSQLItem
    {
        public FileToSQLItem(string filePath, string tableName)
        {
            FilePath = filePath;
            TableName = tableName;
        }

        public string FilePath { get; set; }
        /// <summary>The table's name without schema; files with the same table name are appended to one table.</summary>
        public string TableName { get; set; }

        public override string ToString() => FilePath + " -> " + TableName;
    }

    /// <summary>What to load and where: DBF files by default.</summary>
    public class ConverterParam
    {
        public List<FileToSQLItem> FilePaths { get; set; } = new List<FileToSQLItem>();
        /// <summary>The code page of files whose header names none.</summary>
        public Encoding DefaultEncoding { get; set; }
        /// <summary>Drop each target table before loading (once per run; the files of one table are then appended).</summary>
        public bool DropExistingTables { get; set; }
        /// <summary>Load with COPY instead of one INSERT per row.</summary>
        public bool IsBulkLoad { get; set; }
        /// <summary>The schema of the tables (made if missing).</summary>
        public string SQLSchemaName { get; set; }
        /// <summary>When set, a varchar column of this name gets the name of the file each row came from.</summary>
        public string FileNameColumn { get; set; }
        /// <summary>The transaction (and so the connection) to load in.</summary>
        public IDbTransaction Transaction { get; set; }
        /// <summary>The database of the transaction's connection.</summary>
        public string SQLDbName { get; set; }
    }

    /// <summary>What to load from Excel workbooks (.xls, .xlsx).</summary>
    public class XLSConverterParam : ConverterParam
    {
        /// <summary>The first row of a sheet holds the column names.</summary>
        public bool FirstRowIsHeader { get; set; } = true;
    }

    /// <summary>Loads the files of a ConverterParam into their tables.</summary>
    public abstract class Converter
    {
        /// <summary>A table read from a file: its columns and rows.</summary>
        protected sealed class SourceTable
        {
            public string TableName;
            public List<SourceColumn> Columns = new List<SourceColumn>();
            public List<object[]> Rows = new List<object[]>();
        }

        protected sealed class SourceColumn
        {
            public string Name;
            /// <summary>The column's SQL type (varchar(10), numeric, date, boolean, ...).</summary>
            public string SqlType;
        }

        protected Converter(ConverterParam param)
        {
            Param = param ?? throw new ArgumentNullException(nameof(param));
        }

        public ConverterParam Param { get; }

        /// <summary>The tables the converter loaded, with their row counts.</summary>
        public Dictionary<string, int> Loaded { get; } = new Dictionary<string, int>();

        /// <summary>Reads the tables of one file.</summary>
        protected abstract IEnumerable<SourceTable> Read(FileToSQLItem item);

        /// <summary>Loads every file into its table, in the given transaction (else in a transaction of its own).</summary>
        public void Start()
        {
            var transaction = Param.Transaction as NpgsqlTransaction;
            if (Param.Transaction != null && transaction == null)
                throw new NotSupportedException("Only PostgreSQL transactions are supported.");
            NpgsqlConnection own = null;
            try
            {
                if (transaction == null)
                {
                    own = new NpgsqlConnection(GEst.Common.Database.Db.ConnectionString);
                    own.Open();
                    transaction = own.BeginTransaction();
                }
                var connection = transaction.Connection;
                var schema = string.IsNullOrEmpty(Param.SQLSchemaName) ? "public" : Param.SQLSchemaName;
                Execute(connection, transaction, $"CREATE SCHEMA IF NOT EXISTS {Quote(schema)}");
                var dropped = new HashSet<string>();
                foreach (var item in Param.FilePaths ?? new List<FileToSQLItem>())
                {
                    var fileName = Path.GetFileName(item.FilePath);
                    foreach (var table in Read(item))
                    {
                        var tableName = Name(table.TableName);
                        var qualified = Quote(schema) + "." + Quote(tableName);
                        if (Param.DropExistingTables && dropped.Add(tableName))
                            Execute(connection, transaction, $"DROP TABLE IF EXISTS {qualified}");
                        var columns = table.Columns.Select(c => (name: c.Name, type: c.SqlType)).ToList();
                        if (!string.IsNullOrEmpty(Param.FileNameColumn))
                            columns.Add((Name(Param.FileNameColumn), "varchar"));
                        Execute(connection, transaction,
                            $"CREATE TABLE IF NOT EXISTS {qualified} ({string.Join(", ", columns.Select(c => Quote(c.name) + " " + c.type))})");
                        foreach (var c in columns)
                            Execute(connection, transaction, $"ALTER TABLE {qualified} ADD COLUMN IF NOT EXISTS {Quote(c.name)} {c.type}");
                        var rows = string.IsNullOrEmpty(Param.FileNameColumn)
                            ? table.Rows
                            : table.Rows.Select(r => r.Concat(new object[] { fileName }).ToArray()).ToList();
                        if (Param.IsBulkLoad)
                            Copy(connection, qualified, columns.Select(c => c.name).ToList(), rows);
                        else
                            Insert(connection, transaction, qualified, columns.Select(c => c.name).ToList(), rows);
                        Loaded[qualified] = (Loaded.TryGetValue(qualified, out var n) ? n : 0) + rows.Count;
                    }
                }
                if (own != null)
                    transaction.Commit();
            }
            finally
            {
                own?.Dispose();
            }
        }

        private static void Execute(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql)
        {
            using (var command = new NpgsqlCommand(sql, connection, transaction))
                command.ExecuteNonQuery();
        }

        /// <summary>COPY ... FROM STDIN in text format: PostgreSQL converts each value to its column's type.</summary>
        private static void Copy(NpgsqlConnection connection, string table, List<string> columns, List<object[]> rows)
        {
            using (var writer = connection.BeginTextImport($"COPY {table} ({string.Join(", ", columns.Select(Quote))}) FROM STDIN"))
                foreach (var row in rows)
                {
                    writer.Write(string.Join("\t", row.Select(CopyText)));
                    writer.Write("\n");
                }
        }

        private static string CopyText(object value)
        {
            if (value == null || value is DBNull) return "\\N";
            string text;
            switch (value)
            {
                case DateTime d: text = d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture); break;
                case bool b: text = b ? "true" : "false"; break;
                case IFormattable f: text = f.ToString(null, CultureInfo.InvariantCulture); break;
                default: text = value.ToString(); break;
            }
            var escaped = new StringBuilder(text.Length);
            foreach (var ch in text)
                switch (ch)
                {
                    case '\\': escaped.Append("\\\\"); break;
                    case '\t': escaped.Append("\\t"); break;
                    case '\n': escaped.Append("\\n"); break;
                    case '\r': escaped.Append("\\r"); break;
                    case '\0': break;
                    default: escaped.Append(ch); break;
                }
            return escaped.ToString();
        }

        /// <summary>One INSERT per row, the values as parameters.</summary>
        private static void Insert(NpgsqlConnection connection, NpgsqlTransaction transaction, string table, List<string> columns, List<object[]> rows)
        {
            var sql = $"INSERT INTO {table} ({string.Join(", ", columns.Select(Quote))}) VALUES ({string.Join(", ", columns.Select((c, i) => "@p" + i))})";
            using (var command = new NpgsqlCommand(sql, connection, transaction))
            {
                foreach (var row in rows)
                {
                    command.Parameters.Clear();
                    for (int i = 0; i < columns.Count; i++)
                        command.Parameters.AddWithValue("p" + i, i < row.Length && row[i] is string s ? s.Replace("\0", "") : (i < row.Length ? row[i] ?? DBNull.Value : DBNull.Value));
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>A column or table name as PostgreSQL would fold it (lower case), without characters that cannot stand in one.</summary>
        protected static string Name(string name)
        {
            var text = new string((name ?? "").Trim().ToLowerInvariant().Select(ch => char.IsLetterOrDigit(ch) || ch == '_' ? ch : '_').ToArray());
            return text.Length == 0 ? "f" : text;
        }

        /// <summary>Unique column names for a table (a repeated name gets _2, _3 ...).</summary>
        protected static List<string> UniqueNames(IEnumerable<string> names)
        {
            var seen = new HashSet<string>();
            var result = new List<string>();
            int i = 0;
            foreach (var raw in names)
            {
                i++;
                var name = string.IsNullOrWhiteSpace(raw) ? "f" + i : Name(raw);
                var unique = name;
                for (int n = 2; !seen.Add(unique); n++)
                    unique = name + "_" + n;
                result.Add(unique);
            }
            return result;
        }

        protected static string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";
    }

    /// <summary>Loads DBF files: one table per file, the DBF's fields as columns.</summary>
    public class DBFConverter : Converter
    {
        public DBFConverter(ConverterParam param) : base(param) { }

        protected override IEnumerable<SourceTable> Read(FileToSQLItem item)
        {
            var dbf = DbfFile.Read(File.ReadAllBytes(item.FilePath), Param.DefaultEncoding);
            var table = new SourceTable { TableName = item.TableName };
            var names = UniqueNames(dbf.Fields.Select(f => f.Name));
            for (int i = 0; i < dbf.Fields.Count; i++)
                table.Columns.Add(new SourceColumn { Name = names[i], SqlType = dbf.Fields[i].SqlType });
            table.Rows.AddRange(dbf.Records);
            yield return table;
        }
    }

    /// <summary>
    /// Loads Excel workbooks (.xls, .xlsx) through the ExcelDataReader library: each sheet with data is one table (the
    /// first one the item's table, the others the item's table with the sheet's name after it); column types follow
    /// the cells' values.
    /// </summary>
    public class XLSConverter : Converter
    {
        public XLSConverter(XLSConverterParam param) : base(param) { }

        protected override IEnumerable<SourceTable> Read(FileToSQLItem item)
        {
            var header = ((XLSConverterParam)Param).FirstRowIsHeader;
            var sheets = new List<(string name, List<object[]> rows)>();
            using (var stream = File.OpenRead(item.FilePath))
            using (var reader = OpenWorkbook(stream))
            {
                do
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        rows.Add(row);
                    }
                    var name = reader.GetType().GetProperty("Name")?.GetValue(reader) as string;
                    sheets.Add((name ?? "sheet" + (sheets.Count + 1), rows));
                } while (reader.NextResult());
            }
            bool first = true;
            foreach (var (sheetName, allRows) in sheets)
            {
                var rows = allRows.Where(r => r.Any(v => v != null && !(v is string s && s.Trim().Length == 0))).ToList();
                if (rows.Count == 0) continue;
                int width = rows.Max(r => r.Length);
                var headerRow = header ? rows[0] : new object[0];
                var data = header ? rows.Skip(1).ToList() : rows;
                var table = new SourceTable { TableName = first ? item.TableName : item.TableName + "_" + sheetName };
                first = false;
                var names = UniqueNames(Enumerable.Range(0, width).Select(i => i < headerRow.Length ? Convert.ToString(headerRow[i], CultureInfo.InvariantCulture) : null));
                for (int i = 0; i < width; i++)
                {
                    var values = data.Select(r => i < r.Length ? r[i] : null).Where(v => v != null).ToList();
                    string type =
                        values.Count > 0 && values.All(v => v is double || v is decimal || v is int || v is long || v is float) ? "numeric"
                        : values.Count > 0 && values.All(v => v is DateTime) ? "timestamp"
                        : values.Count > 0 && values.All(v => v is bool) ? "boolean"
                        : "text";
                    table.Columns.Add(new SourceColumn { Name = names[i], SqlType = type });
                }
                foreach (var r in data)
                {
                    var row = new object[width];
                    for (int i = 0; i < width; i++)
                    {
                        var v = i < r.Length ? r[i] : null;
                        row[i] = table.Columns[i].SqlType == "text" && v != null && !(v is string)
                            ? (v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v.ToString())
                            : v;
                    }
                    table.Rows.Add(row);
                }
                yield return table;
            }
        }

        /// <summary>ExcelReaderFactory.CreateReader(stream): the reader of the workbook, whatever its format.</summary>
        private static IDataReader OpenWorkbook(Stream stream)
        {
            Assembly library;
            try { library = Assembly.Load("ExcelDataReader"); }
            catch (FileNotFoundException e) { throw new NotSupportedException("Reading Excel files needs the ExcelDataReader library next to the platform.", e); }
            var factory = library.GetType("ExcelDataReader.ExcelReaderFactory", true);
            var create = factory.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(m => m.Name == "CreateReader" && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType == typeof(Stream));
            try
            {
                return (IDataReader)create.Invoke(null, new object[] { stream, null });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }
    }

    /// <summary>A DBF file read whole: its fields and its (not deleted) records.</summary>
    internal sealed class DbfFile
    {
        internal sealed class Field
        {
            public string Name;
            public char Type;
            public int Length;
            public int Decimals;

            public string SqlType
            {
                get
                {
                    switch (Type)
                    {
                        case 'C': return Length > 0 ? $"varchar({Length})" : "varchar";
                        case 'N':
                        case 'F':
                        case 'Y': return "numeric";
                        case 'D': return "date";
                        case 'L': return "boolean";
                        case 'I':
                        case '+': return "integer";
                        case 'B':
                        case 'O': return "double precision";
                        case 'T':
                        case '@': return "timestamp";
                        default: return "text";
                    }
                }
            }
        }

        public List<Field> Fields { get; } = new List<Field>();
        public List<object[]> Records { get; } = new List<object[]>();
        public Encoding Encoding { get; private set; }

        /// <summary>Code pages by the language driver byte of the header.</summary>
        private static readonly Dictionary<byte, int> codePages = new Dictionary<byte, int>
        {
            [0x01] = 437, [0x02] = 850, [0x03] = 1252, [0x08] = 865, [0x09] = 437, [0x0A] = 850, [0x0B] = 437,
            [0x0D] = 437, [0x0E] = 850, [0x0F] = 437, [0x10] = 850, [0x11] = 437, [0x12] = 850, [0x13] = 932,
            [0x14] = 850, [0x15] = 437, [0x16] = 850, [0x17] = 865, [0x18] = 437, [0x19] = 437, [0x1A] = 850,
            [0x1B] = 437, [0x1C] = 863, [0x1D] = 850, [0x1F] = 852, [0x22] = 852, [0x23] = 852, [0x24] = 860,
            [0x25] = 850, [0x26] = 866, [0x37] = 850, [0x40] = 852, [0x4D] = 936, [0x4E] = 949, [0x4F] = 950,
            [0x50] = 874, [0x57] = 1252, [0x58] = 1252, [0x59] = 1252, [0x64] = 852, [0x65] = 866, [0x66] = 865,
            [0x67] = 861, [0x6A] = 737, [0x6B] = 857, [0x6C] = 863, [0x78] = 950, [0x79] = 949, [0x7A] = 936,
            [0x7B] = 932, [0x7C] = 874, [0x7D] = 1255, [0x7E] = 1256, [0x86] = 737, [0x87] = 852, [0x88] = 857,
            [0xC8] = 1250, [0xC9] = 1251, [0xCA] = 1254, [0xCB] = 1253, [0xCC] = 1257,
        };

        /// <summary>
        /// Reads a DBF: the header (version, record count, header and record length, language driver), the 32-byte
        /// field descriptors up to 0x0D, then the fixed-length records (a first byte '*' marks a deleted one).
        /// </summary>
        public static DbfFile Read(byte[] data, Encoding defaultEncoding)
        {
            if (data.Length < 33)
                throw new InvalidDataException("The file is too short to be a DBF file.");
            var dbf = new DbfFile();
            byte version = data[0];
            int recordCount = BitConverter.ToInt32(data, 4);
            int headerLength = BitConverter.ToUInt16(data, 8);
            int recordLength = BitConverter.ToUInt16(data, 10);
            byte languageDriver = data[29];
            dbf.Encoding = languageDriver != 0 && codePages.TryGetValue(languageDriver, out var cp)
                ? Encoding.GetEncoding(cp)
                : defaultEncoding ?? Encoding.Default;
            bool foxPro = version == 0x30 || version == 0x31 || version == 0x32 || version == 0xF5;

            int offset = 1;
            var offsets = new List<int>();
            for (int pos = 32; pos + 32 <= data.Length && pos < headerLength && data[pos] != 0x0D; pos += 32)
            {
                int nameLength = 0;
                while (nameLength < 11 && data[pos + nameLength] != 0) nameLength++;
                var field = new Field
                {
                    Name = dbf.Encoding.GetString(data, pos, nameLength).Trim(),
                    Type = char.ToUpperInvariant((char)data[pos + 11]),
                    Length = data[pos + 16],
                    Decimals = data[pos + 17],
                };
                if (field.Type == 'C' && field.Decimals > 0 && !foxPro)
                {
                    // Clipper and FoxBASE keep the high byte of a long character field's length in the decimals byte.
                    field.Length += field.Decimals * 256;
                    field.Decimals = 0;
                }
                dbf.Fields.Add(field);
                offsets.Add(offset);
                offset += field.Length;
            }
            if (dbf.Fields.Count == 0)
                throw new InvalidDataException("The DBF file has no fields.");
            if (recordLength < offset)
                recordLength = offset;

            for (int r = 0; r < recordCount; r++)
            {
                int start = headerLength + r * recordLength;
                if (start >= data.Length || data[start] == 0x1A) break;
                if (start + offset > data.Length) break;
                if (data[start] == (byte)'*') continue;
                var values = new object[dbf.Fields.Count];
                for (int f = 0; f < dbf.Fields.Count; f++)
                    values[f] = dbf.Value(dbf.Fields[f], data, start + offsets[f], foxPro);
                dbf.Records.Add(values);
            }
            return dbf;
        }

        private object Value(Field field, byte[] data, int at, bool foxPro)
        {
            switch (field.Type)
            {
                case 'C':
                    return Encoding.GetString(data, at, field.Length).TrimEnd(' ', '\0');
                case 'N':
                case 'F':
                    {
                        var text = Encoding.ASCII.GetString(data, at, field.Length).Trim().Replace(',', '.');
                        if (text.Length == 0 || text.IndexOf('*') >= 0 || text == "." || text == "-") return null;
                        return decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (object)d
                            : double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var g) ? (object)(decimal)g : null;
                    }
                case 'D':
                    {
                        var text = Encoding.ASCII.GetString(data, at, field.Length).Trim();
                        if (text.Length < 8 || text.Trim('0').Length == 0) return null;
                        return DateTime.TryParseExact(text.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                            ? (object)date : null;
                    }
                case 'L':
                    switch ((char)data[at])
                    {
                        case 'T': case 't': case 'Y': case 'y': return true;
                        case 'F': case 'f': case 'N': case 'n': return false;
                        default: return null;
                    }
                case 'I':
                case '+':
                    return field.Length >= 4 ? (object)BitConverter.ToInt32(data, at) : null;
                case 'Y':
                    return field.Length >= 8 ? (object)(BitConverter.ToInt64(data, at) / 10000m) : null;
                case 'B':
                    return foxPro && field.Length >= 8 ? (object)BitConverter.ToDouble(data, at) : null;
                case 'O':
                    return field.Length >= 8 ? (object)BitConverter.ToDouble(data, at) : null;
                case 'T':
                    {
                        if (field.Length < 8) return null;
                        int julianDay = BitConverter.ToInt32(data, at);
                        int milliseconds = BitConverter.ToInt32(data, at + 4);
                        if (julianDay == 0) return null;
                        return new DateTime(1970, 1, 1).AddDays(julianDay - 2440588).AddMilliseconds(milliseconds);
                    }
                case '@':
                    // A dBase 7 timestamp: not read (the files this loads are dBase III and FoxPro ones).
                    return null;
                case 'M':
                case 'G':
                case 'P':
                    // The value is a block of the memo file (.dbt/.fpt), which does not come with the table.
                    return null;
                default:
                    return Encoding.GetString(data, at, field.Length).TrimEnd(' ', '\0');
            }
        }
    }
}
