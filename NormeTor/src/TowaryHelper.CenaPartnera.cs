/*
 * Computes a partner's net price for one product by loading it through TwManager, picking a source
 * price by the individual-price mode, and then adding a markup, taking off a discount, or copying
 * a named price list's price. Any read failure leaves the result at 0. Each one is logged as a
 * warning through Worker only while Worker is busy, and is otherwise silent. Whatever path runs,
 * the finally block closes the loaded product before the price is returned.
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
        /// Returns the partner's net price for product idTw under the mode in ustawienia, or 0 when
        /// the source price cannot be read. Throws only when the product does not exist; every
        /// other failure returns 0 with a warning while a background worker is running.
        /// </summary>
        public decimal PobierzCenePartnera(int idTw, int idxCenyZakupu, int idxCenySprzedazy, UstawienieCenIndywidualnych ustawienia)
        {
            // The existence check sits outside the try, so the exception below is the only one
            // that reaches the caller instead of becoming a 0 result.
            if (TwManager.Istnieje(idTw))
            {
                Towar towar = null;
                TwCena TowarCenaTemp = null;

                // These start at 0, so any branch whose read fails leaves the returned price at 0.
                decimal towarCena = 0;
                decimal towarCenaSprzedazy = 0;
                decimal towarCenaSyncWsad = 0;

                try
                {
                    towar = TwManager.Wczytaj(idTw);
                    // Sprawdzamy jeszcze, w jaki sposób mamy nadawac ceny dla towaru
                    if (ustawienia.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.Narzut)
                    {
                        // Ustawienie narzutu od ceny zakupu
                        // Pobieramy cenę zakupu
                        if (idxCenyZakupu == -1)
                        {
                            // Cena zakupu jest pretendentem z kartoteki towaru
                            towarCena = towar.CenaKartotekowa;
                        }
                        else
                        {
                            try
                            {
                                // A bad index or failed read is caught just below, and towarCena
                                // stays 0. The markup then multiplies 0, so the result is still 0.
                                TowarCenaTemp = towar.Ceny[idxCenyZakupu];

                                towarCena = TowarCenaTemp.Netto;
                            }
                            catch (Exception exc)
                            {
                                if (Worker != null && Worker.IsBusy)
                                    Worker.ReportProgress(-1, new WiadomoscLoga("Błąd przy pobieraniu ceny zakupu [" + towar.Symbol + "] " + towar.Nazwa + ": " + exc.Message, ERodzajInfo.Ostrzezenie));
                            }
                        }
                        // The markup is a percentage: the purchase price is multiplied by one plus
                        // the markup divided by 100.
                        towarCenaSyncWsad = towarCena * (decimal.One + ustawienia.SyncProdCenyNarzut.Value / 100);
                    }
                    else if (ustawienia.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.NarzutDoKartotekowej)
                    {
                        // This mode ignores idxCenyZakupu and always starts from the card price,
                        // using the same markup formula as the branch above.
                        towarCena = towar.CenaKartotekowa;
                        towarCenaSyncWsad = towarCena * (decimal.One + ustawienia.SyncProdCenyNarzut.Value / 100);
                    }
                    else if (ustawienia.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.Rabat)
                    {
                        try
                        {
                            // The discount mode reads the sales price at idxCenySprzedazy instead.
                            // On failure it stays 0, and 0 minus any discount gives 0.
                            TowarCenaTemp = towar.Ceny[idxCenySprzedazy];

                            towarCenaSprzedazy = TowarCenaTemp.Netto;
                        }
                        catch (Exception exc)
                        {
                            if (Worker != null && Worker.IsBusy)
                                Worker.ReportProgress(-1, new WiadomoscLoga("Błąd przy pobieraniu ceny sprzedaży [" + towar.Symbol + "] " + towar.Nazwa + ": " + exc.Message, ERodzajInfo.Ostrzezenie));
                        }
                        towarCenaSyncWsad = towarCenaSprzedazy * (decimal.One - ustawienia.SyncProdCenyRabat.Value / 100);
                    }
                    else if (ustawienia.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.Cennik && !string.IsNullOrWhiteSpace(ustawienia.SyncProdCenyCennik))
                    {
                        try
                        {
                            // Names are compared after lowercasing both sides, so letter case is
                            // ignored. If several lists share a name, the first one returned wins.
                            PoziomCenowy cennik = NormeTor.PobierzCenniki(true).FirstOrDefault(x => x.Nazwa.ToLower() == ustawienia.SyncProdCenyCennik.ToLower());

                            if (cennik != null)
                            {
                                // The list's Numer is used directly as the index into the
                                // product's prices. That price becomes the result with no markup
                                // or discount applied.
                                TowarCenaTemp = towar.Ceny[cennik.Numer];

                                towarCenaSyncWsad = TowarCenaTemp.Netto;
                            }
                            else
                            {
                                // Thrown inside the inner try on purpose, so the handler just
                                // below reports it with the product's symbol and name rather than
                                // only its ID.
                                throw new Exception("Nie znaleziono cennika o nazwie \"" + ustawienia.SyncProdCenyCennik + "\"");
                            }
                        }
                        catch (Exception exc)
                        {
                            if (Worker != null && Worker.IsBusy)
                                Worker.ReportProgress(-1, new WiadomoscLoga("Błąd przy pobieraniu ceny sprzedaży [" + towar.Symbol + "] " + towar.Nazwa + ": " + exc.Message, ERodzajInfo.Ostrzezenie));
                        }
                    }
                    else
                    {
                        // Caught by the outer handler below, so an unsupported mode, or a Cennik
                        // mode with no list name, returns 0 with a warning.
                        throw new Exception("Rodzaj cen indywidualnych jeszcze niezaimplementowany");
                    }
                }
                catch (Exception exc)
                {
                    // Load failures and unsupported modes end here. The message uses idTw because
                    // towar may still be null.
                    if (Worker != null && Worker.IsBusy)
                        Worker.ReportProgress(-1, new WiadomoscLoga("Błąd przy pobieraniu ceny partnera dla towaru o ID=" + idTw + ": " + exc.Message, ERodzajInfo.Ostrzezenie));
                }
                finally
                {
                    try
                    {
                        // Runs even when loading failed. towar is then null, and the
                        // exception this raises is ignored.
                        towar.Zamknij();
                    }
                    catch
                    {

                    }
                    try
                    {
                        TowarCenaTemp = null;
                    }
                    catch
                    {

                    }
                }

                // A 0 here looks the same whether the price really is zero or could not be read.
                return towarCenaSyncWsad;
            }

            // Reached only when Istnieje reports that the product is missing.
            throw new Exception("Towar o ID=" + idTw + " nie istnieje w Subiekcie");
        }
    }
}
