using Android.Graphics;

namespace ZenvaTix.KlasyPomocnicze
{
    /// <summary>
    /// Konwersja kolorów
    /// </summary>
    public static class KonwersjaKolorow
    {
        /// <summary>
        /// Zamienia kolor zapisany jako liczba (ARGB) na kolor Androida; brak koloru lub 0 daje kolor srebrny
        /// </summary>
        public static Color FromIntToColorAndroid(int? kolor)
        {
            // A null colour and 0 both give silver, so fully transparent black (0) cannot be
            // shown.
            if (!kolor.HasValue)
            {
                return Color.Silver;
            }

            if (kolor.Value == 0)
            {
                return Color.Silver;
            }

            Color wynik;
            try
            {
                int wartosc = kolor.Value;
                // Shifting a negative int copies the sign bit; the mask keeps one byte. E.g.
                // 0x80FF0000 gives a=128, r=255, g=0, b=0.
                byte a = (byte)((wartosc >> 24) & 255);
                byte r = (byte)((wartosc >> 16) & 255);
                byte g = (byte)((wartosc >> 8) & 255);
                byte b = (byte)(wartosc & 255);
                wynik = new Color(r, g, b, a);
            }
            catch (System.Exception)
            {
                wynik = Color.Silver;
            }

            return wynik;
        }
    }
}
