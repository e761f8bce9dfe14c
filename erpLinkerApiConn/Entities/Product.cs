/*
 * Carries one product card between the program and the service as JSON. Polaczenie serializes it
 * with Newtonsoft's default settings, so every public property name, underscores and digits
 * included, becomes a JSON key, and renaming a property changes what the service receives.
 * ProductsManager.Send posts lists of these. Numbers and flags always travel, as 0 or false when
 * never set, while text left unset goes as null, so an unset price is sent exactly like a price of
 * zero.
 */
namespace erpLinkerApiConn.Entities
{
    /// <summary>
    /// A product as the service exchanges it: filled from an ERP card by NormeTor
    /// (TowaryHelper.PobierzProduct); Id, Stock and the image addresses come from the service.
    /// </summary>
    public class Product
    {
        /// <summary>
        /// PartnerPrice.ProductId holds this number, so partner prices point at the service's id
        /// rather than at Reference.
        /// </summary>
        public int Id { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Send matches on this value, so a card whose Reference changes reaches the service as a
        /// new product rather than as an edit of the old one.
        /// </summary>
        public string Reference { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DescriptionHtml { get; set; }
        public string PKWiU { get; set; }
        public string CN { get; set; }
        public string VatRate { get; set; }
        public string SWW { get; set; }
        public string GTU { get; set; }
        public string Unity { get; set; }
        /// <summary>
        /// An int, so a card without a PLU sends 0, never null.
        /// </summary>
        public int PLU { get; set; }
        public string EAN { get; set; }
        /// <summary>
        /// Each of the ten bar code slots is its own JSON key, so the slot a code is put in is the
        /// slot the service receives.
        /// </summary>
        public string BarCode1 { get; set; }
        public string BarCode2 { get; set; }
        public string BarCode3 { get; set; }
        public string BarCode4 { get; set; }
        public string BarCode5 { get; set; }
        public string BarCode6 { get; set; }
        public string BarCode7 { get; set; }
        public string BarCode8 { get; set; }
        public string BarCode9 { get; set; }
        public string BarCode10 { get; set; }
        public decimal Volume { get; set; }
        public decimal Weight { get; set; }
        public decimal Height { get; set; }
        public decimal Width { get; set; }
        public decimal Depth { get; set; }
        public decimal StockMin { get; set; }
        public bool ExpiryDateControl { get; set; }
        public int ExpiryDays { get; set; }
        public string SupplierReference { get; set; }
        public string Supplier { get; set; }
        public string ManufacturerReference { get; set; }
        public string Manufacturer { get; set; }
        public string GroupName { get; set; }
        public string CustomField1 { get; set; }
        public string CustomField2 { get; set; }
        public string CustomField3 { get; set; }
        public string CustomField4 { get; set; }
        public string CustomField5 { get; set; }
        public string CustomField6 { get; set; }
        public string CustomField7 { get; set; }
        public string CustomField8 { get; set; }
        public string Feature1 { get; set; }
        public string Feature2 { get; set; }
        public string Feature3 { get; set; }
        public string Feature4 { get; set; }
        public string Feature5 { get; set; }
        public string Feature6 { get; set; }
        public string Feature7 { get; set; }
        public string Feature8 { get; set; }
        public string Feature9 { get; set; }
        public string Feature10 { get; set; }
        public string Www { get; set; }
        public string Comments { get; set; }
        public string IntrastatCountryCode { get; set; }
        public bool Excise { get; set; }
        public decimal ExcisePrice { get; set; }
        public decimal PriceBuy { get; set; }
        public decimal PriceSell { get; set; }
        public decimal Stock { get; set; }
        /// <summary>
        /// The underscore is part of each image key, so these ten names must stay as written.
        /// </summary>
        public string Image_Main { get; set; }
        public string Image_2 { get; set; }
        public string Image_3 { get; set; }
        public string Image_4 { get; set; }
        public string Image_5 { get; set; }
        public string Image_6 { get; set; }
        public string Image_7 { get; set; }
        public string Image_8 { get; set; }
        public string Image_9 { get; set; }
        public string Image_10 { get; set; }
    }
}
