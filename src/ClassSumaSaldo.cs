/*
 * Holds one row of the Fut table in fields and writes it back as an insert or an update. Each row
 * has a four-column key (PctEmpresa, PctAño, PCTCODI, PCTCCOS), PctCliente, and three groups of
 * twelve Int64 columns numbered 01 to 12. LlenaClase fills the fields from a DataTable row, or
 * callers set them through the properties. Graba first calls ExisteRegistro, which counts the rows
 * that match the key clause built by Were and stores INSERT or UPDATE in InsUpd. It then passes
 * the column array from ISqlStr, that mode and the same key clause to Subruti.SqlGraba and runs
 * the resulting statement through ClassBaseDatos.Graba.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassSumaSaldo
    {
        /// <summary>
        /// Table name. It is placed straight after "FROM  " in the existence query and handed to
        /// SqlGraba, so it must be a bare table name.
        /// </summary>
        private string Tabla = "Fut";
        /// <summary>
        /// Written by ISqlStr but not part of the key in Were, and never read by LlenaClase. After
        /// a load it keeps its earlier value, which is 0 on a new instance, unless the caller sets
        /// PctCliente_.
        /// </summary>
        private int PctCliente;
        private int PctEmpresa;
        private int PctAño;
        /// <summary>
        /// PCTCODI and PCTCCOS complete the four-column key that Were uses to locate the row.
        /// </summary>
        private int PCTCODI;
        private int PCTCCOS;
        /// <summary>
        /// First of three groups of twelve Int64 columns (DE, HA, PT, suffixes 01 to 12). ISqlStr
        /// and LlenaClase both list every column by name, so adding or renaming one means editing
        /// the field, the property, the array row and the load line together.
        /// </summary>
        private Int64 PCTDE01;
        private Int64 PCTDE02;
        private Int64 PCTDE03;
        private Int64 PCTDE04;
        private Int64 PCTDE05;
        private Int64 PCTDE06;
        private Int64 PCTDE07;
        private Int64 PCTDE08;
        private Int64 PCTDE09;
        private Int64 PCTDE10;
        private Int64 PCTDE11;
        private Int64 PCTDE12;
        /// <summary>
        /// Second group of twelve Int64 columns. Each one is handled the same way as the DE group.
        /// </summary>
        private Int64 PCTHA01;
        private Int64 PCTHA02;
        private Int64 PCTHA03;
        private Int64 PCTHA04;
        private Int64 PCTHA05;
        private Int64 PCTHA06;
        private Int64 PCTHA07;
        private Int64 PCTHA08;
        private Int64 PCTHA09;
        private Int64 PCTHA10;
        private Int64 PCTHA11;
        private Int64 PCTHA12;
        /// <summary>
        /// Third group of twelve Int64 columns. It is loaded and written in the same way as the
        /// other two groups.
        /// </summary>
        private Int64 PCTPT01;
        private Int64 PCTPT02;
        private Int64 PCTPT03;
        private Int64 PCTPT04;
        private Int64 PCTPT05;
        private Int64 PCTPT06;
        private Int64 PCTPT07;
        private Int64 PCTPT08;
        private Int64 PCTPT09;
        private Int64 PCTPT10;
        private Int64 PCTPT11;
        private Int64 PCTPT12;
        /// <summary>
        /// Write mode, either "INSERT" or "UPDATE", from the TipoGrabacion member name. Only
        /// ExisteRegistro sets it, and Graba calls ExisteRegistro before building the statement.
        /// Until then it is null.
        /// </summary>
        private string InsUpd;

        /// <summary>
        /// Every property below is a plain pass-through to its private field, with no checks.
        /// Setting key values changes which row Were and Graba target.
        /// </summary>
        public int PctCliente_
        {
            set { PctCliente = value; }
            get { return PctCliente; }
        }

        public int PctEmpresa_
        {
            set { PctEmpresa = value; }
            get { return PctEmpresa; }
        }

        public int PctAño_
        {
            set { PctAño = value; }
            get { return PctAño; }
        }

        public int PCTCODI_
        {
            set { PCTCODI = value; }
            get { return PCTCODI; }
        }

        public int PCTCCOS_
        {
            set { PCTCCOS = value; }
            get { return PCTCCOS; }
        }

        public Int64 PCTDE01_
        {
            set { PCTDE01 = value; }
            get { return PCTDE01; }
        }

        public Int64 PCTDE02_
        {
            set { PCTDE02 = value; }
            get { return PCTDE02; }
        }

        public Int64 PCTDE03_
        {
            set { PCTDE03 = value; }
            get { return PCTDE03; }
        }

        public Int64 PCTDE04_
        {
            set { PCTDE04 = value; }
            get { return PCTDE04; }
        }

        public Int64 PCTDE05_
        {
            set { PCTDE05 = value; }
            get { return PCTDE05; }
        }

        public Int64 PCTDE06_
        {
            set { PCTDE06 = value; }
            get { return PCTDE06; }
        }

        public Int64 PCTDE07_
        {
            set { PCTDE07 = value; }
            get { return PCTDE07; }
        }

        public Int64 PCTDE08_
        {
            set { PCTDE08 = value; }
            get { return PCTDE08; }
        }

        public Int64 PCTDE09_
        {
            set { PCTDE09 = value; }
            get { return PCTDE09; }
        }

        public Int64 PCTDE10_
        {
            set { PCTDE10 = value; }
            get { return PCTDE10; }
        }

        public Int64 PCTDE11_
        {
            set { PCTDE11 = value; }
            get { return PCTDE11; }
        }

        public Int64 PCTDE12_
        {
            set { PCTDE12 = value; }
            get { return PCTDE12; }
        }

        public Int64 PCTHA01_
        {
            set { PCTHA01 = value; }
            get { return PCTHA01; }
        }

        public Int64 PCTHA02_
        {
            set { PCTHA02 = value; }
            get { return PCTHA02; }
        }

        public Int64 PCTHA03_
        {
            set { PCTHA03 = value; }
            get { return PCTHA03; }
        }

        public Int64 PCTHA04_
        {
            set { PCTHA04 = value; }
            get { return PCTHA04; }
        }

        public Int64 PCTHA05_
        {
            set { PCTHA05 = value; }
            get { return PCTHA05; }
        }

        public Int64 PCTHA06_
        {
            set { PCTHA06 = value; }
            get { return PCTHA06; }
        }

        public Int64 PCTHA07_
        {
            set { PCTHA07 = value; }
            get { return PCTHA07; }
        }

        public Int64 PCTHA08_
        {
            set { PCTHA08 = value; }
            get { return PCTHA08; }
        }

        public Int64 PCTHA09_
        {
            set { PCTHA09 = value; }
            get { return PCTHA09; }
        }

        public Int64 PCTHA10_
        {
            set { PCTHA10 = value; }
            get { return PCTHA10; }
        }

        public Int64 PCTHA11_
        {
            set { PCTHA11 = value; }
            get { return PCTHA11; }
        }

        public Int64 PCTHA12_
        {
            set { PCTHA12 = value; }
            get { return PCTHA12; }
        }

        public Int64 PCTPT01_
        {
            set { PCTPT01 = value; }
            get { return PCTPT01; }
        }

        public Int64 PCTPT02_
        {
            set { PCTPT02 = value; }
            get { return PCTPT02; }
        }

        public Int64 PCTPT03_
        {
            set { PCTPT03 = value; }
            get { return PCTPT03; }
        }

        public Int64 PCTPT04_
        {
            set { PCTPT04 = value; }
            get { return PCTPT04; }
        }

        public Int64 PCTPT05_
        {
            set { PCTPT05 = value; }
            get { return PCTPT05; }
        }

        public Int64 PCTPT06_
        {
            set { PCTPT06 = value; }
            get { return PCTPT06; }
        }

        public Int64 PCTPT07_
        {
            set { PCTPT07 = value; }
            get { return PCTPT07; }
        }

        public Int64 PCTPT08_
        {
            set { PCTPT08 = value; }
            get { return PCTPT08; }
        }

        public Int64 PCTPT09_
        {
            set { PCTPT09 = value; }
            get { return PCTPT09; }
        }

        public Int64 PCTPT10_
        {
            set { PCTPT10 = value; }
            get { return PCTPT10; }
        }

        public Int64 PCTPT11_
        {
            set { PCTPT11 = value; }
            get { return PCTPT11; }
        }

        public Int64 PCTPT12_
        {
            set { PCTPT12 = value; }
            get { return PCTPT12; }
        }

        /// <summary>
        /// Builds the column list for SqlGraba as a 41 by 3 array. The 41 rows are PctCliente, the
        /// 4 key columns and the 36 Int64 columns. Each row holds the column name, the value
        /// formatted by ToString, and a type tag from Subruti.CampoTipo.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] Vm = new string[1,0];
            Subruti Sb = new Subruti();
            // The type tag comes from GetType().ToString(), so int fields pass "System.Int32" and
            // Int64 fields pass "System.Int64" to CampoTipo. If the array size is declared as 41
            // and the rows given do not match it, compilation fails.
            string[,] Valores = new string[41, 3] {
                { "PctCliente", PctCliente.ToString(), Sb.CampoTipo(""+PctCliente.GetType().ToString()) },
                { "PctEmpresa", PctEmpresa.ToString(), Sb.CampoTipo(""+PctEmpresa.GetType().ToString()) },
                { "PctAño", PctAño.ToString(), Sb.CampoTipo(""+PctAño.GetType().ToString()) },
                { "PCTCODI", PCTCODI.ToString(), Sb.CampoTipo(""+PCTCODI.GetType().ToString()) },
                { "PCTCCOS", PCTCCOS.ToString(), Sb.CampoTipo(""+PCTCCOS.GetType().ToString()) },
                { "PCTDE01", PCTDE01.ToString(), Sb.CampoTipo(""+PCTDE01.GetType().ToString()) },
                { "PCTDE02", PCTDE02.ToString(), Sb.CampoTipo(""+PCTDE02.GetType().ToString()) },
                { "PCTDE03", PCTDE03.ToString(), Sb.CampoTipo(""+PCTDE03.GetType().ToString()) },
                { "PCTDE04", PCTDE04.ToString(), Sb.CampoTipo(""+PCTDE04.GetType().ToString()) },
                { "PCTDE05", PCTDE05.ToString(), Sb.CampoTipo(""+PCTDE05.GetType().ToString()) },
                { "PCTDE06", PCTDE06.ToString(), Sb.CampoTipo(""+PCTDE06.GetType().ToString()) },
                { "PCTDE07", PCTDE07.ToString(), Sb.CampoTipo(""+PCTDE07.GetType().ToString()) },
                { "PCTDE08", PCTDE08.ToString(), Sb.CampoTipo(""+PCTDE08.GetType().ToString()) },
                { "PCTDE09", PCTDE09.ToString(), Sb.CampoTipo(""+PCTDE09.GetType().ToString()) },
                { "PCTDE10", PCTDE10.ToString(), Sb.CampoTipo(""+PCTDE10.GetType().ToString()) },
                { "PCTDE11", PCTDE11.ToString(), Sb.CampoTipo(""+PCTDE11.GetType().ToString()) },
                { "PCTDE12", PCTDE12.ToString(), Sb.CampoTipo(""+PCTDE12.GetType().ToString()) },
                { "PCTHA01", PCTHA01.ToString(), Sb.CampoTipo(""+PCTHA01.GetType().ToString()) },
                { "PCTHA02", PCTHA02.ToString(), Sb.CampoTipo(""+PCTHA02.GetType().ToString()) },
                { "PCTHA03", PCTHA03.ToString(), Sb.CampoTipo(""+PCTHA03.GetType().ToString()) },
                { "PCTHA04", PCTHA04.ToString(), Sb.CampoTipo(""+PCTHA04.GetType().ToString()) },
                { "PCTHA05", PCTHA05.ToString(), Sb.CampoTipo(""+PCTHA05.GetType().ToString()) },
                { "PCTHA06", PCTHA06.ToString(), Sb.CampoTipo(""+PCTHA06.GetType().ToString()) },
                { "PCTHA07", PCTHA07.ToString(), Sb.CampoTipo(""+PCTHA07.GetType().ToString()) },
                { "PCTHA08", PCTHA08.ToString(), Sb.CampoTipo(""+PCTHA08.GetType().ToString()) },
                { "PCTHA09", PCTHA09.ToString(), Sb.CampoTipo(""+PCTHA09.GetType().ToString()) },
                { "PCTHA10", PCTHA10.ToString(), Sb.CampoTipo(""+PCTHA10.GetType().ToString()) },
                { "PCTHA11", PCTHA11.ToString(), Sb.CampoTipo(""+PCTHA11.GetType().ToString()) },
                { "PCTHA12", PCTHA12.ToString(), Sb.CampoTipo(""+PCTHA12.GetType().ToString()) },
                { "PCTPT01", PCTPT01.ToString(), Sb.CampoTipo(""+PCTPT01.GetType().ToString()) },
                { "PCTPT02", PCTPT02.ToString(), Sb.CampoTipo(""+PCTPT02.GetType().ToString()) },
                { "PCTPT03", PCTPT03.ToString(), Sb.CampoTipo(""+PCTPT03.GetType().ToString()) },
                { "PCTPT04", PCTPT04.ToString(), Sb.CampoTipo(""+PCTPT04.GetType().ToString()) },
                { "PCTPT05", PCTPT05.ToString(), Sb.CampoTipo(""+PCTPT05.GetType().ToString()) },
                { "PCTPT06", PCTPT06.ToString(), Sb.CampoTipo(""+PCTPT06.GetType().ToString()) },
                { "PCTPT07", PCTPT07.ToString(), Sb.CampoTipo(""+PCTPT07.GetType().ToString()) },
                { "PCTPT08", PCTPT08.ToString(), Sb.CampoTipo(""+PCTPT08.GetType().ToString()) },
                { "PCTPT09", PCTPT09.ToString(), Sb.CampoTipo(""+PCTPT09.GetType().ToString()) },
                { "PCTPT10", PCTPT10.ToString(), Sb.CampoTipo(""+PCTPT10.GetType().ToString()) },
                { "PCTPT11", PCTPT11.ToString(), Sb.CampoTipo(""+PCTPT11.GetType().ToString()) },
                { "PCTPT12", PCTPT12.ToString(), Sb.CampoTipo(""+PCTPT12.GetType().ToString()) }
            };
            // The freshly built table replaces the placeholder array, so callers get a new array
            // on each call.
            Vm = Valores;
            return Vm;
        }

        /// <summary>
        /// Copies row Regis of Dt into the fields. Every column is read as text and converted, so
        /// each listed column must exist and hold an integer. A DBNull cell becomes "" through
        /// ToString, and Convert then throws FormatException. A missing column or an out-of-range
        /// Regis throws before any later field is set, which leaves the object partly updated.
        /// </summary>
        public void LlenaClase(ref DataTable Dt, int Regis, string Mes)
        {
            // Convert.ToInt32 throws OverflowException for values outside the int range. For
            // example, "3000000000" fails here but would fit in the Int64 fields below.
            PctEmpresa = Convert.ToInt32( Dt.Rows[Regis]["PctEmpresa"].ToString());
            PctAño= Convert.ToInt32(Dt.Rows[Regis]["PctAño"].ToString());
            PCTCODI = Convert.ToInt32(Dt.Rows[Regis]["PCTCODI"].ToString());
            PCTCCOS = Convert.ToInt32(Dt.Rows[Regis]["PCTCCOS"].ToString());
            // The 36 Int64 columns follow in the same order as the fields. Text such as "12.5" is
            // rejected by Convert.ToInt64 because it only parses whole numbers.
            PCTDE01 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE01"].ToString());
            PCTDE02 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE02"].ToString());
            PCTDE03 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE03"].ToString());
            PCTDE04 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE04"].ToString());
            PCTDE05 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE05"].ToString());
            PCTDE06 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE06"].ToString());
            PCTDE07 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE07"].ToString());
            PCTDE08 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE08"].ToString());
            PCTDE09 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE09"].ToString());
            PCTDE10 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE10"].ToString());
            PCTDE11 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE11"].ToString());
            PCTDE12 = Convert.ToInt64(Dt.Rows[Regis]["PCTDE12"].ToString());
            PCTHA01 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA01"].ToString());
            PCTHA02 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA02"].ToString());
            PCTHA03 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA03"].ToString());
            PCTHA04 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA04"].ToString());
            PCTHA05 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA05"].ToString());
            PCTHA06 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA06"].ToString());
            PCTHA07 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA07"].ToString());
            PCTHA08 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA08"].ToString());
            PCTHA09 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA09"].ToString());
            PCTHA10 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA10"].ToString());
            PCTHA11 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA11"].ToString());
            PCTHA12 = Convert.ToInt64(Dt.Rows[Regis]["PCTHA12"].ToString());
            PCTPT01 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT01"].ToString());
            PCTPT02 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT02"].ToString());
            PCTPT03 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT03"].ToString());
            PCTPT04 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT04"].ToString());
            PCTPT05 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT05"].ToString());
            PCTPT06 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT06"].ToString());
            PCTPT07 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT07"].ToString());
            PCTPT08 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT08"].ToString());
            PCTPT09 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT09"].ToString());
            PCTPT10 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT10"].ToString());
            PCTPT11 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT11"].ToString());
            PCTPT12 = Convert.ToInt64(Dt.Rows[Regis]["PCTPT12"].ToString());

        }

        /// <summary>
        /// Saves the current field values as one row and returns whatever ClassBaseDatos.Graba
        /// reports. The initial true never reaches the caller, because the call result overwrites
        /// it.
        /// </summary>
        public bool Graba()
        {
            bool Hay = true;
            Subruti Sb = new Subruti();
            // Must run before SqlGraba, because it sets InsUpd from the current key. Without it
            // InsUpd would keep the mode from an earlier call, or stay null on the first call.
            ExisteRegistro();
            ClassBaseDatos Bd = new ClassBaseDatos();
            // Gives SqlGraba the table, the column array, the mode and the key clause, plus a true
            // flag. The same Were clause serves as the UPDATE condition and, in ExisteRegistro, as
            // the existence test.
            Hay = Bd.Graba(Sb.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were(),true));
            return Hay;
        }

        /// <summary>
        /// Picks the write mode from whether a row with the current four-part key is already
        /// present, stores it in InsUpd and also returns it.
        /// </summary>
        private string ExisteRegistro()
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            // With key 1, 5, 10, 3 the query is "SELECT COUNT(*) FROM  Fut where PctEmpresa=1 and
            // PctAño=5 and PCTCODI=10 AND PCTCCOS=3". A false answer means no row matches, so the
            // row must be inserted.
            if (Bd.ExisteRegistro("SELECT COUNT(*) FROM  "+Tabla+Were())==false)
            {
                // Enum ToString returns the member name, so InsUpd becomes "INSERT" here and
                // "UPDATE" in the other branch.
                InsUpd = TipoGrabacion.INSERT.ToString();
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
            }
            return InsUpd;
        }

        /// <summary>
        /// Returns the key filter with a leading space so it can be appended directly after the
        /// table name. The values are concatenated as plain integers without quotes, which works
        /// because all four key fields are int. For example, with PctEmpresa=2, PctAño=7,
        /// PCTCODI=40 and PCTCCOS=0 it gives " where PctEmpresa=2 and PctAño=7 and PCTCODI=40 AND
        /// PCTCCOS=0".
        /// </summary>
        public string Were()
        {
            System.Text.StringBuilder A = new System.Text.StringBuilder(" where PctEmpresa=" + PctEmpresa.ToString() + " and PctAño="
                                                                    +PctAño.ToString()+" and PCTCODI="+PCTCODI.ToString() + " AND PCTCCOS=" + PCTCCOS.ToString());
            return A.ToString();
        }
    }
}
