/*
 * Errors that a customised installation skips. This installation skips none.
 */
using System.Collections.Generic;

namespace erpLinker
{
    public static class ListaDostosowywacza
    {
        public static List<string> PobierzListePomijajBlad()
        {
            return new List<string>();
        }
    }
}
