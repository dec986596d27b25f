using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Wybór kolejności podawania: dla linijki w menu linijki (menulinijki) albo dla bonowanych pozycji na ekranie
    /// linijek, a z "Ustaw w rachunku" - dla klikanych potem linijek rachunku.
    /// </summary>
    public class KolejnoscFragment : DialogFragment
    {
        public const int IloscKolejnosci = 9;

        public string opisLinii = string.Empty;
        public bool menulinijki = false;

        private RecyclerView rvKolejnosc;
        private KolejnoscAdapter adapter;
        private Button btnWRachunku;
        private bool czyWRachunku = false;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_kolejnosc, container, false);

                TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
                tvTitle.Text = opisLinii ?? string.Empty;

                List<string> pozycje = new List<string> { Napisy.Singleton.Get("serving_order_0") };
                for (int i = 1; i <= IloscKolejnosci; i++)
                {
                    pozycje.Add(i.ToString());
                }

                int obecna = menulinijki ? ObecnaLinijka()?.DSL_KolejnoscPodawania ?? 0 : Stale.AktualnieUstawionaKolejnoscBonowania;

                rvKolejnosc = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                rvKolejnosc.SetLayoutManager(new GridLayoutManager(rvKolejnosc.Context, 5));
                adapter = new KolejnoscAdapter(pozycje, obecna);
                adapter.ItemClick += Adapter_ItemClick;
                rvKolejnosc.SetAdapter(adapter);

                Button btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Text = Napisy.Singleton.Get("cancel");
                btnCancel.Click += (s, e) => Dismiss();

                //ustawienie kolejności klikanym linijkom rachunku - tylko z ekranu linijek
                btnWRachunku = view.FindViewById<Button>(Resource.Id.btnOK);
                btnWRachunku.Text = Napisy.Singleton.Get("set_in_bill");
                btnWRachunku.Visibility = menulinijki ? ViewStates.Gone : ViewStates.Visible;
                btnWRachunku.Click += (s, e) =>
                {
                    czyWRachunku = !czyWRachunku;
                    btnWRachunku.SetBackgroundColor(czyWRachunku ? Color.YellowGreen : Color.Gainsboro);
                };

                if (Stale.CzySlepy)
                {
                    DlaSlepego.Singleton.Ustaw(tvTitle);
                    DlaSlepego.Singleton.Ustaw(ref btnCancel);
                    DlaSlepego.Singleton.Ustaw(ref btnWRachunku);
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
                byte kolejnosc = (byte)e.Position; //pozycja 0 - bez kolejności
                Fragment f = Activity?.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress);

                if (menulinijki)
                {
                    (f as LinijkaMenuFragment)?.SetKolejnosc(kolejnosc);
                }
                else
                {
                    Stale.CzyZmieniacKolejnoscWRachunku = czyWRachunku && kolejnosc > 0;
                    (f as RachunekLinieFragment)?.SetKolejnosc(kolejnosc);
                }

                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Adapter_ItemClick");
            }
        }

        internal static TelraLia.Linijka ObecnaLinijka()
        {
            var linijki = Stale.Rachunek?.Linijki;
            if (linijki == null || Stale.AktywnaLinijka < 0 || Stale.AktywnaLinijka >= linijki.Count)
            {
                return null;
            }
            return linijki[Stale.AktywnaLinijka];
        }
    }
}
