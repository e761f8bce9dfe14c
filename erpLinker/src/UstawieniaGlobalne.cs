/*
 * State shared by every screen of the running program: the two connection flags, the ERP session,
 * the service client and its plan, and the colours of the version labels.
 */
using System.Windows.Media;
using erpLinkerApiConn;
using erpLinkerApiConn.Entities;
using NormeTor;

namespace erpLinker
{
    public static class UstawieniaGlobalne
    {
        public static bool ApiPolaczone;
        public static bool ERPUruchomione;
        public static bool MozeFlagi;
        public static bool DevMode;

        /// <summary>
        /// Never null: a session that was never started answers Zakoncz and NipPodmiotu safely.
        /// </summary>
        public static NormeTorCore ERPHelper = new NormeTorCore();
        public static ErpLinkersApiHelper ApiHelper;
        public static Package MojPakiet;

        public static Brush KolorSukces = Brushes.Green;
        public static Brush KolorBledu = Brushes.Red;
        public static Brush KolorOstrzezenia = Brushes.DarkOrange;
    }
}
