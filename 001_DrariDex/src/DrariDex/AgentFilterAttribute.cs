using System.Web.Http.Filters;

namespace DrariDex
{
    /// <summary>
    /// Globalny filtr akcji rejestrowany w Startup. Przepuszcza żądania bez zmian.
    /// </summary>
    public class AgentFilterAttribute : ActionFilterAttribute
    {
    }
}
