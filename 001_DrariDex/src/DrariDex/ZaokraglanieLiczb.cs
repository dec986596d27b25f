using System;

namespace DrariDex
{
    /// <summary>
    /// Halves round away from zero, e.g. 2.5 to 3 and -2.5 to -3, unlike Math.Round's default,
    /// which gives 2 for 2.5.
    /// </summary>
    public static class ZaokraglanieLiczb
    {
        /// <summary>
        /// Zaokrąglanie ilości do 3 miejsc po przecinku
        /// </summary>
        /// <param name="kwota"></param>
        /// <returns></returns>
        public static decimal ZaokraglijIlosc(decimal kwota)
        {
            // For example, 1.2345 gives 1.235.
            return Math.Round(kwota, 3, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Zaokrąglanie wartości do 2 miejsc po przecinku
        /// </summary>
        /// <param name="kwota"></param>
        /// <returns></returns>
        public static decimal ZaokraglijKwote(decimal kwota)
        {
            return Math.Round(kwota, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Zaokrąglanie do liczby całkowitej
        /// </summary>
        /// <param name="liczba"></param>
        /// <returns></returns>
        public static int ZaokraglijDoInt(decimal liczba)
        {
            // Values outside the int range throw OverflowException on the cast.
            return (int)Math.Round(liczba, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Zaokrąglanie do konkretnej ilości miejsc po przecinku
        /// </summary>
        /// <param name="kwota"></param>
        /// <param name="IloscMiejsc"></param>
        /// <returns></returns>
        public static decimal ZaokraglijDoIloscMiejsc(decimal kwota, int IloscMiejsc)
        {
            // IloscMiejsc must be between 0 and 28, or Math.Round throws
            // ArgumentOutOfRangeException.
            return Math.Round(kwota, IloscMiejsc, MidpointRounding.AwayFromZero);
        }
    }
}
