/*
 * Finds, checks, adds and updates customer records in Subiekt from imported PreKlient data.
 * Lookups funnel into the string overload of Znajdz, which uses KhManager for Symbol and NIP and
 * runs SQL on the shared Subiekt connection for Nazwa and e-mail. A search that matches more than
 * one customer throws. The PreKlient overloads choose which field to use, and Dowolne tries
 * Symbol, then NIP, then e-mail, stopping at the first hit. CzyIstnieje turns a found object into
 * its id and closes it, while Znajdz leaves the returned object open. Aktualizuj and Dodaj report
 * save errors through Worker and return a status instead of throwing.
 */
using System;
using System.ComponentModel;

namespace NormeTor
{
    public partial class KlienciHelper
    {
        public PostepPrac OnPostepPrac;
        public PostepPracZOpisem OnPostepPracZOpisem;

        private InsERT.Subiekt Sub;
        /// <summary>
        /// Database connection of the Subiekt instance; raw SQL in the Nazwa and e-mail lookups and
        /// in PobierzMojeDane runs on it.
        /// </summary>
        private ADODB.Connection SubConn;
        public InsERT.KontrahenciManager KhManager;

        /// <summary>
        /// Optional; when set and busy, Aktualizuj and Dodaj send their errors to it as log
        /// messages with progress -1 instead of throwing.
        /// </summary>
        public BackgroundWorker Worker { get; set; }
        NormeTorCore NormeTor;

        /// <summary>
        /// Takes the Subiekt instance, its connection and its customer manager from the core, so
        /// core.Sub must already be set when this runs.
        /// </summary>
        public KlienciHelper(NormeTorCore core)
        {
            SubConn = core.Sub.Baza.Polaczenie;
            Sub = core.Sub;
            KhManager = Sub.KontrahenciManager;
            NormeTor = core;
        }
        
