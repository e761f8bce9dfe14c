// Stand-in for the ERP's document automation objects (SuDokumentyManager, SuDokument, SuPozycje,
// SuPozycja): a document is its dok__Dokument row; its positions, payments and the rest that no
// SQL of the project reads are kept in the row's dane_json. Saving a warehouse document changes
// tw_Stan, and a ZK with reservation reserves its goods there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace InsERT
{
    /// <summary>
    /// Creates documents of a fixed kind and subkind through the manager, or loads one from its
    /// row, where the JSON in dane_json fills the opt-in fields and the row columns overwrite the
    /// rest. Zapisz first checks that there are positions, a customer for the kinds that need one,
    /// and a distinct target warehouse for MM. It then works out, per product and warehouse, what
    /// the warehouse positions add to stock and reservation. Only the difference from the effect
    /// remembered at load or at the last save is written to tw_Stan, and the save is refused if any
    /// stock would fall below zero. The row is then inserted, with the next number in the kind's
    /// series for that year, or updated. Usun reverses the remembered effect, and positions derive
    /// every price and value from the net price before discount and the discount percent.
    /// </summary>
    public class SuDokumentyManagerStandIn : SuDokumentyManager
    {
        internal const int E_FAIL = unchecked((int)0x80004005);

        private readonly SubiektStandIn sub;

        public SuDokumentyManagerStandIn(SubiektStandIn sub)
        {
            this.sub = sub;
        }

        public bool Istnieje(int Id)
        {
            return Sql.Wartosc(sub.Polaczenie, "SELECT dok_Id FROM dok__Dokument WHERE dok_Id = @p0", Id) != null;
        }

        public SuDokument Wczytaj(int Id)
        {
            var wiersze = Sql.Wiersze(sub.Polaczenie, "SELECT * FROM dok__Dokument WHERE dok_Id = @p0", Id);
            if (wiersze.Count == 0)
                throw new COMException("Dokument o identyfikatorze " + Id + " nie istnieje.", E_FAIL);
            return new SuDokumentStandIn(sub, wiersze[0]);
        }

        private SuDokument Nowy(string symbol, int typ, int podtyp = 0)
        {
            return new SuDokumentStandIn(sub, symbol, typ, podtyp);
        }

        public SuDokument DodajFS() { return Nowy("FS", 2); }

        public SuDokument DodajKFS() { throw new COMException("Korektę tworzy się do istniejącego dokumentu.", E_FAIL); }

        public SuDokument DodajFZ() { return Nowy("FZ", 1); }

        public SuDokument DodajKFZ() { throw new COMException("Korektę tworzy się do istniejącego dokumentu.", E_FAIL); }

        public SuDokument DodajMM() { return Nowy("MM", 9); }

        public SuDokument DodajPA() { return Nowy("PA", 21); }

        public SuDokument DodajPAi() { return Nowy("PAi", 21); }

        public SuDokument DodajPW() { return Nowy("PW", 12); }

        public SuDokument DodajPZ() { return Nowy("PZ", 10); }

        public SuDokument DodajPZv() { return Nowy("PZv", 10); }

        public SuDokument DodajRW() { return Nowy("RW", 13); }

        public SuDokument DodajWZ() { return Nowy("WZ", 11); }

        public SuDokument DodajWZv() { return Nowy("WZv", 11); }

        public SuDokument DodajZK() { return Nowy("ZK", 16); }

        public SuDokument DodajZD() { return Nowy("ZD", 15); }

        public SuDokument DodajRR() { return Nowy("RR", 1, 1); }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class SuDokumentStandIn : SuDokument
    {
        private readonly SubiektStandIn sub;
        private int id;
        private string numerPelny;
        private int? kontrahentId;
        // What the saved row did to tw_Stan: (product, warehouse) -> (stock, reserved).
        private Dictionary<(int, int), (decimal, decimal)> zapisanySkutek = new Dictionary<(int, int), (decimal, decimal)>();

        [JsonProperty] private string symbol;
        [JsonProperty] private int typ;
        [JsonProperty] private int podtyp;
        [JsonProperty] private int? flagaId;
        [JsonProperty] private DateTime? dataDostawy;
        [JsonProperty] private int? kategoriaId;
        [JsonProperty] private int? adresDostawyId;
        [JsonProperty] private int magazynOdbiorczyId;
        [JsonProperty] private int? kartaId;
        [JsonProperty] private int? kredytId;
        [JsonProperty] private int? ratyId;
        [JsonProperty] private DateTime? kredytTermin;
        [JsonProperty] private int? rachunekId;
        [JsonProperty] private List<SuPozycjaStandIn> pozycje = new List<SuPozycjaStandIn>();

        internal SuDokumentStandIn(SubiektStandIn sub, string symbol, int typ, int podtyp)
        {
            this.sub = sub;
            this.symbol = symbol;
            this.typ = typ;
            this.podtyp = podtyp;
            MagazynNadawczyId = sub.MagazynId;
            DataWystawienia = DateTime.Today;
            NumerOryginalny = "";
            Podtytul = "";
            Uwagi = "";
            TransakcjaKod = "";
            WalutaSymbol = "PLN";
            WalutaKurs = 1;
            PoziomCenyId = 1;
            if (typ == 16)
                StatusDokumentu = SubiektDokumentStatusEnum.gtaSubiektDokumentStatusBezRezerwacji;
            Pozycje = new SuPozycjeStandIn(this);
        }

        internal SuDokumentStandIn(SubiektStandIn sub, Dictionary<string, object> w)
            : this(sub, "", 0, 0)
        {
            JsonConvert.PopulateObject((string)w["dane_json"], this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            foreach (SuPozycjaStandIn p in pozycje)
                p.Dokument = this;
            id = Convert.ToInt32(w["dok_Id"]);
            numer = Convert.ToInt32(w["dok_Nr"]);
            numerPelny = (string)w["dok_NrPelny"];
            NumerOryginalny = (string)w["dok_NrPelnyOryg"] ?? "";
            Podtytul = (string)w["dok_Podtytul"];
            MagazynNadawczyId = Convert.ToInt32(w["dok_MagId"]);
            kontrahentId = w["dok_OdbiorcaId"] == null ? (int?)null : Convert.ToInt32(w["dok_OdbiorcaId"]);
            DataWystawienia = DateTime.Parse((string)w["dok_DataWyst"], CultureInfo.InvariantCulture);
            if (typ == 16)
                StatusDokumentu = (SubiektDokumentStatusEnum)Convert.ToInt32(w["dok_Status"]);
            Uwagi = (string)w["dok_Uwagi"] ?? "";
            zapisanySkutek = Skutek();
        }

        internal SubiektStandIn Sub
        {
            get { return sub; }
        }

        internal ADODB.Connection Polaczenie
        {
            get { return sub.Polaczenie; }
        }

        internal List<SuPozycjaStandIn> ListaPozycji
        {
            get { return pozycje; }
        }

        public dynamic Identyfikator
        {
            get { return id; }
        }

        public int Typ
        {
            get { return typ; }
        }

        public int Podtyp
        {
            get { return podtyp; }
        }

        private int numer;

        public int Numer
        {
            get { return numer; }
            set
            {
                // A number already taken in the kind's series this year is refused.
                object zajety = Sql.Wartosc(Polaczenie, "SELECT dok_Id FROM dok__Dokument WHERE dok_Typ = @p0 AND dok_Podtyp = @p1 AND dok_Nr = @p2 AND substr(dok_DataWyst, 1, 4) = @p3 AND dok_Id <> @p4",
                    typ, podtyp, value, DataWystawienia.Year.ToString(CultureInfo.InvariantCulture), id);
                if (zajety != null)
                    throw new COMException("Numer " + value + " jest już zajęty przez inny dokument.", SuDokumentyManagerStandIn.E_FAIL);
                numer = value;
            }
        }

        public string NumerPelny
        {
            get { return numerPelny ?? symbol + " " + (numer > 0 ? numer : NastepnyNumer()) + "/" + DataWystawienia.Year; }
        }

        public string NumerOryginalny { get; set; }

        private string podtytul;

        public string Podtytul
        {
            get { return podtytul; }
            set { podtytul = value ?? ""; }
        }

        private DateTime dataWystawienia;

        // The ERP keeps the issue date as a day, without the time.
        public DateTime DataWystawienia
        {
            get { return dataWystawienia; }
            set { dataWystawienia = value.Date; }
        }

        public dynamic DataZakonczeniaDostawy
        {
            get { return dataDostawy.HasValue ? (object)dataDostawy.Value : DBNull.Value; }
            set { dataDostawy = Data(value); }
        }

        public dynamic KategoriaId
        {
            get { return Sql.LubDBNull(kategoriaId); }
            set { kategoriaId = Sql.Liczba(value); }
        }

        public dynamic KontrahentId
        {
            get { return Sql.LubDBNull(kontrahentId); }
            set
            {
                int? kh = Sql.Liczba(value);
                if (kh.HasValue && Sql.Wartosc(Polaczenie, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Id = @p0", kh.Value) == null)
                    throw new COMException("Kontrahent o identyfikatorze " + kh + " nie istnieje.", SuDokumentyManagerStandIn.E_FAIL);
                kontrahentId = kh;
            }
        }

        public dynamic AdresDostawyId
        {
            get { return Sql.LubDBNull(adresDostawyId); }
            set { adresDostawyId = Sql.Liczba(value); }
        }

        public int MagazynNadawczyId { get; private set; }

        public int MagazynOdbiorczyId
        {
            get { return magazynOdbiorczyId; }
            set
            {
                if (Sql.Wartosc(Polaczenie, "SELECT mag_Id FROM sl_Magazyn WHERE mag_Id = @p0", value) == null)
                    throw new COMException("Magazyn o identyfikatorze " + value + " nie istnieje.", SuDokumentyManagerStandIn.E_FAIL);
                magazynOdbiorczyId = value;
            }
        }

        [JsonProperty] public bool PodzielonaPlatnosc { get; set; }

        [JsonProperty] public bool MetodaKasowa { get; set; }

        [JsonProperty] private int transakcjaVat;

        public dynamic TransakcjaRodzajOperacjiVat
        {
            get { return transakcjaVat; }
            set { transakcjaVat = Convert.ToInt32(value); }
        }

        [JsonProperty] private string transakcjaKod;

        public dynamic TransakcjaKod
        {
            get { return transakcjaKod; }
            set { transakcjaKod = value is DBNull || value == null ? "" : value.ToString(); }
        }

        // A flag is set by its name, from the flag group of the document's kind.
        public string FlagaNazwa
        {
            get
            {
                return flagaId.HasValue ? (string)Sql.Wartosc(Polaczenie, "SELECT flg_Text FROM fl__Flagi WHERE flg_Id = @p0", flagaId.Value) ?? "" : "";
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    flagaId = null;
                    return;
                }
                string grupa = typ == 16 ? "Zamówienia od klientów" : typ == 15 ? "Zamówienia do dostawców"
                    : typ == 2 ? "Faktury sprzedaży" : typ == 1 ? "Faktury zakupu" : null;
                object flaga = Sql.Wartosc(Polaczenie, "SELECT f.flg_Id FROM fl__Flagi f JOIN fl_Grupy g ON g.flp_Id = f.flg_IdGrupy WHERE g.flp_Nazwa = @p0 AND f.flg_Text = @p1", grupa, value);
                if (flaga == null)
                    throw new COMException("Flaga o nazwie '" + value + "' nie istnieje dla tego rodzaju dokumentu.", SuDokumentyManagerStandIn.E_FAIL);
                flagaId = Convert.ToInt32(flaga);
            }
        }

        public string Uwagi { get; set; }

        [JsonProperty] public string WalutaSymbol { get; set; }

        [JsonProperty] public decimal WalutaKurs { get; set; }

        public decimal WartoscNetto
        {
            get { return pozycje.Sum(p => (decimal)p.WartoscNettoPoRabacie); }
        }

        public decimal WartoscBrutto
        {
            get { return pozycje.Sum(p => (decimal)p.WartoscBruttoPoRabacie); }
        }

        // What is left to pay once cash and card, paid at once, are taken off the gross value.
        public decimal KwotaDoZaplaty
        {
            get { return WartoscBrutto - gotowka - karta; }
        }

        [JsonProperty] private decimal gotowka, przelew, karta, kredyt, raty;

        public dynamic PlatnoscGotowkaKwota { get { return gotowka; } set { gotowka = Convert.ToDecimal(value); } }

        public dynamic PlatnoscPrzelewKwota { get { return przelew; } set { przelew = Convert.ToDecimal(value); } }

        public dynamic PlatnoscKartaKwota { get { return karta; } set { karta = Convert.ToDecimal(value); } }

        public dynamic PlatnoscKredytKwota { get { return kredyt; } set { kredyt = Convert.ToDecimal(value); } }

        public dynamic PlatnoscRatyKwota { get { return raty; } set { raty = Convert.ToDecimal(value); } }

        public dynamic PlatnoscKartaId { get { return Sql.LubDBNull(kartaId); } set { kartaId = Sql.Liczba(value); } }

        public dynamic PlatnoscKredytId { get { return Sql.LubDBNull(kredytId); } set { kredytId = Sql.Liczba(value); } }

        public dynamic PlatnoscRatyId { get { return Sql.LubDBNull(ratyId); } set { ratyId = Sql.Liczba(value); } }

        // Until a due date is given, the payment is due on the issue date.
        public dynamic PlatnoscKredytTermin
        {
            get { return kredytTermin ?? DataWystawienia; }
            set { kredytTermin = Data(value); }
        }

        public dynamic RachunekBankowyId
        {
            get { return Sql.LubDBNull(rachunekId); }
            set { rachunekId = Sql.Liczba(value); }
        }

        [JsonProperty] public int PoziomCenyId { get; set; }

        [JsonProperty] public bool LiczonyOdCenBrutto { get; set; }

        [JsonProperty] public bool AutoPrzeliczanie { get; set; }

        [JsonProperty] public decimal RabatProcent { get; set; }

        public SubiektDokumentStatusEnum StatusDokumentu { get; set; }

        public SuPozycje Pozycje { get; private set; }

        // Values are worked out whenever they are read, so there is nothing left to recalculate.
        public void Przelicz()
        {
        }

        // Brings the gross value to the given amount by a common discount on every position.
        public void NadajRabatDoWartosci(decimal Wartosc)
        {
            decimal brutto = WartoscBrutto;
            if (brutto == 0)
                throw new COMException("Dokument nie ma wartości, której można nadać rabat.", SuDokumentyManagerStandIn.E_FAIL);
            foreach (SuPozycjaStandIn p in pozycje)
                p.UstawCeneNettoPo(p.CenaNettoPo * Wartosc / brutto);
        }

        public void Zapisz()
        {
            if (pozycje.Count == 0)
                throw new COMException("Dokument nie zawiera pozycji.", SuDokumentyManagerStandIn.E_FAIL);
            if (!kontrahentId.HasValue && (typ == 1 || typ == 2 || typ == 10 || typ == 11 || typ == 15 || typ == 16 || symbol == "PAi"))
                throw new COMException("Na dokumencie " + symbol + " nie wskazano kontrahenta.", SuDokumentyManagerStandIn.E_FAIL);
            if (typ == 9 && (magazynOdbiorczyId == 0 || magazynOdbiorczyId == MagazynNadawczyId))
                throw new COMException("Magazyn docelowy przesunięcia musi być inny niż magazyn wydający.", SuDokumentyManagerStandIn.E_FAIL);

            Dictionary<(int, int), (decimal, decimal)> skutek = Skutek();
            ZmienStany(zapisanySkutek, skutek);

            string json = JsonConvert.SerializeObject(this);
            int status = typ == 16 ? (int)StatusDokumentu : 0;
            if (id == 0)
            {
                if (numer <= 0)
                    numer = NastepnyNumer();
                id = Sql.NoweId(Polaczenie, "dok__Dokument");
                numerPelny = symbol + " " + numer + "/" + DataWystawienia.Year;
                Sql.Wykonaj(Polaczenie, "INSERT INTO dok__Dokument (dok_Id, dok_Typ, dok_Podtyp, dok_Nr, dok_NrPelny, dok_NrPelnyOryg, dok_Podtytul, dok_MagId, dok_OdbiorcaId, dok_DataWyst, dok_Status, dok_Uwagi, dok_WartBrutto, dane_json) "
                    + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)",
                    id, typ, podtyp, numer, numerPelny, NumerOryginalny, podtytul, MagazynNadawczyId, kontrahentId, DataWystawienia, status, Uwagi, WartoscBrutto, json);
            }
            else
            {
                Sql.Wykonaj(Polaczenie, "UPDATE dok__Dokument SET dok_NrPelnyOryg = @p1, dok_Podtytul = @p2, dok_OdbiorcaId = @p3, dok_DataWyst = @p4, dok_Status = @p5, dok_Uwagi = @p6, dok_WartBrutto = @p7, dane_json = @p8 WHERE dok_Id = @p0",
                    id, NumerOryginalny, podtytul, kontrahentId, DataWystawienia, status, Uwagi, WartoscBrutto, json);
            }
            zapisanySkutek = skutek;
        }

        public void Zamknij()
        {
        }

        public void Usun(bool Potwierdzenie)
        {
            if (id == 0)
                throw new COMException("Nie można usunąć niezapisanego dokumentu.", SuDokumentyManagerStandIn.E_FAIL);
            ZmienStany(zapisanySkutek, new Dictionary<(int, int), (decimal, decimal)>());
            Sql.Wykonaj(Polaczenie, "DELETE FROM dok__Dokument WHERE dok_Id = @p0", id);
            zapisanySkutek.Clear();
            id = 0;
        }

        private int NastepnyNumer()
        {
            object max = Sql.Wartosc(Polaczenie, "SELECT MAX(dok_Nr) FROM dok__Dokument WHERE dok_Typ = @p0 AND dok_Podtyp = @p1 AND substr(dok_DataWyst, 1, 4) = @p2",
                typ, podtyp, DataWystawienia.Year.ToString(CultureInfo.InvariantCulture));
            return max == null ? 1 : Convert.ToInt32(max) + 1;
        }

        // What the document does to stock: PW/PZ add, WZ/RW take, MM moves, a reserving ZK reserves.
        private Dictionary<(int, int), (decimal, decimal)> Skutek()
        {
            var skutek = new Dictionary<(int, int), (decimal, decimal)>();
            bool rezerwuje = typ == 16 && StatusDokumentu == SubiektDokumentStatusEnum.gtaSubiektDokumentStatusZarezerwowany;
            foreach (SuPozycjaStandIn p in pozycje.Where(p => p.Magazynowy))
            {
                if (typ == 12 || typ == 10)
                    Dodaj(skutek, p.Towar, MagazynNadawczyId, p.Ilosc, 0);
                else if (typ == 11 || typ == 13 || typ == 9)
                    Dodaj(skutek, p.Towar, MagazynNadawczyId, -p.Ilosc, 0);
                if (typ == 9)
                    Dodaj(skutek, p.Towar, magazynOdbiorczyId, p.Ilosc, 0);
                if (rezerwuje)
                    Dodaj(skutek, p.Towar, MagazynNadawczyId, 0, p.Ilosc);
            }
            return skutek;
        }

        private static void Dodaj(Dictionary<(int, int), (decimal, decimal)> skutek, int tw, int mag, decimal stan, decimal rez)
        {
            skutek.TryGetValue((tw, mag), out var s);
            skutek[(tw, mag)] = (s.Item1 + stan, s.Item2 + rez);
        }

        // Replaces the old effect on stock with the new one; stock may not fall below zero.
        private void ZmienStany(Dictionary<(int, int), (decimal, decimal)> stary, Dictionary<(int, int), (decimal, decimal)> nowy)
        {
            var zmiany = new Dictionary<(int, int), (decimal, decimal)>();
            foreach (var s in nowy)
                Dodaj(zmiany, s.Key.Item1, s.Key.Item2, s.Value.Item1, s.Value.Item2);
            foreach (var s in stary)
                Dodaj(zmiany, s.Key.Item1, s.Key.Item2, -s.Value.Item1, -s.Value.Item2);
            foreach (var z in zmiany.Where(z => z.Value.Item1 < 0))
            {
                decimal stan = Convert.ToDecimal(Sql.Wartosc(Polaczenie, "SELECT st_Stan FROM tw_Stan WHERE st_TowId = @p0 AND st_MagId = @p1", z.Key.Item1, z.Key.Item2) ?? 0m);
                if (stan + z.Value.Item1 < 0)
                    throw new COMException("Brak wystarczającej ilości towaru (" + Sql.Wartosc(Polaczenie, "SELECT tw_Symbol FROM tw__Towar WHERE tw_Id = @p0", z.Key.Item1)
                        + ") na magazynie: jest " + stan + ", potrzeba " + (-z.Value.Item1) + ".", SuDokumentyManagerStandIn.E_FAIL);
            }
            foreach (var z in zmiany.Where(z => z.Value.Item1 != 0 || z.Value.Item2 != 0))
            {
                Sql.Wykonaj(Polaczenie, "INSERT OR IGNORE INTO tw_Stan (st_TowId, st_MagId, st_Stan, st_StanRez) VALUES (@p0, @p1, 0, 0)", z.Key.Item1, z.Key.Item2);
                Sql.Wykonaj(Polaczenie, "UPDATE tw_Stan SET st_Stan = st_Stan + @p2, st_StanRez = st_StanRez + @p3 WHERE st_TowId = @p0 AND st_MagId = @p1",
                    z.Key.Item1, z.Key.Item2, z.Value.Item1, z.Value.Item2);
            }
        }

        private static DateTime? Data(object w)
        {
            return w == null || w is DBNull ? (DateTime?)null : Convert.ToDateTime(w);
        }
    }

    public class SuPozycjeStandIn : SuPozycje
    {
        private readonly SuDokumentStandIn dok;

        internal SuPozycjeStandIn(SuDokumentStandIn dok)
        {
            this.dok = dok;
        }

        public int Liczba
        {
            get { return dok.ListaPozycji.Count; }
        }

        public SuPozycja this[int idx]
        {
            get
            {
                if (idx < 1 || idx > dok.ListaPozycji.Count)
                    throw new COMException("Nieprawidłowy indeks pozycji: " + idx + ".", unchecked((int)0x80070057));
                return dok.ListaPozycji[idx - 1];
            }
        }

        public SuPozycja Dodaj(int Id)
        {
            var w = Sql.Wiersze(dok.Polaczenie, "SELECT tw_Symbol, tw_Nazwa, tw_Rodzaj FROM tw__Towar WHERE tw_Id = @p0", Id);
            if (w.Count == 0)
                throw new COMException("Towar o identyfikatorze " + Id + " nie istnieje.", SuDokumentyManagerStandIn.E_FAIL);
            SuPozycjaStandIn p = new SuPozycjaStandIn(dok);
            p.TowarIdInt = Id;
            p.Symbol = (string)w[0]["tw_Symbol"];
            p.Nazwa = (string)w[0]["tw_Nazwa"];
            p.Magazynowy = Convert.ToInt32(w[0]["tw_Rodzaj"]) != 2;
            p.ZKartoteki(dok.Sub.TowaryManager, Id, dok.PoziomCenyId);
            dok.ListaPozycji.Add(p);
            return p;
        }

        public SuPozycja DodajUslugeJednorazowa()
        {
            SuPozycjaStandIn p = new SuPozycjaStandIn(dok);
            p.Jm = "szt.";
            p.VatId = Convert.ToInt32(Sql.Wartosc(dok.Polaczenie, "SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Symbol = @p0", "23") ?? 0);
            dok.ListaPozycji.Add(p);
            return p;
        }

        public void PrzeliczWedlugRabatu()
        {
            foreach (SuPozycjaStandIn p in dok.ListaPozycji)
                p.RabatProcent = dok.RabatProcent;
        }

        public IEnumerator GetEnumerator()
        {
            return dok.ListaPozycji.GetEnumerator();
        }
    }
    // One class serves as SuPozycja and, read-only, as SuPozycjaKorekty. Prices are kept as the net
    // price before discount and the discount, exact; what is read is rounded to grosze.
    [JsonObject(MemberSerialization.OptIn)]
    public class SuPozycjaStandIn : SuPozycja, SuPozycjaKorekty
    {
        [JsonProperty] internal int? TowarIdInt;
        [JsonProperty] internal string Symbol;
        [JsonProperty] internal string Nazwa;
        [JsonProperty] internal bool Magazynowy;
        [JsonProperty] private decimal ilosc = 1;
        [JsonProperty] private int vatId;
        [JsonProperty] private decimal vatProcent;
        [JsonProperty] private decimal cenaNetto;
        [JsonProperty] private decimal rabat;
        [JsonProperty] private string kodDostawy = "";
        [JsonProperty] private string opis = "";

        internal SuDokumentStandIn Dokument;

        public SuPozycjaStandIn()
        {
        }

        internal SuPozycjaStandIn(SuDokumentStandIn dok)
        {
            Dokument = dok;
        }

        internal int Towar
        {
            get { return TowarIdInt.Value; }
        }

        internal decimal Ilosc
        {
            get { return ilosc; }
        }

        internal decimal CenaNettoPo
        {
            get { return cenaNetto * (1 - rabat / 100); }
        }

        private decimal Vat
        {
            get { return 1 + vatProcent / 100; }
        }

        private static decimal R(decimal w)
        {
            return Math.Round(w, 2, MidpointRounding.AwayFromZero);
        }

        // The unit, VAT rate and price from the product's card ('szt.' and 23% where the card has none).
        internal void ZKartoteki(TowaryManager manager, int id, int poziomCeny)
        {
            Jm = "szt.";
            VatId = Convert.ToInt32(Sql.Wartosc(Dokument.Polaczenie, "SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Symbol = @p0", "23") ?? 0);
            Towar tw = (Towar)manager.Wczytaj(id);
            if (tw.SprzedazJm is string jm && jm != "")
                Jm = jm;
            if (!(tw.SprzedazVatId is DBNull) && tw.SprzedazVatId != null)
                VatId = Convert.ToInt32(tw.SprzedazVatId);
            cenaNetto = poziomCeny > 0 ? Convert.ToDecimal(tw.Ceny[poziomCeny].Netto) : tw.CenaKartotekowa;
            tw.Zamknij();
        }

        internal void UstawCeneNettoPo(decimal cena)
        {
            if (cenaNetto == 0)
            {
                cenaNetto = cena;
                rabat = 0;
            }
            else
                rabat = (1 - cena / cenaNetto) * 100;
        }

        public dynamic TowarId
        {
            get { return TowarIdInt.HasValue ? (object)TowarIdInt.Value : DBNull.Value; }
        }

        public string TowarSymbol
        {
            get { return Symbol ?? ""; }
        }

        public string TowarNazwa
        {
            get { return Nazwa ?? ""; }
        }

        public string UslJednNazwa
        {
            get { return TowarIdInt.HasValue ? "" : Nazwa; }
            set
            {
                if (TowarIdInt.HasValue)
                    throw new COMException("Nazwę można nadać tylko usłudze jednorazowej.", SuDokumentyManagerStandIn.E_FAIL);
                Nazwa = value;
            }
        }

        public decimal IloscJm
        {
            get { return ilosc; }
            set { ilosc = value; }
        }

        [JsonProperty] public string Jm { get; set; }

        public int VatId
        {
            get { return vatId; }
            set
            {
                object stawka = Sql.Wartosc(Dokument.Polaczenie, "SELECT vat_Stawka FROM sl_StawkaVAT WHERE vat_Id = @p0", value);
                if (stawka == null)
                    throw new COMException("Stawka VAT o identyfikatorze " + value + " nie istnieje.", SuDokumentyManagerStandIn.E_FAIL);
                vatId = value;
                vatProcent = Convert.ToDecimal(stawka);
            }
        }

        public decimal VatProcent
        {
            get { return vatProcent; }
        }

        public decimal CenaNettoPrzedRabatem
        {
            get { return R(cenaNetto); }
            set { cenaNetto = value; }
        }

        public decimal CenaBruttoPrzedRabatem
        {
            get { return R(cenaNetto * Vat); }
            set { cenaNetto = value / Vat; }
        }

        public decimal CenaNettoPoRabacie
        {
            get { return R(CenaNettoPo); }
            set { UstawCeneNettoPo(value); }
        }

        public decimal CenaBruttoPoRabacie
        {
            get { return R(CenaNettoPo * Vat); }
            set { UstawCeneNettoPo(value / Vat); }
        }

        public decimal WartoscNettoPrzedRabatem
        {
            get { return R(cenaNetto * ilosc); }
            set { if (ilosc != 0) cenaNetto = value / ilosc; }
        }

        public decimal WartoscBruttoPrzedRabatem
        {
            get { return R(cenaNetto * ilosc * Vat); }
            set { if (ilosc != 0) cenaNetto = value / ilosc / Vat; }
        }

        // Also set from decimal?; a null leaves the value as it is.
        public dynamic WartoscNettoPoRabacie
        {
            get { return R(CenaNettoPo * ilosc); }
            set { if (value != null && ilosc != 0) UstawCeneNettoPo(Convert.ToDecimal(value) / ilosc); }
        }

        public dynamic WartoscBruttoPoRabacie
        {
            get { return R(CenaNettoPo * ilosc * Vat); }
            set { if (value != null && ilosc != 0) UstawCeneNettoPo(Convert.ToDecimal(value) / ilosc / Vat); }
        }

        public decimal RabatProcent
        {
            get { return rabat; }
            set { rabat = value; }
        }

        public dynamic KodDostawy
        {
            get { return kodDostawy; }
            set { kodDostawy = value is DBNull ? "" : (string)value ?? ""; }
        }

        public dynamic Opis
        {
            get { return opis; }
            set { opis = value is DBNull ? "" : (string)value ?? ""; }
        }
    }
}
