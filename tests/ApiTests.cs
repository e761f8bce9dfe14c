/*
 * Integration tests that drive the service client against a local server object holding two
 * accounts, a seller and a buyer, and check what the client gets back. The constructor starts the
 * server before it builds either client, and every test gets a new server on a new port. Tests
 * that need paid plans or a link between the accounts call Oplac or Polacz first. Oplac changes
 * the server's in-memory account directly rather than going through the client. Each test then
 * calls the client managers and compares their results with what the server holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using erpLinkerApiConn;
using erpLinkerApiConn.Entities;
using erpLinkerService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The service client against the service stand-in, started afresh for each test on a free
    /// loopback port with two accounts: a seller (P001) and a buyer (P002).
    /// </summary>
    public class ApiTests : IDisposable
    {
        /// <summary>
        /// Tax ids of the two accounts; partners and documents refer to each other by them.
        /// </summary>
        private const string NipSprzedawcy = "1111111111";
        private const string NipNabywcy = "2222222222";

        /// <summary>
        /// Created per test instance, so no stored partners, products or documents carry over
        /// between tests.
        /// </summary>
        private readonly Serwer serwer = new Serwer();
        private readonly int port;
        private readonly ErpLinkersApiHelper sprzedawca;
        private readonly ErpLinkersApiHelper nabywca;

        public ApiTests()
        {
            // Binding to port 0 lets the OS pick a free loopback port. The listener is stopped
            // straight away so the server can bind that same port.
            TcpListener wolny = new TcpListener(IPAddress.Loopback, 0);
            wolny.Start();
            port = ((IPEndPoint)wolny.LocalEndpoint).Port;
            wolny.Stop();
            // Each entry has three colon-separated fields: account code, login and password.
            // Klient uses the same three values in the same order.
            serwer.Start(port, new[] { "P001:jan:haslo1", "P002:ewa:haslo2" });
            // The clients are built only after Start, since they talk to the running server.
            sprzedawca = Klient("P001", "jan", "haslo1");
            nabywca = Klient("P002", "ewa", "haslo2");
        }

        public void Dispose()
        {
            serwer.Stop();
        }

        /// <summary>
        /// Builds a client for the given account against the server's host:port, using plain http.
        /// </summary>
        private ErpLinkersApiHelper Klient(string kod, string login, string haslo)
        {
            return new ErpLinkersApiHelper(kod, login, haslo, "127.0.0.1:" + port, "http://");
        }

        /// <summary>Turns the account's plan into a paid one with every sync (test code only).</summary>
        private void Oplac(string kod)
        {
            // Changes the server's account object in place, so the next client call sees the new
            // plan without logging in again.
            Pakiet pakiet = serwer.Konta[kod].Pakiet;
            pakiet.ActiveTo = DateTime.Today.AddYears(1);
            pakiet.ProductsSync = pakiet.CustomersSync = pakiet.DocumentsSync = pakiet.IndividualPrices = pakiet.StocksSync = true;
            // Sets every limit to 100; GetUsed_LiczyToCoSerwisPrzechowuje checks that MaxProducts
            // comes back as "100".
            pakiet.MaxPartners = pakiet.MaxProducts = pakiet.MaxCustomers = pakiet.MaxDocuments = 100;
        }

        /// <summary>Both accounts paid and naming each other with one token; returns the seller's partner id.</summary>
        private int Polacz()
        {
            Oplac("P001");
            Oplac("P002");
            // Both sides register the same ConnKey, which is what ties the two partner records
            // together.
            Guid token = Guid.NewGuid();
            nabywca.PartnersManager.Add(new Partner { ConnKey = token, Name = "Sprzedawca", TaxId = NipSprzedawcy });
            // Only the seller's id is returned; tests use it as PartnerId in partner prices.
            return sprzedawca.PartnersManager.Add(new Partner { ConnKey = token, Name = "Nabywca", TaxId = NipNabywcy });
        }

        private static Document Dokument(string typ, string nip, string numer)
        {
            // The date is fixed so tests can compare it after a round trip. Content wraps the
            // number in an element, so a test can find the number inside the received content.
            return new Document { Type = typ, Number = numer, PartnerTaxId = nip, DocumentDate = new DateTime(2024, 5, 6), Content = "<PreDokument><NumerPelny>" + numer + "</NumerPelny></PreDokument>", SenderStatus = EDocumentStatus.Active };
        }

        [Fact]
        public void Logowanie_ZwracaNieoplaconyPakiet()
        {
            // Runs before any Oplac call, so it sees the plan a new account starts with.
            Package pakiet = sprzedawca.PackageManager.Get();

            Assert.True(pakiet.ActiveTo < DateTime.Today);
            // StocksSync is not part of this check.
            Assert.False(pakiet.ProductsSync || pakiet.CustomersSync || pakiet.DocumentsSync || pakiet.IndividualPrices);
        }

        [Fact]
        public void GetUsed_LiczyToCoSerwisPrzechowuje()
        {
            // Both accounts are linked, so the seller has exactly one partner.
            Polacz();
            // Only T1 has a main image. The expected usage is therefore 1 partner, 2 products, 1
            // image, 0 customers and 1 document.
            sprzedawca.ProductsManager.Send(new List<Product> { new Product { Reference = "T1", Image_Main = "http://127.0.0.1/a.jpg" }, new Product { Reference = "T2" } });
            sprzedawca.DocumentsManager.Send(Dokument("FS", NipNabywcy, "FS 1/2024"));

            LimitsInfo uzycie = sprzedawca.PackageManager.GetUsed();

            // The usage counters arrive as strings, so they are compared as text.
            Assert.Equal(new[] { "1", "2", "1", "0", "1" }, new[] { uzycie.CurrentPartners, uzycie.CurrentProducts, uzycie.CurrentImages, uzycie.CurrentCustomers, uzycie.CurrentDocuments });
            Assert.Equal("100", uzycie.MaxProducts);
        }

        [Fact]
        public void Partnerzy_CzytaniStronami()
        {
            Oplac("P001");
            // With two partners per page, five partners give pages of 2, 2 and 1, so Pages is 3.
            serwer.RozmiarStrony = 2;
            for (int i = 1; i <= 5; i++)
            {
                sprzedawca.PartnersManager.Add(new Partner { ConnKey = Guid.NewGuid(), Name = "Partner " + i, TaxId = "00000000" + i });
            }

            ListInfo info = sprzedawca.PartnersManager.GetListInfo();
            List<Partner> wszyscy = new List<Partner>();
            // Pages are numbered from 1; reading them in order must give back the partners in the
            // order they were added.
            for (int i = 1; i <= info.Pages; i++)
            {
                wszyscy.AddRange(sprzedawca.PartnersManager.GetList(i));
            }

            Assert.Equal(3, info.Pages);
            Assert.Equal(5, info.ListSize);
            Assert.Equal(Enumerable.Range(1, 5).Select(i => "00000000" + i), wszyscy.Select(p => p.TaxId));
        }

        [Fact]
        public void Partner_DodanyZmienionyUsuniety()
        {
            Oplac("P001");
            Guid token = Guid.NewGuid();
            int id = sprzedawca.PartnersManager.Add(new Partner { ConnKey = token, Name = "Nabywca", TaxId = NipNabywcy });
            // Single() also checks that the list holds just the one partner that was added.
            Partner partner = sprzedawca.PartnersManager.GetList(1).Single();
            partner.ProductsSync = partner.StocksSync = true;

            // Edit sends the full partner object, with ConnKey unchanged. Only ProductsSync and
            // StocksSync were switched on, so CustomersSync must still be off.
            sprzedawca.PartnersManager.Edit(id, partner);
            Partner poZmianie = sprzedawca.PartnersManager.GetList(1).Single();
            sprzedawca.PartnersManager.Delete(id);

            Assert.True(id > 0);
            Assert.Equal(token, poZmianie.ConnKey);
            Assert.True(poZmianie.ProductsSync && poZmianie.StocksSync && !poZmianie.CustomersSync);
            // After the delete the list is empty.
            Assert.Equal(0, sprzedawca.PartnersManager.GetListInfo().ListSize);
        }

        [Fact]
        public void Produkty_WyslaneIUsuniete()
        {
            Oplac("P001");
            List<LogInfo> log = sprzedawca.ProductsManager.Send(new List<Product> { new Product { Reference = "T1", Name = "Śruba", PriceSell = 1.50m }, new Product { Reference = "T2" } });
            // Sending T1 again updates the stored product instead of adding one: the ObjId matches
            // the first send.
            List<LogInfo> ponownie = sprzedawca.ProductsManager.Send(new List<Product> { new Product { Reference = "T1", Name = "Śruba M6" } });

            Assert.Equal(new[] { "T1", "T2" }, log.Select(l => l.ObjReference));
            // Each entry must have a positive ObjId and a Type other than 3, the Type the
            // partner-price test gets for a rejected row.
            Assert.All(log, l => Assert.True(l.Type != 3 && l.ObjId > 0));
            Assert.Equal(log[0].ObjId, ponownie.Single().ObjId);
            // Reset returns the number of products removed: T1 and T2, even though T1 was sent
            // twice.
            Assert.Equal(2, sprzedawca.ProductsManager.Reset());
            Assert.Equal("0", sprzedawca.PackageManager.GetUsed().CurrentProducts);
        }

        [Fact]
        public void CenyPartnera_WyslaneIUsuniete()
        {
            int idPartnera = Polacz();
            // The product id comes from the send log, so the price refers to a product the server
            // holds.
            int idProduktu = sprzedawca.ProductsManager.Send(new List<Product> { new Product { Reference = "T1" } }).Single().ObjId;

            List<LogInfo> log = sprzedawca.ProductsManager.SendPartnerPrices(new PartnerPrices
            {
                PartnerTaxId = NipNabywcy,
                Prices = new List<PartnerPrice> { new PartnerPrice { PartnerId = idPartnera, ProductId = idProduktu, Price = 9.99m }, new PartnerPrice { PartnerId = idPartnera, ProductId = 999999, Price = 1m } },
            });

            Assert.Equal(new[] { 1, 3 }, log.Select(l => l.Type));
            Assert.Contains("9.99", log[0].Message);
            // Only the accepted price was stored, so one price is removed.
            Assert.Equal(1, sprzedawca.ProductsManager.ResetPartnerPrices());
        }

        [Fact]
        public void Kontrahenci_WyslaniIUsunieci()
        {
            Oplac("P001");
            // K2 has no tax id and is still stored; both customers count towards usage.
            List<LogInfo> log = sprzedawca.CustomersManager.Send(new List<Customer> { new Customer { Signature = "K1", TaxId = NipNabywcy }, new Customer { Signature = "K2" } });

            Assert.Equal(new[] { "K1", "K2" }, log.Select(l => l.ObjReference));
            Assert.Equal("2", sprzedawca.PackageManager.GetUsed().CurrentCustomers);
            Assert.Equal(2, sprzedawca.CustomersManager.Reset());
        }

        [Fact]
        public void Faktura_WyslanaIOdczytana()
        {
            Polacz();
            Document wyslany = Dokument("FS", NipNabywcy, "FS 1/2024");

            int id = sprzedawca.DocumentsManager.Send(wyslany);
            Document odczytany = sprzedawca.DocumentsManager.Get(id);

            Assert.Equal(id, odczytany.Id);
            // Type, number, partner tax id and content must all come back exactly as sent.
            Assert.Equal(new[] { "FS", "FS 1/2024", NipNabywcy, wyslany.Content }, new[] { odczytany.Type, odczytany.Number, odczytany.PartnerTaxId, odczytany.Content });
            Assert.Equal(wyslany.DocumentDate, odczytany.DocumentDate);
            Assert.Equal(EDocumentStatus.Active, odczytany.SenderStatus);
            // The invoice sent by the seller appears as a new order for the buyer, with the
            // seller's tax id as the partner.
            DocumentSimpleInfo zamowienie = nabywca.DocumentsManager.GetNewOrders().Single();
            Assert.Equal(new object[] { id, "FS 1/2024", NipSprzedawcy }, new object[] { zamowienie.Id, zamowienie.Number, zamowienie.PartnerTaxId });
        }

        [Fact]
        public void Zamowienie_OdebraneZrealizowaneZafakturowane()
        {
            Polacz();
            int id = sprzedawca.DocumentsManager.Send(Dokument("FS", NipNabywcy, "FS 7/2024"));

            // The buyer sees the document under the same id the seller got back, with the partner
            // name the buyer gave in Polacz.
            DocumentSimpleInfo nowe = nabywca.DocumentsManager.GetNewOrders().Single();
            Document zamowienie = nabywca.DocumentsManager.Get(nowe.Id);
            // After each buyer step the seller's status is read again. The expected progression is
            // Received, then Done, then Archive.
            nabywca.DocumentsManager.SetReceived(nowe.Id);
            EDocumentStatus poOdebraniu = sprzedawca.DocumentsManager.Get(id).SenderStatus;
            nabywca.DocumentsManager.SetRealized(nowe.Id);
            EDocumentStatus poRealizacji = sprzedawca.DocumentsManager.Get(id).SenderStatus;
            nabywca.DocumentsManager.SetInvoiced(nowe.Id);

            Assert.Equal(new object[] { id, "Sprzedawca" }, new object[] { nowe.Id, nowe.PartnerName });
            Assert.Equal(NipSprzedawcy, zamowienie.PartnerTaxId);
            Assert.Contains("FS 7/2024", zamowienie.Content);
            // Once received, the document is no longer listed as a new order.
            Assert.Empty(nabywca.DocumentsManager.GetNewOrders());
            Assert.Equal(new[] { EDocumentStatus.Received, EDocumentStatus.Done, EDocumentStatus.Archive }, new[] { poOdebraniu, poRealizacji, sprzedawca.DocumentsManager.Get(id).SenderStatus });
        }

        [Fact]
        public void Dokumenty_Usuniete()
        {
            Polacz();
            sprzedawca.DocumentsManager.Send(Dokument("FS", NipNabywcy, "FS 1/2024"));
            // This document goes the other way, from the buyer to the seller.
            nabywca.DocumentsManager.Send(Dokument("ZD", NipSprzedawcy, "ZD 1/2024"));

            // The seller's Reset reports 2, covering both the document it sent and the one it
            // received. After that the buyer's used-document count is 0 too.
            Assert.Equal(2, sprzedawca.DocumentsManager.Reset());
            Assert.Empty(sprzedawca.DocumentsManager.GetNewOrders());
            Assert.Equal("0", nabywca.PackageManager.GetUsed().CurrentDocuments);
        }

        [Fact]
        public void KoniecSynchronizacji_Zgloszony()
        {
            // One second of slack on each side covers clock granularity between the client call
            // and the server's timestamp.
            DateTime start = DateTime.Now.AddSeconds(-1);

            DateTime[] czasy = { sprzedawca.PackageManager.SyncProducts(), sprzedawca.PackageManager.SyncCustomers(), sprzedawca.PackageManager.SyncDocuments() };

            Assert.All(czasy, c => Assert.InRange(c, start, DateTime.Now.AddSeconds(1)));
        }

        [Fact]
        public void NajnowszaWersja_ZSerwisu()
        {
            // Sets the version entry on the server under a key made of the two values the static
            // call passes.
            serwer.Wersje["GT_S/erpLinker"] = new[] { "1.2.3", "Poprawki" };
            // A client is built before the static call, and the result is discarded; the static
            // lookup runs with no client passed in.
            Klient("P001", "jan", "haslo1");

            string[] wersja = ApiZenrilor.PobierzInfoWersji("GT_S", "erpLinker");

            Assert.Equal(new[] { "1.2.3", "Poprawki" }, wersja);
        }

        [Fact]
        public void ZleHaslo_Odrzucone()
        {
            // ThrowsAny covers a failure raised either when the client is built or when Get is
            // called.
            Exception blad = Assert.ThrowsAny<Exception>(() => Klient("P001", "jan", "zle").PackageManager.Get());

            Assert.Equal("Nieprawidłowy kod partnera, login lub hasło", blad.Message);
        }

        [Fact]
        public void NieznanyDokument_Odrzucony()
        {
            // No document with id 4242 was sent, so the server replies with an error naming that
            // id.
            Exception blad = Assert.ThrowsAny<Exception>(() => sprzedawca.DocumentsManager.Get(4242));

            Assert.Equal("Nie znaleziono dokumentu o ID=4242", blad.Message);
        }
    }
}
