/*
 * Maps one row of the Cargos table, keyed by CarCodigo, onto fields and back, and also reads the
 * same records from a DBF source through ClassParametros.ConexionDbf. Saving goes through Graba.
 * Graba first calls ExisteRegistro, which sets the shared InsUpd and Were fields to UPDATE with a
 * WHERE clause or to INSERT with none, and then passes ISqlStr's column array to Subruti.SqlGraba.
 * Recupera and RecuperaDbf fill a DataTable and copy its first row into the fields through
 * LlenaClase or LlenaClaseDbf. RecuperaCbo and RecuperaTabla return lists ordered by code without
 * touching the single-record fields.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassCargos
    {
        int CarCodigo;
        string CarDescripcion;
        int CarIne;
        /// <summary>
        /// Operation name set by ExisteRegistro or Elimina and read by Graba; Were holds the
        /// matching filter and is empty for INSERT.
        /// </summary>
        string InsUpd;
        string Were;
        string Tabla;

        DataTable DtC;
        DataTable DtToda;
        DataTable DtDbf;

        public ClassCargos()
        {
            // The table name is the enum member's name, so every SQL string built here uses the
            // text "Cargos".
            Tabla = Tablas.Cargos.ToString();
        }

        public int CarCodigo_
        {
            get { return CarCodigo; }
            set { CarCodigo = value; }
        }

        public string CarDescripcion_
        {
            get { return CarDescripcion; }
            set { CarDescripcion = value; }
        }

        public int CarIne_
        {
            get { return CarIne; }
            set { CarIne = value; }
        }
        public DataTable DtC_
        {
            get { return DtC; }
            set { DtC = value; }
        }
        public DataTable DtToda_
        {
            get { return DtToda; }
            set { DtToda = value; }
        }

        public DataTable DtDbf_
        {
            get { return DtDbf; }
            // Assigning through this property hands the CARCUEN column to LlenaCeroNulo before the
            // table is kept; RecuperaDbf writes the field directly and calls LlenaCeroNuloTodo
            // instead.
            set
            {
                DtDbf = value;
                Subruti subruti = new Subruti();
                subruti.LlenaCeroNulo(new string[] { "CARCUEN" }, 0, ref DtDbf, true);
            }
        }
        public bool Graba()
        {
            bool blnRetorno = true;
            Subruti subruti = new Subruti();
            // Must run before the statement is built because it sets InsUpd and Were; its return
            // value is not used here.
            ExisteRegistro();
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            blnRetorno = BasedeConexion.Graba(subruti.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return blnRetorno;
        }
        string ExisteRegistro()
        {
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            // Counts rows with the same filter an update would use, e.g. CarCodigo 12 gives
            // "SELECT COUNT(*) FROM Cargos WHERE CarCodigo=12".
            if (BasedeConexion.ExisteRegistro("SELECT COUNT(*) FROM " + Tabla + DevuelveWere()))
            {
                InsUpd = Zallelio.TipoGrabacion.UPDATE.ToString();
                Were = DevuelveWere();
            }
            else
            {
                InsUpd = Zallelio.TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            return (InsUpd);
        }
        string DevuelveWere()
        {
            // The leading space lets callers append this straight after the table name.
            return " WHERE CarCodigo=" + CarCodigo.ToString();
        }

        string[,] ISqlStr(string Cual)
        {
            string[,] vSql = new string[1, 0];
            Subruti subruti = new Subruti();
            // Each row holds the column name, the value as text, and the type code CampoTipo
            // returns for the .NET type name such as System.Int32; CarDescripcion must be non-null
            // or ToString throws.
            string[,] SqlStr = new string[3, 3]{
            {"CarCodigo", CarCodigo.ToString() ,subruti.CampoTipo(CarCodigo.GetType().ToString() )},
            {"CarDescripcion", CarDescripcion.ToString(),subruti.CampoTipo(CarDescripcion.GetType().ToString() )},
            {"CarIne", CarIne.ToString() ,subruti.CampoTipo(CarIne.GetType().ToString() )}
            };
            vSql = SqlStr;
            return vSql;
        }

        public bool Elimina()
        {
            bool blnRetorno = true;
            Subruti subruti = new Subruti();
            InsUpd = Zallelio.TipoGrabacion.DELETE.ToString();
            Were = DevuelveWere();
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();

            // Returns false only when EliminaRegistro reports failure; InsUpd is set but not
            // passed to that call.
            if (!(BasedeConexion.EliminaRegistro(Tabla, Were)))
            { blnRetorno = false; }
            return blnRetorno;
        }

        /// <summary>
        /// Recupera un Cargo específico
        /// </summary>
        public void Recupera()
        {
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            // Filters by the current CarCodigo, so set CarCodigo_ before calling.
            DataTable table = BasedeConexion.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + DevuelveWere());
            DtC = table;
            LlenaClase();
        }

        public void RecuperaDbf()
        {
            Subruti subruti = new Subruti();
            System.Text.StringBuilder vSql = new System.Text.StringBuilder("select * from CARGOS");
            vSql.Append(" WHERE CARCODI=" + CarCodigo);
            DataTable vTabla = new DataTable();
            vTabla = subruti.Tabla(vSql, ClassParametros.ConexionDbf);
            subruti.LlenaCeroNuloTodo(ref vTabla);
            DtDbf = vTabla;
            LlenaClaseDbf();
        }

        /// <summary>
        /// Llena una clase con valores contenidos de la tabla
        /// </summary>
        public void LlenaClase()
        {
            // With no match the description and CarIne are cleared, but CarCodigo keeps the
            // requested value; DtC must be non-null.
            if (DtC.Rows.Count > 0)
            {
                CarCodigo = Convert.ToInt32(DtC.Rows[0]["CarCodigo"].ToString());
                CarDescripcion = DtC.Rows[0]["CarDescripcion"].ToString();
                CarIne = Convert.ToInt32(DtC.Rows[0]["CarIne"].ToString());
            }
            else
            {
                CarDescripcion = "";
                CarIne = 0;
            }
        }

        /// <summary>
        /// Recupera Tabla para llenar combo de Cargos
        /// </summary>
        public DataTable RecuperaCbo(bool Dbf)
        {
            System.Text.StringBuilder vSql = new System.Text.StringBuilder("SELECT ");
            DataTable vTabla = new DataTable();
            DataTable TablaTmp = new DataTable();

            // Cod holds the code and Des a label made of the code, a space and the trimmed
            // description, e.g. code 5 with "Jefe " becomes "5 Jefe".
            vTabla.Columns.Add("Cod", typeof(Int32));
            vTabla.Columns.Add("Des", typeof(String));
            if (Dbf)
            {
                Subruti subruti = new Subruti();

                TablaTmp = subruti.Tabla(new System.Text.StringBuilder("SELECT CARCODI,CARDESC FROM CARGOS order by CARCODI"), ClassParametros.ConexionDbf);
                for (int x = 0; x < TablaTmp.Rows.Count; x++)
                {
                    vTabla.Rows.Add(TablaTmp.Rows[x]["CARCODI"].ToString(),
                        TablaTmp.Rows[x]["CARCODI"].ToString().Trim() + " " + TablaTmp.Rows[x]["CARDESC"].ToString().Trim());
                }
            }
            else
            {
                // vSql already holds "SELECT ", so this branch appends only the column list,
                // source and ordering.
                vSql.Append("CarCodigo,CarDescripcion FROM " + Tabla + " order by CarCodigo");
                TablaTmp = new ClassBaseDatos().TablaConFiltro(Tabla, vSql.ToString());
                for (int x = 0; x < TablaTmp.Rows.Count; x++)
                    vTabla.Rows.Add(TablaTmp.Rows[x]["CarCodigo"].ToString(), TablaTmp.Rows[x]["CarCodigo"].ToString().Trim() + " " + TablaTmp.Rows[x]["CarDescripcion"].ToString().Trim());
            }
            return vTabla;
        }

        /// <summary>
        /// Llena una clase con valores contenidos de la tabla
        /// </summary>
        public void LlenaClaseDbf()
        {
            // Unlike LlenaClase, an empty DBF result leaves every field at its previous value.
            if (DtDbf.Rows.Count > 0)
            {
                CarCodigo = Convert.ToInt32(DtDbf.Rows[0]["CARCODI"].ToString());
                CarDescripcion = DtDbf.Rows[0]["CARDESC"].ToString();
                // CARCUEN feeds CarIne, so a value Convert.ToInt32 cannot parse throws here.
                CarIne = Convert.ToInt32(DtDbf.Rows[0]["CARCUEN"].ToString());
            }
        }


        /// <summary>
        /// Recupera la tabla completa de Cargos
        /// </summary>
        public DataTable RecuperaTabla()
        {
            ClassBaseDatos BasedeConexion = new ClassBaseDatos();
            // Keeps the whole table in DtToda as well as returning it.
            DtToda = BasedeConexion.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + " ORDER BY CarCodigo");
            return DtToda;
        }
    }
}
