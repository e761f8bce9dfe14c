/*
 * Settings screen that lists the account's trading partners from the online service and edits, per
 * partner, what is synchronised with the ERP system. LadujUstawienia fills the combo boxes from
 * the ERP helper and starts a BackgroundWorker that downloads the package flags and every page of
 * partners, which RunWorkerCompleted binds to the list box on the UI thread. Selecting a partner
 * looks up or creates its OdbiorcaUstawienia in UIManager.Ustawienia.Odbiorcy and copies those
 * settings into the form, with each group box enabled only if the package allows it. Saving copies
 * the form back, pushes the partner to the service, then persists local settings and reloads the
 * form. The percentage text boxes are filtered on input and reformatted on every change to two
 * decimals with a comma separator.
 */
using erpLinker.Dokumenty;
using erpLinker.Kontrahenci;
using erpLinker.Towary;
using erpLinkerApiConn.Entities;
using NormeTor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using Partner = erpLinkerApiConn.Entities.Partner;

namespace erpLinker.Partnerzy
{
  /// <summary>
  /// Interaction logic for ListaPartnerow.xaml
  /// </summary>
  public partial class ListaPartnerow : UserControl
  {
    #region Okna Synchronizacji

    public Towary.Synchronizacja SynchroTowaryWindow { get; set; }
    public Kontrahenci.Synchronizacja SynchroKontrahentowWindow { get; set; }
    public Dokumenty.Synchronizacja SynchroDokumentowWindow { get; set; }

    #endregion Okna Synchronizacji

    /// <summary>
    /// Shown in a status label when the package does not include a feature; the Wczytaj* methods
    /// set it first and clear it only when the package flag is true.
    /// </summary>
    private string textFunkcjaNiedostepna = "Funkcja niedostępna w Twoim pakiecie";

    /// <summary>
    /// Blocks LadujUstawienia from reloading while true unless it is called with odswiez; it is set
    /// by changes made while the control is visible and reset at the end of every reload.
    /// </summary>
    private bool edytowany = false; //zmieniane po kliknięciu w buttonZapisz oraz w zdarzeniach .Changed() pól
    public bool Showed = false;
    /// <summary>
    /// Counts mouse-enter events so the first one, which can fire as the control appears, does not
    /// replace the help text loaded in the constructor.
    /// </summary>
    private int countNajechania = 0;
    /// <summary>
    /// Set by LadujUstawienia; until then the percentage boxes are not reformatted and the price
    /// radio buttons do not enable or disable their inputs.
    /// </summary>
    private bool UI_Zaladowane = false;
    /// <summary>
    /// Re-entrancy guard for textBoxNumeric_TextChanged, because assigning Text inside that handler
    /// raises TextChanged again.
    /// </summary>
    private bool EdytowanieTb = false;
    /// <summary>
    /// Runs the service download off the UI thread; DoWork writes mojPakiet, listaPartnerow and
    /// komunikatBgWorkera, and RunWorkerCompleted reads them after the work ends.
    /// </summary>
    public System.ComponentModel.BackgroundWorker getPartnerInfoFromApiBgWorker = new System.ComponentModel.BackgroundWorker();
    /// <summary>
    /// Error text from the last download; null or empty means success, and RunWorkerCompleted uses
    /// it to choose between the error path and binding the list.
    /// </summary>
    private string komunikatBgWorkera;
    /// <summary>
    /// ERP price lists shown in comboBoxCenniki; loading a partner matches its saved list by Nazwa
    /// against these items.
    /// </summary>
    private List<PoziomCenowy> Cenniki = new List<PoziomCenowy>();
    private List<Magazyn> MagazynyList = new List<Magazyn>();
    private List<NormeTor.KategoriaDokumentu> KategorieList = new List<NormeTor.KategoriaDokumentu>();
    /// <summary>
    /// Package flags from the service that gate each settings group; null before the first
    /// download, after a failed one, or when the API is not connected.
    /// </summary>
    private erpLinkerApiConn.Entities.Package mojPakiet;
    /// <summary>
    /// Partners of the last download sorted by Name; null until DoWork first runs, and also used
    /// for duplicate checks when adding a partner.
    /// </summary>
    private List<Partner> listaPartnerow;

