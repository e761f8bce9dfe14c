using System;
using System.ComponentModel;
using System.Linq;
using InsERT;
using NormeTor.PreEncjeERP;

using ADODB;

using NormeTor;

namespace NormeTor
{
    /// <summary>
    /// Klasa ma zadanie wyszukiwania towarów w Subiekcie i modyfikowania towarów w subiekcie.
    /// </summary>
    public partial class TowaryHelper
    {
        /// <summary>
        /// Zdarzenie postepu pracy
        /// </summary>
        public PostepPrac OnPostepPrac;

        /// <summary>
        /// Zdarzenie postępu pracy wraz z przekazaniem wiadomości opisu postępu
        /// </summary>
        public PostepPracZOpisem OnPostepPracZOpisem;


        /// <summary>
        /// Połączenie z bazą Subiekta.
        /// </summary>
        private ADODB.Connection SubConn;

        private InsERT.Subiekt Sub;
        /// <summary>
        /// Obiekt zarządzający towarami w Subiekcie
        /// </summary>
        public InsERT.TowaryManager TwManager;

        /// <summary>
        /// Obiekt zarządzający kontrahentami w Subiekcie
        /// </summary>
        private InsERT.KontrahenciManager KhManager ;

        /// <summary>
        /// Referencja do nadrzędnego obiektu NormeTor.
        /// </summary>
        private NormeTorCore NormeTor;

        /// <summary>
        /// Pobiera / Przypisuje instancję klasy BackgroundWorker używaną przez klasę TowaryHelper
        /// </summary>
        public BackgroundWorker Worker { get; set; }

        /// <summary>
        /// Inicjalizuje instancję klasy TowaryHelper.
        /// </summary>
        /// <param name="core">Nadrzędny obiekt głównego NormeTora.</param>
        public TowaryHelper( NormeTorCore core )
        {
            // The connection and managers are captured once from the core object; later changes to
            // core.Sub are not seen by this helper.
            SubConn = core.Sub.Baza.Polaczenie;
            Sub = core.Sub;
            TwManager = Sub.TowaryManager;
            KhManager = Sub.KontrahenciManager;
            this.NormeTor = core;
        }

        /// <summary>
        /// Metoda szuka towaru wg PreTowaru i wybranego w ustawieniach klucza wyszukiwania.
        /// </summary>
        /// <param name="preTowar">Dane PreTowaru.</param>
        /// <returns>InsERT.Towar lub null jeśli nie znaleziono towaru.</returns>
        public InsERT.Towar Znajdz( PreTowar preTowar )
        {
            // A null PreTowar throws here; the other overload does not check for null.
            if ( preTowar != null )
            {
                // The search key comes from the settings object of the parent helper.
                return Znajdz( preTowar, NormeTor.Ustawienia.RozpoznajTwPo_GT );
            }
            else
                throw new System.Exception( "Puste dane towaru" );
        }

        /// <summary>
        /// Metoda szuka towaru wg PreTowaru i przekazanego klucza wyszukiwania.
        /// </summary>
        /// <param name="preTowar">Dane PreTowaru</param>
        /// <param name="klucz">Klucz wyszukiwania.</param>
        /// <returns>InsERT.Towar lub null jeśli nie znaleziono towaru.</returns>
        public InsERT.Towar Znajdz( PreTowar preTowar, ERozpoznajTowarWg klucz )
        {
            InsERT.Towar szukanyTw = null;
            string szukanaTowar = "";
            if ( klucz == ERozpoznajTowarWg.Symbol )
            {
                szukanaTowar = preTowar.Symbol;
            }
            else if ( klucz == ERozpoznajTowarWg.NazwaTowaru )
            {
                szukanaTowar = preTowar.Nazwa;
            }
            else if ( klucz == ERozpoznajTowarWg.KodKreskowy )
            {
                szukanaTowar = preTowar.KodKreskowy;
            }
            else if ( klucz == ERozpoznajTowarWg.SymbolDostawcy )
            {
                szukanaTowar = preTowar.SymbolDostawcy;
            }
            else if ( klucz == ERozpoznajTowarWg.Opis )
            {
                szukanaTowar = preTowar.Opis;
            }
            else if ( klucz == ERozpoznajTowarWg.Dowolny )
            {
                szukanaTowar = "";
            }
            else
            {
                throw new System.Exception( "Klucz rozpoznawania " + klucz.ToString() + " nie został jeszcze zaimplementowany" );
            }

            try
            {
                // Dowolny tries symbol, then supplier symbol, then barcode, stopping at the first
                // hit. As in CzyIstnieje, a step runs only when its field is non-empty; because each
                // call passes false, a duplicate value at any step throws instead of moving on.
                if ( klucz == ERozpoznajTowarWg.Dowolny )
                {
                    //najpierw szukamy po symbolu
                    if ( !string.IsNullOrEmpty( preTowar.Symbol ) )
                        szukanyTw = Znajdz( preTowar.Symbol, ERozpoznajTowarWg.Symbol, false );
                    if ( szukanyTw == null && !string.IsNullOrEmpty( preTowar.SymbolDostawcy ) )
                    {   //jak nie znajdziemy po symbolu to szukamy po symbolu dostawcy
                        szukanyTw = Znajdz( preTowar.SymbolDostawcy, ERozpoznajTowarWg.SymbolDostawcy, false );
                    }
                    if ( szukanyTw == null && !string.IsNullOrEmpty( preTowar.KodKreskowy ) )
                    {   //jak nie znajdziemy po symbolu dostawcy to szukamy po kodzie kreskowym
                        szukanyTw = Znajdz( preTowar.KodKreskowy, ERozpoznajTowarWg.KodKreskowy, false );
                    }
                }
                else
                {
                    szukanyTw = Znajdz( szukanaTowar, klucz, false );
                }
            }
            catch( Exception ex )
            {
                // Only the message of the inner exception is kept; its type and stack trace are
                // lost.
                throw new Exception( "Błąd podczas wyszukiwania wg klucza " + klucz.ToString() + ": " + ex.Message );
            }

            return szukanyTw;
        }


