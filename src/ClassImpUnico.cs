/*
 * Holds one row of the table named by Tabla in private fields and moves it between those fields
 * and the database through ClassBaseDatos. A row is keyed by IuAño, IuTramo and, only when Tabla
 * is the ImptoUnico table, IuMes. were() turns the current key fields into the WHERE clause used
 * by the read, save and delete methods, so callers set those fields first. CalculoPesos multiplies
 * the Utm columns by a unit value fetched for the period, either for the current row or for every
 * row of the period, which it saves. RecuperaDbf copies rows from a dBASE table into this table
 * through Graba.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace Zallelio
{
    class ClassImpUnico
    {
        //PROPIEDADES

        private Int32 IuMes;
        private Int32 IuAño;
        private Int32 IuTramo;
        private double IuDesdeUtm;
        private double IuHastaUtm;
        private double IuFactor;
        private double IuRebajUtm;
        private double IuDespePesos;
        private double IuHastaPesos;
        private double IuRebajaPesos;
        private double Uf;
        /// <summary>
        /// Set to the INSERT, UPDATE or DELETE name by ExisteRegistro or EliminaRegistro; Graba
        /// passes it to SqlGraba as the kind of write.
        /// </summary>
        private string InsUpd;
        /// <summary>
        /// Last clause built by were(); RecuperaTabla also appends ORDER BY to it, so every method
        /// that runs a keyed statement rebuilds it first.
        /// </summary>
        private string Were;
        /// <summary>
        /// IuDt keeps the result of Recupera (one key), IuDts the result of RecuperaTabla() (all
        /// tramos of the period).
        /// </summary>
        private DataTable IuDt;
        private DataTable IuDts;
        private string Tabla;


        //FIN PROPIEDADES


        //CONSTRUCTOR
        public ClassImpUnico()
        {

            // Starts on the ImptoUnico table; were() and CalculoPesos compare Tabla with this name
            // to decide whether IuMes is part of the key and which unit value applies.
            Tabla = Tablas.ImptoUnico.ToString();
        }
        //FIN CONSTRUCTOR

        //GET Y SET DE LAS PROPIEDADES

         public  DataTable IuDt_
        {
      	    get {	return IuDt;}
	        set {  IuDt = value; }
        }
        public DataTable IuDts_
        {
      	    get {	return IuDts;}
	        set {  IuDts = value; }
        }
        public  Int32 IuMes_
	    {
		    get {	return IuMes;}
		    set {  IuMes = value;}
	    }
		public  Int32 IuAño_
	    {
		    get {	return IuAño;}
		    set {  IuAño = value;}
	    }
		public  Int32 IuTramo_
	    {
		    get {	return IuTramo;}
		    set {  IuTramo = value;}
	    }
		public  double IuDesdeUtm_
	    {
		    get {	return IuDesdeUtm;}
		    set {  IuDesdeUtm = value;}
	    }
		public  double IuHastaUtm_
	    {
		    get {	return IuHastaUtm;}
		    set {  IuHastaUtm = value;}
	    }
		public  double IuFactor_
	    {
		    get {	return IuFactor;}
		    set {  IuFactor = value;}
	    }
		public  double IuRebajUtm_
	    {
		    get {	return IuRebajUtm;}
		    set {  IuRebajUtm = value;}
	    }
		public  double IuDespePesos_
	    {
		    get {	return IuDespePesos;}
		    set {  IuDespePesos = value;}
	    }
		public  double IuHastaPesos_
	    {
		    get {	return IuHastaPesos;}
		    set {  IuHastaPesos = value;}
	    }
		public  double IuRebajaPesos_
	    {
		    get {	return IuRebajaPesos;}
		    set {  IuRebajaPesos = value;}
	    }
		public  double Uf_
	    {
		    get {	return Uf;}
		    set {  Uf = value;}
        }
        public string Tabla_
        {
            get { return Tabla; }
            set { Tabla = value; }
        }
        //FIN GET Y SET DE LAS PROPIEDADES

        //METODOS Y FUNCIONES
        private string ExisteRegistro()
        {
            // Counts rows with the full key including IuTramo; zero rows gives INSERT, any other
            // count UPDATE. Both the result and the rebuilt Were are left in fields for Graba.
            were(true);
            ClassBaseDatos clb = new ClassBaseDatos();
            if (clb.ExisteRegistro("SELECT COUNT(IuTramo) FROM "+Tabla + Were) == false)
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
            }
            return InsUpd;
        }

        /// <summary>
        /// Builds a 10-by-3 array with one row per column: column name, value as text, and the type
        /// code CampoTipo returns for the .NET type name. Row order follows the column list below;
        /// Uf is not written.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] sql = new string[1, 0];
            Subruti sut = new Subruti();
            string[,] sqlGrabacion =  new string[10, 3];
            sqlGrabacion[0, 0] = "IuMes";
            sqlGrabacion[0, 1] = IuMes.ToString();
            sqlGrabacion[0, 2] = sut.CampoTipo(IuMes.GetType().ToString());

            sqlGrabacion[1, 0] = "IuAño";
            sqlGrabacion[1, 1] = IuAño.ToString();
            sqlGrabacion[1, 2] = sut.CampoTipo(IuAño.GetType().ToString());
            sqlGrabacion[2, 0] = "IuTramo";
            sqlGrabacion[2, 1] = IuTramo.ToString();
            sqlGrabacion[2, 2] = sut.CampoTipo(IuTramo.GetType().ToString());

            sqlGrabacion[3, 0] = "IuDesdeUtm";
            sqlGrabacion[3, 1] = IuDesdeUtm.ToString();
            sqlGrabacion[3, 2] = sut.CampoTipo(IuDesdeUtm.GetType().ToString());
            sqlGrabacion[4, 0] = "IuHastaUtm";
            sqlGrabacion[4, 1] = IuHastaUtm.ToString();
            sqlGrabacion[4, 2] = sut.CampoTipo(IuHastaUtm.GetType().ToString());

            sqlGrabacion[5, 0] = "IuFactor";
            sqlGrabacion[5, 1] = IuFactor.ToString();
            sqlGrabacion[5, 2] = sut.CampoTipo(IuFactor.GetType().ToString());

            sqlGrabacion[6, 0] = "IuRebajUtm";
            sqlGrabacion[6, 1] = IuRebajUtm.ToString();
            sqlGrabacion[6, 2] = sut.CampoTipo(IuRebajUtm.GetType().ToString());

            sqlGrabacion[7, 0] = "IuDespePesos";
            sqlGrabacion[7, 1] = IuDespePesos.ToString();
            sqlGrabacion[7, 2] = sut.CampoTipo(IuDespePesos.GetType().ToString());
            sqlGrabacion[8, 0] = "IuHastaPesos";
            sqlGrabacion[8, 1] = IuHastaPesos.ToString();
            sqlGrabacion[8, 2] = sut.CampoTipo(IuHastaPesos.GetType().ToString());
            sqlGrabacion[9, 0] = "IuRebajaPesos";
            sqlGrabacion[9, 1] = IuRebajaPesos.ToString();
            sqlGrabacion[9, 2] = sut.CampoTipo(IuRebajaPesos.GetType().ToString());

            sql = sqlGrabacion;
            return sql;
        }

        /// <summary>
        /// Deletes only the row matching year, month (for ImptoUnico) and tramo, because were(true)
        /// adds IuTramo to the clause.
        /// </summary>
        public bool EliminaRegistro()
        {
            bool Graba = true;
            Subruti sub = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            were(true);
            ClassBaseDatos clb = new ClassBaseDatos();
            Graba = clb.EliminaRegistro(Tabla,Were);
            return Graba;
        }
        public bool Graba()
        {
            bool Graba = true;
            // Must run before SqlGraba: it sets both InsUpd and Were, so a save of an existing key
            // becomes an UPDATE of that row instead of a second INSERT.
            ExisteRegistro();
            Subruti sub = new Subruti();
            ClassBaseDatos clb = new ClassBaseDatos();
            Graba = clb.Graba(sub.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Graba;
        }

        public void Recupera()
        {
            were(true);
            ClassBaseDatos clb = new ClassBaseDatos();
            // The key includes IuTramo, so this normally returns at most one row; LlenaClase
            // copies it into the fields.
            DataTable Dt = clb.TablaConFiltro(Tabla, "SELECT * FROM "+Tabla + Were + " ORDER BY IuTramo");
            LlenaClase(Dt);
            IuDt = Dt;
        }
        public void LlenaClase(DataTable Dt)
        {
            
            // Copies only the first row. With no rows the amounts are reset to zero while IuTramo,
            // IuMes and IuAño keep their values. A database null becomes an empty string through
            // ToString, which Convert rejects with an exception.
            if (Dt.Rows.Count > 0)
            {
                IuTramo             = Convert.ToInt32(Dt.Rows[0]["IuTramo"].ToString());
                IuDesdeUtm          = Convert.ToDouble(Dt.Rows[0]["IuDesdeUtm"].ToString());
                IuHastaUtm          = Convert.ToDouble(Dt.Rows[0]["IuHastaUtm"].ToString());
                IuFactor            = Convert.ToDouble(Dt.Rows[0]["IuFactor"].ToString());
                IuRebajUtm          = Convert.ToDouble(Dt.Rows[0]["IuRebajUtm"].ToString());
                IuDespePesos        = Convert.ToDouble(Dt.Rows[0]["IuDespePesos"].ToString());
                IuHastaPesos        = Convert.ToDouble(Dt.Rows[0]["IuHastaPesos"].ToString());
                IuRebajaPesos       = Convert.ToDouble(Dt.Rows[0]["IuRebajaPesos"].ToString());
            }

            else
            {
                IuDesdeUtm = 0;
                IuHastaUtm = 0;
                IuFactor   = 0;
                IuRebajUtm = 0;
                IuDespePesos = 0;
                IuHastaPesos = 0;
                IuRebajaPesos = 0;
            }
        }
        /// <summary>
        /// Reads every tramo of the current year (and month for ImptoUnico) ordered by IuTramo,
        /// using were(false), and keeps the table in IuDts. Were is left holding the ORDER BY
        /// suffix.
        /// </summary>
        public DataTable RecuperaTabla()
        {
            ClassBaseDatos clb = new ClassBaseDatos();
            were(false);
            StringBuilder sbr = new StringBuilder(Were);
            sbr.Append(" ORDER BY IuTramo");
            Were = sbr.ToString();
            DataTable Dt = clb.TablaConFiltro(Tabla,"SELECT * FROM "+Tabla+Were);
            IuDts = Dt;
            return Dt;
        }
        /// <summary>
        /// Reads another period without disturbing the object: IuMes and IuAño are swapped for the
        /// parsed arguments and restored afterward. Non-numeric text makes Convert.ToInt32 throw
        /// before anything is changed. IuDts is not touched.
        /// </summary>
        public DataTable RecuperaTabla(string Mes, string Año)
        {
            ClassBaseDatos clb = new ClassBaseDatos();
            int MesOrigen = IuMes;
            int AñoOrigen = IuAño;
            IuMes = Convert.ToInt32(Mes);
            IuAño = Convert.ToInt32(Año);
            were(false);
            StringBuilder sbr = new StringBuilder(Were);
            sbr.Append(" ORDER BY IuTramo");
            Were = sbr.ToString();
            DataTable Dt = clb.TablaConFiltro(Tabla,"SELECT * FROM "+ Tabla + Were);
            IuMes = MesOrigen;
            IuAño = AñoOrigen;
            return Dt;
        }
        /// <summary>
        /// For IuMes=3 and IuTramo=2 on the ImptoUnico table the clause ends with " AND IuMes=3 AND
        /// IuTramo=2"; on any other table the month part is left out.
        /// </summary>
        private void were(bool Tramo)
        {
           
            StringBuilder sbr = new StringBuilder(" WHERE IuAño=" + IuAño);
            if (Tabla == Tablas.ImptoUnico.ToString())
            {
                sbr.Append(" AND IuMes=" + IuMes);
            }
            if (Tramo == true)
            {
                sbr.Append(" AND IuTramo=" + IuTramo);
            }
            Were = sbr.ToString();
        }
        public void CalculoPesos( bool SoloTramo)
        {
           ClassDatosFijos clDatosFijos;
           ClassDatosAño clDatosAño;

            // The unit value comes from ClassDatosFijos.DfUtm_ for the month when Tabla is
            // ImptoUnico, otherwise from ClassDatosAño.DtUta_ for the year; it is kept in Uf.
            if (Tabla == Tablas.ImptoUnico.ToString())
            {
                clDatosFijos = new ClassDatosFijos();
                clDatosFijos.DfMes_ = IuMes;
                clDatosFijos.DfAno_ = IuAño;
                clDatosFijos.Recupera();
                
                Uf = clDatosFijos.DfUtm_;
            }
            else
            {
                clDatosAño = new ClassDatosAño();
                clDatosAño.DtAño_ = IuAño;
                clDatosAño.Recupera();
                Uf = clDatosAño.DtUta_;
                
            }
            double UfHasta=0;
            // Only recalculates the fields in memory and does not save. With IuDesdeUtm=10,
            // IuHastaUtm=20, IuRebajUtm=1 and Uf=50 the peso fields become 500, 1000 and 50.
            if (SoloTramo == true)
            {
                UfHasta = IuDesdeUtm * Uf;
                IuDespePesos = Convert.ToDouble(UfHasta);
                UfHasta = IuHastaUtm * Uf;
                IuHastaPesos = Convert.ToDouble(UfHasta);
                UfHasta = IuRebajUtm * Uf;
                IuRebajaPesos = Convert.ToDouble(UfHasta);
                
            }
            else
            {

                // Each row is loaded into the fields by its IuTramo, converted and saved; Graba
                // rebuilds Were with were(true), so the ORDER BY left by RecuperaTabla does not
                // reach the UPDATE. With repeated IuTramo values LlenaClase takes the first match.
                // The fields end holding the last row.
                DataTable Dt = RecuperaTabla(); 
                for (int k = 0; k < Dt.Rows.Count;k++)
                {
                    DataRow[] rows = Dt.Select("IuTramo=" + Dt.Rows[k]["IuTramo"].ToString());
                    LlenaClase(rows.CopyToDataTable());
                    UfHasta = IuDesdeUtm * Uf;
                    IuDespePesos = Convert.ToDouble(UfHasta);
                    UfHasta = IuHastaUtm * Uf;
                    IuHastaPesos = Convert.ToDouble(UfHasta);
                    UfHasta = IuRebajUtm * Uf;
                    IuRebajaPesos = Convert.ToDouble(UfHasta);
                    Graba();
                }
            }
            

        }

        /// <summary>
        /// The dBASE table name is "TABI", then sub.mesp of the month, then characters 2 and 3 of
        /// the year text, which are its last two digits for a four-digit year; a shorter year makes
        /// Substring throw. The listed columns go through LlenaCeroNulo with 0 before the loop
        /// parses them.
        /// </summary>
        public void RecuperaDbf(string Mes, string Año)
        {
            Subruti sub = new Subruti();
            int[] aNumeros = { Convert.ToInt32(Mes), Convert.ToInt32(Año) };
            string Mesp = "TABI" + sub.mesp(aNumeros[0]) + aNumeros[1].ToString().Trim().Substring(2, 2);
            DataTable Dt =sub.Tabla(Mesp,"",ClassParametros.ConexionDbf);
            sub.LlenaCeroNulo(new String[] { "TRAMO", "DESDE", "HASTA", "DESDEUT", "HASTAUT", "FACTOR", "REBAJAUT", "REBAJA" }, 0, ref Dt, true);
            IuMes = aNumeros[0];
            IuAño = aNumeros[1];
            // IuMes and IuAño stay fixed for the whole import, so each dBASE row is saved under
            // its own TRAMO within that period, inserted or updated according to ExisteRegistro.
            for (Int32 l = 0; l < Dt.Rows.Count; l++)
            {
                IuTramo         = Convert.ToInt32(Dt.Rows[l]["TRAMO"].ToString());
                IuDesdeUtm      = Convert.ToDouble(Dt.Rows[l]["DESDEUT"].ToString());
                IuHastaUtm      = Convert.ToDouble(Dt.Rows[l]["HASTAUT"].ToString());
                IuFactor        = Convert.ToDouble(Dt.Rows[l]["FACTOR"].ToString());
                IuRebajUtm      = Convert.ToDouble(Dt.Rows[l]["REBAJAUT"].ToString());
                IuDespePesos    = Convert.ToDouble(Dt.Rows[l]["DESDE"].ToString());
                IuHastaPesos    = Convert.ToDouble(Dt.Rows[l]["HASTA"].ToString());
                IuRebajaPesos   = Convert.ToDouble(Dt.Rows[l]["REBAJA"].ToString());
                Graba();
            }
        }
    }
}
