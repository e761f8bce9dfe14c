// Stand-in of the online trading service: an account's data, kept in memory.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace erpLinkerService
{
    /// <summary>
    /// One account of the service (partner code, login, password) with its plan and what it keeps.
    /// </summary>
    public class Konto
    {
        internal string Kod;
        internal string Login;
        internal string Haslo;

        /// <summary>The account's plan; an unpaid one until changed.</summary>
        public Pakiet Pakiet { get; } = new Pakiet();

        internal List<PartnerKonta> Partnerzy = new List<PartnerKonta>();
        internal List<JObject> Produkty = new List<JObject>();
        internal List<JObject> Klienci = new List<JObject>();
        internal List<JObject> CenyPartnerow = new List<JObject>();
        internal Dictionary<string, DateTime> Synchronizacje = new Dictionary<string, DateTime>();
    }

    /// <summary>
    /// The plan as the service reports it (Package) plus its limits. The service starts every
    /// account on an unpaid plan: no sync included, paid until a day in the past, no allowance.
    /// </summary>
    public class Pakiet
    {
        public DateTime ActiveTo { get; set; } = DateTime.Today.AddMonths(-1);
        public bool CustomersSync { get; set; }
        public int CustomersSyncTime { get; set; } = 15;
        public bool ProductsSync { get; set; }
        public int ProductsSyncTime { get; set; } = 15;
        public bool DocumentsSync { get; set; }
        public int DocumentsSyncTime { get; set; } = 15;
        public bool IndividualPrices { get; set; }
        public bool StocksSync { get; set; }
        public int ImagesLimit { get; set; }
        public int DocumentsBackupDays { get; set; } = 30;

        [JsonIgnore]
        public int MaxPartners { get; set; }
        [JsonIgnore]
        public int MaxCustomers { get; set; }
        [JsonIgnore]
        public int MaxProducts { get; set; }
        [JsonIgnore]
        public int MaxDocuments { get; set; }

        /// <summary>Paid up and including the given sync.</summary>
        internal bool Obejmuje(bool funkcja)
        {
            return funkcja && ActiveTo >= DateTime.Today;
        }
    }

    /// <summary>A partner of an account; two accounts naming each other with one ConnKey are linked.</summary>
    internal class PartnerKonta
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

    /// <summary>A document as sent (Tresc), who sent it, the link it went through and its status.</summary>
    internal class Dokument
    {
        internal int Id;
        internal Konto Nadawca;
        internal Guid ConnKey;
        internal JObject Tresc;
        internal string Status = "Active";
    }
}
