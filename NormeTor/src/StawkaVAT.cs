/*
 * Describes a VAT rate; the parameterless constructor presets a 23 percent rate with matching name
 * and symbol, leaving ID at 0.
 */
namespace NormeTor
{
    public class StawkaVAT
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }
        public decimal Stawka { get; set; }
        public string Symbol { get; set; }

        public StawkaVAT()
        {
            Nazwa = "Podstawowy podatek VAT 23%";
            // Stored as 23, not 0.23.
            Stawka = 23;
            Symbol = "23";
        }

        public StawkaVAT(int ID, string Nazwa, decimal Stawka, string Symbol)
        {
            this.ID = ID;
            this.Nazwa = Nazwa;
            this.Stawka = Stawka;
            this.Symbol = Symbol;
        }
    }
}
