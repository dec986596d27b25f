/*
 * Runs the dialog that closes the bill held in the shared Stale.Rachunek. The user picks a close
 * type, a discount or fixed value, one or two pay forms, a tip and a NIP, and each change is
 * written straight onto Stale.Rachunek. RefreshDataAsync then sends the choices to RestApi for a
 * recalculation and redraws the totals. OnCloseClicked checks the choices and hands over to
 * FinalizeClose, which closes the bill in one of three ways: an amount-received dialog followed by
 * CloseBillAsync, a room-number lookup for hotel guests, or an NFC tag. For the tag path,
 * FinalizeClose arms SposobAutoryzacjiTagaNFC and OnAccountReceived later dispatches on it. Reader
 * mode is switched on in OnResume and off in OnPause, and it can only start once OnCreateView has
 * created the reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Nfc;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using TelraLia;

namespace ZenvaTix.Fragments;

/// <summary>
/// Implements the NFC reader's account callback, so the reader can hand a scanned tag's account
/// string to OnAccountReceived.
/// </summary>
public class ZamknijRachunekFragment : DialogFragment, CzytnikKartNFC.AccountCallback
{
    #region Pola i zmienne
    //NFC
    short SposobAutoryzacjiTagaNFC = 0;
    /// <summary>
    /// FinalizeClose looks this up in Stale.Sau by the first pay form's FPL_SAUID. It picks the
    /// close path through its SAU_SATID and is also passed as-is to the RestApi call made for tag
    /// method 78.
    /// </summary>
    SposobAutoryzacjiTransakcjiFull _transactionAuthMethod;
    /// <summary>
    /// Requests every tag technology and skips the NDEF check, so the reader reports raw tags
    /// whatever their content. The value is passed to EnableReaderMode in OnResume.
    /// </summary>
    public NfcReaderFlags ReaderFlags { get; } = NfcReaderFlags.NfcA |
                                                 NfcReaderFlags.NfcB |
                                                 NfcReaderFlags.NfcF |
                                                 NfcReaderFlags.NfcV |
                                                 NfcReaderFlags.NfcBarcode |
                                                 NfcReaderFlags.SkipNdefCheck;
    /// <summary>
    /// Both stay null on devices without an NFC adapter. OnResume and OnPause check the adapter
    /// before touching reader mode.
    /// </summary>
    CzytnikKartNFC? _nfcReader;
    NfcAdapter? _nfcAdapter;

    
    
    private const string LogTag = "ZamknijRachunekFragment";

    private Button? _btnTip;
    private Button? _btnClose;
    private Button? _btnCancel;
    private Button? _btnNip;
    private RecyclerView? _rvCloseTypes;
    private RecyclerView? _rvPayForms;
    private RecyclerView? _rvDiscounts;
    private TextView? _tvHeader;
    private TextView? _tvTotal;
    private TextView? _tvFpl1;
    private TextView? _tvFpl2;
    private TextView? _tvPayform1;
    private TextView? _tvPayform2;

    private TypZamknieciaAdapter? _closeTypeAdapter;
    private FormaPlatnosciAdapter? _payFormAdapter;
    private RabatAdapter? _discountAdapter;

    /// <summary>
    /// The adapters are built from these filtered lists, so click positions from the adapters index
    /// into them and not into the shared dictionaries.
    /// </summary>
    private List<TypZamkniecia> _closeTypes = new();
    private List<FormaPlatnosci> _payForms = new();
    private List<Rabat> _discounts = new();
    /// <summary>
    /// Gates OnCloseTypeClicked. SetupCloseTypes sets it first, and ApplyTzrFromPayform changes it
    /// when a pay form forces a close type.
    /// </summary>
    private bool _canChooseCloseType;
    /// <summary>
    /// 2 means the server has not been asked yet. 1 means the server reports a tip already set on
    /// this bill. 0 means no tip is set or the query failed. RefreshDataAsync queries the server
    /// only while the value is 2, so at most once.
    /// </summary>
    private byte _tipStatus = 2;
    /// <summary>
    /// Sent as CzyNapiwek in every recalculation and copied to DSR_CzyNapiwek by FinalizeClose.
    /// </summary>
    private bool _tipEnabled;
    private static readonly Color DefaultBtnColor = Color.Gainsboro;

    /// <summary>
    /// Set once the user types a nonzero first-form amount. It stops RefreshDataAsync from
    /// resetting _fpl1Amount to the full total.
    /// </summary>
    private bool _enteredFpl1Value;
    /// <summary>
    /// These three snapshot values are taken in OnCreateView and written back by OnCancelClicked.
    /// </summary>
    private decimal _billValueInitial;
    private decimal _billValueCurrent;
    private decimal _billValueBeforeDiscount;
    private decimal _tipValueInitial;
    /// <summary>
    /// Amount paid with the first pay form, and anything left over goes to the second. It stays at
    /// MinValue only until OnCreateView sets it from the fixed value or the full total.
    /// </summary>
    private decimal _fpl1Amount = decimal.MinValue;
    private int _discountInitialId;

    // Wartości używane przy używaniu punktów do opłacenia dań
    private decimal _pointsOwnedByGuest = 0m;
    private decimal _pointsNeededForRewards = 0m;
    #endregion

    #region Cykl życia fragmentu
    public string? opisLinii;
    public override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
    }

    /// <summary>
    /// Reader mode is active only while the fragment is resumed. OnPause turns it off again, so
    /// tags go to this fragment only while it is in front.
    /// </summary>
    public override void OnResume()
    {
        base.OnResume();
        if (_nfcAdapter != null && Activity != null)
        {
            _nfcAdapter.EnableReaderMode(Activity, _nfcReader, ReaderFlags, null);
        }
    }
    public override void OnPause()
    {
        base.OnPause();
        if (_nfcAdapter != null && Activity != null)
        {
            _nfcAdapter.DisableReaderMode(Activity);
        }
    }

    public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
    {
        // Unsubscribed in OnDestroyView, or earlier in OnConnectionChanged when the app goes
        // offline.
        Stale.ZmianaStanuPolaczenia += OnConnectionChanged;
        var view = inflater.Inflate(Resource.Layout.close_bill, container, false);

        // Without a bill the dialog navigates back and returns the view without wiring any field.
        // OnDestroyView detects this case through _btnClose being null.
        if (Stale.Rachunek is null)
        {
            Activity?.OnBackPressed();
            return view!;
        }

        _billValueInitial = Stale.Rachunek.DSR_KwotaRachunku;
        _tipValueInitial = Stale.Rachunek.KwotaNapiwku;
        _discountInitialId = Stale.Rachunek.DSR_FRBID;

        _tvHeader = view!.FindViewById<TextView>(Resource.Id.closebill_header)!;
        _tvHeader.Text = Stale.Rachunek.DSR_NrPelny ?? string.Empty;

        // The displayed total includes the tip: a bill of 100 with a tip of 10 gives 110.
        _billValueCurrent = Stale.Rachunek.DSR_KwotaRachunku + Stale.Rachunek.KwotaNapiwku;
        _billValueBeforeDiscount = _billValueCurrent;

        _tvTotal = view.FindViewById<TextView>(Resource.Id.closebill_total)!;
        _tvTotal.Text = PrezentacjaDecimal.PrezentujKwote(_billValueCurrent);

        _tvFpl1 = view.FindViewById<TextView>(Resource.Id.closebill_fpl1)!;
        _tvFpl2 = view.FindViewById<TextView>(Resource.Id.closebill_fpl2)!;
        _tvPayform1 = view.FindViewById<TextView>(Resource.Id.closebill_payform1)!;
        _tvPayform2 = view.FindViewById<TextView>(Resource.Id.closebill_payform2)!;

        // A fixed value already on the bill replaces the total as the first-form amount.
        _fpl1Amount = Stale.Rachunek!.DSR_CzyWartoscUstalona
            ? Stale.Rachunek.DSR_WartoscUstalona
            : _billValueCurrent;
        _tvFpl1.Text = PrezentacjaDecimal.PrezentujKwote(_fpl1Amount);
        _tvFpl1.Click += OnFpl1Click;
        // Tapping a pay-form label highlights it, and that highlight decides which slot the next
        // pay-form click fills (see OnPayFormClicked).
        _tvPayform1.Click += (_, __) => { HighlightPayform(true); };
        _tvPayform2.Click += (_, __) => { HighlightPayform(false); };

        // Jeśli nie mamy wybierać formy płatności to musimy od razu ustawić np. pierwszą z brzegu ze słownika. 
        if (!(Stale.Parametry?.PAR_CzyWybranaFPNaEkranieZamknieciaRachunku ?? true))
        {
            var firstVal = Stale.FormyPlatnosci?.FirstOrDefault();
            if (firstVal is not null)
            {
                Stale.Rachunek.FPLID = firstVal.FPL_ID;
                Stale.Rachunek.TZR_ID = firstVal.FPL_TZRID.GetValueOrDefault();
                _tvPayform1.Text = firstVal.FPL_Nazwa;
            }
        }

        _rvCloseTypes = view.FindViewById<RecyclerView>(Resource.Id.closebill_close_types)!;
        // Close types and pay forms are both shown in three-column grids.
        _rvCloseTypes.SetLayoutManager(new GridLayoutManager(_rvCloseTypes.Context, 3));
        SetupCloseTypes();

        _rvDiscounts = view.FindViewById<RecyclerView>(Resource.Id.closebill_discount_list)!;
        SetupDiscounts();

        _rvPayForms = view.FindViewById<RecyclerView>(Resource.Id.closebill_payform_list)!;
        _rvPayForms.SetLayoutManager(new GridLayoutManager(_rvPayForms.Context, 3));
        SetupPayForms();

        _btnClose = view.FindViewById<Button>(Resource.Id.closebill_close)!;
        _btnClose.Text = Napisy.Singleton.Get("btn_close");
        _btnClose.Click += OnCloseClicked;

        _btnCancel = view.FindViewById<Button>(Resource.Id.closebill_cancel)!;
        _btnCancel.Text = Napisy.Singleton.Get("cancel");
        _btnCancel.Click += OnCancelClicked;

        _btnNip = view.FindViewById<Button>(Resource.Id.closebill_nip)!;
        _btnNip.Text = Napisy.Singleton.Get("nip");
        _btnNip.Click += OnNipClicked;

        _btnTip = view.FindViewById<Button>(Resource.Id.closebill_tip)!;
        _btnTip.Text = Napisy.Singleton.Get("tip");
        _btnTip.Click += OnTipClicked;

        // With no tip article configured the tip button is hidden. RefreshDataAsync then never
        // queries the tip status, and _tipEnabled stays false. In the else branch Stale.Parametry
        // is known to be non-null, because a null value would have produced 0 above.
        if ((Stale.Parametry?.PAR_NapiwkuARTID ?? 0) == 0)
        {
            _btnTip.Visibility = ViewStates.Gone;
        }
        else
        {
            // The tip starts switched on for NAPID 2, 4 or 0. For 1 it starts off, and switching
            // it on asks for an amount.
            _tipEnabled = Stale.Parametry.PAR_NapiwkuNAPID is 2 or 4 or 0;
        }

        if (Stale.CzySlepy)
        {
            DlaSlepego.Singleton.Ustaw(ref _btnTip!);
            DlaSlepego.Singleton.Ustaw(ref _btnCancel!);
            DlaSlepego.Singleton.Ustaw(ref _btnNip!);
            DlaSlepego.Singleton.Ustaw(ref _btnClose!);
            DlaSlepego.Singleton.Ustaw(_tvFpl2!);
            DlaSlepego.Singleton.Ustaw(_tvFpl1!);
            DlaSlepego.Singleton.Ustaw(_tvHeader!);
            DlaSlepego.Singleton.Ustaw(_tvPayform1!);
            DlaSlepego.Singleton.Ustaw(_tvPayform2!);
            DlaSlepego.Singleton.Ustaw(_tvTotal!);
        }

        // Both tasks are started without awaiting and run alongside the rest of setup. Each
        // catches and logs its own exceptions.
        _ = RefreshDataAsync();
        _ = ReadPointsAsync();

        // Jeśli rachunek ma kontrahenta to ustawienie formy płatności wg kontrahenta i ewentualnie pokazanie NIP-u na wydruku
        if (Stale.Rachunek.DSR_KONID > 0)
        {
            if (Stale.Kontrahenci is null || Stale.Kontrahenci.Count == 0)
            {
                _ = LoadKontrahenciAndApplyAsync();
            }
            else
            {
                ApplyContractorPayment();
            }
        }

        // The reader is created only when an adapter exists. It gets a weak reference to this
        // fragment, so holding the reader does not keep the fragment from being collected.
        _nfcAdapter = NfcAdapter.GetDefaultAdapter(Activity);
        if (_nfcAdapter != null)
        {
            _nfcReader = new CzytnikKartNFC(new WeakReference<CzytnikKartNFC.AccountCallback>(this));
        }

        return view;
    }

    /// <summary>
    /// Detaches the connection event and the click handlers. It stops early when OnCreateView
    /// returned before the buttons were bound.
    /// </summary>
    public override void OnDestroyView()
    {
        base.OnDestroyView();
        Stale.ZmianaStanuPolaczenia -= OnConnectionChanged;
        if (_btnClose is null)
        {
            return;
        }
        _btnClose.Click -= OnCloseClicked;
        _btnCancel!.Click -= OnCancelClicked;
        _btnTip!.Click -= OnTipClicked;
        _btnNip!.Click -= OnNipClicked;
        _tvFpl1!.Click -= OnFpl1Click;
        _tvPayform1!.Click -= (_, __) => { };
        _tvPayform2!.Click -= (_, __) => { };
        if (_closeTypeAdapter is not null)
        {
            _closeTypeAdapter.ItemClick -= OnCloseTypeClicked;
        }
        if (_discountAdapter is not null)
        {
            _discountAdapter.ItemClick -= OnDiscountClicked;
        }
        if (_payFormAdapter is not null)
        {
            _payFormAdapter.ItemClick -= OnPayFormClicked;
        }
    }

    /// <summary>
    /// A restriction permission at Naturalne or Rozszerzone strength hides close types marked as
    /// reserved. Without it, all types are offered.
    /// </summary>
    private void SetupCloseTypes()
    {
        var uprT = (Stale.ListaUprawnien ?? new List<Uprawnienia>()).FirstOrDefault(x => x.Nr == EnumUprawnienia.ZastrzezoneTypyZamkniec);
        var types = Stale.TypyZamkniecia ?? new List<TypZamkniecia>();
        _closeTypes = uprT is not null && (uprT.Moc == EnumMocUprawnien.Naturalne || uprT.Moc == EnumMocUprawnien.Rozszerzone)
            ? types.Where(x => !x.TZR_CzyZastrzezony).ToList()
            : types.ToList();

        // Rejestracja TXS I zamknięcie - ograniczanie typa zamkniecia rachunku do tych zdefiniowanych w TXS
        var txs = Stale.TXS;
        if (txs is not null && txs.Count > 0)
        {
            var allow = new HashSet<int>(txs);
            // A non-empty TXS list works as an allow-list: with TXS [3, 5] and types 1, 3, 5, 7,
            // only 3 and 5 remain. A null or empty TXS leaves the list unchanged.
            _closeTypes.RemoveAll(x => !allow.Contains(x.TZR_ID));
        }

        _closeTypeAdapter = new TypZamknieciaAdapter(_closeTypes);
        _closeTypeAdapter.ItemClick += OnCloseTypeClicked;
        // Choosing a close type is allowed unless the ignore-forced-type parameter is set. When
        // that parameter is set, choosing is still allowed while the bill has no type yet (TZR_ID
        // 0).
        _canChooseCloseType = !(Stale.Parametry?.PAR_CzyIgnorowacWymuszenieTZR ?? false) || Stale.Rachunek.TZR_ID == 0;
        _rvCloseTypes.SetAdapter(_closeTypeAdapter);
    }

    /// <summary>
    /// Builds the discount grid. It first adds an optional synthetic fixed-value entry, then the
    /// bill-level discounts (FRB_FRTID 1), each behind its own permission at Globalne or Wybrane
    /// strength.
    /// </summary>
    private void SetupDiscounts()
    {
        _discounts.Clear();
        var uprF = (Stale.ListaUprawnien ?? new List<Uprawnienia>()).FirstOrDefault(x => x.Nr == EnumUprawnienia.WartoscUstalona);
        if (uprF is not null)
        {
            if (uprF.Moc == EnumMocUprawnien.Globalne || uprF.Moc == EnumMocUprawnien.Wybrane)
            {
                // FRB_ID -999 marks this synthetic entry. OnDiscountClicked treats it as the
                // fixed-value action and not as a real discount id.
                _discounts.Add(new Rabat { FRB_ID = -999, FRB_Nazwa = Napisy.Singleton.Get("fixed_value"), FRB_FRTID = 1 });
            }
        }
        var uprH = (Stale.ListaUprawnien ?? new List<Uprawnienia>()).FirstOrDefault(x => x.Nr == EnumUprawnienia.RabatowanieRachunku);
        if (uprH is not null)
        {
            if (uprH.Moc == EnumMocUprawnien.Globalne || uprH.Moc == EnumMocUprawnien.Wybrane)
            {
                var uprR = (Stale.ListaUprawnien ?? new List<Uprawnienia>()).FirstOrDefault(x => x.Nr == EnumUprawnienia.ZastrzezoneFormyRabatowania);
                var rabaty = Stale.Rabaty ?? new List<Rabat>();
                // Under the reserved-discounts restriction (Naturalne or Rozszerzone), reserved
                // discounts are dropped.
                var lista = uprR is not null && (uprR.Moc == EnumMocUprawnien.Naturalne || uprR.Moc == EnumMocUprawnien.Rozszerzone)
                    ? rabaty.Where(x => x.FRB_FRTID == 1 && !x.FRB_CzyZastrzezony).ToList()
                    : rabaty.Where(x => x.FRB_FRTID == 1).ToList();
                _discounts.AddRange(lista);
            }
        }

        // With nothing to show, the grid is made Invisible and no adapter is created.
        // _discountAdapter then stays null, which is why its callers use the null-conditional
        // operator.
        if (_discounts.Count == 0)
        {
            _rvDiscounts!.Visibility = ViewStates.Invisible;
        }
        else
        {
            _rvDiscounts!.Visibility = ViewStates.Visible;
            _rvDiscounts.SetLayoutManager(new GridLayoutManager(_rvDiscounts.Context, 2));
            _discountAdapter = new RabatAdapter(_discounts);
            _discountAdapter.ItemClick += OnDiscountClicked;
            _rvDiscounts.SetAdapter(_discountAdapter);
        }

    }

    private void SetupPayForms()
    {
        var uprP = (Stale.ListaUprawnien ?? new List<Uprawnienia>()).FirstOrDefault(x => x.Nr == EnumUprawnienia.ZastrzezoneFormyPlatnosci);
        var fp = Stale.FormyPlatnosci ?? new List<FormaPlatnosci>();
        // Reserved pay forms are hidden under the restriction permission at Naturalne or
        // Rozszerzone strength.
        _payForms = uprP is not null && (uprP.Moc == EnumMocUprawnien.Naturalne || uprP.Moc == EnumMocUprawnien.Rozszerzone)
            ? fp.Where(x => !x.FPL_CzyZastrzezona).ToList()
            : fp.ToList();
        _payFormAdapter = new FormaPlatnosciAdapter(_payForms);
        _payFormAdapter.ItemClick += OnPayFormClicked;
        _rvPayForms.SetAdapter(_payFormAdapter);
    }
    #endregion

    #region Handlers
    /// <summary>
    /// Once the app is offline, the handler unsubscribes first so that repeated events cannot
    /// cancel twice. It then runs the cancel path on the UI thread, because that path touches the
    /// activity.
    /// </summary>
    private void OnConnectionChanged(object? sender, EventArgs e)
    {
        if (!Stale.CzyPracaOnline)
        {
            Stale.ZmianaStanuPolaczenia -= OnConnectionChanged;
            Activity?.RunOnUiThread(() => { OnCancelClicked(this, EventArgs.Empty); });
        }
    }

    /// <summary>
    /// Toggles the tip. With NAPID 1, switching it on opens an amount prompt. Only an OK with a
    /// parseable number stores the tip and recalculates; Cancel leaves _tipEnabled switched on
    /// without a new amount. Switching off, or any other NAPID, just recalculates with the new
    /// flag.
    /// </summary>
    private void OnTipClicked(object? sender, EventArgs e)
    {
        _tipEnabled = !_tipEnabled;
        if (_tipEnabled && Stale.Parametry?.PAR_NapiwkuNAPID == 1)
        {
            var input = new EditText(Activity) { InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal };
            // Tapping the field clears it, so the user types a new number instead of editing the
            // old one.
            input.Click += (_, __) => { input.Text = string.Empty; };
            new AlertDialog.Builder(Activity!)
                .SetTitle(Napisy.Singleton.Get("tip_value"))
                .SetView(input)
                .SetPositiveButton(Napisy.Singleton.Get("ok"), (a, __) =>
                {
                    if (decimal.TryParse(input.Text, out var value))
                    {
                        Stale.Rachunek.DSR_CzyNapiwek = true;
                        Stale.Rachunek.KwotaNapiwku = value;
                        _ = RefreshDataAsync();
                    }
                })
                .SetNegativeButton(Napisy.Singleton.Get("cancel"), (_, __) => { })
                .Show();
        }
        else
        {
            _ = RefreshDataAsync();
        }
    }

    /// <summary>
    /// The field turns orange while the text fails the checksum, and transparent once it passes. OK
    /// stores the text as typed either way.
    /// </summary>
    private void OnNipClicked(object? sender, EventArgs e)
    {
        var input = new EditText(Activity) { Text = Stale.Rachunek.NIP ?? string.Empty };
        input.TextChanged += (_, args) => input.SetBackgroundColor(IsValidNip(args.Text?.ToString()) ? Color.Transparent : Color.Orange);
        new AlertDialog.Builder(Activity!)
            .SetTitle(Napisy.Singleton.Get("enter_vat_no"))
            .SetView(input)
            .SetPositiveButton(Napisy.Singleton.Get("ok"), (_, __) => { Stale.Rachunek.NIP = input.Text; })
            .SetNegativeButton(Napisy.Singleton.Get("cancel"), (_, __) => { })
            .SetCancelable(false)
            .Show();
    }

    /// <summary>
    /// Opens the keypad with the current total. A parsed nonzero value becomes the first-form
    /// amount and marks it as entered. Entering 0 clears the mark, and the next refresh resets the
    /// amount to the full total.
    /// </summary>
    private void OnFpl1Click(object? sender, EventArgs e)
    {
        var dialog = new KlawiaturaFragment
        {
            Cancelable = false,
            opisLinii = Napisy.Singleton.Get("price"),
            rodzaj = "fpl",
            wartosc = _billValueCurrent
        };
        dialog.Dismissed += (a, res) =>
        {
            if (decimal.TryParse(res.Text, out var val))
            {
                _fpl1Amount = val;
                _enteredFpl1Value = _fpl1Amount != 0m;
                _ = RefreshDataAsync();
            }
        };
        dialog.Show(FragmentManager!, "dialog menu");
    }

    /// <summary>
    /// Ignored while a pay form has locked the close type. An out-of-range position is dropped
    /// before the list is indexed.
    /// </summary>
    private void OnCloseTypeClicked(object? sender, TypZamknieciaClickEventArgs e)
    {
        if (!_canChooseCloseType)
        {
            return;
        }
        if (_closeTypes is null || e.Position < 0 || e.Position >= _closeTypes.Count)
        {
            return;
        }
        Stale.Rachunek.TZR_ID = _closeTypes[e.Position].TZR_ID;
        _closeTypeAdapter?.NotifyDataSetChanged();
    }

    /// <summary>
    /// Clicking the active discount, or the fixed-value entry while a fixed value is set, switches
    /// it off. For example, with DSR_FRBID 7, clicking discount 7 resets it to 0 and recalculates.
    /// Clicking any other discount replaces the current choice and clears the fixed value.
    /// </summary>
    private void OnDiscountClicked(object? sender, RabatClickEventArgs e)
    {
        if (_discounts is null || e.Position < 0 || e.Position >= _discounts.Count)
        {
            _discountAdapter?.NotifyDataSetChanged();
            return;
        }
        var rabat = _discounts[e.Position];
        if (Stale.Rachunek.DSR_FRBID == rabat.FRB_ID || (rabat.FRB_ID == -999 && Stale.Rachunek.DSR_CzyWartoscUstalona))
        {
            // Only the synthetic entry carries the fixed-value flags, so only it clears them.
            if (rabat.FRB_ID == -999)
            {
                Stale.Rachunek.DSR_CzyWartoscUstalona = false;
                Stale.Rachunek.DSR_WartoscUstalona = 0m;
            }
            Stale.Rachunek.DSR_FRBID = 0;
            _ = RefreshDataAsync();
            return;
        }

        // For the fixed-value entry, the new value is asked for on the keypad. Only a parsed value
        // switches the bill to that fixed value, and any discount id is dropped.
        if (rabat.FRB_ID == -999)
        {
            var dialog = new KlawiaturaFragment { opisLinii = Napisy.Singleton.Get("bill_value"), rodzaj = "fpl" };
            dialog.Dismissed += (a, res) =>
            {
                if (decimal.TryParse(res.Text, out var val))
                {
                    Stale.Rachunek.DSR_WartoscUstalona = val;
                    Stale.Rachunek.DSR_FRBID = 0;
                    Stale.Rachunek.DSR_CzyWartoscUstalona = true;
                    _ = RefreshDataAsync();
                }
            };
            dialog.Show(FragmentManager!, "dialog menu");
        }
        else
        {
            Stale.Rachunek.DSR_FRBID = rabat.FRB_ID;
            Stale.Rachunek.DSR_CzyWartoscUstalona = false;
            Stale.Rachunek.DSR_WartoscUstalona = 0m;
            _ = RefreshDataAsync();
        }
    }

    /// <summary>
    /// The chosen form goes to the second slot only while the second row is visible and the first
    /// label is not highlighted. A first label with a null background is not highlighted: this
    /// happens after a form was put in slot one or after the second label was tapped. Tapping the
    /// first label highlights it again so its form can be changed.
    /// </summary>
    private void OnPayFormClicked(object? sender, FormaPlatnosciClickEventArgs e)
    {
        if (_payForms is null || e.Position < 0 || e.Position >= _payForms.Count)
        {
            return;
        }
        var fp = _payForms[e.Position];
        if (_tvFpl2.Visibility == ViewStates.Visible && _tvPayform1.Background == null)
        {
            Stale.Rachunek.DSR_FPLID2 = fp.FPL_ID;
            _tvPayform2.Text = fp.FPL_Nazwa;
            _tvPayform2.Background = null;
        }
        else
        {
            // The second form is kept only while the split row is shown; otherwise it is reset to
            // 0. Setting the first form can also force the close type through ApplyTzrFromPayform.
            Stale.Rachunek.DSR_FPLID2 = _tvFpl2.Visibility == ViewStates.Visible ? Stale.Rachunek.DSR_FPLID2 : 0;
            Stale.Rachunek.FPLID = fp.FPL_ID;
            _tvPayform1.Text = fp.FPL_Nazwa;
            _tvPayform1.Background = null;
            ApplyTzrFromPayform(fp.FPL_ID);
        }
        _rvPayForms.GetAdapter()?.NotifyDataSetChanged();
    }

    /// <summary>
    /// Checks, in order: a known close type, then a pay form and type id above 0, then a second
    /// form for any unpaid remainder, then a working connection. After that it optionally confirms
    /// a receipt without a valid NIP before calling FinalizeClose.
    /// </summary>
    private async void OnCloseClicked(object? sender, EventArgs e)
    {
        var tz = Stale.TypyZamkniecia?.FirstOrDefault(x => x.TZR_ID == Stale.Rachunek.TZR_ID);
        if (tz == null)
        {
            ShowAlert(Napisy.Singleton.Get("select_close_pay_type"));
            return;
        }
        var uprP = Stale.ListaUprawnien?.FirstOrDefault(x => x.Nr == EnumUprawnienia.OperacjeNaObcychRachunkach);
        // The bill is flagged for takeover unless the user holds the foreign-bill operations
        // permission at Globalne or Wybrane strength.
        Stale.Rachunek.Przejmij = uprP == null || (uprP.Moc != EnumMocUprawnien.Globalne && uprP.Moc != EnumMocUprawnien.Wybrane);
        if (Stale.Rachunek.FPLID <= 0 || Stale.Rachunek.TZR_ID <= 0)
        {
            ShowAlert(Napisy.Singleton.Get("select_payment_form"));
            return;
        }
        // For example, with a total of 110, a first amount of 60 and no second form, 50 would stay
        // unpaid, so closing is refused.
        if (_fpl1Amount < _billValueCurrent &&
            Stale.Rachunek.DSR_FPLID2 == 0)
        {
            ShowAlert(Napisy.Singleton.Get("select_close_pay_type"));
            return;
        }
        var isOnline = await SafeIsOnline();
        if (!isOnline)
        {
            ShowAlert(Napisy.Singleton.Get("offline"));
            return;
        }

        try
        {
            // Mamy takie ustawienie parametrów że powinno być pytanie o Vat ID czy sfinalizować transakcje
            if (Stale.CzyPrzypomnienieONipie)
            {
                // A NIP that is blank, or shorter than 8 characters after trimming, counts as
                // missing. The question is asked only when the close type is a receipt.
                if (string.IsNullOrWhiteSpace(Stale.Rachunek.NIP) || Stale.Rachunek.NIP.Trim().Length < 8)
                {
                    // Rachunek nie ma przypisanego Vat ID lub nie jest on poprawny
                    if (tz.TZRCzyParagon)
                    {
                        new AlertDialog.Builder(Activity!)
                            .SetMessage(Napisy.Singleton.Get("close_fiscal_check_without_vat_id"))
                            .SetPositiveButton(Napisy.Singleton.Get("yes"), (_, __) =>
                            {
                                FinalizeClose();
                            })
                            .SetNegativeButton(Napisy.Singleton.Get("no"), (_, __) => { })
                            .Show();
                        return;
                    }
                }
            }
            FinalizeClose();
        }
        catch
        {
            ShowAlert(Napisy.Singleton.Get("bill_closed"));
        }
    }

    /// <summary>
    /// Disables the close button against double submission. Every path that ends without closing
    /// the bill turns it back on, through its cancel button or its error handler.
    /// </summary>
    private async void FinalizeClose()
    {
        
        SposobAutoryzacjiTagaNFC = 0;  // Nie pobieraliśmy się jeszcze metody autryzacji bo nie wiemy czy potrzebne
        _btnClose!.Enabled = false;
        Stale.Rachunek.DSR_CzyNapiwek = _tipEnabled;
        var fpl = Stale.FormyPlatnosci?.FirstOrDefault(x => x.FPL_ID == Stale.Rachunek.FPLID);
        if (fpl is null)
        {
            _btnClose!.Enabled = true;
            return;
        }
        // KwotaFP1 carries the first-form amount only for split payments; a single payment sends
        // 0.
        Stale.Rachunek.KwotaFP1 = 0m;
        if (Stale.Rachunek.DSR_FPLID2 > 0)
        {
            Stale.Rachunek.KwotaFP1 = _fpl1Amount;
        }
        _transactionAuthMethod = Stale.Sau.Where(X => X.SAU_ID == fpl.FPL_SAUID).FirstOrDefault();
        
        var closeType = Stale.TypyZamkniecia?.FirstOrDefault(x => x.TZR_ID == Stale.Rachunek.TZR_ID);
        // With an authorisation method present, the close type must be neither a receipt nor an
        // invoice. An unknown close type also fails the pattern and is refused.
        if (_transactionAuthMethod != null && !(closeType is { TZRCzyParagon: false, TZR_CzyFaktura: false }))
        {
            ShowAlert(Napisy.Singleton.Get("fiscal_not_allowed"));
            _btnClose.Enabled = true;
            return;
        }
        // 8 asks for a room number for SendToHotel, and 77 asks for one for SendToHotelHG24. 76,
        // 78 and 80 ask the user to present a tag. A null method or any other value takes the
        // default path.
        switch (_transactionAuthMethod?.SAU_SATID)
        {
            case 8:
                {
                    var input = new EditText(Activity!) { InputType = InputTypes.ClassText };
                    input.Click += (_, __) => { input.Text = string.Empty; };
                    new AlertDialog.Builder(Activity!)
                        .SetTitle(Napisy.Singleton.Get("get_room_number"))
                        .SetView(input)
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), (_, __) => { SendToHotel(input.Text); })
                        .SetNegativeButton(Napisy.Singleton.Get("cancel"), (_, __) => { _btnClose.Enabled = true; })
                        .Show();
                    break;
                }
            case 77:
                {
                    var inputHG24 = new EditText(Activity!) { InputType = InputTypes.ClassText };
                    inputHG24.Click += (_, __) => { inputHG24.Text = string.Empty; };
                    new AlertDialog.Builder(Activity!)
                        .SetTitle(Napisy.Singleton.Get("get_room_number"))
                        .SetView(inputHG24)
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), (_, __) => { SendToHotelHG24(inputHG24.Text); })
                        .SetNegativeButton(Napisy.Singleton.Get("cancel"), (_, __) => { _btnClose.Enabled = true; })
                        .Show();
                    break;
                }
            case 76 or 78 or 80:
                // This dialog only arms SposobAutoryzacjiTagaNFC. The bill is sent later, when
                // OnAccountReceived gets a tag.
                new AlertDialog.Builder(Activity!)
                    .SetTitle(Napisy.Singleton.Get("get_transponder"))
                    .SetPositiveButton(Napisy.Singleton.Get("ok"), (_, __) => { SposobAutoryzacjiTagaNFC = _transactionAuthMethod!.SAU_SATID; })
                    .SetNegativeButton(Napisy.Singleton.Get("cancel"), (_, __) =>
                    {
                        _btnClose.Enabled = true;
                        SposobAutoryzacjiTagaNFC = 0;
                    })
                    .Show();
                break;
            default:
                // If either pay form has FPL_FPTID 1, the amount-received dialog is shown first;
                // otherwise the bill closes directly.
                var gotowkowa = Stale.FormyPlatnosci?.FirstOrDefault(x => x.FPL_ID == fpl.FPL_ID)?.FPL_FPTID == 1;
                var inputDialogNum = gotowkowa || Stale.FormyPlatnosci?.FirstOrDefault(x => x.FPL_ID == Stale.Rachunek.DSR_FPLID2)?.FPL_FPTID == 1;
                if (inputDialogNum)
                {
                    var input = new EditText(Activity!)
                    {
                        InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal,
                        Text = PrezentacjaDecimal.PrezentujKwote(_billValueCurrent)
                    };
                    input.Click += (_, __) => { input.Text = string.Empty; };
                    new AlertDialog.Builder(Activity!)
                        .SetTitle(Napisy.Singleton.Get("amount"))
                        .SetView(input)
                        .SetPositiveButton(Napisy.Singleton.Get("ok"), async (_, __) =>
                        {
                            if (!decimal.TryParse(input.Text, out var otrzymano))
                            {
                                _btnClose.Enabled = true;
                                return;
                            }
                            // Change is computed against DSR_KwotaRachunku plus KwotaNapiwku. For
                            // example, 200 received on 150 shows 50 before closing. Less than the
                            // bill, or text that does not parse, turns the button back on.
                            var wartoscRachunku = Stale.Rachunek.DSR_KwotaRachunku + Stale.Rachunek.KwotaNapiwku;
                            var reszta = otrzymano - wartoscRachunku;
                            if (reszta < 0)
                            {
                                _btnClose.Enabled = true;
                                return;
                            }
                            if (reszta > 0)
                            {
                                new AlertDialog.Builder(Activity!)
                                    .SetTitle("Reszta")
                                    .SetMessage(PrezentacjaDecimal.PrezentujKwote(reszta))
                                    .SetPositiveButton(Napisy.Singleton.Get("ok"), async (_, __) => { await CloseBillAsync(); })
                                    .Show();
                                return;
                            }
                            await CloseBillAsync();
                        })
                        .SetNegativeButton(Napisy.Singleton.Get("cancel"), (_, __) => { _btnClose.Enabled = true; })
                        .SetCancelable(false)
                        .Show();
                }
                else
                {
                    await CloseBillAsync();
                }


                break;
        }
    }

    /// <summary>
    /// On success the method records the bill id with the current time in listaZaplaconych, clears
    /// the shared bill and finishes the activity. The id has to be read before the bill is cleared.
    /// On failure it logs, shows an alert and turns the close button back on.
    /// </summary>
    private async Task CloseBillAsync()
    {
        try
        {
            await RestApi.ZamknijRachunek(Stale.Rachunek!);
            Stale.listaZaplaconych[Stale.Rachunek.DSR_ID] = DateTime.Now;
            Stale.Rachunek = null!;
            Activity?.Finish();
        }
        catch (Exception ex)
        {
            Android.Util.Log.Error(LogTag, "CloseBillAsync exception: " + ex?.ToString());
            ShowAlert(Napisy.Singleton.Get("bill_closed"));
            _btnClose!.Enabled = true;
        }
    }

    // HOTEL PMS
    private async void SendToHotelHG24(string room)
    {

    }

    // HOTEL PMS
    private async void SendToHotel(string room)
    {
        // Looks up the guests registered to the room and hands them, with the bill's close type,
        // pay form, tip flag and amount, to the reception dialog. An empty result, or an
        // exception, turns the close button back on.
        try
        {
            var guests = await RestApi.ListaMeldunkow(room);
            if (guests is null || guests.Count == 0)
            {
                ShowAlert(Napisy.Singleton.Get("no_guests"));
                _btnClose!.Enabled = true;
                return;
            }
            var recepcja = new RecepcjaFragment
            {
                ListaMeldunkow = guests,
                TZRID = Stale.Rachunek.TZR_ID,
                FPLID = (byte)Stale.Rachunek.FPLID,
                CzyNapiwekWlaczony = _tipEnabled,
                KwotaRachunku = Stale.Rachunek.DSR_KwotaRachunku
            };
            // The reception dialog reports its result as a boxed bool in the sender. True finishes
            // the close; anything else turns the button back on.
            recepcja.ZostalZakonczony += (s, a) =>
            {
                if ((s as bool?) ?? false)
                {
                    Zakonczono();
                }
                else
                {
                    _btnClose!.Enabled = true;
                }
            };
            recepcja.Show(Activity!.SupportFragmentManager, "recepcja");
        }
        catch (Exception ex)
        {
            Android.Util.Log.Error(LogTag, "SendToHotel exception: " + ex?.ToString());
            _btnClose!.Enabled = true;
        }
    }

    /// <summary>
    /// Writes back the amount, discount id and tip captured in OnCreateView, then reloads the bill
    /// lines from the server. It navigates back even if that reload fails.
    /// </summary>
    private async void OnCancelClicked(object? sender, EventArgs e)
    {
        try
        {
            if (Stale.Rachunek != null!)
            {
                Stale.Rachunek.DSR_KwotaRachunku = _billValueInitial;
                Stale.Rachunek.DSR_FRBID = _discountInitialId;
                Stale.Rachunek.KwotaNapiwku = _tipValueInitial;
                Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(Stale.Rachunek.DSR_ID, false);
            }
        }
        catch (Exception ex)
        {
            Android.Util.Log.Error(LogTag, "OnCancelClicked restore exception: " + ex?.ToString());
        }
        Activity?.OnBackPressed();
    }
    #endregion

    #region Pomocnicze
    /// <summary>
    /// Updates the tip button, asks the server to recalculate using the current choices, reloads
    /// the bill when the server total changed, and then redraws the total and the split rows.
    /// </summary>
    private async Task RefreshDataAsync()
    {
        try
        {
            // The server is asked about an existing tip only while the button is shown and the
            // status is still unknown. A failed query counts as no tip.
            if (_btnTip!.Visibility == ViewStates.Visible && _tipStatus == 2)
            {
                try
                {
                    _tipStatus = (byte)(await RestApi.CzyUstawionyNapiwek(Stale.Rachunek.DSR_ID) ? 1 : 0);
                }
                catch
                {
                    _tipStatus = 0;
                }
            }
            // A tip already set on the server disables the tip button and zeroes the local tip, so
            // no second tip is added.
            if (_tipStatus == 1)
            {
                _btnTip.Enabled = false;
                _tipEnabled = false;
                _btnTip.SetBackgroundColor(Color.LightSalmon);
                Stale.Rachunek.KwotaNapiwku = 0m;
            }
            else
            {
                _btnTip.Enabled = true;
                _btnTip.SetBackgroundColor(_tipEnabled ? Color.LightSalmon : DefaultBtnColor);
            }

            var przeliczenie = new PrzeliczenieRachunku
            {
                DSRID = Stale.Rachunek.DSR_ID,
                FRBID = Stale.Rachunek.DSR_FRBID,
                CzyWartoscUstalona = Stale.Rachunek.DSR_CzyWartoscUstalona,
                WartoscUstalona = Stale.Rachunek.DSR_WartoscUstalona,
                CzyNapiwek = _tipEnabled,
                KwotaNapiwku = Stale.Rachunek.KwotaNapiwku,
                FPLID = (byte)Stale.Rachunek.FPLID
            };
            try
            {
                _billValueCurrent = await RestApi.PrzeliczRachunekIPodajWartosc(przeliczenie);
            }
            catch
            {
                // If the recalculation call fails, the total falls back to the bill amount plus
                // tip known locally.
                _billValueCurrent = Stale.Rachunek.DSR_KwotaRachunku + Stale.Rachunek.KwotaNapiwku;
            }

            // When the server total differs from the local one, the bill is replaced with a fresh
            // copy from the bill list. The choices made in this dialog (fixed value, tip, pay
            // forms, close type, NIP) are copied back onto it. If the bill is not found, the
            // current object is kept.
            if (_billValueCurrent != Stale.Rachunek.DSR_KwotaRachunku + Stale.Rachunek.KwotaNapiwku)
            {
                try
                {
                    var id = Stale.Rachunek.DSR_ID;
                    var wybrany = Stale.Rachunek;
                    Stale.ListaRachunkow = await RestApi.ListaRachunkow();
                    Stale.Rachunek = Stale.ListaRachunkow?.FirstOrDefault(x => x.DSR_ID == id) ?? Stale.Rachunek;
                    Stale.Rachunek.DSR_CzyWartoscUstalona = przeliczenie.CzyWartoscUstalona;
                    Stale.Rachunek.DSR_WartoscUstalona = przeliczenie.WartoscUstalona;
                    Stale.Rachunek.KwotaNapiwku = przeliczenie.KwotaNapiwku;
                    Stale.Rachunek.FPLID = przeliczenie.FPLID;
                    Stale.Rachunek.TZR_ID = wybrany.TZR_ID;
                    Stale.Rachunek.NIP = wybrany.NIP;
                    Stale.Rachunek.DSR_FPLID2 = wybrany.DSR_FPLID2;
                    Stale.Rachunek.Linijki = await RestApi.LinijkiRachunku(id, false);
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error(LogTag, "Refresh bill snapshot exception: " + ex?.ToString());
                }
            }

            // The first amount follows the total unless a pay form is set and the user typed an
            // amount.
            if (Stale.Rachunek.FPLID == 0 || !_enteredFpl1Value)
            {
                _fpl1Amount = _billValueCurrent;
            }
            _tvTotal!.Text = PrezentacjaDecimal.PrezentujKwote(_billValueCurrent);
            _tvFpl1!.Text = PrezentacjaDecimal.PrezentujKwote(_fpl1Amount);
            // For example, with a total of 110 and a first amount of 60, the second row shows 50
            // and asks for a second form. The row is shown only once a first pay form exists.
            var remainder = _billValueCurrent - _fpl1Amount;
            if (remainder != 0m && Stale.Rachunek.FPLID > 0)
            {
                _tvFpl2!.Visibility = ViewStates.Visible;
                _tvPayform2!.Visibility = ViewStates.Visible;
                _tvFpl2.Text = PrezentacjaDecimal.PrezentujKwote(remainder);
                if (string.IsNullOrEmpty(_tvPayform2.Text))
                {
                    _tvPayform2.Text = Napisy.Singleton.Get("choose_fpl");
                }
            }
            else
            {
                _tvFpl2!.Visibility = ViewStates.Invisible;
                _tvPayform2!.Visibility = ViewStates.Invisible;
                _tvPayform2.Text = string.Empty;
                _tvFpl2.Text = PrezentacjaDecimal.PrezentujKwote(remainder);
            }
            _discountAdapter?.NotifyDataSetChanged();
        }
        catch (Exception ex)
        {
            Android.Util.Log.Error(LogTag, "RefreshDataAsync exception: " + ex?.ToString());
        }
    }

    /// <summary>
    /// Asks how many points the bill's guest has. The offer is made only if the guest has points
    /// and the sum of PunktyMinus over the lines, not weighted by quantity, is positive.
    /// </summary>
    private async Task ReadPointsAsync()
    {
        try
        {
            _pointsOwnedByGuest = await RestApi.IlePunktow(Stale.Rachunek.DSR_ID);
            if (_pointsOwnedByGuest <= 0m) return;
            _pointsNeededForRewards = 0m;
            if (Stale.Rachunek.Linijki != null && Stale.ListaPunktow != null)
            {
                foreach (var linijka in Stale.Rachunek.Linijki)
                {
                    var dishPoints = Stale.ListaPunktow.FirstOrDefault(x => x.ART_ID == linijka.DSL_ARTID);
                    if (dishPoints != null)
                    {
                        _pointsNeededForRewards += dishPoints.PunktyMinus;
                    }
                }
            }
            if (_pointsNeededForRewards <= 0) return;
            new AlertDialog.Builder(Activity!)
                .SetTitle(Napisy.Singleton.Get("do_you_want_to_use_points"))
                .SetPositiveButton(Napisy.Singleton.Get("ok"), async (_, __) =>
                {
                    try
                    {
                        // Lines are taken in order while PunktyMinus times quantity fits the
                        // remaining points. For example, with 100 points, a line needing 30×2
                        // takes 60 and leaves 40, and a next line needing 50 is skipped.
                        var linijkiDoGratisu = new List<long>();
                        if (Stale.Rachunek.Linijki != null && Stale.ListaPunktow != null)
                        {
                            foreach (var linijka in Stale.Rachunek.Linijki)
                            {
                                var dishPoints = Stale.ListaPunktow.FirstOrDefault(x => x.ART_ID == linijka.DSL_ARTID);
                                if (dishPoints != null)
                                {
                                    var need = dishPoints.PunktyMinus * linijka.DSL_Ilosc;
                                    if (need <= _pointsOwnedByGuest)
                                    {
                                        linijkiDoGratisu.Add(linijka.DSL_ID);
                                        _pointsOwnedByGuest -= need;
                                    }
                                }
                            }
                        }
                        await RestApi.WpiszGratisy(Stale.Rachunek.DSR_ID, linijkiDoGratisu);
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Error(LogTag, "UsePoints exception: " + ex?.ToString());
                    }
                })
                .SetNegativeButton(Napisy.Singleton.Get("cancel"), (_, __) => { })
                .Show();
        }
        catch (Exception ex)
        {
            Android.Util.Log.Error(LogTag, "ReadPointsAsync exception: " + ex?.ToString());
        }
    }

    /// <summary>
    /// Caches the contractor list, with null stored as an empty list, and applies the contractor
    /// defaults on the UI thread.
    /// </summary>
    private async Task LoadKontrahenciAndApplyAsync()
    {
        try
        {
            var list = await RestApi.Kontrahenci();
            Stale.Kontrahenci = list ?? new List<Kontrahent>();
            Activity?.RunOnUiThread(() => { ApplyContractorPayment(); });
        }
        catch (Exception ex)
        {
            Android.Util.Log.Error(LogTag, "LoadKontrahenci exception: " + ex?.ToString());
        }
    }

    /// <summary>
    /// Uses the contractor's default pay form. The contractor's NIP fills only a blank NIP. The
    /// label and any forced close type change only when that form is in the pay-form dictionary.
    /// </summary>
    private void ApplyContractorPayment()
    {
        var knt = Stale.Kontrahenci?.Find(x => x.KON_ID == Stale.Rachunek.DSR_KONID);
        if (knt == null)
        {
            return;
        }
        if (knt.KON_FPLID > 0)
        {
            Stale.Rachunek.FPLID = knt.KON_FPLID;
            if (String.IsNullOrWhiteSpace(Stale.Rachunek.NIP))
            {
                Stale.Rachunek.NIP = knt.KON_NIP;
            }
            var fp = Stale.FormyPlatnosci?.Find(x => x.FPL_ID == knt.KON_FPLID);
            if (fp is not null)
            {
                _tvPayform1.Text = fp.FPL_Nazwa;
                _tvPayform1.Background = null;
                ApplyTzrFromPayform(Stale.Rachunek.FPLID);
            }
        }
    }

    /// <summary>
    /// Looks the form up in the filtered _payForms list; a form that is not there leaves the close
    /// type free. A form with a nonzero FPL_TZRID sets that close type. Choice then stays locked
    /// unless the ignore-forced-type parameter is true.
    /// </summary>
    private void ApplyTzrFromPayform(int fplId)
    {
        var fp = _payForms?.FirstOrDefault(x => x.FPL_ID == fplId);
        if (fp == null)
        {
            _canChooseCloseType = true;
            return;
        }
        if (fp.FPL_TZRID.GetValueOrDefault() != 0)
        {
            Stale.Rachunek.TZR_ID = fp.FPL_TZRID!.GetValueOrDefault();
            _rvCloseTypes!.GetAdapter()?.NotifyDataSetChanged();
            _canChooseCloseType = Stale.Parametry?.PAR_CzyIgnorowacWymuszenieTZR ?? false;
            if (Stale.Rachunek.TZR_ID == 0)
            {
                _canChooseCloseType = true;
            }
        }
        else
        {
            _canChooseCloseType = true;
        }
    }

    /// <summary>
    /// Highlights exactly one pay-form label. OnPayFormClicked uses the first label's null
    /// background to route the next pick to the second slot.
    /// </summary>
    private void HighlightPayform(bool primary)
    {
        if (primary)
        {
            _tvPayform1.Background = new ColorDrawable(Color.YellowGreen);
            _tvPayform2.Background = null;
        }
        else
        {
            _tvPayform2.Background = new ColorDrawable(Color.YellowGreen);
            _tvPayform1.Background = null;
        }
    }

    /// <summary>
    /// Hyphens are removed, and the first nine digits are weighted 6,5,7,2,3,4,5,6,7 and summed.
    /// The sum modulo 11 must equal the tenth digit, with 10 taken as 0. For example, "1234567890"
    /// sums to 230, and 230 mod 11 = 10 becomes 0, which matches the last digit.
    /// </summary>
    private static bool IsValidNip(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
        {
            return false;
        }
        input = input.Replace("-", "").Trim();
        if (input.Length != 10)
        {
            return false;
        }
        int[] weights = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
        var sum = 0;
        for (var i = 0; i < 9; i++)
        {
            if (!int.TryParse(input[i].ToString(), out var digit))
            {
                return false;
            }
            sum += weights[i] * digit;
        }
        var check = sum % 11;
        if (check == 10)
        {
            check = 0;
        }
        return int.TryParse(input[9].ToString(), out var last) && last == check;
    }

    /// <summary>
    /// Any exception from the connectivity check is logged and treated as offline.
    /// </summary>
    private async Task<bool> SafeIsOnline()
    {
        try
        {
            return await RestApi.IsOnline();
        }
        catch (Exception ex)
        {
            Android.Util.Log.Error(LogTag, "IsOnline exception: " + ex?.ToString());
            return false;
        }
    }

    /// <summary>
    /// Posts the dialog to the UI thread, so callers on any thread can use it. Nothing is shown
    /// when the fragment has no activity.
    /// </summary>
    private void ShowAlert(string msg)
    {
        Activity?.RunOnUiThread(() =>
        {
            new AlertDialog.Builder(Activity!)
                .SetMessage(msg)
                .SetPositiveButton(Napisy.Singleton.Get("ok"), (_, __) => { })
                .SetCancelable(false)
                .Show();
        });
    }

    private async Task SendToZALTARENCard(string account)
    {
        // ZALTAREN CARD
    }

    /// <summary>
    /// Sends the tag string as a ticket for the bill with its pay form and close type. An empty or
    /// null reply means success and finishes the activity; any other reply is shown as the error,
    /// and the button is turned back on.
    /// </summary>
    private async Task SendToZALTARENTicket(string account)
    {
        var bilet = new ZapisRachunkuBilet
        {
            Bilet = account,
            DSRID = Stale.Rachunek.DSR_ID,
            KATIDIMprez = 0,
            FRBIDIMprez = 0,
            FPLID = (byte)Stale.Rachunek.FPLID,
            TZRID = Stale.Rachunek.TZR_ID
        };
        var res = await RestApi.DopiszBilet(bilet);
        if (string.IsNullOrEmpty(res))
        {
            Activity?.Finish();
        }
        else
        {
            ShowAlert(res);
            _btnClose!.Enabled = true;
        }
    }

    /// <summary>
    /// The NFC reader calls this with the scanned account. Empty strings, and calls made while no
    /// activity is attached, are ignored. The work runs on the UI thread and dispatches on
    /// SposobAutoryzacjiTagaNFC, so tags read before the tag prompt's OK are dropped.
    /// </summary>
    public void OnAccountReceived(string account)
    {
        try
        {
            {
                if (account is null or "")
                {
                    return;
                }
                if (Activity is null)
                {
                    return;
                }
                Activity.RunOnUiThread(async () =>
                {
                    try
                    { 
                    switch (SposobAutoryzacjiTagaNFC)
                    {
                        case 78:
                            {
                                await SendToSOFTCOM(account);
                                break;
                            }
                        case 76:
                            {
                                await SendToZALTARENTicket(account);
                                break;
                            }
                        case 80:
                            {
                                await SendToZALTARENCard(account);
                                break;
                            }
                        default:
                            {
                                return;
                            }
                    }
                    }
                    catch (Exception ex) {ShowAlert("Inside error " +ex.Message); }
                });
            }
        }
        catch (Exception ex1)
        {
            ShowAlert("Error in OnAccountRecieved: " +ex1.Message);
        }
    }

    /// <summary>
    /// Sends the bill id, tag string, pay form, close type and authorisation method in a single
    /// RestApi call. True finishes the activity; false or an exception shows an alert and turns the
    /// close button back on.
    /// </summary>
    private async Task SendToSOFTCOM(string account)
    {
        try
        {
            var result = await RestApi.SoftCom(Stale.Rachunek.DSR_ID, account, (byte)Stale.Rachunek.FPLID, Stale.Rachunek.TZR_ID, _transactionAuthMethod);
            if (result)
            {
                var activity = Activity;
                if (activity == null)
                {
                    return;
                }
                activity.Finish();
            }
            else
            {
                ShowAlert("Błąd wysyłki do SOFTCOM");
                _btnClose!.Enabled = true;
            }

        }
        catch (Exception ex)
        {
            _btnClose!.Enabled = true;
            ShowAlert("SendToSOFTCOM error: " + ex.Message);
        }
    }

    #endregion


    /// <summary>
    /// Marks the bill as paid, clears it and finishes the activity without another server call. It
    /// is used once the reception dialog reports success.
    /// </summary>
    private void Zakonczono()
    {
        Stale.listaZaplaconych[Stale.Rachunek.DSR_ID] = DateTime.Now;
        Stale.Rachunek = null!;
        Activity?.Finish();
    }
}
