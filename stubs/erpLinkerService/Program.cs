// Stand-in of the online trading service: starts the in-memory server (Serwer) on 127.0.0.1.
using System;
using System.Linq;
using System.Threading;

namespace erpLinkerService
{
    public static class Program
    {
        /// <summary>
        /// Arguments: port, then one or more accounts "partnerCode:login:password", and optionally
        /// newest versions "product/application=version" (with no note).
        /// </summary>
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Użycie: erpLinkerService <port> <kod>:<login>:<hasło> [...] [<produkt>/<aplikacja>=<wersja> ...]");
                return 2;
            }
            Serwer serwer = new Serwer();
            foreach (string[] wersja in args.Skip(1).Where(a => a.Contains('=')).Select(a => a.Split('=', 2)))
            {
                serwer.Wersje[wersja[0]] = new[] { wersja[1], null };
            }
            serwer.Start(port, args.Skip(1).Where(a => !a.Contains('=')));
            Console.WriteLine("Serwis na http://127.0.0.1:" + port + "/ (kont: " + serwer.Konta.Count + "); Ctrl+C kończy.");
            ManualResetEvent koniec = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                koniec.Set();
            };
            koniec.WaitOne();
            serwer.Stop();
            return 0;
        }
    }
}
