/*
 * Keeps, per year and month, a row of thirteen numeric values (Mes01..Mes13) in table Cm, or reads
 * them from the CORMONET table over the DBF connection when DBF is set. Values come in from an
 * Excel sheet (TraspasaSii), from an edit grid (Graba) or through the Mes fields. Each save first
 * calls ExisteRegistro, which sets the shared Were and InsUpd strings that SqlGraba then reads.
 * Recupera and RecupDbf load a whole year into DtCmAño or DtDbf, and Recupera also builds the
 * Factores matrix. RecupFactor and its wrappers pick one value by month and value column, while
 * TablaDtg and Graba transpose between stored rows and the grid layout.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Zallelio
{
    class ClassCorMon
    {
        /// <summary>
        /// Ano and Mes together identify one stored row; were() builds the WHERE filter from them,
        /// so both must be set before saving or deleting.
        /// </summary>
        private int Ano;
        private int Mes;
        /// <summary>
        /// Mes01..Mes12 hold the row's twelve values and Mes13 a thirteenth one; TraspasaSii fills
        /// Mes13 from the "Capital Inicial" line and TablaDtg shows it in grid row Cod 0.
        /// </summary>
        private double Mes01;
        private double Mes02;
        private double Mes03;
        private double Mes04;
        private double Mes05;
        private double Mes06;
        private double Mes07;
        private double Mes08;
        private double Mes09;
        private double Mes10;
        private double Mes11;
        private double Mes12;
        private double Mes13;
        /// <summary>
        /// Filled by Recupera as [stored Mes, value column], sized 13 by 14: rows 0..12 and columns
        /// 1..13 carry data; column 0 stays zero, and row 0 does too unless a stored Mes is 0.
        /// </summary>
        private double[,] Factores;
        private DataTable DtCm;
        /// <summary>
        /// Last year loaded by Recupera from either source; TablaDtg and the non-DBF branch of
        /// RecupFactor read from it.
        /// </summary>
        private DataTable DtCmAño;
        /// <summary>
        /// Set by RecupDbf to its reshaped result with columns Ano, Mes and Mes01..Mes13;
        /// LlenaClaseDbf reads only its first row.
        /// </summary>
        private DataTable DtDbf;
        /// <summary>
        /// Grid layout built by TablaDtg and read back by Graba: rows Cod 0..12, columns
        /// Mes01..Mes12.
        /// </summary>
        private DataTable DtGrid;
        public int Ano_
        {
            get { return Ano; }
            set { Ano = value; }
        }
        public int Mes_
        {
            get { return Mes; }
            set { Mes = value; }
        }
        public double Mes01_
        {
            get { return Mes01; }
            set { Mes01 = value; }
        }
        public double Mes02_
        {
            get { return Mes02; }
            set { Mes02 = value; }
        }
        public double Mes03_
        {
            get { return Mes03; }
            set { Mes03 = value; }
        }
        public double Mes04_
        {
            get { return Mes04; }
            set { Mes04 = value; }
        }
        public double Mes05_
        {
            get { return Mes05; }
            set { Mes05 = value; }
        }
        public double Mes06_
        {
            get { return Mes06; }
            set { Mes06 = value; }
        }
        public double Mes07_
        {
            get { return Mes07; }
            set { Mes07 = value; }
        }
        public double Mes08_
        {
            get { return Mes08; }
            set { Mes08 = value; }
        }
        public double Mes09_
        {
            get { return Mes09; }
            set { Mes09 = value; }
        }
        public double Mes10_
        {
            get { return Mes10; }
            set { Mes10 = value; }
        }
        public double Mes11_
        {
            get { return Mes11; }
            set { Mes11 = value; }
        }
        public double Mes12_
        {
            get { return Mes12; }
            set { Mes12 = value; }
        }
        public double Mes13_
        {
            get { return Mes13; }
            set { Mes13 = value; }
        }
        private string Tabla = "Cm";
        /// <summary>
        /// Were and InsUpd are scratch state shared between ExisteRegistro, were and the save
        /// calls; every save recomputes them, so they reflect only the last operation.
        /// </summary>
        private string Were;
        private string InsUpd;
        /// <summary>
        /// Chooses the source for reads: true reads CORMONET, false reads Cm. Saves and deletes go
        /// to Cm in both cases.
        /// </summary>
        private bool DBF = true;

        public bool DBF_
        {
            get { return DBF; }
            set { DBF = value; }
        }

        public DataTable DtCm_
        {
            get { return DtCm; }
            set { DtCm = value; }
        }

        public DataTable DtCmAño_
        {
            get { return DtCmAño; }
            set { DtCmAño = value; }
        }

        public DataTable DtGrid_
        {
            get { return DtGrid; }
            set { DtGrid = value; }
        }

        public DataTable DtDbf_
        {
            get { return DtDbf; }
            set { DtDbf = value; }
        }

        public double[,] Factores_
        {
            get { return Factores; }
            set { Factores = value; }
        }

        /// <summary>
        /// The flag picks the read source for LlenaClase, Recupera and RecupFactor.
        /// </summary>
        public ClassCorMon(bool Dbf)
        {
            DBF = Dbf;
        }
        /// <summary>
        /// Only the DBF path loads anything: it fills DtDbf for the current Ano but does not copy
        /// into the Mes fields, which LlenaClaseDbf does. With DBF false this does nothing.
        /// </summary>
        public void LlenaClase()
        {
            if (DBF)
            {
                RecupDbf();
            }
        }

        /// <summary>
        /// Imports a sheet whose rows are labelled in column "Mes" with a month name or "Capital
        /// Inicial" and whose columns Ene..Dic hold values. Each sheet column becomes one saved
        /// row: column Mar gives Mes=3, whose Mes01..Mes12 come from the Enero..Diciembre lines and
        /// Mes13 from the Capital Inicial line. Ano must be set beforehand.
        /// </summary>
        public void TraspasaSii(string Archivo, string Hoja)
        {
            Subruti ClaseSub = new Subruti();
            DataTable DtExcel;
            DtExcel = ClaseSub.RecuperaHojaExcel(Archivo, Hoja);

            // The order of Cols fixes Mes, since index n gives Mes=n+1. In Meses, index 0 is the
            // non-month line and is routed to slot 13.
            string[] Cols = new String[]{"Ene","Feb","Mar","Abr","May","Jun","Jul","Ago","Sep","Oct","Nov","Dic"};
            string[] Meses = new String[] { "Capital Inicial","Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };

            ClaseSub.LlenaCeroNulo(Cols,0, ref DtExcel, true);
            int IndexMes=0;
            double DCmp=0;
            double[] Valores = new double[13+1];
            for (int n = 0; n < Cols.Length; n++)
            {
                Mes = n + 1;
                // A fresh array per column, so a label missing from the sheet saves 0 rather than
                // the previous column's value.
                Valores = new double[13 + 1];
                for (int Colm = 0; Colm < DtExcel.Rows.Count; Colm++)
                {
                    // Labels match after Trim and case-sensitively; lines with any other label are
                    // skipped, and a repeated label keeps the last line's value.
                    IndexMes = Array.IndexOf(Meses, DtExcel.Rows[Colm]["Mes"].ToString().Trim());
                    if (IndexMes >= 0)
                    {
                        // Text that does not parse leaves DCmp at 0.
                        double.TryParse(DtExcel.Rows[Colm][Cols[n]].ToString(), out DCmp);
                        if (IndexMes == 0)
                            Valores[13] = DCmp;
                        else
                            Valores[IndexMes] = DCmp;
                    }
                }
                Mes01 = Valores[1];
                Mes02 = Valores[2];
                Mes03 = Valores[3];
                Mes04 = Valores[4];
                Mes05 = Valores[5];
                Mes06 = Valores[6];
                Mes07 = Valores[7];
                Mes08 = Valores[8];
                Mes09 = Valores[9];
                Mes10 = Valores[10];
                Mes11 = Valores[11];
                Mes12 = Valores[12];
                Mes13 = Valores[13];
                // Writes immediately, one row per column, so columns handled before a failing save
                // are already stored.
                GrabaLinea();
            }
        }

        /// <summary>
        /// Copies the first row of DtDbf (set by RecupDbf) into Mes01..Mes13; with no rows the
        /// fields keep their previous values. The names built with mesp must match the Mes01..Mes13
        /// columns RecupDbf creates. Ano and Mes are not touched.
        /// </summary>
        public void LlenaClaseDbf()
        {
            Subruti ClaseSusb = new Subruti();
            double[] Valores = new double[13];
            if (DtDbf.Rows.Count > 0)
            {
                Valores = new double[14];
                for (int n = 1; n <= 13; n++)
                {
                    double.TryParse(DtDbf.Rows[0]["Mes"+ClaseSusb.mesp(n)].ToString(), out Valores[n]);
                }
                Mes01 = Valores[1];
                Mes02 = Valores[2];
                Mes03 = Valores[3];
                Mes04 = Valores[4];
                Mes05 = Valores[5];
                Mes06 = Valores[6];
                Mes07 = Valores[7];
                Mes08 = Valores[8];
                Mes09 = Valores[9];
                Mes10 = Valores[10];
                Mes11 = Valores[11];
                Mes12 = Valores[12];
                Mes13 = Valores[13];
            }
        }
        /// <summary>
        /// Returns one line per stored column, giving its name, its value as text and a type tag
        /// from CampoTipo, in the order Ano, Mes, Mes01..Mes13 (15 lines). SqlGraba turns this into
        /// the statement, so adding a column means adding a line here and enlarging the first
        /// dimension.
        /// </summary>
        private String[,] ISqlStr(String Cual)
        {
            String[,] Arr = new String[1, 0];
            Subruti ClaseSub = new Subruti();
            String[,] SqlStr;

            SqlStr = new string[15, 3];
            SqlStr[0, 0] = "Ano"; SqlStr[0, 1] = Ano.ToString();
            SqlStr[0, 2] = ClaseSub.CampoTipo(Ano.GetType().ToString());
            SqlStr[1, 0] = "Mes"; SqlStr[1, 1] = Mes.ToString();
            SqlStr[1, 2] = ClaseSub.CampoTipo(Mes.GetType().ToString());
            SqlStr[2, 0] = "Mes01"; SqlStr[2, 1] = Mes01.ToString();
            SqlStr[2, 2] = ClaseSub.CampoTipo(Mes01.GetType().ToString());
            SqlStr[3, 0] = "Mes02"; SqlStr[3, 1] = Mes02.ToString();
            SqlStr[3, 2] = ClaseSub.CampoTipo(Mes02.GetType().ToString());
            SqlStr[4, 0] = "Mes03"; SqlStr[4, 1] = Mes03.ToString();
            SqlStr[4, 2] = ClaseSub.CampoTipo(Mes03.GetType().ToString());
            SqlStr[5, 0] = "Mes04"; SqlStr[5, 1] = Mes04.ToString();
            SqlStr[5, 2] = ClaseSub.CampoTipo(Mes04.GetType().ToString());
            SqlStr[6, 0] = "Mes05"; SqlStr[6, 1] = Mes05.ToString();
            SqlStr[6, 2] = ClaseSub.CampoTipo(Mes05.GetType().ToString());
            SqlStr[7, 0] = "Mes06"; SqlStr[7, 1] = Mes06.ToString();
            SqlStr[7, 2] = ClaseSub.CampoTipo(Mes06.GetType().ToString());
            SqlStr[8, 0] = "Mes07"; SqlStr[8, 1] = Mes07.ToString();
            SqlStr[8, 2] = ClaseSub.CampoTipo(Mes07.GetType().ToString());
            SqlStr[9, 0] = "Mes08"; SqlStr[9, 1] = Mes08.ToString();
            SqlStr[9, 2] = ClaseSub.CampoTipo(Mes08.GetType().ToString());
            SqlStr[10, 0] = "Mes09"; SqlStr[10, 1] = Mes09.ToString();
            SqlStr[10, 2] = ClaseSub.CampoTipo(Mes09.GetType().ToString());
            SqlStr[11, 0] = "Mes10"; SqlStr[11, 1] = Mes10.ToString();
            SqlStr[11, 2] = ClaseSub.CampoTipo(Mes10.GetType().ToString());
            SqlStr[12, 0] = "Mes11"; SqlStr[12, 1] = Mes11.ToString();
            SqlStr[12, 2] = ClaseSub.CampoTipo(Mes11.GetType().ToString());
            SqlStr[13, 0] = "Mes12"; SqlStr[13, 1] = Mes12.ToString();
            SqlStr[13, 2] = ClaseSub.CampoTipo(Mes12.GetType().ToString());
            SqlStr[14, 0] = "Mes13"; SqlStr[14, 1] = Mes13.ToString();
            SqlStr[14, 2] = ClaseSub.CampoTipo(Mes13.GetType().ToString());
            Arr = SqlStr;
            return Arr;
        }
        /// <summary>
        /// Saves the current fields as one row. ExisteRegistro must run first because it sets
        /// InsUpd and Were, which SqlGraba reads.
        /// </summary>
        public bool GrabaLinea()
        {
            Boolean Siguarda = true;
            ExisteRegistro();
            Subruti ClaseSub = new Subruti();
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            Siguarda = ClaseBD.Graba(ClaseSub.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Siguarda;
        }
        /// <summary>
        /// Saves the whole of DtGrid back as twelve rows, undoing the transpose in TablaDtg. Grid
        /// row Cod k, column MesXX goes to stored row Mes=XX, field Mes k, and row Cod 0 goes to
        /// field Mes13. Example: Cod 5, column Mes03 holding 1.02 becomes Mes=3, Mes05=1.02. Ano
        /// must be set.
        /// </summary>
        public bool Graba()
        {
            Boolean Siguarda = true; ;
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            Subruti ClaseSub = new Subruti();
            double[,] MatrizCm= new double[13,14];
            Double[] Valores = new Double[13 + 1];
            for (int Cm = 1; Cm <= 12; Cm++)
                for (int XCm = 1; XCm <= 13; XCm++)
                {
                    MatrizCm[Cm, XCm] = 0;
            }
            for (int Cm = 0; Cm < DtGrid.Rows.Count; Cm++)
            {
                Valores = new Double[13 + 1];
                // Cod picks the matrix column, so it must be an integer from 0 to 13 to fit the
                // second dimension of 14.
                double.TryParse(DtGrid.Rows[Cm]["Cod"].ToString(), out Valores[0]);
                if (Valores[0] == 0)
                {
                    for (int XCm = 1; XCm <= 12; XCm++)
                    {
                        double.TryParse(DtGrid.Rows[Cm]["Mes" + ClaseSub.mesp(XCm)].ToString(), out MatrizCm[XCm, 13]);
                    }
                }
                else
                {
                    for (int XCm = 1; XCm <= 12; XCm++)
                    {
                        // The (int) cast drops any fractional part of Cod.
                        double.TryParse(DtGrid.Rows[Cm]["Mes" + ClaseSub.mesp(XCm)].ToString(), out MatrizCm[XCm, (int)Valores[0]]);
                    }
                }

            }
            // All twelve rows are attempted even after a failure; &= leaves the result false if
            // any one of them failed.
            for (int Cm = 1; Cm <= 12; Cm++)
            {
                Mes = Cm;
                Mes01 = MatrizCm[Cm, 1];
                Mes02 = MatrizCm[Cm, 2];
                Mes03 = MatrizCm[Cm, 3];
                Mes04 = MatrizCm[Cm, 4];
                Mes05 = MatrizCm[Cm, 5];
                Mes06 = MatrizCm[Cm, 6];
                Mes07 = MatrizCm[Cm, 7];
                Mes08 = MatrizCm[Cm, 8];
                Mes09 = MatrizCm[Cm, 9];
                Mes10 = MatrizCm[Cm, 10];
                Mes11 = MatrizCm[Cm, 11];
                Mes12 = MatrizCm[Cm, 12];
                Mes13 = MatrizCm[Cm, 13];
                // Recomputed for each month because Mes has changed, which alters both the filter
                // and the insert/update choice.
                ExisteRegistro();
                Siguarda&=ClaseBD.Graba(ClaseSub.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            }
            return Siguarda;
        }
        /// <summary>
        /// Looks for a row with the current Ano and Mes. If there is none it chooses INSERT and
        /// clears Were; otherwise it chooses UPDATE and leaves the Ano and Mes filter in Were.
        /// </summary>
        private String ExisteRegistro()
        {
            were(false, true);
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            if (!ClaseBD.ExisteRegistro("SELECT COUNT(Ano) FROM " + Tabla + Were))
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                were(true, true);
            }
            else
                InsUpd = TipoGrabacion.UPDATE.ToString();
            return InsUpd;
        }
        /// <summary>
        /// Deletes only the row for the current Ano and Mes.
        /// </summary>
        public Boolean Elimina()
        {
            Boolean Siguarda = true;
            Subruti ClaseSub = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            were(false, true);
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            Siguarda = ClaseBD.EliminaRegistro(Tabla, Were);
            return Siguarda;
        }
        /// <summary>
        /// Loads every month of the current Ano from the chosen source into DtCmAño and rebuilds
        /// Factores, indexed by the stored Mes. A Mes outside 0..12 falls outside the 13-row
        /// matrix, a repeated Mes keeps the later row, and unparseable values become 0.
        /// </summary>
        public DataTable Recupera()
        {
            DataTable Dt= new DataTable();
            if (DBF)
                Dt = RecupDbf();
            else
            {
                ClassBaseDatos ClaseBD = new ClassBaseDatos();
                were(false,false);
                Dt = ClaseBD.TablaConFiltro(Tabla, "Select * from " + Tabla + Were);
            }
            DtCmAño = Dt;
            double[,] MatrizCm = new double[13, 14];
            //Lee la tabla

            for (int Cm = 1; Cm <= 12; Cm++)
                for (int XCm = 1; XCm <= 13; XCm++)
                {
                    MatrizCm[Cm, XCm] = 0;
                }
            int Mess = 0;
            for (int Cm = 0; Cm < Dt.Rows.Count; Cm++)
            {
                // Convert.ToInt32 throws on an empty or non-numeric Mes.
                Mess = Convert.ToInt32(Dt.Rows[Cm]["Mes"].ToString());
                double.TryParse(Dt.Rows[Cm]["Mes01"].ToString(), out MatrizCm[Mess, 1]);
                double.TryParse(Dt.Rows[Cm]["Mes02"].ToString(), out MatrizCm[Mess, 2]);
                double.TryParse(Dt.Rows[Cm]["Mes03"].ToString(), out MatrizCm[Mess, 3]);
                double.TryParse(Dt.Rows[Cm]["Mes04"].ToString(), out MatrizCm[Mess, 4]);
                double.TryParse(Dt.Rows[Cm]["Mes05"].ToString(), out MatrizCm[Mess, 5]);
                double.TryParse(Dt.Rows[Cm]["Mes06"].ToString(), out MatrizCm[Mess, 6]);
                double.TryParse(Dt.Rows[Cm]["Mes07"].ToString(), out MatrizCm[Mess, 7]);
                double.TryParse(Dt.Rows[Cm]["Mes08"].ToString(), out MatrizCm[Mess, 8]);
                double.TryParse(Dt.Rows[Cm]["Mes09"].ToString(), out MatrizCm[Mess, 9]);
                double.TryParse(Dt.Rows[Cm]["Mes10"].ToString(), out MatrizCm[Mess, 10]);
                double.TryParse(Dt.Rows[Cm]["Mes11"].ToString(), out MatrizCm[Mess, 11]);
                double.TryParse(Dt.Rows[Cm]["Mes12"].ToString(), out MatrizCm[Mess, 12]);
                double.TryParse(Dt.Rows[Cm]["Mes13"].ToString(), out MatrizCm[Mess, 13]);
            }

            Factores = MatrizCm;
            return Dt;
        }

        /// <summary>
        /// Reads the CORMONET rows for the current Ano over the DBF connection and reshapes them to
        /// the Cm layout: CORANO to Ano, CORMES to Mes, and COMES1..COMES13 to Mes01..Mes13.
        /// </summary>
        public DataTable RecupDbf()
        {
            Subruti ClaseSubruti = new Subruti();
            DataTable Dt;
            DataTable DtRetorno= new DataTable();
            Dt = ClaseSubruti.Tabla("CORMONET", " WHERE CORANO=" + Ano, ClassParametros.ConexionDbf);
            DtRetorno.Columns.Add("Ano", typeof(Int32));
            DtRetorno.Columns.Add("Mes", typeof(Int32));
            DtRetorno.Columns.Add("Mes01", typeof(double));
            DtRetorno.Columns.Add("Mes02", typeof(double));
            DtRetorno.Columns.Add("Mes03", typeof(double));
            DtRetorno.Columns.Add("Mes04", typeof(double));
            DtRetorno.Columns.Add("Mes05", typeof(double));
            DtRetorno.Columns.Add("Mes06", typeof(double));
            DtRetorno.Columns.Add("Mes07", typeof(double));
            DtRetorno.Columns.Add("Mes08", typeof(double));
            DtRetorno.Columns.Add("Mes09", typeof(double));
            DtRetorno.Columns.Add("Mes10", typeof(double));
            DtRetorno.Columns.Add("Mes11", typeof(double));
            DtRetorno.Columns.Add("Mes12", typeof(double));
            DtRetorno.Columns.Add("Mes13", typeof(double));
            String[] Columnas = new string[13];
            for(int n=1; n<=13; n++)
            {
                Columnas[n - 1] = "COMES" + n.ToString();
            }
            ClaseSubruti.LlenaCeroNulo(Columnas, 0, ref Dt, true);
            DataRow DtRow;
            for (int Fila = 0; Fila < Dt.Rows.Count; Fila++)
            {
                DtRow = DtRetorno.NewRow();
                // Text is assigned into typed columns, and the DataRow converts it to Int32 or
                // double.
                DtRow["Ano"] = Dt.Rows[Fila]["CORANO"].ToString();
                DtRow["Mes"] = Dt.Rows[Fila]["CORMES"].ToString();
                for (int n = 1; n <= 13; n++)
                {
                    DtRow["Mes"+ClaseSubruti.mesp(n)] = Dt.Rows[Fila]["COMES"+n.ToString()].ToString();
                }
                DtRetorno.Rows.Add(DtRow);
            }
            DtDbf = DtRetorno;
            return DtRetorno;
        }

        /// <summary>
        /// Returns the thirteen values stored for year Año and month MesB at indexes 1..13. Index 0
        /// is always 0, and every entry is 0 when no such row exists. Each call sets Ano and
        /// reloads the whole year, replacing DtDbf on the DBF path or DtCmAño and Factores
        /// otherwise.
        /// </summary>
        public double [] RecupFactor(String MesB, String Año)
        {
            Subruti ClaseSub = new Subruti();
            double[] Pasar = new double[14];
            DataRow [] Drl;
            if (DBF)
            {
                Ano = Convert.ToInt32(Año);
                RecupDbf();
                // The DBF result is already limited to the year, so only Mes is filtered.
                Drl = DtDbf.Select("Mes=" + MesB);
            }
            else
            {
                Ano = Convert.ToInt32(Año);
                Recupera();
                // Año and MesB are inserted as text into the filter expression, so they must be
                // numeric strings.
                Drl = DtCmAño.Select("Ano=" + Año + " and Mes=" + MesB);
            }

            if (Drl.Length > 0)
            {
                for (int Fila = 1; Fila <= 13; Fila++)
                {
                    double.TryParse(Drl[0]["Mes"+ClaseSub.mesp(Fila)].ToString(), out Pasar[Fila]);
                }
            }
            return Pasar;
        }

        /// <summary>
        /// MesBuscado picks the value column (1..13); index 0 gives 0, and anything outside 0..13
        /// throws.
        /// </summary>
        public double Factor(String Mes, String Ano,String MesBuscado)
        {
            double[] DvFactores = RecupFactor(Mes, Ano);
            return DvFactores[Convert.ToInt32(MesBuscado)];
        }
        /// <summary>
        /// Treats the value as a factor and returns its excess over 1 in percent, so 1.025 gives
        /// 2.5. A missing row gives -100.
        /// </summary>
        public double Porcentaje(String Mes, String Ano, String MesBuscado)
        {
            double[] DvFactores = RecupFactor(Mes, Ano);
            return ((DvFactores[Convert.ToInt32(MesBuscado)]-1)*100);
        }

        /// <summary>
        /// Same excess as a fraction: 1.025 gives 0.025.
        /// </summary>
        public double FactorDecimal(String Mes, String Ano, String MesBuscado)
        {
            double[] DvFactores = RecupFactor(Mes, Ano);
            return DvFactores[Convert.ToInt32(MesBuscado)]-1;
        }
        /// <summary>
        /// Multiplies by the factor, so 1000 with factor 1.025 gives 1025; a missing row gives 0.
        /// </summary>
        public double ValorReajustado(double Valor,String Mes, String Ano, String MesBuscado)
        {
            double Devolver = 0;
            double Factor = this.Factor(Mes, Ano, MesBuscado);
            Devolver= Valor * Factor;
            return Devolver;
        }

        /// <summary>
        /// Limpio true yields an empty filter, which is used for INSERT; otherwise the filter is by
        /// Ano and, when MesB is set, by Mes as well. The numbers are written straight into the SQL
        /// text.
        /// </summary>
        private void were(Boolean Limpio, Boolean MesB)
        {
            StringBuilder SBWere = new StringBuilder("");
            if(!Limpio)
            {
                SBWere.Append(" WHERE Ano="+Ano);
                if (MesB)
                    SBWere.Append(" and Mes=" + Mes);
            }
            Were = SBWere.ToString();
        }
        /// <summary>
        /// Builds the edit grid for the current Ano: thirteen rows, with Cod 0 named Kp and Cod
        /// 1..12 named by mespal, each with twelve zeroed columns Mes01..Mes12. A stored row with
        /// Mes=p fills column Mesp: its value k lands in grid row Cod k, and Mes13 lands in row Cod
        /// 0. The stored Mes must be 1..12 to have a grid column. The result is also kept in DtGrid
        /// for Graba.
        /// </summary>
        public DataTable TablaDtg()
        {
            int MesP = 0;
            Subruti ClaseSub = new Subruti();
            Recupera();
            DataTable DtTemp;
            DtTemp = new DataTable();
            DtTemp.Columns.Add("Cod"    , typeof(int));
            DtTemp.Columns.Add("Nom"    , typeof(string));
            DtTemp.Columns.Add("Mes01"  , typeof(double));
            DtTemp.Columns.Add("Mes02"  , typeof(double));
            DtTemp.Columns.Add("Mes03"  , typeof(double));
            DtTemp.Columns.Add("Mes04"  , typeof(double));
            DtTemp.Columns.Add("Mes05"  , typeof(double));
            DtTemp.Columns.Add("Mes06"  , typeof(double));
            DtTemp.Columns.Add("Mes07"  , typeof(double));
            DtTemp.Columns.Add("Mes08"  , typeof(double));
            DtTemp.Columns.Add("Mes09"  , typeof(double));
            DtTemp.Columns.Add("Mes10"  , typeof(double));
            DtTemp.Columns.Add("Mes11"  , typeof(double));
            DtTemp.Columns.Add("Mes12"  , typeof(double));
            DataRow DrTemp;
            DataRow[] DrCalculo;
            double[] DvCalculo = new double[13];
            for (int Fila = 0; Fila <= 12; Fila++)
            {
                DrTemp = DtTemp.NewRow();
                if (Fila == 0)
                    DrTemp["Nom"] = "Kp";
                else
                    DrTemp["Nom"] = ClaseSub.mespal(Fila);

                DrTemp["Cod"] = Fila;
                for (int Col = 1; Col <= 12; Col++)
                {
                    DrTemp["Mes" + ClaseSub.mesp(Col)] = 0;
                }
                DtTemp.Rows.Add(DrTemp);
            }
            for (int Fila = 0; Fila < DtCmAño.Rows.Count; Fila++)
            {
                DvCalculo = new double[13];
                MesP = Convert.ToInt32(DtCmAño.Rows[Fila]["Mes"].ToString());
                for (int Col = 1; Col <= 13; Col++)
                {
                    // Value 13 has no grid row of its own, so it goes to the Kp row.
                    if(Col==13)
                        DrCalculo = DtTemp.Select("Cod=0");
                    else
                        DrCalculo = DtTemp.Select("Cod=" + ClaseSub.mesp(Col));
                    if (DrCalculo.Length > 0)
                    {
                        DvCalculo[0] = 0;
                        double.TryParse(DtCmAño.Rows[Fila]["Mes" + ClaseSub.mesp(Col)].ToString(), out DvCalculo[0]);
                        DrCalculo[0]["Mes" + ClaseSub.mesp(MesP)] = DvCalculo[0];
                    }
                }
            }
            DtGrid = DtTemp; 
            return DtTemp;
        }
    }
}
