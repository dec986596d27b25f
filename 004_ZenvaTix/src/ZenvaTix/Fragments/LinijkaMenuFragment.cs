/*
 * Shows an edit panel for one line of the current bill in Stale.Rachunek, picked by
 * Stale.AktywnaLinijka. The user can change the line's quantity, kitchen note, discount, guest
 * number and serving sequence, view its recipe, or cancel it. OnCreateView copies the line's
 * values into fields and widgets, and it wires the quantity controls and the discount grid only
 * when the matching entry in Stale.ListaUprawnien grants Moze or all_access. Edits stay in fields
 * or flags until BtnOk_Click compares them with the line, sends one RestApi call per changed part,
 * reloads the bill lines and shows RachunekLinieFragment in frameProgress. Cancelling goes through
 * a confirmation dialog and a PytanieOPowodStorna prompt, whose Koniec event runs
 * ObiektPytaniaOPowod_Koniec to remove the line on the server or from the local LiteDB queue.
 * OnDestroyView removes the handlers that OnCreateView attached.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.Fragments;
using AndroidX.AppCompat.App;
using Android.Content;
using ZenvaTix.Adapters;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Most state lives in Stale rather than in the fragment: the line being edited is the shared
    /// object Stale.Rachunek.Linijki[pozycja]. Discount, guest and sequence changes are written
    /// into that object as soon as they are picked. Quantity and kitchen note are only written to
    /// it in BtnOk_Click.
    /// </summary>
    public class LinijkaMenuFragment : Fragment
    {
        /// <summary>
        /// Result of Stale.DaneArtykuluDlaGarmazerki for the line's article; it is null when the
        /// lookup throws or yields nothing, and then CzyGarmazOK skips the stock check and allows
        /// every quantity step.
        /// </summary>
        ArtykulGarmaz? artGar;

        /// <summary>
        /// Article found in Stale.Artykuly by DSL_ARTID, or an empty Artykul when it is missing;
        /// TvQty_Click reads its ART_PrecyzjaSprzedazy to round typed quantities.
        /// </summary>
        Artykul? WybranyArtykul;
        /// <summary>
        /// KAT_ID of the article's category, or 0 when none is found; it selects which entries of
        /// Stale.Opisy are offered as ready kitchen notes.
        /// </summary>
        int KategoriaArtykulu;
        RecyclerView? rvRabaty;
        RecyclerView? rvOpisy;
        RabatAdapter? rAdapter;
        OpisyZdefiniowaneAdapter? adapterOpisow;
        /// <summary>
        /// Discounts shown in rvRabaty, in adapter order, so RAdapter_ItemClick can map a clicked
        /// position back to an FRB_ID; the adapter holds this same list instance.
        /// </summary>
        List<Rabat> rabaty;
        /// <summary>
        /// Ready kitchen notes shown in rvOpisy; AdapterOpisow_ItemClick indexes into it by
        /// position, so it must stay the list the adapter was built from.
        /// </summary>
        List<OpisDoKuchni> ListaOpisow = new List<OpisDoKuchni>();
        TextView? tvQty;
        EditText? etInfo;
        EditText? etOpis;
        Button? btnKolejnosc;
        Button? btnGuest;
        Button? btnReceptura;
        Button? btnMore;
        Button? btnLess;
        Button? btnDelete;
        Button? btnOk;
        /// <summary>
        /// Index of the edited line in Stale.Rachunek.Linijki, copied once from
        /// Stale.AktywnaLinijka at creation. BtnOk_Click and BtnDelete_Click use this copy, while
        /// SetKolejnosc, SetNrGoscia, RAdapter_ItemClick and TvQty_Click read Stale.AktywnaLinijka
        /// directly.
        /// </summary>
        int pozycja = 0;
        /// <summary>
        /// Working quantity changed by the plus, minus and keypad handlers; BtnOk_Click sends it
        /// only when it differs from the line's DSL_Ilosc.
        /// </summary>
        decimal Ilosc = 0;
        /// <summary>
        /// Quantity at the moment the panel opened; CzyGarmazOK measures stock demand as the change
        /// from this value, not as the total.
        /// </summary>
        decimal IloscNaPoczatku = 0;
        /// <summary>
        /// FRB_ID of the last clicked discount entry, where -1 is the synthetic entry that removes
        /// the discount.
        /// </summary>
        int frbid = 0;
        /// <summary>
        /// Stays null when OnCreateView returns early because the bill or the index is unusable.
        /// </summary>
        Linijka? ObecnaLinijka;

        /// <summary>
        /// Set by RAdapter_ItemClick and cleared by BtnOk_Click after ZmienRabat is sent; the
        /// chosen discount id itself already sits in the line's DSL_FRBID.
        /// </summary>
        bool bCzyKliknietoRabat;
        /// <summary>
        /// Set by SetKolejnosc or SetNrGoscia; it tells BtnOk_Click to send ZmienAtrybuty and is
        /// cleared once that call has been made.
        /// </summary>
        bool czyAtrybuty;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Handler on the process-wide AndroidEnvironment.UnhandledExceptionRaiser event: shows the
        /// exception message in a short Snackbar anchored to the activity's mainFragment frame. Any
        /// error while building the Snackbar is swallowed, so the handler itself can't throw.
        /// </summary>
        private void AndroidEnvironment_UnhandledExceptionRaiser(object? sender, RaiseThrowableEventArgs e)
        {
            try
            {
                View? mainFragment = Activity?.FindViewById<Android.Widget.FrameLayout>(Resource.Id.mainFragment);
                // Nothing is shown when the frame or the exception is missing, for example when
                // Activity is null because the fragment is no longer attached.
                if (mainFragment != null && e != null && e.Exception != null)
                {
                    Google.Android.Material.Snackbar.Snackbar.Make(mainFragment, e.Exception.Message, Google.Android.Material.Snackbar.Snackbar.LengthShort).SetAction("Action", (View.IOnClickListener?)null).Show();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds the panel in independent sections, each inside its own try block, so a failure in
        /// one section (for example the discount lookup) is logged and the later sections still
        /// run. The inflated view is returned even after an early exit or an outer exception; in
        /// those cases the buttons that weren't reached have no Click handler and do nothing.
        /// </summary>
        public override View? OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View? view = null;
            try
            {
                // Subscribed before any early return, so OnDestroyView always has a subscription
                // to remove; the event is static and would otherwise keep this fragment reachable
                // after its view is gone.
                AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;
                view = inflater.Inflate(Resource.Layout.fragment_linijka_menu, container, false);
                try
                {
                    // Asks the activity to rebuild its options menu, so OnPrepareOptionsMenu runs
                    // and hides the discount-for-all item.
                    Activity?.InvalidateOptionsMenu();
                    HasOptionsMenu = true;
                }
                catch (Exception) { }

                //odczyt linijki z listy
                pozycja = Stale.AktywnaLinijka;

                // With no bill or no lines there is nothing to edit, so the layout is returned
                // with its default texts and no handlers attached.
                if (Stale.Rachunek == null || Stale.Rachunek.Linijki == null || Stale.Rachunek.Linijki.Count == 0)
                {
                    return view;
                }
                // Guards the index copied from Stale.AktywnaLinijka; for example position 3 on a
                // bill with 3 lines is rejected, as is -1.
                if (pozycja < 0 || pozycja >= Stale.Rachunek.Linijki.Count)
                {
                    return view;
                }
                ObecnaLinijka = Stale.Rachunek.Linijki[pozycja];

                if (ObecnaLinijka == null)
                {
                    return view;
                }

                //dane garmazerki
                try
                {
                    // A lookup failure is not fatal here: the field is set to null, which later
                    // turns the stock check off.
                    artGar = Stale.DaneArtykuluDlaGarmazerki(ObecnaLinijka.DSL_ARTID);
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                    artGar = null;
                }

                //artykul
                try
                {
                    // TryGetValue can leave the field null or find a null entry, hence the
                    // fallback to an empty Artykul, so the field is non-null after this block.
                    if (!Stale.Artykuly.TryGetValue(ObecnaLinijka.DSL_ARTID, out WybranyArtykul) || WybranyArtykul == null)
                    {
                        WybranyArtykul = new Artykul();
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                    WybranyArtykul = new Artykul();
                }


                //kategoria
                try
                {
                    // Category 0 is used when none is found; entries of Stale.Opisy with KAT_ID 0
                    // are offered for every article, so such an article still gets the general
                    // notes.
                    Kategoria? kat = Stale.KategoriaDlaArtykulu(ObecnaLinijka.DSL_ARTID);
                    KategoriaArtykulu = kat != null ? kat.KAT_ID : 0;
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                    KategoriaArtykulu = 0;
                }


                //skladniki
                TextView? tvSkladniki = view.FindViewById<TextView>(Resource.Id.tvSkladniki);
                try
                {
                    if (tvSkladniki != null)
                    {
                        // Lists each non-null subline name under the localized heading, one per
                        // line; with no sublines the label is hidden rather than left showing an
                        // empty heading.
                        if (ObecnaLinijka.sublines != null && ObecnaLinijka.sublines.Count > 0)
                        {
                            tvSkladniki.Text = Napisy.Singleton.Get("ingredients") + System.Environment.NewLine;
                            foreach (Subline sl in ObecnaLinijka.sublines)
                            {
                                if (sl != null)
                                {
                                    tvSkladniki.Text += sl.DSL_Nazwa + System.Environment.NewLine;
                                }
                            }
                        }
                        else
                        {
                            tvSkladniki.Visibility = ViewStates.Gone;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }


                //info o artykule
                etOpis = view.FindViewById<EditText>(Resource.Id.etOpis);
                // Summary text made of name, quantity and gross price. The "#.###" pattern prints
                // at most three decimals and drops trailing zeros, so 1.500 shows as 1.5 and 0.5
                // as .5, while the price always gets two decimals through f2.
                etOpis.Text = ObecnaLinijka.DSL_Nazwa + " " + ObecnaLinijka.DSL_Ilosc.ToString("#.###") + " * " + ObecnaLinijka.DSL_CenaSprzedazyBrutto.ToString("f2");


                //ilosc

                tvQty = view.FindViewById<TextView>(Resource.Id.tvQty);
                try
                {
                    // Both values start equal, so the first stock check measures a change of
                    // exactly one step.
                    Ilosc = ObecnaLinijka.DSL_Ilosc;
                    IloscNaPoczatku = Ilosc;
                    if (tvQty != null)
                    {
                        tvQty.Text = PrezentacjaDecimal.PrezentujStandard(Ilosc);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }



                //uprawnienia zmiany ilosci
                try
                {
                    // Picks the permission by the line's order state: ZmianaIlosciPoZamowieniu for
                    // a line already ordered, ZmianaIlosciPrzedZamowieniem otherwise. Only Moze or
                    // all_access wires the quantity label and the plus and minus buttons; a
                    // missing entry or any other level leaves them without handlers, so the
                    // quantity can't be changed from this panel.
                    Uprawnienia? uplines;
                    if (ObecnaLinijka.DSL_CzyZamowiony)
                    { uplines = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.ZmianaIlosciPoZamowieniu).FirstOrDefault(); }
                    else
                    { uplines = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.ZmianaIlosciPrzedZamowieniem).FirstOrDefault(); }

                    if (uplines != null)
                    {
                        if (uplines.Moc is EnumMocUprawnien.Moze or EnumMocUprawnien.all_access)
                        {
                            if (tvQty != null)
                            {
                                tvQty.Click += TvQty_Click;
                            }


                            // btnMore and btnLess are only looked up inside this permission
                            // branch, so they stay null without the permission and OnDestroyView
                            // skips them.
                            btnMore = view.FindViewById<Button>(Resource.Id.btnMore);
                            if (btnMore != null)
                            {
                                btnMore.Click += BtnMore_Click;
                            }

                            btnLess = view.FindViewById<Button>(Resource.Id.btnLess);
                            if (btnLess != null)
                            {
                                btnLess.Click += BtnLess_Click;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }


                //opis do kuchni
                try
                {
                    etInfo = view.FindViewById<EditText>(Resource.Id.etInfo);
                    if (etInfo != null)
                    {
                        etInfo.Text = ObecnaLinijka.DSL_InformacjeDoKuchni;
                        // An ordered line keeps its kitchen note read-only; rvOpisy is hidden for
                        // the same case further down, so no path here can change the note.
                        if (ObecnaLinijka.DSL_CzyZamowiony)
                        {
                            etInfo.Enabled = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }



                //btn od przepisu
                btnReceptura = view.FindViewById<Button>(Resource.Id.btnReceptura);
                try
                {
                    if (btnReceptura != null)
                    {
                        // The recipe button appears only when Stale.SprawdzUprawnienia passes for
                        // Moze_ogladac_obiekt_recepture; otherwise it is hidden and gets no
                        // handler.
                        if (!Stale.SprawdzUprawnienia(EnumUprawnienia.Moze_ogladac_obiekt_recepture, Activity))
                        { btnReceptura.Visibility = ViewStates.Gone; }
                        else
                        {
                            btnReceptura.Text = Napisy.Singleton.Get("show_recipe");
                            btnReceptura.Click += BtnReceptura_Click;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }


                //usung
                btnDelete = view.FindViewById<Button>(Resource.Id.btnDelete);
                try
                {
                    if (btnDelete != null)
                    {
                        btnDelete.Text = Napisy.Singleton.Get("delete_line");
                        // Delete is wired without a permission check here; the check runs on
                        // click, after the server has been asked whether the line is ordered.
                        btnDelete.Click += BtnDelete_Click;
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }


                //btnok
                btnOk = view.FindViewById<Button>(Resource.Id.btnOk);
                try
                {
                    if (btnOk != null)
                    {
                        btnOk.Text = Napisy.Singleton.Get("ok");
                        // OK is always wired; it is the only path in this panel that sends
                        // quantity and kitchen note changes.
                        btnOk.Click += BtnOk_Click;
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }


                //rabaty
                rvRabaty = view.FindViewById<RecyclerView>(Resource.Id.rvRabaty);
                try
                {
                    // Two permissions decide the grid. Without Moze or all_access on
                    // Moze_zmieniac_rabaty the grid is hidden. With it, discounts with FRB_FRTID 2
                    // are listed; restricted ones (FRB_CzyZastrzezony) are left out only when
                    // Moze_zmieniac_rabaty_zastrzezone exists with Nie or none, while a missing
                    // entry lets them all through.
                    Uprawnienia? uprzm = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.Moze_zmieniac_rabaty).FirstOrDefault();
                    if (rvRabaty != null)
                    {
                        if (uprzm != null)
                        {
                            if (uprzm.Moc is EnumMocUprawnien.Moze or EnumMocUprawnien.all_access)
                            {
                                Uprawnienia? upr = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.Moze_zmieniac_rabaty_zastrzezone).FirstOrDefault();
                                if (upr != null)
                                {
                                    if (upr.Moc is EnumMocUprawnien.Nie or EnumMocUprawnien.none)
                                    {
                                        rabaty = Stale.Rabaty.Where(x => x.FRB_FRTID == 2 && !x.FRB_CzyZastrzezony).ToList();
                                    }
                                    else
                                    {
                                        rabaty = Stale.Rabaty.Where(x => x.FRB_FRTID == 2).ToList();
                                    }
                                }
                                else
                                {
                                    rabaty = Stale.Rabaty.Where(x => x.FRB_FRTID == 2).ToList();
                                }

                                if (rabaty == null)
                                {
                                    rabaty = new List<Rabat>();
                                }

                                // An empty list hides the grid. Otherwise an entry with FRB_ID -1
                                // is appended for removing the discount, and the list is sorted by
                                // FRB_ID, so that entry lands ahead of every entry with a larger
                                // id: ids 5, 2 plus -1 end up as -1, 2, 5. The sorted copy is
                                // written back into the same list object instead of replacing it.
                                if (rabaty.Count > 0)
                                {
                                    rabaty.Add(new Rabat { FRB_ID = -1, FRB_Nazwa = Napisy.Singleton.Get("delete_discount"), FRB_FRTID = 2 });
                                    List<Rabat> lr = new List<Rabat>();
                                    lr.AddRange(rabaty.OrderBy(X => X.FRB_ID));
                                    rabaty.Clear();
                                    rabaty.AddRange(lr);
                                    lr.Clear();
                                    // Two-column grid; the adapter receives the same list instance
                                    // that RAdapter_ItemClick indexes by position.
                                    var layoutManager = new GridLayoutManager(rvRabaty.Context, 2);
                                    rvRabaty.SetLayoutManager(layoutManager);
                                    rAdapter = new RabatAdapter(rabaty);
                                    rAdapter.ItemClick += RAdapter_ItemClick;
                                    rvRabaty.SetAdapter(rAdapter);
                                }
                                else
                                {
                                    rvRabaty.Visibility = ViewStates.Gone;
                                    rabaty = new List<Rabat>();
                                }
                            }
                            else
                            {
                                rvRabaty.Visibility = ViewStates.Gone;
                                rabaty = new List<Rabat>();
                            }
                        }
                        else
                        {
                            rvRabaty.Visibility = ViewStates.Gone;
                            rabaty = new List<Rabat>();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }



                //Opisy zdefiniowane
                rvOpisy = view.FindViewById<RecyclerView>(Resource.Id.rvOpisy);
                try
                {
                    // Offers notes for the article's own category plus general ones with KAT_ID 0;
                    // for category 7, entries with KAT_ID 7 or 0 are kept and one with KAT_ID 3 is
                    // not.
                    ListaOpisow = Stale.Opisy.Where(X => X.KAT_ID == KategoriaArtykulu || X.KAT_ID == 0).ToList();
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                    ListaOpisow = new List<OpisDoKuchni>();
                }
                try
                {
                    if (rvOpisy != null)
                    {
                        // Hidden when there is nothing to offer or the line is already ordered,
                        // which matches the read-only etInfo.
                        if (ListaOpisow.Count == 0 || (ObecnaLinijka != null && ObecnaLinijka.DSL_CzyZamowiony == true))
                        {
                            rvOpisy.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            var layoutManager = new GridLayoutManager(rvOpisy.Context, 2);
                            rvOpisy.SetLayoutManager(layoutManager);
                            adapterOpisow = new OpisyZdefiniowaneAdapter(ListaOpisow);
                            adapterOpisow.ItemClick += AdapterOpisow_ItemClick;
                            rvOpisy.SetAdapter(adapterOpisow);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }



                //nr goscia
                btnGuest = view.FindViewById<Button>(Resource.Id.btnGuest);
                try
                {
                    if (btnGuest != null)
                    {
                        // The label shows the guest number only when it is above 0; otherwise the
                        // layout's default text stays. It reads through Stale.AktywnaLinijka,
                        // which at this point equals pozycja.
                        if (Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_NrGoscia > 0)
                        {
                            btnGuest.Text = Napisy.Singleton.Get("guest_number") + ": " + Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_NrGoscia.ToString();

                        }
                        btnGuest.Click += BtnGuest_Click;
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }



                //kolejnosc
                btnKolejnosc = view.FindViewById<Button>(Resource.Id.btnKolejnosc);
                try
                {
                    if (btnKolejnosc != null)
                    {
                        // On an ordered line the sequence button is hidden, though its handler is
                        // still attached below.
                        if (ObecnaLinijka.DSL_CzyZamowiony)
                        {
                            btnKolejnosc.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            btnKolejnosc.Visibility = ViewStates.Visible;
                        }
                        // As with the guest number, a value of 0 or less leaves the layout's
                        // default label.
                        if (Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_KolejnoscPodawania > 0)
                        {
                            btnKolejnosc.Text = Napisy.Singleton.Get("sequence") + ": " + Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_KolejnoscPodawania.ToString();
                        }
                        btnKolejnosc.Click += BtnKolejnosc_Click;
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "OnCreateView");
            }
            return view;
        }

        /// <summary>
        /// Detaches each handler attached in OnCreateView and clears both RecyclerView adapters.
        /// Each step has its own try, so one failure can't leave later handlers attached, and
        /// base.OnDestroyView runs after all of them, outside the try.
        /// </summary>
        public override void OnDestroyView()
        {
            try
            {
                // Must be removed here because the event is static; otherwise every panel that was
                // opened would stay registered and reachable after its view is gone.
                AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironment_UnhandledExceptionRaiser;
                if (tvQty != null)
                {
                    try { tvQty.Click -= TvQty_Click; } catch (Exception) { }
                }
                if (btnMore != null)
                {
                    try { btnMore.Click -= BtnMore_Click; } catch (Exception _) { }
                }
                if (btnLess != null)
                {
                    try { btnLess.Click -= BtnLess_Click; } catch (Exception _) { }
                }
                if (btnDelete != null)
                {
                    try { btnDelete.Click -= BtnDelete_Click; } catch (Exception) { }
                }
                if (btnOk != null)
                {
                    try { btnOk.Click -= BtnOk_Click; } catch (Exception) { }
                }
                if (btnReceptura != null)
                {
                    try { btnReceptura.Click -= BtnReceptura_Click; } catch (Exception) { }
                }
                if (btnGuest != null)
                {
                    try { btnGuest.Click -= BtnGuest_Click; } catch (Exception) { }
                }
                if (btnKolejnosc != null)
                {
                    try { btnKolejnosc.Click -= BtnKolejnosc_Click; } catch (Exception) { }
                }
                if (rvRabaty != null)
                {
                    try { rvRabaty.SetAdapter(null); } catch (Exception) { }
                }
                if (rAdapter != null)
                {
                    try { rAdapter.ItemClick -= RAdapter_ItemClick; } catch (Exception) { }
                }
                if (rvOpisy != null)
                {
                    try { rvOpisy.SetAdapter(null); } catch (Exception) { }
                }
                if (adapterOpisow != null)
                {
                    try { adapterOpisow.ItemClick -= AdapterOpisow_ItemClick; } catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "OnDestroyView");
            }

            base.OnDestroyView();
        }


        /// <summary>
        /// Opens KolejnoscFragment as a dialog tagged kolejnosc with menulinijki set to true;
        /// SetKolejnosc below is the method that writes a sequence into the line and this button's
        /// label.
        /// </summary>
        private void BtnKolejnosc_Click(object? sender, EventArgs e)
        {

            try
            {
#pragma warning disable CA1416 // Ten element jest przestarzały: Per https://developer.android.com/reference/androidx/fragment/app/DialogFragment explicit transactions not recommended.
                KolejnoscFragment kolejnoscDialog = new KolejnoscFragment();
#pragma warning restore CA1416 // Ten element jest przestarzały: Per https://developer.android.com/reference/androidx/fragment/app/DialogFragment explicit transactions not recommended.
                kolejnoscDialog.opisLinii = Napisy.Singleton.Get("sequence");
                kolejnoscDialog.menulinijki = true;
                kolejnoscDialog.Show(Activity!.SupportFragmentManager, "kolejnosc");
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnKolejnosc_Click");
            }
        }

        /// <summary>
        /// Opens NrGosciaFragment as a dialog tagged gosc with menulinijki set to true; SetNrGoscia
        /// below is the method that writes a guest number into the line and this button's label.
        /// </summary>
        private void BtnGuest_Click(object? sender, EventArgs e)
        {
            try
            {
#pragma warning disable CA1416 // Ten element jest przestarzały: Per https://developer.android.com/reference/androidx/fragment/app/DialogFragment explicit transactions not recommended.
                NrGosciaFragment nrGosciaDialog = new NrGosciaFragment();
#pragma warning restore CA1416 // Ten element jest przestarzały: Per https://developer.android.com/reference/androidx/fragment/app/DialogFragment explicit transactions not recommended.
                nrGosciaDialog.opisLinii = Napisy.Singleton.Get("guest_number");
                nrGosciaDialog.menulinijki = true;
                nrGosciaDialog.Show(Activity!.SupportFragmentManager, "gosc");
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnGuest_Click");
            }
        }

        /// <summary>
        /// Decides whether the line may be cancelled. If so, it asks for confirmation and then for
        /// a reason through PytanieOPowodStorna, whose Koniec event drives
        /// ObiektPytaniaOPowod_Koniec. The ordered state comes from RestApi.CzyJestZamowione rather
        /// than from the local DSL_CzyZamowiony flag.
        /// </summary>
        private async void BtnDelete_Click(object? sender, EventArgs e)
        {
            try
            {
                if (Stale.Rachunek == null || Stale.Rachunek.Linijki == null)
                {
                    return;
                }

                // A position past the end of the list leaves nothing to delete, so the bill lines
                // view replaces this panel.
                if (pozycja >= Stale.Rachunek.Linijki.Count)
                {
                    RachunekLinieFragment fragment = new RachunekLinieFragment();
                    Activity!.SupportFragmentManager.BeginTransaction().
                    Replace(Resource.Id.frameProgress, fragment).CommitAllowingStateLoss();
                    return;
                }

                bool CzyMozeStornowac = false;
                bool CzyZamowione = await RestApi.CzyJestZamowione(Stale.Rachunek.Linijki[pozycja].DSL_ID, 0);

                Uprawnienia? uplines;
                // StornoPoZamowieniu with Moze or all_access allows cancelling any line. Without
                // it, Moze_storno_niezamowionych_pozycji allows only lines the server reports as
                // not ordered. Example: for an ordered line, a user with only the second
                // permission gets no_access.
                uplines = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.StornoPoZamowieniu).FirstOrDefault();
                if (uplines != null)
                {
                    if (uplines.Moc is EnumMocUprawnien.Moze or EnumMocUprawnien.all_access)
                    {
                        CzyMozeStornowac = true;
                    }
                }

                if (!CzyMozeStornowac && !CzyZamowione)
                {
                    //nie sa zamowione ale moze nie ma uprawnienia do zmiany incr. wszystkich - uprawnienie artykulow cukierniczych

                    uplines = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.Moze_storno_niezamowionych_pozycji).FirstOrDefault();
                    if (uplines != null)
                    {
                        if (uplines.Moc is EnumMocUprawnien.Moze or EnumMocUprawnien.all_access)
                        {
                            CzyMozeStornowac = true;
                        }
                    }
                }

                if (CzyMozeStornowac)
                {
                    // The line is read again by pozycja inside the Yes handler, after the dialog
                    // has been answered, and its DSL_ID is passed together with the ordered state
                    // to the reason prompt.
                    AndroidX.AppCompat.App.AlertDialog.Builder dlgAlert = CreateDialogBuilder();
                    dlgAlert.SetMessage(Napisy.Singleton.Get("ask_storno_line"))
                        .SetPositiveButton(Napisy.Singleton.Get("yes"), (a, b) =>
                        {
                            try
                            {
                                PytanieOPowodStorna pytanieOPowodStorna = new PytanieOPowodStorna();
                                // A fresh prompt object is subscribed on each confirmation; the
                                // handler finds the line by e.DSLID rather than by pozycja.
                                pytanieOPowodStorna.Koniec += ObiektPytaniaOPowod_Koniec;
                                Linijka obecnalinia = Stale.Rachunek.Linijki[pozycja];
                                pytanieOPowodStorna.PodajPowodStorna(Activity!, obecnalinia.DSL_ID, 0, CzyZamowione);
                            }
                            catch (Exception ex)
                            {
                                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnDelete_Click");
                            }
                        })
                        .SetNegativeButton(Napisy.Singleton.Get("no"), (a, b) =>
                        {
                            return;
                        }).Show();
                }
                else
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder dlgBrak = CreateDialogBuilder();
                    dlgBrak.SetMessage(Napisy.Singleton.Get("no_access"))
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) =>
                        {
                            return;
                        }).SetCancelable(false).Show();
                }

            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnDelete_Click");
            }
        }

        /// <summary>
        /// Removes the line whose DSL_ID is e.DSLID. A positive id means the line exists on the
        /// server, so RestApi.UsunLinijke is called with the reason and the line is then dropped
        /// from the local list. A non-positive id marks a line only queued locally, so its pending
        /// insert is removed from Stale.LiteDB instead. A Wartosc above 0 sends the user back to
        /// RachunekLinieFragment, and the value 10 is set by hand on the local paths to reach that.
        /// </summary>
        private async void ObiektPytaniaOPowod_Koniec(object? sender, PowodStornaEventArgs e)
        {
            try
            {
                WynikOperacji wynik = new WynikOperacji();
                // A line that is already missing from the list counts as done and also leads back
                // to the list view.
                Linijka? UsuwanaLinijka = Stale.Rachunek.Linijki.Where(X => X.DSL_ID == e.DSLID).FirstOrDefault();
                if (UsuwanaLinijka != null)
                {
                    if (UsuwanaLinijka.DSL_ID > 0)
                    {
                        // Group id shared by linked lines; with 0 or less the loop below runs once
                        // for the chosen line only.
                        long DSLIDPowiazanej = UsuwanaLinijka.DSL_DSLID2StopienPowiazania; //grypa zamowien do storna
                        do
                        {
                            wynik = await RestApi.UsunLinijke(UsuwanaLinijka.DSL_ID, e.PowodStorna);
                            // Only a negative Wartosc for the chosen line itself stops the loop
                            // with an error dialog. For a linked line the id check doesn't match,
                            // so that line is still removed locally and the loop continues.
                            if (wynik.Wartosc < 0 && UsuwanaLinijka.DSL_ID == e.DSLID) //serwer odmówił storna wybranej linijki, zostaje na rachunku
                            {
                                AndroidX.AppCompat.App.AlertDialog.Builder dlgBlad = CreateDialogBuilder();
                                dlgBlad.SetMessage(Napisy.Singleton.Get("general error") + " " + wynik.OpisBledu)
                                    .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) =>
                                    {
                                        return;
                                    }).SetCancelable(false).Show();
                                return;
                            }
                            Stale.Rachunek.Linijki.Remove(UsuwanaLinijka);
                            if (Stale.Parametry.PAR_CzyStornowacWszystkieCzesciPizzy && DSLIDPowiazanej > 0) //grypa zamowien do storna
                            {
                                UsuwanaLinijka = Stale.Rachunek.Linijki.Where(X => X.DSL_DSLID2StopienPowiazania == DSLIDPowiazanej).FirstOrDefault(); //grypa zamowien do storna
                            }
                            else
                            {
                                UsuwanaLinijka = null; //grypa zamowien do storna
                            }
                        } while (UsuwanaLinijka != null); //grypa zamowien do storna
                    }
                    else
                    {
                        // If the queued insert can't be removed, the line stays on the bill and
                        // wynik keeps the value it was created with.
                        if (Stale.LiteDB.UsunRozkazDodaniaLinijki(UsuwanaLinijka.DSL_ID) == true)
                        {
                            Stale.Rachunek.Linijki.Remove(UsuwanaLinijka); //gdy linijka lokalne nie zrobi sie insert
                            wynik.Wartosc = 10;
                        }
                    }
                }
                else
                {
                    wynik.Wartosc = 10;
                }

                if (wynik.Wartosc > 0)
                {
                    RachunekLinieFragment fragment = new RachunekLinieFragment();
                    Activity!.SupportFragmentManager.BeginTransaction().
                    Replace(Resource.Id.frameProgress, fragment).CommitAllowingStateLoss();
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "ObiektPytaniaOPowod_Koniec");
            }
        }

        /// <summary>
        /// Checks one quantity step against the stock value that RestApi.ArtGarmaz returns for the
        /// article. Demand is the net change from the opening quantity including this step, so
        /// earlier steps in the same session count. Example: opened at 2, now at 3, asking +1 gives
        /// (1 + 3) - 2 = 2, so stock 1 fails and 2 passes. A step back toward the start gives zero
        /// or negative demand and passes whenever stock is at least that value. Missing article
        /// data or any exception counts as allowed.
        /// </summary>
        private async Task<bool> CzyGarmazOK(decimal ZmianaIlosci)
        {
            try
            {
                if (artGar == null)
                {
                    return true;
                }

                decimal garmaz = await RestApi.ArtGarmaz(artGar.SXA_ARTID);
                if (garmaz >= ((ZmianaIlosci + Ilosc) - IloscNaPoczatku))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "CzyGarmazOK");
            }

            return true;
        }

        /// <summary>
        /// Lowers the quantity by one after the stock check, but never to 0 or below: at 1 the
        /// result 0 is dropped and the quantity stays 1, and 0.5 likewise stays 0.5. The label is
        /// refreshed whenever the stock check passes, whether or not the value changed.
        /// </summary>
        private async void BtnLess_Click(object? sender, EventArgs e)
        {

            try
            {
                bool CzyMoznaZmienic = await CzyGarmazOK(-1);
                if (!CzyMoznaZmienic)
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder dlgAlert = CreateDialogBuilder();
                    dlgAlert.SetMessage(Napisy.Singleton.Get("stock_empty"))
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) =>
                        {
                            return;
                        }).SetCancelable(false).Show();
                    return;
                }

                decimal zm = Ilosc - 1;
                if (zm > 0)
                {
                    Ilosc = zm;
                }

                if (tvQty != null)
                {
                    tvQty.Text = PrezentacjaDecimal.PrezentujStandard(Ilosc);
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnLess_Click");
            }
        }

        /// <summary>
        /// Raises the working quantity by one when CzyGarmazOK allows it; the value is only local
        /// until BtnOk_Click sends it.
        /// </summary>
        private async void BtnMore_Click(object? sender, EventArgs e)
        {

            try
            {
                bool CzyMoznaZmienic = await CzyGarmazOK(1);
                if (!CzyMoznaZmienic)

                {
                    AndroidX.AppCompat.App.AlertDialog.Builder dlgAlert = CreateDialogBuilder();
                    dlgAlert.SetMessage(Napisy.Singleton.Get("stock_empty"))
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) =>
                        {
                            return;
                        }).SetCancelable(false).Show();
                    return;
                }

                Ilosc += 1;
                if (tvQty != null)
                {
                    tvQty.Text = PrezentacjaDecimal.PrezentujStandard(Ilosc);
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnMore_Click");
            }
        }

        /// <summary>
        /// Fetches recipe info for the line's DSL_ID and opens RecepturaFragment with both the raw
        /// result and a flattened list for display. The list holds the article description, then
        /// the recipe description, then one entry per ingredient row; empty descriptions are
        /// skipped, and a null result opens nothing.
        /// </summary>
        private async void BtnReceptura_Click(object? sender, EventArgs e)
        {
            try
            {

                InfoORecepturze Info = await RestApi.RecepturaId(ObecnaLinijka.DSL_ID);

                if (Info != null)
                {
                    List<OpisDoKuchni> lp = new List<OpisDoKuchni>();
                    if (Info.ART_Opis != null && Info.ART_Opis.Length > 0)
                    {
                        lp.Add(new OpisDoKuchni { Opis = Info.ART_Opis });
                    }
                    if (Info.REN_Opis != null && Info.REN_Opis.Length > 0)
                    {
                        lp.Add(new OpisDoKuchni { Opis = Info.REN_Opis });
                    }
                    if (Info.REN_Skladniki != null)
                    {
                        // Ingredients are split on \n with empty pieces dropped; each row longer
                        // than 3 characters has \r turned into a space and is trimmed. Example:
                        // "Salt\r" becomes "Salt", while "ab\r", at exactly 3 characters, is
                        // skipped.
                        string[] sklad = Info.REN_Skladniki.Split("\n", StringSplitOptions.RemoveEmptyEntries);
                        foreach (string str in sklad)
                        {
                            if (str != null && str.Length > 3)
                            {
                                lp.Add(new OpisDoKuchni { Opis = str.Replace('\r', ' ').Trim() });
                            }
                        }
                    }
                    RecepturaFragment przepisfragment = new RecepturaFragment();
                    przepisfragment.Dane = Info;
                    przepisfragment.Listareceptury = lp;
                    przepisfragment.Show(Activity!.SupportFragmentManager, "dialog menu");
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnReceptura_Click");
            }
        }

        /// <summary>
        /// Copies the clicked ready note into etInfo, replacing whatever was typed; positions
        /// outside ListaOpisow are ignored. The note is only sent when BtnOk_Click finds etInfo
        /// different from the line.
        /// </summary>
        private void AdapterOpisow_ItemClick(object? sender, OpisyZdefiniowaneAdapterClickEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }
                if (e.Position < 0 || e.Position >= ListaOpisow.Count)
                {
                    return;
                }
                OpisDoKuchni? opis = ListaOpisow[e.Position];
                if (opis == null)
                {
                    return;
                }
                if (etInfo != null)
                {
                    etInfo.Text = opis.Opis;
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "AdapterOpisow_ItemClick");
            }
        }

        /// <summary>
        /// Opens KlawiaturaFragment as a non-cancelable keypad for the quantity, starting from the
        /// line's stored DSL_Ilosc rather than from the working Ilosc. CzyMinus is true only when
        /// Moze_zmieniac_ilosci_na_minus grants Moze or all_access; a missing entry gives false.
        /// </summary>
        private void TvQty_Click(object? sender, EventArgs e)
        {
            try
            {
                KlawiaturaFragment dialog = new KlawiaturaFragment();
                dialog.Cancelable = false;
                dialog.opisLinii = Napisy.Singleton.Get("qty");
                dialog.rodzaj = "ilosc";
                Uprawnienia? uprzm = Stale.ListaUprawnien.Where(x => x.Nr == EnumUprawnienia.Moze_zmieniac_ilosci_na_minus).FirstOrDefault();
                if (uprzm != null)
                {
                    if (uprzm.Moc is EnumMocUprawnien.Moze or EnumMocUprawnien.all_access)
                    {
                        dialog.CzyMinus = true;
                    }
                    else
                    {
                        dialog.CzyMinus = false;
                    }
                }
                else
                {
                    dialog.CzyMinus = false;
                }
                dialog.wartosc = Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_Ilosc;
                dialog.Show(Activity!.SupportFragmentManager, "dialog menu");
                dialog.Dismissed += (s, Zmienna) =>
                {
                    try
                    {
                        // Text that doesn't parse leaves the quantity and the label as they were.
                        // Rounding uses ART_PrecyzjaSprzedazy, or 3 decimals when it is unset, and
                        // any value that rounding would change is rejected. Example: with
                        // precision 2, input 1.234 rounds to 1.23, which differs, so
                        // precision_incorrect is shown and the label keeps its old text; input
                        // 1.23 is equal to its rounding and is displayed.
                        if (Zmienna != null && decimal.TryParse(Zmienna.Text, out decimal dz))
                        {
                            Ilosc = dz;
                            int ZaokraglijDo = 3;
                            if (WybranyArtykul != null && WybranyArtykul.ART_PrecyzjaSprzedazy.HasValue == true)
                            {
                                ZaokraglijDo = WybranyArtykul.ART_PrecyzjaSprzedazy.Value;
                            }
                            Ilosc = Math.Round(Ilosc, ZaokraglijDo);
                            if (dz != Ilosc)
                            {
                                AndroidX.AppCompat.App.AlertDialog.Builder dlgAlert = CreateDialogBuilder();
                                dlgAlert.SetMessage(Napisy.Singleton.Get("precision_incorrect"))
                                .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, b) =>
                                {
                                    return;
                                }).SetCancelable(false).Show();
                                return;
                            }
                            if (tvQty != null)
                            {
                                tvQty.Text = PrezentacjaDecimal.PrezentujStandard(Ilosc);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<LinijkaMenuFragment>(this, ex, "TvQty_Click");
                    }
                };
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "TvQty_Click");
            }
        }

        /// <summary>
        /// Writes a serving sequence straight into the active line and the button label, then sets
        /// czyAtrybuty so BtnOk_Click sends ZmienAtrybuty. A missing bill or an out-of-range
        /// Stale.AktywnaLinijka leaves everything unchanged, the flag included.
        /// </summary>
        internal void SetKolejnosc(byte kolejnosc)
        {
            try
            {
                if (Stale.Rachunek != null && Stale.Rachunek.Linijki != null && Stale.AktywnaLinijka >= 0 && Stale.AktywnaLinijka < Stale.Rachunek.Linijki.Count)
                {
                    Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_KolejnoscPodawania = kolejnosc;
                    if (btnKolejnosc != null)
                    {
                        btnKolejnosc.Text = Napisy.Singleton.Get("sequence") + ": " + kolejnosc.ToString();
                    }
                    czyAtrybuty = true;
                }
            }
            catch (System.Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "SetKolejnosc");
            }
        }

        /// <summary>
        /// Writes a guest number straight into the active line and the button label, then sets
        /// czyAtrybuty so BtnOk_Click sends ZmienAtrybuty. A missing bill or an out-of-range index
        /// leaves everything unchanged, the flag included.
        /// </summary>
        internal void SetNrGoscia(byte gosc)
        {
            try
            {
                if (Stale.Rachunek != null && Stale.Rachunek.Linijki != null && Stale.AktywnaLinijka >= 0 && Stale.AktywnaLinijka < Stale.Rachunek.Linijki.Count)
                {
                    Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_NrGoscia = gosc;
                    if (btnGuest != null)
                    {
                        btnGuest.Text = Napisy.Singleton.Get("guest_number") + ": " + gosc.ToString();
                    }
                    czyAtrybuty = true;
                }
            }
            catch (System.Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "SetNrGoscia");
            }
        }

        /// <summary>
        /// Hides the action_rabat_all item while this panel is shown; the InvalidateOptionsMenu
        /// call in OnCreateView makes this run.
        /// </summary>
        public override void OnPrepareOptionsMenu(IMenu? menu)
        {
            try
            {
                base.OnPrepareOptionsMenu(menu);
                if (menu != null)
                {
                    IMenuItem? item = menu.FindItem(Resource.Id.action_rabat_all);
                    if (item != null)
                    {
                        item.SetVisible(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "OnPrepareOptionsMenu");
            }
        }

        /// <summary>
        /// Toggles the discount on the active line. Clicking the discount already set, or the -1
        /// entry, clears DSL_FRBID to 0; any other entry sets its own id. Example: with the line at
        /// 5, clicking 5 gives 0, clicking 7 gives 7 and clicking -1 gives 0. The whole grid is
        /// then redrawn.
        /// </summary>
        private void RAdapter_ItemClick(object? sender, RabatClickEventArgs e)
        {
            try
            {
                // A position outside the list, which can only come from a list and adapter out of
                // step, is ignored.
                if (e == null || rabaty == null || e.Position < 0 || e.Position >= rabaty.Count)
                {
                    return;
                }

                frbid = rabaty[e.Position].FRB_ID;
                try
                {
                    if (Stale.Rachunek != null && Stale.Rachunek.Linijki != null && Stale.AktywnaLinijka >= 0 && Stale.AktywnaLinijka < Stale.Rachunek.Linijki.Count)
                    {
                        if (Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_FRBID == frbid || frbid <= 0)
                        {
                            Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_FRBID = 0;
                        }
                        else
                        {
                            Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_FRBID = frbid;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "RAdapter_ItemClick");
                }

                try
                {
                    if (rvRabaty != null && rvRabaty.GetAdapter() != null)
                    {
                        rvRabaty.GetAdapter()!.NotifyDataSetChanged();
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<LinijkaMenuFragment>(this, ex, "RAdapter_ItemClick");
                }
                // Set after any in-range click, whether or not the bill guard let the line change.
                bCzyKliknietoRabat = true;
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "RAdapter_ItemClick");
            }
        }

        /// <summary>
        /// Sends pending changes in a fixed order: kitchen note, discount, attributes, quantity.
        /// Each part has its own RestApi call and is sent only when it changed, and wynik holds the
        /// result of the last call made. If anything was sent, or wynik reports a positive value,
        /// the bill lines are reloaded and the list fragment replaces this one; otherwise the back
        /// stack is popped with no server call.
        /// </summary>
        private async void BtnOk_Click(object? sender, EventArgs e)
        {
            try
            {
                bool CzyMamODswiezyc = false;
                WynikOperacji? wynik = new WynikOperacji();

                if (Stale.Rachunek == null || Stale.Rachunek.Linijki == null || pozycja < 0 || pozycja >= Stale.Rachunek.Linijki.Count)
                {
                    return;
                }

                // Null and empty notes compare as equal, so closing with an untouched empty note
                // sends nothing. The text is stored on the line before ZmienOpis, which receives
                // the whole line.
                if (etInfo != null && (Stale.Rachunek.Linijki[pozycja].DSL_InformacjeDoKuchni ?? string.Empty) != (etInfo.Text ?? string.Empty))
                {
                    Stale.Rachunek.Linijki[pozycja].DSL_InformacjeDoKuchni = etInfo.Text;
                    wynik = await RestApi.ZmienOpis(Stale.Rachunek.Linijki[pozycja]);
                    CzyMamODswiezyc = true;
                }


                // The discount id is already on the line from RAdapter_ItemClick; this block only
                // sends it and clears the flag.
                if (bCzyKliknietoRabat)
                {
                    CzyMamODswiezyc = true;
                    wynik = await RestApi.ZmienRabat(Stale.Rachunek.Linijki[pozycja]);
                    bCzyKliknietoRabat = false;
                }


                if (czyAtrybuty)
                {
                    CzyMamODswiezyc = true;
                    wynik = await RestApi.ZmienAtrybuty(Stale.Rachunek.Linijki[pozycja]);
                    czyAtrybuty = false;
                }


                // Compared with the line's stored value, not with IloscNaPoczatku. The value is
                // written to the line before ZmienIlosc, which receives the whole line.
                if (Stale.Rachunek.Linijki[pozycja].DSL_Ilosc != Ilosc)
                {
                    CzyMamODswiezyc = true;
                    Stale.Rachunek.Linijki[pozycja].DSL_Ilosc = Ilosc;
                    wynik = await RestApi.ZmienIlosc(Stale.Rachunek.Linijki[pozycja]);
                }


                if ((wynik != null && wynik.Wartosc > 0) || CzyMamODswiezyc == true)
                {
                    try
                    {
                        // The reloaded list replaces Stale.Rachunek.Linijki as a whole; a failed
                        // reload is logged, and the list view is still shown.
                        Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<LinijkaMenuFragment>(this, ex, "BtnOk_Click");
                    }

                    try
                    {
                        RachunekLinieFragment rlf = new RachunekLinieFragment();
                        Activity!.SupportFragmentManager.BeginTransaction().
                        Replace(Resource.Id.frameProgress, rlf).CommitAllowingStateLoss();
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<LinijkaMenuFragment>(this, ex, "BtnOk_Click");
                    }
                }
                else
                {
                    try
                    {
                        Activity!.SupportFragmentManager.PopBackStack();
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<LinijkaMenuFragment>(this, ex, "BtnOk_Click");
                    }
                }

            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "BtnOk_Click");
            }
        }

        /// <summary>
        /// Builds alert dialogs for this panel: when Stale.CzySlepy is true the AlertDialogStyle
        /// theme is applied, otherwise the default theme. Every path, the fallback after an
        /// exception included, builds on Activity, so the fragment must still be attached.
        /// </summary>
        private AndroidX.AppCompat.App.AlertDialog.Builder CreateDialogBuilder()
        {
            try
            {
                if (Stale.CzySlepy == true)
                {
                    return new AndroidX.AppCompat.App.AlertDialog.Builder(Activity!, Resource.Style.AlertDialogStyle);
                }
                else
                {
                    return new AndroidX.AppCompat.App.AlertDialog.Builder(Activity!);
                }
            }
            catch (Exception ex)
            {
                Logging.Error<LinijkaMenuFragment>(this, ex, "CreateDialogBuilder");
            }
            return new AndroidX.AppCompat.App.AlertDialog.Builder(Activity!);
        }
    }
}
