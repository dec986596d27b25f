/*
 * Lists CTL entries by CTL_Skrot in item_kategoria rows with an empty price column, and paints
 * green the entry whose CTL_ID equals Stale.WybranyCTLID. Clicks from KategorieViewHolder are
 * forwarded as CtlClickEventArgs. The selection is read from Stale only while binding, so after
 * changing WybranyCTLID the caller must rebind rows to move the highlight.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix;

/// <summary>
/// Rodzaje linijek cennika (rozmiary) do wyboru w zestawie; wybrany (Stale.WybranyCTLID) jest zaznaczony.
/// </summary>
public class CtlAdapter : RecyclerView.Adapter
{
    public event EventHandler<CtlClickEventArgs> ItemClick;
    readonly List<CTL> Lista;

    public CtlAdapter(List<CTL> lista)
    {
        Lista = lista ?? new List<CTL>();
    }

    public override int ItemCount => Lista.Count;

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_kategoria, parent, false);
        return new KategorieViewHolder(itemView,
            e => ItemClick?.Invoke(this, new CtlClickEventArgs { View = e.View, Position = e.Position }), e => { });
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        try
        {
            KategorieViewHolder vh = holder as KategorieViewHolder;
            CTL c = Lista[position];
            vh.opis.Text = c.CTL_Skrot;
            // The price field of the shared layout is cleared so a recycled row shows no leftover
            // text.
            vh.cena.Text = string.Empty;
            // Every row gets a colour, green or Transparent, so a recycled row never keeps an old
            // highlight.
            vh.ItemView.SetBackgroundColor(c.CTL_ID == Stale.WybranyCTLID ? Android.Graphics.Color.Green : Android.Graphics.Color.Transparent);
        }
        catch (Exception ex) { Logging.Error(this, ex, "OnBindViewHolder"); }
    }
}
