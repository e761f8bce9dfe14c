/*
 * Offers a closed set of choices, each pairing an EGdyNieRozpoznanoTowaru value with a Polish
 * display label; the private constructor means the three static fields are the only instances, and
 * PobierzListe hands them out in a fixed order.
 */
namespace NormeTor
{
    using System.Collections.Generic;
    
    public sealed class GdyNieZnalezionoTw
    {
        public static readonly GdyNieZnalezionoTw DodajAutomatycznie
            = new GdyNieZnalezionoTw(EGdyNieRozpoznanoTowaru.DodajAutomatycznie, "Dodaj automatycznie");

        public static readonly GdyNieZnalezionoTw DodajJakoUslJedn
            = new GdyNieZnalezionoTw(EGdyNieRozpoznanoTowaru.DodajJakoUslJednorazowa, "Dodaj jako usł. jednorazowa");

        /// <summary>
        /// The field name differs from the enum member it carries: Przerwij holds
        /// EGdyNieRozpoznanoTowaru.ZglosBlad.
        /// </summary>
        public static readonly GdyNieZnalezionoTw Przerwij
            = new GdyNieZnalezionoTw(EGdyNieRozpoznanoTowaru.ZglosBlad,
                "Zgłoś błąd i przerwij");

        private GdyNieZnalezionoTw(EGdyNieRozpoznanoTowaru gdyNieMaTw, string nazwa)
        {
            GdyNieMaTw = gdyNieMaTw;
            Nazwa = nazwa;
        }

        public EGdyNieRozpoznanoTowaru GdyNieMaTw { get; set; }

        public string Nazwa { get; set; }

        public override string ToString()
        {
            return Nazwa;
        }

        /// <summary>
        /// Builds a new list on every call, so adding or removing entries affects no other caller;
        /// the entries themselves are the shared static instances, and their public setters change
        /// them for every user.
        /// </summary>
        public static List<GdyNieZnalezionoTw> PobierzListe()
        {
            return new List<GdyNieZnalezionoTw>
            {
                DodajAutomatycznie,
                DodajJakoUslJedn,
                Przerwij
            };
        }
    }
}
