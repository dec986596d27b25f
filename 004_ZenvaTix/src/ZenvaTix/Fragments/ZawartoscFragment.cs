/*
 * Shows a dialog that lists the caller-supplied Ceny as a two-column grid and reports the chosen
 * CEL. The title comes from opisLinii, and an empty list still opens the dialog but shows a short
 * snackbar message. Tapping an item closes the dialog and then raises WybranoCene, and the cancel
 * button only closes it. When Stale.CzySlepy is set, the cancel button and title are passed to
 * DlaSlepego.Singleton.Ustaw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Snackbar;
using TelraLia;

namespace ZenvaTix.Fragments
{
    public class ZawartoscFragment : DialogFragment
    {
        /// <summary>
        /// Must be set before the view is created, and OnItemClick indexes into this property, so
        /// it must keep the same order as the list given to the adapter.
        /// </summary>
        public List<CEL> Ceny { get; set; } = new List<CEL>();
        public decimal ilosc = 1M;
        public string? opisLinii;

        // Event fired when a cena (CEL) is chosen
        public event EventHandler? WybranoCene;

        // UI
        private RecyclerView? _rvButtons;
        private ZawartoscAdapter? _adapter;
        private TextView? _tvTitle;
        private Button? _btnCancel;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.content_lista_fragment, container, attachToRoot: false);

            // Bind views from layout
            _tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            _rvButtons = view.FindViewById<RecyclerView>(Resource.Id.rvButtons);
            _btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);

            // A null or whitespace-only opisLinii shows an empty title.
            if (_tvTitle != null)
                _tvTitle.Text = string.IsNullOrWhiteSpace(opisLinii) ? string.Empty : opisLinii;

            // Cancel button wired
            if (_btnCancel != null)
            {
                _btnCancel.Text = Napisy.Singleton.Get("cancel"); 

                _btnCancel.SetBackgroundColor(Android.Graphics.Color.ParseColor("#ef4444"));
                _btnCancel.Visibility = ViewStates.Visible;
                _btnCancel.Click += OnCancelClick;
            }

            if (_rvButtons != null)
            {
                // Determine columns for grid layout (2 columns default)
                int columns = 2;

                _rvButtons.SetLayoutManager(new GridLayoutManager(_rvButtons.Context, columns));
                // A null Ceny becomes an empty list, which leads to the snackbar below.
                var items = Ceny ?? new List<CEL>();
                _adapter = new ZawartoscAdapter(items);
                _adapter.ItemClick += OnItemClick;
                _rvButtons.SetAdapter(_adapter);

                if( items.Count == 0 )
                {
                    Snackbar.Make(view, Napisy.Singleton.Get( "no_prices" ), Snackbar.LengthShort).Show();
                }
            }

            // The cancel button is passed by ref, so Ustaw may replace the reference stored in
            // _btnCancel.
            if(Stale.CzySlepy)
            {
                if (_btnCancel != null) DlaSlepego.Singleton.Ustaw(ref _btnCancel);
                if (_tvTitle != null) DlaSlepego.Singleton.Ustaw(_tvTitle);
            }

            return view;
        }

        public override void OnDestroyView()
        {
            // Unhooking the handlers stops the button and adapter from calling into this fragment
            // after its view is gone.
            base.OnDestroyView();
            // clean up listeners
            try
            {
                if (_btnCancel != null)
                    _btnCancel.Click -= OnCancelClick;

                if (_adapter != null)
                    _adapter.ItemClick -= OnItemClick;
            }
            catch { /* ignore */ }
        }

        private void OnCancelClick(object? sender, EventArgs e)
        {
            Dismiss();
        }

        private void OnItemClick(object? sender, ZawartoscClickEventArgs e)
        {
            var items = Ceny ?? new List<CEL>();
            // A stale or out-of-range position is ignored and the dialog stays open.
            if (e.Position < 0 || e.Position >= items.Count)
                return;

            var chosen = items[e.Position];

            // close dialog first, then notify parent
            Dismiss();
            // The chosen CEL is sent as the sender rather than the fragment, so handlers must cast
            // sender to CEL.
            WybranoCene?.Invoke(chosen, EventArgs.Empty);
        }
    }
}
