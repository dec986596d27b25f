/*
 * Shows a dialog that opens a new bill, or changes the opening type of an existing bill. The user
 * picks a type and, depending on that type's flags, fills in a room and table, a note, a guest
 * count, a customer, or a card number that is typed, scanned or read over NFC. All handlers write
 * their choices into the shared static Stale.Rachunek, and OnOpenClicked then checks them in a
 * fixed order before FinalizeOpenAsync sends the bill through RestApi. NFC reads go from
 * OnAccountReceived to ReadCardAndMaybeOpen to TryOpenOnCard, which stores the customer in
 * _konidFromCard and can trigger the open without a button tap. Room clicks overwrite
 * Stale.SalaID, so the value is saved when the fragment is created and written back when the
 * dialog is dismissed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Nfc;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using TelraLia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using CheckBox = Android.Widget.CheckBox;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using DialogInterface = Android.Content.IDialogInterface;
using EditText = Android.Widget.EditText;

namespace ZenvaTix.Fragments
{
    /// <summary>
    /// Implements CzytnikKartNFC.AccountCallback so the NFC reader created in OnCreateView can hand
    /// tag data back through OnAccountReceived.
    /// </summary>
    public class TypOtwarciaFragment : DialogFragment, CzytnikKartNFC.AccountCallback
    {
        private const int CameraRequestCode = 101;
        /// <summary>
        /// Passed to EnableReaderMode in OnResume. It enables every tag technology listed plus
        /// SkipNdefCheck, so tags are delivered without an NDEF check.
        /// </summary>
        public NfcReaderFlags ReaderFlags { get; } =
    NfcReaderFlags.NfcA | NfcReaderFlags.NfcB | NfcReaderFlags.NfcF | NfcReaderFlags.NfcV
    | NfcReaderFlags.NfcBarcode | NfcReaderFlags.SkipNdefCheck;
        private NfcAdapter _nfcAdapter;
        private CzytnikKartNFC _nfcReader;

        /// <summary>
        /// Customer ID resolved from a card read over NFC, with 0 meaning none. OnOpenClicked uses
        /// it when a customer is missing, and it takes precedence for card-based types.
        /// </summary>
        private int _konidFromCard = 0;

        // wybrane
        private TypOtwarcia _selectedType;

        // listy
        private List<TypOtwarcia> _types = new List<TypOtwarcia>();
        private List<Stolik> _rooms = new List<Stolik>();
        private List<Stolik> _tables = new List<Stolik>();

        // widoki
        private RecyclerView _rvTypes, _rvTables, _rvRooms;
        private TextView _tvHeader;
        private EditText _etNote, _etGuests, _etCard;
        private ImageButton _btnCamera;
        private Button _btnOpen, _btnCancel;
        public string opisLinii;

        // adaptery
        private TypOtwarciaAdapter _typesAdapter;
        private StolikiAdapter _tablesAdapter;
        private SalaAdapter _roomsAdapter;

        // global.SalaID bywa nadpisywane — pamięć to zerek :D


        private int _previousSalaId;


        /// <summary>
        /// Saves Stale.SalaID before any room click can overwrite it. OnDismiss restores this
        /// value, so the room chosen in this dialog does not leak out.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // zapamiętaj stan SalaID
            _previousSalaId = Stale.SalaID;

           
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Cleared on each view creation so that a card read during an earlier showing of the
            // dialog cannot carry over into this one.
            _konidFromCard = 0;

            var layoutId = Stale.CzySlepy
        ? Resource.Layout.fragment_typotwarcia_blind
        : Resource.Layout.fragment_typotwarcia;

            var view = inflater.Inflate(layoutId, container, false);

            _tvHeader = view.FindViewById<TextView>(Resource.Id.tv_header);

            _etGuests = view.FindViewById<EditText>(Resource.Id.et_guests);
            _etGuests.Hint = Napisy.Singleton.Get("guest_quantity");
            // Tapping the guest field empties it so that typing replaces the old count. If the
            // field is left empty, it parses to 0 in OnOpenClicked.
            _etGuests.Click += (_, __) => { _etGuests.Text = string.Empty;  };
            _etGuests.EditorAction += (s, e) => {
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    _etGuests.ClearFocus();
            };
            _btnOpen = view.FindViewById<Button>(Resource.Id.btn_open);
            _btnOpen.Text = Napisy.Singleton.Get("open_bill");
            _btnOpen.Click += OnOpenClicked;

            _btnCancel = view.FindViewById<Button>(Resource.Id.btn_cancel);
            _btnCancel.Text = Napisy.Singleton.Get("cancel");
            _btnCancel.Click += (_, __) => Dismiss();

            _etNote = view.FindViewById<EditText>(Resource.Id.et_note);
            // The note, card field, camera button, room list and table list all start hidden.
            // OnTypeClicked reveals them according to the chosen type's flags.
            SetVisible(_etNote, false);

             _etCard = view.FindViewById<EditText>(Resource.Id.et_card);
            _etCard.Hint = Napisy.Singleton.Get("card");
            SetVisible(_etCard, false);

            _btnCamera = view.FindViewById<ImageButton>(Resource.Id.btn_camera);
            SetVisible(_btnCamera, false);
            _btnCamera.Click += OnCameraClicked;

            _rvTypes = view.FindViewById<RecyclerView>(Resource.Id.rv_types);
            _rvTypes.SetLayoutManager(new GridLayoutManager(_rvTypes.Context, 2));

            _rvRooms = view.FindViewById<RecyclerView>(Resource.Id.rv_rooms);
            _rvRooms.SetLayoutManager(new LinearLayoutManager(_rvRooms?.Context));
            SetVisible(_rvRooms, false);

            _rvTables = view.FindViewById<RecyclerView>(Resource.Id.rv_tables);
            _rvTables.SetLayoutManager(new GridLayoutManager(_rvTables?.Context, 2));
            SetVisible(_rvTables, false);

            // jeśli edytujemy rachunek
            if (Stale.Rachunek != null && Stale.Rachunek.DSR_ID > 0)
            {
                // A bill that already has DSR_ID > 0 puts the dialog into change-type mode.
                // FinalizeOpenAsync then calls ZmienTypOtwarcia instead of opening a new bill, and
                // the current guest count is prefilled.
                _tvHeader.Text = Napisy.Singleton.Get("change_type");
                _btnOpen.Text = Napisy.Singleton.Get("ok");
                _etGuests.Text = Stale.Rachunek.DSR_IloscGosci.ToString();
            }
            else
            {
                _tvHeader.Text = Napisy.Singleton.Get("new_bill");
            }

            // przygotuj listę typów
            LoadTypes();
            // The adapter is null on devices without NFC. In that case no reader is created, and
            // OnResume and OnPause skip reader mode.
            _nfcAdapter = NfcAdapter.GetDefaultAdapter(Activity);
            if (_nfcAdapter != null)
            {
                // The fragment is passed through a WeakReference, so the reader does not hold a
                // strong reference to the dialog.
                _nfcReader = new CzytnikKartNFC(new WeakReference<CzytnikKartNFC.AccountCallback>(this));
            }
            return view;

        }

        public override void OnResume()
        {
            base.OnResume();
            // Reader mode is active only while the fragment is resumed. OnPause turns it off, so
            // tags are not routed here while the dialog is in the background.
            if (_nfcAdapter != null && Activity != null)
                _nfcAdapter.EnableReaderMode(Activity, _nfcReader, ReaderFlags, null);
        }

        public override void OnPause()
        {
            base.OnPause();
            if (_nfcAdapter != null && Activity != null)
                _nfcAdapter.DisableReaderMode(Activity);
        }

        public override void OnDismiss(DialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // Undoes any Stale.SalaID change made by OnRoomClicked, whichever way the dialog was
            // closed.
            Stale.SalaID = _previousSalaId;
        }
        private void LoadTypes()
        {
            // uprawnienie 10303
            var up = Stale.ListaUprawnien?.FirstOrDefault(x => x.Nr == EnumUprawnienia.ZastrzezoneTypyOtwarc);
            var allTypes = Stale.TypyOtwarcia ?? new List<TypOtwarcia>();
            // If the user holds permission ZastrzezoneTypyOtwarc with power Odczyt or Pelna, types
            // flagged TOR_CzyZastrzezony are removed. With no such permission entry, or any other
            // power, all types are listed.
            _types = (up != null && (up.Moc == EnumMocUprawnien.Odczyt ||
                                     up.Moc == EnumMocUprawnien.Pelna))
                ? allTypes.Where(x => !x.TOR_CzyZastrzezony).ToList()
                : allTypes.ToList();

            // aktualnie wybrany
            if (Stale.Rachunek?.TOR_ID > 0)
            {
                // Preselects the current bill's type. This stays null if that type was filtered
                // out above, and OnOpenClicked then looks it up in the unfiltered list.
                _selectedType = _types.FirstOrDefault(x => x.TOR_ID == Stale.Rachunek.TOR_ID);
            }

            // adapter
            _typesAdapter = new TypOtwarciaAdapter(_types);
            // Each click reports a position into _types, so the adapter and _types must come from
            // the same list instance.
            _typesAdapter.ItemClick += OnTypeClicked;
            _rvTypes.SetAdapter(_typesAdapter);
        }

        /// <summary>
        /// Fills the card field from a barcode scan. This button is only visible for types with
        /// TOR_CzyNaKarte.
        /// </summary>
        private async void OnCameraClicked(object sender, EventArgs e)
        {
            // Android 6+ runtime permission
            if ((int)Build.VERSION.SdkInt >= 23 &&
        Activity?.CheckSelfPermission(Android.Manifest.Permission.Camera) != Permission.Granted)
            {
                // When camera permission is missing, the method requests it and returns. The scan
                // is not started on this click.
                AndroidX.Core.App.ActivityCompat.RequestPermissions(
                    Activity,
                    new[] { Android.Manifest.Permission.Camera },
                    CameraRequestCode);
                return; // poczekaj na zgodę, `OnRequestPermissionsResult` obsłuży
            }

            // inicjalizacja skanera (MUST: Application context)
            ZXing.Mobile.MobileBarcodeScanner.Initialize(Activity?.Application);

            // Only Code 128, EAN-13 and QR codes are accepted as card numbers.
            var options = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                PossibleFormats = new System.Collections.Generic.List<ZXing.BarcodeFormat>
        {
            ZXing.BarcodeFormat.CODE_128,
            ZXing.BarcodeFormat.EAN_13,
            ZXing.BarcodeFormat.QR_CODE
        }
            };

            var scanner = new ZXing.Mobile.MobileBarcodeScanner();
            var result = await scanner.Scan(options);

            // A null result leaves the card field unchanged. The scanned text is not looked up
            // until OnOpenClicked runs.
            if (result != null && _etCard != null)
            {
                _etCard.Text = result.Text;
            }
        }
        /// <summary>
        /// Applies the tapped type to Stale.Rachunek and resets the table and customer, so choices
        /// made for a previous type do not survive. It shows the fields the type needs, and it
        /// opens at once when the type needs no further input.
        /// </summary>
        private void OnTypeClicked(object sender, TypOtwarciaClickEventArgs e)
        {
            // Guards against a stale or invalid adapter position.
            if (e.Position < 0 || e.Position >= _types.Count) return;
            _selectedType = _types[e.Position];

            if (Stale.Rachunek == null)
                Stale.Rachunek = new Rachunek();

            // reset zaznaczenia stolika
            Stale.Rachunek.CEN_ID = 0;

            // wybierz typ w Rachunek
            Stale.Rachunek.TOR_ID = _selectedType.TOR_ID;
            Stale.Rachunek.STO_ID = 0;
            Stale.Rachunek.STO_Skrot = string.Empty;
            // -1 marks the bill as having no customer. Later checks treat any value <= 0 as
            // missing.
            Stale.Rachunek.DSR_KONID = -1;           

            // cennik
            Stale.AktualnyCENID =
                (_selectedType.TOR_CENID > 0)
                 ? _selectedType.TOR_CENID
                 : Stale.InicjalnyCENID;
            // The price list comes from the type when it defines one, for example TOR_CENID 5
            // gives 5. When TOR_CenID is 0 it falls back to Stale.InicjalnyCENID. The result is
            // stored both globally and on the bill.
            Stale.Rachunek.CEN_ID = Stale.AktualnyCENID;

            // show/hide pola SalaStolik zależne od typu
            if (_selectedType.TOR_CzyWymagaWskazaniaStolika)
            {
                // pokaż sale i stoliki
                ShowRoomAndTables();
            }
            else
            {
                SetVisible(_rvRooms, false);
                SetVisible(_rvTables, false);
            }

            // opis
            SetVisible(_etNote, _selectedType.TOR_CzyPozwalaNaOpis);
            // Hidden note text is cleared so that FinalizeOpenAsync does not save a note the user
            // can no longer see.
            if (!_selectedType.TOR_CzyPozwalaNaOpis && _etNote != null)
            {
                _etNote.Text = string.Empty;
            }

            // karta i przycisk kamery
            SetVisible(_etCard, _selectedType.TOR_CzyNaKarte);
            SetVisible(_btnCamera, _selectedType.TOR_CzyNaKarte);

            // kontrahent
            if (_selectedType.TOR_CzyWymagaWskazaniaKontrahenta)
            {
                // Opens the customer picker with a null list. No handler is attached here, and
                // OnOpenClicked later requires DSR_KONID > 0 or a card customer.
                var dlg = new KontrahentFragment(null);
                dlg.Show(Activity?.SupportFragmentManager, "dialog menu");
            }
            else
            {
                Stale.Rachunek.DSR_KONID = -1;      
            }
            // Redraws the type grid so the adapter can reflect the new selection.
            _rvTypes.GetAdapter()?.NotifyDataSetChanged();

            // jeśli nie wymaga nic i nie NaKarte — od razu otwieranie
            if (!_selectedType.TOR_CzyPozwalaNaOpis
                && !_selectedType.TOR_CzyWymagaWskazaniaStolika
                && !_selectedType.TOR_CzyWymagaWskazaniaKontrahenta
                && !_selectedType.TOR_CzyNaKarte)
            {                
                // A type with no note, table, customer or card requirement goes straight to
                // OnOpenClicked, so a single tap opens the bill.
                OnOpenClicked(sender, e);
            }
        }

        /// <summary>
        /// Builds the room list by grouping Stale.stoliki by STO_UKSID and keeping the first table
        /// of each group as that room's row. For example, tables in rooms 1, 1 and 2 give two room
        /// rows.
        /// </summary>
        private void ShowRoomAndTables()
        {
            if (_rvRooms == null || _rvTables == null) return;

            SetVisible(_rvRooms, true);
            SetVisible(_rvTables, true);

            // wszystkie sale
            _rooms = Stale.stoliki
              .GroupBy(x => x.STO_UKSID)
              .Select(g => g.First())
              .ToList();

            _roomsAdapter = new SalaAdapter(_rooms);
            _roomsAdapter.ItemClick += OnRoomClicked;
            _rvRooms.SetAdapter(_roomsAdapter);

            // domyślna sala SalaID lub usrs.UKS_CzyDomyslny
            var salaId = (Stale.SalaID > 0)
                       ? Stale.SalaID
                       : Stale.stoliki.FirstOrDefault(x => x.UKS_CzyDomyslny)?.STO_UKSID ?? 0;

            // stoliki tej sali
            _tables = Stale.stoliki.Where(x => x.STO_UKSID == salaId).ToList();
            // The tables are those whose STO_UKSID matches the default room. That room is
            // Stale.SalaID when it is positive, otherwise the room of the first table flagged
            // UKS_CzyDomyslny, otherwise 0.
            _tablesAdapter = new StolikiAdapter(_tables);
            _tablesAdapter.ItemClick += OnTableClicked;
            _rvTables.SetAdapter(_tablesAdapter);
        }

        /// <summary>
        /// Sets the global Stale.SalaID, which OnDismiss restores. It then rebuilds the table
        /// adapter with a fresh click handler for the newly chosen room.
        /// </summary>
        private void OnRoomClicked(object sender, SalaClickEventArgs e)
        {
            if (e.Position < 0 || e.Position >= _rooms.Count) return;
            var room = _rooms[e.Position];
            Stale.SalaID = room.STO_UKSID;
            _rvRooms.GetAdapter()?.NotifyDataSetChanged();

            // przelicz stoliki
            _tables = Stale.stoliki.Where(x => x.STO_UKSID == Stale.SalaID).ToList();
            _tablesAdapter = new StolikiAdapter(_tables);
            _tablesAdapter.ItemClick += OnTableClicked;
            _rvTables.SetAdapter(_tablesAdapter);
        }

        /// <summary>
        /// Stores the chosen table on the bill and immediately tries to open it. The note and guest
        /// count therefore need to be entered before a table is tapped.
        /// </summary>
        private void OnTableClicked(object sender, StolikiClickEventArgs e)
        {
            if (e.Position < 0 || e.Position >= _tables.Count) return;
            var table = _tables[e.Position];

            if (Stale.Rachunek == null) Stale.Rachunek = new Rachunek();
            Stale.Rachunek.CEN_ID = 0;
            Stale.Rachunek.STO_ID = table.STO_ID;
            Stale.Rachunek.STO_Skrot = table.STO_Skrot;

            _rvTables.GetAdapter()?.NotifyDataSetChanged();

            // stolik wybrany — od razu otwieramy
            OnOpenClicked(sender, e);
        }

        /// <summary>
        /// Runs the checks in order: type, note, table, customer, guest count, then card number.
        /// Each failure writes a message into the header and returns with the dialog still open. A
        /// card number matching several customers defers the rest to OnCustomersChosenForCard.
        /// </summary>
        private async void OnOpenClicked(object sender, EventArgs e)
        {
            if (Stale.Rachunek == null)
                Stale.Rachunek = new Rachunek();
            

            // With no type chosen, a type is picked only on the NFC path. That requires a card
            // customer and exactly one TOR_CzyNaKarte type among all types. Zero or two such types
            // give the "open_type" error.
            if (Stale.Rachunek.TOR_ID == 0)
            {
                var typNaKarte = (Stale.TypyOtwarcia ?? new List<TypOtwarcia>())
                    .FirstOrDefault(x => x.TOR_CzyNaKarte);

                // Wymuś wybór typu dla flow NFC: uruchomienie tylko z wczytanym kontrahentem (konid>0)
                // i istnieniu dokładnie jednego typu z TOR_CzyNaKarte == true.
                if (_konidFromCard > 0 && typNaKarte != null &&
                    (Stale.TypyOtwarcia ?? new List<TypOtwarcia>())
                        .Count(x => x.TOR_CzyNaKarte) == 1)
                {
                    _selectedType = typNaKarte;
                    Stale.Rachunek.TOR_ID = _selectedType.TOR_ID;                    
                }
                else
                {
                    SetHeaderError(Napisy.Singleton.Get("open_type"));
                    return;
                }
            }

            // Covers a type already set on the bill but not chosen by a click in this dialog, such
            // as an edited bill. The lookup uses the unfiltered Stale.TypyOtwarcia.
            if (_selectedType == null)
            {
                _selectedType = (Stale.TypyOtwarcia ?? new List<TypOtwarcia>())
                    .FirstOrDefault(x => x.TOR_ID == Stale.Rachunek.TOR_ID);

                if (_selectedType == null)
                {
                    SetHeaderError(Napisy.Singleton.Get("open_type"));
                    return;
                }
            }

            // walidacje
            if (_selectedType.TOR_CzyWymagaOpisu &&
                _etNote != null &&
                string.IsNullOrWhiteSpace(_etNote.Text))
            {
                // The note is required only when the type demands it and the field exists.
                // Whitespace alone counts as empty.
                SetHeaderError(Napisy.Singleton.Get("enter_bill_notes"));
                return;
            }

            if (_selectedType.TOR_CzyWymagaWskazaniaStolika &&
                Stale.Rachunek.STO_ID == 0)
            {
                // STO_ID is 0 until OnTableClicked sets it, because OnTypeClicked resets it.
                SetHeaderError(Napisy.Singleton.Get("choose_table"));
                return;
            }

            if (_selectedType.TOR_CzyWymagaWskazaniaKontrahenta &&
                Stale.Rachunek.DSR_KONID <= 0)
            {
                // When no customer was picked in the UI, a customer read from a card fills the
                // gap.
                if (_konidFromCard > 0)
                {
                    // za mało/brak wyboru w UI — użyj karty
                    Stale.Rachunek.DSR_KONID = _konidFromCard;
                }
                else
                {
                    SetHeaderError(Napisy.Singleton.Get("choose_customer"));
                    return;
                }
            }

            // jeżeli typ ma „NaKarte”, ale operacja została odpalona bez ustawienia karty
            // a my wykryliśmy kontrahenta z NFC — ustaw DSR_KONID z karty
            if (_selectedType.TOR_CzyNaKarte && _konidFromCard > 0)
            {
                // For card-based types, the NFC customer replaces any customer already set on the
                // bill.
                Stale.Rachunek.DSR_KONID = _konidFromCard;
            }

            // Text that cannot be parsed, including empty text, becomes 0 guests. With a ','
            // decimal separator, "2.5" becomes 2.5 through the fallback in TryParseDecimal.
            if (!TryParseDecimal(_etGuests?.Text, out var guests))
            {
                guests = 0m;
            }

            Stale.Rachunek.DSR_IloscGosci = guests;

            // A guest count of 0 is rejected when the parameter asks for guests, unless the type
            // is takeaway (TOR_CzyNaWynos).
            if (Stale.Parametry.PAR_CzyPytanieOIloscGosci &&
                Stale.Rachunek.DSR_IloscGosci == 0 &&
                !_selectedType.TOR_CzyNaWynos)
            {
                SetHeaderError(Napisy.Singleton.Get("number_of_guests"));
                return;
            }

            // jeśli typ NaKarte i numer wpisany → odczyt klienta
            if (_selectedType.TOR_CzyNaKarte &&
                !string.IsNullOrWhiteSpace(_etCard?.Text) &&
                _konidFromCard <= 0)
            {
                // A typed card number is looked up only when no NFC customer is already known. No
                // match gives an error, and a single match is checked for expiry. Several matches
                // open a picker limited to their IDs.
                var kart = await RestApi.OdczytajKarte(_etCard.Text);
                if (kart.Count == 0)
                {
                    SetHeaderError(Napisy.Singleton.Get("choose_customer"));
                    return;
                }
                if (kart.Count == 1)
                {
                    var k = kart[0];
                    if (k.KON_DataWaznosciKarty < DateTime.Now)
                    {
                        SetHeaderError(Napisy.Singleton.Get("card_expired"));
                        return;
                    }
                    Stale.Rachunek.DSR_KONID = k.KON_ID;
                    // The ID is written before it is checked, so a non-positive KON_ID leaves that
                    // value on the bill when the error is shown.
                    if (k.KON_ID <= 0)
                    {
                        SetHeaderError(Napisy.Singleton.Get("choose_customer"));
                        return;
                    }
                }
                else
                {
                    var lk = kart.Select(x => x.KON_ID).ToList();
                    var dlg = new KontrahentFragment(lk);
                    // Opening resumes in OnCustomersChosenForCard once the picker reports it is
                    // done. Until then, this method returns without finalizing.
                    dlg.Skonczylem += OnCustomersChosenForCard;
                    dlg.Show(Activity?.SupportFragmentManager, "dialog menu");
                    return;
                }
            }

            await FinalizeOpenAsync();
        }



        /// <summary>
        /// Continues a card-number open after the picker closes. It re-checks that DSR_KONID is
        /// positive, that the customer exists in Stale.Kontrahenci, and that the customer's card
        /// has not expired. Guest and table checks already passed before the picker opened.
        /// </summary>
        private async void OnCustomersChosenForCard(object sender, EventArgs e)
        {
            if (Stale.Rachunek?.DSR_KONID <= 0)
            {
                SetHeaderError(Napisy.Singleton.Get("choose_customer"));
                return;
            }

            // znajdź klienta o tym ID
            var wybrany = Stale.Kontrahenci
                              .FirstOrDefault(x => x.KON_ID == Stale.Rachunek.DSR_KONID);

            if (wybrany == null)
            {
                SetHeaderError(Napisy.Singleton.Get("choose_customer"));
                return;
            }

            if (wybrany.KON_DataWaznosciKarty < DateTime.Now)
            {
                SetHeaderError(Napisy.Singleton.Get("card_expired"));
                return;
            }

            await FinalizeOpenAsync();
        }

        /// <summary>
        /// Shows a progress dialog, copies the note, and then either changes the type of an
        /// existing bill or opens a new one. The progress dialog is dismissed on both paths before
        /// the result is handled.
        /// </summary>
        private async Task FinalizeOpenAsync()
        {
            const string ProgressFragmentTag = "progress_01";
            
            ProgressFragment.ShowSafe(Activity?.SupportFragmentManager, ProgressFragmentTag, string.Empty);
            // notatka
            if (_etNote != null)
            {
                // The note is copied even when the field is hidden. OnTypeClicked empties it in
                // that case, so an empty note is stored.
                Stale.Rachunek.DSR_Opis = _etNote.Text;
            }

            if (Stale.Rachunek.DSR_ID > 0)
            {
                // zmiana typu
                await RestApi.ZmienTypOtwarcia(Stale.Rachunek);
                ProgressFragment.DismissSafe(Activity?.SupportFragmentManager, ProgressFragmentTag);
                Dismiss();
            }
            else
            {
                // Resets the global value before a new bill is opened.
                Stale.AktualnieUstawionaKolejnoscBonowania = 0;
                // nowy rachunek
                var res = await RestApi.OtworzRachunek(Stale.Rachunek);
                // The bill's lines are replaced with an empty list whatever the server result.
                Stale.Rachunek.Linijki = new List<Linijka>();
                ProgressFragment.DismissSafe(Activity?.SupportFragmentManager, ProgressFragmentTag);
                if (res.CzyWykonanaPoprawnie)
                {
                    // Wynik holds the new bill's ID. The bill list is reloaded only when that ID
                    // is positive, but the bill activity starts on any successful result.
                    Stale.Rachunek.DSR_ID = res.Wynik;
                    if (Stale.Rachunek.DSR_ID > 0)
                    {
                        Stale.ListaRachunkow = await RestApi.ListaRachunkow();
                        
                    }
                    Dismiss();
                    Activity?.StartActivity(typeof(RachunekActivity));
                }
                else
                {
                    // On failure the dialog stays open with the error in the header, so the user
                    // can retry.
                    SetHeaderError(Napisy.Singleton.Get("bill_add_problem"));                  
                }
            }
        }

        /// <summary>
        /// Receives the account string read from a tag through AccountCallback. It clears the
        /// previous card customer and moves the work onto the UI thread, because the handling
        /// touches views.
        /// </summary>
        public void OnAccountReceived(string account)
        {
            

            _konidFromCard = 0;
            Activity?.RunOnUiThread(() =>
            {
                ReadCardAndMaybeOpen(account);
            });
        }

        /// <summary>
        /// Looks up the account. An unknown card shows a modal alert, and an expired single card
        /// shows a header error. One valid match stores the customer and tries to open, while
        /// several matches open a picker limited to their IDs.
        /// </summary>
        private async void ReadCardAndMaybeOpen(string account)
        {
            _konidFromCard = 0;
            var kart = await RestApi.OdczytajKarte(account);
            if (kart.Count == 0)
            {
                ShowAlert(Napisy.Singleton.Get("wrong_card"));                
                return;
            }
            if (kart.Count == 1)
            {
               
                var k = kart[0];
                if (k.KON_DataWaznosciKarty < DateTime.Now)
                {
                    SetHeaderError(Napisy.Singleton.Get("card_expired"));
                    return;
                }
                // Storing the ID here lets TryOpenOnCard and OnOpenClicked pick it up.
                _konidFromCard = k.KON_ID;
                TryOpenOnCard();
            }
            else
            {
                var lk = kart.Select(x => x.KON_ID).ToList();
                var dlg = new KontrahentFragment(lk);
                dlg.Skonczylem += OnCustomerPickedFromNfc;
                dlg.Show(Activity?.SupportFragmentManager, "dialog menu");
            }
        }

        private void OnCustomerPickedFromNfc(object sender, EventArgs e)
        {
            // Reads the chosen customer ID from sender, so the picker must raise Skonczylem with a
            // boxed int.
            _konidFromCard = (int)sender;
            TryOpenOnCard();
        }

        /// <summary>
        /// Opens automatically once a card customer is known. When no type is set, it chooses the
        /// only card-based type, if there is exactly one. With zero or several such types and no
        /// type chosen, nothing happens.
        /// </summary>
        private void TryOpenOnCard()
        {
            if (_konidFromCard <= 0) return;
            Activity?.RunOnUiThread(() =>
            {
                
                if (Stale.Rachunek == null)
                    Stale.Rachunek = new Rachunek();

                // jeżeli nie ma typu, to wybierz taki "Na karcie" jeżeli jest jeden.
                if (Stale.Rachunek.TOR_ID <= 0)
                {
                    var typ = (Stale.TypyOtwarcia ?? new List<TypOtwarcia>())
                        .Where(x => x.TOR_CzyNaKarte)
                        .ToList();
                    if (typ.Count == 1)
                    {
                        _selectedType = typ[0];
                        Stale.Rachunek.TOR_ID = _selectedType.TOR_ID;
                    }
                }

                // Passes _btnOpen as sender so the call behaves like a tap on the open button.
                if (Stale.Rachunek.TOR_ID > 0)
                {
                    // uruchamiamy od razu "otwieranie" rachunku
                    OnOpenClicked(_btnOpen, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Gone removes the view from layout instead of only hiding it. A null view is ignored.
        /// </summary>
        private static void SetVisible(View v, bool visible)
        {
            if (v == null) return;
            v.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Errors replace the header text and turn it red. Nothing here resets the color, so it
        /// stays red for the rest of the dialog's life.
        /// </summary>
        private void SetHeaderError(string msg)
        {
            if (_tvHeader == null) return;
            _tvHeader.SetTextColor(Color.Red);
            _tvHeader.Text = msg;
        }

        /// <summary>
        /// The alert cannot be dismissed by back or an outside tap. Only OK closes it, and the
        /// blind mode uses its own style.
        /// </summary>
        private void ShowAlert(string msg)
        {
            AlertDialog.Builder builder;
            if (Stale.CzySlepy)
                builder = new AlertDialog.Builder(Activity, Resource.Style.AlertDialog_Blind);
            else
                builder = new AlertDialog.Builder(Activity);
            builder
                .SetMessage(msg)
                .SetPositiveButton(Napisy.Singleton.Get("ok"), (s, e) => { })
                .SetCancelable(false)
                .Show();
        }

        // Próba sparsować decimal z obsługą '.'→','
        private static bool TryParseDecimal(string text, out decimal value)
        {
            // Tries the current culture first, so "2.5" parses directly where '.' is the decimal
            // separator. Otherwise '.' is replaced by ',' and parsing is retried.
            if (decimal.TryParse(text, out value)) return true;
            // fallback zamiana
            if (!string.IsNullOrWhiteSpace(text))
            {
                var t = text.Replace(".", ",");
                return decimal.TryParse(t, out value);
            }
            // Null or blank text returns false with value 0.
            value = 0;
            return false;
        }

    }
}
