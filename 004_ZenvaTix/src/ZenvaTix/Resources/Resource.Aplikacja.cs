#pragma warning disable 1591

// The app's resource ids that Resource.designer.cs lacks (layouts, views, menus, styles, mipmap, drawables),
// numbered as aapt numbers them: one 0x7fTT range per type, names in alphabetical order. The numbers that
// SublinesFragment uses directly (layout fragment_sublines and its views) keep their values.

namespace ZenvaTix {

	public partial class Resource {

		public partial class Drawable {

			// aapt resource value: 0x7F0800C9
			public const int icons8_fast_forward_12 = 2131230921;

			// aapt resource value: 0x7F0800CA
			public const int ikona_skasuj_bialy = 2131230922;

			// aapt resource value: 0x7F0800CB
			public const int ikona_zwieksz_bialy20 = 2131230923;

			// aapt resource value: 0x7F0800CC
			public const int oval = 2131230924;

			// aapt resource value: 0x7F0800CD
			public const int pizza_dzielona = 2131230925;

			// aapt resource value: 0x7F0800CE
			public const int rectangle = 2131230926;

			// aapt resource value: 0x7F0800CF
			public const int Y3 = 2131230927;

			// aapt resource value: 0x7F0800D0
			public const int Y4 = 2131230928;
		}

		public partial class Id {

			// aapt resource value: 0x7F0A0000
			public const int action_about = 2131361792;

			// aapt resource value: 0x7F0A0001
			public const int action_download = 2131361793;

			// aapt resource value: 0x7F0A0002
			public const int action_kelnerzy = 2131361794;

			// aapt resource value: 0x7F0A0003
			public const int action_log = 2131361795;

			// aapt resource value: 0x7F0A0004
			public const int action_old_new_list = 2131361796;

			// aapt resource value: 0x7F0A0005
			public const int action_rabat_all = 2131361797;

			// aapt resource value: 0x7F0A0006
			public const int action_settings = 2131361798;

			// aapt resource value: 0x7F0A0007
			public const int backgroundLayout = 2131361799;

			// aapt resource value: 0x7F0A0008
			public const int btn1 = 2131361800;

			// aapt resource value: 0x7F0A0009
			public const int btn2 = 2131361801;

			// aapt resource value: 0x7F0A000A
			public const int btn3 = 2131361802;

			// aapt resource value: 0x7F0A000B
			public const int btn_camera = 2131361803;

			// aapt resource value: 0x7F0A000C
			public const int btn_cancel = 2131361804;

			// aapt resource value: 0x7F0A000D
			public const int btn_open = 2131361805;

			// aapt resource value: 0x7F0A000E
			public const int btnAnulujOknoArtykuly = 2131361806;

			// aapt resource value: 0x7F0A000F
			public const int btnBack = 2131361807;

			// aapt resource value: 0x7F0A008D
			public const int btnCancel = 2131361933;

			// aapt resource value: 0x7F0A008E
			public const int btnClose = 2131361934;

			// aapt resource value: 0x7F0A008F
			public const int btnCofnij = 2131361935;

			// aapt resource value: 0x7F0A0090
			public const int btnDelay = 2131361936;

			// aapt resource value: 0x7F0A0091
			public const int btnDelete = 2131361937;

			// aapt resource value: 0x7F0A0092
			public const int btnEAN = 2131361938;

			// aapt resource value: 0x7F0A0093
			public const int btnExit = 2131361939;

			// aapt resource value: 0x7F0A0094
			public const int btnGosc = 2131361940;

			// aapt resource value: 0x7F0A0095
			public const int btnGuest = 2131361941;

			// aapt resource value: 0x7F0A0096
			public const int btnKolejnosc = 2131361942;

			// aapt resource value: 0x7F0A0097
			public const int btnLess = 2131361943;

			// aapt resource value: 0x7F0A00A9
			public const int btnListaSkladnikow = 2131361961;

			// aapt resource value: 0x7F0A00AA
			public const int btnMore = 2131361962;

