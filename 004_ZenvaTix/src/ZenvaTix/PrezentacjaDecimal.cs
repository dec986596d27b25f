/*
 * Formats decimals as text and rounds amounts, with the amount mask and precision taken from
 * Stale.
 */
using System;

namespace ZenvaTix
{
    public static class PrezentacjaDecimal
    {

        public static string PrezentujStandard(decimal D)
        {
            // Shows at most three decimals and drops trailing zeros, so 2.5000 prints as 2.5.
            return D.ToString("0.###");
        }

        public static string PrezentujKwote(decimal D)
        {
            return D.ToString(Stale.MaskaKwot);
        }

        public static decimal ZaokraglanieKwot(decimal D)
        {
            // Halves round away from zero: at two places 1.005 becomes 1.01, and -1.005 becomes
            // -1.01.
            return Math.Round(D, Stale.ZaokraglenieKwot, MidpointRounding.AwayFromZero);
        }

    }
}
