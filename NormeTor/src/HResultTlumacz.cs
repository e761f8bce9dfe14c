/*
 * Turns an exception message carrying an HRESULT code into a description from a list built at
 * construction, or returns the bare code when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NormeTor
{
    public partial class HResultTlumacz
    {
        public List<HResult> lista = new List<HResult>();
        public HResultTlumacz()
        {
            BudujListe();
        }

        public string ZnajdzBlad(string kod)
        {
            kod = kod.Replace("Wyjątek od HRESULT: ", "");
            // Matching is exact and case-sensitive, and the first entry wins when codes repeat.
            var element = lista.Where(x => x.Kod == kod).FirstOrDefault();
            if(element != null)
            {
                return "Subiekt zwrócił błąd: "+element.Opis;
            }
            return kod;
        }

    }
}
