/*
 * Stores family-allowance brackets in the table named by Tablas.AsigFamiliar, one row per year,
 * month and bracket (AfTramo), each with a from/to peso range and a value. Recupera, Graba and
 * Elimina each rebuild the shared Were filter from those three keys, and Graba calls
 * ExisteRegistro first to choose between insert and update. RecuperaTabla lists one month's
 * brackets. RecuperaDbf imports a month from a DBF file by filling the fields for each row and
 * saving it through Graba.
 */
using System;
using System.Data;

namespace Zallelio {
    class ClassAsigFamiliar {
        private int AfMes;
        private int AfAño;
        private int AfTramo;
        private int AfDespePesos;
        private int AfHastaPesos;
        private double AfValor;
        private string InsUpd;
        /// <summary>
        /// Filter text shared across calls. Both were and RecuperaTabla overwrite it, so each
        /// method sets it before use.
        /// </summary>
        private string Were;
        private string Tabla;
        private DataTable AfDt;
        private DataTable AfDts;

        public DataTable AfDt_ {
            get { return AfDt; }
            set { AfDt = value; }
        }
        public DataTable AfDts_ {
            get { return AfDts; }
            set { AfDts = value; }
        }
        public int AfMes_ {
            get { return AfMes; }
            set { AfMes = value; }
        }
        public int AfAño_ {
            get { return AfAño; }
            set { AfAño = value; }
        }
        public int AfTramo_ {
            get { return AfTramo; }
            set { AfTramo = value; }
        }
        public int AfDespePesos_ {
            get { return AfDespePesos; }
            set { AfDespePesos = value; }
        }
        public int AfHastaPesos_ {
            get { return AfHastaPesos; }
            set { AfHastaPesos = value; }
        }
        public double AfValor_ {
            get { return AfValor; }
            set { AfValor = value; }
        }
        public ClassAsigFamiliar () {
            Tabla = Tablas.AsigFamiliar.ToString ();
        }

