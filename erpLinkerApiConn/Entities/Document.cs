using System;

namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// A document exchanged between two partners: Content is the document itself (XML),
    /// PartnerTaxId the other side as this account names it, SenderStatus what the receiver did.
    /// </summary>
    public class Document
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Number { get; set; }
        public DateTime DocumentDate { get; set; }
        public string PartnerTaxId { get; set; }
        public EDocumentStatus SenderStatus { get; set; }
        public string Content { get; set; }
    }
}
