/*
 * Collects ids of unblocked products for export and creates new product records from pre-entity
 * data. PobierzTowaryDoEksportu reads tw__Towar through an ADODB recordset on SubConn, filtering
 * either by one product feature or by a sales-channel flag. Pobierz creates a record through
 * TwManager, copies the pre-entity fields into it and returns it.
 */
using System.Collections.Generic;

namespace NormeTor
{
    public partial class TowaryHelper
    {
        public List<int> PobierzTowaryDoEksportu(EWysylajTowary filtr, string cecha)
        {
            List<int> ids = new List<int>();
            // With ZCecha, an empty feature name or a feature id that is not positive gives an
            // empty list rather than all products.
            if (filtr == EWysylajTowary.ZCecha)
            {
                if (!string.IsNullOrEmpty(cecha))
                {
                    int idCechy = PobierzIdCechy(cecha);
                    if (idCechy > 0)
                    {
                        ADODB.Recordset rs = new ADODB.Recordset();
                        // Only tw_Id is read back; tw_Symbol and cht_IdCecha are selected but
                        // unused, and a product is added once for each matching tw_CechaTw row.
                        string sql = "SELECT t.tw_Id, t.tw_Symbol, c.cht_IdCecha FROM tw__Towar t " +
                                    "JOIN tw_CechaTw c ON t.tw_Id = c.cht_IdTowar " +
                                    "WHERE tw_Zablokowany=0 AND c.cht_IdCecha = " + idCechy;
                        rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                        rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                        while (!rs.EOF)
                        {
                            ids.Add((int)rs.Fields["tw_Id"].Value);
                            rs.MoveNext();
                        }
                        rs.Close();
                    }
                }
            }
            else
            {
                ADODB.Recordset rs = new ADODB.Recordset();
                string sql = "SELECT tw_Id, tw_Symbol FROM tw__Towar WHERE tw_Zablokowany=0";

                // Any other filter value adds no channel condition, so every unblocked product is
                // returned.
                if (filtr == EWysylajTowary.DoSklepuInternetowego)
                {
                    sql += " AND tw_SklepInternet=1";
                }
                else if (filtr == EWysylajTowary.DoSerwisuAukcyjnego)
                {
                    sql += " AND tw_SerwisAukcyjny=1";
                }
                else if (filtr == EWysylajTowary.DoSprzedazyMobilnej)
                {
                    sql += " AND tw_SprzedazMobilna=1";
                }

                rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                rs.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!rs.EOF)
                {
                    ids.Add((int)rs.Fields["tw_Id"].Value);
                    rs.MoveNext();
                }
                rs.Close();
            }
            return ids;
        }
        
        public InsERT.Towar Pobierz(PreEncjeERP.PreTowar preTowar)
        {
            // On success the new record is returned without Zamknij being called.
            InsERT.Towar twr = TwManager.DodajTowar();
            twr.Symbol = preTowar.Symbol;
            twr.Nazwa = preTowar.Nazwa;
            // Symbol and name are set before the try. A failure in a later field closes the new
            // record and is passed on, so no partly filled record is returned.
            try
            {
                twr.SymbolUDostawcy = preTowar.SymbolDostawcy;
                // The VAT value is cast to int before PobierzIdVAT maps it to an id, so any
                // fraction is dropped, e.g. 8.5 becomes 8.
                twr.SprzedazVatId = PobierzIdVAT((int)preTowar.PobierzWartoscVAT());
                twr.Miary.Podstawowa = preTowar.JM;
                // An empty barcode leaves the record's primary barcode as the new record had it.
                if (preTowar.KodKreskowy != "")
                {
                    twr.KodyKreskowe.Podstawowy = preTowar.KodKreskowy;
                }
                twr.CenaKartotekowa = preTowar.CenaKartotekowaNetto;
            }
            catch
            {
                twr.Zamknij();
                throw;
            }
            return twr;
        }

    }
}
