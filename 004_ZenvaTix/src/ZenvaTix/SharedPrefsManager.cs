/*
 * Wraps the default SharedPreferences for the app's settings, storing each one under a fixed key
 * and reading it back with a default when missing. One editor, created in the constructor, is
 * shared by every setter. Each setter calls Apply, so later reads see the value at once while the
 * disk write happens in the background. With a debugger attached, the server address falls back to
 * a built-in value when empty, and the API key read ignores the stored key.
 */
using System;
using Android.Content;
using Android.Preferences;

namespace ZenvaTix
{
    /// <summary> Zarządza zapisanymi ustawieniami aplikacji</summary>
    public class SharedPrefsManager
    {
        ISharedPreferences pref;
        ISharedPreferencesEditor editor;
        Context mContext;

        public SharedPrefsManager(Context context)
        {
            mContext = context;
            pref = PreferenceManager.GetDefaultSharedPreferences(mContext);
            // This single editor is reused by every setter instead of calling Edit each time.
            editor = pref.Edit();
        }

        public bool GetEkrany()
        {
            return pref.GetBoolean("KEY_EKRANY", true);
        }

        public void SetEkrany(bool ekrany)
        {
            editor.PutBoolean("KEY_EKRANY", ekrany);
            editor.Apply();
        }

        /// <summary>
        /// A missing key means offline mode is allowed (true).
        /// </summary>
        public bool GetOffline()
        {
            try
            {
                return pref.GetBoolean("KEY_OFFLINE", true);
            }
            catch (Exception ex)
            {
                return true;
            }
        }
        // Dla slepego
        public bool GetDlaSlepego()
        {
            // GetBoolean throws when the key holds another type. The catch then returns true,
            // unlike the false default for a missing key; GetCzyAPI and GetCzytnikEAN follow the
            // same rule.
            try
            {
                return pref.GetBoolean("DLA_SLEPEGO", false);
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        // Dla CzyAPI
        public bool GetCzyAPI()
        {
            try
            {
                return pref.GetBoolean("CZY_API", false);
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        // Dla NEWAPIKEY
        public string GetNEWAPIKEY()
        {
            try
            {
                return pref.GetString("NEW_APIKEY", string.Empty);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        // Dla Czytnikaen
        public bool GetCzytnikEAN()
        {
            try
            {
                return pref.GetBoolean("Czytnik_EAN", false);
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        // Dla CzyAPI
        public void SetCzyAPI(bool CzyAPI)
        {
            editor.PutBoolean("CZY_API", CzyAPI);
            editor.Apply();
        }

        // Dla SetAPIKEY
        public void SetNEWAPIKey(string APIKEY)
        {
            editor.PutString("NEW_APIKEY", APIKEY);
            editor.Apply();
        }

        // Dla slepego
        public void SetDlaSlepego(bool CzySlepy)
        {
            editor.PutBoolean("DLA_SLEPEGO", CzySlepy);
            editor.Apply();
        }


        // Dla Czytnikaen
        public void SetCzytnikEAN(bool CzyCzytnikEAN)
        {
            editor.PutBoolean("Czytnik_EAN", CzyCzytnikEAN);
            editor.Apply();
        }

        // Dla Offline
        public void SetOffline(bool offline)
        {
            editor.PutBoolean("KEY_OFFLINE", offline);
            editor.Apply();
        }

        // Dla TagNFC
        public int GetTagNFC()
        {
            // Defaults to mode 1 when no tag mode was saved.
            return pref.GetInt("NFC_TAG", 1);
        }

        // Dla TagNFC
        public void SetTagNFC(string value)
        {
            int TagNFC = 1;
            // TryParse sets the out value to 0 on failure, so it is reset to 1: " 3 " stores 3,
            // while "abc" or "" stores 1.
            if (!int.TryParse(value.Trim(), out TagNFC)) { TagNFC = 1; }
            editor.PutInt("NFC_TAG", TagNFC);
            editor.Apply();
        }

        public void setGateAdress(string adress)
        {
            editor.PutString("SERVER_ADDRESS", adress);
            editor.Apply();
        }

        public string getGateAdress()
        {
            // Jeżeli jestem podczas debugowania i nie mam nic ustawionego to wtedy w getGateAdress  zwróć zmienną KlasaZAdresemIPDlaDebuggera
            string setting = pref.GetString("SERVER_ADDRESS", string.Empty).Trim();
            // The debugger address is used only when a debugger is attached and nothing is stored;
            // a non-empty stored address is returned as is.
            if (System.Diagnostics.Debugger.IsAttached == true && setting.Length == 0) 
            {
                return KlasaZAdresemIPDlaDebuggera.Adres;
            }

            return setting;
        }

        public string getApiKey() 
        { 
            // With a debugger attached, a fixed key is returned and the stored KEY_API is not
            // read.
            if (System.Diagnostics.Debugger.IsAttached == true) { return "AAAA-BBBB-CCCC"; }
            return pref.GetString("KEY_API", "");
        }

        public void setApiKey(string apiKey)
        {
            editor.PutString("KEY_API", apiKey);
            editor.Apply();
        }

        public void setWersja(string wersja)
        {
            editor.PutString("WERSJA", wersja);
            editor.Apply();
        }

        /// <summary>
        /// Falls back to a fixed version string when none was saved.
        /// </summary>
        public string getWersja() { return pref.GetString("WERSJA", "35.187"); }
    }
}
