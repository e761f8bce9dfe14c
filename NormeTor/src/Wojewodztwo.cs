/*
 * Plain data holder pairing an integer ID with a name.
 */
namespace NormeTor
{
    public class Wojewodztwo
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }
    }
}
