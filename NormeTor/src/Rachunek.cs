/*
 * Holds an ID, a name, a Waluta string and a Podstawowy flag, set by either constructor or later
 * through the setters.
 */
namespace NormeTor
{
    public class Rachunek
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }

        public string Waluta { get; set; }

        public bool Podstawowy { get; set; }
       
        /// <summary>
        /// Podstawowy defaults to false here, and Waluta stays null in both constructors.
        /// </summary>
        public Rachunek(int id, string nazwa)
        {
            ID = id;
            Nazwa = nazwa;
            Podstawowy = false;
        }
        public Rachunek(int id, string nazwa,bool podstawowy)
        {
            ID = id;
            Nazwa = nazwa;
            Podstawowy = podstawowy;
        }
    }
}
