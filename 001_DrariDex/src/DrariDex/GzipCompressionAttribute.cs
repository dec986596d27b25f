/*
 * Action filter that runs after the action, reads the whole response body into memory,
 * GZip-compresses it into a new byte array and puts that array in place of the response content.
 * Content headers from the original body are copied across, except Content-Length, which would
 * still give the uncompressed size. Content-Encoding gzip is then added so the client knows to
 * decompress the body.
 */
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Filters;

namespace DrariDex
{
    /// <summary>
    /// Kompresuje odpowiedź akcji algorytmem GZip i ustawia nagłówek Content-Encoding: gzip.
    /// Aplikacja rozpakowuje odpowiedź sama (AutomaticDecompression = GZip).
    /// </summary>
    public class GzipCompressionAttribute : ActionFilterAttribute
    {
        public override async Task OnActionExecutedAsync(HttpActionExecutedContext actionExecutedContext, CancellationToken cancellationToken)
        {
            await base.OnActionExecutedAsync(actionExecutedContext, cancellationToken);

            HttpResponseMessage Odpowiedz = actionExecutedContext.Response;
            // A null response or body is left as is, since there is nothing to compress.
            if (Odpowiedz == null || Odpowiedz.Content == null)
            {
                return;
            }

            byte[] Dane = await Odpowiedz.Content.ReadAsByteArrayAsync();
            byte[] Spakowane;
            using (MemoryStream MS = new MemoryStream())
            {
                // leaveOpen true keeps MS usable after GZ is disposed. Disposing GZ flushes the
                // last compressed block, so ToArray must run after the inner using ends.
                using (GZipStream GZ = new GZipStream(MS, CompressionMode.Compress, true))
                {
                    GZ.Write(Dane, 0, Dane.Length);
                }
                Spakowane = MS.ToArray();
            }

            ByteArrayContent Zawartosc = new ByteArrayContent(Spakowane);
            // ByteArrayContent sets its own length from Spakowane, so only the other headers are
            // carried over.
            foreach (var Naglowek in Odpowiedz.Content.Headers)
            {
                if (Naglowek.Key != "Content-Length")
                {
                    Zawartosc.Headers.TryAddWithoutValidation(Naglowek.Key, Naglowek.Value);
                }
            }
            Zawartosc.Headers.ContentEncoding.Add("gzip");
            Odpowiedz.Content = Zawartosc;
        }
    }
}
