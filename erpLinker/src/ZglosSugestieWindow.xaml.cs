/*
 * The user writes a suggestion; sending opens a mail to the support address with the entity's NIP
 * and the module the suggestion came from.
 */
using System;
using System.Windows;

namespace erpLinker
{
    public partial class ZglosSugestieWindow : Window
    {
        /// <summary>
        /// Captured once in the constructor and reused on each send; modul is allowed to be null.
        /// </summary>
        private readonly string nipPodmiotu;
        private readonly string modul;

        public ZglosSugestieWindow(string nipPodmiotu, string modul = null)
        {
            InitializeComponent();
            this.nipPodmiotu = nipPodmiotu;
            this.modul = modul;
        }

        private void buttonWyslij_Click(object sender, RoutedEventArgs e)
        {
            // Text made only of spaces or line breaks is treated as missing, so nothing is sent
            // and the window remains open.
            if (string.IsNullOrWhiteSpace(textBoxOpis.Text))
            {
                MessageBox.Show("Wpisz sugestię przed wysłaniem.", "Brak opisu", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                // A null module appears as "Start" in the body. An exception here skips Close,
                // leaving the window and the suggestion text for another try.
                FunkcjeUI.WyslijMail("erpLinker - sugestia (NIP " + nipPodmiotu + ")", "NIP: " + nipPodmiotu + "\nModuł: " + (modul ?? "Start") + "\n\n" + textBoxOpis.Text);
                Close();
            }
            catch (Exception ex)
            {
                // The user sees the support address plus the exception message, giving a manual
                // route when sending fails.
                MessageBox.Show("Nie udało się otworzyć programu pocztowego. Wyślij sugestię na adres " + FunkcjeUI.AdresPomocy + ".\n\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
