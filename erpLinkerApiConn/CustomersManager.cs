using System.Collections.Generic;
using System.Net.Http;
using erpLinkerApiConn.Entities;

namespace erpLinkerApiConn
{
    /// <summary>
    /// Customers kept on the service for the account's partners.
    /// </summary>
    public class CustomersManager
    {
        private readonly Polaczenie polaczenie;

        internal CustomersManager(Polaczenie polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        /// <summary>Adds or updates the customers (by Signature); one log line per customer.</summary>
        public List<LogInfo> Send(List<Customer> customers)
        {
            return polaczenie.Wyslij<List<LogInfo>>(HttpMethod.Post, "customers", customers);
        }

        /// <summary>Removes every customer; returns how many were removed.</summary>
        public int Reset()
        {
            return polaczenie.Wyslij<int>(HttpMethod.Delete, "customers");
        }
    }
}
