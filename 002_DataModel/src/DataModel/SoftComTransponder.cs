/*
 * Holds a transponder's uuid, number and credit, defaulting to empty strings and zero.
 */
namespace TelraLia
{
    public class SoftComTransponder
    {
        public string uuid = string.Empty;
        public string number = string.Empty;
        public decimal credit = 0;
    }
}
