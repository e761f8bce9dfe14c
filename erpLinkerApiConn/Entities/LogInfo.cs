namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// One result line of a batch sent to the service: Type 1 = done, 3 = error; ObjReference is
    /// the object's symbol as sent and ObjId its id on the service.
    /// </summary>
    public class LogInfo
    {
        public int Type { get; set; }
        public string Message { get; set; }
        public string ObjReference { get; set; }
        public int ObjId { get; set; }
    }
}
