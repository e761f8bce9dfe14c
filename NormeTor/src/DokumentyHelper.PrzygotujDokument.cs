using NormeTor.PreEncjeERP;
using System;
using System.Linq;

namespace NormeTor
{
    public partial class DokumentyHelper
    {
        /// <summary>
        /// Creates a new, unsaved document of preDokument's type and fills its header: warehouse,
        /// contractor, numbers, subtitle, category, dates, notes, currency, VAT transaction, bank
        /// account and, on ZK, the reservation. Positions, transport, payment, status, number
        /// and flag are left to the caller, which saves and closes the document. On any failure the
        /// new document is closed here and the exception goes on to the caller.
        /// </summary>
        private InsERT.SuDokument PrzygotujDokument(PreDokument preDokument)
        {
            if (preDokument.TypDokumentu == null)
                throw new Exception("Nie podano typu dokumentu");
            ETypDokumentu_HandloMag typ = preDokument.TypDokumentu.Value;

            // The warehouse goes to the session before the document is created, as a new document
            // takes Sub.MagazynId; the duplicate checks read it afterwards. A symbol that does not
            // exist stops here rather than placing the document in another warehouse. With neither
            // a symbol nor a setting, the session's own warehouse is used, not the one the previous
            // document went to.
            int idMag = NormeTor.Ustawienia.MagazynId > 0 ? NormeTor.Ustawienia.MagazynId : MagazynSesji;
            if (!string.IsNullOrWhiteSpace(preDokument.Magazyn))
            {
                Magazyn mag = NormeTor.Magazyny().Where(m => m.Symbol.ToLower() == preDokument.Magazyn.ToLower()).FirstOrDefault();
                if (mag == null)
                    throw new Exception("Magazyn o symbolu " + preDokument.Magazyn + " nie istnieje w Subiekcie");
                idMag = mag.Id;
            }
            if (idMag > 0)
                Sub.MagazynId = idMag;

            InsERT.SuDokument dok = UtworzDokument(typ);
            if (dok == null)
                throw new Exception("Nieobsługiwany typ dokumentu: " + typ);

            try
            {
                if (typ == ETypDokumentu_HandloMag.MM)
                {
                    Magazyn magDo = NormeTor.Magazyny().Where(m => m.Symbol.ToLower() == (preDokument.MagazynDo ?? "").ToLower()).FirstOrDefault();
                    if (magDo == null)
                        throw new Exception("Magazyn docelowy o symbolu " + preDokument.MagazynDo + " nie istnieje w Subiekcie");
                    dok.MagazynOdbiorczyId = magDo.Id;
                }

                // As in Pobierz: internal documents and the plain receipt have no contractor.
                if (preDokument.Klient != null
                    && !TypyDokumentow_HandloMag.Wewnetrzne().Any(t => t.Typ == typ)
                    && typ != ETypDokumentu_HandloMag.PA)
                {
                    dok.KontrahentId = PodajKontrahenta(preDokument.Klient);
                }

                if (!string.IsNullOrEmpty(preDokument.NumerZewnetrzny))
                    dok.NumerOryginalny = preDokument.NumerZewnetrzny;

                // The subtitle is cut to 50 characters, as in DopiszPodTytul.
                if (!string.IsNullOrEmpty(preDokument.Podtytul))
                    dok.Podtytul = preDokument.Podtytul.Length > 50 ? preDokument.Podtytul.Substring(0, 50) : preDokument.Podtytul;

                // A category named on the document wins; an unknown name falls back to the setting.
                int idKat = NormeTor.Ustawienia.KategoriaDokId;
                if (!string.IsNullOrWhiteSpace(preDokument.Kategoria))
                {
                    KategoriaDokumentu kat = NormeTor.KategorieDokumentow().Where(k => k.Nazwa.ToLower() == preDokument.Kategoria.ToLower()).FirstOrDefault();
                    if (kat != null)
                        idKat = kat.ID;
                }
                if (idKat > 0)
                    dok.KategoriaId = idKat;

                if (preDokument.DataUtworzenia != default(DateTime))
                    dok.DataWystawienia = preDokument.DataUtworzenia;
                if (preDokument.DataDostawy.HasValue)
                    dok.DataZakonczeniaDostawy = preDokument.DataDostawy.Value;

                if (!string.IsNullOrEmpty(preDokument.Uwagi))
                    dok.Uwagi = preDokument.Uwagi;

                if (!string.IsNullOrWhiteSpace(preDokument.Waluta))
                {
                    dok.WalutaSymbol = preDokument.Waluta;
                    if (preDokument.WalutaKurs > 0)
                        dok.WalutaKurs = preDokument.WalutaKurs;
                }

                if (preDokument.PodzielonaPlatnosc)
                    dok.PodzielonaPlatnosc = true;
                if (preDokument.MetodaKasowa)
                    dok.MetodaKasowa = true;
                if (preDokument.RodzajTransakcjiVAT.HasValue)
                    UstawRodzajTransakcjiVAT(dok, preDokument.RodzajTransakcjiVAT.Value);
                if (!string.IsNullOrEmpty(preDokument.KodRodzajuTransakcji))
                    dok.TransakcjaKod = preDokument.KodRodzajuTransakcji;

                if (NormeTor.Ustawienia.IdRachunku > 0)
                    dok.RachunekBankowyId = NormeTor.Ustawienia.IdRachunku;

                // The order's default status. UstawStatus, run later by the caller, replaces it when
                // StatusZk is Rezerwuj or NieRezerwuj, so it holds with Zrealizowane.
                if (typ == ETypDokumentu_HandloMag.ZK && NormeTor.Ustawienia.RezerwujStanyZK)
                    dok.StatusDokumentu = InsERT.SubiektDokumentStatusEnum.gtaSubiektDokumentStatusZarezerwowany;
            }
            catch
            {
                try
                {
                    dok.Zamknij();
                }
                catch { }
                throw;
            }

            return dok;
        }
    }
}
