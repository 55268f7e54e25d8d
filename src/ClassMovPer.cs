/*
 * Keeps one personnel movement of the MovPersonal table for a company, month and year, and copies
 * a month's movements from a DBF file into that table. The private were method builds the shared
 * Were filter at three widths: the whole month, one Rut, or one movement keyed by Rut, type and
 * both dates. ExisteRegistro must run before each save because it sets the InsUpd and Were values
 * that Graba uses. TraspasoDbf calls Graba once per file row. RecuperaRut fills MvDts with one
 * person's movements, taken from either the database or the file, and labels each row with a type
 * name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Linq;



namespace Zallelio
{
    class ClassMovPer
    {
        private int PerCliente = 0;
        private int PerEmpresa = 0;
        private int PerMes = 0;
        private int PerAño = 0;
        private int Rut = 0;
        private int Movtipo =  0;
        private DateTime Movdesde = new DateTime(1900, 1, 1);
        private DateTime Movhasta = new DateTime(1900, 1, 1);
        private int MovSubsi = 0;
        /// <summary>
        /// MvDt holds the rows last read by Recupera; MvDts holds those built by RecuperaRut, which
        /// have an extra Tipo column.
        /// </summary>
        DataTable MvDt;
        DataTable MvDts;
        public int PerCliente_
        {
            get { return PerCliente; }
            set { PerCliente = value; }
        }
        public int PerEmpresa_
        {
            get { return PerEmpresa; }
            set { PerEmpresa = value; }
        }
        public int PerMes_
        {
            get { return PerMes; }
            set { PerMes = value; }
        }
        public int PerAño_
        {
            get { return PerAño; }
            set { PerAño = value; }
        }
        public int Rut_
        {
            get { return Rut; }
            set { Rut = value; }
        }
        public int Movtipo_
        {
            get { return Movtipo; }
            set { Movtipo = value; }
        }
        public DateTime Movdesde_
        {
            get { return Movdesde; }
            set { Movdesde = value; }
        }
        public DateTime Movhasta_
        {
            get { return Movhasta; }
            set { Movhasta = value; }
        }
        public int MovSubsi_
        {
            get { return MovSubsi; }
            set { MovSubsi = value; }
        }
        public DataTable MvDt_
        {
            get { return MvDt; }
            set { MvDt = value; }
        }
        public DataTable MvDts_
        {
            get { return MvDts; }
            set { MvDts = value; }
        }
        string InsUpd;
        string Were;
        string Tabla;
        public ClassMovPer()
        {
            // The table name is the Tablas enum member's name, so renaming that member changes the
            // table every statement targets.
            Tabla = Tablas.MovPersonal.ToString();
        }
        public bool Elimina()
        {
            bool Todook = true;
            Subruti Utilidades = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            // Deletes the single movement that matches the full key, so Rut, Movtipo and both
            // dates must already be set.
            were(false,false,false);
            ClassBaseDatos cl = new ClassBaseDatos();
            Todook = cl.EliminaRegistro(Tabla, Were);
            return Todook;
        }
        public bool EliminaMes()
        {
            bool Todook = true;
            Subruti Utilidades = new Subruti();
            InsUpd =TipoGrabacion.DELETE.ToString();
            // The month-wide filter removes every movement of the company in that month and year,
            // whatever the Rut.
            were(false,false,true);
            ClassBaseDatos cl = new ClassBaseDatos();
            Todook = cl.EliminaRegistro(Tabla, Were);
            return Todook;
        }
        public DataTable RecuperaMes()
        {
            were(false,false,true);
            ClassBaseDatos Bd = new ClassBaseDatos();
            DataTable dt = Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were + " ORDER BY Movdesde");
            return dt;
        }
        public void Recupera()
        {
            DataTable dt;
            were(false, false, false);
            ClassBaseDatos Bd = new ClassBaseDatos();
            dt = Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were + " ORDER BY Movdesde");
            // Only the first row by Movdesde fills the fields. With no match they go back to 0 and
            // 1 January 1900. MvDt gets the table in either case.
            if (dt.Rows.Count > 0)
            {
                Movtipo = Convert.ToInt32(dt.Rows[0]["Movtipo"].ToString());
                Movdesde = Convert.ToDateTime(dt.Rows[0]["Movdesde"].ToString());
                Movhasta = Convert.ToDateTime(dt.Rows[0]["Movhasta"].ToString());
                MovSubsi = Convert.ToInt32(dt.Rows[0]["MovSubsi"].ToString());
            }
            else
            {
                Movtipo = 0;
                Movdesde = new DateTime(1900, 1, 1);
                Movhasta = new DateTime(1900, 1, 1);
                MovSubsi = 0;
            }
            MvDt = dt;
        }
        public DataTable RecuperaDbf()
        {
            Subruti Utilidades = new Subruti();
            DataTable dt = new DataTable();
            // The file name comes from NombreLibro given the libro name, month and year. If that
            // file is absent, the result is an empty table with no columns.
            string NombreLibro = Utilidades.NombreLibro(Libros.MovPersonal.ToString(),
                PerMes.ToString(), PerAño.ToString());
            if (Utilidades.ExisteArchivo(false, NombreLibro))
                dt = Utilidades.Tabla(NombreLibro, "", ClassParametros.ConexionCliente);
            return dt;
        }
        public void TraspasoDbf()
        {
            Subruti Utilidades = new Subruti();
            DateTime[] Fecha = new DateTime[] { new DateTime(1900, 1, 1), new DateTime(1900, 1, 1) };
            int Numericos = 0;
            DataTable dt, dt2;
            dt = RecuperaDbf();
            if (dt.Rows.Count > 0)
            {
                // MOVRUT and MOVTIP are passed to LlenaCeroNulo with 0 before Convert.ToInt32
                // reads them, since Convert throws on empty text.
                Utilidades.LlenaCeroNulo(new string[] { "MOVRUT", "MOVTIP" }, 0, ref dt, true);
                dt2 = RecuperaMes();
                // The month's existing rows are deleted before the import, so a second run
                // replaces rows instead of adding duplicates. This only happens when the file has
                // rows.
                if (dt2.Rows.Count > 0)
                    EliminaMes();
                for (int fila = 0; fila < dt.Rows.Count; fila++)
                {
                    Fecha = new DateTime[] { new DateTime(1900, 1, 1), new DateTime(1900, 1, 1) };
                    Rut = Convert.ToInt32(dt.Rows[fila]["MOVRUT"].ToString());
                    Movtipo = Convert.ToInt32(dt.Rows[fila]["MOVTIP"].ToString());
                    if (Movtipo == 0)
                        Movtipo = 4; //DOCENTE DIRECTO
                    DateTime.TryParse(dt.Rows[fila]["MOVDES"].ToString(), out Fecha[0]);
                    DateTime.TryParse(dt.Rows[fila]["MOVHAS"].ToString(), out Fecha[1]);
                    // A failed TryParse leaves DateTime.MinValue, year 1, which is mapped to 1
                    // January 1900 to match the defaults used elsewhere.
                    if (Fecha[0].Year == 1) // fecha invalida
                        Fecha[0] = new DateTime(1900, 1, 1);
                    if (Fecha[1].Year == 1) // fecha invalida
                        Fecha[1] = new DateTime(1900, 1, 1);
                    Movdesde = Fecha[0];
                    Movhasta = Fecha[1];
                    Numericos = 0;
                    int.TryParse(dt.Rows[fila]["MOVSUB"].ToString(), out Numericos);
                    MovSubsi = Numericos;
                    // Graba checks the full key per row, so two file rows with the same Rut, type
                    // and dates end as one row holding the later values. After the loop the
                    // instance keeps the last row's fields.
                    Graba();
                }
            }
        }
        public void RecuperaRut(bool Dbf)
        {
            DataTable dt1;
            DataView dv;
            DataRow dr;
            Dictionary<string, string> d;
            DateTime FechaNueva = new DateTime(1900, 1, 1);
            int i;
            were(false, true, false);
            ClassBaseDatos Bd = new ClassBaseDatos();
            // The SoloRut filter selects by company, month, year and Rut.
            MvDts = Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were + " ORDER BY Movdesde");
            // Tipo exists only in memory, at position 0, to hold the type name filled in at the
            // end.
            MvDts.Columns.Add("Tipo", typeof(string)).SetOrdinal(0);
            if (Dbf)
            {
                // With Dbf set, the database rows are discarded but the schema, including Tipo, is
                // kept and refilled from the file.
                MvDts.Rows.Clear();
                MvDts.AcceptChanges();
                dt1 = RecuperaDbf();
                dv = new DataView(dt1);
                if (dt1.Columns.Contains("MOVRUT")) // sin libro M del mes la tabla viene sin columnas
                    dv.RowFilter = "MOVRUT=" + Rut;
                dt1 = dv.ToTable();
                // Keys are file column names and values are table column names, as the reads from
                // dt1 and writes to dr below use them.
                d = Bd.CamposEquiv(false, Tablas.MovPersonal.ToString());
                Bd.LlenaCeroNuloTodo(ref dt1);
                FechaNueva = new DateTime(1900, 1, 1);
                for (int fila = 0; fila < dt1.Rows.Count; fila++)
                {
                    dr = MvDts.NewRow();
                    foreach (var col in d)
                    {
                        if (col.Value == "Movdesde" || col.Value=="Movhasta")
                        {
                            FechaNueva = new DateTime(1900, 1, 1);
                            // TryParse overwrites FechaNueva, so a date that fails to parse is
                            // stored as DateTime.MinValue, not as 1900.
                            DateTime.TryParse(dt1.Rows[fila][col.Key].ToString().Trim(), out FechaNueva);
                            dr[col.Value] = FechaNueva;
                        }
                        else
                            dr[col.Value] = dt1.Rows[fila][col.Key].ToString().Trim();
                    }
                    MvDts.Rows.Add(dr);
                }
            }
            // RegVirtual is indexed by Movtipo minus one, e.g. Movtipo 4 reads RegVirtual[3]. Rows
            // whose type is "0" keep an empty Tipo.
            string[] RegVirtual = Bd.RegCombo(TbVir.MovPerTipo.ToString());
            for (i = 0; i < MvDts.Rows.Count; i++)
                if (MvDts.Rows[i]["Movtipo"].ToString().Trim() != "0")
                    MvDts.Rows[i]["Tipo"] = RegVirtual[Convert.ToInt32(MvDts.Rows[i]["Movtipo"].ToString()) - 1];
        }
        private void were(bool Limpio, bool SoloRut,bool TodoMes)
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            StringBuilder sb = new StringBuilder();
            if (Limpio)
                Were = "";
            else
            {
                sb = new StringBuilder(" WHERE PerEmpresa=" + PerEmpresa + " AND PerMes=" + PerMes+" AND PerAño=" + PerAño);
                if (TodoMes)
                    Were = sb.ToString();
                else
                {
                if (SoloRut)
                    sb.Append(" AND Rut=" + Rut);
                else
                {
                    sb.Append(" AND Rut=" + Rut);
                    sb.Append(" AND Movtipo=" + Movtipo);
                    // Access date literals are wrapped in #, other databases get quoted text; both
                    // use the text ConvfechaAno produces.
                    if (ClassParametros.BaseDatosDefecto == TipoBd.Access.ToString())
                    {
                        sb.Append(" AND Movdesde =#" + Bd.ConvfechaAno(Movdesde) + "#");
                        sb.Append(" AND Movhasta=#" + Bd.ConvfechaAno(Movhasta) + "#");
                    }
                    else
                    {
                        sb.Append(" AND Movdesde ='" + Bd.ConvfechaAno(Movdesde) + "'");
                        sb.Append(" AND Movhasta='" + Bd.ConvfechaAno(Movhasta) + "'");
                    }
                }
                Were = sb.ToString();
                }
            }
        }
        private string ExisteRegistro()
        {
            were(false,false,false);
            ClassBaseDatos ClBd = new ClassBaseDatos();
            // On UPDATE, Were keeps the full-key filter from were. On INSERT it is cleared, since
            // the statement needs no filter.
            if (ClBd.ExisteRegistro("SELECT COUNT(Movtipo) FROM " + Tabla + Were))
                InsUpd = TipoGrabacion.UPDATE.ToString();
            else
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            return InsUpd;
        }
        public bool Graba()
        {
            bool Todook = true;
            // Must run before the statement is built, because it sets InsUpd and Were; its return
            // value is not used.
            ExisteRegistro();
            Subruti Utilidades = new Subruti();
            ClassBaseDatos cl = new ClassBaseDatos();
            Todook = cl.Graba(Utilidades.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Todook;
        }
        private string[,] ISqlStr(string Cual)
        {
            string[,] Cad = new string[1, 0];
            Subruti Utilidades = new Subruti();
            // Uses the same triple layout as the other record classes: column name, value text and
            // the tag from CampoTipo. Dates go in as DateTime.ToString text in the current
            // culture.
            string[,] Ser = new string[,] {{ "PerCliente",PerCliente.ToString(),Utilidades.CampoTipo(PerCliente.GetType().ToString())},
                                       {"PerEmpresa",PerEmpresa.ToString(),Utilidades.CampoTipo(PerEmpresa.GetType().ToString())},
                                       { "PerMes",PerMes.ToString(),Utilidades.CampoTipo(PerMes.GetType().ToString())},
                                       { "PerAño",PerAño.ToString(),Utilidades.CampoTipo(PerAño.GetType().ToString())},
                                       {"Rut",Rut.ToString(),Utilidades.CampoTipo(Rut.GetType().ToString())},
                                       { "Movtipo",Movtipo.ToString(),Utilidades.CampoTipo(Movtipo.GetType().ToString())},
                                        { "Movdesde",Movdesde.ToString(),Utilidades.CampoTipo(Movdesde.GetType().ToString())},
                                        {"Movhasta",Movhasta.ToString(),Utilidades.CampoTipo(Movhasta.GetType().ToString())},
                                       {"MovSubsi",MovSubsi.ToString(),Utilidades.CampoTipo(MovSubsi.GetType().ToString())}};
            Cad = Ser;
            return Cad;
        }
    }
}
