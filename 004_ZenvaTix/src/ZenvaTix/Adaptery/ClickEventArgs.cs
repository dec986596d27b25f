/*
 * Five event-argument classes of identical shape carry a clicked row's View and its Position, so
 * that each kind of list can hand click callbacks a distinct type holding the same two values.
 */
using System;
using Android.Views;

namespace ZenvaTix
{
    public class OpisClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        /// <summary>
        /// Expected to hold an adapter position read when the click happened, not when the row was
        /// bound.
        /// </summary>
        public int Position { get; set; }
    }

    public class KategoriaClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }

    public class KolejnoscClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }

    public class FormaPlatnosciClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }

    public class ArtykulClickEventArgs : System.EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }
}
