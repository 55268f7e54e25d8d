/*
 * Stores and loads rows of the Sucursal table, keyed by SucRut together with SucCodigo, through
 * string fields that default to empty. Graba asks ExisteRegistro whether the keyed row exists,
 * which leaves InsUpd and Were set. It then builds the statement with Subruti.SqlGraba from
 * ISqlStr and runs it in a transaction on an OleDb or a SQL Server connection, chosen by
 * ClassParametros.BaseDatosDefecto. WereLlena builds the WHERE clause that ExisteRegistro,
 * Elimina, Recupera and RecuperaDt rely on. Recupera loads one row into SucDt and the fields,
 * while RecuperaDt lists every row sharing a SucRut into SucDtTodos.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Zallelio
{
    public class ClassSucursal
    {
        /// <summary>
        /// Table name used by every query and statement here.
        /// </summary>
        String Tabla = "Sucursal";


        private Int32 SucRut;
        private String SucCodigo = "";
        private String SucNombre = "";
        private String SucCalle = "";
        private String SucNumero = "";
        private String SucOficina = "";
        private String SucComunaCodigo = "";
        private String SucComunaNombre = "";
        private String SucCiudadCodigo = "";
        private String SucCiudadNombre = "";
        private String SucEncargadoCompra = "";
        private String SucEncargadoCTelefono = "";
        private String SucEncargadoCCelular = "";
        private String SucEncargadoCCorreo = "";
        /// <summary>
        /// InsUpd and Were carry the kind of write and the WHERE clause into statements built
        /// later. Were is rebuilt by every method that uses it.
        /// </summary>
        private String InsUpd;
        private String Were;
        /// <summary>
        /// SucDt holds the single-row result of Recupera, and SucDtTodos holds the list from
        /// RecuperaDt. Both start null.
        /// </summary>
        private DataTable SucDt; 
        private DataTable SucDtTodos; 

        public System.Data.DataTable S_SucDt
        {
            get { return SucDt; }
            set { SucDt = value; }
        }
        public System.Data.DataTable S_SucDtTodos
        {
            get { return SucDtTodos; }
            set { SucDtTodos = value; }
        }

        public int S_SucRut 
        {
            get { return SucRut; }
            set { SucRut = value; }
        }

        public String S_SucCodigo 
        {
            get { return SucCodigo; }
            set { SucCodigo = value; }
        }

        public String S_SucNombre 
        {
            get { return SucNombre; }
            set { SucNombre = value; }
        }

        public String S_SucCalle 
        {
            get { return SucCalle; }
            set { SucCalle = value; }
        }

        public String S_SucNumero
        {
            get { return SucNumero; }
            set { SucNumero = value; }
        }

        public String S_SucOficina
        {
            get { return SucOficina; }
            set { SucOficina = value; }
        }

        public String S_SucComunaCodigo
        {
            get { return SucComunaCodigo; }
            set { SucComunaCodigo = value; }
        }

        public String S_SucComunaNombre
        {
            get { return SucComunaNombre; }
            set { SucComunaNombre = value; }
        }

        public String S_SucCiudadCodigo
        {
            get { return SucCiudadCodigo; }
            set { SucCiudadCodigo = value; }
        }

        public String S_SucCiudadNombre
        {
            get { return SucCiudadNombre; }
            set { SucCiudadNombre = value; }
        }

        public String S_SucEncargadoCompra
        {
            get { return SucEncargadoCompra; }
            set { SucEncargadoCompra = value; }
        }

        public String S_SucEncargadoCTelefono
        {
            get { return SucEncargadoCTelefono; }
            set { SucEncargadoCTelefono = value; }
        }

        public String S_SucEncargadoCCelular
        {
            get { return SucEncargadoCCelular; }
            set { SucEncargadoCCelular = value; }
        }

        public String S_SucEncargadoCCorreo
        {
            get { return SucEncargadoCCorreo; }
            set { SucEncargadoCCorreo = value; }
        }


        /// <summary>
        /// Saves the current fields as an insert or an update inside a transaction. On an error
        /// during execute or commit, it rolls back, shows the error in a message box and returns
        /// false. When BaseDatosDefecto names neither Access nor SqlServer, nothing is executed and
        /// true is returned.
        /// </summary>
        public Boolean Graba()
        {
            bool Exito = true;
            ExisteRegistro();

            Subruti u = new Subruti();

            StringBuilder SQl = new StringBuilder();

            if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
            {
                OleDbConnection adoConn = new OleDbConnection(ClassParametros.ConexionDefecto);
                OleDbCommand SqlComm = new OleDbCommand("", adoConn);

                // The Access branch calls the four-argument form of SqlGraba, while the SQL Server
                // branch passes true as a fifth argument.
                SQl.Append(u.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were));
                // Opening the connection happens outside the try, so a failure to connect
                // propagates to the caller instead of returning false.
                adoConn.Open();
                OleDbTransaction objTrans = adoConn.BeginTransaction();
                SqlComm.Transaction = objTrans;

                try
                {
                    SqlComm.CommandText = SQl.ToString();
                    SqlComm.ExecuteNonQuery();
                    objTrans.Commit();
                }
                catch (Exception ex)
                {
                    Exito = false;
                    try
                    {
                        // In this branch a failed rollback is reported first, then the original
                        // error.
                        objTrans.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        System.Windows.Forms.MessageBox.Show(ex2.Message);
                    }
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                adoConn.Close();
            }
            else if (ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString())
            {

                SqlConnection SqlConn = new SqlConnection(ClassParametros.ConexionSqlServer);
                SqlCommand SqlComm = new SqlCommand("", SqlConn);

                // The SQL Server branch follows the same flow, but here the original error is
                // shown before any rollback error.
                StringBuilder strSQL = new StringBuilder(u.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));

                SqlConn.Open();
                SqlTransaction objTrans = SqlConn.BeginTransaction();
                SqlComm.Transaction = objTrans;

                try
                {
                    SqlComm.CommandText = strSQL.ToString();
                    SqlComm.ExecuteNonQuery();
                    objTrans.Commit();
                }
                catch (Exception ex)
                {
                    Exito = false;
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    try
                    {
                        objTrans.Rollback();
                    }
                    catch (Exception ex2)
                    {
                        System.Windows.Forms.MessageBox.Show(ex2.Message);
                    }
                }
                SqlConn.Close();

            }

            return Exito;
        }
        /// <summary>
        /// With SoloUno true, the filter matches both SucRut and SucCodigo and so targets one row.
        /// With false, it matches SucRut only and selects every row sharing that SucRut. The code's
        /// quotes are doubled to keep it one literal.
        /// </summary>
        private void WereLlena(Boolean SoloUno)
        {
            if (SoloUno)
            {
                this.Were = " WHERE SucRut=" + SucRut.ToString() + " AND SucCodigo='" + (SucCodigo ?? "").Replace("'", "''") + "'";
            }
            else{
                this.Were = " WHERE SucRut=" + SucRut.ToString();
            }
        }

        
        /// <summary>
        /// Decides between insert and update for Graba. With no keyed row it sets INSERT and clears
        /// Were. Otherwise it sets UPDATE with the same two-key filter that WereLlena(true) builds.
        /// Returns the chosen kind.
        /// </summary>
        private String ExisteRegistro()
        {
            WereLlena(true);

            ClassBaseDatos ClBd = new ClassBaseDatos();
            if (!ClBd.ExisteRegistro("SELECT COUNT(*) FROM " + Tabla + Were))
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                this.Were = " WHERE SucRut=" + SucRut.ToString() + " AND SucCodigo='" + (SucCodigo ?? "").Replace("'", "''") + "'";
            }

            return InsUpd;

        }

        /// <summary>
        /// Builds name, value and CampoTipo type rows for all fourteen columns. The string fields
        /// start as empty strings, but if a property setter assigned null, ToString would throw
        /// here.
        /// </summary>
        private String[,] ISqlStr(String Cual)
        {
            String[,] Campos = new String[1, 0];

            Subruti u = new Subruti();
            String[,] CamposTela1 =
           {
               {"SucRut",SucRut.ToString() , u.CampoTipo(SucRut.GetType().ToString()) },
               {"SucCodigo",SucCodigo.ToString() , u.CampoTipo(SucCodigo.GetType().ToString()) },
               {"SucNombre",SucNombre.ToString() , u.CampoTipo(SucNombre.GetType().ToString()) },
               {"SucCalle",SucCalle.ToString() , u.CampoTipo(SucCalle.GetType().ToString()) },
               {"SucNumero",SucNumero.ToString() , u.CampoTipo(SucNumero.GetType().ToString()) },
               {"SucOficina",SucOficina.ToString() , u.CampoTipo(SucOficina.GetType().ToString()) },
               {"SucComunaCodigo",SucComunaCodigo.ToString() , u.CampoTipo(SucComunaCodigo.GetType().ToString()) },
               {"SucComunaNombre",SucComunaNombre.ToString() , u.CampoTipo(SucComunaNombre.GetType().ToString()) },
               {"SucCiudadCodigo",SucCiudadCodigo.ToString() , u.CampoTipo(SucCiudadCodigo.GetType().ToString()) },
               {"SucCiudadNombre",SucCiudadNombre.ToString() , u.CampoTipo(SucCiudadNombre.GetType().ToString()) },
               {"SucEncargadoCompra",SucEncargadoCompra.ToString() , u.CampoTipo(SucEncargadoCompra.GetType().ToString()) },
               {"SucEncargadoCTelefono",SucEncargadoCTelefono.ToString() , u.CampoTipo(SucEncargadoCTelefono.GetType().ToString()) },
               {"SucEncargadoCCelular",SucEncargadoCCelular.ToString() , u.CampoTipo(SucEncargadoCCelular.GetType().ToString()) },
               {"SucEncargadoCCorreo",SucEncargadoCCorreo.ToString() , u.CampoTipo(SucEncargadoCCorreo.GetType().ToString()) }

           };


            Campos = CamposTela1;
            return Campos;

        }

        /// <summary>
        /// Deletes the row matching SucRut and SucCodigo, reports the outcome in a message box, and
        /// returns the result of ClassBaseDatos.EliminaRegistro.
        /// </summary>
        public Boolean Elimina()
        {
            bool Exito = true;
            Subruti u = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            WereLlena(true);

            ClassBaseDatos ClBd = new ClassBaseDatos();
            Exito = ClBd.EliminaRegistro(Tabla, Were);

            if (Exito)
            {
                System.Windows.Forms.MessageBox.Show("Eliminación exitosa");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("no se pudo eliminar registro");
            }



            return Exito;
        }

        /// <summary>
        /// Copies the first row of SucDt into the descriptive fields. SucRut and SucCodigo are left
        /// alone because they are the key used to fetch the row. SucDt must be non-null, and when
        /// it has no rows the fields keep their previous values.
        /// </summary>
        public void LlenaClase()
        {
            if (SucDt.Rows.Count > 0)
            {
                SucNombre = SucDt.Rows[0]["SucNombre"].ToString();
                SucCalle = SucDt.Rows[0]["SucCalle"].ToString();
                SucNumero = SucDt.Rows[0]["SucNumero"].ToString();
                SucOficina = SucDt.Rows[0]["SucOficina"].ToString();
                SucComunaCodigo = SucDt.Rows[0]["SucComunaCodigo"].ToString();
                SucComunaNombre = SucDt.Rows[0]["SucComunaNombre"].ToString();
                SucCiudadCodigo = SucDt.Rows[0]["SucCiudadCodigo"].ToString();
                SucCiudadNombre = SucDt.Rows[0]["SucCiudadNombre"].ToString();
                SucEncargadoCompra = SucDt.Rows[0]["SucEncargadoCompra"].ToString();
                SucEncargadoCTelefono = SucDt.Rows[0]["SucEncargadoCTelefono"].ToString();
                SucEncargadoCCelular = SucDt.Rows[0]["SucEncargadoCCelular"].ToString();
                SucEncargadoCCorreo = SucDt.Rows[0]["SucEncargadoCCorreo"].ToString();
            }
        }


        /// <summary>
        /// Loads one row by SucRut and SucCodigo. An integer's text is never empty, so the query
        /// runs whenever SucCodigo is not blank. A null SucCodigo makes Trim throw.
        /// </summary>
        public void Recupera()
        {
            if (SucCodigo.Trim().Length > 0 && SucRut.ToString().Trim().Length>0)
            {
                WereLlena(true);
                ClassBaseDatos ClBd = new ClassBaseDatos();
                DataTable Dt = ClBd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
                SucDt = Dt;
                LlenaClase();
            }
        }
        /// <summary>
        /// Lists every row sharing SucRut, stores the result in SucDtTodos and returns it.
        /// WereLlena(false) always produces a non-empty clause, so the filter is always appended.
        /// </summary>
        public DataTable RecuperaDt()
        {
            
            WereLlena(false);
            StringBuilder SQl = new StringBuilder("SELECT * FROM " + Tabla);
            if (Were.Trim().Length>0)
            {
                SQl.Append(Were);
            }
            ClassBaseDatos ClBd = new ClassBaseDatos();
            DataTable Dt = ClBd.TablaConFiltro(Tabla, SQl.ToString());
            SucDtTodos = Dt;
            return Dt;
        }
    }
}
