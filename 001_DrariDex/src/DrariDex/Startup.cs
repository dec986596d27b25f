/*
 * Sets up an OWIN-hosted ASP.NET Web API with attribute routes, a global AgentFilterAttribute and
 * the conventional api/{controller}/{id} route, then adds it to the pipeline.
 */
using Owin;
using System.Web.Http;

namespace DrariDex
{
    public class Startup
    {
        // This code configures Web API.
        public void Configuration(IAppBuilder app)
        {
         
            HttpConfiguration config = ConfigureWebApi();

            app.UseWebApi(config);
        }


        private HttpConfiguration ConfigureWebApi()
        {
            var config = new HttpConfiguration();
            config.MapHttpAttributeRoutes();

            // Registered globally, so it applies to every Web API action.
            config.Filters.Add(new AgentFilterAttribute());

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional } 
            );

            return config;
        }
    }
}
