// Stand-in for the Hardcodet NotifyIcon package: a tray icon (Windows Forms' NotifyIcon) with
// balloon tips, a double-click event and the WPF context menu opened by a right click.
using System;
using System.Windows;
using System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        private readonly NotifyIcon ikona = new NotifyIcon();

        /// <summary>
        /// Raised on a double click on the tray icon.
        /// </summary>
        public event RoutedEventHandler TrayMouseDoubleClick;

        public TaskbarIcon()
        {
            ikona.Icon = System.Drawing.SystemIcons.Application;
            ikona.Visible = true;
            ikona.DoubleClick += (s, e) => TrayMouseDoubleClick?.Invoke(this, new RoutedEventArgs());
            ikona.MouseUp += (s, e) =>
            {
                if (e.Button == MouseButtons.Right && ContextMenu != null)
                {
                    ContextMenu.IsOpen = true;
                }
            };
        }

        public string ToolTipText
        {
            get { return ikona.Text; }
            set { ikona.Text = value; }
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            ToolTipIcon typ = symbol == BalloonIcon.Info ? ToolTipIcon.Info : symbol == BalloonIcon.Warning ? ToolTipIcon.Warning : symbol == BalloonIcon.Error ? ToolTipIcon.Error : ToolTipIcon.None;
            ikona.ShowBalloonTip(5000, title, message, typ);
        }

        public void Dispose()
        {
            ikona.Dispose();
        }
    }
}