        /// <summary>
        /// Metoda wyszukuje towar w bazie po wskazanym kluczu i zwraca referencję do towaru lub null.
        /// </summary>
        /// <param name="wartosc">Wartość po jakiej mamy wyszukiwać,</param>
        /// <param name="klucz">Klucz wyszukiwania.</param>
        /// <param name="zwracajNull">Jeśli wskazanie klucza nie pasuje do żadnego towaru to czy majmy zwracać null czy wyrzucać wyjątek.</param>
        /// <returns>Znaleziony InsERT.Towar lub null.</returns>
        public InsERT.Towar Znajdz( string wartosc, ERozpoznajTowarWg klucz, bool zwracajNull = false )
        {
            // An unrecognised key falls through every branch and returns null without error.
            InsERT.Towar szukanyTw = null;

            try
            {
                if ( klucz == ERozpoznajTowarWg.Symbol )
                {
                    if ( wartosc != null && wartosc != "" )
                    {
                        // Symbols over 20 characters are rejected before the lookup, e.g. a
                        // 25-character symbol throws with "(25)" in the message instead of
                        // querying.
                        if ( wartosc.Length > 20 )
                            throw new SystemException( "Nie można wyszukać towaru po symbolu - za długi symbol(" + wartosc.Length.ToString() + ")" );

                        if ( TwManager.Istnieje( wartosc ) )
                            szukanyTw = TwManager.Wczytaj( wartosc );
                    }
                    else
                        throw new SystemException( "Puste pole Symbol towaru" );
                }
                else if ( klucz == ERozpoznajTowarWg.NazwaTowaru )
                {
                    if ( wartosc != null && wartosc != "" )
                    {
                        // Blocked records (tw_Zablokowany other than 0) are excluded, so only
                        // active goods can be matched by name. The value is bound as a parameter,
                        // not concatenated into the SQL.
                        string sqlCmd = "SELECT tw_Id FROM tw__Towar WHERE tw_Nazwa = ? AND tw_Zablokowany=0";
                        ADODB.Command cmd = new ADODB.Command();
                        cmd.ActiveConnection = SubConn;
                        cmd.CommandText = sqlCmd;
                        // The parameter size equals the value length, so a zero-length value would
                        // produce a zero-size parameter; the empty check above prevents that.
                        cmd.Parameters.Append( cmd.CreateParameter( "wartosc", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, wartosc.Length, wartosc ) );

                        ADODB.Recordset rs = new ADODB.Recordset();
                        // A client-side cursor lets the recordset be read fully after the command
                        // executes.
                        rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                        rs.Open( cmd, Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1 );
                        int count = 0;
                        int id = 0;
                        while ( !rs.EOF )
                        {
                            // Each matching row is loaded and closed once, only to count matches;
                            // the id kept after the loop is the last row's, and it is used only
                            // when exactly one row matched.
                            id = (int)rs.Fields[ "tw_Id" ].Value;
                            InsERT.Towar tw = TwManager.Wczytaj( id );
                            tw.Zamknij();
                            count++;
                            rs.MoveNext();
                        }
                        rs.Close();

                        // More than one match on name is an error rather than a pick, so a
                        // duplicate name never silently binds to an arbitrary record. No match
                        // returns null from here, bypassing the catch below.
                        if ( count > 1 )
                            throw new SystemException( "Istnieje kilka towarów (" + count.ToString() + ") o takiej nazwie" );
                        else if ( count == 0 )
                            return null;
                        else
                            szukanyTw = TwManager.Wczytaj( id );
                    }
                    else
                        throw new SystemException( "Puste pole Nazwa towaru" );
                }
                else if ( klucz == ERozpoznajTowarWg.KodKreskowy )
                {
                    if ( wartosc != null && wartosc != "" )
                    {
                        // The barcode is passed to the same Istnieje/Wczytaj calls as the symbol
                        // branch, so the manager resolves the value itself.
                        if ( TwManager.Istnieje( wartosc ) )
                            szukanyTw = TwManager.Wczytaj( wartosc );
                    }
                    else
                        throw new SystemException( "Puste pole Kod Kreskowy towaru" );
                }
                else if ( klucz == ERozpoznajTowarWg.SymbolDostawcy )
                {
                    if ( wartosc != null && wartosc != "" )
                    {
                        // Same single-match rule as the name lookup, applied to the supplier
                        // symbol column.
                        string sqlCmd = "SELECT tw_Id FROM tw__Towar WHERE tw_DostSymbol = ? AND tw_Zablokowany=0";
                        ADODB.Command cmd = new ADODB.Command();
                        cmd.ActiveConnection = SubConn;
                        cmd.CommandText = sqlCmd;
                        cmd.Parameters.Append( cmd.CreateParameter( "wartosc", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, wartosc.Length, wartosc ) );

                        ADODB.Recordset rs = new ADODB.Recordset();
                        rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                        rs.Open( cmd, Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1 );
                        int count = 0;
                        int id = 0;
                        while ( !rs.EOF )
                        {
                            id = (int)rs.Fields[ "tw_Id" ].Value;
                            InsERT.Towar tw = TwManager.Wczytaj( id );
                            tw.Zamknij();
                            count++;
                            rs.MoveNext();
                        }
                        rs.Close();

                        if ( count > 1 )
                            throw new SystemException( "Istnieje kilka towarów (" + count.ToString() + ") o takim samym symbolu dostawcy (" + wartosc + ")" );
                        else if ( count == 0 )
                            return null;
                        else
                            szukanyTw = TwManager.Wczytaj( id );
                    }
                    else
                        throw new SystemException( "Puste pole Symbol Dostawcy towaru" );
                }
                else if ( klucz == ERozpoznajTowarWg.Opis )
                {
                    if ( wartosc != null && wartosc != "" )
                    {
                        // Same single-match rule as the name lookup, applied to the description
                        // column.
                        string sqlCmd = "SELECT tw_Id FROM tw__Towar WHERE tw_Opis = ? AND tw_Zablokowany=0";
                        ADODB.Command cmd = new ADODB.Command();
                        cmd.ActiveConnection = SubConn;
                        cmd.CommandText = sqlCmd;
                        cmd.Parameters.Append( cmd.CreateParameter( "wartosc", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, wartosc.Length, wartosc ) );

                        ADODB.Recordset rs = new ADODB.Recordset();
                        rs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                        rs.Open( cmd, Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1 );
                        int count = 0;
                        int id = 0;
                        while ( !rs.EOF )
                        {
                            id = (int)rs.Fields[ "tw_Id" ].Value;
                            InsERT.Towar tw = TwManager.Wczytaj( id );
                            tw.Zamknij();
                            count++;
                            rs.MoveNext();
                        }
                        rs.Close();

                        if ( count > 1 )
                            throw new SystemException( "Istnieje kilka towarów (" + count.ToString() + ") o takiem opisie" );
                        else if ( count == 0 )
                            return null;
                        else
                            szukanyTw = TwManager.Wczytaj( id );
                    }
                    else
                        throw new SystemException( "Puste pole Opis towaru" );
                }
            }
            catch( Exception ex )
            {
                // With zwracajNull set, any failure (empty value, too long symbol, duplicate
                // match, database error) becomes null, so the caller cannot tell "not found" from
                // "failed". Rethrowing with "throw ex" resets the stack trace to this method.
                if ( zwracajNull )
                    return null;
                else
                    throw ex;
            }

            return szukanyTw;
        }


