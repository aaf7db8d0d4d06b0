// Stand-in for the Windows-only Visual FoxPro OLE DB provider: reads the .dbf tables itself.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        public string ConnectionString;
        /// <summary>
        /// Open does nothing in this stub, while the real provider opens a connection and fails on
        /// a bad connection string.
        /// </summary>
        public void Open() { }
        public void Close() { }
    }

    public class OleDbCommand
    {
        public OleDbParameterCollection Parameters = new();
    }

    public class OleDbParameterCollection : List<object>
    {
        public void AddWithValue(string name, object value) => Add(value);
    }

    public class OleDbDataAdapter(string query, OleDbConnection connection)
    {
        public OleDbCommand SelectCommand = new();

        /// <summary>
        /// This stub reads only queries shaped as Select columns from table, with at most one
        /// "where column = ?", whereas the real provider runs full SQL.
        /// </summary>
        public void Fill(DataSet dataSet)
        {
            var m = Regex.Match(query, @"Select (.+) from (\S+)(?: where (\w+) = \?)?");
            string folder = connection.ConnectionString.Split("Data Source=")[1].Split(';')[0];
            byte[] b = File.ReadAllBytes(Path.Combine(folder, m.Groups[2].Value));
            int header = BitConverter.ToUInt16(b, 8), size = BitConverter.ToUInt16(b, 10);
            var fields = new Dictionary<string, (int Offset, int Length, Type Type)>(StringComparer.OrdinalIgnoreCase);
            for (int p = 32, offset = 1; b[p] != 0x0D; offset += b[p + 16], p += 32)
                fields[Encoding.Latin1.GetString(b, p, 11).Split('\0')[0]] = (offset, b[p + 16], b[p + 11] == 'N' ? typeof(decimal) : typeof(string));
            DataTable table = dataSet.Tables.Add();
            table.Locale = CultureInfo.InvariantCulture;
            var columns = m.Groups[1].Value.Split(',').Select(c => c.Trim()).ToList();
            columns.ForEach(c => table.Columns.Add(c, fields[c].Type));
            for (int r = header, n = 0; n < BitConverter.ToInt32(b, 4); r += size, n++)
            {
                string Text(string name) => Encoding.Latin1.GetString(b, r + fields[name].Offset, fields[name].Length);
                if (b[r] == '*' || m.Groups[3].Success && Text(m.Groups[3].Value).TrimEnd() != SelectCommand.Parameters[0].ToString()) continue;
                table.LoadDataRow(columns.Select(Text).ToArray(), true);
            }
        }
    }
}
