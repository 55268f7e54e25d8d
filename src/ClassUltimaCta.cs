/*
 * Keeps, for each company and client pair, the last account number used in purchases, sales and
 * fee books, stored in one row of the UltimaCta table. The constructor creates that table when it
 * is missing. were builds the key filter from UltEmpresa and UltCliente and stores it in Were;
 * ExisteRegistro relies on that side effect to choose INSERT or UPDATE before Graba writes.
 * RescataUltimo scans twelve months of book detail and fills in accounts that are still zero.
 * Recupera, UltimasCtas and LlenaClase read the stored row back.
 */
using System;
using System.Data;
using System.Text;

namespace Zallelio
{
    class ClassUltimaCta
    {
        /// <summary>
        /// UltEmpresa and UltCliente form the row key used by every WHERE clause built in were.
        /// </summary>
        private int UltEmpresa = 0;
        private int UltCliente = 0;
        /// <summary>
        /// Last account per book: UltCompra for purchases, UltVenta for sales and UltHonorarios for
        /// fees. These are the columns read by UltimasCtas and LlenaClase.
        /// </summary>
        private int UltCompra = 0;
        private int UltVenta  = 0;
        private int UltHonorarios = 0;
        private string Tabla = "UltimaCta";
        /// <summary>
        /// Filter text last built by were, or cleared by ExisteRegistro for an insert. Graba passes
        /// it on unchanged.
        /// </summary>
        private string Were;
        /// <summary>
        /// When set, detail rows are read through the DCORUT and DCOCTA columns instead of
        /// DetRutPro and DetCuenta.
        /// </summary>
        private bool DBF = false;
        /// <summary>
        /// Holds the UPDATE or INSERT name chosen by ExisteRegistro. Graba must call ExisteRegistro
        /// first so this is current.
        /// </summary>
        private string InsUpd;

#region Get Y Set
        public int UltEmpresa_
        {
            set { UltEmpresa = value; }
            get { return UltEmpresa; }
        }

        public int UltCliente_
        {
            set { UltCliente = value; }
            get { return UltCliente; }
        }

        public int UltCompra_
        {
            set { UltCompra = value; }
            get { return UltCompra; }
        }

        public int UltVenta_
        {
            set { UltVenta = value; }
            get { return UltVenta; }
        }

        public int UltHonorarios_
        {
            set { UltHonorarios = value; }
            get { return UltHonorarios; }
        }

        public bool DBF_
        {
            set { DBF = value; }
            get { return DBF; }
        }
#endregion
        /// <summary>
        /// Result of the last Recupera query; LlenaClase reads its first row.
        /// </summary>
        DataTable DtUl = new DataTable();

        public ClassUltimaCta()
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            bool TipoSQL = ClassParametros.BaseDatosDefecto == TipoBd.SqlServer.ToString();
            DataTable Dt = Bd.TablasBaseDatos(TipoSQL);
            StringBuilder Sb = new StringBuilder();
            // The table is created only when absent, so building this class again does not
            // recreate the table.
            if (Bd.SiExisteTabla(Tabla, TipoSQL) == false)
            {
                Sb.Append( Bd.DevuelveStringTabla(Tabla, TipoSQL, false));
                Bd.Graba(Sb.ToString());
            }
        }

        /// <summary>
        /// Counts rows matching the current key. A match selects UPDATE and keeps the key filter
        /// for it; no match selects INSERT and empties Were, since an insert takes no WHERE clause.
        /// </summary>
        private bool ExisteRegistro()
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            bool Hay = Bd.ExisteRegistro("SELECT COUNT(*) FROM " + Tabla + were(false));
            
