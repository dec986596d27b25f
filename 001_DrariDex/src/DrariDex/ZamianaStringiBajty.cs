/*
 * Converts between byte arrays and hexadecimal text. BajtyNaString and BajtyNaStringZeSpacjami
 * write two upper-case hex digits per byte; the second also puts a space after each byte.
 * StringNaBajty splits text into two-character pairs and decodes each pair with Hex2Byte. Bad
 * input gives null or zero bytes rather than exceptions, except a null string passed directly to
 * Hex2Byte.
 */
namespace DrariDex
{
    public static class ZamianaStringiBajty
    {
        /// <summary>
        /// Uniwersalna funkcja zamiany tablicy bajtów na string HEX
        /// </summary> 
        /// <param name="Input">Bajty do zamiany</param>
        /// <returns>Tekst HEX</returns> 
        public static string BajtyNaString(byte[] Input)
        {
            if (null == Input)
            {
                return string.Empty;
            }
            System.Text.StringBuilder T = new System.Text.StringBuilder();
            string SS = string.Empty;
            for (int I = 0; I < Input.Length; I++)
            {
                // ToString("X") gives a single digit for values below 16, so a "0" is prefixed.
                // For example, 10 becomes "A" and then "0A", while 255 stays "FF".
                SS = Input[I].ToString("X").Trim();
                if (SS.Length < 2)
                {
                    SS = "0" + SS;
                }
                T.Append(SS);
            }
            return T.ToString();
        }

        /// <summary>
        /// Uniwersalna funkcja zamiany tablicy bajtów na string HEX, z przerwami.
        /// </summary> 
        /// <param name="Input">Bajty do zamiany</param>
        /// <returns>Tekst HEX</returns> 
        public static string BajtyNaStringZeSpacjami(byte[] Input)
        {
            if (null == Input)
            {
                return string.Empty;
            }
            System.Text.StringBuilder T = new System.Text.StringBuilder();
            string SS = string.Empty;
            for (int I = 0; I < Input.Length; I++)
            {
                SS = Input[I].ToString("X").Trim();
                if (SS.Length < 2)
                {
                    SS = "0" + SS;
                }
                // Every byte, including the last, is followed by a space, so {1, 171} gives "01 AB
                // ".
                T.Append(SS + ' ');
            }
            return T.ToString();
        }

        /// <summary>
        /// Zamiana danej HEX (string) na bajt
        /// </summary>
        /// <param name="Dana">Tekst do przetworzenia</param>
        /// <returns>Bajt</returns> 
        public static byte Hex2Byte(string Dana)
        {
            byte B = 0;

            // Input longer than two characters returns 0 immediately. A single digit is
            // left-padded, so "7" is read as "07".
            if (Dana.Length > 2)
            {
                return 0;
            }

            if (Dana.Length < 2)
            {
                Dana = "0" + Dana;
            }

            // Only the digits 0 to 9 and upper-case A to F are recognised. Any other character,
            // such as a lower-case letter, counts as 0 in this low digit.
            switch (Dana[1])
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    B = System.Convert.ToByte(System.Convert.ToString(Dana[1]));
                    break;

                case 'A': B = 10; break;
                case 'B': B = 11; break;
                case 'C': B = 12; break;
                case 'D': B = 13; break;
                case 'E': B = 14; break;
                case 'F': B = 15; break;
                default: B = 0; break;

            }

            // The high digit adds 16 times its value. Example: "3C" gives 12 + 48 = 60, and "FF"
            // gives 15 + 240 = 255. That is the largest possible sum, so the byte addition stays
            // in range.
            switch (Dana[0])
            {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    B += System.Convert.ToByte(System.Convert.ToByte(System.Convert.ToString(Dana[0])) * 16);
                    break;

                case 'A':
                    B += 160;
                    break;

                case 'B':
                    B += 176;
                    break;

                case 'C':
                    B += 192;
                    break;

                case 'D':
                    B += 208;
                    break;

                case 'E':
                    B += 224;
                    break;

                case 'F':
                    B += 240;
                    break;
            }

            return B;
        }

        /// <summary>
        /// Uniwersalna funkcja zamiany string HEX na dane binarne
        /// </summary>
        /// <param name="Input">String</param>
        /// <returns>Tablica bajtów</returns> 
        public static byte[] StringNaBajty(string Input)
        {
            if (null == Input)
            {
                // A null string returns null rather than an empty array.
                return null;
            }
            // IEEERemainder of an even length is 0, so an odd length returns null. Example: "0A1"
            // gives null, while "0A1B" gives {10, 27}.
            if (0 != System.Math.IEEERemainder(Input.Length, 2))
            {
                return null;
            }

            int Rozmiar = Input.Length / 2;
            byte[] B = new byte[Rozmiar];

            int J = 0;
            for (int I = 0; I < Rozmiar; I++)
            {
                B[I] = Hex2Byte(Input.Substring(J, 2));
                J += 2;
            }

            return B;
        }
    }
}
