/*
 * Holds the POS client's shared static state and the helpers that read it. It tracks connectivity
 * and raises events only on a real change. It stores offline-to-server ID remappings in a lazily
 * opened local LiteDB file. It caches dictionaries loaded from the server, such as articles,
 * prepared-food stock, operators, categories and price lists, and picks a price by the active
 * price list, the minute of the day and the weekday. It also checks permissions, chooses the UI
 * language and resets session state on logout. The LiteDB property must be read once before the
 * remapping helpers run, because they lock on the same field, and locking a null reference throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ZenvaTix.Fragments;
using Android.App;
using TelraLia;
using Xamarin.Essentials;

namespace ZenvaTix;

public static partial class Stale
{
    /// <summary>
    /// Static flags in this class are process-wide, so every screen that reads or sets them shares
    /// one value for the whole app session.
    /// </summary>
    public static bool CzyPokazalemKomunikat = false;
    #region Stale

        #region AddOnRest
        public static bool CzyDebugZewnetrzny = true;
        #endregion

        #region MenuGlowne
        public static bool CzyPrzypomnienieONipie = false;
        #endregion

        #region AktualizacjaGarmazerki
        public static bool CzyAktualizowacGarmazerkeNaKlawiszach = true;
        #endregion

        public static bool CzyPokazalemKomunikatPrzyBledzieLinijki = false;

    #region Napiwki
    
    private static int m_PrzypisanyNapiwek = 0;
    
    #endregion

    #endregion

    #region Aplikacja
    
        #region Static

            #region EkranProduktyDrzewo
            private static LiteDBHelper db;
            internal static int zgmId;
            internal static DateTime czas;
            internal static string kod;

            /// <summary>
            /// Subscribes to Xamarin.Essentials connectivity changes and seeds CzyPracaOnline with
            /// the current state. Calling it twice adds a second handler, and each network change
            /// then sets the flag twice; the second set raises no event because the value is
            /// unchanged.
            /// </summary>
            public static void UstawZdarzeniePolaczenia()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            CzyPracaOnline = CzyJestemPolaczonySprawdz;
        }

            private static void Connectivity_ConnectivityChanged(object sender,ConnectivityChangedEventArgs e)
            {
                // Unknown access counts as offline as well as None, matching the rule in
                // CzyJestemPolaczonySprawdz.
                bool BrakSieci = e.NetworkAccess == NetworkAccess.None || e.NetworkAccess == NetworkAccess.Unknown;
                // Goes through the CzyPracaOnline setter, so ZmianaStanuPolaczenia fires only when
                // the state actually flips.
                Stale.CzyPracaOnline = !BrakSieci;
            }
        public static void WywolajZdarzenieMaszWiadomosci()
        {
            // Raised with a null sender; nothing happens when no handler is subscribed.
            MaszWiadomosci?.Invoke(null, EventArgs.Empty);
        }
        public static event EventHandler MaszWiadomosci= null;

        /// <summary>
        /// Records that an offline-created DSR ID was replaced by a server ID. It locks on the
        /// shared LiteDB instance, so the LiteDB property must already have created it.
        /// </summary>
        public static void DodajPrzekodowanieDSRID(Int64 Stare, Int64 Nowe)
        {
            lock (db)
            {
                db.DodajPrzekodowanieDSR(new TelraLia.PrzekodowanieOffline(Stare, Nowe));

            }
        }

        /// <summary>
        /// Same as DodajPrzekodowanieDSRID but for DSL IDs, serialised on the same db lock.
        /// </summary>
        public static void DodajPrzekodowanieDSLID(Int64 Stare, Int64 Nowe)
        {
            lock (db)
            {
                db.DodajPrzekodowanieDSL(new TelraLia.PrzekodowanieOffline(Stare, Nowe));

            }
        }

        /// <summary>
        /// Looks up the server ID that replaced an offline DSR ID; what is returned when no mapping
        /// exists depends on LiteDBHelper.
        /// </summary>
        public static Int64 PobierzNowyDSR(Int64 Stary)
        {
            lock (db)
            {
                return db.ZnajdzPrzekodowanieDSR(Stary);

            }
	}
        public static Int64 PobierzNowyDSL(Int64 Stary)
        {
            lock (db)
            {
                return db.ZnajdzPrzekodowanieDSL(Stary);

            }
        }

            /// <summary>
            /// Lazily creates the helper on the first read, backed by localdata.db in the app's
            /// local data folder; later reads return the same instance.
            /// </summary>
            public static LiteDBHelper LiteDB
            {
                get
                {
                    if (db == null)
                    {
                        var dbPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "localdata.db");
                        db = new LiteDBHelper(dbPath);
                    }
                    return db;
                }
            }
        #endregion
            
            #region Home
                public static event EventHandler SlownikiZaladowaneEvent=null;
            /// <summary>
            /// Every set raises SlownikiZaladowaneEvent, even when the value does not change, and
            /// passes the boxed bool as the event sender instead of an object reference.
            /// </summary>
            public static bool SlownikiZaladowane
            {
                get
                {
                    return m_SlownikiZaladowane;
                }
                set
                {
                    m_SlownikiZaladowane = value;
                    SlownikiZaladowaneEvent?.Invoke(m_SlownikiZaladowane, EventArgs.Empty);
                }
            }

    #endregion

    #region ZamowienieOfflineOnline

    public static int AktywnaLinijka { get; internal set; }
    #endregion

    #endregion

    #region Stanowisko
    
        #region Static
        public static string Server { get; set; }
        public static string StaNR { get; set; }

        public static string ApiKey { get; internal set; }
        public static List<Uprawnienia> ListaUprawnien { get; set; }
        /// <summary>
        /// Keyed by article ID; the SortedList gives ordered keys and binary-search lookup in
        /// TryGetValue.
        /// </summary>
        public static SortedList<int, Artykul> Artykuly { get; } = new SortedList<int, Artykul>();
        public static SortedList<int, ArtykulGarmaz> ArtGarmaz { get; } = new SortedList<int, ArtykulGarmaz>();
        public static DateTime DataOstatniegoOdswiezeniaGarmazerki = DateTime.MinValue;
        /// <summary>
        /// Guard flag: a refresh in progress makes further AktualizujGarmaz calls return at once
        /// and makes DaneArtykuluDlaGarmazerki return null.
        /// </summary>
        public static bool TerazAktualizujeGarmazerke = false;

        internal static List<Kontrahent> Kontrahenci = new List<Kontrahent>();

        public static SortedList<int, Operator> Operators = new SortedList<int, Operator>();

        /// <summary>
        /// Fetches the prepared-food article list over Refit with GZip decompression and replaces
        /// ArtGarmaz in one locked step. Any failure is swallowed, and the old contents and
        /// timestamp stay as they were; the guard flag is cleared in finally on every path.
        /// </summary>
        public static async void AktualizujGarmaz()
        {
            if (TerazAktualizujeGarmazerke) return;
            TerazAktualizujeGarmazerke = true;
            try
            {
                HttpClientHandler clientHandler = new HttpClientHandler();
                clientHandler.AutomaticDecompression = DecompressionMethods.GZip;
                using (var httpClient = new HttpClient(clientHandler))
                {
                    try
                    {
                        httpClient.BaseAddress = new System.Uri(Server);
                        httpClient.DefaultRequestHeaders.Add("Authorization", ApiKey);
                        httpClient.DefaultRequestHeaders.Add("UserID", "");
                        var api = Refit.RestService.For<IApiInterface>(httpClient);
                        var garmaz = await api.ArtGarmaz().ConfigureAwait(false);
                        if (garmaz != null)
                        {
                            // The timestamp is updated only after a non-null response, so a failed
                            // call leaves the previous refresh time in place.
                            DataOstatniegoOdswiezeniaGarmazerki = DateTime.Now;
                            // The whole clear-and-refill runs under the lock, so a reader that
                            // also locks ArtGarmaz never sees a half-filled list.
                            lock (ArtGarmaz)
                            {
                                ArtGarmaz.Clear();
                                foreach (var Y in garmaz)
                                {
                                    // When the response holds duplicate SXA_ARTID values, only the
                                    // first one is kept, because Add would throw on a repeated
                                    // key.
                                    if (!ArtGarmaz.ContainsKey(Y.SXA_ARTID))
                                    {
                                        ArtGarmaz.Add(Y.SXA_ARTID, Y);
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                TerazAktualizujeGarmazerke = false;
            }
        }
        /// <summary>
        /// Returns null in three cases: a refresh is running, the ID is not cached, or the lookup
        /// throws.
        /// </summary>
        public static ArtykulGarmaz DaneArtykuluDlaGarmazerki(int ARTID)
        {
            try
            {
                if (TerazAktualizujeGarmazerke) return null;
                ArtykulGarmaz AG = null;
                lock (ArtGarmaz)
                {
                    if (!ArtGarmaz.TryGetValue(ARTID,out AG))
                    {
                        return null;
                    }
                }
                return AG;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null for an unknown operator ID.
        /// </summary>
        public static Operator DaneOperatora(int OPRID)
        {
            Operator op = null;
            if (Operators.TryGetValue(OPRID, out op))
            {
                return op;
            }
            return null;
        }


        public static List<int> ARU { get; set; }
        public static List<int> Przypisane { get; set; }

        public static List<AXK> ListaAXK { get; set; }

        public static List<AKK> ListaAKK { get; set; }

        public static List<Punkty> ListaPunktow { get; set; }
        public static List<GrupaModyfikacji> Zgm { get; set; }
        public static List<LinijkaZestawu> Zel { get; set; }
        public static List<Klawisz> Klawisze { get; set; }
        public static List<Ekran> Ekrany { get; set; }
        public static List<Przycisk> Przyciski { get; set; }
        public static List<TypOtwarcia> TypyOtwarcia { get; set; }
        public static List<TypZamkniecia> TypyZamkniecia { get; set; }
        public static List<int> TXS { get; set; }
        
        public static List<FormaPlatnosci> FormyPlatnosci { get; set; }
        public static List<Rabat> Rabaty { get; set; }
        public static List<Rachunek> Kelnerzy{ get; set; }
        public static List<StoXRach> ZajeteStoliki { get; set; }

        #region EkranyPOS

        public static int EkranStartowy { get; set; } = 1;
        public static bool EkranyPOS { get; set; } = true;
        public static int OstatniaWybranaKategoria = 0;
        public static int OstatniWybranyEkran = 0;

        #endregion

        #region CENY
        
        public static List<CEN> Cenniki = new List<CEN>();
        public static SortedList<int, List<CEL>> CenyFull
        {
            get
            {
                return m_CenyFull;
            }
        }

        
        /// <summary>
        /// Returns the cached rows for a price list, or a new empty list when the ID is unknown, so
        /// callers can filter it without a null check; items added to that empty list are not kept
        /// in the cache.
        /// </summary>
        public static List<CEL> CenyFullDlaCennika(int CENID)
        {
            List<CEL> Ceny;
            
            if (m_CenyFull.TryGetValue(CENID, out Ceny))
                return Ceny;
            return new List<CEL>();
        }
        
        #endregion

        public static List<Kategoria> Kategorie { get; set; }
        public static List<Kategoria> KategorieAll { get; set; }

        public static List<Jezyk> Jezyki = new List<Jezyk>();

            #region Rachunek
            internal static List<Rachunek> ListaRachunkow = new List<Rachunek>();
            internal static List<Rachunek> OstatniaListaRachunkow = new List<Rachunek>();
            private static Rachunek m_Rachunek { get; set; }
            public static Rachunek Rachunek
            {
                get
                {
                    lock (LockRachunek)
                    {
                        return m_Rachunek;
                    }
                }
                set
                {
                    lock (LockRachunek)
                    {
                        m_Rachunek = value;
                    }
                }
            }

            public static object LockRachunek=new object();
            private static List<long> m_ListaDsrId = new List<long>();

            public static List<long> ListaDsrId
            {
                get
                {
                    return m_ListaDsrId;
                }
                set
                {
                    m_ListaDsrId=value;
                }
            }

            public static Dictionary<long, DateTime> listaZaplaconych { get; set; } = new Dictionary<long, DateTime>();
            public static List<CTL> listaCtl { get; set; }
            public static List<Stolik> stoliki { get; set; }

            #endregion
                        
        public static int WybranyCTLID = 1;

        /// <summary>
        /// Takes the category IDs linked to the article through ListaAXK and returns the first
        /// category of group 1 (KAT_KGRID == 1) among them, or null when none matches.
        /// </summary>
        public static Kategoria KategoriaDlaArtykulu(int ARTID)
        {
            var zn=from X in KategorieAll where X.KAT_KGRID==1 && (from Y in ListaAXK where Y.AXK_ARTID==ARTID select Y.AXK_KATID).Contains(X.KAT_ID) select X;
                                    if (zn==null) return null;
                                    if (zn.Count()==0) return null;
                                    return zn.FirstOrDefault();
        }

        /// <summary>
        /// Decides whether an article may be rung up. When an Artykul is passed, its ID overrides
        /// ARTID. ID 0 and IDs listed in ARU are refused. When zero prices are not hidden, anything
        /// else passes. Otherwise a known price result passes at once. If not, the price used is
        /// the catalog price when catalog prices are not hidden, and the price-list price when they
        /// are. A price that is zero or lower passes only for an open-price article.
        /// </summary>
        public static bool CzyArtykulPowinienDacSieZabonowac(int ARTID, Artykul SprawdzanyArtykul)
        {
            if(SprawdzanyArtykul!=null)
            {
                ARTID = SprawdzanyArtykul.ART_ID;
            }
            if (ARTID == 0) return false;
            if (ARU.Contains(ARTID)) return false;
            if (!Parametry.PAR_CzyUkrywacCenyZerowe) return true;
            EnumWynikSzukaniaCeny Wynik;
            decimal CenaP = CenaTowaruDlaCennika(ARTID, Stale.AktualnyCENID, out Wynik);
            
            if (Wynik == EnumWynikSzukaniaCeny.WiemNaPewnoZeArtPosiadaDowolnaCenePBC) return true;
            // The cache lookup runs only when no article was passed in; an ID missing from
            // Artykuly is refused.
            if (SprawdzanyArtykul == null)
            {
                if (!Artykuly.TryGetValue(ARTID, out SprawdzanyArtykul)) return false;
            }
            if (!Stale.Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS)
            {
                CenaP = SprawdzanyArtykul.ART_CenaKatalogowa;
            }
            if (CenaP <= 0)
            {
                if (SprawdzanyArtykul.ART_CzyCenaOtwarta) return true;
                return false;
            }
            return true;
        }

        #endregion

        public static bool Zatrzymaj
        {
            get; internal set;
        }

        public static bool CzySlepy { get; set; }
        public static bool CzyCzytnikEAN { get; set; }
        public static bool CzyMoznaUzywacTrybuOffline { get; internal set; }
        public static int SposobOdczytuTaguNFC { get; set; }
        public static Parametry Parametry { get; set; }
        public static bool GrupujLinijki { get; internal set; }
        public static int KelnerID { get; internal set; }
        public static DateTime DataListyRachunkow { get; internal set; }
        public static bool CzyPokazujemyGrafikStolikow { get; internal set; }
        public static long IDZmiany { get; internal set; }
        public static List<OpisDoKuchni> Opisy { get; internal set; }
        public static List<OpisyStorn> OpisyStorn { get; internal set; }
        /// <summary>
        /// Checks the logged-in station's permission list: a matching entry with power Dowolnie or
        /// Stanowiskowo allows the action, while a missing entry or any other power refuses it.
        /// </summary>
        public static bool SprawdzUprawnienia(EnumUprawnienia eUprawnienia,Activity activity)
        {
            Uprawnienia up = Stale.ListaUprawnien.Where(x => x.Nr == eUprawnienia).FirstOrDefault();
            if (up == null) return false;
            if(up.Moc==EnumMocUprawnien.Dowolnie || up.Moc == EnumMocUprawnien.Stanowiskowo)
            {
                return true;
            }
                return false;
        }
        /// <summary>
        /// Asks a second person to authorise: it shows a keypad dialog, logs in with the typed
        /// code, then fetches that operator's permissions. Only power Dowolnie grants the action
        /// here, so Stanowiskowo is stricter than in SprawdzUprawnienia. The returned task stays
        /// pending until the dialog is dismissed.
        /// </summary>
        private static Task<bool> Autoryzuj(EnumUprawnienia eUprawnienia,AndroidX.Fragment.App.FragmentActivity activity)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
  
            List<Uprawnienia> uprawnieniaManagera = new List<Uprawnienia>();
            var dialog = new KlawiaturaFragment();
            dialog.opisLinii = eUprawnienia.ToString();
            dialog.Show(activity.SupportFragmentManager, "login");

            dialog.Dismissed += delegate (object s, DialogEventArgs e)
            {
                TelraLia.Operator user = new TelraLia.Operator();
                RestApi.Api.LoginAsync(e.Text).ContinueWith(t =>
                {
                    // A failed or faulted login call resolves the task as false instead of leaving
                    // it pending.
                    if (!t.IsCompletedSuccessfully) { tcs.TrySetResult(false); return; }
                    user = t.Result;
                    // An operator ID of 0 or below is treated as a failed login.
                    if (user.OPR_ID > 0)
                    {
                        RestApi.Api.ListaUprawnien(user.OPR_ID).ContinueWith(tUprawnienia =>
                        {
                            if (!tUprawnienia.IsCompletedSuccessfully) { tcs.TrySetResult(false); return; }
                            uprawnieniaManagera = tUprawnienia.Result;
                            var up=uprawnieniaManagera.Where(x => x.Nr == eUprawnienia).FirstOrDefault();
                            if(up!=null)
                            {
                                if(up.Moc == EnumMocUprawnien.Dowolnie)
                                {
                                    tcs.TrySetResult(true);
                                }
                            }
                            // TrySetResult ignores every call after the first, so after a true
                            // result above this false has no effect; it only settles the missing
                            // and weaker-power cases.
                            tcs.TrySetResult(false);
                        });
                    }
                    else tcs.TrySetResult(false);
                });
            };

            return tcs.Task;
        }
        #endregion
    
    #region Parametry

        public static List<FEB> FEB;
        public static List<UKS> ListaUKS;

        /// <summary>
        /// True when FEB holds any entry with ID 6; the sibling properties below use the same test
        /// with IDs 1, 3, 4 and 5.
        /// </summary>
        public static bool CzyMamOpoznienie
        {
            get
            {
                var q = from X in FEB where X.FEB_ID == 6 select X;
                if (q == null) return false;
                if (q.Count() == 0) return false;
                return true;
            }
        }
        public static bool CzyMamIlosc
        {
            get
            {
                var q = from X in FEB where X.FEB_ID == 1 select X;
                if (q == null) return false;
                if (q.Count() == 0) return false;
                return true;
            }
        }
        public static bool CzyMamCene
        {
            get
            {
                var q = from X in FEB where X.FEB_ID == 3 select X;
                if (q == null) return false;
                if (q.Count() == 0) return false;
                return true;
            }
        }
        public static bool CzyMamGoscia
        {
            get
            {
                var q = from X in FEB where X.FEB_ID == 4 select X;
                if (q == null) return false;
                if (q.Count() == 0) return false;
                return true;
            }
        }
        public static bool CzyMamKolejnosc
        {
            get
            {
                var q = from X in FEB where X.FEB_ID == 5 select X;
                if (q == null) return false;
                if (q.Count() == 0) return false;
                return true;
            }
        }
        #region WieleJezykow
        
        private static bool m_SlownikiZaladowane=false;
        
        public static List<string> WiadomosciDoPokazania = new List<string>();
        
        #endregion

    #endregion
    #region AlgorytmyInne

        #region Skaner
        private static decimal m_skala=1;
        /// <summary>
        /// The setter clamps the value into the range 1 to 1.5, so setting 2 stores 1.5 and setting
        /// 0.8 stores 1.
        /// </summary>
        public static decimal Skala
        {
            get
            {
                return m_skala;
            }
            set
            {
                m_skala=value;
                if (m_skala < 1) m_skala = 1;
                if (m_skala > 1.5m) m_skala = 1.5m;
            }
        }
        #endregion
    
        #region Siec

        /// <summary>
        /// Reads the platform's network state on every access and does not cache it; None and
        /// Unknown both count as disconnected.
        /// </summary>
        public static bool CzyJestemPolaczonySprawdz
        {
	get
	{
		var current = Connectivity.NetworkAccess;
	        if (current != NetworkAccess.None && current != NetworkAccess.Unknown) return true;
	        return false;
	}
        }

        private static bool? m_CzyPracaOnline = null;
        /// <summary>
        /// The nullable backing field means the state has not been read yet; the first get fills it
        /// from the live check.
        /// </summary>
        public static bool CzyPracaOnline
        {
            get
            {
                if (m_CzyPracaOnline == null)
                {
                    m_CzyPracaOnline = CzyJestemPolaczonySprawdz;
                }
                return (bool)m_CzyPracaOnline;
            }
            set
            {
                var X = value;
                // Before the first value exists, the field is set to the opposite of the incoming
                // value so the comparison below differs. As a result, the very first set always
                // raises ZmianaStanuPolaczenia: setting true on a null field stores false, then
                // true, and fires once.
                if (m_CzyPracaOnline == null)
                {
                    m_CzyPracaOnline = !X;
                }
                if (X != (bool)m_CzyPracaOnline)
                {
                    m_CzyPracaOnline = X;
                    ZmianaStanuPolaczenia?.Invoke(null,EventArgs.Empty);
                }
            }
        }
        public static event EventHandler ZmianaStanuPolaczenia=null;

        #endregion
    
        #region Offline
        private static bool m_CzyPracujeStanowiskoGlowne = true;
        /// <summary>
        /// ZmianaStanuStanowiskaGlownego fires only when the value really changes; setting the same
        /// value twice raises it once.
        /// </summary>
        public static bool CzyPracujeStanowiskoGlowne
        {
            get
            {
                return m_CzyPracujeStanowiskoGlowne;
            }
            set
            {
                var zm = value;
                if (zm != m_CzyPracujeStanowiskoGlowne)
                {
                    m_CzyPracujeStanowiskoGlowne = zm;
                    ZmianaStanuStanowiskaGlownego?.Invoke(null, EventArgs.Empty);
                }
            }
        }
        public static event EventHandler ZmianaStanuStanowiskaGlownego = null;
        #endregion

    #endregion
    #region zwiazaneZMyonline

        public static bool TrwaUpgradeApp = false;
        public static long RZM_IDWybrane { get; set; }
        public static int PrzypisanyNapiwek
        {
            get
            {
                return m_PrzypisanyNapiwek;
            }
            set
            {
                m_PrzypisanyNapiwek = value;
            }
        }
        #endregion

    private static int m_Jezyk = 0;
    
    /// <summary>
    /// A value of 0 means no language has been chosen yet. The first read derives it from the UI
    /// culture: "pl" gives Polish, "ar" gives Arabic and anything else gives English. The result is
    /// cached after that.
    /// </summary>
    public static int Jezyk
    {
        get
        {
            if(m_Jezyk == 0)
            {
                if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "pl")
                {
                    m_Jezyk = Napisy.LangPolish;
                }
                else if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ar")
                {
                    m_Jezyk = Napisy.LangArabic;
                }
                else
                {
                    m_Jezyk = Napisy.LangEnglish;
                }
            }
            return m_Jezyk;
        }
        set
        {
            m_Jezyk = value;
            // Values outside 1 to 3, including 0, fall back to Polish, so a later get never
            // reaches the culture detection again.
            if (m_Jezyk < 1 || m_Jezyk > 3)
            {
                m_Jezyk = Napisy.LangPolish;
            }
        }
    }

    public static byte ZaokraglenieKwot = 2;
    public static string MaskaKwot = "f2";
    public static byte RodzajProceduryZapisu = 0;
    public static byte AktualnaCzescPizzy = 0;
    public static string IpTerminalaPolcard = "";
    public static bool CzyZmieniacKolejnoscWRachunku = false;

    #region PizzaNaPolowki

    // na ile części dzielony jest produkt (pizza na połówki)
    private static byte m_PizzaCzesci = 1;

    public static byte PizzaCzesci
    {
        get
        {
            return m_PizzaCzesci;
        }
        set
        {
            // Zero parts is not allowed and is stored as 1, which means the product is not split.
            m_PizzaCzesci = value > 0 ? value : (byte)1;
        }
    }

    private static byte m_AktualnieUstawionaKolejnoscBonowania = 0;

    public static byte AktualnieUstawionaKolejnoscBonowania
    {
        get
        {
            return m_AktualnieUstawionaKolejnoscBonowania;
        }
        set
        {
            m_AktualnieUstawionaKolejnoscBonowania = value;
        }
    }

        public static bool CzyMozliwaSprzedazTejSamejPizzyNaDwochPolowkach = true;

    public static bool CzyBlokowacSprzedazPonizejStanuGarmazerki = false;
    #endregion

    
    #region Operator
    public static Operator Operator { get; internal set; } = new Operator();
    #endregion

    #region Home

    public static bool CzyAPI { get; set; } = false;
    public static string NEWAPIKey { get; set; } = "";
    public static int SalaID { get; set; } = 0;

    #endregion
    #endregion
    
    #region Ustawienia

    private static int m_CENIDStanowiska = 0;

        public static int InicjalnyCENID = 0;

        public static int CzasAutomatycznegoWyjsciaZRachunkuSekund = 0;

        /// <summary>
        /// Setting the station's price list also makes it the active one; setting 0 makes
        /// AktualnyCENID fall back to InicjalnyCENID.
        /// </summary>
        public static int CENIDStanowiska
        {
            get
            {
                return m_CENIDStanowiska;
            }
            set
            {
                m_CENIDStanowiska = value;
                AktualnyCENID = m_CENIDStanowiska;
            }
        }

        #region Autoryzacja

        public static List<SposobAutoryzacjiTransakcjiFull> Sau { get; internal set; }
        #endregion

        #region Rezerwacja

        public static int StaNRInt = 0;

        #endregion
    #endregion

    #region CenyArtykulow

        #region Artykul

        /// <summary>
        /// Price rows keyed by price-list ID; CenyFullDlaCennika is the safe way to read it.
        /// </summary>
        private static SortedList<int, List<CEL>> m_CenyFull = new SortedList<int, List<CEL>>();

        /// <summary>
        /// Maps .NET's DayOfWeek onto the row's seven per-day flags; any value outside the enum is
        /// treated as not valid.
        /// </summary>
        private static bool CzyPasujeDoDnia(CEL x, DayOfWeek d)
        {
            switch (d)
            {
                case DayOfWeek.Sunday:
                    return x.CEL_CzyNd;
                case DayOfWeek.Monday:
                    return x.CEL_CzyPn;
                case DayOfWeek.Tuesday:
                    return x.CEL_CzyWt;
                case DayOfWeek.Wednesday:
                    return x.CEL_CzySr;
                case DayOfWeek.Thursday:
                    return x.CEL_CzyCz;
                case DayOfWeek.Friday:
                    return x.CEL_CzyPt;
                case DayOfWeek.Saturday:
                    return x.CEL_CzySo;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns one chosen price row when the price can be settled, or every candidate row when
        /// the choice is ambiguous. Candidates are rows of the active price list for this article
        /// that are valid on today's weekday at the current minute of the day, bounds included. For
        /// example, 14:30 gives 870, which matches a row spanning 600 to 900.
        /// </summary>
        public static List<CEL> Cena(int WybranyARTID,int dltId,int WybranyCTLID)
        {
            DateTime D = DateTime.Now;
            // Minutes since midnight, from 0 to 1439, compared against the row's GodzinaOd and
            // GodzinaDo bounds.
            Int16 Godzina = (Int16)(D.Minute + D.Hour * 60);
            DayOfWeek Dzien = D.DayOfWeek;
            
            List<CEL> lista = (from X in CenyFullDlaCennika(Stale.AktualnyCENID) where X.CEL_ARTID == WybranyARTID && Godzina >= X.CEL_GodzinaOd && Godzina <= X.CEL_GodzinaDo && CzyPasujeDoDnia(X, Dzien) select X).ToList();
            // Default row used when no candidate exists; its price is filled from the catalog or
            // set to zero below.
            CEL Cel = new CEL();
            
            // The parameter WybranyCTLID hides the static field of the same name, so only the
            // value passed in is used. For dltId 2 or 3, several candidates are narrowed by that
            // CTLID even when it is 0 or below; for other dltId values, a non-positive CTLID
            // returns the whole list at once.
            if (dltId != 2 && dltId != 3) 
            {
                
            if (lista.Count == 0) //jesli nie zdefiniouwano ograniczeniami
            {
                // With no valid row, the catalog price is used when catalog prices are not hidden;
                // an article missing from Artykuly leaves the default price of the new row.
                if (!Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS)
                {
                    Artykul A = null;
                    if (Artykuly.TryGetValue(WybranyARTID, out A))
                    {
                        Cel.CEL_Cena = A.ART_CenaKatalogowa;
                    }
                }
                else
                {
                    Cel.CEL_Cena = 0;
                }
                // The synthetic row gets content 1 and CTLID 0, so it stands for a plain single
                // unit not tied to any CTL.
                Cel.CEL_Zawartosc = 1;
                Cel.CEL_CTLID = 0;
            }
            else if (lista.Count == 1)
            {
                Cel = lista[0];
            }
            else
            {
                 if (WybranyCTLID > 0)
                {
try
	{
		Cel = (from X in lista where X.CEL_ARTID == WybranyARTID && X.CEL_CTLID == WybranyCTLID select X).FirstOrDefault();
		// No row matches the requested CTLID, so the caller receives every candidate and has to
		// choose itself.
		if (Cel == null) return lista;
	}
	catch (Exception e)
	{
		Logging.Trace(e);
		return lista;
	}
                }
                 else
                {
                    return lista;
                }
            }
            }
            else 
            {
                if (lista.Count == 0) //jesli nie zdefiniouwano ograniczeniami
                {
                    if (!Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS)
                    {
                        Artykul A = null;
                        if (Artykuly.TryGetValue(WybranyARTID, out A))
                        {
                            Cel.CEL_Cena = A.ART_CenaKatalogowa;
                        }
                    }
                    else
                    {
                        Cel.CEL_Cena = 0;
                    }
                    Cel.CEL_Zawartosc = 1;
                    Cel.CEL_CTLID = 0;
                }
                else if (lista.Count == 1)
                {
                    Cel = lista[0];
                }
                else
                {
                    Cel = (from X in lista where X.CEL_ARTID == WybranyARTID && X.CEL_CTLID == WybranyCTLID select X).FirstOrDefault();
                    if (Cel == null) return lista;
                }

            }
            
            // Reached only when a single row was settled; the caller gets a one-element list.
            List<CEL> rett = new List<CEL>();
            rett.Add(Cel);
            return rett;
        }
        
        /// <summary>
        /// True when at least two rows of the active price list are valid for the article right
        /// now; Skip(1).Any() stops after finding the second row.
        /// </summary>
        public static bool CzyMaWieleCen(int artId)
        {
            DateTime D = DateTime.Now;
            Int16 Godzina = (Int16)(D.Minute + D.Hour * 60);
            DayOfWeek Dzien = D.DayOfWeek;

            return (from x in CenyFullDlaCennika(AktualnyCENID) where x.CEL_ARTID == artId && Godzina >= x.CEL_GodzinaOd && Godzina <= x.CEL_GodzinaDo && CzyPasujeDoDnia(x, Dzien) select x).Skip(1).Any();
        }


        private static int m_AktualnyCENID = 0;
        /// <summary>
        /// Non-positive values fall back to InicjalnyCENID, so setting 0 or -1 restores the initial
        /// price list.
        /// </summary>
        public static int AktualnyCENID
        {
            get
            {
                return m_AktualnyCENID;
            }
            set
            {
                if (value > 0) m_AktualnyCENID = value;
                else m_AktualnyCENID = InicjalnyCENID;
            }
        }
        #endregion
    #endregion

    #region SemaforyGlowne
    public static List<KNF> KNF;

    /// <summary>
    /// Returns the value of the first KNF entry with this exact, case-sensitive name, or an empty
    /// string when there is none.
    /// </summary>
    public static string WartoscSemafora(string NazwaSemafora)
    {
        var zn = (from X in KNF where X.KNF_Nazwa == NazwaSemafora select X).FirstOrDefault();
        if (zn == null) return string.Empty;
        return zn.KNF_Wartosc;
    }

    #endregion

    /// <summary>
    /// Clears the session: a fresh empty operator, no permissions and no current bill. The DSR ID
    /// list is emptied in place when it exists, so other code holding that same list reference also
    /// sees it cleared.
    /// </summary>
    public static void Logout()
    {
        Operator = new Operator();
        ListaUprawnien = null;
        if (ListaDsrId == null)
        {
            ListaDsrId = new List<long>();
        }
        else
        {
            ListaDsrId.Clear();
        }
        Rachunek = null;
    }
}
