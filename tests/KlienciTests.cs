/*
 * Tests the customer helper taken from the session of a shared class fixture, so every test runs
 * against the same freshly created database and rows added by one test stay visible to the others.
 * Each test adds customers through the helper and reads them back, either as the helper's own
 * PreKlient or as the Customer entity. The tests then compare field by field, including codes and
 * country names that the helper translates. Jobs that fail without throwing are checked through
 * the log the helper reports via a background worker. Lookup and error tests pin the exact
 * exception type and message text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using erpLinkerApiConn.Entities;
using NormeTor;
using NormeTor.PreEncjeERP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Customer jobs of NormeTor (core.Klienci) on a fresh stand-in database. Every test uses its
    /// own symbols, names, NIPs and e-mails, so the order does not matter.
    /// </summary>
    public class KlienciTests : IClassFixture<ErpTestowy>
    {
        /// <summary>
        /// One fixture instance is shared by every test in the class, so its database and session
        /// outlive each single test.
        /// </summary>
        private readonly ErpTestowy erp;
        private readonly NormeTorCore core;
        private readonly KlienciHelper klienci;

        public KlienciTests(ErpTestowy erp)
        {
            this.erp = erp;
            core = erp.Core;
            klienci = core.Klienci;
            // xUnit builds a new instance of this class for each test, so this resets settings
            // such as the lookup key that the key-lookup test changes.
            core.Ustawienia = new Ustawienia();
        }

        /// <summary>
        /// The name is derived from the symbol, e.g. "ZNAJDZ-1" gives "Firma ZNAJDZ-1", which the
        /// lookup by name and the duplicate-name test rely on.
        /// </summary>
        private static PreKlient Firma(string symbol)
        {
            PreKlient k = new PreKlient(EPreKlientTyp.Firma);
            k.Symbol = symbol;
            k.Nazwa = "Firma " + symbol;
            return k;
        }

        /// <summary>
        /// The helper reports a rejected customer as -1 rather than by throwing, so tests that
        /// expect rejection call klienci.Dodaj directly instead of this wrapper.
        /// </summary>
        private int Dodaj(PreKlient k, bool tylkoPodstawowe = false)
        {
            int id = klienci.Dodaj(k, tylkoPodstawowe);
            Assert.True(id > 0);
            return id;
        }

        /// <summary>
        /// The worker is handed to the helper only for the duration of the job and cleared
        /// afterwards, so later tests run without a worker attached.
        /// </summary>
        private List<string> ZLogiem(Action praca)
        {
            return ErpTestowy.ZLogiem(w => klienci.Worker = w, praca);
        }

        [Fact]
        public void Dodaj_Firma_PobierzCustomer_ZwracaWszystkiePola()
        {
            PreKlient k = Firma("PELNY-1");
            k.NazwaPelna = "Firma PELNY-1 Sp. z o.o.";
            k.NIP = "526-000-12-46";
            k.REGON = "012345678";
            k.Email = "pelny1@example.com";
            k.Telefon = "22 123 45 67";
            k.TelefonKom = "+48 601 234 567";
            k.Ulica = "Polna";
            k.NrDomu = "5";
            k.NrLokalu = "3";
            k.KodPocztowy = "00-950";
            k.Miasto = "Warszawa";
            k.Wojewodztwo = "mazowieckie";
            // A country given as a code comes back as a country name: "DE" is read as "Niemcy" and
            // "CZ" as "Czechy".
            k.Panstwo = "DE";
            k.Uwagi = "uwagi pełny";
            k.Grupa = "Hurtownie";
            k.Branza = "Usługi";
            // Lowercase input is expected back uppercased, "eur" as "EUR".
            k.Waluta = "eur";
            // The four VAT transaction words are expected back as codes: "wdt" gives "2", "ex"
            // gives "1", "wnt" gives "2" and "brak" gives an empty string.
            k.TransVatSp = "wdt";
            k.TransVatSpFw = "ex";
            k.TransVatZak = "wnt";
            k.TransVatZakFw = "brak";
            k.RachunekNumer = "11 2222 3333 4444 5555 6666 7777";
            k.RachunekBank = "Bank Testowy";
            k.ZgodaMarketing = true;
            k.ZgodaRodo = true;
            k.PoleWlasne1 = "pole 1";
            k.PoleWlasne8 = "pole 8";
            k.Cechy.Add("VIP");
            k.Cechy.Add("Eksport");
            k.RabatNazwa = "Stały klient";
            k.Cennik = "Hurtowa";
            k.KredytKupiecki = true;
            k.KredytKupieckiDomyslnie = 20;
            k.KredytKupieckiIloscDni = 14;
            k.KredytKupieckiMaxDokumentow = 3;
            k.KredyKupieckiMaxWartoscDokumentu = 1000.5m;
            k.KredytKupieckiMaxWartoscOgolna = 5000;
            k.KredytKupieckiMaxDniSpoznienia = 7;
            // With trade credit 20, transfer 30 and card 10, cash is expected as 100 - 20 - 30 -
            // 10 = 40.
            k.PrzelewemDomyslnie = 30;
            k.KartaKredytowaDomyslnie = 10;
            k.AdresDostawy = new PreAdres { Nazwa = "Magazyn", Ulica = "Leśna", NrDomu = "1", NrLokalu = "2", Kod = "30-001", Miasto = "Kraków", Wojewodztwo = "małopolskie", Panstwo = "Polska" };
            k.AdresKoresp = new PreAdres { Ulica = "Skrytka", NrDomu = "9", Kod = "80-001", Miasto = "Gdańsk", Wojewodztwo = "pomorskie", Panstwo = "CZ" };

            int id = Dodaj(k);
            Customer c = klienci.PobierzCustomer(id);

            Assert.Equal(("PELNY-1", "Firma PELNY-1", "Firma PELNY-1 Sp. z o.o.", "526-000-12-46", "012345678", "pelny1@example.com"),
                (c.Signature, c.Name, c.FullName, c.TaxId, c.REGON, c.Email));
            // A company customer has no person surname, so the field stays null rather than empty.
            Assert.Null(c.PersonLastName);
            Assert.Equal(("22 123 45 67", "+48 601 234 567"), (c.Phone, c.PhoneMobile));
            Assert.Equal(("Hurtownie", "Usługi", "uwagi pełny", "EUR"), (c.GroupName, c.Industry, c.Comments, c.Currency));
            Assert.Equal(("2", "1", "2", ""), (c.TransVatSp, c.TransVatSpFw, c.TransVatZak, c.TransVatZakFw));
            Assert.Equal(("Bank Testowy", "11 2222 3333 4444 5555 6666 7777"), (c.BankAccountName, c.BankAccountNumber));
            // Only the marketing and RODO consents are set, so the e-mail consent is expected to
            // be false.
            Assert.Equal((true, false, true), (c.ConsentMarketing, c.ConsentEmail, c.ConsentGdpr));
            // Unset custom fields come back as empty strings, while unused feature slots come back
            // as null.
            Assert.Equal(("pole 1", "", "pole 8"), (c.CustomField1, c.CustomField2, c.CustomField8));
            Assert.Equal(("VIP", "Eksport", null), (c.Feature1, c.Feature2, c.Feature3));
            Assert.Equal("Stały klient", c.DiscountName);
            Assert.Equal((true, 20m, 14, 7, 1000.5m, 3, 5000m), (c.TradeCredit, c.TradeCreditDefault, c.TradeCreditDays,
                c.TradeCreditMaxDaysLate, c.TradeCreditMaxDocPrice, c.TradeCreditMaxDocs, c.TradeCreditMaxWholePrice));
            // The shares add up to 100: cash takes what the others leave.
            Assert.Equal((40m, 10m, 0m, 30m), (c.CashDefault, c.CreditCardDefault, c.LoanDefault, c.PaidByBankTransferDefault));
            Assert.Equal(("Polna", "5", "3", "00-950", "Warszawa", "Niemcy", "mazowieckie"),
                (c.Street, c.HouseNumber, c.ApartmentNumber, c.PostCode, c.City, c.Country, c.Province));
            Assert.Equal(("Skrytka", "9", "", "80-001", "Gdańsk", "Czechy", "pomorskie"),
                (c.Address_CorrespStreet, c.Address_CorrespHouseNumber, c.Address_CorrespApartmentNumber, c.Address_CorrespPostCode,
                c.Address_CorrespCity, c.Address_CorrespCountry, c.Address_CorrespProvince));
            Assert.Equal(("Leśna", "1", "2", "30-001", "Kraków", "Polska", "małopolskie"),
                (c.Address_DeliveryStreet, c.Address_DeliveryHouseNumber, c.Address_DeliveryApartmentNumber, c.Address_DeliveryPostCode,
                c.Address_DeliveryCity, c.Address_DeliveryCountry, c.Address_DeliveryProvince));
        }

        /// <summary>
        /// A person entered with only a street, house number and no country is read back with the
        /// two joined as "Krótka 7" and the country "Polska". A single phone fills both Phone and
        /// PhoneMobile, and an unset NIP reads as an empty string.
        /// </summary>
        [Fact]
        public void Dodaj_Osoba_Pobierz_ZwracaPreKlienta()
        {
            PreKlient k = new PreKlient(EPreKlientTyp.Osoba);
            k.Symbol = "OSOBA-1";
            k.OsobaImie = "Anna";
            k.OsobaNazwisko = "Nowak";
            k.Email = "anna.nowak@example.com";
            k.Telefon = "601 000 111";
            k.Ulica = "Krótka";
            k.NrDomu = "7";
            k.KodPocztowy = "61-001";
            k.Miasto = "Poznań";
            k.RachunekNumer = "99 8888 7777";

            int id = Dodaj(k);
            PreKlient p = klienci.Pobierz(id);
            Customer c = klienci.PobierzCustomer(id);

            Assert.Equal(("OSOBA-1", "Anna", "Nowak", "anna.nowak@example.com", ""), (p.Symbol, p.OsobaImie, p.OsobaNazwisko, p.Email, p.NIP));
            Assert.Equal(("601 000 111", "99 8888 7777"), (p.Telefon, p.RachunekNumer));
            Assert.Equal(("Krótka 7", "61-001", "Poznań", "Polska"), (p.AdresDostawy.Ulica, p.AdresDostawy.Kod, p.AdresDostawy.Miasto, p.AdresDostawy.Panstwo));
            Assert.Equal(("Anna", "Nowak", "601 000 111", "601 000 111"), (c.PersonFirstName, c.PersonLastName, c.Phone, c.PhoneMobile));
        }

        /// <summary>
        /// With a flat number the street is joined as "Długa 12/4", and the delivery address is
        /// named after the company. A missing id makes Pobierz throw.
        /// </summary>
        [Fact]
        public void Pobierz_Firma_SkladaUliceZNumerami()
        {
            PreKlient k = Firma("POBIERZ-1");
            k.NazwaPelna = "Pełna POBIERZ-1";
            k.NIP = "1111111111";
            k.Ulica = "Długa";
            k.NrDomu = "12";
            k.NrLokalu = "4";
            k.Panstwo = "Litwa";

            PreKlient p = klienci.Pobierz(Dodaj(k));

            Assert.Equal(("Firma POBIERZ-1", "Pełna POBIERZ-1", "1111111111"), (p.Nazwa, p.NazwaPelna, p.NIP));
            Assert.Equal(("Firma POBIERZ-1", "Długa 12/4", "Litwa"), (p.AdresDostawy.Nazwa, p.AdresDostawy.Ulica, p.AdresDostawy.Panstwo));
            // Assert.Throws matches the exact type, so this requires a plain Exception and not a
            // subclass.
            Assert.Throws<Exception>(() => klienci.Pobierz(99999));
        }

        /// <summary>
        /// With tylkoPodstawowe the e-mail and city are saved, while comments, group, features and
        /// the delivery address are not.
        /// </summary>
        [Fact]
        public void Dodaj_TylkoPodstawowe_PomijaDaneDodatkowe()
        {
            PreKlient k = Firma("PODST-1");
            k.Email = "podst1@example.com";
            k.Miasto = "Łódź";
            k.Uwagi = "nie zapisze się";
            k.Grupa = "Detal";
            k.Cechy.Add("VIP");
            k.AdresDostawy = new PreAdres { Ulica = "Inna", Miasto = "Inne" };

            Customer c = klienci.PobierzCustomer(Dodaj(k, true));

            Assert.Equal(("podst1@example.com", "Łódź"), (c.Email, c.City));
            // The skipped text fields read back as empty strings, while the skipped group and
            // feature read back as null.
            Assert.Equal(("", null, null, ""), (c.Comments, c.GroupName, c.Feature1, c.Address_DeliveryCity));
        }

        /// <summary>
        /// The update object is built without a type, and only the fields it sets overwrite stored
        /// ones. Here the e-mail and street survive, while the city and province are replaced.
        /// </summary>
        [Fact]
        public void Aktualizuj_ZmieniaPodaneIZachowujePozostale()
        {
            PreKlient k = Firma("AKT-1");
            k.Email = "akt1@example.com";
            k.Telefon = "22 100 00 01";
            k.Ulica = "Stara";
            k.Miasto = "Opole";
            int id = Dodaj(k);

            PreKlient z = new PreKlient();
            z.Telefon = "22 100 00 01";
            z.TelefonKom = "501 000 001";
            z.Miasto = "Wrocław";
            z.Wojewodztwo = "dolnośląskie";
            z.Grupa = "Detal";
            z.Waluta = "PLN";
            z.KredytKupieckiIloscDni = 14;
            z.AdresDostawy = new PreAdres { Ulica = "Nowa", Kod = "50-001", Miasto = "Wrocław" };
            Assert.True(klienci.Aktualizuj(id, z, false));
            Customer c = klienci.PobierzCustomer(id);

            Assert.Equal(("AKT-1", "Firma AKT-1", "akt1@example.com", "Stara", "Wrocław", "dolnośląskie"), (c.Signature, c.Name, c.Email, c.Street, c.City, c.Province));
            // Currency stays null even though "PLN" was passed.
            Assert.Equal(("22 100 00 01", "501 000 001", "Detal", null), (c.Phone, c.PhoneMobile, c.GroupName, c.Currency));
            Assert.Equal(("Nowa", "50-001", "Wrocław"), (c.Address_DeliveryStreet, c.Address_DeliveryPostCode, c.Address_DeliveryCity));
            // No payment shares are given, so trade credit stays off and cash takes the whole 100.
            // The days still come back as 14.
            Assert.Equal((false, 100m, 14), (c.TradeCredit, c.CashDefault, klienci.DniKredytuKupieckiego(id)));
            // An unknown id throws a plain Exception, also in the basic-only mode.
            Assert.Throws<Exception>(() => klienci.Aktualizuj(99999, z, true));
        }

        /// <summary>
        /// REGON counts as basic data and is saved, while the comment counts as additional data and
        /// is dropped.
        /// </summary>
        [Fact]
        public void Aktualizuj_TylkoPodstawowe_PomijaDaneDodatkowe()
        {
            int id = Dodaj(Firma("AKT-2"));
            PreKlient z = new PreKlient();
            z.REGON = "987654321";
            z.Uwagi = "nie zapisze się";

            Assert.True(klienci.Aktualizuj(id, z, true));
            Customer c = klienci.PobierzCustomer(id);

            Assert.Equal(("987654321", ""), (c.REGON, c.Comments));
        }

        /// <summary>
        /// A customer saved without a credit term reports 10 days. An unknown id throws exactly
        /// SystemException.
        /// </summary>
        [Fact]
        public void DniKredytuKupieckiego_BezTerminu_Daje10()
        {
            Assert.Equal(10, klienci.DniKredytuKupieckiego(Dodaj(Firma("KREDYT-1"))));
            Assert.Throws<SystemException>(() => klienci.DniKredytuKupieckiego(99999));
        }

        /// <summary>
        /// The library's refusal surfaces only as a log line, Dodaj returns -1, and no row with the
        /// symbol is left behind.
        /// </summary>
        [Fact]
        public void Dodaj_OsobaBezImieniaINazwiska_OdrzucaZKomunikatemBiblioteki()
        {
            PreKlient k = new PreKlient(EPreKlientTyp.Osoba);
            k.Symbol = "OSOBA-PUSTA";
            int id = 0;

            List<string> log = ZLogiem(() => id = klienci.Dodaj(k, false));

            Assert.Equal(-1, id);
            Assert.Contains(log, x => x.Contains("Tworzony kontrahent nie może mieć pustej nazwy"));
            Assert.Equal(0, klienci.CzyIstnieje("OSOBA-PUSTA", ERozpoznajKontrahentaWg.Symbol));
        }

        /// <summary>
        /// This relies on automatic symbols being off in the fixture's database, which the next
        /// test restores after changing it.
        /// </summary>
        [Fact]
        public void Dodaj_BezSymbolu_OdrzucaGdyAutoSymbolWylaczony()
        {
            PreKlient k = Firma("");
            k.Nazwa = "Firma bez symbolu";
            int id = 0;

            List<string> log = ZLogiem(() => id = klienci.Dodaj(k, false));

            Assert.Equal(-1, id);
            Assert.Contains(log, x => x.Contains("Tworzony kontrahent nie może mieć pustego symbolu"));
        }

        /// <summary>
        /// The setting is switched in the ERP's own parameter table. The finally block switches it
        /// back so that the shared database still rejects empty symbols, whatever order the tests
        /// run in.
        /// </summary>
        [Fact]
        public void Dodaj_BezSymbolu_NadajeSymbolGdyAutoSymbolWlaczony()
        {
            erp.Sql("UPDATE kh_Parametr SET khp_SymbolAuto = 1");
            try
            {
                PreKlient k = Firma("");
                k.Nazwa = "Firma z symbolem automatycznym";
                int id = Dodaj(k);

                // The assigned symbol is expected to equal the new id as text.
                Assert.Equal(id.ToString(), klienci.PobierzCustomer(id).Signature);
            }
            finally
            {
                erp.Sql("UPDATE kh_Parametr SET khp_SymbolAuto = 0");
            }
        }

        [Fact]
        public void Znajdz_IsCzyIstnieje_PoKazdymKluczu()
        {
            PreKlient k = Firma("ZNAJDZ-1");
            k.NIP = "777-000-11-22";
            k.Email = "znajdz1@example.com";
            int id = Dodaj(k);

            Assert.Equal(id, klienci.CzyIstnieje("ZNAJDZ-1", ERozpoznajKontrahentaWg.Symbol));
            // The NIP is matched without dashes, so "7770001122" finds the customer stored as
            // "777-000-11-22".
            Assert.Equal(id, klienci.CzyIstnieje("7770001122", ERozpoznajKontrahentaWg.NIP));
            Assert.Equal(id, klienci.CzyIstnieje("znajdz1@example.com", ERozpoznajKontrahentaWg.EMail));
            Assert.Equal(id, klienci.CzyIstnieje("Firma ZNAJDZ-1", ERozpoznajKontrahentaWg.Nazwa));
            // With Dowolne a single string may be a NIP or an e-mail, and either finds the
            // customer.
            Assert.Equal(id, klienci.CzyIstnieje("777-000-11-22", ERozpoznajKontrahentaWg.Dowolne));
            Assert.Equal(id, klienci.CzyIstnieje("znajdz1@example.com", ERozpoznajKontrahentaWg.Dowolne));
            // A PreKlient with a non-matching NIP is still found under Dowolne through its
            // matching e-mail.
            Assert.Equal(id, klienci.CzyIstnieje(new PreKlient { NIP = "1110001122", Email = "znajdz1@example.com" }, ERozpoznajKontrahentaWg.Dowolne));
            Assert.Equal(0, klienci.CzyIstnieje("ZNAJDZ-BRAK", ERozpoznajKontrahentaWg.Symbol));

            // The symbol does not exist but the e-mail does: lookups by e-mail or any key find the
            // customer, and a lookup by symbol gives null instead of throwing.
            PreKlient szukany = new PreKlient { Symbol = "ZNAJDZ-BRAK", Email = "znajdz1@example.com" };
            Assert.Equal(id, klienci.CzyIstnieje(szukany, ERozpoznajKontrahentaWg.EMail));
            Assert.Equal("ZNAJDZ-1", klienci.Znajdz(szukany, ERozpoznajKontrahentaWg.Dowolne).Symbol);
            Assert.Null(klienci.Znajdz(szukany, ERozpoznajKontrahentaWg.Symbol));
            // Znajdz without an explicit key falls back to the session's RozpoznajKhPo_GT setting.
            core.Ustawienia.RozpoznajKhPo_GT = ERozpoznajKontrahentaWg.NIP;
            Assert.Equal(id, (int)klienci.Znajdz(new PreKlient { NIP = "7770001122" }).Identyfikator);
        }

        /// <summary>
        /// Both customers share a name and an e-mail. Ambiguous matches and empty keys throw, with
        /// a message that names the key and, for duplicates, the count in brackets.
        /// </summary>
        [Fact]
        public void Znajdz_PustaWartoscIKilkaTrafien_SaBledami()
        {
            PreKlient a = Firma("KILKA-1");
            a.Email = "kilka@example.com";
            PreKlient b = Firma("KILKA-2");
            b.Nazwa = a.Nazwa;
            b.Email = "kilka@example.com";
            Dodaj(a);
            Dodaj(b);

            Exception e = Assert.Throws<Exception>(() => klienci.CzyIstnieje("kilka@example.com", ERozpoznajKontrahentaWg.EMail));
            Assert.Equal("Błąd podczas wyszukiwania kontrahenta według klucza EMail: Istnieje kilka kontrahentów (2) z takim adresem email", e.Message);
            e = Assert.Throws<Exception>(() => klienci.CzyIstnieje("Firma KILKA-1", ERozpoznajKontrahentaWg.Nazwa));
            Assert.Equal("Błąd podczas wyszukiwania kontrahenta według klucza Nazwa: Istnieje kilka kontrahentów (2) o takiej nazwie", e.Message);
            e = Assert.Throws<Exception>(() => klienci.CzyIstnieje("", ERozpoznajKontrahentaWg.NIP));
            Assert.Equal("Błąd podczas wyszukiwania kontrahenta według klucza NIP: Puste pole NIP", e.Message);
            // An empty symbol is an error, unlike a symbol that simply matches nothing.
            Assert.Throws<Exception>(() => klienci.Znajdz(new PreKlient(), ERozpoznajKontrahentaWg.Symbol));
            Assert.Throws<Exception>(() => klienci.Znajdz(a, ERozpoznajKontrahentaWg.Nazwa));
        }

        [Fact]
        public void DodajAdresDoKlienta_ZapisujeAdresDostawy()
        {
            PreKlient k = new PreKlient(EPreKlientTyp.Osoba);
            k.Symbol = "ADRES-1";
            k.OsobaImie = "Jan";
            k.OsobaNazwisko = "Wiśniewski";
            int id = Dodaj(k);
            k.AdresDostawy = new PreAdres { Ulica = "Ogrodowa 3", Kod = "90-001", Miasto = "Łódź" };

            Assert.True(klienci.DodajAdresDoKlienta(id, k));
            Customer c = klienci.PobierzCustomer(id);

            Assert.Equal(("Ogrodowa 3", "90-001", "Łódź"), (c.Address_DeliveryStreet, c.Address_DeliveryPostCode, c.Address_DeliveryCity));
            // A person's name for lookup is the first name and surname joined by a space.
            Assert.Equal(id, klienci.CzyIstnieje("Jan Wiśniewski", ERozpoznajKontrahentaWg.Nazwa));
            // An unknown customer id makes adding an address throw.
            Assert.Throws<Exception>(() => klienci.DodajAdresDoKlienta(99999, k));
        }

        [Fact]
        public void PobierzAdres_CzytaAdresZapisanyNaDokumencie()
        {
            // A document's address as the ERP keeps it.
            erp.Sql("INSERT INTO adr_Historia (adrh_Id, adrh_Nazwa, adrh_Ulica, adrh_NrDomu, adrh_NrLokalu, adrh_Kod, adrh_Miejscowosc, adrh_IdPanstwo, adrh_Telefon) "
                + "VALUES (900, 'Odbiorca', 'Polna', '5', '', '00-001', 'Warszawa', 2, '22 000 00 00')");

            // The row is inserted with country id 2, which is expected to read as "Niemcy". An
            // empty flat number leaves the street as "Polna 5" with no slash.
            PreAdres a = klienci.PobierzAdres(900);

            Assert.Equal(("Odbiorca", "Polna 5", "00-001", "Warszawa", "Niemcy", "22 000 00 00"), (a.Nazwa, a.Ulica, a.Kod, a.Miasto, a.Panstwo, a.Telefon));
            // A missing address id gives null here, while a missing customer id throws in Pobierz.
            Assert.Null(klienci.PobierzAdres(901));
        }

        [Fact]
        public void PobierzKhDoEksportu_ZawieraDodanych()
        {
            int id1 = Dodaj(Firma("EKSPORT-1"));
            int id2 = Dodaj(Firma("EKSPORT-2"));

            // Other tests add customers to the same database, so this checks containment rather
            // than the whole list.
            List<int> lista = klienci.PobierzKhDoEksportu();

            Assert.Contains(id1, lista);
            Assert.Contains(id2, lista);
        }

        [Fact]
        public void PobierzMojeDane_ZwracaDaneFirmy()
        {
            // The own-company data comes from the fixture's freshly created database, not from
            // anything these tests add.
            PreKlient m = klienci.PobierzMojeDane();

            Assert.Equal(("Firma Testowa Sp. z o.o.", "Firma Testowa Sp. z o.o.", "779-243-34-21"), (m.Nazwa, m.NazwaPelna, m.NIP));
            Assert.Equal(("Przykładowa", "1", "", "00-001", "Warszawa"), (m.Ulica, m.NrDomu, m.NrLokalu, m.KodPocztowy, m.Miasto));
        }
    }
}
