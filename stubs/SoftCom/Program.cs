// SOFTCOM stand-in (a replacement written from its callers, not SOFTCOM's product): the wristband payment REST API
// that 001_DrariDex calls (WysylkaSOFTCOM.cs through HttpSender.cs), served on 127.0.0.1.
//   SoftComStandIn <port> <api-key> <code>=<credit> [<code>=<credit> ...]
//   GET  [prefix/]transponder/{code}  -> {"uuid", "number", "credit"} of the wristband; 404 when there is none
//   POST [prefix/]sale                -> books {"transponder_uuid", "description", "total_amount", "sale_items"} against the
//                                        wristband's credit; {"document_id", "document_number"}; 402 when the credit is short
// Every request must carry the header X-API-Key with the key given; otherwise 401.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SoftComStandIn
{
    sealed class Opaska
    {
        public string Kod, Uuid, Numer;
        public decimal Kredyt;
    }

    static class Program
    {
        static readonly object Blokada = new object();
        static readonly List<Opaska> Opaski = new List<Opaska>();
        static long OstatniDokument;
        static string Klucz;

        static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SoftComStandIn <port> <api-key> <code>=<credit> [<code>=<credit> ...]");
                return 2;
            }
            Klucz = args[1];
            foreach (var a in args.Skip(2))
            {
                var p = a.Split('=');
                if (p.Length != 2 || !decimal.TryParse(p[1], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal kredyt))
                {
                    Console.Error.WriteLine("bad wristband (expected <code>=<credit>): " + a);
                    return 2;
                }
                Opaski.Add(new Opaska { Kod = p[0], Uuid = Guid.NewGuid().ToString(), Numer = (Opaski.Count + 1).ToString(CultureInfo.InvariantCulture), Kredyt = kredyt });
            }

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"listening on 127.0.0.1:{port}");
            while (true)
            {
                var ctx = listener.GetContext();
                try { Obsluz(ctx); }
                catch (Exception e) { Odpowiedz(ctx, 500, new JsonObject { ["error"] = e.Message }); }
            }
        }

        static void Obsluz(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var czesci = req.Url.AbsolutePath.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (req.Headers["X-API-Key"] != Klucz)
            {
                Odpowiedz(ctx, 401, new JsonObject { ["error"] = "invalid or missing X-API-Key" });
                return;
            }
            if (req.HttpMethod == "GET" && czesci.Length >= 2 && czesci[czesci.Length - 2] == "transponder")
            {
                string kod = Uri.UnescapeDataString(czesci[czesci.Length - 1]);
                lock (Blokada)
                {
                    var o = Opaski.FirstOrDefault(x => x.Kod == kod);
                    if (o == null)
                        Odpowiedz(ctx, 404, new JsonObject { ["error"] = "transponder not found" });
                    else
                        Odpowiedz(ctx, 200, new JsonObject { ["uuid"] = o.Uuid, ["number"] = o.Numer, ["credit"] = o.Kredyt });
                }
                return;
            }
            if (req.HttpMethod == "POST" && czesci.Length >= 1 && czesci[czesci.Length - 1] == "sale")
            {
                JsonNode sprzedaz;
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
                {
                    try { sprzedaz = JsonNode.Parse(r.ReadToEnd()); }
                    catch (JsonException e)
                    {
                        Odpowiedz(ctx, 400, new JsonObject { ["error"] = "invalid JSON: " + e.Message });
                        return;
                    }
                }
                string uuid = (string)sprzedaz?["transponder_uuid"];
                decimal kwota = sprzedaz?["total_amount"]?.GetValue<decimal>() ?? 0m;
                lock (Blokada)
                {
                    var o = Opaski.FirstOrDefault(x => x.Uuid == uuid);
                    if (o == null)
                    {
                        Odpowiedz(ctx, 404, new JsonObject { ["error"] = "transponder not found" });
                        return;
                    }
                    if (kwota <= 0m || sprzedaz["sale_items"] is not JsonArray pozycje || pozycje.Count == 0)
                    {
                        Odpowiedz(ctx, 422, new JsonObject { ["error"] = "sale has no amount or no items" });
                        return;
                    }
                    if (o.Kredyt < kwota)
                    {
                        Odpowiedz(ctx, 402, new JsonObject { ["error"] = "insufficient credit", ["credit"] = o.Kredyt });
                        return;
                    }
                    o.Kredyt -= kwota;
                    long id = ++OstatniDokument;
                    string numer = $"SC/{DateTime.Now:yyyy}/{id:D6}";
                    Console.WriteLine($"sale {numer} transponder {o.Kod} amount {kwota.ToString(CultureInfo.InvariantCulture)} credit left {o.Kredyt.ToString(CultureInfo.InvariantCulture)} ({(string)sprzedaz["description"]})");
                    Odpowiedz(ctx, 201, new JsonObject { ["document_id"] = id, ["document_number"] = numer });
                }
                return;
            }
            Odpowiedz(ctx, 404, new JsonObject { ["error"] = "no such resource" });
        }

        static void Odpowiedz(HttpListenerContext ctx, int status, JsonNode tresc)
        {
            var bajty = Encoding.UTF8.GetBytes(tresc.ToJsonString());
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bajty.Length;
            ctx.Response.OutputStream.Write(bajty, 0, bajty.Length);
            ctx.Response.Close();
        }
    }
}