			// aapt resource value: 0x7F0A00AD
			public const int btnOK = 2131361965;

			// aapt resource value: 0x7F0A00AE
			public const int btnOk = 2131361966;

			// aapt resource value: 0x7F0A00AF
			public const int btnOrg = 2131361967;

			// aapt resource value: 0x7F0A00B0
			public const int btnPodziel2 = 2131361968;

			// aapt resource value: 0x7F0A00B1
			public const int btnPodziel3 = 2131361969;

			// aapt resource value: 0x7F0A00B2
			public const int btnPodziel4 = 2131361970;

			// aapt resource value: 0x7F0A00B3
			public const int BtnPodzielGosc = 2131361971;

			// aapt resource value: 0x7F0A00B4
			public const int btnPrice = 2131361972;

			// aapt resource value: 0x7F0A00B5
			public const int btnQty = 2131361973;

			// aapt resource value: 0x7F0A00B6
			public const int btnReceptura = 2131361974;

			// aapt resource value: 0x7F0A00B7
			public const int btnReload = 2131361975;

			// aapt resource value: 0x7F0A00B8
			public const int btnusunBazeLokalna = 2131361976;

			// aapt resource value: 0x7F0A00B9
			public const int btnWyjdz = 2131361977;

			// aapt resource value: 0x7F0A00BA
			public const int btnWyszukaj = 2131361978;

			// aapt resource value: 0x7F0A00BB
			public const int button0Login = 2131361979;

			// aapt resource value: 0x7F0A00BC
			public const int button1Login = 2131361980;

			// aapt resource value: 0x7F0A00BD
			public const int button2Login = 2131361981;

			// aapt resource value: 0x7F0A00BE
			public const int button3Login = 2131361982;

			// aapt resource value: 0x7F0A00BF
			public const int button4Login = 2131361983;

			// aapt resource value: 0x7F0A00C0
			public const int button5Login = 2131361984;

			// aapt resource value: 0x7F0A00C1
			public const int button6Login = 2131361985;

			// aapt resource value: 0x7F0A00C2
			public const int button7Login = 2131361986;

			// aapt resource value: 0x7F0A00C3
			public const int button8Login = 2131361987;

			// aapt resource value: 0x7F0A00C4
			public const int button9Login = 2131361988;

			// aapt resource value: 0x7F0A00C5
			public const int buttonOKLogin = 2131361989;

			// aapt resource value: 0x7F0A00C6
			public const int buttonXLogin = 2131361990;

			// aapt resource value: 0x7F0A00C7
			public const int bWybierzKONTRAHENT = 2131361991;

			// aapt resource value: 0x7F0A00C8
			public const int cbOffline = 2131361992;

			// aapt resource value: 0x7F0A00C9
			public const int closebill_cancel = 2131361993;

			// aapt resource value: 0x7F0A00CA
			public const int closebill_close = 2131361994;

			// aapt resource value: 0x7F0A00CB
			public const int closebill_close_types = 2131361995;

			// aapt resource value: 0x7F0A00CC
			public const int closebill_discount_list = 2131361996;

			// aapt resource value: 0x7F0A00CD
			public const int closebill_fpl1 = 2131361997;

			// aapt resource value: 0x7F0A00CE
			public const int closebill_fpl2 = 2131361998;

			// aapt resource value: 0x7F0A00CF
			public const int closebill_header = 2131361999;

			// aapt resource value: 0x7F0A00D0
			public const int closebill_nip = 2131362000;

			// aapt resource value: 0x7F0A00D1
			public const int closebill_payform1 = 2131362001;

			// aapt resource value: 0x7F0A00D2
			public const int closebill_payform2 = 2131362002;

			// aapt resource value: 0x7F0A00D3
			public const int closebill_payform_list = 2131362003;

			// aapt resource value: 0x7F0A00D4
			public const int closebill_tip = 2131362004;

			// aapt resource value: 0x7F0A00D5
			public const int closebill_total = 2131362005;

			// aapt resource value: 0x7F0A00D6
			public const int ConstraintLayoutLogin = 2131362006;

