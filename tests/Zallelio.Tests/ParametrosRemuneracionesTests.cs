/*
 * Integration tests for the payroll parameter tables. Each test starts a fresh environment with
 * Entorno.Inicia. It then writes rows either through the classes' Graba methods or as dbf files in
 * the data folder via Entorno.EscribeDbf, and checks what the classes read back, list, convert and
 * delete. Monthly tables (pension fund rates, family allowance brackets, fixed indicators, income
 * tax brackets, monthly indices) are keyed by month and year, so the helpers fix the year and the
 * tests vary the month to show that other months stay apart. Yearly data, health insurers, job
 * titles, earnings and deductions, and the CCAF and mutual entities read from one shared dbf
 * complete the set.
 */
using System.Data;
using System.IO;
using Xunit;

namespace Zallelio.Tests
{
    public class ParametrosRemuneracionesTests
    {
        // FIJmmyy: indicadores del mes (valor, desde/hasta) y tramos de asignacion familiar
        static void EscribeFij(string Datos)
        {
            // Written as FIJ0124.DBF, the file the import methods open when asked for month "1"
            // and year "2024". No FIJ0224.DBF exists, so the same calls for month "2" return
            // false. Rows AF1 to AF3 are the family allowance brackets, with DESDEV and HASTAV as
            // peso bounds and VALOR as the amount. The other codes are read by ClassDatosFijos,
            // where Z01 and CODSC carry their second figure in DESDEV.
            Entorno.EscribeDbf(Path.Combine(Datos, "FIJ0124.DBF"),
                new object[,] { { "CODIGO", 'C', 5, 0 }, { "VALOR", 'N', 12, 2 }, { "DESDEV", 'N', 10, 0 }, { "HASTAV", 'N', 10, 0 } },
                new object[] { "AF1", 20328, 0, 539328 }, new object[] { "AF2", 12475, 539329, 787746 },
                new object[] { "AF3", 3942, 787747, 1228614 }, new object[] { "UF", 36789.36, 0, 0 },
                new object[] { "UTM", 64666, 0, 0 }, new object[] { "MOV2", 460000, 0, 0 },
                new object[] { "TOPIM", 84.3, 0, 0 }, new object[] { "Z01", 40, 95000, 0 }, new object[] { "CODSC", 0, 99, 0 });
        }

        /// <summary>
        /// Saves one pension fund rate row for a month of the fixed year, with fund 10% and
        /// invalidity 1.49%. AfPrevired_ is derived as the code plus 30, so code 5 reads back as
        /// 35. Asserting Graba inside the helper stops the test at the setup call when a save
        /// fails.
        /// </summary>
        static ClassAfp Afp(int Mes, int Codigo, string Nombre, double Comision)
        {
            ClassAfp A = new ClassAfp();
            A.AfMes_ = Mes; A.AfAño_ = 2024; A.AfCodigo_ = Codigo; A.AfNombre_ = Nombre; A.AfPrevired_ = Codigo + 30;
            A.AfFondoPension_ = 10; A.AfSeguroInvalidez_ = 1.49; A.AfComision_ = Comision;
            Assert.True(A.Graba());
            return A;
        }

        [Fact]
        public void TasasAfpDelMesSeGrabanListanLeenYEliminan()
        {
            Entorno.Inicia();
            Afp(1, 5, "CAPITAL", 1.2);
            Afp(1, 3, "CUPRUM", 1.44);
            Afp(2, 3, "CUPRUM", 1.44);
            Afp(1, 5, "CAPITAL", 1.44);   // segunda vez actualiza

            ClassAfp L = new ClassAfp();
            L.AfMes_ = 1; L.AfAño_ = 2024;
            // With no arguments RecuperaTabla lists the object's own month and year: codes 3 and 5
            // of month 1, not the month-2 row, with code 3 first.
            DataTable Dt = L.RecuperaTabla();
            Assert.Equal(2, Dt.Rows.Count);
            Assert.Equal(3.0, Dt.Rows[0]["AfCodigo"]);

            ClassAfp R = new ClassAfp();
            R.AfMes_ = 1; R.AfAño_ = 2024; R.AfCodigo_ = 5;
            R.Recupera();
            Assert.Equal("CAPITAL", R.AfNombre_);
            Assert.Equal(35, R.AfPrevired_);
            // TotCotizacion adds fund, invalidity and commission of the stored row: 10 + 1.49 +
            // 1.44 = 12.93. This also proves the second save replaced the first commission of 1.2.
            Assert.Equal(12.93, R.TotCotizacion(), 9);

            Assert.True(R.EliminaRegistro());
            // This overload takes month and year as strings, and false reads the database table.
            // After deleting code 5, only code 3 is left for month 1.
            Assert.Single(L.RecuperaTabla("1", "2024", false).Rows);
        }

