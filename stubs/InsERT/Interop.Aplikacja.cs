// Stand-in declarations of the ERP's COM automation interfaces (start, application, company data),
// written from NormeTor's calls: only the members the code uses. VARIANT members are dynamic.
namespace InsERT
{
    public interface _GTA
    {
    }

    public interface _Kolekcja
    {
    }

    public interface GT : _GT
    {
    }

    public interface Aplikacja
    {
    }

    public interface Subiekt : Aplikacja
    {
        Okno Okno { get; }

        Baza Baza { get; }

        DanePodmiotu DanePodmiotu { get; }

        string PodmiotNazwa { get; }

        string Wersja { get; }

        int MagazynId { get; set; }

        TowaryManager TowaryManager { get; }

        KontrahenciManager KontrahenciManager { get; }

        SuDokumentyManager SuDokumentyManager { get; }

        void Zakoncz();
    }

    public interface Baza
    {
        ADODB.Connection Polaczenie { get; }
    }

    public interface DanePodmiotu
    {
        string NIP { get; }

        int LiczbaLicencji { get; }

        // 1-based, as the callers loop 1..LiczbaLicencji.
        LicenseInfo this[int idx] { get; }
    }

    public interface Dodatki
    {
        string Szyfruj(string tekst);
    }

    // The code only passes these through to GT.Autentykacja; the numbers are the stand-in's own.
    public enum AutentykacjaEnum
    {
        gtaAutentykacjaWindows = 0,
        gtaAutentykacjaMieszana = 1,
    }
}
