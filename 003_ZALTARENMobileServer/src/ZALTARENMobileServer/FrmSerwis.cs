/*
 * Configuration and control window for the mobile server. It loads the shared KonfZALTAREN
 * settings into the fields and writes them back on save. It starts or stops the Web API host
 * through ServerService.UruchomHost. m_Host is the only run state, and UstawPrzyciski sets the
 * Start/Stop buttons from it after every change. Log lines are mirrored into the text box through
 * the Ogloszono event from load until the form closes.
 */
using System;
using System.Windows.Forms;
using DrariDex;

namespace ZALTARENMobileServer
{
    public partial class FrmSerwis : Form
    {
        /// <summary>
        /// Handle of the running host, null while stopped; disposing it stops listening.
        /// </summary>
        IDisposable m_Host;

        public bool Debugging { get; set; }

        public FrmSerwis()
        {
            InitializeComponent();
        }

        private void FrmSerwis_Load(object sender, EventArgs e)
        {
            var konf = KonfZALTAREN.Singleton;
            txtSerwer.Text = konf.Serwer;
            txtUzytkownik.Text = konf.User;
            txtHaslo.Text = konf.Haslo;
            cmbBaza.Text = konf.Baza;
            txtAdresIp.Text = konf.AdresIp;
            // The spinner only accepts 1 to 65535 and throws on a value outside that range, so a
            // stored port of 0 leaves the default 9000 in place.
            if (konf.Port >= numPort.Minimum && konf.Port <= numPort.Maximum)
            {
                numPort.Value = konf.Port;
            }
            txtLog.Text = Logowanie.Get.PobierzLog();
            Logowanie.Get.Ogloszono += Logowanie_Ogloszono;
            UstawPrzyciski();
            // In debug mode the server starts at once, without pressing Start.
            if (Debugging)
            {
                Text += " (debug)";
                btnStart_Click(this, EventArgs.Empty);
            }
        }

        private void FrmSerwis_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unsubscribing first keeps later log lines away from the closed form; the log is
            // stopped last so the stop message is still written.
            Logowanie.Get.Ogloszono -= Logowanie_Ogloszono;
            ZatrzymajHost();
            Logowanie.Get.Stop = true;
        }

        private void Logowanie_Ogloszono(object sender, EventArgs e)
        {
            // The event passes the new log line as the sender, not as event data.
            string tekst = sender as string;
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            // BeginInvoke queues the append on the UI thread, whichever thread wrote the log line.
            BeginInvoke(new Action(() => txtLog.AppendText(tekst + Environment.NewLine)));
        }

        private void btnBazy_Click(object sender, EventArgs e)
        {
            var sql = new SQLServer();
            // Failures while listing databases are written to the log instead of showing a dialog.
            sql.WyjatekHandler += (s, ex) => Logowanie.Get.ZapiszDoLogu("Błąd pobierania listy baz: " + ex.Message);
            sql.UstawParametrySerwera(txtSerwer.Text.Trim(), txtUzytkownik.Text.Trim(), txtHaslo.Text);
            Cursor = Cursors.WaitCursor;
            try
            {
                if (sql.ZaladujListeBaz())
                {
                    // The typed database name is kept and put back after the list is refilled.
                    string baza = cmbBaza.Text;
                    cmbBaza.Items.Clear();
                    cmbBaza.Items.AddRange(sql._BazySQL.ToArray());
                    cmbBaza.Text = baza;
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnZapisz_Click(object sender, EventArgs e)
        {
            var konf = KonfZALTAREN.Singleton;
            konf.Serwer = txtSerwer.Text.Trim();
            konf.User = txtUzytkownik.Text.Trim();
            // The password is stored untrimmed, unlike the other fields.
            konf.Haslo = txtHaslo.Text;
            konf.Baza = cmbBaza.Text.Trim();
            konf.AdresIp = txtAdresIp.Text.Trim();
            konf.Port = (int)numPort.Value;
            if (konf.ZapiszKonfiguracje())
            {
                konf.CzyOdczytany = true;
                Logowanie.Get.ZapiszDoLogu("Zapisano konfigurację");
            }
            else
            {
                MessageBox.Show("Nie udało się zapisać konfiguracji.", Text);
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // A second Start while a host exists does nothing.
            if (m_Host != null)
            {
                return;
            }
            try
            {
                m_Host = ServerService.UruchomHost();
            }
            catch (Exception ex)
            {
                // On failure m_Host stays null, so Start stays enabled for another try.
                Logowanie.Get.ZapiszDoLogu("Błąd uruchomienia serwera: " + ex.Message);
            }
            UstawPrzyciski();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            ZatrzymajHost();
            UstawPrzyciski();
        }

        void ZatrzymajHost()
        {
            if (m_Host != null)
            {
                m_Host.Dispose();
                m_Host = null;
                Logowanie.Get.ZapiszDoLogu("Serwer zatrzymany");
            }
        }

        void UstawPrzyciski()
        {
            btnStart.Enabled = m_Host == null;
            btnStop.Enabled = m_Host != null;
        }
    }
}
