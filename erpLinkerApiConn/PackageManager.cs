using System;
using System.Net.Http;
using erpLinkerApiConn.Entities;

namespace erpLinkerApiConn
{
    /// <summary>
    /// The account's plan, its usage, and the time stamps of finished syncs.
    /// </summary>
    public class PackageManager
    {
        private readonly Polaczenie polaczenie;

        internal PackageManager(Polaczenie polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        public Package Get()
        {
            return polaczenie.Wyslij<Package>(HttpMethod.Get, "package");
        }

        public LimitsInfo GetUsed()
        {
            return polaczenie.Wyslij<LimitsInfo>(HttpMethod.Get, "package/used");
        }

        /// <summary>Reports the end of a product sync; returns the time the service noted.</summary>
        public DateTime SyncProducts()
        {
            return polaczenie.Wyslij<DateTime>(HttpMethod.Post, "package/sync/products");
        }

        public DateTime SyncCustomers()
        {
            return polaczenie.Wyslij<DateTime>(HttpMethod.Post, "package/sync/customers");
        }

        public DateTime SyncDocuments()
        {
            return polaczenie.Wyslij<DateTime>(HttpMethod.Post, "package/sync/documents");
        }
    }
}
