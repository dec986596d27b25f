using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Pokazuje informację (progress label) - miejsce wyświetlenia pojedynczego statusu.
    /// </summary>
    public class ProgressFragment : DialogFragment
    {
        /// <summary>
        /// Last requested text. It is kept even when no view exists, so text set before
        /// OnCreateView is shown once the view is inflated.
        /// </summary>
        string _opisLinii = string.Empty;
        private TextView _tvOpis;

        /// <summary>
        /// Opis wyświetlany na ekranie progress-u.
        /// Przy wywołaniu z wątku pobocznego tekst jest ustawiany na głównym wątku.
        /// </summary>
        public string opisLinii
        {
            get { return _opisLinii; }
            set
            {
                // Stored before the view check, so OnCreateView still picks up text set while the
                // view is missing or destroyed.
                _opisLinii = value;
                try
                {
                    // Jeśli element istnieje, ustaw tekst; jeśli nie, opis zostanie użyty przy OnCreateView
                    if (_tvOpis != null)
                    {
                        // bezpieczne ustawianie na głównym wątku
                        if (Looper.MyLooper() == Looper.MainLooper)
                        {
                            _tvOpis.Text = value;
                        }
                        else if (Activity != null)
                        {
                            // A TextView may only be touched on the UI thread. If Activity is null
                            // (fragment detached), the text is stored but not shown.
                            Activity.RunOnUiThread(() =>
                            {
                                try { _tvOpis.Text = value; }
                                catch (Exception ex) { Logging.Error(this, ex, nameof(opisLinii)); }
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, nameof(opisLinii));
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            try
            {
                // Back press and outside touches do not dismiss the dialog; only Close or
                // DismissSafe do.
                Cancelable = false;

                // The same instance survives configuration changes, so callers holding the
                // reference from ShowSafe can keep updating and closing it.
                RetainInstance = true;
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, nameof(OnCreate));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                view = inflater.Inflate(Resource.Layout.fragment_progress, container, false);

                _tvOpis = view.FindViewById<TextView>(Resource.Id.tv_message);
                if (_tvOpis != null)
                {
                    try
                    {
                        // jeśli ktoś ustawił opis przed wyświetleniem, użyj go; w przeciwnym razie bierz domyślny napis z Napisy
                        var tekst = !string.IsNullOrEmpty(_opisLinii) ? _opisLinii : Napisy.Singleton.Get("please_wait");
                        // Fallback when Napisy has no entry for the key or returns an empty
                        // string.
                        if (string.IsNullOrEmpty(tekst)) tekst = "Please wait...";
                        _tvOpis.Text = tekst;
                    }
                    catch (Exception ex) { Logging.Error(this, ex); }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex);
            }
            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                // ważne: zabezpieczenie RetainInstance - nie przeniesie komunikatu "dismiss" na nowo utworzony dialog
                if (Dialog != null && RetainInstance)
                {
                    // Without clearing the dismiss message, destroying the dialog's view on
                    // rotation would dismiss the retained fragment as well.
                    Dialog.SetDismissMessage(null);
                }

                // Drops the view reference so the opisLinii setter stops writing to a destroyed
                // view; the text itself stays stored.
                _tvOpis = null;
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, nameof(OnDestroyView));
            }
            base.OnDestroyView();
        }

        /// <summary>
        /// Ustaw opis np. etapu procesu na ekranie.
        /// Jeśli nie ma takiego etapu - zostanie użyta aktualna wartość z `opisLinii`.
        /// </summary>
        public void UstawOpis(string tekst)
        {
            try
            {
                // Null or empty input leaves the current text unchanged.
                if (!string.IsNullOrEmpty(tekst))
                    opisLinii = tekst;
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, nameof(UstawOpis));
            }
        }

        /// <summary>
        /// Zamyka progress na głównym wątku.
        /// </summary>
        public void Close()
        {
            try
            {
                // Zapewnij zamknięcie zawsze na głównym wątku
                Action closeAction = () =>
                {
                    try
                    {
                        // jeśli fragment jest już dodany do FragmentManager - używaj bezstanowego API
                        if (IsAdded)
                        {
                            // Does not throw when the activity state is already saved, so closing
                            // after onSaveInstanceState does not crash.
                            DismissAllowingStateLoss();
                        }
                        else
                        {
                            // fallback
                            Dismiss();
                        }
                    }
                    catch (Exception ex) { Logging.Error(this, ex, nameof(Close)); }
                };

                // When called off the UI thread with no Activity attached, nothing is closed.
                if (Looper.MyLooper() == Looper.MainLooper)
                {
                    closeAction();
                }
                else if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        try { closeAction(); }
                        catch (Exception ex) { Logging.Error(this, ex, nameof(Close)); }
                    });
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, nameof(Close));
            }
        }

        /// <summary>
        /// Bezpieczne zamknięcie fragmentu o danym tagu (jeśli istnieje).
        /// </summary>
        public static void DismissSafe(FragmentManager fm, string tag)
        {
            try
            {
                if (fm == null) return;

                var fragment = fm.FindFragmentByTag(tag);
                if (fragment is ProgressFragment pf)
                {
                    pf.Close();
                }
            }
            catch (Exception)
            {
                // celowo nie logujemy, może nie istnieć
            }
        }

        /// <summary>
        /// Pokazuje progress lub aktualizuje istniejący o podanym tagu.
        /// Tekst okna to `opcjonalnyOpis` albo `Napisy.Get("please_wait")` gdy brak.
        /// </summary>
        public static ProgressFragment ShowSafe(FragmentManager fm, string tag, string opcjonalnyOpis = null)
        {
            try
            {
                if (string.IsNullOrEmpty(opcjonalnyOpis))
                    opcjonalnyOpis = Napisy.Singleton.Get("please_wait");

                // The default text is resolved first, but with no FragmentManager nothing is shown
                // and callers get null.
                if (fm == null) return null;

                var fragment = fm.FindFragmentByTag(tag);
                // A fragment already registered under the tag is reused, so repeated calls keep
                // one dialog and only update its text.
                if (fragment is ProgressFragment progress)
                {
                    progress.UstawOpis(opcjonalnyOpis);
                    return progress;
                }
                else
                {
                    var nowy = new ProgressFragment();
                    // Set before Show so OnCreateView reads it when the view is inflated.
                    nowy.opisLinii = opcjonalnyOpis;
                    nowy.Show(fm, tag);
                    return nowy;
                }
            }
            catch (Exception)
            {
                // Any failure also yields null, so callers must handle a null result.
                return null;
            }
        }
    }
}
