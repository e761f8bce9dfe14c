/*
 * Creates a Subiekt document from a PreDokument. It first checks that every product has an item
 * card in the Subiekt database, adding missing cards or logging an error depending on the
 * settings. If any card is still missing, it stops before creating anything. Otherwise it picks a
 * creation method by document type and returns its DbRetUni result. The constructor takes the
 * session, its connection, the document manager and the starting warehouse from the core object.
 */
using ADODB;
using InsERT;
using System;
using System.ComponentModel;
using System.Linq;
using NormeTor.PreEncjeERP;

namespace NormeTor
{
    public partial class DokumentyHelper
    {
        #region Pola wewnętrzne

        public BackgroundWorker Worker { get; set; }
        public PostepPrac OnPostepPrac;
        public PostepPracZOpisem OnPostepPracZOpisem;
        private InsERT.Subiekt Sub;
        private ADODB.Connection SubConn;
        public SuDokumentyManager DokManager;
        private NormeTorCore NormeTor;
        // The session's warehouse at the start, for documents whose warehouse is not set.
        private int MagazynSesji;

        #endregion

        #region Konstruktor

        public DokumentyHelper(NormeTorCore core)
        {
            this.SubConn = core.Sub.Baza.Polaczenie;
            this.Sub = core.Sub;
            this.DokManager = Sub.SuDokumentyManager;
            this.NormeTor = core;
            // Read once at construction, so a later change of the session's warehouse does not
            // change this value.
            this.MagazynSesji = Sub.MagazynId;
        }

        #endregion

        #region Metody

        public DbRetUni Utworz(PreDokument preDokument)
        {
            DbRetUni dokument = null;

            bool utworzenieKartotekZakonczoneSukcesem = true;
            // Each missing card is handled and logged before any failure ends the run, so one pass
            // reports all missing cards.
            for (int i = 0; i < preDokument.Produkty.Count; i++)
            {
                //na początku sprawdzamy czy wszystkie produkty istnieją w bazie subiekta, jak nie to je dodajemy
                if (NormeTor.Towary.CzyIstnieje(preDokument.Produkty[i].Towar, NormeTor.Ustawienia.RozpoznajTwPo_GT) < 1)
                {
                    // If the setting is neither automatic adding nor error reporting, a missing
                    // card is skipped without a flag or a log entry.
                    if (NormeTor.Ustawienia.GdyNieRozpoznanoTowaru == EGdyNieRozpoznanoTowaru.DodajAutomatycznie)
                    {
                        try
                        {
                            // A result above zero means the card was added; zero or less is turned
                            // into an exception so the catch below logs it like any other failure.
                            if (NormeTor.Towary.Dodaj(preDokument.Produkty[i].Towar) > 0)
                            {
                                // Exceptions from progress reporting, such as a null Worker, are
                                // swallowed so that logging never interrupts the card checks.
                                try { Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("Dodano automatycznie brakującą kartotekę: " + preDokument.Produkty[i].Towar.Symbol + " " + preDokument.Produkty[i].Towar.Nazwa, PreEncjeERP.ERodzajInfo.Sukces)); } catch { }
                            }
                            else
                                throw new Exception("Nie udało się automatyczne dodanie kartoteki");
                        }
                        catch (Exception exc)
                        {
                            // The flag is cleared but the loop continues, so the remaining
                            // products are still checked.
                            utworzenieKartotekZakonczoneSukcesem = false;
                            try { Worker.ReportProgress(0, new PreEncjeERP.WiadomoscLoga("Błąd podczas automatycznego dodawania kartoteki " + preDokument.Produkty[i].Towar.Symbol + " " + preDokument.Produkty[i].Towar.Nazwa + ": " + exc.Message, PreEncjeERP.ERodzajInfo.Blad)); } catch { }
                        }
                    }
                    else if (NormeTor.Ustawienia.GdyNieRozpoznanoTowaru == EGdyNieRozpoznanoTowaru.ZglosBlad)
                    {
                        utworzenieKartotekZakonczoneSukcesem = false;
                        try { Worker.ReportProgress(-1, new PreEncjeERP.WiadomoscLoga("W podmiocie nie ma kartoteki: " + preDokument.Produkty[i].Towar.Symbol + " " + preDokument.Produkty[i].Towar.Nazwa + ". Należy ją dodać do bazy Subiekta.", PreEncjeERP.ERodzajInfo.Blad)); } catch { }
                    }
                }
            }

            // The check runs after the whole loop, so no document is started while any product
            // card is missing.
            if (!utworzenieKartotekZakonczoneSukcesem)
                throw new Exception("Nie można dodać dokumentu ze względu na brakujące kartoteki produktów w bazie Subiekta");

            if (TypyDokumentow_HandloMag.Sprzedazowe().Any(t => t.Typ == preDokument.TypDokumentu))
            {
                dokument = UtworzDokSprzedazowy(preDokument);
            }
            else if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.ZK)
            {
                // ZK and ZD are tested before the purchase, internal and warehouse groups, so they
                // reach their own methods even if one of those groups also lists them.
                dokument = UtworzZK(preDokument);
            }
            else if (preDokument.TypDokumentu == ETypDokumentu_HandloMag.ZD)
            {
                dokument = UtworzZD(preDokument);
            }
            else if (TypyDokumentow_HandloMag.Zakupowe().Any(t => t.Typ == preDokument.TypDokumentu))
            {
                dokument = UtworzDokZakupu(preDokument);
            }
            else if (TypyDokumentow_HandloMag.Wewnetrzne().Any(t => t.Typ == preDokument.TypDokumentu))
            {
                dokument = UtworzWewnetrzny(preDokument);
            }
            else if (TypyDokumentow_HandloMag.Magazynowe().Any(t => t.Typ == preDokument.TypDokumentu))
            {
                dokument = UtworzMagazynowy(preDokument);
            }
            else
            {
                // Reached when the type is in none of the groups and is neither ZK nor ZD.
                throw new Exception("Nieobsługiwany typ dokumentu: " + preDokument.TypDokumentu.Value);
            }

            return dokument;
        }

        #endregion

    }
}
