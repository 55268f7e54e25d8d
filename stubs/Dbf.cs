// Stand-in for the reading part of Jet's dBASE IV driver: a small reader of dBASE III/IV .dbf files, used by the Jet stand-in (OleDb.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace Dbf
{
    public static class DbfTabla
    {
        // Reads a whole .dbf into a DataTable: C/M -> string, N/F -> double, D -> DateTime, L -> bool.
        // Deleted records are skipped; blank C, N, F and D values come back as DBNull, as Jet gives them.
        public static DataTable Lee(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            if (b.Length < 32)
                throw new InvalidDataException("'" + path + "' is not a dBASE file.");
            int count = BitConverter.ToInt32(b, 4), headerLength = BitConverter.ToUInt16(b, 8), recordLength = BitConverter.ToUInt16(b, 10);
            Encoding enc = CodePage(b[29]);
            var t = new DataTable(Path.GetFileNameWithoutExtension(path));
            var fields = new List<int[]>();   // type, offset in record, length
            int offset = 1;
            for (int p = 32; p + 32 <= Math.Min(headerLength, b.Length) && b[p] != 0x0D; p += 32)
            {
                string name = enc.GetString(b, p, 11);
                name = (name.IndexOf('\0') >= 0 ? name.Substring(0, name.IndexOf('\0')) : name).Trim();
                char type = char.ToUpperInvariant((char)b[p + 11]);
                int length = b[p + 16] + (type == 'C' ? b[p + 17] << 8 : 0);   // Clipper keeps long C lengths in the decimals byte
                while (t.Columns.Contains(name))
                    name += "_";
                t.Columns.Add(name, type == 'N' || type == 'F' ? typeof(double) : type == 'D' ? typeof(DateTime) : type == 'L' ? typeof(bool) : typeof(string));
                fields.Add(new[] { type, offset, length });
                offset += length;
            }
            for (int r = 0, p = headerLength; r < count && recordLength > 0 && p + recordLength <= b.Length && b[p] != 0x1A; r++, p += recordLength)
            {
                if (b[p] == '*')
                    continue;
                DataRow row = t.NewRow();
                for (int f = 0; f < fields.Count; f++)
                    row[f] = Value((char)fields[f][0], enc.GetString(b, p + fields[f][1], fields[f][2]));
                t.Rows.Add(row);
            }
            t.AcceptChanges();
            return t;
        }

        static object Value(char type, string s)
        {
            string v = s.Trim(' ', '\0');
            double d;
            DateTime date;
            switch (type)
            {
                case 'N':
                case 'F':
                    return double.TryParse(v.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : DBNull.Value;
                case 'D':
                    return DateTime.TryParseExact(v, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : DBNull.Value;
                case 'L':
                    return v == "T" || v == "t" || v == "Y" || v == "y";
                case 'M':
                    return "";   // no .dbt support
                default:
                    return v.Length == 0 ? DBNull.Value : (object)s.TrimEnd(' ', '\0');
            }
        }

        // Code page from the language driver byte; Windows-1252 when unknown, Latin-1 if that is missing.
        static Encoding CodePage(byte driver)
        {
            int cp = driver == 0x01 ? 437 : driver == 0x02 ? 850 : driver == 0x64 ? 852 : 1252;
            try { return Encoding.GetEncoding(cp); }
            catch (Exception) { return Encoding.GetEncoding(28591); }
        }
    }
}
