/*
 * Settings screen. OnCreate applies the accessibility theme, reports missing text keys, inflates
 * the layout, then fills each field and checkbox from SharedPrefsManager and attaches its handler.
 * Each of those steps sits in its own try, so one failing view leaves the rest working. Every
 * change handler writes twice: to the saved preferences through sm, and to the matching static
 * field in Stale, so the running app sees the new value at once. Wyszukaj only tests the typed
 * address and shows the results, while Reload tests it, saves it and restarts the app.
 */
using System.Linq;
using System;
using System.Net;
using System.Net.Http;

using Android.App;
using Android.Media;
using Android.Text;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;

using TelraLia;

using Fragment = AndroidX.Fragment.App.Fragment;

namespace ZenvaTix
{
    [Activity(Label = "SettingsActivity")]
    public class SettingsActivity : Activity
    {
        /// <summary>
        /// May stay null if building the manager fails; every handler checks it before writing
        /// anything, and then writes neither the preference nor the Stale field.
        /// </summary>
        SharedPrefsManager sm;
        EditText etServer;
        EditText etTagNFC;
        CheckBox DlaSlepego;
        CheckBox CzytnikEAN;
        CheckBox CzyAPI;
        EditText etNEWAPIKEY;
        TextView tvID;
        TextView tvWersja;
        Button btnReload;
        Button btnusunBazeLokalna;
        Button btnWyszukaj;
        CheckBox cbOffline;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            try
            {
                // The theme is chosen before base.OnCreate and SetContentView, so the layout
                // inflated below already uses the reversed black style.
                if (Stale.CzySlepy == true)
                {
                    SetTheme(Resource.Style.CzarnyReverse);
                };
            } catch (Exception ex) { };


            base.OnCreate(savedInstanceState);
            try
            {
                int missingCount;
                // missingCount carries how many text keys lack entries; the dialog with the report
                // is shown only when that count is above zero.
                string missingReport = Napisy.Singleton.BuildMissingKeysReport(out missingCount);
                if (missingCount > 0)
                {
                    new AndroidX.AppCompat.App.AlertDialog.Builder(this)
                        .SetTitle("Missing keys")
                        .SetMessage(missingReport)
                        .SetPositiveButton("OK", (s, a) => { })
                        .Show();
                };


            }
            catch (Exception ex) { };

            // If inflation fails, the FindViewById calls below return null, and each block either
            // tests for that or drops into its own catch.
            try { SetContentView(Resource.Layout.settings); }
            catch (Exception ex)
            {
            };

            // With sm null, blocks that read it without a test throw into their own catch, leaving
            // that view unfilled.
            try { sm = new SharedPrefsManager(ApplicationContext); }
            catch (Exception ex)
            {
                sm = null;
            };

            // Api key
            try { tvID = FindViewById<TextView>(Resource.Id.tvID); tvID.Text = sm.getApiKey() ?? ""; }
            catch (Exception ex) { };

            // Server
            try { etServer = FindViewById<EditText>(Resource.Id.etServer); etServer.Text = sm.getGateAdress() ?? ""; }
            catch (Exception ex) { };

            // The stored NFC reading mode is an int shown as text. The TextChanged handler is
            // attached after the text is set, so this initial fill is not written back.
            try { etTagNFC = FindViewById<EditText>(Resource.Id.etTagNFC); etTagNFC.Text = sm.GetTagNFC().ToString().Trim() ?? ""; etTagNFC.TextChanged += EtTagNFC_TextChanged; }
            catch (Exception ex) { };

            // Wersja
            try
            {
                tvWersja = FindViewById<TextView>(Resource.Id.tvWersja);
                if (tvWersja != null)
                {
                    // An empty station number is replaced by "0" in Stale itself, so both this
                    // label and later readers of Stale.StaNR see "0".
                    if (string.IsNullOrEmpty(Stale.StaNR)) { Stale.StaNR = "0"; }
                    string miejsce = GetDeviceIpAddress();
                    string napisStacja = Napisy.Singleton.Get("station");

                    tvWersja.Text = WersjaNumer.Wersja + " " + napisStacja + ":" + Stale.StaNR + " IP: " + miejsce;
                };
            }
            catch (Exception ex) { };