			// aapt resource value: 0x7F0A00D7
			public const int CzyAPI = 2131362007;

			// aapt resource value: 0x7F0A00D8
			public const int CzytnikEAN = 2131362008;

			// aapt resource value: 0x7F0A00D9
			public const int DlaSlepego = 2131362009;

			// aapt resource value: 0x7F0A00DA
			public const int editTextHasloLogin = 2131362010;

			// aapt resource value: 0x7F0A00DB
			public const int editTextWersjaLogin = 2131362011;

			// aapt resource value: 0x7F0A00DC
			public const int et_card = 2131362012;

			// aapt resource value: 0x7F0A00DD
			public const int et_guests = 2131362013;

			// aapt resource value: 0x7F0A00DE
			public const int et_note = 2131362014;

			// aapt resource value: 0x7F0A00DF
			public const int etInfo = 2131362015;

			// aapt resource value: 0x7F0A00E0
			public const int etKONTRAHENT = 2131362016;

			// aapt resource value: 0x7F0A00E1
			public const int etNEWAPIKEY = 2131362017;

			// aapt resource value: 0x7F0A00E2
			public const int etOpis = 2131362018;

			// aapt resource value: 0x7F0A00E3
			public const int etServer = 2131362019;

			// aapt resource value: 0x7F0A00E4
			public const int etTagNFC = 2131362020;

			// aapt resource value: 0x7F0A00E5
			public const int etWartosc = 2131362021;

			// aapt resource value: 0x7F0A00E6
			public const int fab = 2131362022;

			// aapt resource value: 0x7F0A00E8
			public const int fragment_container = 2131362024;

			// aapt resource value: 0x7F0A00E9
			public const int fragmentRachunek = 2131362025;

			// aapt resource value: 0x7F0A00EA
			public const int frameLayout = 2131362026;

			// aapt resource value: 0x7F0A00EB
			public const int frameProgress = 2131362027;

			// aapt resource value: 0x7F0A00EC
			public const int imageView1Login = 2131362028;

			// aapt resource value: 0x7F0A00ED
			public const int klaw0 = 2131362029;

			// aapt resource value: 0x7F0A00EE
			public const int klaw1 = 2131362030;

			// aapt resource value: 0x7F0A00EF
			public const int klaw2 = 2131362031;

			// aapt resource value: 0x7F0A00F0
			public const int klaw3 = 2131362032;

			// aapt resource value: 0x7F0A00F1
			public const int klaw4 = 2131362033;

			// aapt resource value: 0x7F0A00F2
			public const int klaw5 = 2131362034;

			// aapt resource value: 0x7F0A00F3
			public const int klaw6 = 2131362035;

			// aapt resource value: 0x7F0A00F4
			public const int klaw7 = 2131362036;

			// aapt resource value: 0x7F0A00F5
			public const int klaw8 = 2131362037;

			// aapt resource value: 0x7F0A00F6
			public const int klaw9 = 2131362038;

			// aapt resource value: 0x7F0A00F7
			public const int klawCofnij = 2131362039;

			// aapt resource value: 0x7F0A00F8
			public const int klawMinus = 2131362040;

			// aapt resource value: 0x7F0A00F9
			public const int klawPrzecinek = 2131362041;

			// aapt resource value: 0x7F0A00FA
			public const int layoutEkran = 2131362042;

			// aapt resource value: 0x7F0A00FB
			public const int LayoutPrzesuwny = 2131362043;

			// aapt resource value: 0x7F0A00FC
			public const int lblItem = 2131362044;

			// aapt resource value: 0x7F0A00FD
			public const int lblOpis = 2131362045;

			// aapt resource value: 0x7F0A00FE
			public const int lblPrice = 2131362046;

			// aapt resource value: 0x7F0A00FF
			public const int lblQuantity = 2131362047;

			// aapt resource value: 0x7F0A0100
			public const int lblValue = 2131362048;

			// aapt resource value: 0x7F0A0101
			public const int linijki = 2131362049;

