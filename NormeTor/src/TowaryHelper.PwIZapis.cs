/*
 * Cleans up and prepares warehouse data in the ERP system: it deletes PW documents from a
 * warehouse, checks whether a warehouse holds documents with a subtitle other than a given partner
 * code, creates a contractor record from just a name, and trims product fields to length limits in
 * place. The methods share the partial class's SubConn connection for ADODB queries, Worker for
 * progress and log messages, and KhManager for contractor records. Loaded ERP objects are closed
 * with Zamknij whatever the outcome, and errors from closing or reporting are swallowed.
 */
using ADODB;
using InsERT;
using NormeTor.PreEncjeERP;
using System;

namespace NormeTor
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Deletes every PW document whose dok_MagId equals idMag, one by one. It returns true when
        /// all deletions succeed or none are found, and false when at least one fails, but it still
        /// tries the rest.
        /// </summary>
        public bool UsunPW(int idMag)
        {
            Recordset rs = new ADODB.Recordset();

            // The SQL is built by concatenation, but only from two integers, so no quoting is
            // needed.
            string zapytanie = "SELECT dok_Id, dok_NrPelny FROM dok__Dokument WHERE (";
            zapytanie += "  dok_Typ = " + TypyDokumentow_HandloMag.PW.Typ_GT.ToString();
            zapytanie += " and dok_MagId = " + idMag.ToString();

            zapytanie += ")";

            // A client-side, forward-only, read-only cursor is enough because the rows are only
            // read once to get ids and numbers. Each deletion goes through the ERP object, not the
            // recordset.
            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);

            SuDokument dok = null;
            bool wynik = true;
            while (rs.EOF == false)
            {
                int idDok = (int)rs.Fields["dok_Id"].Value;
                string nrPelny = rs.Fields["dok_NrPelny"].Value.ToString();
                try
                {
                    // Each document is loaded through DokManager by id, then deleted and closed
                    // before the next row.
                    dok = NormeTor.Dokumenty.DokManager.Wczytaj(idDok);
                    dok.Usun(false);
                    try
                    {
                        dok.Zamknij();
                    }
                    catch (Exception) { }
                    // Reporting has its own empty catch. Without it, a failure to log a successful
                    // deletion would fall into the outer catch and mark the run as failed.
                    try
                    {
                        Worker.ReportProgress(-1, new global::NormeTor.PreEncjeERP.WiadomoscLoga("Usunięto PW: " + nrPelny, ERodzajInfo.Ostrzezenie));
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    // Once set to false, the result stays false for the rest of the loop.
                    wynik = false;
                    // The document that failed to delete is closed; an error from closing is ignored.
                    try
                    {
                        dok.Zamknij();
                    }
                    catch (Exception) { }
                    try
                    {
                        Worker.ReportProgress(-1, new global::NormeTor.PreEncjeERP.WiadomoscLoga("Błąd podczas usuwania PW (\"" + nrPelny + "\")" + ex.Message, ERodzajInfo.Blad));
                    }
                    catch
                    {
                    }
                }
             
                // The cursor moves on whether or not the deletion succeeded, so one bad document
                // does not stop the others.
                rs.MoveNext();
            }
            rs.Close();
            return wynik;
        }

        /// <summary>
        /// Returns true when warehouse idMag has no document whose dok_Podtytul differs from
        /// kodPartnera, so the partner's own documents don't count against emptiness.
        /// </summary>
        public bool CzyMagazynPusty(int idMag, string kodPartnera)
        {
            Recordset rs = new ADODB.Recordset();

            string zapytanie = "SELECT dok_Id, dok_NrPelny, dok_Podtytul  FROM dok__Dokument ";
            zapytanie += " WHERE dok_MagId=" + idMag.ToString();
            // A null kodPartnera compares as an empty string. Single quotes are doubled so a code
            // like O'Neil stays one SQL literal. Under SQL rules, rows with a NULL dok_Podtytul
            // fail the != test and are not counted.
            zapytanie += " AND dok_Podtytul != '" + (kodPartnera ?? "").Replace("'", "''") + "'";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);


            bool wynik = true;
            while (rs.EOF == false)
            {
                // Any returned row means the warehouse is not empty for this partner.
                wynik = false;
                rs.MoveNext();
            }
            rs.Close();
            return wynik;
        }


        /// <summary>
        /// Creates a contractor card with the given name as both name and symbol, and returns its
        /// Identyfikator. Any failure is rethrown with the name in the message.
        /// </summary>
        int DodajPodmiotProsty(string nazwa)
        {
            int idPodmiotu = -1;
            InsERT.Kontrahent kh = null;
            try
            {
                //Zakładanie kartoteki
                kh = KhManager.DodajKontrahenta();
                string symPodmiotu = nazwa;
                // The symbol keeps at most 20 characters. A 25-character name gets a symbol made
                // of its first 20 characters, while Nazwa keeps all 25.
                if (symPodmiotu.Length > 20)
                    symPodmiotu = symPodmiotu.Substring(0, 20);
                kh.Symbol = symPodmiotu;
                kh.Nazwa = nazwa;
                kh.Zapisz();

                idPodmiotu = kh.Identyfikator;
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd utworzenia kartoteki dostawcy " + nazwa +" - " + ex.Message);
            }
            finally
            {
                // kh stays null when DodajKontrahenta throws; the empty catch also absorbs the
                // resulting exception from Zamknij.
                try
                {
                    kh.Zamknij();
                }
                catch { }
            }
            // Reached only after a successful save, because the catch always rethrows, so -1 is
            // never returned.
            return idPodmiotu;
        }

        /// <summary>
        /// Cuts each string field of preTowar down to its maximum length, in place, before it is
        /// written.
        /// </summary>
        private void PrzygotujDoZapisu(PreTowar preTowar)
        {
            // With ?. a null field gives a null length, and the lifted comparison is false, so
            // null fields are left null.
            if (preTowar.Symbol?.Length > 20)
                preTowar.Symbol = preTowar.Symbol.Substring(0, 20);

            if (preTowar.SymbolDostawcy?.Length > 20)
                preTowar.SymbolDostawcy = preTowar.SymbolDostawcy.Substring(0, 20);

            if (preTowar.SymbolProducenta?.Length > 20)
                preTowar.SymbolProducenta = preTowar.SymbolProducenta.Substring(0, 20);

            // For example, a 60-character Nazwa keeps its first 50 characters.
            if (preTowar.Nazwa?.Length > 50)
                preTowar.Nazwa = preTowar.Nazwa.Substring(0, 50);

            if (preTowar.NazwaDostawcy?.Length > 50)
                preTowar.NazwaDostawcy = preTowar.NazwaDostawcy.Substring(0, 50);

            if (preTowar.NazwaProducenta?.Length > 50)
                preTowar.NazwaProducenta = preTowar.NazwaProducenta.Substring(0, 50);

            if (preTowar.Grupa?.Length > 50)
                preTowar.Grupa = preTowar.Grupa.Substring(0, 50);

            if (preTowar.JM?.Length > 10)
                preTowar.JM = preTowar.JM.Substring(0, 10);

            if (preTowar.KodKreskowy?.Length > 20)
                preTowar.KodKreskowy = preTowar.KodKreskowy.Substring(0, 20);

            if (preTowar.Opis?.Length > 255)
                preTowar.Opis = preTowar.Opis.Substring(0, 255);

            if (preTowar.Uwagi?.Length > 255)
                preTowar.Uwagi = preTowar.Uwagi.Substring(0, 255);

            if (preTowar.ProduktPowiazany?.Length > 20)
                preTowar.ProduktPowiazany = preTowar.ProduktPowiazany.Substring(0, 20);

            if (preTowar.PKWiU?.Length > 20)
                preTowar.PKWiU = preTowar.PKWiU.Substring(0, 20);

            if (preTowar.KodCN?.Length > 20)
                preTowar.KodCN = preTowar.KodCN.Substring(0, 20);

            if (preTowar.JM?.Length > 10)
                preTowar.JM = preTowar.JM.Substring(0, 10);

            if (preTowar.PKWiU?.Length > 20)
                preTowar.PKWiU = preTowar.PKWiU.Substring(0, 20);

            if (preTowar.SWW?.Length > 20)
                preTowar.SWW = preTowar.SWW.Substring(0, 20);

            if (preTowar.AdresWWW?.Length > 255)
                preTowar.AdresWWW = preTowar.AdresWWW.Substring(0, 255);

            if (preTowar.PoleWlasne1?.Length > 50)
                preTowar.PoleWlasne1 = preTowar.PoleWlasne1.Substring(0, 50);

            if (preTowar.PoleWlasne2?.Length > 50)
                preTowar.PoleWlasne2 = preTowar.PoleWlasne2.Substring(0, 50);

            if (preTowar.PoleWlasne3?.Length > 50)
                preTowar.PoleWlasne3 = preTowar.PoleWlasne3.Substring(0, 50);

            if (preTowar.PoleWlasne4?.Length > 50)
                preTowar.PoleWlasne4 = preTowar.PoleWlasne4.Substring(0, 50);

            if (preTowar.PoleWlasne5?.Length > 50)
                preTowar.PoleWlasne5 = preTowar.PoleWlasne5.Substring(0, 50);

            if (preTowar.PoleWlasne6?.Length > 50)
                preTowar.PoleWlasne6 = preTowar.PoleWlasne6.Substring(0, 50);

            if (preTowar.PoleWlasne7?.Length > 50)
                preTowar.PoleWlasne7 = preTowar.PoleWlasne7.Substring(0, 50);

            if (preTowar.PoleWlasne8?.Length > 50)
                preTowar.PoleWlasne8 = preTowar.PoleWlasne8.Substring(0, 50);

            // DodatkoweJm, KodyKreskoweDodatkowe and Cechy must not be null. Each DodatkoweJm item
            // is dereferenced without a null check.
            for (int i = 0; i < preTowar.DodatkoweJm.Count; i++)
            {
                if (preTowar.DodatkoweJm[i].DodJm?.Length > 10)
                    preTowar.DodatkoweJm[i].DodJm = preTowar.DodatkoweJm[i].DodJm.Substring(0, 10);
            }

            for (int i = 0; i < preTowar.KodyKreskoweDodatkowe.Count; i++)
            {
                // Null entries in the barcode and feature lists are skipped by ?. and stay as they
                // are.
                if (preTowar.KodyKreskoweDodatkowe[i]?.Length > 20)
                    preTowar.KodyKreskoweDodatkowe[i] = preTowar.KodyKreskoweDodatkowe[i].Substring(0, 20);
            }

            for (int i = 0; i < preTowar.Cechy.Count; i++)
            {
                if (preTowar.Cechy[i]?.Length > 50)
                    preTowar.Cechy[i] = preTowar.Cechy[i].Substring(0, 50);
            }
        }
    }
}
