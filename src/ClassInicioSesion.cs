/*
 * Prepares the session settings at startup from an Access parameter database kept in a fixed
 * folder. If that file is missing it is created with ADOX and given the CARPETAS and
 * ULTIMOSINGRESOS tables, each with one blank row. If it exists, both tables are checked and their
 * columns brought in line with fixed lists, then the first CARPETAS row fills static
 * ClassParametros values: the data folder, default database, SQL Server names and company numbers.
 * Connection strings for the Access, dBASE and SQL Server sources are derived from those values.
 * Graba writes single CARPETAS columns and reloads; RevisaTablas checks the tables of the main
 * database.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;

//Librerias Access
using ADOX;
namespace Zallelio
{
    class ClassInicioSesion
    {
        /// <summary>
        /// Connection string of the parameter database; Olecone and the sub.Tabla reads in this
        /// class use it.
        /// </summary>
        private string ConexionInicio;
        /// <summary>
        /// Folder value that Graba writes into CARPETADATOS or DATOSORIGEN and that UltimosIngresos
        /// records.
        /// </summary>
        private string CarpetaAlvevik;
        private string CarpetaAccess;
        private string BdPorDefecto;
        private string ConexionPorDefecto;
        private string SqlServidor;
        private string SqlBaseDatos;
        private Int32 RutEmpresa;
        private string UltimoFolder;
        private Int32 CodigoCliente; 

        
        private string RazonSocialCliente;

        /// <summary>
        /// Shared by ValidaTablas, CreaTablas, Graba and UltimosIngresos, which open it around a
        /// single statement and close it again; the connection string is assigned in CargaDatos.
        /// </summary>
        private System.Data.OleDb.OleDbConnection Olecone = new System.Data.OleDb.OleDbConnection(); 
		private System.Data.OleDb.OleDbCommand OleComm = new System.Data.OleDb.OleDbCommand();

        /// <summary>
        /// Table names ValidaTablas checks; set in CargaDatos just before that call.
        /// </summary>
        private string[] Tablas;

        public Int32 CodigoCliente_
        {
            get { return CodigoCliente; }
            set { CodigoCliente = value; }
            
        }

        public string CarpetaAlvevik_
        {
            get { return CarpetaAlvevik; }
            set { CarpetaAlvevik = value; }

        }
        public string CarpetaAccess_
        {
            get { return CarpetaAccess; }
        }
        public string BdPorDefecto_
        {
            get { return BdPorDefecto; }
            set {  BdPorDefecto = value; }
        }
        public string ConexionPorDefecto_
        {
            get { return ConexionPorDefecto; }
        }
        public Int32 RutEmpresa_
        {
            get { return RutEmpresa; }
            set { RutEmpresa = value; }

        }
        public string UltimoFoleder_
        {
            get { return UltimoFolder; }
            set { UltimoFolder = value; }
        }
 
        /// <summary>
        /// Order matters: CargaDatos fills SqlServidor, SqlBaseDatos and BdPorDefecto, which
        /// CargaClassParametros reads to build the SQL Server string and pick the default
        /// connection.
        /// </summary>
        public ClassInicioSesion()
        {
            CargaDatos();
            CargaClassParametros();
        }
        public bool CargaDatos()
        {
        	bool valido = false;
            Subruti sub = new Subruti();
            string UnidadDisco = Directory.GetCurrentDirectory().Substring(0, 1);
            if (UnidadDisco.Trim().Length < 1)
            {
                UnidadDisco = "C";
            }
		     //parametros de la maquina, se busca la ruta de la carpeta principal donde se encuentra la base Access
            ClassParametros.TablaIncio = "ParametrosInicioZallelio.mdb";
            // The parameter database is always looked for at this folder and file name, whatever
            // the current directory is.
            ClassParametros.CarpetaInicio = "C:\\SISCONTA\\DATOS";
            ClassParametros.CarpetaParametros = ClassParametros.CarpetaInicio;
            ConexionInicio = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ClassParametros.CarpetaInicio + "\\" + ClassParametros.TablaIncio;
            Olecone.ConnectionString = ConexionInicio;
            ClassParametros.ConexionInicio = ConexionInicio;
            // An existing file is validated and read; a missing one is created, and then valido
            // stays false because no settings row has been read yet.
            if (System.IO.File.Exists(ClassParametros.CarpetaInicio + "\\" + ClassParametros.TablaIncio) == true)
            {
                OleComm.Connection = Olecone;
                string[] tabs = { "CARPETAS", "ULTIMOSINGRESOS" };
                Tablas = tabs; // poner las tablas del programa
                // Runs before any read so that missing tables and columns exist when the
                // CARPETADATOS and later columns are accessed by name.
                ValidaTablas();
                 DataTable Dt = sub.Tabla("CARPETAS", "",ConexionInicio  );
                 // An empty CARPETAS table leaves valido false and the ClassParametros values from
                 // this table unset.
                 if (Dt.Rows.Count == 0)
                 {
                }
                else //lee tabla ubicacion
                {
                    valido = true;
                    // Only the first CARPETAS row is used; Graba updates all rows alike, so they
                    // are kept equal.
                    ClassParametros.BaseDatosCarpeta = Dt.Rows[0]["CARPETADATOS"].ToString().Trim();
                    ClassParametros.BaseDatosNombre = "Zallelio.mdb";
                    
                    ClassParametros.ConexionSisconta = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+ ClassParametros.BaseDatosCarpeta + "\\" +ClassParametros.BaseDatosNombre ;
                    BdPorDefecto    = Dt.Rows[0]["BDDEFECTO"].ToString().Trim();
                    SqlServidor     = Dt.Rows[0]["SQLSERVIDOR"].ToString().Trim();
                    SqlBaseDatos    = Dt.Rows[0]["SQLBASEDATOS"].ToString().Trim();
                    
                    ClassParametros.BaseDatosDefecto = BdPorDefecto;
                    // TryParse leaves 0 in the field when the column holds empty or non-numeric
                    // text.
                    int.TryParse(Dt.Rows[0]["RUTEMPRESA"].ToString(), out RutEmpresa);
                    int.TryParse(Dt.Rows[0]["CODIGOEMPRESA"].ToString(), out CodigoCliente);
                    ClassParametros.RutCliente = RutEmpresa;
                    ClassParametros.CodigoCliente = CodigoCliente;
                    ClassParametros.CarpetaSistema = ClassParametros.BaseDatosCarpeta;
                    ClassEmpresas Empresa = new ClassEmpresas();
                    Empresa.EmRut_ = RutEmpresa;
                    // Company data is read only when Zallelio.mdb exists in the data folder; the
                    // company name is copied to ClassParametros only when that read returned rows.
                    if (File.Exists(ClassParametros.BaseDatosCarpeta + "\\" + ClassParametros.BaseDatosNombre))
                        Empresa.RecuperaDatos();
                    RazonSocialCliente = Empresa.EmRs_;
                    if (Empresa.EmDt_.Rows.Count > 0)
                        ClassParametros.RazonSocialCliente = RazonSocialCliente;
                    
                     Dt = new DataTable();
                     Dt = sub.Tabla("ULTIMOSINGRESOS", "",ConexionInicio );
                    // The last dialog folder is the first ULTIMOSINGRESOS row, or an empty string
                    // when the table is empty.
                    if (Dt.Rows.Count > 0)
                    {
                        UltimoFolder = Dt.Rows[0]["CARPETADIALOG"].ToString();
                    }
                    else
                    {
                        UltimoFolder = "";
                    }
                }
            }
            else
            {
                //creacion de las tablas parametros
                ADOX.CatalogClass _Catalog = new ADOX.CatalogClass();
                // The new file gets ULTIMOSINGRESOS, then CARPETAS, then CODIGOEMPRESA as an
                // INTEGER column, because the CREATE statement for CARPETAS does not include that
                // column.
                _Catalog.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ClassParametros.CarpetaInicio + "\\" + ClassParametros.TablaIncio);
                CreaTablas("ULTIMOSINGRESOS", true, "", false);
                CreaTablas("CARPETAS", true, "", false);
                CreaTablas("CARPETAS", false, "CODIGOEMPRESA", true);
                    
            }
            // Runs on both branches; for dBASE the Data Source is a folder, so ConexionDbf points
            // at the data folder and ConexionCliente at its subfolder named by CodigoCliente. When
            // no settings row was read, BaseDatosCarpeta keeps whatever value ClassParametros
            // already held.
            ClassParametros.ConexionDbf = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ClassParametros.BaseDatosCarpeta + ";Extended Properties=dBASE IV";
            ClassParametros.BaseDatosConexion = ClassParametros.ConexionDbf;
            ClassParametros.ConexionCliente = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ClassParametros.BaseDatosCarpeta + "\\" + CodigoCliente + ";Extended Properties=dBASE IV";
            return valido;
        }
        public void CargaClassParametros()
        {
            // Built from SqlServidor and SqlBaseDatos even when they are empty.
            ClassParametros.ConexionSqlServer = "Data Source=" + SqlServidor + ";Initial Catalog=" + SqlBaseDatos + ";Integrated Security=false;Connection timeout=30;Trusted_Connection=false;User Id=<user>;Password=<password>";
            // ConexionDefecto changes only when BdPorDefecto equals a TipoBd name, Access or
            // SqlServer; any other text leaves the previous value in place.
            if (BdPorDefecto != null && BdPorDefecto.Trim().Length > 0)
            {
                if (BdPorDefecto == TipoBd.Access.ToString())
                {
                    ClassParametros.ConexionDefecto = ClassParametros.ConexionSisconta;
                }
                else if (BdPorDefecto == TipoBd.SqlServer.ToString())
                {
                    ClassParametros.ConexionDefecto = ClassParametros.ConexionSqlServer;
                }
            }
        }
        /// <summary>
        /// Reads the schema list of user tables once, then creates each missing table from Tablas
        /// and checks the columns of each existing one.
        /// </summary>
        private void ValidaTablas()
        {
            
            Olecone.Open();
            DataTable dt = Olecone.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            Olecone.Close();
            for (int k = 0; k < Tablas.Length; k++)
            {
                DataRow[] rows = dt.Select("TABLE_NAME='" + Tablas[k] + "'");
                if (rows.Length == 0)
                {
                    
                    CreaTablas(Tablas[k], true, "", false);
                 }
                 else
                {
                    ValidaCampos(Tablas[k]);
                }
            }
        }
        /// <summary>
        /// Works in two passes: columns not in the expected list are dropped, then expected columns
        /// that are missing are added. For example, a CARPETAS table with an extra column and
        /// without SQLSERVIDOR gets a DROP for the extra column and "ADD SQLSERVIDOR CHAR(200)".
        /// Table names outside the switch are left unchanged.
        /// </summary>
        private void ValidaCampos(string Tabla)
        {
            //revisa los campos de tablas
        Subruti sub = new Subruti();
        string[] ArregCampos=new string[0];
            switch (Tabla)
            {
                case "ULTIMOSINGRESOS" :
                    {
                        string[] Arreg2 = {"DATOSORIGEN","CARPETADIALOG"};
                       ArregCampos = Arreg2;
                        DataTable DtCampos = sub.Tabla(Tabla, "",ConexionInicio);  
                        for (int i = 0; i < DtCampos.Columns.Count; i++)
                         {
                            if (Array.IndexOf(ArregCampos, DtCampos.Columns[i].ColumnName) < 0)
                             {
                                CreaTablas(Tabla, false, DtCampos.Columns[i].ColumnName, false);
                             }
                         }
                         for (int k = 0; k <ArregCampos.Length ;k++)
                         {                   
                            if (DtCampos.Columns.IndexOf(ArregCampos[k]) < 0)
                                {
                                    CreaTablas(Tabla, false, ArregCampos[k], true); 
                                 }
                         }
                         break;
                        }
                case "CARPETAS" :
                   {
                        string[] Arreg2 = {"CARPETADATOS", "BASEDATOS", "CONEXION", "DATOSORIGEN","RUTEMPRESA","CODIGOEMPRESA","SQLSERVIDOR","SQLBASEDATOS","BDDEFECTO","CONEXDEFECTO" };
                        ArregCampos = Arreg2;
                        DataTable DtCampos = sub.Tabla(Tabla, "",ConexionInicio);  
                        for (int d = 0; d < DtCampos.Columns.Count; d++)
                        {
                            if (Array.IndexOf(ArregCampos, DtCampos.Columns[d].ColumnName) < 0)
                             {
                                CreaTablas(Tabla, false, DtCampos.Columns[d].ColumnName, false);
                            }
                        }
                        for (int i = 0; i <ArregCampos.Length;i++)
                        {
                            if (DtCampos.Columns.IndexOf(ArregCampos[i]) < 0)
                            {
                                CreaTablas(Tabla, false, ArregCampos[i], true); 
                            }
                        }
                        break;
                    }  
            }
        }
        /// <summary>
        /// The flags pick the statement: CrearTabla builds a CREATE TABLE, otherwise Agrega adds
        /// Campo and anything else drops Campo. Names outside the switch build no statement.
        /// Execution errors are ignored, so a failed ALTER leaves the table as it was without
        /// notice.
        /// </summary>
        private void CreaTablas(string Tabla,bool CrearTabla,string Campo,bool Agrega)
        {
            StringBuilder sqls = new StringBuilder();
            OleComm.Connection = Olecone;
           
            switch (Tabla)
            {
                case "ULTIMOSINGRESOS" :
                if (CrearTabla == true)
                {
                    sqls.Append("CREATE TABLE " + Tabla +" (");
                    sqls.Append("DATOSORIGEN CHAR(200)," );
				    sqls.Append("CARPETADIALOG CHAR(200))" );
                }
                else if (Agrega == true)
                {
                    sqls.Append("ALTER TABLE  " + Tabla  );
					sqls.Append(" ADD " + Campo + " CHAR(200)");
				 }
                else
                {
                    sqls.Append("ALTER TABLE  " + Tabla );
				    sqls.Append( " DROP " + Campo);
                }
                break;
                case "CARPETAS":
                if (CrearTabla == true)
                {
                 sqls.Append("CREATE TABLE " + Tabla + " (");
	             sqls.Append("CARPETADATOS CHAR(200)," );
                 sqls.Append("BASEDATOS CHAR(200)," );
                 sqls.Append("CONEXION CHAR(200)," );
                 sqls.Append("DATOSORIGEN CHAR(200)," );
                 sqls.Append("RUTEMPRESA INTEGER," );
                 sqls.Append("SQLSERVIDOR CHAR(200)," );
                 sqls.Append("SQLBASEDATOS CHAR(200)," );
                 sqls.Append("BDDEFECTO  CHAR(200)," );
                 sqls.Append("CONEXDEFECTO  CHAR(200))" );
                }
                else if (Agrega == true)
                {
                    sqls.Append("ALTER TABLE  " + Tabla  );
					sqls.Append(" ADD " + Campo);
		            // Chooses the column type from the expected CARPETAS lists; a name in neither
		            // list is added without a type.
		            switch (Campo)
                    {
                        case "CARPETADATOS" :
                        case "BASEDATOS" :
                        case "CONEXION" :
                        case "DATOSORIGEN" :
                        case "SQLSERVIDOR" :
                        case "BDDEFECTO" :
                        case "CONEXDEFECTO" :
                        case "SQLBASEDATOS" : 
                            sqls.Append(" CHAR(200)");
                            break;
                        case "RUTEMPRESA" :
                        case "CODIGOEMPRESA" : 
                            sqls.Append(" INTEGER");
                            break;
                    }
				}
                else
                {
                    sqls.Append("ALTER TABLE  " + Tabla );
				    sqls.Append( " DROP " + Campo);
			     }
                break;
            }
            // Skips execution when no statement was built, which happens for table names outside
            // the switch.
            if (sqls.ToString().Trim().Length > 0)
            {
                Olecone.Open();
                try
                {
                    OleComm.CommandText = sqls.ToString();
                    OleComm.ExecuteNonQuery();
                }
                catch
                {


                }
                Olecone.Close();
            }
            // A newly created table gets one blank row, so the first-row read in CargaDatos and
            // the UPDATE statements in Graba have a row to work on.
            if (CrearTabla == true)
            {
                switch (Tabla)
                {
                    case "CARPETAS" :
                        sqls = new StringBuilder("Insert into CARPETAS(CARPETADATOS) values ('')");
                        break;
                    case "ULTIMOSINGRESOS" :
                        sqls = new StringBuilder("Insert into ULTIMOSINGRESOS(CARPETADIALOG) values ('')");
                        break;
               }
                OleComm.CommandText = sqls.ToString();

                Olecone.Open();
                try
                {
                    OleComm.CommandText = sqls.ToString();
                    OleComm.ExecuteNonQuery();
                }
                catch
                {


                }
                Olecone.Close();
            }

        }

        /// <summary>
        /// Makes a value fit inside a quoted SQL literal by doubling single quotes, so "a'b"
        /// becomes "a''b"; null gives an empty string.
        /// </summary>
        private static string Comillas(string Valor)
        {
            return Valor == null ? "" : Valor.Replace("'", "''");
        }

        /// <summary>
        /// Each known Cual writes one column of CARPETAS with no WHERE clause, so every row gets
        /// the value. DATOSORIGEN also records the folder in ULTIMOSINGRESOS. An unknown Cual runs
        /// no statement but still refreshes the parameters. The result is false only when the
        /// UPDATE fails.
        /// </summary>
        public bool Graba(string Cual)
        {
            bool Graba = true;
            StringBuilder sqls = new StringBuilder();
            switch (Cual)
            {
                case "CARPETADATOS" :
                    sqls.Append("UPDATE CARPETAS SET CARPETADATOS='" + Comillas(CarpetaAlvevik) + "'");
                    break;
                    
                case "DATOSORIGEN" :
                    sqls.Append("UPDATE CARPETAS SET DATOSORIGEN='" + Comillas(CarpetaAlvevik) + "'");
                    UltimosIngresos();
                    break;
                case "RUTEMPRESA":
                    // Numeric columns are written without quotes, straight from the integer
                    // fields.
                    sqls.Append("UPDATE CARPETAS SET RUTEMPRESA=" + RutEmpresa);
                    break;
                case "CODIGOEMPRESA":
                    sqls.Append("UPDATE CARPETAS SET CODIGOEMPRESA=" + CodigoCliente);
                    break;
                case "BDDEFECTO":
                    sqls.Append("UPDATE CARPETAS SET BDDEFECTO='" + Comillas(BdPorDefecto) + "'");
                    ClassParametros.BaseDatosDefecto = BdPorDefecto;
                    break;
            }
            if (sqls.ToString().Trim().Length > 0)
            {
                OleComm.CommandText = sqls.ToString();
                Olecone.Open();
                try
                {
                    OleComm.ExecuteNonQuery();
                }
                catch
                {
                    Graba = false;
                }
                Olecone.Close();
            }
            // A new data folder changes every derived connection string, so the whole load is
            // rerun; other columns only need the default connection recomputed.
            if (Cual == "CARPETADATOS")
                CargaDatos();
            CargaClassParametros();
            return Graba;
        }
        /// <summary>
        /// Adds the folder to ULTIMOSINGRESOS only when no row already holds it, so repeated saves
        /// of the same folder create no duplicates; insert errors are ignored.
        /// </summary>
        private void UltimosIngresos()
        {
            //primero se verifica que la carpeta exista en la tabla
            Subruti sub = new Subruti();
            DataTable Dt;
            Dt = sub.Tabla("ULTIMOSINGRESOS", " WHERE DATOSORIGEN='" + Comillas(CarpetaAlvevik) + "'",ConexionInicio );
            if (Dt.Rows.Count == 0)
            {
                OleComm.CommandText = "INSERT INTO ULTIMOSINGRESOS (DATOSORIGEN) VALUES('" + Comillas(CarpetaAlvevik) + "')";
                Olecone.Open();
                try
                {
                    OleComm.ExecuteNonQuery();
                }
                catch
                {

                }
                Olecone.Close();
            }
        }
        /// <summary>
        /// Uses its own connection and command to the parameter database and adds SQLSERVIDOR with
        /// SQLBASEDATOS, and BDDEFECTO, as LONGCHAR columns when missing; any error is shown in a
        /// message box.
        /// </summary>
        public void RevisaBaseDatosConfiguracion()
        {
            string UnidadDisco = Directory.GetCurrentDirectory().Substring(0, 1);
            if (UnidadDisco.Trim().Length < 1)
            {
                UnidadDisco = "C";
            }
           	
             System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter("SELECT * FROM CARPETAS", 
			       ConexionInicio);
			DataTable Dt = new DataTable();
			da.Fill(Dt);
			
		    System.Data.OleDb.OleDbConnection OleCone = new System.Data.OleDb.OleDbConnection(ConexionInicio);
			System.Data.OleDb.OleDbCommand OleComm = new System.Data.OleDb.OleDbCommand("",OleCone);	
				StringBuilder sbr;
			   	// Both SQL Server columns are added in one ALTER statement, keyed on the presence
			   	// of SQLSERVIDOR alone.
			   	if (Dt.Columns.IndexOf("SQLSERVIDOR") <0)
				{
					  sbr = new StringBuilder("ALTER TABLE CARPETAS");
					 sbr.Append(" ADD COLUMN SQLSERVIDOR LONGCHAR,");
					 sbr.Append(" SQLBASEDATOS LONGCHAR");
					OleComm.CommandText = sbr.ToString() ;  
					 OleCone.Open();
					try
					{
						OleComm.ExecuteNonQuery();
					}
					catch ( Exception Ex)
					{
                        System.Windows.Forms.MessageBox .Show (Ex.Message );
					}
					OleCone.Close();
				}
				if (Dt.Columns.IndexOf("BDDEFECTO") < 0)
				{
					sbr = new StringBuilder("ALTER TABLE CARPETAS");
					sbr.Append(" ADD COLUMN BDDEFECTO LONGCHAR");

                    OleCone.Open();
					try
					{
						OleComm.CommandText = sbr.ToString() ;  
						OleComm.ExecuteNonQuery();
					}
					catch ( Exception Ex)
					{
                        System.Windows.Forms.MessageBox .Show (Ex.Message );
					}
					OleCone.Close();
				}
        }
        /// <summary>
        /// Returns one row per TipoBd name with that name in both COD and DES, so the list follows
        /// the enum members.
        /// </summary>
        public DataTable TablaBdDefecto()
        {
            DataTable Dt = new DataTable();
            Dt.Columns.Add("COD",typeof(string));
            Dt.Columns.Add("DES",typeof(string));
            string [] Arreg = Enum.GetNames(typeof(TipoBd));
            for (int i = 0;i < Arreg.Length;i++)
            {
                Dt.Rows.Add(Arreg[i], Arreg[i]); 
            }
            return Dt;
        }
        /// <summary>
        /// Works on the main Access database given by ConexionSisconta. For each name a missing
        /// table gets the statement DevuelveStringTabla returns with a third argument of false, an
        /// existing table with missing fields gets the one for true, and a complete table gets
        /// nothing.
        /// </summary>
        public void RevisaTablas(string [] Arch )
        {
            //Aqui se revisan todas las tablas, y si corresponde se crean o alteran
            System.Data.OleDb.OleDbConnection OleCone = new System.Data.OleDb.OleDbConnection(ClassParametros.ConexionSisconta);
			System.Data.OleDb.OleDbCommand OleComm = new System.Data.OleDb.OleDbCommand("",OleCone);	
			OleCone.Open();
            DataTable dt = OleCone.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
			OleCone.Close();
            bool Error;
            ClassBaseDatos clb = new ClassBaseDatos() ;
            StringBuilder SqlStr = new StringBuilder();
			for (int k = 0; k < Arch.Length; k++)
			{

                // Error here only means a statement has to be run; it is cleared when the table
                // needs no change.
                Error = true;
                DataRow[] rows = dt.Select("TABLE_NAME='" + Arch[k] + "'");
                SqlStr = new StringBuilder();
                if (rows.Length == 0) //No existe la tabla, por lo tanto se crea de acuerdo al archivo
                    SqlStr.Append(clb.DevuelveStringTabla(Arch[k], false, false));
                else
                {
                    if (clb.SiFaltanCampos( Arch[k]) == true)
                    {
                        SqlStr.Append(clb.DevuelveStringTabla(Arch[k], false, true));
                    }
                    else
                        Error = false;
                }

                if (Error == true)
                {
                    OleComm.CommandText = SqlStr.ToString();
                    OleCone.Open();
                    try
                    {
                        OleComm.ExecuteNonQuery();
                    }
                    catch (Exception Ex)
                    {
                        // A failed statement is shown with its SQL text and the loop goes on to
                        // the next table.
                        System.Windows.Forms.MessageBox.Show(Ex.Message + " " + SqlStr.ToString());
                    }
                    OleCone.Close();
                }
			}		    

        }
    }
}
