/*
 * Shows and saves the sync settings for products, customers and documents. It combines the stored
 * values in UIManager.Ustawienia with the package limits in UstawieniaGlobalne.MojPakiet and the
 * lists read through UstawieniaGlobalne.ERPHelper. LadujUstawienia fills the controls when the
 * control is built and again after each save. zapiszButton_Click copies the controls back into
 * UIManager.Ustawienia and persists them with UIManager.Zapisz. It then shortens the countdowns of
 * the three sync windows and starts or cancels their background workers, so those window
 * properties must be assigned before a save. The UI_Zaladowane flag gates saving, loading the
 * feature list and edit tracking. The reset buttons clear data on the sync server through
 * UstawieniaGlobalne.ApiHelper after the user confirms.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using NormeTor;
using System.Collections.Generic;

namespace erpLinker.Ustawienia
{
    /// <summary>
    /// Interaction logic for Ustawienia.xaml
    /// </summary>
    public partial class Ustawienia : UserControl
    {
        /// <summary>
        /// The save handler reads timer_Sekund and the background worker from this window and the
        /// two below without a null check. If one is unset, the exception reaches the save
        /// handler's catch after UIManager.Zapisz has already written the settings.
        /// </summary>
        public erpLinker.Towary.Synchronizacja SynchroTowaryWindow { get; set; }
        public erpLinker.Kontrahenci.Synchronizacja SynchroKontrahentowWindow { get; set; }
        public erpLinker.Dokumenty.Synchronizacja SynchroDokumentowWindow { get; set; }
        /// <summary>
        /// True only after a load that passed the connection check. The save, feature loading and
        /// edit-tracking handlers all return or do nothing while it is false.
        /// </summary>
        private bool UI_Zaladowane = false;
        /// <summary>
        /// Set to true by the text, selection and checkbox change handlers, but only once
        /// UI_Zaladowane is true.
        /// </summary>
        private bool Edytowano = false;
        private string textFunkcjaNiedostepna = "Funkcja niedostępna w Twoim pakiecie";
        /// <summary>
        /// Rebuilt on every load from the ERP warehouse list and bound to dgvMagazyny. On save,
        /// this same list instance is assigned to the settings, so ticks made in the grid are what
        /// get stored.
        /// </summary>
        private List<WybraneMagazynyUstawienia> WybraneMagazyny { get; set; } = new List<WybraneMagazynyUstawienia>();

        public Ustawienia()
        {
            InitializeComponent();
            // Keeps the feature list empty, so ZaladujCechy fetches it from the ERP only when the
            // feature option is first needed.
            comboBoxCechy.ItemsSource = null;

            // When the API or ERP is not available, this only disables the three groups and leaves
            // UI_Zaladowane false.
            LadujUstawienia();
        }

        /// <summary>
        /// Each of the three sections is filled inside its own try block. A failure in one section
        /// shows a warning, and the remaining sections still load.
        /// </summary>
        public void LadujUstawienia()
        {
            // Both flags must be true. Otherwise no control is filled, and the three groups stay
            // disabled.
            if (!(UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione))
            {
                groupBoxUstawieniaProd.IsEnabled = false;
                groupBoxUstawieniaKh.IsEnabled = false;
                groupBoxUstawieniaDoc.IsEnabled = false;
            }
            else
            {
                groupBoxUstawieniaProd.IsEnabled = true;
                groupBoxUstawieniaKh.IsEnabled = true;
                groupBoxUstawieniaDoc.IsEnabled = true;

                #region PRODUKTY

                try
                {
                    // Replaces the blanket enable above with the package's product-sync
                    // permission.
                    groupBoxUstawieniaProd.IsEnabled = UstawieniaGlobalne.MojPakiet.ProductsSync;

                    checkBoxSyncProduktow.IsChecked = UIManager.Ustawienia.Prod_Synchronizuj;
                    // The status labels stay empty when the feature is in the package and show the
                    // unavailable text otherwise.
                    labelSyncProduktowStatus.Content = (UstawieniaGlobalne.MojPakiet.ProductsSync ? "" : textFunkcjaNiedostepna);
                    labelSyncStanyStatus.Content = (UstawieniaGlobalne.MojPakiet.StocksSync ? "" : textFunkcjaNiedostepna);

                    if (UstawieniaGlobalne.MojPakiet.ProductsSync)
                    {
                        labelSyncProduktowInterwalStatus.Content = UstawieniaGlobalne.MojPakiet.ProductsSyncTime.ToString() + " min.";

                        // The displayed interval is never below the package minimum. With a
                        // minimum of 15 and a stored value of 5, the box shows 15; with a stored
                        // value of 30, it shows 30. Only the text is raised here; the stored value
                        // changes when it is saved.
                        if (UIManager.Ustawienia.Prod_SynchronizujInterwal < UstawieniaGlobalne.MojPakiet.ProductsSyncTime)
                        {
                            textBoxSyncProduktyInterwal.Text = UstawieniaGlobalne.MojPakiet.ProductsSyncTime.ToString();
                        }
                        else
                        {
                            textBoxSyncProduktyInterwal.Text = UIManager.Ustawienia.Prod_SynchronizujInterwal.ToString();
                        }

                        try
                        {
                            // The list fetched with true fills the purchase combo, and the list
                            // fetched with false fills the sales combo.
                            var cennikZakupu = UstawieniaGlobalne.ERPHelper.PobierzCenniki(true);
                            // Clearing ItemsSource first makes the combo rebind even when a reload
                            // passes a new list.
                            comboBoxSyncProduktowCennikZakupu.ItemsSource = null;
                            comboBoxSyncProduktowCennikZakupu.ItemsSource = cennikZakupu;
                            comboBoxSyncProduktowCennikZakupu.DisplayMemberPath = "Nazwa";

                            // Stored names are matched without regard to case. If no name is
                            // stored, the comparison is with null and nothing matches. An
                            // exception here, such as one from an entry with no name, is shown as
                            // a price-list warning, and loading continues.
                            var zakupowaWybrana = cennikZakupu.FirstOrDefault(x => x.Nazwa.ToLower() == UIManager.Ustawienia.Prod_CennikZakupu?.ToLower());
                            // Without a match, the purchase combo falls back to the last list
                            // entry and the sales combo to the first. An empty list leaves the
                            // selection null.
                            if (zakupowaWybrana != null)
                                comboBoxSyncProduktowCennikZakupu.SelectedItem = zakupowaWybrana;
                            else comboBoxSyncProduktowCennikZakupu.SelectedItem = cennikZakupu.LastOrDefault();

                            var cennikSprzedazy = UstawieniaGlobalne.ERPHelper.PobierzCenniki(false);
                            comboBoxSyncProduktowCennikSprzedazy.ItemsSource = null;
                            comboBoxSyncProduktowCennikSprzedazy.ItemsSource = cennikSprzedazy;
                            comboBoxSyncProduktowCennikSprzedazy.DisplayMemberPath = "Nazwa";

                            var sprzedazWybrana = cennikSprzedazy.FirstOrDefault(x => x.Nazwa.ToLower() == UIManager.Ustawienia.Prod_CennikSprzedazy?.ToLower());
                            if (sprzedazWybrana != null)
                                comboBoxSyncProduktowCennikSprzedazy.SelectedItem = sprzedazWybrana;
                            else comboBoxSyncProduktowCennikSprzedazy.SelectedItem = cennikSprzedazy.FirstOrDefault();
                        }
                        catch (Exception ex)
                        {
                            // This catch covers only the price lists, so the warehouse and image
                            // settings below still load.
                            MessageBox.Show("Błąd podczas ładowania ustawień cen produktów:\n\n" + ex.Message, "Błąd ustawień cen produktów", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }

                        try
                        {
                            checkBoxSyncStanow.IsChecked = UIManager.Ustawienia.Prod_WysylajStany;

                            // Entries with a blank symbol are skipped. Each remaining warehouse
                            // takes its ticked state from the stored entry with the same symbol,
                            // compared without regard to case, or starts unticked. Stored
                            // warehouses that the ERP no longer returns are dropped.
                            var magazynyERP = UstawieniaGlobalne.ERPHelper.Magazyny();
                            WybraneMagazyny = new List<WybraneMagazynyUstawienia>();
                            for (int i = 0; i < magazynyERP.Count; i++)
                            {
                                if (!string.IsNullOrWhiteSpace(magazynyERP[i]?.Symbol))
                                {
                                    // If the stored list holds two entries with the same symbol,
                                    // FirstOrDefault takes the first one.
                                    var wybMag = UIManager.Ustawienia.Prod_Stany_WybraneMagazyny.FirstOrDefault(x => x.Symbol.ToLower() == magazynyERP[i].Symbol.ToLower());
                                    if (wybMag != null)
                                    {
                                        WybraneMagazyny.Add(new WybraneMagazynyUstawienia()
                                        {
                                            Symbol = wybMag.Symbol,
                                            Wybrany = wybMag.Wybrany
                                        });
                                    }
                                    else
                                    {
                                        WybraneMagazyny.Add(new WybraneMagazynyUstawienia()
                                        {
                                            Symbol = magazynyERP[i].Symbol,
                                            Wybrany = false
                                        });
                                    }
                                    
                                }
                            }

                            // At least one warehouse ends up ticked. For example, if the ERP
                            // returns A, B and C and only B is stored, unticked, all three start
                            // unticked and A becomes ticked.
                            if (WybraneMagazyny.Count > 0)
                            {
                                if (WybraneMagazyny.All(x => !x.Wybrany))
                                {
                                    WybraneMagazyny[0].Wybrany = true;
                                }
                            }

                            // Items.Clear is allowed only while ItemsSource is null; WPF throws if
                            // Items is changed while a source is bound. That is why the source is
                            // removed before clearing and rebinding.
                            dgvMagazyny.ItemsSource = null;
                            dgvMagazyny.Items.Clear();
                            dgvMagazyny.ItemsSource = WybraneMagazyny;

                            checkBoxUwzgledniajRezerwacje.IsChecked = UIManager.Ustawienia.Prod_Stany_UwzgledniajRezerwacje;
                            textBoxStanyPomniejWartosc.Text = UIManager.Ustawienia.Prod_Stany_Pomniejszaj.ToString();

                            // Without stock sync in the package, the stock group is disabled and
                            // the checkbox is cleared, so the next save stores false.
                            groupBoxStany.IsEnabled = UstawieniaGlobalne.MojPakiet.StocksSync;
                            if (!(UstawieniaGlobalne.MojPakiet.StocksSync))
                            {
                                checkBoxSyncStanow.IsChecked = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Błąd podczas ładowania ustawień magazynów produktów:\n\n" + ex.Message, "Błąd ustawień magazynów produktów", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }


                        // The image group is enabled only when the package's image limit is
                        // greater than zero.
                        groupBoxZdjecia.IsEnabled = UstawieniaGlobalne.MojPakiet.ImagesLimit > 0;
                        checkBoxSyncProduktowZdjecia.IsChecked = UIManager.Ustawienia.Prod_WysylajZdjecia;
                        textBoxSyncZdjeciaLimit.Text = UIManager.Ustawienia.Prod_ZdjeciaMaxDo.ToString();

                        // The radio button is chosen from the stored enum value. If none of these
                        // values matches, no radio button is set by this code.
                        if (UIManager.Ustawienia.Prod_WysylajProdukty == EWysylajTowary.Wszystkie)
                        {
                            radioWszystkie.IsChecked = true;
                        }
                        else if (UIManager.Ustawienia.Prod_WysylajProdukty == EWysylajTowary.DoSklepuInternetowego)
                        {
                            radioDoSklepu.IsChecked = true;
                        }
                        else if (UIManager.Ustawienia.Prod_WysylajProdukty == EWysylajTowary.DoSerwisuAukcyjnego)
                        {
                            radioDoAukcyjnego.IsChecked = true;
                        }
                        else if (UIManager.Ustawienia.Prod_WysylajProdukty == EWysylajTowary.DoSprzedazyMobilnej)
                        {
                            radioDoMobilnej.IsChecked = true;
                        }
                        else if (UIManager.Ustawienia.Prod_WysylajProdukty == EWysylajTowary.ZCecha)
                        {
                            radioZCecha.IsChecked = true;
                            // This only sets the combo text to the stored name. The feature list
                            // itself is still unloaded at this point.
                            comboBoxCechy.Text = UIManager.Ustawienia.Prod_WysylajProdukty_Cecha;
                        }
                    }
                    else
                    {
                        // The interval box is left as it is; only the label shows the placeholder.
                        labelSyncProduktowInterwalStatus.Content = "---";
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Błąd podczas ładowania ustawień produktów:\n\n" + ex.Message, "Błąd ustawień produktów", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                #endregion

                #region KONTRAHENCI

                try
                {
                    // Same pattern as products: the group follows the package, and the interval is
                    // raised to the package minimum.
                    groupBoxUstawieniaKh.IsEnabled = UstawieniaGlobalne.MojPakiet.CustomersSync;

                    checkBoxSyncKontrahentow.IsChecked = UIManager.Ustawienia.Kh_Synchronizuj;
                    labelSyncKontrahentowStatus.Content = (UstawieniaGlobalne.MojPakiet.CustomersSync ? "" : textFunkcjaNiedostepna);

                    if (UstawieniaGlobalne.MojPakiet.CustomersSync)
                    {
                        labelSyncKontrahentowInterwalStatus.Content = UstawieniaGlobalne.MojPakiet.CustomersSyncTime.ToString() + " min.";

                        // Example: a package minimum of 10 with a stored value of 3 shows 10.
                        if (UIManager.Ustawienia.Kh_SynchronizujInterwal < UstawieniaGlobalne.MojPakiet.CustomersSyncTime)
                        {
                            textBoxSyncKontrahenciInterwal.Text = UstawieniaGlobalne.MojPakiet.CustomersSyncTime.ToString();
                        }
                        else
                        {
                            textBoxSyncKontrahenciInterwal.Text = UIManager.Ustawienia.Kh_SynchronizujInterwal.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Błąd podczas ładowania ustawień kontrahentów:\n\n" + ex.Message, "Błąd ustawień kontrahentów", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                #endregion

                #region DOKUMENTY

                try
                {
                    // Same pattern for documents, in its own try block.
                    groupBoxUstawieniaDoc.IsEnabled = UstawieniaGlobalne.MojPakiet.DocumentsSync;

                    checkBoxSyncDokumentow.IsChecked = UIManager.Ustawienia.Doc_Synchronizuj;
                    labelSyncDokumentowStatus.Content = (UstawieniaGlobalne.MojPakiet.DocumentsSync ? "" : textFunkcjaNiedostepna);

                    if (UstawieniaGlobalne.MojPakiet.DocumentsSync)
                    {
                        labelSyncDokumentowInterwalStatus.Content = UstawieniaGlobalne.MojPakiet.DocumentsSyncTime.ToString() + " min.";

                        if (UIManager.Ustawienia.Doc_SynchronizujInterwal < UstawieniaGlobalne.MojPakiet.DocumentsSyncTime)
                        {
                            textBoxSyncDokumentyInterwal.Text = UstawieniaGlobalne.MojPakiet.DocumentsSyncTime.ToString();
                        }
                        else
                        {
                            textBoxSyncDokumentyInterwal.Text = UIManager.Ustawienia.Doc_SynchronizujInterwal.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Błąd podczas ładowania ustawień dokumentów:\n\n" + ex.Message, "Błąd ustawień dokumentów", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                #endregion

            }

            // Set only after a full load, so the change handlers that fire while the fields are
            // being filled do not mark the form as edited. It stays false when the connection
            // check fails, so a save then writes nothing over the stored settings.
            UI_Zaladowane = UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione;
        }

        /// <summary>
        /// Fetches the ERP features once and selects the stored feature, compared without regard to
        /// case, or null if it is not found. Called when the feature radio is checked, when the
        /// combo is clicked and before a save with the feature option.
        /// </summary>
        private void ZaladujCechy()
        {
            if (!UI_Zaladowane)
                return;

            // After the list has items, later calls do nothing, so a selection the user has made
            // is not overwritten.
            if (comboBoxCechy.ItemsSource == null || comboBoxCechy.Items.Count == 0)
            {
                var cechy = UstawieniaGlobalne.ERPHelper.Towary.PobierzCechy();
                comboBoxCechy.ItemsSource = null;
                comboBoxCechy.ItemsSource = cechy;
                comboBoxCechy.DisplayMemberPath = "Nazwa";

                var cechaWybrana = cechy.FirstOrDefault(x => x.Nazwa.ToLower() == UIManager.Ustawienia.Prod_WysylajProdukty_Cecha?.ToLower());
                comboBoxCechy.SelectedItem = cechaWybrana;
            }
        }

        /// <summary>
        /// Rejects any typed input that contains a non-digit. For example, "7" passes, but "-" or
        /// "," is blocked. Text that arrives another way is parsed with TryParse on save, so text
        /// that is not a number leaves the stored value unchanged.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Returns without saving unless the load succeeded. Any exception in the try block,
        /// including a rejected feature choice, is shown as a save error.
        /// </summary>
        private void zapiszButton_Click(object sender, RoutedEventArgs e)
        {
            if (!UI_Zaladowane)
                return;

            try
            {
                #region PRODUKTY

                // A feature must be chosen before anything is written, so a rejected save changes
                // no settings. The feature list is loaded first, which selects the stored feature.
                if (radioZCecha.IsChecked == true)
                {
                    ZaladujCechy();
                    if (comboBoxCechy.SelectedItem == null)
                        throw new Exception("Należy wybrać cechę z jaką mają być eksportowane produkty");
                }
                // IsChecked.Value throws if a checkbox is in the indeterminate (null) state; the
                // catch below reports that as a save error.
                UIManager.Ustawienia.Prod_Synchronizuj = checkBoxSyncProduktow.IsChecked.Value;
                // Empty or non-numeric text keeps the previous interval. A parsed value is stored
                // as typed; only loading raises it to the package minimum.
                if (int.TryParse(textBoxSyncProduktyInterwal.Text.Trim(), out int prodInterwal))
                    UIManager.Ustawienia.Prod_SynchronizujInterwal = prodInterwal;

                // The combo's Text is the displayed Nazwa of the selected item, so the price list
                // is stored by name. That name is matched again on the next load.
                UIManager.Ustawienia.Prod_CennikZakupu = comboBoxSyncProduktowCennikZakupu.Text;
                UIManager.Ustawienia.Prod_CennikSprzedazy = comboBoxSyncProduktowCennikSprzedazy.Text;

                UIManager.Ustawienia.Prod_WysylajZdjecia = checkBoxSyncProduktowZdjecia.IsChecked.Value;
                if (int.TryParse(textBoxSyncZdjeciaLimit.Text.Trim(), out int zjLimit))
                    UIManager.Ustawienia.Prod_ZdjeciaMaxDo = zjLimit;

                UIManager.Ustawienia.Prod_WysylajStany = checkBoxSyncStanow.IsChecked.Value;
                // The grid's bound list is stored as it is, including the ticks the user changed.
                UIManager.Ustawienia.Prod_Stany_WybraneMagazyny = WybraneMagazyny;
                UIManager.Ustawienia.Prod_Stany_UwzgledniajRezerwacje = checkBoxUwzgledniajRezerwacje.IsChecked.Value;
                if (int.TryParse(textBoxStanyPomniejWartosc.Text.Trim(), out int stPomniejWartosc))
                    UIManager.Ustawienia.Prod_Stany_Pomniejszaj = stPomniejWartosc;

                // If no radio button is checked, the previous enum value is kept.
                if (radioWszystkie.IsChecked == true)
                {
                    UIManager.Ustawienia.Prod_WysylajProdukty = EWysylajTowary.Wszystkie;
                }
                else if (radioDoSklepu.IsChecked == true)
                {
                    UIManager.Ustawienia.Prod_WysylajProdukty = EWysylajTowary.DoSklepuInternetowego;
                }
                else if (radioDoAukcyjnego.IsChecked == true)
                {
                    UIManager.Ustawienia.Prod_WysylajProdukty = EWysylajTowary.DoSerwisuAukcyjnego;
                }
                else if (radioDoMobilnej.IsChecked == true)
                {
                    UIManager.Ustawienia.Prod_WysylajProdukty = EWysylajTowary.DoSprzedazyMobilnej;
                }
                else if (radioZCecha.IsChecked == true)
                {
                    UIManager.Ustawienia.Prod_WysylajProdukty = EWysylajTowary.ZCecha;
                }
                // The feature name is stored whichever radio button is chosen.
                UIManager.Ustawienia.Prod_WysylajProdukty_Cecha = comboBoxCechy.Text;

                #endregion

                #region KONTRAHENCI

                UIManager.Ustawienia.Kh_Synchronizuj = checkBoxSyncKontrahentow.IsChecked.Value;
                if (int.TryParse(textBoxSyncKontrahenciInterwal.Text.Trim(), out int khInterwal))
                    UIManager.Ustawienia.Kh_SynchronizujInterwal = khInterwal;

                #endregion

                #region DOKUMENTY

                UIManager.Ustawienia.Doc_Synchronizuj = checkBoxSyncDokumentow.IsChecked.Value;
                if (int.TryParse(textBoxSyncDokumentyInterwal.Text.Trim(), out int docInterwal))
                    UIManager.Ustawienia.Doc_SynchronizujInterwal = docInterwal;

                #endregion


                // The settings are persisted before the timers and workers are touched. A later
                // exception still shows a save error, although the settings are already written.
                UIManager.Zapisz();
                MessageBox.Show("Ustawienia zostały zapisane pomyśłnie", "Zapisano", MessageBoxButton.OK, MessageBoxImage.Information);

                // timery - sprawdzenie czy ustawienia nie wymuszają szybszej aktualizacji timera
                if (SynchroKontrahentowWindow.timer_Sekund >= UIManager.Ustawienia.Kh_SynchronizujInterwal * 60)
                    SynchroKontrahentowWindow.timer_Sekund = UIManager.Ustawienia.Kh_SynchronizujInterwal * 60;
                // The timers are only ever shortened, never lengthened. If a timer's count (in
                // seconds) is at or above the newly saved interval (in minutes), it is clamped to
                // that interval. Example: count 900, interval saved as 10 gives count 600; count
                // 500 stays 500.
                if (SynchroTowaryWindow.timer_Sekund >= UIManager.Ustawienia.Prod_SynchronizujInterwal * 60)
                    SynchroTowaryWindow.timer_Sekund = UIManager.Ustawienia.Prod_SynchronizujInterwal * 60;
                if (SynchroDokumentowWindow.timer_Sekund >= UIManager.Ustawienia.Doc_SynchronizujInterwal * 60)
                    SynchroDokumentowWindow.timer_Sekund = UIManager.Ustawienia.Doc_SynchronizujInterwal * 60;

                // uruchomienie workerów
                if (!UIManager.Ustawienia.Kh_Synchronizuj)
                    SynchroKontrahentowWindow.khSyncBgWorker.CancelAsync();
                else if (!SynchroKontrahentowWindow.khSyncBgWorker.IsBusy)
                    SynchroKontrahentowWindow.khSyncBgWorker.RunWorkerAsync();

                // An unchecked option only requests cancellation, which the worker must honour,
                // and BackgroundWorker throws if it does not support cancellation. A checked
                // option starts an idle worker; a worker that is already running is left alone.
                if (!UIManager.Ustawienia.Prod_Synchronizuj)
                    SynchroTowaryWindow.prodSyncBgWorker.CancelAsync();
                else if (!SynchroTowaryWindow.prodSyncBgWorker.IsBusy)
                    SynchroTowaryWindow.prodSyncBgWorker.RunWorkerAsync();

                if (!UIManager.Ustawienia.Doc_Synchronizuj)
                    SynchroDokumentowWindow.docsSyncBgWorker.CancelAsync();
                else if (!SynchroDokumentowWindow.docsSyncBgWorker.IsBusy)
                    SynchroDokumentowWindow.docsSyncBgWorker.RunWorkerAsync();

                // Reloading shows the saved values with the intervals raised to the minimum. It
                // also builds a new warehouse list, so later grid changes no longer touch the
                // stored instance until the next save. UI_Zaladowane is already true during this
                // reload, so any change events raised while refilling set Edytowano.
                LadujUstawienia();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił błąd podczas zapisu ustawień:\n\n" + ex.Message, "Błąd zapisu", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Enables the feature combo only for the feature radio and fills it at that point. Before
        /// loading it does nothing, so radio changes made while loading leave the combo's enabled
        /// state untouched.
        /// </summary>
        private void radio_Checked(object sender, RoutedEventArgs e)
        {
            if (!UI_Zaladowane)
                return;

            if (radioZCecha.IsChecked == true)
            {
                comboBoxCechy.IsEnabled = true;
                ZaladujCechy();
            }
            else
            {
                comboBoxCechy.IsEnabled = false;
            }
        }

        /// <summary>
        /// Clicking the combo also triggers the one-time fetch, because the feature list is not
        /// loaded in advance.
        /// </summary>
        private void comboBoxCechy_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ZaladujCechy();
        }

        /// <summary>
        /// Runs only after a Yes answer. The button text changes while the call runs and is
        /// restored after both success and failure.
        /// </summary>
        private void buttonResetProducts_Click(object sender, RoutedEventArgs e)
        {
            var r = MessageBox.Show("Nastąpi wyczyszczenie bazy produktów na Twoim koncie w chmurze. Konieczne będzie ponowne ich wysłanie do chmury, aby Twoim Partnerzy mogli znowu pobierać produkty.\n\nCzy na pewno chcesz wyczyścić bazę produktów na serwerze synchronizacji?", "Czy na pewno usunąć produkty z serwisu?", MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (r == MessageBoxResult.Yes)
            {
                var oldText = buttonTbResetProducts.Text;
                try
                {
                    buttonTbResetProducts.Text = "Trwa usuwanie...";            
                    // Reset returns the number of products removed on the server, which is
                    // reported to the user.
                    int usunieto = UstawieniaGlobalne.ApiHelper.ProductsManager.Reset();
                    MessageBox.Show("Usunięto " + usunieto.ToString() + " produktów na serwerze synchronizacji", "Usunięto", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Wystąpił błąd podczas operacji:\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                buttonTbResetProducts.Text = oldText;
            }
        }

        /// <summary>
        /// Same flow as the product reset, for customers.
        /// </summary>
        private void buttonResetCustomers_Click(object sender, RoutedEventArgs e)
        {
            var r = MessageBox.Show("Nastąpi wyczyszczenie bazy kontrahentów na Twoim koncie w chmurze. Konieczne będzie ponowne ich wysłanie do chmury, aby Twoim Partnerzy mogli znowu pobierać kartotekę kontrahentów.\n\nCzy na pewno chcesz wyczyścić bazę kontrahentów na serwerze synchronizacji?", "Czy na pewno usunąć kontrahentów z serwisu?", MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (r == MessageBoxResult.Yes)
            {
                var oldText = buttonTbResetCustomers.Text;
                try
                {
                    buttonTbResetCustomers.Text = "Trwa usuwanie...";
                    int usunieto = UstawieniaGlobalne.ApiHelper.CustomersManager.Reset();
                    MessageBox.Show("Usunięto " + usunieto.ToString() + " kontrahentów na serwerze synchronizacji", "Usunięto", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Wystąpił błąd podczas operacji:\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                buttonTbResetCustomers.Text = oldText;
            }
        }

        /// <summary>
        /// Same flow for documents; the confirmation warns that issued documents will be sent
        /// again.
        /// </summary>
        private void buttonResetDocuments_Click(object sender, RoutedEventArgs e)
        {
            var r = MessageBox.Show("Nastąpi wyczyszczenie bazy dokumentów na Twoim koncie w chmurze. Oznacza to, że program ponownie będzie próbował wysyłać wystawione przez Ciebie faktury i zamówienia wystawione przez Twoich partnerów?", "Czy na pewno usunąć wszystkie dokumenty z serwisu?", MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (r == MessageBoxResult.Yes)
            {
                var oldText = buttonTbResetDocuments.Text;
                try
                {
                    buttonTbResetDocuments.Text = "Trwa usuwanie...";
                    int usunieto = UstawieniaGlobalne.ApiHelper.DocumentsManager.Reset();
                    MessageBox.Show("Usunięto " + usunieto.ToString() + " dokumentów na serwerze synchronizacji", "Usunięto", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Wystąpił błąd podczas operacji:\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                buttonTbResetDocuments.Text = oldText;
            }
        }

        /// <summary>
        /// Edits only count after a full load, so filling the boxes while loading does not mark the
        /// form as edited.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (UI_Zaladowane)
                Edytowano = true;
        }

        /// <summary>
        /// Mouse enter and mouse leave pass the same arguments, with the section name "Ustawienia".
        /// A sender that is not a Control is passed as null.
        /// </summary>
        private void control_MouseEnter(object sender, MouseEventArgs e)
        {
            WskazowkiPomoc.PobierzPomoc(textBlockPomocy, sender as Control, "Ustawienia");
        }

        private void control_MouseLeave(object sender, MouseEventArgs e)
        {
            WskazowkiPomoc.PobierzPomoc(textBlockPomocy, sender as Control, "Ustawienia");
        }

        /// <summary>
        /// Only selection changes after loading mark the form as edited.
        /// </summary>
        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (UI_Zaladowane)
                Edytowano = true;
        }

        private void labelWyslijSugestie_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The report dialogs receive the entity's NIP from the ERP and the section name, and
            // they block until closed.
            ZglosSugestieWindow win = new ZglosSugestieWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Ustawienia");
            win.ShowDialog();
        }

        private void labelZglosBlad_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ZglosBladWindow win = new ZglosBladWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Ustawienia");
            win.ShowDialog();
        }

        /// <summary>
        /// Ticks made while the load is running are ignored; later ones mark the form as edited.
        /// </summary>
        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (UI_Zaladowane)
                Edytowano = true;
        }
    }
}
