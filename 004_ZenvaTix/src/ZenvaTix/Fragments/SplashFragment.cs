using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Prosty splash-fragment, dziedziczy po AndroidX.Fragment.App.DialogFragment.
    /// Zapewnia:
    /// - message: string z tekstem na ekranie (argument lub ustawiany później),
    /// - cancelable (ustawiane w momencie utworzenia),
    /// - metody pomocnicze do wstawienia w FragmentManager.
    /// Wymaga layoutu fragment_splash.
    /// </summary>
    public sealed class SplashFragment : DialogFragment
    {
        /// <summary>
        /// A fixed tag lets ShowOnce and Hide find the single splash in a FragmentManager.
        /// </summary>
        public const string Tag = "SplashFragment";

        const string ArgMessage = "arg_message";

        /// <summary>
        /// Aktualny tekst pokazywany na ekranie.
        /// </summary>
        public string Message => Arguments?.GetString(ArgMessage) ?? string.Empty;

        /// <summary>
        /// Bezpieczny konstruktor z ustawieniem argumentów.
        /// Użyj tej metody zamiast bezpośredniego `new` + `Show`.
        /// </summary>
        public static SplashFragment NewInstance(string message, bool cancelable = false)
        {
            var f = new SplashFragment();
            var args = new Bundle();
            args.PutString(ArgMessage, message ?? string.Empty);
            f.Arguments = args;
            // Cancelable false, the default, means back press and outside taps do not close the
            // splash.
            f.Cancelable = cancelable;
            return f;
        }

        /// <summary>
        /// Pokazuje splash, jeśli nie jest już pokazany. Zwraca instancję.
        /// Jeśli istnieje fragment o tak samo tagu, nie tworzy nowego.
        /// </summary>
        public SplashFragment ShowOnce(FragmentManager fm, string message, bool cancelable = false)
        {
            var existing = fm.FindFragmentByTag(Tag) as SplashFragment;
            // The existing fragment is returned unchanged and keeps its old text; use SetMessage
            // to update it.
            if (existing != null) return existing;

            var frag = NewInstance(message, cancelable);
            frag.Show(fm, Tag);
            return frag;
        }

        /// <summary>
        /// Dismisses istniejący splash, także jeszcze niewidoczny.
        /// </summary>
        public void Hide(FragmentManager fm)
        {
            var existing = fm.FindFragmentByTag(Tag) as SplashFragment;
            if (existing != null)
            {
                // Allowing state loss lets Hide run after the activity saved its state, where a
                // plain Dismiss would throw.
                existing.DismissAllowingStateLoss();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // pełnoekranowy dialog bez ramki
            SetStyle(DialogFragment.StyleNormal, 16973834); // 16973834 = android.R.style.Theme_Black_NoTitleBar_Fullscreen
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // oczekuje layoutu fragment_splash z polem o id tv_message
            var view = inflater.Inflate(Resource.Layout.fragment_splash, container, false);
            var tv = view.FindViewById<TextView>(Resource.Id.tv_message);
            if (tv != null) tv.Text = Message;
            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            var d = Dialog;
            if (d?.Window != null)
            {
                // The dialog window exists by OnStart. Stretching it here makes the splash cover
                // the screen instead of wrapping its content.
                d.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            }
        }

        /// <summary>
        /// Aktualizacja tekstu bez ponownego tworzenia fragmentu.
        /// </summary>
        public void SetMessage(string newMessage)
        {
            var b = Arguments ?? new Bundle();
            b.PutString(ArgMessage, newMessage ?? string.Empty);
            // The existing bundle is changed in place. Arguments are assigned only when none
            // exist, since AndroidX rejects setting them once state is saved.
            if (Arguments == null) Arguments = b;

            // UI update, jeśli już utworzony
            var tv = View?.FindViewById<TextView>(Resource.Id.tv_message);
            if (tv != null) tv.Text = Message;
        }
    }
}
