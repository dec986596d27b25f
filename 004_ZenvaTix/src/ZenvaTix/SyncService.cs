using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using TelraLia;

namespace ZenvaTix
{
    /// <summary>
    /// Service for synchronization with server
    /// </summary>
    [Service(Exported = true, Name = "pl.zaltaren.zenvatix.SyncService")]
    public class SyncService : Service
    {
        // Kanał powiadomień
        internal const string CHANNEL_ID = "zaltaren_notification_channel";

        // Sterowanie wątkiem
        private CancellationTokenSource _cts;
        /// <summary>
        /// Worker state. _isRunning stops a repeated OnStartCommand from starting a second loop
        /// over the same queue.
        /// </summary>
        private Task _workerTask;
        private bool _isRunning;

        /// <summary>
        /// Both start as true. A first cycle that is online and on the main station raises no
        /// status change. Any other first state runs the change block (full sync, notice,
        /// broadcast).
        /// </summary>
        private bool onlineOld = true;
        private bool glowneOld = true;

        public override IBinder OnBind(Intent intent)
        {
            // The service is only started, never bound.
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            try
            {
                if (_isRunning)
                {
                    // Repeated start requests return here while the worker runs. Sticky asks the
                    // system to restart the service if it is killed.
                    return StartCommandResult.Sticky;
                }

                _isRunning = true;
                _cts = new CancellationTokenSource();

                // Passing the token to Task.Run means a cancel before scheduling keeps the loop
                // from ever starting.
                _workerTask = Task.Run(() => WorkerLoop(_cts.Token), _cts.Token);
            }
            catch (Exception ex)
            {
                // Logging is guarded too, so nothing escapes OnStartCommand.
                try { Log.Error(this.GetType().FullName, $"OnStartCommand error: {ex}"); } catch { }
            }

            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            try
            {
                // Cancel ends the loop at its next token check or Delay. The worker then calls
                // StopSelf.
                _cts?.Cancel();
            }
            catch { }
            // The flag is cleared here as well as at the end of the loop, so a later start is
            // never refused after destroy.
            _isRunning = false;
            base.OnDestroy();
        }

