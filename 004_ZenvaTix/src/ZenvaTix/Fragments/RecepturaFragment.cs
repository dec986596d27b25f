/*
 * A dialog that lists the Listareceptury entries in a single column through RecepturaAdapter, with
 * an OK button that only closes it. The list must be assigned before the view is created, because
 * it is read only in OnCreateView, and a null list is shown as empty. OnDestroyView detaches the
 * click handler and the adapter and drops the view references.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.Adapters;
using System.Collections.Generic;

namespace ZenvaTix.Fragments
{
	public class RecepturaFragment : DialogFragment
    {
        public InfoORecepturze Dane { get; set; }
        public List<OpisDoKuchni> Listareceptury { get; set; } = new List<OpisDoKuchni>();

        private Button _btnOk;
        private RecyclerView _lista;
        private RecepturaAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_recepturadialog, container, false);

            _btnOk = view.FindViewById<Button>(Resource.Id.btnOK);
            _lista = view.FindViewById<RecyclerView>(Resource.Id.listaReceptury);

            if (_btnOk != null)
            {
                _btnOk.Text = Napisy.Singleton.Get("ok");
                _btnOk.Click += BtnOk_Click;
            }

            if (_lista != null)
            {
                // A GridLayoutManager with span count 1 lays the entries out as a single column.
                _lista.SetLayoutManager(new GridLayoutManager(_lista.Context, 1));
                _lista.HasFixedSize = true;

                // A null list is swapped for an empty one, so the adapter always receives a list.
                var data = Listareceptury ?? new List<OpisDoKuchni>();
                _adapter = new RecepturaAdapter(data);
                _lista.SetAdapter(_adapter);
            }

            return view;
        }

        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            Dismiss();
        }

        public override void OnDestroyView()
        {
            // The base call runs first, then the handler and adapter are detached, so nothing here
            // keeps the destroyed views alive.
            base.OnDestroyView();

            if (_btnOk != null) _btnOk.Click -= BtnOk_Click;

            if (_lista != null)
            {
                try { _lista.SetAdapter(null); } catch { }
            }

            _adapter = null;
            _lista = null;
            _btnOk = null;
        }
    }
}
