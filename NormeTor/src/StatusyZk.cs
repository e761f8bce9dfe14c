/*
 * Offers exactly three choices, each pairing an EStatusZk value with a display label, created only
 * through the private constructor and shown as text through ToString.
 */
namespace NormeTor
{
    using System.Collections.Generic;

    public sealed class StatusyZk
    {
        public static readonly StatusyZk NieRezerwuj
            = new StatusyZk(EStatusZk.NieRezerwuj, "Nie rezerwuj stanów");

        public static readonly StatusyZk Rezerwuj
            = new StatusyZk(EStatusZk.Rezerwuj, "Rezerwuj stany");

        public static readonly StatusyZk Zrealizowane
            = new StatusyZk(EStatusZk.Zrealizowane, "Zrealizowane");

        private StatusyZk(EStatusZk status, string nazwa)
        {
            Status = status;
            Nazwa = nazwa;
        }

        public EStatusZk Status { get; set; }

        public string Nazwa { get; set; }

        public override string ToString()
        {
            return Nazwa;
        }

        /// <summary>
        /// Builds a fresh list on each call in the order NieRezerwuj, Rezerwuj, Zrealizowane; the
        /// list is the caller's own, but the three entries are shared and their properties have
        /// public setters.
        /// </summary>
        public static List<StatusyZk> PobierzListe()
        {
            return new List<StatusyZk>
            {
                NieRezerwuj,
                Rezerwuj,
                Zrealizowane
            };
        }
    }
}
