/*
 * Keeps the user's settings (one UstawieniaUzytkownika object) and loads and saves it as JSON in
 * %AppData%\erpLinker\ustawienia.json. A missing file leaves the defaults in place.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace erpLinker
{
    public static class UIManager
    {
        public static UstawieniaUzytkownika Ustawienia = new UstawieniaUzytkownika();

        private static readonly string Plik = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "erpLinker", "ustawienia.json");

        public static void Wczytaj()
        {
            if (File.Exists(Plik))
            {
                Ustawienia = JsonConvert.DeserializeObject<UstawieniaUzytkownika>(File.ReadAllText(Plik)) ?? new UstawieniaUzytkownika();
            }
        }

        public static void Zapisz()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Plik));
            File.WriteAllText(Plik, JsonConvert.SerializeObject(Ustawienia, Formatting.Indented));
        }
    }
}
