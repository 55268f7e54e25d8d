/*
 * Reads and writes coded amounts per Rut and per period in the table named by
 * Tablas.HaberesyDescVar, keyed by PerEmpresa, PerMes, PerAño, Rut and HdCodigo. Callers set the
 * key and value fields through the properties and then call a method. were() turns the current key
 * fields into a WHERE clause and also stores it in Were, and ExisteRegistro sets InsUpd and Were
 * so that Graba picks INSERT or UPDATE. Other methods load a Rut's rows with display labels,
 * import rows from a DBF dataset, prorate amounts by days, compare one code across two months and
 * carry rows from the previous month forward. Periods travel as yyyymm integers, and several loops
 * overwrite the key fields, so the instance keeps the values of the last row it handled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Zallelio
{
    /// <summary>
    /// Instances are stateful: methods such as CalculoProporcional, TraspasoDbf and TraspasoMesAnt
    /// overwrite HdCodigo, Rut and the amount fields row by row, and ComparaMeses leaves PerMes and
    /// PerAño at its second period, so a reused instance starts from those leftovers.
    /// </summary>
    class ClassOtrosHd
    {
        #region Propiedades
        int PerCliente;
        int PerEmpresa;
        int PerMes;
        int PerAño;
        int Rut;
        int HdCodigo;
        string HdDescripcion;
        int HdTipo;
        int HdTiempo;
        int HdMoneda;
        double HdMonto1;        
        int HdDesde;
        int HdHasta;
        int HdBase;
        /// <summary>
        /// Last clause built by were(), or empty when ExisteRegistro chose INSERT; Graba passes it
        /// to SqlGraba.
        /// </summary>
        string Were;
        /// <summary>
        /// Write mode text taken from TipoGrabacion; set by ExisteRegistro before each Graba or
        /// GrabaProp and by Elimina.
        /// </summary>
        string InsUpd;
        /// <summary>
        /// Rows of one Rut for the period plus the Tipo, Moneda and Durac. label columns, filled by
        /// RecuperaDatosRut and walked by CalculoProporcional.
        /// </summary>
        DataTable Dts;
        /// <summary>
        /// Master code table from Tablas.HaberesyDesc, either whole or filtered to one HdCodigo,
        /// filled by RecuperaMaestro.
        /// </summary>
        DataTable DtMae;
        int MesDesde;
        int MesHasta;
        int AñoDesde;
        int AñoHasta;
        /// <summary>
        /// Total number of monthly periods from HdDesde to HdHasta, set only by LlenaCuotas and not
        /// exposed through a property.
        /// </summary>
        int Cuotas;
        /// <summary>
        /// Has no property; set by CalculoProporcional, TraspasoDbf and TraspasoMesAnt and saved by
        /// Graba as column HdMonto, while GrabaProp writes that column directly.
        /// </summary>
        double HdMonto = 0;
        string Tabla = Tablas.HaberesyDescVar.ToString();

        public DataTable DtMae_ { get => DtMae; set => DtMae = value; }

        public int PerCliente_ { get => PerCliente; set => PerCliente = value; }

        public int PerEmpresa_ { get => PerEmpresa; set => PerEmpresa = value; }

        public int PerMes_ { get => PerMes; set => PerMes = value; }

        public int PerAño_ { get => PerAño; set => PerAño = value; }

        public int Rut_ { get => Rut; set => Rut = value; }

        public int HdCodigo_ { get => HdCodigo; set => HdCodigo = value; }        

        public string HdDescripcion_ { get => HdDescripcion; set => HdDescripcion = value; }

        public int HdTipo_ { get => HdTipo; set => HdTipo = value; }

        public int HdTiempo_ { get => HdTiempo; set => HdTiempo = value; }

        public int HdMoneda_ { get => HdMoneda; set => HdMoneda = value; }

        public double HdMonto1_ { get => HdMonto1; set => HdMonto1 = value; }

        public int HdDesde_ { get => HdDesde; set => HdDesde = value; }

        public int HdHasta_ { get => HdHasta; set => HdHasta = value; }

        public int HdBase_ { get => HdBase; set => HdBase = value; }

        public DataTable Dts_ { get => Dts; set => Dts = value; }

        public int MesDesde_ { get => MesDesde; set => MesDesde = value; }

        public int MesHasta_ { get => MesHasta; set => MesHasta = value; }

        public int AñoDesde_ { get => AñoDesde; set => AñoDesde = value; }

        public int AñoHasta_ { get => AñoHasta; set => AñoHasta = value; }

        #endregion


        #region Metodos
        /// <summary>
        /// Deletes the row matching all five key fields, so PerEmpresa, PerMes, PerAño, Rut and
        /// HdCodigo must be set first; returns false when EliminaRegistro reports failure.
        /// </summary>
        public bool Elimina()
        {
            bool ok = true;
            Subruti subruti = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            Were = were(false, true, true);
            ClassBaseDatos BDObj = new ClassBaseDatos();
            if (!BDObj.EliminaRegistro(Tabla, Were))
            {
                ok = false;
            }
            return ok;
        }
        /// <summary>
        /// Counts rows with the full key and records the outcome in InsUpd and Were, which Graba
        /// reads next, so it has to run right before SqlGraba is built.
        /// </summary>
        private string ExisteRegistro()
        {
            ClassBaseDatos BDObj = new ClassBaseDatos();
            if (BDObj.ExisteRegistro("SELECT COUNT(HdCodigo) FROM " + Tabla + were(false, true, true)))
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = were(false, true, true);
            }
            else
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                // The were() call in the COUNT query already left the key clause in Were, so it is
                // cleared here or the INSERT would carry a WHERE.
                Were = "";
            }
            return InsUpd;
        }
        /// <summary>
        /// Order matters: ExisteRegistro fixes InsUpd and Were, then ISqlStr snapshots the current
        /// field values, and SqlGraba combines them into one statement for BDObj.Graba.
        /// </summary>
        public bool Graba()
        {
            bool ok = true;
            Subruti subruti = new Subruti();
            ExisteRegistro();
            ClassBaseDatos BDObj = new ClassBaseDatos();
            ok = BDObj.Graba(subruti.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return ok;
        }

        /// <summary>
        /// Produces a 15 by 3 array where each row holds column name, value as text and the type
        /// tag CampoTipo returns for the field's .NET type; adding a column means enlarging the
        /// first dimension and adding a row.
        /// </summary>
        private String[,] ISqlStr(String Cual)
        {
            string[,] Str = new string[1, 0];
            Subruti subruti = new Subruti();
            string[,] MatCampos = new string[15, 3];
            MatCampos[0, 0] = "PerCliente";
            MatCampos[0, 1] = PerCliente.ToString();
            MatCampos[0, 2] = subruti.CampoTipo(PerCliente.GetType().ToString());
            MatCampos[1, 0] = "PerEmpresa";
            MatCampos[1, 1] = PerEmpresa.ToString();
            MatCampos[1, 2] = subruti.CampoTipo(PerEmpresa.GetType().ToString());
            MatCampos[2, 0] = "PerMes";
            MatCampos[2, 1] = PerMes.ToString();
            MatCampos[2, 2] = subruti.CampoTipo(PerMes.GetType().ToString());
            MatCampos[3, 0] = "PerAño";
            MatCampos[3, 1] = PerAño.ToString();
            MatCampos[3, 2] = subruti.CampoTipo(PerAño.GetType().ToString());
            MatCampos[4, 0] = "Rut";
            MatCampos[4, 1] = Rut.ToString();
            MatCampos[4, 2] = subruti.CampoTipo(Rut.GetType().ToString());
            MatCampos[5, 0] = "HdCodigo";
            MatCampos[5, 1] = HdCodigo.ToString();
            MatCampos[5, 2] = subruti.CampoTipo(HdCodigo.GetType().ToString());            
            MatCampos[6, 0] = "HdDescripcion";
            // ToString is called on the string field, so HdDescripcion must be non-null before
            // Graba or this throws NullReferenceException.
            MatCampos[6, 1] = HdDescripcion.ToString();
            MatCampos[6, 2] = subruti.CampoTipo(HdDescripcion.GetType().ToString());
            MatCampos[7, 0] = "HdTipo";
            MatCampos[7, 1] = HdTipo.ToString();
            MatCampos[7, 2] = subruti.CampoTipo(HdTipo.GetType().ToString());
            MatCampos[8, 0] = "HdTiempo";
            MatCampos[8, 1] = HdTiempo.ToString();
            MatCampos[8, 2] = subruti.CampoTipo(HdTiempo.GetType().ToString());
            MatCampos[9, 0] = "HdMoneda";
            MatCampos[9, 1] = HdMoneda.ToString();
            MatCampos[9, 2] = subruti.CampoTipo(HdMoneda.GetType().ToString());
            MatCampos[10, 0] = "HdMonto1";
            MatCampos[10, 1] = HdMonto1.ToString();
            MatCampos[10, 2] = subruti.CampoTipo(HdMonto1.GetType().ToString());
            // HdMonto sits at index 11, between HdMonto1 and HdDesde; the index order is the order
            // the columns are handed to SqlGraba.
            MatCampos[11, 0] = "HdMonto";
            MatCampos[11, 1] = HdMonto.ToString();
            MatCampos[11, 2] = subruti.CampoTipo(HdMonto.GetType().ToString());
            MatCampos[12, 0] = "HdDesde";
            MatCampos[12, 1] = HdDesde.ToString();
            MatCampos[12, 2] = subruti.CampoTipo(HdDesde.GetType().ToString());
            MatCampos[13, 0] = "HdHasta";
            MatCampos[13, 1] = HdHasta.ToString();
            MatCampos[13, 2] = subruti.CampoTipo(HdHasta.GetType().ToString());
            MatCampos[14, 0] = "HdBase";
            MatCampos[14, 1] = HdBase.ToString();
            MatCampos[14, 2] = subruti.CampoTipo(HdBase.GetType().ToString());
            Str = MatCampos;
            return Str;
        }

        /// <summary>
        /// Limpio returns an empty clause; SoloRut with UnCodigo matches the full key; SoloRut
        /// alone matches every code of one Rut; anything else selects the whole period and appends
        /// ORDER BY, so that form can only end a SELECT. The leading space lets callers append it
        /// right after the table name.
        /// </summary>
        private string were(bool Limpio, bool SoloRut,bool UnCodigo)
        {
            if (Limpio)
            {
                this.Were = "";
            }
            else if (SoloRut)
            {
                if (UnCodigo)
                {
                    // Example: PerEmpresa 5, PerMes 3, PerAño 2020, Rut 123 and HdCodigo 10 give "
                    // WHERE PerEmpresa=5 AND PerMes=3 AND PerAño=2020 AND Rut=123 and
                    // HdCodigo=10".
                    this.Were = " WHERE PerEmpresa=" + this.PerEmpresa.ToString() + " AND PerMes=" + this.PerMes.ToString() + " AND PerAño=" + this.PerAño.ToString() + " AND Rut=" + this.Rut.ToString() + " and HdCodigo=" + this.HdCodigo;
                }
                else { 
                this.Were = " WHERE PerEmpresa=" + this.PerEmpresa.ToString() + " AND PerMes=" + this.PerMes.ToString() + " AND PerAño=" + this.PerAño.ToString() + " AND Rut=" + this.Rut.ToString();
                }
            }
            else
            {
                this.Were = " WHERE PerEmpresa=" + this.PerEmpresa.ToString() + " AND PerMes=" + this.PerMes.ToString() + " AND PerAño=" + this.PerAño.ToString() + " ORDER BY HdCodigo";
            }
            return this.Were;
        }
        public void Recupera()
        {
            if (HdCodigo.ToString().Trim().Length>0)
            {
                were(false, true, true);
                ClassBaseDatos BDObj = new ClassBaseDatos();
                // Loads the row for the full key into a local table; only its first row is read
                // below.
                DataTable Dt = BDObj.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
                Subruti subruti = new Subruti();
                subruti.LlenaEspacioNulo(new [] { "HdDescripcion" }, true, 0, ref Dt, "c");
                if (Dt.Rows.Count > 0)
                {
                    // HdTipo and HdDescripcion are not read here, so LlenaCuotas relies on HdTipo
                    // already holding the code's type, as RecuperaMaestro(false) sets it.
                    HdTiempo = Convert.ToInt32(Dt.Rows[0]["HdTiempo"].ToString());
                    HdMoneda = Convert.ToInt32(Dt.Rows[0]["HdMoneda"].ToString());
                    HdMonto1 = Convert.ToDouble(Dt.Rows[0]["HdMonto1"].ToString());                    
                    HdDesde = Convert.ToInt32(Dt.Rows[0]["HdDesde"].ToString());
                    HdHasta = Convert.ToInt32(Dt.Rows[0]["HdHasta"].ToString());
                    HdBase = Convert.ToInt32(Dt.Rows[0]["HdBase"].ToString());
                    LlenaCuotas();
                }
                else
                {
                    // Defaults for a key with no stored row: HdTiempo 3 and HdMoneda 1, which
                    // RecuperaDatosRut shows as "Una vez" and "Pesos".
                    HdTiempo = 3;
                    HdMoneda = 1;
                    HdMonto1 = 0;
                    HdDesde = 0;
                    HdHasta = 0;
                    HdBase = 0;
                }
            }            
        }

        /// <summary>
        /// Fills Dts with every code of the current Rut and period, then adds three text label
        /// columns. With Dbf true the database rows are thrown away and replaced by the DBF rows
        /// for this Rut, mapped column by column through CamposEquiv. In both cases the HdTipo,
        /// HdMoneda and HdTiempo codes are then translated into labels.
        /// </summary>
        public void RecuperaDatosRut(bool Dbf)
        {
            ClassBaseDatos BdObj = new ClassBaseDatos();
            Dts = BdObj.TablaConFiltro(Tablas.HaberesyDescVar.ToString(), "SELECT * FROM " + this.Tabla+ were(false, true, false));

            var newcol = new DataColumn("Tipo", typeof(System.String));
            Dts.Columns.Add(newcol);
            // Only Tipo is moved to the first position; Moneda and Durac. stay appended after the
            // table's own columns.
            newcol.SetOrdinal(0);

            newcol = new DataColumn("Moneda", typeof(System.String));
            Dts.Columns.Add(newcol);

            newcol = new DataColumn("Durac.", typeof(System.String));
            Dts.Columns.Add(newcol);

            if (Dbf)
            {
                Subruti subruti = new Subruti();
                // In an object initializer the right-hand PerEmpresa_ is resolved in the enclosing
                // scope, so it copies this instance's company into Cpv.
                ClassPersDatosVariables Cpv = new ClassPersDatosVariables
                {
                    PerEmpresa_ = PerEmpresa_,
                    PerAño_ = PerAño,
                    PerMes_ = PerMes
                };
                DataSet Ds = Cpv.RecuperaDbf();
                DataTable Dt = Ds.Tables[Tablas.HaberesyDescVar.ToString()];
                DataView dtview = new DataView(Dt);
                // The DBF rows carry the Rut in HARUT, so the dataset for the whole period is
                // narrowed to this Rut before copying.
                dtview.RowFilter = "HARUT=" + Rut.ToString();
                Dt = dtview.ToTable();
                subruti.LlenaCeroNulo(new string[] { "HDDESDE", "HDHASTA", "HDBASE" }, 0, ref Dt, true);
                // Clear followed by AcceptChanges leaves Dts empty while keeping its columns,
                // including the three added above, before the DBF rows are added.
                Dts.Rows.Clear();
                Dts.AcceptChanges();
                Dictionary<String, String> dictionaryCampoDbf = BdObj.CamposEquiv(false, Tablas.HaberesyDescVar.ToString());
                BdObj.LlenaCeroNuloTodo(ref Dt);
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    DataRow newrow = Dts.NewRow();
                    foreach (KeyValuePair<string, string> keyvalue in dictionaryCampoDbf)
                    {
                        // Each dictionary key is a DBF column and each value a Dts column; values
                        // are trimmed text, and a value that is not a column of Dts throws.
                        newrow[keyvalue.Value] = Dt.Rows[i][keyvalue.Key].ToString().Trim();
                    }
                    Dts.Rows.Add(newrow);
                }
            }

            for (int i = 0; i < Dts.Rows.Count; i++)
            {                
                // HdTipo 1, 2 and 3 map to "H.Imp", "H.no Imp" and "Desc"; any other value leaves
                // Tipo empty.
                if (Dts.Rows[i]["HdTipo"].ToString() == "1")
                {
                    Dts.Rows[i]["Tipo"] = "H.Imp";
                }
                else if (Dts.Rows[i]["HdTipo"].ToString() == "2")
                {
                    Dts.Rows[i]["Tipo"] = "H.no Imp";
                }
                else if (Dts.Rows[i]["HdTipo"].ToString() == "3")
                {
                    Dts.Rows[i]["Tipo"] = "Desc";
                }


                // Any HdMoneda other than "1", including an empty value, is shown as "Uf".
                if (Dts.Rows[i]["HdMoneda"].ToString() == "1")
                {
                    Dts.Rows[i]["Moneda"] = "Pesos";
                }
                else
                {
                    Dts.Rows[i]["Moneda"] = "Uf";
                }


                // HdTiempo 1, 2 and 3 map to "Perm.", "Cuotas" and "Una vez"; other values leave
                // Durac. empty.
                if (Dts.Rows[i]["HdTiempo"].ToString() == "1")
                {
                    Dts.Rows[i]["Durac."] = "Perm.";
                }
                else if (Dts.Rows[i]["HdTiempo"].ToString() == "2")
                {
                    Dts.Rows[i]["Durac."] = "Cuotas";
                }
                else if (Dts.Rows[i]["HdTiempo"].ToString() == "3")
                {
                    Dts.Rows[i]["Durac."] = "Una vez";
                }
            }
            

        }
        /// <summary>
        /// Returns every row of the current PerEmpresa, PerMes and PerAño ordered by HdCodigo;
        /// ComparaMeses and TraspasoMesAnt change PerMes and PerAño before calling it to read other
        /// months.
        /// </summary>
        public DataTable RecuperaTabla()
        {            
            ClassBaseDatos BDObj = new ClassBaseDatos();
            return BDObj.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + were(false, false, false));
        }
        public bool RecuperaMaestro(bool Todos)
        {
            ClassBaseDatos BDObj = new ClassBaseDatos();
            Subruti subruti = new Subruti();
            if (Todos)
            {
                DtMae = BDObj.TablaConFiltro(Tablas.HaberesyDesc.ToString(), "SELECT * FROM " + Tablas.HaberesyDesc.ToString());
            }
            else
            {
                DtMae = BDObj.TablaConFiltro(Tablas.HaberesyDesc.ToString(), "SELECT * FROM " + Tablas.HaberesyDesc.ToString() + " WHERE  HdCodigo=" + this.HdCodigo.ToString());
                if (DtMae.Rows.Count > 0)
                {
                    HdDescripcion = DtMae.Rows[0]["HdDescripcion"].ToString().Trim();
                    HdTipo = Convert.ToInt32(DtMae.Rows[0]["HdTipo"].ToString());
                    
                }
            }
            // Runs on both branches so HdPropDs has a value wherever CalculoProporcional later
            // reads it through DevBooleano.
            subruti.LlenaCeroNulo(new string[] { "HdPropDs" }, 0, ref DtMae, true);
            return DtMae.Rows.Count > 0;
        }
        /// <summary>
        /// Desde and Hasta are yyyymm periods; the result holds in [1] the number of periods from
        /// Desde to Hasta and in [0] those up to Mes and Año. When mesp gives two-digit months,
        /// Desde 202011, Hasta 202102, Mes 12, Año 2020 give Valido 202012, periods 202011 to
        /// 202102, and the result {2, 4}.
        /// </summary>
        public int [] Kcuotas(int Desde, int Hasta, int Mes,int Año)
        {
            Subruti subruti = new Subruti();
            int[] Cuotas = new int[2];
            int Periodo = Desde;
            int Valido = Convert.ToInt32(Año.ToString() + subruti.mesp(Mes));
            // The Año and Mes parameters are reused as loop counters, so Valido has to be computed
            // before they are overwritten; Desde needs at least six digits or Substring throws.
            Año = Convert.ToInt32(Desde.ToString().Substring(0, 4));
            Mes = Convert.ToInt32(Desde.ToString().Substring(4, 2));
            // When Hasta is before Desde the loop never runs and both counts stay 0.
            while (Periodo <= Hasta)
            {
                if (Periodo<=Valido)
                {
                    Cuotas[0] += 1;
                }
                Cuotas[1] += 1;
                // December rolls over to month 1 of the next year so the rebuilt yyyymm stays in
                // calendar order.
                if (Mes==12)
                {
                    Mes = 1;
                    Año += 1;
                }
                else
                {
                    Mes += 1;
                }
                Periodo = Convert.ToInt32(Año.ToString() + subruti.mesp(Mes));
            }
            return Cuotas;
        }
        /// <summary>
        /// Desde is {month, year}; the date is advanced Cuotas minus one months to give the month
        /// and year of the last installment. Example: {11, 2020} with Cuotas 4 gives {2, 2021};
        /// Cuotas of 1 or less returns the starting month.
        /// </summary>
        public int[] KMesAño(int [] Desde,int Cuotas)
        {            
            int i = 1;
            DateTime Mae=new DateTime(Desde[1],Desde[0],1);
            while (i < Cuotas)
            {
                Mae = Mae.AddMonths(1);                
                i++;
            }
            int[] Result = new int[2];
            Result[0] = Mae.Month;
            Result[1] = Mae.Year;
            return Result;

        }
        /// <summary>
        /// Counts months from Desde to Hasta inclusive using DateTime; 202011 to 202102 gives 4,
        /// and a Hasta before Desde gives 0.
        /// </summary>
        public int KCuotas(int Desde, int Hasta )
        {
            int iCuotas = 0;
            DateTime ddesde = new DateTime(Convert.ToInt32(Desde.ToString().Substring(0, 4)), Convert.ToInt32(Desde.ToString().Substring(4, 2)), 1);
            DateTime dhasta = new DateTime(Convert.ToInt32(Hasta.ToString().Substring(0, 4)), Convert.ToInt32(Hasta.ToString().Substring(4, 2)), 1);
            for (DateTime dt = ddesde; dt <= dhasta; dt = dt.AddMonths(1))
            {
                iCuotas += 1;
            }
            return iCuotas;
        }
        /// <summary>
        /// Only acts when HdTipo is 3. An HdDesde above 200000 is read as yyyymm and fills
        /// MesDesde, AñoDesde and the total count from Kcuotas; a smaller value zeroes all three.
        /// For other types the fields keep their earlier values.
        /// </summary>
        void LlenaCuotas()
        {
            if (this.HdTipo == 3)
            {             
                if (HdDesde > 200000)
                {
                    MesDesde = Convert.ToInt32(this.HdDesde.ToString().Substring(4, 2));
                    AñoDesde = Convert.ToInt32(this.HdDesde.ToString().Substring(0, 4));
                    int[] result = Kcuotas(this.HdDesde, this.HdHasta, PerMes, PerAño);
                    // Takes the total in result[1], not the count up to PerMes and PerAño held in
                    // result[0].
                    Cuotas = result[1];
                }
                else
                {
                    MesDesde = 0;
                    AñoDesde = 0;
                    Cuotas = 0;
                }
            }
        }
        /// <summary>
        /// Builds a yyyymm integer from text month and year, padding months below 10 with a zero:
        /// "3" and "2020" give 202003. A non-numeric Mes throws FormatException; text that still
        /// fails to parse after joining makes TryParse return 0.
        /// </summary>
        public int DesdeHasta(string Mes, string Año)
        {
            int Valor = 0;
            StringBuilder Fecha = new StringBuilder(Año);
            if (Convert.ToInt32(Mes) < 10)
            {
                Fecha.Append("0");
            }
            Fecha.Append(Mes.Trim());
            int.TryParse(Fecha.ToString(), out Valor);
            return Valor;
        }

        /// <summary>
        /// Recomputes HdMonto for every code of the current Rut that exists in the master. Codes
        /// with HdTipo below 3 and HdPropDs set get HdMonto1 scaled by Dias over DiasMes; other
        /// codes keep the full amount, and HdMoneda 2 amounts are first multiplied by Uf. Amounts
        /// of codes flagged HdSemCorr add up in TotalSc, which then sets the CodSc row. Example:
        /// 300000 with DiasMes 30 and Dias 20 writes 200000.
        /// </summary>
        public void CalculoProporcional(double Dias, double Uf ,int DiasMes,int CodSc,double [] DsSc)
        {
            ClassBaseDatos BDObj = new ClassBaseDatos();
            RecuperaMaestro(true);
            // Loads from the database, not the DBF, so Dts holds the stored rows that GrabaProp
            // will update.
            RecuperaDatosRut(false);
            double Monto = 0;
            long TotalSc = 0;
            for (int i = 0; i < Dts.Rows.Count; i++)
            {                
                // A code missing from the master yields no rows and is skipped with no write.
                DataRow[] Filas = DtMae.Select("HdCodigo=" + Dts.Rows[i]["HdCodigo"].ToString());
                HdCodigo = 0;
                // HdCodigo must hold the row's code before GrabaProp, because were() builds the
                // UPDATE's key from it; a code that fails to parse leaves 0.
                int.TryParse(Dts.Rows[i]["HdCodigo"].ToString(), out this.HdCodigo);                
                if (Filas.Length > 0)
                {
                    if (HdCodigo != CodSc)
                    {
                        if (Convert.ToInt32(Filas[0]["HdTipo"].ToString()) < 3 && BDObj.DevBooleano(Filas, 0, "HdPropDs"))
                        {
                            HdCodigo = Convert.ToInt32(Dts.Rows[i]["HdCodigo"].ToString());
                            if (Convert.ToInt32(Dts.Rows[i]["HdMoneda"].ToString()) == 2)
                            {
                                Monto = Convert.ToDouble(Dts.Rows[i]["HdMonto1"].ToString()) * Uf;
                            }
                            else
                            {
                                Monto = Convert.ToDouble(Dts.Rows[i]["HdMonto1"].ToString());
                            }
                            // Convert.ToInt32 on a double rounds to the nearest integer, with
                            // halves going to the even value.
                            GrabaProp(Convert.ToInt32(Monto / DiasMes * Dias));
                            if (BDObj.DevBooleano(Filas, 0, "HdSemCorr") && HdCodigo != CodSc)
                            {
                                TotalSc += Convert.ToInt32(Monto / DiasMes * Dias);
                            }
                        }
                        else
                        {
                            HdCodigo = Convert.ToInt32(Dts.Rows[i]["HdCodigo"].ToString());
                            if (Convert.ToInt32(Dts.Rows[i]["HdMoneda"].ToString()) == 2)
                            {
                                Monto = Convert.ToDouble(Dts.Rows[i]["HdMonto1"].ToString()) * Uf;
                            }
                            else
                            {
                                Monto = Convert.ToDouble(Dts.Rows[i]["HdMonto1"].ToString());
                            }
                            GrabaProp(Convert.ToInt32(Monto));
                            if (BDObj.DevBooleano(Filas, 0, "HdSemCorr") && HdCodigo != CodSc)
                            {
                                TotalSc += Convert.ToInt32(Monto);
                            }
                        }
                    }
                    else
                    {
                        // The CodSc row's stored amount is reset to 0 here so that a previous
                        // result does not linger if TotalSc turns out 0.
                        GrabaProp(0);
                    }
                }
            }

            if (TotalSc > 0)
            {
                // These fields feed Graba for the CodSc row; HdDesde, HdHasta and HdBase are not
                // reset, so Graba writes whatever the instance last held.
                HdCodigo = CodSc;
                HdTiempo = 1;
                HdTipo = 1;
                HdMoneda = 1;
                // The guard keeps a zero DsSc[0] from dividing; then both amounts are 0.
                if (DsSc[0]> 0)
                {
                    // TotalSc is divided as a double and the cast to long truncates: TotalSc
                    // 200000 with DsSc {6, 1} gives 33333.
                    this.HdMonto = (long)(TotalSc / DsSc[0] * DsSc[1]);
                    this.HdMonto1 = (long)(TotalSc / DsSc[0] * DsSc[1]);
                }
                else
                {
                    this.HdMonto = 0;
                    this.HdMonto1 = 0;
                }
                this.HdDescripcion = "Semana corrida";
                Graba();
            }
        }
        /// <summary>
        /// Changes only the HdMonto column of the row matching the full key; other columns keep
        /// their stored values, and when no row matches, the UPDATE changes nothing.
        /// </summary>
        public bool GrabaProp(int Monto)
        {
            bool ok = true;
            ExisteRegistro();
            ClassBaseDatos BDObj = new ClassBaseDatos();
            StringBuilder comando = new StringBuilder("UPDATE " + Tabla + " SET HdMonto=" + Monto.ToString());
            comando.Append(were(false, true, true));
            ok = BDObj.Graba(comando.ToString());
            return ok;
        }
        /// <summary>
        /// Writes every row of the period's DBF dataset through Graba, one row at a time. Rows
        /// whose HARUT is not a positive integer are skipped, and HdDescripcion is stored empty.
        /// Because Graba updates when the key already exists, importing again overwrites rows
        /// instead of adding duplicates.
        /// </summary>
        public void TraspasoDbf()
        {
            Subruti subruti = new Subruti();
            ClassPersDatosVariables Cpv = new ClassPersDatosVariables
            {
                PerEmpresa_ = PerEmpresa_,
                PerAño_ = this.PerAño,
                PerMes_ = this.PerMes
            };
            DataSet Ds = Cpv.RecuperaDbf();
            DataTable Dt_ = Ds.Tables[Tablas.HaberesyDescVar.ToString()];
            subruti.LlenaCeroNulo(new string[] { "HDDESDE", "HDHASTA", "HDBASE" }, 0, ref Dt_, true);
            for (int i = 0; i < Dt_.Rows.Count; i++)
            {
                Rut = 0;
                int.TryParse(Dt_.Rows[i]["HARUT"].ToString(), out Rut);
                if (Rut > 0)
                {
                    HdCodigo = Convert.ToInt32(Dt_.Rows[i]["HDCODIGO"].ToString());
                    HdDescripcion = "";
                    HdTipo = Convert.ToInt32(Dt_.Rows[i]["HDTIPO"].ToString());
                    HdTiempo = Convert.ToInt32(Dt_.Rows[i]["HDTIEMPO"].ToString());
                    HdMoneda = Convert.ToInt32(Dt_.Rows[i]["HDMONEDA"].ToString());
                    HdMonto1 = Convert.ToDouble(Dt_.Rows[i]["HDMONTO1"].ToString());
                    HdMonto = Convert.ToDouble(Dt_.Rows[i]["HDMONTO"].ToString());
                    HdDesde = Convert.ToInt32(Dt_.Rows[i]["HDDESDE"].ToString());
                    HdHasta = Convert.ToInt32(Dt_.Rows[i]["HDHASTA"].ToString());
                    HdBase = Convert.ToInt32(Dt_.Rows[i]["HDBASE"].ToString());
                    Graba();
                }
            }
        }
        /// <summary>
        /// Peri is {month, year, month, year}. Rows of code Codigo in the first period fill ACTUAL
        /// and rows in the second fill ANTER, matched by RUT, and DIF is ACTUAL minus ANTER.
        /// Example: ACTUAL 5000 and ANTER 3000 give DIF 2000; a Rut found only in the second period
        /// gets ACTUAL 0. PerMes and PerAño are left at the second period.
        /// </summary>
        public DataTable ComparaMeses(int[] Peri, string Codigo)
        {
            DateTime[] periodo = { new DateTime(Peri[1], Peri[0], 1), new DateTime(Peri[3], Peri[2], 1) };
            DataTable dtview = new DataTable();
            dtview.Columns.Add("RUT", typeof(int));
            dtview.Columns.Add("NOMBRE", typeof(string));
            dtview.Columns.Add("CC", typeof(int));
            dtview.Columns.Add("CARGO", typeof(string));
            dtview.Columns.Add("ACTUAL", typeof(int));
            dtview.Columns.Add("ANTER", typeof(int));
            dtview.Columns.Add("DIF", typeof(int));
            

            PerMes = periodo[0].Month;
            PerAño = periodo[0].Year;
            DataTable Dt = RecuperaTabla();
            DataView Dv = new DataView(Dt);
            // Codigo goes straight into the filter expression, so it must be numeric text.
            Dv.RowFilter = "HdCodigo=" + Codigo;

            Dv.Sort = "Rut asc";

            DataTable Dt1 = Dv.ToTable();
            DataRow Row;
            for (int i = 0; i < Dt1.Rows.Count; i++)
            {
                Row = dtview.NewRow();
                Row["RUT"] = Dt1.Rows[i]["Rut"].ToString();
                Row["ACTUAL"] = Dt1.Rows[i]["HdMonto"].ToString();
                Row["ANTER"] = 0;
                Row["DIF"] = 0;
                dtview.Rows.Add(Row);
            }
            // Personnel data comes for ClassParametros.RutCliente and the first period; names, CC
            // and CARGO are taken from the first matching row.
            ClassPersonalW Per = new ClassPersonalW(ClassParametros.RutCliente, periodo[0].Month.ToString(), periodo[0].Year.ToString());
            Per.RecuperaToda(false, 0);
            DataRow[] Filas;
            for (int i = 0; i < dtview.Rows.Count; i++)
            {
                Filas = Per.DtToda_.Select("Rut=" + dtview.Rows[i]["RUT"].ToString());
                if (Filas.Length>0)
                {
                    dtview.Rows[i]["NOMBRE"] = Filas[0]["ApPat"].ToString().Trim() + " " + Filas[0]["ApMat"].ToString().Trim() + " " + Filas[0]["Nombres"].ToString().Trim();
                    dtview.Rows[i]["CC"] = Filas[0]["CcCodigo"];
                    // CC and CARGO are set only here, so rows first added in the second period get
                    // only NOMBRE below.
                    dtview.Rows[i]["CARGO"] = Filas[0]["CargoCodigo"].ToString();
                }
            }
           
            PerMes = periodo[1].Month;
            PerAño = periodo[1].Year;
            Dt = RecuperaTabla();
            Dv = new DataView(Dt);
            Dv.RowFilter = "HdCodigo=" + Codigo;
            Dv.Sort = "Rut asc";
            Dt1 = Dv.ToTable();
            for (int i = 0; i < Dt1.Rows.Count; i++)
            {                
                Filas = dtview.Select("RUT=" + Dt1.Rows[i]["Rut"].ToString());
                if (Filas.Length > 0)
                {
                    Filas[0]["ANTER"] = Dt1.Rows[i]["HdMonto"].ToString();
                }
                else
                {
                    Row = dtview.NewRow();
                    Row["RUT"] = Dt1.Rows[i]["Rut"].ToString();
                    Row["ACTUAL"] = 0;
                    Row["ANTER"] = Dt1.Rows[i]["HdMonto"].ToString();
                    Row["DIF"] = 0;
                    dtview.Rows.Add(Row);
                }
            }
            // Reloads personnel data for the second period so Ruts that appear only there can
            // still get a name.
            Per.PerMes_ = PerMes;
            Per.PerAño_ = PerAño;
            Per.RecuperaToda(false, 0);            
            for (int i = 0; i < dtview.Rows.Count; i++)
            {
                // The direct int casts work because ACTUAL and ANTER are typed int columns and
                // every row has both set.
                dtview.Rows[i]["DIF"] = (int)dtview.Rows[i]["ACTUAL"] - (int)dtview.Rows[i]["ANTER"];
                Filas = Per.DtToda_.Select("Rut=" + dtview.Rows[i]["RUT"].ToString());
                if (Filas.Length > 0)
                {
                    dtview.Rows[i]["NOMBRE"] = Filas[0]["ApPat"].ToString().Trim() + " " + Filas[0]["ApMat"].ToString().Trim() + " " + Filas[0]["Nombres"].ToString().Trim();
                }
            }
            return dtview;
        }
        public void TraspasoMesAnt(bool Todos,string Rutt)
        {
            int MesOrigen = PerMes;
            int AñoOrigen = PerAño;
            // The day before the first of the current month gives the previous month and year:
            // PerMes 1 and PerAño 2021 give month 12 of 2020.
            DateTime Fecha = new DateTime(PerAño, PerMes, 1).AddDays(-1);
            PerMes = Fecha.Month;
            PerAño = Fecha.Year;
            DataTable Dt = RecuperaTabla();
            // The current period is restored right after loading, because Graba writes to whatever
            // PerMes and PerAño hold.
            PerMes = MesOrigen;
            PerAño = AñoOrigen;
            int Tiempo = 0;
            int Hasta = 0;
            bool ok = true;
            int[] Cuotas = new int[9];
            
            int ToHasta = DesdeHasta(PerMes.ToString(), PerAño.ToString());
            if (Todos)
            {
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    ok = true;
                    Tiempo = 0;
                    int.TryParse(Dt.Rows[i]["HdTiempo"].ToString(), out Tiempo);                    
                    if (Tiempo == 1 || Tiempo == 2)
                    {
                        if (Tiempo == 2)
                        {
                            Hasta = 0;
                            int.TryParse(Dt.Rows[i]["HdHasta"].ToString(), out Hasta);
                            // An HdHasta equal to the current yyyymm still copies the row as its
                            // last installment; 202102 against a current 202103 is dropped.
                            if (Hasta < ToHasta)
                            {
                                ok = false;
                            }
                        }                        
                        if (ok)
                        {
                            // Fields are zeroed first so a column that fails to parse stores 0
                            // instead of the previous row's value.
                            HdCodigo = 0;
                            HdTipo = 0;
                            HdMoneda = 0;
                            HdMonto1 = 0;
                            HdMonto = 0;
                            HdDesde = 0;
                            HdHasta = 0;
                            HdBase = 0;
                            Rut = Convert.ToInt32(Dt.Rows[i]["Rut"].ToString());                            
                            int.TryParse(Dt.Rows[i]["HdCodigo"].ToString(), out HdCodigo);
                            HdDescripcion = Dt.Rows[i]["HdDescripcion"].ToString();
                            int.TryParse(Dt.Rows[i]["HdTipo"].ToString(), out HdTipo);
                            int.TryParse(Dt.Rows[i]["HdMoneda"].ToString(), out HdMoneda);
                            HdTiempo = Tiempo;
                            double.TryParse(Dt.Rows[i]["HdMonto1"].ToString(), out HdMonto1);
                            double.TryParse(Dt.Rows[i]["HdMonto"].ToString(), out HdMonto);
                            int.TryParse(Dt.Rows[i]["HdDesde"].ToString(), out HdDesde);
                            int.TryParse(Dt.Rows[i]["HdHasta"].ToString(), out HdHasta);
                            int.TryParse(Dt.Rows[i]["HdBase"].ToString(), out HdBase);
                            Graba();
                        }                        
                    }
                }
            }
            else
            {
                // Rutt goes straight into the filter expression, so it must be numeric text.
                DataRow[] Filas = Dt.Select("Rut=" + Rutt);
                for (int i = 0; i < Filas.Length; i++)
                {
                    ok = true;
                    Tiempo = 0;
                    int.TryParse(Filas[i]["HdTiempo"].ToString(), out Tiempo);
                    if (Tiempo == 1 || Tiempo == 2)
                    {
                        if (Tiempo == 2)
                        {
                            Hasta = Convert.ToInt32(Filas[i]["HdHasta"].ToString());

                            if (Hasta < DesdeHasta(PerMes.ToString(), PerAño.ToString()))
                            {
                                ok = false;
                            }
                        }
                        if (ok)
                        {
                            this.Rut = Convert.ToInt32(Filas[i]["Rut"].ToString());
                            this.HdCodigo = Convert.ToInt32(Filas[i]["HdCodigo"].ToString());
                            this.HdDescripcion = Filas[i]["HdDescripcion"].ToString();
                            this.HdTipo = Convert.ToInt32(Filas[i]["HdTipo"].ToString());
                            this.HdMoneda = Convert.ToInt32(Filas[i]["HdMoneda"].ToString());
                            this.HdTiempo = Tiempo;
                            this.HdMonto1 = Convert.ToDouble(Filas[i]["HdMonto1"].ToString());
                            this.HdMonto = Convert.ToDouble(Filas[i]["HdMonto"].ToString());
                            this.HdDesde = Convert.ToInt32(Filas[i]["HdDesde"].ToString());
                            this.HdHasta = Convert.ToInt32(Filas[i]["HdHasta"].ToString());
                            this.HdBase = Convert.ToInt32(Filas[i]["HdBase"].ToString());
                            Graba();
                        }                        
                    }
                }
            }
            
            
        }
        #endregion
    }
}
