namespace ZenvaTix
{
    /// <summary>Adres serwera, gdy aplikacja chodzi pod debuggerem bez ustawionego adresu.</summary>
    public static class KlasaZAdresemIPDlaDebuggera
    {
        public static string Adres = "http://127.0.0.1:20000";
    }
}
