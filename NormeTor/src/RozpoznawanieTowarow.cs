/*
 * Offers a closed set of choices, each pairing an ERozpoznajTowarWg value with a display label;
 * the private constructor means the four static fields are the only instances, and ToString
 * returns the label so each can be shown directly as text.
 */
namespace NormeTor
{
    using System.Collections.Generic;

    public sealed class RozpoznawanieTowarow
    {
        public static readonly RozpoznawanieTowarow Symbol
            = new RozpoznawanieTowarow(ERozpoznajTowarWg.Symbol, "Symbol");

        /// <summary>
        /// The label here is longer than the field name: it reads "Symbol u Dostawcy".
        /// </summary>
        public static readonly RozpoznawanieTowarow SymbolDostawcy
            = new RozpoznawanieTowarow(ERozpoznajTowarWg.SymbolDostawcy, "Symbol u Dostawcy");

        public static readonly RozpoznawanieTowarow KodKreskowy
            = new RozpoznawanieTowarow(ERozpoznajTowarWg.KodKreskowy, "Kod kreskowy");

        /// <summary>
        /// The field is named Dowolne while the enum member it carries is
        /// ERozpoznajTowarWg.Dowolny.
        /// </summary>
        public static readonly RozpoznawanieTowarow Dowolne
            = new RozpoznawanieTowarow(ERozpoznajTowarWg.Dowolny, "Dowolne");

        private RozpoznawanieTowarow(ERozpoznajTowarWg rozpoznawajWg, string nazwa)
        {
            RozpoznawanieWg = rozpoznawajWg;
            Nazwa = nazwa;
        }

        public ERozpoznajTowarWg RozpoznawanieWg { get; set; }

        public string Nazwa { get; set; }

        public override string ToString()
        {
            return Nazwa;
        }

        /// <summary>
        /// Returns a new list each call in the order Symbol, SymbolDostawcy, KodKreskowy, Dowolne;
        /// the entries are the shared instances, so setting their properties changes them for every
        /// user.
        /// </summary>
        public static List<RozpoznawanieTowarow> PobierzListe()
        {
            return new List<RozpoznawanieTowarow>
            {
                Symbol,
                SymbolDostawcy,
                KodKreskowy,
                Dowolne
            };
        }
    }
}
