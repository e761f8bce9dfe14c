/*
 * Plain data holder pairing an integer identifier with a name.
 */
namespace NormeTor
{
    public class Cecha
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }
    }
}
