/*
 * Shows a searchable two-column grid of operators so that the bill identified by DSRID can be
 * reassigned to another operator. OnCreate copies Stale.Operators into ZrodloDanychBaza.
 * ZrodloDanych holds the shown subset, with the logged-in Stale.Operator removed. Typing in the
 * search box rebuilds ZrodloDanych from the base list and hands it to the adapter, and tapping a
 * row stores its OPR_ID in OPRIDWybrany. The choose button only dismisses; OnDismiss then reports
 * DSRID and the selected id through Skonczylem, with 0 when nothing was picked.
 */
using AndroidX.RecyclerView.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System.Collections.Generic;
using Android;
using ZenvaTix;
using System;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Views.InputMethods;
using Java.Lang;
using Exception = System.Exception;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Payload of Skonczylem: the bill's DSRID and the chosen operator's OPRID, where 0 means no
    /// operator was picked.
    /// </summary>
    public class WybranyOperatorEventArgs : EventArgs
    {
        public int OPRID { get; set; }
        public long DSRID { get; set; }
    }

    /// <summary>
    /// Fragment z listą operatorów - służy do przepisania rachunku między operatorami
    /// </summary>
    public class OperatorFragment : DialogFragment
    {
        /// <summary>
        /// Backing field. 0 means no choice, and OnCreateView resets it to 0 each time the view is
        /// built.
        /// </summary>
        private int m_OPRIDWybrany = 0;
        /// <summary>
        /// Id operatora do przepisania rachunku
        /// </summary>
        public int OPRIDWybrany
        {
            get
            {
                return m_OPRIDWybrany;
            }
            set
            {
                // The new value is also pushed to the adapter so it knows the current choice. When
                // no adapter exists yet, only the field changes.
                m_OPRIDWybrany = value;
                if (adapter != null)
                {
                    try
                    {
                        adapter.OpridWybrany = m_OPRIDWybrany;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<OperatorFragment>(this, ex, "OPRIDWybrany");
                    }
                }
            }
        }

        /// <summary>
        /// Zdarzenie informujące o wybraniu operatora do przepisania rachunku
        /// </summary>
        public event EventHandler<WybranyOperatorEventArgs> Skonczylem;
        /// <summary>
        /// DSR_ID rachunku do przepisania
        /// </summary>
        public long DSRID;

        private RecyclerView rvOperator;
        private OperatorAdapter adapter;

        /// <summary>
        /// ZrodloDanych is the list currently shown and indexed by Adapter_ItemClick.
        /// ZrodloDanychBaza keeps every operator loaded in OnCreate, and every filter starts from
        /// it.
        /// </summary>
        public List<TelraLia.Operator> ZrodloDanych = new List<TelraLia.Operator>();
        public List<TelraLia.Operator> ZrodloDanychBaza = new List<TelraLia.Operator>();
        /// <summary>
        /// Opis linii (stolik) przepisywanego rachunku
        /// </summary>
        public string? opisLinii;

        private EditText editText;
        private Button bWybierz;
        /// <summary>
        /// Used to hide the soft keyboard on Enter. It stays null if the service cannot be
        /// obtained.
        /// </summary>
        private InputMethodManager imm;

        public OperatorFragment()
        {
        }

        /// <summary>
        /// Runs for every dismissal, whether from the choose button or otherwise. Subscribers
        /// therefore receive OPRID 0 when the dialog is closed without tapping a row.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            try
            {
                base.OnDismiss(dialog);
                try
                {
                    if (this.Skonczylem != null)
                    {
                        WybranyOperatorEventArgs args = new WybranyOperatorEventArgs();
                        args.DSRID = DSRID;
                        args.OPRID = this.OPRIDWybrany;
                        this.Skonczylem(this, args);
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<OperatorFragment>(this, ex, "OnDismiss");
                }
            }
            catch (Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "OnDismiss");
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // If Stale.Operators or its values are null, the base list stays empty and the
                // dialog offers no operators.
                if (Stale.Operators != null && Stale.Operators.Values != null)
                {
                    ZrodloDanychBaza.AddRange(Stale.Operators.Values);
                }

            }
            catch (Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "OnCreate");
            }

            try
            {
                // ZrodloDanych starts as a copy of the whole base list, so before anything is
                // typed every loaded operator is a candidate.
                ZrodloDanych.Clear();
                ZrodloDanych.AddRange(ZrodloDanychBaza);
            }
            catch (Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "OnCreate");
            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Reset so that a newly built view starts with no selection, and OnDismiss reports 0
            // unless a row is tapped.
            this.OPRIDWybrany = 0;
            View view = null;

            try
            {
                view = inflater.Inflate(Resource.Layout.@operator, container, false);

                try
                {
                    // If the service lookup fails, imm is null and EditText_KeyPress then consumes
                    // Enter without hiding the keyboard.
                    this.imm = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                }
                catch (Exception ex)
                {
                    Logging.Error<OperatorFragment>(this, ex, "OnCreateView");
                    this.imm = null;
                }

                this.rvOperator = view.FindViewById<RecyclerView>(Resource.Id.rvOperator);
                if (this.rvOperator != null)
                {
                    try
                    {
                        // A layout manager that is already present is kept; otherwise a two-column
                        // grid is set.
                        if (rvOperator.GetLayoutManager() == null)
                        {
                            this.rvOperator.SetLayoutManager(new GridLayoutManager(this.rvOperator.Context, 2));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<OperatorFragment>(this, ex, "OnCreateView");
                    }

                }

                try
                {
                    // The logged-in operator is removed from the shown list but not from the base
                    // list. That is why EditText_TextChanged removes it again after each filter.
                    if (Stale.Operator != null)
                    {
                        ZrodloDanych.RemoveAll(X => {
                            try
                            {
                                return X != null && X.OPR_ID == Stale.Operator.OPR_ID;
                            }
                            catch (Exception ex)
                            {
                                return false;
                            }
                        });
                    }

                }
                catch (Exception ex)
                {
                    Logging.Error<OperatorFragment>(this, ex, "OnCreateView");
                }
                
                try
                {
                    // The adapter receives the ZrodloDanych list object itself. The extra
                    // NotifyDataSetChanged only forces a redraw after binding, and a failure there
                    // is ignored.
                    this.adapter = new OperatorAdapter(this.ZrodloDanych);
                    this.adapter.ItemClick += Adapter_ItemClick;

                    if (rvOperator != null)
                    {
                        this.rvOperator.SetAdapter(this.adapter);
                        try
                        {
                            this.rvOperator.GetAdapter().NotifyDataSetChanged();
                        }
                        catch (Exception ex)
                        {
                        }

                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<OperatorFragment>(this, ex, "OnCreateView");
                }

                this.editText = view.FindViewById<EditText>(Resource.Id.OPetEdytuj);
                if (this.editText != null)
                {
                    try
                    {
                        this.editText.TextChanged += EditText_TextChanged;
                        
                        this.editText.KeyPress += EditText_KeyPress;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<OperatorFragment>(this, ex, "OnCreateView");
                    }

                }

                this.bWybierz = view.FindViewById<Button>(Resource.Id.OPWybierz);
                if (this.bWybierz != null)
                {
                    try
                    {
                        // The choose button does not pass the selection itself. It only dismisses,
                        // and OnDismiss reports OPRIDWybrany.
                        this.bWybierz.Visibility = ViewStates.Visible;
                        this.bWybierz.Text = Napisy.Singleton.Get("choose");
                        this.bWybierz.Click += OtworzClick;
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<OperatorFragment>(this, ex, "OnCreateView");
                    }

                }

            }
            catch (Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "OnCreateView");
            }

            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                // Each handler attached in OnCreateView is detached in its own try, so one failure
                // does not skip the others, and base.OnDestroyView always runs at the end.
                if (adapter != null)
                {
                    try
                    {
                        this.adapter.ItemClick -= Adapter_ItemClick;
                    }
                    catch (Exception ex)
                    {
                    }

                }

                if (rvOperator != null)
                {
                    try
                    {
                        this.rvOperator.SetAdapter(null);
                    }
                    catch(Exception ex)
                    {

                    }
                }

                if (this.editText != null)
                {
                    try
                    {
                        this.editText.TextChanged -= EditText_TextChanged;
                        this.editText.KeyPress -= EditText_KeyPress;
                    }
                    catch (Exception ex)
                    {

                    }
                }

                if (this.bWybierz != null)
                {
                    try
                    {
                        this.bWybierz.Click -= OtworzClick;
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            catch(Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "OnDestroyView");
            }
            

            base.OnDestroyView();
        }

        private void EditText_KeyPress(object sender, View.KeyEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Handled is cleared first so ordinary keys still reach the EditText. Only
                    // Enter is consumed, after the soft keyboard is hidden. The key action is not
                    // checked, so both the press and the release of Enter end up here.
                    e.Handled = false;
                    if (e.KeyCode == Keycode.Enter)
                    {
                        if (imm != null)
                        {
                            if (editText != null)
                            {
                                try
                                {
                                    imm.HideSoftInputFromWindow(editText.WindowToken, HideSoftInputFlags.None);
                                }
                                catch (Exception ex)
                                {
                                    Logging.Error<OperatorFragment>(this, ex, "EditText_KeyPress");
                                }

                            }

                        }
                        e.Handled = true;
                    }

                }

            }
            catch (Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "EditText_KeyPress");
            }
        }

        private void EditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string s = string.Empty;
                try
                {
                    // A null Text throws here, and the filter then runs with an empty string.
                    s = e.Text.ToString();
                }
                catch (Exception ex)
                {
                    Logging.Error<OperatorFragment>(this, ex, "EditText_TextChanged");
                    s = string.Empty;
                }

                // Upper-casing both the query and the names with the invariant culture makes the
                // match case-insensitive.
                var upper = s.ToUpperInvariant();

                try
                {
                    // Keeps operators whose first or last name contains the query. An empty query
                    // keeps every operator with a non-empty first or last name, since every string
                    // contains the empty string. For example, typing "ko" becomes "KO" and keeps
                    // an operator whose upper-cased last name contains KO. A new list replaces
                    // ZrodloDanych, and Adapter_ItemClick then indexes that filtered list.
                    this.ZrodloDanych = ZrodloDanychBaza.Where(x => x != null && ((!string.IsNullOrEmpty(x.OPR_Imie) && x.OPR_Imie.ToUpperInvariant().Contains(upper)) || (!string.IsNullOrEmpty(x.OPR_Nazwisko) && x.OPR_Nazwisko.ToUpperInvariant().Contains(upper)))).ToList();

                    // The base list still contains the logged-in operator, so it has to be removed
                    // from every new filter result.
                    if (Stale.Operator != null)
                    {
                        ZrodloDanych.RemoveAll(X => {
                            try
                            {
                                return X != null && X.OPR_ID == Stale.Operator.OPR_ID;
                            }
                            catch (Exception ex)
                            {
                                return false;
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<OperatorFragment>(this, ex, "EditText_TextChanged");
                }



                // A new adapter is created here only if none exists. Otherwise ZmienDane hands the
                // existing adapter the new list, so its positions line up with ZrodloDanych.
                if (this.adapter == null)
                {
                    try
                    {
                        this.adapter = new OperatorAdapter(this.ZrodloDanych);
                        this.adapter.ItemClick += Adapter_ItemClick;

                        if (rvOperator != null)
                        {
                            this.rvOperator.SetAdapter(this.adapter);
                        }

                    }
                    catch (Exception ex)
                    {
                        Logging.Error<OperatorFragment>(this, ex, "EditText_TextChanged");
                    }
                }
                else
                {
                    try
                    {
                        this.adapter.ZmienDane(this.ZrodloDanych);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error<OperatorFragment>(this, ex, "EditText_TextChanged");
                    }
                }



            }
            catch (Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "EditText_TextChanged");
            }


        }

        /// <summary>
        /// Zdarzenie wybrania jednego operatora jako odbiorcy przepisywanego rachunku
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Adapter_ItemClick(object sender, OperatorClickEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                if (ZrodloDanych == null)
                {
                    return;
                }

                // The position is checked against ZrodloDanych, the list last given to the
                // adapter, so an out-of-range position is ignored.
                if (e.Position < 0 || e.Position >= ZrodloDanych.Count)
                {
                    return;
                }

                var oper = ZrodloDanych[e.Position];

                if (oper == null)
                {
                    return;
                }

                // Setting the property also updates the adapter's OpridWybrany. The full refresh
                // below lets the rows redraw for the new choice.
                OPRIDWybrany = oper.OPR_ID;


                try
                {
                    if (rvOperator != null)
                    {
                        if (rvOperator.GetAdapter() != null)
                        {
                            rvOperator.GetAdapter().NotifyDataSetChanged();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logging.Error<OperatorFragment>(this, ex, "Adapter_ItemClick");
                }

            }
            catch (System.Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "Adapter_ItemClick");
            }

        }


        /// <summary>
        /// Wired to the choose button. Dismissing triggers OnDismiss, which raises Skonczylem with
        /// the current choice.
        /// </summary>
        public void OtworzClick(object sender, EventArgs e)
        {
            try
            {
                Dismiss();
            }
            catch (Exception ex)
            {
                Logging.Error<OperatorFragment>(this, ex, "OtworzClick");
            }

        }
    }
}