            // Reload
            try
            { btnReload = FindViewById<Button>(Resource.Id.btnReload); btnReload.Text = Napisy.Singleton.Get("load"); btnReload.Click += BtnReload_Click; }
            catch (Exception ex) { };

            // Usuń bazę lokalną
            try
            { btnusunBazeLokalna = FindViewById<Button>(Resource.Id.btnusunBazeLokalna); btnusunBazeLokalna.Text = Napisy.Singleton.Get("delete_local_db"); btnusunBazeLokalna.Click += BtnusunBazeLokalna_Click; btnusunBazeLokalna.Visibility = ViewStates.Gone; if (Stale.ListaUprawnien != null) { Uprawnienia upr = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.ProdukcjaMozliwoscZmianyNrSTA).FirstOrDefault(); if (upr != null) { if (upr.Moc == EnumMocUprawnien.Wszystko || upr.Moc == EnumMocUprawnien.Wyslac) { btnusunBazeLokalna.Visibility = ViewStates.Visible; } } } }
            catch (Exception ex) { };

            // Wyszukaj
            try
            { btnWyszukaj = FindViewById<Button>(Resource.Id.btnWyszukaj); btnWyszukaj.Text = Napisy.Singleton.Get("find"); btnWyszukaj.Click += BtnWyszukaj_Click; }
            catch (Exception ex) { };

