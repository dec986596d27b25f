/*
 * Hosts the open-bill screen. It puts the bill-lines fragment in frameProgress and the category
 * list in the navigation drawer, and turns four options-menu actions into fragment transactions or
 * dialogs. Split removes the lines fragment and adds PodzielRachunekFragment to fragmentRachunek.
 * Merge replaces frameProgress with its own fragment. Handing the bill to another operator and
 * changing the tip open dialog fragments. The menu actions work only while Stale.Rachunek is set.
 * Back goes first to the drawer, then to the lines fragment, which can keep the activity open.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;

using ZenvaTix.Fragments;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ZenvaTix
{
    /// <summary>
    /// Ekran rachunku (Stale.Rachunek): linijki rachunku, w szufladzie kategorie, w menu podział, łączenie,
    /// przekazanie innemu operatorowi i napiwek
    /// </summary>
    [Activity(Label = "ZALTAREN", ScreenOrientation = ScreenOrientation.Locked)]
    public class RachunekActivity : AppCompatActivity
    {
        /// <summary>
        /// Public so hosted fragments can reach the toolbar, for example to restore its visibility.
        /// </summary>
        public Toolbar? toolbar;
        DrawerLayout? drawer;

        /// <summary>
        /// Layout and fragment setup sit in separate try blocks, so an error in the first is logged
        /// and the fragment transaction is still attempted.
        /// </summary>
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                SetContentView(Resource.Layout.activity_rachunek);

                toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
                if (toolbar != null)
                {
                    SetSupportActionBar(toolbar);
                }

                drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreate");
            }

            try
            {
                //linijki rachunku - LinijkaMenu, Zestaw i Zamknięcie podmieniają je w tym samym kontenerze
                SupportFragmentManager.BeginTransaction()
                    .Add(Resource.Id.frameProgress, new RachunekLinieFragment())
                    .Add(Resource.Id.nav_view, new KategorieFragment())
                    .Commit();
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreate");
            }
        }

        /// <summary>
        /// Zamyka szufladę z kategoriami (po wybraniu kategorii)
        /// </summary>
        public void CloseDrawer()
        {
            try
            {
                // Skipped when the layout gave no drawer_layout.
                drawer?.CloseDrawer(GravityCompat.Start);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "CloseDrawer");
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                // An open drawer takes Back for itself: it is closed and nothing else happens.
                if (drawer != null && drawer.IsDrawerOpen(GravityCompat.Start))
                {
                    CloseDrawer();
                    return;
                }

                //na linijkach Back to wyjście z rachunku (odłożenie) - decyduje fragment
                if (SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress) is RachunekLinieFragment linie)
                {
                    // A false result means the fragment handled Back itself. The activity then
                    // stays, and the toolbar and base handler are skipped.
                    if (!linie.onBackPressed())
                    {
                        return;
                    }
                }

                if (toolbar != null)
                {
                    toolbar.Visibility = ViewStates.Visible; //ukrywany przy zamykaniu rachunku
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBackPressed");
            }

            // Also runs after a logged exception, so Back still pops the back stack or closes the
            // activity.
            base.OnBackPressed();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                MenuInflater.Inflate(Resource.Menu.menu_rachunek, menu);
                return true;
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateOptionsMenu");
                return false;
            }
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            try
            {
                //pozycje zestawu/pizzy pokazuje tylko SublinesFragment
                menu?.FindItem(Resource.Id.m2Icon_IlePowtorzen)?.SetVisible(false);
                menu?.FindItem(Resource.Id.m2sublines)?.SetVisible(false);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnPrepareOptionsMenu");
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Without a current bill the four actions are ignored, and the item falls through
                // to the base handler.
                if (Stale.Rachunek != null)
                {
                    int id = item.ItemId;

                    if (id == Resource.Id.action_podziel)
                    {
                        PodzielRachunek();
                        return true;
                    }

                    if (id == Resource.Id.action_polacz)
                    {
                        PolaczRachunki();
                        return true;
                    }

                    if (id == Resource.Id.action_przekaz)
                    {
                        PrzekazRachunek();
                        return true;
                    }

                    if (id == Resource.Id.action_napiwek)
                    {
                        ZmienNapiwek();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnOptionsItemSelected");
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Podział rachunku; PrzeniesLinijkeFragment szuka go w fragmentRachunek
        /// </summary>
        private void PodzielRachunek()
        {
            // Remove and add run in one back-stack transaction, so Back undoes both and the lines
            // fragment returns.
            var tr = SupportFragmentManager.BeginTransaction();
            var linie = SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress);
            if (linie != null)
            {
                tr.Remove(linie);
            }
            tr.Add(Resource.Id.fragmentRachunek, new PodzielRachunekFragment()).AddToBackStack("podziel").Commit();
        }

        private void PolaczRachunki()
        {
            PolaczRachunekFragment f = new PolaczRachunekFragment();
            // The error text arrives as the sender. A non-string sender falls back to the
            // localized bill_connection_error message.
            f.WygenerowalemBlad += (s, e) =>
            {
                try
                {
                    Toast.MakeText(this, s as string ?? Napisy.Singleton.Get("bill_connection_error"), ToastLength.Long)!.Show();
                }
                catch (Exception) { }
            };
            // Replace rather than Add, so the merge view takes the place of the lines until Back
            // pops it.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameProgress, f).AddToBackStack("polacz").Commit();
        }

        private void PrzekazRachunek()
        {
            // The dialog gets the current bill's ID and description. Its Skonczylem event reports
            // the chosen operator and bill IDs.
            OperatorFragment f = new OperatorFragment
            {
                DSRID = Stale.Rachunek!.DSR_ID,
                opisLinii = Stale.Rachunek.DSR_Opis
            };
            f.Skonczylem += async (s, e) =>
            {
                try
                {
                    // A non-positive operator or bill ID counts as no choice, and nothing is sent.
                    if (e.OPRID <= 0 || e.DSRID <= 0)
                    {
                        return;
                    }

                    // The bill is left only on a true result from the server call. False shows a
                    // general error toast.
                    if (await RestApi.PrzekazRachunek(e.DSRID, e.OPRID))
                    {
                        //rachunek ma już inny operator - wychodzimy z niego jak przyciskiem Wyjdź
                        if (SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress) is RachunekLinieFragment linie)
                        {
                            // Same path as Back on the lines screen, so the fragment decides how
                            // the bill is put aside. Its return value is ignored here.
                            linie.onBackPressed();
                        }
                        else
                        {
                            // When the lines fragment isn't showing, for example while the split
                            // or merge view is open, the activity is closed directly.
                            Finish();
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, Napisy.Singleton.Get("general error"), ToastLength.Long)!.Show();
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "PrzekazRachunek");
                }
            };
            f.Show(SupportFragmentManager, "operator");
        }

        private void ZmienNapiwek()
        {
            // Tips are the discounts whose FRB_FRTID equals 3. If there are none, a short notice
            // appears instead of an empty dialog.
            var napiwki = Stale.Rabaty.Where(x => x.FRB_FRTID == 3).ToList();
            if (napiwki.Count == 0)
            {
                Toast.MakeText(this, Napisy.Singleton.Get("no_tips_defined"), ToastLength.Short)!.Show();
                return;
            }

            new NapiwkiFragment(napiwki).Show(SupportFragmentManager, "napiwki");
        }
    }
}
