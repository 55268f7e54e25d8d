using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;


namespace Zallelio
{
    /// <summary>
    /// Instances are stateful. PerEmpresa, PerMes, PerAño and Rut act as the current key for every
    /// query. Most methods read and overwrite the instance fields instead of returning values, so
    /// the order in which they are called decides which employee and period the fields describe.
    /// </summary>
    class ClassPersDatosVariables
    {
        /// <summary>
        /// PerEmpresa, PerMes and PerAño form the period key used by were, and Rut narrows that key
        /// to one employee. PerCliente is saved with the row but is not part of any filter built
        /// here.
        /// </summary>
        int PerCliente = 0, PerEmpresa, PerMes, PerAño, Rut;
        /// <summary>
        /// These inputs are doubles, so fractional days and hours such as 7.5 are kept. The hour
        /// counts are turned into peso amounts by Calculo. DiasScHab and DiasScDgo are only passed
        /// on to the proportional calculation in PropHd.
        /// </summary>
        double DiasTrab = 0, Horasextra = 0, hora100 = 0, HorasAtr = 0, HorasDgo = 0, HorasExDgo = 0, DiasScHab = 0, DiasScDgo=0;
        /// <summary>
        /// Peso inputs for the month. FamRet is added on top of the computed family allowance.
        /// Indemn, Vacaciones and Desahucio enter TotalGan but not TotImpon or the tax base.
        /// Mercaderia and Prestamos are not part of the column lists that are saved or loaded here.
        /// </summary>
        int Bonos=0, OtrosI = 0, Indemn = 0, FamRet = 0, Vacaciones = 0, Desahucio = 0,Anticipos=0, Mercaderia,Prestamos;
        /// <summary>
        /// Peso amounts that Calculo derives from hour counts: HEnormal from Horasextra, HE100 from
        /// hora100, and Hatraso from HorasAtr. Hatraso is counted as a deduction.
        /// </summary>
        int Sueldo, HEnormal, HE100, Hatraso;
        /// <summary>
        /// Calculo sets Gratif according to the employee's P_GratiTipo, and the amount is one of
        /// the nine items summed into TotImpon.
        /// </summary>
        int Gratif, OtrosImp;
        /// <summary>
        /// Pesos for the Sunday hours. The names are close: HrsDgo and HrsExDgo are amounts, while
        /// HorasDgo and HorasExDgo are the hour counts they come from.
        /// </summary>
        int HrsDgo = 0, HrsExDgo = 0;
        /// <summary>
        /// OtHdImp sums the type 1 rows of DtOtHd. TotImpon is the starting point for all the
        /// capped bases (ImponAfp, ImponSc, ImponInd) and for the tax base.
        /// </summary>
        int OtHdImp, TotImpon;
        /// <summary>
        /// OtHdNiTr and OtHdNiNt split the type 2 rows of DtOtHd by the HdTributable flag, and only
        /// OtHdNiTr is added back into the tax base. TotalGan is TotImpon plus these amounts, the
        /// allowances and the lump sums.
        /// </summary>
        int AsigFam, Movilizacion, Colacion, OtrosNoImp, OtHdNiNt, OtHdNiTr, TotalGan;
        /// <summary>
        /// TotDesc adds ten deductions. Apago is TotalGan minus TotDesc minus Anticipos, so
        /// advances are kept apart from the deduction total.
        /// </summary>
        int Afp, AfpAhorro, Isapre, AdicIsapre, Pactado, ImptoUnico,OtrosDesc, OtDescHd, TotDesc, Apago;
        /// <summary>
        /// ImponAfp is TotImpon clipped at its cap. ImponSc and ImponInd also add the license-day
        /// pay before clipping. Sinvalidez is ImponInd times the AfSeguroInvalidez rate. ScApTrab
        /// and ScApEmpl are the worker and employer shares of the unemployment insurance.
        /// </summary>
        int ImponAfp, ImponSc, ImponInd, TotTribu, SinvBase, DepConv, Apv, ScApTrab, ScApEmpl, Sinvalidez;
        /// <summary>
        /// Zone bonus set by Calculo from Per.GratZona_. It is subtracted from the tax base before
        /// the bracket lookup.
        /// </summary>
        int GratiZona;
        /// <summary>
        /// WHERE text shared between calls. were and ExisteRegistro set it; the queries, Elimina
        /// and the three save methods read it. ExisteRegistro leaves it empty when no row exists,
        /// which is what the insert path receives.
        /// </summary>
        string Were;
        string Tabla = Zallelio.Tablas.PerVariable.ToString();
        /// <summary>
        /// Write mode handed to su.SqlGraba. ExisteRegistro sets INSERT or UPDATE, and Elimina sets
        /// DELETE.
        /// </summary>
        string InsUpd;
        /// <summary>
        /// Read from the month's fixed data by CargaParametros and only passed on to
        /// ClassOtrosHd.CalculoProporcional in PropHd.
        /// </summary>
        int CodSc = 0;
        /// <summary>
        /// After RecuperaDatos, Dt holds the PerVariable rows of one Rut. After RecuperaTodos, Dts
        /// holds the rows of every Rut in the period, with a Nombre column added in front.
        /// </summary>
        DataTable Dt;
        DataTable Dts;
        /// <summary>
        /// Utm and Uf are set by CargaParametros for the period. Uf converts UF amounts (the caps,
        /// APV of type 2, health plans of codes 2 and 4) into pesos.
        /// </summary>
        int Utm;
        double Uf;
        /// <summary>
        /// Personnel data for the client company. The PerMes_ and PerAño_ setters move it to a new
        /// period. Per.DtToda_ is the list used for name lookups, and after Per.Cargadatos its P_
        /// properties describe the employee being calculated.
        /// </summary>
        ClassPersonalW Per = new ClassPersonalW(ClassParametros.RutCliente, "", "");
        /// <summary>
        /// Minimum income for the period. Calculo uses it as a floor for the overtime bases, and
        /// CargaParametros derives the gratification cap from it.
        /// </summary>
        int IngMinimo;
        /// <summary>
        /// Company switches loaded by CargaParametros. When a switch is 1, overtime (CalHe50,
        /// CalHe100) or gratification (CalGr) is based on salary alone; any other value also adds
        /// Bonos, OtrosI and, for gratification, overtime and OtHdImp.
        /// </summary>
        int CalGr,CalHe50,CalHe100;
        /// <summary>
        /// When MesLab is 1, CargaParametros fixes UltimoDia at 30; otherwise UltimoDia takes the
        /// calendar length of the month.
        /// </summary>
        int MesLab ;
        /// <summary>
        /// TopesUf holds caps in UF and TopesPesos holds the same caps in pesos. Both are indexed
        /// by the CTope constants and rebuilt by CargaParametros for each period.
        /// </summary>
        double[] TopesUf;
        long[] TopesPesos;
        /// <summary>
        /// UltimoDia is the divisor for the daily prorations in Calculo, TramoAfam and PactadoIsap.
        /// UltimoDiaMes always holds the calendar length of the month.
        /// </summary>
        int UltimoDia=0;
        int UltimoDiaMes=0;
        /// <summary>
        /// CargaParametros replaces this array with one of eight slots. Slot 0 gets the company's
        /// CCAF code and slots 1 to 6 get codes read from ClassCcaf, but only when the company is
        /// affiliated.
        /// </summary>
        int[] CodCcaf = new int[2];
        /// <summary>
        /// Slot 0 holds the company's mutual code and slot 1 the M.c_MtPrevired value; both are
        /// filled only when AfMutual is true.
        /// </summary>
        int[] CodMutual = new int[2];
        /// <summary>
        /// One row per allowance bracket, with columns tramo, from-pesos, to-pesos and value.
        /// TramoAfam scans these rows in order.
        /// </summary>
        int[,] AfTramo;
        /// <summary>
        /// Four overtime factors. Indexes 0 and 1 multiply a monthly base for 50% and 100% hours;
        /// indexes 2 and 3 multiply a daily rate. CargaParametros picks the set by year.
        /// </summary>
        double[] FactorHe;
        /// <summary>
        /// DsDbf keeps the last RecuperaDbf result. DsDbfConv keeps the SQL-shaped conversion from
        /// TransfDbfSql, which the DBF branches of RecuperaTodos and CargaDatosRut read.
        /// </summary>
        DataSet DsDbf=new DataSet();
        DataSet DsDbfConv = new DataSet();
        DataSet DsDbfParConv = new DataSet();

        /// <summary>
        /// Company table loaded by CargaParametros. LibroRem declares a local variable with the
        /// same name, so it does not touch this field.
        /// </summary>
        DataTable DtMaep;
        /// <summary>
        /// DtPer is the personnel data of one Rut, set by RecuperaDatos. DtPers is the personnel
        /// list of the whole period, set by RecuperaTodos, DifDbf and RecuperaParaDvar.
        /// </summary>
        DataTable DtPer;
        DataTable DtPers;
        DataTable DtHabDesc;
        /// <summary>
        /// Other earnings and deductions of the current Rut, grouped by HdTipo: 1 is contributory
        /// earnings, 2 is non-contributory earnings and 3 is deductions. CargaDatosRut, PropHd and
        /// VerLiq each replace it.
        /// </summary>
        DataTable DtOtHd;
        /// <summary>
        /// Movements of the current Rut (contract start or end, absences, licenses). Licencias and
        /// PactadoIsap read it, so it has to be loaded before they run.
        /// </summary>
        DataTable DtMovPer;
        /// <summary>
        /// Income-tax brackets for the period, with columns IuDespePesos, IuHastaPesos, IuFactor
        /// and IuRebajaPesos.
        /// </summary>
        DataTable DtImptoU;
        /// <summary>
        /// License days of the current Rut, counted during Calculo. Both the allowance proration
        /// and the license pay depend on it.
        /// </summary>
        int Licencia;
        DataTable DtAfp;
        DataTable DtIsapre;
        DataTable DtMutual;
        DataTable DtCcaf;
        /// <summary>
        /// PorcAfp and PorcInv are percentages looked up per employee through AfpPorc, and Calculo
        /// divides them by 100.
        /// </summary>
        double PorcAfp;
        double PorcInv;
        double PorcComi;
        /// <summary>
        /// Zone percentages and peso caps for the period, loaded from the fixed data by
        /// CargaParametros.
        /// </summary>
        double PorcZonaNorte;
        double PorcZonaSur;
        int GratZonaNorteTope;
        int GratZonaSurTope;
        string ScPorc;
        /// <summary>
        /// Full name built by RecuperaDatosVar from the personnel list in the order given names,
        /// paternal surname, maternal surname.
        /// </summary>
        string Nombre;
        /// <summary>
        /// Affiliation flags taken from the company record. DtCcaf and DtMutual are loaded only
        /// when the matching flag is true.
        /// </summary>
        bool AfCcaf;
        bool AfMutual;
        double PorcMutual = 0;

        /// <summary>
        /// Slot indexes for TopesUf and TopesPesos. Both arrays have ten slots, so index 8 for APV
        /// fits; slot 9 is never written.
        /// </summary>
        const int CTopeAfp = 0;
        const int CTopeSc = 1;
        const int CTopeSalud = 2;
        const int CTopeAhorro = 3;
        const int CTopeApv = 8;
        const int CTopeRegAnt = 4;
        const int CTopegrat = 5;
        const int CTopeGratZNorte = 6;
        const int CTopeGratZSur = 7;
        
        /// <summary>
        /// Only the company is set here. PerMes_ and PerAño_ must be assigned before any query, and
        /// each of those setters reloads the personnel list in Per.
        /// </summary>
        public ClassPersDatosVariables()
        {
            Tabla = Zallelio.Tablas.PerVariable.ToString();
            PerEmpresa = ClassParametros.RutCliente;
        }
        public string Nombre_
        {
            get { return Nombre; }
            set { Nombre = value; }
        }
        public int PerCliente_
        {
            get { return PerCliente;}
            set { PerCliente = value; }
        }
        public int PerEmpresa_
        {
            get {return PerEmpresa;}
            set {PerEmpresa = value;}
        }
        /// <summary>
        /// Setting the month also reloads the whole personnel list in Per, paired with the current
        /// year. Setting both month and year therefore reloads twice. Methods that assign the
        /// PerMes field directly, such as UltimosTresMeses, skip this reload.
        /// </summary>
        public int PerMes_
        {
            get { return PerMes; }
            set 
            {
                PerMes = value;
                Per.PerMes_ = PerMes;
                Per.RecuperaToda(false,0);
            }
        }
        /// <summary>
        /// Same reload as PerMes_. The year in Per changes first and then the list is read again.
        /// </summary>
        public int PerAño_
        {
            get { return PerAño; }
            set 
            {
                PerAño = value;
                Per.PerAño_=PerAño;
                Per.RecuperaToda(false, 0);
            }
        }
        public int Rut_
        {
            get { return Rut; }
            set { Rut = value; }
        }
        public double DiasTrab_
        {
            get { return DiasTrab; }
            set { DiasTrab = value; }
        }
        public double Horasextra_
        {
            get { return Horasextra; }
            set { Horasextra = value; }
        }
        public double hora100_
        {
            get { return hora100; }
            set { hora100 = value; }
        }
        public double HorasAtr_
        {
            get { return HorasAtr; }
            set { HorasAtr = value; }
        }
        public double HorasDgo_
        {
            get { return HorasDgo; }
            set { HorasDgo = value; }
        }
        public double HorasExDgo_
        {
            get { return HorasExDgo; }
            set { HorasExDgo = value; }
        }
        public double DiasScHab_
        {
            get { return DiasScHab; }
            set { DiasScHab = value; }
        }
        public double DiasScDgo_
        {
            get { return DiasScDgo; }
            set { DiasScDgo = value; }
        }
        public int Bonos_
        {
            get { return Bonos; }
            set { Bonos = value; }
        }
        public int OtrosI_
        {
            get { return OtrosI; }
            set { OtrosI = value; }
        }
        public int Indemn_
        {
            get { return Indemn; }
            set { Indemn = value; }
        }
        public int FamRet_
        {
            get { return FamRet; }
            set { FamRet = value; }
        }
        public int Vacaciones_
        {
            get { return Vacaciones; }
            set { Vacaciones = value; }
        }
        public int Desahucio_
        {
            get { return Desahucio; }
            set { Desahucio = value; }
        }
        public int Anticipos_
        {
            get { return Anticipos; }
            set { Anticipos = value; }
        }
        public int Mercaderia_
        {
            get { return Mercaderia; }
            set { Mercaderia = value; }
        }
        public int Prestamos_
        {
            get { return Prestamos; }
            set { Prestamos = value; }
        }
        public int Sueldo_
        {
            get { return Sueldo; }
            set { Sueldo = value; }
        }
        public int HEnormal_
        {
            get { return HEnormal; }
            set { HEnormal = value; }
        }
        public int HE100_
        {
            get { return HE100; }
            set { HE100 = value; }
        }
        public int Hatraso_
        {
            get { return Hatraso; }
            set { Hatraso = value; }
        }
        public int HrsDgo_
        {
            get { return HrsDgo; }
            set { HrsDgo = value; }
        }
        public int HrsExDgo_
        {
            get { return HrsExDgo; }
            set { HrsExDgo = value; }
        }
        public int Gratif_
        {
            get { return Gratif; }
            set { Gratif = value; }
        }
        public int OtrosImp_
        {
            get { return OtrosImp; }
            set { OtrosImp = value; }
        }
        public int OtHdImp_
        {
            get { return OtHdImp; }
            set { OtHdImp = value; }
        }
        public int TotImpon_
        {
            get { return TotImpon; }
            set { TotImpon = value; }
        }
        public int AsigFam_
        {
            get { return AsigFam; }
            set { AsigFam = value; }
        }
        public int Movilizacion_
        {
            get { return Movilizacion; }
            set { Movilizacion = value; }
        }
        public int Colacion_
        {
            get { return Colacion; }
            set { Colacion = value; }
        }
        public int OtrosNoImp_
        {
            get { return OtrosNoImp; }
            set { OtrosNoImp = value; }
        }
        public int OtHdNiNt_
        {
            get { return OtHdNiNt; }
            set { OtHdNiNt = value; }
        }
        public int OtHdNiTr_
        {
            get { return OtHdNiTr; }
            set { OtHdNiTr = value; }
        }
        public int TotalGan_
        {
            get { return TotalGan; }
            set { TotalGan = value; }
        }
        public int Afp_
        {
            get { return Afp; }
            set { Afp = value; }
        }
        public int Isapre_
        {
            get { return Isapre; }
            set { Isapre = value; }
        }
        public int AdicIsapre_
        {
            get { return AdicIsapre; }
            set { AdicIsapre = value; }
        }
        public int Pactado_
        {
            get { return Pactado; }
            set { Pactado = value; }
        }
        public int ImptoUnico_
        {
            get { return ImptoUnico; }
            set { ImptoUnico = value; }
        }
        public int OtrosDesc_
        {
            get { return OtrosDesc; }
            set { OtrosDesc = value; }
        }
        public int TotDesc_
        {
            get { return TotDesc; }
            set { TotDesc = value; }
        }
        public int Apago_
        {
            get { return Apago; }
            set { Apago = value; }
        }
        public int ImponAfp_
        {
            get { return ImponAfp; }
            set { ImponAfp = value; }
        }
        public int ImponSc_
        {
            get { return ImponSc; }
            set { ImponSc = value; }
        }
        public int ImponInd_
        {
            get { return ImponInd; }
            set { ImponInd = value; }
        }
        public int TotTribu_
        {
            get { return TotTribu; }
            set { TotTribu = value; }
        }
        public int SinvBase_
        {
            get { return SinvBase; }
            set { SinvBase = value; }
        }
        public int DepConv_
        {
            get { return DepConv; }
            set { DepConv = value; }
        }
        public int Apv_
        {
            get { return Apv; }
            set { Apv = value; }
        }
        public int ScApTrab_
        {
            get { return ScApTrab; }
            set { ScApTrab = value; }
        }
        public int ScApEmpl_
        {
            get { return ScApEmpl; }
            set { ScApEmpl = value; }
        }
        public int Sinvalidez_
        {
            get { return Sinvalidez; }
            set { Sinvalidez = value; }
        }
        public int GratiZona_
        {
            get { return GratiZona; }
            set { GratiZona = value; }
        }
        public DataTable Dt_
        {
            get { return Dt; }
            set { Dt = value; }
        }
        /// <summary>
        /// Rows of the whole period as filled by RecuperaTodos. LibroRem's SQL branch copies them
        /// into the DBF layout.
        /// </summary>
        public DataTable Dts_
        {
            get { return Dts; }
            set { Dts = value; }
        }
        public DataTable DtPer_
        {
            get { return DtPer; }
            set { DtPer = value; }
        }
        public DataTable DtPers_
        {
            get { return DtPers; }
            set { DtPers = value; }
        }
        public DataTable DtAfp_
        {
            get { return DtAfp; }
            set { DtAfp = value; }
        }
        public DataTable DtIsapre_
        {
            get { return DtIsapre; }
        }
        public DataTable DtMutual_
        {
            get { return DtMutual; }
        }
        public DataTable DtCcaf_
        {
            get { return DtCcaf; }
        }
        /// <summary>
        /// Brackets built by CargaParametros. The value is null until that method has run.
        /// </summary>
        public int[,] AfTramo_
        {
            get { return AfTramo; }
        }
        public bool AfCcaf_
        {
            get { return AfCcaf; }
        }
        public int[] CodCcaf_
        {
            get { return CodCcaf; }
        }
        public bool AfMutual_
        {
            get { return AfMutual; }
        }
        public double PorcMutual_
        {
            get { return PorcMutual; }
        }
        public int[] CodMutual_
        {
            get { return CodMutual; }
        }
        public double Uf_
        {
            get { return Uf;}
        }
        public int Utm_
        {
            get { return Utm; }
        }
        public DataTable DtHabDesc_
        {
            get { return DtHabDesc; }
            set { DtHabDesc = value; }
        }

