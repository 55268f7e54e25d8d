/*
 * Keeps one balance row per property and month in the SaldoPropietarios table, with previous
 * balance, charges, credits and final balance. Calcula_Saldo gathers the month's totals from
 * ClassMovPropietarios, the previous month's final balance through SaldoAnterior and the
 * PrRutPropietario_ value from ClassPropiedades, then saves through Graba. Graba depends on
 * ExisteRegistro leaving InsUpd and Were set, which decides between inserting and updating the
 * keyed row. Recupera fills the fields from a stored row, and Recupera_Saldo returns every row of
 * a month.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassSaPropietarios
    {
        /// <summary>
        /// Table name used by every query here and by the save statement.
        /// </summary>
        String Tabla = "SaldoPropietarios";

        private int SaMes;
        private int SaAño;
        private String SaPropiedad;
        private int SaRutPropiet;
        private Int64 SaAnterior;
        private Int64 SaCargos;
        private Int64 SaPago;
        private Int64 SaAbonos;
        private Int64 SaFinal;
        /// <summary>
        /// Were and InsUpd carry the WHERE clause and the kind of write from ExisteRegistro to
        /// Graba. Were is empty when an insert is chosen.
        /// </summary>
        private String Were;
        private String InsUpd;

        /// <summary>
        /// DtProp receives Recupera's result, and LlenaClase reads its first row.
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

        public int SaRutPropiet_
        {
            get
            {
                return this.SaRutPropiet;
            }

            set
            {
                this.SaRutPropiet = value;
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
        /// Returns the final balance stored for the previous month of the current property. It
        /// shifts SaMes and SaAño back one month so Werep targets that month, then restores them.
        /// Example: month 1 of year Y queries month 12 of Y-1. A SaMes outside 1 to 12 makes the
        /// DateTime constructor throw.
        /// </summary>
        private Int64 SaldoAnterior()
        {
            DateTime fecha = new DateTime(SaAño, SaMes, 1);
            DateTime fechaAnterior = fecha.AddMonths(-1);

            int Mes2 = SaMes;
            int Año2 = SaAño;
            SaMes = fechaAnterior.Month;
            SaAño = fechaAnterior.Year;


            DataTable Dt = new ClassBaseDatos().TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Werep());  //ejecuta el Sql que armo en el WHERE llamado "Werep"
            Int64 Saldo = 0;
            // An empty result makes Compute return DBNull, so Saldo stays 0.
            Int64.TryParse(Dt.Compute("SUM(SaFinal)", "").ToString(), out Saldo);

            SaMes = Mes2;
            SaAño = Año2;

           
            return Saldo;
        }

        /// <summary>
        /// Recomputes and saves the balance for SaPropiedad in SaMes and SaAño as previous plus
        /// charges minus credits, for example 500 + 0 - 150 = 350. Here the totals are fetched
        /// before SaldoAnterior runs. The order has no effect, because SaldoAnterior restores the
        /// month fields it changes.
        /// </summary>
        public Boolean Calcula_Saldo()
        {
            ClassMovPropietarios MovPro = new ClassMovPropietarios();  //acumulo movimientos para el mes Mes año Año
            ClassPropiedades Pr = new ClassPropiedades();  //obtengo el Rut del propietario
           
            Pr.PrCodigo_ = SaPropiedad;
            Pr.Recupera();
            MovPro.MpCodPropiedad_ = SaPropiedad;
            MovPro.MpAño_ = SaAño;
            MovPro.MpMes_ = SaMes;

            Int64[] Mo = MovPro.Totales_movimientos(); //Alimenta arreglo con los totales cargos y abonos del mes correspondiente
            SaCargos = Mo[0]; //escribe los cargos en la clase
            SaAbonos = Mo[1]; //escribe los abonos en la clase

            SaAnterior = SaldoAnterior();  //obtiene el saldo anterior basado en el saldo almacenado en la tabla de saldo del propietario
            SaFinal = SaAnterior + SaCargos - SaAbonos;  //calcula el nuevo saldo
            SaRutPropiet = Pr.PrRutPropietario_;
           

            Boolean Exito = Graba(); //guarda el nuevo saldo en la tabla de saldo

            return Exito;
        }
        /// <summary>
        /// Checks for the keyed row. If there is none, it sets InsUpd to INSERT with an empty Were.
        /// Otherwise it sets UPDATE with the key filter. Graba reads both values.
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
        /// Month-wide filter, without the property, used by Recupera_Saldo.
        /// </summary>
        private String Weere()
        {
            return " WHERE SaAño=" + SaAño + " and SaMes=" + SaMes;
        }
        /// <summary>
        /// Returns all rows for SaAño and SaMes, ordered by property code, without changing the
        /// fields.
        /// </summary>
        public DataTable Recupera_Saldo()
        {
            ClassBaseDatos ClBd = new ClassBaseDatos();
            DataTable Dt = ClBd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Weere() + " ORDER BY SaPropiedad");
            return Dt;
        }

        /// <summary>
        /// Runs ExisteRegistro first so that InsUpd and Were match the current key, then hands the
        /// generated statement to ClassBaseDatos.Graba and returns its result.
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
        /// Builds the column name, text value and CampoTipo type tag for each stored column.
        /// SaPropiedad must be non-null, or ToString throws.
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
               {"SaRutPropiet",SaRutPropiet.ToString() , u.CampoTipo(SaRutPropiet.GetType().ToString()) },
               {"SaAnterior",SaAnterior.ToString() , u.CampoTipo(SaAnterior.GetType().ToString()) },
               {"SaCargos",SaCargos.ToString() , u.CampoTipo(SaCargos.GetType().ToString()) },
               {"SaAbonos",SaAbonos.ToString() , u.CampoTipo(SaAbonos.GetType().ToString()) },
               {"SaFinal",SaFinal.ToString() , u.CampoTipo(SaFinal.GetType().ToString()) }
           };

            Campos = CamposTela1;
            return Campos;
        }
        /// <summary>
        /// Zeroes the amounts and SaRutPropiet, then reads them from DtProp's first row when there
        /// is one. Values that fail to parse stay 0.
        /// </summary>
        public void LlenaClase()
        {
            InicializaCampos();
            DataTable Dt = DtProp;  //es un datatable con un registro
            if (DtProp.Rows.Count > 0)
            {
                Int32.TryParse(Dt.Rows[0]["SaRutPropiet"].ToString(), out SaRutPropiet);
                Int64.TryParse(Dt.Rows[0]["SaAnterior"].ToString(), out SaAnterior);
                Int64.TryParse(Dt.Rows[0]["SaCargos"].ToString(), out SaCargos);
                Int64.TryParse(Dt.Rows[0]["SaAbonos"].ToString(), out SaAbonos);
                Int64.TryParse(Dt.Rows[0]["SaFinal"].ToString(), out SaFinal);
            }
        }
        /// <summary>
        /// Loads the keyed row into DtProp and then into the fields through LlenaClase.
        /// </summary>
        public void Recupera()
        {
            ClassBaseDatos ClBd = new ClassBaseDatos();
            DataTable Dt = ClBd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Werep());
            DtProp = Dt;
            LlenaClase();
        }
        private void InicializaCampos()
        {
            SaRutPropiet = 0;
            SaAnterior = 0;
            SaCargos = 0;
            SaAbonos = 0;
            SaFinal = 0;
        }

        /// <summary>
        /// Filter for the single row of year, month and property, with quotes in the property code
        /// doubled.
        /// </summary>
        private String Werep()
        {
            return " WHERE SaAño=" + SaAño + " and SaMes=" + SaMes + " and SaPropiedad ='" + (SaPropiedad ?? "").Replace("'", "''") + "'";
        }
    }
}
