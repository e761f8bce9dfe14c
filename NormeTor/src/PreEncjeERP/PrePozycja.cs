/*
 * One line of a document: the product, quantity, VAT and prices. The four prices and four values
 * start at -1, which DodajPozycje reads as "not given" and then leaves the ERP's own price in
 * place; a 0 here would overwrite it. Vat starts null, RabatProcent at 0, strings empty.
 */
namespace NormeTor.PreEncjeERP
{
    public class PrePozycja
    {
        public PrePozycja()
        {
            this.VatSymbol = "";
            this.JM = "";
            this.CenaNettoPrzedRabatem = -1;
            this.CenaBruttoPrzedRabatem = -1;
            this.CenaNettoPoRabacie = -1;
            this.CenaBruttoPoRabacie = -1;
            this.WartoscCalejPozycjiNetto = -1;
            this.WartoscCalejPozycjiBrutto = -1;
            this.WartoscCalejPozycjiNettoZRabatem = -1;
            this.WartoscCalejPozycjiBruttoZRabatem = -1;
            this.KodDostawy = "";
            this.OpisPozycji = "";
        }

        public PreTowar Towar { get; set; }
        public decimal Ilosc { get; set; }

        /// <summary>
        /// Stawka VAT w procentach (wartość poniżej 1 jest traktowana jako ułamek).
        /// </summary>
        public decimal? Vat { get; set; }
        public string VatSymbol { get; set; }
        public string JM { get; set; }
        public decimal CenaNettoPrzedRabatem { get; set; }
        public decimal CenaBruttoPrzedRabatem { get; set; }
        public decimal CenaNettoPoRabacie { get; set; }
        public decimal CenaBruttoPoRabacie { get; set; }
        public decimal WartoscCalejPozycjiNetto { get; set; }
        public decimal WartoscCalejPozycjiBrutto { get; set; }
        public decimal WartoscCalejPozycjiNettoZRabatem { get; set; }
        public decimal WartoscCalejPozycjiBruttoZRabatem { get; set; }
        public decimal RabatProcent { get; set; }
        public string KodDostawy { get; set; }
        public string OpisPozycji { get; set; }
    }
}
