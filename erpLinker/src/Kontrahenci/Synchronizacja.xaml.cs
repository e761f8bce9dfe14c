/*
 * Exports customer records from the accounting side to the online service on a schedule and shows
 * the progress. A one-second System.Timers.Timer counts timer_Sekund down on a pool thread and, at
 * zero, starts the BackgroundWorker through the Dispatcher. The worker checks the package limit,
 * sends customers in batches of ten, and reports log lines and percentages that ProgressChanged
 * shows on the UI thread. The worker writes Idx, Suma, LimitReached and TryReconnectApi, and the
 * UI handlers read them. When a run ends, DoWork's finally sets the next countdown, and
 * RunWorkerCompleted shows the limit warning or calls MainWindow's login handler.
 */
using NormeTor.PreEncjeERP;
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace erpLinker.Kontrahenci
{
    public partial class Synchronizacja : UserControl
    {
        /// <summary>
        /// Runs khSyncBgWorker_DoWork off the UI thread. Its ProgressChanged and RunWorkerCompleted
        /// events come back on the thread that called RunWorkerAsync, which is why that call is
        /// dispatched.
        /// </summary>
        public BackgroundWorker khSyncBgWorker = new BackgroundWorker();
        /// <summary>
        /// Seconds left until the next run. Each tick decrements it, and DoWork's finally resets it
        /// to the full interval, or to 59 after a failure.
        /// </summary>
        public int timer_Sekund;
        /// <summary>
        /// Fires every 1000 ms on a thread-pool thread, not the UI thread.
        /// </summary>
        public Timer Timer = new Timer(1000);

        private int Idx;
        private int Suma;
        private bool TryReconnectApi;
        /// <summary>
        /// Set in DoWork when the service reports current customers at or above the maximum. It
        /// only drives a warning balloon and does not stop sending.
        /// </summary>
        private bool LimitReached;

        /// <summary>
        /// Optional owner. When it is null, the limit balloon and the reconnect call are skipped.
        /// </summary>
        public MainWindow MainWindow;

        public Synchronizacja()
        {
            InitializeComponent();

            #region Background Workery
            khSyncBgWorker.DoWork += khSyncBgWorker_DoWork;
            khSyncBgWorker.ProgressChanged += khSyncBgWorker_ProgressChanged;
            khSyncBgWorker.RunWorkerCompleted += khSyncBgWorker_RunWorkerCompleted;
            khSyncBgWorker.WorkerSupportsCancellation = true;
            // Both flags must be set before CancelAsync or ReportProgress is called, otherwise
            // BackgroundWorker throws InvalidOperationException.
            khSyncBgWorker.WorkerReportsProgress = true;

            Timer.Elapsed += Timer_Elapsed;
            #endregion

            WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "Synchronizacja", "Kontrahenci");
        }

        #region Zdarzenia Widoku

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Example with an interval of 5: after a run the counter is 300, so the next run
            // starts about 301 ticks later. DoWork's finally overwrites the value set here once
            // the run ends.
            if (timer_Sekund <= 0) //Czas się skończył, więc raportujemy pobranie danych
            {
                Dispatcher.BeginInvoke(new Action(() => //Dispatcher musi być, w innym przypadku wyjebie, że to nie jest wątek biznesowy czy jakoś tak
                {
                    // Starting the worker from the UI thread makes its events arrive there. The
                    // IsBusy check skips a tick that lands while a run is still going.
                    if (!khSyncBgWorker.IsBusy)
                        khSyncBgWorker.RunWorkerAsync();
                }), Array.Empty<object>());
                timer_Sekund = (UIManager.Ustawienia.Kh_SynchronizujInterwal * 60);
            }
            else //Jeszcze odliczamy
            {
                // Atomic, so a countdown the worker sets meanwhile is not overwritten.
                System.Threading.Interlocked.Decrement(ref timer_Sekund); //Odliczamy czas
                string sCzas = EltarelFunkcje.FormatujCzas(timer_Sekund);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    labelOpisPrac.Content = "Do następnej synchronizacji zostało: " + sCzas;
                }), Array.Empty<object>());
                if (UstawieniaGlobalne.DevMode)
                    Console.WriteLine("Timer kh: " + sCzas);
            }
        }

        #endregion Zdarzenia Widoku

        #region Zdarzenia Background
        public void khSyncBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Stays true unless an exception reaches the outer catch. In finally it decides
            // whether the full interval or a 59-second retry follows.
            bool bPolaczono = true;
            // True only when every customer was gone through; SyncCustomers is reported only then.
            bool zsynchronizowano = false;
            try
            {
                //Sprawdzamy, czy w ogóle uruchomić, bo w przeciwnym razie będzie błędy komunikacji
                if (UIManager.Ustawienia.Kh_Synchronizuj && UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione)
                {
                    // Progress -2 is outside 0..100, so ProgressChanged logs the message and
                    // leaves the bar as it is.
                    khSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("START wysyłania kontrahentów do serwisu", ERodzajInfo.Naglowek)); //Raportujemy start wysyłania

                    #region Pobieranie informacji o pakiecie
                    try
                    {
                        // Reset on every run so that a warning from an earlier run is not shown
                        // again.
                        LimitReached = false;
                        var infoPak = (UstawieniaGlobalne.ApiHelper).PackageManager.Get();
                        if (infoPak == null) throw new Exception("Nie udało się pobrać informacji na temat pakietu - sprawdź czy jest aktywny");
                        UstawieniaGlobalne.MojPakiet = infoPak;
                        var infoLimits = (UstawieniaGlobalne.ApiHelper).PackageManager.GetUsed();
                        // If either count does not parse as an integer, the limit counts as not
                        // reached. Example: 50 of 50 sets the flag.
                        if (int.TryParse(infoLimits.CurrentCustomers, out int currentCustomers) && int.TryParse(infoLimits.MaxCustomers, out int maxCustomers))
                        {
                            if (currentCustomers >= maxCustomers)
                                LimitReached = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Błąd pobierania danych z serwisu: " + ex.Message);
                    }
                    #endregion

                    #region Wysyłanie kontrahentów
                    try
                    {
                        var idKontrahentow = UstawieniaGlobalne.ERPHelper.Klienci.PobierzKhDoEksportu();
                        Suma = idKontrahentow.Count;
                        Idx = 0;
                        khSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Kontrahentów do wysłania: " + Suma, ERodzajInfo.Zwykly)); //Raport
                        // A cancel seen here throws, so the outer catch treats it like a failure:
                        // a 59-second retry and a reconnect attempt follow.
                        if (khSyncBgWorker.CancellationPending) throw new Exception("Zatrzymano przez użytkownika");

                        var partia1 = new System.Collections.Generic.List<erpLinkerApiConn.Entities.Customer>();
                        for (int i = 0; i < idKontrahentow.Count; i++) //Tworzymy partie danych do wysyłania
                        {
                            // Breaking here leaves any customers already gathered in partia1
                            // unsent.
                            if (khSyncBgWorker.CancellationPending) break; //Sprawdzamy anulowanie

                            // Example with 23 IDs: batches are sent after i = 9 and i = 19 with
                            // ten customers each, and after i = 22 with the last three.
                            if (partia1.Count < 10) //Wysyłamy partie po 10 kontrahentów
                            {
                                try
                                {
                                    var sKh = UstawieniaGlobalne.ERPHelper.Klienci.PobierzCustomer(idKontrahentow[i]); //Po ID
                                    if (sKh != null) partia1.Add(sKh);
                                    else throw new Exception("Zwrócono puste dane o kontrahencie");
                                }
                                catch (Exception ex) //Błąd pobierania kontrahenta ERP, ale idziemy dalej
                                {
                                    // A customer that cannot be built is logged and skipped, so
                                    // the current batch fills from later IDs instead.
                                    khSyncBgWorker.ReportProgress(0, new WiadomoscLoga(
                                        "Błąd podczas przygotowywania kontrahenta do wysyłki o ID: " + idKontrahentow[i] + ": " + ex.Message, ERodzajInfo.Blad));
                                }
                                finally
                                {
                                    // Idx counts processed IDs, failed ones included, so the
                                    // percentage and the label reach Suma even when errors occur.
                                    Idx = i + 1;
                                    khSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(Idx, Suma)); //Raportujemy postęp
                                }
                            }

                            // The second condition flushes the remainder at the last index. If
                            // partia1 is empty there because the last customers failed to load,
                            // nothing is sent.
                            if (partia1.Count >= 10 || (i == idKontrahentow.Count - 1 && partia1.Count > 0)) //Leci karawan...
                            {
                                try
                                {
                                    //Wysyłamy partię do serwisu
                                    var tempLog = (UstawieniaGlobalne.ApiHelper).CustomersManager.Send(partia1); //Log operacji na API

                                    //Przetwarzamy log synchronizacji
                                    foreach (var item in tempLog)
                                    {
                                        // Type values 1 to 4 map to detail, success, error and
                                        // warning entries; any other type is ignored.
                                        if (item.Type == 1) khSyncBgWorker.ReportProgress(0, new WiadomoscLoga(item.Message, ERodzajInfo.Zwykly));
                                        else if (item.Type == 2) khSyncBgWorker.ReportProgress(0, new WiadomoscLoga(item.Message, ERodzajInfo.Sukces));
                                        else if (item.Type == 3) khSyncBgWorker.ReportProgress(0, new WiadomoscLoga(item.Message, ERodzajInfo.Blad));
                                        else if (item.Type == 4) khSyncBgWorker.ReportProgress(0, new WiadomoscLoga(item.Message, ERodzajInfo.Ostrzezenie));
                                    }
                                }
                                catch (Exception ex) //Błąd wysyłki partii kontrahentów, ale idziemy dalej
                                {
                                    khSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas wysyłania partii danych o kontrahentach: " + ex.Message, ERodzajInfo.Blad));
                                }
                                finally
                                {
                                    // Clearing in finally makes the next batch start empty even
                                    // when Send threw, so a failed batch is not retried.
                                    partia1.Clear();
                                    GC.Collect();
                                }
                            }
                        }
                        zsynchronizowano = !khSyncBgWorker.CancellationPending;
                    }
                    catch (Exception ex)
                    {
                        // Wrapping adds context and passes the error to the outer catch, which
                        // marks the run as failed.
                        throw new Exception("Wystąp błąd podczas wysyłki kontrahentów - " + ex.Message);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                bPolaczono = false;
                // Progress 100 fills the bar while the error is logged; RunWorkerCompleted resets
                // the bar to 0.
                khSyncBgWorker.ReportProgress(100, new WiadomoscLoga("Błąd: " + ex.Message, ERodzajInfo.Blad));
            }
            finally //Ustalamy następny start
            {
                //Zakończono pracę, więc ewentualnie tworzymy sobie następną pętle 
                if (UstawieniaGlobalne.ApiHelper != null && bPolaczono)
                {
                    // This branch is also reached when synchronisation was disabled or the
                    // connections were down at the start, since bPolaczono is still true then; the
                    // service is told of a finished sync only when every customer was gone through.
                    try
                    {
                        if (zsynchronizowano)
                            UstawieniaGlobalne.ApiHelper.PackageManager.SyncCustomers(); //Aktualizujemy datę ostatniej synchronizacji z ERP
                        timer_Sekund = (UIManager.Ustawienia.Kh_SynchronizujInterwal * 60); //Resetujemy zegar            
                    }
                    catch (Exception)
                    {
                        timer_Sekund = 59; //Chwilowy brak połączenia, więc reset zegara, bo nie wiemy, kiedy się znowu połączymy
                        TryReconnectApi = true;
                    }
                }
                else
                {
                    timer_Sekund = 59; //Chwilowy brak połączenia, więc reset zegara, bo nie wiemy, kiedy się znowu połączymy
                    TryReconnectApi = true;
                }

                // The closing line is logged only under the same conditions that allowed the run
                // to start.
                if (UIManager.Ustawienia.Kh_Synchronizuj && UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione) khSyncBgWorker.ReportProgress(0, new WiadomoscLoga(
                    "ZAKOŃCZONO - następna synchronizacja za " + EltarelFunkcje.FormatujCzas(timer_Sekund), ERodzajInfo.Naglowek)); //Raportowanie, że zakończono pracę

                if (!UstawieniaGlobalne.ApiPolaczone) TryReconnectApi = true; //Jak nie połączono z API w wątku, to spróbuj połączyć ponownie
            }
        }

        private void khSyncBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Percent reports carry no UserState, and most log reports carry 0, so the bar drops
            // to 0 whenever such a log line arrives.
            if (e.ProgressPercentage > -1 && e.ProgressPercentage <= 100) //Wartość procentowa
            {
                progressBar.Value = e.ProgressPercentage; //Aktualizujemy pasek postępu
            }

            if (e.UserState != null) //Adnotacje o postępie prac
            {
                if (e.UserState is WiadomoscLoga item) FunkcjeUI.DodajLogListBox(listBoxLogi, item);
            }

            // The worker thread writes Idx and Suma. The label shows them once at least one ID has
            // been processed.
            if (Idx > 0 && Suma > 0) //Wartość absolutna
            {
                labelOpisPrac.Content = "Pobrano " + Idx + "/" + Suma;
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns, so the balloon and the login call need no
        /// dispatching.
        /// </summary>
        private void khSyncBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar.Value = 0; //Czyścimy pasek, bo można to uznać za koniec pracy

            if (LimitReached && MainWindow != null)
                MainWindow.taskBarIcon?.ShowBalloonTip("Osiągnięto limit synchronizowanych kontrahentów", "Twój pakiet osiągnąć limit udostępnianych kontrahentów.", Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);

            if (TryReconnectApi)
            {
                // Cleared before the call so that one run triggers at most one login attempt.
                TryReconnectApi = false;
                if (MainWindow != null) MainWindow.buttonZaloguj_Click(null, null);
            }
        }
        #endregion Zdarzenia Background

        private void buttonWyczyscLogi_Click(object sender, RoutedEventArgs e)
        {
            listBoxLogi.Items.Clear();
        }

        private void buttonKopiujLogi_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If any item is not a ListBoxItem, the cast throws and the empty catch leaves the
                // clipboard unchanged. Otherwise the items are joined one per line.
                var arr = listBoxLogi.Items.Cast<ListBoxItem>()
                                     .Select(i => i.Content.ToString())
                                     .ToArray();
                Clipboard.SetText(string.Join(Environment.NewLine, arr));
            }
            catch (Exception) { }
        }

        private void control_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.Source is Control)
            {
                // A Control whose name lacks "button" leaves the help text unchanged. Sources that
                // are not a Control show the section's general help.
                if ((e.Source as Control).Name.Contains("button"))
                {
                    WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "tw_" + (e.Source as Control).Name, null);
                    return;
                }
            }
            else
            {
                WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "Kontrahenci_Synchronizacja", null);
            }
        }

        private void labelWyslijSugestie_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var sugestieWindow = new ZglosSugestieWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Kontrahenci");
            sugestieWindow.ShowDialog();
        }

        private void labelZglosBlad_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var bladWindow = new ZglosBladWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Kontrahenci");
            bladWindow.ShowDialog();
        }

        private void buttonWstrzymajWszystkie_Click(object sender, RoutedEventArgs e)
        {
            // Only sets CancellationPending. The worker stops at its next check, after the
            // customer or batch in progress.
            khSyncBgWorker.CancelAsync();
        }
    }
}
