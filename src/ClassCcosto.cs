using System;
using System.Data;

namespace Zallelio
{
    class ClassCcosto
    {
        private string Tabla = "CentroCosto";
        private DataTable CcDbf = new DataTable();

        // Centros de costo del dbf CECOSTO (COSCODI, COSNOMB)
        public DataTable CcDbf_
        { get { return CcDbf; } }

        public DataTable RecuperaDbf()
        {
            CcDbf = new Subruti().Tabla("CECOSTO", " ORDER BY COSCODI", ClassParametros.ConexionDbf);
            return CcDbf;
        }

        // Todos los centros de costo: del dbf (COSCODI, COSNOMB) o de la tabla CentroCosto (CcCodigo, CcNombre)
        public DataTable RecuperaToda(bool Dbf)
        {
            if (Dbf)
                return RecuperaDbf();
            return new ClassBaseDatos().TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + " ORDER BY CcCodigo");
        }
    }
}
