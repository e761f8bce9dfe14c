/*
 * One product of a send batch: its ERP id, the service object and whether the service took it.
 */
using erpLinkerApiConn.Entities;

namespace erpLinker
{
    public class ProduktWysylany
    {
        public int IdErp { get; set; }
        public Product Product { get; set; }
        public bool Wyslano { get; set; }
    }
}
