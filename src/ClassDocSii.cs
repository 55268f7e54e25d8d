/*
 * Classifies a document type code by testing whether it is in one of several fixed code lists.
 * Each Si method hands its list to the shared Esta helper. The lists overlap (33 is in both
 * Facturas and Electronicos), so one code can pass several tests.
 */
using System;

namespace Zallelio
{
    // Clasifica el tipo de documento del SII (FacTipoSii) segun los codigos publicados por el SII
    class ClassDocSii
    {
        private int[] Facturas = { 30, 33 };
        private int[] NotasCredito = { 60, 61 };
        private int[] NotasDebito = { 55, 56 };
        private int[] FacturasCompra = { 45, 46 };
        private int[] Exportaciones = { 101, 110, 111, 112 };
        private int[] Boletas = { 35, 38, 39, 41 };
        private int[] Transbank = { 48 };
        private int[] Electronicos = { 33, 34, 39, 41, 43, 46, 52, 56, 61, 110, 111, 112 };

        public ClassDocSii()
        {
        }

        public bool SiFactura(string Codigo) { return Esta(Facturas, Codigo); }
        public bool SiNotaCred(string Codigo) { return Esta(NotasCredito, Codigo); }
        public bool SiNotaDebito(string Codigo) { return Esta(NotasDebito, Codigo); }
        public bool SiFacturaCompra(string Codigo) { return Esta(FacturasCompra, Codigo); }
        public bool SiExportacion(string Codigo) { return Esta(Exportaciones, Codigo); }
        public bool SiBoleta(string Codigo) { return Esta(Boletas, Codigo); }
        public bool SiTransbank(string Codigo) { return Esta(Transbank, Codigo); }
        public bool SiDocElectronico(string Codigo) { return Esta(Electronicos, Codigo); }

        private bool Esta(int[] Codigos, string Codigo)
        {
            int Cod = 0;
            // Padding is trimmed, so " 61 " parses to 61. Empty or non-numeric text leaves Cod at
            // 0, which is in no list, so every test returns false. Codigo must not be null,
            // because Trim is called on it.
            int.TryParse(Codigo.Trim(), out Cod);
            return Array.IndexOf(Codigos, Cod) >= 0;
        }
    }
}
