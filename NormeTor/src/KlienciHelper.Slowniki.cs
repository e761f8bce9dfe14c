/*
 * Looks up and adds rows in the dictionary tables for customer groups, features, discounts,
 * regions and industries, plus a converter for VAT transaction types and a check for "default"
 * keywords. Every query runs on the shared this.SubConn connection through a client-side,
 * forward-only, read-only ADODB recordset, and only the first row is read. Name lookups double
 * single quotes before building SQL, and id lookups append the integer directly. Most lookups
 * catch every exception and return -1 or an empty string, while the region and industry lookups
 * let errors reach the caller. DodajGrupe allocates the new group id from the ins_ident counter
 * row before inserting.
 */
using System;
using System.Linq;
using System.Diagnostics.Eventing.Reader;
using System.Reflection;

using InsERT;
using System.Xml.Serialization;

namespace NormeTor
{
    public partial class KlienciHelper
    {
        /// <summary>
        /// Adds a customer group and returns true, or false if any database step fails. The new id
        /// comes from the ins_ident counter for 'sl_GrupaKh', and that counter is then advanced by
        /// one.
        /// </summary>
        private bool DodajGrupe(string nazwa)
        {
            // A null name throws here, outside the try, so the error reaches the caller instead of
            // giving false. A 60-character name keeps its first 50 characters, which matches the
            // size of 50 given to the name parameter below.
            if(nazwa.Count() > 50)
            {
                nazwa = nazwa.Substring(0, 50);
            }

            // Created before the try so the catch block can close it if it is still open.
            ADODB.Recordset subRs = new ADODB.Recordset();

            try
            {
                // Reads the counter that holds the next free group id.
                string SQLSubQuery = @"SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'sl_GrupaKh'";

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                int id = 0;
                // The loop exits after its first pass, so it works as "read the first row if there
                // is one".
                while (!subRs.EOF)
                {
                    // If no 'sl_GrupaKh' counter row exists, id stays 0, the group is inserted
                    // with id 0, and the later UPDATE matches no row.
                    id = subRs.Fields["ido_wartosc"].Value;
                    break;
                }


                



                // Bound with ? placeholders, so quotes in the name need no escaping here, unlike
                // in the lookup methods.
                string SQLInsert = @"INSERT INTO sl_GrupaKh (grk_Id,grk_Nazwa) VALUES(?,?);";
                ADODB.Command InsertCommand = new ADODB.Command();
                InsertCommand.ActiveConnection = this.SubConn;
                InsertCommand.CommandText = SQLInsert;
                InsertCommand.CommandType = ADODB.CommandTypeEnum.adCmdText;

                ADODB.Parameter idParam = InsertCommand.CreateParameter("grk_Id", ADODB.DataTypeEnum.adInteger,
                                                    ADODB.ParameterDirectionEnum.adParamInput, 10000, id);
                InsertCommand.Parameters.Append(idParam);

                ADODB.Parameter nazwaParam = InsertCommand.CreateParameter("grk_Nazwa", ADODB.DataTypeEnum.adVarChar,
                                                    ADODB.ParameterDirectionEnum.adParamInput, 50, nazwa);
                InsertCommand.Parameters.Append(nazwaParam);
                object recordsAffected;
                object dummy = Type.Missing;
                // Runs the INSERT before the counter is advanced. If it throws, for example on a
                // duplicate id, control jumps to the catch and the counter is left unchanged.
                InsertCommand.Execute(out recordsAffected, ref dummy, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);







                ADODB.Command UpdateCommand = new ADODB.Command();
                UpdateCommand.ActiveConnection = this.SubConn;
                // Stores id+1 as the next free value. With a counter of 7, the group gets id 7 and
                // the counter becomes 8.
                UpdateCommand.CommandText = "UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = 'sl_GrupaKh';";
                UpdateCommand.CommandType = ADODB.CommandTypeEnum.adCmdText;

                ADODB.Parameter idNumerParam = UpdateCommand.CreateParameter("ido_wartosc", ADODB.DataTypeEnum.adInteger,
                                                    ADODB.ParameterDirectionEnum.adParamInput, 10000, id+1);
                recordsAffected = Type.Missing;
                dummy = Type.Missing;

                UpdateCommand.Parameters.Append(idNumerParam);
                UpdateCommand.Execute(out recordsAffected, ref dummy, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);



                // The recordset stays open through both commands and is closed only once they have
                // succeeded.
                subRs.Close();

                return true;
            }
            catch(Exception ex)
            {
                // Closes the recordset only if it is still open, so a failure at any step still
                // releases it. The method then reports false.
                if (subRs != null && subRs.State == (int)ADODB.ObjectStateEnum.adStateOpen) subRs.Close();
                return false;
            }

            
        }


