/*
 * Dialog that shows one bill line's description and an editable quantity, and moves that quantity
 * of the line to target 1, 2 or 3 of the PodzielRachunekFragment hosted in fragmentRachunek. The
 * caller fills opisLinii, linijkaNr and linijkaIlosc before showing it. The quantity exists only
 * as text in tvQty: each read parses it back through SprobujPobracIlosc, and each write formats it
 * through UstawIlosc and PrezentujIlosc. Click handlers are attached in OnCreateView and detached
 * in OnDestroyView.
 */
using Android.OS;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using System;

namespace ZenvaTix.Fragments
{
    public class PrzeniesLinijkeFragment : DialogFragment
    {
        /// <summary>
        /// Public inputs that must be set before the view is created, because OnCreateView copies
        /// them onto the screen only once; linijkaIlosc is also the upper limit for every quantity
        /// change.
        /// </summary>
        public string opisLinii;
        public int linijkaNr;
        public decimal linijkaIlosc;

        TextView tvLinijka;
        TextView tvQty;
        Button btn1;
        Button btn2;
        Button btn3;
        Button btnMore;
        Button btnLess;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;
            try
            {
                // Every later lookup is null-checked, so a layout missing any of these ids only
                // disables that control.
                view = inflater.Inflate(Resource.Layout.quantity_layout, container, false);

                tvLinijka = view.FindViewById<TextView>(Resource.Id.tvLinijka);
                tvQty = view.FindViewById<TextView>(Resource.Id.tvQty);
                btn1 = view.FindViewById<Button>(Resource.Id.btn1);
                btn2 = view.FindViewById<Button>(Resource.Id.btn2);
                btn3 = view.FindViewById<Button>(Resource.Id.btn3);
                btnMore = view.FindViewById<Button>(Resource.Id.btnMore);
                btnLess = view.FindViewById<Button>(Resource.Id.btnLess);

                if (tvLinijka != null)
                {
                    try
                    {
                        tvLinijka.Text = opisLinii ?? string.Empty;
                    }
                    catch (Exception ex) { Logging.Error(this, ex); }
                }

                if (tvQty != null)
                {
                    try
                    {
                        // The starting quantity is the whole line, so the dialog opens proposing
                        // to move everything.
                        tvQty.Text = PrezentujIlosc(linijkaIlosc);
                        tvQty.Click += TvQty_Click;
                    }
                    catch (Exception ex) { Logging.Error(this, ex); }
                }

                if (btn1 != null) btn1.Click += Btn1_Click;
                if (btn2 != null) btn2.Click += Btn2_Click;
                if (btn3 != null) btn3.Click += Btn3_Click;

                if (btnMore != null)
                {
                    // Plus adds one but caps at linijkaIlosc, e.g. 3 of 3 gives 4 > 3, so 3 is
                    // kept; it does not lift values below 1.
                    btnMore.Click += (a, b) =>
                    {
                        try
                        {
                            decimal value;
                            if (SprobujPobracIlosc(out value))
                            {
                                value += decimal.One;
                                if (value <= linijkaIlosc)
                                    UstawIlosc(value);
                                else
                                    UstawIlosc(linijkaIlosc);
                            }
                        }
                        catch (Exception ex) { Logging.Error(this, ex); }
                    };
                }

                if (btnLess != null)
                {
                    // Minus subtracts one with a floor of 1, e.g. 1 gives 0, which becomes 1; it
                    // does not lower values above linijkaIlosc.
                    btnLess.Click += (a, b) =>
                    {
                        try
                        {
                            decimal value;
                            if (SprobujPobracIlosc(out value))
                            {
                                value -= decimal.One;
                                if (value < decimal.One) value = decimal.One;
                                UstawIlosc(value);
                            }
                        }
                        catch (Exception ex) { Logging.Error(this, ex); }
                    };
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex);
            }

            return view;
        }

        public override void OnDestroyView()
        {
            try
            {
                if (tvQty != null)
                {
                    // Each named handler is removed so the views no longer hold references to this
                    // fragment once its view is gone.
                    try { tvQty.Click -= TvQty_Click; } catch (Exception) { }
                }

                if (btn1 != null)
                {
                    try { btn1.Click -= Btn1_Click; } catch (Exception) { }
                }
                if (btn2 != null)
                {
                    try { btn2.Click -= Btn2_Click; } catch (Exception) { }
                }
                if (btn3 != null)
                {
                    try { btn3.Click -= Btn3_Click; } catch (Exception) { }
                }
                if (btnMore != null)
                {
                    try { btnMore.Click -= null; } catch (Exception) { }
                }
                if (btnLess != null)
                {
                    try { btnLess.Click -= null; } catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex);
            }

            base.OnDestroyView();
        }

