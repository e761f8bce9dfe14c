/*
 * Replaces the pictures of a product in the InsERT system, loaded by id through TwManager. It
 * deletes every existing picture, adds the default picture marked as main, then adds the pictures
 * in preTowar.Zdjecia in order, and saves. Errors become warnings sent through Worker only while
 * it is busy, and the method returns without rethrowing. Zamknij is attempted in every case.
 */
using System; //-V101
using System.Runtime.InteropServices; //-V101
using InsERT; //-V101
using Newtonsoft.Json; //-V101
using Newtonsoft.Json.Linq; //-V101
using System.ComponentModel; //-V101
using System.Collections.Generic; //-V101
using NormeTor.PreEncjeERP;
using Newtonsoft.Json.Converters;
using static Newtonsoft.Json.JsonConvert;
using static System.Linq.Enumerable;
using System.Dynamic; //-V101
using System.Threading; //-V101
using ADODB; //-V101

namespace NormeTor
{
    public partial class TowaryHelper
    {
        public void DodajZdjecia(int idTw, PreTowar preTowar)
        {
            InsERT.Towar towar = null;
            InsERT.TwZdjecia twZdjecia = null;

            try
            {
                try
                {
                    // A load failure is rethrown with a prefixed message, so the outer catch
                    // reports it as a warning and nothing else runs.
                    towar = TwManager.Wczytaj(idTw);
                } catch (Exception e) { throw new Exception("Nie udało się wczytać towaru: "+e.Message); }

                // If the load returns null, nothing is changed and Zapisz is never called.
                if (towar != null)
                {
                    twZdjecia = towar.Zdjecia;

                    foreach (InsERT.TwZdjecie zdjecie in twZdjecia)
                    {
                        try
                        {
                            // A picture that cannot be deleted is skipped with a warning, so the old
                            // one may remain next to the new ones.
                            zdjecie.Usun();
                        }
                        catch (Exception e)
                        {
                            if (Worker != null && Worker.IsBusy)
                                Worker.ReportProgress(-1, new WiadomoscLoga("Błąd usuwania zdjęcia z Subiekta: " + e.Message, ERodzajInfo.Ostrzezenie));
                        }
                    }

                    // This add has no inner try, so a failure here jumps to the outer catch and
                    // skips Zapisz.
                    if (preTowar.ZdjecieDomyslne != null)
                        twZdjecia.Dodaj(preTowar.ZdjecieDomyslne).Glowne = true;

                    for (int i = 0; i < preTowar.Zdjecia.Count; i++)
                    {
                        try
                        {
                            twZdjecia.Dodaj(preTowar.Zdjecia[i]);
                        }
                        catch (Exception e)
                        {
                            if (Worker != null && Worker.IsBusy)
                            {
                                // i + 1 gives a 1-based number, so a failure on Zdjecia[0] is
                                // reported as "nr 1".
                                Worker.ReportProgress(-1, new WiadomoscLoga("Błąd dodawania zdjecia nr " + (i + 1).ToString()+" do Subiekta: " + e.Message, ERodzajInfo.Ostrzezenie));
                            }
                        }
                    }

                   // Reached even when some single picture adds failed, so the pictures that were
                   // added are still saved.
                   towar.Zapisz();
                }
            }
            catch (Exception e)
            {
                if (Worker != null && Worker.IsBusy)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Ostrzeżenie: Nie udało się dodać zdjęć do towaru " + preTowar.Symbol + " " + preTowar.Nazwa + ": " + e.Message, ERodzajInfo.Ostrzezenie));
                }
                return;
            }
            finally
            {
                try
                {
                    // towar is null when the load failed, and the exception this throws is
                    // swallowed.
                    towar.Zamknij();
                }
                catch (Exception) { }

                towar = null;
                twZdjecia = null;
                // Clearing the references first lets this collection reclaim the dropped product
                // objects.
                GC.Collect();

            }
        }
    }
}
