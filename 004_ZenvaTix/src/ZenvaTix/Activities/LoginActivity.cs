/*
 * Runs the PIN-pad login screen of the app. OnCreate loads settings from shared preferences into
 * the static Stale state, makes sure an API key exists, and starts the dictionary and sync
 * services. Until Stale reports dictionaries loaded, the keypad stays disabled. Two broadcast
 * receivers, registered only while the activity is resumed, feed dictionary and upgrade status
 * back into the screen. Pressing OK runs a chain: version check, login, shift check, optional
 * shift opening, then ZakonczenieLogowania, which loads parameters and starts MainActivity.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Fragment.App;
using TelraLia;
using ZenvaTix.Fragments;
using Xamarin.Essentials;
using AndroidX.ConstraintLayout.Widget;
using System.Collections.Generic;
using System.Net.Http;
using Refit;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace ZenvaTix
{
    [Activity(Label = "@string/app_name", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class LoginActivity : AppCompatActivity
    {
        /// <summary>
        /// Logo image. Its colour shows whether dictionaries are loaded, and tapping it offers a
        /// jump to settings.
        /// </summary>
        ImageView Obrazek;
        /// <summary>
        /// Channel id registered by CreateNotificationChannel on Android 8.0 and later.
        /// </summary>
        internal const string CHANNEL_ID = "zaltaren_notification_channel";
        internal const int NOTIFICATION_ID = 100;
        internal const int PERMISSION_FOR_FILES = 1;
        internal const int PERMISSION_FOR_UNKNOWN_SOURCE = 2;
        Button btnOK;
        /// <summary>
        /// Splash dialog that the broadcast handlers and OnResume try to dismiss; every use is
        /// null-checked or wrapped in try.
        /// </summary>
        SplashFragment dialog = null;
        /// <summary>
        /// Set when OK is pressed before dictionaries are loaded, so Receiver_SlownikiReceived can
        /// replay the click once loading ends.
        /// </summary>
        bool ClickedOk = false;
        /// <summary>
        /// Only created in OnCreate when Stale.Server was empty, so code that reads it must allow
        /// for null.
        /// </summary>
        SharedPrefsManager sm = null;

        /// <summary>
        /// Assigned with = rather than +=, so repeated OK presses keep a single handler instead of
        /// stacking copies.
        /// </summary>
        event EventHandler ChceOtwieracZmiane;
        /// <summary>
        /// Set from RestApi.Api after a successful login and used later by the shift and finishing
        /// steps.
        /// </summary>
        IApiInterface apiClient;
        EditText etPass;
        EditText etWersja;
        ProgressBar PasekPostepu;
        ConstraintLayout Layout;
        Button btn1;
        Button btn2;
        Button btn3;
        Button btn4;
        Button btn5;
        Button btn6;
        Button btn7;
        Button btn8;
        Button btn9;
        Button btn0;
        Button btnX;
        /// <summary>
        /// Digit keys plus X and OK, in that order. UstawButtony enables or disables all of them
        /// together.
        /// </summary>
        private List<Button> Klawisze;
        
        
        /// <summary>
        /// Tracks whether the receiver is registered, so OnResume and OnPause never register or
        /// unregister it twice; unregistering a receiver that is not registered throws on Android.
        /// </summary>
        private bool _dictReceiverRegistered = false;
        private bool _upgradeReceiverRegistered = false;
        /// <summary>
        /// Created once per activity; their events are wired in OnCreate, while OS registration
        /// follows OnResume and OnPause.
        /// </summary>
        readonly SlownikiBroadcastReceiver slownikiReceiver = new SlownikiBroadcastReceiver();
        readonly UpgradeBroadcastReceiver upgradeReceiver = new UpgradeBroadcastReceiver();

        /// <summary>
        /// Gotowe true enables every key with white text and shows logo Y4; false disables them
        /// with red text and shows Y3.
        /// </summary>
        private void UstawButtony(bool Gotowe)
        {
            // Posted to the UI thread so callers on any thread, such as the static dictionary
            // event, can use it.
            RunOnUiThread(() =>
            {
                if (Klawisze != null)
                {
                    foreach (var b in Klawisze)
                    {
                        b.Enabled = Gotowe;
                        b.SetTextColor(Gotowe ? Android.Graphics.Color.White : Android.Graphics.Color.Red);
                    }
                }

                if (Obrazek != null)
                {
                    Obrazek.SetImageResource(Gotowe ? Resource.Drawable.Y4 : Resource.Drawable.Y3);
                }
            });
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Logger/crash-handler natychmiast
            try { App.Instance.Init(); } catch { }

            // App.Instance.Init runs just before this call so logging and crash handling are
            // active early; any failure there is ignored.
            base.OnCreate(savedInstanceState);

            // The theme must be set before SetContentView inflates the layout, or it would not
            // apply. On a cold start Stale is not yet filled from preferences, so the preference
            // is read directly.
            if (Stale.CzySlepy || new SharedPrefsManager(this.ApplicationContext).GetDlaSlepego()) // przy zimnym starcie Stale jeszcze bez preferencji
            {
                SetTheme(Resource.Style.BlackNightTheme);
            }
            try
            {
                // Screen wake-up is best effort only; any exception is swallowed.
                var pm = (PowerManager)GetSystemService(PowerService);
                pm?.WakeUp(10);
            }
            catch { }
            SetContentView(Resource.Layout.activity_login);
            try
            {
                Layout = FindViewById<ConstraintLayout>(Resource.Id.ConstraintLayoutLogin); //ustawienia do slepych
            }
            catch { }
            try
            {
                PasekPostepu = FindViewById<ProgressBar>(Resource.Id.progressBarLogin);
            }
            catch { }
            try
            {
                btn1 = FindViewById<Button>(Resource.Id.button1Login);
                btn2 = FindViewById<Button>(Resource.Id.button2Login);
                btn3 = FindViewById<Button>(Resource.Id.button3Login);
                btn4 = FindViewById<Button>(Resource.Id.button4Login);
                btn5 = FindViewById<Button>(Resource.Id.button5Login);
                btn6 = FindViewById<Button>(Resource.Id.button6Login);
                btn7 = FindViewById<Button>(Resource.Id.button7Login);
                btn8 = FindViewById<Button>(Resource.Id.button8Login);
                btn9 = FindViewById<Button>(Resource.Id.button9Login);
                btn0 = FindViewById<Button>(Resource.Id.button0Login);
                btnX = FindViewById<Button>(Resource.Id.buttonXLogin);
                btnOK = FindViewById<Button>(Resource.Id.buttonOKLogin);
                etPass = FindViewById<EditText>(Resource.Id.editTextHasloLogin);
                etWersja = FindViewById<EditText>(Resource.Id.editTextWersjaLogin);
                // Read-only field showing the app version, for example "V.1.2.3".
                etWersja.Enabled = false;
                etWersja.Text = "V." + WersjaNumer.Wersja;
                Obrazek = FindViewById<ImageView>(Resource.Id.imageView1Login);
                // Each found digit key gets the shared Btn_Click handler and is added to Klawisze;
                // a missing button is skipped, and the list is created on the first key found.
                if (btn1 != null)
                {
                    btn1.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn1);
                }
                if (btn2 != null)
                {
                    btn2.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn2);
                }
                if (btn3 != null)
                {
                    btn3.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn3);
                }
                if (btn4 != null)
                {
                    btn4.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn4);
                }
                if (btn5 != null)
                {
                    btn5.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn5);
                }
                if (btn6 != null)
                {
                    btn6.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn6);
                }
                if (btn7 != null)
                {
                    btn7.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn7);
                }
                if (btn8 != null)
                {
                    btn8.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn8);
                }
                if (btn9 != null)
                {
                    btn9.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn9);
                }
                if (btn0 != null)
                {
                    btn0.Click += Btn_Click;
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btn0);
                }
                // The logo is not in Klawisze, so it stays clickable even while the keys are
                // disabled.
                if (Obrazek != null)
                {
                    Obrazek.Click += Obrazek_Click;
                }
                // X deletes one character on tap and clears the field on long press.
                if (btnX != null)
                {
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btnX);
                    btnX.Click += BtnX_Click;
                    btnX.LongClick += BtnX_LongClick;
                }
                // OK is added to Klawisze too, so login cannot start while dictionaries are still
                // loading.
                if (btnOK != null)
                {
                    if (Klawisze == null)
                    {
                        Klawisze = new List<Button>();
                    }
                    Klawisze.Add(btnOK);
                    btnOK.Click += BtnOK_Click;
                }
            }
            catch { }
            // Shows the current loading state first, then subscribes so later changes update the
            // keys.
            UstawButtony(Stale.SlownikiZaladowane);
            Stale.SlownikiZaladowaneEvent += Stale_SlownikiZaladowaneEvent;
            // These handlers receive the broadcast Intent as sender. The receivers themselves are
            // only registered in OnResume.
            slownikiReceiver.SlownikiReceived += Receiver_SlownikiReceived;
            upgradeReceiver.UpgradeReceived += Receiver_UpgradeReceived;
            try
            {
                CreateNotificationChannel();
            }
            catch
            {
            }
            try
            {
                // Settings are copied into Stale only when no server address is held yet, which
                // typically means the first start of the process.
                if(String.IsNullOrEmpty(Stale.Server))
                {
                    sm = new SharedPrefsManager(this.ApplicationContext);
                    Stale.CzyMoznaUzywacTrybuOffline = sm.GetOffline();
                    Stale.SposobOdczytuTaguNFC = sm.GetTagNFC();
                    Stale.CzySlepy = sm.GetDlaSlepego();
                    Stale.CzyCzytnikEAN = sm.GetCzytnikEAN();
                    Stale.Server = sm.getGateAdress();
                    Stale.CzyMoznaUzywacTrybuOffline = sm.GetOffline();
                    Stale.CzyAPI = sm.GetCzyAPI();
                    Stale.NEWAPIKey = sm.GetNEWAPIKEY();
                    Stale.ApiKey = sm.getApiKey();
                }

            }
            catch
            {
            }
            try
            {
                // When sm was not created above, this evaluates to an empty string and the
                // key-generation branch runs.
                var key = sm?.getApiKey() ?? "";
                if (key == null) key = "";
                // Jeżeli brak klucza w prefs — spróbuj pobrać HardwareId/ANDROID_ID
                if (key.Length == 0)
                {
                    try
                    {
                        // Falls back to the device's ANDROID_ID when there is no usable key.
                        if (string.IsNullOrWhiteSpace(key) || key == "unknown" || key == "0")
                        {
                            // Android
                            try
                            {
                                var ctx = Android.App.Application.Context;
                                key = Android.Provider.Settings.Secure.GetString(ctx.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                            }
                            catch { }
                        }
                        if (string.IsNullOrEmpty(key) || key == "unknown" || key == "0")
                        {
                            // If ANDROID_ID is also unavailable, 32 random hex characters are used
                            // instead.
                            key = Java.Util.UUID.RandomUUID().ToString().Replace("-", "");
                        }

                        // format w stylu ABCD-1234-EFGH
                        if (key != null && key.Length >= 12)
                        {
                            // Keeps the first 12 characters in upper case with dashes after each
                            // group of four. Example: "a1b2c3d4e5f6a7b8" becomes "A1B2C3D4E5F6",
                            // then "A1B2-C3D4E5F6", then "A1B2-C3D4-E5F6"; the second insert is at
                            // 9 because the first dash shifted the text.
                            var sb = new System.Text.StringBuilder(key.Substring(0, 12).ToUpper());
                            sb.Insert(4, '-');
                            sb.Insert(9, '-');
                            key = sb.ToString();
                        }

                        // zapisz do prefs
                        sm?.setApiKey(key);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // A key already stored in preferences goes straight into Stale. A newly
                    // generated key is only written to preferences here, and OnResume later loads
                    // it into Stale.ApiKey.
                    Stale.ApiKey = key;
                }
            }
            catch { }
            //wejscie na ustawienia w razie potrzeby
            try
            {
                // Without a server address nothing else can work, so the user is sent to settings
                // and this activity is closed. The return skips starting services. This is not
                // done while an app upgrade is running.
                if (String.IsNullOrEmpty(Stale.Server) && !Stale.TrwaUpgradeApp)
                {
                    StartActivity(typeof(SettingsActivity));
                    this.Finish();
                    return;
                }
            }
            catch
            {
            }
            // słowniki i synchronizacja z serwerem
            StartService(new Intent(this, typeof(SlownikiService)));
            // Both services are started on every OnCreate that gets this far.
            StartService(new Intent(this, typeof(SyncService)));

            //ustawienia do slepych
            try
            {
                // In blind mode every key, the password field and the layout get the DlaSlepego
                // styling; the keys and field use the same value 40 that the key handlers apply.
                if (Stale.CzySlepy)
                {
                    if (btn1 != null) DlaSlepego.Singleton.Ustaw(ref btn1, 40);
                    if (btn2 != null) DlaSlepego.Singleton.Ustaw(ref btn2, 40);
                    if (btn3 != null) DlaSlepego.Singleton.Ustaw(ref btn3, 40);
                    if (btn4 != null) DlaSlepego.Singleton.Ustaw(ref btn4, 40);
                    if (btn5 != null) DlaSlepego.Singleton.Ustaw(ref btn5, 40);
                    if (btn6 != null) DlaSlepego.Singleton.Ustaw(ref btn6, 40);
                    if (btn7 != null) DlaSlepego.Singleton.Ustaw(ref btn7, 40);
                    if (btn8 != null) DlaSlepego.Singleton.Ustaw(ref btn8, 40);
                    if (btn9 != null) DlaSlepego.Singleton.Ustaw(ref btn9, 40);
                    if (btn0 != null) DlaSlepego.Singleton.Ustaw(ref btn0, 40);
                    if (btnOK != null) DlaSlepego.Singleton.Ustaw(ref btnOK, 40);
                    if (btnX != null) DlaSlepego.Singleton.Ustaw(ref btnX, 40);
                    if (etPass != null) DlaSlepego.Singleton.Ustaw(ref etPass, 40);

                    if (Layout != null) DlaSlepego.Singleton.Ustaw(ref Layout);
                }
            }
            catch { }
            try
            {
                // The title includes the version and Stale.StaNR; Receiver_SlownikiReceived
                // refreshes it when dictionary loading ends.
                Title = "ZALTARENMobile " + WersjaNumer.Wersja + " #: " + Stale.StaNR;
            }
            catch { }
            // ukryj klawiature
            try
            {
                // Input comes only from the on-screen keypad, so the system keyboard is hidden for
                // the password field.
                var inputManager = GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                if (inputManager != null && etPass != null)
                {
                    inputManager.HideSoftInputFromWindow(etPass.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
                }
            }
            catch { }
        }

        /// <summary>
        /// Ignored during an app upgrade; otherwise asks for confirmation before opening settings.
        /// </summary>
        private void Obrazek_Click(object sender, EventArgs e)
        {
            if (Stale.TrwaUpgradeApp)
            {
                return;
            }
            // Blind mode uses the dark dialog theme; every dialog in this class picks its builder
            // this way.
            var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
            builder.SetMessage(Napisy.Singleton.Get("go_to_settings"))
                .SetPositiveButton(Napisy.Singleton.Get("yes"), (senderAlert, args) =>
                {
                    StartActivity(typeof(SettingsActivity));
                })
                .SetNegativeButton(Napisy.Singleton.Get("no"), (senderAlert, args) => { })
                .Show();
        }

        private void Stale_SlownikiZaladowaneEvent(object sender, EventArgs e)
        {
            // The new loaded state arrives as a boxed bool in sender; any other sender counts as
            // not loaded.
            bool Gotowe = sender is bool && (bool)sender;
            UstawButtony(Gotowe);

        }

        protected override void OnResume()
        {
            base.OnResume();
            // Po powrocie z SettingsActivity (lub innej aktywności) wczytaj aktualne wartości z prefs
            try
            {
                // SettingsActivity may have changed the server or key, so both are reloaded from
                // preferences on every resume.
                var p = new SharedPrefsManager(this.ApplicationContext);
                Stale.Server = p.getGateAdress();
                Stale.ApiKey = p.getApiKey();
            }
            catch { }
            try { if (Stale.SlownikiZaladowane) dialog.Dismiss(); } catch { }
            // Receivers are live only between OnResume and OnPause, so broadcasts sent while the
            // activity is in the background are not handled here.
            if (!_dictReceiverRegistered) { RegisterReceiver(slownikiReceiver, new IntentFilter("pl.zaltaren.s4mobilex.SLOWNIKI")); _dictReceiverRegistered = true; }
            if (!_upgradeReceiverRegistered) { RegisterReceiver(upgradeReceiver, new IntentFilter(UpgradeBroadcastReceiver.ACTION_UPGRADE)); _upgradeReceiverRegistered = true; }
            try
            {
                // The password is cleared on every return to this screen, including when coming
                // back from MainActivity.
                if (etPass == null)
                    etPass = FindViewById<EditText>(Resource.Id.editTextHasloLogin);
                if (etPass != null)
                    etPass.Text = string.Empty;
            }
            catch { }
        }

        

        protected override void OnPause()
        {
            base.OnPause();
            // Mirrors OnResume, so each receiver is unregistered exactly once.
            if (_dictReceiverRegistered) { UnregisterReceiver(slownikiReceiver); _dictReceiverRegistered = false; }
            if (_upgradeReceiverRegistered) { UnregisterReceiver(upgradeReceiver); _upgradeReceiverRegistered = false; }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                // If the menu cannot be inflated, false tells the system to show no menu.
                MenuInflater.Inflate(Resource.Menu.MainMenu, menu);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Menu actions are blocked during an app upgrade.
            if (Stale.TrwaUpgradeApp)
            {
                return false;
            }
            try
            {
                int id = item.ItemId;
                if (id == Resource.Id.menu_settings)
                {
                    StartActivity(typeof(SettingsActivity));
                    return true;
                }
                else if (id == Resource.Id.menu_info)
                {
                    // Wszystko is set before Show so the fragment reads it when it is displayed.
                    InfoFragment info = new InfoFragment();
                    info.Wszystko = true;
                    info.Show(SupportFragmentManager, "info");
                    return true;
                }



            }
            catch
            {
            }
            // Items not handled above, and any failure, fall back to the base behaviour.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns true only when the server's version string exactly matches WersjaNumer.Wersja.
        /// It uses its own HttpClient and a local Refit client, separate from the apiClient field.
        /// </summary>
        private async Task<bool> SprawdzWersje()
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // An invalid Stale.Server makes the Uri constructor throw, and that exception
                    // reaches the rethrow below.
                    httpClient.BaseAddress = new System.Uri(Stale.Server);
                    var apiClient = RestService.For<IApiInterface>(httpClient);
                    // Quotes are stripped because the value can arrive as a JSON string:
                    // "\"1.2.3\"" becomes 1.2.3. A null response becomes "", which counts as a
                    // mismatch unless the local version is also empty.
                    string webVersion = (await apiClient.Wersja())?.Replace("\"", "") ?? "";
                    // Any difference, even an older server version, counts as a mismatch and leads
                    // to the update flow in BtnOK_Click.
                    if (webVersion != WersjaNumer.Wersja)
                    {
                        Logging.Info(this, $"API Wersja: server {webVersion} {Napisy.Singleton.Get("present")} {WersjaNumer.Wersja}");
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                throw; // błąd połączenia to nie inna wersja: BtnOK_Click pokazuje brak połączenia
            }
        }

        /// <summary>
        /// Notification channels exist only from Android 8.0 (API 26), so older versions return at
        /// once.
        /// </summary>
        void CreateNotificationChannel()
        {
            try
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.O) return;
                var channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", Android.App.NotificationImportance.Default)
                {
                    Description = "Firebase Cloud Messages appear in this channel"
                };
                var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
                notificationManager?.CreateNotificationChannel(channel);
            }
            catch { }
        }

        /// <summary>
        /// Handles the dictionary status broadcast. MESSAGE can be "end", "error" or "update", and
        /// any other value is ignored.
        /// </summary>
        void Receiver_SlownikiReceived(object sender, EventArgs e)
        {
            try
            {
                if (sender is Intent intent)
                {
                    string status = intent.GetStringExtra("MESSAGE");
                    // "end" means dictionaries are ready. The dialog is closed and the title
                    // refreshed, because StaNR may be known only now.
                    if (status == "end")
                    {
                        if (dialog != null) dialog.Dismiss();
                        try { Title = "ZALTARENMobile " + WersjaNumer.Wersja + " #: " + Stale.StaNR; } catch { }
                        // If OK was pressed too early, the click is replayed once, but only in
                        // online mode; the flag is cleared first so the replay cannot loop.
                        if (ClickedOk)
                        {
                            ClickedOk = false;
                            if (Stale.CzyPracaOnline && btnOK != null)
                            {
                                btnOK.CallOnClick();
                            }
                        }
                    }
                    else if (status == "error")
                    {
                        if (dialog != null) dialog.Dismiss();
                        var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                        
                    }
                    else if (status == "update")
                    {
                        // BtnOK_Click sends "update" on a version mismatch, and this is where that
                        // leads to starting UpgradeService. It works only while the activity is
                        // resumed, because the receiver is registered only then.
                        StartService(new Intent(this, typeof(UpgradeService)));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles upgrade progress. On "end" it launches the package installer for the downloaded
        /// file; on "error" it shows a message chosen by ERROR_CODE.
        /// </summary>
        void Receiver_UpgradeReceived(object sender, EventArgs e)
        {
            try
            {
                if (sender is Intent intent)
                {
                    string status = intent.GetStringExtra("MESSAGE");
                    if (status == "end")
                    {
                        // zamknij dialog progresu (jeśli jeszcze widoczny)
                        if (dialog != null) dialog.Dismiss();

                        // UPGRADE_FILEPATH holds the path of the downloaded package file.
                        string filePath = intent.GetStringExtra("UPGRADE_FILEPATH");
                        Java.IO.File file = new Java.IO.File(filePath);

                        Android.Net.Uri fileUri = null;
                        try
                        {
                            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                            {
                                fileUri = AndroidX.Core.Content.FileProvider.GetUriForFile(this.ApplicationContext, this.ApplicationContext.PackageName + ".fileprovider", file);
                            }
                            else
                            {
                                fileUri = Android.Net.Uri.FromFile(file);
                            }
                        }
                        catch
                        {
                            fileUri = Android.Net.Uri.FromFile(file);
                        }
                        // The grant flags let the installer read the content URI; the MIME type
                        // marks the data as an Android package.
                        Intent installIntent = new Intent(Intent.ActionInstallPackage)
                            .AddFlags(ActivityFlags.GrantReadUriPermission)
                            .AddFlags(ActivityFlags.GrantWriteUriPermission)
                            .AddFlags(ActivityFlags.GrantPersistableUriPermission)
                            .SetDataAndType(fileUri, "application/vnd.android.package-archive");
                        try
                        {
                            // Only AndroidException is caught here and shown in a dialog; other
                            // failures end in the outer catch with no message.
                            this.StartActivity(installIntent);
                        }
                        catch (Android.Util.AndroidException exception)
                        {
                            Logging.Error(this, exception);
                            var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                            builder.SetMessage(Napisy.Singleton.Get("error_installing_update") + " " + exception.Message)
                                .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { })
                                .Show();
                        }
                    }
                    else if (status == "error")
                    {
                        if (dialog != null) dialog.Dismiss();
                        // A missing ERROR_CODE reads as 0 and so shows the download-error message.
                        // 1 shows the save error, and any other value, such as 7, shows "Update
                        // error 7".
                        int errorCode = intent.GetIntExtra("ERROR_CODE", 0);
                        if (errorCode == 0)
                        {
                            var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                            builder.SetMessage(Napisy.Singleton.Get("error_downloading_update"))
                                .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { })
                                .Show();
                        }
                        else if (errorCode == 1)
                        {
                            var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                            builder.SetMessage(Napisy.Singleton.Get("error_saving_update"))
                                .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { })
                                .Show();
                        }
                        else
                        {
                            var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                            builder.SetMessage("Update error " + errorCode.ToString())
                                .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { })
                                .Show();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Deletes the last character. It also resets the error background left by a failed login,
        /// or reapplies the blind-mode styling.
        /// </summary>
        private void BtnX_Click(object sender, EventArgs e)
        {
            try
            {
                //ustawienie slepych
                if (Stale.CzySlepy)
                {
                    if (etPass != null) DlaSlepego.Singleton.Ustaw(ref etPass, 40);
                }
                else
                {
                    if (etPass != null) etPass.SetBackgroundColor(Color.Transparent);
                }
                if (etPass != null)
                {
                    // Example: for "1234", index is 4, so the text becomes "123" and the cursor
                    // goes to position 3. An empty field is left as it is.
                    int index = etPass.Text != null ? etPass.Text.Length : 0;
                    if (index > 0)
                    {
                        etPass.Text = etPass.Text.Remove(index - 1, 1);
                        etPass.SetSelection(index - 1);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// A long press on X clears the whole password.
        /// </summary>
        private void BtnX_LongClick(object sender, View.LongClickEventArgs e)
        {
            try
            {
                if (etPass != null)
                {
                    etPass.Text = "";
                }
            }
            catch { }
        }

        /// <summary>
        /// Shared by all digit keys. It appends the pressed button's own label, so the digit comes
        /// from the layout text, not from a mapping.
        /// </summary>
        private void Btn_Click(object sender, EventArgs e)
        {
            try
            {
                //ustawienie slepych
                if (Stale.CzySlepy)
                {
                    if (etPass != null) DlaSlepego.Singleton.Ustaw(ref etPass, 40);
                }
                else
                {
                    if (etPass != null) etPass.SetBackgroundColor(Color.Transparent);
                }
                // The sender is the clicked button; anything that is not a Button adds nothing.
                var btn = sender as Button;
                if (btn != null && etPass != null)
                {
                    etPass.Append(btn.Text);
                }
            }
            catch { }
        }

        /// <summary>
        /// Drives the login chain. Shown dialogs and the shift-open callback continue the flow
        /// later. The button is disabled while requests run and re-enabled in the finally block on
        /// every exit from the try block.
        /// </summary>
        private async void BtnOK_Click(object sender, EventArgs e)
        {
            if (Stale.TrwaUpgradeApp)
            {
                return;
            }
            // The field is looked up again in case OnCreate could not find it.
            if (etPass == null)
            {
                try { etPass = FindViewById<EditText>(Resource.Id.editTextHasloLogin); } catch { }
            }
            if (etPass != null)
            {
                // An empty password is marked orange and nothing is sent.
                if (etPass.Text == null || etPass.Text.Length == 0)
                {
                    try { etPass.SetBackgroundColor(Color.Orange); } catch { }
                    return;
                }
            }

            // If the field could not be found at all, login goes on with an empty password.
            string haslo = etPass != null ? etPass.Text : string.Empty;

            //przejście do ustawień jeżeli nie ma adresu serwera
            if (String.IsNullOrEmpty(Stale.Server) && !Stale.TrwaUpgradeApp)
            {
                var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                builder.SetMessage(Napisy.Singleton.Get("no_connection"))
                    .SetPositiveButton(Napisy.Singleton.Get("yes"), (senderAlert, args) =>
                    {
                        StartActivity(typeof(SettingsActivity));
                    })
                    .SetNegativeButton(Napisy.Singleton.Get("no"), (senderAlert, args) => { })
                    .Show();
                return;
            }


            // Ustaw max ProgressBar przed wyświetleniem fragmentu
            if (PasekPostepu != null)
            {
                // Progress maximum set to 5.
                try { PasekPostepu.Max = 5; } catch { }
            }

            // Pokaż ProgressFragment
            string ProgressFragmentTag = "progress-05";
            // The tag ties this show to the DismissSafe calls below, which close the same fragment
            // on every path.
            ProgressFragment.ShowSafe(SupportFragmentManager, ProgressFragmentTag);
            

            try
            {
                if (etPass != null) etPass.SetBackgroundColor(Color.Transparent);
                if (Stale.CzySlepy && etPass != null) DlaSlepego.Singleton.Ustaw(ref etPass, 40);

                // Disabled while awaiting, so repeated taps cannot start parallel logins.
                if (btnOK != null) { btnOK.Enabled = false; }

                // With dictionaries not yet loaded, the attempt is deferred: ClickedOk makes the
                // "end" dictionary broadcast press OK again.
                if (!Stale.SlownikiZaladowane)
                {
                    ClickedOk = true;
                    ProgressFragment.DismissSafe(SupportFragmentManager, ProgressFragmentTag);
                    return;
                }

                // Sprawdzenie wersji aplikacji względem wersji na serwerze
                bool sprawdzeniewersji = await SprawdzWersje();
                // The progress fragment is closed once the version check finishes; a thrown
                // exception instead closes it in the catch block.
                ProgressFragment.DismissSafe(SupportFragmentManager, ProgressFragmentTag);
                if (!sprawdzeniewersji)
                {
                    // On a version mismatch, the same SLOWNIKI broadcast is sent with "update",
                    // and Receiver_SlownikiReceived then starts UpgradeService.
                    Intent intentup = new Intent("pl.zaltaren.s4mobilex.SLOWNIKI");
                    intentup.PutExtra("MESSAGE", "update");
                    this.SendBroadcast(intentup);
                    return;
                }

                // A fresh Operator is created before each login attempt.
                Stale.Operator = new TelraLia.Operator();

                int wynikLogowania = await RestApi.Zaloguj(haslo);

                // The password is cleared after every answered login attempt, successful or not.
                if (etPass != null) etPass.Text = string.Empty;

                // Negative results are handled case by case; any other value, such as 0 or a
                // positive number, is treated as a successful login.
                switch (wynikLogowania)
                {
                    // -1, -2 and -4 only turn the field red.
                    case -1:
                        if (etPass != null) etPass.SetBackgroundColor(Color.Red);
                        return;
                    case -2:
                    case -4:
                        if (etPass != null) etPass.SetBackgroundColor(Color.Red);
                        return;
                    // -3 shows the device_not_added_to_pos message and offers to open settings.
                    case -3:
                        {
                            var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                            builder.SetMessage(Napisy.Singleton.Get("device_not_added_to_pos"))
                                .SetPositiveButton(Napisy.Singleton.Get("yes"), (senderAlert, args) =>
                                {
                                    StartActivity(typeof(SettingsActivity));
                                })
                                .SetNegativeButton(Napisy.Singleton.Get("no"), (senderAlert, args) => { })
                                .Show();
                        }
                        return;
                    default:

                        // The client is stored now so the shift step and ZakonczenieLogowania can
                        // use it after this method returns.
                        apiClient = RestApi.Api;
                        Stale.IDZmiany = await RestApi.CzyOtwartaZmiana();
                        // A negative shift id means no shift is open.
                        if (Stale.IDZmiany < 0)
                        {
                            Uprawnienia up = null;
                            // Finds the shift-opening permission in the logged-in user's
                            // permission list; a missing list or entry leaves up as null.
                            try { if (Stale.ListaUprawnien != null) up = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.OtwarcieZmiany).FirstOrDefault(); } catch { }
                            if (up != null)
                            {
                                // The user is asked only if the permission exists and is neither
                                // Brak nor Blokada; otherwise the method returns with no message.
                                if (up.Moc != EnumMocUprawnien.Brak && up.Moc != EnumMocUprawnien.Blokada)
                                {
                                    var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                                    var message = Napisy.Singleton.Get("open_shift");
                                    var yesText = Napisy.Singleton.Get("yes");
                                    var noText = Napisy.Singleton.Get("no");
                                    // Answering yes raises this event, which runs
                                    // LoginActivity_ChceOtwieracZmiane after this method has
                                    // already returned and re-enabled OK.
                                    ChceOtwieracZmiane = LoginActivity_ChceOtwieracZmiane;
                                    builder.SetMessage(message)
                                        .SetPositiveButton(yesText, (senderAlert, args) =>
                                        {
                                            ChceOtwieracZmiane?.Invoke(null, EventArgs.Empty);
                                        })
                                        .SetNegativeButton(noText, (senderAlert, args) => { })
                                        .SetCancelable(false)
                                        .Show();
                                }
                            }
                            return;
                        }

                        // With an open shift, login finishes without asking anything.
                        ZakonczenieLogowania();

                        return;
                }
            }
            catch (Exception ex)
            {
                ProgressFragment.DismissSafe(SupportFragmentManager, ProgressFragmentTag);
                if (etPass != null) etPass.SetBackgroundColor(Color.Orange);
                var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                builder.SetMessage(Napisy.Singleton.Get("no_connection") + ex.Message)
                    .SetPositiveButton(Napisy.Singleton.Get("yes"), (senderAlert, args) =>
                    {
                        StartActivity(typeof(SettingsActivity));
                    })
                    .SetNegativeButton(Napisy.Singleton.Get("no"), (senderAlert, args) => { })
                    .Show();
            }
            finally
            {
                // Runs on every path after the try begins, including the early returns inside the
                // switch.
                if (btnOK != null) { btnOK.Enabled = true; }
            }

        }

        /// <summary>
        /// Tries to open a shift and re-reads its id if that worked. ZakonczenieLogowania runs
        /// either way and reports no_shift_opened if the id is still negative.
        /// </summary>
        private async void LoginActivity_ChceOtwieracZmiane(object sender, EventArgs e)
        {
            try
            {
                bool ok = await RestApi.OtworzZmiane();
                if (ok)
                {
                    // Uses the apiClient field set in BtnOK_Click; a failure leaves Stale.IDZmiany
                    // unchanged.
                    try { Stale.IDZmiany = await apiClient.CzyOtwartaZmiana(); } catch { }
                }
                ZakonczenieLogowania();
            }
            catch { }
        }

        /// <summary>
        /// Final login step, run after a shift is confirmed open. It loads session data into Stale
        /// and opens MainActivity.
        /// </summary>
        private async void ZakonczenieLogowania()
        {
            // Does nothing while an app upgrade is running.
            if (Stale.TrwaUpgradeApp)
            {
                return;
            }
            try
            {
                // Without an open shift, a message is shown that can only be closed with OK.
                if (Stale.IDZmiany < 0)
                {
                    var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                    builder.SetMessage(Napisy.Singleton.Get("no_shift_opened"))
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { })
                        .SetCancelable(false)
                        .Show();
                    return;
                }

                if (Stale.Operator != null)
                {
                    bool czy_glowne_stanowisko = false;
                    try
                    {
                        // If the main station is not working, only a toast is shown; login
                        // continues, and any error here is ignored.
                        czy_glowne_stanowisko = await apiClient.CzyGlowneStanowisko();
                        if (!czy_glowne_stanowisko)
                        {
                            Toast.MakeText(this, Napisy.Singleton.Get("main_pos_not_working"), ToastLength.Long).Show();
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // Payment forms are loaded on a best-effort basis; a failure leaves the
                        // earlier value in place.
                        Stale.FormyPlatnosci =  await apiClient.FormyPlatnosci();
                    }
                    catch
                    {
                    }

                    // Parameters are fetched only when Stale does not have them yet, so later
                    // logins in the same process reuse them.
                    if (Stale.Parametry == null)
                    {
                        try
                        {
                            var pars = await apiClient.Parametry();
                            if (pars != null)
                            {
                                // Only the first returned parameter set is used; an empty list
                                // leaves Parametry null.
                                Stale.Parametry = pars.FirstOrDefault();

                            }
                        }
                        catch
                        {
                        }
                    }

                    // Without parameters, the session cannot start, so the user is sent to
                    // settings.
                    if (Stale.Parametry == null)
                    {
                        var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                        builder.SetMessage(Napisy.Singleton.Get("no_parameters"))
                            .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) =>
                            {
                                StartActivity(typeof(SettingsActivity));
                            })
                            .Show();
                        return;
                    }


                    // Copies the parameter that decides whether MainActivity starts on the table
                    // chart.
                    Stale.CzyPokazujemyGrafikStolikow = Stale.Parametry.PAR_CzyStartSprzedazyNaGrafiku;

                    // Logs the transition to the server; a failure is ignored.
                    try { await RestApi.SendMessage($"Start mainActivity z loginActivity"); } catch { }

                    try
                    {
                        // This activity is not finished, so going back from MainActivity returns
                        // here, and OnResume clears the password.
                        this.StartActivity(typeof(MainActivity));
                    }
                    catch (Exception e)
                    {
                        var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                        builder.SetMessage(e.Message)
                            .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { })
                            .Show();
                    }

                }
            }
            catch (Exception ex)
            {
                // Unexpected errors are reported as a connection problem with the exception
                // message, and the user is offered a jump to settings.
                if (etPass != null) etPass.SetBackgroundColor(Color.Orange);
                var builder = Stale.CzySlepy ? new AlertDialog.Builder(this, Resource.Style.BlackNightAlertDialogTheme) : new AlertDialog.Builder(this);
                builder.SetMessage(Napisy.Singleton.Get("no_connection") + ex.Message)
                    .SetPositiveButton(Napisy.Singleton.Get("yes"), (senderAlert, args) =>
                    {
                        StartActivity(typeof(SettingsActivity));
                    })
                    .SetNegativeButton(Napisy.Singleton.Get("no"), (senderAlert, args) => { })
                    .Show();
            }
            finally
            {
                // Re-enables OK, which may already be enabled if BtnOK_Click finished earlier.
                if (btnOK != null) { btnOK.Enabled = true; }
            }
        }


    }
}