        /// <summary>
        /// Wyszukuje kontrahenta na podstawie pobranych danych
        /// </summary>
        /// <param name="preKontrahent"></param>
        /// <returns></returns>
        public InsERT.Kontrahent Znajdz(NormeTor.PreEncjeERP.PreKlient preKontrahent)
        {
            if (preKontrahent != null)
            {
                // The key comes from the core's settings (Ustawienia.RozpoznajKhPo_GT), so the
                // lookup field can change without code changes.
                return Znajdz(preKontrahent, NormeTor.Ustawienia.RozpoznajKhPo_GT);
            }
            else
            {
                // A null record throws instead of returning null, so a null result always means
                // "not found".
                throw new Exception("Puste dane kontrahenta");
            }
        }
        /// <summary>
        /// Wyszukuje kontrahenta na podstawie wybranego klucza
        /// </summary>
        /// <param name="preKontrahent"></param>
        /// <param name="klucz"></param>
        /// <returns></returns>
        public InsERT.Kontrahent Znajdz(NormeTor.PreEncjeERP.PreKlient preKontrahent, ERozpoznajKontrahentaWg klucz)
        {
            InsERT.Kontrahent kh = null;

            string wartoscKlucza = "";

            // Dowolne leaves wartoscKlucza empty because each key is read from the record separately
            // below.
            if(klucz == ERozpoznajKontrahentaWg.Symbol)
            {
                wartoscKlucza = preKontrahent.Symbol;
            }
            else if(klucz == ERozpoznajKontrahentaWg.NIP)
            {
                wartoscKlucza = preKontrahent.NIP;
            }
            else if(klucz == ERozpoznajKontrahentaWg.EMail)
            {
                wartoscKlucza = preKontrahent.Email;
            }
            else if (klucz == ERozpoznajKontrahentaWg.Dowolne)
            {
                wartoscKlucza = "";
            }
            else
            {
                // Any other key throws here, Nazwa included, so name lookup is reachable only
                // through the string overload.
                throw new Exception("Klucz rozpoznawania " + klucz.ToString() + " nie został jeszcze zaimplementowany");
            }

            try
            {
                if(klucz == ERozpoznajKontrahentaWg.Dowolne)
                {
                    // Passing false turns an empty field into a null result instead of an
                    // exception. For example, with Symbol "" and NIP "123", the Symbol call
                    // returns null and the NIP call then runs.
                    kh = Znajdz(preKontrahent.Symbol, ERozpoznajKontrahentaWg.Symbol,false);
                    if (kh == null)
                    {
                        kh = Znajdz(preKontrahent.NIP, ERozpoznajKontrahentaWg.NIP, false);
                    }
                    if (kh == null)
                    {
                        kh = Znajdz(preKontrahent.Email, ERozpoznajKontrahentaWg.EMail, false);
                    }
                }
                else
                {
                    // The default flag is true, so an empty value for an explicitly chosen key
                    // throws and is rewrapped below.
                    kh = Znajdz(wartoscKlucza, klucz);
                }
            }
            catch (Exception e)
            {
                // Only the inner Message survives the rewrap; the original exception type is lost.
                // An ambiguous-match error therefore reaches callers as a plain Exception naming
                // the key.
                throw new Exception("Błąd podczas wyszukiwania kontrahenta według klucza " + klucz.ToString() + ": " + e.Message);
            }

            // Null when no customer matched. A non-null result is an open object that the caller
            // must close with Zamknij.
            return kh;
        }
        /// <summary>
        /// Wyszukuje kontrahenta na podstawie danej wartości i klucza
        /// </summary>
        /// <param name="wartosc"></param>
        /// <param name="klucz"></param>
        /// <returns></returns>
        public InsERT.Kontrahent Znajdz(string wartosc, ERozpoznajKontrahentaWg klucz, bool zwracajWyjatekGdyPusty = true)
        {
            InsERT.Kontrahent kh = null;
            // The recordset is used only by the Nazwa and EMail cases, which open and close it
            // within the same case.
            ADODB.Recordset rs = new ADODB.Recordset();
            int IleWynikow = 0;

            // A key with no case here, such as Dowolne, matches nothing and returns null without
            // throwing.
            switch (klucz)
            {
                case ERozpoznajKontrahentaWg.Symbol:
                    if (wartosc != null  && wartosc != "")
                    {
                        // Existence is checked first, so an unknown symbol returns null instead of
                        // being passed to Wczytaj.
                        if (KhManager.IstniejeWg(wartosc, InsERT.KontrahentParamWyszukEnum.gtaKontrahentWgSymbolu))
                        {
                            kh = KhManager.Wczytaj(wartosc);
                        }
                    }
                    else if (zwracajWyjatekGdyPusty)
                    {
                        throw new SystemException("Puste pole Symbolu kontrahenta");
                    }
                break;

                case ERozpoznajKontrahentaWg.NIP:
                    if (wartosc != null && wartosc != "")
                    {
                        if (KhManager.IstniejeWg(wartosc, InsERT.KontrahentParamWyszukEnum.gtaKontrahentWgNip))
                        {
                            // The NIP is matched as given; this method does not strip dashes or a
                            // country prefix.
                            kh = KhManager.WczytajKontrahentaWg(wartosc, InsERT.KontrahentParamWyszukEnum.gtaKontrahentWgNip);
                        }
                    }
                    else if (zwracajWyjatekGdyPusty)
                    {
                        throw new SystemException("Puste pole NIP");
                    }
                    break;
                
                case ERozpoznajKontrahentaWg.Nazwa:
                    if (wartosc != null && wartosc != "")
                    {
                        // Matches the exact name on the customer's address row of type 1 and skips
                        // blocked customers. Single quotes are doubled, so O'Brien is sent as
                        // O''Brien.
                        string sql = "SELECT kh_Id FROM kh__Kontrahent INNER JOIN adr__Ewid ON kh_Id = adr_IdObiektu AND adr_TypAdresu=1 AND adr_Nazwa = '" + wartosc.Replace("'", "''") + "' AND kh_Zablokowany=0";
                        // A client-side cursor loads the whole result before the loop below walks
                        // it.
                        rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                        rs.Open(sql, SubConn);

                        IleWynikow = 0;
                        // Every matching row is loaded, so after the loop kh holds the last row
                        // and IleWynikow counts all rows; zero rows leave kh null. The row loaded
                        // before is closed first.
                        while (!rs.EOF)
                        {
                            if (kh != null) kh.Zamknij();
                            kh = KhManager.Wczytaj(rs.Fields["kh_Id"].Value);
                            IleWynikow++;
                            rs.MoveNext();
                        }
                        rs.Close();

                        // Two or more matches count as ambiguous. With three rows, the last loaded
                        // customer is closed and the message reports (3). kh is never null here
                        // because the loop loaded at least one row.
                        if(IleWynikow > 1)
                        {
                            kh.Zamknij();
                            throw new SystemException("Istnieje kilka kontrahentów (" + IleWynikow + ") o takiej nazwie");
                        }
                    }
                    else if (zwracajWyjatekGdyPusty)
                    {
                        throw new SystemException("Puste pole Nazwa kontrahenta");
                    }
                    break;
                case ERozpoznajKontrahentaWg.EMail:
                    if (wartosc != null && wartosc != "")
                    {
                        // Exact match on the customer's own e-mail field, again skipping blocked
                        // customers and doubling single quotes.
                        string sql = "SELECT kh_Id FROM kh__Kontrahent WHERE kh_EMail = '" + wartosc.Replace("'", "''") + "' AND kh_Zablokowany=0";
                        rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                        rs.Open(sql, SubConn);

                        IleWynikow = 0;
                        while (!rs.EOF)
                        {
                            if (kh != null) kh.Zamknij();
                            kh = KhManager.Wczytaj(rs.Fields["kh_Id"].Value);
                            IleWynikow++;
                            rs.MoveNext();
                        }
                        rs.Close();

                        // Same ambiguity rule as the name lookup: more than one unblocked customer
                        // with this address closes the loaded one and throws.
                        if (IleWynikow > 1)
                        {
                            kh.Zamknij();
                            throw new SystemException("Istnieje kilka kontrahentów (" + IleWynikow + ") z takim adresem email");
                        }
                    }
                    else if (zwracajWyjatekGdyPusty)
                    {
                        throw new SystemException("Puste pole E-mail");
                    }
                break;
            }

            // Null when nothing matched, or when the value was empty and zwracajWyjatekGdyPusty
            // was false.
            return kh;
        }
        /// <summary>
        /// Zwraca id kontrahenta, jeżeli istnieje, na podstawie przekazanych danych i wybranego klucza
        /// </summary>
        /// <param name="preKontrahent"></param>
        /// <param name="klucz"></param>
        /// <returns></returns>
        public int CzyIstnieje(NormeTor.PreEncjeERP.PreKlient preKontrahent, ERozpoznajKontrahentaWg klucz)
        {
            // 0 is the "not found" result, so callers must not treat 0 as a valid id.
            int IdKh = 0;
            string wartoscKlucza = "";
            InsERT.Kontrahent kh = null;

            if (klucz == ERozpoznajKontrahentaWg.Symbol)
            {
                wartoscKlucza = preKontrahent.Symbol;
            }
            else if (klucz == ERozpoznajKontrahentaWg.NIP)
            {
                wartoscKlucza = preKontrahent.NIP;
            }
            else if (klucz == ERozpoznajKontrahentaWg.EMail)
            {
                wartoscKlucza = preKontrahent.Email;
            }
            else if (klucz == ERozpoznajKontrahentaWg.Dowolne)
            {
                wartoscKlucza = "";
            }
            else
            {
                throw new Exception("Klucz rozpoznawania " + klucz.ToString() + " nie został jeszcze zaimplementowany");
            }

            try
            {
                if (klucz == ERozpoznajKontrahentaWg.Dowolne)
                {
                    if (!string.IsNullOrEmpty(preKontrahent.Symbol))
                    {
                        // The default flag would throw on an empty value, so each field is checked
                        // beforehand; empty fields are skipped instead of failing the whole
                        // search.
                        kh = Znajdz(preKontrahent.Symbol, ERozpoznajKontrahentaWg.Symbol);
                    }
                    // E-mail is tried whenever symbol and NIP found no customer, as in Znajdz.
                    if(kh == null && !string.IsNullOrEmpty(preKontrahent.NIP))
                    {
                        kh = Znajdz(preKontrahent.NIP, ERozpoznajKontrahentaWg.NIP);
                    }
                    if (kh == null && !string.IsNullOrEmpty(preKontrahent.Email))
                    {
                        kh = Znajdz(preKontrahent.Email, ERozpoznajKontrahentaWg.EMail);
                    }
                }
                else
                {
                    kh = Znajdz(wartoscKlucza, klucz);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas wyszukiwania kontrahenta według klucza " + klucz.ToString() + ": " + e.Message);
            }

            if(kh != null)
            {
                // The id is read before Zamknij, because the object is not used after it is
                // closed.
                IdKh = kh.Identyfikator;
                try
                {
                    // A failure while closing is ignored so the id already read is still returned.
                    kh.Zamknij();
                }
                catch { }
            }

            return IdKh;
        }
        /// <summary>
        /// Zwraca id kontrahenta, jeżeli istnieje, na podstawie danych i ręcznego podania klucza
        /// </summary>
        /// <param name="wartosc"></param>
        /// <param name="klucz"></param>
        /// <returns></returns>
        public int CzyIstnieje(string wartosc, ERozpoznajKontrahentaWg klucz)
        {
            int IdKh = 0;
            InsERT.Kontrahent kh = null;
            try
            {
                if (klucz == ERozpoznajKontrahentaWg.Dowolne)
                {
                    if (!string.IsNullOrEmpty(wartosc))
                    {
                        // Unlike the record overload, one value is tried against every key. For
                        // example, "123" finds nothing as a symbol and is then looked up as a NIP.
                        kh = Znajdz(wartosc, ERozpoznajKontrahentaWg.Symbol);
                    }
                    // The same single value is tried as Symbol, then as NIP, then as e-mail.
                    if (kh == null && !string.IsNullOrEmpty(wartosc))
                    {
                        kh = Znajdz(wartosc, ERozpoznajKontrahentaWg.NIP);
                    }
                    if (kh == null && !string.IsNullOrEmpty(wartosc))
                    {
                        kh = Znajdz(wartosc, ERozpoznajKontrahentaWg.EMail);
                    }
                }
                else
                {
                    // For a specific key the default flag applies, so a null or empty value throws
                    // and is rewrapped below.
                    kh = Znajdz(wartosc, klucz);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas wyszukiwania kontrahenta według klucza " + klucz.ToString() + ": " + e.Message);
            }
            
            if(kh != null)
            {
                // Same as the record overload: the id is read, the object is closed, and close
                // errors are ignored.
                IdKh = kh.Identyfikator;
                try
                {
                    kh.Zamknij();
                }
                catch { }
            }

            return IdKh;
        }
        /// <summary>
        /// Funkcja aktualizuje dane kontrahenta o danym id.
        /// </summary>
        /// <param name="idKh"></param>
        /// <param name="preKontrahent"></param>
        /// <param name="tylkoPodstawowe">Jeżeli tak, to tylko adres główny</param>
        /// <returns></returns>
        public bool Aktualizuj(int idKh, NormeTor.PreEncjeERP.PreKlient preKontrahent, bool tylkoPodstawowe)
        {
            // Set to true at the start; only the catch below changes it to false.
            bool wykonane = true;
            // An unknown id throws instead of returning false, so callers can tell a missing
            // customer from a failed save.
            if (KhManager.Istnieje(idKh))
            {
                InsERT.Kontrahent kh = null;
                // Called outside the try, so exceptions from preparing the data propagate to the
                // caller and are not reported as log messages.
                PrzygotujDoZapisu(preKontrahent);
                try
                {
                    kh = KhManager.Wczytaj(idKh);
                    // Copies the record's data onto the loaded customer; tylkoPodstawowe limits
                    // this to the main address, per the parameter's doc comment.
                    WczytajDaneObiektu(kh, preKontrahent, tylkoPodstawowe);
                    // The save comes before Zamknij so the changes are stored while the object is
                    // still open.
                    kh.Zapisz();
                    kh.Zamknij();
                    wykonane = true;
                }
                catch (Exception e)
                {
                    try
                    {
                        // kh is still null if Wczytaj failed, so this close can throw; the empty
                        // catch keeps that from hiding the original error.
                        kh.Zamknij();
                    }
                    catch { }
                    // The message is passed through HResultTlumacz.ZnajdzBlad. Without a busy
                    // worker the error is dropped and only the false result remains.
                    if (Worker != null) { if (Worker.IsBusy) { Worker.ReportProgress(-1, new NormeTor.PreEncjeERP.WiadomoscLoga("Błąd podczas aktualizacji kontrahenta " + preKontrahent.Nazwa + ": " + NormeTor.HResultTlumacz.ZnajdzBlad(e.Message), global::NormeTor.PreEncjeERP.ERodzajInfo.Blad)); } }
                    wykonane = false;
                }
            }
            else
            {
                throw new Exception("Błąd aktualizacji kontrahenta - Nie ma kontrahenta o takim ID");
            }
            return wykonane;
        }
        /// <summary>
        /// Funkcja zwraca id nowo dodanego kontrahenta, jeżeli się nie powiedzie, to zwraca '-1'
        /// </summary>
        /// <param name="preKontrahent"></param>
        /// <param name="tylkoPodstawowe"></param>
        /// <returns></returns>
        public int Dodaj(NormeTor.PreEncjeERP.PreKlient preKontrahent, bool tylkoPodstawowe)
        {
            // Stays -1 unless Zapisz succeeds and the id is read, so every failure path returns
            // -1.
            int IdKh = -1;
            InsERT.Kontrahent kh = null;
            try
            {
                // Unlike Aktualizuj, preparation runs inside the try, so its errors are reported
                // and produce -1.
                PrzygotujDoZapisu(preKontrahent);
                kh = KhManager.DodajKontrahenta();
                // A private person is created only when both NIP fields are exactly "" and a
                // surname exists. A null NIP is not equal to "", so such a record goes to the
                // company branch.
                if (preKontrahent.NIP == "" && preKontrahent.NIPUE == "" && preKontrahent.OsobaNazwisko != "")
                {
                    kh.Osoba = true;
                    kh.OsobaNazwisko = preKontrahent.OsobaNazwisko;
                    kh.OsobaImie = preKontrahent.OsobaImie;
                }
                else
                {
                    kh.Osoba = false;
                    // A company needs a name. This throw is caught below and becomes a logged
                    // error with -1 returned.
                    if (global::NormeTor.PreEncjeERP.Funkcje.CzyPusty(preKontrahent.Nazwa))
                    {
                        throw new Exception("Tworzony kontrahent nie może mieć pustej nazwy. Dodaj kontrahenta ręcznie do Subiekta lub na schemacie importu wybierz kolumnę Klient-Nazwa dla odpowiedniej kolumny.");
                    }
                    kh.Nazwa = preKontrahent.Nazwa;
                    kh.NIP = preKontrahent.NIP;
                    // A non-empty EU VAT number replaces the NIP and marks the customer as an EU
                    // VAT payer. For example, NIP "123" with NIPUE "DE456" stores "DE456".
                    if (!global::NormeTor.PreEncjeERP.Funkcje.CzyPusty(preKontrahent.NIPUE))
                    {
                        kh.PodatnikVatUE = true;
                        kh.NIP = preKontrahent.NIPUE;
                    }
                    kh.NazwaPelna = preKontrahent.NazwaPelna;
                }

                // Shared data is copied after the person or company fields are set, the same step
                // Aktualizuj uses.
                WczytajDaneObiektu(kh, preKontrahent, tylkoPodstawowe);

                kh.Zapisz();
                // The id is read only after Zapisz has stored the new customer and before the
                // object is closed.
                IdKh = kh.Identyfikator;
                kh.Zamknij();
            }
            catch (Exception e)
            {
                try
                {
                    kh.Zamknij();
                }
                catch { }
                // Reported the same way as in Aktualizuj; the caller still receives -1.
                if (Worker != null) { if (Worker.IsBusy) { Worker.ReportProgress(-1, new NormeTor.PreEncjeERP.WiadomoscLoga("Błąd podczas dodawania kontrahenta " + preKontrahent.Nazwa + ": " + NormeTor.HResultTlumacz.ZnajdzBlad(e.Message), global::NormeTor.PreEncjeERP.ERodzajInfo.Blad)); } }
            }
            return IdKh;
        }
        /// <summary>
        /// Funkcja zwraca informacje o własnej firmie zapisane w Subiekcie w polach 'Moje dane'
        /// </summary>
        /// <returns></returns>
        public NormeTor.PreEncjeERP.PreKlient PobierzMojeDane()
        {
            // With no matching row, this empty PreKlient is returned unchanged rather than null.
            NormeTor.PreEncjeERP.PreKlient Wynik = new NormeTor.PreEncjeERP.PreKlient();
            try
            {
                ADODB.Recordset rs = new ADODB.Recordset();
                // Reads the address rows of type 8, which per the method summary hold the
                // company's own details.
                string sql = "SELECT adr_NazwaPelna, adr_Ulica, adr_NrDomu, adr_NrLokalu, adr_Kod, adr_Miejscowosc, adr_NIP FROM adr__Ewid WHERE adr_TypAdresu=8";
                rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                rs.Open(sql, SubConn);
                // Each row overwrites the previous values, so if several rows match, the last one
                // wins.
                while (!rs.EOF)
                {
                    // Nazwa and NazwaPelna both take the full name, because only adr_NazwaPelna is
                    // selected.
                    Wynik.Nazwa = rs.Fields["adr_NazwaPelna"].Value.ToString();
                    Wynik.NazwaPelna = rs.Fields["adr_NazwaPelna"].Value.ToString();
                    Wynik.Ulica = rs.Fields["adr_Ulica"].Value.ToString();
                    Wynik.NrDomu = rs.Fields["adr_NrDomu"].Value.ToString();
                    Wynik.NrLokalu = rs.Fields["adr_NrLokalu"].Value.ToString();
                    Wynik.KodPocztowy = rs.Fields["adr_Kod"].Value.ToString();
                    Wynik.Miasto = rs.Fields["adr_Miejscowosc"].Value.ToString();
                    Wynik.NIP = rs.Fields["adr_NIP"].Value.ToString();
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception)
            {
                // Any failure, including an open or read error, yields null, so callers must check
                // for null as well as for empty fields.
                Wynik = null;
            }

            return Wynik;
        }
    }
}
