/*
 * Keeps one balance row per property and month in the SaldoArrendatarios table, keyed by year,
 * month and property code, with previous balance, charges, credits and final balance.
 * Calcula_Saldo drives the main path: it reads the prior month's final balance through
 * SaldoAnterior, the month's totals from ClassMovArrendatarios and the PrRutArrendatario_ value
 * from ClassPropiedades, then saves through Graba. Graba first calls ExisteRegistro, which leaves
 * InsUpd and Were set so that the save becomes an insert or an update of the keyed row. Recupera
 * and LlenaClase load a stored row back into the fields, and Recupera_Saldo lists a whole month
 * with property names added.
 */
using System;
using System.Data;
using System.Linq;

namespace Zallelio
{
    class ClassSaArrendatarios
    {
        /// <summary>
        /// Table name used by every query here and by the save statement built in Graba.
        /// </summary>
        String Tabla = "SaldoArrendatarios"; 
        
        private int SaMes;
        private int SaAño;
        private String SaPropiedad;
        private int SaRutArrenda;
        private Int64 SaAnterior;
        private Int64 SaCargos;
        private Int64 SaAbonos;
        private Int64 SaPago;
        private Int64 SaFinal;
        /// <summary>
        /// Were and InsUpd are set by ExisteRegistro and read by Graba: Were holds the WHERE clause
        /// for an update and is empty for an insert, while InsUpd names the kind of write.
        /// </summary>
        private String Were;
        private String InsUpd;

        /// <summary>
        /// DtProp holds the rows last loaded by Recupera, and LlenaClase reads only its first row.
        /// </summary>
        DataTable DtProp = new DataTable();
        DataTable DtProps = new DataTable();

        public int SaMes_
        {
            get
            {
                return this.SaMes;
            }

            set
            {
                this.SaMes = value;
            }
        }

        public int SaAño_
        {
            get
            {
                return this.SaAño;
            }

            set
            {
                this.SaAño = value;
            }
        }

        public String SaPropiedad_
        {
            get
            {
                return this.SaPropiedad;
            }

            set
            {
                this.SaPropiedad = value;
            }
        }

        public int SaRutArrenda_
        {
            get
            {
                return this.SaRutArrenda;
            }

            set
            {
                this.SaRutArrenda = value;
            }
        }

        public Int64 SaPago_
        {
            get
            {
                return this.SaPago;
            }

            set
            {
                this.SaPago = value;
            }
        }

        public Int64 SaAnterior_
        {
            get
            {
                return this.SaAnterior;
            }

            set
            {
                this.SaAnterior = value;
            }
        }

        public Int64 SaCargos_
        {
            get
            {
                return this.SaCargos;
            }

            set
            {
                this.SaCargos = value;
            }
        }

        public Int64 SaAbonos_
        {
            get
            {
                return this.SaAbonos;
            }

            set
            {
                this.SaAbonos = value;
            }
        }

        public DataTable DtProp_
        {
            get
            {
                return this.DtProp;
            }

            set
            {
                this.DtProp = value;
            }
        }

        public Int64 SaFinal_
        {
            get
            {
                return this.SaFinal;
            }

            set
            {
                this.SaFinal = value;
            }
        }

        /// <summary>
        /// Looks for the row keyed by year, month and property and records the outcome in InsUpd
        /// and Were. Returns true when ClassBaseDatos.ExisteRegistro reports a match.
        /// </summary>
        public Boolean ExisteRegistro()
        {
            Boolean RegEncontrado = false;
            ClassBaseDatos ClBd = new ClassBaseDatos();

            if (!ClBd.ExisteRegistro("SELECT COUNT(*) FROM  " + Tabla + Werep()))
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = Werep();
                RegEncontrado = true;
            }

            return RegEncontrado;
        }

