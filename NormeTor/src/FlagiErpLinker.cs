/*
 * Defines two fixed value sets: ten named colors numbered 1 to 10, and a group of status name
 * strings. The color class has only a private constructor, so its ten static fields are the only
 * instances, and PobierzListe returns them in numeric order.
 */
using System.Collections.Generic;

namespace NormeTor
{
    public sealed class KoloryFlag
    {
        public int Numer { get; set; }
        public string Nazwa { get; set; }

        private KoloryFlag(string nazwa, int numer)
        {
            this.Numer = numer;
            this.Nazwa = nazwa;
        }

        /// <summary>
        /// Returns the name, so string formatting and concatenation show it instead of the type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return Nazwa;
        }

        public static readonly KoloryFlag Biala = new KoloryFlag("Biała", 1);
        public static readonly KoloryFlag Szara = new KoloryFlag("Szara", 2);
        public static readonly KoloryFlag Czerwona = new KoloryFlag("Czerwona", 3);
        public static readonly KoloryFlag Zolta = new KoloryFlag("Zółta", 4);
        public static readonly KoloryFlag Zielona = new KoloryFlag("Zielona", 5);
        public static readonly KoloryFlag Niebieska = new KoloryFlag("Niebieska", 6);
        public static readonly KoloryFlag Fioletowa = new KoloryFlag("Fioletowa", 7);
        public static readonly KoloryFlag Rozowa = new KoloryFlag("Różowa", 8);
        public static readonly KoloryFlag Czarna = new KoloryFlag("Czarna", 9);
        public static readonly KoloryFlag Brazowa = new KoloryFlag("Brązowa", 10);

        /// <summary>
        /// Builds a new list on every call, so a caller that adds or removes items does not change
        /// what later callers get.
        /// </summary>
        public static List<KoloryFlag> PobierzListe()
        {
            return new List<KoloryFlag>() { Biala, Szara, Czerwona, Zolta, Zielona, Niebieska, Fioletowa, Rozowa, Czarna, Brazowa };
        }
    }

    /// <summary>
    /// Static readonly fields rather than const, so values are read at run time and are not copied
    /// into callers.
    /// </summary>
    public static class FlagiErpLinker
    {
        /// <summary>
        /// [Nowy]
        /// </summary>
        public static readonly string Nowy = "Nowy";
        /// <summary>
        /// [Wysłany]
        /// </summary>
        public static readonly string Wyslany = "Wysłany";
        /// <summary>
        /// [Odebrany]
        /// </summary>
        public static readonly string Odebrany = "Odebrany";
        /// <summary>
        /// [Pomiń]
        /// </summary>
        public static readonly string Pomin = "Pomiń";
        /// <summary>
        /// [Zrealizowany]
        /// </summary>
        public static readonly string Zrealizowany = "Zrealizowany";
        /// <summary>
        /// [Zafakturowany]
        /// </summary>
        public static readonly string Zafakturowany = "Zafakturowany";
    }
}
