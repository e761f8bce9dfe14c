/*
 * Help texts of the screens. The key is the name of a control or a fixed name given by the screen;
 * with a section, "section.key" is looked up first and then the section's general text.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace erpLinker
{
    /// <summary>
    /// Every overload ends in the four-argument PobierzPomoc, which alone reads Teksty and writes
    /// to the TextBlock; the shorter ones only choose the key and section.
    /// </summary>
    public static class WskazowkiPomoc
    {
        /// <summary>
        /// A section's general text sits under the bare section name, such as "Partnerzy", and its
        /// entries under "Section.key". The default comparer is case-sensitive, and a duplicate key
        /// in this initializer would make Add throw on the class's first use.
        /// </summary>
        private static readonly Dictionary<string, string> Teksty = new Dictionary<string, string>()
        {
            { "Start", "Zaloguj się do serwisu, połącz z serwerem SQL i uruchom Sferę. Gdy oba połączenia działają, synchronizacja rusza sama." },
            { "groupBoxInfo", "Wersja programu, najnowsza wersja dostępna do pobrania oraz wersja i rodzaj licencji podmiotu Subiekta GT." },
            { "groupBoxApi", "Kod partnera, login i hasło konta w serwisie erpLinker. Po zalogowaniu widać dane pakietu i link do panelu." },
            { "groupBoxPolaczenieZBaza", "Serwer SQL, na którym są bazy Subiekta GT. Przy autentykacji Windows użytkownik i hasło nie są potrzebne." },
            { "groupBoxPolaczenieErp", "Wybierz podmiot i operatora Subiekta GT, wpisz hasło operatora i uruchom Sferę." },
            { "Produkty.Synchronizacja", "Towary z Subiekta są wysyłane do serwisu co ustawiony czas, po 10 naraz, razem z cenami indywidualnymi odbiorców." },
            { "Kontrahenci.Synchronizacja", "Kontrahenci z Subiekta są wysyłani do serwisu co ustawiony czas, po 10 naraz." },
            { "Dokumenty.Synchronizacja", "Zamówienia od partnerów trafiają do Subiekta jako ZK, a faktury FS są wysyłane do odbiorców wraz ze statusami." },
            { "Towary_Synchronizacja", "Przebieg synchronizacji towarów. Przycisk \"Synchronizuj teraz\" uruchamia ją od razu." },
            { "Kontrahenci_Synchronizacja", "Przebieg synchronizacji kontrahentów." },
            { "Dokumenty_Synchronizacja", "Przebieg synchronizacji dokumentów. Przycisk \"Synchronizuj teraz\" uruchamia ją od razu." },
            { "tw_buttonWyczyscLogi", "Czyści listę komunikatów." },
            { "tw_buttonKopiujLogi", "Kopiuje wszystkie komunikaty do schowka." },
            { "tw_buttonWstrzymajWszystkie", "Zatrzymuje trwającą synchronizację po bieżącej partii." },
            { "Partnerzy", "Lista partnerów Twojego konta. Wybierz partnera, aby ustawić, co z nim synchronizować." },
            { "Partnerzy.groupBoxPartner", "NIP i token partnera. Token przekaż partnerowi, aby mógł połączyć swoje konto z Twoim." },
            { "Partnerzy.groupBoxCenyIndywidualne", "Ceny dla partnera: z wybranego cennika, z rabatem, z narzutem lub z narzutem do ceny kartotekowej." },
            { "Partnerzy.groupBoxDokumenty", "Magazyn, kategoria i status ZK zamówień od partnera oraz sposób rozpoznawania towarów." },
            { "Ustawienia", "Ustawienia synchronizacji. Zmiany obowiązują po kliknięciu \"Zapisz\"." },
            { "Ustawienia.groupBoxUstawieniaProd", "Co ile minut wysyłać towary, z jakich cenników, które towary oraz stany z których magazynów." },
            { "Ustawienia.groupBoxUstawieniaKh", "Co ile minut wysyłać kontrahentów." },
            { "Ustawienia.groupBoxUstawieniaDoc", "Co ile minut wymieniać dokumenty z partnerami." },
            { "Zamowienia", "Pobieranie zamówień ze sklepu do Subiekta i odsyłanie ich statusów." },
        };

        /// <summary>
        /// Passing "Start" as a key with no section finds the start page's entry directly.
        /// </summary>
        public static void PobierzPomoc(TextBlock pole)
        {
            PobierzPomoc(pole, "Start", null);
        }

        /// <summary>
        /// With no section, the key is looked up exactly as given, so "tw_buttonKopiujLogi" is
        /// found, while a null key falls back to "Start".
        /// </summary>
        public static void PobierzPomoc(TextBlock pole, string klucz)
        {
            PobierzPomoc(pole, klucz, null);
        }

        /// <summary>
        /// The key is the control's Name; a null or unnamed control gives the general text.
        /// </summary>
        public static void PobierzPomoc(TextBlock pole, Control kontrolka, string sekcja = null)
        {
            // An empty Name counts as null here, so an unnamed control gets the section's text, or
            // the start text when no section is given.
            PobierzPomoc(pole, string.IsNullOrEmpty(kontrolka?.Name) ? null : kontrolka.Name, sekcja);
        }

        /// <summary>
        /// An unknown key gives the section's general text; with no section and no key, the start
        /// page's text. Otherwise the text stays as it is.
        /// </summary>
        public static void PobierzPomoc(TextBlock pole, string klucz, string sekcja)
        {
            string tekst;
            // Examples: section "Ustawienia" gives "Ustawienia"; no section and a null key give
            // "Start"; no section and a key give null, so an unknown key then changes nothing.
            string ogolny = sekcja ?? (klucz == null ? "Start" : null);
            // The second lookup runs only when the first fails. Key "groupBoxDokumenty" in section
            // "Partnerzy" finds "Partnerzy.groupBoxDokumenty"; key "x" in "Ustawienia" misses and
            // gets "Ustawienia". A bare key is never tried once a section is given, and "Produkty"
            // has no general entry, so a miss there leaves the text as it is.
            if ((klucz != null && Teksty.TryGetValue(sekcja == null ? klucz : sekcja + "." + klucz, out tekst)) || (ogolny != null && Teksty.TryGetValue(ogolny, out tekst)))
            {
                // pole is used only when a text was found, so a null pole throws only then.
                pole.Text = tekst;
            }
        }
    }
}
