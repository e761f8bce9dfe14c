/*
 * Collects the ids of all contractor rows whose blocked flag is 0 by reading an ADODB recordset
 * over SubConn row by row into a list.
 */
using ADODB;
using System.Collections.Generic;

namespace NormeTor
{
    public partial class KlienciHelper
    {
        /// <summary>
        /// Pobiera listę identyfikatorów klientów (kh_Id) do eksportu.
        /// </summary>
        /// <returns>Lista identyfikatorów klientów.</returns>
        public List<int> PobierzKhDoEksportu()
        {
            List<int> listaKhId = new List<int>();

            Recordset rs = new Recordset();
            string sql = @"SELECT kh_Id FROM Kh__Kontrahent WHERE kh_Zablokowany=0";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sql, this.SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly);

            while (!rs.EOF)
            {
                // The cast expects kh_Id to hold an int; a DBNull value would throw here.
                listaKhId.Add((int)rs.Fields["kh_Id"].Value);
                rs.MoveNext();
            }

            rs.Close();

            // An empty list means no unblocked rows were found.
            return listaKhId;
        }
    }
}
