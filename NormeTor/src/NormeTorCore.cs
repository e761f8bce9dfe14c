/*
 * Wraps a single InsERT GT automation session. Uruchom creates the GT object, launches a Subiekt
 * session either as-is or with explicit server, database, authentication and operator, hides its
 * window, keeps the session's ADO connection in SubConn and builds the three helper objects. The
 * dictionary readers (price levels, payment forms, categories, warehouses, bank accounts, VAT
 * rates, countries, regions, currencies, flag groups and flags) each open a client-side, static,
 * read-only Recordset on SubConn, map the rows into model objects and close it. The licence, NIP,
 * name and version members read Sub directly. DodajFlage writes to the database, taking the new
 * flag id from a counter row and advancing it, and Zakoncz clears Sub and SubConn so the readers
 * cannot run again until Uruchom is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT;

using ADODB;
using System.ComponentModel;

namespace NormeTor
{
    /// <summary>
    /// Holds one session at a time in gt, Sub and SubConn. The public helper fields Towary,
    /// Dokumenty and Klienci stay null until Uruchom gets through to UstawHelpery.
    /// </summary>
    public class NormeTorCore
    {
        #region Delegaty
        public delegate void PostepPrac(int idx, int suma);

        public PostepPrac OnPostepPrac;

        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null);

        public PostepPracZOpisem OnPostepPracZOpisem;
        #endregion
        #region Model danych w sfere

        public Ustawienia Ustawienia = new Ustawienia();

        public BackgroundWorker Worker { get; set; }

        /// <summary>
        /// Gets a GT automation object, which allows the application to launch the Subiekt GT program with specified parameters, as well as close it.
        /// 
        /// See: http://docs.subiekt.insert.com.pl/sfera/properties/gt_gt.htm
        /// </summary>
        private InsERT.GT gt;

        /// <summary>
        /// Gets a Subiekt GT automation object, which can be used to access most of actions accessible in the application, as well as the application's window, database and error handling.
        /// 
        /// See: http://docs.subiekt.insert.com.pl/sfera/properties/gt_sub.htm
        /// </summary>
        public InsERT.Subiekt Sub { get; private set; }

        /// <summary>
        /// Tłumaczy komunikaty HResult
        /// </summary>
        public HResultTlumacz HResultTlumacz = new HResultTlumacz();

        #endregion

        #region Inicjalizacja

        /// <summary>
        /// Starts as an unopened Connection and is replaced by the session's own connection in
        /// Uruchom. Every Recordset and Command in this class is opened on it, and Zakoncz sets it
        /// to null, so those methods need a successful Uruchom first.
        /// </summary>
        private ADODB.Connection SubConn = new ADODB.Connection();

        /// <summary>
        /// Launching is split into two try blocks so that failing to create the GT object and
        /// failing to start a session get different messages. With Automatycznie true, all DB_ and
        /// operator arguments are ignored and gt.Uruchom runs on whatever gt already holds.
        /// Otherwise the server, database, authentication mode and optional operator are set before
        /// the same call. Both paths pass the same two integers to gt.Uruchom.
        /// </summary>
        public void Uruchom(bool Automatycznie = true, string DB_serwer = @"localhost\INSERTGT", string DB_nazwa = "podmiot",
            bool DB_Autentykacja = true, string DB_user = "sa", string DB_pass = "",
            string insOperator="", string insOpHaslo = "")
        {
            try
            {
                // Looks the class up through KlasyStandIn.WgClsid first and falls back to
                // Type.GetTypeFromCLSID for the same GUID when that returns null. A failed lookup,
                // a failed activation, or a null from the as cast followed by the Produkt
                // assignment all end in the catch below.
                Type classType = KlasyStandIn.WgClsid(new Guid("F8605331-7454-4A45-98DB-A69EBB3D2947")) ?? Type.GetTypeFromCLSID(new Guid("F8605331-7454-4A45-98DB-A69EBB3D2947"));
                gt = Activator.CreateInstance(classType) as InsERT.GT;
                gt.Produkt = ProduktEnum.gtaProduktSubiekt;
            }
            catch (Exception err)
            {
                // The original exception is kept as InnerException, so the underlying COM error is
                // still available to the caller beneath the installation hint.
                throw new Exception("Ładowanie bibliotek Sfery Subiekta GT nie powiodło się. Sprawdź czy Subiekt jest zainstalowany na tym komputerze i uruchamia się poprawnie.", err);
            }

            try
            {
                //Call Method On Gt Interface

                int typDopasowania = 0;
                int typUruchomienia = 2;

                if (Automatycznie)
                {
                    // Automatic path: no server, database, credential or operator property is set
                    // on gt before the launch.
                    Sub = (InsERT.Subiekt)gt.Uruchom(typDopasowania, typUruchomienia);
                }
                else
                {
                    gt.Serwer = DB_serwer;
                    gt.Baza = DB_nazwa;
                    // Uses the same lookup-then-fallback pattern as for the GT class. The Dodatki
                    // object is needed here only to encrypt the passwords below.
                    Type dodTypeRef = KlasyStandIn.WgClsid(new Guid("E75FAF1E-827E-4971-A436-7921540C40DE")) ?? Type.GetTypeFromCLSID(new Guid("E75FAF1E-827E-4971-A436-7921540C40DE"));
                    InsERT.Dodatki dodatki = (InsERT.Dodatki)Activator.CreateInstance(dodTypeRef);
                    // Windows authentication ignores DB_user and DB_pass; they are only applied in
                    // mixed mode, the password encrypted like the operator's.
                    if (DB_Autentykacja)
                    {
                        gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaWindows;

                    }
                    else
                    {
                        gt.Autentykacja = AutentykacjaEnum.gtaAutentykacjaMieszana;
                        gt.Uzytkownik = DB_user;
                        gt.UzytkownikHaslo = dodatki.Szyfruj(DB_pass);
                    }

                    // A null or empty insOperator leaves Operator and OperatorHaslo untouched, so
                    // insOpHaslo is then ignored as well.
                    if (string.IsNullOrEmpty(insOperator) == false)
                    {
                        gt.Operator = insOperator;
                        gt.OperatorHaslo = dodatki.Szyfruj(insOpHaslo);
                    }

                    Sub = (InsERT.Subiekt)gt.Uruchom(typDopasowania, typUruchomienia);
                }


                //Hide Subiekt's main user interface window.
                Sub.Okno.Widoczne = false;

                // Replaces the unopened Connection created at field initialisation; every query
                // method below reads through this object from now on.
                SubConn = Sub.Baza.Polaczenie;

                // Runs last in the try so helpers are built only once Sub and SubConn are set. If
                // any earlier step throws, the helper fields keep their previous values, which are
                // null on a first call.
                UstawHelpery();
            }
            catch (Exception err)
            {
                // This is best-effort cleanup. If the failure happened before Sub was assigned,
                // Sub is null or left over from an earlier run, and any exception from closing it
                // is swallowed here.
                try
                {
                    Sub.Zakoncz();
                }
                catch (Exception)
                {

                }
                // Only err.Message is carried into the new exception, after a fixed prefix and two
                // line breaks. The inner exception and its stack are not attached.
                throw new Exception("Komunikat zwrócony przez Subiekta:" + "\n\n" + err.Message);
            }
        }
        /// <summary>
        /// Tworzy helpery
        /// </summary>
        public void UstawHelpery()
        {
            // Each helper receives this instance rather than copies of Sub or SubConn. Calling
            // this again replaces all three with new objects.
            Towary = new TowaryHelper(this);
            Dokumenty = new DokumentyHelper(this);
            Klienci = new KlienciHelper(this);
        }

        /// <summary>
        /// Zamyka połączenie z subiektem, fukcja nie rzuca żadnych wyjątków
        /// </summary>
        public void Zakoncz()
        {
            // Any error from Sub.Zakoncz is swallowed, so both fields are cleared whatever
            // happens. A second call finds Sub null and only reassigns the nulls.
            try
            {
                if (Sub != null)
                    Sub.Zakoncz();
            }
            catch {  }

            Sub = null;
            // With SubConn null, the query methods have no connection until Uruchom runs again.
            SubConn = null;
        }

        /// <summary>
        /// Sprawdza czy podany NIP odpowiada temu na podmiocie
        /// </summary>
        /// <param name="nip">NIP do sprawdzenia</param>
        /// <returns></returns>
        public bool CzyPoprawnyNIP(string nip)
        {
            // Both sides have hyphens removed and are compared exactly, so case and spaces matter.
            // For example, an input of 123-456-78-90 against a stored 1234567890 gives true, while
            // 123 456 78 90 gives false. The literal demo is accepted regardless of the stored
            // value. A null nip or an unset Sub throws inside the try and yields false, even for
            // demo.
            try
            {
                //NIP z podmiotu
                string NIPSub = this.Sub.DanePodmiotu.NIP.Replace("-", String.Empty);
                //Podany NIP
                nip = nip.Replace("-", String.Empty);

                return NIPSub.Equals(nip) || nip.Equals("demo");
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string NipPodmiotu()
        {
            // Unlike CzyPoprawnyNIP, this strips spaces as well as hyphens. Any failure, including
            // an unset Sub, returns demo, the same literal that CzyPoprawnyNIP accepts.
            try
            {
                return this.Sub.DanePodmiotu.NIP.Replace("-", "").Replace(" ", "");
            }
            catch (Exception)
            {
                return "demo";
            }
        }

        /// <summary>
        /// Zwraca nazwę pdomiotu
        /// </summary>
        public String PobierzNazwePodmiotu()
        {
            // Has no try/catch, so it throws when Sub is null, unlike NipPodmiotu.
            return this.Sub.PodmiotNazwa;
        }
        #endregion
        #region Moduly

        /// <summary>
        /// Assigned only by UstawHelpery; the same holds for Dokumenty and Klienci below.
        /// </summary>
        public TowaryHelper Towary;

        public DokumentyHelper Dokumenty;

        public KlienciHelper Klienci;

        #endregion

        #region Informacje wspólne dla obiegu

        /// <summary>
        /// Zwraca listę cenników
        /// </summary>
        /// <returns>Cenniki</returns>
        public List<PoziomCenowy> PobierzCenniki(bool dodajKartotekowa = false)
        {
            List<PoziomCenowy> zwrotne = new List<PoziomCenowy>();
            Recordset recordset = new Recordset();
            // Reads the ten price-level slots as a single row of ten names, ten default markups
            // and ten fixed-price flags, rather than one row per level.
            string query = @"SELECT   twp_NazwaCeny1
                                      ,twp_NazwaCeny2
                                      ,twp_NazwaCeny3
                                      ,twp_NazwaCeny4
                                      ,twp_NazwaCeny5
                                      ,twp_NazwaCeny6
                                      ,twp_NazwaCeny7
                                      ,twp_NazwaCeny8
                                      ,twp_NazwaCeny9
                                      ,twp_NazwaCeny10
                                      ,twp_DomNarzut1
                                      ,twp_DomNarzut2
                                      ,twp_DomNarzut3
                                      ,twp_DomNarzut4
                                      ,twp_DomNarzut5
                                      ,twp_DomNarzut6
                                      ,twp_DomNarzut7
                                      ,twp_DomNarzut8
                                      ,twp_DomNarzut9
                                      ,twp_DomNarzut10
                                      ,twp_StalaCena1
                                      ,twp_StalaCena2
                                      ,twp_StalaCena3
                                      ,twp_StalaCena4
                                      ,twp_StalaCena5
                                      ,twp_StalaCena6
                                      ,twp_StalaCena7
                                      ,twp_StalaCena8
                                      ,twp_StalaCena9
                                      ,twp_StalaCena10

                            FROM tw_Parametr";

            // A client-side static read-only cursor is the pattern every reader in this class
            // repeats; it is closed explicitly once the rows are mapped.
            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            // The loop body ends in break, so only the first row is read. An empty table skips the
            // body, and the list then holds at most the optional card-price entry.
            while (recordset.EOF == false)
            {
                // A slot is listed only when its name is non-empty, and its level number is the
                // column number, so numbers can have gaps. For example, names in slots 1 and 3
                // only give levels 1 and 3, in that order.
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny1"].Value?.ToString()))
                {
                    // The as casts give null when the field holds DBNull or a value of another CLR
                    // type, instead of throwing.
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut1"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena1"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(1, recordset.Fields["twp_NazwaCeny1"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny2"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut2"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena2"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(2, recordset.Fields["twp_NazwaCeny2"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny3"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut3"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena3"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(3, recordset.Fields["twp_NazwaCeny3"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny4"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut4"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena4"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(4, recordset.Fields["twp_NazwaCeny4"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny5"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut5"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena5"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(5, recordset.Fields["twp_NazwaCeny5"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny6"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut6"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena6"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(6, recordset.Fields["twp_NazwaCeny6"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny7"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut7"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena7"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(7, recordset.Fields["twp_NazwaCeny7"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny8"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut8"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena8"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(8, recordset.Fields["twp_NazwaCeny8"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny9"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut9"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena9"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(9, recordset.Fields["twp_NazwaCeny9"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }
                if (!string.IsNullOrEmpty(recordset.Fields["twp_NazwaCeny10"].Value?.ToString()))
                {
                    decimal? domyslnyNarzut = recordset.Fields["twp_DomNarzut10"]?.Value as decimal?;
                    bool? stalaCena = recordset.Fields["twp_StalaCena10"]?.Value as bool?;

                    zwrotne.Add(new PoziomCenowy(10, recordset.Fields["twp_NazwaCeny10"].Value?.ToString(), domyslnyNarzut, stalaCena));
                }

                break;
            }
            // The extra entry uses -1 as its level number, no markup and fixed price true. It is
            // appended after the numbered levels, so it is always last.
            if(dodajKartotekowa)
                zwrotne.Add(new PoziomCenowy(-1, "Kartotekowa", null, true));

            recordset.Close();

            return zwrotne;
        }

        /// <summary>
        /// Pobiera aktywne formy płatności
        /// </summary>
        /// <returns></returns>
        public List<FormaPlatnosci> FormyPlatnosci()
        {
            List<FormaPlatnosci> zwrotne = new List<FormaPlatnosci>();

            Recordset recordset = new Recordset();
            string query = @"SELECT fp_Id, fp_Nazwa, fp_Termin, fp_Typ FROM sl_FormaPlatnosci WHERE fp_Aktywna=1";

            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF==false)
            {
                // The (int) casts unbox directly and throw if a column is NULL or comes back as a
                // different numeric type; the same holds for every unboxing cast in the readers
                // below.
                zwrotne.Add(
                    new FormaPlatnosci(
                        (int)recordset.Fields["fp_Id"].Value,
                        recordset.Fields["fp_Nazwa"].Value.ToString(),
                        (int)recordset.Fields["fp_Termin"].Value,
                        (int)recordset.Fields["fp_Typ"].Value
                        )
                    );
                recordset.MoveNext();
            }
            recordset.Close();
            // Three fixed entries with id 0 are appended after the database rows, so they cannot
            // be told apart by id, only by name and by the last constructor argument (98, 99 and
            // 0).
            zwrotne.Add(new FormaPlatnosci(0, "Przelew", 0, 98));
            zwrotne.Add(new FormaPlatnosci(0, "Gotówka", 0, 99));
            zwrotne.Add(new FormaPlatnosci(0, "Kredyt kupiecki", 0, 0));


            return zwrotne;
        }

        public List<KategoriaDokumentu> KategorieDokumentow()
        {
            List<KategoriaDokumentu> zwrotne = new List<KategoriaDokumentu>();

            Recordset recordset = new Recordset();
            string query = @"SELECT kat_Id, kat_Nazwa FROM sl_Kategoria";

            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF == false)
            {
                zwrotne.Add(
                    new KategoriaDokumentu(
                        (int)recordset.Fields["kat_Id"].Value,
                        recordset.Fields["kat_Nazwa"].Value.ToString()
                        )
                    );
                recordset.MoveNext();
            }
            recordset.Close();
            // Sorting happens in memory by name after all rows are read. The Brak entry with id -1
            // is inserted afterwards so it stays first, whatever the names are.
            zwrotne = zwrotne.OrderBy(k => k.Nazwa).ToList();
            zwrotne.Insert(0, new KategoriaDokumentu(-1, "Brak"));
            return zwrotne;
        }

        public List<Magazyn> Magazyny()
        {
            List<Magazyn> zwrotne = new List<Magazyn>();

            Recordset recordset = new Recordset();
            // mag_Glowny is ordered descending, so a flagged main warehouse comes first and the
            // rest follow by symbol.
            string query = @"SELECT mag_Id, mag_Symbol, mag_Glowny FROM sl_Magazyn ORDER BY mag_Glowny DESC, mag_Symbol";

            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF == false)
            {
                // Magazyn takes the symbol first and the id second, the reverse order of the other
                // model constructors in this class.
                zwrotne.Add(
                    new Magazyn(
                        recordset.Fields["mag_Symbol"].Value.ToString(),
                        (int)recordset.Fields["mag_Id"].Value
                        )
                    );
                recordset.MoveNext();
            }
            recordset.Close();

            return zwrotne;
        }

        public List<Rachunek> RachunkiPodmiotu()
        {
            List<Rachunek> zwrotne = new List<Rachunek>();

            Recordset recordset = new Recordset();
            // rb_IdWaluty is selected, but only id, name and the main-account flag reach the
            // Rachunek objects.
            string query = @"SELECT rb_Id, rb_Nazwa, rb_IdWaluty, rb_Podstawowy FROM rb__RachBankowy WHERE rb_TypObiektu = 0"; //0 - gtaRachBankowyPodmiot

            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF == false)
            {
                // rb_Podstawowy is unboxed as bool, so a NULL in that column throws.
                zwrotne.Add(
                    new Rachunek(
                        (int)recordset.Fields["rb_Id"].Value,
                        recordset.Fields["rb_Nazwa"].Value.ToString(),
                        (bool)recordset.Fields["rb_Podstawowy"].Value
                        )
                    );
                recordset.MoveNext();
            }
            recordset.Close();

            return zwrotne;
        }

        /// <summary>
        /// Zwraca listę stawek VAT
        /// </summary>
        /// <returns>Stawki VAT</returns>
        public List<StawkaVAT> StawkiVAT()
        {
            Recordset recordset = new Recordset();
            List<StawkaVAT> zwrotnaLista = new List<StawkaVAT>();
            string query = @"SELECT vat_Id, vat_Nazwa, vat_Stawka, vat_Symbol FROM sl_StawkaVAT";
            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF == false)
            {
                // vat_Stawka must come back as a decimal for the unboxing cast to succeed; a float
                // or double column type would throw here.
                zwrotnaLista.Add(new StawkaVAT(
                    (int)recordset.Fields["vat_Id"].Value,
                    recordset.Fields["vat_Nazwa"].Value.ToString(),
                    (decimal)recordset.Fields["vat_Stawka"].Value,
                    recordset.Fields["vat_Symbol"].Value.ToString()
                    ));
                recordset.MoveNext();
            }
            recordset.Close();
            return zwrotnaLista;
        }

        /// <summary>
        /// Zwraca listę państw zdefiniowaną w Subiekcie
        /// </summary>
        /// <returns>Lista państw</returns>
        public List<Panstwo> Panstwa()
        {
            Recordset recordset = new Recordset();
            List<Panstwo> zwrotnaLista = new List<Panstwo>();
            string query = @"SELECT pa_Id, pa_Nazwa, pa_KodPanstwaUE, pa_CzlonekUE FROM sl_Panstwo";
            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF == false)
            {
                Panstwo p = new Panstwo();
                p.ID = (int)recordset.Fields["pa_Id"].Value;
                p.Nazwa = recordset.Fields["pa_Nazwa"].Value.ToString();
                // ToString on a DBNull value gives an empty string, so a country without an EU
                // code gets an empty KodUE. A NULL in pa_CzlonekUE, by contrast, throws on the
                // bool cast below.
                p.KodUE = recordset.Fields["pa_KodPanstwaUE"].Value.ToString();
                p.CzlonekEU = (bool)recordset.Fields["pa_CzlonekUE"].Value;

                zwrotnaLista.Add(p);
                recordset.MoveNext();
            }
            recordset.Close();
            return zwrotnaLista;
        }

        /// <summary>
        /// Zwraca listę województw zdefiniowaną w Subiekcie
        /// </summary>
        /// <returns>Lista Województw</returns>
        public List<Wojewodztwo> Wojewodztwa()
        {
            Recordset recordset = new Recordset();
            List<Wojewodztwo> zwrotnaLista = new List<Wojewodztwo>();
            string query = @"SELECT woj_Id, woj_Nazwa FROM sl_Wojewodztwo";
            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF == false)
            {
                Wojewodztwo w = new Wojewodztwo();
                w.ID = (int)recordset.Fields["woj_Id"].Value;
                w.Nazwa = recordset.Fields["woj_Nazwa"].Value.ToString();

                zwrotnaLista.Add(w);
                recordset.MoveNext();
            }
            recordset.Close();
            return zwrotnaLista;
        }

        /// <summary>
        /// Zwraca listę walut zdefiniowanych w Subiekcie
        /// </summary>
        /// <returns>Lista walut</returns>
        public List<Waluta> Waluty()
        {
            Recordset recordset = new Recordset();
            List<Waluta> zwrotnaLista = new List<Waluta>();
            // Only active currencies are read; no ordering is requested, so the list follows
            // whatever order the server returns.
            string query = @"SELECT wl_Id, wl_Symbol, wl_Nazwa FROM sl_Waluta WHERE wl_Aktywna = 1";
            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);

            while (recordset.EOF == false)
            {
                Waluta w = new Waluta();
                w.Id = (int)recordset.Fields["wl_Id"].Value;
                w.Symbol = recordset.Fields["wl_Symbol"].Value.ToString();
                w.Nazwa = recordset.Fields["wl_Nazwa"].Value.ToString();

                zwrotnaLista.Add(w);
                recordset.MoveNext();
            }
            recordset.Close();
            return zwrotnaLista;
        }
        #endregion

        #region Informacje o licencjach

        public bool CzyMaNiebieski()
        {
            // Scans licences from index 1 to LiczbaLicencji inclusive and returns true at the
            // first product name containing the word in any letter case, so zero licences give
            // false. Any error, including an unset Sub, is rethrown wrapped with a connection
            // message.
            try
            {
                for (int i = 1; i <= this.Sub.DanePodmiotu.LiczbaLicencji; i++)
                {
                    if (this.Sub.DanePodmiotu[i].Produkt.ToLower().Contains("niebieski"))
                        return true;
                }
            }
            catch (Exception err)
            {
                throw new Exception("Błąd połączenia z subiektem GT",err);
            }

            return false;
        }
        public bool CzyMaCzerwony()
        {
            try
            {
                // Same scan as CzyMaNiebieski, matching a different word.
                for (int i = 1; i <= Sub.DanePodmiotu.LiczbaLicencji; i++)
                {
                    if (Sub.DanePodmiotu[i].Produkt.ToLower().Contains("czerwony"))
                        return true;
                }
            }
            catch (Exception err)
            {
                throw new Exception("Błąd połączenia z subiektem GT", err);
            }

            return false;
        }
        public bool CzyMaZielony()
        {
            try
            {
                // Same scan as CzyMaNiebieski, matching a different word.
                for (int i = 1; i <= Sub.DanePodmiotu.LiczbaLicencji; i++)
                {
                    if (Sub.DanePodmiotu[i].Produkt.ToLower().Contains("zielony"))
                        return true;
                }
            }
            catch (Exception err)
            {
                throw new Exception("Błąd połączenia z subiektem GT", err);
            }

            return false;
        }
        #endregion

        public string WersjaPodmiotu
        {
            // Read from Sub on each access, so it throws NullReferenceException when no session is
            // open.
            get { return this.Sub.Wersja; }
        }

        public List<DbRetUni> PobierzGrupyFlag()
        {
            List<DbRetUni> grupyFlag = new List<DbRetUni>();
            Recordset recordset = new Recordset();
            string query = @"SELECT flp_Id, flp_Nazwa FROM fl_Grupy";
            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);
            while (recordset.EOF == false)
            {
                // Each group becomes a generic id/value pair whose Value is the group name that
                // the two PobierzIdFlagiPomin methods match on.
                grupyFlag.Add(new DbRetUni()
                {
                    ID = (int)recordset.Fields["flp_Id"].Value,
                    Value = recordset.Fields["flp_Nazwa"].Value.ToString()
                });
                recordset.MoveNext();
            }
            recordset.Close();
            return grupyFlag;
        }

        public List<Flaga> PobierzFlagi(int? idGrupy=null)
        {
            List<Flaga> flagi = new List<Flaga>();
            Recordset recordset = new Recordset();
            string query = "SELECT flg_Id, flg_Numer, flg_Text, flg_IdGrupy, flg_Domyslna FROM fl__Flagi";
            // With idGrupy null every flag is returned. Otherwise the id is appended to the SQL
            // text as a number, narrowing the result to one group.
            if(idGrupy != null)
                query+=" WHERE flg_IdGrupy="+idGrupy;
            recordset.CursorLocation = CursorLocationEnum.adUseClient;
            recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);
            while (recordset.EOF == false)
            {
                // flg_Numer is exposed as Kolor, and DodajFlage relies on it to refuse a second
                // flag with the same number in a group.
                flagi.Add(new Flaga()
                {
                    Id = (int)recordset.Fields["flg_Id"].Value,
                    Kolor = (int)recordset.Fields["flg_Numer"].Value,
                    Nazwa = recordset.Fields["flg_Text"].Value.ToString(),
                    Grupa = (int)recordset.Fields["flg_IdGrupy"].Value
                });
                recordset.MoveNext();
            }
            recordset.Close();
            return flagi;
        }

        /// <summary>
        /// Dodaje flagę
        /// </summary>
        /// <param name="nazwa">Nazwa Flagi</param>
        /// <param name="idGrupy">Id Grupy, do której mają byc przypisane obiekty</param>
        /// <param name="numerKoloru">Kolor Flagi</param>
        /// <returns></returns>
        public int DodajFlage(string nazwa ,int idGrupy,int numerKoloru=1)
        {
            //Zabezpieczenie, żeby nie dodawać flag z nazwą za długą
            //Ograniczenie w Subiekcie(i w bazie) wynosi 50 znaków
            if (nazwa.Length > 50)
                nazwa = nazwa.Substring(0, 50);

            //Sprawdź czy nie ma już takiej Flagi
            var flagi = PobierzFlagi(idGrupy);
            // Names are compared case-insensitively, after truncation, against flags of the same
            // group only. So a 60-character name whose first 50 characters match an existing flag
            // is refused. These checks run before the try, so their exceptions reach the caller
            // instead of turning into -1, and a null nazwa has already thrown at the length check.
            if (flagi.Any(x => x.Nazwa.ToLower() == nazwa.ToLower()))
                throw new Exception("Istnieje już flaga o tej nazwie dla tej grupy obiektów");
            // Only one flag per colour number may exist in a group. For example, with colours 1
            // and 2 taken, the default numerKoloru of 1 is refused.
            if (flagi.Any(x => x.Kolor == numerKoloru))
                throw new Exception("Istnieje już flaga z takim kolorem w tej grupie obiektów");

            Recordset recordset = new Recordset();
            try
            {
                // The next flag id comes from a counter row in ins_ident rather than from the
                // table itself; this method both uses that value and advances it.
                string query = @"SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'fl__Flagi'";
                recordset.CursorLocation = CursorLocationEnum.adUseClient;
                recordset.Open(query, SubConn, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly);
                int idFlagi = 0;

                while (recordset.EOF == false)
                {
                    // Only the first row is read. With no counter row, idFlagi stays 0 and the
                    // insert uses id 0.
                    idFlagi = (int)recordset.Fields["ido_wartosc"].Value;
                    break;
                }

                // The ? markers are positional, so the four parameters must be appended in the
                // column order listed. flg_Domyslna is not written and takes whatever the table
                // supplies.
                string command = @"INSERT INTO fl__Flagi (flg_Id,flg_Numer,flg_Text,flg_IdGrupy) VALUES(?,?,?,?);";
                ADODB.Command cmd = new ADODB.Command();
                cmd.ActiveConnection = SubConn;
                cmd.CommandText = command;
                cmd.CommandType = ADODB.CommandTypeEnum.adCmdText;
                ADODB.Parameter paramId = cmd.CreateParameter("flg_Id", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamInput, 10000, idFlagi);
                cmd.Parameters.Append(paramId);
                ADODB.Parameter paramKolor = cmd.CreateParameter("flg_Numer", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamInput, 10000, numerKoloru);
                cmd.Parameters.Append(paramKolor);
                // Declared as a 50-character varchar, matching the truncation at the top of the
                // method.
                ADODB.Parameter paramNazwa = cmd.CreateParameter("flg_Text", ADODB.DataTypeEnum.adVarChar, ADODB.ParameterDirectionEnum.adParamInput, 50, nazwa);
                cmd.Parameters.Append(paramNazwa);
                ADODB.Parameter paramGrupa = cmd.CreateParameter("flg_IdGrupy", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamInput, 10000, idGrupy);
                cmd.Parameters.Append(paramGrupa);
                object recordsAffected = Type.Missing;
                object parameters = Type.Missing;
                // adExecuteNoRecords tells ADO that the statement returns no rows. The out and ref
                // arguments start as Type.Missing because they are optional COM parameters.
                cmd.Execute(out recordsAffected, ref parameters, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

                ADODB.Command cmd2 = new ADODB.Command();
                cmd2.ActiveConnection = SubConn;
                // Runs only after the insert returned, advancing the counter by one, so a counter
                // of 12 becomes 13. If the insert throws, this update is skipped.
                cmd2.CommandText = @"UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = 'fl__Flagi';";
                cmd2.CommandType = ADODB.CommandTypeEnum.adCmdText;
                ADODB.Parameter paramNextValue = cmd2.CreateParameter("ido_wartosc", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamInput, 10000, idFlagi + 1);
                recordsAffected = Type.Missing;
                parameters = Type.Missing;
                cmd2.Parameters.Append(paramNextValue);
                cmd2.Execute(out recordsAffected, ref parameters, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

                recordset.Close();
                // The value returned is the id the flag was inserted with, e.g. 12 for a counter of 12.
                return idFlagi;
            }
            catch (Exception)
            {
                // Any failure inside the try, whether reading the counter, inserting or updating,
                // ends here after the recordset is closed if still open. The exception is
                // discarded and the caller only sees -1.
                if (recordset != null)
                {
                    if (recordset.State == (int)ADODB.ObjectStateEnum.adStateOpen)
                        recordset.Close();
                }
            }
            return -1;
        }

        public int PobierzIdFlagiPomin_ZD()
        {
            // The group is matched by exact name, ignoring case, while the flag name must equal
            // Pomiń exactly, including case. All flags are loaded and filtered in memory by group
            // id. Returns -1 when either the group or the flag is missing.
            var grupaFlag=PobierzGrupyFlag().FirstOrDefault(x => x.Value.ToLower() == "zamówienia do dostawców");
            if (grupaFlag != null)
            {
                var flaga = PobierzFlagi().FirstOrDefault(x => x.Grupa == grupaFlag.ID && x.Nazwa == "Pomiń");
                if (flaga != null)
                    return flaga.Id;
            }
            return -1;
        }

        public int PobierzIdFlagiPomin_FS()
        {
            // Same lookup as PobierzIdFlagiPomin_ZD, only for a different group name.
            var grupaFlag = PobierzGrupyFlag().FirstOrDefault(x => x.Value.ToLower() == "faktury sprzedaży");
            if (grupaFlag != null)
            {
                var flaga = PobierzFlagi().FirstOrDefault(x => x.Grupa == grupaFlag.ID && x.Nazwa == "Pomiń");
                if (flaga != null)
                    return flaga.Id;
            }
            return -1;
        }
    }
}
