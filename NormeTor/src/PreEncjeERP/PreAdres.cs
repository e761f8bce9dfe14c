/*
 * Address record (delivery or correspondence address of a customer, or a document's delivery
 * address). Every string starts empty, so callers may compare with "" without a null check.
 */
namespace NormeTor.PreEncjeERP
{
    public class PreAdres
    {
        public PreAdres()
        {
            this.Nazwa = "";
            this.Ulica = "";
            this.NrDomu = "";
            this.NrLokalu = "";
            this.Kod = "";
            this.Miasto = "";
            this.Wojewodztwo = "";
            this.Panstwo = "";
            this.Telefon = "";
        }

        public string Nazwa { get; set; }
        public string Ulica { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }

        /// <summary>
        /// Kod pocztowy.
        /// </summary>
        public string Kod { get; set; }
        public string Miasto { get; set; }
        public string Wojewodztwo { get; set; }

        /// <summary>
        /// Nazwa państwa.
        /// </summary>
        public string Panstwo { get; set; }
        public string Telefon { get; set; }
    }
}
