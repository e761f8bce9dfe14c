/*
 * Builds the lines of an ERP document from a PreDokument in two passes. The first pass maps each
 * product to an article ID, to 0 for a one-off service, or to -1 for a null entry, and throws
 * before any line is added if the list is empty or holds a null. The second pass adds one line per
 * product and sets its quantity, VAT rate, unit, prices, values and delivery code. A price or
 * value of -1 means "not given", so the line keeps what it already has. Finally the document is
 * recalculated, a header discount is applied when one is given, and customer orders are fitted to
 * their gross total.
 */
using InsERT;
using NormeTor.PreEncjeERP;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace NormeTor
{
    public partial class DokumentyHelper
    {
    /// <summary>
    /// Expects a document object whose header is already prepared. kodywsubiekcie is built in step
    /// with preDokument.Produkty, so the second loop reads the code for product i at index i.
    /// </summary>
    private void DodajPozycje(InsERT.SuDokument dok, PreDokument preDokument)
        {
            // Threshold and factor for turning a rate given as a fraction into percent. For
            // example, 0.23 is below 1, so it becomes 0.23 * 100.
            decimal vat_min_bez_zmiany = 1;
            decimal vat_mnoznik = 100;

            //na wstępie ustawiam uwzględnienie vat
            if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.PA || preDokument.TypDokumentu == ETypDokumentu_HandloMag.PAi)
            {
                // Receipts are priced from gross amounts, so this is set before any line is added.
                dok.LiczonyOdCenBrutto = true;
            }
            //najpierw sprawdzam wszystkie towary
            List<int> kodywsubiekcie = new List<int>();
            InsERT.Towar tw = null;
            foreach (var poz in preDokument.Produkty)
            {
                if (poz != null)
                {
                    // The found article is needed only for its ID, so it is closed right after the
                    // ID is taken.
                    tw = NormeTor.Towary.Znajdz(poz.Towar);
                    if (tw != null)
                    {
                        //Subiekt znalazł towar
                        kodywsubiekcie.Add(tw.Identyfikator);
                        tw.Zamknij();
                    }
                    else if (NormeTor.Ustawienia.GdyNieRozpoznanoTowaru == EGdyNieRozpoznanoTowaru.DodajJakoUslJednorazowa)
                    {
                        // 0 marks a product that becomes a one-off service line instead of an
                        // article line.
                        kodywsubiekcie.Add(0);
                    }
                    else
                    {
                        // Under any other setting an unknown product stops the import here, before
                        // the document gets any line.
                        throw new SystemException("Subiekt nie wczytał potrzebnego towaru mimo, że przed próbą importu był w bazie subiekta.");
                    }
                }
                else
                {
                    // -1 keeps the list aligned with Produkty, and any such entry makes the check
                    // below throw.
                    kodywsubiekcie.Add(-1);
                }
            }

            //jeżeli lista jest pusta lub zawiera puste pozycje, dokument nie może zostać utworzony

            if (kodywsubiekcie.Count == 0 || kodywsubiekcie.Any(a => a < 0))
            {
                throw new Exception("Nie znaleziono pasujących kartotek do dokumentu");
            }

            InsERT.SuPozycje pozycje = dok.Pozycje;
            InsERT.SuPozycja pp = null;
            InsERT.SuPozycja pusta = null;
            // The line count taken before each add is compared after the line is filled, to detect
            // an extra line inserted next to it.
            int liczbaPozycjiPrzed = 0;
            string nazwaUslugi = "";


            for (int i = 0; i < preDokument.Produkty.Count; i++)
            {


                if (preDokument.Produkty[i] != null)
                {
                    liczbaPozycjiPrzed = pozycje.Liczba;
                    // Positive codes are article IDs and 0 selects a one-off service. -1 cannot
                    // reach this point, because such input has already thrown.
                    if (kodywsubiekcie[i] > 0)
                    {
                        //znaleziono towar podajemy na dokument jako towar
                        pp = (InsERT.SuPozycja)pozycje.Dodaj(kodywsubiekcie[i]);

                    }
                    else
                    {
                        //usługa jednorazowa

                        pp = (InsERT.SuPozycja)pozycje.DodajUslugeJednorazowa();
                        nazwaUslugi = preDokument.Produkty[i].Towar.Nazwa + "-" + preDokument.Produkty[i].Towar.Symbol;
                        // The name and symbol joined by a dash are cut to their first 50
                        // characters. For example, a 40-character name and a 12-character symbol
                        // give 53 characters, trimmed to 50.
                        nazwaUslugi = nazwaUslugi.Length > 50 ? nazwaUslugi.Substring(0, 50) : nazwaUslugi;
                        pp.UslJednNazwa = nazwaUslugi;
                    }

                    pp.IloscJm = preDokument.Produkty[i].Ilosc;
                    // VatId is written only when a numeric rate or a non-empty symbol is given.
                    // Otherwise the line's rate is not touched here.
                    if (preDokument.Produkty[i].Vat != null || ((preDokument.Produkty[i].VatSymbol != null) && (preDokument.Produkty[i].VatSymbol != "")))
                    {

                        StawkaVAT StVat = null;
                        //bug jeżeli gdzieś przypadkowo pojawi się vat jako mnożnik, to go zmieniam na procenty
                        if (preDokument.Produkty[i].Vat < vat_min_bez_zmiany)
                        {
                            // This overwrites Vat on the input product itself, so the lookup and
                            // the error message below see the percent value. A null Vat is
                            // skipped, because a lifted comparison with null is false.
                            preDokument.Produkty[i].Vat = preDokument.Produkty[i].Vat * vat_mnoznik;
                        }

                        if (preDokument.Produkty[i].Vat != null)
                        {
                            // Matches either the numeric rate or a symbol equal to the decimal's
                            // text form. The first match in the list wins.
                            StVat = NormeTor.StawkiVAT().Where(s => s.Stawka == preDokument.Produkty[i].Vat || s.Symbol == preDokument.Produkty[i].Vat.Value.ToString()).FirstOrDefault();
                        }
                        if (StVat == null && !string.IsNullOrEmpty(preDokument.Produkty[i].VatSymbol))
                        {
                            // A case-insensitive symbol match is tried only when no number was
                            // given or the numeric lookup found nothing.
                            StVat = NormeTor.StawkiVAT().Where(s => s.Symbol.ToLower() == preDokument.Produkty[i].VatSymbol.ToLower()).FirstOrDefault();
                        }
                        if (StVat != null)
                        {
                            pp.VatId = StVat.ID;
                        }
                        else
                        {
                            // No matching rate aborts the whole method, and lines added so far are
                            // not removed here.
                            throw new Exception("Nie można było dodać pozycji na dokument, ponieważ nie znaleziono w Subiekcie stawki VAT: " + preDokument.Produkty[i].Vat);
                        }
                    }
                    // A failure to set the unit is not fatal: it is logged as a warning and the
                    // line is filled on.
                    try
                    {
                        if (preDokument.Produkty[i].JM != null && preDokument.Produkty[i].JM != "")
                        {
                            pp.Jm = preDokument.Produkty[i].JM;
                        }
                    }
                    catch (Exception exc)
                    {
                        try
                        {
                            // The report call is guarded as well, so a failing log call cannot
                            // abort the import.
                            Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania jm " + preDokument.Produkty[i].JM + ": " + exc.Message, ERodzajInfo.Ostrzezenie));
                        }
                        catch { }
                    }

                    // For every price and value below, -1 means "not given", while 0 is a real
                    // value and is written.
                    if (preDokument.Produkty[i].CenaNettoPrzedRabatem > -1)
                    {
                        pp.CenaNettoPrzedRabatem = preDokument.Produkty[i].CenaNettoPrzedRabatem;
                    }
                    pp.RabatProcent = preDokument.Produkty[i].RabatProcent;
                    if (preDokument.Produkty[i].CenaNettoPoRabacie > -1)
                    {

                        // If the line's before-discount price is still 0, the after-discount price
                        // fills it too. For example, only 80 given yields 80 before and 80 after.
                        if (pp.CenaNettoPrzedRabatem == 0)
                        {
                            pp.CenaNettoPrzedRabatem = preDokument.Produkty[i].CenaNettoPoRabacie;
                        }
                        pp.CenaNettoPoRabacie = preDokument.Produkty[i].CenaNettoPoRabacie;
                    }


                    if (preDokument.Produkty[i].CenaBruttoPrzedRabatem > -1)
                    {
                        pp.CenaBruttoPrzedRabatem = preDokument.Produkty[i].CenaBruttoPrzedRabatem;
                    }
                    if (preDokument.Produkty[i].CenaBruttoPoRabacie > -1)
                    {
                        // The same fallback applies to gross prices.
                        if (pp.CenaBruttoPrzedRabatem == 0)
                        {
                            pp.CenaBruttoPrzedRabatem = preDokument.Produkty[i].CenaBruttoPoRabacie;
                        }
                        pp.CenaBruttoPoRabacie = preDokument.Produkty[i].CenaBruttoPoRabacie;
                    }

                    pp.Opis = preDokument.Produkty[i].OpisPozycji;

                    if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.FZ
                        || preDokument.TypDokumentu == ETypDokumentu_HandloMag.PZ
                        || preDokument.TypDokumentu == ETypDokumentu_HandloMag.PZv)
                    {
                        // The delivery code is copied only for the FZ, PZ and PZv types.
                        pp.KodDostawy = preDokument.Produkty[i].KodDostawy;
                    }


                    //nowa metoda - userzy podają i wartość netto i rabaty
                    if (preDokument.Produkty[i].WartoscCalejPozycjiNetto > -1)
                    {
                        //as net
                        pp.WartoscNettoPrzedRabatem = preDokument.Produkty[i].WartoscCalejPozycjiNetto;
                    }

                    if (preDokument.Produkty[i].WartoscCalejPozycjiNettoZRabatem > -1)
                    {
                        // Whole-line values follow the same rules as unit prices: -1 skips the
                        // value, and a 0 before-discount value is filled from the after-discount
                        // value.
                        if (pp.WartoscNettoPrzedRabatem == 0)
                        {
                            pp.WartoscNettoPrzedRabatem = preDokument.Produkty[i].WartoscCalejPozycjiNettoZRabatem;
                        }
                        pp.WartoscNettoPoRabacie = preDokument.Produkty[i].WartoscCalejPozycjiNettoZRabatem;

                    }
                    if (preDokument.Produkty[i].WartoscCalejPozycjiBrutto > -1)
                    {
                        pp.WartoscBruttoPrzedRabatem = preDokument.Produkty[i].WartoscCalejPozycjiBrutto;
                    }

                    if (preDokument.Produkty[i].WartoscCalejPozycjiBruttoZRabatem > -1)
                    {
                        if (pp.WartoscBruttoPrzedRabatem == 0)
                        {
                            pp.WartoscBruttoPrzedRabatem = preDokument.Produkty[i].WartoscCalejPozycjiBruttoZRabatem;
                        }
                        pp.WartoscBruttoPoRabacie = preDokument.Produkty[i].WartoscCalejPozycjiBruttoZRabatem;
                    }

                    // With a single product the header totals can be put on that one line.
                    if (preDokument.Produkty.Count == 1)
                    {
                        // && binds tighter than ||, so this holds when there is no transport
                        // service or both of its prices are 0.
                        if (Funkcje.CzyPusty(preDokument.UslugaTransportu) || preDokument.UslugaTransportuCenaNetto == 0 && preDokument.UslugaTransportuCenaBrutto == 0)
                        {
                            //wszytkie dane wstawiamy tylko jak nie ma usługi transportowej
                            if (preDokument.WartoscNetto > 0)
                            {
                                pp.WartoscNettoPoRabacie = preDokument.WartoscNetto; //to jest wartosc przed rabatem xml, a netto
                            }

                            if (preDokument.WartoscBrutto > 0)
                            {
                                pp.WartoscBruttoPoRabacie = preDokument.WartoscBrutto;
                            }


                            // The after-discount totals are applied after the plain ones, so they
                            // win when both are positive. For example, WartoscNetto 100 and
                            // WartoscPoRabacieNetto 90 leave 90 on the line.
                            if (preDokument.WartoscPoRabacieNetto > 0)
                            {
                                pp.WartoscNettoPoRabacie = preDokument.WartoscPoRabacieNetto;
                            }
                            if (preDokument.WartoscPoRabacieBrutto > 0)
                            {
                                pp.WartoscBruttoPoRabacie = preDokument.WartoscPoRabacieBrutto;
                            }
                        }
                    }
                    //gdy Subiekt dołączył do pozycji kolejną pozycję, wartości dzielę między obie
                    if (pozycje.Liczba > liczbaPozycjiPrzed + 1)
                    {
                        // Subiekt has inserted an extra position right after the one just added;
                        // it sits at index liczbaPozycjiPrzed + 1. It gets the same quantity, and every
                        // positive after-discount price and value is halved between it and pp.
                        // Example: net value 200 becomes 100 on each line. The extra line is
                        // filled first because pp's values are halved only after they are copied.
                        pusta = (InsERT.SuPozycja)pozycje[liczbaPozycjiPrzed + 1];
                        pusta.IloscJm = preDokument.Produkty[i].Ilosc;


                        if (pp.CenaNettoPoRabacie > 0)
                        {
                            pusta.CenaNettoPoRabacie = decimal.Divide(pp.CenaNettoPoRabacie, 2);
                        }
                        if (pp.CenaBruttoPoRabacie > 0)
                        {
                            pusta.CenaBruttoPoRabacie = decimal.Divide(pp.CenaBruttoPoRabacie, 2);
                        }
                        if (pp.WartoscNettoPoRabacie > 0)
                        {
                            pusta.WartoscNettoPoRabacie = decimal.Divide(pp.WartoscNettoPoRabacie, 2);
                        }
                        if (pp.WartoscBruttoPoRabacie > 0)
                        {
                            pusta.WartoscBruttoPoRabacie = decimal.Divide(pp.WartoscBruttoPoRabacie, 2);
                        }

                        // Swapping these blocks with the ones above would turn 200 into 100 on pp
                        // but 50 on the extra line.
                        if (pp.CenaNettoPoRabacie > 0)
                        {
                            pp.CenaNettoPoRabacie = decimal.Divide(pp.CenaNettoPoRabacie, 2);
                        }

                        if (pp.CenaBruttoPoRabacie > 0)
                        {
                            pp.CenaBruttoPoRabacie = decimal.Divide(pp.CenaBruttoPoRabacie, 2);
                        }

                        if (pp.WartoscNettoPoRabacie > 0)
                        {
                            pp.WartoscNettoPoRabacie = decimal.Divide(pp.WartoscNettoPoRabacie, 2);
                        }

                        if (pp.WartoscBruttoPoRabacie > 0)
                        {
                            pp.WartoscBruttoPoRabacie = decimal.Divide(pp.WartoscBruttoPoRabacie, 2);
                        }

                    }
                }
            }



            // Recalculation runs once, after every line and split is in place.
            dok.AutoPrzeliczanie = true;
            dok.Przelicz();

            //nawet tu jest zmiana zdania w stosunku do podanej wartości netto w subiekcie
            if (preDokument.Rabat > 0m)
            {
                // A zero or negative Rabat skips this step and leaves line prices as written
                // above.
                dok.RabatProcent = preDokument.Rabat;
                pozycje.PrzeliczWedlugRabatu();
            }

            //dla zamówień od klienta dopasowuję wartość dokumentu rabatem
            if (preDokument.TypDokumentu != null)
            {
                // With a null TypDokumentu no fitting to a total takes place.
                if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.ZK)
                {
                    try
                    {
                        // For customer orders, the document is adjusted by discount to reach the
                        // gross total. The after-discount total takes priority. A failure here
                        // leaves the order without the adjustment and is logged as a warning.
                        if (preDokument.WartoscBrutto > decimal.Zero && preDokument.WartoscPoRabacieBrutto <= decimal.Zero)
                        {
                            dok.NadajRabatDoWartosci(preDokument.WartoscBrutto);
                        }
                        else if (preDokument.WartoscPoRabacieBrutto > decimal.Zero)
                        {
                            // For example, WartoscBrutto 120 with WartoscPoRabacieBrutto 100 fits
                            // the order to 100, while 120 given alone fits it to 120.
                            dok.NadajRabatDoWartosci(preDokument.WartoscPoRabacieBrutto);
                        }
                    }
                    catch (Exception ex)
                    {
                        try { Worker.ReportProgress(-1, new WiadomoscLoga("Nie udało się dopasować wartości zamówienia rabatem: " + ex.Message, ERodzajInfo.Ostrzezenie)); } catch { }
                    }
                }
            }


        }//koniec DodajPozycje
    }
}
