/*
 * Keeps a monthly index table keyed by year and month, with a base value and three other values
 * per month. Callers set the year and month, then call Recupera to load that row or Graba to save
 * it; both build their WHERE clause from those two fields. Graba first runs the existence check,
 * which leaves the insert-or-update mode and filter in shared fields for the save to use.
 * TraspasoDbf copies rows from a DBF table into this table, and RecuperaIPC sums the base value
 * over a range of months.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

namespace Zallelio
{

	class ClassIpc
	{
		string Tabla = "Ipc";

		DataTable DtProp = new DataTable();
		int IpcAño;

		int IpcMes;

		double IpcVal;


		double IpcUf;


		double IpcUs;

		
		double IpcEu;

		string Were;

		string InsUpd;


		DataTable DtProps = new DataTable();

		public int IpcAño_ { get { return IpcAño; } set { IpcAño = value; } }
		public int IpcMes_ { get { return IpcMes; } set { IpcMes = value; } }
		public double IpcVal_ { get { return IpcVal; } set { IpcVal = value; } }
		public double IpcUf_ { get { return IpcUf; } set { IpcUf = value;} }
		public double IpcUs_ { get {return IpcUs;} set { IpcUs = value;} }
		public double IpcEu_ { get { return IpcEu; } set { IpcEu = value;} }

		/// <summary>
		/// Returns true when a row exists for the current year and month. On insert it clears the
		/// filter that were() just stored.
		/// </summary>
		public bool ExisteRegistro()
		{
			bool Sale = false;
			ClassBaseDatos SClase = new ClassBaseDatos();

			if (!SClase.ExisteRegistro("SELECT COUNT(*) FROM " + " " + Tabla + were()))
			{
				InsUpd = TipoGrabacion.INSERT.ToString();
				Were = "";
			}
			else
			{
				InsUpd = TipoGrabacion.UPDATE.ToString();
				Were = were();
				Sale = true;
			}

			return Sale;
		}

		/// <summary>
		/// Also stores the clause in Were, so every call refreshes the shared filter.
		/// </summary>
		string were()
		{
			string Sale = " WHERE IpcAño=" + IpcAño.ToString() + " and IpcMes=" + IpcMes.ToString() + "";
			Were = Sale;
			return Sale;
		}

		public bool Graba()
		{
			bool Sale = true;

			Subruti SubrutiL = new Subruti();
			// Must run before the save because it sets InsUpd and Were.
			ExisteRegistro();

			ClassBaseDatos SClase = new ClassBaseDatos();
			Sale = SClase.Graba(SubrutiL.SqlGraba(Tabla, ISqlStr(Tabla), InsUpd, Were, true));
			return Sale;
		}

		string[,] ISqlStr(string Cual)
		{
			Subruti SubrutiL = new Subruti();
			string[,] Sql = new string[1, 0];
			// Each row holds a column name, the value as text, and the type code from CampoTipo.
			string[,] Sql1 = new string[6, 3] {
			{ "IpcAño", IpcAño.ToString(), SubrutiL.CampoTipo(IpcAño.GetType().ToString())},
			{ "IpcMes", IpcMes.ToString(), SubrutiL.CampoTipo(IpcMes.GetType().ToString())},
			{ "IpcVal", IpcVal.ToString(), SubrutiL.CampoTipo(IpcVal.GetType().ToString())},
			{ "IpcUf", IpcUf.ToString(), SubrutiL.CampoTipo(IpcUf.GetType().ToString())},
			{ "IpcUs", IpcUs.ToString(), SubrutiL.CampoTipo(IpcUs.GetType().ToString())},
			{ "IpcEu", IpcEu.ToString(), SubrutiL.CampoTipo(IpcEu.GetType().ToString())}
			};
			Sql = Sql1;
			return Sql;
		}

		public void Recupera ()
		{
			ClassBaseDatos SClase = new ClassBaseDatos();

			DtProp = SClase.TablaConFiltro(Tabla, "SELECT * FROM " + Tabla + were());
			LlenaClase();
		}

		public void LlenaClase()
		{
			// Clears only the value fields, so the year and month keys used in the query stay set.
			// When no row is found, all four values stay zero.
			InicializaCampos(false);

			if (DtProp.Rows.Count >0)
			{
				double.TryParse(DtProp.Rows[0]["IpcVal"].ToString(), out IpcVal);
				double.TryParse(DtProp.Rows[0]["IpcUf"].ToString(), out IpcUf);
				double.TryParse(DtProp.Rows[0]["IpcUs"].ToString(), out IpcUs);
				double.TryParse(DtProp.Rows[0]["IpcEu"].ToString(), out IpcEu);
			}
		}

		public DataTable RecuperaDbf()
		{
			Subruti SubrutiL = new Subruti();
			DataTable Dt = SubrutiL.Tabla("IPC", "", ClassParametros.ConexionDbf);
			return Dt;
		}

		public void TraspasoDbf()
		{
			DataTable Dt = RecuperaDbf();
			for (int Rr = 0; Rr < Dt.Rows.Count; Rr++)
			{
				LlenaClase(Dt.Rows[Rr]);
				Graba();
			}
		}

		/// <summary>
		/// Expects start year, start month, end year and end month. Both ends are included: month
		/// 11 of one year through month 2 of the next sums four months. Months without a row add
		/// zero, and an end before the start returns zero. The year, month and value fields end up
		/// holding the last month read.
		/// </summary>
		public double RecuperaIPC(int[] DesdeHasta)
		{
			double ValIpc = 0;
			DateTime[] Desde_Hasta = { new DateTime(DesdeHasta[0], DesdeHasta[1], 1), new DateTime(DesdeHasta[2], DesdeHasta[3], 1) };

			for (DateTime I = new System.DateTime(DesdeHasta[0], DesdeHasta[1], 1); I <= Desde_Hasta[1]; I = I.AddMonths(1))
			{
				IpcAño = I.Year;
				IpcMes = I.Month;
				Recupera();
				ValIpc += IpcVal;
			}

			return ValIpc;
		}

		public DataTable RecuperaToda(bool ParaAyuda)
		{
			ClassBaseDatos SClase = new ClassBaseDatos();
			StringBuilder Query = new StringBuilder("select ");

			// The help view returns four columns with the newest month first. Otherwise it returns
			// every column in no set order.
			if (ParaAyuda)
			{

				Query.Append("IpcAño,IpcMes,IpcVal,IpcUf ");
			}
			else
			{
				Query.Append("* ");
			}

			Query.Append(" from " + Tabla);

			if (ParaAyuda)
			{
				Query.Append(" order by " + "IpcAño desc,IpcMes desc");
			}

			DtProps = SClase.TablaConFiltro(Tabla, Query.ToString());
			return DtProps;
		}

		/// <summary>
		/// Maps field names to DBF column names. The other three value fields have no entry.
		/// </summary>
		public Dictionary<string, string> DiccIpc()
		{
			Dictionary<string, string> DiccI = new Dictionary<string, string>();
			DiccI.Add("IpcAño", "IPANO");
			DiccI.Add("IpcMes", "IPMES");
			DiccI.Add("IpcVal", "IPFAC");

			return DiccI;
		}

		void InicializaCampos(bool Todos)
		{
			if (Todos) {
				IpcAño = 0;
                IpcMes = 0; }
                IpcVal = 0;
			IpcUf = 0;
            IpcUs = 0;
			IpcEu = 0;
		}

		public void LlenaClase(DataRow Dr)
		{
			Dictionary<string, string> Dicc = DiccIpc();
			ClassBaseDatos SClase = new ClassBaseDatos();

			InicializaCampos(true);

			int.TryParse(Dr[SClase.DevDic(Dicc, "IpcAño", true)].ToString(), out IpcAño);
			int.TryParse(Dr[SClase.DevDic(Dicc, "IpcMes", true)].ToString(), out IpcMes);
			// Loads the stored values for this year and month before reading IpcVal from the DBF
			// row. Reading IpcVal before this call would lose it, because Recupera clears the
			// value fields.
			Recupera();
			double.TryParse(Dr[SClase.DevDic(Dicc, "IpcVal", true)].ToString(), out IpcVal);
		}
	}
}
