using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using TelraLia;
using Xunit;
using Xunit.Abstractions;

namespace ZenvaTix.Tests
{
    [Collection(SerwerFixture.Kolekcja)]
    public class TymczasowyTrasyTest
    {
        readonly SerwerFixture f; readonly ITestOutputHelper o;
        public TymczasowyTrasyTest(SerwerFixture fixture, ITestOutputHelper o) { f = fixture; this.o = o; }

        [Fact]
        public async Task WszystkieTrasy()
        {
            AplikacjaRestTests.Stanowisko(f.Adres.TrimEnd('/'));
            await RestApi.Zaloguj("2222");
            var api = RestApi.Api;
            var sb = new StringBuilder();
            foreach (var m in typeof(IApiInterface).GetMethods())
            {
                var ps = m.GetParameters();
                object[] args = ps.Select(p => p.ParameterType == typeof(string) ? (object)(p.Name == "id" ? "2" : "1") :
                    p.ParameterType == typeof(long) ? 1L : p.ParameterType == typeof(int) ? 1 : p.ParameterType == typeof(bool) ? true :
                    p.ParameterType == typeof(byte) ? (byte)1 : Activator.CreateInstance(p.ParameterType)).ToArray();
                if (m.Name == "OtworzZmiane" || m.Name == "logout" || m.Name == "SoftCom" || m.Name == "hotelgate24" || m.Name == "s4hcard") { continue; }
                try
                {
                    var t = (Task)m.Invoke(api, args);
                    await t;
                    var r = t.GetType().GetProperty("Result").GetValue(t);
                    string s = r is System.Collections.IEnumerable e && !(r is string) ? "n=" + e.Cast<object>().Count() : Newtonsoft.Json.JsonConvert.SerializeObject(r);
                    sb.AppendLine($"OK   {m.Name}: {(s.Length > 80 ? s.Substring(0, 80) : s)}");
                }
                catch (Exception ex)
                {
                    var ie = ex is TargetInvocationException ? ex.InnerException : ex;
                    string c = (ie is Refit.ApiException ae ? ((int)ae.StatusCode) + " " : "") + ie.GetType().Name + " " + ie.Message + " | " + ie.InnerException?.Message;
                    sb.AppendLine($"FAIL {m.Name}: {(c)}");
                }
            }
            o.WriteLine(sb.ToString()); o.WriteLine("RAW " + await f.PobierzTekst("api/art/przyciskiekr", "TERM-0001", 2));
        }
    }
}