    /// <summary>
    /// Wires the background worker and fills the three document combos whose items come from fixed
    /// lists, so they exist before any partner is shown; the ERP-dependent lists wait for
    /// LadujUstawienia.
    /// </summary>
    public ListaPartnerow()
    {
      InitializeComponent();

      getPartnerInfoFromApiBgWorker.DoWork += getPartnerInfoFromApiBgWorker_DoWork;
      getPartnerInfoFromApiBgWorker.ProgressChanged += getPartnerInfoFromApiBgWorker_ProgressChanged;
      getPartnerInfoFromApiBgWorker.RunWorkerCompleted += getPartnerInfoFromApiBgWorker_RunWorkerCompleted;
      getPartnerInfoFromApiBgWorker.WorkerSupportsCancellation = true;
      getPartnerInfoFromApiBgWorker.WorkerReportsProgress = true;

      // ItemsSource is cleared before reassigning, a pattern repeated below so the control rebinds
      // even if the same list object comes back.
      comboBoxSyncDokumentowStatusZK.ItemsSource = null;
      comboBoxSyncDokumentowStatusZK.ItemsSource = StatusyZk.PobierzListe();
      comboBoxSyncDokumentowStatusZK.DisplayMemberPath = "Nazwa";

      comboBoxSyncDokumentowRozpoznajTwWg.ItemsSource = null;
      comboBoxSyncDokumentowRozpoznajTwWg.ItemsSource = RozpoznawanieTowarow.PobierzListe();
      comboBoxSyncDokumentowRozpoznajTwWg.DisplayMemberPath = "Nazwa";

      comboBoxSyncDokumentowGdyNieZnalezionoProduktu.ItemsSource = null;
      comboBoxSyncDokumentowGdyNieZnalezionoProduktu.ItemsSource = GdyNieZnalezionoTw.PobierzListe();
      comboBoxSyncDokumentowGdyNieZnalezionoProduktu.DisplayMemberPath = "Nazwa";

      // Shows the general help text for this screen until the mouse moves over a control.
      WskazowkiPomoc.PobierzPomoc(textBlockPomocy, "Partnerzy_Lista", "Partnerzy");
    }

