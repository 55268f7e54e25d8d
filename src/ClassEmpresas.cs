/*
 * Loads one company's data by rut into private fields exposed through read-only properties. The
 * data comes from the Empresas table (RecuperaDatos) or from the MAEP_10 dbf master
 * (RecuperaDatosDbf). Set EmRut_ first: it is the only settable value, and both loaders filter on
 * it. RecuperaDatos resets every field before filling them. RecuperaDatosDbf resets only the name,
 * the surnames and EmPpm, so the other fields keep earlier values. Both paths end by rebuilding
 * EmRs through NombreMostrar.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassEmpresas
    {
        private string Tabla = "Empresas";
        private string Were = "";
        private DataTable EmDt = new DataTable();
        private int EmRut = 0;
        private string EmNombreRs = "";
        private string EmApPaterno = "";
        private string EmpMaterno = "";
        private string EmRs = "";
        private string EmDire = "";
        private string EmCiudadNombre = "";
        private int EmRepLegRut = 0;
        private string EmRepLegDv = "";
        private string EmRepLegNombres = "";
        private string EmRepLegApPat = "";
        private string EmRepLegApMat = "";
        private double EmPpm = 0;
        private int EmCalcGrat = 0;
        private int EmCalcHr50 = 0;
        private int EmCalHr100 = 0;
        private int EmMesLab = 0;
        private int EmCcaf = 0;
        private int EmMutual = 0;
        private double EmAccTr = 0;

#region Get Y Set
        public int EmRut_ { get => EmRut; set => EmRut = value; }
        public DataTable EmDt_ { get => EmDt; }
        public string EmNombreRs_ { get => EmNombreRs; }
        public string EmApPaterno_ { get => EmApPaterno; }
        public string EmpMaterno_ { get => EmpMaterno; }
        public string EmRs_ { get => EmRs; }
        public string EmDire_ { get => EmDire; }
        public string EmCiudadNombre_ { get => EmCiudadNombre; }
        public int EmRepLegRut_ { get => EmRepLegRut; }
        public string EmRepLegDv_ { get => EmRepLegDv; }
        public string EmRepLegNombres_ { get => EmRepLegNombres; }
        public string EmRepLegApPat_ { get => EmRepLegApPat; }
        public string EmRepLegApMat_ { get => EmRepLegApMat; }
        public double EmPpm_ { get => EmPpm; }
        public int EmCalcGrat_ { get => EmCalcGrat; }
        public int EmCalcHr50_ { get => EmCalcHr50; }
        public int EmCalHr100_ { get => EmCalHr100; }
        public int EmMesLab_ { get => EmMesLab; }
        public int EmCcaf_ { get => EmCcaf; }
        public int EmMutual_ { get => EmMutual; }
        public double EmAccTr_ { get => EmAccTr; }
#endregion

        // Datos de la empresa desde la tabla Empresas
        public void RecuperaDatos()
        {
            // EmRut is an int, so it goes into the filter unquoted.
            Were = " WHERE EmRut=" + EmRut;
            // The whole result stays in EmDt, readable through EmDt_, for columns that LlenaClase
            // does not copy.
            EmDt = new ClassBaseDatos().TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
            LlenaClase();
        }

        // Datos de la empresa desde el maestro de empresas dbf (MAEP_10)
        public void RecuperaDatosDbf()
        {
            // Only the name, the surnames and, when the column exists, the Ppm are read from the
            // dbf. The address, legal representative and payroll settings are left untouched.
            DataTable Dt = new Subruti().Tabla("MAEP_10", " WHERE MAEPRUT=" + EmRut, ClassParametros.ConexionDbf);
            EmNombreRs = "";
            EmApPaterno = "";
            EmpMaterno = "";
            EmPpm = 0;
            if (Dt.Rows.Count > 0)
            {
                EmNombreRs = Dt.Rows[0]["MAEPRAS"].ToString();
                EmApPaterno = Dt.Rows[0]["MAEPAPE"].ToString();
                EmpMaterno = Dt.Rows[0]["MAEPAPM"].ToString();
                // Some dbf files lack MAEPPPM; EmPpm then stays 0.
                if (Dt.Columns.Contains("MAEPPPM"))
                    double.TryParse(Dt.Rows[0]["MAEPPPM"].ToString(), out EmPpm);
            }
            EmRs = NombreMostrar();
        }

        private void LlenaClase()
        {
            // Resetting matters when no row is found. Without it, the fields would keep the
            // previous company's values.
            EmNombreRs = ""; EmApPaterno = ""; EmpMaterno = ""; EmCiudadNombre = ""; EmDire = "";
            EmRepLegDv = ""; EmRepLegNombres = ""; EmRepLegApPat = ""; EmRepLegApMat = "";
            EmRepLegRut = 0; EmCalcGrat = 0; EmCalcHr50 = 0; EmCalHr100 = 0;
            EmMesLab = 0; EmCcaf = 0; EmMutual = 0; EmPpm = 0; EmAccTr = 0;
            if (EmDt.Rows.Count > 0)
            {
                // Only the first row is read, even if the filter returns more.
                DataRow Dr = EmDt.Rows[0];
                EmNombreRs = Dr["EmNombreRs"].ToString();
                EmApPaterno = Dr["EmApPaterno"].ToString();
                EmpMaterno = Dr["EmpMaterno"].ToString();
                EmCiudadNombre = Dr["EmCiudadNombre"].ToString();
                EmRepLegDv = Dr["EmRepLegDv"].ToString();
                EmRepLegNombres = Dr["EmRepLegNombres"].ToString();
                EmRepLegApPat = Dr["EmRepLegApPat"].ToString();
                EmRepLegApMat = Dr["EmRepLegApMat"].ToString();
                // A DBNull column gives empty text, and TryParse then sets 0. A non-numeric value
                // also gives 0.
                int.TryParse(Dr["EmRepLegRut"].ToString(), out EmRepLegRut);
                int.TryParse(Dr["EmCalcGrat"].ToString(), out EmCalcGrat);
                int.TryParse(Dr["EmCalcHr50"].ToString(), out EmCalcHr50);
                int.TryParse(Dr["EmCalHr100"].ToString(), out EmCalHr100);
                int.TryParse(Dr["EmMesLab"].ToString(), out EmMesLab);
                int.TryParse(Dr["EmCcaf"].ToString(), out EmCcaf);
                int.TryParse(Dr["EmMutual"].ToString(), out EmMutual);
                // Both the ToString and the parse use the current culture, so the decimal
                // separator comes from the machine settings.
                double.TryParse(Dr["EmPpm"].ToString(), out EmPpm);
                double.TryParse(Dr["EmAccTr"].ToString(), out EmAccTr);

                // Direccion como la arma el encabezado de informes: calle numero Of. oficina
                System.Text.StringBuilder Sb = new System.Text.StringBuilder(Dr["EmCalle"].ToString().Trim());
                // Example: calle "A", numero "12" and oficina "3" give "A 12 Of. 3". An empty
                // oficina drops the " Of." part. An empty numero leaves a trailing space.
                Sb.Append(" " + Dr["EmNumero"].ToString().Trim());
                if (Dr["EmOficina"].ToString().Trim().Length > 0)
                    Sb.Append(" Of. " + Dr["EmOficina"].ToString().Trim());
                EmDire = Sb.ToString();
            }
            EmRs = NombreMostrar();
        }

        // Nombre para mostrar: razon social mas apellidos (igual que ClassClientes.Rs_)
        private string NombreMostrar()
        {
            // Parts are trimmed and empty surnames are skipped, so there are no double spaces.
            // "X", "Y" and "" give "X Y".
            System.Text.StringBuilder Sb = new System.Text.StringBuilder(EmNombreRs.Trim());
            if (EmApPaterno.Trim().Length > 0)
                Sb.Append(" " + EmApPaterno.Trim());
            if (EmpMaterno.Trim().Length > 0)
                Sb.Append(" " + EmpMaterno.Trim());
            return Sb.ToString();
        }
    }
}
