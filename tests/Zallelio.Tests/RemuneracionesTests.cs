using System;
using System.Data;
using System.IO;
using Xunit;

namespace Zallelio.Tests
{
    public class RemuneracionesTests
    {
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
            P.CalculoPesos(false);
            Assert.True(new ClassBaseDatos().Graba("INSERT INTO Empresas (EmRut, EmDv, EmNombreRs, EmCalcGrat, EmCalcHr50, EmCalHr100, EmMesLab) VALUES ("
                + ClassParametros.RutCliente + ", '0', 'COMERCIAL SUR', 1, 1, 1, 1)"));
            Maestro(1, "BONO PRODUCCION", 1, false);
            Maestro(2, "VIATICO", 2, false);
            Maestro(3, "PRESTAMO", 3, false);
        }

        static void Maestro(int Codigo, string Nombre, int Tipo, bool Tributable)
        {
            ClassHaberesyDescuentos H = new ClassHaberesyDescuentos();
            H.HdCodigo_ = Codigo; H.HdDescripcion_ = Nombre; H.HdTipo_ = Tipo; H.HdTiempo_ = 1; H.HdTributable_ = Tributable;
            Assert.True(H.Graba());
        }

        // Empleado de junio 2024: sueldo mensual 1.500.000, gratificacion legal, colacion 60.000, movilizacion 40.000,
        // 2 cargas con sueldo para cargas 700.000, AFP 8, isapre 3 con plan de 4 UF, contrato indefinido con seguro de cesantia
        static ClassPersonalW Empleado()
        {
            ClassPersonalW P = new ClassPersonalW(ClassParametros.RutCliente, "6", "2024");
            P.P_Rut = Rut; P.P_Div = new Subruti().validarut(Rut); P.P_ApPaterno = "SOTO"; P.P_ApMaterno = "ROJAS"; P.P_Nombres = "ANA MARIA";
            P.P_FInicio = new DateTime(2020, 3, 1); P.P_FNacimi = new DateTime(1985, 7, 9);
            P.P_TipoSueldo = 1; P.P_Sueldo = 1500000; P.P_GratiTipo = 1; P.P_Colacion = 60000; P.P_Movilizacion = 40000;
            P.P_CfNormal = 2; P.CfSueldo_ = 700000; P.P_AfpCod = 8; P.P_IsCodigo = 3; P.P_PactadoCodigo = 2; P.P_PactadoVAlor = 4;
            P.P_ContratoCodigo = 1; P.SegCesantia_ = true; P.Jubilado_ = 1; P.GratZona_ = 1;
            Assert.True(P.Graba());
            return P;
        }

        static void OtroHd(int Codigo, int Tipo, double Monto)
        {
            ClassOtrosHd O = new ClassOtrosHd();
            O.PerEmpresa_ = ClassParametros.RutCliente; O.PerMes_ = 6; O.PerAño_ = 2024; O.Rut_ = Rut;
            O.HdCodigo_ = Codigo; O.HdDescripcion_ = ""; O.HdTipo_ = Tipo; O.HdTiempo_ = 1; O.HdMoneda_ = 1; O.HdMonto1_ = Monto;
            Assert.True(O.Graba());
        }

        static DataRow Una(DataTable Dt)
        {
            Assert.Equal(1, Dt.Rows.Count);
            return Dt.Rows[0];
        }

        static ClassPersDatosVariables Variables()
        {
            ClassPersDatosVariables V = new ClassPersDatosVariables();
            V.PerMes_ = 6; V.PerAño_ = 2024; V.Rut_ = Rut;
            return V;
        }

        [Fact]
        public void LiquidacionDelMesSeCalculaConLosParametrosYHaberesDelEmpleado()
        {
            Entorno.Inicia();
            Parametros();
            Empleado();
            ClassPersDatosVariables V = Variables();
            V.RecuperaDatosVar();
            V.DiasTrab_ = 30; V.Horasextra_ = 5; V.Bonos_ = 50100; V.Anticipos_ = 100000;
            Assert.True(V.GrabaParam());
            OtroHd(1, 1, 80000);   // bono imponible
            OtroHd(2, 2, 30000);   // viatico no imponible ni tributable
            OtroHd(3, 3, 25000);   // cuota de prestamo

            Assert.True(Variables().Calculo(true));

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
            Assert.Equal("SOTO", Una(Libro.Tables["Encabezamiento"])["ApPat"]);
            Assert.Equal(25342.0, Una(Libro.Tables["Detalle"])["ImptoUnico"]);
        }
    }
}