			// aapt resource value: 0x7F0A0102
			public const int listaGosci = 2131362050;

			// aapt resource value: 0x7F0A0103
			public const int listaReceptury = 2131362051;

			// aapt resource value: 0x7F0A0104
			public const int m2Icon_IlePowtorzen = 2131362052;

			// aapt resource value: 0x7F0A0105
			public const int m2sublines = 2131362053;

			// aapt resource value: 0x7F0A0106
			public const int main_container = 2131362054;

			// aapt resource value: 0x7F0A0107
			public const int mainFragment = 2131362055;

			// aapt resource value: 0x7F0A0108
			public const int menu_info = 2131362056;

			// aapt resource value: 0x7F0A0109
			public const int menu_settings = 2131362057;

			// aapt resource value: 0x7F0A010A
			public const int MinusButton1 = 2131362058;

			// aapt resource value: 0x7F0A010B
			public const int OPetEdytuj = 2131362059;

			// aapt resource value: 0x7F0A010C
			public const int OPWybierz = 2131362060;

			// aapt resource value: 0x7F0A010D
			public const int PlusButton1 = 2131362061;

			// aapt resource value: 0x7F0A010E
			public const int polaczRachunekButton = 2131362062;

			// aapt resource value: 0x7F0A010F
			public const int preview = 2131362063;

			// aapt resource value: 0x7F0A0110
			public const int progressBarLogin = 2131362064;

			// aapt resource value: 0x7F0A0111
			public const int rachunekLinieFr = 2131362065;

			// aapt resource value: 0x7F0A0112
			public const int recyclerView = 2131362066;

			// aapt resource value: 0x7F0A0113
			public const int recyclerViewPolaczRachunek = 2131362067;

			// aapt resource value: 0x7F0A0114
			public const int relativeLayout1 = 2131362068;

			// aapt resource value: 0x7F0A0115
			public const int rv_rooms = 2131362069;

			// aapt resource value: 0x7F0A0116
			public const int rv_tables = 2131362070;

			// aapt resource value: 0x7F0A0117
			public const int rv_types = 2131362071;

			// aapt resource value: 0x7F0A0118
			public const int rvArtykuly = 2131362072;

			// aapt resource value: 0x7F0A01F3
			public const int rvButtons = 2131362291;

			// aapt resource value: 0x7F0A01F5
			public const int rvGrupy = 2131362293;

			// aapt resource value: 0x7F0A01F6
			public const int rvKomponenty = 2131362294;

			// aapt resource value: 0x7F0A01F7
			public const int rvKONTRAHENT = 2131362295;

			// aapt resource value: 0x7F0A01F8
			public const int rvLines = 2131362296;

			// aapt resource value: 0x7F0A01F9
			public const int rvOperator = 2131362297;

			// aapt resource value: 0x7F0A01FA
			public const int rvOpisy = 2131362298;

			// aapt resource value: 0x7F0A01FB
			public const int rvOpisyStorn = 2131362299;

			// aapt resource value: 0x7F0A01FC
			public const int rvRabaty = 2131362300;

			// aapt resource value: 0x7F0A01FD
			public const int rvRozmiary = 2131362301;

			// aapt resource value: 0x7F0A01FE
			public const int rvSala = 2131362302;

			// aapt resource value: 0x7F0A01FF
			public const int tbFiltrArtykuly = 2131362303;

			// aapt resource value: 0x7F0A0200
			public const int textViewB5 = 2131362304;

			// aapt resource value: 0x7F0A0201
			public const int textViewCena = 2131362305;

			// aapt resource value: 0x7F0A0202
			public const int toolbar = 2131362306;

			// aapt resource value: 0x7F0A0203
			public const int TV1_back = 2131362307;

			// aapt resource value: 0x7F0A0204
			public const int TV1_data = 2131362308;

			// aapt resource value: 0x7F0A0205
			public const int TV1_kwota = 2131362309;

			// aapt resource value: 0x7F0A0206
			public const int TV1_numer = 2131362310;

