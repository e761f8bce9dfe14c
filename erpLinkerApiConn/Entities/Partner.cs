using System;

namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// A trading partner linked to the account. Two accounts that name each other with the same
    /// ConnKey (the token) exchange documents.
    /// </summary>
    public class Partner
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string TaxId { get; set; }
        public Guid ConnKey { get; set; }
        public bool CustomersSync { get; set; }
        public bool ProductsSync { get; set; }
        public bool DocumentsSync { get; set; }
        public bool StocksSync { get; set; }
    }
}
