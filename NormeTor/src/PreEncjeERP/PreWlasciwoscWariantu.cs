/*
 * One name-value property of a variant. The parameterless constructor leaves both values null, and
 * the other constructor sets both from its arguments.
 */
namespace NormeTor.PreEncjeERP
{
    public class PreWlasciwoscWariantu
    {
        /// <summary>
        /// Nazwa właściwości wariantu.
        /// </summary>
        public string Nazwa { get; set; }

        /// <summary>
        /// Wartość właściwości wariantu.
        /// </summary>
        public string Wartosc { get; set; }

        public PreWlasciwoscWariantu()
        {
        }

        public PreWlasciwoscWariantu(string nazwa, string wartosc)
        {
            this.Nazwa = nazwa;
            this.Wartosc = wartosc;
        }
    }
}
