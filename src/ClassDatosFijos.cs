/*
 * Holds one row of fixed values for a month and year in private fields with pass-through
 * properties, and moves that row between the fields and the table named by Tablas.DatosFijos. The
 * key is DfMes plus DfAño. were(false) turns them into the WHERE clause that ExisteRegistro,
 * Graba, EliminaRegistro and Recupera() add to their SQL, so callers must set both properties
 * before those calls. Graba asks ExisteRegistro whether the keyed row exists to choose INSERT or
 * UPDATE, then hands the 15 column triples from ISqlStr to Subruti.SqlGraba. Database reads fill
 * the fields from the first returned row through LlenaClase. LlenaClaseDbf fills them instead from
 * a per-month DBF table, whose rows DbfTras looks up by code.
 */
using System;
using System.Data;
using System.Linq;

namespace Zallelio
{
    class ClassDatosFijos
    {
        /// <summary>
        /// DfMes and DfAño form the record key. Of the read methods, only LlenaClaseDbf sets them,
        /// so after Recupera they keep whatever the caller assigned.
        /// </summary>
        private int DfMes, DfAño, DfUtm, DfIngMinimo, DfGratZonaSTope, DfCodSemCorrida, DfGratZonaNTope;
        private double DfUf, DfTopeImp, DfTopeImpSc, DfTopeAhorro, DfTopeApv, DfTopeRegAnt, DfGratZonaNorte, DfGratZonaSur;
        /// <summary>
        /// Were caches the last WHERE clause built by were, InsUpd holds the statement type chosen
        /// for the next write, and Tabla holds the table name set once in the constructor.
        /// </summary>
        private string Were, Tabla, InsUpd;
        public ClassDatosFijos()
        {
            this.Tabla = Tablas.DatosFijos.ToString();
        }
        public int DfMes_
        {
            get { return this.DfMes; }
            set { this.DfMes = value; }
        }

        public int DfAno_
        {
            get { return this.DfAño; }
            set { this.DfAño = value; }
        }
        public double DfUf_
        {
            get { return this.DfUf; }
            set { this.DfUf = value; }
        }
        public int DfUtm_
        {
            get { return this.DfUtm; }
            set { this.DfUtm = value; }
        }
        public int DfIngMinimo_
        {
            get { return this.DfIngMinimo; }
            set { this.DfIngMinimo = value; }
        }

