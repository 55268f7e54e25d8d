/*
 * Each test starts the program in a fresh folder through Entorno.Inicia and then checks the
 * result: the start parameters, the database and its tables, and a second start that upgrades an
 * old table. The other tests cover company codes saved across starts, code-to-name lookups,
 * reading .dbf files, insert-or-update saving, RUT check digits and CampoTipo's type words.
 */
using System.Data;
using System.IO;
using Xunit;

namespace Zallelio.Tests
{
    public class InicioTests
    {
        [Fact]
        public void InicioCreaParametrosYTablasYUnSegundoInicioAgregaCamposSinPerderDatos()
        {
            // The first start must fill ClassParametros from the arguments and create Zallelio.mdb
            // in the data folder.
            string Datos = Entorno.Inicia("76543210");
            Assert.Equal(Datos, ClassParametros.BaseDatosCarpeta);
            Assert.Equal("Access", ClassParametros.BaseDatosDefecto);
            Assert.Equal(76543210, ClassParametros.RutCliente);
            Assert.True(File.Exists(Datos + "\\Zallelio.mdb"));
            ClassBaseDatos Bd = new ClassBaseDatos();
            Assert.True(Bd.SiExisteTabla("Clientes", Bd.TablasBaseDatos(false)));

            // una tabla antigua sin todos sus campos, con un registro
            Assert.True(Bd.Graba("DROP TABLE UltimaCta"));
            Assert.True(Bd.Graba("CREATE TABLE UltimaCta (UltEmpresa DOUBLE, UltCliente DOUBLE)"));
            Assert.True(Bd.Graba("INSERT INTO UltimaCta (UltEmpresa, UltCliente) VALUES (1, 2)"));

            // With no arguments, Main must reuse the saved RUT and add the missing columns while
            // keeping the existing row.
            Assert.Equal(0, Program.Main(new string[0]));
            DataTable Dt = Bd.TablaTodaWere("UltimaCta", "");
            Assert.True(Dt.Columns.Contains("UltHonorarios"));
            Assert.Single(Dt.Rows);
            Assert.Equal(76543210, ClassParametros.RutCliente);
        }

        [Fact]
        public void CodigoDeEmpresaGrabadoSeLeeAlIniciarDeNuevo()
        {
            Entorno.Inicia();
            ClassInicioSesion Sesion = new ClassInicioSesion();
            Sesion.CodigoCliente_ = 101;
            Assert.True(Sesion.Graba("CODIGOEMPRESA"));
            Sesion.RevisaBaseDatosConfiguracion();
            // The constructor runs only for its effect: it reads back code 101 and points
            // ConexionCliente at the datos\101 subfolder.
            new ClassInicioSesion();
            Assert.Equal(101, ClassParametros.CodigoCliente);
            Assert.Contains("datos\\101", ClassParametros.ConexionCliente);
        }

        [Fact]
        public void NombreDeUnCodigoSeBuscaEnSuTabla()
        {
            Entorno.Inicia();
            ClassBaseDatos Bd = new ClassBaseDatos();
            Assert.True(Bd.Graba("INSERT INTO Bancos (BcCodigo, BcNombre) VALUES (1, 'BANCO DE CHILE')"));
            Assert.Equal("BANCO DE CHILE", Bd.NombresCbo("Bancos", "1"));
            // un nombre escrito donde va el codigo no es ningun codigo
            Assert.Equal("", Bd.NombresCbo("Bancos", "CHILE"));
        }

        [Fact]
        public void TablaLeeUnDbfDeLaCarpetaDeDatos()
        {
            string Datos = Entorno.Inicia();
            Entorno.EscribeDbf(Path.Combine(Datos, "CARGOS.DBF"),
                new object[,] { { "CARCOD", 'N', 4, 0 }, { "CARNOM", 'C', 20, 0 }, { "CARFEC", 'D', 8, 0 } },
                new object[] { 1, "GERENTE", new System.DateTime(2024, 3, 31) },
                new object[] { 2, "CONTADOR", new System.DateTime(2024, 4, 1) });
            // The table is requested as "Cargos" and the file is named CARGOS.DBF, and the D field
            // must come back as a DateTime.
            DataTable Dt = new Subruti().Tabla("Cargos", " WHERE CARCOD=2", ClassParametros.ConexionDbf);
            Assert.Single(Dt.Rows);
            Assert.Equal("CONTADOR", Dt.Rows[0]["CARNOM"]);
            Assert.Equal(new System.DateTime(2024, 4, 1), Dt.Rows[0]["CARFEC"]);
        }

        [Fact]
        public void GrabaInsertaLaPrimeraVezYActualizaLaSegunda()
        {
            Entorno.Inicia();
            ClassUltimaCta Ult = new ClassUltimaCta();
            Ult.UltEmpresa_ = 7; Ult.UltCliente_ = 15; Ult.UltCompra_ = 110;
            Assert.True(Ult.Graba());
            Ult.UltCompra_ = 220;
            Assert.True(Ult.Graba());
            // The second Graba updates the row with the same key rather than adding one, so one
            // row remains and it holds 220.
            Assert.Equal(1, new ClassBaseDatos().TablaRegistros("UltimaCta", " WHERE UltEmpresa=7", "*"));
            ClassUltimaCta Leida = new ClassUltimaCta();
            Leida.UltEmpresa_ = 7; Leida.UltCliente_ = 15;
            Leida.Recupera();
            Assert.Equal(220, Leida.UltCompra_);
        }

        /// <summary>
        /// Expected digits follow modulo 11: for 12345678 the weights 2..7 give 138, 138 mod 11 =
        /// 6, and 11 - 6 = 5; a result of 10 gives K and 11 gives 0.
        /// </summary>
        [Theory]
        [InlineData(12345678, "5")]
        [InlineData(10000013, "K")]
        [InlineData(14, "0")]
        public void DigitoVerificadorModulo11(int Rut, string Dv)
        {
            Assert.Equal(Dv, new Subruti().validarut(Rut));
        }

        [Fact]
        public void CampoTipoDaLasPalabrasQueUsaSqlGraba()
        {
            Subruti Sr = new Subruti();
            // CampoTipo receives a full type name such as System.Double; double and long both map
            // to "Numero".
            Assert.Equal("Numero", Sr.CampoTipo(1.5.GetType().ToString()));
            Assert.Equal("Numero", Sr.CampoTipo(5L.GetType().ToString()));
            Assert.Equal("Caracter", Sr.CampoTipo("".GetType().ToString()));
            Assert.Equal("Fecha", Sr.CampoTipo(System.DateTime.Now.GetType().ToString()));
            Assert.Equal("Boleano", Sr.CampoTipo(true.GetType().ToString()));
        }
    }
}
