/*
 * Plain record holding an id, name, group and integer color.
 */
namespace NormeTor
{
    public class Flaga
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
        public int Grupa { get; set; }
        public int Kolor { get; set; }

        public Flaga() { }
    }
}