        [Fact]
        public void TasasAfpSeVenDesdeElDbfDelMes()
        {
            string Datos = Entorno.Inicia();
            // Saved only in the database, so the dbf view below can be shown to leave it out.
            Afp(1, 9, "SOLO EN TABLA", 1);
            // Field layout of the monthly AFPmmyy.DBF files; AFRUT is the column that surfaces as
            // AfPrevired.
            object[,] Campos = { { "AFCODI", 'N', 3, 0 }, { "AFNOMB", 'C', 20, 0 }, { "AFRUT", 'N', 4, 0 }, { "AFFONDO", 'N', 6, 2 },
                    { "AFSEGINV", 'N', 6, 2 }, { "AFCOMIS", 'N', 6, 2 }, { "AFRECAU", 'N', 3, 0 } };
            Entorno.EscribeDbf(Path.Combine(Datos, "AFP0124.DBF"), Campos,
                new object[] { 8, "PROVIDA", 8, 10, 1.49, 1.45, 1 }, new object[] { 33, "MODELO", 34, 10, 1.49, 0.58, 1 });
            Entorno.EscribeDbf(Path.Combine(Datos, "AFP0324.DBF"), Campos, new object[] { 5, "HABITAT", 14, 10, 1.49, 1.27, 1 });
            // With true, RecuperaTabla reads AFP0324.DBF for month "3", giving its single row even
            // from a fresh object.
            Assert.Equal("HABITAT", Assert.Single(new ClassAfp().RecuperaTabla("3", "2024", true).Select())["AfNombre"]);
            ClassAfp A = new ClassAfp();
            A.AfMes_ = 1; A.AfAño_ = 2024;
            // Month 1 reads AFP0124.DBF: its two rows rather than code 9 from the table, with the
            // dbf columns renamed to the class columns (AFCOMIS to AfComision, AFRUT to
            // AfPrevired).
            DataTable Dt = A.RecuperaTabla("1", "2024", true);
            Assert.Equal(2, Dt.Rows.Count);
            Assert.Equal("MODELO", Dt.Rows[1]["AfNombre"]);
            Assert.Equal(0.58, Dt.Rows[1]["AfComision"]);
            Assert.Equal(34.0, Dt.Rows[1]["AfPrevired"]);
            Assert.Equal(1.27, Assert.Single(A.RecuperaTabla("3", "2024", true).Select())["AfComision"]);   // el objeto seguia en enero
        }

        [Fact]
        public void AsignacionFamiliarSeImportaDelFijDeLaCarpetaDeDatosSeLeeYElimina()
        {
            string Datos = Entorno.Inicia();
            EscribeFij(Datos);
            ClassAsigFamiliar F = new ClassAsigFamiliar();
            // RecuperaDbf copies AF1 to AF3 into the brackets of month 1 as tramos 1 to 3. A
            // second call still leaves three rows, and month 2 returns false because it has no FIJ
            // file.
            Assert.True(F.RecuperaDbf("1", "2024"));
            Assert.True(F.RecuperaDbf("1", "2024"));
            Assert.False(F.RecuperaDbf("2", "2024"));

            ClassAsigFamiliar L = new ClassAsigFamiliar();
            L.AfMes_ = 1; L.AfAño_ = 2024; L.AfTramo_ = 2;
            // The rows land in AfDts_, and the tramo set just above does not narrow the list.
            L.RecuperaTabla();
            Assert.Equal(3, L.AfDts_.Rows.Count);
            // Recupera loads tramo 2, which is the AF2 row of the file.
            L.Recupera();
            Assert.Equal(539329, L.AfDespePesos_);
            Assert.Equal(787746, L.AfHastaPesos_);
            Assert.Equal(12475, L.AfValor_);
            L.AfTramo_ = 3;
            // Elimina removes only the tramo now set on the object, so two of the three brackets
            // remain.
            Assert.True(L.Elimina());
            Assert.Equal(2, L.RecuperaTabla("1", "2024").Rows.Count);
        }

