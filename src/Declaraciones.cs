/*
 * Declares contracts in the Zallelio namespace, each made of void methods that take one value: a
 * string, a long, a long array, a Boolean or a DataTable. Since nothing is returned, a class that
 * implements one of them gets data only when these methods are called on it. Several interfaces
 * repeat the same signatures, so one class can satisfy them together.
 */
using System;
using System.Data;
using CrystalDecisions.CrystalReports.Engine;

namespace Zallelio
{
    public interface ICentrosCosto
    {
        void RecuperaCodigoCentro(string Codigo);

        void RecuperaNombreCentro(string Nombre);
    };

    public interface IFecha
    {
        void RecuperaFecha(string Fecha);
    };

    public interface IPlanDeCuentas
    {
        void RecuperaCodigoCuenta(string Codigo);

        void RecuperaNombreCuenta(string Nombre);
    };

    public interface IDoctosPend
    {
        void RecuperaCodigoDoc(string Docu);

        void RecuperaMonto(string Monto);

        void RecuperaVenci(string Venc);
    };

    public interface IRliMayor
    {
        void RecuperaRliFecha(string Fecha);

        void RecuperaRliComp(string Comprob);

        void RecuperaRliGlosa(string Glosa);

        void RecuperaRliCuenta(string Cuenta);

        /// <summary>
        /// Amounts arrive here as one long array, so the receiver gets all of them in a single
        /// call; this declaration does not fix the array's length.
        /// </summary>
        void RecuperaRliMonto(long[] Montos);
    };

    public interface IRetiros
    {
        void RecuperaRetiros(DataTable DtRetiro);
    };

    public interface Ipropiedades
    {
        void RecuperaPrCodigo(string Codigo);

        void RecuperaPrNombre(string Nombre);
    };

    public interface Iusuar
    {
        void RecupAut(Boolean Ok);
    };

    public interface IDocumentos
    {
        /// <summary>
        /// This has the same signature as RecuperaCodigoDoc in IDoctosPend, so a class implementing
        /// both can meet both with one public method unless it implements them explicitly.
        /// </summary>
        void RecuperaCodigoDoc(string Codigo);

        void RecuperaDescri(string Descri);
    };

    public interface IPpto
    {
        void RecuperaCodigo(string Codigo);

        void RecuperaNombre(string Nombre);

        void RecuperaCc(string Cc);
    };

    public interface IOc
    {
        void RecuperaNumero(string Numero);
    };

    public interface IProveedores
    {
        void RecuperaRut(string Rut);

        void RecuperaDig(string Dig);

        void RecuperaNombre(string Nombre);
    };

    /// <summary>
    /// The three signatures match IProveedores exactly, so one public method per pair can receive
    /// calls made through either interface.
    /// </summary>
    public interface IPersonal
    {
        void RecuperaRut(string Rut);

        void RecuperaDig(string Dig);

        void RecuperaNombre(string Nombre);
    };

    public interface Iilas
    {
        void RecuperaIla(long[] IlasDev);
    };

    public interface IDocCompra
    {
        void RecuperaRutv(string Rut);

        void RecuperaDc(string Dv);

        void RecuperaTipo(string Tipo);

        void RecuperaAfec(string Afec);

        void RecuperaNro(string Numero);
    };

    public interface ISaldosBce
    {
        void RecuperaSaldo(long Saldo);
        /// <summary>
        /// The implementer takes a single long and a whole DataTable through separate calls.
        /// </summary>
        void RecuperaCuentas(DataTable Dt);
    };

    public interface IDocCalce
    {
        void RecuperaDocCalce(DataTable Datos);
    };
}
