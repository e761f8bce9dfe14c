/*
 * Turns each manager call into one synchronous HTTP request. Wyslij builds it on the base address
 * fixed in the constructor, adds the partner code and Basic credentials only when a login was
 * given, and sends the body as JSON. It then reads the whole reply as UTF-8 text and either
 * deserializes it into T or throws with the reply's Message field. All instances share one
 * HttpClient, so account data travels only in per-request headers.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace erpLinkerApiConn
{
    /// <summary>
    /// JSON over HTTP to the service at protocol + address (the program's ApiProtocol + ApiAddress),
    /// routes under "/api/". Each request carries the partner code and, as basic credentials, the
    /// login and password. A refused call throws an Exception with the service's message.
    /// </summary>
    internal class Polaczenie
    {
        private static readonly HttpClient Klient = new HttpClient();

        private readonly string adres;
        private readonly string kod;
        private readonly string daneLogowania;

        internal Polaczenie(string protokol, string adresSerwisu, string kod, string login, string haslo)
        {
            adres = protokol + (adresSerwisu ?? "").TrimEnd('/') + "/api/";
            this.kod = kod;
            // With a null login, daneLogowania stays null and neither header is sent, as for the
            // version-check connection built with nulls.
            if (login != null)
            {
                daneLogowania = Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + haslo));
            }
        }

        internal T Wyslij<T>(HttpMethod metoda, string sciezka, object dane = null)
        {
            using (HttpRequestMessage zadanie = new HttpRequestMessage(metoda, adres + sciezka))
            {
                if (daneLogowania != null)
                {
                    zadanie.Headers.Add("X-Partner-Code", kod ?? "");
                    zadanie.Headers.Add("Authorization", "Basic " + daneLogowania);
                }
                if (dane != null)
                {
                    zadanie.Content = new StringContent(JsonConvert.SerializeObject(dane), Encoding.UTF8, "application/json");
                }
                using (HttpResponseMessage odpowiedz = Klient.Send(zadanie))
                using (StreamReader czytnik = new StreamReader(odpowiedz.Content.ReadAsStream(), Encoding.UTF8))
                {
                    string tresc = czytnik.ReadToEnd();
                    if (!odpowiedz.IsSuccessStatusCode)
                    {
                        // A reply that is not a JSON object, or has no Message, falls back to text
                        // such as "Serwis odpowiedział: 401 Unauthorized".
                        throw new Exception(Komunikat(tresc) ?? ("Serwis odpowiedział: " + (int)odpowiedz.StatusCode + " " + odpowiedz.ReasonPhrase));
                    }
                    return JsonConvert.DeserializeObject<T>(tresc);
                }
            }
        }

        private static string Komunikat(string tresc)
        {
            try
            {
                return (string)JObject.Parse(tresc)["Message"];
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
