/*
 * Holds one property record in private fields and moves it between those fields, the Propiedades
 * table and a DBF table. Saving runs ExisteRegistro first, which sets the shared InsUpd and Were
 * fields to either an INSERT with no filter or an UPDATE filtered by PrCodigo. The field arrays
 * built by ISqlStr, ISqlStreaj or ISqlStrCiuCom are then passed with those two values to
 * Subruti.SqlGraba and on to ClassBaseDatos.Graba. Reading goes the other way: Recupera fills
 * DtProp and LlenaClase() copies its first row into the fields, while LlenaClase(DataRow) maps an
 * uppercase DBF row through DiccPropi. TraspasoDbf and actualizaCiudad chain these steps to import
 * every DBF row and then fill city or commune codes from text-to-code dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace Zallelio
{
    /// <summary>
    /// An instance holds one record at a time, and every load overwrites the same fields.
    /// InicializaCampos never resets PrCodigo, so a reused instance keeps the last code until a
    /// caller or loader sets it again.
    /// </summary>
    class ClassPropiedades
    {
        /// <summary>
        /// Table name that is concatenated into every SQL text and filter built here and handed to
        /// ClassBaseDatos and SqlGraba.
        /// </summary>
        string Tabla = "Propiedades";
        /// <summary>
        /// Result of Recupera. LlenaClase() reads only Rows[0] of it, so a lookup that returns
        /// several rows still fills a single record.
        /// </summary>
        DataTable DtProp = new DataTable();
        /// <summary>
        /// Listing filled by RecuperaToda and exposed through DtProps_. actualizaCiudad also reads
        /// it as the set of codes to update.
        /// </summary>
        DataTable DtProps = new DataTable();
        string PrCodigo; 
        string PrDescri; 
        int PrTipo; 
        string PrCalle; 
        string PrNumero; 
        string PrOficina; 
        string PrBlock; 
        string PrVilla; 
        string PrComuna; 
        string PrCiudad; 
        string PrRegion; 
        int PrEstado;
        string PrRolSII;
        long PrAvaluo;
        int PrPagCont;
        int PrSupTot;
        int PrSupConst;
        int PrSupPatio;
        int Prestacionam;
        int PrBodega;
        int PrPisos;
        int PrDormi;
        int PrBaños;
        int PrLivCom;
        int PrRutPropietario;
        string PrPDV;  
        string PrNombPro;
        int PrProDiaPago;
        double PrPorcAdmin;
        int PrRutArrendatario;
        string PrNombArr;
        int PrArrVta;
        int PrMoneda; 
        int PrPrecio;
        int PrPrecioAct;
        int PrTipRea;          
        double PrPorcRea;
        int PrArrDiaPago;
        double PrTasaInteres;
        int PrFormPago;
        /// <summary>
        /// The three DateTime fields start at 1900-01-01 after InicializaCampos. A failed
        /// DateTime.TryParse in either loader leaves DateTime.MinValue instead.
        /// </summary>
        DateTime PrFecUlreaj;
        DateTime PrFeContrato;
        double PrUltiPC;
        DateTime PrUltLiq;
        string Probser1;
        string Probser2;
        string Probser3;
        int PrPesos;
        /// <summary>
        /// Filter text that is appended by SqlGraba. It is empty for INSERT and holds " WHERE
        /// PrCodigo='…'" for UPDATE. It captures PrCodigo at the moment ExisteRegistro or
        /// GrabaInsCiuCom runs, so changing PrCodigo later does not change it.
        /// </summary>
        string Were;
        /// <summary>
        /// Holds the text of a TipoGrabacion member (INSERT, UPDATE or DELETE). Graba, GrabaReaj
        /// and GrabaInsCiuCom pass it to SqlGraba to choose the statement kind.
        /// </summary>
        string InsUpd;
       

        /// <summary>
        /// Plain pass-through accessors with no side effects. A caller sets them and then calls
        /// Graba, GrabaReaj or Elimina to act on the database.
        /// </summary>
        public string PrCodigo_ { get => PrCodigo; set => PrCodigo = value; }
        public string PrDescri_ { get => PrDescri; set => PrDescri = value; }
        public int PrTipo_ { get => PrTipo; set => PrTipo = value; }
        public string PrCalle_ { get => PrCalle; set => PrCalle = value; }
        public string PrNumero_ { get => PrNumero; set => PrNumero = value; }
        public string PrOficina_ { get => PrOficina; set => PrOficina = value; }
        public string PrBlock_ { get => PrBlock; set => PrBlock = value; }
        public string PrVilla_ { get => PrVilla; set => PrVilla = value; }
        public string PrComuna_ { get => PrComuna; set => PrComuna = value; }
        public string PrCiudad_ { get => PrCiudad; set => PrCiudad = value; }
        public string PrRegion_ { get => PrRegion; set => PrRegion = value; }
        public string PrPDV_ { get => PrPDV; set => PrPDV = value; }
        public int PrEstado_ { get => PrEstado; set => PrEstado = value; }
        public string PrRolSII_ { get => PrRolSII; set => PrRolSII = value; }
        public long PrAvaluo_ { get => PrAvaluo; set => PrAvaluo = value; }
        public int PrPagCont_ { get => PrPagCont; set => PrPagCont = value; }
        public int PrSupTot_ { get => PrSupTot; set => PrSupTot = value; }
        public int PrSupConst_ { get => PrSupConst; set => PrSupConst = value; }
        public int PrSupPatio_ { get => PrSupPatio; set => PrSupPatio = value; }
        public int Prestacionam_ { get => Prestacionam; set => Prestacionam = value; }
        public int PrBodega_ { get => PrBodega; set => PrBodega = value; }
        public int PrPisos_ { get => PrPisos; set => PrPisos = value; }
        public int PrDormi_ { get => PrDormi; set => PrDormi = value; }
        public int PrBaños_ { get => PrBaños; set => PrBaños = value; }
        public int PrLivCom_ { get => PrLivCom; set => PrLivCom = value; }
        public int PrRutPropietario_ { get => PrRutPropietario; set => PrRutPropietario = value; }
        public string PrNombPro_ { get => PrNombPro; set => PrNombPro = value; }
        public int PrProDiaPago_ { get => PrProDiaPago; set => PrProDiaPago = value; }
        public double PrPorcAdmin_ { get => PrPorcAdmin; set => PrPorcAdmin = value; }
        public int PrRutArrendatario_ { get => PrRutArrendatario; set => PrRutArrendatario = value; }
        public string PrNombArr_ { get => PrNombArr; set => PrNombArr = value; }
        public int PrArrVta_ { get => PrArrVta; set => PrArrVta = value; }
        public int PrMoneda_ { get => PrMoneda; set => PrMoneda = value; }
        public int PrPrecio_ { get => PrPrecio; set => PrPrecio = value; }
        public int PrPrecioAct_ { get => PrPrecioAct; set => PrPrecioAct = value; }
        public int PrTipRea_ { get => PrTipRea; set => PrTipRea = value; }
        public double PrPorcRea_ { get => PrPorcRea; set => PrPorcRea = value; }
        public int PrArrDiaPago_ { get => PrArrDiaPago; set => PrArrDiaPago = value; }
        public double PrTasaInteres_ { get => PrTasaInteres; set => PrTasaInteres = value; }
        public int PrFormPago_ { get => PrFormPago; set => PrFormPago = value; }
        public DateTime PrFecUlreaj_ { get => PrFecUlreaj; set => PrFecUlreaj = value; }
        public DateTime PrFeContrato_ { get => PrFeContrato; set => PrFeContrato = value; }
        public double PrUltiPC_ { get => PrUltiPC; set => PrUltiPC = value; }
        public DateTime PrUltLiq_ { get => PrUltLiq; set => PrUltLiq = value; }
        public string Probser1_ { get => Probser1; set => Probser1 = value; }
        public string Probser2_ { get => Probser2; set => Probser2 = value; }
        public string Probser3_ { get => Probser3; set => Probser3 = value; }
        public int PrPesos_ { get => PrPesos; set => PrPesos = value; }
        public DataTable DtProps_ { get => DtProps; set => DtProps = value; }

        /// <summary>
        /// Counts the rows with the current PrCodigo and sets up the state for the next save. With
        /// no match it sets InsUpd to INSERT and Were to empty, and returns false. With a match it
        /// sets InsUpd to UPDATE, builds the code filter and returns true. Graba and GrabaReaj rely
        /// on this call running immediately before SqlGraba.
        /// </summary>
        public bool ExisteRegistro()
        {
            bool Existe = false;
            ClassBaseDatos oConn = new ClassBaseDatos();
            // A null code becomes an empty literal, and each single quote is doubled so the code
            // stays one SQL string. For example, A'1 is written as 'A''1'.
            if (!oConn.ExisteRegistro("SELECT COUNT(*) FROM  " + Tabla + " WHERE PrCodigo='" + (PrCodigo ?? "").Replace("'", "''") + "'"))
            { //No Existe ingresa
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            else
            { // Existe actualiza
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = " WHERE PrCodigo='" + (PrCodigo ?? "").Replace("'", "''") + "'";
                Existe = true;
            }
            return Existe;
        }
        /// <summary>
        /// Deletes by the current PrCodigo. It uses Werep, which builds the filter fresh, so it
        /// does not depend on ExisteRegistro having run. The result is whatever
        /// ClassBaseDatos.EliminaRegistro returns.
        /// </summary>
        public bool Elimina()
        {
            bool Correcto = true;
            Subruti objSub = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            ClassBaseDatos conn = new ClassBaseDatos();
            Correcto = conn.EliminaRegistro(Tabla, Werep());
            return Correcto;
        }

        /// <summary>
        /// Upsert of the full record. It first calls ExisteRegistro to choose between INSERT and
        /// UPDATE, and then sends every persisted field from ISqlStr. On UPDATE, columns not loaded
        /// into the fields are overwritten with their InicializaCampos defaults.
        /// </summary>
        public bool Graba()
        {
            bool Correcto = true;
            Subruti objSub = new Subruti();
            // The boolean result is ignored here. The call matters only because it sets InsUpd and
            // Were.
            ExisteRegistro();
            ClassBaseDatos conn = new ClassBaseDatos();
            Correcto = conn.Graba(objSub.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Correcto;
        }


        /// <summary>
        /// Updates only PrFecUlreaj and PrPrecioAct. It returns false without writing anything when
        /// the code is not present. Because it stops there, the INSERT branch of ExisteRegistro
        /// never reaches SqlGraba from this method.
        /// </summary>
        public bool GrabaReaj()
        {
            bool Correcto = true;
            Subruti objSub = new Subruti();
            if (!ExisteRegistro())
                return false;
            ClassBaseDatos conn = new ClassBaseDatos();
            Correcto = conn.Graba(objSub.SqlGraba(Tabla, ISqlStreaj(), InsUpd, Were, true));
            return Correcto;
        }

        /// <summary>
        /// Builds a two-row field array in the same layout as ISqlStr: column name, value text, and
        /// the type tag from CampoTipo.
        /// </summary>
        string[,] ISqlStreaj()
        {
            Subruti objSub = new Subruti();
            // This placeholder is replaced by Cmps before the method returns.
            string[,] Campos = new string[1, 0];
            string[,] Cmps = {
              {"PrFecUlreaj",PrFecUlreaj.ToString(), objSub.CampoTipo(PrFecUlreaj.GetType().ToString())} ,
              {"PrPrecioAct",PrPrecioAct.ToString(), objSub.CampoTipo(PrPrecioAct.GetType().ToString())} };
            Campos = Cmps;
            return Campos;
        }
        /// <summary>
        /// Each row is {column, value.ToString(), CampoTipo(type name)}. For example, PrTipo = 3
        /// gives {"PrTipo", "3", CampoTipo("System.Int32")}. ToString is called on every string
        /// field, so none may be null when Graba runs; InicializaCampos or the loaders set them to
        /// empty. Numbers and dates are formatted with the current culture.
        /// </summary>
        string[,] ISqlStr(string Cual)
        {
            Subruti objSub = new Subruti();
            string[,] Campos = new string[1, 0];
            string[,] Cmps = { 
                   {"PrCodigo",PrCodigo.ToString(), objSub.CampoTipo(PrCodigo.GetType().ToString())}
               ,{"PrDescri",PrDescri.ToString(), objSub.CampoTipo(PrDescri.GetType().ToString())}
               ,{"PrTipo",PrTipo.ToString(), objSub.CampoTipo(PrTipo.GetType().ToString())}
               ,{"PrCalle",PrCalle.ToString(), objSub.CampoTipo(PrCalle.GetType().ToString())}
               ,{"PrNumero",PrNumero.ToString(), objSub.CampoTipo(PrNumero.GetType().ToString())}
               ,{"PrOficina",PrOficina.ToString(), objSub.CampoTipo(PrOficina.GetType().ToString())}
               ,{"PrBlock",PrBlock.ToString(), objSub.CampoTipo(PrBlock.GetType().ToString())}
               ,{"PrVilla",PrVilla.ToString(), objSub.CampoTipo(PrVilla.GetType().ToString())}
               ,{"PrComuna",PrComuna.ToString(), objSub.CampoTipo(PrComuna.GetType().ToString())}
               ,{"PrCiudad",PrCiudad.ToString(), objSub.CampoTipo(PrCiudad.GetType().ToString())}
               ,{"PrRegion",PrRegion.ToString(), objSub.CampoTipo(PrRegion.GetType().ToString())}
               ,{"PrEstado",PrEstado.ToString(), objSub.CampoTipo(PrEstado.GetType().ToString())}               
               ,{"PrRolSII",PrRolSII.ToString(), objSub.CampoTipo(PrRolSII.GetType().ToString())}
               ,{"PrAvaluo",PrAvaluo.ToString(), objSub.CampoTipo(PrAvaluo.GetType().ToString())}
               ,{"PrPagCont",PrPagCont.ToString(), objSub.CampoTipo(PrPagCont.GetType().ToString())}
               ,{"PrSupTot",PrSupTot.ToString(), objSub.CampoTipo(PrSupTot.GetType().ToString())}
               ,{"PrSupConst",PrSupConst.ToString(), objSub.CampoTipo(PrSupConst.GetType().ToString())}
               ,{"PrSupPatio",PrSupPatio.ToString(), objSub.CampoTipo(PrSupPatio.GetType().ToString())}
               ,{"Prestacionam",Prestacionam.ToString(), objSub.CampoTipo(Prestacionam.GetType().ToString())}
               ,{"PrBodega",PrBodega.ToString(), objSub.CampoTipo(PrBodega.GetType().ToString())}
               ,{"PrPisos",PrPisos.ToString(), objSub.CampoTipo(PrPisos.GetType().ToString())}
               ,{"PrDormi",PrDormi.ToString(), objSub.CampoTipo(PrDormi.GetType().ToString())}
               ,{"PrBaños",PrBaños.ToString(), objSub.CampoTipo(PrBaños.GetType().ToString())}
               ,{"PrLivCom",PrLivCom.ToString(), objSub.CampoTipo(PrLivCom.GetType().ToString())}
               ,{"PrRutPropietario",PrRutPropietario.ToString(), objSub.CampoTipo(PrRutPropietario.GetType().ToString())}
               ,{"PrPDV",PrPDV.ToString(), objSub.CampoTipo(PrPDV.GetType().ToString())}
               ,{"PrNombPro",PrNombPro.ToString(), objSub.CampoTipo(PrNombPro.GetType().ToString())}
               ,{"PrProDiaPago",PrProDiaPago.ToString(), objSub.CampoTipo(PrProDiaPago.GetType().ToString())}
               ,{"PrPorcAdmin",PrPorcAdmin.ToString(), objSub.CampoTipo(PrPorcAdmin.GetType().ToString())}
               ,{"PrRutArrendatario",PrRutArrendatario.ToString(), objSub.CampoTipo(PrRutArrendatario.GetType().ToString())}
               ,{"PrNombArr",PrNombArr.ToString(), objSub.CampoTipo(PrNombArr.GetType().ToString())}
               ,{"PrArrVta",PrArrVta.ToString(), objSub.CampoTipo(PrArrVta.GetType().ToString())}
               ,{"PrMoneda",PrMoneda.ToString(), objSub.CampoTipo(PrMoneda.GetType().ToString())}
               ,{"PrPrecio",PrPrecio.ToString(), objSub.CampoTipo(PrPrecio.GetType().ToString())}
               ,{"PrPrecioAct",PrPrecioAct.ToString(), objSub.CampoTipo(PrPrecioAct.GetType().ToString())}
               ,{"PrTipRea",PrTipRea.ToString(), objSub.CampoTipo(PrTipRea.GetType().ToString())}
               ,{"PrPorcRea",PrPorcRea.ToString(), objSub.CampoTipo(PrPorcRea.GetType().ToString())}
               ,{"PrArrDiaPago",PrArrDiaPago.ToString(), objSub.CampoTipo(PrArrDiaPago.GetType().ToString())}
               ,{"PrTasaInteres",PrTasaInteres.ToString(), objSub.CampoTipo(PrTasaInteres.GetType().ToString())}
               ,{"PrFormPago",PrFormPago.ToString(), objSub.CampoTipo(PrFormPago.GetType().ToString())}
               ,{"PrFecUlreaj",PrFecUlreaj.ToString(), objSub.CampoTipo(PrFecUlreaj.GetType().ToString())}
               ,{"PrFeContrato",PrFeContrato.ToString(), objSub.CampoTipo(PrFeContrato.GetType().ToString())}
               ,{"PrUltiPC",PrUltiPC.ToString(), objSub.CampoTipo(PrUltiPC.GetType().ToString())}
               ,{"PrUltLiq",PrUltLiq.ToString(), objSub.CampoTipo(PrUltLiq.GetType().ToString())}
               ,{"Probser1",Probser1.ToString(), objSub.CampoTipo(Probser1.GetType().ToString())}
               ,{"Probser2",Probser2.ToString(), objSub.CampoTipo(Probser2.GetType().ToString())}
               ,{"Probser3",Probser3.ToString(), objSub.CampoTipo(Probser3.GetType().ToString())}
               ,{"PrPesos",PrPesos.ToString(), objSub.CampoTipo(PrPesos.GetType().ToString())}};

            Campos = Cmps;
            return Campos;
        }



        /// <summary>
        /// Loads one record by PrCodigo. PrCodigo must be non-null because Trim is called on it. A
        /// blank code skips the query and leaves all fields as they were.
        /// </summary>
        public void Recupera()
        {
            if(PrCodigo.Trim().Length>0) { 
                ClassBaseDatos conn = new ClassBaseDatos();

                // For code P1 the query is SELECT * FROM Propiedades WHERE PrCodigo='P1'.
                DataTable Dt = conn.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Werep());
                DtProp = Dt;
                // This call resets the fields first. If no row matched, the record is left at its
                // defaults while PrCodigo keeps the searched code.
                LlenaClase();
            }
        }
        /// <summary>
        /// Lists every property with its code, description and the owner and tenant RUT values. It
        /// then appends contact columns taken from the client table. The flag chooses whose RUT is
        /// matched: true for the owner (PrRutPropietario), false for the tenant
        /// (PrRutArrendatario).
        /// </summary>
        public DataTable RecuperaCliArren(bool propietario)
        {
            ClassBaseDatos conn = new ClassBaseDatos();
            System.Text.StringBuilder Consulta = new System.Text.StringBuilder("select ");
            Consulta.Append("PrCodigo,PrDescri,PrRutPropietario,PrRutArrendatario");           
            Consulta.Append(" from " + Tabla + " ORDER BY PrCodigo ");
            DataTable dtp = conn.TablaConFiltro(Consulta, "");
            // These seven columns are added to the result after the query so they can be filled
            // per row below.
            dtp.Columns.Add("CNombreRs", typeof(String));
            dtp.Columns.Add("CApMaterno", typeof(String));
            dtp.Columns.Add("CApPaterno", typeof(String));
            dtp.Columns.Add("CTelefono", typeof(String));
            dtp.Columns.Add("CCorreo", typeof(String));
            dtp.Columns.Add("CCelular", typeof(String));
            dtp.Columns.Add("CBcoCuenta", typeof(String));

            ClassClientes objCli = new ClassClientes();
            // All clients are loaded once and filtered in memory for each property, rather than
            // querying once per row.
            DataTable dtc = objCli.RecuperaToda();
            DataRow[] Dr;
            foreach (DataRow Fil in dtp.Rows)
            {
                // The filter is numeric text. For example, PrRutPropietario 12345678 gives the
                // filter "CRut=12345678".
                if (propietario)
                    Dr = dtc.Select("CRut=" + Fil["PrRutPropietario"].ToString());
                else
                    Dr = dtc.Select("CRut=" + Fil["PrRutArrendatario"].ToString());
                // With no match, the added columns keep DBNull. With several matches, only the
                // first row is copied, and each value is trimmed.
                if(Dr.Length>0)
                {
                    Fil["CNombreRs"] = Dr[0]["CNombreRs"].ToString().Trim();
                    Fil["CApMaterno"]=Dr[0]["CApMaterno"].ToString().Trim();
                    Fil["CApPaterno"] = Dr[0]["CApPaterno"].ToString().Trim();
                    Fil["CTelefono"] = Dr[0]["CTelefono"].ToString().Trim();
                    Fil["CCorreo"] = Dr[0]["CCorreo"].ToString().Trim();
                    Fil["CCelular"] = Dr[0]["CCelular"].ToString().Trim();
                    Fil["CBcoCuenta"] = Dr[0]["CBcoCuenta"].ToString().Trim();
                }
            }
            return dtp;
        }
        /// <summary>
        /// Fills DtProps with every row ordered by PrCodigo. With ParaAyuda set it fetches only
        /// code, description and type; otherwise it fetches all columns. actualizaCiudad needs the
        /// false form.
        /// </summary>
        public void RecuperaToda(bool ParaAyuda)
        {
            ClassBaseDatos conn = new ClassBaseDatos();
            System.Text.StringBuilder Consulta = new System.Text.StringBuilder("select ");
            if (ParaAyuda)
            {
                Consulta.Append("PrCodigo,PrDescri,PrTipo ");
            }
            else
            {
                Consulta.Append("* ");
            }
            Consulta.Append(" from " + Tabla + " ORDER BY PrCodigo ");
            DataTable Dt = conn.TablaConFiltro(Tabla, Consulta.ToString());
            DtProps = Dt;
        }

       
        /// <summary>
        /// Fills the fields from one DBF row whose column names are the uppercase values in
        /// DiccPropi. Fields without a mapping stay at the InicializaCampos defaults, and PrComuna,
        /// PrCiudad, PrRegion, PrNombPro and PrNombArr are set to empty. PrCodigo is assigned here,
        /// so a following Graba targets this row's code.
        /// </summary>
        public void LlenaClase(DataRow Dr)
        {
            Dictionary<string, string> dicP = DiccPropi();
            ClassBaseDatos conn = new ClassBaseDatos();

            // Defaults are set before parsing so that unmapped fields do not keep values from the
            // previous row when TraspasoDbf loops.
            InicializaCampos();
            DataTable Dt = DtProp;

            // DevDic turns the property name into the DBF column name, and the row is then indexed
            // by that column name. Text values are trimmed.
            PrCodigo = Dr["" + conn.DevDic(dicP, "PrCodigo", true)].ToString().Trim();
            PrDescri = Dr["" + conn.DevDic(dicP, "PrDescri", true)].ToString().Trim();
            // When parsing fails, TryParse writes 0 into the field, which overwrites the default.
            // Blank or non-numeric cells therefore end up as 0.
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrTipo", true)].ToString(), out PrTipo);
            PrCalle = Dr["" + conn.DevDic(dicP, "PrCalle", true)].ToString().Trim();
            PrNumero = Dr["" + conn.DevDic(dicP, "PrNumero", true)].ToString().Trim();
            PrOficina = Dr["" + conn.DevDic(dicP, "PrOficina", true)].ToString().Trim();
            PrBlock = Dr["" + conn.DevDic(dicP, "PrBlock", true)].ToString().Trim();
            PrVilla = Dr["" + conn.DevDic(dicP, "PrVilla", true)].ToString().Trim();
            // Commune, city and region are left empty here. actualizaCiudad writes PrCiudad or
            // PrComuna afterwards.
            PrComuna ="";
            PrCiudad ="";
            PrRegion = "";
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrEstado", true)].ToString(), out PrEstado);
            PrRolSII = Dr["" + conn.DevDic(dicP, "PrRolSII", true)].ToString().Trim();
            long.TryParse(Dr["" + conn.DevDic(dicP, "PrAvaluo", true)].ToString(), out PrAvaluo);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrPagCont", true)].ToString(), out PrPagCont);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrPisos", true)].ToString(), out PrPisos);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrDormi", true)].ToString(), out PrDormi);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrLivCom", true)].ToString(), out PrLivCom);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrRutPropietario", true)].ToString(), out PrRutPropietario);
            PrNombPro = "";
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrProDiaPago", true)].ToString(), out PrProDiaPago);
            double.TryParse(Dr["" + conn.DevDic(dicP, "PrPorcAdmin", true)].ToString(), out PrPorcAdmin);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrRutArrendatario", true)].ToString(), out PrRutArrendatario);
            PrNombArr = "";
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrArrVta", true)].ToString(), out PrArrVta);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrMoneda", true)].ToString(), out PrMoneda);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrPrecio", true)].ToString(), out PrPrecio);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrPrecioAct", true)].ToString(), out PrPrecioAct);
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrTipRea", true)].ToString(), out PrTipRea);
            double.TryParse(Dr["" + conn.DevDic(dicP, "PrTasaInteres", true)].ToString(), out PrTasaInteres);
            // A cell that does not parse as a date leaves DateTime.MinValue rather than the
            // 1900-01-01 default.
            DateTime.TryParse(Dr["" + conn.DevDic(dicP, "PrFecUlreaj", true)].ToString(), out PrFecUlreaj);
            DateTime.TryParse(Dr["" + conn.DevDic(dicP, "PrFeContrato", true)].ToString(), out PrFeContrato);
            double.TryParse(Dr["" + conn.DevDic(dicP, "PrUltiPC", true)].ToString(), out PrUltiPC);
             Probser1 = Dr["" + conn.DevDic(dicP, "Probser1", true)].ToString().Trim();
            Probser2 = Dr["" + conn.DevDic(dicP, "Probser2", true)].ToString().Trim();
            Probser3 =  Dr["" + conn.DevDic(dicP, "Probser3", true)].ToString().Trim();
            int.TryParse(Dr["" + conn.DevDic(dicP, "PrPesos", true)].ToString(), out PrPesos);
        }
        /// <summary>
        /// Maps each property name to its DBF column name for LlenaClase(DataRow). Dictionary.Add
        /// throws on a repeated key, so each property appears once, although the same column may
        /// serve more than one property.
        /// </summary>
        public Dictionary<string, string> DiccPropi()
        {
            Dictionary<string, string> Dicc = new Dictionary<string, string>();
            Dicc.Add("PrCodigo", ("PRCODIGO"));
            Dicc.Add("PrDescri", ("PRDESCRI"));
            Dicc.Add("PrTipo", ("PRTIPO"));
            Dicc.Add("PrCalle", ("PRCALLE"));
            Dicc.Add("PrNumero", ("PRNUMERO"));
            Dicc.Add("PrOficina", ("PROFICIN"));
            Dicc.Add("PrBlock", ("PRBLOCK"));
            Dicc.Add("PrVilla", ("PRVILLA"));
            Dicc.Add("PrEstado", ("PRTIPO"));
            Dicc.Add("PrRolSII", ("PRROLSII"));
            Dicc.Add("PrAvaluo", ("PRAVALUO"));
            Dicc.Add("PrPagCont", ("PRPAGCON"));
            Dicc.Add("PrDormi", ("PRDORMI"));
            Dicc.Add("PrLivCom", ("PRLIVCOM"));
            Dicc.Add("PrRutPropietario", ("PRRUTPRO"));
            Dicc.Add("PrRutArrendatario", ("PRRUTARR"));
            Dicc.Add("PrProDiaPago", ("PRDIAVEN"));
            Dicc.Add("PrTasaInteres", ("PRINTERE"));
            Dicc.Add("PrTipRea", ("PRTIPREA"));
            Dicc.Add("PrUltiPC", ("PRULTIPC"));
            Dicc.Add("PrPorcAdmin", ("PRADMINI"));
            Dicc.Add("PrArrVta", ("PRARRVTA"));
            Dicc.Add("PrMoneda", ("PRMONEDA"));
            Dicc.Add("PrPrecio", ("PRPREVTA"));
            Dicc.Add("PrPrecioAct", ("PRPREARR"));
            Dicc.Add("PrPorcRea", ("PRULTIPC"));
            Dicc.Add("PrPisos", ("PRPISOS"));
            Dicc.Add("PrFecUlreaj", ("PRULTREA"));
            Dicc.Add("PrFeContrato", ("PRFECONT"));
            Dicc.Add("Probser1", ("PROBSER1"));
            Dicc.Add("Probser2", ("PROBSER2"));
            Dicc.Add("Probser3", ("PROBSER3"));
            Dicc.Add("PrPesos", ("PRPESOS"));
            return Dicc;
        }
        /// <summary>
        /// Copies Rows[0] of DtProp into the fields. Here the column names equal the property
        /// names, and text values are not trimmed, unlike LlenaClase(DataRow). It also reads
        /// PrComuna, PrCiudad, PrSupTot and the other columns that the DBF loader leaves at
        /// defaults.
        /// </summary>
        public void LlenaClase()
        {
            InicializaCampos();
            DataTable Dt = DtProp;
            // If DtProp has no rows, the fields keep the defaults just set and no exception is
            // raised.
            if (DtProp.Rows.Count > 0)
            {
                PrDescri = Dt.Rows[0]["PrDescri"].ToString();
                int.TryParse(Dt.Rows[0]["PrTipo"].ToString(), out PrTipo);
                PrCalle = Dt.Rows[0]["PrCalle"].ToString();               
                    PrNumero = Dt.Rows[0]["PrNumero"].ToString();
                PrOficina = Dt.Rows[0]["PrOficina"].ToString();
                PrBlock = Dt.Rows[0]["PrBlock"].ToString();
                PrVilla = Dt.Rows[0]["PrVilla"].ToString();
                PrComuna = Dt.Rows[0]["PrComuna"].ToString();
                PrCiudad = Dt.Rows[0]["PrCiudad"].ToString();
                PrRegion = Dt.Rows[0]["PrRegion"].ToString();
                int.TryParse(Dt.Rows[0]["PrEstado"].ToString(), out PrEstado);
                PrRolSII = Dt.Rows[0]["PrRolSII"].ToString();
                long.TryParse(Dt.Rows[0]["PrAvaluo"].ToString(), out PrAvaluo);
                int.TryParse(Dt.Rows[0]["PrPagCont"].ToString(), out PrPagCont);
                int.TryParse(Dt.Rows[0]["PrSupTot"].ToString(), out PrSupTot);
                int.TryParse(Dt.Rows[0]["PrSupConst"].ToString(), out PrSupConst);
                int.TryParse(Dt.Rows[0]["PrSupPatio"].ToString(), out PrSupPatio);
                int.TryParse(Dt.Rows[0]["Prestacionam"].ToString(), out Prestacionam);
                int.TryParse(Dt.Rows[0]["PrBodega"].ToString(), out PrBodega);
                int.TryParse(Dt.Rows[0]["PrPisos"].ToString(), out PrPisos);
                int.TryParse(Dt.Rows[0]["PrDormi"].ToString(), out PrDormi);
                int.TryParse(Dt.Rows[0]["PrBaños"].ToString(), out PrBaños);
                int.TryParse(Dt.Rows[0]["PrLivCom"].ToString(), out PrLivCom);
                int.TryParse(Dt.Rows[0]["PrRutPropietario"].ToString(), out PrRutPropietario);
                PrPDV = Dt.Rows[0]["PrPDV"].ToString();
                PrNombPro = Dt.Rows[0]["PrNombPro"].ToString();
                int.TryParse(Dt.Rows[0]["PrProDiaPago"].ToString(), out PrProDiaPago);
                double.TryParse(Dt.Rows[0]["PrPorcAdmin"].ToString(), out PrPorcAdmin);
                int.TryParse(Dt.Rows[0]["PrRutArrendatario"].ToString(), out PrRutArrendatario);
                PrNombArr = Dt.Rows[0]["PrNombArr"].ToString();
                int.TryParse(Dt.Rows[0]["PrArrVta"].ToString(), out PrArrVta);
                int.TryParse(Dt.Rows[0]["PrMoneda"].ToString(), out PrMoneda);
                int.TryParse(Dt.Rows[0]["PrPrecio"].ToString(), out PrPrecio);
                int.TryParse(Dt.Rows[0]["PrPrecioAct"].ToString(), out PrPrecioAct);
                int.TryParse(Dt.Rows[0]["PrTipRea"].ToString(), out PrTipRea);
                double.TryParse(Dt.Rows[0]["PrPorcRea"].ToString(), out PrPorcRea);
                int.TryParse(Dt.Rows[0]["PrArrDiaPago"].ToString(), out PrArrDiaPago);
                double.TryParse(Dt.Rows[0]["PrTasaInteres"].ToString(), out PrTasaInteres);
                int.TryParse(Dt.Rows[0]["PrFormPago"].ToString(), out PrFormPago);
                DateTime.TryParse(Dt.Rows[0]["PrFecUlreaj"].ToString(), out PrFecUlreaj);
                DateTime.TryParse(Dt.Rows[0]["PrFeContrato"].ToString(), out PrFeContrato);
                double.TryParse(Dt.Rows[0]["PrUltiPC"].ToString(), out PrUltiPC);
                DateTime.TryParse(Dt.Rows[0]["PrUltLiq"].ToString(), out PrUltLiq);
                Probser1 = Dt.Rows[0]["Probser1"].ToString();
                Probser2 = Dt.Rows[0]["Probser2"].ToString();
                Probser3 = Dt.Rows[0]["Probser3"].ToString();
                int.TryParse(Dt.Rows[0]["PrPesos"].ToString(), out PrPesos);
            }
        }


        /// <summary>
        /// Maps free-text commune names, including variant spellings, to code strings for
        /// actualizaCiudad(false). The default Dictionary comparer matches keys exactly and is
        /// case-sensitive, so each spelling needs its own key. Several keys share one code, and Add
        /// throws if a key is repeated.
        /// </summary>
        public Dictionary<string, string> DicCom()
        {
            Dictionary<string, string> Dicc = new Dictionary<string, string>();
            Dicc.Add(("51 AC"), ("13101"));
            Dicc.Add(("CERRILLO"), ("13102"));
            Dicc.Add(("CERRILLOS"), ("13102"));
            Dicc.Add(("CERRO NAVIA"), ("13103"));
            Dicc.Add(("CISTERNA"), ("13109"));
            Dicc.Add(("COMUNA LA FLORIDA"), ("13110"));
            Dicc.Add(("CONCHALE"), ("13104"));
            Dicc.Add(("CONCHALI"), ("13104"));
            Dicc.Add(("EL BOSQUE"), ("13105"));
            Dicc.Add(("EL BOSQUES"), ("13105"));
            Dicc.Add(("EL SALTO"), ("13127"));
            Dicc.Add(("ESTACION CENTRAL"), ("13106"));
            Dicc.Add(("ESTCION CENTRAL"), ("13106"));
            Dicc.Add(("HUECHURABA"), ("13107"));
            Dicc.Add(("INDEPENDENCIA"), ("13108"));
            Dicc.Add(("LA  FLORIDA"), ("13110"));
            Dicc.Add(("LA CISTERNA"), ("13109"));
            Dicc.Add(("LA F"), ("13110"));
            Dicc.Add(("LA FLORIDA"), ("13110"));
            Dicc.Add(("LA GRANJA"), ("13111"));
            Dicc.Add(("LA REINA"), ("13113"));
            Dicc.Add(("LAS CONDES"), ("13114"));
            Dicc.Add(("LO PRADO"), ("13117"));
            Dicc.Add(("MACUL"), ("13118"));
            Dicc.Add(("MAIPU"), ("13119"));
            Dicc.Add(("NUNOA"), ("13120"));
            Dicc.Add(("NUÑOA"), ("13120"));
            Dicc.Add(("ÑUÑOA"), ("13120"));
            Dicc.Add(("P. AGUIRRE CERDA"), ("13121"));
            Dicc.Add(("PENALOLEN"), ("13122"));
            Dicc.Add(("PEÑALOLEN"), ("13122"));
            Dicc.Add(("PROVIDENCIA"), ("13123"));
            Dicc.Add(("PROVIDENICA"), ("13123"));
            Dicc.Add(("PTE ALTO"), ("13201"));
            Dicc.Add(("PTE. ALTO"), ("13201"));
            Dicc.Add(("PW"), ("13101"));
            Dicc.Add(("QUILICURA"), ("13125"));
            Dicc.Add(("QUINTA NORMAL"), ("13126"));
            Dicc.Add(("QUINTA REGION"), ("05109"));
            Dicc.Add(("RECOLETA"), ("13127"));
            Dicc.Add(("RENCA"), ("13128"));
            Dicc.Add(("SAN BERNARDO"), ("13401"));
            Dicc.Add(("SAN JUAQUIN"), ("13129"));
            Dicc.Add(("SAN MIGUEL"), ("13130"));
            Dicc.Add(("SAN RAMON"), ("13131"));
            Dicc.Add(("SANIAGO"), ("13101"));
            Dicc.Add(("SANTIAGO"), ("13101"));
            Dicc.Add(("SANTIAGO CENTRO"), ("13101"));
            Dicc.Add(("SANTIAGO SUR"), ("13101"));
            Dicc.Add(("SANTIAGO\\"), ("13101"));
            Dicc.Add(("SNTIAGO"), ("13101"));
            Dicc.Add(("TALAGANTE"), ("13601"));
            Dicc.Add(("VINA DEL MAR"), ("05109"));
            Dicc.Add((""), ("13101"));

            return Dicc;
        }
        /// <summary>
        /// Lookup used for actualizaCiudad(true) that maps city text to code strings. It follows
        /// the same exact-key rules as DicCom and is kept separate because the codes differ from
        /// the commune codes.
        /// </summary>
        public Dictionary<string, string> DicCiu()
        {
            Dictionary<string, string> Dicc = new Dictionary<string, string>();
            Dicc.Add(("BERILIO"), ("131"));
            Dicc.Add(("QUINTA REGION"), ("05101"));
            Dicc.Add(("E;A"), ("131"));
            Dicc.Add(("ESTACION CEN."), ("131"));
            Dicc.Add(("LORIDA"), ("131"));
            Dicc.Add(("SANIAGO"), ("131"));
            Dicc.Add(("SANTIAGO"), ("131"));
            Dicc.Add(("SANTIAGO."), ("131"));
            Dicc.Add(("SANTIAGO\\"), ("131"));
            Dicc.Add(("SANTIGO"), ("131"));
            Dicc.Add(("VALPARAISO"), ("05101"));
            Dicc.Add((""), ("131"));

            return Dicc;
        }
        /// <summary>
        /// Updates PrCiudad (true) or PrComuna (false) for every table row that has a DBF row with
        /// the same code. The method reads all table rows, finds the matching DBF row, translates
        /// its text through DicCiu or DicCom with DevDic, and writes only that one column. It has
        /// to run after TraspasoDbf: Graba writes every column and would reset the empty commune or
        /// city that LlenaClase(DataRow) sets.
        /// </summary>
        public void actualizaCiudad(bool Ciudad)
        {
            ClassBaseDatos conn = new ClassBaseDatos();
            // Only the false overload returns PrCodigo in DtProps, which this loop needs.
            this.RecuperaToda(false);
            DataTable Dt = this.DtProps;
            DataTable DtDbf = this.RecuperaDbf();
            Subruti objSub = new Subruti();
            // The DBF city and commune columns are prepared by Subruti.LlenaEspacioNulo before
            // their text is used as dictionary keys.
            objSub.LlenaEspacioNulo(new string[] { "PRCIUDAD", "PRCOMUNA" }, true, 0, ref DtDbf, "");
            Dictionary<string, string> DicC;
            DicC = DicCiu();
            // Only one dictionary is used per call, so the method must be called once with each
            // flag to fill both columns.
            if (!Ciudad)
                DicC = DicCom();
            for (int Fila = 0; Fila < Dt.Rows.Count; Fila++)
            {
                // DBF rows are matched on PRCODIGO using the table code as stored, with quotes
                // doubled for the Select filter. Only the first match is used.
                DataRow[] DrH = DtDbf.Select("PRCODIGO='" + Dt.Rows[Fila]["PrCodigo"].ToString().Replace("'", "''") + "'");
                if (DrH.Length > 0)
                {
                    // PrCodigo is set per row because GrabaInsCiuCom builds its filter from this
                    // field.
                    this.PrCodigo = Dt.Rows[Fila]["PrCodigo"].ToString().Trim();
                    if (Ciudad)
                    {
                        // The DBF text is trimmed before lookup. For example, "SANTIAGO " becomes
                        // the key SANTIAGO, and its code string is stored in PrCiudad.
                        this.PrCiudad = conn.DevDic(DicC, DrH[0]["PRCIUDAD"].ToString().Trim(), true);
                        GrabaInsCiuCom(true);
                    }
                    else
                    {
                        this.PrComuna = conn.DevDic(DicC, DrH[0]["PRCOMUNA"].ToString().Trim(), true);
                        GrabaInsCiuCom(false);
                    }
                }
            }

        }
        /// <summary>
        /// Always issues an UPDATE of a single column, filtered by the current PrCodigo. It skips
        /// ExisteRegistro, so it never inserts, and it overwrites the shared InsUpd and Were
        /// fields.
        /// </summary>
        public bool GrabaInsCiuCom(bool Ciudad)
        {
            bool Correcto = true;
            Subruti objSub = new Subruti();
            ClassBaseDatos conn = new ClassBaseDatos();
            InsUpd = TipoGrabacion.UPDATE.ToString();
            Were = " WHERE PrCodigo='" + this.PrCodigo.ToString().Replace("'", "''") + "'";
            Correcto = conn.Graba(objSub.SqlGraba(Tabla, ISqlStrCiuCom(Ciudad), InsUpd, Were, true));
            return Correcto;
        }
        /// <summary>
        /// Returns a one-row field array in the ISqlStr layout, holding either PrCiudad or
        /// PrComuna. The chosen field must be non-null because ToString is called on it.
        /// </summary>
        string[,] ISqlStrCiuCom(bool Ciudad)
        {
            string[,] Campos = new string[1, 0];
            Subruti objSub = new Subruti();
            if (Ciudad)
            {
                string[,] Cmps = { { "PrCiudad", this.PrCiudad.ToString(), objSub.CampoTipo(this.PrCiudad.GetType().ToString()) } };
                Campos = Cmps;
            }
            else
            {
                string[,] Cmps = { { "PrComuna", this.PrComuna.ToString(), objSub.CampoTipo(this.PrComuna.GetType().ToString()) } };
                Campos = Cmps;

            }
            return Campos;
        }
        /// <summary>
        /// Reads the DBF table PROPIEDA through Subruti.Tabla, using the connection in
        /// ClassParametros.ConexionDbf and an empty second argument. The result has the uppercase
        /// columns that DiccPropi names.
        /// </summary>
        public DataTable RecuperaDbf()
        {
            Subruti sbruti = new Subruti();
            DataTable Dt = sbruti.Tabla("PROPIEDA", "", ClassParametros.ConexionDbf);
            return Dt;
        }
        /// <summary>
        /// Imports every DBF row into the table. For each row, LlenaClase(DataRow) resets and fills
        /// the fields, and Graba then inserts or updates by code. A second run therefore updates
        /// the existing codes instead of adding duplicates.
        /// </summary>
        public void TraspasoDbf()
        {
            DataTable DtProAce = RecuperaDbf();
            for (int nFil = 0; nFil < DtProAce.Rows.Count; nFil++)
            {
                LlenaClase(DtProAce.Rows[nFil]);
                Graba();
            }

        }
        /// <summary>
        /// Sets every field except PrCodigo to an empty string, zero or 1900-01-01. Both loaders
        /// call it first so that values from an earlier record do not leak into the next one.
        /// </summary>
        private void InicializaCampos()
        {
            PrDescri = "";
            PrTipo = 0;
            PrCalle = "";
            PrNumero = "";
            PrOficina = "";
            PrBlock = "";
            PrVilla = "";
            PrComuna = "";
            PrCiudad = "";
            PrRegion = "";
            PrEstado =0;
            PrRolSII = "";
            PrAvaluo = 0;
            PrPagCont = 0;
            PrSupTot = 0;
            PrSupConst = 0;
            PrSupPatio = 0;
            Prestacionam = 0;
            PrBodega = 0;
            PrPisos = 0;
            PrDormi = 0;
            PrBaños = 0;
            PrLivCom = 0;
            PrRutPropietario = 0;
            PrPDV = "";
            PrNombPro ="";
            PrProDiaPago = 0;
            PrPorcAdmin = 0;
            PrRutArrendatario =0;
            PrNombArr = "";
            PrArrVta = 0;
            PrMoneda = 0;
            PrPrecio = 0;
            PrPrecioAct = 0;
            PrTipRea = 0;
            PrPorcRea = 0;
            PrArrDiaPago = 0;
            PrTasaInteres = 0;
            PrFormPago = 0;
            PrFecUlreaj = new DateTime(1900,1,1);
            PrFeContrato = new DateTime(1900, 1, 1);
            PrUltiPC = 0;
            PrUltLiq = new DateTime(1900, 1, 1);
            Probser1 = "";
            Probser2 = "";
            Probser3 = "";
            PrPesos = 0;

        }
        /// <summary>
        /// Builds the code filter from the current PrCodigo on each call. For example, O'H1 gives "
        /// WHERE PrCodigo='O''H1'". Recupera and Elimina use it in place of the cached Were.
        /// </summary>
        private string Werep()
        {
            return " WHERE PrCodigo='" + (PrCodigo ?? "").Replace("'", "''") + "'";
        }
    }
    
}
