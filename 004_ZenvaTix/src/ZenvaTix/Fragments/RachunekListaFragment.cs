/*
 * Shows the open bills either as a floor plan of tables for one room or as a swipe-to-refresh
 * grid, and opens, takes over or creates bills from either view. OnCreateView picks the mode from
 * static settings on Stale. OnResume and swipe refresh call RefreshList, which loads bills from
 * RestApi, merges pending offline opens, filters by room and waiter into the lista field, and then
 * either redraws through Grafik or rebuilds the list adapter. Taps on a list row go to
 * Adapter_ItemClick, taps on a drawn table go to Text_Click, and long presses go to NowyRachunek;
 * the paths that open an existing bill call RestApi.BlokRachDod, store the bill in Stale.Rachunek
 * and start RachunekActivity. The Otwieranie flag makes a second tap return while one open is
 * still awaiting the API, and nearly every step catches and logs its own exceptions so the screen
 * keeps running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;

using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.FloatingActionButton;
using TelraLia;
using Newtonsoft.Json;


namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Holds only view references and the current bill list. Most of the state it reads and writes
    /// lives on the static Stale class, so SalaID, Skala, Rachunek and the cached lists stay shared
    /// with other screens and survive this fragment being replaced.
    /// </summary>
    public class RachunekListaFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Tag for every entry written by LogE and for the offline-merge warning in RefreshList.
        /// </summary>
        const string LogTag = "RachunekListaFragment";

        /// <summary>
        /// Room tabs for rvSala: one Stolik per room ID taken from the table list, plus a synthetic
        /// entry with STO_UKSID 0 appended last. AdapterSala_ItemClick indexes into this list by
        /// adapter position, so its order must match what SalaAdapter was given.
        /// </summary>
        List<Stolik> sale;
        /// <summary>
        /// Re-entrancy guard for bill opening. Adapter_ItemClick, Text_Click and the picker
        /// dialog's handler return at once while it is set, and each clears it in a finally block,
        /// so a tap during an awaited API call is ignored instead of starting a second open.
        /// </summary>
        public bool Otwieranie { get; set; } = false;

        /// <summary>
        /// Grid used in list mode; it stays null in floor-plan mode, which is why RefreshList
        /// checks it before building an adapter.
        /// </summary>
        RecyclerView recyclerView;
        SwipeRefreshLayout LayoutPrzesuwny;
        /// <summary>
        /// Canvas for the floor plan. Grafik returns without drawing when it is null, which is the
        /// case in list mode.
        /// </summary>
        RelativeLayout relativeLayout;
        RecyclerView rvSala = null;
        /// <summary>
        /// Both adapters are kept so their ItemClick handlers can be detached in RefreshList and
        /// OnDestroyView.
        /// </summary>
        SalaAdapter adapterSala = null;
        RachunekListaAdapter adapterBills = null;

    /// <summary>
    /// Does nothing when the fragment has no Activity. Any exception thrown while posting is
    /// swallowed, and so is one thrown by the action when RunOnUiThread runs it directly because
    /// the caller is already on the UI thread.
    /// </summary>
    private void SafeRunOnUiThread(System.Action action)
    {
        try { Activity?.RunOnUiThread(action); } catch { }
    }

    /// <summary>
    /// ex.ToString() writes the type, the message and the stack trace at error level, so each catch
    /// block in this class leaves a full trace under LogTag.
    /// </summary>
    private static void LogE(string where, Exception ex)
    {
        Android.Util.Log.Error(LogTag, $"{where} exception: {ex}");
    }

    /// <summary>
    /// Style 0 lets the builder fall back to the default alert dialog theme; TopRightDialog is used
    /// only when Stale.CzySlepy is set. The callers add their own buttons and call Show.
    /// </summary>
    private AndroidX.AppCompat.App.AlertDialog.Builder NewAlert(string msg)
    {
        return new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Stale.CzySlepy
            ? Resource.Style.TopRightDialog : 0)
            .SetMessage(msg);
    }

    /// <summary>
    /// Weighted brightness in the range 0 to 1. For example, white (255,255,255) gives 1.0 and pure
    /// red (255,0,0) gives 0.299, so Grafik switches to white text on the red table because the
    /// value is below 0.5.
    /// </summary>
    private static float Luma(Android.Graphics.Color c)
    {
        return (0.299f * c.R + 0.587f * c.G + 0.114f * c.B) / 255f;
    }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // A failure in the base call is logged, not rethrown.
            try { base.OnCreate(savedInstanceState); } catch (Exception ex) { LogE("OnCreate", ex); }
        }

        /// <summary>
        /// Chooses one of two layouts. Floor-plan mode needs CzyPokazujemyGrafikStolikow set and
        /// CzySlepy clear; anything else builds the list grid. No bills are loaded here, because
        /// OnResume runs afterwards and calls RefreshList.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = null;
            try
            {
                // The activity title becomes the operator's first name and surname, only when an
                // operator is set.
                if (Stale.Operator != null)
                    Activity.Title = Stale.Operator.OPR_Imie + " " + Stale.Operator.OPR_Nazwisko;

                // With no articles the alert is shown and the floor-plan flag is forced off on
                // Stale, so this view and later ones fall back to the list layout.
                if (Stale.Artykuly.Count == 0)
                {
                    NewAlert(Napisy.Singleton.Get("no_articles_defined")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                    Stale.CzyPokazujemyGrafikStolikow = false;
                }

                if (Stale.CzyPokazujemyGrafikStolikow && !Stale.CzySlepy)
                {
                    view = inflater.Inflate(Resource.Layout.fragment_rachunek_grafik, container, false);

                    rvSala = view.FindViewById<RecyclerView>(Resource.Id.rvSala);
                    relativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayout1);
                    // The room tabs scroll horizontally.
                    rvSala?.SetLayoutManager(new LinearLayoutManager(rvSala.Context, LinearLayoutManager.Horizontal, false));
                    // Set of room IDs known in ListaUKS, used to drop tables whose room has no
                    // profile. Grafik needs that profile to scale the drawing.
                    var uksIds = new HashSet<int>(Stale.ListaUKS.Select(x => x.UKS_ID));
                    // One tab per room, taken from the first table of each group in first-seen
                    // order. For example, tables in rooms 3, 3, 5 and 7 with ListaUKS holding only
                    // 3 and 5 give two tabs: the first table of room 3 and the first table of room
                    // 5.
                    sale = Stale.stoliki
                        .GroupBy(x => x.STO_UKSID)
                        .Select(g => g.First())
                        .Where(s => uksIds.Contains(s.STO_UKSID))
                        .ToList();
                    // Synthetic last tab whose STO_UKSID of 0 tells AdapterSala_ItemClick to
                    // switch to the list view. UKS_Nazwa carries the caption from the "all" text
                    // key.
                    sale.Add(new Stolik() { STO_ID = 0, STO_UKSID = 0, UKS_Nazwa = Napisy.Singleton.Get("all") });
                    adapterSala = new SalaAdapter(sale);
                    adapterSala.ItemClick += AdapterSala_ItemClick;
                    rvSala?.SetAdapter(adapterSala);

                    // A SalaID left on Stale from earlier is reused. Only 0 triggers the lookup of
                    // a table flagged UKS_CzyDomyslny, and without one the value stays 0.
                    if (Stale.SalaID == 0)
                    {
                        Stale.SalaID = Stale.stoliki.FirstOrDefault(x => x.UKS_CzyDomyslny)?.STO_UKSID ?? 0;
                    }
                    // Draws the chosen room at once. With SalaID 0, Grafik only draws tables whose
                    // STO_UKSID is 0.
                    Grafik(Stale.SalaID);

                    // The zoom buttons are optional in the layout, so each one is wired only if it
                    // is found.
                    var btnPlus = view.FindViewById<Android.Widget.Button>(Resource.Id.PlusButton1);
                    var btnMinus = view.FindViewById<Android.Widget.Button>(Resource.Id.MinusButton1);
                    if (btnPlus != null) btnPlus.Click += Plus_Click;
                    if (btnMinus != null) btnMinus.Click += Minus_Click;
                }
                else
                {
                    // List-mode layout: the bill grid inside a swipe-to-refresh container.
                    var vRachunki = inflater.Inflate(Resource.Layout.fragment_rachunki, container, false);
                    recyclerView = vRachunki.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                    // The grid uses one column when CzySlepy is set and two columns otherwise.
                    if (recyclerView != null)
                        recyclerView.SetLayoutManager(new GridLayoutManager(recyclerView.Context, (Stale.CzySlepy == true) ? 1 : 2));
                    // A swipe gesture raises Refresh, which reloads through RefreshList;
                    // OnDestroyView detaches the handler again.
                    LayoutPrzesuwny = vRachunki.FindViewById<SwipeRefreshLayout>(Resource.Id.LayoutPrzesuwny);
                    if (LayoutPrzesuwny != null)
                        LayoutPrzesuwny.Refresh += LayoutPrzesuwny_Refresh;
                    if (Stale.CzySlepy)
                    {
                        try
                        {
                            // The swipe layout and the activity's floating button are passed by
                            // ref to DlaSlepego.Singleton.Ustaw. Errors there are ignored so the
                            // list still appears.
                            DlaSlepego.Singleton.Ustaw(ref LayoutPrzesuwny);
                            FloatingActionButton b = Activity.FindViewById<FloatingActionButton>(Resource.Id.fab);
                            if (b != null) DlaSlepego.Singleton.Ustaw(ref b);
                        }
                        catch { }
                    }
                    view = vRachunki;
                }
            }
            catch (Exception ex)
            {
                LogE("OnCreateView", ex);
                // On any failure an empty FrameLayout is returned, so the fragment still has a
                // view instead of crashing the transaction.
                view = new FrameLayout(inflater.Context); // fallback empty
            }
            return view;
        }

        /// <summary>
        /// This handler is async void because it is an event handler. The finally block always
        /// stops the spinner, whether RefreshList succeeds, returns false or throws.
        /// </summary>
        private async void LayoutPrzesuwny_Refresh(object sender, EventArgs e)
        {
            try
            {
                await RefreshList();
            }
            catch (Exception ex)
            {
                LogE("SwipeRefresh", ex);
            }
            finally
            {
                try { if (LayoutPrzesuwny != null) LayoutPrzesuwny.Refreshing = false; } catch { }
            }
        }

        /// <summary>
        /// Zooms the floor plan out by one step and redraws the current room.
        /// </summary>
        private void Minus_Click(object sender, EventArgs e)
        {
            try
            {
                // Dividing by 1.07 and clamping at 1 means the plan never gets smaller than the
                // screen size. For example, 1.07 becomes 1.0, and 1.0 becomes 0.93, which is
                // clamped back to 1.
                Stale.Skala /= 1.07m;
                if (Stale.Skala < 1) Stale.Skala = 1;
                Grafik(Stale.SalaID);
            }
            catch (Exception ex) { LogE("Minus_Click", ex); }
        }

        /// <summary>
        /// Zooms in by one step and redraws. Only Minus_Click clamps the value; two taps from 1.0
        /// give 1.07 and then 1.1449.
        /// </summary>
        private void Plus_Click(object sender, EventArgs e)
        {
            try
            {
                Stale.Skala *= 1.07m;
                Grafik(Stale.SalaID);
            }
            catch (Exception ex) { LogE("Plus_Click", ex); }
        }

        /// <summary>
        /// Reloads the bills into lista and refreshes whichever view is active. It returns false
        /// when the operator is not on a shift or when any step throws, and true otherwise. The
        /// order of the steps matters: the server snapshot is pruned before offline shadows are
        /// merged, and the room and waiter filters run last so they also apply to the shadows.
        /// </summary>
        public async Task<bool> RefreshList()
        {
            try
            {
                // List mode always shows every room, so the room selection is dropped here.
                if (Stale.CzyPokazujemyGrafikStolikow == false || Stale.CzySlepy == true) Stale.SalaID = 0;

                // Without a valid shift ID the API check is skipped by short-circuiting. In either
                // failing case the screen is left through OnBackPressed.
                if (Stale.IDZmiany <= 0L || !(await RestApi.CzyZameldowany(Stale.Operator.OPR_ID)))
                {
                    try { Activity?.OnBackPressed(); } catch { }
                    return false;
                }

                if (Stale.ListaDsrId == null) Stale.ListaDsrId = new List<long>();
                // The ListaDsrId list is created if missing and then emptied on every refresh.
                Stale.ListaDsrId.Clear();

                List<Rachunek> rach = await RestApi.ListaRachunkow();
                // A null response is treated as no bills.
                lista = rach ?? new List<Rachunek>();

                // Synchronize with local shadow IDs: remove any shadow entries (negative IDs)
                // and those bills already paid locally but not yet purged by the API snapshot.
                HashSet<long> zaplaconeIds = new HashSet<long>(Stale.listaZaplaconych.Keys);
                // Negative IDs and IDs already in listaZaplaconych are dropped. For example, API
                // IDs 10, -2 and 11 with key 11 in listaZaplaconych leave only bill 10.
                lista.RemoveAll(x => x.DSR_ID < 0 || zaplaconeIds.Contains(x.DSR_ID));

                // ALSO handle case where list already exists from offline: remove closed ones
                if (Stale.ListaRachunkow != null)
                {
                    // The ID set is built before shadows are merged. Cached bills in
                    // Stale.ListaRachunkow that are missing from the new snapshot are removed, and
                    // that includes any shadow entries in the cache.
                    var noweIds = new HashSet<long>(lista.Select(xx => xx.DSR_ID));
                    Stale.ListaRachunkow.RemoveAll(X => !noweIds.Contains(X.DSR_ID));
                }

                // Merge locally pending OpenBill commands (offline) so that
                // newly opened bills are visible on the Rachunki screen while
                // the device has no connection to the API yet.
                try
                {
                    // Only queued commands of type OpenBill are used; their POB_Dane holds a
                    // Rachunek serialized as JSON. A parse error in any entry stops the rest of
                    // the merge, and the error is logged as a warning only.
                    var pendingOpen = Stale.LiteDB.Rozkazy().Where(x => x.POB_Polecenie == EnumRodzajOperacji.OpenBill);
                    foreach (var r in pendingOpen)
                    {
                        var shadow = JsonConvert.DeserializeObject<Rachunek>(r.POB_Dane);
                        if (shadow != null)
                        {
                            // The operator name is built surname first, the same order Grafik uses
                            // to recognize its own tables. DSR_DataOstatniejObslugi gets literal
                            // dashes in place of a real value.
                            shadow.OPR_NazwiskoIIMie = Stale.Operator.OPR_Nazwisko + " " + Stale.Operator.OPR_Imie;
                            shadow.DSR_DataOstatniejObslugi = "------";
                            lista.Add(shadow);
                        }
                    }
                }
                catch (Exception ex) { Android.Util.Log.Warn(LogTag, $"Offline open parse warn: {ex}"); }

                // In floor-plan mode with a specific room, only bills whose table belongs to that
                // room stay. The set holds the STO_ID values of that room's tables.
                if (Stale.SalaID > 0 && Stale.CzyPokazujemyGrafikStolikow && !Stale.CzySlepy)
                {
                    HashSet<int> stolikiSet = new HashSet<int>(Stale.stoliki.Where(x => x.STO_UKSID == Stale.SalaID).Select(x => x.STO_ID));

                    lista = lista.Where(x => stolikiSet.Contains(x.STO_ID)).ToList();
                }

                // A waiter filter is applied when KelnerID is positive. It also removes shadows
                // whose DSR_OPRID differs.
                if (Stale.KelnerID > 0)
                {
                    lista = lista.Where(x => x.DSR_OPRID == Stale.KelnerID).ToList();
                }

                // Stores the refresh time on Stale.DataListyRachunkow.
                Stale.DataListyRachunkow = DateTime.Now;
                if (Stale.CzyPokazujemyGrafikStolikow && !Stale.CzySlepy)
                {
                    // Floor-plan mode also needs the occupied-table data, and it redraws only when
                    // a specific room is selected. A failure here is logged and the method still
                    // returns true.
                    try { Stale.ZajeteStoliki = await RestApi.ZajeteStoliki(); if (Stale.SalaID > 0) Grafik(Stale.SalaID); } catch(Exception ex) { LogE("RefreshList/ZajeteStoliki", ex); }
                }
                else
                {
                    if (recyclerView != null)
                    {
                        if (adapterBills != null)
                        {
                            // The old adapter's handler is detached before it is replaced, so the
                            // discarded adapter no longer calls into this fragment.
                            try { adapterBills.ItemClick -= Adapter_ItemClick; } catch { }
                        }
                        // A new adapter over the new lista instance on each refresh keeps adapter
                        // positions equal to lista indexes, and Adapter_ItemClick relies on that.
                        adapterBills = new RachunekListaAdapter(lista, recyclerView.Context);
                        adapterBills.ItemClick += Adapter_ItemClick;
                        recyclerView.SetAdapter(adapterBills);
                    }
                }
                return true;
            }
            catch (Exception ex) { LogE("RefreshList", ex); return false; }
        }

        /// <summary>
        /// Opens the bill tapped in the list grid. The checks run in order: shift, articles,
        /// handover, ownership and permission, lock, closed state. It ends in RachunekActivity, in
        /// a RozkazyFragment dialog, or in an alert. The finally block clears Otwieranie after the
        /// awaits finish, but before any dialog button is pressed.
        /// </summary>
        private async void Adapter_ItemClick(object sender, RachunekListaClickEventArgs e)
        {
            // This check and the flag set are both on the UI thread before the first await, so a
            // second tap sees the flag already set.
            if (Otwieranie) return;
            Otwieranie = true;
            try
            {
                try
                {
                    // The shift is checked again on each tap, because it may have ended since the
                    // list was loaded.
                    if (!(await RestApi.CzyZameldowany(Stale.Operator.OPR_ID)))
                    {
                        NewAlert(Napisy.Singleton.Get("you_cant_open_bill_you_are_not_in_shift")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                        return;
                    }

                    if (Stale.Artykuly.Count == 0)
                    {
                        NewAlert(Napisy.Singleton.Get("no_articles_defined")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                        return;
                    }

                    // Resets Stale.AktualnieUstawionaKolejnoscBonowania before any bill is opened;
                    // NowyRachunek does the same.
                    Stale.AktualnieUstawionaKolejnoscBonowania = 0;

                    // The position may be stale if lista was replaced after the tap, so
                    // out-of-range taps are ignored.
                    if (e.Position < 0 || e.Position >= lista.Count) return;

                    var klik = lista[e.Position];
                    // A bill handed over to the current operator first asks whether to take it.
                    // The question names the original owner, or has an empty name if that lookup
                    // fails.
                    if (klik.DSR_OPRPrzekazany == Stale.Operator.OPR_ID)
                    {
                        string opSource = string.Empty;
                        try
                        {
                            var op = Stale.DaneOperatora(klik.DSR_OPRID);
                            if (op != null) opSource = op.OPR_Imie + " " + op.OPR_Nazwisko;
                        }
                        catch { }

                        new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Stale.CzySlepy
                            ? Resource.Style.TopRightDialog : 0)
                            .SetMessage(Napisy.Singleton.Get("do_you_want_to_take_over_the_bill_given_by") + " " + opSource)
                            .SetPositiveButton(Napisy.Singleton.Get("yes"), async (s, e) =>
                            {
                                // Yes passes true and No passes false to PrzejmijRachunek. Both
                                // then wait 250 ms and reload the list. These handlers run after
                                // Otwieranie has been cleared, so the flag does not guard them.
                                try { await RestApi.PrzejmijRachunek(klik.DSR_ID, true); await Task.Delay(250); await RefreshList(); }
                                catch (Exception ex) { LogE("PrzejmijRachunek(yes)", ex); }
                            })
                            .SetNegativeButton(Napisy.Singleton.Get("no"), async (s, e) =>
                            {
                                try { await RestApi.PrzejmijRachunek(klik.DSR_ID, false); await Task.Delay(250); await RefreshList(); }
                                catch (Exception ex) { LogE("PrzejmijRachunek(no)", ex); }
                            }).Show();
                        return;
                    }

                    // For another operator's bill, the opening type decides which permission
                    // applies. An unknown TOR_ID stops with an error.
                    if (klik.DSR_OPRID != Stale.Operator.OPR_ID)
                    {
                        var tp = Stale.TypyOtwarcia.Find(x => x.TOR_ID == klik.TOR_ID);
                        if (tp == null)
                        {
                            NewAlert(Napisy.Singleton.Get("bill_wrong_openning_type")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                            return;
                        }

                        // Group bills need ObslugaRachunkuGrupowego, and other bills need
                        // KelnerPrzejmujeRachunek, in both cases at level Edytowanie or Pelen.
                        // Without that permission a fresh Rachunek is stored, and the DSR_ID != 0
                        // check below routes it to the no_access alert when its ID is zero.
                        if (tp.TOR_CzyGrupowy)
                        {
                            var prawo = Stale.ListaUprawnien.FirstOrDefault(x => x.Nr == EnumUprawnienia.ObslugaRachunkuGrupowego);
                            Stale.Rachunek = (prawo != null && (prawo.Moc == EnumMocUprawnien.Edytowanie || prawo.Moc == EnumMocUprawnien.Pelen)) ? klik : new Rachunek();
                        }
                        else
                        {
                            var prawo = Stale.ListaUprawnien.FirstOrDefault(x => x.Nr == EnumUprawnienia.KelnerPrzejmujeRachunek);
                            Stale.Rachunek = (prawo != null && (prawo.Moc == EnumMocUprawnien.Edytowanie || prawo.Moc == EnumMocUprawnien.Pelen)) ? klik : new Rachunek();
                        }
                    }
                    else Stale.Rachunek = klik;

                    if (Stale.Rachunek == null) return;

                    bool blok = false;
                    // A thrown exception counts the same as a refused lock: the bill_blocked alert
                    // is shown and nothing opens.
                    try { blok = await RestApi.BlokRachDod(Stale.Rachunek.DSR_ID); } catch (Exception ex) { LogE("BlokRachDod", ex); }
                    if (!blok)
                    {
                        NewAlert(Napisy.Singleton.Get("bill_blocked")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                        return;
                    }

                    if (Stale.Rachunek.DSR_ID != 0)
                    {
                        // The lines are always fetched fresh here, unlike Text_Click, which
                        // fetches them only when Linijki is null. A fetch failure is logged and
                        // the previous lines stay.
                        try { Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false); } catch (Exception ex) { LogE("LinijkiRachunku", ex); }
                        bool zamkniety = false;
                        try { zamkniety = await RestApi.CzyZamkniety(Stale.Rachunek.DSR_ID); }
                        catch (Exception ex) { LogE("CzyZamkniety", ex); }

                        // For a closed bill the OK button reloads the list.
                        if (zamkniety)
                        {
                            new Android.App.AlertDialog.Builder(Activity).SetMessage(Napisy.Singleton.Get("bill_closed")).SetPositiveButton(Napisy.Singleton.Get("ok"), async (s, e) => { try { await RefreshList(); } catch { } }).Show();
                            return;
                        }

                        try
                        {
                            var typOtwarcia = Stale.TypyOtwarcia.FirstOrDefault(x => x.TOR_ID == Stale.Rachunek.TOR_ID);
                            // The opening type's price list replaces Stale.AktualnyCENID only when
                            // TOR_CENID is positive; otherwise the previous value stays.
                            if (typOtwarcia != null && typOtwarcia.TOR_CENID > 0) Stale.AktualnyCENID = typOtwarcia.TOR_CENID;
                        }
                        catch { }

                        // An unpaid bill with an empty POB_Opis opens in RachunekActivity.
                        // Otherwise a RozkazyFragment is shown for the bill's ID, and its
                        // Dismissed event reloads this list.
                        if (Stale.Rachunek.Zaplacony == false && string.IsNullOrEmpty(Stale.Rachunek.POB_Opis))
                        {
                            try { Activity.StartActivity(typeof(RachunekActivity)); } catch (Exception ex) { LogE("StartActivity (open bill)", ex); }
                        }
                        else
                        {
                            var r = new RozkazyFragment();
                            r.opisLinii = Napisy.Singleton.Get("list_of_unexecuted_orders_for_the_account");
                            r.dsrId = Stale.Rachunek.DSR_ID;
                            r.Dismissed += Rozkazy_Dismissed;
                            try { r.Show(this.Activity.SupportFragmentManager, "rozkazy"); } catch (Exception exd) { LogE("Rozkazy.Show", exd); }
                        }
                    }
                    else NewAlert(Napisy.Singleton.Get("no_access")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                }
                catch (Exception ex) { LogE("Adapter_ItemClick", ex); }
            }
            finally { Otwieranie = false; }
        }

        /// <summary>
        /// Reuses OnResume to reload the bills once the RozkazyFragment closes.
        /// </summary>
        void Rozkazy_Dismissed(object sender, DialogEventArgs args)
        {
            try { OnResume(); }
            catch (Exception ex) { LogE("Rozkazy_Dismissed", ex); }
        }

        /// <summary>
        /// Calls RefreshList on every resume, including the first one after OnCreateView, so
        /// returning from RachunekActivity always reloads the bills.
        /// </summary>
        public override async void OnResume()
        {
            try { base.OnResume(); await RefreshList(); }
            catch (Exception ex) { LogE("OnResume", ex); }
        }

        /// <summary>
        /// Room tab tap. The synthetic tab with STO_UKSID 0 switches the whole screen to list mode;
        /// any other tab selects that room and reloads.
        /// </summary>
        private async void AdapterSala_ItemClick(object sender, SalaClickEventArgs e)
        {
            try
            {
                if (sale != null && e.Position >= 0 && e.Position < sale.Count)
                {
                    var stol = sale[e.Position];
                    // The caption from the "all" text key belongs to the entry added last in
                    // OnCreateView.
                    if (stol.STO_UKSID == 0)
                    {
                        // "Wszystko" = widok listy
                        Stale.CzyPokazujemyGrafikStolikow = false;
                        Stale.SalaID = 0;
                        // Grafik hid the floating button, so it is made visible again here, and
                        // for CzySlepy it is passed to DlaSlepego.Singleton.Ustaw.
                        var fab = Activity.FindViewById<FloatingActionButton>(Resource.Id.fab);
                        if (fab != null)
                        {
                            fab.Visibility = ViewStates.Visible;
                            if (Stale.CzySlepy)
                            {
                                try { DlaSlepego.Singleton.Ustaw(ref fab); } catch { }
                            }
                        }
                        try
                        {
                            // Replaces this fragment with a new instance. The floor-plan flag on
                            // Stale is now false, so the new OnCreateView builds the list layout,
                            // and later screens stay in list mode too.
                            FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, new RachunekListaFragment()).Commit();
                        }
                        catch (Exception ex) { LogE("Replace fragment", ex); }
                    }
                    else
                    {
                        // Wybrana sala - odswiez liste i odrysuj
                        Stale.SalaID = stol.STO_UKSID;
                        // In floor-plan mode RefreshList also calls Grafik, which redraws the
                        // selected room.
                        var zmiana = await RefreshList();
                        // The tabs are notified only when the refresh succeeded.
                        if (zmiana && rvSala?.GetAdapter() != null) { try { rvSala.GetAdapter().NotifyDataSetChanged(); } catch { } }
                    }
                }
            }
            catch (Exception ex) { LogE("AdapterSala_ItemClick", ex); }
        }

        /// <summary>
        /// Tap on a drawn table. The bills found at that table decide the outcome: none starts a
        /// new bill, one opens directly, and several show a picker. The outer finally clears
        /// Otwieranie as soon as the picker is shown, so the picker's own handler sets and clears
        /// the flag itself.
        /// </summary>
        private async void Text_Click(object sender, EventArgs e)
        {
            if (Otwieranie) return;
            Otwieranie = true;
            try
            {
            try
            {
                if (Stale.Artykuly.Count == 0)
                {
                    NewAlert(Napisy.Singleton.Get("no_articles_defined")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                    return;
                }

                // Grafik stores each table's STO_ID in the TextView Tag. A sender that is not a
                // TextView, or a tag that does not parse, ends the tap silently.
                if (!int.TryParse(((sender as TextView)?.Tag)?.ToString(), out int id)) return;

            bool czyPrzejmuje = false;
            // Operators whose KelnerPrzejmujeRachunek level is Edytowanie or Pelen see every bill
            // at the table; others see only their own.
            var prawo = Stale.ListaUprawnien.FirstOrDefault(x => x.Nr == EnumUprawnienia.KelnerPrzejmujeRachunek);
            czyPrzejmuje = (prawo != null && (prawo.Moc == EnumMocUprawnien.Edytowanie || prawo.Moc == EnumMocUprawnien.Pelen));

            // For example, table 7 holds bills from operators 1 and 2 and the current operator is
            // 1. Without the permission only one bill is found and opened directly; with it both
            // are found and the picker appears.
            var rach = lista.Where(x => x.STO_ID == id && (czyPrzejmuje == true || x.DSR_OPRID == Stale.Operator.OPR_ID)).ToList();
                if (rach.Count > 0)
                {
                    // The picker is a two-column grid of the matching bills inside an alert
                    // dialog.
                    if (rach.Count > 1)
                    {
                        // Grafik - client picks the exact bill to open
                        AndroidX.AppCompat.App.AlertDialog dialog = null;
                        var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Stale.CzySlepy
                            ? Resource.Style.TopRightDialog : 0);
                        var recycler = new RecyclerView(Activity);
                        recycler.SetLayoutManager(new GridLayoutManager(recycler.Context, 2));

                        var adap = new RachunekListaAdapter(rach, Activity);
                        // This lambda runs later, when the user taps a bill in the picker. The
                        // bounds check uses the local rach list shown in the picker, not lista.
                        adap.ItemClick += async (object sender, RachunekListaClickEventArgs eA) =>
                        {
                            if (Otwieranie) return;
                            if (eA.Position < 0 || eA.Position >= rach.Count) return;

                            Otwieranie = true;
                            try
                            {
                                // The operator's own bill is taken as is. Otherwise the permission
                                // is checked again; with it the tapped bill is used, and without
                                // it a fresh Rachunek is used, whose zero ID leads to
                                // NowyRachunek.
                                Stale.Rachunek = (rach[eA.Position].DSR_OPRID == Stale.Operator.OPR_ID)
                                    ? rach[eA.Position]
                                    : null;

                                if (Stale.Rachunek == null)
                                {
                                    var p = Stale.ListaUprawnien.FirstOrDefault(x => x.Nr == EnumUprawnienia.KelnerPrzejmujeRachunek);
                                    Stale.Rachunek = (p != null && (p.Moc == EnumMocUprawnien.Edytowanie || p.Moc == EnumMocUprawnien.Pelen)) ? rach[eA.Position] : new Rachunek();
                                }

                                if (Stale.Rachunek.DSR_ID != 0)
                                {
                                    bool blok = false;
                                    // As in the list path, an exception during locking is treated
                                    // as blocked.
                                    try { blok = await RestApi.BlokRachDod(Stale.Rachunek.DSR_ID); } catch (Exception ex) { LogE("BlokRachDod(dialog)", ex); }
                                    if (!blok)
                                    {
                                        NewAlert(Napisy.Singleton.Get("bill_blocked")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                                        return;
                                    }
                                    // pobierz linijki wybranego rachunku
                                    if (Stale.Rachunek.Linijki == null)
                                    {
                                        try { Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false); } catch (Exception ex) { LogE("LinijkiRachunku(dialog)", ex); }
                                    }
                                    bool zamkniety = false;
                                    // An error while checking the closed state is ignored and the
                                    // bill is treated as open.
                                    try { zamkniety = await RestApi.CzyZamkniety(Stale.Rachunek.DSR_ID); } catch { }

                                    // Apply the type's price list (TOR_CENID) before opening.
                                    try
                                    {
                                        var typOtwarcia = Stale.TypyOtwarcia.FirstOrDefault(x => x.TOR_ID == Stale.Rachunek.TOR_ID);
                                        if (typOtwarcia != null && typOtwarcia.TOR_CENID > 0) Stale.AktualnyCENID = typOtwarcia.TOR_CENID;
                                    }
                                    catch { }

                                    // A paid or closed bill, or one with a POB_Opis, opens nothing
                                    // here: no alert is shown and the picker stays up.
                                    if (Stale.Rachunek.Zaplacony == false && !zamkniety && string.IsNullOrEmpty(Stale.Rachunek.POB_Opis))
                                    {
                                        // dialog is assigned before Show, so it is set by the time
                                        // any picker tap can happen.
                                        try { Activity.StartActivity(typeof(RachunekActivity)); dialog?.Dismiss(); } catch (Exception ex) { LogE("StartActivity(dialog)", ex); }
                                    }
                                }
                                else
                                {
                                    // new bill
                                    NowyRachunek(id);
                                }
                            }
                            catch (Exception ex) { LogE("Dialog ItemClick", ex); }
                            finally { Otwieranie = false; }
                        };
                        recycler.SetAdapter(adap);
                        // The title is a fixed literal, not a Napisy text key.
                        builder.SetTitle("Wybierz rachunek");
                        builder.SetView(recycler).SetPositiveButton(Napisy.Singleton.Get("cancel"), (s, e) => { });
                        dialog = builder.Create();
                        dialog.Show();
                    }
                    else
                    {
                        // The only matching bill is opened with the same lock, lines, closed-state
                        // and price-list steps as the picker. There is no RozkazyFragment
                        // fallback.
                        Stale.Rachunek = rach[0];
                        bool blok = false;
                        try { blok = await RestApi.BlokRachDod(Stale.Rachunek.DSR_ID); } catch (Exception ex) { LogE("BlokRachDod(single)", ex); }

                        if (!blok)
                        {
                            NewAlert(Napisy.Singleton.Get("bill_blocked")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                            return;
                        }

                        if (Stale.Rachunek.Linijki == null)
                        {
                            try { Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false); } catch (Exception ex) { LogE("LinijkiRachunku(single)", ex); }
                        }
                        bool zamkniety = false;
                        try { zamkniety = await RestApi.CzyZamkniety(Stale.Rachunek.DSR_ID); } catch { }

                        // Apply the type's price list (TOR_CENID) before opening.
                        try
                        {
                            var typOtwarcia = Stale.TypyOtwarcia.FirstOrDefault(x => x.TOR_ID == Stale.Rachunek.TOR_ID);
                            if (typOtwarcia != null && typOtwarcia.TOR_CENID > 0) Stale.AktualnyCENID = typOtwarcia.TOR_CENID;
                        }
                        catch { }

                        // When the bill is paid, closed or has a POB_Opis, the method ends without
                        // any message.
                        if (Stale.Rachunek.Zaplacony == false && !zamkniety && string.IsNullOrEmpty(Stale.Rachunek.POB_Opis))
                        {
                            try { Activity.StartActivity(typeof(RachunekActivity)); } catch (Exception ex) { LogE("StartActivity(single)", ex); }
                        }
                    }
                }
                else
                {
                    NowyRachunek(id);
                }
            }
            catch (Exception ex) { LogE("Text_Click", ex); }
            }
            finally { Otwieranie = false; }
        }

        /// <summary>
        /// A long press always starts a new bill for the table, skipping Text_Click's lookup of
        /// existing bills. It does not check Otwieranie.
        /// </summary>
        void Text_LongClick(object sender, EventArgs e)
        {
            try
            {
                if (int.TryParse(((sender as TextView)?.Tag)?.ToString(), out int id))
                {
                    NowyRachunek(id);
                }
            }
            catch (Exception ex) { LogE("Text_LongClick", ex); }
        }

        /// <summary>
        /// Creates a bill for table id and opens it. Callers cannot await it because it is async
        /// void, so its result shows up only in Stale.Rachunek and the started activity. Two flows
        /// exist: the guest-count dialog when PAR_CzyPytanieOIloscGosci asks for it, and a direct
        /// open otherwise.
        /// </summary>
        private async void NowyRachunek(int id)
        {
            try
            {
                // Missing articles or a missing shift ID also leave the screen through
                // OnBackPressed.
                if (Stale.Artykuly.Count == 0)
                {
                    NewAlert(Napisy.Singleton.Get("no_articles_defined")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                    try { Activity?.OnBackPressed(); } catch { }
                    return;
                }
                if (Stale.IDZmiany <= 0L)
				{
					try { Activity?.OnBackPressed(); } catch { }
					return;
				}
                {
                    // Creating bills requires Tworzenie_rachunkow at level Edytowanie or Pelen.
                    var prawo = Stale.ListaUprawnien.FirstOrDefault(x => x.Nr == EnumUprawnienia.Tworzenie_rachunkow);
                    if (prawo == null || (prawo.Moc != EnumMocUprawnien.Edytowanie && prawo.Moc != EnumMocUprawnien.Pelen))
                    {
                        NewAlert(Napisy.Singleton.Get("no_access")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                        return;
                    }
                }
                // Resets Stale.AktualnieUstawionaKolejnoscBonowania and stores a new bill in
                // Stale.Rachunek bound to the tapped table's ID, before any API call.
                Stale.AktualnieUstawionaKolejnoscBonowania = 0;
                Stale.Rachunek = new Rachunek { STO_ID = id };

                // The first opening type flagged TOR_CzyWymagaWskazaniaStolika is used, because
                // the bill starts from a chosen table. Without such a type nothing is created.
                TypOtwarcia tp = Stale.TypyOtwarcia.FirstOrDefault(x => x.TOR_CzyWymagaWskazaniaStolika);
                if (tp == null)
                {
                    NewAlert(Napisy.Singleton.Get("no_defined_type_of_opening")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                    return;
                }
                Stale.Rachunek.TOR_ID = tp.TOR_ID;
                // Clears Stale.kod before the bill is opened.
                Stale.kod = string.Empty;
                if (Stale.Parametry.PAR_CzyPytanieOIloscGosci && Stale.Rachunek.DSR_IloscGosci == 0)
                {
                    try
                    {
                        AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Stale.CzySlepy
                            ? Resource.Style.TopRightDialog : 0);
                        // Numeric keyboard input. The prefill below applies only to a positive
                        // DSR_IloscGosci.
                        var input = new EditText(Activity) { InputType = Android.Text.InputTypes.ClassNumber };
                        input.RequestFocusFromTouch();
                        builder.SetTitle(Napisy.Singleton.Get("guest_count"));
                        if (Stale.Rachunek.DSR_IloscGosci > 0) input.Text = Stale.Rachunek.DSR_IloscGosci.ToString();

                        AndroidX.AppCompat.App.AlertDialog dialog = null;
                        builder.SetView(input)
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), async (s, e) =>
                        {
                            decimal wynik;
                            // For example, "4" becomes 4 and the bill is opened with four guests.
                            // Empty or non-numeric text becomes 0, which produces the
                            // guest_count_problem error without calling the API.
                            if (!(decimal.TryParse(input.Text, out wynik))) wynik = 0;
                            Stale.Rachunek.DSR_IloscGosci = wynik;
							WynikOperacjiAsync wyn;
                            if (wynik != 0)
                            {
                                // An API exception becomes a failed result with OpisBledu "API",
                                // and that text is shown after the bill_add_problem message.
                                try { wyn = await RestApi.OtworzRachunek(Stale.Rachunek); } catch (Exception ex) { LogE("OtworzRachunek(guests)", ex); wyn = new WynikOperacjiAsync() { CzyWykonanaPoprawnie = false, OpisBledu = "API" }; }
                            }
                            else
                            {
                                wyn = new WynikOperacjiAsync() { CzyWykonanaPoprawnie = false, OpisBledu = Napisy.Singleton.Get("guest_count_problem") };
                            }
                            // In both flows Linijki is set to an empty list before the result is
                            // checked.
                            Stale.Rachunek.Linijki = new List<Linijka>();

                            if (wyn.CzyWykonanaPoprawnie)
                            {
                                // The server's result value becomes the new bill's ID. The lock is
                                // then taken just as when opening an existing bill.
                                Stale.Rachunek.DSR_ID = wyn.Wynik;
                                bool blok = false;
                                try { blok = await RestApi.BlokRachDod(Stale.Rachunek.DSR_ID); } catch (Exception ex) { LogE("BlokRachDod(new)", ex); }
                                if (!blok)
                                {
                                    NewAlert(Napisy.Singleton.Get("bill_blocked")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                                    return;
                                }
                                // The shared Stale.ListaRachunkow is reloaded only for a positive
                                // ID, and a failure there is ignored before the activity starts.
                                try { if (Stale.Rachunek.DSR_ID > 0) { Stale.ListaRachunkow = await RestApi.ListaRachunkow(); } } catch { }
                                try { Activity.StartActivity(typeof(RachunekActivity)); } catch (Exception ex) { LogE("StartActivity(new, guests)", ex); }
                            }
                            else NewAlert(Napisy.Singleton.Get("bill_add_problem") + " " + wyn.OpisBledu).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                        }).SetCancelable(false);

                        // The dialog cannot be cancelled and has only an OK button, so it closes
                        // only through the handler above.
                        dialog = builder.Create();
                        dialog.Show();

                        // try to show soft keyboard
                        try
                        {
                            // Shows the keyboard with a forced request and then a toggle, so the
                            // number can be typed right away. A failure only leaves the keyboard
                            // hidden.
                            var imm = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                            imm?.ShowSoftInput(input, Android.Views.InputMethods.ShowFlags.Forced);
                            imm?.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
                        }
                        catch { }
                    }
                    catch (Exception ex) { LogE("Guest count flow", ex); }
                    // Ends here because the bill is opened inside the OK handler; going on would
                    // open a second bill through the direct path below.
                    return;
                }

                WynikOperacjiAsync wyn2;
                // Direct open without a guest prompt. An API exception becomes a failed result,
                // and the error alert here does not include OpisBledu.
                try { wyn2 = await RestApi.OtworzRachunek(Stale.Rachunek); } catch (Exception ex) { LogE("OtworzRachunek(simple)", ex); wyn2 = new WynikOperacjiAsync() { CzyWykonanaPoprawnie = false, OpisBledu = "API" }; }
                Stale.Rachunek.Linijki = new List<Linijka>();

                if (wyn2.CzyWykonanaPoprawnie)
                {
                    // This path stores the new ID, reloads the shared list and starts
                    // RachunekActivity without a BlokRachDod call.
                    Stale.Rachunek.DSR_ID = wyn2.Wynik;
                    {
                        try { if (Stale.Rachunek.DSR_ID > 0) { Stale.ListaRachunkow = await RestApi.ListaRachunkow(); } } catch { }
                    }
                    try { Activity.StartActivity(typeof(RachunekActivity)); } catch (Exception ex) { LogE("StartActivity(simple)", ex); }
                }
                else
                {
                    NewAlert(Napisy.Singleton.Get("bill_add_problem")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                }
            }
            catch (Exception ex) { LogE("NowyRachunek", ex); }
        }

        /// <summary>
        /// Redraws the whole floor plan for one room. It clears the canvas, sets a background
        /// scaled by Stale.Skala, then adds a shape, a label and occupancy dots for each table.
        /// Sizes and positions are percentages of the scaled screen, multiplied by the room's
        /// UKS_SkalaX and UKS_SkalaY.
        /// </summary>
        private void Grafik(int uksId)
        {
            try
            {
                // Without articles the drawing is skipped and the screen is left.
                if (Stale.Artykuly.Count == 0)
                {
                    NewAlert(Napisy.Singleton.Get("no_articles_defined")).SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { }).Show();
                    try { Activity?.OnBackPressed(); } catch { }
                    return;
                }
                // The floating button is hidden whenever the plan is drawn; switching to the list
                // view makes it visible again.
                FloatingActionButton b = Activity.FindViewById<FloatingActionButton>(Resource.Id.fab);
                if (b != null) b.Visibility = ViewStates.Gone;
                var listaSto = Stale.stoliki.Where(x => x.STO_UKSID == uksId).ToList();
                // Returning here leaves the previous drawing on screen when the room has no tables
                // or when the fragment is in list mode.
                if (listaSto == null || listaSto.Count == 0 || relativeLayout == null) return;

                // The background image number comes from the room's first table. A room without a
                // ListaUKS profile is not drawn.
                var nrPodkladu = listaSto[0].UKS_PodkladObrazkaID;
                var profilUKS = Stale.ListaUKS.Find(x => x.UKS_ID == uksId);
                if (profilUKS == null) return;

                // For example, a 1080×1920 screen at Skala 1 gives szer 1080 and wys 1920 × 0.9 −
                // 80 = 1648. At Skala 1.07 both grow, so the plan extends past the screen.
                var szer = (int)((Activity.Resources.DisplayMetrics.WidthPixels) * Stale.Skala);
                var wys = (int)((Activity.Resources.DisplayMetrics.HeightPixels) * Stale.Skala * 0.9m - 80);

                try
                {
                    // Removes the tables, labels and dots from the previous call; the loop below
                    // adds them again.
                    relativeLayout.RemoveAllViewsInLayout();
                    var cw = new ContextWrapper(Activity.ApplicationContext);
                    // The background is read from a file named by the image number in the
                    // app-private imgDir directory. A missing or undecodable file makes the
                    // background transparent.
                    var dir = cw.GetDir("imgDir", FileCreationMode.Private);
                    var file = new Java.IO.File(dir, nrPodkladu.ToString());
                    // The using block disposes the full-size decode; the layout keeps only the
                    // scaled copy.
                    using (var background = Android.Graphics.BitmapFactory.DecodeFile(file.ToString()))
                    {
                        if (background != null)
                        {
                            Android.Graphics.Bitmap scaled = null;
                            try
                            {
                                // The image is stretched to exactly szer by wys without filtering,
                                // so its aspect ratio is not kept.
                                scaled = Android.Graphics.Bitmap.CreateScaledBitmap(background, szer, wys, false);
                                // dispose poprzedni bitmap i background z RelativeLayout
                                try
                                {
                                    // The previous background and its bitmap are disposed before
                                    // the new one is set, so repeated zooms do not keep old
                                    // bitmaps alive.
                                    var prevBg = relativeLayout.Background;
                                    if (prevBg != null)
                                    {
                                        var oldDrawable = prevBg as Android.Graphics.Drawables.BitmapDrawable;
                                        if (oldDrawable != null && oldDrawable.Bitmap != null)
                                        {
                                            try { oldDrawable.Bitmap.Dispose(); } catch { }
                                        }
                                        try { prevBg.Dispose(); } catch { }
                                    }
                                }
                                catch { }
                            }
                            catch (Exception exScale) { LogE("CreateScaledBitmap", exScale); }
                            if (scaled != null)
                            {
                                relativeLayout.Background = new Android.Graphics.Drawables.BitmapDrawable(this.Resources, scaled);
                            }
                            else
                            {
                                try { relativeLayout.SetBackgroundColor(Android.Graphics.Color.Transparent); } catch { }
                            }
                        }
                        else
                        {
                            try { relativeLayout.SetBackgroundColor(Android.Graphics.Color.Transparent); } catch { }
                        }
                    }
                }
                catch (Exception ex) { LogE("Background set", ex); }

                foreach (var sto in listaSto)
                {
                    try
                    {
                        // STO_Kolor is read as a packed ARGB integer. Android's Color constructor
                        // takes red, green, blue, alpha in that order, so the channels are
                        // reordered.
                        var kolor = System.Drawing.Color.FromArgb(sto.STO_Kolor);
                        var col = new Android.Graphics.Color(kolor.R, kolor.G, kolor.B, kolor.A);
                        // For example, STO_Szerokosc 10 with UKS_SkalaX 1 and szer 1080 gives
                        // 10/100 × 1 × 1080 = 108 px. The height uses UKS_SkalaY and wys in the
                        // same way.
                        int szerSto = (int)(((decimal)sto.STO_Szerokosc / 100) * profilUKS.UKS_SkalaX * szer);
                        int wysSto = (int)(((decimal)sto.STO_Wysokosc / 100) * profilUKS.UKS_SkalaY * wys);
                        var parStolika = new RelativeLayout.LayoutParams(szerSto, wysSto);
                        // STO_X and STO_Y are percentages too, measured from the canvas's top-left
                        // corner. For example, STO_X 50 at szer 1080 gives a left margin of 540.
                        parStolika.TopMargin = (int)(((decimal)sto.STO_Y / 100) * profilUKS.UKS_SkalaY * wys);
                        parStolika.LeftMargin = (int)(((decimal)sto.STO_X / 100) * profilUKS.UKS_SkalaX * szer);

                        // The Tag carries STO_ID so that Text_Click and Text_LongClick know which
                        // table was tapped.
                        var text = new TextView(relativeLayout.Context)
                        {
                            Gravity = GravityFlags.Center,
                            TextAlignment = Android.Views.TextAlignment.Gravity,
                            Tag = sto.STO_ID
                        };
                        text.SetWidth(szerSto);
                        text.SetHeight(wysSto);
                        // The label and the shape are rotated by the same STO_KAT, each around its
                        // own center, so they stay aligned.
                        text.Rotation = sto.STO_KAT;
                        text.SetTextSize(Android.Util.ComplexUnitType.Sp, 10f);
                        text.Text = $"[{sto.STO_LiczbaMiejsc}] {sto.STO_Skrot}";
                        // Red text for a table with any bill in lista is set later, so it
                        // overrides the white chosen for dark table colors.
                        if (Luma(col) < 0.5f) text.SetTextColor(Android.Graphics.Color.White);
                        text.Click += Text_Click;
                        text.LongClick += Text_LongClick;
                        if (lista.Any(x => x.STO_ID == sto.STO_ID)) text.SetTextColor(Android.Graphics.Color.Red);

                        View v;
                        // STO_Ksztalt 1 draws an oval; any other value draws a rectangle. The
                        // label gets a matching background drawable.
                        if (sto.STO_Ksztalt == 1)
                        {
                            v = new Stoliki.MyOvalShape(relativeLayout.Context, col, 0, 0, szerSto, wysSto, true);
                            text.SetBackgroundResource(Resource.Drawable.oval);
                        }
                        else
                        {
                            v = new Stoliki.MyRectangle(relativeLayout.Context, col, 0, 0, szerSto, wysSto, true);
                            text.SetBackgroundResource(Resource.Drawable.rectangle);
                        }
                        v.Rotation = sto.STO_KAT;
                        // The shape is added before the label, and both use the same parStolika,
                        // so the label sits on top and receives the taps.
                        relativeLayout.AddView(v, parStolika);

                        // Liczba rachunkow przy stoliku i czy sa mojego kelnera/innych
                        int liczbaZajetych = 0;
                        bool czyMojeZajete = false;
                        bool czyInneZajete = false;
                        try
                        {
                            // Occupancy comes from Stale.ZajeteStoliki, matched on DSR_STOID. It
                            // is independent of the waiter filter applied to lista.
                            var zajete = Stale.ZajeteStoliki?.Where(x => x.DSR_STOID == sto.STO_ID).ToList();
                            if (zajete != null && zajete.Count > 0)
                            {
                                liczbaZajetych = zajete.Count;
                                // Own entries are recognized by comparing display names, surname
                                // first. One table can count as both own and other at once.
                                var mojeName = Stale.Operator.OPR_Nazwisko + " " + Stale.Operator.OPR_Imie;
                                czyMojeZajete = zajete.Any(x => x.OPR_NazwiskoIImie == mojeName);
                                czyInneZajete = zajete.Any(x => x.OPR_NazwiskoIImie != mojeName);
                            }
                        }
                        catch { }

                        if (liczbaZajetych > 0)
                        {
                            try
                            {
                                // Each dot is 15×15 at the table's left edge. For example, a table
                                // with top margin 200 and height 60 gets a dot at 200 + 30 − 17 =
                                // 213.
                                var markerLayout = new RelativeLayout.LayoutParams(15, 15);
                                markerLayout.TopMargin = parStolika.TopMargin + wysSto / 2 - 17;
                                markerLayout.LeftMargin = parStolika.LeftMargin;
                                var marker = markerLayout;

                                // Green marks the operator's own bills and red marks other
                                // operators' bills. When both are present, the red dot moves 20 px
                                // to the right so the two do not overlap.
                                if (czyMojeZajete)
                                {
                                    var shapeMoje = new Stoliki.MyOvalShape(relativeLayout.Context, Android.Graphics.Color.Green, 0, 0, 15, 15, true);
                                    relativeLayout.AddView(shapeMoje, marker);
                                }

                                if (czyInneZajete)
                                {
                                    if (czyMojeZajete)
                                    {
                                        var markerLayoutInne = new RelativeLayout.LayoutParams(15, 15);
                                        markerLayoutInne.TopMargin = parStolika.TopMargin + wysSto / 2 - 17;
                                        markerLayoutInne.LeftMargin = parStolika.LeftMargin + 20;
                                        marker = markerLayoutInne;
                                    }
                                    var shapeInne = new Stoliki.MyOvalShape(relativeLayout.Context, Android.Graphics.Color.Red, 0, 0, 15, 15, true);
                                    relativeLayout.AddView(shapeInne, marker);
                                }

                                // The label gets the count appended, so "[4] T1" becomes "[4]
                                // T1/2" for two occupying entries.
                                text.Text = text.Text + "/" + liczbaZajetych.ToString();
                            } catch { }
                        }

                        // Errors for one table are logged and the loop continues with the next
                        // table.
                        relativeLayout.AddView(text, parStolika);
                    }
                    catch (Exception ex) { LogE("Draw single table", ex); }
                }
            }
            catch (Exception ex) { LogE("Grafik", ex); }
        }

        /// <summary>
        /// Detaches the swipe and adapter handlers from this fragment's views, then disposes the
        /// floor-plan background bitmap and drawable. Each step is wrapped on its own so one
        /// failure does not skip the others.
        /// </summary>
        public override void OnDestroyView()
        {
            try
            {
                base.OnDestroyView();
                // After this the swipe layout no longer calls RefreshList on this fragment.
                try { if (LayoutPrzesuwny != null) LayoutPrzesuwny.Refresh -= LayoutPrzesuwny_Refresh; } catch { }
                try
                {
                    if (adapterSala != null) adapterSala.ItemClick -= AdapterSala_ItemClick;
                }
                catch { }
                try
                {
                    if (adapterBills != null) adapterBills.ItemClick -= Adapter_ItemClick;
                }
                catch { }
                try
                {
                    if (relativeLayout != null)
                    {
                        var bg = relativeLayout.Background;
                        var bd = bg as Android.Graphics.Drawables.BitmapDrawable;
                        // The background is disposed but not cleared from relativeLayout.
                        if (bd != null && bd.Bitmap != null) { try { bd.Bitmap.Dispose(); } catch { } }
                        try { bg?.Dispose(); } catch { }
                    }
                } catch { }
            }
            catch (Exception ex) { LogE("OnDestroyView", ex); }
        }

            /// <summary>
            /// Bills after RefreshList's filters. The list adapter, the red labels in Grafik and
            /// both click handlers read it. RefreshList replaces the instance rather than editing
            /// it, and the empty start value lets Grafik and Text_Click run before the first
            /// refresh.
            /// </summary>
            private List<Rachunek> lista = new List<Rachunek>();
    }
}
