/*
 * Event data for a click: the clicked view and its position.
 */
using System;
using Android.Views;

namespace ZenvaTix;

public class CtlClickEventArgs: EventArgs
{
    public View View { get; set; }
    public int Position { get; set; }
}
