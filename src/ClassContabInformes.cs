using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Globalization;

namespace Zallelio
{
    /// <summary>
    /// Holds report settings in public fields and rebuilds its result tables on every call; besides
    /// those settings, only Plc and the company fields filled by LlenaEmpresa carry over from one
    /// call to the next.
    /// </summary>
    class ClassContabInformes
    {
        /// <summary>
        /// Company key used in the cbtEmpresa= filters of Descuadrado, CompCtasNoCorr, LibroDiario,
        /// LibroMayor, MayorImpresion and BuscarDato. It stays null until Rutemp_ is assigned, so
        /// those SQL branches need that assignment first. Other SQL queries use
        /// ClassParametros.RutCliente instead.
        /// </summary>
        private string Rutemp;
        public string 
            Rsocial = "",
            CuentaDesNomb = "",
            CuentaHasNomb = "";
        /// <summary>
        /// LlenaEmpresa fills the company address fields. CuentaDesde and CuentaHasta bound the
        /// account range of the ledger queries, while CtaCte reads CuentaDesde as a single account.
        /// Proveedor, when not blank, restricts CtaCte to one rut value, and its text is also
        /// written as the provisional NOMBRE of each CtaCte summary row.
        /// </summary>
        public string 
            CodEmp, Calle, Nro, Of, Comuna, Ciudad,Region, Telef, RutRlegal,
            NombRlegal, Direccion, CuentaDesde, CuentaHasta, Proveedor;
        /// <summary>
        /// Year and month range kept as text. Año needs at least four characters, because file
        /// names take Año.Substring(2, 2), its third and fourth characters. MesD and MesH are
        /// turned into numbers wherever they are read: non-numeric text throws in the
        /// Convert.ToInt32 calls and becomes 0 in the TryParse calls.
        /// </summary>
        public string
            Año, MesD, MesH;
        /// <summary>
        /// Level filter shared by BceGral and BalancePorMes. Flag 0 hides seven-digit codes whose
        /// last five digits are zeros, such as 1100000. Flag 1 hides codes ending in 000 but not
        /// 00000, such as 1101000. Flag 2 hides any code whose last three digits parse to zero or
        /// less, which covers both parent levels. The default { false, false, true } therefore
        /// lists only detail codes such as 1101005.
        /// </summary>
        public bool[] NivelBce = { false, false, true };
        /// <summary>
        /// Two day counts read only by ValidaDocumento when Pesos is true; both must be non-empty
        /// there for any document to be selected.
        /// </summary>
        public string[] Plazos;
        /// <summary>
        /// Currency mode for LibroMayor, MayorImpresion and ValidaDocumento. Pesos is tested first,
        /// then PesosUf; when both are false, only the Uf amount columns are read. Pesos set to
        /// true therefore takes precedence over PesosUf.
        /// </summary>
        public bool Pesos = true ,PesosUf=false;
        /// <summary>
        /// When true, the saldo and ledger queries add a filter on Ccosto. Where a method offers
        /// the choice, the DBF branch also reads the PTO file instead of the PCT file.
        /// </summary>
        public bool Cc = false;
        /// <summary>
        /// Cost center text pasted directly into those filters, so it must be numeric when Cc is
        /// true; PptoVsReal parses it and falls back to 0.
        /// </summary>
        public string Ccosto = "";
        /// <summary>
        /// Selects the data source: true reads the per-company files through SubRut.Tabla, false
        /// reads the SQL tables through ClassBaseDatos. Methods that take their own Dbf argument
        /// use that argument instead.
        /// </summary>
        private bool DBF = false;
        /// <summary>
        /// Rows of PLCUENT keyed by PCTCODI, giving PCTNOMB and PCTTIPO. RecuperaPlc replaces it.
        /// TipoCta(string), BceActPas, BalancePorMes, PptoVsReal and ArchPct read it, so it must be
        /// loaded before those lookups; the report methods that use it call RecuperaPlc themselves.
        /// </summary>
        public DataTable Plc;

        /// <summary>
        /// Setter only. If Rutemp_ has already been set, changing the source reloads the company
        /// fields from the newly chosen source; before that, it just stores the flag.
        /// </summary>
        public bool DBf 
        { set { DBF = value; 
            if(Rutemp!=null)
                LlenaEmpresa(Rutemp,DBF);
            } }

        /// <summary>
        /// Setter only. Stores the key and loads the company address fields at once, using whatever
        /// DBF holds at that moment; setting DBf afterwards triggers a second load.
        /// </summary>
        public string Rutemp_ { set 
        {
            Rutemp = value;
            LlenaEmpresa(Rutemp,DBF);
        } }

        /// <summary>
        /// Reads Peri[0], Peri[2] and Peri[3] as year, first month and last month. PesosCc[0..2]
        /// become Pesos, Cc and PesosUf, and CtaCcPro[0..3] become account range, cost center and
        /// Proveedor, so the arrays need at least four, three and four entries. Rutemp is not set
        /// here, so the company fields remain empty until Rutemp_ is assigned.
        /// </summary>
        public ClassContabInformes(string[] Peri, bool[] PesosCc, string[] CtaCcPro, bool Dbf)
        {
            Año = Peri[0];
            MesD = Peri[2];
            MesH = Peri[3];
            Pesos = PesosCc[0];
            Cc = PesosCc[1];
            PesosUf = PesosCc[2];
            CuentaDesde = CtaCcPro[0];
            CuentaHasta = CtaCcPro[1];
            Ccosto = CtaCcPro[2];
            Proveedor = CtaCcPro[3];
            // CodEmp is the client code as text; it forms the middle part of the DBF file names in
            // ArchPct and ArchBceClas.
            CodEmp = ClassParametros.CodigoCliente.ToString();
            DBF = Dbf;
        }
        /// <summary>
        /// Leaves period, account range and flags at their field defaults; callers set them before
        /// running a report.
        /// </summary>
        public ClassContabInformes()
        {
            CodEmp = ClassParametros.CodigoCliente.ToString();
        }
        /// <summary>
        /// Fills the company fields from the first row found for Rut: MAEP_10 through the DBF
        /// connection when dbf is true, otherwise the Empresas table. When no row matches, the
        /// previous field values stay as they were, yet Direccion is still rebuilt from them. Rut
        /// is concatenated without quotes, so it must be numeric text.
        /// </summary>
        public void LlenaEmpresa(string Rut, bool dbf)
        {
            Subruti SubRut = new Subruti();
            DataTable DtEmpresa = new DataTable();
            StringBuilder SBtemp = new StringBuilder();
            if (dbf == true)
            {
                DtEmpresa = SubRut.Tabla("MAEP_10", " WHERE MAEPRUT=" + Rut, ClassParametros.ConexionDbf);
                if (DtEmpresa.Rows.Count > 0)
                {
                    Calle = DtEmpresa.Rows[0]["MAEPDIR"].ToString().Trim();
                    Nro = DtEmpresa.Rows[0]["MAEPNUM"].ToString().Trim();
                    Of = DtEmpresa.Rows[0]["MAEPOFI"].ToString().Trim();
                    Comuna = DtEmpresa.Rows[0]["MAEPCOM"].ToString().Trim();
                    Ciudad = DtEmpresa.Rows[0]["MAEPCIU"].ToString().Trim();
                    Region = DtEmpresa.Rows[0]["MAEPREG"].ToString().Trim();
                    Telef = DtEmpresa.Rows[0]["MAEPFON"].ToString().Trim();
                    // The representative rut is formatted with N0 and joined to its check
                    // character. 12345678 and "9" give "12,345,678-9" or "12.345.678-9", depending
                    // on the current culture's group separator. An empty MAEPRRL makes
                    // Convert.ToInt32 throw.
                    RutRlegal = Convert.ToInt32(DtEmpresa.Rows[0]["MAEPRRL"].ToString().Trim()).ToString("N0") + "-" + DtEmpresa.Rows[0]["MAEPDRL"].ToString().Trim();
                    // The name is assembled from MAEPRLN and MAEPREL, with a space between them
                    // even when MAEPREL is empty; MAEPRLM is appended only when MAEPREL has text.
                    SBtemp.Append(DtEmpresa.Rows[0]["MAEPRLN"].ToString().Trim());
                    SBtemp.Append(" " + DtEmpresa.Rows[0]["MAEPREL"].ToString().Trim());
                    if (DtEmpresa.Rows[0]["MAEPREL"].ToString().Trim().Length > 0)
                        SBtemp.Append(" " + DtEmpresa.Rows[0]["MAEPRLM"].ToString().Trim());
                    NombRlegal = SBtemp.ToString();
                }
            }
            else
            {
                ClassBaseDatos Cbd = new ClassBaseDatos();
                // SQL branch. Unlike the DBF branch it does not set Region, so Region keeps
                // whatever value it had before.
                DtEmpresa = Cbd.TablaConFiltro(Tablas.Empresas.ToString(), "select * from Empresas where EmRut=" + Rut.ToString());
                if (DtEmpresa.Rows.Count > 0)
                {
                    Calle = DtEmpresa.Rows[0]["EmCalle"].ToString().Trim();
                    Nro = DtEmpresa.Rows[0]["EmNumero"].ToString().Trim();
                    Of = DtEmpresa.Rows[0]["EmOficina"].ToString().Trim();
                    Comuna = DtEmpresa.Rows[0]["EmComunaNombre"].ToString().Trim();
                    Ciudad = DtEmpresa.Rows[0]["EmCiudadNombre"].ToString().Trim();
                    Telef = DtEmpresa.Rows[0]["EmTelefono"].ToString().Trim();
                    // Same rut formatting as the DBF branch, using EmRepLegRut and EmRepLegDv.
                    RutRlegal = Convert.ToInt32(DtEmpresa.Rows[0]["EmRepLegRut"].ToString().Trim()).ToString("N0") + "-" + DtEmpresa.Rows[0]["EmRepLegDv"].ToString().Trim();
                    SBtemp.Append(DtEmpresa.Rows[0]["EmRepLegNombres"].ToString().Trim());
                    SBtemp.Append(" " + DtEmpresa.Rows[0]["EmRepLegApPat"].ToString().Trim());
                    // EmRepLegApMat is appended only when non-empty, so a blank value leaves no
                    // trailing space.
                    if (DtEmpresa.Rows[0]["EmRepLegApMat"].ToString().Trim().Length > 0)
                        SBtemp.Append(" " + DtEmpresa.Rows[0]["EmRepLegApMat"].ToString().Trim());
                    NombRlegal = SBtemp.ToString();
                }
            }
            // Direccion joins street, number and office. "Calle Uno", "123" and "45" give "Calle
            // Uno 123 Of. 45"; with an empty office the result is "Calle Uno 123". A null Calle
            // starts the builder empty.
            SBtemp = new StringBuilder(Calle);
            SBtemp.Append(" " + Nro);
            if (Of != null && Of.Length > 0)
                SBtemp.Append(" Of. " + Of);
            Direccion = SBtemp.ToString();
        }

