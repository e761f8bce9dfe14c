/*
 * Offers exactly two choices, each pairing an ESkutekMagazynowy value with a display label,
 * created only through the private constructor and returned as text by ToString.
 */
namespace NormeTor
{
    using System.Collections.Generic;

    public sealed class SkutkiMagazynowe
    {
        public static readonly SkutkiMagazynowe Wywolaj
            = new SkutkiMagazynowe(ESkutekMagazynowy.Wywolaj, "Wywołaj skutek");

        public static readonly SkutkiMagazynowe Wycofaj
            = new SkutkiMagazynowe(ESkutekMagazynowy.Wycofaj, "Wycofaj skutek");

        private SkutkiMagazynowe(ESkutekMagazynowy skutek, string nazwa)
        {
            Skutek = skutek;
            Nazwa = nazwa;
        }

        public ESkutekMagazynowy Skutek { get; set; }

        public string Nazwa { get; set; }

        public override string ToString()
        {
            return Nazwa;
        }

        /// <summary>
        /// Builds a fresh two-item list on each call, Wywolaj before Wycofaj, so callers may
        /// reorder or trim it without touching the shared instances.
        /// </summary>
        public static List<SkutkiMagazynowe> PobierzListe()
        {
            return new List<SkutkiMagazynowe>
            {
                Wywolaj,
                Wycofaj
            };
        }
    }
}
