using System;
using System.Data;

namespace Zallelio
{
    class ClassCiudades
    {
        // Tabla Ciudad (Ciudad, Nombre) o Comuna (Comuna, Nombre) por codigo; Filtro es "" o " WHERE ..."
        public DataTable DevComunas(string Tabla, string Filtro)
        {
            ClassBaseDatos Bd = new ClassBaseDatos();
            string[] Cpo = Bd.DatosCbo(Tabla);
            return Bd.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + Filtro + " ORDER BY " + Cpo[0]);
        }
    }
}
