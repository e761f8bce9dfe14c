/*
 * Pairs an integer ID with a name, with or without initial values.
 */
namespace NormeTor
{
    public class KategoriaDokumentu
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }

        /// <summary>
        /// Without arguments, ID starts at -1 and the name is empty rather than null.
        /// </summary>
        public KategoriaDokumentu()
        {
            ID = -1;
            Nazwa = "";
        }
        public KategoriaDokumentu(int id, string nazwa)
        {
            ID = id;
            Nazwa = nazwa;
        }
    }
}
