/*
 * Declares two progress-callback delegate types and the private enum EPoziomCen, nested in the
 * partial DokumentyHelper class so the rest of that class can share them.
 */
namespace NormeTor
{
    using ADODB;

    public partial class DokumentyHelper
    {
        public delegate void PostepPrac(int idx, int suma);

        /// <summary>
        /// Takes the same two counters as PostepPrac plus a description; since that parameter
        /// defaults to null, a caller invoking the delegate may pass only the two integers.
        /// </summary>
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null);

        /// <summary>
        /// Private, so only DokumentyHelper members use it; CenaKartotekowa is 0 and the rest count
        /// down from -1 to -14, so casting an int outside 0..-14 gives an unnamed value.
        /// </summary>
        private enum EPoziomCen : int
        {
            CenaKartotekowa = 0,
            CenaOstatniejDostawy = -1,
            SredniaWazonaCenaIstniejacychDostaw = -2,
            SredniaArytmetycznaCenaIstniejącychDostaw = -3,
            CenaNajstarszejIstniejącejDostawy = -4,
            CenaNajmłodszejIstniejącejDostawy = -5,
            MinimalnaCenaIstniejącychDostaw = -6,
            MaksymalnaCenaIstniejącychDostaw = -7,
            MinimalnaCenaDstawy = -8,
            MaksymalnaCenaDostawy = -9,
            OstatniaCenaSprzedazy = -10,
            OstatniaCenaSprzedazyKontrahenta = -11,
            OstatniaCenaZakupu = -12,
            OstatniaCenaZakupuKontrahenta = -13,
            OstatniaCenaPrzychodu = -14
        }
    }
}
