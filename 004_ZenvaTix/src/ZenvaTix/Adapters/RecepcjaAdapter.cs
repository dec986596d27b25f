/*
 * Lists Meldunek rows using the item_meldunek layout: name, description and remaining limit
 * formatted as an amount. RecepcjaViewHolder finds the three text views and applies the blind-mode
 * setup when Stale.CzySlepy is set. Taps go through the adapter's OnClick to ItemClick with the
 * current position.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix.Adapters;

/// <summary>
/// Goście zameldowani w pokoju (obciążenie pokoju hotelowego): pokój, gość, pozostały limit.
/// </summary>
public class RecepcjaAdapter : RecyclerView.Adapter
{
    public event EventHandler<RecepcjaAdapterClickEventArgs> ItemClick;

    private readonly List<Meldunek> lista;

    public RecepcjaAdapter(List<Meldunek> dane)
    {
        // The caller's list is kept by reference, not copied, so changes to it show once the
        // adapter is refreshed; null becomes an empty list.
        lista = dane ?? new List<Meldunek>();
    }

    public override int ItemCount => lista.Count;

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_meldunek, parent, false);
        return new RecepcjaViewHolder(itemView, OnClick);
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
    {
        try
        {
            var holder = viewHolder as RecepcjaViewHolder;
            var meldunek = lista[position];
            holder.tvNazwa.Text = meldunek.ZAS_Nazwa;
            holder.tvOpis.Text = meldunek.Opis;
            // PozostalyLimit is shown through PrezentacjaDecimal.PrezentujKwote, not raw ToString.
            holder.tvKwota.Text = PrezentacjaDecimal.PrezentujKwote(meldunek.PozostalyLimit);
        }
        catch (Exception ex)
        {
            Logging.Error(this, ex, "OnBindViewHolder");
        }
    }

    void OnClick(RecepcjaAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);
}

public class RecepcjaViewHolder : RecyclerView.ViewHolder
{
    public TextView tvNazwa { get; set; }
    public TextView tvOpis { get; set; }
    public TextView tvKwota { get; set; }

    public RecepcjaViewHolder(View itemView, Action<RecepcjaAdapterClickEventArgs> clickListener) : base(itemView)
    {
        try
        {
            tvNazwa = itemView.FindViewById<TextView>(Resource.Id.tvNazwa);
            tvOpis = itemView.FindViewById<TextView>(Resource.Id.tvOpis);
            tvKwota = itemView.FindViewById<TextView>(Resource.Id.tvKwota);
            if (Stale.CzySlepy)
            {
                // Blind-mode setup is optional: if it fails, the row still works without it.
                try
                {
                    DlaSlepego.Singleton.Ustaw(tvNazwa);
                    DlaSlepego.Singleton.Ustaw(tvOpis);
                    DlaSlepego.Singleton.Ustaw(tvKwota);
                }
                catch (Exception) { }
            }
            itemView.Click += (sender, e) =>
            {
                try
                {
                    // The position is read at tap time; it is NoPosition while the row is being
                    // removed or not yet laid out, and such taps are ignored.
                    int position = AdapterPosition;
                    if (position != RecyclerView.NoPosition)
                    {
                        clickListener(new RecepcjaAdapterClickEventArgs { View = itemView, Position = position });
                    }
                }
                catch (Exception) { }
            };
        }
        catch (Exception ex)
        {
            // A failed lookup is logged and leaves the holder with null views, which the catch in
            // OnBindViewHolder then absorbs.
            Logging.Error(this, ex, ".ctor");
        }
    }
}

/// <summary>
/// Position indexes the adapter's list at tap time.
/// </summary>
public class RecepcjaAdapterClickEventArgs : EventArgs
{
    public View View { get; set; }
    public int Position { get; set; }
}
