// Part of the ERP stand-in: how its objects read and write their rows in the stand-in database,
// on the session's own connection (Baza.Polaczenie). Plain SQLite SQL with named parameters @p0, @p1, ...
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace InsERT
{
    internal static class Sql
    {
        private static SqliteCommand Polecenie(ADODB.Connection pol, string sql, object[] parametry)
        {
            SqliteCommand cmd = pol.Polaczenie.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < parametry.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, DoBazy(parametry[i]));
            }
            return cmd;
        }

        private static object DoBazy(object wartosc)
        {
            if (wartosc == null)
                return DBNull.Value;
            if (wartosc is DateTime data)
                return data.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (wartosc is bool b)
                return b ? 1 : 0;
            if (wartosc is decimal d)
                return (double)d;
            if (wartosc is Enum)
                return Convert.ToInt32(wartosc);
            return wartosc;
        }

        /// <summary>Runs INSERT/UPDATE/DELETE; returns the number of rows changed.</summary>
        public static int Wykonaj(ADODB.Connection pol, string sql, params object[] parametry)
        {
            using (SqliteCommand cmd = Polecenie(pol, sql, parametry))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Rows as column name → value (null for NULL, SQLite's own types otherwise).</summary>
        public static List<Dictionary<string, object>> Wiersze(ADODB.Connection pol, string sql, params object[] parametry)
        {
            List<Dictionary<string, object>> wiersze = new List<Dictionary<string, object>>();
            using (SqliteCommand cmd = Polecenie(pol, sql, parametry))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    Dictionary<string, object> w = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++)
                        w[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                    wiersze.Add(w);
                }
            }
            return wiersze;
        }

        /// <summary>The first column of the first row, or null.</summary>
        public static object Wartosc(ADODB.Connection pol, string sql, params object[] parametry)
        {
            using (SqliteCommand cmd = Polecenie(pol, sql, parametry))
            {
                object w = cmd.ExecuteScalar();
                return w == DBNull.Value ? null : w;
            }
        }

        /// <summary>A row's or a VARIANT's value as text; null for NULL and DBNull.</summary>
        public static string Tekst(object v)
        {
            return v == null || v is DBNull ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>A row's or a VARIANT's value as a number; null for NULL and DBNull.</summary>
        public static int? Liczba(object v)
        {
            return v == null || v is DBNull ? (int?)null : Convert.ToInt32(v, CultureInfo.InvariantCulture);
        }

        /// <summary>An optional id as the ERP gives it: the number, or DBNull.Value when not set.</summary>
        public static object LubDBNull(int? v)
        {
            return v.HasValue ? (object)v.Value : DBNull.Value;
        }

        /// <summary>Takes the next id of a table from its ins_ident counter and moves the counter on.</summary>
        public static int NoweId(ADODB.Connection pol, string tabela)
        {
            int id = Convert.ToInt32(Wartosc(pol, "SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = @p0", tabela));
            Wykonaj(pol, "UPDATE ins_ident SET ido_wartosc = @p0 WHERE ido_nazwa = @p1", id + 1, tabela);
            return id;
        }
    }
}
