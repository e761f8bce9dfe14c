namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// Paging of a list on the service: pages are numbered 1..Pages; ListSize is the number of items.
    /// </summary>
    public class ListInfo
    {
        public int Pages { get; set; }
        public int ListSize { get; set; }
    }
}
