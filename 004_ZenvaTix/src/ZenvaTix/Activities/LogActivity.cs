/*
 * Reads the whole current log file into a scrollable text view when the screen is created. If
 * reading fails, the error message is shown instead.
 */
using System;
using System.IO;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace ZenvaTix
{
    /// <summary>
    /// Podgląd dziennika aplikacji (plik Logging.CurrentLogFilePath).
    /// </summary>
    [Activity(Label = "Log")]
    public class LogActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The text stays empty when no log file path is set or the file is missing.
            string tekst = string.Empty;
            try
            {
                string plik = Logging.CurrentLogFilePath;
                if (!string.IsNullOrEmpty(plik) && File.Exists(plik))
                {
                    // FileShare.ReadWrite lets the file be opened while the logger still holds it
                    // open for writing.
                    using (var fs = new FileStream(plik, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var sr = new StreamReader(fs))
                    {
                        tekst = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                tekst = ex.Message;
            }

            var scroll = new ScrollView(this);
            var tvLog = new TextView(this) { Text = tekst };
            scroll.AddView(tvLog);
            SetContentView(scroll);
        }
    }
}
