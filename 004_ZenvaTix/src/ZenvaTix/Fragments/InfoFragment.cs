/*
 * Shows the text of the zmiany.txt asset in a dialog, either in full or cut at a version heading.
 * When Wszystko is false, the version stored through SharedPrefsManager is read and turned into
 * the heading "Wersja " plus that value. Only the text above the first match of that heading is
 * shown. OK stores WersjaNumer.Wersja as the new version and closes the dialog, so the next
 * trimmed opening cuts at that newer heading. Each step catches and logs its own exceptions and
 * falls back to the full text or a placeholder.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using TelraLia;
using Android.Content;

namespace ZenvaTix.Fragments
{
	public class InfoFragment : DialogFragment
    {
        SharedPrefsManager sm = null;
        TextView tvInfo;
        Button btnOk;

        /// <summary>
        /// Read only in OnCreateView, so it must be set before the dialog is shown; true shows the
        /// whole file and skips the version lookup.
        /// </summary>
        public bool Wszystko { get; set; } = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment, container, false);
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateView");
                // If inflation fails, the returned view is null and none of the setup below runs.
                return view;
            }

            try
            {
                tvInfo = view.FindViewById<TextView>(Resource.Id.tvInfo);
                btnOk = view.FindViewById<Button>(Resource.Id.btnOk);

                if (btnOk != null)
                {
                    btnOk.Click += Button_Click;
                }

                if (Activity != null)
                {
                    try
                    {
                        // sm stays null when there is no Activity or construction throws; the text
                        // is then not cut and OK saves no version.
                        sm = new SharedPrefsManager(Activity.ApplicationContext);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "OnCreateView");
                        sm = null;
                    }
                }

                string tekst = WczytajPlikZmian();

                if (tvInfo != null)
                {
                    if (Wszystko)
                    {
                        tvInfo.Text = tekst;
                    }
                    else
                    {
                        // bezpieczne pobranie wersji
                        string wersja = string.Empty;
                        if (sm != null)
                        {
                            try
                            {
                                wersja = sm.getWersja();
                            }
                            catch (Exception ex)
                            {
                                Logging.Error(this, ex, "OnCreateView");
                                wersja = string.Empty;
                            }
                        }

                        // Example: the stored version is "2.1" and the text has "Wersja 2.2"
                        // before "Wersja 2.1". IndexOf finds the second heading, and only the 2.2
                        // part is shown. An empty stored version yields the heading "Wersja ",
                        // which matches the first heading of that kind.
                        string naglowek = "Wersja " + wersja;
                        int indeksWersji = -1;
                        try
                        {
                            indeksWersji = (tekst != null) ? tekst.IndexOf(naglowek, StringComparison.Ordinal) : -1;
                        }
                        catch (Exception ex)
                        {
                            Logging.Error(this, ex, "OnCreateView");
                            indeksWersji = -1;
                        }

                        // Zero means the heading is at the very start, so nothing lies above it;
                        // that case and -1 (not found) both show the full text instead of an empty
                        // view.
                        if (indeksWersji > 0)
                        {
                            try
                            {
                                tvInfo.Text = tekst.Substring(0, indeksWersji);
                            }
                            catch (Exception ex)
                            {
                                Logging.Error(this, ex, "OnCreateView");
                                tvInfo.Text = tekst;
                            }
                        }
                        else
                        {
                            tvInfo.Text = tekst;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnCreateView");
            }

            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                if (btnOk != null)
                {
                    // Pairs with the subscription in OnCreateView, so the destroyed button no
                    // longer holds a reference to this fragment through its handler.
                    btnOk.Click -= Button_Click;
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnDestroyView");
            }

            base.OnDestroyView();
        }

        void Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (sm != null)
                {
                    try
                    {
                        // Saving the current version here is what moves the cut point used by
                        // later non-Wszystko openings.
                        sm.setWersja(WersjaNumer.Wersja);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(this, ex, "Button_Click");
                    }
                }

                try
                {
                    this.Dismiss();
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, "Button_Click");
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Button_Click");
            }
        }

        /// <summary>
        /// Never returns null or empty: a missing asset, a read error, no Activity or an empty file
        /// all end in the placeholder text.
        /// </summary>
        private string WczytajPlikZmian()
        {
            string tekst = string.Empty;
            try
            {
                // Activity is null while the fragment is detached, and the assets cannot be
                // reached without it.
                if (Activity == null)
                    return string.Empty;

                using (var stream = Activity.Assets.Open("zmiany.txt"))
                {
                    if (stream != null)
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            try
                            {
                                tekst = reader.ReadToEnd();
                            }
                            catch (Exception ex)
                            {
                                Logging.Error(this, ex, "WczytajPlikZmian");
                                tekst = string.Empty;
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                Logging.Error(this, ex, "WczytajPlikZmian");
                tekst = string.Empty;
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "WczytajPlikZmian");
                tekst = string.Empty;
            }

            if (string.IsNullOrEmpty(tekst))
            {
                tekst = "Brak informacji o zmianach.";
            }

            return tekst;
        }
    }
}
