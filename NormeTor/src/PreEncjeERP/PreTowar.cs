/*
 * Product record passed between the library and its callers. Every string starts empty (callers
 * test KodKreskowy != "") and every list starts empty, so items can be added at once;
 * ZdjecieDomyslne starts null. A product built without a kind is goods (Rodzaj = Towar), which
 * is also what XmlSerializer gets.
 */
using System;
using System.Collections.Generic;

namespace NormeTor.PreEncjeERP
{
    public class PreTowar
    {
        /// <summary>
        /// The values are the ERP's product-kind codes that PobierzPodstawowe maps from.
        /// </summary>
        public enum ERodzajTowaru
        {
            Towar = 1,
            Usluga = 2,
            Opakowanie = 4,
            Komplet = 8,
        }

        public PreTowar() : this(ERodzajTowaru.Towar)
        {
        }

        public PreTowar(ERodzajTowaru rodzaj)
        {
            this.Rodzaj = rodzaj;
            this.Symbol = "";
            this.Nazwa = "";
            this.Opis = "";
            this.OpisPelny = "";
            this.AdresWWW = "";
            this.Uwagi = "";
            this.Grupa = "";
            this.PKWiU = "";
            this.SWW = "";
            this.PLU = "";
            this.SymbolDostawcy = "";
            this.SymbolProducenta = "";
            this.NazwaDostawcy = "";
            this.NazwaProducenta = "";
            this.KodKreskowy = "";
            this.KodCN = "";
            this.KodGTU = "";
            this.JM = "";
            this.ProduktPowiazany = "";
            this.Vat = "";
            this.PoleWlasne1 = "";
            this.PoleWlasne2 = "";
            this.PoleWlasne3 = "";
            this.PoleWlasne4 = "";
            this.PoleWlasne5 = "";
            this.PoleWlasne6 = "";
            this.PoleWlasne7 = "";
            this.PoleWlasne8 = "";
            this.DodatkoweJm = new List<PreDodatkowaJm>();
            this.KodyKreskoweDodatkowe = new List<string>();
            this.Cechy = new List<string>();
            this.Zdjecia = new List<byte[]>();
        }

        public ERodzajTowaru Rodzaj { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Opis { get; set; }

        /// <summary>
        /// Charakterystyka towaru.
        /// </summary>
        public string OpisPelny { get; set; }
        public string AdresWWW { get; set; }
        public string Uwagi { get; set; }

        /// <summary>
        /// Nazwa grupy towarów.
        /// </summary>
        public string Grupa { get; set; }
        public string PKWiU { get; set; }
        public string SWW { get; set; }

        /// <summary>
        /// Numer PLU zapisany tekstem (pusty, gdy brak).
        /// </summary>
        public string PLU { get; set; }
        public string SymbolDostawcy { get; set; }
        public string SymbolProducenta { get; set; }
        public string NazwaDostawcy { get; set; }
        public string NazwaProducenta { get; set; }
        public string KodKreskowy { get; set; }
        public string KodCN { get; set; }
        public string KodGTU { get; set; }

        /// <summary>
        /// Podstawowa jednostka miary.
        /// </summary>
        public string JM { get; set; }
        public string ProduktPowiazany { get; set; }

        /// <summary>
        /// Stawka VAT tekstem, np. "23", "23%" albo "0.23".
        /// </summary>
        public string Vat { get; set; }
        public string PoleWlasne1 { get; set; }
        public string PoleWlasne2 { get; set; }
        public string PoleWlasne3 { get; set; }
        public string PoleWlasne4 { get; set; }
        public string PoleWlasne5 { get; set; }
        public string PoleWlasne6 { get; set; }
        public string PoleWlasne7 { get; set; }
        public string PoleWlasne8 { get; set; }
        public bool KontrolaTerminuWaznosci { get; set; }
        public decimal StanMin { get; set; }
        public bool PodlegaAkcyzie { get; set; }
        public decimal AkcyzaCena { get; set; }
        public decimal Objetosc { get; set; }
        public decimal Szerokosc { get; set; }
        public decimal Wysokosc { get; set; }
        public decimal Dlugosc { get; set; }
        public decimal Waga { get; set; }
        public decimal CenaKartotekowaNetto { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public List<PreDodatkowaJm> DodatkoweJm { get; set; }
        public List<string> KodyKreskoweDodatkowe { get; set; }

        /// <summary>
        /// Nazwy cech towaru.
        /// </summary>
        public List<string> Cechy { get; set; }
        public List<byte[]> Zdjecia { get; set; }
        public byte[] ZdjecieDomyslne { get; set; }

        /// <summary>
        /// The VAT rate in percent, read from Vat the way WczytajDaneObiektu reads it: a value
        /// below 1 is a fraction, so "0.23" gives 23. Text that is not a number throws.
        /// </summary>
        public decimal PobierzWartoscVAT()
        {
            decimal stawka;
            if (!decimal.TryParse(Funkcje.CzyscDlaDecimal(this.Vat), out stawka))
                throw new Exception("Nie udało się odczytać wartości stawki VAT: " + this.Vat);
            if (stawka < 1)
            {
                stawka *= 100;
            }
            return stawka;
        }
    }
}
