/*
 * End-to-end payroll tests. Parametros stores one month's indicators, pension fund, health
 * insurer, family allowance and tax brackets, plus a company row and three earnings and deductions
 * codes. Empleado stores one employee, and Liquidado enters the month's variables and extra items
 * and runs the calculation, whose figures the tests trace step by step. Other tests build the
 * legacy dbf books of a client folder with Dbf, Cliente, Plantillas and Ofired, and check imports,
 * month-to-month carry-over, comparisons, the payslip, the payroll book, contracts, settlements
 * and the CCAF income files. Every test starts from Entorno.Inicia.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Zallelio.Tests
{
    public class RemuneracionesTests
    {
        /// <summary>
        /// Employee key used by Empleado, OtroHd and Variables, so the rows they write all belong
        /// to the same person.
        /// </summary>
        const int Rut = 12345678;

        // Parametros de junio 2024: UF 37.000, UTM 65.000, ingreso minimo 500.000, topes 84,3 UF (AFP) y 126,6 UF (cesantia);
        // AFP 8 (fondo 10% + comision 1,45%, invalidez 1,49%); asignacion familiar por tramos; impuesto unico en UTM;
        // empresa con mes de 30 dias, horas extras y gratificacion sobre el sueldo base
        static void Parametros()
        {
            ClassDatosFijos D = new ClassDatosFijos();
            D.DfMes_ = 6; D.DfAno_ = 2024; D.DfUf_ = 37000; D.DfUtm_ = 65000; D.DfIngMinimo_ = 500000;
            D.DfTopeImp_ = 84.3; D.DfTopeImpSc_ = 126.6;
            Assert.True(D.Graba());
            ClassAfp A = new ClassAfp();
            A.AfMes_ = 6; A.AfAño_ = 2024; A.AfCodigo_ = 8; A.AfNombre_ = "PROVIDA";
            A.AfFondoPension_ = 10; A.AfComision_ = 1.45; A.AfSeguroInvalidez_ = 1.49;
            Assert.True(A.Graba());
            ClassIsapre S = new ClassIsapre();
            S.IsMes_ = 6; S.IsAño_ = 2024; S.IsCodigo_ = 3; S.IsNombre_ = "BANMEDICA";
            Assert.True(S.Graba());
            int[,] Af = { { 1, 0, 539328, 20328 }, { 2, 539329, 787746, 12475 }, { 3, 787747, 1228614, 3942 }, { 4, 1228615, 99999999, 0 } };
            for (int i = 0; i < 4; i++)
            {
                ClassAsigFamiliar F = new ClassAsigFamiliar();
                F.AfMes_ = 6; F.AfAño_ = 2024; F.AfTramo_ = Af[i, 0]; F.AfDespePesos_ = Af[i, 1]; F.AfHastaPesos_ = Af[i, 2]; F.AfValor_ = Af[i, 3];
                Assert.True(F.Graba());
            }
            double[,] Iu = { { 1, 0, 13.5, 0, 0 }, { 2, 13.5, 30, 0.04, 0.54 }, { 3, 30, 50, 0.08, 1.74 } };
            for (int i = 0; i < 3; i++)
            {
                ClassImpUnico I = new ClassImpUnico();
                I.IuMes_ = 6; I.IuAño_ = 2024; I.IuTramo_ = (int)Iu[i, 0];
                I.IuDesdeUtm_ = Iu[i, 1]; I.IuHastaUtm_ = Iu[i, 2]; I.IuFactor_ = Iu[i, 3]; I.IuRebajUtm_ = Iu[i, 4];
                Assert.True(I.Graba());
            }
            ClassImpUnico P = new ClassImpUnico();
            P.IuMes_ = 6; P.IuAño_ = 2024;
            // Converts the month's brackets to pesos with UTM 65000 before any calculation. Tramo
            // 2 runs from 13.5 × 65000 = 877500 to 30 × 65000 = 1950000, with rebate 0.54 × 65000
            // = 35100, the figures behind the tax check.
            P.CalculoPesos(false);
            // The company row is inserted directly with the gratification, overtime and
            // month-length options all at 1. The daily-wage test later switches EmCalcHr50 to 2.
            Assert.True(new ClassBaseDatos().Graba("INSERT INTO Empresas (EmRut, EmDv, EmNombreRs, EmCalle, EmNumero, EmCiudadNombre, EmRepLegRut, EmRepLegDv, EmRepLegNombres,"
                + " EmRepLegApPat, EmCalcGrat, EmCalcHr50, EmCalHr100, EmMesLab) VALUES (" + ClassParametros.RutCliente
                + ", '0', 'COMERCIAL SUR', 'AHUMADA', '11', 'SANTIAGO', 7654321, '6', 'PEDRO', 'PEREZ', 1, 1, 1, 1)"));
            // Type 1 is an earning inside the taxable base, type 2 an earning outside it and type
            // 3 a deduction, as the liquidation figures use them.
            Maestro(1, "BONO PRODUCCION", 1, false);
            Maestro(2, "VIATICO", 2, false);
            Maestro(3, "PRESTAMO", 3, false);
        }

        static void Maestro(int Codigo, string Nombre, int Tipo, bool Proporcional)
        {
            // Saves a master code as permanent (HdTiempo 1). Proporcional sets HdPropDs_, which
            // makes the item prorate by days worked.
            ClassHaberesyDescuentos H = new ClassHaberesyDescuentos();
            H.HdCodigo_ = Codigo; H.HdDescripcion_ = Nombre; H.HdTipo_ = Tipo; H.HdTiempo_ = 1; H.HdPropDs_ = Proporcional;
            Assert.True(H.Graba());
        }

        // Empleado de junio 2024: sueldo mensual 1.500.000, gratificacion legal, colacion 60.000, movilizacion 40.000,
        // 2 cargas con sueldo para cargas 700.000, AFP 8, isapre 3 con plan de 4 UF, contrato indefinido con seguro de cesantia
        static ClassPersonalW Empleado()
        {
            // Built for the client and month 6. validarut supplies the check digit.
            // P_PactadoCodigo 2 with value 4 is the 4 UF plan, and P_CcCodigo 2 ties the employee
            // to the cost center named by the payroll book test.
            ClassPersonalW P = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            P.P_Rut = Rut; P.P_Div = new Subruti().validarut(Rut); P.P_ApPaterno = "SOTO"; P.P_ApMaterno = "ROJAS"; P.P_Nombres = "ANA MARIA";
            P.P_FInicio = new DateTime(2020, 3, 1); P.P_FNacimi = new DateTime(1985, 7, 9);
            P.P_TipoSueldo = 1; P.P_Sueldo = 1500000; P.P_GratiTipo = 1; P.P_Colacion = 60000; P.P_Movilizacion = 40000;
            P.P_CfNormal = 2; P.CfSueldo_ = 700000; P.P_AfpCod = 8; P.P_IsCodigo = 3; P.P_PactadoCodigo = 2; P.P_PactadoVAlor = 4;
            P.P_ContratoCodigo = 1; P.SegCesantia_ = true; P.Jubilado_ = 1; P.GratZona_ = 1; P.P_CcCodigo = 2; P.NacionalNomb_ = "CHILENA";
            Assert.True(P.Graba());
            return P;
        }

        static ClassOtrosHd OtroHd(int Codigo, int Tipo, double Monto, int Tiempo = 1, int Desde = 0, int Hasta = 0, int Mes = 6)
        {
            // Saves one extra item of the employee in pesos (HdMoneda_ 1). Desde and Hasta take
            // installment limits as yyyymm, such as 202403. Tiempo is 1 for permanent, 2 for
            // installments and 3 for one-off, as the carry-over test shows.
            ClassOtrosHd O = new ClassOtrosHd();
            O.PerEmpresa_ = ClassParametros.RutCliente; O.PerMes_ = Mes; O.PerAño_ = 2024; O.Rut_ = Rut;
            O.HdCodigo_ = Codigo; O.HdDescripcion_ = ""; O.HdTipo_ = Tipo; O.HdTiempo_ = Tiempo; O.HdMoneda_ = 1; O.HdMonto1_ = Monto;
            O.HdDesde_ = Desde; O.HdHasta_ = Hasta;
            Assert.True(O.Graba());
            return O;
        }

        // Mes liquidado: 30 dias, 5 horas extras, bonos 50.100, anticipo 100.000, bono produccion 80.000 (imponible),
        // viatico 30.000 (no imponible ni tributable) y cuota de prestamo 25.000
        static void Liquidado()
        {
            Parametros();
            Empleado();
            ClassPersDatosVariables V = Variables();
            // The month's variables are read first, then edited and saved with GrabaParam;
            // Calculo(true) then runs on a separate object.
            V.RecuperaDatosVar();
            V.DiasTrab_ = 30; V.Horasextra_ = 5; V.Bonos_ = 50100; V.Anticipos_ = 100000;
            Assert.True(V.GrabaParam());
            OtroHd(1, 1, 80000);
            OtroHd(2, 2, 30000);
            OtroHd(3, 3, 25000);
            Assert.True(Variables().Calculo(true));
        }

        static DataRow Una(DataTable Dt)
        {
            // Fails the test unless the table holds exactly one row.
            Assert.Equal(1, Dt.Rows.Count);
            return Dt.Rows[0];
        }

        static ClassPersDatosVariables Variables()
        {
            // Fresh variables object for month 6 and Rut, so each call starts without state left
            // by an earlier one.
            ClassPersDatosVariables V = new ClassPersDatosVariables();
            V.PerMes_ = 6; V.PerAño_ = 2024; V.Rut_ = Rut;
            return V;
        }

        [Fact]
        public void LiquidacionDelMesSeCalculaConLosParametrosYHaberesDelEmpleado()
        {
            Entorno.Inicia();
            Liquidado();
            // RecuperaRut returns the stored result row of the employee for the month.
            DataRow L = Una(Variables().RecuperaRut());
            // sueldo: 30 de 30 dias = 1.500.000; horas extras 1.500.000 x 0,0077777 x 5 = 58.332,75 -> 58.333
            Assert.Equal(1500000.0, L["Sueldo"]);
            Assert.Equal(58333.0, L["HEnormal"]);
            // gratificacion 25% = 375.000, tope 4,75 x 500.000 / 12 = 197.916,67 -> 197.917
            Assert.Equal(197917.0, L["Gratif"]);
            // imponible = 1.500.000 + 58.333 + 197.917 + bonos 50.100 + bono produccion 80.000 = 1.886.350
            Assert.Equal(80000.0, L["OtHdImp"]);
            Assert.Equal(1886350.0, L["TotImpon"]);
            // asignacion familiar: tramo de 700.000 = 12.475 x 2 cargas = 24.950
            Assert.Equal(24950.0, L["AsigFam"]);
            // total ganado = 1.886.350 + movilizacion 40.000 + colacion 60.000 + 24.950 + viatico 30.000 = 2.041.300
            Assert.Equal(2041300.0, L["TotalGan"]);
            // AFP 11,45% de 1.886.350 = 215.987,08 -> 215.987; invalidez 1,49% = 28.106,6 -> 28.107 (cargo empresa)
            Assert.Equal(215987.0, L["Afp"]);
            Assert.Equal(28107.0, L["Sinvalidez"]);
            // salud: plan 4 UF = 148.000, mayor que el 7% (132.044)
            Assert.Equal(148000.0, L["Isapre"]);
            // cesantia: trabajador 0,6% = 11.318,1 -> 11.318; empleador 2,4% = 45.272
            Assert.Equal(11318.0, L["ScApTrab"]);
            Assert.Equal(45272.0, L["ScApEmpl"]);
            // tributable = 1.886.350 - 215.987 - 11.318 - 148.000 = 1.511.045, tramo 13,5-30 UTM:
            // 1.511.045 x 0,04 - 0,54 x 65.000 = 60.441,8 - 35.100 = 25.341,8 -> 25.342
            Assert.Equal(25342.0, L["ImptoUnico"]);
            // descuentos = 215.987 + 148.000 + 11.318 + 25.342 + prestamo 25.000 = 425.647
            Assert.Equal(25000.0, L["OtDescHd"]);
            Assert.Equal(425647.0, L["TotDesc"]);
            // liquido = 2.041.300 - 425.647 - anticipo 100.000 = 1.515.653
            Assert.Equal(1515653.0, L["Apago"]);

            // el formulario 29 lee el impuesto unico del libro de remuneraciones (linea 48)
            DataSet Libro = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024").RecuperaToda(false);
            // RecuperaToda(false) returns the book as a DataSet whose header table names the
            // employee and whose detail row repeats the tax figure.
            Assert.Equal("SOTO", Una(Libro.Tables["Encabezamiento"])["ApPat"]);
            Assert.Equal(25342.0, Una(Libro.Tables["Detalle"])["ImptoUnico"]);
        }

        [Fact]
        public void JornalQueEntraEnElMesSeCalculaIgualDesdeElPrimerCalculo()
        {
            Entorno.Inicia();
            Parametros();
            ClassPersonalW P = Empleado();   // jornal de 25.000 a plazo fijo desde el 11 de junio, plan de 2 UF
            P.P_TipoSueldo = 2; P.P_Sueldo = 25000; P.P_ContratoCodigo = 2; P.P_PactadoVAlor = 2;
            P.P_FInicio = new DateTime(2024, 6, 11); P.P_FechaTermino = new DateTime(2024, 9, 10);
            Assert.True(P.Graba());
            ClassPersDatosVariables V = Variables();
            V.RecuperaDatosVar();
            // Twenty days worked: 20 × 25000 = 500000 is the wage shown as Sueldo.
            V.DiasTrab_ = 20; V.Horasextra_ = 2;
            Assert.True(V.GrabaParam());
            Assert.True(Variables().Calculo(true));
            DataRow L = Una(Variables().RecuperaRut());
            // horas extras sobre el jornal (mayor que el minimo diario 500.000 / 30): 25.000 x 0,16667 x 2 = 8.334
            Assert.Equal(500000.0, L["Sueldo"]);
            Assert.Equal(8334.0, L["HEnormal"]);
            // plan 2 UF = 74.000 por 20 de 30 dias desde el inicio del contrato = 49.333, mayor que el 7% de 633.334
            Assert.Equal(49333.0, L["Isapre"]);
            Assert.True(Variables().Calculo(true));   // el segundo calculo no cambia ninguna cifra
            // Comparing the whole ItemArray proves that every column of the stored row is
            // unchanged.
            Assert.Equal(L.ItemArray, Una(Variables().RecuperaRut()).ItemArray);
            // horas extras sobre el total imponible: base diaria 25.000 sin bonos, las mismas 8.334
            Assert.True(new ClassBaseDatos().Graba("UPDATE Empresas SET EmCalcHr50 = 2"));
            Assert.True(Variables().Calculo(true));
            Assert.Equal(8334.0, Una(Variables().RecuperaRut())["HEnormal"]);
        }
            // Libros dbf de Ofired: campos numericos, de texto y de fecha; cada fila "CAMPO=valor;..." (lo que falta va en 0 o blanco)
        const string PN = "MRUT,MESCIV,MCARGO,MCENCO,MTICON,MTIPSU,MVALSU,MGRATI,MCARGA,MCARGA1,MCARGA2,MBONO,MCODAF,MAHORR,MCODIS,MTICOT,MPACTA,MSEXO,"
            + "MMOVIL,MCOLAC,MSUFAM,MFPAGO,MNUMCT,MBANCO,MGRZON,MAHOTIP,MAHOINS,MAHOMON,MSEGCES,MDEPCOM,MSEGINS,MJUBILA,MNACION,MSC11,MSUEEMP";
        const string PT = "MDIG,MAPPAT,MAPMAT,MNOMBR,MDIREC,MCOMUN,MCIUDA,MFONO", PF = "MFINIC,MFTERM,MFNACI,MFECAMB";
        const string DN = "DARUT,DADSTRAT,DAHRSEXT,DAHRSEX1,DAHRSEX2,DAHRSEX3,DAHRSEX4,DABONOT,DAOTROT,DFAMRET,DAANTIT,DAINDEM,DAVACAC,DAOTRO1,DAOTRO4,"
            + "DSUELDO,DHORASE,DGRATIF,DTOTBAS,DCOLACI,DMOVILI,DFAMILI,DTOTGAN,DAFP,DISAPRE,DIMPTO,DAPREST,DOTNOIM,DABONO1,DAMERCT,DADISIS,DAOTRODT,"
            + "DAMERC5,DAOTROD1,DIMPINI,D2PORCI,DAANTI5,DAOTROD2,DBONOS,DAOTROD4,DAMERC4,DAOTROD5";
        const string HN = "HARUT,HDCODIGO,HDTIPO,HDTIEMPO,HDMONEDA,HDMONTO1,HDMONTO,HDDESDE,HDHASTA,HDBASE";
        const string MN = "MOVRUT,MOVTIP,MOVSUB", MF = "MOVDES,MOVHAS";

        /// <summary>
        /// Builds the field list in numeric, text, date order. Numeric fields are 12 wide with 2
        /// decimals, text fields 40 wide and dates 8 wide.
        /// </summary>
        static void Dbf(string Archivo, string Num, string Tex, string Fec, params string[] Filas)
        {
            List<string[]> C = new List<string[]>();
            foreach (string[] T in new[] { new[] { Num, "N" }, new[] { Tex, "C" }, new[] { Fec, "D" } })
                foreach (string Nom in T[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    C.Add(new[] { Nom, T[1] });
            object[,] Campos = new object[C.Count, 4];
            for (int i = 0; i < C.Count; i++)
            {
                Campos[i, 0] = C[i][0]; Campos[i, 1] = C[i][1][0];
                Campos[i, 2] = C[i][1] == "N" ? 12 : C[i][1] == "C" ? 40 : 8; Campos[i, 3] = C[i][1] == "N" ? 2 : 0;
            }
            // Each row string becomes an array in field order. A missing field gets 0 if numeric
            // or an empty string otherwise, and a field written as NAME= stays empty. Numbers and
            // dates are parsed with the invariant culture, and text is kept as written. MCARGO=
            // thus leaves a blank numeric cell, which the import reads as cargo 0.
            object[][] Datos = Filas.Select(F =>
            {
                Dictionary<string, string> V = F.Split(';').Where(x => x.Length > 0).ToDictionary(x => x.Split('=')[0], x => x.Split('=')[1]);
                return C.Select(c => !V.ContainsKey(c[0]) ? (c[1] == "N" ? (object)0 : "") : V[c[0]] == "" ? "" : c[1] == "N" ? double.Parse(V[c[0]], CultureInfo.InvariantCulture)
                    : c[1] == "D" ? (object)DateTime.Parse(V[c[0]], CultureInfo.InvariantCulture) : V[c[0]]).ToArray();
            }).ToArray();
            Entorno.EscribeDbf(Archivo, Campos, Datos);
        }

        // Codigo de cliente 101: sus libros van en la carpeta "<datos>\101" (nombre con barra invertida, como lo escribe el programa)
        static string Cliente(string Datos)
        {
            // Stores client code 101 in the session settings under CODIGOEMPRESA and creates its
            // folder. The returned path ends with the platform separator, so callers append file
            // names directly.
            ClassInicioSesion S = new ClassInicioSesion();
            S.CodigoCliente_ = 101;
            Assert.True(S.Graba("CODIGOEMPRESA"));
            new ClassInicioSesion();
            Directory.CreateDirectory(Datos + "\\101");
            return Datos + "\\101" + Path.DirectorySeparatorChar;
        }

        // Mes de Ofired (junio 2024): plantillas del sistema, maestro HABDESC y libros P, D, H y M del cliente
        static void Ofired(string Datos, string[] P, string[] D, string[] H, string[] M)
        {
            // Book names are the book letter, client code 101, month 06 and year 24. The HABDESC
            // master holds only code 3, as a deduction.
            string C = Cliente(Datos);
            Plantillas(Datos);
            Dbf(Path.Combine(Datos, "HABDESC.DBF"), "HDCODIG,HDTIPO,HDVALOR,HDCCAF,HDTRIBU,HDSEMCOR,HDTIEMPO", "HDDESCRI", "", "HDCODIG=3;HDTIPO=3;HDDESCRI=PRESTAMO");
            Dbf(C + "P1010624.DBF", PN, PT, PF, P);
            Dbf(C + "D1010624.DBF", DN, "DANOMB", "", D);
            Dbf(C + "H1010624.DBF", HN, "", "", H);
            Dbf(C + "M1010624.DBF", MN, "", MF, M);
        }

        // Plantillas vacias de los libros, en la carpeta del sistema
        static void Plantillas(string Datos)
        {
            // Empty copies with the same layouts. HD.DBF adds HDCODIG to the H fields, and
            // HDCODAA.DBF holds codes, types and descriptions.
            Dbf(Path.Combine(Datos, "PCODMMAA.DBF"), PN, PT, PF);
            Dbf(Path.Combine(Datos, "DCODMMAA.DBF"), DN, "DANOMB", "");
            Dbf(Path.Combine(Datos, "HD.DBF"), HN + ",HDCODIG", "", "");
            Dbf(Path.Combine(Datos, "HDCODAA.DBF"), "HDCODIG,HDTIPO", "HDDESCRI", "");
            Dbf(Path.Combine(Datos, "MOVPERS.DBF"), MN, "", MF);
        }

        [Fact]
        public void EmpleadoSeGrabaLeeCuentaBuscaYEliminaConSusDatosDelMes()
        {
            Entorno.Inicia();
            Parametros();
            ClassPersonalW P = Empleado();
            // APV type 2 with value 1.5, which the existing comment reads as 1.5 UF.
            P.P_Sueldo = 1600000; P.ApvTipo_ = 2; P.ApvValor_ = 1.5;   // APV de 1,5 UF
            Assert.True(P.Graba());
            ClassPersonalW Q = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            // Second employee with only surname, name and wage, so the count and the help list
            // have two rows.
            Q.P_Rut = 9876543; Q.P_ApPaterno = "ALVAREZ"; Q.P_Nombres = "LUIS"; Q.P_Sueldo = 600000;
            Assert.True(Q.Graba());

            ClassPersonalW R = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            R.P_Rut = Rut;
            R.Recupera(false);
            Assert.Equal("SOTO", R.P_ApPaterno);
            Assert.Equal(1600000, R.P_Sueldo);
            Assert.Equal(1.5, R.ApvValor_);
            Assert.Equal(new DateTime(2020, 3, 1), R.P_FInicio);
            Assert.True(R.SegCesantia_);
            Assert.Equal("PROVIDA", R.P_AfpNomb.Trim());
            Assert.Equal("Indefinido", R.P_ContratoNombre);
            Assert.Equal(2, R.TotalEmpleados());
            // RecuperaAyuda fills PerDts_ with the second employee first, although the first was
            // saved earlier, and DtToda_ with both.
            R.RecuperaAyuda();
            Assert.Equal("ALVAREZ", R.PerDts_.Rows[0]["ApPat"]);
            Assert.Equal(2, R.DtToda_.Rows.Count);
            // Saving the employee already created its row of monthly variables.
            Assert.Equal(1, Variables().RecuperaRut().Rows.Count);

            // Elimina removes the employee together with that variables row.
            Assert.True(R.Elimina());
            Assert.Equal(1, R.TotalEmpleados());
            Assert.Equal(0, Variables().RecuperaRut().Rows.Count);
        }

        [Fact]
        public void EmpleadosSeImportanDelLibroDePersonalYPasanAlMesSiguienteSalvoLosRetirados()
        {
            string C = Cliente(Entorno.Inicia());
            // May book P1010524. The first employee has MSEGCES 2, MJUBILA 2, MAHOTIP 3 with 1.5
            // and MNACION 1. The second has MSEGCES 1, MSC11 1, MSUEEMP 1 and a blank MCARGO.
            Dbf(C + "P1010524.DBF", PN, PT, PF,
                "MRUT=12345678;MDIG=5;MAPPAT=SOTO;MAPMAT=ROJAS;MNOMBR=ANA;MTIPSU=1;MVALSU=900000;MTICON=1;MNACION=1;MSEGCES=2;MJUBILA=2;MAHOTIP=3;MAHOMON=1.5;MFINIC=2020-03-01",
                "MRUT=9876543;MDIG=2;MAPPAT=ALVAREZ;MNOMBR=LUIS;MTIPSU=1;MVALSU=600000;MTICON=2;MSEGCES=1;MSC11=1;MFINIC=2023-01-02;MCARGO=;MSUEEMP=1");
            ClassPersonalW P = new ClassPersonalW(ClassParametros.RutCliente, "5", "2024");
            // RecuperaDbf(true) imports the book into the month's table for the May object.
            P.RecuperaDbf(true);
            P.P_Rut = Rut;
            P.Recupera(true);   // vista del libro dbf
            Assert.Equal(900000, P.P_Sueldo);
            Assert.Equal(1.5, P.ApvValor_);
            Assert.Equal(3, P.Jubilado_);   // la vista lee cada campo como lo importa RecuperaDbf
            Assert.Equal(2, P.ApvTipo_);
            P.P_Rut = 9876543;
            P.Recupera(true);
            Assert.False(P.SegCesantia_);   // 1 = no
            Assert.False(P.SegCes11Años_);
            Assert.False(P.SueEmpr_);
            Assert.Equal(0, P.P_CargoCodigo);   // cargo en blanco
            Assert.Equal(600000, P.P_Sueldo);
            P.P_Rut = Rut;
            // Recupera(false) reads the imported table and must match the dbf view: MSEGCES 2 as
            // true, MJUBILA 2 as 3, MAHOTIP 3 as type 2, and MNACION 1 as Chilena.
            P.Recupera(false);
            Assert.Equal("SOTO", P.P_ApPaterno.Trim());
            Assert.Equal(900000, P.P_Sueldo);
            Assert.True(P.SegCesantia_);
            Assert.Equal(3, P.Jubilado_);     // jubilado que cotiza
            Assert.Equal(2, P.ApvTipo_);      // APV en UF
            Assert.Equal(1.5, P.ApvValor_);
            Assert.Equal("Chilena", P.NacionalNomb_);
            Assert.Equal(2, P.TotalEmpleados());

            ClassMovPer M = new ClassMovPer();
            M.PerEmpresa_ = ClassParametros.RutCliente; M.PerMes_ = 5; M.PerAño_ = 2024; M.Rut_ = 9876543;
            // Movement type 2 is the retirement that keeps this employee out of the next month.
            M.Movtipo_ = 2; M.Movdesde_ = new DateTime(2024, 5, 31); M.Movhasta_ = new DateTime(2024, 5, 31);
            Assert.True(M.Graba());   // retiro en mayo
            ClassOtrosHd O = OtroHd(5, 1, 1.5, Mes: 5);   // bono permanente de 1,5 UF en mayo
            // Switched to currency 2 and saved again; the copy in the next month keeps both the
            // amount and the currency.
            O.HdMoneda_ = 2;
            Assert.True(O.Graba());
            ClassPersonalW J = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            // TraspasoMesAnt copies the May employees listed by RecuperaParaDvar into June,
            // leaving out the one with a retirement movement. It also creates the June variables
            // row.
            J.TraspasoMesAnt(Variables().RecuperaParaDvar());
            Assert.Equal(1, J.TotalEmpleados());
            J.P_Rut = Rut;
            J.Recupera(false);
            Assert.Equal(900000, J.P_Sueldo);
            Assert.Equal(1, Variables().RecuperaRut().Rows.Count);
            // Pointing the same object at month 6 reads the copied item.
            O.PerMes_ = 6;
            DataRow H = Una(O.RecuperaTabla());   // el bono pasa con el empleado
            Assert.Equal(1.5, H["HdMonto1"]);
            Assert.Equal(2.0, H["HdMoneda"]);
        }

        [Fact]
        public void MesDeOfiredSeImportaConOtrosImponiblesHaberesPorTipoYMovimientos()
        {
            string Datos = Entorno.Inicia();
            // In the D row, DADSTRAT is days worked, DAHRSEX2 late hours, DAHRSEX3 Sunday
            // overtime, DABONOT bonuses, DAOTROT other taxable income and DAOTRO1 severance. The H
            // row is a loan in six installments, and the M row is a subsidy.
            Ofired(Datos, new[] { "MRUT=12345678;MAPPAT=SOTO;MNOMBR=ANA" },
                new[] { "DARUT=12345678;DANOMB=SOTO ROJAS ANA;DADSTRAT=28;DAHRSEXT=4;DAHRSEX1=2;DAHRSEX2=1.5;DAHRSEX3=3;DABONOT=15000;DAOTROT=20000;DFAMRET=5000;DAANTIT=50000;DAOTRO1=7000" },
                new[] { "HARUT=12345678;HDCODIGO=3;HDTIPO=3;HDTIEMPO=2;HDMONEDA=1;HDMONTO1=25000;HDMONTO=25000;HDDESDE=202403;HDHASTA=202408" },
                new[] { "MOVRUT=12345678;MOVTIP=3;MOVSUB=1;MOVDES=2024-06-10;MOVHAS=2024-06-14" });
            // Imports the D book figures of the month into the variables of each employee.
            Variables().TraspasaDesdeOfired(true, "");
            ClassPersDatosVariables V = Variables();
            V.RecuperaDatosVar();
            Assert.Equal(28, V.DiasTrab_);
            Assert.Equal(1.5, V.HorasAtr_);
            Assert.Equal(3, V.HorasDgo_);
            Assert.Equal(15000, V.Bonos_);
            Assert.Equal(20000, V.OtrosI_);
            Assert.Equal(7000, V.Desahucio_);
            V.Rut_ = 9876543;   // sin datos del mes: no quedan los del anterior
            V.RecuperaDatosVar();
            Assert.Equal(0, V.OtrosI_);
            Assert.Equal(0, V.HorasDgo_);

            ClassOtrosHd O = new ClassOtrosHd();
            O.PerEmpresa_ = ClassParametros.RutCliente; O.PerMes_ = 6; O.PerAño_ = 2024; O.Rut_ = Rut;
            // TraspasoDbf copies the H book into the month's extra items.
            O.TraspasoDbf();
            DataRow H = Una(O.RecuperaTabla());
            Assert.Equal(3.0, H["HdTipo"]);     // descuento
            Assert.Equal(2.0, H["HdTiempo"]);   // en cuotas
            // RecuperaDatosRut(true) shows type and duration as text: Desc for type 3 and Cuotas
            // for time 2.
            O.RecuperaDatosRut(true);
            Assert.Equal("Desc", Una(O.Dts_)["Tipo"]);
            Assert.Equal("Cuotas", Una(O.Dts_)["Durac."]);

            ClassMovPer M = new ClassMovPer();
            M.PerEmpresa_ = ClassParametros.RutCliente; M.PerMes_ = 6; M.PerAño_ = 2024; M.Rut_ = Rut;
            // The M row becomes a type 3 movement, shown as Subsidios with its end date.
            M.TraspasoDbf();
            M.RecuperaRut(false);
            Assert.Equal("Subsidios", Una(M.MvDts_)["Tipo"]);
            Assert.Equal(new DateTime(2024, 6, 14), Una(M.MvDts_)["Movhasta"]);
        }

        [Fact]
        public void DatosVariablesSeEditanEnMasaYSeEliminan()
        {
            Entorno.Inicia();
            Empleado();
            ClassPersDatosVariables V = Variables();
            V.RecuperaDatosVar();
            // RecuperaDatosVar also fills the name, built as names followed by surnames.
            Assert.Equal("ANA MARIA SOTO ROJAS", V.Nombre_);
            V.DiasTrab_ = 20; V.Bonos_ = 10000;
            Assert.True(V.GrabaParam());
            V.DiasTrab_ = 25; V.Bonos_ = 0;
            // GrabaMasivo writes only the named column. DiasTrab becomes 25, while the stored
            // Bonos stays 10000 even though the object holds 0.
            Assert.True(V.GrabaMasivo("DiasTrab"));
            V = Variables();
            V.RecuperaDatosVar();
            Assert.Equal(25, V.DiasTrab_);
            Assert.Equal(10000, V.Bonos_);
            // RecuperaParaDvar builds the name with the surnames first.
            Assert.Equal("SOTO ROJAS ANA MARIA", Variables().RecuperaParaDvar().Rows[0]["Nombre"]);
            Assert.False(V.Vacio());
            // Vacio reports whether the employee has no variables row left.
            Assert.True(V.Elimina());
            Assert.True(V.Vacio());
        }

        [Fact]
        public void LiquidacionImpresaYLibroDeRemuneracionesMuestranLoCalculado()
        {
            string Datos = Entorno.Inicia();
            Liquidado();
            // Cost center 2 matches P_CcCodigo of the employee, so the payslip and the book can
            // name it.
            Assert.True(new ClassBaseDatos().Graba("INSERT INTO CentroCosto (CcCodigo, CcNombre) VALUES (2, 'VENTAS')"));
            // An empty CLIENTES.DBF with its two fields and the book templates are written before
            // printing.
            Entorno.EscribeDbf(Path.Combine(Datos, "CLIENTES.DBF"), new object[,] { { "MAEPRUT", 'N', 10, 0 }, { "MAEPLOG", 'C', 20, 0 } });
            Plantillas(Datos);
            ClassPersDatosVariables V = Variables();
            // VerLiqTodas returns the payslip lines in LIQSUEL. Earnings use LIQHAB columns and
            // deductions LIQDES columns, each with a DES text and a MON amount.
            DataSet Ds = V.VerLiqTodas(true, false, 0, false);
            DataTable L = Ds.Tables["LIQSUEL"];
            // Finds the line whose description equals the text, leading spaces included, and
            // returns its amount as text. The expected values go through ToString("n0"), so the
            // thousands separator follows the current culture.
            Func<string, string, string> Valor = (Col, Texto) => L.Select(Col + "DES='" + Texto + "'")[0][Col + "MON"].ToString();
            Assert.Equal(1500000.ToString("n0"), Valor("LIQHAB", "  SUELDO BASE"));
            Assert.Equal(80000.ToString("n0"), Valor("LIQHAB", "   BONO PRODUCCION"));
            Assert.Equal(1886350.ToString("n0"), Valor("LIQHAB", "TOTAL IMPONIBLE"));
            Assert.Equal(30000.ToString("n0"), Valor("LIQHAB", "   VIATICO"));
            Assert.Equal(25342.ToString("n0"), Valor("LIQDES", "   IMPUESTO UNICO"));
            Assert.Equal(425647.ToString("n0"), Valor("LIQDES", "TOTAL DESCUENTOS"));
            Assert.Equal(Rut, L.Rows[0]["LIQRUT"]);
            Assert.Equal(2, L.Rows[0]["LIQCC"]);
            // Direcion carries the net amount 1515653 spelled out in words.
            Assert.Equal("UN MILLON QUINIENTOS QUINCE MIL SEISCIENTOS CINCUENTA Y TRES PESOS", Una(Ds.Tables["Personal"])["Direcion"]);
            Assert.Equal("COMERCIAL SUR", Una(Ds.Tables["Empresas"])["EmNombreRs"]);
            Assert.Equal("VENTAS", Una(Ds.Tables["CentroCosto"])["CcNombre"]);

            V.RecuperaDatos(false);
            // VerLiq works on the data loaded by RecuperaDatos. Its second table pairs
            // space-padded DESC texts with formatted VALOR amounts.
            DataTable Des = V.VerLiq(true, false).Tables[1];
            Assert.Equal(1515653.ToString("n0"), Des.Select("DESC='A PAGO  '")[0]["VALOR"]);

            DataSet Libro = V.LibroRem(false, false, "0");
            DataRow D = Una(Libro.Tables["PerVariable"]);
            Assert.Equal("SOTO ROJAS ANA MARIA", D["NOMBRE"]);
            Assert.Equal("VENTAS", D["DNOMCC"]);
            Assert.Equal(25342.0, D["DIMPTO"]);
            // In the payroll book, DOTNOIM holds the net amount to pay.
            Assert.Equal(1515653.0, D["DOTNOIM"]);
            Assert.Equal(1500000.0, Una(Libro.Tables["Personal"])["MVALSU"]);

            // datos del mes de un rut sin ficha de personal: el calculo de todos sigue y el libro lo lista sin centro de costo
            ClassPersDatosVariables Sin = Variables();
            Sin.Rut_ = 9876543;
            Sin.RecuperaDatosVar();
            Sin.DiasTrab_ = 30;
            Assert.True(Sin.GrabaParam());
            // Calculo still succeeds with a rut that has variables but no personnel record, and
            // the first employee's net stays 1515653.
            Assert.True(Variables().Calculo(true));
            Assert.Equal(1515653.0, Una(Variables().RecuperaRut())["Apago"]);
            DataTable Sueltos = Variables().LibroRem(false, false, "0").Tables["PerVariable"];
            Assert.Equal(DBNull.Value, Sueltos.Select("DARUT=9876543")[0]["DNOMCC"]);

            // libro de Ofired de un solo centro de costo: salen solo sus empleados, aunque haya dos seguidos de otro centro y uno sin ficha
            Ofired(Datos, new[] { "MRUT=1111111;MCENCO=1", "MRUT=2222222;MCENCO=1", "MRUT=3333333;MCENCO=2" },
                new[] { "DARUT=1111111;DANOMB=ALVAREZ LUIS", "DARUT=2222222;DANOMB=BRAVO ANA", "DARUT=3333333;DANOMB=CORTES JUAN", "DARUT=4444444;DANOMB=DIAZ PEDRO" },
                new string[0], new string[0]);
            Dbf(Path.Combine(Datos, "CECOSTO.DBF"), "COSCODI", "COSNOMB", "", "COSCODI=1;COSNOMB=ADMINISTRACION", "COSCODI=2;COSNOMB=VENTAS");
            // LibroRem(true, true, "2") reads the dbf books for cost center 2 only, with
            // CECOSTO.DBF giving the center name.
            Libro = Variables().LibroRem(true, true, "2");
            Assert.Equal("VENTAS", Una(Libro.Tables["PerVariable"])["DNOMCC"]);
            Assert.Equal(3333333.0, Una(Libro.Tables["Personal"])["MRUT"]);
        }

        [Fact]
        public void LiquidoSeComparaConOfiredAunqueElEmpleadoNoEsteEnElLibro()
        {
            string Datos = Entorno.Inicia();
            Empleado();
            ClassPersDatosVariables V = Variables();
            // Only the net is stored for this employee, who is absent from the D book.
            V.Apago_ = 1515653;
            Assert.True(V.GrabaCálculo());
            Ofired(Datos, new[] { "MRUT=9876543" }, new[] { "DARUT=9876543;DOTNOIM=400000" }, new string[0], new string[0]);
            // DifDbf lists each rut found on either side, with Dif as the stored net minus
            // DOTNOIM. That gives 1515653 - 0 for the employee and 0 - 400000 for the rut found
            // only in the book.
            DataTable Dt = Variables().DifDbf();
            Assert.Equal(2, Dt.Rows.Count);
            DataRow A = Dt.Select("Rut=" + Rut)[0], B = Dt.Select("Rut=9876543")[0];
            Assert.Equal("SOTO ROJAS ANA MARIA", A["Nombre"]);
            Assert.Equal(1515653L, A["Dif"]);
            Assert.Equal(-400000L, B["Dif"]);
        }

        [Fact]
        public void UltimosTresMesesSumanImponibleHorasYDiasDeCadaMes()
        {
            Entorno.Inicia();
            for (int m = 3; m <= 5; m++)
            {
                ClassPersDatosVariables V = new ClassPersDatosVariables();
                V.PerMes_ = m; V.PerAño_ = 2024; V.Rut_ = Rut;
                // Months 3 to 5 each get TotImpon 1000000 plus the month number, and overtime of
                // 10000 + 5000 + 2000.
                V.TotImpon_ = 1000000 + m; V.HEnormal_ = 10000; V.HE100_ = 5000; V.HrsExDgo_ = 2000;
                Assert.True(V.GrabaCálculo());   // sin datos del mes: se agrega la fila calculada de la empresa
                V.DiasTrab_ = m < 5 ? 30 : 22.5;
                Assert.True(V.GrabaParam());
            }
            // UltimosTresMeses sums the range: 1000003 + 1000004 + 1000005 = 3000012 taxable, 3 ×
            // 17000 = 51000 overtime, and 30 + 30 + 22.5 = 82.5 days, returned as 82.
            Assert.Equal(new long[] { 3000012, 51000, 82 }, Variables().UltimosTresMeses(new[] { 3, 2024 }, new[] { 5, 2024 }));
        }

        [Fact]
        public void HaberesDelEmpleadoSeProrrateanCuentanCuotasYPasanAlMesSiguiente()
        {
            Entorno.Inicia();
            Maestro(1, "BONO ASISTENCIA", 1, true);
            Maestro(3, "PRESTAMO", 3, false);
            Maestro(4, "AGUINALDO", 2, false);
            OtroHd(1, 1, 90000);
            OtroHd(3, 3, 25000, 2, 202403, 202408);
            OtroHd(4, 2, 40000, 3);
            ClassOtrosHd O = new ClassOtrosHd();
            O.PerEmpresa_ = ClassParametros.RutCliente; O.PerMes_ = 6; O.PerAño_ = 2024; O.Rut_ = Rut;
            // Prorates the items marked for it by 15 days of a 30-day month, with UF 37000; the
            // loan, not marked, keeps its 25000.
            O.CalculoProporcional(15, 37000, 30, 0, new double[] { 0, 0 });
            O.RecuperaDatosRut(false);
            Assert.Equal(45000.0, O.Dts_.Select("HdCodigo=1")[0]["HdMonto"]);   // 90.000 / 30 x 15 dias
            Assert.Equal(25000.0, O.Dts_.Select("HdCodigo=3")[0]["HdMonto"]);
            // Time 3 is shown as a one-off item.
            Assert.Equal("Una vez", O.Dts_.Select("HdCodigo=4")[0]["Durac."]);

            O.HdCodigo_ = 3; O.HdTipo_ = 3;
            // Recupera finds the item by code and type and splits HdDesde 202403 into month 3 and
            // year 2024.
            O.Recupera();
            Assert.Equal(3, O.MesDesde_);
            Assert.Equal(2024, O.AñoDesde_);
            // Installments run from 202403 to 202408, six months in all, and month 6 is the
            // fourth.
            Assert.Equal(new[] { 4, 6 }, O.Kcuotas(O.HdDesde_, O.HdHasta_, 6, 2024));   // cuota 4 de 6

            ClassOtrosHd J = new ClassOtrosHd();
            J.PerEmpresa_ = ClassParametros.RutCliente; J.PerMes_ = 7; J.PerAño_ = 2024;
            J.TraspasoMesAnt(true, "");   // pasan el permanente y la cuota, no el de una vez
            Assert.Equal(new[] { 1.0, 3.0 }, J.RecuperaTabla().Rows.Cast<DataRow>().Select(r => (double)r["HdCodigo"]));
            J.PerMes_ = 8;
            J.TraspasoMesAnt(true, "");
            J.PerMes_ = 9;
            J.TraspasoMesAnt(true, "");   // las cuotas terminaron en agosto
            Assert.Equal(1.0, Una(J.RecuperaTabla())["HdCodigo"]);

            O.HdCodigo_ = 1;
            // Deleting code 1 in month 6 leaves the loan and the one-off item.
            Assert.True(O.Elimina());
            Assert.Equal(2, O.RecuperaTabla().Rows.Count);
        }

        [Fact]
        public void HaberSeComparaEntreDosMesesConCentroDeCostoYCargoDelEmpleado()
        {
            Entorno.Inicia();
            ClassPersonalW P = Empleado();
            // Cargo 4 and cost center 2 of the employee are the values ComparaMeses reports.
            P.P_CargoCodigo = 4;
            Assert.True(P.Graba());
            Maestro(10, "BONO ASISTENCIA", 1, true);
            ClassOtrosHd O = OtroHd(10, 1, 100000, Mes: 5);
            // The previous month keeps the full 100000 for 30 of 30 days.
            O.CalculoProporcional(30, 37000, 30, 0, new double[] { 0, 0 });
            O = OtroHd(10, 1, 100000);
            O.CalculoProporcional(20, 37000, 30, 0, new double[] { 0, 0 });   // 100.000 / 30 x 20 dias
            for (int i = 0; i < 2; i++)   // la segunda vez, con el objeto dejado en mayo, compara los mismos meses
            {
                // ComparaMeses takes the current month and year, then the previous ones, and
                // filters by code "10". 100000 / 30 × 20 = 66666.67 rounds to 66667, and DIF =
                // 66667 - 100000 = -33333.
                DataRow F = Una(O.ComparaMeses(new[] { 6, 2024, 5, 2024 }, "10"));
                Assert.Equal(new object[] { 66667, 100000, -33333, 2, "4" }, new[] { F["ACTUAL"], F["ANTER"], F["DIF"], F["CC"], F["CARGO"] });
                Assert.Equal("SOTO ROJAS ANA MARIA", F["NOMBRE"]);
            }
        }

        [Fact]
        public void MovimientosSeLeenPorRutYMesSeEliminanYSinLibroDelMesNoSeBorran()
        {
            Entorno.Inicia();
            ClassMovPer M = new ClassMovPer();
            M.PerEmpresa_ = ClassParametros.RutCliente; M.PerMes_ = 6; M.PerAño_ = 2024; M.Rut_ = 9876543;
            M.Movtipo_ = 2; M.Movdesde_ = new DateTime(2024, 6, 30); M.Movhasta_ = new DateTime(2024, 6, 30);
            Assert.True(M.Graba());
            // Same object with a new key: the subsidy for days 10 to 14 becomes a second movement
            // rather than replacing the first.
            M.Rut_ = Rut; M.Movtipo_ = 3; M.Movdesde_ = new DateTime(2024, 6, 10); M.Movhasta_ = new DateTime(2024, 6, 14); M.MovSubsi_ = 1;
            Assert.True(M.Graba());

            ClassMovPer R = new ClassMovPer();
            R.PerEmpresa_ = ClassParametros.RutCliente; R.PerMes_ = 6; R.PerAño_ = 2024; R.Rut_ = Rut;
            R.RecuperaRut(false);
            Assert.Equal("Subsidios", Una(R.MvDts_)["Tipo"]);
            R.Movtipo_ = 3; R.Movdesde_ = new DateTime(2024, 6, 10); R.Movhasta_ = new DateTime(2024, 6, 14);
            // Recupera finds the movement by rut, type and both dates.
            R.Recupera();
            Assert.Equal(1, R.MovSubsi_);
            // Licencias counts days 10 to 14 inclusive, which is 5.
            Assert.Equal(5, new ClassPersDatosVariables().Licencias(R.Movdesde_, R.Movhasta_, true));
            // RecuperaMes lists every movement of the month, with the one starting on the 10th
            // ahead of the one on the 30th although it was saved later.
            DataTable Mes = R.RecuperaMes();
            Assert.Equal(2, Mes.Rows.Count);
            Assert.Equal(new DateTime(2024, 6, 10), Mes.Rows[0]["Movdesde"]);

            R.TraspasoDbf();   // no hay libro M del mes: quedan los movimientos
            Assert.Equal(2, R.RecuperaMes().Rows.Count);
            R.RecuperaRut(true);   // y su vista no lista ninguno
            Assert.Equal(0, R.MvDts_.Rows.Count);
            // Elimina removes the movement keyed by the object's rut, type and dates, leaving the
            // retirement.
            Assert.True(R.Elimina());
            Assert.Equal(1, R.RecuperaMes().Rows.Count);
            Assert.True(R.EliminaMes());
            Assert.Equal(0, R.RecuperaMes().Rows.Count);

            // The culture is switched only for this block and restored in finally, so later tests
            // keep theirs.
            CultureInfo Cultura = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("es-CL");   // Windows chileno: la llave de fechas no depende de la cultura
            try
            {
                // Saving the retirement twice under es-CL still yields one row, and Elimina then
                // finds it, so the date key matches whatever culture is active.
                Assert.True(M.Graba());
                Assert.True(M.Graba());
                Assert.Equal(1, R.RecuperaMes().Rows.Count);
                Assert.True(M.Elimina());
                Assert.Equal(0, R.RecuperaMes().Rows.Count);
            }
            finally { Thread.CurrentThread.CurrentCulture = Cultura; }
        }

        static void Maep10(string Datos)
        {
            // Company master MAEP_10.DBF for the client rut, with address, city, and the legal
            // representative's rut and check digit.
            Dbf(Path.Combine(Datos, "MAEP_10.DBF"), "MAEPRUT,MAEPRRL", "MAEPDIR,MAEPNUM,MAEPOFI,MAEPCOM,MAEPCIU,MAEPDRL", "",
                "MAEPRUT=" + ClassParametros.RutCliente + ";MAEPDIR=AHUMADA;MAEPNUM=11;MAEPCOM=SANTIAGO;MAEPCIU=SANTIAGO;MAEPRRL=7654321;MAEPDRL=6");
        }

        [Fact]
        public void ClausulasSeImportanYGrabanYElContratoDelEmpleadoLasIncluye()
        {
            string Datos = Entorno.Inicia();
            // CONTRATO.DBF holds a contract code, its description and up to seven clause texts, of
            // which only the first two are filled.
            Dbf(Path.Combine(Datos, "CONTRATO.DBF"), "", "CONCODI,CONDESC,CONANE1,CONANE2,CONANE3,CONANE4,CONANE5,CONANE6,CONANE7", "",
                "CONCODI=A;CONDESC=ADMINISTRATIVO;CONANE1=QUINTO: El trabajador guardara reserva.;CONANE2=SEXTO: Se firma en dos ejemplares.");
            ClassContrato T = new ClassContrato();
            // TraspDbf imports the non-empty clauses, so code A gets two.
            T.TraspDbf();
            T.Concodi_ = "A";
            Assert.Equal(2, T.RecuperaCont().Rows.Count);
            Assert.Equal("A ADMINISTRATIVO", Una(T.CboContrato())["Des"]);
            T.Condesc_ = "ADMINISTRATIVO"; T.ConPunto_ = 300; T.ConTexto_ = "SEPTIMO: Vigencia.";
            // Graba adds a third clause at point 300, which FormatoContrato then includes.
            Assert.True(T.Graba());
            Assert.Equal("SEPTIMO: Vigencia.", Una(T.Recupera())["ConTexto"]);
            Assert.Equal(3, T.FormatoContrato().Tables["LIQSUEL"].Rows.Count);
            // EliminaRegistro drops that clause, leaving the two imported ones.
            Assert.True(T.EliminaRegistro());
            Assert.Equal(2, T.RecuperaTodo().Rows.Count);

            Parametros();
            Maep10(Datos);
            Empleado();
            Assert.Equal(0, Program.Main(new[] { Datos }));   // al partir de nuevo la sesion lee el nombre de la empresa
            ClassPersonalW P = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            P.P_Rut = Rut;
            P.Recupera(false);
            // The seven strings fill blanks of the contract; the second and third are the start
            // and end hours.
            DataTable C = P.Contrato("A", new string[7] { "", "09:00", "18:00", "", "", "", "" }, "AHUMADA 11").Tables["LIQSUEL"];
            string Texto = string.Join("|", C.Rows.Cast<DataRow>().Select(r => r["LIQHABDES"].ToString()));
            Assert.Contains("En SANTIAGO, a 01 de marzo de 2020, entre COMERCIAL SUR, rut", Texto);
            Assert.Contains("representada por PEDRO PEREZ", Texto);
            Assert.Contains("don(ña) ANA MARIA SOTO ROJAS, en adelante el TRABAJADOR", Texto);
            Assert.Contains("de nacionalidad CHILENA", Texto);
            Assert.Contains("(UN MILLON QUINIENTOS MIL PESOS)", Texto);
            Assert.Contains("desde las 09:00 hrs.", Texto);
            Assert.Contains("contrato es de duracion Indefinido.", Texto);
            // Imported clauses appear in order, each next one indented on its own line.
            Assert.Contains("QUINTO: El trabajador guardara reserva.|             SEXTO:", Texto);
            Assert.EndsWith("afiliado a: PROVIDA y BANMEDICA", Texto);
            // Rebuilds the contract with another gratification type and an amount of 80000, and
            // returns the only line that mentions the base wage.
            Func<int, string> Clausula = Tipo =>
            {
                P.P_GratiTipo = Tipo; P.P_GratiValor = 80000;
                return P.Contrato("A", new string[7] { "", "", "", "", "", "", "" }, "AHUMADA 11").Tables["LIQSUEL"].Rows.Cast<DataRow>()
                    .Select(r => r["LIQHABDES"].ToString()).Single(t => t.Contains("sueldo base"));
            };
            Assert.Contains("la suma de $" + 80000.ToString("n0") + " por mes trabajado.", Clausula(3));   // pactada
            Assert.DoesNotContain("gratificación", Clausula(2));   // sin gratificacion
        }

        [Fact]
        public void FiniquitoArmaSusTextosYSeListanLosDelMes()
        {
            string Datos = Entorno.Inicia();
            Parametros();
            Maep10(Datos);
            Empleado();
            // The D book of the month supplies the wage that Finiquito1 exposes in P_Dcodmmaa.
            Ofired(Datos, new[] { "MRUT=12345678" }, new[] { "DARUT=12345678;DSUELDO=1500000" }, new string[0], new string[0]);
            // FINIQUIT.DBF rows key the employer, worker and month as yyyymm. FINFEF is the
            // signing date, FINFET the end of work, and FINLEG with FINLES the legal grounds.
            Dbf(Path.Combine(Datos, "FINIQUIT.DBF"), "FINEMP,FINTRA,FINMES", "FINLEG,FINLES", "FINFEF,FINFET",
                "FINEMP=" + ClassParametros.RutCliente + ";FINTRA=12345678;FINMES=202406;FINFEF=2024-07-05;FINFET=2024-06-30;FINLEG=ART. 159 N 2;FINLES=RENUNCIA VOLUNTARIA",
                "FINEMP=" + ClassParametros.RutCliente + ";FINTRA=9876543;FINMES=202405;FINFEF=2024-05-31;FINFET=2024-05-31");
            ClassPersonalW P = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            P.P_Rut = Rut;
            P.Recupera(false);
            // Builds the settlement texts for the worker and month. P_En opens with the place and
            // signing date, and P_Primero spans start to end of work and closes with the grounds.
            P.Finiquito1(Rut.ToString(), "", "6", "2024");
            Assert.StartsWith("        En SANTIAGO, a 5 de julio de 2024, entre", P.P_En);
            Assert.Contains("en calidad de  desde el 1 de marzo de 2020 hasta el 30 de junio de 2024", P.P_Primero);
            Assert.EndsWith("ART. 159 N 2, RENUNCIA VOLUNTARIA", P.P_Primero);
            Assert.Equal(1500000.0, Una(P.P_Dcodmmaa)["DSUELDO"]);
            // ListadoFiniquito filters by month and year, and blank arguments list every row.
            Assert.Equal(12345678.0, Una(P.ListadoFiniquito("", "6", "2024"))["FINTRA"]);
            Assert.Equal(2, P.ListadoFiniquito("", "", "").Rows.Count);
        }

        [Fact]
        public void IngresosParaLaCajaSumanElSemestreYSeEscribenEnCsvYPlanilla()
        {
            string Datos = Entorno.Inicia();
            string C = Cliente(Datos);
            Maep10(Datos);
            // Personnel book in which the first employee has contract type 1 and the second type
            // 2.
            Dbf(C + "P1010624.DBF", PN, PT, PF, "MRUT=12345678;MAPPAT=SOTO;MAPMAT=ROJAS;MNOMBR=ANA;MTICON=1;MCARGA=1", "MRUT=9876543;MAPPAT=ALVAREZ;MAPMAT=DIAZ;MNOMBR=LUIS;MTICON=2");
            for (int m = 1; m <= 12; m++)   // el indefinido (MTICON 1) suma tambien julio a diciembre del año anterior
                Dbf(C + "D101" + m.ToString("00") + (m <= 6 ? "24" : "23") + ".DBF", "DARUT,DTOTBAS", "", "", "DARUT=12345678;DTOTBAS=" + (m <= 6 ? 800000 : 700000), m >= 3 ? "DARUT=9876543;DTOTBAS=500000" : "DARUT=1");
            ClassPersonalW P = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            // Sums per employee: 6 × 800000 + 6 × 700000 = 9000000 over 12 months, average 750000.
            // The type 2 contract counts only months 3 to 6 of the year: 4 × 500000 = 2000000.
            DataTable T = P.CcafIngresos("2024", false);
            Assert.Equal(2, T.Rows.Count);
            Assert.Equal(new object[] { 9000000L, 12, 750000L, 2 }, new[] { T.Rows[0]["RemE"], T.Rows[0]["Mese"], T.Rows[0]["Prom"], T.Rows[0]["Tcon"] });
            Assert.Equal(new object[] { 2000000L, 4, 500000L, 1 }, new[] { T.Rows[1]["RemE"], T.Rows[1]["Mese"], T.Rows[1]["Prom"], T.Rows[1]["Tcon"] });
            // With true a single row is returned, naming the first employee with the surnames
            // first.
            Assert.Equal("SOTO ROJAS ANA", Una(P.CcafIngresos("2024", true))["Nomb"]);
            // DjCcaf spreads the amounts over calendar-month columns. The second employee has
            // 500000 in RemT03 and nothing in RemT02, and only the first gets the previous year's
            // 700000 in RemT07.
            DataTable Dj = P.DjCcaf("2024", "Totalizado", false);
            Assert.Equal(500000L, Dj.Rows[1]["RemT03"]);
            Assert.Equal(0L, Dj.Rows[1]["RemT02"]);
            Assert.Equal(new object[] { 700000L, 0L, 2, 1 }, new[] { Dj.Rows[0]["RemT07"], Dj.Rows[1]["RemT07"], Dj.Rows[0]["Tcon"], Dj.Rows[1]["Tcon"] });

            DataGridView G = null;
            // The CSV format writes <rut>.csv in the 999 subfolder of the data folder and reports
            // it through a message; here null is passed for the grid.
            P.ArchivoIngCcaf("Los Heroes", ".CSV (virtual)", "2024", ref G, false);
            Assert.Equal("ARCHIVO " + ClassParametros.RutCliente + ".csv CREADO EN " + Datos + "\\999", Entorno.Mensajes.Last());
            string[] Csv = File.ReadAllLines(Datos + "\\999\\" + ClassParametros.RutCliente + ".csv");
            // Each CSV line holds rut, check digit, surnames and names, followed by the totals and
            // counts of CcafIngresos, all separated by semicolons.
            Assert.Equal("12345678;" + new Subruti().validarut(Rut) + ";SOTO;ROJAS;ANA;9000000;0;0;0;0;9000000;2;12;750000;1", Csv[0]);

            // The spreadsheet format is given a DataGridView placed on a form before writing.
            Form F = new Form();
            G = new DataGridView();
            F.Controls.Add(G);
            P.ArchivoIngCcaf("La Araucana", ".XLS", "2024", ref G, false);
            // MiniExcel reads the file back as XLSX with its first row as headers, giving one row
            // per employee with period 202406.
            List<IDictionary<string, object>> X = MiniExcelLibs.MiniExcel.Query(Datos + "\\999\\" + ClassParametros.RutCliente + ".XLS", true, null, MiniExcelLibs.ExcelType.XLSX)
                .Cast<IDictionary<string, object>>().ToList();
            Assert.Equal(2, X.Count);
            Assert.Equal(202406.0, X[0]["PERIODO"]);
            Assert.Equal(9876543.0, X[1]["RUTAFILIADO"]);
            Assert.Equal("ALVAREZ", X[1]["APELLIDOPA"]);
            Assert.Equal("LUIS", X[1]["NOMBREAFIL"]);
            Assert.Equal(2000000.0, X[1]["TOTALINGR"]);
            Assert.Equal(9000000.0, X[0]["TOTALINGR"]);
        }
    }
}