        public void Recupera () {
            // AfTramo is an int, so this test always passes.
            if ( AfTramo.ToString ().Trim ().Length > 0 ) {
                were ( false );
                ClassBaseDatos Bd = new ClassBaseDatos ();
                DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Were + " ORDER BY AfTramo" );
                // Only the first matching row is loaded, and Convert throws if any of the three
                // columns holds empty or non-numeric text. When nothing matches, the fields are
                // zeroed.
                if ( Dt.Rows.Count > 0 ) {
                    AfDespePesos = System.Convert.ToInt32 ( Dt.Rows[0]["AfDespePesos"].ToString () );
                    AfHastaPesos = System.Convert.ToInt32 ( Dt.Rows[0]["AfHastaPesos"].ToString () );
                    AfValor = System.Convert.ToDouble ( Dt.Rows[0]["AfValor"].ToString () );
                }
                else {
                    AfDespePesos = 0;
                    AfHastaPesos = 0;
                    AfValor = 0.0;
                }
                AfDt = Dt;
            }
        }
        public bool Graba () {
            bool rbol = true;
            // Sets InsUpd and Were, which SqlGraba reads; the key is AfAño, AfMes and AfTramo.
            ExisteRegistro ();
            Subruti Sb = new Subruti ();
            ClassBaseDatos Bd = new ClassBaseDatos ();
            rbol = Bd.Graba ( Sb.SqlGraba ( Tabla , ISqlStr ( Tabla ) , InsUpd , Were , true ) );
            return rbol;
        }
        public bool Elimina () {
            bool rbol = true;
            Subruti Sb = new Subruti ();
            InsUpd = TipoGrabacion.DELETE.ToString (); were ( false );
            ClassBaseDatos Bd = new ClassBaseDatos ();
            rbol = Bd.EliminaRegistro ( Tabla , Were );
            return rbol;
        }
        public DataTable RecuperaTabla () {
            // Here Were also carries the ORDER BY, and the result is stored in AfDts as well as
            // returned.
            Were = " WHERE AfAño=" + AfAño + " AND AfMes=" + AfMes + " ORDER BY AfTramo";
            ClassBaseDatos Bd = new ClassBaseDatos ();
            DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Were );
            AfDts = Dt;
             return Dt;
        }
        /// <summary>
        /// Same query for text inputs: a month or year that does not parse becomes 0. This overload
        /// changes neither AfDts nor AfMes and AfAño, but it does overwrite Were.
        /// </summary>
        public DataTable RecuperaTabla ( string Mes , string Año ) {
            int NMes = 0; int.TryParse ( Mes , out NMes );
            int NAño = 0; int.TryParse ( Año , out NAño );
            Were = " WHERE AfAño=" + NAño + " AND AfMes=" + NMes + " ORDER BY AfTramo";
            ClassBaseDatos Bd = new ClassBaseDatos ();
            DataTable Dt = Bd.TablaConFiltro ( Tabla , "SELECT * FROM " + Tabla + Were );
            return Dt;
        }
        private string ExisteRegistro () {
            were ( false );
            ClassBaseDatos Bd = new ClassBaseDatos ();
            // If the row is found, UPDATE uses the three-key filter; if not, INSERT runs with the
            // filter cleared.
            if ( Bd.ExisteRegistro ( "SELECT COUNT(AfTramo) FROM " + Tabla + Were ) ) { InsUpd = TipoGrabacion.UPDATE.ToString (); }
            else { InsUpd = TipoGrabacion.INSERT.ToString (); Were = ""; }
            return InsUpd;
        }
        private string[,] ISqlStr ( string Cual ) {
            // Six rows of column name, value text and Sb.CampoTipo type code; AfValor is a double,
            // so its text follows the current culture's number format.
            string[,] Mae = new string[6 , 3];
            Subruti Sb = new Subruti ();
            Mae[0 , 0] = "AfMes";
            Mae[0 , 1] = AfMes.ToString ();
            Mae[0 , 2] = Sb.CampoTipo ( AfMes.GetType ().ToString () );
            Mae[1 , 0] = "AfAño";
            Mae[1 , 1] = AfAño.ToString ();
            Mae[1 , 2] = Sb.CampoTipo ( AfAño.GetType ().ToString () );
            Mae[2 , 0] = "AfTramo";
            Mae[2 , 1] = AfTramo.ToString ();
            Mae[2 , 2] = Sb.CampoTipo ( AfTramo.GetType ().ToString () );
            Mae[3 , 0] = "AfDespePesos";
            Mae[3 , 1] = AfDespePesos.ToString ();
            Mae[3 , 2] = Sb.CampoTipo ( AfDespePesos.GetType ().ToString () );
            Mae[4 , 0] = "AfHastaPesos";
            Mae[4 , 1] = AfHastaPesos.ToString ();
            Mae[4 , 2] = Sb.CampoTipo ( AfHastaPesos.GetType ().ToString () );
            Mae[5 , 0] = "AfValor";
            Mae[5 , 1] = AfValor.ToString ();
            Mae[5 , 2] = Sb.CampoTipo ( AfValor.GetType ().ToString () );
            return Mae;
        }
        private void were ( bool Limpio ) {
            if ( Limpio ) {
                Were = "";
            }
            else {
                // For example, year 2019, month 3 and bracket 2 give " WHERE AfAño=2019 AND
                // AfMes=3 AND AfTramo=2".
                Were=" WHERE AfAño=" + AfAño + " AND AfMes=" + AfMes + " AND AfTramo=" + AfTramo;
            }
        }
        /// <summary>
        /// Imports one month's brackets and returns false if the file is missing or any save fails;
        /// Convert.ToInt32 throws on a non-numeric Mes or Año.
        /// </summary>
        public bool RecuperaDbf ( string Mes , string Año ) {
            bool rbol = true; int[] N;
            N = new int[2];
            N[0] = System.Convert.ToInt32 ( Mes );
            N[1] = System.Convert.ToInt32 ( Año );
            Subruti Sb = new Subruti ();
            // The name is FIJ, then the Sb.mesp text for the month, then characters 3 and 4 of the
            // year text, so "2019" gives "19". A year shorter than four digits makes Substring
            // throw.
            string Nombre = "FIJ" + Sb.mesp ( N[0] ) + N[1].ToString ().Trim ().Substring ( 2 , 2 );
            string Donde = ClassParametros.CarpetaSistema + "\\" + Nombre + ".DBF";
            if ( Sb.ExisteArchivo ( true , Nombre ) ) {
                DataTable Dt = Sb.Tabla ( Nombre , " WHERE CODIGO='AF1' OR CODIGO='AF2' OR CODIGO='AF3'" , ClassParametros.ConexionDbf );
                // Called with 0 for the three numeric columns before they are converted below.
                Sb.LlenaCeroNulo ( new String[] { "VALOR" , "DESDEV" , "HASTAV" } , 0 , ref Dt , true );

                for ( int C = 0 ; C < Dt.Rows.Count ; C++ ) {
                    AfMes = N[0];
                    AfAño = N[1];
                    // AF1, AF2 and AF3 map to brackets 1, 2 and 3; the filter above admits no
                    // other code.
                    if ( Dt.Rows[C]["CODIGO"].ToString () == "AF1" ) {
                        AfTramo = 1;
                    }
                    else if ( Dt.Rows[C]["CODIGO"].ToString () == "AF2" ) {
                        AfTramo = 2;
                    }
                    else if ( Dt.Rows[C]["CODIGO"].ToString () == "AF3" ) {
                        AfTramo = 3;
                    }
                    AfDespePesos = System.Convert.ToInt32 ( Dt.Rows[C]["DESDEV"].ToString () );
                    AfHastaPesos = System.Convert.ToInt32 ( Dt.Rows[C]["HASTAV"].ToString () );
                    AfValor = System.Convert.ToDouble ( Dt.Rows[C]["VALOR"].ToString () );

                    // Graba runs before the &&, so every row is saved even after a failure, while
                    // rbol stays false once any save has failed.
                    rbol = Graba () && rbol;
                }

            }
            else {
                rbol = false;
            }
            return rbol;
        }
    }
}
