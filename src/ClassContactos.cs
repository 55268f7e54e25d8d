/*
 * Holds one row of the Contactos table, identified by the pair ConNombre and ConRut, and reads,
 * saves or deletes it through ClassBaseDatos and Subruti. Callers set the C_ properties first.
 * Graba and EliminaContacto both call ExisteRegistro, which counts matching rows and sets InsUpd
 * and Were; the later save or delete reads that shared state. RecuperaContactos loads every row
 * for a ConRut into C_DtContactos, and RecuperaContacto loads the row matching both name and
 * ConRut into C_DtContacto.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Zallelio
{
   public class ClassContactos
    {
        // variables privadas
        private Int32 ConRut;
        /// <summary>
        /// The text fields start empty so ISqlStr can call ToString on any field the caller never
        /// set; a null assigned through a property would make that call throw.
        /// </summary>
        private String ConSuc = "";
        private String ConNombre = "";
        private String ConCargo = "";
        private String ConTelefono1 = "";
        private String ConTelefono2 = "";
        private String ConCelular1 = "";
        private String ConCelular2 = "";
        private String ConCorreo1 = "";
        private String ConCorreo2 = "";
        /// <summary>
        /// Were and InsUpd are set by ExisteRegistro: Were is "" for a new row, or a WHERE clause
        /// on name and ConRut for an existing one.
        /// </summary>
        private String Were;
        private String InsUpd;
        private System.Data.DataTable DtContactos;
        private System.Data.DataTable DtContacto;
        // variables publicas
        public System.Data.DataTable C_DtContactos
        {
            get { return DtContactos; }
            set { DtContactos = value; }
        }
        public System.Data.DataTable C_DtContacto
        {
            get { return DtContacto; }
            set { DtContacto = value; }
        }
        public String C_Were
        {
            get { return Were; }
            set { Were = value; }
        }
        public String C_InsUpd
        {
            get { return InsUpd; }
            set { InsUpd = value; }
        }
        public Int32 C_ConRut
        {
            get { return ConRut; }
            set { ConRut = value; }
        }
        public String C_ConSuc
        {
            get { return ConSuc; }
            set { ConSuc = value; }
        }
        public String C_ConNombre
        {
            get { return ConNombre; }
            set { ConNombre = value; }
        }
        public String C_ConCargo
        {
            get { return ConCargo; }
            set { ConCargo = value; }
        }
        public String C_ConTelefono1
        {
            get { return ConTelefono1; }
            set { ConTelefono1 = value; }
        }
        public String C_ConTelefono2
        {
            get { return ConTelefono2; }
            set { ConTelefono2 = value; }
        }
        public String C_ConCelular1
        {
            get { return ConCelular1; }
            set { ConCelular1 = value; }
        }
        public String C_ConCelular2
        {
            get { return ConCelular2; }
            set { ConCelular2 = value; }
        }
        public String C_ConCorreo1
        {
            get { return ConCorreo1; }
            set { ConCorreo1 = value; }
        }
        public String C_ConCorreo2
        {
            get { return ConCorreo2; }
            set { ConCorreo2 = value; }
        }
        // métodos publicos 
        public Boolean Graba()
        {
            String Tabla = "Contactos";
            Boolean bRetorno = true;
            // This must run before SqlGraba, because it fills the InsUpd and Were values passed to
            // it on the next line.
            ExisteRegistro();
            ClassBaseDatos clase = new ClassBaseDatos();
            Subruti Subr = new Subruti();
            // grabación a base de datos
            bRetorno = clase.Graba(Subr.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
            return bRetorno;
        }
        private String[,] ISqlStr(String Cual)
        {
            String[,] a = new String[1, 0];
            Subruti clase = new Subruti();
            // Ten rows, one per column, each holding the column name, the value as text and the
            // type code CampoTipo returns for the field's runtime type name. The first dimension
            // must equal the number of filled rows, so adding a column means growing it.
            String[,] c = new String[10, 3];

            c[0, 0] = "ConRut";
            c[0, 1] = ConRut.ToString();
            c[0, 2] = clase.CampoTipo(ConRut.GetType().ToString());

            c[1, 0] = "ConSuc";
            c[1, 1] = ConSuc.ToString();
            c[1, 2] = clase.CampoTipo(ConSuc.GetType().ToString());

            c[2, 0] = "ConCargo";
            c[2, 1] = ConCargo.ToString();
            c[2, 2] = clase.CampoTipo(ConCargo.GetType().ToString());

            c[3, 0] = "ConNombre";
            c[3, 1] = ConNombre.ToString();
            c[3, 2] = clase.CampoTipo(ConNombre.GetType().ToString());

            c[4, 0] = "ConTelefono1";
            c[4, 1] = ConTelefono1.ToString();
            c[4, 2] = clase.CampoTipo(ConTelefono1.GetType().ToString());

            c[5, 0] = "ConTelefono2";
            c[5, 1] = ConTelefono2.ToString();
            c[5, 2] = clase.CampoTipo(ConTelefono2.GetType().ToString());

            c[6, 0] = "ConCelular1";
            c[6, 1] = ConCelular1.ToString();
            c[6, 2] = clase.CampoTipo(ConCelular1.GetType().ToString());

            c[7, 0] = "ConCorreo1";
            c[7, 1] = ConCorreo1.ToString();
            c[7, 2] = clase.CampoTipo(ConCorreo1.GetType().ToString());

            c[8, 0] = "ConCorreo2";
            c[8, 1] = ConCorreo2.ToString();
            c[8, 2] = clase.CampoTipo(ConCorreo2.GetType().ToString());

            c[9, 0] = "ConCelular2";
            c[9, 1] = ConCelular2.ToString();
            c[9, 2] = clase.CampoTipo(ConCelular2.GetType().ToString());

            a = c;
            return a;
        }
        public System.Data.DataTable RecuperaContactos()
        {
            String Tabla = "Contactos";
            ClassBaseDatos Cla = new ClassBaseDatos();
            // ConRut is an Int32 joined in without quotes, so it is compared as a number; the
            // result is also kept in C_DtContactos.
            System.Data.DataTable Dt = Cla.TablaConFiltro(Tabla, "SELECT * FROM Contactos WHERE ConRut=" + ConRut);
            C_DtContactos = Dt;
            return Dt;
        }
        public void RecuperaContacto()
        {
            // Escapa doubles quotes, so a name a'b becomes 'a''b' inside the literal.
            System.Text.StringBuilder a = new System.Text.StringBuilder("SELECT * FROM Contactos WHERE ConNombre='" + Escapa(ConNombre) + "'");
            a.Append(" AND ConRut=" + ConRut.ToString());
            ClassBaseDatos clase = new ClassBaseDatos();
            System.Data.DataTable c = clase.TablaConFiltro("Contactos", a.ToString());
            this.DtContacto = c;
            return;
        }
        private String ExisteRegistro()
        {
            ClassBaseDatos clase = new ClassBaseDatos();
            System.Text.StringBuilder a = new System.Text.StringBuilder(
                "SELECT COUNT(*) FROM Contactos WHERE ConNombre='" + Escapa(ConNombre));
            a.Append("' AND ConRut=" + ConRut.ToString());

            // With no matching row the save becomes an INSERT with an empty Were. Otherwise it
            // becomes an UPDATE limited to the same name and ConRut pair that was counted.
            if (!clase.ExisteRegistro(a.ToString()))
            {
                InsUpd = TipoGrabacion.INSERT.ToString(); 
                Were = "";
            }
            else
            {
                InsUpd = TipoGrabacion.UPDATE.ToString();
                Were = " WHERE ConNombre='" + Escapa(ConNombre) + "' AND ConRut=" + ConRut.ToString();
            };
            // Returns the chosen mode text; callers here read the InsUpd field instead.
            return InsUpd;
        }
        private static String Escapa(String Valor)
        {
            // A null value is returned unchanged. Concatenating it into SQL then gives an empty
            // name literal ''.
            return Valor == null ? Valor : Valor.Replace("'", "''");
        }
        // eliminar un registro
        public Boolean EliminaContacto()
        {
            Boolean EdnOk = true;
            ExisteRegistro();
            // Were is "" when no row matches, so nothing is deleted and EdnOk stays true. Any real
            // clause starts with " WHERE" and passes the length test.
            if (Were.ToString().Trim().Length > 2)
            {
                String Tabla = "Contactos";
                Subruti Subr = new Subruti();
                ClassBaseDatos clse = new ClassBaseDatos();
                EdnOk = clse.EliminaRegistro(Tabla, Were);
                // The result is reported to the user in a message box and also returned to the
                // caller.
                if (EdnOk) { MessageBox.Show("registro eliminado"); }
                else { MessageBox.Show("no se pudo eliminar registro"); }
            }
            return EdnOk;
        }
    }
}