        /// <summary>
        /// Returns the ckh_Id of the first sl_CechaKh row whose name equals nazwa. It returns -1
        /// when no row matches or any error occurs, including a null nazwa.
        /// </summary>
        private int PobierzIdCechy(string nazwa)
        {
            int id = -1;

            try
            {
                // Doubles each single quote so the value stays inside the SQL string literal. For
                // example, O'Neil becomes O''Neil.
                nazwa = nazwa.Replace("'", "''");

                ADODB.Recordset subRs = new ADODB.Recordset();
                string SQLSubQuery = @"SELECT ckh_Id FROM sl_CechaKh WHERE ckh_Nazwa = '" + nazwa + "'";

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                // Only the first matching row is used. Duplicate names resolve to whichever row
                // the database returns first.
                while (!subRs.EOF)
                {
                    id = subRs.Fields["ckh_Id"].Value;
                    break;
                }
                subRs.Close();
            }
            catch(Exception ex)
            {
            }



            return id;
        }

        /// <summary>
        /// Reverse of PobierzIdCechy. Returns the feature name for an id, or an empty string when
        /// the id is unknown or the query fails.
        /// </summary>
        private string PobierzCeche(int id)
        {
            string nazwa = "";
            try
            {
                ADODB.Recordset subRs = new ADODB.Recordset();
                // The id is an int, so it is appended without quotes or escaping.
                string SQLSubQuery = @"SELECT ckh_Id, ckh_Nazwa FROM sl_CechaKh WHERE ckh_Id = " + id;

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!subRs.EOF)
                {
                    nazwa = subRs.Fields["ckh_Nazwa"].Value.ToString();
                    break;
                }
                subRs.Close();
            }
            catch(Exception ex)
            {
            }


            return nazwa;
        }

        

        /// <summary>
        /// Matches a discount by exact name. It returns -1 when nothing matches or on any error,
        /// including a null name.
        /// </summary>
        private int PobierzIdRabatu(string nazwa)
        {
            int id = -1;

            try
            {
                nazwa = nazwa.Replace("'", "''");

                ADODB.Recordset subRs = new ADODB.Recordset();
                string SQLSubQuery = @"SELECT rt_id FROM sl_Rabat WHERE rt_Nazwa = '" + nazwa + "'";

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!subRs.EOF)
                {
                    id = subRs.Fields["rt_id"].Value;
                    break;
                }
                subRs.Close();
            }
            catch(Exception ex)
            {
            }


