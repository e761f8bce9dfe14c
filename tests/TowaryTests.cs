/*
 * Exercises the product operations of core.Towary: adding cards, finding them by each key,
 * updating, pricing, features and groups, pictures, export selection and partner prices. Each test
 * adds products through Dodaj and reads them back in one of three ways: as a Product through
 * PobierzProduct, as a PreTowar through PobierzPodstawowe, or as the library's card through
 * Wczytaj, which must be closed with Zamknij. xUnit creates a new instance for every test, so
 * settings start fresh each time. The database, however, is shared by the whole class, so each
 * test adds its own product symbols.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using erpLinkerApiConn.Entities;
using InsERT;
using NormeTor;
using NormeTor.PreEncjeERP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Product jobs of NormeTor (core.Towary) on a fresh stand-in database.
    /// </summary>
    public class TowaryTests : IClassFixture<ErpTestowy>
    {
        private readonly ErpTestowy erp;
        private readonly NormeTorCore core;
        private readonly TowaryHelper towary;

        public TowaryTests(ErpTestowy erp)
        {
            this.erp = erp;
            core = erp.Core;
            towary = core.Towary;
            // Replacing Ustawienia here undoes any setting a previous test changed. The products
            // that earlier tests added stay in the database.
            core.Ustawienia = new Ustawienia();
        }

        /// <summary>
        /// Builds the smallest card that Dodaj accepts: a symbol, a name derived from it, VAT 23
        /// and unit szt. The rejection tests vary only the symbol or the name.
        /// </summary>
        private static PreTowar Nowy(string symbol, PreTowar.ERodzajTowaru rodzaj = PreTowar.ERodzajTowaru.Towar)
        {
            PreTowar p = new PreTowar(rodzaj);
            p.Symbol = symbol;
            p.Nazwa = "Nazwa " + symbol;
            p.Vat = "23";
            p.JM = "szt.";
            return p;
        }

        private int Dodaj(PreTowar p)
        {
            // A refused add returns -1, so this check stops a test at once when an add that should
            // succeed fails.
            int id = towary.Dodaj(p);
            Assert.True(id > 0);
            return id;
        }

        /// <summary>The product card as the library's TwManager gives it.</summary>
        private dynamic Wczytaj(int id)
        {
            // dynamic resolves TwManager and the card's members at run time. The caller owns the
            // returned card and must close it.
            return ((dynamic)towary).TwManager.Wczytaj(id);
        }

        private List<string> ZLogiem(Action praca)
        {
            // The lambda lets ErpTestowy.ZLogiem install its collector as towary.Worker. The
            // returned list holds what was logged while praca ran.
            return ErpTestowy.ZLogiem(w => towary.Worker = w, praca);
        }

        [Fact]
        public void Dodaj_ZapisujeWszystkieDaneTowaru()
        {
            PreTowar p = Nowy("PELNY-1");
            p.Opis = "opis pełny-1";
            p.OpisPelny = "<b>charakterystyka</b>";
            p.AdresWWW = "http://127.0.0.1/p1";
            p.Uwagi = "uwagi";
            p.Grupa = "Grupa pełna";
            p.PKWiU = "10.11.12";
            p.SWW = "123";
            p.PLU = "77";
            p.SymbolDostawcy = "DOST-PELNY-1";
            p.SymbolProducenta = "PROD-PELNY-1";
            p.KodKreskowy = "5900000000011";
            p.KodyKreskoweDodatkowe.Add("5900000000028");
            p.KodCN = "8471";
            p.KodGTU = "GTU_06";
            p.JM = "kg";
            p.DodatkoweJm.Add(new PreDodatkowaJm { DodJm = "op.", Przelicznik = 12, CzyPorownawcza = true });
            p.Cechy.Add("Cecha pełna A");
            p.Cechy.Add("Cecha pełna B");
            p.PoleWlasne1 = "pole 1";
            p.PoleWlasne8 = "pole 8";
            p.Vat = "8";
            p.StanMin = 3;
            p.KontrolaTerminuWaznosci = true;
            p.PodlegaAkcyzie = true;
            p.AkcyzaCena = 1.5m;
            p.Objetosc = 2;
            p.Szerokosc = 3;
            p.Wysokosc = 4;
            p.Dlugosc = 5;
            p.Waga = 6;
            // With purchase prices on level 2, the 80 given as CenaKartotekowaNetto lands there.
            // PobierzProduct, asked for purchase level 2 and sale level 1, then reads back 80 as
            // PriceBuy and 100 as PriceSell.
            core.Ustawienia.PoziomCenZakupu = new PoziomCenowy(2);
            p.CenaKartotekowaNetto = 80;
            p.CenaNetto = 100;

            int id = Dodaj(p);
            Product pr = towary.PobierzProduct(id, 2, 1);

            Assert.Equal((int)ErpTypProductEnum.Product, pr.Type);
            Assert.Equal(("PELNY-1", "Nazwa PELNY-1", "opis pełny-1", "<b>charakterystyka</b>"), (pr.Reference, pr.Name, pr.Description, pr.DescriptionHtml));
            Assert.Equal(("http://127.0.0.1/p1", "uwagi", "Grupa pełna"), (pr.Www, pr.Comments, pr.GroupName));
            // The GTU_06 code comes back as plain 6, and the PLU text 77 comes back as a number.
            Assert.Equal(("10.11.12", "123", 77, "8471", "6"), (pr.PKWiU, pr.SWW, pr.PLU, pr.CN, pr.GTU));
            Assert.Equal(("DOST-PELNY-1", "PROD-PELNY-1"), (pr.SupplierReference, pr.ManufacturerReference));
            // The main barcode fills both EAN and BarCode1, and the first additional barcode
            // becomes BarCode2.
            Assert.Equal(("5900000000011", "5900000000011", "5900000000028"), (pr.EAN, pr.BarCode1, pr.BarCode2));
            Assert.Equal(("Cecha pełna A", "Cecha pełna B"), (pr.Feature1, pr.Feature2));
            Assert.Equal(("pole 1", "pole 8", "kg", "8"), (pr.CustomField1, pr.CustomField8, pr.Unity, pr.VatRate));
            Assert.Equal((3m, true, true, 1.5m), (pr.StockMin, pr.ExpiryDateControl, pr.Excise, pr.ExcisePrice));
            Assert.Equal((2m, 3m, 4m, 5m, 6m), (pr.Volume, pr.Width, pr.Height, pr.Depth, pr.Weight));
            Assert.Equal((80m, 100m), (pr.PriceBuy, pr.PriceSell));

            dynamic tw = Wczytaj(id);
            // The extra unit sits second in Miary, after the base unit kg, and keeps its code, its
            // factor of 12 and its comparison flag.
            Assert.Equal(2, (int)tw.Miary.Liczba);
            Assert.Equal(("op.", 12m, true), ((string)tw.Miary[2].Kod, (decimal)tw.Miary[2].Przelicznik, (bool)tw.Miary[2].JednostkaPorownawcza));
            tw.Zamknij();
        }

        [Fact]
        public void Dodaj_ZakladaDostawceIProducentaRazJeden()
        {
            PreTowar a = Nowy("DOSTAWCA-1");
            a.NazwaDostawcy = "Hurtownia Dostawcza-Północ Sp. J.";
            a.NazwaProducenta = "Producent Jeden";
            PreTowar b = Nowy("DOSTAWCA-2");
            b.NazwaDostawcy = a.NazwaDostawcy;

            Product pa = towary.PobierzProduct(Dodaj(a), -1, 1);
            Product pb = towary.PobierzProduct(Dodaj(b), -1, 1);

            // The supplier's symbol is the first 20 characters of its name, which here is
            // Hurtownia Dostawcza-.
            Assert.Equal(("Hurtownia Dostawcza-", "Producent Jeden"), (pa.Supplier, pa.Manufacturer));
            // The second product names the same supplier, so no second contractor is added. Both
            // cards point to one id, which both the full name and the shortened symbol resolve to.
            Assert.Equal(pa.Supplier, pb.Supplier);
            int idDostawcy = towary.ZnajdzKhWgSymbolu("Hurtownia Dostawcza-");
            Assert.Equal(idDostawcy, towary.ZnajdzKhWgNazwy(a.NazwaDostawcy));
            Assert.Equal(idDostawcy, (int)Wczytaj(towary.PobierzId("Nazwa DOSTAWCA-2")).DostawcaId);
        }

        [Theory]
        [InlineData(PreTowar.ERodzajTowaru.Usluga, (int)ErpTypProductEnum.Service)]
        [InlineData(PreTowar.ERodzajTowaru.Opakowanie, 0)]
        [InlineData(PreTowar.ERodzajTowaru.Komplet, 0)]
        public void Dodaj_KazdyRodzaj(PreTowar.ERodzajTowaru rodzaj, int typ)
        {
            // Putting the numeric kind into the symbol gives each InlineData case its own product.
            // A service maps to its Product type, while packaging and sets come back as type 0.
            int id = Dodaj(Nowy("RODZAJ-" + (int)rodzaj, rodzaj));

            Assert.Equal(rodzaj, towary.PobierzPodstawowe(id).Rodzaj);
            Assert.Equal(typ, towary.PobierzProduct(id, -1, 1).Type);
        }

        [Fact]
        public void Dodaj_BezSymboluOdrzuconyGdyAutoSymbolWylaczony()
        {
            // Auto symbol is off in this database, so an empty symbol is refused: Dodaj returns -1
            // and logs one message instead of throwing.
            Assert.False(towary.CzyWlaczonyAutoSymbol());
            int id = 0;

            List<string> log = ZLogiem(() => id = towary.Dodaj(Nowy("")));

            Assert.Equal(-1, id);
            Assert.Contains("nie może mieć pustego symbolu", Assert.Single(log));
        }

        [Fact]
        public void Dodaj_BezSymboluGdyAutoSymbolWlaczony()
        {
            // The parameter is switched straight in tw_Parametr. The finally block turns it back
            // off because the other tests share this database.
            erp.Sql("UPDATE tw_Parametr SET twp_SymbolAuto = 1");
            try
            {
                Assert.True(towary.CzyWlaczonyAutoSymbol());
                PreTowar p = Nowy("");
                p.Nazwa = "Auto symbol";

                int id = Dodaj(p);

                // The blank symbol is replaced with the new product's id as text.
                Assert.Equal(id.ToString(), towary.PobierzPodstawowe(id).Symbol);
            }
            finally
            {
                erp.Sql("UPDATE tw_Parametr SET twp_SymbolAuto = 0");
            }
        }

        [Fact]
        public void Dodaj_BezNazwyOdrzucony()
        {
            PreTowar p = Nowy("BEZNAZWY-1");
            p.Nazwa = "";
            int id = 0;

            List<string> log = ZLogiem(() => id = towary.Dodaj(p));

            Assert.Equal(-1, id);
            Assert.Contains("nie może mieć pustej nazwy", Assert.Single(log));
        }

        [Fact]
        public void Znajdz_WgKazdegoKlucza()
        {
            PreTowar p = Nowy("ZNAJDZ-1");
            p.Opis = "opis znajdz-1";
            p.SymbolDostawcy = "DZNAJDZ-1";
            p.KodKreskowy = "5900000000103";
            int id = Dodaj(p);
            ERozpoznajTowarWg[] klucze = { ERozpoznajTowarWg.Symbol, ERozpoznajTowarWg.NazwaTowaru, ERozpoznajTowarWg.KodKreskowy,
                ERozpoznajTowarWg.SymbolDostawcy, ERozpoznajTowarWg.Opis, ERozpoznajTowarWg.Dowolny };

            // Each key finds the product through the field it names. Znajdz returns an open card
            // that must be closed, while CzyIstnieje returns the same id without opening one.
            foreach (ERozpoznajTowarWg klucz in klucze)
            {
                Towar tw = towary.Znajdz(p, klucz);
                Assert.Equal(id, (int)tw.Identyfikator);
                tw.Zamknij();
                Assert.Equal(id, towary.CzyIstnieje(p, klucz));
            }
            // Dowolny copes with empty fields: given only the supplier symbol, it still finds the
            // product, whereas the Symbol key throws on an empty value.
            Towar wgDostawcy = towary.Znajdz(new PreTowar { SymbolDostawcy = "DZNAJDZ-1" }, ERozpoznajTowarWg.Dowolny);
            Assert.Equal(id, (int)wgDostawcy.Identyfikator);
            wgDostawcy.Zamknij();
        }

        [Fact]
        public void Dodaj_StawkaVatSymbolem()
        {
            PreTowar p = Nowy("VAT-ZW-1");
            p.Vat = "zw";
            p.Opis = "opis zw";
            p.KodKreskowy = "5900000000509";

            dynamic tw = Wczytaj(Dodaj(p));

            // The symbol zw resolves to sale VAT id 5.
            Assert.Equal((5, "opis zw", "5900000000509"), ((int)tw.SprzedazVatId, (string)tw.Opis, (string)tw.KodyKreskowe.Podstawowy));
            tw.Zamknij();
        }

        [Fact]
        public void Znajdz_PoDodatkowymKodzieKreskowym()
        {
            PreTowar p = Nowy("KOD-DOD-1");
            p.KodyKreskoweDodatkowe.Add("5900000000202");
            int id = Dodaj(p);

            // The string overload also searches the additional barcodes, not only the main one.
            Assert.Equal(id, (int)towary.Znajdz("5900000000202", ERozpoznajTowarWg.KodKreskowy).Identyfikator);
        }

        [Fact]
        public void Znajdz_BrakTowaru()
        {
            PreTowar p = Nowy("NIEMA-1");

            Assert.Null(towary.Znajdz(p, ERozpoznajTowarWg.Symbol));
            Assert.Null(towary.Znajdz(p, ERozpoznajTowarWg.NazwaTowaru));
            // A miss is reported as null from Znajdz and 0 from CzyIstnieje, not as an exception.
            Assert.Equal(0, towary.CzyIstnieje(p, ERozpoznajTowarWg.Dowolny));
        }

        [Fact]
        public void Znajdz_PustaWartoscToBlad()
        {
            // An empty value is an error that names the key. When the third argument is true, the
            // same empty value gives null instead.
            Exception ex = Assert.Throws<Exception>(() => towary.Znajdz(Nowy(""), ERozpoznajTowarWg.Symbol));

            Assert.Equal("Błąd podczas wyszukiwania wg klucza Symbol: Puste pole Symbol towaru", ex.Message);
            Assert.Null(towary.Znajdz("", ERozpoznajTowarWg.Opis, true));
        }

        [Fact]
        public void Znajdz_ZaDlugiSymbolToBlad()
        {
            // A 25-character symbol throws exactly SystemException, and the message carries the
            // actual length.
            Exception ex = Assert.Throws<SystemException>(() => towary.Znajdz(new string('X', 25), ERozpoznajTowarWg.Symbol));

            Assert.Contains("za długi symbol(25)", ex.Message);
        }

        [Fact]
        public void Znajdz_KilkaTowarowToBlad()
        {
            PreTowar a = Nowy("KILKA-1");
            PreTowar b = Nowy("KILKA-2");
            b.Nazwa = a.Nazwa;
            Dodaj(a);
            Dodaj(b);

            // Two products share this name, so the search is ambiguous: Znajdz throws and reports
            // the count, 2.
            Exception ex = Assert.Throws<Exception>(() => towary.Znajdz(a, ERozpoznajTowarWg.NazwaTowaru));

            Assert.Contains("Istnieje kilka towarów (2) o takiej nazwie", ex.Message);
        }

        [Fact]
        public void Aktualizuj_ZmieniaDaneICeny()
        {
            int id = Dodaj(Nowy("AKT-1"));
            PreTowar p = Nowy("AKT-1");
            p.Nazwa = "Nowa nazwa";
            p.Cechy.Add("Cecha aktualizacji");
            p.CenaNetto = 55;

            Assert.Equal(id, towary.Aktualizuj(id, p));

            Product pr = towary.PobierzProduct(id, -1, 1);
            Assert.Equal(("Nowa nazwa", "Cecha aktualizacji", 55m), (pr.Name, pr.Feature1, pr.PriceSell));
        }

        [Fact]
        public void Aktualizuj_TylkoCeny()
        {
            int id = Dodaj(Nowy("AKTCENY-1"));
            PreTowar p = Nowy("AKTCENY-1");
            p.Nazwa = "Nie zmieniaj";
            p.CenaNetto = 12.5m;
            // With this setting only prices are written: the name stays as Dodaj set it, while the
            // net price becomes 12.5.
            core.Ustawienia.Towary_AktualizujTylkoCeny = true;

            towary.Aktualizuj(id, p);

            PreTowar po = towary.PobierzPodstawowe(id);
            Assert.Equal(("Nazwa AKTCENY-1", 12.5m), (po.Nazwa, po.CenaNetto));
        }

        [Fact]
        public void UstawCenyTowaru_KartotekowaZNarzutamiPoziomow()
        {
            // The purchase price goes to the card price (-1) and the sale price to level 3. Levels
            // 1 and 2 are derived from the card price: 100 plus level 1's 30 percent gives 130,
            // and 115 on level 2 implies 15 percent. Level 3 keeps the given 99.
            core.Ustawienia.PoziomCenZakupu = new PoziomCenowy(-1);
            core.Ustawienia.PoziomCenSprzedazy = new PoziomCenowy(3);
            PreTowar p = Nowy("NARZUT-1");
            p.CenaKartotekowaNetto = 100;
            p.CenaNetto = 99;

            int id = Dodaj(p);

            dynamic tw = Wczytaj(id);
            Assert.Equal((100m, 130m, 115m, 99m), ((decimal)tw.CenaKartotekowa, (decimal)tw.Ceny[1].Netto, (decimal)tw.Ceny[2].Netto, (decimal)tw.Ceny[3].Netto));
            tw.Zamknij();
        }

        [Fact]
        public void CechyGrupyVatIGtu()
        {
            Assert.True(towary.DodajCeche("Zielona"));
            string dluga = "Bardzo długa nazwa cechy, która ma więcej niż pięćdziesiąt znaków";
            // Names longer than 50 characters are cut to their first 50, so the long feature is
            // found and returned in that shortened form.
            Assert.True(towary.DodajCeche(dluga));
            Assert.True(towary.DodajGrupe("Narzędzia"));

            int idCechy = towary.PobierzIdCechy("Zielona");
            Assert.Equal("Zielona", towary.PobierzCeche(idCechy));
            Assert.Equal(-1, towary.PobierzIdCechy("Nie ma takiej"));
            Assert.Equal(dluga.Substring(0, 50), towary.PobierzCeche(towary.PobierzIdCechy(dluga.Substring(0, 50))));
            List<string> nazwy = towary.PobierzCechy().Select(c => c.Nazwa).ToList();
            Assert.Contains("Zielona", nazwy);
            // Features come back sorted by name, ignoring case.
            Assert.Equal(nazwy.OrderBy(n => n, StringComparer.OrdinalIgnoreCase), nazwy);
            Assert.Equal("Narzędzia", towary.PobierzGrupe(towary.PobierzIdGrupy("Narzędzia")));
            // Group id 0 gives an empty name, and a rate that has no entry, 7, gives -1.
            Assert.Equal("", towary.PobierzGrupe(0));
            Assert.Equal((1, 2, -1), (towary.PobierzIdVAT(23), towary.PobierzIdVAT(8), towary.PobierzIdVAT(7)));
        }

        [Fact]
        public void DodajZdjecia_ZastepujeZdjecia()
        {
            int id = Dodaj(Nowy("ZDJ-1"));
            PreTowar p = Nowy("ZDJ-1");
            p.ZdjecieDomyslne = new byte[] { 1 };
            p.Zdjecia.Add(new byte[] { 2 });
            // The first call stores the default picture as the main one, followed by the others.
            // The second call replaces the whole set, and because it has no default, none of the
            // new pictures is main.
            towary.DodajZdjecia(id, p);
            List<TwZdjecieStandIn> przed = Zdjecia(id);
            p.ZdjecieDomyslne = null;
            p.Zdjecia = new List<byte[]> { new byte[] { 3 }, new byte[] { 4 } };

            towary.DodajZdjecia(id, p);

            List<TwZdjecieStandIn> po = Zdjecia(id);
            Assert.Equal(new byte[] { 1, 2 }, przed.Select(z => z.Dane[0]));
            Assert.Equal(new[] { true, false }, przed.Select(z => (bool)z.Glowne));
            Assert.Equal(new byte[] { 3, 4 }, po.Select(z => z.Dane[0]));
            Assert.DoesNotContain(po, z => (bool)z.Glowne);
        }

        private List<TwZdjecieStandIn> Zdjecia(int id)
        {
            // The pictures are copied into a list before the card is closed, so the asserts do not
            // read from a closed card.
            List<TwZdjecieStandIn> zdjecia = new List<TwZdjecieStandIn>();
            dynamic tw = Wczytaj(id);
            foreach (TwZdjecieStandIn z in (TwZdjeciaStandIn)tw.Zdjecia)
                zdjecia.Add(z);
            tw.Zamknij();
            return zdjecia;
        }

        [Fact]
        public void PobierzTowaryDoEksportu_WgFiltra()
        {
            // The shop flag is set only while this product is added. The auction, mobile and
            // blocked flags are then written straight into tw__Towar for the other two products.
            core.Ustawienia.Towary_UstawZnacznikDoSklepu = true;
            PreTowar p = Nowy("EKSP-1");
            p.Cechy.Add("Eksport");
            int doSklepu = Dodaj(p);
            core.Ustawienia.Towary_UstawZnacznikDoSklepu = false;
            int zwykly = Dodaj(Nowy("EKSP-2"));
            int zablokowany = Dodaj(Nowy("EKSP-3"));
            erp.Sql("UPDATE tw__Towar SET tw_SerwisAukcyjny = 1, tw_SprzedazMobilna = 1 WHERE tw_Id = ?", zwykly);
            erp.Sql("UPDATE tw__Towar SET tw_Zablokowany = 1 WHERE tw_Id = ?", zablokowany);

            List<int> wszystkie = towary.PobierzTowaryDoEksportu(EWysylajTowary.Wszystkie, null);
            // A blocked product is left out even under Wszystkie. The per-channel results are
            // intersected with the two known ids because other tests' products share the database.
            // The feature filter needs no intersection, since only this test uses Eksport.
            Assert.Contains(doSklepu, wszystkie);
            Assert.Contains(zwykly, wszystkie);
            Assert.DoesNotContain(zablokowany, wszystkie);
            Assert.Equal(new[] { doSklepu }, towary.PobierzTowaryDoEksportu(EWysylajTowary.DoSklepuInternetowego, null).Intersect(new[] { doSklepu, zwykly }));
            Assert.Equal(new[] { zwykly }, towary.PobierzTowaryDoEksportu(EWysylajTowary.DoSerwisuAukcyjnego, null).Intersect(new[] { doSklepu, zwykly }));
            Assert.Equal(new[] { zwykly }, towary.PobierzTowaryDoEksportu(EWysylajTowary.DoSprzedazyMobilnej, null).Intersect(new[] { doSklepu, zwykly }));
            Assert.Equal(new[] { doSklepu }, towary.PobierzTowaryDoEksportu(EWysylajTowary.ZCecha, "Eksport"));
            Assert.Empty(towary.PobierzTowaryDoEksportu(EWysylajTowary.ZCecha, "Brak cechy"));
        }

        [Fact]
        public void PobierzPodstawowe_WgSymboluDostawcy()
        {
            PreTowar p = Nowy("PODST-1");
            p.Opis = "opis podst";
            p.SymbolDostawcy = "DPODST-1";
            p.KodKreskowy = "5900000000301";
            p.PKWiU = "1.2";
            p.JM = "m";
            p.Vat = "5";
            p.CenaNetto = 10;
            int id = Dodaj(p);

            PreTowar po = towary.PobierzPodstawowe(id);
            // When products are recognised by supplier symbol, that code moves into Symbol and
            // SymbolDostawcy comes back empty.
            core.Ustawienia.RozpoznajTwPo_GT = ERozpoznajTowarWg.SymbolDostawcy;
            PreTowar wgDostawcy = towary.PobierzPodstawowe(id);

            Assert.Equal(("PODST-1", "Nazwa PODST-1", "opis podst", "m", "5900000000301"), (po.Symbol, po.Nazwa, po.Opis, po.JM, po.KodKreskowy));
            Assert.Equal(("1.2", "DPODST-1", "5", 10m), (po.PKWiU, po.SymbolDostawcy, po.Vat, po.CenaNetto));
            Assert.Equal(("DPODST-1", ""), (wgDostawcy.Symbol, wgDostawcy.SymbolDostawcy));
            Assert.Throws<Exception>(() => towary.PobierzPodstawowe(999999));
        }

        [Fact]
        public void PobierzId_WgNazwy()
        {
            int id = Dodaj(Nowy("POBID-1"));

            Assert.Equal(id, towary.PobierzId("Nazwa POBID-1"));
            // A name containing an apostrophe is searched without error and, since nothing
            // matches, gives -1.
            Assert.Equal(-1, towary.PobierzId("Nie ma O'Reilly"));
        }

        [Fact]
        public void Pobierz_TworzyNowyNiezapisanyTowar()
        {
            PreTowar p = Nowy("POBIERZ-1");
            p.KodKreskowy = "5900000000400";
            p.CenaKartotekowaNetto = 7;

            // Pobierz builds a card without saving it, so its id is 0 and CzyIstnieje still finds
            // nothing after it is closed. An unknown VAT symbol makes the build throw.
            Towar tw = towary.Pobierz(p);

            Assert.Equal((0, "POBIERZ-1", "Nazwa POBIERZ-1", 7m), ((int)tw.Identyfikator, tw.Symbol, tw.Nazwa, tw.CenaKartotekowa));
            Assert.Equal(("5900000000400", 1), ((string)((dynamic)tw).KodyKreskowe.Podstawowy, (int)tw.SprzedazVatId));
            tw.Zamknij();
            Assert.Equal(0, towary.CzyIstnieje(p, ERozpoznajTowarWg.Symbol));
            p.Vat = "xx";
            Assert.ThrowsAny<Exception>(() => towary.Pobierz(p));
        }

        [Fact]
        public void PobierzCenePartnera_KazdyRodzaj()
        {
            // Level 2 holds the purchase price 80 and level 1 the sale price 200. The card price
            // is then changed to 40 and level 3 is set to 150 directly on the card.
            core.Ustawienia.PoziomCenZakupu = new PoziomCenowy(2);
            core.Ustawienia.PoziomCenSprzedazy = new PoziomCenowy(1);
            PreTowar p = Nowy("PARTNER-1");
            p.CenaKartotekowaNetto = 80;
            p.CenaNetto = 200;
            int id = Dodaj(p);
            dynamic tw = Wczytaj(id);
            tw.CenaKartotekowa = 40m;
            tw.Ceny[3].Netto = 150m;
            tw.Zapisz();
            tw.Zamknij();
            UstawienieCenIndywidualnych u = new UstawienieCenIndywidualnych { SyncProdCenyNarzut = 25, SyncProdCenyRabat = 10, SyncProdCenyCennik = "specjalna" };

            // Narzut adds 25 percent to the level asked for: 80 on level 2 gives 100, and the card
            // price 40 on level -1 gives 50.
            u.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.Narzut;
            Assert.Equal(100m, towary.PobierzCenePartnera(id, 2, 1, u));
            Assert.Equal(50m, towary.PobierzCenePartnera(id, -1, 1, u));
            u.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.NarzutDoKartotekowej;
            // NarzutDoKartotekowej starts from the card price, so even with level 2 asked for it
            // gives 40 plus 25 percent, which is 50.
            Assert.Equal(50m, towary.PobierzCenePartnera(id, 2, 1, u));
            u.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.Rabat;
            // Rabat takes 10 percent off the sale price on level 1, turning 200 into 180.
            Assert.Equal(180m, towary.PobierzCenePartnera(id, 2, 1, u));
            u.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.Cennik;
            // Cennik reads the level named by SyncProdCenyCennik. specjalna matches level 3
            // despite the different case and gives 150, while an unknown name gives 0.
            Assert.Equal(150m, towary.PobierzCenePartnera(id, 2, 1, u));
            u.SyncProdCenyCennik = "nie ma";
            Assert.Equal(0m, towary.PobierzCenePartnera(id, 2, 1, u));
            u.SyncProdCenyCennik = "";
            decimal cena = -1;
            List<string> log = ZLogiem(() => cena = towary.PobierzCenePartnera(id, 2, 1, u));
            Assert.Equal(0m, cena);
            Assert.Contains("Rodzaj cen indywidualnych jeszcze niezaimplementowany", Assert.Single(log));
            // An unknown product id throws instead of giving 0.
            Assert.Throws<Exception>(() => towary.PobierzCenePartnera(999999, 2, 1, u));
        }
    }
}
