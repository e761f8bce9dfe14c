// Stand-in for the ERP's product automation objects (TowaryManager, Towar and its collections of
// prices, units, barcodes, features and pictures): a product is its tw__Towar row, its features
// are tw_CechaTw rows, and what no SQL of the project reads is kept in the row's dane_json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace InsERT
{
    /// <summary>
    /// TowaryManagerStandIn resolves a product id from a number, or from a text matched first
    /// against symbols and then against basic and extra barcodes, and hands out TowarStandIn
    /// objects for existing or new products of kind 1, 2, 4 or 8. A TowarStandIn loads its row, its
    /// JSON data and its feature ids once, and then keeps them in memory. The collection views for
    /// prices, units, barcodes, features and pictures edit that in-memory state directly, and a new
    /// view is built on each property read. Nothing reaches the database until Zapisz runs. Zapisz
    /// inserts the row for a new product, rewrites every column and the JSON data, and replaces all
    /// of the product's feature rows, but it throws once Zamknij has been called.
    /// </summary>
    public class TowaryManagerStandIn : TowaryManager
    {
        internal const int E_FAIL = unchecked((int)0x80004005);
        internal const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly SubiektStandIn sub;

        public TowaryManagerStandIn(SubiektStandIn sub)
        {
            this.sub = sub;
        }

        internal ADODB.Connection Polaczenie
        {
            get { return sub.Polaczenie; }
        }

        public bool Istnieje(dynamic Val)
        {
            return Znajdz((object)Val) > 0;
        }

        /// <summary>
        /// By id (a number), or by symbol and then barcode (a text).
        /// </summary>
        public dynamic Wczytaj(dynamic Id)
        {
            int id = Znajdz((object)Id);
            if (id < 1)
                throw new COMException("Nie znaleziono towaru: " + Id, E_FAIL);
            return new TowarStandIn(this, id);
        }

        public Towar DodajTowar()
        {
            return new TowarStandIn(this, 0, 1);
        }

        public Towar DodajUsluge()
        {
            return new TowarStandIn(this, 0, 2);
        }

        public Towar DodajOpakowanie()
        {
            return new TowarStandIn(this, 0, 4);
        }

        public Towar DodajKomplet()
        {
            return new TowarStandIn(this, 0, 8);
        }

        private int Znajdz(object wartosc)
        {
            object id;
            if (wartosc is string tekst)
            {
                if (tekst.Length == 0)
                    return 0;
                id = Sql.Wartosc(Polaczenie, "SELECT tw_Id FROM tw__Towar WHERE tw_Symbol = @p0", tekst)
                    ?? Sql.Wartosc(Polaczenie, "SELECT tw_Id FROM tw__Towar WHERE tw_KodKreskowy = @p0 OR EXISTS "
                        + "(SELECT 1 FROM json_each(dane_json, '$.KodyDodatkowe') WHERE value = @p0) ORDER BY tw_Id", tekst);
            }
            else if (wartosc is int || wartosc is long || wartosc is short)
            {
                id = Sql.Wartosc(Polaczenie, "SELECT tw_Id FROM tw__Towar WHERE tw_Id = @p0", Convert.ToInt32(wartosc));
            }
            else
            {
                throw new COMException("Niezgodny typ identyfikatora towaru.", unchecked((int)0x80020005));
            }
            return id == null ? 0 : Convert.ToInt32(id);
        }
    }

    /// <summary>
    /// What a product keeps in dane_json.
    /// </summary>
    internal class DaneTowaru
    {
        public string WWW, Charakterystyka, Uwagi, PKWiU, SWW, KodUProducenta, IntrastatKodWgCN;
        public string[] Pola = new string[8];
        public int? GrupaId, DostawcaId, ProducentId, SprzedazVatId, PLU, IntrastatKrajPochodzeniaId;
        public int DniWaznosci;
        public int OznaczenieJpkVat = (int)OznaczenieTowJpkVatEnum.gtaOznaczTowJpkVatBrak;
        public bool KontrolaTerminu, PodlegaAkcyzie;
        public decimal KwotaAkcyzy, StanMin, Objetosc, Szerokosc, Wysokosc, Glebokosc, Masa, CenaKartotekowa;
        public decimal[] Ceny = new decimal[10];
        // The first unit is the basic one.
        public List<DaneJm> Miary = new List<DaneJm>();
        public List<string> KodyDodatkowe = new List<string>();
        public List<DaneZdjecia> Zdjecia = new List<DaneZdjecia>();
    }

    internal class DaneJm
    {
        public string Kod;
        public decimal Przelicznik = 1;
        public bool JednostkaPorownawcza;
    }

    internal class DaneZdjecia
    {
        public byte[] Dane;
        public bool Glowne;
    }

    public class TowarStandIn : Towar
    {
        private readonly TowaryManagerStandIn tm;
        private int id;
        private int rodzaj;
        private bool zamkniety;
        private string opis, symbolUDostawcy, kodKreskowy;
        internal DaneTowaru d;
        internal List<int> cechy = new List<int>();

        internal TowarStandIn(TowaryManagerStandIn tm, int id, int rodzaj = 1)
        {
            this.tm = tm;
            this.id = id;
            this.rodzaj = rodzaj;
            Symbol = "";
            Nazwa = "";
            d = new DaneTowaru();
            d.Miary.Add(new DaneJm { Kod = "szt." });
            if (id > 0)
                Wczytaj();
        }

        private void Wczytaj()
        {
            Dictionary<string, object> w = Sql.Wiersze(tm.Polaczenie, "SELECT * FROM tw__Towar WHERE tw_Id = @p0", id)[0];
            rodzaj = Convert.ToInt32(w["tw_Rodzaj"]);
            Symbol = (string)w["tw_Symbol"];
            Nazwa = (string)w["tw_Nazwa"];
            opis = (string)w["tw_Opis"];
            symbolUDostawcy = (string)w["tw_DostSymbol"];
            kodKreskowy = (string)w["tw_KodKreskowy"];
            DoSklepuInternetowego = Convert.ToInt64(w["tw_SklepInternet"]) != 0;
            if (w["dane_json"] != null)
                d = JsonConvert.DeserializeObject<DaneTowaru>((string)w["dane_json"]);
            foreach (Dictionary<string, object> c in Sql.Wiersze(tm.Polaczenie, "SELECT cht_IdCecha FROM tw_CechaTw WHERE cht_IdTowar = @p0 ORDER BY rowid", id))
                cechy.Add(Convert.ToInt32(c["cht_IdCecha"]));
        }

        public void Zapisz()
        {
            if (zamkniety)
                throw new COMException("Obiekt towaru został zamknięty.", TowaryManagerStandIn.E_FAIL);
            ADODB.Connection pol = tm.Polaczenie;
            bool autoSymbol = false;
            if (string.IsNullOrEmpty(Symbol))
            {
                autoSymbol = Convert.ToInt64(Sql.Wartosc(pol, "SELECT twp_SymbolAuto FROM tw_Parametr") ?? 0L) != 0;
                if (!autoSymbol)
                    throw new COMException("Pole 'Symbol' towaru nie może być puste.", TowaryManagerStandIn.E_FAIL);
            }
            if (string.IsNullOrEmpty(Nazwa))
                throw new COMException("Pole 'Nazwa' towaru nie może być puste.", TowaryManagerStandIn.E_FAIL);
            if (!autoSymbol && Sql.Wartosc(pol, "SELECT tw_Id FROM tw__Towar WHERE tw_Symbol = @p0 AND tw_Id <> @p1", Symbol, id) != null)
                throw new COMException("Towar o symbolu '" + Symbol + "' już istnieje.", TowaryManagerStandIn.E_FAIL);

            if (id == 0)
            {
                id = Sql.NoweId(pol, "tw__Towar");
                if (autoSymbol)
                    Symbol = id.ToString(CultureInfo.InvariantCulture);
                Sql.Wykonaj(pol, "INSERT INTO tw__Towar (tw_Id, tw_Rodzaj, tw_Symbol, tw_Nazwa) VALUES (@p0, @p1, @p2, @p3)", id, rodzaj, Symbol, Nazwa);
            }
            Sql.Wykonaj(pol, "UPDATE tw__Towar SET tw_Symbol = @p1, tw_Nazwa = @p2, tw_Opis = @p3, tw_DostSymbol = @p4, tw_KodKreskowy = @p5, "
                + "tw_SklepInternet = @p6, dane_json = @p7 WHERE tw_Id = @p0",
                id, Symbol, Nazwa, opis, symbolUDostawcy, kodKreskowy, DoSklepuInternetowego, JsonConvert.SerializeObject(d));
            Sql.Wykonaj(pol, "DELETE FROM tw_CechaTw WHERE cht_IdTowar = @p0", id);
            foreach (int c in cechy)
                Sql.Wykonaj(pol, "INSERT INTO tw_CechaTw (cht_IdTowar, cht_IdCecha) VALUES (@p0, @p1)", id, c);
        }

        public void Zamknij()
        {
            zamkniety = true;
        }

        internal ADODB.Connection Polaczenie
        {
            get { return tm.Polaczenie; }
        }

        public dynamic Identyfikator
        {
            get { return id; }
        }

        public int Rodzaj
        {
            get { return rodzaj; }
        }

        public string Symbol { get; set; }

        public string Nazwa { get; set; }

        // Texts read back as "" when empty.
        public dynamic Opis
        {
            get { return opis ?? ""; }
            set { opis = Sql.Tekst(value); }
        }

        public dynamic WWW
        {
            get { return d.WWW ?? ""; }
            set { d.WWW = Sql.Tekst(value); }
        }

        public dynamic Charakterystyka
        {
            get { return d.Charakterystyka ?? ""; }
            set { d.Charakterystyka = Sql.Tekst(value); }
        }

        public dynamic Uwagi
        {
            get { return d.Uwagi ?? ""; }
            set { d.Uwagi = Sql.Tekst(value); }
        }

        public dynamic GrupaId
        {
            get { return Sql.LubDBNull(d.GrupaId); }
            set { d.GrupaId = Sql.Liczba(value); }
        }

        public bool DoSklepuInternetowego { get; set; }

        public dynamic PKWiU
        {
            get { return d.PKWiU ?? ""; }
            set { d.PKWiU = Sql.Tekst(value); }
        }

        public dynamic KontrolaTerminu
        {
            get { return d.KontrolaTerminu; }
            set { d.KontrolaTerminu = Convert.ToBoolean(value); }
        }

        public dynamic DniWaznosci
        {
            get { return d.DniWaznosci; }
        }

        public dynamic StanMin
        {
            get { return d.StanMin; }
            set { d.StanMin = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }

        public dynamic SWW
        {
            get { return d.SWW ?? ""; }
            set { d.SWW = Sql.Tekst(value); }
        }

        public bool PodlegaAkcyzie
        {
            get { return d.PodlegaAkcyzie; }
            set { d.PodlegaAkcyzie = value; }
        }

        public decimal KwotaAkcyzy
        {
            get { return d.KwotaAkcyzy; }
            set { d.KwotaAkcyzy = value; }
        }

        public dynamic PLU
        {
            get { return Sql.LubDBNull(d.PLU); }
            set { d.PLU = Sql.Liczba(value); }
        }

        public dynamic SymbolUDostawcy
        {
            get { return symbolUDostawcy ?? ""; }
            set { symbolUDostawcy = Sql.Tekst(value); }
        }

        public dynamic KodUProducenta
        {
            get { return d.KodUProducenta ?? ""; }
            set { d.KodUProducenta = Sql.Tekst(value); }
        }

        public dynamic DostawcaId
        {
            get { return Sql.LubDBNull(d.DostawcaId); }
            set { d.DostawcaId = Sql.Liczba(value); }
        }

        public dynamic ProducentId
        {
            get { return Sql.LubDBNull(d.ProducentId); }
            set { d.ProducentId = Sql.Liczba(value); }
        }

        public dynamic SprzedazVatId
        {
            get { return Sql.LubDBNull(d.SprzedazVatId); }
            set { d.SprzedazVatId = Sql.Liczba(value); }
        }

        public dynamic SprzedazJm
        {
            get { return d.Miary[0].Kod; }
        }

        public dynamic IntrastatKodWgCN
        {
            get { return d.IntrastatKodWgCN ?? ""; }
            set { d.IntrastatKodWgCN = Sql.Tekst(value); }
        }

        public dynamic IntrastatKrajPochodzeniaId
        {
            get { return Sql.LubDBNull(d.IntrastatKrajPochodzeniaId); }
        }

        public OznaczenieTowJpkVatEnum OznaczenieJpkVat
        {
            get { return (OznaczenieTowJpkVatEnum)d.OznaczenieJpkVat; }
            set { d.OznaczenieJpkVat = (int)value; }
        }

        public dynamic Objetosc
        {
            get { return d.Objetosc; }
            set { d.Objetosc = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }

        public dynamic Szerokosc
        {
            get { return d.Szerokosc; }
            set { d.Szerokosc = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }

        public dynamic Wysokosc
        {
            get { return d.Wysokosc; }
            set { d.Wysokosc = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }

        public dynamic Glebokosc
        {
            get { return d.Glebokosc; }
            set { d.Glebokosc = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }

        public dynamic Masa
        {
            get { return d.Masa; }
            set { d.Masa = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }

        public dynamic Pole1 { get { return d.Pola[0] ?? ""; } set { d.Pola[0] = Sql.Tekst(value); } }

        public dynamic Pole2 { get { return d.Pola[1] ?? ""; } set { d.Pola[1] = Sql.Tekst(value); } }

        public dynamic Pole3 { get { return d.Pola[2] ?? ""; } set { d.Pola[2] = Sql.Tekst(value); } }

        public dynamic Pole4 { get { return d.Pola[3] ?? ""; } set { d.Pola[3] = Sql.Tekst(value); } }

        public dynamic Pole5 { get { return d.Pola[4] ?? ""; } set { d.Pola[4] = Sql.Tekst(value); } }

        public dynamic Pole6 { get { return d.Pola[5] ?? ""; } set { d.Pola[5] = Sql.Tekst(value); } }

        public dynamic Pole7 { get { return d.Pola[6] ?? ""; } set { d.Pola[6] = Sql.Tekst(value); } }

        public dynamic Pole8 { get { return d.Pola[7] ?? ""; } set { d.Pola[7] = Sql.Tekst(value); } }

        public decimal CenaKartotekowa
        {
            get { return d.CenaKartotekowa; }
            set { d.CenaKartotekowa = value; }
        }

        public TwCeny Ceny
        {
            get { return new TwCenyStandIn(this); }
        }

        public TwMiary Miary
        {
            get { return new TwMiaryStandIn(this); }
        }

        public TwKodyKreskowe KodyKreskowe
        {
            get { return new TwKodyKreskoweStandIn(this); }
        }

        public TwCechy Cechy
        {
            get { return new TwCechyStandIn(this); }
        }

        public TwZdjecia Zdjecia
        {
            get { return new TwZdjeciaStandIn(this); }
        }

        internal string KodPodstawowy
        {
            get { return kodKreskowy; }
            set { kodKreskowy = value; }
        }
    }

    /// <summary>
    /// Prices by price-level number 1..10.
    /// </summary>
    public class TwCenyStandIn : TwCeny
    {
        private readonly TowarStandIn tw;

        internal TwCenyStandIn(TowarStandIn tw)
        {
            this.tw = tw;
        }

        public dynamic this[int idx]
        {
            get
            {
                if (idx < 1 || idx > 10)
                    throw new COMException("Nieprawidłowy numer poziomu cen: " + idx, TowaryManagerStandIn.E_INVALIDARG);
                return new TwCenaStandIn(tw, idx - 1);
            }
        }

        public dynamic Wczytaj(dynamic Id)
        {
            return this[(int)Id];
        }
    }

    public class TwCenaStandIn : TwCena
    {
        private readonly TowarStandIn tw;
        private readonly int i;

        internal TwCenaStandIn(TowarStandIn tw, int i)
        {
            this.tw = tw;
            this.i = i;
        }

        public dynamic Netto
        {
            get { return tw.d.Ceny[i]; }
            set { tw.d.Ceny[i] = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }
    }

    /// <summary>
    /// Units of measure, 1-based; the first is the basic unit.
    /// </summary>
    public class TwMiaryStandIn : TwMiary
    {
        private readonly TowarStandIn tw;

        internal TwMiaryStandIn(TowarStandIn tw)
        {
            this.tw = tw;
        }

        public dynamic this[int idx]
        {
            get
            {
                if (idx < 1 || idx > Liczba)
                    throw new COMException("Nieprawidłowy indeks jednostki miary: " + idx, TowaryManagerStandIn.E_INVALIDARG);
                return new TwJmStandIn(tw.d.Miary[idx - 1]);
            }
        }

        public int Liczba
        {
            get { return tw.d.Miary.Count; }
        }

        public dynamic Dodaj(dynamic Val)
        {
            string kod = (string)Val;
            if (string.IsNullOrEmpty(kod) || tw.d.Miary.Exists(j => j.Kod == kod))
                throw new COMException("Jednostka miary '" + kod + "' jest pusta lub już istnieje.", TowaryManagerStandIn.E_FAIL);
            DaneJm jm = new DaneJm { Kod = kod };
            tw.d.Miary.Add(jm);
            return new TwJmStandIn(jm);
        }

        // An empty unit leaves the basic unit as it is.
        public dynamic Podstawowa
        {
            get { return tw.d.Miary[0].Kod; }
            set
            {
                string kod = (string)value;
                if (!string.IsNullOrEmpty(kod))
                    tw.d.Miary[0].Kod = kod;
            }
        }
    }

    public class TwJmStandIn : TwJm
    {
        private readonly DaneJm jm;

        internal TwJmStandIn(DaneJm jm)
        {
            this.jm = jm;
        }

        public dynamic Kod
        {
            get { return jm.Kod; }
            set { jm.Kod = (string)value; }
        }

        public dynamic Przelicznik
        {
            get { return jm.Przelicznik; }
            set { jm.Przelicznik = Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
        }

        public bool JednostkaPorownawcza
        {
            get { return jm.JednostkaPorownawcza; }
            set { jm.JednostkaPorownawcza = value; }
        }
    }

    /// <summary>
    /// Barcodes, 1-based: the basic one (tw_KodKreskowy) first, then the others.
    /// </summary>
    public class TwKodyKreskoweStandIn : TwKodyKreskowe
    {
        private readonly TowarStandIn tw;

        internal TwKodyKreskoweStandIn(TowarStandIn tw)
        {
            this.tw = tw;
        }

        private List<string> Wszystkie()
        {
            List<string> kody = new List<string>();
            if (!string.IsNullOrEmpty(tw.KodPodstawowy))
                kody.Add(tw.KodPodstawowy);
            kody.AddRange(tw.d.KodyDodatkowe);
            return kody;
        }

        public dynamic this[int idx]
        {
            get
            {
                List<string> kody = Wszystkie();
                if (idx < 1 || idx > kody.Count)
                    throw new COMException("Nieprawidłowy indeks kodu kreskowego: " + idx, TowaryManagerStandIn.E_INVALIDARG);
                return new TwKodKreskowyStandIn(kody[idx - 1]);
            }
        }

        public int Liczba
        {
            get { return Wszystkie().Count; }
        }

        // The first barcode of a product becomes its basic one.
        public dynamic Dodaj(dynamic Val)
        {
            string kod = (string)Val;
            if (string.IsNullOrEmpty(kod) || Wszystkie().Contains(kod))
                throw new COMException("Kod kreskowy '" + kod + "' jest pusty lub już istnieje.", TowaryManagerStandIn.E_FAIL);
            if (string.IsNullOrEmpty(tw.KodPodstawowy))
                tw.KodPodstawowy = kod;
            else
                tw.d.KodyDodatkowe.Add(kod);
            return new TwKodKreskowyStandIn(kod);
        }

        public IEnumerator GetEnumerator()
        {
            return Wszystkie().ConvertAll(k => (TwKodKreskowy)new TwKodKreskowyStandIn(k)).GetEnumerator();
        }

        public dynamic Podstawowy
        {
            get { return string.IsNullOrEmpty(tw.KodPodstawowy) ? (object)DBNull.Value : tw.KodPodstawowy; }
            set
            {
                string kod = Sql.Tekst(value);
                tw.d.KodyDodatkowe.Remove(kod);
                tw.KodPodstawowy = kod;
            }
        }

    }

    public class TwKodKreskowyStandIn : TwKodKreskowy
    {
        internal TwKodKreskowyStandIn(string kod)
        {
            Kod = kod;
        }

        public dynamic Kod { get; set; }
    }

    /// <summary>
    /// Features (sl_CechaTw ids), 1-based, saved as tw_CechaTw rows.
    /// </summary>
    public class TwCechyStandIn : TwCechy
    {
        private readonly TowarStandIn tw;

        internal TwCechyStandIn(TowarStandIn tw)
        {
            this.tw = tw;
        }

        public dynamic this[int idx]
        {
            get
            {
                if (idx < 1 || idx > Liczba)
                    throw new COMException("Nieprawidłowy indeks cechy: " + idx, TowaryManagerStandIn.E_INVALIDARG);
                return new TwCechaStandIn(tw.cechy[idx - 1]);
            }
        }

        public int Liczba
        {
            get { return tw.cechy.Count; }
        }

        public dynamic Dodaj(dynamic Val)
        {
            int id = Convert.ToInt32(Val);
            if (tw.cechy.Contains(id) || Sql.Wartosc(tw.Polaczenie, "SELECT ctw_Id FROM sl_CechaTw WHERE ctw_Id = @p0", id) == null)
                throw new COMException("Cecha o identyfikatorze " + id + " nie istnieje lub jest już przypisana.", TowaryManagerStandIn.E_FAIL);
            tw.cechy.Add(id);
            return new TwCechaStandIn(id);
        }

        public IEnumerator GetEnumerator()
        {
            return tw.cechy.ConvertAll(c => (TwCecha)new TwCechaStandIn(c)).GetEnumerator();
        }
    }

    public class TwCechaStandIn : TwCecha
    {
        internal TwCechaStandIn(int id)
        {
            Id = id;
        }

        public dynamic Id { get; private set; }
    }

    /// <summary>
    /// Pictures: the bytes given (or read from a file path given as text).
    /// </summary>
    public class TwZdjeciaStandIn : TwZdjecia
    {
        private readonly TowarStandIn tw;

        internal TwZdjeciaStandIn(TowarStandIn tw)
        {
            this.tw = tw;
        }

        public dynamic Dodaj(dynamic Val)
        {
            object v = Val;
            DaneZdjecia z = new DaneZdjecia { Dane = v is string sciezka ? File.ReadAllBytes(sciezka) : (byte[])v };
            tw.d.Zdjecia.Add(z);
            return new TwZdjecieStandIn(tw, z);
        }

        // Enumerates a copy, so a picture may be removed while enumerating.
        public IEnumerator GetEnumerator()
        {
            return tw.d.Zdjecia.ConvertAll(z => (TwZdjecie)new TwZdjecieStandIn(tw, z)).GetEnumerator();
        }
    }

    public class TwZdjecieStandIn : TwZdjecie
    {
        private readonly TowarStandIn tw;
        private readonly DaneZdjecia z;

        internal TwZdjecieStandIn(TowarStandIn tw, DaneZdjecia z)
        {
            this.tw = tw;
            this.z = z;
        }

        public byte[] Dane
        {
            get { return z.Dane; }
        }

        // One main picture per product.
        public dynamic Glowne
        {
            get { return z.Glowne; }
            set
            {
                bool glowne = Convert.ToBoolean(value);
                if (glowne)
                    tw.d.Zdjecia.ForEach(x => x.Glowne = false);
                z.Glowne = glowne;
            }
        }

        public void Usun()
        {
            tw.d.Zdjecia.Remove(z);
        }
    }
}
