/*
 * Builds a PreTowar record from an item loaded by ID through TwManager: kind, symbol, names,
 * prices, codes and VAT rate. Failed price or VAT lookups are logged as warnings and leave those
 * fields unset, so a partial record is still returned; an unknown ID throws instead.
 */
using System;
using System.Linq;

namespace NormeTor
{
    public partial class TowaryHelper
    {
        /// <param name="idTwSGT">ID towaru w subiekcie</param>
        public PreEncjeERP.PreTowar PobierzPodstawowe(int idTwSGT)
        {
            // An ID rejected here is never loaded; it falls to the else branch and throws with the
            // ID in the message.
            if (TwManager.Istnieje(idTwSGT))
            {
                InsERT.Towar tw = TwManager.Wczytaj(idTwSGT);
                PreEncjeERP.PreTowar pt = null;

                // Rodzaj codes 1, 2, 4 and 8 map to the four kinds; any other code gets
                // PreTowar's default kind.
                if (tw.Rodzaj == 1)
                    pt = new PreEncjeERP.PreTowar(PreEncjeERP.PreTowar.ERodzajTowaru.Towar);
                else if (tw.Rodzaj == 2)
                    pt = new PreEncjeERP.PreTowar(PreEncjeERP.PreTowar.ERodzajTowaru.Usluga);
                else if (tw.Rodzaj == 4)
                    pt = new PreEncjeERP.PreTowar(PreEncjeERP.PreTowar.ERodzajTowaru.Opakowanie);
                else if (tw.Rodzaj == 8)
                    pt = new PreEncjeERP.PreTowar(PreEncjeERP.PreTowar.ERodzajTowaru.Komplet);
                else
                    pt = new PreEncjeERP.PreTowar();

                // When items are recognised by supplier symbol, that symbol becomes Symbol, with a
                // database null turned into an empty string.
                if (NormeTor.Ustawienia.RozpoznajTwPo_GT == ERozpoznajTowarWg.SymbolDostawcy)
                    pt.Symbol = DBNull.Value.Equals(tw.SymbolUDostawcy) ? "" : tw.SymbolUDostawcy;
                else
                    pt.Symbol = tw.Symbol;

                pt.Nazwa = tw.Nazwa;
                pt.Opis = tw.Opis;
                pt.JM = tw.SprzedazJm;
                pt.CenaKartotekowaNetto = tw.CenaKartotekowa;
                try
                {
                    // The sale price comes from the price level number held in Ustawienia, while
                    // CenaKartotekowaNetto above is filled whether or not this read succeeds.
                    InsERT.TwCena c = tw.Ceny.Wczytaj(NormeTor.Ustawienia.PoziomCenSprzedazy.Numer);
                    pt.CenaNetto = c.Netto;
                }
                catch (Exception ex)
                {
                    // With no busy Worker the failure is dropped silently and CenaNetto keeps its
                    // default.
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, 
                            new PreEncjeERP.WiadomoscLoga("Błąd przy pobieraniu ceny sprzedaży [" +
                            tw.Symbol + "] " + tw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
                // Database nulls are skipped, so these fields keep PreTowar's defaults instead of
                // receiving DBNull.
                if (!DBNull.Value.Equals(tw.KodyKreskowe.Podstawowy)) pt.KodKreskowy = tw.KodyKreskowe.Podstawowy;
                if (!DBNull.Value.Equals(tw.PKWiU)) pt.PKWiU = tw.PKWiU;
                // SymbolDostawcy is filled only when the supplier symbol is not already serving as
                // Symbol, so it never lands in both fields.
                if (!DBNull.Value.Equals(tw.SymbolUDostawcy) && NormeTor.Ustawienia.RozpoznajTwPo_GT != ERozpoznajTowarWg.SymbolDostawcy) pt.SymbolDostawcy = tw.SymbolUDostawcy;

                try
                {
                    // First throws when no VAT rate has the item's SprzedazVatId; the catch then
                    // leaves Vat unset, warns while Worker is running, and the record is still
                    // returned.
                    StawkaVAT stvat = NormeTor.StawkiVAT().Where(s => s.ID == tw.SprzedazVatId).First();
                    pt.Vat = stvat.Stawka.ToString();
                }
                catch (Exception ex)
                {
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1,
                            new PreEncjeERP.WiadomoscLoga("Błąd przy pobieraniu stawki VAT [" +
                            tw.Symbol + "] " + tw.Nazwa + ": " + ex.Message, PreEncjeERP.ERodzajInfo.Ostrzezenie));
                }
                // Closing comes after the catch blocks, which still read tw.Symbol and tw.Nazwa
                // for their messages.
                tw.Zamknij();
                return pt;
            }
            else
                throw new Exception("Towar o ID=" + idTwSGT.ToString() + " nie istnieje w Subiekcie");
        }
    }
}