        void TvQty_Click(object sender, EventArgs e)
        {
            try
            {
                decimal value;
                // Unparseable text shows a warning instead of opening the keypad, so the keypad
                // never starts from a bogus value.
                if (!SprobujPobracIlosc(out value))
                {
                    PokazKomunikatBlednejWartosci();
                    return;
                }

                var km = new KlawiaturaFragment();
                km.opisLinii = Napisy.Singleton.Get("quantity");
                km.rodzaj = "ilosc";
                km.CzyMinus = false;
                km.wartosc = value;

                // With no Activity the keypad is created but never shown, so the handler below
                // never fires.
                if (Activity != null)
                {
                    km.Show(Activity.SupportFragmentManager, "dialog menu");
                }

                // The returned text is parsed and clamped to the range 1 to linijkaIlosc, e.g. 0
                // becomes 1 and 7 with linijkaIlosc 5 becomes 5; text that fails to parse leaves
                // the quantity unchanged.
                km.Dismissed += (s, zm) =>
                {
                    try
                    {
                        decimal nowy;
                        if (zm != null && decimal.TryParse(zm.Text, out nowy))
                        {
                            if (nowy < decimal.One) nowy = decimal.One;
                            if (nowy > linijkaIlosc) nowy = linijkaIlosc;
                            UstawIlosc(nowy);
                        }
                    }
                    catch (Exception ex) { Logging.Error(this, ex); }
                };
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex);
            }
        }

        void Btn1_Click(object sender, EventArgs e)
        {
            try
            {
                PrzeniesDo(1);
            }
            catch (Exception ex) { Logging.Error(this, ex); }
        }

        void Btn2_Click(object sender, EventArgs e)
        {
            try
            {
                PrzeniesDo(2);
            }
            catch (Exception ex) { Logging.Error(this, ex); }
        }

        void Btn3_Click(object sender, EventArgs e)
        {
            try
            {
                PrzeniesDo(3);
            }
            catch (Exception ex) { Logging.Error(this, ex); }
        }

        /// <summary>
        /// Shared by the three target buttons; numer is the target passed on to
        /// PodzielRachunekFragment.PrzeniesDo together with linijkaNr.
        /// </summary>
        void PrzeniesDo(int numer)
        {
            try
            {
                if (Activity == null)
                    return;

                // If the container holds no PodzielRachunekFragment, the method returns without
                // any message and the dialog stays open.
                var f = Activity.SupportFragmentManager.FindFragmentById(Resource.Id.fragmentRachunek);
                var fragmentPodzial = f as PodzielRachunekFragment;
                if (fragmentPodzial == null)
                    return;

                decimal value;
                if (SprobujPobracIlosc(out value))
                {
                    // The upper clamp runs last, so when linijkaIlosc is below 1, e.g. 0.5, a
                    // value of 0.2 first becomes 1 and then 0.5.
                    if (value < decimal.One) value = decimal.One;
                    if (value > linijkaIlosc) value = linijkaIlosc;

                    // The dialog is dismissed only after the move call returns; if it throws, the
                    // outer catch logs it and the dialog stays open.
                    fragmentPodzial.PrzeniesDo(linijkaNr, numer, value);
                    try
                    {
                        Dismiss();
                    }
                    catch (Exception) { }
                }
                else
                {
                    // Invalid text blocks the move and shows the warning instead.
                    PokazKomunikatBlednejWartosci();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex);
            }
        }

        /// <summary>
        /// Returns false with value 0 when the view is missing or its text does not parse; reads
        /// only work while the text written by PrezentujIlosc parses with decimal.TryParse.
        /// </summary>
        bool SprobujPobracIlosc(out decimal value)
        {
            value = default(decimal);

            try
            {
                if (tvQty == null || tvQty.Text == null)
                    return false;

                return decimal.TryParse(tvQty.Text, out value);
            }
            catch (Exception)
            {
                value = default(decimal);
                return false;
            }
        }

        /// <summary>
        /// Single write path for the quantity, so every displayed value goes through the same
        /// formatting.
        /// </summary>
        void UstawIlosc(decimal value)
        {
            try
            {
                if (tvQty != null)
                {
                    tvQty.Text = PrezentujIlosc(value);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(this, ex);
            }
        }

        /// <summary>
        /// Falls back to three decimal places if the standard formatter throws.
        /// </summary>
        string PrezentujIlosc(decimal value)
        {
            try
            {
                // używamy standardowego formatu prezentacji liczby
                return PrezentacjaDecimal.PrezentujStandard(value);
            }
            catch (Exception)
            {
                // fallback awaryjny
                return value.ToString("0.000");
            }
        }

        /// <summary>
        /// The warning replaces the line description; nothing in this class puts opisLinii back on
        /// screen afterwards.
        /// </summary>
        void PokazKomunikatBlednejWartosci()
        {
            try
            {
                if (tvLinijka != null)
                {
                    tvLinijka.Text = Napisy.Singleton.Get("only_numbers");
                }
            }
            catch (Exception) { }
        }
    }
}
