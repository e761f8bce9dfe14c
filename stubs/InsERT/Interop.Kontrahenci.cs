// Stand-in declarations of the ERP's COM automation interfaces for customers, written from
// NormeTor's calls: only the members the code uses. VARIANT members are dynamic.
namespace InsERT
{
    public interface KontrahenciManager
    {
        bool Istnieje(dynamic Id);

        bool IstniejeWg(string Wartosc, KontrahentParamWyszukEnum Parametr);

        // Id is a symbol or a kh_Id.
        Kontrahent Wczytaj(dynamic Id);

        Kontrahent WczytajKontrahentaWg(string Wartosc, KontrahentParamWyszukEnum Parametr);

        Kontrahent DodajKontrahenta();
    }

    public interface Kontrahent
    {
        // DBNull until a new card is saved.
        dynamic Identyfikator { get; }

        string Symbol { get; set; }

        string Nazwa { get; set; }

        string NazwaPelna { get; set; }

        bool Osoba { get; set; }

        string OsobaImie { get; set; }

        string OsobaNazwisko { get; set; }

        string NIP { get; set; }

        bool PodatnikVatUE { get; set; }

        string REGON { get; set; }

        string Email { get; set; }

        dynamic Uwagi { get; set; }

        dynamic Ulica { get; set; }

        dynamic NrDomu { get; set; }

        dynamic NrLokalu { get; set; }

        dynamic KodPocztowy { get; set; }

        dynamic Miejscowosc { get; set; }

        dynamic Panstwo { get; set; }

        dynamic Wojewodztwo { get; set; }

        bool AdresDostawy { get; set; }

        string AdrDostNazwa { get; set; }

        dynamic AdrDostUlica { get; set; }

        dynamic AdrDostNrDomu { get; set; }

        dynamic AdrDostNrLokalu { get; set; }

        dynamic AdrDostKodPocztowy { get; set; }

        dynamic AdrDostMiejscowosc { get; set; }

        dynamic AdrDostPanstwo { get; set; }

        dynamic AdrDostWojewodztwo { get; set; }

        bool CrmAdresKorespondencyjny { get; set; }

        string CrmNazwa { get; set; }

        dynamic CrmUlica { get; set; }

        dynamic CrmNrDomu { get; set; }

        dynamic CrmNrLokalu { get; set; }

        dynamic CrmKodPocztowy { get; set; }

        dynamic CrmMiejscowosc { get; set; }

        dynamic CrmPanstwo { get; set; }

        dynamic CrmWojewodztwo { get; set; }

        bool CrmZgodaMarketing { get; set; }

        bool CrmZgodaEmail { get; set; }

        bool CrmZgodaOsobowe { get; set; }

        dynamic GrupaId { get; set; }

        dynamic BranzaId { get; set; }

        dynamic DomyslnaWaluta { get; set; }

        // Codes of the VAT transaction kind, or DBNull.
        dynamic DomyslnaTransVATSprzedaz { get; set; }

        dynamic DomyslnaTransVATSprzedazFW { get; set; }

        dynamic DomyslnaTransVATZakup { get; set; }

        dynamic DomyslnaTransVATZakupFW { get; set; }

        dynamic RabatPrzySprzedazyId { get; set; }

        int PoziomCenPrzySprzedazyId { get; set; }

        bool KredytKupiecki { get; set; }

        decimal KredytKupieckiProcent { get; set; }

        dynamic KredytKupieckiTerminId { get; set; }

        int KredytMaksLiczbaDniSpoznienia { get; set; }

        decimal KredytMaksWartoscDokumentu { get; set; }

        int KredytMaksLiczbaDokumentow { get; set; }

        decimal KredytMaksWartosc { get; set; }

        decimal GotowkaProcent { get; set; }

        decimal KartaPlatniczaProcent { get; set; }

        decimal KredytRatalnyProcent { get; set; }

        decimal PrzelewProcent { get; set; }

        dynamic Pole1 { get; set; }

        dynamic Pole2 { get; set; }

        dynamic Pole3 { get; set; }

        dynamic Pole4 { get; set; }

        dynamic Pole5 { get; set; }

        dynamic Pole6 { get; set; }

        dynamic Pole7 { get; set; }

        dynamic Pole8 { get; set; }

        KhTelefony Telefony { get; }

        KhRachunki Rachunki { get; }

        KhCechy Cechy { get; }

        void Zapisz();

        void Zamknij();
    }

    // The collections below are 1-based, as the callers loop 1..Liczba.
    public interface KhTelefony : _Kolekcja
    {
        int Liczba { get; }

        KhTelefon this[int idx] { get; }

        KhTelefon Dodaj(string Numer);

        System.Collections.IEnumerator GetEnumerator();
    }

    public interface KhTelefon
    {
        string Numer { get; }

        bool Podstawowy { get; }

        TelefonTypEnum Typ { get; }
    }

    public interface KhRachunki : _Kolekcja
    {
        KhRachunek Dodaj(string Numer);

        System.Collections.IEnumerator GetEnumerator();
    }

    public interface KhRachunek
    {
        string Numer { get; }

        string Bank { get; set; }

        bool Podstawowy { get; set; }
    }

    public interface KhCechy : _Kolekcja
    {
        int Liczba { get; }

        KhCecha this[int idx] { get; }

        // Id = sl_CechaKh.ckh_Id.
        KhCecha Dodaj(int Id);

        System.Collections.IEnumerator GetEnumerator();
    }

    public interface KhCecha
    {
        dynamic Id { get; }
    }

    // Only the mobile kind is named by the code; the number is the stand-in's own (0 = any other).
    public enum TelefonTypEnum
    {
        gtaTelefonTypKomorkowy = 1,
    }
}
