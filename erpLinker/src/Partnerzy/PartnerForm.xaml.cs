/*
 * Collects a tax ID, a name and a GUID token in a dialog, and uses ResultOk to report whether the
 * user confirmed valid input; the entered values stay in the text boxes.
 */
using System;
using System.Windows;

namespace erpLinker.Partnerzy
{
    public partial class PartnerForm : Window
    {
        /// <summary>
        /// Set to true only after all three checks pass. It stays false when the window is closed
        /// with Anuluj or the title bar.
        /// </summary>
        public bool ResultOk;

        public PartnerForm()
        {
            InitializeComponent();
            textBoxNip.Focus();
        }

        private void buttonAnuluj_Click(object sender, RoutedEventArgs e)
        {
            ResultOk = false;
            Close();
        }

        private void buttonZapisz_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each failed check throws, so the catch below shows one message and the window
                // stays open for correction.
                if (textBoxNip.Text.Replace(" ", "").Length == 0) throw new Exception("Należy podać NIP podmiotu");
                if (textBoxNazwa.Text.Replace(" ", "").Length == 0) throw new Exception("Należy podać nazwę");
                Guid gToken;
                // The token must parse as a GUID after spaces are removed; Generuj fills in one
                // that always passes.
                if (!Guid.TryParse(textBoxToken.Text.Replace(" ", ""), out gToken)) throw new Exception("Wpisany token nie jest poprawny. Skorzystaj z przycisku Generuj");

                ResultOk = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void buttonGeneruj_Click(object sender, RoutedEventArgs e)
        {
            textBoxToken.Text = Guid.NewGuid().ToString();
        }
    }
}