        /// <summary>
        /// Metoda sprawdza czy istnieje towar wg klucza wyszukiwania.
        /// </summary>
        /// <param name="preTowar">Dane PreTowaru.</param>
        /// <param name="klucz">Klucz wyszukiwania.</param>
        /// <returns>Id towaru gdy istnieje, 0 gdy nie istnieje.</returns>
        public int CzyIstnieje( PreTowar preTowar, ERozpoznajTowarWg klucz )
        {
            int idTowaru = 0;
            string szukanaTowar = "";
            InsERT.Towar szukanyTw = null;
            if ( klucz == ERozpoznajTowarWg.Symbol )
            {
                szukanaTowar = preTowar.Symbol;
            }
            else if ( klucz == ERozpoznajTowarWg.NazwaTowaru )
            {
                szukanaTowar = preTowar.Nazwa;
            }
            else if ( klucz == ERozpoznajTowarWg.KodKreskowy )
            {
                szukanaTowar = preTowar.KodKreskowy;
            }
            else if ( klucz == ERozpoznajTowarWg.SymbolDostawcy )
            {
                szukanaTowar = preTowar.SymbolDostawcy;
            }
            else if ( klucz == ERozpoznajTowarWg.Opis )
            {
                szukanaTowar = preTowar.Opis;
            }
            else if ( klucz == ERozpoznajTowarWg.Dowolny )
            {
                szukanaTowar = "";
            }
            else
            {
                throw new System.Exception( "Klucz rozpoznawania " + klucz.ToString() + " nie został jeszcze zaimplementowany" );
            }

            //próba szukania towaru
            try
            {
                // As in Znajdz, each step runs only when its field is non-empty, so an empty
                // Symbol is skipped and the search moves on to the supplier symbol and barcode.
                if ( klucz == ERozpoznajTowarWg.Dowolny )
                {
                    //najpierw szukamy po symbolu
                    if ( !string.IsNullOrEmpty( preTowar.Symbol ) )
                    {
                        szukanyTw = Znajdz( preTowar.Symbol, ERozpoznajTowarWg.Symbol, false );
                    }
                    if ( szukanyTw == null && !string.IsNullOrEmpty( preTowar.SymbolDostawcy ) )
                    {   //jak nie znajdziemy po symbolu to szukamy po symbolu dostawcy
                        szukanyTw = Znajdz( preTowar.SymbolDostawcy, ERozpoznajTowarWg.SymbolDostawcy, false );
                    }
                    if ( szukanyTw == null && !string.IsNullOrEmpty( preTowar.KodKreskowy ) )
                    {   //jak nie znajdziemy po symbolu dostawcy to szukamy po kodzie kreskowym
                        szukanyTw = Znajdz( preTowar.KodKreskowy, ERozpoznajTowarWg.KodKreskowy, false );
                    }
                }
                else
                {
                    szukanyTw = Znajdz( szukanaTowar, klucz, false );
                }
            }
            catch( Exception ex )
            {
                throw new Exception( "Błąd podczas wyszukiwania wg klucza " + klucz.ToString() + ": " + ex.Message );
            }

            // The record is closed after its id is read; a failure on close is ignored, so the id
            // is still returned.
            if ( szukanyTw != null )
            {
                idTowaru = szukanyTw.Identyfikator;
                try
                {
                    szukanyTw.Zamknij();
                }
                catch { }
            }

            // Returns 0 when nothing is found, otherwise the identifier of the found record.
            return idTowaru;
        }

