/*
 * Loads a month's fee ledger by delegating to ClassFacturas with the Honorarios book. It keeps the
 * company as text, plus month and year. RecupArchivos re-parses month and year into DetMes and
 * DetAno, ignores its Libro argument, and passes the original texts on.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassHonorarios
    {
        private string Empresa = "";
        private int DetMes = 0;
        private int DetAno = 0;
        private bool DBF = false;

        public int DetMes_
        { get { return DetMes; } set { DetMes = value; } }
        public int DetAno_
        { get { return DetAno; } set { DetAno = value; } }

        public ClassHonorarios(string Empresa, string Mes, string Año, bool Dbf)
        {
            this.Empresa = Empresa;
            int.TryParse(Mes, out DetMes);
            int.TryParse(Año, out DetAno);
            DBF = Dbf;
        }

        // Libro de honorarios del mes (LibroHonorarios/DetalleHonorarios o sus dbf),
        // tablas "Encabezamiento" y "Detalle"; lo lee ClassFacturas como los otros libros
        public DataSet RecupArchivos(string Libro, string Mes, string Año, bool Dbf)
        {
            int.TryParse(Mes, out DetMes);
            int.TryParse(Año, out DetAno);
            DBF = Dbf;
            // The company comes from this object's constructor, not from the call's arguments.
            ClassFacturas Fc = new ClassFacturas(Empresa, Mes, Año, Libros.Honorarios.ToString(), DBF);
            return Fc.RecupArchivos(Libros.Honorarios.ToString(), Mes, Año, DBF);
        }
    }
}
