/*
 * Carries an integer ID alongside up to two string values.
 */
namespace NormeTor
{
    public class DbRetUni
    {
        public int ID { get; set; }
        public string Value { get; set; }
        public string Value2 { get; set; }

        public DbRetUni()
        {

        }

        /// <summary>
        /// Puts Numer into Value; Value2 stays null.
        /// </summary>
        public DbRetUni(int ID, string Numer)
        {
            this.ID = ID;
            this.Value = Numer;
        }

    }
}
