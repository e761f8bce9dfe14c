using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using InsERT;
using NormeTor;
using NormeTor.PreEncjeERP;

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

        /// <summary>Runs SQL (with ? parameters) on the session's database, for rows and settings the ERP itself would hold.</summary>
        public void Sql(string sql, params int[] parametry)
        {
            ADODB.Command cmd = new ADODB.Command();
            cmd.ActiveConnection = Core.Sub.Baza.Polaczenie;
            cmd.CommandText = sql;
            foreach (int wartosc in parametry)
                cmd.Parameters.Append(cmd.CreateParameter("p", ADODB.DataTypeEnum.adInteger, ADODB.ParameterDirectionEnum.adParamInput, 4, wartosc));
            object ile;
            object par = Type.Missing;
            cmd.Execute(out ile, ref par, (int)ADODB.ExecuteOptionEnum.adExecuteNoRecords);
        }

        /// <summary>Posts progress at once, on the worker's thread.</summary>
        private class OdRazu : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                d(state);
            }
        }

        /// <summary>
        /// Runs the job in a background worker handed to the helper, as the program does, and
        /// returns the log the helper reported.
        /// </summary>
        public static List<string> ZLogiem(Action<BackgroundWorker> ustawWorker, Action praca)
        {
            List<string> log = new List<string>();
            BackgroundWorker w = new BackgroundWorker { WorkerReportsProgress = true };
            ManualResetEventSlim koniec = new ManualResetEventSlim();
            w.ProgressChanged += (s, e) => log.Add(((WiadomoscLoga)e.UserState).Wiadomosc);
            w.DoWork += (s, e) => praca();
            w.RunWorkerCompleted += (s, e) => koniec.Set();
            SynchronizationContext poprzedni = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new OdRazu());
            ustawWorker(w);
            try
            {
                w.RunWorkerAsync();
                Xunit.Assert.True(koniec.Wait(10000));
            }
            finally
            {
                ustawWorker(null);
                SynchronizationContext.SetSynchronizationContext(poprzedni);
            }
            return log;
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
