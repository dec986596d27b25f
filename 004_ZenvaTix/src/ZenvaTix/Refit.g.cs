namespace Refit.Implementation
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::ZenvaTixRefitInternalGenerated.Preserve]
    [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal static class Generated
    {
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::ZenvaTixRefitInternalGenerated.Preserve]
        [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class ZenvaTixIApiInterface : global::ZenvaTix.IApiInterface {
        
            global::Refit.IRequestBuilder requestBuilder;
            
            public ZenvaTixIApiInterface(global::System.Net.Http.HttpClient client, global::Refit.IRequestBuilder requestBuilder)
            {
                this.requestBuilder = requestBuilder;
                Client = client;
            }

            public System.Net.Http.HttpClient Client { get; }
            
            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<int> ZnajdzKlienta(string KartaKlienta)
            {
                var ______arguments = new object[] { KartaKlienta };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZnajdzKlienta", ______typeParameters );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<string> GetZaokr()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetZaokr", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<string> SendMessage(string S)
            {
                var ______arguments = new object[] { S };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SendMessage", ______typeParameters0 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<string> Wersja()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Wersja", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<string> Wersjafull()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Wersjafull", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<string> StaNR()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StaNR", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<byte[]> DownloadApp()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DownloadApp", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<byte[]>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.Operator> LoginAsync(string password)
            {
                var ______arguments = new object[] { password };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", ______typeParameters1 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.Operator>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<long> CzyOtwartaZmiana()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyOtwartaZmiana", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<bool> CzyGlowneStanowisko()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyGlowneStanowisko", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(int) };
            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Uprawnienia>> ListaUprawnien(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaUprawnien", ______typeParameters2 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Uprawnienia>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(int) };
            public async global::System.Threading.Tasks.Task<bool> logout(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("logout", ______typeParameters3 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<bool> Czyopzam(string id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Czyopzam", ______typeParameters4 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Wiadomosc>> Wiadomosci()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Wiadomosci", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Wiadomosc>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Jezyk>> Jezyki()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Jezyki", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Jezyk>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(int) };
            public async global::System.Threading.Tasks.Task<bool> Odczytaj(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Odczytaj", ______typeParameters5 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Klawisz>> Klawisze()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Klawisze", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Klawisz>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Ekran>> Ekrany()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Ekrany", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Ekran>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Przycisk>> Przyciski()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Przyciski", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Przycisk>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEL>> CennikiFull()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CennikiFull", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEL>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEN>> GetCEN()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetCEN", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEN>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<int> IDAktualnegoCEnnika()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("IDAktualnegoCEnnika", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<int> IDEkranuStartowego()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("IDEkranuStartowego", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Artykul>> Artykuly()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Artykuly", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Artykul>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AXK>> ListaAXK()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaAXK", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AXK>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AKK>> ListaAKK()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaAKK", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AKK>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Punkty>> GetPunkty()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPunkty", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Punkty>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rabat>> Rabaty()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Rabaty", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rabat>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.LinijkaZestawu>> Zel()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Zel", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.LinijkaZestawu>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.GrupaModyfikacji>> Zgm()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Zgm", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.GrupaModyfikacji>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>> Aru()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Aru", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.TypOtwarcia>> TypyOtwarcia()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("TypyOtwarcia", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.TypOtwarcia>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.TypZamkniecia>> TypyZamkniecia()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("TypyZamkniecia", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.TypZamkniecia>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.SposobAutoryzacjiTransakcjiFull>> sau()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("sau", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.SposobAutoryzacjiTransakcjiFull>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<int>> TXS()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("TXS", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<int>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>> Kategorie()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Kategorie", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.KNF>> Knf()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Knf", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.KNF>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Operator>> Operatorzy()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Operatorzy", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Operator>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<int> CennikDlaStanowiska()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CennikDlaStanowiska", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>> Kategorieall()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Kategorieall", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisDoKuchni>> Opisy()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Opisy", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisDoKuchni>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisyStorn>> OpisyStorn()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OpisyStorn", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisyStorn>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FEB>> GetFEB()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetFEB", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FEB>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FormaPlatnosci>> FormyPlatnosci()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("FormyPlatnosci", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FormaPlatnosci>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<string> Semafor(string Nazwa)
            {
                var ______arguments = new object[] { Nazwa };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Semafor", ______typeParameters6 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Napis>> ListaNapisow(string lang)
            {
                var ______arguments = new object[] { lang };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaNapisow", ______typeParameters7 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Napis>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Meldunek>> ListaMeldunkow(string Pokoj)
            {
                var ______arguments = new object[] { Pokoj };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaMeldunkow", ______typeParameters8 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Meldunek>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Parametry>> Parametry()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Parametry", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Parametry>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Stolik>> Stoliki()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Stoliki", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Stolik>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.UKS>> Uks()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Uks", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.UKS>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(int) };
            public async global::System.Threading.Tasks.Task<byte[]> Obrazek(int obrId)
            {
                var ______arguments = new object[] { obrId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Obrazek", ______typeParameters9 );
                var ______result = await ((global::System.Threading.Tasks.Task<byte[]>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>> Kontrahenci()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Kontrahenci", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[] { typeof(string) };
            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>> OdczytajKarte(string numer)
            {
                var ______arguments = new object[] { numer };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OdczytajKarte", ______typeParameters10 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CTL>> Ctl()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Ctl", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CTL>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.ArtykulGarmaz>> ArtGarmaz()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ArtGarmaz", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.ArtykulGarmaz>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>> GetPrzypisane()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPrzypisane", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters11 = new global::System.Type[] { typeof(global::TelraLia.SprawdzenieRZL) };
            public async global::System.Threading.Tasks.Task<bool> CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO(global::TelraLia.SprawdzenieRZL obiektSPR)
            {
                var ______arguments = new object[] { obiektSPR };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO", ______typeParameters11 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters12 = new global::System.Type[] { typeof(global::TelraLia.ZmianaNapiwku) };
            public async global::System.Threading.Tasks.Task<bool> ZmienNapiwek(global::TelraLia.ZmianaNapiwku P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienNapiwek", ______typeParameters12 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters13 = new global::System.Type[] { typeof(global::TelraLia.PrzeliczenieRachunku) };
            public async global::System.Threading.Tasks.Task<bool> PrzeliczRachunek(global::TelraLia.PrzeliczenieRachunku P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzeliczRachunek", ______typeParameters13 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters14 = new global::System.Type[] { typeof(long), typeof(bool) };
            public async global::System.Threading.Tasks.Task<bool> PrzejmijRachunek(long DSRID, bool CzyPrzejecie)
            {
                var ______arguments = new object[] { DSRID, CzyPrzejecie };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzejmijRachunek", ______typeParameters14 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters15 = new global::System.Type[] { typeof(long), typeof(int) };
            public async global::System.Threading.Tasks.Task<bool> PrzekazRachunek(long DSRID, int OPRIDkomu)
            {
                var ______arguments = new object[] { DSRID, OPRIDkomu };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzekazRachunek", ______typeParameters15 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters16 = new global::System.Type[] { typeof(global::TelraLia.PrzeliczenieRachunku) };
            public async global::System.Threading.Tasks.Task<decimal> PrzeliczRachunekIPodajWartosc(global::TelraLia.PrzeliczenieRachunku P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzeliczRachunekIPodajWartosc", ______typeParameters16 );
                var ______result = await ((global::System.Threading.Tasks.Task<decimal>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters17 = new global::System.Type[] { typeof(int) };
            public async global::System.Threading.Tasks.Task<decimal> ArtGarmaz(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ArtGarmaz", ______typeParameters17 );
                var ______result = await ((global::System.Threading.Tasks.Task<decimal>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters18 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.InfoORecepturze> RecepturaId(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RecepturaId", ______typeParameters18 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.InfoORecepturze>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.StoXRach>> ZajeteStoliki()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZajeteStoliki", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.StoXRach>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rachunek>> ListaRachunkow()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaRachunkow", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rachunek>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters19 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<bool> CzyZamkniety(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyZamkniety", ______typeParameters19 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters20 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<bool> CzyUstawnionyNapiwek(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyUstawnionyNapiwek", ______typeParameters20 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters21 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<int> JakiUstawnionyNapiwek(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("JakiUstawnionyNapiwek", ______typeParameters21 );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters22 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            public async global::System.Threading.Tasks.Task<long> OtworzRachunek(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OtworzRachunek", ______typeParameters22 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters23 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            public async global::System.Threading.Tasks.Task<long> ZmienTypOtwarcia(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienTypOtwarcia", ______typeParameters23 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters24 = new global::System.Type[] { typeof(global::TelraLia.ZapisRachunkuDoHotelu) };
            public async global::System.Threading.Tasks.Task<bool> DopiszHotel(global::TelraLia.ZapisRachunkuDoHotelu dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DopiszHotel", ______typeParameters24 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters25 = new global::System.Type[] { typeof(global::TelraLia.ZapisRachunkuAut) };
            public async global::System.Threading.Tasks.Task<string> zamknijpoaut(global::TelraLia.ZapisRachunkuAut dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("zamknijpoaut", ______typeParameters25 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters26 = new global::System.Type[] { typeof(global::TelraLia.ZapisRachunkuBilet) };
            public async global::System.Threading.Tasks.Task<string> bilet(global::TelraLia.ZapisRachunkuBilet dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("bilet", ______typeParameters26 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters27 = new global::System.Type[] { typeof(global::TelraLia.Podpis) };
            public async global::System.Threading.Tasks.Task<bool> DopiszPodpis(global::TelraLia.Podpis P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DopiszPodpis", ______typeParameters27 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters28 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            public async global::System.Threading.Tasks.Task<bool> OdlozRachunek(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OdlozRachunek", ______typeParameters28 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters29 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            public async global::System.Threading.Tasks.Task<long> ZamknijRachunek(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZamknijRachunek", ______typeParameters29 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters30 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<long> WstepnyRachunek(long DSR_ID)
            {
                var ______arguments = new object[] { DSR_ID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WstepnyRachunek", ______typeParameters30 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters31 = new global::System.Type[] { typeof(global::TelraLia.IdRachunkow) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> PolaczRachunek(global::TelraLia.IdRachunkow dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PolaczRachunek", ______typeParameters31 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters32 = new global::System.Type[] { typeof(global::TelraLia.IdRachunkow) };
            public async global::System.Threading.Tasks.Task<bool> PodzielRachunek(global::TelraLia.IdRachunkow dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PodzielRachunek", ______typeParameters32 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters33 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<decimal> IlePunktow(long DSRID)
            {
                var ______arguments = new object[] { DSRID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("IlePunktow", ______typeParameters33 );
                var ______result = await ((global::System.Threading.Tasks.Task<decimal>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters34 = new global::System.Type[] { typeof(long), typeof(string), typeof(byte), typeof(int), typeof(string), typeof(string) };
            public async global::System.Threading.Tasks.Task<bool> SoftCom(long DSRID, string Transponder, byte FPLID, int TZRID, string AJakoString, string IPterminalaPolcard)
            {
                var ______arguments = new object[] { DSRID, Transponder, FPLID, TZRID, AJakoString, IPterminalaPolcard };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SoftCom", ______typeParameters34 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters35 = new global::System.Type[] { typeof(long), typeof(int), typeof(int) };
            public async global::System.Threading.Tasks.Task<string> hotelgate24(long DSRID, int NumerGoscia, int IDWaluty)
            {
                var ______arguments = new object[] { DSRID, NumerGoscia, IDWaluty };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("hotelgate24", ______typeParameters35 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters36 = new global::System.Type[] { typeof(long), typeof(string), typeof(string) };
            public async global::System.Threading.Tasks.Task<string> s4hcard(long DSRID, string KluczStacji, string IdentyfikatorKlienta)
            {
                var ______arguments = new object[] { DSRID, KluczStacji, IdentyfikatorKlienta };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("s4hcard", ______typeParameters36 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters37 = new global::System.Type[] { typeof(long), typeof(string) };
            public async global::System.Threading.Tasks.Task<bool> BlokRachDod(long DSRID, string Urzadzenie)
            {
                var ______arguments = new object[] { DSRID, Urzadzenie };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("BlokRachDod", ______typeParameters37 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters38 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<bool> BlokRachUsun(long DSRID)
            {
                var ______arguments = new object[] { DSRID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("BlokRachUsun", ______typeParameters38 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters39 = new global::System.Type[] { typeof(global::TelraLia.ListaGratisow) };
            public async global::System.Threading.Tasks.Task<bool> WpiszGratisy(global::TelraLia.ListaGratisow G)
            {
                var ______arguments = new object[] { G };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WpiszGratisy", ______typeParameters39 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters40 = new global::System.Type[] { typeof(long), typeof(string) };
            public async global::System.Threading.Tasks.Task<bool> StornoRachunek(long id, string Powod)
            {
                var ______arguments = new object[] { id, Powod };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StornoRachunek", ______typeParameters40 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters41 = new global::System.Type[] { typeof(long), typeof(long) };
            public async global::System.Threading.Tasks.Task<bool> CzyJestZamowione(long DSLID, long DSRID)
            {
                var ______arguments = new object[] { DSLID, DSRID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyJestZamowione", ______typeParameters41 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters42 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Linijka>> LinijkiRachunku(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LinijkiRachunku", ______typeParameters42 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Linijka>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters43 = new global::System.Type[] { typeof(long), typeof(string) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> UsunLinijke(long id, string PowodStorna)
            {
                var ______arguments = new object[] { id, PowodStorna };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UsunLinijke", ______typeParameters43 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters44 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> ZmienIlosc(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienIlosc", ______typeParameters44 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters45 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> ZmienRabat(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienRabat", ______typeParameters45 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters46 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> ZmienOpis(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienOpis", ______typeParameters46 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters47 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> ZmienAtrybuty(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienAtrybuty", ______typeParameters47 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters48 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            public async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> DodajLinijke(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DodajLinijke", ______typeParameters48 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters49 = new global::System.Type[] { typeof(global::TelraLia.Rozkaz) };
            public async global::System.Threading.Tasks.Task<long> WyslijRozkaz(global::TelraLia.Rozkaz rozkaz)
            {
                var ______arguments = new object[] { rozkaz };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WyslijRozkaz", ______typeParameters49 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters50 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rozkaz>> Rozkazy(long dsrId)
            {
                var ______arguments = new object[] { dsrId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Rozkazy", ______typeParameters50 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rozkaz>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters51 = new global::System.Type[] { typeof(int) };
            public async global::System.Threading.Tasks.Task<bool> UsunRozkaz(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UsunRozkaz", ______typeParameters51 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters52 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<bool> UsunBlokade(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UsunBlokade", ______typeParameters52 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters53 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<bool> ZalozBlokade(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZalozBlokade", ______typeParameters53 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters54 = new global::System.Type[] { typeof(long) };
            public async global::System.Threading.Tasks.Task<bool> AktualizujBlokade(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("AktualizujBlokade", ______typeParameters54 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            public async global::System.Threading.Tasks.Task<bool> OtworzZmiane()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OtworzZmiane", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters55 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<int> global::ZenvaTix.IApiInterface.ZnajdzKlienta(string KartaKlienta)
            {
                var ______arguments = new object[] { KartaKlienta };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZnajdzKlienta", ______typeParameters55 );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.GetZaokr()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetZaokr", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters56 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.SendMessage(string S)
            {
                var ______arguments = new object[] { S };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SendMessage", ______typeParameters56 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.Wersja()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Wersja", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.Wersjafull()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Wersjafull", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.StaNR()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StaNR", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<byte[]> global::ZenvaTix.IApiInterface.DownloadApp()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DownloadApp", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<byte[]>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters57 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<global::TelraLia.Operator> global::ZenvaTix.IApiInterface.LoginAsync(string password)
            {
                var ______arguments = new object[] { password };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LoginAsync", ______typeParameters57 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.Operator>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<long> global::ZenvaTix.IApiInterface.CzyOtwartaZmiana()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyOtwartaZmiana", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.CzyGlowneStanowisko()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyGlowneStanowisko", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters58 = new global::System.Type[] { typeof(int) };
            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Uprawnienia>> global::ZenvaTix.IApiInterface.ListaUprawnien(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaUprawnien", ______typeParameters58 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Uprawnienia>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters59 = new global::System.Type[] { typeof(int) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.logout(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("logout", ______typeParameters59 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters60 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.Czyopzam(string id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Czyopzam", ______typeParameters60 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Wiadomosc>> global::ZenvaTix.IApiInterface.Wiadomosci()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Wiadomosci", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Wiadomosc>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Jezyk>> global::ZenvaTix.IApiInterface.Jezyki()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Jezyki", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Jezyk>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters61 = new global::System.Type[] { typeof(int) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.Odczytaj(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Odczytaj", ______typeParameters61 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Klawisz>> global::ZenvaTix.IApiInterface.Klawisze()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Klawisze", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Klawisz>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Ekran>> global::ZenvaTix.IApiInterface.Ekrany()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Ekrany", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Ekran>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Przycisk>> global::ZenvaTix.IApiInterface.Przyciski()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Przyciski", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Przycisk>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEL>> global::ZenvaTix.IApiInterface.CennikiFull()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CennikiFull", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEL>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEN>> global::ZenvaTix.IApiInterface.GetCEN()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetCEN", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CEN>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<int> global::ZenvaTix.IApiInterface.IDAktualnegoCEnnika()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("IDAktualnegoCEnnika", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<int> global::ZenvaTix.IApiInterface.IDEkranuStartowego()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("IDEkranuStartowego", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Artykul>> global::ZenvaTix.IApiInterface.Artykuly()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Artykuly", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Artykul>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AXK>> global::ZenvaTix.IApiInterface.ListaAXK()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaAXK", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AXK>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AKK>> global::ZenvaTix.IApiInterface.ListaAKK()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaAKK", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.AKK>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Punkty>> global::ZenvaTix.IApiInterface.GetPunkty()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPunkty", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Punkty>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rabat>> global::ZenvaTix.IApiInterface.Rabaty()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Rabaty", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rabat>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.LinijkaZestawu>> global::ZenvaTix.IApiInterface.Zel()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Zel", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.LinijkaZestawu>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.GrupaModyfikacji>> global::ZenvaTix.IApiInterface.Zgm()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Zgm", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.GrupaModyfikacji>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>> global::ZenvaTix.IApiInterface.Aru()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Aru", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.TypOtwarcia>> global::ZenvaTix.IApiInterface.TypyOtwarcia()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("TypyOtwarcia", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.TypOtwarcia>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.TypZamkniecia>> global::ZenvaTix.IApiInterface.TypyZamkniecia()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("TypyZamkniecia", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.TypZamkniecia>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.SposobAutoryzacjiTransakcjiFull>> global::ZenvaTix.IApiInterface.sau()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("sau", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<global::TelraLia.SposobAutoryzacjiTransakcjiFull>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<int>> global::ZenvaTix.IApiInterface.TXS()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("TXS", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.IEnumerable<int>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>> global::ZenvaTix.IApiInterface.Kategorie()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Kategorie", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.KNF>> global::ZenvaTix.IApiInterface.Knf()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Knf", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.KNF>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Operator>> global::ZenvaTix.IApiInterface.Operatorzy()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Operatorzy", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Operator>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<int> global::ZenvaTix.IApiInterface.CennikDlaStanowiska()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CennikDlaStanowiska", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>> global::ZenvaTix.IApiInterface.Kategorieall()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Kategorieall", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kategoria>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisDoKuchni>> global::ZenvaTix.IApiInterface.Opisy()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Opisy", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisDoKuchni>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisyStorn>> global::ZenvaTix.IApiInterface.OpisyStorn()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OpisyStorn", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.OpisyStorn>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FEB>> global::ZenvaTix.IApiInterface.GetFEB()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetFEB", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FEB>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FormaPlatnosci>> global::ZenvaTix.IApiInterface.FormyPlatnosci()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("FormyPlatnosci", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.FormaPlatnosci>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters62 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.Semafor(string Nazwa)
            {
                var ______arguments = new object[] { Nazwa };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Semafor", ______typeParameters62 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters63 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Napis>> global::ZenvaTix.IApiInterface.ListaNapisow(string lang)
            {
                var ______arguments = new object[] { lang };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaNapisow", ______typeParameters63 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Napis>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters64 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Meldunek>> global::ZenvaTix.IApiInterface.ListaMeldunkow(string Pokoj)
            {
                var ______arguments = new object[] { Pokoj };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaMeldunkow", ______typeParameters64 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Meldunek>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Parametry>> global::ZenvaTix.IApiInterface.Parametry()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Parametry", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Parametry>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Stolik>> global::ZenvaTix.IApiInterface.Stoliki()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Stoliki", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Stolik>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.UKS>> global::ZenvaTix.IApiInterface.Uks()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Uks", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.UKS>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters65 = new global::System.Type[] { typeof(int) };
            async global::System.Threading.Tasks.Task<byte[]> global::ZenvaTix.IApiInterface.Obrazek(int obrId)
            {
                var ______arguments = new object[] { obrId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Obrazek", ______typeParameters65 );
                var ______result = await ((global::System.Threading.Tasks.Task<byte[]>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>> global::ZenvaTix.IApiInterface.Kontrahenci()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Kontrahenci", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters66 = new global::System.Type[] { typeof(string) };
            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>> global::ZenvaTix.IApiInterface.OdczytajKarte(string numer)
            {
                var ______arguments = new object[] { numer };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OdczytajKarte", ______typeParameters66 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Kontrahent>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CTL>> global::ZenvaTix.IApiInterface.Ctl()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Ctl", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.CTL>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.ArtykulGarmaz>> global::ZenvaTix.IApiInterface.ArtGarmaz()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ArtGarmaz", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.ArtykulGarmaz>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>> global::ZenvaTix.IApiInterface.GetPrzypisane()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPrzypisane", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<int>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters67 = new global::System.Type[] { typeof(global::TelraLia.SprawdzenieRZL) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO(global::TelraLia.SprawdzenieRZL obiektSPR)
            {
                var ______arguments = new object[] { obiektSPR };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyMoznaDodacRachunekDoRZLzRestrykcjaDlaRO", ______typeParameters67 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters68 = new global::System.Type[] { typeof(global::TelraLia.ZmianaNapiwku) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.ZmienNapiwek(global::TelraLia.ZmianaNapiwku P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienNapiwek", ______typeParameters68 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters69 = new global::System.Type[] { typeof(global::TelraLia.PrzeliczenieRachunku) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.PrzeliczRachunek(global::TelraLia.PrzeliczenieRachunku P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzeliczRachunek", ______typeParameters69 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters70 = new global::System.Type[] { typeof(long), typeof(bool) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.PrzejmijRachunek(long DSRID, bool CzyPrzejecie)
            {
                var ______arguments = new object[] { DSRID, CzyPrzejecie };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzejmijRachunek", ______typeParameters70 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters71 = new global::System.Type[] { typeof(long), typeof(int) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.PrzekazRachunek(long DSRID, int OPRIDkomu)
            {
                var ______arguments = new object[] { DSRID, OPRIDkomu };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzekazRachunek", ______typeParameters71 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters72 = new global::System.Type[] { typeof(global::TelraLia.PrzeliczenieRachunku) };
            async global::System.Threading.Tasks.Task<decimal> global::ZenvaTix.IApiInterface.PrzeliczRachunekIPodajWartosc(global::TelraLia.PrzeliczenieRachunku P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PrzeliczRachunekIPodajWartosc", ______typeParameters72 );
                var ______result = await ((global::System.Threading.Tasks.Task<decimal>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters73 = new global::System.Type[] { typeof(int) };
            async global::System.Threading.Tasks.Task<decimal> global::ZenvaTix.IApiInterface.ArtGarmaz(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ArtGarmaz", ______typeParameters73 );
                var ______result = await ((global::System.Threading.Tasks.Task<decimal>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters74 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<global::TelraLia.InfoORecepturze> global::ZenvaTix.IApiInterface.RecepturaId(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("RecepturaId", ______typeParameters74 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.InfoORecepturze>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.StoXRach>> global::ZenvaTix.IApiInterface.ZajeteStoliki()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZajeteStoliki", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.StoXRach>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rachunek>> global::ZenvaTix.IApiInterface.ListaRachunkow()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ListaRachunkow", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rachunek>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters75 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.CzyZamkniety(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyZamkniety", ______typeParameters75 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters76 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.CzyUstawnionyNapiwek(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyUstawnionyNapiwek", ______typeParameters76 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters77 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<int> global::ZenvaTix.IApiInterface.JakiUstawnionyNapiwek(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("JakiUstawnionyNapiwek", ______typeParameters77 );
                var ______result = await ((global::System.Threading.Tasks.Task<int>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters78 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            async global::System.Threading.Tasks.Task<long> global::ZenvaTix.IApiInterface.OtworzRachunek(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OtworzRachunek", ______typeParameters78 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters79 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            async global::System.Threading.Tasks.Task<long> global::ZenvaTix.IApiInterface.ZmienTypOtwarcia(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienTypOtwarcia", ______typeParameters79 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters80 = new global::System.Type[] { typeof(global::TelraLia.ZapisRachunkuDoHotelu) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.DopiszHotel(global::TelraLia.ZapisRachunkuDoHotelu dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DopiszHotel", ______typeParameters80 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters81 = new global::System.Type[] { typeof(global::TelraLia.ZapisRachunkuAut) };
            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.zamknijpoaut(global::TelraLia.ZapisRachunkuAut dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("zamknijpoaut", ______typeParameters81 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters82 = new global::System.Type[] { typeof(global::TelraLia.ZapisRachunkuBilet) };
            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.bilet(global::TelraLia.ZapisRachunkuBilet dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("bilet", ______typeParameters82 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters83 = new global::System.Type[] { typeof(global::TelraLia.Podpis) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.DopiszPodpis(global::TelraLia.Podpis P)
            {
                var ______arguments = new object[] { P };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DopiszPodpis", ______typeParameters83 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters84 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.OdlozRachunek(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OdlozRachunek", ______typeParameters84 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters85 = new global::System.Type[] { typeof(global::TelraLia.Rachunek) };
            async global::System.Threading.Tasks.Task<long> global::ZenvaTix.IApiInterface.ZamknijRachunek(global::TelraLia.Rachunek rachunek)
            {
                var ______arguments = new object[] { rachunek };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZamknijRachunek", ______typeParameters85 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters86 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<long> global::ZenvaTix.IApiInterface.WstepnyRachunek(long DSR_ID)
            {
                var ______arguments = new object[] { DSR_ID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WstepnyRachunek", ______typeParameters86 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters87 = new global::System.Type[] { typeof(global::TelraLia.IdRachunkow) };
            async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> global::ZenvaTix.IApiInterface.PolaczRachunek(global::TelraLia.IdRachunkow dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PolaczRachunek", ______typeParameters87 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters88 = new global::System.Type[] { typeof(global::TelraLia.IdRachunkow) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.PodzielRachunek(global::TelraLia.IdRachunkow dane)
            {
                var ______arguments = new object[] { dane };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("PodzielRachunek", ______typeParameters88 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters89 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<decimal> global::ZenvaTix.IApiInterface.IlePunktow(long DSRID)
            {
                var ______arguments = new object[] { DSRID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("IlePunktow", ______typeParameters89 );
                var ______result = await ((global::System.Threading.Tasks.Task<decimal>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters90 = new global::System.Type[] { typeof(long), typeof(string), typeof(byte), typeof(int), typeof(string), typeof(string) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.SoftCom(long DSRID, string Transponder, byte FPLID, int TZRID, string AJakoString, string IPterminalaPolcard)
            {
                var ______arguments = new object[] { DSRID, Transponder, FPLID, TZRID, AJakoString, IPterminalaPolcard };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("SoftCom", ______typeParameters90 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters91 = new global::System.Type[] { typeof(long), typeof(int), typeof(int) };
            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.hotelgate24(long DSRID, int NumerGoscia, int IDWaluty)
            {
                var ______arguments = new object[] { DSRID, NumerGoscia, IDWaluty };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("hotelgate24", ______typeParameters91 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters92 = new global::System.Type[] { typeof(long), typeof(string), typeof(string) };
            async global::System.Threading.Tasks.Task<string> global::ZenvaTix.IApiInterface.s4hcard(long DSRID, string KluczStacji, string IdentyfikatorKlienta)
            {
                var ______arguments = new object[] { DSRID, KluczStacji, IdentyfikatorKlienta };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("s4hcard", ______typeParameters92 );
                var ______result = await ((global::System.Threading.Tasks.Task<string>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters93 = new global::System.Type[] { typeof(long), typeof(string) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.BlokRachDod(long DSRID, string Urzadzenie)
            {
                var ______arguments = new object[] { DSRID, Urzadzenie };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("BlokRachDod", ______typeParameters93 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters94 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.BlokRachUsun(long DSRID)
            {
                var ______arguments = new object[] { DSRID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("BlokRachUsun", ______typeParameters94 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters95 = new global::System.Type[] { typeof(global::TelraLia.ListaGratisow) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.WpiszGratisy(global::TelraLia.ListaGratisow G)
            {
                var ______arguments = new object[] { G };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WpiszGratisy", ______typeParameters95 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters96 = new global::System.Type[] { typeof(long), typeof(string) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.StornoRachunek(long id, string Powod)
            {
                var ______arguments = new object[] { id, Powod };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("StornoRachunek", ______typeParameters96 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters97 = new global::System.Type[] { typeof(long), typeof(long) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.CzyJestZamowione(long DSLID, long DSRID)
            {
                var ______arguments = new object[] { DSLID, DSRID };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CzyJestZamowione", ______typeParameters97 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters98 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Linijka>> global::ZenvaTix.IApiInterface.LinijkiRachunku(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("LinijkiRachunku", ______typeParameters98 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Linijka>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters99 = new global::System.Type[] { typeof(long), typeof(string) };
            async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> global::ZenvaTix.IApiInterface.UsunLinijke(long id, string PowodStorna)
            {
                var ______arguments = new object[] { id, PowodStorna };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UsunLinijke", ______typeParameters99 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters100 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> global::ZenvaTix.IApiInterface.ZmienIlosc(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienIlosc", ______typeParameters100 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters101 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> global::ZenvaTix.IApiInterface.ZmienRabat(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienRabat", ______typeParameters101 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters102 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> global::ZenvaTix.IApiInterface.ZmienOpis(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienOpis", ______typeParameters102 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters103 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> global::ZenvaTix.IApiInterface.ZmienAtrybuty(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZmienAtrybuty", ______typeParameters103 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters104 = new global::System.Type[] { typeof(global::TelraLia.Linijka) };
            async global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji> global::ZenvaTix.IApiInterface.DodajLinijke(global::TelraLia.Linijka linijka)
            {
                var ______arguments = new object[] { linijka };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DodajLinijke", ______typeParameters104 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::TelraLia.WynikOperacji>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters105 = new global::System.Type[] { typeof(global::TelraLia.Rozkaz) };
            async global::System.Threading.Tasks.Task<long> global::ZenvaTix.IApiInterface.WyslijRozkaz(global::TelraLia.Rozkaz rozkaz)
            {
                var ______arguments = new object[] { rozkaz };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("WyslijRozkaz", ______typeParameters105 );
                var ______result = await ((global::System.Threading.Tasks.Task<long>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters106 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rozkaz>> global::ZenvaTix.IApiInterface.Rozkazy(long dsrId)
            {
                var ______arguments = new object[] { dsrId };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("Rozkazy", ______typeParameters106 );
                var ______result = await ((global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::TelraLia.Rozkaz>>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters107 = new global::System.Type[] { typeof(int) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.UsunRozkaz(int id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UsunRozkaz", ______typeParameters107 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters108 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.UsunBlokade(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("UsunBlokade", ______typeParameters108 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters109 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.ZalozBlokade(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ZalozBlokade", ______typeParameters109 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            private static readonly global::System.Type[] ______typeParameters110 = new global::System.Type[] { typeof(long) };
            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.AktualizujBlokade(long id)
            {
                var ______arguments = new object[] { id };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("AktualizujBlokade", ______typeParameters110 );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }

            async global::System.Threading.Tasks.Task<bool> global::ZenvaTix.IApiInterface.OtworzZmiane()
            {
                var ______arguments = new object[] {  };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("OtworzZmiane", global::System.Array.Empty<global::System.Type>() );
                var ______result = await ((global::System.Threading.Tasks.Task<bool>)______func(Client, ______arguments)).ConfigureAwait(false);
                return ______result;
            }
        }
    }
}
#pragma warning restore 1591
