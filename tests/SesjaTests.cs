/*
 * Exercises NormeTorCore's session start and stop, company data, licence checks, dictionary lists
 * and flag handling. Most tests call the fixture's core directly; the Uruchom tests build their
 * own NormeTorCore and close it with Zakoncz. xUnit gives every test in the class the same
 * ErpTestowy fixture, so flags added by one test stay in the database for the others. For that
 * reason no flag test reuses a name or colour that another one uses in the same group.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InsERT;
using NormeTor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The session, the company data, the licence checks, the dictionaries and the flags, through
    /// NormeTorCore as the program calls it, on a fresh stand-in database.
    /// </summary>
    public class SesjaTests : IClassFixture<ErpTestowy>
    {
        private readonly ErpTestowy erp;
        private readonly NormeTorCore core;

        public SesjaTests(ErpTestowy erp)
        {
            this.erp = erp;
            // The core comes from the shared fixture, so every test in the class works on the same
            // session and database.
            core = erp.Core;
        }

        private static string NowyFolder()
        {
            // A GUID in format N is 32 hex digits without dashes, so each call names a folder that
            // no other run uses.
            return Path.Combine(Path.GetTempPath(), "normetor-test-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void Uruchom_Recznie_OtwieraSesjeIZakoncz_JaZamyka()
        {
            string folder = NowyFolder();
            // Creates a database named druga in the new folder so that the manual Uruchom has one
            // to open. The finally block then deletes the folder recursively, whether or not the
            // asserts pass.
            BazaStandIn.Utworz(folder, "druga");
            try
            {
                NormeTorCore sesja = new NormeTorCore();
                sesja.Uruchom(false, folder, "druga");
                Assert.Equal("Firma Testowa", sesja.PobierzNazwePodmiotu());
                sesja.Zakoncz();
                // Zakoncz leaves Sub null, which is how the test tells that the session was
                // closed.
                Assert.Null(sesja.Sub);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Uruchom_Automatycznie_CzytaBazeZeZmiennychSrodowiska()
        {
            // Uruchom with no arguments takes the folder and the database name from these two
            // variables. Here they point at the fixture's own database, whose NIP the assert
            // checks.
            Environment.SetEnvironmentVariable("NORMETOR_SERWER", erp.Folder);
            Environment.SetEnvironmentVariable("NORMETOR_BAZA", erp.Baza);
            NormeTorCore sesja = new NormeTorCore();
            try
            {
                sesja.Uruchom();
                Assert.Equal("7792433421", sesja.NipPodmiotu());
            }
            finally
            {
                sesja.Zakoncz();
                // Environment variables belong to the whole process. Both are reset even when
                // Uruchom or the assert fails, so a later Uruchom call without arguments does not
                // pick them up.
                Environment.SetEnvironmentVariable("NORMETOR_SERWER", null);
                Environment.SetEnvironmentVariable("NORMETOR_BAZA", null);
            }
        }

        [Fact]
        public void Uruchom_NieistniejacaBaza_KonczySieBledemBiblioteki()
        {
            NormeTorCore sesja = new NormeTorCore();
            // Opening a name that has no database throws a plain Exception. Its message starts
            // with the library prefix followed by two line feeds and names the database, and the
            // failed attempt leaves no file behind.
            Exception blad = Assert.Throws<Exception>(() => sesja.Uruchom(false, erp.Folder, "nieistniejaca"));
            Assert.StartsWith("Komunikat zwrócony przez Subiekta:\n\n", blad.Message);
            Assert.Contains("nieistniejaca", blad.Message);
            Assert.False(File.Exists(BazaStandIn.Plik(erp.Folder, "nieistniejaca")));
        }

        [Fact]
        public void Licencje_StandInNieMaZadnej()
        {
            Assert.False(core.CzyMaNiebieski());
            Assert.False(core.CzyMaCzerwony());
            Assert.False(core.CzyMaZielony());
        }

        [Fact]
        public void CzyPoprawnyNIP_PorownujeBezKreskow()
        {
            // The dashed form matches the company NIP once the dashes are dropped. Spaces are not
            // dropped, so the spaced form of the same digits fails. demo is accepted, and null
            // gives false rather than an exception.
            Assert.True(core.CzyPoprawnyNIP("779-24-33-421"));
            Assert.True(core.CzyPoprawnyNIP("demo"));
            Assert.False(core.CzyPoprawnyNIP("779 243 34 21"));
            Assert.False(core.CzyPoprawnyNIP(null));
        }

        [Fact]
        public void NazwaIWersjaPodmiotu()
        {
            Assert.Equal("Firma Testowa", core.PobierzNazwePodmiotu());
            Assert.Equal("1.0 (stand-in)", core.WersjaPodmiotu);
        }

        [Fact]
        public void PobierzCenniki_PoziomyZNazwa()
        {
            List<PoziomCenowy> cenniki = core.PobierzCenniki();
            // Without an argument the named price levels 1 to 3 come back in order. Level 1
            // carries a 30 percent mark-up and no fixed price.
            Assert.Equal(new[] { 1, 2, 3 }, cenniki.Select(c => c.Numer));
            Assert.Equal(new[] { "Detaliczna", "Hurtowa", "Specjalna" }, cenniki.Select(c => c.Nazwa));
            Assert.Equal(30m, cenniki[0].Narzut);
            Assert.False(cenniki[0].StalaCena);
        }

        [Fact]
        public void PobierzCenniki_ZKartotekowa_NaKoncu()
        {
            // With true, the card price level is appended last as number -1, named Kartotekowa,
            // which makes four entries.
            List<PoziomCenowy> cenniki = core.PobierzCenniki(true);
            Assert.Equal(4, cenniki.Count);
            Assert.Equal(-1, cenniki[3].Numer);
            Assert.Equal("Kartotekowa", cenniki[3].Nazwa);
        }

        [Fact]
        public void FormyPlatnosci_AktywnePlusStale()
        {
            List<FormaPlatnosci> formy = core.FormyPlatnosci();
            // The list holds the active payment forms together with the fixed ones, in this exact
            // order. Index 2 carries the 14-day term and index 5 carries type 99.
            Assert.Equal(new[] { "Karta płatnicza", "Karta przy zakupie", "Termin 14 dni", "Raty", "Przelew", "Gotówka", "Kredyt kupiecki" },
                formy.Select(f => f.Nazwa));
            Assert.Equal(14, formy[2].Termin);
            Assert.Equal(99, formy[5].Typ);
        }

        [Fact]
        public void KategorieDokumentow_BrakNaPoczatku()
        {
            Assert.Equal(new[] { "Brak", "Sprzedaż", "Zakup" }, core.KategorieDokumentow().Select(k => k.Nazwa));
        }

        [Fact]
        public void Magazyny_Glowny()
        {
            Magazyn mag = Assert.Single(core.Magazyny());
            Assert.Equal("MAG", mag.Symbol);
            Assert.Equal(1, mag.Id);
        }

        [Fact]
        public void RachunkiPodmiotu_Podstawowy()
        {
            Rachunek rachunek = Assert.Single(core.RachunkiPodmiotu());
            Assert.Equal("Rachunek główny", rachunek.Nazwa);
            Assert.True(rachunek.Podstawowy);
        }

        [Fact]
        public void StawkiVAT_Wszystkie()
        {
            List<StawkaVAT> stawki = core.StawkiVAT();
            Assert.Equal(new[] { "23", "8", "5", "0", "zw", "np" }, stawki.Select(s => s.Symbol));
            Assert.Equal(23m, stawki[0].Stawka);
        }

        [Fact]
        public void Panstwa_ZKodemUE()
        {
            List<Panstwo> panstwa = core.Panstwa();
            Assert.Equal(8, panstwa.Count);
            Assert.Equal("PL", panstwa[0].KodUE);
            Assert.True(panstwa[0].CzlonekEU);
            Assert.False(panstwa.Single(p => p.Nazwa == "Ukraina").CzlonekEU);
        }

        [Fact]
        public void Wojewodztwa_Szesnascie()
        {
            List<Wojewodztwo> woj = core.Wojewodztwa();
            Assert.Equal(16, woj.Count);
            Assert.Equal("mazowieckie", woj.Single(w => w.ID == 7).Nazwa);
        }

        [Fact]
        public void Waluty_TylkoAktywne()
        {
            Assert.Equal(new[] { "PLN", "EUR" }, core.Waluty().Select(w => w.Symbol));
        }

        [Fact]
        public void PobierzGrupyFlag_Zaseedowane()
        {
            Assert.Equal(new[] { "Zamówienia od klientów", "Zamówienia do dostawców", "Faktury sprzedaży", "Faktury zakupu" },
                core.PobierzGrupyFlag().Select(g => g.Value));
        }

        [Fact]
        public void DodajFlage_NowaJestWPobierzFlagi()
        {
            // DodajFlage takes a name, a group and a colour and returns the new id. PobierzFlagi
            // with a group lists only that group's flags; without one it lists the flags of every
            // group, each with its Grupa.
            int id = core.DodajFlage("Wysłany", 1, 2);
            Flaga flaga = Assert.Single(core.PobierzFlagi(1), f => f.Nazwa == "Wysłany");
            Assert.Equal((id, 2), (flaga.Id, flaga.Kolor));
            Assert.Contains(core.PobierzFlagi(), f => f.Id == flaga.Id && f.Grupa == 1);
        }

        [Fact]
        public void DodajFlage_TaSamaNazwaWGrupie_Odmowa()
        {
            core.DodajFlage("Odebrany", 4, 1);
            // The name check ignores case, so ODEBRANY clashes with Odebrany in group 4 even
            // though its colour differs.
            Exception blad = Assert.Throws<Exception>(() => core.DodajFlage("ODEBRANY", 4, 2));
            Assert.Equal("Istnieje już flaga o tej nazwie dla tej grupy obiektów", blad.Message);
        }

        [Fact]
        public void DodajFlage_TenSamKolorWGrupie_Odmowa()
        {
            core.DodajFlage("Zrealizowany", 4, 3);
            // A colour may appear only once within a group, so a second flag with colour 3 is
            // refused.
            Exception blad = Assert.Throws<Exception>(() => core.DodajFlage("Zafakturowany", 4, 3));
            Assert.Equal("Istnieje już flaga z takim kolorem w tej grupie obiektów", blad.Message);
        }

        [Fact]
        public void PobierzIdFlagiPomin_ZD()
        {
            // The result is -1 while group 2 has no flag named Pomiń, and that flag's id once it
            // exists. No other test adds Pomiń to group 2, so the first assert holds on the shared
            // database.
            Assert.Equal(-1, core.PobierzIdFlagiPomin_ZD());
            core.DodajFlage("Pomiń", 2, 1);
            Assert.Equal(core.PobierzFlagi(2).Single(f => f.Nazwa == "Pomiń").Id, core.PobierzIdFlagiPomin_ZD());
        }

        [Fact]
        public void PobierzIdFlagiPomin_FS()
        {
            Assert.Equal(-1, core.PobierzIdFlagiPomin_FS());
            core.DodajFlage("Pomiń", 3, 1);
            Assert.Equal(core.PobierzFlagi(3).Single(f => f.Nazwa == "Pomiń").Id, core.PobierzIdFlagiPomin_FS());
        }

        [Fact]
        public void ZnajdzBlad_ZnanyKodTlumaczy_NieznanyZwraca()
        {
            // A known HRESULT in the message is turned into a readable sentence. An unknown one
            // comes back as just its hex code.
            Assert.Equal("Subiekt zwrócił błąd: nieokreślony błąd operacji (E_FAIL).", core.HResultTlumacz.ZnajdzBlad("Wyjątek od HRESULT: 0x80004005"));
            Assert.Equal("0x80001234", core.HResultTlumacz.ZnajdzBlad("Wyjątek od HRESULT: 0x80001234"));
        }
    }
}
