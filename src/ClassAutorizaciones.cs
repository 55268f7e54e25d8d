/*
 * Reads and writes per-user permission rows in the Autorizaciones table, one row per Usuario and
 * Nodo with an Aut flag. Usuario_ must be set first. were builds the shared filter from it, adding
 * the node when a single row is meant, and Comilla doubles quotes in both values. Graba saves a
 * whole table of node flags, Recupera loads all of the user's rows into AuDt, and Autorizado looks
 * up one node in them.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace Zallelio {
    class ClassAutorizaciones {
        private string Usuario;
        private string Nodo;
        private bool Aut;
        private string Were;
        private string Tabla = "Autorizaciones";
        private DataTable AuDt;
        private string InsUpd;

        public string Usuario_ {
            get { return Usuario; }
            set { Usuario = value; }
        }
        public string Nodo_ {
            get {  return Nodo; }
            set { Nodo = value; }
        }
        public bool Aut_ {
            get {   return Aut; }
            set {   Aut = value; }
        }

        public ClassAutorizaciones () {}

        private static string Comilla ( string Valor ) {
            // Doubles single quotes so the value fits inside a '...' literal, so ab'c becomes
            // ab''c; null comes back as null.
            return Valor == null ? Valor : Valor.Replace ( "'" , "''" );
        }
        public bool EliminaRegistro () {
            bool rbol = true;
            Subruti Sb = new Subruti ();
            InsUpd = TipoGrabacion.DELETE.ToString (); 
            // Filters on both Usuario and Nodo, so only that one node's row is deleted.
            were ( false , true );
            ClassBaseDatos Bd = new ClassBaseDatos ();
            rbol = Bd.EliminaRegistro ( Tabla , Were );
            return rbol;
        }
        private void were ( bool Limpio , bool Solonodo ) {
            StringBuilder sb = new StringBuilder ();
            if ( Limpio ) {
                sb.Append ( "" );
            }
            else {
                sb.Append ( " WHERE Usuario='" + Comilla ( Usuario ) + "'" );
                if ( Solonodo ) { sb.Append ( " AND Nodo='" + Comilla ( Nodo ) + "'" ); }

            }
            Were = sb.ToString ();
        }
        /// <summary>
        /// Each row of DtAuto supplies Nodo from its Nombre column and Aut from its Aut column;
        /// text that bool.TryParse rejects gives false. rbol &amp;= keeps saving the remaining rows
        /// after a failure and returns false if any save failed.
        /// </summary>
        public bool Graba ( DataTable DtAuto) {
            bool rbol = true;
            Subruti Sb = new Subruti ();
            ClassBaseDatos Bd = new ClassBaseDatos ();
            for (int C = 0; C <DtAuto.Rows.Count ; C++ ) {
                Nodo = DtAuto.Rows[C]["Nombre"].ToString ();
                Aut = false;
                bool.TryParse( DtAuto.Rows[C]["Aut"].ToString (),out Aut);
                // Sets InsUpd for this row; Were keeps the Usuario+Nodo filter whether INSERT or
                // UPDATE is chosen.
                ExisteRegistro ();
                rbol &= Bd.Graba ( Sb.SqlGraba ( Tabla , ISqlStr ( Tabla ) , InsUpd , Were , true ) );
            }
            return rbol;
        }
         private string ExisteRegistro () {
            were ( false , true);
            ClassBaseDatos Bd = new ClassBaseDatos ();
            if ( ! Bd.ExisteRegistro ( "SELECT COUNT(Usuario) FROM " + Tabla + Were )  ) {
                InsUpd = TipoGrabacion.INSERT.ToString ();
            }
            else { InsUpd = TipoGrabacion.UPDATE.ToString (); }
            return InsUpd;
        }
        private string[,] ISqlStr ( string Cual ) {
            string[,] Str = new string[1 , 0];
            Subruti Sb = new Subruti ();
            string[,] ISql = new string[3 , 3];
            ISql[0 , 0] = "Usuario";
            // Usuario and Nodo must not be null here, because ToString is called on them.
            ISql[0 , 1] = Usuario.ToString ();
            ISql[0 , 2] = Sb.CampoTipo ( Usuario.GetType ().ToString () );
            ISql[1 , 0] = "Nodo";
            ISql[1 , 1] = Nodo.ToString ();
            ISql[1 , 2] = Sb.CampoTipo ( Nodo.GetType ().ToString () );
            ISql[2 , 0] = "Aut";
            ISql[2 , 1] = Aut.ToString ();
            ISql[2 , 2] = Sb.CampoTipo ( Aut.GetType ().ToString () );
            Str = ISql;
            return Str;
        }
        public DataTable Recupera() {
            // A blank Usuario skips the query and returns whatever AuDt already held, which is
            // null until a load has run; a null Usuario throws.
            if (Usuario.ToString().Trim().Length >  0 ) {
                were ( false , false);
                ClassBaseDatos Bd = new ClassBaseDatos ();
                DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Were );
                AuDt = Dt;
            }
            return AuDt;
        }
        /// <summary>
        /// Returns false for a blank user or for a node with no row; otherwise it returns the first
        /// matching row's Aut as read by DevBooleano. Each call reloads the user's rows from the
        /// database.
        /// </summary>
        public bool Autorizado ( string Nod ) {
            bool rbol=false;
            if ( Usuario.ToString ().Trim ().Length == 0 ) { return rbol; }
            Recupera ();
            DataRow[] DrArr = AuDt.Select ( "Nodo='" + Comilla ( Nod ) + "'" );
            if ( DrArr.Length > 0 ) {
                rbol = new ClassBaseDatos ().DevBooleano ( DrArr[0] , "Aut" );
            }
            return rbol;
        }
    }
}
