namespace TelraLia
{
    public enum EnumWynikSzukaniaCeny : byte
    {
        NieMaCenyWcale = 1,
        JestCenaWInnymCzasie = 2,
        PrawidlowoZnaleziona = 3
    }
}
