/*
 * Shows a two-column grid of Rachunek items fetched from RestApi and lets the user toggle other
 * items into the shared selection Stale.ListaDsrId, then sends that selection to be joined with
 * the current Stale.Rachunek. OnCreateView clears the selection and puts the button in its exit
 * state. OnResume fetches the list and installs a new adapter each time. Item clicks toggle ids
 * and switch the button between OK and exit. Button_Click either finishes the activity or posts
 * the ids with an operator id, raising WygenerowalemBlad on failure. OnDestroyView unhooks the
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using Google.Android.Material.Snackbar;

using TelraLia;

namespace ZenvaTix.Fragments
{
    public class PolaczRachunekFragment : Fragment
    {
        private RecyclerView recyclerView;
        private Button button;

        private RachunekListaAdapter adapter;

        /// <summary>
        /// Replaced on every OnResume; Adapter_ItemClick indexes positions into this field, so it
        /// must be the same list handed to the current adapter.
        /// </summary>
        private List<Rachunek> lista = new List<Rachunek>();

        /// <summary>
        /// Raised with the error message string as the sender and EventArgs.Empty, so subscribers
        /// read the message from sender.
        /// </summary>
        public event EventHandler WygenerowalemBlad;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Every failure is logged and swallowed, so the returned view can be null if inflation
        /// itself throws.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = null;
            try
            {
                if (Stale.Rachunek != null)
                {
                    try
                    {
                        // A failure to set the title is ignored so the rest of the view still gets
                        // built.
                        this.Activity.Title = "ZALTARENMobile: " + Stale.Rachunek.DSR_Opis;
                    }
                    catch (Exception)
                    {
                    }
                }

                // reset stanu wyboru wielokrotnego
                Stale.ListaDsrId = new List<long>();

                // attachToRoot is false because the fragment manager attaches the returned view
                // itself.
                v = inflater.Inflate(Resource.Layout.fragment_polacz_rachunek, container, false);

                recyclerView = v.FindViewById<RecyclerView>(Resource.Id.recyclerViewPolaczRachunek);
                if (recyclerView != null)
                {
                    try
                    {
                        // A layout manager declared in the layout is kept; only when none is set
                        // does the grid fall back to two columns.
                        if (recyclerView.GetLayoutManager() == null)
                        {
                            recyclerView.SetLayoutManager(new GridLayoutManager(recyclerView.Context, 2));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                    }
                }

                button = v.FindViewById<Button>(Resource.Id.polaczRachunekButton);
                if (button != null)
                {
                    try
                    {
                        // Starts as the exit button, matching the selection that was just emptied.
                        button.Text = PobierzNapis("btn_exit", "Zamknij");
                        button.Click += Button_Click;
                        try { button.SetBackgroundColor(Color.Red); } catch (Exception) { }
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

            return v;
        }

        /// <summary>
        /// Runs on every resume and refetches the list, but leaves Stale.ListaDsrId untouched, so
        /// ids toggled earlier survive a pause and resume. Because this is async void, all errors
        /// are caught here.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();

            try
            {
                // pobranie listy rachunków
                lista = await RestApi.ListaRachunkow();
                // A null result becomes an empty list: the grid shows nothing and the bounds check
                // in Adapter_ItemClick ignores every click.
                if (lista == null)
                {
                    lista = new List<Rachunek>();
                }

                adapter = new RachunekListaAdapter(lista, this.Context);
                adapter.ItemClick += Adapter_ItemClick;

                if (recyclerView != null)
                {
                    try
                    {
                        recyclerView.SetAdapter(adapter);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnResume");
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnResume");
                // The snackbar appears only when the fetch or adapter setup throws, not when the
                // list is merely empty.
                PokazBladSnack("Błąd pobierania rachunków.");
            }
        }

        public override void OnDestroyView()
        {
            try
            {
                if (adapter != null)
                {
                    // Handlers are removed before base.OnDestroyView so the destroyed view's
                    // button and adapter hold no references back to this fragment.
                    try { adapter.ItemClick -= Adapter_ItemClick; } catch (Exception) { }
                }
                if (button != null)
                {
                    try { button.Click -= Button_Click; } catch (Exception) { }
                }
                if (recyclerView != null)
                {
                    try { recyclerView.SetAdapter(null); } catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnDestroyView");
            }

            base.OnDestroyView();
        }

        /// <summary>
        /// Ignores the click when the event, position, current account or selected item is missing,
        /// and also when the selected item is the current account itself.
        /// </summary>
        private void Adapter_ItemClick(object sender, RachunekListaClickEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                // Position is checked against lista because the click position comes from the
                // adapter built over that same list.
                if (lista == null || e.Position < 0 || e.Position >= lista.Count)
                {
                    return;
                }

                if (Stale.Rachunek == null)
                {
                    return;
                }

                Rachunek selected = lista[e.Position];
                if (selected == null)
                {
                    return;
                }

                // nie pozwalamy dodać samego siebie
                if (Stale.Rachunek.DSR_ID == selected.DSR_ID)
                {
                    return;
                }

                // The list can be nulled elsewhere through the shared Stale class, so it is
                // recreated before toggling.
                if (Stale.ListaDsrId == null)
                {
                    Stale.ListaDsrId = new List<long>();
                }

                long id = selected.DSR_ID;
                // Toggles membership: with a selection of [5], clicking id 5 leaves [] and the
                // button turns to exit; clicking id 7 gives [5, 7].
                if (Stale.ListaDsrId.Contains(id))
                {
                    Stale.ListaDsrId.Remove(id);
                }
                else
                {
                    Stale.ListaDsrId.Add(id);
                }

                // zmiana tekstu przycisku (OK gdy wybrano co najmniej jeden rachunek)
                UaktualnijStanPrzycisku();

                // odświeżenie zaznaczenia
                try
                {
                    if (recyclerView != null && recyclerView.GetAdapter() != null)
                    {
                        // Rebinds every item so the changed selection shows in the grid.
                        recyclerView.GetAdapter().NotifyDataSetChanged();
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }
        }

        /// <summary>
        /// One button serves two roles, chosen by the selection count: an empty or null selection
        /// closes the activity, and a non-empty one submits the join.
        /// </summary>
        private async void Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (Stale.ListaDsrId == null)
                {
                    // brak listy - zamknij
                    try
                    {
                        if (this.Activity != null)
                        {
                            this.Activity.Finish();
                        }
                        return;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }

                // albo ok albo exit
                if (Stale.ListaDsrId.Count == 0)
                {
                    try
                    {
                        if (this.Activity != null)
                        {
                            this.Activity.Finish();
                        }
                        return;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }

                // Ids are joined with a trailing separator, e.g. [12, 40] gives "12|40|".
                StringBuilder sb = new StringBuilder(1024);
                foreach (long id in Stale.ListaDsrId)
                {
                    try
                    {
                        sb.Append(id);
                        sb.Append("|");
                    }
                    catch (Exception)
                    {
                    }
                }

                string ids = sb.ToString();

                // reset stanu po kliknięciu OK
                Stale.ListaDsrId.Clear();

                // operator wg uprawnienia 10040
                int opr = -1;
                // The operator stays -1 unless the permission entry exists with Write or Edit
                // power, in which case the current account's DSR_OPRID is used. A lookup failure
                // is logged and keeps -1.
                try
                {
                    Uprawnienia upr = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.OperacjeNaObcychRachunkach).FirstOrDefault();

                    if (upr != null)
                    {
                        if (upr.Moc == EnumMocUprawnien.Write || upr.Moc == EnumMocUprawnien.Edit)
                        {
                            opr = Stale.Rachunek != null ? Stale.Rachunek.DSR_OPRID : -1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "Button_Click");
                }

                // The selection has already been cleared at this point, so every outcome of the
                // request starts from an empty selection.
                var wynik = await RestApi.PolaczRachunek(Stale.Rachunek.DSR_ID, ids, opr);

                // A null response and a response with Wynik false are both treated as failure.
                if (wynik == null || !wynik.Wynik)
                {
                    // wyjątek
                    try
                    {
                        if (WygenerowalemBlad != null)
                        {
                            // The server's OpisBledu is used when a response exists; otherwise a
                            // fixed message is sent.
                            string msg = wynik != null ? wynik.OpisBledu : "Błąd łączenia rachunków.";
                            WygenerowalemBlad(msg, EventArgs.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "Button_Click");
                    }

                    // po pokazaniu informacji zmień tekst na exit
                    if (button != null)
                    {
                        try
                        {
                            // The button returns to its exit state, matching the emptied
                            // selection.
                            button.Text = PobierzNapis("btn_exit", "Zamknij");
                            button.SetBackgroundColor(Color.Red);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // wyzeruj listę wybranych
                    Stale.ListaDsrId = new List<long>();

                    return;
                }

                // ok - zamykamy activity
                try
                {
                    // On success the whole activity is finished rather than only this fragment
                    // being closed.
                    if (this.Activity != null)
                    {
                        this.Activity.Finish();
                    }
                    return;
                }
                catch (Exception)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Button_Click");
                // Recomputes the button from the current selection; if the request threw, the
                // selection was already cleared, so this shows the exit state.
                UaktualnijStanPrzycisku();
                PokazBladSnack("Wystąpił błąd podczas łączenia rachunków.");
            }
        }

        /// <summary>
        /// Keeps the button in step with the selection: one or more ids gives a green OK, and zero
        /// or a null list gives a red exit.
        /// </summary>
        private void UaktualnijStanPrzycisku()
        {
            try
            {
                if (button == null)
                {
                    return;
                }

                if (Stale.ListaDsrId != null && Stale.ListaDsrId.Count > 0)
                {
                    button.Text = PobierzNapis("ok", "OK");
                    try { button.SetBackgroundColor(Color.LightGreen); } catch (Exception) { }
                }
                else
                {
                    button.Text = PobierzNapis("btn_exit", "Zamknij");
                    try { button.SetBackgroundColor(Color.Red); } catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "UaktualnijStanPrzycisku");
            }
        }

        /// <summary>
        /// Looks up the key in Napisy.Singleton and returns the fallback when the result is null or
        /// empty or the lookup throws, so the caller always gets usable text.
        /// </summary>
        private string PobierzNapis(string key, string fallback)
        {
            try
            {
                string s = Napisy.Singleton.Get(key);
                if (string.IsNullOrEmpty(s))
                {
                    return fallback;
                }
                return s;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        /// <summary>
        /// Shows a long snackbar anchored to the activity's main_container; it silently does
        /// nothing when the fragment is detached or the container is not found.
        /// </summary>
        private void PokazBladSnack(string msg)
        {
            try
            {
                if (this.Activity == null)
                {
                    return;
                }

                View cl = this.Activity.FindViewById<FrameLayout>(Resource.Id.main_container);
                if (cl != null)
                {
                    // The action is given a null listener, so tapping it only dismisses the
                    // snackbar.
                    Snackbar.Make(cl, msg, Snackbar.LengthLong).SetAction("Action", (View.IOnClickListener)null).Show();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
