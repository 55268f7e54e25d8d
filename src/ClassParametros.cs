/*
 * Holds process-wide settings and shared data as public static fields, with no methods or logic of
 * its own. Any code in the program can read or overwrite any field at any time, so each value is
 * whatever the last assignment left. String, array and reference fields without initializers start
 * as null, and the numeric and bool fields start as 0 or false.
 */
using System.Data;
using System.Text;

namespace Zallelio
{
    public static class ClassParametros
    {
        /// <summary>
        /// These contact strings are set by initializers but are not readonly, so code elsewhere
        /// can replace them at runtime.
        /// </summary>
        public static string RazonSocialCliente = "Inmobiliaria Ejemplo";
        public static string Direccion = "Calle Ejemplo 100 Of. 1, Ciudad Ejemplo";
        public static string Correo = "contacto@inmobiliaria.example";
        /// <summary>
        /// Several phone numbers share one comma-separated string, so code that needs a single
        /// number has to split it.
        /// </summary>
        public static string Fono="+00 0 00000000, +00 0 00000001, +00 0 00000002";
        public static string Web="www.inmobiliaria.example";

        public static string CarpetaInicio;
        public static string TablaIncio;
        public static string ConexionInicio;
        public static string CarpetaSistema;
        public static string BaseDatosNombre;
        public static string ConexionSisconta;
        public static string BaseDatosDefecto;
        public static string ConexionDefecto;
        public static string ClienteOfired;
        /// <summary>
        /// RutCliente and CodigoCliente stay 0 until some code assigns them.
        /// </summary>
        public static int RutCliente = 0;
        public static string DigCliente;
        public static int CodigoCliente = 0;
        public static string ConexionDbf;
        public static string ConexionCliente;
        public static string ConexionOdbcDbf;
        public static string ConexionOdbc1;
        public static string ConexionSqlServer;
        public static string CarpetaParametros;
        public static int AnoTrabajo;
        public static string BaseDatosConexion;
        public static string BaseDatosCarpeta;
        public static string[] DatosCtaCte;
        public static string[] DatosDoctosPend;
        public static string[] DatosLibroMayor;
        public static string[] DatosBcePorMes;
        public static string[] InformeFinanzas;
        public static string[] DatosLibroBanco;
        /// <summary>
        /// This is a jagged array, so the outer array and each inner array must be allocated before
        /// use, and inner arrays may differ in length.
        /// </summary>
        public static string[][] DatosComprobante;
        public static string[] FacturaCompra;
        public static string[] FacturaVentas;
        public static string CarpetaFolderdialog;
        public static string[] Novedades;
        public static string[] NovedadUltima;
        /// <summary>
        /// One empty table is created when the class is first used, and every reader shares it, so
        /// changing its rows or replacing it affects all callers.
        /// </summary>
        public static DataTable DtClass = new DataTable();
        public static string Milra;
        public static string Usuario;
        public static bool Autorizado;
        public static bool ConUsuario = false;
        public static string OfiredCarpeta;
        public static string OfiredConexion;
        public static string TipoAyuda;
        public static System.Windows.Forms.TreeNode NodeSueldos;
        public static string[] DocumentosCVta;
        public static string Mensaje;
        /// <summary>
        /// Msje starts null and must be given a StringBuilder before anything is appended to it.
        /// </summary>
        public static System.Text.StringBuilder Msje;
        /// <summary>
        /// Regis is preallocated with two zeroed slots, so indexes 0 and 1 work at once, while
        /// MesAñoEmpresa below stays null until it is assigned.
        /// </summary>
        public static int[] Regis = new int[2];
        public static int[] MesAñoEmpresa;
        public static string ConexTsTore;
        /// <summary>
        /// SiError starts false, and once set it stays set for every later reader until some code
        /// resets it.
        /// </summary>
        public static bool SiError = false;
        public static System.Data.DataTable EsquemaRta;
        public static System.Data.DataTable DatosEmpresa;
    }
}
