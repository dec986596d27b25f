// Stand-in for the Microsoft.Owin.Hosting package (not served by NuGet here): WebApp.Start<TStartup>(url)
// runs the startup class and serves its Web API configuration through an HttpListener. Not the vendor's product.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var startup = Activator.CreateInstance<TStartup>();
            var app = new AppBuilder();
            // Only an instance method named Configuration that takes one IAppBuilder and returns
            // void binds here; a static Configuration method, which the Katana startup loader also
            // accepts, makes CreateDelegate throw ArgumentException.
            var konfiguracja = (Action<IAppBuilder>)Delegate.CreateDelegate(typeof(Action<IAppBuilder>), startup, "Configuration");
            konfiguracja(app);
            // Only the HttpConfiguration last handed to UseWebApi is served, with no other OWIN
            // middleware in front of it; if the startup class never calls UseWebApi, the
            // configuration is null and the HttpServer constructor throws ArgumentNullException.
            var host = new HostWebApi(url, app.Configuration);
            host.Start();
            return host;
        }

        class AppBuilder : IAppBuilder
        {
            public HttpConfiguration Configuration { get; set; }
        }
    }

    /// <summary>
    /// Pętla HttpListener: każde żądanie idzie do HttpServer z Web API, odpowiedź wraca do klienta.
    /// </summary>
    class HostWebApi : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly HttpServer m_Serwer;
        readonly HttpMessageInvoker m_Invoker;

        public HostWebApi(string url, HttpConfiguration config)
        {
            if (!url.EndsWith("/")) url += "/";
            m_Listener.Prefixes.Add(url);
            m_Serwer = new HttpServer(config);
            m_Invoker = new HttpMessageInvoker(m_Serwer, false);
        }

        public void Start()
        {
            m_Listener.Start();
            Task.Run(Petla);
        }

        async Task Petla()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await m_Listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                var _ = Task.Run(() => Obsluz(ctx));
            }
        }

        async Task Obsluz(HttpListenerContext ctx)
        {
            var rq = ctx.Request;
            var rs = ctx.Response;
            try
            {
                using (var zadanie = new HttpRequestMessage(new HttpMethod(rq.HttpMethod), rq.Url))
                {
                    if (rq.HasEntityBody)
                        zadanie.Content = new StreamContent(rq.InputStream);
                    foreach (string nazwa in rq.Headers.AllKeys)
                    {
                        var wartosci = rq.Headers.GetValues(nazwa);
                        if (!zadanie.Headers.TryAddWithoutValidation(nazwa, wartosci) && zadanie.Content != null)
                            zadanie.Content.Headers.TryAddWithoutValidation(nazwa, wartosci);
                    }
                    using (var odpowiedz = await m_Invoker.SendAsync(zadanie, CancellationToken.None).ConfigureAwait(false))
                    {
                        rs.StatusCode = (int)odpowiedz.StatusCode;
                        if (odpowiedz.ReasonPhrase != null)
                            rs.StatusDescription = odpowiedz.ReasonPhrase;
                        foreach (var h in odpowiedz.Headers)
                            Dopisz(rs, h.Key, h.Value);
                        byte[] tresc = new byte[0];
                        if (odpowiedz.Content != null)
                        {
                            tresc = await odpowiedz.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                            foreach (var h in odpowiedz.Content.Headers)
                                Dopisz(rs, h.Key, h.Value);
                        }
                        rs.ContentLength64 = tresc.Length;
                        await rs.OutputStream.WriteAsync(tresc, 0, tresc.Length).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { rs.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { rs.Close(); } catch (Exception) { }
            }
        }

        static void Dopisz(HttpListenerResponse rs, string nazwa, System.Collections.Generic.IEnumerable<string> wartosci)
        {
            if (string.Equals(nazwa, "Content-Length", StringComparison.OrdinalIgnoreCase)
                || string.Equals(nazwa, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                return;
            if (string.Equals(nazwa, "Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                rs.ContentType = string.Join(", ", wartosci);
                return;
            }
            foreach (var w in wartosci)
                rs.AppendHeader(nazwa, w);
        }

        public void Dispose()
        {
            try { m_Listener.Stop(); } catch (Exception) { }
            m_Listener.Close();
            m_Invoker.Dispose();
            m_Serwer.Dispose();
        }
    }
}
