/*
 * Lets the user edit the sublines (ingredients) of the active bill line, which may be a set split
 * into two pizza parts: part 0 at Stale.AktywnaLinijka and part 1 at the line after it. The bill,
 * the active index, the current part and the part count all live in the static Stale class, so
 * this fragment reads and writes shared state rather than its own copies. OnCreateView wires the
 * lists, loads the modification groups for part 0 and shows the choices of the first group.
 * Clicking a group fills the choice grid through RefreshButtons, and clicking a choice edits the
 * sublines; both paths end in PrzeliczZestaw, which recomputes the total shown as the activity
 * title. OK checks each part against the group minimum and maximum quantities and posts it through
 * RestApi, linking the second part to the first and rolling back on failure. Cancel drops every
 * bill line from the active index onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using static Android.Views.View;

namespace ZenvaTix.Fragments
{
    public class SublinesFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Explicit price-list line for DodajLinijke. When it is null, DodajLinijke uses the first
        /// price that Stale.Cena returns. Choosing a CTL clears it.
        /// </summary>
        public CEL WybranaLinijkaCennika;
        /// <summary>
        /// Modification groups keyed by pizza part (0 or 1), each list holding the groups of that
        /// part's article sorted by ZGM_Skrot. PokazZestaw loops i from 0 to Count - 1, so the keys
        /// are expected to stay contiguous from 0.
        /// </summary>
        readonly SortedList<byte, List<GrupaModyfikacji>> _grupy = new SortedList<byte, List<GrupaModyfikacji>>();
        /// <summary>
        /// Shared by reference with _linijkaAdapter. RefreshButtons clears and refills this list in
        /// place and then notifies the adapter, so reassigning the field would detach the adapter
        /// from it.
        /// </summary>
        readonly List<LinijkaZestawu> _listaZel = new List<LinijkaZestawu>();
        /// <summary>
        /// Positions in this list match the click positions reported by CtlAdapter.
        /// </summary>
        List<CTL> _aktywneCtl = new List<CTL>();
        Button? btnSkladniki;
        Button? btnOK;
        Button? btnAnuluj;
        RecyclerView? rvLines;
        RecyclerView? rvGrupy;
        RecyclerView? rvButtons;
        RecyclerView? rvCtl;
        TextView? tvP1;
        TextView? tvP2;
        SublinesAdapter _sublinesAdapter;
        GrupaModyfikacjiAdapter _grupaModyfikacjiAdapter;
        LinijkaZestawuAdapter _linijkaAdapter;
        /// <summary>
        /// Sum of the shares of all parts, shown as the activity title.
        /// </summary>
        decimal _wartosc;
        /// <summary>
        /// Captured once from the active line in OnCreateView. When true, DodajLinijke zeroes the
        /// set's own prices and PrzeliczCzesc charges the default sublines instead.
        /// </summary>
        bool _czyZestawMaCene0;
        /// <summary>
        /// When true, OnPrepareOptionsMenu hides the split-pizza icon.
        /// </summary>
        public bool CzyIloscRoznaOd1 { get; set; }

        /// <summary>
        /// Assumes OnCreateView has already found rvGrupy and given it an adapter.
        /// </summary>
        public void refreshZgm()
        {
            rvGrupy.GetAdapter().NotifyDataSetChanged();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Needed so that OnPrepareOptionsMenu and OnOptionsItemSelected are called for this
            // fragment.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Every index lookup below adds the current part to AktywnaLinijka, so the part is
            // reset to 0 before anything reads it.
            Stale.AktualnaCzescPizzy = 0;
            View rootView = inflater.Inflate(2131558473, container, false);

            var title = rootView.FindViewById<TextView>(2131362440);
            title.SetText(Napisy.Singleton.Get("size"), TextView.BufferType.Normal);

            TextView title2 = rootView.FindViewById<TextView>(2131362457);
            title2.SetText(Napisy.Singleton.Get("selection_of_ingredients"), TextView.BufferType.Normal);

            rvLines = rootView.FindViewById<RecyclerView>(2131362294);
            rvLines?.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            // Without a valid active line the view is returned with no adapters attached. The
            // handlers still guard their own indexes through SafeIndex.
            if (Stale.Rachunek.Linijki is null || Stale.Rachunek.Linijki.Count == 0 || Stale.AktywnaLinijka >= Stale.Rachunek.Linijki.Count)
            {
                return rootView;
            }

            _czyZestawMaCene0 = Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_CenaSprzedazyBrutto == 0;
            _sublinesAdapter = new SublinesAdapter(Stale.Rachunek.Linijki[Stale.AktywnaLinijka].sublines, Activity);
            rvLines?.SetAdapter(_sublinesAdapter);

            // Swiping rows of the subline list is delegated to SwipeSubLineCallback.
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(new SwipeSubLineCallback(rvLines?.Context, Activity));
            itemTouchHelper.AttachToRecyclerView(rvLines);

            rvCtl = rootView.FindViewById<RecyclerView>(2131362301);
            // The CTL list appears only when a CTL is already chosen. It then offers the entries
            // that have at least one set element for this article, found by collecting the CTL ids
            // from Stale.Zel. Otherwise the list is hidden.
            if (Stale.WybranyCTLID > 0)
            {
                int currentArtId = Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_ARTID;
                var ctlIds = Stale.Zel
                    .Where(z => z.ART_ID == currentArtId)
                    .Select(z => z.CTL_ID)
                    .Distinct()
                    .ToList();

                _aktywneCtl = Stale.listaCtl
                    .Where(c => ctlIds.Contains(c.CTL_ID))
                    .ToList();

                rvCtl?.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
                var ctlAdapter = new CtlAdapter(_aktywneCtl);
                ctlAdapter.ItemClick += CtlAdapter_ItemClick;
                rvCtl?.SetAdapter(ctlAdapter);
            }
            else if (rvCtl != null)
            {
                rvCtl.Visibility = ViewStates.Gone;
            }

            rvGrupy = rootView.FindViewById<RecyclerView>(2131362293);
            rvGrupy?.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));

            // Only part 0 is loaded here. Part 1 is added later by PrzeliczZestaw or
            // UstawGrupyModyfikacjiCzesciPizzy.
            _grupy.Clear();
            _grupy[0] = Stale.Zgm
                .Where(x => x.ART_ID == Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_ARTID)
                .OrderBy(x => x.ZGM_Skrot)
                .ToList();

            _grupaModyfikacjiAdapter = new GrupaModyfikacjiAdapter(_grupy[0]);
            _grupaModyfikacjiAdapter.ItemClick += GrupaModyfikacjiAdapter_ItemClick;
            rvGrupy?.SetAdapter(_grupaModyfikacjiAdapter);

            rvButtons = rootView.FindViewById<RecyclerView>(2131362291);
            // The choice grid uses 2 columns when Stale.CzySlepy is set and 3 otherwise.
            rvButtons?.SetLayoutManager(new GridLayoutManager(Context, Stale.CzySlepy ? 2 : 3));
            _linijkaAdapter = new LinijkaZestawuAdapter(_listaZel);
            _linijkaAdapter.ItemClick += LinijkaAdapter_ItemClick;
            rvButtons?.SetAdapter(_linijkaAdapter);

            // Every edit starts as a single part. PizzaCzesci becomes 2 only through the menu item
            // in OnOptionsItemSelected.
            Stale.PizzaCzesci = 1;
            tvP1 = rootView.FindViewById<TextView>(2131362446);
            tvP2 = rootView.FindViewById<TextView>(2131362447);
            // In CzySlepy mode the part labels get the DlaSlepego styling. Otherwise part 1 is
            // marked as current with a green background.
            if (Stale.CzySlepy)
            {
                DlaSlepego.Singleton.Ustaw(tvP1);
                DlaSlepego.Singleton.Ustaw(tvP2);
            }
            else if (tvP1 != null)
            {
                tvP1.Background = new ColorDrawable(Android.Graphics.Color.Green);
            }
            if (tvP1 != null) tvP1.Click += TvP1_Click;
            if (tvP2 != null) tvP2.Click += TvP2_Click;
            btnOK = rootView.FindViewById<Button>(2131361965);
            if (btnOK != null)
            {
                btnOK.Text = Napisy.Singleton.Get("add");
                btnOK.Click += BtnOK_Click;
            }
            btnAnuluj = rootView.FindViewById<Button>(2131361933);
            if (btnAnuluj != null)
            {
                btnAnuluj.Text = Napisy.Singleton.Get("cancel");
                btnAnuluj.Click += BtnAnuluj_Click;
            }
            // Shows the choices of the first group, if the article has any groups.
            if (_grupy.TryGetValue(0, out var firstGroups) && firstGroups.Count > 0)
            {
                RefreshButtons(firstGroups[0].ZGM_ID);
            }

            btnSkladniki = rootView.FindViewById<Button>(2131361961);
            if (btnSkladniki != null)
            {
                btnSkladniki.Text = Napisy.Singleton.Get("show_ingredients");
                btnSkladniki.Click += BtnSkladniki_Click;
            }

            if (Stale.CzySlepy)
            {
                DlaSlepego.Singleton.Ustaw(btnOK);
                DlaSlepego.Singleton.Ustaw(btnAnuluj);
                DlaSlepego.Singleton.Ustaw(btnSkladniki);
            }

            // Computes the initial total and part names before the view is shown.
            PrzeliczZestaw();

            return rootView;
        }

        /// <summary>
        /// Detaches every handler attached in OnCreateView, so the views and adapters stop holding
        /// this fragment; the next OnCreateView attaches them again.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (btnOK != null) btnOK.Click -= BtnOK_Click;
            if (btnAnuluj != null) btnAnuluj.Click -= BtnAnuluj_Click;
            if (btnSkladniki != null) btnSkladniki.Click -= BtnSkladniki_Click;
            if (tvP1 != null) tvP1.Click -= TvP1_Click;
            if (tvP2 != null) tvP2.Click -= TvP2_Click;

            if (rvCtl?.GetAdapter() is CtlAdapter ctlAdapter)
                ctlAdapter.ItemClick -= CtlAdapter_ItemClick;
            if (_grupaModyfikacjiAdapter != null)
                _grupaModyfikacjiAdapter.ItemClick -= GrupaModyfikacjiAdapter_ItemClick;
            if (_linijkaAdapter != null)
                _linijkaAdapter.ItemClick -= LinijkaAdapter_ItemClick;
        }

        /// <summary>
        /// Always hides the sublines item. The split icon is shown only when the active line's
        /// article is found with ART_ARRID equal to 3 and CzyIloscRoznaOd1 is false.
        /// </summary>
        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);
            if (menu == null) return;

            var iconMenu = menu.FindItem(Resource.Id.m2Icon_IlePowtorzen);
            var sublinesItem = menu.FindItem(Resource.Id.m2sublines);
            sublinesItem?.SetVisible(false);

            var lines = Stale.Rachunek.Linijki;
            if (lines == null || Stale.AktywnaLinijka >= lines.Count)
            {
                iconMenu?.SetVisible(false);
                return;
            }

            if (Stale.Artykuly.TryGetValue(lines[Stale.AktywnaLinijka].DSL_ARTID, out var art))
            {
                iconMenu?.SetVisible(art.ART_ARRID == 3 && !CzyIloscRoznaOd1);

            }
            else
            {
                iconMenu?.SetVisible(false);
            }
        }

        /// <summary>
        /// The split icon requires Stale.RodzajProceduryZapisu of at least 2. The first press sets
        /// PizzaCzesci to 2, swaps the icon and opens ArtykulFragment in second-pizza mode, passing
        /// the main article, the chosen CTL and this menu item. Any later press while two parts
        /// exist only shows the two-part limit alert.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item != null && item.ItemId == Resource.Id.m2Icon_IlePowtorzen)
            {
                if (Stale.RodzajProceduryZapisu < 2)
                {
                    ShowAlert(Napisy.Singleton.Get("old_version_of_database"));
                }
                else if (Stale.PizzaCzesci == 1)
                {
                    item.SetIcon(Resource.Drawable.icons8_fast_forward_12);
                    Stale.PizzaCzesci = 2;

                    var artFragment = new ArtykulFragment
                    {
                        GlownaPizzaARTID = Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_ARTID,
                        CzyIloscRoznaOd1 = CzyIloscRoznaOd1,
                        ItemMenu = item,
                        CTLIDGlownejPizzy = Stale.WybranyCTLID,
                        CzyWyborDrugiejPizzy = true
                    };
                    artFragment.Show(Activity.SupportFragmentManager, "art");
                }
                else
                {
                    ShowAlert(Napisy.Singleton.Get("pizza_can_have_max_two_parts"));
                }
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Swaps the choice grid for the subline list of the current part. A fresh adapter is built
        /// over that part's sublines, or over an empty list when the index is invalid.
        /// </summary>
        void BtnSkladniki_Click(object sender, EventArgs e)
        {
            if (rvButtons != null) rvButtons.Visibility = ViewStates.Gone;
            if (rvLines != null) rvLines.Visibility = ViewStates.Visible;
            int idx = SafeIndex(Stale.AktywnaLinijka + Stale.AktualnaCzescPizzy);
            Linijka lin = idx >= 0 ? Stale.Rachunek.Linijki[idx] : null;
            _sublinesAdapter = new SublinesAdapter(lin?.sublines ?? new List<Subline>(), Activity);
            rvLines?.SetAdapter(_sublinesAdapter);
        }

        void BtnAnuluj_Click(object sender, EventArgs e)
        {
            if (btnOK != null) btnOK.Enabled = false;
            int start = Math.Max(0, Stale.AktywnaLinijka);
            if (Stale.Rachunek?.Linijki != null)
            {
                while (Stale.Rachunek.Linijki.Count > start)
                {
                    Stale.Rachunek.Linijki.RemoveAt(start);
                }
            }
            Stale.AktywnaLinijka = 0;
            Activity?.SupportFragmentManager?.BeginTransaction()
                ?.Replace(Resource.Id.frameProgress, new RachunekLinieFragment())
                ?.CommitAllowingStateLoss();
        }

        /// <summary>
        /// Order matters here. PokazZestaw first rebuilds the sublines and prices of all parts,
        /// then the highlight moves, and only then are the groups reloaded for part 0's article.
        /// </summary>
        void TvP1_Click(object sender, EventArgs e)
        {
            Stale.AktualnaCzescPizzy = 0;

            PokazZestaw();
            if (!Stale.CzySlepy && tvP1 != null && tvP2 != null)
            {
                tvP1.Background = new ColorDrawable(Android.Graphics.Color.Green);
                tvP2.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
            UstawGrupyModyfikacjiCzesciPizzy();
        }

        /// <summary>
        /// Same sequence as TvP1_Click, selecting part 1.
        /// </summary>
        void TvP2_Click(object sender, EventArgs e)
        {
            Stale.AktualnaCzescPizzy = 1;

            PokazZestaw();
            if (!Stale.CzySlepy && tvP1 != null && tvP2 != null)
            {
                tvP1.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
                tvP2.Background = new ColorDrawable(Android.Graphics.Color.Green);
            }
            UstawGrupyModyfikacjiCzesciPizzy();
        }

        /// <summary>
        /// Changing the CTL clears the explicit price line, so DodajLinijke picks a price for the
        /// new CTL. PokazZestaw then rebuilds the sublines of every part against that CTL.
        /// </summary>
        void CtlAdapter_ItemClick(object sender, CtlClickEventArgs e)
        {
            if (e.Position < 0 || e.Position >= _aktywneCtl.Count) return;
            Stale.WybranyCTLID = _aktywneCtl[e.Position].CTL_ID;
            WybranaLinijkaCennika = null;

            PokazZestaw();
            PrzeliczZestaw();
        }

        /// <summary>
        /// Click positions index into the groups of the current part. An out-of-range position is
        /// ignored.
        /// </summary>
        void GrupaModyfikacjiAdapter_ItemClick(object sender, GrupaClickEventArgs e)
        {
            var grupy = GetGrupyForAktualna();
            if (e.Position < 0 || e.Position >= grupy.Count) return;
            RefreshButtons(grupy[e.Position].ZGM_ID);
            rvGrupy?.GetAdapter()?.NotifyDataSetChanged();
        }

        /// <summary>
        /// If the index of the current part is invalid, the whole edit is cancelled through
        /// BtnAnuluj_Click.
        /// </summary>
        void LinijkaAdapter_ItemClick(object sender, LinijkaZestawuClickEventArgs e)
        {
            const int minWymuszenie = 1;
            int idx = SafeIndex(Stale.AktywnaLinijka + Stale.AktualnaCzescPizzy);
            if (idx < 0)
            {
                BtnAnuluj_Click(btnAnuluj, EventArgs.Empty);
                return;
            }

            var lin = Stale.Rachunek.Linijki[idx];
            if (e.Position < 0 || e.Position >= _listaZel.Count) return;
            var zel = _listaZel[e.Position];

            // In a group allowing only one choice, a click replaces the current choice. A default
            // subline is marked Usuwany so it can be restored later, while an added one is dropped
            // outright.
            if (zel.ZGM_MaxIloscDoWybrania == minWymuszenie)
            {
                var subline = lin.sublines.FirstOrDefault(x => x.ZGM_ID == zel.ZGM_ID && x.Operacja != EnumRodzajPodlinijkiZestawu.Usuwany);
                if (subline != null)
                {
                    if (subline.Operacja == EnumRodzajPodlinijkiZestawu.Domyslna)
                    {
                        subline.Operacja = EnumRodzajPodlinijkiZestawu.Usuwany;
                    }
                    else
                    {
                        lin.sublines.Remove(subline);
                    }
                }
            }

            // Counts the quantity of non-removed sublines in the clicked group. It is re-evaluated
            // after the replacement step above.
            decimal SumMods() => lin.sublines
                .Where(x => x.ZGM_ID == zel.ZGM_ID && x.Operacja != EnumRodzajPodlinijkiZestawu.Usuwany)
                .Sum(x => x.DSL_Ilosc);

            // Below the group maximum, a previously removed subline of the same article is revived
            // to Domyslna; otherwise a pending subline is added. For example, with a maximum of 1
            // and default cheese: clicking ham marks cheese Usuwany, the sum drops to 0 and ham is
            // added. Clicking cheese later drops ham and revives cheese.
            if (SumMods() < zel.ZGM_MaxIloscDoWybrania)
            {
                // The revive lookup matches by article only, not by group.
                int editPreviousIndex = lin.sublines
                    .FindIndex(a => a.DSL_ARTID == zel.ZEL_ARTID && a.Operacja == EnumRodzajPodlinijkiZestawu.Usuwany);

                if (editPreviousIndex >= 0)
                {
                    lin.sublines[editPreviousIndex].Operacja = EnumRodzajPodlinijkiZestawu.Domyslna;
                }
                else
                {
                    // The new subline takes ZEL_Cena when it is positive and falls back to
                    // CEL_Cena otherwise.
                    var sub = new Subline
                    {
                        ZEL_ID = zel.ZEL_ID,
                        ZGM_ID = zel.ZGM_ID ?? 0,
                        DSL_ARTID = zel.ZEL_ARTID,
                        DSL_DLTID = (byte)EnumRodzajLinijki.PoleWyboruZZestawu,
                        DSL_Ilosc = 1,
                        CzyZwiekszaCene = zel.ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego,
                        CzyZmniejszaCene = zel.ZEL_CzyCenaOdejmowanaOdCenyArtykuluSprzedawanego,
                        DSL_Cena = zel.ZEL_Cena > 0 ? zel.ZEL_Cena : zel.CEL_Cena,
                        DSL_Nazwa = zel.ART_Nazwa,
                        DSL_Zawartosc = zel.CEL_Zawartosc,
                        Operacja = EnumRodzajPodlinijkiZestawu.DodajOczekujaca
                    };
                    lin.sublines.Add(sub);
                }
            }
            else
            {
                // Reached when the group is already full, for example two sublines chosen in a
                // group with a maximum of 2.
                ShowAlert(Napisy.Singleton.Get("ingrediends_max_qty"));
            }

            rvGrupy?.GetAdapter()?.NotifyDataSetChanged();
            PrzeliczZestaw();
        }

        /// <summary>
        /// Both buttons are disabled while the asynchronous posts run. Every part is validated
        /// before anything is posted.
        /// </summary>
        async void BtnOK_Click(object sender, EventArgs e)
        {
            if (btnOK != null) btnOK.Enabled = false;
            if (btnAnuluj != null) btnAnuluj.Enabled = false;

            long id = 0;
            long idToRollback = 0;

            if (!SprawdzLinijke(SafeIndex(Stale.AktywnaLinijka), 0))
                id = -1;
            else if (Stale.PizzaCzesci > 1 && !SprawdzLinijke(SafeIndex(Stale.AktywnaLinijka + 1), 1))
                id = -1;

            if (id == 0)
            {
                // Part 0 is posted first because part 1 needs its server id in DSL_DSLIDPowiazana.
                id = await DodajLinijke(SafeIndex(Stale.AktywnaLinijka), 0);

                if (Stale.PizzaCzesci > 1 && id != 0)
                {
                    idToRollback = id;
                    Stale.Rachunek.Linijki[Stale.AktywnaLinijka + 1].DSL_DSLIDPowiazana = id;
                    id = await DodajLinijke(SafeIndex(Stale.AktywnaLinijka + 1), 1);
                }
            }
            else
            {
                // A failed validation ends with id set to 0, so it takes the failure branch below.
                id = 0;
            }

            if (id != 0)
            {
                Activity?.SupportFragmentManager?.BeginTransaction()
                    ?.Replace(Resource.Id.frameProgress, new RachunekLinieFragment())
                    ?.CommitAllowingStateLoss();
            }
            else
            {
                // If part 0 was posted but part 1 failed, part 0 is deleted on the server so no
                // half of the split set remains.
                if (idToRollback > 0)
                    await RestApi.UsunLinijke(idToRollback, "Usuwanie podlinijki zestawu");

                // SprawdzLinijke sets this flag when it has already shown its own alert, which
                // suppresses the generic one. DodajLinijke clears the flag at its start.
                if (!Stale.CzyPokazalemKomunikatPrzyBledzieLinijki)
                    ShowAlert(Napisy.Singleton.Get("add_line_problem"), () => { if (btnAnuluj != null) btnAnuluj.Enabled = true; });
            }

            // OK is enabled again in every case. Cancel is enabled again only from an alert's OK
            // callback.
            if (btnOK != null) btnOK.Enabled = true;
        }

        /// <summary>
        /// Reloads the groups for the article of the current part and points the groups adapter at
        /// that list.
        /// </summary>
        private void UstawGrupyModyfikacjiCzesciPizzy()
        {
            byte czesc = Stale.AktualnaCzescPizzy; // 0 | 1
            int idx = SafeIndex(Stale.AktywnaLinijka + czesc);
            if (idx < 0) return;

            // Adds the key when it is missing, for example switching to part 1 while only key 0
            // exists (Count 1 <= 1). The list is replaced on the next line.
            if (_grupy.Count <= czesc)
                _grupy.Add(czesc, new List<GrupaModyfikacji>());

            _grupy[czesc] = Stale.Zgm.Where(x => x.ART_ID == Stale.Rachunek.Linijki[idx].DSL_ARTID)
                .OrderBy(x => x.ZGM_Skrot).ToList();

            _grupaModyfikacjiAdapter?.ZmienZrodloDanych(_grupy[czesc]);
            rvGrupy?.GetAdapter()?.NotifyDataSetChanged();
        }

        /// <summary>
        /// Creates an empty list for a missing part, so clicks on that part fall outside the range
        /// and are ignored.
        /// </summary>
        private List<GrupaModyfikacji> GetGrupyForAktualna()
        {
            byte idx = Stale.AktualnaCzescPizzy;
            if (!_grupy.ContainsKey(idx))
                _grupy[idx] = new List<GrupaModyfikacji>();
            return _grupy[idx];
        }

        /// <summary>
        /// Stores the chosen group in Stale.zgmId, hides the subline list and refills _listaZel in
        /// place with elements of that group for the selected CTL and the current part's article.
        /// </summary>
        void RefreshButtons(int zgmId)
        {
            Stale.zgmId = zgmId;
            if (rvLines != null) rvLines.Visibility = ViewStates.Gone;

            _listaZel.Clear();
            int idx = SafeIndex(Stale.AktywnaLinijka + Stale.AktualnaCzescPizzy);
            if (idx >= 0)
            {
                int artId = Stale.Rachunek.Linijki[idx].DSL_ARTID;
                int ctlId = Stale.WybranyCTLID;
                var baseQ = Stale.Zel.Where(x => x.ZGM_ID == zgmId && x.CTL_ID == ctlId && x.ART_ID == artId);

                var now = DateTime.Now;
                // Minutes since midnight. For example, 13:45 gives 825, which falls inside a
                // CEL_GodzinaOd..CEL_GodzinaDo window of 660..900; both bounds are inclusive.
                int godzina = now.Minute + now.Hour * 60;

                // True only when the element's flag for today's weekday is set.
                bool CzyDzienTygodnia(LinijkaZestawu x)
                {
                    if ((now.DayOfWeek == DayOfWeek.Monday && x.CEL_CzyPn) ||
                        (now.DayOfWeek == DayOfWeek.Tuesday && x.CEL_CzyWt) ||
                        (now.DayOfWeek == DayOfWeek.Wednesday && x.CEL_CzySr) ||
                        (now.DayOfWeek == DayOfWeek.Thursday && x.CEL_CzyCz) ||
                        (now.DayOfWeek == DayOfWeek.Friday && x.CEL_CzyPt) ||
                        (now.DayOfWeek == DayOfWeek.Saturday && x.CEL_CzySo) ||
                        (now.DayOfWeek == DayOfWeek.Sunday && x.CEL_CzyNd))
                        return true;
                    return false;
                }

                _listaZel.AddRange(baseQ.Where(x =>
                    godzina >= x.CEL_GodzinaOd && godzina <= x.CEL_GodzinaDo &&
                    (CzyDzienTygodnia(x))));
            }

            if (rvButtons != null) rvButtons.Visibility = ViewStates.Visible;
            rvButtons?.GetAdapter()?.NotifyDataSetChanged();
        }

        /// <summary>
        /// For each group of the given part, the non-removed quantity must lie within
        /// ZGM_MinIloscDoWybrania..ZGM_MaxIloscDoWybrania. The first group outside that range sets
        /// the alert flag, shows the alert and returns false. A part with no entry in _grupy
        /// passes, and null sublines count as 0.
        /// </summary>
        bool SprawdzLinijke(int idx, byte numerCzesci)
        {
            if (idx < 0) return false;
            var lin = Stale.Rachunek.Linijki[idx];
            var grupy = _grupy.ContainsKey(numerCzesci) ? _grupy[numerCzesci] : new List<GrupaModyfikacji>();
            foreach (var gm in grupy)
            {
                var sumMods = (lin.sublines ?? new List<Subline>())
                    .Where(x => x.ZGM_ID == gm.ZGM_ID && x.Operacja != EnumRodzajPodlinijkiZestawu.Usuwany)
                    .Sum(x => x.DSL_Ilosc);
                if (gm.ZGM_MinIloscDoWybrania > sumMods || gm.ZGM_MaxIloscDoWybrania < sumMods)
                {
                    Stale.CzyPokazalemKomunikatPrzyBledzieLinijki = true;
                    ShowAlert(Napisy.Singleton.Get("add_line_problem_ingredients_quantity"),
                              () => { if (btnAnuluj != null) btnAnuluj.Enabled = true; });
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the server id of the posted line, or 0 on an invalid index, failed validation,
        /// missing price or failed call.
        /// </summary>
        async System.Threading.Tasks.Task<long> DodajLinijke(int idx, byte numerCzesci)
        {
            Stale.CzyPokazalemKomunikatPrzyBledzieLinijki = false;
            if (idx < 0) return 0;
            if (!SprawdzLinijke(idx, numerCzesci)) return 0;

            var lin = Stale.Rachunek.Linijki[idx];
            var wybranaCena = WybranaLinijkaCennika
                ?? Stale.Cena(lin.DSL_ARTID, lin.DSL_DLTID, Stale.WybranyCTLID).FirstOrDefault();

            if (wybranaCena == null)
            {
                ShowAlert(Napisy.Singleton.Get("no_prices"), () => { if (btnAnuluj != null) btnAnuluj.Enabled = true; });
                return 0;
            }

            // The nominal price is split across parts, for example 40 with 2 parts gives 20.
            lin.DSL_CenaNominalnaBrutto = _czyZestawMaCene0
                ? 0
                : wybranaCena.CEL_Cena / Stale.PizzaCzesci;

            // PrzeliczCzesc already divides by the part count, so multiplying here restores the
            // full amount. For example, a selling price of 30 and a pending extra at 4, with 2
            // parts, gives (15 + 2) * 2 = 34. It reads DSL_CenaSprzedazyBrutto, so setting the
            // nominal price first does not affect it.
            lin.DSL_CenaSprzedazyBrutto = _czyZestawMaCene0
                ? 0
                : PrzeliczCzesc(idx) * Stale.PizzaCzesci;
            lin.DSL_Zawartosc = wybranaCena.CEL_Zawartosc;
            lin.DSL_CTLID = wybranaCena.CEL_CTLID ?? 0;
            lin.DSL_IloscCzesciDzielona = Stale.PizzaCzesci;
            // CTL_Skrot is looked up by Stale.WybranyCTLID, and only when the price line supplied
            // a CTL.
            lin.CTL_Skrot = lin.DSL_CTLID > 0 ? Stale.listaCtl.FirstOrDefault(c => c.CTL_ID == Stale.WybranyCTLID)?.CTL_Skrot ?? string.Empty : string.Empty;

            var wynik = await RestApi.DodajLinijke(lin);
            if (wynik.CzyWykonanaPoprawnie)
            {
                lin.DSL_ID = wynik.Wynik;
                return wynik.Wynik;
            }
            return 0;
        }

        /// <summary>
        /// Resets both prices of the part to the first type-3 price for the current CTL. If there
        /// is no such price, the sublines are left untouched.
        /// </summary>
        void PokazCzescZestawu(byte czesc)
        {
            int idx = SafeIndex(Stale.AktywnaLinijka + czesc);
            if (idx < 0) return;
            var lin = Stale.Rachunek.Linijki[idx];

            var cenyZestawu = Stale.Cena(lin.DSL_ARTID, 3, Stale.WybranyCTLID).FirstOrDefault();
            if (cenyZestawu == null) return;

            lin.DSL_CenaNominalnaBrutto = cenyZestawu.CEL_Cena;
            lin.DSL_CenaSprzedazyBrutto = cenyZestawu.CEL_Cena;

            if (czesc == Stale.AktualnaCzescPizzy && _grupy.Count > czesc && _grupy[czesc].Count > 0)
                RefreshButtons(_grupy[czesc][0].ZGM_ID);

            if (lin.sublines == null) lin.sublines = new List<Subline>();
            // A line with no sublines stays empty. The rebuild below runs only when there is
            // something to rebuild.
            if (lin.sublines.Count == 0) return;

            var sublinesDodajOczekujaca = lin.sublines.Where(x => x.Operacja == EnumRodzajPodlinijkiZestawu.DodajOczekujaca).ToList();
            var sublinesToRemove = lin.sublines.Where(x => x.Operacja == EnumRodzajPodlinijkiZestawu.Usuwany).ToList();
            // Default elements are those with ZEL_CzyWybrany set for this article and CTL. Each
            // keeps Usuwany if a removed subline matched it by article, ZEL_ID and group;
            // otherwise it is Domyslna.
            var zel = Stale.Zel.Where(x => x.ART_ID == lin.DSL_ARTID && x.CTL_ID == Stale.WybranyCTLID && x.ZEL_CzyWybrany).ToList();

            var subs = new List<Subline>();
            foreach (var lz in zel)
            {
                var sub = new Subline
                {
                    DSL_ARTID = lz.ZEL_ARTID,
                    DSL_Nazwa = lz.ART_Nazwa,
                    DSL_Ilosc = lz.ZEL_Ilosc,
                    DSL_Cena = lz.CEL_Cena,
                    DSL_Zawartosc = lz.CEL_Zawartosc,
                    DSL_DLTID = (byte)ElementRejestracji.LiniaZestawuKelner,
                    ZEL_ID = lz.ZEL_ID,
                    ZGM_ID = lz.ZGM_ID ?? 0,
                    Operacja = sublinesToRemove.Any(X => X.DSL_ARTID == lz.ZEL_ARTID && X.ZEL_ID == lz.ZEL_ID && X.ZGM_ID == (lz.ZGM_ID ?? 0)) ? EnumRodzajPodlinijkiZestawu.Usuwany : EnumRodzajPodlinijkiZestawu.Domyslna,
                    CzyZmniejszaCene = lz.ZEL_CzyCenaOdejmowanaOdCenyArtykuluSprzedawanego,
                    CzyZwiekszaCene = lz.ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego
                };
                subs.Add(sub);
            }

            // Pending additions survive only if an element still exists for the same group, CTL,
            // article and sub-article. Their price, ZEL_ID and contents are refreshed from that
            // element. All other sublines are dropped by the replace below.
            foreach (var s in sublinesDodajOczekujaca)
            {
                var item = Stale.Zel.FirstOrDefault(x => x.ZGM_ID == s.ZGM_ID && x.CTL_ID == Stale.WybranyCTLID && x.ART_ID == lin.DSL_ARTID && x.ZEL_ARTID == s.DSL_ARTID);
                if (item != null)
                {
                    s.DSL_Cena = item.CEL_Cena;
                    s.ZEL_ID = item.ZEL_ID;
                    s.DSL_Zawartosc = item.CEL_Zawartosc;
                    subs.Add(s);
                }
            }

            lin.sublines.Clear();
            lin.sublines.AddRange(subs);
        }

        /// <summary>
        /// Rebuilds each part. When the parameter for pricing a split pizza at its dearest part is
        /// on and two parts exist, both parts get the higher selling price: for example, 30 and 36
        /// both become 36, so each half later counts 18 and the total is 36.
        /// </summary>
        void PokazZestaw()
        {
            for (byte i = 0; i < _grupy.Count; i++)
                PokazCzescZestawu(i);

            if (Stale.Parametry.PAR_CzyPizzaDzielonaWCenieNajdrozszej && _grupy.Count > 1)
            {
                int idx0 = SafeIndex(Stale.AktywnaLinijka);
                int idx1 = SafeIndex(Stale.AktywnaLinijka + 1);
                if (idx0 >= 0 && idx1 >= 0)
                {
                    var c0 = Stale.Rachunek.Linijki[idx0].DSL_CenaSprzedazyBrutto;
                    var c1 = Stale.Rachunek.Linijki[idx1].DSL_CenaSprzedazyBrutto;
                    var max = Math.Max(c0, c1);
                    Stale.Rachunek.Linijki[idx0].DSL_CenaSprzedazyBrutto = max;
                    Stale.Rachunek.Linijki[idx1].DSL_CenaSprzedazyBrutto = max;
                }
            }

            rvCtl?.GetAdapter()?.NotifyDataSetChanged();
            PrzeliczZestaw();
        }

        /// <summary>
        /// Writes the part names and sums the part shares into _wartosc. If the second part has
        /// appeared but its groups are not loaded yet, they are loaded here. The activity title
        /// then shows the formatted total.
        /// </summary>
        public void PrzeliczZestaw()
        {
            int idx0 = SafeIndex(Stale.AktywnaLinijka);
            if (idx0 < 0) return;

            tvP1?.SetText(Stale.Rachunek.Linijki[idx0].DSL_Nazwa, TextView.BufferType.Normal);
            _wartosc = PrzeliczCzesc(idx0);

            if (Stale.PizzaCzesci > 1)
            {
                int idx1 = SafeIndex(Stale.AktywnaLinijka + 1);
                if (idx1 >= 0)
                {
                    tvP2?.SetText(Stale.Rachunek.Linijki[idx1].DSL_Nazwa, TextView.BufferType.Normal);
                    _wartosc += PrzeliczCzesc(idx1);

                    if (_grupy.Count < 2)
                    {
                        _grupy[1] = Stale.Zgm.Where(x => x.ART_ID == Stale.Rachunek.Linijki[idx1].DSL_ARTID)
                            .OrderBy(x => x.ZGM_Skrot).ToList();
                    }
                }
            }

            rvButtons?.GetAdapter()?.NotifyDataSetChanged();
            rvLines?.GetAdapter()?.NotifyDataSetChanged();

            if (Activity != null)
                Activity.Title = PrezentacjaDecimal.PrezentujKwote(_wartosc);
        }

        /// <summary>
        /// Returns this part's share. The selling price is divided by PizzaCzesci; default sublines
        /// are added when the set price is 0, and pending price-raising additions are added.
        /// Removals change the result only when the subline is marked CzyZmniejszaCene.
        /// </summary>
        private decimal PrzeliczCzesc(int idx)
        {
            if (idx < 0) return 0;
            var lin = Stale.Rachunek.Linijki[idx];

            if (Stale.AktualnaCzescPizzy == 1 && tvP2 != null)
                tvP2.Text = lin.DSL_Nazwa;

            decimal result = lin.DSL_CenaSprzedazyBrutto / Stale.PizzaCzesci;

            if (_czyZestawMaCene0)
            {
                foreach (var s in lin.sublines.Where(x => x.Operacja == EnumRodzajPodlinijkiZestawu.Domyslna))
                    result += (s.DSL_Cena * s.DSL_Ilosc) / Stale.PizzaCzesci;
            }

            foreach (var s in lin.sublines.Where(x => x.Operacja == EnumRodzajPodlinijkiZestawu.DodajOczekujaca && x.CzyZwiekszaCene))
                result += (s.DSL_Cena * s.DSL_Ilosc) / Stale.PizzaCzesci;

            foreach (var s in lin.sublines.Where(x => x.Operacja == EnumRodzajPodlinijkiZestawu.Usuwany && (x.CzyZwiekszaCene || x.CzyZmniejszaCene)))
            {
                // A removal may not bring the share below the base share unless its element allows
                // it. For example, a base of 30 with one part and a removed item at 5 gives 25,
                // which is clamped to 30 when the element's flag is false. When the flag is true
                // or no element is found, the result is 25.
                decimal kwota = result - (s.DSL_Cena * s.DSL_Ilosc) / Stale.PizzaCzesci;
                if (s.CzyZmniejszaCene)
                {
                    bool min0 = kwota < Stale.Rachunek.Linijki[idx].DSL_CenaSprzedazyBrutto / Stale.PizzaCzesci;
                    if (min0)
                    {
                        var item = Stale.Zel.FirstOrDefault(z => z.ZEL_ID == s.ZEL_ID);
                        if (item?.ZEL_CzyCenaOdejmowanaPonizejCenySprzedazyArtykulu == false)
                        {
                            result = Stale.Rachunek.Linijki[idx].DSL_CenaSprzedazyBrutto / Stale.PizzaCzesci;
                            continue;
                        }
                    }
                    result = kwota;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the index unchanged when it is inside the bill, and -1 otherwise. Every caller
        /// checks for a negative result before indexing.
        /// </summary>
        int SafeIndex(int idx)
        {
            if (Stale.Rachunek.Linijki == null || idx < 0 || idx >= Stale.Rachunek.Linijki.Count) return -1;
            return idx;
        }

        /// <summary>
        /// The dialog cannot be cancelled, so afterOk runs only when OK is tapped. A theme of 0
        /// means the default dialog theme outside CzySlepy mode.
        /// </summary>
        void ShowAlert(string msg, Action? afterOk = null)
        {
            var theme = Stale.CzySlepy ? Resource.Style.AlertDialogCustom_Old : 0;
            var alert = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, theme)
                            .SetMessage(msg)
                            .SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => afterOk?.Invoke())
                            .SetCancelable(false);
            alert.Show();
        }
    }
}