    /// <summary>
    /// Metoda wywoływana, gdy zostaje wyświetlona zawartość usercontrola. Metoda ta powinna także wczytywać informacje o ustawianiach w głownym oknie programu.
    /// </summary>
    /// <param name="odswiez">Gdy zostanie przekazane TRUE, to funkcja wykona się nawet, gdy nie nastąpiła zmiana property edytowany.</param>
    public void LadujUstawienia(bool odswiez = false)
    {
      // Each ERP source is read in its own try so a failure in one, for example warehouses, still
      // lets categories, price lists and the partner download run.
      if (!edytowany || odswiez)
      {
        try
        {
          MagazynyList = UstawieniaGlobalne.ERPHelper.Magazyny();
          comboBoxSyncDokumentowMagazyn.ItemsSource = null;
          comboBoxSyncDokumentowMagazyn.ItemsSource = MagazynyList;
          comboBoxSyncDokumentowMagazyn.DisplayMemberPath = "Symbol";
        }
        catch (Exception ex)
        {
          MessageBox.Show("Błąd przy pobieraniu magazynów z Subiekta:\n\n" + ex.Message, "Błąd wczytywania z Subiekta", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        try
        {
          KategorieList = UstawieniaGlobalne.ERPHelper.KategorieDokumentow();
          comboBoxSyncDokumentowKategoria.ItemsSource = null;
          comboBoxSyncDokumentowKategoria.ItemsSource = KategorieList;
          comboBoxSyncDokumentowKategoria.DisplayMemberPath = "Nazwa";
        }
        catch (Exception ex)
        {
          MessageBox.Show($"Błąd przy pobieraniu kategorii z Subiekta:\n\n" + ex.Message, "Błąd wczytywania z Subiekta", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        try
        {
          Cenniki = UstawieniaGlobalne.ERPHelper.PobierzCenniki(true);
          comboBoxCenniki.ItemsSource = null;
          comboBoxCenniki.ItemsSource = Cenniki;
          comboBoxCenniki.DisplayMemberPath = "Nazwa";
        }
        catch (Exception ex)
        {
          MessageBox.Show("Błąd przy pobieraniu cenników z Subiekta:\n\n" + ex.Message, "Błąd wczytywania z Subiekta", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /////////////////////////  LDOAD INFO FROM WEB SERVICE
        try
        {
          // Only starts the worker; partners arrive later in RunWorkerCompleted, so UI_Zaladowane
          // becomes true before the list box is filled.
          UruchomWczytywaniePartnerow();
        }
        catch (Exception ex)
        {
          MessageBox.Show("Błąd przy pobieraniu partnerów z serwisu:\n\n" + ex.Message, "Błąd połączenia", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        /////////////////////////!  LDOAD INFO FROM WEB SERVICE


        edytowany = false;
        UI_Zaladowane = true;
      }
    }

    /// <summary>
    /// Also called directly with null arguments after a save to redraw the form from stored
    /// settings; a null selection clears only the NIP and token boxes and leaves the other fields
    /// as they were.
    /// </summary>
    public void listBoxPartnerzy_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Has a side effect: for a partner not yet in local settings this creates a default entry
      // and saves it.
      var odbiorca = PobierzOdbiorce();

      if (odbiorca != null)
      {
        textBoxPartnerNIP.Text = odbiorca.Partner.TaxId;
        // ConnKey is a Guid, so the token is shown in its standard hyphenated form.
        textBoxToken.Text = odbiorca.Partner.ConnKey.ToString();

        WczytajUstawieniaKontrahentow(odbiorca);
        WczytajUstawieniaProduktow(odbiorca);
        WczytajUstawieniaDokumentow(odbiorca);
      }
      else
      {
        textBoxPartnerNIP.Text = "";
        textBoxToken.Text = "";
      }
    }

    /// <summary>
    /// Finds the local settings entry for the selected partner by Partner.Id, or creates one with
    /// defaults and persists it; returns null when nothing is selected.
    /// </summary>
    private OdbiorcaUstawienia PobierzOdbiorce()
    {
      // Brak możliwości aby zaznaczyć 2 elementy na liście
      var partner = listBoxPartnerzy.SelectedItem as Partner;

      if (partner != null)
      {
        var odbiorca = UIManager.Ustawienia.Odbiorcy.FirstOrDefault(x => x.Partner.Id == partner.Id);

        if (odbiorca != null)
        {
          // Replaces the stored Partner with the freshly downloaded instance so the sync flags
          // shown and saved are the service's current values.
          odbiorca.Partner = partner;
        }
        else
        {
          // Jeżeli nie znaleziono partnera to tworzymy nowy obiekt
          odbiorca = new OdbiorcaUstawienia()
          {
            Partner = partner,
          };

          /////////////////////// Domyślne ustawienia
          odbiorca.SyncProdStany = partner.StocksSync;

          // The default category and warehouse are the first ones the ERP returns; any failure
          // leaves them null and the entry is still created.
          try
          {
            var kategoria = UstawieniaGlobalne.ERPHelper.KategorieDokumentow().FirstOrDefault();
            odbiorca.SyncDocKategoria = kategoria?.Nazwa;
          }
          catch
          {
          }

          try
          {
            var magazyn = UstawieniaGlobalne.ERPHelper.Magazyny().FirstOrDefault();
            odbiorca.SyncDocMagazyn = magazyn?.Symbol;
          }
          catch
          {
          }
          ///////////////////////!

          // Zapisz zmiany
          UIManager.Ustawienia.Odbiorcy.Add(odbiorca);
          // A failed save is ignored here; the new entry stays in memory and is written by the
          // next successful UIManager.Zapisz.
          try
          {
            UIManager.Zapisz();
          }
          catch (Exception)
          {
          }
        }

        return odbiorca;
      }
      return null;
    }

    private void listBoxPartnerzy_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      listBoxPartnerzy_SelectionChanged(null, null);
    }

    /// <summary>
    /// Runs on the worker thread, so it touches no controls; it resets the shared results first so
    /// stale data from a previous run cannot survive a failure.
    /// </summary>
    private void getPartnerInfoFromApiBgWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      komunikatBgWorkera = null;
      mojPakiet = null;
      listaPartnerow = new List<Partner>();

      try
      {
        // When the API is not connected nothing is fetched, no message is set, and mojPakiet stays
        // null, so the completed handler leaves the list box unchanged.
        if (UstawieniaGlobalne.ApiPolaczone)
        {
          mojPakiet = UstawieniaGlobalne.ApiHelper.PackageManager.Get();

          /////////////// LBGW - ListBoxGetWorker - ładowanie list 
          var info = UstawieniaGlobalne.ApiHelper.PartnersManager.GetListInfo();
          // Pages are numbered from 1 to info.Pages inclusive; with 3 pages this makes GetList(1),
          // GetList(2) and GetList(3) and concatenates the results.
          for (var i = 1; i <= info.Pages; i++)
          {
            var list = UstawieniaGlobalne.ApiHelper.PartnersManager.GetList(i);

            listaPartnerow.AddRange(list);
          }
          listaPartnerow = listaPartnerow.OrderBy(x => x.Name).ToList();
          /////////////// !LBGW 
        }
      }
      catch (Exception ex)
      {
        komunikatBgWorkera = "Błąd pobierania informacji z serwisu:\n\n" + ex.Message;
      }
    }

    private void getPartnerInfoFromApiBgWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
    }

    /// <summary>
    /// Runs on the UI thread after DoWork; it always hides the spinner and re-enables saving and
    /// adding, then either reports the error or binds the partners.
    /// </summary>
    private void getPartnerInfoFromApiBgWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      viewBoxLoadingData.Visibility = System.Windows.Visibility.Collapsed;
      buttonZapisz.IsEnabled = true;
      buttonDodajPartnera.IsEnabled = true;
      /////////////// Wypełnij formatkę i zapisz
      if (!string.IsNullOrEmpty(komunikatBgWorkera))
      {
        System.Windows.MessageBox.Show(komunikatBgWorkera, "Wystąpił błąd", System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);

        // On error the settings groups are disabled and mojPakiet ends null, so later Wczytaj*
        // calls throw on their first flag read and their empty catch leaves the controls
        // unchanged.
        if (mojPakiet == null)
        {
          mojPakiet = new erpLinkerApiConn.Entities.Package();
        }

        textBoxPartnerNIP.Text = "---";

        groupBoxKontrahenci.IsEnabled = false;
        groupBoxProdukty.IsEnabled = false;
        groupBoxDokumenty.IsEnabled = false;
        mojPakiet = null;
      }
      else
      {
        // The list is rebound only when the package was fetched, so a disconnected API keeps
        // whatever the list box showed before.
        if (mojPakiet != null)
        {
          listBoxPartnerzy.ItemsSource = null;
          listBoxPartnerzy.ItemsSource = listaPartnerow;
          listBoxPartnerzy.DisplayMemberPath = "Name";
        }
      }
      /////////////// !Wypełnij formatkę i zapisz
    }

    /// <summary>
    /// The IsBusy check drops a request made while a download is running instead of queueing it;
    /// saving and adding stay disabled until the running one completes, as the worker fills the
    /// list that adding checks for duplicates.
    /// </summary>
    private void UruchomWczytywaniePartnerow()
    {
      if (!getPartnerInfoFromApiBgWorker.IsBusy)
      {
        buttonZapisz.IsEnabled = false;
        buttonDodajPartnera.IsEnabled = false;
        getPartnerInfoFromApiBgWorker.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Checkbox defaults to unchecked with the unavailable message, and is set from the partner's
    /// CustomersSync only when the package includes customer sync.
    /// </summary>
    private void WczytajUstawieniaKontrahentow(OdbiorcaUstawienia partnerSettings)
    {
      try
      {
        groupBoxKontrahenci.IsEnabled = mojPakiet.CustomersSync;

        labelSyncKontrahentowStatus.Content = textFunkcjaNiedostepna;
        checkBoxSyncKontrahentow.IsChecked = false;
        if (mojPakiet.CustomersSync)
        {
          labelSyncKontrahentowStatus.Content = "";
          checkBoxSyncKontrahentow.IsChecked = partnerSettings.Partner.CustomersSync;
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Resets all product fields to unavailable, unchecked and zero first, so values from the
    /// previously selected partner never show through when the package forbids them.
    /// </summary>
    private void WczytajUstawieniaProduktow(OdbiorcaUstawienia partnerSettings)
    {
      try
      {
        groupBoxProdukty.IsEnabled = mojPakiet.ProductsSync;
        groupBoxCenyIndywidualne.IsEnabled = mojPakiet.IndividualPrices;

        // status sync produktów
        labelSyncProduktowStatus.Content = textFunkcjaNiedostepna;
        labelSyncProduktowIndywidualneCenyStatus.Content = textFunkcjaNiedostepna;

        //pole odznaczone
        checkBoxSyncProduktow.IsChecked = false;
        checkBoxSyncProduktowIndywidualneCeny.IsChecked = false;

        textBoxSyncProduktowIndywidualneCenyRabat.Text = "0";
        textBoxSyncProduktowIndywidualneCenyNarzut.Text = "0";

        if (mojPakiet.ProductsSync)
        {
          labelSyncProduktowStatus.Content = "";
          checkBoxSyncProduktow.IsChecked = partnerSettings.Partner.ProductsSync;

          if (mojPakiet.IndividualPrices)
          {
            labelSyncProduktowIndywidualneCenyStatus.Content = "";

            checkBoxSyncProduktowIndywidualneCeny.IsChecked = partnerSettings.SyncProdCenyIndywidualne;

            // Selects the radio button matching the saved price kind; the radios share one group,
            // so checking one clears the others and radio_Checked enables only its input.
            if (partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.Cennik)
            {
              radioIndywidualneCenyCennik.IsChecked = true;

              // Case-insensitive name match; a null saved name yields no match, so the first price
              // list is selected instead.
              var cennik = Cenniki.FirstOrDefault(x => x.Nazwa.ToLower() == partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyCennik?.ToLower());
              if (cennik != null)
              {
                comboBoxCenniki.SelectedItem = cennik;
              }
              else
              {
                comboBoxCenniki.SelectedItem = Cenniki.FirstOrDefault();
              }
            }
            else if (partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.Rabat)
            {
              radioIndywidualneCenyRabat.IsChecked = true;
              textBoxSyncProduktowIndywidualneCenyRabat.Text = partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyRabat == null ? "0" : partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyRabat.ToString();
            }
            else if (partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.Narzut)
            {
              radioIndywidualneCenyNarzut.IsChecked = true;
              textBoxSyncProduktowIndywidualneCenyNarzut.Text = partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyNarzut == null ? "0" : partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyNarzut.ToString();
            }
            else if (partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych == ERodzajCenIndywidualnych.NarzutDoKartotekowej)
            {
              radioIndywidualneCenyNarzutDoKartotekowej.IsChecked = true;
              // This kind reads SyncProdCenyNarzut, the same field used by plain Narzut; only the
              // radio button tells the two apart.
              textBoxSyncProduktowIndywidualneCenyNarzutDoKartotekowej.Text = partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyNarzut == null ? "0" : partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyNarzut.ToString();
            }
          }

          // Stock options sit inside the products group, so they are only reloaded when product
          // sync is allowed.
          groupBoxStany.IsEnabled = mojPakiet.StocksSync;

          checkBoxSyncProduktowStany.IsChecked = partnerSettings.Partner.StocksSync;

          // status sync stany produktów
          labelSyncProduktowStanyStatus.Content = (mojPakiet.StocksSync) ? "" : textFunkcjaNiedostepna;
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Unlike the checkbox, the document combos are filled from the stored settings even when the
    /// package lacks document sync.
    /// </summary>
    private void WczytajUstawieniaDokumentow(OdbiorcaUstawienia partnerSettings)
    {
      try
      {
        groupBoxDokumenty.IsEnabled = mojPakiet.DocumentsSync;

        labelSyncDokumentowStatus.Content = textFunkcjaNiedostepna;
        checkBoxSyncDokumentow.IsChecked = false;

        if (mojPakiet.DocumentsSync)
        {
          labelSyncDokumentowStatus.Content = "";
          checkBoxSyncDokumentow.IsChecked = partnerSettings.Partner.DocumentsSync;
        }

        var magazyn = MagazynyList.FirstOrDefault(x => x.Symbol == partnerSettings.SyncDocMagazyn);
        // A saved warehouse symbol not found in the ERP list falls back to the first warehouse.
        comboBoxSyncDokumentowMagazyn.SelectedItem = magazyn != null ? magazyn : MagazynyList.FirstOrDefault();

        // A saved category name not found in the list falls back to "Brak".
        var kategoria = KategorieList.FirstOrDefault(x => x.Nazwa == partnerSettings.SyncDocKategoria)
                        ?? KategorieList.FirstOrDefault(x => x.Nazwa == "Brak");
        comboBoxSyncDokumentowKategoria.SelectedItem = kategoria;

        comboBoxSyncDokumentowRozpoznajTwWg.SelectedItem
          = RozpoznawanieTowarow.PobierzListe().FirstOrDefault(x => x.RozpoznawanieWg == partnerSettings.SyncDocRozponawanieProduktow);

        comboBoxSyncDokumentowGdyNieZnalezionoProduktu.SelectedItem
          = GdyNieZnalezionoTw.PobierzListe().FirstOrDefault(x => x.GdyNieMaTw == partnerSettings.SyncDocGdyNieZnalezionoTw);

        comboBoxSyncDokumentowStatusZK.SelectedItem
          = StatusyZk.PobierzListe().FirstOrDefault(x => x.Status == partnerSettings.SyncDocUstawStatusZk);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Order matters: the form is copied into the settings and partner, the partner is sent to the
    /// service, local settings are saved even if the service call failed, then the form is redrawn
    /// from settings.
    /// </summary>
    private void buttonZapisz_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      try
      {
        // Without the package the form could not show the selected partner's settings, so it
        // would save another partner's values.
        if (mojPakiet == null)
          throw new Exception("Brak informacji o pakiecie z serwisu. Wczytaj ponownie listę partnerów.");
        var odbiorca = PobierzOdbiorce();
        if (odbiorca != null)
        {
          PrzygotujZapis_UstawienPartnera(odbiorca);

          bool ok = true;
          try
          {
            // A service failure only clears ok, so the success message is skipped while local
            // settings are still written below.
            UstawieniaGlobalne.ApiHelper.PartnersManager.Edit(odbiorca.Partner.Id, odbiorca.Partner);
          }
          catch (Exception ex)
          {
            ok = false;
            System.Windows.MessageBox.Show("Błąd podczas edycji danych w serwisie:\n\n" + ex.Message, "Błąd zapisu", MessageBoxButton.OK, MessageBoxImage.Error);
          }

          // Zapisz zmiany
          UIManager.Zapisz();

          if (ok)
          {
            MessageBox.Show("Zapisano pomyślnie", "Zapisano", MessageBoxButton.OK, MessageBoxImage.Information);
          }

          // Redraws the form from what was just stored, so any value that failed to parse shows
          // its previous setting again.
          listBoxPartnerzy_SelectionChanged(null, null);
        }
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show("Wystąpił błąd podczas zapisywania ustawień:\n\n" + ex.Message, "Błąd zapisywania", MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
      }
    }

    /// <summary>
    /// Copies the form into the partner object and its local settings; combo values are written
    /// only when an item is selected, so an empty combo keeps the previous value.
    /// </summary>
    private void PrzygotujZapis_UstawienPartnera(OdbiorcaUstawienia partnerSettings)
    {
      var partner = partnerSettings.Partner;

      // IsChecked.Value assumes two-state checkboxes; the load methods only ever assign true or
      // false to them.
      partner.CustomersSync = checkBoxSyncKontrahentow.IsChecked.Value;
      partner.ProductsSync = checkBoxSyncProduktow.IsChecked.Value;
      partner.DocumentsSync = checkBoxSyncDokumentow.IsChecked.Value;

      var mag = comboBoxSyncDokumentowMagazyn.SelectedItem as Magazyn;
      if (mag != null)
        partnerSettings.SyncDocMagazyn = mag.Symbol;

      var kat = comboBoxSyncDokumentowKategoria.SelectedItem as KategoriaDokumentu;
      if (kat != null)
        partnerSettings.SyncDocKategoria = kat.Nazwa;

      var rozpoznawanie = comboBoxSyncDokumentowRozpoznajTwWg.SelectedItem as RozpoznawanieTowarow;
      if (rozpoznawanie != null)
        partnerSettings.SyncDocRozponawanieProduktow = rozpoznawanie.RozpoznawanieWg;

      var gdyNieZnaleziono = comboBoxSyncDokumentowGdyNieZnalezionoProduktu.SelectedItem as GdyNieZnalezionoTw;
      if (gdyNieZnaleziono != null)
        partnerSettings.SyncDocGdyNieZnalezionoTw = gdyNieZnaleziono.GdyNieMaTw;

      var statusZk = comboBoxSyncDokumentowStatusZK.SelectedItem as StatusyZk;
      if (statusZk != null)
        partnerSettings.SyncDocUstawStatusZk = statusZk.Status;


      // Syncronizacja produktu cen indywidualnych
      partnerSettings.SyncProdCenyIndywidualne = checkBoxSyncProduktowIndywidualneCeny.IsChecked.Value;

      if (radioIndywidualneCenyCennik.IsChecked == true)
      {
        partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.Cennik;
        // Stores the displayed price list name, which the load method matches case-insensitively
        // against Cenniki.Nazwa.
        partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyCennik = comboBoxCenniki.Text;
      }
      else if (radioIndywidualneCenyRabat.IsChecked == true)
      {
        partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.Rabat;

        // decimal.TryParse uses the current culture; text that does not parse keeps the previously
        // stored discount.
        if (decimal.TryParse(textBoxSyncProduktowIndywidualneCenyRabat.Text.Trim(), out decimal decRabat))
          partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyRabat = decRabat;
      }
      else if (radioIndywidualneCenyNarzut.IsChecked == true)
      {
        partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.Narzut;

        if (decimal.TryParse(textBoxSyncProduktowIndywidualneCenyNarzut.Text.Trim(), out decimal decNarzut))
          partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyNarzut = decNarzut;
      }
      else if (radioIndywidualneCenyNarzutDoKartotekowej.IsChecked == true)
      {
        partnerSettings.UstawieniaCenIndywidualnych.RodzajCenIndywidualnych = ERodzajCenIndywidualnych.NarzutDoKartotekowej;

        // Shares SyncProdCenyNarzut with the plain Narzut option, overwriting whatever that option
        // had stored.
        if (decimal.TryParse(textBoxSyncProduktowIndywidualneCenyNarzutDoKartotekowej.Text.Trim(), out decimal decNarzut))
          partnerSettings.UstawieniaCenIndywidualnych.SyncProdCenyNarzut = decNarzut;
      }

      partner.StocksSync = checkBoxSyncProduktowStany.IsChecked.Value;
    }

    /// <summary>
    /// Duplicates are checked against the last downloaded list; stored values are trimmed and
    /// lowercased, the entered NIP and token have spaces removed and are lowercased, so
    /// "123 456 78 90" matches a stored "1234567890"; the entered name is only trimmed.
    /// </summary>
    private void buttonDodajPartnera_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      PartnerForm dodajPartneraForm = new PartnerForm();
      dodajPartneraForm.ShowDialog();
      if (dodajPartneraForm.ResultOk)
      {
        try
        {
          // If the list has never been downloaded listaPartnerow is null, Any throws, and the
          // catch shows the error without adding anything.
          if (listaPartnerow.Any(x => x.TaxId.ToLower().Trim() == dodajPartneraForm.textBoxNip.Text.Replace(" ", "").ToLower()))
            throw new Exception("Partner o tym nr NIP jest już dodany");
          if (listaPartnerow.Any(x => x.Name.ToLower().Trim() == dodajPartneraForm.textBoxNazwa.Text.Trim().ToLower()))
            throw new Exception("Partner o tej nazwie jest już dodany");
          if (listaPartnerow.Any(x => x.ConnKey.ToString().ToLower().Trim() == dodajPartneraForm.textBoxToken.Text.Replace(" ", "").ToLower()))
            throw new Exception("Partner o takim TOKENIE jest już dodany");

          // Guid.Parse throws on a malformed token, which ends in the error message; an Add result
          // of 0 or less adds nothing visible but still triggers a reload.
          if (UstawieniaGlobalne.ApiHelper.PartnersManager.Add(new erpLinkerApiConn.Entities.Partner()
          {
            ConnKey = Guid.Parse(dodajPartneraForm.textBoxToken.Text),
            Name = dodajPartneraForm.textBoxNazwa.Text,
            TaxId = dodajPartneraForm.textBoxNip.Text,
          }) > 0)
          {
            MessageBox.Show("Dodano Partnera do Twojego konta", "Dodano pomyślnie", MessageBoxButton.OK, MessageBoxImage.Information);
          }

          UruchomWczytywaniePartnerow();
        }
        catch (Exception ex)
        {
          MessageBox.Show("Wystąpił błąd:\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
        }
      }
    }

    /// <summary>
    /// Deletes the partner in the service first, then drops its local settings entry and saves,
    /// ignoring save errors, then reloads the list. A failed service call is shown and changes
    /// nothing.
    /// </summary>
    private void buttonUsunPartnera_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      var partner = listBoxPartnerzy.SelectedItem as erpLinkerApiConn.Entities.Partner;
      if (partner != null)
      {
        if (MessageBox.Show("Czy na pewno chcesz usunąć dane partnera " + partner.Name + " (" + partner.TaxId + ")?", "Czy na pewno usunąć?", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
        {
          try
          {
            UstawieniaGlobalne.ApiHelper.PartnersManager.Delete(partner.Id);
          }
          catch (Exception ex)
          {
            MessageBox.Show("Wystąpił błąd:\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
          }

          var odbiorca = UIManager.Ustawienia.Odbiorcy.FirstOrDefault(x=>x.Partner.Id == partner.Id);
          if(odbiorca != null)
          {
            UIManager.Ustawienia.Odbiorcy.Remove(odbiorca);
            try
            {
              UIManager.Zapisz();
            }
            catch { }
          }

          UruchomWczytywaniePartnerow();
        }
      }

    }


    /// <summary>
    /// Marks the form as edited only while the control is visible, so programmatic selections made
    /// while it is hidden do not block the next LadujUstawienia.
    /// </summary>
    private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (this.IsVisible)
      {
        edytowany = true;
      }
    }

    private void CheckBox_CheckChanged(object sender, System.Windows.RoutedEventArgs e)
    {
      Combo_SelectionChanged(null, null);
    }

    private void labelWyslijSugestie_MouseUp(object sender, MouseButtonEventArgs e)
    {
      ZglosSugestieWindow incydentWindow = new ZglosSugestieWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Lista Partnerów");

      incydentWindow.ShowDialog();
    }

    private void labelZglosBlad_MouseUp(object sender, MouseButtonEventArgs e)
    {
      ZglosBladWindow incydentWindow = new ZglosBladWindow(UstawieniaGlobalne.ERPHelper.NipPodmiotu(), "Lista Partnerów");

      incydentWindow.ShowDialog();
    }

    /// <summary>
    /// Runs before text enters a percentage box: digits are accepted, a second comma is refused and
    /// the caret jumps to the existing comma instead.
    /// </summary>
    private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
    {
      // IsMatch finds a digit or comma anywhere in the input, so text containing at least one
      // digit passes this filter and is normalised afterwards by textBoxNumeric_TextChanged.
      System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[0-9]+|\\,"); //Tylko znaki numeryczne i przecinek
      bool test = regex.IsMatch(e.Text);
      if (e.Text == ",")
      {
        int index = (sender as TextBox).Text.IndexOf(',');
        if (index >= 0)
        {
          (sender as TextBox).CaretIndex = index;
          e.Handled = true;
          return;
        }
      }
      else
        e.Handled = !regex.IsMatch(e.Text);
    }

    /// <summary>
    /// Rewrites the box through FormatujContentTextBox on every change, with a 1000 limit for boxes
    /// whose name contains "Narzut" and 99.999 for the discount.
    /// </summary>
    private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (this.IsVisible)
        edytowany = true;

      if (UI_Zaladowane && !EdytowanieTb)
      {
        try
        {
          EdytowanieTb = true;

          TextBox itbSender = sender as TextBox;
          var currValue = itbSender.Text;

          if (itbSender.Name.Contains("Narzut"))
            itbSender.Text = FormatujContentTextBox(currValue, 2, 1000);
          else
            itbSender.Text = FormatujContentTextBox(currValue, 2, 99.999M);

          int commaIndex = itbSender.Text.IndexOf(',');
          // Restores the caret from the first change: after a deletion it stays at the change
          // offset, after a typed character it moves one right, or two when the character landed
          // on the comma position.
          int? offset = e.Changes.FirstOrDefault()?.Offset;
          if (offset != null && offset <= itbSender.Text.Length)
          {
            if (e.Changes.First().AddedLength == 0)
              itbSender.CaretIndex = offset.Value;
            else
            {
              if (commaIndex == offset.Value)
                itbSender.CaretIndex = offset.Value + 2;
              else
                itbSender.CaretIndex = offset.Value + 1;
            }
          }
          else
            itbSender.CaretIndex = 0;
        }
        catch (Exception ex)
        { }
        finally
        { EdytowanieTb = false; }
      }
    }

    /// <summary>
    /// Normalises text to a comma-decimal number with at least precyzja decimals and no value above
    /// max; parsing and the Split on ',' rely on the current culture using a comma separator.
    /// </summary>
    private string FormatujContentTextBox(string wartosc, int precyzja = 2, decimal max = 99.999M)
    {
      if (string.IsNullOrWhiteSpace(wartosc))
      {
        // Empty input becomes zero, so clearing the box shows "0,00".
        wartosc = "0,00";
      }

      int commaNumbers = wartosc.Count(x => x == ',');
      // Extra commas are removed from the right: "1,2,3" becomes "1,23".
      if (commaNumbers > 1)
      {
        int index = wartosc.LastIndexOf(',');
        wartosc = wartosc.Remove(index, 1);
      }
      else if (commaNumbers == 0)
      {
        wartosc += ",00";
      }

      // A leading comma gets a zero: ",5" becomes "0,5", parses to 0.5 and is padded below to
      // "0,50".
      if (wartosc.IndexOf(',') == 0)
      {
        wartosc = "0" + wartosc;
      }

      try
      {
        decimal val = Math.Round(decimal.Parse(wartosc), precyzja);
        // An oversized value is shifted down by powers of ten rather than clamped: 264,67 with max
        // 99.999 becomes 26,467 and then rounds to 26,47.
        if (val > max)
        {
          val = PodzielDoMax(val, max); //zwraca ulamek < 1
          val = Math.Round(val, precyzja);
        }
        wartosc = val.ToString();

        string[] splited = wartosc.Split(',');
        // Pads missing decimals with zeros up to precyzja; any failure above leaves wartosc as it
        // stood at that point.
        for (int i = 0; i < (precyzja - splited[1].Length); i++)
          wartosc += "0";
      }
      catch (Exception ex)
      {
      }
      return wartosc;
    }

    /// <summary>
    /// Divides by 10 until the value is no greater than max; a value already within max is returned
    /// unchanged.
    /// </summary>
    private decimal PodzielDoMax(decimal wartosc, decimal max)
    {
      for (; wartosc > max; wartosc /= 10)
      {
      }

      return wartosc; //najpierw filtuj cene poza prec. np po dzialaniu Round(264,6666;2); a potem taki ulamek podziel przez pow. 10
    }

    /// <summary>
    /// The first mouse-enter only bumps the counter; every later one shows the hovered control's
    /// help text.
    /// </summary>
    private void control_MouseEnter(object sender, MouseEventArgs e)
    {
      if (countNajechania > 0)
        WskazowkiPomoc.PobierzPomoc(textBlockPomocy, (sender as Control), "Partnerzy");
      else
        countNajechania++;
    }

    private void control_MouseLeave(object sender, MouseEventArgs e)
    {
      WskazowkiPomoc.PobierzPomoc(textBlockPomocy, (sender as Control), "Partnerzy");
    }

    /// <summary>
    /// Enables only the input of the checked price option; before UI_Zaladowane the inputs keep
    /// their current state.
    /// </summary>
    private void radio_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
      if (UI_Zaladowane)
      {
        comboBoxCenniki.IsEnabled = radioIndywidualneCenyCennik.IsChecked.Value;
        textBoxSyncProduktowIndywidualneCenyRabat.IsEnabled = radioIndywidualneCenyRabat.IsChecked.Value;
        textBoxSyncProduktowIndywidualneCenyNarzut.IsEnabled = radioIndywidualneCenyNarzut.IsChecked.Value;
        textBoxSyncProduktowIndywidualneCenyNarzutDoKartotekowej.IsEnabled = radioIndywidualneCenyNarzutDoKartotekowej.IsChecked.Value;
      }
    }

    private void textBoxToken_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      textBoxToken.SelectAll();
    }

    /// <summary>
    /// Copies the token only when there is one; clipboard errors, such as another process holding
    /// the clipboard, are ignored.
    /// </summary>
    private void ImageAwesome_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        if (textBoxToken.Text?.Length > 0)
        {
          Clipboard.SetText(textBoxToken.Text);
        }
      }
      catch(Exception)
      {
      }
    }
  }
}
