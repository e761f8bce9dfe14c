/*
 * Declares two callback signatures: an index and total, plus optionally a description.
 */
using InsERT;

namespace NormeTor
{
    public partial class KlienciHelper
    {
        #region zmienne
        public delegate void PostepPrac(int idx, int suma);
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null);

        #endregion
    }

}
