/*
 * Sends one HTTP request outside Refit on a new HttpClient and returns the response body as text.
 * It blocks the calling thread until the reply arrives, and a call over 20 seconds ends in an
 * exception instead. The method name comes from Rodzaj.ToString(), so GET gives "GET".
 */
using System;
using System.Net.Http;
using System.Text;

namespace ZenvaTix
{
    public enum EnumRodzajKomunikacji
    {
        GET
    }

    /// <summary>Zapytanie HTTP wprost do serwera (z pominięciem IApiInterface), np. test adresu w ustawieniach.</summary>
    public class KomunikacjaBackend
    {
        /// <summary>Wysyła zapytanie i zwraca treść odpowiedzi; CzyAutoryzacja - z nagłówkami Authorization i UserID.</summary>
        public string WyslijZadanieDoSerweraIPobierzOdpowiedz(string Adres, string Dane, EnumRodzajKomunikacji Rodzaj, bool CzyAutoryzacja)
        {
            using (var http = new HttpClient())
            {
                http.Timeout = TimeSpan.FromSeconds(20);
                var zadanie = new HttpRequestMessage(new HttpMethod(Rodzaj.ToString()), Adres);
                if (CzyAutoryzacja)
                {
                    zadanie.Headers.Add("Authorization", Stale.ApiKey);
                    zadanie.Headers.Add("UserID", Stale.Operator.OPR_ID.ToString());
                }
                if (Dane != null)
                {
                    zadanie.Content = new StringContent(Dane, Encoding.UTF8, "application/json");
                }
                using (var odpowiedz = http.SendAsync(zadanie).GetAwaiter().GetResult())
                {
                    // The body is returned whatever the status code, so an error page comes back
                    // as ordinary text.
                    return odpowiedz.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
        }
    }
}
