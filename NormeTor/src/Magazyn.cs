/*
 * Pairs a symbol string with an integer ID.
 */
namespace NormeTor
{
    public class Magazyn
    {
        public string Symbol { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Leaves Symbol null and Id zero until they are set.
        /// </summary>
        public Magazyn()
        {

        }
        public Magazyn(string symbol,int id)
        {
            Symbol = symbol;
            Id = id;
        }
    }
}
