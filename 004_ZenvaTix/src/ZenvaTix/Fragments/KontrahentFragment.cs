/*
 * Shows a dialog with a two-column grid of Kontrahent entries, lets the user narrow it by typing a
 * name and pick one, then reports the picked KON_ID to subscribers of Skonczylem. OnCreateView
 * wires the views and calls ZaladujDaneKontrahentow. That method uses the static Stale.Kontrahenci
 * cache when it has entries; otherwise it fetches the list through RestApi, stores it in that
 * cache and builds the adapter on the UI thread. The initial load and every text change both
 * restrict the list to the IDs passed to the constructor, when any are given. A tap records the
 * ID, the button dismisses the dialog, OnDismiss raises the event, and OnDestroyView removes the
 * handler wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using Android.Content;
using Android.Views.InputMethods;
using Android.Text;
using TelraLia;

namespace ZenvaTix.Fragments
{
    public class KontrahentFragment : DialogFragment
    {
        /// <summary>
        /// Takes the cache reference at construction, but the list it points to is never modified
        /// in this class: filtering always works on a copy, and search results are new lists.
        /// </summary>
        public List<Kontrahent> ZrodloDanychOKontrahentach = Stale.Kontrahenci;
        /// <summary>
        /// Reset to 0 in OnCreateView, so 0 is what Skonczylem reports when the dialog closes with
        /// no tile tapped.
        /// </summary>
        public int KONIDWybrany = 0;
        private RecyclerView rvKontrahent;
        private KontrahentAdapter adapter;
        public string opisLinii;
        /// <summary>
        /// IDs allowed in the grid; null or empty means no restriction. It is stored by reference,
        /// so the caller's later changes to that list affect later filtering.
        /// </summary>
        private List<int> Wybrani;
        private EditText editText;
        private Button bWybierz;
        /// <summary>
        /// Null when the input service could not be obtained; pressing Enter then skips hiding the
        /// keyboard.
        /// </summary>
        private InputMethodManager imm;

        /// <summary>
        /// Raised from OnDismiss with the chosen ID boxed as the sender and EventArgs.Empty, so
        /// handlers must read the int from sender, not from the arguments.
        /// </summary>
        public event EventHandler Skonczylem;

        public KontrahentFragment(List<int> Zrodlo)
        {
            Wybrani = Zrodlo;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            try
            {
                base.OnDismiss(dialog);
                // Runs after the base dismissal on any close of the dialog, not only through the
                // Wybierz button.
                if (Skonczylem != null) { Skonczylem(KONIDWybrany, EventArgs.Empty); }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnDismiss");
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Clears an earlier pick each time the view is built, so a reopened dialog does not
            // report a stale ID.
            KONIDWybrany = 0;
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.kontrahent, container, false);

                try
                {
                    // A failure here is logged and leaves imm null instead of aborting view setup.
                    imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                }
                catch (Exception ex1)
                {
                    Logging.Error(this, ex1, "OnCreateView");
                    imm = null;
                }

                rvKontrahent = view.FindViewById<RecyclerView>(Resource.Id.rvKONTRAHENT);
                if (rvKontrahent != null)
                {
                    try
                    {
                        rvKontrahent.SetLayoutManager(new GridLayoutManager(rvKontrahent.Context, 2));
                    }
                    catch (Exception ex2)
                    {
                        Logging.Error(this, ex2, "OnCreateView");
                    }
                }

                // Must run after rvKontrahent is looked up, because UstawAdapter returns early
                // while the grid is null; the text and button wiring below does not wait for the
                // data to arrive.
                ZaladujDaneKontrahentow();

                editText = view.FindViewById<EditText>(Resource.Id.etKONTRAHENT);
                if (editText != null)
                {
                    try
                    {
                        editText.TextChanged += EditText_TextChanged;
                        editText.KeyPress += EditText_KeyPress;
                    }
                    catch (Exception ex3)
                    {
                        Logging.Error(this, ex3, "OnCreateView");
                    }
                }

                bWybierz = view.FindViewById<Button>(Resource.Id.bWybierzKONTRAHENT);
                if (bWybierz != null)
                {
                    try
                    {
                        bWybierz.Visibility = ViewStates.Visible;
                        bWybierz.Text = Napisy.Singleton.Get("choose");
                        // The button only closes the dialog; the choice itself is made by tapping
                        // a tile.
                        bWybierz.Click += OtworzClick;
                    }
                    catch (Exception ex4)
                    {
                        Logging.Error(this, ex4, "OnCreateView");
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
                // Unsubscribing and detaching the adapter before base.OnDestroyView drops the
                // references from the views back to this fragment; each step has its own empty
                // catch so one failure does not skip the rest.
                if (adapter != null)
                {
                    try
                    {
                        adapter.ItemClick -= Adapter_ItemClick;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (rvKontrahent != null)
                {
                    try
                    {
                        rvKontrahent.SetAdapter(null);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (editText != null)
                {
                    try
                    {
                        editText.TextChanged -= EditText_TextChanged;
                        editText.KeyPress -= EditText_KeyPress;
                    }
                    catch (Exception)
                    {
                    }
                }
                if (bWybierz != null)
                {
                    try
                    {
                        bWybierz.Click -= OtworzClick;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnDestroyView");
            }
            base.OnDestroyView();
        }

        private void ZaladujDaneKontrahentow()
        {
            // Pobieramy z serwera tylko jeśli lista jest pusta.
            try
            {
                // A non-empty list is used as is, with no server call; a null or empty one
                // triggers a fetch.
                if (ZrodloDanychOKontrahentach != null && ZrodloDanychOKontrahentach.Count > 0)
                {
                    ZastosujFiltrWybranych();
                    UstawAdapter();
                    return;
                }

                // Pokazujemy kontrolkę ładowania.
                string ProgressFragmentTag = "progress-06";
                FragmentActivity aktywnosc = Activity;
                // The tag links this spinner to the DismissSafe call in the continuation.
                ProgressFragment.ShowSafe(aktywnosc.SupportFragmentManager, ProgressFragmentTag, string.Empty);

                try
                {
                    // The fetch is not awaited: this method returns at once and the continuation
                    // fills the grid later.
                    RestApi.Kontrahenci().ContinueWith(t =>
                    {
                        List<Kontrahent> kontrahenci = null;
                        try
                        {
                            // The task's exception is checked before reading Result, because
                            // Result would rethrow it.
                            if (t != null && t.Exception == null)
                            {
                                kontrahenci = t.Result;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "ZaladujDaneKontrahentow");
                            kontrahenci = null;
                        }

                        // Example: a failed request leaves kontrahenci null, so an empty list is
                        // cached; its Count of 0 makes the next opening of the dialog fetch again.
                        if (kontrahenci == null)
                        {
                            kontrahenci = new List<Kontrahent>();
                        }

                        // The full, unfiltered list goes into the shared cache before the ID
                        // filter runs, so the search in EditText_TextChanged, which reads the
                        // cache, starts from every entry.
                        Stale.Kontrahenci = kontrahenci;
                        ZrodloDanychOKontrahentach = kontrahenci;

                        // Uses the activity captured before the request, so the spinner is removed
                        // even if the fragment has been detached in the meantime.
                        aktywnosc.RunOnUiThread(() => ProgressFragment.DismissSafe(aktywnosc.SupportFragmentManager, ProgressFragmentTag));

                        // Operacje na widoku tylko na wątku głównym.
                        if (!IsAdded || Activity == null)
                        {
                            // When the dialog closed during the request its view is gone; the data
                            // stays cached for the next opening.
                            return;
                        }

                        Activity.RunOnUiThread(() =>
                        {
                            try
                            {
                                ZastosujFiltrWybranych();
                                UstawAdapter();
                            }
                            catch (Exception ex)
                            {
                                Logging.Error(this, ex, "ZaladujDaneKontrahentow");
                            }
                        });
                    });
                }
                catch (Exception ex)
                {
                    // Reached when starting the request throws; the grid is then shown empty.
                    Logging.Error(this, ex, "ZaladujDaneKontrahentow");
                    ZrodloDanychOKontrahentach = new List<Kontrahent>();
                    UstawAdapter();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "ZaladujDaneKontrahentow");
                ZrodloDanychOKontrahentach = new List<Kontrahent>();
                UstawAdapter();
            }
        }

        private void ZastosujFiltrWybranych()
        {
            try
            {
                // Example: with Wybrani = [3, 7] and a list holding IDs 1, 3, 5 and 7, the grid
                // keeps 3 and 7. An entry whose check throws, such as a null one, is removed.
                if (Wybrani != null && Wybrani.Count > 0 && ZrodloDanychOKontrahentach != null)
                {
                    // Copying first keeps RemoveAll from shrinking a list that may be the shared
                    // Stale.Kontrahenci itself.
                    ZrodloDanychOKontrahentach = new List<Kontrahent>(ZrodloDanychOKontrahentach);
                    ZrodloDanychOKontrahentach.RemoveAll(X => { try { return !Wybrani.Contains(X.KON_ID); } catch (Exception) { return true; } });
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "ZastosujFiltrWybranych");
            }
        }

        private void UstawAdapter()
        {
            try
            {
                // Without a grid there is nowhere to show data; the list simply stays in
                // ZrodloDanychOKontrahentach.
                if (rvKontrahent == null) { return; }

                // The first call creates the adapter and subscribes once; later calls hand the new
                // list to the existing adapter, so the click handler is not added twice.
                if (adapter == null)
                {
                    adapter = new KontrahentAdapter(ZrodloDanychOKontrahentach);
                    try
                    {
                        adapter.ItemClick += Adapter_ItemClick;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "UstawAdapter");
                    }

                    rvKontrahent.SetAdapter(adapter);
                }
                else
                {
                    try
                    {
                        // The adapter receives the same list that Adapter_ItemClick indexes,
                        // keeping tap positions aligned with entries.
                        adapter.ZmienDane(ZrodloDanychOKontrahentach);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "UstawAdapter");
                        // Awaryjnie odbudowujemy adapter, żeby nie przerwać UI.
                        try
                        {
                            // The old adapter is unsubscribed before it is replaced, so it no
                            // longer calls back into this fragment.
                            adapter.ItemClick -= Adapter_ItemClick;
                        }
                        catch (Exception)
                        {
                        }
                        adapter = new KontrahentAdapter(ZrodloDanychOKontrahentach);
                        adapter.ItemClick += Adapter_ItemClick;
                        rvKontrahent.SetAdapter(adapter);
                    }
                }

                try
                {
                    if (adapter != null)
                    {
                        // Runs for both the new and the reused adapter so the grid redraws either
                        // way.
                        adapter.NotifyDataSetChanged();
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "UstawAdapter");
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "UstawAdapter");
            }
        }

        private void EditText_KeyPress(object sender, View.KeyEventArgs e)
        {
            try
            {
                // Other keys are left unhandled so they still reach the text field.
                if (e != null) e.Handled = false;
                if (e != null && e.KeyCode == Keycode.Enter)
                {
                    if (imm != null && editText != null)
                    {
                        try { imm.HideSoftInputFromWindow(editText.WindowToken, HideSoftInputFlags.None); }
                        catch (Exception ex) { Logging.Error(this, ex, "EditText_KeyPress"); }
                    }
                    // Enter is consumed and only hides the keyboard, since filtering already
                    // happens on each text change.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "EditText_KeyPress");
            }
        }

        private void EditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                string tekst = string.Empty;
                try { tekst = e.Text != null ? e.Text.ToString() : string.Empty; }
                catch (Exception ex) { Logging.Error(this, ex, "EditText_TextChanged"); tekst = string.Empty; }

                // Both the query and the names are upper-cased with the invariant culture, giving
                // a case-insensitive substring match: typing "ab" matches "Zabawki" because
                // "ZABAWKI" contains "AB".
                string filtr = (tekst ?? string.Empty).ToUpperInvariant();

                List<Kontrahent> wynik = new List<Kontrahent>();
                try
                {
                    if (string.IsNullOrEmpty(filtr))
                    {
                        // Searching always starts from the full cache, not the current grid, so
                        // deleting characters widens the results again; an empty box restores
                        // every entry, as a copy.
                        wynik = Stale.Kontrahenci != null ? new List<Kontrahent>(Stale.Kontrahenci) : new List<Kontrahent>();
                    }
                    else
                    {
                        wynik = Stale.Kontrahenci != null
                            ? Stale.Kontrahenci.Where(x => x != null && x.KON_Nazwa != null && x.KON_Nazwa.ToUpperInvariant().Contains(filtr)).ToList()
                            : new List<Kontrahent>();
                    }

                    // wykluczenia "Wybrani"
                    if (Wybrani != null && Wybrani.Count > 0)
                    {
                        // Applies the same ID restriction as ZastosujFiltrWybranych to the search
                        // result, so typing cannot bring back entries outside Wybrani.
                        wynik.RemoveAll(X => { try { return !Wybrani.Contains(X.KON_ID); } catch (Exception) { return true; } });
                    }
                }
                catch (Exception ex)
                {
                    // On an error part-way through, wynik keeps whatever it already held and is
                    // shown anyway.
                    Logging.Error(this, ex, "EditText_TextChanged");
                }

                // Replaced together with the adapter data below, since taps are resolved by
                // position in this list.
                ZrodloDanychOKontrahentach = wynik;

                if (adapter == null)
                {
                    adapter = new KontrahentAdapter(ZrodloDanychOKontrahentach);
                    try
                    {
                        adapter.ItemClick += Adapter_ItemClick;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "EditText_TextChanged");
                    }

                    // If the grid was not found, the adapter is created but not attached.
                    if (rvKontrahent != null)
                    {
                        rvKontrahent.SetAdapter(adapter);
                    }
                }
                else
                {
                    try
                    {
                        adapter.ZmienDane(ZrodloDanychOKontrahentach);
                        adapter.NotifyDataSetChanged();
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "EditText_TextChanged");
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "EditText_TextChanged");
            }
        }

        // Obsługa kliknięcia w kafelek kontrahenta.
        private void Adapter_ItemClick(object sender, KontrahentClickEventArgs e)
        {
            try
            {
                if (e == null) { return; }
                if (ZrodloDanychOKontrahentach == null) { return; }
                // The position comes from the adapter and is checked against the current list,
                // which a search may have shortened since the tile was drawn.
                if (e.Position < 0 || e.Position >= ZrodloDanychOKontrahentach.Count) { return; }

                Kontrahent kon = ZrodloDanychOKontrahentach[e.Position];
                if (kon == null) { return; }

                try
                {
                    if (Stale.Rachunek != null)
                    {
                        // Writes the pick straight into the shared Stale.Rachunek when one exists,
                        // independently of the Skonczylem event.
                        Stale.Rachunek.DSR_KONID = kon.KON_ID;
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "Adapter_ItemClick");
                }

                // Tapping only records the ID and a later tap overwrites it; the dialog stays open
                // until it is dismissed.
                KONIDWybrany = kon.KON_ID;

                try
                {
                    // Odśwież UI po ewentualnej zmianie wyboru.
                    if (adapter != null)
                    {
                        adapter.NotifyDataSetChanged();
                    }
                    else if (rvKontrahent != null && rvKontrahent.GetAdapter() != null)
                    {
                        rvKontrahent.GetAdapter().NotifyDataSetChanged();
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

        // Obsługa przycisku „Wybierz”.
        public void OtworzClick(object sender, EventArgs e)
        {
            try
            {
                // Dismissing leads to OnDismiss, which raises Skonczylem with KONIDWybrany.
                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OtworzClick");
            }
        }
    }
}
