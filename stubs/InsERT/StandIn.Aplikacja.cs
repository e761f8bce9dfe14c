// Part of the ERP stand-in: stands in for the ERP's start object (GT), its helper object (Dodatki)
// and the running application (Subiekt) with its window, database connection and company data,
// over the stand-in's SQLite database (see BazaStandIn).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace InsERT
{
    /// <summary>
    /// Stands in for the start object: Serwer is the folder of the database files, Baza the database.
    /// </summary>
    [Guid("F8605331-7454-4A45-98DB-A69EBB3D2947")]
    public class GTStandIn : GT
    {
        public ProduktEnum Produkt { get; set; }

        public string Serwer { get; set; }

        public string Baza { get; set; }

        public string Uzytkownik { get; set; }

        public string UzytkownikHaslo { get; set; }

        public string Operator { get; set; }

        public string OperatorHaslo { get; set; }

        public AutentykacjaEnum Autentykacja { get; set; }

        public Aplikacja Uruchom(int TypDopasowania = 0, int TypUruchomienia = 0)
        {
            // Automatic mode: no server or database set, the defaults come from the environment.
            string serwer = string.IsNullOrEmpty(Serwer) ? Environment.GetEnvironmentVariable("NORMETOR_SERWER") : Serwer;
            string baza = string.IsNullOrEmpty(Baza) ? Environment.GetEnvironmentVariable("NORMETOR_BAZA") : Baza;
            if (string.IsNullOrEmpty(serwer) || string.IsNullOrEmpty(baza) || !System.IO.File.Exists(BazaStandIn.Plik(serwer, baza)))
                throw new COMException("Nie można otworzyć bazy danych '" + baza + "' na serwerze '" + serwer + "'. Baza nie istnieje lub nie jest bazą podmiotu.", unchecked((int)0x80004005));

            ADODB.Connection pol = new ADODB.Connection();
            pol.Open("Data Source=" + BazaStandIn.Plik(serwer, baza) + ";Pooling=False");
            try
            {
                if (!string.IsNullOrEmpty(Operator))
                {
                    var uzytkownik = Sql.Wiersze(pol, "SELECT uz_Haslo FROM pd_Uzytkownik WHERE uz_Identyfikator = @p0", Operator);
                    string haslo = uzytkownik.Count == 0 ? null : (string)uzytkownik[0]["uz_Haslo"];
                    if (uzytkownik.Count == 0 || (haslo ?? "") != (OperatorHaslo ?? ""))
                        throw new COMException("Nieprawidłowa nazwa operatora lub hasło.", unchecked((int)0x80004005));
                }
                return new SubiektStandIn(pol);
            }
            catch
            {
                pol.Close();
                throw;
            }
        }
    }

    /// <summary>
    /// Stands in for the helper object; Szyfruj only encodes the text (Base64 of its UTF-8 bytes).
    /// </summary>
    [Guid("E75FAF1E-827E-4971-A436-7921540C40DE")]
    public class DodatkiStandIn : Dodatki
    {
        public string Szyfruj(string tekst)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(tekst ?? ""));
        }
    }

    /// <summary>
    /// Stands in for the running application: one session on one database connection.
    /// </summary>
    public class SubiektStandIn : Subiekt
    {
        public ADODB.Connection Polaczenie;

        private TowaryManagerStandIn towary;
        private KontrahenciManagerStandIn kontrahenci;
        private SuDokumentyManagerStandIn dokumenty;

        public SubiektStandIn(ADODB.Connection polaczenie)
        {
            Polaczenie = polaczenie;
            Okno = new OknoStandIn();
            Baza = new BazaPolaczenieStandIn(this);
            DanePodmiotu = new DanePodmiotuStandIn(this);
            // The main warehouse is the session's warehouse until the caller picks another.
            object mag = Sql.Wartosc(polaczenie, "SELECT mag_Id FROM sl_Magazyn ORDER BY mag_Glowny DESC, mag_Id");
            MagazynId = mag == null ? 0 : Convert.ToInt32(mag);
        }

        public Okno Okno { get; private set; }

        public Baza Baza { get; private set; }

        public DanePodmiotu DanePodmiotu { get; private set; }

        public string PodmiotNazwa
        {
            get { return (string)Sql.Wartosc(Polaczenie, "SELECT adr_Nazwa FROM adr__Ewid WHERE adr_TypAdresu = 8"); }
        }

        public string Wersja
        {
            get { return (string)Sql.Wartosc(Polaczenie, "SELECT spar_Wartosc FROM standin_Parametr WHERE spar_Nazwa = @p0", "Wersja"); }
        }

        public int MagazynId { get; set; }

        public TowaryManager TowaryManager
        {
            get { return towary ?? (towary = new TowaryManagerStandIn(this)); }
        }

        public KontrahenciManager KontrahenciManager
        {
            get { return kontrahenci ?? (kontrahenci = new KontrahenciManagerStandIn(this)); }
        }

        public SuDokumentyManager SuDokumentyManager
        {
            get { return dokumenty ?? (dokumenty = new SuDokumentyManagerStandIn(this)); }
        }

        public void Zakoncz()
        {
            if (Polaczenie != null)
                Polaczenie.Close();
            Polaczenie = null;
        }
    }

    public class OknoStandIn : Okno
    {
        public bool Widoczne { get; set; }
    }

    public class BazaPolaczenieStandIn : Baza
    {
        private readonly SubiektStandIn sub;

        public BazaPolaczenieStandIn(SubiektStandIn sub)
        {
            this.sub = sub;
        }

        public ADODB.Connection Polaczenie
        {
            get { return sub.Polaczenie; }
        }
    }

    /// <summary>
    /// The company's data from its adr__Ewid row (type 8). No licence is ever reported.
    /// </summary>
    public class DanePodmiotuStandIn : DanePodmiotu
    {
        private readonly SubiektStandIn sub;

        public DanePodmiotuStandIn(SubiektStandIn sub)
        {
            this.sub = sub;
        }

        public string NIP
        {
            get { return (string)Sql.Wartosc(sub.Polaczenie, "SELECT adr_NIP FROM adr__Ewid WHERE adr_TypAdresu = 8"); }
        }

        public int LiczbaLicencji
        {
            get { return 0; }
        }

        public LicenseInfo this[int idx]
        {
            get { throw new COMException("Nieprawidłowy indeks licencji.", unchecked((int)0x80070057)); }
        }
    }

    /// <summary>
    /// Finds a loaded stand-in class by the CLSID the code asks COM for.
    /// </summary>
    public static class KlasyStandIn
    {
        public static Type WgClsid(Guid clsid)
        {
            foreach (Type t in typeof(GTStandIn).Assembly.GetTypes())
            {
                if (t.IsClass && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == clsid)
                    return t;
            }
            return null;
        }
    }
}
