/*
 * Numeric keypad dialog. The caller sets the public fields (title, kind, whether minus is allowed,
 * starting value) before showing it. The digit, separator, minus and backspace keys edit the text
 * in etWartosc. OK closes the dialog and passes the raw text through Dismissed. An empty rodzaj
 * switches to PIN mode: no starting value is shown and the separator key is hidden. A nonzero
 * starting value is shown preselected, so the first key replaces it. The text isn't parsed here;
 * that is left to the Dismissed handler.
 */
using System;
using System.Globalization;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Klawiatura numeryczna: ilość, cena, kwota formy płatności albo PIN (rodzaj pusty).
    /// OK zamyka okno i podaje wpisany tekst w Dismissed; Anuluj zamyka bez zdarzenia.
    /// </summary>
    public class KlawiaturaFragment : DialogFragment
    {
        /// <summary>
        /// These fields are read in OnCreateView, so they must be set before the dialog is shown.
        /// </summary>
        public string opisLinii = string.Empty;
        public string rodzaj = string.Empty;
        public bool CzyMinus = false;
        public decimal wartosc = 0;

        public event DialogEventHandler Dismissed;

        private TextView tvTitle;
        private TextView etWartosc;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// True while etWartosc still holds the untouched starting value. Every edit goes through
        /// Ustaw, which clears it.
        /// </summary>
        private bool m_CzyWartoscPoczatkowa = false;

        /// <summary>
        /// An entry's index equals the digit it types, which lets the loop in OnCreateView use i as
        /// the digit.
        /// </summary>
        private static readonly int[] KlawiszeCyfr =
        {
            Resource.Id.klaw0, Resource.Id.klaw1, Resource.Id.klaw2, Resource.Id.klaw3, Resource.Id.klaw4,
            Resource.Id.klaw5, Resource.Id.klaw6, Resource.Id.klaw7, Resource.Id.klaw8, Resource.Id.klaw9
        };

        /// <summary>
        /// Follows the current culture, for example a comma under Polish settings. It is used for
        /// the key label, for the separator check and for formatting the starting value.
        /// </summary>
        private string Separator
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        private bool CzyPin
        {
            get { return string.IsNullOrEmpty(rodzaj); }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_klawiatura, container, false);

            tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            etWartosc = view.FindViewById<TextView>(Resource.Id.etWartosc);
            btnOK = view.FindViewById<Button>(Resource.Id.btnOK);
            btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);

            tvTitle.Text = opisLinii ?? string.Empty;
            // A zero starting value, or PIN mode, leaves the field empty so typing starts fresh.
            if (!CzyPin && wartosc != 0)
            {
                etWartosc.Text = wartosc.ToString(CultureInfo.CurrentCulture);
                m_CzyWartoscPoczatkowa = true;
            }
            else
            {
                etWartosc.Text = string.Empty;
            }

            for (int i = 0; i < KlawiszeCyfr.Length; i++)
            {
                string cyfra = i.ToString();
                view.FindViewById<Button>(KlawiszeCyfr[i]).Click += (s, e) => Dopisz(cyfra);
            }

            Button klawPrzecinek = view.FindViewById<Button>(Resource.Id.klawPrzecinek);
            klawPrzecinek.Text = Separator;
            klawPrzecinek.Visibility = CzyPin ? ViewStates.Gone : ViewStates.Visible;
            klawPrzecinek.Click += (s, e) =>
            {
                // With 12.5 preselected or an empty field, the separator key gives "0" then "0,".
                // With "7" it gives "7,". With "7,", which already has a separator, nothing
                // changes.
                if (m_CzyWartoscPoczatkowa || etWartosc.Text.Length == 0) Ustaw("0");
                if (!etWartosc.Text.Contains(Separator)) Ustaw(etWartosc.Text + Separator);
            };

            Button klawMinus = view.FindViewById<Button>(Resource.Id.klawMinus);
            klawMinus.Visibility = CzyMinus ? ViewStates.Visible : ViewStates.Gone;
            klawMinus.Click += (s, e) =>
            {
                string t = etWartosc.Text;
                // Toggles the sign: "-5" becomes "5", "5" becomes "-5", and an empty field becomes
                // "-".
                Ustaw(t.StartsWith("-") ? t.Substring(1) : "-" + t);
            };

            view.FindViewById<Button>(Resource.Id.klawCofnij).Click += (s, e) =>
            {
                string t = etWartosc.Text;
                // Removes the last character; an empty field stays empty.
                Ustaw(t.Length > 0 ? t.Substring(0, t.Length - 1) : t);
            };

            btnOK.Text = Napisy.Singleton.Get("ok");
            btnOK.Click += BtnOK_Click;
            btnCancel.Text = Napisy.Singleton.Get("cancel");
            btnCancel.Click += (s, e) => Dismiss();

            if (Stale.CzySlepy)
            {
                DlaSlepego.Singleton.Ustaw(tvTitle);
                DlaSlepego.Singleton.Ustaw(etWartosc);
                DlaSlepego.Singleton.Ustaw(ref btnOK);
                DlaSlepego.Singleton.Ustaw(ref btnCancel);
            }

            return view;
        }

        private void Dopisz(string znak)
        {
            // The first key after a starting value replaces it: with 12 shown, pressing 3 gives
            // "3", and pressing it again gives "33".
            Ustaw(m_CzyWartoscPoczatkowa ? znak : etWartosc.Text + znak);
        }

        private void Ustaw(string tekst)
        {
            m_CzyWartoscPoczatkowa = false;
            etWartosc.Text = tekst;
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            string tekst = etWartosc.Text;
            // The text is read before Dismiss. Cancel only calls Dismiss, so Dismissed fires only
            // from OK.
            Dismiss();
            Dismissed?.Invoke(this, new DialogEventArgs { Text = tekst });
        }
    }
}
