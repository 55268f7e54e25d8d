/*
 * Shared helpers for the forms and reports. They read Access or dBASE tables through OleDb, fill
 * nulls in DataTables and grids, compute rut check digits and build the names of the monthly dbf
 * books. They also give month names, totals of the monthly debit and credit columns, amounts in
 * Spanish words, Excel import and export, and the IVA rate. The class has no fields, so every call
 * stands alone. Several methods only pass the work to ClassBaseDatos, and folders and the client
 * code come from the static ClassParametros.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;

namespace Zallelio
{
    public class Subruti
    {
        // Devuelve el tipo de campo que entiende SqlGraba segun el tipo .Net del valor
        public string CampoTipo(string Tipo)
        {
            // Any name not listed below, such as System.String, System.Byte or System.UInt32,
            // stays Caracter; the match needs the full name as Type.ToString() gives it, so
            // "Int32" alone also falls to Caracter.
            string Resp = TiposCampos.Caracter.ToString();
            switch (Tipo)
            {
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                case "System.Double":
                case "System.Decimal":
                case "System.Single":
                    Resp = TiposCampos.Numero.ToString();
                    break;
                case "System.DateTime":
                    Resp = TiposCampos.Fecha.ToString();
                    break;
                case "System.Boolean":
                    Resp = TiposCampos.Boleano.ToString();
                    break;
            }
            return Resp;
        }

        // Lee una tabla (Access o Dbf) segun la conexion entregada
        public DataTable Tabla(string Tabla, string Were, string Conexion)
        {
            // Were is appended as it stands, so it must begin with a space and hold the WHERE
            // and/or ORDER BY text, or be "" for the whole table: Tabla("CECOSTO", " ORDER BY
            // COSCODI", ...) runs SELECT * FROM CECOSTO ORDER BY COSCODI.
            return this.Tabla(new StringBuilder("SELECT * FROM " + Tabla + Were), Conexion);
        }

        public DataTable Tabla(StringBuilder Sql, string Conexion, params object[] Valores)
        {
            DataTable Dt = new DataTable();
            // Fill opens and closes the adapter's own connection, so nothing has to be open
            // beforehand.
            OleDbDataAdapter Da = new OleDbDataAdapter(Sql.ToString(), Conexion);
            // OleDb binds by position, not by name: Valores[0] fills the first ? mark of Sql,
            // Valores[1] the second, and the @p names are only labels.
            for (int i = 0; i < Valores.Length; i++)
                Da.SelectCommand.Parameters.AddWithValue("@p" + i, Valores[i]);
            Da.Fill(Dt);
            return Dt;
        }

        public string SqlGraba(string Tabla, string[,] Datos, string Tipo, string Were, bool SqlServer)
        {
            return new ClassBaseDatos().SqlGraba(Tabla, Datos, Tipo, Were, SqlServer);
        }

        public string SqlGraba(string Tabla, string[,] Datos, string Tipo, string Were)
        {
            // The SQL Server flag is true only when the configured default database name equals
            // the name of TipoBd.SqlServer.
            return SqlGraba(Tabla, Datos, Tipo, Were, ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString());
        }

        public void LlenaCeroNulo(string[] Campos, int Fila, ref DataTable Tabla, bool Todos)
        {
            new ClassBaseDatos().LlenaCeroNulo(Campos, Fila, ref Tabla, Todos);
        }

        public void LlenaCeroNulo(string[] Campos, ref DataTable Tabla)
        {
            LlenaCeroNulo(Campos, 0, ref Tabla, true);
        }

        public void LlenaCeroNuloTodo(ref DataTable Dt)
        {
            new ClassBaseDatos().LlenaCeroNuloTodo(ref Dt);
        }

        // Lo que viene nulo en campos de texto queda en blanco, y en fechas queda 01/01/1900
        public void LlenaEspacioNulo(string[] Campos, bool Todos, int Fila, ref DataTable Tabla, string Tipo)
        {
            int Desde = Todos ? 0 : Fila;
            int Hasta = Todos ? Tabla.Rows.Count - 1 : Fila;
            for (int x = Desde; x <= Hasta; x++)
            {
                for (int y = 0; y < Campos.Length; y++)
                {
                    if (Tabla.Rows[x][Campos[y]] != DBNull.Value)
                        continue;
                    // Tipo "f" forces 1900-01-01 and "c" forces the empty string; any other Tipo
                    // decides per column by its DataType.
                    if (Tipo == "f" || (Tipo != "c" && Tabla.Columns[Campos[y]].DataType == typeof(DateTime)))
                        Tabla.Rows[x][Campos[y]] = new DateTime(1900, 1, 1);
                    else
                        Tabla.Rows[x][Campos[y]] = "";
                }
            }
        }

        public string mesp(int Numero)
        {
            // PadLeft only adds zeros: 3 gives "03", while 12 and 123 stay as they are.
            return Numero.ToString().PadLeft(2, '0');
        }

        // Digito verificador del rut, modulo 11
        public string validarut(int Rut)
        {
            int Suma = 0;
            int Factor = 2;
            // Digits are taken from the right with weights 2 to 7 repeating: for 12345678,
            // 8x2+7x3+6x4+5x5+4x6+3x7+2x2+1x3 = 138, and 138 % 11 = 6.
            for (int r = Math.Abs(Rut); r > 0; r /= 10)
            {
                Suma += (r % 10) * Factor;
                Factor = Factor == 7 ? 2 : Factor + 1;
            }
            int Dv = 11 - (Suma % 11);
            // 11 - 6 = 5 gives "5"; a remainder of 0 gives 11, written "0", and a remainder of 1
            // gives 10, written "K".
            return Dv == 11 ? "0" : Dv == 10 ? "K" : Dv.ToString();
        }

        // Existe el archivo dbf, en la carpeta del sistema (true) o en la del cliente (false)
        public bool ExisteArchivo(bool Sistema, string Tabla)
        {
            string Carpeta = ClassParametros.CarpetaSistema;
            if (!Sistema)
                Carpeta = Carpeta + "\\" + ClassParametros.CodigoCliente;
            return ExisteArchivo(Carpeta, Tabla + ".DBF");
        }

        public bool ExisteArchivo(string Carpeta, string Archivo)
        {
            if (!Directory.Exists(Carpeta))
                return false;
            foreach (string Arch in Directory.GetFiles(Carpeta))
            {
                // Names are compared without regard to case, so a file "plcuent.dbf" matches
                // "PLCUENT.DBF"; a missing folder gives false rather than an exception.
                if (string.Equals(Path.GetFileName(Arch), Archivo, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        // Nombre del libro dbf del cliente: prefijo + codigo + mes + año
        public string NombreLibro(string Libro, string Mes, string Año)
        {
            // The last two characters of the trimmed year: "2024" gives "24"; a year shorter than
            // two characters makes Substring throw.
            string Aa = Año.Trim().Substring(Año.Trim().Length - 2);
            if (Libro == Libros.Comprobantes.ToString())
                return "CBT" + ClassParametros.CodigoCliente + Aa;
            // Any Libro not matched below, including unknown values, gets the prefix "D".
            string Prefijo = "D";
            if (Libro == Libros.Personal.ToString())
                Prefijo = "P";
            else if (Libro == Libros.MovPersonal.ToString())
                Prefijo = "M";
            else if (Libro == Libros.HabyDesc.ToString())
                Prefijo = "H";
            // For example Personal, client code "A1", Mes "3" and Año "2024" give "PA10324"; Mes
            // must be numeric text or Convert.ToInt32 throws.
            return Prefijo + ClassParametros.CodigoCliente + mesp(Convert.ToInt32(Mes)) + Aa;
        }

        // Nombre del mes en palabras: mespal en minusculas, Mespal en mayusculas
        public string mespal(int Mes)
        {
            string[] Meses = { "enero", "febrero", "marzo", "abril", "mayo", "junio", "julio", "agosto", "septiembre", "octubre", "noviembre", "diciembre" };
            // Mes must be 1 to 12; any other value throws IndexOutOfRangeException.
            return Meses[Mes - 1];
        }

        public string Mespal(int Mes)
        {
            return mespal(Mes).ToUpper();
        }

        // Hay red por donde enviar el correo: si el servidor smtp configurado es esta maquina, que responda;
        // si es otro, que haya una interfaz de red activa
        public bool SiInternet()
        {
            // A SmtpClient built with no arguments takes its host and port from the application's
            // mail settings, so Host can be null.
            System.Net.Mail.SmtpClient Smtp = new System.Net.Mail.SmtpClient();
            System.Net.IPAddress Ip;
            string Host = Smtp.Host ?? "";
            if (Host != "localhost" && !(System.Net.IPAddress.TryParse(Host, out Ip) && System.Net.IPAddress.IsLoopback(Ip)))
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
            try
            {
                using (System.Net.Sockets.TcpClient Tcp = new System.Net.Sockets.TcpClient())
                    return Tcp.ConnectAsync(Host, Smtp.Port).Wait(3000) && Tcp.Connected;
            }
            catch
            {
                return false;
            }
        }

        // Nombre de cuenta (true) o de centro de costo (false) desde los dbf del sistema
        public void LlenaCtaCc(ref DataTable Dt, string Codigo, string Nombre, bool Cuenta)
        {
            new ClassBaseDatos().LlenaCtaCc(ref Dt, Codigo, Nombre, Cuenta, true);
        }

        // Suma de los debitos (true) o de los creditos (false) de una fila de saldos entre dos meses
        public long TotCuentaDr(DataRow Dr, int MesD, int MesH, bool Debe)
        {
            long Total = 0;
            for (int m = MesD; m <= MesH; m++)
            {
                // Column names join the prefix with the two-digit month, so debits for months 3 to
                // 4 read PCTDE03 and PCTDE04.
                object Valor = Dr[(Debe ? "PCTDE" : "PCTHA") + mesp(m)];
                if (Valor != DBNull.Value && Valor.ToString().Trim().Length > 0)
                    Total += Convert.ToInt64(Math.Round(Convert.ToDouble(Valor)));
            }
            return Total;
        }

        // Saldo (debitos - creditos) de una fila de saldos entre dos meses
        public long TotCuenta(DataRow Dr, int MesD, int MesH)
        {
            return TotCuentaDr(Dr, MesD, MesH, true) - TotCuentaDr(Dr, MesD, MesH, false);
        }

        // Saldo de una cuenta entre dos meses, sumando todas sus filas de la tabla de saldos
        public long TotCuenta(ref DataTable Pct, int Cuenta, int MesD, int MesH)
        {
            long Total = 0;
            // Every row with that account code is added in; an account with no rows gives 0.
            foreach (DataRow Dr in Pct.Select("PCTCODI=" + Cuenta))
                Total += TotCuenta(Dr, MesD, MesH);
            return Total;
        }

        public void LlenaMatriz(ref long[] Matriz, long Valor)
        {
            for (int x = 0; x < Matriz.Length; x++)
                Matriz[x] = Valor;
        }

        public void LlenaCeroNulo(string[] Campos, ref System.Windows.Forms.DataGridView Dtg)
        {
            for (int x = 0; x < Dtg.Rows.Count; x++)
                for (int y = 0; y < Campos.Length; y++)
                    if (Dtg.Rows[x].Cells[Campos[y]].Value == null || Dtg.Rows[x].Cells[Campos[y]].Value == DBNull.Value)
                        Dtg.Rows[x].Cells[Campos[y]].Value = 0;
        }

        // Lee una hoja de un libro Excel (.xls o .xlsx): la primera fila da los nombres de las columnas
        public DataTable RecuperaHojaExcel(string Archivo, string Hoja)
        {
            DataTable Dt = new DataTable(Hoja);
            using (FileStream Fs = File.Open(Archivo, FileMode.Open, FileAccess.Read))
            using (ExcelDataReader.IExcelDataReader Lector = ExcelDataReader.ExcelReaderFactory.CreateReader(Fs))
            {
                // The reader starts on the first sheet, and NextResult steps through the rest
                // until a name matches without regard to case; running out of sheets throws
                // ArgumentException.
                while (!string.Equals(Lector.Name, Hoja, StringComparison.OrdinalIgnoreCase))
                    if (!Lector.NextResult())
                        throw new ArgumentException("No existe la hoja " + Hoja + " en " + Archivo);
                bool Titulos = true;
                while (Lector.Read())
                {
                    if (Titulos)
                    {
                        // A null heading becomes "Columna" plus its index; two headings with the
                        // same text make Columns.Add throw DuplicateNameException.
                        for (int c = 0; c < Lector.FieldCount; c++)
                            Dt.Columns.Add(Convert.ToString(Lector.GetValue(c) ?? ("Columna" + c)).Trim(), typeof(object));
                        Titulos = false;
                        continue;
                    }
                    DataRow Dr = Dt.NewRow();
                    // Cells wider than the heading row are dropped and empty cells become DBNull;
                    // an empty sheet gives a table with no columns.
                    for (int c = 0; c < Lector.FieldCount && c < Dt.Columns.Count; c++)
                        Dr[c] = Lector.GetValue(c) ?? DBNull.Value;
                    Dt.Rows.Add(Dr);
                }
            }
            return Dt;
        }

        // Cantidad en palabras (castellano), en mayusculas, con la palabra PESOS
        public string Cantpal(long Numero)
        {
            if (Numero == 0)
                return "CERO PESOS";
            // The sign is written as MENOS and the words come from the absolute value;
            // long.MinValue makes Math.Abs throw OverflowException.
            string Texto = (Numero < 0 ? "MENOS " : "") + Palabras(Math.Abs(Numero));
            if (Math.Abs(Numero) == 1)
                return Texto + " PESO";
            // Exact millions take DE: 1000000 gives "UN MILLON DE PESOS", but 2500000 gives "DOS
            // MILLONES QUINIENTOS MIL PESOS" and 1 gives "UN PESO".
            if (Math.Abs(Numero) % 1000000 == 0)
                return Texto + " DE PESOS";
            return Texto + " PESOS";
        }

        private string Palabras(long N)
        {
            // Numbers below 30 are single Spanish words, so they are looked up directly; the short
            // forms UN and VEINTIUN fit before a following MIL, MILLONES or PESOS.
            string[] Unidades = { "", "UN", "DOS", "TRES", "CUATRO", "CINCO", "SEIS", "SIETE", "OCHO", "NUEVE", "DIEZ",
                "ONCE", "DOCE", "TRECE", "CATORCE", "QUINCE", "DIECISEIS", "DIECISIETE", "DIECIOCHO", "DIECINUEVE", "VEINTE",
                "VEINTIUN", "VEINTIDOS", "VEINTITRES", "VEINTICUATRO", "VEINTICINCO", "VEINTISEIS", "VEINTISIETE", "VEINTIOCHO", "VEINTINUEVE" };
            string[] Decenas = { "", "", "", "TREINTA", "CUARENTA", "CINCUENTA", "SESENTA", "SETENTA", "OCHENTA", "NOVENTA" };
            string[] Centenas = { "", "CIENTO", "DOSCIENTOS", "TRESCIENTOS", "CUATROCIENTOS", "QUINIENTOS", "SEISCIENTOS", "SETECIENTOS", "OCHOCIENTOS", "NOVECIENTOS" };
            // Each branch writes its leading group and recurses on the remainder only when that is
            // not zero: 1001 gives "MIL UN", and 2500000 gives "DOS MILLONES" followed by
            // "QUINIENTOS MIL".
            if (N >= 1000000)
            {
                long Millones = N / 1000000;
                string Resto = N % 1000000 > 0 ? " " + Palabras(N % 1000000) : "";
                return (Millones == 1 ? "UN MILLON" : Palabras(Millones) + " MILLONES") + Resto;
            }
            if (N >= 1000)
            {
                long Miles = N / 1000;
                string Resto = N % 1000 > 0 ? " " + Palabras(N % 1000) : "";
                return (Miles == 1 ? "MIL" : Palabras(Miles) + " MIL") + Resto;
            }
            if (N >= 100)
            {
                // Exactly 100 is CIEN; 101 to 199 use CIENTO, as in "CIENTO UN".
                if (N == 100)
                    return "CIEN";
                return Centenas[N / 100] + (N % 100 > 0 ? " " + Palabras(N % 100) : "");
            }
            if (N < 30)
                return Unidades[N];
            // From 30 to 99 the tens and units are joined by Y: 45 gives "CUARENTA Y CINCO", while
            // 40 gives "CUARENTA".
            return Decenas[N / 10] + (N % 10 > 0 ? " Y " + Unidades[N % 10] : "");
        }

        // Ultimo dia (dias) del mes
        public int UltimoDia(int Mes, int Año)
        {
            return DateTime.DaysInMonth(Año, Mes);
        }

        // Mes y año siguientes: {mes, año}
        public int[] MesSiguiente(string Mes, string Año)
        {
            // December rolls over into January: "12", "2023" gives {1, 2024}.
            DateTime Fecha = new DateTime(Convert.ToInt32(Año), Convert.ToInt32(Mes), 1).AddMonths(1);
            return new int[] { Fecha.Month, Fecha.Year };
        }

        // Texto sin espacios a los lados y de a lo mas Largo caracteres
        public string RtLargo(string Texto, int Largo)
        {
            // Null becomes "", and the text is trimmed before it is cut, so "  abc  " with Largo 2
            // gives "ab".
            Texto = (Texto ?? "").Trim();
            return Texto.Length > Largo ? Texto.Substring(0, Largo) : Texto;
        }

        // Deja solo los digitos del texto
        public string DevSoloNumero(string Texto)
        {
            StringBuilder Sb = new StringBuilder();
            // "12.345.678-5" gives "123456785"; a K check digit is dropped, and null gives "".
            foreach (char c in Texto ?? "")
            {
                if (char.IsDigit(c))
                    Sb.Append(c);
            }
            return Sb.ToString();
        }

        // Logo guardado de la empresa (Empresas.EmClogo); nulo si no lo tiene
        public object ReucuperaLogo(string Rut)
        {
            // Rut must be plain digits, with no dots or check digit, or Convert.ToInt32 throws
            // FormatException.
            DataTable Dt = new ClassBaseDatos().TablaConFiltro(Tablas.Empresas.ToString(), "SELECT EmClogo FROM Empresas WHERE EmRut=" + Convert.ToInt32(Rut));
            // When no company matches, the result is DBNull.Value, not null.
            return Dt.Rows.Count > 0 ? Dt.Rows[0]["EmClogo"] : DBNull.Value;
        }

        // Encabezado y formato de columnas de la grilla: {columna, encabezado, "n" numero o "c" caracter}
        public void FormateaColumDatagrid(string[,] Columnas, ref System.Windows.Forms.DataGridView Dtg)
        {
            for (int i = 0; i < Columnas.GetLength(0); i++)
            {
                System.Windows.Forms.DataGridViewColumn Col = Dtg.Columns[Columnas[i, 0]];
                if (Col == null)
                    continue;
                Col.HeaderText = Columnas[i, 1];
                // Only "n" gets the N0 format (thousands separators, no decimals, current culture)
                // and right alignment; any other code is left-aligned and unformatted.
                if (Columnas[i, 2] == "n")
                {
                    Col.DefaultCellStyle.Format = "N0";
                    Col.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
                }
                else
                    Col.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            }
        }

        // Escribe la grilla (columnas visibles con su encabezado, en el orden en que se ven) en una planilla
        public void AExcel(string Carpeta, string Archivo, ref System.Windows.Forms.DataGridView Dtg)
        {
            System.Collections.Generic.List<System.Windows.Forms.DataGridViewColumn> Cols = new System.Collections.Generic.List<System.Windows.Forms.DataGridViewColumn>();
            foreach (System.Windows.Forms.DataGridViewColumn Col in Dtg.Columns)
            {
                if (Col.Visible)
                    Cols.Add(Col);
            }
            // Columns go out in the order the user sees them, which can differ from their index
            // after the user reorders them.
            Cols.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            DataTable Dt = new DataTable("Hoja1");
            foreach (System.Windows.Forms.DataGridViewColumn Col in Cols)
                Dt.Columns.Add(Col.HeaderText, typeof(object));
            foreach (System.Windows.Forms.DataGridViewRow Fila in Dtg.Rows)
            {
                // The empty new-row placeholder of an editable grid is not written.
                if (Fila.IsNewRow)
                    continue;
                DataRow Dr = Dt.NewRow();
                for (int i = 0; i < Cols.Count; i++)
                    Dr[i] = Fila.Cells[Cols[i].Index].Value ?? DBNull.Value;
                Dt.Rows.Add(Dr);
            }
            // These arguments write a header row, name the sheet Hoja1, save as XLSX and overwrite
            // any existing file.
            MiniExcelLibs.MiniExcel.SaveAs(Carpeta + "\\" + Archivo, Dt, true, "Hoja1", MiniExcelLibs.ExcelType.XLSX, null, true);
        }

        // Suma de los elementos de un arreglo
        public long Totmatriz(long[] Matriz)
        {
            long Suma = 0;
            for (int i = 0; i < Matriz.Length; i++)
                Suma += Matriz[i];
            return Suma;
        }

        // Factores del IVA a una fecha: [0] tasa, [1] 1 + tasa (19% desde el 1-10-2003, 18% antes)
        public double[] Piva(DateTime Fecha)
        {
            // The time of day counts, so any moment from 1 October 2003 on gives 0.19; a net 1000
            // dated in 2024 becomes a gross 1000 x 1.19 = 1190.
            double Tasa = Fecha >= new DateTime(2003, 10, 1) ? 0.19 : 0.18;
            return new double[] { Tasa, 1 + Tasa };
        }
    }
}
