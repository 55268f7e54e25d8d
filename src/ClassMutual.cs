/*
 * Keeps one row of the Mutual table in fields and moves it between those fields and the database
 * through ClassBaseDatos and Subruti. Recupera loads a row by MtCodigo, Graba saves the fields,
 * and Elimina deletes by code. Graba relies on shared state: ExisteRegistro first sets InsUpd and
 * Were, which the statement builder then reads. RecuperaDbf copies rows from a DBF table into the
 * fields and saves each one through Graba.
 */
using System;
using System.Text;
using System.Data;

namespace Zallelio
{
    class ClassMutual
    {

        private int MtCodigo;
        private string MtNombre;
        private int MtPrevired;
        private string Tabla = "Mutual";
        private string InsUpd;
        private string Were;
        private DataTable MtMutual;
        private DataTable MtMutuals;

        public DataTable c_MtMutual
        { get { return MtMutual; } set { MtMutual = value; } }
        public DataTable c_MtMutuals
        { get { return MtMutuals; } set { MtMutuals = value; } }
        public int c_MtCodigo
        { get { return MtCodigo; } set { MtCodigo = value; } }
        public string c_MtNombre
        { get { return MtNombre; } set { MtNombre = value; } }
        public int c_MtPrevired
        { get { return MtPrevired; } set { MtPrevired = value; } }


        public void Recupera()
        {
            // An MtCodigo of 0 still passes this check and queries WHERE MtCodigo=0.
            if (MtCodigo.ToString().Trim().Length > 0)
            {
                Were = " WHERE MtCodigo=" + MtCodigo.ToString();
                ClassBaseDatos Cbd = new ClassBaseDatos();

                DataTable Dt = Cbd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were + " ORDER BY MtCodigo");
                if (Dt.Rows.Count > 0)
                {
                    MtNombre = Dt.Rows[0]["MtNombre"].ToString();
                    // Convert.ToInt32 throws a FormatException if the column text is empty or not
                    // numeric.
                    MtPrevired = Convert.ToInt32(Dt.Rows[0]["MtPrevired"].ToString());
                }
                else
                {
                    // When no row matches, the name and Previred values are cleared, and MtMutual
                    // still receives the empty table.
                    MtNombre = "";
                    MtPrevired = 0;
                }
                MtMutual = Dt;
            }

        } // RECUPERA

        public bool Graba()
        {
            bool MiGraba = true;
            // This call must come first: its return value is ignored, and its only purpose is to
            // set InsUpd and Were for the statement built below.
            ExisteRegistro();

            Subruti cSubruti = new Subruti();
            ClassBaseDatos Cbd = new ClassBaseDatos();
            MiGraba = Cbd.Graba(cSubruti.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));

            return MiGraba;
        }

        public bool Elimina()
        {
            bool MiGraba = true;
            Subruti cSubruti = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            Were = " WHERE MtCodigo=" + MtCodigo;
            ClassBaseDatos Cbd = new ClassBaseDatos();
            MiGraba = Cbd.EliminaRegistro(Tabla, Were);
            return MiGraba;
        }

        /// <summary>
        /// The text is appended as given, so the caller supplies the leading space and keyword,
        /// e.g. " WHERE MtPrevired=5" gives "SELECT * FROM Mutual WHERE MtPrevired=5". A blank
        /// string returns the whole table.
        /// </summary>
        public DataTable Recupera(string Were)
        {
            StringBuilder Sql = new StringBuilder("SELECT * FROM " + Tabla);
            if (Were.Trim().Length > 0)
            {
                Sql.Append(Were);
            }
            ClassBaseDatos Cbd = new ClassBaseDatos();
            DataTable Dt = Cbd.TablaConFiltro(Tabla, Sql.ToString());
            MtMutuals=Dt;
            return Dt;
        }
        #region privadas

        private string ExisteRegistro()
        {
            ClassBaseDatos Cbd = new ClassBaseDatos();
            if (!Cbd.ExisteRegistro("SELECT COUNT(MtCodigo) FROM " + Tabla + " WHERE MtCodigo=" + MtCodigo))
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = " WHERE MtCodigo=" + MtCodigo;
            }

            return InsUpd;
        }

        private string[,] ISqlStr(string Cual)
        {
            string[,] MatDatos = new string[1, 0];
            Subruti Sb = new Subruti();
            // Each row holds a column name, its value as text, and a type code that CampoTipo
            // derives from the runtime type name. A null MtNombre throws here, so it must be set
            // before Graba.
            MatDatos = new string[,]{      { "MtCodigo", MtCodigo.ToString(), Sb.CampoTipo((MtCodigo).GetType().ToString()) },
                                           { "MtNombre", MtNombre.ToString(), Sb.CampoTipo((MtNombre).GetType().ToString()) },
                                           { "MtPrevired", MtPrevired.ToString(), Sb.CampoTipo((MtPrevired).GetType().ToString()) }                                                 
                                     };
            return MatDatos;
        }

        /// <summary>
        /// The fields are overwritten on each pass, so after the loop they hold the last row read.
        /// Graba results are not checked.
        /// </summary>
        public void RecuperaDbf()
        {
            Subruti C = new Subruti();
            string MiTabla = "CCAFMUTU";

            DataTable Dt1 = C.Tabla(MiTabla, " WHERE MCTIPO=2", ClassParametros.ConexionDbf);
            for (int i = 0; i < Dt1.Rows.Count; i++)
            {
                MtCodigo = Convert.ToInt32(Dt1.Rows[i]["MCCODI"].ToString());
                MtNombre = Dt1.Rows[i]["MCNOMR"].ToString();
                MtPrevired = Convert.ToInt32(Dt1.Rows[i]["MCRUT"].ToString());
                Graba();
            }
        }

        #endregion
    }  // Class
}  // Namespace
