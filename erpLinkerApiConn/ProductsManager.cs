using System.Collections.Generic;
using System.Net.Http;
using erpLinkerApiConn.Entities;

namespace erpLinkerApiConn
{
    /// <summary>
    /// Products and individual partner prices kept on the service.
    /// </summary>
    public class ProductsManager
    {
        private readonly Polaczenie polaczenie;

        internal ProductsManager(Polaczenie polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        /// <summary>Adds or updates the products (by Reference); one log line per product.</summary>
        public List<LogInfo> Send(List<Product> products)
        {
            return polaczenie.Wyslij<List<LogInfo>>(HttpMethod.Post, "products", products);
        }

        /// <summary>Removes every product; returns how many were removed.</summary>
        public int Reset()
        {
            return polaczenie.Wyslij<int>(HttpMethod.Delete, "products");
        }

        public List<LogInfo> SendPartnerPrices(PartnerPrices prices)
        {
            return polaczenie.Wyslij<List<LogInfo>>(HttpMethod.Post, "products/prices", prices);
        }

        /// <summary>Removes every partner price; returns how many were removed.</summary>
        public int ResetPartnerPrices()
        {
            return polaczenie.Wyslij<int>(HttpMethod.Delete, "products/prices");
        }
    }
}
