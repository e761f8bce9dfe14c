/*
 * Static helpers that turn loose text into values: decimals, dates, yes/no flags, currency
 * symbols, tax-number digits and Polish country names, plus byte-array comparison, file-name
 * checks and percent math. Two static tables, the currency list and the German/English-to-Polish
 * country map, are built once when the class is first used. PobierzSymbolWaluty and PrzetlumaczKraj
 * read those tables, and PobierzDate reuses CzyscDlaDecimal for numeric dates. Most methods call
 * string members on their argument without a null check, so null input throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;


namespace NormeTor.PreEncjeERP
{
    public static class Funkcje
    {
        /// <summary>
        /// Public and replaceable; PobierzSymbolWaluty rebuilds it only when a caller has left it
        /// empty.
        /// </summary>
        public static List<Waluta> Waluty = PobierzWaluty();
        public static Dictionary<string, string> SlownikKrajow = PobierzSlownikKrajow();

        /// <summary>
        /// Pins both arrays and compares 8 bytes at a time, then the 4-, 2- and 1-byte tail picked
        /// by the low bits of the length. For 15 bytes the loop covers bytes 0-7 and the tail
        /// covers 8-11, 12-13 and 14. Null or unequal lengths give false, and two empty arrays give
        /// true without reading memory.
        /// </summary>
        public static unsafe bool UnsafeCompare(byte[] a1, byte[] a2)
        {
            if (a1 == null || a2 == null || a1.Length != a2.Length)
                return false;
            fixed (byte* p1 = a1, p2 = a2)
            {
                byte* x1 = p1, x2 = p2;
                int l = a1.Length;
                for (int i = 0; i < l / 8; i++, x1 += 8, x2 += 8)
                    if (*((long*)x1) != *((long*)x2)) return false;
                if ((l & 4) != 0) { if (*((int*)x1) != *((int*)x2)) return false; x1 += 4; x2 += 4; }
                if ((l & 2) != 0) { if (*((short*)x1) != *((short*)x2)) return false; x1 += 2; x2 += 2; }
                if ((l & 1) != 0) if (*((byte*)x1) != *((byte*)x2)) return false;
                return true;
            }
        }

        /// <summary>
        /// Each invalid file-name character becomes one underscore, so "a/b:c" becomes "a_b_c".
        /// </summary>
        public static string CzyscDlaNazwyPliku(string nazwa)
        {
            return String.Join("_", nazwa.Split(Path.GetInvalidFileNameChars()));
        }

        /// <summary>
        /// Truncates rather than rounds: 2 of 3 gives 66.66 and returns 66. A suma of 0 makes
        /// decimal.Divide throw DivideByZeroException.
        /// </summary>
        public static int LiczProcent(int i, int suma)
        {
            return (int)(decimal.Divide(i, suma) * 100);
        }

        /// <summary>
        /// True only for null or the empty string; whitespace such as " " counts as not empty.
        /// </summary>
        public static bool CzyPusty(this string tekst)
        {
            if (tekst == null)
                return true;

           else if (tekst != null && tekst == "")
                return true;

            return false;
        }

        /// <summary>
        /// Strips currency and unit text anywhere in the string and returns comma-decimal text.
        /// "12.50 PLN" trims and lowers to "12.50 pln", loses "pln", then ends as "12,50".
        /// </summary>
        public static string CzyscDlaDecimal(string input)
        {
            input = input.Trim().ToLower();
            input = input.Replace("pln", "").Replace("zl", "").Replace("usd", "").Replace("$", "").Replace("eur", "");
            // Dotted forms go before bare ones, so "szt." leaves no dot to be turned into a comma.
            // The single letters t, l and m are removed wherever they occur.
            input = input.Replace("szt.", "").Replace("szt", "").Replace("mb.", "").Replace("mb", "").Replace("cm.", "").Replace("cm", "").Replace("t.", "").Replace("t", "").Replace("l.", "").Replace("l", "").Replace("m.", "").Replace("m", "");
            input = input.Replace(".", ",").Replace(" ","").Replace("%", "");

            return input;
        }

        /// <summary>
        /// Only hyphens and spaces are removed, so "123-456 78 90" becomes "1234567890" and any
        /// letters stay.
        /// </summary>
        public static string CzyscDlaNIP(string input)
        {
            input = input.Trim();
            input = input.Replace("-", "").Replace(" ", "");

            return input;
        }

        /// <summary>
        /// Tries current-culture parsing first, then a number read as an OLE Automation day count,
        /// then exact pl-PL layouts. It returns the first success, or null if none works. A number
        /// outside the OLE range makes FromOADate throw instead of returning null.
        /// </summary>
        public static DateTime? PobierzDate(string input)
        {
            DateTime? datetime = default;

            // Próba parsowania bezpośrednio
            if (DateTime.TryParse(input, out DateTime dateTime))
            {
                datetime = dateTime;
                return datetime;
            }

            // Konwersja z OLE
            if (double.TryParse(CzyscDlaDecimal(input), out double dOle))
            {
                datetime = DateTime.FromOADate(dOle);
                return datetime;
            }

            CultureInfo plPL = new CultureInfo("pl-PL");
            // Union drops duplicate patterns. TryParseExact tries layouts in array order, so
            // M-d-yyyy wins over dd-MM-yyyy when both fit.
            string[] formats = new string[] { "M-d-yyyy", "dd-MM-yyyy", "MM-dd-yyyy", "M.d.yyyy", "dd.MM.yyyy", "MM.dd.yyyy" }.Union(plPL.DateTimeFormat.GetAllDateTimePatterns()).ToArray();

            if (DateTime.TryParseExact(input, formats, plPL, DateTimeStyles.AssumeLocal, out DateTime dt))
            {
                datetime = dt;
                return datetime;
            }

            return datetime;
        }

        /// <summary>
        /// Returns the first listed currency whose symbol or upper-cased name appears anywhere in
        /// the upper-cased input, or null. "cena 10 eur" gives "EUR", and list order decides when
        /// several match.
        /// </summary>
        public static string PobierzSymbolWaluty(string input)
        {
            if (Waluty.Count == 0)
                Waluty = Funkcje.PobierzWaluty();

            var waluta = Waluty.Where(w => input.ToUpper().Contains(w.Symbol) || input.ToUpper().Contains(w.Nazwa.ToUpper())).FirstOrDefault();

            if (waluta != null)
                return waluta.Symbol;

            return null;
        }

        /// <summary>
        /// Spaces are removed and case ignored, so " T A K " is true. "yes", "no" and the empty
        /// string are not accepted and throw.
        /// </summary>
        public static bool PobierzBool(string input)
        {
            input = input.Trim().Replace(" ", "").ToLower();

            if (input == "1" || input == "true" || input == "tak" || input == "t" || input== "y")
                return true;

            if (input == "0" || input == "false" || input == "nie" || input == "n")
                return false;

            throw new Exception("Wartość " + input + " jest niepoprawna. Przyjmowane wartości, to: 1/0/TAK/NIE/TRUE/FALSE/T/Y/N");
        }

        public static List<Waluta> PobierzWaluty()
        {
            var lista = new List<Waluta>();
            lista.Add(new Waluta("USD", "Dolar amerykański"));
            lista.Add(new Waluta("AUD", "Dolar australijski"));
            lista.Add(new Waluta("CAD", "Dolar kanadyjski"));
            lista.Add(new Waluta("EUR", "Euro"));
            lista.Add(new Waluta("HUF", "Forint węgierski"));
            lista.Add(new Waluta("CHF", "Frank szwajcarski"));
            lista.Add(new Waluta("GBP", "Funt angielski"));
            lista.Add(new Waluta("JPY", "Jen japoński"));
            lista.Add(new Waluta("CZK", "Korona czeska"));
            lista.Add(new Waluta("DKK", "Korona duńska"));
            lista.Add(new Waluta("EEK", "Korona estońska"));
            lista.Add(new Waluta("NOK", "Korona norweska"));
            lista.Add(new Waluta("SEK", "Korona szwedzka"));
            lista.Add(new Waluta("PLN", "Złoty polski"));

            return lista;
        }

        /// <summary>
        /// Keys are lower-case. Add throws on a repeated key, and because this fills a static
        /// field, a duplicate would make the whole class fail to initialise.
        /// </summary>
        public static Dictionary<string, string> PobierzSlownikKrajow()
        {
            var kraje = new Dictionary<string, string>();

            kraje.Add("deutschland", "niemcy");
            kraje.Add("spanien", "hiszpania");
            kraje.Add("frankreich", "francja");
            kraje.Add("holland", "holandia");
            kraje.Add("niederlande", "holandia");
            kraje.Add("polen", "polska");
            kraje.Add("portugal", "portugalia");
            kraje.Add("rumanien", "rumunia");
            kraje.Add("rumänien", "rumunia");
            kraje.Add("schweden", "szwecja");
            kraje.Add("ungarn", "węgry");
            kraje.Add("großbritannien", "wielka brytania");
            kraje.Add("grossbritannien", "wielka brytania");
            kraje.Add("italien", "włochy");
            kraje.Add("finnland", "finlandia");
            kraje.Add("dänemark", "dania");
            kraje.Add("belgien", "belgia");
            kraje.Add("bulgarien", "bułgaria");
            kraje.Add("zypern", "cypr");
            kraje.Add("griechenland", "grecja");
            kraje.Add("irland", "irlandia");

            //en
            kraje.Add("germany", "niemcy");
            kraje.Add("spain", "hiszpania");
            kraje.Add("france", "francja");
            kraje.Add("netherlands", "holandia");
            kraje.Add("poland", "polska");
            kraje.Add("romania", "rumunia");
            kraje.Add("sweden", "szwecja");
            kraje.Add("hungary", "węgry");
            kraje.Add("great britain", "wielka brytania");
            kraje.Add("uk", "wielka brytania");
            kraje.Add("england", "wielka brytania");
            kraje.Add("italy", "włochy");
            kraje.Add("finland", "finlandia");
            kraje.Add("denmark", "dania");
            kraje.Add("belgium", "belgia");
            kraje.Add("bulgaria", "bułgaria");
            kraje.Add("cyprus", "cypr");
            kraje.Add("greece", "grecja");
            kraje.Add("ireland", "irlandia");

            return kraje;
        }

        /// <summary>
        /// Compares lower-cased keys with lower-cased input, so "Deutschland" gives "niemcy".
        /// Unknown names come back unchanged, and a null input is caught and returned as null.
        /// </summary>
        public static string PrzetlumaczKraj(string input)
        {
            try
            {
                var wpis = SlownikKrajow.Keys.Where(x => x.ToLower() == input.ToLower()).FirstOrDefault();

                if (wpis != null)
                    return SlownikKrajow[wpis];

                return input;
            }
            catch (Exception)
            {
                return input;
            }
        }

        /// <summary>
        /// True when any character of the name is in Path.GetInvalidFileNameChars; null throws.
        /// </summary>
        public static bool ZawieraNiepoprawneZnakiPliku(string nazwaPliku)
        {
            char[] illegalChars = Path.GetInvalidFileNameChars();

            if (nazwaPliku.Any(x => illegalChars.Contains(x)))
                return true;

            return false;
        }
    }
}
