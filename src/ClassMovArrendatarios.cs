/*
 * Keeps one tenant movement record of the MovArrendatarios table in fields, moves it to and from
 * the database, and reads monthly movement tables over a separate DBF connection. The key is year,
 * month, property code, movement type and movement code, and Werep turns it into the WHERE text
 * that Recupera, Elimina and ExisteRegistro share. Graba calls ExisteRegistro first, which sets
 * InsUpd and Were so the statement becomes an INSERT or an UPDATE of that key. Recupera fills
 * DtProp, then LlenaClase copies its first row into the non-key fields, so the key fields must be
 * set before reading.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Linq;


namespace Zallelio
{
    class ClassMovArrendatarios
    {
        private int MaAño;
        public int MaAño_
        {
            get { return MaAño; }
            set { MaAño = value; }
        }
        private int MaMes;
        public int MaMes_
        {
            get { return MaMes; }
            set { MaMes = value; }
        }
        private string MaCodPropiedad = "";
        public string MaCodPropiedad_
        {
            get { return MaCodPropiedad; }
            set { MaCodPropiedad = value; }
        }
        private int MaRutProp = 0;
        public int MaRutProp_
        {
            get { return MaRutProp; }
            set { MaRutProp = value; }
        }
        private int MaRutArrend = 0;
        public int MaRutArrend_
        {
            get { return MaRutArrend; }
            set { MaRutArrend = value; }
        }
        private int MaTipoMov;
        public int MaTipoMov_
        {
            get { return MaTipoMov; }
            set { MaTipoMov = value; }
        }
        private int MaCodMov;
        public int MaCodMov_
        {
            get { return MaCodMov; }
            set { MaCodMov = value; }
        }
        private DateTime MaFecha;
        public DateTime MaFecha_
        {
            get { return MaFecha; }
            set { MaFecha = value; }
        }
        private Int64 MaDebe;
        public Int64 MaDebe_
        {
            get { return MaDebe; }
            set { MaDebe = value; }
        }
        private Int64 MaHaber;
        public Int64 MaHaber_
        {
            get { return MaHaber; }
            set { MaHaber = value; }
        }
        private Int64 MaPago = 0;
        public Int64 MaPago_
        {
            get { return MaPago; }
            set { MaPago = value; }
        }
        private string MaDesc = "";
        public string MaDesc_
        {
            get { return MaDesc; }
            set { MaDesc = value; }
        }
        /// <summary>
        /// Were and InsUpd carry state between calls: ExisteRegistro or Elimina set them, and Graba
        /// reads them.
        /// </summary>
        private string Were;
        private string InsUpd;
        private string Tabla = "MovArrendatarios";
        /// <summary>
        /// Holds the rows last read by Recupera; LlenaClase reads only its first row.
        /// </summary>
        private DataTable DtProp = new DataTable();
        public DataTable DtProp_
        {
            get { return DtProp; }
            set { DtProp = value; }
        }
        DataTable DtProps = new DataTable();
        public ClassMovArrendatarios()
        {
            // Every construction passes the table name to ValidaBd before any other method can use
            // the table.
            ClassBaseDatos Bd = new ClassBaseDatos();
            Bd.ValidaBd(Tablas.MovArrendatarios.ToString());
        }
        private string Werep()
        {
            // Single quotes in the property code are doubled so it stays one SQL literal, e.g. A'B
            // becomes 'A''B'. A null code is treated as the empty string. The numeric key parts go
            // in unquoted.
            string WereS = " WHERE MaAño=" + MaAño + " and MaMes=" + MaMes +
                " and MaCodPropiedad ='" + (MaCodPropiedad ?? "").Replace("'", "''") + "' and MaTipoMov=" + MaTipoMov + " and MaCodMov=" + MaCodMov;
            return WereS;
        }
        private string WereMmAa()
        {
            // The ORDER BY is appended here, so this text must stay the last part of any statement
            // that uses it.
            string WereS = " WHERE MaAño=" + MaAño + " and MaMes=" + MaMes + " order by MaCodPropiedad";
            return WereS;
        }
        private string WerePropi()
        {
            // Leaves out movement type and code, so it selects every movement of one property in
            // the month.
            string WereS = " WHERE MaAño=" + MaAño + " and MaMes=" + MaMes +
                " and MaCodPropiedad ='" + (MaCodPropiedad ?? "").Replace("'", "''") + "'";
            return WereS;
        }
        // est se usa siempre antes de grabar
        public bool ExisteRegistro()
        {
            bool existe = false;
            ClassBaseDatos Bd = new ClassBaseDatos();
            // With no matching row, Were is cleared because an INSERT needs no filter; otherwise
            // Were keeps the full key so the UPDATE touches only that row.
            if (!Bd.ExisteRegistro("SELECT COUNT(*) FROM  " + Tabla+Werep()))
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = Werep();
                existe = true;
            }
            return existe;
        }
        public bool Graba()
        {
            bool Todook = true;
            Subruti Utilidades = new Subruti();
            // The returned bool is ignored; only the InsUpd and Were values it sets are needed
            // below.
            ExisteRegistro();
            ClassBaseDatos cl = new ClassBaseDatos();
            // SqlGraba gets the table, the field triples, the statement kind and the filter; the
            // result of ClassBaseDatos.Graba is returned unchanged.
            Todook = cl.Graba( Utilidades.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were,true));
            return Todook;
        }
        private string[,] ISqlStr(string Cual)
        {
            Subruti Utilidades = new Subruti();
            string[,] Cad = new string[1, 0];
            // Each row is a triple of column name, value as text and the tag CampoTipo gives for
            // the CLR type name, e.g. MaDebe passes System.Int64. MaFecha becomes text through
            // DateTime.ToString in the current culture.
            string[,] Campos = new string[,] {{ "MaAño",MaAño.ToString(),Utilidades.CampoTipo(MaAño.GetType().ToString())},
                                       {"MaMes",MaMes.ToString(),Utilidades.CampoTipo(MaMes.GetType().ToString())},
                                       { "MaCodPropiedad",MaCodPropiedad.ToString(),Utilidades.CampoTipo(MaCodPropiedad.GetType().ToString())},
                                       {"MaRutProp",MaRutProp.ToString(),Utilidades.CampoTipo(MaRutProp.GetType().ToString())},
                                        { "MaRutArrend",MaRutArrend.ToString(),Utilidades.CampoTipo(MaRutArrend.GetType().ToString())},
                                       {"MaTipoMov",MaTipoMov.ToString(),Utilidades.CampoTipo(MaTipoMov.GetType().ToString())},
                                       { "MaCodMov",MaCodMov.ToString(),Utilidades.CampoTipo(MaCodMov.GetType().ToString())},                                
                                        { "MaFecha",MaFecha.ToString(),Utilidades.CampoTipo(MaFecha.GetType().ToString())},
                                       {"MaDebe",MaDebe.ToString(),Utilidades.CampoTipo(MaDebe.GetType().ToString())},
                                        { "MaHaber",MaHaber.ToString(),Utilidades.CampoTipo(MaHaber.GetType().ToString())},
                                        {"MaPago",MaPago.ToString(),Utilidades.CampoTipo(MaPago.GetType().ToString())},
                                        {"MaDesc",MaDesc.ToString(),Utilidades.CampoTipo(MaDesc.GetType().ToString())} };
            Cad = Campos;
            return Cad;
        }
        public bool Elimina()
        {
            bool Todook = true;
            Subruti Utilidades = new Subruti();
            // No existence check is made; the delete uses the full key from Werep and returns
            // false only when EliminaRegistro reports failure.
            InsUpd = TipoGrabacion.DELETE.ToString();
            Were = Werep();
            ClassBaseDatos cl = new ClassBaseDatos();
            if (!cl.EliminaRegistro(Tabla, Were))
                Todook = false;
            return Todook;
        }
        public Int64[] Totales_movimientos()
        {
            DataTable dt = new DataTable();
            dt = RecuperaPropiedMesAño();
            Int64[] Totales = new Int64[] { 0, 0 };
            // The sums cover every movement of the property in the month, e.g. MaDebe rows of 1000
            // and 2500 give Totales[0] = 3500. On an empty table Compute returns DBNull, whose
            // text is empty, so TryParse fails and the total stays 0.
            Int64.TryParse(dt.Compute("SUM(MaDebe)", "").ToString(), out Totales[0]);
            Int64.TryParse(dt.Compute("SUM(MaHaber)", "").ToString(), out Totales[1]);
            return Totales;
        }
        public void Recupera()
        {
            string Cad = "SELECT * FROM " + Tabla + Werep();
            ClassBaseDatos Bd = new ClassBaseDatos();
            DataTable dt = Bd.TablaConFiltro(Tabla, Cad);
            DtProp = dt;
            // LlenaClase overwrites only the non-key fields, so the key used for the query stays
            // in place.
            LlenaClase();
        }
        public DataTable RecuperaMesAño()
        {
            string Cad = "SELECT * FROM " + Tabla + WereMmAa();
            ClassBaseDatos Bd = new ClassBaseDatos();
            DataTable dt = Bd.TablaConFiltro(Tabla, Cad);
            return dt;
        }
        public DataTable RecuperaPropiedMesAño()
        {
            string Cad = "SELECT * FROM " + Tabla + WerePropi();
            ClassBaseDatos Bd = new ClassBaseDatos();
            DataTable dt = Bd.TablaConFiltro(Tabla, Cad);
            for (int fila = 0; fila < dt.Rows.Count; fila++)
                dt.Rows[fila]["MaDesc"] = dt.Rows[fila]["MaDesc"].ToString().Trim();
            return dt;
        }
        public DataTable RecuperaDbf(string[] DesdeHasta, string[] PropDesdeHasta)
        {
            Subruti Utilidades = new Subruti();
            int[] DesdeHasta_Mes = new int[] { 0, 0 };
            int[] DesdeHasta_Año = new int[] { 0, 0 };
            DataTable dt, dtIngreso;
            string NombreLibro = "";
            DateTime[] FeDesdeHasta;
            StringBuilder Sentencia;
            // DesdeHasta holds month from, year from, month to and year to at indexes 0 to 3. Text
            // that fails to parse becomes 0, and a month of 0 makes the DateTime constructors
            // below throw.
            int.TryParse(DesdeHasta[0], out DesdeHasta_Mes[0]);
            int.TryParse(DesdeHasta[2], out DesdeHasta_Mes[1]);
            int.TryParse(DesdeHasta[1], out DesdeHasta_Año[0]);
            int.TryParse(DesdeHasta[3], out DesdeHasta_Año[1]);
            int[] NumDesdeHasta = new int[] { Convert.ToInt32(DesdeHasta_Año[0].ToString() + Utilidades.mesp(DesdeHasta_Mes[0])),
                Convert.ToInt32(DesdeHasta_Año[1].ToString() + Utilidades.mesp(DesdeHasta_Mes[1]))};
            // PASMOV is read only for its columns: clearing and accepting its rows leaves an empty
            // table with that schema for the merges below.
            dt = Utilidades.Tabla("PASMOV","", ClassParametros.ConexionDbf);
            dtIngreso = new DataTable();
            dt.Rows.Clear();
            dt.AcceptChanges();
            NombreLibro="";
            // The third date is the loop cursor. Starting on day 15 means AddMonths never has to
            // clamp the day at month end.
            FeDesdeHasta = new DateTime[3] { new DateTime(DesdeHasta_Año[0],DesdeHasta_Mes[0],15),
                new DateTime(DesdeHasta_Año[1],DesdeHasta_Mes[1],15), new DateTime(DesdeHasta_Año[0],DesdeHasta_Mes[0],15)};
            Sentencia = new StringBuilder();
            // Each pass reads the monthly table named from the cursor, keeps the rows whose MOCOD
            // lies within the PropDesdeHasta range, and merges them into dt. The loop ends once
            // the number rebuilt from the cursor passes the upper bound.
            while (NumDesdeHasta[0] <= NumDesdeHasta[1])
            {
                NombreLibro = "MA" + Utilidades.mesp(FeDesdeHasta[2].Month) + Utilidades.mesp(FeDesdeHasta[2].Year);
                Sentencia = new StringBuilder("select * from " + NombreLibro + " where MOCOD>='" + (PropDesdeHasta[0] ?? "").Replace("'", "''") + "' and MOCOD<='" + (PropDesdeHasta[1] ?? "").Replace("'", "''") + "'");
                dtIngreso = Utilidades.Tabla(Sentencia, ClassParametros.ConexionDbf);
                if (dtIngreso.Rows.Count > 0)
                {
                    dt.Merge(dtIngreso);
                }
                FeDesdeHasta[2] = FeDesdeHasta[2].AddMonths(1);
                NumDesdeHasta[0] = Convert.ToInt32(Utilidades.mesp(FeDesdeHasta[2].Year) + Utilidades.mesp(FeDesdeHasta[2].Month));
            }
            return dt;
        }
        public void LlenaClase()
        {
            // The non-key fields are cleared first, so an empty DtProp leaves the defaults in
            // place of values from an earlier read; failed numeric parses also leave 0.
            InicializaCampos();
            DataTable dt = DtProp;
            int Registros = DtProp.Rows.Count;
            if (Registros > 0)
            {
                int.TryParse(dt.Rows[0]["MaRutProp"].ToString(), out MaRutProp);
                int.TryParse(dt.Rows[0]["MaRutArrend"].ToString(), out MaRutArrend);
                // A failed TryParse sets DateTime.MinValue, so the date is reset to 1 January
                // 1900, the same default InicializaCampos uses.
                if (!DateTime.TryParse(dt.Rows[0]["MaFecha"].ToString(), out MaFecha)) MaFecha = new DateTime(1900, 1, 1);
                Int64.TryParse(dt.Rows[0]["MaDebe"].ToString(), out MaDebe);
                Int64.TryParse(dt.Rows[0]["MaHaber"].ToString(), out MaHaber);
                MaDesc = dt.Rows[0]["MaDesc"].ToString().Trim();
                Int64.TryParse(dt.Rows[0]["MaPago"].ToString(), out MaPago);
            }
        }
        private void InicializaCampos()
        {
            MaRutProp = 0;
            MaRutArrend = 0;
            MaFecha = new DateTime(1900, 1,1);
            MaDebe = 0;
            MaHaber = 0;
            MaDesc = "";
            MaPago = 0;
        }
    }
}
