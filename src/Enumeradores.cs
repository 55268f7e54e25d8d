/*
 * Declares the program's enumerations: plain sets of named constants with no methods or shared
 * state. Other code chooses a case by naming one of their members. No member sets an explicit
 * value, so each member takes the int equal to its position counted from zero. None is marked
 * [Flags], so the values are single positions rather than bits.
 */
using System;

namespace Zallelio
{
    /// <summary>
    /// Values run from MONEDAS = 0 up through CONSOLIDADO in declaration order. Inserting or
    /// reordering a member shifts the value of every member after it, which matters to any code
    /// that stores these values or casts them from int.
    /// </summary>
    enum Tablas
    {
        MONEDAS,
        Region,
        Propiedades,
        Ipc,
        SaldoArrendatarios,
        SaldoPropietarios,
        MovPropietarios,
        MovArrendatarios,
        LIBROCOMPRAS,
        DETALLECOMPRAS,
        Ciudad,
        Comuna,
        Contactos,
        Clientes,
        Sucursal,
        Horario,
        CondPago,
        Bancos,
        FormaPago,
        FechaPago,
        HorarioTabla,
        CentroCosto,
        CentroFamilia,
        CentroGranFam,
        Ccaf,
        Mutual,
        Empresas,
        Comprobantes,
        PLCUENT,
        CECOSTO,
        LIBROVENTAS,
        DETALLEVENTAS,
        OCDETALLE,
        OC,
        LibroHonorarios,
        DetalleHonorarios,
        Afp,
        Isapre,
        DatosFijos,
        ImptoUnico,
        AsigFamiliar,
        Personal,
        PerVariable,
        Cargos,
        HaberesyDesc,
        HaberesyDescVar,
        MovPersonal,
        OcProductos,
        PlcueIfrs,
        T14Ter,
        DatoMensual,
        T14TerRli,
        T14TerSocios,
        T14TerCapPagado,
        Equivalencias,
        Fut,
        FutDet,
        FutRta,
        F1847,
        F1926,
        FutResRtas,
        Ayudas,
        PCTSALDOS,
        Usuarios,
        Tareas,
        Dj1866,
        ObsDocum,
        RegRentas,
        Centralizaciones,
        BancosConfig,
        CompNoConcil,
        RegRli,
        Cm,
        Renta,
        Kp,
        Renta1,
        ImptoGlobal,
        DatosAno,
        Ivas,
        CompBanco,
        CompBancoDet,
        AFijoConf,
        ActivoFijo,
        Pagos,
        UltimaCta,
        /// <summary>
        /// PPTO and Ppto are separate members because C# names are case-sensitive. They get
        /// consecutive values, 85 and 86, and ToString returns each name with its own casing.
        /// </summary>
        PPTO,
        Ppto,
        CompReservado,
        AfijoParam,
        RESUIVA,
        Certisue,
        Finiquito,
        Cierre,
        DjControl,
        DjVencim,
        CumplTrib,
        CertificadoHonorarios,
        Autorizaciones,
        Contrato,
        Vacaciones,
        Transbank,
        CUENTASFINANZAS,
        Avales,
        CONSOLIDADO
    };

    /// <summary>
    /// Several names also appear in Tablas with different values. For example, Tablas.FormaPago is
    /// 18 while TbVir.FormaPago is 2, so casting through int from one enum to the other picks the
    /// wrong member.
    /// </summary>
    enum TbVir
    {
        ApvTipo,
        EstCivil,
        FormaPago,
        FormatoContrato,
        TipoContrato,
        TipoCotIsapre,
        TipoCtaBancaria,
        TipoGrat,
        TipoSueldo,
        Jubilado,
        Sexo,
        TipoHabDesc,
        SeInclCcaf,
        Moneda,
        CalcGrat,
        CalcHr50,
        CalcHr100,
        MesLab,
        TipoHd,
        MovPerTipo,
        GratZona,
        IfrsGrupo,
        IfrsFam,
        TipoComprobante,
        Prioridad,
        EstadoTareas,
        SiiHacer,
        SiiArchDesde,
        SiiTipoArch,
        MonedaEq,
        Centralizaciones,
        Libros,
        TipoBol,
        Modulos,
        TiposUsuarios,
        TipoPropiedad,
        Estado,
        TipoReaj,
        PagoContr,
        CodMovimientos
    }

    enum TipoFecha
    {
        Emision,
        Vencimiento,
        AgrDed,
        Capital,
    };

    /// <summary>
    /// Tablas also has a member named T14Ter. The two do not clash, because enum members are always
    /// reached through their type, as in Tablas.T14Ter.
    /// </summary>
    enum T14Ter
    {
        TipoMov,
        Ingresos,
        Egresos,
        TipoDoc,
        Afecto,
        Libros,
        AgrYdeduc,
        Compra14ter
    };

    /// <summary>
    /// default(TipoBd) is SqlServer, since an enum's default is the value zero and SqlServer is
    /// first.
    /// </summary>
    enum TipoBd
    {
        SqlServer,
        Access,
        MySql,
        Dbf,
    };

    enum Validadores
    {
        Rut,
        Cuenta,
        CuentaDet,
        CentroCosto,
        FactCompra,
        FactVenta,
        BolHonor,
        Numero,
    };

    /// <summary>
    /// TbVir.Libros and T14Ter.Libros are unrelated members that happen to share this enum's name.
    /// </summary>
    enum Libros
    {
        Compras,
        Ventas,
        Honorarios,
        Sueldos,
        ActivoFijo,
        Inicio,
        Comprobantes,
        MovPersonal,
        Personal,
        HabyDesc,
    };

    enum T14TerDesde
    {
        Pantalla,
        Traspaso,
        Inicio,
    };

    /// <summary>
    /// Pesos is 0 and so is the default value. Otro is 4.
    /// </summary>
    enum Monedas
    {
        Pesos,
        Uf,
        Dolar,
        Euro,
        Otro
    };

    enum TipoDoc
    {
        Compra,
        Venta,
        Tipo,
        Honorario,
        Afecto,
        Oc,
        Ingresos,
        Egresos,
    };

    enum SiiDoc
    {
        Compras,
        Ventas,
        Honor,
    };

    enum SiiImpto
    {
        Iva,
        Ila,
        Espec,
    };

    enum TiposCampos
    {
        Numero,
        Caracter,
        Fecha,
        Boleano,
        Decimal,
        Mayor30,
    };

    enum OrigXml
    {
        Sii,
        Paperless,
        Palleros,
        DbNet,
        i360,
        Iconstruye,
        Facturacioncl,
        Nubox,
    };

    enum Valores
    {
        Neto,
        Exento,
        Iva,
        Total,
    };

    /// <summary>
    /// ToString returns these names exactly as written, in upper case, for example "INSERT".
    /// </summary>
    enum TipoGrabacion
    {
        INSERT,
        UPDATE,
        DELETE,
    };
}
