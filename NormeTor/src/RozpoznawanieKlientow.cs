/*
 * Offers a closed set of choices, each pairing an ERozpoznajKontrahentaWg value with a display
 * label; the private constructor means the four static fields are the only instances, and ToString
 * returns the label so each can be shown directly as text.
 */
namespace NormeTor
{
    using System.Collections.Generic;

    public sealed class RozpoznawanieKlientow
    {
        public static readonly RozpoznawanieKlientow SymbolKh
            = new RozpoznawanieKlientow(ERozpoznajKontrahentaWg.Symbol, "Symbol");

        public static readonly RozpoznawanieKlientow NIPKh
            = new RozpoznawanieKlientow(ERozpoznajKontrahentaWg.NIP, "NIP");

        public static readonly RozpoznawanieKlientow EMailKh
            = new RozpoznawanieKlientow(ERozpoznajKontrahentaWg.EMail, "EMail");

        /// <summary>
        /// Only the enum value is stored here; how Dowolne is matched is decided by whatever code
        /// reads RozpoznawanieWg.
        /// </summary>
        public static readonly RozpoznawanieKlientow Dowolne
            = new RozpoznawanieKlientow(ERozpoznajKontrahentaWg.Dowolne, "Dowolne");

        private RozpoznawanieKlientow(ERozpoznajKontrahentaWg rozpoznawajWg, string nazwa)
        {
            RozpoznawanieWg = rozpoznawajWg;
            Nazwa = nazwa;
        }

        public ERozpoznajKontrahentaWg RozpoznawanieWg { get; set; }

        public string Nazwa { get; set; }

        public override string ToString()
        {
            return Nazwa;
        }

        /// <summary>
        /// Returns a new list each call in the order Symbol, NIP, EMail, Dowolne; the list is the
        /// caller's own, but the entries are the shared instances whose public setters change them
        /// for every user.
        /// </summary>
        public static List<RozpoznawanieKlientow> PobierzListe()
        {
            return new List<RozpoznawanieKlientow>
            {
                SymbolKh,
                NIPKh,
                EMailKh,
                Dowolne
            };
        }
    }
}
