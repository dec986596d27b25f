/*
 * Keeps the views of one RecyclerView row, found once when the row is created, and passes taps and
 * long presses on the row to callbacks from the caller as RachunekListaClickEventArgs. When
 * Stale.CzySlepy is set, each of the six text views is passed to DlaSlepego.Singleton.Ustaw right
 * after it is found.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TelraLia;

namespace ZenvaTix;

public class RachunekListaViewHolder : RecyclerView.ViewHolder
{

    public TextView TvOperator { get; set; } 
    public TextView TvNumer { get; set; } 
    public TextView TvKwota { get; set; } 
    public TextView TvData { get; set; } 
    public TextView TvOpis { get; set; } 
    public TextView TvTypOtwarcia { get; set; } 
    public LinearLayout MBack { get; set; }



    /// <summary>
    /// Any exception during lookup or handler wiring is logged, and the holder keeps whatever
    /// references were assigned before the failure. Views missing from the layout come back null.
    /// </summary>
    public RachunekListaViewHolder(View itemView, Action<RachunekListaClickEventArgs> clickListener,
                            Action<RachunekListaClickEventArgs> longClickListener) : base(itemView)
    {
        try
        {
            TvOperator = itemView.FindViewById<TextView>(Resource.Id.TV1_operator);
            TvNumer = itemView.FindViewById<TextView>(Resource.Id.TV1_numer);
            TvKwota = itemView.FindViewById<TextView>(Resource.Id.TV1_kwota);
            TvData = itemView.FindViewById<TextView>(Resource.Id.TV1_data);
            TvOpis = itemView.FindViewById<TextView>(Resource.Id.TV1_opis);
            TvTypOtwarcia = itemView.FindViewById<TextView>(Resource.Id.TV1_typ);
            MBack = itemView.FindViewById<LinearLayout>(Resource.Id.TV1_back);
            // Each Ustaw call has its own try, so a failure on one view still lets the remaining
            // views be processed.
            if(Stale.CzySlepy)
            {
                try
                {
                    DlaSlepego.Singleton.Ustaw(TvOperator);
                }
                catch (Exception) { }
                try
                {
                    DlaSlepego.Singleton.Ustaw(TvNumer);
                }
                catch (Exception) { }
                try
                {
                    DlaSlepego.Singleton.Ustaw(TvKwota);
                }
                catch (Exception) { }
                try
                {
                    DlaSlepego.Singleton.Ustaw(TvData);
                }
                catch (Exception) { }
                try
                {
                    DlaSlepego.Singleton.Ustaw(TvOpis);
                }
                catch (Exception) { }
                try
                {
                    DlaSlepego.Singleton.Ustaw(TvTypOtwarcia);
                }
                catch (Exception) { }
            }
            // The position is read when the tap happens, not when the holder is built, because
            // RecyclerView reuses the same holder for different rows. It can be
            // RecyclerView.NoPosition while the row is being removed or laid out.
            itemView.Click += (sender, e) => 
            {
                try
                {
                    var args = new RachunekListaClickEventArgs();
                    args.View = itemView;
                    args.Position = AdapterPosition;
                    // Exceptions thrown by the caller's callback are caught and logged here, so
                    // they do not escape the click event.
                    clickListener(args);
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, ".ctor");
                }
            }; 
            // Builds its arguments the same way as the tap handler, with the position taken at the
            // moment of the long press.
            itemView.LongClick += (sender, e) => 
            { 
                try
                {
                    var args = new RachunekListaClickEventArgs();
                    args.View = itemView;
                    args.Position = AdapterPosition;
                    longClickListener(args);
                }
                catch (Exception ex)
                {
                    Logging.Error(this, ex, ".ctor");
                }
            };
        }
        catch (Exception ex)
        {
            Logging.Error(this, ex, ".ctor");
        }
    }
}

/// <summary>
/// Carries the tapped row view and its adapter position at the time of the event.
/// </summary>
public class RachunekListaClickEventArgs : EventArgs
{
    public View View { get; set; }
    public int Position { get; set; }
}
