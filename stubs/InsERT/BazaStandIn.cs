// Part of the ERP stand-in: creates the stand-in's company database (a SQLite file) from the
// embedded InsERT.schema.sql and InsERT.seed.sql, as the ERP's own setup would create a company.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace InsERT
{
    public static class BazaStandIn
    {
        /// <summary>
        /// The database file: the folder named by the server, the file named by the database.
        /// </summary>
        public static string Plik(string serwer, string baza)
        {
            return Path.Combine(serwer, baza + ".db");
        }

        /// <summary>
        /// Creates a new database with the schema and seed; an existing one is never overwritten.
        /// </summary>
        public static void Utworz(string serwer, string baza)
        {
            string plik = Plik(serwer, baza);
            if (File.Exists(plik))
                throw new InvalidOperationException("Baza " + baza + " już istnieje: " + plik);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(plik)));

            SqliteConnectionStringBuilder ustawienia = new SqliteConnectionStringBuilder();
            ustawienia.DataSource = plik;
            ustawienia.Pooling = false;
            using (SqliteConnection polaczenie = new SqliteConnection(ustawienia.ToString()))
            {
                polaczenie.Open();
                using (SqliteTransaction transakcja = polaczenie.BeginTransaction())
                {
                    Wykonaj(polaczenie, transakcja, "InsERT.schema.sql");
                    Wykonaj(polaczenie, transakcja, "InsERT.seed.sql");
                    transakcja.Commit();
                }
            }
        }

        private static void Wykonaj(SqliteConnection polaczenie, SqliteTransaction transakcja, string zasob)
        {
            string skrypt;
            using (Stream strumien = Assembly.GetExecutingAssembly().GetManifestResourceStream(zasob))
            {
                if (strumien == null)
                    throw new InvalidOperationException("Brak zasobu " + zasob);
                using (StreamReader czytnik = new StreamReader(strumien))
                    skrypt = czytnik.ReadToEnd();
            }
            using (SqliteCommand polecenie = polaczenie.CreateCommand())
            {
                polecenie.Transaction = transakcja;
                polecenie.CommandText = skrypt;
                polecenie.ExecuteNonQuery();
            }
        }
    }
}
