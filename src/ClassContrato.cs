/*
 * Holds the fields of one Contrato row and moves them to and from that table, where a row is keyed
 * by Concodi together with ConPunto. Graba first probes for the key to choose insert or update,
 * then passes the column triples from ISqlStr to Subruti.SqlGraba and ClassBaseDatos. Every read
 * and delete builds its WHERE clause from the same two key fields through Devuelvewere, which also
 * stores the clause in Were. TraspDbf imports a DBF CONTRATO table by loading these fields and
 * calling Graba for each text, and FormatoContrato copies one code's texts into a LIQSUEL DataSet.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace Zallelio
{
    class ClassContrato
    {

        private String Concodi = "";
        private String Condesc = "";
        private int ConPunto = 0;
        private String ConPDesc = "";
        private String ConTexto = "";
        private String Were;
        private string Tabla = "Contrato";
        private String InsUpd;
        private DataTable Dtc;
        private DataTable Dts;

        public String Concodi_
        {
            get { return Concodi; }
            set { Concodi = value; }
        }
        public String Condesc_
        {
            get { return Condesc; }
            set { Condesc= value; }
        }
        public int ConPunto_
        {
            get { return ConPunto; }
            set { ConPunto = value; }
        }
        public String ConPDesc_
        {
            get { return ConPDesc; }
            set { ConPDesc = value; }
        }
        public String ConTexto_
        {
            get { return ConTexto; }
            set { ConTexto = value; }
        }

        public bool EliminaRegistro()
        {
            Boolean Ok = true;
            Subruti sub = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            ClassBaseDatos claBD = new ClassBaseDatos();
            // The clause matches both Concodi and ConPunto, so only that single point is removed,
            // not every row of the code.
            Ok = claBD.EliminaRegistro(Tabla, Devuelvewere(false,false));

            return Ok;
        }
        private String ExisteRegistro()
        {
            ClassBaseDatos clase = new ClassBaseDatos();

            if (clase.ExisteRegistro("SELECT COUNT(Concodi) FROM " + Tabla + Devuelvewere(false,true)) == false) { InsUpd = TipoGrabacion.INSERT.ToString(); }
            else { InsUpd = TipoGrabacion.UPDATE.ToString(); };
            return InsUpd;
        }
        private String Devuelvewere(Boolean Todo, Boolean Consulta)
        {
            System.Text.StringBuilder sbWere = new System.Text.StringBuilder(" WHERE  Concodi=" +"'" +Escapa(Concodi) + "'");
            if (!Todo) { sbWere.Append (" and ConPunto=" + ConPunto); }
            else
            {
                if (Consulta){sbWere.Append(" order by ConPunto");}
            };
            Were = sbWere.ToString();
            return Were;
        }
        private static String Escapa(String Valor)
        {
            // Doubles each single quote so the value stays inside its SQL literal; null is
            // returned unchanged.
            return Valor == null ? Valor : Valor.Replace("'", "''");
        }
        public Boolean Graba()
        {
            Boolean bRetorno = true;
            // Must run before SqlGraba is built, because it sets InsUpd to the operation that call
            // receives.
            ExisteRegistro();
            Subruti clase = new Subruti();
            ClassBaseDatos clase1 = new ClassBaseDatos();
            bRetorno = clase1.Graba(clase.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Devuelvewere(false,false), true));
            return bRetorno;
        }
        private String[,] ISqlStr(String Cual)
        {
            String[,] a = new String[1, 0];
            Subruti clase = new Subruti();
            // One row per column, holding name, value as text, and the type code that CampoTipo
            // derives from the runtime type name. A null string property makes this throw, since
            // ToString and GetType are called on it.
            String[,] c = new String[5, 3];

            c[0, 0] = "Concodi";
            c[0, 1] = Concodi.ToString();
            c[0, 2] = clase.CampoTipo(Concodi.GetType().ToString());

            c[1, 0] = "Condesc";
            c[1, 1] = Condesc.ToString();
            c[1, 2] = clase.CampoTipo(Condesc.GetType().ToString());

            c[2, 0] = "ConPunto";
            c[2, 1] = ConPunto.ToString();
            c[2, 2] = clase.CampoTipo(ConPunto.GetType().ToString());

            c[3, 0] = "ConPDesc";
            c[3, 1] = ConPDesc.ToString();
            c[3, 2] = clase.CampoTipo(ConPDesc.GetType().ToString());

            c[4, 0] = "ConTexto";
            c[4, 1] = ConTexto.ToString();
            c[4, 2] = clase.CampoTipo(ConTexto.GetType().ToString());

            a = c;
            return a;
        }
        public DataTable Recupera()
        {
            ClassBaseDatos Cla = new ClassBaseDatos();
            DataTable Dt = Cla.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Devuelvewere(false,true));
            return Dt;
        }
        public DataTable RecuperaCont()
        {
            ClassBaseDatos Cla = new ClassBaseDatos();
            // Returns every point of the current Concodi, ordered by ConPunto, and keeps the table
            // in Dtc.
            DataTable Dt = Cla.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Devuelvewere(true, true));
            Dtc = Dt;
            return Dt;
        }
        public DataTable RecuperaTodo()
        {
            ClassBaseDatos Cla = new ClassBaseDatos();
            DataTable Dt = Cla.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + " order by Concodi" );
            // The full table, ordered by code, is kept in Dts and is also the lookup source for
            // CboContrato.
            Dts = Dt;
            return Dt;
        }
        public DataTable CboContrato()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("select distinct Concodi from " + Tabla);
            ClassBaseDatos clase = new ClassBaseDatos();
            DataTable dt = clase.TablaConFiltro(Tabla, sb.ToString());
            DataTable dtCargos = RecuperaTodo();
            DataRow[] dRow;
            String strSCargos = "";
            DataTable dtd = new DataTable();
            dtd.Columns.Add("Cod", typeof(string));
            dtd.Columns.Add("Des", typeof(string));
            // Each distinct code becomes a row; Des joins the code and the Condesc of the first
            // matching row, or stays empty when no row matches.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strSCargos = "";
                dRow = dtCargos.Select("Concodi='" + Escapa(dt.Rows[i]["Concodi"].ToString()) + "'");
                if (dRow.Length > 0) { strSCargos = dt.Rows[i]["Concodi"].ToString() + " " + dRow[0]["Condesc"].ToString(); }
                dtd.Rows.Add(new Object[] { dt.Rows[i]["Concodi"].ToString() , strSCargos});
            }
            return dtd;
        }
        public void TraspDbf()
        {
            Subruti clase = new Subruti();
            DataTable Dt = clase.Tabla("CONTRATO","", ClassParametros.ConexionDbf);
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                Concodi = Dt.Rows[i]["CONCODI"].ToString().Trim();
                Condesc = Dt.Rows[i]["CONDESC"].ToString().Trim();
                // The first text, CONANE1, is always saved at point 100, even when it is empty;
                // ConPDesc is not assigned, so it keeps whatever value it last held.
                ConPunto = 100;
                ConTexto  = Dt.Rows[i]["CONANE1"].ToString().Trim();
                Graba();
                // CONANE2 to CONANE7 are saved only when non-empty, at point j times 100; a filled
                // CONANE3 goes to point 300. Because Graba probes for the key first, running the
                // import again updates these rows instead of adding new ones.
                for (int j = 2; j <= 7; j++)
                {
                    if (Dt.Rows[i]["CONANE" + j.ToString().Trim()].ToString().Trim().Length > 0)
                    {
                        ConPunto = j * 100;
                        ConTexto = Dt.Rows[i]["CONANE" + j.ToString().Trim()].ToString().Trim();
                        Graba();
                    }
                }
            }
        }
        public DataSet FormatoContrato()
        {
            DataSet dts = new DataSet();
            DataTable Dt = new DataTable("LIQSUEL");
            Dt.Columns.Add("LIQHABDES", typeof(string));
            Dt.Columns.Add("LIQHABMON", typeof(string));
            Dt.Columns.Add("LIQDESDES", typeof(string));
            Dt.Columns.Add("LIQDESMON", typeof(string));
            // Reads through RecuperaCont, so Concodi must be set first; the texts arrive in
            // ConPunto order.
            DataTable tc = RecuperaCont();
            for (int i = 0; i < tc.Rows.Count; i++)
            {
                // Blank texts are skipped; each kept text fills LIQHABDES, and the other three
                // columns get empty strings.
                if(tc.Rows[i]["ConTexto"].ToString().Trim().Length > 0)
                {
                    Dt.Rows.Add(tc.Rows[i]["ConTexto"].ToString().Trim(),"","","");
                }
            }
            dts.Tables.Add(Dt);
            return dts;
        }
    }
}
