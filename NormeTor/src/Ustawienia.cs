/*
 * Holds the settings that the sync routines read: how goods and customers are matched, what to do
 * with unmatched goods, order reservation and status, the target warehouse, document category and
 * account, price levels, and flags for goods, stock and transport. It is a plain object with
 * public fields and no logic, so each value is read as it stands when a routine uses it. Fields
 * left unset keep the initializers below. The three IDs start at -1, both price levels are built
 * with 1, matching starts at Symbol and NIP, and unmatched goods are added automatically. Every
 * bool flag starts false except Kontrahenci_DodawajAutomatycznie.
 */
using System.Runtime.CompilerServices;

namespace NormeTor
{
    /// <summary>
    /// Field initializers run for each new instance, so every object starts from these defaults and
    /// gets its own two PoziomCenowy objects rather than sharing one.
    /// </summary>
    public class Ustawienia
    {
        //SYNCHRONIZACJA PRODUKTÓW
        #region SYNCHRONIZACJA PRODUKTÓW

        /// <summary>
        /// Pole określa sposób rozpoznawania towaru na podstawie kodów symbol, nazwa lub EAN.
        /// </summary>
        public NormeTor.ERozpoznajTowarWg RozpoznajTwPo_GT = NormeTor.ERozpoznajTowarWg.Symbol;


        /// <summary>
        /// Pole określa sposób rozpoznawania kontrahenta na podstawie kodów NIP lub Akronim.
        /// </summary>
        public NormeTor.ERozpoznajKontrahentaWg RozpoznajKhPo_GT = NormeTor.ERozpoznajKontrahentaWg.NIP;

        /// <summary>
        /// Sposób postępowania, gdy towar nie został rozpoznany.
        /// </summary>
        public NormeTor.EGdyNieRozpoznanoTowaru GdyNieRozpoznanoTowaru = NormeTor.EGdyNieRozpoznanoTowaru.DodajAutomatycznie;


        /// <summary>
        /// Pole określa, czy rezerwować stany na zamówieniach od klientów.
        /// </summary>
        public bool RezerwujStanyZK;


        /// <summary>
        /// Pole określa status zamówienia od klienta.
        /// </summary>
        public NormeTor.EStatusZk StatusZk = NormeTor.EStatusZk.NieRezerwuj;

        /// <summary>
        /// Pole określa magazyn podczas wykonywania operacji.
        /// </summary>
        public int MagazynId = -1;

        /// <summary>
        /// Pole określa kategorię dokumentu podczas wykonywania operacji.
        /// </summary>
        public int KategoriaDokId = -1;

        /// <summary>
        /// Pole określa ID rachunku, na który przyjmuje się platnośc za dokument.
        /// </summary>
        public int IdRachunku = -1;

        /// <summary>
        /// Pole określa poziom cenowy sprzedaży.
        /// </summary>
        public NormeTor.PoziomCenowy PoziomCenSprzedazy = new PoziomCenowy(1);

        /// <summary>
        /// Pole okresla poziom cenowy zakupu.
        /// </summary>
        public NormeTor.PoziomCenowy PoziomCenZakupu = new PoziomCenowy(1);


        /// <summary>
        /// Unlike every other bool flag in this class, this one starts true, so a settings object
        /// that is never changed has it switched on.
        /// </summary>
        public bool Kontrahenci_DodawajAutomatycznie = true;
        #endregion

        // TOWARY
        #region Towary

        /// <summary>
        /// Pole określa, czy metoda w klasie TowaryHelper ma usuwać wszystkie cechy produktów, które zostaly przekazane.
        /// </summary>
        public bool Towary_UsunCechy;

        /// <summary>
        /// Pole określa, czy metoda w klasie TowaryHelper ma usuwać wszystkie kody kreskowe produktów, które zostaly przekazane.
        /// </summary>
        public bool Towary_UsunKodyKreskowe;


        /// <summary>
        /// Pole określa, czy metoda w klasie TowaryHelper mażna usuwać wszystkie zdjęcia z towarów.
        /// </summary>
        public bool Towary_UsunZdjecia;

        /// <summary>
        /// Pole określa, czy metoda w klasie TowaryHelper ma dodawac nowe zdjecia, jeśli nie istnieją, do towarów.
        /// </summary>
        public bool Towary_DodawajZdjecia;

        /// <summary>
        /// Separator określający, rozdzielenie Cechy i Wartośćci.
        /// </summary>
        public string Towary_SeparatorAtrybutow = ":";

        /// <summary>
        /// Separator określający, jak wartości cech w tekście są rozdzielane.
        /// </summary>
        public string Towary_SeparatorCech = ";";

        /// <summary>
        /// Maksymalna liczba zdjec dla towaru.
        /// </summary>
        public int Towary_ZDJECIA_MAX = 999;

        /// <summary>
        /// Pole określa, czy utworzony nowy Towar, ma na web widnieć jako "Nowość"
        /// </summary>
        public bool Towary_UstawZnacznikDoSklepu;

        /// <summary>
        /// Pole określa, czy przy synchronizacji towarów ignorować aktualizację pozostałych danych poza cenami.
        /// </summary>
        public bool Towary_AktualizujTylkoCeny;

        #endregion

        //STANY MAGAZYNOWE
        #region StanyMagazynowe

        /// <summary>
        /// Pole określa czy sprzedany stan przy synchronizacji należy pobarć z powodu rezerwacji na Zamówieniach klienta. Jeśli tak to taki sam stan sprzedajemy.
        /// </summary>
        public bool Stany_UwzgledniajRezerwacje;

        #endregion

        //TRANSPORT
        #region TRANSPORT

        public bool Transport_UmiescGdyZerowy;

        #endregion

    }
}