        /// <summary>
        /// Metoda aktualizująca towar w systemie.
        /// </summary>
        /// <param name="idTw">Id towaru do aktualizacji.</param>
        /// <param name="preTw">Dane PreTowaru zawierające zmodyfikowane dane towaru do zapisu.</param>
        /// <returns>Id zapisanego towaru lub przekazane idTw gdy aktualizacja towaru się nie powiodła.</returns>
        public int Aktualizuj( int idTw, PreTowar preTw )
        {
            InsERT.Towar tw = null;
            try
            {
                // Data is prepared before loading the record, so a failure here leaves tw null;
                // the catch then closes nothing because the null call is swallowed.
                PrzygotujDoZapisu( preTw );

                try
                {
                    tw = TwManager.Wczytaj( idTw );
                }
                catch( Exception ex )
                {
                    throw new Exception( "Nie udało się wczytać towaru: " + ex.Message );
                }

                // When only prices are to be updated, other fields of the record keep their stored
                // values.
                if ( !NormeTor.Ustawienia.Towary_AktualizujTylkoCeny )
                    WczytajDaneObiektu( tw, preTw );
                UstawCenyTowaru( tw, preTw );

                tw.Zapisz();
                // The id is taken from the saved record; if anything fails, the idTw passed in is
                // returned unchanged, so the caller cannot tell success from failure by the value
                // alone.
                idTw = tw.Identyfikator;
                tw.Zamknij();
            }
            catch( Exception ex )
            {
                try { tw.Zamknij(); } catch { }
                // Errors are reported only while a worker is set and busy; otherwise they are
                // swallowed with no trace.
                if ( Worker != null )
                    if ( Worker.IsBusy )
                        Worker.ReportProgress( -1, new WiadomoscLoga( "Błąd podczas aktualizowania: " + preTw.Nazwa + " ( "
                            + preTw.Symbol + "): " + NormeTor.HResultTlumacz.ZnajdzBlad( ex.Message ), ERodzajInfo.Blad ) );
            }

            return idTw;
        }

