/*
 * Holds a numbered record; both number-taking constructors accept only 1 through 10 or -1 and
 * throw otherwise, while the parameterless one leaves Numer at 0.
 */
using System;

namespace NormeTor
{
    public class PoziomCenowy
    {
        public int Numer { get; set; }
        public string Nazwa { get; set; }
        public decimal Narzut { get; set; }
        public bool StalaCena { get; set; }

        public PoziomCenowy(int numer)
        {
            // && binds tighter than ||, so this reads (1..10) or -1; for example 10 passes, 11 and
            // 0 throw.
            if (numer < 11 && numer > 0 || numer == -1)
            {
                Numer = numer;
            }
            else
            {
                throw new Exception("Numer cennika w Subiekcie GT musi być pomiedzy 1, a 10 lub -1");
            }
           
        }

        public PoziomCenowy(int numer, string nazwa, decimal? narzut, bool? stalaCena)
        {
            if (numer < 11 && numer > 0 || numer == -1)
            {
                Numer = numer;
            }
            else
            {
                throw new Exception("Numer cennika w Subiekcie GT musi być pomiedzy 1, a 10 lub -1");
            }
            Nazwa = nazwa;
            // Null arguments leave the defaults 0 and false.
            if (narzut != null) { Narzut = (decimal)narzut; }
            if (stalaCena != null) { StalaCena = (bool)stalaCena; }
        }

        public PoziomCenowy() { }
    }
}
