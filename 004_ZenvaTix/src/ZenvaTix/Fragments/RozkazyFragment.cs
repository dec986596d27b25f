/*
 * Shows a dialog that fetches the Rozkaz list for dsrId through RestApi when its view is created
 * and lists the items in a vertical RecyclerView. Tapping an item calls RestApi.UsunRozkaz with
 * that item's POB_ID and clears Stale.Rachunek when the call returns true. After any tap, the
 * dialog raises Dismissed and closes, while the cancel button only closes it. A
 * CancellationTokenSource ties the background load to the view's lifetime, so dsrId and opisLinii
 * must be set before the view is created.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelraLia;

namespace ZenvaTix.Fragments
{
    public class RozkazyFragment : DialogFragment
    {
        private RecyclerView? _rvButtons;
        private TextView? _tvLinijka;
        private Button? _btnCancel;
        private RozkazAdapter? _adapter;
        /// <summary>
        /// Belongs to the current view: it is replaced in OnCreateView and cancelled and disposed
        /// in OnDestroyView.
        /// </summary>
        private CancellationTokenSource? _cts;
        /// <summary>
        /// Item clicks index into this list, and it is the same list handed to the adapter, so
        /// positions line up.
        /// </summary>
        private List<Rozkaz> _rozkazy = new();

        public long dsrId { get; set; }
        public string opisLinii { get; set; } = string.Empty;
        /// <summary>
        /// Raised only after an item tap, whether or not the index was valid; the cancel button
        /// closes without raising it.
        /// </summary>
        public event DialogEventHandler? Dismissed;

        public override View? OnCreateView(LayoutInflater inflater,
                                    ViewGroup? container,
                                    Bundle? savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.content_lista_fragment, container, attachToRoot: false);

            _tvLinijka = view.FindViewById<TextView>(Resource.Id.tvTitle);
            if (_tvLinijka != null)
            {
                _tvLinijka.Text = opisLinii ?? string.Empty;
            }

            _btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
            if (_btnCancel != null)
            {
                _btnCancel.Text = Napisy.Singleton.Get( "cancel" );
                _btnCancel.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ef4444"));
                _btnCancel.Visibility = ViewStates.Visible;
                _btnCancel.Click += BtnCancel_Click;
            }

            _rvButtons = view.FindViewById<RecyclerView>(Resource.Id.rvButtons);
            if (_rvButtons != null)
            {
                _rvButtons.SetLayoutManager(new LinearLayoutManager(_rvButtons.Context));
                _rvButtons.HasFixedSize = true;
            }

            // Cancelling an earlier load stops it after its await, so it cannot attach an adapter
            // to a newer view.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            // Started without awaiting, because LoadRozkazyAsync catches its own exceptions.
            _ = LoadRozkazyAsync(_cts.Token);

            return view;
        }

        private async Task LoadRozkazyAsync(CancellationToken token)
        {
            try
            {
                // With an id of zero or less, no request is made and the list stays empty with no
                // adapter set.
                if (dsrId <= 0)
                {
                    return;
                }

                var rozkazy = await RestApi.Rozkazy(dsrId);

                // Checked only after the await, because OnDestroyView may have cancelled the token
                // while the request was running.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                _rozkazy = rozkazy ?? new List<TelraLia.Rozkaz>();

                // _rvButtons is nulled in OnDestroyView, so a late result is dropped here instead
                // of touching a dead view.
                if (!IsAdded || _rvButtons == null)
                {
                    return;
                }

                // Unhooking the previous adapter keeps it from calling back into this fragment
                // once it is replaced.
                if (_adapter != null)
                {
                    try { _adapter.ItemClick -= Adapter_ItemClick; }
                    catch { /* ignore */ }
                }

                _adapter = new RozkazAdapter(_rozkazy);
                _adapter.ItemClick += Adapter_ItemClick;
                _rvButtons.SetAdapter(_adapter);
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// An async void event handler must catch its own failures, because an exception escaping
        /// it could not be caught by the caller.
        /// </summary>
        private async void Adapter_ItemClick(object? sender, RozkazClickEventArgs e)
        {
            // An invalid position closes the dialog without any request.
            if (_rozkazy == null || e.Position < 0 || e.Position >= _rozkazy.Count)
            {
                Dismissed?.Invoke(this, new DialogEventArgs { Text = string.Empty });
                Dismiss();
                return;
            }

            try
            {
                var pob_id = _rozkazy[e.Position].POB_ID;
                var ok = await RestApi.UsunRozkaz(pob_id);
                if (ok)
                {
                    // Cleared only when the call returns true, so a false result or an exception
                    // leaves it as it was.
                    Stale.Rachunek = null;
                }
            }
            catch
            {
                // ignore; the dismissal below will notify caller that operation completed
            }
            finally
            {
                // Running in finally, this notifies the caller and closes the dialog whether the
                // call succeeded, failed or threw.
                Dismissed?.Invoke(this, new DialogEventArgs { Text = string.Empty });
                Dismiss();
            }
        }

        private void BtnCancel_Click(object? sender, System.EventArgs e) => Dismiss();

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            try { _cts?.Cancel(); } catch { }
            try { _cts?.Dispose(); } catch { }
            _cts = null;

            if (_adapter != null)
            {
                try { _adapter.ItemClick -= Adapter_ItemClick; }
                catch { }
            }

            if (_btnCancel != null)
            {
                try { _btnCancel.Click -= BtnCancel_Click; }
                catch { }
            }

            if (_rvButtons != null)
            {
                // Detaching the adapter and nulling the fields below lets the view be freed and
                // makes any late load stop at the IsAdded check.
                try { _rvButtons.SetAdapter(null); }
                catch { }
            }

            _adapter = null;
            _rvButtons = null;
            _btnCancel = null;
            _tvLinijka = null;
        }
    }
}
