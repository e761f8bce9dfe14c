/*
 * A short survey; sending opens a mail to the support address with the answers and the entity's
 * NIP.
 */
using System;
using System.Windows;

namespace erpLinker
{
    public partial class AnkietaWindow : Window
    {
        public AnkietaWindow()
        {
            InitializeComponent();
        }

        private void buttonWyslij_Click(object sender, RoutedEventArgs e)
        {
            // The NIP is read outside the try, so a failure here is not turned into the
            // mail-client message below.
            string nip = UstawieniaGlobalne.ERPHelper.NipPodmiotu();
            try
            {
                // SelectedIndex is 0-based, so the first choice gives rating 1 and no selection
                // (-1) gives 0. An unset checkbox (null) counts as NIE.
                FunkcjeUI.WyslijMail("erpLinker - ankieta (NIP " + nip + ")", "NIP: " + nip + "\nOcena: " + (comboBoxOcena.SelectedIndex + 1) + "\nPoleciłbym: " + (checkBoxPolecam.IsChecked == true ? "TAK" : "NIE") + "\n\n" + textBoxUwagi.Text);
                // Runs only when WyslijMail returns without throwing, so a failure keeps the
                // window and its answers open.
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Nie udało się otworzyć programu pocztowego. Wyślij odpowiedzi na adres " + FunkcjeUI.AdresPomocy + ".\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
