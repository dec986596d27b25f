/*
 * Performs one blocking HTTP request with HttpWebRequest and returns the response body as a
 * string. The address is normalised and validated, then headers and an optional body are written,
 * and the reply is read in full. If the body is empty, the status description is returned instead.
 * No exceptions reach the caller: a WebException yields the server's error body or the exception
 * message, and any other exception yields its message. Success text and error text therefore come
 * back through the same string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace DrariDex.SystemyZewnetrzne
{
    public class HttpSender : IDisposable
    {
        /// <summary>
        /// Uwaga, metoda blokująca, nie zwalnia sterowania aż do uzyskania odpowiedzi od serwera
        /// </summary>
        public string WyslijZadanieDoSerweraIPobierzOdpowiedz(string AdresMetody, byte[] DaneDoWyslania,
            string RodzajWysylki, string MetodaWysylki, string Autentykacja, List<KeyValuePair<string, string>> DodatkoweNaglowki)
        {
            try
            {
                // This sets the process-wide ServicePointManager protocol list on every call, so
                // it affects every later connection in the process, not only this request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                if (string.IsNullOrEmpty(MetodaWysylki))
                {
                    MetodaWysylki = "POST";
                }
                if (string.IsNullOrEmpty(AdresMetody))
                {
                    return "Error - empty address";
                }
                if (!AdresMetody.ToUpperInvariant().Contains("HTTP"))
                {
                    AdresMetody = "http://" + AdresMetody;
                }
                if (!Uri.TryCreate(AdresMetody, UriKind.Absolute, out Uri AdresSerwera))
                {
                    return "Error in Address " + AdresMetody;
                }
                if (!(WebRequest.Create(AdresSerwera) is HttpWebRequest WWW))
                {
                    return string.Empty;
                }
                WWW.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                WWW.Method = MetodaWysylki;
                WWW.Accept = "application/json";
                // Both the wait for the response and each read or write on the request and
                // response streams are limited to 100 seconds.
                WWW.Timeout = 100 * 1000;
                WWW.ReadWriteTimeout = 100 * 1000;

                if (!string.IsNullOrEmpty(Autentykacja))
                {
                    WWW.Headers.Add("Authorization", Autentykacja);
                }

                if (!(DodatkoweNaglowki is null))
                {
                    foreach (var NG in DodatkoweNaglowki)
                    {
                        WWW.Headers.Add(NG.Key, NG.Value);
                    }
                }
                // Content-Type is set only for POST, defaulting to application/json. Other methods
                // that carry a body send it without a Content-Type set here.
                if (MetodaWysylki == "POST")
                {
                    if (string.IsNullOrEmpty(RodzajWysylki))
                    {
                        RodzajWysylki = "application/json";
                    }
                    WWW.ContentType = RodzajWysylki;
                }
                if (!(DaneDoWyslania is null))
                {
                    // A null or empty body writes nothing, so ContentLength is set only when bytes
                    // are actually sent.
                    if (DaneDoWyslania.Length > 0)
                    {
                        WWW.ContentLength = DaneDoWyslania.Length;
                        using (Stream wysylanie = WWW.GetRequestStream())
                        {
                            wysylanie.Write(DaneDoWyslania, 0, DaneDoWyslania.Length);
                        }
                    }
                }
                string O = string.Empty;
                using (WebResponse odpowiedz = WWW.GetResponse())
                {
                    if (!(odpowiedz is HttpWebResponse OT))
                    {
                        return string.Empty;
                    }
                    string SD = OT.StatusDescription;
                    using (Stream srw = OT.GetResponseStream())
                    {
                        if (null == srw)
                        {
                            return string.Empty;
                        }
                        using (StreamReader sch = new StreamReader(srw))
                        {
                            O = sch.ReadToEnd();
                        }
                    }

                    // An empty body falls back to the status description, for example "OK" for a
                    // 200 reply with no content.
                    if (O.Length == 0)
                        O = SD;
                }
                return O;
            }
            catch (WebException We)
            {
                HttpWebResponse httpResponse = null;
                string O = string.Empty;
                try
                {
                    // Non-success HTTP statuses arrive here as a WebException, and the server's
                    // error body is read when one is present. Any failure while reading it is
                    // ignored, so the exception message can still be returned.
                    httpResponse = We.Response as HttpWebResponse;
                    if (!(null == httpResponse))
                    {
                        using (Stream srw = httpResponse.GetResponseStream())
                        {
                            if (null != srw)
                                using (StreamReader sch = new StreamReader(srw))
                                    O = sch.ReadToEnd();
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The error response is closed whether or not its body could be read, which
                    // releases its connection.
                    if (!(null == httpResponse))
                    {
                        httpResponse.Close();
                    }
                }
                if (!string.IsNullOrEmpty(O))
                    return (O);
                return We.Message;
            }
            catch (Exception E)
            {
                return E.Message;
            }
        }

        public void Dispose()
        {
        }
    }
}
