/*
 * Builds budget reports from the PPTO table, compared against the PCTSALDOS balances. Callers
 * first set company, year and, if needed, cost center through the properties. Were turns those
 * settings into a filter, and Suma adds up budget month columns. Presup returns the budget per
 * account and month. PptoVsReal merges four passes into one line per account (real figures for
 * this year and the two before, then budget) and afterwards derives the variances.
 */
using System;
using System.Data;

namespace Zallelio
{
    // Presupuesto por cuenta y centro de costo: tabla PPTO (PCTPT01..PCTPT12 = presupuesto del mes)
    class ClassPpto
    {
        private string Tabla = "PPTO";
        private int PctEmpresa = 0;
        private int PctAño = 0;
        private int PCTCCOS = 0;

        public int PctEmpresa_
        { get { return PctEmpresa; } set { PctEmpresa = value; } }
        public int PctAño_
        { get { return PctAño; } set { PctAño = value; } }
        public int PCTCCOS_
        { get { return PCTCCOS; } set { PCTCCOS = value; } }

        /// <summary>
        /// The year is a parameter rather than PctAño, so earlier years can be queried. Without Cc,
        /// all cost centers are included and summed.
        /// </summary>
        private string Were(int Año, bool Cc)
        {
            return " WHERE PctEmpresa=" + PctEmpresa + " AND PctAño=" + Año + (Cc ? " AND PCTCCOS=" + PCTCCOS : "");
        }

        /// <summary>
        /// Adds the columns named Prefijo plus Sr.mesp(m) for each m from MesD to MesH inclusive,
        /// skipping nulls. MesD = MesH gives one month; MesD &gt; MesH gives 0.
        /// </summary>
        private long Suma(DataRow Dr, string Prefijo, int MesD, int MesH)
        {
            Subruti Sr = new Subruti();
            long Total = 0;
            for (int m = MesD; m <= MesH; m++)
                if (Dr[Prefijo + Sr.mesp(m)] != DBNull.Value)
                    Total += Convert.ToInt64(Dr[Prefijo + Sr.mesp(m)]);
            return Total;
        }

        // Presupuesto del año por cuenta (todos los centros de costo), columnas CUENTA y ENERO..DICIEMBRE hasta el mes dado
        public DataTable Presup(int Mes)
        {
            Subruti Sr = new Subruti();
            DataTable Dt = new DataTable("Ppto");
            Dt.Columns.Add("CUENTA", typeof(int));
            for (int m = 1; m <= 12; m++)
                Dt.Columns.Add(Sr.Mespal(m), typeof(long)).DefaultValue = 0L;
            DataTable Pt = new ClassBaseDatos().TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were(PctAño, false) + " ORDER BY PCTCODI");
            foreach (DataRow Dr in Pt.Rows)
            {
                // PPTO rows for the same account from different cost centers add into one line.
                DataRow[] Fila = Dt.Select("CUENTA=" + Dr["PCTCODI"]);
                // Rows.Add with a single value fills CUENTA and leaves the months at their default
                // of 0.
                DataRow Nueva = Fila.Length > 0 ? Fila[0] : Dt.Rows.Add(Convert.ToInt32(Dr["PCTCODI"]));
                for (int m = 1; m <= Mes; m++)
                    Nueva[Sr.Mespal(m)] = Convert.ToInt64(Nueva[Sr.Mespal(m)]) + Suma(Dr, "PCTPT", m, m);
            }
            return Dt;
        }

