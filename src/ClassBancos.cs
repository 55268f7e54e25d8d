/*
 * Holds one bank's code and name and moves them between the Bancos table, a DBF row table and
 * callers. Recupera reads the row for BcCodigo into DtCod and copies the name out through
 * LlenaClase; LlenaClaseDbf does the same from the BCNOMB column of DtDbf. Graba lets
 * ExisteRegistro choose INSERT or UPDATE and the WHERE text, then passes them with the ISqlStr
 * field array to SqlGraba. Elimina and RecuperaTabla work on the table directly.
 */
using System;
using Dbf;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Zallelio
{
    class ClassBancos
    {
        private int BcCodigo;
        private string BcNombre;
        /// <summary>
        /// Whole bank list from the last RecuperaTabla call.
        /// </summary>
        private DataTable BcBancos;

        /// <summary>
        /// InsUpd and Were are set by ExisteRegistro or Elimina just before being read.
        /// </summary>
        string InsUpd;
        string Were;

        DataTable DtDbf;
        string Tabla = "Bancos";
        DataTable DtCod;

        public DataTable DtCod_
        {
            get
            {
                return DtCod;
            }

            set
            {
                DtCod = value;
            }
        }

        public int B_BcCodigo
        {
            get
            {
                return BcCodigo;
            }

            set
            {
                BcCodigo = value;
            }
        }
        public string B_BcNombre
        {
            get
            {
                return BcNombre;
            }

            set
            {
                BcNombre = value;
            }
        }
        public DataTable B_BcBancos
        {
            get
            {
                return BcBancos;
            }

            set
            {
                BcBancos = value;
            }
        }

        public DataTable DtDbf_
        {
            get
            {
                return DtDbf;
            }

            set
            {
                DtDbf = value;
            }
        }

        /// <summary>
        /// BcCodigo is an int, so no quoting is needed; code 12 gives  WHERE BcCodigo=12.
        /// </summary>
        private string DevuelveWere()
        {
            return " WHERE BcCodigo=" + BcCodigo.ToString();
        }

        public bool Graba()
        {
            Boolean Ok = true;
            Subruti SubRutinas = new Subruti();
            // Fills InsUpd and Were, which the SqlGraba call below depends on.
            ExisteRegistro();

            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();
            Ok = NClassBaseDatos.Graba(SubRutinas.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Ok;

        }
        public Boolean Elimina()
        {
            Boolean Ok = true;
            Subruti SubRutinas = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            Were = DevuelveWere();

            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();

            // Ok mirrors the result of EliminaRegistro for the row matching BcCodigo.
            if (!NClassBaseDatos.EliminaRegistro(Tabla, Were)) { Ok = false; }

            return Ok;

        }
        /// <summary>
        /// DtCod must already be set, by Recupera or DtCod_, before this runs. Only the first row
        /// is read, and an empty table clears the name rather than keeping the previous one.
        /// </summary>
        public void LlenaClase()
        {
            if (DtCod.Rows.Count > 0)
            {
                BcNombre = DtCod.Rows[0]["BcNombre"].ToString();
            }
            else
            {
                BcNombre = "";
            }
        }
        /// <summary>
        /// Unlike LlenaClase, an empty DtDbf leaves BcNombre unchanged, and the source column is
        /// BCNOMB rather than BcNombre.
        /// </summary>
        public void LlenaClaseDbf()
        {
            if (DtDbf.Rows.Count > 0)
            {
                DataRow row = DtDbf.Rows[0];
                BcNombre = row["BCNOMB"].ToString();
            }
        }

        /// <summary>
        /// Refreshes DtCod and BcNombre together for the current BcCodigo; with no matching row the
        /// name becomes empty.
        /// </summary>
        public void Recupera()
        {
            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();

            DataTable dt = NClassBaseDatos.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + DevuelveWere());
            DtCod = dt;
            LlenaClase();
        }
        /// <summary>
        /// An existing row gives UPDATE with the code condition; a missing one gives INSERT with an
        /// empty Were, as an insert has no existing row to match.
        /// </summary>
        private String ExisteRegistro()
        {
            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();

            //Se consulta la existencia del registro en la tabla
            if (NClassBaseDatos.ExisteRegistro("SELECT COUNT(*) FROM " + Tabla + DevuelveWere()))
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = DevuelveWere();
            }
            else
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            return InsUpd;
        }
        /// <summary>
        /// Two rows of name, text value and CampoTipo type: BcCodigo as System.Int32 and BcNombre
        /// as System.String. BcNombre must be non-null, because ToString and GetType are called on
        /// it.
        /// </summary>
        private string[,] ISqlStr(String Cual)
        {
            String[,] StrGrabar = new String[1, 0];

            Subruti SubRutinas = new Subruti();

            //SIEMPRE VAN 3 Campos en el arreglo [NombreCampo y Valor Campo y Tipo para UPDATE 

            String[,] arrayStrGrabar = new String[2, 3];

            arrayStrGrabar[0, 0] = "BcCodigo";
            arrayStrGrabar[0, 1] = BcCodigo.ToString();
            arrayStrGrabar[0, 2] = SubRutinas.CampoTipo(BcCodigo.GetType().ToString()); ;

            arrayStrGrabar[1, 0] = "BcNombre";
            arrayStrGrabar[1, 1] = BcNombre.ToString();
            arrayStrGrabar[1, 2] = SubRutinas.CampoTipo(BcNombre.GetType().ToString());


            StrGrabar = arrayStrGrabar;

            return StrGrabar;
        }
        public DataTable RecuperaTabla()
        {
            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();

            // Unfiltered and ordered by code; the table is also kept in BcBancos for B_BcBancos.
            BcBancos = NClassBaseDatos.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + " ORDER BY BcCodigo");

            return BcBancos;
        }


    }
}
