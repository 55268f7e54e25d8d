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
            Assert.True(new ClassBaseDatos().Graba("INSERT INTO Empresas (EmRut, EmDv, EmNombreRs, EmPpm, EmCalcGrat, EmCalcHr50, EmCalHr100, EmMesLab)"
                + " VALUES (" + ClassParametros.RutCliente + ", '6', 'COMERCIAL SUR', 1.5, 1, 1, 1, 1)"));
        }

        // Documento de un libro del mes (los libros no tienen clase que los grabe: se escriben como los deja el modulo de facturas)
        static void Libro(string Tabla, int Mes, string Campos, string Valores)
        {
            Assert.True(new ClassBaseDatos().Graba("INSERT INTO " + Tabla + " (FacEmpresa, FacMes, FacAno, " + Campos + ") VALUES ("
                + ClassParametros.RutCliente + ", " + Mes + ", 2024, " + Valores + ")"));
        }

        // Formulario del mes como lo abre su pantalla: se fijan empresa, mes y año (crea el registro del periodo)
        static ClassIva Periodo(int Mes)
        {
            ClassIva Iva = new ClassIva(false);
            Iva.IvaEmpresa_ = ClassParametros.RutCliente; Iva.IvaMes_ = Mes; Iva.IvaAño_ = 2024;
            return Iva;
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
            double[,] Iu = { { 1, 0, 13.5, 0, 0 }, { 2, 13.5, 30, 0.04, 0.54 } };
            for (int i = 0; i < 2; i++)
            {
                ClassImpUnico I = new ClassImpUnico();
                I.IuMes_ = 7; I.IuAño_ = 2024; I.IuTramo_ = (int)Iu[i, 0]; I.IuDesdeUtm_ = Iu[i, 1]; I.IuHastaUtm_ = Iu[i, 2]; I.IuFactor_ = Iu[i, 3]; I.IuRebajUtm_ = Iu[i, 4];
                Assert.True(I.Graba());
            }
            ClassImpUnico P = new ClassImpUnico();
            P.IuMes_ = 7; P.IuAño_ = 2024;
            P.CalculoPesos(false);
            ClassPersonalW E = new ClassPersonalW(ClassParametros.RutCliente, "7", "2024");
            E.P_Rut = 12345678; E.P_Div = "5"; E.P_ApPaterno = "SOTO"; E.P_Nombres = "ANA"; E.P_FInicio = new DateTime(2020, 3, 1);
            E.P_TipoSueldo = 1; E.P_Sueldo = 1500000; E.P_GratiTipo = 3; E.P_AfpCod = 8; E.P_IsCodigo = 1; E.P_PactadoCodigo = 1; E.P_ContratoCodigo = 1;
            Assert.True(E.Graba());
            ClassPersDatosVariables V = new ClassPersDatosVariables();
            V.PerMes_ = 7; V.PerAño_ = 2024; V.Rut_ = 12345678; V.DiasTrab_ = 30;
            Assert.True(V.GrabaParam());
            Assert.True(V.Calculo(true));
        }

        static DataRow Fila(DataTable Dt, int Lin)
        {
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
            Assert.Equal(new[] { 2, 7, 22, 23, 27, 30, 31, 47, 48, 51, 52, 58, 65, 66 }, F.Rows.Cast<DataRow>().Select(r => (int)r["Lin"]));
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
            Assert.True(Iva.GrabaCampo("70", 5000));
            Assert.True(Iva.GrabaCampo("731", 40000));
            // 595 = iva 19.000 + PPM 1,5% de 100.000 (1.500) + taller 5.000 = 25.500
            Assert.Equal(25500L, Iva.L0595_);
            DataTable F = Periodo(7).FormIva(false, true).Tables["IvaDetalle"];
            Assert.Equal(40000L, Fila(F, 3)["Monto1"]);
            Assert.Equal(5000L, Fila(F, 64)["Monto2"]);
            Assert.Equal(25500L, Fila(F, 66)["Monto2"]);
            Assert.False(Iva.GrabaCampo("70; DELETE FROM Ivas", 0));
        }

        [Fact]
        public void RegistroDelPeriodoSeCreaUnaVezConElPpmDeLaEmpresaYSeElimina()
        {
            Entorno.Inicia();
            Empresa();
            Assert.Equal(1.5, new ClassIva(false).L0115_);
            // abrir dos veces el periodo deja un solo registro (enteros de Access: double)
            ClassIva Iva = Periodo(3);
            Periodo(3);
            DataRow R = Iva.Recupera().Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { 76543210.0, 3.0, 2024.0, 1.5 }, new[] { R["IvaEmpresa"], R["IvaMes"], R["IvaAño"], R["L0115"] });
            Assert.True(Iva.Elimina());
            Assert.Empty(Iva.Recupera().Rows);
        }

        [Fact]
        public void PpmReajustadoSumaElPpmDeCadaMesPorSuFactorDeCorreccion()
        {
            string Datos = Entorno.Inicia();
            // PPM pagado (062) 2023: marzo 100.000 y noviembre 200.000; otra empresa y otro año no entran
            foreach (string V in new[] { "76543210, 2023, 3, 100000", "76543210, 2023, 11, 200000", "11111111, 2023, 3, 50000", "76543210, 2022, 3, 70000" })
                Assert.True(new ClassBaseDatos().Graba("INSERT INTO RESUIVA (IVARUT, IVAAÑO, IVAMES, IVA062) VALUES (" + V + ")"));
            // factores de correccion monetaria de diciembre 2023: COMES1..COMES13 = 1,050 bajando 0,004 por mes
            object[,] C = new object[15, 4];
            C[0, 0] = "CORANO"; C[1, 0] = "CORMES";
            for (int i = 0; i < 15; i++) { if (i > 1) C[i, 0] = "COMES" + (i - 1); C[i, 1] = 'N'; C[i, 2] = 8; C[i, 3] = i > 1 ? 4 : 0; }
            Func<int, int, object[]> Linea = (Año, Mes) => new object[] { Año, Mes }.Concat(Enumerable.Range(1, 13).Select(n => (object)(1.054 - 0.004 * n))).ToArray();
            Entorno.EscribeDbf(Path.Combine(Datos, "CORMONET.DBF"), C, Linea(2022, 12), Linea(2023, 6), Linea(2023, 12));
            // el PPM del mes m se reajusta con COMES(m+1): 100.000 x 1,038 (COMES4) + 200.000 x 1,006 (COMES12) = 103.800 + 201.200
            Assert.Equal(305000L, new ClassIva(false).PpmReajustado("76543210", "2023"));
        }

        [Fact]
        public void RetencionEImpuestoAdicionalSeGuardanYNoSeAcumulanAlRecalcular()
        {
            Entorno.Inicia();
            Empresa();
            // factura de compra electronica 46 emitida con retencion total del iva 19.000 (39);
            // venta de licores: factura 33 neto 100.000, iva 19.000, impuesto adicional 31,5% = 31.500 (577)
            Libro("LIBROCOMPRAS", 7, "FacTipoSii, FacIva, FacTotal, FacRetTotal, FacIvaRet", "46, 19000, 119000, 1, 19000");
            Libro("LIBROVENTAS", 7, "FacTipoSii, FacIva, FacTotal, FacIl30", "33, 19000, 119000, 31500");
            ClassIva Iva = Periodo(7);
            Iva.Calcula(new[] { true, true, false, false, false });
            Iva.Calcula(new[] { true, true, false, false, false });
            // 595 = iva 19.000 + PPM 1.500 = 20.500; 547 = art. 42 (506) 31.500 + retenido (596) 19.000 una sola vez = 50.500;
            // total a pagar 91 = 50.500 + 20.500 = 71.000
            Assert.Equal(19000L, Iva.L0039_);
            Assert.Equal(71000L, Iva.L0091_);
            DataTable R = Periodo(7).FormIva(true, true).Tables["IvaDetalle"];
            Assert.Equal(new object[] { 31500L, 19000L, 50500L }, new[] { Fila(R, 78)["Monto2"], Fila(R, 104)["Monto1"], Fila(R, 115)["Monto2"] });
        }
    }
}
