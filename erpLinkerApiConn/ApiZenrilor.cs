using System;
using System.Net.Http;

namespace erpLinkerApiConn
{
    /// <summary>
    /// The program's version check, asked of the service the program last connected to
    /// (the address given to the newest ErpLinkersApiHelper).
    /// </summary>
    public static class ApiZenrilor
    {
        internal static Polaczenie Polaczenie;

        /// <summary>
        /// Returns the newest version of the application for the product: [0] the version
        /// (e.g. "1.2.3"), [1] a note or null.
        /// </summary>
        public static string[] PobierzInfoWersji(string produkt, string aplikacja)
        {
            Polaczenie polaczenie = Polaczenie;
            if (polaczenie == null)
            {
                throw new InvalidOperationException("Brak adresu serwisu: najpierw połącz się z serwisem");
            }
            return polaczenie.Wyslij<string[]>(HttpMethod.Get, "version/" + Uri.EscapeDataString(produkt) + "/" + Uri.EscapeDataString(aplikacja));
        }
    }
}
