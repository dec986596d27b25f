/*
 * A RecyclerView adapter that lists operators by full name and highlights the one whose OPR_ID
 * equals OpridWybrany. The list is set in the constructor or by ZmienDane, and each holder's row
 * click is forwarded through OnClick to ItemClick subscribers with the row's position.
 * OnBindViewHolder fills the name and calls UstawZaznaczenie, which switches the row between a
 * fixed highlight colour and the background the holder captured when it was created.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix;
using System.Collections.Generic;

/// <summary>
/// Operatorzy (kelnerzy), którym można przekazać rachunek; zaznaczony to OpridWybrany.
/// </summary>
public class OperatorAdapter : RecyclerView.Adapter
{
    public event EventHandler<OperatorClickEventArgs> ItemClick;

    /// <summary>
    /// Never null after the constructor or ZmienDane, because a null argument becomes an empty
    /// list, so ItemCount is 0 rather than throwing.
    /// </summary>
    private List<Operator> lista;

    /// <summary>
    /// Setting this does not redraw anything; rows show the new selection only after they are
    /// rebound, for example after ZmienDane.
    /// </summary>
    public int OpridWybrany { get; set; }

    public OperatorAdapter(List<Operator> dane)
    {
        lista = dane ?? new List<Operator>();
    }

    public void ZmienDane(List<Operator> dane)
    {
        lista = dane ?? new List<Operator>();
        // Rebinds every visible row, so the new list and the current OpridWybrany both appear.
        NotifyDataSetChanged();
    }

    public override int ItemCount => lista.Count;

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_operator, parent, false);
        // Long clicks get an empty action, so only plain clicks reach ItemClick.
        return new OperatorViewHolder(itemView, OnClick, args => { });
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
    {
        try
        {
            var holder = viewHolder as OperatorViewHolder;
            var oper = lista[position];
            holder.tvNazwa.Text = oper.OPR_Imie + " " + oper.OPR_Nazwisko;
            // Holders are recycled, so the false case matters too: it clears a highlight left over
            // from the row previously bound to this holder.
            holder.UstawZaznaczenie(oper.OPR_ID == OpridWybrany);
        }
        catch (Exception exc)
        {
            Logging.Error<OperatorAdapter>(this, exc, nameof(OnBindViewHolder));
        }
    }

    /// <summary>
    /// The null-conditional call means a click with no subscribers does nothing instead of
    /// throwing.
    /// </summary>
    void OnClick(OperatorClickEventArgs args) => ItemClick?.Invoke(this, args);
}

public class OperatorViewHolder : RecyclerView.ViewHolder
{
    public TextView tvDataWaznosciKarty { get; set; }
    public TextView tvNazwa { get; set; }

    public OperatorViewHolder(View itemView,
                              Action<OperatorClickEventArgs> clickListener,
                              Action<OperatorClickEventArgs> longClickListener) : base(itemView)
    {
        try
        {
            // Captured before any highlight is applied, so deselecting can restore the layout's
            // own background drawable.
            _defaultBackground = ItemView.Background;
            tvDataWaznosciKarty = itemView.FindViewById<TextView>(Resource.Id.tvDataWaznosciKarty);
            tvNazwa = itemView.FindViewById<TextView>(Resource.Id.tvNazwa);
            if (tvDataWaznosciKarty != null)
            {
                tvDataWaznosciKarty.Visibility = ViewStates.Gone;
            }

            // When Stale.CzySlepy is set, both text views are passed to
            // DlaSlepego.Singleton.Ustaw, and any exception there is swallowed so the holder is
            // still built.
            if (Stale.CzySlepy)
            {
                try
                {
                    DlaSlepego.Singleton.Ustaw(tvNazwa);
                    DlaSlepego.Singleton.Ustaw(tvDataWaznosciKarty);
                }
                catch (Exception)
                {
                }
            }

            itemView.Click += (sender, e) =>
            {
                try
                {
                    // AdapterPosition is NoPosition when the holder's item has been removed or is
                    // awaiting layout; such clicks are dropped.
                    int position = AdapterPosition;

                    if (position != RecyclerView.NoPosition)
                    {
                        clickListener(new OperatorClickEventArgs { View = itemView, Position = position });
                    }
                }
                catch (Exception exc)
                {
                    Logging.Error<OperatorViewHolder>(this, exc, "Click");
                }

            };

            itemView.LongClick += (sender, e) =>
            {
                try
                {
                    int position = AdapterPosition;

                    if (position != RecyclerView.NoPosition)
                    {
                        longClickListener(new OperatorClickEventArgs { View = itemView, Position = position });
                    }
                }
                catch (Exception)
                {
                }
            };
        }
        catch (Exception exc)
        {
            Logging.Error<OperatorViewHolder>(this, exc, ".ctor");
        }
    }

    private Drawable _defaultBackground;

    public bool IsSelected { get; private set; }

    public void UstawZaznaczenie(bool zaznaczony)
    {
        try
        {
            IsSelected = zaznaczony;
            // IsSelected is updated even when there is no view to repaint.
            if (ItemView == null) return;

            if (zaznaczony)
            {
                ItemView.SetBackgroundColor(Android.Graphics.Color.Rgb(200, 230, 255));
            }
            else
            {
                // Falls back to transparent if the inflated row had no background to restore.
                if (_defaultBackground != null)
                    ItemView.Background = _defaultBackground;
                else
                    ItemView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }
        }
        catch (Exception exc)
        {
            Logging.Error<OperatorViewHolder>(this, exc, nameof(UstawZaznaczenie));
        }
    }
}
