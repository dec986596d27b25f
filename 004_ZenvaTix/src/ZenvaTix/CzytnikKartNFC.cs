/*
 * Turns the identifier of a discovered NFC tag into text and passes it to a listener. Android
 * calls OnTagDiscovered through the NfcAdapter.IReaderCallback interface. The method reads the
 * tag's id bytes and formats them by the mode in Stale.SposobOdczytuTaguNFC, either as hex or as a
 * decimal integer, in either byte order. It then hands the result to the AccountCallback held by
 * weak reference.
 */
using System;
using Android.Nfc;
using static Android.Nfc.NfcAdapter;

namespace ZenvaTix
{
    public class CzytnikKartNFC : Java.Lang.Object, IReaderCallback
    {
        /// <summary>
        /// Held weakly so this reader does not keep the listener alive; if the listener has been
        /// collected, each read is dropped without error.
        /// </summary>
        private WeakReference<AccountCallback> mAccountCallback;

        public CzytnikKartNFC(WeakReference<AccountCallback> accountCallback)
        {
            mAccountCallback = accountCallback;
        }

        public void OnTagDiscovered(Tag? tag)
        {
            // Stays empty when the tag id has no bytes, and that empty string is still delivered
            // to the listener.
            string strNumerIdentyfikacyjny = string.Empty;

            byte[] id = tag.GetId();

            if (id.Length > 0)
            {
                Int64 numer = 0;
                Int64 mno = 1;
                // Example for id bytes 01 02: hex_0_1 gives "0102", hex_7_6 gives "0201", int_0_1
                // gives 1 + 2*256 = 513, int_7_6 gives 2 + 1*256 = 258.
                switch ((Stale.eSposobyOdczytuTaguNFC)Stale.SposobOdczytuTaguNFC)
                {
                    case Stale.eSposobyOdczytuTaguNFC.hex_7_6_5_4_3_2_1_0:
                        for (int i = id.Length - 1; i >= 0; i--)
                        {
                            strNumerIdentyfikacyjny += id[i].ToString("X2");
                        }
                        break;
                    case Stale.eSposobyOdczytuTaguNFC.int_0_1_2_3_4_5_6_7:
                        // Little-endian: byte i is weighted by 256^i, reading at most the first
                        // eight bytes, the width of an Int64.
                        for (int i = 0; i < id.Length && i < 8; i++)
                        {
                            numer += id[i] * mno;
                            mno *= 256;
                        }
                        strNumerIdentyfikacyjny = numer.ToString();
                        break;
                    case Stale.eSposobyOdczytuTaguNFC.int_7_6_5_4_3_2_1_0:
                        for (int i = id.Length - 1; i >= 0; i--)
                        {
                            numer += id[i] * mno;
                            mno *= 256;
                        }
                        strNumerIdentyfikacyjny = numer.ToString();
                        break;
                    case Stale.eSposobyOdczytuTaguNFC.hex_0_1_2_3_4_5_6_7:
                    // Any mode value not listed above also falls through to plain hex in tag
                    // order.
                    default:
                        for (int i = 0; i < id.Length; i++)
                        {
                            strNumerIdentyfikacyjny += id[i].ToString("X2");
                        }
                        break;
                }
            }
            if (mAccountCallback.TryGetTarget(out AccountCallback target))
            {
                target.OnAccountReceived(strNumerIdentyfikacyjny);
            }
        }

        public interface AccountCallback
        {
            void OnAccountReceived(string account);
        }
    }
}
