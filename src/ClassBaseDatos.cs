/*
 * Describes database tables as string arrays and turns them into CREATE TABLE or ALTER TABLE text
 * for SQL Server or Access, choosing the engine from ClassParametros.BaseDatosDefecto. Campos
 * holds the column lists, while CamposDeTablas and TipoDato turn them into name and type pairs.
 * SiFaltanCampos and SiExisteTabla compare those lists with the live database, and ValidaBd chains
 * these steps to create or extend a table. Other members run SELECT and COUNT queries, bind combo
 * boxes through the code and description columns that DatosCbo names, build LIKE filters, and map
 * dbf field names with CamposEquiv. Connection strings and the engine choice come from the static
 * ClassParametros settings.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;

namespace Zallelio
{
        public partial class ClassBaseDatos
        {
                /// <summary>
                /// Builds one DDL statement for Tabla from the rows that CamposDeTablas returns.
                /// With Modifica false the result is CREATE TABLE with every column inside
                /// parentheses. With Modifica true it is ALTER TABLE ... ADD with only the columns
                /// the live table lacks, and an empty string when none are missing, because both
                /// the prefix and the loop depend on that check. The SqlServer argument is passed
                /// on to CamposDeTablas, but the type words follow ClassParametros.BaseDatosDefecto
                /// inside TipoDato.
                /// </summary>
                public string DevuelveStringTabla(string Tabla, bool SqlServer, bool Modifica)
                {
                        System.Text.StringBuilder St = new StringBuilder();
                        string[,] Respaldo = new string[1, 0];

                        //--------------------------------
                        //Se prepara para modificar o crear tabla
                        if (!Modifica)
                        {
                                // The column list and the closing parenthesis come from the loop
                                // below; nothing else closes this opening parenthesis.
                                St.Append("CREATE TABLE " + Tabla + "(");
                        }
                        else
                        {
                                // SiFaltanCampos reads one row of the live table. When every
                                // column already exists, no prefix is written and CamposDeTablas
                                // returns zero rows, so the whole result stays an empty string.
                                if (SiFaltanCampos(Tabla))
                                {
                                        St.Append("ALTER TABLE " + Tabla + " ADD ");
                                }
                        }
                        //--------------------------------
                        //Apunta a la primera dimencion de los datos del bojeto Respaldo
                        Respaldo = CamposDeTablas(Tabla, SqlServer, Modifica);
                        // Each row holds a column name in position 0 and its type text in position
                        // 1. For example, with Modifica false and a SQL Server setting, CondPago
                        // gives "CREATE TABLE CondPago(CpCodigo VARCHAR(255) DEFAULT '' ,CpNombre
                        // VARCHAR(255) DEFAULT '' ,CpPlazo INT DEFAULT (0) )".
                        for (int n = 0; n < Respaldo.GetLength(0); n++)
                        {
                                St.Append(Respaldo[n, 0] + " " + Respaldo[n, 1]);
                                // On the last row the CREATE form gets its closing parenthesis and
                                // the ALTER form ends bare. Every earlier row is followed by a
                                // comma, so no trailing comma is left after the final column.
                                if (n + 1 == Respaldo.GetLength(0))
                                {
                                        if (!Modifica) St.Append(")");
                                }
                                else
                                {
                                        St.Append(",");
                                }
                        }
                        // Only the text is returned; ValidaBd is the member here that passes it on
                        // to Graba.
                        return St.ToString();
                }
                /// <summary>
                /// Builds a WHERE fragment that matches Filtro anywhere inside one field, or inside
                /// several fields joined with the SQL "+" operator. Campos {"CcCodigo","CcNombre"}
                /// with Tipo Caracter and Filtro "ab" gives "CcCodigo + CcNombre LIKE '%ab%'".
                /// Filtro is inserted exactly as given, so any quote in it must already be doubled,
                /// as DevSqlLike does. A Tipo other than the Caracter or Numero name, or an engine
                /// other than SqlServer or Access, returns only the field list.
                /// </summary>
                public string FiltroLike(string[] Campos, string Tipo, string Filtro)
                {
                        StringBuilder St = new StringBuilder();

                        //Arma campos
                        for (int n = 0; n < Campos.Length; n++)
                        {
                                // The separator goes before every field except the first, so a
                                // single field yields just its name.
                                if (n > 0)
                                        St.Append(" + ");
                                St.Append(Campos[n]);
                        }

                        // Caracter and Numero are tested in two separate switches, but Tipo can
                        // equal only one of those names, so at most one LIKE clause is appended.
                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "SqlServer":
                                case "Access":
                                        {
                                                if (Tipo == TiposCampos.Caracter.ToString())
                                                {
                                                        St.Append(" LIKE '%");
                                                        St.Append(Filtro + "%'");
                                                }
                                                break;
                                        }
                        }
                        //Filtro
                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "SqlServer":
                                case "Access":
                                        {
                                                // Numeric fields get exactly the same LIKE text as
                                                // character fields.
                                                if (Tipo == TiposCampos.Numero.ToString())
                                                {
                                                        St.Append(" LIKE '%");
                                                        St.Append(Filtro + "%'");
                                                }
                                                break;
                                        }
                        }
                        return St.ToString();
                }
                /// <summary>
                /// Reports whether the live table lacks at least one column that Campos lists for
                /// it. It reads at most one row only to learn the table's columns, because a data
                /// adapter builds the column schema even when the result has no rows. An unknown
                /// table name gives an empty list from Campos and so false. An engine setting other
                /// than Access or SqlServer leaves Dt with no columns, so any listed column counts
                /// as missing. A table that does not exist makes Fill throw the provider's
                /// exception.
                /// </summary>
                public bool SiFaltanCampos(string Tabla)
                {
                        bool Si=false;
                        int L;
                        string[,] Respaldo;
                        DataTable Dt=new DataTable();
                        OleDbConnection Cnn;
                        OleDbDataAdapter Da;
                        System.Data.SqlClient.SqlConnection Cnn2;
                        System.Data.SqlClient.SqlDataAdapter Da2;

                        // The expected structure is read first; only position 0, the column name,
                        // is compared below.
                        Respaldo = Campos(Tabla);

                        //Primero obtiene un registro de la Tabla
                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "Access":
                                        {
                                                // Access is read through
                                                // ClassParametros.ConexionDefecto and SQL Server
                                                // through ConexionSqlServer. Fill opens and closes
                                                // each connection itself, so no explicit Open is
                                                // needed.
                                                Cnn = new System.Data.OleDb.OleDbConnection(ClassParametros.ConexionDefecto);
                                                Da = new System.Data.OleDb.OleDbDataAdapter("SELECT TOP 1 * FROM " + Tabla, Cnn);
                                                Da.Fill(Dt);
                                                break;
                                        }
                                case "SqlServer":
                                        {
                                                Cnn2 = new System.Data.SqlClient.SqlConnection(ClassParametros.ConexionSqlServer);
                                                Da2 = new System.Data.SqlClient.SqlDataAdapter("SELECT TOP 1 * FROM " + Tabla, Cnn2);
                                                Da2.Fill(Dt);
                                                break;
                                        }
                        }
                        //-------------------------------------
                        //Si existe un campo faltante se
                        //activa Mod como true para modificar
                        DataColumnCollection columns = Dt.Columns;
                        // The scan stops at the first missing name, so the result only tells
                        // whether something is missing, not which column; CamposDeTablas repeats
                        // the comparison to list them.
                        for (L = 0; L < Respaldo.GetLength(0); L++)
                        {
                                if (!columns.Contains(Respaldo[L, 0]))
                                {
                                        Si = true;
                                        break;
                                }
                        }


                        return Si;
                }
                /// <summary>
                /// Returns a rows-by-4 array of column definitions for Tabla: the name in position
                /// 0 and the engine type text from TipoDato in position 1, with positions 2 and 3
                /// left null. With Modifica false it covers every column Campos lists. With
                /// Modifica true it covers only the columns the live table lacks, in the order
                /// Campos lists them. An unknown Tabla gives zero rows either way.
                /// </summary>
                public string[,] CamposDeTablas(string Tabla, bool SqlServer, bool Modifica)
                {
                        string[,] Resp=new string[1,0];
                        // CamposTabla is handed to TipoDato by ref, and TipoDato only reads it.
                        string[,] CamposTabla = Campos(Tabla);
                        int Cont = 0;
                        System.Data.DataTable Dt=new DataTable();
                        System.Data.OleDb.OleDbConnection Cnn;
                        System.Data.OleDb.OleDbDataAdapter Da;
                        System.Data.SqlClient.SqlConnection Cnn2;
                        System.Data.SqlClient.SqlDataAdapter Da2;
		        DataColumnCollection Columns;

                        // The ALTER path needs the live column set, read the same way as in
                        // SiFaltanCampos, so both methods agree on which columns are missing.
                        if (Modifica)
                        {
                                //---------------------
                                //Obtiene un registro
                                //---------------------
                                switch (ClassParametros.BaseDatosDefecto)
                                {
                                        case "Access":
                                                {
                                                        Cnn = new System.Data.OleDb.OleDbConnection(ClassParametros.ConexionDefecto);
                                                        Da = new System.Data.OleDb.OleDbDataAdapter("SELECT TOP 1 * FROM " + Tabla, Cnn);
                                                        Da.Fill(Dt);
                                                        break;
                                                }
                                        case "SqlServer":
                                                {
                                                        Cnn2 = new System.Data.SqlClient.SqlConnection(ClassParametros.ConexionSqlServer);
                                                        Da2 = new System.Data.SqlClient.SqlDataAdapter("SELECT TOP 1 * FROM " + Tabla, Cnn2);
                                                        Da2.Fill(Dt);
                                                        break;
                                                }
                                }
                                //-----------------------
                                //Cuenta campos faltantes
                                //-----------------------
                                Columns = Dt.Columns;
                                // The first pass only counts missing names so the result array can
                                // be sized exactly, since a rectangular array cannot grow once
                                // created.
                                for (int L = 0; L < CamposTabla.GetLength(0); L++)
                                {
                                        if (!Columns.Contains(CamposTabla[L, 0]))
                                        {
                                                Cont++;
                                        }
                                }
                                //---------------------------------
                                //Asigna dimensiones a la variable
                                //---------------------------------
                                Resp = new string[Cont, 4];
                                // Cont becomes the write index of the second pass, which repeats
                                // the same test and so fills exactly the counted rows. Example: if
                                // Bancos has BcCodigo but lacks BcNombre, one row {BcNombre,
                                // "VARCHAR(255) DEFAULT '' "} results on SQL Server, and
                                // DevuelveStringTabla turns it into "ALTER TABLE Bancos ADD
                                // BcNombre VARCHAR(255) DEFAULT '' ".
                                Cont = 0;
                                for (int L = 0; L < CamposTabla.GetLength(0); L++)
                                {
                                        if (!Columns.Contains(CamposTabla[L, 0]))
                                        {
                                                Resp[Cont, 0] = CamposTabla[L, 0];
                                                Resp[Cont, 1] = TipoDato(ref CamposTabla, L);
                                                Cont++;
                                        }
                                }
                        }
                        else
                        {
                                //---------------------------------
                                //Asigna dimensiones a la variable
                                //---------------------------------
                                Resp = new string[CamposTabla.GetLength(0), 4];
                                // The CREATE path keeps row indexes one-to-one with Campos, so the
                                // new table's column order matches the order listed there.
                                int Max = CamposTabla.GetLength(0);
                                for (int L = 0; L < Max; L++)
                                {
                                        Resp[L, 0] = CamposTabla[L, 0];
                                        Resp[L, 1] = TipoDato(ref CamposTabla, L);
                                }
                        }
                        return Resp;
                }
                /// <summary>
                /// Translates the type code in Campos[Registro, 1] into column type text for the
                /// engine in ClassParametros.BaseDatosDefecto. SQL Server gets sized or MAX types,
                /// NOT NULL when position 3 is "NO", and a default for numbers and short text.
                /// Every other engine setting gets the words in the else branches and ignores
                /// position 3. A type code outside the eight cases returns an empty string, which
                /// leaves only the name and a space in the column definition.
                /// </summary>
                private string TipoDato(ref string[,] Campos, int Registro)
                {
                        bool SqlServer = true;
                        // Any setting other than the SqlServer name, Access included, selects the
                        // else-branch words below.
                        if (ClassParametros.BaseDatosDefecto != TipoBd.SqlServer.ToString())
                        {
                                SqlServer = false;
                        }
                        StringBuilder St = new StringBuilder();
                        switch (Campos[Registro, 1])
                        {
                                // ENTERO becomes INT on SQL Server but DOUBLE on Access. With
                                // position 3 set to "NO", the SQL Server text would be "INT NOT
                                // NULL DEFAULT (0) ". Every row in Campos leaves position 3 empty,
                                // so "INT DEFAULT (0) " is what is produced.
                                case "ENTERO":
                                        if (SqlServer)
                                        {
                                                St.Append("INT");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                                // The trailing space is harmless;
                                                // DevuelveStringTabla appends the comma or the
                                                // closing parenthesis right after it.
                                                St.Append(" DEFAULT (0) ");
                                        }
                                        else
                                        {
                                                St.Append("DOUBLE DEFAULT 0");
                                        }
                                        break;
                                // NUMEROLARGO becomes BIGINT on SQL Server and DECIMAL on Access,
                                // both with a zero default.
                                case "NUMEROLARGO":
                                        if (SqlServer)
                                        {
                                                St.Append("BIGINT");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                                St.Append(" DEFAULT (0) ");
                                        }
                                        else
                                        {
                                                St.Append("DECIMAL DEFAULT 0");
                                        }
                                        break;
                                // FECHA gets no default on either engine, so rows that already
                                // exist when the column is added hold NULL in it.
                                case "FECHA":
                                        if (SqlServer)
                                        {
                                                St.Append("DATETIME");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                        }
                                        else
                                        {
                                                St.Append("DATE");
                                        }
                                        break;
                                // CARACTER takes its length from position 2: "255" gives
                                // VARCHAR(255) with an empty-text default on SQL Server and
                                // CHAR(255) on Access. Text columns therefore need a real length
                                // in Campos, where every CARACTER row uses 255.
                                case "CARACTER":
                                        if (SqlServer)
                                        {
                                                St.Append("VARCHAR(" + Campos[Registro, 2] + ")");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                                St.Append(" DEFAULT '' ");
                                        }
                                        else
                                        {
                                                St.Append("CHAR(" + Campos[Registro, 2] + ")");
                                        }
                                        break;
                                // CARACTERLARGO ignores the length and uses VARCHAR(MAX) or
                                // LONGCHAR.
                                case "CARACTERLARGO":
                                        if (SqlServer)
                                        {
                                                St.Append("VARCHAR(MAX) ");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                        }
                                        else
                                        {
                                                St.Append("LONGCHAR ");
                                        }
                                        break;
                                // DECIMAL maps to floating point on both engines, FLOAT on SQL
                                // Server and DOUBLE on Access, not to a fixed-scale decimal type.
                                case "DECIMAL":
                                        if (SqlServer)
                                        {
                                                St.Append("FLOAT ");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                                St.Append(" DEFAULT (0) ");
                                        }
                                        else
                                        {
                                                St.Append(" DOUBLE DEFAULT 0");
                                        }
                                        break;
                                // BOOL is BIT on SQL Server but INTEGER on Access. DevBooleano
                                // accepts both stored forms, since it reads true or false text as
                                // well as any nonzero number.
                                case "BOOL":
                                        if (SqlServer)
                                        {
                                                St.Append("BIT ");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                        }
                                        else
                                        {
                                                St.Append(" INTEGER ");
                                        }
                                        break;
                                // FOTO holds binary data as VARBINARY(MAX) or OLEOBJECT, with no
                                // default.
                                case "FOTO":
                                        if (SqlServer)
                                        {
                                                St.Append("VARBINARY(MAX) ");
                                                if (Campos[Registro, 3] == "NO")
                                                        St.Append(" NOT NULL");
                                        }
                                        else
                                        {
                                                St.Append(" OLEOBJECT ");
                                        }
                                        break;
                        }
                        return St.ToString();
                }
                /// <summary>
                /// Looks for Tabla in the SQL Server list of tables. Only the SqlServer branch does
                /// a lookup; with SqlServer false the method returns false without contacting any
                /// database.
                /// </summary>
                public bool SiExisteTabla(string Tabla, bool SqlServer)
                {
                        bool Si=false;
                        if (SqlServer)
                        {
                                System.Data.SqlClient.SqlConnection Cnn = new System.Data.SqlClient.SqlConnection(ClassParametros.ConexionSqlServer);
                                // The connection stays open only for GetSchema. The search then
                                // runs on the returned DataTable after Close.
                                Cnn.Open();
                                System.Data.DataTable Tabla1 = Cnn.GetSchema("TABLES");
                                Cnn.Close();
                                for (int i = 0; i < Tabla1.Rows.Count; i++)
                                {
                                        // The comparison is exact and case-sensitive, so "bancos"
                                        // does not match a table named "Bancos".
                                        if (Tabla1.Rows[i]["TABLE_NAME"].ToString() == Tabla)
                                        {
                                                Si = true;
                                                break;
                                        }
                                }
                        }
                        return Si;
                }
                /// <summary>
                /// Uses the same exact TABLE_NAME comparison against a schema table the caller
                /// already holds, so several names can be checked with one schema read; ValidaBd
                /// passes the output of TablasBaseDatos here. With zero rows the loop never touches
                /// the column and false comes back.
                /// </summary>
                public bool SiExisteTabla(string Tabla, System.Data.DataTable Dt)
                {
                        bool Si = false;
                        for (int i = 0; i < Dt.Rows.Count; i++)
                        {
                                if (Dt.Rows[i]["TABLE_NAME"].ToString() == Tabla)
                                {
                                        Si = true;
                                        break;
                                }
                        }
                        return Si;
                }
                /// <summary>
                /// Returns the list of tables for the engine named in
                /// ClassParametros.BaseDatosDefecto. SQL Server uses GetSchema("TABLES") on
                /// ConexionSqlServer, and Access uses the OLE DB Tables schema on ConexionSisconta.
                /// Both results carry a TABLE_NAME column, which the SiExisteTabla overload reads.
                /// Any other setting returns an empty table with no columns.
                /// </summary>
                public System.Data.DataTable TablasBaseDatos(bool SqlServer)
                {
                        System.Data.DataTable dt = new System.Data.DataTable();

                        if (ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString())
                        {
                                System.Data.SqlClient.SqlConnection Cnn = new System.Data.SqlClient.SqlConnection(ClassParametros.ConexionSqlServer);
                                Cnn.Open();
                                dt = Cnn.GetSchema("TABLES");
                                Cnn.Close();
                        }
                        else if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
                        {
                                System.Data.OleDb.OleDbConnection Cnn = new System.Data.OleDb.OleDbConnection(ClassParametros.ConexionSisconta);
                                Cnn.Open();
                                // The restriction array lists catalog, schema, table name and
                                // table type, and null means no filter. Only the type is
                                // restricted, to "TABLE", which leaves out system tables and
                                // views.
                                dt = Cnn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                                Cnn.Close();
                        }
                        return dt;
                }
                /// <summary>
                /// Returns every column of Tablap, optionally narrowed by Werep. Werep is appended
                /// with no separator, so it must start with its own space and keyword: " WHERE
                /// AfMes=3" yields "SELECT * FROM Afp WHERE AfMes=3". A null Werep throws on Trim.
                /// An engine setting other than SqlServer or Access returns an empty table.
                /// </summary>
                public System.Data.DataTable TablaTodaWere(string Tablap, string Werep)
                {
                        System.Data.DataTable Dt = new System.Data.DataTable();
                        System.Text.StringBuilder St = new System.Text.StringBuilder("SELECT * FROM "+Tablap);
                        
                        // A whitespace-only Werep counts as empty, so the query stays unfiltered.
                        if(Werep.Trim().Length>0)
                        St.Append(Werep);

                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "SqlServer":
                                        {
                                                // The adapter receives the connection string rather
                                                // than a connection object, so it builds, opens and
                                                // closes its own connection during Fill.
                                                System.Data.SqlClient.SqlDataAdapter Da = new System.Data.SqlClient.SqlDataAdapter(St.ToString(), ClassParametros.ConexionSqlServer);
                                                Da.Fill(Dt);
                                                break;
                                        }
                                case "Access":
                                        {
                                                OleDbDataAdapter Da = new System.Data.OleDb.OleDbDataAdapter(St.ToString(), ClassParametros.ConexionDefecto);
                                                Da.Fill(Dt);
                                                break;

                                        }
                        }
                        return Dt;                                       
                }
                /// <summary>
                /// Counts rows of Tablap with SELECT COUNT(Campo), appending Werep exactly as
                /// TablaTodaWere does. COUNT on a named field skips rows where that field is NULL,
                /// while Campo "*" counts every row. Any engine setting other than SqlServer or
                /// Access returns 0 without running a query.
                /// </summary>
                public int TablaRegistros(string Tablap, string Werep, string Campo)
                {
                        int Reg=0;
                        // Example: Tablap "Bancos", Werep " WHERE BcCodigo>10" and Campo
                        // "BcCodigo" give "SELECT COUNT(BcCodigo) FROM Bancos WHERE BcCodigo>10".
                        System.Text.StringBuilder St = new System.Text.StringBuilder("SELECT COUNT("+Campo+") FROM " + Tablap);

                        if (Werep.Trim().Length > 0)
                                St.Append(Werep);

                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "SqlServer":
                                        {
                                                System.Data.SqlClient.SqlConnection Cnn = new System.Data.SqlClient.SqlConnection(ClassParametros.ConexionDefecto);
                                                System.Data.SqlClient.SqlCommand Cm=new System.Data.SqlClient.SqlCommand(St.ToString(), Cnn);
                                                Cnn.Open();
                                                // ExecuteScalar returns the first column of the
                                                // first row, which here is the single COUNT total,
                                                // and Convert.ToInt32 turns it into the result.
                                                Reg = Convert.ToInt32(Cm.ExecuteScalar());
                                                Cnn.Close();

                                                break;
                                        }
                                case "Access":
                                        {
                                                System.Data.OleDb.OleDbConnection Cnn = new System.Data.OleDb.OleDbConnection(ClassParametros.ConexionDefecto);
                                                System.Data.OleDb.OleDbCommand Cm = new System.Data.OleDb.OleDbCommand(St.ToString(), Cnn);
                                                Cnn.Open();
                                                Reg = Convert.ToInt32(Cm.ExecuteScalar());
                                                Cnn.Close();

                                                break;
                                        }
                        }

                        return Reg;
                }
                //-------------------------------------------------------------
                //Tablap maracada como tabla para que el formulario interprete que solicito una tabla
                //-------------------------------------------------------------
                public System.Data.DataTable TablaConFiltro(string Tabla, bool SqlServer, string Sql)
                {
                        // Runs the complete Sql text on ConexionSqlServer and returns its rows.
                        // Only the SqlServer flag decides whether a query runs; with it false, the
                        // new empty DataTable comes back.
                        System.Data.DataTable Dt=new System.Data.DataTable();

                        if (SqlServer)
                        {
                                System.Data.SqlClient.SqlDataAdapter Da=new System.Data.SqlClient.SqlDataAdapter(Sql,ClassParametros.ConexionSqlServer);
                                Da.Fill(Dt);
                        }
                        return Dt;
                }
                /// <summary>
                /// Fills the caller's DataTable with the result of Sql on the engine set in
                /// ClassParametros: SQL Server through ConexionSqlServer, Access through
                /// ConexionSisconta. Fill adds to whatever Dt already holds. Without a primary key
                /// on Dt, repeated calls append duplicate rows, so a reused table must be cleared
                /// first. Any other engine setting leaves Dt untouched.
                /// </summary>
                public void TablaConFiltro(string Tabla, string Sql,ref DataTable Dt)
                {
                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "SqlServer":
                                        {
                                                System.Data.SqlClient.SqlDataAdapter Da = new System.Data.SqlClient.SqlDataAdapter(Sql, ClassParametros.ConexionSqlServer);
                                                Da.Fill(Dt);
                                        break;
                                        }
                                case "Access":
                                        {
                                                // Access reads here use ConexionSisconta, the same
                                                // connection string TablasBaseDatos uses for the
                                                // Access schema.
                                                System.Data.OleDb.OleDbDataAdapter Da = new System.Data.OleDb.OleDbDataAdapter(Sql.ToString(), ClassParametros.ConexionSisconta);
                                                Da.Fill(Dt);
                                                break;
                                        }
                        }
                }
                //-------------------------------------------------------------
                //Tablap maracada como tabla para que el formulario interprete que solicito una tabla
                //-------------------------------------------------------------
                public System.Data.DataTable TablaConFiltro(string Tabla,string Sql, params object[] Valores)
                {
                        // Runs Sql with positional values, where Valores[0] becomes @p0,
                        // Valores[1] becomes @p1 and so on. For example, Sql "SELECT * FROM Afp
                        // WHERE AfCodigo=@p0" with the single value 5 binds 5 to @p0. With no
                        // values, Sql runs unparameterized. An engine setting other than SqlServer
                        // or Access returns an empty table.
                        System.Data.DataTable Dt = new System.Data.DataTable();

                        //Valores: los de @p0, @p1... del Sql
                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "SqlServer":
                                        {
                                                System.Data.SqlClient.SqlDataAdapter Da = new System.Data.SqlClient.SqlDataAdapter(Sql, ClassParametros.ConexionSqlServer);
                                                // AddWithValue infers each parameter's database type
                                                // from the .NET type of the value, so the value's
                                                // type must suit the column it is compared with.
                                                for (int i = 0; i < Valores.Length; i++)
                                                        Da.SelectCommand.Parameters.AddWithValue("@p" + i, Valores[i]);
                                                Da.Fill(Dt);
                                                break;
                                        }
                                case "Access":
                                        {
                                                System.Data.OleDb.OleDbDataAdapter Da = new System.Data.OleDb.OleDbDataAdapter(Sql.ToString(), ClassParametros.ConexionSisconta);
                                                // OleDb binds parameters by position, not by name,
                                                // so the @p names only label them. The values must
                                                // follow the order in which the placeholders appear
                                                // in Sql.
                                                for (int i = 0; i < Valores.Length; i++)
                                                        Da.SelectCommand.Parameters.AddWithValue("@p" + i, Valores[i]);
                                                Da.Fill(Dt);
                                                break;
                                        }
                        }
                        return Dt;
                }
                public System.Data.DataTable TablaConFiltro(StringBuilder SQL, string Were, params object[] Valores)
                {
                        System.Data.DataTable Dt = new System.Data.DataTable();

                        string Sql = SQL + " " + Were;

                        switch (ClassParametros.BaseDatosDefecto)
                        {
                                case "SqlServer":
                                        {
                                                System.Data.SqlClient.SqlDataAdapter Da = new System.Data.SqlClient.SqlDataAdapter(Sql.ToString(), ClassParametros.ConexionSqlServer);
                                                for (int i = 0; i < Valores.Length; i++)
                                                        Da.SelectCommand.Parameters.AddWithValue("@p" + i, Valores[i]);
                                                Da.Fill(Dt);
                                                break;
                                        }
                                case "Access":
                                        {
                                                System.Data.OleDb.OleDbDataAdapter Da = new System.Data.OleDb.OleDbDataAdapter(Sql.ToString(), ClassParametros.ConexionSisconta);
                                                for (int i = 0; i < Valores.Length; i++)
                                                        Da.SelectCommand.Parameters.AddWithValue("@p" + i, Valores[i]);
                                                Da.Fill(Dt);
                                                break;
                                        }
                        }
                        return Dt;
                }
                //---------------------------------------
                //Llena los Cbo de lasmmm tablas estaticas
                //---------------------------------------
                public void LlenaCombo(ref System.Windows.Forms.ComboBox Cbo, string Tabla, string Mes, string Ano)
                {
                        // Binds the rows that TablaCombo returns for Tabla to Cbo, showing column
                        // DES and storing column COD, so that result must carry those two column
                        // names. Only the Afp table gets a month and year filter. Mes and Ano are
                        // inserted unquoted, so they must be numeric text: Mes "3" and Ano "7"
                        // give " WHERE AfMes=3 AND AfAño=7".
                        string Filtro = "";
                        if(Tabla==Tablas.Afp.ToString())
                        Filtro = " WHERE " + "AfMes" + "=" + Mes + " AND " + "AfAño" + "=" + Ano;
                        System.Data.DataTable Respaldo = TablaCombo(Tabla,Filtro);
                        string[] Resp = DatosCbo(Tabla);
                        // DataSource is set first, and DisplayMember and ValueMember then select
                        // the columns of that bound table.
                        Cbo.DataSource = Respaldo;
                        Cbo.DisplayMember = "DES"; ;
                        Cbo.ValueMember = "COD";
                }
                /// <summary>
                /// Binds a ready DataTable to a combo, showing column Des and storing column Cod,
                /// so the table passed in must have columns with those names.
                /// </summary>
                public void LlenaCombo(ref System.Windows.Forms.ComboBox Cmbo, DataTable Dt)
                {
                        Cmbo.DataSource = Dt;
                        Cmbo.DisplayMember = "Des";
                        Cmbo.ValueMember = "Cod";
                }
                /// <summary>
                /// Returns the code and description column names for Tabla as a two-element array,
                /// or two empty strings when Tabla is not known. Every name in the TbVir enum maps
                /// to COD and DES, and the fixed list Reg maps real tables to their own columns.
                /// Example: "Bancos" returns {"BcCodigo","BcNombre"} as long as no TbVir name is
                /// also "Bancos". LlenaCombo, DevSqlLike and LlenaCtaCc all rely on this lookup.
                /// </summary>
                public string[] DatosCbo(string Tabla)
                {
                        // Both slots start empty, so an unknown Tabla returns two empty strings
                        // rather than nulls.
                        string[] Resp = new string[2];
                        Resp[0] = "";
                        Resp[1] = "";

                        //Arma Matris para Campos con tablas especiales
                        //----------------------------------------------------
                        string[] TablasVirtuales ;
                        // Each TbVir member name is treated as a table name whose combo columns
                        // are COD and DES.
                        TablasVirtuales = Enum.GetNames(typeof(TbVir));
                        // Each row holds the table name from the Tablas enum, then the code
                        // column, then the description column. Usuarios uses NombreCorto for both,
                        // so its combo shows and stores the same text.
                        string[,] Reg = new string[,] 
                        {
                                {Tablas.CentroCosto.ToString(),"CcCodigo","CcNombre"},
                                {Tablas.Afp.ToString(),"AfCodigo","AfNombre"},
                                {Tablas.Bancos.ToString(),"BcCodigo","BcNombre"},
                                {Tablas.Cargos.ToString(),"CarCodigo","CarDescripcion"},
                                {Tablas.Ciudad.ToString(),"Ciudad","Nombre"},
                                {Tablas.Comuna.ToString(),"Comuna","Nombre"},
                                {Tablas.Isapre.ToString(),"IsCodigo","IsNombre"},            
                                {Tablas.Ccaf.ToString(),"CfCodigo","CfNombre"},
                                {Tablas.Mutual.ToString(),"MtCodigo","MtNombre"},
                                {Tablas.HaberesyDesc.ToString(),"HdCodigo","HdDescripcion"},
                                {Tablas.OcProductos.ToString(),"OcPCodigo","OcPDescrip"},
                                {Tablas.CondPago.ToString(),"CpCodigo","CpNombre"},
                                {Tablas.HorarioTabla.ToString(),"HCodigo","HDescripcion"},
                                {Tablas.FechaPago.ToString(),"FecPagoCodigo","FecPagoNombre"},
                                {Tablas.PlcueIfrs.ToString(),"PCTCODI","PCTNOMB"},
                                {Tablas.Usuarios.ToString(),"NombreCorto","NombreCorto"},
                                {Tablas.AfijoParam.ToString(),"AfTipo","AfDescrip"},
                                {Tablas.MONEDAS.ToString(),"MOCODI","MODESCRI"}
                        };
                                      
                        //--------------------------------------------------------------
                        //Concatena tablas para que funcione la busqueda en un solo for
                        //--------------------------------------------------------------
                        string[,] Respaldo = new string[Reg.GetLength(0) + TablasVirtuales.Length, 3];
                        // TbVir names fill the first rows and Reg follows them. In the search
                        // below, a name present in both lists therefore resolves to COD and DES.
                        for (int n = 0; n < TablasVirtuales.Length; n++)
                        {
                                Respaldo[n, 0] = TablasVirtuales[n];
                                Respaldo[n, 1] = "COD";
                                Respaldo[n, 2] = "DES";
                        }
                        for (int n = 0; n < Reg.GetLength(0); n++)
                        {
                                Respaldo[n + TablasVirtuales.Length, 0] = Reg[n, 0];
                                Respaldo[n + TablasVirtuales.Length, 1] = Reg[n, 1];
                                Respaldo[n + TablasVirtuales.Length, 2] = Reg[n, 2];
                        }

                        //------------------------------------------------------------
                        //Entrega los datos de la tabla solicitada
                        //------------------------------------------------------------
                        int L=0;
                        bool Ok=false;
                        // This is a linear search for the first exact, case-sensitive match. L is
                        // used only when Ok is set, since L starts at 0 and would otherwise point
                        // at the first TbVir row.
                        for (int n=0 ; n< Respaldo.GetLength(0) ; n++)
                        {
                                if (Respaldo[n, 0] == Tabla)
                                {
                                        L = n;
                                        Ok=true;
                                        break;
                                }
                        }
                        if (Ok)
                        {
                                Resp[0] = Respaldo[L, 1];
                                Resp[1] = Respaldo[L, 2];
                        }
                        
                        return Resp;
                }
        //---------------------------------------
                //Busca en diccionario: directo por la llave, o al reves la llave del valor
                //---------------------------------------
                public string DevDic(System.Collections.Generic.Dictionary<string, string> Dic, string Nombre, bool Directo)
                {
                        // With Directo true, the method looks Nombre up as a key; a missing key
                        // falls back to the entry stored under the empty key, and to an empty
                        // result if that is missing too. With Directo false, it searches the
                        // values and returns the first matching key in the dictionary's
                        // enumeration order, or an empty string. A null Nombre with Directo true
                        // makes TryGetValue throw ArgumentNullException.
                        string Resp = "";
                        if (Directo)
                        {
                                // TryGetValue sets its out argument to null when the key is
                                // absent, so Resp is reset to an empty string explicitly after
                                // both lookups fail.
                                if (!Dic.TryGetValue(Nombre, out Resp) && !Dic.TryGetValue("", out Resp))
                                        Resp = "";
                        }
                        else
                        {
                                // Example with the map from CamposEquiv for "Isapre": DevDic(map,
                                // "IsNombre", false) returns "ISNOMBRE", and DevDic(map,
                                // "ISNOMBRE", true) returns "IsNombre". The reverse search takes
                                // time in proportion to the number of entries.
                                foreach (System.Collections.Generic.KeyValuePair<string, string> De in Dic)
                                {
                                        if (De.Value == Nombre)
                                        {
                                                Resp = De.Key;
                                                break;
                                        }
                                }
                        }
                        return Resp;
                }
                /// <summary>
                /// Reads a field as a boolean whatever its stored form, which covers both the BIT
                /// and INTEGER columns TipoDato creates for BOOL. Text such as "True" or "false"
                /// parses without regard to case; otherwise any number other than zero is true. "1"
                /// and "-1" give true, while "0", empty text, DBNull (whose text is empty) and
                /// non-numeric text give false. Numbers parse with the current culture, and a
                /// column name not in the row throws ArgumentException.
                /// </summary>
                public bool DevBooleano(DataRow Dr, string Campo)
                {
                        string Valor = Dr[Campo].ToString().Trim();
                        bool Resp;
                        double Num;
                        if (bool.TryParse(Valor, out Resp))
                                return Resp;
                        return double.TryParse(Valor, out Num) && Num != 0;
                }
                /// <summary>
                /// Convenience form for row arrays such as those from DataTable.Select; a Fila
                /// outside the array throws IndexOutOfRangeException.
                /// </summary>
                public bool DevBooleano(DataRow[] Dr, int Fila, string Campo)
                {
                        return DevBooleano(Dr[Fila], Campo);
                }
                //---------------------------------------
                //Crea o modifica la tabla si no esta como la define Campos
                //---------------------------------------
                public void ValidaBd(string Tabla)
                {
                        // Creates Tabla from Campos when the schema list from TablasBaseDatos has
                        // no table of that exact name, and otherwise adds the columns it lacks. A
                        // table that is already complete gets no statement at all. The ALTER
                        // branch reads one row of the table three times: here, inside
                        // DevuelveStringTabla, and again in CamposDeTablas. The resulting text is
                        // passed to Graba.
                        if (!SiExisteTabla(Tabla, TablasBaseDatos(false)))
                                Graba(DevuelveStringTabla(Tabla, false, false));
                        else if (SiFaltanCampos(Tabla))
                                Graba(DevuelveStringTabla(Tabla, false, true));
                }
                //---------------------------------------
                //Sql de busqueda por codigo o por nombre
                //---------------------------------------
                public string DevSqlLike(string Tabla, bool Codigo, string Filtro)
                {
                        // Builds a search query that returns the code and description columns of
                        // Tabla. It filters with LIKE on the code when Codigo is true and on the
                        // description otherwise, then sorts by that same column. Column names come
                        // from DatosCbo, except for Clientes, which uses CRut and CNombreRs.
                        // Example: Tabla "Bancos", Codigo false and Filtro "sur" give "SELECT
                        // BcCodigo,BcNombre FROM Bancos WHERE BcNombre LIKE '%sur%' ORDER BY
                        // BcNombre".
                        string[] Cpo = DatosCbo(Tabla);
                        if (Tabla == Tablas.Clientes.ToString())
                                Cpo = new string[] { "CRut", "CNombreRs" };
                        string Campo = Codigo ? Cpo[0] : Cpo[1];
                        // Quotes in Filtro are doubled before FiltroLike inserts the text, and a
                        // null Filtro becomes empty, which gives LIKE '%%' and matches every
                        // non-null value. Caracter is passed even for a numeric code column, since
                        // FiltroLike writes the same LIKE text for both types.
                        return "SELECT " + Cpo[0] + "," + Cpo[1] + " FROM " + Tabla + " WHERE "
                                + FiltroLike(new string[] { Campo }, TiposCampos.Caracter.ToString(), (Filtro ?? "").Replace("'", "''"))
                                + " ORDER BY " + Campo;
                }
                //---------------------------------------
                //Llena el nombre de la cuenta (o del centro de costo) en la columna Nombre
                //---------------------------------------
                public void LlenaCtaCc(ref DataTable Dt, string Codigo, string Nombre, bool Cuenta)
                {
                        // This form always uses the non-dbf source and column names.
                        LlenaCtaCc(ref Dt, Codigo, Nombre, Cuenta, false);
                }
                /// <summary>
                /// Adds a Nombre text column to Dt if needed, then fills it row by row with the
                /// name found for the code in column Codigo. Cuenta chooses between accounts from
                /// ClassPlanCuentas and cost centres from ClassCcosto. Dbf picks both the data
                /// source and the column names: PCTCODI and PCTNOMB for accounts, COSCODI and
                /// COSNOMB for dbf cost centres, or the CentroCosto pair from DatosCbo. Rows with
                /// no match keep what Nombre already held, which is DBNull for a newly added
                /// column.
                /// </summary>
                public void LlenaCtaCc(ref DataTable Dt, string Codigo, string Nombre, bool Cuenta, bool Dbf)
                {
                        DataTable Dn = Cuenta ? new ClassPlanCuentas(Dbf).RecuperaDt(Dbf) : new ClassCcosto().RecuperaToda(Dbf);
                        string[] Cpo = Cuenta ? new string[] { "PCTCODI", "PCTNOMB" }
                                : Dbf ? new string[] { "COSCODI", "COSNOMB" } : DatosCbo(Tablas.CentroCosto.ToString());
                        // The column is added only when missing, so calling this again on the same
                        // table overwrites names instead of failing on a duplicate column.
                        if (!Dt.Columns.Contains(Nombre))
                                Dt.Columns.Add(Nombre, typeof(string));
                        foreach (DataRow Dr in Dt.Rows)
                        {
                                // The code text is trimmed and prefixed with "0" so a blank parses
                                // as zero. For example, " 1101 " becomes "01101", then 1101.0,
                                // then 1101, giving the filter "PCTCODI=1101". Convert.ToInt64
                                // rounds a fractional code to the nearest integer, with halves
                                // going to even. Text that does not parse, including a minus sign
                                // that becomes "0-5", throws FormatException and stops the loop
                                // with earlier rows already filled.
                                DataRow[] Enc = Dn.Select(Cpo[0] + "=" + Convert.ToInt64(Convert.ToDouble("0" + Dr[Codigo].ToString().Trim())));
                                // Only the first matching row is used, and its name is trimmed
                                // before being stored.
                                if (Enc.Length > 0)
                                        Dr[Nombre] = Enc[0][Cpo[1]].ToString().Trim();
                        }
                }
                //---------------------------------------
                //Equivalencia de campos: llave = campo del dbf, valor = campo de la tabla
                //---------------------------------------
                public System.Collections.Generic.Dictionary<string, string> CamposEquiv(bool Todos, string Tabla)
                {
                        // Returns a map from dbf field names (keys) to column names of the
                        // same-named table (values) for Afp, Isapre, HaberesyDesc, Personal,
                        // PerVariable, HaberesyDescVar and MovPersonal. Every value is a column
                        // that Campos lists for that table, so a dbf row can be copied into the
                        // table layout, and DevDic reads the map in either direction. Any other
                        // Tabla, or the same names in other casing, returns an empty dictionary.
                        System.Collections.Generic.Dictionary<string, string> Dic = new System.Collections.Generic.Dictionary<string, string>();
                        // The 0-by-2 default makes the loop below run zero times when Tabla
                        // matches no case.
                        string[,] Equiv = new string[0, 2];
                        switch (Tabla)
                        {
                        // Afp maps seven dbf fields. AfMes and AfAño, which Campos also lists for
                        // Afp, have no entry here.
                        case "Afp": Equiv = new string[,] { {"AFCODI", "AfCodigo"}, {"AFNOMB", "AfNombre"}, {"AFRUT", "AfPrevired"}, {"AFFONDO", "AfFondoPension"}, {"AFSEGINV", "AfSeguroInvalidez"}, {"AFCOMIS", "AfComision"}, {"AFRECAU", "AfRecauda"} }; break;
                        case "Isapre": Equiv = new string[,] { {"ISCODIGO", "IsCodigo"}, {"ISNOMBRE", "IsNombre"}, {"ISRUT", "IsPrevired"} }; break;
                        // HDTIEMPO maps to HdPropDs here but to HdTiempo in HaberesyDescVar, so a
                        // map is valid only for the table it was built for.
                        case "HaberesyDesc": Equiv = new string[,] { {"HDCODIG", "HdCodigo"}, {"HDDESCRI", "HdDescripcion"}, {"HDTIPO", "HdTipo"}, {"HDVALOR", "HdCtaContable"}, {"HDCCAF", "HdCcaf"}, {"HDTRIBU", "HdTributable"}, {"HDSEMCOR", "HdSemCorr"}, {"HDTIEMPO", "HdPropDs"} }; break;
                        // Personal maps 44 dbf fields. Table columns such as PerCliente,
                        // PerEmpresa, Numero and Celular have no dbf counterpart and do not appear
                        // in the map.
                        case "Personal": Equiv = new string[,] { {"MRUT", "Rut"}, {"MDIG", "Dv"}, {"MAPPAT", "ApPat"}, {"MAPMAT", "ApMat"}, {"MNOMBR", "Nombres"}, {"MCODAF", "AfpCod"}, {"MCODIS", "IsaCodigo"}, {"MFINIC", "FInicio"}, {"MFNACI", "FNacim"}, {"MFTERM", "FTermino"}, {"MCARGO", "CargoCodigo"}, {"MCENCO", "CcCodigo"}, {"MCARGA", "CfNormal"}, {"MCARGA1", "CfInvalida"}, {"MCARGA2", "CfMaternal"}, {"MSUFAM", "CfSueldo"}, {"MTIPSU", "TipoSueldo"}, {"MVALSU", "Sueldo"}, {"MESCIV", "EstadoCivilCodigo"}, {"MTICOT", "PactadoCodigo"}, {"MPACTA", "PactadoVAlor"}, {"MDIREC", "Direcion"}, {"MFONO", "Fono"}, {"MTICON", "ContratoCodigo"}, {"MNACION", "Nacionalidad"}, {"MGRATI", "GratiTipo"}, {"MBONO", "GratiValor"}, {"MMOVIL", "Movilizacion"}, {"MCOLAC", "Colacion"}, {"MFPAGO", "FomaPago"}, {"MJUBILA", "Jubilado"}, {"MSEXO", "Sexo"}, {"MDEPCOM", "DepConvenido"}, {"MGRZON", "GratZona"}, {"MAHOTIP", "ApvTipo"}, {"MAHOINS", "ApvInstituc"}, {"MAHOMON", "ApvValor"}, {"MBANCO", "Banco"}, {"MNUMCT", "CtaBancaria"}, {"MSEGCES", "SegCesantia"}, {"MSEGINS", "SegCesantiaCod"}, {"MSC11", "SegCes11Años"}, {"MAHORR", "AfpAhorro"}, {"MSUEEMP", "SueEmpre"} }; break;
                        // Only part of the PerVariable columns have a dbf source; columns such as
                        // ImponAfp or TotDesc do not appear here.
                        case "PerVariable": Equiv = new string[,] { {"DARUT", "Rut"}, {"DADSTRAT", "DiasTrab"}, {"DAHRSEXT", "Horasextra"}, {"DAHRSEX1", "hora100"}, {"DAHRSEX2", "HorasAtr"}, {"DAHRSEX3", "HorasDgo"}, {"DAHRSEX4", "HorasExDgo"}, {"DABONOT", "Bonos"}, {"DAOTROT", "OtrosI"}, {"DFAMRET", "FamRet"}, {"DAANTIT", "Anticipos"}, {"DAINDEM", "Indemn"}, {"DAVACAC", "Vacaciones"}, {"DAOTRO1", "Desahucio"}, {"DSUELDO", "Sueldo"}, {"DHORASE", "HEnormal"}, {"DGRATIF", "Gratif"}, {"DTOTBAS", "TotImpon"}, {"DCOLACI", "Colacion"}, {"DMOVILI", "Movilizacion"}, {"DFAMILI", "AsigFam"}, {"DTOTGAN", "TotalGan"}, {"DAFP", "Afp"}, {"DISAPRE", "Isapre"}, {"DIMPTO", "ImptoUnico"}, {"DAPREST", "Prestamos"}, {"DOTNOIM", "Apago"} }; break;
                        case "HaberesyDescVar": Equiv = new string[,] { {"HARUT", "Rut"}, {"HDCODIGO", "HdCodigo"}, {"HDTIPO", "HdTipo"}, {"HDTIEMPO", "HdTiempo"}, {"HDMONEDA", "HdMoneda"}, {"HDMONTO1", "HdMonto1"}, {"HDMONTO", "HdMonto"}, {"HDDESDE", "HdDesde"}, {"HDHASTA", "HdHasta"}, {"HDBASE", "HdBase"} }; break;
                        case "MovPersonal": Equiv = new string[,] { {"MOVRUT", "Rut"}, {"MOVTIP", "Movtipo"}, {"MOVDES", "Movdesde"}, {"MOVHAS", "Movhasta"}, {"MOVSUB", "MovSubsi"} }; break;
                        }
                        // Dic.Add throws ArgumentException on a repeated key, so each dbf name may
                        // appear only once in a table's list.
                        for (int n = 0; n < Equiv.GetLength(0); n++)
                                Dic.Add(Equiv[n, 0], Equiv[n, 1]);
                        return Dic;
                }
                //---------------------------------------
                //Estructura de las tablas: nombre, tipo, largo, "NO" si no acepta nulos
                //---------------------------------------
                public string[,] Campos(string Tabla)
                {
                        // Returns the declared structure of Tabla as rows of four strings: column
                        // name, type code, length and a nullability flag. The type codes are the
                        // ones TipoDato understands, and the length matters only for CARACTER. The
                        // flag adds NOT NULL on SQL Server only when it is "NO", which no row here
                        // sets. Names match exactly and case-sensitively; an unknown name gives a
                        // 0-by-4 array, so SiFaltanCampos returns false and CamposDeTablas returns
                        // no rows.
                        string[,] Resp = new string[0, 4];
                        // Row order is the column order used by CREATE TABLE and the order in
                        // which missing columns are added by ALTER TABLE.
                        switch (Tabla)
                        {
                // EmClogo is the only FOTO column in these lists and becomes VARBINARY(MAX) or
                // OLEOBJECT.
                case "Empresas":
                        Resp = new string[,] {
                                {"EmRut", "ENTERO", "0", ""},
                                {"EmDv", "CARACTER", "255", ""},
                                {"EmCodigo", "ENTERO", "0", ""},
                                {"EmNombreRs", "CARACTER", "255", ""},
                                {"EmApPaterno", "CARACTER", "255", ""},
                                {"EmpMaterno", "CARACTER", "255", ""},
                                {"EmCalle", "CARACTER", "255", ""},
                                {"EmNumero", "CARACTER", "255", ""},
                                {"EmOficina", "CARACTER", "255", ""},
                                {"EmComunaNombre", "CARACTER", "255", ""},
                                {"EmCiudadNombre", "CARACTER", "255", ""},
                                {"EmTelefono", "CARACTER", "255", ""},
                                {"EmRepLegRut", "ENTERO", "0", ""},
                                {"EmRepLegDv", "CARACTER", "255", ""},
                                {"EmRepLegNombres", "CARACTER", "255", ""},
                                {"EmRepLegApPat", "CARACTER", "255", ""},
                                {"EmRepLegApMat", "CARACTER", "255", ""},
                                {"EmPpm", "DECIMAL", "0", ""},
                                {"EmCalcGrat", "ENTERO", "0", ""},
                                {"EmCalcHr50", "ENTERO", "0", ""},
                                {"EmCalHr100", "ENTERO", "0", ""},
                                {"EmMesLab", "ENTERO", "0", ""},
                                {"EmCcaf", "ENTERO", "0", ""},
                                {"EmMutual", "ENTERO", "0", ""},
                                {"EmAccTr", "DECIMAL", "0", ""},
                                {"EmClogo", "FOTO", "0", ""}
                        };
                        break;
                // PLCUENT supplies PCTCODI and PCTNOMB, the same column names LlenaCtaCc uses for
                // accounts and DatosCbo lists for PlcueIfrs.
                case "PLCUENT":
                        Resp = new string[,] {
                                {"PCTCODI", "ENTERO", "0", ""},
                                {"PCTNOMB", "CARACTER", "255", ""},
                                {"PCTTIPO", "ENTERO", "0", ""}
                        };
                        break;
                // CondPago's code column is CARACTER, so a code search through DevSqlLike compares
                // text, unlike the ENTERO codes of most other lookup tables.
                case "CondPago":
                        Resp = new string[,] {
                                {"CpCodigo", "CARACTER", "255", ""},
                                {"CpNombre", "CARACTER", "255", ""},
                                {"CpPlazo", "ENTERO", "0", ""}
                        };
                        break;
                // LIBROCOMPRAS and LIBROVENTAS share the FacEmpresa, FacMes, FacAno, FacFolio and
                // FacTipoSii columns. Their NUMEROLARGO amounts become BIGINT on SQL Server and
                // DECIMAL on Access.
                case "LIBROCOMPRAS":
                        Resp = new string[,] {
                                {"FacEmpresa", "ENTERO", "0", ""},
                                {"FacMes", "ENTERO", "0", ""},
                                {"FacAno", "ENTERO", "0", ""},
                                {"FacFolio", "ENTERO", "0", ""},
                                {"FacTipoSii", "ENTERO", "0", ""},
                                {"FacSerecho", "ENTERO", "0", ""},
                                {"FacIva", "NUMEROLARGO", "0", ""},
                                {"FacTotal", "NUMEROLARGO", "0", ""},
                                {"FacExento", "NUMEROLARGO", "0", ""},
                                {"FacSuperm", "ENTERO", "0", ""},
                                {"FacActFijo", "ENTERO", "0", ""},
                                {"FacHarina", "NUMEROLARGO", "0", ""},
                                {"FacDieselMaq", "ENTERO", "0", ""},
                                {"FacDieselTra", "ENTERO", "0", ""},
                                {"FacPetr", "NUMEROLARGO", "0", ""},
                                {"FacRetTotal", "ENTERO", "0", ""},
                                {"FacRetParc", "ENTERO", "0", ""},
                                {"FacIvaRet", "NUMEROLARGO", "0", ""},
                                {"FacIl30", "NUMEROLARGO", "0", ""},
                                {"FacIl25", "NUMEROLARGO", "0", ""},
                                {"FacIl15C", "NUMEROLARGO", "0", ""},
                                {"FacIl13", "NUMEROLARGO", "0", ""},
                                {"FacIl18", "NUMEROLARGO", "0", ""},
                                {"FacIl21", "NUMEROLARGO", "0", ""}
                        };
                        break;
                // DETALLECOMPRAS, DETALLEVENTAS and DetalleHonorarios have identical column lists,
                // but each is matched and created as a separate table name.
                case "DETALLECOMPRAS":
                        Resp = new string[,] {
                                {"DetEmpresa", "ENTERO", "0", ""},
                                {"DetMes", "ENTERO", "0", ""},
                                {"DetAno", "ENTERO", "0", ""},
                                {"DetRutPro", "ENTERO", "0", ""},
                                {"DetCuenta", "ENTERO", "0", ""}
                        };
                        break;
                case "LIBROVENTAS":
                        Resp = new string[,] {
                                {"FacEmpresa", "ENTERO", "0", ""},
                                {"FacMes", "ENTERO", "0", ""},
                                {"FacAno", "ENTERO", "0", ""},
                                {"FacFolio", "ENTERO", "0", ""},
                                {"FacTipoSii", "ENTERO", "0", ""},
                                {"FacIva", "NUMEROLARGO", "0", ""},
                                {"FacTotal", "NUMEROLARGO", "0", ""},
                                {"Fac65Cons", "NUMEROLARGO", "0", ""},
                                {"FacFechaEm", "FECHA", "0", ""},
                                {"FacExento", "NUMEROLARGO", "0", ""},
                                {"FacNumero", "NUMEROLARGO", "0", ""},
                                {"FacRutPro", "ENTERO", "0", ""},
                                {"FacNumeroH", "NUMEROLARGO", "0", ""},
                                {"FacIl30", "NUMEROLARGO", "0", ""},
                                {"FacIl25", "NUMEROLARGO", "0", ""},
                                {"FacIl15C", "NUMEROLARGO", "0", ""},
                                {"FacIl13", "NUMEROLARGO", "0", ""},
                                {"FacIl18", "NUMEROLARGO", "0", ""},
                                {"FacIl21", "NUMEROLARGO", "0", ""}
                        };
                        break;
                case "DETALLEVENTAS":
                        Resp = new string[,] {
                                {"DetEmpresa", "ENTERO", "0", ""},
                                {"DetMes", "ENTERO", "0", ""},
                                {"DetAno", "ENTERO", "0", ""},
                                {"DetRutPro", "ENTERO", "0", ""},
                                {"DetCuenta", "ENTERO", "0", ""}
                        };
                        break;
                // LibroHonorarios matches only in this mixed case, unlike the upper-case names
                // LIBROCOMPRAS and LIBROVENTAS.
                case "LibroHonorarios":
                        Resp = new string[,] {
                                {"FacEmpresa", "ENTERO", "0", ""},
                                {"FacMes", "ENTERO", "0", ""},
                                {"FacAno", "ENTERO", "0", ""},
                                {"FacFolio", "ENTERO", "0", ""},
                                {"FacRetenc", "NUMEROLARGO", "0", ""}
                        };
                        break;
                case "DetalleHonorarios":
                        Resp = new string[,] {
                                {"DetEmpresa", "ENTERO", "0", ""},
                                {"DetMes", "ENTERO", "0", ""},
                                {"DetAno", "ENTERO", "0", ""},
                                {"DetRutPro", "ENTERO", "0", ""},
                                {"DetCuenta", "ENTERO", "0", ""}
                        };
                        break;
                // Afp rows carry AfMes and AfAño, the two columns LlenaCombo filters on when it
                // fills an Afp combo.
                case "Afp":
                        Resp = new string[,] {
                                {"AfMes", "ENTERO", "0", ""},
                                {"AfAño", "ENTERO", "0", ""},
                                {"AfCodigo", "ENTERO", "0", ""},
                                {"AfNombre", "CARACTER", "255", ""},
                                {"AfPrevired", "ENTERO", "0", ""},
                                {"AfFondoPension", "DECIMAL", "0", ""},
                                {"AfSeguroInvalidez", "DECIMAL", "0", ""},
                                {"AfComision", "DECIMAL", "0", ""},
                                {"AfRecauda", "ENTERO", "0", ""}
                        };
                        break;
                // AsigFamiliar reuses the AfMes and AfAño names of Afp. They are separate tables,
                // so the names do not clash.
                case "AsigFamiliar":
                        Resp = new string[,] {
                                {"AfMes", "ENTERO", "0", ""},
                                {"AfAño", "ENTERO", "0", ""},
                                {"AfTramo", "ENTERO", "0", ""},
                                {"AfDespePesos", "ENTERO", "0", ""},
                                {"AfHastaPesos", "ENTERO", "0", ""},
                                {"AfValor", "DECIMAL", "0", ""}
                        };
                        break;
                // The five BOOL columns become BIT on SQL Server and INTEGER on Access, and
                // DevBooleano reads either form.
                case "Ccaf":
                        Resp = new string[,] {
                                {"CfCodigo", "ENTERO", "0", ""},
                                {"CfNombre", "CARACTER", "255", ""},
                                {"CfPrevired", "ENTERO", "0", ""},
                                {"CfCredito", "BOOL", "0", ""},
                                {"CfDental", "BOOL", "0", ""},
                                {"CfLeasing", "BOOL", "0", ""},
                                {"CfSeguro", "BOOL", "0", ""},
                                {"CfOtro", "BOOL", "0", ""}
                        };
                        break;
                case "Mutual":
                        Resp = new string[,] {
                                {"MtCodigo", "ENTERO", "0", ""},
                                {"MtNombre", "CARACTER", "255", ""},
                                {"MtPrevired", "ENTERO", "0", ""}
                        };
                        break;
                // Isapre rows are keyed by IsMes and IsAño like Afp, while DatosCbo uses only
                // IsCodigo and IsNombre for its combo.
                case "Isapre":
                        Resp = new string[,] {
                                {"IsMes", "ENTERO", "0", ""},
                                {"IsAño", "ENTERO", "0", ""},
                                {"IsCodigo", "ENTERO", "0", ""},
                                {"IsNombre", "CARACTER", "255", ""},
                                {"IsPrevired", "ENTERO", "0", ""}
                        };
                        break;
                // ImptoGlobal and ImptoUnico fall through to the same list, so both tables are
                // created with identical columns.
                case "ImptoGlobal":
                case "ImptoUnico":
                        Resp = new string[,] {
                                {"IuMes", "ENTERO", "0", ""},
                                {"IuAño", "ENTERO", "0", ""},
                                {"IuTramo", "ENTERO", "0", ""},
                                {"IuDesdeUtm", "DECIMAL", "0", ""},
                                {"IuHastaUtm", "DECIMAL", "0", ""},
                                {"IuFactor", "DECIMAL", "0", ""},
                                {"IuRebajUtm", "DECIMAL", "0", ""},
                                {"IuDespePesos", "DECIMAL", "0", ""},
                                {"IuHastaPesos", "DECIMAL", "0", ""},
                                {"IuRebajaPesos", "DECIMAL", "0", ""}
                        };
                        break;
                // DatosFijos mixes ENTERO and DECIMAL columns; the DECIMAL ones become FLOAT or
                // DOUBLE, not an exact decimal type.
                case "DatosFijos":
                        Resp = new string[,] {
                                {"DfMes", "ENTERO", "0", ""},
                                {"DfAño", "ENTERO", "0", ""},
                                {"DfUtm", "ENTERO", "0", ""},
                                {"DfIngMinimo", "ENTERO", "0", ""},
                                {"DfTopeImp", "DECIMAL", "0", ""},
                                {"DfTopeImpSc", "DECIMAL", "0", ""},
                                {"DfTopeAhorro", "DECIMAL", "0", ""},
                                {"DfTopeApv", "DECIMAL", "0", ""},
                                {"DfTopeRegAnt", "DECIMAL", "0", ""},
                                {"DfGratZonaNorte", "DECIMAL", "0", ""},
                                {"DfGratZonaNTope", "ENTERO", "0", ""},
                                {"DfGratZonaSur", "DECIMAL", "0", ""},
                                {"DfGratZonaSTope", "ENTERO", "0", ""},
                                {"DfUf", "DECIMAL", "0", ""},
                                {"DfCodSemCorrida", "ENTERO", "0", ""}
                        };
                        break;
                // DatoMensual lists MensAño before MensMes, the reverse of most tables here, and
                // CREATE TABLE keeps that order.
                case "DatoMensual":
                        Resp = new string[,] {
                                {"MensAño", "ENTERO", "0", ""},
                                {"MensMes", "ENTERO", "0", ""},
                                {"MensUf", "DECIMAL", "0", ""},
                                {"MensDolar", "DECIMAL", "0", ""},
                                {"MensUtm", "ENTERO", "0", ""},
                                {"MensIpc", "DECIMAL", "0", ""}
                        };
                        break;
                case "DatosAno":
                        Resp = new string[,] {
                                {"DtAño", "ENTERO", "0", ""},
                                {"DtUta", "DECIMAL", "0", ""}
                        };
                        break;
                case "Cargos":
                        Resp = new string[,] {
                                {"CarCodigo", "ENTERO", "0", ""},
                                {"CarDescripcion", "CARACTER", "255", ""},
                                {"CarIne", "ENTERO", "0", ""}
                        };
                        break;
                // HaberesyDesc has both HdTiempo, an ENTERO, and HdPropDs, a BOOL. CamposEquiv
                // fills HdPropDs from the dbf field HDTIEMPO.
                case "HaberesyDesc":
                        Resp = new string[,] {
                                {"HdCodigo", "ENTERO", "0", ""},
                                {"HdDescripcion", "CARACTER", "255", ""},
                                {"HdTipo", "ENTERO", "0", ""},
                                {"HdCtaContable", "ENTERO", "0", ""},
                                {"HdCcaf", "ENTERO", "0", ""},
                                {"HdTributable", "BOOL", "0", ""},
                                {"HdSemCorr", "BOOL", "0", ""},
                                {"HdTiempo", "ENTERO", "0", ""},
                                {"HdPropDs", "BOOL", "0", ""}
                        };
                        break;
                // MovArrendatarios has an MaPago column that MovPropietarios lacks; apart from
                // that, the two lists differ only in their Ma and Mp prefixes.
                case "MovArrendatarios":
                        Resp = new string[,] {
                                {"MaAño", "ENTERO", "0", ""},
                                {"MaMes", "ENTERO", "0", ""},
                                {"MaCodPropiedad", "CARACTER", "255", ""},
                                {"MaRutProp", "ENTERO", "0", ""},
                                {"MaRutArrend", "ENTERO", "0", ""},
                                {"MaTipoMov", "ENTERO", "0", ""},
                                {"MaCodMov", "ENTERO", "0", ""},
                                {"MaFecha", "FECHA", "0", ""},
                                {"MaDebe", "NUMEROLARGO", "0", ""},
                                {"MaHaber", "NUMEROLARGO", "0", ""},
                                {"MaPago", "NUMEROLARGO", "0", ""},
                                {"MaDesc", "CARACTER", "255", ""}
                        };
                        break;
                case "MovPropietarios":
                        Resp = new string[,] {
                                {"MpAño", "ENTERO", "0", ""},
                                {"MpMes", "ENTERO", "0", ""},
                                {"MpCodPropiedad", "CARACTER", "255", ""},
                                {"MpRutProp", "ENTERO", "0", ""},
                                {"MpRutArrend", "ENTERO", "0", ""},
                                {"MpTipoMov", "ENTERO", "0", ""},
                                {"MpCodMov", "ENTERO", "0", ""},
                                {"MpFecha", "FECHA", "0", ""},
                                {"MpDebe", "NUMEROLARGO", "0", ""},
                                {"MpHaber", "NUMEROLARGO", "0", ""},
                                {"MpDesc", "CARACTER", "255", ""}
                        };
                        break;
                // SaldoArrendatarios and SaldoPropietarios differ only in their fourth column,
                // SaRutArrenda versus SaRutPropiet.
                case "SaldoArrendatarios":
                        Resp = new string[,] {
                                {"SaMes", "ENTERO", "0", ""},
                                {"SaAño", "ENTERO", "0", ""},
                                {"SaPropiedad", "CARACTER", "255", ""},
                                {"SaRutArrenda", "ENTERO", "0", ""},
                                {"SaAnterior", "NUMEROLARGO", "0", ""},
                                {"SaCargos", "NUMEROLARGO", "0", ""},
                                {"SaAbonos", "NUMEROLARGO", "0", ""},
                                {"SaFinal", "NUMEROLARGO", "0", ""}
                        };
                        break;
                case "SaldoPropietarios":
                        Resp = new string[,] {
                                {"SaMes", "ENTERO", "0", ""},
                                {"SaAño", "ENTERO", "0", ""},
                                {"SaPropiedad", "CARACTER", "255", ""},
                                {"SaRutPropiet", "ENTERO", "0", ""},
                                {"SaAnterior", "NUMEROLARGO", "0", ""},
                                {"SaCargos", "NUMEROLARGO", "0", ""},
                                {"SaAbonos", "NUMEROLARGO", "0", ""},
                                {"SaFinal", "NUMEROLARGO", "0", ""}
                        };
                        break;
                // Avales links a PrCodigo text key, also found in Propiedades, to two ENTERO
                // columns.
                case "Avales":
                        Resp = new string[,] {
                                {"PrCodigo", "CARACTER", "255", ""},
                                {"PrRutArrendatario", "ENTERO", "0", ""},
                                {"PrRutAval", "ENTERO", "0", ""}
                        };
                        break;
                case "Contactos":
                        Resp = new string[,] {
                                {"ConRut", "ENTERO", "0", ""},
                                {"ConSuc", "CARACTER", "255", ""},
                                {"ConCargo", "CARACTER", "255", ""},
                                {"ConNombre", "CARACTER", "255", ""},
                                {"ConTelefono1", "CARACTER", "255", ""},
                                {"ConTelefono2", "CARACTER", "255", ""},
                                {"ConCelular1", "CARACTER", "255", ""},
                                {"ConCelular2", "CARACTER", "255", ""},
                                {"ConCorreo1", "CARACTER", "255", ""},
                                {"ConCorreo2", "CARACTER", "255", ""}
                        };
                        break;
                case "Sucursal":
                        Resp = new string[,] {
                                {"SucRut", "ENTERO", "0", ""},
                                {"SucCodigo", "CARACTER", "255", ""},
                                {"SucNombre", "CARACTER", "255", ""},
                                {"SucCalle", "CARACTER", "255", ""},
                                {"SucNumero", "CARACTER", "255", ""},
                                {"SucOficina", "CARACTER", "255", ""},
                                {"SucComunaCodigo", "CARACTER", "255", ""},
                                {"SucComunaNombre", "CARACTER", "255", ""},
                                {"SucCiudadCodigo", "CARACTER", "255", ""},
                                {"SucCiudadNombre", "CARACTER", "255", ""},
                                {"SucEncargadoCompra", "CARACTER", "255", ""},
                                {"SucEncargadoCTelefono", "CARACTER", "255", ""},
                                {"SucEncargadoCCelular", "CARACTER", "255", ""},
                                {"SucEncargadoCCorreo", "CARACTER", "255", ""}
                        };
                        break;
                case "Bancos":
                        Resp = new string[,] {
                                {"BcCodigo", "ENTERO", "0", ""},
                                {"BcNombre", "CARACTER", "255", ""}
                        };
                        break;
                // Autorizaciones has no numeric key, and its Aut flag is a BOOL, so it becomes BIT
                // or INTEGER.
                case "Autorizaciones":
                        Resp = new string[,] {
                                {"Usuario", "CARACTER", "255", ""},
                                {"Nodo", "CARACTER", "255", ""},
                                {"Aut", "BOOL", "0", ""}
                        };
                        break;
                // Ciudad and Comuna use the column pairs Ciudad/Nombre and Comuna/Nombre, the same
                // pairs DatosCbo returns for their combos, with CARACTER codes.
                case "Ciudad":
                        Resp = new string[,] {
                                {"Ciudad", "CARACTER", "255", ""},
                                {"Nombre", "CARACTER", "255", ""}
                        };
                        break;
                case "Comuna":
                        Resp = new string[,] {
                                {"Comuna", "CARACTER", "255", ""},
                                {"Nombre", "CARACTER", "255", ""}
                        };
                        break;
                // PCTSALDOS holds twelve PCTDE and twelve PCTHA columns numbered 01 to 12, all
                // NUMEROLARGO.
                case "PCTSALDOS":
                        Resp = new string[,] {
                                {"PctEmpresa", "ENTERO", "0", ""},
                                {"PctAño", "ENTERO", "0", ""},
                                {"PCTCODI", "ENTERO", "0", ""},
                                {"PCTCCOS", "ENTERO", "0", ""},
                                {"PCTTIPO", "ENTERO", "0", ""},
                                {"PCTDE01", "NUMEROLARGO", "0", ""},
                                {"PCTDE02", "NUMEROLARGO", "0", ""},
                                {"PCTDE03", "NUMEROLARGO", "0", ""},
                                {"PCTDE04", "NUMEROLARGO", "0", ""},
                                {"PCTDE05", "NUMEROLARGO", "0", ""},
                                {"PCTDE06", "NUMEROLARGO", "0", ""},
                                {"PCTDE07", "NUMEROLARGO", "0", ""},
                                {"PCTDE08", "NUMEROLARGO", "0", ""},
                                {"PCTDE09", "NUMEROLARGO", "0", ""},
                                {"PCTDE10", "NUMEROLARGO", "0", ""},
                                {"PCTDE11", "NUMEROLARGO", "0", ""},
                                {"PCTDE12", "NUMEROLARGO", "0", ""},
                                {"PCTHA01", "NUMEROLARGO", "0", ""},
                                {"PCTHA02", "NUMEROLARGO", "0", ""},
                                {"PCTHA03", "NUMEROLARGO", "0", ""},
                                {"PCTHA04", "NUMEROLARGO", "0", ""},
                                {"PCTHA05", "NUMEROLARGO", "0", ""},
                                {"PCTHA06", "NUMEROLARGO", "0", ""},
                                {"PCTHA07", "NUMEROLARGO", "0", ""},
                                {"PCTHA08", "NUMEROLARGO", "0", ""},
                                {"PCTHA09", "NUMEROLARGO", "0", ""},
                                {"PCTHA10", "NUMEROLARGO", "0", ""},
                                {"PCTHA11", "NUMEROLARGO", "0", ""},
                                {"PCTHA12", "NUMEROLARGO", "0", ""}
                        };
                        break;
                // Comprobantes mixes NUMEROLARGO and DECIMAL amounts with two FECHA columns, and
                // the FECHA columns get no default.
                case "Comprobantes":
                        Resp = new string[,] {
                                {"cbtEmpresa", "ENTERO", "0", ""},
                                {"cbtAño", "ENTERO", "0", ""},
                                {"cbtTipo", "ENTERO", "0", ""},
                                {"cbtNumero", "ENTERO", "0", ""},
                                {"cbtLinea", "ENTERO", "0", ""},
                                {"cbtCuenta", "ENTERO", "0", ""},
                                {"cbtCcosto", "ENTERO", "0", ""},
                                {"cbtRut", "ENTERO", "0", ""},
                                {"cbtDocum", "NUMEROLARGO", "0", ""},
                                {"cbtFechaEmi", "FECHA", "0", ""},
                                {"cbtFechaVen", "FECHA", "0", ""},
                                {"cbtNombre", "CARACTER", "255", ""},
                                {"cbtGlosa", "CARACTER", "255", ""},
                                {"cbtGlosaGral", "CARACTER", "255", ""},
                                {"cbtDebe", "NUMEROLARGO", "0", ""},
                                {"cbtHaber", "NUMEROLARGO", "0", ""},
                                {"cbtDebeUf", "DECIMAL", "0", ""},
                                {"cbtHaberUf", "DECIMAL", "0", ""},
                                {"cbtValorUf", "DECIMAL", "0", ""}
                        };
                        break;
                case "CONSOLIDADO":
                        Resp = new string[,] {
                                {"CONNOMBRE", "CARACTER", "255", ""},
                                {"CONRUT", "ENTERO", "0", ""}
                        };
                        break;
                // Besides Ano and Mes, Cm has thirteen DECIMAL columns, Mes01 to Mes13.
                case "Cm":
                        Resp = new string[,] {
                                {"Ano", "ENTERO", "0", ""},
                                {"Mes", "ENTERO", "0", ""},
                                {"Mes01", "DECIMAL", "0", ""},
                                {"Mes02", "DECIMAL", "0", ""},
                                {"Mes03", "DECIMAL", "0", ""},
                                {"Mes04", "DECIMAL", "0", ""},
                                {"Mes05", "DECIMAL", "0", ""},
                                {"Mes06", "DECIMAL", "0", ""},
                                {"Mes07", "DECIMAL", "0", ""},
                                {"Mes08", "DECIMAL", "0", ""},
                                {"Mes09", "DECIMAL", "0", ""},
                                {"Mes10", "DECIMAL", "0", ""},
                                {"Mes11", "DECIMAL", "0", ""},
                                {"Mes12", "DECIMAL", "0", ""},
                                {"Mes13", "DECIMAL", "0", ""}
                        };
                        break;
                case "AFijoConf":
                        Resp = new string[,] {
                                {"AfCliente", "ENTERO", "0", ""},
                                {"AfEmpresa", "ENTERO", "0", ""},
                                {"AfCuenta", "ENTERO", "0", ""},
                                {"AfDeprec", "ENTERO", "0", ""},
                                {"AfDepAcum", "ENTERO", "0", ""},
                                {"AfCmCta", "ENTERO", "0", ""},
                                {"AfCmDep", "ENTERO", "0", ""},
                                {"AfSeDepr", "ENTERO", "0", ""}
                        };
                        break;
                case "Ipc":
                        Resp = new string[,] {
                                {"IpcAño", "ENTERO", "0", ""},
                                {"IpcMes", "ENTERO", "0", ""},
                                {"IpcVal", "DECIMAL", "0", ""},
                                {"IpcUf", "DECIMAL", "0", ""},
                                {"IpcUs", "DECIMAL", "0", ""},
                                {"IpcEu", "DECIMAL", "0", ""}
                        };
                        break;
                // Fut extends the PCTSALDOS layout with PctCliente and twelve PCTPT columns, and
                // it has no PCTTIPO.
                case "Fut":
                        Resp = new string[,] {
                                {"PctCliente", "ENTERO", "0", ""},
                                {"PctEmpresa", "ENTERO", "0", ""},
                                {"PctAño", "ENTERO", "0", ""},
                                {"PCTCODI", "ENTERO", "0", ""},
                                {"PCTCCOS", "ENTERO", "0", ""},
                                {"PCTDE01", "NUMEROLARGO", "0", ""},
                                {"PCTDE02", "NUMEROLARGO", "0", ""},
                                {"PCTDE03", "NUMEROLARGO", "0", ""},
                                {"PCTDE04", "NUMEROLARGO", "0", ""},
                                {"PCTDE05", "NUMEROLARGO", "0", ""},
                                {"PCTDE06", "NUMEROLARGO", "0", ""},
                                {"PCTDE07", "NUMEROLARGO", "0", ""},
                                {"PCTDE08", "NUMEROLARGO", "0", ""},
                                {"PCTDE09", "NUMEROLARGO", "0", ""},
                                {"PCTDE10", "NUMEROLARGO", "0", ""},
                                {"PCTDE11", "NUMEROLARGO", "0", ""},
                                {"PCTDE12", "NUMEROLARGO", "0", ""},
                                {"PCTHA01", "NUMEROLARGO", "0", ""},
                                {"PCTHA02", "NUMEROLARGO", "0", ""},
                                {"PCTHA03", "NUMEROLARGO", "0", ""},
                                {"PCTHA04", "NUMEROLARGO", "0", ""},
                                {"PCTHA05", "NUMEROLARGO", "0", ""},
                                {"PCTHA06", "NUMEROLARGO", "0", ""},
                                {"PCTHA07", "NUMEROLARGO", "0", ""},
                                {"PCTHA08", "NUMEROLARGO", "0", ""},
                                {"PCTHA09", "NUMEROLARGO", "0", ""},
                                {"PCTHA10", "NUMEROLARGO", "0", ""},
                                {"PCTHA11", "NUMEROLARGO", "0", ""},
                                {"PCTHA12", "NUMEROLARGO", "0", ""},
                                {"PCTPT01", "NUMEROLARGO", "0", ""},
                                {"PCTPT02", "NUMEROLARGO", "0", ""},
                                {"PCTPT03", "NUMEROLARGO", "0", ""},
                                {"PCTPT04", "NUMEROLARGO", "0", ""},
                                {"PCTPT05", "NUMEROLARGO", "0", ""},
                                {"PCTPT06", "NUMEROLARGO", "0", ""},
                                {"PCTPT07", "NUMEROLARGO", "0", ""},
                                {"PCTPT08", "NUMEROLARGO", "0", ""},
                                {"PCTPT09", "NUMEROLARGO", "0", ""},
                                {"PCTPT10", "NUMEROLARGO", "0", ""},
                                {"PCTPT11", "NUMEROLARGO", "0", ""},
                                {"PCTPT12", "NUMEROLARGO", "0", ""}
                        };
                        break;
                // PPTO keeps only the key columns of Fut, without PctCliente, plus its twelve
                // PCTPT columns.
                case "PPTO":
                        Resp = new string[,] {
                                {"PctEmpresa", "ENTERO", "0", ""},
                                {"PctAño", "ENTERO", "0", ""},
                                {"PCTCODI", "ENTERO", "0", ""},
                                {"PCTCCOS", "ENTERO", "0", ""},
                                {"PCTPT01", "NUMEROLARGO", "0", ""},
                                {"PCTPT02", "NUMEROLARGO", "0", ""},
                                {"PCTPT03", "NUMEROLARGO", "0", ""},
                                {"PCTPT04", "NUMEROLARGO", "0", ""},
                                {"PCTPT05", "NUMEROLARGO", "0", ""},
                                {"PCTPT06", "NUMEROLARGO", "0", ""},
                                {"PCTPT07", "NUMEROLARGO", "0", ""},
                                {"PCTPT08", "NUMEROLARGO", "0", ""},
                                {"PCTPT09", "NUMEROLARGO", "0", ""},
                                {"PCTPT10", "NUMEROLARGO", "0", ""},
                                {"PCTPT11", "NUMEROLARGO", "0", ""},
                                {"PCTPT12", "NUMEROLARGO", "0", ""}
                        };
                        break;
                // Personal has 55 columns, of which Nacionalidad, SegCesantia, SegCes11Años and
                // SueEmpre are BOOL. PerCliente, PerEmpresa, PerMes, PerAño and Rut also lead
                // PerVariable, MovPersonal and HaberesyDescVar.
                case "Personal":
                        Resp = new string[,] {
                                {"PerCliente", "ENTERO", "0", ""},
                                {"PerEmpresa", "ENTERO", "0", ""},
                                {"PerMes", "ENTERO", "0", ""},
                                {"PerAño", "ENTERO", "0", ""},
                                {"Rut", "ENTERO", "0", ""},
                                {"Dv", "CARACTER", "255", ""},
                                {"ApPat", "CARACTER", "255", ""},
                                {"ApMat", "CARACTER", "255", ""},
                                {"Nombres", "CARACTER", "255", ""},
                                {"FInicio", "FECHA", "0", ""},
                                {"FNacim", "FECHA", "0", ""},
                                {"FTermino", "FECHA", "0", ""},
                                {"CargoCodigo", "ENTERO", "0", ""},
                                {"CcCodigo", "ENTERO", "0", ""},
                                {"EstadoCivilCodigo", "ENTERO", "0", ""},
                                {"Sexo", "ENTERO", "0", ""},
                                {"TipoSueldo", "ENTERO", "0", ""},
                                {"Direcion", "CARACTER", "255", ""},
                                {"Numero", "CARACTER", "255", ""},
                                {"Oficina", "CARACTER", "255", ""},
                                {"ComunaCod", "CARACTER", "255", ""},
                                {"CiudadCod", "CARACTER", "255", ""},
                                {"Fono", "CARACTER", "255", ""},
                                {"Celular", "CARACTER", "255", ""},
                                {"ContratoCodigo", "ENTERO", "0", ""},
                                {"Nacionalidad", "BOOL", "0", ""},
                                {"NacionalNomb", "CARACTER", "255", ""},
                                {"FomaPago", "ENTERO", "0", ""},
                                {"Banco", "ENTERO", "0", ""},
                                {"CtaBancaria", "NUMEROLARGO", "0", ""},
                                {"TipoCtaBancaria", "ENTERO", "0", ""},
                                {"Sueldo", "ENTERO", "0", ""},
                                {"GratiTipo", "ENTERO", "0", ""},
                                {"GratiValor", "ENTERO", "0", ""},
                                {"Movilizacion", "ENTERO", "0", ""},
                                {"Colacion", "ENTERO", "0", ""},
                                {"CfNormal", "ENTERO", "0", ""},
                                {"CfInvalida", "ENTERO", "0", ""},
                                {"CfMaternal", "ENTERO", "0", ""},
                                {"CfSueldo", "ENTERO", "0", ""},
                                {"Jubilado", "ENTERO", "0", ""},
                                {"AfpCod", "ENTERO", "0", ""},
                                {"IsaCodigo", "ENTERO", "0", ""},
                                {"PactadoCodigo", "ENTERO", "0", ""},
                                {"PactadoVAlor", "DECIMAL", "0", ""},
                                {"SegCesantia", "BOOL", "0", ""},
                                {"SegCesantiaCod", "ENTERO", "0", ""},
                                {"SegCes11Años", "BOOL", "0", ""},
                                {"ApvTipo", "ENTERO", "0", ""},
                                {"ApvInstituc", "ENTERO", "0", ""},
                                {"ApvValor", "DECIMAL", "0", ""},
                                {"DepConvenido", "ENTERO", "0", ""},
                                {"GratZona", "ENTERO", "0", ""},
                                {"AfpAhorro", "ENTERO", "0", ""},
                                {"SueEmpre", "BOOL", "0", ""}
                        };
                        break;
                // In PerVariable, the six day and hour counts from DiasTrab to HorasExDgo plus
                // DiasScHab and DiasScDgo are DECIMAL, and all later columns are ENTERO.
                case "PerVariable":
                        Resp = new string[,] {
                                {"PerCliente", "ENTERO", "0", ""},
                                {"PerEmpresa", "ENTERO", "0", ""},
                                {"PerMes", "ENTERO", "0", ""},
                                {"PerAño", "ENTERO", "0", ""},
                                {"Rut", "ENTERO", "0", ""},
                                {"DiasTrab", "DECIMAL", "0", ""},
                                {"Horasextra", "DECIMAL", "0", ""},
                                {"hora100", "DECIMAL", "0", ""},
                                {"HorasAtr", "DECIMAL", "0", ""},
                                {"HorasDgo", "DECIMAL", "0", ""},
                                {"HorasExDgo", "DECIMAL", "0", ""},
                                {"DiasScHab", "DECIMAL", "0", ""},
                                {"DiasScDgo", "DECIMAL", "0", ""},
                                {"Bonos", "ENTERO", "0", ""},
                                {"OtrosI", "ENTERO", "0", ""},
                                {"FamRet", "ENTERO", "0", ""},
                                {"Anticipos", "ENTERO", "0", ""},
                                {"Indemn", "ENTERO", "0", ""},
                                {"Vacaciones", "ENTERO", "0", ""},
                                {"Desahucio", "ENTERO", "0", ""},
                                {"Sueldo", "ENTERO", "0", ""},
                                {"HEnormal", "ENTERO", "0", ""},
                                {"HE100", "ENTERO", "0", ""},
                                {"HrsDgo", "ENTERO", "0", ""},
                                {"HrsExDgo", "ENTERO", "0", ""},
                                {"Gratif", "ENTERO", "0", ""},
                                {"OtrosImp", "ENTERO", "0", ""},
                                {"Hatraso", "ENTERO", "0", ""},
                                {"TotImpon", "ENTERO", "0", ""},
                                {"OtHdImp", "ENTERO", "0", ""},
                                {"AsigFam", "ENTERO", "0", ""},
                                {"Movilizacion", "ENTERO", "0", ""},
                                {"Colacion", "ENTERO", "0", ""},
                                {"OtrosNoImp", "ENTERO", "0", ""},
                                {"OtHdNiNt", "ENTERO", "0", ""},
                                {"OtHdNiTr", "ENTERO", "0", ""},
                                {"TotalGan", "ENTERO", "0", ""},
                                {"Afp", "ENTERO", "0", ""},
                                {"AfpAhorro", "ENTERO", "0", ""},
                                {"Isapre", "ENTERO", "0", ""},
                                {"AdicIsapre", "ENTERO", "0", ""},
                                {"Pactado", "ENTERO", "0", ""},
                                {"ImptoUnico", "ENTERO", "0", ""},
                                {"OtrosDesc", "ENTERO", "0", ""},
                                {"OtDescHd", "ENTERO", "0", ""},
                                {"TotDesc", "ENTERO", "0", ""},
                                {"Apago", "ENTERO", "0", ""},
                                {"ImponAfp", "ENTERO", "0", ""},
                                {"ImponSc", "ENTERO", "0", ""},
                                {"ImponInd", "ENTERO", "0", ""},
                                {"TotTribu", "ENTERO", "0", ""},
                                {"SinvBase", "ENTERO", "0", ""},
                                {"DepConv", "ENTERO", "0", ""},
                                {"Apv", "ENTERO", "0", ""},
                                {"ScApTrab", "ENTERO", "0", ""},
                                {"ScApEmpl", "ENTERO", "0", ""},
                                {"Sinvalidez", "ENTERO", "0", ""},
                                {"Prestamos", "ENTERO", "0", ""}
                        };
                        break;
                // MovPersonal stores Movdesde and Movhasta as FECHA, with no default.
                case "MovPersonal":
                        Resp = new string[,] {
                                {"PerCliente", "ENTERO", "0", ""},
                                {"PerEmpresa", "ENTERO", "0", ""},
                                {"PerMes", "ENTERO", "0", ""},
                                {"PerAño", "ENTERO", "0", ""},
                                {"Rut", "ENTERO", "0", ""},
                                {"Movtipo", "ENTERO", "0", ""},
                                {"Movdesde", "FECHA", "0", ""},
                                {"Movhasta", "FECHA", "0", ""},
                                {"MovSubsi", "ENTERO", "0", ""}
                        };
                        break;
                // HaberesyDescVar repeats HdCodigo, HdDescripcion, HdTipo and HdTiempo from
                // HaberesyDesc next to the per-period key columns.
                case "HaberesyDescVar":
                        Resp = new string[,] {
                                {"PerCliente", "ENTERO", "0", ""},
                                {"PerEmpresa", "ENTERO", "0", ""},
                                {"PerMes", "ENTERO", "0", ""},
                                {"PerAño", "ENTERO", "0", ""},
                                {"Rut", "ENTERO", "0", ""},
                                {"HdCodigo", "ENTERO", "0", ""},
                                {"HdDescripcion", "CARACTER", "255", ""},
                                {"HdTipo", "ENTERO", "0", ""},
                                {"HdTiempo", "ENTERO", "0", ""},
                                {"HdMoneda", "ENTERO", "0", ""},
                                {"HdMonto1", "DECIMAL", "0", ""},
                                {"HdMonto", "DECIMAL", "0", ""},
                                {"HdDesde", "ENTERO", "0", ""},
                                {"HdHasta", "ENTERO", "0", ""},
                                {"HdBase", "ENTERO", "0", ""}
                        };
                        break;
                // Contrato holds the only CARACTERLARGO column, ConTexto, which becomes
                // VARCHAR(MAX) or LONGCHAR.
                case "Contrato":
                        Resp = new string[,] {
                                {"Concodi", "CARACTER", "255", ""},
                                {"Condesc", "CARACTER", "255", ""},
                                {"ConPunto", "ENTERO", "0", ""},
                                {"ConPDesc", "CARACTER", "255", ""},
                                {"ConTexto", "CARACTERLARGO", "0", ""}
                        };
                        break;
                // CentroCosto supplies CcCodigo and CcNombre, the pair DatosCbo returns for
                // CentroCosto and that LlenaCtaCc uses outside dbf mode.
                case "CentroCosto":
                        Resp = new string[,] {
                                {"CcCodigo", "ENTERO", "0", ""},
                                {"CcNombre", "CARACTER", "255", ""}
                        };
                        break;
                // After the first four columns come many columns named L plus four digits. All of
                // them are NUMEROLARGO except L1077 and L0115, which are DECIMAL, and L0750, which
                // is CARACTER.
                case "Ivas":
                        Resp = new string[,] {
                                {"IvaEmpresa", "ENTERO", "0", ""},
                                {"IvaMes", "ENTERO", "0", ""},
                                {"IvaAño", "ENTERO", "0", ""},
                                {"IvaUtm", "DECIMAL", "0", ""},
                                {"L0585", "NUMEROLARGO", "0", ""},
                                {"L0020", "NUMEROLARGO", "0", ""},
                                {"L0586", "NUMEROLARGO", "0", ""},
                                {"L0142", "NUMEROLARGO", "0", ""},
                                {"L0731", "NUMEROLARGO", "0", ""},
                                {"L0732", "NUMEROLARGO", "0", ""},
                                {"L0714", "NUMEROLARGO", "0", ""},
                                {"L0715", "NUMEROLARGO", "0", ""},
                                {"L0515", "NUMEROLARGO", "0", ""},
                                {"L0587", "NUMEROLARGO", "0", ""},
                                {"L0720", "NUMEROLARGO", "0", ""},
                                {"L0503", "NUMEROLARGO", "0", ""},
                                {"L0502", "NUMEROLARGO", "0", ""},
                                {"L0763", "NUMEROLARGO", "0", ""},
                                {"L0764", "NUMEROLARGO", "0", ""},
                                {"L0716", "NUMEROLARGO", "0", ""},
                                {"L0717", "NUMEROLARGO", "0", ""},
                                {"L0110", "NUMEROLARGO", "0", ""},
                                {"L0111", "NUMEROLARGO", "0", ""},
                                {"L0758", "NUMEROLARGO", "0", ""},
                                {"L0759", "NUMEROLARGO", "0", ""},
                                {"L0512", "NUMEROLARGO", "0", ""},
                                {"L0513", "NUMEROLARGO", "0", ""},
                                {"L0509", "NUMEROLARGO", "0", ""},
                                {"L0510", "NUMEROLARGO", "0", ""},
                                {"L0708", "NUMEROLARGO", "0", ""},
                                {"L0709", "NUMEROLARGO", "0", ""},
                                {"L0733", "NUMEROLARGO", "0", ""},
                                {"L0734", "NUMEROLARGO", "0", ""},
                                {"L0516", "NUMEROLARGO", "0", ""},
                                {"L0517", "NUMEROLARGO", "0", ""},
                                {"L0500", "NUMEROLARGO", "0", ""},
                                {"L0501", "NUMEROLARGO", "0", ""},
                                {"L0154", "NUMEROLARGO", "0", ""},
                                {"L0518", "NUMEROLARGO", "0", ""},
                                {"L0713", "NUMEROLARGO", "0", ""},
                                {"L0738", "NUMEROLARGO", "0", ""},
                                {"L0739", "NUMEROLARGO", "0", ""},
                                {"L0740", "NUMEROLARGO", "0", ""},
                                {"L0741", "NUMEROLARGO", "0", ""},
                                {"L0538", "NUMEROLARGO", "0", ""},
                                {"L0511", "NUMEROLARGO", "0", ""},
                                {"L0514", "NUMEROLARGO", "0", ""},
                                {"L0564", "NUMEROLARGO", "0", ""},
                                {"L0521", "NUMEROLARGO", "0", ""},
                                {"L0566", "NUMEROLARGO", "0", ""},
                                {"L0560", "NUMEROLARGO", "0", ""},
                                {"L0584", "NUMEROLARGO", "0", ""},
                                {"L0562", "NUMEROLARGO", "0", ""},
                                {"L0519", "NUMEROLARGO", "0", ""},
                                {"L0520", "NUMEROLARGO", "0", ""},
                                {"L0761", "NUMEROLARGO", "0", ""},
                                {"L0762", "NUMEROLARGO", "0", ""},
                                {"L0765", "NUMEROLARGO", "0", ""},
                                {"L0766", "NUMEROLARGO", "0", ""},
                                {"L0524", "NUMEROLARGO", "0", ""},
                                {"L0525", "NUMEROLARGO", "0", ""},
                                {"L0527", "NUMEROLARGO", "0", ""},
                                {"L0528", "NUMEROLARGO", "0", ""},
                                {"L0531", "NUMEROLARGO", "0", ""},
                                {"L0532", "NUMEROLARGO", "0", ""},
                                {"L0534", "NUMEROLARGO", "0", ""},
                                {"L0535", "NUMEROLARGO", "0", ""},
                                {"L0536", "NUMEROLARGO", "0", ""},
                                {"L0553", "NUMEROLARGO", "0", ""},
                                {"L0504", "NUMEROLARGO", "0", ""},
                                {"L0593", "NUMEROLARGO", "0", ""},
                                {"L0594", "NUMEROLARGO", "0", ""},
                                {"L0592", "NUMEROLARGO", "0", ""},
                                {"L0539", "NUMEROLARGO", "0", ""},
                                {"L0718", "NUMEROLARGO", "0", ""},
                                {"L0164", "NUMEROLARGO", "0", ""},
                                {"L0730", "NUMEROLARGO", "0", ""},
                                {"L0742", "NUMEROLARGO", "0", ""},
                                {"L0743", "NUMEROLARGO", "0", ""},
                                {"L0127", "NUMEROLARGO", "0", ""},
                                {"L0729", "NUMEROLARGO", "0", ""},
                                {"L0744", "NUMEROLARGO", "0", ""},
                                {"L0745", "NUMEROLARGO", "0", ""},
                                {"L0544", "NUMEROLARGO", "0", ""},
                                {"L0523", "NUMEROLARGO", "0", ""},
                                {"L0712", "NUMEROLARGO", "0", ""},
                                {"L0757", "NUMEROLARGO", "0", ""},
                                {"L0537", "NUMEROLARGO", "0", ""},
                                {"L0077", "NUMEROLARGO", "0", ""},
                                {"L1077", "DECIMAL", "0", ""},
                                {"L0089", "NUMEROLARGO", "0", ""},
                                {"L0760", "NUMEROLARGO", "0", ""},
                                {"L0050", "NUMEROLARGO", "0", ""},
                                {"L0048", "NUMEROLARGO", "0", ""},
                                {"L0151", "NUMEROLARGO", "0", ""},
                                {"L0153", "NUMEROLARGO", "0", ""},
                                {"L0054", "NUMEROLARGO", "0", ""},
                                {"L0056", "NUMEROLARGO", "0", ""},
                                {"L0588", "NUMEROLARGO", "0", ""},
                                {"L0589", "NUMEROLARGO", "0", ""},
                                {"L0750", "CARACTER", "255", ""},
                                {"L0030", "NUMEROLARGO", "0", ""},
                                {"L0563", "NUMEROLARGO", "0", ""},
                                {"L0115", "DECIMAL", "0", ""},
                                {"L0068", "NUMEROLARGO", "0", ""},
                                {"L0062", "NUMEROLARGO", "0", ""},
                                {"L0565", "NUMEROLARGO", "0", ""},
                                {"L0120", "NUMEROLARGO", "0", ""},
                                {"L0542", "NUMEROLARGO", "0", ""},
                                {"L0122", "NUMEROLARGO", "0", ""},
                                {"L0123", "NUMEROLARGO", "0", ""},
                                {"L0700", "NUMEROLARGO", "0", ""},
                                {"L0701", "NUMEROLARGO", "0", ""},
                                {"L0702", "NUMEROLARGO", "0", ""},
                                {"L0711", "NUMEROLARGO", "0", ""},
                                {"L0703", "NUMEROLARGO", "0", ""},
                                {"L0066", "NUMEROLARGO", "0", ""},
                                {"L0152", "NUMEROLARGO", "0", ""},
                                {"L0070", "NUMEROLARGO", "0", ""},
                                {"L0595", "NUMEROLARGO", "0", ""},
                                {"L0091", "NUMEROLARGO", "0", ""},
                                {"L0092", "NUMEROLARGO", "0", ""},
                                {"L0093", "NUMEROLARGO", "0", ""},
                                {"L0094", "NUMEROLARGO", "0", ""},
                                {"L0529", "NUMEROLARGO", "0", ""},
                                {"L0530", "NUMEROLARGO", "0", ""},
                                {"L0409", "NUMEROLARGO", "0", ""},
                                {"L0522", "NUMEROLARGO", "0", ""},
                                {"L0526", "NUMEROLARGO", "0", ""},
                                {"L0113", "NUMEROLARGO", "0", ""},
                                {"L0028", "NUMEROLARGO", "0", ""},
                                {"L0548", "NUMEROLARGO", "0", ""},
                                {"L0540", "NUMEROLARGO", "0", ""},
                                {"L0541", "NUMEROLARGO", "0", ""},
                                {"L0549", "NUMEROLARGO", "0", ""},
                                {"L0550", "NUMEROLARGO", "0", ""},
                                {"L0577", "NUMEROLARGO", "0", ""},
                                {"L0032", "NUMEROLARGO", "0", ""},
                                {"L0150", "NUMEROLARGO", "0", ""},
                                {"L0146", "NUMEROLARGO", "0", ""},
                                {"L0752", "NUMEROLARGO", "0", ""},
                                {"L0545", "NUMEROLARGO", "0", ""},
                                {"L0546", "NUMEROLARGO", "0", ""},
                                {"L0710", "NUMEROLARGO", "0", ""},
                                {"L0602", "NUMEROLARGO", "0", ""},
                                {"L0575", "NUMEROLARGO", "0", ""},
                                {"L0576", "NUMEROLARGO", "0", ""},
                                {"L0574", "NUMEROLARGO", "0", ""},
                                {"L0033", "NUMEROLARGO", "0", ""},
                                {"L0580", "NUMEROLARGO", "0", ""},
                                {"L0149", "NUMEROLARGO", "0", ""},
                                {"L0582", "NUMEROLARGO", "0", ""},
                                {"L0085", "NUMEROLARGO", "0", ""},
                                {"L0753", "NUMEROLARGO", "0", ""},
                                {"L0754", "NUMEROLARGO", "0", ""},
                                {"L0551", "NUMEROLARGO", "0", ""},
                                {"L0559", "NUMEROLARGO", "0", ""},
                                {"L0508", "NUMEROLARGO", "0", ""},
                                {"L0533", "NUMEROLARGO", "0", ""},
                                {"L0552", "NUMEROLARGO", "0", ""},
                                {"L0603", "NUMEROLARGO", "0", ""},
                                {"L0507", "NUMEROLARGO", "0", ""},
                                {"L0506", "NUMEROLARGO", "0", ""},
                                {"L0556", "NUMEROLARGO", "0", ""},
                                {"L0557", "NUMEROLARGO", "0", ""},
                                {"L0558", "NUMEROLARGO", "0", ""},
                                {"L0543", "NUMEROLARGO", "0", ""},
                                {"L0573", "NUMEROLARGO", "0", ""},
                                {"L0598", "NUMEROLARGO", "0", ""},
                                {"L0039", "NUMEROLARGO", "0", ""},
                                {"L0554", "NUMEROLARGO", "0", ""},
                                {"L0736", "NUMEROLARGO", "0", ""},
                                {"L0597", "NUMEROLARGO", "0", ""},
                                {"L0555", "NUMEROLARGO", "0", ""},
                                {"L0596", "NUMEROLARGO", "0", ""},
                                {"L0725", "NUMEROLARGO", "0", ""},
                                {"L0737", "NUMEROLARGO", "0", ""},
                                {"L0727", "NUMEROLARGO", "0", ""},
                                {"L0704", "NUMEROLARGO", "0", ""},
                                {"L0705", "NUMEROLARGO", "0", ""},
                                {"L0706", "NUMEROLARGO", "0", ""},
                                {"L0160", "NUMEROLARGO", "0", ""},
                                {"L0161", "NUMEROLARGO", "0", ""},
                                {"L0570", "NUMEROLARGO", "0", ""},
                                {"L0126", "NUMEROLARGO", "0", ""},
                                {"L0128", "NUMEROLARGO", "0", ""},
                                {"L0571", "NUMEROLARGO", "0", ""},
                                {"L0572", "NUMEROLARGO", "0", ""},
                                {"L0568", "NUMEROLARGO", "0", ""},
                                {"L0590", "NUMEROLARGO", "0", ""},
                                {"L0547", "NUMEROLARGO", "0", ""},
                                {"L0728", "NUMEROLARGO", "0", ""},
                                {"L0707", "NUMEROLARGO", "0", ""},
                                {"L0073", "NUMEROLARGO", "0", ""},
                                {"L0130", "NUMEROLARGO", "0", ""},
                                {"L0591", "NUMEROLARGO", "0", ""}
                        };
                        break;
                // RESUIVA uses upper-case column names and holds one DECIMAL value per key.
                case "RESUIVA":
                        Resp = new string[,] {
                                {"IVARUT", "ENTERO", "0", ""},
                                {"IVAAÑO", "ENTERO", "0", ""},
                                {"IVAMES", "ENTERO", "0", ""},
                                {"IVA062", "DECIMAL", "0", ""}
                        };
                        break;
                case "UltimaCta":
                        Resp = new string[,] {
                                {"UltEmpresa", "ENTERO", "0", ""},
                                {"UltCliente", "ENTERO", "0", ""},
                                {"UltCompra", "ENTERO", "0", ""},
                                {"UltVenta", "ENTERO", "0", ""},
                                {"UltHonorarios", "ENTERO", "0", ""}
                        };
                        break;
                // Clientes supplies CRut and CNombreRs, the pair DevSqlLike substitutes for this
                // table. CRut is ENTERO, so a code search matches a number through LIKE.
                case "Clientes":
                        Resp = new string[,] {
                                {"CCiudadCodigo", "CARACTER", "255", ""},
                                {"CComunaCodigo", "CARACTER", "255", ""},
                                {"CRut", "ENTERO", "0", ""},
                                {"CDv", "CARACTER", "255", ""},
                                {"CNombreRs", "CARACTER", "255", ""},
                                {"CApMaterno", "CARACTER", "255", ""},
                                {"CApPaterno", "CARACTER", "255", ""},
                                {"CGiro", "CARACTER", "255", ""},
                                {"CCalle", "CARACTER", "255", ""},
                                {"CNumero", "CARACTER", "255", ""},
                                {"COficina", "CARACTER", "255", ""},
                                {"CVilla", "CARACTER", "255", ""},
                                {"CComunaNombre", "CARACTER", "255", ""},
                                {"CCiudadNombre", "CARACTER", "255", ""},
                                {"CTelefono", "CARACTER", "255", ""},
                                {"CTelefono2", "CARACTER", "255", ""},
                                {"CCelular", "CARACTER", "255", ""},
                                {"CCorreo", "CARACTER", "255", ""},
                                {"CClieProv", "ENTERO", "0", ""},
                                {"CLineaCredito", "NUMEROLARGO", "0", ""},
                                {"CBanco", "ENTERO", "0", ""},
                                {"CBcoCuenta", "CARACTER", "255", ""},
                                {"CCondPago", "CARACTER", "255", ""},
                                {"CHorapago", "CARACTER", "255", ""},
                                {"CFpago", "CARACTER", "255", ""},
                                {"CTipoTipoCta", "CARACTER", "255", ""},
                                {"CEncargadoPago", "CARACTER", "255", ""},
                                {"CEncargadoTelef", "CARACTER", "255", ""},
                                {"CEncargadoTelef2", "CARACTER", "255", ""},
                                {"CEncargadoCelu", "CARACTER", "255", ""},
                                {"CEncargadoCorreo", "CARACTER", "255", ""},
                                {"CBcoComoPaga", "CARACTER", "255", ""},
                                {"CCobrarPorSucursal", "BOOL", "0", ""},
                                {"CbcoSucursal", "CARACTER", "255", ""},
                                {"CFechpago", "CARACTER", "255", ""},
                                {"CDespDias", "CARACTER", "255", ""},
                                {"UltimaCta", "CARACTER", "255", ""}
                        };
                        break;
                // Propiedades mixes FECHA, DECIMAL, ENTERO and text columns, and PrCodigo is the
                // text key that Avales also uses.
                case "Propiedades":
                        Resp = new string[,] {
                                {"PrFecUlreaj", "FECHA", "0", ""},
                                {"PrPrecioAct", "ENTERO", "0", ""},
                                {"PrCodigo", "CARACTER", "255", ""},
                                {"PrDescri", "CARACTER", "255", ""},
                                {"PrTipo", "ENTERO", "0", ""},
                                {"PrCalle", "CARACTER", "255", ""},
                                {"PrNumero", "CARACTER", "255", ""},
                                {"PrOficina", "CARACTER", "255", ""},
                                {"PrBlock", "CARACTER", "255", ""},
                                {"PrVilla", "CARACTER", "255", ""},
                                {"PrComuna", "CARACTER", "255", ""},
                                {"PrCiudad", "CARACTER", "255", ""},
                                {"PrRegion", "CARACTER", "255", ""},
                                {"PrEstado", "ENTERO", "0", ""},
                                {"PrRolSII", "CARACTER", "255", ""},
                                {"PrAvaluo", "NUMEROLARGO", "0", ""},
                                {"PrPagCont", "ENTERO", "0", ""},
                                {"PrSupTot", "ENTERO", "0", ""},
                                {"PrSupConst", "ENTERO", "0", ""},
                                {"PrSupPatio", "ENTERO", "0", ""},
                                {"Prestacionam", "ENTERO", "0", ""},
                                {"PrBodega", "ENTERO", "0", ""},
                                {"PrPisos", "ENTERO", "0", ""},
                                {"PrDormi", "ENTERO", "0", ""},
                                {"PrBaños", "ENTERO", "0", ""},
                                {"PrLivCom", "ENTERO", "0", ""},
                                {"PrRutPropietario", "ENTERO", "0", ""},
                                {"PrPDV", "CARACTER", "255", ""},
                                {"PrNombPro", "CARACTER", "255", ""},
                                {"PrProDiaPago", "ENTERO", "0", ""},
                                {"PrPorcAdmin", "DECIMAL", "0", ""},
                                {"PrRutArrendatario", "ENTERO", "0", ""},
                                {"PrNombArr", "CARACTER", "255", ""},
                                {"PrArrVta", "ENTERO", "0", ""},
                                {"PrMoneda", "ENTERO", "0", ""},
                                {"PrPrecio", "ENTERO", "0", ""},
                                {"PrTipRea", "ENTERO", "0", ""},
                                {"PrPorcRea", "DECIMAL", "0", ""},
                                {"PrArrDiaPago", "ENTERO", "0", ""},
                                {"PrTasaInteres", "DECIMAL", "0", ""},
                                {"PrFormPago", "ENTERO", "0", ""},
                                {"PrFeContrato", "FECHA", "0", ""},
                                {"PrUltiPC", "DECIMAL", "0", ""},
                                {"PrUltLiq", "FECHA", "0", ""},
                                {"Probser1", "CARACTER", "255", ""},
                                {"Probser2", "CARACTER", "255", ""},
                                {"Probser3", "CARACTER", "255", ""},
                                {"PrPesos", "ENTERO", "0", ""}
                        };
                        break;
                        }
                        // A new array is built on every call, so a caller may change the returned
                        // array without affecting later calls.
                        return Resp;
                }
        }
}
