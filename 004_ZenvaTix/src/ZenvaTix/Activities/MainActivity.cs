/*
 * Main screen shown after login. OnCreate starts the logging and crash reporting, picks the normal
 * or blind-mode layout and theme, adds the bill list fragment, and subscribes to the connection,
 * main-station and message events on Stale. The toolbar color is the visible state that these
 * pieces share: UstawKolorPaska recomputes it on startup, on every connection or main-station
 * change, and when an online broadcast arrives. Broadcast receivers are registered in OnResume and
 * unregistered in OnPause, while the Stale subscriptions made in OnCreate are removed in
 * OnDestroy. The floating button starts a new bill only for operators holding the bill-creation
 * permission, and the back button logs out after confirmation.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.Navigation;
using Google.Android.Material.Snackbar;
using TelraLia;
using ZenvaTix.Fragments;
using Firebase.Crashlytics;

using Android.Views;
using Android.Util;
using AndroidX.Core.Content; // do rozwiązania atrybutu motywu
using System.Linq;
using Android.Graphics.Drawables;
using Android.Graphics;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace ZenvaTix
{
    /// <summary>
    /// ScreenOrientation.Locked keeps whatever rotation the device had when the activity started,
    /// so the activity is not recreated by turning the device.
    /// </summary>
    [Activity(Label = "ZALTAREN", ScreenOrientation = ScreenOrientation.Locked)]
    public class MainActivity : AppCompatActivity
    {
        SlownikiBroadcastReceiver receiver;
        /// <summary>
        /// Receiver for the ONLINE broadcast. It is created in OnCreate, registered only while the
        /// activity is resumed, and its handler is detached in OnDestroy.
        /// </summary>
        OnlineBroadcastReceiver onlineReceiver;
        /// <summary>
        /// Found in OnCreate. If the layout has no toolbar it stays null, and UstawKolorPaska then
        /// returns without doing anything.
        /// </summary>
        Toolbar toolbar;
        /// <summary>
        /// Kept as a field so KelnerAdapter_ItemClick can redraw the waiter grid after a selection;
        /// it is replaced each time the waiter dialog opens.
        /// </summary>
        KelnerAdapter kelnerAdapter;

        /// <summary>
        /// Each setup step sits in its own try block, so a failure in one step, such as a missing
        /// view, does not stop the steps after it; the activity may therefore run with only part of
        /// its setup done.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Any exception from App.Instance.Init is swallowed, and startup carries on
                // without it.
                App.Instance.Init();
            }
            catch (Exception ex)
            {
                // nie zatrzymujemy startu z powodu nieobowiązkowego modułu
            }            

            try
            {
                // logger musi być zainicjalizowany możliwie jak najwcześniej
                Logging.Initialize();
                // After the logger starts, unhandled exceptions are routed to it; the Info entry
                // that follows marks each start of this screen in the log.
                Logging.WireGlobalExceptionHandlers();
                Logging.Info<Type>(typeof(MainActivity), "App started", null, nameof(OnCreate));
            }
            catch (Exception ex)
            {
                // nie zatrzymujemy aplikacji z powodu błędu loggera
            }

            try
            {
                // A breadcrumb is written to the crash reports. The user id and name are then set
                // from the logged-in operator, or "unknown" when there is none, so a crash can be
                // tied to the operator who hit it.
                FirebaseCrashlytics.Instance.Log($"{nameof(MainActivity)}.{nameof(OnCreate)}");
                if (Stale.Operator != null)
                {
                    try
                    {
                        FirebaseCrashlytics.Instance.SetUserId(Stale.Operator.OPR_ID.ToString());
                        FirebaseCrashlytics.Instance.SetCustomKey("OperatorName", Stale.Operator.OPR_Imie + " " + Stale.Operator.OPR_Nazwisko);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                    try
                    {
                        FirebaseCrashlytics.Instance.SetUserId("unknown");
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }

            try
            {
                // In blind mode SetTheme must run before SetContentView, because the theme is
                // applied when views are inflated; the dark blind theme would not reach views that
                // already exist.
                if (!Stale.CzySlepy)
                    SetContentView(Resource.Layout.activity_main);
                else
                {
                    // ustaw temat dla niewidomych przed załadowaniem widoków
                    SetTheme(Resource.Style.Theme_S_blindDark);
                    SetContentView(Resource.Layout.activity_main_s);
                }
            }
            catch (Exception ex)
            {
                // nie zatrzymujemy aplikacji jeżeli nie załadujemy layoutu
            }

            try
            {
                // The title joins the version number with the operator's surname. With no
                // operator, or if reading it throws, the surname part stays an empty string.
                toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                if (toolbar != null)
                {
                    string nazwisko = string.Empty;
                    try
                    {
                        if (Stale.Operator != null)
                        {
                            nazwisko = Stale.Operator.OPR_Nazwisko;
                        }
                    }
                    catch (Exception ex)
                    {
                        // nie zatrzymujemy aplikacji z powodu brakującego operatora na starcie
                    }
                    toolbar.Title = "v." + WersjaNumer.Wersja + " " + nazwisko;

                    try
                    {
                        // Registering the toolbar as the action bar is what makes the menu from
                        // OnCreateOptionsMenu appear in it; if this fails, the toolbar still shows
                        // its title and color.
                        SetSupportActionBar(toolbar); // to tutaj powinno być, ale dopuszczamy do nieudanego załadowania
                    }
                    catch (Exception ex)
                    {
                        // nie zatrzymujemy aplikacji
                    }
                }
            }
            catch (Exception ex)
            {
                // nie zatrzymujemy aplikacji jeżeli nie załadujemy toolbara
            }

            try
            {
                // After the activity is recreated, the fragment manager restores the previous
                // fragment by itself; adding another one here would put a second bill list into
                // the container.
                if (savedInstanceState == null) // po odtworzeniu stanu fragment wraca sam
                    SupportFragmentManager.BeginTransaction().Add(Resource.Id.fragment_container, new RachunekListaFragment()).Commit();
            }
            catch(Exception ex)
            {
            }

            try
            {
                // Sets the initial color as soon as the toolbar is known; later changes arrive
                // through the Stale events and the online receiver.
                UstawKolorPaska();
            }
            catch (Exception ex)
            {
            }            

            try
            {
                var fab = FindViewById<FloatingActionButton>(Resource.Id.fab); 
                if(fab != null)
                {
                    // In blind mode the button is passed by ref to DlaSlepego.Ustaw, so the helper
                    // can change or replace the local reference.
                    fab.Click += FabOnClick;

                    if(Stale.CzySlepy)
                    {
                        DlaSlepego.Singleton.Ustaw(ref fab);
                    }
                }                
            }
            catch (Exception ex)
            {
                // nie zatrzymujemy aplikacji jeżeli nie załadujemy fab
            }

            // promień akcji
            try
            {
                // The receiver is only created here. It is registered in OnResume, so online
                // broadcasts are handled only while this screen is in the foreground.
                onlineReceiver = new OnlineBroadcastReceiver();
                onlineReceiver.OnlineReceived += Receiver_OnlineReceived;
            }
            catch (Exception ex)
            {
            }            

            try
            {
                // wymuszamy aktywność połączenia w tle
                Stale.ZmianaStanuPolaczenia += Stale_ZmianaStanuPolaczeniaLubStanowiskaGlownego;
                // Connection changes and main-station changes share one handler, because both only
                // change the toolbar color.
                Stale.ZmianaStanuStanowiskaGlownego += Stale_ZmianaStanuPolaczeniaLubStanowiskaGlownego;
                Stale.UstawZdarzeniePolaczenia();
            }
            catch (Exception ex)
            {
            }

            try
            {
                // pokaż okno informacyjne o nowej wersji, jeżeli operator ma prawa do bazy
                Uprawnienia up = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.Admin_bazy_oraz_konfiguracja_modulow).FirstOrDefault();
                // FirstOrDefault returns null when the operator lacks the admin permission, and
                // the popup is then skipped. It is also skipped for any level other than
                // ControlModify or FullControl, and when the stored version equals the current
                // one.
                if (up != null)
                {
                    if (up.Moc == EnumMocUprawnien.ControlModify || up.Moc == EnumMocUprawnien.FullControl)
                    {
                        // The version stored in shared preferences is compared with the running
                        // version, so the info popup appears for a version the stored value does
                        // not match.
                        SharedPrefsManager manager = new SharedPrefsManager(this.ApplicationContext);
                        if (WersjaNumer.Wersja != manager.getWersja())
                        {
                            InfoFragment fragment = new InfoFragment();
                            fragment.Show(SupportFragmentManager, "info");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            try
            {
                // Each MaszWiadomosci event starts ActivityWiadomosc on top of this screen, for as
                // long as the subscription lasts (until OnDestroy).
                Stale.MaszWiadomosci += Stale_MaszWiadomosci;
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Ignores the sender and arguments and only recolors the toolbar from the current values
        /// on Stale.
        /// </summary>
        private void Stale_ZmianaStanuPolaczeniaLubStanowiskaGlownego(object sender, EventArgs e)
        {
            try
            {
                UstawKolorPaska();
            }
            catch (Exception ex)
            {
            }
        }

        private void Stale_MaszWiadomosci(object sender, EventArgs e)
        {
            try
            {
                // uruchamiamy okno z wiadomością
                StartActivity(typeof(ActivityWiadomosc));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The checks run in priority order. Blind mode always gets yellow text on black, whatever
        /// the connection. Otherwise offline gives red, online with the main station down gives
        /// orange, and a fully working state gives the theme's colorPrimaryDark. For example,
        /// offline in blind mode still shows black.
        /// </summary>
        private void UstawKolorPaska()
        {
            try
            {
                if (toolbar == null) return;

                // kolor zależny od stanu połączenia 
                // dla niewidomych czarny na żółto                
                if (Stale.CzySlepy)
                {
                    toolbar.Background = new ColorDrawable(Android.Graphics.Color.Black);
                    toolbar.SetTitleTextColor(Android.Graphics.Color.Yellow);
                }
                else if (!Stale.CzyPracaOnline)
                {
                    toolbar.Background = new ColorDrawable(Android.Graphics.Color.Red);
                }
                else if (!Stale.CzyPracujeStanowiskoGlowne)
                {
                    toolbar.Background = new ColorDrawable(Android.Graphics.Color.Orange);
                }
                else // połączony i stanowisko główne zwykły to statusbarcolor w stylach
                {                    
                    Android.Util.TypedValue typedValue = new Android.Util.TypedValue();
                    // Resolving with resolveRefs true leaves ResourceId pointing at the color
                    // resource, which ContextCompat then turns into an ARGB value.
                    bool bRes = Theme.ResolveAttribute(Android.Resource.Attribute.ColorPrimaryDark, typedValue, true);

                    if (bRes)
                    {                        
                        int intColor = 0;
                        try
                        {
                            intColor = ContextCompat.GetColor(this, typedValue.ResourceId);
                        }
                        catch (Exception ex)
                        {
                        }

                        // Zero is what remains when the lookup throws, and in that case the
                        // current background, possibly red or orange, is left unchanged. A color
                        // that really resolves to 0 is treated the same way.
                        if (intColor != 0)
                        {
                            toolbar.Background = new ColorDrawable(new Android.Graphics.Color(intColor));
                        }
                    }                                
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// pojawiło się połączenie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Receiver_OnlineReceived(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    FirebaseCrashlytics.Instance.Log($"{nameof(Receiver_OnlineReceived)}");
                }
                catch (Exception ex)
                {
                }

                // The handler acts only when the sender is an Intent; any other sender is ignored.
                if (sender is Android.Content.Intent)
                {
                    UstawKolorPaska();

                    if (Stale.CzyPracaOnline)
                    {
                        // The cast relies on the container holding the bill list fragment, which
                        // OnCreate and the table-view toggle put there. If it holds another
                        // fragment, the cast throws, the outer catch takes it, and the list is not
                        // refreshed.
                        RachunekListaFragment currentFragment = (RachunekListaFragment)SupportFragmentManager.FindFragmentById(Resource.Id.fragment_container);
                        if (currentFragment != null)
                        {
                            try
                            {
                                currentFragment.RefreshList();
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
            }
        }

 

        /// <summary>
        /// The system back action is held back until the operator confirms. On "yes" the server
        /// logout is awaited, then the local Stale state is cleared, and only then does
        /// base.OnBackPressed close the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                AlertDialog.Builder builder;
                if (Stale.CzySlepy)
                {
                    // Blind mode uses the blind dialog style so the confirmation matches the black
                    // high-contrast theme.
                    builder = new AlertDialog.Builder(this, Resource.Style.Theme_S_blind); // na czarno            
                }
                else
                {
                    builder = new AlertDialog.Builder(this);
                }

                builder.SetMessage(Napisy.Singleton.Get("logout_sure"))
                .SetPositiveButton(Napisy.Singleton.Get("yes"), async (a, b) =>
                {
                    try
                    {
                        var response = await RestApi.Logout(Stale.Operator.OPR_ID);
                        Stale.Logout();
                        base.OnBackPressed();
                    }
                    catch (Exception ex)
                    {
                        // If the server call or the local logout throws, the message appears in a
                        // toast and the screen stays open, because base.OnBackPressed is never
                        // reached.
                        Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    }
                })
                .SetNegativeButton(Napisy.Singleton.Get("no"), (a, b) =>
                {

                })
                .Show();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs each time the screen returns to the foreground, including after the bill screens
        /// opened from it.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();


            try
            {
                try
                {
                    FirebaseCrashlytics.Instance.Log($"{nameof(MainActivity)}.{nameof(OnResume)}");
                }
                catch (Exception ex)
                {
                }

                if (receiver != null)
                {
                    // Both receivers are registered only while resumed; OnPause removes them,
                    // which keeps each registration paired with one unregistration.
                    RegisterReceiver(receiver, new IntentFilter("pl.zaltaren.s4mobilex.SLOWNIKI"));
                }

                if (onlineReceiver != null)
                {
                    RegisterReceiver(onlineReceiver, new IntentFilter("pl.zaltaren.s4mobilex.ONLINE"));
                }

                // Clears the current bill whenever this list screen becomes active again, so
                // FabOnClick or another screen must set a fresh one before it is used.
                Stale.Rachunek = null;
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Each unregistration has its own try, so a failure with the first receiver does not leave
        /// the second one registered. base.OnPause is called last, after the receivers are removed.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                if (receiver != null)
                {
                    try
                    {
                        UnregisterReceiver(receiver);
                    }
                    catch (Exception ex)
                    {
                    }
                }
                if (onlineReceiver != null)
                {
                    try
                    {
                        UnregisterReceiver(onlineReceiver);
                    }
                    catch (Exception ex)
                    {
                    }
                }                
            }
            catch(Exception ex)
            {

            }

            try
            {
                try
                {
                    FirebaseCrashlytics.Instance.Log($"{nameof(MainActivity)}.{nameof(OnPause)}");
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {
            }

            base.OnPause();
        }

        /// <summary>
        /// Blind mode inflates its own menu resource; returning false after a failure means no menu
        /// is shown.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                if (Stale.CzySlepy)
                {
                    MenuInflater.Inflate(Resource.Menu.menu_blind, menu);
                }
                else
                {
                    MenuInflater.Inflate(Resource.Menu.menu, menu);
                }                

                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// The table-view toggle is hidden in blind mode, while the waiters item is always made
        /// visible.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            try
            {
                if (menu != null)
                {
                    IMenuItem itemlista = menu.FindItem(Resource.Id.action_old_new_list);
                    if (itemlista != null)
                    {
                        itemlista.SetVisible(!Stale.CzySlepy);
                    }

                    IMenuItem itemkel = menu.FindItem(Resource.Id.action_kelnerzy);
                    if (itemkel != null)
                    {
                        itemkel.SetVisible(true);
                    }
                }
            }
            catch(Exception ex)
            {

            }

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // While Stale.TrwaUpgradeApp is set, every menu selection is consumed with true and
            // nothing happens.
            if (Stale.TrwaUpgradeApp) return true;

            try
            {
                int id = item.ItemId;
                if (id == Resource.Id.action_settings)
                {
                    try
                    {
                        StartActivity(typeof(SettingsActivity));
                    }
                    catch (Exception ex)
                    {
                    }
                    return true;
                }
                else if (id == Resource.Id.action_download)
                {
                    // pobranie jak przy logowaniu: UpgradeService, po pobraniu prośba o instalację
                    var odbiornik = new UpgradeBroadcastReceiver();
                    // A new receiver is created for each download request. It unregisters itself
                    // on the first broadcast it gets, whatever the message, and only an "end"
                    // message opens the package installer.
                    odbiornik.UpgradeReceived += (s, e) =>
                    {
                        UnregisterReceiver(odbiornik);
                        var intent = s as Intent;
                        // The downloaded file path from UPGRADE_FILEPATH is wrapped by
                        // FileProvider under the authority PackageName + ".fileprovider". The
                        // installer therefore gets a content URI together with a read grant,
                        // rather than a raw file path.
                        if (intent?.GetStringExtra("MESSAGE") == "end")
                            StartActivity(new Intent(Intent.ActionInstallPackage).AddFlags(ActivityFlags.GrantReadUriPermission)
                                .SetDataAndType(FileProvider.GetUriForFile(ApplicationContext, PackageName + ".fileprovider", new Java.IO.File(intent.GetStringExtra("UPGRADE_FILEPATH"))), "application/vnd.android.package-archive"));
                    };
                    // The receiver is registered before the service starts, so a broadcast sent
                    // early by UpgradeService is not missed.
                    RegisterReceiver(odbiornik, new IntentFilter(UpgradeBroadcastReceiver.ACTION_UPGRADE));
                    StartService(new Intent(this, typeof(UpgradeService)));
                    return true;
                }
                else if (id == Resource.Id.action_about)
                {
                    InfoFragment fragment = new InfoFragment();
                    // The About item shows InfoFragment with Wszystko set, unlike the new-version
                    // popup in OnCreate, which leaves it unset.
                    fragment.Wszystko = true;
                    try
                    {
                        fragment.Show(SupportFragmentManager, "info");
                    }
                    catch (Exception ex)
                    {
                    }
                    return true;
                }
                else if (id == Resource.Id.action_log)
                {
                    try
                    {
                        StartActivity(typeof(LogActivity));
                    }
                    catch (Exception ex)
                    {
                    }
                    return true;
                }
                else if (id == Resource.Id.action_old_new_list)
                {
                    try
                    {
                        // The flag flips on each tap. When switching to the table graphic outside
                        // blind mode, the floating button is hidden. In every other case SalaID is
                        // reset to 0 and the button is shown again, with the blind settings
                        // reapplied.
                        Stale.CzyPokazujemyGrafikStolikow = !Stale.CzyPokazujemyGrafikStolikow;
                        var fab = FindViewById<FloatingActionButton>(Resource.Id.fab);
                        if (fab != null)
                        {
                            if (Stale.CzyPokazujemyGrafikStolikow == true && !Stale.CzySlepy)
                            {
                                fab.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                // ustaw wszystkie
                                Stale.SalaID = 0;

                                fab.Visibility = ViewStates.Visible;

                                if (Stale.CzySlepy)
                                {
                                    DlaSlepego.Singleton.Ustaw(ref fab);
                                }
                            }
                        }

                        // Replace builds a new list fragment, so the container is redrawn in the
                        // newly selected mode rather than keeping the old fragment.
                        SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, new RachunekListaFragment()).Commit();
                    }
                    catch (Exception ex)
                    {
                    }
                    return true;
                }
                else if (id == Resource.Id.action_kelnerzy)
                {
                    AlertDialog.Builder builder;
                    if (Stale.CzySlepy)
                    {
                        builder = new AlertDialog.Builder(this, Resource.Style.Theme_S_blind); // na czarno            
                    }
                    else
                    {
                        builder = new AlertDialog.Builder(this);
                    }


                    // The waiter choice is a two-column grid RecyclerView placed in the dialog
                    // body; the dialog holds no list of its own.
                    RecyclerView view = new RecyclerView(this);

                    builder
                    .SetTitle(Napisy.Singleton.Get("service"));

                    try
                    {
                        view.SetLayoutManager(new GridLayoutManager(view.Context, 2));
                    }
                    catch (Exception ex)
                    {
                    }
                    
                    try
                    {
                        if(Stale.Kelnerzy == null)
                        {
                            // A null waiter list is replaced with an empty one, so the adapter
                            // always receives a list and the dialog opens even with no waiters
                            // loaded.
                            Stale.Kelnerzy = new System.Collections.Generic.List<Rachunek>();
                        }
                        kelnerAdapter = new KelnerAdapter(Stale.Kelnerzy);
                        kelnerAdapter.ItemClick += KelnerAdapter_ItemClick;
                        view.SetAdapter(kelnerAdapter);
                    }
                    catch (Exception ex)
                    {
                    }
                        
                    builder.SetView(view)
                    .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) =>
                    {
                        try
                        {
                            // On OK the bill list is refreshed so it reflects the KelnerID chosen
                            // in the grid. Dismissing the dialog any other way skips this refresh.
                            RachunekListaFragment currentFragment = (RachunekListaFragment)SupportFragmentManager.FindFragmentById(Resource.Id.fragment_container);
                            if (currentFragment != null)
                            {
                                currentFragment.RefreshList();
                            }
                        }
                        catch(Exception ex)
                        {

                        }
                    })
                    .Show();

                    return true;
                }
            }
            catch(Exception ex)
            {
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The position is checked against the current list bounds, so a click on a stale position
        /// after the list shrinks is ignored. A valid click stores that entry's DSR_OPRID as
        /// Stale.KelnerID and redraws every item in the grid.
        /// </summary>
        private void KelnerAdapter_ItemClick(object sender, KelnerClickEventArgs e)
        {
            try
            {
                if(Stale.Kelnerzy != null && e.Position >=0  && e.Position < Stale.Kelnerzy.Count)
                {
                    Rachunek rach = Stale.Kelnerzy[e.Position];
                    if(rach != null)
                    {
                        Stale.KelnerID = rach.DSR_OPRID;
                        if (kelnerAdapter != null)
                        {
                            try
                            {
                                kelnerAdapter.NotifyDataSetChanged();
                            }
                            catch(Exception ex)
                            {
                            }
                        }
                    }                    
                }
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// There are three outcomes. With no articles loaded, a dialog explains this and no bill is
        /// started. With the bill-creation permission at ControlModify or FullControl, a new bill
        /// is prepared and the opening-type dialog is shown. In every other case, a missing
        /// permission or a lower level, a snackbar reports that access is denied.
        /// </summary>
        private void FabOnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                if(Stale.Artykuly == null || Stale.Artykuly.Count == 0)
                {
                    // brak zdefiniowanych artykułów
                    AlertDialog.Builder builder;
                    if (Stale.CzySlepy)
                    {
                        builder = new AlertDialog.Builder(this, Resource.Style.Theme_S_blind); // na czarno 
                    }
                    else
                    {
                        builder = new AlertDialog.Builder(this);
                    }
                    builder.SetMessage(Napisy.Singleton.Get("no_articles_defined"))
                            .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) =>
                            {
                            })
                            .Show();
                    
                    return;
                }
          
                Logging.Info<MainActivity>(this, Napisy.Singleton.Get("new_bill"), null, nameof(FabOnClick));

                // sprawdź, czy jest uprawnienie do dodawania rachunków
                Uprawnienia up = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.Tworzenie_rachunkow).FirstOrDefault();
                if (up != null)
                {
                    if (up.Moc == EnumMocUprawnien.ControlModify || up.Moc == EnumMocUprawnien.FullControl)
                    {
                        // Each new bill starts from an empty Rachunek with Stale.kod cleared,
                        // before TypOtwarciaFragment continues the opening.
                        Stale.Rachunek = new Rachunek();
                        Stale.kod = "";

                        TypOtwarciaFragment fragment = new TypOtwarciaFragment();
                        try
                        {
                            fragment.Show(SupportFragmentManager, "typo");
                        }
                        catch (Exception ex)
                        {

                        }                        

                        return;
                    }
                }

                // The snackbar is anchored to the fragment container; if that view is missing, the
                // denial is shown nowhere.
                View currentView = FindViewById<FrameLayout>(Resource.Id.fragment_container);
                if (currentView != null)
                {
                    Snackbar.Make(currentView, Napisy.Singleton.Get("no_access"), Snackbar.LengthLong)
                            .SetAction("Action", (View.IOnClickListener)null)
                            .Show();
                }
            }
            catch(Exception ex)
            {
            }            
        }

        /// <summary>
        /// Stale's events keep a reference to every subscribed handler. Without these removals they
        /// would keep this destroyed activity reachable and would still call UstawKolorPaska and
        /// StartActivity on it. Each removal has its own try, so one failure does not skip the
        /// others.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                if (onlineReceiver != null)
                {
                    try
                    {
                        onlineReceiver.OnlineReceived -= Receiver_OnlineReceived;
                    }
                    catch (Exception ex)
                    {
                    }
                }
                
            }
            catch (Exception ex)
            {
            }

            try
            {
                Stale.ZmianaStanuPolaczenia -= Stale_ZmianaStanuPolaczeniaLubStanowiskaGlownego;
            }
            catch (Exception ex)
            {
            }

            try
            {
                Stale.ZmianaStanuStanowiskaGlownego -= Stale_ZmianaStanuPolaczeniaLubStanowiskaGlownego;
            }
            catch (Exception ex)
            {
            }

            try
            {
                Stale.MaszWiadomosci -= Stale_MaszWiadomosci;
            }
            catch (Exception ex)
            {
            }

            base.OnDestroy();
        }
    }
}