        /// <summary>
        /// Medota ta ma za zadanie zapisanie towaru do Subiekta z danych PreTowaru.
        /// </summary>
        /// <param name="preTw">Dane PreTowaru na podstawie, którego powstanie towar</param>
        /// <returns>Id dodanego towaru lub -1 gdy dodanie towaru się nie powiodło.</returns>
        public int Dodaj( PreTowar preTw )
        {
            int idTw = -1;
            InsERT.Towar tw = null;
            try
            {
                // A Rodzaj that matches none of these branches leaves tw null, so the first use of
                // tw throws and the error ends up in the catch below.
                if ( preTw.Rodzaj == PreTowar.ERodzajTowaru.Towar )
                    tw = TwManager.DodajTowar();
                else if ( preTw.Rodzaj == PreTowar.ERodzajTowaru.Komplet )
                    tw = TwManager.DodajKomplet();
                else if ( preTw.Rodzaj == PreTowar.ERodzajTowaru.Opakowanie )
                    tw = TwManager.DodajOpakowanie();
                else if ( preTw.Rodzaj == PreTowar.ERodzajTowaru.Usluga )
                    tw = TwManager.DodajUsluge();

                PrzygotujDoZapisu( preTw );


                // An empty symbol is allowed only when automatic symbols are enabled; a non-empty
                // symbol is always assigned, overriding any automatic one.
                if ( Funkcje.CzyPusty( preTw.Symbol ) && !CzyWlaczonyAutoSymbol() )
                {   //nie mozemy zakladac towarów bez symbolu
                    throw new System.Exception( "Tworzony towar nie może mieć pustego symbolu. "
                        + "Dodaj towar ręcznie do Subiekta lub na schemacie importu wybierz kolumnę Towar-Symbol "
                        + "lub włącz automatyczne nadawanie symboli w parametrach Subiekta." );
                }
                else if ( !Funkcje.CzyPusty( preTw.Symbol ) )//jeśli jest to przypisujemy
                    tw.Symbol = preTw.Symbol;

                // The name check runs after the record is created, so the new unsaved record is
                // closed in the catch.
                if ( Funkcje.CzyPusty( preTw.Nazwa ) )
                {   //nie mozemy zakladac towarów bez nazwy

                    throw new System.Exception( "Tworzony towar nie może mieć pustej nazwy. Dodaj towar ręcznie do"
                        + " Subiekta lub na schemacie importu wybierz kolumnę Towar-Nazwa dla odpowiedniej kolumny." );
                }

                //wczytaj dane towaru
                WczytajDaneObiektu( tw, preTw );

                //Ustawienie cen
                UstawCenyTowaru( tw, preTw );

                //zapisz towar
                tw.Zapisz();
                // idTw stays -1 unless Zapisz succeeds, so -1 signals failure to the caller.
                idTw = tw.Identyfikator;
                tw.Zamknij();
            }
            catch( Exception ex )
            {
                try { tw.Zamknij(); } catch { }
                if ( Worker != null )
                    if ( Worker.IsBusy )
                        Worker.ReportProgress( -1, new WiadomoscLoga( "Błąd podczas dodawania do Subiekta kartoteki: " + preTw.Nazwa + " ( "
                            + preTw.Symbol + "): " + NormeTor.HResultTlumacz.ZnajdzBlad( ex.Message ), ERodzajInfo.Blad ) );
            }

            return idTw;

        }
    }

}
