/*
 * Plain record of an ID, name, code and flag.
 */
namespace NormeTor
{
    public class Panstwo
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }
        public string KodUE { get; set; }
        public bool CzlonekEU { get; set; }

        /// <summary>
        /// Starts both strings empty instead of null.
        /// </summary>
        public Panstwo()
        {
            Nazwa = "";
            KodUE = "";
        }
    }
}
