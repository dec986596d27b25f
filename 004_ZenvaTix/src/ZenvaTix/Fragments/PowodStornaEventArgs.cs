using System;

namespace ZenvaTix
{
    /// <summary>Podany powód storna linijki DSLID (lub rachunku DSRID).</summary>
    public class PowodStornaEventArgs : EventArgs
    {
        public long DSLID { get; set; }
        public long DSRID { get; set; }
        public string PowodStorna { get; set; }
    }
}
