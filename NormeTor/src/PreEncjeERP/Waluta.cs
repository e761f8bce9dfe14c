/*
 * Currency entry with a code symbol and a name. Funkcje.PobierzSymbolWaluty matches input text
 * against both.
 */
namespace NormeTor.PreEncjeERP
{
    public class Waluta
    {
        /// <summary>
        /// Symbol waluty.
        /// </summary>
        public string Symbol { get; set; }

        public string Nazwa { get; set; }

        public Waluta()
        {

        }

        public Waluta(string symbol, string nazwa)
        {
            this.Symbol = symbol;
            this.Nazwa = nazwa;
        }
    }
}