        [Fact]
        public void DatosFijosSeCarganDelFijGrabanEnSuMesYEliminan()
        {
            string Datos = Entorno.Inicia();
            EscribeFij(Datos);
            ClassDatosFijos D = new ClassDatosFijos();
            // LlenaClaseDbf fills the object from the FIJ file of the requested month. Month 2 has
            // no file and returns false, so the object has to be filled from month 1 before Graba.
            Assert.False(D.LlenaClaseDbf("2", "2024"));
            Assert.True(D.LlenaClaseDbf("1", "2024"));
            Assert.True(D.Graba());

            ClassDatosFijos R = new ClassDatosFijos();
            // The mapping checked below: UF and UTM by their codes, MOV2 as minimum income, TOPIM
            // as the ceiling, Z01 as the northern zone percentage with its DESDEV as that cap, and
            // the DESDEV of CODSC as code 99.
            R.Recupera("1", "2024");
            Assert.Equal(36789.36, R.DfUf_);
            Assert.Equal(64666, R.DfUtm_);
            Assert.Equal(460000, R.DfIngMinimo_);
            Assert.Equal(84.3, R.DfTopeImp_);
            Assert.Equal(40, R.DfGratZonaNorte_);
            Assert.Equal(95000, R.DfGratZonaNTope_);
            Assert.Equal(99, R.DfCodSemCorrida_);

            // The key fields are set on the object before deleting. The parameterless Recupera
            // afterwards finds no row and leaves UTM at 0.
            R.DfMes_ = 1; R.DfAno_ = 2024;
            Assert.True(R.EliminaRegistro());
            R.Recupera();
            Assert.Equal(0, R.DfUtm_);
        }

        /// <summary>
        /// Saves one income tax bracket expressed in UTM (from, to, factor and rebate) for a month
        /// of the fixed year.
        /// </summary>
        static void Tramo(int Mes, int Tramo, double Desde, double Hasta, double Factor, double Rebaja)
        {
            ClassImpUnico I = new ClassImpUnico();
            I.IuMes_ = Mes; I.IuAño_ = 2024; I.IuTramo_ = Tramo;
            I.IuDesdeUtm_ = Desde; I.IuHastaUtm_ = Hasta; I.IuFactor_ = Factor; I.IuRebajUtm_ = Rebaja;
            Assert.True(I.Graba());
        }

