/*
 * Keeps one Isapre record (month, year, code, name and a Previred number) and moves it between
 * these fields and the Isapre database table through ClassBaseDatos and Subruti. Graba first
 * checks whether a row with the current IsCodigo exists, which decides between insert and update,
 * and then passes field triples to the SQL builder. Recupera loads matching rows into IsDt and
 * copies the first row into the fields. RecuperaTabla loads the whole table and can replace its
 * rows with ones read from a DBF ISAPRE table, keeping that source in IsDbf for LlenaClaseDbf.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Zallelio
{
    class ClassIsapre
    {
        int IsMes;

        public int IsMes_ { get { return IsMes; } set { IsMes = value; } }


        int IsAño;


        public int IsAño_ { get { return IsAño; } set { IsAño = value; } }

        int IsCodigo;

        public int IsCodigo_
        {
            get { return IsCodigo; }
            set { IsCodigo = value; }
        }

        string IsNombre;

        public string IsNombre_
        {
            get { return IsNombre; }
            set { IsNombre = value; }
        }

        int IsPrevired;

        public int IsPrevired_
        {
            get { return IsPrevired; }
            set { IsPrevired = value; }
        }

        /// <summary>
        /// Shared WHERE clause for the existence check, delete, save and load. It is rebuilt by
        /// were() from IsCodigo before each use, so IsCodigo must be set first. IsMes and IsAño are
        /// not part of it.
        /// </summary>
        string Were;

        string Tabla;

        DataTable IsDt;

        public DataTable IsDt_
        {
            get {
                return IsDt;
            }
            set {
                IsDt = value;
            }
        }
        /// <summary>
        /// Statement kind. ExisteRegistro or EliminaRegistro sets it, and Graba reads it.
        /// </summary>
        private string InsUpd;

        DataTable IsDtTodo;

        public DataTable IsDtTodo_
        {
            get {
                return IsDtTodo;
            }
            set {
                IsDtTodo = value;
            }
        }

        public DataTable IsDbf_
        {
            get
            {
                return IsDbf;
            }
            set
            {
                IsDbf = value;
            }
        }

        /// <summary>
        /// DBF source rows, filled by RecuperaTabla(true). LlenaClaseDbf reads them, so that call
        /// has to come first.
        /// </summary>
        DataTable IsDbf;
        

        public ClassIsapre()
        {
            Tabla = "Isapre";
        }

        /// <summary>
        /// Counts the rows with the current IsCodigo. A count of zero stores INSERT in InsUpd, and
        /// any other count stores UPDATE.
        /// </summary>
        string ExisteRegistro()
        {
            were(false);
            ClassBaseDatos SClase = new ClassBaseDatos();
            if (!SClase.ExisteRegistro("SELECT COUNT(IsCodigo) FROM " + Tabla + Were))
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
        /// Each row of the result holds a column name, the value as text, and a type tag that
        /// CampoTipo derives from the runtime type name, for example System.Int32 for the int
        /// fields.
        /// </summary>
        string[,] ISqlStr(string Cual)
        {
            string[,] Sql = new string[1, 0];
            Subruti SubrutiL = new Subruti();
            string[,] Sql1 = new string[5, 3] {
			{ "IsMes", IsMes.ToString(), SubrutiL.CampoTipo(IsMes.GetType().ToString()) },
            { "IsAño", IsAño.ToString(), SubrutiL.CampoTipo(IsAño.GetType().ToString()) },
			{ "IsCodigo", IsCodigo.ToString(), SubrutiL.CampoTipo(IsCodigo.GetType().ToString()) },
			{ "IsNombre", IsNombre.ToString(), SubrutiL.CampoTipo(IsNombre.GetType().ToString()) },
			{ "IsPrevired", IsPrevired.ToString(), SubrutiL.CampoTipo(IsPrevired.GetType().ToString()) }
			};
            Sql = Sql1;
            return Sql;
        }

        public bool EliminaRegistro()
        {
            bool Sale = true;

            Subruti SubrutiL = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            were(false);
            ClassBaseDatos SClase = new ClassBaseDatos();
            Sale = SClase.EliminaRegistro(Tabla, Were);
            return Sale;
        }

        /// <summary>
        /// ExisteRegistro runs first so that InsUpd and Were are both set before SqlGraba builds
        /// the statement.
        /// </summary>
        public bool Graba()
        {
            bool Sale = true;

            ExisteRegistro();

            Subruti SubrutiL = new Subruti();
            ClassBaseDatos SClase = new ClassBaseDatos();
            Sale = SClase.Graba(SubrutiL.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Sale;
        }

        public void Recupera()
        {
            if (IsCodigo.ToString().Trim().Length > 0)
            {
                were(false);
                ClassBaseDatos SClase = new ClassBaseDatos();
                DataTable Dt2 = SClase.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were + " ORDER BY IsCodigo");

                IsDt = Dt2;
                LlenaClase();
            }
        }
        /// <summary>
        /// Copies only the first row of IsDt. If the table has no rows, it clears the name and
        /// zeroes IsPrevired.
        /// </summary>
        public void LlenaClase()
        {
            DataTable Dt = IsDt;
            if (Dt.Rows.Count > 0)
            {
                IsNombre = Dt.Rows[0]["IsNombre"].ToString();
                IsPrevired = Convert.ToInt32(Dt.Rows[0]["IsPrevired"].ToString());
            }
            else
            {
                IsNombre = "";
                IsPrevired = 0;
            }
        }

        /// <summary>
        /// Filters IsDbf on ISCODIGO equal to the current code, and the DBF column ISRUT feeds
        /// IsPrevired. If no row matches, the fields keep their previous values.
        /// </summary>
        public void LlenaClaseDbf()
        {
            DataTable Dt = new DataView(IsDbf, "ISCODIGO=" + IsCodigo, "", DataViewRowState.CurrentRows).ToTable();
            if (Dt.Rows.Count > 0)
            {
                IsNombre = Dt.Rows[0]["ISNOMBRE"].ToString();
                IsPrevired = Convert.ToInt32(Dt.Rows[0]["ISRUT"].ToString());
            }
        }

        /// <summary>
        /// The returned table is also stored in IsDtTodo.
        /// </summary>
        public DataTable RecuperaTabla(bool Dbf)
        {
            ClassBaseDatos SClase = new ClassBaseDatos();

            string Ordering = " ORDER BY IsCodigo";
            DataTable Dt2 = SClase.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Ordering);

            if (Dbf)
            {
                // Clearing the rows keeps the database table's schema, so the DBF rows added below
                // use its column names.
                Dt2.Rows.Clear();
                Dt2.AcceptChanges();

                Subruti SubrutiL = new Subruti();

                DataRow Dr;

                DataTable DtIsapre = SubrutiL.Tabla("ISAPRE", "", ClassParametros.ConexionDbf);

                Dictionary<string, string> DiccIsapre = SClase.CamposEquiv(false, Tablas.Isapre.ToString());

                SClase.LlenaCeroNuloTodo(ref DtIsapre);
                IsDbf = DtIsapre;

                for (int Rr = 0; Rr < DtIsapre.Rows.Count; Rr++)
                {
                    Dr = Dt2.NewRow();

                    // Each key is a DBF column and each value is the matching destination column.
                    // Values are copied as trimmed text.
                    foreach (KeyValuePair<string, string> Item in DiccIsapre)
                    {
                        Dr[Item.Value] = DtIsapre.Rows[Rr][Item.Key].ToString().Trim();
                    }
                    Dt2.Rows.Add(Dr);
                }
            }
            IsDtTodo = Dt2;
            return Dt2;
        }
        /// <summary>
        /// Passing true clears the filter. Passing false with IsCodigo 7 gives " WHERE
        /// IsCodigo=7".
        /// </summary>
        void were(bool Limpio)
        {
            if (Limpio)
            {
                Were = "";
            }
            else
            {
                Were = " WHERE " + " IsCodigo=" + IsCodigo + "";
            }
        }
    }
}
