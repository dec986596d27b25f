namespace ZenvaTix
{
    /// <summary>DSL_DLTID składnika zestawu: linia domyślna zestawu (dopisana przez kelnera).</summary>
    public enum ElementRejestracji : byte
    {
        /// <summary>
        /// The byte value is the DSL_DLTID code itself. Renumbering it changes what existing codes
        /// mean.
        /// </summary>
        LiniaZestawuKelner = 4
    }

    /// <summary>DSL_DLTID składnika zestawu: pozycja wybrana z grupy modyfikacji.</summary>
    public enum EnumRodzajLinijki : byte
    {
        PoleWyboruZZestawu = 5
    }
}
