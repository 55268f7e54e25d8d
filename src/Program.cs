/*
 * Console entry point. Optional arguments save the data folder, the default database type (Access)
 * and the company rut into the session settings. Then it checks that a data folder is known and
 * creates the database file if it is missing. Finally it passes every Tablas entry that has field
 * definitions to RevisaTablas and prints the settings and the tables reviewed.
 */
using System;
using System.IO;
using System.Linq;

namespace Zallelio
{
    static class Program
    {
        // Inicio: Zallelio.exe [carpeta de datos] [rut empresa]
        internal static int Main(string[] args)
        {
            ClassInicioSesion Sesion = new ClassInicioSesion();
            if (args.Length > 0)
            {
                Sesion.CarpetaAlvevik_ = args[0];
                Sesion.Graba("CARPETADATOS");
                Sesion.BdPorDefecto_ = TipoBd.Access.ToString();
                Sesion.Graba("BDDEFECTO");
                if (args.Length > 1)
                {
                    // A non-numeric rut makes Convert.ToInt32 throw.
                    Sesion.RutEmpresa_ = Convert.ToInt32(args[1]);
                    Sesion.Graba("RUTEMPRESA");
                }
                Sesion = new ClassInicioSesion();
            }
            if (string.IsNullOrEmpty(ClassParametros.BaseDatosCarpeta))
            {
                Console.WriteLine("Uso: Zallelio.exe <carpeta de datos> [rut empresa]");
                // Exit code 1 when no data folder is configured; 0 on success.
                return 1;
            }
            // ADOX Create fails if the file already exists, so it runs only when the file is
            // missing.
            if (!File.Exists(ClassParametros.BaseDatosCarpeta + "\\" + ClassParametros.BaseDatosNombre))
                new ADOX.CatalogClass().Create(ClassParametros.ConexionSisconta);
            ClassBaseDatos Bd = new ClassBaseDatos();
            // Only Tablas names for which Campos returns at least one definition row are reviewed
            // and listed.
            string[] Listas = Enum.GetNames(typeof(Tablas)).Where(t => Bd.Campos(t).GetLength(0) > 0).ToArray();
            Sesion.RevisaTablas(Listas);
            Console.WriteLine("Carpeta de datos: " + ClassParametros.BaseDatosCarpeta);
            Console.WriteLine("Base de datos: " + ClassParametros.BaseDatosDefecto);
            Console.WriteLine("Empresa: " + ClassParametros.RutCliente);
            Console.WriteLine("Tablas listas: " + string.Join(", ", Listas));
            return 0;
        }
    }
}
