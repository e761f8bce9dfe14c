/*
 * Customer (contractor) record passed between the library and its callers. Every string starts
 * empty: the matching code tests Nazwa, NIP, NIPUE and OsobaNazwisko against "" (a person card is
 * made only when NIP and NIPUE are empty and OsobaNazwisko is not). Cechy starts as an empty list;
 * both addresses start null, meaning "not given".
 */
using System.Collections.Generic;

namespace NormeTor.PreEncjeERP
{
    public class PreKlient
    {
        public PreKlient()
        {
            this.Symbol = "";
            this.Nazwa = "";
            this.NazwaPelna = "";
            this.OsobaImie = "";
            this.OsobaNazwisko = "";
            this.Email = "";
            this.NIP = "";
            this.NIPUE = "";
            this.UePrefix = "";
            this.REGON = "";
            this.Telefon = "";
            this.TelefonKom = "";
            this.Ulica = "";
            this.NrDomu = "";
            this.NrLokalu = "";
            this.KodPocztowy = "";
            this.Miasto = "";
            this.Wojewodztwo = "";
            this.Panstwo = "";
            this.Uwagi = "";
            this.Grupa = "";
            this.Branza = "";
            this.Waluta = "";
            this.RachunekNumer = "";
            this.RachunekBank = "";
            this.Cennik = "";
            this.RabatNazwa = "";
            this.TransVatSp = "";
            this.TransVatSpFw = "";
            this.TransVatZak = "";
            this.TransVatZakFw = "";
            this.PoleWlasne1 = "";
            this.PoleWlasne2 = "";
            this.PoleWlasne3 = "";
            this.PoleWlasne4 = "";
            this.PoleWlasne5 = "";
            this.PoleWlasne6 = "";
            this.PoleWlasne7 = "";
            this.PoleWlasne8 = "";
            this.Cechy = new List<string>();
        }

        /// <summary>
        /// No member keeps the type: the caller fills the person's or the company's fields itself.
        /// </summary>
        public PreKlient(EPreKlientTyp typ) : this()
        {
        }

        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string NazwaPelna { get; set; }
        public string OsobaImie { get; set; }
        public string OsobaNazwisko { get; set; }
        public string Email { get; set; }
        public string NIP { get; set; }
        public string NIPUE { get; set; }
        public string UePrefix { get; set; }
        public string REGON { get; set; }
        public string Telefon { get; set; }
        public string TelefonKom { get; set; }
        public string Ulica { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        public string KodPocztowy { get; set; }
        public string Miasto { get; set; }
        public string Wojewodztwo { get; set; }

        /// <summary>
        /// Nazwa państwa albo jego kod UE.
        /// </summary>
        public string Panstwo { get; set; }
        public string Uwagi { get; set; }
        public string Grupa { get; set; }
        public string Branza { get; set; }

        /// <summary>
        /// Symbol albo nazwa waluty.
        /// </summary>
        public string Waluta { get; set; }
        public string RachunekNumer { get; set; }
        public string RachunekBank { get; set; }

        /// <summary>
        /// Nazwa cennika (poziomu cen).
        /// </summary>
        public string Cennik { get; set; }
        public string RabatNazwa { get; set; }
        public string TransVatSp { get; set; }
        public string TransVatSpFw { get; set; }
        public string TransVatZak { get; set; }
        public string TransVatZakFw { get; set; }
        public string PoleWlasne1 { get; set; }
        public string PoleWlasne2 { get; set; }
        public string PoleWlasne3 { get; set; }
        public string PoleWlasne4 { get; set; }
        public string PoleWlasne5 { get; set; }
        public string PoleWlasne6 { get; set; }
        public string PoleWlasne7 { get; set; }
        public string PoleWlasne8 { get; set; }
        public PreAdres AdresDostawy { get; set; }
        public PreAdres AdresKoresp { get; set; }

        /// <summary>
        /// Nazwy cech kontrahenta.
        /// </summary>
        public List<string> Cechy { get; set; }
        public bool ZgodaMarketing { get; set; }
        public bool ZgodaNewsletterEmail { get; set; }
        public bool ZgodaRodo { get; set; }
        public bool KredytKupiecki { get; set; }

        /// <summary>
        /// Udział procentowy kredytu kupieckiego w płatności.
        /// </summary>
        public decimal KredytKupieckiDomyslnie { get; set; }
        public int KredytKupieckiIloscDni { get; set; }
        public int KredytKupieckiMaxDokumentow { get; set; }

        /// <summary>
        /// The spelling (without the "t") is the one its caller uses.
        /// </summary>
        public decimal KredyKupieckiMaxWartoscDokumentu { get; set; }
        public decimal KredytKupieckiMaxWartoscOgolna { get; set; }
        public int KredytKupieckiMaxDniSpoznienia { get; set; }
        public decimal KartaKredytowaDomyslnie { get; set; }
        public decimal PozyczkaDomyslnie { get; set; }
        public decimal PrzelewemDomyslnie { get; set; }
        public decimal GotowkaDomyslnie { get; set; }
    }
}
