namespace TelraLia
{
    /// <summary>
    /// Informacja o sprawdzeniu czy dana linijka rozchodu dostępnego w danym miejscu sprzedaży jest dostępna na stanie magazynowym.
    /// </summary>
    public class SprawdzenieRZL
    {
        /// <summary>
        /// ID linijki dostępnej do zapisania na rachunku.
        /// </summary>
        public long RZLID { get; set; }

        /// <summary>
        /// ID rachunku dla którego jest wykonywane sprawdzenie. 0 oznacza sprawdzenie właściwie, że daną linijkę można włożyć na rachunek.
        /// </summary>
        public long DSRID { get; set; }
    }
}
