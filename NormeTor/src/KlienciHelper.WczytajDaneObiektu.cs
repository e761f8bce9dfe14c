/*
 * Copies an imported customer record (PreEncjeERP.PreKlient) onto an InsERT Kontrahent object, one
 * field or group of fields at a time. Blank source values are skipped, so existing data on the
 * customer stays unless a replacement is supplied. Names such as region, country, industry, group,
 * feature, VAT transaction type, discount, price level and payment term are turned into ids by
 * lookup helpers; a value that is not found is ignored or reported as a warning. Most groups sit
 * in their own try/catch, so a failure is reported through Worker.ReportProgress and the import
 * goes on. The symbol check and a few assignments outside those blocks can still throw to the
 * caller.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using ADODB;
using InsERT;

namespace NormeTor
{
    public partial class KlienciHelper
    {
        /// <summary>
        /// Fills kh from preKontrahent. When tylkoPodstawowe is true, only the symbol, main
        /// address, phones, email, NIP and REGON are written, and the method returns before the
        /// extended data. Warnings go to Worker only while it is busy, so calls made without a
        /// running worker lose them silently.
        /// </summary>
        private void WczytajDaneObiektu(InsERT.Kontrahent kh, PreEncjeERP.PreKlient preKontrahent, bool tylkoPodstawowe)
        {
            // A DBNull Identyfikator marks a customer that has not been saved yet. Such a customer
            // needs a symbol unless automatic symbols are on. This exception is outside every try
            // block, so it stops the method and reaches the caller.
            if (DBNull.Value.Equals(kh.Identyfikator) && PreEncjeERP.Funkcje.CzyPusty(preKontrahent.Symbol) && !CzyWlaczonyAutoSymbol())
                throw new Exception("Tworzony kontrahent nie może mieć pustego symbolu. Dodaj kontrahenta ręcznie do Subiekta lub na schemacie importu wybierz kolumnę Klient-Symbol lub włącz automatyczne nadawanie symboli w parametrach Subiekta.");
            // For an existing customer an empty incoming symbol keeps the current one instead of
            // clearing it.
            if (!PreEncjeERP.Funkcje.CzyPusty(preKontrahent.Symbol))
                kh.Symbol = preKontrahent.Symbol;
            // Each address part is written only when it has non-whitespace text, so an empty
            // import column never erases what is already stored.
            try
            {
                if (!string.IsNullOrWhiteSpace(preKontrahent.Ulica))
                    kh.Ulica = preKontrahent.Ulica;
                if (!string.IsNullOrWhiteSpace(preKontrahent.NrDomu))
                    kh.NrDomu = preKontrahent.NrDomu;
                if (!string.IsNullOrWhiteSpace(preKontrahent.NrLokalu))
                    kh.NrLokalu = preKontrahent.NrLokalu;
                if (!string.IsNullOrWhiteSpace(preKontrahent.KodPocztowy))
                    kh.KodPocztowy = preKontrahent.KodPocztowy;
                if (!string.IsNullOrWhiteSpace(preKontrahent.Miasto))
                    kh.Miejscowosc = preKontrahent.Miasto;
                if (!string.IsNullOrWhiteSpace(preKontrahent.Wojewodztwo))
                {
                    // The lookup yields a positive id when the region name is found. Otherwise the
                    // region is left unchanged and, unlike the country below, no warning is
                    // logged.
                    int idWojewodztwa = PobierzIdWojewodztwa(preKontrahent.Wojewodztwo);
                    if (idWojewodztwa > 0)
                        kh.Wojewodztwo = idWojewodztwa;
                }
                if (!string.IsNullOrWhiteSpace(preKontrahent.Panstwo))
                {
                    // An unknown country keeps the current value and produces a warning that
                    // quotes the text that failed.
                    int idPanstwa = ZnajdzPanstwo(preKontrahent.Panstwo);
                    if (idPanstwa > 0)
                        kh.Panstwo = idPanstwa;
                    else
                        if (Worker != null && Worker.IsBusy)
                            Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Nie znaleziono Państwa o nazwie lub kodzie: " + preKontrahent.Panstwo, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere in the address block skips the remaining address fields.
                // Fields assigned before it stay set on kh.
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenia podczas dodawania danych adresu kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }
            try
            {
                if (!string.IsNullOrWhiteSpace(preKontrahent.Telefon))
                {
                    bool istnialTelefon = false;
                    // Telefony is indexed from 1 to Liczba inclusive. The match is an exact string
                    // comparison, so "123 456" and "123456" count as different numbers and both
                    // would be added.
                    for (int i = 1; i <= kh.Telefony.Liczba; i++)
                    {
                        if (kh.Telefony[i].Numer == preKontrahent.Telefon)
                            istnialTelefon = true;
                    }
                    if (!istnialTelefon)
                        kh.Telefony.Dodaj(preKontrahent.Telefon);
                }
                // The mobile number goes into the same phone collection and gets the same
                // duplicate check, run against the collection after the landline step.
                if (!string.IsNullOrWhiteSpace(preKontrahent.TelefonKom))
                {
                    bool istnialTelefon = false;
                    for (int i = 1; i <= kh.Telefony.Liczba; i++)
                    {
                        if (kh.Telefony[i].Numer == preKontrahent.TelefonKom)
                            istnialTelefon = true;
                    }
                    if (!istnialTelefon)
                        kh.Telefony.Dodaj(preKontrahent.TelefonKom);
                }
            }
            catch (Exception ex)
            {
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenia podczas dodawania telefonu kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }
            try
            {
                if (!string.IsNullOrWhiteSpace(preKontrahent.Email))
                    kh.Email = preKontrahent.Email;
            }
            catch (Exception ex)
            {
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenia podczas dodawania adresu e-mail kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }
            // NIP and REGON are outside any try, so a value the object rejects ends the whole
            // method with an exception.
            if (!string.IsNullOrWhiteSpace(preKontrahent.NIP))
                kh.NIP = preKontrahent.NIP;
            // NIPUE is written to the same NIP property after the domestic NIP. When both are
            // filled, the EU number is the one that remains.
            if (!string.IsNullOrWhiteSpace(preKontrahent.NIPUE))
                kh.NIP = preKontrahent.NIPUE;
            if (!string.IsNullOrWhiteSpace(preKontrahent.REGON))
                kh.REGON = preKontrahent.REGON;

            // Everything below (notes, accounts, extra addresses, classifications, VAT defaults,
            // consents, pricing, payment terms) runs only for a full update.
            if (tylkoPodstawowe) return;

            if (!string.IsNullOrWhiteSpace(preKontrahent.Uwagi))
                kh.Uwagi = preKontrahent.Uwagi;

            try
            {
                // A bank account is added only when no existing account has exactly this number. A
                // new account gets the given bank name, or "Podstawowy" when none is given, and is
                // marked as the primary account. An account that already exists is left as it is.
                if (!string.IsNullOrWhiteSpace(preKontrahent.RachunekNumer))
                {
                    bool numerIstnieje = false;
                    foreach (InsERT.KhRachunek rach in kh.Rachunki)
                    {
                        if (rach.Numer == preKontrahent.RachunekNumer)
                            numerIstnieje = true;
                    }
                    if (!numerIstnieje)
                    {
                        InsERT.KhRachunek rachunek = kh.Rachunki.Dodaj(preKontrahent.RachunekNumer);
                        if (!string.IsNullOrWhiteSpace(preKontrahent.RachunekBank))
                            rachunek.Bank = preKontrahent.RachunekBank;
                        else
                            rachunek.Bank = "Podstawowy";
                        rachunek.Podstawowy = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenia podczas dodawania rachunku kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }
            try
            {
                // Unlike the main address, a supplied delivery address overwrites every part,
                // including empty ones. The name falls back to the customer's name only when it is
                // exactly "", so whitespace or null is copied as given.
                if (preKontrahent.AdresDostawy != null)
                {
                    kh.AdresDostawy = true;
                    kh.AdrDostNazwa = preKontrahent.AdresDostawy.Nazwa != "" ? preKontrahent.AdresDostawy.Nazwa : preKontrahent.Nazwa;
                    kh.AdrDostUlica = preKontrahent.AdresDostawy.Ulica;
                    kh.AdrDostNrDomu = preKontrahent.AdresDostawy.NrDomu;
                    kh.AdrDostNrLokalu = preKontrahent.AdresDostawy.NrLokalu;
                    kh.AdrDostKodPocztowy = preKontrahent.AdresDostawy.Kod;
                    kh.AdrDostMiejscowosc = preKontrahent.AdresDostawy.Miasto;
                    if (!string.IsNullOrWhiteSpace(preKontrahent.AdresDostawy.Wojewodztwo))
                    {
                        // Region and country lookups follow the same rules as the main address: a
                        // missing region is ignored and a missing country is warned about.
                        int idWojewodztwa = PobierzIdWojewodztwa(preKontrahent.AdresDostawy.Wojewodztwo);
                        if (idWojewodztwa > 0)
                            kh.AdrDostWojewodztwo = idWojewodztwa;
                    }
                    if (!string.IsNullOrWhiteSpace(preKontrahent.AdresDostawy.Panstwo))
                    {
                        int idPanstwa = ZnajdzPanstwo(preKontrahent.AdresDostawy.Panstwo);
                        if (idPanstwa > 0)
                            kh.AdrDostPanstwo = idPanstwa;
                        else
                            if (Worker != null && Worker.IsBusy)
                                Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Nie znaleziono Państwa o nazwie lub kodzie: " + preKontrahent.AdresDostawy.Panstwo, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here leaves the delivery flag and any fields set before the exception
                // in place. Later delivery fields are skipped.
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenia podczas dodawania adresu dostawy kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }
            try
            {
                // The correspondence address is kept in the Crm* properties and uses the same
                // rules as the delivery address: full overwrite, a name fallback on "" and the
                // same lookups.
                if (preKontrahent.AdresKoresp != null)
                {
                    kh.CrmAdresKorespondencyjny = true;
                    kh.CrmNazwa = preKontrahent.AdresKoresp.Nazwa != "" ? preKontrahent.AdresKoresp.Nazwa : preKontrahent.Nazwa;
                    kh.CrmUlica = preKontrahent.AdresKoresp.Ulica;
                    kh.CrmNrDomu = preKontrahent.AdresKoresp.NrDomu;
                    kh.CrmNrLokalu = preKontrahent.AdresKoresp.NrLokalu;
                    kh.CrmKodPocztowy = preKontrahent.AdresKoresp.Kod;
                    kh.CrmMiejscowosc = preKontrahent.AdresKoresp.Miasto;
                    if (!string.IsNullOrWhiteSpace(preKontrahent.AdresKoresp.Wojewodztwo))
                    {
                        int idWojewodztwa = PobierzIdWojewodztwa(preKontrahent.AdresKoresp.Wojewodztwo);
                        if (idWojewodztwa > 0)
                            kh.CrmWojewodztwo = idWojewodztwa;
                    }
                    if (!string.IsNullOrWhiteSpace(preKontrahent.AdresKoresp.Panstwo))
                    {
                        int idPanstwa = ZnajdzPanstwo(preKontrahent.AdresKoresp.Panstwo);
                        if (idPanstwa > 0)
                            kh.CrmPanstwo = idPanstwa;
                        else
                            if (Worker != null && Worker.IsBusy)
                                Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Nie znaleziono Państwa o nazwie lub kodzie: " + preKontrahent.AdresKoresp.Panstwo, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
            }
            catch (Exception ex)
            {
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenia podczas dodawania adresu dostawy kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }

            // Industry and group lookups are outside any try, so an exception from them
            // propagates. A non-positive id (not found) leaves the current value untouched without
            // any warning.
            if (!string.IsNullOrWhiteSpace(preKontrahent.Branza))
            {
                int idBranzy = PobierzIdBranzy(preKontrahent.Branza);
                if (idBranzy > 0)
                    kh.BranzaId = idBranzy;
            }
            if (!string.IsNullOrWhiteSpace(preKontrahent.Grupa))
            {
                int idGrupy = PobierzIdGrupy(preKontrahent.Grupa);
                if (idGrupy > 0)
                    kh.GrupaId = idGrupy;
            }

            // A PLN currency is matched without regard to case and skipped, so importing "pln"
            // never changes DomyslnaWaluta. A foreign currency that cannot be found is ignored.
            if (!string.IsNullOrWhiteSpace(preKontrahent.Waluta) && preKontrahent.Waluta.ToUpper() != "PLN")
            {

                int idWaluty = ZnajdzWalute(preKontrahent.Waluta);
                if (idWaluty > 0)
                    kh.DomyslnaWaluta = idWaluty;
            }
            try
            {
                // Custom fields 1 to 8 map one-to-one onto Pole1 to Pole8. An exception on one
                // field skips all the fields after it.
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne1))
                    kh.Pole1 = preKontrahent.PoleWlasne1;
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne2))
                    kh.Pole2 = preKontrahent.PoleWlasne2;
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne3))
                    kh.Pole3 = preKontrahent.PoleWlasne3;
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne4))
                    kh.Pole4 = preKontrahent.PoleWlasne4;
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne5))
                    kh.Pole5 = preKontrahent.PoleWlasne5;
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne6))
                    kh.Pole6 = preKontrahent.PoleWlasne6;
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne7))
                    kh.Pole7 = preKontrahent.PoleWlasne7;
                if (!string.IsNullOrWhiteSpace(preKontrahent.PoleWlasne8))
                    kh.Pole8 = preKontrahent.PoleWlasne8;
            }
            catch (Exception ex)
            {
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać danych do pól własnych: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }
            // Each feature has its own try block, so one bad feature is reported and the loop
            // moves on to the next.
            for (int i = 0; i < preKontrahent.Cechy.Count; i++)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(preKontrahent.Cechy[i]))
                    {
                        // A feature name with no definition yet gets one created first. The id is
                        // then read again to pick up the new definition.
                        int id = PobierzIdCechy(preKontrahent.Cechy[i]);
                        if (id < 1)
                            DodajCeche(preKontrahent.Cechy[i]);
                        // This second lookup runs for every feature. If the creation above did not
                        // produce a definition, id stays non-positive and the feature is skipped
                        // without a warning.
                        id = PobierzIdCechy(preKontrahent.Cechy[i]);
                        if (id > 0)
                        {
                            bool cechaIstnieje = false;
                            // Features on kh are indexed from 1. They are compared by id, so a
                            // feature the customer already has is not added twice.
                            for (int j = 1; j <= kh.Cechy.Liczba; j++)
                            {
                                KhCecha cecha = kh.Cechy[j];
                                if (cecha.Id == id)
                                    cechaIstnieje = true;
                            }
                            if (!cechaIstnieje)
                                kh.Cechy.Dodaj(id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać cechy \"" + preKontrahent.Cechy[i] + "\": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }

            // The four VAT transaction settings (sales, sales FW, purchase, purchase FW) share one
            // pattern. The marker checked by CzyWpisanoDomyslny sets DBNull, which clears the
            // customer's own setting. Otherwise a resolved id is stored, and a null lookup result
            // leaves the setting unchanged.
            if (!string.IsNullOrWhiteSpace(preKontrahent.TransVatSp))
            {
                try
                {
                    if (CzyWpisanoDomyslny(preKontrahent.TransVatSp))
                        kh.DomyslnaTransVATSprzedaz = DBNull.Value;
                    else
                    {
                        int? idRodzaju = PobierzRodzajTransakcjiVAT(preKontrahent.TransVatSp);
                        if (idRodzaju != null)
                            kh.DomyslnaTransVATSprzedaz = idRodzaju;
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Błąd przy ustawianiu TransakcjaVatSprzedazy - " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            // Same pattern as above, applied to the FW sales default.
            if (!string.IsNullOrWhiteSpace(preKontrahent.TransVatSpFw))
            {
                try
                {
                    if (CzyWpisanoDomyslny(preKontrahent.TransVatSpFw))
                        kh.DomyslnaTransVATSprzedazFW = DBNull.Value;
                    else
                    {
                        int? idRodzaju = PobierzRodzajTransakcjiVAT(preKontrahent.TransVatSpFw);
                        if (idRodzaju != null)
                            kh.DomyslnaTransVATSprzedazFW = idRodzaju;
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Błąd przy ustawianiu TransakcjaVatSprzedazyFW - " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            // Same pattern, applied to the purchase default.
            if (!string.IsNullOrWhiteSpace(preKontrahent.TransVatZak))
            {
                try
                {
                    if (CzyWpisanoDomyslny(preKontrahent.TransVatZak))
                        kh.DomyslnaTransVATZakup = DBNull.Value;
                    else
                    {
                        int? idRodzaju = PobierzRodzajTransakcjiVAT(preKontrahent.TransVatZak);
                        if (idRodzaju != null)
                            kh.DomyslnaTransVATZakup = idRodzaju;
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Błąd przy ustawianiu TransakcjaVatZakupu - " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            // Same pattern, applied to the FW purchase default.
            if (!string.IsNullOrWhiteSpace(preKontrahent.TransVatZakFw))
            {
                try
                {
                    if (CzyWpisanoDomyslny(preKontrahent.TransVatZakFw))
                        kh.DomyslnaTransVATZakupFW = DBNull.Value;
                    else
                    {
                        int? idRodzaju = PobierzRodzajTransakcjiVAT(preKontrahent.TransVatZakFw);
                        if (idRodzaju != null)
                            kh.DomyslnaTransVATZakupFW = idRodzaju;
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Błąd przy ustawianiu TransakcjaVatZakupuFW - " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            // The consents are copied without any condition, so every full update overwrites them,
            // a false value from the import included.
            kh.CrmZgodaMarketing = preKontrahent.ZgodaMarketing;
            kh.CrmZgodaEmail = preKontrahent.ZgodaNewsletterEmail;
            kh.CrmZgodaOsobowe = preKontrahent.ZgodaRodo;

            if (!string.IsNullOrWhiteSpace(preKontrahent.RabatNazwa))
            {
                try
                {
                    // The discount is resolved by name. An id that is not positive leaves the
                    // current discount unchanged.
                    int idRabatu = PobierzIdRabatu(preKontrahent.RabatNazwa);
                    if (idRabatu > 0)
                        kh.RabatPrzySprzedazyId = idRabatu;
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Błąd podczas przypisywania domyślnego rabatu (" + preKontrahent.RabatNazwa + "\" kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));

                }
            }

            if (!string.IsNullOrWhiteSpace(preKontrahent.Cennik))
            {
                try
                {
                    // The price level is matched by exact Nazwa, and the first match wins. Its
                    // Numer, not a database id, is what the customer stores. With no match the
                    // current level stays.
                    PoziomCenowy cennik = NormeTor.PobierzCenniki(false).FirstOrDefault(x => x.Nazwa == preKontrahent.Cennik);
                    if (cennik != null)
                        kh.PoziomCenPrzySprzedazyId = cennik.Numer;
                    }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Błąd podczas przypisywania domyślnego cennika (" + preKontrahent.Cennik + "\" kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }

            try
            {
                // The credit flag and its percentage are assigned without any condition, so a zero
                // from the import replaces the stored value.
                kh.KredytKupiecki = preKontrahent.KredytKupiecki;
                kh.KredytKupieckiProcent = preKontrahent.KredytKupieckiDomyslnie;
                if (preKontrahent.KredytKupieckiIloscDni > 0)
                {
                    // The payment term is the first payment form whose Termin equals the day count
                    // and whose Typ is 0. With zero days or no match, the current term is kept.
                    FormaPlatnosci forma = NormeTor.FormyPlatnosci().FirstOrDefault(x => x.Termin == preKontrahent.KredytKupieckiIloscDni && x.Typ == 0);
                    if (forma != null)
                    kh.KredytKupieckiTerminId = forma.ID;
                }

                // The credit limits and the card, instalment, transfer and cash percentages are
                // all copied as given, so zero values overwrite what was there before.
                kh.KredytMaksLiczbaDokumentow = preKontrahent.KredytKupieckiMaxDokumentow;
                kh.KredytMaksWartoscDokumentu = preKontrahent.KredyKupieckiMaxWartoscDokumentu;
                kh.KredytMaksWartosc = preKontrahent.KredytKupieckiMaxWartoscOgolna;
                kh.KredytMaksLiczbaDniSpoznienia = preKontrahent.KredytKupieckiMaxDniSpoznienia;
                kh.KartaPlatniczaProcent = preKontrahent.KartaKredytowaDomyslnie;
                kh.KredytRatalnyProcent = preKontrahent.PozyczkaDomyslnie;
                kh.PrzelewProcent = preKontrahent.PrzelewemDomyslnie;
                kh.GotowkaProcent = preKontrahent.GotowkaDomyslnie;

                // The five payment-form percentages must add up to 100. A shortfall is added to
                // cash: e.g. transfer 30 and card 20 give roznica = 50, so cash becomes 50. An excess
                // cannot be split sensibly, so everything is reset to 100% cash and a warning is
                // logged.
                decimal roznica = 100 - (kh.GotowkaProcent + kh.KartaPlatniczaProcent + kh.KredytKupieckiProcent + kh.KredytRatalnyProcent + kh.PrzelewProcent);
                // The sum is read back from kh after the assignments above. An exact total of 100
                // (roznica 0) leaves every percentage untouched.
                if (roznica > 0)
                {
                    kh.GotowkaProcent += roznica;
                }
                else if (roznica < 0)
                {
                    // Example: cash 60 and transfer 50 give roznica = -10, so cash becomes 100 and
                    // the other four drop to 0.
                    kh.GotowkaProcent = 100;
                    kh.KartaPlatniczaProcent = 0;
                    kh.KredytKupieckiProcent = 0;
                    kh.KredytRatalnyProcent = 0;
                    kh.PrzelewProcent = 0;
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Suma procentów form płatności jest niepoprawna - przypisano domyślną płatność gotówką", PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            catch (Exception ex)
            {
                // An exception partway through leaves the values assigned before it on kh. The
                // percentage check is then skipped, so the total may not be 100.
                if (Worker != null && Worker.IsBusy)
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Błąd podczas ustawiania form płatności kontrahenta: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
            }
        }

    }
}
