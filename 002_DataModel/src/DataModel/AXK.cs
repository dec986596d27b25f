namespace TelraLia
{
    /// <summary>
    /// Przypisanie artykułu do kategorii.
    /// </summary>
    public class AXK
    {
        /// <summary>
        /// ID artykułu.
        /// </summary>
        public int AXK_ARTID { get; set; }

        /// <summary>
        /// ID kategorii.
        /// </summary>
        public int AXK_KATID { get; set; }
    }
}
