/*
 * Sends a closed bill to a remote sales API and records the result in the database. The
 * constructor takes the server address and API key from the authorization settings, and
 * pipe-separated key=value parameters can override both. SendToSOFTCOM first looks up the
 * transponder named by Opaska to get its uuid. It then builds a sale from the bill rows returned
 * by komendy, posts it as JSON and, if the reply has a positive document_id, stores the outcome
 * through ZamknijPoAutoryzacji. Any step that fails is logged and makes the method return false.
 * WyslijDoSerweraSoftCom sends each request through HttpSender with the key header attached.
 */
using TelraLia;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace DrariDex.SystemyZewnetrzne
{
    public class WysylkaSOFTCOM : IDisposable
    {
        public SposobAutoryzacjiTransakcjiFull _transactionAuthMethod;
        string _IpTerminalaPolcard;
        /// <summary>
        /// Disposes the KomendySQL instance and clears every field. A failure while disposing
        /// komendy is logged, not rethrown. After this call the object cannot send again, because
        /// komendy is null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                komendy?.Dispose();
            }
            catch (System.Exception E)
            {
                Logowanie.Get.ZapiszDoLogu("WysylkaSOFTCOM.Dispose - błąd podczas zwalniania zasobów komendy.\n" + E.Message);
            }
            komendy = null;
            Serwer = null;
            Token = null;
            _transactionAuthMethod = null;
            _IpTerminalaPolcard = null;
            DSecret = null;
            System.GC.SuppressFinalize(this);
        }
        KomendySQL komendy = new KomendySQL();
        string Serwer = string.Empty, Token = string.Empty;
        /// <summary>
        /// Extra headers sent with every request. The list holds the X-API-Key header when a token
        /// is known and stays empty otherwise.
        /// </summary>
        List<KeyValuePair<string, string>> DSecret = new List<KeyValuePair<string, string>>();
        public WysylkaSOFTCOM(TelraLia.SposobAutoryzacjiTransakcjiFull transactionAuthMethod, string IpTerminalaPolcard)
        {
            _transactionAuthMethod = transactionAuthMethod;
            _IpTerminalaPolcard = IpTerminalaPolcard;
            if (_transactionAuthMethod != null)
            {
                // SAS_Parametry takes priority; _IpTerminalaPolcard is parsed only when
                // SAS_Parametry is null or empty.
                string Parametry = !string.IsNullOrEmpty(_transactionAuthMethod.SAS_Parametry) ? _transactionAuthMethod.SAS_Parametry : _IpTerminalaPolcard;
                string[] Para = string.IsNullOrEmpty(Parametry) ? new string[0] : Parametry.Split('|');
                // SAU_Serwer and SAU_DodatkoweParametry are the defaults, and matching entries in
                // the parameter string below replace them.
                Serwer = _transactionAuthMethod.SAU_Serwer; Token = _transactionAuthMethod.SAU_DodatkoweParametry;
                foreach (var ParaPos in Para)
                {
                    if (!string.IsNullOrEmpty(ParaPos))
                    {
                        try
                        {
                            // Splitting with a limit of 2 keeps any later '=' inside the value.
                            // Example: "Serwer=host/api?x=1|KEY=abc" sets Serwer to "host/api?x=1"
                            // and Token to "abc". Keys are trimmed and compared in upper case.
                            // Entries without '=' or with an unknown key are ignored.
                            var ParaPosKlucz = ParaPos.Split(new char[] { '=' }, 2);
                            if (ParaPosKlucz.Length > 1)
                            {
                                switch (ParaPosKlucz[0].ToUpper().Trim())
                                {
                                    case "SERWER":
                                    case "SERVER":
                                        Serwer = ParaPosKlucz[1].Trim();
                                        break;

                                    case "APIKEY":
                                    case "X-API-KEY":
                                    case "KEY":
                                    case "TOKEN":
                                    case "KLUCZ":
                                        Token = ParaPosKlucz[1].Trim();
                                        break;
                                }
                            }
                        }
                        catch (System.Exception E)
                        {
                            Logowanie.Get.ZapiszDoLogu(
                                $"WyslijDoSerweraSoftCom - błąd parsowania parametru konfiguracji SOFTCOM: {ParaPos}\n{E.Message}");
                        }
                    }
                }
                // The header is added only when the final token is non-empty. Without a token,
                // WyslijDoSerweraSoftCom makes no request at all.
                if (!string.IsNullOrEmpty(Token))
                {
                    DSecret.Add(new KeyValuePair<string, string>("X-API-Key", Token));
                }
            }
            else
            {
                Logowanie.Get.ZapiszDoLogu("Brak danych o sposobie autoryzacji");
            }
        }
        public bool SendToSOFTCOM(string Opaska, long DSRID, byte FPLID, int TZRID, int oprId, int staId)
        {
            string kontekst = $"SendToSOFTCOM: Opaska={Opaska}, DSRID={DSRID}";
            try
            {
                string UUIDtransp = string.Empty, JSONTransp = string.Empty, URLWysylki = string.Empty;

                #region WyszukanieTransponder
                try
                {
                    // The reply is deserialized even when it is error text from HttpSender or the
                    // missing-token message. Such text either fails to deserialize or yields no
                    // uuid, and either way the method returns false.
                    JSONTransp = WyslijDoSerweraSoftCom("transponder/" + Opaska, "GET", null, out URLWysylki);
                }
                catch (System.Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst } - błąd komunikacji przy pobieraniu transpondera z SOFTCOM.\n{E.Message}");
                    return false;
                }
                try
                {
                    SoftComTransponder KartaTrans = JsonConvert.DeserializeObject<SoftComTransponder>(JSONTransp);
                    if (KartaTrans == null)
                    {
                        Logowanie.Get.ZapiszDoLogu(
                            $"{kontekst } - SoftCOM Transponder null (brak danych transpondera).\n{URLWysylki} \n{JSONTransp}\n");
                        return false;
                    }
                    UUIDtransp = KartaTrans.uuid;
                }
                catch (Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst } - błąd deserializacji danych transpondera SOFTCOM.\n{URLWysylki} \n{JSONTransp}\n{E.Message}");
                    return false;
                }

                if(string.IsNullOrEmpty(UUIDtransp))
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst } - SoftCOM Transponder empty (brak uuid w odpowiedzi transpondera).\n{URLWysylki} \n{JSONTransp}"
                        );
                    return false;
                }
                #endregion

                #region WyslanieRachunku
                // Each bill row becomes one sale item. total_amount is the sum of the already
                // rounded line totals, not a rounding of the raw sum.
                SoftComSale WysylaneDane = new SoftComSale();
                WysylaneDane.sale_items = new List<SoftComSaleItem>();
                int NumerV = 0;
                try
                {
                    // The bill number is fetched first because it forms the sale description
                    // "RACH:" followed by that number.
                    NumerV = komendy.NumerRachunkuZID(DSRID);
                }
                catch (Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu($"{kontekst} - błąd pobierania numeru rachunku z bazy (NumerRachunkuZID).\n{E.Message}");
                    return false;
                }

                DataSet DSRachunku = null;
                try
                {
                    DSRachunku = komendy.RachunekHotelGate24(DSRID);
                }
                catch (Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst} - błąd pobierania danych rachunku z bazy (RachunekHotelGate24).\n{E.Message}");
                    return false;
                }

                // The using block disposes the DataSet even on the early returns below. A null
                // DSRachunku is accepted by using and is caught by the check that follows.
                using (DSRachunku)
                {
                    if (DSRachunku == null || DSRachunku.Tables.Count == 0 || DSRachunku.Tables[0].Rows.Count == 0)
                    {
                        Logowanie.Get.ZapiszDoLogu(
                            $"{kontekst } - SoftCOM pobranie danych rachunku: brak danych w DataSet.");
                        return false;
                    }

                    WysylaneDane.transponder_uuid = UUIDtransp;
                    WysylaneDane.description = "RACH:" + NumerV;

                    decimal SumaR = 0;

                    foreach (DataRow D in DSRachunku.Tables[0].Rows)
                    {
                        try
                        {
                            // Null or unconvertible cells become 0 or an empty string through
                            // WalkaZNullami. A column missing from the table throws, which ends
                            // the method with false.
                            long DSLID = WalkaZNullami.Long2Long(D["DSLID"]);
                            string Kat = WalkaZNullami.String2String(D["KategoriaHotelowa"]);
                            int NumVat = WalkaZNullami.Int2Int(D["NumerStawkiVAT"]);
                            decimal ProcentVat = WalkaZNullami.Decimal2Decimal(D["ProcentVAT"]);
                            decimal Ilosc = WalkaZNullami.Decimal2Decimal(D["Ilosc"]);
                            decimal Cena = WalkaZNullami.Decimal2Decimal(D["Cena"]);
                            int ARTID = WalkaZNullami.Int2Int(D["ARTID"]);
                            string Nazwa = WalkaZNullami.String2String(D["Nazwa"]);
                            SoftComSaleItem SSI = new SoftComSaleItem();
                            SSI.external_id = ARTID.ToString();
                            SSI.name = Nazwa;
                            SSI.description = Nazwa;
                            // F0 formats the VAT percentage with no decimal places, so 23.00
                            // becomes "23".
                            SSI.vat_rate = ProcentVat.ToString("F0");
                            SSI.unit = "por.";
                            SSI.price = Cena;
                            SSI.quantity = Ilosc;
                            // Example: price 3.50 and quantity 3 give 10.50. That product is
                            // rounded by ZaokraglijKwote before being stored and added to SumaR.
                            SSI.total = ZaokraglanieLiczb.ZaokraglijKwote(SSI.price * SSI.quantity);
                            SumaR += SSI.total;
                            WysylaneDane.sale_items.Add(SSI);
                        }
                        catch (System.Exception E)
                        {
                            Logowanie.Get.ZapiszDoLogu(
                                $"{kontekst} - błąd przetwarzania pozycji rachunku dla SOFTCOM.\n{E.Message}");
                            return false;
                        }
                    }

                    WysylaneDane.total_amount = SumaR;
                }


                string JSON = string.Empty;
                try
                {
                    JSON = JsonConvert.SerializeObject(WysylaneDane);
                }
                catch (Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst} - błąd serializacji obiektu sprzedaży do JSON.\n{E.Message}");
                    return false;
                }

                // The JSON is sent as UTF-8 bytes, and HttpSender sets ContentLength from this
                // array's length rather than the character count.
                byte[] WysBajty = System.Text.Encoding.UTF8.GetBytes(JSON);
                string UrlWyslane = string.Empty, JSONSprzedazy = string.Empty;

                try
                {
                    JSONSprzedazy = WyslijDoSerweraSoftCom("sale", "POST", WysBajty, out UrlWyslane);
                }
                catch (Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst} - błąd komunikacji przy wysyłaniu sprzedaży do SOFTCOM.\n{E.Message}");
                    return false;
                }

                SoftComSaleAnswer OdpSprzedazy = null;
                try
                {
                    OdpSprzedazy = JsonConvert.DeserializeObject<SoftComSaleAnswer>(JSONSprzedazy);
                    if (OdpSprzedazy == null)
                    {
                        Logowanie.Get.ZapiszDoLogu(
                            $"{kontekst} - SoftCOM sale null (brak danych odpowiedzi po wysłaniu sprzedaży).\n{UrlWyslane}\n{JSONSprzedazy}");
                        return false;
                    }
                }
                catch (Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst} - błąd deserializacji odpowiedzi SOFTCOM po wysłaniu sprzedaży.\n{UrlWyslane}\n{JSONSprzedazy} \n{E.Message}");
                    return false;
                }

                if (OdpSprzedazy is null)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst} - SoftCOM sale null (sprawdzenie końcowe).\n{UrlWyslane}\n{JSONSprzedazy}");
                    return false;
                }
                // A document_id of zero or less counts as a rejected sale even though the reply
                // parsed.
                if (OdpSprzedazy.document_id <= 0)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"{kontekst} - SoftCOM sale: wartość document_id <= 0.\n{UrlWyslane}\n{JSONSprzedazy}");
                    return false;
                }

                #endregion
                // Example: uuid "u1", document_id 57 and document_number "F/57" are stored as
                // "u1|57|F/57".
                string OPis = $"{UUIDtransp}|{OdpSprzedazy.document_id}|{OdpSprzedazy.document_number}";
                bool Wynik = false;

                try
                {
                    // An exception here and a false return are handled alike: both are logged and
                    // make the method return false. The remote sale has already been accepted by
                    // this point.
                    Wynik = komendy.ZamknijPoAutoryzacji(DSRID, OPis, FPLID, TZRID, oprId, staId);
                }
                catch (Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu($"{kontekst} - błąd wywołania ZamknijPoAutoryzacji (zapis autoryzacji w bazie).\n{E.Message}");
                    Wynik = false;
                }
                if (Wynik == false)
                {
                    Logowanie.Get.ZapiszDoLogu($"{kontekst} - błąd zapisywania autoryzacji do bazy danych. OpisAut={OPis}");
                }
                else
                {
                    Logowanie.Get.ZapiszDoLogu($"{kontekst} - zapisano poprawnie transakcję SOFTCOM. OpisAut={OPis}");
                }
                return Wynik;
            }
            catch (System.Exception E)
            {
                Logowanie.Get.ZapiszDoLogu($"{kontekst} - nieoczekiwany błąd globalny w SendToSOFTCOM.\n{E.Message}");
                return false;
            }
        }

        /// <summary>
        /// SOFTCOM
        /// </summary>
        string WyslijDoSerweraSoftCom(string Komenda, string Metoda, byte[] Dane, out string url)
        {
            url = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(Metoda))
                {
                    Metoda = "GET";
                }

                url = (Serwer ?? string.Empty).TrimEnd('/') + $"/{Komenda}";

                // With no token, no request is made and a fixed message is returned. Callers then
                // fail at deserialization, as with any other non-JSON reply.
                if (string.IsNullOrEmpty(Token))
                {
                    Logowanie.Get.ZapiszDoLogu(
                            $"WyslijDoSerweraSoftCom - brak tokena do autoryzacji w systemie SOFTCOM. URL: {url}");
                    return "BRAK TOKENA DO AUTORYZACJI W SYSTEMIE SOFTCOM";
                }

                try
                {
                    using (HttpSender H = new HttpSender())
                    {
                        // Authorization is passed empty, so the X-API-Key header in DSecret is the
                        // only credential sent. The content type is always application/json.
                        return H.WyslijZadanieDoSerweraIPobierzOdpowiedz(url, Dane, "application/json",
                            Metoda, string.Empty, DSecret);
                    }
                }
                catch (System.Exception E)
                {
                    Logowanie.Get.ZapiszDoLogu(
                        $"WyslijDoSerweraSoftCom - błąd wysyłania żądania HTTP do SOFTCOM. URL: {url}\n{E.Message}");
                    return string.Empty;
                }
            }
            catch (Exception E)
            {
                Logowanie.Get.ZapiszDoLogu(
                    $"WyslijDoSerweraSoftCom - nieoczekiwany błąd globalny. Komenda: {Komenda}\n{E.Message}");
                url = string.Empty;
                return string.Empty;
            }
        }

    }
}
