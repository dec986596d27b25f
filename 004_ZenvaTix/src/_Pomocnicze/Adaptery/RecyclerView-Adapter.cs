using System;
using Android.Views;

namespace ZenvaTix
{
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
