/*
 * Holds one row of the Afp table, keyed by year, month and code, and moves it to and from the
 * database through ClassBaseDatos and Subruti. Graba first checks whether the keyed row exists to
 * choose between insert and update. It then builds a name, value and type array of the nine
 * columns and passes it to Subruti.SqlGraba. Recupera fills the fields from one row, and
 * RecuperaTabla returns a whole month, optionally rebuilt from a DBF table. The shared Were clause
 * is rebuilt from the key fields by each keyed method, so the keys must be set before calling
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Zallelio {
    class ClassAfp{
        private int AfMes;
        private int AfAño;
        private int AfCodigo;
        private string AfNombre;
        private int AfPrevired;
        private double AfFondoPension;
        private double AfSeguroInvalidez;
        private double AfComision;
        private int AfRecauda;
        /// <summary>
        /// WHERE clause built by were(); Graba reuses the one left behind by ExisteRegistro.
        /// </summary>
        private string Were;
        private string Tabla;
        private DataTable AfDt;
        private DataTable AfDtDbf;
        /// <summary>
        /// Operation name taken from TipoGrabacion, set by ExisteRegistro or EliminaRegistro and
        /// read by Graba.
        /// </summary>
        private string InsUpd;

        public int AfMes_ {
            get { return AfMes; }
            set { AfMes = value; }
        }
        public int AfAño_ {
            get { return AfAño; }
            set { AfAño = value; }
        }
        public int AfCodigo_ {
            get { return AfCodigo; }
            set { AfCodigo = value; }
        }
        public string AfNombre_ {
            get { return AfNombre; }
            set { AfNombre = value; }
        }
        public int AfPrevired_ {
            get { return AfPrevired; }
            set { AfPrevired = value; }
        }
        public double AfFondoPension_{
            get { return AfFondoPension; }
            set { AfFondoPension = value; }
        }
        public double AfSeguroInvalidez_ {
            get { return AfSeguroInvalidez; }
            set { AfSeguroInvalidez = value; }
        }
        public double AfComision_ {
            get { return AfComision; }
            set { AfComision = value; }
        }
        public int AfRecauda_ {
            get { return AfRecauda; }
            set { AfRecauda = value; }
        }
        public DataTable AfDt_ {
            get { return AfDt; }
            set { AfDt = value; }
        }
        public DataTable AfDtDbf_ {
            get { return AfDtDbf; }
            set { AfDtDbf = value; }
        }

        /// <summary>
        /// Tabla is the table name spliced into every query below.
        /// </summary>
        public ClassAfp () {
            Tabla = "Afp";
        }
        /// <summary>
        /// Counts rows matching year, month and code: no match gives INSERT, otherwise UPDATE. The
        /// result is also stored in InsUpd, which is what Graba actually reads.
        /// </summary>
        private string ExisteRegistro () {
            were ( false );
            ClassBaseDatos Bd = new ClassBaseDatos ();
            if ( ! Bd.ExisteRegistro ( "SELECT COUNT(AfCodigo) FROM " + Tabla + Were )  ) {
                InsUpd = TipoGrabacion.INSERT.ToString ();
            }
            else { InsUpd = TipoGrabacion.UPDATE.ToString (); }
            return InsUpd;
        }
        /// <summary>
        /// Builds a 9x3 array whose rows hold column name, value as text, and the code
        /// Subruti.CampoTipo returns for the CLR type name, such as "System.Int32". The row order
        /// is fixed.
        /// </summary>
        private string[,] ISqlStr ( string Cual ) {
            string[,] Str = new string[1 , 0];
            Subruti Sb = new Subruti ();
            string[,] ISql = new string[9 , 3];
            ISql[0 , 0] = "AfMes";
            ISql[0 , 1] = AfMes.ToString ();
            ISql[0 , 2] = Sb.CampoTipo ( AfMes.GetType ().ToString () );
            ISql[1 , 0] = "AfAño";
            ISql[1 , 1] = AfAño.ToString ();
            ISql[1 , 2] = Sb.CampoTipo ( AfAño.GetType ().ToString () );
            ISql[2 , 0] = "AfCodigo";
            ISql[2 , 1] = AfCodigo.ToString ();
            ISql[2 , 2] = Sb.CampoTipo ( AfCodigo.GetType ().ToString () );
            ISql[3 , 0] = "AfNombre";
            ISql[3 , 1] = AfNombre.ToString ();
            ISql[3 , 2] = Sb.CampoTipo ( AfNombre.GetType().ToString () );
            ISql[4 , 0] = "AfPrevired";
            ISql[4 , 1] = AfPrevired.ToString ();
            ISql[4 , 2] = Sb.CampoTipo ( AfPrevired.GetType ().ToString () );
            ISql[5 , 0] = "AfFondoPension";
            ISql[5 , 1] = AfFondoPension.ToString ();
            ISql[5 , 2] = Sb.CampoTipo ( AfFondoPension.GetType ().ToString () );
            ISql[6 , 0] = "AfSeguroInvalidez";
            ISql[6 , 1] = AfSeguroInvalidez.ToString ();
            ISql[6 , 2] = Sb.CampoTipo ( AfSeguroInvalidez.GetType ().ToString () );
            ISql[7 , 0] = "AfComision";
            ISql[7 , 1] = AfComision.ToString ();
            ISql[7 , 2] = Sb.CampoTipo ( AfComision.GetType ().ToString () );
            ISql[8 , 0] = "AfRecauda";
            ISql[8 , 1] = AfRecauda.ToString ();
            ISql[8 , 2] = Sb.CampoTipo ( AfRecauda.GetType ().ToString () );
            Str = ISql;
            return Str;
        }
        /// <summary>
        /// Sets InsUpd to DELETE, rebuilds the key filter, then returns whatever ClassBaseDatos
        /// reports for removing the matching row.
        /// </summary>
        public bool EliminaRegistro () {
            bool rbol = true;
            Subruti Sb = new Subruti ();
             InsUpd = TipoGrabacion.DELETE.ToString (); were ( false );
            ClassBaseDatos Bd = new ClassBaseDatos ();
            rbol = Bd.EliminaRegistro ( Tabla , Were );
            return rbol;
        }
        public bool Graba () {
            bool rbol = true;
            // Must run before SqlGraba, since it sets both InsUpd and Were that the call below
            // depends on.
            ExisteRegistro ();
            Subruti Sb = new Subruti ();
            ClassBaseDatos Bd = new ClassBaseDatos ();
            rbol = Bd.Graba ( Sb.SqlGraba ( Tabla , ISqlStr ( Tabla ) , InsUpd , Were , true ) );
            return rbol;
        }
        public void Recupera () {
            // AfCodigo is an int, so its text always has at least one digit and the query runs on
            // every call, even with code 0.
            if (AfCodigo.ToString().Trim().Length >  0 ) {
                were ( false );
                ClassBaseDatos Bd = new ClassBaseDatos ();
                DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Were + " ORDER BY AfCodigo" );
                LlenaClase ( Dt );
            }
        }
        /// <summary>
        /// Runs the same keyed query as Recupera.
        /// </summary>
        public void RecuperaMaestra () {
            if (AfCodigo.ToString().Trim().Length >  0 ) {
                were ( false );
                ClassBaseDatos Bd = new ClassBaseDatos ();
                DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Were + " ORDER BY AfCodigo" );
                LlenaClase ( Dt );
            }
        }
        /// <summary>
        /// Copies only the first row's non-key columns, so AfMes, AfAño and AfCodigo keep their
        /// current values. A column holding text that Convert cannot parse, such as an empty
        /// string, throws FormatException.
        /// </summary>
        public void LlenaClase ( DataTable Dt ) {
            if ( Dt.Rows.Count > 0 ) {
                AfComision = System.Convert.ToDouble ( Dt.Rows[0]["AfComision"].ToString () );
                AfFondoPension = System.Convert.ToDouble ( Dt.Rows[0]["AfFondoPension"].ToString () );
                AfNombre = Dt.Rows[0]["AfNombre"].ToString ();
                AfPrevired = System.Convert.ToInt32 ( Dt.Rows[0]["AfPrevired"].ToString () );
                AfRecauda = System.Convert.ToInt32 ( Dt.Rows[0]["AfRecauda"].ToString () );
                AfSeguroInvalidez = System.Convert.ToDouble ( Dt.Rows[0]["AfSeguroInvalidez"].ToString () );
            }
            else {
                // With no matching row, every non-key field is reset so stale values from an
                // earlier load do not remain.
                AfComision = 0.0;
                AfFondoPension = 0.0;
                AfNombre = "";
                AfPrevired = 0;
                AfRecauda = 0;
                AfSeguroInvalidez = 0.0;
            }
        }
        /// <summary>
        /// Returns every code for the current AfAño and AfMes, ordered by code, and also keeps the
        /// result in AfDt.
        /// </summary>
        public DataTable RecuperaTabla () {
            ClassBaseDatos Bd = new ClassBaseDatos ();
            string Q = " WHERE AfAño=" + AfAño + " AND AfMes=" + AfMes + " ORDER BY AfCodigo";
            DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Q );
            AfDt = Dt;
            return Dt;
        }
        public DataTable RecuperaTablaDbf () {
            Subruti Sb = new Subruti ();
            // The name is "AFP", then Sb.mesp of the month, then the year without its first two
            // characters. For example, year 2023 gives "23", and a year with fewer than two digits
            // makes Substring throw.
            string Q = "AFP" + Sb.mesp ( AfMes ) + AfAño.ToString ().Substring ( 2 );
            AfDtDbf = Sb.Tabla ( Q , ""  , ClassParametros.ConexionDbf );
            return AfDtDbf;
        }
        /// <summary>
        /// TryParse leaves 0 for unparsable text, so a bad month or year queries month 0 or year 0
        /// instead of failing.
        /// </summary>
        public DataTable RecuperaTabla ( string Mes , string Año , bool Dbf ) {
            ClassBaseDatos Bd = new ClassBaseDatos ();
            int NMes = 0; int.TryParse ( Mes , out NMes );
            int NAño = 0; int.TryParse ( Año , out NAño );
            string Q = " WHERE AfAño=" + NAño + " AND AfMes=" + NMes + " ORDER BY AfCodigo";
            DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Q );
            if (Dbf ) {
                DataRow Dr;
                // The database query supplies the column schema only; its rows are discarded so
                // the DBF rows replace them.
                Dt.Rows.Clear (); Dt.AcceptChanges ();
                // RecuperaTablaDbf builds its table name from AfMes and AfAño, so both are
                // overwritten here first. This changes the object's own key fields.
                AfMes = NMes; AfAño = NAño; RecuperaTablaDbf ();
                // The keys are DBF column names and the values are the matching Afp column names.
                Dictionary<string , string> Campos = Bd.CamposEquiv ( false , Tablas.Afp.ToString () );
                Bd.LlenaCeroNuloTodo ( ref AfDtDbf );
                for ( int C = 0 ; C < AfDtDbf.Rows.Count ; C++ ) {
                    Dr = Dt.NewRow ();
                    foreach(KeyValuePair<string , string> De in Campos ){
                        // Each mapped value is copied as trimmed text into the new row.
                        Dr[De.Value] = AfDtDbf.Rows[C][De.Key].ToString().Trim();
                    }

                    // Rows are added without AcceptChanges, so they stay in the Added state.
                    Dt.Rows.Add ( Dr );
                }
            }
            return Dt;
        }
        /// <summary>
        /// Every call in this class passes false. For example, year 2024, month 3 and code 5 give "
        /// WHERE AfAño=2024 AND AfMes=3 AND AfCodigo=5", where the leading space lets it follow the
        /// table name.
        /// </summary>
        private void were ( bool Limpio ) {
            if ( Limpio ) {
                Were = "";
            }
            else {
                Were = " WHERE AfAño=" + AfAño + " AND AfMes=" + AfMes + " AND AfCodigo=" + AfCodigo;
            }
        }
        /// <summary>
        /// Adds the three rates, for example 10 + 1.5 + 0.5 = 12.
        /// </summary>
        public double TotCotizacion () {
            double rNum = AfFondoPension + AfSeguroInvalidez + AfComision;
            return rNum;
        }
   }
}
