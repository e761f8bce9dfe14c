// Stands in for ADODB.Connection of the ADO COM library: an open SQLite database (Microsoft.Data.Sqlite)
// on which the SQL written for SQL Server is rewritten and run with SQL Server's meaning.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace ADODB
{
    public class Connection
    {
        internal SqliteConnection Polaczenie;

        /// <summary>
        /// UserID, Password and Options are ignored in this stub, and opening a Connection that is
        /// already open silently replaces its database, unlike ADO, which refuses to open an open
        /// connection.
        /// </summary>
        public void Open(string ConnectionString, string UserID = "", string Password = "", int Options = -1)
        {
            SqliteConnection pol = new SqliteConnection(ConnectionString);
            pol.Open();
            // SQL Server's usual collation: case ignored, trailing blanks ignored. Columns declared
            // COLLATE NOCASE compare this way on this connection.
            pol.CreateCollation("NOCASE", (a, b) => PorownajBezWielkosci(a, b));
            pol.CreateFunction("like", (string wzorzec, string tekst) => Like(wzorzec, tekst));
            pol.CreateFunction("try_convert_int", (object x) => TryConvertInt(x));
            Polaczenie = pol;
        }

        public void Close()
        {
            if (Polaczenie == null)
            {
                throw new InvalidOperationException("Operation is not allowed when the object is closed.");
            }
            Polaczenie.Close();
            Polaczenie.Dispose();
            Polaczenie = null;
        }

        internal SqliteCommand Przygotuj(string sql, List<Parameter> parametry)
        {
            if (Polaczenie == null)
            {
                throw new InvalidOperationException("Operation is not allowed when the object is closed.");
            }
            SqliteCommand cmd = Polaczenie.CreateCommand();
            cmd.CommandText = Przepisz(sql, parametry == null ? 0 : parametry.Count);
            for (int i = 0; parametry != null && i < parametry.Count; i++)
            {
                cmd.Parameters.AddWithValue("@p" + (i + 1), parametry[i].DoBazy());
            }
            return cmd;
        }

        private static readonly Regex Top = new Regex(@"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s", RegexOptions.IgnoreCase);
        private static readonly Regex TryConvert = new Regex(@"\bTRY_CONVERT\s*\(\s*INT\s*,", RegexOptions.IgnoreCase);
        private static readonly Regex OrderByStala = new Regex(@"\bORDER\s+BY\s+([^']*,\s*)?'", RegexOptions.IgnoreCase);
        private static readonly Regex Porownanie = new Regex(@"(?<kol>[A-Za-z_]\w*)\]?\s*(<=|>=|<>|!=|=|<|>)\s*'(?<lit>[^']*)'|'(?<lit>[^']*)'\s*(<=|>=|<>|!=|=|<|>)\s*[\w\.\[\]]*?(?<kol>[A-Za-z_]\w*)\b");

        // Rewrites SQL Server's text: SELECT TOP n -> LIMIT n, TRY_CONVERT(INT, x) -> try_convert_int(x),
        // positional ? -> @p1..@pn, dates written as text and compared with a date column -> 'yyyy-MM-dd HH:mm:ss';
        // a quoted text in ORDER BY fails as on SQL Server.
        private string Przepisz(string sql, int liczbaParametrow)
        {
            StringBuilder sb = new StringBuilder();
            int numer = 0;
            char cudzyslow = '\0';
            foreach (char c in sql)
            {
                if (cudzyslow != '\0')
                {
                    if (c == cudzyslow)
                    {
                        cudzyslow = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    cudzyslow = c;
                }
                else if (c == '[')
                {
                    cudzyslow = ']';
                }
                else if (c == '?')
                {
                    sb.Append("@p" + (++numer));
                    continue;
                }
                sb.Append(c);
            }
            if (numer != liczbaParametrow)
            {
                throw new ArgumentException("The command has " + numer + " parameter markers and " + liczbaParametrow + " parameters.");
            }
            sql = TryConvert.Replace(sb.ToString(), "try_convert_int(");
            Match top = Top.Match(sql);
            if (top.Success)
            {
                // Only a TOP at the very start of the text is rewritten, so a TOP in a subquery or
                // after WITH reaches SQLite unchanged, unlike SQL Server, which accepts TOP there.
                sql = "SELECT " + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
            }
            if (OrderByStala.IsMatch(sql))
            {
                // SQL Server refuses a quoted text in ORDER BY (Msg 408); SQLite would sort by a constant.
                throw new InvalidOperationException("A constant expression was encountered in the ORDER BY list.");
            }
            HashSet<string> kolumnyDat = null;
            return Porownanie.Replace(sql, m =>
            {
                Group lit = m.Groups["lit"];
                DateTime data;
                // Only literals in these three formats, beside a column name that is a date column
                // in some table, are rewritten. The short-date form follows the machine's culture,
                // while SQL Server reads date text by its session's date format, whatever the
                // column's name.
                if (!DateTime.TryParseExact(lit.Value, new string[] { "yyyyMMdd", CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, "yyyy-MM-dd" },
                    CultureInfo.CurrentCulture, DateTimeStyles.None, out data))
                {
                    return m.Value;
                }
                if (kolumnyDat == null)
                {
                    kolumnyDat = KolumnyDat();
                }
                if (!kolumnyDat.Contains(m.Groups["kol"].Value))
                {
                    return m.Value;
                }
                return m.Value.Substring(0, lit.Index - m.Index) + data.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                    + m.Value.Substring(lit.Index - m.Index + lit.Length);
            });
        }

        private HashSet<string> KolumnyDat()
        {
            HashSet<string> kolumny = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (SqliteCommand cmd = Polaczenie.CreateCommand())
            {
                cmd.CommandText = "SELECT p.name, p.type FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type IN ('table', 'view')";
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        if (Field.Rodzaj(r.GetString(1)) == typeof(DateTime))
                        {
                            kolumny.Add(r.GetString(0));
                        }
                    }
                }
            }
            return kolumny;
        }

        private static int PorownajBezWielkosci(string a, string b)
        {
            a = a.TrimEnd(' ');
            b = b.TrimEnd(' ');
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                // Characters are compared by their lowercased code, not by a language's sort order
                // as SQL Server's collations are, so accented letters can sort differently here.
                int r = char.ToLowerInvariant(a[i]).CompareTo(char.ToLowerInvariant(b[i]));
                if (r != 0)
                {
                    return r;
                }
            }
            return a.Length.CompareTo(b.Length);
        }

        private readonly Dictionary<string, Regex> wzorceLike = new Dictionary<string, Regex>();

        // SQL Server's LIKE: % _ [abc] [a-z] [^abc], case ignored, trailing blanks of the text ignored.
        private object Like(string wzorzec, string tekst)
        {
            if (wzorzec == null || tekst == null)
            {
                return null;
            }
            Regex regex;
            if (!wzorceLike.TryGetValue(wzorzec, out regex))
            {
                StringBuilder sb = new StringBuilder("^");
                for (int i = 0; i < wzorzec.Length; i++)
                {
                    char c = wzorzec[i];
                    int koniec = c == '[' ? wzorzec.IndexOf(']', i + 1) : -1;
                    if (c == '%')
                    {
                        sb.Append(".*");
                    }
                    else if (c == '_')
                    {
                        sb.Append('.');
                    }
                    else if (koniec > i + 1)
                    {
                        string klasa = wzorzec.Substring(i + 1, koniec - i - 1);
                        bool nie = klasa.StartsWith("^");
                        sb.Append(nie ? "[^" : "[").Append(Regex.Escape(nie ? klasa.Substring(1) : klasa).Replace("]", "\\]").Replace("\\-", "-")).Append(']');
                        i = koniec;
                    }
                    else
                    {
                        sb.Append(Regex.Escape(c.ToString()));
                    }
                }
                regex = new Regex(sb.Append(" *$").ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                wzorceLike[wzorzec] = regex;
            }
            return regex.IsMatch(tekst) ? 1 : 0;
        }

        // SQL Server's TRY_CONVERT(INT, x): an integer in range, blanks and a sign allowed, '' gives 0, anything else NULL.
        private static object TryConvertInt(object x)
        {
            if (x is long l)
            {
                return l >= int.MinValue && l <= int.MaxValue ? (object)l : null;
            }
            if (x is double d)
            {
                d = Math.Truncate(d);
                return d >= int.MinValue && d <= int.MaxValue ? (object)(long)d : null;
            }
            string s = x as string;
            if (s == null)
            {
                return null;
            }
            s = s.Trim(' ');
            int wynik;
            if (s.Length == 0)
            {
                return 0L;
            }
            if (Regex.IsMatch(s, @"^[+-]?[0-9]+$") && int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out wynik))
            {
                return (long)wynik;
            }
            return null;
        }
    }
}