        public double DfTopeImp_
        {
            get { return this.DfTopeImp; }
            set { this.DfTopeImp = value; }
        }
        public double DfTopeImpSc_
        {
            get { return this.DfTopeImpSc; }
            set { this.DfTopeImpSc = value; }
        }
        public double DfTopeAhorro_
        {
            get { return this.DfTopeAhorro; }
            set { this.DfTopeAhorro = value; }
        }
        public double DfTopeApv_
        {
            get { return this.DfTopeApv; }
            set { this.DfTopeApv = value; }
        }
        public double DfTopeRegAnt_
        {
            get { return this.DfTopeRegAnt; }
            set { this.DfTopeRegAnt = value; }
        }
        public double DfGratZonaNorte_
        {
            get { return this.DfGratZonaNorte; }
            set { this.DfGratZonaNorte = value; }
        }
        public int DfGratZonaNTope_
        {
            get { return this.DfGratZonaNTope; }
            set { this.DfGratZonaNTope = value; }
        }
        public double DfGratZonaSur_
        {
            get { return this.DfGratZonaSur; }
            set { this.DfGratZonaSur = value; }
        }
        public int DfGratZonaSTope_
        {
            get { return this.DfGratZonaSTope; }
            set { this.DfGratZonaSTope = value; }
        }
        public int DfCodSemCorrida_
        {
            get { return this.DfCodSemCorrida; }
            set { this.DfCodSemCorrida = value; }
        }
        /// <summary>
        /// Rebuilds the key filter first so the count checks the current DfMes and DfAño. A false
        /// answer from ClassBaseDatos.ExisteRegistro selects INSERT and a true answer selects
        /// UPDATE; the choice is both stored in InsUpd and returned.
        /// </summary>
        private string ExisteRegistro()
        {
            this.were(false);
            ClassBaseDatos oEstado = new ClassBaseDatos();
            if (!oEstado.ExisteRegistro("SELECT COUNT(DfUf) FROM " + this.Tabla + this.Were))
            {
                this.InsUpd = TipoGrabacion.INSERT.ToString();
            }
            else
            {
                this.InsUpd = TipoGrabacion.UPDATE.ToString();
            }
            return InsUpd;
        }
        /// <summary>
        /// Each row holds a column name, the value as text from ToString, and the type tag
        /// Subruti.CampoTipo gives for the field's runtime type name, e.g. System.Int32 for DfMes
        /// and System.Double for DfUf. All 15 columns, key included, go into every INSERT or
        /// UPDATE.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] llenado = new string[1, 0];
            Subruti oSub = new Subruti();
            string[,] Dg = new string[15, 3] { { "DfMes", this.DfMes.ToString(), oSub.CampoTipo(this.DfMes.GetType().ToString()) },
            { "DfAño", this.DfAño.ToString(), oSub.CampoTipo(this.DfAño.GetType().ToString()) },
            { "DfUtm", this.DfUtm.ToString(), oSub.CampoTipo(this.DfUtm.GetType().ToString()) } ,
            { "DfIngMinimo", this.DfIngMinimo.ToString(), oSub.CampoTipo(this.DfIngMinimo.GetType().ToString()) } ,
            { "DfTopeImp", this.DfTopeImp.ToString(), oSub.CampoTipo(this.DfTopeImp.GetType().ToString()) } ,
            { "DfTopeImpSc", this.DfTopeImpSc.ToString(), oSub.CampoTipo(this.DfTopeImpSc.GetType().ToString()) } ,
            { "DfTopeAhorro", this.DfTopeAhorro.ToString(), oSub.CampoTipo(this.DfTopeAhorro.GetType().ToString()) } ,
            { "DfTopeApv", this.DfTopeApv.ToString(), oSub.CampoTipo(this.DfTopeApv.GetType().ToString()) } ,
            { "DfTopeRegAnt", this.DfTopeRegAnt.ToString(), oSub.CampoTipo(this.DfTopeRegAnt.GetType().ToString()) } ,
            { "DfGratZonaNorte", this.DfGratZonaNorte.ToString(), oSub.CampoTipo(this.DfGratZonaNorte.GetType().ToString()) } ,
            { "DfGratZonaNTope", this.DfGratZonaNTope.ToString(), oSub.CampoTipo(this.DfGratZonaNTope.GetType().ToString()) } ,
            { "DfGratZonaSur", this.DfGratZonaSur.ToString(), oSub.CampoTipo(this.DfGratZonaSur.GetType().ToString()) } ,
            { "DfGratZonaSTope", this.DfGratZonaSTope.ToString(), oSub.CampoTipo(this.DfGratZonaSTope.GetType().ToString()) } ,
            { "DfUf", this.DfUf.ToString(), oSub.CampoTipo(this.DfUf.GetType().ToString()) } ,
            { "DfCodSemCorrida", this.DfCodSemCorrida.ToString(), oSub.CampoTipo(this.DfCodSemCorrida.GetType().ToString()) } 
            };
            llenado = Dg;
            return llenado;

        }
        /// <summary>
        /// Builds the key filter from DfMes and DfAño, passes it with the table name to
        /// ClassBaseDatos.EliminaRegistro and returns that result. If both fields are still 0, the
        /// filter targets month 0 of year 0.
        /// </summary>
        public Boolean EliminaRegistro()
        {
            Boolean grabo = true;
            Subruti oSub = new Subruti();
            this.InsUpd = TipoGrabacion.DELETE.ToString();
            this.were(false);
            ClassBaseDatos clsBd = new ClassBaseDatos();
            grabo = clsBd.EliminaRegistro(this.Tabla, this.Were);
            return grabo;
        }
        /// <summary>
        /// ExisteRegistro must run first because it sets both InsUpd and Were, which SqlGraba then
        /// receives to shape the statement.
        /// </summary>
        public Boolean Graba()
        {
            Boolean grabo = true;
            ExisteRegistro();
            Subruti oSub = new Subruti();
            ClassBaseDatos clsBd = new ClassBaseDatos();
            grabo = clsBd.Graba(oSub.SqlGraba(this.Tabla, this.ISqlStr(this.Tabla), this.InsUpd, this.Were, true));
            return grabo;
        }
        /// <summary>
        /// Uses the current DfMes and DfAño as the filter. When no row matches, LlenaClase resets
        /// every value field to 0.
        /// </summary>
        public void Recupera()
        {
            this.were(false);
            ClassBaseDatos clsBd = new ClassBaseDatos();
            System.Data.DataTable tbl = clsBd.TablaConFiltro(this.Tabla, "SELECT * FROM " + this.Tabla + this.Were);
            LlenaClase(tbl);
        }
        /// <summary>
        /// A month or year that fails to parse becomes 0 through TryParse, so Mes "abc" queries
        /// DfMes=0. The parsed values go only into the query and are not stored in DfMes or DfAño.
        /// </summary>
        public void Recupera(string Mes, string Año)
        {
            int iMes, iAño;
            int.TryParse(Mes, out iMes);
            int.TryParse(Año, out iAño);
            ClassBaseDatos clsBd = new ClassBaseDatos();
            LlenaClase(clsBd.TablaConFiltro(this.Tabla, "SELECT * FROM " + this.Tabla + " WHERE  DfMes=" + iMes + " AND DfAño=" + iAño));
        }
        /// <summary>
        /// Only the first row is read, and each column is converted from its text form.
        /// DfCodSemCorrida first goes through LlenaCeroNulo with 0. A DBNull in any other column
        /// reaches Convert as an empty string and throws a FormatException.
        /// </summary>
        public void LlenaClase(System.Data.DataTable Dt)
        {
            Subruti oSub = new Subruti();
            oSub.LlenaCeroNulo(new string[] { "DfCodSemCorrida" }, 0, ref Dt, true);
            if (Dt.Rows.Count > 0)
            {
                this.DfUf = Convert.ToDouble(Dt.Rows[0]["DfUf"].ToString());
                this.DfUtm = Convert.ToInt32(Dt.Rows[0]["DfUtm"].ToString());
                this.DfIngMinimo = Convert.ToInt32(Dt.Rows[0]["DfIngMinimo"].ToString());
                this.DfTopeImp = Convert.ToDouble(Dt.Rows[0]["DfTopeImp"].ToString());
                this.DfTopeImpSc = Convert.ToDouble(Dt.Rows[0]["DfTopeImpSc"].ToString());
                this.DfTopeAhorro = Convert.ToDouble(Dt.Rows[0]["DfTopeAhorro"].ToString());
                this.DfTopeApv = Convert.ToDouble(Dt.Rows[0]["DfTopeApv"].ToString());
                this.DfTopeRegAnt = Convert.ToDouble(Dt.Rows[0]["DfTopeRegAnt"].ToString());
                this.DfGratZonaNorte = Convert.ToDouble(Dt.Rows[0]["DfGratZonaNorte"].ToString());
                this.DfGratZonaSur = Convert.ToDouble(Dt.Rows[0]["DfGratZonaSur"].ToString());
                this.DfGratZonaNTope = Convert.ToInt32(Dt.Rows[0]["DfGratZonaNTope"].ToString());
                this.DfGratZonaSTope = Convert.ToInt32(Dt.Rows[0]["DfGratZonaSTope"].ToString());
                this.DfCodSemCorrida = Convert.ToInt32(Dt.Rows[0]["DfCodSemCorrida"].ToString());
            }
            else
            {
                // No matching row, so every value field is reset to 0 and no value from an earlier
                // read survives; DfMes and DfAño are left as they were.
                this.DfUf=0;
                this.DfUtm=0;
                this.DfIngMinimo=0;
                this.DfTopeImp=0;
                this.DfTopeImpSc=0;
                this.DfTopeAhorro=0;
                this.DfTopeApv=0;
                this.DfTopeRegAnt=0;
                this.DfGratZonaNorte=0;
                this.DfGratZonaSur=0;
                this.DfGratZonaNTope=0;
                this.DfGratZonaSTope=0;
                this.DfCodSemCorrida=0;
            }

        }
        /// <summary>
        /// Returns false only when the month's DBF table is not found. If the table exists but has
        /// no rows, the method still returns true and only DfMes and DfAño change. Mes and Año go
        /// through Convert.ToInt32, so non-numeric text throws instead of becoming 0.
        /// </summary>
        public bool LlenaClaseDbf(string Mes, string Año)
        {

            bool ret = true;
            int[] MesAn = new int[2] { Convert.ToInt32(Mes), Convert.ToInt32(Año) };

            int[] MesAn2 = new int[2] { Convert.ToInt32(Mes), Convert.ToInt32(Año) };
            this.DfMes = MesAn2[0]; this.DfAño = MesAn2[1];
            Subruti oSub = new Subruti();
            // The table name is FIJ, then Subruti.mesp of the month, then the year's third and
            // fourth characters, so Año "2024" ends the name in 24. A year shorter than four
            // characters makes Substring throw.
            string tablaa = "FIJ" + oSub.mesp(MesAn[0]) + MesAn[1].ToString().Trim().Substring(2, 2);

            if (oSub.ExisteArchivo(true, tablaa))
            {
                System.Data.DataTable tblo = oSub.Tabla(tablaa, "", ClassParametros.ConexionDbf);
                // VALOR, DESDEV and HASTAV go through LlenaCeroNulo with 0 before DbfTras converts
                // VALOR and DESDEV from text.
                oSub.LlenaCeroNulo(new string[] { "VALOR", "DESDEV", "HASTAV" }, 0, ref tblo, true);
                if (tblo.Rows.Count > 0)
                {
                    this.DfUf = DbfTras("UF", ref tblo, true);
                    this.DfUtm = Convert.ToInt32(DbfTras("UTM", ref tblo, true));
                    this.DfIngMinimo = Convert.ToInt32(DbfTras("MOV2", ref tblo, true));
                    this.DfTopeImp = DbfTras("TOPIM", ref tblo, true);
                    this.DfTopeImpSc = DbfTras("TOPCE", ref tblo, true);
                    this.DfTopeAhorro = DbfTras("TOPAH", ref tblo, true);
                    this.DfTopeApv = DbfTras("TOPAP", ref tblo, true);
                    this.DfTopeRegAnt = DbfTras("TOPRA", ref tblo, true);
                    // Z01 and Z02 are each read twice. Their VALOR column gives the zone value
                    // here, and their DESDEV column gives the zone cap two lines below.
                    this.DfGratZonaNorte = DbfTras("Z01", ref tblo, true);
                    this.DfGratZonaSur = DbfTras("Z02", ref tblo, true);
                    this.DfGratZonaNTope = Convert.ToInt32(DbfTras("Z01", ref tblo, false));
                    this.DfGratZonaSTope = Convert.ToInt32(DbfTras("Z02", ref tblo, false));
                    // CODSC is read from DESDEV, not VALOR, because DbfTras is called with false.
                    this.DfCodSemCorrida = Convert.ToInt32(DbfTras("CODSC", ref tblo, false));
                }

            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Takes the first row whose CODIGO equals Codigo and returns its VALOR when Valor is true,
        /// or its DESDEV when Valor is false. A code with no row returns 0, so a missing entry
        /// quietly leaves a zero field. Codigo is placed between single quotes in the filter
        /// exactly as given.
        /// </summary>
        private double DbfTras(string Codigo, ref System.Data.DataTable Dt, System.Boolean Valor)
        {
            double ret = 0;
            DataRow[] Dr = Dt.Select("CODIGO='" + Codigo + "'");
            if (Dr.Length > 0)
            {
                if (Valor)
                {
                    ret = Convert.ToDouble(Dr[0]["VALOR"].ToString());
                }
                else
                {
                    ret = Convert.ToDouble(Dr[0]["DESDEV"].ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// Limpio true empties the filter. False builds it from the current DfMes and DfAño: month
        /// 3 of 2024 gives " WHERE  DfMes=3 AND DfAño=2024", whose leading space lets it follow the
        /// table name directly.
        /// </summary>
        private void were(bool Limpio)
        {
            if (Limpio)
            {
                this.Were = "";
            }
            else
            {
                this.Were = " WHERE  DfMes=" + this.DfMes + " AND DfAño=" + this.DfAño;
            }
        }
    }
}
