/*
 * One operator of the ERP entity, read from pd_Uzytkownik for the operator combo.
 */
namespace erpLinker
{
    public class InsUzytkownik
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string Nazwisko { get; set; }
        public string Imie { get; set; }

        /// <summary>
        /// Shown in the combo, saved as SGT_Operator and passed to the ERP start: the login.
        /// </summary>
        public string Operator
        {
            get { return Login; }
        }
    }
}
