using System.Collections.Generic;

namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// A batch of individual prices for the partner with the given tax id.
    /// </summary>
    public class PartnerPrices
    {
        public string PartnerTaxId { get; set; }
        public List<PartnerPrice> Prices { get; set; }
    }
}
