/*
 * Drives a screen where staff start or stop two background jobs: one imports shop orders into the
 * accounting system and one syncs order statuses back. Each job uses its own button, which
 * switches between a start caption and a stop caption. Each worker's DoWork runs off the UI thread
 * and sends log messages through ReportProgress. The ProgressChanged handlers, on the UI thread,
 * read shared static counters and description strings to update labels and bars, and append
 * messages to that job's log list. RunWorkerCompleted unlocks the settings panel through UstawUI
 * and resets the bars. LadujUstawienia fills the warehouse and category lists, and edytowany
 * records edits made while the control is shown.
 */
using NormeTor;
using NormeTor.PreEncjeERP;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace erpLinker.Zamowienia
{
    public partial class Synchronizacja : UserControl
    {
        /// <summary>
        /// Both workers get their handlers, progress reporting and cancellation in the constructor,
        /// and each is both started and cancelled from its own button.
        /// </summary>
        public BackgroundWorker apiToErpWorker = new BackgroundWorker();
        public BackgroundWorker erpToApiWorker = new BackgroundWorker();

        #region Zmienne

        /// <summary>
        /// Set by any combo or checkbox change while the control is visible; while true,
        /// LadujUstawienia skips reloading unless forced, so pending choices are not overwritten.
        /// </summary>
        private bool edytowany = false;

        /// <summary>
        /// Static so code on the worker thread can leave a message here; the next ProgressChanged
        /// of the matching worker appends it to its log and sets it back to null, so a second
        /// message stored before that call replaces the first.
        /// </summary>
        private static WiadomoscLoga wiadomoscLog = null;
        private static WiadomoscLoga wiadomoscLogStatusy = null;

        #region Zmienne Stanu

        /// <summary>
        /// These counters and descriptions are static, so every instance of this control shares
        /// them; the ProgressChanged handlers compute a percentage only when the sum is above zero,
        /// which keeps them from dividing by zero.
        /// </summary>
        private static int orderIdx = 0;
        private static int ordersSum = 0;

        private static int rowOrderIdx = 0;
        private static int rowsOrderSum = 0;

        private static string opisPrac = "";

        private static int orderStatusIdx = 0;
        private static int orderStatusSum = 0;
        private static string opisPracStatusy = "";

        #endregion
        #endregion

        #region Konstruktor

        private List<string> dostepnePwAdvZK;

        /// <summary>
        /// Handlers are attached before either worker can run; ReportProgress throws
        /// InvalidOperationException unless WorkerReportsProgress is true, and CancelAsync needs
        /// WorkerSupportsCancellation. The warehouse combo then yields Symbol and the category
        /// combo yields ID as SelectedValue; the warehouse shows its Symbol, the category its Nazwa.
        /// </summary>
        public Synchronizacja()
        {
            InitializeComponent();
            this.apiToErpWorker.DoWork += apiToErpWorker_DoWork;
            this.apiToErpWorker.ProgressChanged += apiToErpWorker_ProgressChanged;
            this.apiToErpWorker.RunWorkerCompleted += apiToErpWorker_RunWorkerCompleted;
            this.apiToErpWorker.WorkerSupportsCancellation = true;
            this.apiToErpWorker.WorkerReportsProgress = true;

            this.erpToApiWorker.DoWork += erpToApiWorker_DoWork;
            this.erpToApiWorker.ProgressChanged += erpToApiWorker_ProgressChanged;
            this.erpToApiWorker.RunWorkerCompleted += erpToApiWorker_RunWorkerCompleted;
            this.erpToApiWorker.WorkerSupportsCancellation = true;
            this.erpToApiWorker.WorkerReportsProgress = true;

            WskazowkiPomoc.PobierzPomoc(this.textBlockPomocy, "Zamowienia", null);

            //Subiekt
            this.comboBoxMagazyn.DisplayMemberPath = "Symbol";
            this.comboBoxMagazyn.SelectedValuePath = "Symbol";
            this.comboBoxKategoria.DisplayMemberPath = "Nazwa";
            this.comboBoxKategoria.SelectedValuePath = "ID";
        }
        #endregion


        #region Ustawienia

        /// <summary>
        /// Reloads only when nothing is pending or odswiez is true. Each list is fetched in its own
        /// try, so a failure loading warehouses still lets categories load; a failing list shows a
        /// warning and stays empty. Binding null first clears the old items and selection before
        /// the fresh list is bound.
        /// </summary>
        public void LadujUstawienia(bool odswiez = false)
        {
            if (!edytowany || odswiez)
            {
                //Subiekt
                //wyczyszczenie struktur - ich powypełnienie umożliwi wybór wartości w ustawiniach synchronizacji
                try
                {
                    this.comboBoxMagazyn.ItemsSource = null;
                    this.comboBoxMagazyn.ItemsSource = UstawieniaGlobalne.ERPHelper.Magazyny();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Błąd przy pobieraniu magazynów z Subiekta:\n\n" + ex.Message, "Błąd wczytywania z Subiekta", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                try
                {
                    this.comboBoxKategoria.ItemsSource = null;
                    this.comboBoxKategoria.ItemsSource = UstawieniaGlobalne.ERPHelper.KategorieDokumentow();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Błąd przy pobieraniu kategorii z Subiekta:\n\n" + ex.Message, "Błąd wczytywania z Subiekta", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                // Rebinding can raise SelectionChanged, which sets edytowany when the control is
                // visible, so the flag is cleared after loading to keep a refresh from counting as
                // a user edit.
                edytowany = false;
            }
        }
        #endregion


        #region Metody

        #region buttonPobierzZamowienia_Click

        /// <summary>
        /// A null sender marks a call from code, and then no message boxes are shown. When idle,
        /// the import starts only if ERPUruchomione is true; otherwise a user click only gets a
        /// warning. When busy, a user click cancels only while the stop caption is visible.
        /// </summary>
        public void buttonPobierzZamowienia_Click(object sender, RoutedEventArgs e)
        {
            //uruchomienie/zatrzymanie backgroundWorkera
            if (!this.apiToErpWorker.IsBusy)
            {
                if (!UstawieniaGlobalne.ERPUruchomione)
                {
                    if (sender != null) MessageBox.Show("Uwaga!\n\nSfera Subiekta nie jest uruchomiona, więc moduł można traktować jedynie poglądowo." , "Brak sfery", MessageBoxButton.OK, MessageBoxImage.Warning );
                }
                else
                {
                    int action = 0;

                    if (edytowany && sender != null)
                    {
                        action = MessageBox.Show("Zmieniono ustawienia, ale ich nie zapisano. Czy zapisać te ustawienia przed synchronizacją?", "Czy zapisać ustawienia?", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel ? 1 : 0;
                    }
                    if (action != 0) { return; } //anulowano
                    
                    //wlaczenie/wylaczenie przycisków
                    UstawUI(false, this.buttonPobierzZamowienia.Name);
                    //uruchamnie worker workera
                    if (!this.apiToErpWorker.IsBusy)
                    {
                        // IsBusy is checked again because RunWorkerAsync throws
                        // InvalidOperationException if the worker is already running.
                        this.apiToErpWorker.RunWorkerAsync();
                    }

                    //focus na zakladke z logiem
                    this.tabItemSklepNexo.IsSelected = true;

                    return;
                }
            }
            else
            {
                if ( (sender != null) && (this.buttonPobierzZamPo.Visibility == Visibility.Visible) )
                {
                    // CancelAsync only sets CancellationPending; the caption reads
                    // "Zatrzymywanie..." until RunWorkerCompleted sets it back to ZATRZYMAJ.
                    this.apiToErpWorker.CancelAsync();
                    this.buttonPobierzZamPo.Text = "Zatrzymywanie...";
                }
                else
                {
                    if (sender != null) MessageBox.Show("Synchronizacja zamówień nadal trwa lub wątek jeszcze nie zakończył się poprawnie. Jeżeli problem będzie występował nadal, uruchom ponownie program.");
                }
            }
        }
        #endregion

        #region ApiToErp

        /// <summary>
        /// Runs on a thread-pool thread, so it changes no controls directly: it stores the step
        /// text in the static opisPrac and sends the start message as UserState for the UI thread
        /// to log.
        /// </summary>
        private void apiToErpWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //label poczatkowy
            opisPrac = "Pobieranie ustawień synchronizacji...";
            WiadomoscLoga wl = new WiadomoscLoga("Rozpoczęto import zamówień Prestashop -> Subiekt GT", ERodzajInfo.Naglowek);
            this.apiToErpWorker.ReportProgress(1, wl);
        }

        /// <summary>
        /// Runs on the UI thread and ignores ProgressPercentage; the bar comes from the static
        /// counters with integer division, e.g. orderIdx 3 and ordersSum 8 give label "3/8" and bar
        /// 37. The message passed in UserState is logged before any pending static message.
        /// </summary>
        private void apiToErpWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ordersSum > 0)
            {
                this.productsLabel.Content = orderIdx.ToString() + "/" + ordersSum.ToString();
                this.productsProgressBar.Value = orderIdx * 100 / ordersSum;
            }

            this.opisLabel.Content = opisPrac;

            if (e.UserState != null)
            {
                // The as-cast skips a UserState of any other type, so only WiadomoscLoga objects
                // reach the log.
                if (e.UserState as WiadomoscLoga != null)
                {
                    FunkcjeUI.DodajLogListBox(this.listBoxLogi, (WiadomoscLoga)e.UserState);
                }
            }

            if (wiadomoscLog != null)
            {
                FunkcjeUI.DodajLogListBox(this.listBoxLogi, wiadomoscLog);
                wiadomoscLog = null;
            }

        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends, whether it finished, was cancelled or threw;
        /// e.Error and e.Cancelled are not read, so every ending logs ZAKOŃCZONO and restores the
        /// start caption.
        /// </summary>
        private void apiToErpWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UstawUI(true, this.buttonPobierzZamowienia.Name);
            this.productsProgressBar.Value = 0;
            this.subProductsProgressBar.Value = 0;
            this.opisLabel.Content = "Zakończono";
            this.buttonPobierzZamPo.Text = "ZATRZYMAJ";
            FunkcjeUI.DodajLogListBox(this.listBoxLogi, new WiadomoscLoga("ZAKOŃCZONO", ERodzajInfo.Naglowek));
        }
        #endregion

        #region Ustawienie Statusów

        /// <summary>
        /// Uses the same guard as the import button: when idle and ERPUruchomione is false, a user
        /// click gets a warning and nothing else happens; when busy, a user click cancels only
        /// while the stop caption is visible.
        /// </summary>
        public void buttonSyncStatusyZamowien_Click(object sender, RoutedEventArgs e)
        {
            //uruchomienie/zatrzymanie backgroundWorkera
            if (!this.erpToApiWorker.IsBusy)
            {
                if (!UstawieniaGlobalne.ERPUruchomione)
                {
                    if (sender != null) MessageBox.Show("Uwaga!\n\nSfera Subiekta nie jest uruchomiona, więc moduł można traktować jedynie poglądowo.", "Brak sfery", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                UstawUI(false, this.buttonSyncStatusyZamowien.Name);
                this.erpToApiWorker.RunWorkerAsync();
                this.tabItemNexoSklep.IsSelected = true;
            }
            else
            {
                if ((sender != null) && (this.buttonStatusyZamPo.Visibility == Visibility.Visible))
                {
                    this.erpToApiWorker.CancelAsync();
                    this.buttonStatusyZamPo.Text = "Zatrzymywanie...";
                }
                else
                {
                    if (sender != null) MessageBox.Show("Synchronizacja zamówień z nadal trwa lub wątek jeszcze nie zakończył się poprawnie. Jeżeli problem będzie występował nadal, uruchom ponownie program.");
                }
            }
        }

        #region ErpToApi

        /// <summary>
        /// The status worker's counterpart of the import DoWork; it writes opisPracStatusy and
        /// sends its start message to the second log.
        /// </summary>
        private void erpToApiWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //label poczatkowy
            opisPracStatusy = "Pobieranie ustawień synchronizacji...";

            WiadomoscLoga wl = new WiadomoscLoga("Rozpoczęto synchronizację zamówień Subiekt GT -> Prestashop", ERodzajInfo.Naglowek);
            this.erpToApiWorker.ReportProgress(1, wl);
        }


        /// <summary>
        /// Works like the import handler but uses orderStatusIdx and orderStatusSum, e.g. 5 of 20
        /// sets the bar to 25, and sends messages to listBoxLogiNexoSklep.
        /// </summary>
        private void erpToApiWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.labelStatusy.Content = opisPracStatusy;

            if (orderStatusSum > 0)
            {
                this.labelStatusy.Content += " (" + orderStatusIdx.ToString() + "/" + orderStatusSum.ToString() + ")";
                this.progressBarStatusy.Value = orderStatusIdx * 100 / orderStatusSum;
            }

            if (e.UserState != null)
            {
                if (e.UserState as WiadomoscLoga != null)
                {
                    FunkcjeUI.DodajLogListBox(this.listBoxLogiNexoSklep, (WiadomoscLoga)e.UserState);
                }
            }

            if (wiadomoscLogStatusy != null)
            {
                FunkcjeUI.DodajLogListBox(this.listBoxLogiNexoSklep, wiadomoscLogStatusy);
                wiadomoscLogStatusy = null;
            }
        }

        /// <summary>
        /// Resets only the status controls, so a running import keeps its own bar and caption.
        /// </summary>
        private void erpToApiWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UstawUI(true, this.buttonSyncStatusyZamowien.Name);
            this.progressBarStatusy.Value = 0;
            this.labelStatusy.Content = "Zakończono";
            this.buttonStatusyZamPo.Text = "ZATRZYMAJ";
            FunkcjeUI.DodajLogListBox(this.listBoxLogiNexoSklep, new WiadomoscLoga("ZAKOŃCZONO", ERodzajInfo.Naglowek));
        }
        #endregion
        #endregion

        #region Inne

        #region UstawUI

        /// <summary>
        /// False locks the shared settings panel lewaStrona and shows the stop caption on the
        /// button whose Name equals wywolujacy; true unlocks the panel and restores that button's
        /// start caption. The other button's captions are left as they are.
        /// </summary>
        private void UstawUI(bool statusObjektow, string wywolujacy)
        {
            lewaStrona.IsEnabled = statusObjektow;
            if (statusObjektow)
            {
                #region Włączenie
                //Status
                if (this.buttonPobierzZamowienia.Name == wywolujacy)
                {
                    this.buttonPobierzZamPrzed.Visibility = Visibility.Visible;
                    this.buttonPobierzZamPo.Visibility = Visibility.Hidden;
                }

                //Ustawienie Statusów
                if (this.buttonSyncStatusyZamowien.Name == wywolujacy)
                {
                    this.buttonStatusyZamPrzed.Visibility = Visibility.Visible;
                    this.buttonStatusyZamPo.Visibility = Visibility.Hidden;
                }
                #endregion
            }
            else
            {
                #region Wyłączenie
                //Status
                if (this.buttonPobierzZamowienia.Name == wywolujacy)
                {
                    this.buttonPobierzZamPrzed.Visibility = Visibility.Hidden;
                    this.buttonPobierzZamPo.Visibility = Visibility.Visible;
                }

                //Ustawienie Statusów
                if (this.buttonSyncStatusyZamowien.Name == wywolujacy)
                {
                    this.buttonStatusyZamPrzed.Visibility = Visibility.Hidden;
                    this.buttonStatusyZamPo.Visibility = Visibility.Visible;
                }
                #endregion
            }

        }

        #endregion

        #region PostepPrac

        //progres bar i counter
        private void GUI_OnPostepPrac(int idx, int suma)
        {
            // Both overloads queue updates through Dispatcher.BeginInvoke, so a worker thread can
            // call them without waiting for the UI. This one expects suma above zero, e.g. idx 4
            // and suma 10 give bar 40 and label "4/10".
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                this.productsProgressBar.Value = idx * 100 / suma;
            }));
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                this.productsLabel.Content = idx.ToString() + "/" + suma.ToString();
            }));
        }

        //progress bar, counter i opis kroku
        private void GUI_OnPostepPrac(int idx, int suma, string opisPrac)
        {
            if (suma > 0)
            {
                // The percentage is computed on the calling thread, e.g. idx 7 and suma 20 give
                // 35; the bar is left alone when the percentage is above 100, and the description
                // is queued in both branches.
                int procent = idx * 100 / suma;
                if (procent <= 100)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                    {
                        this.subProductsProgressBar.Value = procent > 100 ? 100 : procent;
                    }));
                }
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                   this.opisLabel.Content = opisPrac;
                }));
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    this.opisLabel.Content = opisPrac;
                }));
            }
        }
        #endregion

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The visibility check stops selection changes made while the control is hidden, such
            // as rebinding in LadujUstawienia, from marking the settings as edited.
            if(this.IsVisible)
            edytowany = true;
        }

        private void CheckBox_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Checkboxes reuse the same edit rule; nulls are passed because Combo_SelectionChanged
            // ignores its arguments.
            this.Combo_SelectionChanged(null, null);
        }

        private void buttonWyczyscLogi_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the import log; the status log has its own button.
            this.listBoxLogi.Items.Clear();
        }

        private void buttonKopiujLogi_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cast throws if any entry is not a ListBoxItem, and Clipboard.SetText can
                // throw if another process holds the clipboard; the empty catch hides both, so
                // copying then does nothing.
                string[] items = this.listBoxLogi.Items.Cast<ListBoxItem>().Select(i => i.Content.ToString()).ToArray();
                Clipboard.SetText(String.Join(Environment.NewLine, items));
            }
            catch (Exception)
            {
            }
        }

        private void buttonWyczyscLogiNexoSklep_Click(object sender, RoutedEventArgs e)
        {
            this.listBoxLogiNexoSklep.Items.Clear();
        }

        private void buttonKopiujLogiNexoSklep_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the status log the same way as the import log, one entry per line.
                string[] items = this.listBoxLogiNexoSklep.Items.Cast<ListBoxItem>().Select(i => i.Content.ToString()).ToArray();
                Clipboard.SetText(String.Join(Environment.NewLine, items));
            }
            catch (Exception)
            {
            }
        }

        #region Mouse

        private void labelWyslijSugestie_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Passes NipPodmiotu and the section name "Zamowienia" to the form; ShowDialog blocks
            // until the window closes.
            ZglosSugestieWindow sw = new ZglosSugestieWindow((UstawieniaGlobalne.ERPHelper.NipPodmiotu()), "Zamowienia");
            sw.ShowDialog();
        }

        private void labelZglosBlad_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the bug-report form with the same arguments as the suggestion form, also
            // modally.
            ZglosBladWindow bw = new ZglosBladWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Zamowienia");
            bw.ShowDialog();
        }
        #endregion Mouse

        #endregion

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // "[^0-9]+" matches any non-digit, so marking the event Handled rejects the input;
            // only typed text passes through PreviewTextInput, and pasted text does not.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion
    }
}
