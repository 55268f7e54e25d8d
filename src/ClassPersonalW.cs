/*
 * Manages one worker's record for one company, month and year. It loads that record from the SQL
 * personnel table or from per-month P and D book files, saves and deletes it, carries the month's
 * staff forward from the previous month, and builds contract and settlement paragraphs from the
 * loaded fields. The constructor fixes the company and period, and with Rut those values make up
 * the WHERE clauses that were, DevuelveWere and WereCc build for the personnel and variables
 * tables. The load methods fill the private fields that Contrato, Finiquito1, ISqlStr and Graba
 * later read. ExisteRegistro leaves InsUpd and Were in shared fields for Graba to consume, and the
 * Ccaf region sums DTOTBAS per worker over several months to produce CSV or Excel output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;

namespace Zallelio
{
    /// <summary>
    /// Holds the data of one worker for the company and period given to the constructor. The
    /// private fields are the target of each load method and the source ISqlStr reads when saving,
    /// so loading another worker overwrites the values the previous load left behind.
    /// </summary>
    class ClassPersonalW
    {
        #region variables y porpiedades
        /// <summary>
        /// PerEmpresa, PerMes and PerAño, together with Rut, identify a personnel row. were and
        /// DevuelveWere paste them into WHERE text as plain numbers. TraspasoMesAnt temporarily
        /// moves PerMes and PerAño back one month and then restores them. PerCliente is only
        /// written out, as the first column in ISqlStr.
        /// </summary>
        private int PerCliente = 0;
        private int PerEmpresa = 0;
        private int PerMes = 0;
        private int PerAño = 0;
        private int Rut = 0;
        private string Dv = "";
        private string ApPat = "";
        private string ApMat = "";
        private string Nombres = "";
        /// <summary>
        /// 1 January 1900 is the value this class uses for a date that has not been loaded.
        /// Recupera resets FInicio, FNacim and FTermino to it, and it stays in place when a load
        /// finds no row.
        /// </summary>
        private DateTime FInicio = new DateTime(1900, 1, 1);
        private DateTime FNacim = new DateTime(1900, 1, 1);
        private DateTime FTermino = new DateTime(1900, 1, 1);
        /// <summary>
        /// Each code/name pair holds a lookup code and its display text. ISqlStr saves only the
        /// code, and CargaNombres refills the name from the lookup tables after Cargadatos, so a
        /// name set through a property is not persisted.
        /// </summary>
        private int CargoCodigo = 0;
        private string CargoNombre = "";
        private int CcCodigo = 0;
        private string CcNombre = "";
        private int EstadoCivilCodigo = 0;
        private int Sexo = 0;
        private string EstadoCivilNombre = "";
        /// <summary>
        /// Direcion, Numero and Oficina make up the worker address in Contrato. For example, "Calle
        /// A", "12", "" with Comuna "B" and Ciudad "C" gives "Calle A Nro. 12, B, C". RecuperaDbf
        /// sets Numero, Oficina, Celular and the commune and city codes to empty strings instead of
        /// reading them.
        /// </summary>
        private string Direcion = ""; 
        private string Numero="";
        private string Oficina="";
        /// <summary>
        /// These codes are text. CargaNombres looks up Comuna and Ciudad only when the matching
        /// code is non-blank; otherwise those names keep whatever text they already held.
        /// </summary>
        private string ComunaCod = "";
        private string CiudadCod = "";
        private string Comuna = "";
        private string Ciudad = "";
        private string Fono = "";
        private string Celular = "";
        /// <summary>
        /// ContratoCodigo steers Contrato: 3 selects the construction-work clauses, and 2 appends
        /// the FTermino end date to the duration clause. Descripcion's CONTRATO list maps 1, 2 and
        /// 3 to INDEFINIDO, PLAZO FIJO and OBRA.
        /// </summary>
        private int ContratoCodigo = 0; //temporal 
        private string ContratoNombre = "";  //temporal
        /// <summary>
        /// RecuperaDbf converts a nonzero MNACION to true and then sets NacionalNomb to "Chilena",
        /// or to an empty string when it is false. Cargadatos reads NacionalNomb from its own
        /// column instead.
        /// </summary>
        private bool Nacionalidad = true;
        private string NacionalNomb = "";
        /// <summary>
        /// When FomaPago is 3, Cargadatos forces a zero account type to 1, and RecuperaDbf turns a
        /// zero or unparsable payment form into 1. CtaBancaria is Int64 so that account numbers
        /// above Int32.MaxValue fit. RecuperaDbf keeps only the digits of MNUMCT, through
        /// DevSoloNumero, before it parses the number.
        /// </summary>
        private int FomaPago = 0;
        private int Banco = 0;
        private Int64 CtaBancaria = 0;
        private int TipoCtaBancaria = 0;
        /// <summary>
        /// Contrato prints TipoSueldoNom right after the base salary. The salary itself is shown
        /// with n0 grouping and also in words through Cantpal.
        /// </summary>
        private int TipoSueldo = 0;  // temporal combobox
        private string TipoSueldoNom = "";   // combobox
        private int Sueldo = 0;
        /// <summary>
        /// In Contrato, GratiTipo 2 leaves out the gratification sentence, 1 prints the 25 percent
        /// wording, and any other value prints GratiValor as a monthly amount.
        /// </summary>
        private int GratiTipo = 0;    // temporal  combobox
        private int GratiValor = 0;
        /// <summary>
        /// Contrato prints the transport and meal sentences only when the amount is above zero, so
        /// 0 or a negative value leaves them out.
        /// </summary>
        private int Movilizacion = 0;
        private int Colacion = 0;
        /// <summary>
        /// RecuperaDbf copies these counts from MCARGA, MCARGA1, MCARGA2 and MSUFAM. The SoloCargas
        /// filter in the Ccaf methods tests the same three MCARGA columns.
        /// </summary>
        private int CfNormal = 0;
        private int CfInvalida = 0;
        private int CfMaternal = 0;
        private int CfSueldo = 0;
        /// <summary>
        /// The DBF loaders map a source value of 2 to 3 and any other value to 1. Recupera defaults
        /// it to 1, and Cargadatos copies the stored value unchanged.
        /// </summary>
        private int Jubilado = 0;
        /// <summary>
        /// Contrato ends with a sentence naming AfpNom and IsaNombre. Both are filled only by
        /// CargaNombres, which Cargadatos calls, so they stay empty after a DBF-only load.
        /// </summary>
        private int AfpCod = 0;       // temporal combobox
        private string AfpNom = "";    // combobox
        private double AfpPorc = 0;
        private int IsaCodigo = 0;   // combobox
        private string IsaNombre = "";
        /// <summary>
        /// Descripcion's PACTADO list gives the text for codes 0 to 4. Recupera's defaults leave
        /// PactadoCodigo at 1.
        /// </summary>
        private int PactadoCodigo = 0;
        private double PactadoVAlor = 0;
        private string PactadoNombre = "";
        /// <summary>
        /// The DBF loaders set SegCesantia to true only when the stored value is 2, while
        /// Cargadatos goes through DevBooleano. CargaNombres resolves SegCesantiaNom from the same
        /// Afp table it uses for AfpNom.
        /// </summary>
        private bool SegCesantia = true;
        private int SegCesantiaCod = 0;
        private string SegCesantiaNom = "";
        private double SegCesantiaPorc = 0;
        private bool SegCes11Años = false;
        /// <summary>
        /// Both DBF loaders lower a positive ApvTipo by one, so a stored 2 becomes 1 and 0 stays 0.
        /// The value saved through ISqlStr is therefore one below the DBF value.
        /// </summary>
        private int ApvTipo = 0;
        private int ApvInstituc = 0;
        private double ApvValor = 0;
        private int DepConvenido = 0;
        private int GratZona = 0;
        private int AfpAhorro = 0;
        /// <summary>
        /// CargadatosDbf reads this only when the MSUEEMP column exists. RecuperaDbf adds an empty
        /// MSUEEMP column to books that lack it and passes it through LlenaCeroNulo with the other
        /// numeric columns.
        /// </summary>
        private bool SueEmpre = false; // para ordinarias y  extraordinarias de empresa

        /// <summary>
        /// These properties expose the fields with no checks or side effects. Setting a code
        /// property does not refresh its matching name; only CargaNombres does that.
        /// </summary>
        public int PerCliente_
        {
            set { PerCliente = value; }
            get { return PerCliente; }
        }
        public int PerEmpresa_
        {
            set { PerEmpresa = value; }
            get { return PerEmpresa; }
        }
        public int PerMes_
        {
            set { PerMes = value; }
            get { return PerMes; }
        }
        public int PerAño_
        {
            set { PerAño = value; }
            get { return PerAño; }
        }
        /// <summary>
        /// Rut is part of DevuelveWere and were(false, false), and Finiquito1 matches FINTRA
        /// against it. Set it before calling Recupera, Graba, Elimina or Finiquito1; Recupera does
        /// nothing while Rut is zero or negative.
        /// </summary>
        public int P_Rut
        {
            set { Rut = value; }
            get { return Rut; }
        }
        public string P_Div
        {
            set { Dv = value; }
            get { return Dv; }
        }
        public string P_ApMaterno
        {
            set { ApMat = value; }
            get { return ApMat; }
        }
        public string P_ApPaterno
        {
            set { ApPat = value; }
            get { return ApPat; }
        }
        public string P_Nombres
        {
            set { Nombres = value; }
            get { return Nombres; }
        }

        public bool P_Nacionalidad
        {
            set { Nacionalidad = value; }
            get { return Nacionalidad; }
        }
        public string NacionalNomb_
        {
            set { NacionalNomb = value; }
            get { return NacionalNomb; }
        }

        public int P_CargoCodigo
        {
            set { CargoCodigo = value; }
            get { return CargoCodigo; }
        }
        public string P_CargoNombre
        {
            set { CargoNombre = value; }
            get { return CargoNombre; }
        }
        public DateTime P_FInicio
        {
            set { FInicio = value; }
            get { return FInicio; }
        }
        public DateTime P_FechaTermino
        {
            set { FTermino = value; }
            get { return FTermino; }
        }
        public DateTime P_FNacimi
        {
            set { FNacim = value; }
            get { return FNacim; }
        }
        public int P_CcCodigo
        {
            set { CcCodigo = value; }
            get { return CcCodigo; }
        }
        public string P_CcNombre
        {
            set { CcNombre = value; }
            get { return CcNombre; }
        }

        public int P_EstCivilCod
        {
            set { EstadoCivilCodigo = value; }
            get { return EstadoCivilCodigo; }
        }
        public string P_EstCivilNombre
        {
            set { EstadoCivilNombre = value; }
            get { return EstadoCivilNombre; }
        }
        public int Sexo_
        {
            set { Sexo = value; }
            get { return Sexo; }
        }
        public string P_Direccion
        {
            set { Direcion = value; }
            get { return Direcion; }
        }
        public string Numero_
        {
            set { Numero = value; }
            get { return Numero; }
        }
        public string Oficina_
        {
            set { Oficina = value; }
            get { return Oficina; }
        }

        public string P_Fono
        {
            set { Fono = value; }
            get { return Fono; }
        }
        public string Celular_
        {
            set { Celular = value; }
            get { return Celular; }
        }

        public string P_Comuna
        {
            set { Comuna = value; }
            get { return Comuna; }
        }
        public string ComunaCod_
        {
            set { ComunaCod = value; }
            get { return ComunaCod; }
        }
        public string CiudadCod_
        {
            set { CiudadCod = value; }
            get { return CiudadCod; }
        }
        public string P_Ciudad
        {
            set { Ciudad = value; }
            get { return Ciudad; }
        }

        public int P_ContratoCodigo
        {
            set { ContratoCodigo = value; }
            get { return ContratoCodigo; }
        }
        public string P_ContratoNombre
        {
            set { ContratoNombre = value; }
            get { return ContratoNombre; }
        }
        public int FomaPago_
        {
            set { FomaPago = value; }
            get { return FomaPago; }
        }
        public int Banco_
        {
            set { Banco = value; }
            get { return Banco; }
        }
        /// <summary>
        /// Int64 holds account numbers longer than an int allows. Cargadatos and RecuperaDbf fill
        /// it with TryParse, which leaves 0 when the text does not parse.
        /// </summary>
        public Int64 CtaBancaria_
        {
            set { CtaBancaria = value; }
            get { return CtaBancaria; }
        }
        public int TipoCtaBancaria_
        {
            set { TipoCtaBancaria = value; }
            get { return TipoCtaBancaria; }
        }

        public int P_CfNormal
        {
            set { CfNormal = value; }
            get { return CfNormal; }
        }
        public int P_CfInvalida
        {
            set { CfInvalida = value; }
            get { return CfInvalida; }
        }
        public int p_CfMaternal
        {
            set { CfMaternal = value; }
            get { return CfMaternal; }
        }
        public int CfSueldo_
        {
            set { CfSueldo = value; }
            get { return CfSueldo; }
        }

        public int P_TipoSueldo
        {
            set { TipoSueldo = value; }
            get { return TipoSueldo; }
        }
        public string P_TipoSueldoNom
        {
            set { TipoSueldoNom = value; }
            get { return TipoSueldoNom; }
        }
        public int P_Sueldo
        {
            set { Sueldo = value; }
            get { return Sueldo; }
        }

        public int P_GratiTipo
        {
            set { GratiTipo = value; }
            get { return GratiTipo; }
        }
        public int P_GratiValor
        {
            set { GratiValor = value; }
            get { return GratiValor; }
        }

        public int P_Movilizacion
        {
            set { Movilizacion = value; }
            get { return Movilizacion; }
        }
        public int P_Colacion
        {
            set { Colacion = value; }
            get { return Colacion; }
        }

        public int Jubilado_
        {
            set { Jubilado = value; }
            get { return Jubilado; }
        }

        public int P_AfpCod
        {
            set { AfpCod = value; }
            get { return AfpCod; }
        }
        public string P_AfpNomb
        {
            set { AfpNom = value; }
            get { return AfpNom; }
        }
        public int P_IsCodigo
        {
            set { IsaCodigo = value; }
            get { return IsaCodigo; }
        }
        public string P_IsNombre
        {
            set { IsaNombre = value; }
            get { return IsaNombre; }
        }
        public double P_AfpPorc
        {
            set { AfpPorc = value; }
            get { return AfpPorc; }
        }

        public int P_PactadoCodigo
        {
            set { PactadoCodigo = value; }
            get { return PactadoCodigo; }
        }
        public double P_PactadoVAlor
        {
            set { PactadoVAlor = value; }
            get { return PactadoVAlor; }
        }
        public string P_PactadoNombre
        {
            set { PactadoNombre = value; }
            get { return PactadoNombre; }
        }

        public bool SegCesantia_
        {
            set { SegCesantia = value; }
            get { return SegCesantia; }
        }
        public int P_SegCesantiaCod
        {
            set { SegCesantiaCod = value; }
            get { return SegCesantiaCod; }
        }
        public string P_SegCesantiaNom
        {
            set { SegCesantiaNom = value; }
            get { return SegCesantiaNom; }
        }
        public double P_SegCesantiaPorc
        {
            set { SegCesantiaPorc = value; }
            get { return SegCesantiaPorc; }
        }
        public bool SegCes11Años_
        {
            set { SegCes11Años = value; }
            get { return SegCes11Años; }
        }

        public int ApvTipo_
        {
            set { ApvTipo = value; }
            get { return ApvTipo; }
        }
        public int ApvInstituc_
        {
            set { ApvInstituc = value; }
            get { return ApvInstituc; }
        }
        public double ApvValor_
        {
            set { ApvValor = value; }
            get { return ApvValor; }
        }

        public int DepConvenido_
        {
            set { DepConvenido = value; }
            get { return DepConvenido; }
        }
        public int GratZona_
        {
            set { GratZona = value; }
            get { return GratZona; }
        }
        public int AfpAhorro_
        {
            set { AfpAhorro = value; }
            get { return AfpAhorro; }
        }

        public bool SueEmpr_
        {
            set { SueEmpre = value; }
            get { return SueEmpre; }
        } // para ordinarias y  extraordinarias de empresa



        /// <summary>
        /// Finiquito1 fills this with the worker's rows from that month's D book after null numeric
        /// columns are processed.
        /// </summary>
        private DataTable Dcodmmaa;
        public DataTable P_Dcodmmaa
        {
            set { Dcodmmaa = value; }
            get { return Dcodmmaa; }
        }
        private DataSet DsFiniquito;
        public DataSet P_DsFiniquito
        {
            set { DsFiniquito = value; }
            get { return DsFiniquito; }
        }

        /// <summary>
        /// DatosEmpresa fills this with the client's MAEP_10 rows. Contrato and Finiquito1 call
        /// DatosEmpresa, so it reflects the last of those calls.
        /// </summary>
        private DataTable Maep_10;
        public DataTable P_Maep_10
        {
            set { Maep_10 = value; }
            get { return Maep_10; }
        }
        /// <summary>
        /// DatosEmpresa sets this from the company's city name. Both the contract opening and the
        /// settlement opening use it as the place of signing.
        /// </summary>
        private string CiudadFiniquito; 
        public string P_CiudadFiniq
        {
            set { CiudadFiniquito = value; }
            get { return CiudadFiniquito; }
        }
        /// <summary>
        /// Finiquito1 stores every FINIQUIT row that matches company, worker and period, but it
        /// reads values only from Rows[0].
        /// </summary>
        private DataTable Finiquit;
        public DataTable P_Finiquit
        {
            set { Finiquit = value; }
            get { return Finiquit; }
        }

        /// <summary>
        /// This is the signing date of the settlement, parsed from FINFEF in Finiquito1, and it is
        /// printed in the settlement opening.
        /// </summary>
        private DateTime FechaFiniq = new DateTime(1900, 1, 1);
        public DateTime P_FechaFiniq
        {
            get { return FechaFiniq; }
            set { FechaFiniq = value; }
        }

        /// <summary>
        /// This holds formatted text, with the number in n0 style followed by "-" and the verifier,
        /// not a number. DatosEmpresa builds it from ClassEmpresas.
        /// </summary>
        private string RepLegalRut;
        public string P_RepLegRut
        {
            get { return RepLegalRut; }
            set { RepLegalRut = value; }
        }
        private string RepLegalNombre;
        public string P_RepLegalNombre
        {
            get { return RepLegalNombre; }
            set { RepLegalNombre = value; }
        }
        /// <summary>
        /// DatosEmpresa sets this from the trimmed company address in ClassEmpresas, and both
        /// generated documents print it as the shared domicile.
        /// </summary>
        private string DirecEmpresa;
        public string P_DirecEmpresa
        {
            get { return DirecEmpresa; }
            set { DirecEmpresa = value; }
        }

        /// <summary>
        /// Finiquito1 builds these settlement paragraphs in order: opening, clauses one to three,
        /// and the closing statement.
        /// </summary>
        private string En; // temporal
        private string Primero;
        private string Segundo;
        private string Tercero;
        private string Constancia;

        public string P_En
        {
            get { return En; }
            set { En = value; }
        }
        public string P_Primero
        {
            get { return Primero; }
            set { Primero = value; }
        }
        public string P_Segundo
        {
            get { return Segundo; }
            set { Segundo = value; }
        }
        public string P_Tercero
        {
            get { return Tercero; }
            set { Tercero = value; }
        }
        public string P_Constancia
        {
            get { return Constancia; }
            set { Constancia = value; }
        }
        /// <summary>
        /// Finiquito1 reads these from FINLEG and FINLES, trimmed, and appends them, separated by a
        /// comma, at the end of clause PRIMERO.
        /// </summary>
        private string CausaLegal;
        private string causaDescrip;
        public string P_CausaLegal
        {
            get { return CausaLegal; }
            set { CausaLegal = value; }
        }
        public string P_CausaDescrip
        {
            get { return causaDescrip; }
            set { causaDescrip = value; }
        }
        /// <summary>
        /// Contrato builds these contract paragraphs. Contr05 has no property and is read only
        /// inside Contrato when it assembles the output rows.
        /// </summary>
        private string ContrEn;
        private string Contr01;
        private string Contr02;
        private string Contr03;
        private string Contr04;
        private string Contr05;
        public string P_ContrEn
        {
            get { return ContrEn; }
            set { ContrEn = value; }
        }
        public string P_Contr01
        {
            get { return Contr01; }
            set { Contr01 = value; }
        }
        public string P_Contr02
        {
            get { return Contr02; }
            set { Contr02 = value; }
        }
        public string P_Contr03
        {
            get { return Contr03; }
            set { Contr03 = value; }
        }
        public string P_Contr04
        {
            get { return Contr04; }
            set { Contr04 = value; }
        }

        /// <summary>
        /// Were and InsUpd are state shared between methods. were, ExisteRegistro and Elimina write
        /// them, and Graba and Graba1 read them, so ExisteRegistro must run right before the SQL
        /// for a save is built.
        /// </summary>
        private string Were = "";
        private string InsUpd = "";
        /// <summary>
        /// Tabla[0] names the personnel table used by almost every query. Tabla[1] names the
        /// variables table, which only RecuperaToda(bool) reads. The constructor reassigns Tabla[0]
        /// to the same value.
        /// </summary>
        private string[] Tabla = new string[2] { "" + Tablas.Personal, "" + Tablas.PerVariable };

        /// <summary>
        /// Holds the last result of Recupera's SQL path, which is the selected worker's row, or of
        /// RecuperaAyuda, which is the period's name list.
        /// </summary>
        private DataTable PerDts;
        public DataTable PerDts_
        {
            get { return PerDts; }
            set { PerDts = value; }
        }
        /// <summary>
        /// RecuperaToda(bool, int) fills this roster. TraspasoMesAnt walks it after loading the
        /// previous month and passes its rows to Cargadatos.
        /// </summary>
        private DataTable DtToda;
        public DataTable DtToda_
        {
            get { return DtToda; }
            set { DtToda = value; }
        }


        #endregion

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="RutEmpresa"></param>
        /// <param name="Mes"></param>
        /// <param name="Año"></param>
        public ClassPersonalW(int RutEmpresa, string Mes, string Año)
        {
            // The company comes straight from RutEmpresa. The period comes from the arguments or
            // from today's date, and a roster is loaded before the constructor returns.
            Tabla[0] = "" + Tablas.Personal;
            PerEmpresa = RutEmpresa;

            // Both strings must be non-empty for the arguments to be used. If either is empty,
            // both month and year come from the current date; for example, Mes "3" with Año ""
            // gives the current month and year. Non-numeric text throws FormatException.
            if (Mes != "" && Año != "")
            {
                PerMes = Convert.ToInt32(Mes);
                PerAño = Convert.ToInt32(Año);
            }
            else
            {
                PerMes = DateTime.Now.Month;
                PerAño = DateTime.Now.Year;
            }
            // Loads the whole company roster for the period, ordered by Rut, into DtToda, so a new
            // instance already holds the month's staff.
            RecuperaToda(false, 0);
        }

        /// <summary>
        /// Builds the contract paragraphs and returns a DataSet with one LIQSUEL table. Horario[1]
        /// and [2] are the Monday-to-Friday start and end times, [3] and [4] the Saturday times,
        /// and [5] and [6] the work name and stage used only for contract type 3. The array needs
        /// at least five elements, or seven for type 3, and element 0 is overwritten.
        /// </summary>
        public DataSet Contrato(string FormatoContrato, string[] Horario, string Direc)
        {
            // Marks the schedule clause as present when any of the four time strings is non-blank.
            // The "si" or "no" written into Horario[0] is visible to the caller afterwards and
            // decides how clauses are numbered.
            if ((Horario[1].Trim() + Horario[2].Trim() + Horario[3].Trim() + Horario[4].Trim()).Length > 0)
            {
                Horario[0] = "si";
            }
            else
            {
                Horario[0] = "no";
            }

            // The worker address is built from the street, then " Nro." and the number, then "
            // Of." and the office, with the last two added only when non-blank. Commune and city
            // are then appended after commas, even when they are empty.
            StringBuilder Sb1 = new StringBuilder(Direcion.Trim());
            if (Numero.Trim().Length > 0)
            {
                Sb1.Append(" Nro. " + Numero.Trim());
            }
            if (Oficina.Trim().Length > 0)
            {
                Sb1.Append(" Of. " + Oficina.Trim());
            }
            Sb1.Append(", " + Comuna.Trim() + ", " + Ciudad.Trim());
            Subruti SubRutina = new Subruti();
            StringBuilder Sb = new StringBuilder();

            // FormatoContrato is handed to ClassContrato as Concodi_ before RecuperaCont is
            // called, and the rows it returns are appended below as extra clauses.
            ClassContrato CLC = new ClassContrato();
            CLC.Concodi_ = FormatoContrato;


            // DatosEmpresa must run before the opening is built because it fills CiudadFiniquito,
            // RepLegalNombre, RepLegalRut and DirecEmpresa. Concatenating a field that is still
            // null adds nothing to the text.
            DatosEmpresa();
            Sb = new StringBuilder();
            // In the opening, the start day goes through mesp and the month through mespal, while
            // the year is printed in full. The employer rut uses N0 grouping plus the verifier
            // computed by validarut.
            Sb.Append("             " + "En " + CiudadFiniquito + ", a " + SubRutina.mesp(FInicio.Day) + " de ");
            Sb.Append(SubRutina.mespal(FInicio.Month) + " de " + FInicio.Year.ToString());
            Sb.Append(", entre " + ClassParametros.RazonSocialCliente + ", rut ");
            Sb.Append(ClassParametros.RutCliente.ToString("N0") + "-" + SubRutina.validarut(ClassParametros.RutCliente));
            Sb.Append(", en adelante el EMPLEADOR  representada por ");
            Sb.Append(RepLegalNombre + ", rut " + RepLegalRut + ", ambos ");
            Sb.Append("con domicilio en " + DirecEmpresa + ", y don(ña) " + Nombres.Trim() + " " + ApPat.Trim() + " " + ApMat.Trim());
            // Rut is formatted with N0, so 12345678 prints with the current culture's group
            // separators, and the stored verifier Dv follows after a hyphen.
            Sb.Append(", en adelante el TRABAJADOR, rut " + Rut.ToString("N0") + "-" + Dv);
            Sb.Append(", de nacionalidad " + NacionalNomb + ", estado civil " + EstadoCivilNombre);
            Sb.Append(", nacido el " + SubRutina.mesp(FNacim.Day) + " de " + SubRutina.mespal(FNacim.Month) + " de ");
            Sb.Append(FNacim.Year.ToString() + ", domiciliado en " + Sb1);
            Sb.Append(", se ha convenido el siguiente contrato de trabajo:");
            P_ContrEn = Sb.ToString();

            // clausula 1
            Sb = new StringBuilder();
            // Contract type 3 describes a temporary construction work using Horario[5] as its
            // name, Direc as its location and Horario[6] as the stage. Any other type prints the
            // job title and Direc as the place of work.
            if (P_ContratoCodigo == 3)
            {
                Sb.Append("             " + "PRIMERO : " + "Por el presente instrumento, la Empresa contrata a ");
                Sb.Append("don(ña) " + P_Nombres.Trim() + " " + P_ApPaterno.Trim() + " " + P_ApMaterno.Trim() + ", quien acepta ");
                Sb.Append("para que preste servicios en la obra de construccion transitoria ");
                Sb.Append(" denominada " + Horario[5].Trim() + ", ubicada en " + Direc.Trim() + ", desmpenando las labores de ");
                Sb.Append(P_CargoNombre.Trim() + ", en la faena o etapa de " + Horario[6].Trim());
                Sb.Append(", que comprende la obra antes referida.");

                Sb.Append("    El trabajador se compromete a ejecutar con la mayor eficiencia ");
                Sb.Append("las referidas labores, sujetandose a las ordenes e instrucciones que ");
                Sb.Append("la Empresa le imparta por intermedio de sus representantes, en especial ");
                Sb.Append("su Jefe o Jefes inmediatos.");
            }
            else
            {
                Sb.Append("            " + "PRIMERO : " + "El trabajador prestará sus servicios como " + CargoNombre + " en la empresa, ");
                Sb.Append(" obligándose a desempeñar el cargo que se le encomienda a entera ");
                Sb.Append("satisfacción del empleador y a cumplir con todas las normas internas de la empresa. ");
                Sb.Append("    El ");
                Sb.Append("lugar donde desempeñará sus funciones es " + Direc);
            }
            P_Contr01 = Sb.ToString();

            //clausula 2
            if (Horario[0] == "si")
            {
                // The schedule clause is built only when the flag is "si", and the Saturday
                // sentence is added only when Horario[3] is non-blank. Otherwise Contr02 is empty
                // and no row is added for it later.
                Sb = new StringBuilder();
                Sb.Append("             " + "SEGUNDO:  " + "La jornada de trabajo será de Lunes a Viernes desde las " + Horario[1] + " hrs. hasta ");
                Sb.Append("las " + Horario[2] + "hrs.");
                if (Horario[3].Trim().Length > 0)
                {
                    Sb.Append(", y el dias Sábado desde las " + Horario[3] + "hrs. hasta las " + Horario[4] + " hrs.");
                }

                P_Contr02 = Sb.ToString();
            }
            else
            {
                P_Contr02 = "";
            }

            //clausula 3
            Sb = new StringBuilder();
            // Because the schedule clause may be missing, each later clause shifts down one
            // number. With "si" the salary clause is TERCERO, and with "no" it is SEGUNDO; clauses
            // four and five follow the same rule.
            if (Horario[0] == "si")
            {
                Sb.Append("             " + "TERCERO:");
            }
            else
            {
                Sb.Append("             " + "SEGUNDO:");
            }
            Sb.Append(" El empleador pagará al trabajador " );
            Sb.Append("un sueldo base de $ " + Sueldo.ToString("n0"));
            Sb.Append(" (" + SubRutina.Cantpal(Convert.ToInt64(Sueldo)) + ") ");
            Sb.Append(TipoSueldoNom + " que se liquidará y pagará por mensualidades vencidas.");

            // GratiTipo 2 omits gratification entirely. Type 1 prints the 25 percent text with its
            // annual cap, and any other type prints GratiValor per month, for example $50.000 when
            // GratiValor is 50000 under a culture that groups with dots.
            if (GratiTipo != 2)
            {
                Sb.Append("  Por concepto de gratificación, el empleador pagará junto con el sueldo ");
                if (GratiTipo == 1)
                {
                    Sb.Append("el 25% de la remuneración con un tope proporcional de 4,75 ");
                    Sb.Append("ingresos mínimos anuales (4,75/12).");
                }
                else
                {
                    Sb.Append("la suma de $" + GratiValor.ToString("n0") + " por mes trabajado.");
                }
            }
            // The transport allowance sentence is added only when the amount is positive.
            if (Movilizacion > 0)
            {
                Sb.Append("    Además, el empleador pagará al trabajador por concepto ");
                Sb.Append("de ASIGNACION DE MOVILIZACION la suma de $ " + Movilizacion.ToString("n0"));
                Sb.Append(" pesos por mes trabajado.");
            }
            // The meal allowance sentence follows the same positive-amount rule and is appended
            // after the transport sentence.
            if (Colacion > 0)
            {
                Sb.Append("      También, el empleador pagará al trabajador por concepto ");
                Sb.Append("de ASIGNACION DE COLACION la suma de $ " + Colacion.ToString("n0"));
                Sb.Append(" pesos por mes trabajado.");
            }
            P_Contr03 = Sb.ToString();

            //clausula 4
            Sb = new StringBuilder();
            if (Horario[0] == "si")
            {
                Sb.Append("             " + "CUARTO:");
            }
            else
            {
                Sb.Append("             " + "TERCERO:");
            }
            // For contract type 3, this clause states the start date and says the contract ends
            // when the work finishes. For other types it prints ContratoNombre, and type 2 also
            // adds the FTermino end date.
            if (P_ContratoCodigo == 3)
            {
                Sb.Append(" Las partes dejan constancia ");
                Sb.Append("que el trabajador ingresó a prestar servicios para la Empresa el ");
                Sb.Append(P_FInicio.Day.ToString() + " de " + SubRutina.Mespal(P_FInicio.Month) + " de " + P_FInicio.Year.ToString());
                Sb.Append(", y que el presente Contrato expirará a la conclusión de la faena referida en la Cláusula ");
                Sb.Append("Primera de este contrato.");
                Sb.Append("     En relación con lo anterior y habida consideración que la ");
                Sb.Append("terminación o conclusión de la faena en la que se desempeñará el ");
                Sb.Append("trabajador de conformidad con el presente contrato tendrá lugar ");
                Sb.Append("en forma paulatina o gradual, las partes estipulan que corresponderá ");
                Sb.Append("exclusivamente al Empleador determinar la fecha de expiración del ");
                Sb.Append("presente contrato dentro de la época de conclusión de la referida faena.");
            }
            else
            {
                Sb.Append(" El presente contrato es de duracion " + ContratoNombre);
                // Only type 2 has a fixed end date. For example, FTermino 15/03 of some year
                // prints "15 de" followed by mespal(3) and the year; other types just end the
                // sentence with a period.
                if (ContratoCodigo == 2)
                {
                    Sb.Append(" y su vigencia terminara el dia " + FTermino.Day.ToString() + " de " + SubRutina.mespal(FTermino.Month));
                    Sb.Append(" de " + FTermino.Year.ToString() + ".");
                }
                else
                {
                    Sb.Append(".");
                }
            }
            P_Contr04 = Sb.ToString();

            //clausula 5
            Sb = new StringBuilder();
            // The start-date clause is always present. Its number is QUINTO or CUARTO depending on
            // the schedule flag.
            if (Horario[0] == "si")
            {
                Sb.Append("            " + "QUINTO:");
            }
            else
            {
                Sb.Append("            " + "CUARTO:");
            }
            Sb.Append(" Las partes dejan constancia ");
            Sb.Append("que el trabajador ingresó a prestar servicios para la Empresa el ");
            Sb.Append(FInicio.Day.ToString() + " de " + SubRutina.Mespal(FInicio.Month) + " de " + FInicio.Year.ToString());

            Contr05 = Sb.ToString();

            CLC.RecuperaCont();
            DataSet DsC = new DataSet();
            // Output table with four string columns; only LIQHABDES carries text and the other
            // three are always empty strings. The column and table names let the same report
            // layout render the contract.
            DataTable Dt = new DataTable("LIQSUEL");
            Dt.Columns.Add("LIQHABDES", typeof(string));
            Dt.Columns.Add("LIQHABMON", typeof(string));
            Dt.Columns.Add("LIQDESDES", typeof(string));
            Dt.Columns.Add("LIQDESMON", typeof(string));
            // Row order is opening, clause one, optional schedule, salary, duration and start
            // date.
            Dt.Rows.Add(new object[] { ContrEn, "", "", "" });
            Dt.Rows.Add(new object[] { Contr01, "", "", "" });
            if (Contr02.Trim().Length > 0)
            {
                Dt.Rows.Add(new object[] { Contr02, "", "", "" });
            }
            Dt.Rows.Add(new object[] { Contr03, "", "", "" });
            Dt.Rows.Add(new object[] { Contr04, "", "", "" });
            Dt.Rows.Add(new object[] { Contr05, "", "", "" });
            DataTable DtRegConcor = CLC.RecuperaCont();
            // Each non-blank ConTexto row from the contract template is appended, indented, in the
            // order RecuperaCont returns them.
            for (int i = 0; i < DtRegConcor.Rows.Count; i++)
            {
                if (DtRegConcor.Rows[i]["ConTexto"].ToString().Trim().Length > 0)
                {
                    Dt.Rows.Add(new object[] { "             " + DtRegConcor.Rows[i]["ConTexto"].ToString().Trim(), "", "", "" });
                }
            }

            // The last row names the pension fund and health insurer, using the names CargaNombres
            // resolved.
            Sb = new StringBuilder("  El trabajador certifica que está afiliado a: " + AfpNom + " y " + IsaNombre);
            Dt.Rows.Add(new object[] { Sb.ToString(), "", "", "" });

            DsC.Tables.Add(Dt);
            return DsC;
        }


        /// <summary>
        /// Loads the client company through ClassEmpresas and MAEP_10 and stores the legal
        /// representative, company address, city and MAEP_10 table in fields for the document
        /// builders.
        /// </summary>
        private void DatosEmpresa()
        {
            ClassEmpresas CLE = new ClassEmpresas();
            CLE.EmRut_ = ClassParametros.RutCliente;
            CLE.RecuperaDatos();

            Subruti SubRutina = new Subruti();
            StringBuilder Sb = new StringBuilder();

            // The query filters on the client rut. Rows[0] is read below, so a client without a
            // MAEP_10 row throws IndexOutOfRangeException.
            DataTable Dt1 = SubRutina.Tabla("MAEP_10", " WHERE MAEPRUT=" + ClassParametros.RutCliente, ClassParametros.ConexionDbf);
            P_Maep_10 = Dt1;
            // The representative's rut is formatted with n0 grouping followed by its stored
            // verifier. The name is the trimmed given names and both surnames joined by spaces.
            P_RepLegRut = CLE.EmRepLegRut_.ToString("n0") + "-" + CLE.EmRepLegDv_;
            P_RepLegalNombre = CLE.EmRepLegNombres_.Trim() + " " + CLE.EmRepLegApPat_.Trim() + " " + CLE.EmRepLegApMat_.Trim();
            Sb = new StringBuilder(Dt1.Rows[0]["MAEPDIR"].ToString().Trim() + " " + Dt1.Rows[0]["MAEPNUM"].ToString().Trim());
            if (Dt1.Rows[0]["MAEPOFI"].ToString().Trim().Length > 0)
            {
                Sb.Append(" OF. " + Dt1.Rows[0]["MAEPOFI"].ToString().Trim());
            }
            Sb.Append(" Comuna " + Dt1.Rows[0]["MAEPCOM"].ToString().Trim());
            Sb.Append(" Ciudad " + Dt1.Rows[0]["MAEPCIU"].ToString().Trim());
            // The printed company address comes from ClassEmpresas, not from the MAEP_10 columns
            // read just above.
            P_DirecEmpresa = CLE.EmDire_.Trim();

            // This city is the place of signing shown in both the contract and the settlement.
            P_CiudadFiniq = CLE.EmCiudadNombre_.Trim();
        }

        /// <summary>
        /// Metodo para recuperar los datos de la base de la base de datos del cliente
        /// </summary>
        /// <param name="RutEmpl"></param>
        /// <param name="Empresa"></param>
        /// <param name="Mes"></param>
        /// <param name="Año"></param>
        /// <returns></returns>
        public DataSet Finiquito1(string RutEmpl, string Empresa, string Mes, string Año)
        {
            // RutEmpl selects the worker's rows from the D book, but the FINIQUIT row is matched
            // on the Rut field, so Rut must already hold the same worker. The method also needs
            // the name, start date and job fields loaded.
            Subruti SubRutina = new Subruti();
            string[] CampostrNumericoHOJA2 = new string[] { "DAOTRO1", "DAMERC4" };
            int[] CampostrNumericoHOJA3 = new int[10];

            // The D book name is "D", the client code, mesp of the month and the last two digits
            // of the year. For example, Año "2021" contributes "21", taken by Substring(2) of the
            // parsed year.
            string LibroMes = "D" +  ClassParametros.CodigoCliente + SubRutina.mesp(Convert.ToInt32(Mes)) + Convert.ToInt32(Año).ToString().Substring(2);
            StringBuilder Sb = new StringBuilder();

            // Only this worker's rows are read. RutEmpl must be numeric or Convert.ToInt32 throws
            // FormatException.
            DataTable Dtvar = SubRutina.Tabla(LibroMes, " WHERE DARUT=" + Convert.ToInt32(RutEmpl), ClassParametros.ConexionCliente);

            // The listed numeric columns are passed through LlenaCeroNulo before the table is kept
            // in Dcodmmaa for later readers.
            SubRutina.LlenaCeroNulo(new string[] { "DSUELDO", "DHORASE", "DGRATIF", "DABONO1", "DABONOT", "DAOTROT", "DAVACAC", "DAINDEM",
            "DAPREST", "DAMERCT", "DADISIS", "DAOTRODT", "DTOTBAS", "DCOLACI", "DFAMILI", "DMOVILI", "DAANTIT", "DADSTRAT", "DFAMRET", 
            "DAMERC5", "DTOTGAN", "DAFP", "DAOTROD1", "DIMPINI", "DISAPRE", "D2PORCI", "DAANTI5", "DAOTROD2", "DIMPTO", "DAPREST",
            "DAMERCT", "DBONOS", "DAOTROD4", "DADISIS", "DAMERC4" , "DAOTROD5", "DOTNOIM" }, 0, ref Dtvar, true);

            Dcodmmaa = Dtvar;
            // Company data must be loaded before the opening paragraph uses the city,
            // representative and address.
            DatosEmpresa();

            Sb = new StringBuilder(" WHERE FINEMP=" + ClassParametros.RutCliente);
            Sb.Append(" AND FINTRA=" + Rut);
            // FINMES is matched against the year digits followed by mesp's month text, built by
            // int-plus-string concatenation.
            Sb.Append(" AND FINMES=" + Convert.ToInt32(Año) + SubRutina.mesp(Convert.ToInt32(Mes)));
            DataTable Dt1 = SubRutina.Tabla("FINIQUIT", Sb.ToString(), ClassParametros.ConexionDbf);
            Finiquit = Dt1;
            // Rows[0] must exist. Dates are parsed with Convert.ToDateTime under the current
            // culture, and FTermino is replaced by the settlement's termination date.
            FechaFiniq = Convert.ToDateTime(Dt1.Rows[0]["FINFEF"].ToString());
            CausaLegal = Dt1.Rows[0]["FINLEG"].ToString().Trim();
            causaDescrip = Dt1.Rows[0]["FINLES"].ToString().Trim();
            FTermino = Convert.ToDateTime(Dt1.Rows[0]["FINFET"].ToString());
            // Unlike the contract opening, the day here is printed as a plain number instead of
            // through mesp.
            Sb = new StringBuilder("        En " + CiudadFiniquito + ", a " + FechaFiniq.Day.ToString() + " de ");
            Sb.Append(SubRutina.mespal(FechaFiniq.Month) + " de " + FechaFiniq.Year.ToString());
            Sb.Append(", entre " + ClassParametros.RazonSocialCliente.Trim() + ", rut " + ClassParametros.RutCliente.ToString("n0"));
            Sb.Append("-" + SubRutina.validarut(ClassParametros.RutCliente));
            Sb.Append(",representada por " + RepLegalNombre + ", rut " + RepLegalRut + ", ambos ");
            Sb.Append("con domicilio en " + DirecEmpresa + ", y don(ña) " + Nombres + " " + ApPat + " " + ApMat);
            Sb.Append(", rut " + Rut.ToString("n0") + "-" + Dv + ", se acuerda el siguiente finiquito de trabajo: ");
            P_En = Sb.ToString();

            // Clause one states the period from FInicio to the FINFET termination date, then
            // appends the legal article and its description as the cause.
            Sb = new StringBuilder("        PRIMERO : Don(ña) " + Nombres + " " + ApPat + " " + ApMat + " declara haberle prestado servicios a ");
            Sb.Append(ClassParametros.RazonSocialCliente.Trim() + " en calidad de " + CargoNombre.Trim() + " desde el " + FInicio.Day.ToString() + " de ");
            Sb.Append(SubRutina.mespal(FInicio.Month) + " de " + FInicio.Year.ToString());
            Sb.Append(" hasta el " + FTermino.Day.ToString() + " de " + SubRutina.mespal(FTermino.Month) + " de ");
            Sb.Append(FTermino.Year.ToString() + " fecha esta última de terminación ");
            Sb.Append(" de sus servicios por la siguiente causa, de acuerdo a lo dispuesto en el ");
            Sb.Append(CausaLegal + ", " + causaDescrip);
            P_Primero = Sb.ToString();

            // Clause two introduces the amounts; the paragraph itself lists no figures.
            Sb = new StringBuilder("      SEGUNDO : Don(ña) " + Nombres + " " + ApPat + " " + ApMat);
            Sb.Append(" declara recibir en este acto a su entera satisfacción, de parte de ");
            Sb.Append(ClassParametros.RazonSocialCliente + " las sumas que a continuación se indica, por los siguientes conceptos:");
            P_Segundo = Sb.ToString();

            // Clause three is fixed wording with the company name inserted three times.
            Sb = new StringBuilder("     TERCERO: Don(ña) " + Nombres + " " + ApPat + " " + ApMat);
            Sb.Append(" deja constancia que durante el tiempo que le prestó servicios a la ");
            Sb.Append("firma " + ClassParametros.RazonSocialCliente + " recibió de ésta, correcta y oportunamente el ");
            Sb.Append("total de las remuneraciones convenidas, de acuerdo a su contrato de ");
            Sb.Append("trabajo, clase de trabajo ejecutado, reajustes legales, pago de ");

            Sb.Append("asignaciones familiares autorizadas, horas extraordinarias cuando las ");
            Sb.Append("trabajó, feriados legales, gratificaciones o participaciones que en ");
            Sb.Append("conformidad a la Ley fueron procedentes y que nada se le adeuda por ");

            Sb.Append("los conceptos antes indicados ni por ninguno otro, sea de origen legal ");
            Sb.Append("o contractual derivado de la prestación de sus servicios y motivo por ");
            Sb.Append("el cual, no teniendo reclamo ni cargo alguno que formular en contra de ");
            Sb.Append(ClassParametros.RazonSocialCliente + ", le otorga el mas amplio y total finiquito, declaración ");
            Sb.Append("que formula libre y espontaneamente, en perfecto y cabal conocimiento ");
            Sb.Append("cada uno y de todos sus derechos.");
            Sb.Append("      Además, se deja constancia que ");
            Sb.Append("sus imposiciones previsionales se encuentran totalmente al dia.");
            P_Tercero = Sb.ToString();

            // The closing statement about two signed copies contains no variable data.
            Sb = new StringBuilder("     Para constancia firman  las  partes  el  presente  finiquito en dos ");
            Sb.Append("ejemplares, quedando uno de ellos en poder de cada parte.");
            P_Constancia = Sb.ToString();

            return LiqSue();
        }


        public DataSet LiqSue()
        {
            DataSet DsF = new DataSet();
            return DsF;
        }



        /// <summary>
        /// Lists FINIQUIT rows for the client company, newest termination date first. When Mes is
        /// blank the list spans all periods; when it is non-blank, Año must be numeric.
        /// </summary>
        public DataTable ListadoFiniquito(string Empresa, string Mes, string Año)
        {
            Subruti SubRutina = new Subruti();
            StringBuilder Sb = new StringBuilder(" WHERE FINEMP=" + ClassParametros.RutCliente);
            if (Mes.Trim().Length > 0)
            {
                // With a month given, the period is compared as year digits followed by mesp's
                // month text. The literal is on the left of the equals sign, which does not change
                // the result.
                Sb.Append(" AND " + Convert.ToInt32(Año.Trim()) + SubRutina.mesp(Convert.ToInt32(Mes)) + "=FINMES");
            }
            Sb.Append(" ORDER BY FINFET DESC");
            DataTable Dt2 = SubRutina.Tabla("FINIQUIT", Sb.ToString(), ClassParametros.ConexionDbf);
            return Dt2;
        }



        /// <summary>
        /// Entrega el nombre del comboBox 
        /// </summary>
        /// <param name="Cual"></param>
        /// <param name="Codigo"></param>
        /// <returns></returns>
        public string Descripcion(string Cual, string Codigo)
        {
            // Returns the text for a code in one of four fixed lists chosen by Cual.
            string Devu = "";
            string[] Tabla = new string[] { };
            switch (Cual)
            {
                case "ECIVIL":
                    Tabla = new string[] { "NO DEFINIDO", "SOLTERO", "CASADO", "VIDO", "SEPARADO" };
                    break;
                case "PACTADO":
                    Tabla = new string[] { "NO DEFINIDO", "PESOS", "UF", "7% +PESOS", "7% + UF" };
                    break;
                case "CONTRATO":
                    Tabla = new string[] { "NO DEFINIDO", "INDEFINIDO", "PLAZO FIJO", "OBRA" };
                    break;
                case "CESANTIA":
                    Tabla = new string[] { "NO DEFINIDO", "NO", "SI" };
                    break;
            }
            // An unknown Cual leaves the array empty, so any index throws
            // IndexOutOfRangeException. Codigo must be numeric and within its list; for example,
            // PACTADO with "3" gives "7% +PESOS".
            Devu = Tabla[Convert.ToInt32(Codigo)];
            return Devu;
        }

        #region Ingresos Fonasa

        /// <summary>
        /// concentra los datos de las remuneraciones para las cajas
        /// </summary>
        /// <param name="año"></param>
        /// <returns></returns>
        public DataTable CcafIngresos(string año, bool SoloCargas)
        {
            // Builds one row per worker on the June P book of the given year and sums DTOTBAS from
            // the January–June D books of that year. For workers with Tcon 2, it also sums
            // July–December of the previous year. Each of those books must exist, or Fill throws.
            // año must be a four-digit year string because of Substring(2, 2).
            Subruti SubRutina = new Subruti();

            DataTable Dt = new DataTable();
            // Corr is a 1-based sequence and RutE/DvEm identify the employer. RemE is the only
            // amount filled here, while RemO, RemI, RemS and RemP stay 0. RemT is their sum, Mese
            // counts matched months, Prom is the average, and Djur is always 1.
            Dt.Columns.Add("Corr", typeof(int));
            Dt.Columns.Add("RutE", typeof(int));
            Dt.Columns.Add("DvEm", typeof(string));
            Dt.Columns.Add("RutA", typeof(int));
            Dt.Columns.Add("DvAf", typeof(string));
            Dt.Columns.Add("Nomb", typeof(string));
            Dt.Columns.Add("Año", typeof(int));
            Dt.Columns.Add("RemE", typeof(Int64));
            Dt.Columns.Add("RemO", typeof(Int64));
            Dt.Columns.Add("RemI", typeof(Int64));
            Dt.Columns.Add("RemS", typeof(Int64));
            Dt.Columns.Add("RemP", typeof(Int64));
            Dt.Columns.Add("RemT", typeof(Int64));
            Dt.Columns.Add("Mese", typeof(int));
            Dt.Columns.Add("Prom", typeof(Int64));
            Dt.Columns.Add("Tcon", typeof(int));
            Dt.Columns.Add("Djur", typeof(int));


            DataTable Dt1 = new DataTable();
            string Archi = "";
            DataRow[] Dr;
            DataRow Dr1;
            bool Indefinido = false;
            // A single adapter on the client connection is reused, with its SELECT text replaced
            // before each book is read.
            OleDbDataAdapter MyCommand = new OleDbDataAdapter("", ClassParametros.ConexionCliente);

            // recupera los datos personales contenidos en el  mes de Junio
            StringBuilder Sb = new StringBuilder();
            // The loop runs once, for month 6, so the roster is the June P book.
            for (int i = 6; i <= 6; i++)
            {
                Archi = "P" + ClassParametros.CodigoCliente + SubRutina.mesp(i) + año.ToString().Substring(2, 2);
                Sb = new StringBuilder("SELECT * FROM " + Archi);
                // SoloCargas keeps only workers with a positive count in any of the three MCARGA
                // columns.
                if (SoloCargas)
                {
                    Sb.Append(" WHERE MCARGA>0 OR MCARGA1>0 OR MCARGA2>0");
                }
                MyCommand.SelectCommand.CommandText = Sb.ToString();
                Dt1 = new DataTable();
                MyCommand.Fill(Dt1);
                SubRutina.LlenaEspacioNulo(new string[] { "MAPPAT", "MAPMAT", "MNOMBR" }, true, 0, ref Dt1, "c");
                for (int j = 0; j < Dt1.Rows.Count; j++)
                {
                    // A rut already in the table only has its Tcon updated, so a later June row
                    // for the same rut overrides the earlier contract type.
                    Dr = Dt.Select("RutA=" + Dt1.Rows[j]["MRUT"].ToString());
                    if (Dr.Length > 0)
                    {
                        // MTICON "1" maps to Tcon 2 and any other value to Tcon 1. Finding at
                        // least one Tcon 2 row turns on the previous-year reads below.
                        if (Dt1.Rows[j]["MTICON"].ToString() != "1")
                        {
                            Dr[0]["Tcon"] = 1;
                        }
                        else
                        {
                            Dr[0]["Tcon"] = 2;
                            Indefinido = true;
                        }
                    }
                    else
                    {
                        Dr1 = Dt.NewRow();
                        Dr1["RutE"] = ClassParametros.RutCliente;
                        Dr1["DvEm"] = SubRutina.validarut(ClassParametros.RutCliente);
                        Dr1["RutA"] = Dt1.Rows[j]["MRUT"].ToString();
                        Dr1["DvAf"] = SubRutina.validarut(Convert.ToInt32(Dt1.Rows[j]["MRUT"].ToString()));
                        // The name is built as paternal surname, maternal surname, given names,
                        // then uppercased. ArchivoIngCcaf splits it on spaces and relies on that
                        // order.
                        Dr1["Nomb"] = (Dt1.Rows[j]["MAPPAT"].ToString().Trim() + " " + Dt1.Rows[j]["MAPMAT"].ToString().Trim() + " "
                            + Dt1.Rows[j]["MNOMBR"].ToString().Trim()).ToUpper();
                        Dr1["Año"] = año;
                        // Amounts start at 0 because Convert.ToInt64 on an empty cell's text would
                        // throw FormatException during the sums below.
                        Dr1["RemE"] = 0;
                        Dr1["RemO"] = 0;
                        Dr1["RemI"] = 0;
                        Dr1["RemS"] = 0;
                        Dr1["RemP"] = 0;
                        Dr1["RemT"] = 0;
                        Dr1["Mese"] = 0;
                        Dr1["Prom"] = 0;
                        Dr1["Djur"] = 1;
                        if (Dt1.Rows[j]["MTICON"].ToString() != "1")
                        {
                            Dr1["Tcon"] = 1;
                        }
                        else
                        {
                            Dr1["Tcon"] = 2;
                            Indefinido = true;
                        }
                        Dt.Rows.Add(Dr1);
                    }
                }
            }

            // Each D book from January to June of the given year adds its DTOTBAS to RemE of a
            // worker already on the June roster. Ruts not on the roster are ignored.
            for (int i = 1; i <= 6; i++)
            {
                Archi = "D" + ClassParametros.CodigoCliente + SubRutina.mesp(i) + año.ToString().Substring(2, 2);
                MyCommand.SelectCommand.CommandText = "SELECT DARUT,DTOTBAS FROM " + Archi;
                Dt1 = new DataTable();
                MyCommand.Fill(Dt1);
                SubRutina.LlenaCeroNulo(new string[] { "DTOTBAS" }, 0, ref Dt1, true);
                for (int j = 0; j < Dt1.Rows.Count; j++)
                {
                    Dr = Dt.Select("RutA=" + Dt1.Rows[j]["DARUT"].ToString());
                    if (Dr.Length > 0)
                    {
                        // Each matching D row adds its amount and one month. For example, 400000
                        // in each of five books gives RemE 2000000 and Mese 5.
                        Dr[0]["RemE"] = Convert.ToInt64(Dr[0]["RemE"].ToString()) + Convert.ToInt64(Dt1.Rows[j]["DTOTBAS"].ToString());
                        Dr[0]["Mese"] = Convert.ToInt64(Dr[0]["Mese"].ToString()) + 1;
                    }
                }
            }

            // lee los datos de indefinidos
            if (Indefinido)
            {
                for (int i = 7; i <= 12; i++)
                {
                    // The previous year is taken from año minus one. For example, "2020" reads the
                    // July–December books ending in "19".
                    Archi = "D" + ClassParametros.CodigoCliente + SubRutina.mesp(i) + (Convert.ToInt32(año) - 1).ToString().Substring(2, 2);
                    MyCommand.SelectCommand.CommandText = "SELECT DARUT,DTOTBAS FROM " + Archi;
                    Dt1 = new DataTable();
                    MyCommand.Fill(Dt1);
                    SubRutina.LlenaCeroNulo(new string[] { "DTOTBAS" }, 0, ref Dt1, true);
                    // Only Tcon 2 rows receive previous-year amounts, using the first matching D
                    // row per book.
                    for (int j = 0; j < Dt.Rows.Count; j++)
                    {
                        if (Dt.Rows[j]["Tcon"].ToString() == "2") // si el contrato es indefinido
                        {
                            Dr = Dt1.Select("DARUT=" + Dt.Rows[j]["RutA"].ToString());
                            if (Dr.Length > 0)
                            {
                                Dt.Rows[j]["RemE"] = Convert.ToInt64(Dt.Rows[j]["RemE"].ToString()) + Convert.ToInt64(Dr[0]["DTOTBAS"].ToString());
                                Dt.Rows[j]["Mese"] = Convert.ToInt64(Dt.Rows[j]["Mese"].ToString()) + 1;
                            }
                        }
                    }
                }
            }
            for (int j = 0; j < Dt.Rows.Count; j++)
            {
                // Because only RemE is filled in this method, RemT equals RemE. The five-part sum
                // keeps the layout consistent for callers.
                Dt.Rows[j]["RemT"] = Convert.ToInt64(Dt.Rows[j]["RemE"].ToString()) + Convert.ToInt64(Dt.Rows[j]["RemO"].ToString())
                     + Convert.ToInt64(Dt.Rows[j]["RemI"].ToString()) + Convert.ToInt64(Dt.Rows[j]["RemS"].ToString())
                      + Convert.ToInt64(Dt.Rows[j]["RemP"].ToString());
                // Prom is integer division, computed only when RemE and Mese are both positive.
                // For example, 1000001 over 3 months gives 333333, and a worker with no months
                // keeps Prom 0.
                if (Convert.ToInt64(Dt.Rows[j]["RemE"].ToString()) > 0 && Convert.ToInt64(Dt.Rows[j]["Mese"].ToString()) > 0)
                {
                    Dt.Rows[j]["Prom"] = Convert.ToInt64(Dt.Rows[j]["RemE"].ToString()) / Convert.ToInt64(Dt.Rows[j]["Mese"].ToString());
                }
                // Corr follows table order, which is the June roster order after duplicate ruts
                // are merged.
                Dt.Rows[j]["Corr"] = j + 1;
            }
            return Dt;
        }

        /// <summary>
        /// Builds the same roster as CcafIngresos but with one set of six amount columns per month,
        /// suffixed with mesp of 1 to 12. A row therefore spans July of the previous year, for Tcon
        /// 2 workers, through June of the given year. RemT columns are filled only for
        /// "Totalizado".
        /// </summary>
        public DataTable DjCcaf(string año, string Opciones, bool SoloCargas)
        {
            Subruti SubRutina = new Subruti();
            DataTable Dt = new DataTable("CcafIng");
            Dt.Columns.Add("RutA", typeof(int));
            Dt.Columns.Add("DvAf", typeof(string));
            Dt.Columns.Add("Nomb", typeof(string));
            // Column names depend on mesp's output for each month, and the later reads and writes
            // use the same expression, so they stay consistent.
            for (int m = 1; m <= 12; m++)
            {
                Dt.Columns.Add("RemE" + SubRutina.mesp(m), typeof(Int64));
                Dt.Columns.Add("RemO" + SubRutina.mesp(m), typeof(Int64));
                Dt.Columns.Add("RemI" + SubRutina.mesp(m), typeof(Int64));
                Dt.Columns.Add("RemS" + SubRutina.mesp(m), typeof(Int64));
                Dt.Columns.Add("RemP" + SubRutina.mesp(m), typeof(Int64));
                Dt.Columns.Add("RemT" + SubRutina.mesp(m), typeof(Int64));
            }
            Dt.Columns.Add("Tcon", typeof(int));
            Dt.Columns.Add("Mese", typeof(int));
            DataTable Dt1 = new DataTable();
            string Archi = "";
            DataRow[] Dr;
            DataRow Dr1;
            bool Indefinido = false;
            OleDbDataAdapter MyCommand = new OleDbDataAdapter("", ClassParametros.ConexionCliente);

            // recupera los datos personales contenidos en el  mes de Junio
            for (int m = 6; m <= 6; m++)
            {
                // The roster again comes from the June P book only, with the same SoloCargas
                // filter.
                Archi = "P" + ClassParametros.CodigoCliente + SubRutina.mesp(m) + año.ToString().Substring(2, 2);
                if (SoloCargas)
                {
                    MyCommand.SelectCommand.CommandText = "SELECT * FROM " + Archi + " WHERE MCARGA>0 OR MCARGA1>0 OR MCARGA2>0";
                }
                else
                {
                    MyCommand.SelectCommand.CommandText = "SELECT * FROM " + Archi;
                }
                Dt1 = new DataTable();
                MyCommand.Fill(Dt1);
                SubRutina.LlenaEspacioNulo(new string[] { "MNOMBR", "MAPPAT", "MAPMAT" }, true, 0, ref Dt1, "c");
                for (int j = 0; j < Dt1.Rows.Count; j++)
                {
                    Dr = Dt.Select("RutA=" + Dt1.Rows[j]["MRUT"].ToString());
                    if (Dr.Length > 0)
                    {
                        if (Dt1.Rows[j]["MTICON"].ToString() != "1")
                        {
                            Dr[0]["Tcon"] = 1;
                        }
                        else
                        {
                            Dr[0]["Tcon"] = 2;
                            Indefinido = true;
                        }
                    }
                    else
                    {
                        Dr1 = Dt.NewRow();
                        Dr1["RutA"] = Dt1.Rows[j]["MRUT"].ToString();
                        Dr1["DvAf"] = SubRutina.validarut(Convert.ToInt32(Dt1.Rows[j]["MRUT"].ToString()));
                        // This name order is given names, paternal surname, maternal surname,
                        // which differs from the order CcafIngresos uses.
                        Dr1["Nomb"] = (Dt1.Rows[j]["MNOMBR"].ToString().Trim() + " " + Dt1.Rows[j]["MAPPAT"].ToString().Trim()
                            + " " + Dt1.Rows[j]["MAPMAT"].ToString().Trim()).ToUpper();

                        // All 72 amount cells start at 0 so that the Convert.ToInt64 calls in the
                        // sums never see an empty value.
                        for (int m1 = 1; m1 <= 12; m1++)
                        {
                            Dr1["RemE" + SubRutina.mesp(m1)] = 0;
                            Dr1["RemO" + SubRutina.mesp(m1)] = 0;
                            Dr1["RemI" + SubRutina.mesp(m1)] = 0;
                            Dr1["RemS" + SubRutina.mesp(m1)] = 0;
                            Dr1["RemP" + SubRutina.mesp(m1)] = 0;
                            Dr1["RemT" + SubRutina.mesp(m1)] = 0;
                        }
                        // The same mapping as CcafIngresos applies: MTICON "1" gives Tcon 2 and
                        // turns on the previous-year pass.
                        if (Dt1.Rows[j]["MTICON"].ToString() != "1")
                        {
                            Dr1["Tcon"] = 1;
                        }
                        else
                        {
                            Dr1["Tcon"] = 2;
                            Indefinido = true;
                        }
                        Dr1["Mese"] = 0;
                        Dt.Rows.Add(Dr1);
                    }
                }
            }

            // Each current-year month from January to June lands in the column for that same
            // month, for example March DTOTBAS into RemE of mesp(3).
            for (int m = 1; m <= 6; m++)
            {
                Archi = "D" + ClassParametros.CodigoCliente + SubRutina.mesp(m) + año.ToString().Substring(2, 2);
                MyCommand.SelectCommand.CommandText = "SELECT DARUT,DTOTBAS FROM " + Archi;
                Dt1 = new DataTable();
                MyCommand.Fill(Dt1);
                SubRutina.LlenaCeroNulo(new string[] { "DTOTBAS" }, 0, ref Dt1, true);
                for (int j = 0; j < Dt1.Rows.Count; j++)
                {
                    Dr = Dt.Select("RutA=" + Dt1.Rows[j]["DARUT"].ToString());
                    if (Dr.Length > 0)
                    {
                        Dr[0]["RemE" + SubRutina.mesp(m)] = Convert.ToInt64(Dr[0]["RemE" + SubRutina.mesp(m)].ToString()) + Convert.ToInt64(Dt1.Rows[j]["DTOTBAS"].ToString());
                        Dr[0]["Mese"] = Convert.ToInt64(Dr[0]["Mese"].ToString()) + 1;
                    }
                }
            }

            // lee los datos de indefinidos
            if (Indefinido)
            {
                // Previous-year months 7 to 12 fill the columns for months 7 to 12, so the table
                // never mixes two years in one column.
                for (int m = 7; m <= 12; m++)
                {
                    Archi = "D" + ClassParametros.CodigoCliente + SubRutina.mesp(m) + (Convert.ToInt32(año) - 1).ToString().Substring(2, 2);
                    MyCommand.SelectCommand.CommandText = "SELECT DARUT,DTOTBAS FROM " + Archi;
                    Dt1 = new DataTable();
                    MyCommand.Fill(Dt1);
                    SubRutina.LlenaCeroNulo(new string[] { "DTOTBAS" }, 0, ref Dt1, true);
                    for (int j = 0; j < Dt.Rows.Count; j++)
                    {
                        if (Dt.Rows[j]["Tcon"].ToString() == "2") // si el contrato es indefinido
                        {
                            Dr = Dt1.Select("DARUT=" + Dt.Rows[j]["RutA"].ToString());
                            if (Dr.Length > 0)
                            {
                                Dt.Rows[j]["RemE" + SubRutina.mesp(m)] = Convert.ToInt64(Dt.Rows[j]["RemE" + SubRutina.mesp(m)].ToString()) + Convert.ToInt64(Dr[0]["DTOTBAS"].ToString());
                                Dt.Rows[j]["Mese"] = Convert.ToInt64(Dt.Rows[j]["Mese"].ToString()) + 1;
                            }
                        }
                    }
                }
            }
            // Any other Opciones value leaves every RemT column at 0. Only RemE holds data, so
            // each RemT equals that month's RemE.
            if (Opciones == "Totalizado")
            {
                for (int j = 0; j < Dt.Rows.Count; j++)
                {
                    for (int m = 1; m <= 12; m++)
                    {
                        Dt.Rows[j]["RemT" + SubRutina.mesp(m)] = Convert.ToInt64(Dt.Rows[j]["RemE" + SubRutina.mesp(m)].ToString())
                            + Convert.ToInt64(Dt.Rows[j]["RemO" + SubRutina.mesp(m)].ToString())
                            + Convert.ToInt64(Dt.Rows[j]["RemI" + SubRutina.mesp(m)].ToString()) + Convert.ToInt64(Dt.Rows[j]["RemS" + SubRutina.mesp(m)].ToString())
                            + Convert.ToInt64(Dt.Rows[j]["RemP" + SubRutina.mesp(m)].ToString());
                    }
                }
            }
            return Dt;
        }


        /// <summary>
        /// Crea el archivo generico de envio a la caja Los Heroes...   6 septiembre..araucana
        /// </summary>
        /// <param name="Caja"></param>
        /// <param name="Formato"></param>
        /// <param name="Año"></param>
        public void ArchivoIngCcaf(string Caja, string Formato, string Año, ref DataGridView Dtg, bool SoloCargas)
        {
            // Writes the Ccaf export to CarpetaSistema\999, named after the client rut, in one of
            // three layouts chosen by Formato; Caja adjusts the layout. An unrecognised Formato
            // writes nothing but still shows the message, with an empty file name.
            Subruti SubRutina = new Subruti();
            StringBuilder Sb = new StringBuilder();
            string Nomarch="";
            StreamWriter Escri;
            // MAEP_10 is read up front, but its Rows[0] is used only for the "18 Septiembre" extra
            // fields, so a missing row matters only for that Caja.
            DataTable Dt1 = SubRutina.Tabla("MAEP_10", " WHERE MAEPRUT=" + ClassParametros.RutCliente, ClassParametros.ConexionDbf);
            DataTable Dt;


            int i;
            string[] Str;
            if (Formato == ".CSV (virtual)")
            {
                // new StreamWriter on a path replaces any existing file of the same name, so each
                // run overwrites the previous export.
                Nomarch = ClassParametros.RutCliente + ".csv";
                Escri = new StreamWriter(ClassParametros.CarpetaSistema + "\\999\\" + Nomarch);

                Dt = CcafIngresos(Año, SoloCargas);
                for (i = 0; i < Dt.Rows.Count; i++)
                {
                    // The builder is emptied at the start of each row so that lines do not
                    // accumulate.
                    Sb.Remove(0, Sb.Length);
                    Sb.Append(Dt.Rows[i]["RutA"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["DvAf"].ToString() + ";");
                    // The name splits on single spaces and only the first three parts are written,
                    // each cut to 25 characters. For example, "PEREZ SOTO JUAN CARLOS" writes
                    // PEREZ, SOTO and JUAN; missing parts become empty fields.
                    Str = this.Nomb(Dt.Rows[i]["Nomb"].ToString().Trim());
                    if (Str.Length > 0)
                    {
                        if (Str[0].Length <= 25)
                        {
                            Sb.Append(Str[0] + ";");
                        }
                        else
                        {
                            Sb.Append(Str[0].Substring(0, 25) + ";");
                        }
                    }
                    else
                    {
                        Sb.Append(";");
                    }
                    if (Str.Length > 1)
                    {
                        if (Str[1].Length <= 25)
                        {
                            Sb.Append(Str[1] + ";");
                        }
                        else
                        {
                            Sb.Append(Str[1].Substring(0, 25) + ";");
                        }

                    }
                    else
                    {
                        Sb.Append(";");
                    }
                    if (Str.Length > 2)
                    {
                        if (Str[2].Length <= 25)
                        {
                           Sb.Append(Str[2] + ";");
                        }
                        else
                        {
                            Sb.Append(Str[2].Substring(0, 25) + ";");
                        }

                    }
                    else
                    {
                        Sb.Append(";");
                    }

                    Sb.Append(Dt.Rows[i]["RemE"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemO"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemI"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemS"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemP"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemT"].ToString() + ";");

                    // For "18 Septiembre", Tcon is left out. Djur then ends with a semicolon and
                    // the employer, representative, date and year fields follow. Other cajas end
                    // the line at Djur.
                    if (Caja != "18 Septiembre")
                    {
                        Sb.Append(Dt.Rows[i]["Tcon"].ToString() + ";");
                    }
                    Sb.Append(Dt.Rows[i]["Mese"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["Prom"].ToString() + ";");
                    if (Caja != "18 Septiembre")
                    {
                        Sb.Append(Dt.Rows[i]["Djur"].ToString());
                    }
                    else
                    {
                        Sb.Append(Dt.Rows[i]["Djur"].ToString() + ";");
                    }
                    if (Caja == "18 Septiembre")
                    {
                        Sb.Append(Dt.Rows[i]["RutE"].ToString() + ";");
                        Sb.Append(Dt.Rows[i]["DvEm"].ToString() + ";0;");
                        // MAEPRRL and MAEPDRL come from the first MAEP_10 row exactly as stored,
                        // without trimming.
                        Sb.Append(Dt1.Rows[0]["MAEPRRL"].ToString() + ";");
                        Sb.Append(Dt1.Rows[0]["MAEPDRL"].ToString() + ";");
                        // The date field is the current year followed by mesp of today's month and
                        // day.
                        Sb.Append(DateTime.Now.Year.ToString() + SubRutina.mesp(DateTime.Now.Month) + SubRutina.mesp(DateTime.Now.Day) + ";");
                        Sb.Append(Dt.Rows[i]["Año"].ToString());
                    }
                    Escri.WriteLine(Sb.ToString());
                }
                Escri.Close();
            }
            else if (Formato == ".CSV (Correo Elect)")
            {
                // This layout writes all seventeen columns of CcafIngresos in table order with the
                // full name untouched, each followed by a semicolon, including the last.
                Nomarch = ClassParametros.RutCliente + ".csv";
                Escri = new StreamWriter(ClassParametros.CarpetaSistema + "\\999\\" + Nomarch);

                Dt = CcafIngresos(Año, SoloCargas);
                for (i = 0; i < Dt.Rows.Count; i++)
                {
                    Sb.Remove(0, Sb.Length);
                    Sb.Append(Dt.Rows[i]["Corr"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RutE"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["DvEm"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RutA"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["DvAf"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["Nomb"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["Año"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemE"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemO"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemI"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemS"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemP"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["RemT"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["Mese"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["Prom"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["Tcon"].ToString() + ";");
                    Sb.Append(Dt.Rows[i]["Djur"].ToString() + ";");
                    Escri.WriteLine(Sb.ToString());
                }
                Escri.Close();
            }

            else if (Formato == ".XLS")
            {
                string[,] ColumDatagrid;
                Nomarch = ClassParametros.RutCliente + ".XLS";

                // Only "La Araucana" builds and binds a table. For any other Caja, AExcel below
                // exports the grid's current contents.
                if (Caja == "La Araucana")
                {
                    Dt = CcafIngresos(Año, SoloCargas);
                    // After these inserts and the removals below, the column order is PERIODO,
                    // OFICINA, SUCURSAL, RutE, DvEm, RutA, DvAf, APELLIDOPA, APELLIDOMA, Nomb, the
                    // six amounts, Mese, Prom, Djur, CODTRAMO and VALTRAMO. The two TRAMO columns
                    // stay empty.
                    Dt.Columns.Add("PERIODO", typeof(int)).SetOrdinal(0);
                    Dt.Columns.Add("OFICINA", typeof(string)).SetOrdinal(1);
                    Dt.Columns.Add("SUCURSAL", typeof(string)).SetOrdinal(2);
                    Dt.Columns.Add("CODTRAMO", typeof(int));
                    Dt.Columns.Add("VALTRAMO", typeof(int));
                    Dt.Columns.Add("APELLIDOPA", typeof(string)).SetOrdinal(8);
                    Dt.Columns.Add("APELLIDOMA", typeof(string)).SetOrdinal(9);

                    // Each entry gives the source column, the grid header and a type letter, n or
                    // c, for FormateaColumDatagrid.
                    ColumDatagrid = new string[14, 3]{ { "RutE" ,"RUTEMPRESA" ,"n"},     /* RUTEMPRESA        9            0        N             */
                                                   { "DvEm" ,"DVEMPRESA" ,"c"},       /* DVEMPRESA         1            0        C             */
                                                   { "RutA", "RUTAFILIADO", "n"},     /* RUTAFILIADO       9            0        N             */
                                                   { "DvAf", "DVAFILIADO", "c"},      /* DVAFILIADO        1            0        C             */
                                                   { "Nomb", "NOMBREAFIL", "c"},      /* NOMBREAFIL        30           0        C             */
                                                   { "RemE", "REMUNERAC", "n"},       /* REMUNERAC         12           0        N             */
                                                   { "RemO", "OTRASREMU", "n"},       /* OTRASREMU         12           0        N             */
                                                   { "RemI", "RENTATRAI", "n"},       /* RENTATRAI         12           0        N             */
                                                   { "RemS", "SUBSIDIOS", "n"},       /* SUBSIDIOS         12           0        N             */
                                                   { "RemP", "PENSIONES", "n"},       /* PENSIONES         12           0        N             */
                                                   { "RemT", "TOTALINGR", "n"},       /* TOTALINGR         12           0        N             */
                                                   { "Mese", "NROMESES", "n"},        /* NROMESES          2            0        N             */
                                                   { "Prom", "PROMMENS", "n"},        /* PROMMENS          12           0        N             */
                                                   { "Djur", "DECLARAC", "n"}};       /* DECLARAC          1            0        N               */

                    for (i = 0; i < Dt.Rows.Count; i++)
                    {
                        // PERIODO is the year text with "06" appended, for example "2020" giving
                        // 202006. A non-numeric Año throws FormatException.
                        Dt.Rows[i]["PERIODO"] =  Convert.ToInt32(Año + "06");
                        Dt.Rows[i]["OFICINA"] = "001";
                        Dt.Rows[i]["SUCURSAL"] = "001";

                        // The combined name is split back into parts. The first two parts go to
                        // the surname columns and the third replaces Nomb, so a fourth name part
                        // is dropped.
                        Str = this.Nomb(Dt.Rows[i]["Nomb"].ToString().Trim());
                        if (Str.Length > 0)
                        {
                            Dt.Rows[i]["APELLIDOPA"] = Str[0];
                        }
                        else
                        {
                            Dt.Rows[i]["APELLIDOPA"] = "";
                        }
                        if (Str.Length > 1)
                        {
                            Dt.Rows[i]["APELLIDOMA"] = Str[1];
                        }
                        else
                        {
                            Dt.Rows[i]["APELLIDOMA"] = "";
                        }
                        if (Str.Length > 2)
                        {
                            Dt.Rows[i]["Nomb"] = Str[2];
                        }
                        else
                        {
                            Dt.Rows[i]["Nomb"] = "";
                        }

                    }
                    // Corr, Tcon and Año are removed before binding so that they do not reach the
                    // spreadsheet.
                    Dt.Columns.Remove("Corr");
                    Dt.Columns.Remove("Tcon");
                    Dt.Columns.Remove("Año");
                    Dt.AcceptChanges();

                    // The grid is bound first because both the formatting and the export work on
                    // the grid, not on the table.
                    Dtg.DataSource = Dt;
                    SubRutina.FormateaColumDatagrid(ColumDatagrid, ref Dtg);
                }
                SubRutina.AExcel(ClassParametros.CarpetaSistema.ToString() + "\\999", Nomarch, ref Dtg);
            }

            MessageBox.Show("ARCHIVO " + Nomarch + " CREADO EN " + ClassParametros.CarpetaSistema + "\\999");
        }

        /// <summary>
        /// Splitting on single spaces makes two adjacent spaces produce an empty part. An empty
        /// string still returns one empty element, so the caller's Length &gt; 0 branch is always
        /// taken.
        /// </summary>
        private string[] Nomb(string Texto)
        {
            string[] Var;
            Var = Texto.Split(' ');
            return Var;
        }
        #endregion


        #region Instrucciones Comunes
        private string were(bool Limpio, bool Todos)
        {
            if (Limpio)
            {
                Were = "";
            }
            else
            {
                if (Todos)
                {
                    Were = " WHERE PerEmpresa=" + PerEmpresa + " AND PerMes=" + PerMes + " AND PerAño=" + PerAño;
                }
                else
                {
                    Were = " WHERE PerEmpresa=" + PerEmpresa + " AND PerMes=" + PerMes
                        + " AND PerAño=" + PerAño +
                        "  AND Rut=" + Rut;
                }
            }
            return Were;
        }
        /// <summary>
        /// Adds a cost-centre filter to the period filter and sorts by paternal surname. A
        /// non-numeric Cc throws FormatException.
        /// </summary>
        public string WereCc(string Cc)
        {
            StringBuilder Sb = new StringBuilder(were(false, true));
            Sb.Append(" and CcCodigo=" + Convert.ToInt32(Cc));
            Sb.Append(" order by ApPat");
            return Sb.ToString();

        }
        #endregion

        #region Recupera en origen datos y registros




        public void Recupera(bool Dbf)
        {
            // With Rut zero or negative, nothing is reset or loaded and every field keeps its
            // previous value.
            if (Rut > 0)
            {
                // inicia valores de propiedades
                ApPat = "";
                // Fields not reset here, such as Dv, Numero, Oficina and NacionalNomb, keep values
                // from an earlier worker if no row is found.
                ApMat = "";
                Nombres = "";
                AfpCod = 0;
                AfpNom = "";
                AfpPorc = 0;
                IsaCodigo = 0;
                FInicio = new DateTime(1900, 1, 1);
                FNacim = new DateTime(1900, 1, 1);
                CargoCodigo = 0;
                CcCodigo = 0;
                CfNormal = 0;
                CfInvalida = 0;
                CfMaternal = 0;
                CfSueldo = 0;
                TipoSueldo = 0;
                Sueldo = 0;
                EstadoCivilCodigo = 0;
                PactadoCodigo = 0;
                PactadoVAlor = 0;
                Direcion = "";
                Fono = "";
                Celular = "";
                ComunaCod = "";
                CiudadCod = "";
                ContratoCodigo = 0;
                SegCesantiaCod = 0;
                SegCesantiaPorc = 0;
                FTermino = Convert.ToDateTime("01/01/1900".ToString());
                Nacionalidad = true;
                GratiTipo = 0;
                GratiValor = 0;
                Movilizacion = 0;
                Colacion = 0;
                Jubilado = 0;
                SegCesantia = true;
                SegCes11Años = false;

                // valores mínimos para las ayudas  combobox
                Jubilado = 1;
                // This second block overrides some values from the first. The end state is
                // Jubilado 1, FomaPago 1, EstadoCivilCodigo 1, ContratoCodigo 2, GratiTipo 1,
                // TipoSueldo 1, Sexo 1, PactadoCodigo 1 and GratZona 1.
                AfpCod = 0;
                ApvInstituc = 0;
                ApvTipo = 0;
                Banco = 0;
                CargoCodigo = 0;
                CcCodigo = 0;
                Ciudad = "";
                Comuna = "";
                FomaPago = 1;
                EstadoCivilCodigo = 1;
                IsaCodigo = 0;
                SegCesantiaCod = 0;
                ContratoCodigo = 2;
                PactadoCodigo = 0;
                TipoCtaBancaria = 0;
                GratiTipo = 1;
                TipoSueldo = 1;
                Sexo = 1;
                PactadoCodigo = 1;
                DepConvenido = 0;
                GratZona = 1;
                AfpAhorro = 0;
                SueEmpre = false;

                if (!Dbf)
                {
                    // were(false, false) stores the company, period and Rut filter in Were, and
                    // the query on the next lines uses that field.
                    were(false, false);
                    ClassBaseDatos CLBD = new ClassBaseDatos();
                    DataTable Dt = CLBD.TablaConFiltro(Tabla[0], "SELECT * FROM " + Tabla[0] + Were);
                    CLBD.LlenaCeroNulo(new string[] { "SegCesantia" }, 0, ref Dt, true);

                    // PerDts keeps the raw row set even when it is empty.
                    PerDts = Dt;

                    // When no row matches, only the defaults above remain and CargaNombres is not
                    // run.
                    if (Dt.Rows.Count > 0)
                    {
                        Cargadatos(Dt, 0);
                    }
                }
                else
                {
                    CargadatosDbf(Rut.ToString());
                }
            }
        }
        /// <summary>
        /// Loads one worker from the month's P book, mapping property names to book columns through
        /// CamposEquiv and DevDic. Only the first matching row is read; Dv, Numero, Oficina and the
        /// bank fields are left as they were.
        /// </summary>
        public void CargadatosDbf(string Rut)
        {
            Subruti SubRutina = new Subruti();
            // NombreLibro builds the book name from the period, and MRUT is compared to the Rut
            // text without quotes.
            DataTable dt1 = SubRutina.Tabla(SubRutina.NombreLibro("" + Libros.Personal, PerMes.ToString(), PerAño.ToString()), " where MRUT=" + Rut, ClassParametros.ConexionCliente);
            int I = 0;
            ClassBaseDatos CLBD = new ClassBaseDatos();
            CLBD.LlenaCeroNuloTodo(ref dt1);
            Dictionary<string, string> DictCampoEquiv = CLBD.CamposEquiv(true, "" + Tablas.Personal);
            // These 1900 defaults do not survive a failed parse, because DateTime.TryParse sets
            // its out value to DateTime.MinValue when parsing fails.
            DateTime[] Fe = { new DateTime(1900, 1, 1), new DateTime(1900, 1, 1) };
            if (dt1.Rows.Count > 0)
            {
                ApPat = dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "ApPat", false)].ToString();
                ApMat = dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "ApMat", false)].ToString();
                Nombres = dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Nombres", false)].ToString();
                AfpCod = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "AfpCod", false)].ToString());
                IsaCodigo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "IsaCodigo", false)].ToString());
                DateTime.TryParse(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "FInicio", false)].ToString(), out Fe[0]);
                DateTime.TryParse(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "FNacim", false)].ToString(), out Fe[1]);
                FInicio = Fe[0];
                FNacim = Fe[1];
                CargoCodigo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "CargoCodigo", false)].ToString());
                CcCodigo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "CcCodigo", false)].ToString());
                CfNormal = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "CfNormal", false)].ToString());
                CfInvalida = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "CfInvalida", false)].ToString());
                CfMaternal = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "CfMaternal", false)].ToString());
                CfSueldo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "CfSueldo", false)].ToString());
                TipoSueldo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "TipoSueldo", false)].ToString());
                Sueldo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Sueldo", false)].ToString());
                EstadoCivilCodigo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "EstadoCivilCodigo", false)].ToString());
                PactadoCodigo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "PactadoCodigo", false)].ToString());
                PactadoVAlor = Convert.ToDouble(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "PactadoVAlor", false)].ToString());
                Direcion = dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Direcion", false)].ToString();
                Fono = dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Fono", false)].ToString();
                // A stored 2 means true and any other number means false. A non-numeric value
                // throws FormatException.
                SegCesantia = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "SegCesantia", false)].ToString()) == 2;
                // FTermino becomes DateTime.MinValue if the termination date text does not parse.
                DateTime.TryParse(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "FTermino", false)].ToString(), out FTermino);
                Nacionalidad = CLBD.DevBooleano(dt1.Rows[I], CLBD.DevDic(DictCampoEquiv, "Nacionalidad", false));
                GratiTipo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "GratiTipo", false)].ToString());
                GratiValor = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "GratiValor", false)].ToString());
                Movilizacion = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Movilizacion", false)].ToString());
                Colacion = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Colacion", false)].ToString());
                FomaPago = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "FomaPago", false)].ToString());
                // The source value 2 becomes 3, and anything else becomes 1.
                Jubilado = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Jubilado", false)].ToString()) == 2 ? 3 : 1;
                Sexo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "Sexo", false)].ToString());
                PactadoCodigo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "PactadoCodigo", false)].ToString());
                DepConvenido = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "DepConvenido", false)].ToString());
                GratZona = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "GratZona", false)].ToString());
                // A positive APV type is lowered by one, for example 3 to 2, matching RecuperaDbf.
                ApvTipo = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "ApvTipo", false)].ToString()); if (ApvTipo > 0) ApvTipo--;
                ApvInstituc = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "ApvInstituc", false)].ToString());
                ApvValor = Convert.ToDouble(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "ApvValor", false)].ToString());
                AfpAhorro = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "AfpAhorro", false)].ToString());
                // Older books may lack MSUEEMP; in that case SueEmpre keeps the false set by
                // Recupera.
                if (dt1.Columns.Contains("MSUEEMP"))
                {
                    SueEmpre = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "SueEmpre", false)].ToString()) == 2;
                }
                SegCes11Años = Convert.ToInt32(dt1.Rows[I][CLBD.DevDic(DictCampoEquiv, "SegCes11Años", false)].ToString()) == 2;
            }
        }

        /// <summary>
        /// Copies row Reg of a personnel-table result into the fields, by column name. Rut is not
        /// read, so callers such as TraspasoMesAnt set it afterwards. CargaNombres runs at the end
        /// to fill the display names.
        /// </summary>
        public void Cargadatos(DataTable Dt, int Reg)
        {
            ClassBaseDatos CLBD = new ClassBaseDatos();

            Dv = Dt.Rows[Reg]["Dv"].ToString();
            ApPat = Dt.Rows[Reg]["ApPat"].ToString();
            ApMat = Dt.Rows[Reg]["ApMat"].ToString();
            Nombres = Dt.Rows[Reg]["Nombres"].ToString();
            AfpCod = Convert.ToInt32(Dt.Rows[Reg]["AfpCod"].ToString());
            IsaCodigo = Convert.ToInt32(Dt.Rows[Reg]["IsaCodigo"].ToString());
            // Convert.ToDateTime throws FormatException on an empty or unparsable cell, so every
            // row needs valid FInicio, FNacim and FTermino.
            FInicio = Convert.ToDateTime(Dt.Rows[Reg]["FInicio"].ToString());
            FNacim = Convert.ToDateTime(Dt.Rows[Reg]["FNacim"].ToString());
            CargoCodigo = Convert.ToInt32(Dt.Rows[Reg]["CargoCodigo"].ToString());
            CcCodigo = Convert.ToInt32(Dt.Rows[Reg]["CcCodigo"].ToString());
            CfNormal = Convert.ToInt32(Dt.Rows[Reg]["CfNormal"].ToString());
            CfInvalida = Convert.ToInt32(Dt.Rows[Reg]["CfInvalida"].ToString());
            CfMaternal = Convert.ToInt32(Dt.Rows[Reg]["CfMaternal"].ToString());
            CfSueldo = Convert.ToInt32(Dt.Rows[Reg]["CfSueldo"].ToString());
            TipoSueldo = Convert.ToInt32(Dt.Rows[Reg]["TipoSueldo"].ToString());
            Sueldo = Convert.ToInt32(Dt.Rows[Reg]["Sueldo"].ToString());
            EstadoCivilCodigo = Convert.ToInt32(Dt.Rows[Reg]["EstadoCivilCodigo"].ToString());
            PactadoCodigo = Convert.ToInt32(Dt.Rows[Reg]["PactadoCodigo"].ToString());
            PactadoVAlor = Convert.ToDouble(Dt.Rows[Reg]["PactadoVAlor"].ToString());
            Direcion = Dt.Rows[Reg]["Direcion"].ToString();

            // Only the number and office are trimmed here. Contrato trims the address parts itself
            // when it builds the text.
            Numero = Dt.Rows[Reg]["Numero"].ToString().Trim();
            Oficina = Dt.Rows[Reg]["Oficina"].ToString().Trim();

            Fono = Dt.Rows[Reg]["Fono"].ToString();
            Celular = Dt.Rows[Reg]["Celular"].ToString();
            ComunaCod = Dt.Rows[Reg]["ComunaCod"].ToString();
            CiudadCod = Dt.Rows[Reg]["CiudadCod"].ToString();
            ContratoCodigo = Convert.ToInt32(Dt.Rows[Reg]["ContratoCodigo"].ToString());
            SegCesantia = CLBD.DevBooleano(Dt.Rows[Reg], "SegCesantia");
            SegCesantiaCod = Convert.ToInt32(Dt.Rows[Reg]["SegCesantiaCod"].ToString());
            FTermino = Convert.ToDateTime(Dt.Rows[Reg]["FTermino"].ToString());
            Nacionalidad = CLBD.DevBooleano(Dt.Rows[Reg], "Nacionalidad");
            NacionalNomb = Dt.Rows[Reg]["NacionalNomb"].ToString();
            GratiTipo = Convert.ToInt32(Dt.Rows[Reg]["GratiTipo"].ToString());
            GratiValor = Convert.ToInt32(Dt.Rows[Reg]["GratiValor"].ToString());
            Movilizacion = Convert.ToInt32(Dt.Rows[Reg]["Movilizacion"].ToString());
            Colacion = Convert.ToInt32(Dt.Rows[Reg]["Colacion"].ToString());
            FomaPago = Convert.ToInt32(Dt.Rows[Reg]["FomaPago"].ToString());
            Jubilado = Convert.ToInt32(Dt.Rows[Reg]["Jubilado"].ToString());
            Sexo = Convert.ToInt32(Dt.Rows[Reg]["Sexo"].ToString());
            PactadoCodigo = Convert.ToInt32(Dt.Rows[Reg]["PactadoCodigo"].ToString());
            DepConvenido = Convert.ToInt32(Dt.Rows[Reg]["DepConvenido"].ToString());
            GratZona = Convert.ToInt32(Dt.Rows[Reg]["GratZona"].ToString());
            ApvTipo = Convert.ToInt32(Dt.Rows[Reg]["ApvTipo"].ToString());
            ApvInstituc = Convert.ToInt32(Dt.Rows[Reg]["ApvInstituc"].ToString());
            ApvValor = Convert.ToDouble(Dt.Rows[Reg]["ApvValor"].ToString());
            AfpAhorro = Convert.ToInt32(Dt.Rows[Reg]["AfpAhorro"].ToString());
            SueEmpre = CLBD.DevBooleano(Dt.Rows[Reg], "SueEmpre");
            SegCes11Años = CLBD.DevBooleano(Dt.Rows[Reg], "SegCes11Años");
            // The 1 is only a starting value: the TryParse on the next lines overwrites it, with 0
            // when the cell does not parse.
            TipoCtaBancaria = 1;
            int.TryParse(Dt.Rows[Reg]["Banco"].ToString(), out Banco);
            Int64.TryParse(Dt.Rows[Reg]["CtaBancaria"].ToString(), out CtaBancaria);
            int.TryParse(Dt.Rows[Reg]["TipoCtaBancaria"].ToString(), out TipoCtaBancaria);
            // Payment form 3 with no account type gets type 1. For example, FomaPago 3 and
            // TipoCtaBancaria 0 end with TipoCtaBancaria 1.
            if (FomaPago == 3)
            {
                if (TipoCtaBancaria == 0)
                {
                    TipoCtaBancaria = 1;
                }
            }

            CargaNombres();
        }

        /// <summary>
        /// Reads every row of the current period's P book into the fields one at a time. With graba
        /// true, each row is saved through Graba; otherwise the fields end up holding the last row.
        /// If the book file is missing, nothing changes.
        /// </summary>
        public void RecuperaDbf(bool graba)
        {
            Subruti SubRutina = new Subruti();
            // The book name is "P", the client code, mesp of the month and the last two digits of
            // the year. PerAño must have four digits for Substring(2, 2).
            string Arch = "P" + ClassParametros.CodigoCliente + SubRutina.mesp(PerMes) + PerAño.ToString().Substring(2, 2);
            // These three lists say which columns are numeric, text or date for the null-filling
            // helpers, so that the conversions below do not meet empty cells.
            string[] CampostrNumerico = new string[]{"MRUT","MESCIV","MCARGO","MCENCO","MTICON","MTIPSU","MVALSU","MGRATI","MCARGA","MCARGA1",
                                            "MCARGA2","MBONO","MCODAF","MAHORR","MCODIS","MTICOT","MPACTA","MSEXO","MMOVIL","MCOLAC","MSUFAM","MFPAGO","MNUMCT",
                                            "MBANCO","MGRZON","MAHOTIP","MAHOINS","MAHOMON","MSEGCES","MDEPCOM","MSEGINS","MJUBILA","MNACION","MSC11","MSUEEMP" };
            string[] CampostrTexto = new string[]{"MDIG","MAPPAT","MAPMAT","MNOMBR","MDIREC","MCOMUN","MCIUDA","MFONO"};
            string[] CampostrFecha = new string[] { "MFINIC", "MFTERM", "MFNACI", "MFECAMB" };
            if (SubRutina.ExisteArchivo(ClassParametros.CarpetaSistema + "\\" + ClassParametros.CodigoCliente, Arch + ".DBF"))
            {
                DataTable Dt = SubRutina.Tabla(Arch, "", ClassParametros.ConexionCliente);
                // The column is added so that MSUEEMP can be read below on books that lack it.
                if (!Dt.Columns.Contains("MSUEEMP"))
                {
                    Dt.Columns.Add("MSUEEMP", typeof(int));
                }


                SubRutina.LlenaCeroNulo(CampostrNumerico, 0, ref Dt, true);
                SubRutina.LlenaEspacioNulo(CampostrTexto, true, 0, ref Dt, "c");
                SubRutina.LlenaEspacioNulo(CampostrFecha, true, 0, ref Dt, "f");
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    Rut = Convert.ToInt32(Dt.Rows[i]["MRUT"].ToString());
                    Dv = Dt.Rows[i]["MDIG"].ToString();
                    ApPat = Dt.Rows[i]["MAPPAT"].ToString();
                    ApMat = Dt.Rows[i]["MAPMAT"].ToString();
                    Nombres = Dt.Rows[i]["MNOMBR"].ToString();
                    AfpCod = Convert.ToInt32(Dt.Rows[i]["MCODAF"].ToString());
                    IsaCodigo = Convert.ToInt32(Dt.Rows[i]["MCODIS"].ToString());
                    FInicio = Convert.ToDateTime(Dt.Rows[i]["MFINIC"].ToString());
                    FNacim = Convert.ToDateTime(Dt.Rows[i]["MFNACI"].ToString());
                    CargoCodigo = Convert.ToInt32(Dt.Rows[i]["MCARGO"].ToString());
                    CcCodigo = Convert.ToInt32(Dt.Rows[i]["MCENCO"].ToString());
                    CfNormal = Convert.ToInt32(Dt.Rows[i]["MCARGA"].ToString());
                    CfInvalida = Convert.ToInt32(Dt.Rows[i]["MCARGA1"].ToString());
                    CfMaternal = Convert.ToInt32(Dt.Rows[i]["MCARGA2"].ToString());
                    CfSueldo = Convert.ToInt32(Dt.Rows[i]["MSUFAM"].ToString());
                    TipoSueldo = Convert.ToInt32(Dt.Rows[i]["MTIPSU"].ToString());
                    Sueldo = Convert.ToInt32(Dt.Rows[i]["MVALSU"].ToString());
                    EstadoCivilCodigo = Convert.ToInt32(Dt.Rows[i]["MESCIV"].ToString());
                    PactadoCodigo = Convert.ToInt32(Dt.Rows[i]["MTICOT"].ToString());
                    PactadoVAlor = Convert.ToDouble(Dt.Rows[i]["MPACTA"].ToString());
                    Direcion = Dt.Rows[i]["MDIREC"].ToString();
                    Numero = "";
                    Oficina = "";
                    Fono = SubRutina.RtLargo(Dt.Rows[i]["MFONO"].ToString(), 15);
                    Celular = "";
                    ComunaCod = "";
                    CiudadCod = "";
                    ContratoCodigo = Convert.ToInt32(Dt.Rows[i]["MTICON"].ToString());
                    FTermino = Convert.ToDateTime(Dt.Rows[i]["MFTERM"].ToString());
                    // Any nonzero MNACION counts as Chilean nationality, and zero leaves
                    // NacionalNomb empty.
                    Nacionalidad = Convert.ToBoolean(Convert.ToInt32(Dt.Rows[i]["MNACION"].ToString()));
                    if (Nacionalidad)
                    {
                        NacionalNomb = "Chilena";
                    }
                    else
                    {
                        NacionalNomb = "";
                    }
                    GratiTipo = Convert.ToInt32(Dt.Rows[i]["MGRATI"].ToString());
                    GratiValor = Convert.ToInt32(Dt.Rows[i]["MBONO"].ToString());
                    Movilizacion = Convert.ToInt32(Dt.Rows[i]["MMOVIL"].ToString());
                    Colacion = Convert.ToInt32(Dt.Rows[i]["MCOLAC"].ToString());
                    // TryParse overwrites the preset 1 with 0 on failure, so the check that
                    // follows restores 1. For example, text "x" ends as FomaPago 1.
                    FomaPago = 1;
                    Int32.TryParse(Dt.Rows[i]["MFPAGO"].ToString(), out FomaPago);
                    if (FomaPago == 0) FomaPago = 1;
                    if (Convert.ToInt32(Dt.Rows[i]["MJUBILA"].ToString()) == 2)
                    {
                        Jubilado = 3;
                    }
                    else
                    {
                        Jubilado = 1;
                    }

                    Sexo = Convert.ToInt32(Dt.Rows[i]["MSEXO"].ToString());
                    DepConvenido = Convert.ToInt32(Dt.Rows[i]["MDEPCOM"].ToString());
                    GratZona = Convert.ToInt32(Dt.Rows[i]["MGRZON"].ToString());
                    CfSueldo = Convert.ToInt32(Dt.Rows[i]["MSUFAM"].ToString());
                    ApvTipo = 0; Int32.TryParse(Dt.Rows[i]["MAHOTIP"].ToString(), out ApvTipo);
                    if (ApvTipo > 0) ApvTipo--;
                    ApvInstituc = Convert.ToInt32(Dt.Rows[i]["MAHOINS"].ToString());
                    ApvValor = Convert.ToDouble(Dt.Rows[i]["MAHOMON"].ToString());
                    Banco = Convert.ToInt32(Dt.Rows[i]["MBANCO"].ToString());
                    // Only the digits of MNUMCT are parsed, so "12-345" becomes 12345. Text with
                    // no digits leaves 0.
                    CtaBancaria = 0; Int64.TryParse(SubRutina.DevSoloNumero(Dt.Rows[i]["MNUMCT"].ToString()), out CtaBancaria);
                    TipoCtaBancaria = 0;
                    SegCesantia = false;
                    // The DBF flags use 2 for yes: MSEGCES, MSC11 and MSUEEMP each become true
                    // only when equal to 2.
                    if (Convert.ToInt32(Dt.Rows[i]["MSEGCES"].ToString()) == 2)
                    {
                        SegCesantia = true;
                    }
                    SegCesantiaCod = Convert.ToInt32(Dt.Rows[i]["MSEGINS"].ToString());
                    SegCes11Años = false;
                    if (Convert.ToInt32(Dt.Rows[i]["MSC11"].ToString()) == 2)
                    {
                        SegCes11Años = true;
                    }
                    AfpAhorro = Convert.ToInt32(Dt.Rows[i]["MAHORR"].ToString());

                    SueEmpre = false;
                    if (Convert.ToInt32(Dt.Rows[i]["MSUEEMP"].ToString()) == 2)
                    {
                        SueEmpre = true;
                    }
                    // Each row is saved with the current PerEmpresa, PerMes and PerAño and the Rut
                    // just read, so the whole book is copied into the personnel table.
                    if (graba)
                    {
                        Graba();
                    }
                }
            }
        }
        #endregion



        #region GraBar
        /// <summary>
        /// Inserts or updates the current worker's row, then saves the matching variables record.
        /// It returns false if either save fails, and the variables save is skipped when the first
        /// one fails.
        /// </summary>
        public bool Graba()
        {
            bool Devu = true;
            Subruti SubRutina = new Subruti();
            // This sets InsUpd and Were, which the SQL built on the next lines depends on.
            ExisteRegistro();
            ClassBaseDatos CLBD = new ClassBaseDatos();
            string SqlGraba = CLBD.SqlGraba(Tabla[0], ISqlStr(Tabla[0]), InsUpd, Were, true);
            Devu = CLBD.Graba(SqlGraba);

            if (Devu)
            {
                // The variables object gets the same period and Rut and loads its current data
                // before GrabaParam writes it back.
                ClassPersDatosVariables Cpv = new ClassPersDatosVariables();
                Cpv.PerAño_ = PerAño;
                Cpv.PerEmpresa_ = PerEmpresa;
                Cpv.PerMes_ = PerMes;
                Cpv.Rut_ = Rut;
                Cpv.RecuperaDatosVar();
                Devu = Cpv.GrabaParam();
            }
            return Devu;
        }

        /// <summary>
        /// Tries saves with a growing prefix of the field list, starting with the first four fields
        /// at I = 3. It shows a message for each outcome, removes the row after each successful
        /// write, and stops at the first failure, returning false.
        /// </summary>
        public bool Graba1()
        {
            bool Devu = true;
            Subruti SubRutina = new Subruti();
            ExisteRegistro();
            ClassBaseDatos CLBD = new ClassBaseDatos();
            string[,] ValoresCampos = ISqlStr(Tabla[0]);
            for (int I = 3; I < ValoresCampos.GetLength(0); I++)
            {
                string[,] Cvar = new string[I + 1, 3];
                for (int I1 = 0; I1 <= I; I1++)
                {
                    Cvar[I1, 0] = ValoresCampos[I1, 0];
                    Cvar[I1, 1] = ValoresCampos[I1, 1];
                    Cvar[I1, 2] = ValoresCampos[I1, 2];
                }
                // This uses SubRutina.SqlGraba, not the ClassBaseDatos version that Graba uses.
                Devu = CLBD.Graba(SubRutina.SqlGraba(Tabla[0], Cvar, InsUpd, Were, true));
                if (Devu)
                {
                    MessageBox.Show("grabé " + I + " campos");
                    CLBD.EliminaRegistro(Tabla[0], Were);
                }
                else
                {
                    MessageBox.Show("NO PUDE GRABAR " + I + " campos" + SubRutina.SqlGraba(Tabla[0], Cvar, InsUpd, Were, true));
                    break;
                }
            }
            return Devu;

        }

        /// <summary>
        /// Counts rows with this worker's key to choose UPDATE or INSERT. It stores the choice in
        /// InsUpd and the matching filter in Were, both of which hold the same company, period and
        /// Rut condition.
        /// </summary>
        private string ExisteRegistro()
        {
            ClassBaseDatos CLBD = new ClassBaseDatos();
            if (CLBD.ExisteRegistro("SELECT COUNT(Rut) FROM " + Tabla[0] + DevuelveWere()))
            {
                InsUpd = "" + TipoGrabacion.UPDATE;
                Were = DevuelveWere();
            }
            else
            {
                InsUpd = "" + TipoGrabacion.INSERT;
                Were = were(false, false);
            }
            return InsUpd;
        }
        /// <summary>
        /// Builds the key filter for company, period and Rut without touching Were.
        /// </summary>
        private string DevuelveWere()
        {
            return " WHERE PerEmpresa=" + PerEmpresa + " AND PerMes=" + PerMes
                   + " AND PerAño=" + PerAño + " AND  Rut=" + Rut;
        }
        /// <summary>
        /// Returns 55 rows of column name, value as text and a type code from CampoTipo for the
        /// value's CLR type name. The row order is the column order passed to the SQL builders.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] Devu = new string[1, 0]; ;
            Subruti SubRutina = new Subruti();
            string[,] Cvar = new string[55, 3];

            // Rows 0 to 3 are the period key columns, which Graba1 always includes.
            Cvar[0, 0] = "PerCliente";
            Cvar[0, 1] = "" + PerCliente;
            Cvar[0, 2] = SubRutina.CampoTipo(PerCliente.GetType().ToString());
            Cvar[1, 0] = "PerEmpresa";
            Cvar[1, 1] = "" + PerEmpresa;
            Cvar[1, 2] = SubRutina.CampoTipo(PerEmpresa.GetType().ToString());
            Cvar[2, 0] = "PerMes";
            Cvar[2, 1] = "" + PerMes;
            Cvar[2, 2] = SubRutina.CampoTipo(PerMes.GetType().ToString());
            Cvar[3, 0] = "PerAño";
            Cvar[3, 1] = "" + PerAño;
            Cvar[3, 2] = SubRutina.CampoTipo(PerAño.GetType().ToString());


            Cvar[4, 0] = "Rut";
            Cvar[4, 1] = "" + Rut;
            Cvar[4, 2] = SubRutina.CampoTipo(Rut.GetType().ToString());
            Cvar[5, 0] = "Dv";
            Cvar[5, 1] = "" + Dv;
            Cvar[5, 2] = SubRutina.CampoTipo(Dv.GetType().ToString());
            Cvar[6, 0] = "ApPat";
            Cvar[6, 1] = "" + ApPat;
            Cvar[6, 2] = SubRutina.CampoTipo(ApPat.GetType().ToString());
            Cvar[7, 0] = "ApMat";
            Cvar[7, 1] = "" + ApMat;
            Cvar[7, 2] = SubRutina.CampoTipo(ApMat.GetType().ToString());
            Cvar[8, 0] = "Nombres";
            Cvar[8, 1] = "" + Nombres;
            Cvar[8, 2] = SubRutina.CampoTipo(Nombres.GetType().ToString());
            // DateTime values become text through the current culture's ToString, so the SQL
            // builders receive culture-dependent date text.
            Cvar[9, 0] = "FInicio";
            Cvar[9, 1] = "" + FInicio;
            Cvar[9, 2] = SubRutina.CampoTipo(FInicio.GetType().ToString());
            Cvar[10, 0] = "FNacim";
            Cvar[10, 1] = "" + FNacim;
            Cvar[10, 2] = SubRutina.CampoTipo(FNacim.GetType().ToString());
            Cvar[11, 0] = "FTermino";
            Cvar[11, 1] = "" + FTermino;
            Cvar[11, 2] = SubRutina.CampoTipo(FTermino.GetType().ToString());
            Cvar[12, 0] = "CargoCodigo";
            Cvar[12, 1] = "" + CargoCodigo;
            Cvar[12, 2] = SubRutina.CampoTipo(CargoCodigo.GetType().ToString());
            Cvar[13, 0] = "CcCodigo";
            Cvar[13, 1] = "" + CcCodigo;
            Cvar[13, 2] = SubRutina.CampoTipo(CcCodigo.GetType().ToString());
            Cvar[14, 0] = "EstadoCivilCodigo";
            Cvar[14, 1] = "" + EstadoCivilCodigo;
            Cvar[14, 2] = SubRutina.CampoTipo(EstadoCivilCodigo.GetType().ToString());
            Cvar[15, 0] = "Sexo";
            Cvar[15, 1] = "" + Sexo;
            Cvar[15, 2] = SubRutina.CampoTipo(Sexo.GetType().ToString());
            Cvar[16, 0] = "TipoSueldo";
            Cvar[16, 1] = "" + TipoSueldo;
            Cvar[16, 2] = SubRutina.CampoTipo(TipoSueldo.GetType().ToString());


            Cvar[17, 0] = "Direcion";
            Cvar[17, 1] = "" + Direcion;
            Cvar[17, 2] = SubRutina.CampoTipo(Direcion.GetType().ToString());
            Cvar[18, 0] = "Numero";
            Cvar[18, 1] = "" + Numero;
            Cvar[18, 2] = SubRutina.CampoTipo(Numero.GetType().ToString());
            Cvar[19, 0] = "Oficina";
            Cvar[19, 1] = "" + Oficina;
            Cvar[19, 2] = SubRutina.CampoTipo(Oficina.GetType().ToString());
            Cvar[20, 0] = "ComunaCod";
            Cvar[20, 1] = "" + ComunaCod;
            Cvar[20, 2] = SubRutina.CampoTipo(ComunaCod.GetType().ToString());
            Cvar[21, 0] = "CiudadCod";
            Cvar[21, 1] = "" + CiudadCod;
            Cvar[21, 2] = SubRutina.CampoTipo(CiudadCod.GetType().ToString());
            Cvar[22, 0] = "Fono";
            Cvar[22, 1] = "" + Fono;
            Cvar[22, 2] = SubRutina.CampoTipo(Fono.GetType().ToString());
            Cvar[23, 0] = "Celular";
            Cvar[23, 1] = "" + Celular;
            Cvar[23, 2] = SubRutina.CampoTipo(Celular.GetType().ToString());
            Cvar[24, 0] = "ContratoCodigo";
            Cvar[24, 1] = "" + ContratoCodigo;
            Cvar[24, 2] = SubRutina.CampoTipo(ContratoCodigo.GetType().ToString());
            // Booleans become "True" or "False" text through string concatenation.
            Cvar[25, 0] = "Nacionalidad";
            Cvar[25, 1] = "" + Nacionalidad;
            Cvar[25, 2] = SubRutina.CampoTipo(Nacionalidad.GetType().ToString());
            Cvar[26, 0] = "NacionalNomb";
            Cvar[26, 1] = "" + NacionalNomb;
            Cvar[26, 2] = SubRutina.CampoTipo(NacionalNomb.GetType().ToString());
            Cvar[27, 0] = "FomaPago";
            Cvar[27, 1] = "" + FomaPago;
            Cvar[27, 2] = SubRutina.CampoTipo(FomaPago.GetType().ToString());
            Cvar[28, 0] = "Banco";
            Cvar[28, 1] = "" + Banco;
            Cvar[28, 2] = SubRutina.CampoTipo(Banco.GetType().ToString());
            Cvar[29, 0] = "CtaBancaria";
            Cvar[29, 1] = "" + CtaBancaria;
            Cvar[29, 2] = SubRutina.CampoTipo(CtaBancaria.GetType().ToString());
            Cvar[30, 0] = "TipoCtaBancaria";
            Cvar[30, 1] = "" + TipoCtaBancaria;
            Cvar[30, 2] = SubRutina.CampoTipo(TipoCtaBancaria.GetType().ToString());

            Cvar[31, 0] = "Sueldo";
            Cvar[31, 1] = "" + Sueldo;
            Cvar[31, 2] = SubRutina.CampoTipo(Sueldo.GetType().ToString());
            Cvar[32, 0] = "GratiTipo";
            Cvar[32, 1] = "" + GratiTipo;
            Cvar[32, 2] = SubRutina.CampoTipo(GratiTipo.GetType().ToString());
            Cvar[33, 0] = "GratiValor";
            Cvar[33, 1] = "" + GratiValor;
            Cvar[33, 2] = SubRutina.CampoTipo(GratiValor.GetType().ToString());
            Cvar[34, 0] = "Movilizacion";
            Cvar[34, 1] = "" + Movilizacion;
            Cvar[34, 2] = SubRutina.CampoTipo(Movilizacion.GetType().ToString());
            Cvar[35, 0] = "Colacion";
            Cvar[35, 1] = "" + Colacion;
            Cvar[35, 2] = SubRutina.CampoTipo(Colacion.GetType().ToString());
            Cvar[36, 0] = "CfNormal";
            Cvar[36, 1] = "" + CfNormal;
            Cvar[36, 2] = SubRutina.CampoTipo(CfNormal.GetType().ToString());
            Cvar[37, 0] = "CfInvalida";
            Cvar[37, 1] = "" + CfInvalida;
            Cvar[37, 2] = SubRutina.CampoTipo(CfInvalida.GetType().ToString());
            Cvar[38, 0] = "CfMaternal";
            Cvar[38, 1] = "" + CfMaternal;
            Cvar[38, 2] = SubRutina.CampoTipo(CfMaternal.GetType().ToString());
            Cvar[39, 0] = "CfSueldo";
            Cvar[39, 1] = "" + CfSueldo;
            Cvar[39, 2] = SubRutina.CampoTipo(CfSueldo.GetType().ToString());
            Cvar[40, 0] = "Jubilado";
            Cvar[40, 1] = "" + Jubilado;
            Cvar[40, 2] = SubRutina.CampoTipo(Jubilado.GetType().ToString());
            Cvar[41, 0] = "AfpCod";
            Cvar[41, 1] = "" + AfpCod;
            Cvar[41, 2] = SubRutina.CampoTipo(AfpCod.GetType().ToString());
            Cvar[42, 0] = "IsaCodigo";
            Cvar[42, 1] = "" + IsaCodigo;
            Cvar[42, 2] = SubRutina.CampoTipo(IsaCodigo.GetType().ToString());
            Cvar[43, 0] = "PactadoCodigo";
            Cvar[43, 1] = "" + PactadoCodigo;
            Cvar[43, 2] = SubRutina.CampoTipo(PactadoCodigo.GetType().ToString());
            Cvar[44, 0] = "PactadoVAlor";
            Cvar[44, 1] = "" + PactadoVAlor;
            Cvar[44, 2] = SubRutina.CampoTipo(PactadoVAlor.GetType().ToString());
            Cvar[45, 0] = "SegCesantia";
            Cvar[45, 1] = "" + SegCesantia;
            Cvar[45, 2] = SubRutina.CampoTipo(SegCesantia.GetType().ToString());
            Cvar[46, 0] = "SegCesantiaCod";
            Cvar[46, 1] = "" + SegCesantiaCod;
            Cvar[46, 2] = SubRutina.CampoTipo(SegCesantiaCod.GetType().ToString());
            Cvar[47, 0] = "SegCes11Años";
            Cvar[47, 1] = "" + SegCes11Años;
            Cvar[47, 2] = SubRutina.CampoTipo(SegCes11Años.GetType().ToString());
            Cvar[48, 0] = "ApvTipo";
            Cvar[48, 1] = "" + ApvTipo;
            Cvar[48, 2] = SubRutina.CampoTipo(ApvTipo.GetType().ToString());
            Cvar[49, 0] = "ApvInstituc";
            Cvar[49, 1] = "" + ApvInstituc;
            Cvar[49, 2] = SubRutina.CampoTipo(ApvInstituc.GetType().ToString());
            Cvar[50, 0] = "ApvValor";
            Cvar[50, 1] = "" + ApvValor;
            Cvar[50, 2] = SubRutina.CampoTipo(ApvValor.GetType().ToString());
            Cvar[51, 0] = "DepConvenido";
            Cvar[51, 1] = "" + DepConvenido;
            Cvar[51, 2] = SubRutina.CampoTipo(DepConvenido.GetType().ToString());
            Cvar[52, 0] = "GratZona";
            Cvar[52, 1] = "" + GratZona;
            Cvar[52, 2] = SubRutina.CampoTipo(GratZona.GetType().ToString());
            Cvar[53, 0] = "AfpAhorro";
            Cvar[53, 1] = "" + AfpAhorro;
            Cvar[53, 2] = SubRutina.CampoTipo(AfpAhorro.GetType().ToString());
            Cvar[54, 0] = "SueEmpre";
            Cvar[54, 1] = "" + SueEmpre;
            Cvar[54, 2] = SubRutina.CampoTipo(SueEmpre.GetType().ToString());

            Devu = Cvar;
            return Devu;
        }

        /// <summary>
        /// Refreshes every display name from its code through NombresCbo, except Comuna and Ciudad,
        /// which are refreshed only when their codes are non-blank.
        /// </summary>
        private void CargaNombres()
        {
            ClassBaseDatos CLBD = new ClassBaseDatos();
            CargoNombre = CLBD.NombresCbo("" + Tablas.Cargos, CargoCodigo.ToString());
            CcNombre = CLBD.NombresCbo("" + Tablas.CentroCosto, CcCodigo.ToString());
            EstadoCivilNombre = CLBD.NombresCbo("" + TbVir.EstCivil, EstadoCivilCodigo.ToString());
            ContratoNombre = CLBD.NombresCbo("" + TbVir.TipoContrato, ContratoCodigo.ToString());
            TipoSueldoNom = CLBD.NombresCbo("" + TbVir.TipoSueldo, TipoSueldo.ToString());
            IsaNombre = CLBD.NombresCbo("" + Tablas.Isapre, IsaCodigo.ToString());
            PactadoNombre = CLBD.NombresCbo("" + TbVir.TipoCotIsapre, PactadoCodigo.ToString());
            // The unemployment insurance name is taken from the Afp lookup table, the same one
            // used for AfpNom.
            SegCesantiaNom = CLBD.NombresCbo("" + Tablas.Afp, SegCesantiaCod.ToString());
            AfpNom = CLBD.NombresCbo("" + Tablas.Afp, AfpCod.ToString());
            if (ComunaCod.Trim().Length > 0)
            {
                Comuna = CLBD.NombresCbo("" + Tablas.Comuna, ComunaCod.ToString());
            }
            if (CiudadCod.Trim().Length > 0)
            {
                Ciudad = CLBD.NombresCbo("" + Tablas.Ciudad, CiudadCod.ToString());
            }
        }

        /// <summary>
        /// Deletes the worker's personnel row and, only if that succeeds, the matching variables
        /// record. It returns false if either deletion fails.
        /// </summary>
        public bool Elimina()
        {
            bool Devu = true;
            Subruti SubRutina = new Subruti();
            InsUpd = "" + TipoGrabacion.DELETE;
            // Sets InsUpd to DELETE and Were to the key filter, and both fields keep those values
            // after the method returns.
            Were = DevuelveWere();
            StringBuilder Sb = new StringBuilder(SubRutina.SqlGraba(Tabla[0], ISqlStr(Tabla[0]), InsUpd, Were, true));

            ClassBaseDatos CLBD = new ClassBaseDatos();
            if (!CLBD.EliminaRegistro(Tabla[0], Were))
            {
                Devu = false;
            }
            else
            {
                // The variables object is loaded with the same key before its own Elimina runs.
                ClassPersDatosVariables Cpv = new ClassPersDatosVariables();
                Cpv.PerAño_ = PerAño;
                Cpv.PerEmpresa_ = PerEmpresa;
                Cpv.PerMes_ = PerMes;
                Cpv.Rut_ = Rut;
                Cpv.RecuperaDatosVar();
                Devu = Cpv.Elimina();
            }
            return Devu;
        }


        #endregion

        #region Recuperaciones

        /// <summary>
        /// Loads Rut, Dv and names for the whole company period into PerDts, sorted by paternal
        /// surname, maternal surname and given names. It also leaves the period filter in Were.
        /// </summary>
        public void RecuperaAyuda()
        {
            ClassBaseDatos CLBD = new ClassBaseDatos();
            StringBuilder Sb = new StringBuilder("SELECT Rut,Dv,ApPat,ApMat,Nombres FROM " + Tabla[0]);
            were(false, true);
            Sb.Append(Were + " ORDER BY ApPat,ApMat,Nombres");
            PerDts = CLBD.TablaConFiltro(Tabla[0], Sb.ToString());
        }

        /// <summary>
        /// Returns a DataSet with a header table of personnel rows and a detail table of variables
        /// rows, named from EncabDetalle. The tables come from the SQL tables filtered by period,
        /// or from the period's P and D books.
        /// </summary>
        public DataSet RecuperaToda(bool Dbf)
        {
            ClassBaseDatos CLBD = new ClassBaseDatos();
            Subruti SubRutina = new Subruti();
            DataTable Dt = new DataTable();
            DataTable Dt1 = new DataTable();
            string[] LibProc = { "", "" };
            if (Dbf)
            {
                LibProc[0] = SubRutina.NombreLibro("" + Libros.Personal, PerMes.ToString(), PerAño.ToString());
                // The D book name replaces the leading character of the P book name with "D" and
                // keeps the next seven characters, so the P name must be at least eight characters
                // long.
                LibProc[1] = "D"+LibProc[0].Substring(1, 7);
                if (SubRutina.ExisteArchivo(false,LibProc[0]))
                { 
               
                Dt = SubRutina.Tabla(LibProc[0], "", ClassParametros.ConexionCliente);
                Dt1 = SubRutina.Tabla(LibProc[1], "", ClassParametros.ConexionCliente);

                }
                else 
                { 
                // When the period's P book is missing, the two fixed tables on the Dbf connection
                // are read instead, unfiltered.
                Dt = SubRutina.Tabla("PCODMMAA", "", ClassParametros.ConexionDbf);
                Dt1 = SubRutina.Tabla("DCODMMAA", "", ClassParametros.ConexionDbf);

                }
            }
            else
            {
              
                // Both SQL queries use the company and period filter without Rut.
                Dt = CLBD.TablaConFiltro(Tabla[0], "SELECT * FROM " + Tabla[0] + were(false, true));
                Dt1 = CLBD.TablaConFiltro(Tabla[1], "SELECT * FROM " + Tabla[1] + were(false, true));


            }
            Dt.TableName = "" + EncabDetalle.Encabezamiento;
            Dt1.TableName = "" + EncabDetalle.Detalle;
            DataSet Ds = new DataSet();
            Ds.Tables.Add(Dt);
            Ds.Tables.Add(Dt1);
            return Ds;
        }

        /// <summary>
        /// recupera solo necesario para centro de costo
        /// </summary>
        /// <param name="SoloUnCc"></param>
        /// <param name="Ccosto"></param>
        public void RecuperaToda(bool SoloUnCc, int Ccosto)
        {
            // Loads the period's personnel rows into DtToda, either all of them by Rut or one cost
            // centre sorted by paternal surname. were runs first so that Were holds the period
            // filter appended below.
            ClassBaseDatos CLBD = new ClassBaseDatos();
            StringBuilder Sb = new StringBuilder("SELECT * FROM " + Tabla[0]);
            were(false, true);
            if (!SoloUnCc)
            {
                Sb.Append(Were + " ORDER BY Rut");
            }
            else
            {
                Sb.Append(WereCc(Ccosto.ToString()));
            }
            DtToda = CLBD.TablaConFiltro(Tabla[0], Sb.ToString());

        }

        /// <summary>
        /// total de empleados de la empresa
        /// </summary>
        /// <returns></returns>
        public int TotalEmpleados()
        {
            // Counts Rut values in the personnel table for the company and period, and leaves that
            // filter in Were.
            ClassBaseDatos CLBD = new ClassBaseDatos();
            were(false, true);
            return CLBD.TablaRegistros(Tabla[0], Were, "Rut");
        }

        /// <summary>
        /// Copia todos los empleados activos al mes actual
        /// </summary>
        /// <param name="DtVarMes"></param>
        public void TraspasoMesAnt(DataTable DtVarMes)
        {
            // primero recupera en el mes anterior todos los empleados con su datos de personal
            int MesAnt = PerMes, AñoAnt = PerAño;
            // Going back one day from the first of the period gives the previous month. For
            // example, PerMes 1 of 2020 becomes 12 of 2019, and the year moves back with it.
            DateTime dtref = new DateTime(PerAño, PerMes, 1).AddDays(-1);
            PerMes = dtref.Month;
            PerAño = dtref.Year;
            // DtToda now holds the previous month's staff, the source rows that are copied
            // forward.
            RecuperaToda(false, 0);

            ClassMovPer CLMP = new ClassMovPer();
            CLMP.PerEmpresa_ = PerEmpresa;
            CLMP.PerMes_ = PerMes;
            // The movement object is set to the previous month before PerMes and PerAño are
            // restored. PerAño_ still reads the previous year at this point.
            CLMP.PerAño_ = PerAño_;
            // The current period must be restored before the loop because Graba writes with PerMes
            // and PerAño.
            PerMes = MesAnt;
            PerAño = AñoAnt;
            DataTable DtMov = CLMP.RecuperaMes();
            DataRow[] Dr;
            bool Salio = false;
            // A worker is copied when no previous-month movement has Movtipo "2" and the current
            // month's variables show no positive value.
            for (int I = 0; I < DtToda.Rows.Count; I++)
            {
                Salio = false;
                Dr = DtMov.Select("Rut=" + DtToda.Rows[I]["Rut"].ToString());
                for (int J = 0; J < Dr.Length; J++)
                {
                    if (Dr[J]["Movtipo"].ToString() == "2")
                    {
                        Salio = true;
                    }
                }
                if (!Salio)
                {
                    // Workers who already have variable data this month are skipped, so their
                    // records are not overwritten.
                    if (!TieneDatos(DtToda.Rows[I]["Rut"].ToString(), ref DtVarMes))
                    {
                        Cargadatos(DtToda, I);
                        // Cargadatos does not read Rut, so Rut and Dv are set from the roster row
                        // before Graba builds the key.
                        Rut = Convert.ToInt32(DtToda.Rows[I]["Rut"].ToString());
                        Dv = DtToda.Rows[I]["Dv"].ToString();
                        // The record is saved for the current period, and then the previous
                        // month's daily-sheet data is carried over for that worker.
                        Graba();
                        TraspasoHdMesAnt(false, Rut.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// chequea datos en el mes actual de variables  y en el mes anterior hoja diaria
        /// </summary>
        /// <param name="Rutt"></param>
        /// <param name="Dtvar"></param>
        /// <returns></returns>
        private bool TieneDatos(string Rutt, ref DataTable Dtvar)
        {
            // Returns true when Dtvar has a row for the Rut and any listed integer or decimal
            // column is above zero. Cells that do not parse count as 0, but each listed column
            // must exist, or the DataRow indexer throws.
            bool Devu = false;
            DataRow[] Dr = Dtvar.Select("Rut=" + Rutt);
            if (Dr.Length > 0)
            {
                int[] ValInt = new int[7]; // si ya tiene registro con datos
                double[] ValDou = new double[6];
                int.TryParse(Dr[0]["Anticipos"].ToString(), out ValInt[0]);
                int.TryParse(Dr[0]["FamRet"].ToString(), out ValInt[1]);
                int.TryParse(Dr[0]["Bonos"].ToString(), out ValInt[2]);
                int.TryParse(Dr[0]["Indemn"].ToString(), out ValInt[3]);
                int.TryParse(Dr[0]["Vacaciones"].ToString(), out ValInt[4]);
                int.TryParse(Dr[0]["Desahucio"].ToString(), out ValInt[5]);
                int.TryParse(Dr[0]["Vacaciones"].ToString(), out ValInt[6]);



                double.TryParse(Dr[0]["DiasTrab"].ToString(), out ValDou[0]);
                double.TryParse(Dr[0]["hora100"].ToString(), out ValDou[1]);
                double.TryParse(Dr[0]["HorasAtr"].ToString(), out ValDou[2]);
                double.TryParse(Dr[0]["Horasextra"].ToString(), out ValDou[3]);
                double.TryParse(Dr[0]["HorasDgo"].ToString(), out ValDou[4]);
                double.TryParse(Dr[0]["HorasExDgo"].ToString(), out ValDou[5]);
                // Integer columns are checked first, and the decimal columns only when none of
                // them is positive.
                for (int I = 0; I < ValInt.Length; I++)
                {
                    if (ValInt[I] > 0)
                    {
                        Devu = true;
                        break;
                    }
                }
                if (!Devu)
                {
                    for (int I = 0; I < ValDou.Length; I++)
                    {
                        if (ValDou[I] > 0)
                        {
                            Devu = true;
                            break;
                        }
                    }
                }
            }
            return Devu;
        }

        public bool TraspasoHdMesAnt(bool Todos, string Rut)
        {
            bool Devu = true;
            ClassOtrosHd CLOH = new ClassOtrosHd();
            CLOH.PerEmpresa_ = PerEmpresa; CLOH.PerMes_ = PerMes; CLOH.PerAño_ = PerAño;
            CLOH.TraspasoMesAnt(Todos, Rut);
            return Devu;
        }

        #endregion



    }
}
