// Stand-in for the Owin and Microsoft.AspNet.WebApi.Owin packages (not served by NuGet here):
// just the members that DrariDex.Startup calls. Not the vendors' product.
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        HttpConfiguration Configuration { get; set; }
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            app.Configuration = configuration;
            return app;
        }
    }
}
