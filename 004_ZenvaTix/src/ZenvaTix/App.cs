namespace ZenvaTix
{
    /// <summary>Start aplikacji: log i przechwytywanie nieobsłużonych wyjątków, raz na proces.</summary>
    public class App
    {
        public static App Instance { get; } = new App();

        private bool m_Zainicjalizowana = false;

        public void Init()
        {
            if (m_Zainicjalizowana) return;
            m_Zainicjalizowana = true;
            Logging.Initialize();
            Logging.WireGlobalExceptionHandlers();
        }
    }
}
