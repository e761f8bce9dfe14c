/*
 * Runs a periodic background push of ERP products to an online service's API, shown in a WPF user
 * control with a progress bar and a log list. A one-second System.Timers.Timer counts timer_Sekund
 * down and, at zero, starts the BackgroundWorker through the dispatcher. The worker checks the
 * package and its product limit, resets partner prices, reads products from the ERP in batches of
 * ten, sends each batch, and then sends per-partner individual prices for the products the API
 * accepted. The worker reaches the UI only through ReportProgress, whose handler updates the bar,
 * the log and the Idx/Suma label, and through the LimitReached and TryReconnectApi flags read in
 * the completion handler. The worker's finally block sets the next countdown, so the timer and the
 * worker share timer_Sekund.
 */
using erpLinkerApiConn.Entities;
using FontAwesome.WPF;
using Hardcodet.Wpf.TaskbarNotification;
using NormeTor;
using NormeTor.PreEncjeERP;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace erpLinker.Towary
{
    public partial class Synchronizacja : UserControl
    {
        /// <summary>
        /// Runs the whole sync pass. The timer and the manual button both start it only when IsBusy
        /// is false, so a second pass is not started while one runs.
        /// </summary>
        public BackgroundWorker prodSyncBgWorker = new BackgroundWorker();

        /// <summary>
        /// Fires every 1000 ms on a thread-pool thread, so its handler must move any UI change onto
        /// the UI thread through the Dispatcher.
        /// </summary>
        public System.Timers.Timer Timer = new System.Timers.Timer(1000);
        /// <summary>
        /// Seconds left until the next pass. It is written by the timer handler and by the worker's
        /// finally block, and read for the countdown label.
        /// </summary>
        public int timer_Sekund;

        /// <summary>
        /// Number of products handled so far in the current pass (loop index plus one). It is
        /// written on the worker thread and read by the progress handler and by
        /// WyslijCenyIndywidualne for the bar.
        /// </summary>
        int Idx;
        /// <summary>
        /// Count of product IDs selected for export in the current pass. While it is zero the
        /// Pobrano label is not updated.
        /// </summary>
        int Suma;
        /// <summary>
        /// Set by the worker on failure or when the API is down. The completion handler consumes
        /// it, clears it and asks the main window to log in again.
        /// </summary>
        bool TryReconnectApi;
        /// <summary>
        /// Reset at the start of each pass and set when the package's current product count reaches
        /// its maximum. The completion handler shows a warning balloon while it is true.
        /// </summary>
        bool LimitReached;

        public MainWindow MainWindow; //referencja do aktualnej instancji okna, by ominąć Application.Current.MainWindow

        public Synchronizacja()
        {
            // Must run first so that textBlockPomocy and the other controls exist before help text
            // is loaded below.
            InitializeComponent();

            prodSyncBgWorker.DoWork += prodSyncBgWorker_DoWork;
            prodSyncBgWorker.ProgressChanged += ProdSyncBgWorker_ProgressChanged;
            prodSyncBgWorker.RunWorkerCompleted += ProdSyncBgWorker_RunWorkerCompleted;
            // Both flags are required, because without them CancelAsync and ReportProgress throw
            // InvalidOperationException.
            prodSyncBgWorker.WorkerSupportsCancellation = true;
            prodSyncBgWorker.WorkerReportsProgress = true;

            Timer.Elapsed += Timer_Elapsed;

            WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "Synchronizacja", "Produkty");
        }

        /// <summary>
        /// While time remains, it decrements the counter and shows the remaining time. At zero it
        /// queues a worker start and reloads the countdown. Example: with Prod_SynchronizujInterwal
        /// of 15 the counter is set to 900, so the next start comes about 900 ticks later.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (timer_Sekund > 0) //odliczaj czas do następnej sync.
            {
                // Atomic, so a countdown the worker sets meanwhile is not overwritten.
                System.Threading.Interlocked.Decrement(ref timer_Sekund);
                string czas = EltarelFunkcje.FormatujCzas(timer_Sekund);

                //aktualizuje interfejs
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    labelOpisPrac.Content = "Do następnej synchronizacji zostało: " + czas;
                }));

                if (UstawieniaGlobalne.DevMode)

                    Console.WriteLine("Timer prod: " + czas);
            }
            else //sync. zaczynaj synchronizować
            {
                // RunWorkerAsync is called on the UI thread, so the worker's ProgressChanged and
                // RunWorkerCompleted handlers also run there and may touch controls directly.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (!prodSyncBgWorker.IsBusy)
                        prodSyncBgWorker.RunWorkerAsync();
                }));

                // Provisional countdown. A worker that runs overwrites it in its finally block,
                // either with the full interval or with 59 seconds.
                timer_Sekund = UIManager.Ustawienia.Prod_SynchronizujInterwal * 60;
            }
        }

        public void buttonPobierz_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on a worker thread and never touches controls; every log line and progress value
        /// goes out through ReportProgress. A failure in the package check or in product sending
        /// bubbles up with a prefix added at each level and ends as one error line. Example: a null
        /// package gives "Błąd: Błąd pobierania danych z serwisu: Nie udało się pobrać...". Errors
        /// for a single product, batch or partner are logged, and the pass goes on.
        /// </summary>
        public void prodSyncBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            Package package = null;

            // Stays true unless an exception reaches the outer catch. It also stays true when the
            // three start conditions are not met, so the finally block then reloads the full
            // interval.
            bool onSuccess = true;
            // True only when every product was gone through; SyncProducts is reported only then.
            bool zsynchronizowano = false;

            try
            {
                // All three must hold for any work to happen. Otherwise the method goes straight
                // to its finally block without logging a START header.
                if (UIManager.Ustawienia.Prod_Synchronizuj && UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione)
                {
                    // A percentage of -2 lies outside 0..100, so the progress handler only logs
                    // the message and leaves the bar alone. The value -1 is used the same way
                    // below.
                    prodSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("START wysyłania produktów do serwisu", ERodzajInfo.Naglowek));

                    //pobierz informacje o pakiecie
                    try
                    {
                        LimitReached = false;

                        package = UstawieniaGlobalne.ApiHelper.PackageManager.Get();
                        if (package == null) throw new Exception("Nie udało się pobrać informacji na temat pakietu - sprawdź czy jest aktywny");
                        UstawieniaGlobalne.MojPakiet = package;

                        LimitsInfo limited = UstawieniaGlobalne.ApiHelper.PackageManager.GetUsed();
                        // The limits arrive as strings; if either fails to parse, LimitReached
                        // stays false. Example: CurrentProducts "500" and MaxProducts "500" give
                        // 500 >= 500, so the balloon shows after the pass, while sending still
                        // goes ahead.
                        if (int.TryParse(limited.CurrentProducts, out int cur) && int.TryParse(limited.MaxProducts, out int max))
                        {
                            if (cur >= max)
                                LimitReached = true;
                        }

                    }
                    catch (Exception exc)
                    {
                        // Any failure here, including the null package, skips all sending. It
                        // makes onSuccess false, so the next attempt comes after 59 seconds.
                        throw new Exception("Błąd pobierania danych z serwisu: " + exc.Message);
                    }

                    //pobierz, przygotuj i wyslij produkty do serwisu
                    try
                    {
                        List<OdbiorcaUstawienia> partnersWithIndivPrices = new List<OdbiorcaUstawienia>();

                        // Partners are read only if the package allows individual prices.
                        // Otherwise the empty list makes WyslijCenyIndywidualne send nothing.
                        if (package.IndividualPrices)
                        {
                            try
                            {
                                // A failure here is only logged. The list then stays empty, and
                                // the pass continues without partner prices.
                                partnersWithIndivPrices = PobierzPartnerowCenIndywidualnych();
                            }
                            catch (Exception exc)
                            {
                                prodSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("Błąd podczas przygotowywania danych o partnerach z cenami indywidualnymi: " + exc.Message, ERodzajInfo.Blad));
                            }
                        }

                        // The purchase list ID is -1 when no name is set or found, and the sales
                        // list falls back to the first ERP price list. Both IDs are passed
                        // unchanged to every product read and partner-price read.
                        int cennikZakupu = PobierzIdCennikaZakupu(UIManager.Ustawienia.Prod_CennikZakupu);
                        int cennikSprzedazy = PobierzIdCennikaSprzedazy(UIManager.Ustawienia.Prod_CennikSprzedazy);
                        // Batch size: products are buffered and sent once ten are gathered or the
                        // last ID is reached.
                        int partialCount = 10; //ilość produktów na ile dzielimy

                        // Returns the ERP product IDs chosen by the export mode and attribute
                        // settings, and their count becomes Suma. An empty list skips the loop and
                        // still counts as a full pass, so SyncProducts is called.
                        List<int> products = UstawieniaGlobalne.ERPHelper.Towary.PobierzTowaryDoEksportu(UIManager.Ustawienia.Prod_WysylajProdukty, UIManager.Ustawienia.Prod_WysylajProdukty_Cecha);
                        Suma = products.Count;
                        prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Produktów do wysłania: " + Suma.ToString(), ERodzajInfo.Zwykly));

                        // A stop requested before the loop becomes an exception, so onSuccess is
                        // false and the next attempt comes in 59 seconds with a reconnect request.
                        // A stop inside the loop instead breaks it and keeps onSuccess true.
                        if (prodSyncBgWorker.CancellationPending) throw new Exception("Zatrzymano przez użytkownika");

                        List<ProduktWysylany> productsErp = new List<ProduktWysylany>();

                        #region resetuj ceny indywidualne partnerów

                        try
                        {
                            // Runs once per pass, before any batch, even when the package has no
                            // individual prices. A failure is logged, and the pass goes on.
                            UstawieniaGlobalne.ApiHelper.ProductsManager.ResetPartnerPrices();
                            prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Wyczyszczono ceny indywidualne partnerów", ERodzajInfo.Sukces));
                        }
                        catch (Exception exc)
                        {
                            prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd resetowania indywidualnych cen partnerów: " + exc.Message, ERodzajInfo.Blad));
                        }

                        #endregion

                        // On each iteration one ID is loaded into the buffer, and the buffer is
                        // then sent if it is full or if this is the last index. Example with 23
                        // IDs: sends happen after indices 9, 19 and 22, with 10, 10 and 3
                        // products. IDs that fail to load are left out of their batch.
                        for (int i = 0; i < products.Count; i++)
                        {
                            // Breaking here leaves any buffered products unsent, and
                            // zsynchronizowano below stays false.
                            if (prodSyncBgWorker.CancellationPending) break;

                            // The buffer is cleared after every send and grows by at most one per
                            // iteration, so this test holds on every iteration.
                            if (productsErp.Count < partialCount)
                            {
                                try
                                {
                                    #region pobierz produkt z bazy Symfonia

                                    try
                                    {
                                        //pobierz produkt z bazy symfonia erp
                                        Product p = UstawieniaGlobalne.ERPHelper.Towary.PobierzProduct(products[i], cennikZakupu, cennikSprzedazy);

                                        // A null return is turned into an exception so that the
                                        // catch below logs it with the product ID, like any other
                                        // read failure.
                                        if (p != null)
                                        {
                                            #region pobierz stan

                                            // Stock is filled in only when both the setting and
                                            // the package allow it; otherwise it is forced to 0.
                                            if (UIManager.Ustawienia.Prod_WysylajStany && package.StocksSync)
                                            {
                                                try
                                                {
                                                    // Symbols of the warehouses ticked in the settings.
                                                    // Stock is summed over them, with reservations
                                                    // handled according to
                                                    // Prod_Stany_UwzgledniajRezerwacje.
                                                    List<string> wybrane_magazyny = UIManager.Ustawienia.Prod_Stany_WybraneMagazyny.Where(x => x.Wybrany).Select(x => x.Symbol).ToList();
                                                    
                                                    // With no warehouse ticked, the stock stays whatever
                                                    // PobierzProduct put into the product.
                                                    if (wybrane_magazyny.Count > 0)
                                                    {
                                                        p.Stock = UstawieniaGlobalne.ERPHelper.Towary.PobierzStanSumaryczny(products[i], wybrane_magazyny, UIManager.Ustawienia.Prod_Stany_UwzgledniajRezerwacje);
                                                    }

                                                }
                                                catch (Exception exc)
                                                {
                                                    // A stock read failure is logged, but the product
                                                    // still goes into the batch with its current stock.
                                                    prodSyncBgWorker.ReportProgress(-1, new WiadomoscLoga("Błąd pobierania stanu mag. dla: [" + p.Reference + "]: " + exc.Message, ERodzajInfo.Blad));
                                                }
                                            }
                                            else
                                            {
                                                p.Stock = 0;
                                            }

                                            #endregion

                                            // IdErp keeps the ERP ID so that partner prices can be
                                            // read later. Wyslano starts false and turns true only
                                            // when the API reports the product without an error.
                                            productsErp.Add(new ProduktWysylany()
                                            {
                                                IdErp = products[i],
                                                Product = p,
                                                Wyslano = false
                                            });
                                        }
                                        else
                                        {
                                            throw new Exception("Zwrócono puste dane o produkcie");
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas przygotowywania produktu do wysyłki o ID: " + products[i].ToString() + ": " + exc.Message, ERodzajInfo.Blad));
                                    }

                                    #endregion

                                }
                                finally
                                {
                                    // Runs in finally so that the counter and bar advance even
                                    // when the product failed to load. Example: the seventh of 23
                                    // IDs sets Idx to 7, which is passed with Suma to LiczProcent
                                    // for the bar.
                                    Idx = i + 1;
                                    prodSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(Idx, Suma));
                                }
                            }

                            // Sends when the buffer is full, or when the last index has been
                            // handled and something is buffered. An empty buffer at the end sends
                            // nothing.
                            if (productsErp.Count >= partialCount || (productsErp.Count > 0 && i == products.Count - 1))
                            {
                                try
                                {
                                    #region Wyślij towary do Api


                                    try
                                    {
                                        // Only the Product objects go to the API; IdErp and
                                        // Wyslano stay in the buffer for the price step.
                                        List<Product> productsApi = productsErp.Select(x => x.Product).ToList();

                                        // Each LogInfo is mapped to a log level by Type: 1 normal,
                                        // 2 warning, 3 error, 4 success. Other types are not
                                        // logged but still take part in the matching below.
                                        foreach (LogInfo log in UstawieniaGlobalne.ApiHelper.ProductsManager.Send(productsApi))
                                        {
                                            if (log.Type == 1)
                                                prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Zwykly));
                                            else if (log.Type == 2)
                                                prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Ostrzezenie));
                                            else if (log.Type == 3)
                                                prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Blad));
                                            else if (log.Type == 4)
                                                prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Sukces));

                                            //oznacz wysłany produkt w liście, pod warunkiem że aplikacja serwisu zwróciła no err
                                            ProduktWysylany pw = productsErp.FirstOrDefault(x => x.Product.Reference == log.ObjReference);
                                            // Results are matched to buffered products by
                                            // Reference, so with duplicate references only the
                                            // first product gets the ID. The ID is stored even for
                                            // error results, but only a non-error result marks the
                                            // product as sent, which WyslijCenyIndywidualne
                                            // requires.
                                            if (pw != null)
                                            {
                                                pw.Product.Id = log.ObjId;
                                                if (log.Type != 3)
                                                    pw.Wyslano = true;
                                            }
                                        }



                                        //wyślij ceny indywidualne dla każdego partnera z osobna
                                        WyslijCenyIndywidualne(productsErp, cennikZakupu, cennikSprzedazy, partnersWithIndivPrices);
                                    }
                                    catch (Exception exc)
                                    {
                                        // A failed batch is logged, and the loop continues with
                                        // the next products. The failed batch's items are dropped
                                        // with the buffer.
                                        prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas wysyłania partii danych o produktach: " + exc.Message, ERodzajInfo.Blad));
                                    }

                                    #endregion
                                }
                                finally
                                {
                                    // Emptied in finally so that a failed batch is never resent
                                    // and the next batch starts empty.
                                    productsErp.Clear();
                                    GC.Collect();
                                }
                            }
                        }
                        // A stop during the loop leaves this false, so SyncProducts is not called
                        // for that pass.
                        zsynchronizowano = !prodSyncBgWorker.CancellationPending;

                    }
                    catch (Exception exc)
                    {
                        // Adds a prefix and passes the error to the outer catch, so any error
                        // thrown here ends the pass without further batches.
                        throw new Exception("Wystąp błąd podczas wysyłki produktów - " + exc.Message);
                    }

                }
            }
            catch (Exception exc)
            {
                onSuccess = false;
                // Reported at 100, so the bar fills on failure until the completion handler resets
                // it to 0.
                prodSyncBgWorker.ReportProgress(100, new WiadomoscLoga("Błąd: " + exc.Message, ERodzajInfo.Blad));
            }
            finally
            {
                // After a successful run the full interval starts again, and SyncProducts reports
                // the finish time when every product was gone through (not when sync is off, the
                // ERP is not running or the run was stopped). On any failure, or if the API is
                // down, the next attempt comes in 59 seconds and a reconnect is requested.
                if (UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ApiHelper != null && onSuccess)
                {
                    // A failure of SyncProducts is treated like an API outage: a short retry plus
                    // a reconnect request.
                    try
                    {
                        if (zsynchronizowano)
                            UstawieniaGlobalne.ApiHelper.PackageManager.SyncProducts(); //poinformuj o czasie zakończenia sychnronizacji

                        timer_Sekund = UIManager.Ustawienia.Prod_SynchronizujInterwal * 60; //odliczaj ponownie dla synchro
                    }
                    catch (Exception)
                    {
                        timer_Sekund = 59;
                        TryReconnectApi = true;
                    }
                }
                else
                {
                    timer_Sekund = 59;
                    TryReconnectApi = true;
                }

                // Uses the same three conditions as the START header, so the closing header
                // appears only for passes that started. It shows the countdown just chosen.
                if (UIManager.Ustawienia.Prod_Synchronizuj && UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione)
                    prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("ZAKOŃCZONO - następna synchronizacja za " + EltarelFunkcje.FormatujCzas(timer_Sekund), ERodzajInfo.Naglowek));
                if (!UstawieniaGlobalne.ApiPolaczone)
                    TryReconnectApi = true;
            }
        }


        /// <summary>
        /// Runs on the UI thread. Values from 0 to 100 move the bar, and any call may carry a
        /// WiadomoscLoga for the log list. Every call also refreshes the Pobrano label from Idx and
        /// Suma.
        /// </summary>
        private void ProdSyncBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage > -1 && e.ProgressPercentage <= 100) //update progres bara
            {
                productsProgressBar.Value = e.ProgressPercentage;
            }

            if (e.UserState != null) //update logów
            {
                if (e.UserState is WiadomoscLoga)
                    FunkcjeUI.DodajLogListBox(listBoxLogi, e.UserState as WiadomoscLoga);
            }

            // Both values are written on the worker thread. The label changes only once both are
            // above zero, e.g. "Pobrano 7/23".
            if (Idx > 0 && Suma > 0) labelOpisPrac.Content = "Pobrano " + Idx.ToString() + "/" + Suma.ToString(); //update postępu liczby produktów
        }
        /// <summary>
        /// Runs on the UI thread after DoWork ends, including after a stop or a failure. It resets
        /// the bar, warns about the product limit, and starts the login again if a reconnect was
        /// requested.
        /// </summary>
        private void ProdSyncBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            productsProgressBar.Value = 0;

            if (LimitReached && MainWindow != null)
            {
                MainWindow.taskBarIcon?.ShowBalloonTip("Osiągnięto limit synchronizowanych produktów", "Twój pakiet osiągnąć limit udostępnianych produktów.", BalloonIcon.Warning);
            }

            if (TryReconnectApi)
            {
                // Cleared before the login call, so a later pass triggers a reconnect only when it
                // sets the flag itself.
                TryReconnectApi = false;
                if (MainWindow != null)
                {
                    MainWindow.buttonZaloguj_Click(null, null); //ponowne nawiązanie połączenia
                }
            }

        }



        #region METODY

        /// <summary>
        /// Called once per batch, after the products were sent. For each partner it reads an ERP
        /// price for every product in the batch that the API accepted and assigned an ID, then
        /// sends those prices in one SendPartnerPrices call keyed by the partner's tax ID. Example:
        /// 3 partners and 23 products give 3 batches × 3 partners = 9 calls. Failures for one price
        /// or one partner are logged and skipped.
        /// </summary>
        private void WyslijCenyIndywidualne(List<ProduktWysylany> products, int cennikZakupu, int cennikSprzedazy, List<OdbiorcaUstawienia> partners)
        {
            //pobierz każdego partnera - może się okazać że mimo włączonej opcji cen indywidualnych nie ma ani jednej wyłączonej
            for (int i = 0; i < partners.Count; i++)
            {
                if (prodSyncBgWorker.CancellationPending) break;

                UstawienieCenIndywidualnych ustawieniaCenIndywidualnych = partners[i].UstawieniaCenIndywidualnych;

                // Built fresh for each partner and each batch, so every call sends only this
                // batch's prices.
                List<PartnerPrice> partnerPrices = new List<PartnerPrice>();

                //pobierz ceny indywidualne dla każego produktu na liście


                for (int j = 0; j < products.Count; j++)
                {
                    if (prodSyncBgWorker.CancellationPending) break;

                    // Product.Id comes from the API result. Products that failed, or had no
                    // matching result, are skipped for every partner.
                    if (products[j].Wyslano && products[j].Product.Id > 0) //cena wysyłana tylko dla wysłanych produktów
                    {
                        try
                        {
                            //pobierz cene dla partnera
                            decimal cenaIndywidualna = UstawieniaGlobalne.ERPHelper.Towary.PobierzCenePartnera(products[j].IdErp, cennikZakupu, cennikSprzedazy, ustawieniaCenIndywidualnych);

                            //dodaj do listy
                            PartnerPrice partnerPrice = new PartnerPrice()
                            {
                                PartnerId = partners[i].Partner.Id,
                                Price = cenaIndywidualna,
                                ProductId = products[j].Product.Id
                            };

                            //dodaj do wyslania
                            partnerPrices.Add(partnerPrice);
                        }
                        catch (Exception exc)
                        {
                            // The null-conditional access keeps building the message from
                            // throwing, and the loop continues with the next product.
                            prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd pobierania ceny indywidualnej produktu: " + products[j]?.Product?.Reference + "-" + products[j]?.Product?.Name + " dla Odbiorcy: " + partners[i].Nazwa + ": " + exc.Message, ERodzajInfo.Blad));
                        }
                    }
                    // Reports the unchanged pass position, which keeps the bar where the batch
                    // loop left it.
                    prodSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(Idx, Suma)); //report progress najlepiej gdzieś na końcu pętli tak by nie overloadowało
                }

                // A stop during the product loop skips sending this partner's partial price list.
                if (prodSyncBgWorker.CancellationPending) break;

                //wyślij te ceny dla partnera
                try
                {
                    // Sent even when partnerPrices is empty, e.g. when no product in the batch was
                    // accepted. The PartnerId inside each price comes from the stored settings,
                    // while the request itself is keyed by TaxId.
                    PartnerPrices p = new PartnerPrices()
                    {
                        PartnerTaxId = partners[i].Partner.TaxId,
                        Prices = partnerPrices
                    };

                    //wyślij i przejdź przez wyniki
                    prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Wysyłanie cen indywidualnych dla Odbiorcy: " + partners[i].Nazwa, ERodzajInfo.Zwykly));
                    foreach (LogInfo log in UstawieniaGlobalne.ApiHelper.ProductsManager.SendPartnerPrices(p))
                    {
                        if (log.Type == 1)
                            prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Zwykly));
                        else if (log.Type == 2)
                            prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Ostrzezenie));
                        else if (log.Type == 3)
                            prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Blad));
                        else if (log.Type == 4)
                            prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga(log.Message, ERodzajInfo.Sukces));
                    }

                }
                catch (Exception exc)
                {
                    prodSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas wysyłania cen indywidualnych dla Odbiorcy " + partners[i].Nazwa + ": " + exc.Message, ERodzajInfo.Blad));
                }
            }

            GC.Collect();
        }
        /// <summary>
        /// Reads every partner page from the API and returns the configured recipients whose tax ID
        /// matches a listed partner and whose SyncProdCenyIndywidualne is on. The result holds the
        /// settings objects, not the API partners. API exceptions go to the caller, which logs them
        /// and keeps an empty list. A stop midway returns what was collected so far.
        /// </summary>
        private List<OdbiorcaUstawienia> PobierzPartnerowCenIndywidualnych()
        {
            //spis wszystkich partnerów wraz z ich cenami idywidualnymi
            List<OdbiorcaUstawienia> partnerUstawienia = new List<OdbiorcaUstawienia>();

            List<Partner> partners = new List<Partner>(); //spis wszystkich znanych partnerów, którzy są wysłani do Api

            #region pobierz id wszystkich zapisanych partnerów


            // Pages are numbered from 1, so with Pages of 0 no page is read.
            ListInfo li = UstawieniaGlobalne.ApiHelper.PartnersManager.GetListInfo();

            //pobierz strone partnerów
            for (int i = 1; i <= li.Pages; i++)
            {
                if (prodSyncBgWorker.CancellationPending) break;

                partners.AddRange(UstawieniaGlobalne.ApiHelper.PartnersManager.GetList(i));
            }

            #endregion

            #region pobierz partner tax id wszystkich partnerów w konfigu z włączonymi cenami indywidualnymi

            for (int i = 0; i < partners.Count; i++)
            {
                if (prodSyncBgWorker.CancellationPending) break;

                //znajdź odbiorcę o taksamym nip
                OdbiorcaUstawienia odbiorca = UIManager.Ustawienia.Odbiorcy.FirstOrDefault(x => x.Partner?.TaxId == partners[i].TaxId);

                if (odbiorca != null)
                {
                    if (odbiorca.SyncProdCenyIndywidualne)
                    {
                        partnerUstawienia.Add(odbiorca);
                    }
                }

                // Moves the bar through the partner list before any product is read.
                prodSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(i + 1, partners.Count));
            }

            #endregion

            return partnerUstawienia;
        }

        /// <summary>
        /// Returns the sales price list number, falling back to the first ERP price list when no
        /// name is set or none matches. First throws when the ERP has no price lists, which ends
        /// the pass through the outer catch.
        /// </summary>
        private int PobierzIdCennikaSprzedazy(string nazwa)
        {
            if (string.IsNullOrWhiteSpace(nazwa))
            {
                return UstawieniaGlobalne.ERPHelper.PobierzCenniki(false).First().Numer;
            }

            // Names are compared lower-cased, so case does not matter. The name compared is the
            // Prod_CennikSprzedazy setting; the argument only decides whether the lookup runs, and
            // the caller passes that same setting.
            PoziomCenowy poziomCenowy = UstawieniaGlobalne.ERPHelper.PobierzCenniki(false).FirstOrDefault(x => x.Nazwa.ToLower() == UIManager.Ustawienia.Prod_CennikSprzedazy?.ToLower());
            if (poziomCenowy != null)
            {
                return poziomCenowy.Numer;
            }
            else
            {
                return UstawieniaGlobalne.ERPHelper.PobierzCenniki(false).First().Numer;
            }
        }
        /// <summary>
        /// Same lookup for the purchase list, but an empty name or no match gives -1 instead of a
        /// fallback.
        /// </summary>
        private int PobierzIdCennikaZakupu(string nazwa)
        {
            if (string.IsNullOrWhiteSpace(nazwa))
            {
                return -1;
            }

            PoziomCenowy poziomCenowy = UstawieniaGlobalne.ERPHelper.PobierzCenniki(false).FirstOrDefault(x => x.Nazwa.ToLower() == UIManager.Ustawienia.Prod_CennikZakupu?.ToLower());
            if (poziomCenowy != null)
            {
                return poziomCenowy.Numer;
            }
            else
            {
                return -1;
            }
        }

        #endregion

        private void buttonWyczyscLogi_Click(object sender, RoutedEventArgs e)
        {
            listBoxLogi.Items.Clear();
        }
        private void buttonKopiujLogi_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each entry is cast to ListBoxItem and joined one per line. If a cast fails or
                // the clipboard is unavailable, the empty catch leaves the clipboard unchanged.
                var text = listBoxLogi.Items.Cast<ListBoxItem>().Select(i => i.Content.ToString()).ToArray();
                Clipboard.SetText(string.Join(Environment.NewLine, text));
            }
            catch (Exception) { }
        }

        #region niezużyte eventy z apiErpConn

        /// <summary>
        /// Converts idx of suma into a percent with integer division and posts it to the bar.
        /// Example: 3 of 12 gives 25, while 13 of 12 gives 108 and is skipped. Any call with suma 0
        /// or less is skipped too.
        /// </summary>
        public void GUI_OnPostepPrac(int idx, int suma)
        {
            if (suma > 0)
                if (idx * 100 / suma <= 100)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        (Action)(() =>
                        {
                            productsProgressBar.Value = idx * 100 / suma;
                        }));
                }
        }
        public void ErpAPI_OnPostepPrac(int idx, int suma, string opisPrac = null)
        {
        }
        public void ShopAPI_OnPostepPrac(int idx, int suma, string opisPrac = "")
        {

        }

        #endregion

        /// <summary>
        /// Shows context help for the control under the pointer. A control whose Name contains
        /// "button" (case-sensitive) gets the key "tw_" plus its name, e.g. buttonStart gives
        /// tw_buttonStart. A source that is not a Control gets the general text, and a control
        /// without "button" in its name leaves the text unchanged.
        /// </summary>
        private void control_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.Source is Control)
            {
                if ((e.Source as Control).Name.Contains("button"))
                {
                    WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "tw_" + (e.Source as Control).Name);
                }
            }
            else
            {
                WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "Towary_Synchronizacja");
            }
        }
        /// <summary>
        /// Both report windows open modally with the NipPodmiotu value and the Produkty area.
        /// ShowDialog blocks the handler until the window closes.
        /// </summary>
        private void labelWyslijSugestie_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ZglosSugestieWindow okno = new ZglosSugestieWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Produkty");
            okno.ShowDialog();
        }
        private void labelZglosBlad_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ZglosBladWindow okno = new ZglosBladWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Produkty");
            okno.ShowDialog();
        }

        /// <summary>
        /// Only requests a stop. The worker notices it at its next CancellationPending check, so a
        /// running ERP read or API send completes first. A stop before the product loop counts as a
        /// failure with a 59-second retry; a stop inside the loop ends the pass with the full
        /// interval and no SyncProducts call.
        /// </summary>
        private void buttonWstrzymajWszystkie_Click(object sender, RoutedEventArgs e)
        {
            prodSyncBgWorker.CancelAsync();
        }

        /// <summary>
        /// Downloads one picture of an API product into a PreTowar. Number 0 or 1 fills
        /// ZdjecieDomyslne from Image_Main, numbers 2 through 10 append the matching Image_N to
        /// Zdjecia (which must not be null), and any other number or a blank URL does nothing. Each
        /// download is synchronous with its own WebClient, and a failed download throws
        /// WebException to the caller.
        /// </summary>
        private void PobierzZdjecia(PreTowar preTw, Product product, int numerZdjecia)
        {
            if (numerZdjecia == 0 || numerZdjecia == 1)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_Main))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.ZdjecieDomyslne = wc.DownloadData(product.Image_Main);
                    }
                }
            }
            else if (numerZdjecia == 2)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_2))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_2));
                    }
                }
            }
            else if (numerZdjecia == 3)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_3))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_3));
                    }
                }
            }
            else if (numerZdjecia == 4)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_4))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_4));
                    }
                }
            }
            else if (numerZdjecia == 5)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_5))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_5));
                    }
                }
            }
            else if (numerZdjecia == 6)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_6))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_6));
                    }
                }
            }
            else if (numerZdjecia == 7)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_7))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_7));
                    }
                }
            }
            else if (numerZdjecia == 8)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_8))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_8));
                    }
                }
            }
            else if (numerZdjecia == 9)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_9))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_9));
                    }
                }
            }
            else if (numerZdjecia == 10)
            {
                if (!string.IsNullOrWhiteSpace(product.Image_10))
                {
                    using (WebClient wc = new WebClient())
                    {
                        preTw.Zdjecia.Add(wc.DownloadData(product.Image_10));
                    }
                }
            }
        }

        /// <summary>
        /// Manual start with the same IsBusy guard as the timer. The countdown is not changed here;
        /// the worker's finally block resets it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!prodSyncBgWorker.IsBusy)
                prodSyncBgWorker.RunWorkerAsync();
        }
    }
}