        [Fact]
        public void TramosDeImpuestoUnicoPasanAPesosConLaUtmDelMes()
        {
            Entorno.Inicia();
            // Only month 1 gets a UTM of 64666. Month 2 has none, so its bracket converts to 0.
            ClassDatosFijos D = new ClassDatosFijos();
            D.DfMes_ = 1; D.DfAno_ = 2024; D.DfUtm_ = 64666;
            Assert.True(D.Graba());
            Tramo(1, 1, 0, 13.5, 0, 0);
            Tramo(1, 2, 13.5, 30, 0.04, 0.54);
            Tramo(1, 3, 30, 50, 0.08, 1.74);
            Tramo(2, 2, 13.5, 30, 0.04, 0.54);

            ClassImpUnico I = new ClassImpUnico();
            I.IuMes_ = 1; I.IuAño_ = 2024;
            // CalculoPesos(false) converts every bracket of the object's month with that month's
            // UTM. Tramo 2 gives 13.5 × 64666 = 872991, 30 × 64666 = 1939980 and 0.54 × 64666 =
            // 34919.64.
            I.CalculoPesos(false);
            DataTable Dt = new ClassImpUnico().RecuperaTabla("1", "2024");
            Assert.Equal(3, Dt.Rows.Count);
            Assert.Equal(872991.0, Dt.Rows[1]["IuDespePesos"]);
            Assert.Equal(1939980.0, Dt.Rows[1]["IuHastaPesos"]);
            Assert.Equal(34919.64, (double)Dt.Rows[1]["IuRebajaPesos"], 6);
            Assert.Equal(0.0, new ClassImpUnico().RecuperaTabla("2", "2024").Rows[0]["IuDespePesos"]);

            I.IuTramo_ = 3;
            // Recupera brings tramo 3 with its peso figures already stored: 50 × 64666 = 3233300.
            I.Recupera();
            Assert.Equal(0.08, I.IuFactor_);
            Assert.Equal(3233300, I.IuHastaPesos_);
            I.IuHastaUtm_ = 70;
            // With true, the loaded bracket is recalculated from the edited figure held in the
            // object: 70 × 64666 = 4526620.
            I.CalculoPesos(true);
            Assert.Equal(4526620, I.IuHastaPesos_);
            Assert.True(I.EliminaRegistro());
            Assert.Equal(2, I.RecuperaTabla().Rows.Count);
            I.Recupera();   // el tramo 3 ya no esta: no queda la rebaja del tramo leido antes
            Assert.Equal(0.0, I.IuRebajaPesos_);
        }

        [Fact]
        public void TramosDeImpuestoUnicoSeImportanDelTabiConValoresEnBlanco()
        {
            string Datos = Entorno.Inicia();
            // TABI0124.DBF carries both UTM and peso columns, and tramo 1 leaves FACTOR, REBAJAUT
            // and REBAJA blank.
            Entorno.EscribeDbf(Path.Combine(Datos, "TABI0124.DBF"),
                new object[,] { { "TRAMO", 'N', 2, 0 }, { "DESDEUT", 'N', 8, 2 }, { "HASTAUT", 'N', 8, 2 }, { "FACTOR", 'N', 6, 3 },
                    { "REBAJAUT", 'N', 8, 3 }, { "DESDE", 'N', 12, 0 }, { "HASTA", 'N', 12, 0 }, { "REBAJA", 'N', 12, 2 } },
                new object[] { 1, 0, 13.5, "", "", 0, 872991, "" },
                new object[] { 2, 13.5, 30, 0.04, 0.54, 872991, 1939980, 34919.64 });
            // Imports into month 1, with the blanks coming through as 0. No UTM is stored in this
            // test, and REBAJA 34919.64 still arrives in IuRebajaPesos, so the peso columns are
            // taken from the file.
            new ClassImpUnico().RecuperaDbf("1", "2024");
            DataTable Dt = new ClassImpUnico().RecuperaTabla("1", "2024");
            Assert.Equal(2, Dt.Rows.Count);
            Assert.Equal(0.0, Dt.Rows[0]["IuFactor"]);
            Assert.Equal(0.04, Dt.Rows[1]["IuFactor"]);
            Assert.Equal(34919.64, Dt.Rows[1]["IuRebajaPesos"]);
        }

