namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// Short form of a document waiting on the service; the partner is the other side as this
    /// account names it.
    /// </summary>
    public class DocumentSimpleInfo
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string PartnerName { get; set; }
        public string PartnerTaxId { get; set; }
    }
}
