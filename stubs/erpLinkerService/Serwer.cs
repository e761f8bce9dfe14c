// Stand-in of the online trading service: JSON over HTTP on 127.0.0.1, all data in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace erpLinkerService
{
    /// <summary>
    /// The service: accounts given at the start, each call checked against the account's login and
    /// plan. Routes are under /api/ (the cases in Wykonaj); a refused call answers {"Message": ...} with an
    /// HTTP error status.
    /// </summary>
    public class Serwer
    {
        // Objects are kept as sent: no dates or floats are reinterpreted.
        private static readonly JsonSerializerSettings Odczyt = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Decimal,
        };

        private readonly object blokada = new object();
        private readonly List<Dokument> dokumenty = new List<Dokument>();
        private HttpListener nasluch;
        private Task nasluchiwanie;
        private int ostatnieId;

        public Dictionary<string, Konto> Konta { get; } = new Dictionary<string, Konto>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Partners per page of the partner list.</summary>
        public int RozmiarStrony { get; set; } = 20;

        /// <summary>Newest version per "product/application": [0] the version, [1] a note.</summary>
        public Dictionary<string, string[]> Wersje { get; } = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Listens on http://127.0.0.1:port/ with accounts "partnerCode:login:password".</summary>
        public void Start(int port, IEnumerable<string> konta)
        {
            foreach (string konto in konta)
            {
                string[] czesci = konto.Split(':');
                if (czesci.Length != 3)
                {
                    throw new ArgumentException("Konto podaje się jako kod:login:hasło, a nie: " + konto);
                }
                Konta[czesci[0]] = new Konto { Kod = czesci[0], Login = czesci[1], Haslo = czesci[2] };
            }
            nasluch = new HttpListener();
            nasluch.Prefixes.Add("http://127.0.0.1:" + port + "/");
            nasluch.Start();
            nasluchiwanie = Task.Run(Nasluchuj);
        }

        public void Stop()
        {
            nasluch?.Close();
            nasluchiwanie?.Wait();
        }

        private async Task Nasluchuj()
        {
            while (true)
            {
                HttpListenerContext kontekst;
                try
                {
                    kontekst = await nasluch.GetContextAsync();
                }
                catch (Exception)
                {
                    // The listener was closed by Stop.
                    return;
                }
                Obsluz(kontekst);
            }
        }

        private void Obsluz(HttpListenerContext kontekst)
        {
            int status = 200;
            object wynik;
            try
            {
                string cialo;
                using (StreamReader czytnik = new StreamReader(kontekst.Request.InputStream, Encoding.UTF8))
                {
                    cialo = czytnik.ReadToEnd();
                }
                lock (blokada)
                {
                    wynik = Wykonaj(kontekst.Request, cialo);
                }
            }
            catch (BladSerwisu blad)
            {
                status = blad.Status;
                wynik = new JObject { ["Message"] = blad.Message };
            }
            catch (Exception blad)
            {
                status = blad is JsonException || blad is FormatException || blad is ArgumentException ? 400 : 500;
                wynik = new JObject { ["Message"] = "Nieprawidłowe zapytanie: " + blad.Message };
            }
            try
            {
                byte[] bajty = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(wynik));
                kontekst.Response.StatusCode = status;
                kontekst.Response.ContentType = "application/json; charset=utf-8";
                kontekst.Response.ContentLength64 = bajty.Length;
                kontekst.Response.OutputStream.Write(bajty, 0, bajty.Length);
                kontekst.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        private object Wykonaj(HttpListenerRequest zadanie, string cialo)
        {
            string[] sciezka = zadanie.Url.AbsolutePath.Trim('/').Split('/');
            if (sciezka[0] != "api" || sciezka.Length < 2)
            {
                throw new BladSerwisu(404, "Nieznane wywołanie: " + zadanie.Url.AbsolutePath);
            }
            // The version check needs no account.
            if (zadanie.HttpMethod == "GET" && sciezka[1] == "version" && sciezka.Length == 4)
            {
                string[] wersja;
                if (!Wersje.TryGetValue(Uri.UnescapeDataString(sciezka[2]) + "/" + Uri.UnescapeDataString(sciezka[3]), out wersja))
                {
                    throw new BladSerwisu(404, "Brak informacji o wersji tej aplikacji");
                }
                return wersja;
            }

            Konto konto = Zaloguj(zadanie);
            // "POST/documents/7/received" becomes the route "POST/documents/{id}/received" with id 7.
            int id = 0;
            string trasa = zadanie.HttpMethod;
            foreach (string czesc in sciezka.Skip(1))
            {
                int liczba;
                if (int.TryParse(czesc, out liczba))
                {
                    id = liczba;
                    trasa += "/{id}";
                }
                else
                {
                    trasa += "/" + czesc;
                }
            }
            Pakiet pakiet = konto.Pakiet;
            switch (trasa)
            {
                case "GET/package":
                    return pakiet;
                case "GET/package/used":
                    return Uzycie(konto);
                case "POST/package/sync/products":
                case "POST/package/sync/customers":
                case "POST/package/sync/documents":
                    konto.Synchronizacje[sciezka[3]] = DateTime.Now;
                    return konto.Synchronizacje[sciezka[3]];

                case "GET/partners/info":
                    return new JObject
                    {
                        ["Pages"] = (konto.Partnerzy.Count + RozmiarStrony - 1) / RozmiarStrony,
                        ["ListSize"] = konto.Partnerzy.Count,
                    };
                case "GET/partners":
                    int strona = int.Parse(zadanie.QueryString["page"] ?? "1");
                    if (strona < 1)
                    {
                        throw new BladSerwisu(400, "Strony numeruje się od 1");
                    }
                    return konto.Partnerzy.Skip((strona - 1) * RozmiarStrony).Take(RozmiarStrony).ToList();
                case "POST/partners":
                    if (konto.Partnerzy.Count >= pakiet.MaxPartners)
                    {
                        throw new BladSerwisu(403, "Osiągnięto limit partnerów pakietu");
                    }
                    return ZapiszPartnera(konto, JsonConvert.DeserializeObject<PartnerKonta>(cialo), null);
                case "PUT/partners/{id}":
                    return ZapiszPartnera(konto, JsonConvert.DeserializeObject<PartnerKonta>(cialo), Partner(konto, id));
                case "DELETE/partners/{id}":
                    konto.Partnerzy.Remove(Partner(konto, id));
                    return null;

                case "POST/products":
                    Sprawdz(pakiet.Obejmuje(pakiet.ProductsSync), "produktów");
                    return Zapisz(konto.Produkty, Tablica(cialo), "Reference", pakiet.MaxProducts, "produkt");
                case "DELETE/products":
                    konto.CenyPartnerow.Clear();
                    return Usun(konto.Produkty);
                case "POST/products/prices":
                    Sprawdz(pakiet.Obejmuje(pakiet.ProductsSync && pakiet.IndividualPrices), "cen indywidualnych");
                    return ZapiszCeny(konto, (JObject)JsonConvert.DeserializeObject<JToken>(cialo, Odczyt));
                case "DELETE/products/prices":
                    return Usun(konto.CenyPartnerow);
                case "POST/customers":
                    Sprawdz(pakiet.Obejmuje(pakiet.CustomersSync), "kontrahentów");
                    return Zapisz(konto.Klienci, Tablica(cialo), "Signature", pakiet.MaxCustomers, "kontrahent");
                case "DELETE/customers":
                    return Usun(konto.Klienci);

                case "GET/documents/new":
                    return dokumenty.Where(d => d.Nadawca != konto && d.Status == "Active")
                        .Select(d => Widok(d, konto)).Where(w => w != null)
                        .Select(w => new JObject { ["Id"] = w["Id"], ["Number"] = w["Number"], ["PartnerName"] = w["PartnerName"], ["PartnerTaxId"] = w["PartnerTaxId"] })
                        .ToList();
                case "GET/documents/{id}":
                    return Widok(Dokument(id), konto) ?? throw NieznanyDokument(id);
                case "POST/documents":
                    Sprawdz(pakiet.Obejmuje(pakiet.DocumentsSync), "dokumentów");
                    if (dokumenty.Count(d => d.Nadawca == konto) >= pakiet.MaxDocuments)
                    {
                        throw new BladSerwisu(403, "Osiągnięto limit dokumentów pakietu");
                    }
                    return ZapiszDokument(konto, (JObject)JsonConvert.DeserializeObject<JToken>(cialo, Odczyt));
                case "POST/documents/{id}/received":
                    return UstawStatus(konto, id, "Received");
                case "POST/documents/{id}/realized":
                    return UstawStatus(konto, id, "Done");
                case "POST/documents/{id}/invoiced":
                    return UstawStatus(konto, id, "Archive");
                case "DELETE/documents":
                    return dokumenty.RemoveAll(d => Widok(d, konto) != null);
            }
            throw new BladSerwisu(404, "Nieznane wywołanie: " + zadanie.HttpMethod + " " + zadanie.Url.AbsolutePath);
        }

        private Konto Zaloguj(HttpListenerRequest zadanie)
        {
            string naglowek = zadanie.Headers["Authorization"];
            string dane = null;
            if (naglowek != null && naglowek.StartsWith("Basic "))
            {
                try
                {
                    dane = Encoding.UTF8.GetString(Convert.FromBase64String(naglowek.Substring(6)));
                }
                catch (FormatException)
                {
                }
            }
            Konto konto;
            if (dane == null || !Konta.TryGetValue(zadanie.Headers["X-Partner-Code"] ?? "", out konto) || dane != konto.Login + ":" + konto.Haslo)
            {
                throw new BladSerwisu(401, "Nieprawidłowy kod partnera, login lub hasło");
            }
            return konto;
        }

        private static void Sprawdz(bool obejmuje, string czego)
        {
            if (!obejmuje)
            {
                throw new BladSerwisu(403, "Pakiet nie obejmuje synchronizacji " + czego + " lub nie jest opłacony");
            }
        }

        private JObject Uzycie(Konto konto)
        {
            Pakiet pakiet = konto.Pakiet;
            int zdjecia = konto.Produkty.Sum(p => p.Properties().Count(w => w.Name.StartsWith("Image_") && !string.IsNullOrEmpty((string)w.Value)));
            return new JObject
            {
                ["CurrentPartners"] = konto.Partnerzy.Count.ToString(),
                ["MaxPartners"] = pakiet.MaxPartners.ToString(),
                ["CurrentCustomers"] = konto.Klienci.Count.ToString(),
                ["MaxCustomers"] = pakiet.MaxCustomers.ToString(),
                ["CurrentProducts"] = konto.Produkty.Count.ToString(),
                ["MaxProducts"] = pakiet.MaxProducts.ToString(),
                ["CurrentImages"] = zdjecia.ToString(),
                ["MaxImages"] = pakiet.ImagesLimit.ToString(),
                ["CurrentDocuments"] = dokumenty.Count(d => d.Nadawca == konto).ToString(),
                ["MaxDocuments"] = pakiet.MaxDocuments.ToString(),
            };
        }

        private static PartnerKonta Partner(Konto konto, int id)
        {
            return konto.Partnerzy.FirstOrDefault(p => p.Id == id) ?? throw new BladSerwisu(404, "Nie znaleziono partnera o ID=" + id);
        }

        private static bool TenSamNip(string a, string b)
        {
            return string.Equals(a?.Replace(" ", "").Replace("-", ""), b?.Replace(" ", "").Replace("-", ""), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Adds the partner (stary null) or replaces stary; returns the partner's id.</summary>
        private int ZapiszPartnera(Konto konto, PartnerKonta partner, PartnerKonta stary)
        {
            if (string.IsNullOrWhiteSpace(partner.TaxId) || string.IsNullOrWhiteSpace(partner.Name) || partner.ConnKey == Guid.Empty)
            {
                throw new BladSerwisu(400, "Partner musi mieć NIP, nazwę i token");
            }
            if (konto.Partnerzy.Any(p => p != stary && (TenSamNip(p.TaxId, partner.TaxId) || p.ConnKey == partner.ConnKey)))
            {
                throw new BladSerwisu(400, "Partner o tym NIP lub tokenie jest już dodany");
            }
            if (stary == null)
            {
                partner.Id = ++ostatnieId;
                konto.Partnerzy.Add(partner);
            }
            else
            {
                partner.Id = stary.Id;
                konto.Partnerzy[konto.Partnerzy.IndexOf(stary)] = partner;
            }
            return partner.Id;
        }

        private static JArray Tablica(string cialo)
        {
            return (JArray)JsonConvert.DeserializeObject<JToken>(cialo, Odczyt);
        }

        private static JObject Log(int typ, string tresc, string symbol, int idObiektu)
        {
            return new JObject { ["Type"] = typ, ["Message"] = tresc, ["ObjReference"] = symbol, ["ObjId"] = idObiektu };
        }

        /// <summary>
        /// Keeps each object as sent, keyed by its symbol (klucz): a known symbol replaces the kept
        /// object and keeps its id, a new one gets a new id while the plan's limit allows.
        /// </summary>
        private List<JObject> Zapisz(List<JObject> lista, JArray wyslane, string klucz, int limit, string nazwa)
        {
            List<JObject> log = new List<JObject>();
            foreach (JObject obiekt in wyslane)
            {
                string symbol = (string)obiekt[klucz];
                JObject stary = lista.FirstOrDefault(o => (string)o[klucz] == symbol);
                if (string.IsNullOrWhiteSpace(symbol))
                {
                    log.Add(Log(3, "Pominięto " + nazwa + " bez symbolu", symbol, 0));
                }
                else if (stary == null && lista.Count >= limit)
                {
                    log.Add(Log(3, "Osiągnięto limit pakietu, nie dodano: " + nazwa + " " + symbol, symbol, 0));
                }
                else
                {
                    obiekt["Id"] = stary == null ? ++ostatnieId : (int)stary["Id"];
                    if (stary == null)
                    {
                        lista.Add(obiekt);
                    }
                    else
                    {
                        lista[lista.IndexOf(stary)] = obiekt;
                    }
                    log.Add(Log(1, (stary == null ? "Dodano " : "Zaktualizowano ") + nazwa + " " + symbol, symbol, (int)obiekt["Id"]));
                }
            }
            return log;
        }

        private static int Usun(List<JObject> lista)
        {
            int ile = lista.Count;
            lista.Clear();
            return ile;
        }

        /// <summary>Keeps one price per partner and product; the products must be kept already.</summary>
        private List<JObject> ZapiszCeny(Konto konto, JObject dane)
        {
            string nip = (string)dane["PartnerTaxId"];
            PartnerKonta partner = konto.Partnerzy.FirstOrDefault(p => TenSamNip(p.TaxId, nip)) ?? throw new BladSerwisu(404, "Nie znaleziono partnera o NIP " + nip);
            List<JObject> log = new List<JObject>();
            foreach (JObject cena in (JArray)dane["Prices"] ?? new JArray())
            {
                int idProduktu = (int)cena["ProductId"];
                string symbol = (string)konto.Produkty.FirstOrDefault(p => (int)p["Id"] == idProduktu)?["Reference"];
                if (symbol == null)
                {
                    log.Add(Log(3, "Nie znaleziono produktu o ID=" + idProduktu, null, idProduktu));
                }
                else if ((int)cena["PartnerId"] != partner.Id)
                {
                    log.Add(Log(3, "Cena produktu " + symbol + " jest dla innego partnera niż " + nip, symbol, idProduktu));
                }
                else
                {
                    konto.CenyPartnerow.RemoveAll(c => (int)c["PartnerId"] == partner.Id && (int)c["ProductId"] == idProduktu);
                    konto.CenyPartnerow.Add(cena);
                    log.Add(Log(1, "Cena produktu " + symbol + " dla " + partner.Name + ": " + (string)cena["Price"], symbol, idProduktu));
                }
            }
            return log;
        }

        private Dokument Dokument(int id)
        {
            return dokumenty.FirstOrDefault(d => d.Id == id);
        }

        private static BladSerwisu NieznanyDokument(int id)
        {
            return new BladSerwisu(404, "Nie znaleziono dokumentu o ID=" + id);
        }

        /// <summary>
        /// The document as the account sees it: the sender and the account linked to the same
        /// partner token see it, the partner named as each of them names it; others see nothing (null).
        /// </summary>
        private static JObject Widok(Dokument dokument, Konto konto)
        {
            if (dokument == null)
            {
                return null;
            }
            PartnerKonta partner = konto.Partnerzy.FirstOrDefault(p => p.ConnKey == dokument.ConnKey);
            if (dokument.Nadawca != konto && partner == null)
            {
                return null;
            }
            JObject widok = (JObject)dokument.Tresc.DeepClone();
            widok["Id"] = dokument.Id;
            widok["SenderStatus"] = dokument.Status;
            if (partner != null)
            {
                widok["PartnerTaxId"] = partner.TaxId;
                widok["PartnerName"] = partner.Name;
            }
            return widok;
        }

        /// <summary>Sends the document to the partner with its PartnerTaxId; returns the new id.</summary>
        private int ZapiszDokument(Konto konto, JObject tresc)
        {
            if (string.IsNullOrWhiteSpace((string)tresc["Type"]))
            {
                throw new BladSerwisu(400, "Dokument musi mieć typ");
            }
            string nip = (string)tresc["PartnerTaxId"];
            PartnerKonta partner = konto.Partnerzy.FirstOrDefault(p => TenSamNip(p.TaxId, nip)) ?? throw new BladSerwisu(404, "Nie znaleziono partnera o NIP " + nip);
            Dokument dokument = new Dokument { Id = ++ostatnieId, Nadawca = konto, ConnKey = partner.ConnKey, Tresc = tresc };
            dokumenty.Add(dokument);
            return dokument.Id;
        }

        /// <summary>Only the receiver sets a document's status.</summary>
        private object UstawStatus(Konto konto, int id, string status)
        {
            Dokument dokument = Dokument(id);
            if (dokument == null || dokument.Nadawca == konto || Widok(dokument, konto) == null)
            {
                throw NieznanyDokument(id);
            }
            dokument.Status = status;
            return null;
        }
    }

    internal class BladSerwisu : Exception
    {
        internal readonly int Status;

        internal BladSerwisu(int status, string komunikat) : base(komunikat)
        {
            Status = status;
        }
    }
}
