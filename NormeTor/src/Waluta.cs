/*
 * Plain record of an id, a symbol and a name.
 */
namespace NormeTor
{
    public class Waluta
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
    }
}
