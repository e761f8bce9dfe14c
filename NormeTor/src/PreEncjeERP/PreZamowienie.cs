/*
 * Order record with delivery address, customer, transport service and its net and gross price,
 * external number, date, line items, status, notes, payment method, currency and four totals. The
 * constructor gives every string an empty value and the items an empty list. As a result only
 * AdresDostawy and Klient start null, and every decimal starts at zero. Nothing here ties the
 * totals to Produkty or to each other; each holds whatever the caller sets.
 */
using System;
using System.Collections.Generic;

namespace NormeTor.PreEncjeERP
{
    public class PreZamowienie
    {
        public PreZamowienie()
        {
            this.UslugaTransportu = "";
            this.NumerZewnetrzny = "";
            // DateTime.Now is the local time when the object is built, so an order whose date is
            // never set carries its creation moment.
            this.DataZamowienia = DateTime.Now;
            this.Produkty = new List<PrePozycja>();
            this.Status = "";
            this.Uwagi = "";
            this.RodzajPlatnosci = "";
            // Waluta holds a currency symbol as text; the PLN default matches one of the symbols
            // listed by Funkcje.PobierzWaluty.
            this.Waluta = "PLN";
        }

        /// <summary>
        /// Adres dostawy.
        /// </summary>
        public PreAdres AdresDostawy { get; set; }

        /// <summary>
        /// Klient czyli kontrahent.
        /// </summary>
        public PreKlient Klient { get; set; }

        /// <summary>
        /// Nazwa usługi transportu.
        /// </summary>
        public string UslugaTransportu { get; set; }

        /// <summary>
        /// Cena netto usługi transportu.
        /// </summary>
        public decimal UslugaTransportuCenaNetto { get; set; }

        /// <summary>
        /// Cena brutto usługi transportu.
        /// </summary>
        public decimal UslugaTransportuCenaBrutto { get; set; }

        /// <summary>
        /// Nr zewnętrzny.
        /// </summary>
        public string NumerZewnetrzny { get; set; }

        /// <summary>
        /// Data zamówienia.
        /// </summary>
        public DateTime DataZamowienia { get; set; }

        /// <summary>
        /// Produkty.
        /// </summary>
        public List<PrePozycja> Produkty { get; set; }

        /// <summary>
        /// Status zamówienia.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Uwagi do zamówienia.
        /// </summary>
        public string Uwagi { get; set; }

        /// <summary>
        /// Rodzaj płatności.
        /// </summary>
        public string RodzajPlatnosci { get; set; }

        /// <summary>
        /// Waluta.
        /// </summary>
        public string Waluta { get; set; }

        /// <summary>
        /// Wartość zamówienia netto po rabacie
        /// </summary>
        public decimal WartoscPoRabacieNetto { get; set; }

        /// <summary>
        /// Wartość zamówienia brutto po rabacie
        /// </summary>
        public decimal WartoscPoRabacieBrutto { get; set; }

        /// <summary>
        /// Wartość zamówienia netto
        /// </summary>
        public decimal WartoscNetto { get; set; }

        /// <summary>
        /// Wartość zamówienia brutto
        /// </summary>
        public decimal WartoscBrutto { get; set; }
    }
}
