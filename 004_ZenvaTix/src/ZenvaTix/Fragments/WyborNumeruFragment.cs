/*
 * A base dialog showing a five-column grid of numbers chosen by subclasses. OnCreateView inflates
 * the layout, asks Pozycje for the entries and the index to highlight, and hands both to
 * KolejnoscAdapter. A tap calls Wybrano with the fragment currently in frameProgress and then
 * closes the dialog. The OK button is left entirely to UstawKlawiszOK, and the cancel button only
 * dismisses.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Okno wyboru numeru z siatki (kolejność podawania, numer gościa): dla linijki w menu linijki (menulinijki)
    /// albo dla bonowanych pozycji na ekranie linijek.
    /// </summary>
    public abstract class WyborNumeruFragment : DialogFragment
    {
        /// <summary>
        /// Both fields are read while the view is built and when a number is tapped, so set them
        /// before the dialog is shown; a null opisLinii gives an empty title.
        /// </summary>
        public string opisLinii = string.Empty;
        public bool menulinijki = false;

        private KolejnoscAdapter adapter;

        /// <summary>Pozycje siatki i zaznaczona z nich.</summary>
        protected abstract List<string> Pozycje(out int zaznaczona);

        protected abstract void UstawKlawiszOK(Button btnOK);

        /// <summary>Wybrana pozycja siatki dla fragmentu ekranu (menu linijki albo linijki rachunku).</summary>
        protected abstract void Wybrano(int pozycja, Fragment f);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // On any exception the error is logged and the view as built so far, possibly null, is
            // returned.
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_kolejnosc, container, false);

                TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
                tvTitle.Text = opisLinii ?? string.Empty;

                RecyclerView rv = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                rv.SetLayoutManager(new GridLayoutManager(rv.Context, 5));
                adapter = new KolejnoscAdapter(Pozycje(out int zaznaczona), zaznaczona);
                adapter.ItemClick += Adapter_ItemClick;
                rv.SetAdapter(adapter);

                Button btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Text = Napisy.Singleton.Get("cancel");
                btnCancel.Click += (s, e) => Dismiss();

                UstawKlawiszOK(view.FindViewById<Button>(Resource.Id.btnOK));

                if (Stale.CzySlepy)
                {
                    DlaSlepego.Singleton.Ustaw(tvTitle);
                    DlaSlepego.Singleton.Ustaw(ref btnCancel);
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
            if (adapter != null)
            {
                // Unsubscribing drops the adapter's link back to this fragment once its view is
                // gone.
                adapter.ItemClick -= Adapter_ItemClick;
            }
            base.OnDestroyView();
        }

        private void Adapter_ItemClick(object sender, KolejnoscClickEventArgs e)
        {
            try
            {
                // The target is whatever fragment sits in frameProgress; with no activity, null is
                // passed to Wybrano.
                Wybrano(e.Position, Activity?.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress));
                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }
        }

        protected static TelraLia.Linijka ObecnaLinijka()
        {
            var linijki = Stale.Rachunek?.Linijki;
            // Gives null when there is no bill or no line list, or when AktywnaLinijka is outside
            // 0..Count-1, for example -1.
            if (linijki == null || Stale.AktywnaLinijka < 0 || Stale.AktywnaLinijka >= linijki.Count)
            {
                return null;
            }
            return linijki[Stale.AktywnaLinijka];
        }
    }
}
