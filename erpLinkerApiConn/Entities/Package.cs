using System;

namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// The account's plan on the service: which syncs it includes, how often they may run
    /// (minutes) and until when it is paid.
    /// </summary>
    public class Package
    {
        public DateTime ActiveTo { get; set; }
        public bool CustomersSync { get; set; }
        public int CustomersSyncTime { get; set; }
        public bool ProductsSync { get; set; }
        public int ProductsSyncTime { get; set; }
        public bool DocumentsSync { get; set; }
        public int DocumentsSyncTime { get; set; }
        public bool IndividualPrices { get; set; }
        public bool StocksSync { get; set; }
        public int ImagesLimit { get; set; }
        public int DocumentsBackupDays { get; set; }
    }
}