        /// <summary>
        /// Saves the current fields as an insert or an update. ExisteRegistro runs first because
        /// SqlGraba reads the InsUpd and Were it sets. The returned flag is whatever
        /// ClassBaseDatos.Graba reports.
        /// </summary>
        public Boolean Graba()
        {
            bool Exito = true;
            Subruti u = new Subruti();
            ExisteRegistro();
            ClassBaseDatos ClBd = new ClassBaseDatos();
            Exito = ClBd.Graba(u.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were,true));
            return Exito;
        }
        /// <summary>
        /// Builds the column list for SqlGraba as rows of column name, text value and the type tag
        /// that CampoTipo derives from the field's runtime type. SaPropiedad must be non-null,
        /// since calling ToString on null throws.
        /// </summary>
        private String[,] ISqlStr(String Cual)
        {
            Subruti u = new Subruti();
            String[,] Campos = new String[1, 0];
            String[,] CamposTela1 =
           {
               {"SaMes",SaMes.ToString() , u.CampoTipo(SaMes.GetType().ToString()) },
               {"SaAño",SaAño.ToString() , u.CampoTipo(SaAño.GetType().ToString()) },
               {"SaPropiedad",SaPropiedad.ToString() , u.CampoTipo(SaPropiedad.GetType().ToString()) },
               {"SaRutArrenda",SaRutArrenda.ToString() , u.CampoTipo(SaRutArrenda.GetType().ToString()) },
               {"SaAnterior",SaAnterior.ToString() , u.CampoTipo(SaAnterior.GetType().ToString()) },
               {"SaCargos",SaCargos.ToString() , u.CampoTipo(SaCargos.GetType().ToString()) },
               {"SaAbonos",SaAbonos.ToString() , u.CampoTipo(SaAbonos.GetType().ToString()) },
               {"SaFinal",SaFinal.ToString() , u.CampoTipo(SaFinal.GetType().ToString()) }
           };

            Campos = CamposTela1;
            return Campos;
        }
        /// <summary>
        /// Loads the row for the current year, month and property into DtProp and copies its
        /// amounts into the fields. When no row matches, the amounts end up as zero.
        /// </summary>
        public void Recupera()
        {
            ClassBaseDatos ClBd = new ClassBaseDatos();
            DataTable Dt = ClBd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Werep());
            DtProp = Dt;
            LlenaClase();
        }
        /// <summary>
        /// Runs the same query as Recupera but leaves DtProp and the fields untouched, so
        /// SaldoAnterior can read another month without overwriting the loaded state.
        /// </summary>
        public DataTable RecuperaSinAct()
        {
            ClassBaseDatos ClBd = new ClassBaseDatos();
            DataTable Dt = ClBd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Werep());
            return Dt;
        }

        /// <summary>
        /// Returns the previous month's SaFinal for the current property by moving SaMes and SaAño
        /// back one month, querying, and then restoring them. Example: month 1 of year Y becomes
        /// month 12 of Y-1 through AddMonths(-1). SaMes must be between 1 and 12, or the DateTime
        /// constructor throws.
        /// </summary>
        private Int64 SaldoAnterior()
        {
            DateTime fecha = new DateTime(SaAño, SaMes, 1);
            DateTime fechaAnterior = fecha.AddMonths(-1);

            // The key fields are saved because Werep builds its WHERE clause from them, and they
            // are put back before returning so the caller's month is unchanged.
            int Mes2 = SaMes;
            int Año2 = SaAño;
            SaMes = fechaAnterior.Month;
            SaAño = fechaAnterior.Year;


            DataTable Dt = RecuperaSinAct();  //ejecuta el Sql que armo en el WHERE llamado "Werep"
            Int64 Saldo = 0;
            // Compute over zero rows yields DBNull, whose text is empty, so TryParse leaves Saldo
            // at 0 when the previous month has no row.
            Int64.TryParse(Dt.Compute("SUM(SaFinal)", "").ToString(), out Saldo);

            SaMes = Mes2;
            SaAño = Año2;


            return Saldo;
        }
        /// <summary>
        /// Reads a previous balance from a yearly table named SA plus the year, through the
        /// ConexionDbf connection. It takes the column for the month before SMes from the first row
        /// whose SALPROP matches the property. SAño must be all digits because it is spliced into
        /// the table name, and SMes must parse as an integer.
        /// </summary>
        public Int64 SaldoAntDbf(String SMes, String SAño, String Propiedad)
        {
            Subruti Sl = new Subruti();
            if (String.IsNullOrEmpty(SAño) || !SAño.All(c => c >= '0' && c <= '9'))
            {
                throw new ArgumentException("Año no válido", "SAño");
            }
            var Tabla = "SA"+SAño;
            // Single quotes in the property code are doubled so that the value stays one SQL
            // string literal.
            String Filtro = " where SALPROP='" + (Propiedad ?? "").Replace("'", "''") + "'";
            String Campo = "SALSAL" + Sl.mesp(Convert.ToInt32(SMes)-1);
            Int64 Saldo = 0;

            // January has no earlier month in the same table, so the lookup moves to the prior
            // year's table and its SALSAL12 column. The match is on the exact text "01", so a
            // caller passing "1" takes the general path instead.
            if (SMes == "01")
            {
                Tabla = "SA" + (Convert.ToInt32(SAño) - 1).ToString();
                Campo = "SALSAL12";
            }
                

            var Dt = Sl.Tabla(Tabla, Filtro,ClassParametros.ConexionDbf);
            // When no row matches or the value does not parse, the result stays 0.
            if (Dt.Rows.Count>0)
            {
                Int64.TryParse(Dt.Rows[0][Campo].ToString(), out Saldo);
            }

            return Saldo;
        }
        /// <summary>
        /// Deletes the row for the current year, month and property. InsUpd is set to DELETE, but
        /// the delete itself uses Werep directly.
        /// </summary>
        public Boolean Elimina()
        {
            bool Exito = true;
            Subruti u = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();

            ClassBaseDatos ClBd = new ClassBaseDatos();
            Exito = ClBd.EliminaRegistro(Tabla, Werep());

            return Exito;
        }
        /// <summary>
        /// Recomputes and saves the balance for SaPropiedad in SaMes and SaAño. The final balance
        /// is previous plus charges minus credits, for example 1000 + 300 - 200 = 1100.
        /// Totales_movimientos returns charges at index 0 and credits at index 1.
        /// </summary>
        public Boolean Calcula_Saldo()
        {
            ClassMovArrendatarios MovAr = new ClassMovArrendatarios();  //acumulo movimientos para el mes Mes año Año
            ClassPropiedades Pr = new ClassPropiedades();  //obtengo el Rutar, arrendatario

            Pr.PrCodigo_ = SaPropiedad; 
            Pr.Recupera();
            MovAr.MaCodPropiedad_ = SaPropiedad;
            MovAr.MaAño_ = SaAño;
            MovAr.MaMes_ = SaMes;

            SaAnterior = SaldoAnterior();  //obtiene el saldo anterior basado en el saldo almacenado en la tabla de saldo del arrendatario
            
            Int64[] Mo = MovAr.Totales_movimientos(); //Alimenta arreglo con los totales cargos y abonos del mes correspondiente
            SaCargos = Mo[0]; //escribe los cargos en la clase
            SaAbonos = Mo[1]; //escribe los abonos en la clase
            SaFinal = SaAnterior + SaCargos - SaAbonos;  //calcula el nuevo saldo
            SaRutArrenda = Pr.PrRutArrendatario_;  //para no volver a buscar más adelante cuando se recalcule el saldo

            Boolean Exito = Graba(); //guarda el nuevo saldo en la tabla de saldo
 

            return Exito;
        }
        /// <summary>
        /// Resets the amounts and the id to zero, then copies them from DtProp's first row when
        /// there is one. Values that fail to parse also stay zero. SaMes, SaAño and SaPropiedad are
        /// left as they are because they form the key.
        /// </summary>
        public void LlenaClase()
        {
            InicializaCampos();
            DataTable Dt = DtProp;  //es un datatable con un registro
            if (DtProp.Rows.Count > 0)
            {
                Int32.TryParse(Dt.Rows[0]["SaRutArrenda"].ToString(), out SaRutArrenda);
                Int64.TryParse(Dt.Rows[0]["SaAnterior"].ToString(), out SaAnterior);
                Int64.TryParse(Dt.Rows[0]["SaCargos"].ToString(), out SaCargos);
                Int64.TryParse(Dt.Rows[0]["SaAbonos"].ToString(), out SaAbonos);
                Int64.TryParse(Dt.Rows[0]["SaFinal"].ToString(), out SaFinal);
            }
        }
        private void InicializaCampos()
        {
            SaRutArrenda = 0;
            SaAnterior = 0;
            SaCargos = 0;
            SaAbonos = 0;
            SaFinal = 0;
        }
        /// <summary>
        /// Lists every property's row for SaAño and SaMes, ordered by property code. A Nombre
        /// column is inserted at position 3 and filled with the trimmed PrDescri of the matching
        /// property. Rows with no matching property keep Nombre as DBNull.
        /// </summary>
        public DataTable Recupera_Saldo()
        {
            ClassBaseDatos ClBd = new ClassBaseDatos();
            DataTable Dt = ClBd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Weere() + " ORDER BY SaPropiedad");
            Dt.Columns.Add("Nombre", typeof(String)).SetOrdinal(3);
            ClassPropiedades Pr = new ClassPropiedades();
            Pr.RecuperaToda(true);  //obtiene todas las propiedades DtProps_ es el datatable en la clase
            DataRow[] Dr;
            for (int i = 0; i < Dt.Rows.Count; i++)
            {
                // The property code is quote-escaped because Select parses the filter as an
                // expression that contains string literals.
                Dr = Pr.DtProps_.Select("PrCodigo='" + Dt.Rows[i]["SaPropiedad"].ToString().Replace("'", "''") + "'");
                if (Dr.Length>0)
                {
                    Dt.Rows[i]["Nombre"] = Dr[0]["PrDescri"].ToString().Trim();
                }
            }
            return Dt;
        }

        /// <summary>
        /// Month-wide filter used by Recupera_Saldo. Werep below narrows it to one property.
        /// </summary>
        private String Weere()
        {
            return " WHERE SaAño=" + SaAño + " and SaMes=" + SaMes;
        }
        /// <summary>
        /// Key filter for a single row: year, month and property, with quotes in the property code
        /// doubled.
        /// </summary>
        private String Werep()
        {
            return " WHERE SaAño=" + SaAño + " and SaMes=" + SaMes + " and SaPropiedad ='" + (SaPropiedad ?? "").Replace("'", "''") + "'";
        }



    }
}
