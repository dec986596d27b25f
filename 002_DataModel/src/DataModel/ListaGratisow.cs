using System.Collections.Generic;

namespace TelraLia
{
    /// <summary>
    /// Lista pozycji rachunku wydawanych jako gratis.
    /// </summary>
    public class ListaGratisow
    {
        /// <summary>
        /// ID rachunku.
        /// </summary>
        public long DSRID { get; set; }

        /// <summary>
        /// ID linijek rachunku.
        /// </summary>
        public List<long> DSLID { get; set; }
    }
}
