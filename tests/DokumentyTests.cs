/*
 * Tests for creating, reading, finding and flagging ERP documents through the document helper, and
 * for stock levels through the product helper. All tests in the class share one database fixture.
 * Products, customers and external numbers get unique values from a static counter, so tests do
 * not clash over shared data. The constructor puts back default settings before each test, because
 * several tests change settings such as warehouse, reservations or how unknown products are
 * handled. Most tests first add a product, often receive stock for it with a PW, and then create
 * the document under test. Each result is checked by reading it back with Pobierz or a stock
 * query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT;
using NormeTor;
using NormeTor.PreEncjeERP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Document and stock jobs of NormeTor (core.Dokumenty, core.Towary) on a fresh stand-in database.
    /// Every test uses its own products, customers and numbers, so the order does not matter.
    /// </summary>
    public class DokumentyTests : IClassFixture<ErpTestowy>
    {
        private readonly NormeTorCore core;
        private readonly DokumentyHelper dokumenty;
        /// <summary>
        /// Shared by Unikalny and Klient across all test instances. Interlocked keeps values unique
        /// even if increments overlap.
        /// </summary>
        private static int licznik;

        public DokumentyTests(ErpTestowy erp)
        {
            core = erp.Core;
            dokumenty = core.Dokumenty;
            // A new settings object for each test, so changes made in one test do not carry into
            // the next.
            core.Ustawienia = new Ustawienia();
            // More of the company's warehouses, added as in the ERP's own settings.
            erp.Sql("INSERT OR IGNORE INTO sl_Magazyn (mag_Id, mag_Symbol, mag_Nazwa, mag_Glowny) VALUES (2, 'MAG2', 'Drugi', 0), (3, 'MAG3', 'Trzeci', 0), (4, 'MAG4', 'Czwarty', 0)");
        }

        private static string Unikalny(string przedrostek)
        {
            // For example, with the counter at 6, Unikalny("DT") returns "DT7".
            return przedrostek + System.Threading.Interlocked.Increment(ref licznik);
        }

        private static PreTowar Towar(string symbol)
        {
            PreTowar t = new PreTowar();
            t.Symbol = symbol;
            t.Nazwa = "Nazwa " + symbol;
            // VAT 23 on every product, which the value checks in Pobierz_WartosciJakPodane rely
            // on.
            t.Vat = "23";
            t.JM = "szt.";
            return t;
        }

        /// <summary>A product in the ERP, by a fresh symbol.</summary>
        private PreTowar NowyTowar()
        {
            PreTowar t = Towar(Unikalny("DT"));
            // A positive return means the product was added.
            Assert.True(core.Towary.Dodaj(t) > 0);
            return t;
        }

        private int IdTowaru(PreTowar t)
        {
            // Looks the product up by symbol; a result of 0 means it is not in the database.
            return core.Towary.CzyIstnieje(t, ERozpoznajTowarWg.Symbol);
        }

        private static PreKlient Klient()
        {
            PreKlient k = new PreKlient();
            // The counter makes each customer's tax id unique, and the symbol and name are built
            // from it.
            k.NIP = (5260000000L + System.Threading.Interlocked.Increment(ref licznik)).ToString();
            k.Symbol = "K" + k.NIP;
            k.Nazwa = "Klient " + k.NIP;
            return k;
        }

        private static PrePozycja Pozycja(PreTowar t, decimal ilosc, decimal cenaNetto)
        {
            return new PrePozycja { Towar = t, Ilosc = ilosc, CenaNettoPoRabacie = cenaNetto };
        }

        private static PreDokument Dok(ETypDokumentu_HandloMag typ, PreKlient klient, params PrePozycja[] pozycje)
        {
            PreDokument d = new PreDokument();
            d.TypDokumentu = typ;
            d.Klient = klient;
            // Warehouse "MAG" by default, which the stock checks query as id 1.
            d.Magazyn = "MAG";
            d.Produkty = pozycje.ToList();
            return d;
        }

        private DbRetUni PrzyjmijNaStan(PreTowar t, decimal ilosc, string magazyn = "MAG")
        {
            // A receipt with no customer at net price 10, used to put stock in before documents
            // that issue goods.
            PreDokument pw = Dok(ETypDokumentu_HandloMag.PW, null, Pozycja(t, ilosc, 10m));
            pw.Magazyn = magazyn;
            return dokumenty.Utworz(pw);
        }

        [Theory]
        [InlineData(ETypDokumentu_HandloMag.PW, "PW", false)]
        [InlineData(ETypDokumentu_HandloMag.RW, "RW", false)]
        [InlineData(ETypDokumentu_HandloMag.PA, "PA", false)]
        [InlineData(ETypDokumentu_HandloMag.FS, "FS", true)]
        [InlineData(ETypDokumentu_HandloMag.ZK, "ZK", true)]
        [InlineData(ETypDokumentu_HandloMag.ZD, "ZD", true)]
        [InlineData(ETypDokumentu_HandloMag.FZ, "FZ", true)]
        [InlineData(ETypDokumentu_HandloMag.RR, "RR", true)]
        [InlineData(ETypDokumentu_HandloMag.WZ, "WZ", true)]
        [InlineData(ETypDokumentu_HandloMag.PZ, "PZ", true)]
        public void Utworz_KazdyRodzaj(ETypDokumentu_HandloMag typ, string symbol, bool zKlientem)
        {
            PreTowar t = NowyTowar();
            // Five units are received first, so types that issue goods have stock to cover the 2
            // units.
            PrzyjmijNaStan(t, 5m);

            DbRetUni dok = dokumenty.Utworz(Dok(typ, zKlientem ? Klient() : null, Pozycja(t, 2m, 10m)));

            Assert.True(dok.ID > 0);
            // The full number must have the form "symbol number/current year", for example "FS
            // 3/2025".
            Assert.Matches("^" + symbol + " [0-9]+/" + DateTime.Today.Year + "$", dok.Value);
            PreDokument pobrany = dokumenty.Pobierz(dok.ID);
            Assert.Equal(typ, pobrany.TypDokumentu);
            Assert.Equal(dok.Value, pobrany.NumerPelny);
            Assert.Equal(2m, Assert.Single(pobrany.Produkty).Ilosc);
        }

        [Fact]
        public void Utworz_MM_PrzenosiStan()
        {
            PreTowar t = NowyTowar();
            PrzyjmijNaStan(t, 5m);
            PreDokument mm = Dok(ETypDokumentu_HandloMag.MM, null, Pozycja(t, 2m, 10m));
            // Moves 2 of the 5 units, leaving 3 in MAG and 2 in MAG2.
            mm.MagazynDo = "MAG2";

            DbRetUni dok = dokumenty.Utworz(mm);

            Assert.StartsWith("MM ", dok.Value);
            Assert.Equal("MAG2", dokumenty.Pobierz(dok.ID).MagazynDo);
            Assert.Equal(3m, core.Towary.PobierzStan(IdTowaru(t), "MAG"));
            // MAG2 is queried by id 2 here and MAG by symbol above; both forms must give the right
            // stock.
            Assert.Equal(2m, core.Towary.PobierzStan(IdTowaru(t), 2));
        }

        [Theory]
        [InlineData(ETypDokumentu_HandloMag.FSk)]
        [InlineData(ETypDokumentu_HandloMag.FZk)]
        public void Utworz_KorektyOdrzucone(ETypDokumentu_HandloMag typ)
        {
            // The product is added first, so the error can only come from the document type being
            // one of the two rejected correction types.
            Exception e = Assert.ThrowsAny<Exception>(() => dokumenty.Utworz(Dok(typ, Klient(), Pozycja(NowyTowar(), 1m, 10m))));
            Assert.Contains("Nieobsługiwany typ dokumentu", e.Message);
        }

        [Fact]
        public void Utworz_BrakTowaru_DodajAutomatycznie()
        {
            // The product is built but never added, so it does not exist in the database.
            PreTowar t = Towar(Unikalny("AUTO"));

            // Default settings add the unknown product to the database and then use it on the
            // document.
            DbRetUni dok = dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.PA, null, Pozycja(t, 1m, 10m)));

            Assert.True(IdTowaru(t) > 0);
            Assert.Equal(t.Symbol, Assert.Single(dokumenty.Pobierz(dok.ID).Produkty).Towar.Symbol);
        }

        [Fact]
        public void Utworz_BrakTowaru_UslugaJednorazowa()
        {
            // With this setting the unknown product goes on the document as a one-off line and is
            // never added.
            core.Ustawienia.GdyNieRozpoznanoTowaru = EGdyNieRozpoznanoTowaru.DodajJakoUslJednorazowa;
            PreTowar t = Towar(Unikalny("JEDN"));

            DbRetUni dok = dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.PA, null, Pozycja(t, 1m, 10m)));

            Assert.Equal(0, IdTowaru(t));
            PrePozycja poz = Assert.Single(dokumenty.Pobierz(dok.ID).Produkty);
            // The one-off line's name is the product name, a dash and the symbol, for example
            // "Nazwa JEDN5-JEDN5".
            Assert.Equal(t.Nazwa + "-" + t.Symbol, poz.Towar.Nazwa);
            Assert.Equal(10m, poz.CenaNettoPoRabacie);
        }

        [Fact]
        public void Utworz_BrakTowaru_ZglosBlad()
        {
            core.Ustawienia.GdyNieRozpoznanoTowaru = EGdyNieRozpoznanoTowaru.ZglosBlad;
            PreTowar t = Towar(Unikalny("BLAD"));

            // With this setting the whole document is rejected, and the product is not added
            // either.
            Exception e = Assert.ThrowsAny<Exception>(() => dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.PA, null, Pozycja(t, 1m, 10m))));

            Assert.Equal("Nie można dodać dokumentu ze względu na brakujące kartoteki produktów w bazie Subiekta", e.Message);
            Assert.Equal(0, IdTowaru(t));
        }

        [Fact]
        public void Utworz_TenSamNumerZewnetrzny_Duplikat()
        {
            PreKlient k = Klient();
            PreDokument d = Dok(ETypDokumentu_HandloMag.FS, k, Pozycja(NowyTowar(), 1m, 10m));
            // Both calls reuse the same document object, so the second has the same external
            // number.
            d.NumerZewnetrzny = Unikalny("ZEW/");
            DbRetUni pierwszy = dokumenty.Utworz(d);

            Exception e = Assert.ThrowsAny<Exception>(() => dokumenty.Utworz(d));

            // The error names the number of the document already holding that external number, and
            // the lookup by external number finds the first one.
            Assert.Contains("Istnieje już taki dokument na tym magazynie - " + pierwszy.Value, e.Message);
            Assert.Equal(pierwszy.ID, dokumenty.ZnajdzWgNrOryg(d.NumerZewnetrzny, TypyDokumentow_HandloMag.FS, 1).ID);
        }

        [Fact]
        public void Utworz_UslugaTransportu()
        {
            PreDokument d = Dok(ETypDokumentu_HandloMag.FS, Klient(), Pozycja(NowyTowar(), 2m, 10m));
            d.UslugaTransportu = Unikalny("Kurier ");
            // The transport service is added as its own line with the name used as symbol. Total
            // net is 2 × 10 + 15 = 35.
            d.UslugaTransportuCenaNetto = 15m;

            DbRetUni dok = dokumenty.Utworz(d);

            PreDokument pobrany = dokumenty.Pobierz(dok.ID);
            PrePozycja transport = pobrany.Produkty.Single(p => p.Towar.Symbol == d.UslugaTransportu);
            Assert.Equal(15m, transport.WartoscCalejPozycjiNettoZRabatem);
            Assert.Equal(35m, pobrany.WartoscPoRabacieNetto);
        }

        [Fact]
        public void Utworz_FS_NumerZadany_ZajetyDostajeWlasny()
        {
            PreDokument d = Dok(ETypDokumentu_HandloMag.FS, Klient(), Pozycja(NowyTowar(), 1m, 10m));
            d.DataUtworzenia = new DateTime(2023, 6, 1);
            // A requested number together with a creation date in 2023 sets both the number and
            // the year of the full number.
            d.Numer = 500;

            DbRetUni pierwszy = dokumenty.Utworz(d);
            // The repeat asks for 500 again, which is now taken, so it gets the next free number,
            // 501.
            DbRetUni drugi = dokumenty.Utworz(d);

            Assert.Equal("FS 500/2023", pierwszy.Value);
            Assert.Equal("FS 501/2023", drugi.Value);
            Assert.Equal(500, dokumenty.Pobierz(pierwszy.ID).Numer);
        }

        [Fact]
        public void Utworz_FormaPlatnosci()
        {
            PreDokument d = Dok(ETypDokumentu_HandloMag.FS, Klient(), Pozycja(NowyTowar(), 1m, 100m));
            d.RodzajPlatnosci = "Termin 14 dni";
            // A deferred payment keeps its name and due date, and nothing is recorded as paid.
            d.TerminPlatnosci = DateTime.Today.AddDays(14);

            PreDokument pobrany = dokumenty.Pobierz(dokumenty.Utworz(d).ID);

            Assert.Equal("Termin 14 dni", pobrany.RodzajPlatnosci);
            Assert.Equal(DateTime.Today.AddDays(14), pobrany.TerminPlatnosci);
            Assert.Equal(0m, pobrany.WartoscWplacona);
        }

        [Fact]
        public void Utworz_KartaZakupuNaSprzedazy_ZapisanyBezPlatnosci()
        {
            PreDokument d = Dok(ETypDokumentu_HandloMag.FS, Klient(), Pozycja(NowyTowar(), 1m, 100m));
            // This payment type on a sales invoice is saved as an empty payment type.
            d.RodzajPlatnosci = "Karta przy zakupie";

            PreDokument pobrany = dokumenty.Pobierz(dokumenty.Utworz(d).ID);

            Assert.Equal("", pobrany.RodzajPlatnosci);
        }

        [Theory]
        [InlineData(EStatusZk.Rezerwuj, false, 3)]
        [InlineData(EStatusZk.NieRezerwuj, true, 0)]
        [InlineData(EStatusZk.Zrealizowane, true, 3)]
        [InlineData(EStatusZk.Zrealizowane, false, 0)]
        public void Utworz_ZK_Rezerwacja(EStatusZk status, bool rezerwujStany, int zarezerwowano)
        {
            core.Ustawienia.StatusZk = status;
            core.Ustawienia.RezerwujStanyZK = rezerwujStany;
            PreTowar t = NowyTowar();
            PrzyjmijNaStan(t, 5m);

            dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.ZK, Klient(), Pozycja(t, 3m, 10m)));

            Assert.Equal(zarezerwowano, core.Towary.PobierzIloscRezerwacji(IdTowaru(t), 1));
            // A reservation never lowers the stock, which stays at the 5 units received.
            Assert.Equal(5m, core.Towary.PobierzStan(IdTowaru(t), 1));
        }

        [Fact]
        public void Utworz_UstawieniaMagazynuIKategorii()
        {
            core.Ustawienia.MagazynId = 2;
            core.Ustawienia.KategoriaDokId = 2;
            PreTowar t = NowyTowar();
            PreDokument d = Dok(ETypDokumentu_HandloMag.PA, null, Pozycja(t, 1m, 10m));
            // With no warehouse on the document, the warehouse and category ids from settings are
            // used: id 2 gives MAG2 and category "Zakup".
            d.Magazyn = "";

            PreDokument pobrany = dokumenty.Pobierz(dokumenty.Utworz(d).ID);

            Assert.Equal("MAG2", pobrany.Magazyn);
            Assert.Equal("Zakup", pobrany.Kategoria);
            // With default settings the same empty warehouse falls back to MAG.
            core.Ustawienia = new Ustawienia();
            d = Dok(ETypDokumentu_HandloMag.PA, null, Pozycja(t, 1m, 10m));
            d.Magazyn = "";
            Assert.Equal("MAG", dokumenty.Pobierz(dokumenty.Utworz(d).ID).Magazyn);
        }

        [Fact]
        public void Pobierz_WartosciJakPodane()
        {
            PreTowar t = NowyTowar();
            PreKlient k = Klient();
            PreDokument d = Dok(ETypDokumentu_HandloMag.FS, k, Pozycja(t, 3m, 20m), Pozycja(NowyTowar(), 1m, 5m));
            // The second line overrides the product's 23% VAT with 8%.
            d.Produkty[1].Vat = 8m;
            d.Produkty[1].OpisPozycji = "opis";
            d.NumerZewnetrzny = Unikalny("ORYG/");
            d.Podtytul = "podtytuł";
            d.Uwagi = "uwagi";
            d.Kategoria = "Sprzedaż";
            d.DataUtworzenia = new DateTime(2024, 3, 5);
            d.RodzajTransakcjiVAT = ERodzajTransakcjiVAT.SP_WDT;
            d.RodzajPlatnosci = "Gotówka";

            PreDokument p = dokumenty.Pobierz(dokumenty.Utworz(d).ID);

            Assert.Equal(ETypDokumentu_HandloMag.FS, p.TypDokumentu);
            Assert.Equal(new DateTime(2024, 3, 5), p.DataUtworzenia);
            Assert.StartsWith("FS ", p.NumerPelny);
            Assert.EndsWith("/2024", p.NumerPelny);
            Assert.Equal(d.NumerZewnetrzny, p.NumerZewnetrzny);
            Assert.Equal("uwagi", p.Uwagi);
            Assert.Equal("Sprzedaż", p.Kategoria);
            Assert.Equal("MAG", p.Magazyn);
            Assert.Equal(ERodzajTransakcjiVAT.SP_WDT, p.RodzajTransakcjiVAT);
            Assert.Equal("Gotówka", p.RodzajPlatnosci);
            // Net is 3 × 20 + 1 × 5 = 65. Gross is 60 × 1.23 + 5 × 1.08 = 73.8 + 5.4 = 79.2. With
            // cash payment the paid amount equals the gross total.
            Assert.Equal(65m, p.WartoscPoRabacieNetto);
            Assert.Equal(79.2m, p.WartoscPoRabacieBrutto);
            Assert.Equal(79.2m, p.WartoscWplacona);
            Assert.Equal(t.Symbol, p.Produkty[0].Towar.Symbol);
            Assert.Equal(3m, p.Produkty[0].Ilosc);
            Assert.Equal(23m, p.Produkty[0].Vat);
            Assert.Equal(20m, p.Produkty[0].CenaNettoPoRabacie);
            // Gross unit price is 20 × 1.23 = 24.6, and the line total is 3 × 24.6 = 73.8.
            Assert.Equal(24.6m, p.Produkty[0].CenaBruttoPoRabacie);
            Assert.Equal(73.8m, p.Produkty[0].WartoscCalejPozycjiBruttoZRabatem);
            Assert.Equal(8m, p.Produkty[1].Vat);
            Assert.Equal("opis", p.Produkty[1].OpisPozycji);
            Assert.Equal((k.NIP, k.Symbol), (p.Klient.NIP, p.Klient.Symbol));

            // A purchase invoice checks that a purchase-side VAT transaction kind is also read
            // back.
            PreDokument fz = Dok(ETypDokumentu_HandloMag.FZ, Klient(), Pozycja(t, 1m, 5m));
            fz.RodzajTransakcjiVAT = ERodzajTransakcjiVAT.ZAK_IM;
            Assert.Equal(ERodzajTransakcjiVAT.ZAK_IM, dokumenty.Pobierz(dokumenty.Utworz(fz).ID).RodzajTransakcjiVAT);
        }

        [Fact]
        public void Pobierz_NieIstnieje()
        {
            Exception e = Assert.ThrowsAny<Exception>(() => dokumenty.Pobierz(999999));
            // Id 999999 is expected not to exist in the shared database.
            Assert.Equal("Dokument o takim ID nie istnieje w bazie Subiekta", e.Message);
        }

        [Fact]
        public void ZnajdzWgNrOryg()
        {
            PreKlient k = Klient();
            PreDokument d = Dok(ETypDokumentu_HandloMag.ZK, k, Pozycja(NowyTowar(), 1m, 10m));
            // The external number contains an apostrophe, so the lookup has to handle that
            // character in the value.
            d.NumerZewnetrzny = Unikalny("NR'");
            DbRetUni dok = dokumenty.Utworz(d);
            int idKh = core.Klienci.CzyIstnieje(k.NIP, ERozpoznajKontrahentaWg.NIP);

            // The third argument is the warehouse id: 1 (MAG) finds the order and 2 does not. A
            // different document type also finds nothing.
            Assert.Equal(dok.Value, dokumenty.ZnajdzWgNrOryg(d.NumerZewnetrzny, TypyDokumentow_HandloMag.ZK, 1, idKh).Value);
            Assert.Null(dokumenty.ZnajdzWgNrOryg(d.NumerZewnetrzny, TypyDokumentow_HandloMag.ZK, 2));
            Assert.Null(dokumenty.ZnajdzWgNrOryg(d.NumerZewnetrzny, TypyDokumentow_HandloMag.FS, 1));
            string etykieta = Unikalny("ETYK-");
            // The unique label is embedded in longer text; searching by the label alone must still
            // find the document.
            d.NumerZewnetrzny = "zamówienie (" + etykieta + ") z serwisu";
            dok = dokumenty.Utworz(d);
            Assert.Equal(dok.Value, dokumenty.ZnajdzWgNrOryg(etykieta, TypyDokumentow_HandloMag.ZK, 1).Value);
        }

        [Theory]
        [InlineData(ETypDokumentu_HandloMag.FS)]
        [InlineData(ETypDokumentu_HandloMag.ZD)]
        public void ZnajdzDoWyslania_DopiszPodTytul_ZnajdzWyslane(ETypDokumentu_HandloMag typ)
        {
            bool fs = typ == ETypDokumentu_HandloMag.FS;
            PreKlient k = Klient();
            PreDokument stary = Dok(typ, k, Pozycja(NowyTowar(), 1m, 10m));
            // Dated 40 days back, so a from-date 30 days back leaves it out.
            stary.DataUtworzenia = DateTime.Today.AddDays(-40);
            DbRetUni dokStary = dokumenty.Utworz(stary);
            DbRetUni dok = dokumenty.Utworz(Dok(typ, k, Pozycja(NowyTowar(), 1m, 10m)));
            int idKh = core.Klienci.CzyIstnieje(k.NIP, ERozpoznajKontrahentaWg.NIP);
            // The same checks serve both FS and ZD; only the search methods differ.
            Func<DateTime?, List<DbRetUni>> doWyslania = od => fs ? dokumenty.ZnajdzFsDoWyslania(idKh, od) : dokumenty.ZnajdzZdDoWyslania(idKh, od);

            Assert.Equal(new[] { dokStary.ID, dok.ID }, doWyslania(null).Select(x => x.ID).OrderBy(x => x));
            Assert.Equal(dok.ID, Assert.Single(doWyslania(DateTime.Today.AddDays(-30))).ID);

            // Writing a value into the document makes it count as sent: it drops out of the
            // to-send list and shows up among sent documents with that value in Value2.
            Assert.True(dokumenty.DopiszPodTytul(dok.ID, "4321"));

            Assert.Equal(dokStary.ID, Assert.Single(doWyslania(null)).ID);
            List<DbRetUni> wyslane = fs ? dokumenty.ZnajdzWyslaneFS(DateTime.Today) : dokumenty.ZnajdzWyslaneZD(idKh, DateTime.Today);
            DbRetUni wyslany = wyslane.Single(x => x.ID == dok.ID);
            Assert.Equal("4321", wyslany.Value2);
            Assert.Equal(dok.Value, wyslany.Value);
        }

        [Fact]
        public void ZnajdzOdebraneZK_PobierzOstatnieIdZK()
        {
            PreDokument d = Dok(ETypDokumentu_HandloMag.ZK, Klient(), Pozycja(NowyTowar(), 1m, 10m));
            // Only orders whose value is numeric are listed as received; the order with "nie
            // liczba" is left out.
            d.Podtytul = "2000000000";
            d.DataUtworzenia = DateTime.Today.AddDays(-10);
            DbRetUni dok = dokumenty.Utworz(d);
            PreDokument bezId = Dok(ETypDokumentu_HandloMag.ZK, Klient(), Pozycja(NowyTowar(), 1m, 10m));
            bezId.Podtytul = "nie liczba";
            DbRetUni dokBezId = dokumenty.Utworz(bezId);

            Assert.Equal("2000000000", dokumenty.ZnajdzOdebraneZK(null).Single(x => x.ID == dok.ID).Value2);
            // The order is dated 10 days back, so a from-date 5 days back excludes it.
            Assert.DoesNotContain(dokumenty.ZnajdzOdebraneZK(DateTime.Today.AddDays(-5)), x => x.ID == dok.ID);
            Assert.DoesNotContain(dokumenty.ZnajdzOdebraneZK(null), x => x.ID == dokBezId.ID);
            // The expected last id is the numeric value written into the first order.
            Assert.Equal(2000000000, dokumenty.PobierzOstatnieIdZK());
        }

        [Theory]
        [InlineData("Faktury sprzedaży")]
        [InlineData("Faktury zakupu")]
        [InlineData("Zamówienia od klientów")]
        [InlineData("Zamówienia do dostawców")]
        public void UzupelnijFlagi(string grupa)
        {
            Action uzupelnij = grupa == "Faktury sprzedaży" ? dokumenty.UzupelnijFlagi_FS : grupa == "Faktury zakupu" ? dokumenty.UzupelnijFlagi_FZ
                : grupa == "Zamówienia od klientów" ? (Action)dokumenty.UzupelnijFlagi_ZK : dokumenty.UzupelnijFlagi_ZD;
            int idGrupy = core.PobierzGrupyFlag().Single(g => g.Value == grupa).ID;

            // Called twice to check that filling in the flags again adds no duplicates.
            uzupelnij();
            uzupelnij();

            List<Flaga> flagi = core.PobierzFlagi(idGrupy);
            // A group must hold exactly these six flags in this order, and the second flag must be
            // red.
            Assert.Equal(new[] { FlagiErpLinker.Nowy, FlagiErpLinker.Wyslany, FlagiErpLinker.Odebrany, FlagiErpLinker.Pomin, FlagiErpLinker.Zrealizowany, FlagiErpLinker.Zafakturowany },
                flagi.Select(f => f.Nazwa));
            Assert.Equal(KoloryFlag.Czerwona.Numer, flagi[1].Kolor);
        }

        [Fact]
        public void UstawFlage_PobierzFlage()
        {
            // Fills in the flag group first, so the flag name set below exists.
            dokumenty.UzupelnijFlagi_ZK();
            DbRetUni dok = dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.ZK, Klient(), Pozycja(NowyTowar(), 1m, 10m)));
            // A new document has no flag, shown as an empty string.
            Assert.Equal("", dokumenty.PobierzFlage(dok.ID));

            dokumenty.UstawFlage(dok.ID, FlagiErpLinker.Odebrany);

            Assert.Equal(FlagiErpLinker.Odebrany, dokumenty.PobierzFlage(dok.ID));
            Assert.Equal(FlagiErpLinker.Odebrany, dokumenty.Pobierz(dok.ID).FlagaNazwa);
        }

        [Fact]
        public void UstawFlage_NieznanaFlaga_BezZmian()
        {
            dokumenty.UzupelnijFlagi_FS();
            DbRetUni dok = dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.FS, Klient(), Pozycja(NowyTowar(), 1m, 10m)));
            dokumenty.UstawFlage(dok.ID, FlagiErpLinker.Wyslany);

            // An unknown flag name leaves the current flag in place.
            dokumenty.UstawFlage(dok.ID, "Nie ma takiej");

            Assert.Equal(FlagiErpLinker.Wyslany, dokumenty.PobierzFlage(dok.ID));
        }

        [Fact]
        public void Stany_PW_WZ_Rezerwacje()
        {
            // Stock flow in MAG: receive 10, issue 3 with WZ, leaving 7. The ZK reserves 5 of
            // them. MAG2 gets 4 more.
            core.Ustawienia.StatusZk = EStatusZk.Rezerwuj;
            PreTowar t = NowyTowar();
            int idTw = IdTowaru(t);
            PrzyjmijNaStan(t, 10m);
            PrzyjmijNaStan(t, 4m, "MAG2");
            dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.WZ, Klient(), Pozycja(t, 3m, 10m)));
            dokumenty.Utworz(Dok(ETypDokumentu_HandloMag.ZK, Klient(), Pozycja(t, 5m, 10m)));

            Assert.Equal(7m, core.Towary.PobierzStan(idTw, 1));
            // Looking up by "mag" in lowercase must give the same stock as id 1.
            Assert.Equal(7m, core.Towary.PobierzStan(idTw, "mag"));
            Assert.Equal(5m, core.Towary.PobierzIloscRezerwacji(idTw, 1));
            // Summed over both warehouses: 7 + 4 = 11. With reservations taken off: 11 − 5 = 6.
            Assert.Equal(11m, core.Towary.PobierzStanSumaryczny(idTw, new List<string> { "MAG", "MAG2" }));
            Assert.Equal(6m, core.Towary.PobierzStanSumaryczny(idTw, new List<string> { "MAG", "MAG2" }, true));
            core.Ustawienia.Stany_UwzgledniajRezerwacje = true;
            // With the reservation setting on, single-warehouse stock is also net of reservations:
            // 7 − 5 = 2.
            Assert.Equal(2m, core.Towary.PobierzStan(idTw, "MAG"));
        }

        [Fact]
        public void DodajStanyPw_CzyMagazynPusty_UsunPW()
        {
            PreTowar t = NowyTowar();
            int idTw = IdTowaru(t);
            List<TwStanInfo> stany = new List<TwStanInfo> { new TwStanInfo { TwId = idTw, Stan = 6m } };
            // The emptiness check takes a warehouse id and a second argument; before anything is
            // added, warehouse 3 is empty for "P1".
            Assert.True(core.Towary.CzyMagazynPusty(3, "P1"));

            string numer = core.Towary.DodajStanyPw(3, "P1", stany);

            Assert.StartsWith("PW ", numer);
            Assert.Equal(6m, core.Towary.PobierzStan(idTw, "MAG3"));
            // After the PW added with "P1", warehouse 3 still counts as empty for "P1" but not for
            // "P2".
            Assert.True(core.Towary.CzyMagazynPusty(3, "P1"));
            Assert.False(core.Towary.CzyMagazynPusty(3, "P2"));
            stany.Add(new TwStanInfo { TwId = 999999, Stan = 1m });
            // The batch contains product 999999, which does not exist. The call throws and none of
            // the batch is added, so the stock stays at 6.
            Assert.ThrowsAny<Exception>(() => core.Towary.DodajStanyPw(3, "P1", stany));
            Assert.Equal(6m, core.Towary.PobierzStan(idTw, "MAG3"));

            // Removing the receipts from warehouse 3 takes its stock back to 0, and it counts as
            // empty for "P2" again.
            Assert.True(core.Towary.UsunPW(3));

            Assert.Equal(0m, core.Towary.PobierzStan(idTw, 3));
            Assert.True(core.Towary.CzyMagazynPusty(3, "P2"));
        }

        [Fact]
        public void UsunPW_TowarJuzWydany_Niepowodzenie()
        {
            PreTowar t = NowyTowar();
            PrzyjmijNaStan(t, 2m, "MAG4");
            PreDokument rw = Dok(ETypDokumentu_HandloMag.RW, null, Pozycja(t, 2m, 10m));
            rw.Magazyn = "MAG4";
            dokumenty.Utworz(rw);

            // The 2 units received into MAG4 were already issued by the RW, so removing the
            // receipt fails. The issue is not undone and the stock stays at 0.
            Assert.False(core.Towary.UsunPW(4));
            Assert.Equal(0m, core.Towary.PobierzStan(IdTowaru(t), 4));
        }

        [Fact]
        public void IdKontrahentaNaFsZUwaga()
        {
            PreKlient k = Klient();
            PreDokument d = Dok(ETypDokumentu_HandloMag.FS, k, Pozycja(NowyTowar(), 1m, 100m));
            // The note is unique, so the lookup can match only the documents created here.
            d.Uwagi = Unikalny("przelew od klienta nr ");
            dokumenty.Utworz(d);
            // A PW with the same note and no customer is also added; the lookup must still return
            // the FS customer.
            PreDokument bezNabywcy = Dok(ETypDokumentu_HandloMag.PW, null, Pozycja(NowyTowar(), 1m, 10m));
            bezNabywcy.Uwagi = d.Uwagi;
            dokumenty.Utworz(bezNabywcy);
            int idKh = core.Klienci.CzyIstnieje(k.NIP, ERozpoznajKontrahentaWg.NIP);

            // The FS gross is 100 × 1.23 = 123. A matching note, date and gross amount give the
            // customer's id.
            Assert.Equal(idKh, core.Klienci.IdKontrahentaNaFsZUwaga(d.Uwagi, DateTime.Today, 123m));
            // A different amount or date makes the lookup throw exactly SystemException.
            Assert.Throws<SystemException>(() => core.Klienci.IdKontrahentaNaFsZUwaga(d.Uwagi, DateTime.Today, 124m));
            Assert.Throws<SystemException>(() => core.Klienci.IdKontrahentaNaFsZUwaga(d.Uwagi, DateTime.Today.AddDays(5), 123m));
        }
    }
}
