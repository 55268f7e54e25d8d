using System;
using System.Data;

namespace Zallelio
{
    class ClassPlanCuentas
    {
        private string Tabla = "PLCUENT";
        private bool DBF = false;
        private int PCTCODI = 0;
        private string PCTNOMB = "";
        private DataTable DtPlc = new DataTable();

        public int c_PCTCODI
        { get { return PCTCODI; } set { PCTCODI = value; } }
        public string c_PCTNOMB
        { get { return PCTNOMB; } set { PCTNOMB = value; } }

        // Dbf=true lee el PLCUENT.DBF del sistema, false la tabla PLCUENT
        public ClassPlanCuentas(bool Dbf)
        {
            DBF = Dbf;
        }

        // Una cuenta: c_PCTCODI -> c_PCTNOMB
        public void Recupera()
        {
            Recupera(DBF, " WHERE PCTCODI=" + PCTCODI);
            PCTNOMB = "";
            if (DtPlc.Rows.Count > 0)
                PCTNOMB = DtPlc.Rows[0]["PCTNOMB"].ToString();
        }

        // Plan de cuentas con el filtro dado (PCTCODI, PCTNOMB, PCTTIPO, ...)
        public DataTable Recupera(bool Dbf, string Were)
        {
            if (Dbf)
                DtPlc = new Subruti().Tabla(Tabla, Were, ClassParametros.ConexionDbf);
            else
                DtPlc = new ClassBaseDatos().TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
            return DtPlc;
        }

        // Plan de cuentas completo ordenado por cuenta
        public DataTable RecuperaDt(bool Dbf)
        {
            return Recupera(Dbf, " ORDER BY PCTCODI");
        }
    }
}