        [Fact]
        public void IndicesMensualesSeGrabanYLaUtmParaIvaEsLaMismaDesdeTablaYDesdeDbf()
        {
            string Datos = Entorno.Inicia();
            // UTM per month 1 to 3, indexed by month minus one.
            int[] Utm = { 64666, 64793, 65182 };
            for (int m = 1; m <= 3; m++)
            {
                ClassDatosMensuales G = new ClassDatosMensuales();
                G.MensMes_ = m; G.MensAño_ = 2024; G.MensUtm_ = Utm[m - 1]; G.MensUf_ = 36000 + m;
                Assert.True(G.Graba());
            }
            ClassDatosMensuales M = new ClassDatosMensuales();
            // Saving month 2 again replaces its values: UF, dollar and UTM read back as written
            // here.
            M.MensMes_ = 2; M.MensAño_ = 2024; M.MensUf_ = 36775.5; M.MensDolar_ = 921.3;
            M.MensUtm_ = 64793;
            Assert.True(M.Graba());
            M = new ClassDatosMensuales();
            M.MensMes_ = 2; M.MensAño_ = 2024;
            M.Recupera();
            Assert.Equal(36775.5, M.MensUf_);
            Assert.Equal(921.3, M.MensDolar_);
            // RecuperaUltimos(2) returns two months with month 3 at the head of the list.
            DataTable Ult = M.RecuperaUltimos(2);
            Assert.Equal(2, Ult.Rows.Count);
            Assert.Equal(3.0, Ult.Rows[0]["MensMes"]);

            // TABUTM.DBF holds the same UTM per month as the table, so the two sources must agree.
            Entorno.EscribeDbf(Path.Combine(Datos, "TABUTM.DBF"),
                new object[,] { { "UTMVAL", 'N', 8, 0 }, { "UTMMES", 'N', 2, 0 }, { "UTMANO", 'N', 4, 0 } },
                new object[] { 64666, 1, 2024 }, new object[] { 64793, 2, 2024 }, new object[] { 65182, 3, 2024 });
            // For month 3, UtmParaIva returns the UTM of the previous month and of the month
            // itself. Both flag values give the same pair.
            Assert.Equal(new double[] { 64793, 65182 }, M.UtmParaIva(true, "3", "2024"));
            Assert.Equal(new double[] { 64793, 65182 }, M.UtmParaIva(false, "3", "2024"));
        }

        [Fact]
        public void UtaDelAñoSeGrabaLeeYElimina()
        {
            Entorno.Inicia();
            ClassDatosAño A = new ClassDatosAño();
            A.DtAño_ = 2024; A.DtUta_ = 775992;
            // Saving the same year twice updates the UTA, and TablaRegistros confirms DatosAno
            // keeps a single row.
            Assert.True(A.Graba());
            A.DtUta_ = 776000;
            Assert.True(A.Graba());
            ClassDatosAño R = new ClassDatosAño();
            R.DtAño_ = 2024;
            R.Recupera();
            Assert.Equal(776000, R.DtUta_);
            Assert.Equal(1, new ClassBaseDatos().TablaRegistros("DatosAno", "", "*"));

            // Tramos anuales del impuesto global: por año, en pesos con la UTA
            ClassImpUnico G = new ClassImpUnico();
            // Pointing Tabla_ at the annual global tax table makes the same class key its brackets
            // by year, with no month set.
            G.Tabla_ = Tablas.ImptoGlobal.ToString(); G.IuAño_ = 2024; G.IuTramo_ = 2; G.IuDesdeUtm_ = 13.5; G.IuHastaUtm_ = 30; G.IuRebajUtm_ = 0.54;
            Assert.True(G.Graba());
            // Here CalculoPesos(false) multiplies by the year's UTA: 13.5 × 776000 = 10476000 and
            // 0.54 × 776000 = 419040.
            G.CalculoPesos(false);
            // Cleared before reading, so the check below proves the figure was stored and not left
            // in memory.
            G.IuDespePesos_ = 0;
            G.Recupera();
            Assert.Equal(10476000, G.IuDespePesos_);
            Assert.Equal(419040, G.IuRebajaPesos_, 6);
            Assert.True(G.EliminaRegistro());
            Assert.Empty(G.RecuperaTabla().Rows);
            // Once the year is deleted, Recupera leaves the UTA at 0.
            Assert.True(R.EliminaRegistro());
            R.DtAño_ = 2024;
            R.Recupera();
            Assert.Equal(0, R.DtUta_);
        }

