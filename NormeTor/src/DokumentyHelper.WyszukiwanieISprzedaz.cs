/*
 * Finds documents in dok__Dokument through read-only, client-side ADODB recordsets on SubConn, and
 * creates and edits documents through DokManager and InsERT.SuDokument objects. The dok_Podtytul
 * column acts as a marker. An empty value selects documents still to be sent, and an integer value
 * selects documents already tagged. DopiszPodTytul writes that value. Both creation methods build
 * the document, add payment details and status, and then refuse to save when ZnajdzWgNrOryg
 * already finds the same original number. Warnings go to Worker.ReportProgress, and hard failures
 * surface as exceptions with Polish messages.
 */
using Microsoft.Win32;
using NormeTor.PreEncjeERP;
using System;
using System.Linq;
using System.Collections.Generic;
using ADODB;
using System.Security.Principal;

namespace NormeTor
{
    public partial class DokumentyHelper
    {
        /// <summary>
        /// Returns the highest integer stored in dok_Podtytul among ZK documents, or -1 when no row
        /// qualifies or the query throws, because the catch swallows every error. TRY_CONVERT
        /// yields NULL for non-numeric subtitles, and the WHERE clause drops those rows. Ordering
        /// by the converted api_id is therefore numeric, so subtitles 9 and 10 give 10, where a
        /// text sort would pick 9.
        /// </summary>
        public int PobierzOstatnieIdZK()
        {
            int api_id = -1;
            try
            {
                ADODB.Recordset recordSet = new ADODB.Recordset();
                string sql = "SELECT TOP 1 dok_Id, dok_NrPelny, dok_Podtytul, TRY_CONVERT(INT, dok_Podtytul) as 'api_id'  FROM dok__Dokument ";
                sql += " WHERE (dok_Podtytul != '' AND TRY_CONVERT(INT, dok_Podtytul) IS NOT NULL)";
                sql +=  $" and dok_Typ = {TypyDokumentow_HandloMag.ZK.Typ_GT.ToString()}";
                sql += " ORDER BY api_id DESC";

                recordSet.CursorLocation = CursorLocationEnum.adUseClient;
                recordSet.Open(sql, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

                // Only the first row, the maximum, is read before the break; an empty recordset
                // skips the loop and leaves -1.
                while (!recordSet.EOF)
                {
                    // The direct int cast relies on TRY_CONVERT(INT, ...) producing an integer
                    // column that the WHERE clause keeps non-null.
                    api_id = (int)recordSet.Fields["api_id"].Value;
                    break;
                }
                recordSet.Close();
            }
            catch (Exception e)
            {
            }
            return api_id;
        }

        

        /// <summary>
        /// Loads the document with the given id and returns its FlagaNazwa. Any failure is rethrown
        /// as a new Exception carrying only the original message, so the inner exception and stack
        /// trace are lost.
        /// </summary>
        public string PobierzFlage(int idDokSGT)
        {
            string nazwa = "";
            InsERT.SuDokument dok = null;
            try
            {

                dok = DokManager.Wczytaj(idDokSGT);
                nazwa = dok.FlagaNazwa;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                // Closing is attempted even when Wczytaj threw and dok is still null; the empty
                // catch absorbs that case as well as any failure of Zamknij.
                try
                {
                    dok.Zamknij();
                }
                catch { }
                dok = null;
            }
            return nazwa;
        }

        /// <summary>
        /// Looks for a document of the given type and warehouse whose original number equals
        /// numer_oryginalny or contains it between brackets. Returns the first match, or null when
        /// nothing matches; a failed query is passed on, so a duplicate check never passes on it.
        /// </summary>
        public DbRetUni ZnajdzWgNrOryg(string numer_oryginalny, TypyDokumentow_HandloMag typ, int idMag = 1, int idKh = 0)
        {
            int id = -1;
            string nr = "";
            try
            {
                // Doubling single quotes keeps a number such as A'1 inside the SQL string literal
                // as A''1.
                numer_oryginalny = numer_oryginalny.Replace("'", "''");
                ADODB.Recordset recordSet = new ADODB.Recordset();
                // The second condition matches the number wrapped in parentheses anywhere in
                // dok_NrPelnyOryg, so 123 also finds an original number of ABC (123).
                string sql = $@"SELECT dok_Id, dok_NrPelny FROM dok__Dokument WHERE (dok_NrPelnyOryg = '{numer_oryginalny}' or dok_NrPelnyOryg like '%({numer_oryginalny})%')";
                sql += $" and dok_Typ = {typ.Typ_GT.ToString()}";
                sql += $" and dok_MagId = {idMag.ToString()}";
                // The recipient filter is added only for a positive idKh, so the default 0
                // searches every recipient in the warehouse.
                if (idKh > 0)
                {
                    sql += $" and dok_OdbiorcaId = {idKh.ToString()}";
                }
                recordSet.CursorLocation = CursorLocationEnum.adUseClient;
                recordSet.Open(sql, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

                // Only the first row is taken; with no ORDER BY, which of several matches comes
                // back is left to the database.
                while (!recordSet.EOF)
                {
                    id = (int)recordSet.Fields["dok_Id"].Value;
                    nr = recordSet.Fields["dok_NrPelny"].Value.ToString();
                    break;
                }
                recordSet.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas wyszukiwania dokumentu wg numeru oryginalnego: " + e.Message);
            }
            // Both values keep their initial state only when no row was read, so null means no
            // match.
            if (id == -1 && nr == "")
            {
                return null;
            }
            else return new DbRetUni(id, nr);

        }

        /// <summary>
        /// Lists ZD documents of recipient idKh whose subtitle is empty, optionally only those
        /// issued on or after dataOd. Each is returned as ID plus full number, and an empty list
        /// means nothing matched. Query errors are not caught here and reach the caller.
        /// </summary>
        public List<DbRetUni> ZnajdzZdDoWyslania(int idKh, DateTime? dataOd)
        {
            List<DbRetUni> dok_List = new List<DbRetUni>();

            ADODB.Recordset recordSet = new ADODB.Recordset();
            string sql = @"SELECT dok_Id, dok_NrPelny FROM dok__Dokument WHERE";
            sql += $" dok_Typ = {TypyDokumentow_HandloMag.ZD.Typ_GT.ToString()}";
            sql += $" and dok_OdbiorcaId = {idKh.ToString()}";
            // A NULL subtitle does not satisfy = '' in SQL, so only truly empty subtitles count as
            // not yet sent.
            sql += " and dok_Podtytul=''";
            if (dataOd != null)
            {
                // The yyyyMMdd literal is read by SQL Server independently of language settings.
                // The time of day in dataOd is dropped, so the whole starting day is included.
                sql += $" and dok_DataWyst >= '{dataOd.Value.ToString("yyyyMMdd")}'";
            }

            recordSet.CursorLocation = CursorLocationEnum.adUseClient;
            recordSet.Open(sql, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

            while (!recordSet.EOF)
            {
                int id = (int)recordSet.Fields["dok_Id"].Value;
                string nr = recordSet.Fields["dok_NrPelny"].Value.ToString();
                dok_List.Add(new DbRetUni() { ID = id, Value = nr });
                // Without MoveNext the loop would revisit the same row forever.
                recordSet.MoveNext();
            }
            recordSet.Close();
            return dok_List;
        }

        /// <summary>
        /// Same selection as ZnajdzZdDoWyslania, but for FS documents: recipient idKh, empty
        /// subtitle, optional start date.
        /// </summary>
        public List<DbRetUni> ZnajdzFsDoWyslania(int idKh, DateTime? dataOd)
        {
            List<DbRetUni> dok_List = new List<DbRetUni>();

            ADODB.Recordset recordSet = new ADODB.Recordset();
            string sql = @"SELECT dok_Id, dok_NrPelny FROM dok__Dokument WHERE";
            sql += $" dok_Typ = {TypyDokumentow_HandloMag.FS.Typ_GT.ToString()}";
            sql += $" and dok_OdbiorcaId = {idKh.ToString()}";
            sql += " and dok_Podtytul=''";
            if (dataOd != null)
            {
                sql += $" and dok_DataWyst >= '{dataOd.Value.ToString("yyyyMMdd")}'";
            }

            recordSet.CursorLocation = CursorLocationEnum.adUseClient;
            recordSet.Open(sql, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

            while (!recordSet.EOF)
            {
                int id = (int)recordSet.Fields["dok_Id"].Value;
                string nr = recordSet.Fields["dok_NrPelny"].Value.ToString();
                dok_List.Add(new DbRetUni() { ID = id, Value = nr });
                recordSet.MoveNext();
            }
            recordSet.Close();
            return dok_List;
        }

        /// <summary>
        /// Lists ZD documents of recipient idKh that already carry a subtitle. The database filter
        /// only requires it to be non-empty, and int.TryParse then skips non-numeric values row by
        /// row. Value2 holds the parsed number re-rendered as text, so a subtitle of 0042 comes
        /// back as 42.
        /// </summary>
        public List<DbRetUni> ZnajdzWyslaneZD(int idKh, DateTime? dataOd)
        {
            List<DbRetUni> dok_List = new List<DbRetUni>();

            ADODB.Recordset recordSet = new ADODB.Recordset();
            string sql = @"SELECT dok_Id, dok_NrPelny, dok_Podtytul FROM dok__Dokument WHERE";
            sql += $" dok_Typ = {TypyDokumentow_HandloMag.ZD.Typ_GT.ToString()}";
            sql += $" and dok_OdbiorcaId = {idKh.ToString()}";
            sql += $" and dok_Podtytul != ''";
            if (dataOd != null)
            {
                sql += $" and dok_DataWyst >= '{dataOd.Value.ToString("yyyyMMdd")}'";
            }

            recordSet.CursorLocation = CursorLocationEnum.adUseClient;
            recordSet.Open(sql, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

            while (!recordSet.EOF)
            {
                int id = (int)recordSet.Fields["dok_Id"].Value;
                string nr = recordSet.Fields["dok_NrPelny"].Value.ToString();


                if (int.TryParse(recordSet.Fields["dok_Podtytul"].Value.ToString(), out int api_id))
                {
                    dok_List.Add(new DbRetUni() { ID = id, Value = nr, Value2 = api_id.ToString() });
                }

                recordSet.MoveNext();
            }
            recordSet.Close();
            return dok_List;
        }

        /// <summary>
        /// Lists FS documents with an integer subtitle across all recipients, optionally from
        /// dataOd. The integer test runs in SQL through TRY_CONVERT and again in C# through
        /// TryParse, and a row is added only when both accept it.
        /// </summary>
        public List<DbRetUni> ZnajdzWyslaneFS(DateTime? dataOd)
        {
            List<DbRetUni> dok_List = new List<DbRetUni>();

            ADODB.Recordset recordSet = new ADODB.Recordset();
            string sql = @"SELECT dok_Id, dok_NrPelny, dok_Podtytul, TRY_CONVERT(INT, dok_Podtytul) as 'api_id'  FROM dok__Dokument ";
            sql += @" WHERE (dok_Podtytul != '' AND TRY_CONVERT(INT, dok_Podtytul) IS NOT NULL)";
            sql += $" AND dok_Typ = {TypyDokumentow_HandloMag.FS.Typ_GT.ToString()}";
            if (dataOd != null)
            {
                sql += $" and dok_DataWyst >= '{dataOd.Value.ToString("yyyyMMdd")}'";
            }

            recordSet.CursorLocation = CursorLocationEnum.adUseClient;
            recordSet.Open(sql, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

            while (!recordSet.EOF)
            {
                int id = (int)recordSet.Fields["dok_Id"].Value;
                string nr = recordSet.Fields["dok_NrPelny"].Value.ToString();

                if (int.TryParse(recordSet.Fields["dok_Podtytul"].Value.ToString(), out int api_id))
                {
                    dok_List.Add(new DbRetUni() { ID = id, Value = nr, Value2 = api_id.ToString() });
                }
                recordSet.MoveNext();
            }
            recordSet.Close();
            return dok_List;
        }


        /// <summary>
        /// Lists ZK documents with an integer subtitle, optionally from dataOd, using the same
        /// double integer check as ZnajdzWyslaneFS.
        /// </summary>
        public List<DbRetUni> ZnajdzOdebraneZK(DateTime? dataOd)
        {
            List<DbRetUni> dok_List = new List<DbRetUni>();

            ADODB.Recordset recordSet = new ADODB.Recordset();
            string sql = @"SELECT dok_Id, dok_NrPelny, dok_Podtytul, TRY_CONVERT(INT, dok_Podtytul) as 'api_id'  FROM dok__Dokument ";
            sql += @" WHERE (dok_Podtytul != '' AND TRY_CONVERT(INT, dok_Podtytul) IS NOT NULL)";
            // Rows whose dok_Status equals 8 are left out of the result.
            sql += $" AND dok_Typ = {TypyDokumentow_HandloMag.ZK.Typ_GT.ToString()} AND dok_Status != 8";
            if (dataOd != null)
            {
                sql += $" and dok_DataWyst >= '{dataOd.Value.ToString("yyyyMMdd")}'";
            }

            recordSet.CursorLocation = CursorLocationEnum.adUseClient;
            recordSet.Open(sql, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);

            while (!recordSet.EOF)
            {
                int id = (int)recordSet.Fields["dok_Id"].Value;
                string nr = recordSet.Fields["dok_NrPelny"].Value.ToString();

                if (int.TryParse(recordSet.Fields["dok_Podtytul"].Value.ToString(), out int api_id))
                {
                    dok_List.Add(new DbRetUni() { ID = id, Value = nr, Value2 = api_id.ToString() });
                }


                recordSet.MoveNext();
            }
            recordSet.Close();
            return dok_List;
        }
        

        /// <summary>
        /// Loads the document, stores podtytul as its subtitle and saves it. Success returns true,
        /// and every failure is rethrown as a message-only exception, so the method never returns
        /// false.
        /// </summary>
        public bool DopiszPodTytul(int idDok, string podtytul)
        {
            InsERT.SuDokument dok = null;
            try
            {

                dok = DokManager.Wczytaj(idDok);
                // Values longer than 50 characters are cut to their first 50, so a 60-character
                // subtitle loses its last 10. A null podtytul throws here and is rethrown by the
                // catch.
                podtytul = podtytul.Length > 50 ? podtytul.Substring(0, 50) : podtytul;
                dok.Podtytul = podtytul;
                dok.Zapisz();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                try
                {
                    dok.Zamknij();
                }
                catch { }
                dok = null;
            }
            return true;
        }

        /// <summary>
        /// Builds a document from preDokument, rejects it when the same original number already
        /// exists, optionally forces its number, saves it and returns its identifier and full
        /// number. A null preDokument throws immediately. Any failure on the way closes the
        /// document and is rethrown with the message passed through ZnajdzBlad.
        /// </summary>
        private DbRetUni UtworzDokSprzedazowy(PreDokument preDokument)
        {
            if (preDokument != null)
            {
                InsERT.SuDokument dok = null;
                try
                {

                    dok = PrzygotujDokument(preDokument);
                    DodajPozycje(dok, preDokument);
                    DodajUslugeTransportu(dok, preDokument);
                    // A payment-form failure is only logged as a warning, and the document is
                    // still checked and saved without it.
                    try
                    {
                        DodajFormePlatnosci(dok, preDokument);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // The report itself is wrapped so that a failing Worker cannot turn
                            // the warning into an abort.
                            Worker.ReportProgress(-1, new WiadomoscLoga($"Błąd podczas ustawiania formy płatności: {ex.Message}", ERodzajInfo.Ostrzezenie));

                        }
                        catch { }
                    }



                    // The duplicate check below runs after the document is fully built but before
                    // Zapisz, so a duplicate throws and nothing is saved.
                    UstawStatus(dok, preDokument);

                    //czy istnieje już dokument w SGT dla tego konta - z nadaną przez nas etykietuą w polu Nr oryg? - przypadek próby wysyłania kilka razy tej samej paczki
                    if (preDokument.NumerZewnetrzny != "")
                    {
                        // When no entry of Wszystkie matches TypDokumentu, the duplicate check is
                        // skipped entirely.
                        var typ = TypyDokumentow_HandloMag.Wszystkie().Where(t => t.Typ == preDokument.TypDokumentu).FirstOrDefault();
                        if (typ != null)
                        {
                            DbRetUni znalezionyDok = null;
                            // For PA, PW, RW and MM the search ignores the recipient. Other types
                            // pass dok.KontrahentId, which narrows the search only when that id is
                            // positive.
                            if (typ.Typ == ETypDokumentu_HandloMag.PA
                                || typ.Typ == ETypDokumentu_HandloMag.PW
                                || typ.Typ == ETypDokumentu_HandloMag.RW
                                || typ.Typ == ETypDokumentu_HandloMag.MM
                                )
                            {
                                znalezionyDok = ZnajdzWgNrOryg(preDokument.NumerZewnetrzny, typ, Sub.MagazynId);
                            }
                            else
                            {
                                znalezionyDok = (DbRetUni)ZnajdzWgNrOryg(preDokument.NumerZewnetrzny, typ, Sub.MagazynId, dok.KontrahentId);
                            }

                            if (znalezionyDok != null)
                            {
                                throw new Exception("Istnieje już taki dokument na tym magazynie - " + znalezionyDok.Value);
                            }
                        }
                    }



                    try
                    {
                        // A number is forced only when positive. If the document rejects it, a
                        // warning is logged and the document keeps the number it already had.
                        if (preDokument.Numer > 0)
                            dok.Numer = (int)preDokument.Numer;
                    }
                    catch (Exception exc)
                    {
                        try
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga($"Subiekt nie przyjął numeru dokumentu: {preDokument.Numer.ToString()}. Być może numer jest już zajęty przez inny dokument.", ERodzajInfo.Ostrzezenie));

                        }
                        catch { }
                    }


                    dok.Zapisz();


                    // Identifier and full number are read after Zapisz and before Zamknij, because
                    // the object is closed right after.
                    DbRetUni dok_id_pelny = new DbRetUni() { ID = dok.Identyfikator, Value = dok.NumerPelny };

                    dok.Zamknij();

                    return dok_id_pelny;


                }
                catch (Exception e)
                {
                    try
                    {
                        // Closing may fail, for example when PrzygotujDokument threw and dok is
                        // null; that error is swallowed so the original one is reported.
                        dok.Zamknij();
                    }
                    catch { }

                    throw new Exception("Błąd podczas tworzenia/zapisu dokumentu sprzedaży: " + this.NormeTor.HResultTlumacz.ZnajdzBlad(e.Message));
                }
            }
            else
            {
                throw new Exception("Nie podano danych dokumentu");
            }
        }

        /// <summary>
        /// Same build, check and save sequence as UtworzDokSprzedazowy, except that no explicit
        /// number is applied. The duplicate search never passes a recipient.
        /// </summary>
        private DbRetUni UtworzZK(PreDokument preDokument)
        {
            if (preDokument != null)
            {
                InsERT.SuDokument dok = null;
                try
                {

                    dok = PrzygotujDokument(preDokument);
                    DodajPozycje(dok, preDokument);
                    DodajUslugeTransportu(dok, preDokument);
                    try
                    {
                        DodajFormePlatnosci(dok, preDokument);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga($"Błąd podczas ustawiania formy płatności: {ex.Message}", ERodzajInfo.Ostrzezenie));

                        }
                        catch { }
                    }



                    UstawStatus(dok, preDokument);

                    //czy istnieje już dokument w SGT dla tego konta - z nadaną przez nas etykietuą w polu Nr oryg? - przypadek próby wysyłania kilka razy tej samej paczki
                    if (preDokument.NumerZewnetrzny != "")
                    {
                        var typ = TypyDokumentow_HandloMag.Wszystkie().Where(t => t.Typ == preDokument.TypDokumentu).FirstOrDefault();
                        if (typ != null)
                        {
                            // The search is limited to type and warehouse regardless of document
                            // type, so a matching original number from any recipient blocks the
                            // save.
                            var znalezionyDok = ZnajdzWgNrOryg(preDokument.NumerZewnetrzny, typ, Sub.MagazynId);
                            if (znalezionyDok != null)
                            {
                                throw new Exception("Istnieje już taki dokument na tym magazynie - " + znalezionyDok.Value);
                            }
                        }
                    }



                    dok.Zapisz();


                    DbRetUni dok_id_pelny = new DbRetUni() { ID = dok.Identyfikator, Value = dok.NumerPelny };

                    dok.Zamknij();

                    return dok_id_pelny;


                }
                catch (Exception e)
                {
                    try
                    {
                        dok.Zamknij();
                    }
                    catch { }

                    throw new Exception("Błąd podczas tworzenia/zapisu dokumentu ZK: " + this.NormeTor.HResultTlumacz.ZnajdzBlad(e.Message));
                }
            }
            else
            {
                throw new Exception("Nie podano danych dokumentu");
            }
        }
    }
}
