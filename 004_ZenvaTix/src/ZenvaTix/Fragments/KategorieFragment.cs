/*
 * Shows the current bill's header and a list of categories sorted by name, and sends a tap on a
 * category to the bill-lines screen. OnCreateView inflates the layout, fills the header from
 * Stale.Rachunek, copies Stale.Kategorie into the Kategorie field sorted by KAT_Nazwa, and binds
 * that list through a KategoriaAdapter whose ItemClick goes to Adapter_ItemClick. The click
 * handler reads the same list the adapter was built from, so an adapter position maps straight to
 * a category. OnDestroyView removes the adapter binding and the handler subscription. Each step
 * has its own try/catch that logs through Logging.Error, so one failing view or value leaves the
 * rest of the screen working.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Fragment z listą kategorii
    /// </summary>
    public class KategorieFragment : Fragment
    {
        /// <summary>
        /// Sorted copy of Stale.Kategorie built in OnCreateView. The adapter and Adapter_ItemClick
        /// share this list, so its order defines what an item position means.
        /// </summary>
        List<Kategoria> Kategorie;
        KategoriaAdapter adapter;

        private RecyclerView recyclerView;
        private TextView tvOperator;
        private TextView tvNumer;
        private TextView tvKwota;
        private TextView tvData;
        private TextView tvOpis;
        private TextView tvStolik;
        private LinearLayout mBack;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = null;

            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_kategorie, container, false);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateView");
                // If inflation fails, the method returns null here, none of the later steps run,
                // and the fragment has no view.
                return view;
            }

            // 🔍 Pobierz widoki w try/catch
            try
            {
                // A lookup gives null if its id is not in the layout, and each later use checks
                // the field for null before touching it.
                tvOperator = view.FindViewById<TextView>(Resource.Id.tvOperator);
                tvNumer = view.FindViewById<TextView>(Resource.Id.tvNumer);
                tvKwota = view.FindViewById<TextView>(Resource.Id.tvKwota);
                tvData = view.FindViewById<TextView>(Resource.Id.tvData);
                tvOpis = view.FindViewById<TextView>(Resource.Id.tvOpis);
                tvStolik = view.FindViewById<TextView>(Resource.Id.tvStolik);
                mBack = view.FindViewById<LinearLayout>(Resource.Id.backgroundLayout);
                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateView");
            }

            // 🧱 Uzupełnienie nagłówka z danymi rachunku w bezpieczny sposób
            try
            {
                // The header is filled only when a bill is set; otherwise the text views keep
                // whatever the layout defines.
                if (Stale.Rachunek != null)
                {
                    if (tvOperator != null)
                    {
                        tvOperator.Text = SafeString(Stale.Rachunek.OPR_NazwiskoIIMie);
                    }

                    if (tvNumer != null)
                    {
                        tvNumer.Text = SafeString(Stale.Rachunek.DSR_NrPelny);
                    }

                    if (tvKwota != null)
                    {
                        try
                        {
                            // The label comes from Napisy by key, with a fixed fallback when it is
                            // null or empty. The amount is formatted with two decimals, so 12.5
                            // becomes "12.50" using the current culture's decimal separator.
                            string kwotaLabel = Napisy.Singleton.Get("amount");
                            if (string.IsNullOrEmpty(kwotaLabel))
                            {
                                kwotaLabel = "Kwota: ";
                            }
                            tvKwota.Text = kwotaLabel + Stale.Rachunek.DSR_KwotaRachunku.ToString("0.00");
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "OnCreateView");
                            // If building the labelled text throws, the amount is still shown,
                            // only without the label.
                            tvKwota.Text = Stale.Rachunek.DSR_KwotaRachunku.ToString("0.00");
                        }
                    }

                    if (tvData != null)
                    {
                        try
                        {
                            string dataLabel = Napisy.Singleton.Get("service");
                            if (string.IsNullOrEmpty(dataLabel))
                            {
                                dataLabel = "Obsługa: ";
                            }
                            // The date is appended by string concatenation, so a null value leaves
                            // only the label.
                            tvData.Text = dataLabel + Stale.Rachunek.DSR_DataOstatniejObslugi;
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "OnCreateView");
                            tvData.Text = SafeString(Stale.Rachunek.DSR_DataOstatniejObslugi);
                        }
                    }

                    if (tvOpis != null)
                    {
                        tvOpis.Text = SafeString(Stale.Rachunek.DSR_Opis);
                    }

                    if (mBack != null)
                    {
                        try
                        {
                            // Kolor is treated as a packed ARGB integer and passed through
                            // System.Drawing.Color to build the Android background colour.
                            int kolor = Stale.Rachunek.Kolor;
                            Android.Graphics.Color androidKolor = new Android.Graphics.Color(System.Drawing.Color.FromArgb(kolor).ToArgb());
                            mBack.SetBackgroundColor(androidKolor);
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "OnCreateView");
                            // fallback: ustaw domyślny kolor tła
                            mBack.SetBackgroundColor(new Android.Graphics.Color(238, 238, 238));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateView");
            }

            // 🎮 Inicjalizacja RecyclerView i adaptera
            try
            {
                // A new list is made each time the view is created, so coming back to the fragment
                // re-reads and re-sorts Stale.Kategorie. If Stale.Kategorie is null, the list
                // stays empty and the adapter shows no items.
                Kategorie = new List<Kategoria>();

                try
                {
                    if (Stale.Kategorie != null)
                    {
                        Kategorie.AddRange(Stale.Kategorie.OrderBy(x => x.KAT_Nazwa));
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "OnCreateView");
                }

                if (recyclerView != null)
                {
                    try
                    {
                        // A LinearLayoutManager is set only when the layout has not already
                        // assigned one, so a manager declared in XML is kept.
                        if (recyclerView.GetLayoutManager() == null)
                        {
                            recyclerView.SetLayoutManager(new LinearLayoutManager(recyclerView.Context));
                        }

                        adapter = new KategoriaAdapter(Kategorie);
                        // The handler is attached before SetAdapter, so taps are handled from the
                        // first bound item. OnDestroyView removes this same subscription.
                        adapter.ItemClick += Adapter_ItemClick;
                        recyclerView.SetAdapter(adapter);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateView");
            }

            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                if (recyclerView != null)
                {
                    try
                    {
                        // Detaching the adapter keeps the RecyclerView from holding it after the
                        // view is gone. Errors during teardown are swallowed so that
                        // base.OnDestroyView is still reached.
                        recyclerView.SetAdapter(null);
                    }
                    catch (Exception) { /* ignore */ }
                }

                if (adapter != null)
                {
                    try
                    {
                        adapter.ItemClick -= Adapter_ItemClick;
                    }
                    catch (Exception) { /* ignore */ }
                    // Only the adapter is dropped; Kategorie stays and is rebuilt on the next
                    // OnCreateView.
                    adapter = null;
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnDestroyView");
            }

            base.OnDestroyView();
        }

        /// <summary>
        /// Handles a tap on a category. It ignores missing event args or a position outside
        /// Kategorie, asks the RachunekLinieFragment in the frameProgress container to show that
        /// category, then closes the drawer.
        /// </summary>
        private void Adapter_ItemClick(object sender, KategorieClickEventArgs e)
        {
            try
            {
                if (e == null) return;
                if (Kategorie == null) return;
                if (e.Position < 0 || e.Position >= Kategorie.Count) return;

                // The fragment is looked up on every click rather than cached, so it follows
                // whatever currently sits in frameProgress. If that is another type, the cast
                // gives null and no screen change is requested, but the drawer still closes.
                RachunekLinieFragment fragRachunek = Activity != null ? Activity.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress) as RachunekLinieFragment : null;
                if (fragRachunek != null)
                {
                    try
                    {
                        // The first argument is always 0 here, and the second is the KAT_ID of the
                        // tapped category. For example, position 2 picks the third category in
                        // name order.
                        fragRachunek.PokazEkran(0, Kategorie[e.Position].KAT_ID);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "Adapter_ItemClick");
                    }
                }

                try
                {
                    RachunekActivity activity = Activity as RachunekActivity;
                    if (activity != null)
                    {
                        // CloseDrawer is called only when the host activity is a RachunekActivity;
                        // any other host skips it.
                        activity.CloseDrawer();
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "Adapter_ItemClick");
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }
        }

        /// <summary>
        /// Turns any value into display text. Null gives an empty string, and a ToString that
        /// throws also gives an empty string instead of failing the caller.
        /// </summary>
        private string SafeString(object value)
        {
            try
            {
                return value != null ? value.ToString() : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
