/*
 * Builds combo-box option lists and runs single SQL reads and writes against the engine named in
 * ClassParametros.BaseDatosDefecto: SQL Server through SqlClient, or Access through OleDb. Fixed
 * option lists come from RegCombo, keyed by TbVir names. TablaCombo turns either such a list or a
 * table query into a two-column COD/DES DataTable, and NombresCbo finds a single description
 * through it. SqlGraba composes INSERT, UPDATE and DELETE text that Graba can run, using
 * ConvfechaAno to write dates in each engine's literal form. Execution errors caught inside these
 * methods come back as false or zero, and several catch blocks also copy the exception message
 * into ClassParametros.Mensaje.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security;
using System.Globalization;
using System.Data.SqlClient;
using System.Data.OleDb;

using System.Net.Mail;

using System.Data.Sql;

using System.Net.Sockets;
using System.Security.Principal;
using System.Windows.Forms;
using System.Diagnostics.Eventing;

namespace Zallelio
{
    public partial class ClassBaseDatos
    {
        /// <summary>
        /// Returns the options of a fixed list by scanning DatosCbo for the row whose first element
        /// equals Tabla and copying the rest of that row. For example, "Sexo" gives
        /// {"Masculino","Femenino"}, and an unknown name gives a zero-length array.
        /// </summary>
        public string[] RegCombo(string Tabla)
        {

            string[] Campos= new string[0];
            // Element 0 of each row is the TbVir member name used as the key, and the remaining
            // elements are the options in display order. TablaCombo numbers the options from 1 by
            // position, so inserting or reordering options changes the code each option receives.
            string[][] DatosCbo = new string[][]{
                new string[] { TbVir.ApvTipo.ToString(),"Pesos","Uf","%"},
                new string[] { TbVir.EstCivil.ToString(),"Soltero","Casado"},
                new string[] { TbVir.FormaPago.ToString(),"Efectivo","Cheque","Depósito","Vale Vista","Ef. Servipag"},
                new string[] { TbVir.FormatoContrato.ToString(),"Ver"},
                new string[] { TbVir.TipoContrato.ToString(),"Indefinido","Plazo fijo","Obra"},
                new string[] { TbVir.TipoCotIsapre.ToString(),"Pesos","Uf","7% mas pesos","7% + uf"},
                new string[] { TbVir.TipoCtaBancaria.ToString(),"Corriente","Ahorro","Vista","Rut"},
                new string[] { TbVir.TipoGrat.ToString(),"Legal","Sin Gratif.","Pactada"},
                new string[] { TbVir.TipoSueldo.ToString(),"Por Mes","Por Dia"},
                new string[] { TbVir.Jubilado.ToString(),"No","Si,y no cotiza","Si,y cotiza"},
                new string[] { TbVir.Sexo.ToString(),"Masculino","Femenino"},
                new string[] { TbVir.TipoHabDesc.ToString(),"Imponible","No Imponible","Descuento"},
                new string[] { TbVir.SeInclCcaf.ToString(),"No","Cred.Personales","Conv.Dentales","Leasing Ahorro","Seguro vida","otros","Inp ley 15.386"},
                new string[] { TbVir.Moneda.ToString(),"Pesos","Uf"},
                new string[] { TbVir.MonedaEq.ToString(),"Uf","Us$","Euro"},
                new string[] { TbVir.MesLab.ToString(),"30 dias","Dias del mes"},
                new string[] { TbVir.CalcGrat.ToString(),"Sobre el Sueldo","Sobre total imponible"},
                new string[] { TbVir.CalcHr100.ToString(),"Sobre el Sueldo","Sobre total imponible"},
                new string[] { TbVir.CalcHr50.ToString(),"Sobre el Sueldo","Sobre total imponible"},
                new string[] { TbVir.TipoHd.ToString(),"Permanente","Cuotas","Una sola vez"},
                new string[] { TbVir.MovPerTipo.ToString(),"Contrato Indefinido","Retiro","Subsidios","Permiso sin goce Sueldo","Incorporac. Lugar trabajo","Accidente trabajo","Contrato plazo fijo","Cambio Contr.pzo.fijo a indefinido","Ausentismo","Reliquidac., premio,bono"},
                new string[] { TbVir.GratZona.ToString(),"Sin Grat.Zona","Grat.Zona Norte","Grat.Zona Sur"},
                new string[] { TbVir.IfrsGrupo.ToString(),"Activos corrientes","Activos No Corrientes","Pasivos Corrientes","Pasivos no Corrientes","Patrimonio","Margen Bruto","Operacioneal","Antes Imptos","Resultado Ejercicio"},
                new string[] { TbVir.IfrsFam.ToString(),"Activos","Pasivos","Patrimonio","Resultado"},
                new string[] { TbVir.TipoComprobante.ToString(),"Ingreso","Egreso","Traspaso","Centralizción","Ifrs"},
                new string[] { TbVir.Prioridad.ToString(),"Urgente","Normal","Sin apuro"},
                new string[] { TbVir.EstadoTareas.ToString(),"Pendiente","En proceso","Terminado"},
                new string[] { TbVir.SiiHacer.ToString(),"Traspasar a Libro","Comparar con Libro"},
                new string[] { TbVir.SiiArchDesde.ToString(),"Historial Dte","Creación Libro","Desde Rcv"},
                new string[] { TbVir.SiiTipoArch.ToString(),"Xml","Excel","Csv"},
                new string[] { TbVir.Centralizaciones.ToString(),"Compras","Ventas","Honorarios","Sueldos","ActivoFijo","Pago Clientes","Pago Proveedores","Pago Sueldos","Pago Honorarios","Pago imposiciones","Pago Iva","Apertura"},
                new string[] { TbVir.Libros.ToString(),"Compras","Ventas","Honorarios","Sueldos","Contabilidad"},
                new string[] { TbVir.TipoBol.ToString(),"Por Dia","Cada Una"},
                new string[] { TbVir.Modulos.ToString(),"Compras","Ventas","Honorarios","Sueldos","Contabilidad","Activo Fijo","Fut,Rap,Rai","14 Ter"},
                new string[] { TbVir.TiposUsuarios.ToString(),"Administrador","Usuario"},
                new string[] { TbVir.TipoPropiedad.ToString(),"Casa","Departamento","Bungalow","Parcela","Loc.Comercial"},
                new string[] { TbVir.Estado.ToString(),"Venta","Arriendo","Arrendada","Vendida"},
                new string[] { TbVir.TipoReaj.ToString(),"Mensual","Cada 2 meses","Cada 3 meses","Cada 4 meses","Cada 5 meses","Cada 6 meses","Cada 7 meses","Cada 8 meses","Cada 9 meses","Cada 10 meses","Cada 11 meses","Cada 12 meses"},
                new string[] { TbVir.PagoContr.ToString(),"Propietario","Arrendatario","Zallelio"},
                new string[] { TbVir.CodMovimientos.ToString(),"Canon Arriendo","Luz","Agua","Telefono","Contribuc.","Intereses","Multas","GastosLegales","Dif.IPC","Otros"},
            };

            // This is a linear search where the first matching row wins, and the break below stops
            // the scan as soon as a row matches.
            for (int x = 0; x < DatosCbo.Length; x++)
            {
                // The comparison is ordinal and case-sensitive, so "sexo" does not match the
                // "Sexo" row.
                if (Tabla == DatosCbo[x][0])
                {
                    int Cantidad = DatosCbo[x].Length;
                    // The size is the row length minus one so that the key is dropped. A row
                    // holding only its key would return an empty array.
                    Campos = new string[Cantidad - 1];
                    for (int y = 1; y < Cantidad; y++ )
                    {
                        Campos[y - 1] = DatosCbo[x][y];
                    }
                    break;
                }

            }
            // When no row matches, Campos is still the zero-length array created at the start,
            // never null, so callers can loop over it without checking.
            return Campos;
        }
        //20/05/2014 - Devuelve un datatable con los datos de la tabla
        public DataTable TablaCombo(string Tabla,string Filtro, params object[] Valores)
        {
            // Both sources produce the same two string columns, COD and DES, so a combo can bind
            // to the result the same way whichever source was used.
            DataTable Tbl = new DataTable();
            Tbl.Columns.Add("COD", typeof(string));
            Tbl.Columns.Add("DES", typeof(string));

            string[] CamposCbo= new string[0];
            // If Tabla is a TbVir member name, the options come from RegCombo and not from the
            // database, and in that branch Filtro and Valores are ignored.
            String[] Result = Enum.GetNames(typeof(TbVir));
            if (Result.Contains(Tabla))
            {
                // Llama a definicion de cbo
                CamposCbo = RegCombo(Tabla);
                for (int x = 0; x < CamposCbo.Length; x++)
                {
                    // The code is the 1-based position of the option. For TipoContrato,
                    // "Indefinido" gets "1", "Plazo fijo" gets "2" and "Obra" gets "3".
                    Tbl.Rows.Add((x + 1).ToString(), CamposCbo[x]);
                }
            }
            else
            {

                // Llama a definicion de datos de cbo
                CamposCbo = DatosCbo(Tabla);
                // Construye sql de datos de tabla combo
                StringBuilder Sql = new StringBuilder("SELECT ");
                // Filtro is concatenated directly after the table name, so it must begin with a
                // space or be empty. With DatosCbo giving {"Cod","Nom"} on SQL Server and Filtro "
                // WHERE Cod=@p0", the text is "SELECT Cod,RTRIM(Nom) AS Nom FROM T WHERE Cod=@p0
                // ORDER BY Nom". The alias keeps the original column name so that the loop below
                // can read the column by that name.
                Sql.Append(CamposCbo[0] + "," + Trimc() + "(" + CamposCbo[1] + ") AS " + CamposCbo[1] + " FROM " + Tabla + Filtro + " ORDER BY "+CamposCbo[1]);
                // Valores goes to TablaConFiltro together with the SQL text. NombresCbo relies on
                // this to supply the value for @p0.
                DataTable Dt = TablaConFiltro(Tabla, Sql.ToString(), Valores);

                for (int x = 0; x < Dt.Rows.Count; x++)
                {
                    // Both values are converted with ToString, so a DBNull code or description
                    // becomes an empty string.
                    Tbl.Rows.Add(Dt.Rows[x][CamposCbo[0]].ToString(), Dt.Rows[x][CamposCbo[1]].ToString());
                }
            }
            return Tbl;
        }
        /// <summary>
        /// Returns the trim function name to use in SQL text: RTRIM when the engine is SqlServer,
        /// and TRIM for Access or any other value.
        /// </summary>
        private string Trimc()
        {
            string sTrimc = "TRIM";
            switch (ClassParametros.BaseDatosDefecto)
            {
                case "SqlServer":
                    sTrimc = "RTRIM";
                    break;
            }
            return sTrimc;
        }
        /// <summary>
        /// Looks up one description. It finds the type of the code column, builds a WHERE clause
        /// that fits that type, gets the matching rows through TablaCombo, and then picks the row
        /// whose COD text equals Busca. It returns an empty string when no row matches.
        /// </summary>
        public string NombresCbo(string Tbl, string Busca)
        {
            string Nombre = "";
            string[] CamposCbo = DatosCbo(Tbl);

            // Obtiene tipo de dato de campo Codigo dependiendo de base  de datos
            ClassBaseDatos ObjBD = new ClassBaseDatos();
            // Int32 is the default when the table is not found or has no such column, which sends
            // Busca through the numeric parameter branch below.
            string TipoDato = "System.Int32";
            if (ObjBD.SiExisteTabla(Tbl, ObjBD.TablasBaseDatos(true)))
            {
                // One row is enough here because only the column schema, and not the data, is used
                // to read the code column's .NET type.
                DataTable DtCol = ObjBD.TablaConFiltro(Tbl, "Select top 1 * from " + Tbl);
                DataColumnCollection Col = DtCol.Columns;
                if (Col.Contains(CamposCbo[0]))
                {
                    TipoDato = Col[Col.IndexOf(CamposCbo[0])].DataType.ToString();
                }
            }

            // The filter begins with a space because TablaCombo appends it right after the table
            // name.
            StringBuilder Filtro = new StringBuilder(" WHERE "+CamposCbo[0]+"=");
            object[] Valores = new object[0];
            double Num;
            switch (TipoDato)
            {
                case "System.String": // Caracter
                    // Single quotes are doubled, so O'Brien becomes 'O''Brien', and a null Busca
                    // becomes ''.
                    Filtro.Append("'" + (Busca ?? "").Replace("'", "''") + "'");
                    break;

                case "System.DateTime": // Fecha
                    // Access date literals are wrapped in #, while other engines get a quoted
                    // string. Convert.ToDateTime throws a FormatException on text that is not a
                    // date, and that exception is not caught here.
                    if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
                    {
                        Filtro.Append("#" + ConvfechaAno((Convert.ToDateTime(Busca))) + "#");
                    }
                    else
                    {
                        Filtro.Append("'" + ConvfechaAno((Convert.ToDateTime(Busca))) + "'");
                    }
                    break;

                case "System.Int32":
                case "System.Int64":
                case "System.Double":
                case "System.Decimal":
                    // Codigo como parametro; un texto que no es numero no es ningun codigo
                    Filtro.Append("@p0");
                    // double.TryParse uses the current culture, so "12" becomes 12.0. The DBNull
                    // value makes the comparison in SQL yield no row.
                    Valores = new object[] { double.TryParse(Busca, out Num) ? (object)Num : DBNull.Value };
                    break;
            }
            // Obtiene datos que contiene
            DataTable Dt = TablaCombo(Tbl, Filtro.ToString(), Valores);

            // Va a buscar descripcion en codigo
            DataRow[] CodAlt = Dt.Select("COD='" + (Busca ?? "").Replace("'", "''") + "'");
            if (CodAlt.Length > 0)
            {
                // Only the first matching row is used, and its description is trimmed.
                Nombre = CodAlt[0]["DES"].ToString().Trim();
            }

            return Nombre;
        }

        /// <summary>
        /// Picks a business class by the Tabla name, sets its key from Busqueda, loads it, and
        /// reads its name property. Convert.ToInt32 throws on text that is not a number or that is
        /// outside the Int32 range. Any Tabla value other than the three handled ones returns an
        /// empty string.
        /// </summary>
        public string Nombres(string Tabla,string Busqueda){
            string Nombre = "";

            // Mantiene los nombre de personas relacionadas con objetos
            StringBuilder SqlStr = new StringBuilder("SELECT ");

            switch (Tabla)
            {
                case "Clientes":
                    ClassClientes ObjCli = new ClassClientes();
                                ObjCli.C_CRut = Convert.ToInt32(Busqueda);
                                ObjCli.RecuperaDatos();
                                Nombre = ObjCli.Rs_;
                                break;
                case "Empresas":
                                ClassEmpresas ObjEmp = new ClassEmpresas();
                                ObjEmp.EmRut_ = Convert.ToInt32(Busqueda);
                                ObjEmp.RecuperaDatos();
                                Nombre = ObjEmp.EmRs_;
                                break;
                case "PLCUENT":
                                ClassPlanCuentas ObjPc = new ClassPlanCuentas(false);
                                ObjPc.c_PCTCODI = Convert.ToInt32(Busqueda);
                                ObjPc.Recupera();
                                // Of the three cases, only the plan de cuentas name is trimmed.
                                Nombre = ObjPc.c_PCTNOMB.Trim();
                                break;
            }
            return Nombre;
        }


        // Emtrega cantidad de registros sengun sql indicado
        public bool ExisteRegistro(string Sql)
        {
            // Al revez, si devuelve true = si existe; devuelve false=> no existe
            bool Si=true;
            // Sql must return a number in the first column of the first row, as "SELECT COUNT(*)
            // FROM ..." does. ExecuteScalar returns null when there are no rows, and
            // Convert.ToInt32(null) gives 0.
            int Cantidad = 0;
            // Construye string de conexion y ejecuta la instrucción SQL
            if(ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString())
            {
                // For SQL Server this method uses ConexionDefecto, while Graba and EliminaRegistro
                // use ConexionSqlServer.
                SqlConnection Conexion = new SqlConnection(ClassParametros.ConexionDefecto);
                SqlCommand Sqlins = new SqlCommand(Sql, Conexion);
                // Open is called before the try block, so a failure to connect propagates to the
                // caller instead of returning false.
                Conexion.Open();
                try
                {
                    Cantidad = Convert.ToInt32(Sqlins.ExecuteScalar());
                }
                catch(Exception ex)
                {
                    // A failed query, or a DBNull result that makes Convert throw, leaves Cantidad
                    // at 0, so the method returns false with the message stored.
                    ClassParametros.Mensaje = ex.Message;
                }
                Conexion.Close();

            }
            else if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
            {
                OleDbConnection Conexion = new OleDbConnection(ClassParametros.ConexionDefecto);
                OleDbCommand Sqlins = new OleDbCommand(Sql, Conexion );
                Conexion.Open();
                try
                {
                    Cantidad = Convert.ToInt32(Sqlins.ExecuteScalar());
                }
                catch {}
                Conexion.Close();
            }
            // Any nonzero count, including a negative one, is treated as existing.
            if (Cantidad == 0)
            {
                // Pone falso
                Si = false;
            }

            //Pone en Informe
            ClassParametros.InformeFinanzas = new string[] {Cantidad.ToString(), ""};

            return Si;
        }

        // Cuando se llena un datatable  lo que no trae nada lo deja querado null esta rutina lo pone en cero
        /*******************************************************************************************************************/
        public void LlenaCeroNulo(string[] Campos, int Fila, ref DataTable Tabla,bool Todos)
        {
            if (Todos)
            {
                Fila = 0;
                for (int x = 0; x < Tabla.Rows.Count; x++)
                {
                    for (int y = 0; y < Campos.Length; y++)
                    {
                        if ((Tabla.Rows[x][Campos[y]] == DBNull.Value))
                        {
                            Tabla.Rows[x][Campos[y]] = 0;
                        }
                    }
                }
            }
            else
            {
                for (int y = 0; y < Campos.Length; y++)
                {
                    if ((Tabla.Rows[Fila][Campos[y]] == DBNull.Value))
                    {
                        Tabla.Rows[Fila][Campos[y]] = 0;
                    }
                }
            }
        }

        /*******************************************************************************************************************/
        public bool EliminaRegistro(string Tabla, string Were)
        {
            bool Result = true;
            Subruti Sr = new Subruti();
            // Asks Subruti.SqlGraba for the DELETE text, passing an empty field array because a
            // delete writes no values and Were as the condition.
            StringBuilder Sql = new StringBuilder(Sr.SqlGraba(Tabla, new string[1, 0], TipoGrabacion.DELETE.ToString(), Were,false));
            // Construye string de conexion y ejecuta la instrucción SQL
            if (ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString())
            {
                // For SQL Server the connection comes from ConexionSqlServer, and for Access it
                // comes from ConexionDefecto.
                SqlConnection Conexion = new SqlConnection(ClassParametros.ConexionSqlServer);
                SqlCommand Sqlins = new SqlCommand("", Conexion);
                Conexion.Open();
                try
                {
                    Sqlins.CommandText = Sql.ToString();
                    Sqlins.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // On failure the method returns false and stores the message. If
                    // BaseDatosDefecto matches neither engine, nothing runs and true is returned.
                    Result = false;
                    ClassParametros.Mensaje = ex.Message;
                }
                Conexion.Close();
            }
            else if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
            {
                OleDbConnection Conexion = new OleDbConnection(ClassParametros.ConexionDefecto);
                OleDbCommand Sqlins = new OleDbCommand("", Conexion);
                Conexion.Open();
                try
                {
                    Sqlins.CommandText = Sql.ToString();
                    Sqlins.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Result = false;
                    ClassParametros.Mensaje = ex.Message;
                }
                Conexion.Close();
            }

            return Result;
        }
        /// <summary>
        /// Runs one statement inside a transaction. It commits on success, and on any exception it
        /// returns false, keeps the message and attempts a rollback. Like EliminaRegistro, it
        /// returns true without running anything when the engine is neither SqlServer nor Access.
        /// </summary>
        public bool Graba(string Sql)
        {
            bool Result = true;
            // Construye string de conexion y ejecuta la instrucción SQL
            if (ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString())
            {
                SqlConnection Conexion1 = new SqlConnection(ClassParametros.ConexionSqlServer);
                SqlCommand Sqlins = new SqlCommand("", Conexion1);
                Conexion1.Open();
                // The command must be bound to the transaction before it executes, because on a
                // connection with an open transaction a command without that binding is rejected
                // by SqlClient.
                SqlTransaction Trans = Conexion1.BeginTransaction();
                Sqlins.Transaction = Trans ;
                
                try
                {
                    Sqlins.CommandText = Sql.ToString();
                    Sqlins.ExecuteNonQuery();
                    // Commit sits inside the try block, so a failed commit also produces false and
                    // a rollback attempt.
                    Trans.Commit();
                }
                catch (Exception ex)
                {
                    Result = false;
                    ClassParametros.Mensaje = ex.Message;
                    try
                    {
                        // Errors from the rollback are swallowed so that Mensaje keeps the
                        // original error and not the rollback error.
                        Trans.Rollback();
                    }
                    catch { }
                }
                Conexion1.Close();
            }
            else if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
            {
                OleDbConnection Conexion = new OleDbConnection(ClassParametros.ConexionDefecto);
                OleDbCommand Sqlins = new OleDbCommand("", Conexion);
                Conexion.Open();
                OleDbTransaction Trans = Conexion.BeginTransaction();
                Sqlins.Transaction = Trans;
                try
                {
                    Sqlins.CommandText = Sql.ToString();

                    Sqlins.ExecuteNonQuery();

                    Trans.Commit();

                }
                catch (Exception ex)
                {
                    Result = false;
                    ClassParametros.Mensaje = ex.Message;
                    try
                    {
                        Trans.Rollback();
                    }
                    catch { }
                }
                Conexion.Close();
            }

            return Result;
        }

        // Para agregar // Hay que llamarlo despues de dejar normales los valores // sDatos[ng,0]=NombreCampo,sDatos[ng,1]=ValorCampo,sDatos[ng,2]=TpoCampo C(Caracter),N(Numerico),F(Fecha),B(Boleano)
        public string SqlGraba(string Tabla, string[,] Datos, string Tipo, string Were, bool SqlServer)
        {
            string Cadena = "";
            StringBuilder Sql = new StringBuilder();
            StringBuilder Val = new StringBuilder();
            TextInfo myTI = new CultureInfo("es-CL", false).TextInfo;

            // Graba los Datos
            DateTime TestFecha = new DateTime();
            switch (Tipo)
            {
                case "INSERT":
                    Sql.Append("INSERT INTO " + Tabla + "( ");
                    Val.Append(" VALUES(");
                    for (int x = 0; x < Datos.GetLength(0); x++)
                    {
                        Sql.Append(Datos[x, 0]);
                        switch (Datos[x, 2])
                        {
                            case "Numero":
                                // Numbers are written unquoted, with the comma decimal separator
                                // turned into a dot, so "1,5" becomes 1.5.
                                Val.Append(Datos[x, 1].Replace(",", "."));

                                break;
                            case "Caracter":
                                Val.Append("'" + Datos[x, 1].Replace("'", "''") + "'");
                                break;
                            case "Boleano":
                                // "True" becomes 1 and "False" becomes 0. Text such as "1" or "si"
                                // makes Convert.ToBoolean throw a FormatException.
                                Val.Append((Convert.ToInt32(Convert.ToBoolean(Datos[x, 1]))).ToString());
                                break;

                            case "Fecha":
                                TestFecha = new DateTime(1900, 1, 1);
                                // A value that does not parse as a date, including an empty
                                // string, is written as the literal 1900-01-01 and not as NULL.
                                if (DateTime.TryParse(Datos[x, 1], out TestFecha))
                                {

                                    if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
                                    {
                                        Val.Append("#" + ConvfechaAno((Convert.ToDateTime(Datos[x, 1]))) + "#");
                                    }
                                    else
                                    {
                                        Val.Append("'" + ConvfechaAno((Convert.ToDateTime(Datos[x, 1]))) + "'");
                                    }
                                }
                                else
                                {
                                    if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
                                    {
                                        Val.Append("#1900-01-01#");
                                    }
                                    else
                                    {
                                        Val.Append("'1900-01-01'");
                                    }

                                }

                                break;
                        }
                        // The closing parentheses are added after the last field and commas after
                        // each of the others, so the field list and the value list stay aligned.
                        if ((x + 1) == Datos.GetLength(0))
                        {
                            Sql.Append(")");
                            Val.Append(")");
                        }
                        else
                        {
                            Sql.Append(",");
                            Val.Append(",");
                        }
                    }


                    break;



                case "UPDATE":
                    Sql.Append("UPDATE " + Tabla + " SET ");
                    for (int x = 0; x < Datos.GetLength(0); x++)
                    {
                        Sql.Append(Datos[x, 0] + "=");
                        switch (Datos[x, 2])
                        {
                            case "Numero":
                                Sql.Append(Datos[x, 1].Replace(",", "."));
                                break;
                            case "Caracter":
                                Sql.Append("'" + Datos[x, 1].Replace("'", "''") + "'");
                                break;
                            case "Boleano":
                                Sql.Append((Convert.ToInt32(Convert.ToBoolean(Datos[x, 1]))).ToString());
                                break;

                            case "Fecha":
                                if (DateTime.TryParse(Datos[x, 1], out TestFecha))
                                {
                                    // In UPDATE, a valid date is single-quoted for every engine,
                                    // in the form ConvfechaAno returns.
                                    Sql.Append("'" + ConvfechaAno((Convert.ToDateTime(Datos[x, 1]))) + "'");
                                }
                                else
                                {
                                    Sql.Append("'1900-01-01'");
                                }
                                break;
                        }
                        if ((x + 1) == Datos.GetLength(0))
                        {
                        }
                        else
                        {
                            Sql.Append(",");
                        }

                    }

                    // Were must hold the whole clause, keyword included, such as "WHERE Id=5".
                    // Text of two characters or fewer adds no condition, so the statement applies
                    // to every row, and a null Were throws.
                    if (Were.Length > 2)
                    {
                        Sql.Append(" " + Were); // Campo="+ ValorCampo + " "
                    }

                    break;

                case "DELETE":
                    Sql.Append("DELETE FROM  " + Tabla);
                    if (Were.Length > 2)
                    {

                        Sql.Append(" " + Were); // Campo="+ ValorCampo + " "
                    }
                    break;
            }
            Cadena = Sql.ToString() + Val.ToString();
            return Cadena;
        }
        // Ahora graba todo sin especificar campos
        public void LlenaCeroNuloTodo(ref DataTable Dt)
        {
            // Numeric columns with null values get 0 and string columns get an empty string.
            // Columns of other types, such as DateTime or Boolean, keep their nulls.
            DataColumnCollection Dcc = Dt.Columns;
            string Tipo = "";
            for (int x = 0; x < Dt.Rows.Count; x++)
            {
                for (int y = 0; y < Dcc.Count; y++)
                {
                    Tipo = Dcc[y].DataType.ToString();
                    switch (Dcc[y].DataType.ToString())
                    {
                        case "System.Decimal":
                        case "System.Int32":
                        case "System.Int64":
                        case "System.Double":
                            if (Dt.Rows[x][Dcc[y].ColumnName] == DBNull.Value)
                            {
                                Dt.Rows[x][Dcc[y].ColumnName] = 0;
                            }
                            break;

                        case "System.String":
                            if (Dt.Rows[x][Dcc[y].ColumnName] == DBNull.Value)
                            {
                                Dt.Rows[x][Dcc[y].ColumnName] = "";
                            }
                            break;
                    }
                }
            }

        }
        /// <summary>
        /// Formatea la fecha entregada
        /// </summary>
        public string ConvfechaAno(DateTime Fecha)
        {
            string Dia, Mes, Ano, Hora;
            string Resultado = "";
            Dia = Fecha.Day.ToString().PadLeft(2, Convert.ToChar("0"));
            Mes = Fecha.Month.ToString().PadLeft(2, Convert.ToChar("0"));
            Ano = Fecha.Year.ToString();
            Hora = Fecha.ToLongTimeString();
            //02/11/2014 - formato en sql server
            if (ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString())
            {
                // SQL Server gets yyyyMMdd and other engines get yyyy-MM-dd, so 5 March 2014
                // becomes "20140305" or "2014-03-05". The time of day is dropped in both forms.
                Resultado = Ano + Mes + Dia;
            }
            else
            {
                Resultado = Ano + "-" + Mes + "-" + Dia;
            }
            return Resultado;

        }

        /// <summary>
        /// Devuelve el folio maximo de acuerdo a la tabla y where
        /// </summary>
        public int Folio(string Tabla, string WereF)
        {
            // Resultado stays 0 when the query fails. That includes an empty table, where MAX
            // returns NULL and Convert.ToInt32(DBNull) throws.
            int Resultado = 0;
            StringBuilder SqlStr = new StringBuilder("SELECT MAX(");

            //09/02/2015 - dependiendo de la tabla entrega un campo u otro
            if (Tabla == Tablas.LIBROCOMPRAS.ToString() || Tabla == Tablas.LibroHonorarios.ToString() || Tabla == Tablas.LIBROVENTAS.ToString())
            {
                SqlStr.Append("FacFolio)");
            }
            else if (Tabla == Tablas.OC.ToString())
            {
                SqlStr.Append("FacNumero)");
            }

            // WereF follows the table name after a space and must include its own WHERE keyword,
            // or be empty.
            SqlStr.Append(" FROM " + Tabla + " " + WereF);
            if (ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString())
            {
                SqlConnection SqlConexion = new SqlConnection(ClassParametros.ConexionDefecto);
                SqlCommand SqlCmd = new SqlCommand(SqlStr.ToString(), SqlConexion);
                SqlConexion.Open();
                try
                {
                    Resultado = Convert.ToInt32(SqlCmd.ExecuteScalar());
                }
                catch(Exception ex)
                {
                    ClassParametros.Mensaje = ex.Message;
                }
                SqlConexion.Close();
            }
            else if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
            {
                OleDbConnection SqlConexion = new OleDbConnection(ClassParametros.ConexionDefecto);
                OleDbCommand SqlCmd = new OleDbCommand(SqlStr.ToString(), SqlConexion);
                SqlConexion.Open();
                try
                {
                    Resultado = Convert.ToInt32(SqlCmd.ExecuteScalar());
                }
                catch { }
                SqlConexion.Close();
            }


            return Resultado;
        }

        // Esto devuelve el formato que viene en la instruccion sql  /*******************************************************************************************************************/
        public string[,] DevFormatoDg(string Tabla)
        {
            // Each row is [field, "Código", format], with "n" for the first combo field (the code)
            // and "c" for the others. This overload has room for exactly two fields, the code and
            // the description.
            string[,] Dfg = new string[2, 3];

            string[] CamposCbo = DatosCbo(Tabla);

            for (int x = 0; x < CamposCbo.Length; x++)
            {
                Dfg[x, 0] = CamposCbo[x];
                Dfg[x, 1] = "Código";
                if (x == 0)
                {
                    Dfg[x, 2] = "n";
                }
                else
                {
                    Dfg[x, 2] = "c";
                }
            }


            return Dfg;
        }
        // Esto devuelve el formato que viene en la instruccion sql  /*******************************************************************************************************************/
        public string[,] DevFormatoDg(string Tabla, DataTable Dt)
        {
            // Here there is one row per column of Dt, and the rows after the combo fields stay
            // null.
            string[,] Dfg = new string[Dt.Columns.Count, 3];

            string[] CamposCbo = DatosCbo(Tabla);


            for (int x = 0; x < CamposCbo.Length; x++)
            {
                Dfg[x, 0] = CamposCbo[x];
                Dfg[x, 1] = "Código";
                if (x == 0)
                {
                    Dfg[x, 2] = "n";
                }
                else
                {
                    Dfg[x, 2] = "c";
                }


            }


            return Dfg;
        }
    }
}
