using System.Collections.Generic;
using System.Net.Http;
using erpLinkerApiConn.Entities;

namespace erpLinkerApiConn
{
    /// <summary>
    /// Documents exchanged with partners: invoices sent, orders received, and their statuses.
    /// </summary>
    public class DocumentsManager
    {
        private readonly Polaczenie polaczenie;

        internal DocumentsManager(Polaczenie polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        /// <summary>Orders partners sent to this account that are not yet marked received.</summary>
        public List<DocumentSimpleInfo> GetNewOrders()
        {
            return polaczenie.Wyslij<List<DocumentSimpleInfo>>(HttpMethod.Get, "documents/new");
        }

        public Document Get(int id)
        {
            return polaczenie.Wyslij<Document>(HttpMethod.Get, "documents/" + id);
        }

        /// <summary>Sends the document to the partner named by PartnerTaxId; returns its service id.</summary>
        public int Send(Document document)
        {
            return polaczenie.Wyslij<int>(HttpMethod.Post, "documents", document);
        }

        public void SetReceived(int id)
        {
            polaczenie.Wyslij<object>(HttpMethod.Post, "documents/" + id + "/received");
        }

        public void SetRealized(int id)
        {
            polaczenie.Wyslij<object>(HttpMethod.Post, "documents/" + id + "/realized");
        }

        public void SetInvoiced(int id)
        {
            polaczenie.Wyslij<object>(HttpMethod.Post, "documents/" + id + "/invoiced");
        }

        /// <summary>Removes every document the account sent or received; returns how many.</summary>
        public int Reset()
        {
            return polaczenie.Wyslij<int>(HttpMethod.Delete, "documents");
        }
    }
}
