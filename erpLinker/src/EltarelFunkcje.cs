/*
 * Formatting of the sync countdown and the percentage for ReportProgress.
 */
namespace erpLinker
{
    public static class EltarelFunkcje
    {
        /// <summary>
        /// Minutes and seconds, e.g. 905 gives "15:05".
        /// </summary>
        public static string FormatujCzas(int sekundy)
        {
            return (sekundy / 60) + ":" + (sekundy % 60).ToString("00");
        }

        /// <summary>
        /// Whole percent of idx in suma; 0 when suma is 0.
        /// </summary>
        public static int LiczProcent(int idx, int suma)
        {
            return suma > 0 ? idx * 100 / suma : 0;
        }
    }
}
