using System;
using System.IO;
using InsERT;
using NormeTor;

namespace Tests
{
    /// <summary>
    /// A fresh stand-in ERP database in a temporary folder, with a NormeTor session started on it
    /// as the program starts it (manual mode, folder as server, database by name).
    /// </summary>
    public class ErpTestowy : IDisposable
    {
        public string Folder;
        public string Baza;
        public NormeTorCore Core;

        public ErpTestowy()
        {
            Folder = Path.Combine(Path.GetTempPath(), "normetor-test-" + Guid.NewGuid().ToString("N"));
            Baza = "podmiot";
            BazaStandIn.Utworz(Folder, Baza);
            Core = new NormeTorCore();
            Core.Uruchom(false, Folder, Baza);
        }

        public void Dispose()
        {
            Core.Zakoncz();
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
