/*
 * Fills the WyborNumeruFragment grid with guest numbers "1" to N. N is the bill's DSR_IloscGosci
 * when it is positive, else KolejnoscFragment.IloscKolejnosci. It hides the OK button, so a tap on
 * a number is the only way to choose, and passes the 1-based number to the fragment on screen.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Wybór numeru gościa: dla linijki w menu linijki (menulinijki) albo dla bonowanych pozycji na ekranie linijek.
    /// Goście rachunku (DSR_IloscGosci), a gdy nie podano ilości - 1..9.
    /// </summary>
    public class NrGosciaFragment : WyborNumeruFragment
    {
        protected override List<string> Pozycje(out int zaznaczona)
        {
            int iloscGosci = Stale.Rachunek != null && Stale.Rachunek.DSR_IloscGosci > 0 ? (int)Stale.Rachunek.DSR_IloscGosci : KolejnoscFragment.IloscKolejnosci;
            List<string> goscie = new List<string>();
            for (int i = 1; i <= iloscGosci; i++)
            {
                goscie.Add(i.ToString());
            }

            int obecny = menulinijki ? ObecnaLinijka()?.DSL_NrGoscia ?? 0 : 0;
            // The highlighted index is one below the line's guest number: guest 3 highlights index
            // 2. Outside menulinijki, or with no current line, 0 gives -1.
            zaznaczona = obecny - 1;
            return goscie;
        }

        protected override void UstawKlawiszOK(Button btnOK) => btnOK.Visibility = ViewStates.Gone;

        protected override void Wybrano(int pozycja, Fragment f)
        {
            byte gosc = (byte)(pozycja + 1);

            if (menulinijki)
            {
                (f as LinijkaMenuFragment)?.SetNrGoscia(gosc);
            }
            else
            {
                (f as RachunekLinieFragment)?.SetNrGoscia(gosc);
            }
        }
    }
}
