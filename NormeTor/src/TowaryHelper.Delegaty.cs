/*
 * Progress callback types that receive the current index and the total, one with an optional
 * description.
 */
using System.Runtime.CompilerServices;

namespace NormeTor
{
    public partial class TowaryHelper
    {
        public delegate void PostepPrac(int idx, int suma);
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null);
    }
}
