namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// What the account keeps on the service against its plan's limits; the program shows
    /// "Current/Max" and parses the numbers itself.
    /// </summary>
    public class LimitsInfo
    {
        public string CurrentPartners { get; set; }
        public string MaxPartners { get; set; }
        public string CurrentCustomers { get; set; }
        public string MaxCustomers { get; set; }
        public string CurrentProducts { get; set; }
        public string MaxProducts { get; set; }
        public string CurrentImages { get; set; }
        public string MaxImages { get; set; }
        public string CurrentDocuments { get; set; }
        public string MaxDocuments { get; set; }
    }
}
