using System;

namespace ZenvaTix
{
    /// <summary>Wynik zamknięcia okna dialogowego (np. wpisana wartość).</summary>
    public class DialogEventArgs : EventArgs
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// Handler for the dialog-closed event that carries the entered text.
    /// </summary>
    public delegate void DialogEventHandler(object sender, DialogEventArgs e);
}
