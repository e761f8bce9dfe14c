/*
 * Builds a Customer entity from one Kontrahent record, found by its numeric ID through KhManager.
 * It copies identity, contact, tax, consent, custom-field, feature, credit, payment and address
 * data from the loaded record. Group, industry, currency, feature, discount, payment-term, country
 * and province IDs are turned into names through helper methods and the NormeTor lookup lists.
 * Most sections sit in their own try block with an empty catch, so a property that fails to read
 * leaves its fields unset and the mapping carries on. The record is closed in a finally block
 * whether the mapping succeeded or not.
 */
using System;
using System.Linq;
using erpLinkerApiConn.Entities;
using InsERT;

namespace NormeTor
{
    public partial class KlienciHelper
    {
        /// <summary>
        /// Returns a new Customer for an ID that exists, and throws when KhManager reports no such
        /// ID. The outer catch swallows failures during loading or mapping. The caller may
        /// therefore get null, when loading failed before the Customer was created, or a partly
        /// filled Customer, when a step outside any inner try threw.
        /// </summary>
        public Customer PobierzCustomer(int idKhSGT)
        {
            // Stays null until the record loads, and is returned as null if Wczytaj throws.
            Customer customer = null;

            // The existence check runs before the try, so a missing ID reaches the caller as an
            // exception; it is the only failure here that is not swallowed.
            if(KhManager.Istnieje(idKhSGT))
            {
                // Declared outside the try so the finally block can close it.
                Kontrahent kh = null;
                try
                {
                    kh = KhManager.Wczytaj(idKhSGT);

                    // Created only after Wczytaj returns, so from here on a swallowed failure
                    // yields a partly filled object rather than null.
                    customer = new Customer();

                    customer.Signature = kh.Symbol;
                    customer.Name = kh.Nazwa;
                    customer.FullName = kh.NazwaPelna;



                    // First and last names are copied only for records flagged as a person; for
                    // other records these fields stay unset.
                    if (kh.Osoba)
                    {
                        customer.PersonFirstName = kh.OsobaImie;
                        customer.PersonLastName = kh.OsobaNazwisko;
                    }

                    customer.TaxId = kh.NIP;
                    customer.REGON = kh.REGON;
                    customer.Email = kh.Email;



                    try
                    {
                        // Each phone is tested against both conditions, so one number can fill
                        // both fields. If several phones match, the last one in the collection
                        // wins. Example: mobile A, then primary B, then mobile C gives PhoneMobile
                        // C and Phone B.
                        foreach (KhTelefon tel in kh.Telefony)
                        {
                            if (tel.Typ == TelefonTypEnum.gtaTelefonTypKomorkowy)
                            {
                                customer.PhoneMobile = tel.Numer;
                            }
                            if (tel.Podstawowy)
                            {
                                customer.Phone = tel.Numer;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //brak
                    }


                    // Group, industry and currency are stored as IDs, and each is resolved to a
                    // name only when the property is not DBNull. These checks have no inner try,
                    // so an exception here jumps to the outer catch and ends the mapping with only
                    // the fields set so far.
                    if (!DBNull.Value.Equals(kh.GrupaId))
                    {
                        customer.GroupName = PobierzNazweGrupy(kh.GrupaId);
                    }

                    if (!DBNull.Value.Equals(kh.BranzaId))
                    {
                        customer.Industry = PobierzNazweBranzy(kh.BranzaId);
                    }

                    if (!DBNull.Value.Equals(kh.Uwagi))
                    {
                        customer.Comments = kh.Uwagi;
                    }

                    if (!DBNull.Value.Equals(kh.DomyslnaWaluta))
                    {
                        customer.Currency = ZnajdzWalute(kh.DomyslnaWaluta);
                    }


                    // Each of the four default VAT transaction values is turned into text in its
                    // own try, so a failing read leaves only that field unset.
                    try
                    {
                        customer.TransVatSp = kh.DomyslnaTransVATSprzedaz.ToString();
                    }
                    catch
                    {

                    }

                    try
                    {
                        customer.TransVatSpFw = kh.DomyslnaTransVATSprzedazFW.ToString();
                    }
                    catch
                    {

                    }

                    try
                    {
                        customer.TransVatZak = kh.DomyslnaTransVATZakup.ToString();
                    }
                    catch
                    {

                    }

                    try
                    {
                        customer.TransVatZakFw = kh.DomyslnaTransVATZakupFW.ToString();
                    }
                    catch
                    {

                    }


                    try  // konto bankowe
                    {
                        // Only accounts flagged as primary are copied; if several are flagged, the
                        // last one in the collection wins.
                        foreach (KhRachunek bankAccount in kh.Rachunki)
                        {
                            if (bankAccount.Podstawowy)
                            {
                                customer.BankAccountName = bankAccount.Bank;
                                customer.BankAccountNumber = bankAccount.Numer;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //brak
                    }

                    // The three consent flags are read in separate try blocks so that one failing
                    // property does not skip the others.
                    try // zgody
                    {
                        customer.ConsentMarketing = kh.CrmZgodaMarketing;
                    } catch (Exception ex)
                    {
                        //brak
                    }


                    try
                    {
                        customer.ConsentEmail = kh.CrmZgodaEmail;
                    }
                    catch (Exception ex)
                    {
                        //brak
                    }

                    try
                    {
                        customer.ConsentGdpr = kh.CrmZgodaOsobowe;
                    }
                    catch (Exception ex)
                    {
                        //brak
                    }



                    // Custom fields 1 to 8 are copied only when not DBNull. Like the group checks,
                    // they have no inner try, so an exception ends the whole mapping.
                    if (!DBNull.Value.Equals(kh.Pole1))
                    {
                        customer.CustomField1 = kh.Pole1;
                    }


                    if (!DBNull.Value.Equals(kh.Pole2))
                    {
                        customer.CustomField2 = kh.Pole2;
                    }

                    if (!DBNull.Value.Equals(kh.Pole3))
                    {
                        customer.CustomField3 = kh.Pole3;
                    }


                    if (!DBNull.Value.Equals(kh.Pole4))
                    {
                        customer.CustomField4 = kh.Pole4;
                    }


                    if (!DBNull.Value.Equals(kh.Pole5))
                    {
                        customer.CustomField5 = kh.Pole5;
                    }

                    if (!DBNull.Value.Equals(kh.Pole6))
                    {
                        customer.CustomField6 = kh.Pole6;
                    }

                    if (!DBNull.Value.Equals(kh.Pole7))
                    {
                        customer.CustomField7 = kh.Pole7;
                    }

                    if (!DBNull.Value.Equals(kh.Pole8))
                    {
                        customer.CustomField8 = kh.Pole8;
                    }


                    try // cechy
                    {
                        // Counts positions in the feature collection, starting at 1, to choose the
                        // Feature slot. Example: with twelve features, positions 1 to 10 fill
                        // Feature1 to Feature10, and positions 11 and 12 match no case and are
                        // dropped. The whole loop shares one try, so if PobierzCeche throws at
                        // position 3, Feature3 onward stay unset.
                        int i = 1;
                        foreach (KhCecha cecha in kh.Cechy)
                        {
                            switch (i)
                            {
                                case 1:
                                    customer.Feature1 = PobierzCeche(cecha.Id);
                                    break;
                                case 2:
                                    customer.Feature2 = PobierzCeche(cecha.Id);
                                    break;
                                case 3:
                                    customer.Feature3 = PobierzCeche(cecha.Id);
                                    break;
                                case 4:
                                    customer.Feature4 = PobierzCeche(cecha.Id);
                                    break;
                                case 5:
                                    customer.Feature5 = PobierzCeche(cecha.Id);
                                    break;
                                case 6:
                                    customer.Feature6 = PobierzCeche(cecha.Id);
                                    break;
                                case 7:
                                    customer.Feature7 = PobierzCeche(cecha.Id);
                                    break;
                                case 8:
                                    customer.Feature8 = PobierzCeche(cecha.Id);
                                    break;
                                case 9:
                                    customer.Feature9 = PobierzCeche(cecha.Id);
                                    break;
                                case 10:
                                    customer.Feature10 = PobierzCeche(cecha.Id);
                                    break;
                            }
                            // Incremented after every feature, including those past the tenth.
                            i += 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        //brak
                    }

                    try
                    {
                        // The sales discount ID is turned into a name by PobierzRabat only when it
                        // is present.
                        if (!DBNull.Value.Equals(kh.RabatPrzySprzedazyId))
                        {
                            customer.DiscountName = PobierzRabat(kh.RabatPrzySprzedazyId);
                        }
                    }
                    catch (Exception ex)
                    {

                    }

                    // All trade credit fields share one try. A failure part way leaves the fields
                    // after it unset, while the ones before it keep their values.
                    try
                    {
                        customer.TradeCredit = kh.KredytKupiecki;
                        customer.TradeCreditDefault = kh.KredytKupieckiProcent;



                        if (!DBNull.Value.Equals(kh.KredytKupieckiTerminId))
                        {
                            // The payment term is stored as an ID into NormeTor.FormyPlatnosci.
                            // The matching entry's Termin becomes the day count, and when no entry
                            // matches, TradeCreditDays stays unset.
                            var forma = NormeTor.FormyPlatnosci().FirstOrDefault(x => x.ID == kh.KredytKupieckiTerminId);
                            if (forma != null) customer.TradeCreditDays = forma.Termin;
                        }


                        customer.TradeCreditMaxDaysLate = kh.KredytMaksLiczbaDniSpoznienia;
                        customer.TradeCreditMaxDocPrice = kh.KredytMaksWartoscDokumentu;
                        customer.TradeCreditMaxDocs = kh.KredytMaksLiczbaDokumentow;
                        customer.TradeCreditMaxWholePrice = kh.KredytMaksWartosc;
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }

                    // The default percentages for cash, card, instalment loan and bank transfer
                    // are each read in their own try, so they fail independently.
                    try
                    {
                        customer.CashDefault = kh.GotowkaProcent;
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }



                    try
                    {
                        customer.CreditCardDefault = kh.KartaPlatniczaProcent;
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }

                    try
                    {
                        customer.LoanDefault = kh.KredytRatalnyProcent;
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }

                    try
                    {
                        customer.PaidByBankTransferDefault = kh.PrzelewProcent;
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }



                    // Main address: each part is copied when not DBNull. Country and province IDs
                    // are mapped to names through the NormeTor.Panstwa and NormeTor.Wojewodztwa
                    // lists, and an ID with no match leaves the name unset. One try covers the
                    // whole block, so an exception skips the parts after it.
                    try
                    {
                        if (!DBNull.Value.Equals(kh.KodPocztowy))
                        {
                            customer.PostCode = kh.KodPocztowy;
                        }

                        if (!DBNull.Value.Equals(kh.Ulica))
                        {
                            customer.Street = kh.Ulica;
                        }

                        if (!DBNull.Value.Equals(kh.NrDomu))
                        {
                            customer.HouseNumber = kh.NrDomu;
                        }

                        if (!DBNull.Value.Equals(kh.NrLokalu))
                        {
                            customer.ApartmentNumber = kh.NrLokalu;
                        }

                        if (!DBNull.Value.Equals(kh.Miejscowosc))
                        {
                            customer.City = kh.Miejscowosc;
                        }

                        if (!DBNull.Value.Equals(kh.Panstwo))
                        {
                            var panstwo = NormeTor.Panstwa().FirstOrDefault(x => x.ID == kh.Panstwo);
                            if (panstwo != null) customer.Country = panstwo.Nazwa;
                        }

                        if (!DBNull.Value.Equals(kh.Wojewodztwo))
                        {
                            var wojewodztwo = NormeTor.Wojewodztwa().FirstOrDefault(x => x.ID == kh.Wojewodztwo);
                            if (wojewodztwo != null) customer.Province = wojewodztwo.Nazwa;
                        }
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }



                    // The correspondence address comes from the Crm-prefixed properties, with the
                    // same DBNull checks and country and province lookups as the main address.
                    try
                    {
                        if (!DBNull.Value.Equals(kh.CrmKodPocztowy))
                        {
                            customer.Address_CorrespPostCode = kh.CrmKodPocztowy;
                        }

                        if (!DBNull.Value.Equals(kh.CrmUlica))
                        {
                            customer.Address_CorrespStreet = kh.CrmUlica;
                        }

                        if (!DBNull.Value.Equals(kh.CrmNrDomu))
                        {
                            customer.Address_CorrespHouseNumber = kh.CrmNrDomu;
                        }

                        if (!DBNull.Value.Equals(kh.CrmNrLokalu))
                        {
                            customer.Address_CorrespApartmentNumber = kh.CrmNrLokalu;
                        }

                        if (!DBNull.Value.Equals(kh.CrmMiejscowosc))
                        {
                            customer.Address_CorrespCity = kh.CrmMiejscowosc;
                        }

                        if (!DBNull.Value.Equals(kh.CrmPanstwo))
                        {
                            var panstwo = NormeTor.Panstwa().FirstOrDefault(x => x.ID == kh.CrmPanstwo);
                            if (panstwo != null) customer.Address_CorrespCountry = panstwo.Nazwa;
                        }

                        if (!DBNull.Value.Equals(kh.CrmWojewodztwo))
                        {
                            var wojewodztwo = NormeTor.Wojewodztwa().FirstOrDefault(x => x.ID == kh.CrmWojewodztwo);
                            if (wojewodztwo != null) customer.Address_CorrespProvince = wojewodztwo.Nazwa;
                        }
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }



                    // The delivery address comes from the AdrDost-prefixed properties, mapped the
                    // same way as the main address, with its own try.
                    try
                    {
                        if (!DBNull.Value.Equals(kh.AdrDostKodPocztowy))
                        {
                            customer.Address_DeliveryPostCode = kh.AdrDostKodPocztowy;
                        }

                        if (!DBNull.Value.Equals(kh.AdrDostUlica))
                        {
                            customer.Address_DeliveryStreet = kh.AdrDostUlica;
                        }

                        if (!DBNull.Value.Equals(kh.AdrDostNrDomu))
                        {
                            customer.Address_DeliveryHouseNumber = kh.AdrDostNrDomu;
                        }

                        if (!DBNull.Value.Equals(kh.AdrDostNrLokalu))
                        {
                            customer.Address_DeliveryApartmentNumber = kh.AdrDostNrLokalu;
                        }

                        if (!DBNull.Value.Equals(kh.AdrDostMiejscowosc))
                        {
                            customer.Address_DeliveryCity = kh.AdrDostMiejscowosc;
                        }

                        if (!DBNull.Value.Equals(kh.AdrDostPanstwo))
                        {
                            var panstwo = NormeTor.Panstwa().FirstOrDefault(x => x.ID == kh.AdrDostPanstwo);
                            if (panstwo != null) customer.Address_DeliveryCountry = panstwo.Nazwa;
                        }

                        if (!DBNull.Value.Equals(kh.AdrDostWojewodztwo))
                        {
                            var wojewodztwo = NormeTor.Wojewodztwa().FirstOrDefault(x => x.ID == kh.AdrDostWojewodztwo);
                            if (wojewodztwo != null) customer.Address_DeliveryProvince = wojewodztwo.Nazwa;
                        }
                    }
                    catch (Exception ex)
                    {
                        // brak
                    }
                }
                catch (Exception ex)
                {
                    // nie znaleziono kontrahenta
                }
                finally
                {
                    // Runs after both success and swallowed failure. When Wczytaj threw, kh is
                    // still null, and the exception from this call is absorbed by the empty catch.
                    try { kh.Zamknij(); } catch { }
                }
            }
            else
            {
                // Thrown outside the try, so it reaches the caller; the message contains the
                // requested ID.
                throw new Exception("Kontrahent o ID="+ idKhSGT.ToString() + " nie istnieje w Subiekcie");
            }

            // Null here means loading failed. A non-null result may still lack fields whose reads
            // failed.
            return customer;
        }
    }
}
