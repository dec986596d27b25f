/*
 * Drives the bill-lines screen. It builds article buttons, either as freely positioned POS screens
 * in _layoutEkran or as a three-column grid of Klawisz keys, and lists the current bill's lines. A
 * button tap or a scanned code becomes a new Linijka that is posted through RestApi. Shared state
 * lives mostly in the static Stale class (current bill, catalogues, parameters, permissions),
 * alongside this fragment's pending quantity, price, guest, delay and screen stack. Adding runs
 * DodajLinijke, then an optional price-row choice, then DodajTowar, then an optional kitchen
 * description, then DodajTowarWnetrzeAsync, which either posts the line or hands a set article to
 * SublinesFragment. An idle timer and a background worker for scanned ids run until WyjdzAsync or
 * OnDestroyView stops them; leaving releases the server lock and parks the bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Util;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using Google.Android.Material.Snackbar;

using Newtonsoft.Json;

using TelraLia;

using ZenvaTix.KlasyPomocnicze;

using ZXing;
using ZXing.Mobile;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Replaces the activity's frameProgress container with other fragments (line menu, set
    /// builder, bill closing) through the back stack, and returns to itself when those are popped.
    /// </summary>
    public class RachunekLinieFragment : AndroidX.Fragment.App.Fragment
    {
        private const string LogTag = "RachunekLinie";

        /// <summary>
        /// Single-slot mailbox between SkanujEanAsync and the EAN worker. The scanner writes an
        /// article id; the worker swaps it back to 0 and adds the line on the UI thread. volatile
        /// plus Interlocked.Exchange mean each written id is taken at most once. A second scan
        /// before the next 150 ms poll overwrites the first.
        /// </summary>
        public volatile int ARTIDDOZabonowaniaZEAN = 0;
        /// <summary>
        /// Handle of the worker loop; StopEanWorker only cancels the token and resets this to a
        /// completed task, it is not awaited anywhere here.
        /// </summary>
        Task _eanTask = Task.CompletedTask;

        /// <summary>
        /// Thread-pool timer created by StartIdleTimer; null while stopped, so StopIdleTimer can be
        /// called any number of times.
        /// </summary>
        private Timer? _idleTimer;
        /// <summary>
        /// Every user action calls Touch to move this forward; the idle timer measures inactivity
        /// from it.
        /// </summary>
        private DateTime _tsOstatniejAkcji = DateTime.Now;

        private CancellationTokenSource? _eanCts;
        /// <summary>
        /// History of shown POS screens, where 0 marks a generated category view. PokazEkran
        /// pushes, CofnijWidok removes two entries before re-showing the parent, and a post-sale
        /// redraw removes the top first so the same screen is not stacked twice.
        /// </summary>
        private readonly List<int> _stosEkranow = new();

        /// <summary>
        /// Price override for the next line. Any negative value (default -1) means the price list
        /// is used; zero or more replaces the sale price in DodajTowarWnetrzeAsync. A long-press on
        /// the price button and every lines refresh put it back to -1.
        /// </summary>
        private decimal _cena = -1;
        /// <summary>
        /// Line built by DodajLinijke and kept while ZawartoscFragment asks which price row to use;
        /// Dialog_WybranoCene finishes adding this same object.
        /// </summary>
        private Linijka _linijkaWTrakcieDodawania = new();

        /// <summary>
        /// Set by PokazEkran when any shown article button carries a stock figure, so a successful
        /// post redraws the screen with the new stock.
        /// </summary>
        private bool _czyEkranMaGarmaz = false;
        /// <summary>
        /// Re-entry guard for WyjdzAsync, which can be started by the idle timer, the Exit button
        /// and Back at nearly the same time.
        /// </summary>
        private bool _isLeaving;

        /// <summary>
        /// Quantity for the next line. Zero means not set and is posted as 1. It starts at 1, but
        /// the first lines refresh raises WymaganyRefreshLinijek, which resets it to 0.
        /// </summary>
        public decimal IloscTowaru = 1;

        /// <summary>
        /// Backing list of ButtonsAdapter. WyswietlKlawisze clears and refills it in place, so the
        /// adapter keeps working on the same list instance.
        /// </summary>
        private readonly List<Klawisz> _klawiszeWidoczne = [];
        /// <summary>
        /// Short fade played on a POS button at tap; one instance is shared by every button.
        /// </summary>
        private readonly AlphaAnimation _clickAnim = new(1f, 0.8f);

        /// <summary>
        /// Raised after a line is posted successfully. The fragment subscribes itself in
        /// OnCreateView to reload lines and reset quantity and price.
        /// </summary>
        public event EventHandler? WymaganyRefreshLinijek;
        /// <summary>
        /// Raised with the edited Linijka as sender when the description dialog finishes, either by
        /// choosing a description or by pressing its cancel button. PoWpisaniuOpisu listens only
        /// while a forced description is pending.
        /// </summary>
        public event EventHandler? ZakonczonoWpisywanieOpisu;

        private Android.Widget.Button? _btnGosc, _btnKolejnosc, _btnCena, _btnIlosc, _btnOpoznienie, _btnEAN;

        private AndroidX.AppCompat.Widget.Toolbar? _toolbar;
        private RelativeLayout? _layoutEkran;
        private RecyclerView? _rvButtons, _rvLines;
        private int _ekranId;
        private ButtonsAdapter? _buttonsAdapter;
        private RachunekLinijkaAdapter? _linijkaAdapter;
        private ItemTouchHelper? _itemTouchHelper;

        /// <summary>
        /// Guest number stamped on new lines; 0 means no guest and shows the bare button label.
        /// </summary>
        private byte _nrGoscia = 0;
        /// <summary>
        /// Minutes added to the current time to form DSL_DataZamowienia; 0 sends DateTime.MinValue
        /// instead.
        /// </summary>
        private int _opoznienieMin = 0;
        /// <summary>
        /// Sum of quantity × nominal price over the bill's real lines, recomputed by each
        /// RefreshLinesAsync before discount and tip are added.
        /// </summary>
        private decimal _suma;
        /// <summary>
        /// Price-row picker opened by DodajLinijke when an article has several price rows; kept so
        /// Dialog_WybranoCene can unsubscribe from it.
        /// </summary>
        private ZawartoscFragment? _oknoZawartosci;
        /// <summary>
        /// Article being added. DodajLinijke sets it, and Dialog_WybranoCene reads it after the
        /// picker returns.
        /// </summary>
        private Artykul? _wybranyArtykul;

        /// <summary>
        /// Posts the action to the current activity's UI thread. When the fragment is detached
        /// (Activity null), the action is dropped silently, and an exception from posting is only
        /// logged. The timer and the EAN worker reach views only through this.
        /// </summary>
        private void SafeUi(Action action)
        {
            FragmentActivity? a = Activity;
            if (a == null)
            {
                return;
            }

            try { a.RunOnUiThread(action); }
            catch (Exception ex) { Android.Util.Log.Warn(LogTag, "SafeUi: " + ex); }
        }

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Resets the shared screen and category selection and the grouping flag, wires every view
        /// and button, then chooses POS-screen mode or key-grid mode. Any exception is logged and
        /// an empty FrameLayout is returned, so the host always gets a view.
        /// </summary>
        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            try
            {
                Stale.OstatniaWybranaKategoria = 0;
                Stale.OstatniWybranyEkran = 0;
                _stosEkranow.Clear();
                Stale.GrupujLinijki = false;

                View view = inflater.Inflate(Resource.Layout.rachunek_linie, container, false)!;

                _toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar)!;

                _rvButtons = view.FindViewById<RecyclerView>(Resource.Id.rvButtons)!;
                _rvLines = view.FindViewById<RecyclerView>(Resource.Id.rvLines)!;
                _layoutEkran = view.FindViewById<RelativeLayout>(Resource.Id.layoutEkran)!;

                _rvLines.SetLayoutManager(new LinearLayoutManager(Context));
                _rvLines.HasFixedSize = false;  //przy false NotifyDataSetChanged ma animację i potem nie reaguje na klik

                // Created before the bill check so the field is set even for an empty screen;
                // RebindLinesAdapter later replaces it and attaches it only for ungrouped lists.
                _itemTouchHelper = new ItemTouchHelper(new SwipeLineCallback(_rvLines.Context!, Activity));

                // Without a current bill, the bare view is returned: no buttons wired, no timer,
                // no lock and no lines load.
                if (Stale.Rachunek == null)
                {
                    SetTitle(string.Empty);
                    return view;
                }

                TypOtwarcia? to = Stale.TypyOtwarcia.FirstOrDefault(e => e.TOR_ID == Stale.Rachunek.TOR_ID);

                // Start screen is the opening type's TOR_EKRID when positive, otherwise the global
                // start screen. Example: TOR_EKRID 0, or no matching opening type, falls back to
                // Stale.EkranStartowy.
                int ekranStart = to != null && to.TOR_EKRID > 0 ? to.TOR_EKRID : Stale.EkranStartowy;

                Ekran? ekran = Stale.Ekrany.FirstOrDefault(e => e.EKR_ID == ekranStart);

                _rvButtons.SetLayoutManager(new GridLayoutManager(Context, 3));

                // _ekranId stays 0 when the id matches no Ekran, which forces key-grid mode below
                // even with EkranyPOS on.
                if (ekran != null)
                {
                    _ekranId = ekran.EKR_ID;
                }

                _buttonsAdapter = new ButtonsAdapter(_klawiszeWidoczne);

                _buttonsAdapter.ItemClick += ButtonsAdapter_ItemClick;

                // POS mode needs both the global switch and a resolved start screen; only one of
                // the two button containers is made visible.
                if (Stale.EkranyPOS && _ekranId > 0)
                {
                    _layoutEkran.Visibility = ViewStates.Visible;
                    _rvButtons.Visibility = ViewStates.Invisible;
                    PokazEkran(_ekranId, 0);
                }
                else
                {
                    _layoutEkran.Visibility = ViewStates.Invisible;
                    _rvButtons.Visibility = ViewStates.Visible;
                    WyswietlKlawisze(0);
                }

                TextView lblItem = view.FindViewById<TextView>(Resource.Id.lblItem)!;
                TextView lblQty = view.FindViewById<TextView>(Resource.Id.lblQuantity)!;
                TextView lblPrice = view.FindViewById<TextView>(Resource.Id.lblPrice)!;
                TextView lblValue = view.FindViewById<TextView>(Resource.Id.lblValue)!;

                if (lblItem != null) lblItem.Text = Napisy.Singleton.Get("item");
                if (lblQty != null) lblQty.Text = Napisy.Singleton.Get("qty");
                if (lblPrice != null) lblPrice.Text = Napisy.Singleton.Get("price_");
                if (lblValue != null) lblValue.Text = Napisy.Singleton.Get("value");

                _btnCena = view.FindViewById<Button>(Resource.Id.btnPrice)!;
                _btnCena.Text = Napisy.Singleton.Get("price");
                _btnCena.Click += (_, __) => PytajOCene();
                // Long-press restores the default of each setting (price -1, quantity 0, delay 0,
                // sequence 0, guest 0), and each setter restores the plain label.
                _btnCena.LongClick += (_, __) => SetCena(-1);
                if (!Stale.CzyMamCene)
                {
                    _btnCena.Visibility = ViewStates.Gone;
                }

                _btnIlosc = view.FindViewById<Button>(Resource.Id.btnQty)!;
                _btnIlosc.Text = Napisy.Singleton.Get("quantity");
                _btnIlosc.Click += (_, __) => PytajOIlosc();
                _btnIlosc.LongClick += (_, __) => SetIlosc(decimal.Zero);
                if (!Stale.CzyMamIlosc)
                {
                    _btnIlosc.Visibility = ViewStates.Gone;
                }

                _btnOpoznienie = view.FindViewById<Button>(Resource.Id.btnDelay)!;
                _btnOpoznienie.Text = Napisy.Singleton.Get("o");
                _btnOpoznienie.Click += (_, __) => PytajOOpoznienie();
                _btnOpoznienie.LongClick += (_, __) => SetOpoznienie(0);

                if (!Stale.CzyMamOpoznienie)
                {
                    _btnOpoznienie.Visibility = ViewStates.Gone;
                }

                _btnKolejnosc = view.FindViewById<Button>(Resource.Id.btnKolejnosc)!;
                _btnKolejnosc.Text = Napisy.Singleton.Get("k");
                _btnKolejnosc.Click += (_, __) => PokazKolejnosc();
                _btnKolejnosc.LongClick += (_, __) => SetKolejnosc(0);

                // With sequence enabled, the delay button is hidden even when CzyMamOpoznienie is
                // on, so the two never show together.
                if (!Stale.CzyMamKolejnosc)
                {
                    _btnKolejnosc.Visibility = ViewStates.Gone;
                }
                else
                {
                    _btnOpoznienie.Visibility = ViewStates.Gone;
                }

                _btnGosc = view.FindViewById<Button>(Resource.Id.btnGosc)!;
                _btnGosc.Text = Napisy.Singleton.Get("g");
                _btnGosc.Click += (_, __) => PokazGoscia();
                _btnGosc.LongClick += (_, __) => SetNrGoscia(0);

                if (!Stale.CzyMamGoscia)
                {
                    _btnGosc.Visibility = ViewStates.Gone;
                }

                Button btnExit = view.FindViewById<Button>(Resource.Id.btnExit)!;
                btnExit.Text = Napisy.Singleton.Get("btn_exit");
                // Leaving ends sequence-change mode first, so it is not carried into the next
                // bill.
                btnExit.Click += async (_, __) => 
                {
                    Stale.CzyZmieniacKolejnoscWRachunku = false;
                    await WyjdzAsync();
                };

                Button btnClose = view.FindViewById<Button>(Resource.Id.btnClose)!;
                btnClose.Text = Napisy.Singleton.Get("btn_close");

                btnClose.Click += async (_, __) => await ZamknijRachunekAsync();

                Button btnBack = view.FindViewById<Button>(Resource.Id.btnBack)!;
                btnBack.Text = Napisy.Singleton.Get("btn_back");
                btnBack.Click += (_, __) => CofnijWidok();

                _btnEAN = view.FindViewById<Button>(Resource.Id.btnEAN)!;
                // The EAN button and its worker exist only when a reader is enabled; otherwise
                // scanned ids have no path to DodajLinijke.
                if (Stale.CzyCzytnikEAN)
                {
                    _btnEAN.Click += async (_, __) => await SkanujEanAsync();
                    StartEanWorker();
                }
                else
                {
                    _btnEAN.Visibility = ViewStates.Gone;
                }

                if (Stale.CzySlepy)
                {
                    try
                    {
                        // Each button is adjusted for blind mode; failures are ignored and do not
                        // stop the screen from opening.
                        DlaSlepego.Singleton.Ustaw(ref btnBack);
                        DlaSlepego.Singleton.Ustaw(ref btnClose);
                        DlaSlepego.Singleton.Ustaw(ref btnExit);
                        DlaSlepego.Singleton.Ustaw(ref _btnGosc);
                        DlaSlepego.Singleton.Ustaw(ref _btnKolejnosc);
                        DlaSlepego.Singleton.Ustaw(ref _btnCena);
                        DlaSlepego.Singleton.Ustaw(ref _btnOpoznienie);
                        DlaSlepego.Singleton.Ustaw(ref _btnIlosc);
                        DlaSlepego.Singleton.Ustaw(ref _btnEAN);
                    }
                    catch
                    {
                    }
                }

                // Subscribed once per view; OnDestroyView removes it so a recreated view does not
                // refresh twice per post.
                WymaganyRefreshLinijek += Fragment_WymaganyRefreshLinijek;

                StartIdleTimer();
                _tsOstatniejAkcji = DateTime.Now;

                // Lines load in the background. The title first shows a zero sum from the line
                // below, and RefreshLinesAsync replaces it with the real total when it finishes.
                _ = RefreshLinesAsync();

                // Locks the bill on the server without waiting. A 0 reply only shows a warning;
                // the screen stays usable.
                _ = BlokadaAsync(true);

                SetTitleWithSum(decimal.Zero); //na podstawie Rachunek przeliczana
                return view;

            }
            catch (Exception ex)
            {
                Log.Error(LogTag, "OnCreateView: " + ex);
                return new FrameLayout(inflater.Context!);
            }
        }

        /// <summary>
        /// Polls every 10 s on a thread-pool thread. Once more than the configured number of
        /// seconds has passed since the last Touch, it runs WyjdzAsync through SafeUi. A limit of
        /// zero or less disables it. Example: limit 60 s, last touch 65 s ago at a tick, so that
        /// tick leaves; the exit can come up to 10 s after the limit.
        /// </summary>
        private void StartIdleTimer()
        {
            StopIdleTimer(); //jakby poprzedi nie skoczył

            if (Stale.CzasAutomatycznegoWyjsciaZRachunkuSekund <= 0)
            {
                return;
            }


            _idleTimer = new Timer(_ =>
            {
                try
                {
                    double ileSekund = (DateTime.Now - _tsOstatniejAkcji).TotalSeconds;
                    if (ileSekund > Stale.CzasAutomatycznegoWyjsciaZRachunkuSekund)
                    {
                        SafeUi(async () => await WyjdzAsync());
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(LogTag, "IdleTick: " + ex);
                }
            }, null, 10000, 10000); //sprawdza co 10 s
        }

        /// <summary>
        /// Dispose errors are ignored and the field is cleared, so repeated calls are harmless.
        /// </summary>
        private void StopIdleTimer()
        {
            try { _idleTimer?.Dispose(); } catch { }
            _idleTimer = null;
        }

        /// <summary>
        /// Starts a loop that polls the mailbox field every 150 ms and adds a found article on the
        /// UI thread. Cancellation ends the loop at its next delay. Other errors are logged and
        /// followed by a 500 ms pause, so a repeating failure does not spin.
        /// </summary>
        private void StartEanWorker()
        {
            try
            {
                // Any previous loop is cancelled first, so only one worker drains the mailbox.
                StopEanWorker();

                _eanCts = new CancellationTokenSource();
                CancellationToken ct = _eanCts.Token;

                _eanTask = Task.Run(async () =>
                {
                    while (!ct.IsCancellationRequested)
                    {
                        try
                        {
                            int id = Interlocked.Exchange(ref ARTIDDOZabonowaniaZEAN, 0);

                            if (id > 0)
                            {
                                SafeUi(() => DodajLinijke(id));
                            }

                            await Task.Delay(150, ct);
                        }
                        catch (System.OperationCanceledException)
                        {
                            break;
                        }
                        catch (Exception ex)
                        {
                            Android.Util.Log.Error(LogTag, "EAN worker: " + ex);
                            try { await Task.Delay(500, ct); } catch (System.OperationCanceledException) { break; }
                        }
                    }
                }, ct);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "StartEanWorker: " + ex);
            }
        }

        /// <summary>
        /// Cancels and disposes the token source; the running loop sees the cancellation in
        /// Task.Delay and breaks out.
        /// </summary>
        private void StopEanWorker()
        {

            try { _eanCts?.Cancel(); } catch { }
            try { _eanCts?.Dispose(); } catch { }

            _eanCts = null;
            _eanTask = Task.CompletedTask; //tylko oznaczamy jako zakończony

        }

        /// <summary>
        /// Runs on the UI thread and re-reads Activity inside the posted action, because the
        /// fragment can detach between posting and running.
        /// </summary>
        private void SetTitle(string title)
        {

            SafeUi(() =>
			{
				FragmentActivity? a = Activity; 
				if (a != null)
				{
					a.Title = title;
				}
            });

        }

        /// <summary>
        /// Builds the bar title from the full bill number. For an unknown opening type it appends
        /// the description. Otherwise it appends the table name, then the description unless the
        /// type requires a table. It ends with the sum word and the value to two decimals. Example:
        /// number A/12, table T5, a type requiring a table, value 45.5 gives A/12, the table word,
        /// : T5, the sum word and 45.50.
        /// </summary>
        private void SetTitleWithSum(decimal wartosc)
        {
            if (Stale.Rachunek == null)
            {
                SetTitle(string.Empty);
                return;
            }

            string tytul = string.Empty;

            if (!string.IsNullOrEmpty(Stale.Rachunek.DSR_NrPelny))
            {
                tytul = Stale.Rachunek.DSR_NrPelny;
            }

            TypOtwarcia? to = Stale.TypyOtwarcia.Where(X => X.TOR_ID == Stale.Rachunek.TOR_ID).FirstOrDefault();

            if (to == null)
            {
                if (!string.IsNullOrEmpty(Stale.Rachunek.DSR_Opis))
                {
                    tytul += $" {Stale.Rachunek.DSR_Opis}";
                }
            }
            else
            {
                if (Stale.Rachunek.STO_ID > 0)
                {
                    Stolik? s = Stale.stoliki.Where(X => X.STO_ID == Stale.Rachunek.STO_ID).FirstOrDefault();

                    if (s != null)
                    {
                        tytul += $" {Napisy.Singleton.Get("table")} : {s.STO_Nazwa}";
                    }
                }

                if (!string.IsNullOrEmpty(Stale.Rachunek.DSR_Opis))
                {
                    if (!to.TOR_CzyWymagaWskazaniaStolika)
                    {
                        tytul += $" {Stale.Rachunek.DSR_Opis}";
                    }
                }
            }

            tytul += $" {Napisy.Singleton.Get("sum")} {wartosc:0.00}";
            SetTitle(tytul);
        }

        /// <summary>
        /// Short snackbar anchored on the activity's frameProgress; any failure, such as a detached
        /// fragment, is swallowed.
        /// </summary>
        private void Info(string msg)
        {
            try
            {
                FrameLayout f = Activity?.FindViewById<FrameLayout>(Resource.Id.frameProgress)!;
                Snackbar.Make(f, msg, (int)ToastLength.Short)!.Show();
            }
            catch { }
        }

        /// <summary>
        /// Modal message closed only by its OK button; errors while building it are swallowed.
        /// </summary>
        private void Alert(string msg)
        {
            try
            {
                new AlertDialog.Builder(Activity!)
                .SetMessage(msg)
                .SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { })
                .SetCancelable(false)
                .Show();
            }
            catch { }
        }

        /// <summary>
        /// Restarts the idle countdown; called at the start of every user-driven path.
        /// </summary>
        private void Touch() { _tsOstatniejAkcji = DateTime.Now; }

        /// <summary>
        /// Stores the delay and shows it on the button, e.g. 15 gives the delay word followed by
        /// :15; 0 or less shows the bare label.
        /// </summary>
        public void SetOpoznienie(int min)
        {
            Touch();
            _opoznienieMin = min;
            _btnOpoznienie.Text = _opoznienieMin > 0 ? $"{Napisy.Singleton.Get("delay")}:{_opoznienieMin}" : Napisy.Singleton.Get("delay");
        }

        /// <summary>
        /// Stores the quantity and shows it formatted with 0.###, e.g. 2.5 shows as :2.5 after the
        /// label; 0 shows the bare label.
        /// </summary>
        public void SetIlosc(decimal ilosc)
        {
            Touch();
            IloscTowaru = ilosc;
            _btnIlosc.Text = IloscTowaru != decimal.Zero ? $"{Napisy.Singleton.Get("quantity")}:{IloscTowaru:0.###}" : Napisy.Singleton.Get("quantity");
        }

        /// <summary>
        /// Any value of zero or more shows with two decimals, e.g. 0 shows :0.00 and still
        /// overrides the price; a negative value shows the bare label.
        /// </summary>
        public void SetCena(decimal cena)
        {
            Touch();
            _cena = cena;
            _btnCena.Text = _cena >= decimal.Zero ? $"{Napisy.Singleton.Get("price")}:{_cena:0.00}" : Napisy.Singleton.Get("price");
        }

        /// <summary>
        /// Guest number on the button, e.g. 3 shows as the guest label followed by 3; unlike the
        /// other setters this does not Touch.
        /// </summary>
        public void SetNrGoscia(byte nr)
        {
            _nrGoscia = nr;
            _btnGosc.Text = _nrGoscia > 0 ? $"{Napisy.Singleton.Get("g")}{_nrGoscia}" : Napisy.Singleton.Get("g");
        }

        /// <summary>
        /// Stores the sequence in shared Stale, so it applies to new lines and to lines tapped in
        /// sequence-change mode. A trailing * marks that mode is active, and 0 also switches it
        /// off.
        /// </summary>
        public void SetKolejnosc(byte kol)
        {
            Stale.AktualnieUstawionaKolejnoscBonowania = kol;
            _btnKolejnosc.Text = kol > 0 ? $"{Napisy.Singleton.Get("k")}{kol}{(Stale.CzyZmieniacKolejnoscWRachunku ? "*" : String.Empty)}" : Napisy.Singleton.Get("k");
            if(kol==0)
            {
                Stale.CzyZmieniacKolejnoscWRachunku = false;
            }
        }

        /// <summary>
        /// After each post, the lines reload and the next line starts clean: quantity 0 (posted as
        /// 1) and price -1 (price list).
        /// </summary>
        private void Fragment_WymaganyRefreshLinijek(object? sender, EventArgs e)
        {
            _ = RefreshLinesAsync();
            SetIlosc(decimal.Zero);
            SetCena(decimal.MinusOne);
        }

        /// <summary>
        /// In POS mode, returns to the entry just below the top of _stosEkranow and removes both,
        /// because PokazEkran pushes the target again. Example: stack [3, 5, 0] (start screen 3,
        /// screen 5, one of its categories) gives parent 5, the stack becomes [3], then [3, 5]. A
        /// parent of 0, or a one-entry stack, shows the start screen _ekranId. In grid mode it
        /// shows the root keys.
        /// </summary>
        private void CofnijWidok()
        {
            try
            {
                if (Stale.EkranyPOS)
                {
                    int parent = _ekranId;

                    if (_stosEkranow.Count > 1)
                    {
                        parent = _stosEkranow[^2];

                        if (parent == 0) //skoro dochodzimy na dno to zawsze do głównego ekranu idziemy (EKR_ID = 0 to ekran startowy lub jego remanent- zawsze ostatni nieparzysty nr w _stosEkranow)
                        {
                            parent = _ekranId;
                        }

                        int offset = Math.Max(_stosEkranow.Count - 2, 0);
                        int numToRemove = Math.Min(2, _stosEkranow.Count); //tak zeby nie dawalo runtime error gdy np ma count=1

                        _stosEkranow.RemoveRange(offset, numToRemove);
                    }

                    PokazEkran(parent, 0);
                }
                else
                {
                    WyswietlKlawisze(0);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "Back: " + ex);
            }
        }

        /// <summary>
        /// Opens the sequence picker as a child dialog and leaves sequence-change mode first.
        /// </summary>
        private void PokazKolejnosc()
        {
            Touch();

            Stale.CzyZmieniacKolejnoscWRachunku = false;

            KolejnoscFragment k = new() { opisLinii = Napisy.Singleton.Get("sequence") };
            k.Show(ChildFragmentManager, "kolejnosc");
        }

        /// <summary>
        /// Opens the guest-number picker as a child dialog and leaves sequence-change mode first.
        /// </summary>
        private void PokazGoscia()
        {
            Touch();

            Stale.CzyZmieniacKolejnoscWRachunku = false;

            NrGosciaFragment g = new() { opisLinii = Napisy.Singleton.Get("guest_number") };
            g.Show(ChildFragmentManager, "gosc");
        }

        /// <summary>
        /// Numeric keypad for minutes. On dismiss, text that parses as int becomes the delay;
        /// anything else, such as empty text, leaves it unchanged.
        /// </summary>
        private void PytajOOpoznienie()
        {
            Touch();

            Stale.CzyZmieniacKolejnoscWRachunku = false;

            KlawiaturaFragment d = new() { opisLinii = Napisy.Singleton.Get("delay"), rodzaj = "ilosc" };
            d.Show(ChildFragmentManager, "dlg");
            d.Dismissed += (_, a) =>
            {
                if (int.TryParse(a.Text, out int opoznienie))
                {
                    SetOpoznienie(opoznienie);
                }
            };
        }

        /// <summary>
        /// Numeric keypad for quantity, with CzyMinus set from the EditujIloscNaBonowaniu right.
        /// Text that does not parse as decimal in the current culture leaves the quantity
        /// unchanged.
        /// </summary>
        private void PytajOIlosc()
        {
            Touch();
            Stale.CzyZmieniacKolejnoscWRachunku = false;
            KlawiaturaFragment d = new() { opisLinii = Napisy.Singleton.Get("quantity"), rodzaj = "ilosc", CzyMinus = Uprawnienie(EnumUprawnienia.EditujIloscNaBonowaniu) };
            d.Show(ChildFragmentManager, "dlg");
            d.Dismissed += (_, a) =>
            {
                if (decimal.TryParse(a.Text, out decimal ilosc))
                {
                    SetIlosc(ilosc);
                }
            };
        }

        /// <summary>
        /// Only users with EditujCeneNaBonowaniu may set a price override; others get a short
        /// notice and nothing changes.
        /// </summary>
        private void PytajOCene()
        {
            Touch();

            if (!Uprawnienie(EnumUprawnienia.EditujCeneNaBonowaniu))
            {
                Info(Napisy.Singleton.Get("no_access"));
                return;
            }

            KlawiaturaFragment d = new() { opisLinii = Napisy.Singleton.Get("price"), rodzaj = "cena" };
            d.Show(ChildFragmentManager, "dlg");
            d.Dismissed += (_, a) =>
            {
                if (decimal.TryParse(a.Text, out decimal cena))
                {
                    SetCena(cena);
                }
            };
        }

        /// <summary>
        /// Grants only when the permission is in the list with strength Tak or Tak_Haslo; a missing
        /// entry or any other strength denies.
        /// </summary>
        private bool Uprawnienie(EnumUprawnienia u)
        {
            Uprawnienia? up = Stale.ListaUprawnien.FirstOrDefault(x => x.Nr == u);

            return up != null && (up.Moc == EnumMocUprawnien.Tak_Haslo || up.Moc == EnumMocUprawnien.Tak);
        }

        /// <summary>
        /// Two modes. Normally it finds the tapped line by DSL_ID, stores its index in
        /// Stale.AktywnaLinijka and opens LinijkaMenuFragment on the back stack. In sequence-change
        /// mode it uses the list position, skips lines already ordered, stamps the current
        /// sequence, sends saved lines to the server and redraws.
        /// </summary>
        private async void LinijkaAdapter_ItemClick(object? sender, LinijkaClickEventArgs e)
        {
            Touch();

            if (!Stale.CzyZmieniacKolejnoscWRachunku)
            {
                Stale.AktywnaLinijka = Stale.Rachunek!.Linijki.FindIndex(x => x.DSL_ID == e.DSLID);

                if (Stale.AktywnaLinijka == -1)
                {
                    Info(Napisy.Singleton.Get("line_not_found"));
                    return;
                }

                LinijkaMenuFragment f = new();
                Activity?.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameProgress, f).AddToBackStack("rach_linie").Commit();
            }
            else
            {
                //może teraz być wiele linii w grupie więc trzeba na podstawie pozycji na liście, a nie na podstawie ID
                if (e.Position >= Stale.Rachunek!.Linijki.Count)
                {
                    return;
                }

                Linijka l = Stale.Rachunek.Linijki[e.Position];

                if (l.DSL_CzyZamowiony)
                {
                    return;
                }
                l.DSL_KolejnoscPodawania = Stale.AktualnieUstawionaKolejnoscBonowania;


                // Lines not yet saved (DSL_ID 0) change only locally; for saved ones an API
                // failure is logged and the local value is kept anyway.
                if (l.DSL_ID > 0)
                {
                    try
                    {
                        await RestApi.ZmienAtrybuty(l);
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Error(LogTag, "ZmienAtrybuty: " + ex);
                    }
                }

                _linijkaAdapter?.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Long-press adds a kitchen description to a line not yet ordered; ordered lines only get
        /// a notice. A missing id leaves it silent.
        /// </summary>
        private void LinijkaAdapter_ItemLongClick(object? sender, LinijkaClickEventArgs e)
        {
            try
            {
                Linijka? l = Stale.Rachunek!.Linijki.Where(X => X.DSL_ID == e.DSLID).FirstOrDefault();

                if (l == null)
                {
                    return;
                }

                if (l.DSL_CzyZamowiony)
                {
                    Info(Napisy.Singleton.Get("position_ordered"));
                    return;
                }

                //zawsze tylko  gdy nie ma grupowania lub gdy pojedyncza linia
                DodajOpisDoPozycji(l);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "ItemLong: " + ex);
            }

        }

        /// <summary>
        /// Grid-mode tap. TypKlawisza 1 opens the key's children with IDKlawisza as the parent; any
        /// other type treats Dana as an article id and needs BonowanieOProdukcie. An open-price
        /// article first asks a price, prefilled with the catalogue price unless those are hidden
        /// (then 0), and adds only if the entry parses.
        /// </summary>
        private void ButtonsAdapter_ItemClick(object? sender, ButtonsClickEventArgs e)
        {
            Touch();

            Klawisz? k = _klawiszeWidoczne.ElementAtOrDefault(e.Position);
            if (k == null) return;

            if (k.TypKlawisza == 1)
            {
                WyswietlKlawisze(k.IDKlawisza);
            }
            else
            {
                if (!Uprawnienie(EnumUprawnienia.BonowanieOProdukcie))
                {
                    Info(Napisy.Singleton.Get("no_access"));
                    return;
                }

                if (!Stale.Artykuly.TryGetValue(k.Dana, out Artykul? art))
                {
                    return;
                }

                if (art.ART_CzyCenaOtwarta)
                {
                    KlawiaturaFragment dlg = new() { Cancelable = false, opisLinii = Napisy.Singleton.Get("price"), rodzaj = "cena", wartosc = Stale.Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS ? decimal.Zero : art.ART_CenaKatalogowa };
                    dlg.Show(ChildFragmentManager, "dlg");
                    dlg.Dismissed += (_, a) =>
                    {
                        if (decimal.TryParse(a.Text, out decimal d))
                        {
                            SetCena(d);
                            DodajLinijke(k.Dana);
                        }
                    };
                }
                else
                {
                    DodajLinijke(k.Dana);
                }
            }
        }

        /// <summary>
        /// Common entry for adding an article by id, used by grid keys, POS buttons and the EAN
        /// worker. It checks restricted sale and quantity precision, builds a Linijka with guest
        /// and sequence, and looks up price rows. More than one row for an article whose ART_ARRID
        /// is not 3 opens ZawartoscFragment; otherwise the first row goes straight to DodajTowar. A
        /// null or empty list adds nothing.
        /// </summary>
        public void DodajLinijke(int artId)
        {
            try
            {
                Touch();
                if (!Stale.Artykuly.TryGetValue(artId, out _wybranyArtykul!))
                {
                    return;
                }

                if (_wybranyArtykul.CzySprzedazZastrzezona == true && !Uprawnienie(EnumUprawnienia.MoznaSprzedacArtykulyZastrzezone))
                {
                    Alert(Napisy.Singleton.Get("reserved_sale"));
                    return;
                }

                // The quantity must already fit the article's sale precision (3 decimals when
                // unset). It is rounded, and rejected if rounding changed it. Example: precision 0
                // and quantity 1.5 round to 2, so the alert shows, and IloscTowaru keeps the
                // rounded 2 afterwards.
                if (IloscTowaru != decimal.Zero)
                {
                    int precyzja = _wybranyArtykul.ART_PrecyzjaSprzedazy ?? 3;
                    decimal old = IloscTowaru;
                    IloscTowaru = decimal.Round(IloscTowaru, precyzja);

                    if (old != IloscTowaru)
                    {
                        Alert(Napisy.Singleton.Get("precision_incorrect"));
                        return;
                    }
                }

                Linijka l = new()
                {
                    DSL_ID = 0,
                    DSL_DSRID = Stale.Rachunek!.DSR_ID,
                    DSL_ARTID = _wybranyArtykul.ART_ID,
                    DSL_Nazwa = _wybranyArtykul.ART_Nazwa,
                    DSL_NrGoscia = _nrGoscia,
                    DSL_KolejnoscPodawania = Stale.AktualnieUstawionaKolejnoscBonowania,
                    DSL_CTLID = 0,
                    CTL_Skrot = string.Empty,
                    CzyPewny = false,
                    DSL_CzyZamowiony = false
                };

                if (Stale.czas.Year > 2020)
                {
                    l.DSL_DataPrzygotowania = Stale.czas;
                }

                // An article with ART_ARRID 3 starts with the first currency in the list when
                // there is more than one; every other case starts with 0.
                Stale.WybranyCTLID = (_wybranyArtykul.ART_ARRID == 3 && Stale.listaCtl.Count > 1) ? Stale.listaCtl[0].CTL_ID : 0; //wstępnie bierzemy pierszą waluty, jak będzie tekst waluty to zmienimy

                List<CEL>? cennik = Stale.Cena(artId, _wybranyArtykul.ART_ARRID, Stale.WybranyCTLID);

                if (cennik != null)
                {
                    if (cennik.Count > 1 && _wybranyArtykul.ART_ARRID != 3)
                    {
                        _oknoZawartosci = new ZawartoscFragment()
                        {
                            Cancelable = false,
                            opisLinii = _wybranyArtykul.ART_Nazwa,
                            Ceny = cennik,
                            ilosc = IloscTowaru != decimal.Zero ? IloscTowaru : decimal.One //zawsze powinien bym jakiś sens, ale zabezpieczenie na wszelki wypadek
                        };
                        _oknoZawartosci.WybranoCene += Dialog_WybranoCene;
                        _oknoZawartosci.Show(ChildFragmentManager, "ceny");

                        _linijkaWTrakcieDodawania = l;

                    }
                    else if (cennik.Count > 0)
                    {
                        // The single row's currency becomes the selected one, or 0 when the row
                        // has none.
                        Stale.WybranyCTLID = cennik[0].CEL_CTLID ?? 0;
                        DodajTowar(cennik[0], _wybranyArtykul, l);
                    }
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "DodajLinijke: " + ex);
                Alert(Napisy.Singleton.Get("line_add_problem"));
            }
        }

        /// <summary>
        /// ZawartoscFragment calls this with the chosen CEL as sender. It unsubscribes first so the
        /// same dialog cannot add twice, then finishes with the article and line kept by
        /// DodajLinijke. A sender that is not a CEL adds nothing.
        /// </summary>
        private void Dialog_WybranoCene(object? sender, EventArgs e)
        {
            Touch();

            if (_oknoZawartosci != null)
            {
                _oknoZawartosci.WybranoCene -= Dialog_WybranoCene;
            }

            if (sender is CEL w)
            {
                Stale.WybranyCTLID = w.CEL_CTLID ?? 0;
                DodajTowar(w, _wybranyArtykul!, _linijkaWTrakcieDodawania);
            }
        }

        /// <summary>
        /// Checks that the article may be sold and has a category. If the category forces a kitchen
        /// description, the article and price row are stored in SchowekLinieFragment's static
        /// fields, PoWpisaniuOpisu is subscribed, and the description dialog opens; adding resumes
        /// when that dialog finishes. Otherwise it goes straight to DodajTowarWnetrzeAsync.
        /// </summary>
        public async void DodajTowar(CEL cennik, Artykul art, Linijka l)
        {
            try
            {
                Touch();

                if (!Stale.CzyArtykulPowinienDacSieZabonowac(art.ART_ID, art))
                {
                    Alert(Napisy.Singleton.Get("no_prices"));
                    return;
                }

                Kategoria? kat = Stale.KategoriaDlaArtykulu(art.ART_ID);

                if (kat == null)
                {
                    Alert(Napisy.Singleton.Get("category_incorrect"));
                    return;
                }

                if (kat.KAT_CzyWymuszacOpisDoKuchni)
                {
                    SchowekLinieFragment.A = art;
                    SchowekLinieFragment.C = cennik;

                    ZakonczonoWpisywanieOpisu += PoWpisaniuOpisu;
                    DodajOpisDoPozycji(l);
                }
                else
                {
                    await DodajTowarWnetrzeAsync(cennik, art, l);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "DodajTowar: " + ex);
            }
        }

        /// <summary>
        /// One-shot handler: unsubscribes itself, then resumes adding with the article and price
        /// row read back from SchowekLinieFragment. It runs after the cancel button too, and
        /// DodajTowarWnetrzeAsync then rejects the empty description.
        /// </summary>
        private async void PoWpisaniuOpisu(object? sender, EventArgs e)
        {
            Touch();

            ZakonczonoWpisywanieOpisu -= PoWpisaniuOpisu;

            if (sender is Linijka l)
            {
                await DodajTowarWnetrzeAsync(SchowekLinieFragment.C, SchowekLinieFragment.A, l);
            }
        }

        /// <summary>
        /// Final step of adding. It fills price, quantity, currency and delay, optionally checks
        /// stock, and appends the line to the local bill. It then either posts the line or, for a
        /// set article that needs its components chosen, opens SublinesFragment. Failures are
        /// logged and shown as an add problem.
        /// </summary>
        public async Task DodajTowarWnetrzeAsync(CEL c, Artykul art, Linijka l)
        {
            try
            {
                Touch();

                Kategoria? kat = Stale.KategoriaDlaArtykulu(art.ART_ID);

                if (kat == null)
                {
                    Alert(Napisy.Singleton.Get("category_incorrect"));
                    return;
                }

                // The forced description is checked again here, because the description dialog's
                // cancel path also leads here with the text still empty.
                if (kat.KAT_CzyWymuszacOpisDoKuchni && (string.IsNullOrWhiteSpace(l.DSL_InformacjeDoKuchni)))
                {
                    Alert(Napisy.Singleton.Get("Required_description_empty"));
                    return;
                }

                l.DSL_CTLID = c.CEL_CTLID ?? 0;
                // A delay becomes an order time that many minutes from now; with no delay,
                // DateTime.MinValue is sent.
                l.DSL_DataZamowienia = _opoznienieMin > 0 ? DateTime.Now.AddMinutes(_opoznienieMin) : DateTime.MinValue;
                l.DSL_Zawartosc = c.CEL_Zawartosc;
                l.DSL_CenaNominalnaBrutto = c.CEL_Cena;
                // Sale price is the override when _cena is zero or more, else the list price, and
                // the nominal price is then set equal to it. The bill sum therefore uses the
                // overridden price too. Example: list 12.00 with override 10.00 gives 10.00 in
                // both fields.
                l.DSL_CenaSprzedazyBrutto = _cena >= decimal.Zero ? _cena : c.CEL_Cena;
                l.DSL_CenaNominalnaBrutto = l.DSL_CenaSprzedazyBrutto;
                l.DSL_DLTID = (byte)art.ART_ARRID;
                // A zero quantity is posted as 1; any other value, negatives included, is kept.
                l.DSL_Ilosc = IloscTowaru != decimal.Zero ? IloscTowaru : decimal.One;



                // Applies only to articles with a stock record. It requires the online check to
                // return true, and needs stock of at least quantity × content, with a product of 0
                // treated as 1. Example: 2 portions of content 0.5 need 1.0 in stock; content 0
                // needs 1.
                if (Stale.CzyBlokowacSprzedazPonizejStanuGarmazerki)
                {
                    ArtykulGarmaz? ag = Stale.DaneArtykuluDlaGarmazerki(art.ART_ID);

                    if (ag != null)
                    {
                        bool? CzyOnline = await RestApi.IsOnline(); //w trakcie sprzedaży nie powinno być trybu online/offline

                        if (CzyOnline != true)
                        {
                            Alert(Napisy.Singleton.Get("counted_atricles_only_online"));
                            return;
                        }

                        decimal ile = l.DSL_Ilosc * l.DSL_Zawartosc;

                        if (ile == decimal.Zero)
                        {
                            ile = decimal.One;
                        }

                        decimal stan = await RestApi.ArtGarmaz(ag.SXA_ARTID);

                        if (stan < ile)
                        {
                            Alert(Napisy.Singleton.Get("stock_empty"));
                            return;
                        }
                    }
                }

                // Added locally before posting, so set handling can address it through
                // AktywnaLinijka; numer is its index.
                Stale.Rachunek!.Linijki.Add(l);
                int numer = Stale.Rachunek!.Linijki.Count - 1;

                // ART_ARRID 2 and 3 are the set kinds here; zakoncz true means the line is posted
                // right away.
                bool zakoncz = art.ART_ARRID != 2 && art.ART_ARRID != 3;

                if (!zakoncz)
                {
                    Stale.AktywnaLinijka = numer;

                    // Components for this article. If they carry more than one currency code, only
                    // those matching the selected currency remain.
                    List<LinijkaZestawu> zestaw = [.. Stale.Zel.Where(x => x.ART_ID == l.DSL_ARTID)];

                    if (zestaw.Select(x => x.CTL_Skrot).Distinct().Count() > 1) //artykuł może mieć ceny w różnych walutach, wtedy szukamy ceny dla ustalonej waluty Stale.WybranyCTLID
                    {
                        zestaw = [.. zestaw.Where(x => x.CTL_ID == Stale.WybranyCTLID)];
                    }

                    // No component belongs to a choice group (ZGM_ID 0 or less), so the set is
                    // fixed and posts now. If components exist but none is pre-selected, the line
                    // is removed again and an alert shown. An empty component list posts as is.
                    if (zestaw.All(x => x.ZGM_ID <= 0))
                    {
                        if (zestaw.Count > 0)
                        {
                            if (zestaw.All(x => x.ZEL_CzyWybrany == false))
                            {
                                Stale.Rachunek!.Linijki.Remove(l); //z powrotem usuwamy
                                Stale.AktywnaLinijka = 0;
                                Alert(Napisy.Singleton.Get("set_not_properly_configured"));
                                return;
                            }
                        }

                        // The line shows the selected currency's code, or an empty code when no
                        // currency is selected or it is not in the list.
                        if (Stale.WybranyCTLID > 0)
                        {
                            CTL? ctl = Stale.listaCtl.SingleOrDefault(x => x.CTL_ID == Stale.WybranyCTLID);
                            Stale.Rachunek.Linijki[numer].CTL_Skrot = ctl != null ? ctl.CTL_Skrot : string.Empty;
                        }
                        else
                        {
                            Stale.Rachunek.Linijki[numer].CTL_Skrot = string.Empty;
                        }

                        zakoncz = true;
                    }


                    // Pre-selected components become sublines of the line at numer, for fixed and
                    // grouped sets alike. A positive ZEL price takes precedence over the
                    // component's list price.
                    List<Subline> sublines = [];

                    foreach (LinijkaZestawu l1 in zestaw.Where(x => x.ZEL_CzyWybrany == true))
                    {

                        Subline p = new()
                        {
                            DSL_ARTID = l1.ZEL_ARTID,
                            DSL_Nazwa = l1.ART_Nazwa,
                            DSL_Ilosc = l1.ZEL_Ilosc,
                            DSL_Cena = l1.ZEL_Cena > decimal.Zero ? l1.ZEL_Cena : l1.CEL_Cena,
                            CzyZwiekszaCene = l1.ZEL_CzyCenaDodawanaDoCenyArtykuluSprzedawanego,
                            CzyZmniejszaCene = l1.ZEL_CzyCenaOdejmowanaOdCenyArtykuluSprzedawanego,
                            DSL_Zawartosc = l1.CEL_Zawartosc,
                            DSL_DLTID = (byte)ElementRejestracji.LiniaZestawuKelner,
                            ZEL_ID = l1.ZEL_ID,
                            ZGM_ID = l1.ZGM_ID ?? 0,
                            Operacja = EnumRodzajPodlinijkiZestawu.Dodatek //na razie wszędzie tak, bo jak jest ID grupy to potem ifem sprawdzamy
                        };

                        sublines.Add(p);
                    }

                    Stale.Rachunek!.Linijki[numer].sublines = sublines;
                }

                // The progress overlay is dismissed in finally, so it closes even when the API
                // call throws; a thrown exception leaves res null and counts as failure.
                if (zakoncz)
                {

                    WynikOperacjiAsync? res = null;

                    if (Activity != null)
                    {
                        ProgressFragment.ShowSafe(Activity.SupportFragmentManager, "progress_02", string.Empty);
                    }

                    try
                    {
                        res = await RestApi.DodajLinijke(l);
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Error(LogTag, "API DodajLinijke: " + ex);
                    }
                    finally
                    {
                        if (Activity != null)
                        {
                            ProgressFragment.DismissSafe(Activity.SupportFragmentManager, "progress_02");
                        }
                    }

                    // On success the server id is stored, and on the UI thread the refresh event
                    // reloads lines and resets quantity and price. When the screen shows stock and
                    // refresh is enabled, the stock cache time is zeroed and the last screen or
                    // category is drawn again.
                    if (res != null && res.CzyWykonanaPoprawnie)
                    {
                        l.DSL_ID = res.Wynik;

                        SafeUi(() =>
                        {
                            WymaganyRefreshLinijek?.Invoke(null, EventArgs.Empty);
                            //odświeżenie stanów garmazerki jeżeli online i jest garmażerka
                            if (_czyEkranMaGarmaz && Stale.CzyAktualizowacGarmazerkeNaKlawiszach)
                            {
                                Stale.DataOstatniegoOdswiezeniaGarmazerki = DateTime.MinValue; //musi się dziać, bo mogą kilka osób sprzedawać
                                if (_stosEkranow.Count > 0 && _stosEkranow[^1] == Stale.OstatniWybranyEkran)
                                {
                                    _stosEkranow.RemoveAt(_stosEkranow.Count - 1); //ten sam ekran pokazywany ponownie, nie drugi raz na stosie
                                }
                                PokazEkran(Stale.OstatniWybranyEkran, Stale.OstatniaWybranaKategoria);
                            }
                        });
                    }
                    else
                    {
                        Alert(Napisy.Singleton.Get("line_add_problem"));
                    }
                }
                else
                {
                    // CzyIloscRoznaOd1 is true only when a quantity other than 0 or 1 is pending,
                    // since 0 means the default of 1.
                    SublinesFragment f = new()
                    {
                        CzyIloscRoznaOd1 = IloscTowaru != decimal.Zero && IloscTowaru != decimal.One,
                        WybranaLinijkaCennika = c
                    };
                    Activity?.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameProgress, f).AddToBackStack("zestaw").Commit();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "DodajTowarWnetrze: " + ex);
                Alert(Napisy.Singleton.Get("line_add_problem"));
            }
        }

        /// <summary>
        /// set true calls ZalozBlokade, false calls UsunBlokade. Only a 0 reply while locking shows
        /// an alert; exceptions are logged.
        /// </summary>
        private async Task BlokadaAsync(bool set)
        {
            try
            {
                byte blk = set ? await RestApi.ZalozBlokade(Stale.Rachunek!.DSR_ID) : await RestApi.UsunBlokade(Stale.Rachunek!.DSR_ID);

                if (blk == 0 && set)
                {
                    Alert(Napisy.Singleton.Get("bill_blocked_on_second_station"));
                }
            }
            catch (Exception ex) { Android.Util.Log.Error(LogTag, "Blokada: " + ex); }
        }

        /// <summary>
        /// Replaces the lines adapter on every refresh. It detaches handlers and the swipe helper
        /// from the old adapter and builds a new one over source. Tap, long-press and swipe are
        /// wired only for ungrouped lists, since grouped rows are new Linijka objects without
        /// DSL_ID. Must run on the UI thread; it binds nothing when detached.
        /// </summary>
        private void RebindLinesAdapter(List<Linijka> source, bool grouped)
        {
            try
            {
                if (_linijkaAdapter != null)
                {
                    _linijkaAdapter.ItemClick -= LinijkaAdapter_ItemClick;
                    _linijkaAdapter.ItemLongClick -= LinijkaAdapter_ItemLongClick;
                }
            }
            catch { }

            try { _itemTouchHelper?.AttachToRecyclerView(null); } catch { }

            if (Activity == null)
            {
                return;
            }

            _linijkaAdapter = new RachunekLinijkaAdapter(source, Activity);

            if (!grouped)
            {
                _linijkaAdapter.ItemClick += LinijkaAdapter_ItemClick;
                _linijkaAdapter.ItemLongClick += LinijkaAdapter_ItemLongClick;

                _itemTouchHelper = new ItemTouchHelper(new SwipeLineCallback(_rvLines.Context!, Activity));
                _itemTouchHelper.AttachToRecyclerView(_rvLines);
            }

            _rvLines.SetAdapter(_linijkaAdapter);
        }

        /// <summary>
        /// Rebuilds the bill's lines. It refreshes the lock in the background, reloads lines from
        /// the server when online, and drops negative-id lines. It then appends lines still queued
        /// in LiteDB as PostujLinieBezposrednio commands for this bill, groups them if asked,
        /// computes the total, and rebinds on the UI thread.
        /// </summary>
        public async Task RefreshLinesAsync()
        {
            try
            {
                try
                {
                    _ = RestApi.AktualizujBlokade(Stale.Rachunek!.DSR_ID); //postuj w tle (nie zatrzymujemy pracy programu)
                }
                catch { }

                if (Stale.CzyPracaOnline)
                {
                    try
                    {
                        // A failed online load is only logged, and the previous local list stays
                        // in place.
                        Stale.Rachunek!.Linijki = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false);
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Warn(LogTag, "Linijki online: " + ex);
                    }
                }

                // A null list becomes empty, so the filtering, grouping and sum below always have
                // a list to work on.
                Stale.Rachunek!.Linijki ??= [];

                Stale.Rachunek.Linijki.RemoveAll(x => x.DSL_ID < 0); //te, które nigdy nie dojdą tylko wprowadzają zamieszanie

                try
                {
                    // Queued lines are deserialised from the command's JSON and kept only for this
                    // bill's DSR_ID; entries that fail to deserialise are skipped one by one.
                    List<Rozkaz> rr = Stale.LiteDB.Rozkazy().Where(x => x.POB_Polecenie == EnumRodzajOperacji.PostujLinieBezposrednio).ToList();

                    foreach (var r in rr)
                    {
                        try
                        {
                            Linijka? l = JsonConvert.DeserializeObject<Linijka>(r.POB_Dane);

                            if (l != null && l.DSL_DSRID == Stale.Rachunek.DSR_ID)
                            {
                                Stale.Rachunek.Linijki.Add(l);
                            }
                        }
                        catch { }
                    }
                }
                catch { }

                List<Linijka> source;

                // Groups by name and kitchen note, summing quantity and taking prices from the
                // first line of each group. Example: three soup lines with quantities 1, 1 and 2
                // and the same note show as one row with quantity 4.
                if (Stale.GrupujLinijki)
                {
                    source = [.. Stale.Rachunek.Linijki
                        .GroupBy(x => new { x.DSL_Nazwa, x.DSL_InformacjeDoKuchni })
                        .Select(g => new Linijka
                        {
                            DSL_Nazwa = g.First().DSL_Nazwa,
                            DSL_Ilosc = g.Sum(c => c.DSL_Ilosc),
                            DSL_CenaSprzedazyBrutto = g.First().DSL_CenaSprzedazyBrutto,
                            DSL_CenaNominalnaBrutto = g.First().DSL_CenaNominalnaBrutto,
                            DSL_InformacjeDoKuchni = g.First().DSL_InformacjeDoKuchni
                        })];
                }
                else
                {
                    source = Stale.Rachunek.Linijki;
                }

                _suma = Stale.Rachunek.Linijki.Sum(l => l.DSL_Ilosc * l.DSL_CenaNominalnaBrutto);
                decimal wartosc = _suma + ObliczRabat(Stale.Rachunek.DSR_FRBID, _suma) + Stale.Rachunek.KwotaNapiwku;

                SafeUi(() =>
                {
                    RebindLinesAdapter(source, Stale.GrupujLinijki);

                    if (source.Count > 0)
                    {
                        _rvLines.ScrollToPosition(source.Count - 1);
                    }

                    SetTitleWithSum(wartosc);
                });
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "RefreshLines: " + ex);
                // On failure the title falls back to a zero sum; SetTitle still goes through
                // SafeUi.
                SetTitleWithSum(decimal.Zero);
            }
        }

        /// <summary>
        /// Returns the discount as a zero or negative amount: the percentage is applied first, then
        /// the fixed amount, and the discounted total is floored at zero. Example: 100 with 10% and
        /// 5 off gives 90, then 85, so -15 is returned. 3 with 5 off floors at 0, so -3. An unknown
        /// or non-positive id gives 0.
        /// </summary>
        private decimal ObliczRabat(int frbid, decimal suma)
        {
            if (frbid <= 0) 
            {
                return decimal.Zero;
            }

            Rabat? rabat = Stale.Rabaty.FirstOrDefault(x => x.FRB_ID == frbid);

            if (rabat == null)
            {
                return decimal.Zero;
            }

            decimal sumaNaKtoraJestRabat = suma;
            if (rabat.FRB_ProcentRabatu != decimal.Zero)
            {
                sumaNaKtoraJestRabat -= sumaNaKtoraJestRabat * ((rabat.FRB_ProcentRabatu ?? decimal.Zero) / 100m);
            }

            if (rabat.FRB_Kwota != decimal.Zero)
            {
                sumaNaKtoraJestRabat -= rabat.FRB_Kwota ?? decimal.Zero;
            }

            if (sumaNaKtoraJestRabat < decimal.Zero)
            {
                sumaNaKtoraJestRabat = decimal.Zero;
            }

            return sumaNaKtoraJestRabat - suma; //minus
        }

        /// <summary>
        /// Shows a non-cancelable dialog of kitchen descriptions for the line's article: global
        /// ones (KAT_ID 0) plus those of any category the article belongs to. Tapping one appends
        /// it, saves it with RestApi.ZmienOpis, redraws, closes and raises
        /// ZakonczonoWpisywanieOpisu. The cancel button raises the event with the line unchanged.
        /// </summary>
        private void DodajOpisDoPozycji(Linijka l)
        {
            try
            {
                List<int> katy = Stale.ListaAXK.Where(k => k.AXK_ARTID == l.DSL_ARTID).Select(k => k.AXK_KATID).ToList();
                List<OpisDoKuchni> opisy = Stale.Opisy.Where(x => x.KAT_ID == 0 || katy.Contains(x.KAT_ID)).ToList();

                // With no descriptions available, a toast replaces the dialog.
                if (opisy.Count == 0)
                {
                    ZakonczonoWpisywanieOpisu -= PoWpisaniuOpisu; //linijka czekająca na wymuszony opis nie zostanie dodana
                    Toast.MakeText(Activity!, Napisy.Singleton.Get("no_descriptions"), ToastLength.Long)!.Show();
                    return;
                }

                if (Activity == null)
                {
                    return;
                }

                AndroidX.RecyclerView.Widget.RecyclerView r = new(Activity!)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };
                r.SetLayoutManager(new LinearLayoutManager(Context));

                OpisAdapter a = new(opisy);
                r.SetAdapter(a);

                // Declared before the click handler so that lambda can close the dialog created
                // further down.
                AndroidX.AppCompat.App.AlertDialog? dialog = null;

                a.ItemClick += async (s, e) =>
                {
                    try
                    {
                        // Each chosen description goes on its own line; example: choosing two in
                        // turn gives the first, a newline, then the second.
                        if (!string.IsNullOrEmpty(l.DSL_InformacjeDoKuchni))
                        {
                            l.DSL_InformacjeDoKuchni += System.Environment.NewLine;
                        }

                        l.DSL_InformacjeDoKuchni = l.DSL_InformacjeDoKuchni + opisy[e.Position].Opis;
                        await RestApi.ZmienOpis(l);

                        void action()
                        {
                            try
                            {
                                _rvLines.GetAdapter()?.NotifyDataSetChanged();
                            }
                            catch { }

                            try
                            {
                                dialog?.Dismiss();
                            }
                            catch { }

                            ZakonczonoWpisywanieOpisu?.Invoke(l, EventArgs.Empty);
                        }

                        SafeUi(action);
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Error(LogTag, "Opis click: " + ex);
                    }
                };

                // Okienko
                dialog = new AlertDialog.Builder(Activity!)
                    .SetTitle(Napisy.Singleton.Get("add_description"))
                    .SetView(r)
                    .SetPositiveButton(Napisy.Singleton.Get("cancel"), (_, __) => { ZakonczonoWpisywanieOpisu?.Invoke(l, EventArgs.Empty); })
                    .SetCancelable(false)
                    .Create();
                    
                dialog.Show();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "DodajOpis: " + ex);
            }
        }


        /// <summary>
        /// Needs RegulowanieRachunkow. It releases the lock, requires the server to be online, then
        /// reloads the bill list and this bill's lines as explained below. Only then does it open
        /// ZamknijRachunekFragment and hide the activity toolbar.
        /// </summary>
        private async Task ZamknijRachunekAsync()
        {
            try
            {
                Stale.CzyZmieniacKolejnoscWRachunku = false;

                if (!Uprawnienie(EnumUprawnienia.RegulowanieRachunkow))
                {
                    Alert(Napisy.Singleton.Get("no_access"));
                    return;
                }

                try
                {
                    _ = await RestApi.UsunBlokade(Stale.Rachunek!.DSR_ID);
                }
                catch { }

                if ((await RestApi.IsOnline()) != true) //tylko w trybie online
                {
                    Alert(Napisy.Singleton.Get("offline"));
                    return;
                }


                // The id is kept because Stale.Rachunek is replaced below by the server's copy of
                // the same bill.
                long ID = Stale.Rachunek!.DSR_ID;

                //od razu pobieramy aktualny rachunek- stan może być inny niż mamy na kelnerce
                //tak samo pobieramy aktualną listę linijek- na tym oblatuje się export linijek do fiskalizacji
                //generalnie na kelnerce chcemy fiskalizować na podstawie tego co jest na serwerze, a nie co jest u kelnera
                //np gdy
                //-kelner poszedł bez zamknięcia rachunku na produkcje i ktoś inny zamawiając dodał linijki i fiskalizuje, to u kelnera klient dostanie 'komunikat aktualnie rachunek jest fiskalizowany...'
                //- kelner na spacerze podyktował klientowi rachunek, następnie nagle doszło do niego dodatkowe bonowanie i miałby potem nie wydrukować paragonu dla klienta

                Stale.ListaRachunkow = await RestApi.ListaRachunkow();

                try
                {

                    Stale.Rachunek = Stale.ListaRachunkow.Single(x => x.DSR_ID == ID); //jeżeli wyjątek to lecimy do Catch
                    Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false);


                    var f = new ZamknijRachunekFragment();
                    Activity?.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameProgress, f).AddToBackStack("zamknij").Commit();
                    var act = Activity as RachunekActivity;

                    if (act != null)
                    {
                        act.toolbar!.Visibility = ViewStates.Invisible;
                    }
                }
                catch
                {
                    Alert(Napisy.Singleton.Get("bill_add_problem"));
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "Close: " + ex);
            }
        }


        /// <summary>
        /// Leaves the bill. Re-entry is blocked; it stops the timer and worker, releases the lock,
        /// clears the sequence and sets Przejmij. It then parks the bill with OdlozRachunek, clears
        /// Stale.Rachunek, refreshes the current price-list id and finishes the activity. If
        /// OdlozRachunek throws, Stale.Rachunek is kept and the outer catch still finishes the
        /// activity.
        /// </summary>
        private async Task WyjdzAsync()
        {
            if (_isLeaving)
            {
                return;
            }

            _isLeaving = true;
            try
            {
                StopIdleTimer();
                StopEanWorker();

                if (Stale.Rachunek == null)
                {
                    SafeUi(() => Activity?.Finish());
                    return;
                }

                try
                {
                    _  = await RestApi.UsunBlokade(Stale.Rachunek.DSR_ID);
                }
                catch { }

                Stale.AktualnieUstawionaKolejnoscBonowania = 0;

                bool przejmij = Uprawnienie(EnumUprawnienia.KelnerPrzejmujeRachunek);

                Stale.Rachunek.Przejmij = !przejmij; //jak przejmij true to Kasa nie ona uprawnien odbierze //dlatego ! - nieintuicyjnie 

                if (Activity != null)
                {
                    ProgressFragment.ShowSafe(Activity.SupportFragmentManager, "progress-03", string.Empty);
                }
                try
                {
                    await RestApi.OdlozRachunek(Stale.Rachunek);

                    
                    Stale.Rachunek = null;

                    try
                    {
                        Stale.AktualnyCENID = await RestApi.IDAktualnegoCEnnika();
                    }
                    catch { }

                    
                }
                finally
                {
                    if (Activity != null)
                    {
                        ProgressFragment.DismissSafe(Activity.SupportFragmentManager, "progress-03");
                    }
                }
                SafeUi(() => Activity?.Finish());
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "Wyjdz: " + ex);
                SafeUi(() => Activity?.Finish());
            }
            finally
            {
                _isLeaving = false;
            }
        }

        /// <summary>
        /// Leaving runs in the background, and WyjdzAsync itself finishes the activity once the
        /// bill is parked.
        /// </summary>
        public bool onBackPressed()
        {
            _ = WyjdzAsync();
            return false; //blokujemy zamknięcie ekranu przycisku Back
        }


        /// <summary>
        /// Stops the timer and worker and removes every handler this fragment added, so a destroyed
        /// view gets no timer ticks, worker adds or refresh events.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            
            StopIdleTimer();
            StopEanWorker();

            if (_buttonsAdapter != null)
            {
                _buttonsAdapter.ItemClick -= ButtonsAdapter_ItemClick;
            }

            if (_linijkaAdapter != null)
            {
                try
                {
                    _linijkaAdapter.ItemClick -= LinijkaAdapter_ItemClick;
                    _linijkaAdapter.ItemLongClick -= LinijkaAdapter_ItemLongClick;
                }
                catch { }
            }

            WymaganyRefreshLinijek -= Fragment_WymaganyRefreshLinijek;
            ZakonczonoWpisywanieOpisu -= PoWpisaniuOpisu;

            try { _itemTouchHelper?.AttachToRecyclerView(null); } catch { }
        }

        /// <summary>
        /// Draws a POS screen into _layoutEkran using absolute margins. With ekrId &gt; 0, it
        /// pushes the id and takes that screen's Przycisk rows, scaled from the screen's width and
        /// height values to the available pixels. With katId &gt; 0, it generates a grid instead:
        /// subcategories first, then the category's articles filtered by price and stock. Each
        /// button's tap passes its index in btns to KlikPosBtn.
        /// </summary>
        public void PokazEkran(int ekrId, int katId)
        {
            try
            {
                Stale.OstatniaWybranaKategoria = 0;
                Stale.OstatniWybranyEkran = 0;

                //pobranie klawiszy dla ekranu + ID artykulu
                List<Przycisk> btns = [];

                // Available area is the full width minus 8 dp, and half the screen height minus
                // 100 dp. Example: 1080×2400 px at density 2.75 gives 1058 × 925 px.
                int szer = Resources.DisplayMetrics!.WidthPixels - (int)(Resources.DisplayMetrics.Density * 8);
                int wys = (Resources.DisplayMetrics.HeightPixels / 2) - (int)(Resources.DisplayMetrics.Density * 100); //np brak notcha u góry, odliczamy pasek i title, żeby mieć tylko część widoczną na ekranie

                double skalaSzerokosci = 1;
                double skalaWysokosci = 1;

                if (ekrId > 0)
                {
                    Stale.OstatniWybranyEkran = ekrId;
                    _stosEkranow.Add(ekrId);

                    btns = [.. Stale.Przyciski.Where(x => x.PRZ_EKRIDParent == ekrId && (x.PRZ_ARTID <= 0 || Stale.CzyArtykulPowinienDacSieZabonowac(x.PRZ_ARTID, null)))]; //specjalnie pomijamy flage XX_Aktywny, gdy ART_ID<=0 to alias do kategorii lub innego Ekranu

                    Ekran? ekr = Stale.Ekrany.FirstOrDefault(a => a.EKR_ID == ekrId);

                    if (ekr != null)
                    {
                        // Scale factors are pixels per unit of the screen's own width and height.
                        // Example: a screen 10 units wide on 1058 px gives 105.8 px per unit.
                        skalaSzerokosci = (double)szer / ekr.EKR_Szerokosc;
                        skalaWysokosci = (double)wys / ekr.EKR_Wysokosc;
                    }
                }
                else if (_stosEkranow.Count == 0 || _stosEkranow[^1] != 0) //pilnuje tylko dodania głównego, żeby nie dwukrotnie
                {
                    _stosEkranow.Add(0);
                }

                if (katId > 0)
                {
                    Stale.OstatniaWybranaKategoria = katId;

                    List<int> artyIds = [.. Stale.ListaAXK.Where(k => k.AXK_KATID == katId).Select(k => k.AXK_ARTID)];
                    List<Artykul> arty;

                    // PAR_SRTID 2 sorts by ART_Skrot and 3 by ART_Nr; any other value sorts by
                    // name. Articles listed in Stale.ARU are left out in every case.
                    switch (Stale.Parametry.PAR_SRTID)
                    {
                        case 2:
                            arty = [.. Stale.Artykuly.Values.Where(x => artyIds.Contains(x.ART_ID) && !Stale.ARU.Contains(x.ART_ID)).OrderBy(x => x.ART_Skrot)];
                            break;
                        case 3: //nr
                            arty = [.. Stale.Artykuly.Values.Where(x => artyIds.Contains(x.ART_ID) && !Stale.ARU.Contains(x.ART_ID)).OrderBy(x => x.ART_Nr)];
                            break;
                        default: //nazwa
                            arty = [.. Stale.Artykuly.Values.Where(x => artyIds.Contains(x.ART_ID) && !Stale.ARU.Contains(x.ART_ID)).OrderBy(x => x.ART_Nazwa)];
                            break;
                    }

                    List<int> remove = [];

                    foreach (Artykul a in arty)
                    {
                        EnumWynikSzukaniaCeny r;
                        // The price comes from the current price list. A zero found there falls
                        // back to the catalogue price unless catalogue prices are hidden. The
                        // result is stored on the article for button labels and the open-price
                        // keypad.
                        decimal cena = Stale.CenaTowaruDlaCennika(a.ART_ID, Stale.AktualnyCENID, out r);

                        if (cena == decimal.Zero && !Stale.Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS && r == EnumWynikSzukaniaCeny.DlaCennikaBieżącego)
                        {
                            cena = a.ART_CenaKatalogowa;
                        }

                        a.CenaSprzedazy = cena;

                        // Hidden when zero prices are to be hidden, or when filtering by price and
                        // the price came out zero from the general price list.
                        bool remCena = Stale.Parametry.PAR_CzyUkrywacCenyZerowe && cena == decimal.Zero;

                        if (Stale.Parametry.PAR_CzyFiltrowacPrzyciskiWgCen && r == EnumWynikSzukaniaCeny.OgolnyCennikOBN && cena == decimal.Zero)
                        {
                            remCena = true;
                        }

                        if (remCena)
                        {
                            remove.Add(a.ART_ID);
                        }
                        else
                        {
                            ArtykulGarmaz? ag = null;

                            // Stock filtering modes: 1 hides stock articles that are not selected;
                            // 2 hides those as well as selected ones with quantity of zero or
                            // less; 3 hides only selected ones with quantity of zero or less.
                            // Articles without a stock record always stay.
                            if (Stale.Parametry.PAR_CzyFiltrowacPrzyciskiWgGarmazerki > 0) //jest filtracja lub ma być podświetlenie
                            {
                                ag = Stale.DaneArtykuluDlaGarmazerki(a.ART_ID);
                            }

                            if (ag != null)
                            {
                                switch (Stale.Parametry.PAR_CzyFiltrowacPrzyciskiWgGarmazerki)
                                {
                                    case 1:
                                        {
                                            if (ag.SXA_CzyWybrany == false)
                                            {
                                                remove.Add(a.ART_ID); //gdziekolwiek użyty, na zewnątrz jest bezwzględnie wybrany (ignorujemy ewentualne pozycje)
                                            }
                                        }
                                        break;
                                    case 2:
                                        {
                                            if ((ag.SXA_CzyWybrany == true && ag.SXA_Ilosc <= 0) || ag.SXA_CzyWybrany == false)
                                            {
                                                remove.Add(a.ART_ID);
                                            }
                                        }
                                        break;
                                    case 3:
                                        {
                                            if (ag.SXA_CzyWybrany == true && ag.SXA_Ilosc <= 0) //jest użyty, ale bez granic ilości
                                            {
                                                remove.Add(a.ART_ID);
                                            }
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }

                        }

                    }

                    arty.RemoveAll(x => remove.Contains(x.ART_ID));

                    int posX = 0;
                    int posY = 0;

                    // Column and row limits default to 5 when the parameter is zero or negative,
                    // and are never below 1.
                    int MaxIloscKolumn_EkranPOS = Math.Max(1, (Stale.Parametry.PAR_MaxIloscKolumnBonowania > 0 ? Stale.Parametry.PAR_MaxIloscKolumnBonowania : 5));
                    int MaxIloscWierszy_EkranPOS = Math.Max(1, (Stale.Parametry.PAR_MaxIloscWierszyBonowania > 0 ? Stale.Parametry.PAR_MaxIloscWierszyBonowania : 5));
                    List<Kategoria> kats = [.. Stale.KategorieAll.Where(x => x.KAT_KATIDNadrzednej == katId).OrderBy(x => x.KAT_Nazwa)];
                    int l = kats.Count + arty.Count;

                    // The grid is sized for subcategories plus articles, and each cell becomes
                    // szer/columns by wys/rows pixels. Example: 8 items with 5×5 limits give a 3×3
                    // grid.
                    var (iloscKolumn, iloscWierszy) = DobierzSiatke(l, MaxIloscKolumn_EkranPOS, MaxIloscWierszy_EkranPOS);
                    skalaSzerokosci = (double)szer / iloscKolumn;
                    skalaWysokosci = (double)wys / iloscWierszy;

                    // Places cells left to right, wrapping after iloscKolumn; items beyond the
                    // grid's cell count continue into rows below the visible height.
                    Action<Przycisk> Add = (p) => {
                                p.PRZ_Szerokosc = 1;
                                p.PRZ_Wysokosc = 1;
                                p.PRZ_PozycjaX = posX;
                                p.PRZ_PozycjaY = posY;

                                if (++posX == iloscKolumn)
                                {
                                    posX = 0; posY++;
                                }
                                btns.Add(p);
                    };

                    foreach (Kategoria kat in kats)
                    {
                        // Subcategory buttons carry only PRZ_KATID, so tapping one reaches
                        // PokazEkran(0, KAT_ID) through KlikPosBtn.
                        Add(new Przycisk() { PRZ_KATID = kat.KAT_ID, PRZ_Opis = kat.KAT_Nazwa, PRZ_Kolor = (Stale.CzySlepy ? Color.Black : Color.Silver).ToArgb() });
                    }

                    _czyEkranMaGarmaz = false;
                    foreach (Artykul a in arty)
                    {
                        Przycisk p = new() { PRZ_ARTID = a.ART_ID, PRZ_Opis = a.ART_Nazwa };

                        // The price is added on a second line, prefixed with *** when the article
                        // has several prices; the stock quantity follows in braces.
                        if (Stale.Parametry.PAR_CzyCenyNaKlawiszach)
                        {
                            p.PRZ_Opis += "\n" + (Stale.CzyMaWieleCen(a.ART_ID) ? "***" : string.Empty) + PrezentacjaDecimal.PrezentujKwote(a.CenaSprzedazy)!;
                        }

                        if (Stale.Parametry.PAR_CzyPokazywacStanGarmazerki)
                        {
                            if (!Stale.Parametry.PAR_CzyCenyNaKlawiszach)
                            {
                                p.PRZ_Opis += "\n";
                            }

                            ArtykulGarmaz? ag = Stale.DaneArtykuluDlaGarmazerki(p.PRZ_ARTID);

                            if (ag != null)
                            {
                                _czyEkranMaGarmaz = true; //uaktualnienie stanu w notify
                                p.PRZ_Opis += " {" + PrezentacjaDecimal.PrezentujStandard(ag.SXA_Ilosc)! + "}";
                            }
                        }

                        // Colour is the article's own, grey when it is unset or 0, and black in
                        // blind mode.
                        int kolor = !Stale.CzySlepy ? a.ART_Kolor ?? Color.Silver.ToArgb() : Color.Black.ToArgb();
                        p.PRZ_Kolor = kolor != 0 ? kolor : Color.Silver.ToArgb();
                        Add(p);
                    }

                }
                //--------------


                _layoutEkran.RemoveAllViewsInLayout();

                // The old views are already removed at this point, so a detached fragment leaves
                // the area empty.
                if (Activity == null)
                {
                    return;
                }

                ContextWrapper context = new(Activity.ApplicationContext);

                // Tag holds the index into btns, and the click lambda reads it back to find the
                // matching Przycisk.
                for (int i = 0; i < btns.Count; i++)
                {
                    Przycisk p = btns[i];
                    Color col = Stale.CzySlepy ? Color.Black : KonwersjaKolorow.FromIntToColorAndroid(p.PRZ_Kolor);

                    // Pixel size and margins are unit values times the scale, truncated. Example:
                    // a 2×1 button at X 3 with 105.8 px per column is 211 px wide and 317 px from
                    // the left.
                    int szerBtn = (int)(p.PRZ_Szerokosc * skalaSzerokosci);
                    int wysBtn = (int)(p.PRZ_Wysokosc * skalaWysokosci);

                    RelativeLayout.LayoutParams lp = new(szerBtn, wysBtn)
                    {
                        TopMargin = (int)(p.PRZ_PozycjaY * skalaWysokosci),
                        LeftMargin = (int)(p.PRZ_PozycjaX * skalaSzerokosci)
                    };

                    GradientDrawable itemBackground = new();
                    itemBackground.SetColor(col.ToArgb());
                    itemBackground.SetCornerRadius(5f);
                    itemBackground.SetStroke(1, Color.White);

                    Button btn = new(_layoutEkran.Context)
                    {
                        Tag = i,
                        Gravity = GravityFlags.Center,
                        TextAlignment = TextAlignment.Gravity
                    };
                    btn.SetPadding(5, 5, 5, 5);
                    btn.SetWidth(szerBtn);
                    btn.SetHeight(wysBtn);

                    // A button with an image id loads the bitmap from the app's private imgDir,
                    // from a file named by the id. A missing or unreadable file falls back to the
                    // coloured rounded background; blind mode never uses images.
                    if (p.PRZ_OBRID > 0 && !Stale.CzySlepy)
                    {
                        try
                        {
                            Java.IO.File f = context.GetDir("imgDir", 0)!; //kontekst musi być jakby nie było ApplicationContext -inaczej syf default img later (Context not Activity Context)
                            Java.IO.File imgFile = new(f, p.PRZ_OBRID.ToString());

                            Bitmap? imag = BitmapFactory.DecodeFile(imgFile.ToString());

                            if (imag != null)
                            {
                                btn.Background = new BitmapDrawable(Resources, imag);
                            }
                            else
                            {
                                btn.Background = itemBackground;
                            }
                        }
                        catch            //jakiś error albo plik nie istnieje czy coś
                        {
                            btn.Background = itemBackground;
                        }
                    }
                    else
                    {
                        btn.Background = itemBackground;
                    }

                    if (Stale.CzySlepy)
                    {
                        btn.SetTextColor(Color.Yellow);
                    }
                    else
                    {
                        try
                        {
                            // Dark backgrounds (brightness below 0.5) get white text; lighter ones
                            // keep the default text colour.
                            if (col.GetBrightness() < 0.5f)
                            {
                                btn.SetTextColor(Color.White);
                            }
                        }
                        catch { }
                    }

                    btn.Text = OpisBtn(p);

                    if (p.PRZ_FontSize > 0f)
                    {
                        btn.SetTextSize(ComplexUnitType.Sp, p.PRZ_FontSize);
                    }

                    btn.Click += (s, e) =>
                    {
                        if (s is Button b)
                        {
                            b.StartAnimation(_clickAnim);
                        }

                        KlikPosBtn(btns, (int)btn.Tag!);
                    };

                    _layoutEkran.AddView(btn, lp);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "PokazEkran: " + ex);
            }
        }

        /// <summary>
        /// Picks the smallest grid from a fixed table that holds count, then caps it by the limits.
        /// If the limits hold no more than count cells, the limits are returned unchanged. Example:
        /// count 11 with 5×5 limits gives 4×3; count 30 with 5×5 gives 5×5; count 0 to 3 gives 1×3.
        /// </summary>
        private static (int iloscKolumn,int iloscWierszy) DobierzSiatke(int count, int maxX, int maxY)
        {
            int siatkaX = maxX;
            int siatkaY = maxY;

            if (maxX * maxY > count)
            {
                if (count < 4)
                {
                    siatkaX = 1;
                    siatkaY = 3;
                }
                else if (count == 4)
                {
                    siatkaX = 2;
                    siatkaY = 2;
                }
                else if (count < 7)
                {
                    siatkaX = 3;
                    siatkaY = 2;
                }
                else if (count < 10)
                {
                    siatkaX = 3;
                    siatkaY = 3;
                }
                else if (count < 13)
                {
                    siatkaX = 4;
                    siatkaY = 3;
                }
                else if (count < 17)
                {
                    siatkaX = 4;
                    siatkaY = 4;
                }
                else if (count < 21)
                {
                    siatkaX = 5;
                    siatkaY = 4;
                }
                else if (count < 26)
                {
                    siatkaX = 5;
                    siatkaY = 5;
                }
                else if (count < 31)
                {
                    siatkaX = 6;
                    siatkaY = 5;
                }
                else if (count < 37)
                {
                    siatkaX = 6;
                    siatkaY = 6;
                }
                else if (count < 50)
                {
                    siatkaX = 7;
                    siatkaY = 7;
                }
                else
                {
                    siatkaX = 8;
                    siatkaY = 8;
                }

                siatkaX = Math.Min(siatkaX, maxX);
                siatkaY = Math.Min(siatkaY, maxY);
            }

            return (siatkaX, siatkaY);
        }

        /// <summary>
        /// When automatic naming is on or the text is blank, the label is the article name, then
        /// the category name, then the screen name, with an unknown category or screen id giving an
        /// empty label. If none applies, the stored text is used, with null shown as empty.
        /// </summary>
        private string OpisBtn(Przycisk p)
        {
            if (p.PRZ_CzyAutomatycznaNazwa || string.IsNullOrWhiteSpace(p.PRZ_Opis))
            {
                if (p.PRZ_ARTID > 0 && Stale.Artykuly.TryGetValue(p.PRZ_ARTID, out Artykul? art))  //pierwszeństwo ustawień POS
                {
                    return art.ART_Nazwa;
                }

                if (p.PRZ_KATID > 0)
                {
                    return Stale.KategorieAll.FirstOrDefault(x => x.KAT_ID == p.PRZ_KATID)?.KAT_Nazwa ?? "";
                }

                if (p.PRZ_EKRID > 0)
                {
                    return Stale.Ekrany.FirstOrDefault(x => x.EKR_ID == p.PRZ_EKRID)?.EKR_Nazwa ?? "";
                }
            }

            return p.PRZ_Opis ?? string.Empty;
        }

        /// <summary>
        /// A button without an article (PRZ_ARTID 0) navigates through PokazEkran with its screen
        /// and category. An article button acts like a grid article key, but the open-price keypad
        /// is prefilled with the computed CenaSprzedazy. An out-of-range index is ignored.
        /// </summary>
        private void KlikPosBtn(List<Przycisk> btns, int idx)
        {
            if (idx < 0 || idx >= btns.Count)
            {
                return;
            }

            Przycisk p = btns[idx];

            if (p.PRZ_ARTID == 0)
            {
                PokazEkran(p.PRZ_EKRID, p.PRZ_KATID);
            }
            else
            {
                if (!Uprawnienie(EnumUprawnienia.BonowanieOProdukcie))
                {
                    Info(Napisy.Singleton.Get("no_access"));
                    return;
                }

                if (!Stale.Artykuly.TryGetValue(p.PRZ_ARTID, out Artykul? art))
                {
                    return;
                }

                if (art.ART_CzyCenaOtwarta)
                {
                    KlawiaturaFragment dlg = new() { Cancelable = false, opisLinii = Napisy.Singleton.Get("price"), rodzaj = "cena", wartosc = art.CenaSprzedazy };
                    dlg.Show(ChildFragmentManager, "dlg");
                    dlg.Dismissed += (_, a) =>
                    {
                        if (decimal.TryParse(a.Text, out decimal d))
                        {
                            SetCena(d);
                            DodajLinijke(p.PRZ_ARTID);
                        }
                    };
                }
                else
                {
                    DodajLinijke(p.PRZ_ARTID);
                }
            }
        }

        /// <summary>
        /// Grid mode. It filters all keys by the same price and stock rules as PokazEkran; here any
        /// price of zero or less counts as zero, and there is no general-price-list check. It then
        /// shows the children of nadrz sorted by key type. The first call binds the adapter; later
        /// calls only notify it.
        /// </summary>
        public void WyswietlKlawisze(int nadrz)
        {
            try
            {
                List<Klawisz> klaw = [.. Stale.Klawisze];
                List<Klawisz> zerowe = [];

                foreach (Klawisz k in Stale.Klawisze.Where(x => x.TypKlawisza != 1))
                {
                    if (Stale.Artykuly.TryGetValue(k.Dana, out Artykul? art))
                    {
                        EnumWynikSzukaniaCeny r;
                        decimal cena = Stale.CenaTowaruDlaCennika(art.ART_ID, Stale.AktualnyCENID, out r);

                        if (cena == decimal.Zero && !Stale.Parametry.PAR_CzyUkrywacCenyKatalogoweWPOS && r == EnumWynikSzukaniaCeny.DlaCennikaBieżącego)
                        {
                            cena = art.ART_CenaKatalogowa;
                        }

                        art.CenaSprzedazy = cena;
                        bool remCena = Stale.Parametry.PAR_CzyUkrywacCenyZerowe && cena <= decimal.Zero;

                        if (remCena)
                        {
                            zerowe.Add(k);
                        }
                        else
                        {
                            ArtykulGarmaz? ag = null;

                            if (Stale.Parametry.PAR_CzyFiltrowacPrzyciskiWgGarmazerki > 0)
                            {
                                ag = Stale.DaneArtykuluDlaGarmazerki(art.ART_ID);
                            }

                            if (ag != null)
                            {
                                int a = Stale.Parametry.PAR_CzyFiltrowacPrzyciskiWgGarmazerki;

                                if ((a == 1 && ag.SXA_CzyWybrany == false)
                                    || (a == 2 && ((ag.SXA_CzyWybrany == true && ag.SXA_Ilosc <= 0) || ag.SXA_CzyWybrany == false))
                                    || (a == 3 && (ag.SXA_CzyWybrany == true && ag.SXA_Ilosc <= 0))) //jest użyty, ale bez granic ilości
                                {
                                    zerowe.Add(k);
                                }
                            }
                        }
                    }
                }

                // zerowe holds only article keys that failed the price or stock rules; keys of
                // type 1 are never removed.
                klaw.RemoveAll(x => zerowe.Contains(x));

                _klawiszeWidoczne.Clear();
                _klawiszeWidoczne.AddRange(klaw.Where(x => x.IDNadrzedny == nadrz).OrderBy(x => x.TypKlawisza));  //specjalnie to najpierw gdzie TypKlawisza="kategoria|ekran" gdy czasem klawisze typu Artykuł mają nr nadrzędny ustawiony na kategorię

                if (_rvButtons!.GetAdapter() == null)
                {
                    _rvButtons!.SetAdapter(_buttonsAdapter);
                }
                else
                {
                    _buttonsAdapter!.NotifyDataSetChanged();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "getKlawisz: " + ex);
            }
        }

        /// <summary>
        /// Scans with the camera for Code 128, EAN-13 or QR and looks the text up in
        /// Stale.ListaAKK. On a match, and with BonowanieOProdukcie, it puts the article id into
        /// the worker's mailbox instead of adding directly. An unknown code is shown in an alert,
        /// and a null result does nothing.
        /// </summary>
        private async Task SkanujEanAsync()
        {
            Touch();

            try
            {
                // Sprawdź czy mamy uprawnienie (tylko Android 6+)
                if ((int)Build.VERSION.SdkInt >= 23 &&
                    Activity != null &&
                    Activity.CheckSelfPermission(Android.Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted)
                {
                    // Without camera permission it only requests it with code 101 and returns, so
                    // scanning starts on a later tap.
                    ActivityCompat.RequestPermissions(
                        Activity,
                        new[] { Android.Manifest.Permission.Camera },
                        101);   // Nie czekaj - user musi zdecydować, aktywuj skanowanie na następne kliknięcie

                    return;
                }

                if (Activity != null)
                {
                    MobileBarcodeScanner.Initialize(Activity.Application);
                }

                MobileBarcodeScanningOptions options = new()
                {
                    PossibleFormats =
                    [
                        BarcodeFormat.CODE_128,
                        BarcodeFormat.EAN_13,
                        BarcodeFormat.QR_CODE
                    ]
                };

                MobileBarcodeScanner scanner = new();
                var result = await scanner.Scan(options);

                if (result == null)
                    return;

                AKK? akk = Stale.ListaAKK.FirstOrDefault(x => x.AKK_Kod == result.Text);

                if (akk != null)
                {
                    if (!Uprawnienie(EnumUprawnienia.BonowanieOProdukcie))
                    {
                        Info(Napisy.Singleton.Get("no_access"));
                        return;
                    }

                    Interlocked.Exchange(ref ARTIDDOZabonowaniaZEAN, akk.AKK_ARTID);
                }
                else
                {
                    Alert(Napisy.Singleton.Get("EAN_code_incorrect") + " " + result.Text);
                }
            }

            catch (Exception ex)
            {
                Android.Util.Log.Error(LogTag, "EAN: " + ex);
                Alert("EAN scan error.");
            }
        }
    }
}
