/*
 * Applies a high-contrast colour scheme to Android views when Stale.CzySlepy is set: yellow text
 * on black buttons and fields, and light blue screen backgrounds. Callers reach one shared
 * instance through Singleton and pass each widget to the matching Ustaw overload. Every overload
 * returns without touching the view when the flag is off, so calls can stay in place
 * unconditionally.
 */
using Android.Content.Res;
using Android.Graphics;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.FloatingActionButton;

namespace ZenvaTix
{
    public class DlaSlepego
    {
        private static DlaSlepego? m_Obiekt;
        /// <summary>
        /// Creates the shared instance on first access and returns that same instance on every
        /// later access.
        /// </summary>
        public static DlaSlepego Singleton
        {
            get
            {
                if (m_Obiekt is null) { m_Obiekt = new DlaSlepego(); }
                return m_Obiekt;
            }
        }

        private Color KolorTlaKlawisza = Color.Black;
        private Color KolorTlaEkranu = Color.LightBlue;
        private Color KolorNapisu = Color.Yellow;

        public DlaSlepego()
        {
        }

        public void Ustaw(Android.Views.View V)
        {
            if (!Stale.CzySlepy) { return; }
            V.SetBackgroundColor(KolorTlaEkranu);
        }

        public void Ustaw(Android.Widget.TextView X)
        {
            if (!Stale.CzySlepy) { return; }
            X.SetTextColor(KolorNapisu);
            X.SetBackgroundColor(KolorTlaKlawisza);
        }

        /// <summary>
        /// Rozmiar goes to TextSize, which Android reads in scaled pixels (sp).
        /// </summary>
        public void Ustaw(ref Android.Widget.EditText editText, int Rozmiar)
        {
            if (!Stale.CzySlepy) { return; }
            editText.SetTextColor(KolorNapisu);
            editText.SetBackgroundColor(KolorTlaKlawisza);
            editText.TextSize = Rozmiar;
        }

        /// <summary>
        /// The ref parameters are never reassigned here, so callers get the same object back; ref
        /// only forces the caller to pass a variable.
        /// </summary>
        public void Ustaw(ref Android.Widget.Button Klawisz)
        {
            if (!Stale.CzySlepy) { return; }
            Klawisz.SetTextColor(KolorNapisu);
            Klawisz.SetBackgroundColor(KolorTlaKlawisza);
        }

        public void Ustaw(ref Android.Widget.Button Klawisz, int Rozmiar)
        {
            if (!Stale.CzySlepy) { return; }
            // Reuses the colour overload first and then sets the size, so both button overloads
            // colour buttons the same way.
            Ustaw(ref Klawisz);
            Klawisz.TextSize = Rozmiar;
        }

        public void Ustaw(ref ConstraintLayout layout)
        {
            if (!Stale.CzySlepy) { return; }
            layout.SetBackgroundColor(KolorTlaEkranu);
        }

        public void Ustaw(ref SwipeRefreshLayout layout)
        {
            if (!Stale.CzySlepy) { return; }
            layout.SetBackgroundColor(KolorTlaEkranu);
        }

        public void Ustaw(ref FloatingActionButton fab)
        {
            if (!Stale.CzySlepy) { return; }
            // Swaps the button's icon for a fixed drawable and tints its background with the
            // button colour instead of setting a background colour.
            fab.SetImageResource(Resource.Drawable.abc_vector_test);
            fab.BackgroundTintList = ColorStateList.ValueOf(KolorTlaKlawisza);
        }
    }
}