            if (Hay)
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
            } else {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            
            return Hay;
        }

        /// <summary>
        /// Writes the five fields as a single row. It inserts or updates depending on whether the
        /// current UltEmpresa and UltCliente pair already exists.
        /// </summary>
        public bool Graba()
        {
            bool Respuesta = true;
            ExisteRegistro();
            Subruti Sb = new Subruti();
            ClassBaseDatos Bd = new ClassBaseDatos();
            Respuesta = Bd.Graba(Sb.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd,Were,true));
            return Respuesta;
        }

        /// <summary>
        /// Builds a five by three array with one row per column: the column name, the value as
        /// text, and the type code from CampoTipo for the field's runtime type name.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            string[,] Vm = new string[1, 0];
            Subruti Sb = new Subruti();
            string[,] Valores ={
                { "UltEmpresa", UltEmpresa.ToString(), Sb.CampoTipo("" + UltEmpresa.GetType().ToString()) },
                { "UltCliente", UltCliente.ToString(), Sb.CampoTipo("" + UltCliente.GetType().ToString()) },
                { "UltCompra", UltCompra.ToString(), Sb.CampoTipo(""+UltCompra.GetType().ToString()) },
                { "UltVenta", UltVenta.ToString(), Sb.CampoTipo(""+UltVenta.GetType().ToString()) },
                { "UltHonorarios", UltHonorarios.ToString(), Sb.CampoTipo(""+UltHonorarios.GetType().ToString()) }
            };
            Vm = Valores;
            return Vm;
        }

        /// <summary>
        /// With Limpio true the stored filter is cleared; with false it is rebuilt from the current
        /// key. Either way the result is both stored in Were and returned.
        /// </summary>
        private string were(bool Limpio)
        {
            if(Limpio)
            {
                Were = "";
            } else
            {
                // Both key values go straight into the SQL text as numbers. For example, 5 and 7
                // give " WHERE UltEmpresa=5 and UltCliente=7".
                Were = " WHERE UltEmpresa="+UltEmpresa.ToString()+" and UltCliente="+UltCliente;
            }
            
            return Were;
        }

        /// <summary>
        /// Deletes the row for the current key and reports the outcome through
        /// ClassParametros.Mensaje as well as through the return value.
        /// </summary>
        public bool Elimina()
        {
            bool Respuesta = true;
            were(false);
            ClassBaseDatos Bd = new ClassBaseDatos();
            if (Bd.EliminaRegistro(Tabla, Were))
            {
                ClassParametros.Mensaje = "Eliminación exitosa";
            }
            else
            {
                ClassParametros.Mensaje = "no se pudo eliminar";
                Respuesta = false;
            }
            return Respuesta;
        }

        /// <summary>
        /// Loads the stored accounts for the current key into the fields. When no row matches,
        /// LlenaClase leaves all three accounts at zero.
        /// </summary>
        public void Recupera()
        {
            if (UltCliente.ToString().Trim().Length > 0)
            {
                ClassBaseDatos Db = new ClassBaseDatos();
                DataTable Dt = Db.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + were(false));
                DtUl = Dt;
                LlenaClase();
            }
        }

        /// <summary>
        /// Dmes and Daño must parse as a valid month and year, or Convert and the DateTime
        /// constructor throw.
        /// </summary>
        public  void RescataUltimo(bool DesdeLibros, string Dmes, string Daño)
        {
            Subruti Sb = new Subruti();
            // Position in this array decides the source: indexes 0 and 1 read through
            // ClassFacturas, and index 2 reads through ClassHonorarios.
            string[] ArListaLibro = { Libros.Compras.ToString(), Libros.Ventas.ToString(), Libros.Honorarios.ToString() };
            DataSet Ds = new DataSet();
            DataTable Dt = new DataTable();
            int[] Cuentas = { 0, 0, 0 };
            bool Cero = true;


            if (DesdeLibros)
            {
                ClassFacturas Fc = new ClassFacturas(""+UltEmpresa,"1","2018",Libros.Compras.ToString(),true);
                ClassHonorarios Hn = new ClassHonorarios("" + UltEmpresa, "1", "2018", true);
                DateTime[] Fechas = {
                    new DateTime(Convert.ToInt32(Daño),Convert.ToInt32(Dmes), 1),
                    DateTime.Now };
                // The window runs from the given month back one year, and the end is exclusive.
                // For example, Dmes 3 and Daño 2020 visit March 2020 down to April 2019, which is
                // twelve months.
                Fechas[1] = Fechas[0].AddYears(-1);
                for (DateTime I = Fechas[0]; I > Fechas[1]; I = I.AddMonths(-1))
                {
                    for(int J = 0;J<ArListaLibro.Length;J++)
                    {
                        // The detail table is taken by the Detalle name. If a month's DataSet
                        // lacks it, Dt is null and Rows throws.
                        if (J <= 1)
                        {
                            Fc.DBF_ = DBF;
                            Fc.F_FacMes = I.Month;
                            Fc.F_FacAno = I.Year;
                            Ds = Fc.RecupArchivos(ArListaLibro[J], I.Month.ToString(), I.Year.ToString(), DBF);
                            Dt = Ds.Tables[EncabDetalle.Detalle.ToString()];
                        } else
                        {
                            Hn.DetMes_ = I.Month;
                            Hn.DetAno_ = I.Year;
                            Ds = Hn.RecupArchivos(ArListaLibro[J], I.Month.ToString(), I.Year.ToString(), DBF);
                            Dt = Ds.Tables[EncabDetalle.Detalle.ToString()];
                        }
                        for(int K = 0;K<Dt.Rows.Count;K++)
                        {
                            // UltCliente is reset before each parse, so a row whose RUT does not
                            // parse gives zero and is skipped by the check below.
                            UltCliente = 0;
                            if (DBF)
                            {
                                int.TryParse(Dt.Rows[K]["DCORUT"].ToString(), out UltCliente);
                            } else
                            {
                                int.TryParse(Dt.Rows[K]["DetRutPro"].ToString(),out UltCliente);
                            }

                            if (UltCliente > 0)
                            {
                                // The stored accounts for this client are loaded first, so the
                                // save below keeps the other two books' values. Only the current
                                // book's account is replaced from the row.
                                Cuentas = UltimasCtas();
                                UltCompra = Cuentas[0];
                                UltVenta = Cuentas[1];
                                UltHonorarios = Cuentas[2];
                                Cero = false;
                                // Cero ends true only when the stored account for this book is
                                // zero. A book that already has an account is therefore never
                                // overwritten; the first row seen in the newest month fills it.
                                switch (J)
                                {
                                    case 0:
                                        if (DBF)
                                        {
                                            int.TryParse(Dt.Rows[K]["DCOCTA"].ToString(), out UltCompra);
                                        } else
                                        {
                                            int.TryParse(Dt.Rows[K]["DetCuenta"].ToString(), out UltCompra);
                                        }
                                        if(Cuentas[0]==0)
                                        {
                                            Cero = true;
                                        }

                                        break;
                                    case 1:
                                        if (DBF)
                                        {
                                            int.TryParse(Dt.Rows[K]["DCOCTA"].ToString(), out UltVenta);
                                        } else
                                        {
                                            int.TryParse(Dt.Rows[K]["DetCuenta"].ToString(), out UltVenta);
                                        }
                                        if (Cuentas[1] == 0)
                                        {
                                            Cero = true;
                                        }
                                        break;
                                    case 2:
                                        if (DBF)
                                        {
                                            int.TryParse(Dt.Rows[K]["DCOCTA"].ToString(), out UltHonorarios);
                                        } else
                                        {
                                            int.TryParse(Dt.Rows[K]["DetCuenta"].ToString(), out UltHonorarios);
                                        }
                                        if (Cuentas[2] == 0)
                                        {
                                            Cero = true;
                                        }
                                        break;
                                }
                                if (Cero)
                                {
                                    Graba();
                                }
                            }
                        }
                    }
                }
            } else
            {

            }
        }

        /// <summary>
        /// Returns the stored purchases, sales and fees accounts for the current key, in that
        /// order. Each one stays 0 when no row exists or its value does not parse. This also
        /// refreshes Were as a side effect.
        /// </summary>
        public int[] UltimasCtas()
        {
            int[] Cuentas = { 0, 0, 0 };
            ClassBaseDatos Bd = new ClassBaseDatos();
            System.Text.StringBuilder Sb = new System.Text.StringBuilder("select UltCompra,UltVenta,UltHonorarios from " + Tabla);
            Sb.Append(were(false));
            DataTable Dt = Bd.TablaConFiltro(Sb, "");
            if (Dt.Rows.Count > 0)
            {
                int.TryParse(Dt.Rows[0]["UltCompra"].ToString(), out Cuentas[0]);
                int.TryParse(Dt.Rows[0]["UltVenta"].ToString(), out Cuentas[1]);
                int.TryParse(Dt.Rows[0]["UltHonorarios"].ToString(), out Cuentas[2]);
            }
            return Cuentas;
        }

        /// <summary>
        /// Picks one account by book name; any name other than the three listed returns 0.
        /// </summary>
        public int UltimasCtas(string Libro)
        {
            int CtaU = 0;
            int[] Cu = UltimasCtas();
            switch (Libro)
            {
                case "Compras":
                    CtaU = Cu[0];
                    break;
                case "Ventas":
                    CtaU = Cu[1];
                    break;
                case "Honorarios":
                    CtaU = Cu[2];
                    break;
            }
            return CtaU;
        }

        public void LlenaClase()
        {
            Subruti Sb = new Subruti();
            DataTable Dt = DtUl;
            // The accounts are zeroed first so an empty result does not leave values from an
            // earlier client.
            UltHonorarios = 0;
            UltCompra = 0;
            UltVenta = 0;
            if (DtUl.Rows.Count>0)
            {
                int.TryParse(Dt.Rows[0]["UltCompra"].ToString(), out UltCompra);
                int.TryParse(Dt.Rows[0]["UltVenta"].ToString(), out UltVenta);
                int.TryParse(Dt.Rows[0]["UltHonorarios"].ToString(), out UltHonorarios);
            }
        }
    }
}