        // Presupuesto v/s real del mes, acumulado y del año, con lo real de los dos años anteriores (tabla PPTOVSREAL)
        public DataTable PptoVsReal(int MesHasta, bool Cc)
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            Subruti Sr = new Subruti();
            DataTable Plc = Bd.TablaConFiltro(Tablas.PLCUENT.ToString(), "SELECT * FROM PLCUENT");
            DataTable Dt = new DataTable("PPTOVSREAL");
            Dt.Columns.Add("CODIGO", typeof(int));
            Dt.Columns.Add("TIPO", typeof(int));
            Dt.Columns.Add("FAM", typeof(string));
            Dt.Columns.Add("NOMBRE", typeof(string));
            foreach (string Col in new string[] { "PPTOMES", "REALMES", "VARMES", "PORMES", "ANOANT", "ANOANT1", "PPTOACU", "REALACU", "VARACU",
                "PORACU", "ANOACANT", "ANOACANT1", "PPTOTOTAL", "REALANO", "ANOANTTOT", "ANOANT1TOT" })
                Dt.Columns.Add(Col, Col.StartsWith("POR") ? typeof(double) : typeof(long)).DefaultValue = 0;
            string[][] Columnas = { new string[] { "REALMES", "REALACU", "REALANO" }, new string[] { "ANOANT", "ANOACANT", "ANOANTTOT" },
                new string[] { "ANOANT1", "ANOACANT1", "ANOANT1TOT" }, new string[] { "PPTOMES", "PPTOACU", "PPTOTOTAL" } };
            for (int a = 0; a <= 3; a++)
            {
                // Passes 0 to 2 read the balances of PctAño minus a; pass 3 reads the budget for
                // PctAño. Columnas[a] names that pass's targets: the month, the accumulated total
                // to MesHasta, and the full year.
                DataTable Saldos = a < 3 ? Bd.TablaConFiltro(Tablas.PCTSALDOS.ToString(), "SELECT * FROM PCTSALDOS" + Were(PctAño - a, Cc))
                    : Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were(PctAño, Cc));
                foreach (DataRow Dr in Saldos.Rows)
                {
                    DataRow[] Cta = Plc.Select("PCTCODI=" + Dr["PCTCODI"]);
                    int Tipo = Cta.Length > 0 ? Convert.ToInt32(Cta[0]["PCTTIPO"]) : 0;
                    // Real values of accounts with PCTTIPO 1 or 3 are negated. Accounts missing
                    // from PLCUENT get tipo 0 and keep their sign. Budget values are never
                    // negated.
                    int Signo = Tipo == 1 || Tipo == 3 ? -1 : 1;
                    long[] Valores = a < 3 ? new long[] { Sr.TotCuenta(Dr, MesHasta, MesHasta) * Signo, Sr.TotCuenta(Dr, 1, MesHasta) * Signo, Sr.TotCuenta(Dr, 1, 12) * Signo }
                        : new long[] { Suma(Dr, "PCTPT", MesHasta, MesHasta), Suma(Dr, "PCTPT", 1, MesHasta), Suma(Dr, "PCTPT", 1, 12) };
                    // An account whose three values are all zero in a pass creates no line in that
                    // pass.
                    if (Valores[0] == 0 && Valores[1] == 0 && Valores[2] == 0)
                        continue;
                    DataRow[] Fila = Dt.Select("CODIGO=" + Dr["PCTCODI"]);
                    DataRow Linea = Fila.Length > 0 ? Fila[0] : Dt.NewRow();
                    if (Fila.Length == 0)
                    {
                        // The family is the first four digits plus "000", so account 1101005 maps
                        // to 1101000. Codes must have at least four digits.
                        string Madre = Dr["PCTCODI"].ToString().Substring(0, 4);
                        DataRow[] Fam = Plc.Select("PCTCODI=" + Madre + "000");
                        Linea["CODIGO"] = Convert.ToInt32(Dr["PCTCODI"]);
                        Linea["TIPO"] = Tipo;
                        Linea["NOMBRE"] = Cta.Length > 0 ? Cta[0]["PCTNOMB"].ToString() : "NO EXISTE";
                        Linea["FAM"] = Fam.Length > 0 ? Madre + " " + Fam[0]["PCTNOMB"].ToString().Trim() : "NO EXISTE";
                        Dt.Rows.Add(Linea);
                    }
                    for (int c = 0; c < 3; c++)
                        Linea[Columnas[a][c]] = Convert.ToInt64(Linea[Columnas[a][c]]) + Valores[c];
                }
            }
            foreach (DataRow Linea in Dt.Rows)
            {
                long[] V = { Convert.ToInt64(Linea["PPTOMES"]), Convert.ToInt64(Linea["REALMES"]), Convert.ToInt64(Linea["PPTOACU"]), Convert.ToInt64(Linea["REALACU"]) };
                // Variance is budget minus real, so a negative variance means real exceeded
                // budget.
                Linea["VARMES"] = V[0] - V[1];
                Linea["VARACU"] = V[2] - V[3];
                // Example: PPTOMES 200 and REALMES 150 give VARMES 50 and PORMES 25. If either
                // value is 0, the percentage is 0.
                Linea["PORMES"] = V[0] == 0 || V[1] == 0 ? 0 : (double)(V[0] - V[1]) / V[0] * 100;
                Linea["PORACU"] = V[2] == 0 || V[3] == 0 ? 0 : (double)(V[2] - V[3]) / V[2] * 100;
            }
            return Dt;
        }
    }
}
