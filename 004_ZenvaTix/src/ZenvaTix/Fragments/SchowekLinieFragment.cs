using TelraLia;

namespace ZenvaTix.Fragments
{
    /// <summary>Artykuł i linia cennika czekające na wpisanie opisu do kuchni przed dodaniem linijki.</summary>
    public static class SchowekLinieFragment
    {
        public static Artykul A;
        public static CEL C;
    }
}
