/*
 * Small helpers of the screens: repainting before a blocking call, adding a coloured log line and
 * opening a mail to the support address.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using NormeTor.PreEncjeERP;

namespace erpLinker
{
    public static class FunkcjeUI
    {
        public const string AdresPomocy = "pomoc@erplinker.example";

        /// <summary>
        /// Lets the dispatcher render pending changes, e.g. a label made visible just before a call
        /// that blocks the UI thread.
        /// </summary>
        public static void Refresh(UIElement element)
        {
            element.Dispatcher.Invoke(DispatcherPriority.Render, (Action)(() => { }));
        }

        public static void DodajLogListBox(ListBox lista, WiadomoscLoga wiadomosc)
        {
            ListBoxItem item = new ListBoxItem();
            item.Content = DateTime.Now.ToString("HH:mm:ss") + " " + wiadomosc.Wiadomosc;
            if (wiadomosc.RodzajInfo == ERodzajInfo.Blad)
            {
                item.Foreground = Brushes.Red;
            }
            else if (wiadomosc.RodzajInfo == ERodzajInfo.Ostrzezenie)
            {
                item.Foreground = Brushes.DarkOrange;
            }
            else if (wiadomosc.RodzajInfo == ERodzajInfo.Sukces)
            {
                item.Foreground = Brushes.Green;
            }
            else if (wiadomosc.RodzajInfo == ERodzajInfo.Naglowek)
            {
                item.FontWeight = FontWeights.Bold;
            }
            lista.Items.Add(item);
            lista.ScrollIntoView(item);
        }

        /// <summary>
        /// Opens the user's mail program with a new message to the support address.
        /// </summary>
        public static void WyslijMail(string temat, string tresc)
        {
            Process.Start(new ProcessStartInfo("mailto:" + AdresPomocy + "?subject=" + Uri.EscapeDataString(temat) + "&body=" + Uri.EscapeDataString(tresc)) { UseShellExecute = true });
        }
    }
}
