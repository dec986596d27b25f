/*
 * Serving-order picker built on WyborNumeruFragment. It lists a "no order" entry followed by
 * orders 1 to 9 and preselects the current value. The OK button is repurposed as a "set in bill"
 * toggle. The chosen number goes to LinijkaMenuFragment or to RachunekLinieFragment, depending on
 * menulinijki.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Wybór kolejności podawania: dla linijki w menu linijki (menulinijki) albo dla bonowanych pozycji na ekranie
    /// linijek, a z "Ustaw w rachunku" - dla klikanych potem linijek rachunku.
    /// </summary>
    public class KolejnoscFragment : WyborNumeruFragment
    {
        public const int IloscKolejnosci = 9;

        private Button btnWRachunku;
        private bool czyWRachunku = false;

        protected override List<string> Pozycje(out int zaznaczona)
        {
            List<string> pozycje = new List<string> { Napisy.Singleton.Get("serving_order_0") };
            for (int i = 1; i <= IloscKolejnosci; i++)
            {
                pozycje.Add(i.ToString());
            }

            // In line-menu mode the preselected entry is the current line's order, or 0 when there
            // is no line. Otherwise it is the order currently set for new orders.
            zaznaczona = menulinijki ? ObecnaLinijka()?.DSL_KolejnoscPodawania ?? 0 : Stale.AktualnieUstawionaKolejnoscBonowania;
            return pozycje;
        }

        //ustawienie kolejności klikanym linijkom rachunku - tylko z ekranu linijek
        protected override void UstawKlawiszOK(Button btnOK)
        {
            btnWRachunku = btnOK;
            btnWRachunku.Text = Napisy.Singleton.Get("set_in_bill");
            btnWRachunku.Visibility = menulinijki ? ViewStates.Gone : ViewStates.Visible;
            btnWRachunku.Click += (s, e) =>
            {
                // Flips the toggle; the background colour shows its state.
                czyWRachunku = !czyWRachunku;
                btnWRachunku.SetBackgroundColor(czyWRachunku ? Color.YellowGreen : Color.Gainsboro);
            };

            if (Stale.CzySlepy)
            {
                DlaSlepego.Singleton.Ustaw(ref btnWRachunku);
            }
        }

        protected override void Wybrano(int pozycja, Fragment f)
        {
            // The list index equals the order number because entry 0 is "no order", so the cast
            // stays within 0 to 9.
            byte kolejnosc = (byte)pozycja; //pozycja 0 - bez kolejności

            if (menulinijki)
            {
                (f as LinijkaMenuFragment)?.SetKolejnosc(kolejnosc);
            }
            else
            {
                // Clicked bill lines are changed only when the toggle is on and a real order, not
                // 0, is chosen.
                Stale.CzyZmieniacKolejnoscWRachunku = czyWRachunku && kolejnosc > 0;
                (f as RachunekLinieFragment)?.SetKolejnosc(kolejnosc);
            }
        }
    }
}