            // Offline
            try
            {
                cbOffline = FindViewById<CheckBox>(Resource.Id.cbOffline);
                if (cbOffline != null)
                {
                    cbOffline.Text = Napisy.Singleton.Get("offline_on");
                    // Without sm the box keeps its layout default instead of the saved value.
                    if (sm != null) { cbOffline.Checked = sm.GetOffline(); }
                    cbOffline.Click += CbOffline_Click;
                    // Poniższe jest przewidziane że moze nie działać więc jest w tym bloku try
                    cbOffline.Visibility = Android.Views.ViewStates.Gone;
                    // The checkbox stays hidden unless Stale.ListaUprawnien holds an entry for
                    // ProdukcjaMozliwoscZmianyNrSTA whose Moc is Wszystko or Wyslac; the
                    // delete-local-database button follows the same rule. A null list or a missing
                    // entry keeps it hidden.
                    if (Stale.ListaUprawnien != null)
                    {
                        Uprawnienia upr = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.ProdukcjaMozliwoscZmianyNrSTA).FirstOrDefault();
                        if (upr != null)
                        {
                            if (upr.Moc == EnumMocUprawnien.Wszystko || upr.Moc == EnumMocUprawnien.Wyslac)
                            {
                                cbOffline.Visibility = Android.Views.ViewStates.Visible;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { };

            // DlaSlepego
            try
            {
                DlaSlepego = FindViewById<CheckBox>(Resource.Id.DlaSlepego);
                if (DlaSlepego != null)
                {
                    DlaSlepego.Text = Napisy.Singleton.Get("for_blind");
                    if (sm != null) { DlaSlepego.Checked = sm.GetDlaSlepego(); }
                    DlaSlepego.Click += DlaSlepego_Click;
                }

            }
            catch (Exception ex) { };

            // DlaAPI
            try
            {
                CzyAPI = FindViewById<CheckBox>(Resource.Id.CzyAPI);
                if (CzyAPI != null)
                {
                    CzyAPI.Text = Napisy.Singleton.Get("is_api");
                    if (sm != null) { CzyAPI.Checked = sm.GetCzyAPI(); }
                    CzyAPI.Click += CzyAPI_Click;
                }
            }
            catch (Exception ex) { };

            // NEWAPIKEY
            try
            {
                etNEWAPIKEY = FindViewById<EditText>(Resource.Id.etNEWAPIKEY);
                if (etNEWAPIKEY != null)
                {
                    if (sm != null) { etNEWAPIKEY.Text = sm.GetNEWAPIKEY(); }
                    etNEWAPIKEY.TextChanged += EtNEWAPIKEY_TextChanged;
                }
            }
            catch (Exception ex) { };

            // CzytnikEAN
            try
            {
                CzytnikEAN = FindViewById<CheckBox>(Resource.Id.CzytnikEAN); if (CzytnikEAN != null)
                {
                    CzytnikEAN.Text = Napisy.Singleton.Get("EAN_Reader");
                    if (sm != null) { CzytnikEAN.Checked = sm.GetCzytnikEAN(); }
                    CzytnikEAN.Click += CzytnikEAN_Click;
                }
            }
            catch (Exception ex) { };
        }

        /// <summary>
        /// TextChanged fires on every keystroke, so the key is saved to preferences and to
        /// Stale.NEWAPIKey after each character, not only once editing ends.
        /// </summary>
        private void EtNEWAPIKEY_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (etNEWAPIKEY != null && sm != null)
                {
                    sm.SetNEWAPIKey(etNEWAPIKEY.Text);
                    Stale.NEWAPIKey = etNEWAPIKEY.Text;
                };
            }
            catch (Exception ex) { };
        }

        /// <summary>
        /// The click has already toggled the box when this runs, so Checked is the new state the
        /// user chose.
        /// </summary>
        private void CzyAPI_Click(object sender, EventArgs e)
        {
            try
            {
                var checkBox = sender as CheckBox;
                if (checkBox != null && sm != null)
                {
                    sm.SetCzyAPI(checkBox.Checked);
                    Stale.CzyAPI = checkBox.Checked;
                }
            }
            catch (Exception ex) { };
        }

        private string GetDeviceIpAddress()
        {
            try
            {
                var wifiManager = (Android.Net.Wifi.WifiManager)GetSystemService(Context.WifiService);
                if (wifiManager != null)
                {
                    var info = wifiManager.ConnectionInfo;
                    if (info != null)
                    {
                        int ip = info.IpAddress;
                        string formatted = Android.Text.Format.Formatter.FormatIpAddress(ip);
                        if (!string.IsNullOrEmpty(formatted)) { return formatted; }
                    }
                }
            }
            catch (Exception ex) { };

            // Fallback, na wszelki wypadek
            try
            {
                var hostEntries = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                if (hostEntries != null && hostEntries.Length > 0)
                {
                    for (int i = 0; i < hostEntries.Length; i++)
                    {
                        var adresIp = hostEntries[i];
                        // Only InterNetwork (IPv4) entries are taken; IPv6 addresses are skipped.
                        if (adresIp != null && adresIp.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            return adresIp.ToString();
                    }
                }
            }
            catch (Exception ex) { };

            return "-";

        }

        /// <summary>
        /// The dialog is not cancelable, so only its OK button closes it.
        /// </summary>
        private void ShowAlert(string message)
        {
            try
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetMessage(message).SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { }).SetCancelable(false).Show();
            }
            catch (Exception ex) { };
        }

        private string NormalizeServer(string input)
        {
            try
            {
                if (input == null) { input = ""; }
                string adres = input.Trim();
                if (adres.Length == 0) { return ""; }
                if (adres.Replace("://", "").IndexOf(":") < 0) { adres = adres + ":20000"; }
                if (adres.IndexOf("http", StringComparison.OrdinalIgnoreCase) != 0) { adres = "http://" + adres; }
                return adres;
            }
            catch (Exception ex)
            {
                return input;
            }
        }

        /// <summary>
        /// Mirrors the box into preferences and Stale.CzyCzytnikEAN.
        /// </summary>
        private void CzytnikEAN_Click(object sender, EventArgs e)
        {
            try
            {
                var checkBox = sender as CheckBox;
                if (checkBox != null && sm != null)
                {
                    sm.SetCzytnikEAN(checkBox.Checked);
                    Stale.CzyCzytnikEAN = checkBox.Checked;
                }
            }
            catch (Exception ex) { };
        }

