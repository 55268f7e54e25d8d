/*
 * Keeps one configuration row per account in the AFijoConf table, keyed by AfCuenta, holding the
 * depreciation, accumulated-depreciation and two Cm account numbers plus a depreciate flag.
 * Recupera, Graba and Elimina each rebuild the shared Were filter from AfCuenta before they touch
 * the database, and Graba first asks ExisteRegistro whether to insert or update. RecuperaToda
 * loads every row into AfDts, and takes those rows from the CONFAFIJ DBF table instead when the
 * constructor flag is set. CboCtas and TablaCombo turn those accounts into Cod/Des lists, and
 * TraspasaDbf copies each DBF row into the fields and saves it through Graba.
 */
using System;
using System.Linq;
using System.Data;


namespace Zallelio {
    class ClassAfijoConf {
        private int AfCliente = 0;
        private int AfEmpresa = 0;
        private int AfCuenta = 0;
        private int AfDeprec = 0;
        private int AfDepAcum = 0;
        private int AfCmCta = 0;
        private int AfCmDep = 0;
        /// <summary>
        /// The flag as stored in the table: RetornaBoll writes 1 for yes and 2 for no, and
        /// AfSeDepre_ reads this field rather than AfSeDepre.
        /// </summary>
        private int AfSeDepr = 0;
        private bool AfSeDepre = true;
        private string Tabla = "AFijoConf";
        /// <summary>
        /// Filter text shared by the query methods, rebuilt by were before each use; it is empty
        /// when a new row is to be inserted.
        /// </summary>
        private string Were;
        private DataTable AfDt;
        private DataTable AfDts;
        /// <summary>
        /// Operation name (INSERT, UPDATE or DELETE) passed to Sb.SqlGraba, set by ExisteRegistro
        /// or Elimina.
        /// </summary>
        private string InsUpd;
        /// <summary>
        /// When true, RecuperaToda replaces the rows read from the SQL table with rows read from
        /// the DBF file.
        /// </summary>
        private bool DBF;

        public int AfCliente_ {
            get { return AfCliente; }
            set { AfCliente = value; }
        }
        public int AfEmpresa_ {
            get { return AfEmpresa; }
            set { AfEmpresa = value; }
        }
        public int AfCuenta_ {
            get { return AfCuenta; }
            set { AfCuenta = value; }
        }
        public int AfDeprec_ {
            get { return AfDeprec; }
            set { AfDeprec = value; }
        }
        public int AfDepAcum_ {
            get { return AfDepAcum; }
            set { AfDepAcum = value; }
        }
        public int AfCmCta_ {
            get { return AfCmCta; }
            set { AfCmCta = value; }
        }
        public int AfCmDep_ {
            get { return AfCmDep; }
            set { AfCmDep = value; }
        }
        public bool AfSeDepre_ {
            get { return BoolRetorna ( AfSeDepr ); }
            set { AfSeDepre = value; AfSeDepr = RetornaBoll ( AfSeDepre ); }
        }
        public DataTable AfDts_ {
            get { return AfDts; }
        }

