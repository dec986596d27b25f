/*
 * Shows a dialog with a three-column grid of Rabat entries and lets the user set one of them as
 * the tip for the current bill. Building the view starts a server fetch of the current tip into
 * Stale.PrzypisanyNapiwek and binds the list to a RabatAdapter. Tapping an item opens a yes/no
 * confirmation; on yes a ZmianaNapiwku request goes to RestApi.ZmienNapiwek. A successful change
 * refreshes the stored tip and closes the dialog, while a failed one leaves it open. Handlers
 * attached in OnCreateView are detached again in OnDestroyView.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using TelraLia;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Fragment, z wyświetleniem okna w którym można zmienić napiwek dla rachunku
    /// </summary>
    public class NapiwkiFragment : DialogFragment
    {
        private RecyclerView rvRabaty;
        private RabatAdapter rabatAdapter;
        private Button btnWyjdz;
        /// <summary>
        /// OnCreateView passes this list to the adapter, and RabatAdapter_ItemClick indexes it by
        /// the clicked position, so both rely on the same items in the same order.
        /// </summary>
        public List<Rabat> rabaty;

        /// <summary>
        /// Android uses this constructor when it recreates the dialog. rabaty then stays null until
        /// OnCreateView substitutes an empty list, so a recreated dialog shows no items.
        /// </summary>
        public NapiwkiFragment()
        {
        }

        public NapiwkiFragment(List<Rabat> pRabaty)
        {
            try
            {
                // A null argument becomes an empty list so later code can count and index it
                // without null checks.
                rabaty = pRabaty != null ? pRabaty : new List<Rabat>();
            }
            catch (Exception)
            {
                rabaty = new List<Rabat>();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;

            try
            {
                view = inflater.Inflate(Resource.Layout.napiwki, container, false);

                this.rvRabaty = view.FindViewById<RecyclerView>(Resource.Id.rvRabaty);
                if (this.rvRabaty != null)
                {
                    try
                    {
                        // Three columns of tip choices. A failure here is only logged, and the
                        // list still gets its adapter below.
                        this.rvRabaty.SetLayoutManager(new GridLayoutManager(this.rvRabaty.Context, 3));
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<NapiwkiFragment>(this, ex, "OnCreateView");
                    }
                }

                this.btnWyjdz = view.FindViewById<Button>(Resource.Id.btnWyjdz);
                if (this.btnWyjdz != null)
                {
                    try
                    {
                        string tekst = string.Empty;
                        try
                        {
                            // Localized caption for the close button. If the lookup throws, the
                            // fixed Polish fallback is used; an empty result is kept as is, unlike
                            // the prompt in RabatAdapter_ItemClick.
                            tekst = Napisy.Singleton.Get("btn_exit");
                        }
                        catch (Exception ex)
                        {
                            Logging.Error<NapiwkiFragment>(this, ex, "OnCreateView");
                            tekst = "Zamknij";
                        }

                        this.btnWyjdz.Text = tekst;
                        this.btnWyjdz.Click += BtnWyjdz_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<NapiwkiFragment>(this, ex, "OnCreateView");
                    }
                }

                try
                {
                    // The fetch is started and not awaited, because the method is async void. The
                    // view is returned while the request is still running, and this catch only
                    // sees errors raised before the first await; the method logs its own errors.
                    UstawObecnyRabat();
                }
                catch (Exception ex)
                {
                    Logging.Error<NapiwkiFragment>(this, ex, "OnCreateView");
                }

                // Covers the parameterless constructor, which leaves rabaty null.
                if (rabaty == null)
                {
                    rabaty = new List<Rabat>();
                }

                try
                {
                    this.rabatAdapter = new RabatAdapter(rabaty);
                    this.rabatAdapter.ItemClick += RabatAdapter_ItemClick;

                    // The adapter is created and subscribed even when the RecyclerView is missing,
                    // so OnDestroyView can still unsubscribe from it.
                    if (rvRabaty != null)
                    {
                        this.rvRabaty.SetAdapter(this.rabatAdapter);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<NapiwkiFragment>(this, ex, "OnCreateView");
                }
            }
            catch (Exception ex)
            {
                Logging.Error<NapiwkiFragment>(this, ex, "OnCreateView");
            }

            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                if (rvRabaty != null)
                {
                    try
                    {
                        // Detaching the adapter and the click handlers stops the destroyed view
                        // and adapter from calling back into this fragment. Each step has its own
                        // empty catch, so one failure does not skip the rest, and
                        // base.OnDestroyView still runs last.
                        this.rvRabaty.SetAdapter(null);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (rabatAdapter != null)
                {
                    try
                    {
                        this.rabatAdapter.ItemClick -= RabatAdapter_ItemClick;
                    }
                    catch (Exception)
                    {
                    }

                    this.rabatAdapter = null;
                }

                if (this.btnWyjdz != null)
                {
                    try
                    {
                        this.btnWyjdz.Click -= BtnWyjdz_Click;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error<NapiwkiFragment>(this, ex, "OnDestroyView");
            }

            base.OnDestroyView();
        }

        /// <summary>
        /// Pobiera z serwera napiwek ustawiony dla bieżącego rachunku
        /// </summary>
        private async void UstawObecnyRabat()
        {
            try
            {
                // Without a current bill there is no DSR_ID to ask about, so
                // Stale.PrzypisanyNapiwek keeps its previous value.
                if (Stale.Rachunek == null)
                {
                    return;
                }

                // The server's answer for this bill replaces the shared Stale.PrzypisanyNapiwek.
                // An exception from the call is caught by the outer handler and logged, and the
                // stored value is then left unchanged.
                int napiwek = await RestApi.JakiUstawionyNapiwek(Stale.Rachunek.DSR_ID);

                try
                {
                    Stale.PrzypisanyNapiwek = napiwek;
                }
                catch (Exception ex)
                {
                    Logging.Error<NapiwkiFragment>(this, ex, "UstawObecnyRabat");
                }
            }
            catch (Exception ex)
            {
                Logging.Error<NapiwkiFragment>(this, ex, "UstawObecnyRabat");
            }
        }

        /// <summary>
        /// Zdarzenie wybrania napiwku - po potwierdzeniu napiwek jest zmieniany na serwerze
        /// </summary>
        private void RabatAdapter_ItemClick(object sender, RabatClickEventArgs e)
        {
            try
            {
                if (rabaty == null)
                {
                    return;
                }

                // The position comes from the adapter and is checked against the current list, so
                // an out-of-range click is ignored rather than throwing.
                if (e == null || e.Position < 0 || e.Position >= rabaty.Count)
                {
                    return;
                }

                // The request needs the bill's DSR_ID, so without a current bill the click does
                // nothing.
                if (Stale.Rachunek == null)
                {
                    return;
                }

                var rabat = rabaty[e.Position];
                // The request is built now and captured by the yes-button lambda. It therefore
                // holds the bill and the tip that were current at the moment of the click.
                ZmianaNapiwku ZN = new ZmianaNapiwku();
                ZN.DSRID = Stale.Rachunek.DSR_ID;
                ZN.FRBID = rabat.FRB_ID;

                string komunikat = "Ustawić napiwek:";
                try
                {
                    komunikat = Napisy.Singleton.Get("set_tip");
                    // An empty or missing translation falls back to the Polish prompt.
                    if (string.IsNullOrEmpty(komunikat))
                    {
                        komunikat = "Ustawić napiwek:";
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<NapiwkiFragment>(this, ex, "RabatAdapter_ItemClick");
                }

                AlertDialog.Builder builder = CreateDialogBuilder();
                // The message is the prompt, a space and the tip's name; a null name leaves only
                // the prompt and the trailing space. The confirmation is non-cancelable, so only
                // yes or no closes it, and no does nothing more.
                builder.SetMessage(komunikat + " " + (rabat.FRB_Nazwa != null ? rabat.FRB_Nazwa : string.Empty))
                    .SetPositiveButton(Napisy.Singleton.Get("yes"), (s, a) =>
                    {
                        try
                        {
                            // The change request is not awaited. The continuation decides success
                            // later, after the confirmation has already closed.
                            RestApi.ZmienNapiwek(ZN).ContinueWith((Task<bool> t) =>
                            {
                                bool sukces = false;
                                try
                                {
                                    // Checking Exception before Result avoids the
                                    // AggregateException that Result throws for a faulted task. A
                                    // cancelled task has no Exception, but its Result still
                                    // throws, and the catch turns that into false.
                                    sukces = t != null && t.Exception == null && t.Result;
                                }
                                catch (Exception)
                                {
                                    sukces = false;
                                }

                                // On failure nothing further happens: the tip dialog stays open
                                // and another tip can be chosen.
                                if (sukces)
                                {
                                    try
                                    {
                                        // Fetches the tip again so Stale.PrzypisanyNapiwek
                                        // reflects the change just made.
                                        UstawObecnyRabat();
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Error<NapiwkiFragment>(this, ex, "RabatAdapter_ItemClick");
                                    }

                                    // Dismiss must run on the UI thread, and the continuation is
                                    // not guaranteed to run there. A null Activity means the
                                    // fragment is no longer attached, and closing is skipped.
                                    if (this.Activity != null)
                                    {
                                        this.Activity.RunOnUiThread(() =>
                                        {
                                            try
                                            {
                                                Dismiss();
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        });
                                    }
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            Logging.Error<NapiwkiFragment>(this, ex, "RabatAdapter_ItemClick");
                        }
                    })
                    .SetNegativeButton(Napisy.Singleton.Get("no"), (s, a) => { })
                    .SetCancelable(false)
                    .Show();
            }
            catch (Exception ex)
            {
                Logging.Error<NapiwkiFragment>(this, ex, "RabatAdapter_ItemClick");
            }
        }

        private void BtnWyjdz_Click(object sender, EventArgs e)
        {
            try
            {
                // Closes without sending anything. A tip confirmed earlier has already been sent
                // by its own request.
                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error<NapiwkiFragment>(this, ex, "BtnWyjdz_Click");
            }
        }

        private AlertDialog.Builder CreateDialogBuilder()
        {
            try
            {
                // Stale.CzySlepy selects the AlertDialogSlepy style for the confirmation. If
                // creating a builder throws, a default-style builder is returned so the
                // confirmation can still appear.
                if (Stale.CzySlepy)
                {
                    return new AlertDialog.Builder(this.Activity, Resource.Style.AlertDialogSlepy);
                }

                return new AlertDialog.Builder(this.Activity);
            }
            catch (Exception ex)
            {
                Logging.Error<NapiwkiFragment>(this, ex, "CreateDialogBuilder");
                return new AlertDialog.Builder(this.Activity);
            }
        }
    }
}
