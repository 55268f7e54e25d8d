/*
 * Runs the rental bookkeeping classes end to end against the store that Entorno.Inicia prepares.
 * It covers properties, clients, tenant and owner movements, monthly balances, guarantors, banks,
 * contacts, branches, permissions, the import from legacy DBF tables, and the monthly receipt sent
 * as a PDF. Static helpers fill records the way a screen does: set the key, call Recupera, set the
 * fields and call Graba, asserting that each write succeeds. Every test calls Entorno.Inicia
 * first, and the DBF tests write their files into the folder it returns. The mail tests start a
 * local SMTP process that drops messages into a Maildir, then read them back with MimeKit.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MimeKit;
using Xunit;

namespace Zallelio.Tests
{
    public class ArriendosTests
    {
        // Como la pantalla: codigo, Recupera (queda en blanco si es nueva), datos, Graba
        static ClassPropiedades Propiedad(string Codigo, string Descri, int RutPro, int RutArr, int Precio)
        {
            // Recupera runs with only the code set. Calling this helper again with an existing
            // code therefore rewrites that row instead of adding one. Contract price and current
            // price start equal, and city and comuna always get the same two codes.
            ClassPropiedades Pr = new ClassPropiedades();
            Pr.PrCodigo_ = Codigo;
            Pr.Recupera();
            Pr.PrDescri_ = Descri; Pr.PrRutPropietario_ = RutPro; Pr.PrRutArrendatario_ = RutArr;
            Pr.PrPrecio_ = Precio; Pr.PrPrecioAct_ = Precio; Pr.PrCiudad_ = "131"; Pr.PrComuna_ = "13101";
            Assert.True(Pr.Graba());
            return Pr;
        }

        static void Cliente(int Rut, string Nombre, int Tipo, string Correo)
        {
            // Tipo is stored in C_CClieProv. In these tests 1 is an owner and 2 a tenant, and
            // RecuperaPorTipo(true) and RecuperaPorTipo(false) return exactly those. The check
            // digit comes from validarut, so it always matches the RUT.
            ClassClientes Cl = new ClassClientes();
            Cl.C_CRut = Rut;
            Cl.RecuperaDatos();
            Cl.C_CNombreRs = Nombre; Cl.C_CClieProv = Tipo; Cl.C_CCorreo = Correo; Cl.C_CDv = new Subruti().validarut(Rut);
            Assert.True(Cl.Graba());
        }

        static ClassMovArrendatarios MovArr(string Prop, int Mes, int Cod, long Debe, long Haber, string Desc)
        {
            ClassMovArrendatarios Ma = new ClassMovArrendatarios();
            // The movement type in the key follows the amounts: any credit gives type 2, otherwise
            // type 1. Code 1 can then hold both a month's charge and its payment without one
            // overwriting the other. The year is always 2024 and the date is day 5 of the month.
            Ma.MaCodPropiedad_ = Prop; Ma.MaAño_ = 2024; Ma.MaMes_ = Mes; Ma.MaTipoMov_ = Haber > 0 ? 2 : 1; Ma.MaCodMov_ = Cod;
            Ma.Recupera();
            Ma.MaDebe_ = Debe; Ma.MaHaber_ = Haber; Ma.MaDesc_ = Desc; Ma.MaFecha_ = new DateTime(2024, Mes, 5);
            Assert.True(Ma.Graba());
            return Ma;
        }

        static ClassMovPropietarios MovPro(string Prop, int Mes, int Cod, long Debe, long Haber)
        {
            ClassMovPropietarios Mp = new ClassMovPropietarios();
            // Same key rule as MovArr, with no date set. The description is "MOV " plus the code,
            // so code 2 gives "MOV 2", which the movements test reads back.
            Mp.MpCodPropiedad_ = Prop; Mp.MpAño_ = 2024; Mp.MpMes_ = Mes; Mp.MpTipoMov_ = Haber > 0 ? 2 : 1; Mp.MpCodMov_ = Cod;
            Mp.Recupera();
            Mp.MpDebe_ = Debe; Mp.MpHaber_ = Haber; Mp.MpDesc_ = "MOV " + Cod;
            Assert.True(Mp.Graba());
            return Mp;
        }

        static string[] Col(DataTable Dt, string Columna)
        {
            // Returns one column of every row, in table order, as trimmed text. Padded character
            // fields and numeric fields then compare against plain strings; a bank code 37 comes
            // back as "37".
            return Dt.Rows.Cast<DataRow>().Select(r => r[Columna].ToString().Trim()).ToArray();
        }

        [Fact]
        public void PropiedadSeGrabaLeeReajustaYSeEliminaSoloLaLeida()
        {
            Entorno.Inicia();
            // P01 is inserted by the helper and then written again by a second Graba on the same
            // object, which adds the extra fields without creating another row.
            ClassPropiedades Pr = Propiedad("P01", "CASA LOS ALAMOS", 0, 0, 450000);
            Pr.PrPDV_ = "K"; Pr.PrSupConst_ = 120; Pr.PrFeContrato_ = new DateTime(2023, 6, 1);
            Assert.True(Pr.Graba());
            Propiedad("P02", "DEPTO CENTRO", 0, 0, 300000);

            ClassPropiedades Le = new ClassPropiedades();
            Le.PrCodigo_ = "P01";
            Le.Recupera();
            Assert.Equal("CASA LOS ALAMOS", Le.PrDescri_.Trim());
            Assert.Equal(new DateTime(2023, 6, 1), Le.PrFeContrato_);
            Assert.Equal("K", Le.PrPDV_.Trim());   // lo que Graba escribe, Recupera lo lee: grabar de nuevo no lo borra
            Assert.Equal(120, Le.PrSupConst_);

            // GrabaReaj writes only the readjustment. Current price and last readjust date change,
            // while the contract price read back below stays 450000; 472500 is 5% above it.
            Le.PrPrecioAct_ = 472500; Le.PrFecUlreaj_ = new DateTime(2024, 3, 1);
            Assert.True(Le.GrabaReaj());
            Le.Recupera();
            Assert.Equal(472500, Le.PrPrecioAct_);
            Assert.Equal(450000, Le.PrPrecio_);
            Assert.Equal(new DateTime(2024, 3, 1), Le.PrFecUlreaj_);
            Le.PrCodigo_ = "P09";
            Le.Recupera();
            Assert.Equal(0, Le.PrSupConst_);   // desconocida: no queda la superficie de la anterior
            Assert.False(Le.GrabaReaj());   // reajusta solo una propiedad que existe
            // With the argument used here, RecuperaToda leaves its result in DtProps_ instead of
            // returning it, ordered so that P01 precedes P02.
            Le.RecuperaToda(true);
            Assert.Equal(new[] { "P01", "P02" }, Col(Le.DtProps_, "PrCodigo"));

            // A separate object reads P01, so Elimina acts on the code it loaded. Afterwards only
            // P02 is listed.
            ClassPropiedades Borra = new ClassPropiedades();
            Borra.PrCodigo_ = "P01";
            Borra.Recupera();
            Assert.True(Borra.Elimina());   // la leida y ninguna otra
            Borra.RecuperaToda(false);
            Assert.Equal(new[] { "P02" }, Col(Borra.DtProps_, "PrCodigo"));
        }

        [Fact]
        public void ClientesPorTipoConVencimientoUltimaCuentaYSusPropiedades()
        {
            Entorno.Inicia();
            ClassBaseDatos Bd = new ClassBaseDatos();
            // CondPago has no wrapper class in this test, so raw SQL inserts a payment condition
            // with code "30" and a 30-day term. C_CCondPago points at it below.
            Assert.True(Bd.Graba("INSERT INTO CondPago (CpCodigo, CpNombre, CpPlazo) VALUES ('30', '30 DIAS', 30)"));
            Cliente(11111111, "JUAN PEREZ", 1, "juan@correo.example");
            Cliente(22222222, "ANA ROJAS", 2, "ana@correo.example");
            Propiedad("P01", "CASA LOS ALAMOS", 11111111, 22222222, 450000);

            ClassClientes Cl = new ClassClientes();
            Cl.C_CRut = 11111111;
            Cl.RecuperaDatos();
            Cl.C_CCondPago = "30"; Cl.C_CTelefono2 = "2222"; Cl.C_CTipoTipoCta = "CTE"; Cl.C_CEncargadoTelef2 = "3333";
            Cl.C_CFechpago = "05"; Cl.C_CbcoSucursal = "PROVIDENCIA"; Cl.C_CDespDias = "LUNES";
            Assert.True(Cl.Graba());
            // The due date is the given date plus the client's term: 1 March 2024 + 30 days = 31
            // March 2024. It is returned as a short date string in the current culture, which is
            // why the expected value is formatted the same way.
            Assert.Equal(new DateTime(2024, 3, 31).ToShortDateString(), Cl.FechaVenc(new DateTime(2024, 3, 1), "11111111"));
            Assert.Equal(new[] { "05", "PROVIDENCIA", "LUNES" }, new[] { Cl.C_CFechpago, Cl.C_CbcoSucursal, Cl.C_CDespDias });   // lo grabado se vuelve a leer
            Assert.Equal("JUAN PEREZ", Cl.Rs_.Trim());
            Assert.Equal("1", Cl.C_CDv);
            // The term is not set on the client; it is filled from the CondPago row that
            // C_CCondPago names.
            Assert.Equal(30, Cl.CPlazoPago_);
            Assert.Equal(2, Cl.RecuperaToda().Rows.Count);
            // With false, only the type 2 client comes back, although two clients exist.
            Assert.Equal(new[] { "22222222" }, Col(Cl.RecuperaPorTipo(false), "CRut"));
            // Nombres looks a name up by table name and key text. An unknown key gives an empty
            // string, as checked further down.
            Assert.Equal("JUAN PEREZ", new ClassBaseDatos().Nombres("Clientes", "11111111"));

            // ultima cuenta corriente: por omision 1301001, luego la grabada
            Assert.Equal("1301001", Cl.RecuperaUltCtaCc("11111111", "Compras"));
            // GrabaUltimaCta stores the current UltimaCta_ for the named book. Before any save,
            // RecuperaUltCtaCc answers 1301001.
            Cl.UltimaCta_ = "1101005";
            Cl.GrabaUltimaCta("Compras");
            Assert.Equal("1101005", Cl.RecuperaUltCtaCc("11111111", "Compras"));
            Assert.Equal("1101005", Cl.RecuperaUltCtaCc("11111111", "Ventas"));   // sin la del libro: la del cliente
            // The overload with no arguments answers for the client already loaded in Cl.
            Assert.Equal("1101005", Cl.RecuperaUltCtaCc());

            // un cliente desconocido no se queda con los datos del anterior
            Assert.Equal("1301001", Cl.RecuperaUltCtaCc("99999999", "Compras"));
            Assert.Equal(new[] { "", "", "", "", "", "0" }, new[] { Cl.Rs_, Cl.C_CCondPago, Cl.C_CTelefono2, Cl.C_CTipoTipoCta, Cl.C_CEncargadoTelef2, Cl.CPlazoPago_.ToString() });
            Assert.Equal("", new ClassBaseDatos().Nombres("Clientes", "99999999"));

            // RecuperaCliArren joins properties with clients. True gives the owner's data and
            // false the tenant's; each table has the single property's row first.
            DataTable Dueños = new ClassPropiedades().RecuperaCliArren(true);
            Assert.Equal("JUAN PEREZ", Dueños.Rows[0]["CNombreRs"]);
            Assert.Equal("ana@correo.example", new ClassPropiedades().RecuperaCliArren(false).Rows[0]["CCorreo"]);

            ClassClientes Borra = new ClassClientes();
            Borra.C_CRut = 11111111;
            Borra.RecuperaDatos();
            Assert.True(Borra.Elimina());   // el leido y ningun otro
            // Cl still works after Borra deleted its client, because RecuperaToda reads the table
            // again.
            Assert.Equal(new[] { "22222222" }, Col(Cl.RecuperaToda(), "CRut"));
        }

        [Fact]
        public void TraspasoDesdeDbfDePropiedadesDueñosArrendatariosYSusCiudades()
        {
            string Datos = Entorno.Inicia();
            // Field names of the legacy property table, in file order. The loop below types them
            // by position.
            string[] Campos = { "PRCODIGO", "PRDESCRI", "PRCALLE", "PRNUMERO", "PROFICIN", "PRBLOCK", "PRVILLA", "PRROLSII", "PROBSER1", "PROBSER2", "PROBSER3", "PRCIUDAD", "PRCOMUNA",
                "PRTIPO", "PRAVALUO", "PRPAGCON", "PRDORMI", "PRLIVCOM", "PRRUTPRO", "PRRUTARR", "PRDIAVEN", "PRINTERE", "PRTIPREA", "PRULTIPC", "PRADMINI", "PRARRVTA", "PRMONEDA", "PRPREVTA", "PRPREARR", "PRPISOS", "PRPESOS",
                "PRULTREA", "PRFECONT" };
            object[,] Def = new object[Campos.Length, 4];
            for (int i = 0; i < Campos.Length; i++)
            {
                // Each Def row is name, type, width and decimals. Fields 0–12 are 20-character
                // text, 13–30 numeric of width 10 and 31–32 dates of width 8, all with 0 decimals.
                Def[i, 0] = Campos[i]; Def[i, 1] = i < 13 ? 'C' : i < 31 ? 'N' : 'D'; Def[i, 2] = i < 13 ? 20 : i < 31 ? 10 : 8; Def[i, 3] = 0;
            }
            // Builds one record in Campos order: 13 text values, then 18 numbers, then the two
            // dates. Owner RUT goes to PRRUTPRO, tenant RUT to PRRUTARR, 1.5 to PRINTERE and the
            // price to PRPREARR. City and comuna go in as names, not codes.
            Func<string, string, int, int, int, string, string, object[]> Fila = (Cod, Des, Pro, Arr, Precio, Ciu, Com) => new object[] {
                Cod, Des, "LOS ALAMOS", "120", "", "", "", "123-4", "", "", "", Ciu, Com,
                1, 90000000, 1, 3, 1, Pro, Arr, 5, 1.5, 12, 3, 10, 1, 0, 0, Precio, 1, 0, new DateTime(2024, 1, 1), new DateTime(2023, 6, 1) };
            Entorno.EscribeDbf(Path.Combine(Datos, "PROPIEDA.DBF"), Def,
                Fila("P01", "CASA LOS ALAMOS", 11111111, 22222222, 450000, "VALPARAISO", "PROVIDENCIA"),
                Fila("P02", "DEPTO CENTRO", 11111111, 33333333, 300000, "SANTIAGO", "OTRA"));
            // Legacy client table. 44444444 owns and rents no property, and neither transfer below
            // picks it up.
            Entorno.EscribeDbf(Path.Combine(Datos, "MAEP_10.DBF"), new object[,] {
                    { "MAEPRUT", 'N', 10, 0 }, { "MAEPDIV", 'C', 1, 0 }, { "MAEPRAS", 'C', 30, 0 }, { "MAEPAPE", 'C', 20, 0 }, { "MAEPAPM", 'C', 20, 0 },
                    { "MAEPDIR", 'C', 30, 0 }, { "MAEPNUM", 'C', 6, 0 }, { "MAEPOFI", 'C', 6, 0 }, { "MAEPFON", 'C', 12, 0 }, { "MAEPCIU", 'C', 20, 0 }, { "MAEPCOM", 'C', 20, 0 }, { "MAEPCTA", 'C', 7, 0 } },
                new object[] { 11111111, "1", "JUAN", "PEREZ", "SOTO", "ALAMEDA", "10", "", "2222", "TALCAHUANO", "MAIPU", "1101003" },
                new object[] { 22222222, "2", "ANA", "ROJAS", "", "PROVIDENCIA", "20", "", "3333", "", "LA REINA", "" },
                new object[] { 44444444, "4", "SIN", "PROPIEDAD", "", "", "", "", "", "", "", "" });

            ClassPropiedades Pr = new ClassPropiedades();
            // TraspasoDbf copies PROPIEDA.DBF into properties. The two actualizaCiudad calls then
            // replace the imported city and comuna names with the codes the assertions expect.
            Pr.TraspasoDbf();
            Pr.actualizaCiudad(true);
            Pr.actualizaCiudad(false);
            Pr.PrCodigo_ = "P01";
            Pr.Recupera();
            Assert.Equal("CASA LOS ALAMOS", Pr.PrDescri_.Trim());
            // PRPREARR becomes the current price, PRRUTARR the tenant, PRINTERE the interest rate
            // and PRFECONT the contract date.
            Assert.Equal(450000, Pr.PrPrecioAct_);
            Assert.Equal(22222222, Pr.PrRutArrendatario_);
            Assert.Equal(1.5, Pr.PrTasaInteres_);
            Assert.Equal(new DateTime(2023, 6, 1), Pr.PrFeContrato_);
            Assert.Equal("05101", Pr.PrCiudad_.Trim());
            Assert.Equal("13123", Pr.PrComuna_.Trim());
            Pr.PrCodigo_ = "P02";
            Pr.Recupera();
            // A city name found in the dictionary, SANTIAGO here, maps to its code.
            Assert.Equal("131", Pr.PrCiudad_.Trim());
            Assert.Equal("13101", Pr.PrComuna_.Trim());   // comuna desconocida: el valor por omision del diccionario

            ClassClientes Cl = new ClassClientes();
            // Clients are created from MAEP_10 only for RUTs a property uses: the owner as type 1
            // and the tenant as type 2. The two actualizaCiudad calls convert their city and
            // comuna names as for properties.
            Cl.TraspasoPropietariosDBF();
            Cl.TraspasoArrentadariosDBF();
            Cl.actualizaCiudad(true);
            Cl.actualizaCiudad(false);
            Assert.Equal(new[] { "11111111" }, Col(Cl.RecuperaPorTipo(true), "CRut"));
            Assert.Equal(new[] { "22222222" }, Col(Cl.RecuperaPorTipo(false), "CRut"));   // 33333333 no esta en MAEP_10
            Cl.C_CRut = 11111111;
            Cl.RecuperaDatos();
            // The name joins MAEPRAS, MAEPAPE and MAEPAPM with single spaces. It has no padding,
            // since this assertion does not trim.
            Assert.Equal("JUAN PEREZ SOTO", Cl.Rs_);
            Assert.Equal("081", Cl.C_CCiudadCodigo.Trim());
            Assert.Equal("13119", Cl.C_CComunaCodigo.Trim());
            DataTable Maep = Cl.DtDbf_;
            // DtDbf_ holds the MAEP_10 table read by the transfer. This overload takes the account
            // from that row's MAEPCTA instead of the 1301001 default.
            Assert.Equal("1101003", Cl.RecuperaUltCtaCc("11111111", ref Maep, "Compras"));
        }

        [Fact]
        public void MovimientosDeArrendatariosYPropietariosDelMes()
        {
            Entorno.Inicia();
            // P01 in March gets charges of 450000 and 35000 and a 400000 payment; P02 also gets a
            // March charge and P01 a February charge. Those last two must stay out of P01's March
            // totals.
            MovArr("P01", 3, 1, 450000, 0, "Canon Arriendo");
            MovArr("P01", 3, 2, 35000, 0, "Luz");
            ClassMovArrendatarios Pago = MovArr("P01", 3, 1, 0, 400000, "Pago");
            MovArr("P02", 3, 1, 300000, 0, "Canon Arriendo");
            MovArr("P01", 2, 1, 450000, 0, "Canon Arriendo");
            // Pago keeps its key of P01, March 2024, type 2, code 1, so this second Graba updates
            // the row and adds nothing.
            Pago.MaHaber_ = 485000;
            Assert.True(Pago.Graba());   // el mismo movimiento se actualiza

            ClassMovArrendatarios Ma = new ClassMovArrendatarios();
            Ma.MaCodPropiedad_ = "P01"; Ma.MaAño_ = 2024; Ma.MaMes_ = 3; Ma.MaTipoMov_ = 2; Ma.MaCodMov_ = 1;
            Ma.Recupera();
            Assert.Equal(485000, Ma.MaHaber_);
            Assert.Equal("Pago", Ma.MaDesc_);
            Assert.Equal(new DateTime(2024, 3, 5), Ma.MaFecha_);
            // Totales_movimientos returns {debits, credits} for the property and month in the key.
            // Debits are 450000 + 35000 = 485000 and credits the updated 485000; P02 and February
            // are left out.
            Assert.Equal(new long[] { 485000, 485000 }, Ma.Totales_movimientos());
            // RecuperaPropiedMesAño lists only P01's March rows (3). RecuperaMesAño lists every
            // property's March rows, ordered by property (4).
            Assert.Equal(3, Ma.RecuperaPropiedMesAño().Rows.Count);
            Assert.Equal(new[] { "P01", "P01", "P01", "P02" }, Col(Ma.RecuperaMesAño(), "MaCodPropiedad"));
            Assert.True(Ma.Elimina());
            // Deleting the payment drops March credits to 0 and leaves debits as they were.
            Assert.Equal(new long[] { 485000, 0 }, Ma.Totales_movimientos());
            ClassMovArrendatarios Luz = new ClassMovArrendatarios();   // solo con la llave
            Luz.MaCodPropiedad_ = "P01"; Luz.MaAño_ = 2024; Luz.MaMes_ = 3; Luz.MaTipoMov_ = 1; Luz.MaCodMov_ = 2;
            Assert.True(Luz.Elimina());
            // 485000 − 35000 = 450000 after the electricity charge is deleted by key alone.
            Assert.Equal(new long[] { 450000, 0 }, Ma.Totales_movimientos());
            ClassMovArrendatarios Gas = new ClassMovArrendatarios();   // nuevo sin Recupera ni descripcion
            Gas.MaCodPropiedad_ = "P01"; Gas.MaAño_ = 2024; Gas.MaMes_ = 3; Gas.MaTipoMov_ = 1; Gas.MaCodMov_ = 3; Gas.MaDebe_ = 20000;
            Assert.True(Gas.Graba());
            // The new charge is saved with no date and no description: 450000 + 20000 = 470000.
            Assert.Equal(new long[] { 470000, 0 }, Ma.Totales_movimientos());

            MovPro("P01", 3, 1, 0, 450000);
            ClassMovPropietarios Mp = MovPro("P01", 3, 2, 45000, 0);
            MovPro("P02", 3, 1, 0, 300000);
            // Owner totals for P01 in March: 45000 debit, 450000 credit. P02's 300000 credit is
            // excluded here, yet it is counted among RecuperaMesAño's three rows.
            Assert.Equal(new long[] { 45000, 450000 }, Mp.Totales_movimientos());
            Assert.Equal(3, Mp.RecuperaMesAño().Rows.Count);
            // Mp still holds the key set by the helper, so Recupera reads the same row again.
            Mp.Recupera();
            Assert.Equal("MOV 2", Mp.MpDesc_);
            Assert.True(Mp.Elimina());
            Assert.Equal(new long[] { 0, 450000 }, Mp.Totales_movimientos());
            ClassMovPropietarios Arr = new ClassMovPropietarios();   // solo con la llave
            Arr.MpCodPropiedad_ = "P01"; Arr.MpAño_ = 2024; Arr.MpMes_ = 3; Arr.MpTipoMov_ = 2; Arr.MpCodMov_ = 1;
            Assert.True(Arr.Elimina());
            // With both P01 March owner movements deleted, the totals are zero. Arr keeps its key,
            // so the next Graba inserts that row anew.
            Assert.Equal(new long[] { 0, 0 }, Mp.Totales_movimientos());
            Arr.MpHaber_ = 450000;   // nuevo sin Recupera ni descripcion
            Assert.True(Arr.Graba());
            Assert.Equal(new long[] { 0, 450000 }, Mp.Totales_movimientos());
        }

        [Fact]
        public void SaldoDelArrendatarioEsElAnteriorMasCargosMenosAbonos()
        {
            Entorno.Inicia();
            Propiedad("P01", "CASA LOS ALAMOS", 11111111, 22222222, 450000);
            // Only February's final balance is set; it becomes March's previous balance.
            ClassSaArrendatarios Feb = new ClassSaArrendatarios();
            Feb.SaPropiedad_ = "P01"; Feb.SaAño_ = 2024; Feb.SaMes_ = 2;
            Feb.Recupera();
            Feb.SaFinal_ = 100000;
            Assert.True(Feb.Graba());
            MovArr("P01", 3, 1, 450000, 0, "Canon Arriendo");
            MovArr("P01", 3, 2, 30000, 0, "Luz");
            MovArr("P01", 3, 1, 0, 400000, "Pago");

            ClassSaArrendatarios Sa = new ClassSaArrendatarios();
            Sa.SaPropiedad_ = "P01"; Sa.SaAño_ = 2024; Sa.SaMes_ = 3;
            // Calcula_Saldo builds and stores March. Previous is February's final of 100000,
            // charges are 450000 + 30000 = 480000, credits are 400000, and final is 100000 +
            // 480000 − 400000 = 180000. The tenant RUT is taken from the property.
            Assert.True(Sa.Calcula_Saldo());
            Sa.Recupera();
            Assert.Equal(new long[] { 100000, 480000, 400000, 180000 }, new[] { Sa.SaAnterior_, Sa.SaCargos_, Sa.SaAbonos_, Sa.SaFinal_ });
            Assert.Equal(22222222, Sa.SaRutArrenda_);
            DataTable Mes = Sa.Recupera_Saldo();
            // The month's rows carry a Nombre column holding the property description.
            Assert.Equal("CASA LOS ALAMOS", Mes.Rows[0]["Nombre"]);

            Assert.True(Sa.Elimina());   // marzo, no febrero
            Assert.Equal(0, Sa.Recupera_Saldo().Rows.Count);
            Feb.Recupera();
            Assert.Equal(100000, Feb.SaFinal_);
        }

        [Fact]
        public void SaldoDelPropietarioUsaLosMovimientosDelMesYNoLosDelAnterior()
        {
            Entorno.Inicia();
            Propiedad("P01", "CASA LOS ALAMOS", 11111111, 22222222, 450000);
            ClassSaPropietarios Feb = new ClassSaPropietarios();
            Feb.SaPropiedad_ = "P01"; Feb.SaAño_ = 2024; Feb.SaMes_ = 2;
            // February's charges and credits are set only to show that March carries over nothing
            // but SaFinal.
            Feb.SaCargos_ = 300000; Feb.SaAbonos_ = 200000; Feb.SaFinal_ = 100000;
            Assert.True(Feb.Graba());
            MovPro("P01", 3, 2, 50000, 0);
            MovPro("P01", 3, 1, 0, 450000);

            ClassSaPropietarios Sa = new ClassSaPropietarios();
            Sa.SaPropiedad_ = "P01"; Sa.SaAño_ = 2024; Sa.SaMes_ = 3;
            Assert.True(Sa.Calcula_Saldo());
            Sa.Recupera();
            // Previous 100000, charges 50000 and credits 450000 give a final of 100000 + 50000 −
            // 450000 = −300000. The owner balance uses the same rule as the tenant's.
            Assert.Equal(new long[] { 100000, 50000, 450000, -300000 }, new[] { Sa.SaAnterior_, Sa.SaCargos_, Sa.SaAbonos_, Sa.SaFinal_ });
            Assert.Equal(11111111, Sa.SaRutPropiet_);
            Assert.Equal(1, Sa.Recupera_Saldo().Rows.Count);
        }

        [Fact]
        public void MovimientosYSaldoAnteriorDeLosDbfAntiguos()
        {
            string Datos = Entorno.Inicia();
            // Monthly movement files are named MA plus month and year and share these three
            // fields. PASMOV.DBF uses the same layout, and its only row never shows up in the
            // results below.
            object[,] Mov = { { "MOCOD", 'C', 6, 0 }, { "MOFECHA", 'D', 8, 0 }, { "MOMONTO", 'N', 10, 0 } };
            Entorno.EscribeDbf(Path.Combine(Datos, "PASMOV.DBF"), Mov, new object[] { "X", new DateTime(2000, 1, 1), 1 });
            Entorno.EscribeDbf(Path.Combine(Datos, "MA022024.DBF"), Mov,
                new object[] { "P01", new DateTime(2024, 2, 5), 450000 }, new object[] { "P02", new DateTime(2024, 2, 5), 300000 });
            Entorno.EscribeDbf(Path.Combine(Datos, "MA032024.DBF"), Mov, new object[] { "P01", new DateTime(2024, 3, 5), 472500 });
            // Yearly balance files are named SA plus the year, with one balance field per month.
            object[,] Sal = { { "SALPROP", 'C', 6, 0 }, { "SALSAL02", 'N', 10, 0 }, { "SALSAL12", 'N', 10, 0 } };
            Entorno.EscribeDbf(Path.Combine(Datos, "SA2024.DBF"), Sal, new object[] { "P01", 25000, 0 }, new object[] { "P02", 7000, 0 });
            Entorno.EscribeDbf(Path.Combine(Datos, "SA2023.DBF"), Sal, new object[] { "P01", 0, 12000 });

            // The first array gives the range as from month, from year, to month, to year; the
            // second gives the from and to property. P01 to P01 yields February's row, then
            // March's.
            DataTable Dt = new ClassMovArrendatarios().RecuperaDbf(new[] { "02", "2024", "03", "2024" }, new[] { "P01", "P01" });
            Assert.Equal(new[] { "450000", "472500" }, Col(Dt, "MOMONTO"));
            Dt = new ClassMovArrendatarios().RecuperaDbf(new[] { "02", "2024", "03", "2024" }, new[] { "P01", "P02" });
            // Rows come file by file in month order, each in its record order.
            Assert.Equal(new[] { "450000", "300000", "472500" }, Col(Dt, "MOMONTO"));

            ClassSaArrendatarios Sa = new ClassSaArrendatarios();
            // March 2024 reads SALSAL02 of SA2024 for P01, which is 25000. January 2024 goes back
            // to SALSAL12 of SA2023, which is 12000.
            Assert.Equal(25000, Sa.SaldoAntDbf("03", "2024", "P01"));
            Assert.Equal(12000, Sa.SaldoAntDbf("01", "2024", "P01"));
        }

        [Fact]
        public void AvalesBancosYCombosConSusNombres()
        {
            Entorno.Inicia();
            ClassAvales Av = new ClassAvales();
            Av.PrCodigo_ = "P01"; Av.PrRutArrendatario_ = 22222222; Av.PrRutAval_ = 5555555;
            Assert.True(Av.Grabar());
            Av.PrRutAval_ = 6666666;
            Assert.True(Av.Grabar());
            Av.PrRutArrendatario_ = 23232323;
            Assert.True(Av.Grabar());
            // Three saves leave two tenants, and Elimina then leaves guarantor 5555555. That only
            // holds if a row is matched by property and guarantor: the second save adds a row for
            // 6666666, and the third moves that row to tenant 23232323, which Elimina removes.
            // OrderBy is there because RecuperaTodos' order is not asserted.
            Assert.Equal(new[] { "22222222", "23232323" }, Col(Av.RecuperaTodos(), "PrRutArrendatario").OrderBy(x => x));
            Assert.True(Av.Elimina());
            Assert.Equal(new[] { "5555555" }, Col(Av.RecuperaTodos(), "PrRutAval"));

            ClassBancos Bc = new ClassBancos();
            // The banks are saved out of code order on one reused object. Each Graba writes the
            // row for the code set at that moment.
            Bc.B_BcCodigo = 37; Bc.B_BcNombre = "BANCO SANTANDER"; Assert.True(Bc.Graba());
            Bc.B_BcCodigo = 1; Bc.B_BcNombre = "BANCO DE CHILE"; Assert.True(Bc.Graba());
            Bc.B_BcCodigo = 12; Bc.B_BcNombre = "BANCO ESTADO"; Assert.True(Bc.Graba());
            Bc.B_BcCodigo = 37;
            Bc.Recupera();
            Assert.Equal("BANCO SANTANDER", Bc.B_BcNombre.Trim());
            Bc = new ClassBancos();   // solo con la llave
            Bc.B_BcCodigo = 12;
            Assert.True(Bc.Elimina());
            Assert.Equal(new[] { "1", "37" }, Col(Bc.RecuperaTabla(), "BcCodigo"));

            ClassBaseDatos Bd = new ClassBaseDatos();
            // Raw SQL inserts a city so NombresCbo has a Ciudad row to resolve.
            Assert.True(Bd.Graba("INSERT INTO Ciudad (Ciudad, Nombre) VALUES ('131', 'SANTIAGO')"));
            // TablaCombo returns a DES column, here sorted by bank name rather than by code.
            Assert.Equal(new[] { "BANCO DE CHILE", "BANCO SANTANDER" }, Col(Bd.TablaCombo("Bancos", ""), "DES"));
            Assert.Equal("BANCO SANTANDER", Bd.NombresCbo("Bancos", "37"));
            Assert.Equal("SANTIAGO", Bd.NombresCbo("Ciudad", "131"));
            // The TbVir lists are reached through the same NombresCbo and TablaCombo calls by
            // passing the enum name as the table. TipoPropiedad comes back in the order listed
            // here.
            Assert.Equal("Arrendada", Bd.NombresCbo(TbVir.Estado.ToString(), "3"));
            Assert.Equal(new[] { "Casa", "Departamento", "Bungalow", "Parcela", "Loc.Comercial" }, Col(Bd.TablaCombo(TbVir.TipoPropiedad.ToString(), ""), "DES"));
        }

        [Fact]
        public void ContactosYSucursalesSeEliminanDeAUno()
        {
            Entorno.Inicia();
            foreach (string Nombre in new[] { "PEDRO", "MARIA" })
            {
                ClassContactos Co = new ClassContactos();
                Co.C_ConRut = 11111111; Co.C_ConNombre = Nombre; Co.C_ConSuc = "01"; Co.C_ConCargo = "GERENTE"; Co.C_ConTelefono1 = "2222";
                Co.C_ConTelefono2 = ""; Co.C_ConCelular1 = ""; Co.C_ConCelular2 = "98765432"; Co.C_ConCorreo1 = Nombre.ToLower() + "@correo.example"; Co.C_ConCorreo2 = "";
                // Both contacts share RUT and branch and are told apart by name.
                Assert.True(Co.Graba());
            }
            ClassContactos Jose = new ClassContactos();   // solo con nombre
            Jose.C_ConRut = 11111111; Jose.C_ConNombre = "JOSE";
            Assert.True(Jose.Graba());
            ClassContactos Con = new ClassContactos();
            Con.C_ConRut = 11111111; Con.C_ConNombre = "MARIA";
            // RecuperaContacto fills C_DtContacto with the row matching RUT and name.
            Con.RecuperaContacto();
            Assert.Equal("maria@correo.example", Con.C_DtContacto.Rows[0]["ConCorreo1"].ToString().Trim());
            Assert.Equal("98765432", Con.C_DtContacto.Rows[0]["ConCelular2"].ToString().Trim());
            // Only MARIA is deleted. The message it shows lands in Entorno.Mensajes, which gathers
            // the test's messages in order.
            Assert.True(Con.EliminaContacto());
            Assert.Equal(new[] { "registro eliminado" }, Entorno.Mensajes);
            // The remaining contacts come back in the order they were saved.
            Assert.Equal(new[] { "PEDRO", "JOSE" }, Col(Con.RecuperaContactos(), "ConNombre"));

            foreach (string Cod in new[] { "01", "02" })
            {
                ClassSucursal Su = new ClassSucursal();
                Su.S_SucRut = 11111111; Su.S_SucCodigo = Cod; Su.S_SucNombre = "SUCURSAL " + Cod; Su.S_SucCalle = "ALAMEDA"; Su.S_SucNumero = Cod;
                Su.S_SucOficina = ""; Su.S_SucComunaCodigo = "13101"; Su.S_SucComunaNombre = "SANTIAGO"; Su.S_SucCiudadCodigo = "131"; Su.S_SucCiudadNombre = "SANTIAGO";
                Su.S_SucEncargadoCompra = ""; Su.S_SucEncargadoCTelefono = ""; Su.S_SucEncargadoCCelular = ""; Su.S_SucEncargadoCCorreo = "";
                Assert.True(Su.Graba());
                Su.S_SucNombre = "CASA " + Cod;
                // The second Graba with the same RUT and code updates the branch name instead of
                // adding a row.
                Assert.True(Su.Graba());
            }
            ClassSucursal Bodega = new ClassSucursal();   // solo codigo y nombre
            Bodega.S_SucRut = 11111111; Bodega.S_SucCodigo = "03"; Bodega.S_SucNombre = "BODEGA";
            Assert.True(Bodega.Graba());
            ClassSucursal Suc = new ClassSucursal();
            Suc.S_SucRut = 11111111; Suc.S_SucCodigo = "01";
            // Recupera fills S_SucDt and copies the row into the branch properties.
            Suc.Recupera();
            Assert.Equal("CASA 01", Suc.S_SucDt.Rows[0]["SucNombre"].ToString().Trim());
            Assert.Equal(new[] { "CASA 01", "ALAMEDA", "13101" }, new[] { Suc.S_SucNombre, Suc.S_SucCalle, Suc.S_SucComunaCodigo });
            Assert.True(Suc.Elimina());
            // Index 1, because index 0 already holds the message from the contact deletion earlier
            // in this test.
            Assert.Equal("Eliminación exitosa", Entorno.Mensajes[1]);
            // One row per code remains, despite the double saves.
            Assert.Equal(new[] { "02", "03" }, Col(Suc.RecuperaDt(), "SucCodigo"));
        }

        [Fact]
        public void AutorizacionesPorNodoDelUsuario()
        {
            Entorno.Inicia();
            DataTable Dt = new DataTable();
            Dt.Columns.Add("Nombre", typeof(string));
            Dt.Columns.Add("Aut", typeof(bool));
            Dt.Rows.Add("Arriendos", true);
            Dt.Rows.Add("Sueldos", false);
            Dt.Rows.Add("Contabilidad", true);
            ClassAutorizaciones Au = new ClassAutorizaciones();
            Au.Usuario_ = "ANA";
            // Graba takes Nombre and Aut pairs for Usuario_. The second call, with Contabilidad
            // turned off, replaces the rows, so three remain instead of six.
            Assert.True(Au.Graba(Dt));
            Dt.Rows[2]["Aut"] = false;
            Assert.True(Au.Graba(Dt));
            Assert.Equal(3, Au.Recupera().Rows.Count);
            Assert.True(Au.Autorizado("Arriendos"));
            Assert.False(Au.Autorizado("Sueldos"));
            Assert.False(Au.Autorizado("Contabilidad"));
            Au.Nodo_ = "Arriendos";
            // EliminaRegistro removes the Nodo_ row of Usuario_, and a node with no row reads as
            // not authorized.
            Assert.True(Au.EliminaRegistro());
            Assert.False(Au.Autorizado("Arriendos"));
            Assert.Equal(2, Au.Recupera().Rows.Count);
            Assert.False(new ClassAutorizaciones { Usuario_ = "" }.Autorizado("Sueldos"));   // sin usuario no hay permiso
        }

        // Datos de marzo 2024 de dos propiedades, con ciudad y comuna
        static void DatosDelMes(string CorreoDueño)
        {
            // The owner of P01 gets the given mail, possibly empty, while P02's owner always has
            // one. Both properties share the same tenant.
            Cliente(11111111, "JUAN PEREZ", 1, CorreoDueño);
            Cliente(22222222, "ANA ROJAS", 2, "ana@correo.example");
            Cliente(33333333, "LUIS SOTO", 1, "luis@correo.example");
            Propiedad("P01", "CASA LOS ALAMOS", 11111111, 22222222, 450000);
            Propiedad("P02", "DEPTO CENTRO", 33333333, 22222222, 300000);
            ClassBaseDatos Bd = new ClassBaseDatos();
            // City and comuna rows let the receipt print names for the codes that Propiedad
            // stores.
            Assert.True(Bd.Graba("INSERT INTO Ciudad (Ciudad, Nombre) VALUES ('131', 'SANTIAGO')"));
            Assert.True(Bd.Graba("INSERT INTO Comuna (Comuna, Nombre) VALUES ('13101', 'SANTIAGO CENTRO')"));
            // P01 gets a 450000 charge and a 400000 payment, so its March final is 50000. P02 has
            // only its 300000 charge.
            MovArr("P01", 3, 1, 450000, 0, "Canon Arriendo");
            MovArr("P01", 3, 1, 0, 400000, "Pago");
            MovArr("P02", 3, 1, 300000, 0, "Canon Arriendo");
            foreach (string Prop in new[] { "P01", "P02" })
            {
                ClassSaArrendatarios Sa = new ClassSaArrendatarios();
                Sa.SaPropiedad_ = Prop; Sa.SaAño_ = 2024; Sa.SaMes_ = 3;
                // Both balances are computed so each receipt has a SaFinal to print.
                Assert.True(Sa.Calcula_Saldo());
            }
        }

        // Servidor smtp de esta maquina (aiosmtpd de Debian, en 127.0.0.1:2525 como dice App.config) que deja los correos en un Maildir
        sealed class ServidorCorreo : IDisposable
        {
            readonly Process Proceso;
            /// <summary>
            /// aiosmtpd's Mailbox handler writes each message as a file in this Maildir's new
            /// subfolder.
            /// </summary>
            readonly string Maildir = Path.Combine(Entorno.Carpeta, "correo");

            public ServidorCorreo()
            {
                // UseShellExecute is false, so python3 runs directly as a child process that
                // Dispose can kill.
                Proceso = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox " + Maildir) { UseShellExecute = false });
                // Polls SiInternet every 100 ms, at most 100 times (about 10 seconds), and carries
                // on even if the server never answers.
                for (int i = 0; i < 100 && !new Subruti().SiInternet(); i++)
                    Thread.Sleep(100);
            }

            public MimeMessage[] Recibidos()
            {
                // Each file in the new subfolder is one received message, parsed with MimeKit.
                return Directory.GetFiles(Path.Combine(Maildir, "new")).Select(f => MimeMessage.Load(f)).ToArray();
            }

            public void Dispose()
            {
                Proceso.Kill();
                // Waiting for exit ensures the process is gone before another test starts a new
                // server.
                Proceso.WaitForExit();
            }
        }

        [Fact]
        public void ReciboDelMesEnPdfLlegaPorCorreoAlArrendatario()
        {
            Entorno.Inicia();
            DatosDelMes("juan@correo.example");
            ClassCorreo Correo = new ClassCorreo();
            // March 2024 for P01 only. Arrendatario_ keeps its default, which sends to the tenant;
            // the next test sets it to false for owners.
            Correo.Mes_ = 3; Correo.año_ = 2024; Correo.Desde_ = "P01"; Correo.Hasta_ = "P01";
            string Carpeta = Path.Combine(Entorno.Carpeta, "recibos");
            using (ServidorCorreo Servidor = new ServidorCorreo())
            {
                // Writes the PDF into Carpeta and sends it. ClassParametros.Mensaje is shown if
                // this fails.
                Assert.True(Correo.Rescatar_correo(Carpeta), ClassParametros.Mensaje);
                string Pdf = Carpeta + "\\ReciboArrendatarioP01.pdf";
                byte[] Bytes = File.ReadAllBytes(Pdf);
                // Code page 1252 maps every byte to a character, so the ASCII markers in the PDF
                // can be searched as text.
                string Texto = Encoding.GetEncoding(1252).GetString(Bytes);
                Assert.StartsWith("%PDF-1.4", Texto);
                Assert.Contains("PrDescri: CASA LOS ALAMOS", Texto);
                Assert.Contains("Nombre: SANTIAGO CENTRO", Texto);
                // The 400000 payment is printed as a negative debit.
                Assert.Contains("MaDebe: -400000", Texto);   // el pago va como abono
                // 0 previous + 450000 − 400000 = 50000.
                Assert.Contains("SaFinal: 50000", Texto);

                MimeMessage M = Servidor.Recibidos().Single();
                Assert.Equal("ana@correo.example", M.To.Mailboxes.Single().Address);
                Assert.Equal("Su cuenta de arriendo esta disponible para ser cancelada", M.Subject);
                Assert.Contains("ANA ROJAS", M.HtmlBody);
                MemoryStream Adjunto = new MemoryStream();
                ((MimePart)M.Attachments.Single()).Content.DecodeTo(Adjunto);
                // The attachment, decoded from its transfer encoding, must be byte for byte the
                // PDF written to disk.
                Assert.Equal(Bytes, Adjunto.ToArray());
            }
        }

        [Fact]
        public void CorreoAlPropietarioSigueConElSiguienteSiUnoNoTieneCorreoYAvisaQueNoSeEnviaronTodos()
        {
            Entorno.Inicia();
            DatosDelMes("");
            ClassCorreo Correo = new ClassCorreo();
            Correo.Mes_ = 3; Correo.año_ = 2024; Correo.Desde_ = "P01"; Correo.Hasta_ = "P02"; Correo.Arrendatario_ = false;
            string Carpeta = Path.Combine(Entorno.Carpeta, "recibos");
            using (ServidorCorreo Servidor = new ServidorCorreo())
            {
                // P01's owner has no mail and is skipped, but P02's owner is still mailed. The
                // call returns false because not every mail went out.
                Assert.False(Correo.Rescatar_correo(Carpeta));
                MimeMessage M = Servidor.Recibidos().Single();
                Assert.Equal("luis@correo.example", M.To.Mailboxes.Single().Address);
                Assert.Equal("Envìo de correo con el monto del arriendo a cancelar", M.Subject);
                Assert.StartsWith("Señor LUIS SOTO", M.HtmlBody);
            }
            Correo.Desde_ = "P02";
            Assert.False(new Subruti().SiInternet());   // sin servidor de correo no se envia
            // With the server gone, SiInternet is false and nothing is sent, so the call returns
            // false.
            Assert.False(Correo.Rescatar_correo(Carpeta));
            // The first run already covered P02, so this file can come from either call.
            Assert.True(File.Exists(Carpeta + "\\ReciboArrendatarioP02.pdf"));
        }
    }
}
