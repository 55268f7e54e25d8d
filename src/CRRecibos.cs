namespace Zallelio
{
    // Recibo de arriendo (informe Crystal): propiedades, clientes, ciudades, comunas, movimientos y saldos del mes
    public class CRRecibos : CrystalDecisions.CrystalReports.Engine.ReportClass
    {
    }
}