            return id;
        }

        /// <summary>
        /// Returns the discount name for an id, or an empty string if there is none or on error.
        /// </summary>
        private string PobierzRabat(int id)
        {
            string nazwa = "";

            try
            {
                ADODB.Recordset subRs = new ADODB.Recordset();
                string SQLSubQuery = @"SELECT rt_id, rt_Nazwa FROM sl_Rabat WHERE rt_id = " + id;

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!subRs.EOF)
                {
                    nazwa = subRs.Fields["rt_Nazwa"].Value.ToString();
                    break;
                }
                subRs.Close();
            }
            catch(Exception ex)
            {
            }


            return nazwa;
        }


        /// <summary>
        /// Overload that matches a discount by percentage instead of by name. The percentage is
        /// written with a dot whatever the current culture, so 5.5 is sent as '5.5'.
        /// </summary>
        private int PobierzIdRabatu(double procent)
        {
            int id = -1;

            try
            {
                ADODB.Recordset subRs = new ADODB.Recordset();
                // Compares rt_Procent against a quoted text literal. The result is the first
                // matching id, or -1 when nothing matches or on error.
                string SQLSubQuery = @"SELECT rt_id FROM sl_Rabat WHERE rt_Procent = '" + procent.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'";

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!subRs.EOF)
                {
                    id = subRs.Fields["rt_id"].Value;
                    break;
                }
                subRs.Close();
            }
            catch (Exception ex)
            {
            }


            return id;
        }

        /// <summary>
        /// Unlike the other name lookups, there is no try/catch here, so a failed query throws to
        /// the caller. Only "no matching row" yields -1.
        /// </summary>
        private int PobierzIdWojewodztwa(string nazwa)
        {
            int id = -1;
            // A null name is treated as an empty string, so it searches for woj_Nazwa = '' instead
            // of throwing.
            nazwa = (nazwa ?? "").Replace("'", "''");
            ADODB.Recordset subRs = new ADODB.Recordset();
            string SQLSubQuery = @"SELECT woj_Id  FROM sl_Wojewodztwo WHERE woj_Nazwa = '" + nazwa + "'";

            subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
            subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

            while (!subRs.EOF)
            {
                id = subRs.Fields["woj_Id"].Value;
                break;
            }
            subRs.Close();

            return id;
        }

        /// <summary>
        /// Same pattern as PobierzIdWojewodztwa but for sl_CrmBranza. Errors propagate, and -1
        /// means no match.
        /// </summary>
        private int PobierzIdBranzy(string nazwa)
        {
            int id = -1;
            nazwa = (nazwa ?? "").Replace("'", "''");
            ADODB.Recordset subRs = new ADODB.Recordset();
            string SQLSubQuery = @"SELECT bra_Id FROM sl_CrmBranza WHERE bra_Nazwa = '" + nazwa + "'";

            subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
            subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

            while (!subRs.EOF)
            {
                id = subRs.Fields["bra_Id"].Value;
                break;
            }
            subRs.Close();

            return id;
        }

        /// <summary>
        /// Returns the grk_Id for a group name, or -1 on no match or error. A caller can use -1 to
        /// decide whether to call DodajGrupe.
        /// </summary>
        private int PobierzIdGrupy(string nazwa)
        {
            int id = -1;

            try
            {
                nazwa = nazwa.Replace("'", "''");

                ADODB.Recordset subRs = new ADODB.Recordset();
                string SQLSubQuery = @"  SELECT grk_Id FROM sl_GrupaKh WHERE grk_Nazwa = '" + nazwa + "'";

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!subRs.EOF)
                {
                    id = subRs.Fields["grk_Id"].Value;
                    break;
                }
                subRs.Close();
            }
            catch(Exception ex)
            {
            }

            return id;
        }

        /// <summary>
        /// Returns the group name for an id, or an empty string if it is missing or the query
        /// fails.
        /// </summary>
        private string PobierzNazweGrupy(int id)
        {
            string nazwa = "";

            try
            {
                ADODB.Recordset subRs = new ADODB.Recordset();
                string SQLSubQuery = @"SELECT grk_Id, grk_Nazwa FROM sl_GrupaKh WHERE grk_Id = " + id;

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!subRs.EOF)
                {
                    nazwa = subRs.Fields["grk_Nazwa"].Value.ToString();
                    break;
                }
                subRs.Close();
            }
            catch(Exception ex)
            {
            }

            return nazwa;
        }

        /// <summary>
        /// Returns the industry name for an id, or an empty string if it is missing or the query
        /// fails.
        /// </summary>
        private string PobierzNazweBranzy(int id)
        {
            string nazwa = "";

            try
            {
                ADODB.Recordset subRs = new ADODB.Recordset();
                string SQLSubQuery = @"SELECT bra_Id, bra_Nazwa FROM sl_CrmBranza WHERE bra_Id = " + id;

                subRs.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                subRs.Open(SQLSubQuery, this.SubConn, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                while (!subRs.EOF)
                {
                    nazwa = subRs.Fields["bra_Nazwa"].Value.ToString();
                    break;
                }
                subRs.Close();
            }
            catch(Exception ex)
            {
            }

            return nazwa;
        }

        /// <summary>
        /// Maps a VAT transaction type, given as a short code or a full Polish name, to a numeric
        /// code. Null or empty input gives null, and unrecognised text throws.
        /// </summary>
        private int? PobierzRodzajTransakcjiVAT(string rodzajTransVat)
        {
            if (!string.IsNullOrEmpty(rodzajTransVat))
            {
                // Lower-casing happens before the diacritic replacement, so " Sprzedaż Krajowa "
                // becomes "sprzedaż krajowa" and then "sprzedaz krajowa", which matches below and
                // returns 0.
                rodzajTransVat = rodzajTransVat.Trim().ToLower();
                // Only letters are changed. Punctuation is kept, so a full name matches only when
                // its remaining characters equal the compared text exactly; a name with a dash,
                // for example, does not match a compared text without one.
                rodzajTransVat = rodzajTransVat.Replace("ą", "a").Replace("ę", "e").Replace("ó", "o").Replace("ł", "l")
                    .Replace("ć", "c").Replace("ś", "s").Replace("ź", "z").Replace("ż", "z").Replace("ń", "n");
                // <option value="s">Sprzedaż krajowa (s)</option>
                if (rodzajTransVat == "s" || rodzajTransVat == "sp" || rodzajTransVat == "sprzedaz krajowa")
                {
                    // Sales and purchase codes share several results. "s" and "z" both give 0,
                    // "ex" and "im" give 1, "exu" and "imu" give 4, "oo" and "ooz" give 6, "wdt"
                    // and "wnt" give 2, and "wttd" and "wttn" give 3.
                    return 0;
                }
                // <option value="ex">Eksport towarów (ex)</option>
                if (rodzajTransVat == "ex" || rodzajTransVat == "eksport towarow")
                {
                    return 1;
                }
                // <option value="exu">Eksport usług (exu)</option>
                if (rodzajTransVat == "exu" || rodzajTransVat == "eksport uslug")
                {
                    return 4;
                }
                // <option value="oo">Odwrotne obciążenie (oo)</option>
                if (rodzajTransVat == "oo" || rodzajTransVat == "oos" || rodzajTransVat == "odwrotne obciazenie")
                {
                    return 6;
                }
                // <option value="oou">Odwrotne obciążenie - świadczenie usług (oou)</option>
                if (rodzajTransVat == "oou" || rodzajTransVat == "odwrotne obciazenie swiadczenie uslug")
                {
                    return 21;
                }
                // <option value="sptk">Sprzedaż poza terytorium kraju (sptk)</option>
                if (rodzajTransVat == "sptk" || rodzajTransVat == "sprzedaz poza terytorium kraju")
                {
                    return 12;
                }
                // <option value="ue">Wewnątrzwspólnotowa dostawa towarów (wdt)</option>
                if (rodzajTransVat == "wdt" || rodzajTransVat == "wewnatrzwspolnotowa dostawa towarow")
                {
                    return 2;
                }
                // <option value="ut">Transakcja trójstronna (wttd)</option>
                if (rodzajTransVat == "wttd" || rodzajTransVat == "transakcja trojstronna")
                {
                    return 3;
                }

                // ++++++++++++++++++++++++++++++ ZAKUPY ++++++++++++++++++++++++++++++
                // <option value="im">Import towarów (im)</option>
                if (rodzajTransVat == "im" || rodzajTransVat == "import towarow")
                {
                    return 1;
                }
                // <option value="imu">Import usług (imu)</option>
                if (rodzajTransVat == "imu" || rodzajTransVat == "import uslug")
                {
                    return 4;
                }
                // <option value="imun">Import usług niematerialnych lub prawnych (imun)</option>
                if (rodzajTransVat == "imun")
                {
                    // From here on, several purchase codes (imun, itpu, oodt, ooz, wntps, wntst,
                    // wttn) are recognised only by their short form, not by a full name.
                    return 11;
                }
                // <option value="itpu">Import towarów poza terytorium UE (itpu)</option>
                if (rodzajTransVat == "itpu")
                {
                    return 7;
                }
                // <option value="z">Zakup krajowy (z)</option>
                if (rodzajTransVat == "z" || rodzajTransVat == "zakup krajowy")
                {
                    return 0;
                }

                // <option value="ss">Import usług od firmy zagranicznej, która nie podlega VAT w Polsce (ss)</option> - TEGO RODZAJU NIE MA W ERPLINKER!
                // <option value="oodt">Odwrotne obciążenie - dostawa na rzecz podatnika VAT - pozycja VAT UE (oodt)</option>
                if (rodzajTransVat == "oodt")
                {
                    return 8;
                }
                // <option value="ooz">Odwrotne obciążenie - zakup krajowy (ooz)</option>
                if (rodzajTransVat == "ooz")
                {
                    return 6;
                }
                // <option value="wnt">Wewnątrzwspólnotowe nabycie towarów (wnt)</option>
                if (rodzajTransVat == "wnt" || rodzajTransVat == "wewnatrzwspolnotowe nabycie towarow")
                {
                    return 2;
                }
                // <option value="wntps">Wewnątrzwspólnotowe nabycie towarów na podstawie art. 109 ust. 3 - pozycja SAD VAT UE (wntps)</option>
                if (rodzajTransVat == "wntps")
                {
                    return 20;
                }
                // <option value="wntst">towary nabyte do celów działalności podlegającej opodatkowaniu w Strefie Wolnocłowej w Tarnowskich Górach (wntst)</option>
                if (rodzajTransVat == "wntst")
                {
                    return 19;
                }
                // <option value="wttn">Transakcja trójstronna (wttn)</option>
                if (rodzajTransVat == "wttn")
                {
                    return 3;
                }
                // Reached by any non-empty text that none of the checks above recognises. For
                // example, "ss" ends here because it has no branch.
                throw new Exception("Nieznany rodzaj transakcji VAT");
            }
            else
            {
                // Empty input is not an error. Null lets the caller leave the field unset.
                return null;
            }
        }

        /// <summary>
        /// Returns true when the text contains any keyword meaning "default", "none" or "do not
        /// change". This lets an input cell signal that a value should not be set. A null input
        /// throws.
        /// </summary>
        private bool CzyWpisanoDomyslny(string input)
        {
            // Matching is by substring on the lower-cased text, with and without Polish letters.
            // So "Domyślne ustawienia" matches, and so does any longer word that contains "brak".
            if (
                        input.ToLower().Contains("domyślna") ||
                        input.ToLower().Contains("domyslna") ||
                        input.ToLower().Contains("domyslne") ||
                        input.ToLower().Contains("domyślne") ||
                        input.ToLower().Contains("brak") ||
                        input.ToLower().Contains("nie zmieniaj")
                )
            {
                return true;
            }
            return false;
        }

    }
}
