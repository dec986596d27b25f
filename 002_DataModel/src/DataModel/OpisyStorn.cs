namespace TelraLia
{
    /// <summary>
    /// Zdefiniowany powód storna.
    /// </summary>
    public class OpisyStorn
    {
        /// <summary>
        /// ID opisu storna.
        /// </summary>
        public int OST_ID { get; set; }

        /// <summary>
        /// Treść powodu storna.
        /// </summary>
        public string OST_Nazwa { get; set; }
    }
}
