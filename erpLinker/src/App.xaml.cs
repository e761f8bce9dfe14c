/*
 * Starts the program: opens the main window and gives the tray icon its menu. A double click on
 * the icon or "Pokaż" brings back the hidden window; "Zamknij" ends the program.
 */
using System.Windows;
using System.Windows.Controls;
using Hardcodet.Wpf.TaskbarNotification;

namespace erpLinker
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            erpLinker.MainWindow okno = new erpLinker.MainWindow();
            TaskbarIcon ikona = (TaskbarIcon)FindResource("NotifyIcon");
            ikona.TrayMouseDoubleClick += (s, a) => okno.PokazApke();

            MenuItem pokaz = new MenuItem() { Header = "Pokaż" };
            pokaz.Click += (s, a) => okno.PokazApke();
            MenuItem zamknij = new MenuItem() { Header = "Zamknij" };
            zamknij.Click += (s, a) => okno.WylaczApke();
            ikona.ContextMenu = new ContextMenu();
            ikona.ContextMenu.Items.Add(pokaz);
            ikona.ContextMenu.Items.Add(zamknij);

            okno.Show();
        }
    }
}
