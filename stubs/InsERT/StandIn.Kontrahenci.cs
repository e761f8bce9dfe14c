// Stand-in for the ERP's customer automation (KontrahenciManager, Kontrahent with its phones,
// bank accounts and features): a customer is its kh__Kontrahent row, its addresses are adr__Ewid
// rows (1 main, 2 correspondence, 3 delivery), its features kh_CechaKh rows, and what no SQL of the
// project reads is kept in the row's dane_json.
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
    /// Finds a customer by id, by symbol, or by the NIP on its main address, and loads it into a
    /// KontrahentStandIn together with its address rows of types 1 to 3 and its feature rows.
    /// Zapisz checks the symbol, which becomes the new id when kh_Parametr turns on automatic
    /// symbols, the names and the symbol's uniqueness. It then inserts or updates the row with
    /// dane_json. It always writes the main address, writes the correspondence and delivery
    /// addresses only while they are switched on and deletes them otherwise, and rewrites the
    /// feature rows. The phone, account and feature collections are new views over the customer's
    /// in-memory lists on every read, so their changes reach the database only through Zapisz.
    /// </summary>
    public class KontrahenciManagerStandIn : KontrahenciManager
    {
        internal const int E_FAIL = unchecked((int)0x80004005);
        internal const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly SubiektStandIn sub;

        public KontrahenciManagerStandIn(SubiektStandIn sub)
        {
            this.sub = sub;
        }

        internal ADODB.Connection Polaczenie
        {
            get { return sub.Polaczenie; }
        }

        public bool Istnieje(dynamic Id)
        {
            return Znajdz((object)Id) > 0;
        }

        public bool IstniejeWg(string Wartosc, KontrahentParamWyszukEnum Parametr)
        {
            return ZnajdzWg(Wartosc, Parametr) > 0;
        }

        /// <summary>
        /// By id (a number) or by symbol (a text).
        /// </summary>
        public Kontrahent Wczytaj(dynamic Id)
        {
            int id = Znajdz((object)Id);
            if (id < 1)
                throw new COMException("Nie znaleziono kontrahenta: " + Id, E_FAIL);
            return new KontrahentStandIn(this, id);
        }

        public Kontrahent WczytajKontrahentaWg(string Wartosc, KontrahentParamWyszukEnum Parametr)
        {
            int id = ZnajdzWg(Wartosc, Parametr);
            if (id < 1)
                throw new COMException("Nie znaleziono kontrahenta: " + Wartosc, E_FAIL);
            return new KontrahentStandIn(this, id);
        }

        public Kontrahent DodajKontrahenta()
        {
            return new KontrahentStandIn(this, 0);
        }

        private int Znajdz(object wartosc)
        {
            if (wartosc is string tekst)
                return ZnajdzWg(tekst, KontrahentParamWyszukEnum.gtaKontrahentWgSymbolu);
            if (wartosc is int || wartosc is long || wartosc is short)
                return ZnajdzWg(Convert.ToString(wartosc, CultureInfo.InvariantCulture), KontrahentParamWyszukEnum.gtaKontrahentWgIdentyfikatora);
            throw new COMException("Niezgodny typ identyfikatora kontrahenta.", unchecked((int)0x80020005));
        }

        /// <summary>
        /// The first customer (lowest id) found; NIP is compared without dashes and spaces.
        /// </summary>
        private int ZnajdzWg(string wartosc, KontrahentParamWyszukEnum parametr)
        {
            if (string.IsNullOrEmpty(wartosc))
                return 0;
            object id = null;
            string nip = wartosc.Replace("-", "").Replace(" ", "").ToUpperInvariant();
            switch (parametr)
            {
                case KontrahentParamWyszukEnum.gtaKontrahentWgIdentyfikatora:
                    int liczba;
                    if (int.TryParse(wartosc, NumberStyles.Integer, CultureInfo.InvariantCulture, out liczba))
                        id = Sql.Wartosc(Polaczenie, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Id = @p0", liczba);
                    break;
                case KontrahentParamWyszukEnum.gtaKontrahentWgSymbolu:
                    id = Sql.Wartosc(Polaczenie, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = @p0", wartosc);
                    break;
                case KontrahentParamWyszukEnum.gtaKontrahentWgNip:
                    id = Sql.Wartosc(Polaczenie, "SELECT adr_IdObiektu FROM adr__Ewid WHERE adr_TypAdresu = 1 "
                        + "AND UPPER(REPLACE(REPLACE(adr_NIP, '-', ''), ' ', '')) = @p0 ORDER BY adr_IdObiektu", nip);
                    break;
                default:
                    id = Sql.Wartosc(Polaczenie, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = @p0", wartosc)
                        ?? Sql.Wartosc(Polaczenie, "SELECT adr_IdObiektu FROM adr__Ewid WHERE adr_TypAdresu = 1 "
                            + "AND UPPER(REPLACE(REPLACE(adr_NIP, '-', ''), ' ', '')) = @p0 ORDER BY adr_IdObiektu", nip);
                    break;
            }
            return id == null ? 0 : Convert.ToInt32(id);
        }
    }

    /// <summary>
    /// What a customer keeps in dane_json.
    /// </summary>
    internal class DaneKontrahenta
    {
        public bool Osoba, PodatnikVatUE, AdresDostawy, CrmAdresKorespondencyjny;
        public bool CrmZgodaMarketing, CrmZgodaEmail, CrmZgodaOsobowe, KredytKupiecki;
        public string OsobaImie, OsobaNazwisko, REGON, Uwagi;
        public string[] Pola = new string[8];
        public int? GrupaId, BranzaId, DomyslnaWaluta, RabatId, KredytTerminId;
        public int? TransVatSp, TransVatSpFw, TransVatZak, TransVatZakFw;
        public int PoziomCen, KredytMaksDniSpoznienia, KredytMaksDokumentow;
        public decimal KredytProcent, KredytMaksWartoscDokumentu, KredytMaksWartosc;
        public decimal GotowkaProcent = 100, KartaProcent, RatyProcent, PrzelewProcent;
        public List<DaneTelefonu> Telefony = new List<DaneTelefonu>();
        public List<DaneRachunku> Rachunki = new List<DaneRachunku>();
    }

    internal class DaneTelefonu
    {
        public string Numer;
        public bool Podstawowy;
        public int Typ;
    }

    internal class DaneRachunku
    {
        public string Numer, Bank;
        public bool Podstawowy;
    }

    /// <summary>
    /// One adr__Ewid row of a customer.
    /// </summary>
    internal class AdresKh
    {
        public int Id;
        public string Nazwa, NazwaPelna, Ulica, NrDomu, NrLokalu, Kod, Miejscowosc, NIP;
        public int? Panstwo, Wojewodztwo;
    }

    public class KontrahentStandIn : Kontrahent
    {
        private const int TypAdresuGlowny = 1, TypAdresuKorespondencyjny = 2, TypAdresuDostawy = 3;

        private readonly KontrahenciManagerStandIn km;
        private int id;
        private bool zamkniety;
        private string email;
        internal DaneKontrahenta d = new DaneKontrahenta();
        internal List<int> cechy = new List<int>();
        private AdresKh glowny = new AdresKh(), koresp = new AdresKh(), dostawy = new AdresKh();

        internal KontrahentStandIn(KontrahenciManagerStandIn km, int id)
        {
            this.km = km;
            this.id = id;
            Symbol = "";
            if (id > 0)
            {
                Wczytaj();
                return;
            }
            // A new card is in the company's own country.
            object kraj = Sql.Wartosc(Polaczenie, "SELECT adr_IdPanstwo FROM adr__Ewid WHERE adr_TypAdresu = 8");
            glowny.Panstwo = kraj == null ? (int?)null : Convert.ToInt32(kraj);
        }

        internal ADODB.Connection Polaczenie
        {
            get { return km.Polaczenie; }
        }

        private void Wczytaj()
        {
            Dictionary<string, object> w = Sql.Wiersze(Polaczenie, "SELECT * FROM kh__Kontrahent WHERE kh_Id = @p0", id)[0];
            Symbol = (string)w["kh_Symbol"];
            email = (string)w["kh_EMail"];
            if (w["dane_json"] != null)
                d = JsonConvert.DeserializeObject<DaneKontrahenta>((string)w["dane_json"]);
            foreach (Dictionary<string, object> a in Sql.Wiersze(Polaczenie, "SELECT * FROM adr__Ewid WHERE adr_IdObiektu = @p0 AND adr_TypAdresu IN (1, 2, 3)", id))
            {
                int typ = Convert.ToInt32(a["adr_TypAdresu"]);
                AdresKh adr = typ == TypAdresuGlowny ? glowny : typ == TypAdresuKorespondencyjny ? koresp : dostawy;
                adr.Id = Convert.ToInt32(a["adr_Id"]);
                adr.Nazwa = (string)a["adr_Nazwa"];
                adr.NazwaPelna = (string)a["adr_NazwaPelna"];
                adr.Ulica = (string)a["adr_Ulica"];
                adr.NrDomu = (string)a["adr_NrDomu"];
                adr.NrLokalu = (string)a["adr_NrLokalu"];
                adr.Kod = (string)a["adr_Kod"];
                adr.Miejscowosc = (string)a["adr_Miejscowosc"];
                adr.NIP = (string)a["adr_NIP"];
                adr.Panstwo = a["adr_IdPanstwo"] == null ? (int?)null : Convert.ToInt32(a["adr_IdPanstwo"]);
                adr.Wojewodztwo = a["adr_IdWojewodztwo"] == null ? (int?)null : Convert.ToInt32(a["adr_IdWojewodztwo"]);
            }
            foreach (Dictionary<string, object> c in Sql.Wiersze(Polaczenie, "SELECT ckk_IdCecha FROM kh_CechaKh WHERE ckk_IdKontrahent = @p0 ORDER BY rowid", id))
                cechy.Add(Convert.ToInt32(c["ckk_IdCecha"]));
        }

        public void Zapisz()
        {
            if (zamkniety)
                throw new COMException("Obiekt kontrahenta został zamknięty.", KontrahenciManagerStandIn.E_FAIL);
            ADODB.Connection pol = Polaczenie;
            bool autoSymbol = false;
            if (string.IsNullOrEmpty(Symbol))
            {
                autoSymbol = Convert.ToInt64(Sql.Wartosc(pol, "SELECT khp_SymbolAuto FROM kh_Parametr") ?? 0L) != 0;
                if (!autoSymbol)
                    throw new COMException("Pole 'Symbol' kontrahenta nie może być puste.", KontrahenciManagerStandIn.E_FAIL);
            }
            if (d.Osoba)
            {
                if (string.IsNullOrWhiteSpace(d.OsobaImie) || string.IsNullOrWhiteSpace(d.OsobaNazwisko))
                    throw new COMException("Kontrahent będący osobą fizyczną musi mieć imię i nazwisko.", KontrahenciManagerStandIn.E_FAIL);
                string osoba = d.OsobaImie + " " + d.OsobaNazwisko;
                if (string.IsNullOrEmpty(glowny.Nazwa))
                    glowny.Nazwa = osoba;
                if (string.IsNullOrEmpty(glowny.NazwaPelna))
                    glowny.NazwaPelna = osoba;
            }
            else if (string.IsNullOrWhiteSpace(glowny.Nazwa))
            {
                throw new COMException("Pole 'Nazwa' kontrahenta nie może być puste.", KontrahenciManagerStandIn.E_FAIL);
            }
            if (!autoSymbol && Sql.Wartosc(pol, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = @p0 AND kh_Id <> @p1", Symbol, id) != null)
                throw new COMException("Kontrahent o symbolu '" + Symbol + "' już istnieje.", KontrahenciManagerStandIn.E_FAIL);

            if (id == 0)
            {
                id = Sql.NoweId(pol, "kh__Kontrahent");
                if (autoSymbol)
                    Symbol = id.ToString(CultureInfo.InvariantCulture);
                Sql.Wykonaj(pol, "INSERT INTO kh__Kontrahent (kh_Id, kh_Symbol) VALUES (@p0, @p1)", id, Symbol);
            }
            Sql.Wykonaj(pol, "UPDATE kh__Kontrahent SET kh_Symbol = @p1, kh_EMail = @p2, dane_json = @p3 WHERE kh_Id = @p0",
                id, Symbol, email, JsonConvert.SerializeObject(d));
            ZapiszAdres(TypAdresuGlowny, glowny, true);
            ZapiszAdres(TypAdresuKorespondencyjny, koresp, d.CrmAdresKorespondencyjny);
            ZapiszAdres(TypAdresuDostawy, dostawy, d.AdresDostawy);
            Sql.Wykonaj(pol, "DELETE FROM kh_CechaKh WHERE ckk_IdKontrahent = @p0", id);
            foreach (int c in cechy)
                Sql.Wykonaj(pol, "INSERT INTO kh_CechaKh (ckk_IdKontrahent, ckk_IdCecha) VALUES (@p0, @p1)", id, c);
        }

        /// <summary>
        /// Writes one address row; an address that is switched off loses its row.
        /// </summary>
        private void ZapiszAdres(int typ, AdresKh adr, bool jest)
        {
            ADODB.Connection pol = Polaczenie;
            if (!jest)
            {
                if (adr.Id > 0)
                    Sql.Wykonaj(pol, "DELETE FROM adr__Ewid WHERE adr_Id = @p0", adr.Id);
                adr.Id = 0;
                return;
            }
            if (adr.Id == 0)
            {
                adr.Id = Sql.NoweId(pol, "adr__Ewid");
                Sql.Wykonaj(pol, "INSERT INTO adr__Ewid (adr_Id, adr_IdObiektu, adr_TypAdresu) VALUES (@p0, @p1, @p2)", adr.Id, id, typ);
            }
            Sql.Wykonaj(pol, "UPDATE adr__Ewid SET adr_Nazwa = @p1, adr_NazwaPelna = @p2, adr_Ulica = @p3, adr_NrDomu = @p4, adr_NrLokalu = @p5, "
                + "adr_Kod = @p6, adr_Miejscowosc = @p7, adr_IdPanstwo = @p8, adr_IdWojewodztwo = @p9, adr_NIP = @p10 WHERE adr_Id = @p0",
                adr.Id, adr.Nazwa, adr.NazwaPelna, adr.Ulica, adr.NrDomu, adr.NrLokalu, adr.Kod, adr.Miejscowosc, adr.Panstwo, adr.Wojewodztwo, adr.NIP);
        }

        public void Zamknij()
        {
            zamkniety = true;
        }

        public dynamic Identyfikator
        {
            get { return id == 0 ? (object)DBNull.Value : id; }
        }

        public string Symbol { get; set; }

        public string Nazwa
        {
            get { return glowny.Nazwa ?? ""; }
            set { glowny.Nazwa = value; }
        }

        public string NazwaPelna
        {
            get { return glowny.NazwaPelna ?? ""; }
            set { glowny.NazwaPelna = value; }
        }

        public bool Osoba
        {
            get { return d.Osoba; }
            set { d.Osoba = value; }
        }

        public string OsobaImie
        {
            get { return d.OsobaImie ?? ""; }
            set { d.OsobaImie = value; }
        }

        public string OsobaNazwisko
        {
            get { return d.OsobaNazwisko ?? ""; }
            set { d.OsobaNazwisko = value; }
        }

        public string NIP
        {
            get { return glowny.NIP ?? ""; }
            set { glowny.NIP = value; }
        }

        public bool PodatnikVatUE
        {
            get { return d.PodatnikVatUE; }
            set { d.PodatnikVatUE = value; }
        }

        public string REGON
        {
            get { return d.REGON ?? ""; }
            set { d.REGON = value; }
        }

        public string Email
        {
            get { return email ?? ""; }
            set { email = value; }
        }

        public dynamic Uwagi
        {
            get { return d.Uwagi ?? ""; }
            set { d.Uwagi = Sql.Tekst(value); }
        }

        // Texts read back as "" when empty, ids as DBNull.
        public dynamic Ulica { get { return glowny.Ulica ?? ""; } set { glowny.Ulica = Sql.Tekst(value); } }

        public dynamic NrDomu { get { return glowny.NrDomu ?? ""; } set { glowny.NrDomu = Sql.Tekst(value); } }

        public dynamic NrLokalu { get { return glowny.NrLokalu ?? ""; } set { glowny.NrLokalu = Sql.Tekst(value); } }

        public dynamic KodPocztowy { get { return glowny.Kod ?? ""; } set { glowny.Kod = Sql.Tekst(value); } }

        public dynamic Miejscowosc { get { return glowny.Miejscowosc ?? ""; } set { glowny.Miejscowosc = Sql.Tekst(value); } }

        public dynamic Panstwo { get { return Sql.LubDBNull(glowny.Panstwo); } set { glowny.Panstwo = Sql.Liczba(value); } }

        public dynamic Wojewodztwo { get { return Sql.LubDBNull(glowny.Wojewodztwo); } set { glowny.Wojewodztwo = Sql.Liczba(value); } }

        public bool AdresDostawy
        {
            get { return d.AdresDostawy; }
            set { d.AdresDostawy = value; }
        }

        public string AdrDostNazwa
        {
            get { return dostawy.Nazwa ?? ""; }
            set { dostawy.Nazwa = value; }
        }

        public dynamic AdrDostUlica { get { return dostawy.Ulica ?? ""; } set { dostawy.Ulica = Sql.Tekst(value); } }

        public dynamic AdrDostNrDomu { get { return dostawy.NrDomu ?? ""; } set { dostawy.NrDomu = Sql.Tekst(value); } }

        public dynamic AdrDostNrLokalu { get { return dostawy.NrLokalu ?? ""; } set { dostawy.NrLokalu = Sql.Tekst(value); } }

        public dynamic AdrDostKodPocztowy { get { return dostawy.Kod ?? ""; } set { dostawy.Kod = Sql.Tekst(value); } }

        public dynamic AdrDostMiejscowosc { get { return dostawy.Miejscowosc ?? ""; } set { dostawy.Miejscowosc = Sql.Tekst(value); } }

        public dynamic AdrDostPanstwo { get { return Sql.LubDBNull(dostawy.Panstwo); } set { dostawy.Panstwo = Sql.Liczba(value); } }

        public dynamic AdrDostWojewodztwo { get { return Sql.LubDBNull(dostawy.Wojewodztwo); } set { dostawy.Wojewodztwo = Sql.Liczba(value); } }

        public bool CrmAdresKorespondencyjny
        {
            get { return d.CrmAdresKorespondencyjny; }
            set { d.CrmAdresKorespondencyjny = value; }
        }

        public string CrmNazwa
        {
            get { return koresp.Nazwa ?? ""; }
            set { koresp.Nazwa = value; }
        }

        public dynamic CrmUlica { get { return koresp.Ulica ?? ""; } set { koresp.Ulica = Sql.Tekst(value); } }

        public dynamic CrmNrDomu { get { return koresp.NrDomu ?? ""; } set { koresp.NrDomu = Sql.Tekst(value); } }

        public dynamic CrmNrLokalu { get { return koresp.NrLokalu ?? ""; } set { koresp.NrLokalu = Sql.Tekst(value); } }

        public dynamic CrmKodPocztowy { get { return koresp.Kod ?? ""; } set { koresp.Kod = Sql.Tekst(value); } }

        public dynamic CrmMiejscowosc { get { return koresp.Miejscowosc ?? ""; } set { koresp.Miejscowosc = Sql.Tekst(value); } }

        public dynamic CrmPanstwo { get { return Sql.LubDBNull(koresp.Panstwo); } set { koresp.Panstwo = Sql.Liczba(value); } }

        public dynamic CrmWojewodztwo { get { return Sql.LubDBNull(koresp.Wojewodztwo); } set { koresp.Wojewodztwo = Sql.Liczba(value); } }

        public bool CrmZgodaMarketing
        {
            get { return d.CrmZgodaMarketing; }
            set { d.CrmZgodaMarketing = value; }
        }

        public bool CrmZgodaEmail
        {
            get { return d.CrmZgodaEmail; }
            set { d.CrmZgodaEmail = value; }
        }

        public bool CrmZgodaOsobowe
        {
            get { return d.CrmZgodaOsobowe; }
            set { d.CrmZgodaOsobowe = value; }
        }

        public dynamic GrupaId { get { return Sql.LubDBNull(d.GrupaId); } set { d.GrupaId = Sql.Liczba(value); } }

        public dynamic BranzaId { get { return Sql.LubDBNull(d.BranzaId); } set { d.BranzaId = Sql.Liczba(value); } }

        public dynamic DomyslnaWaluta { get { return Sql.LubDBNull(d.DomyslnaWaluta); } set { d.DomyslnaWaluta = Sql.Liczba(value); } }

        public dynamic DomyslnaTransVATSprzedaz { get { return Sql.LubDBNull(d.TransVatSp); } set { d.TransVatSp = Sql.Liczba(value); } }

        public dynamic DomyslnaTransVATSprzedazFW { get { return Sql.LubDBNull(d.TransVatSpFw); } set { d.TransVatSpFw = Sql.Liczba(value); } }

        public dynamic DomyslnaTransVATZakup { get { return Sql.LubDBNull(d.TransVatZak); } set { d.TransVatZak = Sql.Liczba(value); } }

        public dynamic DomyslnaTransVATZakupFW { get { return Sql.LubDBNull(d.TransVatZakFw); } set { d.TransVatZakFw = Sql.Liczba(value); } }

        public dynamic RabatPrzySprzedazyId { get { return Sql.LubDBNull(d.RabatId); } set { d.RabatId = Sql.Liczba(value); } }

        public int PoziomCenPrzySprzedazyId
        {
            get { return d.PoziomCen; }
            set { d.PoziomCen = value; }
        }

        public bool KredytKupiecki
        {
            get { return d.KredytKupiecki; }
            set { d.KredytKupiecki = value; }
        }

        public decimal KredytKupieckiProcent
        {
            get { return d.KredytProcent; }
            set { d.KredytProcent = value; }
        }

        public dynamic KredytKupieckiTerminId { get { return Sql.LubDBNull(d.KredytTerminId); } set { d.KredytTerminId = Sql.Liczba(value); } }

        public int KredytMaksLiczbaDniSpoznienia
        {
            get { return d.KredytMaksDniSpoznienia; }
            set { d.KredytMaksDniSpoznienia = value; }
        }

        public decimal KredytMaksWartoscDokumentu
        {
            get { return d.KredytMaksWartoscDokumentu; }
            set { d.KredytMaksWartoscDokumentu = value; }
        }

        public int KredytMaksLiczbaDokumentow
        {
            get { return d.KredytMaksDokumentow; }
            set { d.KredytMaksDokumentow = value; }
        }

        public decimal KredytMaksWartosc
        {
            get { return d.KredytMaksWartosc; }
            set { d.KredytMaksWartosc = value; }
        }

        public decimal GotowkaProcent
        {
            get { return d.GotowkaProcent; }
            set { d.GotowkaProcent = value; }
        }

        public decimal KartaPlatniczaProcent
        {
            get { return d.KartaProcent; }
            set { d.KartaProcent = value; }
        }

        public decimal KredytRatalnyProcent
        {
            get { return d.RatyProcent; }
            set { d.RatyProcent = value; }
        }

        public decimal PrzelewProcent
        {
            get { return d.PrzelewProcent; }
            set { d.PrzelewProcent = value; }
        }

        public dynamic Pole1 { get { return d.Pola[0] ?? ""; } set { d.Pola[0] = Sql.Tekst(value); } }

        public dynamic Pole2 { get { return d.Pola[1] ?? ""; } set { d.Pola[1] = Sql.Tekst(value); } }

        public dynamic Pole3 { get { return d.Pola[2] ?? ""; } set { d.Pola[2] = Sql.Tekst(value); } }

        public dynamic Pole4 { get { return d.Pola[3] ?? ""; } set { d.Pola[3] = Sql.Tekst(value); } }

        public dynamic Pole5 { get { return d.Pola[4] ?? ""; } set { d.Pola[4] = Sql.Tekst(value); } }

        public dynamic Pole6 { get { return d.Pola[5] ?? ""; } set { d.Pola[5] = Sql.Tekst(value); } }

        public dynamic Pole7 { get { return d.Pola[6] ?? ""; } set { d.Pola[6] = Sql.Tekst(value); } }

        public dynamic Pole8 { get { return d.Pola[7] ?? ""; } set { d.Pola[7] = Sql.Tekst(value); } }

        public KhTelefony Telefony
        {
            get { return new KhTelefonyStandIn(this); }
        }

        public KhRachunki Rachunki
        {
            get { return new KhRachunkiStandIn(this); }
        }

        public KhCechy Cechy
        {
            get { return new KhCechyStandIn(this); }
        }
    }

    /// <summary>
    /// Phones; the first one added is the main one. A Polish mobile number (9 digits, with or
    /// without +48, starting with a mobile prefix) is of the mobile kind.
    /// </summary>
    public class KhTelefonyStandIn : KhTelefony
    {
        private static readonly string[] PrefiksyKomorkowe = { "45", "50", "51", "53", "57", "60", "66", "69", "72", "73", "78", "79", "88" };

        private readonly KontrahentStandIn kh;

        internal KhTelefonyStandIn(KontrahentStandIn kh)
        {
            this.kh = kh;
        }

        public int Liczba
        {
            get { return kh.d.Telefony.Count; }
        }

        public KhTelefon this[int idx]
        {
            get
            {
                if (idx < 1 || idx > Liczba)
                    throw new COMException("Nieprawidłowy indeks telefonu: " + idx, KontrahenciManagerStandIn.E_INVALIDARG);
                return new KhTelefonStandIn(kh.d.Telefony[idx - 1]);
            }
        }

        public KhTelefon Dodaj(string Numer)
        {
            string cyfry = new string((Numer ?? "").Where(char.IsDigit).ToArray());
            if (cyfry.Length == 11 && cyfry.StartsWith("48"))
                cyfry = cyfry.Substring(2);
            bool komorka = cyfry.Length == 9 && PrefiksyKomorkowe.Contains(cyfry.Substring(0, 2));
            DaneTelefonu t = new DaneTelefonu { Numer = Numer, Podstawowy = Liczba == 0, Typ = komorka ? (int)TelefonTypEnum.gtaTelefonTypKomorkowy : 0 };
            kh.d.Telefony.Add(t);
            return new KhTelefonStandIn(t);
        }

        public IEnumerator GetEnumerator()
        {
            return kh.d.Telefony.Select(t => new KhTelefonStandIn(t)).ToList().GetEnumerator();
        }
    }

    public class KhTelefonStandIn : KhTelefon
    {
        private readonly DaneTelefonu t;

        internal KhTelefonStandIn(DaneTelefonu t)
        {
            this.t = t;
        }

        public string Numer
        {
            get { return t.Numer ?? ""; }
        }

        public bool Podstawowy
        {
            get { return t.Podstawowy; }
        }

        public TelefonTypEnum Typ
        {
            get { return (TelefonTypEnum)t.Typ; }
        }
    }

    public class KhRachunkiStandIn : KhRachunki
    {
        private readonly KontrahentStandIn kh;

        internal KhRachunkiStandIn(KontrahentStandIn kh)
        {
            this.kh = kh;
        }

        public KhRachunek Dodaj(string Numer)
        {
            DaneRachunku r = new DaneRachunku { Numer = Numer, Podstawowy = kh.d.Rachunki.Count == 0 };
            kh.d.Rachunki.Add(r);
            return new KhRachunekStandIn(kh, r);
        }

        public IEnumerator GetEnumerator()
        {
            return kh.d.Rachunki.Select(r => new KhRachunekStandIn(kh, r)).ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// An account; making one the main account makes the others ordinary ones.
    /// </summary>
    public class KhRachunekStandIn : KhRachunek
    {
        private readonly KontrahentStandIn kh;
        private readonly DaneRachunku r;

        internal KhRachunekStandIn(KontrahentStandIn kh, DaneRachunku r)
        {
            this.kh = kh;
            this.r = r;
        }

        public string Numer
        {
            get { return r.Numer ?? ""; }
        }

        public string Bank
        {
            get { return r.Bank ?? ""; }
            set { r.Bank = value; }
        }

        public bool Podstawowy
        {
            get { return r.Podstawowy; }
            set
            {
                if (value)
                    kh.d.Rachunki.ForEach(x => x.Podstawowy = false);
                r.Podstawowy = value;
            }
        }
    }

    /// <summary>
    /// Features: ids of sl_CechaKh.
    /// </summary>
    public class KhCechyStandIn : KhCechy
    {
        private readonly KontrahentStandIn kh;

        internal KhCechyStandIn(KontrahentStandIn kh)
        {
            this.kh = kh;
        }

        public int Liczba
        {
            get { return kh.cechy.Count; }
        }

        public KhCecha this[int idx]
        {
            get
            {
                if (idx < 1 || idx > Liczba)
                    throw new COMException("Nieprawidłowy indeks cechy: " + idx, KontrahenciManagerStandIn.E_INVALIDARG);
                return new KhCechaStandIn(kh.cechy[idx - 1]);
            }
        }

        public KhCecha Dodaj(int Id)
        {
            if (kh.cechy.Contains(Id) || Sql.Wartosc(kh.Polaczenie, "SELECT ckh_Id FROM sl_CechaKh WHERE ckh_Id = @p0", Id) == null)
                throw new COMException("Cecha o identyfikatorze " + Id + " nie istnieje lub jest już przypisana.", KontrahenciManagerStandIn.E_FAIL);
            kh.cechy.Add(Id);
            return new KhCechaStandIn(Id);
        }

        public IEnumerator GetEnumerator()
        {
            return kh.cechy.Select(c => new KhCechaStandIn(c)).ToList().GetEnumerator();
        }
    }

    public class KhCechaStandIn : KhCecha
    {
        internal KhCechaStandIn(int id)
        {
            Id = id;
        }

        public dynamic Id { get; private set; }
    }
}
