/*
 * Trade or warehouse document passed between the library and its callers, and sent between
 * partners as XML (XmlSerializer), so every member is a public read/write property. Strings start
 * empty (the duplicate checks test NumerZewnetrzny != ""), Produkty starts as an empty list and
 * Waluta as PLN. TypDokumentu, Numer, DataDostawy, TerminPlatnosci, RodzajTransakcjiVAT and the
 * transport prices are nullable: null means "not given". Klient and AdresDostawy start null.
 */
using System;
using System.Collections.Generic;

namespace NormeTor.PreEncjeERP
{
    public class PreDokument
    {
        public PreDokument()
        {
            this.DataUtworzenia = DateTime.Now;
            this.Kategoria = "";
            this.Magazyn = "";
            this.MagazynDo = "";
            this.NumerPelny = "";
            this.NumerZewnetrzny = "";
            this.Podtytul = "";
            this.KodRodzajuTransakcji = "";
            this.FlagaNazwa = "";
            this.RodzajPlatnosci = "";
            this.Uwagi = "";
            this.Waluta = "PLN";
            this.WalutaKurs = 1;
            this.Produkty = new List<PrePozycja>();
            this.UslugaTransportu = "";
            this.StatusDokumentuWERP = "";
        }

        public ETypDokumentu_HandloMag? TypDokumentu { get; set; }

        /// <summary>
        /// Data wystawienia.
        /// </summary>
        public DateTime DataUtworzenia { get; set; }
        public DateTime? DataDostawy { get; set; }

        /// <summary>
        /// Nazwa kategorii dokumentu.
        /// </summary>
        public string Kategoria { get; set; }
        public PreKlient Klient { get; set; }
        public PreAdres AdresDostawy { get; set; }

        /// <summary>
        /// Symbol magazynu (dla MM: magazynu wydającego).
        /// </summary>
        public string Magazyn { get; set; }

        /// <summary>
        /// Symbol magazynu przyjmującego (tylko MM).
        /// </summary>
        public string MagazynDo { get; set; }
        public int? Numer { get; set; }
        public string NumerPelny { get; set; }

        /// <summary>
        /// Numer oryginalny (obcy) dokumentu.
        /// </summary>
        public string NumerZewnetrzny { get; set; }
        public string Podtytul { get; set; }
        public bool PodzielonaPlatnosc { get; set; }
        public bool MetodaKasowa { get; set; }
        public ERodzajTransakcjiVAT? RodzajTransakcjiVAT { get; set; }
        public string KodRodzajuTransakcji { get; set; }
        public string FlagaNazwa { get; set; }

        /// <summary>
        /// Nazwa formy płatności.
        /// </summary>
        public string RodzajPlatnosci { get; set; }
        public DateTime? TerminPlatnosci { get; set; }
        public string Uwagi { get; set; }

        /// <summary>
        /// Symbol waluty.
        /// </summary>
        public string Waluta { get; set; }
        public decimal WalutaKurs { get; set; }
        public decimal WartoscPoRabacieBrutto { get; set; }
        public decimal WartoscPoRabacieNetto { get; set; }
        public decimal WartoscBrutto { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal WartoscWplacona { get; set; }
        public List<PrePozycja> Produkty { get; set; }

        /// <summary>
        /// Rabat procentowy na cały dokument.
        /// </summary>
        public decimal Rabat { get; set; }
        public string UslugaTransportu { get; set; }
        public decimal? UslugaTransportuCenaNetto { get; set; }
        public decimal? UslugaTransportuCenaBrutto { get; set; }
        public string StatusDokumentuWERP { get; set; }
    }
}
