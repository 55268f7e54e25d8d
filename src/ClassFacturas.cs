/*
 * Reads one month's purchase, sales or fee ledger as a DataSet holding a header table and a detail
 * table. The source is either the Access database or the per-client dbf files. The constructor and
 * RecupArchivos both store month, year, book and source in fields. TablasLibro builds the two
 * table or file names from those fields, so RecupArchivos must set them before calling it.
 * ClassHonorarios delegates here for fee books.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassFacturas
    {
        private int Empresa = 0;
        private string Libro = "";
        private int FacMes = 0;
        private int FacAno = 0;
        private bool DBF = false;

#region Get Y Set
        public bool DBF_
        { get { return DBF; } set { DBF = value; } }
        public int F_FacMes
        { get { return FacMes; } set { FacMes = value; } }
        public int F_FacAno
        { get { return FacAno; } set { FacAno = value; } }
#endregion

        // Libro: Compras o Ventas (Libros); Empresa: rut de la empresa
        public ClassFacturas(string Empresa, string Mes, string Año, string Libro, bool Dbf)
        {
            // Any non-numeric text leaves that field at 0.
            int.TryParse(Empresa, out this.Empresa);
            int.TryParse(Mes, out FacMes);
            int.TryParse(Año, out FacAno);
            this.Libro = Libro;
            DBF = Dbf;
        }

        // Libro del mes en un DataSet con las tablas "Encabezamiento" y "Detalle":
        // Access: LIBROCOMPRAS/DETALLECOMPRAS, LIBROVENTAS/DETALLEVENTAS o LibroHonorarios/DetalleHonorarios
        // Dbf: los archivos del libro del mes en la carpeta del cliente (vacios si no existen)
        public DataSet RecupArchivos(string Libro, string Mes, string Año, bool Dbf)
        {
            // These values overwrite the constructor's. Empresa is the exception: only the
            // constructor sets it, so it must be built with the right company.
            this.Libro = Libro;
            int.TryParse(Mes, out FacMes);
            int.TryParse(Año, out FacAno);
            DBF = Dbf;
            string[] Archivos = TablasLibro();
            DataTable Dt = new DataTable();
            DataTable Dt1 = new DataTable();
            if (DBF)
            {
                Subruti Sb = new Subruti();
                // A missing dbf leaves an empty table with no columns instead of failing, so the
                // DataSet always holds two tables.
                if (Sb.ExisteArchivo(false, Archivos[0]))
                    Dt = Sb.Tabla(Archivos[0], "", ClassParametros.ConexionCliente);
                if (Sb.ExisteArchivo(false, Archivos[1]))
                    Dt1 = Sb.Tabla(Archivos[1], "", ClassParametros.ConexionCliente);
            }
            else
            {
                ClassBaseDatos Bd = new ClassBaseDatos();
                // Header and detail filter the same company, month and year, but on columns with
                // different prefixes (Fac and Det).
                Dt = Bd.TablaConFiltro(Archivos[0], "SELECT * FROM " + Archivos[0]
                    + " WHERE FacEmpresa=" + Empresa + " AND FacMes=" + FacMes + " AND FacAno=" + FacAno);
                Dt1 = Bd.TablaConFiltro(Archivos[1], "SELECT * FROM " + Archivos[1]
                    + " WHERE DetEmpresa=" + Empresa + " AND DetMes=" + FacMes + " AND DetAno=" + FacAno);
            }
            // The fixed names give the two tables distinct names, which the DataSet needs. Callers
            // can then find them by name whatever the source.
            Dt.TableName = EncabDetalle.Encabezamiento.ToString();
            Dt1.TableName = EncabDetalle.Detalle.ToString();
            DataSet Ds = new DataSet();
            Ds.Tables.Add(Dt);
            Ds.Tables.Add(Dt1);
            return Ds;
        }

        // Tablas (o dbf) de encabezamiento y detalle del libro
        private string[] TablasLibro()
        {
            string[] Archivos;
            // Any book other than Ventas or Honorarios falls through to the purchase book.
            if (Libro == Libros.Ventas.ToString())
                Archivos = DBF ? new string[] { "LV", "DV" } : new string[] { Tablas.LIBROVENTAS.ToString(), Tablas.DETALLEVENTAS.ToString() };
            else if (Libro == Libros.Honorarios.ToString())
                Archivos = DBF ? new string[] { "LH", "DH" } : new string[] { Tablas.LibroHonorarios.ToString(), Tablas.DetalleHonorarios.ToString() };
            else
                Archivos = DBF ? new string[] { "LC", "DC" } : new string[] { Tablas.LIBROCOMPRAS.ToString(), Tablas.DETALLECOMPRAS.ToString() };
            if (DBF)
            {
                // prefijo + codigo cliente + mes + año (2 digitos), como Subruti.NombreLibro
                Subruti Sb = new Subruti();
                // FacAno % 100 keeps only the last two digits of the year. The dbf name is
                // therefore the prefix, then the client code, the month and that two-digit year.
                string Sufijo = ClassParametros.CodigoCliente + Sb.mesp(FacMes) + Sb.mesp(FacAno % 100);
                Archivos[0] += Sufijo;
                Archivos[1] += Sufijo;
            }
            return Archivos;
        }
    }

    enum EncabDetalle
    {
        Encabezamiento,
        Detalle,
    };
}
