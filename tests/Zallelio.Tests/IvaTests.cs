using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Zallelio.Tests
{
    public class IvaTests
    {
        // Empresa 76543210 (la de Entorno.Inicia) con PPM de 1,5%
        static void Empresa()
        {
            // The PPM rate 1.5 is a percentage. Every PPM line in these tests is based on it
            // unless a .dbf master gives another rate.
            Assert.True(new ClassBaseDatos().Graba("INSERT INTO Empresas (EmRut, EmDv, EmNombreRs, EmPpm, EmCalcGrat, EmCalcHr50, EmCalHr100, EmMesLab)"
                + " VALUES (" + ClassParametros.RutCliente + ", '6', 'COMERCIAL SUR', 1.5, 1, 1, 1, 1)"));
        }

        // Documento de un libro del mes (los libros no tienen clase que los grabe: se escriben como los deja el modulo de facturas)
        static void Libro(string Tabla, int Mes, string Campos, string Valores)
        {
            // The year is always 2024. Only the month decides which declaration a document belongs
            // to.
            Assert.True(new ClassBaseDatos().Graba("INSERT INTO " + Tabla + " (FacEmpresa, FacMes, FacAno, " + Campos + ") VALUES ("
                + ClassParametros.RutCliente + ", " + Mes + ", 2024, " + Valores + ")"));
        }

        // Formulario del mes como lo abre su pantalla: se fijan empresa, mes y año (crea el registro del periodo)
        static ClassIva Periodo(int Mes, int Año = 2024, bool Dbf = false, int Empresa = 0)
        {
            ClassIva Iva = new ClassIva(Dbf);
            // An Empresa of 0 means the current client. Setting the three keys is what opens the
            // period record, and a test below shows that opening it twice still leaves one row.
            Iva.IvaEmpresa_ = Empresa > 0 ? Empresa : ClassParametros.RutCliente; Iva.IvaMes_ = Mes; Iva.IvaAño_ = Año;
            return Iva;
        }

        // .dbf antiguo de campos numericos; cada fila se completa con ceros
        static void Dbf(string Archivo, string Nombres, params long[][] Filas)
        {
            string[] N = Nombres.Split(' ');
            object[,] C = new object[N.Length, 4];
            // Every field is numeric, width 12, with no decimals.
            for (int i = 0; i < N.Length; i++) { C[i, 0] = N[i]; C[i, 1] = 'N'; C[i, 2] = 12; C[i, 3] = 0; }
            // Rows shorter than the field list are padded with 0L, so a row can give only its
            // leading values.
            Entorno.EscribeDbf(Archivo, C, Filas.Select(F => N.Select((x, i) => (object)(i < F.Length ? F[i] : 0L)).ToArray()).ToArray());
        }

        // Remuneraciones de julio 2024: UF 37.000, UTM 65.000, AFP 8 (10% + comision 1,45%), impuesto unico en UTM;
        // un empleado con sueldo 1.500.000, sin gratificacion, salud 7%, contrato indefinido (seguro de cesantia 0,6%)
        static void Remuneraciones()
        {
            ClassDatosFijos D = new ClassDatosFijos();
            D.DfMes_ = 7; D.DfAno_ = 2024; D.DfUf_ = 37000; D.DfUtm_ = 65000; D.DfIngMinimo_ = 500000; D.DfTopeImp_ = 84.3; D.DfTopeImpSc_ = 126.6;
            Assert.True(D.Graba());
            ClassAfp A = new ClassAfp();
            A.AfMes_ = 7; A.AfAño_ = 2024; A.AfCodigo_ = 8; A.AfNombre_ = "PROVIDA"; A.AfFondoPension_ = 10; A.AfComision_ = 1.45;
            Assert.True(A.Graba());
            // Each row holds the bracket, from UTM, to UTM, factor and rebate in UTM. Bracket 2 at
            // 65.000 runs from 877.500 to 1.950.000 pesos.
            double[,] Iu = { { 1, 0, 13.5, 0, 0 }, { 2, 13.5, 30, 0.04, 0.54 } };
            for (int i = 0; i < 2; i++)
            {
                ClassImpUnico I = new ClassImpUnico();
                I.IuMes_ = 7; I.IuAño_ = 2024; I.IuTramo_ = (int)Iu[i, 0]; I.IuDesdeUtm_ = Iu[i, 1]; I.IuHastaUtm_ = Iu[i, 2]; I.IuFactor_ = Iu[i, 3]; I.IuRebajUtm_ = Iu[i, 4];
                Assert.True(I.Graba());
            }
            ClassImpUnico P = new ClassImpUnico();
            P.IuMes_ = 7; P.IuAño_ = 2024;
            // The brackets are converted to pesos before the payroll calculation, because the wage
            // tax for July depends on them.
            P.CalculoPesos(false);
            ClassPersonalW E = new ClassPersonalW(ClassParametros.RutCliente, "7", "2024");
            E.P_Rut = 12345678; E.P_Div = "5"; E.P_ApPaterno = "SOTO"; E.P_Nombres = "ANA"; E.P_FInicio = new DateTime(2020, 3, 1);
            E.P_TipoSueldo = 1; E.P_Sueldo = 1500000; E.P_GratiTipo = 3; E.P_AfpCod = 8; E.P_IsCodigo = 1; E.P_PactadoCodigo = 1; E.P_ContratoCodigo = 1;
            Assert.True(E.Graba());
            ClassPersDatosVariables V = new ClassPersDatosVariables();
            V.PerMes_ = 7; V.PerAño_ = 2024; V.Rut_ = 12345678; V.DiasTrab_ = 30;
            Assert.True(V.GrabaParam());
            // This calculation stores the employee's wage tax, and the IVA form later takes 13.470
            // from it.
            Assert.True(V.Calculo(true));
        }

        static DataRow Fila(DataTable Dt, int Lin)
        {
            // Single throws if the line is missing or repeated, so each form line must appear
            // exactly once.
            return Dt.Select("Lin=" + Lin).Single();
        }

        [Fact]
        public void MesSeCalculaDeLosLibrosYElFormularioMuestraSusLineas()
        {
            Entorno.Inicia();
            Empresa();
            // compras de julio con derecho a credito: factura 33 (iva 19.000), factura 33 de activo fijo (iva 38.000), nota de credito 61 (iva 1.900)
            Libro("LIBROCOMPRAS", 7, "FacTipoSii, FacSerecho, FacIva, FacTotal, FacActFijo", "33, 0, 19000, 119000, 0");
            Libro("LIBROCOMPRAS", 7, "FacTipoSii, FacSerecho, FacIva, FacTotal, FacActFijo", "33, 0, 38000, 238000, 1");
            Libro("LIBROCOMPRAS", 7, "FacTipoSii, FacSerecho, FacIva, FacTotal, FacActFijo", "61, 0, 1900, 11900, 0");
            // ventas: facturas 33 de 595.000 (iva 95.000) y 357.000 (iva 57.000), factura exenta 34 de 200.000
            Libro("LIBROVENTAS", 7, "FacTipoSii, FacIva, FacTotal, FacExento, FacFechaEm", "33, 95000, 595000, 0, #2024-07-05#");
            Libro("LIBROVENTAS", 7, "FacTipoSii, FacIva, FacTotal, FacExento, FacFechaEm", "33, 57000, 357000, 0, #2024-07-12#");
            Libro("LIBROVENTAS", 7, "FacTipoSii, FacIva, FacTotal, FacExento, FacFechaEm", "34, 0, 200000, 200000, #2024-07-20#");
            // boleta de honorarios con retencion 13.750; un documento de junio que no entra
            Libro("LibroHonorarios", 7, "FacRetenc", "13750");
            Libro("LIBROVENTAS", 6, "FacTipoSii, FacIva, FacTotal", "33, 19000, 119000");
            Remuneraciones();

            ClassIva Iva = Periodo(7);
            // The last flag stays false here, so no balance is carried in from June and 77 stays
            // at zero.
            Iva.Calcula(new[] { true, true, true, true, false });
            // credito: documentos electronicos 19.000 + 38.000 - 1.900 = 55.100 (511); facturas 1 / 19.000 (519/520),
            // activo fijo 1 / 38.000 (524/525), notas de credito 1 / 1.900 (528, resta): total 537 = 55.100
            Assert.Equal(55100L, Iva.L0511_);
            Assert.Equal(55100L, Iva.L0537_);
            // debito: 2 facturas, iva 152.000 (503/502) = total 538; exentas 1 / 200.000 (586/142)
            Assert.Equal(152000L, Iva.L0538_);
            Assert.Equal(200000L, Iva.L0142_);
            // iva determinado 152.000 - 55.100 = 96.900 (89), sin remanente (77)
            Assert.Equal(96900L, Iva.L0089_);
            Assert.Equal(0L, Iva.L0077_);
            // PPM: base 500.000 + 300.000 + exenta 200.000 = 1.000.000 (563) x 1,5% = 15.000 (62)
            Assert.Equal(1000000L, Iva.L0563_);
            Assert.Equal(15000L, Iva.L0062_);
            // impuesto unico: 1.500.000 - AFP 11,45% (171.750) - cesantia 0,6% (9.000) - salud 7% (105.000) = 1.214.250
            // (tramo 13,5-30 UTM) x 0,04 - 0,54 x 65.000 = 48.570 - 35.100 = 13.470 (48); honorarios 13.750 (151)
            Assert.Equal(13470L, Iva.L0048_);
            Assert.Equal(13750L, Iva.L0151_);
            // subtotal 595 = 96.900 + 13.470 + 13.750 + 15.000 = 139.120 = total a pagar 91
            Assert.Equal(139120L, Iva.L0595_);
            Assert.Equal(139120L, Iva.L0091_);

            // anverso con montos, leido del registro grabado
            DataTable F = Periodo(7).FormIva(false, true).Tables["IvaDetalle"];
            // With amounts only, the front page lists just these lines, the ones that end up with
            // a non-zero value.
            Assert.Equal(new[] { 2, 7, 22, 23, 27, 30, 31, 47, 48, 51, 52, 58, 65, 66 }, F.Rows.Cast<DataRow>().Select(r => (int)r["Lin"]));
            // Skip(2) leaves code, amount, code, amount and sign. Counts and amounts are long and
            // codes are int.
            Assert.Equal(new object[] { 503, 2L, 502, 152000L, "+" }, Fila(F, 7).ItemArray.Skip(2));
            Assert.Equal(new object[] { 527, 1L, 528, 1900L, "-" }, Fila(F, 31).ItemArray.Skip(2));
            Assert.Equal(new object[] { 563, 1000000L, 62, 15000L, "+" }, Fila(F, 58).ItemArray.Skip(2));
            Assert.Equal(139120L, Fila(F, 66)["Monto2"]);
            // todas las lineas: liquidacion de facturas es el codigo 500; las notas de credito de 709 y 734 restan en 538
            DataTable T = Periodo(7).FormIva(false, false).Tables["IvaDetalle"];
            Assert.Equal(500, Fila(T, 17)["Cod1"]);
            Assert.Equal("--", (string)Fila(T, 14)["Sig"] + Fila(T, 15)["Sig"]);
            // reverso sin montos: solo lineas en cero
            Assert.Empty(Periodo(7).FormIva(true, true).Tables["IvaDetalle"].Rows);
        }

        [Fact]
        public void CadaDocumentoDeLosLibrosEntraUnaVezEnSuCodigo()
        {
            Entorno.Inicia();
            Empresa();
            // compras de mayo: 33 con iva 19.000, 33 sin derecho a credito, factura de compra 46 emitida (9.500), declaracion de
            // ingreso 914 de activo fijo (38.000), 33 con impuesto al petroleo 3.000 y 33 con petroleo de transporte 5.000
            foreach (string V in new[] { "33, 0, 19000, 119000, 0, 0, 0", "33, 1, 19000, 119000, 0, 0, 0", "46, 0, 9500, 59500, 0, 0, 0",
                "914, 0, 38000, 238000, 1, 0, 0", "33, 0, 1900, 14900, 0, 0, 3000", "33, 0, 1900, 16900, 0, 1, 5000" })
                Libro("LIBROCOMPRAS", 5, "FacTipoSii, FacSerecho, FacIva, FacTotal, FacActFijo, FacDieselTra, FacPetr", V);
            // ventas: 33 de constructora (65% 12.350), exportacion 110 de 300.000 y su nota de credito 112 de 100.000, factura de
            // compra 46 neto 50.000, comprobantes 48 exentos 5001-5010 por 20.000, nota de credito 61 neto 10.000 (65% 5.000)
            foreach (string V in new[] { "33, 19000, 119000, 0, 12350, 1, 1", "110, 0, 300000, 0, 0, 1, 1", "112, 0, 100000, 0, 0, 2, 2",
                "46, 9500, 59500, 0, 0, 3, 3", "48, 0, 20000, 20000, 0, 5001, 5010", "61, 1900, 11900, 0, 5000, 4, 4" })
                Libro("LIBROVENTAS", 5, "FacTipoSii, FacIva, FacTotal, FacExento, Fac65Cons, FacNumero, FacNumeroH", V);
            ClassIva Iva = Periodo(5);
            Iva.Calcula(new[] { true, true, false, false, false });
            // credito: facturas recibidas y emitidas 4 / 32.300 (519/520, sin la de sin derecho); la 914 solo en 536/553;
            // petroleo 3.000 en 127 y el de transporte 5.000 solo en 544: 537 = 32.300 + 38.000 + 3.000 + 5.000 = 78.300
            Assert.Equal(new[] { 4L, 32300L, 0L, 0L, 38000L, 3000L, 5000L, 78300L },
                new[] { Iva.L0519_, Iva.L0520_, Iva.L0525_, Iva.L0535_, Iva.L0553_, Iva.L0127_, Iva.L0544_, Iva.L0537_ });
            // exportaciones 300.000 - 100.000 de su nota de credito (020); exentas: 10 comprobantes por 20.000 (586/142);
            // constructoras 12.350 - 5.000 (126); 563 = 100.000 + 12.350 + 300.000 - 100.000 + 50.000 + 20.000 - 10.000 = 372.350
            Assert.Equal(new[] { 200000L, 10L, 20000L, 7350L, 372350L }, new[] { Iva.L0020_, Iva.L0586_, Iva.L0142_, Iva.L0126_, Iva.L0563_ });
        }

        [Fact]
        public void ParteExentaDeFacturasNotasYExportacionesEntraUnaVezEnLasVentas()
        {
            Entorno.Inicia();
            Empresa();
            // libro de ventas del mes con el exento de cada documento, y su formulario calculado
            Func<int, string[], ClassIva> Ventas = (Mes, Documentos) =>
            {
                foreach (string V in Documentos)
                    Libro("LIBROVENTAS", Mes, "FacTipoSii, FacIva, FacExento, FacTotal", V);
                ClassIva Iva = Periodo(Mes);
                Iva.Calcula(new[] { true, true, false, false, false });
                return Iva;
            };
            // 33 neto 100.000 exento 50.000; 61 neto 10.000 exento 5.000; 34 exenta de 20.000
            ClassIva Agosto = Ventas(8, new[] { "33, 19000, 50000, 169000", "61, 1900, 5000, 16900", "34, 0, 20000, 20000" });
            // 142 = 50.000 - 5.000 + 20.000; 563 = 150.000 - 15.000 + 20.000
            Assert.Equal(new[] { 65000L, 155000L }, new[] { Agosto.L0142_, Agosto.L0563_ });
            // exportacion 110 de 500.000 y nota de credito de exportacion 112 de 100.000, ambas con su exento
            ClassIva Septiembre = Ventas(9, new[] { "110, 0, 500000, 500000", "112, 0, 100000, 100000" });
            // Of the 500.000 export, 100.000 is taken away by its credit note, so 020 and 563 are
            // 400.000. The exempt part of exports does not enter 142 or 586.
            Assert.Equal(new[] { 400000L, 400000L, 0L, 0L }, new[] { Septiembre.L0020_, Septiembre.L0563_, Septiembre.L0142_, Septiembre.L0586_ });
            // factura de compra 46 neto 100.000 iva 19.000 exento 20.000
            Assert.Equal(120000L, Ventas(10, new[] { "46, 19000, 20000, 139000" }).L0563_);
        }

        [Fact]
        public void RemanenteDelMesAnteriorPasaEnUtmYElPpmSeCalculaSoloConVentas()
        {
            Entorno.Inicia();
            Empresa();
            // UTM junio 65.443, julio 65.967
            foreach (int[] U in new[] { new[] { 6, 65443 }, new[] { 7, 65967 } })
            {
                ClassDatosMensuales M = new ClassDatosMensuales();
                M.MensMes_ = U[0]; M.MensAño_ = 2024; M.MensUtm_ = U[1];
                Assert.True(M.Graba());
            }
            // junio: solo una compra con iva 100.000 -> remanente para el mes siguiente (77) 100.000
            Libro("LIBROCOMPRAS", 6, "FacTipoSii, FacIva, FacTotal", "33, 100000, 626316");
            ClassIva Junio = Periodo(6);
            Junio.Calcula(new[] { true, false, false, false, false });
            Assert.Equal(100000L, Junio.L0077_);
            // julio: una venta neta 400.000 (iva 76.000) y el remanente
            Libro("LIBROVENTAS", 7, "FacTipoSii, FacIva, FacTotal", "33, 76000, 476000");
            ClassIva Julio = Periodo(7);
            // The balance is read from June's saved 77 before July is calculated. The last flag
            // then lets Calcula bring it forward in UTM.
            Assert.Equal(100000L, Julio.RecuperaRemanente());
            Julio.Calcula(new[] { false, true, false, false, true });
            // 100.000 / 65.443 = 1,53 UTM x 65.967 = 100.929,51 -> 100.929 (504); remanente 100.929 - 76.000 = 24.929 (77)
            Assert.Equal(100929L, Julio.L0504_);
            Assert.Equal(24929L, Julio.L0077_);
            // PPM 1,5% de 400.000 = 6.000 aunque no se calculen honorarios ni sueldos
            Assert.Equal(6000L, Julio.L0062_);
            Assert.Equal(6000L, Julio.L0091_);
        }

        [Fact]
        public void CodigoEditadoAManoSeGrabaYRetotaliza()
        {
            Entorno.Inicia();
            Empresa();
            Libro("LIBROVENTAS", 7, "FacTipoSii, FacIva, FacTotal", "33, 19000, 119000");
            Periodo(7).Calcula(new[] { false, true, false, false, false });
            // la pantalla muestra el formulario y se escribe el PPM de taller artesanal (70) y el margen de comercializacion (731)
            ClassIva Iva = Periodo(7);
            Iva.FormIva(false, true);
            // GrabaCampo takes the code as text, writes the value into its field and totals the
            // form again. The lines below are read from a newly opened period.
            Assert.True(Iva.GrabaCampo("70", 5000));
            Assert.True(Iva.GrabaCampo("731", 40000));
            // 595 = iva 19.000 + PPM 1,5% de 100.000 (1.500) + taller 5.000 = 25.500
            Assert.Equal(25500L, Iva.L0595_);
            DataTable F = Periodo(7).FormIva(false, true).Tables["IvaDetalle"];
            Assert.Equal(40000L, Fila(F, 3)["Monto1"]);
            Assert.Equal(5000L, Fila(F, 64)["Monto2"]);
            Assert.Equal(25500L, Fila(F, 66)["Monto2"]);
            // retencion (39) de 30.000 y credito por sistemas solares termicos (725) de 40.000: se imputan 30.000 y
            // quedan 10.000 para el periodo siguiente (728); con retencion de 50.000 se imputa entero y no queda remanente
            Assert.True(Iva.GrabaCampo("39", 30000));
            Assert.True(Iva.GrabaCampo("725", 40000));
            Assert.Equal(new[] { -10000L, 10000L }, new[] { Iva.L0547_, Iva.L0728_ });
            // 50.000 - 40.000 = 10.000 goes into 547 and nothing is left for 728.
            Assert.True(Iva.GrabaCampo("39", 50000));
            Assert.Equal(new[] { 10000L, 0L }, new[] { Iva.L0547_, Iva.L0728_ });
            // A code with anything after the digits returns false.
            Assert.False(Iva.GrabaCampo("70; DELETE FROM Ivas", 0));
        }

        [Fact]
        public void MesDeLibrosDbfUsaElPpmDelMaestroYSeReabreDesdeSuRegistro()
        {
            string Datos = Entorno.Inicia();
            Empresa();
            ClassInicioSesion Sesion = new ClassInicioSesion();
            Sesion.CodigoCliente_ = 101;
            Assert.True(Sesion.Graba("CODIGOEMPRESA"));
            new ClassInicioSesion();
            // The client folder is the data folder plus the company code, the same path the
            // session connection uses.
            string Cliente = Datos + "\\101";
            Directory.CreateDirectory(Cliente);
            // maestro de empresas con PPM 2,0%; credito de julio en IVANUE; libros de agosto 2024 del cliente 101
            Dbf(Path.Combine(Datos, "MAEP_10.DBF"), "MAEPRUT MAEPRAS MAEPAPE MAEPAPM MAEPPPM", new long[] { 76543210, 0, 0, 0, 2 });
            Dbf(Path.Combine(Datos, "IVANUE.DBF"), "DRUT DANO DMES L33077", new long[] { 76543210, 2024, 7, 40000 });
            // compras: factura (1) iva 19.000 y factura de compra (9) iva 38.000 con retencion total
            Dbf(Path.Combine(Cliente, "LC1010824.DBF"), "LCOTIPO LCOAFEC LCOIVAT LCOTOTA LCOEXEN LCOSUP LCOIVAA LCOPETR LCOIL27 LCOIL15 LCOIL15C LCOIL13 LCOIL18 LCORUTP",
                new long[] { 1, 1, 19000, 119000 }, new long[] { 9, 1, 38000, 238000 });
            // ventas: factura de constructora (afecto 4) neto 500.000, 65% 12.350; factura exenta 200.000; nota de credito exenta 50.000
            Dbf(Path.Combine(Cliente, "LV1010824.DBF"), "VENTIPO VENAFEC VENIVAT VENTOTA VENUSUA VENFEEM VENIVAA VENTOTAE VENEXEN VENEXENE VENNUME VENRUTP VENNUMH VENNUMEE VENIL50 VENIL15 VENIL15C VENIL13 VENIL18",
                new long[] { 1, 4, 95000, 595000, 12350 }, new long[] { 1, 2, 0, 200000 }, new long[] { 5, 2, 0, 50000 });
            Dbf(Path.Combine(Cliente, "LH1010824.DBF"), "RERETEN", new long[] { 10000 });
            Dbf(Path.Combine(Cliente, "P1010824.DBF"), "PRUT", new long[] { 12345678 });
            Dbf(Path.Combine(Cliente, "D1010824.DBF"), "DIMPTO", new long[] { 13470 });

            // With the flag set to true, Calcula reads these .dbf books instead of the Access
            // ones.
            ClassIva Iva = Periodo(8, 2024, true);
            Iva.Calcula(new[] { true, true, true, true, false });
            // 563 = 512.350 + 200.000 - 50.000 = 662.350 x 2% = 13.247 (62); constructoras 12.350 (126, 571);
            // 89 = 95.000 - 57.000 = 38.000; 595 = 38.000 + 13.470 + 10.000 + 13.247 = 74.717;
            // 547 = retenido 38.000 - 12.350 = 25.650; 91 = 100.367
            Assert.Equal(new[] { 662350L, 13247L, 12350L, 12350L, 25650L, 100367L }, new[] { Iva.L0563_, Iva.L0062_, Iva.L0126_, Iva.L0571_, Iva.L0547_, Iva.L0091_ });
            // reabierto: muestra lo grabado; el remanente sigue viniendo de IVANUE; el codigo 50 escrito a mano retotaliza
            ClassIva R = Periodo(8, 2024, true);
            Assert.Equal(40000L, R.RecuperaRemanente());
            Assert.Equal(new object[] { 126, 12350L, 571, 12350L, "-" }, Fila(R.FormIva(true, true).Tables["IvaDetalle"], 112).ItemArray.Skip(2));
            Assert.True(R.GrabaCampo("50", 10000));
            DataTable F = Periodo(8, 2024, true).FormIva(false, true).Tables["IvaDetalle"];
            Assert.Equal(new object[] { 563, 662350L, 62, 13247L, "+" }, Fila(F, 58).ItemArray.Skip(2));
            Assert.Equal(new[] { 10000L, 110367L }, new[] { (long)Fila(F, 50)["Monto2"], (long)Fila(F, 66)["Monto2"] });
        }

        [Fact]
        public void RegistroDelPeriodoSeCreaUnaVezConElPpmDeLaEmpresaYSeElimina()
        {
            Entorno.Inicia();
            Empresa();
            // Before any period is set, L0115 already holds the company PPM rate.
            Assert.Equal(1.5, new ClassIva(false).L0115_);
            // abrir dos veces el periodo deja un solo registro (enteros de Access: double)
            ClassIva Iva = Periodo(3);
            Periodo(3);
            DataRow R = Iva.Recupera().Rows.Cast<DataRow>().Single();
            // Numeric fields in Access come back as double, so the expected values are written as
            // double.
            Assert.Equal(new object[] { 76543210.0, 3.0, 2024.0, 1.5 }, new[] { R["IvaEmpresa"], R["IvaMes"], R["IvaAño"], R["L0115"] });
            Assert.True(Iva.Elimina());
            Assert.Empty(Iva.Recupera().Rows);
        }

        [Fact]
        public void PpmReajustadoSumaElPpmDeCadaMesPorSuFactorDeCorreccion()
        {
            string Datos = Entorno.Inicia();
            Empresa();
            // PPM (062) de los F29 grabados de 2023, base 563 escrita a mano x 1,5%: marzo 100.000 y noviembre 200.000;
            // otra empresa y otro año no entran
            foreach (int[] P in new[] { new[] { 76543210, 2023, 3, 6666667 }, new[] { 76543210, 2023, 11, 13333333 },
                new[] { 11111111, 2023, 3, 3333333 }, new[] { 76543210, 2022, 3, 4666667 } })
                Assert.True(Periodo(P[2], P[1], false, P[0]).GrabaCampo("563", P[3]));
            // factores de correccion monetaria de diciembre 2023: COMES1..COMES13 = 1,050 bajando 0,004 por mes
            object[,] C = new object[15, 4];
            C[0, 0] = "CORANO"; C[1, 0] = "CORMES";
            // CORANO and CORMES are whole numbers. COMES1..COMES13 have 4 decimals.
            for (int i = 0; i < 15; i++) { if (i > 1) C[i, 0] = "COMES" + (i - 1); C[i, 1] = 'N'; C[i, 2] = 8; C[i, 3] = i > 1 ? 4 : 0; }
            // COMESn = 1,054 - 0,004 x n, so COMES1 = 1,050, COMES4 = 1,038 and COMES12 = 1,006.
            Func<int, int, object[]> Linea = (Año, Mes) => new object[] { Año, Mes }.Concat(Enumerable.Range(1, 13).Select(n => (object)(1.054 - 0.004 * n))).ToArray();
            // Only the December 2023 line should count. The 2022 line and the June line are there
            // to prove that the year and the month are filtered.
            Entorno.EscribeDbf(Path.Combine(Datos, "CORMONET.DBF"), C, Linea(2022, 12), Linea(2023, 6), Linea(2023, 12));
            // el PPM del mes m se reajusta con COMES(m+1): 100.000 x 1,038 (COMES4) + 200.000 x 1,006 (COMES12) = 103.800 + 201.200
            Assert.Equal(305000L, new ClassIva(false).PpmReajustado("76543210", "2023"));
        }

        [Fact]
        public void RetencionEImpuestoAdicionalSeGuardanYNoSeAcumulanAlRecalcular()
        {
            Entorno.Inicia();
            Empresa();
            // facturas de compra electronicas 46 emitidas con iva 19.000: una con retencion total (39) y otra con retencion
            // parcial de 11.000 (554); nota de debito recibida 56 con iva 3.800 (532);
            // venta de licores: factura 33 neto 100.000, iva 19.000, impuesto adicional 31,5% = 31.500 (577)
            foreach (string V in new[] { "46, 19000, 119000, 1, 0, 19000", "46, 19000, 119000, 0, 1, 11000", "56, 3800, 23800, 0, 0, 0" })
                Libro("LIBROCOMPRAS", 7, "FacTipoSii, FacIva, FacTotal, FacRetTotal, FacRetParc, FacIvaRet", V);
            Libro("LIBROVENTAS", 7, "FacTipoSii, FacIva, FacTotal, FacIl30", "33, 19000, 119000, 31500");
            ClassIva Iva = Periodo(7);
            Iva.Calcula(new[] { true, true, false, false, false });
            // Calculating the same period a second time must not add the retentions or the extra
            // tax again, and the asserts below expect the same totals as one pass.
            Iva.Calcula(new[] { true, true, false, false, false });
            // credito: las 46 en facturas recibidas y emitidas 2 / 38.000 (520) + nota de debito 3.800 = 41.800 > debito 19.000;
            // 595 = PPM 1.500; art. 42: la nota de debito no es credito del impuesto adicional (603 = 0), 506 = 31.500;
            // 547 = 31.500 + retenido (596) 19.000 + 11.000 una sola vez = 61.500; total a pagar 91 = 61.500 + 1.500 = 63.000
            Assert.Equal(19000L, Iva.L0039_);
            Assert.Equal(new[] { 38000L, 0L, 63000L }, new[] { Iva.L0520_, Iva.L0603_, Iva.L0091_ });
            DataTable R = Periodo(7).FormIva(true, true).Tables["IvaDetalle"];
            // The reverse page lines are 78 (577), 98 (506), 104 and 105 (the two retentions), 108
            // (596 = 30.000) and 115 (547).
            Assert.Equal(new object[] { 31500L, 31500L, 19000L, 11000L, 30000L, 61500L },
                new[] { Fila(R, 78)["Monto2"], Fila(R, 98)["Monto2"], Fila(R, 104)["Monto1"], Fila(R, 105)["Monto1"], Fila(R, 108)["Monto2"], Fila(R, 115)["Monto2"] });
        }
    }
}
