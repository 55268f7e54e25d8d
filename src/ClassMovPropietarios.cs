/*
 * Maps one row of the MovPropietarios table onto private fields exposed through properties; a row
 * is identified by year, month, property code, movement type and movement code. Callers set those
 * key fields, then Recupera loads the rest of the row through LlenaClase, Graba writes every field
 * back as an INSERT or UPDATE, and Elimina deletes the keyed row. ExisteRegistro and Elimina set
 * the shared InsUpd and Were fields that Graba hands to Subruti.SqlGraba. Other methods read all
 * rows of a month, or of one property in a month, and total that property's debits and credits.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;

namespace Zallelio
{
    class ClassMovPropietarios
    {
        private int MpAño;
        private int MpMes;
        private string MpCodPropiedad;
        private int MpRutProp;
        private int MpRutArrend;
        private int MpTipoMov;
        private int MpCodMov;
        private DateTime MpFecha;
        private long MpDebe;
        private long MpHaber;
        /// <summary>
        /// Starts empty because ISqlStr calls ToString and GetType on it; MpCodPropiedad has no
        /// default, so it must be set before Graba builds its column list.
        /// </summary>
        private string MpDesc = "";
        /// <summary>
        /// Were and InsUpd carry the WHERE clause and the operation name from ExisteRegistro or
        /// Elimina to the statement that is run.
        /// </summary>
        private string Were;
        private string InsUpd;

        private string Tabla = "MovPropietarios";
        /// <summary>
        /// Holds the rows last read by Recupera; LlenaClase reads only its first row.
        /// </summary>
        private DataTable DtProp = new DataTable();
        private DataTable DtProps = new DataTable();

        public int MpAño_
        {
            get
            {
                return MpAño;
            }

            set
            {
                MpAño = value;
            }
        }

        public int MpMes_
        {
            get
            {
                return MpMes;
            }

            set
            {
                MpMes = value;
            }
        }

        public string MpCodPropiedad_
        {
            get
            {
                return MpCodPropiedad;
            }

            set
            {
                MpCodPropiedad = value;
            }
        }

        public int MpRutProp_
        {
            get
            {
                return MpRutProp;
            }

            set
            {
                MpRutProp = value;
            }
        }

        public int MpRutArrend_
        {
            get
            {
                return MpRutArrend;
            }

            set
            {
                MpRutArrend = value;
            }
        }

        public int MpTipoMov_
        {
            get
            {
                return MpTipoMov;
            }

            set
            {
                MpTipoMov = value;
            }
        }

        public int MpCodMov_
        {
            get
            {
                return MpCodMov;
            }

            set
            {
                MpCodMov = value;
            }
        }

        public DateTime MpFecha_
        {
            get
            {
                return MpFecha;
            }

            set
            {
                MpFecha = value;
            }
        }

        public long MpDebe_
        {
            get
            {
                return MpDebe;
            }

            set
            {
                MpDebe = value;
            }
        }

        public long MpHaber_
        {
            get
            {
                return MpHaber;
            }

            set
            {
                MpHaber = value;
            }
        }

        public string MpDesc_
        {
            get
            {
                return MpDesc;
            }

            set
            {
                MpDesc = value;
            }
        }

        /// <summary>
        /// Deletes rows matching all five key fields and returns false only when EliminaRegistro
        /// reports failure.
        /// </summary>
        public bool Elimina()
        {
            bool BoEliminado = true;
            Subruti Sr = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            Were = Werep();
            ClassBaseDatos Bd = new ClassBaseDatos();

            if (!Bd.EliminaRegistro(Tabla, Were))
            {
                BoEliminado = false;
            }
            return BoEliminado;
        } //elima registro

        private string Werep()
        {
            // Numbers are concatenated as they are and the property code is quoted through
            // CodPropiedadSql; the leading space lets the clause follow the table name directly.
            return  " WHERE MpAño=" + MpAño + " and MpMes=" + MpMes + " and MpCodPropiedad ='" + CodPropiedadSql() + "' and MpTipoMov=" + MpTipoMov + " and MpCodMov=" + MpCodMov;
        }

        private string CodPropiedadSql()
        {
            // Doubles each single quote so a code like A'B becomes A''B inside the SQL literal; a
            // null code becomes an empty string.
            return (MpCodPropiedad ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Counts rows that match the full key. When none match, it selects INSERT with an empty
        /// WHERE; otherwise it selects UPDATE limited to that key and returns true.
        /// </summary>
        public bool ExisteRegistro()
        {
            bool MiBool = false;
            ClassBaseDatos Bd = new ClassBaseDatos();

            if (!Bd.ExisteRegistro("SELECT COUNT(*) FROM  " + Tabla + Werep()))
            {
                InsUpd = TipoGrabacion.INSERT.ToString();
                Were = "";
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = Werep();
                MiBool = true;
            }

            return MiBool;
        }

        public bool Graba()
        {
            bool BoGrabado = true;
            Subruti Sr = new Subruti();

            // The result is ignored; the call is made so that InsUpd and Were match the row's
            // current existence.
            ExisteRegistro();

            ClassBaseDatos Bd = new ClassBaseDatos();
            BoGrabado = Bd.Graba(Sr.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));

            return BoGrabado;
        } // graba


        /// <summary>
        /// Builds one row per column, holding the column name, the value as text and a type tag
        /// that Sr.CampoTipo derives from the CLR type name, such as System.Int64 for MpDebe.
        /// </summary>
        private string[,] ISqlStr(string Cual)
        {
            Subruti Sr = new Subruti();
            string[,] MatDatos = new string[1, 0];
            MatDatos = new string[,] {  {"MpAño",MpAño.ToString(),Sr.CampoTipo((MpAño).GetType().ToString())},
                                        {"MpMes",MpMes.ToString(),Sr.CampoTipo((MpMes).GetType().ToString())},
                                        {"MpCodPropiedad",MpCodPropiedad.ToString(),Sr.CampoTipo(MpCodPropiedad.GetType().ToString())},
                                        {"MpRutProp",MpRutProp.ToString(),Sr.CampoTipo((MpRutProp).GetType().ToString())},
                                        {"MpRutArrend",MpRutArrend.ToString(),Sr.CampoTipo((MpRutArrend).GetType().ToString())},
                                        {"MpTipoMov",MpTipoMov.ToString(),Sr.CampoTipo((MpTipoMov).GetType().ToString())},
                                        {"MpCodMov",MpCodMov.ToString(),Sr.CampoTipo((MpCodMov).GetType().ToString())},
                                        {"MpFecha",MpFecha.ToString(),Sr.CampoTipo((MpFecha).GetType().ToString())},
                                        {"MpDebe",MpDebe.ToString(),Sr.CampoTipo((MpDebe).GetType().ToString())},
                                        {"MpHaber",MpHaber.ToString(),Sr.CampoTipo((MpHaber).GetType().ToString())},
                                        {"MpDesc",MpDesc.ToString(),Sr.CampoTipo(MpDesc.GetType().ToString())}
                                      };
            return MatDatos;
        }

        private void InicializaCampos()
        {
            MpRutProp = 0;
            MpRutArrend = 0;
            // Uses the same placeholder date that LlenaClase falls back to when the stored date
            // can't be parsed.
            MpFecha = new DateTime(1900, 1, 1);
            MpDebe = 0;
            MpHaber = 0;
            MpDesc = "";
        } // inicializacampos

        /// <summary>
        /// Resets the non-key fields, then copies them from the first loaded row; the key fields
        /// keep whatever the caller set. With no rows, the defaults remain.
        /// </summary>
        public void LlenaClase()
        {
            InicializaCampos();
            DataTable DtP = DtProp;

            if (DtProp.Rows.Count > 0)
            {
                // A failed TryParse sets its out field to zero, so an empty or null column reads
                // as 0.
                int.TryParse(DtP.Rows[0]["MpRutProp"].ToString(), out MpRutProp);
                int.TryParse(DtP.Rows[0]["MpRutArrend"].ToString(), out MpRutArrend);
                // A failed DateTime.TryParse leaves DateTime.MinValue, so the field is reset to
                // the placeholder instead.
                if (!DateTime.TryParse(DtP.Rows[0]["MpFecha"].ToString(), out MpFecha)) MpFecha = new DateTime(1900, 1, 1);
                long.TryParse(DtP.Rows[0]["MpDebe"].ToString(), out MpDebe);
                long.TryParse(DtP.Rows[0]["MpHaber"].ToString(), out MpHaber);
                MpDesc = DtP.Rows[0]["MpDesc"].ToString().Trim();
            }
        } // llena clase

        /// <summary>
        /// Returns the debit total at index 0 and the credit total at index 1 for this property and
        /// month; for example, debits of 100 and 250 give 350 at index 0.
        /// </summary>
        public long[] Totales_movimientos()
        {
            DataTable DtD = RecuperaPropiedMesAño();
            long[] MiTotales;
            MiTotales = new long[2]{0,0};
            // With no rows, Compute returns DBNull, whose text is empty, so the parse fails and
            // the total stays 0.
            long.TryParse(DtD.Compute("SUM(MpDebe)", "").ToString(), out MiTotales[0]);
            long.TryParse(DtD.Compute("SUM(MpHaber)", "").ToString(), out MiTotales[1]);

            return MiTotales;
        }

        public void Recupera()
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            // Reads only rows matching all five key fields before filling the class.
            DataTable Dt = Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Werep());
            DtProp = Dt;
            LlenaClase();
        }

        /// <summary>
        /// Returns every movement type and code for one property in the set year and month.
        /// </summary>
        public DataTable RecuperaPropiedMesAño()
        {
            ClassBaseDatos Bd = new ClassBaseDatos();           
            DataTable Dt = Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + WerePropi() );
            return Dt;
        }
        /// <summary>
        /// Returns every property's rows for the set year and month.
        /// </summary>
        public DataTable RecuperaMesAño()
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            DataTable Dt = Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + WereMmAa());
            return Dt;
        }
        
        private string WerePropi()
        {
            return " WHERE MpAño=" + MpAño + " and MpMes=" + MpMes + " and MpCodPropiedad ='" + CodPropiedadSql() + "'";
        }
        private string WereMmAa()
        {
            // The ORDER BY sits inside the clause, so nothing can be appended after it.
            return " WHERE MpAño=" + MpAño + " and MpMes=" + MpMes + " order by MpCodPropiedad" ;
        }

    }//clssmovpropietarios
}
