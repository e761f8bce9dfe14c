/*
 * Fills in parts of an ERP document from a PreDokument and keeps flag groups stocked.
 * DodajUslugeTransportu adds one transport service line, finding the service in the goods catalog
 * or creating it, and then recalculates the document. DodajFormePlatnosci picks a payment form by
 * name and puts the whole dok.KwotaDoZaplaty on it. Since that amount is read at call time, lines
 * added afterwards are not covered. UstawStatus and UstawRodzajTransakcjiVAT set single header
 * fields. UstawFlage and the four UzupelnijFlagi methods work on saved documents and flag
 * dictionaries, and they swallow or only log their errors rather than throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTor.PreEncjeERP;

namespace NormeTor
{
    public partial class DokumentyHelper
    {            
        /// <summary>
        /// Adds the transport charge as a document line. It does nothing when no name can be
        /// settled on, or when the price is not positive and zero-price placement is off. Any
        /// failure is rethrown as a plain Exception whose message carries the inner message.
        /// </summary>
        void DodajUslugeTransportu(InsERT.SuDokument dok, PreDokument preDokument)
        {
            // A missing name with a positive price falls back to "Transport". Comparisons on the
            // nullable prices are false for null, so null prices never trigger this. Example: name
            // empty, netto 15, brutto null gives the name "Transport". Name empty with both prices
            // 0 leaves it empty, and the next check skips the whole method.
            if (preDokument.UslugaTransportu.CzyPusty() && (preDokument.UslugaTransportuCenaNetto > 0 || preDokument.UslugaTransportuCenaBrutto > 0))
            {
                preDokument.UslugaTransportu = "Transport";
            }

            // `== true` treats an unset setting the same as false. With it on, a named transport
            // is added even at zero price. With it off, at least one price must be above 0.
            if (!preDokument.UslugaTransportu.CzyPusty() && (NormeTor.Ustawienia.Transport_UmiescGdyZerowy == true || (preDokument.UslugaTransportuCenaNetto > 0 || preDokument.UslugaTransportuCenaBrutto > 0)))
            {
                try
                {
                    // Automatic recalculation is turned off while the line is added and its values
                    // are written. It is turned back on, and the document recalculated once, only
                    // after the line is in place.
                    dok.AutoPrzeliczanie = false;

                    // Three lookups run in order: by description, then by goods name, then by
                    // symbol. The first hit wins, so a catalog item whose description equals the
                    // transport name takes priority over one with that symbol.
                    var towar = NormeTor.Towary.Znajdz(preDokument.UslugaTransportu, ERozpoznajTowarWg.Opis, true);
                    if (towar == null)
                        towar = NormeTor.Towary.Znajdz(preDokument.UslugaTransportu, ERozpoznajTowarWg.NazwaTowaru, true);
                    if (towar == null)
                        towar = NormeTor.Towary.Znajdz(preDokument.UslugaTransportu, ERozpoznajTowarWg.Symbol, true);

                    // -1 marks "no item id". It stays that way if Towary.Dodaj returns 0 or less,
                    // which leads to the throw below.
                    int idTowaru = -1;
                    if (towar == null)
                    {
                        // The new item is a service. Its symbol, name and description all get the
                        // transport text, so a later run finds it on the first lookup by
                        // description.
                        PreTowar nowyTowar = new PreTowar(PreTowar.ERodzajTowaru.Usluga);
                        nowyTowar.Symbol = preDokument.UslugaTransportu;
                        nowyTowar.Nazwa = preDokument.UslugaTransportu;
                        nowyTowar.Opis = preDokument.UslugaTransportu;
                        // Only positive prices are copied. A null or zero price leaves the new
                        // item's price at whatever the PreTowar constructor sets.
                        if (preDokument.UslugaTransportuCenaNetto.HasValue && preDokument.UslugaTransportuCenaNetto > 0)
                            nowyTowar.CenaNetto = preDokument.UslugaTransportuCenaNetto.Value;
                        if (preDokument.UslugaTransportuCenaBrutto.HasValue && preDokument.UslugaTransportuCenaBrutto > 0)
                            nowyTowar.CenaBrutto = preDokument.UslugaTransportuCenaBrutto.Value;
                        

                        idTowaru = NormeTor.Towary.Dodaj(nowyTowar);
                        if (idTowaru > 0)
                        {
                            // Progress reporting is wrapped so that a failing or absent Worker
                            // cannot abort adding the line.
                            try
                            {
                                Worker.ReportProgress(-1, new WiadomoscLoga("Dodano do kartoteki usługę transportu: " + preDokument.UslugaTransportu, ERodzajInfo.Sukces));
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // The id is read before Zamknij closes the loaded catalog object, and only
                        // the id is used after that.
                        idTowaru = towar.Identyfikator;           
                        towar.Zamknij();
                    }

                    if (idTowaru > 0)
                    {
                        InsERT.SuPozycja poz = dok.Pozycje.Dodaj(idTowaru);
                        // The net value is always written, null included. The gross value is
                        // written only when brutto >= netto. That comparison is false when either
                        // side is null. Example: netto 100, brutto 123 sets both. Netto 100,
                        // brutto 0 or null sets only the net value and leaves gross to the
                        // document's own calculation.
                        poz.WartoscNettoPoRabacie = preDokument.UslugaTransportuCenaNetto;
                        if (preDokument.UslugaTransportuCenaBrutto >= preDokument.UslugaTransportuCenaNetto)
                            poz.WartoscBruttoPoRabacie = preDokument.UslugaTransportuCenaBrutto;

                    }
                    else
                    {
                        throw new Exception("Nie udało się znaleźć, ani automatycznie dodać usługi transportu o nazwie - " + preDokument.UslugaTransportu);
                    }


                    dok.AutoPrzeliczanie = true;
                    dok.Przelicz();
                }
                catch (Exception ex)
                {
                    // The exception thrown above for a missing item also lands here. The caller
                    // therefore sees one message with this prefix, and the inner exception's type
                    // and stack trace are not kept.
                    throw new Exception("Błąd podczas dodawania usługi transportu: " + ex.Message);
                }
            }
        }
        /// <summary>
        /// Puts the document's whole amount due on the single payment form named in
        /// preDokument.RodzajPlatnosci. A null or empty name leaves payment untouched. A name
        /// missing from the dictionary throws.
        /// </summary>
        void DodajFormePlatnosci(InsERT.SuDokument dok, PreDokument preDokument)
        {
            if (preDokument.RodzajPlatnosci != null && preDokument.RodzajPlatnosci != "")
            {
                // The name match ignores case through ToLower on both sides, and the first match
                // is used if several forms share a name.
                var formaPlatnosci = NormeTor.FormyPlatnosci().Where(f => f.Nazwa.ToLower() == preDokument.RodzajPlatnosci.ToLower()).FirstOrDefault();
                if (formaPlatnosci != null)
                {
                    // All five payment amounts are zeroed first so that only the chosen form
                    // carries money. A Typ outside the handled values leaves every amount at 0.
                    dok.PlatnoscGotowkaKwota = 0;
                    dok.PlatnoscKartaKwota = 0;
                    dok.PlatnoscKredytKwota = 0;
                    dok.PlatnoscPrzelewKwota = 0;
                    dok.PlatnoscRatyKwota = 0;

                    // FZ, PZ and PZv are purchase documents, and they reject Typ 1. Per the
                    // message, Typ 1 is a card form meant for sales.
                    if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.FZ
                        || preDokument.TypDokumentu == ETypDokumentu_HandloMag.PZ
                        || preDokument.TypDokumentu == ETypDokumentu_HandloMag.PZv)
                    {
                        if (formaPlatnosci.Typ == 1)
                        {
                            throw new Exception("Forma płatności kartą o nazwie \"" + formaPlatnosci.Nazwa + "\" nie może być stosowana na fakturach zakupu. Dodaj taki rodzaj płatności kartą przy zakupie w słowniku Subiekta.");
                        }
                    }

                    // FS, ZK, WZ and WZv are sales documents, and they reject Typ 2, which is the
                    // purchase-side card form. Document types not listed in either check accept
                    // any Typ.
                    if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.FS
                        || preDokument.TypDokumentu == ETypDokumentu_HandloMag.ZK
                        || preDokument.TypDokumentu == ETypDokumentu_HandloMag.WZ
                        || preDokument.TypDokumentu == ETypDokumentu_HandloMag.WZv)
                    {
                        if (formaPlatnosci.Typ == 2)
                        {
                            throw new Exception("Forma płatności kartą o nazwie \"" + formaPlatnosci.Nazwa + "\" nie może być stosowana na fakturach sprzedaży. Dodaj taki rodzaj płatności kartą przy sprzedaży w słowniku Subiekta.");
                        }
                    }

                    // Each branch gives the form the full KwotaDoZaplaty. The credit branch sets
                    // its ID only when positive and its due date only when one was supplied.
                    if (formaPlatnosci.Typ == 0) //kredyt
                    {
                        if (formaPlatnosci.ID > 0)
                            dok.PlatnoscKredytId = formaPlatnosci.ID;
                        dok.PlatnoscKredytKwota = dok.KwotaDoZaplaty;
                        if (preDokument.TerminPlatnosci != null)
                            dok.PlatnoscKredytTermin = preDokument.TerminPlatnosci;
                    }
                    else if (formaPlatnosci.Typ == 1 || formaPlatnosci.Typ == 2) //karta
                    {
                        dok.PlatnoscKartaId = formaPlatnosci.ID;
                        dok.PlatnoscKartaKwota = dok.KwotaDoZaplaty;
                    }
                    else if (formaPlatnosci.Typ == 3) //raty
                    {
                        dok.PlatnoscRatyId = formaPlatnosci.ID;
                        dok.PlatnoscRatyKwota = dok.KwotaDoZaplaty;
                    }
                    else if (formaPlatnosci.Typ == 98)//przelew
                    {
                        // Transfer and cash set only an amount; no form ID is written for them.
                        dok.PlatnoscPrzelewKwota = dok.KwotaDoZaplaty;
                    }
                    else if (formaPlatnosci.Typ == 99) //gotowka
                    {
                        dok.PlatnoscGotowkaKwota = dok.KwotaDoZaplaty;
                    }
                }
                else
                    throw new Exception("Brak formy płatności o nazwie " + preDokument.RodzajPlatnosci + ". Należy ją dodać do Subiekta.");
            }
        }
        /// <summary>
        /// Sets reservation status for ZK orders only, according to NormeTor.Ustawienia.StatusZk.
        /// Other document types, and any other setting value, leave the status as it is. Errors are
        /// logged as warnings and never rethrown.
        /// </summary>
        void UstawStatus(InsERT.SuDokument dok, PreDokument preDokument)
        {
            try
            {
                if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.ZK)
                {
                    if (NormeTor.Ustawienia.StatusZk == EStatusZk.Rezerwuj)
                    {
                        dok.StatusDokumentu = InsERT.SubiektDokumentStatusEnum.gtaSubiektDokumentStatusZarezerwowany;
                    }
                    else if (NormeTor.Ustawienia.StatusZk == EStatusZk.NieRezerwuj)
                    {
                        dok.StatusDokumentu = InsERT.SubiektDokumentStatusEnum.gtaSubiektDokumentStatusBezRezerwacji;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania statusu " + preDokument.StatusDokumentuWERP + ": " + ex.Message, ERodzajInfo.Ostrzezenie));
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets a flag name on an already saved document and saves it. An unknown id does nothing.
        /// Load, set or save errors are swallowed silently, so the caller gets no sign of failure.
        /// </summary>
        public void UstawFlage(int idDok, string flaga)
        {
            if (DokManager.Istnieje(idDok))
            {
                InsERT.SuDokument suDok = null;
                try
                {
                    suDok = DokManager.Wczytaj(idDok);
                    suDok.FlagaNazwa = flaga;
                    suDok.Zapisz();
                }
                catch(Exception)
                {
                }
                finally
                {
                    // The document is closed whether or not saving worked. Errors from closing are
                    // ignored too.
                    try
                    {
                        suDok.Zamknij();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the order-to-supplier flag group holds six standard flags, each with its own
        /// color. The group is matched by its displayed name, ignoring case. If no such group
        /// exists, nothing happens.
        /// </summary>
        public void UzupelnijFlagi_ZD()
        {
            var grupaZD = NormeTor.PobierzGrupyFlag().Where(x => x.Value.ToLower() == "zamówienia do dostawców").FirstOrDefault();
            if (grupaZD != null)
            {
                List<Flaga> Flagi = new List<Flaga>();
                Flagi.Add(new Flaga() { Grupa = grupaZD.ID, Kolor = KoloryFlag.Zolta.Numer, Nazwa = FlagiErpLinker.Nowy });
                Flagi.Add(new Flaga() { Grupa = grupaZD.ID, Kolor = KoloryFlag.Czerwona.Numer, Nazwa = FlagiErpLinker.Wyslany });
                Flagi.Add(new Flaga() { Grupa = grupaZD.ID, Kolor = KoloryFlag.Zielona.Numer, Nazwa = FlagiErpLinker.Odebrany });
                Flagi.Add(new Flaga() { Grupa = grupaZD.ID, Kolor = KoloryFlag.Czarna.Numer, Nazwa = FlagiErpLinker.Pomin });
                Flagi.Add(new Flaga() { Grupa = grupaZD.ID, Kolor = KoloryFlag.Brazowa.Numer, Nazwa = FlagiErpLinker.Zrealizowany });
                Flagi.Add(new Flaga() { Grupa = grupaZD.ID, Kolor = KoloryFlag.Biala.Numer, Nazwa = FlagiErpLinker.Zafakturowany });
                // Each flag has its own try, so one failure is logged and the rest are still
                // tried.
                for(int i=0; i< Flagi.Count; i++)
                {
                    try
                    {
                        // The group's flags are fetched again on every pass. A flag is added only
                        // when no flag with the same name, ignoring case, exists. Running the
                        // method again therefore adds nothing new.
                        if (NormeTor.PobierzFlagi(grupaZD.ID).Where(x => x.Nazwa.ToLower() == Flagi[i].Nazwa.ToLower()).FirstOrDefault() == null)
                        {
                            // A positive return from DodajFlage counts as success and is logged.
                            // Zero or less is neither logged nor treated as an error.
                            if (NormeTor.DodajFlage(Flagi[i].Nazwa, Flagi[i].Grupa, Flagi[i].Kolor) > 0)
                            {
                                try
                                {
                                    Worker.ReportProgress(-1, new WiadomoscLoga("Dodano flagę \"" + Flagi[i].Nazwa + "\" do listy ZD", ERodzajInfo.Sukces));
                                }
                                catch { }
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        try
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga("Nie udało się dodać flagi \"" + Flagi[i].Nazwa + "\" do listy ZD: "+ex.Message, ERodzajInfo.Ostrzezenie));
                        }
                        catch { }
                    }
                }
            }
        }
        /// <summary>
        /// Same as UzupelnijFlagi_ZD, but for the group of orders from customers.
        /// </summary>
        public void UzupelnijFlagi_ZK()
        {
            var grupaZK = NormeTor.PobierzGrupyFlag().Where(x => x.Value.ToLower() == "zamówienia od klientów").FirstOrDefault();
            if (grupaZK != null)
            {
                List<Flaga> Flagi = new List<Flaga>();
                Flagi.Add(new Flaga() { Grupa = grupaZK.ID, Kolor = KoloryFlag.Zolta.Numer, Nazwa = FlagiErpLinker.Nowy });
                Flagi.Add(new Flaga() { Grupa = grupaZK.ID, Kolor = KoloryFlag.Czerwona.Numer, Nazwa = FlagiErpLinker.Wyslany });
                Flagi.Add(new Flaga() { Grupa = grupaZK.ID, Kolor = KoloryFlag.Zielona.Numer, Nazwa = FlagiErpLinker.Odebrany });
                Flagi.Add(new Flaga() { Grupa = grupaZK.ID, Kolor = KoloryFlag.Czarna.Numer, Nazwa = FlagiErpLinker.Pomin });
                Flagi.Add(new Flaga() { Grupa = grupaZK.ID, Kolor = KoloryFlag.Brazowa.Numer, Nazwa = FlagiErpLinker.Zrealizowany });
                Flagi.Add(new Flaga() { Grupa = grupaZK.ID, Kolor = KoloryFlag.Biala.Numer, Nazwa = FlagiErpLinker.Zafakturowany });

                for (int i = 0; i < Flagi.Count; i++)
                {
                    try
                    {
                        if (NormeTor.PobierzFlagi(grupaZK.ID).Where(x => x.Nazwa.ToLower() == Flagi[i].Nazwa.ToLower()).FirstOrDefault() == null)
                        {
                            if (NormeTor.DodajFlage(Flagi[i].Nazwa, Flagi[i].Grupa, Flagi[i].Kolor) > 0)
                            {
                                try
                                {
                                    Worker.ReportProgress(-1, new WiadomoscLoga("Dodano flagę \"" + Flagi[i].Nazwa + "\" do listy ZK", ERodzajInfo.Sukces));
                                }
                                catch { }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // Unlike the other groups, the failure warning is sent only when a
                            // Worker exists and is busy.
                            if (Worker != null && Worker.IsBusy)
                            {
                                Worker.ReportProgress(-1, new WiadomoscLoga("Nie udało się dodać flagi \"" + Flagi[i].Nazwa + "\" do listy ZK: " + ex.Message, ERodzajInfo.Ostrzezenie));
                            }
                        }
                        catch { }
                    }
                }
            }
        }
        /// <summary>
        /// Same flag set and checks, applied to the purchase invoice group.
        /// </summary>
        public void UzupelnijFlagi_FZ()
        {
            var grupaFZ = NormeTor.PobierzGrupyFlag().Where(x => x.Value.ToLower() == "faktury zakupu").FirstOrDefault();
            if (grupaFZ != null)
            {
                List<Flaga> Flagi = new List<Flaga>();
                Flagi.Add(new Flaga() { Grupa = grupaFZ.ID, Kolor = KoloryFlag.Zolta.Numer, Nazwa = FlagiErpLinker.Nowy });
                Flagi.Add(new Flaga() { Grupa = grupaFZ.ID, Kolor = KoloryFlag.Czerwona.Numer, Nazwa = FlagiErpLinker.Wyslany });
                Flagi.Add(new Flaga() { Grupa = grupaFZ.ID, Kolor = KoloryFlag.Zielona.Numer, Nazwa = FlagiErpLinker.Odebrany });
                Flagi.Add(new Flaga() { Grupa = grupaFZ.ID, Kolor = KoloryFlag.Czarna.Numer, Nazwa = FlagiErpLinker.Pomin });
                Flagi.Add(new Flaga() { Grupa = grupaFZ.ID, Kolor = KoloryFlag.Brazowa.Numer, Nazwa = FlagiErpLinker.Zrealizowany });
                Flagi.Add(new Flaga() { Grupa = grupaFZ.ID, Kolor = KoloryFlag.Biala.Numer, Nazwa = FlagiErpLinker.Zafakturowany });

                for (int i = 0; i < Flagi.Count; i++)
                {
                    try
                    {
                        if (NormeTor.PobierzFlagi(grupaFZ.ID).Where(x => x.Nazwa.ToLower() == Flagi[i].Nazwa.ToLower()).FirstOrDefault() == null)
                        {
                            if (NormeTor.DodajFlage(Flagi[i].Nazwa, Flagi[i].Grupa, Flagi[i].Kolor) > 0)
                            {
                                try
                                {
                                    Worker.ReportProgress(-1, new WiadomoscLoga("Dodano flagę \"" + Flagi[i].Nazwa + "\" do listy FZ", ERodzajInfo.Sukces));
                                }
                                catch { }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga("Nie udało się dodać flagi \"" + Flagi[i].Nazwa + "\" do listy FZ: " + ex.Message, ERodzajInfo.Ostrzezenie));
                        }
                        catch { }
                    }
                }
            }
        }
        /// <summary>
        /// Same flag set and checks, applied to the sales invoice group.
        /// </summary>
        public void UzupelnijFlagi_FS()
        {
            var grupaFS = NormeTor.PobierzGrupyFlag().Where(x => x.Value.ToLower() == "faktury sprzedaży").FirstOrDefault();
            if (grupaFS != null)
            {
                List<Flaga> lFlagi = new List<Flaga>();
                lFlagi.Add(new Flaga() { Grupa = grupaFS.ID, Kolor = KoloryFlag.Zolta.Numer, Nazwa = FlagiErpLinker.Nowy });
                lFlagi.Add(new Flaga() { Grupa = grupaFS.ID, Kolor = KoloryFlag.Czerwona.Numer, Nazwa = FlagiErpLinker.Wyslany });
                lFlagi.Add(new Flaga() { Grupa = grupaFS.ID, Kolor = KoloryFlag.Zielona.Numer, Nazwa = FlagiErpLinker.Odebrany });
                lFlagi.Add(new Flaga() { Grupa = grupaFS.ID, Kolor = KoloryFlag.Czarna.Numer, Nazwa = FlagiErpLinker.Pomin });
                lFlagi.Add(new Flaga() { Grupa = grupaFS.ID, Kolor = KoloryFlag.Brazowa.Numer, Nazwa = FlagiErpLinker.Zrealizowany });
                lFlagi.Add(new Flaga() { Grupa = grupaFS.ID, Kolor = KoloryFlag.Biala.Numer, Nazwa = FlagiErpLinker.Zafakturowany });
                for (int i = 0; i < lFlagi.Count; i++)
                {
                    try
                    {
                        if (NormeTor.PobierzFlagi(grupaFS.ID).Where(x => x.Nazwa.ToLower() == lFlagi[i].Nazwa.ToLower()).FirstOrDefault() == null)
                        {
                            if (NormeTor.DodajFlage(lFlagi[i].Nazwa, lFlagi[i].Grupa, lFlagi[i].Kolor) > 0)
                            {
                                try
                                {
                                    Worker.ReportProgress(-1, new WiadomoscLoga("Dodano flagę \"" + lFlagi[i].Nazwa + "\" do listy FS", ERodzajInfo.Sukces));
                                }
                                catch { }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga("Nie udało się dodać flagi \"" + lFlagi[i].Nazwa + "\" do listy FS: " + ex.Message, ERodzajInfo.Ostrzezenie));
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the internal VAT transaction kind onto the document's VAT operation field. The
        /// default enum value is treated like ZAK_Krajowy.
        /// </summary>
        void UstawRodzajTransakcjiVAT(InsERT.SuDokument dok, ERodzajTransakcjiVAT rodzajTransVat)
        {
            // Several kinds share one target: for example, SP_OOs and ZAK_OOz both set the
            // reverse-charge member. Some kinds are assigned raw integers instead of enum members.
            // Any kind not listed here throws.
            if (rodzajTransVat == default(ERodzajTransakcjiVAT))
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransZakupKrajowy;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_Krajowy)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransZakupKrajowy;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_IM)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransImportTowarowSpozaUE;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.SP_EXU)
                dok.TransakcjaRodzajOperacjiVat = 4;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.SP_OOs)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransOdwrotneObciazenie;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.SP_OOu)
                dok.TransakcjaRodzajOperacjiVat = 21;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.SP_SPTK)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransSprzedazPozaTerytoriumKraju;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.SP_WDT)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransWewnatrzwspolNabycieTowarow;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.SP_WTTD)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransTransakcjaTrojstronnaNabycie;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.SP_EX)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransImportTowarowSpozaUE;

            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_IMU)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransImportUslug;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_ITPU)
                dok.TransakcjaRodzajOperacjiVat = 7;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_OODT)
                dok.TransakcjaRodzajOperacjiVat = 8;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_OOz)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransOdwrotneObciazenie;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_WNT)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransWewnatrzwspolNabycieTowarow;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_WNTPS)
                dok.TransakcjaRodzajOperacjiVat = 20;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_WNTST)
                dok.TransakcjaRodzajOperacjiVat = 19;
            else if (rodzajTransVat == ERodzajTransakcjiVAT.ZAK_WTTN)
                dok.TransakcjaRodzajOperacjiVat = InsERT.DokVatTransakcjaVATEnum.gtaDokVatTransTransakcjaTrojstronnaNabycie;
            else
                throw new Exception("Nieznany rodzaj transakcji VAT");
        }

    }
}
