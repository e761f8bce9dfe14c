/*
 * Maps each partner operation to one HTTP call through the shared Polaczenie: GET for the info and
 * the pages, POST to add, and PUT and DELETE on partners/{id}. Any refusal arrives as the
 * Exception that Polaczenie throws.
 */
using System.Collections.Generic;
using System.Net.Http;
using erpLinkerApiConn.Entities;

namespace erpLinkerApiConn
{
    /// <summary>
    /// The account's partners, listed in pages numbered from 1.
    /// </summary>
    public class PartnersManager
    {
        private readonly Polaczenie polaczenie;

        internal PartnersManager(Polaczenie polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        public ListInfo GetListInfo()
        {
            return polaczenie.Wyslij<ListInfo>(HttpMethod.Get, "partners/info");
        }

        public List<Partner> GetList(int page)
        {
            // The page number goes into the query string as given; 0 or a negative number is not
            // checked here.
            return polaczenie.Wyslij<List<Partner>>(HttpMethod.Get, "partners?page=" + page);
        }

        /// <summary>Returns the new partner's id.</summary>
        public int Add(Partner partner)
        {
            return polaczenie.Wyslij<int>(HttpMethod.Post, "partners", partner);
        }

        public void Edit(int id, Partner partner)
        {
            // Wyslij<object> parses whatever the service returns and the result is dropped, so
            // only a failure status matters.
            polaczenie.Wyslij<object>(HttpMethod.Put, "partners/" + id, partner);
        }

        public void Delete(int id)
        {
            polaczenie.Wyslij<object>(HttpMethod.Delete, "partners/" + id);
        }
    }
}
