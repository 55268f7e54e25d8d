/*
 * Maps Ccaf table rows, keyed by CfCodigo, to a name, an integer CfPrevired and five yes/no flags,
 * and saves them back. Recupera with no argument loads the record for the current CfCodigo into
 * the fields and keeps the result in CfCcaf, while Recupera(string) returns a filtered set and
 * keeps it in CfCcafs. Graba uses ExisteRegistro to set the shared InsUpd and Were fields to
 * UPDATE with a WHERE clause or INSERT without one, then builds the statement from ISqlStr.
 * RecuperaDbf imports the CCAFMUTU rows with MCTIPO=1 by loading each into the fields and calling
 * Graba.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassCcaf
    {
        /// <summary>
        /// Every SQL string built in this class starts from this table name.
        /// </summary>
        private string Tabla = "Ccaf";
        int CfCodigo;
        string CfNombre;
        int CfPrevired;
        bool CfCredito;
        bool CfDental;
        bool CfLeasing;
        bool CfSeguro;
        bool CfOtro;
        /// <summary>
        /// InsUpd and Were are shared by ExisteRegistro, Elimina and Graba; Recupera also leaves
        /// its own filter in Were, which Graba replaces through ExisteRegistro.
        /// </summary>
        string InsUpd;
        string Were;
        DataTable CfCcaf;
        DataTable CfCcafs;

        public DataTable c_CfCcaf
        {
            get { return CfCcaf; }
            set { CfCcaf = value; }
        }

        public DataTable c_CfCcafs
        {
            get { return CfCcafs; }
            set { CfCcafs = value; }
        }
        public int c_CfCodigo
        {
            get { return CfCodigo; }
            set { CfCodigo = value; }
        }
        public string c_CfNombre
        {
            get { return CfNombre; }
            set { CfNombre = value; }
        }
        public int c_CfPrevired
        {
            get { return CfPrevired; }
            set { CfPrevired = value; }
        }
        public bool c_CfCredito
        {
            get { return CfCredito; }
            set { CfCredito = value; }
        }
        public bool c_CfDental
        {
            get { return CfDental; }
            set { CfDental = value; }
        }
        public bool c_CfLeasing
        {
            get { return CfLeasing; }
            set { CfLeasing = value; }
        }
        public bool c_CfSeguro
        {
            get { return CfSeguro; }
            set { CfSeguro = value; }
        }
        public bool c_CfOtro
        {
            get { return CfOtro; }
            set { CfOtro = value; }
        }
        public void Recupera()
        {
            if (CfCodigo.ToString().Trim().Length > 0)
            {
                Were = " WHERE CfCodigo=" + CfCodigo.ToString();
                ClassBaseDatos BasedeConexion = new ClassBaseDatos();
                DataTable table = BasedeConexion.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were + " ORDER BY CfCodigo");
                // With no match every field except CfCodigo is reset, and the empty table is still
                // stored in c_CfCcaf.
                if (table.Rows.Count > 0)
                {
                    CfNombre = table.Rows[0]["CfNombre"].ToString();
                    CfPrevired = Convert.ToInt32(table.Rows[0]["CfPrevired"].ToString());
                    // The five flags are read with ClassBaseDatos.DevBooleano, from the first row
                    // only.
                    CfCredito = BasedeConexion.DevBooleano(table.Rows[0], "CfCredito");
                    CfDental = BasedeConexion.DevBooleano(table.Rows[0], "CfDental");
                    CfLeasing = BasedeConexion.DevBooleano(table.Rows[0], "CfLeasing");
                    CfOtro = BasedeConexion.DevBooleano(table.Rows[0], "CfOtro");
                    CfSeguro = BasedeConexion.DevBooleano(table.Rows[0], "CfSeguro");
                }
                else
                {
                    CfNombre = "";
                    CfPrevired = 0;
                    CfCredito = false;
                    CfDental = false;
                    CfLeasing = false;
                    CfOtro = false;
                    CfSeguro = false;
                }
                c_CfCcaf = table;
            }
        }
        public bool Graba()
        {
            bool blnRetorno = true;
            // Must come first: it decides INSERT or UPDATE by counting rows with the current
            // CfCodigo and sets Were to match.
            ExisteRegistro();
            Subruti subruti = new Subruti();
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            blnRetorno = BasedeConexion.Graba(subruti.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return blnRetorno;
        }
        public bool Elimina()
        {
            bool blnRetorno = true;
            Subruti subruti = new Subruti();
            InsUpd = Zallelio.TipoGrabacion.DELETE.ToString();
            Were = " WHERE CfCodigo=" + CfCodigo;
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            // The result is returned as EliminaRegistro gives it; InsUpd is set to DELETE but is
            // not passed to that call.
            blnRetorno = BasedeConexion.EliminaRegistro(Tabla, Were);
            return blnRetorno;
        }
        /// <summary>
        /// The parameter hides the Were field, which stays untouched. It is appended right after
        /// the table name, so it needs its own leading space, e.g. " WHERE CfPrevired=3"; an empty
        /// or blank string returns every row, and a null one throws on Trim.
        /// </summary>
        public DataTable Recupera(string Were)
        {
            System.Text.StringBuilder vSql = new System.Text.StringBuilder("SELECT * FROM " + Tabla);
            if (Were.Trim().Length > 0)
            {
                vSql.Append(Were);
            }

            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            DataTable table = BasedeConexion.TablaConFiltro(Tabla, vSql.ToString());
            CfCcafs = table;
            return table;
        }
        string ExisteRegistro()
        {
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            // E.g. CfCodigo 4 gives "SELECT COUNT(CfCodigo) FROM Ccaf WHERE CfCodigo=4".
            if (BasedeConexion.ExisteRegistro("SELECT COUNT(CfCodigo) FROM " + Tabla + " WHERE CfCodigo=" + CfCodigo))
            {
                InsUpd = Zallelio.TipoGrabacion.UPDATE.ToString();
                Were = " WHERE CfCodigo=" + CfCodigo;
            }
            else
            {
                InsUpd = Zallelio.TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            return (InsUpd);
        }

        string[,] ISqlStr(string Cual)
        {
            string[,] vSql = new string[1, 0];
            Subruti subruti = new Subruti();
            // Eight rows of column name, value text and the CampoTipo code for the .NET type name;
            // the flags become "True" or "False" from bool.ToString, with System.Boolean as their
            // type name.
            string[,] SqlStr = new string[8, 3]{
            {"CfCodigo", CfCodigo.ToString() ,subruti.CampoTipo(CfCodigo.GetType().ToString() )},
            {"CfNombre", CfNombre.ToString(),subruti.CampoTipo(CfNombre.GetType().ToString() )},
            {"CfPrevired", CfPrevired.ToString() ,subruti.CampoTipo(CfPrevired.GetType().ToString() )},
            {"CfCredito", CfCredito.ToString() ,subruti.CampoTipo(CfCredito.GetType().ToString() )},
            {"CfDental", CfDental.ToString() ,subruti.CampoTipo(CfDental.GetType().ToString() )},
            {"CfLeasing", CfLeasing.ToString() ,subruti.CampoTipo(CfLeasing.GetType().ToString() )},
            {"CfSeguro", CfSeguro.ToString() ,subruti.CampoTipo(CfSeguro.GetType().ToString() )},
            {"CfOtro", CfOtro.ToString() ,subruti.CampoTipo(CfOtro.GetType().ToString() )}
            };
            vSql = SqlStr;
            return vSql;
        }
        public void RecuperaDbf()
        {
            Subruti subruti = new Subruti();
            string vTabla = "CCAFMUTU";
            DataTable vTab = subruti.Tabla(vTabla, " WHERE MCTIPO=1", ClassParametros.ConexionDbf);
            // The five flag columns are passed to LlenaEspacioNulo before they are read as text
            // below.
            subruti.LlenaEspacioNulo(new string[] { "MCCRED", "MCCODE", "MCLEAS", "MCSEGU", "MCOTRO" }, true, 0, ref vTab, "c");
            for (int x = 0; x < vTab.Rows.Count; x++)
            {
                // Convert.ToInt32 throws on an MCCODI or MCRUT value that is not numeric, ending
                // the import with earlier rows already saved.
                CfCodigo = Convert.ToInt32(vTab.Rows[x]["MCCODI"].ToString());
                CfNombre = vTab.Rows[x]["MCNOMR"].ToString();
                CfPrevired = Convert.ToInt32(vTab.Rows[x]["MCRUT"].ToString());
                // Flags are reset on every row so no value carries over from the previous record;
                // only "S" after trimming and upper-casing counts as true, so " s" also does.
                CfCredito = false;
                CfDental = false;
                CfLeasing = false;
                CfOtro = false;
                CfSeguro = false;
                if (vTab.Rows[x]["MCCRED"].ToString().Trim().ToUpper() == "S")
                {
                    CfCredito = true;
                }
                if (vTab.Rows[x]["MCCODE"].ToString().Trim().ToUpper() == "S")
                {
                    CfDental = true;
                }
                if (vTab.Rows[x]["MCLEAS"].ToString().Trim().ToUpper() == "S")
                {
                    CfLeasing = true;
                }
                if (vTab.Rows[x]["MCSEGU"].ToString().Trim().ToUpper() == "S")
                {
                    CfSeguro = true;
                }
                if (vTab.Rows[x]["MCOTRO"].ToString().Trim().ToUpper() == "S")
                {
                    CfOtro = true;
                }
                // Each row is saved separately and reaches INSERT or UPDATE through ExisteRegistro
                // on its own code; afterwards the fields hold the last row read.
                Graba();
            }
        }
    }
}
