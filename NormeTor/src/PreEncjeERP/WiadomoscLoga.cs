/*
 * Progress or log message. One constructor sets the text and kind, and the other sets the current
 * step and total. Each object is therefore either a message with zero counters or a counter with
 * null text and the default ERodzajInfo. The counters can still be changed later.
 */
namespace NormeTor.PreEncjeERP
{
    public class WiadomoscLoga
    {
        /// <summary>
        /// Wyswietlana wiadomość.
        /// </summary>
        public string Wiadomosc { get; private set; }

        /// <summary>
        /// Rodzaj info (ERodzajInfo).
        /// </summary>
        public ERodzajInfo RodzajInfo { get; private set; }

        /// <summary>
        /// Akutalnie wykonana operacja.
        /// </summary>
        public int WykonanaOperacja { get; set; }

        /// <summary>
        /// Suma operacji do wykonania.
        /// </summary>
        public int SumaOperacji { get; set; }

        public WiadomoscLoga(string wiadomosc, ERodzajInfo rodzajInfo)
        {
            this.Wiadomosc = wiadomosc;
            this.RodzajInfo = rodzajInfo;
        }

        public WiadomoscLoga(int operacja, int sumaOperacji)
        {
            this.WykonanaOperacja = operacja;
            this.SumaOperacji = sumaOperacji;
        }
    }
}
