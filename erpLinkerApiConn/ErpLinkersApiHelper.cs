namespace erpLinkerApiConn
{
    /// <summary>
    /// The program's client of the trading service. Creating it contacts nothing; the first call
    /// (PackageManager.Get) is the login check.
    /// </summary>
    public class ErpLinkersApiHelper
    {
        public PackageManager PackageManager { get; private set; }
        public PartnersManager PartnersManager { get; private set; }
        public ProductsManager ProductsManager { get; private set; }
        public CustomersManager CustomersManager { get; private set; }
        public DocumentsManager DocumentsManager { get; private set; }

        /// <param name="protocol">scheme with "://", e.g. "https://"</param>
        /// <param name="address">host (and port) of the service, e.g. "127.0.0.1:5080"</param>
        public ErpLinkersApiHelper(string kod, string login, string haslo, string address, string protocol)
        {
            Polaczenie polaczenie = new Polaczenie(protocol, address, kod, login, haslo);
            PackageManager = new PackageManager(polaczenie);
            PartnersManager = new PartnersManager(polaczenie);
            ProductsManager = new ProductsManager(polaczenie);
            CustomersManager = new CustomersManager(polaczenie);
            DocumentsManager = new DocumentsManager(polaczenie);
            // The version check asks the service the program last connected to.
            ApiZenrilor.Polaczenie = new Polaczenie(protocol, address, null, null, null);
        }
    }
}
