/*
 * Runs a periodic two-way document exchange between the ERP and a web service, and shows progress
 * and a log in this control. A one-second timer counts timer_Sekund down; at zero it queues a
 * start of the background worker on the UI dispatcher. The worker checks the package and its
 * document limit, then imports new orders (ZK) from the service into the ERP and sends ERP
 * invoices (FS) to partners. When flags are enabled, it also copies statuses both ways. Each step
 * logs through ReportProgress, and the worker's finally block sets the next countdown and can
 * raise a reconnect request, which the completion handler carries out through MainWindow. Idx and
 * Suma pass counters from the worker thread to the progress handler.
 */
using erpLinkerApiConn.Entities;
using NormeTor;
using NormeTor.PreEncjeERP;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace erpLinker.Dokumenty
{
    /// <summary>
    /// Interaction logic for Synchronizacja.xaml
    /// </summary>
    public partial class Synchronizacja : UserControl, IComponentConnector
    {
        /// <summary>
        /// Supports cancellation and progress reports. Both the timer and Button_Click start it,
        /// and both check IsBusy first.
        /// </summary>
        public BackgroundWorker docsSyncBgWorker = new BackgroundWorker();
        /// <summary>
        /// Ticks every 1000 ms on a thread-pool thread, which is why Timer_Elapsed reaches the UI
        /// only through the Dispatcher.
        /// </summary>
        public System.Timers.Timer Timer = new System.Timers.Timer(1000);
        /// <summary>
        /// Seconds left until the next run. The worker's finally block writes it and Timer_Elapsed
        /// lowers it; zero or less triggers a start.
        /// </summary>
        public int timer_Sekund = 0;

        /// <summary>
        /// Counters the worker writes and the progress handler reads on the UI thread. The "Pobrano
        /// x/y" label shows them only while both are above zero.
        /// </summary>
        private int Idx = 0;
        private int Suma = 0;
        /// <summary>
        /// Set by the worker when a run failed or the API is disconnected. RunWorkerCompleted
        /// clears it and calls the login handler.
        /// </summary>
        private bool TryReconnectApi = false;
        /// <summary>
        /// Reset at the start of every run that passes the settings check, and set when used
        /// documents reach the package maximum.
        /// </summary>
        private bool LimitReached = false;

        /// <summary>
        /// May stay null. Every use checks it first.
        /// </summary>
        public MainWindow MainWindow = null;
        /// <summary>
        /// Wires the worker's three events and the timer tick. The timer is only subscribed to
        /// here, not started.
        /// </summary>
        public Synchronizacja()
        {
            InitializeComponent();

            docsSyncBgWorker.DoWork += new DoWorkEventHandler(docsSyncBgWorker_DoWork);
            docsSyncBgWorker.ProgressChanged += new ProgressChangedEventHandler(docsSyncBgWorker_ProgressChanged);
            docsSyncBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(docsSyncBgWorker_RunWorkerCompleted);
            docsSyncBgWorker.WorkerSupportsCancellation = true;
            docsSyncBgWorker.WorkerReportsProgress = true;

            Timer.Elapsed += Timer_Elapsed;

            // Fills the help panel with the text for this section.
            WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "Synchronizacja", "Dokumenty");
        }

        /// <summary>
        /// Runs each second on a timer thread. At zero it requests a run; otherwise it counts down
        /// one second and shows the time left.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (timer_Sekund <= 0)
            {
                // The start is queued on the UI thread, so the worker's ProgressChanged and
                // RunWorkerCompleted events are raised back on that thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A start queued just before a run set its new countdown is dropped.
                    if (!docsSyncBgWorker.IsBusy && timer_Sekund <= 0)
                    {
                        docsSyncBgWorker.RunWorkerAsync();
                    }
                }), new object[] { });
                // Keeps the counter from going negative while a run is pending or busy, without
                // overwriting a countdown the worker has just set.
                if (timer_Sekund < 0) timer_Sekund = 0;
            }
            else
            {
                // An atomic decrement, because the worker thread can write timer_Sekund at the
                // same moment. For example, 300 becomes 299, and the label shows that value
                // formatted.
                System.Threading.Interlocked.Decrement(ref timer_Sekund);
                // Formatted before the BeginInvoke, so the queued lambda shows this tick's value
                // even if the counter changes before it runs.
                string czas = EltarelFunkcje.FormatujCzas(timer_Sekund);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    labelOpisPrac.Content = "Do następnej synchronizacji zostało: " + czas;
                }), new object[] { });

                // Echoes the countdown to the console only in developer mode.
                if (UstawieniaGlobalne.DevMode)
                {
                    Console.WriteLine("Timer doc: " + czas);
                }
            }
        }
        /// <summary>
        /// Runs on the worker thread. The order is: package and limit, new orders, outgoing
        /// invoices, then FS flags and ZK statuses when flags are allowed. A failure in the package
        /// fetch, in the order-list fetch or a cancel between steps aborts the run. A failure
        /// inside any later step is only logged, and the run goes on to the next step.
        /// </summary>
        public void docsSyncBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Package mojPakiet = null;
            // Becomes false only in the outer catch, which forces the 59-second retry and a
            // reconnect.
            bool syncOkToStartTimer = true;
            // True only when every step ran to its end; SyncDocuments is reported only then.
            bool zsynchronizowano = false;
            try
            {
                // When syncing is off, or the API or ERP is down, nothing runs. The finally block
                // then sets the full interval if the API is connected, and otherwise 59 seconds
                // with a reconnect.
                if (UIManager.Ustawienia.Doc_Synchronizuj && UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione)
                {
                    // A progress value of -2 lies outside the range the progress handler puts on
                    // the bar, so only the log line is added.
                    docsSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("START synchronizacji dokumentów", ERodzajInfo.Naglowek));
                    List<DocumentSimpleInfo> docInfoList;
                    // Errors from the package and limit calls are re-wrapped with a service prefix
                    // and rethrown, so the outer catch logs them and ends the run.
                    try
                    {
                        LimitReached = false;
                        // A null package ends the run here. This is why the later steps can use
                        // mojPakiet without a null check.
                        mojPakiet = UstawieniaGlobalne.ApiHelper.PackageManager.Get();
                        if (mojPakiet == null)
                        {
                            throw new Exception("Nie udało się pobrać informacji na temat pakietu - sprawdź czy jest aktywny");
                        }
                        UstawieniaGlobalne.MojPakiet = mojPakiet;

                        // Both counts arrive as strings. If either fails to parse, the limit is
                        // not flagged; for example, "100" used of "100" sets LimitReached.
                        LimitsInfo infLim = UstawieniaGlobalne.ApiHelper.PackageManager.GetUsed();
                        if (int.TryParse(infLim.CurrentDocuments, out int ile) &&
                            int.TryParse(infLim.MaxDocuments, out int max) &&
                            ile >= max)
                        {
                            LimitReached = true;
                        }
                    }
                    catch (Exception ex) { throw new Exception("Błąd pobierania danych z serwisu: " + ex.Message); }
                    // A cancel at this point counts as a failed run: the outer catch clears
                    // syncOkToStartTimer, so the next try comes in 59 seconds with a reconnect.
                    if (docsSyncBgWorker.CancellationPending) throw new Exception("Zatrzymano przez użytkownika");
                    docsSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("Sprawdzanie zamówień do pobrania", ERodzajInfo.Naglowek));
                    // Not wrapped in its own try, so a failure here also aborts the whole run.
                    docInfoList = UstawieniaGlobalne.ApiHelper.DocumentsManager.GetNewOrders();
                    docsSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("Ilość ZK do pobrania: " + docInfoList.Count, ERodzajInfo.Zwykly));

                    // Both ERP helpers get this worker before any order is processed.
                    UstawieniaGlobalne.ERPHelper.Dokumenty.Worker = docsSyncBgWorker;
                    UstawieniaGlobalne.ERPHelper.Towary.Worker = docsSyncBgWorker;
                    // Orders are processed one by one, and a failed order is logged without
                    // stopping the loop. The bar shows orders done; for example, 3 of 4 gives the
                    // percentage for 3/4.
                    for (int i = 0; i < docInfoList.Count; i++)
                    {
                        if (docsSyncBgWorker.CancellationPending) break;
                        try { PobierzZamowienieOdPartnera(docInfoList[i]); }
                        catch (Exception ex)
                        {
                            docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd przy operacji pobierania zamówień od Partnerów: " + ex.Message, ERodzajInfo.Blad));
                        }
                        docsSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(i + 1, docInfoList.Count));
                    }

                    // Cancelling during the order loop breaks out of it, and this check then
                    // aborts the run as a failure.
                    if (docsSyncBgWorker.CancellationPending) throw new Exception("Zatrzymano przez użytkownika");
                    try
                    {
                        docsSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("Sprawdzanie faktur do wysłania ", ERodzajInfo.Naglowek));
                        // An error from the invoice step is logged and the run goes on to the flag
                        // steps.
                        WyslijFakturyDoOdbiorcow(mojPakiet);
                    }
                    catch (Exception ex)
                    {
                        docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd przy operacji wysyłania faktur do odbiorców: " + ex.Message, ERodzajInfo.Blad));
                    }
                    // Both status steps depend on the ERP supporting flags. Without flags they are
                    // skipped and the run still counts as complete.
                    if (UstawieniaGlobalne.MozeFlagi)
                    {
                        try
                        {
                            docsSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("Aktualizowanie flag FS", ERodzajInfo.Naglowek));
                            AktualizujStatusyFS(mojPakiet);
                        }
                        catch (Exception ex)
                        {
                            docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd przy operacji aktualizowania flag FS: " + ex.Message, ERodzajInfo.Blad));
                        }

                        try
                        {
                            docsSyncBgWorker.ReportProgress(-2, new WiadomoscLoga("Wysyłanie statusów ZK", ERodzajInfo.Naglowek));
                            WyslijStatusyZK(mojPakiet);
                        }
                        catch (Exception ex)
                        {
                            docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd przy operacji wysyłania statusów ZK: " + ex.Message, ERodzajInfo.Blad));
                        }
                    }
                    // Stays false when a cancel arrived during the invoice or status steps, since
                    // those loops break out without throwing.
                    zsynchronizowano = !docsSyncBgWorker.CancellationPending;
                }
            }
            catch (Exception ex)
            {
                syncOkToStartTimer = false;
                docsSyncBgWorker.ReportProgress(100, new WiadomoscLoga("Błąd: " + ex.Message, ERodzajInfo.Blad));
            }
            finally
            {
                // The next countdown is set here, whatever happened above. A clean run waits the
                // configured interval (5 minutes gives 300 seconds); SyncDocuments is reported only
                // when the run went through every step. A failed run, or a failed SyncDocuments
                // call, retries in 59 seconds and asks for a new login.
                if (UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ApiHelper != null && syncOkToStartTimer)
                {
                    // The finally block runs whatever happened above. A failed run or a failed
                    // SyncDocuments call retries in 59 seconds and asks for a new login.
                    try
                    {
                        if (zsynchronizowano)
                            UstawieniaGlobalne.ApiHelper.PackageManager.SyncDocuments();
                        // The interval is stored in minutes; 5 minutes gives 300 seconds of
                        // countdown.
                        timer_Sekund = UIManager.Ustawienia.Doc_SynchronizujInterwal * 60;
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

                // The closing message is logged with the new countdown only when the sync
                // conditions still hold.
                if (UIManager.Ustawienia.Doc_Synchronizuj && UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione)
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("ZAKOŃCZONO - następna synchronizacja za " + EltarelFunkcje.FormatujCzas(timer_Sekund), ERodzajInfo.Naglowek));
                }

                // A lost API connection always asks for a reconnect, whatever the branch above.
                if (!UstawieniaGlobalne.ApiPolaczone)
                {
                    TryReconnectApi = true;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. Log messages reported with a value of 0 also set the bar back to
        /// 0.
        /// </summary>
        private void docsSyncBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Only 0 to 100 reaches the bar, so the -2 header messages leave it as it is.
            if (e.ProgressPercentage > -1 && e.ProgressPercentage <= 100)
            {
                progressBar.Value = e.ProgressPercentage;
            }

            if (e.UserState != null)
            {
                // Any user state other than a WiadomoscLoga is ignored.
                WiadomoscLoga wyswietlany = e.UserState as WiadomoscLoga;
                if (wyswietlany != null)
                {
                    FunkcjeUI.DodajLogListBox(listBoxLogi, wyswietlany);
                }
            }

            // The counter label is refreshed on every report while both counters are positive,
            // including reports from status steps that reuse them.
            if (Idx > 0 && Suma > 0)
            {
                labelOpisPrac.Content = "Pobrano " + Idx + "/" + Suma;
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork's finally block, so both flags already hold this
        /// run's outcome.
        /// </summary>
        private void docsSyncBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar.Value = 0;

            // The tray balloon needs MainWindow; its tray icon may itself be null, hence the
            // null-conditional call.
            if (LimitReached && MainWindow != null)
            {
                MainWindow.taskBarIcon?.ShowBalloonTip("Osiągnięto limit synchronizowanych dokumentów", "Twój pakiet osiągnąć limit wymienianych dokumentów.", Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Warning);
            }

            // The flag is cleared before the login handler is called, so the request is carried
            // out only once.
            if (TryReconnectApi)
            {
                TryReconnectApi = false;
                if(MainWindow != null) MainWindow.buttonZaloguj_Click(null, null);
            }
        }

        /// <summary>
        /// Imports one service order into the ERP as a ZK. It refreshes ZK flags, finds the
        /// partner's settings by tax id, downloads the full document, configures the ERP helper,
        /// converts and creates the document, then marks it received in the service and in the ERP.
        /// </summary>
        private void PobierzZamowienieOdPartnera(DocumentSimpleInfo simpleDoc)
        {
            if (UstawieniaGlobalne.MozeFlagi)
            {
                try
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Sprawdzanie flag ZK podmiotu", ERodzajInfo.Naglowek));
                    // Runs once for every imported order, not once per run.
                    UstawieniaGlobalne.ERPHelper.Dokumenty.UzupelnijFlagi_ZK();
                }
                catch (Exception ex)
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas uzupełniania flag ZK podmiotu: " + ex.Message, ERodzajInfo.Blad));
                }
            }


            // Null when no configured recipient has this tax id. UstawErpHelper then uses default
            // settings and Konwertuj leaves the warehouse and category null.
            OdbiorcaUstawienia odbiorca = UIManager.Ustawienia.Odbiorcy.FirstOrDefault(x => x.Partner?.TaxId == simpleDoc.PartnerTaxId);
            Document doc = null;
            try
            {
                // A download error is rethrown with the document number and partner; the order
                // loop in DoWork logs it and moves on.
                doc = UstawieniaGlobalne.ApiHelper.DocumentsManager.Get(simpleDoc.Id);
            }
            catch (Exception ex)
            {
                throw new Exception("Nie udało się pobrać dokumentu " + simpleDoc.Number + " od partnera " + simpleDoc.PartnerName + " (" + simpleDoc.PartnerTaxId + ") z serwisu: " + ex.Message);
            }
            if (doc == null) throw new Exception("Serwis zwrócił puste informacje o dokumencie: " + simpleDoc.Number);

            // Must come before Utworz, because the matching and target settings are global on the
            // ERP helper and would otherwise hold the previous partner's values.
            UstawErpHelper(odbiorca);

            try
            {
                var preDok = Konwertuj(doc, odbiorca);
                // The subtitle stores the service document id. WyslijStatusyZK later looks up
                // documents in the service by a numeric id read from ERP records.
                preDok.Podtytul = doc.Id.ToString();
                
                // A result with a non-blank Value counts as created; its ID is what the flag is
                // set on.
                var res = UstawieniaGlobalne.ERPHelper.Dokumenty.Utworz(preDok);
                if (res != null && !string.IsNullOrWhiteSpace(res.Value))
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Dodano dokument " + res.Value + " od partnera " + simpleDoc.PartnerName + " (" + simpleDoc.PartnerTaxId + ")", ERodzajInfo.Sukces));

                    // The order is already in the ERP even if the service or the flag was not
                    // updated; a failed service update is logged, a failed flag is ignored.
                    try { UstawieniaGlobalne.ApiHelper.DocumentsManager.SetReceived(simpleDoc.Id); }
                    catch (Exception ex) { docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Nie udało się oznaczyć w serwisie zamówienia " + simpleDoc.Number + " jako odebranego: " + ex.Message, ERodzajInfo.Blad)); }
                    try
                    {
                        if (UstawieniaGlobalne.MozeFlagi)
                        {
                            UstawieniaGlobalne.ERPHelper.Dokumenty.UstawFlage(res.ID, FlagiErpLinker.Odebrany);
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Nie udało się dodać dokumentu " + preDok.NumerZewnetrzny + " od partnera " + simpleDoc.PartnerName + " (" + simpleDoc.PartnerTaxId + ")", ERodzajInfo.Blad));
                }
                // Forces a full collection after each order.
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Conversion and creation errors end here and are not rethrown, so the next order
                // is still processed.
                docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas operacji na zamówieniu " + simpleDoc.Number + ": " + ex.Message, ERodzajInfo.Blad));
            }
        }

        /// <summary>
        /// Sends unsent ERP invoices to every partner listed in the service. Partners are read page
        /// by page and found in the ERP by NIP. Each of the partner's invoices is serialized and
        /// sent, its service id is written back as the subtitle, and it is flagged as sent.
        /// </summary>
        private void WyslijFakturyDoOdbiorcow(Package pakiet)
        {
            // The same FS flag refresh runs again in AktualizujStatusyFS during the same run.
            if (UstawieniaGlobalne.MozeFlagi)
            {
                try
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Sprawdzanie flag FS podmiotu", ERodzajInfo.Naglowek));
                    UstawieniaGlobalne.ERPHelper.Dokumenty.UzupelnijFlagi_FS();
                }
                catch (Exception ex)
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas uzupełniania flag FS podmiotu: " + ex.Message, ERodzajInfo.Blad));
                }
            }

            // A missing list info throws; DoWork's invoice step logs it and continues with the
            // flag steps.
            ListInfo listInfo = UstawieniaGlobalne.ApiHelper.PartnersManager.GetListInfo();
            if (listInfo == null) throw new Exception("Informacja o liście partnerów zwrócona przez serwis jest pusta");

            // Suma is the total partner count, and Idx counts across all pages. For example, 45
            // partners on 3 pages take Idx from 1 to 45.
            Suma = listInfo.ListSize;
            Idx = 0;
            // Pages are numbered from 1, up to and including Pages.
            for (int i = 1; i <= listInfo.Pages; i++)
            {
                if (docsSyncBgWorker.CancellationPending) break;
                List<Partner> partnerList = UstawieniaGlobalne.ApiHelper.PartnersManager.GetList(i);
                for (int j = 0; j < partnerList.Count; j++)
                {
                    // Idx is raised before the cancel check, so a cancelled partner is still
                    // counted.
                    Idx++;
                    if (docsSyncBgWorker.CancellationPending) break;

                    try
                    {
                        docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Sprawdzanie faktur dla partnera: " + partnerList[j].Name + " (" + partnerList[j].TaxId + ")", ERodzajInfo.Zwykly));

                        // An id below 1 means no ERP contractor has this NIP. The exception skips
                        // only this partner, and its message asks the user to add the contractor.
                        int partnerId = UstawieniaGlobalne.ERPHelper.Klienci.CzyIstnieje(partnerList[j].TaxId, ERozpoznajKontrahentaWg.NIP);
                        if (partnerId < 1) throw new Exception("Nie znaleziono w Subiekcie podmiotu z nr NIP " + partnerList[j].TaxId + ". Dodaj go do kartoteki Subiekta jeśli chcesz wysyłać faktury do tego odbiorcy");

                        // With no package, no start date is passed to the invoice search.
                        DateTime? dataOd = null;
                        if(pakiet != null)
                        {
                            // The search covers the package's backup window; for example, 30 days
                            // back from now.
                            dataOd = DateTime.Now.AddDays(-pakiet.DocumentsBackupDays);
                        }

                        List<DbRetUni> docList = UstawieniaGlobalne.ERPHelper.Dokumenty.ZnajdzFsDoWyslania(partnerId, dataOd);
                        docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Znaleziono " + docList.Count + " faktur do wysyłki", ERodzajInfo.Zwykly));
                        for (int d = 0; d < docList.Count; d++)
                        {
                            PreDokument preDoc = null;
                            try
                            {
                                // A failed load is rethrown, which leaves the document loop and
                                // skips the partner's remaining invoices; the partner-level catch
                                // logs it.
                                preDoc = UstawieniaGlobalne.ERPHelper.Dokumenty.Pobierz(docList[d].ID);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception("Nie udało się pobrać dokumentu " + docList[d].Value + " z Subiekta: " + ex.Message);
                            }
                            if (preDoc != null)
                            {
                                // Compared ignoring case. A null flag name never matches, so such
                                // invoices are sent.
                                if (preDoc.FlagaNazwa?.ToLower() == FlagiErpLinker.Pomin.ToLower())
                                {
                                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga(docList[d].Value + " - Pominięto ze względu na ustawioną flagę", ERodzajInfo.Zwykly));
                                    continue;
                                }

                                // The content is the XML form of PreDokument, the same format
                                // Konwertuj reads on the receiving side.
                                Document docToSend = new Document()
                                {
                                    Content = SerializujPreDokument(preDoc),
                                    DocumentDate = preDoc.DataUtworzenia,
                                    Number = preDoc.NumerPelny,
                                    PartnerTaxId = partnerList[j].TaxId,
                                    SenderStatus = EDocumentStatus.Active,
                                    Type = "FS"
                                };
                                int idZew = -1;
                                try
                                {
                                    // A failed send also abandons the rest of this partner's
                                    // invoices.
                                    idZew = UstawieniaGlobalne.ApiHelper.DocumentsManager.Send(docToSend);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("Nie można było dodać dokumentu do serwisu: " + ex.Message);
                                }

                                // The service id goes into the ERP subtitle, which
                                // AktualizujStatusyFS later parses to look the document up. A
                                // failure here is only a warning, and the invoice is still flagged
                                // as sent.
                                try { UstawieniaGlobalne.ERPHelper.Dokumenty.DopiszPodTytul(docList[d].ID, idZew.ToString()); }
                                catch (Exception ex)
                                { docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Nie udało sie dodać podtytułu z ID do FS " + docList[d].Value + " w Subiekcie - " + ex.Message, ERodzajInfo.Ostrzezenie)); }
                                try
                                {
                                    // Errors while setting the flag are dropped on purpose.
                                    if (UstawieniaGlobalne.MozeFlagi)
                                    {
                                        UstawieniaGlobalne.ERPHelper.Dokumenty.UstawFlage(docList[d].ID, FlagiErpLinker.Wyslany);
                                    }
                                }
                                catch (Exception) { }

                                docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Dodano dokument " + docList[d].Value + " do serwisu", ERodzajInfo.Sukces));
                            }
                            else docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Nie udało się pobrać poprawnie dokumentu " + docList[d].Value + " z bazy Subiekta", ERodzajInfo.Blad));

                            // Shows progress within the partner's invoices. The per-partner report
                            // after the loop then replaces it with the overall share.
                            docsSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(d + 1, docList.Count));
                        }
                        GC.Collect();
                    }
                    catch (Exception ex)
                    {
                        docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas operacji wysyłania faktur dla partnera na dokumencie: " + partnerList[j].Name + " (" + partnerList[j].TaxId + "): " + ex.Message, ERodzajInfo.Blad));
                    }

                    // The overall share; for example, partner 9 of 45 gives the percentage for
                    // 9/45.
                    docsSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(Idx, Suma));
                }
            }
        }

        /// <summary>
        /// Copies statuses from the service onto invoices already sent. Each sent FS in the backup
        /// window has its service id parsed from the ERP record, its document fetched, and its
        /// status turned into an ERP flag. The caller has already made sure the package is not
        /// null.
        /// </summary>
        private void AktualizujStatusyFS(Package pakiet)
        {
            if (UstawieniaGlobalne.MozeFlagi)
            {
                try
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Sprawdzanie flag FS podmiotu", ERodzajInfo.Naglowek));
                    UstawieniaGlobalne.ERPHelper.Dokumenty.UzupelnijFlagi_FS();
                }
                catch (Exception ex)
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas uzupełniania flag FS podmiotu: " + ex.Message, ERodzajInfo.Blad));
                }

                // The search window starts DocumentsBackupDays before now.
                DateTime dataOd = DateTime.Now.AddDays(-pakiet.DocumentsBackupDays);
                List<DbRetUni> listDok = new List<DbRetUni>();
                // A failed search is rethrown and logged by DoWork as a failed FS flag step.
                try { listDok = UstawieniaGlobalne.ERPHelper.Dokumenty.ZnajdzWyslaneFS(dataOd); }
                catch (Exception ex) { throw new Exception("Nie udało się pobrać listy wysłanych FS - " + ex.Message); }
                
                Suma = listDok.Count;
                Idx = 0;

                for (int i = 0; i < listDok.Count; i++)
                {
                    Idx++;
                    if (docsSyncBgWorker.CancellationPending) break;

                    try
                    {
                        // A non-numeric id throws a FormatException, which is logged for this
                        // document only.
                        int idZew = int.Parse(listDok[i].Value2);
                        Document docZew = null;
                        try { docZew = UstawieniaGlobalne.ApiHelper.DocumentsManager.Get(idZew); }
                        catch (Exception ex) { throw new Exception("Nie można było pobrać dokumentu o ID=" + idZew + " z serwisu: " + ex.Message); }

                        try
                        {
                            // Received maps to Odebrany, Done to Zrealizowany and Archive to
                            // Zafakturowany. Any other status leaves the flag unchanged, and
                            // errors while setting flags are ignored.
                            if (docZew.SenderStatus == EDocumentStatus.Received)
                            { UstawieniaGlobalne.ERPHelper.Dokumenty.UstawFlage(listDok[i].ID, FlagiErpLinker.Odebrany); }
                            else if (docZew.SenderStatus == EDocumentStatus.Done)
                            { UstawieniaGlobalne.ERPHelper.Dokumenty.UstawFlage(listDok[i].ID, FlagiErpLinker.Zrealizowany); }
                            else if (docZew.SenderStatus == EDocumentStatus.Archive)
                            { UstawieniaGlobalne.ERPHelper.Dokumenty.UstawFlage(listDok[i].ID, FlagiErpLinker.Zafakturowany); }
                        }
                        catch (Exception) { }
                    }
                    catch (Exception ex)
                    {
                        docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas operacji na dokumencie " + listDok[i].Value + ": " + ex.Message, ERodzajInfo.Blad));
                    }
                    finally
                    {
                        // Reported in finally, so failed documents still move the bar. A cancel
                        // breaks out before the try and reports nothing.
                        docsSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(Idx, Suma));
                    }
                }
            }
        }
        /// <summary>
        /// The reverse of AktualizujStatusyFS for orders. It reads the ERP flag of each received ZK
        /// in the backup window and sends the matching status to the service document whose id is
        /// stored on the record.
        /// </summary>
        private void WyslijStatusyZK(Package pakiet)
        {
            if (UstawieniaGlobalne.MozeFlagi)
            {
                try
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Sprawdzanie flag ZK podmiotu", ERodzajInfo.Naglowek));
                    UstawieniaGlobalne.ERPHelper.Dokumenty.UzupelnijFlagi_ZK();
                }
                catch (Exception ex)
                {
                    docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas uzupełniania flag ZK podmiotu: " + ex.Message, ERodzajInfo.Blad));
                }

                DateTime dataOd = DateTime.Now.AddDays(-pakiet.DocumentsBackupDays);
                List<DbRetUni> listDok = new List<DbRetUni>();
                // A failed search is rethrown and logged by DoWork as a failed ZK status step.
                try { listDok = UstawieniaGlobalne.ERPHelper.Dokumenty.ZnajdzOdebraneZK(dataOd); }
                catch (Exception ex) { throw new Exception("Nie udało się pobrać listy odebranych ZK - " + ex.Message); }
                
                Suma = listDok.Count;
                Idx = 0;

                for (int i = 0; i < listDok.Count; i++)
                {
                    Idx++;
                    if (docsSyncBgWorker.CancellationPending) break;

                    try
                    {
                        // Same id parsing as for invoices: a bad value is logged and the loop
                        // continues.
                        int idZew = int.Parse(listDok[i].Value2);
                        Document docZew = null;
                        try { docZew = UstawieniaGlobalne.ApiHelper.DocumentsManager.Get(idZew); }
                        catch (Exception ex) { throw new Exception("Nie można było pobrać dokumentu o ID=" + idZew + " z serwisu: " + ex.Message); }

                        try
                        {
                            // A blank flag sends nothing. Unlike the skip-flag check for invoices,
                            // the comparison here is case-sensitive.
                            string flaga = UstawieniaGlobalne.ERPHelper.Dokumenty.PobierzFlage(listDok[i].ID);
                            if (!string.IsNullOrWhiteSpace(flaga))
                            { 
                                // Zrealizowany maps to SetRealized, Zafakturowany to SetInvoiced
                                // and Odebrany to SetReceived. Other flags send no update.
                                if(flaga == FlagiErpLinker.Zrealizowany) { UstawieniaGlobalne.ApiHelper.DocumentsManager.SetRealized(docZew.Id); }
                                else if (flaga == FlagiErpLinker.Zafakturowany) { UstawieniaGlobalne.ApiHelper.DocumentsManager.SetInvoiced(docZew.Id); }
                                else if (flaga == FlagiErpLinker.Odebrany) { UstawieniaGlobalne.ApiHelper.DocumentsManager.SetReceived(docZew.Id); }
                            }
                        }
                        catch (Exception ex) { throw new Exception("Błąd podczas aktualizacji statusu w serwisie: " + ex.Message); }
                    }
                    catch (Exception ex)
                    {
                        docsSyncBgWorker.ReportProgress(0, new WiadomoscLoga("Błąd podczas operacji na dokumencie " + listDok[i].Value + ": " + ex.Message, ERodzajInfo.Blad));
                    }
                    finally
                    {
                        docsSyncBgWorker.ReportProgress(EltarelFunkcje.LiczProcent(Idx, Suma));
                    }
                }
            }
        }

        /// <summary>
        /// Copies one partner's import settings into the shared ERP helper before a ZK is created.
        /// A null partner gets a new default OdbiorcaUstawienia.
        /// </summary>
        private void UstawErpHelper(OdbiorcaUstawienia ustawieniaPartnera)
        {
            if(ustawieniaPartnera == null)
            {
                ustawieniaPartnera = new OdbiorcaUstawienia();
            }

            // Contractors are always matched by NIP here, the only customer field Konwertuj fills.
            UstawieniaGlobalne.ERPHelper.Ustawienia.RozpoznajKhPo_GT = ERozpoznajKontrahentaWg.NIP;
            UstawieniaGlobalne.ERPHelper.Ustawienia.RozpoznajTwPo_GT = ustawieniaPartnera.SyncDocRozponawanieProduktow;
            UstawieniaGlobalne.ERPHelper.Ustawienia.GdyNieRozpoznanoTowaru = ustawieniaPartnera.SyncDocGdyNieZnalezionoTw;
            UstawieniaGlobalne.ERPHelper.Ustawienia.StatusZk = ustawieniaPartnera.SyncDocUstawStatusZk;
            // Cleared first, so a partner without a category or warehouse does not inherit the
            // previous partner's.
            UstawieniaGlobalne.ERPHelper.Ustawienia.KategoriaDokId = -1;
            UstawieniaGlobalne.ERPHelper.Ustawienia.MagazynId = -1;

            // A blank category name leaves KategoriaDokId at -1.
            if (ustawieniaPartnera.SyncDocKategoria != null && !string.IsNullOrWhiteSpace(ustawieniaPartnera.SyncDocKategoria))
            {
                // The category is matched by name and the warehouse by symbol, both ignoring case.
                // When nothing matches, the id stays unset (-1).
                var kategoriaDoUstawienia = UstawieniaGlobalne.ERPHelper.KategorieDokumentow().FirstOrDefault(x => x.Nazwa.ToLower() == ustawieniaPartnera.SyncDocKategoria.ToLower());
                if (kategoriaDoUstawienia != null) UstawieniaGlobalne.ERPHelper.Ustawienia.KategoriaDokId = kategoriaDoUstawienia.ID;
            }

            if (ustawieniaPartnera.SyncDocMagazyn != null && !string.IsNullOrWhiteSpace(ustawieniaPartnera.SyncDocMagazyn))
            {
                // A missing warehouse symbol leaves MagazynId at -1, just as for the category.
                var magazynDoUstawienia = UstawieniaGlobalne.ERPHelper.Magazyny().FirstOrDefault(x => x.Symbol.ToLower() == ustawieniaPartnera.SyncDocMagazyn.ToLower());
                if (magazynDoUstawienia != null) UstawieniaGlobalne.ERPHelper.Ustawienia.MagazynId = magazynDoUstawienia.Id;
            }
        }

        #region GUI
        /// <summary>
        /// Clears only what is shown; nothing else keeps the log lines.
        /// </summary>
        private void buttonWyczyscLogi_Click(object sender, RoutedEventArgs e)
        {
            listBoxLogi.Items.Clear();
        }

        private void buttonKopiujLogi_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every item must be a ListBoxItem; any error from the cast or the clipboard is
                // swallowed and nothing is copied.
                string[] linie = listBoxLogi.Items.Cast<ListBoxItem>().Select(i => i.Content.ToString()).ToArray();
                Clipboard.SetText(string.Join(Environment.NewLine, linie));
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Callable from any thread, because the bar update goes through the dispatcher. Integer
        /// percent: 3 of 8 gives 37. A zero total, or a result above 100 such as 9 of 8, leaves the
        /// bar unchanged.
        /// </summary>
        public void GUI_OnPostepPrac(int idx, int suma)
        {
            if (suma > 0 && idx * 100 / suma <= 100)
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    progressBar.Value = idx * 100 / suma;
                }));
            }
        }
        public void ErpAPI_OnPostepPrac(int idx, int suma, string opisPrac = null)
        {

        }
        public void ShopAPI_OnPostepPrac(int idx, int suma, string opisPrac = "")
        {

        }

        /// <summary>
        /// Controls whose name contains "button" get help keyed by "tw_" plus the name. Other
        /// controls leave the help text unchanged, and anything that is not a Control shows the
        /// section help.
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
                WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "Dokumenty_Synchronizacja");
            }
        }

        private void labelWyslijSugestie_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opens a modal window tagged with the ERP company's NIP and this section's name.
            ZglosSugestieWindow okno = new ZglosSugestieWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Dokumenty");
            okno.ShowDialog();
        }
        private void labelZglosBlad_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same as the suggestion window, for error reports.
            ZglosBladWindow okno = new ZglosBladWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Dokumenty");
            okno.ShowDialog();
        }

        private void buttonWstrzymajWszystkie_Click(object sender, RoutedEventArgs e)
        {
            // Only sets CancellationPending. The run stops at its next check, and a stop caught
            // between steps is logged as an error and retried in 59 seconds.
            docsSyncBgWorker.CancelAsync();
        }
        #endregion

        /// <summary>
        /// Konwertuje dokument API do PreDokument
        /// </summary>
        /// <param name="doc">Dokument API</param>
        private PreDokument Konwertuj(Document doc, OdbiorcaUstawienia ustawieniaPartnera)
        {
            // Reads the sender's XML back into a PreDokument; the result is null if the content is
            // not one. The incoming document is then reshaped into a local ZK.
            PreDokument zwroc = null;

            XmlSerializer serializer = new XmlSerializer(typeof(PreDokument));
            using (StringReader reader = new StringReader(doc.Content))
            {
                zwroc = serializer.Deserialize(reader) as PreDokument;
            }

            if (zwroc != null)
            {
                // The sender's customer data is replaced by a contractor carrying only the
                // partner's tax id, which UstawErpHelper matches by NIP.
                zwroc.Klient = new PreKlient();
                zwroc.Klient.NIP = doc.PartnerTaxId;
                // The sender's full number is kept as the external number, and the local number
                // fields are cleared so the ERP gives the new ZK its own number.
                zwroc.NumerZewnetrzny = zwroc.NumerPelny;
                zwroc.NumerPelny = "";
                zwroc.Numer = null;
                zwroc.TypDokumentu = ETypDokumentu_HandloMag.ZK;
                zwroc.Magazyn = ustawieniaPartnera?.SyncDocMagazyn;
                zwroc.Kategoria = ustawieniaPartnera?.SyncDocKategoria;
            }

            return zwroc;
        }
        private string SerializujPreDokument(PreDokument preDok)
        {
            // Produces the XML that Konwertuj reads on the partner's side.
            XmlSerializer serializer = new XmlSerializer(typeof(PreDokument));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, preDok);
                return writer.ToString();
            }
        }
        /// <summary>
        /// Manual start. The IsBusy check stops a second RunWorkerAsync call while a run is active,
        /// and the finished run sets the countdown as usual.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!docsSyncBgWorker.IsBusy)
            {
                docsSyncBgWorker.RunWorkerAsync();
            }
        }
    }
}