        // Pętla roboczej synchronizacji w tle
        private async Task WorkerLoop(CancellationToken token)
        {
            // Runs until cancelled. It drains the local order queue to the server while online and
            // tracks online and main-station changes. MinValue makes the first online cycle fetch
            // the price list at once.
            DateTime dataOstatniegoCennika = DateTime.MinValue;
            bool czyCosRobilem = false;
            bool czyRozkazBlednieWykonano = false;

            int biezacyOperator = 0;
            // When the shift id changes, stale queued orders are purged once per change.
            long staraZmiana = Stale.IDZmiany;

            // Consecutive failure count per queued order Id. An entry is removed when that order
            // is next handled without failure.
            Dictionary<int, int> rozkazyBledne = new Dictionary<int, int>();

            // Cached and re-read only when the operator Id changes.
            IApiInterface api = RestApi.Api;

            try
            {
                // Runs once before the loop. A failure is only logged and the loop still starts.
                Stale.LiteDB.UstawRozkazID();
                Stale.LiteDB.WywalStareRozkazy();
            }
            catch (Exception ex)
            {
                Log.Error(this.GetType().FullName, $"Init: {ex.Message}");
            }

            // Pętla główna tła
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // When offline mode may not be used, the loop only idles every 2 s. No queue
                    // work and no status-change handling happen.
                    if (!Stale.CzyMoznaUzywacTrybuOffline)
                    {
                        await Task.Delay(2000, token);
                        continue;
                    }

                    // Taken once per cycle. Every interval and TTL check below uses this same
                    // instant.
                    DateTime now = DateTime.Now;

                    czyCosRobilem = false;

                    if (staraZmiana != Stale.IDZmiany)
                    {
                        try
                        {
                            Stale.LiteDB.WywalStareRozkazy();
                            staraZmiana = Stale.IDZmiany;
                        }
                        catch (Exception ex)
                        {
                            Log.Error(this.GetType().FullName, $"WywalStareRozkazy: {ex.Message}");
                        }
                    }

                    // RestApi.Api is re-read whenever the operator Id changes. Between changes the
                    // cached instance is reused.
                    if (Stale.Operator.OPR_ID != biezacyOperator)
                    {
                        api = RestApi.Api;
                        biezacyOperator = Stale.Operator.OPR_ID;
                    }

                    // Stałe info: główne stanowisko (raz na cykl)
                    bool glowne = false;
                    // If this call fails, glowne stays false. Compared with glowneOld, that counts
                    // as a status change.
                    try
                    {
                        glowne = await RestApi.CzyGlowneStanowisko().ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(this.GetType().FullName, $"CzyGlowneStanowisko: {ex.Message}");
                    }

                    // Czyszczenie listaZaplaconych: rachunki zapłacone ponad 60 s temu (DSR_ID -> czas zapłaty)
                    try
                    {
                        if (Stale.listaZaplaconych != null && Stale.listaZaplaconych.Count > 0)
                        {
                            // Keys are collected first and removed after the loop, so the
                            // collection is not changed during enumeration.
                            List<long> keysToRemove = null;
                            foreach (var kv in Stale.listaZaplaconych)
                            {
                                if (token.IsCancellationRequested) break;
                                // Strictly over 60 s: an entry paid 60 s ago stays, one paid 61 s
                                // ago is removed.
                                if ((now - kv.Value).TotalSeconds > 60) // 60s TTL
                                {
                                    if (keysToRemove == null) keysToRemove = new List<long>();
                                    keysToRemove.Add(kv.Key);
                                }
                            }
                            if (keysToRemove != null)
                            {
                                for (int i = 0; i < keysToRemove.Count; i++)
                                    Stale.listaZaplaconych.Remove(keysToRemove[i]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(this.GetType().FullName, $"Czyszczenie listaZaplaconych: {ex.Message}");
                    }

                    Rachunek obRach = null;

                    // SYNCHRONIZACJA (tylko online)
                    if (Stale.CzyPracaOnline)
                    {
                        // AKTUALIZACJA BIEZACEJ ZMIANY
                        try
                        {
                            long tempLong = await RestApi.CzyOtwartaZmiana().ConfigureAwait(false);
                            // Results of -2 and below are ignored. -1, 0 and positive values all
                            // replace the stored shift id.
                            if (tempLong > -2) Stale.IDZmiany = tempLong;
                        }
                        catch (Exception ex)
                        {
                            Log.Warn(this.GetType().FullName, $"CzyOtwartaZmiana: {ex.Message}");
                        }

                        // CENNIK DLA STANOWISKA (co ~60s)
                        if ((now - dataOstatniegoCennika).TotalSeconds > 60)
                        {
                            try
                            {
                                int tempInt = await api.CennikDlaStanowiska().ConfigureAwait(false);
                                // A non-positive result keeps the previous price list id. The
                                // timestamp below still moves on, so the next request comes about
                                // 60 s later. Only an exception retries on the next cycle.
                                if (tempInt > 0) Stale.CENIDStanowiska = tempInt;
                                dataOstatniegoCennika = now;
                            }
                            catch (Exception ex)
                            {
                                Log.Warn(this.GetType().FullName, $"CennikDlaStanowiska: {ex.Message}");
                            }
                        }

                        // ODSWIEZENIE GARMAZERKI (co ~20s)
                        if ((now - Stale.DataOstatniegoOdswiezeniaGarmazerki).TotalSeconds > 20)
                        {
                            try
                            {
                                Stale.AktualizujGarmaz();
                                czyCosRobilem = true;
                            }
                            catch (Exception ex)
                            {
                                Log.Warn(this.GetType().FullName, $"AktualizujGarmaz: {ex.Message}");
                            }
                        }

                        // WIADOMOSCI Z SERWERA
                        try
                        {
                            // New messages are fetched only when nothing is waiting to be shown.
                            // Otherwise the UI event is raised again every online cycle until the
                            // list is emptied.
                            if (Stale.WiadomosciDoPokazania.Count == 0)
                            {
                                var wiadomosci = await api.Wiadomosci().ConfigureAwait(false);

                                if (wiadomosci != null && wiadomosci.Count > 0)
                                {
                                    czyCosRobilem = true;
                                    for (int i = 0; i < wiadomosci.Count; i++)
                                    {
                                        if (token.IsCancellationRequested) break;

                                        Wiadomosc w = wiadomosci[i];

                                        try
                                        {
                                            // Each message is marked read on the server before it
                                            // is queued locally. A failure here is logged and the
                                            // message is still shown.
                                            await RestApi.OdczytajWiadomosci(w.WIA_ID).ConfigureAwait(false);
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"OdczytajWiadomosci: {ex.Message}");
                                        }

                                        // Added under a lock on the list itself. Other code
                                        // touching it must lock the same object.
                                        lock (Stale.WiadomosciDoPokazania)
                                        {
                                            Stale.WiadomosciDoPokazania.Add(w.WIA_Tresc);
                                        }
                                    }

                                    // Powiadom UI tylko gdy coś dodano
                                    Stale.WywolajZdarzenieMaszWiadomosci();
                                }
                            }
                            else
                            {
                                Stale.WywolajZdarzenieMaszWiadomosci();
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Warn(this.GetType().FullName, $"Wiadomosci: {ex.Message}");
                        }

                        // ROZKAZY Z BIEZACEJ KOLEJKI
                        try
                        {
                            // Orders are handled in the order Rozkazy() returns them. A failed
                            // order does not stop the later ones. It stays queued and is retried
                            // next cycle.
                            var biezaceRozkazy = Stale.LiteDB.Rozkazy();

                            for (int i = 0; i < biezaceRozkazy.Count; i++)
                            {
                                if (token.IsCancellationRequested) break;
                                // Going offline mid-batch leaves the remaining orders queued
                                // untouched.
                                if (!Stale.CzyPracaOnline) break; // przerwij przetwarzanie serii przy utracie online

                                var rozkaz = biezaceRozkazy[i];

                                // Reset per order. Only a flagged failure bumps the counter below.
                                czyRozkazBlednieWykonano = false;
                                czyCosRobilem = true;

                                long tempLong = 0;
                                obRach = null;

                                // An order is deleted only after a positive server result, or in
                                // the drop cases below. Any other outcome leaves it queued for the
                                // next online cycle. Each inner break leaves the switch only, not
                                // the for loop.
                                switch (rozkaz.POB_Polecenie)
                                {
                                    // POZYCJE (Dodanie/Wydanie/Zmiana)
                                    case EnumRodzajOperacji.DodaniePozycji:
                                    case EnumRodzajOperacji.WydaniePozycji:
                                    case EnumRodzajOperacji.ZmianaPozycjiNaWydrukowana:
                                    case EnumRodzajOperacji.ZmianaIlosci:
                                    case EnumRodzajOperacji.DodanieOpisu:
                                    case EnumRodzajOperacji.RabatDoLinijki:
                                    case EnumRodzajOperacji.ZmienKolejnoscSerwowania:
                                        try
                                        {
                                            // Temporary negative ids are replaced with mapped
                                            // server ids. The payload is re-serialized only when
                                            // something was actually replaced.
                                            Linijka ob = Newtonsoft.Json.JsonConvert.DeserializeObject<Linijka>(rozkaz.POB_Dane);

                                            // Przekodowanie UIDów (jeśli dostępne)
                                            bool jestuid = NormalizujLinijkeIDs(ob);

                                            if (jestuid)
                                            {
                                                rozkaz.POB_Dane = Newtonsoft.Json.JsonConvert.SerializeObject(ob);
                                            }

                                            // If DSL_ID is still not positive (no mapping yet),
                                            // the order is neither sent nor counted as failed. It
                                            // stays queued until its line gets a server id.
                                            if (ob.DSL_ID > 0)
                                            {
                                                // Wysłanie rozkazu
                                                tempLong = await api.WyslijRozkaz(rozkaz).ConfigureAwait(false);

                                                if (tempLong > 0)
                                                {
                                                    Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                    break;
                                                }
                                                else
                                                {
                                                    czyRozkazBlednieWykonano = true;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"Linijka op: {ex.Message}");
                                            czyRozkazBlednieWykonano = true;
                                        }
                                        break;

                                    // OTWARCIE RACHUNKU
                                    case EnumRodzajOperacji.OtwarcieNowegoRachunku:
                                        try
                                        {
                                            // The send happens first. The payload's DSR_ID is the
                                            // temporary id that the server id is mapped from.
                                            tempLong = await api.WyslijRozkaz(rozkaz).ConfigureAwait(false);
                                            obRach = Newtonsoft.Json.JsonConvert.DeserializeObject<Rachunek>(rozkaz.POB_Dane);
                                            long oldID = obRach.DSR_ID;

                                            if (tempLong > 0)
                                            {
                                                // aktualizacja aktywnego Rachunek jeśli to ten
                                                if (Stale.Rachunek != null && Stale.Rachunek.DSR_ID == oldID)
                                                {
                                                    Stale.Rachunek.DSR_ID = tempLong;
                                                }

                                                // zapisz przekodowanie
                                                Stale.DodajPrzekodowanieDSRID(oldID, tempLong);

                                                Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                break;
                                            }
                                            else
                                            {
                                                czyRozkazBlednieWykonano = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"OtwarcieNowegoRachunku: {ex.Message}");
                                            czyRozkazBlednieWykonano = true;
                                        }
                                        break;

                                    // ZMIANA STOLIKA, WYJŚCIE, ZAMKNIĘCIE
                                    case EnumRodzajOperacji.ZmianaStolika:
                                    case EnumRodzajOperacji.WyjscieZRachunku:
                                    case EnumRodzajOperacji.Zamkniecie:
                                        try
                                        {
                                            obRach = Newtonsoft.Json.JsonConvert.DeserializeObject<Rachunek>(rozkaz.POB_Dane);
                                            // A temporary bill id (0 or below) is swapped for its
                                            // mapped id before sending.
                                            if (obRach.DSR_ID <= 0)
                                            {
                                                obRach.DSR_ID = Stale.PobierzNowyDSR(obRach.DSR_ID);
                                                rozkaz.POB_Dane = Newtonsoft.Json.JsonConvert.SerializeObject(obRach);
                                            }

                                            tempLong = await api.WyslijRozkaz(rozkaz).ConfigureAwait(false);

                                            if (tempLong > 0)
                                            {
                                                Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                break;
                                            }
                                            else
                                            {
                                                // Jeśli Zamknięcie - sprawdź listę rachunków
                                                if (rozkaz.POB_Polecenie == EnumRodzajOperacji.Zamkniecie)
                                                {
                                                    bool jestEdytowanyRachunek = false;
                                                    for (int x = 0; x < Stale.ListaRachunkow.Count; x++)
                                                    {
                                                        if (Stale.ListaRachunkow[x].DSR_ID == obRach.DSR_ID)
                                                        {
                                                            jestEdytowanyRachunek = true;
                                                            break;
                                                        }
                                                    }

                                                    if (!jestEdytowanyRachunek)
                                                    {
                                                        // Jeśli rachunek nie jest w listE -> usuń rozkaz aby nie blokował
                                                        Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        czyRozkazBlednieWykonano = true;
                                                    }
                                                }
                                                else
                                                {
                                                    czyRozkazBlednieWykonano = true;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"Zamkniecie/Zmiana/Wyjscie: {ex.Message}");
                                            czyRozkazBlednieWykonano = true;
                                        }
                                        break;

                                    // WYDRUK RACHUNKU WSTĘPNEGO
                                    case EnumRodzajOperacji.WydrukRachunkuWstepnego:
                                    // Both commands carry a bare number in POB_Dane, and negatives
                                    // are mapped as bill ids. A payload that does not parse is
                                    // neither sent nor counted as failed, and it stays queued.
                                    case EnumRodzajOperacji.OdczytajWiadomosc:
                                        try
                                        {
                                            if (long.TryParse(rozkaz.POB_Dane, out tempLong))
                                            {
                                                if (tempLong < 0)
                                                {
                                                    tempLong = Stale.PobierzNowyDSR(tempLong);
                                                    rozkaz.POB_Dane = tempLong.ToString().Trim();
                                                }

                                                tempLong = await api.WyslijRozkaz(rozkaz).ConfigureAwait(false);

                                                if (tempLong > 0)
                                                {
                                                    Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                    break;
                                                }
                                                else
                                                {
                                                    czyRozkazBlednieWykonano = true;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"WydrukRachunkuWstepnego: {ex.Message}");
                                            czyRozkazBlednieWykonano = true;
                                        }
                                        break;

                                    // STORNO CALOŚCI
                                    case EnumRodzajOperacji.StornoCalosci:
                                        try
                                        {
                                            if (long.TryParse(rozkaz.POB_Dane, out tempLong))
                                            {
                                                if (tempLong < 0)
                                                {
                                                    tempLong = Stale.PobierzNowyDSR(tempLong);
                                                    rozkaz.POB_Dane = tempLong.ToString().Trim();
                                                }

                                                // A separate variable keeps tempLong as the bill id
                                                // for the list check below.
                                                long wynikStorna = await api.WyslijRozkaz(rozkaz).ConfigureAwait(false);

                                                if (wynikStorna > 0)
                                                {
                                                    Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Jeżeli rachunek nie jest na liście edytowanych
                                                    bool jestEdytowanyRachunek = false;
                                                    for (int x = 0; x < Stale.ListaRachunkow.Count; x++)
                                                    {
                                                        if (Stale.ListaRachunkow[x].DSR_ID == tempLong)
                                                        {
                                                            jestEdytowanyRachunek = true;
                                                            break;
                                                        }
                                                    }

                                                    // As with a close: a failed storno of a bill no
                                                    // longer listed is dropped, a listed one is retried.
                                                    if (!jestEdytowanyRachunek)
                                                    {
                                                        Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        czyRozkazBlednieWykonano = true;
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"StornoCalosci: {ex.Message}");
                                            czyRozkazBlednieWykonano = true;
                                        }
                                        break;

                                    // DODANIE POZYCJI (Serializacja)
                                    case EnumRodzajOperacji.DodaniePozycjiSerializacja:
                                        try
                                        {
                                            Linijka lin = Newtonsoft.Json.JsonConvert.DeserializeObject<Linijka>(rozkaz.POB_Dane);

                                            // Jeśli istnieje włąśnie dodane (niewysłane) storno dla tej pozycji -> skasuj oba
                                            var powiazanyRozkaz = ZnajdzPowiazaneStorno(biezaceRozkazy, lin);
                                            if (powiazanyRozkaz != null)
                                            {
                                                Stale.LiteDB.DeleteRozkaz(new List<int> { rozkaz.Id, powiazanyRozkaz.Id });
                                                break;
                                            }

                                            // Przekodowanie nowego rachunku DSR
                                            if (lin.DSL_DSRID <= 0)
                                            {
                                                lin.DSL_DSRID = Stale.PobierzNowyDSR(lin.DSL_DSRID);
                                                rozkaz.POB_Dane = Newtonsoft.Json.JsonConvert.SerializeObject(lin);
                                            }

                                            // A line that already has a positive DSL_ID is treated
                                            // as known to the server. Its order is deleted without
                                            // sending.
                                            long wynikDodawania = lin.DSL_ID;

                                            // Przekodowanie nowej pozycji (DSL_ID)
                                            if (lin.DSL_ID <= 0)
                                            {
                                                wynikDodawania = await api.WyslijRozkaz(rozkaz).ConfigureAwait(false);
                                            }
                                            else
                                            {
                                                wynikDodawania = lin.DSL_ID;
                                            }

                                            if (wynikDodawania > 0)
                                            {
                                                Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                if (lin.DSL_ID <= 0)
                                                {
                                                    // Dodaj przekodowanie
                                                    Stale.DodajPrzekodowanieDSLID(lin.DSL_ID, wynikDodawania);
                                                }
                                                break;
                                            }
                                            else
                                            {
                                                // Results below -9990 (e.g. -9991) delete the order.
                                                // Results from -9990 to 0 count as failure and are
                                                // retried.
                                                if (wynikDodawania < -9990)
                                                {
                                                    Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                    break;
                                                }
                                                czyRozkazBlednieWykonano = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"DodaniePozycji: {ex.Message}");
                                            czyRozkazBlednieWykonano = true;
                                        }
                                        break;

                                    // STORNO POZYCJI (tech)
                                    case EnumRodzajOperacji.StornoPozycji:
                                        try
                                        {
                                            if (long.TryParse(rozkaz.POB_Dane, out tempLong))
                                            {
                                                if (tempLong < 0)
                                                {
                                                    // Maps through the line-id table, unlike the
                                                    // whole-bill storno, which maps through the bill-id
                                                    // table.
                                                    tempLong = Stale.PobierzNowyDSL(tempLong);
                                                    rozkaz.POB_Dane = tempLong.ToString().Trim();
                                                }

                                                tempLong = await api.WyslijRozkaz(rozkaz).ConfigureAwait(false);
                                                if (tempLong > 0)
                                                {
                                                    Stale.LiteDB.DeleteRozkaz(rozkaz.Id);
                                                    break;
                                                }
                                                else
                                                {
                                                    czyRozkazBlednieWykonano = true;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Warn(this.GetType().FullName, $"StornoPozycji: {ex.Message}");
                                            czyRozkazBlednieWykonano = true;
                                        }
                                        break;


                                    // An unknown command stays queued and is not counted as
                                    // failed. It still marks the cycle as busy, so the short pause
                                    // applies.
                                    default:
                                        break;
                                }

                                try
                                {
                                    // Counts per order Id across cycles, because failed orders
                                    // stay in the queue.
                                    if (czyRozkazBlednieWykonano)
                                    {
                                        int value;
                                        if (rozkazyBledne.TryGetValue(rozkaz.Id, out value))
                                        {
                                            value++;
                                            rozkazyBledne[rozkaz.Id] = value;
                                        }
                                        else
                                        {
                                            rozkazyBledne.Add(rozkaz.Id, 1);
                                        }
                                    }
                                    else
                                    {
                                        if (rozkazyBledne.ContainsKey(rozkaz.Id)) rozkazyBledne.Remove(rozkaz.Id);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.Warn(this.GetType().FullName, $"Licznik błędów: {ex.Message}");
                                }

                                // Zwalnianie ew. zasobów
                                obRach = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(this.GetType().FullName, $"Obsługa kolejki: {ex.Message}");
                        }
                    }

                    // ZMIANA STANU ONLINE/OFFLINE
                    try
                    {
                        // Runs on any change of online state or the main-station flag, including
                        // changes that happen while offline.
                        if ((onlineOld != Stale.CzyPracaOnline) || (glowneOld != glowne))
                        {
                            onlineOld = Stale.CzyPracaOnline;
                            glowneOld = glowne;

                            // A full reload needs both online state and a logged-in operator
                            // (OPR_ID > 0).
                            if (Stale.CzyPracaOnline && Stale.Operator.OPR_ID > 0)
                            {
                                try
                                {
                                    // Full sync
                                    Stale.ListaRachunkow = await api.ListaRachunkow().ConfigureAwait(false);

                                    for (int i = 0; i < Stale.ListaRachunkow.Count; i++)
                                    {
                                        Rachunek obTemp = Stale.ListaRachunkow[i];
                                        obRach = obTemp;
                                        // One request per bill to attach its lines. A failure
                                        // stops the reload, and the remaining bills are left
                                        // without fetched lines.
                                        obRach.Linijki = await api.LinijkiRachunku(obTemp.DSR_ID).ConfigureAwait(false);
                                        obRach = null;
                                    }

                                    Stale.ZajeteStoliki = await api.ZajeteStoliki().ConfigureAwait(false);
                                }
                                catch (Exception ex)
                                {
                                    Log.Warn(this.GetType().FullName, $"Full sync: {ex.Message}");
                                }
                            }

                            if (!Stale.CzyPracaOnline)
                            {
                                try
                                {
                                    NotificationCompat.Builder notification =
                                        new NotificationCompat.Builder(this, CHANNEL_ID)
                                        .SetContentTitle("OFFLINE")
                                        .SetContentText("Zmienił się status połączenia: OFFLINE")
                                        .SetVibrate(new long[] { 1000, 1000, 1000, 1000, 1000 })
                                        .SetSmallIcon(Resource.Mipmap.IcPersoXWhiteExc);

                                    var n = notification.Build();
                                    // domyslny dźwięk powiadomienia
                                    n.Sound = Android.Media.RingtoneManager.GetDefaultUri(Android.Media.RingtoneType.Notification);
                                    var manager = GetSystemService(Context.NotificationService) as NotificationManager;
                                    // The fixed id 0 makes each new OFFLINE notice replace the
                                    // previous one.
                                    manager?.Notify(0, n);
                                }
                                catch (Exception ex)
                                {
                                    Log.Warn(this.GetType().FullName, $"Notification: {ex.Message}");
                                }
                            }

                            // Rozgłoś nowy status
                            try
                            {
                                // Receivers depend on this action name and the MESSAGE (online
                                // flag) and GLOWNE (main station) extras. Change them together.
                                Intent intent2 = new Intent("pl.zaltaren.s4mobilex.ONLINE");
                                intent2.PutExtra("MESSAGE", Stale.CzyPracaOnline);
                                intent2.PutExtra("GLOWNE", glowne);
                                SendBroadcast(intent2);
                            }
                            catch (Exception ex)
                            {
                                Log.Warn(this.GetType().FullName, $"Broadcast: {ex.Message}");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warn(this.GetType().FullName, $"Status change: {ex.Message}");
                    }

                    // PAUZA pętli
                    try
                    {
                        // Busy cycles pause 500 ms and idle ones 2.5 s. A cancel during the pause
                        // ends the loop.
                        if (!czyCosRobilem)
                        {
                            await Task.Delay(2500, token);
                        }
                        else
                        {
                            await Task.Delay(500, token);
                        }
                    }
                    catch (TaskCanceledException) { break; }
                }
                catch (System.OperationCanceledException)
                {
                    // Cancellation from any awaited call ends the loop. Other exceptions below are
                    // logged and the loop goes on.
                    break;
                }
                catch (Android.OS.OperationCanceledException)
                {
                    break;
                }
                catch (Refit.ApiException ex)
                {
                    try
                    {
                        // Jak dostapny dluzszy tekst w odpowiedzi...
                        if (ex.HasContent) Log.Error(this.GetType().FullName, ex.Content); else Log.Error(this.GetType().FullName, ex.Message);
                    }
                    catch { }
                }
                catch (Exception ex)
                {
                    try { Log.Error(this.GetType().FullName, ex.Message); } catch { }
                }
            }

            try
            {
                // The service stops itself once the loop ends, whatever the reason.
                StopSelf();
            }
            catch { }
            _isRunning = false;
        }

        /// <summary>
        /// Replaces temporary ids with mapped server ids. Returns true only if at least one id
        /// changed. A DSL_ID of 0 is looked up, but a DSL_DSRID of 0 is left alone. On an exception
        /// it returns what was changed up to that point.
        /// </summary>
        private static bool NormalizujLinijkeIDs(Linijka ob)
        {
            bool jestuid = false;
            try
            {
                if (ob == null) return false;
                if (ob.DSL_ID <= 0)
                {
                    long newID = Stale.PobierzNowyDSL(ob.DSL_ID);
                    if (newID != ob.DSL_ID) { ob.DSL_ID = newID; jestuid = true; }
                }
                if (ob.DSL_DSRID < 0)
                {
                    long newID = Stale.PobierzNowyDSR(ob.DSL_DSRID);
                    if (newID != ob.DSL_DSRID) { ob.DSL_DSRID = newID; jestuid = true; }
                }
            }
            catch { }
            return jestuid;
        }

        /// <summary>
        /// Finds a queued StornoPozycji whose payload equals the line's negative temporary id. For
        /// example, line -5 matches storno "-5". Lines with id 0 or above never match. The first
        /// match is returned.
        /// </summary>
        private static Rozkaz ZnajdzPowiazaneStorno(List<Rozkaz> rozkazy, Linijka lin)
        {
            if (rozkazy == null || lin == null) return null;
            try
            {
                if (lin.DSL_ID < 0)
                {
                    for (int j = 0; j < rozkazy.Count; j++)
                    {
                        var rk = rozkazy[j];
                        if (rk.POB_Polecenie == EnumRodzajOperacji.StornoPozycji)
                        {
                            if (long.TryParse(rk.POB_Dane, out var lngPozycja))
                            {
                                if (lngPozycja == lin.DSL_ID) return rk;
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }
    }
}
