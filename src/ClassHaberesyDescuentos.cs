/*
 * Keeps one record of the HaberesyDesc table in private fields and moves it between those fields
 * and the database. Graba first calls ExisteRegistro, which sets InsUpd and Were for an UPDATE or
 * an INSERT depending on whether HdCodigo already exists. It then passes ISqlStr's column list to
 * Subruti to build the statement. Recupera fills the fields from the row matching HdCodigo, while
 * RecuperaDbf reads every row of the HABDESC DBF table and saves each one through Graba. The
 * remaining methods return DataTables: the whole table (optionally rebuilt from the DBF), the rows
 * with HdCcaf above zero, filtered lookups, and a code-plus-description list.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;


namespace Zallelio
{
    class ClassHaberesyDescuentos
    {
        private int HdCodigo;
        private string HdDescripcion;
        private int HdTipo;
        private int HdTiempo;
        private int HdCtaContable;
        private int HdCcaf;
        private bool HdTributable;
        private bool HdSemCorr;
        private bool HdPropDs;

        /// <summary>
        /// Were and InsUpd are shared state. They are written by were and ExisteRegistro and read
        /// by Graba and Elimina, so they always reflect whichever of those calls ran last.
        /// </summary>
        private string Tabla = "";
        private string Were = "";
        private string InsUpd = "";
        /// <summary>
        /// Set only by RecuperaTabla or through the Hds_ setter.
        /// </summary>
        private DataTable Hds = null;

        public ClassHaberesyDescuentos()
        {
            // Every query in the class targets this table name.
            this.Tabla = Tablas.HaberesyDesc.ToString();
        }
        public int HdCodigo_ { get { return HdCodigo; } set { HdCodigo = value; } }
        public string HdDescripcion_ { get { return HdDescripcion; } set { HdDescripcion = value; } }
        public int HdTipo_ { get { return HdTipo; } set { HdTipo = value; } }
        public int HdTiempo_ { get { return HdTiempo; } set { HdTiempo = value; } }
        public int HdCtaContable_ { get { return HdCtaContable; } set { HdCtaContable = value; } }
        public int HdCcaf_ { get { return HdCcaf; } set { HdCcaf = value; } }
        public bool HdTributable_ { get { return HdTributable; } set { HdTributable = value; } }
        public bool HdSemCorr_ { get { return HdSemCorr; } set { HdSemCorr = value; } }
        public bool HdPropDs_ { get { return HdPropDs; } set { HdPropDs = value; } }

        public System.Data.DataTable Hds_ { get { return Hds; } set { Hds = value; } }

        private string DevuelveWere()
        {
            return " WHERE HdCodigo=" + HdCodigo.ToString();

        }
        /// <summary>
        /// Deletes the row whose HdCodigo equals the current field value, so HdCodigo must be set
        /// first. Returns false when EliminaRegistro reports failure.
        /// </summary>
        public bool Elimina()
        {
            bool ok = true;
            StringBuilder Sql1 = new StringBuilder();
            Subruti Ssql = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            Were = were(false);
            ClassBaseDatos BD = new ClassBaseDatos();

            if (!BD.EliminaRegistro(Tabla, Were))
            {
                ok = false;
            }
            return ok;
        }
        
        /// <summary>
        /// Counts rows with the current code. A match sets InsUpd to UPDATE with Were limited to
        /// that code. No match sets InsUpd to INSERT with an empty Were, since an insert takes no
        /// WHERE clause.
        /// </summary>
        private string ExisteRegistro()
        {
            ClassBaseDatos OBD = new ClassBaseDatos();
            if (OBD.ExisteRegistro("SELECT COUNT(HdCodigo) FROM " + this.Tabla + were(false)))
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = were(false);
            }
            else
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            return InsUpd;
        }
        /// <summary>
        /// ExisteRegistro must run before SqlGraba so that InsUpd and Were describe the current
        /// HdCodigo. Otherwise the statement would use the mode left by an earlier call. Saving
        /// code 5 twice gives an INSERT and then an UPDATE with WHERE HdCodigo=5.
        /// </summary>
        public bool Graba()
        {
            bool ok = true;
            Subruti Ssql = new Subruti();
            ExisteRegistro();
            ClassBaseDatos BD = new ClassBaseDatos();
            ok = BD.Graba(Ssql.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return ok;
        }
        /// <summary>
        /// Returns a 9-by-3 array with one row per column: the column name, the value as text, and
        /// the type tag CampoTipo gives for the .NET type name. Bool values are written as
        /// bool.ToString gives them, True or False.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] StrSql = new string[1, 0];
            Subruti Ssql = new Subruti();
            string[,] ParaMysql = new string[9, 3];

            ParaMysql[0, 0] = "HdCodigo";
            ParaMysql[0, 1] = HdCodigo.ToString();
            ParaMysql[0, 2] = Ssql.CampoTipo(HdCodigo.GetType().ToString());

            ParaMysql[1, 0] = "HdDescripcion";
            ParaMysql[1, 1] = HdDescripcion.ToString();
            ParaMysql[1, 2] = Ssql.CampoTipo(HdDescripcion.GetType().ToString());

            ParaMysql[2, 0] = "HdTipo";
            ParaMysql[2, 1] = HdTipo.ToString();
            ParaMysql[2, 2] = Ssql.CampoTipo(HdTipo.GetType().ToString());

            ParaMysql[3, 0] = "HdCtaContable";
            ParaMysql[3, 1] = HdCtaContable.ToString();
            ParaMysql[3, 2] = Ssql.CampoTipo(HdCtaContable.GetType().ToString());

            ParaMysql[4, 0] = "HdCcaf";
            ParaMysql[4, 1] = HdCcaf.ToString();
            ParaMysql[4, 2] = Ssql.CampoTipo(HdCcaf.GetType().ToString());

            ParaMysql[5, 0] = "HdTributable";
            ParaMysql[5, 1] = HdTributable.ToString();
            ParaMysql[5, 2] = Ssql.CampoTipo(HdTributable.GetType().ToString());

            ParaMysql[6, 0] = "HdSemCorr";
            ParaMysql[6, 1] = HdSemCorr.ToString();
            ParaMysql[6, 2] = Ssql.CampoTipo(HdSemCorr.GetType().ToString());

            ParaMysql[7, 0] = "HdTiempo";
            ParaMysql[7, 1] = HdTiempo.ToString();
            ParaMysql[7, 2] = Ssql.CampoTipo(HdTiempo.GetType().ToString());


            ParaMysql[8, 0] = "HdPropDs";
            ParaMysql[8, 1] = HdPropDs.ToString();
            ParaMysql[8, 2] = Ssql.CampoTipo(HdPropDs.GetType().ToString());

            StrSql = ParaMysql;
            return StrSql;

        }
        /// <summary>
        /// Limpio true clears Where; otherwise it builds " WHERE HdCodigo=n". The shared Were field
        /// is overwritten as well as returned, which Recupera relies on when it reads the field
        /// directly after calling this.
        /// </summary>
        private string were(bool Limpio)
        {
            if (Limpio)
            {
                Were = "";
            }
            else
            {
                Were = " WHERE HdCodigo=" + HdCodigo.ToString();
            }
            return Were;
        }

        /// <summary>
        /// Loads the row with the current HdCodigo into the fields. HdDescripcion is passed to
        /// LlenaEspacioNulo before the row is read.
        /// </summary>
        public void Recupera()
        {
            if (HdCodigo.ToString().Trim().Length > 0)
            {
                were(false);
                ClassBaseDatos OBD = new ClassBaseDatos();
                DataTable Has = OBD.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
                Subruti Ssql = new Subruti();
                Ssql.LlenaEspacioNulo(new string[] { "HdDescripcion" }, true, 0, ref Has, "c");

                // Only the first row is used; HdCodigo is the key in the WHERE clause.
                if (Has.Rows.Count > 0)
                {
                    HdCodigo = System.Convert.ToInt32(Has.Rows[0]["HdCodigo"].ToString());
                    HdDescripcion = Has.Rows[0]["HdDescripcion"].ToString();
                    HdTipo = System.Convert.ToInt32(Has.Rows[0]["HdTipo"].ToString());
                    HdTiempo = System.Convert.ToInt32(Has.Rows[0]["HdTiempo"].ToString());
                    HdCtaContable = System.Convert.ToInt32(Has.Rows[0]["HdCtaContable"].ToString());
                    HdCcaf = System.Convert.ToInt32(Has.Rows[0]["HdCcaf"].ToString());
                    HdTributable = OBD.DevBooleano(Has.Rows[0], "HdTributable");
                    HdSemCorr = OBD.DevBooleano(Has.Rows[0], "HdSemCorr");
                    HdPropDs = OBD.DevBooleano(Has.Rows[0], "HdPropDs");
                }
                else
                {
                    // When no row matches, every field is reset, HdCodigo included, so it becomes
                    // 0. HdTributable and HdSemCorr become true and HdPropDs false.
                    HdCodigo = 0;
                    HdDescripcion = "";
                    HdTipo = 0;
                    HdTiempo = 0;
                    HdCtaContable = 0;
                    HdCcaf = 0;
                    HdTributable = true;
                    HdSemCorr = true;
                    HdPropDs = false;
                }
            }
        }

        /// <summary>
        /// Loads the table ordered by HdCodigo and fills nulls in HdPropDs through LlenaCeroNulo.
        /// With Dbf true, the rows are replaced by those read from HABDESC.
        /// </summary>
        public System.Data.DataTable RecuperaTabla( bool Dbf)
        {
            ClassBaseDatos BD = new ClassBaseDatos();
            DataTable Haberes = BD.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + " ORDER BY HdCodigo");
            
            Subruti Ssql = new Subruti();
            Ssql.LlenaCeroNulo(new string[] {"HdPropDs" }, 0, ref Haberes, true);

            if (Dbf == true)
            {
                // Clearing the rows and accepting the changes keeps the database column schema but
                // drops its data. The DBF rows are then added into those same columns.
                Haberes.Rows.Clear();
                Haberes.AcceptChanges();

                // Keys are DBF column names and values are table column names. Each mapped DBF
                // value is copied as trimmed text.
                Dictionary<string, string> Campos = BD.CamposEquiv(false, Tablas.HaberesyDesc.ToString());
                string TablaDb = "HABDESC";
                DataTable Datos = Ssql.Tabla(TablaDb, "", ClassParametros.ConexionDbf);
                BD.LlenaCeroNuloTodo(ref Datos);

                bool bol = true;
  
                for (int i = 0; i < Datos.Rows.Count; i++)
                {
                    DataRow NewRow = Haberes.NewRow();
                    foreach (KeyValuePair<string, string> item in Campos)
                    {
                        // The inequality turns "2" into true for HdTributable and HdSemCorr, and
                        // inverts the result for HdPropDs. For example, "2" gives true for
                        // HdSemCorr but false for HdPropDs, and "0" gives false for HdSemCorr but
                        // true for HdPropDs.
                        if (item.Value == "HdTributable" || item.Value == "HdSemCorr" || item.Value == "HdPropDs")
                        {
                            bol = (Datos.Rows[i][item.Key].ToString().Trim() == "2") != (item.Value == "HdPropDs"); // como RecuperaDbf: 2 = si; HDTIEMPO 2 = no proporcional
                            NewRow[item.Value] = bol;
                        }
                        else
                        { NewRow[item.Value] = Datos.Rows[i][item.Key].ToString().Trim(); }

                    }

                    Haberes.Rows.Add(NewRow);
                }
                
            }
            
            // The result is cached in Hds as well as returned.
            Hds = Haberes;

            return Haberes;
        }

        /// <summary>
        /// Returns rows whose HdCcaf is above zero, ordered by code, with HdPropDs nulls filled the
        /// same way as in RecuperaTabla.
        /// </summary>
        public System.Data.DataTable CcafCod()
        {
            ClassBaseDatos BD = new ClassBaseDatos();
            DataTable Haberes = BD.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + " where HdCcaf>0 ORDER BY HdCodigo");
            
            Subruti Ssql = new Subruti();
            Ssql.LlenaCeroNulo(new string[] {"HdPropDs" }, 0, ref Haberes, true);

            return Haberes;
        }


        /// <summary>
        /// Imports every HABDESC row into the database table by loading it into the fields and
        /// calling Graba. Afterwards, the fields hold the last row read.
        /// </summary>
        public bool RecuperaDbf()
        {
            Subruti Ssql = new Subruti();
            string TablaDb = "HABDESC";
            DataTable Datos = Ssql.Tabla(TablaDb, "", ClassParametros.ConexionDbf);
            // Nulls in these three columns become 0 first. This gives Convert.ToInt32 a number for
            // HDTIEMPO and leaves the flags at their non-"2" result.
            Ssql.LlenaCeroNulo(new string[] {"HDTRIBU","HDSEMCOR", "HDTIEMPO" }, 0, ref Datos, true);

             bool Yano = true;


            for (int i = 0; i < Datos.Rows.Count; i++)
            {
                HdCodigo = System.Convert.ToInt32(Datos.Rows[i]["HDCODIG"].ToString());
                HdDescripcion = Datos.Rows[i]["HDDESCRI"].ToString();
                HdTipo = System.Convert.ToInt32(Datos.Rows[i]["HDTIPO"].ToString());
                HdTiempo = 0;
                HdCtaContable = System.Convert.ToInt32(Datos.Rows[i]["HDVALOR"].ToString());
                HdCcaf = System.Convert.ToInt32(Datos.Rows[i]["HDCCAF"].ToString());
                HdTributable = false;
                if (Datos.Rows[i]["HDTRIBU"].ToString().Trim() == "2")
                {
                    HdTributable = true;
                }
                HdSemCorr = false;
                // A "2" here marks HdSemCorr true. Unlike HDTRIBU, the value is compared without
                // Trim.
                if (Datos.Rows[i]["HDSEMCOR"].ToString() == "2")
                {
                    HdSemCorr = true;
                }
                // HdPropDs is the inverse flag: an HDTIEMPO of 2 gives false, and any other
                // number, including a filled-in 0, gives true.
                HdPropDs = true;
                if (System.Convert.ToInt32(Datos.Rows[i]["HDTIEMPO"].ToString()) == 2)
                {
                    HdPropDs = false;
                }

               // Graba sits left of && so every row is saved even after an earlier failure. Yano
               // ends false if any save failed. Because Graba chooses INSERT or UPDATE by code,
               // running the import again updates existing rows.
               Yano = Graba() && Yano;
            }

            return Yano;
        }

        /// <summary>
        /// Runs the query DevSqlLike builds for TablaA from Codigo and Filtro. The table is chosen
        /// by the argument, not by the Tabla field.
        /// </summary>
        public System.Data.DataTable RecuAyuda(string TablaA, bool Codigo, string Filtro)
        {
            ClassBaseDatos BD = new ClassBaseDatos();
            DataTable Haberes = BD.TablaConFiltro(TablaA, BD.DevSqlLike(TablaA, Codigo, Filtro));
            return Haberes;
        }

        /// <summary>
        /// Builds a two-column list, Cod as int and Des as text, from either the DBF or the
        /// database table, both ordered by code. Des joins the trimmed code and description with a
        /// space: code 15 with description " Bono " gives "15 Bono".
        /// </summary>
        public System.Data.DataTable RecuperaCbo(bool Dbf)
        {
            StringBuilder Sql = new StringBuilder("SELECT ");
            System.Data.DataTable Haberes= new DataTable();
            System.Data.DataTable DtosHydDF = new DataTable();

            Haberes.Columns.Add("Cod", typeof(int));
            Haberes.Columns.Add("Des", typeof(string));

            if (Dbf == true)
            {
                Subruti Ssql = new Subruti();
                DtosHydDF = Ssql.Tabla(new StringBuilder("SELECT HDCODIG,HDDESCRI FROM HABDESC order by HDCODIG"), ClassParametros.ConexionDbf);

                for (int i = 0; i < DtosHydDF.Rows.Count; i++)
                {
                    // Cod is supplied as a string, and the DataTable converts it to the column's
                    // int type when the row is added.
                    Haberes.Rows.Add(DtosHydDF.Rows[i]["HDCODIG"].ToString(), DtosHydDF.Rows[i]["HDCODIG"].ToString().Trim()+" "+ DtosHydDF.Rows[i]["HDDESCRI"].ToString().Trim());
                }

            }
            else
            {
                Sql.Append("HdCodigo,HdDescripcion FROM " + Tabla + " order by HdCodigo");
                DtosHydDF = new ClassBaseDatos().TablaConFiltro(Tabla, Sql.ToString());
                for (int i = 0; i < DtosHydDF.Rows.Count; i++)
                    Haberes.Rows.Add(DtosHydDF.Rows[i]["HdCodigo"].ToString(), DtosHydDF.Rows[i]["HdCodigo"].ToString().Trim() + " " + DtosHydDF.Rows[i]["HdDescripcion"].ToString().Trim());
            }
            return Haberes;


        }

    }
}