			// aapt resource value: 0x7F0A0207
			public const int TV1_operator = 2131362311;

			// aapt resource value: 0x7F0A0208
			public const int TV1_opis = 2131362312;

			// aapt resource value: 0x7F0A0209
			public const int TV1_typ = 2131362313;

			// aapt resource value: 0x7F0A020A
			public const int tv_header = 2131362314;

			// aapt resource value: 0x7F0A020B
			public const int tv_message = 2131362315;

			// aapt resource value: 0x7F0A020C
			public const int tvData = 2131362316;

			// aapt resource value: 0x7F0A020D
			public const int tvDataWaznosciKarty = 2131362317;

			// aapt resource value: 0x7F0A020E
			public const int tvID = 2131362318;

			// aapt resource value: 0x7F0A020F
			public const int tvInfo = 2131362319;

			// aapt resource value: 0x7F0A0210
			public const int tvKwota = 2131362320;

			// aapt resource value: 0x7F0A0211
			public const int tvLinijka = 2131362321;

			// aapt resource value: 0x7F0A0288
			public const int tvNaglowekRozmiaru = 2131362440;

			// aapt resource value: 0x7F0A0289
			public const int tvNazwa = 2131362441;

			// aapt resource value: 0x7F0A028A
			public const int tvNumer = 2131362442;

			// aapt resource value: 0x7F0A028B
			public const int tvOperator = 2131362443;

			// aapt resource value: 0x7F0A028C
			public const int tvOpis = 2131362444;

			// aapt resource value: 0x7F0A028E
			public const int tvPolowa1 = 2131362446;

			// aapt resource value: 0x7F0A028F
			public const int tvPolowa2 = 2131362447;

			// aapt resource value: 0x7F0A0290
			public const int tvQty = 2131362448;

			// aapt resource value: 0x7F0A0291
			public const int tvSkladniki = 2131362449;

			// aapt resource value: 0x7F0A0292
			public const int tvStolik = 2131362450;

			// aapt resource value: 0x7F0A0293
			public const int tvTitle = 2131362451;

			// aapt resource value: 0x7F0A0294
			public const int tvWersja = 2131362452;

			// aapt resource value: 0x7F0A0299
			public const int tvWyborSkladnikow = 2131362457;

			// aapt resource value: 0x7F0A029A
			public const int drawer_layout = 2131362458;

			// aapt resource value: 0x7F0A029B
			public const int nav_view = 2131362459;

			// aapt resource value: 0x7F0A029C
			public const int action_napiwek = 2131362460;

			// aapt resource value: 0x7F0A029D
			public const int action_podziel = 2131362461;

			// aapt resource value: 0x7F0A029E
			public const int action_polacz = 2131362462;

			// aapt resource value: 0x7F0A029F
			public const int action_przekaz = 2131362463;
		}

		public partial class Layout {

			// aapt resource value: 0x7F0D0000
			public const int activity_login = 2131558400;

			// aapt resource value: 0x7F0D0001
			public const int activity_main = 2131558401;

			// aapt resource value: 0x7F0D0002
			public const int activity_main_s = 2131558402;

			// aapt resource value: 0x7F0D0003
			public const int close_bill = 2131558403;

			// aapt resource value: 0x7F0D0004
			public const int content_lista_fragment = 2131558404;

			// aapt resource value: 0x7F0D0005
			public const int fragment = 2131558405;

			// aapt resource value: 0x7F0D0006
			public const int fragment_kategorie = 2131558406;

			// aapt resource value: 0x7F0D0007
			public const int fragment_klawiatura = 2131558407;

			// aapt resource value: 0x7F0D0008
			public const int fragment_linijka_menu = 2131558408;

			// aapt resource value: 0x7F0D0009
			public const int fragment_podziel_rachunek = 2131558409;

			// aapt resource value: 0x7F0D000A
			public const int fragment_polacz_rachunek = 2131558410;

			// aapt resource value: 0x7F0D000B
			public const int fragment_progress = 2131558411;

			// aapt resource value: 0x7F0D000C
			public const int fragment_rachunek_grafik = 2131558412;

