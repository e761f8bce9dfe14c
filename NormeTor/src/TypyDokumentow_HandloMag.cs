/*
 * Enumerates the supported document types, each instance pairing a
 * PreEncjeERP.ETypDokumentu_HandloMag value with a display label and an integer Typ_GT code.
 * Sixteen static instances are built through the private constructor, and static methods return
 * them grouped into fresh lists: all of them, Handlowe, Magazynowe, and smaller subsets of those
 * two. ToString yields the label, so an instance can be shown directly wherever it is formatted as
 * text.
 */
namespace NormeTor
{
    using System.Collections.Generic;

    public sealed class TypyDokumentow_HandloMag
    {
        /// <summary>
        /// Typ_GT codes are not unique: FZ and RR share 1, PZ and PZv share 10, WZ and WZv share
        /// 11, PA and PAi share 21, so a Typ_GT value alone cannot pick out one instance.
        /// </summary>
        public static readonly TypyDokumentow_HandloMag FS
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.FS, "(FS) Faktura VAT Sprzedaży", 2);

        public static readonly TypyDokumentow_HandloMag PA
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.PA, "(PA) Paragon", 21);

        public static readonly TypyDokumentow_HandloMag PAi
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.PAi, "(PAi) Paragon imienny", 21);

        public static readonly TypyDokumentow_HandloMag ZK
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.ZK, "(ZK) Zamówienie od klienta", 16);

        public static readonly TypyDokumentow_HandloMag WZ
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.WZ, "(WZ) Wydanie zewnętrzne", 11);

        public static readonly TypyDokumentow_HandloMag WZv
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.WZv, "(WZv) Wydanie zewnętrzne z VAT",
                11);

        public static readonly TypyDokumentow_HandloMag PZ
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.PZ, "(PZ) Przyjęcie zewnętrzne", 10);

        public static readonly TypyDokumentow_HandloMag PZv
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.PZv, "(PZv) Przyjęcie zewnętrzne z VAT",
                10);

        public static readonly TypyDokumentow_HandloMag FZ
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.FZ, "(FZ) Faktura VAT Zakupu", 1);

        public static readonly TypyDokumentow_HandloMag PW
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.PW, "(PW) Przychód wewnętrzny", 12);

        public static readonly TypyDokumentow_HandloMag RW
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.RW, "(RW) Rozchód wewnętrzny", 13);

        public static readonly TypyDokumentow_HandloMag MM
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.MM, "(MM) Przesunięcie MM", 9);

        public static readonly TypyDokumentow_HandloMag FSk
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.FSk, "(FSk) Korekta Faktury Sprzedaży",
                6);

        public static readonly TypyDokumentow_HandloMag FZk
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.FZk, "(FZk) Korekta Faktury Zakupu", 5);

        public static readonly TypyDokumentow_HandloMag RR
            = new TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag.RR, "(RR) Faktura RR", 1);

        public static readonly TypyDokumentow_HandloMag ZD = new TypyDokumentow_HandloMag(
            PreEncjeERP.ETypDokumentu_HandloMag.ZD, "(ZD) Zlecenie Dostawy", 15);

        /// <summary>
        /// Called only by the static field initialisers, so every named instance has all three
        /// properties set when the type is first used.
        /// </summary>
        private TypyDokumentow_HandloMag(PreEncjeERP.ETypDokumentu_HandloMag typ, string nazwa, int typGT)
        {
            Typ = typ;
            Nazwa = nazwa;
            Typ_GT = typGT;
        }

        /// <summary>
        /// Leaves Typ at its zero default, Nazwa null and Typ_GT 0, so such an instance is none of
        /// the static ones by reference and its ToString returns null.
        /// </summary>
        public TypyDokumentow_HandloMag()
        {
        }

        public PreEncjeERP.ETypDokumentu_HandloMag Typ { get; set; }

        public string Nazwa { get; set; }

        public int Typ_GT { get; set; }

        public override string ToString()
        {
            return Nazwa;
        }

        /// <summary>
        /// Returns a new list of all sixteen instances: the seven from Handlowe in the same order,
        /// then the seven from Magazynowe, then FSk and FZk, which belong to no other group; this
        /// order differs from the field declaration order.
        /// </summary>
        public static List<TypyDokumentow_HandloMag> Wszystkie()
        {
            return new List<TypyDokumentow_HandloMag>
            {
                FS,
                PA,
                PAi,
                ZK,
                FZ,
                RR,
                ZD,
                WZ,
                WZv,
                PZ,
                PZv,
                PW,
                RW,
                MM,
                FSk,
                FZk
            };
        }

        /// <summary>
        /// ZK and ZD are in this group but in neither Sprzedazowe nor Zakupowe, and FSk and FZk are
        /// left out.
        /// </summary>
        public static List<TypyDokumentow_HandloMag> Handlowe()
        {
            return new List<TypyDokumentow_HandloMag>
            {
                FS,
                PA,
                PAi,
                ZK,
                FZ,
                RR,
                ZD
            };
        }

        /// <summary>
        /// Holds the WZ/WZv and PZ/PZv pairs followed by the three entries that Wewnetrzne also
        /// returns.
        /// </summary>
        public static List<TypyDokumentow_HandloMag> Magazynowe()
        {
            return new List<TypyDokumentow_HandloMag>
            {
                WZ,
                WZv,
                PZ,
                PZv,
                PW,
                RW,
                MM
            };
        }

        /// <summary>
        /// A subset of Magazynowe; like every method here it builds a new list per call, so callers
        /// may change the list freely, while the shared entries keep their public setters.
        /// </summary>
        public static List<TypyDokumentow_HandloMag> Wewnetrzne()
        {
            return new List<TypyDokumentow_HandloMag>
            {
                PW,
                RW,
                MM
            };
        }
        /// <summary>
        /// A subset of Handlowe holding FS, PA and PAi; FSk is not included.
        /// </summary>
        public static List<TypyDokumentow_HandloMag> Sprzedazowe()
        {
            return new List<TypyDokumentow_HandloMag>
            {
                FS,
                PA,
                PAi
            };
        }
        /// <summary>
        /// A subset of Handlowe holding FZ and RR, the two entries whose Typ_GT is 1; FZk is not
        /// included.
        /// </summary>
        public static List<TypyDokumentow_HandloMag> Zakupowe()
        {
            return new List<TypyDokumentow_HandloMag>
            {
                FZ,
                RR
            };
        }
    }
}
