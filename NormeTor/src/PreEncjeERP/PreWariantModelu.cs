/*
 * Links one product to its variant properties. The constructor sets only Towar, so Wlasciwosci
 * stays null until a caller assigns a list.
 */
using System.Collections.Generic;

namespace NormeTor.PreEncjeERP
{
    public class PreWariantModelu
    {
        public PreTowar Towar { get; set; }
        /// <summary>
        /// Właściwości wariantu.
        /// </summary>
        public List<PreWlasciwoscWariantu> Wlasciwosci { get; set; }

        public PreWariantModelu(PreTowar towar)
        {
            this.Towar = towar;
        }
    }
}
