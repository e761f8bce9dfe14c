// Stands in for ADODB.Recordset, Fields and Field of the ADO COM library: a client-side, read-only copy of the
// rows of one SELECT run on SQLite, whose values come back as the CLR types ADO gives for SQL Server's columns.
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace ADODB
{
    public class Recordset
    {
        private List<object[]> wiersze;
        private int pozycja;
        private Fields pola;

        public CursorLocationEnum CursorLocation { get; set; }

        public int State
        {
            get { return wiersze == null ? 0 : 1; }
        }

        public bool EOF
        {
            get { return Otwarty().Count <= pozycja; }
        }

        public Fields Fields
        {
            get { Otwarty(); return pola; }
        }

        /// <summary>
        /// CursorLocation, CursorType, LockType and Options are ignored, and every Open copies all
        /// rows into memory at once, unlike ADO, where these settings choose the cursor and its
        /// locking.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType = (CursorTypeEnum)(-1), LockTypeEnum LockType = (LockTypeEnum)(-1), int Options = -1)
        {
            if (wiersze != null)
            {
                throw new InvalidOperationException("Operation is not allowed when the object is open.");
            }
            Command cmd = Source as Command;
            Connection conn = cmd != null && !(ActiveConnection is Connection) ? cmd.ActiveConnection : ActiveConnection as Connection;
            if (conn == null)
            {
                throw new InvalidOperationException("The connection cannot be used to perform this operation.");
            }
            List<object[]> lista = new List<object[]>();
            using (SqliteCommand sqlite = conn.Przygotuj(cmd != null ? cmd.CommandText : (string)Source, cmd != null ? cmd.Parameters.Lista : null))
            using (SqliteDataReader r = sqlite.ExecuteReader())
            {
                string[] nazwy = new string[r.FieldCount];
                for (int i = 0; i < nazwy.Length; i++)
                {
                    nazwy[i] = r.GetName(i);
                }
                while (r.Read())
                {
                    object[] wiersz = new object[nazwy.Length];
                    for (int i = 0; i < wiersz.Length; i++)
                    {
                        wiersz[i] = Field.Konwertuj(r.GetValue(i), r.GetDataTypeName(i));
                    }
                    lista.Add(wiersz);
                }
                pola = new Fields(this, nazwy);
            }
            wiersze = lista;
            pozycja = 0;
        }

        public void MoveNext()
        {
            if (EOF)
            {
                throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
            }
            pozycja++;
        }

        public void Close()
        {
            Otwarty();
            wiersze = null;
            pola = null;
        }

        internal object Wartosc(int kolumna)
        {
            if (EOF)
            {
                throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
            }
            return wiersze[pozycja][kolumna];
        }

        private List<object[]> Otwarty()
        {
            if (wiersze == null)
            {
                throw new InvalidOperationException("Operation is not allowed when the object is closed.");
            }
            return wiersze;
        }
    }

    public class Fields
    {
        private readonly Dictionary<string, Field> poNazwie = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);

        internal Fields(Recordset rs, string[] nazwy)
        {
            for (int i = nazwy.Length - 1; i >= 0; i--)
            {
                poNazwie[nazwy[i]] = new Field(rs, i);
            }
        }

        public Field this[object Index]
        {
            get
            {
                Field pole;
                // An ordinal is turned into text and looked up as a name, so Fields[0] fails
                // unless a column is named "0", unlike ADO, which takes a number as the column's
                // position.
                if (!poNazwie.TryGetValue(Convert.ToString(Index, CultureInfo.InvariantCulture), out pole))
                {
                    throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                }
                return pole;
            }
        }
    }

    public class Field
    {
        private readonly Recordset rs;
        private readonly int kolumna;

        internal Field(Recordset rs, int kolumna)
        {
            this.rs = rs;
            this.kolumna = kolumna;
        }

        public dynamic Value
        {
            // Read-only in this stub, unlike ADO's Field.Value, which can also be assigned.
            get { return rs.Wartosc(kolumna); }
        }

        // The CLR type ADO gives for a column of the declared SQL type (null: take it from the value).
        internal static Type Rodzaj(string typ)
        {
            typ = (typ ?? "").ToUpperInvariant();
            if (typ.Contains("BIT") || typ.Contains("BOOL"))
            {
                return typeof(bool);
            }
            if (typ.Contains("CHAR") || typ.Contains("TEXT") || typ.Contains("CLOB"))
            {
                return typeof(string);
            }
            if (typ.Contains("DATE") || typ.Contains("TIME"))
            {
                return typeof(DateTime);
            }
            if (typ.Contains("MONEY") || typ.Contains("DEC") || typ.Contains("NUMERIC"))
            {
                return typeof(decimal);
            }
            if (typ.Contains("BIGINT"))
            {
                return typeof(long);
            }
            if (typ.Contains("INT"))
            {
                return typeof(int);
            }
            if (typ.Contains("FLOAT") || typ.Contains("REAL") || typ.Contains("DOUB"))
            {
                return typeof(double);
            }
            return null;
        }

        internal static object Konwertuj(object v, string typ)
        {
            if (v == null || v is DBNull)
            {
                return DBNull.Value;
            }
            Type rodzaj = Rodzaj(typ);
            if (rodzaj == typeof(DateTime))
            {
                return v is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
            }
            if (rodzaj == typeof(bool) && v is string t)
            {
                return t == "1" || t.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (rodzaj == null)
            {
                return v is long l && l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : v;
            }
            return Convert.ChangeType(v, rodzaj, CultureInfo.InvariantCulture);
        }
    }
}
