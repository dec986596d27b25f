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
    /// Wybór numeru gościa: dla linijki w menu linijki (menulinijki) albo dla bonowanych pozycji na ekranie linijek.
    /// Goście rachunku (DSR_IloscGosci), a gdy nie podano ilości - 1..9.
    /// </summary>
    public class NrGosciaFragment : DialogFragment
    {
        public string opisLinii = string.Empty;
        public bool menulinijki = false;

        private RecyclerView rvGosci;
        private KolejnoscAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_kolejnosc, container, false);

                TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
                tvTitle.Text = opisLinii ?? string.Empty;

                int iloscGosci = Stale.Rachunek != null && Stale.Rachunek.DSR_IloscGosci > 0 ? (int)Stale.Rachunek.DSR_IloscGosci : KolejnoscFragment.IloscKolejnosci;
                List<string> goscie = new List<string>();
                for (int i = 1; i <= iloscGosci; i++)
                {
                    goscie.Add(i.ToString());
                }

                int obecny = menulinijki ? KolejnoscFragment.ObecnaLinijka()?.DSL_NrGoscia ?? 0 : 0;

                rvGosci = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                rvGosci.SetLayoutManager(new GridLayoutManager(rvGosci.Context, 5));
                adapter = new KolejnoscAdapter(goscie, obecny - 1);
                adapter.ItemClick += Adapter_ItemClick;
                rvGosci.SetAdapter(adapter);

                Button btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Text = Napisy.Singleton.Get("cancel");
                btnCancel.Click += (s, e) => Dismiss();

                view.FindViewById<Button>(Resource.Id.btnOK).Visibility = ViewStates.Gone;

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
                adapter.ItemClick -= Adapter_ItemClick;
            }
            base.OnDestroyView();
        }

        private void Adapter_ItemClick(object sender, KolejnoscClickEventArgs e)
        {
            try
            {
                byte gosc = (byte)(e.Position + 1);
                Fragment f = Activity?.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress);

                if (menulinijki)
                {
                    (f as LinijkaMenuFragment)?.SetNrGoscia(gosc);
                }
                else
                {
                    (f as RachunekLinieFragment)?.SetNrGoscia(gosc);
                }

                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }
        }
    }
}
