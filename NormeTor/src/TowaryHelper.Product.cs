/*
 * Builds an outgoing Product record from one stock item read through TwManager, for a given item
 * id and two price indexes. The item is checked for existence first, which is the only path that
 * throws to the caller. It is then loaded, and its kind, texts, codes, dimensions, logistics data,
 * custom fields and features are copied onto the product. Optional values are copied only when
 * they are not DBNull, and VAT, supplier, manufacturer, group and country are resolved through
 * lookups. The purchase and sale net prices are filled last, and the loaded item is closed in the
 * finally block on every path after the check.
 */
using System;
using System.Linq;
using erpLinkerApiConn.Entities;
using InsERT;
using NormeTor.PreEncjeERP;

namespace NormeTor
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Returns the mapped product, or throws when the id does not exist. idxCenyZakupu of -1
        /// selects the card price; any other value, like idxCenySprzedazy, indexes towar.Ceny.
        /// Lookup failures leave single fields unset. Any other failure after loading returns
        /// whatever was built, without logging.
        /// </summary>
        public Product PobierzProduct(int idTwSGT, int idxCenyZakupu, int idxCenySprzedazy)
        {
            // Stays null until the item has loaded, so a failure inside Wczytaj makes the outer
            // catch return null.
            Product produkt = null;
            
            // The existence check sits outside the try, so a missing item reaches the caller as an
            // exception instead of being swallowed.
            if (TwManager.Istnieje(idTwSGT))
            {
                // Declared outside the try so the finally block can close the item even when an
                // exception escapes.
                Towar towar = null;
                TwCena cena = null;

                try
                {
                    towar = TwManager.Wczytaj(idTwSGT);

                    // Rodzaj values other than the four checked below leave Type at the Product
                    // default.
                    produkt = new Product();

                    // Typ
                    if (towar.Rodzaj == (int)TypTowaru.Towar)
                    {
                        produkt.Type = (int)ErpTypProductEnum.Product;
                    }
                    else if (towar.Rodzaj == (int)TypTowaru.UslugaBezEwidencji)
                    {
                        produkt.Type = (int)ErpTypProductEnum.Service;
                    }
                    else if (towar.Rodzaj == (int)TypTowaru.UslugaZEwidencja)
                    {
                        produkt.Type = (int)ErpTypProductEnum.ServiceWarehouse;
                    }
                    else if (towar.Rodzaj == (int)TypTowaru.Wersja)
                    {
                        produkt.Type = (int)ErpTypProductEnum.Version;
                    }

                    produkt.Reference = towar.Symbol;
                    produkt.Name = towar.Nazwa;

                    // Empty database columns arrive as DBNull; such fields are skipped and keep
                    // the Product default instead of being assigned DBNull.
                    if (!DBNull.Value.Equals(towar.Opis))
                    {
                        produkt.Description = towar.Opis;
                    }

                    if (!DBNull.Value.Equals(towar.Charakterystyka))
                    {
                        produkt.DescriptionHtml = towar.Charakterystyka;
                    }

                    if (!DBNull.Value.Equals(towar.PKWiU))
                    {
                        produkt.PKWiU = towar.PKWiU;
                    }

                    if (!DBNull.Value.Equals(towar.IntrastatKodWgCN))
                    {
                        produkt.CN = towar.IntrastatKodWgCN;
                    }

                    // First throws when no rate matches SprzedazVatId; the empty catch then leaves
                    // VatRate unset and mapping continues.
                    try
                    {
                        // VAT
                        StawkaVAT stawka = NormeTor.StawkiVAT().Where(s => s.ID == towar.SprzedazVatId).First();
                        produkt.VatRate = stawka.Stawka.ToString();
                    }
                    catch (Exception) { }

                    if (!DBNull.Value.Equals(towar.SWW))
                    {
                        produkt.SWW = towar.SWW;
                    }

                    if (!DBNull.Value.Equals(towar.OznaczenieJpkVat))
                    {
                        // The JPK VAT marking is translated to a GTU code by PobierzKodGTU rather
                        // than copied as is.
                        produkt.GTU = PobierzKodGTU(towar.OznaczenieJpkVat);
                    }



                    // Sprzedaż
                    if (!DBNull.Value.Equals(towar.SprzedazJm))
                    {
                        produkt.Unity = towar.SprzedazJm;
                    }

                    if (!DBNull.Value.Equals(towar.PLU))
                    {
                        produkt.PLU = towar.PLU;
                    }


                    // Kody kreskowe
                    if (!DBNull.Value.Equals(towar.KodyKreskowe.Podstawowy))
                    {
                        // EAN takes the primary code, while the loop below fills BarCode1 to
                        // BarCode10 from the collection on its own.
                        produkt.EAN = towar.KodyKreskowe.Podstawowy;
                    }
                    
                    TwKodyKreskowe kody = towar.KodyKreskowe;
                    // One-based position in the collection. The switch has no default, so codes
                    // past the tenth are dropped; with 12 codes, BarCode1 to BarCode10 get the
                    // first ten and the last two are ignored.
                    int i = 1;
                    foreach (TwKodKreskowy kod in kody)
                    {
                        switch (i)
                        {
                            case 1:
                                produkt.BarCode1 = kod.Kod;
                                break;
                            case 2:
                                produkt.BarCode2 = kod.Kod;
                                break;
                            case 3:
                                produkt.BarCode3 = kod.Kod;
                                break;
                            case 4:
                                produkt.BarCode4 = kod.Kod;
                                break;
                            case 5:
                                produkt.BarCode5 = kod.Kod;
                                break;
                            case 6:
                                produkt.BarCode6 = kod.Kod;
                                break;
                            case 7:
                                produkt.BarCode7 = kod.Kod;
                                break;
                            case 8:
                                produkt.BarCode8 = kod.Kod;
                                break;
                            case 9:
                                produkt.BarCode9 = kod.Kod;
                                break;
                            case 10:
                                produkt.BarCode10 = kod.Kod;
                                break;
                        }
                        i++;
                    }

                    // Rozmiar
                    if (!DBNull.Value.Equals(towar.Objetosc))
                    {
                        produkt.Volume = towar.Objetosc;
                    }

                    // Masa
                    if (!DBNull.Value.Equals(towar.Masa))
                    {
                        produkt.Weight = towar.Masa;
                    }

                    // Wysokość
                    if (!DBNull.Value.Equals(towar.Wysokosc))
                    {
                        produkt.Height = towar.Wysokosc;
                    }

                    // Szerokość
                    if (!DBNull.Value.Equals(towar.Szerokosc))
                    {
                        produkt.Width = towar.Szerokosc;
                    }

                    // Głębokość
                    if (!DBNull.Value.Equals(towar.Glebokosc))
                    {
                        produkt.Depth = towar.Glebokosc;
                    }


                    // Logistyka
                    if (!DBNull.Value.Equals(towar.StanMin))
                    {
                        produkt.StockMin = towar.StanMin;
                    }

                    // Kontrola terminu
                    if (!DBNull.Value.Equals(towar.KontrolaTerminu))
                    {
                        produkt.ExpiryDateControl = towar.KontrolaTerminu;
                    }

                    if (!DBNull.Value.Equals(towar.DniWaznosci))
                    {
                        produkt.ExpiryDays = towar.DniWaznosci;
                    }

                    // Symbol u dostawcy
                    if (!DBNull.Value.Equals(towar.SymbolUDostawcy))
                    {
                        produkt.SupplierReference = towar.SymbolUDostawcy;
                    }


                    // Dostawca
                    try
                    {
                        // Supplier resolves through the customer lookup; a null result, a failing
                        // call or a missing Symbol member on the dynamic object all leave Supplier
                        // unset.
                        dynamic Dostawca = NormeTor.Klienci.Pobierz(towar.DostawcaId);
                        if (Dostawca != null)
                        {
                            produkt.Supplier = Dostawca.Symbol;
                        }
                    } catch (Exception ) { }

                    

                    // Kod u producenta
                    if (!DBNull.Value.Equals(towar.KodUProducenta))
                    {
                        produkt.ManufacturerReference = towar.KodUProducenta;
                    }

                    
                    // Producent
                    try
                    {
                        // Same pattern as the supplier: ProducentId resolves through the customer
                        // lookup, and any failure leaves Manufacturer unset.
                        dynamic Producent = NormeTor.Klienci.Pobierz(towar.ProducentId);
                        if (Producent != null)
                        {
                            produkt.Manufacturer = Producent.Symbol;
                        }
                    }
                    catch (Exception ) { }


                    // Grupa
                    if (!DBNull.Value.Equals(towar.GrupaId))
                    {
                        // The group id is turned into a name by PobierzGrupe; the product carries
                        // the name, not the id.
                        produkt.GroupName = PobierzGrupe(towar.GrupaId);
                    }

                    // Pole 1
                    if (!DBNull.Value.Equals(towar.Pole1))
                    {
                        produkt.CustomField1 = towar.Pole1;
                    }

                    // Pole 2
                    if (!DBNull.Value.Equals(towar.Pole2))
                    {
                        produkt.CustomField2 = towar.Pole2;
                    }

                    // Pole 3
                    if (!DBNull.Value.Equals(towar.Pole3))
                    {
                        produkt.CustomField3 = towar.Pole3;
                    }

                    // Pole 4
                    if (!DBNull.Value.Equals(towar.Pole4))
                    {
                        produkt.CustomField4 = towar.Pole4;
                    }

                    // Pole 5
                    if (!DBNull.Value.Equals(towar.Pole5))
                    {
                        produkt.CustomField5 = towar.Pole5;
                    }

                    // Pole 6
                    if (!DBNull.Value.Equals(towar.Pole6))
                    {
                        produkt.CustomField6 = towar.Pole6;
                    }

                    // Pole 7
                    if (!DBNull.Value.Equals(towar.Pole7))
                    {
                        produkt.CustomField7 = towar.Pole7;
                    }

                    // Pole 8
                    if (!DBNull.Value.Equals(towar.Pole8))
                    {
                        produkt.CustomField8 = towar.Pole8;
                    }

                    // Cechy
                    TwCechy cechy = towar.Cechy;
                    // Reuses the barcode counter for features, with the same limit of ten slots;
                    // each feature id is turned into a value by PobierzCeche.
                    i = 1;
                    foreach (TwCecha cecha in cechy)
                    {
                        switch (i)
                        {
                            case 1:
                                produkt.Feature1 = PobierzCeche(cecha.Id);
                                break;
                            case 2:
                                produkt.Feature2 = PobierzCeche(cecha.Id);
                                break;
                            case 3:
                                produkt.Feature3 = PobierzCeche(cecha.Id);
                                break;
                            case 4:
                                produkt.Feature4 = PobierzCeche(cecha.Id);
                                break;
                            case 5:
                                produkt.Feature5 = PobierzCeche(cecha.Id);
                                break;
                            case 6:
                                produkt.Feature6 = PobierzCeche(cecha.Id);
                                break;
                            case 7:
                                produkt.Feature7 = PobierzCeche(cecha.Id);
                                break;
                            case 8:
                                produkt.Feature8 = PobierzCeche(cecha.Id);
                                break;
                            case 9:
                                produkt.Feature9 = PobierzCeche(cecha.Id);
                                break;
                            case 10:
                                produkt.Feature10 = PobierzCeche(cecha.Id);
                                break;
                        }
                        i++;
                    }


                    // WWW
                    if (!DBNull.Value.Equals(towar.WWW))
                    {
                        produkt.Www = towar.WWW;
                    }

                    // Uwagi
                    if (!DBNull.Value.Equals(towar.Uwagi))
                    {
                        produkt.Comments = towar.Uwagi;
                    }

                    // Kraj pochodzenia
                    if (!DBNull.Value.Equals(towar.IntrastatKrajPochodzeniaId))
                    {
                        // FirstOrDefault, unlike the VAT lookup, gives null for an unknown
                        // country, so no exception occurs and the code stays unset.
                        Panstwo kraj = NormeTor.Panstwa().Where(x => x.ID == towar.IntrastatKrajPochodzeniaId).FirstOrDefault();

                        if (kraj != null)
                        {
                            produkt.IntrastatCountryCode = kraj.KodUE;
                        }
                    }

                    // Akcyza
                    try
                    {
                        // Both excise values share one try: if reading PodlegaAkcyzie throws,
                        // ExcisePrice is skipped too; if KwotaAkcyzy throws, Excise is already
                        // set.
                        produkt.Excise = towar.PodlegaAkcyzie;
                        produkt.ExcisePrice = towar.KwotaAkcyzy;
                    } catch (Exception ) { }


                    // Cena zakupu
                    if (idxCenyZakupu == -1)
                    {
                        // The -1 sentinel selects the card price. For example, idxCenyZakupu = -1
                        // gives CenaKartotekowa, and 0 gives Ceny[0].Netto.
                        produkt.PriceBuy = towar.CenaKartotekowa;
                    }
                    else
                    {
                        try
                        {
                            // An index that Ceny cannot serve goes to the catch below, which only
                            // logs; PriceBuy stays unset and mapping continues.
                            cena = towar.Ceny[idxCenyZakupu];
                            produkt.PriceBuy = cena.Netto;
                        }
                        catch (Exception e)
                        {
                            // Logowanie błędu
                            if (Worker != null && Worker.IsBusy)
                            {
                                // The message travels as the progress user state with value -1.
                                // When Worker is null or not busy, the warning is dropped
                                // silently.
                                Worker.ReportProgress(-1, new WiadomoscLoga("Błąd przy pobieraniu ceny zakupu [" + towar.Symbol + "] " + towar.Nazwa + ": " + e.Message, ERodzajInfo.Ostrzezenie));
                            }
                        }
                    }

                    // Cena sprzedaży
                    try
                    {
                        // The sale price has no card price fallback; it is always indexed, so a
                        // value of -1 here fails and is only logged.
                        cena = towar.Ceny[idxCenySprzedazy];
                        produkt.PriceSell = cena.Netto;
                    }
                    catch (Exception e)
                    {
                        // Logowanie błędu
                        if (Worker != null && Worker.IsBusy)
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga("Błąd przy pobieraniu ceny sprzedaży [" + towar.Symbol + "] " + towar.Nazwa + ": " + e.Message, ERodzajInfo.Ostrzezenie));
                        }
                    }

                    // Returned from inside the try; the finally block still runs and closes the
                    // item before control leaves.
                    return produkt;

                } catch (Exception)
                {
                    // Reached when something outside the guarded lookups throws: the partially
                    // filled product is returned, or null if loading failed.
                    return produkt;
                } finally
                {
                    try {
                        // Wrapped on its own so a null towar, when loading failed, or an error
                        // while closing cannot replace the value being returned.
                        towar.Zamknij();
                    } catch { }

                    try {
                        // Drops the reference to the last price object read from the item.
                        cena = null;
                    } catch { }
                }


            } else
            {
                // Raised outside the try, so callers must handle a missing id themselves.
                throw new Exception("Towar o ID=" + idTwSGT + " nie istnieje w Subiekcie");
            }
        }
    }
}