			// aapt resource value: 0x7F0D000D
			public const int fragment_rachunki = 2131558413;

			// aapt resource value: 0x7F0D000E
			public const int fragment_recepturadialog = 2131558414;

			// aapt resource value: 0x7F0D000F
			public const int fragment_splash = 2131558415;

			// aapt resource value: 0x7F0D0049
			public const int fragment_sublines = 2131558473;

			// aapt resource value: 0x7F0D004A
			public const int fragment_typotwarcia = 2131558474;

			// aapt resource value: 0x7F0D004B
			public const int fragment_typotwarcia_blind = 2131558475;

			// aapt resource value: 0x7F0D004C
			public const int kontrahent = 2131558476;

			// aapt resource value: 0x7F0D004D
			public const int layout_artykuly = 2131558477;

			// aapt resource value: 0x7F0D004E
			public const int napiwki = 2131558478;

			// aapt resource value: 0x7F0D004F
			public const int @operator = 2131558479;

			// aapt resource value: 0x7F0D0050
			public const int pytanieoPowodStorna = 2131558480;

			// aapt resource value: 0x7F0D0051
			public const int quantity_layout = 2131558481;

			// aapt resource value: 0x7F0D0052
			public const int rachunek_linie = 2131558482;

			// aapt resource value: 0x7F0D0053
			public const int recepcja = 2131558483;

			// aapt resource value: 0x7F0D0054
			public const int settings = 2131558484;

			// aapt resource value: 0x7F0D0055
			public const int item_meldunek = 2131558485;

			// aapt resource value: 0x7F0D0056
			public const int item_nazwa = 2131558486;

			// aapt resource value: 0x7F0D0057
			public const int item_rachunek = 2131558487;

			// aapt resource value: 0x7F0D0058
			public const int item_operator = 2131558488;

			// aapt resource value: 0x7F0D0059
			public const int item_kategoria = 2131558489;

			// aapt resource value: 0x7F0D005A
			public const int activity_rachunek = 2131558490;

			// aapt resource value: 0x7F0D005B
			public const int item_linijka = 2131558491;

			// aapt resource value: 0x7F0D005C
			public const int fragment_kolejnosc = 2131558492;
		}

		public partial class Menu {

			// aapt resource value: 0x7F0E0000
			public const int MainMenu = 2131623936;

			// aapt resource value: 0x7F0E0001
			public const int menu = 2131623937;

			// aapt resource value: 0x7F0E0002
			public const int menu_blind = 2131623938;

			// aapt resource value: 0x7F0E0003
			public const int menu_rachunek = 2131623939;
		}

		public partial class Mipmap {

			// aapt resource value: 0x7F0F0000
			public const int IcPersoXWhiteExc = 2131689472;
		}

		public partial class Style {

			// aapt resource value: 0x7F120000
			public const int AlertDialog_Blind = 2131886080;

			// aapt resource value: 0x7F120001
			public const int AlertDialogCustom_Old = 2131886081;

			// aapt resource value: 0x7F120002
			public const int AlertDialogDark = 2131886082;

			// aapt resource value: 0x7F120003
			public const int AlertDialogSlepy = 2131886083;

			// aapt resource value: 0x7F120004
			public const int AlertDialogStyle = 2131886084;

			// aapt resource value: 0x7F120005
			public const int BlackNightAlertDialogTheme = 2131886085;

			// aapt resource value: 0x7F120006
			public const int BlackNightTheme = 2131886086;

			// aapt resource value: 0x7F120007
			public const int CzarnyReverse = 2131886087;

			// aapt resource value: 0x7F120008
			public const int TabletDialog = 2131886088;

			// aapt resource value: 0x7F120009
			public const int Theme_S_blind = 2131886089;

			// aapt resource value: 0x7F12000A
			public const int Theme_S_blindDark = 2131886090;

			// aapt resource value: 0x7F12000B
			public const int TopRightDialog = 2131886091;
		}
	}
}
#pragma warning restore 1591