        /// <summary>
        /// Saves the blind-mode choice and sets Stale.CzySlepy, which OnCreate reads to pick the
        /// reversed theme the next time this screen is created.
        /// </summary>
        private void DlaSlepego_Click(object sender, EventArgs e)
        {
            try
            {
                var checkBox = sender as CheckBox;
                if (checkBox != null && sm != null)
                {
                    sm.SetDlaSlepego(checkBox.Checked);
                    Stale.CzySlepy = checkBox.Checked;
                }
            }
            catch (Exception ex) { };
        }

        /// <summary>
        /// SetTagNFC parses the text and stores 1 for anything that is not an integer. Reading the
        /// value back means Stale gets the parsed number: typing "abc" sets 1 while the field still
        /// shows "abc".
        /// </summary>
        private void EtTagNFC_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (etTagNFC != null && sm != null)
                {
                    sm.SetTagNFC(etTagNFC.Text);
                    Stale.SposobOdczytuTaguNFC = sm.GetTagNFC();
                }
            }
            catch (Exception ex) { };
        }

        /// <summary>
        /// Tests the typed address without saving it anywhere; the dialog combines the check result
        /// with two version readings.
        /// </summary>
        private async void BtnWyszukaj_Click(object sender, EventArgs e)
        {
            try
            {
                // Adres serwera z pola tekstowego lub domyślnie
                string adres = (etServer != null) ? etServer.Text : "";

                adres = NormalizeServer(adres);

                // Odpytaj backend (RestApi) o adres i pobierz odpowiedź
                int ktory = await RestApi.SprawdzSerwer(adres);

                string WynikOpis = string.Empty;
                // Only a result of exactly 1 counts as success here, while Reload accepts any
                // positive result.
                if (ktory == 1)
                {
                    WynikOpis = Napisy.Singleton.Get("ok");
                }
                else
                {
                    WynikOpis = Napisy.Singleton.Get("comm_error");
                };

                // Odczytaj z api kontrolę wersji
                string kontrolaWersji = "";
                // Each version query has its own try, so a failure leaves its brackets empty in
                // the message instead of aborting the whole test.
                try
                {
                    kontrolaWersji = await RestApi.Wersja();
                } catch (Exception ex) { kontrolaWersji = ""; };
                // Odczytaj z api wersję
                string wersjaApi = "";
                try
                {
                    var komunikacja = new KomunikacjaBackend();
                    // This call is not awaited. It returns its string synchronously, holding the
                    // handler until then, and it targets the normalized address plus
                    // "/api/wersja".
                    wersjaApi = komunikacja.WyslijZadanieDoSerweraIPobierzOdpowiedz(adres + "/api/wersja", null, EnumRodzajKomunikacji.GET, false);
                }
                catch (Exception ex) { wersjaApi = ""; };

                // Pokaż wynik zapytania
                string wynik = Napisy.Singleton.Get("test_result") + " " + WynikOpis + "\n" + Napisy.Singleton.Get("present") + " API [" + wersjaApi + "] \n" + Napisy.Singleton.Get("control_version") + " ["+ kontrolaWersji + "]";
                ShowAlert(wynik);
            }
            catch (Exception ex) 
            {
                // Failures from normalization or SprawdzSerwer end up here, and their exception
                // message is appended to the conn_error text.
                ShowAlert(Napisy.Singleton.Get("conn_error")  + " " + ex.Message); 
            };
        }

        /// <summary>
        /// Deletes the local LiteDB database through Stale.LiteDB. A false result and an exception
        /// both show the same conn_error text.
        /// </summary>
        private void BtnusunBazeLokalna_Click(object sender, EventArgs e)
        {
            try
            {
                bool czyUsunalem = false;
                try
                {
                    czyUsunalem = Stale.LiteDB.UsunBaze();
                }
                catch (Exception ex) { czyUsunalem = false; };

                if (czyUsunalem == true)
                {
                    ShowAlert(Napisy.Singleton.Get("local_db_deleted_successfully"));
                }
                else
                {
                    ShowAlert(Napisy.Singleton.Get("conn_error"));
                };
            }
            catch (Exception ex)
            {

            };
        }

        // Offline
        private void CbOffline_Click(object sender, EventArgs e)
        {
            // Saves the choice and sets Stale.CzyMoznaUzywacTrybuOffline, which tells the rest of
            // the app whether offline mode may be used.
            try
            {
                var checkBox = sender as CheckBox;
                if (checkBox != null && sm != null)
                {
                    // Zapamiętaj co wybrał użytkownik
                    sm.SetOffline(checkBox.Checked);
                    Stale.CzyMoznaUzywacTrybuOffline = checkBox.Checked;
                };
            }
            catch (Exception ex) { };
        }

        //Przeładuj
        private async void BtnReload_Click(object sender, EventArgs e)
        {
            try
            {
                // Przygotuj domyślne zmienne:
                int ktory = -10;

                // Adres serwera z pola tekstowego lub domyślnie
                string serwer = (etServer != null) ? etServer.Text : "";

                // Dodaj forhttps i porty
                serwer = NormalizeServer(serwer);

                // Ustaw teskt wyświetlany na formatkę
                if (etServer != null) { etServer.Text = serwer; }

                // Sprawdź czy adres serwera jest poprawny
                bool jestPoprawny = false;
                // RelativeOrAbsolute also accepts well-formed relative strings; the "http" prefix
                // test beside it keeps those out.
                try { jestPoprawny = System.Uri.IsWellFormedUriString(serwer, UriKind.RelativeOrAbsolute); }
                catch (Exception ex) { jestPoprawny = false; };

                // After NormalizeServer, any non-empty address starts with "http", so this mainly
                // fails for an empty field. ktory then keeps its starting -10 and the
                // enter_server_address alert is shown. Both sides of & are always evaluated.
                if (serwer.IndexOf("http", StringComparison.OrdinalIgnoreCase) == 0 & jestPoprawny == true)
                {
                    // Odpytaj backend (RestApi) o adres i pobierz odpowiedź
                    try
                    {
                        ktory = await RestApi.SprawdzSerwer(serwer);
                    }
                    catch (Exception ex)
                    {
                        // -1 marks a thrown check, so the alert shows "conn_error -1". A negative
                        // value returned by SprawdzSerwer is shown the same way, with its own
                        // number.
                        ktory = -1;
                    };

                    // Any positive result is success: the address goes to Stale.Server and to
                    // preferences before the restart.
                    if (ktory > 0)
                    {
                        // Zapamiętaj wszystko potrzebne
                        try
                        {
                            // Stary tryb wymaga
                            // 1. Stale.Server
                            Stale.Server = serwer;
                            // 2. ustaw pole SeverAddress w SharedPreferences
                            if (sm != null) { sm.setGateAdress(serwer); }
                        }
                        catch (Exception ex) { };

                        // Po poprawnym połączeniu wykonaj restart całej aplikacji
                        try
                        {
                            // The launch intent with ClearTask and NewTask replaces the current
                            // task with a fresh start of the launcher activity, so every screen
                            // reloads with the new server.
                            Intent Intencja = this.BaseContext.PackageManager.GetLaunchIntentForPackage(this.BaseContext.PackageName);
                            if (Intencja != null)
                            {
                                Intencja.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                                this.StartActivity(Intencja);
                            }
                        }
                        catch (Exception ex)
                        {
                        };

                        // Leaving here skips the error alerts, which would otherwise still be
                        // evaluated below.
                        return;
                    };
                };
                // A result of exactly 0 matches neither branch, so nothing is shown.
                if (ktory < 0)
                {
                    if (ktory == -10)
                    {
                        ShowAlert(Napisy.Singleton.Get("enter_server_address") + " " + serwer);
                    }
                    else
                    {
                        ShowAlert(Napisy.Singleton.Get("conn_error") + " " + ktory.ToString());
                    };
                };
            }
            catch (Exception ex)
            {
                ShowAlert(Napisy.Singleton.Get("conn_error") + " " + ex.Message);
            }
        }
    }
}