        static void EscribeCcafMutu(string Datos)
        {
            // CCAFMUTU.DBF feeds both imports: MCTIPO 1 rows are CCAFs and MCTIPO 2 rows are
            // mutuals. The service flags mix "S", lowercase "s", "N" and blanks. Both cases of "S"
            // read as true, and "N" or blank as false.
            Entorno.EscribeDbf(Path.Combine(Datos, "CCAFMUTU.DBF"),
                new object[,] { { "MCTIPO", 'N', 1, 0 }, { "MCCODI", 'N', 3, 0 }, { "MCNOMR", 'C', 20, 0 }, { "MCRUT", 'N', 4, 0 },
                    { "MCCRED", 'C', 1, 0 }, { "MCCODE", 'C', 1, 0 }, { "MCLEAS", 'C', 1, 0 }, { "MCSEGU", 'C', 1, 0 }, { "MCOTRO", 'C', 1, 0 } },
                new object[] { 1, 1, "LOS ANDES", 1, "S", "N", "s", "", "" },
                new object[] { 1, 2, "LA ARAUCANA", 2, "N", "S", "N", "N", "S" },
                new object[] { 2, 1, "ACHS", 1, "", "", "", "", "" },
                new object[] { 2, 3, "IST", 3, "", "", "", "", "" });
        }

        [Fact]
        public void CcafSeImportaDeCcafmutuLeeListaYElimina()
        {
            EscribeCcafMutu(Entorno.Inicia());
            // RecuperaDbf imports only the MCTIPO 1 rows, so two CCAFs are listed.
            new ClassCcaf().RecuperaDbf();
            ClassCcaf C = new ClassCcaf();
            C.c_CfCodigo = 1;
            // The flags come from MCCRED as credit, MCCODE as dental, MCLEAS as leasing and MCSEGU
            // as insurance.
            C.Recupera();
            Assert.Equal("LOS ANDES", C.c_CfNombre.Trim());
            Assert.True(C.c_CfCredito);
            Assert.False(C.c_CfDental);
            Assert.True(C.c_CfLeasing);
            Assert.False(C.c_CfSeguro);
            // Recupera(string) adds the given SQL text to its query, and an empty string lists
            // every row.
            Assert.Equal(2, C.Recupera("").Rows.Count);
            C.c_CfCodigo = 2;
            Assert.True(C.Elimina());
            Assert.Single(C.Recupera(" WHERE CfCodigo>0").Rows);
        }

        [Fact]
        public void MutualSeImportaDeCcafmutuLeeListaYElimina()
        {
            EscribeCcafMutu(Entorno.Inicia());
            // Imports the MCTIPO 2 rows, with MCRUT becoming c_MtPrevired.
            new ClassMutual().RecuperaDbf();
            ClassMutual M = new ClassMutual();
            M.c_MtCodigo = 3;
            M.Recupera();
            Assert.Equal("IST", M.c_MtNombre.Trim());
            Assert.Equal(3, M.c_MtPrevired);
            Assert.Equal(2, M.Recupera("").Rows.Count);
            // Elimina removes code 3, which is still set from the read above.
            Assert.True(M.Elimina());
            Assert.Equal("ACHS", M.Recupera(" ORDER BY MtCodigo").Rows[0]["MtNombre"].ToString().Trim());
            // c_MtMutuals holds the rows of the last list query, now only the remaining code 1.
            Assert.Single(M.c_MtMutuals.Rows);
        }

        [Fact]
        public void IsapreSeGrabaLeeEliminaYSeVeDesdeSuDbf()
        {
            string Datos = Entorno.Inicia();
            foreach (object[] D in new[] { new object[] { 7, "BANMEDICA", 3 }, new object[] { 1, "FONASA", 7 } })
            {
                ClassIsapre G = new ClassIsapre();
                // Saved with month and year, while the read below sets only the code.
                G.IsMes_ = 1; G.IsAño_ = 2024; G.IsCodigo_ = (int)D[0]; G.IsNombre_ = (string)D[1]; G.IsPrevired_ = (int)D[2];
                Assert.True(G.Graba());
            }
            ClassIsapre I = new ClassIsapre();
            I.IsCodigo_ = 7;
            I.Recupera();
            Assert.Equal("BANMEDICA", I.IsNombre_.Trim());
            Assert.Equal(3, I.IsPrevired_);
            // false lists the table, with code 1 ahead of code 7.
            Assert.Equal(1.0, I.RecuperaTabla(false).Rows[0]["IsCodigo"]);
            Assert.True(I.EliminaRegistro());
            Assert.Single(I.RecuperaTabla(false).Rows);

            Entorno.EscribeDbf(Path.Combine(Datos, "ISAPRE.DBF"),
                new object[,] { { "ISCODIGO", 'N', 3, 0 }, { "ISNOMBRE", 'C', 20, 0 }, { "ISRUT", 'N', 4, 0 } },
                new object[] { 2, "CONSALUD", 9 }, new object[] { 3, "COLMENA", 4 }, new object[] { 12, "VIDA TRES", 12 });
            // true reads ISAPRE.DBF instead, so only its three rows appear, with ISRUT surfacing
            // as IsPrevired.
            DataTable Dt = I.RecuperaTabla(true);
            Assert.Equal(3, Dt.Rows.Count);
            Assert.Equal("COLMENA", Dt.Rows[1]["IsNombre"]);
            Assert.Equal(9.0, Dt.Rows[0]["IsPrevired"]);
            I.IsCodigo_ = 3;
            // LlenaClaseDbf fills the object from the dbf row of IsCodigo_.
            I.LlenaClaseDbf();
            Assert.Equal("COLMENA", I.IsNombre_.Trim());
            Assert.Equal(4, I.IsPrevired_);
        }

