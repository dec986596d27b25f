/*
 * Shows each kitchen description as a tile from KafelekViewHolder and raises ItemClick with the
 * tapped view and its position in the list given to the constructor.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix.Adapters;

/// <summary>
/// Opis i składniki receptury linijki (okno receptury).
/// </summary>
public class RecepturaAdapter : RecyclerView.Adapter
{
    public event EventHandler<RecepturaClickEventArgs> ItemClick;

    private readonly List<OpisDoKuchni> lista;

    public RecepturaAdapter(List<OpisDoKuchni> dane)
    {
        // The list is stored by reference; null becomes an empty list.
        lista = dane ?? new List<OpisDoKuchni>();
    }

    public override int ItemCount => lista.Count;

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        return KafelekViewHolder.Utworz(parent, (v, position) => ItemClick?.Invoke(this, new RecepturaClickEventArgs { View = v, Position = position }));
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
    {
        try
        {
            var holder = viewHolder as KafelekViewHolder;
            holder.Ustaw(lista[position].Opis, false);
        }
        catch (Exception ex)
        {
            // A bind error is logged instead of breaking the list.
            Logging.Error(this, ex, "OnBindViewHolder");
        }
    }
}

