/*
 * Stores and reads one DtUta value per year DtAño in table DatosAno, using the same ExisteRegistro
 * and SqlGraba pattern as ClassCorMon: the filter and the insert/update choice live in fields and
 * are computed right before each save.
 */
using System;
using System.Data;

namespace Zallelio
{
    class ClassDatosAño
    {
        private int DtAño = 0;
        private double DtUta = 0;
        private string Tabla = "DatosAno";
        private String Were="";
        private String InsUpd="";
        private DataTable DtDt = new DataTable();
        public int DtAño_
        {
            get { return DtAño; }
            set { DtAño = value; }
        }
        public double DtUta_
        {
            get { return DtUta; }
            set { DtUta = value; }
        }

        /// <summary>
        /// Limpio true gives no filter; otherwise the filter is by DtAño.
        /// </summary>
        private void were(Boolean Limpio)
        {
            if (Limpio)
                Were = "";
            else
                Were = " WHERE DtAño=" + DtAño;
        }
        /// <summary>
        /// Unlike ClassCorMon, Were keeps the year filter for both INSERT and UPDATE, and SqlGraba
        /// receives it either way.
        /// </summary>
        private String ExisteRegistro()
        {
            were(false);
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            if (!ClaseBD.ExisteRegistro("SELECT COUNT(DtAño) FROM " + Tabla + Were))
                InsUpd = TipoGrabacion.INSERT.ToString();
            else
                InsUpd = TipoGrabacion.UPDATE.ToString();
            return InsUpd;
        }
        /// <summary>
        /// Two lines, DtAño and DtUta, each giving a name, a text value and a CampoTipo tag.
        /// </summary>
        private String[,] ISqlStr(String Cual)
        {
            String[,] Arr = new String[1, 0];
            Subruti ClaseSub = new Subruti();
            String[,] SqlStr;
            SqlStr = new string[2, 3];
            SqlStr[0, 0] = "DtAño"; SqlStr[0, 1] = DtAño.ToString();
            SqlStr[0, 2] = ClaseSub.CampoTipo(DtAño.GetType().ToString());
            SqlStr[1, 0] = "DtUta"; SqlStr[1, 1] = DtUta.ToString();
            SqlStr[1, 2] = ClaseSub.CampoTipo(DtUta.GetType().ToString());

            Arr = SqlStr;
            return Arr;
        }
        public Boolean EliminaRegistro()
        {
            Boolean Siguarda = true;
            Subruti ClaseSub = new Subruti();
            InsUpd = TipoGrabacion.DELETE.ToString();
            were(false);
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            Siguarda = ClaseBD.EliminaRegistro(Tabla, Were);
            return Siguarda;
        }
        /// <summary>
        /// DtAño must be set first; ExisteRegistro runs before SqlGraba because SqlGraba needs its
        /// InsUpd and Were.
        /// </summary>
        public Boolean Graba()
        {
            Boolean Siguarda = true;
            ExisteRegistro();
            Subruti ClaseSub = new Subruti();
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            Siguarda = ClaseBD.Graba(ClaseSub.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return Siguarda;
        }
        /// <summary>
        /// Loads the row for the current DtAño and copies it into the fields. With no row both
        /// fields become 0, so DtAño itself is reset as well.
        /// </summary>
        public void  Recupera()
        {
            were(false);
            ClassBaseDatos ClaseBD = new ClassBaseDatos();
            DataTable TablaT;
            TablaT = ClaseBD.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla+Were);
            LlenaClase(TablaT);
            DtDt = TablaT;
        }
        public void LlenaClase(DataTable Dt)
        {
            if (Dt.Rows.Count > 0)
            {
                // Only the first row is read, and Convert throws on empty or non-numeric text.
                DtAño  = Convert.ToInt32( Dt.Rows[0]["DtAño"].ToString());
                DtUta = Convert.ToDouble(Dt.Rows[0]["DtUta"].ToString());
            }
            else
            {
                DtAño = 0;
                DtUta = 0;
            }
        }
    }
}
