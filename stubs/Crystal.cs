// Stand-in for the Crystal Reports engine (CrystalDecisions.CrystalReports.Engine, CrystalDecisions.Shared): a report
// given a DataSet exports a plain PDF 1.4 (Helvetica text lines) that lists every table, column and value of that DataSet.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        /// <summary>
        /// This stub defines only the PDF member, while the real ExportFormatType also has Word,
        /// Excel, rich text and other formats.
        /// </summary>
        PortableDocFormat = 5
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportClass : System.ComponentModel.Component
    {
        DataSet Datos = new DataSet();

        public void SetDataSource(DataSet Ds)
        {
            Datos = Ds;
        }

        public void Close()
        {
            Datos = new DataSet();
        }

        /// <summary>
        /// Crystal Reports renders the report's designed layout; this stub ignores any layout and
        /// writes the class name, then each table with its row count and every non-blank column:
        /// value pair, and it throws NotSupportedException for any format other than PDF.
        /// </summary>
        public void ExportToDisk(CrystalDecisions.Shared.ExportFormatType Formato, string Archivo)
        {
            if (Formato != CrystalDecisions.Shared.ExportFormatType.PortableDocFormat)
                throw new NotSupportedException("Only PortableDocFormat is exported.");
            List<string> Lineas = new List<string>();
            Lineas.Add(GetType().Name);
            foreach (DataTable Dt in Datos.Tables)
            {
                Lineas.Add("");
                Lineas.Add(Dt.TableName + " (" + Dt.Rows.Count + ")");
                foreach (DataRow Dr in Dt.Rows)
                {
                    StringBuilder Linea = new StringBuilder();
                    foreach (DataColumn Dc in Dt.Columns)
                    {
                        object V = Dr[Dc];
                        string Texto = V is DateTime ? ((DateTime)V).ToString("yyyy-MM-dd") : Convert.ToString(V, CultureInfo.InvariantCulture).Trim();
                        if (Texto.Length == 0)
                            continue;
                        string Par = Dc.ColumnName + ": " + Texto + "   ";
                        if (Linea.Length > 0 && Linea.Length + Par.Length > 110)
                        {
                            Lineas.Add("  " + Linea.ToString().TrimEnd());
                            Linea.Length = 0;
                        }
                        Linea.Append(Par);
                    }
                    Lineas.Add("  " + Linea.ToString().TrimEnd());
                }
            }
            File.WriteAllBytes(Archivo, Pdf(Lineas));
        }

        // PDF 1.4: catalogo, paginas, fuente Helvetica y por cada pagina de 64 lineas su objeto y su contenido
        static byte[] Pdf(List<string> Lineas)
        {
            Encoding Ansi = Encoding.GetEncoding(1252);
            int PorPagina = 64, Paginas = Math.Max(1, (Lineas.Count + PorPagina - 1) / PorPagina);
            List<byte[]> Objetos = new List<byte[]>();
            StringBuilder Kids = new StringBuilder();
            for (int p = 0; p < Paginas; p++)
                Kids.Append((4 + 2 * p) + " 0 R ");
            Objetos.Add(Ansi.GetBytes("<< /Type /Catalog /Pages 2 0 R >>"));
            Objetos.Add(Ansi.GetBytes("<< /Type /Pages /Kids [" + Kids.ToString().Trim() + "] /Count " + Paginas + " >>"));
            Objetos.Add(Ansi.GetBytes("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
            for (int p = 0; p < Paginas; p++)
            {
                StringBuilder Cont = new StringBuilder("BT /F1 8 Tf 10 TL 36 770 Td\n");
                for (int l = p * PorPagina; l < Math.Min(Lineas.Count, (p + 1) * PorPagina); l++)
                    Cont.Append("(" + Lineas[l].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n");
                Cont.Append("ET");
                byte[] Flujo = Ansi.GetBytes(Cont.ToString());
                Objetos.Add(Ansi.GetBytes("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>"));
                List<byte> Obj = new List<byte>(Ansi.GetBytes("<< /Length " + Flujo.Length + " >>\nstream\n"));
                Obj.AddRange(Flujo);
                Obj.AddRange(Ansi.GetBytes("\nendstream"));
                Objetos.Add(Obj.ToArray());
            }
            MemoryStream Ms = new MemoryStream();
            List<long> Posiciones = new List<long>();
            Escribe(Ms, Ansi.GetBytes("%PDF-1.4\n"));
            for (int o = 0; o < Objetos.Count; o++)
            {
                Posiciones.Add(Ms.Position);
                Escribe(Ms, Ansi.GetBytes((o + 1) + " 0 obj\n"));
                Escribe(Ms, Objetos[o]);
                Escribe(Ms, Ansi.GetBytes("\nendobj\n"));
            }
            long Xref = Ms.Position;
            StringBuilder Tabla = new StringBuilder("xref\n0 " + (Objetos.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long Pos in Posiciones)
                Tabla.Append(Pos.ToString("D10") + " 00000 n \n");
            Tabla.Append("trailer\n<< /Size " + (Objetos.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + Xref + "\n%%EOF\n");
            Escribe(Ms, Ansi.GetBytes(Tabla.ToString()));
            return Ms.ToArray();
        }

        static void Escribe(Stream S, byte[] B)
        {
            S.Write(B, 0, B.Length);
        }
    }
}
