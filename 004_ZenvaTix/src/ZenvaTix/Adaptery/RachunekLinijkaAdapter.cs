/*
 * Binds Linijka bill lines to item_linijka rows. Each row shows the name, quantity, gross unit
 * price, line value and a combined info text, and lines flagged DSL_CzyZamowiony are greyed.
 * LinijkaViewHolder keeps the bound line's DSL_ID and raises click and long click with the
 * position and that id. The adapter re-raises these through ItemClick and ItemLongClick. Przelicz
 * asks the RachunekLinieFragment in frameProgress of the stored activity to reload lines from the
 * server. When no such fragment is found, it only redraws the local rows.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TelraLia;
using ZenvaTix.Fragments;

namespace ZenvaTix
{
    /// <summary>
    /// Linijki rachunku (ekran linijek, podział rachunku): nazwa, ilość, cena, wartość, opis do kuchni, gość i kolejność.
    /// </summary>
    public class RachunekLinijkaAdapter : RecyclerView.Adapter
    {
        public event EventHandler<LinijkaClickEventArgs> ItemClick;
        public event EventHandler<LinijkaClickEventArgs> ItemLongClick;

        /// <summary>
        /// The list is fixed at construction; Przelicz either reloads through the fragment or
        /// rebinds this same list.
        /// </summary>
        private readonly List<Linijka> lista;
        /// <summary>
        /// Used only by Przelicz to find the lines fragment; if it is null, Przelicz falls back to
        /// redrawing rows.
        /// </summary>
        private readonly FragmentActivity activity;

        public RachunekLinijkaAdapter(List<Linijka> dane, FragmentActivity activity)
        {
            lista = dane ?? new List<Linijka>();
            this.activity = activity;
        }

        public override int ItemCount => lista.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_linijka, parent, false);
            return new LinijkaViewHolder(itemView, OnClick, OnLongClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            try
            {
                var holder = viewHolder as LinijkaViewHolder;
                Linijka l = lista[position];

                // The line id is stored on the holder so click events carry the line's identity
                // and not just a position that can shift.
                holder.DSLID = l.DSL_ID;
                holder.tvNazwa.Text = l.DSL_Nazwa;
                holder.tvIlosc.Text = PrezentacjaDecimal.PrezentujStandard(l.DSL_Ilosc);
                holder.tvCena.Text = PrezentacjaDecimal.PrezentujKwote(l.DSL_CenaSprzedazyBrutto);
                // The value is quantity times gross unit price, so 2 × 4.50 shows 9.00 after
                // formatting.
                holder.tvWartosc.Text = PrezentacjaDecimal.PrezentujKwote(l.DSL_Ilosc * l.DSL_CenaSprzedazyBrutto);

                // A null kitchen note becomes empty. The guest prefix is added first and the order
                // prefix is put in front of it, so the order number comes first. For order 1,
                // guest 2 and note "X" the text is Napisy "k" text, 1, Napisy "g" text, 2, then X.
                string info = l.DSL_InformacjeDoKuchni ?? string.Empty;
                if (l.DSL_NrGoscia > 0)
                {
                    info = Napisy.Singleton.Get("g") + l.DSL_NrGoscia + " " + info;
                }
                if (l.DSL_KolejnoscPodawania > 0)
                {
                    info = Napisy.Singleton.Get("k") + l.DSL_KolejnoscPodawania + " " + info;
                }
                // Trim drops the trailing space left when the note is empty, and an empty result
                // hides the field entirely.
                holder.tvInfo.Text = info.Trim();
                holder.tvInfo.Visibility = holder.tvInfo.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;

                // In CzySlepy mode the background is not set, so it stays as the layout defines
                // it.
                if (!Stale.CzySlepy)
                {
                    holder.ItemView.SetBackgroundColor(l.DSL_CzyZamowiony ? Color.Gainsboro : Color.White);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "OnBindViewHolder");
            }
        }

        /// <summary>
        /// Po zmianie linijek (ilość, storno) - linijki i suma na ekranie rachunku od nowa z serwera
        /// </summary>
        public void Przelicz()
        {
            try
            {
                // If the activity is null, the whole expression is null and the pattern fails, so
                // the fallback branch runs.
                if (activity?.SupportFragmentManager.FindFragmentById(Resource.Id.frameProgress) is RachunekLinieFragment linie)
                {
                    // The returned task is not awaited, so Przelicz returns before the reload
                    // finishes.
                    _ = linie.RefreshLinesAsync();
                }
                else
                {
                    // Without the fragment, the rows are only rebound from the list's current
                    // contents.
                    NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, "Przelicz");
            }
        }

        void OnClick(LinijkaClickEventArgs args) => ItemClick?.Invoke(this, args);
        void OnLongClick(LinijkaClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }

    public class LinijkaViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Id of the line last bound to this holder, set in OnBindViewHolder and copied into every
        /// click event.
        /// </summary>
        public long DSLID { get; set; }
        public TextView tvNazwa { get; set; }
        public TextView tvIlosc { get; set; }
        public TextView tvCena { get; set; }
        public TextView tvWartosc { get; set; }
        public TextView tvInfo { get; set; }

        public LinijkaViewHolder(View itemView, Action<LinijkaClickEventArgs> clickListener, Action<LinijkaClickEventArgs> longClickListener) : base(itemView)
        {
            try
            {
                tvNazwa = itemView.FindViewById<TextView>(Resource.Id.tvNazwa);
                tvIlosc = itemView.FindViewById<TextView>(Resource.Id.tvQty);
                tvCena = itemView.FindViewById<TextView>(Resource.Id.textViewCena);
                tvWartosc = itemView.FindViewById<TextView>(Resource.Id.tvKwota);
                tvInfo = itemView.FindViewById<TextView>(Resource.Id.tvInfo);
                // In CzySlepy mode each text view goes through DlaSlepego, and failures there are
                // ignored so the handlers still get attached.
                if (Stale.CzySlepy)
                {
                    try
                    {
                        DlaSlepego.Singleton.Ustaw(tvNazwa);
                        DlaSlepego.Singleton.Ustaw(tvIlosc);
                        DlaSlepego.Singleton.Ustaw(tvCena);
                        DlaSlepego.Singleton.Ustaw(tvWartosc);
                        DlaSlepego.Singleton.Ustaw(tvInfo);
                    }
                    catch (Exception) { }
                }
                // Position and DSLID are read at click time because the holder is reused; clicks
                // while the position is NoPosition are ignored, and listener exceptions are
                // dropped without logging.
                itemView.Click += (sender, e) =>
                {
                    try
                    {
                        if (AdapterPosition != RecyclerView.NoPosition)
                        {
                            clickListener(new LinijkaClickEventArgs { View = itemView, Position = AdapterPosition, DSLID = DSLID });
                        }
                    }
                    catch (Exception) { }
                };
                // A long click is reported the same way as a click, with the row's position and
                // line id, but through the long-click listener.
                itemView.LongClick += (sender, e) =>
                {
                    try
                    {
                        if (AdapterPosition != RecyclerView.NoPosition)
                        {
                            longClickListener(new LinijkaClickEventArgs { View = itemView, Position = AdapterPosition, DSLID = DSLID });
                        }
                    }
                    catch (Exception) { }
                };
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex, ".ctor");
            }
        }
    }

    /// <summary>
    /// Click data for a bill line: the row view, its adapter position and the line's DSL_ID.
    /// </summary>
    public class LinijkaClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
        public long DSLID { get; set; }
    }
}
