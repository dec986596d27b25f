/*
 * Runs as an Android started service whose background loop repeatedly pulls reference data from
 * RestApi into static members of Stale and then announces the outcome by broadcast. Each pass
 * checks connectivity and compares the server version string with WersjaNumer.Wersja. On a
 * mismatch it hands a downloaded package to the system installer instead of loading anything.
 * Otherwise it loads articles with retries, then a long series of lists, each in its own try so
 * that one failed call leaves the rest running. After that it reads semaphore settings and
 * rounding and fills empty button captions. The loop waits 10 seconds between passes until
 * SlownikiZaladowane is set, then 2 minutes, and ends when OnDestroy cancels its token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using TelraLia;

namespace ZenvaTix
{

[Service(Exported = true, Name = "pl.zaltaren.zenvatix.SlownikiService")]
public class SlownikiService : Service
{
    /// <summary>
    /// Created on the first start command and cancelled in OnDestroy; its token is the only signal
    /// that ends WorkerLoop.
    /// </summary>
    CancellationTokenSource _cts;
    /// <summary>
    /// Guards against a second loop when the service receives further start commands; cleared both
    /// in OnDestroy and when the loop exits.
    /// </summary>
    bool _isRunning;

    /// <summary>
    /// Returning null means clients cannot bind; the service is only started.
    /// </summary>
    public override IBinder OnBind(Intent intent) => null;

    public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
    {
        try
        {
            // Only the first start command of this instance launches the loop; later commands just
            // return Sticky.
            if (!_isRunning)
            {
                _isRunning = true;
                _cts = new CancellationTokenSource();
                // Task.Run moves the whole loop onto a pool thread, so OnStartCommand returns at
                // once on the main thread.
                Task.Run(() => WorkerLoop(_cts.Token));
            }
        }
        catch (Exception ex)
        {
            try { Android.Util.Log.Error(GetType().FullName, "OnStartCommand error: " + ex.Message); } catch { }
        }

        // Sticky asks Android to recreate the service after the process is killed; the new
        // instance starts with _isRunning false, so its first start command launches a fresh loop.
        return StartCommandResult.Sticky;
    }

    public override void OnDestroy()
    {
        try
        {
            // Cancelling wakes the pending Task.Delay and fails the while condition; any exception
            // from Cancel is swallowed so base.OnDestroy still runs.
            _cts?.Cancel();
        }
        catch { }
        _isRunning = false;
        base.OnDestroy();
    }

    private async Task WorkerLoop(CancellationToken token)
    {
        // Each iteration is one full load pass followed by a wait.
        while (!token.IsCancellationRequested)
        {
            try
            {
                // Exceptions are logged rather than rethrown, so one failed pass does not end the
                // loop.
                await LoadDictionariesOnceAsync(token);
            }
            catch (Exception ex)
            {
                try { Android.Util.Log.Error(GetType().FullName, "WorkerLoop error: " + ex.Message); } catch { }
            }

            // Checked after the pass so that a cancelled service does not start a new wait.
            if (token.IsCancellationRequested) break;
            try
            {
                // Interwał: co 2 minuty po załadowaniu słowników, wcześniej co 10 sekund.
                var delay = Stale.SlownikiZaladowane ? TimeSpan.FromMinutes(2) : TimeSpan.FromSeconds(10);
                // Cancellation during the delay throws TaskCanceledException, which ends the loop;
                // any other error skips the wait and the next pass starts at once.
                await Task.Delay(delay, token);
            }
            catch (TaskCanceledException) { break; }
            catch { }
        }

        try
        {
            // Reached only after cancellation; when that came from OnDestroy, the service is
            // already being torn down.
            StopSelf();
        }
        catch { }

        _isRunning = false;
    }

    /// <summary>
    /// Performs one load pass and stores every result in Stale; the intent built below is broadcast
    /// from the finally block on every path inside the try.
    /// </summary>
    private async Task LoadDictionariesOnceAsync(CancellationToken token)
    {
        // While this flag is set, each pass returns here before the try, so no broadcast is sent
        // and nothing is reloaded.
        if (Stale.TrwaUpgradeApp)
            return;

        // One intent serves the whole pass; its MESSAGE extra ends up as "error", "end" or unset,
        // depending on the path taken.
        Intent IntentDlaSlownikow = new Intent("pl.zaltaren.s4mobilex.SLOWNIKI");

        try
        {
            // 1. Sprawdzenie połączenia
            if (!await RestApi.IsOnline())
            {
                // After this return the finally block sends the same intent again.
                IntentDlaSlownikow.PutExtra("MESSAGE", "error");
                SendBroadcastSafe(IntentDlaSlownikow);
                return;
            }

            // 2. Weryfikacja wersji (Upgrade)
            string wersja = await RestApi.Wersja();
            // Double quotes are stripped from the response, so a body of "1.2.3" in quotes becomes
            // 1.2.3; null becomes an empty string.
            if (wersja != null)
                wersja = wersja.Replace("\"", string.Empty);
            else
                wersja = string.Empty;

            // This is plain string inequality, so any difference triggers the upgrade path,
            // whether the server version is higher or lower.
            if (wersja != TelraLia.WersjaNumer.Wersja)
            {
                // Set before the download so that every later pass stops at the check at the start
                // of the method.
                Stale.TrwaUpgradeApp = true;
                try
                {
                    Android.Util.Log.Info(GetType().FullName, "API Wersja: server " + wersja + " obecna " + TelraLia.WersjaNumer.Wersja);

                    string plik = await RestApi.Download();
                    // With no downloaded file, the user sees a toast and the process is ended.
                    if (string.IsNullOrEmpty(plik))
                    {
                        try { Android.Widget.Toast.MakeText(this, "Dalsza praca z nieaktualną wersją nie jest możliwa. Skontaktuj się z administratorem.", Android.Widget.ToastLength.Long).Show(); } catch { }
                        // KillProcess ends the process; Environment.Exit runs only if the kill did
                        // not take effect.
                        try { Android.OS.Process.KillProcess(Android.OS.Process.MyPid()); System.Environment.Exit(0); } catch { }
                        return;
                    }

                    // Uruchomienie instalatora przez FileProvider
                    try
                    {
                        var apkFile = new Java.IO.File(plik);
                        Android.Net.Uri apkUri;
                        if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.N)
                        {
                            apkUri = AndroidX.Core.Content.FileProvider.GetUriForFile(
                                ApplicationContext,
                                PackageName + ".fileprovider",
                                apkFile
                            );
                        }
                        else
                        {
                            apkUri = Android.Net.Uri.FromFile(apkFile);
                        }

                        // NewTask is required when starting an activity from a Service context,
                        // and the grant flags let the installer read the content URI.
                        var installIntent = new Android.Content.Intent(Android.Content.Intent.ActionInstallPackage)
                            .SetDataAndType(apkUri, "application/vnd.android.package-archive")
                            .AddFlags(Android.Content.ActivityFlags.NewTask)
                            .AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission)
                            .AddFlags(Android.Content.ActivityFlags.GrantWriteUriPermission)
                            .AddFlags(Android.Content.ActivityFlags.GrantPersistableUriPermission);

                        this.StartActivity(installIntent);
                    }
                    catch (Exception ex)
                    {
                        try { Android.Util.Log.Error(GetType().FullName, "Błąd przy instalacji APK: " + ex.Message); } catch { }
                    }
                }
                catch (Exception) { }
                // This return passes through finally, so the broadcast goes out with no MESSAGE
                // extra.
                return;
            }

            // 3. Pobieranie StaNR
            if (Stale.StaNRInt <= 0)
            {
                try
                {
                    // The station number is requested only while no positive number is stored, so
                    // once it parses it is kept for later passes.
                    var staNr = await RestApi.StaNR();
                    if (staNr != null)
                        Stale.StaNR = staNr.Replace("\"", string.Empty);
                    else
                        Stale.StaNR = string.Empty;
                }
                catch { }
            }

            if (string.IsNullOrEmpty(Stale.StaNR)) Stale.StaNR = string.Empty;

            // A non-numeric value resets both fields, so "12" gives 12, while "abc" gives 0 and an
            // empty string and leads to another request on the next pass.
            if (!int.TryParse(Stale.StaNR, out Stale.StaNRInt))
            {
                Stale.StaNRInt = 0;
                Stale.StaNR = string.Empty;
            }

            // 4. Pobieranie Artykuły (z ponawianiem)
            var artykulyTemp = new System.Collections.Generic.List<Artykul>();
            // The loop makes at most three attempts (iloscProb 0, 1, 2) and stops early when a
            // non-empty list arrives or cancellation is requested.
            for (int iloscProb = 0; (iloscProb < 3) && (artykulyTemp.Count == 0) && !token.IsCancellationRequested; iloscProb++)
            {
                try
                {
                    artykulyTemp = await RestApi.Artykuly();
                }
                catch (Exception ex)
                {
                    try { Android.Util.Log.Warn(GetType().FullName, "Artykuly error: " + ex.Message); } catch { }
                }

                // A null result is normalised so that the Count checks below cannot throw.
                if (artykulyTemp == null) artykulyTemp = new System.Collections.Generic.List<Artykul>();

                if (artykulyTemp.Count == 0)
                {
                    bool nadalOnline = false;
                    try { nadalOnline = await RestApi.IsOnline(); } catch { }

                    // The one-second pause happens only when the device is offline; an empty list
                    // while online is retried immediately.
                    if (!nadalOnline)
                    {
                        try { Thread.Sleep(1000); } catch { }
                    }
                }
            }

            // Stale.Artykuly is cleared and rebuilt only when at least one article arrived, so an
            // empty result leaves the previous dictionary untouched.
            if (artykulyTemp.Count > 0)
            {
                try
                {
                    Stale.Artykuly.Clear();
                    foreach (var a in artykulyTemp)
                    {
                        // The selling price starts as the catalogue price for every article.
                        a.CenaSprzedazy = a.ART_CenaKatalogowa;
                        // When ART_ID values repeat, the first article is kept and later ones are
                        // dropped.
                        if (!Stale.Artykuly.ContainsKey(a.ART_ID))
                            Stale.Artykuly.Add(a.ART_ID, a);
                    }
                }
                catch (Exception ex)
                {
                    try { Android.Util.Log.Error(GetType().FullName, "Przepisanie artykulow: " + ex.Message); } catch { }
                }
            }
            else
            {
                // If articles are still missing and the device is offline, the pass ends with
                // "error"; when online, loading continues with the old article set.
                bool nadalOnline = false;
                try { nadalOnline = await RestApi.IsOnline(); } catch { }
                if (!nadalOnline)
                {
                    // sygnalizujemy error do UI
                    IntentDlaSlownikow.PutExtra("MESSAGE", "error");
                    SendBroadcastSafe(IntentDlaSlownikow);
                    return;
                }
            }

            artykulyTemp = null;

            // 5. Pobieranie słowników
            try { Stale.ListaAKK = await RestApi.ListaAKK(); } catch { }
            // Each list is loaded in its own try, so a failed call leaves that Stale member with
            // its value from the previous pass.
            try { Stale.ListaAXK = await RestApi.ListaAXK(); } catch { }
            try { Stale.ListaPunktow = await RestApi.GetPunkty(); } catch { }
            try { Stale.Przypisane = await RestApi.GetPrzypisane(); } catch { }
            // Called after the four lists above have been refreshed in this pass.
            try { Stale.AktualizujGarmaz(); } catch { }

            try { Stale.Kategorie = await RestApi.Kategorie(); } catch { }

            try
            {
                Stale.KNF = await RestApi.Knf();
            }
            catch { }

            try { Stale.KategorieAll = await RestApi.KategorieAll(); } catch { }

            try
            {
                Stale.FEB = await RestApi.GetFEB();
            }
            catch { }

            try { Stale.Opisy = await RestApi.Opisy(); } catch { }
            try { Stale.OpisyStorn = await RestApi.OpisyStorn(); } catch { }
            try { Stale.Rabaty = await RestApi.Rabaty(); } catch { }

            // Zel is emptied here and refilled only near the end of the pass, so between these two
            // points readers see an empty list.
            try { Stale.Zel = new System.Collections.Generic.List<LinijkaZestawu>(); } catch { }

            try { Stale.Zgm = await RestApi.Zgm(); } catch { }
            try { Stale.stoliki = await RestApi.Stoliki(); } catch { }

            try
            {
                Stale.ListaUKS = await RestApi.Uks();
            }
            catch { }

            try { Stale.TypyOtwarcia = await RestApi.TypyOtwarcia(); } catch { }
            try { Stale.ARU = await RestApi.Aru(); } catch { }

            // Inicjalizacja i download cenników
            try
            {
                Stale.Cenniki = await RestApi.GetCEN();
            }
            catch { }

            try { Stale.FormyPlatnosci = await RestApi.FormyPlatnosci(); } catch { }

            try
            {
                var oprList = await RestApi.Operatorzy();
                // The operators dictionary is rebuilt only from a non-empty response; a duplicate
                // OPR_ID keeps its first entry.
                if (oprList != null && oprList.Count > 0)
                {
                    Stale.Operators.Clear();
                    foreach (var o in oprList)
                        if (!Stale.Operators.ContainsKey(o.OPR_ID))
                            Stale.Operators.Add(o.OPR_ID, o);
                }
            }
            catch { }

            // Pobranie pełnych cenników artykułów
            System.Collections.Generic.List<CEL> cenyFull = null;
            try { cenyFull = await RestApi.CennikiFull(); } catch { }
            // A failed or null response becomes an empty list, so the grouping below leaves
            // CenyFull empty.
            if (cenyFull == null) cenyFull = new System.Collections.Generic.List<CEL>();

            // Pobranie wersji procedury zapisu
            if (Stale.RodzajProceduryZapisu == 0)
            {
                try
                {
                    // This is requested only while RodzajProceduryZapisu is 0; text that is not a
                    // byte (0–255) leaves it at 0, so the next pass asks again.
                    var wersjaZap = await RestApi.WersjaFull();
                    if (wersjaZap != null)
                        wersjaZap = wersjaZap.Replace("\"", string.Empty).Trim();
                    else
                        wersjaZap = string.Empty;

                    byte val = 0;
                    if (byte.TryParse(wersjaZap, out val))
                        Stale.RodzajProceduryZapisu = val;
                }
                catch { }
            }

            try
            {
                // wyczyszczenie i wypełnienie CenyFull
                Stale.CenyFull.Clear();

                int poprzednieId = 0;
                System.Collections.Generic.List<CEL> lista = null;

                // Rows are sorted by CEL_CENID and a new list is opened whenever the id changes;
                // ids 5, 5, 7 give CenyFull[5] with two rows and CenyFull[7] with one.
                foreach (var c in cenyFull.OrderBy(x => x.CEL_CENID))
                {
                    if (c.CEL_CENID != poprzednieId)
                    {
                        poprzednieId = c.CEL_CENID;
                        if (!Stale.CenyFull.TryGetValue(poprzednieId, out lista))
                        {
                            lista = new System.Collections.Generic.List<CEL>();
                            Stale.CenyFull.Add(poprzednieId, lista);
                        }
                    }

                    // lista is null until the first id change, so rows with CEL_CENID 0 are
                    // skipped when 0 is the lowest id present.
                    if (lista != null) lista.Add(c);
                }
            }
            catch { }

            // Pobranie aktualnego i inicjalnego CENID
            try
            {
                Stale.AktualnyCENID = await RestApi.IDAktualnegoCEnnika();
                // The initial price list id starts equal to the current one.
                Stale.InicjalnyCENID = Stale.AktualnyCENID;
            }
            catch { }

            // Ekran startowy POS
            try { Stale.EkranStartowy = await RestApi.IDEkranuStartowego(); } catch { }

            // Usuń typy otwarcia wymagające stolika, gdy ich nie ma
            try
            {
                // When the server returns an empty table list, opening types that require choosing
                // a table are removed; a null list changes nothing.
                if (Stale.stoliki != null && Stale.stoliki.Count == 0)
                {
                    if (Stale.TypyOtwarcia != null)
                        Stale.TypyOtwarcia.RemoveAll(x => x.TOR_CzyWymagaWskazaniaStolika);
                }
                else if (Stale.stoliki != null)
                {
                    // Pobierz obrazy podkładów stolików
                    foreach (var stol in Stale.stoliki.GroupBy(x => x.UKS_PodkladObrazkaID).Select(g => g.First()))
                    {
                        // Only one image is fetched per distinct positive background id, and it is
                        // saved under that id; these images are downloaded again on every pass.
                        if (stol.UKS_PodkladObrazkaID > 0)
                        {
                            try
                            {
                                var podklad = await RestApi.Obrazek(stol.UKS_PodkladObrazkaID);
                                Save(stol.UKS_PodkladObrazkaID.ToString(), podklad);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }

            // Typy zamknięcia
            try
            {
                // The list is replaced with a new one, so a null response leaves it empty.
                IEnumerable<TypZamkniecia> typyZamkniecia = await RestApi.TypyZamkniecia();
                Stale.TypyZamkniecia = new System.Collections.Generic.List<TypZamkniecia>();
                if (typyZamkniecia != null)
                    Stale.TypyZamkniecia.AddRange(typyZamkniecia);
            }
            catch { }

            try { Stale.Sau = await RestApi.Sau(); } catch { }

            try
            {
                // TXS is emptied before the request, so a failed request leaves an empty list
                // rather than the old one.
                Stale.TXS = new System.Collections.Generic.List<int>();
                IEnumerable<int> txs = await RestApi.TXS();
                if (txs != null)
                    Stale.TXS.AddRange(txs);
            }
            catch { }

            try
            {
                // Only the first row of the response is used; an empty list gives null.
                List<Parametry> parametry = await RestApi.Parametry();
                if (parametry != null)
                    Stale.Parametry = parametry.FirstOrDefault();
            }
            catch { }

            // Klawisze, ekrany, przyciski
            try { Stale.Klawisze = await RestApi.Klawisze(); } catch { }
            try { Stale.Ekrany = await RestApi.Ekrany(); } catch { }
            try { Stale.Przyciski = await RestApi.Przyciski(); } catch { }

            // Języki
            try
            {
                Stale.Jezyki = await RestApi.Jezyki();
            }
            catch { }

            // Ustal czy ekrany POS są dostępne
            try
            {
                // POS screens count as available only when screens were loaded and the start
                // screen id is positive.
                if ((Stale.Ekrany != null) && (Stale.Ekrany.Count > 0) && (Stale.EkranStartowy > 0))
                    Stale.EkranyPOS = true;
                else
                    Stale.EkranyPOS = false;
            }
            catch { }

            // Pobierz obrazy przycisków
            try
            {
                if (Stale.Przyciski != null)
                {
                    var przyciskiZObrazkiem = Stale.Przyciski.Where(x => x.PRZ_OBRID > 0);
                    foreach (var p in przyciskiZObrazkiem)
                    {
                        try
                        {
                            // Sprawdzamy czy plik istnieje w storage
                            ContextWrapper cw = new ContextWrapper(ApplicationContext);
                            Java.IO.File directory = cw.GetDir("imgDir", FileCreationMode.Private);
                            Java.IO.File mypath = new Java.IO.File(directory, p.PRZ_OBRID.ToString());

                            // Button images are downloaded only when no file with that id exists
                            // yet; existing files are kept.
                            if (!(System.IO.File.Exists(mypath.AbsolutePath)))
                            {
                                // Pobierz jeżeli go nie ma
                                var obrazek = await RestApi.Obrazek(p.PRZ_OBRID);
                                Save(p.PRZ_OBRID.ToString(), obrazek);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }

            // 6. Pobranie CTL i innych danych serwerowych
            try { Stale.listaCtl = await RestApi.Ctl(); } catch { }
            // The flag set next does not depend on which of the loads above failed, and setting it
            // switches WorkerLoop to the 2-minute interval.
            try { Stale.Zel = await RestApi.Zel(); } catch { }

            // 7. Zakończenie ładowania
            Stale.SlownikiZaladowane = true;

            // 8. Parametry i stałe (Semafory)
            string wartosc = string.Empty;
            try
            {
                wartosc = Stale.WartoscSemafora("CzyAktualizowacGarmazerkeNaKlawiszach");
                // Contains matches any "0" in the text, so "10" also disables the update; this
                // block and the ones below only ever set their flag in one direction.
                if (wartosc.Contains("0"))
                    Stale.CzyAktualizowacGarmazerkeNaKlawiszach = false;
            }
            catch { }

            // IP terminala POLCARD
            try
            {
                wartosc = Stale.WartoscSemafora("IPTerminalaPolcard");
                Stale.IpTerminalaPolcard = wartosc;
            }
            catch { }

            // Czas automatycznego wyjścia z rachunku
            try
            {
                wartosc = Stale.WartoscSemafora("CzasAutomatycznegoWyjsciaMobile");
                if (!string.IsNullOrEmpty(wartosc))
                {
                    int czas = 0;
                    if (int.TryParse(wartosc, out czas))
                    {
                        // Only a positive integer replaces the stored time; "0", an empty value or
                        // "abc" keep the earlier setting.
                        if (czas > 0)
                            Stale.CzasAutomatycznegoWyjsciaZRachunkuSekund = czas;
                    }
                }
            }
            catch { }

            // Garmazerka / blokowanie poniżej stanu
            try
            {
                wartosc = Stale.WartoscSemafora("StanGarmazerki");
                // As with the checks above, any "1" in the value counts, so both "1" and "10"
                // enable blocking.
                if (wartosc.Contains("1"))
                    Stale.CzyBlokowacSprzedazPonizejStanuGarmazerki = true;
            }
            catch { }

            try
            {
                wartosc = Stale.WartoscSemafora("PrzypominajONIPieNaParagonie");
                if (wartosc.Contains("1"))
                    Stale.CzyPrzypomnienieONipie = true;
            }
            catch { }

            try
            {
                wartosc = Stale.WartoscSemafora("NieMoznaBonowacTakichSamychPizz");
                if (wartosc.Contains("1"))
                    Stale.CzyMozliwaSprzedazTejSamejPizzyNaDwochPolowkach = false;
            }
            catch { }

            // Ustalenie zaokrąglenia kwot
            Stale.ZaokraglenieKwot = 2;
            try
            {
                // The rounding defaults to 2 and is replaced only by a value that parses as a
                // byte; "3" gives 3, and a failed call or invalid text keeps 2.
                wartosc = await RestApi.GetZaokr();
                byte tmp;
                if (byte.TryParse(wartosc, out tmp))
                    Stale.ZaokraglenieKwot = tmp;
            }
            catch { Stale.ZaokraglenieKwot = 2; }

            // This builds a standard fixed-point format string, so a rounding of 2 gives "f2",
            // which formats amounts with two decimals.
            Stale.MaskaKwot = "f" + Stale.ZaokraglenieKwot;

            // Inicjalizacja opisów przycisków na podstawie kategorii/artykułów
            try
            {
                if (Stale.Przyciski != null)
                {
                    Kategoria kategoria = null;
                    Artykul artykul = null;
                    // Only buttons with an empty caption are filled; a positive category id takes
                    // precedence, and when that category is not found the article id is not tried.
                    foreach (var przycisk in Stale.Przyciski.Where(X => string.IsNullOrEmpty(X.PRZ_Opis)))
                    {
                        if (przycisk.PRZ_KATID > 0)
                        {
                            if (Stale.KategorieAll != null)
                            {
                                kategoria = Stale.KategorieAll.Find(X => X.KAT_ID == przycisk.PRZ_KATID);
                                if (kategoria != null)
                                    przycisk.PRZ_Opis = kategoria.KAT_Nazwa;
                            }
                        }
                        else if ((przycisk.PRZ_ARTID > 0) && Stale.Artykuly.TryGetValue(przycisk.PRZ_ARTID, out artykul))
                        {
                            przycisk.PRZ_Opis = artykul.ART_Nazwa;
                        }
                    }
                }
            }
            catch { }

            // Zakończenie - wysyłamy broadcast z sukcesem (MESSAGE = "end")
            IntentDlaSlownikow.PutExtra("MESSAGE", "end");
        }
        catch (Exception ex)
        {
            // Obsługa błędów
            try { Android.Util.Log.Error(GetType().FullName, "Błąd w SlownikiService: " + ex.Message); } catch { }
            // Any exception that escapes the individual catches marks the pass as failed, and
            // finally still sends the intent.
            IntentDlaSlownikow.PutExtra("MESSAGE", "error");
        }
        finally
        {
            SendBroadcastSafe(IntentDlaSlownikow);
        }
    }

    // Wrapper dla Context.SendBroadcast
    private void SendBroadcastSafe(Intent i)
    {
        try
        {
            // Errors from the broadcast are swallowed so that they cannot abort the load pass or
            // the finally block.
            this.SendBroadcast(i);
        }
        catch { }
    }

    /// <summary>
    /// Decodes the bytes into a bitmap and writes them as a PNG file with the given name into the
    /// app-private imgDir; empty or undecodable data writes nothing and leaves any existing file in
    /// place.
    /// </summary>
    private void Save(string name, byte[] obrazek)
    {
        if (obrazek == null || obrazek.Length == 0) return;

        Android.Graphics.Bitmap bitmapa = null;

        try
        {
            bitmapa = Android.Graphics.BitmapFactory.DecodeByteArray(obrazek, 0, obrazek.Length);
        }
        catch { }

        if (bitmapa == null) return;

        ContextWrapper cw = new ContextWrapper(ApplicationContext);
        Java.IO.File directory = cw.GetDir("imgDir", FileCreationMode.Private);
        Java.IO.File mypath = new Java.IO.File(directory, name);

        try
        {
            // FileMode.Create overwrites an existing file of the same name.
            using (var fileStream = new System.IO.FileStream(mypath.AbsolutePath, System.IO.FileMode.Create))
            {
                // PNG is lossless, so Android ignores the quality value of 100 for this format.
                bitmapa.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, fileStream);
            }
        }
        catch (Exception ex)
        {
            try { System.Console.Write(ex.Message); } catch { }
        }
    }
}

}
