/*
 * Loads, saves, deletes and looks up rows of the Clientes table keyed by CRut, holding one row at
 * a time in private fields exposed through properties. Reads run RecuperaDatos, which queries by
 * CRut into DtCliente, and then LlenaClase, which copies Rows[0] into the fields. Writes build a
 * column/value/type array from those fields (ISqlStr or ISqlStrCiuCom) and hand it to
 * Subruti.SqlGraba. Whether that is an INSERT or an UPDATE depends on InsUpd and Were, which
 * ExisteRegistro or the save method sets first. A second group copies rows from the MAEP_10 DBF
 * table into Clientes, mapping column names with Diccionario and city and comuna names with DicCiu
 * and DicCom. A third group resolves and stores the UltimaCta value, through ClassUltimaCta and
 * the Clientes row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Zallelio
{
    public class ClassClientes
    {
        /// <summary>
        /// Table name passed to TablaConFiltro and EliminaRegistro by the read and delete methods.
        /// The save methods and the SQL text literals name "Clientes" themselves, so renaming the
        /// table means changing those too.
        /// </summary>
        private String Tabla = "Clientes";
        /// <summary>
        /// Key of every query built here: each one filters with WHERE CRut=&lt;value&gt;.
        /// LlenaClase never reads it back from the row, so it keeps whatever the caller or a
        /// traspaso loop last set.
        /// </summary>
        private int CRut = 0;
        private String CDv = "";
        private String CNombreRs = "";
        private String CApMaterno = "";
        private String CApPaterno = "";
        private String CGiro = "";
        private String CCalle = "";
        private String CNumero = "";
        private String COficina = "";
        private String CVilla = "";
        private String CComunaCodigo = "";
        private String CComunaNombre = "";
        private String CCiudadCodigo = "";
        private String CCiudadNombre = "";
        private String CTelefono = "";
        private String CTelefono2 = "";
        private String CCelular = "";
        private String CCorreo = "";
        /// <summary>
        /// Default 2. RecuperaPorTipo treats 1 as propietario and 2 as the other kind.
        /// LlenaClaseDbf(DataRow, bool) sets 1 or 2, while an empty load in LlenaClase and
        /// LlenaClaseDbf() both set 0.
        /// </summary>
        private int CClieProv = 2;
        private long CLineaCredito = 0;
        private int CBanco = 0;
        private String CBcoCuenta = "";
        private String CTipoTipoCta = "";
        private String CCondPago = "";
        private string CFpago = "";
        private string CFechpago = "";
        private string CHorapago = "";
        /// <summary>
        /// Not a table column. LlenaClase derives it from the plazo of the CCondPago condition
        /// through ClassCondPago, and ISqlStr never writes it.
        /// </summary>
        private int CPlazoPago = 0;
        private String CEncargadoPago = "";
        private String CEncargadoTelef = "";
        private String CEncargadoTelef2 = "";
        private String CEncargadoCelu = "";
        private String CEncargadoCorreo = "";
        private String CbcoSucursal = "";
        private int CFormaPago = 0;
        private string CDespDias = "";
        private bool CCobrarPorSucursal = false;

        /// <summary>
        /// WHERE clause text, including the keyword and a leading space, that is passed to
        /// SqlGraba. ExisteRegistro sets it to "" when the row is new.
        /// </summary>
        private String Were;
        /// <summary>
        /// Holds the name of a TipoGrabacion member as text ("INSERT", "UPDATE" or "DELETE"),
        /// produced by ToString on the enum.
        /// </summary>
        private String InsUpd;
        /// <summary>
        /// Single-row result read by LlenaClase and LlenaClaseDbf(). Both read only Rows[0], and
        /// the field must be non-null before either is called.
        /// </summary>
        private DataTable DtCliente;
        /// <summary>
        /// List result of RecuperaDatos(bool, String), stored as well as returned.
        /// </summary>
        private DataTable DtClientes;
        /// <summary>
        /// Rows of MAEP_10, replaced on each RecuperaDbf call. The traspaso methods and
        /// actualizaCiudad filter it with MAEPRUT=&lt;rut&gt;.
        /// </summary>
        private DataTable DtDbf;
        /// <summary>
        /// Filled from the UltimaCta column by LlenaClase, or from MAEPCTA by LlenaClaseDbf().
        /// GrabaUltimaCta writes it back, and it is outside ISqlStr, so Graba never saves it.
        /// </summary>
        private String UltimaCta = "";
        /// <summary>
        /// Display name built by LlenaClase: CNombreRs, then CApPaterno, then CApMaterno, each
        /// trimmed and skipped when blank. For example, "X " with " Y" and "" gives "X Y".
        /// </summary>
        private String Rs = "";

        public string UltimaCta_
        {
            get { return UltimaCta; }
            set { UltimaCta = value; }
        }
        public String Rs_
        {
            get { return Rs; }
            set { Rs = value; }
        }

        public DataTable C_DtClientes
        {
            get { return DtClientes; }
            set { DtClientes = value; }
        }

        public DataTable DtDbf_
        {
            get { return DtDbf; }
            set { DtDbf = value; }
        }

        public DataTable C_DtCliente
        {
            get { return DtCliente; }
            set { DtCliente = value; }
        }

        public String C_Were
        {
            get { return Were; }
            set { Were = value; }
        }


        public String C_InsUpd
        {
            get { return InsUpd; }
            set { InsUpd = value; }
        }


        public int C_CRut
        {
            get { return CRut; }
            set { CRut = value; }
        }


        public String C_CDv
        {
            get { return CDv; }
            set { CDv = value; }
        }


        public String C_CNombreRs
        {
            get { return CNombreRs; }
            set { CNombreRs = value; }
        }


        public String C_CApMaterno
        {
            get { return CApMaterno; }
            set { CApMaterno = value; }
        }


        public String C_CApPaterno
        {
            get { return CApPaterno; }
            set { CApPaterno = value; }
        }


        public String C_CGiro
        {
            get { return CGiro; }
            set { CGiro = value; }
        }


        public String C_CCalle
        {
            get { return CCalle; }
            set { CCalle = value; }
        }


        public String C_CNumero
        {
            get { return CNumero; }
            set { CNumero = value; }
        }


        public String C_COficina
        {
            get { return COficina; }
            set { COficina = value; }
        }


        public String C_CVilla
        {
            get { return CVilla; }
            set { CVilla = value; }
        }

        public String C_CComunaCodigo
        {
            get { return CComunaCodigo; }
            set { CComunaCodigo = value; }
        }

        public String C_CComunaNombre
        {
            get { return CComunaNombre; }
            set { CComunaNombre = value; }
        }

        public String C_CCiudadCodigo
        {
            get { return CCiudadCodigo; }
            set { CCiudadCodigo = value; }
        }

        public String C_CCiudadNombre
        {
            get { return CCiudadNombre; }
            set { CCiudadNombre = value; }
        }


        public String C_CTelefono
        {
            get { return CTelefono; }
            set { CTelefono = value; }
        }


        public String C_CTelefono2
        {
            get { return CTelefono2; }
            set { CTelefono2 = value; }
        }


        public String C_CCelular
        {
            get { return CCelular; }
            set { CCelular = value; }
        }


        public String C_CCorreo
        {
            get { return CCorreo; }
            set { CCorreo = value; }
        }


        public int C_CClieProv
        {
            get { return CClieProv; }
            set { CClieProv = value; }
        }


        public Int64 C_CLineaCredito
        {
            get { return CLineaCredito; }
            set { CLineaCredito = value; }
        }


        public int C_CBanco
        {
            get { return CBanco; }
            set { CBanco = value; }
        }


        public String C_CBcoCuenta
        {
            get { return CBcoCuenta; }
            set { CBcoCuenta = value; }
        }


        public String C_CTipoTipoCta
        {
            get { return CTipoTipoCta; }
            set { CTipoTipoCta = value; }
        }


        public String C_CCondPago
        {
            get { return CCondPago; }
            set { CCondPago = value; }
        }


        public string C_CFpago
        {
            get { return CFpago; }
            set { CFpago = value; }
        }


        public String C_CFechpago
        {
            get { return CFechpago; }
            set { CFechpago = value; }
        }
        public String C_CHorapago
        {
            get { return CHorapago; }
            set { CHorapago = value; }
        }

        public int CPlazoPago_
        {
            get { return CPlazoPago; }
            set { CPlazoPago = value; }
        }
        


        public String C_CEncargadoPago
        {
            get { return CEncargadoPago; }
            set { CEncargadoPago = value; }
        }


        public String C_CEncargadoTelef
        {
            get { return CEncargadoTelef; }
            set { CEncargadoTelef = value; }
        }

        public String C_CEncargadoTelef2
        {
            get { return CEncargadoTelef2; }
            set { CEncargadoTelef2 = value; }
        }


        public String C_CEncargadoCelu
        {
            get { return CEncargadoCelu; }
            set { CEncargadoCelu = value; }
        }


        public String C_CEncargadoCorreo
        {
            get { return CEncargadoCorreo; }
            set { CEncargadoCorreo = value; }
        }


        public string C_CbcoSucursal
        {
            get { return CbcoSucursal; }
            set { CbcoSucursal = value; }
        }

        public int C_CFormaPago
        {
            get { return CFormaPago; }
            set { CFormaPago = value; }
        }


        public String C_CDespDias
        {
            get { return CDespDias; }
            set { CDespDias = value; }
        }


        public bool C_CCobrarPorSucursal
        {
            get { return CCobrarPorSucursal; }
            set { CCobrarPorSucursal = value; }
        }

        //Para grabar haciendo insert o update
        public bool Graba()
        {
            // The table name here is a local literal, not the Tabla field.
            String pTabla = "Clientes";
            bool bret = true;
            Subruti Subr = new Subruti();
            //Verificar si existe
            ExisteRegistro();
            ClassBaseDatos bd = new ClassBaseDatos();
            // Returns whatever ClassBaseDatos.Graba reports; the initial true is always replaced.
            bret = bd.Graba(Subr.SqlGraba(pTabla, ISqlStr(pTabla), InsUpd, Were, true));
            return bret;
        }

        public bool GrabaIns()
        {
            String pTabla = "Clientes";
            bool bret = true;
            Subruti Subr = new Subruti();
            ClassBaseDatos bd = new ClassBaseDatos();
            // Forces an INSERT without calling ExisteRegistro, so the caller must know the CRut is
            // not already stored.
            InsUpd = TipoGrabacion.INSERT.ToString();
            Were = " WHERE CRut=" + CRut.ToString();
            bret = bd.Graba(Subr.SqlGraba(pTabla, ISqlStr(pTabla), InsUpd, Were, true));
            //Despues de grabar que actualice la ultima cta cte
            GrabaUltimaCta(Libros.Compras.ToString());
            return bret;
        }

        public bool GrabaInsCiuCom(bool Ciudad)
        {
            String pTabla = "Clientes";
            bool bret = true;
            Subruti Subr = new Subruti();
            ClassBaseDatos bd = new ClassBaseDatos();
            // Always an UPDATE of one column, so this has no effect on a CRut that has no row yet.
            InsUpd = TipoGrabacion.UPDATE.ToString();
            Were = " WHERE CRut=" + CRut.ToString();
            bret = bd.Graba(Subr.SqlGraba(pTabla, ISqlStrCiuCom(Ciudad), InsUpd, Were, true));
            return bret;
        }

        private String ExisteRegistro()
        {
            ClassBaseDatos bd = new ClassBaseDatos();
            // Decides between UPDATE and INSERT by counting rows with this CRut, then stores the
            // choice in InsUpd and Were for the SqlGraba call that follows.
            if (bd.ExisteRegistro("SELECT COUNT(CRut) FROM Clientes WHERE CRut=" + CRut.ToString()) == true)
            {
                //SI existe registro
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = " WHERE CRut=" + CRut.ToString();
            }
            else
            {
                //No existe registro
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            return InsUpd;
        }

        private string[,] ISqlStrCiuCom(bool Ciudad)
        {
            // Replaced in both branches; the 1x0 array is never returned.
            String[,] Vector = new String[1, 0];
            Subruti Subr = new Subruti();
            if (Ciudad)
            {
                // One row of {column, value, type tag}. The type tag comes from CampoTipo applied
                // to the .NET type name, "System.String" here.
                String[,] VectorInsUpd = new String[1, 3]{
       
                        {"CCiudadCodigo",CCiudadCodigo.ToString(),  Subr.CampoTipo(CCiudadCodigo.GetType().ToString())},
        
                    };
                Vector = VectorInsUpd;
            }
            else
            {
                String[,] VectorInsUpd = new String[1, 3]{
        
                        {"CComunaCodigo",CComunaCodigo.ToString(), Subr.CampoTipo(CComunaCodigo.GetType().ToString())},
        
                    };
                Vector = VectorInsUpd;
            }

            return Vector;
        }

        private String[,] ISqlStr(String Cual)
        {
            String[,] Vector = new String[1, 0];
            Subruti Subr = new Subruti();
            // Each of the 36 rows is {column name, value as text, CampoTipo tag of the field's
            // .NET type}. The declared size must equal the number of initializer rows or the code
            // won't compile, so adding a column means changing 36. A new column also needs a
            // matching read in LlenaClase. CBcoComoPaga is always sent as an empty string.
            // CCobrarPorSucursal is sent as bool.ToString(), which is "True" or "False".
            String[,] VectorInsUpd = new String[36, 3]{
        
                        {"CRut",CRut.ToString(), Subr.CampoTipo(CRut.GetType().ToString())},
                        {"CDv",CDv.ToString(), Subr.CampoTipo(CDv.GetType().ToString())},
                        {"CNombreRs",CNombreRs.ToString(), Subr.CampoTipo(CNombreRs.GetType().ToString())},
                        {"CApMaterno",CApMaterno.ToString(), Subr.CampoTipo(CApMaterno.GetType().ToString())},
                        {"CApPaterno",CApPaterno.ToString(), Subr.CampoTipo(CApPaterno.GetType().ToString())},
                        {"CGiro",CGiro.ToString(), Subr.CampoTipo(CGiro.GetType().ToString())},
                        {"CCalle",CCalle.ToString(), Subr.CampoTipo(CCalle.GetType().ToString())},
                        {"CNumero",CNumero.ToString(), Subr.CampoTipo(CNumero.GetType().ToString())},
                        {"COficina",COficina.ToString(), Subr.CampoTipo(COficina.GetType().ToString())},
                        {"CVilla",CVilla.ToString(), Subr.CampoTipo(CVilla.GetType().ToString())},
                        {"CComunaCodigo",CComunaCodigo.ToString(), Subr.CampoTipo(CComunaCodigo.GetType().ToString())},
                        {"CComunaNombre",CComunaNombre.ToString(), Subr.CampoTipo(CComunaNombre.GetType().ToString())},
                        {"CCiudadCodigo",CCiudadCodigo.ToString(), Subr.CampoTipo(CCiudadCodigo.GetType().ToString())},
                        {"CCiudadNombre",CCiudadNombre.ToString(), Subr.CampoTipo(CCiudadNombre.GetType().ToString())},
                        {"CTelefono",CTelefono.ToString(), Subr.CampoTipo(CTelefono.GetType().ToString())},
                        {"CTelefono2",CTelefono2.ToString(), Subr.CampoTipo(CTelefono2.GetType().ToString())},
                        {"CCelular",CCelular.ToString(), Subr.CampoTipo(CCelular.GetType().ToString())},
                        {"CCorreo",CCorreo.ToString(), Subr.CampoTipo(CCorreo.GetType().ToString())},
                        {"CClieProv",CClieProv.ToString(), Subr.CampoTipo(CClieProv.GetType().ToString())},
                        {"CLineaCredito",CLineaCredito.ToString(), Subr.CampoTipo(CLineaCredito.GetType().ToString())},
                        {"CBanco",CBanco.ToString(), Subr.CampoTipo(CBanco.GetType().ToString())},
                        {"CBcoCuenta",CBcoCuenta.ToString(), Subr.CampoTipo(CBcoCuenta.GetType().ToString())},
                        {"CCondPago",CCondPago.ToString(), Subr.CampoTipo(CCondPago.GetType().ToString())},
                        {"CHorapago",CHorapago.ToString(), Subr.CampoTipo(CHorapago.GetType().ToString())},
                        {"CFpago",CFpago.ToString(), Subr.CampoTipo(CFpago.GetType().ToString())},
                        {"CTipoTipoCta",CTipoTipoCta.ToString(), Subr.CampoTipo(CTipoTipoCta.GetType().ToString())},
                        {"CEncargadoPago",CEncargadoPago.ToString(), Subr.CampoTipo(CEncargadoPago.GetType().ToString())},
                        {"CEncargadoTelef",CEncargadoTelef.ToString(), Subr.CampoTipo(CEncargadoTelef.GetType().ToString())},
                        {"CEncargadoTelef2",CEncargadoTelef2.ToString(), Subr.CampoTipo(CEncargadoTelef2.GetType().ToString())},
                        {"CEncargadoCelu",CEncargadoCelu.ToString(), Subr.CampoTipo(CEncargadoCelu.GetType().ToString())},
                        {"CEncargadoCorreo",CEncargadoCorreo.ToString(), Subr.CampoTipo(CEncargadoCorreo.GetType().ToString())},
                        {"CbcoSucursal",CbcoSucursal.ToString(), Subr.CampoTipo(CbcoSucursal.GetType().ToString())},
                        {"CFechpago",CFechpago.ToString(), Subr.CampoTipo(CFechpago.GetType().ToString())},
                        {"CDespDias",CDespDias.ToString(), Subr.CampoTipo(CDespDias.GetType().ToString())},
                        {"CBcoComoPaga","", Subr.CampoTipo("".GetType().ToString())},
                        {"CCobrarPorSucursal",CCobrarPorSucursal.ToString(), Subr.CampoTipo(CCobrarPorSucursal.GetType().ToString())}
                    };
            Vector = VectorInsUpd;
            return Vector;
        }

        public bool ValidaDatos()
        {
            bool bret = true;
            return bret;
        }

        //Para recuperar datos ayuda
        public DataTable RecupAyuda(bool Codigo, String Filtro)
        {
            ClassBaseDatos bd = new ClassBaseDatos();
            // DevSqlLike receives the Codigo flag and the Filtro text and builds the lookup query
            // that TablaConFiltro runs.
            DataTable Dt = bd.TablaConFiltro(Tabla, bd.DevSqlLike("Clientes", Codigo, Filtro));
            return Dt;
        }

        //Para recupara datos de clase
        public void RecuperaDatos()
        {
            Subruti Subr = new Subruti();
            ClassBaseDatos bd = new ClassBaseDatos();
            // Reloads the row for the current CRut. If none matches, LlenaClase clears every field
            // except CRut.
            DataTable Dt = bd.TablaConFiltro(Tabla, "SELECT * FROM Clientes WHERE CRut=" + CRut.ToString());
            // Processes the two columns that LlenaClase later converts or tests, before the table
            // is kept in DtCliente.
            Subr.LlenaCeroNulo(new string[] { "CCondPago", "CCobrarPorSucursal" }, 0, ref Dt, true);
            DtCliente = Dt;
            // Overwrites all loaded fields, Rs and UltimaCta, so any unsaved edits to the
            // properties are lost.
            LlenaClase();
        }

        //Para recuperar datos
        public DataTable RecuperaDatos(bool Ayuda, String Were)
        {
            ClassBaseDatos bd = new ClassBaseDatos();
            // Selects only the key and name columns, enough for a list.
            System.Text.StringBuilder sb = new StringBuilder("SELECT CRut,CDv,CNombreRs,CApMaterno,CApPaterno FROM Clientes ");
            // This parameter hides the Were field, which stays untouched. It must not be null,
            // since Trim is called on it. It is appended verbatim, so it must carry its own WHERE
            // keyword and leading space.
            if (Were.Trim().Length > 0)
            {
                sb.Append(Were);
            }
            DataTable Dt = bd.TablaConFiltro(Tabla, sb.ToString());
            DtClientes = Dt;
            return Dt;
        }

        public DataTable RecuperaToda()
        {
            ClassBaseDatos bd = new ClassBaseDatos();
            System.Text.StringBuilder sb = new StringBuilder("SELECT * FROM Clientes ");
            DataTable Dt = bd.TablaConFiltro(Tabla, sb.ToString());
            return Dt;
        }

        /// <summary>
        /// Only the values 1 and 2 are selectable here, so rows with CClieProv 0, as left by
        /// LlenaClaseDbf(), appear in neither result.
        /// </summary>
        public DataTable RecuperaPorTipo(bool propietario)
        {
            ClassBaseDatos bd = new ClassBaseDatos();
            System.Text.StringBuilder sb = new StringBuilder("SELECT * FROM Clientes ");
            if (propietario)
            {
                sb.Append(" WHERE CClieProv = 1 ");
            }
            else
            {
                sb.Append(" WHERE CClieProv = 2");
            }
            DataTable Dt = bd.TablaConFiltro(Tabla, sb.ToString());
            return Dt;
        }

        public void RecuperaDbf(String Were, bool TodosLosCampos)
        {
            Subruti Subr = new Subruti();
            System.Text.StringBuilder sb = new StringBuilder();
            if (TodosLosCampos)
            {
                // Reads through ClassParametros.ConexionDbf, not through ClassBaseDatos.
                sb.Append("select * from MAEP_10");
            }
            else
            {
                // Short column list with the key, name and one more column. LlenaClaseDbf(DataRow,
                // bool) and the MAEPCTA lookup need the full list, so the traspaso methods pass
                // true.
                sb.Append("select MAEPRUT,MAEPDIV,MAEPRAS,MAEPAPE,MAEPAPM,MAEPREL FROM MAEP_10");

            }
            DtDbf = Subr.Tabla(sb, ClassParametros.ConexionDbf);
            // Processed in place on the three name columns; the other columns are left as read.
            Subr.LlenaEspacioNulo(new string[] { "MAEPRAS", "MAEPAPE", "MAEPAPM" }, true, 0, ref DtDbf, "c");
        }

        public string FechaVenc(DateTime Femis, String Rut)
        {
            DateTime Mi_FVenc = Femis;
            // Convert.ToInt32 throws on empty or non-numeric text. RecuperaDatos then replaces
            // every loaded field with this Rut's row.
            CRut = Convert.ToInt32(Rut);
            RecuperaDatos();
            if (CCondPago.Trim().Length > 0)
            {
                ClassCondPago cll = new ClassCondPago();
                cll.C_CpCodigo = CCondPago;
                cll.Recupera();
                cll.LlenaClase();
                // Due date = issue date plus the condition's plazo in days. For example, a plazo
                // of 30 gives the date 30 days after Femis. With no CCondPago, Femis is returned
                // unchanged.
                Mi_FVenc = Femis.AddDays(cll.C_CpPlazo);
            }
            // ToShortDateString formats with the current culture, so callers that parse the result
            // must use the same culture.
            return Mi_FVenc.ToShortDateString();
        }

        /// <summary>
        /// Recupera rs la ultima cta cte creada por compras. Solo para cli_prov tipo ccompra
        /// </summary>
        /// <param name="Rut"></param>
        /// <param name="Lbr"></param>
        /// <returns></returns>
        public string RecuperaUltCtaCc(String Rut, String Lbr)
        {
            String UltCta = "1301001";
            ClassUltimaCta ucta = new ClassUltimaCta();
            ucta.UltEmpresa_ = ClassParametros.RutCliente;
            ucta.UltCliente_ = Convert.ToInt32(Rut);
            // Returns 0 when no value is stored for this empresa, cliente and book; any other
            // value is used directly.
            int u = ucta.UltimasCtas(Lbr);
            if (u == 0)
            {
                CRut = Convert.ToInt32(Rut);
                // Fallback: loads the Clientes row, which overwrites this object's fields. The
                // row's UltimaCta is used only if it parses as an Int32; otherwise the default
                // literal stays.
                RecuperaDatos();
                if (Int32.TryParse(UltimaCta, out u))
                {
                    UltCta = UltimaCta;
                }
            }
            else
            {
                UltCta = u.ToString();
            }

            return UltCta;
        }

        /// <summary>
        /// Recupera rs la ultima cta cte creada por compras. Solo para cli_prov tipo ccompra
        /// </summary>
        /// <param name="Rut"></param>
        /// <returns></returns>
        public String RecuperaUltCtaCc(String Rut, ref DataTable Dt, String Lbr)
        {
            String UltCta = "1301001";
            ClassUltimaCta ucta = new ClassUltimaCta();
            ucta.UltEmpresa_ = ClassParametros.RutCliente;
            ucta.UltCliente_ = Convert.ToInt32(Rut);
            int u = ucta.UltimasCtas(Lbr);
            if (u == 0)
            {
                // Fallback reads the caller's table instead of the database, so Dt must have
                // MAEPRUT and MAEPCTA columns, as DtDbf does after RecuperaDbf(..., true). MAEPCTA
                // is returned as text with no numeric check, and the object's fields are not
                // changed.
                DataRow[] Dr = Dt.Select("MAEPRUT=" + Rut);
                if (Dr.Length > 0)
                {
                    UltCta = Dr[0]["MAEPCTA"].ToString();
                }
            }
            else
            {
                UltCta = u.ToString();
            }
            return UltCta;
        }

        public bool Elimina()
        {
            bool bret = true;
            Subruti Subr = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            ClassBaseDatos bd = new ClassBaseDatos();
            // Deletes every row with the current CRut; the loaded fields stay as they were.
            bret = bd.EliminaRegistro(Tabla, " WHERE CRut=" + CRut.ToString());
            return bret;
        }

        public String RecuperaUltCtaCc()
        {
            // Works only on the in-memory UltimaCta with no database access. A value that is
            // exactly 7 characters after trimming is returned trimmed; any other length, or null,
            // gives the default literal.
            String sret = "1301001";
            if (UltimaCta != null)
            {
                if (UltimaCta.Trim().Length == 7)
                {
                    sret = UltimaCta.Trim();
                }
            }
            return sret;
        }

        public void LlenaClase()
        {
            // A row is expected in DtCliente; with none, the else branch resets the fields
            // instead.
            if (DtCliente.Rows.Count > 0)
            {
                Subruti Subr = new Subruti();
                Subr.LlenaCeroNulo(new string[] { "CCobrarPorSucursal" }, 0, ref DtCliente, false);
                // The check digit is computed from CRut with validarut, not read from the row.
                CDv = Subr.validarut(CRut);
                CNombreRs = DtCliente.Rows[0]["CNombreRs"].ToString();
                CApMaterno = DtCliente.Rows[0]["CApMaterno"].ToString();
                CApPaterno = DtCliente.Rows[0]["CApPaterno"].ToString();
                CGiro = DtCliente.Rows[0]["CGiro"].ToString();
                CCalle = DtCliente.Rows[0]["CCalle"].ToString();
                CNumero = DtCliente.Rows[0]["CNumero"].ToString();
                COficina = DtCliente.Rows[0]["COficina"].ToString();
                CVilla = DtCliente.Rows[0]["CVilla"].ToString();
                CComunaCodigo = DtCliente.Rows[0]["CComunaCodigo"].ToString();
                CComunaNombre = DtCliente.Rows[0]["CComunaNombre"].ToString();
                CCiudadCodigo = DtCliente.Rows[0]["CCiudadCodigo"].ToString();
                CCiudadNombre = DtCliente.Rows[0]["CCiudadNombre"].ToString();
                CTelefono = DtCliente.Rows[0]["CTelefono"].ToString();
                CTelefono2 = DtCliente.Rows[0]["CTelefono2"].ToString();
                CCelular = DtCliente.Rows[0]["CCelular"].ToString();
                CCorreo = DtCliente.Rows[0]["CCorreo"].ToString();
                // DBNull converts to "" and Convert throws on "", so CClieProv, CLineaCredito and
                // CBanco must hold numbers in the row.
                CClieProv = Convert.ToInt32(DtCliente.Rows[0]["CClieProv"].ToString());
                CLineaCredito = Convert.ToInt64(DtCliente.Rows[0]["CLineaCredito"].ToString());
                CBanco = Convert.ToInt32(DtCliente.Rows[0]["CBanco"].ToString());
                CBcoCuenta = DtCliente.Rows[0]["CBcoCuenta"].ToString();
                CTipoTipoCta = DtCliente.Rows[0]["CTipoTipoCta"].ToString();
                CbcoSucursal = DtCliente.Rows[0]["CbcoSucursal"].ToString();
                CCondPago = DtCliente.Rows[0]["CCondPago"].ToString();
                CFpago = DtCliente.Rows[0]["CFpago"].ToString();
                CFechpago = DtCliente.Rows[0]["CFechpago"].ToString();
                CHorapago = DtCliente.Rows[0]["CHorapago"].ToString();
                CEncargadoPago = DtCliente.Rows[0]["CEncargadoPago"].ToString();
                CEncargadoTelef = DtCliente.Rows[0]["CEncargadoTelef"].ToString();
                CEncargadoTelef2 = DtCliente.Rows[0]["CEncargadoTelef2"].ToString();
                CEncargadoCelu = DtCliente.Rows[0]["CEncargadoCelu"].ToString();
                CEncargadoCorreo = DtCliente.Rows[0]["CEncargadoCorreo"].ToString();
                CDespDias = DtCliente.Rows[0]["CDespDias"].ToString();
                //Si es 0 no es posible convertirlo a boolean
                int i = 0;
                CCobrarPorSucursal = false;
                // Only integer text is converted: "0" gives false and any other integer, such as
                // "1", gives true. Text that is not an integer leaves the value false.
                if (Int32.TryParse(DtCliente.Rows[0]["CCobrarPorSucursal"].ToString(), out i))
                {
                    CCobrarPorSucursal = Convert.ToBoolean(Convert.ToInt32(DtCliente.Rows[0]["CCobrarPorSucursal"].ToString()));
                }

                // The plazo is fetched from ClassCondPago each time a row with a condition is
                // loaded; a blank condition gives 0.
                if (CCondPago.Trim().Length > 0)
                {
                    ClassCondPago cpp = new ClassCondPago();
                    cpp.C_CpCodigo = CCondPago;
                    cpp.Recupera();
                    cpp.LlenaClase();
                    CPlazoPago = cpp.C_CpPlazo;

                }
                else
                {
                    CPlazoPago = 0;
                }

                //Nombre para mostrar
                System.Text.StringBuilder sb = new System.Text.StringBuilder(CNombreRs.Trim());
                if (CApPaterno.Trim().Length > 0)
                {
                    sb.Append(" " + CApPaterno.Trim());
                }
                if (CApMaterno.Trim().Length > 0)
                {
                    sb.Append(" " + CApMaterno.Trim());
                }
                // UltimaCta and Rs are set last, after the name parts they are built from are
                // loaded.
                UltimaCta = DtCliente.Rows[0]["UltimaCta"].ToString();
                Rs = sb.ToString();
            }
            else
            {
                CDv = "";
                CNombreRs = "";
                CApMaterno = "";
                CApPaterno = "";
                CGiro = "";
                CCalle = "";
                CNumero = "";
                COficina = "";
                CVilla = "";
                CComunaCodigo = "";
                CComunaNombre = "";
                CCiudadCodigo = "";
                CCiudadNombre = "";
                CTelefono = "";
                CTelefono2 = "";
                CCelular = "";
                CCorreo = "";
                // Cleared to 0, not to the field default of 2, so saving after an empty load
                // writes 0.
                CClieProv = 0;
                CLineaCredito = 0;
                CBanco = 0;
                CBcoCuenta = "";
                CTipoTipoCta = "";
                CbcoSucursal = "";
                CCondPago = "";
                CFechpago = "";
                CFpago = "";
                CHorapago = "";
                CEncargadoPago = "";
                CEncargadoTelef = "";
                CEncargadoTelef2 = "";
                CEncargadoCelu = "";
                CEncargadoCorreo = "";
                CDespDias = "";
                CCobrarPorSucursal = false;
                CPlazoPago = 0;
                UltimaCta = "";
                Rs = "";
            }
        }

        public string DevRs(bool AppPrimero)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            //Nombre para mostrar
            if (AppPrimero)
            {
                // With AppPrimero and a paternal surname, returns "Paterno NombreRs" without the
                // maternal surname. For example, NombreRs "X" and Paterno "Y" give "Y X". In every
                // other case it returns Rs, which is "" until LlenaClase has run.
                if (CApPaterno.Trim().Length > 0)
                {
                    sb.Append(CApPaterno.Trim());
                    sb.Append(" " + CNombreRs.Trim());
                }
                else
                {
                    sb.Append(Rs);
                }

            }
            else
            {
                sb.Append(Rs);
            }
            return sb.ToString();
        }

        //PARA TRSPASO DE DATOS DESDE DBF->MSSQL 
        public void TraspasoPropietariosDBF()
        {
            ClassPropiedades Pdd = new ClassPropiedades();
            // The property rows drive the loop; each supplies a rut in PRRUTPRO that is looked up
            // in the full DtDbf.
            DataTable Dp = Pdd.RecuperaDbf();
            RecuperaDbf("", true);
            DataRow[] Dr;
            DataTable Dt = new DataTable();
            for (int i = 0; i < Dp.Rows.Count; i++)
            {
                // Convert.ToInt32 throws if a property row has an empty or non-numeric rut.
                CRut = Convert.ToInt32(Dp.Rows[i]["PRRUTPRO"].ToString());
                Dr = DtDbf.Select("MAEPRUT=" + CRut);
                if (Dr.Length > 0)
                {
                    // Copying to a table gives a DataRow for LlenaClaseDbf; only the first match
                    // is used.
                    Dt = Dr.CopyToDataTable();
                    LlenaClaseDbf(Dt.Rows[0], true);
                    // Graba calls ExisteRegistro, so a rut repeated across properties is inserted
                    // once and then updated each later time.
                    Graba();
                }
            }
        }

        public void TraspasoArrentadariosDBF()
        {
            ClassPropiedades Pdd = new ClassPropiedades();
            DataTable Dp = Pdd.RecuperaDbf();
            RecuperaDbf("", true);
            DataRow[] Dr;
            DataTable Dt = new DataTable();
            for (int i = 0; i < Dp.Rows.Count; i++)
            {
                // Same loop over the PRRUTARR column with CClieProv 2. A rut that appears as both
                // PRRUTPRO and PRRUTARR ends with whichever traspaso ran last.
                CRut = Convert.ToInt32(Dp.Rows[i]["PRRUTARR"].ToString());
                Dr = DtDbf.Select("MAEPRUT=" + CRut);
                if (Dr.Length > 0)
                {
                    Dt = Dr.CopyToDataTable();
                    LlenaClaseDbf(Dt.Rows[0], false);
                    Graba();
                }
            }
        }

        public void LlenaClaseDbf(DataRow Dr, bool Propietarios)
        {
            Dictionary<string, string> Di = Diccionario();
            Subruti Sut = new Subruti();
            ClassBaseDatos Cbd = new ClassBaseDatos();
            // DevDic looks up the DBF column name that Diccionario gives for each field, for
            // example CRut to MAEPRUT.
            CRut = Convert.ToInt32(Dr[Cbd.DevDic(Di, "CRut", true)].ToString());
            CDv = Dr[Cbd.DevDic(Di, "CDv", true)].ToString();
            CNombreRs = Dr[Cbd.DevDic(Di, "CNombreRs", true)].ToString();
            CApMaterno = Dr[Cbd.DevDic(Di, "CApMaterno", true)].ToString();
            CApPaterno = Dr[Cbd.DevDic(Di, "CApPaterno", true)].ToString();
            // These fields are cleared rather than read. Since ISqlStr sends them all, the Graba
            // that follows overwrites any stored values of them with empty strings or 0.
            CGiro = "";
            CCalle = Dr[Cbd.DevDic(Di, "CCalle", true)].ToString();
            CNumero = Dr[Cbd.DevDic(Di, "CNumero", true)].ToString();
            COficina = Dr[Cbd.DevDic(Di, "COficina", true)].ToString();
            CVilla = "";
            CComunaCodigo = "";
            CComunaNombre = "";
            CCiudadCodigo = "";
            CCiudadNombre = "";
            CTelefono = Dr[Cbd.DevDic(Di, "CTelefono", true)].ToString();
            CCelular = "";
            CCorreo = "";
            //Tipo cliente
            if (Propietarios)
            {
                // The only place the DBF path chooses the CClieProv type: 1 for propietarios, 2
                // otherwise.
                CClieProv = 1;
            }
            else
            {
                CClieProv = 2;
            }
            CLineaCredito = 0;
            CBanco = 0;
            CBcoCuenta = "";
            CTipoTipoCta = "";
            CbcoSucursal = "";
            CCondPago = "";
            CFpago = "";
            CFechpago = "";
            CHorapago = "";
            CEncargadoPago = "";
            CEncargadoTelef = "";
            CEncargadoTelef2 = "";
            CEncargadoCelu = "";
            CEncargadoCorreo = "";
            UltimaCta = "";
            CDespDias = "";
            CCobrarPorSucursal = false;
        }

        //Comunas dbf
        //00BERILIO	    13101
        //00CONCHALI	13104
        //00EL MONTE	13602
        //00EST. CENTRAL	13106
        //00INDEPENDENCIA	13108
        //00LA CISTERNA	13109
        //00LA FLORIDA	13110
        //00LA REINA	13113
        //00MACUL	13118
        //00MAIPU	13119
        //00ÑUÑOA	13120
        //00PITRUFQUEN	09114
        //00PITUFQUEN	09114
        //00PROVIDENCIA	13123
        //00PROVIDNECIA	13123
        //00PUDAHUEL	13124
        //00QUINTA NORMAL	13126
        //00RECOLETA	13127
        //00SAN BERNARDO	13401
        //00SAN MIGUEL	13130
        //00SANTIAGO	13101
        //00V. CENTENARIO	07401
        //00VITACURA	13132
        public Dictionary<string, string> DicCom()
        {
            // Keys are the trimmed MAEPCOM text read by actualizaCiudad. Dictionary.Add throws on
            // a repeated key, so each name may appear only once.
            Dictionary<string, string> Di = new Dictionary<string, string>();
            Di.Add("BERILIO", "13101");
            Di.Add("CONCHALI", "13104");
            Di.Add("EL MONTE", "13602");
            Di.Add("EST. CENTRAL", "13106");
            Di.Add("INDEPENDENCIA", "13108");
            Di.Add("LA CISTERNA", "13109");
            Di.Add("LA FLORIDA", "13110");
            Di.Add("LA REINA", "13113");
            Di.Add("MACUL", "13118");
            Di.Add("MAIPU", "13119");
            Di.Add("ÑUÑOA", "13120");
            Di.Add("PITRUFQUEN", "09114");
            Di.Add("PITUFQUEN", "09114");
            Di.Add("PROVIDENCIA", "13123");
            Di.Add("PROVIDNECIA", "13123");
            Di.Add("PUDAHUEL", "13124");
            Di.Add("QUINTA NORMAL", "13126");
            Di.Add("RECOLETA", "13127");
            Di.Add("SAN BERNARDO", "13401");
            Di.Add("SAN MIGUEL", "13130");
            Di.Add("SANTIAGO", "13101");
            Di.Add("V. CENTENARIO", "07401");
            Di.Add("VITACURA", "13132");
            //DEFAULT
            Di.Add("", "13101");
            return Di;
        }

        //CIUDADES
        public Dictionary<string, string> DicCiu()
        {
            // Keys are the trimmed MAEPCIU text; the same unique-key rule applies.
            Dictionary<string, string> Di = new Dictionary<string, string>();
            Di.Add("COLLAYHUE", "111");
            Di.Add("EL MONTE", "131");
            Di.Add("MAIPU", "131");
            Di.Add("PENALOLEN", "131");
            Di.Add("PITUFQUEN", "091");
            Di.Add("SAN BERNARDO", "131");
            Di.Add("SAN VICENTE TT.", "061");
            Di.Add("SANTIAGO", "131");
            Di.Add("TALCAHUANO", "081");
            //DEFAULT
            Di.Add("", "131");
            return Di;
        }


        public void actualizaCiudad(Boolean Ciudad)
        {
            ClassBaseDatos Cbd = new ClassBaseDatos();
            // Every Clientes row is visited; a row whose CRut has no MAEP_10 match is left
            // unchanged.
            DataTable Dt = RecuperaToda();
            RecuperaDbf("", true);
            Subruti Sut = new Subruti();
            Sut.LlenaEspacioNulo(new string[] { "MAEPCIU", "MAEPCOM" }, true, 0, ref DtDbf, "");

            Dictionary<string, string> Dic;
            Dic = DicCiu();

            if (Ciudad == false)
            {
                // The flag picks both the dictionary and the single column written, so
                // CiudadCodigo and ComunaCodigo are updated in separate runs.
                Dic = DicCom();
            }
            DataRow[] Dr;
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                Dr = DtDbf.Select("MAEPRUT=" + Dt.Rows[i]["CRut"].ToString());
                if (Dr.Length > 0)
                {
                    CRut = Convert.ToInt32(Dt.Rows[i]["CRut"].ToString());
                    if (Ciudad)
                    {
                        // Only the CRut and the one code field are set before saving.
                        // GrabaInsCiuCom writes just that column, so the other columns of the row
                        // are not touched.
                        CCiudadCodigo = Cbd.DevDic(Dic, Dr[0]["MAEPCIU"].ToString().Trim(), true);
                        GrabaInsCiuCom(true);
                    }
                    else
                    {
                        CComunaCodigo = Cbd.DevDic(Dic, Dr[0]["MAEPCOM"].ToString().Trim(), true);
                        GrabaInsCiuCom(false);
                    }

                }
            }
        }

        public Dictionary<string, string> Diccionario()
        {
            // Maps class field names to MAEP_10 column names for LlenaClaseDbf(DataRow, bool).
            // Keys must stay unique because Add throws on duplicates.
            Dictionary<string, string> Di = new Dictionary<string, string>();
            Di.Add("CRut", "MAEPRUT");
            Di.Add("CDv", "MAEPDIV");
            Di.Add("CNombreRs", "MAEPRAS");
            Di.Add("CApPaterno", "MAEPAPE");
            Di.Add("CApMaterno", "MAEPAPM");
            Di.Add("CCalle", "MAEPDIR");
            Di.Add("CNumero", "MAEPNUM");
            Di.Add("COficina", "MAEPOFI");
            Di.Add("CTelefono", "MAEPFON");
            Di.Add("CBanco", "MAEPATS");

            return Di;
        }

        public void LlenaClaseDbf()
        {
            // Expects DtCliente to hold a MAEP_10 row, assigned through C_DtCliente, since every
            // column read uses the DBF names. With no rows, the fields are left as they were,
            // unlike LlenaClase. CRut is not set here.
            if (DtCliente.Rows.Count > 0)
            {
                Subruti Subr = new Subruti();
                // Processed before the Convert.ToInt32 below, which throws on empty text.
                Subr.LlenaCeroNulo(new string[] { "MAEPDDD" }, 0, ref DtCliente, false);

                CDv = DtCliente.Rows[0]["MAEPDIV"].ToString();
                CNombreRs = DtCliente.Rows[0]["MAEPRAS"].ToString();
                CApMaterno = DtCliente.Rows[0]["MAEPAPM"].ToString();
                CApPaterno = DtCliente.Rows[0]["MAEPAPE"].ToString();
                CGiro = DtCliente.Rows[0]["MAEPATS"].ToString();
                CCalle = DtCliente.Rows[0]["MAEPDIR"].ToString();
                CNumero = DtCliente.Rows[0]["MAEPNUM"].ToString();
                COficina = DtCliente.Rows[0]["MAEPOFI"].ToString();
                CVilla = "";
                CComunaCodigo = "";
                CComunaNombre = DtCliente.Rows[0]["MAEPCOM"].ToString();
                CCiudadCodigo = "";
                CCiudadNombre = DtCliente.Rows[0]["MAEPCIU"].ToString();
                CTelefono = DtCliente.Rows[0]["MAEPFON"].ToString();
                CTelefono2 = "";
                CCelular = "";
                CCorreo = DtCliente.Rows[0]["MAEPMAIL"].ToString();
                CClieProv = 0;
                CLineaCredito = 0;
                CBanco = Convert.ToInt32(DtCliente.Rows[0]["MAEPDDD"].ToString());
                CBcoCuenta = DtCliente.Rows[0]["MAEPRLN"].ToString();
                CTipoTipoCta = "";
                CbcoSucursal = "";
                CCondPago = "";
                CFpago = DtCliente.Rows[0]["MAEPCOB"].ToString();
                CFechpago = "";
                CHorapago = "";
                CEncargadoPago = "";
                CEncargadoTelef = "";
                CEncargadoTelef2 = "";
                CEncargadoCelu = "";
                CEncargadoCorreo = "";
                // The DBF account column is loaded into UltimaCta, where GrabaUltimaCta or
                // RecuperaUltCtaCc() can use it.
                UltimaCta = DtCliente.Rows[0]["MAEPCTA"].ToString();
                CDespDias = "";
                CCobrarPorSucursal = false;
            }
        }


        /// <summary>
        /// Grabar la ultima cta cte de los clientes
        /// </summary>
        /// <param name="Lbr">Cuando tipo ccompra,cventa,otros</param>
        public void GrabaUltimaCta(string Lbr)
        {
            ClassBaseDatos cbda = new ClassBaseDatos();
            // Single quotes are doubled so the value stays inside the SQL string literal. This
            // UPDATE runs even when UltimaCta is blank.
            StringBuilder sb = new StringBuilder("UPDATE Clientes SET UltimaCta='" + (UltimaCta ?? "").Replace("'", "''") + "'");
            sb.Append(" WHERE CRut=" + CRut.ToString());
            cbda.Graba(sb.ToString());
            //Grabar tb en ultimas ctas ctes por cliente
            ClassUltimaCta ucta = new ClassUltimaCta();
            ucta.UltEmpresa_ = ClassParametros.RutCliente;
            ucta.UltCliente_ = CRut;
            //Recuperar si existe registro de ult cta cte grabado
            int[] u = ucta.UltimasCtas();
            ucta.UltCompra_ = u[0];
            ucta.UltVenta_ = u[1];
            ucta.UltHonorarios_ = u[2];

            // A blank UltimaCta skips the ClassUltimaCta save. Otherwise Convert.ToInt32 requires
            // integer text.
            if (UltimaCta.Trim().Length > 0)
            {
                // Lbr must equal "Compras", "Ventas" or "Honorarios" exactly. Any other value
                // still calls ucta.Graba, with the three values as read.
                switch (Lbr)
                {
                    case "Compras":
                        ucta.UltCompra_ = Convert.ToInt32(UltimaCta);
                        break;
                    case "Ventas":
                        ucta.UltVenta_ = Convert.ToInt32(UltimaCta);
                        break;
                    case "Honorarios":
                        ucta.UltHonorarios_ = Convert.ToInt32(UltimaCta);
                        break;
                }
                ucta.Graba();
            }
        }





    }
}
