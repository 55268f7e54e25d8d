/*
 * Builds one company's accounting data twice, as dBase files under the folder returned by
 * Entorno.Inicia and as rows in the program's tables, then runs the ClassContabInformes reports
 * and the correction, fixed-asset and IPC classes against it. Prepara writes the chart of
 * accounts, companies, clients, cost centers, the vouchers in Cbt, and the monthly balances and
 * budget derived from those same vouchers. Every test calls Prepara first, because it sets the
 * shared static folders Datos and Empresa and the thread culture. Most report tests loop over
 * Ambos, running once with the Dbf flag true and once false, and expect the same figures from both
 * stores.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Zallelio.Tests
{
    // Informes contables, correccion monetaria, activo fijo e IPC: los mismos comprobantes y saldos
    // quedan en los dbf de la empresa (carpeta datos\101) y en las tablas de Zallelio.mdb
    public class ContabilidadTests : IDisposable
    {
        // Las pruebas corren con la cultura del programa (es-CL); al terminar se devuelve la del hilo
        readonly CultureInfo Cultura = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so the culture
        /// captured by the field initializer is restored after Prepara switches the thread to
        /// es-CL.
        /// </summary>
        public void Dispose() { Thread.CurrentThread.CurrentCulture = Cultura; }

        /// <summary>
        /// Company identifier used as PctEmpresa, cbtEmpresa, MAEPRUT, EmRut and Rutemp_, and
        /// passed as text to Entorno.Inicia.
        /// </summary>
        const int Rut = 76543210;
        /// <summary>
        /// Set by Prepara. Empresa is Datos plus the company code 101, and the per-year files
        /// inside it join that code with two year digits. For example, PCT10124 holds the test year
        /// and PTO10123 the year before, and the second company's PCT10224 lives in folder 102.
        /// </summary>
        static string Datos, Empresa;
        /// <summary>
        /// Each row is code, name and type. Types 0 to 3 follow the ACTIVO, PASIVO, PERDIDAS and
        /// GANANCIAS branches, and EscribePct keeps only types 2 and 3 for the budget file. Codes
        /// nest by digits: 1001002 sits under 1001000 (first four digits) and under 1000000 (first
        /// digit pair).
        /// </summary>
        static readonly object[][] Plan = {
            new object[] { 1000000, "ACTIVO", 0 }, new object[] { 1001000, "ACTIVO CIRCULANTE", 0 }, new object[] { 1001001, "CAJA", 0 },
            new object[] { 1001002, "CLIENTES", 0 }, new object[] { 1002001, "MAQUINARIAS", 0 }, new object[] { 2000000, "PASIVO", 1 },
            new object[] { 2001000, "PASIVO CIRCULANTE", 1 }, new object[] { 2001001, "PROVEEDORES", 1 }, new object[] { 3000000, "PERDIDAS", 2 },
            new object[] { 3001000, "GASTOS", 2 }, new object[] { 3001001, "SUELDOS", 2 }, new object[] { 4000000, "GANANCIAS", 3 },
            new object[] { 4001000, "INGRESOS", 3 }, new object[] { 4001001, "VENTAS", 3 } };
        // tipo, numero, linea, fecha, cuenta, centro de costo, debe, haber, rut, documento, glosa (el 3-1 esta descuadrado)
        static readonly object[][] Cbt = {
            V(1, 1, 1, 1, 10, 1001002, 0, 1000, 0, 11111111, 501, "FACTURA 501"), V(1, 1, 2, 1, 10, 4001001, 1, 0, 1000, 11111111, 501, "FACTURA 501"),
            V(1, 2, 1, 2, 5, 1001001, 0, 400, 0, 11111111, 501, "ABONO 501"), V(1, 2, 2, 2, 5, 1001002, 0, 0, 400, 11111111, 501, "ABONO 501"),
            V(1, 3, 1, 2, 20, 1001002, 0, 500, 0, 22222222, 601, "FACTURA 601"), V(1, 3, 2, 2, 20, 4001001, 2, 0, 500, 22222222, 601, "FACTURA 601"),
            V(2, 1, 1, 3, 1, 3001001, 1, 300, 0, 0, 0, "SUELDOS MARZO"), V(2, 1, 2, 3, 1, 1001001, 0, 0, 300, 0, 0, "SUELDOS MARZO"),
            V(3, 1, 1, 3, 15, 3001001, 2, 200, 0, 33333333, 77, "ARRIENDO BODEGA"), V(3, 1, 2, 3, 15, 2001001, 0, 0, 150, 33333333, 77, "ARRIENDO BODEGA") };
        /// <summary>
        /// Field list in the NAME TYPE LENGTH [DECIMALS] form read by Campos. EscribeCbt fills the
        /// 19 fields in this order. Prepara also writes it, with no rows, as COMPROBA.DBF.
        /// </summary>
        const string CamposCbt = "CODETIP N 2,CODENUM N 6,CODELIN N 3,CODEFEC D 8,CODECUE N 7,CODECEN N 3,CODEDEB N 12,CODEHAB N 12,CODEANA N 9,CODENUE N 9," +
            "CODEGLO C 30,CODENOM C 30,CODEFVE D 8,CODEGLGR C 30,CODEDUF N 12,CODEHUF N 12,CODEVUF N 12,CODEIND N 12,BOR N 1";

        static object[] V(int Tipo, int Num, int Lin, int Mes, int Dia, int Cta, int Cc, long Debe, long Haber, int RutA, int Doc, string Glosa)
        {
            return new object[] { Tipo, Num, Lin, new DateTime(2024, Mes, Dia), Cta, Cc, Debe, Haber, RutA, Doc, Glosa };
        }

        /// <summary>
        /// Turns the field list into an n by 4 array of name, type letter, length and decimals,
        /// with 0 decimals when the fourth part is absent. For example, "COMES1 N 8 4" gives
        /// {"COMES1", 'N', 8, 4} and "CODEGLO C 30" gives {"CODEGLO", 'C', 30, 0}. Entries are
        /// split on commas and then single spaces, so the list must not hold extra blanks.
        /// </summary>
        static object[,] Campos(string Lista)
        {
            string[] C = Lista.Split(',');
            object[,] R = new object[C.Length, 4];
            for (int i = 0; i < C.Length; i++)
            {
                string[] P = C[i].Split(' ');
                // P[1][0] keeps only the first letter of the type, stored as a char.
                R[i, 0] = P[0]; R[i, 1] = P[1][0]; R[i, 2] = int.Parse(P[2]); R[i, 3] = P.Length > 3 ? int.Parse(P[3]) : 0;
            }
            return R;
        }

        // INSERT por SqlGraba y ClassBaseDatos.Graba, como graban las clases
        static void Inserta(string Tabla, params object[] Pares)
        {
            // Pares alternates column name and value. Each row of D holds the column, the value as
            // text, and the type code that CampoTipo derives from the value's runtime type name.
            Subruti Sr = new Subruti();
            // Integer division drops a trailing name that has no value.
            string[,] D = new string[Pares.Length / 2, 3];
            for (int i = 0; i < D.GetLength(0); i++)
            {
                object Valor = Pares[2 * i + 1];
                D[i, 0] = (string)Pares[2 * i];
                // Dates go in as yyyy-MM-dd text, so they do not follow the es-CL culture set by
                // Prepara. Other values use Convert.ToString under the current culture.
                D[i, 1] = Valor is DateTime ? ((DateTime)Valor).ToString("yyyy-MM-dd") : Convert.ToString(Valor);
                // A null value throws here through GetType, so every pair needs a value; tests
                // pass 0 or "" instead.
                D[i, 2] = Sr.CampoTipo(Valor.GetType().ToString());
            }
            // ClassParametros.Mensaje becomes the failure text when Graba returns false.
            Assert.True(new ClassBaseDatos().Graba(Sr.SqlGraba(Tabla, D, "INSERT", "")), ClassParametros.Mensaje);
        }

        // Debitos (0..11) y creditos (12..23) por mes de cada cuenta y centro de costo (llave cuenta*1000+cc)
        static SortedDictionary<long, long[]> Saldos(IEnumerable<object[]> Lineas)
        {
            SortedDictionary<long, long[]> S = new SortedDictionary<long, long[]>();
            foreach (object[] L in Lineas)
            {
                // The key packs account and cost center as account*1000+center. For example,
                // VENTAS in center 1 gives 4001001001 and CLIENTES in center 0 gives 1001002000.
                long K = Convert.ToInt64(L[4]) * 1000 + Convert.ToInt64(L[5]);
                if (!S.ContainsKey(K)) S[K] = new long[24];
                // Only the month is used, so lines from different years with the same month would
                // add into the same slot.
                int M = ((DateTime)L[3]).Month - 1;
                // The January CLIENTES debit of 1000 lands in slot 0 of key 1001002000. The
                // February credit of 400 lands in slot 13.
                S[K][M] += Convert.ToInt64(L[6]); S[K][12 + M] += Convert.ToInt64(L[7]);
            }
            return S;
        }

        /// <summary>
        /// Writes one PCTSALDOS row per key, splitting the key back into PCTCODI (key/1000) and
        /// PCTCCOS (key%1000). Slots 0 to 11 become PCTDE01 to PCTDE12, and slots 12 to 23 become
        /// PCTHA01 to PCTHA12.
        /// </summary>
        static void GrabaSaldos(int RutE, int Año, SortedDictionary<long, long[]> S)
        {
            foreach (KeyValuePair<long, long[]> K in S)
            {
                List<object> P = new List<object> { "PctEmpresa", RutE, "PctAño", Año, "PCTCODI", K.Key / 1000, "PCTCCOS", K.Key % 1000 };
                for (int m = 0; m < 24; m++) { P.Add((m < 12 ? "PCTDE" : "PCTHA") + (m % 12 + 1).ToString("00")); P.Add(K.Value[m]); }
                Inserta("PCTSALDOS", P.ToArray());
            }
        }

        /// <summary>
        /// First throws when the code is not in Plan, so only plan accounts can pass through
        /// EscribePct.
        /// </summary>
        static object[] Cuenta(long Codigo) { return Plan.First(p => Convert.ToInt64(p[0]) == Codigo); }
        /// <summary>
        /// Fixed monthly budget of 1000 for VENTAS and 400 for SUELDOS, both in center 1, and 0 for
        /// anything else. Both the PTO file and the PPTO table use it, so a year's budget is 12000
        /// and 4800.
        /// </summary>
        static long Ppto(long Llave) { return Llave == 4001001001 ? 1000 : Llave == 3001001001 ? 400 : 0; }

        // PCT: una fila por cuenta con sus madres (AA00000 y AABB000); PTO: una por cuenta de resultado y centro de
        // costo (PCTDEBE), con el presupuesto en PCTDE y lo real en PCTHA
        static void EscribePct(string Archivo, bool Pto, SortedDictionary<long, long[]> S)
        {
            SortedDictionary<long, long[]> F = new SortedDictionary<long, long[]>();
            foreach (KeyValuePair<long, long[]> K in S)
            {
                // Drops the cost center, so in the PCT file centers 1 and 2 of VENTAS add into one
                // row.
                long Cta = K.Key / 1000;
                int Tipo = Convert.ToInt32(Cuenta(Cta)[2]);
                // The budget file skips asset and liability accounts (types 0 and 1).
                if (Pto && Tipo < 2) continue;
                // For PCT, each key adds into its own account row and into its two parent rows.
                // For 1001002, 1001002/100000*100000000 gives 1000000000 (account 1000000, center
                // 0) and 1001002/1000*1000000 gives 1001000000 (account 1001000). For PTO, each
                // key keeps its own account and center.
                foreach (long C in Pto ? new[] { K.Key } : new[] { Cta * 1000, Cta / 100000 * 100000000, Cta / 1000 * 1000000 })
                {
                    if (!F.ContainsKey(C)) F[C] = new long[24];
                    for (int m = 0; m < 12; m++)
                        if (Pto)
                        {
                            // The budget file's PCTDE holds the budget, and its PCTHA holds the
                            // real amount signed so that both losses and gains come out positive.
                            // For VENTAS center 1 in January, (0 - 1000) * -1 = 1000. For SUELDOS
                            // center 1 in March, (300 - 0) * 1 = 300.
                            F[C][m] = Ppto(C);
                            F[C][12 + m] = (K.Value[m] - K.Value[12 + m]) * (Tipo == 2 ? 1 : -1);
                        }
                        else { F[C][m] += K.Value[m]; F[C][12 + m] += K.Value[12 + m]; }
                }
            }
            // PTO rows carry an extra PCTDEBE field for the cost center, placed after the type
            // field.
            StringBuilder Lista = new StringBuilder("PCTCODI N 7,PCTNOMB C 30,PCTTIPO N 1" + (Pto ? ",PCTDEBE N 3" : ""));
            for (int m = 0; m < 24; m++) Lista.Append((m < 12 ? ",PCTDE" : ",PCTHA") + (m % 12 + 1).ToString("00") + " N 12");
            // F is sorted by key, so rows come out in account order, and in center order within an
            // account. Each row is code, name and type from the plan, then the center for PTO,
            // then the 24 amounts.
            Entorno.EscribeDbf(Archivo, Campos(Lista.ToString()), F.Select(K =>
            {
                object[] C = Cuenta(K.Key / 1000);
                return new object[] { C[0], C[1], C[2] }.Concat(Pto ? new object[] { K.Key % 1000 } : new object[0]).Concat(K.Value.Cast<object>()).ToArray();
            }).ToArray());
        }

        static void Prepara()
        {
            // es-CL stays on the thread until Dispose restores it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-CL");
            Datos = Entorno.Inicia(Rut.ToString());
            ClassInicioSesion Sesion = new ClassInicioSesion();
            // Company code 101 matches the folder Empresa, the MAEPCOD row and the EmCodigo row
            // below.
            Sesion.CodigoCliente_ = 101;
            Assert.True(Sesion.Graba("CODIGOEMPRESA"));
            new ClassInicioSesion();
            Empresa = Datos + "\\101";
            Directory.CreateDirectory(Empresa);
            // The same chart rows go into PLCUENT.DBF and the PLCUENT table, so both stores hold
            // identical plans.
            Entorno.EscribeDbf(Path.Combine(Datos, "PLCUENT.DBF"), Campos("PCTCODI N 7,PCTNOMB C 30,PCTTIPO N 1"), Plan);
            foreach (object[] P in Plan)
                Inserta("PLCUENT", "PCTCODI", P[0], "PCTNOMB", P[1], "PCTTIPO", P[2]);
            // Company master with four rows: the company, a second company 102 used by the
            // consolidation test, and the two client identifiers whose names the current-account
            // and search tests expect. The header test expects the street, number and office from
            // here, and the legal representative's number with its check digit formatted with dots
            // and a dash.
            Entorno.EscribeDbf(Path.Combine(Datos, "MAEP_10.DBF"), Campos("MAEPRUT N 9,MAEPCOD N 4,MAEPRAS C 30,MAEPAPE C 20,MAEPAPM C 20,MAEPDIR C 30," +
                "MAEPNUM C 6,MAEPOFI C 6,MAEPCOM C 20,MAEPCIU C 20,MAEPREG C 20,MAEPFON C 12,MAEPRRL N 9,MAEPDRL C 1,MAEPRLN C 20,MAEPREL C 20,MAEPRLM C 20"),
                new object[] { Rut, 101, "ZALLELIO SPA", "", "", "AV. PRAT", "120", "5", "IQUIQUE", "IQUIQUE", "TARAPACA", "572123456", 12345678, "5", "JUAN", "PEREZ", "SOTO" },
                new object[] { 77777777, 102, "FILIAL SPA", "", "", "", "", "", "", "", "", "", 0, "", "", "", "" },
                new object[] { 11111111, 0, "COMERCIAL NORTE", "", "", "", "", "", "", "", "", "", 0, "", "", "COMERCIAL NORTE", "" },
                new object[] { 22222222, 0, "DISTRIBUIDORA SUR", "", "", "", "", "", "", "", "", "", 0, "", "", "DISTRIBUIDORA SUR", "" });
            // The same company data goes into the Empresas table so that the header test gets
            // equal results from both stores.
            Inserta("Empresas", "EmRut", Rut, "EmCodigo", 101, "EmNombreRs", "ZALLELIO SPA", "EmCalle", "AV. PRAT", "EmNumero", "120", "EmOficina", "5",
                "EmComunaNombre", "IQUIQUE", "EmCiudadNombre", "IQUIQUE", "EmTelefono", "572123456", "EmRepLegRut", 12345678, "EmRepLegDv", "5",
                "EmRepLegNombres", "JUAN", "EmRepLegApPat", "PEREZ", "EmRepLegApMat", "SOTO");
            Inserta("Empresas", "EmRut", 77777777, "EmCodigo", 102, "EmNombreRs", "FILIAL SPA");
            // Clients are written through ClassClientes.Graba rather than Inserta, so any steps
            // that Graba adds apply here too.
            foreach (object[] C in new[] { new object[] { 11111111, "COMERCIAL NORTE" }, new object[] { 22222222, "DISTRIBUIDORA SUR" } })
            {
                ClassClientes Cli = new ClassClientes();
                Cli.C_CRut = (int)C[0]; Cli.C_CNombreRs = (string)C[1];
                Assert.True(Cli.Graba());
            }
            // Cost centers 1 and 2 go to both stores. The cost-center results report reads their
            // names as DESCRIPCION.
            Entorno.EscribeDbf(Path.Combine(Datos, "CECOSTO.DBF"), Campos("COSCODI N 3,COSNOMB C 20"), new object[] { 1, "VENTAS NORTE" }, new object[] { 2, "VENTAS SUR" });
            Inserta("CentroCosto", "CcCodigo", 1, "CcNombre", "VENTAS NORTE");
            Inserta("CentroCosto", "CcCodigo", 2, "CcNombre", "VENTAS SUR");
            // The vouchers go to the year file in Empresa and to the Comprobantes table, line by
            // line.
            EscribeCbt(Cbt);
            Entorno.EscribeDbf(Path.Combine(Datos, "COMPROBA.DBF"), Campos(CamposCbt));
            foreach (object[] L in Cbt)
                GrabaComprobante(L);
            // Balances are computed from Cbt itself, so PCTSALDOS, PCT10124 and PTO10124 agree
            // with the vouchers, including the unbalanced voucher 3-1.
            SortedDictionary<long, long[]> S = Saldos(Cbt);
            GrabaSaldos(Rut, 2024, S);
            EscribePct(Path.Combine(Empresa, "PCT10124.DBF"), false, S);
            EscribePct(Path.Combine(Empresa, "PTO10124.DBF"), true, S);
            // The PPTO table gets the same monthly budget, in PCTPT01 to PCTPT12, as the PCTDE
            // fields of the PTO file.
            foreach (long K in new[] { 4001001001, 3001001001 })
            {
                List<object> P = new List<object> { "PctEmpresa", Rut, "PctAño", 2024, "PCTCODI", K / 1000, "PCTCCOS", K % 1000 };
                for (int m = 1; m <= 12; m++) { P.Add("PCTPT" + m.ToString("00")); P.Add(Ppto(K)); }
                Inserta("PPTO", P.ToArray());
            }
        }

        static void EscribeCbt(IEnumerable<object[]> Lineas)
        {
            // Each line fills all 19 CamposCbt fields. The glosa is repeated into the name and
            // general glosa fields, the due date is 30 days after the voucher date, and the UF,
            // index and BOR fields are zero. Calling it again rewrites the whole year file.
            Entorno.EscribeDbf(Path.Combine(Empresa, "CBT10124.DBF"), Campos(CamposCbt), Lineas.Select(L => new object[] { L[0], L[1], L[2], L[3], L[4], L[5],
                L[6], L[7], L[8], L[9], L[10], L[10], ((DateTime)L[3]).AddDays(30), L[10], 0, 0, 0, 0, 0 }).ToArray());
        }

        static void GrabaComprobante(object[] L)
        {
            // Mirrors EscribeCbt for the table: the same 30-day due date and repeated glosa. The
            // UF amounts are doubles, so CampoTipo receives a double type rather than an integer
            // one.
            Inserta("Comprobantes", "cbtEmpresa", Rut, "cbtAño", ((DateTime)L[3]).Year, "cbtTipo", L[0], "cbtNumero", L[1], "cbtLinea", L[2], "cbtFechaEmi", L[3],
                "cbtCuenta", L[4], "cbtCcosto", L[5], "cbtDebe", L[6], "cbtHaber", L[7], "cbtRut", L[8], "cbtDocum", L[9], "cbtGlosa", L[10], "cbtNombre", L[10],
                "cbtGlosaGral", L[10], "cbtFechaVen", ((DateTime)L[3]).AddDays(30), "cbtDebeUf", 0.0, "cbtHaberUf", 0.0, "cbtValorUf", 0.0);
        }

        // Informe como lo arma su pantalla: año 2024, meses, pesos, centro de costo, cuentas y proveedor
        static ClassContabInformes Informe(bool Dbf, int MesD, int MesH, string Desde = "1000000", string Hasta = "4999999",
            bool Cc = false, string Ccosto = "0", string Proveedor = "")
        {
            // Months MesD to MesH bound the period, and Desde/Hasta bound the accounts. The
            // defaults 1000000 to 4999999 cover the whole plan. Cc goes in the second flag, and
            // Ccosto is the center that flag applies to.
            ClassContabInformes Ci = new ClassContabInformes(new[] { "2024", "1", MesD.ToString(), MesH.ToString() },
                new[] { true, Cc, false }, new[] { Desde, Hasta, Ccosto, Proveedor }, Dbf);
            // Rutemp_ is set after construction, as text.
            Ci.Rutemp_ = Rut.ToString();
            return Ci;
        }

        /// <summary>
        /// Single throws when the filter matches no row or several rows, so every lookup also
        /// checks that the row is unique.
        /// </summary>
        static DataRow Fila(DataTable Dt, string Filtro) { return Dt.Select(Filtro).Single(); }
        /// <summary>
        /// DBNull throws here, and double values are rounded to the nearest whole number, so
        /// expected amounts are whole.
        /// </summary>
        static long N(object Valor) { return Convert.ToInt64(Valor); }
        /// <summary>
        /// Loops run the dbf pass first, then the table pass.
        /// </summary>
        static readonly bool[] Ambos = { true, false };

        [Fact]
        public void EncabezadoDelInformeTraeLaEmpresaDelDbfYDeLaTabla()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                // Rutemp_ is set in the initializer after DBf, the same way Informe sets it.
                ClassContabInformes Ci = new ClassContabInformes { DBf = Dbf, Rutemp_ = Rut.ToString() };
                Assert.Equal("AV. PRAT 120 Of. 5", Ci.Direccion);
                Assert.Equal("12.345.678-5", Ci.RutRlegal);
                Assert.Equal("JUAN PEREZ SOTO", Ci.NombRlegal);
                Assert.Equal("IQUIQUE", Ci.Comuna);
                // A company identifier with no data gives a blank address, not an exception.
                Assert.Equal("", new ClassContabInformes { DBf = Dbf, Rutemp_ = "1" }.Direccion.Trim());
            }
        }

        [Fact]
        public void DescuadradoSumaDebeYHaberPorComprobante()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataTable Dt = Informe(Dbf, 1, 12).Descuadrado("2024");
                // Five vouchers: 1-1, 1-2 and 1-3 of type 1, 2-1 and 3-1. Only 3-1 differs, with a
                // debit of 200 against a credit of 150.
                Assert.Equal(5, Dt.Rows.Count);
                DataRow[] Malos = Dt.Rows.Cast<DataRow>().Where(r => N(r["DEBE"]) != N(r["HABER"])).ToArray();
                Assert.Single(Malos);
                Assert.Equal(new long[] { 3, 1, 200, 150 }, new[] { N(Malos[0][0]), N(Malos[0][1]), N(Malos[0]["DEBE"]), N(Malos[0]["HABER"]) });
            }
            // una linea con una cuenta que el plan no tiene: cada comprobante lista todas sus cuentas
            object[] Rara = V(3, 1, 3, 3, 15, 5550001, 0, 0, 50, 0, 0, "CUENTA RARA");
            GrabaComprobante(Rara);
            // The dbf is rewritten with the ten Cbt lines plus this one, matching the table row
            // written just above.
            EscribeCbt(Cbt.Concat(new[] { Rara }));
            foreach (bool Dbf in Ambos)
            {
                DataTable C = Informe(Dbf, 1, 12).CompCtasNoCorr("2024");
                // Eleven rows are the ten original lines plus the added one, and the check below
                // expects the unknown account to be listed.
                Assert.Equal(11, C.Rows.Count);
                Assert.Contains(C.Rows.Cast<DataRow>(), r => N(r[0]) == 3 && N(r[1]) == 1 && N(r[2]) == 5550001);
            }
        }

        [Fact]
        public void BalanceDeOchoColumnas()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataTable B = Informe(Dbf, 1, 3).BceGral().Tables["BALANCE"];
                // Only leaf accounts with movements appear, so parent accounts and MAQUINARIAS are
                // absent.
                Assert.Equal(new long[] { 1001001, 1001002, 2001001, 3001001, 4001001 }, B.Rows.Cast<DataRow>().Select(r => N(r["CUENTA"])).OrderBy(x => x));
                string[] Col = { "DEBITOS", "CREDITOS", "DEUDOR", "ACREEDOR", "ACTIVO", "PASIVO", "PERDIDA", "GANANCIA" };
                // CLIENTES: debits 1000 + 500 = 1500, credits 400, debit balance 1100, shown under
                // ACTIVO.
                Assert.Equal(new long[] { 1500, 400, 1100, 0, 1100, 0, 0, 0 }, Col.Select(c => N(Fila(B, "CUENTA=1001002")[c])));
                // VENTAS: credits 1000 from center 1 and 500 from center 2 give a creditor balance
                // of 1500, shown as GANANCIA.
                Assert.Equal(new long[] { 0, 1500, 0, 1500, 0, 0, 0, 1500 }, Col.Select(c => N(Fila(B, "CUENTA=4001001")[c])));
                Assert.Equal("CLIENTES", Fila(B, "CUENTA=1001002")["NOMBRE"].ToString().Trim());
                // Column totals: ACTIVO is CAJA 400 - 300 = 100 plus CLIENTES 1100, giving 1200.
                // PASIVO is PROVEEDORES 150, PERDIDA is SUELDOS 300 + 200 = 500, and GANANCIA is
                // 1500.
                Assert.Equal(new long[] { 1200, 150, 500, 1500 }, Col.Skip(4).Select(c => B.Rows.Cast<DataRow>().Sum(r => N(r[c]))));
            }
        }

        [Fact]
        public void FiltroDeCentroDeCostoEnLosSaldos()
        {
            Prepara();
            ClassContabInformes Ci = Informe(false, 1, 3, Cc: true, Ccosto: "1");
            DataTable B = Ci.BceGral().Tables["BALANCE"];
            // Center 1 only has the January VENTAS credit of 1000 and the March SUELDOS debit of
            // 300. The CAJA and CLIENTES lines use center 0.
            Assert.Equal(new long[] { 3001001, 4001001 }, B.Rows.Cast<DataRow>().Select(r => N(r["CUENTA"])).OrderBy(x => x));
            Assert.Equal(1000, N(Fila(B, "CUENTA=4001001")["GANANCIA"]));
            DataTable Pct = Ci.ArchPct(false, "", true, 2);
            // The expected figures are exactly center 2's: the February VENTAS credit of 500 and
            // the March SUELDOS debit of 200, although Ci was built for center 1.
            Assert.Equal(new long[] { 500, 200 }, new[] { N(Fila(Pct, "PCTCODI=4001001")["PCTHA02"]), N(Fila(Pct, "PCTCODI=3001001")["PCTDE03"]) });
            // PCTSALDOS holds two center 2 rows, 4001001002 and 3001001002.
            Assert.Equal(2, Ci.RecuperaSaldos(false, "2").Rows.Count);
        }

        [Fact]
        public void BalanceDeActivosYPasivosConAjustesIfrs()
        {
            Prepara();
            DataTable Sin = Informe(true, 1, 3).BceActPas(false);
            Assert.Equal(9, Sin.Rows.Count);
            // The parent 1001000 carries CAJA 100 plus CLIENTES 1100 = 1200 in SALDO and 0 in
            // SALDOACUM.
            Assert.Equal(new long[] { 1200, 0 }, new[] { N(Fila(Sin, "CUENTA=1001000")["SALDO"]), N(Fila(Sin, "CUENTA=1001000")["SALDOACUM"]) });
            Assert.Equal(1100, N(Fila(Sin, "CUENTA=1001002")["SALDOACUM"]));
            // Gains show as debit minus credit: 0 - 1500.
            Assert.Equal(-1500, N(Fila(Sin, "CUENTA=4001000")["SALDO"]));
            // A type 5 voucher in December, outside months 1 to 3, written only to the table. Both
            // passes below still expect its 100.
            GrabaComprobante(V(5, 1, 1, 12, 31, 3001001, 0, 100, 0, 0, 0, "DETERIORO"));
            GrabaComprobante(V(5, 1, 2, 12, 31, 1001002, 0, 0, 100, 0, 0, "DETERIORO"));
            foreach (bool Dbf in Ambos)
            {
                DataTable Ifrs = Informe(Dbf, 1, 3).BceActPas(true);
                Assert.Equal(5, Ifrs.Rows.Count);
                // CLIENTES: period balance 1100, adjustment -100, and accumulated 1100 - 100 =
                // 1000.
                Assert.Equal(new long[] { 1100, -100, 1000 }, new[] { "SALDO", "SALDOIFRS", "SALDOACUM" }.Select(c => N(Fila(Ifrs, "CUENTA=1001002")[c])));
                // SUELDOS: 500 plus the adjustment debit of 100.
                Assert.Equal(600, N(Fila(Ifrs, "CUENTA=3001001")["SALDOACUM"]));
                // PROVEEDORES' credit balance of 150 shows as negative.
                Assert.Equal(-150, N(Fila(Ifrs, "CUENTA=2001001")["SALDOACUM"]));
            }
            // la tabla de saldos con la cuenta madre 1001000: la madre conserva su saldo acumulado
            Inserta("PCTSALDOS", "PctEmpresa", Rut, "PctAño", 2024, "PCTCODI", 1001000, "PCTCCOS", 0, "PCTDE01", 1200);
            Assert.Equal(1200, N(Fila(Informe(false, 1, 3).BceActPas(true), "CUENTA=1001000")["SALDOACUM"]));
        }

        [Fact]
        public void BalancePorMesConProyeccionDelPresupuesto()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataSet Ds = Informe(Dbf, 1, 3).BalancePorMes(new[] { false, false, true });
                DataTable Real = Ds.Tables["Real"];
                Assert.Equal(5, Real.Rows.Count);
                // CLIENTES by month: January 1000, February 500 - 400 = 100, March 0, total 1100.
                Assert.Equal(new long[] { 1100, 1000, 100, 0 }, new[] { "SALDO", "ENERO", "FEBRERO", "MARZO" }.Select(c => N(Fila(Real, "CUENTA=1001002")[c])));
                // The result is gains minus losses: January 1000, February 500, March -(300 + 200)
                // = -500, total 1000.
                Assert.Equal(new long[] { 1000, 500, -500, 1000 }, new[] { "ENERO", "FEBRERO", "MARZO", "SALDO" }.Select(c => N(Fila(Ds.Tables["Resumen"], "NOMBRE='RESULTADO'")[c])));
                // The budget table holds VENTAS center 1 at 1000 in December as in every month.
                Assert.Equal(1000, N(Fila(Ds.Tables["Ppto"], "CUENTA=4001001")["DICIEMBRE"]));
                // Real months keep the actual credit (February -500), and the months after March
                // take the budget with the same sign (April -1000).
                Assert.Equal(new long[] { -500, -1000 }, new[] { "FEBRERO", "ABRIL" }.Select(c => N(Fila(Ds.Tables["RealMasPpto"], "CUENTA=4001001")[c])));
                DataRow Res = Fila(Ds.Tables["RealMasPtRes"], "NOMBRE='RESULTADO'");
                // Projected months yield 1000 - 400 = 600 each, so the year is the real 1000 plus
                // nine times 600, which is 6400.
                Assert.Equal(new long[] { 600, 6400 }, new[] { N(Res["ABRIL"]), N(Res["SALDO"]) });
                DataTable Pr = Ds.Tables["PptoResumen"];
                // The budget summary for May is 1000 in income, 400 in expenses and 600 in result,
                // and the year is 12 * 600 = 7200.
                Assert.Equal(new long[] { 1000, 400, 600, 7200 }, new[] { "INGRESOS", "GASTOS", "RESULTADO" }.Select(n => N(Fila(Pr, "NOMBRE='" + n + "'")["MAYO"]))
                    .Concat(new[] { N(Fila(Pr, "NOMBRE='RESULTADO'")["SALDO"]) }));
            }
        }

        [Fact]
        public void BalanceClasificadoYSuImpresion()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataSet Ds = Informe(Dbf, 1, 3).ArchBceClas(Dbf, false, "", false, 0, new[] { "2024", "1", "1", "3" });
                DataTable Act = Ds.Tables["ACTIVO"];
                // Four asset rows: 1000000, 1001000, CAJA and CLIENTES. Parents carry SALDO,
                // leaves carry SALDOACUM.
                Assert.Equal(4, Act.Rows.Count);
                Assert.Equal(new long[] { 1200, 1200, 100, 1100 }, new[] { "CUENTA=1000000", "CUENTA=1001000" }.Select(f => N(Fila(Act, f)["SALDO"]))
                    .Concat(new[] { "CUENTA=1001001", "CUENTA=1001002" }.Select(f => N(Fila(Act, f)["SALDOACUM"]))));
                Assert.Equal(150, N(Fila(Ds.Tables["PASIVO"], "CUENTA=2000000")["SALDO"]));
                Assert.Equal(500, N(Fila(Ds.Tables["PERDIDA"], "CUENTA=3001001")["SALDOACUM"]));
                Assert.Equal(1500, N(Fila(Ds.Tables["GANANCIA"], "CUENTA=4001001")["SALDOACUM"]));
                DataGridView GAct = Grilla(Act), GPas = Grilla(Ds.Tables["PASIVO"]);
                // The printout pairs asset and liability rows side by side. Row 0 pairs 1000000
                // (1200) with 2000000 (150). Row 3 is CLIENTES with 1100, and its liability side
                // is 0 because PASIVO has only three rows.
                DataTable Imp = new ClassContabInformes().ClasifActPas(ref GAct, ref GPas).Tables["BALANCECLASIFICADO"];
                Assert.Equal(4, Imp.Rows.Count);
                Assert.Equal(new long[] { 1000000, 1200, 2000000, 150 }, new[] { "ACODIGOCUENTA", "APARCIAL", "RCODIGOCUENTA", "RPARCIAL" }.Select(c => N(Imp.Rows[0][c])));
                Assert.Equal(new long[] { 1100, 0 }, new[] { N(Imp.Rows[3]["AACUMULADO"]), N(Imp.Rows[3]["RACUMULADO"]) });
                // With center 1: SUELDOS 300 and VENTAS 1000.
                DataSet Cc = Informe(Dbf, 1, 3).ArchBceClas(Dbf, false, "", true, 1, new[] { "2024", "1", "1", "3" });
                Assert.Equal(new long[] { 300, 1000 }, new[] { N(Fila(Cc.Tables["PERDIDA"], "CUENTA=3001001")["SALDOACUM"]), N(Fila(Cc.Tables["GANANCIA"], "CUENTA=4001001")["SALDOACUM"]) });
            }
        }

        [Fact]
        public void BalanceClasificadoConsolidaLasEmpresasDelGrupo()
        {
            Prepara();
            // The second company's January contribution: CAJA debit and PROVEEDORES credit of 5000
            // each, with no result accounts.
            SortedDictionary<long, long[]> Filial = Saldos(new[] { V(1, 1, 1, 1, 2, 1001001, 0, 5000, 0, 0, 0, "APORTE"), V(1, 1, 2, 1, 2, 2001001, 0, 0, 5000, 0, 0, "APORTE") });
            Directory.CreateDirectory(Datos + "\\102");
            // Written in both stores, in folder 102 and as PCTSALDOS rows under the second
            // company's identifier.
            EscribePct(Path.Combine(Datos + "\\102", "PCT10224.DBF"), false, Filial);
            GrabaSaldos(77777777, 2024, Filial);
            // Group GRUPO lists both companies in CONSOLIDADO.DBF and in the table.
            Entorno.EscribeDbf(Path.Combine(Datos, "CONSOLIDADO.DBF"), Campos("CONNOMBRE C 20,CONRUT N 9"), new object[] { "GRUPO", Rut }, new object[] { "GRUPO", 77777777 });
            Inserta("CONSOLIDADO", "CONNOMBRE", "GRUPO", "CONRUT", Rut);
            Inserta("CONSOLIDADO", "CONNOMBRE", "GRUPO", "CONRUT", 77777777);
            foreach (bool Dbf in Ambos)
            {
                DataSet Ds = Informe(Dbf, 1, 3).ArchBceClas(Dbf, true, "GRUPO", false, 0, new[] { "2024", "1", "1", "3" });
                // Consolidated: assets 1200 + 5000 = 6200 and CAJA 100 + 5000 = 5100.
                Assert.Equal(new long[] { 6200, 5100 }, new[] { N(Fila(Ds.Tables["ACTIVO"], "CUENTA=1000000")["SALDO"]), N(Fila(Ds.Tables["ACTIVO"], "CUENTA=1001001")["SALDOACUM"]) });
                // PROVEEDORES 150 + 5000 = 5150. GANANCIA stays at 1500 because the second company
                // has no results.
                Assert.Equal(5150, N(Fila(Ds.Tables["PASIVO"], "CUENTA=2001001")["SALDOACUM"]));
                Assert.Equal(1500, N(Fila(Ds.Tables["GANANCIA"], "CUENTA=4001001")["SALDOACUM"]));
            }
        }

        [Fact]
        public void LibroDiarioDeLosMeses()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataTable D = Informe(Dbf, 2, 3).LibroDiario(Dbf).Tables["LIBRODIARIO"];
                // Months 2 and 3 hold vouchers 1-2, 1-3, 2-1 and 3-1, with two lines each.
                Assert.Equal(8, D.Rows.Count);
                // Both lines of a voucher share one CODEIND, and the values ascend in the order of
                // the voucher dates.
                Assert.Equal(new long[] { 2051000002, 2051000002, 2201000003, 2201000003, 3012000001, 3012000001, 3153000001, 3153000001 },
                    D.Rows.Cast<DataRow>().Select(r => N(r["CODEIND"])));
                // Debits 400 + 500 + 300 + 200 = 1400. Credits 400 + 500 + 300 + 150 = 1350, the
                // gap being voucher 3-1.
                Assert.Equal(new long[] { 1400, 1350 }, new[] { "CODEDEB", "CODEHAB" }.Select(c => D.Rows.Cast<DataRow>().Sum(r => N(r[c]))));
                // CODENCT takes the account name from the plan.
                Assert.Equal("PROVEEDORES", Fila(D, "CODECUE=2001001")["CODENCT"]);
            }
        }

        [Fact]
        public void LibroMayorYSuImpresionConSaldoInicial()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataTable M = Informe(Dbf, 1, 3, "1001002", "1001002").LibroMayor(Dbf).Tables[0];
                // CLIENTES running balance: 1000, then 1000 - 400 = 600, then 600 + 500 = 1100.
                Assert.Equal(new long[] { 1000, 600, 1100 }, M.Rows.Cast<DataRow>().Select(r => N(r["SALDO"])));
                Assert.Equal("CLIENTES", M.Rows[0]["CODENCT"]);
                DataTable Rango = Informe(Dbf, 1, 3, "1001001", "1001002").LibroMayor(Dbf).Tables[0];
                // Accounts come in code order and the running balance restarts for each: CAJA 400
                // and 400 - 300 = 100, then CLIENTES as above.
                Assert.Equal(new long[] { 400, 100, 1000, 600, 1100 }, Rango.Rows.Cast<DataRow>().Select(r => N(r["SALDO"])));
                DataTable I = Informe(Dbf, 2, 3, "1001002", "1001002").MayorImpresion(Dbf).Tables["LIBRODIARIO"];
                // In the printout for February and March, CODELIN holds the opening balance of
                // 1000 carried from January, and CODEIND holds the running balance 600 and 1100.
                Assert.Equal(new long[] { 1000, 1000 }, I.Rows.Cast<DataRow>().Select(r => N(r["CODELIN"])));
                Assert.Equal(new long[] { 600, 1100 }, I.Rows.Cast<DataRow>().Select(r => N(r["CODEIND"])));
            }
        }

        // En Access una linea puede no tener vencimiento, y el mayor se imprime tambien solo en UF
        [Fact]
        public void DiarioYMayorDeAccessConLineaSinVencimientoYEnUf()
        {
            Prepara();
            ClassBaseDatos Bd = new ClassBaseDatos();
            // UF amounts are the pesos divided by 250, so 1000 becomes 4 and 400 becomes 1.6.
            Assert.True(Bd.Graba("UPDATE Comprobantes SET cbtDebeUf=cbtDebe/250.0, cbtHaberUf=cbtHaber/250.0"));
            // Only voucher 1-2 in the table loses its due date. The dbf is left unchanged.
            Assert.True(Bd.Graba("UPDATE Comprobantes SET cbtFechaVen=NULL WHERE cbtTipo=1 AND cbtNumero=2"));
            DataTable D = Informe(false, 2, 3).LibroDiario(false).Tables["LIBRODIARIO"];
            // Voucher 1-2 is the only February-to-March type 1 voucher with a CAJA line.
            Assert.Equal(DBNull.Value, Fila(D, "CODETIP=1 AND CODECUE=1001001")["CODEFVE"]);
            ClassContabInformes Ci = Informe(false, 1, 3, "1001002", "1001002");
            Assert.Equal(new long[] { 1000, 600, 1100 }, Ci.MayorImpresion(false).Tables["LIBRODIARIO"].Rows.Cast<DataRow>().Select(r => N(r["CODEIND"])));
            Ci.Pesos = false;
            DataTable Uf = Ci.MayorImpresion(false).Tables["LIBRODIARIO"];
            // Debits of the three CLIENTES lines are 4, 0 and 2, followed by credits 0, 1.6 and 0,
            // listed column by column by SelectMany.
            Assert.Equal(new[] { 4, 0, 2, 0, 1.6, 0 }, new[] { "CODEDEB", "CODEHAB" }.SelectMany(c => Uf.Rows.Cast<DataRow>().Select(r => Convert.ToDouble(r[c]))));
        }

        [Fact]
        public void CuentaCorrientePorDocumentoYSuImpresion()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataSet Ds = Informe(Dbf, 1, 3, "1001002", "1001002").CtaCte(new[] { true, false, false }, new[] { false, false, false }, "");
                DataTable Sum = Ds.Tables["CTACTE"], Det = Ds.Tables["CtaCte"];
                // Balances per client and document: document 501 has 1000 - 400 = 600, and
                // document 601 has 500.
                Assert.Equal(new long[] { 11111111, 501, 600, 600, 22222222, 601, 500, 500 },
                    Sum.Rows.Cast<DataRow>().SelectMany(r => new[] { N(r["RUT"]), N(r["DOCUMENTO"]), N(r["SALDO"]), N(r["ACUM"]) }));
                Assert.Equal("COMERCIAL NORTE", Sum.Rows[0]["NOMBRE"].ToString().Trim());
                // The detail accumulates within a document and restarts at 601: 1000, 600, then
                // 500.
                Assert.Equal(new long[] { 1000, 600, 500 }, Det.Rows.Cast<DataRow>().Select(r => N(r["ACUM"])));
                Assert.Equal(new long[] { 600, 500 }, new[] { N(Det.Rows[1]["SALDO"]), N(Det.Rows[2]["SALDO"]) });
                DataGridView G = Grilla(Sum);
                DataTable Imp = new ClassContabInformes().CtaCteImpresion(Dbf, new[] { true, false, false }, ref G).Tables["CTACTE"];
                // Row 1 of the printout is document 601, with the client and document in CODEANA
                // and CODENUE.
                Assert.Equal(new long[] { 22222222, 601, 500, 500 }, new[] { "CODEANA", "CODENUE", "SALDO", "SALDOAC" }.Select(c => N(Imp.Rows[1][c])));
                Assert.Equal("DISTRIBUIDORA SUR", Imp.Rows[1]["CODENOM"].ToString().Trim());
            }
        }

        [Fact]
        public void BuscarDatoPorDocumentoMontoYGlosa()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                ClassContabInformes Ci = Informe(Dbf, 1, 12);
                // Document 501 matches the four lines of vouchers 1-1 and 1-2.
                DataTable D = Ci.BuscarDato(new[] { "", "501", "", "", "", "" }, new[] { false, false, false }, false, "2024");
                Assert.Equal(4, D.Rows.Count);
                Assert.Equal(new[] { "CAJA", "CLIENTES", "CLIENTES", "VENTAS" }, D.Rows.Cast<DataRow>().Select(r => r["CUENTA"].ToString().Trim()).OrderBy(x => x));
                Assert.All(D.Rows.Cast<DataRow>(), r => Assert.Equal("COMERCIAL NORTE", r["NOMBRE"].ToString().Trim()));
                // The amount range 350 to 450 matches the two lines of voucher 1-2, each for 400.
                Assert.Equal(2, Ci.BuscarDato(new[] { "", "", "350", "450", "", "" }, new[] { false, false, false }, false, "2024").Rows.Count);
                // Lowercase text still finds the two uppercase ARRIENDO BODEGA lines.
                Assert.Equal(2, Ci.BuscarDato(new[] { "", "", "", "", "", "bodega" }, new[] { false, false, true }, true, "2024").Rows.Count);
                // Empty criteria return all ten lines of Cbt.
                Assert.Equal(10, Ci.BuscarDato(new[] { "", "", "", "", "", "" }, new[] { false, false, false }, false, "2024").Rows.Count);
            }
        }

        [Fact]
        public void PresupuestoVsRealConLosDosAñosAnteriores()
        {
            Prepara();
            // Previous year: a March VENTAS credit of 700 in center 1. The file two years back is
            // written with headers only.
            SortedDictionary<long, long[]> Ant = Saldos(new[] { V(1, 1, 1, 3, 9, 4001001, 1, 0, 700, 0, 0, "VENTA 2023") });
            GrabaSaldos(Rut, 2023, Ant);
            EscribePct(Path.Combine(Empresa, "PTO10123.DBF"), true, Ant);
            EscribePct(Path.Combine(Empresa, "PTO10122.DBF"), true, new SortedDictionary<long, long[]>());
            string[] Col = { "PPTOMES", "REALMES", "VARMES", "PPTOACU", "REALACU", "VARACU", "PPTOTOTAL", "REALANO", "ANOANT", "ANOACANT" };
            foreach (bool Dbf in Ambos)
            {
                DataTable P = Informe(Dbf, 1, 3).PptoVsReal(false);
                // SUELDOS in March: budget 400, real 300 + 200 = 500, difference -100.
                // Accumulated: 3 * 400 = 1200 against 500. Year budget 4800.
                Assert.Equal(new long[] { 400, 500, -100, 1200, 500, 700, 4800, 500, 0, 0 }, Col.Select(c => N(Fila(P, "CODIGO=3001001")[c])));
                // VENTAS: no March sales, so the month difference is 1000. Accumulated: 3000
                // against 1000 + 500 = 1500. Year budget 12000, and the previous year's 700.
                Assert.Equal(new long[] { 1000, 0, 1000, 3000, 1500, 1500, 12000, 1500, 700, 700 }, Col.Select(c => N(Fila(P, "CODIGO=4001001")[c])));
                // -100 / 400 * 100 = -25 percent.
                Assert.Equal(-25.0, (double)Fila(P, "CODIGO=3001001")["PORMES"], 6);
                // 1500 / 3000 * 100 = 50 percent.
                Assert.Equal(50.0, (double)Fila(P, "CODIGO=4001001")["PORACU"], 6);
                // The family joins the first four digits with the name of parent 3001000.
                Assert.Equal("3001 GASTOS", Fila(P, "CODIGO=3001001")["FAM"]);
                Assert.Equal(new long[] { 3001001, 4001001 }, Informe(Dbf, 1, 3).PptoVsReal(true).Rows.Cast<DataRow>().Select(r => N(r["CODIGO"])).OrderBy(x => x));
            }
        }

        [Fact]
        public void ResultadoPorCentroDeCostoPorMes()
        {
            Prepara();
            foreach (bool Dbf in Ambos)
            {
                DataSet Ds = Informe(Dbf, 1, 3).ResulPorCc(true, Dbf);
                DataTable G = Ds.Tables["Por Mes"];
                // Center 1: January sales of 1000 and March salaries of -300, totalling 700.
                Assert.Equal(new object[] { "VENTAS NORTE", 700L, 1000L, 0L, -300L }, new[] { "DESCRIPCION", "TOTALES", "ENERO", "FEBRERO", "MARZO" }.Select(c => Fila(G, "CODIGO=1")[c]));
                Assert.Equal(new object[] { "VENTAS SUR", 300L, 0L, 500L, -200L }, new[] { "DESCRIPCION", "TOTALES", "ENERO", "FEBRERO", "MARZO" }.Select(c => Fila(G, "CODIGO=2")[c]));
                string[] Meses = { "TOTALES", "ENERO", "FEBRERO", "MARZO" };
                Assert.Equal(new long[] { 1000, 1000, 500, -500 }, Meses.Select(c => N(Fila(G, "DESCRIPCION='TOTALES'")[c])));
                DataTable R = Ds.Tables["Resumen"];
                // Center 2: income 500, expenses 200, result 300. Porc is 200 / 500 * 100 = 40.
                Assert.Equal(new object[] { "VENTAS SUR", 500L, 200L, 300L, 40.0 }, new[] { "Nombre", "Ingresos", "Gastos", "Resultado", "Porc" }.Select(c => Fila(R, "Cc=2")[c]));
                DataTable D = Informe(Dbf, 1, 3).ResulPorCc(false, Dbf).Tables["Por Mes"];
                // The detailed form lists each center and account: SUELDOS center 1 is -300 in
                // March.
                Assert.Equal(new long[] { -300, 0, 0, -300 }, Meses.Select(c => N(Fila(D, "CC=1 AND CUENTA=3001001")[c])));
                Assert.Equal(new long[] { 1000, 1000, 500, -500 }, Meses.Select(c => N(Fila(D, "NOMBRE='TOTALES'")[c])));
            }
            // ventas de enero del centro 1 por 3.000 millones mas: los totales pasan los 2.147 millones
            SortedDictionary<long, long[]> S = Saldos(Cbt);
            // Slot 12 is the January credit of key 4001001001. Adding 3000000000 passes the int
            // limit of 2147483647.
            S[4001001001][12] += 3000000000;
            EscribePct(Path.Combine(Empresa, "PTO10124.DBF"), true, S);
            Assert.True(new ClassBaseDatos().Graba("UPDATE PCTSALDOS SET PCTHA01=PCTHA01+3000000000 WHERE PCTCODI=4001001 AND PCTCCOS=1"));
            foreach (bool Dbf in Ambos)
                Assert.Equal(3000001000, N(Fila(Informe(Dbf, 1, 3).ResulPorCc(true, Dbf).Tables["Por Mes"], "DESCRIPCION='TOTALES'")["ENERO"]));
            // un año sin cuentas de resultado: el informe y su resumen salen en cero
            EscribePct(Path.Combine(Empresa, "PTO10124.DBF"), true, new SortedDictionary<long, long[]>());
            Assert.True(new ClassBaseDatos().Graba("DELETE FROM PCTSALDOS"));
            foreach (bool Dbf in Ambos)
                foreach (bool Resumido in Ambos)
                    Assert.Equal(0, N(Fila(Informe(Dbf, 1, 3).ResulPorCc(Resumido, Dbf).Tables["Por Mes"], (Resumido ? "DESCRIPCION" : "NOMBRE") + "='TOTALES'")["TOTALES"]));
        }

        [Fact]
        public void SumaSaldoGrabaLasSumasMensualesDeLaCuenta()
        {
            Prepara();
            ClassBaseDatos Bd = new ClassBaseDatos();
            // An empty where clause is passed, and a row is added to the returned table to build
            // the record by hand.
            DataTable Dt = Bd.TablaTodaWere("Fut", "");
            DataRow Dr = Dt.Rows.Add();
            // Every column is set to zero first, so no field stays DBNull before the key and
            // amounts are set.
            foreach (DataColumn C in Dt.Columns) Dr[C] = 0;
            Dr["PctEmpresa"] = Rut; Dr["PctAño"] = 2024; Dr["PCTCODI"] = 4001001; Dr["PCTCCOS"] = 1; Dr["PCTHA01"] = 1000; Dr["PCTPT01"] = 1200;
            ClassSumaSaldo Ss = new ClassSumaSaldo();
            // Loaded from row 0 for month 1, then saved. Month 2 is loaded from the same row after
            // PCTHA02 changes.
            Ss.LlenaClase(ref Dt, 0, "1");
            Assert.True(Ss.Graba());
            Dr["PCTHA02"] = 500;
            Ss.LlenaClase(ref Dt, 0, "2");
            Assert.True(Ss.Graba());
            DataTable Fut = Bd.TablaTodaWere("Fut", Ss.Were());
            Assert.Single(Fut.Rows);
            // One Fut row keeps both months and the budget, rather than two rows for the same key.
            Assert.Equal(new long[] { 1000, 500, 1200 }, new[] { "PCTHA01", "PCTHA02", "PCTPT01" }.Select(c => N(Fut.Rows[0][c])));
        }

        [Fact]
        public void CorreccionMonetariaDelDbfPasaPorLaGrillaALaTabla()
        {
            Prepara();
            // A dbf row: year, month, COMES1 = F1, COMES2 = F2, COMES3 to COMES12 zero, and
            // COMES13 = Kp.
            Func<int, int, double, double, double, object[]> Fac = (A, M, F1, F2, Kp) => new object[] { A, M, F1, F2 }
                .Concat(Enumerable.Repeat((object)0, 10)).Concat(new object[] { Kp }).ToArray();
            Entorno.EscribeDbf(Path.Combine(Datos, "CORMONET.DBF"), Campos("CORANO N 4,CORMES N 2," + string.Join(",", Enumerable.Range(1, 13).Select(n => "COMES" + n + " N 8 4"))),
                Fac(2024, 1, 1.0, 0, 1.01), Fac(2024, 3, 1.025, 1.018, 1.03), Fac(2023, 3, 1.5, 1.5, 1.5));
            ClassCorMon Dbf = new ClassCorMon(true) { Ano_ = 2024 };
            Dbf.RecupDbf();
            Dbf.LlenaClaseDbf();
            // The first month of the year gives COMES1 = 1.0 and COMES13 = 1.01.
            Assert.Equal(new[] { 1.0, 1.01 }, new[] { Dbf.Mes01_, Dbf.Mes13_ });
            // 1000 * 1.025 from month 3, column 1.
            Assert.Equal(1025, Dbf.ValorReajustado(1000, "3", "2024", "1"), 6);
            DataTable Grid = Dbf.TablaDtg();
            // The grid is transposed: row Cod=n holds COMESn by month and Cod=0 holds COMES13, so
            // Mes03 gives 1.025 and 1.03.
            Assert.Equal(new[] { 1.025, 1.03 }, new[] { (double)Fila(Grid, "Cod=1")["Mes03"], (double)Fila(Grid, "Cod=0")["Mes03"] });
            ClassCorMon Sql = new ClassCorMon(false) { Ano_ = 2024, DtGrid_ = Grid };
            Assert.True(Sql.Graba());
            Assert.Equal(1.03, new ClassCorMon(false).Factor("3", "2024", "13"), 6);
            Sql.Recupera();
            // Twelve rows for the year, although the dbf held only months 1 and 3.
            Assert.Equal(12, Sql.DtCmAño_.Rows.Count);
            Assert.Equal(1.03, Sql.Factor("3", "2024", "13"), 6);
            // (1.025 - 1) * 100 = 2.5.
            Assert.Equal(2.5, Sql.Porcentaje("3", "2024", "1"), 6);
            // 1.018 - 1 = 0.018.
            Assert.Equal(0.018, Sql.FactorDecimal("3", "2024", "2"), 6);
            Sql.Mes_ = 3; Sql.Mes01_ = 1.1;
            Assert.True(Sql.GrabaLinea());
            Sql.Recupera();
            Assert.Equal(1.1, Sql.Factor("3", "2024", "1"), 6);
            Assert.True(Sql.Elimina());
            // Removing month 3 leaves eleven rows.
            Assert.Equal(11, Sql.Recupera().Rows.Count);
        }

        [Fact]
        public void TraspasoDeLaPlanillaDelSiiGrabaSusFactores()
        {
            Prepara();
            string Libro = Path.Combine(Datos, "cm2024.xlsx");
            object[] Titulos = new object[] { "Mes" }.Concat(new[] { "Ene", "Feb", "Mar", "Abr", "May", "Jun", "Jul", "Ago", "Sep", "Oct", "Nov", "Dic" }).ToArray();
            // The Capital Inicial row carries 1.05 and 1.04 in the January and February columns,
            // and the Enero row carries 1.03 and 1.02.
            Planilla(Libro, "CM2024", Titulos, new object[] { "Capital Inicial", 1.05, 1.04 }.Concat(Enumerable.Repeat((object)1.0, 10)).ToArray(),
                new object[] { "Enero", 1.03, 1.02 }.Concat(Enumerable.Repeat((object)1.0, 10)).ToArray());
            ClassCorMon Cm = new ClassCorMon(false) { Ano_ = 2024 };
            Cm.TraspasaSii(Libro, "CM2024");
            Assert.Equal(12, Cm.Recupera().Rows.Count);
            // Capital Inicial feeds column 13 and Enero feeds column 1 of each month. There is no
            // row for column 2, so it stays 0.
            Assert.Equal(new[] { 1.05, 1.03, 1.04, 1.02, 0 }, new[] { Cm.Factor("1", "2024", "13"), Cm.Factor("1", "2024", "1"), Cm.Factor("2", "2024", "13"),
                Cm.Factor("2", "2024", "1"), Cm.Factor("2", "2024", "2") });
        }

        [Fact]
        public void ConfiguracionDeActivoFijoTraspasadaDelDbf()
        {
            Prepara();
            Entorno.EscribeDbf(Path.Combine(Datos, "CONFAFIJ.DBF"), Campos("AFCTAMAY N 7,AFCTADEP N 7,AFCTADAC N 7,AFCTACMA N 7,AFCTACMD N 7,AFDEPREC N 1"),
                new object[] { 1002001, 3001001, 1001001, 4001001, 3001001, 1 }, new object[] { 1001002, 0, 0, 4001001, 0, 2 });
            // Both dbf rows are read.
            Assert.Equal(2, new ClassAfijoConf(true).RecuperaTodaDbf().Rows.Count);
            new ClassAfijoConf(true).TraspasaDbf();
            ClassAfijoConf Af = new ClassAfijoConf(false) { AfCuenta_ = 1002001 };
            Af.Recupera();
            // The first row's depreciation, accumulated depreciation and two correction accounts,
            // in AFCTADEP, AFCTADAC, AFCTACMA, AFCTACMD order.
            Assert.Equal(new[] { 3001001, 1001001, 4001001, 3001001 }, new[] { Af.AfDeprec_, Af.AfDepAcum_, Af.AfCmCta_, Af.AfCmDep_ });
            // AFDEPREC 1 gives true, and the second row's 2 gives false.
            Assert.True(Af.AfSeDepre_);
            Af.AfCuenta_ = 1001002;
            Af.Recupera();
            Assert.False(Af.AfSeDepre_);
            Assert.Equal("MAQUINARIAS", Fila(Af.CboCtas(), "Cod=1002001")["Des"]);
            Assert.Equal("CLIENTES", Fila(Af.TablaCombo(), "Cod=1001002")["Des"]);
            // Deletes the current account, 1001002, leaving only 1002001.
            Assert.True(Af.Elimina());
            Af.RecuperaToda();
            Assert.Equal(1002001, N(Af.AfDts_.Rows.Cast<DataRow>().Single()["AfCuenta"]));
        }

        [Fact]
        public void IpcTraspasadoDelDbfYSumaDeUnPeriodo()
        {
            Prepara();
            Entorno.EscribeDbf(Path.Combine(Datos, "IPC.DBF"), Campos("IPANO N 4,IPMES N 2,IPFAC N 6 2"),
                new object[] { 2023, 12, 0.5 }, new object[] { 2024, 1, 0.3 }, new object[] { 2024, 2, 0.6 });
            ClassIpc Ipc = new ClassIpc();
            Ipc.TraspasoDbf();
            Ipc.IpcAño_ = 2024; Ipc.IpcMes_ = 2;
            Ipc.Recupera();
            // February's factor is read back after the transfer.
            Assert.Equal(0.6, Ipc.IpcVal_, 6);
            Ipc.IpcUf_ = 36800.5;
            Assert.True(Ipc.Graba());
            // The period from December to February includes both ends: 0.5 + 0.3 + 0.6 = 1.4.
            Assert.Equal(1.4, Ipc.RecuperaIPC(new[] { 2023, 12, 2024, 2 }), 6);
            // un nuevo traspaso del dbf deja la UF grabada del mes
            Ipc.TraspasoDbf();
            DataTable T = Ipc.RecuperaToda(true);
            // The first row returned is February's, still carrying the UF saved before the second
            // transfer.
            Assert.Equal(new[] { 2.0, 36800.5 }, new[] { Convert.ToDouble(T.Rows[0]["IpcMes"]), Convert.ToDouble(T.Rows[0]["IpcUf"]) });
            // A repeated transfer adds no duplicate months.
            Assert.Equal(3, T.Rows.Count);
        }

        // Un .xlsx minimo de una hoja, con textos en linea, como la planilla del SII
        static void Planilla(string Archivo, string Hoja, params object[][] Filas)
        {
            // The minimum package: content types, root relationships, a workbook with one sheet
            // named Hoja, its relationships and the sheet rows.
            string Ns = "http://schemas.openxmlformats.org/", Tipo = "application/vnd.openxmlformats-officedocument.spreadsheetml.";
            Func<string, string, string> Rel = (T, Destino) => "<Relationships xmlns=\"" + Ns + "package/2006/relationships\"><Relationship Id=\"rId1\" Type=\""
                + Ns + "officeDocument/2006/relationships/" + T + "\" Target=\"" + Destino + "\"/></Relationships>";
            // Texts go inline, so no shared strings part is needed. Numbers use the invariant
            // culture, so es-CL does not turn the decimal point into a comma.
            Func<object, string> Celda = V => V is string ? "<c t=\"inlineStr\"><is><t>" + V + "</t></is></c>" : "<c><v>" + Convert.ToString(V, CultureInfo.InvariantCulture) + "</v></c>";
            string[,] Partes = {
                { "[Content_Types].xml", "<Types xmlns=\"" + Ns + "package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"" + Tipo + "sheet.main+xml\"/>"
                    + "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"" + Tipo + "worksheet+xml\"/></Types>" },
                { "_rels/.rels", Rel("officeDocument", "xl/workbook.xml") },
                { "xl/workbook.xml", "<workbook xmlns=\"" + Ns + "spreadsheetml/2006/main\" xmlns:r=\"" + Ns + "officeDocument/2006/relationships\"><sheets><sheet name=\""
                    + Hoja + "\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" },
                { "xl/_rels/workbook.xml.rels", Rel("worksheet", "worksheets/sheet1.xml") },
                { "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + Ns + "spreadsheetml/2006/main\"><sheetData>"
                    + string.Concat(Filas.Select(F => "<row>" + string.Concat(F.Select(Celda)) + "</row>")) + "</sheetData></worksheet>" } };
            // File.Create replaces any earlier file. Disposing the archive closes the stream.
            using (ZipArchive Zip = new ZipArchive(File.Create(Archivo), ZipArchiveMode.Create))
                for (int i = 0; i < Partes.GetLength(0); i++)
                    using (StreamWriter W = new StreamWriter(Zip.CreateEntry(Partes[i, 0]).Open()))
                        W.Write(Partes[i, 1]);
        }

        // Las grillas de WinForms piden un servidor X (.ci/run corre las pruebas bajo xvfb-run)
        static DataGridView Grilla(DataTable Dt)
        {
            // AllowUserToAddRows false avoids an extra blank row at the end. A BindingContext lets
            // the grid bind its rows without being placed on a form.
            DataGridView G = new DataGridView { AllowUserToAddRows = false, BindingContext = new BindingContext() };
            G.DataSource = Dt;
            return G;
        }
    }
}