        [Fact]
        public void CargosSeTraenDelDbfGrabanListanEnComboYEliminanSoloConElCodigo()
        {
            string Datos = Entorno.Inicia();
            Entorno.EscribeDbf(Path.Combine(Datos, "CARGOS.DBF"),
                new object[,] { { "CARCODI", 'N', 3, 0 }, { "CARDESC", 'C', 20, 0 }, { "CARCUEN", 'N', 6, 0 } },
                new object[] { 1, "GERENTE", 1120 }, new object[] { 2, "CONTADOR", 2411 });
            ClassCargos C = new ClassCargos();
            C.CarCodigo_ = 2;
            // RecuperaDbf fills the object from the CARGOS.DBF row of CarCodigo_, putting CARCUEN
            // into CarIne_, and Graba then stores it. The same object is reused for code 1.
            C.RecuperaDbf();
            Assert.Equal(2411, C.CarIne_);
            Assert.True(C.Graba());
            C.CarCodigo_ = 1;
            C.RecuperaDbf();
            Assert.True(C.Graba());

            ClassCargos R = new ClassCargos();
            R.CarCodigo_ = 2;
            R.Recupera();
            Assert.Equal("CONTADOR", R.CarDescripcion_.Trim());
            Assert.Equal(2, R.RecuperaTabla().Rows.Count);
            // Both combo variants format Des as the code, a space and the description.
            Assert.Equal("1 GERENTE", R.RecuperaCbo(true).Rows[0]["Des"]);
            DataTable Cbo = R.RecuperaCbo(false);
            Assert.Equal(2, Cbo.Rows.Count);
            Assert.Equal("2 CONTADOR", Cbo.Rows[1]["Des"]);

            ClassCargos E = new ClassCargos();
            // A fresh object with only the code set is enough to delete.
            E.CarCodigo_ = 1;
            Assert.True(E.Elimina());
            Assert.Single(R.RecuperaTabla().Rows);
        }

        static void EscribeHabdesc(string Datos)
        {
            // Three earnings and deductions codes. HDTRIBU and HDSEMCOR use 2 for yes and 1 for
            // no, HDTIEMPO 1 marks proration by days, and HDCCAF 1 marks the CCAF credit.
            Entorno.EscribeDbf(Path.Combine(Datos, "HABDESC.DBF"),
                new object[,] { { "HDCODIG", 'N', 3, 0 }, { "HDDESCRI", 'C', 20, 0 }, { "HDTIPO", 'N', 1, 0 }, { "HDVALOR", 'N', 6, 0 },
                    { "HDCCAF", 'N', 1, 0 }, { "HDTRIBU", 'N', 1, 0 }, { "HDSEMCOR", 'N', 1, 0 }, { "HDTIEMPO", 'N', 1, 0 } },
                new object[] { 1, "BONO PRODUCCION", 1, 410100, 0, 2, 2, 1 },
                new object[] { 2, "COLACION", 2, 410200, 0, 1, 1, 2 },
                new object[] { 3, "CREDITO CCAF", 3, 0, 1, 1, 1, 1 });
        }

