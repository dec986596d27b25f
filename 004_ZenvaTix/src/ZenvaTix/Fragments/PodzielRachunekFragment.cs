/*
 * Lets the user split the open bill in `Stale.Rachunek` into up to four parts and sends the result
 * to the server. `OnResume` loads the bill's lines into the working list `lista` and keeps copies
 * in `listaOryginal`. The split buttons, the guest split and the move dialog then shift quantities
 * from `lista` into `lista1`..`lista3` through `PrzeniesDo`. Buttons switch the RecyclerView
 * between the main list and each part, and tapping a part's line moves it back. The OK button
 * encodes each bill line's quantity per part as a pipe-separated string and posts it with
 * `RestApi.PodzielRachunek`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Snackbar;
using Newtonsoft.Json;
using TelraLia;
using ZenvaTix;
using Xamarin.Essentials;
using Android.Text;

namespace ZenvaTix.Fragments
{
/// <summary>
/// Fragment for splitting a bill. It also implements the Java uncaught-exception handler interface
/// so that it can report a throwable's message in a snackbar.
/// </summary>
public class PodzielRachunekFragment : AndroidX.Fragment.App.Fragment, Java.Lang.Thread.IUncaughtExceptionHandler
    {
        /// <summary>
        /// Snapshot of the lines as loaded from the server. `WrocOryginal` rebuilds `lista` from
        /// it, so every split or undo starts from the loaded state.
        /// </summary>
        private readonly List<Linijka> listaOryginal = new List<Linijka>();
        /// <summary>
        /// Working list for the main part, labelled "R" in the title. `PrzeniesDo` lowers
        /// quantities here, and lines with quantity 0 are removed after a split.
        /// </summary>
        private readonly List<Linijka> lista = new List<Linijka>();
        /// <summary>
        /// Extra parts one to three, labelled "R1" to "R3". `PrzeniesDo` fills them by target
        /// number 1, 2 and 3. A non-empty part adds one column to the payload sent on OK.
        /// </summary>
        private readonly List<Linijka> lista1 = new List<Linijka>();
        private readonly List<Linijka> lista2 = new List<Linijka>();
        private readonly List<Linijka> lista3 = new List<Linijka>();
        private RecyclerView recyclerView;
        private Button btnWyjdz;
        private Button btnPodziel2;
        private Button btnPodziel3;
        private Button btnPodziel4;
        private Button btnCofnij;
        private Button BtnPodzielGosc;
        private Button btn1;
        private Button btn2;
        private Button btn3;
        private Button btnOrg;
        /// <summary>
        /// Adapter for the main list. It is kept only so that `OnDestroyView` can drop the
        /// reference; the part lists get throwaway adapters.
        /// </summary>
        private RachunekLinijkaAdapter currentAdapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                // The title first shows just the bill description. `UstawTytulZRozliczeniem` later
                // appends the part label and its total.
                if (Stale.Rachunek != null)
                {
                    try
                    {
                        Activity.Title = Stale.Rachunek.DSR_Opis;
                    }
                    catch (System.Exception) { }
                }

                // Every button below is looked up and wired in its own try block. If one view is
                // missing from the layout or fails to set up, the remaining buttons still get
                // their handlers.
                view = inflater.Inflate(Resource.Layout.fragment_podziel_rachunek, container, false);
                recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                if (recyclerView != null)
                {
                    try
                    {
                        // A layout manager may already be set from the layout XML. One is created
                        // only when none exists, since a RecyclerView without a layout manager
                        // shows nothing.
                        if (recyclerView.GetLayoutManager() == null)
                        {
                            recyclerView.SetLayoutManager(new LinearLayoutManager(recyclerView.Context));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btnWyjdz = view.FindViewById<Button>(Resource.Id.btnWyjdz);
                if (btnWyjdz != null)
                {
                    try
                    {
                        btnWyjdz.Visibility = ViewStates.Visible;
                        btnWyjdz.Text = Napisy.Singleton.Get("ok");
                        btnWyjdz.Click += Button_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btnPodziel2 = view.FindViewById<Button>(Resource.Id.btnPodziel2);
                if (btnPodziel2 != null)
                {
                    try
                    {
                        btnPodziel2.Visibility = ViewStates.Visible;
                        btnPodziel2.Text = Napisy.Singleton.Get("into_2");
                        btnPodziel2.Click += BtnPodziel2_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btnPodziel3 = view.FindViewById<Button>(Resource.Id.btnPodziel3);
                if (btnPodziel3 != null)
                {
                    try
                    {
                        btnPodziel3.Visibility = ViewStates.Visible;
                        btnPodziel3.Text = Napisy.Singleton.Get("into_3");
                        btnPodziel3.Click += BtnPodziel3_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btnPodziel4 = view.FindViewById<Button>(Resource.Id.btnPodziel4);
                if (btnPodziel4 != null)
                {
                    try
                    {
                        btnPodziel4.Visibility = ViewStates.Visible;
                        btnPodziel4.Text = Napisy.Singleton.Get("into_4");
                        btnPodziel4.Click += BtnPodziel4_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btnCofnij = view.FindViewById<Button>(Resource.Id.btnCofnij);
                if (btnCofnij != null)
                {
                    try
                    {
                        btnCofnij.Visibility = ViewStates.Visible;
                        btnCofnij.Text = Napisy.Singleton.Get("back");
                        btnCofnij.Click += BtnCofnij_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                BtnPodzielGosc = view.FindViewById<Button>(Resource.Id.BtnPodzielGosc);
                if (BtnPodzielGosc != null)
                {
                    try
                    {
                        BtnPodzielGosc.Visibility = ViewStates.Visible;
                        BtnPodzielGosc.Text = Napisy.Singleton.Get("into_guest");
                        BtnPodzielGosc.Click += BtnPodzielGosc_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                // The three part buttons and the main-list button get no text here. Their labels
                // come from the layout, and only their click handlers are attached.
                btn1 = view.FindViewById<Button>(Resource.Id.btn1);
                if (btn1 != null)
                {
                    try
                    {
                        btn1.Click += Btn1_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btn2 = view.FindViewById<Button>(Resource.Id.btn2);
                if (btn2 != null)
                {
                    try
                    {
                        btn2.Click += Btn2_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btn3 = view.FindViewById<Button>(Resource.Id.btn3);
                if (btn3 != null)
                {
                    try
                    {
                        btn3.Click += Btn3_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }

                btnOrg = view.FindViewById<Button>(Resource.Id.btnOrg);
                if (btnOrg != null)
                {
                    try
                    {
                        btnOrg.Click += BtnOrg_Click;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "OnCreateView");
            }
            // Returns null if inflating the layout threw, because the outer catch only logs the
            // error.
            return view;
        }

        /// <summary>
        /// Reloads the lines and rebinds the main list on every resume. Any split that was not sent
        /// is therefore discarded whenever the fragment comes back to the foreground.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();

            try
            {
                // Awaited first so that the adapter is built over the freshly filled `lista`, not
                // the stale or empty one.
                await ZaladujLinie();
                UstawAdapterListyGlownej();
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "OnResume");
            }
        }

        /// <summary>
        /// Detaches every click handler and the RecyclerView adapter so the destroyed view no
        /// longer calls back into this fragment. `base.OnDestroyView` runs in `finally`, so it is
        /// reached even if the cleanup throws.
        /// </summary>
        public override void OnDestroyView()
        {
            try
            {
                // odpinanie eventów i wyczyszczenie stanu widoku
                if (btnWyjdz != null)
                {
                    try { btnWyjdz.Click -= Button_Click; } catch (Exception) { }
                }

                if (btnPodziel2 != null)
                {
                    try { btnPodziel2.Click -= BtnPodziel2_Click; } catch (Exception) { }
                }

                if (btnPodziel3 != null)
                {
                    try { btnPodziel3.Click -= BtnPodziel3_Click; } catch (Exception) { }
                }

                if (btnPodziel4 != null)
                {
                    try { btnPodziel4.Click -= BtnPodziel4_Click; } catch (Exception) { }
                }

                if (btnCofnij != null)
                {
                    try { btnCofnij.Click -= BtnCofnij_Click; } catch (Exception) { }
                }

                if (BtnPodzielGosc != null)
                {
                    try { BtnPodzielGosc.Click -= BtnPodzielGosc_Click; } catch (Exception) { }
                }

                if (btn1 != null)
                {
                    try { btn1.Click -= Btn1_Click; } catch (Exception) { }
                }

                if (btn2 != null)
                {
                    try { btn2.Click -= Btn2_Click; } catch (Exception) { }
                }

                if (btn3 != null)
                {
                    try { btn3.Click -= Btn3_Click; } catch (Exception) { }
                }

                if (btnOrg != null)
                {
                    try { btnOrg.Click -= BtnOrg_Click; } catch (Exception) { }
                }

                if (recyclerView != null)
                {
                    // Setting the adapter to null also releases the adapter's ItemClick lambda,
                    // which captures this fragment.
                    try { recyclerView.SetAdapter(null); } catch (Exception) { }
                }

                currentAdapter = null;
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "OnDestroyView");
            }
            finally
            {
                base.OnDestroyView();
            }
        }

        /// <summary>
        /// Fetches the bill's lines from the server and resets all five lists to match. Nothing
        /// changes when no bill is selected. A failure inside the loop skips only that line.
        /// </summary>
        private async Task ZaladujLinie()
        {
            try
            {
                if (Stale.Rachunek == null)
                {
                    return;
                }

                // The second argument, `false`, is passed as is to `RestApi.LinijkiRachunku`.
                var linie = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false);

                // Both lists are cleared only after the await returns, so a failed request (caught
                // below) leaves the previous contents in place.
                lista.Clear();
                listaOryginal.Clear();

                if (linie != null)
                {
                    foreach (var linia in linie)
                    {
                        try
                        {
                            lista.Add(linia);
                            // `lista` holds the server objects themselves, while the snapshot
                            // holds `ShallowCopy` results. Later changes to quantities in `lista`
                            // are therefore made on different instances than those in
                            // `listaOryginal`.
                            listaOryginal.Add(linia.ShallowCopy());
                        }
                        catch (Exception ex)
                        {
                            Logging.Error<PodzielRachunekFragment>(this, ex, "ZaladujLinie");
                        }
                    }
                }

                // The parts are emptied because their lines refer to the previous load.
                lista1.Clear();
                lista2.Clear();
                lista3.Clear();
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "ZaladujLinie");
            }
        }

        /// <summary>
        /// Shows the main part in the RecyclerView with a new adapter and sets the title to "R"
        /// plus its total. `BtnOrg_Click` and `PrzeniesDo` call it after each change.
        /// </summary>
        private void UstawAdapterListyGlownej()
        {
            try
            {
                if (Activity == null || recyclerView == null)
                {
                    return;
                }

                // A new adapter is built on every call, so the click handler below is never
                // attached twice to the same adapter.
                currentAdapter = new RachunekLinijkaAdapter(lista, Activity);
                currentAdapter.ItemClick += (s, e) =>
                {
                    try
                    {
                        // The position is checked against `lista` as it is at the moment of the
                        // click, because the list can shrink after the adapter was bound.
                        if (e == null || e.Position < 0 || e.Position >= lista.Count)
                        {
                            return;
                        }

                        // Opens the dialog for moving part of a line into another part. It
                        // receives the line's name, its current quantity and its index in `lista`.
                        // That index is the `linijkaNr` expected by `PrzeniesDo`.
                        var przeniesLinijkeFragment = new PrzeniesLinijkeFragment();
                        przeniesLinijkeFragment.opisLinii = lista[e.Position].DSL_Nazwa;
                        przeniesLinijkeFragment.linijkaIlosc = lista[e.Position].DSL_Ilosc;
                        przeniesLinijkeFragment.linijkaNr = e.Position;
                        przeniesLinijkeFragment.Show(Activity.SupportFragmentManager, "przenies menu");
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "UstawAdapterListyGlownej");
                    }
                };

                // The title is recalculated from the same list that the adapter shows.
                recyclerView.SetAdapter(currentAdapter);
                UstawTytulZRozliczeniem(lista, "R");
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "UstawAdapterListyGlownej");
            }
        }

        /// <summary>
        /// Shows one of the part lists and routes a tap on an item to `onItemMove` with its
        /// position. Btn1 to Btn3 pass a callback that moves the line back to `lista`.
        /// </summary>
        private void UstawAdapterDlaListy(List<Linijka> zrodlo, string oznaczenie, Action<int> onItemMove)
        {
            try
            {
                if (Activity == null || recyclerView == null)
                {
                    return;
                }

                var adapter = new RachunekLinijkaAdapter(zrodlo, Activity);
                // The handler captures `zrodlo`, so it indexes the list that this adapter was
                // built for, not whichever list is current.
                adapter.ItemClick += (s, e) =>
                {
                    try
                    {
                        if (e == null || e.Position < 0 || e.Position >= zrodlo.Count)
                        {
                            return;
                        }

                        if (onItemMove != null)
                        {
                            onItemMove(e.Position);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "UstawAdapterDlaListy");
                    }
                };

                // This adapter is not stored in `currentAdapter`. `OnDestroyView` releases it
                // through `SetAdapter(null)`.
                recyclerView.SetAdapter(adapter);
                UstawTytulZRozliczeniem(zrodlo, oznaczenie);
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "UstawAdapterDlaListy");
            }
        }

        /// <summary>
        /// Sets the title to the bill description, the part label and the part's gross total. For
        /// example, lines of 2 × 4.50 and 1 × 3.00 under "R1" give "&lt;description&gt; R1: 12.00".
        /// </summary>
        private void UstawTytulZRozliczeniem(List<Linijka> zrodlo, string prefix)
        {
            try
            {
                if (Activity == null || Stale.Rachunek == null)
                {
                    return;
                }

                // The total is the sum of quantity × gross unit price over all lines. An empty
                // list gives 0.00.
                decimal zap = 0;
                foreach (var l in zrodlo)
                {
                    try
                    {
                        // A line whose product throws is left out of the total instead of stopping
                        // the sum.
                        zap += l.DSL_Ilosc * l.DSL_CenaSprzedazyBrutto;
                    }
                    catch (System.Exception) { }
                }

                Activity.Title = Stale.Rachunek.DSR_Opis + " " + prefix + ": " + zap.ToString("0.00");
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "UstawTytulZRozliczeniem");
            }
        }

        /// <summary>
        /// Splits by guest number. Every line of the first guest found stays in the main part. The
        /// next up to three distinct guests go in full to parts 1 to 3.
        /// </summary>
        private void BtnPodzielGosc_Click(object sender, EventArgs e)
        {
            try
            {
                // Each split starts from the loaded lines, so earlier moves are dropped and splits
                // never stack.
                WrocOryginal();

                // Maps a guest number to a part index in order of first appearance, not in key
                // order. Guests seen as 5, 2, 5, 7 map to 5→0, 2→1 and 7→2.
                var mapaGosci = new SortedList<int, int>();
                int idx;
                int g = -1;
                int i;

                for (i = 0; i < lista.Count; i++)
                {
                    // `g` starts at -1, so the first new guest gets index 0.
                    if (!mapaGosci.TryGetValue(lista[i].DSL_NrGoscia, out idx))
                    {
                        g++;
                        mapaGosci.Add(lista[i].DSL_NrGoscia, g);
                    }
                }

                // Only four parts exist (main plus three). With five or more distinct guests, a
                // dialog is shown and nothing is moved.
                if (mapaGosci.Count > 4)
                {
                    var builder = CreateDialogBuilder();
                    builder.SetMessage(Napisy.Singleton.Get("over_4_positions"))
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) => { })
                        .SetCancelable(false)
                        .Show();
                    return;
                }

                // Index 0 means the line stays in the main part. Other indices are 1 to 3 and name
                // the target part directly.
                for (i = 0; i < lista.Count; i++)
                {
                    if (mapaGosci.TryGetValue(lista[i].DSL_NrGoscia, out idx) && idx > 0)
                    {
                        PrzeniesDo(i, idx, lista[i].DSL_Ilosc);
                    }
                }

                // Moving the full quantity sets the source line to 0, so those emptied lines are
                // removed from the main list here. A line whose check throws is kept.
                lista.RemoveAll(X =>
                {
                    try
                    {
                        return X.DSL_Ilosc == 0;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                });

                // Shows the main list, which resets the view if a part was being displayed.
                BtnOrg_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "BtnPodzielGosc_Click");
            }
        }

        /// <summary>
        /// Empties the three parts and refills `lista` with new `ShallowCopy` results of the
        /// snapshot. `listaOryginal` itself is never changed, so this can run any number of times.
        /// </summary>
        private void WrocOryginal()
        {
            try
            {
                lista1.Clear();
                lista2.Clear();
                lista3.Clear();

                lista.Clear();
                foreach (var linia in listaOryginal)
                {
                    try
                    {
                        // Copies are taken again so that the next round of quantity changes works
                        // on new objects rather than on the snapshot.
                        lista.Add(linia.ShallowCopy());
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "WrocOryginal");
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "WrocOryginal");
            }
        }

        /// <summary>
        /// Undo: restores the loaded lines, empties all parts and shows the main list. `btnWyjdz`'s
        /// text is not changed here.
        /// </summary>
        private void BtnCofnij_Click(object sender, EventArgs e)
        {
            try
            {
                WrocOryginal();
                BtnOrg_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "BtnCofnij_Click");
            }
        }

        /// <summary>
        /// Equal split into four. Parts 1 to 3 each get a quarter of every line rounded down to
        /// thousandths, and the main part keeps the rest. A quantity of 1 gives 0.25 to each part,
        /// and the main part keeps 0.25.
        /// </summary>
        private void BtnPodziel4_Click(object sender, EventArgs e)
        {
            try
            {
                WrocOryginal();

                int i;
                for (i = 0; i < lista.Count; i++)
                {
                    // Multiplying by 1000, truncating and dividing again cuts the share to three
                    // decimals. For a quantity of 1: 1000 / 4 = 250, truncated 250, / 1000 = 0.25.
                    var zaokr = ZaokrTrunc((lista[i].DSL_Ilosc * 1000m) / 4m) / 1000m;
                    PrzeniesDo(i, 1, zaokr);
                    PrzeniesDo(i, 2, zaokr);
                    PrzeniesDo(i, 3, zaokr);
                }

                // Removes main-list lines that reach exactly 0. Lines with quantity 0 in the parts
                // are not affected.
                lista.RemoveAll(X => X.DSL_Ilosc == 0);

                BtnOrg_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "BtnPodziel4_Click");
            }
        }

        /// <summary>
        /// Equal split into three. Parts 1 and 2 each get a third of every line rounded down to
        /// thousandths. For a quantity of 1: 1000 / 3 = 333.33…, truncated to 333, so 0.333 goes to
        /// each of the two parts and the main part keeps 0.334.
        /// </summary>
        private void BtnPodziel3_Click(object sender, EventArgs e)
        {
            try
            {
                WrocOryginal();

                int i;
                for (i = 0; i < lista.Count; i++)
                {
                    // The rounding remainder stays in the main part because only two shares are
                    // moved out.
                    var zaokr = ZaokrTrunc((lista[i].DSL_Ilosc * 1000m) / 3m) / 1000m;
                    PrzeniesDo(i, 1, zaokr);
                    PrzeniesDo(i, 2, zaokr);
                }

                lista.RemoveAll(X => X.DSL_Ilosc == 0);

                BtnOrg_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "BtnPodziel3_Click");
            }
        }

        /// <summary>
        /// Equal split into two. Part 1 gets half of every line rounded down to thousandths, and
        /// the main part keeps the rest. For a quantity of 0.005: 5 / 2 = 2.5, truncated 2, so part
        /// 1 gets 0.002 and the main part keeps 0.003.
        /// </summary>
        private void BtnPodziel2_Click(object sender, EventArgs e)
        {
            try
            {
                WrocOryginal();

                int i;
                for (i = 0; i < lista.Count; i++)
                {
                    // When the share equals the whole line, `PrzeniesDo` moves the line in full
                    // and sets the main line to 0, so it is removed below.
                    var zaokr = ZaokrTrunc((lista[i].DSL_Ilosc * 1000m) / 2m) / 1000m;
                    PrzeniesDo(i, 1, zaokr);
                }

                lista.RemoveAll(X => X.DSL_Ilosc == 0);

                BtnOrg_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "BtnPodziel2_Click");
            }
        }

        /// <summary>
        /// Drops the fractional part, rounding toward zero for both signs: 2.7 becomes 2 and -2.7
        /// becomes -2. The value is returned unchanged if anything throws.
        /// </summary>
        private static decimal ZaokrTrunc(decimal value)
        {
            try
            {
                // The sign is split off and put back after truncating the absolute value. The
                // result is the same as truncating the value directly.
                var sign = value >= 0 ? 1m : -1m;
                var v = Math.Abs(value);
                return Math.Truncate(v) * sign;
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// Shows the main list again. It is called with null arguments from code as well as from
        /// the button.
        /// </summary>
        private void BtnOrg_Click(object sender, EventArgs e)
        {
            try
            {
                UstawAdapterListyGlownej();
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "BtnOrg_Click");
            }
        }

        /// <summary>
        /// Moves `ilosc` of the line at `linijkaNr` in `lista` to part 1, 2 or 3. It is internal,
        /// so code outside this class can call it. It refreshes the adapter, the OK/cancel label
        /// and the main list view.
        /// </summary>
        internal void PrzeniesDo(int linijkaNr, int DoKtoregoRachunku, decimal ilosc)
        {
            try
            {
                // An index outside `lista` returns without any change.
                if (linijkaNr < 0 || linijkaNr >= lista.Count)
                {
                    return;
                }

                // The copy is made before the quantity is changed, so it starts with the source
                // line's full quantity.
                var nowaLinijka = lista[linijkaNr].ShallowCopy();

                // Moving the whole quantity sets the source to 0 and leaves the copy with the full
                // amount. Moving 3 of 3 gives a main line of 0 and a copy of 3.
                if (lista[linijkaNr].DSL_Ilosc == ilosc)
                {
                    lista[linijkaNr].DSL_Ilosc = 0;
                }
                else
                {
                    // Partial move: the source keeps the difference and the copy gets the moved
                    // amount. Moving 1 of 3 leaves 2 in the main line and 1 in the copy. No check
                    // stops the difference from going negative.
                    decimal ii = lista[linijkaNr].DSL_Ilosc - ilosc;
                    lista[linijkaNr].DSL_Ilosc = ii;
                    nowaLinijka.DSL_Ilosc = ilosc;
                }

                // Cases 1 to 3 add the copy to `lista1` to `lista3`. Other values match no case,
                // so the copy is added to no part list.
                switch (DoKtoregoRachunku)
                {
                    case 1:
                        lista1.Add(nowaLinijka);
                        break;
                    case 2:
                        lista2.Add(nowaLinijka);
                        break;
                    case 3:
                        lista3.Add(nowaLinijka);
                        break;
                }

                // Redraws whatever adapter is currently shown, which may be a part list rather
                // than the main list.
                try
                {
                    if (recyclerView != null && recyclerView.GetAdapter() != null)
                    {
                        recyclerView.GetAdapter().NotifyDataSetChanged();
                    }
                }
                catch (System.Exception) { }

                // aktualizuj tekst przycisku Wyjdź (OK / Anuluj) logicznie
                try
                {
                    // The label reads OK while any part has lines and Cancel while all are empty.
                    // This matches `Button_Click`, which only closes the activity when there is
                    // nothing to split.
                    if (btnWyjdz != null)
                    {
                        if (lista1.Count > 0 || lista2.Count > 0 || lista3.Count > 0)
                        {
                            btnWyjdz.Text = Napisy.Singleton.Get("ok");
                        }
                        else
                        {
                            btnWyjdz.Text = Napisy.Singleton.Get("cancel");
                        }
                    }
                }
                catch (System.Exception) { }

                // Switching back to the main list rebuilds its adapter and recalculates the "R"
                // total after each move. The split loops therefore rebind the view once per moved
                // share.
                BtnOrg_Click(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "PrzeniesDo");
            }
        }

        /// <summary>
        /// Shows part 3. Tapping one of its lines moves the whole line back to the end of the main
        /// list, so it is not merged with the matching main line. The loop in `Button_Click` sums
        /// quantities by `DSL_ID`, so a line moved back this way still counts for the main part
        /// when the split is sent.
        /// </summary>
        private void Btn3_Click(object sender, EventArgs e)
        {
            try
            {
                UstawAdapterDlaListy(lista3, "R3", pos =>
                {
                    try
                    {
                        // The object is moved as it is, with its quantity unchanged, so the total
                        // quantity per `DSL_ID` across all lists stays the same.
                        var item = lista3[pos];
                        lista3.RemoveAt(pos);
                        // The title is not recalculated here. It still shows the part's total from
                        // when the list was opened.
                        lista.Add(item);

                        if (recyclerView != null && recyclerView.GetAdapter() != null)
                        {
                            recyclerView.GetAdapter().NotifyDataSetChanged();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "Btn3_Click");
                    }
                });
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "Btn3_Click");
            }
        }

        private void Btn2_Click(object sender, EventArgs e)
        {
            try
            {
                UstawAdapterDlaListy(lista2, "R2", pos =>
                {
                    try
                    {
                        var item = lista2[pos];
                        lista2.RemoveAt(pos);
                        lista.Add(item);

                        if (recyclerView != null && recyclerView.GetAdapter() != null)
                        {
                            recyclerView.GetAdapter().NotifyDataSetChanged();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "Btn2_Click");
                    }
                });
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "Btn2_Click");
            }
        }

        private void Btn1_Click(object sender, EventArgs e)
        {
            try
            {
                UstawAdapterDlaListy(lista1, "R1", pos =>
                {
                    try
                    {
                        var item = lista1[pos];
                        lista1.RemoveAt(pos);
                        lista.Add(item);

                        if (recyclerView != null && recyclerView.GetAdapter() != null)
                        {
                            recyclerView.GetAdapter().NotifyDataSetChanged();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "Btn1_Click");
                    }
                });
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "Btn1_Click");
            }
        }

        /// <summary>
        /// OK handler. It closes the activity when no part has lines. Otherwise it encodes the
        /// split and sends it to the server, then closes on success or shows a snackbar on failure.
        /// </summary>
        private async void Button_Click(object sender, EventArgs e)
        {
            try
            {
                // Counts the parts to send: the main part plus each non-empty extra part. The
                // result is 1 to 4.
                int liczba = 1;
                if (lista1.Count > 0) liczba++;
                if (lista2.Count > 0) liczba++;
                if (lista3.Count > 0) liczba++;

                // With only the main part there is nothing to split, so the activity closes
                // without a server call.
                if (liczba <= 1)
                {
                    try
                    {
                        if (Activity != null)
                        {
                            Activity.Finish();
                        }
                    }
                    catch (Exception) { }
                    return;
                }

                // Builds the payload as pipe-separated fields. Each bill line contributes its
                // `DSL_ID` followed by one quantity per part, and each of its sublines contributes
                // its `DSL_ID` followed by one proportional quantity per part.
                var sb = new System.Text.StringBuilder(4096);

                // Walks the lines stored on the bill object, not the working lists. The working
                // lists are then searched by `DSL_ID` to find the quantity of each line in each
                // part.
                foreach (var l in Stale.Rachunek.Linijki)
                {
                    try
                    {
                        var ilosciWRachunkach = new List<decimal>();

                        // The main part's column always comes first. Copies made by `PrzeniesDo`
                        // keep the source `DSL_ID`, so the partial pieces of one line add up here.
                        ilosciWRachunkach.Add(this.lista.Where(x => x.DSL_ID == l.DSL_ID).Sum(x => x.DSL_Ilosc));

                        // Only non-empty parts add a column. If `lista1` is empty but `lista2` has
                        // lines, `lista2` fills the second column. The number of columns therefore
                        // always equals `liczba`.
                        if (lista1.Count > 0)
                        {
                            ilosciWRachunkach.Add(lista1.Where(x => x.DSL_ID == l.DSL_ID).Sum(x => x.DSL_Ilosc));
                        }

                        if (lista2.Count > 0)
                        {
                            ilosciWRachunkach.Add(lista2.Where(x => x.DSL_ID == l.DSL_ID).Sum(x => x.DSL_Ilosc));
                        }

                        if (lista3.Count > 0)
                        {
                            ilosciWRachunkach.Add(lista3.Where(x => x.DSL_ID == l.DSL_ID).Sum(x => x.DSL_Ilosc));
                        }

                        // The main part's sum is always added, so this condition is always true.
                        if (ilosciWRachunkach.Count > 0)
                        {
                            sb.Append(l.DSL_ID);
                            sb.Append("|");

                            int i;
                            decimal ii;
                            // Appends one quantity per part. A line with 2 in the main part and 1
                            // in part 1 and ID 17 produces "17|2|1|". The 0m fallback applies only
                            // if fewer sums than parts were collected.
                            for (i = 0; i < liczba; i++)
                            {
                                ii = i < ilosciWRachunkach.Count ? ilosciWRachunkach[i] : 0m;
                                sb.Append(ii);
                                sb.Append("|");
                            }

                            // Sublines are sent only for parent lines with a non-zero quantity,
                            // which also rules out division by zero below.
                            if (l.DSL_Ilosc != 0 && l.sublines != null && l.sublines.Count > 0)
                            {
                                foreach (var sl in l.sublines)
                                {
                                    try
                                    {
                                        sb.Append(sl.DSL_ID);
                                        sb.Append("|");
                                        for (i = 0; i < liczba; i++)
                                        {
                                            ii = i < ilosciWRachunkach.Count ? ilosciWRachunkach[i] : 0m;
                                            decimal procOdKwantyfikatora;
                                            procOdKwantyfikatora = 0m;
                                            try
                                            {
                                                if (l.DSL_Ilosc != 0)
                                                {
                                                    // Each part's share of a subline is the part's
                                                    // quantity divided by the parent quantity, times the
                                                    // subline quantity. With a parent of 2 split 1 and 1
                                                    // and a subline of 4, each part gets 0.5 × 4 = 2.
                                                    procOdKwantyfikatora = ii / l.DSL_Ilosc;
                                                }
                                            }
                                            catch (Exception) { procOdKwantyfikatora = 0m; }
                                            // Decimal values are appended with the default
                                            // `StringBuilder` formatting for `decimal`.
                                            sb.Append(procOdKwantyfikatora * sl.DSL_Ilosc);
                                            sb.Append("|");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Error<PodzielRachunekFragment>(this, ex, "Button_Click");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "Button_Click");
                    }
                }

                // The operator ID is sent as 0 unless the user's permission for operations on
                // other users' bills is at level `Edycja_wszystko` or `Dodawanie_wszystko`. In
                // that case the bill's `DSR_OPRID` is sent.
                var operat = 0;
                try
                {
                    // A missing permission entry leaves `operat` at 0.
                    var up = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.OperacjeNaObcychRachunkach).FirstOrDefault();
                    if (up != null)
                    {
                        if (up.Moc == EnumMocUprawnien.Edycja_wszystko || up.Moc == EnumMocUprawnien.Dodawanie_wszystko)
                        {
                            operat = Stale.Rachunek.DSR_OPRID;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<PodzielRachunekFragment>(this, ex, "Button_Click");
                }

                var wynik = false;
                try
                {
                    // Sends the bill ID, the number of parts, the encoded payload and the operator
                    // ID. An exception counts the same as a false result.
                    wynik = await RestApi.PodzielRachunek(Stale.Rachunek.DSR_ID, liczba, sb.ToString(), operat);
                }
                catch (Exception ex)
                {
                    Logging.Error<PodzielRachunekFragment>(this, ex, "Button_Click");
                    wynik = false;
                }

                // The activity closes only on success. On failure it stays open and the current
                // split is kept for another try.
                if (wynik)
                {
                    try
                    {
                        if (Activity != null)
                        {
                            Activity.Finish();
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    // The failure message is shown in a snackbar over the activity's
                    // `frameLayout`. If that view is not found, nothing is shown.
                    try
                    {
                        if (Activity != null)
                        {
                            var view = Activity.FindViewById<Android.Widget.FrameLayout>(Resource.Id.frameLayout);
                            if (view != null)
                            {
                                Snackbar.Make(view, Napisy.Singleton.Get("bill_divide_problem"), Snackbar.LengthLong)
                                    .SetAction("Action", (View.IOnClickListener)null).Show();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<PodzielRachunekFragment>(this, ex, "Button_Click");
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error<PodzielRachunekFragment>(this, ex, "Button_Click");
            }
        }

        /// <summary>
        /// Java uncaught-exception callback. It shows the throwable's message, or "Error" when none
        /// is given, in a snackbar over `frameLayout`. Anything that fails inside is ignored.
        /// </summary>
        public void UncaughtException(Java.Lang.Thread t, Java.Lang.Throwable e)
        {
            try
            {
                if (Activity != null)
                {
                    var view = Activity.FindViewById<Android.Widget.FrameLayout>(Resource.Id.frameLayout);
                    if (view != null)
                    {
                        Snackbar.Make(view, e != null ? e.Message : "Error", Snackbar.LengthLong)
                            .SetAction("Action", (View.IOnClickListener)null).Show();
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates a dialog builder for this fragment's activity. If creating it throws, the
        /// default theme is used.
        /// </summary>
        private AndroidX.AppCompat.App.AlertDialog.Builder CreateDialogBuilder()
        {
            try
                {
                // When `Stale.CzySlepy` is set, the `AlertDialogDark` style is used.
                if (Stale.CzySlepy)
                {
                    return new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Resource.Style.AlertDialogDark);
                }
                else
                {
                    return new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
                }
            }
            catch (Exception)
                {
                return new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
            }
        }
    }
}
