/*
 * Binds each storn reason to a tile from KafelekViewHolder and raises ItemClick with the tapped
 * view and its position, which indexes Dane.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix.Adapters;

/// <summary>
/// Zdefiniowane powody storna (Stale.OpisyStorn) w oknie pytania o powód storna.
/// </summary>
public class OpisyStornAdapter : RecyclerView.Adapter
{
    public event EventHandler<CtlClickEventArgs> ItemClick;

    public List<OpisyStorn> Dane { get; set; } = new List<OpisyStorn>();

    /// <summary>
    /// Dane may be set to null, which shows an empty list.
    /// </summary>
    public override int ItemCount => Dane?.Count ?? 0;

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new CtlClickEventArgs { View = v, Position = position }));
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
    {
        try
        {
            var holder = viewHolder as KafelekViewHolder;
            holder.Ustaw(Dane[position].OST_Nazwa, false);
        }
        catch (Exception ex)
        {
            // A bind error is logged and the row keeps whatever it showed before.
            Logging.Error(this, ex, "OnBindViewHolder");
        }
    }
}

