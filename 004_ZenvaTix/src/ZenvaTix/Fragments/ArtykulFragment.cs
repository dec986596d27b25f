/*
 * Shows a dialog that lists sellable articles in a two-column grid, lets the user narrow the list
 * by name and adds the tapped article to the current bill. The caller sets the public fields
 * before the view is created, because PrzygotujListeArtykulow reads them during OnCreateView to
 * build ArtWszystkie, the full candidate list, and ArtWybrane, the sorted list shown by the
 * adapter. Typing in the filter box rebuilds ArtWybrane from ArtWszystkie. A tap either hands the
 * article id to RachunekLinieFragment or, when CzyWyborDrugiejPizzy is set, builds a half-pizza
 * line and its set sublines in Stale.Rachunek. The dialog then closes, and cancelling in
 * second-pizza mode resets Stale.PizzaCzesci to 1.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvaTix.Fragments
{
    public class ArtykulFragment : DialogFragment
    {
        RecyclerView rvArt;
        /// <summary>
        /// Menu item whose icon is reset to pizza_dzielona when the second-half choice is cancelled
        /// or cannot be completed; it may be null, so every use is null-checked.
        /// </summary>
        public IMenuItem ItemMenu;
        public string opisLinii;
        /// <summary>
        /// Article id of the pizza already on the bill; used to find the category that second
        /// halves must share and to exclude the same pizza unless same-pizza halves are allowed.
        /// </summary>
        public int GlownaPizzaARTID;
        public bool CzyIloscRoznaOd1;
        ArtykulAdapter adapter;
        EditText tbFiltr;
        Button btnAnuluj;
        /// <summary>
        /// ArtWszystkie is the unfiltered result of PrzygotujListeArtykulow; ArtWybrane is the
        /// subset currently shown and is cleared and refilled in place on each filter change.
        /// </summary>
        List<Artykul> ArtWszystkie = new List<Artykul>();
        List<Artykul> ArtWybrane = new List<Artykul>();
        /// <summary>
        /// Price list id passed to Stale.CenaTowaruDlaCennika when checking whether a second-half
        /// candidate has a price.
        /// </summary>
        public int CTLIDGlownejPizzy;

        /// <summary>
        /// Switches the whole dialog between adding a normal line and picking the second half of a
        /// divided pizza; it must be set before OnCreateView runs.
        /// </summary>
        public bool CzyWyborDrugiejPizzy = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = null;
            try
            {
                // Each setup step below is wrapped separately so a missing view or failed wiring
                // is logged without stopping the rest; if inflation itself fails, v stays null and
                // null is returned.
                v = inflater.Inflate(Resource.Layout.layout_artykuly, container, false);
                rvArt = v.FindViewById<RecyclerView>(Resource.Id.rvArtykuly);
                if (rvArt != null)
                {
                    try
                    {
                        // Two columns, so articles appear as a grid of tiles rather than a single
                        // list.
                        rvArt.SetLayoutManager(new GridLayoutManager(rvArt.Context, 2));
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                    }
                }

                btnAnuluj = v.FindViewById<Button>(Resource.Id.btnAnulujOknoArtykuly);
                if (btnAnuluj != null)
                {
                    try
                    {
                        btnAnuluj.Visibility = ViewStates.Visible;
                        // The label comes from the Napisy string table under the key "cancel".
                        btnAnuluj.Text = Napisy.Singleton.Get("cancel");
                        btnAnuluj.Click += AnulujClick;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                    }
                }
                tbFiltr = v.FindViewById<EditText>(Resource.Id.tbFiltrArtykuly);

                // The list must be filled before the adapter is created, since the adapter is
                // built from ArtWybrane.
                PrzygotujListeArtykulow();

                adapter = new ArtykulAdapter(ArtWybrane);
                try
                {
                    adapter.ItemClick += Adapter_ItemClick;
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "OnCreateView");
                }

                if (rvArt != null)
                {
                    try
                    {
                        rvArt.SetAdapter(adapter);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                    }
                }

                if (tbFiltr != null)
                {
                    try
                    {
                        // The filter handler is attached only after the adapter exists, because it
                        // pushes results through adapter.UpdateData.
                        tbFiltr.TextChanged += EditText_TextChanged;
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
        /// Detaches every handler that OnCreateView attached and clears the RecyclerView adapter
        /// before the view is torn down; each step is null-checked because OnCreateView may have
        /// failed part way.
        /// </summary>
        public override void OnDestroyView()
        {
            try
            {
                if (tbFiltr != null)
                {
                    tbFiltr.TextChanged -= EditText_TextChanged;
                }

                if (btnAnuluj != null)
                {
                    btnAnuluj.Click -= AnulujClick;
                }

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

                if (rvArt != null)
                {
                    try
                    {
                        rvArt.SetAdapter(null);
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

        /// <summary>
        /// Rebuilds both lists from the shared Stale data. In second-pizza mode it keeps only
        /// candidates for the other half; otherwise it keeps every article that passes the booking
        /// check and is in Stale.Przypisane. ArtWybrane ends up as ArtWszystkie sorted by name.
        /// </summary>
        void PrzygotujListeArtykulow()
        {
            try
            {
                // Both lists are cleared first, so calling this again does not duplicate entries.
                ArtWszystkie.Clear();
                ArtWybrane.Clear();

                if (CzyWyborDrugiejPizzy)
                {
                    Kategoria kategoriaCm = null;
                    int KategoriaWybrana = 0;
                    try
                    {
                        // If no category is found, KategoriaWybrana stays 0, which later means any
                        // category link is accepted.
                        kategoriaCm = Stale.KategoriaDlaArtykulu(GlownaPizzaARTID);
                        if (kategoriaCm != null)
                        {
                            KategoriaWybrana = kategoriaCm.KAT_ID;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "PrzygotujListeArtykulow");
                    }

                    List<int> DoWyrzucenia = new List<int>();
                    List<int> KategAXK = null;

                    try
                    {
                        // Candidates must have ART_ARRID equal to 3 and be absent from Stale.ARU.
                        // The main pizza itself is kept only when
                        // CzyMozliwaSprzedazTejSamejPizzyNaDwochPolowkach is true.
                        List<Artykul> kopia = Stale.Artykuly.Values.Where(a =>
                            a.ART_ARRID == 3 &&
                            !(Stale.ARU.Contains(a.ART_ID)) &&
                            (a.ART_ID != GlownaPizzaARTID || Stale.CzyMozliwaSprzedazTejSamejPizzyNaDwochPolowkach))
                            .ToList();
                        ArtWszystkie.AddRange(kopia);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "PrzygotujListeArtykulow");
                    }

                    foreach (var KolejnyArtykul in ArtWszystkie)
                    {
                        try
                        {
                            // Collects the article's ListaAXK category links, restricted to the
                            // main pizza's category when one was found. For example, with
                            // KategoriaWybrana 5, an article linked only to category 7 gets an
                            // empty list and is marked for removal.
                            KategAXK = Stale.ListaAXK
                                .Where(X => X.AXK_ARTID == KolejnyArtykul.ART_ID &&
                                    (KategoriaWybrana == 0 || X.AXK_KATID == KategoriaWybrana))
                                .Select(X => X.AXK_KATID)
                                .ToList();

                            // Removals are gathered in DoWyrzucenia rather than done inside the
                            // loop, since ArtWszystkie cannot be changed while it is being
                            // enumerated.
                            if (KategAXK == null || KategAXK.Count == 0)
                            {
                                DoWyrzucenia.Add(KolejnyArtykul.ART_ID);
                            }
                            else if (Stale.ARU.Contains(KolejnyArtykul.ART_ID))
                            {
                                DoWyrzucenia.Add(KolejnyArtykul.ART_ID);
                            }
                            else
                            {
                                EnumWynikSzukaniaCeny wynik;
                                try
                                {
                                    // Only the out result is used; the returned price is ignored
                                    // here.
                                    Stale.CenaTowaruDlaCennika(
                                        KolejnyArtykul.ART_ID,
                                        Stale.AktualnyCENID,
                                        CTLIDGlownejPizzy,
                                        out wynik);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Error(this, ex, "PrzygotujListeArtykulow");
                                    // A failed price lookup is treated as no product, so the
                                    // article is dropped instead of being offered without a price.
                                    wynik = EnumWynikSzukaniaCeny.BrakTowaru;
                                }

                                if (wynik == EnumWynikSzukaniaCeny.BrakTowaru)
                                {
                                    DoWyrzucenia.Add(KolejnyArtykul.ART_ID);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "PrzygotujListeArtykulow");
                        }
                    }

                    try
                    {
                        // Besides the marked ids, applies the same two checks that normal mode
                        // uses, so a second half must also pass CzyArtykulPowinienDacSieZabonowac
                        // and be in Stale.Przypisane.
                        ArtWszystkie.RemoveAll(X =>
                            DoWyrzucenia.Contains(X.ART_ID) ||
                            !Stale.CzyArtykulPowinienDacSieZabonowac(X.ART_ID, X) ||
                            !Stale.Przypisane.Contains(X.ART_ID));
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "PrzygotujListeArtykulow");
                    }
                }
                else
                {
                    try
                    {
                        ArtWszystkie.AddRange(Stale.Artykuly.Values.Where(a =>
                            Stale.CzyArtykulPowinienDacSieZabonowac(a.ART_ID, a) &&
                            Stale.Przypisane.Contains(a.ART_ID)));
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "PrzygotujListeArtykulow");
                    }
                }

                try
                {
                    // Ordering by ART_Nazwa gives the initial display order, the same order the
                    // filter handler uses.
                    ArtWybrane.AddRange(ArtWszystkie.OrderBy(X => X.ART_Nazwa));
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "PrzygotujListeArtykulow");
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "PrzygotujListeArtykulow");
            }
        }

        /// <summary>
        /// Filters ArtWszystkie by a case-insensitive substring of ART_Nazwa and pushes the result
        /// to the adapter. For example, typing "mar" becomes "MAR" and matches "Margherita". An
        /// empty box restores the full sorted list.
        /// </summary>
        private void EditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            try
            {
                string filtr = string.Empty;
                try
                {
                    filtr = e.Text.ToString();
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "EditText_TextChanged");
                    filtr = string.Empty;
                }

                // Both sides are upper-cased with the invariant culture, so matching does not
                // depend on the device locale.
                string filtrUpper = filtr.ToUpperInvariant();

                var itemsDoFiltra = new List<Artykul>();
                try
                {
                    if (string.IsNullOrEmpty(filtrUpper))
                    {
                        itemsDoFiltra.AddRange(ArtWszystkie.OrderBy(x => x.ART_Nazwa));
                    }
                    else
                    {
                        itemsDoFiltra.AddRange(
                            ArtWszystkie
                                .Where(X => X != null &&
                                    X.ART_Nazwa != null &&
                                    X.ART_Nazwa.ToUpperInvariant().Contains(filtrUpper))
                                .OrderBy(x => x.ART_Nazwa));
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "EditText_TextChanged");
                }

                try
                {
                    // If building itemsDoFiltra failed, it may be empty or partial, and that is
                    // what gets shown.
                    ArtWybrane.Clear();
                    ArtWybrane.AddRange(itemsDoFiltra);

                    if (adapter != null)
                    {
                        adapter.UpdateData(ArtWybrane);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "EditText_TextChanged");
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "EditText_TextChanged");
            }
        }

        /// <summary>
        /// The guards return before Dismiss, so a click with a bad position or null item leaves the
        /// dialog open. After a valid click the dialog closes even if adding the line threw,
        /// because that exception is caught before Dismiss.
        /// </summary>
        private void Adapter_ItemClick(object sender, ArtykulClickEventArgs e)
        {
            try
            {
                if (ArtWybrane == null)
                {
                    return;
                }

                if (e == null)
                {
                    return;
                }

                // Position indexes ArtWybrane, the filtered list, so it must be checked against
                // its current count.
                if (e.Position < 0 || e.Position >= ArtWybrane.Count)
                {
                    return;
                }

                Artykul art = ArtWybrane[e.Position];
                if (art == null)
                {
                    return;
                }

                if (!CzyWyborDrugiejPizzy)
                {
                    try
                    {
                        // The line is added only if the fragment in frameProgress is a
                        // RachunekLinieFragment; otherwise the click just closes the dialog.
                        var fragment = Activity.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress);
                        if (fragment is RachunekLinieFragment)
                        {
                            RachunekLinieFragment listaLinii = (RachunekLinieFragment)fragment;
                            listaLinii.DodajLinijke(art.ART_ID);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "Adapter_ItemClick");
                    }
                }
                else
                {
                    DodajPolowkePizzy(art);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }

            try
            {
                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }
        }

        /// <summary>
        /// Builds a new bill line for the second half from the active line (Stale.AktywnaLinijka),
        /// prices it and attaches its selected set sublines. It then appends the line, splits the
        /// active line's quantity and asks the SublinesFragment in frameProgress to recalculate.
        /// </summary>
        private void DodajPolowkePizzy(Artykul art)
        {
            try
            {
                // Nothing happens without a bill holding at least one line and a valid active
                // index, because guest number, serving order and quantity are all copied from that
                // line.
                if (Stale.Rachunek == null || Stale.Rachunek.Linijki == null ||
                    Stale.Rachunek.Linijki.Count == 0)
                {
                    return;
                }

                if (Stale.AktywnaLinijka < 0 || Stale.AktywnaLinijka >= Stale.Rachunek.Linijki.Count)
                {
                    return;
                }

                Linijka linijka = new Linijka
                {
                    DSL_ID = 0,
                    DSL_DSRID = Stale.Rachunek.DSR_ID,
                    DSL_ARTID = art.ART_ID,
                    DSL_Nazwa = art.ART_Nazwa,
                    DSL_NrGoscia = Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_NrGoscia,
                    DSL_KolejnoscPodawania = Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_KolejnoscPodawania,
                    CzyPewny = false,
                    DSL_CzyZamowiony = false
                };

                try
                {
                    // Uses the first price returned for Stale.WybranyCTLID. If none is found or
                    // the lookup throws, the half is priced at 0.
                    var ceny = Stale.Cena(art.ART_ID, art.ART_ARRID, Stale.WybranyCTLID);
                    CEL cenaDoZastosowania = null;
                    if (ceny != null)
                    {
                        cenaDoZastosowania = ceny.FirstOrDefault();
                    }

                    if (cenaDoZastosowania != null)
                    {
                        linijka.DSL_CenaSprzedazyBrutto = cenaDoZastosowania.CEL_Cena;
                    }
                    else
                    {
                        linijka.DSL_CenaSprzedazyBrutto = 0.0M;
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "DodajPolowkePizzy");
                    linijka.DSL_CenaSprzedazyBrutto = 0.0M;
                }

                // Nominal and sale price start equal, and the line type is taken straight from the
                // article's ART_ARRID.
                linijka.DSL_CenaNominalnaBrutto = linijka.DSL_CenaSprzedazyBrutto;
                linijka.DSL_DLTID = (byte)art.ART_ARRID;
                // The half gets the active line's quantity divided by the part count. For example,
                // a quantity of 2 with PizzaCzesci 2 gives 1, and the active line is divided the
                // same way when the new line is added.
                linijka.DSL_Ilosc = Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_Ilosc / Stale.PizzaCzesci;
                linijka.DSL_IloscCzesciDzielona = Stale.PizzaCzesci;

                List<LinijkaZestawu> listaZel = null;
                try
                {
                    // If the article's set entries span more than one CTL_Skrot, only those for
                    // the selected Stale.WybranyCTLID are kept.
                    listaZel = Stale.Zel.Where(x => x.ART_ID == linijka.DSL_ARTID).ToList();
                    if (listaZel.Select(x => x.CTL_Skrot).Distinct().Count() > 1)
                    {
                        listaZel = Stale.Zel.Where(x => x.ART_ID == linijka.DSL_ARTID && x.CTL_ID == Stale.WybranyCTLID).ToList();
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "DodajPolowkePizzy");
                }

                if (listaZel == null)
                {
                    listaZel = new List<LinijkaZestawu>();
                }

                try
                {
                    // This branch runs only when no set entry has a ZGM_ID above 0.
                    if (listaZel.Count(x => x.ZGM_ID > 0) == 0)
                    {
                        if (listaZel.Count > 0)
                        {
                            // Entries exist but none is marked ZEL_CzyWybrany, so the user is told
                            // the set is not configured and the split is abandoned.
                            if (listaZel.Count(x => x.ZEL_CzyWybrany) == 0)
                            {
                                try
                                {
                                    Stale.Rachunek.Linijki.Remove(linijka);
                                }
                                catch (Exception)
                                {
                                }

                                Stale.PizzaCzesci = 1; //druga połowa nie dodana: zostaje pizza w jednej części, wybrana linijka bez zmian
                                ItemMenu?.SetIcon(Resource.Drawable.pizza_dzielona);
                                AlertDialog.Builder builder = CreateDialogBuilder();
                                builder.SetMessage(Napisy.Singleton.Get("set_not_properly_configured"))
                                    .SetPositiveButton(Napisy.Singleton.Get("ok"), (senderAlert, args) => { })
                                    .SetCancelable(false)
                                    .Show();
                                return;
                            }
                        }

                        // CTL_Skrot is copied from the matching Stale.listaCtl entry. An id of 0
                        // or less, no match, or an error leaves it empty, and SingleOrDefault
                        // throws if two entries share the id.
                        if (Stale.WybranyCTLID > 0)
                        {
                            try
                            {
                                CTL wybranyCtl = Stale.listaCtl.Where(x => x.CTL_ID == Stale.WybranyCTLID).SingleOrDefault();
                                if (wybranyCtl != null)
                                {
                                    linijka.CTL_Skrot = wybranyCtl.CTL_Skrot;
                                }
                                else
                                {
                                    linijka.CTL_Skrot = string.Empty;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logging.Error(this, ex, "DodajPolowkePizzy");
                                linijka.CTL_Skrot = string.Empty;
                            }
                        }
                        else
                        {
                            linijka.CTL_Skrot = string.Empty;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "DodajPolowkePizzy");
                }

                List<Subline> sublines = new List<Subline>();
                try
                {
                    // Only entries marked ZEL_CzyWybrany become sublines, each marked DoDodania.
                    var zel = listaZel.Where(x => x.ZEL_CzyWybrany).ToList();
                    foreach (var e in zel)
                    {
                        Subline sl = new Subline();
                        sl.DSL_ARTID = e.ZEL_ARTID;
                        sl.DSL_Nazwa = e.ART_Nazwa;
                        sl.DSL_Ilosc = e.ZEL_Ilosc;

                        // A set entry's own price wins when it is above zero; otherwise the
                        // price-list price is used. For example, ZEL_Cena 0 with CEL_Cena 3.50
                        // gives 3.50.
                        if (e.ZEL_Cena > 0.0m)
                        {
                            sl.DSL_Cena = e.ZEL_Cena;
                        }
                        else
                        {
                            sl.DSL_Cena = e.CEL_Cena;
                        }
                        sl.CzyZwiekszaCene = e.ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego;
                        sl.DSL_Zawartosc = e.CEL_Zawartosc;
                        sl.DSL_DLTID = (byte)EnumRodzajLinijki.PoleWyboruZZestawu;
                        sl.ZEL_ID = e.ZEL_ID;
                        sl.ZGM_ID = e.ZGM_ID.HasValue ? e.ZGM_ID.Value : 0;
                        sl.Operacja = EnumRodzajPodlinijkiZestawu.DoDodania;
                        sublines.Add(sl);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "DodajPolowkePizzy");
                }

                linijka.sublines = sublines;

                try
                {
                    // The new line is appended first, so Stale.AktywnaLinijka still points at the
                    // original pizza, whose quantity is then divided and whose part count is set.
                    Stale.Rachunek.Linijki.Add(linijka);
                    Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_Ilosc /= Stale.PizzaCzesci;
                    Stale.Rachunek.Linijki[Stale.AktywnaLinijka].DSL_IloscCzesciDzielona = Stale.PizzaCzesci;
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "DodajPolowkePizzy");
                }

                try
                {
                    // The cast throws if frameProgress hosts another fragment type; that exception
                    // is logged, and the bill changes above remain.
                    SublinesFragment cf = (SublinesFragment)Activity.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress);
                    if (cf != null)
                    {
                        cf.PrzeliczZestaw();
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "DodajPolowkePizzy");
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "DodajPolowkePizzy");
            }
        }

        /// <summary>
        /// Leaving the second-half choice undoes the pending split by setting the part count back
        /// to 1 and restoring the menu icon. In normal mode it only closes the dialog.
        /// </summary>
        public void AnulujClick(object sender, EventArgs e)
        {
            try
            {
                if (CzyWyborDrugiejPizzy)
                {
                    Stale.PizzaCzesci = 1;
                    if (ItemMenu != null)
                    {
                        try
                        {
                            ItemMenu.SetIcon(Resource.Drawable.pizza_dzielona);
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "AnulujClick");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "AnulujClick");
            }

            try
            {
                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "AnulujClick");
            }
        }

        /// <summary>
        /// When Stale.CzySlepy is set, the dialog uses AlertDialogStyle; any failure falls back to
        /// the default theme.
        /// </summary>
        AlertDialog.Builder CreateDialogBuilder()
        {
            try
            {
                if (Stale.CzySlepy)
                {
                    return new AlertDialog.Builder(Activity, Resource.Style.AlertDialogStyle);
                }
                else
                {
                    return new AlertDialog.Builder(Activity);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "CreateDialogBuilder");
                return new AlertDialog.Builder(Activity);
            }
        }
    }
}
