// Stand-in declarations of the ERP's COM automation interfaces for documents, written from
// NormeTor's calls: only the members the code uses. VARIANT members are dynamic.
using System;

namespace InsERT
{
    public interface SuDokumentyManager
    {
        bool Istnieje(int Id);

        SuDokument Wczytaj(int Id);

        SuDokument DodajFS();

        SuDokument DodajKFS();

        SuDokument DodajFZ();

        SuDokument DodajKFZ();

        SuDokument DodajMM();

        SuDokument DodajPA();

        SuDokument DodajPAi();

        SuDokument DodajPW();

        SuDokument DodajPZ();

        SuDokument DodajPZv();

        SuDokument DodajRW();

        SuDokument DodajWZ();

        SuDokument DodajWZv();

        SuDokument DodajZK();

        SuDokument DodajZD();

        SuDokument DodajRR();
    }

    public interface SuDokument
    {
        dynamic Identyfikator { get; }

        // The Typ_GT codes of TypyDokumentow_HandloMag; Typ 1 with Podtyp 1 is RR.
        int Typ { get; }

        int Podtyp { get; }

        int Numer { get; set; }

        string NumerPelny { get; }

        string NumerOryginalny { get; set; }

        string Podtytul { get; set; }

        DateTime DataWystawienia { get; set; }

        dynamic DataZakonczeniaDostawy { get; set; }

        dynamic KategoriaId { get; set; }

        dynamic KontrahentId { get; set; }

        dynamic AdresDostawyId { get; set; }

        int MagazynNadawczyId { get; }

        int MagazynOdbiorczyId { get; set; }

        bool PodzielonaPlatnosc { get; set; }

        bool MetodaKasowa { get; set; }

        // Takes DokVatTransakcjaVATEnum members and plain codes alike; reads back as the code.
        dynamic TransakcjaRodzajOperacjiVat { get; set; }

        dynamic TransakcjaKod { get; set; }

        string FlagaNazwa { get; set; }

        string Uwagi { get; set; }

        string WalutaSymbol { get; set; }

        decimal WalutaKurs { get; set; }

        decimal WartoscNetto { get; }

        decimal WartoscBrutto { get; }

        decimal KwotaDoZaplaty { get; }

        dynamic PlatnoscGotowkaKwota { get; set; }

        dynamic PlatnoscPrzelewKwota { get; set; }

        dynamic PlatnoscKartaKwota { get; set; }

        dynamic PlatnoscKredytKwota { get; set; }

        dynamic PlatnoscRatyKwota { get; set; }

        // sl_FormaPlatnosci.fp_Id, or DBNull.
        dynamic PlatnoscKartaId { get; set; }

        dynamic PlatnoscKredytId { get; set; }

        dynamic PlatnoscRatyId { get; set; }

        dynamic PlatnoscKredytTermin { get; set; }

        // rb__RachBankowy.rb_Id of the company's account the payment goes to, or DBNull.
        dynamic RachunekBankowyId { get; set; }

        int PoziomCenyId { get; set; }

        bool LiczonyOdCenBrutto { get; set; }

        bool AutoPrzeliczanie { get; set; }

        decimal RabatProcent { get; set; }

        SubiektDokumentStatusEnum StatusDokumentu { get; set; }

        SuPozycje Pozycje { get; }

        void Przelicz();

        void NadajRabatDoWartosci(decimal Wartosc);

        void Zapisz();

        void Zamknij();

        void Usun(bool Potwierdzenie);
    }

    // Elements are SuPozycja, or SuPozycjaKorekty on a correction.
    public interface SuPozycje : _Kolekcja
    {
        int Liczba { get; }

        SuPozycja this[int idx] { get; }

        // Id = tw_Id.
        SuPozycja Dodaj(int Id);

        SuPozycja DodajUslugeJednorazowa();

        void PrzeliczWedlugRabatu();

        System.Collections.IEnumerator GetEnumerator();
    }

    public interface SuPozycja
    {
        dynamic TowarId { get; }

        string TowarSymbol { get; }

        string TowarNazwa { get; }

        string UslJednNazwa { get; set; }

        decimal IloscJm { get; set; }

        string Jm { get; set; }

        int VatId { get; set; }

        decimal VatProcent { get; }

        decimal CenaNettoPrzedRabatem { get; set; }

        decimal CenaBruttoPrzedRabatem { get; set; }

        decimal CenaNettoPoRabacie { get; set; }

        decimal CenaBruttoPoRabacie { get; set; }

        decimal WartoscNettoPrzedRabatem { get; set; }

        decimal WartoscBruttoPrzedRabatem { get; set; }

        dynamic WartoscNettoPoRabacie { get; set; }

        dynamic WartoscBruttoPoRabacie { get; set; }

        decimal RabatProcent { get; set; }

        dynamic KodDostawy { get; set; }

        dynamic Opis { get; set; }
    }

    // Read-only here; the same member types as SuPozycja, so one class can serve both.
    public interface SuPozycjaKorekty
    {
        dynamic TowarId { get; }

        decimal IloscJm { get; }

        decimal VatProcent { get; }

        decimal CenaNettoPrzedRabatem { get; }

        decimal CenaBruttoPrzedRabatem { get; }

        decimal CenaNettoPoRabacie { get; }

        decimal CenaBruttoPoRabacie { get; }

        decimal WartoscNettoPrzedRabatem { get; }

        decimal WartoscBruttoPrzedRabatem { get; }

        dynamic WartoscNettoPoRabacie { get; }

        dynamic WartoscBruttoPoRabacie { get; }

        decimal RabatProcent { get; }

        dynamic KodDostawy { get; }

        dynamic Opis { get; }
    }

    // The code names these two only; the numbers are the stand-in's own. Neither is 8, the
    // dok_Status that the code's SQL leaves out when it looks for open orders.
    public enum SubiektDokumentStatusEnum
    {
        gtaSubiektDokumentStatusZarezerwowany = 1,
        gtaSubiektDokumentStatusBezRezerwacji = 2,
    }

    // Numbers as the code's own setter and reader of the VAT transaction kind need them to
    // round-trip (DokumentyHelper.UstawRodzajTransakcjiVAT / PobierzRodzajTransakcjiVAT).
    public enum DokVatTransakcjaVATEnum
    {
        gtaDokVatTransZakupKrajowy = 0,
        gtaDokVatTransImportTowarowSpozaUE = 1,
        gtaDokVatTransWewnatrzwspolNabycieTowarow = 2,
        gtaDokVatTransTransakcjaTrojstronnaNabycie = 3,
        gtaDokVatTransImportUslug = 4,
        gtaDokVatTransOdwrotneObciazenie = 6,
        gtaDokVatTransSprzedazPozaTerytoriumKraju = 12,
    }
}