        [Fact]
        public void HaberesyDescuentosSeImportanYLaVistaDelDbfLeeLasMismasMarcas()
        {
            EscribeHabdesc(Entorno.Inicia());
            ClassHaberesyDescuentos H = new ClassHaberesyDescuentos();
            // Imports every row, with HDVALOR becoming the accounting account.
            Assert.True(H.RecuperaDbf());
            H.HdCodigo_ = 1;
            H.Recupera();
            Assert.Equal("BONO PRODUCCION", H.HdDescripcion_.Trim());
            Assert.Equal(410100, H.HdCtaContable_);
            Assert.True(H.HdTributable_ && H.HdSemCorr_ && H.HdPropDs_);
            H.HdCodigo_ = 2;
            H.Recupera();
            Assert.False(H.HdTributable_ || H.HdSemCorr_ || H.HdPropDs_);

            // The dbf view, read through DevBooleano, yields the same flags as the imported table.
            DataTable Dbf = H.RecuperaTabla(true);
            Assert.Equal(3, Dbf.Rows.Count);
            ClassBaseDatos Bd = new ClassBaseDatos();
            Assert.True(Bd.DevBooleano(Dbf.Rows[0], "HdTributable") && Bd.DevBooleano(Dbf.Rows[0], "HdSemCorr") && Bd.DevBooleano(Dbf.Rows[0], "HdPropDs"));
            Assert.False(Bd.DevBooleano(Dbf.Rows[1], "HdTributable") || Bd.DevBooleano(Dbf.Rows[1], "HdPropDs"));
        }

        [Fact]
        public void HaberesyDescuentosSeListanEnCombosBusquedaYCcaf()
        {
            EscribeHabdesc(Entorno.Inicia());
            ClassHaberesyDescuentos H = new ClassHaberesyDescuentos();
            H.RecuperaDbf();
            Assert.Equal(3, H.RecuperaTabla(false).Rows.Count);
            Assert.Equal("3 CREDITO CCAF", H.RecuperaCbo(true).Rows[2]["Des"]);
            DataTable Cbo = H.RecuperaCbo(false);
            Assert.Equal(3, Cbo.Rows.Count);
            Assert.Equal("2 COLACION", Cbo.Rows[1]["Des"]);
            // RecuAyuda searches the named table by text, and lowercase "bono" matches BONO
            // PRODUCCION alone.
            DataTable Busca = H.RecuAyuda("HaberesyDesc", false, "bono");
            Assert.Single(Busca.Rows);
            Assert.Equal(1.0, Busca.Rows[0]["HdCodigo"]);
            // CcafCod lists the codes marked HDCCAF 1, here only code 3.
            Assert.Equal(3.0, Assert.Single(H.CcafCod().Select())["HdCodigo"]);
        }

        [Fact]
        public void HaberLeidoYGrabadoConservaSuTiempoYSeEliminaSoloConElCodigo()
        {
            Entorno.Inicia();
            ClassHaberesyDescuentos H = new ClassHaberesyDescuentos();
            // HdTiempo 2 is given only on the first save. The update starts from Recupera, so the
            // value must survive being read and written back.
            H.HdCodigo_ = 5; H.HdDescripcion_ = "PRESTAMO"; H.HdTipo_ = 3; H.HdTiempo_ = 2;
            Assert.True(H.Graba());

            ClassHaberesyDescuentos L = new ClassHaberesyDescuentos();
            L.HdCodigo_ = 5;
            L.Recupera();
            L.HdDescripcion_ = "PRESTAMO EMPRESA";
            Assert.True(L.Graba());
            L = new ClassHaberesyDescuentos();
            L.HdCodigo_ = 5;
            L.Recupera();
            Assert.Equal(2, L.HdTiempo_);
            Assert.Equal("PRESTAMO EMPRESA", L.HdDescripcion_.Trim());

            ClassHaberesyDescuentos E = new ClassHaberesyDescuentos();
            E.HdCodigo_ = 5;
            Assert.True(E.Elimina());
            Assert.Empty(E.RecuperaTabla(false).Rows);
        }
    }
}
