/*
 * The user describes a bug; sending opens a mail to the support address with the entity's NIP and
 * the module the report came from.
 */
using System;
using System.Windows;

namespace erpLinker
{
    public partial class ZglosBladWindow : Window
    {
        /// <summary>
        /// Both are fixed at construction, so every send from this window uses the same NIP and
        /// module; modul may be null.
        /// </summary>
        private readonly string nipPodmiotu;
        private readonly string modul;

        public ZglosBladWindow(string nipPodmiotu, string modul = null)
        {
            InitializeComponent();
            this.nipPodmiotu = nipPodmiotu;
            this.modul = modul;
        }

        private void buttonWyslij_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only text counts as empty. The warning appears and the window stays open
            // with nothing sent.
            if (string.IsNullOrWhiteSpace(textBoxOpis.Text))
            {
                MessageBox.Show("Opisz błąd przed wysłaniem.", "Brak opisu", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                // A null module is written as "Start" in the body. Close runs only if WyslijMail
                // returns without throwing, so a failure keeps the typed description.
                FunkcjeUI.WyslijMail("erpLinker - zgłoszenie błędu (NIP " + nipPodmiotu + ")", "NIP: " + nipPodmiotu + "\nModuł: " + (modul ?? "Start") + "\n\n" + textBoxOpis.Text);
                Close();
            }
            catch (Exception ex)
            {
                // The exception message follows the support address so the user can still report
                // by hand.
                MessageBox.Show("Nie udało się otworzyć programu pocztowego. Wyślij opis na adres " + FunkcjeUI.AdresPomocy + ".\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