        /// <summary>
        /// Converts the four period strings to integers in the same positions; ArchBceClas reads
        /// [0] as the year and [2], [3] as the first and last month. A non-numeric entry throws
        /// FormatException, a null entry becomes 0, and fewer than four entries throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int[] TransPeri(string[] Peri)
        {
            int[] retorna = new int[4];
            retorna[0] = Convert.ToInt32(Peri[0]);
            retorna[1] = Convert.ToInt32(Peri[1]);
            retorna[2] = Convert.ToInt32(Peri[2]);
            retorna[3] = Convert.ToInt32(Peri[3]);
            return retorna;
        }
 #region Buscar Dato
        /// <summary>
        /// Returns one row per comprobante type and number of year AñoDesc with its summed DEBE and
        /// HABER, ordered by type and number, so a caller can compare the two sums. The DBF branch
        /// reads the file named by NombreLibro for Comprobantes with "12" and AñoDesc; the SQL
        /// branch filters Comprobantes by Rutemp and the year.
        /// </summary>
        public DataTable Descuadrado(string AñoDesc)
        {
            DataTable Dt = new DataTable();
            Subruti SubRut = new Subruti();
            StringBuilder StbBuscar;
            if (DBF == true)
            {
                StbBuscar = new StringBuilder("Select CODETIP,CODENUM,SUM(CODEDEB) AS DEBE,SUM(CODEHAB) AS HABER FROM ");
                StbBuscar.Append(SubRut.NombreLibro(Libros.Comprobantes.ToString(), "12", AñoDesc));
                StbBuscar.Append(" group by CODETIP,CODENUM order by CODETIP,CODENUM");
                Dt = SubRut.Tabla(StbBuscar, ClassParametros.ConexionCliente);
            }
            else
            {
                ClassBaseDatos cBD = new ClassBaseDatos();
                StbBuscar = new StringBuilder("Select cbtTipo,cbtNumero,SUM(cbtDebe) AS DEBE,SUM(cbtHaber) AS HABER FROM ");
                StbBuscar.Append(Tablas.Comprobantes.ToString() + " where cbtEmpresa=" + Rutemp + " and cbtAño=" + AñoDesc);
                StbBuscar.Append(" group by cbtTipo,cbtNumero order by cbtTipo,cbtNumero");
                Dt = cBD.TablaConFiltro(Tablas.Comprobantes.ToString(), StbBuscar.ToString());
            }
            return Dt;
        }
        /// <summary>
        /// Returns each distinct combination of comprobante type, number and account for year
        /// AñoDesc, ordered by type and number. It uses the same source choice and filters as
        /// Descuadrado but carries no amounts.
        /// </summary>
        public DataTable CompCtasNoCorr(string AñoDesc)
        {
            DataTable Dt = new DataTable();
            Subruti SubRut = new Subruti();
            StringBuilder StbBuscar;
            if (DBF == true)
            {
                StbBuscar = new StringBuilder("Select CODETIP,CODENUM,CODECUE FROM ");
                StbBuscar.Append(SubRut.NombreLibro(Libros.Comprobantes.ToString(), "12", AñoDesc));
                StbBuscar.Append(" group by CODETIP,CODENUM,CODECUE order by CODETIP,CODENUM");
                Dt = SubRut.Tabla(StbBuscar, ClassParametros.ConexionCliente);
            }
            else
            {
                ClassBaseDatos cBD = new ClassBaseDatos();
                StbBuscar = new StringBuilder("Select cbtTipo,cbtNumero,CbtCuenta FROM ");
                StbBuscar.Append(Tablas.Comprobantes.ToString() + " where cbtEmpresa=" + Rutemp + " and cbtAño=" + AñoDesc);
                StbBuscar.Append(" group by cbtTipo,cbtNumero,CbtCuenta order by cbtTipo,cbtNumero");
                Dt = cBD.TablaConFiltro(Tablas.Comprobantes.ToString(), StbBuscar.ToString());
            }
            return Dt;
        }
        /// <summary>
        /// Builds the trial balance in a one-table DataSet named BALANCE. Monthly PCTDE and PCTHA
        /// figures are loaded per account and reduced to one row per code, and the SQL branch adds
        /// parent-code totals. Then, for each code that passes NivelBce, the months from MesD to
        /// MesH are summed and the result is split into debit or credit balance and into
        /// balance-sheet or result columns according to PCTTIPO.
        /// </summary>
        public DataSet BceGral()
        {
            Subruti SubRut = new Subruti();
            ClassBaseDatos cBD = new ClassBaseDatos();
            DataSet DsBce = new DataSet();
            // Plc must be current before TipoCta is called in the presentation loop below.
            RecuperaPlc();
            DataTable DtBce = new DataTable(), DtBceDsde = new DataTable();
            DtBceDsde.Columns.Add("CUENTA", typeof(Int64));
            DtBceDsde.Columns.Add("NOMBRE", typeof(string));
            DtBceDsde.Columns.Add("DEBITOS", typeof(Int64));
            DtBceDsde.Columns.Add("CREDITOS", typeof(Int64));
            DtBceDsde.Columns.Add("DEUDOR", typeof(Int64));
            DtBceDsde.Columns.Add("ACREEDOR", typeof(Int64));
            DtBceDsde.Columns.Add("ACTIVO", typeof(Int64));
            DtBceDsde.Columns.Add("PASIVO", typeof(Int64));
            DtBceDsde.Columns.Add("PERDIDA", typeof(Int64));
            DtBceDsde.Columns.Add("GANANCIA", typeof(Int64));
            // Names of the 24 monthly columns so LlenaCeroNulo can replace their nulls with zero:
            // PCTDE for months 1-12 in slots 0-11 and PCTHA in slots 12-23.
            String[] MatCampos = new String[24];
            for (int i = 1; i <= 12; i++)
            {
                MatCampos[i - 1] = "PCTDE" + SubRut.mesp(i);
                MatCampos[i + 12 - 1] = "PCTHA" + SubRut.mesp(i);
            }

            if (DBF == true)
            {
                //--importante el parametro Año es el año AÑO lo utilizo 
                String Tabla = "PCT" + ClassParametros.CodigoCliente + Año.ToString().Trim().Substring(2);
                // Reads the whole PCT file for the year, ordered by code; the Cc filter is not
                // applied in this branch.
                DtBce = SubRut.Tabla(Tabla, " order by PCTCODI", ClassParametros.ConexionCliente);
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtBce,true);
                SubRut.LlenaCtaCc(ref DtBce, "PCTCODI", "PCTNOMB", true);
            }
            else
            {
                // PCTSALDOS can hold several rows for one PCTCODI, one per PCTCCOS value. Unless
                // Cc narrows the query to one center, the loop below merges them.
                StringBuilder Consulta = new StringBuilder("SELECT * FROM PCTSALDOS WHERE PctEmpresa=" + ClassParametros.RutCliente.ToString());
                Consulta.Append(" AND PctAño=" + Año.ToString());
                if (Cc == true)
                    Consulta.Append(" AND PCTCCOS=" + Ccosto);
                Consulta.Append(" ORDER BY PCTCODI");
                DataTable DtTemp = cBD.TablaConFiltro(Tablas.PCTSALDOS.ToString(), Consulta.ToString());
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtTemp,true);
                // Copying and then clearing keeps the column layout, plus the new PCTNOMB column,
                // while starting the merged table empty; AcceptChanges discards the removed rows.
                DtBce = DtTemp.Copy();
                DtBce.Columns.Add("PCTNOMB", typeof(string));
                DtBce.Rows.Clear();
                DtBce.AcceptChanges();
                for (int i = 0; i < DtTemp.Rows.Count; i++)
                {
                    // Merge step. If the code is already in DtBce, its twelve PCTDE and PCTHA
                    // values are added month by month; otherwise a new row with this row's figures
                    // is added. Two rows for 1101005 with January PCTDE 100 and 40 end as one row
                    // with 140.
                    DataRow[] Filtro = DtBce.Select("PCTCODI=" + DtTemp.Rows[i]["PCTCODI"].ToString());
                    if (Filtro.Length > 0)
                    {
                        for (int k = 1; k <= 12; k++)
                        {
                            Filtro[0]["PCTDE" + SubRut.mesp(k)] = Convert.ToInt64(Filtro[0]["PCTDE" + SubRut.mesp(k)].ToString()) + Convert.ToInt64(DtTemp.Rows[i]["PCTDE" + SubRut.mesp(k)].ToString());
                            Filtro[0]["PCTHA" + SubRut.mesp(k)] = Convert.ToInt64(Filtro[0]["PCTHA" + SubRut.mesp(k)].ToString()) + Convert.ToInt64(DtTemp.Rows[i]["PCTHA" + SubRut.mesp(k)].ToString());
                        }
                    }
                    else
                    {
                        DataRow Dr = DtBce.NewRow();
                        Dr["PCTCODI"] = DtTemp.Rows[i]["PCTCODI"].ToString();
                        for (int k = 1; k <= 12; k++)
                        {
                            Dr["PCTDE" + SubRut.mesp(k)] = Convert.ToInt64(DtTemp.Rows[i]["PCTDE" + SubRut.mesp(k)].ToString());
                            Dr["PCTHA" + SubRut.mesp(k)] = Convert.ToInt64(DtTemp.Rows[i]["PCTHA" + SubRut.mesp(k)].ToString());
                        }
                        DtBce.Rows.Add(Dr);
                    }
                }
                // Zero-fills the merged table again before CtasMadres reads it.
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtBce,true);
                // CtasMadres returns only parent rows, with codes ending in 000 and 00000, built
                // from the rows passed in. Importing them gives the parent levels their own
                // monthly sums before names are added.
                DataTable NoExiste = CtasMadres(DtBce);
                foreach (DataRow drTemp in NoExiste.Rows)
                    DtBce.ImportRow(drTemp);
                // Writes the account name into PCTNOMB for each PCTCODI through
                // ClassBaseDatos.LlenaCtaCc.
                cBD.LlenaCtaCc(ref DtBce, "PCTCODI", "PCTNOMB", true);
            }
            //Presentación balance
            MatCampos = new String[4];
            MatCampos[0] = "";
            MatCampos[1] = "";
            MatCampos[2] = "";
            MatCampos[3] = "";
            // Scratch totals for one account: [0] code, [1] PCTDE sum, [2] PCTHA sum, [3] debit
            // balance, [4] credit balance, [5]-[8] the ACTIVO, PASIVO, PERDIDA and GANANCIA
            // columns, [13] account type.
            long[] MatTotales = new long[15];
            //--Llena Cuenta,Nombre
            int[] PerIc = DevMes();
            for (int i = 0; i < DtBce.Rows.Count; i++)
            {
                MatCampos[0] = DtBce.Rows[i]["PCTCODI"].ToString();//--Num.Cuenta

                // Only seven-digit codes are reported. The three nested tests apply NivelBce flags
                // 0, 1 and 2 in that order; with flag 2 set, any code whose last three digits are
                // 000 is skipped.
                if (MatCampos[0].Length == 7)
                    if (!(NivelBce[0] == true && (MatCampos[0].Substring(2, 5) == "00000"))) 
                        if (!(NivelBce[1] == true && (MatCampos[0].Substring(4, 3) == "000" && MatCampos[0].Substring(2, 2) != "00"))) 
                            if (!(NivelBce[2] == true && Convert.ToInt32(MatCampos[0].Substring(4, 3)) <= 0)) //no madres
                            {
                                // The type comes from Plc. A code absent there gets 0 and is
                                // treated as a balance-sheet account.
                                MatTotales[13] = TipoCta(MatCampos[0]);
                                for (int k = 0; k <= 12; k++)
                                    MatTotales[k] = 0;
                                MatTotales[0] = Convert.ToInt64(DtBce.Rows[i]["PCTCODI"]);
                                // Sums each month from PerIc[0] to PerIc[1]; with MesD 3 and MesH
                                // 5, only months 3, 4 and 5 count.
                                for (int j = PerIc[0]; j <= PerIc[1]; j++)
                                {
                                    MatCampos[1] = SubRut.mesp(j);
                                    MatTotales[1] += Convert.ToInt64(DtBce.Rows[i]["PCTDE" + MatCampos[1]].ToString());
                                    MatTotales[2] += Convert.ToInt64(DtBce.Rows[i]["PCTHA" + MatCampos[1]].ToString());
                                }
                                // Only one of DEUDOR and ACREEDOR gets a value. PCTDE 500 and
                                // PCTHA 200 give DEUDOR 300, while PCTDE 100 and PCTHA 400 give
                                // ACREEDOR 300; equal sums leave both at 0.
                                if (MatTotales[1] > MatTotales[2])
                                    MatTotales[3] = MatTotales[1] - MatTotales[2];
                                else
                                    MatTotales[4] = MatTotales[2] - MatTotales[1];
                                // Types 0 and 1 put the balance in ACTIVO when it is a debit or
                                // PASIVO when it is a credit; any other type uses PERDIDA or
                                // GANANCIA. A 300 debit balance on a type-0 account lands in
                                // ACTIVO, and a 300 credit balance on a type-3 account lands in
                                // GANANCIA.
                                if (MatTotales[13] == 0 || MatTotales[13] == 1)//Es BCE
                                {
                                    if (MatTotales[3] > MatTotales[4])
                                        MatTotales[5] = MatTotales[3];
                                    else
                                        MatTotales[6] = MatTotales[4];
                                }
                                else //Si es EStado Resultado
                                {
                                    if (MatTotales[3] > MatTotales[4])
                                        MatTotales[7] = MatTotales[3];
                                    else
                                        MatTotales[8] = MatTotales[4];
                                }
                                // Output order follows the row order of DtBce. In the SQL branch,
                                // the parent rows imported from CtasMadres come after all detail
                                // rows.
                                DtBceDsde.Rows.Add(DtBce.Rows[i]["PCTCODI"], DtBce.Rows[i]["PCTNOMB"],
                                    MatTotales[1], MatTotales[2], MatTotales[3], MatTotales[4],
                                    MatTotales[5], MatTotales[6], MatTotales[7], MatTotales[8]);
                            }
            }
            DtBceDsde.TableName = "BALANCE";
            DsBce.Tables.Add(DtBceDsde);
            return DsBce;
        }
        /// <summary>
        /// Returns account balances for the MesD-MesH range in CUENTA, NOMBRE, SALDO, an optional
        /// SALDOIFRS and SALDOACUM, skipping codes whose last five digits are zero. The DBF and SQL
        /// branches place parent and detail balances in opposite columns. With SiIfrs true, the
        /// adjustments from ClassComprobante.ifrsSaldo are added and SALDOACUM becomes SALDO plus
        /// SALDOIFRS.
        /// </summary>
        public DataTable BceActPas(bool SiIfrs)
        {
            Subruti SubRut = new Subruti();
            StringBuilder Consulta = new StringBuilder();
            DataTable DtTemp = new DataTable();
            RecuperaPlc();
            //--importante el parametro Año es el año AÑO lo utilizo 
            int[] PerIc = new int[] { Convert.ToInt32(MesD), Convert.ToInt32(MesH) };

            DataTable DtActPas = new DataTable();
            DtActPas.Columns.Add("CUENTA", typeof(Int32));
            DtActPas.Columns.Add("NOMBRE", typeof(string));
            DtActPas.Columns.Add("SALDO", typeof(Int64));
            // SALDOIFRS exists only with SiIfrs. Its default of 0 gives rows added before the IFRS
            // pass a 0 instead of null, so they can be summed later.
            if (SiIfrs)
                DtActPas.Columns.Add("SALDOIFRS", typeof(Int64)).DefaultValue = 0L;
            DtActPas.Columns.Add("SALDOACUM", typeof(Int64));
            long[] TotLong = new long[14];
            string Tabla = "";
            // DBF: reads the PCT file of the year, excluding codes whose characters 3 to 7 are
            // 00000. MID is 1-based, so it matches Substring(2, 5).
            if (DBF == true)
            {
                //--importante el parametro Año es el año AÑO lo utilizo 
                Tabla = "PCT" + ClassParametros.CodigoCliente + Año.ToString().Substring(2);
                Consulta.Append("SELECT * FROM " + Tabla);
                Consulta.Append(" WHERE MID(PCTCODI,3,5)<>'00000' ORDER BY PCTCODI");
                DtTemp = SubRut.Tabla(Consulta, ClassParametros.ConexionCliente);

                for (int i = 0; i < DtTemp.Rows.Count; i++)
                {
                    // The name is taken from Plc when the code exists there; otherwise PCTNOMB
                    // keeps what the file holds.
                    DataRow[] Filtro = Plc.Select("PCTCODI=" + DtTemp.Rows[i]["PCTCODI"].ToString());
                    if(Filtro.Length>0)
                        DtTemp.Rows[i]["PCTNOMB"] = Filtro[0]["PCTNOMB"].ToString();
                    
                    for (int n = 0; n < TotLong.Length; n++)
                            TotLong[n] = 0;

                        TotLong[0] = Convert.ToInt64(DtTemp.Rows[i]["PCTCODI"]);

                        // The balance is the TotCuentaDr result with true minus the result with
                        // false, both over the month range.
                        TotLong[1] += SubRut.TotCuentaDr(DtTemp.Rows[i], PerIc[0], PerIc[1], true);
                        TotLong[1] -= SubRut.TotCuentaDr(DtTemp.Rows[i], PerIc[0], PerIc[1], false);
                        if (SiIfrs == false)
                        {
                            // Without IFRS, a code ending in 000 is written with its balance in
                            // SALDO and 0 in SALDOACUM. A detail code gets a five-space indent, 0
                            // in SALDO and its balance in SALDOACUM.
                            if (TotLong[0].ToString().Substring(4, 3) == "000")
                                DtActPas.Rows.Add(DtTemp.Rows[i]["PCTCODI"], 
                                    DtTemp.Rows[i]["PCTNOMB"], TotLong[1], 0);
                            else
                                DtActPas.Rows.Add(DtTemp.Rows[i]["PCTCODI"], "     " + DtTemp.Rows[i]["PCTNOMB"], 0, TotLong[1]);
                        }
                        else
                        {
                            // With IFRS, only detail codes are kept, with the balance in SALDO, so
                            // the later pass can set SALDOACUM for each of them.
                            if (TotLong[0].ToString().Substring(4, 3) != "000")
                                DtActPas.Rows.Add(DtTemp.Rows[i]["PCTCODI"], "     " + DtTemp.Rows[i]["PCTNOMB"], TotLong[1],0);
                        }
                }
            }
            else //paso BDatos
            {
                // SQL: reads PCTSALDOS for the client and year; codes that are not exactly seven
                // characters long and codes ending in 00000 are skipped.
                ClassBaseDatos cBD = new ClassBaseDatos();
                Consulta = new StringBuilder("SELECT * FROM PCTSALDOS WHERE PctEmpresa=" + ClassParametros.RutCliente.ToString());
                Consulta.Append(" AND PctAño=" + Año.ToString());
                Consulta.Append(" ORDER BY PCTCODI");
                DataTable DtPct = cBD.TablaConFiltro(Tablas.PCTSALDOS.ToString(), Consulta.ToString());
                for (int i = 0; i < DtPct.Rows.Count; i++)
                {
                    Tabla = DtPct.Rows[i]["PCTCODI"].ToString().Trim();
                    if (Tabla.Length == 7)
                        if (DtPct.Rows[i]["PCTCODI"].ToString().Substring(2, 5) != "00000")//--no mostrar totales madres
                        {
                            // Rows for the same code are merged, starting from the value already
                            // stored: a detail code adds its net into SALDO, and a code ending in
                            // 000 adds it into SALDOACUM. Two rows for 1101005 with nets 300 and
                            // -50 leave SALDO 250.
                            DataRow[] Filtro = DtActPas.Select("CUENTA=" + DtPct.Rows[i]["PCTCODI"].ToString());
                            TotLong[0] = 0;TotLong[1] = 0;TotLong[2] = 0;TotLong[3] = 0;TotLong[4] = 0;TotLong[5] = 0;
                            if (Filtro.Length > 0)
                                    {
                                        if (DtPct.Rows[i]["PCTCODI"].ToString().Substring(4, 3) != "000")
                                            Int64.TryParse(Filtro[0]["SALDO"].ToString(), out TotLong[0]);
                                        else
                                            Int64.TryParse(Filtro[0]["SALDOACUM"].ToString(), out TotLong[0]);
                                        // The net for the range is the PCTDE sum minus the PCTHA
                                        // sum over PerIc[0]..PerIc[1]; TryParse leaves 0 for empty
                                        // cells.
                                        for (int p = PerIc[0]; p <= PerIc[1]; p++)
                                        {
                                            TotLong[1] = 0; TotLong[2] = 0;
                                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(p)].ToString(), out TotLong[1]);
                                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(p)].ToString(), out TotLong[2]);
                                            TotLong[3] += TotLong[1];
                                            TotLong[4] += TotLong[2];
                                        }
                                        if (DtPct.Rows[i]["PCTCODI"].ToString().Substring(4, 3) != "000")
                                            Filtro[0]["SALDO"] = TotLong[0] + TotLong[3] - TotLong[4];
                                        else
                                            Filtro[0]["SALDOACUM"] = TotLong[0] + TotLong[3] - TotLong[4];
                                    }
                                    else
                                    {
                                        // First occurrence of a code: the name comes from Plc, or
                                        // is "NO EXISTE". The net goes into SALDO for detail codes
                                        // or SALDOACUM for codes ending in 000, leaving the other
                                        // column null.
                                        Filtro = Plc.Select("PCTCODI=" + DtPct.Rows[i]["PCTCODI"].ToString());
                                        DataRow Dr = DtActPas.NewRow();
                                        Dr["CUENTA"] = DtPct.Rows[i]["PCTCODI"].ToString();
                                        if (Filtro.Length > 0)
                                            Dr["NOMBRE"] = Filtro[0]["PCTNOMB"].ToString();
                                        else
                                            Dr["NOMBRE"]="NO EXISTE";
                                        for (int p = PerIc[0]; p <= PerIc[1]; p++)
                                        {
                                            TotLong[1] = 0;TotLong[2] = 0;
                                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(p)].ToString(), out TotLong[1]);
                                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(p)].ToString(), out TotLong[2]);
                                            TotLong[3] += TotLong[1];
                                            TotLong[4] += TotLong[2];
                                        }
                                        if (DtPct.Rows[i]["PCTCODI"].ToString().Substring(4, 3) != "000")
                                            Dr["SALDO"] = TotLong[3] - TotLong[4];
                                        else
                                            Dr["SALDOACUM"] = TotLong[3] - TotLong[4];
                                        DtActPas.Rows.Add(Dr);
                                    }
                        }
                }
            }
                // IFRS pass. Each VALOR is added into SALDOIFRS of the matching CUENTA, or a new
                // row with SALDO 0 is created for codes not listed yet. Then every row whose SALDO
                // is not null gets SALDOACUM = SALDO + SALDOIFRS; for example, 1000 and 50 give
                // 1050.
                if (SiIfrs==true)
                {
                    ClassComprobante Cmp = new ClassComprobante();
                    Cmp.cbtEmpresa_ = Convert.ToInt32(ClassParametros.RutCliente.ToString());
                    Cmp.cbtAño_ = Convert.ToInt32(Año);
                    // Adjustments for the client rut and Año; each row carries PCTCODI and VALOR.
                    DataTable DtSaldosIfrs = Cmp.ifrsSaldo();
                    for (int i = 0; i < DtSaldosIfrs.Rows.Count; i++)
                    {
                        DataRow[] Existentes = DtActPas.Select("CUENTA=" + DtSaldosIfrs.Rows[i]["PCTCODI"].ToString());
                        if (Existentes.Length > 0)
                            Existentes[0]["SALDOIFRS"] = Convert.ToInt64(Existentes[0]["SALDOIFRS"].ToString()) 
                                + Convert.ToInt64(DtSaldosIfrs.Rows[i]["VALOR"].ToString());
                        else
                        {
                            DataRow drIf = DtActPas.NewRow();
                            drIf["CUENTA"]=DtSaldosIfrs.Rows[i]["PCTCODI"].ToString();
                            drIf["SALDO"] = 0;
                            drIf["SALDOIFRS"] = DtSaldosIfrs.Rows[i]["VALOR"].ToString();
                            DataRow[] drTemp = Plc.Select("PCTCODI=" + DtSaldosIfrs.Rows[i]["PCTCODI"].ToString());
                            if (drTemp.Length > 0)
                                drIf["NOMBRE"] = drTemp[0]["PCTNOMB"].ToString();
                            DtActPas.Rows.Add(drIf);
                        }
                    }
                    for (int i = 0; i < DtActPas.Rows.Count; i++)
                        if (DtActPas.Rows[i]["SALDO"] != DBNull.Value)//--las madres guardan su saldo acumulado
                            DtActPas.Rows[i]["SALDOACUM"] = Convert.ToInt64(DtActPas.Rows[i]["SALDO"].ToString()) + Convert.ToInt64(DtActPas.Rows[i]["SALDOIFRS"].ToString());
                }
            return DtActPas;
        }
        /// <summary>
        /// Builds six tables. Real holds the monthly net per account up to MesH. Resumen holds the
        /// income, expense and result rows of those actual figures. Ppto is the budget as
        /// ClassPpto.Presup returns it, and PptoResumen is the same summary built from that budget.
        /// RealMasPpto holds actual months up to MesH followed by budget months after it, and
        /// RealMasPtRes summarizes that mix. Resu chooses which account types enter Real, and
        /// NivelBce which levels.
        /// </summary>
        public DataSet BalancePorMes(bool[] Resu)
        {
            Subruti Subrut = new Subruti();
            ClassBaseDatos cBD = new ClassBaseDatos();
            ClassPpto Pptos = new ClassPpto();
            // Maps month numbers to the budget column names, so the budget and combined tables can
            // be addressed by month number.
            Dictionary<int, string> DctMeses = new Dictionary<int, string>();
            DctMeses.Add(1, "ENERO");
            DctMeses.Add(2, "FEBRERO");
            DctMeses.Add(3, "MARZO");
            DctMeses.Add(4, "ABRIL");
            DctMeses.Add(5, "MAYO");
            DctMeses.Add(6, "JUNIO");
            DctMeses.Add(7, "JULIO");
            DctMeses.Add(8, "AGOSTO");
            DctMeses.Add(9, "SEPTIEMBRE");
            DctMeses.Add(10, "OCTUBRE");
            DctMeses.Add(11, "NOVIEMBRE");
            DctMeses.Add(12, "DICIEMBRE");
            RecuperaPlc();
            DataSet DSnuevo = new DataSet();
            DataRow Dr;
            StringBuilder Consulta = new StringBuilder();
            // DtDef defines the shared layout: CUENTA, TIPO, NOMBRE, SALDO and one column per
            // month. The three summaries are cloned from it before any rows exist.
            DataTable Dt = new DataTable(), DtDef = new DataTable();
            DtDef.Columns.Add("CUENTA", typeof(Int32));
            DtDef.Columns.Add("TIPO", typeof(Int32));
            DtDef.Columns.Add("NOMBRE", typeof(string));
            DtDef.Columns.Add("SALDO", typeof(Int64));
            DtDef.Columns.Add("ENERO", typeof(Int64));
            DtDef.Columns.Add("FEBRERO", typeof(Int64));
            DtDef.Columns.Add("MARZO", typeof(Int64));
            DtDef.Columns.Add("ABRIL", typeof(Int64));
            DtDef.Columns.Add("MAYO", typeof(Int64));
            DtDef.Columns.Add("JUNIO", typeof(Int64));
            DtDef.Columns.Add("JULIO", typeof(Int64));
            DtDef.Columns.Add("AGOSTO", typeof(Int64));
            DtDef.Columns.Add("SEPTIEMBRE", typeof(Int64));
            DtDef.Columns.Add("OCTUBRE", typeof(Int64));
            DtDef.Columns.Add("NOVIEMBRE", typeof(Int64));
            DtDef.Columns.Add("DICIEMBRE", typeof(Int64));
            DataTable DtResumen = DtDef.Clone();
            DataTable DtPptoRes = DtDef.Clone();
            DataTable DtPptoReal = DtDef.Clone();
            string Tabla = "";
            //--importante el parametro Año es el año AÑO lo utilizo 
            String[] MatCampos = new String[24];
            long[] DtTotCompara = new long[15], Gastos, Ingresos;
            for (int i = 1; i <= 12; i++)
            {
                MatCampos[i - 1] = "PCTDE" + Subrut.mesp(i);
                MatCampos[i + 12 - 1] = "PCTHA" + Subrut.mesp(i);
            }

            // DBF: with Cc, reads the PTO file filtered by PCTDEBE = Ccosto; otherwise the PCT
            // file. Rows are taken as stored, without merging.
            if (DBF == true)
            {
                if (Cc)
                    Tabla = "PTO" + ClassParametros.CodigoCliente + Año.ToString().Trim().Substring(2);
                else
                    Tabla = "PCT" + ClassParametros.CodigoCliente + Año.ToString().Trim().Substring(2); //--importante el parametro Año es el año AÑO lo utilizo 
                Consulta.Append("SELECT * FROM " + Tabla);
                if (Cc)
                    Consulta.Append(" WHERE PCTDEBE=" + Ccosto);
                Consulta.Append(" ORDER BY PCTCODI");
                Dt = Subrut.Tabla(Consulta, ClassParametros.ConexionCliente);
            }
            else
            {
                // SQL: reads PCTSALDOS for the client and year, optionally one cost center.
                // Without Cc, the rows for each code are merged into one by adding month by month,
                // the same pattern as in BceGral.
                Consulta = new StringBuilder("SELECT * FROM PCTSALDOS WHERE PctEmpresa=" + ClassParametros.RutCliente.ToString());
                Consulta.Append(" AND PctAño=" + Año.ToString());
                if (Cc)
                    Consulta.Append(" and PCTCCOS=" + Ccosto);
                Consulta.Append(" ORDER BY PCTCODI");
                DataTable DtPct = cBD.TablaConFiltro(Tablas.PCTSALDOS.ToString(), Consulta.ToString());
                if (Cc)
                    Dt = DtPct;
                else
                {
                    Dt = DtPct.Clone();
                    for (int i = 0; i < DtPct.Rows.Count; i++)
                    {
                        // Clears the scratch array before each source row so values from the
                        // previous account do not carry over.
                        Subrut.LlenaMatriz(ref DtTotCompara, 0);
                        DataRow[] Filtro = Dt.Select("PCTCODI=" + DtPct.Rows[i]["PCTCODI"].ToString());
                        if (Filtro.Length > 0)
                        {
                            for (int j = 1; j <= 12; j++)
                            {
                                long.TryParse(Filtro[0]["PCTDE" + Subrut.mesp(j)].ToString(), out DtTotCompara[0]);
                                long.TryParse(DtPct.Rows[i]["PCTDE" + Subrut.mesp(j)].ToString(), out DtTotCompara[1]);
                                Filtro[0]["PCTDE" + Subrut.mesp(j)] = DtTotCompara[0] + DtTotCompara[1];
                                long.TryParse(Filtro[0]["PCTHA" + Subrut.mesp(j)].ToString(), out DtTotCompara[3]);
                                long.TryParse(DtPct.Rows[i]["PCTHA" + Subrut.mesp(j)].ToString(), out DtTotCompara[4]);
                                Filtro[0]["PCTHA" + Subrut.mesp(j)] = DtTotCompara[3] + DtTotCompara[4];
                            }
                        }
                        else
                        {
                            Dr = Dt.NewRow();
                            Dr["PCTCODI"] = DtPct.Rows[i]["PCTCODI"].ToString();
                            for (int j = 1; j <= 12; j++)
                            {
                                DtTotCompara[0] = 0;
                                DtTotCompara[1] = 0;
                                long.TryParse(DtPct.Rows[i]["PCTDE" + Subrut.mesp(j)].ToString(), out DtTotCompara[0]);
                                long.TryParse(DtPct.Rows[i]["PCTHA" + Subrut.mesp(j)].ToString(), out DtTotCompara[1]);
                                Dr["PCTDE" + Subrut.mesp(j)] = DtTotCompara[0];
                                Dr["PCTHA" + Subrut.mesp(j)] = DtTotCompara[1];
                            }
                            Dt.Rows.Add(Dr);
                        }
                    }
                }
                // PCTNOMB is added here in both SQL cases so LlenaCtaCc has a target column.
                Dt.Columns.Add("PCTNOMB", typeof(string));
                Subrut.LlenaCeroNulo(MatCampos, 0, ref Dt, true);
            }
            DtTotCompara = new long[15];
            Gastos = new long[15];
            Ingresos = new long[15];
            int[] PerIc = DevMes();
            // This zero fill also covers the DBF table, which skipped the SQL-branch fill, before
            // the month arithmetic below.
            Subrut.LlenaCeroNulo(MatCampos, 0, ref Dt, true);
            // Fills PCTNOMB from the account codes, passing DBF so the lookup uses the matching
            // source.
            cBD.LlenaCtaCc(ref Dt, "PCTCODI", "PCTNOMB",true,DBF);
            //Llenadobalance por mes
            MatCampos = new String[4];
            MatCampos[0] = "";
            MatCampos[1] = "";
            MatCampos[2] = "";
            MatCampos[3] = "";
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                // The type from Plc is written into the row and kept in DtTotCompara[14]. A code
                // missing from Plc gets NOMBRE "NO EXISTE" and type 0 in slot 14, while its
                // PCTTIPO cell keeps the file value.
                DataRow[] FiltroPlc = Plc.Select("PCTCODI="+ Dt.Rows[i]["PCTCODI"]);
                if (FiltroPlc.Length>0)
                {
                    Dt.Rows[i]["PCTTIPO"] = Convert.ToInt64(FiltroPlc[0]["PCTTIPO"]);
                    DtTotCompara[14] = Convert.ToInt64(FiltroPlc[0]["PCTTIPO"]);
                }
                else
                {
                    Dt.Rows[i]["PCTNOMB"] = "NO EXISTE";
                    DtTotCompara[14] = 0;
                }
                // Resets slots 0-13 and keeps slot 14, the type just set. Slots 1-12 become the
                // monthly nets and slot 13 their total.
                for (int k = 0; k < (DtTotCompara.Length - 1); k++)
                    DtTotCompara[k] = 0;
                DtTotCompara[0] = Convert.ToInt64(Dt.Rows[i]["PCTCODI"]);
                DtTotCompara[13] = 0;
                // Months run from 1 to MesH regardless of MesD, and later months stay 0. With MesH
                // 3, nets of 60, 0 and -30 give SALDO 30.
                for (int j = 1; j <= Convert.ToInt32(MesH); j++)
                {
                    DtTotCompara[j] = Convert.ToInt64(Dt.Rows[i]["PCTDE" + Subrut.mesp(j)].ToString());
                    DtTotCompara[j] -= Convert.ToInt64(Dt.Rows[i]["PCTHA" + Subrut.mesp(j)].ToString());
                    DtTotCompara[13] += DtTotCompara[j];
                }
                MatCampos[0] = Dt.Rows[i]["PCTCODI"].ToString();
                // Applies the same NivelBce tests as BceGral; Lineas then applies the type choice
                // in Resu before the row reaches Real.
                if (MatCampos[0].Length == 7)
                    if (!(NivelBce[0] == true && (MatCampos[0].Substring(2, 5) == "00000"))) 
                        if (!(NivelBce[1] == true && (MatCampos[0].Substring(4, 3) == "000" && MatCampos[0].Substring(2, 2) != "00"))) 
                            if (!(NivelBce[2] == true && Convert.ToInt32(MatCampos[0].Substring(4, 3)) <= 0)) //no madres
                                if(Lineas(ref Dt,i,Resu)==true)
                                    DtDef.Rows.Add(Dt.Rows[i]["PCTCODI"], Dt.Rows[i]["PCTTIPO"], Dt.Rows[i]["PCTNOMB"],
                                        DtTotCompara[13], 
                                        DtTotCompara[1], DtTotCompara[2], DtTotCompara[3], DtTotCompara[4],
                                        DtTotCompara[5], DtTotCompara[6], DtTotCompara[7], DtTotCompara[8],
                                        DtTotCompara[9], DtTotCompara[10], DtTotCompara[11], DtTotCompara[12]);

                // The income and expense totals take every detail code, whatever NivelBce and Resu
                // say. Type 2 adds the net to Gastos and type 3 adds the negated net to Ingresos,
                // over slots 1-13, so slot 13 ends as the yearly total. A type-3 net of -500 in
                // January adds 500 to Ingresos[1].
                if (Dt.Rows[i]["PCTCODI"].ToString().Trim().Length > 4)
                    if (Dt.Rows[i]["PCTCODI"].ToString().Substring(4) != "000")//--no mostrar totales madres
                        if (DtTotCompara[14] == 2)//--si es pérdida sumar los gastos por mes
                            for (int k = 1; k <= (DtTotCompara.Length - 2); k++)
                                Gastos[k] += DtTotCompara[k];
                        else if (DtTotCompara[14] == 3)//--si es ganancia sumar los ingresos
                            for (int k = 1; k <= (DtTotCompara.Length - 2); k++)
                                Ingresos[k] += (DtTotCompara[k] * -1);
            }
            //cálculo ppto resultado
            ClassPpto pto = new ClassPpto();
            // Budget for the client and year. The rows Presup(12) returns are read here through
            // CUENTA and the month-name columns.
            pto.PctEmpresa_ = ClassParametros.RutCliente;
            pto.PctAño_ = Convert.ToInt32(Año);
            DataTable DtPpto = pto.Presup(12);
            // RealMasPpto starts as a copy of Real and receives budget figures for the months
            // after MesH.
            DataTable DtPctAux = DtDef.Copy();
            for (int i = 0; i < DtPpto.Rows.Count; i++)
            {
                // The sign defaults to 1 and becomes -1 when Plc gives type 1 or 3. A budget of
                // 500 on a type-3 account is stored as -500 and, after the negation in the summary
                // loop below, counts as 500 of income.
                DtTotCompara[0] = 0; DtTotCompara[1] = 1;
                DataRow[] Filtro = Plc.Select("PCTCODI=" + DtPpto.Rows[i]["CUENTA"].ToString());
                if (Filtro.Length > 0)
                {
                    Int64.TryParse(Filtro[0]["PCTTIPO"].ToString(), out DtTotCompara[0]);
                    if (DtTotCompara[0] == 1 || DtTotCompara[0] == 3)
                        DtTotCompara[1] = -1;
                }
                // An account with a budget but no actual row gets a new row holding only the
                // budget months; otherwise the months after MesH are overwritten on the existing
                // row. With MesH 9, October to December come from the budget.
                Filtro = DtPctAux.Select("CUENTA=" + DtPpto.Rows[i]["CUENTA"].ToString());
                if (!(Filtro.Length > 0))
                {
                    Dr = DtPctAux.NewRow();
                    Dr["CUENTA"] = DtPpto.Rows[i]["CUENTA"].ToString();
                    for (int j = (Convert.ToInt32(MesH) + 1); j <= 12; j++)
                        Dr[DctMeses[j]] = Convert.ToInt64(DtPpto.Rows[i][DctMeses[j]].ToString()) * DtTotCompara[1];
                    DtPctAux.Rows.Add(Dr);
                }
                else
                {
                    for (int j = (Convert.ToInt32(MesH) + 1); j <= 12; j++)
                        Filtro[0][DctMeses[j]] = Convert.ToInt64(DtPpto.Rows[i][DctMeses[j]].ToString()) * DtTotCompara[1];
                }
            }
            //Generar resumen Ppto y reales
            DtResumen.Columns.Remove("CUENTA");
            // CUENTA and TIPO are dropped from these summary tables because Resumen writes only
            // NOMBRE, the month columns and SALDO.
            DtResumen.Columns.Remove("TIPO");
            DtPptoRes.Columns.Remove("CUENTA");
            DtPptoRes.Columns.Remove("TIPO");
            // Twelve month names followed by SALDO. Resumen pairs MatCampos[k] with array slot k +
            // 1, so SALDO receives slot 13, the yearly total.
            MatCampos = new String[13];
            MatCampos[0] = "ENERO"; MatCampos[1] = "FEBRERO"; MatCampos[2] = "MARZO"; MatCampos[3] = "ABRIL";
            MatCampos[4] = "MAYO"; MatCampos[5] = "JUNIO"; MatCampos[6] = "JULIO"; MatCampos[7] = "AGOSTO";
            MatCampos[8] = "SEPTIEMBRE"; MatCampos[9] = "OCTUBRE"; MatCampos[10] = "NOVIEMBRE"; MatCampos[11] = "DICIEMBRE";
            MatCampos[12] = "SALDO";
            Resumen(DtResumen, Ingresos, Gastos, MatCampos);
            //--resumen del ppto: ingresos, gastos y resultado por mes
            Gastos = new long[15];
            Ingresos = new long[15];
            // Budget summary by the type found in Plc: type 2 adds to Gastos, type 3 adds to
            // Ingresos, and other types are ignored. Budget values are taken without any sign
            // change.
            for (int i = 0; i < DtPpto.Rows.Count; i++)
            {
                int Tipo = TipoCta(DtPpto.Rows[i]["CUENTA"].ToString());
                for (int j = 1; j <= 12; j++)
                    if (Tipo == 2)
                        Gastos[j] += Convert.ToInt64(DtPpto.Rows[i][DctMeses[j]]);
                    else if (Tipo == 3)
                        Ingresos[j] += Convert.ToInt64(DtPpto.Rows[i][DctMeses[j]]);
            }
            // Slots 0 and 14 are still zero and slot 13 is zero before this line, so Sum() gives
            // the total of the twelve months.
            Gastos[13] = Gastos.Sum();
            Ingresos[13] = Ingresos.Sum();
            Resumen(DtPptoRes, Ingresos, Gastos, MatCampos);

