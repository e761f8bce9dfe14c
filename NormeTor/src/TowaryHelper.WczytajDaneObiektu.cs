/*
 * Fills an InsERT Towar from an imported PreTowar record. WczytajDaneObiektu copies the name, the
 * VAT rate, descriptions, group, supplier, producer, codes and dimensions, then custom fields,
 * extra units, extra barcodes and features. UstawCenyTowaru separately writes the card price and
 * the price-list net prices. When a group, feature or contractor lookup misses, a helper creates
 * the record and the lookup runs again. Failures are handled field by field: some are ignored
 * silently, and others become warnings sent through Worker.ReportProgress with -1 while the worker
 * is busy, so the item is filled as far as the input allows.
 */
using InsERT;
using NormeTor.PreEncjeERP;
using System;
using System.Linq;

namespace NormeTor
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Fills every field of tw that preTw provides and leaves the others unchanged. The order
        /// matters: the VAT rate is set twice, and a failure inside the outer try skips only the
        /// steps after it in that block.
        /// </summary>
        private void WczytajDaneObiektu(Towar tw, PreTowar preTw)
        {
            // The name is set outside every try, so an exception here goes straight to the caller.
            // Every later step sits inside some try.
            tw.Nazwa = preTw.Nazwa;

            // The outer try covers the VAT rate through the dimensions. An exception that no inner
            // handler catches, such as the rethrow from the VAT block or a rejected base unit,
            // skips the rest of this block. The custom fields, units, barcodes and features after
            // it still run.
            try
            {
                #region VAT
                // This inner catch only adds a prefix to the message and throws again, so a rate
                // that is missing or can't be read always ends in the outer catch.
                try
                {

                    // The input text is cleaned by CzyscDlaDecimal and then parsed with the
                    // one-argument TryParse, which uses the current culture. Text that fails to
                    // parse goes to the symbol-only match in the else branch.
                    if (decimal.TryParse(PreEncjeERP.Funkcje.CzyscDlaDecimal(preTw.Vat), out decimal vatStawka))
                    {
                        // A value below 1 is read as a fraction and turned into a percentage: 0.23
                        // becomes 23 and 0.08 becomes 8. The value 0 stays 0, and values of 1 or
                        // more, such as 23, are kept as given.
                        if (vatStawka < 1)
                        {
                            vatStawka *= 100;
                        }
                        // A rate matches by numeric value, by its symbol equal to the parsed
                        // number's text, or by its symbol equal to the raw input ignoring case.
                        var stawkaVAT = NormeTor.StawkiVAT().Where(s => s.Stawka == vatStawka || s.Symbol == vatStawka.ToString() || s.Symbol.ToLower() == preTw.Vat.ToLower()).FirstOrDefault();
                        // FirstOrDefault gives null when no rate meets any of the three
                        // conditions. The throw that follows carries the raw input text.
                        if (stawkaVAT != null)
                        {
                            tw.SprzedazVatId = stawkaVAT.ID;
                        }
                        else
                        {
                            throw new Exception("Nie znaleziono w Subiekcie stawki VAT: " + preTw.Vat);
                        }
                    }
                    else
                    {
                        // Text that is not a number, such as "zw", matches a rate by its symbol alone.
                        var stawkaVAT = NormeTor.StawkiVAT().Where(s => string.Equals(s.Symbol, preTw.Vat, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        // An unknown symbol throws here, and the outer catch turns it into a
                        // warning for the whole item.
                        if (stawkaVAT == null)
                            throw new Exception("Nie udało się odczytać wartości stawki VAT: " + preTw.Vat);
                        tw.SprzedazVatId = stawkaVAT.ID;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Błąd podczas ustawiania stawki VAT: " + ex.Message);
                }
                #endregion
                // Optional text fields are copied only when they hold non-blank text, so empty
                // input keeps whatever the Towar already had.
                if (!string.IsNullOrWhiteSpace(preTw.Opis))
                {
                    tw.Opis = preTw.Opis;
                }
                if (!string.IsNullOrWhiteSpace(preTw.AdresWWW))
                {
                    tw.WWW = preTw.AdresWWW;
                }
                if (!string.IsNullOrWhiteSpace(preTw.OpisPelny))
                {
                    tw.Charakterystyka = preTw.OpisPelny;
                }
                if (!string.IsNullOrWhiteSpace(preTw.Uwagi))
                {
                    tw.Uwagi = preTw.Uwagi;
                }
                if (!string.IsNullOrWhiteSpace(preTw.Grupa))
                {
                    try
                    {
                        // A group id below 1 means the group was not found. The group is then
                        // created by name and looked up once more. If the id is still not
                        // positive, the throw is caught just below and reported as a warning, and
                        // GrupaId stays unchanged.
                        int idGrupy = this.PobierzIdGrupy(preTw.Grupa);
                        if (idGrupy < 1)
                        {
                            this.DodajGrupe(preTw.Grupa);
                            idGrupy = this.PobierzIdGrupy(preTw.Grupa);
                        }
                        if (idGrupy > 0)
                        {
                            tw.GrupaId = idGrupy;
                        }
                        else
                        {
                            throw new Exception("Nie udało się poprawnie dodać grupy " + preTw.Grupa);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Warnings reach the log only while Worker is set and busy. Otherwise the
                        // failure is dropped without a trace.
                        if (Worker != null && Worker.IsBusy)
                        {
                            Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Błąd podczas przypisywania grupy towarowej \"" + preTw.Grupa + "\" do " + preTw.Symbol + " " + preTw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                        }
                    }
                }

                // This flag comes from the settings on every call and ignores the input record.
                tw.DoSklepuInternetowego = NormeTor.Ustawienia.Towary_UstawZnacznikDoSklepu;

                // This block and the single-field blocks after it ignore any exception without a
                // warning, so a rejected value just leaves the field as it was.
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.PKWiU))
                    {
                        tw.PKWiU = preTw.PKWiU;
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    tw.KontrolaTerminu = preTw.KontrolaTerminuWaznosci;
                }
                catch (Exception)
                {

                }
                try
                {
                    tw.StanMin = preTw.StanMin;
                }
                catch (Exception)
                {

                }
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.SWW))
                    {
                        tw.SWW = preTw.SWW;
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    // The excise flag is copied first, and the excise amount is written only when
                    // the flag ends up true.
                    tw.PodlegaAkcyzie = preTw.PodlegaAkcyzie;
                    if (tw.PodlegaAkcyzie)
                    {
                        tw.PodlegaAkcyzie = true;
                        tw.KwotaAkcyzy = preTw.AkcyzaCena;
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    // int.Parse throws on text that is not a whole number, such as "12A", and on
                    // values outside the int range. The empty catch then leaves PLU unchanged.
                    if (!string.IsNullOrWhiteSpace(preTw.PLU))
                    {
                        tw.PLU = int.Parse(preTw.PLU);
                    }
                }
                catch (Exception)
                {

                }
                // The supplier and producer codes have no try of their own, so a rejected value
                // jumps to the outer catch and skips everything after it in that block.
                if (!string.IsNullOrWhiteSpace(preTw.SymbolDostawcy))
                {
                    tw.SymbolUDostawcy = preTw.SymbolDostawcy;
                }
                if (!string.IsNullOrWhiteSpace(preTw.SymbolProducenta))
                {
                    tw.KodUProducenta = preTw.SymbolProducenta;
                }
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.NazwaDostawcy))
                    {
                        // The supplier text is resolved in three steps: first as a contractor
                        // symbol, then as a contractor name, and last by creating a simple
                        // contractor from it. A result below 1 counts as not found at each step,
                        // and DostawcaId is set only for a positive id.
                        int idDostawcy = this.ZnajdzKhWgSymbolu(preTw.NazwaDostawcy);
                        if (idDostawcy < 1)
                        {
                            idDostawcy = this.ZnajdzKhWgNazwy(preTw.NazwaDostawcy);
                        }
                        if (idDostawcy < 1)
                        {
                            idDostawcy = this.DodajPodmiotProsty(preTw.NazwaDostawcy);
                        }
                        if (idDostawcy > 0)
                        {
                            tw.DostawcaId = idDostawcy;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać dostawcy \"" + preTw.NazwaDostawcy + "\" do towaru " + preTw.Symbol + " " + preTw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.NazwaProducenta))
                    {
                        // The producer is resolved in the same three steps as the supplier. Its
                        // failure is reported on its own and does not undo the DostawcaId already
                        // set.
                        int idProducenta = this.ZnajdzKhWgSymbolu(preTw.NazwaProducenta);
                        if (idProducenta < 1)
                        {
                            idProducenta = this.ZnajdzKhWgNazwy(preTw.NazwaProducenta);
                        }
                        if (idProducenta < 1)
                        {
                            idProducenta = this.DodajPodmiotProsty(preTw.NazwaProducenta);
                        }
                        if (idProducenta > 0)
                        {
                            tw.ProducentId = idProducenta;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać producenta \"" + preTw.NazwaProducenta + "\" do towaru " + preTw.Symbol + " " + preTw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }

                // Runs after the VAT region, so for a numeric rate the VAT id set there is
                // overwritten with this one; a rate given by a symbol such as "zw" keeps the id
                // the VAT region found. The earlier block still matters because its throw jumps to
                // the outer catch and skips everything up to here.
                if (decimal.TryParse(PreEncjeERP.Funkcje.CzyscDlaDecimal(preTw.Vat), out _))
                    tw.SprzedazVatId = PobierzIdVAT((int)preTw.PobierzWartoscVAT());
                // The base unit has no try of its own, so a rejected JM ends in the outer catch.
                // The barcode, CN code, GTU code and dimensions after it are then skipped.
                tw.Miary.Podstawowa = preTw.JM;
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.KodKreskowy))
                    {
                        // Only the primary barcode is set here. Further codes are added later from
                        // KodyKreskoweDodatkowe, after being checked against the codes already on
                        // the item.
                        tw.KodyKreskowe.Podstawowy = preTw.KodKreskowy;
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać kodu kreskowego do towaru " + preTw.Symbol + " " + preTw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }

                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.KodCN))
                    {
                        tw.IntrastatKodWgCN = preTw.KodCN;
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać kodu CN do towaru " + preTw.Symbol + " " + preTw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.KodGTU))
                    {
                        // A null result from ZnajdzGTU means the text matched no JPK VAT marking.
                        // The throw below is caught at once and logged, and OznaczenieJpkVat stays
                        // unchanged.
                        var kodGTU = ZnajdzGTU(preTw.KodGTU);
                        if (kodGTU != null)
                        {
                            tw.OznaczenieJpkVat = (OznaczenieTowJpkVatEnum)kodGTU;
                        }
                        else
                        {
                            throw new Exception("Ostrzeżenie: Nie udało się dodać kodu GTU do towaru " + preTw.Symbol + " " + preTw.Nazwa + ": Nie znaleziono takiego oznaczenia JPK VAT: \"" + preTw.KodGTU + "\"");
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać kodu GTU do towaru " + preTw.Symbol + " " + preTw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
                try
                {
                    // Only positive dimensions are copied, so 0 or a negative value means the
                    // dimension was not given. Dlugosc is written to Glebokosc. One try covers all
                    // five values, so an exception on one silently skips the ones after it.
                    if (preTw.Objetosc > 0)
                    {
                        tw.Objetosc = preTw.Objetosc;
                    }
                    if (preTw.Szerokosc > 0)
                    {
                        tw.Szerokosc = preTw.Szerokosc;
                    }
                    if (preTw.Wysokosc > 0)
                    {
                        tw.Wysokosc = preTw.Wysokosc;
                    }
                    if (preTw.Dlugosc > 0)
                    {
                        tw.Glebokosc = preTw.Dlugosc;
                    }
                    if (preTw.Waga > 0)
                    {
                        tw.Masa = preTw.Waga;
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                // The outer catch ends only the block above. The method goes on to the custom
                // fields and the lists below, so one bad value still leaves a partly filled item.
                if (Worker != null && Worker.IsBusy)
                {
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać wszystkich informacji o towarze " + preTw.Symbol + " " + preTw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            #region Pola własne
            // The eight custom fields share one try, so a failure on one field skips the fields
            // after it. Blank values leave the existing field content in place.
            try
            {
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne1))
                {
                    tw.Pole1 = preTw.PoleWlasne1;
                }
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne2))
                {
                    tw.Pole2 = preTw.PoleWlasne2;
                }
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne3))
                {
                    tw.Pole3 = preTw.PoleWlasne3;
                }
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne4))
                {
                    tw.Pole4 = preTw.PoleWlasne4;
                }
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne5))
                {
                    tw.Pole5 = preTw.PoleWlasne5;
                }
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne6))
                {
                    tw.Pole6 = preTw.PoleWlasne6;
                }
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne7))
                {
                    tw.Pole7 = preTw.PoleWlasne7;
                }
                if (!string.IsNullOrWhiteSpace(preTw.PoleWlasne8))
                {
                    tw.Pole8 = preTw.PoleWlasne8;
                }
            }
            catch (Exception ex)
            {
                if (Worker != null && Worker.IsBusy)
                {
                    Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać pól własnych do towaru: " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
            }
            #endregion
            #region Jednostki dodatkowe
            // Each extra unit has its own try, so a bad entry is reported with its code and the
            // loop moves on to the next one.
            for (int i = 0; i < preTw.DodatkoweJm.Count; i++)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.DodatkoweJm[i].DodJm))
                    {
                        bool czyIstniejeJm = false;
                        // Miary is indexed from 1 to Liczba inclusive. The loop has no break, so
                        // every unit with the matching code receives the conversion factor and the
                        // comparison flag.
                        for (int k = 1; k <= tw.Miary.Liczba; k++)
                        {
                            // An existing unit with the same code, compared case-sensitively, is
                            // updated in place, and a new one is added only when there is no
                            // match.
                            if (tw.Miary[k].Kod == preTw.DodatkoweJm[i].DodJm)
                            {
                                tw.Miary[k].Przelicznik = preTw.DodatkoweJm[i].Przelicznik;
                                tw.Miary[k].JednostkaPorownawcza = preTw.DodatkoweJm[i].CzyPorownawcza;
                                czyIstniejeJm = true;
                            }
                        }
                        // A unit that is not on the item yet is created from its code, and its
                        // factor and comparison flag are then set on the returned object.
                        if (!czyIstniejeJm)
                        {
                            TwJm nowaJM = tw.Miary.Dodaj(preTw.DodatkoweJm[i].DodJm);
                            nowaJM.Przelicznik = preTw.DodatkoweJm[i].Przelicznik;
                            nowaJM.JednostkaPorownawcza = preTw.DodatkoweJm[i].CzyPorownawcza;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać jednostki dodatkowej \"" + preTw.DodatkoweJm[i].DodJm + "\": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
            }
            #endregion
            #region Kody Kreskowe Dodatkowe
            // Each non-blank extra barcode is compared, exactly and case-sensitively, with every
            // code on the item from 1 to Liczba. It is added only when no match is found, so
            // importing the same item again does not add the codes twice.
            for (int i = 0; i < preTw.KodyKreskoweDodatkowe.Count; i++)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.KodyKreskoweDodatkowe[i]))
                    {
                        bool istnieje = false;

                        for (int k = 1; k <= tw.KodyKreskowe.Liczba; k++)
                        {
                            var kk = (TwKodKreskowy)tw.KodyKreskowe[k];
                            if (kk.Kod == preTw.KodyKreskoweDodatkowe[i])
                            {
                                istnieje = true;
                            }
                        }

                        if (!istnieje)
                        {
                            tw.KodyKreskowe.Dodaj(preTw.KodyKreskoweDodatkowe[i]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać dodatkowego kodu kreskowego \"" + preTw.KodyKreskoweDodatkowe[i] + "\": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
            }
            #endregion
            #region Cechy
            // Each feature name is turned into an id, and the feature is created when the first
            // lookup gives a value below 1. A failure is reported with the feature name, and the
            // loop goes on.
            for (int i = 0; i < preTw.Cechy.Count; i++)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(preTw.Cechy[i]))
                    {
                        int idCechy = this.PobierzIdCechy(preTw.Cechy[i]);
                        if (idCechy < 1)
                        {
                            this.DodajCeche(preTw.Cechy[i]);
                        }
                        // The lookup runs again even when the first one succeeded, so a newly
                        // created feature is found here. If the id is still not positive, the
                        // feature is skipped without a warning.
                        idCechy = this.PobierzIdCechy(preTw.Cechy[i]);
                        if (idCechy > 0)
                        {
                            bool istnieje = false;
                            // The feature is linked to the item only when no feature already on it
                            // has the same id. Features on the item that are not in the input stay
                            // in place.
                            for (int k = 1; k <= tw.Cechy.Liczba; k++)
                            {
                                var cecha = (TwCecha)tw.Cechy[k];
                                if (cecha.Id == idCechy)
                                {
                                    istnieje = true;
                                }
                            }
                            if (!istnieje)
                            {
                                tw.Cechy.Dodaj(idCechy);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                    {
                        Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Ostrzeżenie: Nie udało się dodać cechy \"" + preTw.Cechy[i] + "\": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Writes the cost and sale net prices from preTw. Only positive prices are written, so 0
        /// or a negative value leaves the existing price. The purchase price level from the
        /// settings decides where the cost price goes.
        /// </summary>
        public void UstawCenyTowaru(Towar tw, PreTowar preTw)
        {
            // The price lists are needed only in the branch that spreads the cost price across
            // them using their markups.
            var cenniki = this.NormeTor.PobierzCenniki(false);
            if (this.NormeTor.Ustawienia.PoziomCenZakupu != null)
            {
                // When the purchase level's Numer is negative and the cost is positive, the cost
                // goes into CenaKartotekowa. Each price list then gets that cost times (1 + Narzut
                // / 100), so Narzut is used as a percentage markup on the cost.
                if (this.NormeTor.Ustawienia.PoziomCenZakupu.Numer < 0 && preTw.CenaKartotekowaNetto > 0)
                {
                    tw.CenaKartotekowa = preTw.CenaKartotekowaNetto;
                    foreach (var cennik in cenniki)
                    {
                        // Price lists marked StalaCena keep their own price and are not
                        // recalculated from the cost.
                        if (!cennik.StalaCena && preTw.CenaKartotekowaNetto > 0)
                        {
                            tw.Ceny[cennik.Numer].Netto = preTw.CenaKartotekowaNetto * (1 + (cennik.Narzut / 100));
                        }
                    }

                }
                else
                {
                    // A Numer of 0 or more writes the cost straight into that price list, and no
                    // markups are applied. A negative Numer with a cost of 0 or less also comes
                    // here, and the check below then writes nothing.
                    if (preTw.CenaKartotekowaNetto > 0)
                    {
                        tw.Ceny[this.NormeTor.Ustawienia.PoziomCenZakupu.Numer].Netto = preTw.CenaKartotekowaNetto;
                    }
                }
            }
            // The sale price is written last and does not depend on PoziomCenZakupu. If the sale
            // level is one of the lists just recalculated, CenaNetto replaces the price from the
            // markup.
            if (preTw.CenaNetto > 0)
            {
                tw.Ceny[this.NormeTor.Ustawienia.PoziomCenSprzedazy.Numer].Netto = preTw.CenaNetto;
            }
        }
    }
}
