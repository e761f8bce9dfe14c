/*
 * Customer helpers for an ERP database, reached through the ADO connection SubConn and the
 * customer manager KhManager. Some methods read with plain SQL queries. Others load a customer
 * object, change it, save it and close it with Zamknij. The trimming step cuts each PreKlient text
 * field to its column length in place. Country and currency lookups match by name or code against
 * lists from NormeTor. Adding a customer feature reads the ins_ident counter, inserts the feature
 * under that ID, then writes the counter back raised by one.
 */
using ADODB;
using InsERT;
using NormeTor.PreEncjeERP;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace NormeTor

{
    public partial class KlienciHelper
    {
        /// <summary>
        /// Returns the buyer ID of a document whose remark contains WartoscUwagiNaFs, whose issue
        /// date lies within zakresDni days either side of DataFs, and whose gross value equals
        /// KwotaFs. A successful call always returns an ID; an empty remark, no matching documents
        /// or no matching amount each throw a SystemException.
        /// </summary>
        public int IdKontrahentaNaFsZUwaga(string WartoscUwagiNaFs, DateTime DataFs, decimal KwotaFs, int zakresDni = 1)
        {
            List<int> listaID = new List<int>();
            List<decimal> listaZKwotami = new List<decimal>();
            int id = -1;
            ADODB.Recordset rstemp = new ADODB.Recordset();
            int IleRekordow = 0;

            // With zakresDni 2, the window runs from DataFs minus 2 days to DataFs plus 2 days, so
            // a 5-day span when the default is raised; with the default 1 it covers three days.
            DateTime poczatekPrzedzialuCzasowego = DataFs.AddDays(-zakresDni);
            DateTime koniecPrzedzialuCzasowego = DataFs.AddDays(zakresDni);

            // A null or empty remark skips the query and ends in the throwing else branch below.
            if (WartoscUwagiNaFs != null && WartoscUwagiNaFs != "")
            {
                // Dates go into the SQL text as 'yyyyMMdd', which the server reads the same way
                // whatever its language or date format. Only the remark is passed as a parameter.
                // Documents with no buyer are left out, as they name no customer.
                string sqlQuery = "SELECT dok_OdbiorcaId, dok_WartBrutto FROM dok__Dokument WHERE dok_Uwagi like ? and dok_DataWyst >= '" + poczatekPrzedzialuCzasowego.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "' and dok_DataWyst <= '" + koniecPrzedzialuCzasowego.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "' and dok_OdbiorcaId IS NOT NULL";

                ADODB.Command cmdZapytanie = new ADODB.Command();
                cmdZapytanie.ActiveConnection = SubConn;
                cmdZapytanie.CommandText = sqlQuery;
                cmdZapytanie.CommandType = ADODB.CommandTypeEnum.adCmdText;
                // The % on both sides makes LIKE match the remark anywhere in dok_Uwagi. Any % or
                // _ inside the remark itself also act as LIKE wildcards.
                string wzorzecUwagi = "%" + WartoscUwagiNaFs + "%";
                // The parameter size equals the pattern length, so the whole pattern is sent
                // without cutting.
                cmdZapytanie.Parameters.Append(cmdZapytanie.CreateParameter("dok_Uwagi", ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, wzorzecUwagi.Length, wzorzecUwagi));

                rstemp.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                // A client-side, static, read-only cursor is opened, because the rows are only
                // read forward once.
                rstemp.Open(cmdZapytanie, Type.Missing, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                IleRekordow = 0;
                while (!rstemp.EOF)
                {
                    // Both casts need the columns to arrive as int and decimal; the query already
                    // leaves out rows with no buyer. The two lists stay index-aligned: entry i of
                    // each comes from the same row.
                    listaID.Add((int)rstemp.Fields["dok_OdbiorcaId"].Value);
                    listaZKwotami.Add((decimal)rstemp.Fields["dok_WartBrutto"].Value);
                    IleRekordow++;
                    rstemp.MoveNext();
                }
                rstemp.Close();
                if (IleRekordow > 0)
                {
                    // Uwaga na FS zamieszczanej w dokumentach zgadza się
                    // Teraz sparwdzmy która wartość sie zgadza. Pierwysza znaleziona jest personifikowana.

                    int index = listaZKwotami.FindIndex(w => w == KwotaFs);
                    // FindIndex takes the first row in recordset order whose amount is equal, so
                    // when two documents match, the earlier one wins. Decimal equality ignores
                    // scale: 100.00 equals 100.
                    if (index > -1)
                    {
                        return listaID[index];
                    }
                    else
                    {
                        // The message carries the count of documents that matched remark and date
                        // but not amount.
                        throw new System.SystemException("Znaleziono dokumenty(" + IleRekordow + "), ale na żadnym nie zgadza się wartość płatności.");
                    }
                }
                else if (IleRekordow == 0)
                {
                    // The dates in the message use ToShortDateString, so they follow the current
                    // culture, unlike the fixed yyyyMMdd form in the query.
                    throw new System.SystemException("Nie znaleziono faktury z uwagą \"" + WartoscUwagiNaFs + "\" w przedziale czasowym " + poczatekPrzedzialuCzasowego.ToShortDateString() + "-" + koniecPrzedzialuCzasowego.ToShortDateString());
                }
            }
            else
            {
                throw new System.SystemException("Puste pole \"Wartość z pola Uwagi na FS\"");
            }

            return id;
        }


        /// <summary>
        /// Loads the customer, fills in the delivery address from preKontrahent, marks it as used
        /// and saves. When the method returns, it returns true. A missing customer or a failed save
        /// comes back as an exception, and the save error keeps only the inner message.
        /// </summary>
        public bool DodajAdresDoKlienta(int idKh, PreKlient preKontrahent)
        {
            Kontrahent kh = null;
            bool wynik = false;
            if (KhManager.Istnieje(idKh))
            {
                kh = KhManager.Wczytaj(idKh);

                #region Adres dostawy
                // A non-empty Nazwa is cut to 50 characters. An empty one falls back to first name
                // and surname joined by a space, also cut to 50; with both empty, the name is a
                // single space.
                if (preKontrahent.Nazwa != "")
                {
                    kh.AdrDostNazwa = preKontrahent.Nazwa.Length > 50 ? preKontrahent.Nazwa.Substring(0, 50) : preKontrahent.Nazwa;
                }
                else
                {
                    string tmp = preKontrahent.OsobaImie + " " + preKontrahent.OsobaNazwisko;
                    if (tmp.Length > 50)
                        kh.AdrDostNazwa = tmp.Substring(0, 50);
                    else
                        kh.AdrDostNazwa = tmp;
                }

                // Street, postal code and city are copied as they are, with no cutting here.
                kh.AdrDostUlica = preKontrahent.AdresDostawy.Ulica;
                kh.AdrDostKodPocztowy = preKontrahent.AdresDostawy.Kod;
                kh.AdrDostMiejscowosc = preKontrahent.AdresDostawy.Miasto;
                // This flag makes the customer use the delivery address just set.
                kh.AdresDostawy = true;
                #endregion
                try
                {
                    // Zamknij runs after a successful Zapisz; if the save throws, the catch
                    // closes the customer object before reporting the error.
                    kh.Zapisz();
                    kh.Zamknij();
                    wynik = true;
                }
                catch (Exception ex)
                {
                    kh.Zamknij();
                    throw new Exception("Błąd dodawania adresu dostawy: " + ex.Message);
                }
            }
            else
            {
                throw new Exception("Nie ma kontrahenta o takim ID");
            }

            return wynik;
        }

        /// <summary>
        /// Returns the customer's trade credit in days. When KredytKupieckiTerminId is DBNull, the
        /// default of 10 days is used; otherwise it is the fp_Termin of that payment form. Throws
        /// when the ID does not exist.
        /// </summary>
        public int DniKredytuKupieckiego(int idKh)
        {
            Kontrahent kh = null;
            if (KhManager.Istnieje(idKh))
            {
                int DniPl = 10;
                kh = KhManager.Wczytaj(idKh);
                if (!Convert.IsDBNull(kh.KredytKupieckiTerminId))
                {
                    DniPl = TerminFormyPlatnosci(kh.KredytKupieckiTerminId);
                }
                // The customer object is closed before returning, so the loaded object is not left
                // open.
                kh.Zamknij();
                kh = null;

                return DniPl;
            }
            else
            {
                throw new SystemException("Brak kontrahenta o ID=" + idKh);
            }

        }

        /// <summary>
        /// Builds a PreAdres from one adr_Historia row, or returns null when no row has that ID.
        /// </summary>
        public PreAdres PobierzAdres(int idAdrH)
        {
            PreAdres adres = new PreAdres();
            ADODB.Recordset rsTemp = new ADODB.Recordset();
            string sql = "SELECT adrh_Nazwa, adrh_Ulica, adrh_NrDomu, adrh_NrLokalu, adrh_Kod, adrh_Miejscowosc, adrh_IdPanstwo, adrh_Telefon FROM adr_Historia WHERE adrh_Id = " + idAdrH;
            rsTemp.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
            rsTemp.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);

            int IleRekordow = 0;

            while (!rsTemp.EOF)
            {
                // The row is counted before any break below, so an address with an unknown or
                // missing country is still returned, just without Panstwo set.
                IleRekordow++;

                adres.Nazwa = rsTemp.Fields["adrh_Nazwa"].Value.ToString();
                // Street, house number and apartment number are joined with spaces and trimmed.
                // For example, street "Main", house number "5" and an empty apartment number give
                // "Main 5 ", which is trimmed to "Main 5".
                adres.Ulica = (rsTemp.Fields["adrh_Ulica"].Value.ToString() + " " + rsTemp.Fields["adrh_NrDomu"].Value.ToString() + " " + rsTemp.Fields["adrh_NrLokalu"].Value.ToString()).Trim().Trim();
                adres.Kod = rsTemp.Fields["adrh_Kod"].Value.ToString();
                adres.Miasto = rsTemp.Fields["adrh_Miejscowosc"].Value.ToString();
                adres.Telefon = rsTemp.Fields["adrh_Telefon"].Value.ToString();

                // The as int? cast yields null for DBNull or any value that is not a boxed int,
                // which leads to the break.
                int? idPanstwa = rsTemp.Fields["adrh_IdPanstwo"].Value as int?;

                if (idPanstwa == null)
                    break;
                else if (idPanstwa <= 0)
                    break;

                Panstwo panstwo = NormeTor.Panstwa().Where(p => p.ID == idPanstwa).FirstOrDefault();

                if (panstwo == null)
                    break;

                adres.Panstwo = panstwo.Nazwa;

                // The loop body runs at most once; every path ends in break, so only the first row
                // is read and MoveNext is not needed.
                break;
            }
            rsTemp.Close();

            if (IleRekordow > 0)
            {
                return adres;
            }
            else
                return null;
        }


        /// <summary>
        /// Returns fp_Termin for the payment form, or 0 when no row matches. If several rows came
        /// back, the last one would win.
        /// </summary>
        int TerminFormyPlatnosci(int idFormyPlatnosci)
        {
            int termin = 0;
            ADODB.Recordset rstemp = new ADODB.Recordset();
            string sql = "SELECT fp_Termin FROM sl_FormaPlatnosci WHERE fp_Id = " + idFormyPlatnosci.ToString();
            rstemp.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
            rstemp.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
             while (!rstemp.EOF)
            {
                termin = (int)rstemp.Fields["fp_Termin"].Value;
                rstemp.MoveNext();
            }
            rstemp.Close();

            return termin;
        }

        /// <summary>
        /// Translates the input with PrzetlumaczKraj, then compares it case-insensitively with each
        /// country's name and KodUE. Returns the first matching ID, or -1. Unlike the currency
        /// lookup, the input is not trimmed.
        /// </summary>
        int ZnajdzPanstwo(string wartosc)
        {
            wartosc = PreEncjeERP.Funkcje.PrzetlumaczKraj(wartosc).ToLower();
            Panstwo panstwo = NormeTor.Panstwa().Where(x => x.Nazwa.ToLower() == wartosc || x.KodUE.ToLower() == wartosc).FirstOrDefault();

            if (panstwo != null)
                return panstwo.ID;
            return -1;
        }

        /// <summary>
        /// Matches the trimmed, lower-cased input against currency name or symbol, ignoring case,
        /// and returns the first matching Id, or -1. The input must not be null.
        /// </summary>
        int ZnajdzWalute(string wartosc)
        {
            wartosc = wartosc.ToLower().Trim();
            Waluta waluta = NormeTor.Waluty().Where(x => x.Nazwa.ToLower() == wartosc || x.Symbol.ToLower() == wartosc).FirstOrDefault();

            if (waluta != null)
                return waluta.Id;

            return -1;
        }

        /// <summary>
        /// Reverse lookup: currency ID to symbol, with an empty string when the ID is unknown.
        /// </summary>
        string ZnajdzWalute(int id)
        {
            Waluta waluta = NormeTor.Waluty().Where(x => x.Id == id).FirstOrDefault();

            if (waluta != null)
                return waluta.Symbol;
            return "";
        }

        /// <summary>
        /// Cuts each text field of preKlient in place to its length limit; null fields are left as
        /// they are through ?. and ?? 0. For example, a 25-character Symbol keeps its first 20
        /// characters.
        /// </summary>
        void PrzygotujDoZapisu(PreKlient preKlient)
        {
            if ((preKlient.Symbol?.Length ?? 0) > 20)
                preKlient.Symbol = preKlient.Symbol.Substring(0, 20);
            if ((preKlient.Nazwa?.Length ?? 0) > 50)
                preKlient.Nazwa = preKlient.Nazwa.Substring(0, 50);

            if ((preKlient.Email?.Length ?? 0) > 255)
                preKlient.Email = preKlient.Email.Substring(0, 255);
            if ((preKlient.OsobaImie?.Length ?? 0) > 20)
                preKlient.OsobaImie = preKlient.OsobaImie.Substring(0, 20);
            if ((preKlient.OsobaNazwisko?.Length ?? 0) > 51)
                preKlient.OsobaNazwisko = preKlient.OsobaNazwisko.Substring(0, 51);
            if ((preKlient.Nazwa?.Length ?? 0) > 50)
                preKlient.Nazwa = preKlient.Nazwa.Substring(0, 50);
            if ((preKlient.NazwaPelna?.Length ?? 0) > 255)
                preKlient.NazwaPelna = preKlient.NazwaPelna.Substring(0, 255);
            if ((preKlient.Telefon?.Length ?? 0) > 35)
                preKlient.Telefon = preKlient.Telefon.Substring(0, 35);
            if ((preKlient.TelefonKom?.Length ?? 0) > 35)
                preKlient.TelefonKom = preKlient.TelefonKom.Substring(0, 35);
            if ((preKlient.Ulica?.Length ?? 0) > 60)
                preKlient.Ulica = preKlient.Ulica.Substring(0, 60);
            if ((preKlient.NrDomu?.Length ?? 0) > 10)
                preKlient.NrDomu = preKlient.NrDomu.Substring(0, 10);
            if ((preKlient.NrLokalu?.Length ?? 0) > 10)
                preKlient.NrLokalu = preKlient.NrLokalu.Substring(0, 10);
            if ((preKlient.KodPocztowy?.Length ?? 0) > 8)
                preKlient.KodPocztowy = preKlient.KodPocztowy.Substring(0, 8);
            if ((preKlient.Miasto?.Length ?? 0) > 40)
                preKlient.Miasto = preKlient.Miasto.Substring(0, 40);

            if ((preKlient.AdresDostawy?.Ulica?.Length ?? 0) > 60)
                preKlient.AdresDostawy.Ulica = preKlient.AdresDostawy.Ulica.Substring(0, 60);
            if ((preKlient.AdresDostawy?.NrDomu?.Length ?? 0) > 10)
                preKlient.AdresDostawy.NrDomu = preKlient.AdresDostawy.NrDomu.Substring(0, 10);
            if ((preKlient.AdresDostawy?.NrLokalu?.Length ?? 0) > 10)
                preKlient.AdresDostawy.NrLokalu = preKlient.AdresDostawy.NrLokalu.Substring(0, 10);
            if ((preKlient.AdresDostawy?.Kod?.Length ?? 0) > 8)
                preKlient.AdresDostawy.Kod = preKlient.AdresDostawy.Kod.Substring(0, 8);
            if ((preKlient.AdresDostawy?.Miasto?.Length ?? 0) > 40)
                preKlient.AdresDostawy.Miasto = preKlient.AdresDostawy.Miasto.Substring(0, 40);

            if ((preKlient.AdresKoresp?.Nazwa?.Length ?? 0) > 50)
                preKlient.AdresKoresp.Nazwa = preKlient.AdresKoresp.Nazwa.Substring(0, 50);
            if ((preKlient.AdresKoresp?.Ulica?.Length ?? 0) > 60)
                preKlient.AdresKoresp.Ulica = preKlient.AdresKoresp.Ulica.Substring(0, 60);
            if ((preKlient.AdresKoresp?.Kod?.Length ?? 0) > 8)
                preKlient.AdresKoresp.Kod = preKlient.AdresKoresp.Kod.Substring(0, 8);
            if ((preKlient.AdresKoresp?.Miasto?.Length ?? 0) > 40)
                preKlient.AdresKoresp.Miasto = preKlient.AdresKoresp.Miasto.Substring(0, 40);

            // NIPUE is built from UePrefix and NIP only when NIPUE is blank. This happens before
            // NIP and NIPUE are cut, so the 20-character limit applies to the joined value: a
            // 2-character prefix and a 10-character NIP give 12 characters, which are kept whole.
            if (string.IsNullOrWhiteSpace(preKlient.NIPUE) && !string.IsNullOrWhiteSpace(preKlient.UePrefix) && !string.IsNullOrWhiteSpace(preKlient.NIP))
            {
                preKlient.NIPUE = preKlient.UePrefix + preKlient.NIP;
            }
            if ((preKlient.NIP?.Length ?? 0) > 20)
                preKlient.NIP = preKlient.NIP.Substring(0, 20);
            if ((preKlient.NIPUE?.Length ?? 0) > 20)
                preKlient.NIPUE = preKlient.NIPUE.Substring(0, 20);

            if ((preKlient.REGON?.Length ?? 0) > 20)
                preKlient.REGON = preKlient.REGON.Substring(0, 20);

            if ((preKlient.Grupa?.Length ?? 0) > 50)
                preKlient.Grupa = preKlient.Grupa.Substring(0, 50);
            if ((preKlient.Branza?.Length ?? 0) > 50)
                preKlient.Branza = preKlient.Branza.Substring(0, 50);

            if ((preKlient.Uwagi?.Length ?? 0) > 255)
                preKlient.Uwagi = preKlient.Uwagi.Substring(0, 255);


            // The Cechy list itself must not be null, since Count is read directly; null entries
            // inside it are skipped.
            for (int i = 0; i < preKlient.Cechy.Count; i++)
                if ((preKlient.Cechy[i]?.Length ?? 0) > 50)
                    preKlient.Cechy[i] = preKlient.Cechy[i].Substring(0, 50);

            if ((preKlient.PoleWlasne1?.Length ?? 0) > 50)
                preKlient.PoleWlasne1 = preKlient.PoleWlasne1.Substring(0, 50);
            if ((preKlient.PoleWlasne2?.Length ?? 0) > 50)
                preKlient.PoleWlasne2 = preKlient.PoleWlasne2.Substring(0, 50);
            if ((preKlient.PoleWlasne3?.Length ?? 0) > 50)
                preKlient.PoleWlasne3 = preKlient.PoleWlasne3.Substring(0, 50);
            if ((preKlient.PoleWlasne4?.Length ?? 0) > 50)
                preKlient.PoleWlasne4 = preKlient.PoleWlasne4.Substring(0, 50);
            if ((preKlient.PoleWlasne5?.Length ?? 0) > 50)
                preKlient.PoleWlasne5 = preKlient.PoleWlasne5.Substring(0, 50);
            if ((preKlient.PoleWlasne6?.Length ?? 0) > 50)
                preKlient.PoleWlasne6 = preKlient.PoleWlasne6.Substring(0, 50);
            if ((preKlient.PoleWlasne7?.Length ?? 0) > 50)
                preKlient.PoleWlasne7 = preKlient.PoleWlasne7.Substring(0, 50);
            if ((preKlient.PoleWlasne8?.Length ?? 0) > 50)
                preKlient.PoleWlasne8 = preKlient.PoleWlasne8.Substring(0, 50);


        }


        /// <summary>
        /// Reads khp_SymbolAuto from kh_Parametr; if several rows exist, the last one wins. It
        /// returns false when there is no row or the read fails.
        /// </summary>
        public bool CzyWlaczonyAutoSymbol()
        {
            bool wlaczony = false;

            try
            {
                ADODB.Recordset rsTemp = new ADODB.Recordset();
                string sql = "SELECT khp_SymbolAuto FROM kh_Parametr";
                rsTemp.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                rsTemp.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                while (!rsTemp.EOF)
                {
                    wlaczony = (bool)rsTemp.Fields["khp_SymbolAuto"].Value;
                    rsTemp.MoveNext();
                }
                rsTemp.Close();
            }
            catch (Exception ex)
            {
                // Errors go to the log only through a busy background worker; otherwise the
                // failure is silent and the method returns false.
                if (Worker != null)
                    if (Worker.IsBusy)
                        Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas pobierania parametru automatycznego nadawania symboli dla kontrahentom: " + ex.Message, ERodzajInfo.Blad));
            }

            return wlaczony;
        }



        /// <summary>
        /// Takes the next feature ID from the ins_ident counter, inserts the feature under that ID,
        /// then stores the counter plus one. It returns true after both commands, and false on any
        /// exception.
        /// </summary>
        bool DodajCeche(string nazwaCechy)
        {
            ADODB.Recordset rsTemp = new ADODB.Recordset();
            try
            {

                string sql = "SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'sl_CechaKh'";
                rsTemp.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                rsTemp.Open(sql, SubConn, ADODB.CursorTypeEnum.adOpenStatic, ADODB.LockTypeEnum.adLockReadOnly, -1);
                int idCechy = 0;
                while (!rsTemp.EOF)
                {
                    // Only the first counter row is used; with no row, idCechy stays 0 and the
                    // insert uses ID 0.
                    idCechy = (int)rsTemp.Fields["ido_wartosc"].Value;
                    break;
                }

                string sqlDodajCeche = "INSERT INTO sl_CechaKh (ckh_Id,ckh_Nazwa) VALUES(?,?);";
                ADODB.Command cmdWykonajSQL = new ADODB.Command();
                cmdWykonajSQL.ActiveConnection = SubConn;
                cmdWykonajSQL.CommandText = sqlDodajCeche;
                cmdWykonajSQL.CommandType = ADODB.CommandTypeEnum.adCmdText;
                ADODB.Parameter paramIdCechy = cmdWykonajSQL.CreateParameter("ckh_Id", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamInput, 10000, idCechy);
                cmdWykonajSQL.Parameters.Append(paramIdCechy);

                // The name goes in as a varchar parameter with size 50, matching the feature limit
                // used when customer data is trimmed.
                ADODB.Parameter paramNazwaCechy = cmdWykonajSQL.CreateParameter("ckh_Nazwa", ADODB.DataTypeEnum.adVarChar, ADODB.ParameterDirectionEnum.adParamInput, 50, nazwaCechy);
                cmdWykonajSQL.Parameters.Append(paramNazwaCechy);

                object recordsAffected = Type.Missing;
                object parameters = Type.Missing;
                // The command returns no recordset.
                cmdWykonajSQL.Execute(out recordsAffected, ref parameters, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

                ADODB.Command cmdWykonajSQL2 = new ADODB.Command();
                cmdWykonajSQL2.ActiveConnection = SubConn;
                // Stores idCechy + 1, so the next feature gets the following ID.
                cmdWykonajSQL2.CommandText = "UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = 'sl_CechaKh';";
                cmdWykonajSQL2.CommandType = ADODB.CommandTypeEnum.adCmdText;
                ADODB.Parameter paramNastepnyId = cmdWykonajSQL2.CreateParameter("ido_wartosc", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamInput, 10000, idCechy + 1);
                recordsAffected = Type.Missing;
                parameters = Type.Missing;
                cmdWykonajSQL2.Parameters.Append(paramNastepnyId);
                cmdWykonajSQL2.Execute(out recordsAffected, ref parameters, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);

                // The counter recordset is closed only after both commands have run.
                rsTemp.Close();

                return true;

            }
            catch (Exception e)
            {
                // On failure, the recordset is closed only if it is still open, since the
                // exception may come before or after it was opened.
                if (rsTemp != null && rsTemp.State == (int)ADODB.ObjectStateEnum.adStateOpen)
                    rsTemp.Close();
                return false;
            }
        }
    }
}
