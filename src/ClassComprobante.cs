using System;
using System.Data;
using System.Text;

namespace Zallelio
{
    class ClassComprobante
    {
        private string Tabla = "Comprobantes";
        private int cbtEmpresa = 0;
        private int cbtAño = 0;
        // Tipo de comprobante Ifrs (TbVir.TipoComprobante: Ingreso, Egreso, Traspaso, Centralizacion, Ifrs)
        private int TipoIfrs = 5;

        public int cbtEmpresa_
        { get { return cbtEmpresa; } set { cbtEmpresa = value; } }
        public int cbtAño_
        { get { return cbtAño; } set { cbtAño = value; } }

        // Ajustes Ifrs del año por cuenta: PCTCODI y VALOR (debitos - creditos)
        public DataTable ifrsSaldo()
        {
            StringBuilder Sql = new StringBuilder("SELECT cbtCuenta AS PCTCODI, SUM(cbtDebe) - SUM(cbtHaber) AS VALOR FROM " + Tabla);
            Sql.Append(" WHERE cbtEmpresa=" + cbtEmpresa + " AND cbtAño=" + cbtAño + " AND cbtTipo=" + TipoIfrs);
            Sql.Append(" GROUP BY cbtCuenta ORDER BY cbtCuenta");
            return new ClassBaseDatos().TablaConFiltro(Tabla, Sql.ToString());
        }
    }
}