//-- calculo ppto v/s RealMasPpto
            Gastos = new long[15];
            Ingresos = new long[15];
            // Same grouping as the actual-figures loop, but reading RealMasPpto month columns by
            // name. TryParse turns the null months of budget-only rows into 0.
            for (int i = 0; i < DtPctAux.Rows.Count; i++)
            {
                DataRow[] Filtro = Plc.Select("PCTCODI=" + DtPctAux.Rows[i]["CUENTA"]);
                if (Filtro.Length > 0)
                    DtTotCompara[14] = Convert.ToInt64(Filtro[0]["PCTTIPO"]);
                else
                    DtTotCompara[14] = 0;
                for (int k = 0; k < (DtTotCompara.Length - 1); k++)
                    DtTotCompara[k] = 0;
                DtTotCompara[0] = Convert.ToInt64(DtPctAux.Rows[i]["CUENTA"]);
                DtTotCompara[13] = 0;
                for (int j = 1; j <= 12; j++)
                {
                    DtTotCompara[j] = 0;
                    long.TryParse(DtPctAux.Rows[i][MatCampos[j-1]].ToString(), out DtTotCompara[j]);
                    DtTotCompara[13] += DtTotCompara[j];
                }
                if (DtPctAux.Rows[i]["CUENTA"].ToString().Trim().Length > 4)
                    if (DtPctAux.Rows[i]["CUENTA"].ToString().Substring(4) != "000")//--no mostrar totales madres
                        if (DtTotCompara[14] == 2)//--si es pérdida sumar los gastos por mes
                            for (int k = 1; k <= (DtTotCompara.Length - 2); k++)
                                Gastos[k] += DtTotCompara[k];
                        else if (DtTotCompara[14] == 3)//--si es ganancia sumar los ingresos
                            for (int k = 1; k <= (DtTotCompara.Length - 2); k++)
                                Ingresos[k] += (DtTotCompara[k] * -1);
            }
            // The combined summary goes into DtPptoReal, which still has CUENTA and TIPO at this
            // point.
            Resumen(DtPptoReal, Ingresos, Gastos, MatCampos);
            //--fin cálculo
            DtPptoReal.Columns.Remove("CUENTA");
            // DtPptoReal loses CUENTA and TIPO only after Resumen has filled it. Resumen never
            // touches those columns, so the result is the same.
            DtPptoReal.Columns.Remove("TIPO");
            DtPpto.TableName = "Ppto";
            DtPptoRes.TableName = "PptoResumen";
            DtPctAux.TableName = "RealMasPpto";
            DtPptoReal.TableName = "RealMasPtRes";
            DtDef.TableName = "Real";
            DtResumen.TableName = "Resumen";
            // Tables are added in the order Real, Resumen, Ppto, PptoResumen, RealMasPpto,
            // RealMasPtRes, so callers can address them by index or by name.
            DSnuevo.Tables.Add(DtDef);
            DSnuevo.Tables.Add(DtResumen);
            DSnuevo.Tables.Add(DtPpto);
            DSnuevo.Tables.Add(DtPptoRes);
            DSnuevo.Tables.Add(DtPctAux);
            DSnuevo.Tables.Add(DtPptoReal);
            return DSnuevo;
        }
        //--filas de ingresos, gastos y resultado por mes de un resumen
        private void Resumen(DataTable Dt, long[] Ingresos, long[] Gastos, string[] MatCampos)
        {
            // Appends three rows to Dt: INGRESOS, GASTOS and RESULTADO. Column MatCampos[k] takes
            // slot k + 1 of each array, and RESULTADO is their difference. With Ingresos[1] 1000
            // and Gastos[1] 600, the first month column holds 1000, 600 and 400. Both arrays need
            // at least MatCampos.Length + 1 slots.
            DataRow Dr = Dt.NewRow();
            Dr["NOMBRE"] = "INGRESOS";
            for (int k = 0; k < MatCampos.Length; k++) //--ingresos
                Dr[MatCampos[k]] = Ingresos[k + 1];
            Dt.Rows.Add(Dr);
            Dr = Dt.NewRow();
            Dr["NOMBRE"] = "GASTOS";
            for (int k = 0; k < MatCampos.Length; k++) //--gastos
                Dr[MatCampos[k]] = Gastos[k + 1];
            Dt.Rows.Add(Dr);
            Dr = Dt.NewRow();
            Dr["NOMBRE"] = "RESULTADO";
            for (int k = 0; k < MatCampos.Length; k++) //--resultado
                Dr[MatCampos[k]] = (Ingresos[k + 1] - Gastos[k + 1]);
            Dt.Rows.Add(Dr);
        }
        /// <summary>
        /// Decides whether row Registro enters Real. TipoDato[0] admits types 0 and 1, including
        /// any PCTTIPO that does not parse, which counts as 0. TipoDato[1] admits types above 1,
        /// and TipoDato[2] admits all. With { true, false, false }, a type-2 row is rejected.
        /// </summary>
        private bool Lineas(ref DataTable Dt, int Registro, bool[] TipoDato)
        {
            int TipoCta = 0;
            Int32.TryParse(Dt.Rows[Registro]["PCTTIPO"].ToString(), out TipoCta);
            bool Devuelve=false;
            
            if (TipoDato[0]==true && TipoCta <= 1)
                Devuelve = true;
            else if (TipoDato[1]==true && TipoCta>1)
                Devuelve = true;
            else if (TipoDato[2]==true)
                Devuelve = true;
            return Devuelve;
        }
        /// <summary>
        /// Returns { first month, last month } from MesD and MesH. TryParse overwrites the starting
        /// values 1 and 12 in every case, so text that does not parse yields 0.
        /// </summary>
        private int[] DevMes()
        {
            int[] PerIc = new int[] { 1, 12 };
            Int32.TryParse(MesD, out PerIc[0]);
            Int32.TryParse(MesH, out PerIc[1]);
            return PerIc;
        }
        /// <summary>
        /// Looks up the PCTTIPO of code Cta in Plc and returns 0 when the code is missing or its
        /// type does not parse. Plc must already be loaded, and Cta must be numeric text because it
        /// is placed unquoted in the filter expression.
        /// </summary>
        private int TipoCta(string Cta)
        {
            int TipoCta = 0;
            string Busca = "";
            if (DBF == true)
                Busca = "PCTCODI=" + Cta;
            else
                Busca = "PCTCODI=" + Cta;
            DataRow[] dr = Plc.Select(Busca);
            if (dr.Length > 0)
                Int32.TryParse(dr[0]["PCTTIPO"].ToString(), out TipoCta);
            return TipoCta;
        }
        /// <summary>
        /// Reloads Plc from PLCUENT ordered by PCTCODI, through the DBF connection or the SQL table
        /// depending on DBF. The previous table is replaced, not merged.
        /// </summary>
        public void RecuperaPlc()
        {
            DataTable DtPlc = new DataTable();
            if (DBF == true)
            {
                Subruti SubRut = new Subruti();
                DtPlc = SubRut.Tabla("PLCUENT", " ORDER BY PCTCODI", ClassParametros.ConexionDbf);
            }
            else
            {
                ClassBaseDatos cBD = new ClassBaseDatos();
                DtPlc = cBD.TablaConFiltro(Tablas.PLCUENT.ToString(), "select * from PLCUENT ORDER BY PCTCODI");
            }
            Plc = DtPlc;
        }
        /// <summary>
        /// Runs ArchPct for the whole company without a cost center and keeps the rows of one code.
        /// When the code is absent, the result is a new DataTable with no columns, so callers
        /// should test Rows.Count before reading columns.
        /// </summary>
        public DataTable SaldoUnaCta(string Cuenta)
        {
            DataTable DtSalUnaCta = ArchPct(false, "", false, 0);
            DataRow[] Filtro = DtSalUnaCta.Select("PCTCODI=" + Cuenta);
            DataTable DtUnaCta = new DataTable();
            if (Filtro.Length > 0)
                DtUnaCta = Filtro.CopyToDataTable();
            return DtUnaCta;
        }
        /// <summary>
        /// Returns one row per account with twelve PCTDE and twelve PCTHA columns, plus PCTTIPO and
        /// PCTNOMB from Plc. The parameters Cc and Ccosto hide the fields of the same name, so the
        /// DBF file choice and both filters follow the arguments, not the instance settings.
        /// </summary>
        public DataTable ArchPct(bool Consolidado, string NombConsol, bool Cc, int Ccosto)
        {
            RecuperaPlc();
            Subruti SubRut = new Subruti();
            DataTable Dt = new DataTable();
            string Tabla = "";
            StringBuilder Consul = new StringBuilder();
            ClassBaseDatos cBD = new ClassBaseDatos();
            DataRow dr;
            DataRow[] Filtro;
            long[] DtTotCompara = new long[1];
            if (DBF == true)
            {
                // The DBF file name is PCT or PTO, followed by CodEmp and the third and fourth
                // characters of Año; the PTO file is filtered on PCTDEBE = Ccosto.
                if (Cc == false)
                    Tabla = "PCT" + CodEmp + Año.Substring(2, 2);
                else if (Cc == true)
                    Tabla = "PTO" + CodEmp + Año.Substring(2, 2);
                Consul = new StringBuilder();
                Consul.Append("SELECT * FROM " + Tabla);
                if (Cc == true)
                    Consul.Append(" WHERE PCTDEBE=" + Ccosto);
                Consul.Append(" ORDER BY PCTCODI");
                // When the file does not exist, the method reads PLCUENT restricted to PCTCODI=10
                // through the DBF connection instead.
                if (SubRut.ExisteArchivo(false, Tabla) == true)
                    Dt = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                else
                    Dt = SubRut.Tabla("PLCUENT", " WHERE PCTCODI=10", ClassParametros.ConexionDbf);
            }
            else
            {
                Consul = new StringBuilder("SELECT * FROM PCTSALDOS WHERE PctEmpresa=" + ClassParametros.RutCliente.ToString());
                Consul.Append(" AND PctAño=" + Año.ToString());
                if (Cc == true)
                    Consul.Append(" AND PCTCCOS=" + Ccosto);
                Consul.Append(" ORDER BY PCTCODI");
                DataTable DtPct = cBD.TablaConFiltro(Tablas.PCTSALDOS.ToString(), Consul.ToString());
                // The clone has no rows yet, which allows the month columns' DataType to be
                // changed to Int64 before any data arrives.
                Dt = DtPct.Clone();
                Dt.Columns.Add("PCTNOMB", typeof(string));
                String[] Campos = new String[24];
                for (int i = 0; i < 12; i++)
                {
                    Dt.Columns["PCTDE" + SubRut.mesp(i + 1)].DataType = typeof(Int64);
                    Dt.Columns["PCTHA" + SubRut.mesp(i + 1)].DataType = typeof(Int64);
                }
                // Rows for the same code are merged as in BceGral. A first occurrence copies its
                // values as text, which the Int64 columns convert on assignment.
                for (int i = 0; i < DtPct.Rows.Count; i++)
                {
                    Filtro = Dt.Select("PCTCODI=" + DtPct.Rows[i]["PCTCODI"].ToString());
                    if (Filtro.Length > 0)
                    {
                        for (int k = 0; k < 12; k++)
                        {
                            DtTotCompara = new long[4];
                            Int64.TryParse(Filtro[0]["PCTDE"+SubRut.mesp(k+1)].ToString(), out DtTotCompara[0]);
                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(k + 1)].ToString(), out DtTotCompara[1]);
                            Int64.TryParse(Filtro[0]["PCTHA" + SubRut.mesp(k + 1)].ToString(), out DtTotCompara[2]);
                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(k + 1)].ToString(), out DtTotCompara[3]);
                            Filtro[0]["PCTDE" + SubRut.mesp(k + 1)] = DtTotCompara[0] + DtTotCompara[1];
                            Filtro[0]["PCTHA" + SubRut.mesp(k + 1)] = DtTotCompara[2] + DtTotCompara[3];
                        }
                    }
                    else
                    {
                        dr = Dt.NewRow();
                        dr["PCTCODI"] = DtPct.Rows[i]["PCTCODI"].ToString();
                        for (int k = 0; k < 12; k++)
                        {
                            dr["PCTDE" + SubRut.mesp(k+1)] = DtPct.Rows[i]["PCTDE"+SubRut.mesp(k+1)].ToString();
                            dr["PCTHA" + SubRut.mesp(k + 1)] = DtPct.Rows[i]["PCTHA" + SubRut.mesp(k + 1)].ToString();
                        }
                        Dt.Rows.Add(dr);
                    }
                }
            }

            String[] MatCampos = new String[24];
            for (int i = 0; i < 12; i++)
            {
                MatCampos[i] = "PCTDE" + SubRut.mesp(i + 1);
                MatCampos[i + 12] = "PCTHA" + SubRut.mesp(i + 1);
            }
            // Zero-fills before the Plc join so every month reads as a number. Codes missing from
            // Plc keep the type and name they already had.
            SubRut.LlenaCeroNulo(MatCampos, 0, ref Dt, true);
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                Filtro = Plc.Select("PCTCODI=" + Dt.Rows[i]["PCTCODI"].ToString());
                if (Filtro.Length > 0)
                {
                    Dt.Rows[i]["PCTTIPO"] = Filtro[0]["PCTTIPO"].ToString();
                    Dt.Rows[i]["PCTNOMB"] = Filtro[0]["PCTNOMB"].ToString();
                }
            }
            return Dt;
        }

        /// <summary>
        /// Returns raw PCTSALDOS rows for the client and Año, either for all cost centers or only
        /// for PCTCCOS = Cc, ordered by code and then cost center. No merging or zero fill is done
        /// here.
        /// </summary>
        public DataTable RecuperaSaldos(bool TodosCc, string Cc)
        {
            //--importante el parametro Año es el año AÑO lo utilizo 
            StringBuilder Consul = new StringBuilder("SELECT * FROM PCTSALDOS WHERE PctEmpresa=" + ClassParametros.RutCliente.ToString());
            Consul.Append(" AND PctAño=" + Año.ToString());
            if (TodosCc == false)
                Consul.Append(" AND PCTCCOS=" + Cc);
            Consul.Append(" ORDER BY PCTCODI,PCTCCOS");
            ClassBaseDatos cBD = new ClassBaseDatos();
            DataTable DtTemp = cBD.TablaConFiltro(Tablas.PCTSALDOS.ToString(), Consul.ToString());
            return DtTemp;
        }
        public DataTable CtasMadres(DataTable DtPct, bool TodosCc, string Cc)
        {
            DataTable DtOut = DtPct.Clone();
            DataTable DtUni = DtPct.Clone();
            DataTable DtDup = DtPct.Clone();
            DataRow[] Filtro;
            DataRow dr;
            string Aux = "";
            long[] MatCampos = new long[15];
            Subruti SubRut = new Subruti();
            DataView Dv;
            if (TodosCc == false)
            {
                Dv = new DataView(DtPct);
                Dv.RowFilter = "PCTCCOS=" + Cc;
                DtPct = Dv.ToTable();
            }
            for (int i = 0; i < DtPct.Rows.Count; i++)
            {
                MatCampos = new long[15];

                // The length test admits any code over five characters, parent codes included, so
                // the input decides which levels get rolled up.
                if (DtPct.Rows[i]["PCTCODI"].ToString().Trim().Length > 5)
                {
                    Aux = DtPct.Rows[i]["PCTCODI"].ToString().Substring(0, 4) + "000";
                    // Each level looks up its parent in DtOut. An existing parent gets
                    // month-by-month addition; a missing one is created with this row's values.
                    Filtro = DtOut.Select("PCTCODI=" + Aux);
                    if (Filtro.Length > 0)
                    {
                        
                            for (int j = 1; j <= 12; j++)
                            {
                                Int64.TryParse(Filtro[0]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                                Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                                Filtro[0]["PCTDE" + SubRut.mesp(j)] = MatCampos[0] + MatCampos[1];
                                Int64.TryParse(Filtro[0]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[3]);
                                Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[4]);
                                Filtro[0]["PCTHA" + SubRut.mesp(j)] = MatCampos[3] + MatCampos[4];
                            }
                    }
                    else
                    {
                        dr = DtOut.NewRow();
                        dr["PCTCODI"] = Aux;
                        if(TodosCc==false)
                            dr["PCTCCOS"] = Cc;
                        for (int j = 1; j <= 12; j++)
                        {
                            MatCampos[0] = 0;
                            MatCampos[1] = 0;
                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                            dr["PCTDE" + SubRut.mesp(j)] = MatCampos[0];
                            dr["PCTHA" + SubRut.mesp(j)] = MatCampos[1];
                        }
                        DtOut.Rows.Add(dr);
                    }
                    // The scratch array is renewed before the top level so nothing from the first
                    // level carries over.
                    MatCampos = new long[15];
                    Aux = DtPct.Rows[i]["PCTCODI"].ToString().Substring(0, 2) + "00000";
                    Filtro = DtOut.Select("PCTCODI=" + Aux);
                    if (Filtro.Length > 0)
                    {
                        
                            for (int j = 1; j <= 12; j++)
                            {
                                Int64.TryParse(Filtro[0]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                                Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                                Filtro[0]["PCTDE" + SubRut.mesp(j)] = MatCampos[0] + MatCampos[1];
                                Int64.TryParse(Filtro[0]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[3]);
                                Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[4]);
                                Filtro[0]["PCTHA" + SubRut.mesp(j)] = MatCampos[3] + MatCampos[4];
                            }
                    }
                    else
                    {
                        dr = DtOut.NewRow();
                        dr["PCTCODI"] = Aux;
                        if(TodosCc==false)
                            dr["PCTCCOS"] = Cc;
                        for (int j = 1; j <= 12; j++)
                        {
                            MatCampos[0] = 0;
                            MatCampos[1] = 0;
                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                            dr["PCTDE" + SubRut.mesp(j)] = MatCampos[0];
                            dr["PCTHA" + SubRut.mesp(j)] = MatCampos[1];
                        }
                        DtOut.Rows.Add(dr);
                    }
                }
            }
            return DtOut;
        }
        /// <summary>
        /// Same roll-up as the overload above, without the cost-center filter; BceGral uses this
        /// one on the merged PCTSALDOS table.
        /// </summary>
        public DataTable CtasMadres(DataTable DtPct)
        {
            DataTable DtOut = DtPct.Clone();
            DataTable DtUni = DtPct.Clone();
            DataTable DtDup = DtPct.Clone();
            DataRow[] Filtro;
            DataRow dr;
            string Aux = "";
            long[] MatCampos = new long[15];
            Subruti SubRut = new Subruti();
            for (int i = 0; i < DtPct.Rows.Count; i++)
            {
                MatCampos = new long[15];

                if (DtPct.Rows[i]["PCTCODI"].ToString().Trim().Length > 5)
                {
                    Aux = DtPct.Rows[i]["PCTCODI"].ToString().Substring(0, 4) + "000";
                    Filtro = DtOut.Select("PCTCODI=" + Aux);
                    if (Filtro.Length > 0)
                    {

                        for (int j = 1; j <= 12; j++)
                        {
                            Int64.TryParse(Filtro[0]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                            Filtro[0]["PCTDE" + SubRut.mesp(j)] = MatCampos[0] + MatCampos[1];
                            Int64.TryParse(Filtro[0]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[3]);
                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[4]);
                            Filtro[0]["PCTHA" + SubRut.mesp(j)] = MatCampos[3] + MatCampos[4];
                        }
                    }
                    else
                    {
                        dr = DtOut.NewRow();
                        dr["PCTCODI"] = Aux;
                        for (int j = 1; j <= 12; j++)
                        {
                            MatCampos[0] = 0;
                            MatCampos[1] = 0;
                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                            dr["PCTDE" + SubRut.mesp(j)] = MatCampos[0];
                            dr["PCTHA" + SubRut.mesp(j)] = MatCampos[1];
                        }
                        DtOut.Rows.Add(dr);
                    }
                    MatCampos = new long[15];
                    Aux = DtPct.Rows[i]["PCTCODI"].ToString().Substring(0, 2) + "00000";
                    Filtro = DtOut.Select("PCTCODI=" + Aux);
                    if (Filtro.Length > 0)
                    {

                        for (int j = 1; j <= 12; j++)
                        {
                            Int64.TryParse(Filtro[0]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                            Filtro[0]["PCTDE" + SubRut.mesp(j)] = MatCampos[0] + MatCampos[1];
                            Int64.TryParse(Filtro[0]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[3]);
                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[4]);
                            Filtro[0]["PCTHA" + SubRut.mesp(j)] = MatCampos[3] + MatCampos[4];
                        }
                    }
                    else
                    {
                        dr = DtOut.NewRow();
                        dr["PCTCODI"] = Aux;
                        for (int j = 1; j <= 12; j++)
                        {
                            MatCampos[0] = 0;
                            MatCampos[1] = 0;
                            Int64.TryParse(DtPct.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString(), out MatCampos[0]);
                            Int64.TryParse(DtPct.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatCampos[1]);
                            dr["PCTDE" + SubRut.mesp(j)] = MatCampos[0];
                            dr["PCTHA" + SubRut.mesp(j)] = MatCampos[1];
                        }
                        DtOut.Rows.Add(dr);
                    }
                }
            }
            return DtOut;
        }
        #endregion
        #region Otros Informes
        /// <summary>
        /// Builds the classified balance as four tables, ACTIVO, PASIVO, PERDIDA and GANANCIA; each
        /// table's index equals the PCTTIPO value 0-3 that SumaBce uses to route an account. Perio
        /// goes through TransPeri: [0] is the year for the SQL query and [2]..[3] the month range.
        /// Consolidado adds together the data of every company listed under NombConsol in
        /// CONSOLIDADO. Parent rows missing from the tables are then built by CreaMadre from the
        /// detail balances.
        /// </summary>
        public DataSet ArchBceClas(bool Dbf, bool Consolidado, string NombConsol,
            bool Cc, int Ccosto,string[] Perio)
        {
            int[] PerIc = TransPeri(Perio);
            ClassBaseDatos cBD = new ClassBaseDatos();
            Subruti SubRut = new Subruti();
            DataSet Dsact = new DataSet();
            StringBuilder Consul = new StringBuilder();
            DataTable DtTemp = new DataTable();
            DataTable DtCons = new DataTable();
            DataTable DtConEmp = new DataTable();
            DataTable Dt=new DataTable("BALANCE");
            DataTable DtActs = new DataTable();
            DtActs.Columns.Add("CUENTA",typeof(int));
            DtActs.Columns.Add("NOMBRE",typeof(string));
            DtActs.Columns.Add("SALDO",typeof(Int64));
            DtActs.Columns.Add("SALDOACUM",typeof(Int64));
            // Copy of the still-empty DtActs, so the four tables share the same columns.
            DataTable DtPasivo = DtActs.Copy();
            DataTable DtPerdida = DtActs.Copy();
            DataTable DtGanan = DtActs.Copy();
            DtActs.TableName = "ACTIVO";
            DtPasivo.TableName = "PASIVO";
            DtPerdida.TableName = "PERDIDA";
            DtGanan.TableName = "GANANCIA";
            Dsact.Tables.Add(DtActs);
            Dsact.Tables.Add(DtPasivo);
            Dsact.Tables.Add(DtPerdida);
            Dsact.Tables.Add(DtGanan);
            int TotEmpresas = 0; string Archivo = "";
            String[] MatCampos;
            if (Dbf)
            {
                // The whole PLCUENT table, used by NombCta and CreaMadre for names and types.
                DtTemp = SubRut.Tabla("PLCUENT", "", ClassParametros.ConexionDbf);
                if (!Consolidado)
                    TotEmpresas = 1;
                else
                {
                    Consul.Remove(0, Consul.Length);
                    // Single quotes in NombConsol are doubled to keep the string literal intact,
                    // and a null name becomes empty.
                    Consul.Append("SELECT * FROM CONSOLIDADO WHERE CONNOMBRE='" + (NombConsol ?? "").Replace("'", "''") + "'");
                    DtConEmp = SubRut.Tabla(Consul, ClassParametros.BaseDatosConexion);
                    TotEmpresas = DtConEmp.Rows.Count;
                    Consul.Remove(0, Consul.Length);
                    // Maps each consolidated rut to its MAEPCOD, which names both the company's
                    // file and its folder below CarpetaSistema.
                    Consul.Append("SELECT MAEPRUT,MAEPCOD FROM MAEP_10 WHERE ");
                    for (int i = 0; i < DtConEmp.Rows.Count; i++)
                    {

                        if (i == 0)
                            Consul.Append("MAEPRUT=" + DtConEmp.Rows[i]["CONRUT"].ToString());
                        else
                            Consul.Append(" OR MAEPRUT=" + DtConEmp.Rows[i]["CONRUT"].ToString());
                    }
                    DtCons = SubRut.Tabla(Consul, ClassParametros.ConexionDbf);
                }
                Int64[] MatTotales = new Int64[14];
                Int64[] MatTotBce = new Int64[5];
                int[] SumaRestaPerBal = new int[] { 1,-1,1,-1 };
                if (Cc)
                {
                    SumaRestaPerBal[1] = 1;
                    SumaRestaPerBal[3] = 1;
                }
                // One pass per company. Without consolidation, the pass reads the instance's own
                // PCT or PTO file. With consolidation, it reads the file of row k - 1 of DtCons,
                // opened through an OLE DB connection to that company's folder.
                for (int k = 1; k <= TotEmpresas; k++)
                {
                    if (!Consolidado)
                    {
                        if (Cc)
                            Archivo = "PTO" + CodEmp + Año.Substring(2, 2);
                        else
                            Archivo = "PCT" + CodEmp + Año.Substring(2, 2);
                        Consul.Remove(0, Consul.Length);
                        Consul.Append("SELECT * FROM " + Archivo);
                        if (Cc)
                            Consul.Append(" WHERE PCTDEBE=" + Ccosto);
                        Consul.Append(" ORDER BY PCTCODI");
                        Dt = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                    }
                    else
                    {
                        if (Cc)
                            Archivo = "PTO" + DtCons.Rows[k - 1]["MAEPCOD"].ToString() + Año.Substring(2, 2);
                        else
                            Archivo = "PCT" + DtCons.Rows[k - 1]["MAEPCOD"].ToString() + Año.Substring(2, 2);
                        Consul.Remove(0, Consul.Length);
                        Consul.Append("SELECT * FROM " + Archivo);
                        if (Cc)
                            Consul.Append(" WHERE PCTDEBE=" + Ccosto);
                        Consul.Append(" ORDER BY PCTCODI");
                        Dt = SubRut.Tabla(Consul, "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ClassParametros.CarpetaSistema
                            + "\\" + DtCons.Rows[k - 1]["MAEPCOD"].ToString().Trim() + ";Extended Properties=dBASE IV");
                    }
                    MatCampos= new String[24];
                    for (int i = 0; i < 12; i++)
                    {
                        MatCampos[i] = "PCTDE" + SubRut.mesp(i + 1);
                        MatCampos[i + 12] = "PCTHA" + SubRut.mesp(i + 1);
                    }
                    SubRut.LlenaCeroNulo(MatCampos, 0, ref Dt, true);
                    for (int i = 0; i < Dt.Rows.Count; i++)
                    {
                        for (int j = 0; j < MatTotales.Length; j++)
                            MatTotales[j] = 0;
                        MatTotales[0] = Convert.ToInt64(Dt.Rows[i]["PCTCODI"]);
                        // Seven-digit codes get their name and type from PLCUENT; NombCta gives
                        // "No Existe" and 0 when the code is missing. Their net over the month
                        // range is PCTDE minus PCTHA normally, and only PCTHA when Cc is true.
                        // PCTDE 900 and PCTHA 200 give 700.
                        if (MatTotales[0].ToString().Length == 7)
                        {
                            MatTotales[13] = 0;
                            Dt.Rows[i]["PCTNOMB"] = NombCta(true, ref Dt, MatTotales[0].ToString(), ref DtTemp);
                            Dt.Rows[i]["PCTTIPO"] = Convert.ToInt64(NombCta(false, ref Dt,MatTotales[0].ToString(), ref DtTemp));
                            for (int j = PerIc[2]; j <= PerIc[3]; j++)
                            {
                                if (!Cc)
                                {
                                    MatTotales[1] += Convert.ToInt64(Dt.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString());
                                    MatTotales[1] -= Convert.ToInt64(Dt.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString());
                                }
                                else
                                {
                                    MatTotales[1] += Convert.ToInt64(Dt.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString());
                                }
                            }
                            MatTotales[13] += MatTotales[1];
                        }
                        // SumaBce adds the net into the table chosen by the row's PCTTIPO,
                        // applying its sign rules.
                        SumaBce(ref Dsact, ref Dt, i, ref MatTotales,Cc);
                        if (Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString()) >= 0 && Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString()) <= 3)
                            MatTotBce[Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString())] += MatTotales[1];
                    }
                }
                // With Cc, only PERDIDA and GANANCIA receive missing four-digit parents. The loop
                // also sees the rows CreaMadre appends, but those codes end in 000 and are
                // skipped.
                if (Cc)
                {
                    for (int i = 0; i < Dsact.Tables[2].Rows.Count; i++)
                    {
                        if (Dsact.Tables[2].Rows[i]["CUENTA"].ToString().Substring(4, 3) != "000")
                        {
                            Archivo = Dsact.Tables[2].Rows[i]["CUENTA"].ToString().Substring(0, 4) + "000";
                            DataRow[] Fil = Dsact.Tables[2].Select("CUENTA=" + Archivo.ToString());
                            if (Fil.Length == 0)
                                CreaMadre(ref Dsact, Archivo, ref DtTemp, 2);
                        }
                    }
                    // Sorting the DefaultView orders what a bound grid shows; the Rows collection
                    // keeps insertion order.
                    Dsact.Tables[2].DefaultView.Sort = "CUENTA ASC";

                    for (int i = 0; i < Dsact.Tables[3].Rows.Count; i++)
                    {
                        if (Dsact.Tables[3].Rows[i]["CUENTA"].ToString().Substring(4, 3) != "000")
                        {
                            Archivo = Dsact.Tables[3].Rows[i]["CUENTA"].ToString().Substring(0, 4) + "000";
                            DataRow[] Fil = Dsact.Tables[3].Select("CUENTA=" + Archivo.ToString());
                            if (Fil.Length == 0)
                                CreaMadre(ref Dsact, Archivo, ref DtTemp, 3);
                        }
                    }
                    Dsact.Tables[3].DefaultView.Sort = "CUENTA ASC";
                }
            }
            //Archivo de sql
            else
            {
                // SQL: reads the whole PLCUENT, then the consolidated company list from
                // CONSOLIDADO and Empresas, as in the DBF branch.
                DtTemp = cBD.TablaTodaWere(Tablas.PLCUENT.ToString(), "");
                if (!Consolidado)
                    TotEmpresas = 1;
                else
                {
                    Consul.Remove(0, Consul.Length);
                    Consul.Append("SELECT * FROM CONSOLIDADO WHERE CONNOMBRE='" + (NombConsol ?? "").Replace("'", "''") + "'");
                    DtConEmp = cBD.TablaConFiltro(Tablas.CONSOLIDADO.ToString(), Consul.ToString());
                    TotEmpresas = DtConEmp.Rows.Count;
                    Consul.Remove(0, Consul.Length);
                    Consul.Append("SELECT EmRut,EmCodigo FROM Empresas WHERE ");
                    for (int i = 0; i < DtConEmp.Rows.Count; i++)
                    {

                        if (i == 0)
                            Consul.Append("EmRut=" + DtConEmp.Rows[i]["CONRUT"].ToString());
                        else
                            Consul.Append(" OR EmRut=" + DtConEmp.Rows[i]["CONRUT"].ToString());
                    }
                    DtCons = cBD.TablaConFiltro(Tablas.Empresas.ToString(), Consul.ToString());
                }
                Int64[] MatTotales = new Int64[14];
                Int64[] MatTotBce = new Int64[5];
                int[] SumaRestaPerBal = new int[] { 1,-1,1,-1 };
                if (Cc)
                {
                    SumaRestaPerBal[1] = 1;
                    SumaRestaPerBal[3] = 1;
                }
                if (Consolidado == false)
                {
                    // Single company: reads PCTSALDOS of the client for year PerIc[0], optionally
                    // one cost center. Consolidated: the same, with an OR list of every EmRut
                    // inside parentheses.
                    Consul = new StringBuilder("SELECT * FROM PCTSALDOS WHERE PctEmpresa=" + ClassParametros.RutCliente.ToString());
                    Consul.Append(" AND PctAño=" + PerIc[0].ToString());
                    if (Cc)
                        Consul.Append(" AND PCTCCOS=" + Ccosto);
                    Consul.Append(" ORDER BY PCTCODI");
                }
                else
                {
                    Consul = new StringBuilder("SELECT * FROM PCTSALDOS WHERE (");
                    for (int k = 0; k < DtCons.Rows.Count; k++)
                    {
                        if (k == 0)
                            Consul.Append("PctEmpresa=" + DtCons.Rows[k]["EmRut"].ToString());
                        else
                            Consul.Append(" or PctEmpresa=" + DtCons.Rows[k]["EmRut"].ToString());
                        if (k + 1 == DtCons.Rows.Count)
                            Consul.Append(")");
                    }
                    Consul.Append(" AND PctAño=" + PerIc[0].ToString());
                    if (Cc)
                        Consul.Append(" AND PCTCCOS=" + Ccosto);
                    Consul.Append(" ORDER BY PCTCODI");
                }
                // Rows are not merged per code here. SumaBce adds repeated codes into the same
                // output row, so several cost centers or companies end up in one line.
                Dt = cBD.TablaConFiltro(Tablas.PCTSALDOS.ToString(), Consul.ToString());
                Dt.Columns.Add("PCTNOMB", typeof(string));
                MatCampos = new String[24];
                for (int i = 0; i < 12; i++)
                {
                    MatCampos[i] = "PCTDE" + SubRut.mesp(i + 1);
                    MatCampos[i + 12] = "PCTHA" + SubRut.mesp(i + 1);
                }
                SubRut.LlenaCeroNulo(MatCampos, 0, ref Dt, true);
                for (int i = 0; i < Dt.Rows.Count; i++)
                {
                    
                    for (int j = 0; j < MatTotales.Length; j++)
                        MatTotales[j] = 0;
                    MatTotales[0] = Convert.ToInt64(Dt.Rows[i]["PCTCODI"]);
                    // Seven-digit codes only: name and type from PLCUENT, and the net PCTDE minus
                    // PCTHA over PerIc[2]..PerIc[3]. Passing false to SumaBce means types 1 and 3
                    // are negated even when a cost center was chosen.
                    if (MatTotales[0].ToString().Length == 7)
                    {
                        MatTotales[13] = 0;
                        Dt.Rows[i]["PCTNOMB"] = NombCta(true, ref Dt, MatTotales[0].ToString(), ref DtTemp);
                        Dt.Rows[i]["PCTTIPO"] = Convert.ToInt32(NombCta(false, ref Dt, MatTotales[0].ToString(), ref DtTemp));
                        for (int j = PerIc[2]; j <= PerIc[3]; j++)
                        {
                            MatTotales[1] += Convert.ToInt64(Dt.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString());
                            MatTotales[1] -= Convert.ToInt64(Dt.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString());
                        }
                        MatTotales[13] += MatTotales[1];
                        SumaBce(ref Dsact, ref Dt, i, ref MatTotales,false);//--debe-haber: los signos de Cc son para el PTO
                    }
                    if (Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString()) >= 0 && Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString()) <= 3)
                        MatTotBce[Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString())] += MatTotales[1];
                }
                // For each table, every detail code makes sure its four-digit and two-digit
                // parents exist, creating them with CreaMadre; 1101005 leads to 1101000 and
                // 1100000 when they are absent. All detail rows are already in place when these
                // loops run, so each parent sums the complete set.
                for (int i = 0; i < Dsact.Tables[0].Rows.Count; i++)
                {
                    if (Dsact.Tables[0].Rows[i]["CUENTA"].ToString().Substring(4, 3) != "000")
                    {
                        Archivo = Dsact.Tables[0].Rows[i]["CUENTA"].ToString().Substring(0, 4) + "000";
                        DataRow[] Fil = Dsact.Tables[0].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 0);
                        Archivo = Dsact.Tables[0].Rows[i]["CUENTA"].ToString().Substring(0, 2) + "00000";
                        Fil = Dsact.Tables[0].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 0);
                    }
                    Dsact.Tables[0].DefaultView.Sort = "CUENTA ASC";
                }
                for (int i = 0; i < Dsact.Tables[1].Rows.Count; i++)
                {
                    if (Dsact.Tables[1].Rows[i]["CUENTA"].ToString().Substring(4, 3) != "000")
                    {
                        Archivo = Dsact.Tables[1].Rows[i]["CUENTA"].ToString().Substring(0, 4) + "000";
                        DataRow[] Fil = Dsact.Tables[1].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 1);
                        Archivo = Dsact.Tables[1].Rows[i]["CUENTA"].ToString().Substring(0, 2) + "00000";
                        Fil = Dsact.Tables[1].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 1);
                    }
                    Dsact.Tables[1].DefaultView.Sort = "CUENTA ASC";
                }
                for (int i = 0; i < Dsact.Tables[2].Rows.Count; i++)
                {
                    if (Dsact.Tables[2].Rows[i]["CUENTA"].ToString().Substring(4, 3) != "000")
                    {
                        Archivo = Dsact.Tables[2].Rows[i]["CUENTA"].ToString().Substring(0, 4) + "000";
                        DataRow[] Fil = Dsact.Tables[2].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 2);
                        Archivo = Dsact.Tables[2].Rows[i]["CUENTA"].ToString().Substring(0, 2) + "00000";
                        Fil = Dsact.Tables[2].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 2);
                    }
                    Dsact.Tables[2].DefaultView.Sort = "CUENTA ASC";
                }
                for (int i = 0; i < Dsact.Tables[3].Rows.Count; i++)
                {
                    if (Dsact.Tables[3].Rows[i]["CUENTA"].ToString().Substring(4, 3) != "000")
                    {
                        Archivo = Dsact.Tables[3].Rows[i]["CUENTA"].ToString().Substring(0, 4) + "000";
                        DataRow[] Fil = Dsact.Tables[3].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 3);
                        Archivo = Dsact.Tables[3].Rows[i]["CUENTA"].ToString().Substring(0, 2) + "00000";
                        Fil = Dsact.Tables[3].Select("CUENTA=" + Archivo.ToString());
                        if (Fil.Length == 0)
                            CreaMadre(ref Dsact, Archivo, ref DtTemp, 3);
                    }
                }
                Dsact.Tables[3].DefaultView.Sort = "CUENTA ASC";
            }
            return Dsact;
        }

        /// <summary>
        /// Adds parent row Codigo to table Tb. A code ending in 00000 groups rows by its first two
        /// digits, any other code by its first four. SALDO becomes the sum of SALDOACUM over every
        /// row in the table with that prefix, and SALDOACUM is set to 0. Details 1101005 = 300 and
        /// 1101007 = 200 give 1101000 with SALDO 500; 1100000 then also gets 500, because parent
        /// rows hold 0 in SALDOACUM. The name comes from Plcuent and stays null when the code is
        /// absent.
        /// </summary>
        private void CreaMadre(ref DataSet Ds, string Codigo, ref DataTable Plcuent,int Tb)
        {
            DataRow DrEx = Ds.Tables[Tb].NewRow();
            DrEx["CUENTA"] = Codigo;
            string Nvl = "";
            string Aux = "";
            if (Codigo.Substring(2, 5) == "00000")
                Nvl = Codigo.Substring(0, 2);
            else
                Nvl = Codigo.Substring(0, 4);
            Int64 Sumar = 0;
            for (int i = 0; i < Ds.Tables[Tb].Rows.Count; i++)
            {
                if (Nvl.Length == 2)
                    Aux = Ds.Tables[Tb].Rows[i]["CUENTA"].ToString().Substring(0, 2);
                else
                    Aux = Ds.Tables[Tb].Rows[i]["CUENTA"].ToString().Substring(0, 4);
                
                if (Aux == Nvl)
                    Sumar += Convert.ToInt64(Ds.Tables[Tb].Rows[i]["SALDOACUM"].ToString());
            }
            DrEx["SALDO"] =Sumar;
            DrEx["SALDOACUM"] = 0;
            DataRow[] FiltPlc = Plcuent.Select("PCTCODI=" + Codigo);
            if (FiltPlc.Length > 0)
                DrEx["NOMBRE"] = FiltPlc[0]["PCTNOMB"].ToString();
            Ds.Tables[Tb].Rows.Add(DrEx);
        }

        /// <summary>
        /// Returns the PCTNOMB (when Nombre is true) or the PCTTIPO text of Cta from DtPlc. A
        /// missing code returns "No Existe" or "0", and the "0" keeps the caller's conversion to a
        /// number from throwing.
        /// </summary>
        private string NombCta(bool Nombre, ref DataTable DtTabla, string Cta,ref DataTable DtPlc)
        {
            string RetNomb = "";
            DataRow[] dr = DtPlc.Select("PCTCODI=" + Cta);
            if (dr.Length > 0)
            {
                if (Nombre)
                    RetNomb = dr[0]["PCTNOMB"].ToString();
                else
                    RetNomb = dr[0]["PCTTIPO"].ToString();
            }
            else
            {
                if (Nombre)
                    RetNomb = "No Existe";
                else
                    RetNomb = "0";
            }

            return RetNomb;
        }

        /// <summary>
        /// Routes the net Tt[1] of row i into Ds.Tables[PCTTIPO], so the type must be 0-3. Types 1
        /// and 3 are multiplied by -1 unless Cc is true, so a type-1 net of -800 is stored as 800.
        /// Codes ending in 000 accumulate in SALDO and others in SALDOACUM, and repeated codes add
        /// to the existing row. A new detail row's name is indented five spaces.
        /// </summary>
        void SumaBce(ref DataSet Ds, ref DataTable Dt, int i, ref long[] Tt,bool Cc)
        {
             DataRow[] dr; 
             int[] SumaRestaPerBal = new int[] { 1, -1, 1, -1 };
             if (Cc)
             {
                 SumaRestaPerBal[1] = 1;
                 SumaRestaPerBal[3] = 1;
             }
             int Tp = Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString());
             dr = Ds.Tables[Tp].Select("CUENTA=" + Dt.Rows[i]["PCTCODI"].ToString());
             if (dr.Length > 0)
             {
                 if (Tt[0].ToString().Substring(4, 3) == "000")
                     dr[0]["SALDO"] = Convert.ToInt64(dr[0]["SALDO"].ToString()) + (Tt[1] * SumaRestaPerBal[Tp]);
                 else
                     dr[0]["SALDOACUM"] = Convert.ToInt64(dr[0]["SALDOACUM"].ToString()) + (Tt[1] * SumaRestaPerBal[Tp]);
             }
             else
             {
                 if (Tt[0].ToString().Substring(4, 3) == "000")
                     Ds.Tables[Tp].Rows.Add(Dt.Rows[i]["PCTCODI"],
                     Dt.Rows[i]["PCTNOMB"], Tt[1] * SumaRestaPerBal[Tp],0);
                 else
                     Ds.Tables[Tp].Rows.Add(Dt.Rows[i]["PCTCODI"],
                     "     " + Dt.Rows[i]["PCTNOMB"], 0, Tt[1] * SumaRestaPerBal[Tp]);
             }
        }
        #endregion
        #region Mayor
        /// <summary>
        /// Lists seven-digit accounts whose type matches Cual, with an unchecked Ok column. The
        /// TotCuenta result for months 1-12 is multiplied by -1 for types 1 and 3, then placed in
        /// Saldo for detail codes or in SaldoAc for codes ending in 000; the other column is set to
        /// 0.
        /// </summary>
        public DataTable MayorSaldos(string Cual, bool Madre)
        {
            DataTable DtPct = new DataTable();
            DataTable DtCuentas = new DataTable();
            DtCuentas.Columns.Add("Ok", typeof(bool));
            DtCuentas.Columns.Add("Cuenta", typeof(int));
            DtCuentas.Columns.Add("Nombre", typeof(string));
            DtCuentas.Columns.Add("Saldo", typeof(long));
            DtCuentas.Columns.Add("SaldoAc", typeof(long));

            DataRow dr;
            long[] matoper;
            Subruti SR;
            int i;

            #region validar que existan las cuentas
            matoper = new long[2];
            DtPct = ArchPct(false, "", false, 0);
            SR = new Subruti();
            for (i = 0; i < DtPct.Rows.Count; i++)
            {
                if (TipoCta(DtPct.Rows[i], Cual) == true)
                {
                    if (DtPct.Rows[i]["PCTCODI"].ToString().Trim().Length == 7)
                        {
                            dr = DtCuentas.NewRow();
                            dr["Ok"] = false;
                            dr["Cuenta"] = DtPct.Rows[i]["PCTCODI"].ToString();
                            dr["Nombre"] = DtPct.Rows[i]["PCTNOMB"].ToString();

                            matoper[0] = 0;
                            Int64.TryParse(DtPct.Rows[i]["PCTTIPO"].ToString(), out matoper[0]);
                            if (matoper[0] == 1 || matoper[0] == 3)
                                matoper[1] = -1;
                            else
                                matoper[1] = 1;

                            if (DtPct.Rows[i]["PCTCODI"].ToString().Substring(4, 3) != "000")
                            {
                                dr["Saldo"] = (SR.TotCuenta(DtPct.Rows[i], 1, 12) * matoper[1]);
                                dr["SaldoAc"] = 0;
                            }
                            else
                            {
                                dr["SaldoAc"] = (SR.TotCuenta(DtPct.Rows[i], 1, 12) * matoper[1]);
                                dr["Saldo"] = 0;
                            }
                            DtCuentas.Rows.Add(dr);
                        }
                }
            }
            return DtCuentas;
            #endregion
        }
        /// <summary>
        /// Variant without Ok and SaldoAc: it lists only detail codes, those not ending in 000,
        /// whose type matches Cual. It uses the same yearly total and the same sign flip for types
        /// 1 and 3.
        /// </summary>
        public DataTable MayorSaldos(string Cual)
        {
            DataTable DtPct = new DataTable();
            DataTable DtCuentas = new DataTable();
            DtCuentas.Columns.Add("Cuenta", typeof(int));
            DtCuentas.Columns.Add("Nombre", typeof(string));
            DtCuentas.Columns.Add("Saldo", typeof(Int64));
            DataRow dr;
            int matoper;
            int i;
            Subruti SR;
            
            #region validar que existan las cuentas
            DtPct = ArchPct(false, "", false, 0);
            SR = new Subruti();
            for (i = 0; i < DtPct.Rows.Count; i++)
            {
                if (DtPct.Rows[i]["PCTCODI"].ToString().Trim().Length == 7)
                    if (DtPct.Rows[i]["PCTCODI"].ToString().Substring(4, 3) != "000")
                        if (TipoCta(DtPct.Rows[i], Cual) == true)
                        {
                            dr = DtCuentas.NewRow();
                            dr["Cuenta"] = DtPct.Rows[i]["PCTCODI"].ToString();
                            dr["Nombre"] = DtPct.Rows[i]["PCTNOMB"].ToString();

                            matoper = 0;
                            Int32.TryParse(DtPct.Rows[i]["PCTTIPO"].ToString(), out matoper);
                            if (matoper == 1 || matoper == 3)
                                dr["Saldo"] = (SR.TotCuenta(DtPct.Rows[i], 1, 12) * -1);
                            else
                                dr["Saldo"] = SR.TotCuenta(DtPct.Rows[i], 1, 12);
                            DtCuentas.Rows.Add(dr);

                        }
            }
            return DtCuentas;
            #endregion
        }
        
        /// <summary>
        /// Filters by type name: "ActPas" accepts types 0 and 1, "Resul" accepts types 2 and above,
        /// and any other value accepts every row. PCTTIPO must be numeric text or Convert.ToInt32
        /// throws.
        /// </summary>
        private bool TipoCta(DataRow Dr, string Cual)
        {
            bool Retorno = true;
            switch (Cual)
            {
                case "ActPas": //Balance General: Activos y Pasivos
                    Retorno = Convert.ToInt32(Dr["PCTTIPO"].ToString()) < 2;
                    break;
                case "Resul":
                    Retorno = Convert.ToInt32(Dr["PCTTIPO"].ToString()) > 1;
                    break;
            }
            return Retorno;
        }
        #endregion
        #region reportes
        /// <summary>
        /// Lays the asset grid and the liability grid side by side in BALANCECLASIFICADO: row n
        /// carries asset n in the A columns and liability n in the R columns. With 5 asset rows and
        /// 7 liability rows, rows 0-4 hold both and two extra rows hold only R values. Unused
        /// amount cells are zero-filled at the end. The grids need CUENTA, NOMBRE, SALDO and
        /// SALDOACUM cells with non-null values.
        /// </summary>
        public DataSet ClasifActPas(ref DataGridView DtgAct, ref DataGridView DtgPas)
        {
            Subruti SubRut = new Subruti();
            DataTable DtTemp = new DataTable("BALANCECLASIFICADO");
            DtTemp.Columns.Add("TIPO", typeof(int));
            DtTemp.Columns.Add("ACODIGOCUENTA", typeof(int));
            DtTemp.Columns.Add("ANOMBRECUENTA", typeof(string));
            DtTemp.Columns.Add("APARCIAL", typeof(Int64));
            DtTemp.Columns.Add("AACUMULADO", typeof(Int64));
            DtTemp.Columns.Add("RCODIGOCUENTA",typeof(int));
            DtTemp.Columns.Add("RNOMBRECUENTA",typeof(string));
            DtTemp.Columns.Add("RPARCIAL", typeof(Int64));
            DtTemp.Columns.Add("RACUMULADO", typeof(Int64));
            DataSet Dsact = new DataSet("Impresion");
            DataRow DrTemp;
            for (int i = 0; i < DtgAct.Rows.Count; i++)
            {
                DrTemp = DtTemp.NewRow();
                DrTemp["TIPO"] = 1;
                DrTemp["ACODIGOCUENTA"] =Convert.ToInt32( DtgAct.Rows[i].Cells["CUENTA"].Value.ToString());
                DrTemp["ANOMBRECUENTA"] = DtgAct.Rows[i].Cells["NOMBRE"].Value.ToString();
                DrTemp["APARCIAL"] =Convert.ToInt64( DtgAct.Rows[i].Cells["SALDO"].Value.ToString());
                DrTemp["AACUMULADO"] =Convert.ToInt64( DtgAct.Rows[i].Cells["SALDOACUM"].Value.ToString());
                DtTemp.Rows.Add(DrTemp);
            }
            // Totales[0] is the number of asset rows and Totales[1] the next row to receive a
            // liability; once Totales[1] reaches that count, new rows are appended.
            long[] Totales = { DtTemp.Rows.Count, 0 };
            long[] TotalDr = new long[9];
            for (int i = 0; i < DtgPas.Rows.Count; i++)
            {
                if (Totales[1] < Totales[0])
                {
                    DtTemp.Rows[Convert.ToInt32(Totales[1])]["RCODIGOCUENTA"] = Convert.ToInt32(DtgPas.Rows[i].Cells["CUENTA"].Value.ToString());
                    DtTemp.Rows[Convert.ToInt32(Totales[1])]["RNOMBRECUENTA"] = DtgPas.Rows[i].Cells["NOMBRE"].Value.ToString();
                    DtTemp.Rows[Convert.ToInt32(Totales[1])]["RPARCIAL"] = Convert.ToInt64(DtgPas.Rows[i].Cells["SALDO"].Value.ToString());
                    DtTemp.Rows[Convert.ToInt32(Totales[1])]["RACUMULADO"] = Convert.ToInt64(DtgPas.Rows[i].Cells["SALDOACUM"].Value.ToString());
                    Totales[1]++;
                }
                else
                {
                    DrTemp = DtTemp.NewRow();
                    DrTemp["TIPO"] =1;
                    DrTemp["RCODIGOCUENTA"] =DtgPas.Rows[i].Cells["CUENTA"].Value.ToString();
                    DrTemp["RNOMBRECUENTA"] = DtgPas.Rows[i].Cells["NOMBRE"].Value.ToString();
                    DrTemp["RPARCIAL"] = Convert.ToInt64(DtgPas.Rows[i].Cells["SALDO"].Value.ToString());
                    DrTemp["RACUMULADO"] = Convert.ToInt64(DtgPas.Rows[i].Cells["SALDOACUM"].Value.ToString());
                    DtTemp.Rows.Add(DrTemp);
                }
            }
            String[] MatCampos = new String[4];
            MatCampos[0] = "APARCIAL";
            MatCampos[1] = "AACUMULADO";
            MatCampos[2] = "RPARCIAL";
            MatCampos[3] = "RACUMULADO";
            SubRut.LlenaCeroNulo(MatCampos, 0, ref DtTemp, true);
            Dsact.Tables.Add(DtTemp);

            return Dsact;
        }
        /// <summary>
        /// Builds LIBRODIARIO with the DBF column names, for comprobante lines whose date month
        /// lies between MesD and MesH. It adds the sort key CODEIND and the account name CODENCT.
        /// The DBF branch reads the file named by NombreLibro for MesD and Año, and only if that
        /// file exists. The SQL branch copies Comprobantes rows of Rutemp and Año into a table
        /// shaped by a COMPROBA query.
        /// </summary>
        public DataSet LibroDiario(bool Dbf)
        {
            DataSet Ds=new DataSet();
            Subruti SubRut = new Subruti();
            StringBuilder Consul = new StringBuilder();
            DataTable DtDaily;
            if (Dbf)
            {
                // If the file does not exist, the table stays empty and without columns until the
                // columns added below.
                DtDaily = new DataTable();
                string Tabla = SubRut.NombreLibro(Libros.Comprobantes.ToString(), MesD, Año);
                if(SubRut.ExisteArchivo(false,Tabla))
                {
                    Consul.Append("SELECT CODEFEC,CODETIP,CODENUM,CODECUE,CODECEN,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFVE,CODEDEB,CODEHAB,CODEGLGR ");
                    Consul.Append(" FROM " + Tabla + " WHERE ");
                    Consul.Append(" MONTH(CODEFEC)>=" + MesD);
                    Consul.Append(" AND MONTH(CODEFEC)<=" + MesH);
                    Consul.Append(" ORDER BY CODEFEC, CODETIP,CODENUM");
                    DtDaily = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                }
            }
            else
            {
                ClassBaseDatos cBD = new ClassBaseDatos();
                Consul.Append("SELECT CODEFEC,CODETIP,CODENUM,CODECUE,CODECEN,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFVE,CODEDEB,CODEHAB,CODEGLGR, ");
                // This COMPROBA query supplies the DBF column layout that the copied Comprobantes
                // rows fill.
                Consul.Append(" CODELIN FROM COMPROBA  WHERE CODETIP=99");
                DtDaily = SubRut.Tabla(Consul, ClassParametros.ConexionDbf);
                DtDaily.Columns.Add("CODENCT", typeof(string));
                Consul = new StringBuilder();
                Consul.Append("SELECT cbtFechaEmi,cbtTipo,cbtNumero,cbtCuenta,cbtCcosto,cbtNombre,cbtGlosa,cbtRut,");
                Consul.Append("cbtDocum,cbtFechaVen,cbtDebe,cbtHaber,cbtGlosaGral,cbtLinea ");
                Consul.Append(" FROM " + Tablas.Comprobantes.ToString() + " WHERE ");
                Consul.Append(" MONTH(cbtFechaEmi)>=" + MesD);
                Consul.Append(" AND MONTH(cbtFechaEmi)<=" + MesH);
                Consul.Append(" and cbtEmpresa=" + Rutemp);
                Consul.Append(" and cbtAño=" + Año);
                Consul.Append(" ORDER BY cbtFechaEmi,cbtTipo,cbtNumero,cbtLinea");
                DataTable DtTemp = cBD.TablaConFiltro(Tablas.Comprobantes.ToString(), Consul.ToString());
                String[] MatCampos = new String[] { "cbtDebe", "cbtHaber" };
                // cbtDebe and cbtHaber nulls become 0 before being copied as text.
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtTemp, true);
                for (int i = 0; i < DtTemp.Rows.Count; i++)
                {
                    DataRow DrNueva = DtDaily.NewRow();
                    DrNueva["CODEFEC"] = DtTemp.Rows[i]["cbtFechaEmi"].ToString();
                    DrNueva["CODENUM"] = DtTemp.Rows[i]["cbtNumero"].ToString();
                    DrNueva["CODETIP"] = DtTemp.Rows[i]["cbtTipo"].ToString();
                    DrNueva["CODECUE"] = DtTemp.Rows[i]["cbtCuenta"].ToString();
                    DrNueva["CODECEN"] = DtTemp.Rows[i]["cbtCcosto"].ToString();
                    DrNueva["CODENOM"] = DtTemp.Rows[i]["cbtNombre"].ToString();
                    DrNueva["CODEGLO"] = DtTemp.Rows[i]["cbtGlosa"].ToString();
                    DrNueva["CODEANA"] = DtTemp.Rows[i]["cbtRut"].ToString();
                    DrNueva["CODENUE"] = DtTemp.Rows[i]["cbtDocum"].ToString();
                    DrNueva["CODEFVE"] = DtTemp.Rows[i]["cbtFechaVen"];
                    DrNueva["CODEDEB"] = DtTemp.Rows[i]["cbtDebe"].ToString();
                    DrNueva["CODEHAB"] = DtTemp.Rows[i]["cbtHaber"].ToString();
                    DrNueva["CODEGLGR"] = DtTemp.Rows[i]["cbtGlosaGral"].ToString();
                    DrNueva["CODELIN"] = DtTemp.Rows[i]["cbtLinea"].ToString();
                    DtDaily.Rows.Add(DrNueva);
                }
            }
            DtDaily.Columns.Add("CODEIND", typeof(long));
            if (!DtDaily.Columns.Contains("CODENCT"))
                DtDaily.Columns.Add("CODENCT", typeof(string));
            string Aux = "";
            for (int i = 0; i < DtDaily.Rows.Count; i++)
            {
                // CODEIND joins mesp of the month, mesp of the day, the type and the number padded
                // to six digits, then parses the text as a long. With month text "03", day text
                // "05", type 2 and number 45, the text "03052000045" becomes 3052000045. A type or
                // number that is not digits makes Convert.ToInt64 throw.
                Aux = SubRut.mesp(System.Convert.ToDateTime(DtDaily.Rows[i]["CODEFEC"].ToString()).Month) +
                SubRut.mesp(System.Convert.ToDateTime(DtDaily.Rows[i]["CODEFEC"].ToString()).Day);
                DtDaily.Rows[i]["CODEIND"] = Convert.ToInt64(Aux +
                    DtDaily.Rows[i]["CODETIP"].ToString() + DtDaily.Rows[i]["CODENUM"].ToString().PadLeft(6, Convert.ToChar("0")));
            }
            // Account names go into CODENCT through the helper for the matching source.
            if (Dbf)
                SubRut.LlenaCtaCc(ref DtDaily, "CODECUE", "CODENCT", true);
            else
            {
                ClassBaseDatos cBD = new ClassBaseDatos();
                cBD.LlenaCtaCc(ref DtDaily, "CODECUE", "CODENCT", true);
            }
            DtDaily.TableName = "LIBRODIARIO";
            Ds.Tables.Add(DtDaily);
            return Ds;
        }
        /// <summary>
        /// Builds the ledger for accounts CuentaDesde..CuentaHasta and months MesD..MesH, ordered
        /// by account, date and number, with a running balance that restarts at zero for each new
        /// account. Pesos reads debit and credit, PesosUf reads those plus the Uf columns, and
        /// otherwise only the Uf columns are read. The balance columns (SALDO, SALDOUF or both)
        /// follow the same choice, and CODENCT gets the account name.
        /// </summary>
        public DataSet LibroMayor(bool dbf)
        {
            Subruti SubRut = new Subruti();
            ClassBaseDatos ClsB = new ClassBaseDatos();
            DataSet Ds = new DataSet();
            DataTable DtMayor = new DataTable("LibroMayor");
            DataTable DtPlc = new DataTable();
            StringBuilder Consul = new StringBuilder();
            DataRow[] dr;
            if (dbf)
            {
                // DBF: reads the CBT file of the client and year; if that file does not exist, an
                // empty table named LIBRODIARIO is returned.
                string Tabla = "CBT" + ClassParametros.CodigoCliente.ToString() + Año.Substring(2, 2);
                if (SubRut.ExisteArchivo(false, Tabla))
                {
                    DtPlc = SubRut.Tabla("PLCUENT", "", ClassParametros.ConexionDbf);
                    if (Pesos)
                        Consul.Append("SELECT CODECUE,CODEFEC,CODETIP,CODENUM,CODECEN,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFVE,CODEDEB,CODEHAB ");
                    else if (PesosUf)
                        Consul.Append("SELECT CODECUE,CODEFEC,CODETIP,CODENUM,CODECEN,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFVE,CODEDEB,CODEHAB,CODEVUF,CODEDUF,CODEHUF ");
                    else
                        Consul.Append("SELECT CODECUE,CODEFEC,CODETIP,CODENUM,CODECEN,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFVE,CODEDUF,CODEHUF ");
                    Consul.Append(" FROM " + Tabla + " WHERE ");
                    Consul.Append("CODECUE>=" + CuentaDesde);
                    Consul.Append(" AND CODECUE<=" + CuentaHasta);
                    Consul.Append(" AND MONTH(CODEFEC)>=" + MesD);
                    Consul.Append(" AND MONTH(CODEFEC)<=" + MesH);
                    if (Cc == true)
                        Consul.Append(" AND CODECEN=" + Ccosto);
                    Consul.Append(" ORDER BY CODECUE,CODEFEC,CODENUM");
                    DtMayor = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                    string[] MatCampos = new String[1];
                    if (Pesos)
                    {
                        DtMayor.Columns.Add("SALDO", typeof(Int64));
                        MatCampos = new String[2];
                        MatCampos[0] = "CODEDEB";
                        MatCampos[1] = "CODEHAB";
                    }
                    else if (PesosUf)
                    {
                        // In the Pesos-and-Uf mode, SALDO is moved to column position 11 of the
                        // loaded layout.
                        DtMayor.Columns.Add("SALDO", typeof(Int64)).SetOrdinal(11);
                        DtMayor.Columns.Add("SALDOUF", typeof(Double));
                        MatCampos = new String[4];
                        MatCampos[0] = "CODEDUF";
                        MatCampos[1] = "CODEHUF";
                        MatCampos[2] = "CODEDEB";
                        MatCampos[3] = "CODEHAB";
                    }
                    else
                    {
                        DtMayor.Columns.Add("SALDOUF", typeof(Double));
                        MatCampos = new String[2];
                        MatCampos[0] = "CODEDUF";
                        MatCampos[1] = "CODEHUF";
                    }
                    DtMayor.Columns.Add("CODENCT", typeof(string));
                    long[] MatOpe = new long[] { 0, 0, 0, 0 };
                    double[] MatOpeDB = new double[] { 0, 0, 0, 0 };
                    SubRut.LlenaCeroNulo(MatCampos, 0, ref DtMayor, true);
                    if (DtMayor.Rows.Count > 0)
                    {
                        for (int i = 0; i < DtMayor.Rows.Count; i++)
                        {
                            // Rows arrive sorted by account, so a CODECUE different from the
                            // previous row's marks a new account and resets both running balances.
                            // Debit 100 then credit 30 give 100 and 70, and a next account
                            // starting with credit 50 shows -50.
                            if (i > 0 && DtMayor.Rows[i]["CODECUE"].ToString() != DtMayor.Rows[i - 1]["CODECUE"].ToString())
                                MatOpeDB[3] = MatOpe[3] = 0;//--cada cuenta parte de cero
                            dr = DtPlc.Select("PCTCODI=" + DtMayor.Rows[i]["CODECUE"].ToString());
                            if (dr.Length > 0)
                                DtMayor.Rows[i]["CODENCT"] = dr[0]["PCTNOMB"].ToString();
                            if (Pesos)
                            {
                                MatOpe[3] += Convert.ToInt64(DtMayor.Rows[i]["CODEDEB"]) - Convert.ToInt64(DtMayor.Rows[i]["CODEHAB"]);
                                DtMayor.Rows[i]["SALDO"] = MatOpe[3];
                            }
                            else if (PesosUf)
                            {
                                MatOpe[3] += Convert.ToInt64(DtMayor.Rows[i]["CODEDEB"]) - Convert.ToInt64(DtMayor.Rows[i]["CODEHAB"]);
                                DtMayor.Rows[i]["SALDO"] = MatOpe[3];
                                MatOpeDB[3] += Convert.ToDouble(DtMayor.Rows[i]["CODEDUF"]) - Convert.ToDouble(DtMayor.Rows[i]["CODEHUF"]);
                                DtMayor.Rows[i]["SALDOUF"] = MatOpeDB[3];
                            }
                            else
                            {
                                MatOpeDB[3] += Convert.ToDouble(DtMayor.Rows[i]["CODEDUF"]) - Convert.ToDouble(DtMayor.Rows[i]["CODEHUF"]);
                                DtMayor.Rows[i]["SALDOUF"] = MatOpeDB[3];
                            }
                        }
                    }
                }
                DtMayor.TableName = "LIBRODIARIO";
            }
            else
            {
                // SQL: same logic over Comprobantes filtered by Rutemp and Año, with cbt column
                // names; the table is named LibroMayor.
                DtPlc = ClsB.TablaTodaWere(Tablas.PLCUENT.ToString(), "");
                Consul.Append("SELECT cbtFechaEmi,cbtTipo,cbtNumero,cbtCuenta,cbtCcosto,cbtNombre,cbtGlosa,cbtRut,cbtDocum,cbtFechaVen,cbtValorUf,");
                if (Pesos)
                    Consul.Append("cbtDebe,cbtHaber");
                else if (PesosUf)
                    Consul.Append("cbtDebe,cbtHaber,cbtDebeUf,cbtHaberUf");
                else
                    Consul.Append("cbtDebeUf,cbtHaberUf");
                Consul.Append(" FROM " + Tablas.Comprobantes.ToString() + " WHERE ");
                Consul.Append("cbtCuenta>=" + CuentaDesde);
                Consul.Append(" AND cbtCuenta<=" + CuentaHasta);
                Consul.Append(" AND MONTH(cbtFechaEmi)>=" + MesD);
                Consul.Append(" AND MONTH(cbtFechaEmi)<=" + MesH);
                Consul.Append(" and cbtEmpresa=" + Rutemp);
                Consul.Append(" and cbtAño=" + Año);
                if (Cc == true)
                    Consul.Append(" AND cbtCcosto=" + Ccosto);
                Consul.Append(" ORDER BY cbtCuenta,cbtFechaEmi,cbtNumero");
                DtMayor = ClsB.TablaConFiltro(Tablas.Comprobantes.ToString(), Consul.ToString());
                string[] MatCampos = new String[1];
                if (Pesos)
                {
                    DtMayor.Columns.Add("SALDO", typeof(Int64));
                    MatCampos = new String[2];
                    MatCampos[0] = "cbtDebe";
                    MatCampos[1] = "cbtHaber";
                }
                else if (PesosUf)
                {
                    DtMayor.Columns.Add("SALDO", typeof(Int64)).SetOrdinal(11);
                    DtMayor.Columns.Add("SALDOUF", typeof(Double));
                    MatCampos = new String[4];
                    MatCampos[0] = "cbtDebe";
                    MatCampos[1] = "cbtHaber";
                    MatCampos[2] = "cbtDebeUf";
                    MatCampos[3] = "cbtHaberUf";
                }
                else
                {
                    DtMayor.Columns.Add("SALDOUF", typeof(Double));
                    MatCampos = new String[2];
                    MatCampos[0] = "cbtDebeUf";
                    MatCampos[1] = "cbtHaberUf";
                }
                DtMayor.Columns.Add("CODENCT", typeof(string));
                long[] MatOpe = new long[] { 0, 0, 0, 0 };
                double[] MatOpeDB = new double[] { 0, 0, 0, 0 };
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtMayor, true);
                if (DtMayor.Rows.Count > 0)
                {
                        for (int i = 0; i < DtMayor.Rows.Count; i++)
                        {
                            if (i > 0 && DtMayor.Rows[i]["cbtCuenta"].ToString() != DtMayor.Rows[i - 1]["cbtCuenta"].ToString())
                                MatOpeDB[3] = MatOpe[3] = 0;//--cada cuenta parte de cero
                            dr = DtPlc.Select("PCTCODI=" + DtMayor.Rows[i]["cbtCuenta"].ToString());
                            if (dr.Length > 0)
                                DtMayor.Rows[i]["CODENCT"] = dr[0]["PCTNOMB"].ToString();
                            if (Pesos)
                            {
                                MatOpe[3] += Convert.ToInt64(DtMayor.Rows[i]["cbtDebe"]) - Convert.ToInt64(DtMayor.Rows[i]["cbtHaber"]);
                                DtMayor.Rows[i]["SALDO"] = MatOpe[3];
                            }
                            else if (PesosUf)
                            {
                                MatOpe[3] += Convert.ToInt64(DtMayor.Rows[i]["cbtDebe"]) - Convert.ToInt64(DtMayor.Rows[i]["cbtHaber"]);
                                DtMayor.Rows[i]["SALDO"] = MatOpe[3];
                                MatOpeDB[3] += Convert.ToDouble(DtMayor.Rows[i]["cbtDebeUf"]) - Convert.ToDouble(DtMayor.Rows[i]["cbtHaberUf"]);
                                DtMayor.Rows[i]["SALDOUF"] = MatOpeDB[3];
                            }
                            else
                            {
                                MatOpeDB[3] += Convert.ToDouble(DtMayor.Rows[i]["cbtDebeUf"]) - Convert.ToDouble(DtMayor.Rows[i]["cbtHaberUf"]);
                                DtMayor.Rows[i]["SALDOUF"] = MatOpeDB[3];
                            }
                        }
                    }
                DtMayor.TableName = "LibroMayor";
            }
            Ds.Tables.Add(DtMayor);
            return Ds;
        }
        /// <summary>
        /// Builds the printable ledger LIBRODIARIO with the DBF column names. For each account,
        /// CODELIN carries the opening balance of months 1 to MesD - 1 taken from the saldo table,
        /// and CODEIND carries the running balance from that opening through each line. CODENCT
        /// receives the account name.
        /// </summary>
        public DataSet MayorImpresion(bool dbf)
        {
            Subruti SubRut = new Subruti();
            DataSet Ds = new DataSet("Impresion");
            DataTable DtMayor = new DataTable("LIBRODIARIO");
            DataTable DtPlc = new DataTable();
            DataTable DtPct = new DataTable();
            StringBuilder Consul = new StringBuilder();
            DataRow[] dr;
            string Tabla;
            string[] MatCampos;
            if (dbf)
            {
                Tabla = "CBT" + ClassParametros.CodigoCliente.ToString() + Año.Substring(2, 2);
                if (SubRut.ExisteArchivo(false, Tabla))
                {
                    DtPlc = SubRut.Tabla("PLCUENT", "", ClassParametros.ConexionDbf);
                    Consul.Append("SELECT CODEFEC,CODETIP,CODENUM,CODECUE,CODECEN,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFVE,CODEDEB,CODEHAB,CODEIND,CODEDUF,CODEHUF,CODEGLGR,CODELIN ");

                    Consul.Append(" FROM " + Tabla + " WHERE ");
                    Consul.Append("CODECUE>=" + CuentaDesde);
                    Consul.Append(" AND CODECUE<=" + CuentaHasta);
                    Consul.Append(" AND MONTH(CODEFEC)>=" + MesD);
                    Consul.Append(" AND MONTH(CODEFEC)<=" + MesH);
                    if (Cc == true)
                        Consul.Append(" AND CODECEN=" + Ccosto);
                    Consul.Append(" ORDER BY CODECUE,CODEFEC");
                    DtMayor = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                    DtMayor.Columns.Add("CODENCT", typeof(string));
                    MatCampos = new String[] { "CODEDEB", "CODEHAB","CODEDUF","CODEHUF"};
                    SubRut.LlenaCeroNulo(MatCampos, 0, ref DtMayor, true);
                    // PCT rows of the account range, from which TotCuenta derives each opening
                    // balance.
                    Tabla = "PCT" + ClassParametros.CodigoCliente.ToString() + Año.Substring(2, 2);
                    Consul = new StringBuilder("SELECT * FROM " + Tabla + " WHERE ");
                    Consul.Append("PCTCODI>=" + CuentaDesde);
                    Consul.Append(" AND PCTCODI<=" + CuentaHasta);
                    DtPct = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                }
            }
            else
            {
                ClassBaseDatos ClsB = new ClassBaseDatos();
                Consul.Append("SELECT CODEFEC,CODETIP,CODENUM,CODECUE,CODECEN,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFVE,CODEDEB,CODEHAB,CODEIND,CODEDUF,CODEHUF,CODEGLGR,CODELIN ");
                // This COMPROBA query supplies the column layout; the Comprobantes rows built
                // below fill it.
                Consul.Append(" FROM COMPROBA WHERE CODETIP=7");
                DtMayor = SubRut.Tabla(Consul, ClassParametros.ConexionDbf);
                DtMayor.Columns.Add("CODENCT", typeof(string));
                DtPlc = ClsB.TablaTodaWere(Tablas.PLCUENT.ToString(), "");
                Consul = new StringBuilder();
                Consul.Append("SELECT cbtFechaEmi,cbtTipo,cbtNumero,cbtCuenta,cbtCcosto,cbtNombre,cbtGlosa,cbtRut,");
                Consul.Append("cbtDocum,cbtFechaVen,cbtValorUf,cbtGlosaGral,");
                MatCampos = new String[] { };
                if (Pesos)
                {
                    Consul.Append("cbtDebe,cbtHaber");
                    MatCampos = new String[] { "cbtDebe", "cbtHaber" };
                }
                else if (PesosUf)
                {
                    Consul.Append("cbtDebe,cbtHaber,cbtDebeUf,cbtHaberUf");
                    MatCampos = new String[] { "cbtDebe", "cbtHaber", "cbtDebeUf", "cbtHaberUf" };
                }
                else
                {
                    Consul.Append("cbtDebeUf,cbtHaberUf");
                    MatCampos = new String[] { "cbtDebeUf", "cbtHaberUf" };
                }
                Consul.Append(" FROM " + Tablas.Comprobantes.ToString() + " WHERE ");
                Consul.Append("cbtCuenta>=" + CuentaDesde);
                Consul.Append(" AND cbtCuenta<=" + CuentaHasta);
                Consul.Append(" AND MONTH(cbtFechaEmi)>=" + MesD);
                Consul.Append(" AND MONTH(cbtFechaEmi)<=" + MesH);
                Consul.Append(" and cbtEmpresa=" + Rutemp);
                Consul.Append(" and cbtAño=" + Año);
                if (Cc == true)
                    Consul.Append(" AND cbtCcosto=" + Ccosto);
                Consul.Append(" ORDER BY cbtCuenta,cbtFechaEmi,cbtNumero");
                DataTable DtComproba = ClsB.TablaConFiltro(Tablas.Comprobantes.ToString(), Consul.ToString());
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtComproba, true);
                for (int i = 0; i < DtComproba.Rows.Count; i++)
                {
                    DataRow DrNueva = DtMayor.NewRow();
                    DrNueva["CODEFEC"] = DtComproba.Rows[i]["cbtFechaEmi"].ToString();
                    DrNueva["CODENUM"] = DtComproba.Rows[i]["cbtNumero"].ToString();
                    DrNueva["CODETIP"] = DtComproba.Rows[i]["cbtTipo"].ToString();
                    DrNueva["CODECUE"] = DtComproba.Rows[i]["cbtCuenta"].ToString();
                    DrNueva["CODECEN"] = DtComproba.Rows[i]["cbtCcosto"].ToString();
                    DrNueva["CODENOM"] = DtComproba.Rows[i]["cbtNombre"].ToString();
                    DrNueva["CODEGLO"] = DtComproba.Rows[i]["cbtGlosa"].ToString();
                    DrNueva["CODEANA"] = DtComproba.Rows[i]["cbtRut"].ToString();
                    DrNueva["CODENUE"] = DtComproba.Rows[i]["cbtDocum"].ToString();
                    DrNueva["CODEFVE"] = DtComproba.Rows[i]["cbtFechaVen"];
                    if (Pesos)
                    {
                        DrNueva["CODEDEB"] = DtComproba.Rows[i]["cbtDebe"].ToString();
                        DrNueva["CODEHAB"] = DtComproba.Rows[i]["cbtHaber"].ToString();
                    }
                    else if (PesosUf)
                    {
                        DrNueva["CODEDEB"] = DtComproba.Rows[i]["cbtDebe"].ToString();
                        DrNueva["CODEHAB"] = DtComproba.Rows[i]["cbtHaber"].ToString();
                        DrNueva["CODEDUF"] = DtComproba.Rows[i]["cbtDebeUf"].ToString();
                        DrNueva["CODEHUF"] = DtComproba.Rows[i]["cbtHaberUf"].ToString();
                    }
                    else
                    {
                        DrNueva["CODEDUF"] = DtComproba.Rows[i]["cbtDebeUf"].ToString();
                        DrNueva["CODEHUF"] = DtComproba.Rows[i]["cbtHaberUf"].ToString();
                        // In the Uf-only mode, the Uf amounts are also written into CODEDEB and
                        // CODEHAB, so the running balance below is computed in Uf.
                        DrNueva["CODEDEB"] = DtComproba.Rows[i]["cbtDebeUf"].ToString();
                        DrNueva["CODEHAB"] = DtComproba.Rows[i]["cbtHaberUf"].ToString();
                    }
                    // CODEIND and CODELIN start at 0 and are overwritten with the balances in the
                    // final loop.
                    DrNueva["CODEIND"] = 0;
                    DrNueva["CODEGLGR"] = DtComproba.Rows[i]["cbtGlosaGral"].ToString();
                    DrNueva["CODELIN"] = 0;
                    DtMayor.Rows.Add(DrNueva);
                }
                // Saldo rows of Rutemp and Año for the account range, the source of the opening
                // balances.
                Consul = new StringBuilder("SELECT * FROM PCTSALDOS  WHERE ");
                Consul.Append("PctEmpresa=" + Rutemp + " and PctAño=" + Año);
                Consul.Append(" AND PCTCODI>=" + CuentaDesde);
                Consul.Append(" AND PCTCODI<=" + CuentaHasta);
                DtPct = ClsB.TablaConFiltro(Tablas.PCTSALDOS.ToString(), Consul.ToString());
            }
            long Saldo = 0;
            string Cuenta = "";
            string Anterior = "";
            if (DtMayor.Rows.Count > 0)
            {
                long Aux = 0;
                for (int i = 0; i < DtMayor.Rows.Count; i++)
                {
                    // The opening balance is recomputed when the account changes, and only when
                    // MesD is above 1. With MesD 1, Saldo is never set and every account opens at
                    // 0.
                    if (Cuenta != DtMayor.Rows[i]["CODECUE"].ToString() && Convert.ToInt32(MesD) > 1)
                    {
                        Cuenta = DtMayor.Rows[i]["CODECUE"].ToString();
                        Saldo = SubRut.TotCuenta(ref DtPct, Convert.ToInt32(Cuenta), 1, Convert.ToInt32(MesD) - 1);
                    }
                    DtMayor.Rows[i]["CODELIN"] = Saldo;
                    dr = DtPlc.Select("PCTCODI=" + DtMayor.Rows[i]["CODECUE"].ToString());
                    if (dr.Length > 0)
                        DtMayor.Rows[i]["CODENCT"] = dr[0]["PCTNOMB"].ToString();
                    // Running balance: the first line of an account starts from Saldo, and later
                    // lines add debit minus credit. An opening of 1000 with a debit of 200 gives
                    // 1200; a following credit of 500 gives 700.
                    if (DtMayor.Rows[i]["CODECUE"].ToString().Trim() == Anterior)
                        Aux += (Convert.ToInt64(DtMayor.Rows[i]["CODEDEB"]) -
                            Convert.ToInt64(DtMayor.Rows[i]["CODEHAB"]));
                    else
                    {
                        Aux = (Saldo + (Convert.ToInt64(DtMayor.Rows[i]["CODEDEB"]) -
                            Convert.ToInt64(DtMayor.Rows[i]["CODEHAB"])));
                        Anterior = DtMayor.Rows[i]["CODECUE"].ToString().Trim();
                    }
                    DtMayor.Rows[i]["CODEIND"] = Aux;
                }
            }
            DtMayor.TableName = "LIBRODIARIO";
            Ds.Tables.Add(DtMayor);
            return Ds;
        }
        #endregion
        #region CtaCte
        /// <summary>
        /// Builds the open-items report for the single account CuentaDesde, up to month MesH.
        /// DtCtaCteSum (CTACTE) has one row per rut and document with a non-zero balance.
        /// DtCtaCteDet (CtaCte) lists the lines of those documents with running totals. Saldos[1]
        /// also lists the lines of settled documents, and Saldos[2] lists those of document Docum.
        /// Both sources group the same way; only field names and the client lookup differ.
        /// </summary>
        public DataSet CtaCte(bool[] Monedas, bool[]Saldos, string Docum)
        {
            Subruti SubRut = new Subruti();
            ClassBaseDatos cBD = new ClassBaseDatos();
            ClassPlanCuentas Plc = new ClassPlanCuentas(DBF);
            DataTable Dt = Plc.RecuperaDt(DBF);
            ClassClientes Cli = new ClassClientes();
            StringBuilder Consul = new StringBuilder();
            DataTable DtGeneric = new DataTable(), DtCtaCte = new DataTable();
            long[] MatTotales = new long[8];
            double[] MatTotalesf = new double[8];
            long[] MatTotAux = new long[8];
            double[] MatTotAuxf = new double[8];
            DateTime Vence = new DateTime(2000, 1, 1), Emision = new DateTime(2000, 1, 1),
                Hoy = new DateTime(2009, 2, 28);
            string[] MatCampos;
            int[] MatCampIni = new int[3],
            MatCampFin = new int[4];
            DataRow[] Filtro;
            bool GrabaTemp = true;
            
            #region ArchivoSalida
            DataTable DtCtaCteDet = new DataTable("CtaCte");
            DtCtaCteDet.Columns.Add("CODEFEC", typeof(DateTime));
            DtCtaCteDet.Columns.Add("CODETIP", typeof(int));
            DtCtaCteDet.Columns.Add("CODENUM", typeof(int));
            DtCtaCteDet.Columns.Add("CODENOM", typeof(string));
            DtCtaCteDet.Columns.Add("CODEANA", typeof(int));
            DtCtaCteDet.Columns.Add("CODENUE", typeof(Int64));
            DtCtaCteDet.Columns.Add("CODEFVE", typeof(DateTime));
            DtCtaCteDet.Columns.Add("CODEDEB", typeof(Int64));
            DtCtaCteDet.Columns.Add("CODEHAB", typeof(Int64));
            DtCtaCteDet.Columns.Add("SALDO", typeof(Int64));
            DtCtaCteDet.Columns.Add("ACUM", typeof(Int64));
            DtCtaCteDet.Columns.Add("CODEDEUF", typeof(double));
            DtCtaCteDet.Columns.Add("CODEHAUF", typeof(double));
            DtCtaCteDet.Columns.Add("SALDOUF", typeof(double));
            DtCtaCteDet.Columns.Add("ACUMUF", typeof(double));
            DtCtaCteDet.Columns.Add("CODEGLO", typeof(string));
            DataTable DtCtaCteSum = new DataTable("CTACTE");
            DtCtaCteSum.Columns.Add("RUT", typeof(int));
            DtCtaCteSum.Columns.Add("NOMBRE", typeof(string));
            DtCtaCteSum.Columns.Add("DOCUMENTO", typeof(int));
            DtCtaCteSum.Columns.Add("EMISION", typeof(DateTime));
            DtCtaCteSum.Columns.Add("VENCIM", typeof(DateTime));
            DtCtaCteSum.Columns.Add("SALDO", typeof(Int64));
            DtCtaCteSum.Columns.Add("ACUM", typeof(Int64));
            DtCtaCteSum.Columns.Add("SALDOUF", typeof(double));
            DtCtaCteSum.Columns.Add("ACUMUF", typeof(double));
            #endregion
            // The type of CuentaDesde decides the sign of every document balance, and the account
            // must exist in the plan or Filtro[0] throws. Types 0 and 2 use debit minus credit;
            // other types use credit minus debit.
            Filtro = Dt.Select("PCTCODI=" + CuentaDesde);
            MatTotales[4] = Convert.ToInt64(Filtro[0]["PCTTIPO"].ToString());
            MatTotalesf[4] = Convert.ToDouble(Filtro[0]["PCTTIPO"].ToString());
            if (DBF)
            {
                Cli.RecuperaDbf("", true);
                DtGeneric = Cli.DtDbf_;
                Consul = new StringBuilder();
                string Tabla;
                    Tabla = "CBT" + ClassParametros.CodigoCliente + Año.Substring(2, 2);
                Consul.Append("SELECT CODECUE,CODETIP,CODENUM,CODENOM,CODEGLO,CODEANA,CODENUE,CODEFEC,CODEFVE,");
                Consul.Append(" CODEDEB,CODEHAB,CODEDUF, CODEHUF");
                Consul.Append(" FROM " + Tabla + " ");
                    // Lines flagged BOR = 1 are excluded, and a null BOR counts as not flagged.
                    // The month test uses only MesH, so lines from the start of the year are
                    // included.
                    Consul.Append(" WHERE (" + Tabla + ".BOR<>1 OR " + Tabla + ".BOR IS NULL) AND ");
                    Consul.Append("(CODECUE=" + CuentaDesde + ") AND MONTH(CODEFEC)<=" + MesH);
                if (Proveedor.Trim().Length > 0)
                    Consul.Append(" and CODEANA=" + Proveedor);
                Consul.Append(" ORDER BY CODECUE,CODEANA,CODENUE");
                DtCtaCte = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                MatCampos = new String[] { "CODEDEB", "CODEHAB", "CODEDUF", "CODEHUF" };
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtCtaCte, true);
                // Control break over rows sorted by account, rut and document. The inner while
                // consumes every consecutive row with the same three values, and MatCampIni[0] and
                // MatCampIni[1] remember the first and last index of the group.
                for (int i = 0; i < DtCtaCte.Rows.Count; )
                {
                    MatTotAux[1] = 0; MatTotAux[2] = 0; MatTotAux[3] = 0; MatTotAux[4] = 0;
                    MatTotAux[0] = 0;
                    MatTotAuxf[1] = 0; MatTotAuxf[2] = 0; MatTotAuxf[3] = 0; MatTotAuxf[4] = 0;
                    MatTotAuxf[0] = 0;

                    MatTotales[1] = 0;
                    MatTotales[2] = 0;

                    MatTotalesf[1] = 0;
                    MatTotalesf[2] = 0;

                    MatCampFin[1] = Convert.ToInt32(DtCtaCte.Rows[i]["CODECUE"].ToString());
                    MatCampFin[2] = Convert.ToInt32(DtCtaCte.Rows[i]["CODEANA"].ToString());
                    MatCampFin[3] = Convert.ToInt32(DtCtaCte.Rows[i]["CODENUE"].ToString());
                    MatCampIni[0] = i; //--recuerdo donde parti acumulando 
                    Vence = new DateTime(2000, 1, 1); Emision = new DateTime(2000, 1, 1);
                    while (i < DtCtaCte.Rows.Count && MatCampFin[1] == Convert.ToInt32(DtCtaCte.Rows[i]["CODECUE"].ToString()) &&
                        MatCampFin[2] == Convert.ToInt32(DtCtaCte.Rows[i]["CODEANA"].ToString()) &&
                        MatCampFin[3] == Convert.ToInt32(DtCtaCte.Rows[i]["CODENUE"].ToString()))
                    {
                        MatTotales[1] = Convert.ToInt64(DtCtaCte.Rows[i][MatCampos[0]]);
                        MatTotales[2] = Convert.ToInt64(DtCtaCte.Rows[i][MatCampos[1]]);
                        #region cálculo totales
                        // The document balance follows the account's sign: a type-0 account with
                        // debit 1000 and credit 400 leaves 600. Emision and Vence are taken from
                        // lines whose amount on the charging side is positive; in this branch, a
                        // later such line replaces an earlier one.
                        if (MatTotales[4] == 0 || MatTotales[4] == 2)
                        {
                            MatTotAux[0] += (MatTotales[1] - MatTotales[2]);
                            if (MatTotales[1] > 0)
                            {
                                if (DtCtaCte.Rows[i]["CODEFVE"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFVE"]);
                                if (DtCtaCte.Rows[i]["CODEFEC"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFEC"]);
                            }
                        }
                        else
                        {
                            MatTotAux[0] += (MatTotales[2] - MatTotales[1]);
                            if (MatTotales[2] > 0)
                            {
                                if (DtCtaCte.Rows[i]["CODEFVE"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFVE"].ToString());
                                if (DtCtaCte.Rows[i]["CODEFEC"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFEC"].ToString());
                            }
                        }
                        // The Uf balance follows the same sign rule on the Uf columns, and a line
                        // with a positive Uf amount on the charging side can also set the dates.
                        MatTotalesf[1] = Convert.ToDouble(DtCtaCte.Rows[i][MatCampos[2]]);
                        MatTotalesf[2] = Convert.ToDouble(DtCtaCte.Rows[i][MatCampos[3]]);
                        if (MatTotalesf[4] == 0 || MatTotalesf[4] == 2)
                        {
                            MatTotAuxf[0] += (MatTotalesf[1] - MatTotalesf[2]);
                            if (MatTotalesf[1] > 0)
                            {
                                if (DtCtaCte.Rows[i]["CODEFVE"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFVE"]);
                                if (DtCtaCte.Rows[i]["CODEFEC"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFEC"]);
                            }
                        }
                        else
                        {
                            MatTotAuxf[0] += (MatTotalesf[2] - MatTotalesf[1]);
                            if (MatTotalesf[2] > 0)
                            {
                                if (DtCtaCte.Rows[i]["CODEFVE"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFVE"].ToString());
                                if (DtCtaCte.Rows[i]["CODEFEC"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["CODEFEC"].ToString());
                            }
                        }
                        #endregion
                        MatCampIni[1] = i;
                        i++;
                    }
                    GrabaTemp = false;
                    // A group enters the summary when either balance is non-zero. Its NOMBRE
                    // starts as the Proveedor text and its ACUM as 0; both are replaced below.
                    if (MatTotAux[0] != 0 || MatTotAuxf[0] != 0)
                        GrabaTemp = true;
                    if (GrabaTemp == true)
                        DtCtaCteSum.Rows.Add(MatCampFin[2], Proveedor, MatCampFin[3], Emision, Vence,
                            MatTotAux[0], 0, MatTotAuxf[0]);
                    // The group's lines are copied to the detail when the document is open, when
                    // Saldos[1] asks for all lines, or when it is document Docum and Saldos[2] is
                    // set.
                    if (GrabaTemp == true || Saldos[1] == true || (Docum == MatCampFin[3].ToString() && Saldos[2] == true))
                        for (int k = MatCampIni[0]; k <= MatCampIni[1]; k++)
                        {
                            DataRow DrTemp = DtCtaCteDet.NewRow();
                            DrTemp["CODEFEC"] = Convert.ToDateTime(DtCtaCte.Rows[k]["CODEFEC"].ToString());
                            DrTemp["CODETIP"] = Convert.ToInt32(DtCtaCte.Rows[k]["CODETIP"].ToString());
                            DrTemp["CODENOM"] = DtCtaCte.Rows[k]["CODENOM"].ToString();
                            DrTemp["CODENUM"] = Convert.ToInt32(DtCtaCte.Rows[k]["CODENUM"].ToString());
                            DrTemp["CODENUE"] = Convert.ToInt64(DtCtaCte.Rows[k]["CODENUE"].ToString());
                            DrTemp["CODEDEB"] = Convert.ToInt64(DtCtaCte.Rows[k][MatCampos[0]].ToString());
                            DrTemp["CODEHAB"] = Convert.ToInt64(DtCtaCte.Rows[k][MatCampos[1]].ToString());
                            DrTemp["CODEDEUF"] = Convert.ToDouble(DtCtaCte.Rows[k][MatCampos[2]].ToString());
                            DrTemp["CODEHAUF"] = Convert.ToDouble(DtCtaCte.Rows[k][MatCampos[3]].ToString());
                            DrTemp["CODEANA"] = Convert.ToInt32(DtCtaCte.Rows[k]["CODEANA"].ToString());
                            DrTemp["CODEGLO"] = DtCtaCte.Rows[k]["CODEGLO"].ToString().Trim();
                            if (DtCtaCte.Rows[k]["CODEFVE"] != DBNull.Value)
                                DrTemp["CODEFVE"] = Convert.ToDateTime(DtCtaCte.Rows[k]["CODEFVE"]);
                            DtCtaCteDet.Rows.Add(DrTemp);
                        }
                }
                // Per rut, NOMBRE comes from MAEPREL of the client table. A running total of SALDO
                // is written into ACUM and ACUMUF on the last summary row of each rut and then
                // reset; earlier rows keep ACUM 0 and a null ACUMUF. Rut A with balances 100 and
                // 50 and rut B with 30 give ACUM values of 0, 150 and 30.
                if (DtCtaCteSum.Rows.Count > 0)
                {
                    MatTotAux[0] = 0;
                    MatTotAuxf[0] = 0;
                    MatTotAux[1] = Convert.ToInt64(DtCtaCteSum.Rows[0]["RUT"].ToString());
                    for (int i = 0; i < DtCtaCteSum.Rows.Count; i++)
                    {
                        Filtro = DtGeneric.Select("MAEPRUT=" +
                            DtCtaCteSum.Rows[i]["RUT"].ToString(),"");  
                        if (Filtro.Length > 0)
                            DtCtaCteSum.Rows[i]["NOMBRE"] = Filtro[0]["MAEPREL"].ToString();
                        MatTotAux[0] += Convert.ToInt64(DtCtaCteSum.Rows[i]["SALDO"].ToString());
                        MatTotAuxf[0] += Convert.ToDouble(DtCtaCteSum.Rows[i]["SALDOUF"].ToString());
                        if (DtCtaCteSum.Rows.Count - 1 == i)
                        {
                            DtCtaCteSum.Rows[i]["ACUM"] = MatTotAux[0];
                            DtCtaCteSum.Rows[i]["ACUMUF"] = MatTotAuxf[0];
                        }
                        else
                        {
                            if (DtCtaCteSum.Rows[i + 1]["RUT"].ToString() != MatTotAux[1].ToString())
                            {
                                DtCtaCteSum.Rows[i]["ACUM"] = MatTotAux[0];
                                DtCtaCteSum.Rows[i]["ACUMUF"] = MatTotAuxf[0];
                                MatTotAux[1] = Convert.ToInt64(DtCtaCteSum.Rows[i + 1]["RUT"].ToString());
                                MatTotAux[0] = 0;
                                MatTotAuxf[0] = 0;
                            }
                        }
                    }
                }
            }
            else
            {
                // SQL: reads Comprobantes of the client and year for the account, optionally one
                // cbtRut, ordered by account, rut, document and emission date.
                Cli.RecuperaDatos(false, "");
                DtGeneric = Cli.C_DtClientes;
                Consul = new StringBuilder();
                Consul.Append("SELECT cbtCuenta,cbtTipo,cbtNumero,cbtNombre,cbtGlosa,cbtRut,cbtDocum,cbtFechaEmi,cbtFechaVen,");
                Consul.Append(" cbtDebe,cbtHaber,cbtDebeUf, cbtHaberUf");
                Consul.Append(" FROM " + Tablas.Comprobantes.ToString() + " ");
                Consul.Append(" WHERE cbtEmpresa=" + ClassParametros.RutCliente.ToString());
                Consul.Append(" and cbtAño=" + Año.ToString());
                    Consul.Append(" and cbtCuenta =" + CuentaDesde + " AND MONTH(cbtFechaEmi)<=" + MesH);
                    if (Proveedor.Trim().Length > 0)
                        Consul.Append(" and cbtRut=" + Proveedor);
                Consul.Append(" ORDER BY cbtCuenta,cbtRut,cbtDocum,cbtFechaEmi");
                DtCtaCte = cBD.TablaConFiltro(Consul, "");
                MatCampos = new String[] { "cbtDebe", "cbtHaber","cbtDebeUf", "cbtHaberUf" };
                SubRut.LlenaCeroNulo(MatCampos, 0, ref DtCtaCte, true);
                for (int i = 0; i < DtCtaCte.Rows.Count; )
                {
                    MatTotAux[1] = 0; MatTotAux[2] = 0; MatTotAux[3] = 0; MatTotAux[4] = 0;
                    MatTotAux[0] = 0;
                    MatTotAuxf[1] = 0; MatTotAuxf[2] = 0; MatTotAuxf[3] = 0; MatTotAuxf[4] = 0;
                    MatTotAuxf[0] = 0;

                    MatTotales[1] = 0;
                    MatTotales[2] = 0;

                    MatTotalesf[1] = 0;
                    MatTotalesf[2] = 0;

                    MatCampFin[1] = Convert.ToInt32(DtCtaCte.Rows[i]["cbtCuenta"].ToString());
                    MatCampFin[2] = Convert.ToInt32(DtCtaCte.Rows[i]["cbtRut"].ToString());
                    MatCampFin[3] = Convert.ToInt32(DtCtaCte.Rows[i]["cbtDocum"].ToString());
                    MatCampIni[0] = i; //--recuerdo donde parti acumulando 
                    // The starting value of Vence means no date has been taken yet. In this
                    // branch, only the first line with a positive amount on the charging side sets
                    // Emision and Vence.
                    Vence = new DateTime(1900, 1, 1); Emision = new DateTime(1900, 1, 1);
                    while (i < DtCtaCte.Rows.Count && MatCampFin[1] == Convert.ToInt32(DtCtaCte.Rows[i]["cbtCuenta"].ToString()) &&
                        MatCampFin[2] == Convert.ToInt32(DtCtaCte.Rows[i]["cbtRut"].ToString()) &&
                        MatCampFin[3] == Convert.ToInt32(DtCtaCte.Rows[i]["cbtDocum"].ToString()))
                    {
                        MatTotales[1] = Convert.ToInt64(DtCtaCte.Rows[i][MatCampos[0]]);
                        MatTotales[2] = Convert.ToInt64(DtCtaCte.Rows[i][MatCampos[1]]);
                        #region cálculo totales
                        if (MatTotales[4] == 0 || MatTotales[4] == 2)
                        {
                            MatTotAux[0] += (MatTotales[1] - MatTotales[2]);
                            if (MatTotales[1] > 0 && Vence == new DateTime(1900, 1, 1))
                            {
                                if (DtCtaCte.Rows[i]["cbtFechaVen"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaVen"]);
                                if (DtCtaCte.Rows[i]["cbtFechaEmi"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaEmi"]);
                            }
                        }
                        else
                        {
                            MatTotAux[0] += (MatTotales[2] - MatTotales[1]);
                            if (MatTotales[2] > 0 && Vence == new DateTime(1900, 1, 1))
                            {
                                if (DtCtaCte.Rows[i]["cbtFechaVen"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaVen"].ToString());
                                if (DtCtaCte.Rows[i]["cbtFechaEmi"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaEmi"].ToString());
                            }

                        }
                        //--moneda fuerte
                        MatTotalesf[1] = Convert.ToDouble(DtCtaCte.Rows[i][MatCampos[2]]);
                        MatTotalesf[2] = Convert.ToDouble(DtCtaCte.Rows[i][MatCampos[3]]);
                        if (MatTotalesf[4] == 0 || MatTotalesf[4] == 2)
                        {
                            MatTotAuxf[0] += (MatTotalesf[1] - MatTotalesf[2]);
                            if (MatTotalesf[1] > 0 && Vence == new DateTime(1900, 1, 1))
                            {
                                if (DtCtaCte.Rows[i]["cbtFechaVen"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaVen"]);
                                if (DtCtaCte.Rows[i]["cbtFechaEmi"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaEmi"]);
                            }
                        }
                        else
                        {
                            MatTotAuxf[0] += (MatTotalesf[2] - MatTotalesf[1]);
                            if (MatTotalesf[2] > 0 && Vence == new DateTime(1900, 1, 1))
                            {
                                if (DtCtaCte.Rows[i]["cbtFechaVen"] != DBNull.Value)
                                    Vence = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaVen"].ToString());
                                if (DtCtaCte.Rows[i]["cbtFechaEmi"] != DBNull.Value)
                                    Emision = Convert.ToDateTime(DtCtaCte.Rows[i]["cbtFechaEmi"].ToString());
                            }
                        }
                        #endregion
                        MatCampIni[1] = i;
                        i++;
                    }
                    GrabaTemp = false;
                    if (MatTotAux[0] != 0 || MatTotAuxf[0] != 0)
                        GrabaTemp = true;
                    if (GrabaTemp == true)
                        DtCtaCteSum.Rows.Add(MatCampFin[2], Proveedor, MatCampFin[3], Emision, Vence,
                            MatTotAux[0], 0, MatTotAuxf[0]);
                    if (GrabaTemp == true || Saldos[1] == true || (Docum == MatCampFin[3].ToString() && Saldos[2] == true))
                        for (int k = MatCampIni[0]; k <= MatCampIni[1]; k++)
                        {
                            DataRow DrTemp = DtCtaCteDet.NewRow();
                            DrTemp["CODEFEC"] = Convert.ToDateTime(DtCtaCte.Rows[k]["cbtFechaEmi"].ToString());
                            DrTemp["CODETIP"] = Convert.ToInt32(DtCtaCte.Rows[k]["cbtTipo"].ToString());
                            DrTemp["CODENOM"] = DtCtaCte.Rows[k]["cbtNombre"].ToString();
                            DrTemp["CODENUM"] = Convert.ToInt32(DtCtaCte.Rows[k]["cbtNumero"].ToString());
                            DrTemp["CODENUE"] = Convert.ToInt64(DtCtaCte.Rows[k]["cbtDocum"].ToString());
                            DrTemp["CODEDEB"] = Convert.ToInt64(DtCtaCte.Rows[k][MatCampos[0]].ToString());
                            DrTemp["CODEHAB"] = Convert.ToInt64(DtCtaCte.Rows[k][MatCampos[1]].ToString());
                            DrTemp["CODEDEUF"] = Convert.ToDouble(DtCtaCte.Rows[k][MatCampos[2]].ToString());
                            DrTemp["CODEHAUF"] = Convert.ToDouble(DtCtaCte.Rows[k][MatCampos[3]].ToString());

                            DrTemp["CODEANA"] = Convert.ToInt32(DtCtaCte.Rows[k]["cbtRut"].ToString());
                            DrTemp["CODEGLO"] = DtCtaCte.Rows[k]["cbtGlosa"].ToString().Trim();
                            if (DtCtaCte.Rows[k]["cbtFechaVen"] != DBNull.Value)
                                DrTemp["CODEFVE"] = Convert.ToDateTime(DtCtaCte.Rows[k]["cbtFechaVen"]);
                            DtCtaCteDet.Rows.Add(DrTemp);
                        }
                }
                // Same per-rut accumulation as the DBF branch. NOMBRE is built by Rs from the
                // client table, and is "no existe" when the rut is missing.
                if (DtCtaCteSum.Rows.Count > 0)
                {
                    MatTotAux[0] = 0;
                    MatTotAuxf[0] = 0;
                    MatTotAux[1] = Convert.ToInt64(DtCtaCteSum.Rows[0]["RUT"].ToString());
                    for (int i = 0; i < DtCtaCteSum.Rows.Count; i++)
                    {
                        Filtro = DtGeneric.Select("CRut=" +
                            DtCtaCteSum.Rows[i]["RUT"].ToString(), "");
                            DtCtaCteSum.Rows[i]["NOMBRE"] = Rs(Filtro);
                        MatTotAux[0] += Convert.ToInt64(DtCtaCteSum.Rows[i]["SALDO"].ToString());
                        MatTotAuxf[0] += Convert.ToDouble(DtCtaCteSum.Rows[i]["SALDOUF"].ToString());
                        if (DtCtaCteSum.Rows.Count - 1 == i)
                        {
                            DtCtaCteSum.Rows[i]["ACUM"] = MatTotAux[0];
                            DtCtaCteSum.Rows[i]["ACUMUF"] = MatTotAuxf[0];
                        }
                        else
                        {
                            if (DtCtaCteSum.Rows[i + 1]["RUT"].ToString() != MatTotAux[1].ToString())
                            {
                                DtCtaCteSum.Rows[i]["ACUM"] = MatTotAux[0];
                                DtCtaCteSum.Rows[i]["ACUMUF"] = MatTotAuxf[0];
                                MatTotAux[1] = Convert.ToInt64(DtCtaCteSum.Rows[i + 1]["RUT"].ToString());
                                MatTotAux[0] = 0;
                                MatTotAuxf[0] = 0;
                            }
                        }
                    }
                }
            }
            //Devolución de cálculos
            if (DtCtaCteDet.Rows.Count > 0)
            {
                // Detail totals, computed as debit minus credit regardless of account type. ACUM
                // on each line is the running total for the rut, reset when the rut changes. SALDO
                // is written on the last line of each document with that document's total, reset
                // when the document changes. Two lines of one document with debit 100 and credit
                // 40 get ACUM 100 and 60, and SALDO 60 on the second line.
                MatTotales = new long[12];
                MatTotalesf = new double[12];
                int[] MatDoc = new int[12];
                Int32.TryParse(DtCtaCteDet.Rows[0]["CODEANA"].ToString(), out MatDoc[7]);
                Int32.TryParse(DtCtaCteDet.Rows[0]["CODENUE"].ToString(), out MatDoc[8]);
                for (int j = 0; j < DtCtaCteDet.Rows.Count; j++)
                {
                    MatTotAux[3] = 0;
                    MatTotAux[4] = 0;
                    MatTotAuxf[3] = 0;
                    MatTotAuxf[4] = 0;
                    MatDoc[9] = 0; MatDoc[10] = 0;
                    Int64.TryParse(DtCtaCteDet.Rows[j]["CODEDEB"].ToString(), out MatTotAux[3]);
                    Int64.TryParse(DtCtaCteDet.Rows[j]["CODEHAB"].ToString(), out MatTotAux[4]);
                    Double.TryParse(DtCtaCteDet.Rows[j]["CODEDEUF"].ToString(), out MatTotAuxf[5]);
                    Double.TryParse(DtCtaCteDet.Rows[j]["CODEHAUF"].ToString(), out MatTotAuxf[6]);
                    MatTotales[1] += MatTotAux[3] - MatTotAux[4];
                    MatTotalesf[1] += MatTotAuxf[5] - MatTotAuxf[6];
                    MatTotales[0] += MatTotAux[3] - MatTotAux[4];
                    MatTotalesf[0] += MatTotAuxf[5] - MatTotAuxf[6];
                    DtCtaCteDet.Rows[j]["ACUM"] = MatTotales[1];
                    if (j + 1 < DtCtaCteDet.Rows.Count)
                    {
                        Int32.TryParse(DtCtaCteDet.Rows[j + 1]["CODEANA"].ToString(), out MatDoc[9]);
                        Int32.TryParse(DtCtaCteDet.Rows[j + 1]["CODENUE"].ToString(), out MatDoc[10]);
                    }
                    else
                    {
                        Int32.TryParse(DtCtaCteDet.Rows[j]["CODEANA"].ToString(), out MatDoc[9]);
                        Int32.TryParse(DtCtaCteDet.Rows[j]["CODENUE"].ToString(), out MatDoc[10]);
                    }
                    // MatDoc[7] and MatDoc[8] hold the current rut and document; MatDoc[9] and
                    // MatDoc[10] hold those of the next line, or of this line when it is the last.
                    // A difference ends the current group.
                    if (j + 1 == DtCtaCteDet.Rows.Count || MatDoc[7] != MatDoc[9] ||//--cambia prov
                        MatDoc[8] != MatDoc[10])//--cambia doc
                        {
                            if (j + 1 == DtCtaCteDet.Rows.Count)//--si es el ultimo
                            {
                                DtCtaCteDet.Rows[j]["SALDO"] = MatTotales[0];
                                DtCtaCteDet.Rows[j]["SALDOUF"] = MatTotalesf[0];
                            }
                            else
                            {
                                if (MatDoc[8] != MatDoc[10])//--cambia doc
                                {
                                    DtCtaCteDet.Rows[j]["SALDO"] = MatTotales[0];
                                    DtCtaCteDet.Rows[j]["SALDOUF"] = MatTotalesf[0];
                                    MatTotalesf[0] = 0;
                                    MatTotales[0] = 0;
                                    MatDoc[8] = MatDoc[10];
                                }
                                if(MatDoc[7]!=MatDoc[9])//--cambia prov
                                {
                                MatTotalesf[1] = 0;
                                MatTotales[1] = 0;
                                MatDoc[7] = MatDoc[9];
                                }
                            }
                        }
                }
            }
            DataSet Retorna = new DataSet();
            Retorna.Tables.Add(DtCtaCteSum);
            Retorna.Tables.Add(DtCtaCteDet);
            return Retorna;
        }
        /// <summary>
        /// Copies the summary grid into CTACTE for printing. Monedas[0] keeps integer SALDO and
        /// SALDOAC. Monedas[1] switches them to doubles parsed after removing ".", so "1.234"
        /// becomes 1234. Otherwise both the integer pair and the Uf pair are filled. Null RUT, ACUM
        /// and ACUMUF cells are zero-filled first, and EMISION and VENCIM must hold parseable
        /// dates.
        /// </summary>
        public DataSet CtaCteImpresion(bool Dbf, bool[] Monedas, ref DataGridView Dtg)
        {
            Subruti SubRut = new Subruti();
            DataRow DrTemp;
            DataTable DtTemp = new DataTable("CTACTE");
            DataSet Ds = new DataSet();
            DtTemp.Columns.Add("CODEANA", typeof(int));
            DtTemp.Columns.Add("CODENUE", typeof(Int64));
            DtTemp.Columns.Add("CODEFEC", typeof(DateTime));
            DtTemp.Columns.Add("CODEFVE", typeof(DateTime));
            DtTemp.Columns.Add("CODENOM", typeof(string));
            if (Monedas[0])
            {
                DtTemp.Columns.Add("SALDO", typeof(Int64));
                DtTemp.Columns.Add("SALDOAC", typeof(Int64));
            }
            else if (Monedas[1])
            {
                DtTemp.Columns.Add("SALDO", typeof(Double));
                DtTemp.Columns.Add("SALDOAC", typeof(Double));
            }
            else
            {
                DtTemp.Columns.Add("SALDO", typeof(Int64));
                DtTemp.Columns.Add("SALDOAC", typeof(Int64));
                DtTemp.Columns.Add("SALDOUF", typeof(Double));
                DtTemp.Columns.Add("SALDOUFAC", typeof(Double));
            }
            String[] MatCampos = new String[] { "ACUM", "RUT", "ACUMUF" };
            SubRut.LlenaCeroNulo(MatCampos, ref Dtg);
            for (int i = 0; i < Dtg.Rows.Count; i++)
            {
                DrTemp = DtTemp.NewRow();
                DrTemp["CODEANA"] = Convert.ToInt32(Dtg.Rows[i].Cells["RUT"].Value.ToString()); ;
                DrTemp["CODENUE"] = Convert.ToInt64(Dtg.Rows[i].Cells["DOCUMENTO"].Value.ToString());
                DrTemp["CODEFEC"] = Convert.ToDateTime(Dtg.Rows[i].Cells["EMISION"].Value.ToString());
                DrTemp["CODEFVE"] = Convert.ToDateTime(Dtg.Rows[i].Cells["VENCIM"].Value.ToString());
                DrTemp["CODENOM"] = Dtg.Rows[i].Cells["NOMBRE"].Value.ToString();
                if (Monedas[0])
                {
                    DrTemp["SALDO"] = Dtg.Rows[i].Cells["SALDO"].Value.ToString();
                    DrTemp["SALDOAC"] = Convert.ToInt64(Dtg.Rows[i].Cells["ACUM"].Value.ToString());
                }
                else if (Monedas[1])
                {
                    DrTemp["SALDO"] = Convert.ToDouble(Dtg.Rows[i].Cells["SALDO"].Value.ToString().Replace(".", ""));
                    DrTemp["SALDOAC"] = Convert.ToDouble(Dtg.Rows[i].Cells["ACUM"].Value.ToString().Replace(".", ""));
                }
                else
                {
                    DrTemp["SALDO"] = Dtg.Rows[i].Cells["SALDO"].Value.ToString();
                    DrTemp["SALDOAC"] = Convert.ToInt64(Dtg.Rows[i].Cells["ACUM"].Value.ToString());
                    DrTemp["SALDOUF"] = Convert.ToDouble(Dtg.Rows[i].Cells["SALDOUF"].Value.ToString().Replace(".", ""));
                    DrTemp["SALDOUFAC"] = Convert.ToDouble(Dtg.Rows[i].Cells["ACUMUF"].Value.ToString().Replace(".", ""));
                }
                DtTemp.Rows.Add(DrTemp);
            }
            Ds.Tables.Add(DtTemp);
            return Ds;
        }

        /// <summary>
        /// Tells whether a document date falls in the chosen aging bucket. With Pesos, Plazos[0]
        /// and Plazos[1] are day offsets from FechaHoy, and ClassParametros.DatosDoctosPend[5]
        /// picks "1" (up to the first limit), "2" (after the first limit, up to the second) or "3"
        /// (after the second). With Plazos 30 and 60, a date 45 days after FechaHoy passes only
        /// "2". Otherwise, plazo picks a range of Dias, the document date minus FechaHoy.
        /// </summary>
        private bool ValidaDocumento(DateTime FechaDocto, int plazo, DateTime FechaHoy)
        {
            TimeSpan Dias = FechaDocto - FechaHoy;
            bool GrabaTemp = false;
            if (Pesos)
            {
                if (Plazos[0].Length > 0 && Plazos[1].Length > 0)
                {
                    DateTime FechaPlazo = FechaHoy.AddDays(Convert.ToInt32(Plazos[0]));
                    DateTime FechaPlazoFin = FechaHoy.AddDays(Convert.ToInt32(Plazos[1]));
                    switch (ClassParametros.DatosDoctosPend[5])
                    {
                        case "1":
                            if (FechaDocto <= FechaPlazo)
                                GrabaTemp = true;
                            break;
                        case "2":
                            if (FechaDocto > FechaPlazo && FechaDocto <= FechaPlazoFin)
                                GrabaTemp = true;
                            break;
                        case "3":
                            if (FechaDocto > FechaPlazoFin)
                                GrabaTemp = true;
                            break;
                    }
                }
            }
            else
            {
                // Case -11 accepts the default date CtaCte assigns in its DBF branch, or any date
                // 11 or more days before FechaHoy. Case -10 accepts from 10 days before up to
                // FechaHoy, 30 accepts 1 to 30 days after, and 60 accepts more than 30 days after.
                // Any other plazo accepts the document.
                switch (plazo)
                {
                    case -11:
                        if (FechaDocto == Convert.ToDateTime("2000/1/1") && plazo == -11)
                            GrabaTemp = true;
                        else if (!(Dias.Days > plazo))
                            GrabaTemp = true;
                        break;
                    case -10:
                        if (Dias.Days >= -10 && Dias.Days <= 0)
                            GrabaTemp = true;
                        break;
                    case 30:
                        if (Dias.Days > 0 && Dias.Days <= 30)
                            GrabaTemp = true;
                        break;
                    case 60:
                        if (Dias.Days > 30)
                            GrabaTemp = true;
                        break;
                    default:
                        GrabaTemp = true;
                        break;
                }
            }
            return GrabaTemp;
        }
        #endregion
        #region Buscar Dato
        /// <summary>
        /// Searches comprobante lines of year Añob and adds the account name (CUENTA, as the second
        /// column) and the rut's name (NOMBRE). With Glosas false, the criteria are Param[0]
        /// account, Param[1] document, Param[2] amount (or, with Param[3], an amount range) matched
        /// against debit or credit, and Param[4] rut; each is skipped when blank. With Glosas true,
        /// Param[5] is searched with LIKE in the text columns picked by Chk[0..2].
        /// </summary>
        public DataTable BuscarDato(string[] Param, bool[] Chk,bool Glosas,string Añob)
        {
            Subruti SubRut = new Subruti();
            ClassBaseDatos ClsB = new ClassBaseDatos();
            StringBuilder Consul = new StringBuilder("SELECT ");
            // Spanish casing rules upper-case the search text.
            TextInfo TxtMin = new CultureInfo("es-CL", false).TextInfo;
            string Buscado = "";
            ClassPlanCuentas plc = new ClassPlanCuentas(DBF);
            DataTable DtPlc = plc.RecuperaDt(DBF);
            ClassClientes Cliente = new ClassClientes();
            DataTable DtGeneric = new DataTable();
            DataTable Dtg = new DataTable();
            int Indice = 0;
            List<object> Valores = new List<object>();
            if (DBF == true)
            {
                Cliente.RecuperaDbf("", true);
                DtGeneric = Cliente.DtDbf_;
                // The DBF file name comes from NombreLibro for Comprobantes with "1" and Añob.
                Consul.Append("CODECUE,CODECEN,CODETIP,CODENUM,CODEFEC,CODEFVE,CODEDEB,CODEHAB,CODEANA,CODENUE,CODENOM,CODEGLO,CODEGLGR,CODEDUF,CODEHUF FROM " +
                    SubRut.NombreLibro(Libros.Comprobantes.ToString(), "1",Añob) + " WHERE ");
                if (Glosas == false)
                {
                    Indice = 0;
                    if (Param[0].Trim().Length > 0)
                    {
                        // Numeric criteria go through Par as query parameters; a non-numeric entry
                        // makes Convert.ToInt64 throw there.
                        Consul.Append("CODECUE=" + Par(Valores, Param[0]));
                        Indice++;
                    }
                    if (Param[1].Trim().Length > 0)
                    {
                        if (Indice > 0)
                            Consul.Append(" AND ");
                        Consul.Append(" CODENUE=" + Par(Valores, Param[1]));
                        Indice++;
                    }
                    if (Param[2].Trim().Length > 0)
                    {
                        if (Indice > 0)
                            Consul.Append(" AND ");
                        if (Param[3].Trim().Length > 0)
                        {
                            // A range calls Par four times and so adds four parameters. When no
                            // account or document criterion came first, 100 to 500 adds @p0..@p3
                            // holding 100, 500, 100 and 500.
                            Consul.Append(" ((CODEDEB>=" + Par(Valores, Param[2]) + " AND CODEDEB<=" + Par(Valores, Param[3]) + ")");
                            Consul.Append(" OR ( CODEHAB>=" + Par(Valores, Param[2]) + " AND CODEHAB<=" + Par(Valores, Param[3]) + " ))");
                        }
                        else
                            Consul.Append(" (CODEDEB=" + Par(Valores, Param[2]) + " OR CODEHAB=" + Par(Valores, Param[2]) + ")");
                        Indice++;
                    }
                    if (Param[4].Trim().Length > 0)
                    {
                        if (Indice > 0)
                            Consul.Append(" AND ");
                        Consul.Append(" CODEANA=" + Par(Valores, Param[4]));
                        Indice++;
                    }
                }
                else
                {
                    // Text mode: the search text is upper-cased, its quotes are doubled, and it is
                    // placed inside LIKE '%...%'; the chosen columns are joined with OR.
                    Buscado = TxtMin.ToUpper(Param[5].Trim()).Replace("'", "''");
                    if (Chk[0] == true)
                        Consul.Append(" CODENOM LIKE '%" + Buscado + "%'");
                    if (Chk[1] == true)
                    {
                        if (Chk[0] == true)
                            Consul.Append(" OR ");
                        Consul.Append(" CODEGLGR LIKE '%" + Buscado + "%'");
                    }
                    if (Chk[2] == true)
                    {
                        if (Chk[0] == true || Chk[1] == true)
                            Consul.Append(" OR ");
                        Consul.Append(" CODEGLO LIKE '%" + Buscado + "%'");
                    }
                }
                // " WHERE " is exactly 7 characters long, so removing the last 7 leaves a query
                // with no filter.
                if (Consul.ToString().EndsWith(" WHERE "))//--sin criterios: todas las lineas
                    Consul.Remove(Consul.Length - 7, 7);
                Dtg = SubRut.Tabla(Consul, ClassParametros.ConexionCliente, Valores.ToArray());
                // CUENTA is inserted at position 1 and receives the account name. NOMBRE receives
                // MAEPREL of the client with the same rut, and stays null when no client matches.
                Dtg.Columns.Add("CUENTA", typeof(String)).SetOrdinal(1);
                Dtg.Columns.Add("NOMBRE", typeof(String));
                for (int i = 0; i < Dtg.Rows.Count; i++)
                {
                    DataRow[] Dr = DtPlc.Select("PCTCODI=" + Dtg.Rows[i]["CODECUE"]);
                    if (Dr.Length > 0)
                        Dtg.Rows[i]["CUENTA"] = Dr[0]["PCTNOMB"];
                    Dr = DtGeneric.Select("MAEPRUT=" + Dtg.Rows[i]["CODEANA"]);
                    if (Dr.Length > 0)
                        Dtg.Rows[i]["NOMBRE"] = Dr[0]["MAEPREL"];
                }
            }
            else
            {
                Cliente.RecuperaDatos(false, "");
                DtGeneric = Cliente.C_DtClientes;
                Consul.Append("cbtCuenta,cbtCcosto,cbtTipo,cbtNumero,cbtFechaEmi,cbtFechaVen,");
                Consul.Append(" cbtDebe,cbtHaber,cbtRut,cbtDocum,cbtNombre,cbtGlosa,cbtGlosaGral,");
                Consul.Append(" cbtDebeUf,cbtHaberUf FROM " + Tablas.Comprobantes.ToString());
                // SQL: the company and year filter is always present, so each criterion is
                // appended with AND and no cleanup is needed.
                Consul.Append(" WHERE cbtEmpresa=" + Rutemp.ToString() + " AND cbtAño=" + Añob);
                if (Glosas == false)
                {
                    if (Param[0].Trim().Length > 0)
                    {
                        Consul.Append(" and cbtCuenta=" + Par(Valores, Param[0]));
                        Indice++;
                    }
                    if (Param[1].Trim().Length > 0)
                    {
                        Consul.Append(" and  cbtDocum="+Par(Valores, Param[1]));
                        Indice++;
                    }
                    if (Param[2].Trim().Length > 0)
                    {
                        Consul.Append(" AND ");
                        if (Param[3].Trim().Length > 0)
                        {
                            Consul.Append(" ((cbtDebe>=" + Par(Valores, Param[2]) + " AND cbtDebe<=" + Par(Valores, Param[3]) + ")");
                            Consul.Append(" OR ( cbtHaber>=" + Par(Valores, Param[2]) + " AND cbtHaber<=" + Par(Valores, Param[3]) + " ))");
                        }
                        else
                            Consul.Append(" (cbtDebe=" + Par(Valores, Param[2]) + " OR cbtHaber=" + Par(Valores, Param[2]) + ")");
                        Indice++;
                    }
                    if (Param[4].Trim().Length > 0)
                        Consul.Append(" and cbtRut=" + Par(Valores, Param[4]));
                }
                else
                {
                    // Text conditions are grouped in parentheses so their ORs stay inside the
                    // company and year filter; a blank Param[5] adds nothing.
                    if (Param[5].Trim().Length > 0)
                    {
                        Consul.Append(" and (");
                        Indice = 0;
                        Buscado = TxtMin.ToUpper(Param[5].Trim()).Replace("'", "''");
                        if (Chk[0] == true)
                        {
                            Consul.Append(" cbtNombre LIKE '%" + Buscado + "%'");
                            Indice++;
                        }
                        if (Chk[1] == true)
                        {
                            if (Indice > 0)
                                Consul.Append(" OR ");
                            Consul.Append(" cbtGlosaGral LIKE '%" + Buscado + "%'");
                            Indice++;
                        }
                        if (Chk[2] == true)
                        {
                            if (Indice > 0)
                                Consul.Append(" OR ");
                            Consul.Append(" cbtGlosa LIKE '%" + Buscado + "%'");
                        }
                        Consul.Append(")");
                    }
                }
                Dtg = ClsB.TablaConFiltro(Consul, "", Valores.ToArray());
                Dtg.Columns.Add("CUENTA", typeof(String)).SetOrdinal(1);
                Dtg.Columns.Add("NOMBRE", typeof(String));
                for (int i = 0; i < Dtg.Rows.Count; i++)
                {
                    DataRow[] Dr = DtPlc.Select("PCTCODI=" + Dtg.Rows[i]["cbtCuenta"]);
                    if (Dr.Length > 0)
                        Dtg.Rows[i]["CUENTA"] = Dr[0]["PCTNOMB"];
                    // The client name is built by Rs, and is "no existe" when the rut is missing.
                    Dr = DtGeneric.Select("CRut=" + Dtg.Rows[i]["cbtRut"]);
                    Dtg.Rows[i]["NOMBRE"]=Rs(Dr);
                }
            }
            return Dtg;
        }
        // Marca de parametro para un numero escrito en la busqueda
        private string Par(List<object> Valores, string Valor)
        {
            // Stores the trimmed value as a long and returns its placeholder name, numbered by
            // position: the first call returns "@p0", the second "@p1". The list order must match
            // the placeholders passed to the query helpers.
            Valores.Add(Convert.ToInt64(Valor.Trim()));
            return "@p" + (Valores.Count - 1);
        }
        private string Rs(DataRow[] Dr)
        {
            // Joins CNombreRs with CApPaterno and CApMaterno, skipping empty parts. The first
            // matching row is used, and "no existe" is returned when there is no match.
            StringBuilder Nombre = new StringBuilder("no existe");
            if (Dr.Length > 0)
            {
                Nombre = new StringBuilder(Dr[0]["CNombreRs"].ToString().Trim());
                if (Dr[0]["CApPaterno"].ToString().Trim().Length > 0)
                    Nombre.Append(" " + Dr[0]["CApPaterno"].ToString().Trim());
                if (Dr[0]["CApMaterno"].ToString().Trim().Length > 0)
                    Nombre.Append(" " + Dr[0]["CApMaterno"].ToString().Trim());
            }
            return Nombre.ToString();
        }
        #endregion
        private string were()
        {
            // Returns the company and year filter for Comprobantes, with a leading space, using
            // ClassParametros.RutCliente.
            return " WHERE cbtEmpresa=" + ClassParametros.RutCliente.ToString() + " AND cbtAño=" + Año;
        }
        #region Ppto VS Real
        /// <summary>
        /// Builds PPTOVSREAL. Per account, it holds budget and actual for month MesH, for the year
        /// to date and for the whole year, with differences and percentages for Año, plus the
        /// actual figures of the two earlier years. The DBF branch reads the PTO files of the three
        /// years and groups their rows by account through AgregaLinea; the SQL branch delegates to
        /// ClassPpto.PptoVsReal. SoloResul drops types below 2 in the SQL branch; in the DBF branch
        /// it leaves their amounts out of the totals.
        /// </summary>
        public DataTable PptoVsReal(bool SoloResul)
        {
            Subruti SubRut = new Subruti();
            ClassBaseDatos ClsB = new ClassBaseDatos();
            RecuperaPlc();
            int MesHasta = Convert.ToInt32(MesH);
            int AñoPtoReal = Convert.ToInt32(Año);
            DataTable TablaEntrega = new DataTable("PPTOVSREAL");
            TablaEntrega.Columns.Add("CODIGO",typeof(int));
            TablaEntrega.Columns.Add("TIPO", typeof(int));
            TablaEntrega.Columns.Add("FAM", typeof(string));
            TablaEntrega.Columns.Add("NOMBRE", typeof(string));
            TablaEntrega.Columns.Add("PPTOMES", typeof(Int64));
            TablaEntrega.Columns.Add("REALMES", typeof(Int64));
            TablaEntrega.Columns.Add("VARMES", typeof(Int64));
            TablaEntrega.Columns.Add("PORMES", typeof(double));
            TablaEntrega.Columns.Add("ANOANT", typeof(Int64));
            TablaEntrega.Columns.Add("ANOANT1", typeof(Int64));
            TablaEntrega.Columns.Add("PPTOACU", typeof(Int64));
            TablaEntrega.Columns.Add("REALACU", typeof(Int64));
            TablaEntrega.Columns.Add("VARACU", typeof(Int64));
            TablaEntrega.Columns.Add("PORACU", typeof(double));
            TablaEntrega.Columns.Add("ANOACANT", typeof(Int64));
            TablaEntrega.Columns.Add("ANOACANT1", typeof(Int64));
            TablaEntrega.Columns.Add("PPTOTOTAL", typeof(Int64));
            TablaEntrega.Columns.Add("REALANO", typeof(Int64));
            TablaEntrega.Columns.Add("ANOANTTOT", typeof(Int64));
            TablaEntrega.Columns.Add("ANOANT1TOT", typeof(Int64));
            StringBuilder Consul = new StringBuilder();
            int[] Pactu = new int[3];
            // Year slots: 0 is Año, 1 the previous year and 2 the year before that; AgregaLinea
            // uses the slot to pick the target columns.
            Pactu[0] = AñoPtoReal; Pactu[1] = AñoPtoReal - 1;Pactu[2] = AñoPtoReal - 2;
            DataRow[] drPlc;
            if (DBF == true)
            {
                //--Carga Ppto
                DataTable DtPptoTemp = new DataTable();
                int Anterior = 0;
                long[] MatTotales = new long[7];
                for (int i = 0; i < Pactu.Length; i++)
                {
                    // PTO file for that year, optionally limited to one PCTDEBE cost center and
                    // sorted so the rows of one account are consecutive. The year text must have
                    // four digits for Substring(2, 2).
                    string Tabla = "PTO" + ClassParametros.CodigoCliente + Pactu[i].ToString().Substring(2, 2);
                    Consul = new StringBuilder("SELECT * FROM " + Tabla);
                    if (Cc == true)
                        Consul.Append(" WHERE PCTDEBE=" + Ccosto.ToString());
                    Consul.Append(" ORDER BY PCTCODI,PCTDEBE");
                    DtPptoTemp = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                    if (DtPptoTemp.Rows.Count > 0)
                    {
                        // Zero-fills PCTCODI and PCTTIPO and remembers the first code, so account
                        // changes can be detected.
                        SubRut.LlenaCeroNulo(new String[]{"PCTCODI","PCTTIPO"}, 0, ref  DtPptoTemp, true);
                        Anterior = Convert.ToInt32(DtPptoTemp.Rows[0]["PCTCODI"].ToString());
                    }
                    MatTotales[0] = 0; MatTotales[1] = 0; MatTotales[2] = 0;
                    MatTotales[3] = 0; MatTotales[4] = 0; MatTotales[5] = 0;
                    MatTotales[6] = 0;
                    for (int j = 0; j < DtPptoTemp.Rows.Count; j++)
                    {
                        drPlc = Plc.Select("PCTCODI=" + DtPptoTemp.Rows[j]["PCTCODI"].ToString());
                        if (drPlc.Length > 0)
                        {
                            DtPptoTemp.Rows[j]["PCTTIPO"] = drPlc[0]["PCTTIPO"];
                            DtPptoTemp.Rows[j]["PCTNOMB"] = drPlc[0]["PCTNOMB"];
                        }
                        // Under SoloResul, rows of types 0 and 1 add nothing to the totals, but
                        // the account still reaches AgregaLinea below with whatever totals it
                        // holds.
                        if (SoloResul==true && Convert.ToInt32(DtPptoTemp.Rows[j]["PCTTIPO"].ToString()) < 2)
                        {
                            if (!(j == DtPptoTemp.Rows.Count - 1))
                                Anterior = Convert.ToInt32(DtPptoTemp.Rows[j + 1]["PCTCODI"].ToString());
                        }
                        else
                        {
                            // Six sums per account, in slots 0-5 in this order: TotCuentaDr with
                            // true and with false for month MesHasta alone, for months
                            // 1..MesHasta, and for the whole year.
                            MatTotales[0] += SubRut.TotCuentaDr(DtPptoTemp.Rows[j],MesHasta,MesHasta,true);
                            MatTotales[1] += SubRut.TotCuentaDr(DtPptoTemp.Rows[j], MesHasta, MesHasta, false);
                            MatTotales[2] += SubRut.TotCuentaDr(DtPptoTemp.Rows[j], 1, MesHasta, true);
                            MatTotales[3] += SubRut.TotCuentaDr(DtPptoTemp.Rows[j], 1, MesHasta, false);
                            MatTotales[4] += SubRut.TotCuentaDr(DtPptoTemp.Rows[j], 1, 12, true);
                            MatTotales[5] += SubRut.TotCuentaDr(DtPptoTemp.Rows[j], 1, 12, false);
                        }
                        // Control break: the totals go to AgregaLinea on the last row, or when the
                        // next row has another code, and are then cleared for the next account.
                        if (j == DtPptoTemp.Rows.Count - 1)
                            AgregaLinea(ref DtPptoTemp, ref TablaEntrega, j, MatTotales,i,Plc);
                        else
                        {
                            if (Anterior != Convert.ToInt32(DtPptoTemp.Rows[j + 1]["PCTCODI"].ToString()))
                            {
                                AgregaLinea(ref DtPptoTemp, ref TablaEntrega, j, MatTotales, i, Plc);
                                Anterior = Convert.ToInt32(DtPptoTemp.Rows[j + 1]["PCTCODI"].ToString());
                                MatTotales[0] = 0; MatTotales[1] = 0; MatTotales[2] = 0;
                                MatTotales[3] = 0; MatTotales[4] = 0; MatTotales[5] = 0;
                                MatTotales[6] = 0;
                            }
                        }
                    }
                }
            }
            else //-- archivo SQL
            {
                // SQL: ClassPpto receives the client, the year and the cost center, with Ccosto
                // parsed and 0 when not numeric, and returns the finished table.
                int CentroCosto = 0;
                ClassPpto Ppto = new ClassPpto();
                Ppto.PctEmpresa_ = ClassParametros.RutCliente;
                Ppto.PctAño_ = AñoPtoReal;
                Int32.TryParse(Ccosto, out CentroCosto);
                Ppto.PCTCCOS_ = CentroCosto;
                TablaEntrega = Ppto.PptoVsReal(MesHasta, Cc);
                // Rows are removed while iterating the array returned by Select rather than the
                // Rows collection, so the removals do not disturb the loop.
                if (SoloResul == true)
                    foreach (DataRow Dr in TablaEntrega.Select("TIPO<2"))
                        TablaEntrega.Rows.Remove(Dr);
            }
            return TablaEntrega;
        }
        /// <summary>
        /// Writes the totals V of row i of Dt into Dt1. Cual 0 (Año) fills PPTOMES, REALMES and
        /// their difference VARMES, with PORMES = VARMES / PPTOMES * 100, does the same for the
        /// year to date, and fills the yearly PPTOTOTAL and REALANO. V values of 1000 and 800 give
        /// VARMES 200 and PORMES 20. Cual 1 and 2 fill the earlier-year columns from V[1], V[3] and
        /// V[5].
        /// </summary>
        private void AgregaLinea(ref DataTable Dt,ref DataTable Dt1,int i,long[] V,int Cual,DataTable DtPl)
        {
            DataRow[] Filtro = null;
            Filtro = Dt1.Select("CODIGO=" + Dt.Rows[i]["PCTCODI"].ToString());
            // An existing account receives V[1], V[3] and V[5] in the ANOANT columns when Cual is
            // 1, and in the ANOANT1 columns for any other Cual.
            if (Filtro.Length > 0)
            {
                if (Cual == 1)
                {
                    Filtro[0]["ANOANT"] = V[1];
                    Filtro[0]["ANOACANT"] = V[3];
                    Filtro[0]["ANOANTTOT"] = V[5];
                }
                else
                {
                    Filtro[0]["ANOANT1"] = V[1];
                    Filtro[0]["ANOACANT1"] = V[3];
                    Filtro[0]["ANOANT1TOT"] = V[5];
                }
            }
            else
            {
                DataRow DrEntregar = Dt1.NewRow();
                DrEntregar["CODIGO"] = Convert.ToInt32(Dt.Rows[i]["PCTCODI"].ToString());
                DrEntregar["TIPO"] = Convert.ToInt32(Dt.Rows[i]["PCTTIPO"].ToString());
                DrEntregar["NOMBRE"] = Dt.Rows[i]["PCTNOMB"].ToString();
                //--Saco nombre de cuenta madre
                Filtro = DtPl.Select("PCTCODI=" + Dt.Rows[i]["PCTCODI"].ToString().Substring(0, 4) + "000");
                if (Filtro.Length > 0)
                    DrEntregar["FAM"] = Dt.Rows[i]["PCTCODI"].ToString().Substring(0, 4) + " "
                        + Filtro[0]["PCTNOMB"].ToString().Trim();
                else
                    DrEntregar["FAM"] ="NO EXISTE";
                DrEntregar["ANOANT"] = 0;
                DrEntregar["ANOACANT"] = 0;
                DrEntregar["ANOANT1"] = 0;
                DrEntregar["ANOACANT1"] = 0;
                switch (Cual)
                {
                    case 0:
                        DrEntregar["PPTOMES"] = V[0];
                        DrEntregar["REALMES"] = V[1];
                        DrEntregar["VARMES"] = V[0] - V[1];
                        // The percentage is left at 0 when either figure is 0, which also avoids
                        // dividing by a zero budget.
                        if (V[0] == 0 || V[1] == 0)
                            DrEntregar["PORMES"] = 0;
                        else
                            DrEntregar["PORMES"] = (V[0] - V[1]) / Convert.ToDouble(V[0]) * 100;
                        DrEntregar["PPTOACU"] = V[2];
                        DrEntregar["REALACU"] = V[3];
                        DrEntregar["VARACU"] = V[2] - V[3];
                        DrEntregar["PPTOTOTAL"] = V[4];
                        DrEntregar["REALANO"] = V[5];
                        if (V[2] == 0 || V[3] == 0)
                            DrEntregar["PORACU"] = 0;
                        else
                            DrEntregar["PORACU"] = (V[2] - V[3]) / Convert.ToDouble(V[2]) * 100;
                        break;
                    case 1:
                        DrEntregar["ANOANT"] = V[1];
                        DrEntregar["ANOACANT"] = V[3];
                        DrEntregar["ANOANTTOT"] = V[5];
                        break;
                    case 2:
                        DrEntregar["ANOANT1"] = V[1];
                        DrEntregar["ANOACANT1"] = V[3];
                        DrEntregar["ANOANT1TOT"] = V[5];
                        break;
                }
                // Current-year rows are always added; earlier-year rows only when one of their
                // three figures is non-zero.
                if (Cual == 0)
                    Dt1.Rows.Add(DrEntregar);
                else
                {
                    if (V[1] != 0 || V[3] != 0 || V[5] != 0)
                        Dt1.Rows.Add(DrEntregar);
                }
            }
        }
        #endregion
        #region Cuadro Finciero
        public DataSet CuadroFinanciero(bool Dbf, int[] Plazos)
        {
            DataSet DtApc = new DataSet();
            DataTable DtSaldoApc = new DataTable();
            DataTable DtTotalesApc = new DataTable();
            DataTable DtTotCli = new DataTable();
            DataTable DtIndice = new DataTable();
            DataTable DtSaldoCli = new DataTable();
            DataTable DtMorVen = new DataTable();
            DataTable DtRutNom = new DataTable();
            CreaTablas(ref DtSaldoApc);
            CreaTablas(ref DtTotalesApc);
            CreaTablas(ref DtTotCli);
            CreaTablas(ref DtIndice);
            CreaTablas(ref DtSaldoCli);
            CreaTablas(ref DtMorVen);
            CreaTablas(ref DtRutNom);
            DtRutNom.Columns.Remove("CODIGO");
            ClassPlanCuentas Plc = new ClassPlanCuentas(Dbf);
            Plc.Recupera(false, "");
            DataTable DtCuentas = new DataTable();
            DateTime DesdeDt=new DateTime(2000,1,1);
            int[] MatCampos = new int[4], Aux1 = new int[4];
            long[] MatOpe = new long[7],Aux2=new long[7];
            long[][] MatMora=new long[10][];
            for (int i = 0; i < 10; i++)
                MatMora[i] = new long[5];
            return DtApc;
        }
        /// <summary>
        /// Adds nine columns to the table passed in: CODIGO, CUENTA, MORA1, MORA2, VENC1-VENC4 and
        /// TOT. Calling it twice on the same table throws DuplicateNameException.
        /// </summary>
        private void CreaTablas(ref DataTable Tabla)
        {
            Tabla.Columns.Add("CODIGO", typeof(int));
            Tabla.Columns.Add("CUENTA", typeof(string));
            Tabla.Columns.Add("MORA1", typeof(Int64));
            Tabla.Columns.Add("MORA2", typeof(Int64));
            Tabla.Columns.Add("VENC1", typeof(Int64));
            Tabla.Columns.Add("VENC2", typeof(Int64));
            Tabla.Columns.Add("VENC3", typeof(Int64));
            Tabla.Columns.Add("VENC4", typeof(Int64));
            Tabla.Columns.Add("TOT", typeof(Int64));
        }
        #endregion
        #region rentabilización Cc
        /// <summary>
        /// Builds results per cost center. When Resumido is false, "Por Mes" holds one row per cost
        /// center and account with monthly amounts and TOTALES; when Resumido is true, it holds one
        /// row per cost center. "Resumen" holds Ingresos, Gastos, Resultado and Porc per center.
        /// Only accounts of type 2 and above are used, months after MesH stay 0, and a TOTALES row
        /// summing every month column closes "Por Mes".
        /// </summary>
        public DataSet ResulPorCc(bool Resumido,bool Dbf)
        {
            DataSet Ds = new DataSet();
            StringBuilder Consul = new StringBuilder();
            ClassPlanCuentas PlaCta = new ClassPlanCuentas(Dbf);
            DataTable DtPlc = PlaCta.RecuperaDt(Dbf);
            ClassCcosto cCosto = new ClassCcosto();
            DataTable DtCc = cCosto.RecuperaToda(Dbf);
            DataTable DtGen = new DataTable();
            Subruti SubRut = new Subruti();
            DataRow[] dr;
            DataRow drTemp;
            long[] MatOpe = new long[14];
            string NombCta = "";
            DataTable DtTmp = new DataTable();
            ClassBaseDatos cBD = new ClassBaseDatos();
            DataTable DtPorCc = new DataTable();
            DtPorCc.Columns.Add("Cc", typeof(int));
            DtPorCc.Columns.Add("Nombre", typeof(string));
            DtPorCc.Columns.Add("Ingresos",typeof(long));
            DtPorCc.Columns.Add("Gastos", typeof(long));
            DtPorCc.Columns.Add("Resultado", typeof(long));
            DtPorCc.Columns.Add("Porc", typeof(double));
            // The detailed layout starts with CC, CUENTA, TIPO and NOMBRE, the summarized one with
            // CODIGO and DESCRIPCION. Both then carry TOTALES and twelve month columns, which the
            // Rows.Add calls fill by position.
            if (!Resumido)
            {
                DtGen.Columns.Add("CC", typeof(int));
                DtGen.Columns.Add("CUENTA", typeof(int));
                DtGen.Columns.Add("TIPO", typeof(int));
                DtGen.Columns.Add("NOMBRE", typeof(string));
                DtGen.Columns.Add("TOTALES", typeof(Int64));
                DtGen.Columns.Add("ENERO", typeof(Int64));
                DtGen.Columns.Add("FEBRERO", typeof(Int64));
                DtGen.Columns.Add("MARZO", typeof(Int64));
                DtGen.Columns.Add("ABRIL", typeof(Int64));
                DtGen.Columns.Add("MAYO", typeof(Int64));
                DtGen.Columns.Add("JUNIO", typeof(Int64));
                DtGen.Columns.Add("JULIO", typeof(Int64));
                DtGen.Columns.Add("AGOSTO", typeof(Int64));
                DtGen.Columns.Add("SEPTIEMBRE", typeof(Int64));
                DtGen.Columns.Add("OCTUBRE", typeof(Int64));
                DtGen.Columns.Add("NOVIEMBRE", typeof(Int64));
                DtGen.Columns.Add("DICIEMBRE", typeof(Int64));
            }
            else
            {
                DtGen.Columns.Add("CODIGO", typeof(int));
                DtGen.Columns.Add("DESCRIPCION", typeof(string));
                DtGen.Columns.Add("TOTALES", typeof(Int64));
                for (int i = 1; i <= 12; i++)
                    DtGen.Columns.Add(SubRut.Mespal(i), typeof(Int64));
            }
            if (Dbf)
            {
                if (Resumido)
                {
                    // The summarized DBF query reads only code, type, name, PCTDEBE and
                    // PCTHA01..PCTHA12; i = 3, for example, appends ",PCTHA03". Sorting by PCTDEBE
                    // keeps each cost center's rows together for the control break below.
                    Consul.Append("SELECT PCTCODI,PCTTIPO,PCTNOMB,PCTDEBE ");
                    for (int i = 1; i <= 12; i++)
                        Consul.Append(",PCTHA" + i.ToString().PadLeft(2, '0'));
                    Consul.Append(" FROM PTO" + ClassParametros.CodigoCliente.ToString() +
                        Año.Trim().Substring(2) + " ");
                    Consul.Append(" ORDER BY PCTDEBE,PCTCODI");
                }
                else
                {
                    Consul.Append("SELECT * FROM  ");
                    Consul.Append(" PTO" + ClassParametros.CodigoCliente.ToString() +
                    Año.Trim().Substring(2) + " ");
                    Consul.Append(" ORDER BY PCTDEBE,PCTCODI");
                }
                DataTable DtOri = SubRut.Tabla(Consul, ClassParametros.ConexionCliente);
                for (int i = 0; i < DtOri.Rows.Count; i++)
                {
                    // Type and name come from the plan. Codes missing there get type 0 and "no
                    // existe", which the next loop removes.
                    dr = DtPlc.Select("PCTCODI=" + DtOri.Rows[i]["PCTCODI"]);
                    if (dr.Length > 0)
                    {
                            DtOri.Rows[i]["PCTTIPO"] =Convert.ToInt32( dr[0]["PCTTIPO"].ToString());
                            DtOri.Rows[i]["PCTNOMB"] = dr[0]["PCTNOMB"].ToString();
                    }
                    else
                    {
                            DtOri.Rows[i]["PCTTIPO"] = 0;
                            DtOri.Rows[i]["PCTNOMB"] = "no existe";
                    }
                }
                // Rows of types 0 and 1 are deleted and AcceptChanges finalizes the removal, so
                // the later loops see only types 2 and above.
                for (int i = 0; i < DtOri.Rows.Count; i++)
                    if (Convert.ToInt32(DtOri.Rows[i]["PCTTIPO"].ToString()) > 1)
                    { }
                    else
                        DtOri.Rows[i].Delete();
                DtOri.AcceptChanges();
                if (!Resumido)
                {
                    for (int i = 0; i < DtOri.Rows.Count; i++)
                    {
                        MatOpe = new long[14];
                        // Detailed DBF: the monthly value is PCTHA, negated for type 2, so PCTHA
                        // 300 on a type-2 account gives -300. TOTALES sums months 1 to MesH.
                        for (int k = 1; k <= Convert.ToInt32(MesH); k++)
                        {
                            if (DtOri.Rows[i]["PCTDE" + SubRut.mesp(k)] == DBNull.Value)
                                DtOri.Rows[i]["PCTDE" + SubRut.mesp(k)] = 0;
                            if (DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)] == DBNull.Value)
                                DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)] = 0;
                            MatOpe[k] += Convert.ToInt64(DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)].ToString()) *
                                (Convert.ToInt32(DtOri.Rows[i]["PCTTIPO"]) == 2 ? -1 : 1);//--PCTHA es lo real, PCTDE el ppto
                            MatOpe[0] += MatOpe[k];
                        }

                        drTemp = DtGen.NewRow();
                        if (DtOri.Rows[i]["PCTDEBE"] == DBNull.Value)
                            DtOri.Rows[i]["PCTDEBE"] = 0;
                        // PCTDEBE serves as the cost center key in the PTO file; a null becomes 0.
                        drTemp["CC"] = Convert.ToInt32(DtOri.Rows[i]["PCTDEBE"].ToString());
                        drTemp["CUENTA"] = Convert.ToInt32(DtOri.Rows[i]["PCTCODI"].ToString());
                        drTemp["NOMBRE"] = DtOri.Rows[i]["PCTNOMB"].ToString();
                        drTemp["TIPO"] = Convert.ToInt32(DtOri.Rows[i]["PCTTIPO"].ToString());
                        drTemp["TOTALES"] = MatOpe[0];
                        for (int k = 1; k <= 12; k++)
                            drTemp[SubRut.mespal(k)] = MatOpe[k];
                        DtGen.Rows.Add(drTemp);
                    }
                }
                else //--Si es resumido
                {
                    // Control break on PCTDEBE. Amounts accumulate while the center stays the
                    // same. On a change, the previous center's row is written with its COSNOMB
                    // name, or "No Existe"; the totals are cleared and this row starts the next
                    // group. The last group is written after the loop.
                    int TotalCc = DtOri.Rows.Count > 0 ? Convert.ToInt32(DtOri.Rows[0]["PCTDEBE"]) : 0;
                    MatOpe = new long[14];
                    for (int i = 0; i < DtOri.Rows.Count; i++)
                    {
                        if (Convert.ToInt32(DtOri.Rows[i]["PCTTIPO"].ToString()) >= 2)
                        {
                            if (TotalCc == Convert.ToInt32(DtOri.Rows[i]["PCTDEBE"]))
                            {
                                for (int k = 1; k <= Convert.ToInt32(MesH); k++)
                                {
                                    if (!(DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)] == DBNull.Value))
                                    {
                                        if (Convert.ToInt32(DtOri.Rows[i]["PCTTIPO"]) == 2)
                                            MatOpe[k] -= Convert.ToInt64(DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)]);
                                        else
                                            MatOpe[k] += Convert.ToInt64(DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)]);
                                    }
                                }
                            }
                            else
                            {
                                for (int k = 1; k <= 12; k++)
                                    MatOpe[0] += MatOpe[k];
                                dr = DtCc.Select("COSCODI=" + TotalCc.ToString());
                                NombCta = "No Existe";
                                if (dr.Length > 0)
                                    NombCta = dr[0]["COSNOMB"].ToString();
                                DtGen.Rows.Add(TotalCc,NombCta, MatOpe[0],MatOpe[1],MatOpe[2],MatOpe[3],
                                    MatOpe[4],MatOpe[5],MatOpe[6],MatOpe[7],MatOpe[8],MatOpe[9],
                                    MatOpe[10],MatOpe[11],MatOpe[12]);
                                for (int k = 0; k <= 12; k++)
                                    MatOpe[k] = 0;
                                for (int k = 1; k <= Convert.ToInt32(MesH); k++)
                                {
                                    if (!(DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)] == DBNull.Value))
                                    {
                                        if (Convert.ToInt32(DtOri.Rows[i]["PCTTIPO"]) == 2)
                                            MatOpe[k] -= Convert.ToInt64(DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)]);
                                        else
                                            MatOpe[k] += Convert.ToInt64(DtOri.Rows[i]["PCTHA" + SubRut.mesp(k)]);
                                    }
                                }
                                TotalCc = Convert.ToInt32(DtOri.Rows[i]["PCTDEBE"]);
                            }
                        }
                    }
                    //--Para último grabar
                    for (int k = 1; k <= 12; k++)
                        MatOpe[0] += MatOpe[k];
                    dr = DtCc.Select("COSCODI=" + TotalCc.ToString());
                    if (dr.Length > 0)
                        NombCta = dr[0]["COSNOMB"].ToString();
                    DtGen.Rows.Add(TotalCc, NombCta, MatOpe[0], MatOpe[1], MatOpe[2], MatOpe[3],
                                    MatOpe[4], MatOpe[5], MatOpe[6], MatOpe[7], MatOpe[8], MatOpe[9],
                                    MatOpe[10], MatOpe[11], MatOpe[12]);
                    //--fin grabar
                }
                // Resumen per center, from PCTHA over months 1..MesH: type "2" adds to Gastos and
                // other types add to Ingresos.
                for (int i = 0; i < DtOri.Rows.Count; i++)//--resumen: lo real de gastos e ingresos esta en PCTHA
                {
                    dr = DtPorCc.Select("Cc=" + DtOri.Rows[i]["PCTDEBE"].ToString());
                    // A center seen for the first time is added with an empty name and zero totals
                    // before its amounts are added.
                    drTemp = dr.Length > 0 ? dr[0] : DtPorCc.Rows.Add(DtOri.Rows[i]["PCTDEBE"], "", 0, 0);
                    NombCta = DtOri.Rows[i]["PCTTIPO"].ToString() == "2" ? "Gastos" : "Ingresos";
                    for (int j = 1; j <= Convert.ToInt32(MesH); j++)
                    {
                        Int64.TryParse(DtOri.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString(), out MatOpe[13]);
                        drTemp[NombCta] = Convert.ToInt64(drTemp[NombCta]) + MatOpe[13];
                    }
                }
            }
            else //--NO DBF
            {
                // SQL: reads PCTSALDOS of the client and year, ordered by cost center and code,
                // which is the order the control break relies on.
                Consul=new StringBuilder("SELECT * FROM PCTSALDOS WHERE PctEmpresa="+ClassParametros.RutCliente.ToString());
                Consul.Append(" AND PctAño=" + Año.ToString());
                Consul.Append(" ORDER BY PCTCCOS,PCTCODI");
                DtTmp=cBD.TablaConFiltro(Consul,"");
                for (int i = 0; i < DtTmp.Rows.Count; i++)
                {
                    dr = DtPlc.Select("PCTCODI=" + DtTmp.Rows[i]["PCTCODI"]);
                    if (dr.Length > 0)
                        DtTmp.Rows[i]["PCTTIPO"] = Convert.ToInt32(dr[0]["PCTTIPO"].ToString());
                    else
                        DtTmp.Rows[i]["PCTTIPO"] = 0;
                }
                for (int i = 0; i < DtTmp.Rows.Count; i++)
                    if (!(Convert.ToInt32(DtTmp.Rows[i]["PCTTIPO"].ToString()) > 1))
                        DtTmp.Rows[i].Delete();
                DtTmp.AcceptChanges();
                if (!Resumido)
                {                    
                    for (int i = 0; i < DtTmp.Rows.Count; i++)
                    {
                        MatOpe = new long[14];
                        for (int k = 1; k <= Convert.ToInt32(MesH); k++)
                        {
                            if (DtTmp.Rows[i]["PCTDE" + SubRut.mesp(k)] == DBNull.Value)
                                DtTmp.Rows[i]["PCTDE" + SubRut.mesp(k)] = 0;
                            if (DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)] == DBNull.Value)
                                DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)] = 0;
                            // Detailed SQL: the monthly value is PCTHA minus PCTDE for every type,
                            // so 500 and 120 give 380. TOTALES is filled by the next loop from
                            // months 1..MesH, and NOMBRE by LlenaCtaCc.
                            MatOpe[k] += Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)].ToString()) -
                                Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(k)].ToString());
                        }
                        drTemp = DtGen.NewRow();
                        if (DtTmp.Rows[i]["PCTCCOS"] == DBNull.Value)
                            DtTmp.Rows[i]["PCTCCOS"] = 0;
                        drTemp["CC"] = Convert.ToInt32(DtTmp.Rows[i]["PCTCCOS"].ToString());
                        drTemp["CUENTA"] = Convert.ToInt32(DtTmp.Rows[i]["PCTCODI"].ToString());
                        drTemp["NOMBRE"] = "";
                        drTemp["TIPO"] = Convert.ToInt32(DtTmp.Rows[i]["PCTTIPO"].ToString());
                        for (int k = 1; k <= 12; k++)
                            drTemp[SubRut.mespal(k)] = MatOpe[k];
                        DtGen.Rows.Add(drTemp);
                    }
                    for (int i = 0; i < DtGen.Rows.Count; i++)
                    {
                        MatOpe[0] = 0;
                        for (int k = 1; k <= Convert.ToInt32(MesH); k++)
                            MatOpe[0] += Convert.ToInt64(DtGen.Rows[i][SubRut.Mespal(k)].ToString());
                        DtGen.Rows[i]["TOTALES"] = MatOpe[0];
                    }
                    cBD.LlenaCtaCc(ref DtGen,"CUENTA","NOMBRE",true);
                }
                else //--Si es resumido
                {
                   // Same control break as the DBF branch, on PCTCCOS, using PCTHA minus PCTDE per
                   // month and names from CcNombre looked up by CcCodigo.
                   int TotalCc = DtTmp.Rows.Count > 0 ? Convert.ToInt32(DtTmp.Rows[0]["PCTCCOS"]) : 0;
                    MatOpe = new long[14];
                    for (int i = 0; i < DtTmp.Rows.Count; i++)
                    {
                        if (Convert.ToInt32(DtTmp.Rows[i]["PCTTIPO"].ToString()) >= 2)
                        {
                            if (TotalCc == Convert.ToInt32(DtTmp.Rows[i]["PCTCCOS"]))
                            {
                                for (int k = 1; k <= Convert.ToInt32(MesH); k++)
                                {
                                    if (!(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)] == DBNull.Value))
                                    {
                                        if (Convert.ToInt32(DtTmp.Rows[i]["PCTTIPO"]) == 2)
                                            MatOpe[k] += Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)]) -Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(k)]);
                                        else
                                            MatOpe[k] += Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)]) - Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(k)]);
                                    }
                                }
                            }
                            else
                            {
                                for (int k = 1; k <= 12; k++)
                                    MatOpe[0] += MatOpe[k];
                                dr = DtCc.Select("CcCodigo=" + TotalCc.ToString());
                                NombCta = "No Existe";
                                if (dr.Length > 0)
                                    NombCta = dr[0]["CcNombre"].ToString();
                                DtGen.Rows.Add(TotalCc, NombCta, MatOpe[0], MatOpe[1], MatOpe[2], MatOpe[3],
                                    MatOpe[4], MatOpe[5], MatOpe[6], MatOpe[7], MatOpe[8], MatOpe[9],
                                    MatOpe[10], MatOpe[11], MatOpe[12]);
                                for (int k = 0; k <= 12; k++)
                                    MatOpe[k] = 0;
                                for (int k = 1; k <= Convert.ToInt32(MesH); k++)
                                {
                                        if (Convert.ToInt32(DtTmp.Rows[i]["PCTTIPO"]) == 2)
                                            MatOpe[k] +=  Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)])-Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(k)]);
                                        else
                                            MatOpe[k] += Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(k)]) - Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(k)]);
                                }
                                TotalCc = Convert.ToInt32(DtTmp.Rows[i]["PCTCCOS"]);
                            }
                        }
                    }
                    //--Para último grabar
                    for (int k = 1; k <= 12; k++)
                        MatOpe[0] += MatOpe[k];
                    dr = DtCc.Select("CcCodigo=" + TotalCc.ToString());
                    if (dr.Length > 0)
                        NombCta = dr[0]["CcNombre"].ToString();
                    DtGen.Rows.Add(TotalCc, NombCta, MatOpe[0], MatOpe[1], MatOpe[2], MatOpe[3],
                                    MatOpe[4], MatOpe[5], MatOpe[6], MatOpe[7], MatOpe[8], MatOpe[9],
                                    MatOpe[10], MatOpe[11], MatOpe[12]);
                    //--fin grabar                   
                }
                // Resumen per center over months 1..MesH: type "2" adds PCTDE minus PCTHA to
                // Gastos, and other types add PCTHA minus PCTDE to Ingresos.
                for (int i = 0; i < DtTmp.Rows.Count; i++)
                {
                    MatOpe[0] = 0; MatOpe[1] = 0;
                    dr = DtPorCc.Select("Cc=" + DtTmp.Rows[i]["PCTCCOS"].ToString());
                    if (dr.Length == 0)
                    {
                        drTemp = DtPorCc.NewRow();
                        drTemp["Cc"] = DtTmp.Rows[i]["PCTCCOS"].ToString();
                        for (int j = 1; j <= Convert.ToInt32(MesH); j++)
                        {
                            if (DtTmp.Rows[i]["PCTTIPO"].ToString() == "2")
                                MatOpe[0] += (Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString()) -
                                Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString()));
                            else
                                MatOpe[1] += (Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString()) -
                                Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString()));
                        }
                        drTemp["Gastos"] = MatOpe[0];
                        drTemp["Ingresos"] = MatOpe[1];
                        DtPorCc.Rows.Add(drTemp);
                    }
                    else
                    {
                        for (int j = 1; j <= Convert.ToInt32(MesH); j++)
                        {
                            if (DtTmp.Rows[i]["PCTTIPO"].ToString() == "2")
                                dr[0]["Gastos"] = Convert.ToInt64(dr[0]["Gastos"].ToString()) +
                                    (Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString()) -
                                Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString()));
                            else
                                dr[0]["Ingresos"] = Convert.ToInt64(dr[0]["Ingresos"].ToString()) +
                                    (Convert.ToInt64(DtTmp.Rows[i]["PCTHA" + SubRut.mesp(j)].ToString()) -
                                Convert.ToInt64(DtTmp.Rows[i]["PCTDE" + SubRut.mesp(j)].ToString()));
                        }
                    }
                }
            }
            // Resultado = Ingresos - Gastos, and Porc = Gastos / Ingresos * 100 when both are
            // non-zero: 1000 and 250 give 750 and 25. Otherwise Porc stays null.
            for (int i = 0; i < DtPorCc.Rows.Count; i++)
            {
                MatOpe[0] = 0; MatOpe[1] = 0;
                Int64.TryParse(DtPorCc.Rows[i]["Ingresos"].ToString(), out MatOpe[0]);
                Int64.TryParse(DtPorCc.Rows[i]["Gastos"].ToString(), out MatOpe[1]);
                DtPorCc.Rows[i]["Resultado"] = MatOpe[0] - MatOpe[1];
                if (MatOpe[0]!=0 &&MatOpe[1]!=0)
                    DtPorCc.Rows[i]["Porc"] = (double)MatOpe[1] / (double)MatOpe[0] * 100;
            }
            // Center names go into Nombre through LlenaCtaCc for the chosen source.
            cBD.LlenaCtaCc(ref DtPorCc, "Cc", "Nombre",false, Dbf);
            //--Calcular totales
            for (int k = 1; k <= 12; k++)
                Int64.TryParse(DtGen.Compute("SUM(" + SubRut.Mespal(k) + ")", "").ToString(), out MatOpe[k]);
            // Totals come from Compute SUM on each month column and on TOTALES; an empty table
            // yields DBNull, which TryParse turns into 0.
            Int64.TryParse(DtGen.Compute("SUM(TOTALES)", "").ToString(), out MatOpe[0]);
            // The TOTALES row puts 0 in the leading key columns to fit each layout: one for the
            // summarized layout, and three (CC, CUENTA, TIPO) for the detailed one.
            if (Resumido)
                DtGen.Rows.Add(0, "TOTALES", MatOpe[0], MatOpe[1], MatOpe[2], MatOpe[3],
                                MatOpe[4], MatOpe[5], MatOpe[6], MatOpe[7], MatOpe[8], MatOpe[9],
                                MatOpe[10], MatOpe[11], MatOpe[12]);
            else
                DtGen.Rows.Add(0, 0, 0, "TOTALES", MatOpe[0], MatOpe[1], MatOpe[2], MatOpe[3],
                                MatOpe[4], MatOpe[5], MatOpe[6], MatOpe[7], MatOpe[8], MatOpe[9],
                                MatOpe[10], MatOpe[11], MatOpe[12]);
            DtGen.TableName ="Por Mes";
            DtPorCc.TableName = "Resumen";
            Ds.Tables.Add(DtGen);
            Ds.Tables.Add(DtPorCc);
            return Ds;
        }
        #endregion
    }
}