        /// <summary>
        /// Deletes the one row of the current company, month, year and Rut. were is called with
        /// UnSoloRut true, and that same clause is passed to EliminaRegistro. Returns false when
        /// EliminaRegistro reports failure.
        /// </summary>
        public bool Elimina()
        {
            bool Elimina = true;
            Subruti su = new Subruti();
            InsUpd = Zallelio.TipoGrabacion.DELETE.ToString();
            Were = were(false, true);
            StringBuilder sb = new StringBuilder(su.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            ClassBaseDatos D = new ClassBaseDatos();
            if (!D.EliminaRegistro(Tabla, Were))
            {
                Elimina = false;
            }
            return Elimina;
        }
        /// <summary>
        /// Saves the twenty input columns listed by ISqlStr for PerVariable. ExisteRegistro must
        /// run first, because it chooses INSERT or UPDATE and sets Were to the row key, or to empty
        /// text for an insert.
        /// </summary>
        public bool GrabaParam()
        {
            bool Graba = true;
            Subruti su = new Subruti();
            ExisteRegistro();
            ClassBaseDatos Db = new ClassBaseDatos();
            Graba = Db.Graba(su.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Graba;
        }
        /// <summary>
        /// Same flow as GrabaParam, but only the key columns and DiasTrab are written, so an update
        /// leaves the other inputs of an existing row as they were.
        /// </summary>
        public bool GrabaMasivo(string Campo)
        {
            bool Graba = true;
            Subruti su = new Subruti();
            ExisteRegistro();
            ClassBaseDatos Db = new ClassBaseDatos();
            Graba = Db.Graba(su.SqlGraba(Tabla, ISqlStr("DiasMasivo"), InsUpd, Were, true));
            return Graba;
        }
        /// <summary>
        /// Writes the key columns and the calculated amounts listed by ISqlStrCalculo. Calculo
        /// calls it as its last step for each employee.
        /// </summary>
        public bool GrabaCálculo()
        {
            bool Graba = true;
            Subruti su = new Subruti();
            ExisteRegistro();
            ClassBaseDatos Db = new ClassBaseDatos();
            Graba = Db.Graba(su.SqlGraba(Tabla, ISqlStrCalculo(Tabla), InsUpd, Were, true));
            return Graba;
        }

        /// <summary>
        /// Builds the column list that su.SqlGraba turns into SQL. Each row holds the column name,
        /// the value as text and the type tag su.CampoTipo gives for the CLR type name, here
        /// System.Int32 or System.Double. Doubles are written with ToString under the current
        /// culture. Any Cual other than the two cases returns the empty 1-by-0 array.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] Isql=new string[1,0];
            Subruti su = new Subruti();
            switch (Cual)
            {
                case "PerVariable":
                    Isql = new string[20, 3]{
                    {"PerCliente",PerCliente.ToString(),su.CampoTipo(PerCliente.GetType().ToString())},
                    {"PerEmpresa",PerEmpresa.ToString(),su.CampoTipo(PerEmpresa.GetType().ToString())},
                    {"PerMes",PerMes.ToString(),su.CampoTipo(PerMes.GetType().ToString())},
                    {"PerAño",PerAño.ToString(),su.CampoTipo(PerAño.GetType().ToString())},
                    {"Rut",Rut.ToString(),su.CampoTipo(Rut.GetType().ToString())},
                    {"DiasTrab",DiasTrab.ToString(),su.CampoTipo(DiasTrab.GetType().ToString())},
                    {"Horasextra",Horasextra.ToString(),su.CampoTipo(Horasextra.GetType().ToString())},
                    {"hora100",hora100.ToString(),su.CampoTipo(hora100.GetType().ToString())},
                    {"HorasAtr",HorasAtr.ToString(),su.CampoTipo(HorasAtr.GetType().ToString())},
                    {"HorasDgo",HorasDgo.ToString(),su.CampoTipo(HorasDgo.GetType().ToString())},
                    {"HorasExDgo",HorasExDgo.ToString(),su.CampoTipo(HorasExDgo.GetType().ToString())},
                    {"DiasScHab",DiasScHab.ToString(),su.CampoTipo(DiasScHab.GetType().ToString())},
                    {"DiasScDgo",DiasScDgo.ToString(),su.CampoTipo(DiasScDgo.GetType().ToString())},
                    {"Bonos",Bonos.ToString(),su.CampoTipo(Bonos.GetType().ToString())},
                    {"OtrosI",OtrosI.ToString(),su.CampoTipo(OtrosI.GetType().ToString())},
                    {"FamRet",FamRet.ToString(),su.CampoTipo(FamRet.GetType().ToString())},
                    {"Anticipos",Anticipos.ToString(),su.CampoTipo(Anticipos.GetType().ToString())},
                    {"Indemn",Indemn.ToString(),su.CampoTipo(Indemn.GetType().ToString())},
                    {"Vacaciones",Vacaciones.ToString(),su.CampoTipo(Vacaciones.GetType().ToString())},
                    {"Desahucio",Desahucio.ToString(),su.CampoTipo(Desahucio.GetType().ToString())}};
                    break;
                // Only the five key columns plus DiasTrab, for GrabaMasivo.
                case "DiasMasivo":
                    Isql = new string[6, 3]{
                    {"PerCliente",PerCliente.ToString(),su.CampoTipo(PerCliente.GetType().ToString())},
                    {"PerEmpresa",PerEmpresa.ToString(),su.CampoTipo(PerEmpresa.GetType().ToString())},
                    {"PerMes",PerMes.ToString(),su.CampoTipo(PerMes.GetType().ToString())},
                    {"PerAño",PerAño.ToString(),su.CampoTipo(PerAño.GetType().ToString())},
                    {"Rut",Rut.ToString(),su.CampoTipo(Rut.GetType().ToString())},
                    {"DiasTrab",DiasTrab.ToString(),su.CampoTipo(DiasTrab.GetType().ToString())}
                    };
                    break;
            }

            return Isql;
        }
        /// <summary>
        /// Cual is not read, so the list is fixed. Anticipos appears here as well, so the advance
        /// entered through GrabaParam is written again together with the results.
        /// </summary>
        private string[,] ISqlStrCalculo(string Cual)
        {
            string[,] Isql = new string[1, 0];
            Subruti su = new Subruti();
            Isql = new string[43, 3]{
                    {"PerCliente",PerCliente.ToString(),su.CampoTipo(PerCliente.GetType().ToString())},
                    {"PerEmpresa",PerEmpresa.ToString(),su.CampoTipo(PerEmpresa.GetType().ToString())},
                    {"PerMes",PerMes.ToString(),su.CampoTipo(PerMes.GetType().ToString())},
                    {"PerAño",PerAño.ToString(),su.CampoTipo(PerAño.GetType().ToString())},
                    {"Rut",Rut.ToString(),su.CampoTipo(Rut.GetType().ToString())},
                    {"Sueldo",Sueldo.ToString(),su.CampoTipo(Sueldo.GetType().ToString())},
                    {"HEnormal",HEnormal.ToString(),su.CampoTipo(HEnormal.GetType().ToString())},
                    {"HE100",HE100.ToString(),su.CampoTipo(HE100.GetType().ToString())},
                    {"HrsDgo",HrsDgo.ToString(),su.CampoTipo(HrsDgo.GetType().ToString())},
                    {"HrsExDgo",HrsExDgo.ToString(),su.CampoTipo(HrsExDgo.GetType().ToString())},
                    {"Gratif",Gratif.ToString(),su.CampoTipo(Gratif.GetType().ToString())},
                    {"OtrosImp",OtrosImp.ToString(),su.CampoTipo(OtrosImp.GetType().ToString())},
                    {"Hatraso",Hatraso.ToString(),su.CampoTipo(Hatraso.GetType().ToString())},
                    {"TotImpon",TotImpon.ToString(),su.CampoTipo(TotImpon.GetType().ToString())},
                    {"OtHdImp",OtHdImp.ToString(),su.CampoTipo(OtHdImp.GetType().ToString())},
                    {"AsigFam",AsigFam.ToString(),su.CampoTipo(AsigFam.GetType().ToString())},
                    {"Movilizacion",Movilizacion.ToString(),su.CampoTipo(Movilizacion.GetType().ToString())},
                    {"Colacion",Colacion.ToString(),su.CampoTipo(Colacion.GetType().ToString())},
                    {"OtrosNoImp",OtrosNoImp.ToString(),su.CampoTipo(OtrosNoImp.GetType().ToString())},
                    {"OtHdNiNt",OtHdNiNt.ToString(),su.CampoTipo(OtHdNiNt.GetType().ToString())},
                    {"OtHdNiTr",OtHdNiTr.ToString(),su.CampoTipo(OtHdNiTr.GetType().ToString())},
                    {"TotalGan",TotalGan.ToString(),su.CampoTipo(TotalGan.GetType().ToString())},
                    {"Afp",Afp.ToString(),su.CampoTipo(Afp.GetType().ToString())},
                    {"AfpAhorro",AfpAhorro.ToString(),su.CampoTipo(AfpAhorro.GetType().ToString())},
                    {"Isapre",Isapre.ToString(),su.CampoTipo(Isapre.GetType().ToString())},
                    {"AdicIsapre",AdicIsapre.ToString(),su.CampoTipo(AdicIsapre.GetType().ToString())},
                    {"Pactado",Pactado.ToString(),su.CampoTipo(Pactado.GetType().ToString())},
                    {"ImptoUnico",ImptoUnico.ToString(),su.CampoTipo(ImptoUnico.GetType().ToString())},
                    {"OtrosDesc",OtrosDesc.ToString(),su.CampoTipo(OtrosDesc.GetType().ToString())},
                    {"OtDescHd",OtDescHd.ToString(),su.CampoTipo(OtDescHd.GetType().ToString())},
                    {"TotDesc",TotDesc.ToString(),su.CampoTipo(TotDesc.GetType().ToString())},
                    {"Anticipos",Anticipos.ToString(),su.CampoTipo(Anticipos.GetType().ToString())},
                    {"Apago",Apago.ToString(),su.CampoTipo(Apago.GetType().ToString())},
                    {"ImponAfp",ImponAfp.ToString(),su.CampoTipo(ImponAfp.GetType().ToString())},
                    {"ImponSc",ImponSc.ToString(),su.CampoTipo(ImponSc.GetType().ToString())},
                    {"ImponInd",ImponInd.ToString(),su.CampoTipo(ImponInd.GetType().ToString())},
                    {"TotTribu",TotTribu.ToString(),su.CampoTipo(TotTribu.GetType().ToString())},
                    {"SinvBase",SinvBase.ToString(),su.CampoTipo(SinvBase.GetType().ToString())},
                    {"DepConv",DepConv.ToString(),su.CampoTipo(DepConv.GetType().ToString())},
                    {"Apv",Apv.ToString(),su.CampoTipo(Apv.GetType().ToString())},
                    {"ScApTrab",ScApTrab.ToString(),su.CampoTipo(ScApTrab.GetType().ToString())},
                    {"ScApEmpl",ScApEmpl.ToString(),su.CampoTipo(ScApEmpl.GetType().ToString())},
                    {"Sinvalidez",Sinvalidez.ToString(),su.CampoTipo(Sinvalidez.GetType().ToString())}
            };

            return Isql;
        }
        /// <summary>
        /// Loads the input fields for the current key from SQL, and the employee's name from
        /// Per.DtToda_. When the row is missing, the inputs are zeroed so that the previous
        /// employee's values do not remain; the calculated fields and Nombre keep their earlier
        /// values in that case.
        /// </summary>
        public void RecuperaDatosVar()
        {
            if (Rut.ToString().Trim().Length > 0)
            {
                // Only the side effect is used: were stores the clause in the Were field, and the
                // query below reads it.
                were(false, true);
                ClassBaseDatos cb = new ClassBaseDatos();
                DataTable DtV = cb.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
                if (DtV.Rows.Count > 0)
                {
                    CargaDatos(DtV, 0, Zallelio.ClassPersDatosVariables.TipoCarga.DatosVar.ToString());
                    // The personnel list was loaded for the current period by the PerMes_/PerAño_
                    // setters or a RecuperaToda call. If the Rut is not in it, Nombre keeps its
                    // previous value.
                    DataRow[] dr = Per.DtToda_.Select("Rut=" + Rut.ToString());
                    if (dr.Length > 0)
                    {
                        Nombre = dr[0]["Nombres"].ToString().Trim() + " " + dr[0]["ApPat"].ToString().Trim() + " " +
                        dr[0]["ApMat"].ToString().Trim();
                        
                    }
                }
                else
                {
                   
                    DiasTrab = 0; Horasextra = 0; hora100 = 0; HorasAtr = 0;
                    Bonos = 0; FamRet = 0;
                    Vacaciones = 0; Anticipos = 0; Indemn = 0; Vacaciones = 0;
                    Desahucio = 0;
                    HorasDgo = 0; HorasExDgo = 0; DiasScHab = 0; DiasScDgo = 0;
                    OtrosI = 0;
                }
            }
        }
        public void CargaDatos(DataTable Dt,int Reg,string Cual)
        {
            if (Dt.Rows.Count>0)
            {
                if (Cual == Zallelio.ClassPersDatosVariables.TipoCarga.DatosVar.ToString() || Cual == Zallelio.ClassPersDatosVariables.TipoCarga.todos.ToString())
                {

                    //Caso q lleguen en blanco
                    HorasAtr = 0;
                    Indemn = 0; Vacaciones = 0; Desahucio = 0;
                    DiasTrab = 0; Horasextra = 0; hora100 = 0;
                    Bonos = 0; FamRet = 0;
                    HorasDgo = 0; HorasExDgo = 0; DiasScHab = 0; DiasScDgo = 0;
                    Anticipos = 0;
                    OtrosI = 0;

                    // A null cell becomes empty text. TryParse rejects empty text and leaves 0 in
                    // the field. Decimal values are parsed with the current culture.
                    double.TryParse(Dt.Rows[Reg]["DiasTrab"].ToString(), out DiasTrab);
                    double.TryParse(Dt.Rows[Reg]["Horasextra"].ToString(), out Horasextra);
                    double.TryParse(Dt.Rows[Reg]["hora100"].ToString(), out hora100);
                    double.TryParse(Dt.Rows[Reg]["HorasAtr"].ToString(), out HorasAtr);
                    Int32.TryParse(Dt.Rows[Reg]["Bonos"].ToString(), out Bonos);
                    Int32.TryParse(Dt.Rows[Reg]["FamRet"].ToString(), out FamRet);
                    Int32.TryParse(Dt.Rows[Reg]["OtrosI"].ToString(), out OtrosI);
                    double.TryParse(Dt.Rows[Reg]["HorasDgo"].ToString(), out HorasDgo);
                    double.TryParse(Dt.Rows[Reg]["HorasExDgo"].ToString(), out HorasExDgo);
                    double.TryParse(Dt.Rows[Reg]["DiasScHab"].ToString(), out DiasScHab);
                    double.TryParse(Dt.Rows[Reg]["DiasScDgo"].ToString(), out DiasScDgo);
                    Int32.TryParse(Dt.Rows[Reg]["Anticipos"].ToString(), out Anticipos);
                    Int32.TryParse(Dt.Rows[Reg]["Indemn"].ToString(), out Indemn);
                    Int32.TryParse(Dt.Rows[Reg]["Vacaciones"].ToString(), out Vacaciones);
                    Int32.TryParse(Dt.Rows[Reg]["Desahucio"].ToString(), out Desahucio);
                }
                if (Cual == Zallelio.ClassPersDatosVariables.TipoCarga.Calculados.ToString() || Cual == Zallelio.ClassPersDatosVariables.TipoCarga.todos.ToString())
                {
                    // Rut uses Convert.ToInt32 instead of TryParse, so an empty or non-numeric Rut
                    // cell throws a FormatException rather than becoming 0.
                    Rut = System.Convert.ToInt32(Dt.Rows[Reg]["Rut"].ToString());
                    Int32.TryParse(Dt.Rows[Reg]["Sueldo"].ToString(), out Sueldo);
                    Int32.TryParse(Dt.Rows[Reg]["HEnormal"].ToString(), out HEnormal);
                    Int32.TryParse(Dt.Rows[Reg]["HE100"].ToString(), out HE100);
                    Int32.TryParse(Dt.Rows[Reg]["HrsDgo"].ToString(), out HrsDgo);
                    Int32.TryParse(Dt.Rows[Reg]["HrsExDgo"].ToString(), out HrsExDgo);
                    Int32.TryParse(Dt.Rows[Reg]["Gratif"].ToString(), out Gratif);
                    Int32.TryParse(Dt.Rows[Reg]["OtrosImp"].ToString(), out OtrosImp);
                    Int32.TryParse(Dt.Rows[Reg]["Hatraso"].ToString(), out Hatraso);
                    Int32.TryParse(Dt.Rows[Reg]["OtHdImp"].ToString(), out OtHdImp);
                    Int32.TryParse(Dt.Rows[Reg]["TotImpon"].ToString(), out TotImpon);
                    Int32.TryParse(Dt.Rows[Reg]["AsigFam"].ToString(), out AsigFam);
                    Int32.TryParse(Dt.Rows[Reg]["Movilizacion"].ToString(), out Movilizacion);
                    Int32.TryParse(Dt.Rows[Reg]["Colacion"].ToString(), out Colacion);
                    Int32.TryParse(Dt.Rows[Reg]["OtrosNoImp"].ToString(), out OtrosNoImp);
                    Int32.TryParse(Dt.Rows[Reg]["OtHdNiNt"].ToString(), out OtHdNiNt);
                    Int32.TryParse(Dt.Rows[Reg]["OtHdNiTr"].ToString(), out OtHdNiTr);
                    Int32.TryParse(Dt.Rows[Reg]["TotalGan"].ToString(), out TotalGan);
                    Int32.TryParse(Dt.Rows[Reg]["Afp"].ToString(), out Afp);
                    Int32.TryParse(Dt.Rows[Reg]["Isapre"].ToString(), out Isapre);
                    Int32.TryParse(Dt.Rows[Reg]["AdicIsapre"].ToString(), out AdicIsapre);
                    Int32.TryParse(Dt.Rows[Reg]["Pactado"].ToString(), out Pactado);
                    Int32.TryParse(Dt.Rows[Reg]["ImptoUnico"].ToString(), out ImptoUnico);
                    Int32.TryParse(Dt.Rows[Reg]["OtrosDesc"].ToString(), out OtrosDesc);
                    Int32.TryParse(Dt.Rows[Reg]["OtDescHd"].ToString(), out OtDescHd);
                    Int32.TryParse(Dt.Rows[Reg]["TotDesc"].ToString(), out TotDesc);
                    Int32.TryParse(Dt.Rows[Reg]["Anticipos"].ToString(), out Anticipos);
                    Int32.TryParse(Dt.Rows[Reg]["Apago"].ToString(), out Apago);
                    Int32.TryParse(Dt.Rows[Reg]["ImponAfp"].ToString(), out ImponAfp);
                    Int32.TryParse(Dt.Rows[Reg]["ImponSc"].ToString(), out ImponSc);
                    Int32.TryParse(Dt.Rows[Reg]["ImponInd"].ToString(), out ImponInd);
                    Int32.TryParse(Dt.Rows[Reg]["TotTribu"].ToString(), out TotTribu);
                    Int32.TryParse(Dt.Rows[Reg]["SinvBase"].ToString(), out SinvBase);
                    Int32.TryParse(Dt.Rows[Reg]["DepConv"].ToString(), out DepConv);
                    Int32.TryParse(Dt.Rows[Reg]["Apv"].ToString(), out Apv);
                    Int32.TryParse(Dt.Rows[Reg]["ScApTrab"].ToString(), out ScApTrab);
                    Int32.TryParse(Dt.Rows[Reg]["ScApEmpl"].ToString(), out ScApEmpl);
                    Int32.TryParse(Dt.Rows[Reg]["Sinvalidez"].ToString(), out Sinvalidez);
                    Int32.TryParse(Dt.Rows[Reg]["AfpAhorro"].ToString(), out AfpAhorro);                   
                }
            }
        }

        public DataTable CargaDatosDbf()
        {
            string Cual = Zallelio.ClassPersDatosVariables.TipoCarga.todos.ToString();
            DataSet Ds = RecuperaDbf();
            DataView dw = new DataView(Ds.Tables[Tablas.PerVariable.ToString()]);
            dw.RowFilter = "DARUT=" + Rut.ToString();
            DataTable Dt = dw.ToTable();
            int reg = 0;
            if (Dt.Rows.Count > 0)
            {
                ClassBaseDatos Db = new ClassBaseDatos();
                Dictionary<String, String> D = Db.CamposEquiv(false, Zallelio.Tablas.PerVariable.ToString());
                if (Cual == Zallelio.ClassPersDatosVariables.TipoCarga.DatosVar.ToString() || Cual == Zallelio.ClassPersDatosVariables.TipoCarga.todos.ToString())
                {
                    //Caso q lleguen en blanco
                    HorasAtr = 0;
                    Indemn = 0; Vacaciones = 0; Desahucio = 0;
                    DiasTrab = 0; Horasextra = 0; hora100 = 0;
                    Bonos = 0; FamRet = 0;
                    HorasDgo = 0; HorasExDgo = 0; DiasScHab = 0; DiasScDgo = 0;
                    Anticipos = 0;

                    // Fields missing from these lists keep their previous values: OtrosI among the
                    // inputs, and OtHdImp, OtHdNiNt, OtHdNiTr, AdicIsapre, OtrosDesc, OtDescHd,
                    // ImponInd and SinvBase among the results.
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "DiasTrab", false)].ToString(), out DiasTrab);
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "Horasextra", false)].ToString(), out Horasextra);
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "hora100", false)].ToString(), out hora100);
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "HorasAtr", false)].ToString(), out HorasAtr);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Bonos", false)].ToString(), out Bonos);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "FamRet", false)].ToString(), out FamRet);
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "HorasDgo", false)].ToString(), out HorasDgo);
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "HorasExDgo", false)].ToString(), out HorasExDgo);
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "DiasScHab", false)].ToString(), out DiasScHab);
                    double.TryParse(Dt.Rows[reg][Db.DevDic(D, "DiasScDgo", false)].ToString(), out DiasScDgo);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Anticipos", false)].ToString(), out Anticipos);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Indemn", false)].ToString(), out Indemn);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Vacaciones", false)].ToString(), out Vacaciones);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Desahucio", false)].ToString(), out Desahucio);
                }
                if (Cual == Zallelio.ClassPersDatosVariables.TipoCarga.Calculados.ToString() || Cual == Zallelio.ClassPersDatosVariables.TipoCarga.todos.ToString())
                {
                    Rut = System.Convert.ToInt32(Dt.Rows[reg][Db.DevDic(D, "Rut", false)].ToString());
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Sueldo", false)].ToString(), out Sueldo);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "HEnormal", false)].ToString(), out HEnormal);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "HE100", false)].ToString(), out HE100);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "HrsDgo", false)].ToString(), out HrsDgo);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "HrsExDgo", false)].ToString(), out HrsExDgo);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Gratif", false)].ToString(), out Gratif);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "OtrosImp", false)].ToString(), out OtrosImp);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Hatraso", false)].ToString(), out Hatraso);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "TotImpon", false)].ToString(), out TotImpon);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "AsigFam", false)].ToString(), out AsigFam);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Movilizacion", false)].ToString(), out Movilizacion);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Colacion", false)].ToString(), out Colacion);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "OtrosNoImp", false)].ToString(), out OtrosNoImp);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "TotalGan", false)].ToString(), out TotalGan);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Afp", false)].ToString(), out Afp);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Isapre", false)].ToString(), out Isapre);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Pactado", false)].ToString(), out Pactado);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "ImptoUnico", false)].ToString(), out ImptoUnico);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "TotDesc", false)].ToString(), out TotDesc);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Anticipos", false)].ToString(), out Anticipos);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Apago", false)].ToString(), out Apago);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "ImponAfp", false)].ToString(), out ImponAfp);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "ImponSc", false)].ToString(), out ImponSc);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "TotTribu", false)].ToString(), out TotTribu);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "DepConv", false)].ToString(), out DepConv);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Apv", false)].ToString(), out Apv);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "ScApTrab", false)].ToString(), out ScApTrab);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "ScApEmpl", false)].ToString(), out ScApEmpl);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "Sinvalidez", false)].ToString(), out Sinvalidez);
                    Int32.TryParse(Dt.Rows[reg][Db.DevDic(D, "AfpAhorro", false)].ToString(), out AfpAhorro);
                }
            }
            return Dt;
        }

        /// <summary>
        /// Returns the SQL rows for the current company, month, year and Rut without loading them
        /// into fields. As a side effect Were is set to the one-Rut clause.
        /// </summary>
        public DataTable RecuperaRut()
        {
            DataTable Dt = new DataTable();
            if (Rut.ToString().Trim().Length>0)
            {
                were(false, true);
                ClassBaseDatos Db = new ClassBaseDatos();
                Dt=Db.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
               
            }
            return Dt;
        }
        /// <summary>
        /// Loads one employee into Dt and DtPer. On the SQL path the fields are also filled from
        /// row 0 of the result. On the DBF path the month's files are converted again through
        /// TransfDbfSql and filtered by Rut; the fields are not filled, and the converted set is
        /// not kept in DsDbfConv.
        /// </summary>
        public void RecuperaDatos(bool dbf)
        {
            if (Rut.ToString().Trim().Length > 0)
            {
                ClassBaseDatos Db = new ClassBaseDatos();
                
                if (dbf == true)
                {
                    DataSet Ds = TransfDbfSql();
                    DataView dw = new DataView(Ds.Tables[Tablas.PerVariable.ToString()]);
                    dw.RowFilter = "Rut=" + Rut;
                    Dt = dw.ToTable();
                    dw = new DataView(Ds.Tables[Tablas.Personal.ToString()]);
                    dw.RowFilter = "Rut=" + Rut;
                    DtPer = dw.ToTable();
                }
                else
                {
                    were(false, true);
                    Dt = Db.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Were);
                    // When the query finds nothing, CargaDatos returns without touching the
                    // fields, so the previous employee's values remain.
                    CargaDatos(Dt, 0, Zallelio.ClassPersDatosVariables.TipoCarga.todos.ToString());
                    // Per is loaded for this single Rut, and its PerDts_ table becomes DtPer.
                    Per.P_Rut = Rut; Per.Recupera(false);
                    DtPer = Per.PerDts_;
                }
                // Runs after the fields were loaded, so it changes only what callers later read
                // from Dt.
                Db.LlenaCeroNuloTodo(ref Dt);
            }
        }
        /// <summary>
        /// Compares, per Rut, the net pay Apago stored in SQL for the period with the DOTNOIM
        /// column of the DBF payroll book. Returns Nombre, Rut, Apago, Ofired and Dif = Apago minus
        /// Ofired. A Rut found only in the DBF is added with Apago 0, so a DOTNOIM of 350000 gives
        /// Dif -350000.
        /// </summary>
        public DataTable DifDbf()
        {
            // UnSoloRut is false, so the clause covers every Rut of the period.
            were(false, false);
            ClassBaseDatos Db = new ClassBaseDatos();
            StringBuilder sb = new StringBuilder("select Rut,Apago from " + Tabla +Were);
            DataTable Dt = Db.TablaConFiltro(Tabla, sb.ToString());
            Dt.Columns.Add("Nombre", typeof(string)).SetOrdinal(0);
            Dt.Columns.Add("Ofired", typeof(long));
            Dt.Columns.Add("Dif", typeof(long));
            // Reloads the period's personnel list and also shares it through DtPers.
            Per.RecuperaToda(false, 0); DtPers = Per.DtToda_;
            DataTable DtMae=Per.DtToda_;
            DataRow[] dr;
            for (int i = 0; i < Dt.Rows.Count;i++)   
            {
                dr = DtMae.Select("Rut=" + Dt.Rows[i]["Rut"].ToString());
                if (dr.Length > 0)
                {
                    // Here the name starts with the surnames; RecuperaDatosVar puts the given
                    // names first.
                    Dt.Rows[i]["Nombre"] = dr[0]["ApPat"].ToString().Trim() + " " + dr[0]["ApMat"].ToString().Trim()
                        + " " + dr[0]["Nombres"].ToString().Trim();
                }
            }
            DataSet Ds = RecuperaDbf();
            DataTable dt = Ds.Tables[Zallelio.Tablas.PerVariable.ToString()];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dr = Dt.Select("Rut=" + dt.Rows[i]["DARUT"].ToString());
                if (dr.Length > 0)
                {
                    dr[0]["Ofired"] = dt.Rows[i]["DOTNOIM"].ToString();
                }
                else
                {
                    DataRow dw = Dt.NewRow();
                    dw["Rut"] = dt.Rows[i]["DARUT"].ToString();
                    dw["Apago"] = 0;
                    dw["Ofired"] = dt.Rows[i]["DOTNOIM"].ToString();
                    Dt.Rows.Add(dw);
                }
            }
            long dif = 0;
            // A Rut found only in SQL has no Ofired value. Convert.ToInt64 throws on empty text,
            // so that column goes through LlenaCeroNulo with 0 before the subtraction.
            Db.LlenaCeroNulo(new string[] { "Ofired" }, 0, ref Dt, true);
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                dif = 0;
                dif = System.Convert.ToInt64(Dt.Rows[i]["Apago"].ToString()) - System.Convert.ToInt64(Dt.Rows[i]["Ofired"].ToString());
                Dt.Rows[i]["Dif"] = dif;
            }
            return Dt;
        }

        /// <summary>
        /// Si Dbf=true, se toma solo el Dts del DBF, sino, el dts de SQL, obiuamente
        /// para ello se han tomodo los Dts de los datos variables en un datatable llamado Dts
        /// </summary>
        /// <param name="Dbf"></param>
        public DataSet LibroRem(bool Dbf,bool SoloUnCc, string Cual)
        {
            // Builds the payroll-book dataset. It holds a PerVariable table in the DBF column
            // layout (DARUT, DANOMB and so on) extended with DV, MCENCO, NOMBRE and DNOMCC, and a
            // Personal table in the PCODMMAA layout. With Dbf true both come from the month's DBF
            // files. Otherwise the SQL personnel and variable rows are copied into empty
            // DBF-shaped tables. Cual is the cost-centre code as text: it is converted with
            // Convert.ToInt32 on the SQL path and compared as text when SoloUnCc is true.
            Subruti su=new Subruti();
            ClassBaseDatos Db=new ClassBaseDatos();
            DataTable Dt = new DataTable();
            DataTable DtMaep = new DataTable();
            DataRow[] dr;
            ClassCcosto cc = new ClassCcosto();
            if (Dbf)
            {
                cc.RecuperaDbf();
                // The book file name comes from su.NombreLibro for the current month and year, and
                // the file is read through the client connection.
                Dt = su.Tabla(su.NombreLibro(Zallelio.Libros.Sueldos.ToString(), PerMes.ToString(), PerAño.ToString()), "", Zallelio.ClassParametros.ConexionCliente);
                Dt.Columns.Add("DV", typeof(string));
                Dt.Columns.Add("MCENCO", typeof(Int32));
                Dt.Columns.Add("NOMBRE", typeof(string));
                Dt.Columns.Add("DNOMCC", typeof(string));
                su.LlenaCeroNulo(new string[] { "DAOTRO4", "DAOTRO1", "DCOLACI", "DMOVILI" }, 0, ref Dt, true);
                DtMaep = su.Tabla(su.NombreLibro(Zallelio.Libros.Personal.ToString(), PerMes.ToString(), PerAño.ToString()), "", Zallelio.ClassParametros.ConexionCliente);
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    // DV is the check digit that su.validarut computes from the numeric Rut.
                    // Convert.ToInt32 throws when DARUT is blank.
                    Dt.Rows[i]["DV"] = su.validarut(System.Convert.ToInt32(Dt.Rows[i]["DARUT"].ToString()));
                    // MCENCO is copied from the personnel file. A Rut without a personnel row
                    // keeps MCENCO null and gets no DNOMCC.
                    dr = DtMaep.Select("MRUT=" + Dt.Rows[i]["DARUT"]);
                    if (dr.Length > 0)
                    {
                        Dt.Rows[i]["MCENCO"] = dr[0]["MCENCO"];
                    }
                    Dt.Rows[i]["NOMBRE"] = Dt.Rows[i]["DANOMB"].ToString();
                    // The IsNull guard prevents a filter such as 'COSCODI = ' with no value after
                    // it, which Select would reject with an exception.
                    dr = Dt.Rows[i].IsNull("MCENCO") ? new DataRow[0] : cc.CcDbf_.Select("COSCODI = " + Dt.Rows[i]["MCENCO"].ToString());
                    if (dr.Length > 0)
                    {
                        Dt.Rows[i]["DNOMCC"] = dr[0]["COSNOMB"];
                    }
                }
                if (Dt.Rows.Count > 0)
                {
                    // Sorts by NOMBRE through a DataView and ToTable. An empty table is returned
                    // as it was read.
                    DataView dw = new DataView(Dt);
                    dw.Sort = "NOMBRE ASC";
                    Dt = dw.ToTable();
                }
            }
            else
            {
                DataTable dtc = cc.RecuperaToda(Dbf);
                // DCODMMAA and PCODMMAA are read only for their column layout, and their rows are
                // cleared right away.
                Dt = su.Tabla("DCODMMAA", "", Zallelio.ClassParametros.ConexionDbf);
                Dt.Rows.Clear() ;
                Dt.Columns.Add("DV", typeof(string));
                Dt.Columns.Add("MCENCO", typeof(Int32));
                Dt.Columns.Add("NOMBRE", typeof(string));
                Dt.Columns.Add("DNOMCC", typeof(string));
                Dt.AcceptChanges();
                DtMaep = su.Tabla("PCODMMAA", "", Zallelio.ClassParametros.ConexionDbf);
                DtMaep.Rows.Clear();
                DtMaep.AcceptChanges();
                // RecuperaTodos fills Dts with the period's variable rows, and Per is reloaded
                // with the same cost-centre filter, so both tables below cover the same employees.
                RecuperaTodos(SoloUnCc, System.Convert.ToInt32(Cual), Dbf); 
                Per.RecuperaToda(SoloUnCc, System.Convert.ToInt32(Cual));            

                long Lmonto = 0;
                int Imonto = 0;
                double Dmonto = 0;
                string numtipo="";

                // In these dictionaries the key is the DBF column and the value is the SQL column,
                // so each DBF-shaped cell is filled from the SQL column with the same meaning.
                Dictionary<String, String> D = Db.CamposEquiv(false, Zallelio.Tablas.Personal.ToString());

                for (int i = 0; i < Per.DtToda_.Rows.Count; i++)
                {
                    DataRow dw = DtMaep.NewRow();
                    foreach (KeyValuePair<string, string> Enum in D)
                    {
                        Lmonto = 0; Imonto = 0; Dmonto = 0;
                        // Boolean SQL values are recognised by their text True or False and stored
                        // as bool. Any other value is handled according to the type of the DBF
                        // column.
                        if (Per.DtToda_.Rows[i][Enum.Value].ToString() == "True" || Per.DtToda_.Rows[i][Enum.Value].ToString() == "False")
                        {
                            dw[Enum.Key] = System.Convert.ToBoolean(Per.DtToda_.Rows[i][Enum.Value].ToString());
                        }
                        else
                        {
                            // Numeric DBF columns receive the parsed double, which is 0 when the
                            // SQL text is empty or not a number. Other column types receive the
                            // text unchanged.
                            numtipo=su.CampoTipo(DtMaep.Columns[Enum.Key].DataType.ToString());
                            if (numtipo == Zallelio.TiposCampos.Numero.ToString())
                            {
                                Double.TryParse(Per.DtToda_.Rows[i][Enum.Value].ToString(), out Dmonto);
                                dw[Enum.Key] = Dmonto;
                            }
                            else
                            {
                                dw[Enum.Key] = Per.DtToda_.Rows[i][Enum.Value].ToString();
                            }
                        }
                    }
                    DtMaep.Rows.Add(dw);
                }
                D = Db.CamposEquiv(false, Zallelio.Tablas.PerVariable.ToString());
                // Every value below is copied as text into a DBF-shaped column, so these Dts
                // columns are first passed through su.LlenaCeroNulo with 0.
                su.LlenaCeroNulo(new string[] { "HEnormal","HE100", "HrsDgo", "HrsExDgo","HorasDgo", "HorasExDgo","OtrosI","OtHdNiNt","Prestamos"}, 0, ref Dts, true);
                for (int i = 0; i < Dts.Rows.Count; i++)
                {
                    DataRow dw = Dt.NewRow();
                    foreach (KeyValuePair<string, string> Enum in D)
                    {
                        dw[Enum.Key] = Dts.Rows[i][Enum.Value].ToString();
                    }
                    Dt.Rows.Add(dw);
                }
                for (int i = 0; i < Dt.Rows.Count; i++)
                {

                    // NOMBRE joins MAPPAT, MAPMAT and MNOMBR from the matched personnel row. A Rut
                    // with no match keeps MCENCO and NOMBRE empty.
                    dr = DtMaep.Select("MRUT=" + Dt.Rows[i]["DARUT"].ToString());
                    Dt.Rows[i]["DV"] = su.validarut(System.Convert.ToInt32(Dt.Rows[i]["DARUT"].ToString()));
                    if (dr.Length > 0)
                    {
                        Dt.Rows[i]["MCENCO"] = dr[0]["MCENCO"];
                        Dt.Rows[i]["NOMBRE"] = dr[0]["MAPPAT"].ToString().Trim() + " "
                         + dr[0]["MAPMAT"].ToString().Trim() + " " + dr[0]["MNOMBR"].ToString().Trim(); ;

                    }
                    // The SQL path looks up the cost-centre name in the table from cc.RecuperaToda
                    // by CcCodigo. The guard avoids an empty filter value, as in the DBF branch.
                    dr = Dt.Rows[i].IsNull("MCENCO") ? new DataRow[0] : dtc.Select("CcCodigo = " + Dt.Rows[i]["MCENCO"].ToString());                
                   if (dr.Length > 0)
                   {
                       Dt.Rows[i]["DNOMCC"] = dr[0]["CcNombre"];
                    }
                }
            }
            /* Esto es por si el reporte en vez de pedir un libro de remuneraciones
             * y excluir los centro de costos requeridos,se pide la opcion de imprimir
             * por el libro de renuneraciones,pero unicamente con el cebtro de costo indicado*/
            if (SoloUnCc)
            {
                Dt.AcceptChanges(); DtMaep.AcceptChanges(); // filas sin cambios: Delete solo las marca y el for no se salta ninguna
                // MCENCO is compared as text with Cual. A row without a cost centre gives empty
                // text and is removed unless Cual is empty too.
                for (int j = 0; j < Dt.Rows.Count; j++)
                {
                    if (Dt.Rows[j]["MCENCO"].ToString() != Cual)
                    {
                        Dt.Rows[j].Delete();
                        
                    }
                }
                Dt.AcceptChanges();
                for (int j = 0; j < DtMaep.Rows.Count; j++)
                {
                    if (DtMaep.Rows[j]["MCENCO"].ToString() != Cual)
                    {
                        DtMaep.Rows[j].Delete();
                        
                    }
                }
                DtMaep.AcceptChanges();
            }

            // The two tables are returned under the PerVariable and Personal names that callers
            // look up.
            DataSet Ds = new DataSet();
       
            Dt.TableName = Zallelio.Tablas.PerVariable.ToString();
            DtMaep.TableName = Zallelio.Tablas.Personal.ToString();

            Ds.Tables.Add(Dt);
            Ds.Tables.Add(DtMaep);
            return Ds;
        }
            /// <summary>
            /// Este metodo es para tomar los datos del dBf de Ofired y
            /// llenar los formatos IDBC
            /// </summary>
        /// <returns></returns>
        public DataSet TransfDbfSql()
        {
            // Converts the month's DBF files into tables with the SQL column layouts and returns
            // PerVariable, Personal, HaberesyDescVar and MovPersonal. Each SQL-shaped table is
            // first obtained from its class and emptied, then every DBF row is copied through the
            // CamposEquiv dictionary, whose key is the DBF column and value the SQL column. Values
            // are trimmed text, except the date columns, which are parsed, and SegCesantia, which
            // becomes a bool. VerLiqTodas keeps the result in DsDbfConv.
            DataSet Ds = RecuperaDbf();
            DataTable Dtf = Ds.Tables[Zallelio.Tablas.PerVariable.ToString()];
            // RecuperaRut queries SQL with the current key; only the column layout of its result
            // is used.
            DataTable Dt = RecuperaRut();
            Dt.Rows.Clear();Dt.AcceptChanges(); //Solo me sirve la estructura
            ClassBaseDatos Db = new ClassBaseDatos();

            Dictionary<String, String> D = Db.CamposEquiv(false, Zallelio.Tablas.PerVariable.ToString());
            DataRow dw;
            DataSet Dse=new DataSet();
            Db.LlenaCeroNuloTodo(ref Dtf);
            for (int i = 0; i < Dtf.Rows.Count; i++)// se llena en Dt con los Doct y la varibale en IDBC las llave
            { //para que funcione el diccionario, se inyecyta en el DataRow la PerEmpresa
                dw = Dt.NewRow();
                dw["PerEmpresa"] = ClassParametros.RutCliente;
                foreach (KeyValuePair<string, string> Enum in D)
                {
                    dw[Enum.Value] = Dtf.Rows[i][Enum.Key].ToString().Trim();
                }
                Dt.Rows.Add(dw);
            }
            Dt.TableName = Zallelio.Tablas.PerVariable.ToString();
           
            Dse.Tables.Add(Dt);

            D = Db.CamposEquiv(false, Zallelio.Tablas.Personal.ToString());

            //Aqui se llenaria lo de Personal
            Per.RecuperaToda(true, 1999);
            // Per.DtToda_ was loaded only for its columns. This local DtPer, not the field, is
            // emptied and refilled from the DBF personal file.
            DataTable DtPer = Per.DtToda_;
            DtPer.Rows.Clear(); DtPer.AcceptChanges();
            Dtf = new DataTable();
            Dtf = Ds.Tables[Zallelio.Tablas.Personal.ToString()];
            Db.LlenaCeroNuloTodo(ref Dtf);

            DateTime[] Dias = new DateTime[2] { new DateTime(1900, 1, 1), new DateTime(1900, 1, 1) };
            for (int i = 0; i < Dtf.Rows.Count; i++)// se llena en Dt con los Doct y la varibale en IDBC las llave
            {
                dw = DtPer.NewRow();
                foreach (KeyValuePair<string, string> Enum in D)
                {
                    // These four SQL columns are not taken from the DBF and keep the values NewRow
                    // gave them.
                    if (Enum.Value != "CtaBancaria" && Enum.Value != "Nacionalidad" && Enum.Value != "SueEmpre" && Enum.Value != "SegCes11Años")
                    {                     
                        // FTermino, FNacim and FInicio are parsed with DateTime.TryParse and
                        // stored as DateTime values. Every other column is stored as trimmed text.
                        Dias[0] = new DateTime(1900, 1, 1); Dias[1] = new DateTime(1900, 1, 1);
                        if (Enum.Value == "FTermino")
                        {
                            DateTime.TryParse(Dtf.Rows[i][Enum.Key].ToString().Trim(), out Dias[0]);
                            dw[Enum.Value] = Dias[0];
                        }
                        else
                        {
                            if (Enum.Value == "FNacim")
                            {
                                DateTime.TryParse(Dtf.Rows[i][Enum.Key].ToString().Trim(), out Dias[1]);
                                dw[Enum.Value] = Dias[1];
                            }
                            else
                            {
                                if (Enum.Value == "FInicio")
                                {
                                    Dias[1] = new DateTime(1900, 1, 1);
                                    DateTime.TryParse(Dtf.Rows[i][Enum.Key].ToString().Trim(), out Dias[1]);
                                    dw[Enum.Value] = Dias[1];
                                }
                                else
                                {
                                    if (Enum.Value == "SegCesantia")
                                    {
                                        bool Ces = false;
                                        // The DBF holds a code here: only the text 2 becomes true,
                                        // and any other value, including blank, becomes false.
                                        if (Dtf.Rows[i][Enum.Key].ToString().Trim() == "2")
                                        {
                                            Ces = true;   
                                        }
                                        dw[Enum.Value] = Ces;
                                    }
                                    else
                                    {
                                        dw[Enum.Value] = Dtf.Rows[i][Enum.Key].ToString().Trim();
                                    }
                                    
                                }
                            }                          
                        }                       
                    }
                }
                DtPer.Rows.Add(dw);
            }
            DtPer.TableName = Zallelio.Tablas.Personal.ToString();
            Dse.Tables.Add(DtPer);
            //Aqui se llenaria lo de HaberesyDescVar
            D = Db.CamposEquiv(false, Zallelio.Tablas.HaberesyDescVar.ToString());
            ClassOtrosHd O = new ClassOtrosHd();
            // The period set on ClassOtrosHd decides which table RecuperaTabla returns; only that
            // table's layout is kept.
            O.PerEmpresa_ = PerEmpresa; O.PerMes_ = PerMes; O.PerAño_ = PerAño;
            DataTable DtOt = O.RecuperaTabla(); DtOt.Rows.Clear(); DtOt.AcceptChanges();
            Dtf = new DataTable();
            Dtf = Ds.Tables[Zallelio.Tablas.HaberesyDescVar.ToString()];
            Db.LlenaCeroNuloTodo(ref Dtf);
            for (int i = 0; i < Dtf.Rows.Count; i++)// se llena en Dt con los Doct y la varibale en IDBC las llave
            {
                dw = DtOt.NewRow();
                foreach (KeyValuePair<string, string> Enum in D)
                {
                    dw[Enum.Value] = Dtf.Rows[i][Enum.Key].ToString().Trim();
                }
                DtOt.Rows.Add(dw);
            }
            DtOt.TableName = Zallelio.Tablas.HaberesyDescVar.ToString();
            Dse.Tables.Add(DtOt);
           
            //Aqui se llenaria lo de MovPersonal
            if (DtMovPer == null)
            {
                // The field is reused if an earlier call filled it. In either case its rows are
                // cleared, so after this method DtMovPer holds the month's DBF movements in place
                // of its earlier content.
                ClassMovPer Mv = new ClassMovPer();
                Mv.PerEmpresa_ = PerEmpresa; Mv.PerMes_ = PerMes; Mv.PerAño_ = PerAño;
                DtMovPer = Mv.RecuperaMes();
            }
            DtMovPer.Rows.Clear(); DtMovPer.AcceptChanges();
            Dtf = new DataTable();
            Dtf = Ds.Tables[Zallelio.Tablas.MovPersonal.ToString()];
            Db.LlenaCeroNuloTodo(ref Dtf);
            D = Db.CamposEquiv(false, Zallelio.Tablas.MovPersonal.ToString());
            for (int i = 0; i < Dtf.Rows.Count; i++)// se llena en Dt con los Doct y la varibale en IDBC las llave
            {
                dw = DtMovPer.NewRow();
                foreach (KeyValuePair<string, string> Enum in D)
                {
                    Dias[0] = new DateTime(1900, 1, 1);

                    if (Enum.Value == "Movdesde" || Enum.Value == "Movhasta")
                    {
                        DateTime.TryParse(Dtf.Rows[i][Enum.Key].ToString().Trim(), out Dias[0]);
                        dw[Enum.Value] = Dias[0];
                    }
                    else
                    {
                        dw[Enum.Value] = Dtf.Rows[i][Enum.Key].ToString().Trim();
                    }
                }
                DtMovPer.Rows.Add(dw);
            }

            // The dataset receives its own copy, so DtMovPer stays independent of Dse and can be
            // cleared and refilled by later calls.
            DataTable DtS = DtMovPer.Copy();
            DtS.TableName = Zallelio.Tablas.MovPersonal.ToString();
            Dse.Tables.Add(DtS);

            return Dse;
        }
        
        
        /// <summary>
        /// Fills Dts with the variable rows of the whole period and DtPers with the matching
        /// personnel, and adds a Nombre column (surnames first) to Dts. With dbf true both come
        /// from DsDbfConv, which TransfDbfSql must have filled first. Otherwise Dts comes from SQL
        /// and DtPers from Per.RecuperaToda. With SoloUnCc true, only Ruts whose personnel row has
        /// cost centre Ccosto are kept.
        /// </summary>
        public void RecuperaTodos(bool SoloUnCc, int Ccosto,bool dbf)
        {
            DataRow[] dr;
            if (dbf == true)
            {
                Dts = DsDbfConv.Tables[Tablas.PerVariable.ToString()];
                // The column is added to the DsDbfConv table itself, so that shared table gains
                // the Nombre column.
                Dts.Columns.Add("Nombre", typeof(string)).SetOrdinal(0);
                DtPers = DsDbfConv.Tables[Tablas.Personal.ToString()];
                if (SoloUnCc == true)
                {
                    DataView dw = new DataView(DtPers);
                    // Keeps only the personnel rows whose CcCodigo equals Ccosto.
                    dw.RowFilter = "CcCodigo=" + Ccosto.ToString();
                    DtPers = dw.ToTable();
                    for (int i = 0; i < Dts.Rows.Count; i++)
                    {
                        dr = DtPers.Select("Rut=" + Dts.Rows[i]["Rut"].ToString());
                        if (dr.Length == 0)
                        {
                            // Rows marked no are dropped by the RowFilter below. ToTable then
                            // makes Dts a new table that no longer belongs to DsDbfConv.
                            Dts.Rows[i]["Nombre"] = "no";
                        }
                        else
                        {
                            Dts.Rows[i]["Nombre"] = " "; //Esto es para que se deje de ser null
                            //y no tire error en la dataview
                        }
                    }
                    dw = new DataView(Dts);
                    dw.RowFilter = "Nombre <>'no'";
                    Dts = dw.ToTable();
                }
                for (int i = 0; i < Dts.Rows.Count; i++)
                {
                    dr = DtPers.Select("Rut=" + Dts.Rows[i]["Rut"].ToString());
                    if (dr.Length > 0)
                    {
                        Dts.Rows[i]["Nombre"] = dr[0]["ApPat"].ToString().Trim() + " " + dr[0]["ApMat"].ToString().Trim()
                            + " " + dr[0]["Nombres"].ToString().Trim();
                    }
                }

            }
            else
            {
                were(false, false);
                ClassBaseDatos Db = new ClassBaseDatos();
                // UnSoloRut is false, so every Rut of the period is read.
                Dts = Db.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla +Were);
                Dts.Columns.Add("Nombre", typeof(string)).SetOrdinal(0);
                if (SoloUnCc == false)
                {
                    Per.RecuperaToda(false, 0); DtPers = Per.DtToda_;
                }
                else
                {
                    Per.RecuperaToda(true, Ccosto); DtPers = Per.DtToda_;
                    for (int i = 0; i < Dts.Rows.Count; i++)
                    {
                        dr = DtPers.Select("Rut=" + Dts.Rows[i]["Rut"].ToString());
                        if (dr.Length == 0)
                        {
                            Dts.Rows[i]["Nombre"] = "no";
                        }
                        else
                        {
                            Dts.Rows[i]["Nombre"] = " "; //Esto es para que se deje de null
                            //y no tire error en la dataview
                        }
                    }
                    DataView dw = new DataView(Dts);
                    dw.RowFilter = "Nombre <>'no'";
                    Dts = dw.ToTable();
                }
                // Dtp is the list just loaded into Per, filtered to Ccosto when SoloUnCc is true,
                // so names are found only for the Ruts that were kept.
                DataTable Dtp = Per.DtToda_;
                // Runs before the name loop, so the numeric columns of Dts are settled before
                // callers read them.
                Db.LlenaCeroNuloTodo(ref Dts);
                for (int i = 0; i < Dts.Rows.Count; i++)
                {
                    dr = Dtp.Select("Rut=" + Dts.Rows[i]["Rut"].ToString());
                    if (dr.Length>0)
                    {
                        Dts.Rows[i]["Nombre"] = dr[0]["ApPat"].ToString().Trim() + " " + dr[0]["ApMat"].ToString().Trim()
                            + " " + dr[0]["Nombres"].ToString().Trim();
                    }                  
                }
            }
        }

        /// <summary>
        /// Reads the month's DBF files into a dataset with tables named Personal, PerVariable,
        /// HaberesyDescVar, HaberesyDesc and MovPersonal, and keeps it in DsDbf. The payroll-book
        /// name comes from su.NombreLibro. The personnel, earnings and movement file names replace
        /// its first character with P, H and M and keep the next seven characters, so the book name
        /// needs at least eight characters or Substring throws.
        /// </summary>
        public DataSet RecuperaDbf()

        {
            Subruti su = new Subruti();
        string[] File = new string[4] { "", "", "", "" };
        File[1] = su.NombreLibro(Zallelio.Libros.Sueldos.ToString(), PerMes.ToString(), PerAño.ToString());
        File[0] = "P" + File[1].Substring(1, 7);//File[0]=Libro de personal
        File[2]="H"+File[1].Substring(1,7); //File[2]=Libro HabyDesc
        File[3] = "M" + File[1].Substring(1, 7); //File[3]=Libro Mov.Personal
        // These tables are read through ConexionDbf with fixed filters before the existence check.
        // They are what the method returns when the month's personnel file is missing.
        DataTable Dtp = su.Tabla("PCODMMAA", " WHERE MRUT=5 order by MCENCO ", Zallelio.ClassParametros.ConexionDbf);
        DataTable Dts = su.Tabla("DCODMMAA", " WHERE DARUT=5", Zallelio.ClassParametros.ConexionDbf);
        DataTable DtH = su.Tabla("HD", " WHERE HDCODIG=9898989", Zallelio.ClassParametros.ConexionDbf);
        DataTable DtHd = su.Tabla("HDCODAA", "", Zallelio.ClassParametros.ConexionDbf);
        DataTable Dtm = su.Tabla("MOVPERS", "", Zallelio.ClassParametros.ConexionDbf);

        // Only the personnel file's existence is checked. When it exists, the other three month
        // files are read from the client connection without their own check, and HaberesyDesc
        // switches to HABDESC.
        if (su.ExisteArchivo(false, File[0]))
        {
            Dtp= su.Tabla(File[0], " order by MCENCO ", Zallelio.ClassParametros.ConexionCliente);
            Dts = su.Tabla(File[1], "", Zallelio.ClassParametros.ConexionCliente);
            DtH = su.Tabla(File[2], "", Zallelio.ClassParametros.ConexionCliente);
            DtHd = su.Tabla("HABDESC", "", Zallelio.ClassParametros.ConexionDbf);
            Dtm = su.Tabla(File[3], "", Zallelio.ClassParametros.ConexionCliente);
        }
        Dtp.TableName = Zallelio.Tablas.Personal.ToString();
        Dts.TableName = Zallelio.Tablas.PerVariable.ToString();
        DtH.TableName=Zallelio.Tablas.HaberesyDescVar.ToString();
        DtHd.TableName=Zallelio.Tablas.HaberesyDesc.ToString();
        Dtm.TableName = Zallelio.Tablas.MovPersonal.ToString();
        // The listed columns go through su.LlenaCeroNulo with 0 before the dataset is returned.
        // TraspasaDesdeOfired later converts several of them with Convert.ToInt32, which throws on
        // empty text.
        su.LlenaCeroNulo( new string[]{"HDMONEDA"}, 0, ref DtH, true);                                             
        su.LlenaCeroNulo(new string[] {"DAOTRO1","DAHRSEXT", "DAHRSEX1","DAHRSEX2",
    "DABONOT", "DFAMRET", "DAANTIT","DAINDEM","DAVACAC"}, 0, ref Dts,true);
        DataSet ds = new DataSet();
        ds.Tables.Add(Dtp); ds.Tables.Add(Dts); ds.Tables.Add(DtH);ds.Tables.Add(DtHd);ds.Tables.Add(Dtm);
        DsDbf = ds;
        return ds;

        }

        /// <summary>
        /// SQL counterpart of RecuperaDbf. Returns Personal sorted by CcCodigo, PerVariable,
        /// HaberesyDescVar and HaberesyDesc for the current period, with no MovPersonal table. It
        /// reloads Dts, DtPers, DtHabDesc and DtOtHd along the way and renames those field tables
        /// in place.
        /// </summary>
        public DataSet RecuperaSisco()
        {
            RecuperaTodos(false, 0, false);//Recupera Malla, Dts,DtPers
            ClassHaberesyDescuentos HD = new ClassHaberesyDescuentos();
            DtHabDesc = HD.RecuperaTabla(false);
            ClassOtrosHd DO = new ClassOtrosHd();
            DO.PerEmpresa_ = PerEmpresa; DO.PerMes_ = PerMes; DO.PerAño_ = PerAño_;
            DtOtHd=DO.RecuperaTabla();
            Subruti su= new Subruti();
            DataView dw = new DataView(DtPers);
            dw.Sort = "CcCodigo asc";
            // The sorted copy is returned, so DtPers keeps its own order.
            DataTable Dtp = dw.ToTable();

            Dtp.TableName = Zallelio.Tablas.Personal.ToString();
            Dts.TableName = Zallelio.Tablas.PerVariable.ToString();
            DtOtHd.TableName = Zallelio.Tablas.HaberesyDescVar.ToString();
            DtHabDesc.TableName = Zallelio.Tablas.HaberesyDesc.ToString();

            su.LlenaCeroNulo(new string[] { "HdMoneda" }, 0, ref DtOtHd, true);
            su.LlenaCeroNulo(new string[] {"OtrosI","Horasextra", "hora100","HorasAtr",
            "Bonos", "FamRet", "Anticipos","Indemn","Vacaciones"}, 0, ref Dts, true);
            DataSet ds = new DataSet();
            ds.Tables.Add(Dtp); ds.Tables.Add(Dts); ds.Tables.Add(DtOtHd);ds.Tables.Add(DtHabDesc);          
            return ds;
        }
        /// <summary>
        /// Copies every row of the DBF payroll book into SQL. Each row's values are placed in the
        /// input fields, and GrabaParam inserts or updates the row for that Rut in the current
        /// period. DADSTRAT maps to DiasTrab, DAHRSEXT to Horasextra, DAHRSEX1 to hora100, DAHRSEX2
        /// to HorasAtr, DAHRSEX3 and DAHRSEX4 to the Sunday hours, and DAOTRO1 to Desahucio. After
        /// the loop the fields hold the last row.
        /// </summary>
        public void TraspasaDesdeOfired(bool Todos, string Tbl)
        {
            DataSet Ds = RecuperaDbf();
            DataTable dt = Ds.Tables[Zallelio.Tablas.PerVariable.ToString()];
            Subruti su=new Subruti();
            su.LlenaCeroNulo(new string[] { "DADSTRAT", "DAHRSEXT", "DAHRSEX1","DAHRSEX2",
            "DAHRSEX3", "DAHRSEX4"}, 0, ref dt, true);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                OtrosI = 0;
                Rut = System.Convert.ToInt32(dt.Rows[i]["DARUT"].ToString());
                DiasTrab = System.Convert.ToDouble(dt.Rows[i]["DADSTRAT"].ToString());
                Horasextra = System.Convert.ToDouble(dt.Rows[i]["DAHRSEXT"].ToString());
                hora100 = System.Convert.ToDouble(dt.Rows[i]["DAHRSEX1"].ToString());
                HorasAtr = System.Convert.ToDouble(dt.Rows[i]["DAHRSEX2"].ToString());
                Bonos = System.Convert.ToInt32(dt.Rows[i]["DABONOT"].ToString());
                // DAOTROT is read with TryParse, so a missing or non-numeric value gives 0 instead
                // of an exception.
                Int32.TryParse(dt.Rows[i]["DAOTROT"].ToString(), out OtrosI);
                FamRet = System.Convert.ToInt32(dt.Rows[i]["DFAMRET"].ToString());
                Anticipos = System.Convert.ToInt32(dt.Rows[i]["DAANTIT"].ToString());
                Indemn = System.Convert.ToInt32(dt.Rows[i]["DAINDEM"].ToString());
                Vacaciones = System.Convert.ToInt32(dt.Rows[i]["DAVACAC"].ToString());
                Desahucio = System.Convert.ToInt32(dt.Rows[i]["DAOTRO1"].ToString());
                HorasDgo = System.Convert.ToDouble(dt.Rows[i]["DAHRSEX3"].ToString());
                HorasExDgo = System.Convert.ToDouble(dt.Rows[i]["DAHRSEX4"].ToString());
                GrabaParam();
            }
        }

        /// <summary>
        /// Returns the input columns of every Rut in the period, with a Nombre column in front.
        /// Names come from Per.DtToda_ as last loaded; a Rut missing from that list keeps a null
        /// Nombre. DtPers is also pointed at that same list.
        /// </summary>
        public DataTable RecuperaParaDvar()
        {
            were(false, false);
            ClassBaseDatos Db = new ClassBaseDatos();
            DataTable Dt = Db.TablaConFiltro(Tabla, "SELECT Rut,DiasTrab,Horasextra,hora100,HorasAtr,HorasDgo,HorasExDgo,Bonos,FamRet,Anticipos,Indemn,Vacaciones,Desahucio FROM " + Tabla + Were);
            Dt.Columns.Add("Nombre", typeof(string)).SetOrdinal(0);
            DtPers = Per.DtToda_;
            DataTable DtMae = Per.DtToda_;
            DataRow[] dr;
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                dr = DtMae.Select("Rut=" + Dt.Rows[i]["Rut"].ToString());
                if (dr.Length>0)
                {
                    Dt.Rows[i]["Nombre"] = dr[0]["ApPat"].ToString().Trim() + " " + dr[0]["ApMat"].ToString().Trim()
                        + " " + dr[0]["Nombres"].ToString().Trim();
                }
                
            }
            return Dt;
        }
        /// <summary>
        /// Adds up the stored results of the current Rut for every period from Desde to Hasta
        /// inclusive, each given as {month, year}. Tot[0] sums TotImpon, Tot[1] sums HEnormal,
        /// HE100 and HrsExDgo, and Tot[2] is the summed DiasTrab. A period without a row adds
        /// nothing. PerMes and PerAño are set through the fields, not the properties, so Per is not
        /// reloaded, and both are restored before returning.
        /// </summary>
        public Int64[] UltimosTresMeses(int[] Desde,int[] Hasta)
        {
            int Mes = PerMes, Año = PerAño; Int64[] Apago = new Int64[5];Int64[] Tot= new Int64[3];
            double[] Dias = new double[2];
            Subruti su=new Subruti();
            DataTable Dt = new DataTable();
            // Each end becomes an integer made of the year text followed by su.mesp of the month.
            // The loop reads one period at a time until the value built from Desde exceeds h.
            int d=System.Convert.ToInt32(Desde[1].ToString() + su.mesp(Desde[0])), h = System.Convert.ToInt32(Hasta[1].ToString() + su.mesp(Hasta[0]));
            while (d <= h)
            {
                Dt = new DataTable();
                PerMes=Desde[0];PerAño=Desde[1];
                // RecuperaRut uses the PerMes and PerAño just set, so each pass reads a different
                // period for the same Rut.
                Dt = RecuperaRut();
                Apago = new Int64[5];
                if (Dt.Rows.Count > 0)
                {
                    Int64.TryParse(Dt.Rows[0]["TotImpon"].ToString(), out Apago[0]);
                    Int64.TryParse(Dt.Rows[0]["HEnormal"].ToString(), out Apago[1]);
                    Int64.TryParse(Dt.Rows[0]["HE100"].ToString(), out Apago[2]);
                    Int64.TryParse(Dt.Rows[0]["HrsExDgo"].ToString(), out Apago[3]);
                    double.TryParse(Dt.Rows[0]["DiasTrab"].ToString(), out Dias[0]);
                    Tot[0] = Tot[0] + Apago[0];
                    Tot[1] = Tot[1] + Apago[1] + Apago[2] + Apago[3];
                    Dias[1] = Dias[1] + Dias[0];

                }
                // su.MesSiguiente returns the following {month, year}, and d is rebuilt from it
                // for the loop test.
                Desde = su.MesSiguiente(Desde[0].ToString(), Desde[1].ToString());
                d=System.Convert.ToInt32(Desde[1].ToString() + su.mesp(Desde[0]));
            }
            PerMes = Mes; PerAño = Año;
            // Days are summed as doubles and truncated only at the end: 22.5 plus 21.5 gives 44.
            Tot[2] = (Int64)Dias[1];
            return Tot;
        }
        /// <summary>
        /// True when the current period has no variable rows for any Rut.
        /// </summary>
        public bool Vacio()
        {
            bool Vacio = false;
            DataTable Dt = RecuperaParaDvar();
            if (Dt.Rows.Count == 0)
            {
                Vacio = true;
            }
            return Vacio;
        }
        /// <summary>
        /// Builds the WHERE text for the current key, stores it in Were and also returns it. With
        /// Limpio true, Were is cleared instead. The numbers go straight into the text: PerEmpresa
        /// 7, PerMes 3 and Rut 11 give ' WHERE PerEmpresa=7 AND PerMes=3 AND PerAño=' followed by
        /// the year and ' AND Rut=11'. Without UnSoloRut the Rut part is left out.
        /// </summary>
        private string were(bool Limpio,bool UnSoloRut)
        {
            StringBuilder sb = new StringBuilder("");
            if (Limpio == true)
            {
                Were = "";
            }

            else
            {
                sb = new StringBuilder(" WHERE PerEmpresa=" + PerEmpresa.ToString());
                sb.Append(" AND PerMes="+PerMes.ToString()+" AND PerAño="+PerAño.ToString());
                if (UnSoloRut==true)
                {
                    sb.Append(" AND Rut="+Rut.ToString());
                }
                Were=sb.ToString();
            }
            return Were;
        }
        /// <summary>
        /// Chooses between INSERT and UPDATE by counting the rows that match the current key. For
        /// an update, Were keeps the key clause so that only this row changes. For an insert, Were
        /// becomes empty. The chosen mode is stored in InsUpd and also returned.
        /// </summary>
        private string ExisteRegistro()
        {
            ClassBaseDatos DB = new ClassBaseDatos();

            if (DB.ExisteRegistro("SELECT COUNT(Rut) FROM " + Tabla + were(false, true)))
            {
                InsUpd = Zallelio.TipoGrabacion.UPDATE.ToString();
                Were = were(false, true);
            }
            else
            {
                InsUpd = Zallelio.TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            return InsUpd;
        }
        /// <summary>
        /// Computes the whole payslip of the current Rut and saves it. CargaParametros must already
        /// have run for the period, and the input fields must hold this Rut's values. The steps
        /// follow a fixed order because later ones read earlier results: pay items, TotImpon, the
        /// capped bases, allowances, contributions, health, the tax base, the tax and finally net
        /// pay. Returns false and saves nothing when the Rut has no personnel record.
        /// </summary>
        private bool Calculo()
        {
            ClassMovPer Mv = new ClassMovPer();
            Mv.PerEmpresa_ = PerEmpresa;
            Mv.PerMes_ = PerMes;
            Mv.PerAño_ = PerAño;
            Mv.Rut_ = Rut;

            ClassBaseDatos bat = new ClassBaseDatos();
            // Loads this Rut's other earnings and deductions into DtOtHd and its movements into
            // DtMovPer, from SQL.
            CargaDatosRut(false);

            DataRow[] dz = Per.DtToda_.Select("Rut=" + Rut.ToString());
            if (dz.Length == 0) return false; // datos del mes sin ficha de personal: no hay que calcular

            Per.P_Rut = Rut;
            // Dtz keeps the personnel row for PactadoIsap, which reads its PactadoCodigo and
            // PactadoVAlor columns.
            DataTable Dtz = dz.CopyToDataTable();
            Per.Cargadatos(dz.CopyToDataTable(), 0);
            // Must come after Per is loaded. It recomputes this Rut's proportional items from
            // DiasTrab and the period values, then replaces DtOtHd with the refreshed rows.
            PropHd();
            /**************************************
             *Se calcula el Haber SueldoDesde l RM*
             *************************************/
            Sueldo = 0;
            // Pay types 1, 3 and 4 are monthly amounts prorated by days: P_Sueldo 600000 with
            // UltimoDia 30 and DiasTrab 15 gives 300000. DiasTrab at or above UltimoDia pays the
            // full amount. A type outside 1 to 4 leaves Sueldo at 0.
            if (Per.P_TipoSueldo == 1 || Per.P_TipoSueldo == 3 || Per.P_TipoSueldo == 4)
            {
                if (DiasTrab < UltimoDia)
                {
                    Sueldo = System.Convert.ToInt32(Math.Round(System.Convert.ToDouble(Per.P_Sueldo) /
                            System.Convert.ToDouble(UltimoDia) * (System.Convert.ToDouble(DiasTrab)), 0));
                }
                else
                {
                    Sueldo = Per.P_Sueldo;
                }
            }
            else if (Per.P_TipoSueldo == 2) //es sueldo por día
            {
                // Daily pay is the rate times days, truncated: 20000 times 22.5 days gives 450000.
                Sueldo = (int)(Per.P_Sueldo * DiasTrab);
            }
            /**************************************
            *Se calcula  HRS atraso *
            *************************************/
            Hatraso = 0;

            //Calculo de Horas trabajadas no remuneradas en DGO 30%
            //Antes se dividia por 200 horas, pero existen contratos qu han pasado a 180 horas en el pais(Ej:contrato x horas
            //en el depto de Impuestos Internos

            Hatraso = 0; HEnormal = 0; HE100 = 0; HrsDgo = 0; HrsExDgo = 0;
            // For monthly pay one hour is base / 30 * 28 / 180. The base is the larger of
            // IngMinimo and P_Sueldo, with Bonos and OtrosI added when CalHe50 is not 1. For
            // P_Sueldo 540000 above IngMinimo one hour is 2800, so 10 Sunday hours give 2800 * 10
            // * 0.3 = 8400, and 2 extra Sunday hours give 2800 * 1.3 * 1.5 * 2 = 10920.
            if (Per.P_TipoSueldo == 1 || Per.P_TipoSueldo == 3 || Per.P_TipoSueldo == 4)
            {


                if (HorasDgo > 0) //Hrs Trab DGO
                {
                    if (CalHe50 == 1) //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        //El 0.3, se coloca por si es que la proporcion cambia ,son las Hrs que se reconocen+los sueldos minimo

                        if (IngMinimo > Per.P_Sueldo)
                            HrsDgo = (int)Math.Round((IngMinimo / 30d * 28 / 180 * HorasDgo) * 0.3, 0);
                        else
                            HrsDgo = (int)Math.Round((Per.P_Sueldo / 30d * 28 / 180 * HorasDgo) * 0.3, 0);
                    }
                    else //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo > Per.P_Sueldo + Bonos + OtrosI)
                            HrsDgo = (int)Math.Round((IngMinimo / 30d * 28 / 180 * HorasDgo) * 0.3, 0);
                        else
                            HrsDgo = (int)Math.Round((((double)Per.P_Sueldo + (double)Bonos + (double)OtrosI) / 30 * 28 / 180 * HorasDgo) * 0.3, 0);
                    }
                }
                if (HorasExDgo > 0) //Hrs Ext trab DGO
                {
                    if (CalHe50 == 1) //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        //El 0.3, se coloca por si es que la proporcion cambia ,son las Hrs que se reconocen+los sueldos minimo

                        if (IngMinimo > Per.P_Sueldo)
                            HrsExDgo = (int)Math.Round((IngMinimo / 30d * 28 / 180)* 1.3*1.5 * HorasExDgo, 0);
                        else
                            HrsExDgo = (int)Math.Round((Per.P_Sueldo / 30d * 28 / 180)* 1.3 * 1.5 * HorasExDgo, 0);
                    }
                    else //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo > Per.P_Sueldo + Bonos + OtrosI)
                            HrsExDgo = (int)Math.Round((IngMinimo / 30d * 28 / 180)*1.3 *1.5* HorasExDgo, 0);
                        else
                            HrsExDgo = (int)Math.Round((((double)Per.P_Sueldo + (double)Bonos + (double)OtrosI) / 30 * 28 / 180) *1.3* 1.5 * HorasExDgo, 0);
                    }
                }
                // Late hours use P_Sueldo alone, without the IngMinimo floor or the company
                // switch: 3 hours at the 2800 rate above give 8400.
                if (HorasAtr > 0) //Hrs Atraso
                {
                    //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                    //en el depto de Impuestos Internos
                    Hatraso = System.Convert.ToInt32(Math.Round((Per.P_Sueldo / 30d * 28 / 180) * HorasAtr, 0));
                }
                // 50% overtime multiplies the monthly base by FactorHe[0] for each hour, with the
                // same floor and switch logic as the Sunday hours.
                if (Horasextra > 0) //Horas extras
                {
                    if (CalHe50 == 1) //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo > Per.P_Sueldo)
                            HEnormal = (int)Math.Round(((IngMinimo * FactorHe[0]) * Horasextra), 0);
                        else
                            HEnormal = (int)Math.Round(((Per.P_Sueldo * FactorHe[0]) * Horasextra), 0);
                    }
                    else //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo > Per.P_Sueldo + Bonos + OtrosI)
                            HEnormal = (int)Math.Round(((IngMinimo * FactorHe[0]) * Horasextra), 0);
                        else
                            HEnormal = (int)Math.Round((((double)Per.P_Sueldo + (double)Bonos + (double)OtrosI) * FactorHe[0]) * Horasextra, 0);
                    }
                   

                }

                // 100% overtime works the same way with FactorHe[1], but follows CalHe100 instead
                // of CalHe50.
                if (hora100 > 0) //Horas 100%
                {
                    if (CalHe100 == 1) //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        if (IngMinimo > Per.P_Sueldo)
                            HE100 = (int)Math.Round(((IngMinimo * FactorHe[1]) * hora100), 0);
                        else
                            HE100 = (int)Math.Round(((Per.P_Sueldo * FactorHe[1]) * hora100), 0);
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                    }
                    else //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        if (IngMinimo > Per.P_Sueldo + Bonos + OtrosI)
                            HE100 = (int)Math.Round(((IngMinimo * FactorHe[1]) * hora100), 0);
                        else
                            HE100 = (int)Math.Round((((double)Per.P_Sueldo + (double)Bonos + (double)OtrosI) * FactorHe[1]) * hora100, 0);
                    }
                }
            }
            else if (Per.P_TipoSueldo == 2)
            {
                // Here P_Sueldo is a day rate, so it is scaled by UltimoDia before the 28/180
                // step. A rate of 20000 with UltimoDia 30 gives 20000 * 30 / 30 * 28 / 180, about
                // 3111 per hour.
                if (HorasAtr > 0) //Hrs Atraso
                {
                    //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                    //en el depto de Impuestos Internos
                    Hatraso = System.Convert.ToInt32(Math.Round((double)Per.P_Sueldo * (double)UltimoDia / 30 * 28 / 180 * HorasAtr, 0));
                }
                // For daily pay the IngMinimo floor is turned into a day amount (IngMinimo / 30d)
                // to compare with the rate, and the daily factors FactorHe[2] and FactorHe[3]
                // apply.
                if (Horasextra > 0) //Horas extras
                {
                    if (CalHe50 == 1) //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo / 30d > Per.P_Sueldo)
                            HEnormal = (int)Math.Round((IngMinimo / 30d * FactorHe[2] * Horasextra), 0);
                        else
                            HEnormal = (int)Math.Round((Per.P_Sueldo * FactorHe[2] * Horasextra), 0);
                    }
                    else //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo / 30d > Per.P_Sueldo + Bonos + OtrosI)
                            HEnormal = (int)Math.Round((IngMinimo / 30d * FactorHe[2] * Horasextra), 0);
                        else
                            HEnormal = (int)Math.Round((((double)Per.P_Sueldo + (double)Bonos + (double)OtrosI) * FactorHe[2] * Horasextra), 0);
                    }
                }

                if (hora100 > 0) //Horas 100%
                {
                    if (CalHe100 == 1) //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo / 30d > Per.P_Sueldo)
                            HE100 = (int)Math.Round((IngMinimo / 30d * FactorHe[3] * hora100), 0);
                        else
                            HE100 = (int)Math.Round((Per.P_Sueldo * FactorHe[3] * hora100), 0);
                    }
                    else //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        //Antes se dividia por 200 horas, pero existen contratos q han pasado a 180 horas en el pais(Ej:contrato x horas
                        //en el depto de Impuestos Internos
                        if (IngMinimo / 30d > Per.P_Sueldo + Bonos + OtrosI)
                            HE100 = (int)Math.Round((IngMinimo / 30d * FactorHe[3] * hora100), 0);
                        else
                            HE100 = (int)Math.Round((((double)Per.P_Sueldo + (double)Bonos + (double)OtrosI) * FactorHe[3] * hora100), 0);
                    }
                }

            }
            //Carga de otros haberes y descuentos
            OtHdImp = 0; OtHdNiTr = 0; OtHdNiNt = 0; OtDescHd = 0;
            // HdTipo 1 adds to OtHdImp and HdTipo 3 to OtDescHd. HdTipo 2 goes to OtHdNiTr when
            // its code is marked HdTributable in DtHabDesc, and to OtHdNiNt otherwise, including
            // codes missing from DtHabDesc. Other types are ignored. HdMonto goes through
            // Convert.ToInt32, so a blank or decimal amount throws.
            for (int j = 0; j < DtOtHd.Rows.Count; j++)
            {
                switch (DtOtHd.Rows[j]["HdTipo"].ToString())
                {
                    case "1":
                        OtHdImp = OtHdImp + System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString());
                        break;
                    case "2":
                        DataRow[] ds = DtHabDesc.Select("HdCodigo=" + DtOtHd.Rows[j]["HdCodigo"].ToString());
                        if (ds.Length > 0)
                        {
                            if (bat.DevBooleano(ds, 0, "HdTributable") == true)
                            {
                                OtHdNiTr = OtHdNiTr + System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString());
                            }
                            else
                            {
                                OtHdNiNt = OtHdNiNt + System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString());
                            }
                        }
                        else
                        {
                            OtHdNiNt = OtHdNiNt + System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString());
                        }
                        break;
                    case "3":
                        OtDescHd = OtDescHd + System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString());
                        break;
                }
            }
            /***************************************************************************
            *Calculo de Incentivo
            *************************************** ************************************/
            Gratif = 0;
            //Tipo de Gratificacion 1=Vale proporcional,Si es 1 divide entre 12 lo que es el sueldo base ,tope Imm.
            //por 0,25 del sueldo proporcional-Ocupa el parametro CalGrat de Maestro empresa
            //Tipo de Gratificacion 2=,Legal Proporcional a Meses,
            //Tipo de Gratificacion 3=,Sin Gratificacion y Convenido
            switch (Per.P_GratiTipo)
            {
                // Type 1 is a quarter of pay, capped at TopesPesos[CTopegrat], which is IngMinimo
                // * 4.75 / 12. With IngMinimo 300000 the cap is 118750, so Sueldo 400000 gives
                // 100000 and Sueldo 600000 gives the cap. When CalGr is not 1, the quarter is
                // taken of Sueldo plus overtime, Bonos, OtrosI and OtHdImp.
                case 1:
                    if (CalGr == 1) //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        if (Sueldo * 0.25 > TopesPesos[CTopegrat])
                        {
                            Gratif = (int)TopesPesos[CTopegrat];
                        }
                        else
                        {
                            Gratif = System.Convert.ToInt32(Sueldo * 0.25);
                        }
                    }
                    else //Si es falso el parametro de calculo se imputa a una base imponible
                    {
                        if ((Sueldo + HEnormal + HE100 + Bonos + OtrosI + OtHdImp) * 0.25 > TopesPesos[CTopegrat])
                        {
                            Gratif = (int)TopesPesos[CTopegrat];
                        }
                        else
                        {
                            Gratif = System.Convert.ToInt32((Sueldo + HEnormal + HE100 + Bonos + OtrosI + OtHdImp) * 0.25);
                        }
                    }
                    break;
                // Type 3 prorates the fixed P_GratiValor over UltimoDia by DiasTrab.
                // Convert.ToInt32 rounds this result, while most other amounts here are truncated
                // with (int).
                case 3:
                    /*****Tipo de Gratificacion 3=Sin Gratificacion y Convenido
                 *Se debe ingresar como haber Bono a calcular ********/
                    Gratif = System.Convert.ToInt32((double)Per.P_GratiValor / UltimoDia * DiasTrab);
                    break;
                case 2:
                    /*****Tipo de Gratificacion 2=Legal Proporcional a Meses
                 *Se debe ingresar como haber Bono a calcular ********/
                    Gratif = 0;
                    break;
            }

            /***************************************************************************
            *Calculo de Colacion y Movilizacion es proporcional a los días de movilización
            *************************************** ************************************/
            Colacion = 0; Movilizacion = 0;
            // Lunch and transport are prorated and truncated: 30000 over UltimoDia 30 for 20 days
            // gives 20000. Pay type 3 receives neither.
            if (Per.P_TipoSueldo != 3) //Si no es sueldo a trato 
            {
                Colacion = (int)(((double)Per.P_Colacion / UltimoDia) * DiasTrab);
                Movilizacion = (int)(((double)Per.P_Movilizacion / UltimoDia) * DiasTrab);
            }
            else //Si no es sueldo a trato 
            {
                Colacion = 0; Movilizacion = 0;
            }

            //Colocar Inicio de Contrato en MovPersonal solo es para que aparezca en los papeles
            if (Per.P_FInicio.Year == PerAño && Per.P_FInicio.Month == PerMes)
            {
                // For a contract that starts in this period, a movement is saved: type 1, or type
                // 7 with the end date when P_ContratoCodigo is not 1. DtMovPer is then replaced by
                // the reloaded rows, so the license count and PactadoIsap below already see it.
                Mv.RecuperaRut(false);
                Mv.Movdesde_ = Per.P_FInicio;
                Mv.Movtipo_ = 1;
                if (Per.P_ContratoCodigo != 1)//Si es a plazo fijo, se pone en termino de contrato
                {
                    Mv.Movtipo_ = 7;
                    Mv.Movhasta_ = Per.P_FechaTermino;
                }
                Mv.Graba();
                Mv.RecuperaRut(false);
                DtMovPer = Mv.MvDts_;
            }

            /*************************************************
             * Calculo del Ganado Imponible
             ***********************************************/
            TotImpon= Sueldo + HEnormal + HE100 + Gratif +  HrsDgo + HrsExDgo + Bonos 
                + OtrosI +   OtHdImp;

            /****************************************
             *ImponAfp
             ****************************************/
            ImponAfp = 0;
            // AFP codes 15, 50, 70 and 71 use the TopesPesos[CTopeRegAnt] cap, and every other
            // code uses TopesPesos[CTopeAfp]. ImponAfp is TotImpon up to that cap: TotImpon
            // 3000000 with a 2400000 cap gives 2400000.
            if (Per.P_AfpCod == 15 || Per.P_AfpCod == 50 || Per.P_AfpCod == 70 || Per.P_AfpCod == 71)
            {
                if (TopesPesos[CTopeRegAnt] > TotImpon) { ImponAfp = TotImpon; }
                else { ImponAfp = (int)TopesPesos[CTopeRegAnt]; }
            }
            else
            {
                if (TopesPesos[CTopeAfp] > TotImpon) { ImponAfp = TotImpon; }
                else { ImponAfp = (int)TopesPesos[CTopeAfp]; }
            }
            /*************************************************
             * Calculo del Ganado No Imponible
             ***********************************************/
            int Gtmp = 0;
            // Licencia must be known before TramoAfam, which adds it to DiasTrab when deciding
            // whether to prorate.
            Licencia = Licencias();
            AsigFam = 0;
            // A positive Per.CfSueldo_ replaces TotImpon as the income used to pick the allowance
            // bracket.
            if (Per.CfSueldo_ > 0) { Gtmp = Per.CfSueldo_; }
            else { Gtmp = TotImpon; }
            if (Per.P_CfNormal > 0 || Per.P_CfInvalida > 0 || Per.p_CfMaternal > 0)  //Si es que tengo cargas
            {
                AsigFam = TramoAfam(Gtmp);
            }
            else
            {
                AsigFam = 0;
            }

            // FamRet is folded into AsigFam here, and VerLiq splits it back out as its own line.
            AsigFam = AsigFam + FamRet;
            DepConv = Per.DepConvenido_;
            TotalGan = TotImpon + Movilizacion + Colacion + AsigFam + OtHdNiNt + OtHdNiTr
                + Indemn +  Vacaciones +Desahucio;

            /*************************************************
             * Calculo de Seguro de Desempleo y ViajesLejanos
             ***********************************************/
            Apv = 0;
            // ApvTipo 1 is a peso amount, 2 is an amount in UF converted with Uf (2 UF at 30000
            // gives 60000), and 3 is a percentage of ImponAfp. Results are truncated, and any
            // other type gives 0.
            if (Per.ApvTipo_ > 0)
            {
                switch (Per.ApvTipo_)
                {
                    case 1:
                        Apv = (int)Per.ApvValor_;
                        break;
                    case 2:
                        Apv = (int)(Per.ApvValor_ * Uf);
                        break;
                    case 3:
                        Apv = (int)(ImponAfp * Per.ApvValor_ / (double)100);
                        break;
                }
            }
            else
            {
                Apv = 0;
            }

          
            /*************************************************
             * Calculo del Imponible de Seguro de Desempleo
             ***********************************************/

            Gtmp = 0;
            // Gtmp is the pay for license days. It is added to the unemployment-insurance and
            // invalidity bases but not to TotImpon. Example: monthly P_Sueldo 600000, UltimoDia
            // 30, 5 days, gratification type 1 and IngMinimo 300000 give 118750 / 30 * 5 = 19791,
            // which is below the cap of 600000 / 30 * 5 * 0.25 = 25000. Adding the 100000 for the
            // days gives Gtmp = 119791.
            if (Licencia > 0)
            {
                // With daily pay the rate is multiplied by the license days directly, and the
                // gratification share is capped at a quarter of that amount.
                if (Per.P_TipoSueldo == 2)
                {
                    if (Per.P_GratiTipo == 1) //Proporcion de parte veinticinco
                    {
                        Gtmp = (int)(((double)IngMinimo * 4.75 / 12) / UltimoDia * Licencia);
                        if (Gtmp > (int)((double)Per.P_Sueldo * Licencia * 0.25))
                        {
                            Gtmp = (int)((double)Per.P_Sueldo * Licencia * 0.25);
                        }
                    }
                    else if (Per.P_GratiTipo == 3)
                    {
                        Gtmp = (int)((double)Per.P_GratiValor / UltimoDia * Licencia);
                    }

                    Gtmp = Gtmp + (Per.P_Sueldo * Licencia);
                }
                else
                {
                    if (Per.P_GratiTipo == 1) //Proporcion de parte veinticinco
                    {
                        Gtmp = (int)(((double)IngMinimo * 4.75 / 12) / UltimoDia * Licencia);
                        if (Gtmp > (int)((double)Per.P_Sueldo / UltimoDia * Licencia * 0.25))
                        {
                            Gtmp = (int)((double)Per.P_Sueldo / UltimoDia * Licencia * 0.25);
                        }
                    }
                    else if (Per.P_GratiTipo == 3)
                    {
                        Gtmp = (int)((double)Per.P_GratiValor / UltimoDia * Licencia);
                    }

                    Gtmp = Gtmp + (int)((double)Per.P_Sueldo / UltimoDia * Licencia);
                }
            }

            //**Calculo Segundo Imponible                   
            ImponSc = 0; ScApEmpl = 0; ScApTrab = 0;
            // With P_ContratoCodigo 1, the worker pays 0.006 of TotImpon (capped, license pay not
            // included) and the employer pays 0.024 of ImponSc; ImponSc and TotImpon of 1000000
            // give 24000 and 6000. With SegCes11Años only the employer pays, at 0.008. Other
            // contract codes charge the employer 0.03 and the worker nothing.
            if (Per.P_ContratoCodigo == 1)
            {
                if (TotImpon + Gtmp > TopesPesos[CTopeSc])
                {
                    ImponSc = (int)TopesPesos[CTopeSc];
                }
                else
                {
                    ImponSc = TotImpon + Gtmp;
                }

                //Calculo del cargo trabajador y cargo empleador de Seguro de Desempleo*/
                if (Per.SegCesantia_ == true)
                {
                    if (Per.SegCes11Años_ == true)
                    {
                        ScApEmpl = (int)Math.Round((double)ImponSc * 0.008, 0);
                    }
                    else
                    {
                        if (TotImpon > TopesPesos[CTopeSc])
                        {
                            ScApTrab = (int)Math.Round((double)TopesPesos[CTopeSc] * 0.006, 0);
                        }
                        else
                        {
                            ScApTrab = (int)Math.Round((double)TotImpon * 0.006, 0);

                        }
                        ScApEmpl = (int)Math.Round((double)ImponSc * 0.024, 0);
                    }
                }
                else
                {
                    ScApEmpl = 0;
                    ScApTrab = 0;
                }
            }
            else
            {
                if (TotImpon + Gtmp > TopesPesos[CTopeSc])
                {
                    ImponSc = (int)TopesPesos[CTopeSc];
                }
                else
                {
                    ImponSc = TotImpon + Gtmp;
                }
                //Calculo del cargo trabajador y cargo empleador de Seguro de Desempleo*/
                if (Per.SegCesantia_ == true)
                {
                    if (Per.SegCes11Años_ == true)
                    {
                        ScApEmpl = (int)Math.Round((double)ImponSc * 0.008, 0);
                    }
                    else
                    {
                        ScApTrab = 0;
                        ScApEmpl = (int)Math.Round((double)ImponSc * 0.03, 0);
                    }
                }
                else
                {
                    ScApEmpl = 0;
                    ScApTrab = 0;
                }
            }
            /*************************************************
             * Calculo de Imponible de Invalidez
             ***********************************************/
            ImponInd = 0;
            // Uses the same cap choice as ImponAfp, but applied to TotImpon plus the license pay
            // Gtmp.
            if (Per.P_AfpCod == 15 || Per.P_AfpCod == 50 || Per.P_AfpCod == 70 || Per.P_AfpCod == 71)
            {
                if (TotImpon + Gtmp > TopesPesos[CTopeRegAnt])
                {
                    ImponInd = (int)TopesPesos[CTopeRegAnt];
                }
                else
                {
                    ImponInd = TotImpon + Gtmp;
                }
            }
            else
            {
                if (TotImpon + Gtmp > TopesPesos[CTopeAfp])
                {
                    ImponInd = (int)TopesPesos[CTopeAfp];
                }
                else
                {
                    ImponInd = TotImpon + Gtmp;
                }
            }
            /*************************************************
             * Calculo del a AFP y su Invalidez y
             * Se revisa si es jubilado continuidad
             ***********************************************/
            PorcAfp = AfpPorc(false);
            PorcInv = AfpPorc(true);
            // The rates come from DtAfp for the employee's code, or 0 when the code is missing.
            // Outside codes 15, 50, 70 and 71, and when Jubilado_ is not 2, Afp, the invalidity
            // premium on ImponInd and the voluntary AfpAhorro all apply; otherwise only Afp is
            // charged. ImponAfp 800000 at a total rate of 11 gives Afp 88000.
            Afp = 0; Sinvalidez = 0; AfpAhorro = 0;

            if (Per.P_AfpCod != 15 && Per.P_AfpCod != 50 && Per.P_AfpCod != 70 && Per.P_AfpCod != 71 && Per.Jubilado_ != 2)
            {
                Afp = (int)Math.Round((double)(ImponAfp) * (double)(PorcAfp / 100), 0);
                Sinvalidez = (int)Math.Round((double)ImponInd * (double)(PorcInv / 100), 0);
                if (Per.AfpAhorro_ > 0)
                {
                    AfpAhorro = Per.AfpAhorro_;
                }
            }
            else
            {
                Afp = (int)(Math.Round((double)(ImponAfp) * (double)(PorcAfp / 100), 0));
            }

            /*************************************************
             * Calculo del Adicional y aisapre=fnsa
             ***********************************************/
            Pactado = 0;
            Isapre = 0;
            // The agreed plan amount from PactadoIsap is compared with 7% of ImponAfp. For
            // PactadoCodigo below 3 the larger one is charged: ImponAfp 1000000 and Pactado 60000
            // give 70000. Codes 3 and 4 already include the 7% inside PactadoIsap, so Pactado is
            // charged as it is. Isapre code 15 pays exactly 7%.
            if (Per.P_IsCodigo != 15)//la jubilada no paga A.I
            {
                //*Calculo del Pactado
                Pactado = PactadoIsap(DtMovPer, Dtz.Rows[0], ImponAfp);
                if (Per.P_PactadoCodigo < 3)
                {
                    if ((int)(ImponAfp * 0.07) > Pactado)//se intercambian, se hace lo contrario porq en sisco el pactado de la planilla 
                    //se selecciono el 134 y el imponible no llegó
                    {
                        Isapre = (int)Math.Round((double)(ImponAfp * 0.07), 0);
                    }
                    else
                    {
                        Isapre = Pactado;
                    }
                }
                else
                {
                    Isapre = Pactado;
                }
            }
            else
            {
                /******************************
                 Es pensionada DL3501*
                 ****************************/
                Isapre = (int)Math.Round((double)(ImponAfp * 0.07), 0);
            }

            /*************************************************
             * Calculo del Impto Unico,Se calcula sin nacionalidad,gratif.legal
             * colacion,bonificaciones,viaticos;asignacion familiar
             ***********************************************/
             //**Revision con cesantia
            Gtmp = TotImpon - Afp - ScApTrab;


            //**Revision con Pactado o Cotizacion obligatoria
            if (Isapre > TopesPesos[CTopeSalud])
            {
                // The tax base is TotImpon minus Afp and ScApTrab, minus health capped at
                // TopesPesos[CTopeSalud], minus APV capped at TopesPesos[CTopeApv], plus OtHdNiTr.
                // TotImpon 1000000, Afp 100000, ScApTrab 6000, Isapre 70000 and no APV or OtHdNiTr
                // give 824000.
                Gtmp = Gtmp - (int)TopesPesos[CTopeSalud];
            }
            else
            {
                Gtmp = Gtmp - Isapre;
            }
            //**Revision Apv o Apv Voluntario
            if (Apv > TopesPesos[CTopeApv])
            {
                Gtmp = Gtmp - (int)TopesPesos[CTopeApv];
            }
            else
            {
                Gtmp = Gtmp - Apv;
            }

            //**Se descuenta lo que no es tributable 
            Gtmp = Gtmp + OtHdNiTr;
            /*************************************************
             * Calculo de Grtificacion Zona Norte
             ***********************************************/
            GratiZona = 0;
            // Per.GratZona_ equal to 2 uses the north percentage and cap; any value above 2 uses
            // the south ones; 1 or less adds nothing. A base of 1000000 at 40% gives 400000, cut
            // down to the cap when the cap is lower. The zone amount then leaves the tax base.
            if (Per.GratZona_ > 1)
            {
                if (Per.GratZona_ == 2)
                {
                    if ((int)(Gtmp * PorcZonaNorte / 100) < GratZonaNorteTope)
                        GratiZona = (int)((Gtmp * PorcZonaNorte / 100));
                    else
                        GratiZona = GratZonaNorteTope;
                }
                else
                {
                    if ((int)(Gtmp * PorcZonaSur / 100) < GratZonaSurTope)
                        GratiZona = (int)((Gtmp * PorcZonaSur / 100));
                    else
                        GratiZona = GratZonaSurTope;
                }
                Gtmp = Gtmp - GratiZona;
            }

            ImptoUnico = 0;
            // Finds the first bracket where IuDespePesos < Gtmp <= IuHastaPesos and computes
            // round(Gtmp * IuFactor - IuRebajaPesos). With 824000, factor 0.04 and rebate 30000
            // the tax is 2960. A base outside every bracket leaves the tax at 0.
            for (int j = 0; j < DtImptoU.Rows.Count; j++)
            {
                if ((Gtmp) > System.Convert.ToInt32(Convert.ToDouble(DtImptoU.Rows[j]["IuDespePesos"].ToString())) &&
                    Gtmp <= System.Convert.ToInt32(Convert.ToDouble(DtImptoU.Rows[j]["IuHastaPesos"].ToString())))
                {
                    ImptoUnico = (int)(Math.Round((Gtmp * (double)System.Convert.ToDouble(DtImptoU.Rows[j]["IuFactor"].ToString()) -
                        System.Convert.ToDouble(DtImptoU.Rows[j]["IuRebajaPesos"].ToString())), 0));
                    break;
                }
            }
            /*************************************************
             * Calculo de Total de Descuentos y los ha pagar
             ***********************************************/
            TotDesc = Afp + Isapre + ScApTrab + ImptoUnico + Hatraso +
                OtDescHd + OtrosDesc+ Prestamos + Apv + AfpAhorro;

            // Net pay can come out negative. OtrosDesc and Prestamos are part of TotDesc but are
            // not computed in this method; they keep whatever values the fields held.
            Apago = TotalGan - TotDesc - Anticipos;

            // Saving goes through ExisteRegistro, so the row is updated when this Rut already has
            // data for the period.
            GrabaCálculo();
            return true;
        }
        /// <summary>
        /// Loads the period parameters, then calculates either the current Rut, whose input fields
        /// must already be loaded, or every Rut that has a variable row in the period. Returns true
        /// in every case: a Rut without a personnel record is skipped, because the inner result is
        /// not checked.
        /// </summary>
        public bool Calculo(bool Todas)
        {
            bool bil=true;
            CargaParametros(false);
            if (Todas)
            {
                RecuperaTodos(false, 0, false);
                Per.RecuperaToda(false, 0);

                for (int i = 0; i < Dts.Rows.Count; i++)
                {
                    CargaDatos(Dts, i, Zallelio.ClassPersDatosVariables.TipoCarga.todos.ToString());//Solo es para los datos variables
                    Rut = System.Convert.ToInt32(Dts.Rows[i]["Rut"].ToString());
                    Calculo();
                }
            }
            else
            {
                Calculo();
            }
            return bil;
        }
        /// <summary>
        /// Looks up Per.P_AfpCod in DtAfp. Returns AfSeguroInvalidez when Invalidez is true,
        /// otherwise AfFondoPension plus AfComision, for example 10 plus 1.5 gives 11.5. Returns 0
        /// when the code is not in the table.
        /// </summary>
        public double AfpPorc(bool Invalidez)
        {
            double valor = 0;
            DataRow[] dr = DtAfp.Select("AfCodigo=" + Per.P_AfpCod);
            if (dr.Length > 0)
            {
                if (Invalidez == true)
                {
                    valor = System.Convert.ToDouble(dr[0]["AfSeguroInvalidez"].ToString());
                }
                else
                {
                    valor = Convert.ToDouble(dr[0]["AfFondoPension"].ToString()) + Convert.ToDouble(dr[0]["AfComision"].ToString());
                }
            }
            return valor;
        }
        /// <summary>
        /// Returns the agreed health amount in pesos for the current Rut, prorated by the days the
        /// plan applies. DiasPactado starts at UltimoDia and is reduced by this Rut's movements:
        /// types 1 and 7 by the days before Movdesde, type 2 ending this month by the days after
        /// Movhasta, and type 3 by its length. Pri shows whether a movement has already adjusted
        /// the count. CodPac 1 or less means pesos, 2 means UF, and 3 and 4 add 7% of Impon to
        /// pesos or UF.
        /// </summary>
        public int PactadoIsap(DataTable MovPer, DataRow Pers, int Impon)
        {
            int ImponTmp = 0;
            //*Calculo de dias cancelar pactado y el resto proporcional
            int DiasPactado = UltimoDia;
            bool Pri = true;
            TimeSpan ss;
            for (int j = 0; j < MovPer.Rows.Count; j++)
            {
                if (MovPer.Rows[j]["Rut"].ToString() == Rut.ToString()) //Este if se mantiene aqui para que no se meta en 
                //los demás registros del datatable
                {
                    //Inicio Contrato /Incorporac.Viaje/Fin Contrato
                    if (MovPer.Rows[j]["Movtipo"].ToString() == "1" || MovPer.Rows[j]["Movtipo"].ToString() == "7")
                    {
                        if (Pri == true)
                        {
                            // A start on day 11 with UltimoDia 30 leaves 30 - 10 = 20 days.
                            DiasPactado = UltimoDia - (System.Convert.ToDateTime(MovPer.Rows[j]["Movdesde"].ToString()).Day - 1);
                            Pri = false;
                        }
                        else
                        {
                            DiasPactado = DiasPactado - (System.Convert.ToDateTime(MovPer.Rows[j]["Movdesde"].ToString()).Day - 1);
                        }
                    }
                    else if (MovPer.Rows[j]["Movtipo"].ToString() == "2")
                    {
                        //Solo me interesa tomar el del mes corriente la cateogoria inasistencia**Codigo 2
                        if (System.Convert.ToDateTime(MovPer.Rows[j]["Movhasta"].ToString()).Month == PerMes)
                        {
                            if (Pri == true)
                            {
                                // On the first adjustment only the days up to Movhasta count, so
                                // an absence ending on day 12 leaves 12.
                                DiasPactado = System.Convert.ToDateTime(MovPer.Rows[j]["Movhasta"].ToString()).Day;
                                Pri = false;
                            }
                            else
                            {
                                DiasPactado = DiasPactado - (UltimoDia - System.Convert.ToDateTime(MovPer.Rows[j]["Movhasta"].ToString()).Day);
                            }
                        }
                    }
                    else if (MovPer.Rows[j]["Movtipo"].ToString() == "3") //Licencia medica
                    {
                        // The length includes both ends: day 10 to day 14 is 5 days. A license
                        // covering UltimoDia days or more sets the count to 0 and ends the loop.
                        ss = System.Convert.ToDateTime(MovPer.Rows[j]["Movhasta"]).AddDays(1) - System.Convert.ToDateTime(MovPer.Rows[j]["Movdesde"]);
                        if (ss.TotalDays > 0)
                        {
                            if (ss.TotalDays >= UltimoDia)
                            {
                                DiasPactado = 0;
                                break;
                            }
                            if (Pri == true)
                            {
                                DiasPactado = (int)(UltimoDia - ss.TotalDays);
                                Pri = false;
                            }
                            else
                            {
                                DiasPactado = DiasPactado - (int)ss.TotalDays;
                            }
                        }
                    }
                }
            }
            int CodPac = System.Convert.ToInt32(Pers["PactadoCodigo"].ToString());
            double ValPac = Convert.ToDouble(Pers["PactadoVAlor"].ToString());
            // Only a partial month is prorated: 20 days with code 2, 3 UF and Uf 30000 give
            // round(90000 / 30 * 20) = 60000. Zero or negative days give 0, a full month takes the
            // whole amount, and codes above 4 give 0.
            if (DiasPactado < UltimoDia || DiasPactado < 0)
            {
                if (DiasPactado > 0)
                {
                    if (CodPac <= 1)
                    {
                        // Code 1 or less truncates with (int), while codes 2 to 4 round.
                        ImponTmp = (int)((ValPac / (double)this.UltimoDia) * DiasPactado);// se calcula su respectiva proporcion
                    }
                    else if (CodPac == 2)
                    {
                        ImponTmp = (int)Math.Round(((ValPac * Uf) / UltimoDia) * (double)DiasPactado, 0);// se calcula su respectiva proporcion
                    }
                    else if (CodPac == 3)
                    {
                        ImponTmp = (int)Math.Round(Impon * 0.07 + ((ValPac / UltimoDia) * DiasPactado), 0);
                    }
                    else if (CodPac == 4)
                    {
                        ImponTmp = (int)Math.Round(Impon * 0.07 + (((ValPac * Uf) / UltimoDia)) * DiasPactado, 0);


                    }
                }
                else
                {
                    ImponTmp = 0;
                }
            }
            else
            {
                if (CodPac <= 1)
                {
                    ImponTmp = (int)ValPac;
                }
                else if (CodPac == 2)
                {
                    ImponTmp = (int)(ValPac * Uf);
                }
                else if (CodPac == 3)
                {
                    ImponTmp = (int)(Impon * 0.07 + ValPac);
                }
                else if (CodPac == 4)
                {
                    ImponTmp = (int)((Impon * 0.07) + (ValPac * Uf));
                }

            }
            return ImponTmp;
        }

        /// <summary>
        /// Takes the value of the first AfTramo row whose pesos range contains AfBase (0 when none
        /// does) and multiplies it by the weighted dependant count. Below 25 days worked plus
        /// license days, the result is prorated over UltimoDia: 2 normal dependants and 1 invalid
        /// dependant weigh 4, so a value of 10000 with 10 worked days and 5 license days gives 4 *
        /// 10000 / 30 * 15 = 20000.
        /// </summary>
        private int TramoAfam(int AfBase)
        {
            int Tot = 0; int valor = 0;
            int Car = Per.P_CfNormal + (Per.P_CfInvalida * 2) + Per.p_CfMaternal;//por 2 porq a las IMpedidos se les paga el doble.
            for (int i = 0; i <= AfTramo.GetLength(0) - 1; i++)
            {
                if (AfBase >= AfTramo[i, 1] && AfBase <= AfTramo[i, 2])
                {
                    valor = AfTramo[i, 3];
                    break;
                }
            }
            //Proporcional días solo se calcula si se trabajaron menos de 25 y se calcula proporcional
            if (DiasTrab + Licencia < 25)
            {
                Tot = (int)((double)Car * (double)valor / UltimoDia * (DiasTrab + Licencia));
            }
            else
            {
                Tot = (int)(Car * valor);
            }
            return Tot;
        }
        /// <summary>
        /// Total license days of the current Rut: every Movtipo 3 row of DtMovPer counted with both
        /// ends included. DtMovPer must already be loaded, or Select is called on null.
        /// </summary>
        private int Licencias()
        {
            int Tot = 0;
            DataRow[] dr = DtMovPer.Select("Movtipo=3");
            //Dejo esta cabecera para controlar otros movimientos
            if (dr.Length > 0)
            {
                for (int i = 0; i < dr.Length; i++)
                {
                    Tot = Tot + System.Convert.ToInt32(Licencias(System.Convert.ToDateTime(dr[i]["Movdesde"]), System.Convert.ToDateTime(dr[i]["Movhasta"]), true));
                }
            }
            return Tot;
        }

        /// <summary>
        /// Este metodo recibe un array de datarows con  las licencias
        /// y con el parametro dbf(true=Dbf)(false=SQL),para que mande los campos
        /// de MENUMOV.dbf si Dbf=true y los campos de Movpersonal.dbt si Dbf=false
        /// </summary>
        /// <param name="Dr"></param>
        /// <param name="Dbf"></param>
        /// <returns></returns>
        public Int64 Licencias(DataRow[] Dr, bool Dbf)
        {
            // Sums the inclusive days of the rows whose type column is 3; rows of other types add
            // nothing, so licenses of 3 and 5 days give 8. Convert.ToDateTime throws when a date
            // cell is empty.
            Int64 Tot = 0;
            string[] N = new string[3] { "", "", "" };
            if (Dbf)
            {
                N[0] = "MOVDES";
                N[1] = "MOVHAS";
                N[2] = "MOVTIP";
            }
            else
            {
                N[0] = "Movdesde";
                N[1] = "Movhasta";
                N[2] = "Movtipo";
            }

            if (Dr.Length > 0)
            {

                //Dejo esta cabecera para controlar otros movimientos
                for (int i = 0; i < Dr.Length; i++)
                {
                    {
                        if (Dr[i][N[2]].ToString() == "3") //licencias
                        {
                            Tot = Tot + Licencias(System.Convert.ToDateTime(Dr[i][N[0]]), System.Convert.ToDateTime(Dr[i][N[1]]), true);
                        }
                    }
                }
            }
            return Tot;
        }
        /// <summary>
        /// Este metodo recibe una fila de datarow y Dbf=true=>Campos de MOVPERS.DBF/si Dbf=false campos de Movpersonal.dbt
        /// </summary>
        /// <param name="Dr"></param>
        /// <param name="Dbf"></param>
        /// <returns></returns>
        public Int64 Licencias(DataRow Dr, bool Dbf)
        {
            // Single-row form with the same column choice. Returns 0 when the row is not a
            // license.
            Int64 Tot = 0;
            string[] N = new string[3] { "", "", "" };
            if (Dbf)
            {
                N[0] = "MOVDES";
                N[1] = "MOVHAS";
                N[2] = "MOVTIP";
            }
            else
            {
                N[0] = "Movdesde";
                N[1] = "Movhasta";
                N[2] = "Movtipo";
            }
                if (Dr[N[2]].ToString()=="3") //licencias
                {
                    Tot = Tot + Licencias(System.Convert.ToDateTime(Dr[N[0]]), System.Convert.ToDateTime(Dr[N[1]]), true);
                }    
            return Tot;
        }
        /// <summary>
        /// Counts calendar days with both ends included: day 3 to day 5 gives 2 + 1 = 3. An end one
        /// day before the start gives 0, and earlier ends give negative counts. The (int) cast
        /// drops any part-day difference. Dias false returns 0.
        /// </summary>
        public Int64 Licencias(DateTime FInicio, DateTime Ftermino, bool Dias)
        {
            Int64 Tot = 0;
            //Siempre vendrá con lso días de corrido 
            if (Dias == true)
            {
                TimeSpan D = new TimeSpan();
                D = Ftermino - FInicio;
                Tot = (int)D.TotalDays + 1;
            }
            return Tot;
        }
        /// <summary>
        /// ClassOtrosHd recomputes this Rut's proportional items from DiasTrab, Uf, UltimoDia,
        /// CodSc and the two DiasSc counts, and the refreshed rows then become DtOtHd. Uf,
        /// UltimoDia and CodSc must already be set by CargaParametros.
        /// </summary>
        private void PropHd()
        {
            ClassOtrosHd O = new ClassOtrosHd();

            O.PerAño_ = PerAño; O.PerMes_ = PerMes; O.PerEmpresa_ = PerEmpresa; O.Rut_ = Rut;
            O.CalculoProporcional(DiasTrab, Uf, UltimoDia, CodSc, new double[2] { DiasScHab, DiasScDgo });
            O.RecuperaDatosRut(false);
            DtOtHd = O.Dts_;

        }


        /// <summary>
        /// Loads every period-wide value that Calculo reads: company switches and UltimoDia, CCAF
        /// and mutual data, the fixed monthly values, the caps in UF and pesos, the allowance
        /// brackets, the personnel list, the overtime factors, and the lookup tables for earnings
        /// codes, AFP, Isapre and income tax. PerMes and PerAño must be set before calling.
        /// </summary>
        public void CargaParametros(bool Dbf)
        {
            Subruti su = new Subruti();

            ClassEmpresas Em=new ClassEmpresas();
            Em.EmRut_ = Zallelio.ClassParametros.RutCliente;
            Em.RecuperaDatos();
            DtMaep = Em.EmDt_;
            CalGr = Em.EmCalcGrat_;
            CalHe50 = Em.EmCalcHr50_;
            CalHe100 = Em.EmCalHr100_;
            MesLab = Em.EmMesLab_;
            //MesLab== Segun diferentes personas trabajan en un mes de 30,31,o antes los que trabajaban
            //mes calendario en planillas antiguas
            if (MesLab == 1) //Si es mas de un mes se ocupa 30 dias por el calculo dle IU y los días que trabaja
            {
                // With MesLab 1 every month counts as 30 days for prorations; otherwise the
                // month's calendar length is used.
                UltimoDia = 30;
            }
            else
            {
                UltimoDia = su.UltimoDia(PerMes, PerAño);//UltimoDia=los trabajados (depende si es mes calenadrio o corrido)
            }
            UltimoDiaMes = su.UltimoDia(PerMes, PerAño);//Todos los meses se ocupan de acuerdo al dia calendario
            AfCcaf = System.Convert.ToBoolean(Em.EmCcaf_);
            CodCcaf = new int[8];
            if (AfCcaf == true)
            {
                ClassCcaf C = new ClassCcaf();
                C.c_CfCodigo = Em.EmCcaf_;
                C.Recupera();

                // Slots 1 to 6 hold the values read by ClassCcaf. C.Recupera("") then loads the
                // list that becomes DtCcaf.
                CodCcaf[0] = Em.EmCcaf_; CodCcaf[1] = System.Convert.ToInt32(C.c_CfPrevired); CodCcaf[2] = System.Convert.ToInt32(C.c_CfCredito);
                CodCcaf[3] = System.Convert.ToInt32(C.c_CfDental); CodCcaf[4] = System.Convert.ToInt32(C.c_CfLeasing); CodCcaf[5] = System.Convert.ToInt32(C.c_CfSeguro);
                CodCcaf[6] = System.Convert.ToInt32(C.c_CfOtro);
                C.Recupera("");
                DtCcaf = C.c_CfCcafs;


            }
            AfMutual = System.Convert.ToBoolean(Em.EmMutual_);
            if (AfMutual == true)
            {
                ClassMutual M = new ClassMutual();
                M.c_MtCodigo = Em.EmMutual_;
                M.Recupera();

                CodMutual[0] = Em.EmMutual_; CodMutual[1] = System.Convert.ToInt32(M.c_MtPrevired);
                DtMutual = M.Recupera("");

            }
            // PorcMutual is taken from the company record whether or not AfMutual is true.
            PorcMutual = Em.EmAccTr_;

            // This local array hides the field until it is assigned back below.
            double[] TopesUf = new double[10];
            ClassDatosFijos D = new ClassDatosFijos();
            D.DfMes_ = PerMes; D.DfAno_ = PerAño;
            D.Recupera();
            PorcZonaNorte = D.DfGratZonaNorte_; PorcZonaSur = D.DfGratZonaSur_;
            GratZonaNorteTope = D.DfGratZonaNTope_; GratZonaSurTope = D.DfGratZonaSTope_;
            Uf = D.DfUf_; Utm = D.DfUtm_; CodSc = D.DfCodSemCorrida_;
            IngMinimo = D.DfIngMinimo_;
            TopesUf[CTopeAfp] = D.DfTopeImp_; TopesUf[CTopeAhorro] = D.DfTopeAhorro_;
            TopesUf[CTopeApv] = D.DfTopeApv_; TopesUf[CTopeRegAnt] = D.DfTopeRegAnt_;
            // The two zone slots of TopesUf receive the zone percentages. The zone caps in pesos
            // come straight from the fixed data further down.
            TopesUf[CTopeSc] = D.DfTopeImpSc_; TopesUf[CTopeGratZNorte] = D.DfGratZonaNorte_; TopesUf[CTopeGratZSur] = D.DfGratZonaSur_;
            TopesUf[CTopegrat] = 0; TopesUf[CTopeSalud] = 0;
            this.TopesUf = TopesUf;

            long[] TopesPesos = new long[10];
            // Each UF cap is converted with the period's Uf and rounded by Convert.ToInt64: 80 UF
            // at 30000 gives 2400000. The health cap is 7% of the AFP cap, 168000 in that example.
            // The gratification cap comes from IngMinimo alone.
            TopesPesos[CTopeAfp] = System.Convert.ToInt64(TopesUf[CTopeAfp] * Uf);
            TopesPesos[CTopeAhorro] = System.Convert.ToInt64(TopesUf[CTopeAhorro] * Uf);
            TopesPesos[CTopeApv] = System.Convert.ToInt64(TopesUf[CTopeApv] * Uf);
            TopesPesos[CTopeRegAnt] = System.Convert.ToInt64(TopesUf[CTopeRegAnt] * Uf);
            TopesPesos[CTopeSalud] = System.Convert.ToInt64(TopesUf[CTopeAfp] * Uf * 0.07);
            TopesPesos[CTopeApv] = System.Convert.ToInt64(TopesUf[CTopeApv] * Uf);
            TopesPesos[CTopeSc] = System.Convert.ToInt64(TopesUf[CTopeSc] * Uf);
            TopesPesos[CTopegrat] = System.Convert.ToInt64(System.Convert.ToDouble(IngMinimo) * 4.75 / 12);
            TopesPesos[CTopeGratZNorte] = D.DfGratZonaNTope_;
            TopesPesos[CTopeGratZSur] = D.DfGratZonaSTope_;
            this.TopesPesos = TopesPesos;
            ClassAsigFamiliar Fa = new ClassAsigFamiliar();
            Fa.AfAño_ = PerAño; Fa.AfMes_ = PerMes;Fa.RecuperaTabla();
            // One row per bracket, in the column order TramoAfam reads. Convert.ToInt32 throws on
            // blank or decimal text.
            int[,] AfTra = new int[Fa.AfDts_.Rows.Count, 4];
            for (int i = 0; i < Fa.AfDts_.Rows.Count; i++)
            {
                AfTra[i, 0] = System.Convert.ToInt32(Fa.AfDts_.Rows[i]["AfTramo"].ToString());
                AfTra[i, 1] = System.Convert.ToInt32(Fa.AfDts_.Rows[i]["AfDespePesos"].ToString());
                AfTra[i, 2] = System.Convert.ToInt32(Fa.AfDts_.Rows[i]["AfHastaPesos"].ToString());
                AfTra[i, 3] = System.Convert.ToInt32(Fa.AfDts_.Rows[i]["AfValor"].ToString());
            }
            AfTramo = AfTra;
            // Per is moved to this period and its full list reloaded, which Calculo and the name
            // lookups then read.
            Per.PerMes_ = PerMes; Per.PerAño_ = PerAño; Per.RecuperaToda(false, 0);
            double[] Fh = new double[] { 0, 0, 0, 0 };
            // The factor set switches at year 2005. Indexes 0 and 1 are used with monthly bases
            // and indexes 2 and 3 with daily rates.
            if (PerAño < 2005)
            {

               Fh = new double[] { 0.007292, 0.0097226, 0.15625, 0.208333 };

            }
            else
            {
               Fh = new double[] { 0.0077777, 0.0103702, 0.16667, 0.22223 };
            }
             FactorHe = Fh;
            /*********************
             * Grilla de Haber
             *****************/
            ClassHaberesyDescuentos Hd = new ClassHaberesyDescuentos();
            // Only the earnings-code table depends on Dbf; DtIsapre is requested with false.
            DtHabDesc = Hd.RecuperaTabla(Dbf);
            ClassAfp O = new ClassAfp();
            O.AfAño_ = PerAño; O.AfMes_ = PerMes;
            DtAfp = O.RecuperaTabla();
            ClassIsapre IS = new ClassIsapre();
            DtIsapre = IS.RecuperaTabla(false);
            ClassImpUnico IU = new ClassImpUnico();
            IU.IuMes_ = PerMes; IU.IuAño_ = PerAño;
            DtImptoU = IU.RecuperaTabla();

        }


        /// <summary>
        /// Loads the current Rut's other earnings and deductions into DtOtHd and its movements into
        /// DtMovPer. With Dbf true both are filtered from DsDbfConv, which must already hold the
        /// result of TransfDbfSql; otherwise they come from SQL.
        /// </summary>
        public void CargaDatosRut(bool Dbf)
        {
            ClassOtrosHd O = new ClassOtrosHd();
            O.PerAño_ = PerAño; O.PerMes_ = PerMes; O.PerEmpresa_ = PerEmpresa; O.Rut_ = Rut;
            if (Dbf)
            {
                //Este if es por si se esta trabajando con los datos del SQL y no del Dbf
                DataView D = new DataView(DsDbfConv.Tables[Tablas.HaberesyDescVar.ToString()]);
                D.RowFilter = "Rut=" + Rut.ToString();
                O.Dts_ = D.ToTable();
            }
            else
            {
                O.RecuperaDatosRut(false);
            }
            DtOtHd = O.Dts_;

            ClassMovPer Mv = new ClassMovPer();
            Mv.PerEmpresa_ = PerEmpresa; Mv.PerMes_ = PerMes; Mv.PerAño_ = PerAño; Mv.Rut_ = Rut;
            if (Dbf)
            {
                //Este if es por si se esta trabajando con los datos del SQL y no del Dbf
                DataView D = new DataView(DsDbfConv.Tables[Tablas.MovPersonal.ToString()]);
                D.RowFilter = "Rut=" + Rut.ToString();
                Mv.MvDts_ = D.ToTable();
            }
            else
            {
                Mv.RecuperaRut(false);
            }
            DtMovPer = Mv.MvDts_;

        }

        /// <summary>
        /// Builds the payslip as two DESC/VALOR tables, earnings and deductions, from the values
        /// currently in the fields. With ParaDatatable true, the days worked, TOTAL GANADO and A
        /// PAGO lines are added; with false, separator and blank lines are added. Amounts use the
        /// n0 format under the current culture. Zero amounts are left out, except base pay, AFP,
        /// health, TOTAL IMPONIBLE, TOTAL DESCUENTOS, Anticipos and the DtOtHd items.
        /// </summary>
        public DataSet VerLiq(bool ParaDatatable,bool Dbf)
        {
            Subruti su = new Subruti();

            int[] Tmp = new int[10];
            ClassOtrosHd O;
            O = new ClassOtrosHd();
            O.PerAño_ = PerAño; O.PerMes_ = PerMes; O.PerEmpresa_ = PerEmpresa; O.Rut_ = Rut;
            // DtOtHd is reloaded for this Rut on every call, from DBF or SQL as Dbf says, so the
            // item lines below show the stored rows.
            O.RecuperaDatosRut(Dbf);
            DtOtHd = O.Dts_;
            DataSet Ds = new DataSet();

            DataTable Hab = new DataTable();
            Hab.Columns.Add("DESC", typeof(string));
            Hab.Columns.Add("VALOR", typeof(string));
            DataTable Des = new DataTable();
            Des.Columns.Add("DESC", typeof(string));
            Des.Columns.Add("VALOR", typeof(string));

            if (ParaDatatable == true)
            {
                DataRow dw = Hab.NewRow();
                dw["DESC"] = "DIAS TRABAJADOS";
                dw["VALOR"] = System.Convert.ToDouble(DiasTrab).ToString("n1");
                Hab.Rows.Add(dw);
            }
            DataRow vd = Hab.NewRow();
            vd["DESC"] = "  SUELDO BASE";
            vd["VALOR"] = Sueldo.ToString("n0");
            Hab.Rows.Add(vd);
            
            if (Horasextra > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   HORAS EXTRAS 50% (" + Horasextra.ToString() + " Hrs)";
                vd["VALOR"] = HEnormal.ToString("n0");
                Hab.Rows.Add(vd);
            }
            if (hora100 > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   HORAS EXTRAS 100%( " + hora100.ToString() + " Hrs)";
                vd["VALOR"] = HE100.ToString("n0");
                Hab.Rows.Add(vd);
            }
            if (HrsDgo > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   HORAS TRAB DGO 30%( " + HorasDgo.ToString() + " Hrs)";
                vd["VALOR"] = HrsDgo.ToString("n0");
                Hab.Rows.Add(vd);
            }
            if (HrsExDgo > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   HORAS EXT.TRAB DGO 30%( " + HorasExDgo.ToString() + " Hrs)";
                vd["VALOR"] = HrsExDgo.ToString("n0");
                Hab.Rows.Add(vd);
            }

            if (Gratif > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   GRATIFICACION";
                vd["VALOR"] = Gratif.ToString("n0");
                Hab.Rows.Add(vd);
            }

            if (Bonos > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "BONO ";
                vd["VALOR"] = Bonos.ToString("n0");
                Hab.Rows.Add(vd);
            }
            if (OtrosI > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   OTROS IMPONIBLES";
                vd["VALOR"] = OtrosI.ToString("n0");
                Hab.Rows.Add(vd);
            }

            for (int j = 0; j < DtOtHd.Rows.Count; j++)
            {
                if (DtOtHd.Rows[j]["HdTipo"].ToString() == "1")
                {
                    // The description comes from DtHabDesc. An unknown code shows CODIGO NO
                    // EXISTE, but its amount is still listed.
                    DataRow[] dr = DtHabDesc.Select("HdCodigo=" + DtOtHd.Rows[j]["HdCodigo"]);
                    vd = Hab.NewRow();
                    if (dr.Length > 0)
                    {
                        vd["DESC"] = "   " + dr[0]["HdDescripcion"].ToString();
                    }
                    else
                    {
                        vd["DESC"] = "   CODIGO NO EXISTE";
                    }
                    vd["VALOR"] = System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString()).ToString("n0");
                    Hab.Rows.Add(vd);
                }
            }

            if (ParaDatatable == false)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "";
                vd["VALOR"] = "=============";
                Hab.Rows.Add(vd);
            }
            vd = Hab.NewRow();
            vd["DESC"] = "TOTAL IMPONIBLE";
            vd["VALOR"] = TotImpon.ToString("n0");
            Hab.Rows.Add(vd);
            if (ParaDatatable == false)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "";
                vd["VALOR"] = "";
                Hab.Rows.Add(vd);
            }

            if (Colacion > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "  COLACION  ";
                vd["VALOR"] = Colacion.ToString("n0");
                Hab.Rows.Add(vd);
            }
            if (AsigFam > 0)
            {
                // AsigFam already includes FamRet from Calculo, so a retroactive amount is split
                // out: AsigFam 30000 with FamRet 5000 shows 25000 and 5000.
                if (FamRet > 0)
                {
                    vd = Hab.NewRow();
                    vd["DESC"] = "   ASIG. FAMILIAR";
                    vd["VALOR"] = (AsigFam - FamRet).ToString("n0");
                    Hab.Rows.Add(vd);
                    vd = Hab.NewRow();
                    vd["DESC"] = "   FAMILIAR RETROACT.";
                    vd["VALOR"] = FamRet.ToString("n0");
                    Hab.Rows.Add(vd);
                }
                else
                {
                    vd = Hab.NewRow();
                    vd["DESC"] = "   ASIGNACION FAMILIAR";
                    vd["VALOR"] = AsigFam.ToString("n0");
                    Hab.Rows.Add(vd);
                }
            }
            if (Movilizacion > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   MOVILIZACION";
                vd["VALOR"] = Movilizacion.ToString("n0");
                Hab.Rows.Add(vd);
            }


            if (Vacaciones > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   VACACIONES";
                vd["VALOR"] = Vacaciones.ToString("n0");
                Hab.Rows.Add(vd);
            }
            if (Indemn > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   INEMNIZACION";
                vd["VALOR"] = Indemn.ToString("n0");
                Hab.Rows.Add(vd);
            }
            if (Desahucio > 0)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "   DESAHUCIO";
                vd["VALOR"] = Desahucio.ToString("n0");
                Hab.Rows.Add(vd);
            }

            for (int j = 0; j < DtOtHd.Rows.Count; j++)
            {
                if (DtOtHd.Rows[j]["HdTipo"].ToString() == "2")
                {
                    DataRow[] dr = DtHabDesc.Select("HdCodigo=" + DtOtHd.Rows[j]["HdCodigo"]);
                    vd = Hab.NewRow();
                    if (dr.Length > 0)
                    {
                        vd["DESC"] = "   " + dr[0]["HdDescripcion"].ToString();
                    }
                    else
                    {
                        vd["DESC"] = "   CODIGO NO EXISTE";
                    }
                    vd["VALOR"] = System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString()).ToString("n0");
                    Hab.Rows.Add(vd);
                }
            }
            if (ParaDatatable == false)
            {
                vd = Hab.NewRow();
                vd["DESC"] = "";
                vd["VALOR"] = "";
                Hab.Rows.Add(vd);
            }
            if (ParaDatatable == true)
            {
                if (TotalGan > 0)
                {
                    vd = Hab.NewRow();
                    vd["DESC"] = "TOTAL GANADO";
                    vd["VALOR"] = TotalGan.ToString("n0");
                    Hab.Rows.Add(vd);
                }
            }
            vd = Des.NewRow();
            vd["DESC"] = "  A.F.P.  ";
            vd["VALOR"] = Afp.ToString("n0");
            Des.Rows.Add(vd);
            vd = Des.NewRow();
            Tmp[0] = ImponAfp; Tmp[1] = Isapre; Tmp[2] = 0;

            // Health is split only when 7% of ImponAfp is below Isapre and the Isapre code is not
            // 15. ImponAfp 1000000 and Isapre 90000 show 70000 plus an additional 20000.
            if (Tmp[0] * 0.07 < Tmp[1]- Tmp[2])
            {
                if (Per.P_IsCodigo != 15)
                {
                    vd["DESC"] = "   SALUD 7%";
                    vd["VALOR"] = System.Convert.ToInt32(Math.Round((double)(Tmp[0] * 0.07), 0)).ToString("n0");
                    Des.Rows.Add(vd);
                    vd = Des.NewRow();
                    vd["DESC"] = "   ADIC. ISAPRE";
                    vd["VALOR"] = Convert.ToInt32(Tmp[1] - System.Convert.ToInt32(Math.Round((double)(Tmp[0] * 0.07), 0)) - Tmp[2]).ToString("n0");
                    Des.Rows.Add(vd);
                }
                else
                {
                    vd["DESC"] = "   SALUD";
                    vd["VALOR"] = Convert.ToInt32(Tmp[1] - Tmp[2]).ToString("n0");
                    Des.Rows.Add(vd);
                }
            }
            else
            {
                vd["DESC"] = "   SALUD";
                vd["VALOR"] = Convert.ToInt32(Tmp[1] - Tmp[2]).ToString("n0");
                Des.Rows.Add(vd);
            }

            if (Apv > 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "   A. P V.";
                vd["VALOR"] = Apv.ToString("n0");
                Des.Rows.Add(vd);
            }
            if (AfpAhorro > 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "   AHORRO AFP";
                vd["VALOR"] = AfpAhorro.ToString("n0");
                Des.Rows.Add(vd);
            }
            if (ScApTrab > 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "   SEGURO CESANTIA";
                vd["VALOR"] = ScApTrab.ToString("n0");
                Des.Rows.Add(vd);
            }

            if (ImptoUnico > 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "   IMPUESTO UNICO";
                vd["VALOR"] = ImptoUnico.ToString("n0");
                Des.Rows.Add(vd);
            }


            if (Prestamos > 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "PRESTAMO EMPRESA ";
                vd["VALOR"] = Prestamos.ToString("n0");
                Des.Rows.Add(vd);
            }

            if (Mercaderia > 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "   DESCTO MERCADERIAS";
                vd["VALOR"] = Mercaderia.ToString("n0");
                Des.Rows.Add(vd);
            }

            if (OtrosDesc > 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "   OTROS DESCUENTOS";
                vd["VALOR"] = OtrosDesc.ToString("n0");
                Des.Rows.Add(vd);
            }

            if (Hatraso != 0)
            {
                vd = Des.NewRow();
                vd["DESC"] = "   HORAS ATRASO (" + HorasAtr.ToString() + " Hrs)";
                vd["VALOR"] = Hatraso.ToString("n0");
                Des.Rows.Add(vd);
            }
            // OtDescHd is recomputed from the rows just reloaded, so the total further down
            // matches the deduction lines shown.
            OtDescHd = 0;
            for (int j = 0; j < DtOtHd.Rows.Count; j++)
            {
                if (DtOtHd.Rows[j]["HdTipo"].ToString() == "3")
                {
                    DataRow[] dr = DtHabDesc.Select("HdCodigo=" + DtOtHd.Rows[j]["HdCodigo"]);
                    vd = Des.NewRow();
                    if (dr.Length > 0)
                    {
                        // Instalment items (HdTiempo 2) show the description cut to 18 characters,
                        // followed by the two numbers O.Kcuotas returns for HdDesde, HdHasta and
                        // the period, printed as '3 / 12'.
                        if (DtOtHd.Rows[j]["HdTiempo"].ToString() == "2")
                        {
                            int[] Num = O.Kcuotas(System.Convert.ToInt32(DtOtHd.Rows[j]["HdDesde"].ToString()), System.Convert.ToInt32(DtOtHd.Rows[j]["HdHasta"].ToString()), PerMes, PerAño);
                            StringBuilder sb = new StringBuilder(dr[0]["HdDescripcion"].ToString().Trim());
                            if (sb.Length > 18)
                            {
                                sb.Remove(18, sb.Length - 18);
                            }
                            sb.Append(" " + Num[0].ToString() + " / " + Num[1].ToString());
                            vd["DESC"] = "  " + sb.ToString();
                        }
                        else
                        {
                            vd["DESC"] = "   " + dr[0]["HdDescripcion"].ToString();
                        }
                    }
                    else
                    {
                        vd["DESC"] = "   CODIGO NO EXISTE";
                    }
                    vd["VALOR"] = System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString()).ToString("n0");
                    Des.Rows.Add(vd);
                    OtDescHd = OtDescHd + System.Convert.ToInt32(DtOtHd.Rows[j]["HdMonto"].ToString());
                }
            }
            if (ParaDatatable == false)
            {
                vd = Des.NewRow();
                vd["DESC"] = "";
                vd["VALOR"] = "===============";
                Des.Rows.Add(vd);
            }
            vd = Des.NewRow();
            vd["DESC"] = "TOTAL DESCUENTOS";
            // Adds the same ten deductions as TotDesc in Calculo, using the OtDescHd just
            // recomputed.
            vd["VALOR"] = (Afp + Isapre + ScApTrab + ImptoUnico + OtDescHd + OtrosDesc
                 + Prestamos + Apv + AfpAhorro+Hatraso).ToString("n0");
            Des.Rows.Add(vd);

            if (ParaDatatable == false)
            {
                vd = Des.NewRow();
                vd["DESC"] = "";
                vd["VALOR"] = "";
                Des.Rows.Add(vd);
            }

            // Advances are listed after the deduction total and are not part of it, which matches
            // how Calculo derives Apago.
            vd = Des.NewRow();
            vd["DESC"] = "   ANTICIPOS";
            vd["VALOR"] = Anticipos.ToString("n0");
            Des.Rows.Add(vd);

            if (ParaDatatable == true)
            {
                vd = Des.NewRow();
                vd["DESC"] = "A PAGO  ";
                vd["VALOR"] = Apago.ToString("n0");
                Des.Rows.Add(vd);
            }

            Ds.Tables.Add(Hab); Ds.Tables.Add(Des);
            return Ds;
        }
        //METODO PARA LIQUIDACION POR CENTRO DE COSTO
        //SE IMPRIME TODOS SI todas es true o imprime 1 solo si es falso
        public DataSet VerLiqTodas(bool Todas, bool SoloUnCc,int Ccosto,bool Dbf)
        {
            // Builds the data for printing pay slips: LIQSUEL with earnings and deductions side by
            // side, plus the Personal, PerVariable, AFP, cost-centre, Isapre and company tables.
            // Todas true covers every Rut of the period (one cost centre when SoloUnCc is true);
            // false covers only the current Rut. The Rut that was current on entry is saved here
            // and restored at the end.
            int Rutp=Rut;
            Subruti su = new Subruti();
            DataTable LIQSUEL = new DataTable("LIQSUEL");
            LIQSUEL.Columns.Add("LIQRUT", typeof(Int32));
            LIQSUEL.Columns.Add("LIQCC", typeof(Int32));
            LIQSUEL.Columns.Add("LIQHABDES", typeof(string));
            LIQSUEL.Columns.Add("LIQHABMON", typeof(string));
            LIQSUEL.Columns.Add("LIQDESDES", typeof(string));
            LIQSUEL.Columns.Add("LIQDESMON", typeof(string));

            DataTable Mae=new DataTable(Zallelio.Tablas.Personal.ToString());
            DataTable Plla=new DataTable(Zallelio.Tablas.PerVariable.ToString());
            DataRow[] Drp;
            DataRow vd;
            DataSet d = new DataSet();
            if (Dbf)
            {
                // The conversion runs first because the DBF branches of RecuperaTodos and
                // CargaDatosRut read DsDbfConv.
                DsDbfConv = TransfDbfSql();
            }
            CargaParametros(Dbf);
            if (Todas==true)
            {
                RecuperaTodos(SoloUnCc, Ccosto, Dbf);
                // Copies are used, so the changes below to SegCesantiaCod and Direcion do not
                // reach Dts or DtPers.
                Plla = Dts.Copy();
                Mae = DtPers.Copy();
            }
            else
            {
                RecuperaDatos(Dbf);
                Plla = Dt.Copy();
                Mae = DtPer.Copy();
            }
            bool bo=false;
            for (int i = 0; i < Mae.Rows.Count; i++)
            {
                bo=false;
                // SegCesantiaCod is 1 when SegCesantia reads as true, and 0 otherwise, including
                // for empty or unparsable text.
                bool.TryParse(Mae.Rows[i]["SegCesantia"].ToString(),out bo);
                if (bo==true)
                {
                    Mae.Rows[i]["SegCesantiaCod"] = 1;
                }
                else
                {
                    Mae.Rows[i]["SegCesantiaCod"] = 0;
                }
            }
            
            for (int i = 0; i < Plla.Rows.Count; i++)
            {
                Drp = Mae.Select("Rut=" + Plla.Rows[i]["Rut"].ToString());
                // Row i's inputs and stored results are loaded first, so the Apago written into
                // Direcion below belongs to this row.
                CargaDatos(Plla,i,"todos");
                // When no personnel row matches, Per still holds the previous employee's data, and
                // LIQCC and VerLiq use that data.
                if (Drp.Length > 0)
                {
                    Per.P_Rut = System.Convert.ToInt32(Plla.Rows[i]["Rut"].ToString());
                    Per.Cargadatos(Drp.CopyToDataTable(), 0);
                    // Direcion in the copied Mae row is overwritten with su.Cantpal of the net
                    // pay; the stored personnel data is not changed.
                    Drp[0]["Direcion"] = su.Cantpal(System.Convert.ToInt64( Apago));              
                }            

                CargaDatosRut(Dbf);
                //Ojo esto puede variar segun lo que se ocupe para la liquidacion        
                d= VerLiq(false, Dbf);
                // k marks where this Rut's earnings lines start, so its deduction lines fill the
                // right-hand columns of those same rows. Extra rows are added when deductions
                // outnumber earnings: 12 earnings and 15 deductions give 15 rows, the last 3 with
                // empty earnings.
                int k = LIQSUEL.Rows.Count;
              for (int j = 0; j < d.Tables[0].Rows.Count; j++) //Hab
                {
                    vd = LIQSUEL.NewRow();
                    vd["LIQRUT"] = Rut;
                    vd["LIQCC"] = Per.P_CcCodigo;
                    vd["LIQHABDES"] = d.Tables[0].Rows[j]["DESC"].ToString();
                    vd["LIQHABMON"] = d.Tables[0].Rows[j]["VALOR"].ToString();
                    LIQSUEL.Rows.Add(vd);
                }


                for (int j = 0; j < d.Tables[1].Rows.Count; j++)
                {
                    if (k > LIQSUEL.Rows.Count - 1)
                    {
                        LIQSUEL.Rows.Add(Rut, Per.P_CcCodigo, "", "", "", "");
                    }
                    LIQSUEL.Rows[k]["LIQDESDES"] = d.Tables[1].Rows[j]["DESC"].ToString();
                    LIQSUEL.Rows[k]["LIQDESMON"] = d.Tables[1].Rows[j]["VALOR"].ToString();

                    k++;
                }
            }

            ClassBaseDatos D = new ClassBaseDatos();
            ClassCcosto cc = new ClassCcosto();
            DataTable Dtc=cc.RecuperaToda(Dbf);
            Dtc.TableName = Zallelio.Tablas.CentroCosto.ToString();

            ClassIsapre I = new ClassIsapre();
            I.IsMes_ = PerMes;I.IsAño_ = PerAño;
            DataTable Dti =I.RecuperaTabla(Dbf);
            Dti.TableName = Zallelio.Tablas.Isapre.ToString(); 

            ClassEmpresas E=new ClassEmpresas();
            E.EmRut_ = Zallelio.ClassParametros.RutCliente;
            E.RecuperaDatos();
            DataTable Dte = E.EmDt_;
            if (Dbf)
            {
                // On the DBF path the company row is created if missing, and the names are then
                // taken from the DBF company data.
                if (Dte.Rows.Count == 0)
                {
                    DataRow Dr = Dte.NewRow();
                    Dr["EmRut"] = E.EmRut_;Dr["EmDv"] = su.validarut(E.EmRut_);
                    Dte.Rows.Add(Dr);
                }
                E.RecuperaDatosDbf();
                Dte.Rows[0]["EmNombreRs"] = E.EmNombreRs_.Trim();
                Dte.Rows[0]["EmpMaterno"] = E.EmpMaterno_.Trim();
                Dte.Rows[0]["EmApPaterno"] =E.EmApPaterno_.Trim();
            }
            // The logo comes from the CLIENTES table when the client is listed there, otherwise
            // from su.ReucuperaLogo. Both write into row 0, so Dte must have a row at this point.
            DataTable DtL=su.Tabla("CLIENTES", " WHERE MAEPRUT=" + Zallelio.ClassParametros.RutCliente, Zallelio.ClassParametros.BaseDatosConexion);
            if (DtL.Rows.Count>0)
            {
                Dte.Rows[0]["EmClogo"] = DtL.Rows[0]["MAEPLOG"];
            }
            else
            {
                Dte.Rows[0]["EmClogo"] = su.ReucuperaLogo(Zallelio.ClassParametros.RutCliente.ToString());
            }
            Dte.TableName = Zallelio.Tablas.Empresas.ToString();

            ClassAfp Af = new ClassAfp();
            Af.AfMes_ = PerMes; Af.AfAño_ = PerAño;
            // Replaces the DtAfp field with the report version of the AFP table. Calculo(bool)
            // reloads DtAfp through CargaParametros.
            DtAfp= Af.RecuperaTabla(PerMes.ToString(), PerAño.ToString(),Dbf);
            DtAfp.TableName = Zallelio.Tablas.Afp.ToString();

            Plla.TableName = Zallelio.Tablas.PerVariable.ToString();

            // Plla's hora100 column is overwritten with license days for the report.
            CargaLicencias(ref Plla);

            Mae.TableName = Zallelio.Tablas.Personal.ToString();
          
            DataSet Ds = new DataSet();
            Ds.Tables.Add(LIQSUEL);
            Ds.Tables.Add(Mae);
            Ds.Tables.Add(Plla);
            Ds.Tables.Add(DtAfp);
            Ds.Tables.Add(Dtc);
            Ds.Tables.Add(Dti);    
            Ds.Tables.Add(Dte);     
            Per.P_Rut=Rutp;
            Rut=Rutp;
            // Restores the Rut that was current on entry and reloads its input fields from SQL.
            // The calculated fields keep the values of the last slip processed.
            RecuperaDatosVar();
            return Ds;
        }
        /// <summary>
        /// Writes each Rut's license days for the period into the hora100 column of the given
        /// table, or 0 when there are none, so the column no longer holds 100% overtime hours. The
        /// movements of the whole month come from ClassMovPer and are filtered by Rut and Movtipo
        /// 3.
        /// </summary>
        private void CargaLicencias(ref DataTable Dtvar)
        {
            ClassMovPer MP = new ClassMovPer();
            MP.PerEmpresa_=PerEmpresa;MP.PerMes_=PerMes;MP.PerAño_=PerAño;
            DataTable DTM = MP.RecuperaMes();
            for (int i = 0; i < Dtvar.Rows.Count; i++)
            {
                DataRow[] dr=DTM.Select("Movtipo=3 and Rut="+Dtvar.Rows[i]["Rut"].ToString());
                if (dr.Length>0)
                {
                    Dtvar.Rows[i]["hora100"]=Licencias(dr,false);
                }
                else
                {
                    Dtvar.Rows[i]["hora100"]=0;
                }
                
            }

        }
        private enum TipoCarga{DatosVar, Calculados, todos}
    }
}
