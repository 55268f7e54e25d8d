/*
 * Looks up a payment condition by code and exposes its term in days. Set C_CpCodigo, call Recupera
 * to load the matching rows into DtCp, then LlenaClase to copy CpPlazo out. If LlenaClase runs
 * first, or no row matches, the term is 0.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassCondPago
    {
        private string Tabla = "CondPago";
        private string Were = "";
        private string CpCodigo = "";
        private int CpPlazo = 0;
        private DataTable DtCp = new DataTable();

        public string C_CpCodigo
        { get { return CpCodigo; } set { CpCodigo = value; } }
        // Dias de plazo de la condicion de pago, para la fecha de vencimiento
        public int C_CpPlazo
        { get { return CpPlazo; } set { CpPlazo = value; } }

        public void Recupera()
        {
            // The code is trimmed and each single quote is doubled so it stays inside the SQL
            // literal. A null code is treated as empty.
            Were = " WHERE CpCodigo='" + (CpCodigo ?? "").Trim().Replace("'", "''") + "'";
            DtCp = new ClassBaseDatos().TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
        }

        public void LlenaClase()
        {
            // Reset first so an empty result does not keep the previous term; TryParse also leaves
            // 0 for a null or non-numeric value.
            CpPlazo = 0;
            if (DtCp.Rows.Count > 0)
                int.TryParse(DtCp.Rows[0]["CpPlazo"].ToString(), out CpPlazo);
        }
    }
}
