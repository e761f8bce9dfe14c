namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// Product kind sent in Product.Type. Explicit numbers so that 0 stays "not set".
    /// </summary>
    public enum ErpTypProductEnum
    {
        Product = 1,
        Service = 2,
        ServiceWarehouse = 3,
        Version = 4,
    }
}
