/*
 * Encrypts and decrypts byte arrays and UTF-8 strings with Triple DES, using a key and IV held as
 * strings and converted through ZamianaStringiBajty. Start creates the encryptor and decryptor
 * lazily on first use and rebuilds them after UstawKLucz changes the key. The transform methods
 * report failure by returning null, or an empty string for decrypted text, and store the exception
 * message in OpisBledu instead of throwing.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace DrariDex
{
    public class SzyfrowanieDES
    {
        public string KluczDefault = "<TRIPLE_DES_KEY_HEX_48_CHARS>"; //192 bit
        /// <summary>
        /// Start converts both strings with ZamianaStringiBajty.StringNaBajty. The IV must come out
        /// as 8 bytes, the Triple DES block size, or Start fails.
        /// </summary>
        public string WektorDefault = "33F9C6C6B9CB642A";
        TripleDESCryptoServiceProvider Provider = new TripleDESCryptoServiceProvider();
        /// <summary>
        /// Used only by GenerujKlucz, so generating a key does not change the active key in
        /// Provider.
        /// </summary>
        TripleDESCryptoServiceProvider ProviderLewy = new TripleDESCryptoServiceProvider();

        public string OpisBledu = string.Empty;
        private ICryptoTransform ObiektSzyfrujacy;
        private ICryptoTransform ObiektOdszyfrowujacy;

        private bool Wystartowal = false;
        /// <summary>
        /// Builds the encryptor and decryptor once and caches them. On a rejected key or IV it
        /// stores the message in OpisBledu and returns false, and each later call retries until it
        /// succeeds.
        /// </summary>
        private bool Start()
        {
            if (Wystartowal)
            {
                return true;
            }

            try
            {
                Provider.Key = ZamianaStringiBajty.StringNaBajty(KluczDefault);
                Provider.IV = ZamianaStringiBajty.StringNaBajty(WektorDefault);

                ObiektSzyfrujacy = Provider.CreateEncryptor();
                ObiektOdszyfrowujacy = Provider.CreateDecryptor();
            }
            catch (Exception ex)
            {
                OpisBledu = ex.Message;
                return false;
            }
            Wystartowal = true;
            return true;
        }
        /// <summary>
        /// Replaces only the key, keeps the IV and rebuilds the transforms at once. Start's result
        /// is not returned, so a rejected key shows only in OpisBledu and in later null results.
        /// </summary>
        public void UstawKLucz(string Klucz)
        {
            this.KluczDefault = Klucz;
            Wystartowal = false;
            Start();
        }
        /// <summary>
        /// Returns a fresh random key as text without applying it; pass the text to UstawKLucz to
        /// use it.
        /// </summary>
        public string GenerujKlucz()
        {
            ProviderLewy.GenerateKey();
            return ZamianaStringiBajty.BajtyNaString(ProviderLewy.Key);
        }

        public byte[] SzyfrujBajt(byte[] Input)
        {
            if (!Start())
            {
                return null;
            }
            byte[] wyjscie;
            try
            {
                // TransformFinalBlock processes the whole input with padding in one call, so the
                // output grows to the next multiple of 8 bytes; for example, 10 bytes in give 16
                // out.
                wyjscie = ObiektSzyfrujacy.TransformFinalBlock(Input, 0, Input.Length);
            }
            catch (Exception ex)
            {
                OpisBledu = ex.Message;
                return null;
            }
            return wyjscie;
        }
        public byte[] SzyfrujBajt(string Input)
        {
            byte[] wejscie = Encoding.UTF8.GetBytes(Input);
            return SzyfrujBajt(wejscie);
        }

        public byte[] OdSzyfrujBajt(byte[] Input)
        {
            if (!Start())
            {
                return null;
            }
            byte[] wyjscie;
            try
            {
                // A wrong key or damaged input typically fails the padding check and yields null
                // here.
                wyjscie = ObiektOdszyfrowujacy.TransformFinalBlock(Input, 0, Input.Length);
            }
            catch (Exception ex)
            {
                OpisBledu = ex.Message;
                return null;
            }
            return wyjscie;
        }
        public byte[] OdSzyfrujBajt(string Input)
        {
            return OdSzyfrujBajt(ZamianaStringiBajty.StringNaBajty(Input));
        }

        public string SzyfrujString(byte[] Input)
        {
            return ZamianaStringiBajty.BajtyNaString(SzyfrujBajt(Input));
        }
        public string SzyfrujString(string Input)
        {
            return ZamianaStringiBajty.BajtyNaString(SzyfrujBajt(Encoding.UTF8.GetBytes(Input)));
        }

        public string OdSzyfrujString(byte[] Input)
        {
            try
            {
                // If decryption returned null, GetString throws and OpisBledu is overwritten with
                // that message, so the result is an empty string.
                return Encoding.UTF8.GetString(OdSzyfrujBajt(Input));
            }
            catch (Exception ex)
            {
                OpisBledu = ex.Message;
                return string.Empty;
            }
        }
        public string OdSzyfrujString(string Input)
        {
            try
            {
                return Encoding.UTF8.GetString(OdSzyfrujBajt(Input));
            }
            catch (Exception ex)
            {
                OpisBledu = ex.Message;
                return string.Empty;
            }
        }
    }
}