        public ClassAfijoConf ( bool Dbf ) {
            DBF = Dbf;
        }
        /// <summary>
        /// Maps the stored flag to a bool: 0 (never set) and 2 both give false, and for example 1
        /// gives true.
        /// </summary>
        private bool BoolRetorna ( int Valor ) {
            bool rbol = true;
            if ( Valor == 0 || Valor == 2 ) { rbol = false;}
            return rbol;
        }
        private int RetornaBoll ( bool Valor ) {
            int rNum = 2;
            if ( Valor ) { rNum = 1;}
            return rNum;
        }
        /// <summary>
        /// Builds a Cod/Des list of every configured account with its name. RecuperaToda refreshes
        /// AfDts first, then one ClassPlanCuentas instance is reused: its code is set and Recupera
        /// is called for each row to read c_PCTNOMB. Convert.ToInt32 throws if an AfCuenta value is
        /// not numeric text.
        /// </summary>
        public DataTable CboCtas () {
            DataTable Dt = new DataTable ();
            Dt.Columns.Add ( "Cod" , typeof ( System.Int32 ) );
            Dt.Columns.Add ( "Des" , typeof (String ) );
            RecuperaToda ();
            ClassPlanCuentas Pc = new ClassPlanCuentas ( false );
            for ( int C = 0 ; C <AfDts.Rows.Count ; C++ ) {
                Pc.c_PCTCODI = System.Convert.ToInt32 ( AfDts.Rows[C]["AfCuenta"].ToString () );
                Pc.Recupera ();
                Dt.Rows.Add ( AfDts.Rows[C]["AfCuenta"].ToString () ,  Pc.c_PCTNOMB);
            }
            return Dt;
        }
        public bool Elimina () {
            bool rbol = true;
            Subruti Sb = new Subruti ();
            // Deletes by AfCuenta alone, so AfCuenta must be set before the call.
            InsUpd = TipoGrabacion.DELETE.ToString (); were ( false );
            ClassBaseDatos Bd = new ClassBaseDatos ();
            rbol = Bd.EliminaRegistro ( Tabla , Were );
            return rbol;
        }
        public bool Graba () {
            bool rbol = true;
            // Must run first, because it sets InsUpd and Were, which SqlGraba reads below.
            ExisteRegistro ();
            Subruti Sb = new Subruti ();
            ClassBaseDatos Bd = new ClassBaseDatos ();
            rbol = Bd.Graba ( Sb.SqlGraba ( Tabla , ISqlStr ( Tabla ) , InsUpd , Were , true ) );
            return rbol;
        }
        private void Llenaclase () {
            // These are zeroed first so that, when no row matches, the fields do not keep values
            // from an earlier account; TryParse also leaves 0 for text it cannot parse. AfCuenta,
            // AfCliente and AfEmpresa are not reloaded.
            AfDeprec = 0; AfDepAcum = 0; AfCmCta = 0; AfCmDep = 0; AfSeDepr = 0;
            if (AfDt.Rows.Count > 0 ) {
                int.TryParse ( AfDt.Rows[0]["AfDeprec"].ToString () , out AfDeprec );
                int.TryParse ( AfDt.Rows[0]["AfDepAcum"].ToString () , out AfDepAcum );
                int.TryParse ( AfDt.Rows[0]["AfCmCta"].ToString () , out AfCmCta );
                int.TryParse ( AfDt.Rows[0]["AfCmDep"].ToString () , out AfCmDep );
                int.TryParse ( AfDt.Rows[0]["AfSeDepr"].ToString () , out AfSeDepr );
                AfSeDepre = AfSeDepr == 1;
            }
        }
        public void Recupera () {
            // AfCuenta is an int, so its text is never empty and the query always runs.
            if (AfCuenta.ToString().Trim().Length >  0 ) {
                were ( false );
                ClassBaseDatos Bd = new ClassBaseDatos ();
                // Only the first row of the result feeds Llenaclase.
                AfDt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Were + " ORDER BY AfCuenta" );
                Llenaclase ();
              }
        }
        public void RecuperaToda () {
            ClassBaseDatos Bd = new ClassBaseDatos ();
            DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + " ORDER BY AfCuenta" );
            // Here the SQL result is kept only for its column layout: its rows are cleared and
            // each DBF row is copied in under the matching column names.
            if (DBF ) {
                DataTable Dtd = RecuperaTodaDbf ();
                Dt.Rows.Clear (); Dt.AcceptChanges ();
                DataRow Dr;
                int N = 0;
                for ( int C = 0 ; C <Dtd.Rows.Count ; C++ ) {
                    Dr = Dt.NewRow ();
                    Dr["AfCuenta"] = Dtd.Rows[C]["AFCTAMAY"].ToString ();
                    Dr["AfDeprec"] = Dtd.Rows[C]["AFCTADEP"].ToString ();
                    Dr["AfDepAcum"] = Dtd.Rows[C]["AFCTADAC"].ToString ();
                    Dr["AfCmCta"] = Dtd.Rows[C]["AFCTACMA"].ToString ();
                    Dr["AfCmDep"] = Dtd.Rows[C]["AFCTACMD"].ToString ();
                    N = 0; int.TryParse ( Dtd.Rows[C]["AFDEPREC"].ToString () , out N );
                    Dr["AfSeDepr"] = N;
                    Dt.Rows.Add ( Dr );
                }
            }
            AfDts = Dt;
        }
        public DataTable RecuperaTodaDbf () {
            Subruti Sub = new Subruti ();
            DataTable Dt = Sub.Tabla ( "CONFAFIJ" , "" , ClassParametros.ConexionDbf );
            return Dt;
        }
        /// <summary>
        /// Writes each CONFAFIJ row into AFijoConf through Graba, which inserts or updates by
        /// AfCuenta. AfCliente and AfEmpresa keep whatever values the instance already had.
        /// </summary>
        public void TraspasaDbf () {
            int[] N;
            DataTable Dt = RecuperaTodaDbf ();
            for ( int C = 0 ; C < Dt.Rows.Count ; C++ ) {
                // N holds the six parsed DBF columns in order; a value that does not parse stays
                // 0.
                N = new int[6];
                // Reset for each row so that the flag is stored as 2 unless AFDEPREC parses to
                // exactly 1; for example "1" stores 1, while "0" or empty text stores 2.
                AfSeDepre_ = false;
                //AFCTAMAY,AFCTADEP,AFCTADAC,AFCTACMA,AFCTACMD,AFDEPREC
                int.TryParse ( Dt.Rows[C]["AFCTAMAY"].ToString () , out N[0] );
                int.TryParse ( Dt.Rows[C]["AFCTADEP"].ToString () , out N[1] );
                int.TryParse ( Dt.Rows[C]["AFCTADAC"].ToString () , out N[2] );
                int.TryParse ( Dt.Rows[C]["AFCTACMA"].ToString () , out N[3] );
                int.TryParse ( Dt.Rows[C]["AFCTACMD"].ToString () , out N[4] );
                int.TryParse ( Dt.Rows[C]["AFDEPREC"].ToString () , out N[5] );
                AfCuenta = N[0];
                AfDeprec = N[1];
                AfDepAcum = N[2];
                AfCmCta = N[3];
                AfCmDep = N[4];
                if ( N[5] == 1 ) { AfSeDepre_ = true; } // Si
                Graba ();
            }
        }
        /// <summary>
        /// Counts rows with the current AfCuenta. None gives INSERT with an empty Were; otherwise
        /// it gives UPDATE filtered by AfCuenta.
        /// </summary>
        private string ExisteRegistro () {
            were ( false );
            ClassBaseDatos Bd = new ClassBaseDatos ();
            if ( ! Bd.ExisteRegistro ( "SELECT COUNT(AfCuenta) FROM " + Tabla + Were )  ) {
                InsUpd = TipoGrabacion.INSERT.ToString ();
                were ( true );
            }
            else { InsUpd = TipoGrabacion.UPDATE.ToString (); }
            return InsUpd;
        }
        /// <summary>
        /// Limpio true clears the filter; otherwise, for example, AfCuenta 1101 gives " WHERE
        /// AfCuenta=1101".
        /// </summary>
        private void were ( bool Limpio ) {
            if ( Limpio ) {
                Were = "";
            }
            else {
                Were =" WHERE AfCuenta=" + AfCuenta.ToString () ;
            }
        }
        /// <summary>
        /// Describes the row to write as an 8x3 array of column name, value text, and the code
        /// Sb.CampoTipo returns for the field's CLR type name. The flag goes out as its stored 1/2
        /// value.
        /// </summary>
        private string[,] ISqlStr ( string Cual ) {
            string[,] Str = new string[1 , 0];
            Subruti Sb = new Subruti ();
            string[,] ISql = new string[8 , 3];
             ISql[0 , 0] = "AfCliente";
             ISql[0 , 1] = AfCliente.ToString ();
             ISql[0 , 2] = Sb.CampoTipo ( AfCliente.GetType ().ToString () );
             ISql[1 , 0] = "AfEmpresa";
             ISql[1 , 1] = AfEmpresa.ToString ();
             ISql[1 , 2] = Sb.CampoTipo ( AfEmpresa.GetType ().ToString () );
             ISql[2 , 0] = "AfCuenta";
             ISql[2 , 1] = AfCuenta.ToString ();
             ISql[2 , 2] = Sb.CampoTipo ( AfCuenta.GetType ().ToString () );
             ISql[3 , 0] = "AfDeprec";
             ISql[3 , 1] = AfDeprec.ToString ();
             ISql[3 , 2] = Sb.CampoTipo ( AfDeprec.GetType ().ToString () );
             ISql[4 , 0] = "AfDepAcum";
             ISql[4 , 1] = AfDepAcum.ToString ();
             ISql[4 , 2] = Sb.CampoTipo ( AfDepAcum.GetType ().ToString () );
             ISql[5 , 0] = "AfCmCta";
             ISql[5 , 1] = AfCmCta.ToString ();
             ISql[5 , 2] = Sb.CampoTipo ( AfCmCta.GetType ().ToString () );
             ISql[6 , 0] = "AfCmDep";
             ISql[6 , 1] = AfCmDep.ToString ();
             ISql[6 , 2] = Sb.CampoTipo ( AfCmDep.GetType ().ToString () );
             ISql[7 , 0] = "AfSeDepr";
             ISql[7 , 1] = AfSeDepr.ToString ();
             ISql[7 , 2] = Sb.CampoTipo ( AfSeDepr.GetType ().ToString () );
             Str = ISql;
               return Str;
         }
        /// <summary>
        /// Lists every AfCuenta and adds Cod and Des columns. Bd.LlenaCtaCc is given AfCuenta as
        /// the source and Des as the target, then Cod is filled with a copy of AfCuenta for each
        /// row.
        /// </summary>
        public DataTable TablaCombo () {
            ClassBaseDatos Bd = new ClassBaseDatos ();
            DataTable Dt = Bd.TablaConFiltro ( Tabla , "select AfCuenta from " + Tabla + " order by AfCuenta" );
            Dt.Columns.Add ( "Cod" , typeof ( System.Int32 ) );
            Dt.Columns.Add ( "Des" , typeof ( System.String ) );
            Bd.LlenaCtaCc ( ref Dt , "AfCuenta" , "Des" , true );
            for ( int C = 0 ; C <Dt.Rows.Count ; C++ ) { Dt.Rows[C]["Cod"]= Dt.Rows[C]["AfCuenta"].ToString (); }
           return Dt;
        }
    }
}
