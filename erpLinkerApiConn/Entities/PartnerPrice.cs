namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// The price of one service product (ProductId = Product.Id) for one partner.
    /// </summary>
    public class PartnerPrice
    {
        public int PartnerId { get; set; }
        public decimal Price { get; set; }
        public int ProductId { get; set; }
    }
}
