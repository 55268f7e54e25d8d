/*
 * Keeps a month's UTM, UF, dollar and IPC values, keyed by MensMes and MensAño, and reads or
 * writes them in the DatoMensual table through ClassBaseDatos. Graba checks for the keyed row with
 * ExisteRegistro, which sets InsUpd and Were, then sends the six column triples from ISqlStr to
 * Subruti.SqlGraba. Recupera stores the queried table in MensDt before LlenaClase copies its first
 * row into the fields. Devuelve and UtmParaIva read single values without touching the fields,
 * either from DatoMensual or from the DBF table TABUTM. Both treat the UTM for a month as the
 * value stored under the previous month.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Zallelio
{
    class ClassDatosMensuales
    {
        public ClassDatosMensuales()
        {
        }

        private int MensMes, MensAño, MensUtm;

        private double MensUf, MensDolar, MensIpc;
        private DataTable MensDt;
        /// <summary>
        /// Tabla is fixed to DatoMensual; Were and InsUpd only hold meaningful values after
        /// ExisteRegistro has run.
        /// </summary>
        private string InsUpd, Were, Tabla = "DatoMensual";

        public int MensMes_
        {
            get { return this.MensMes; }
            set { this.MensMes = value; }
        }
        public int MensAño_
        {
            get { return this.MensAño; }
            set { this.MensAño = value; }
        }


        public int MensUtm_
        {
            get { return this.MensUtm; }
            set { this.MensUtm = value; }
        }
       

        public double MensUf_
        {
            get { return this.MensUf; }
            set { this.MensUf = value; }
        }
       

        public double MensDolar_
        {
            get { return this.MensDolar; }
            set { this.MensDolar = value; }
        }

        public double MensIpc_
        {
            get { return this.MensIpc; }
            set { this.MensIpc = value; }
        }
        /// <summary>
        /// Read-only view of the last table loaded by Recupera; it stays null until Recupera has
        /// run.
        /// </summary>
        public DataTable MensDt_
        {
            get { return this.MensDt; }
        }
        /// <summary>
        /// When the keyed row exists, UPDATE is chosen and Were gets the key filter. Otherwise
        /// INSERT is chosen and Were is cleared, since an insert takes no WHERE clause.
        /// </summary>
        private string ExisteRegistro()
        {
            ClassBaseDatos oEstado = new ClassBaseDatos();
            if (oEstado.ExisteRegistro("SELECT COUNT(*) FROM " + this.Tabla + DevuelveWere()))
            {
                this.InsUpd = TipoGrabacion.UPDATE.ToString();
                this.Were = DevuelveWere();
            }
            else
            {
                this.InsUpd = TipoGrabacion.INSERT.ToString();
                this.Were = "";
            }
            return InsUpd;
        }
        /// <summary>
        /// Builds the key filter from the current fields, e.g. MensMes 5 and MensAño 2024 give "
        /// WHERE MensMes=5 and  MensAño=2024".
        /// </summary>
        private string DevuelveWere()
        {
            System.Text.StringBuilder Cadena = new System.Text.StringBuilder(" WHERE ");
            Cadena.Append("MensMes=" + this.MensMes.ToString());
            Cadena.Append(" and  MensAño=" + this.MensAño.ToString());
            return Cadena.ToString();
        }
        /// <summary>
        /// Builds the same filter from caller text, which goes into the SQL exactly as given.
        /// </summary>
        private string DevuelveWere(string Mes, string año)
        {
            System.Text.StringBuilder Cadena = new System.Text.StringBuilder(" WHERE ");
            Cadena.Append("MensMes=" + Mes);
            Cadena.Append(" and  MensAño=" + año);
            return Cadena.ToString();
        }
        /// <summary>
        /// ExisteRegistro runs before SqlGraba because it sets the InsUpd and Were values that
        /// SqlGraba receives.
        /// </summary>
        public Boolean Graba()
        {
            Boolean grabo = true;
            Subruti oSub = new Subruti();
            ExisteRegistro();
            ClassBaseDatos clsBd = new ClassBaseDatos();
            grabo = clsBd.Graba(oSub.SqlGraba(Tabla, ISqlStr(this.Tabla), this.InsUpd, this.Were, true));
            return grabo;
        }
        private string[,] ISqlStr(string Cual)
        {
            string[,] llenado = new string[1, 0];
            Subruti oSub = new Subruti();
            string[,] var = new string[6, 3] {
            { "MensAño", this.MensAño.ToString(), oSub.CampoTipo(this.MensAño.GetType().ToString()) },
            { "MensMes", this.MensMes.ToString(), oSub.CampoTipo(this.MensMes.GetType().ToString()) },
            { "MensUf", this.MensUf.ToString(), oSub.CampoTipo(this.MensUf.GetType().ToString()) },
            { "MensDolar", this.MensDolar.ToString(), oSub.CampoTipo(this.MensDolar.GetType().ToString()) },
            { "MensUtm", this.MensUtm.ToString(), oSub.CampoTipo(this.MensUtm.GetType().ToString()) },
            { "MensIpc", this.MensIpc.ToString(), oSub.CampoTipo(this.MensIpc.GetType().ToString()) }           
            };
            llenado = var;
            return llenado;
        }   
        /// <summary>
        /// Filters on the current MensMes and MensAño. MensDt must be assigned before LlenaClase,
        /// which reads from it.
        /// </summary>
        public void Recupera()
        {
            ClassBaseDatos clsBd = new ClassBaseDatos();
            System.Data.DataTable tbl = clsBd.TablaConFiltro(this.Tabla, "SELECT * FROM " + this.Tabla +
            DevuelveWere());
            this.MensDt = tbl;
            LlenaClase();
        }
        /// <summary>
        /// Returns two UTM values: element 0 from Devuelve for the given month, element 1 from
        /// Devuelve for the following month, with December rolling over to January of the next
        /// year. Because Devuelve moves a UTM request back one month, Mes 12 with Año 2023 yields
        /// the values stored under 11/2023 and 12/2023. Input that fails to parse becomes 0.
        /// </summary>
        public double[] UtmParaIva(bool Dbf, string Mes, string Año)
        {
            double[] vuelta; int[] MesAn;
            double[] DosValores = new double[2] { 0, 0 };
            vuelta = DosValores;//se crea una instancia de la estructura a devolver
            int[] Me = new int[2] { 0, 0 };
            MesAn = Me; //se crea una estructura para almacenar mes  y año
            int.TryParse(Mes, out MesAn[0]); //guardo el mes en una vlaiable de la estructura
            int.TryParse(Año, out MesAn[1]); //guardo el año en una vlaiable de la estructura
            vuelta[0] = Devuelve("MensUtm", Dbf, MesAn[0].ToString(), MesAn[1].ToString()); //la utm en ppio de mes se toma del mes anterior
            if (MesAn[0] == 12)
            {
                MesAn[0] = 1;
                MesAn[1] = MesAn[1] + 1;
            }
            else
            {
                MesAn[0] = MesAn[0] + 1;
            }
            vuelta[1] = Devuelve("MensUtm", Dbf, MesAn[0].ToString(), MesAn[1].ToString()); //la utm que devuelvo es la del mes  intrucido
            return vuelta;
        }
        /// <summary>
        /// Returns Campo's value for a month and year, or 0 when no row matches or the value does
        /// not parse. The DBF path handles only MensUtm, read as UTMVAL from TABUTM; any other
        /// Campo returns 0 there. On both paths a MensUtm request moves back one month, so Mes 1
        /// with Año 2024 reads 12/2023. Other columns use the given month.
        /// </summary>
        public double Devuelve(string Campo, bool Dbf, string Mes, string Año)
        {
            double vuelta = 0;
            int[] MesAn = new int[2] { 0, 0 };
            int.TryParse(Mes, out MesAn[0]);
            int.TryParse(Año, out MesAn[1]);
            System.Data.DataTable Dt = new DataTable();
            System.Text.StringBuilder cadena = new System.Text.StringBuilder();
            if (Dbf)
            {
                if (Campo == "MensUtm")
                {
                    Subruti oSub = new Subruti();
                    int[] M = new int[2] { 0, 0 };
                    int[] Mes_Que = M;
                    if (MesAn[0] == 1)
                    {
                        Mes_Que[0] = 12;
                        Mes_Que[1] = MesAn[1] - 1;
                    }
                    else
                    {
                        Mes_Que[0] = MesAn[0] - 1;
                        Mes_Que[1] = MesAn[1];
                    }
                    cadena.Append("Select UTMVAL from TABUTM WHERE UTMMES=" + Mes_Que[0] + " AND UTMANO=" + Mes_Que[1]);
                    Dt = oSub.Tabla(cadena, ClassParametros.ConexionDbf);
                    if (Dt.Rows.Count > 0)
                    {
                        Double.TryParse(Dt.Rows[0]["UTMVAL"].ToString(), out vuelta);
                    }
                }
            }
            else
            {
                if (Campo == "MensUtm") // como en el dbf: la utm de ppio de mes es la del mes anterior
                    MesAn = MesAn[0] == 1 ? new int[] { 12, MesAn[1] - 1 } : new int[] { MesAn[0] - 1, MesAn[1] };
                // Campo serves as the column name in the query and as the key for reading the
                // result, so it must name a DatoMensual column.
                cadena.Append(" SELECT " + Campo + " from " + this.Tabla + this.DevuelveWere(MesAn[0].ToString(), MesAn[1].ToString()));
                ClassBaseDatos clsBd = new ClassBaseDatos();
                Dt = clsBd.TablaConFiltro(cadena, "");
                if (Dt.Rows.Count > 0)
                {
                    Double.TryParse(Dt.Rows[0][Campo].ToString(), out vuelta);
                }
            }
            return vuelta;
        }
        /// <summary>
        /// Returns the newest cuantos rows, sorted by year and then month, both descending, without
        /// filling the fields.
        /// </summary>
        public System.Data.DataTable RecuperaUltimos(int cuantos)
        {
            ClassBaseDatos clsBd = new ClassBaseDatos();
            System.Data.DataTable tbl = clsBd.TablaConFiltro(this.Tabla, "SELECT top " + cuantos + 
            " * FROM " + this.Tabla + " order by MensAño desc,MensMes desc");
            return tbl;
        }
        /// <summary>
        /// Reads MensDt, so Recupera must have set it first. Only the first row is used, and no
        /// rows sets all four values to 0. MensMes and MensAño are not changed here.
        /// </summary>
        private void LlenaClase()
        {
            System.Data.DataTable Dt = this.MensDt;
            if (Dt.Rows.Count == 0)
            {
                this.MensUtm = 0;
                this.MensDolar = 0;
                this.MensUf = 0;
                this.MensIpc = 0;
            }
            else
            {
                this.MensUtm = Convert.ToInt32(Dt.Rows[0]["MensUtm"].ToString());
                this.MensUf = Convert.ToDouble(Dt.Rows[0]["MensUf"].ToString());
                this.MensDolar = Convert.ToDouble(Dt.Rows[0]["MensDolar"].ToString());
                this.MensIpc = Convert.ToDouble(Dt.Rows[0]["MensIpc"].ToString());
            }
        }
    }

}
