/*
 * Keeps one guarantor link (a PrCodigo plus the arrendatario and aval ruts) and saves, deletes or
 * lists it in the Avales table through ClassBaseDatos and Subruti. Grabar first has ExisteRegistro
 * check for a row with the same PrCodigo and PrRutAval, which sets InsUpd and Were. It then hands
 * those two strings and the field array from ISqlStr to SqlGraba. Elimina reuses the same
 * two-column condition, while RecuperaTodos filters on PrCodigo alone.
 */
using System;
using Dbf;
using System.Data;
using System.Data.SqlClient;

namespace Zallelio
{
    class ClassAvales
    {
        private String PrCodigo;
        private int PrRutArrendatario;
        private int PrRutAval;

        /// <summary>
        /// Condition text shared by were, ExisteRegistro, Grabar and Elimina; it keeps whatever the
        /// last call to were left, so Grabar and Elimina each rebuild it before use.
        /// </summary>
        private string Were;
        /// <summary>
        /// Operation name set by ExisteRegistro or Elimina; Grabar reads it right after
        /// ExisteRegistro sets it.
        /// </summary>
        private string InsUpd;
        DataTable DtTodo;

        public String PrCodigo_
        {
            get
            {
                return PrCodigo;
            }

            set
            {
                PrCodigo = value;
            }
        }
        public int PrRutArrendatario_
        {
            get
            {
                return PrRutArrendatario;
            }

            set
            {
                PrRutArrendatario = value;
            }
        }
        public int PrRutAval_
        {
            get
            {
                return PrRutAval;
            }
            set
            {
                PrRutAval = value;
            }
        }
        public DataTable DtTodo_
        {
            get
            {
                return DtTodo;
            }

            set
            {
                DtTodo = value;
            }
        }

        String Tabla = Tablas.Avales.ToString();

        /// <summary>
        /// Passes the Avales table name to ValidaBd on every construction, before any query in this
        /// class runs.
        /// </summary>
        public ClassAvales()
        {
            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();
            NClassBaseDatos.ValidaBd(Tablas.Avales.ToString());
        }

        /// <summary>
        /// Single quotes in PrCodigo are doubled so the value stays inside the SQL literal, and
        /// null is treated as an empty code. Only PrCodigo is matched, so every aval of that code
        /// is selected.
        /// </summary>
        private string wereprop()
        {
            return " WHERE  PrCodigo='" + (PrCodigo ?? "").Replace("'", "''") + "'";
        }
        /// <summary>
        /// With Limpio false, code A'1 and PrRutAval 5 give  WHERE  PrCodigo='A''1' AND
        /// PrRutAval=5; with Limpio true the condition is emptied.
        /// </summary>
        private void were(bool Limpio)
        {
            if (Limpio)
            {
                Were = "";
            }
            else
            {
                Were = " WHERE  PrCodigo='" + (PrCodigo ?? "").Replace("'", "''") + "' AND PrRutAval=" + PrRutAval;
            }
        }
        /// <summary>
        /// Counts rows matching both PrCodigo and PrRutAval and picks UPDATE when one exists,
        /// INSERT otherwise; Were keeps that condition afterwards for the caller.
        /// </summary>
        private String ExisteRegistro()
        {
            were(false);
            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();

            if (!NClassBaseDatos.ExisteRegistro("SELECT COUNT(PrCodigo) FROM " + Tabla + Were))
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
            }
            return InsUpd;
        }
        /// <summary>
        /// Builds one row per column holding the name, the value as text, and the CampoTipo result
        /// for the value's .NET type name (System.String for PrCodigo, System.Int32 for both ruts).
        /// PrCodigo must be set, since ToString is called on it.
        /// </summary>
        private string[,] ISqlStr(String Cual)
        {
            String[,] StrGrabar = new String[1, 0];

            Subruti SubRutinas = new Subruti();

            String[,] arrayStrGrabar = new String[3, 3];

            arrayStrGrabar[0, 0] = "PrCodigo";
            arrayStrGrabar[0, 1] = PrCodigo.ToString();
            arrayStrGrabar[0, 2] = SubRutinas.CampoTipo(PrCodigo.GetType().ToString()); ;

            arrayStrGrabar[1, 0] = "PrRutArrendatario";
            arrayStrGrabar[1, 1] = PrRutArrendatario.ToString();
            arrayStrGrabar[1, 2] = SubRutinas.CampoTipo(PrRutArrendatario.GetType().ToString());


            arrayStrGrabar[2, 0] = "PrRutAval";
            arrayStrGrabar[2, 1] = PrRutAval.ToString();
            arrayStrGrabar[2, 2] = SubRutinas.CampoTipo(PrRutAval.GetType().ToString());

            StrGrabar = arrayStrGrabar;

            return StrGrabar;
        }
        /// <summary>
        /// The result is also kept in DtTodo, so DtTodo_ reflects the last lookup.
        /// </summary>
        public DataTable RecuperaTodos()
        {
            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();

            DataTable dt = NClassBaseDatos.TablaConFiltro(Tabla, "Select * from " + Tabla + wereprop());
            DtTodo = dt; return dt;
        }

        public Boolean Grabar()
        {
            Boolean Ok = true;

            // Must run before SqlGraba, because it is what fills InsUpd and Were.
            ExisteRegistro();

            Subruti SubRutinas = new Subruti();

            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();
            Ok = NClassBaseDatos.Graba(SubRutinas.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));

            return Ok;
        }
        public Boolean Elimina()
        {
            Boolean Ok = true;

            Subruti SubRutinas = new Subruti();
            // Targets only the row with this PrCodigo and PrRutAval, not every aval of the code.
            were(false);


            InsUpd = TipoGrabacion.DELETE.ToString();
            ClassBaseDatos NClassBaseDatos = new ClassBaseDatos();

            Ok = NClassBaseDatos.EliminaRegistro(Tabla, Were);

            return Ok;
        }
    }
}
