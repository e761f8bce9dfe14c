/*
 * Drives the main window: it loads saved settings, signs in to the trading service, tests the SQL
 * Server connection, starts the accounting system's automation layer and, once both links are up,
 * starts the three sync timers. Two flags in UstawieniaGlobalne gate everything: ApiPolaczone, set
 * by ZalogujDoAPI, and ERPUruchomione, set by UruchomERP. UruchomModuly and ZatrzymajModuly act
 * only when both flags are true, so whichever connection succeeds second is the one that starts
 * syncing. Handlers called from code pass a null sender, and that null silences message boxes and
 * skips the save. Closing the window only hides it; WylaczApke is the only path that shuts the
 * process down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using FontAwesome.WPF;
using erpLinkerApiConn;
using erpLinkerApiConn.Entities;
using System.Data.SqlClient;
using System.Data;
using System.Threading.Tasks;
using NormeTor;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace erpLinker
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Deklaracje
        /// <summary>
        /// Becomes true only after UI_Zaladuj has returned in the constructor, so it is still false
        /// while saved settings are being applied.
        /// </summary>
        public bool UI_Zaladowane { get; private set; }
        /// <summary>
        /// Connection used by the SQL test and the user query. buttonTestujSQL_Click replaces it
        /// with a new instance each time and disposes it when done.
        /// </summary>
        private SqlConnection sqlConn = new SqlConnection();
        /// <summary>
        /// Built from the form by PobierzDanePolaczeniaDB. It is set back to null when the SQL test
        /// fails, after which ZaladujLoginyPodmiotu cannot reopen the connection and loads nothing.
        /// </summary>
        private SqlConnectionStringBuilder serverConnBuilder;
        /// <summary>
        /// Users read from the selected database's pd_Uzytkownik table. It is the ItemsSource of
        /// the operator combo and is searched when a saved operator is restored.
        /// </summary>
        private List<InsUzytkownik> userzy = new List<InsUzytkownik>();
        /// <summary>
        /// Counts mouse entries into the info groups. Only the very first entry is ignored, because
        /// the counter is never reset.
        /// </summary>
        private int countNajechania = 0;
        /// <summary>
        /// Filled from ListaDostosowywacza once at startup.
        /// </summary>
        private List<string> PomijajBledyLista = new List<string>();
        /// <summary>
        /// Looked up from the "NotifyIcon" resource at the end of the constructor, so it is null
        /// while UI_Zaladuj runs.
        /// </summary>
        public TaskbarIcon taskBarIcon;
        /// <summary>
        /// Stays false until WylaczApke. While it is false, Window_Closing cancels the close and
        /// hides the window.
        /// </summary>
        private bool WylaczFull = false;
        #endregion
        #region Stałe
        #endregion
        #region Konstruktor

        public MainWindow()
        {
            // Pauses the UI thread for 1.5 s before any controls exist.
            System.Threading.Thread.Sleep(1500);
            InitializeComponent();
            // Must follow InitializeComponent and run before UI_Zaladuj, because UI_Zaladuj
            // touches named controls and may already log in and start the ERP.
            PomijajBledyLista = ListaDostosowywacza.PobierzListePomijajBlad();
            UI_Zaladuj();
            UI_Zaladowane = true;
            try
            {
                // The method is async void, so errors thrown after its first await never reach
                // this catch; it handles its own errors internally.
                PobierzInfoONowejWersji();
            }
            catch (Exception e)
            {
            }
            WskazowkiPomoc.PobierzPomoc(textBlockPomocy);

            // Gives the partner list and the settings page references to the three sync controls,
            // and gives each sync control a reference back to this window, so they can reach one
            // another without going through the window.
            Partnerzy_Lista.SynchroTowaryWindow = Towary_Synchronizacja;
            Partnerzy_Lista.SynchroKontrahentowWindow = Kontrahenci_Synchronizacja;
            Partnerzy_Lista.SynchroDokumentowWindow = Dokumenty_Synchronizacja;

            Ustawienia_Ustawienia.SynchroTowaryWindow = Towary_Synchronizacja;
            Ustawienia_Ustawienia.SynchroKontrahentowWindow = Kontrahenci_Synchronizacja;
            Ustawienia_Ustawienia.SynchroDokumentowWindow = Dokumenty_Synchronizacja;

            Towary_Synchronizacja.MainWindow = this;
            Kontrahenci_Synchronizacja.MainWindow = this;
            Dokumenty_Synchronizacja.MainWindow = this;

            // FindResource throws if no resource has this key. The icon is used for balloon tips
            // and is disposed in WylaczApke.
            taskBarIcon = (TaskbarIcon)FindResource("NotifyIcon");
        }

        #endregion


        private void Window_ContentRendered(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Applies saved settings in a fixed order: window geometry first, then service login, then
        /// the SQL test, and only then the ERP start. The ERP start needs the database and operator
        /// combos that the SQL test fills. Any exception here is shown as a single load error, and
        /// the remaining steps are skipped.
        /// </summary>
        private void UI_Zaladuj()
        {
            try
            {
                UIManager.Wczytaj();
                #region Startowanie i rozmiary okna
                // Zastosuj ustawienia startowe i czy okno ma być na środku ekranu
                if (UIManager.Ustawienia.Window_StateMaxim)
                {
                    WindowState = System.Windows.WindowState.Maximized;
                }
                else
                {
                    WindowState = System.Windows.WindowState.Normal;
                }

                // A stored size of 0 or less means nothing was saved, so the XAML default of
                // 1100×700 is kept.
                if (UIManager.Ustawienia.Window_height > 0)
                {
                    Height = UIManager.Ustawienia.Window_height;
                }

                if (UIManager.Ustawienia.Window_width > 0)
                {
                    Width = UIManager.Ustawienia.Window_width;
                }

                // A stored position is used only if it is not negative and not beyond the width or
                // height of the screen bounds, so a window saved on a wider layout is not placed
                // off-screen.
                if (UIManager.Ustawienia.Window_posX >= 0)
                {
                    if (UIManager.Ustawienia.Window_posX <= System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle).Bounds.Width)
                    {
                        this.Left = UIManager.Ustawienia.Window_posX;
                    }
                }

                if (UIManager.Ustawienia.Window_posY >= 0)
                {
                    if (UIManager.Ustawienia.Window_posY <= System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle).Bounds.Height)
                    {
                        this.Top = UIManager.Ustawienia.Window_posY;
                    }
                }

                // With both coordinates still at 0 (no usable saved position), the window is
                // centred instead.
                if (this.Top == 0 & this.Left == 0)
                {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                }

                #endregion
                try
                {
                    textBoxKodPartnera.Text = UIManager.Ustawienia.ApiKod;
                    textBoxLogin.Text = UIManager.Ustawienia.ApiLogin;
                    passwordBoxSerwis.Password = UIManager.Ustawienia.ApiHaslo;

                    // Signs in automatically only when code, login and password are all non-blank.
                    // The null sender makes a failure show a balloon tip instead of a dialog, and
                    // here the icon is not yet assigned, so nothing is shown.
                    if (!string.IsNullOrWhiteSpace(UIManager.Ustawienia.ApiKod) && !string.IsNullOrWhiteSpace(UIManager.Ustawienia.ApiLogin) && !string.IsNullOrWhiteSpace(UIManager.Ustawienia.ApiHaslo))
                    {
                        this.buttonZaloguj_Click(null, null);
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas logowania do serwisu: " + e.Message);
                }

                textBoxSqlSerwer.Text = UIManager.Ustawienia.SQL_Server;
                textBoxSqlUser.Text = UIManager.Ustawienia.SQL_User;
                passwordBoxSqlPassword.Password = UIManager.Ustawienia.SQL_Pass;
                checkBoxAutentykacja.IsChecked = UIManager.Ustawienia.SQL_Authentication;

                // SQL_ConfiguredOk is written by UI_Zapisz and buttonUruchomSfere_Click, so the
                // chain of SQL test, restored selections and ERP start is replayed only if the
                // previous session reached a working connection.
                if (UIManager.Ustawienia.SQL_ConfiguredOk == true)
                {
                    buttonTestujSQL_Click(null, null);
                    comboBoxPodmiotErp.Text = UIManager.Ustawienia.SQL_Database;
                    comboBoxOperatorErp.SelectedItem = userzy.FirstOrDefault(x => x.Operator == UIManager.Ustawienia.SGT_Operator);
                    passwordBoxHasloErp.Password = UIManager.Ustawienia.SGT_OperatorPass;
                    buttonUruchomSfere_Click(null, null);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Błąd podczas wczytywania ustawień użytkownika:\n\n" + e.Message);
            }

         
            
        }

        /// <summary>
        /// Copies the SQL fields and the window geometry into UIManager.Ustawienia and saves them.
        /// The API credentials are saved separately in buttonZaloguj_Click.
        /// </summary>
        private void UI_Zapisz()
        {
            try
            {
                UIManager.Ustawienia.SQL_Server = textBoxSqlSerwer.Text;
                UIManager.Ustawienia.SQL_User = textBoxSqlUser.Text;
                UIManager.Ustawienia.SQL_Pass = passwordBoxSqlPassword.Password;
                UIManager.Ustawienia.SQL_Authentication = checkBoxAutentykacja.IsChecked.Value;
                // The connection state is read back from the status label's text, so these exact
                // label strings act as state. Changing them in buttonTestujSQL_Click would change
                // the saved flag.
                if (labelSqlStatus.Content.ToString() == "Połączono")
                {
                    UIManager.Ustawienia.SQL_ConfiguredOk = true;
                }
                else
                {
                    UIManager.Ustawienia.SQL_ConfiguredOk = false;
                }
                UIManager.Ustawienia.SQL_Database = comboBoxPodmiotErp.Text;
                // When no operator is selected, the previously stored operator is left unchanged
                // rather than cleared.
                if (comboBoxOperatorErp.SelectedValue != null)
                {
                    UIManager.Ustawienia.SGT_Operator = comboBoxOperatorErp.SelectedValue.ToString();
                }
                
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    UIManager.Ustawienia.Window_StateMaxim = true;
                }
                else
                {
                    UIManager.Ustawienia.Window_StateMaxim = false;
                }
                UIManager.Ustawienia.Window_posX = Left;
                UIManager.Ustawienia.Window_posY = Top;
                UIManager.Ustawienia.Window_height = Height;
                UIManager.Ustawienia.Window_width = Width;

                UIManager.Zapisz();
            }
            catch (Exception e)
            {
                MessageBox.Show("Błąd podczas zapisywania ustawień użytkownika:\n\n" + e.Message);
            }

          
        }

        /// <summary>
        /// Shows the installed version, asks the service for the newest version off the UI thread,
        /// and colours the labels by comparing the two. Element 0 of the result is the version
        /// string and element 1 is an optional note. Any failure leaves the placeholders as they
        /// are.
        /// </summary>
        private async void PobierzInfoONowejWersji()
        {
            labelWersjaZainstalowana.Content = "1.0.0";
            try
            {
                string[] verInfo = await Task.Run(() => ApiZenrilor.PobierzInfoWersji("GT_S", "erpLinker"));
                if (verInfo[0] != null)
                {
                    textBoxWersjaNajnowszaWartosc.Text = verInfo[0];
                    try
                    {
                        // The versions compare part by part, so 1.2.10 ranks above 1.2.3 and
                        // 1.10 above 1.9.
                        Version wersjaApp = Version.Parse("1.0.0");
                        Version wersjaServer = Version.Parse(verInfo[0]);
                        // Equal versions colour the newest value as success. An older local
                        // version marks the installed label as an error and the newest as a
                        // warning. A newer local version changes no colours.
                        if (wersjaServer == wersjaApp)
                        {
                            textBoxWersjaNajnowszaWartosc.Foreground = UstawieniaGlobalne.KolorSukces;
                        }
                        else if (wersjaApp < wersjaServer)
                        {
                            labelWersjaZainstalowana.Foreground = UstawieniaGlobalne.KolorBledu;
                            textBoxWersjaNajnowszaWartosc.Foreground = UstawieniaGlobalne.KolorOstrzezenia;
                        }
                    }
                    catch (Exception) { }
                }

                // The note block stays collapsed unless the service returned text in the second
                // element.
                if (verInfo[1] != null)
                {
                    textBoxWersjaInfo.Visibility = Visibility.Visible;
                    textBoxWersjaInfo.Text = verInfo[1];
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Public so it can be called from code. Stops the sync modules, stores and saves the three
        /// credentials, then logs in. The API group turns green and the modules start only if
        /// ZalogujDoAPI returns without throwing.
        /// </summary>
        public void buttonZaloguj_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared before anything else, so a failed login leaves the flag false and
                // UruchomModuly stays inert.
                UstawieniaGlobalne.ApiPolaczone = false;
                ZatrzymajModuly();
                UIManager.Ustawienia.ApiLogin = textBoxLogin.Text;
                UIManager.Ustawienia.ApiKod = textBoxKodPartnera.Text;
                UIManager.Ustawienia.ApiHaslo = passwordBoxSerwis.Password;

                UIManager.Zapisz();
                ZalogujDoAPI(UIManager.Ustawienia.ApiKod, UIManager.Ustawienia.ApiLogin, UIManager.Ustawienia.ApiHaslo);
                ZmienExpanderNaZielono(groupBoxApi);
                UruchomModuly();
            }
            catch (Exception x)
            {
                ZmienExpanderNaCzerwono(groupBoxApi);
                // A null sender means the call came from code (startup or the Enter key), so the
                // error goes to a tray balloon instead of a modal box. The null-conditional covers
                // the icon not yet being assigned during construction.
                if (sender != null)
                {
                    MessageBox.Show("Błąd podczas łączenia z serwisem:\n\n" + x.Message, "Błąd połączenia z API", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    this.taskBarIcon?.ShowBalloonTip("Błąd połączenia z API", "Sprawdź połączenie z internetem lub dane do logowania z usługą erpLinker", BalloonIcon.Error);
                }
            }
        }

        #region DatabaseManagement
        /// <summary>
        /// Builds a fresh connection and builder from the form. With Windows authentication
        /// checked, the user and password fields are ignored and not placed in the connection
        /// string.
        /// </summary>
        private void PobierzDanePolaczeniaDB()
        {
            sqlConn = new SqlConnection();
            serverConnBuilder = new SqlConnectionStringBuilder();

            serverConnBuilder.DataSource = textBoxSqlSerwer.Text;

            if (checkBoxAutentykacja.IsChecked.Value)
            {
                serverConnBuilder.IntegratedSecurity = true;
            }
            else
            {
                serverConnBuilder.IntegratedSecurity = false;
                serverConnBuilder.UserID = textBoxSqlUser.Text;
                serverConnBuilder.Password = passwordBoxSqlPassword.Password;
            }

            sqlConn.ConnectionString = serverConnBuilder.ConnectionString;

        }
        // SQL
        private void buttonTestujSQL_Click(object sender, RoutedEventArgs e)
        {
            // Sync stops before testing because the database may change as a result of this test.
            ZatrzymajModuly();
            PobierzDanePolaczeniaDB();
            try
            {
                sqlConn.Open();
                labelSqlStatus.Content = "Połączono";
                List<string> nazwyPodmiotowLista = new List<string>();
                if (comboBoxPodmiotErp.Items != null)
                {
                    // Items are cleared before reloading; this raises SelectionChanged with no
                    // selection, which the handler ignores.
                    comboBoxPodmiotErp.Items.Clear();
                }
                // GetSchema("Databases") returns one row per database on the server, read here
                // through the database_name column.
                DataTable bazyDanych = sqlConn.GetSchema("Databases");
                foreach (DataRow row in bazyDanych.Rows)
                {
                    string nazwaPodmiotu = row.Field<string>("database_name");
                    // Leaves out SQL Server's four system databases, one fixed launcher database,
                    // and every database whose name starts with "eLinker_"; the rest are offered
                    // as entities.
                    if (!nazwaPodmiotu.Equals("master") && !nazwaPodmiotu.Equals("tempdb") && !nazwaPodmiotu.Equals("model") && !nazwaPodmiotu.Equals("msdb") && !nazwaPodmiotu.Equals("InsERT_Launcher") && !nazwaPodmiotu.StartsWith("eLinker_"))
                    {
                        nazwyPodmiotowLista.Add(nazwaPodmiotu);
                    }
                }
                bazyDanych.Dispose();
                nazwyPodmiotowLista.Sort();
                for (int i = 0; i < nazwyPodmiotowLista.Count; i++)
                {
                    comboBoxPodmiotErp.Items.Add(nazwyPodmiotowLista[i]);
                }
                // Prefers the database saved in settings. Otherwise it picks the first name, but
                // only when the combo text is empty. In both cases the user list is loaded while
                // the connection is still open.
                if (comboBoxPodmiotErp.Items.Contains(UIManager.Ustawienia.SQL_Database))
                {
                    comboBoxPodmiotErp.SelectedIndex = comboBoxPodmiotErp.Items.IndexOf(UIManager.Ustawienia.SQL_Database);
                    ZaladujLoginyPodmiotu(comboBoxPodmiotErp.Text);
                }
                else if (comboBoxPodmiotErp.Items.Count > 0 && comboBoxPodmiotErp.Text == "")
                {
                    comboBoxPodmiotErp.SelectedIndex = 0;
                    ZaladujLoginyPodmiotu(comboBoxPodmiotErp.Text);
                }
                ZmienExpanderNaZielono(groupBoxPolaczenieZBaza);
            }
            catch (Exception x)
            {
                labelSqlStatus.Content = "Niepołączony";
                ZmienExpanderNaCzerwono(groupBoxPolaczenieZBaza);
                // The builder is dropped, so later user loads find no connection string and fail
                // silently until a test succeeds.
                serverConnBuilder = null;
                MessageBox.Show(x.Message, "Nie można połączyć", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The connection is always closed and disposed here, whether the test worked or
                // not. ZaladujLoginyPodmiotu has already closed it on the success path.
                if (sqlConn.State == ConnectionState.Open)
                {
                    sqlConn.Close();
                }
                sqlConn.Dispose();
            }
            // Only a real button click saves. Startup and Enter-key calls pass null and leave
            // saving to other paths.
            if (sender != null)
            {
                UI_Zapisz();
            }
        }

        #endregion

        #region NexoBiznesManagement
        /// <summary>
        /// Copies every connection field into settings, saves them (ignoring save errors), restarts
        /// the ERP helper and then reads its licence info. If starting fails, the ERP is marked as
        /// failed and two dialogs are shown. The "starting" label is hidden again in every case.
        /// </summary>
        private void buttonUruchomSfere_Click(object sender, RoutedEventArgs e)
        {
            ZatrzymajModuly();
            labelUruchamianieNexo.Visibility = Visibility.Visible;
            FunkcjeUI.Refresh(labelUruchamianieNexo);
            try
            {
                UIManager.Ustawienia.SQL_Server = textBoxSqlSerwer.Text;
                UIManager.Ustawienia.SQL_Database = comboBoxPodmiotErp.Text;
                UIManager.Ustawienia.SQL_User = textBoxSqlUser.Text;
                UIManager.Ustawienia.SQL_Pass = passwordBoxSqlPassword.Password;
                UIManager.Ustawienia.SQL_Authentication = checkBoxAutentykacja.IsChecked.Value;
                // The selected value is the operator bound through SelectedValuePath. With nothing
                // selected it becomes null, and that null is passed to the ERP start.
                UIManager.Ustawienia.SGT_Operator = comboBoxOperatorErp.SelectedValue?.ToString();
                UIManager.Ustawienia.SGT_OperatorPass = passwordBoxHasloErp.Password;

                try
                {
                    UIManager.Zapisz();
                }
                catch (Exception)
                {
                    
                }
                UruchomERP();
                labelStatusErp.Content = "Połączono";
                ZmienExpanderNaZielono(groupBoxPolaczenieErp);
                if (!labelStatusErp.Content.ToString().Contains("Błąd"))
                {
                    try
                    {
                        // The flag is set before LadujDaneZERP, so a failure while reading licence
                        // info does not undo it here. It changes only if UI_Zapisz later rewrites
                        // it from the SQL label.
                        UIManager.Ustawienia.SQL_ConfiguredOk = true;
                        LadujDaneZERP();
                    }
                    catch (Exception x)
                    {
                        labelStatusErp.Content = "Błąd";
                        MessageBox.Show("Błąd ładowania danych z Subiekta:\n" + x.Message);
                    }
                }
                else
                {
                    UIManager.Ustawienia.SQL_ConfiguredOk = false;
                }
                if (sender != null)
                {
                    UI_Zapisz();
                }
            }
            catch (Exception x)
            {
                UstawERPNieuruchomione(true);
                MessageBox.Show(x.Message);
                if (!UstawieniaGlobalne.ERPUruchomione)
                {
                    MessageBox.Show("Pamiętaj, że aby móc poprawnie uruchomić Sferę, musisz:\n\n1. Posiadać aktywną Sferę dla Subiekta GT.\n2. Wybrany podmiot musi poprawnie uruchamiać się na TYM stanowisku. Nie wystarczy tylko wskazanie bazy danych. Dlatego sprawdź, czy aplikacja Subiekt GT na wybranej bazie danych uruchamia się poprawnie na TYM stanowisku.\n3. Upewnić się, że żadne dodatkowe programy typu antywirusy i firewalle nie blokują połączenia erpLinkera z Subiektem.", "Błąd uruchomienia Sfery", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            finally 
            {
                labelUruchamianieNexo.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Marks the ERP as not running and ends the current helper. The argument only chooses
        /// between the "Błąd" and "Niepołączony" status text; the group turns red either way.
        /// </summary>
        private void UstawERPNieuruchomione(bool CzyBylBladUruchamiania = true)
        {
            UstawieniaGlobalne.ERPUruchomione = false;
            UstawieniaGlobalne.ERPHelper.Zakoncz();
            if (CzyBylBladUruchamiania)
            {
                labelStatusErp.Content = "Błąd";
                ZmienExpanderNaCzerwono(groupBoxPolaczenieErp);
            }
            else
            {
                labelStatusErp.Content = "Niepołączony";
                ZmienExpanderNaCzerwono(groupBoxPolaczenieErp);
            }
        }

        /// <summary>
        /// Ends any previous helper, ignoring its errors, creates a new NormeTorCore and starts it
        /// with the saved server, database, authentication and operator settings. ERPUruchomione
        /// becomes true only after Uruchom returns, so a throwing start leaves it false and the
        /// modules untouched.
        /// </summary>
        private void UruchomERP()
        {
            UstawieniaGlobalne.ERPUruchomione = false;
            try
            {
                UstawieniaGlobalne.ERPHelper.Zakoncz();
            }
            catch (Exception)
            {

            }
            
            UstawieniaGlobalne.ERPHelper = new NormeTorCore();
            UstawieniaGlobalne.ERPHelper.Uruchom(false,
                UIManager.Ustawienia.SQL_Server,
                UIManager.Ustawienia.SQL_Database,
                UIManager.Ustawienia.SQL_Authentication,
                UIManager.Ustawienia.SQL_User,
                UIManager.Ustawienia.SQL_Pass,
                UIManager.Ustawienia.SGT_Operator,
                UIManager.Ustawienia.SGT_OperatorPass);
            UstawieniaGlobalne.ERPUruchomione = true;
            UruchomModuly();

        }

        /// <summary>
        /// MozeFlagi starts as true and stays true when either CzyMaCzerwony or CzyMaZielony
        /// reports true. It becomes false when neither does, or when any call here throws; the
        /// error is then rethrown with context for the caller's dialog.
        /// </summary>
        private void LadujDaneZERP()
        {
            try
            {
                UstawieniaGlobalne.MozeFlagi = true;
                if (UstawieniaGlobalne.ERPHelper.CzyMaCzerwony())
                {
                    labelCzyJestPlus.Content = "TAK";
                }
                else if (UstawieniaGlobalne.ERPHelper.CzyMaZielony())
                {
                    labelCzyJestPlus.Content = "TAK";
                }
                else
                {
                    UstawieniaGlobalne.MozeFlagi = false;
                    labelCzyJestPlus.Content = "NIE";
                }

                labelWersjaSgt.Content = UstawieniaGlobalne.ERPHelper.WersjaPodmiotu;
            }
            catch (Exception e)
            {
                UstawieniaGlobalne.MozeFlagi = false;
                throw new Exception("Błąd podczas pobierania informacji o licencjach podmiotu Subiekta: " + e.Message);
            }
        }

        #endregion

        #region MainTabControlRoutines
        /// <summary>
        /// Does nothing unless both the service and the ERP are up. Errors from the timers and the
        /// settings page are swallowed. A partner-list error is rethrown and reaches the caller's
        /// catch, so the login or ERP start is then reported as failed.
        /// </summary>
        private void UruchomModuly()
        {
            if (UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione)
            {
                try
                {
                    Towary_Synchronizacja.Timer.Start();
                    Kontrahenci_Synchronizacja.Timer.Start();
                    Dokumenty_Synchronizacja.Timer.Start();
                    Ustawienia_Ustawienia.LadujUstawienia();
                    Zamowienia_Synchronizacja.LadujUstawienia();
                }
                catch (Exception)
                {

                }
                // ListaPartnerow.LadujUstawienia musi byc na samym końcu
                try
                {
                    Partnerzy_Lista.LadujUstawienia();
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas ładowania ustawień odbiorców: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Stops the three timers and asks each background worker to cancel. CancelAsync only sets
        /// a request and throws if the worker does not support cancellation, which the empty catch
        /// absorbs. A running pass may still finish.
        /// </summary>
        private void ZatrzymajModuly()
        {
            if (UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ERPUruchomione)
            {
                try
                {
                    Towary_Synchronizacja.Timer.Stop();
                    Kontrahenci_Synchronizacja.Timer.Stop();
                    Dokumenty_Synchronizacja.Timer.Stop();
                }
                catch (Exception)
                {

                }

                try
                {
                    Towary_Synchronizacja.prodSyncBgWorker.CancelAsync();
                    Kontrahenci_Synchronizacja.khSyncBgWorker.CancelAsync();
                    Dokumenty_Synchronizacja.docsSyncBgWorker.CancelAsync();
                }
                catch (Exception)
                {

                }
            }
        }
        #endregion
        #region LadujDaneZUI
        /// <summary>
        /// Reads the users of the given database and binds them to the operator combo. An empty
        /// name does nothing; on any error the combo is emptied, so no operator of another
        /// database stays to pick. The connection is closed on exit but not disposed.
        /// </summary>
        private void ZaladujLoginyPodmiotu(string podmiot)
        {
            if (podmiot != "")
            {
                // Each "]" in the database name is doubled so the name stays one bracketed
                // identifier; for example, a]b becomes [a]]b].
                string textZapytanie = "select uz_Id, uz_Identyfikator, uz_Nazwisko, uz_Imie from [" + podmiot.Replace("]", "]]") + "].[dbo].[pd_Uzytkownik]";
                try
                {
                    // Reopens only a closed connection, from the last good builder. When called
                    // inside buttonTestujSQL_Click the connection is already open and is reused.
                    if (sqlConn.State == ConnectionState.Closed)
                    {
                        sqlConn.ConnectionString = serverConnBuilder.ConnectionString;
                        sqlConn.Open();
                    }

                    using (SqlCommand cmdZapytanie = new SqlCommand(textZapytanie, sqlConn))
                    {
                        using (SqlDataAdapter adapterZapytanie = new SqlDataAdapter(cmdZapytanie))
                        {
                            DataTable tabelaZapytanie = new DataTable();
                            adapterZapytanie.Fill(tabelaZapytanie);
                            userzy = new List<InsUzytkownik>();
                            for (int x = 0; x < tabelaZapytanie.Rows.Count; x++)
                            {
                                InsUzytkownik user = new InsUzytkownik();
                                // The direct cast needs uz_Id to be an int. A null or other type
                                // throws, which the outer catch swallows, leaving the list with
                                // the rows read so far.
                                user.Id = (int)tabelaZapytanie.Rows[x]["uz_Id"];
                                user.Login = tabelaZapytanie.Rows[x]["uz_Identyfikator"].ToString();
                                user.Nazwisko = tabelaZapytanie.Rows[x]["uz_Nazwisko"].ToString();
                                user.Imie = tabelaZapytanie.Rows[x]["uz_Imie"].ToString();
                                userzy.Add(user);
                            }
                            // Resetting to null first forces the combo to rebind to the new list.
                            comboBoxOperatorErp.ItemsSource = null;
                            comboBoxOperatorErp.ItemsSource = userzy;
                            comboBoxOperatorErp.DisplayMemberPath = "Operator";
                            comboBoxOperatorErp.SelectedValuePath = "Operator";
                            // The first user is selected by default. A user whose Login equals the
                            // saved SGT_Operator then replaces that selection.
                            if (comboBoxOperatorErp.Items.Count > 0)
                            {
                                comboBoxOperatorErp.SelectedIndex = 0;
                            }
                            var found = userzy.Where(u => u.Login == UIManager.Ustawienia.SGT_Operator).FirstOrDefault();
                            if (found != null)
                            {
                                comboBoxOperatorErp.SelectedItem = found;
                            }
                        }

                    }

                }
                catch (Exception)
                {
                    comboBoxOperatorErp.ItemsSource = null;
                }
                finally
                {
                    if (sqlConn.State == ConnectionState.Open)
                    {
                        sqlConn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new service helper from the saved settings (not from the parameters) and
        /// fetches the package. If Get throws, the status label, ApiPolaczone and MojPakiet stay in
        /// their cleared state. The kod parameter is used only for the panel link.
        /// </summary>
        private void ZalogujDoAPI(string kod, string login, string haslo)
        {
            UstawieniaGlobalne.ApiPolaczone = false;
            UstawieniaGlobalne.MojPakiet = null;
            labelLoginStatus.Content = "Niepołączony";
            UstawieniaGlobalne.ApiHelper = new ErpLinkersApiHelper(UIManager.Ustawienia.ApiKod, UIManager.Ustawienia.ApiLogin, UIManager.Ustawienia.ApiHaslo, UIManager.Ustawienia.ApiAddress, UIManager.Ustawienia.ApiProtocol);

            UstawieniaGlobalne.MojPakiet = UstawieniaGlobalne.ApiHelper.PackageManager.Get();
            labelLoginStatus.Content = "Połączony";
            UstawieniaGlobalne.ApiPolaczone = true;
            hyperLinkPanel.NavigateUri = new Uri(UIManager.Ustawienia.ApiProtocol + kod + "." + UIManager.Ustawienia.ApiAddress);

            WczytajDanePakietu();
        }

        /// <summary>
        /// Refreshes the plan section. It runs only when logged in, and it is called after login
        /// and each time the package expander opens, so usage counts are current. A failure shows a
        /// warning and leaves earlier values partly reset.
        /// </summary>
        private void WczytajDanePakietu()
        {
            if (UstawieniaGlobalne.ApiPolaczone && UstawieniaGlobalne.ApiHelper != null)
            {
                try
                {
                    LimitsInfo LimityPakietu = UstawieniaGlobalne.ApiHelper.PackageManager.GetUsed();
                    // Every label is reset to "---" first. Sections whose sync is disabled, or a
                    // missing package, then keep the placeholder instead of stale numbers.
                    labelPakietAktywnyDo.Content = "---";
                    labelPakietPartnerzyLimit.Content = "---";
                    labelPakietSyncKh.Content = "---";
                    labelPakietSyncKhLimit.Content = "---";
                    labelPakietSyncKhCzas.Content = "---";
                    labelPakietSyncProd.Content = "---";
                    labelPakietSyncProdLimit.Content = "---";
                    labelPakietSyncProdCzas.Content = "---";
                    labelPakietSyncProdPhotoLimit.Content = "---";
                    labelPakietSyncProdIndividualPrices.Content = "---";
                    labelPakietSyncProdStocks.Content = "---";
                    labelPakietSyncDoc.Content = "---";
                    labelPakietSyncDocLimit.Content = "---";
                    labelPakietSyncDocCzas.Content = "---";
                    if (UstawieniaGlobalne.MojPakiet != null)
                    {
                        labelPakietAktywnyDo.Content = UstawieniaGlobalne.MojPakiet.ActiveTo.ToString("dd-MM-yyyy");
                        // Usage is shown as current/maximum; for example, 3 partners used of 5
                        // allowed shows "3/5".
                        labelPakietPartnerzyLimit.Content = LimityPakietu.CurrentPartners + "/" + LimityPakietu.MaxPartners;
                        labelPakietSyncKh.Content = UstawieniaGlobalne.MojPakiet.CustomersSync ? "TAK" : "NIE";

                        // The limit and frequency are filled only when the plan includes that
                        // sync. The frequency is the package's sync time followed by " min.".
                        if (UstawieniaGlobalne.MojPakiet.CustomersSync)
                        {
                            labelPakietSyncKhLimit.Content = LimityPakietu.CurrentCustomers + "/" + LimityPakietu.MaxCustomers;
                            labelPakietSyncKhCzas.Content = UstawieniaGlobalne.MojPakiet.CustomersSyncTime.ToString() + " min.";
                        }
                        labelPakietSyncProd.Content = UstawieniaGlobalne.MojPakiet.ProductsSync ? "TAK" : "NIE";
                        if (UstawieniaGlobalne.MojPakiet.ProductsSync)
                        {
                            labelPakietSyncProdLimit.Content = LimityPakietu.CurrentProducts + "/" + LimityPakietu.MaxProducts;
                            labelPakietSyncProdCzas.Content = UstawieniaGlobalne.MojPakiet.ProductsSyncTime.ToString() + " min.";
                            labelPakietSyncProdPhotoLimit.Content = LimityPakietu.CurrentImages + "/" + LimityPakietu.MaxImages;
                            labelPakietSyncProdIndividualPrices.Content = UstawieniaGlobalne.MojPakiet.IndividualPrices ? "TAK" : "NIE";
                            labelPakietSyncProdStocks.Content = UstawieniaGlobalne.MojPakiet.StocksSync ? "TAK" : "NIE";
                        }
                        labelPakietSyncDoc.Content = UstawieniaGlobalne.MojPakiet.DocumentsSync ? "TAK" : "NIE";
                        if (UstawieniaGlobalne.MojPakiet.DocumentsSync)
                        {
                            labelPakietSyncDocLimit.Content = LimityPakietu.CurrentDocuments + "/" + LimityPakietu.MaxDocuments;
                            labelPakietSyncDocCzas.Content = UstawieniaGlobalne.MojPakiet.DocumentsSyncTime.ToString() + " min.";
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("Błąd podczas wczytywania statystuk pakietu:\n\n" + e.Message, "Błąd odczytu zużycia danych pakietu", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }


        }

        /// <summary>
        /// Tints a group box background with a mostly transparent colour (alpha 20 of 255) to show
        /// a working connection. ZmienExpanderNaCzerwono does the same for a failure.
        /// </summary>
        public void ZmienExpanderNaZielono(System.Windows.Controls.GroupBox expander)
        {
            expander.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(20, 6, 122, 27));
        }

        public void ZmienExpanderNaCzerwono(System.Windows.Controls.GroupBox expander)
        {
            expander.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(20, 211, 5, 5));
        }
        #endregion

        #region ZdarzeniaOkien
        private void comboBoxPodmiotErp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null value occurs while the items are being cleared, so the user list is loaded
            // only for a real selection.
            if (comboBoxPodmiotErp.SelectedValue != null)
            {
                ZaladujLoginyPodmiotu(comboBoxPodmiotErp.SelectedValue.ToString());
            }
        }

        /// <summary>
        /// Pressing Enter in an SQL field runs the test with a null sender, so the result is not
        /// saved.
        /// </summary>
        private void textBoxSql_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                buttonTestujSQL_Click(null, null);
            }
        }

        /// <summary>
        /// Enter in a service field logs in with a null sender, so errors appear as a tray balloon
        /// instead of a dialog.
        /// </summary>
        private void textBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                buttonZaloguj_Click(null, null);
            }
        }

        /// <summary>
        /// Enter in the operator password field starts the ERP with a null sender, so UI_Zapisz is
        /// skipped on success.
        /// </summary>
        private void textBoxErp_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                buttonUruchomSfere_Click(null, null);
            }
        }

        /// <summary>
        /// With Windows authentication the SQL login fields are disabled, matching
        /// PobierzDanePolaczeniaDB, which ignores them in that mode.
        /// </summary>
        private void checkBoxAutentykacja_Checked(object sender, RoutedEventArgs e)
        {
            textBoxSqlUser.IsEnabled = false;
            passwordBoxSqlPassword.IsEnabled = false;
        }

        private void checkBoxAutentykacja_Unchecked(object sender, RoutedEventArgs e)
        {
            textBoxSqlUser.IsEnabled = true;
            passwordBoxSqlPassword.IsEnabled = true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link with the system's default handler. Marking the event handled stops
            // WPF from trying to navigate itself.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        /// <summary>
        /// The first entry into any info group is ignored; after that, each entry shows the help
        /// text for the group entered.
        /// </summary>
        private void control_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (countNajechania > 0)
            {
                WskazowkiPomoc.PobierzPomoc(textBlockPomocy, sender as Control);
            }
            else
            {
                countNajechania++;
            }

        }

        private void control_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }
        private void Window_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Used both for the window and for the controlStart grid. A Grid is not a Control, so
            // on leaving the grid the help lookup receives null.
            WskazowkiPomoc.PobierzPomoc(textBlockPomocy, sender as Control);
        }

        private void labelWyslijSugestie_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The feedback dialogs take NipPodmiotu from the current ERP helper, so they depend on
            // a helper having been created.
            ZglosSugestieWindow okno = new ZglosSugestieWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu());
            okno.ShowDialog();
        }

        private void labelZglosBlad_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ZglosBladWindow okno = new ZglosBladWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu());
            okno.ShowDialog();
        }

        private void tabItemStart_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            PobierzInfoONowejWersji();
        }

        /// <summary>
        /// With the ERP running, the first visit selects the first partner and runs the list's
        /// selection handler directly, or disables the three detail groups if the list is empty.
        /// Showed then blocks repeat visits from doing this again.
        /// </summary>
        private void tabItemPartnerzy_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!UstawieniaGlobalne.ERPUruchomione)
            {
                MessageBox.Show("Uwaga!\n\nSfera Subiekta GT nie jest uruchomiona, więc moduł można traktować jedynie poglądowo.", "Brak sfery", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                if (!Partnerzy_Lista.Showed)
                {
                    if (Partnerzy_Lista.listBoxPartnerzy.Items.Count > 0)
                    {
                        Partnerzy_Lista.listBoxPartnerzy.SelectedIndex = 0;
                        Partnerzy_Lista.listBoxPartnerzy_SelectionChanged(null, null);
                    }
                    else
                    {
                        Partnerzy_Lista.groupBoxDokumenty.IsEnabled = false;
                        Partnerzy_Lista.groupBoxKontrahenci.IsEnabled = false;
                        Partnerzy_Lista.groupBoxProdukty.IsEnabled = false;
                    }
                    Partnerzy_Lista.Showed = true;
                }
            }
        }

        private void tabItemKontrahenci_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!UstawieniaGlobalne.ERPUruchomione)
            {
                MessageBox.Show("Uwaga!\n\nSfera Subiekta GT nie jest uruchomiona, więc moduł można traktować jedynie poglądowo.", "Brak sfery", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void tabItemTowary_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!UstawieniaGlobalne.ERPUruchomione)
            {
                MessageBox.Show("Uwaga!\n\nSfera Subiekta GT nie jest uruchomiona, więc moduł można traktować jedynie poglądowo.", "Brak sfery", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void tabItemDokumenty_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!UstawieniaGlobalne.ERPUruchomione)
            {
                MessageBox.Show("Uwaga!\n\nSfera Subiekta GT nie jest uruchomiona, więc moduł można traktować jedynie poglądowo.", "Brak sfery", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void tabItemUstawienia_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!UstawieniaGlobalne.ERPUruchomione)
            {
                MessageBox.Show("Uwaga!\n\nSfera Subiekta GT nie jest uruchomiona, więc moduł można traktować jedynie poglądowo.", "Brak sfery", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void TabItem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            
        }
        #endregion

        #region ZCIsnieciem
        /// <summary>
        /// Unless WylaczFull is set, closing is cancelled and the window is hidden, so the process
        /// and its timers keep running in the tray.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!WylaczFull)
            {
                // niech się w tle uruchamia
                e.Cancel = true;
                Hide();
                this.taskBarIcon.ShowBalloonTip("Aplikacja działa w tle", "erpLinker będzie teraz działał w tle", BalloonIcon.Info);
            }
        }

        /// <summary>
        /// Saves settings while the window values are still valid, then sets WylaczFull so the
        /// close is not cancelled. It then stops and disposes the timers, ends the ERP helper and
        /// removes the tray icon before shutting down the application.
        /// </summary>
        public void WylaczApke()
        {
            UI_Zapisz();
            WylaczFull = true;

            Towary_Synchronizacja.Timer.Stop();
            Towary_Synchronizacja.Timer.Dispose();
            Kontrahenci_Synchronizacja.Timer.Stop();
            Kontrahenci_Synchronizacja.Timer.Dispose();
            Dokumenty_Synchronizacja.Timer.Stop();
            Dokumenty_Synchronizacja.Timer.Dispose();

            UstawieniaGlobalne.ERPHelper.Zakoncz();
            taskBarIcon.Dispose();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Brings back a window hidden by Window_Closing, using the same instance and state.
        /// </summary>
        public void PokazApke()
        {
            Show();
        }
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #region RozmiaryOkna
        /// <summary>
        /// Saves state and geometry on every size change. Each resize step writes the settings, and
        /// save errors are ignored.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    UIManager.Ustawienia.Window_StateMaxim = true;
                }
                else
                {
                    UIManager.Ustawienia.Window_StateMaxim = false;
                }
                UIManager.Ustawienia.Window_posX = Left;
                UIManager.Ustawienia.Window_posY = Top;
                UIManager.Ustawienia.Window_height = Height;
                UIManager.Ustawienia.Window_width = Width;
                UIManager.Zapisz();
            }
            catch (Exception)
            {
                // zapamiętywanie rozmiarów nie jest tak bardzo krytyczne, żeby sygnalizować komunikatem o bledzie 
            }
        }
        #endregion

        // Włączenie ankiety
        private void buttonAnkieta_Click(object sender, RoutedEventArgs e)
        {
            AnkietaWindow okno = new AnkietaWindow();
            okno.Show();
        }

        private void comboBoxOperatorNexo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Wired to the "Zamknij" tab and to every element of its header, so clicking that tab
        /// exits the application instead of selecting a page. The event is marked handled, so the
        /// click that bubbles up the header exits only once.
        /// </summary>
        private void TabItem_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
            WylaczApke();
        }

        /// <summary>
        /// Opening the package expander re-reads usage from the service.
        /// </summary>
        private void expanderPakietInfo_Expanded(object sender, RoutedEventArgs e)
        {
            WczytajDanePakietu();
        }
        #endregion
    }
}
