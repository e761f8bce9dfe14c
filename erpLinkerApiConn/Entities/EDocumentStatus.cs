using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// Status of a sent document: Active = sent, Received, Done = realized, Archive = invoiced.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum EDocumentStatus
    {
        Active,
        Received,
        Done,
        Archive,
    }
}
