/*
 * Holds an ID, a name string and two integer values.
 */
namespace NormeTor
{
    public class FormaPlatnosci
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }

        public int Termin { get; set; }

        public int Typ { get; set; }

        /// <summary>
        /// Copies all four arguments unchanged, with no validation or range checks.
        /// </summary>
        public FormaPlatnosci(int id, string nazwa, int termin, int typ)
        {
            ID = id;
            Nazwa = nazwa;
            Termin = termin;
            Typ = typ;
        }

    }
}
