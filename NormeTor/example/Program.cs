// NormeTor's short example: makes a stand-in ERP database in the folder given on the command line,
// starts a session on it, prints the price levels, warehouses and VAT rates, adds a flag and ends
// the session.
using System;
using System.IO;
using System.Linq;
using InsERT;
using NormeTor;

namespace NormeTor.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Użycie: NormeTor.Example <folder bazy>");
                return 2;
            }
            string folder = args[0];
            string baza = "podmiot";

            // Plays the part of the ERP's own setup: the session below only opens what exists.
            if (!File.Exists(BazaStandIn.Plik(folder, baza)))
                BazaStandIn.Utworz(folder, baza);

            NormeTorCore core = new NormeTorCore();
            core.Uruchom(false, folder, baza);
            try
            {
                Console.WriteLine("Podmiot: " + core.PobierzNazwePodmiotu() + ", NIP " + core.NipPodmiotu() + ", wersja " + core.WersjaPodmiotu);

                Console.WriteLine("Poziomy cen:");
                foreach (PoziomCenowy poziom in core.PobierzCenniki())
                    Console.WriteLine("  " + poziom.Numer + ". " + poziom.Nazwa + " (narzut " + poziom.Narzut + "%)");

                Console.WriteLine("Magazyny:");
                foreach (Magazyn magazyn in core.Magazyny())
                    Console.WriteLine("  " + magazyn.Id + " " + magazyn.Symbol);

                Console.WriteLine("Stawki VAT:");
                foreach (StawkaVAT stawka in core.StawkiVAT())
                    Console.WriteLine("  " + stawka.Symbol + ": " + stawka.Nazwa + " (" + stawka.Stawka + "%)");

                DbRetUni grupa = core.PobierzGrupyFlag()[0];
                string nazwaFlagi = "Przykład " + DateTime.Now.ToString("HHmmss");
                // The first colour not yet used in the group; a colour already used is refused.
                int kolor = Enumerable.Range(1, 10).FirstOrDefault(k => !core.PobierzFlagi(grupa.ID).Any(f => f.Kolor == k));
                try
                {
                    core.DodajFlage(nazwaFlagi, grupa.ID, kolor);
                    Console.WriteLine("Dodano flagę \"" + nazwaFlagi + "\" (kolor " + kolor + ") w grupie \"" + grupa.Value + "\"; flag w grupie: " + core.PobierzFlagi(grupa.ID).Count);
                }
                catch (Exception err)
                {
                    Console.WriteLine("Flaga nie dodana: " + err.Message);
                }
            }
            finally
            {
                core.Zakoncz();
            }
            return 0;
        }
    }
}
