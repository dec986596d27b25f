namespace ZALTARENMobileServer
{
    partial class FrmSerwis
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblSerwer = new System.Windows.Forms.Label();
            this.txtSerwer = new System.Windows.Forms.TextBox();
            this.lblUzytkownik = new System.Windows.Forms.Label();
            this.txtUzytkownik = new System.Windows.Forms.TextBox();
            this.lblHaslo = new System.Windows.Forms.Label();
            this.txtHaslo = new System.Windows.Forms.TextBox();
            this.lblBaza = new System.Windows.Forms.Label();
            this.cmbBaza = new System.Windows.Forms.ComboBox();
            this.btnBazy = new System.Windows.Forms.Button();
            this.lblAdresIp = new System.Windows.Forms.Label();
            this.txtAdresIp = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.numPort = new System.Windows.Forms.NumericUpDown();
            this.btnZapisz = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSerwer
            // 
            this.lblSerwer.AutoSize = true;
            this.lblSerwer.Location = new System.Drawing.Point(12, 15);
            this.lblSerwer.Name = "lblSerwer";
            this.lblSerwer.Text = "Serwer SQL:";
            // 
            // txtSerwer
            // 
            this.txtSerwer.Location = new System.Drawing.Point(130, 12);
            this.txtSerwer.Name = "txtSerwer";
            this.txtSerwer.Size = new System.Drawing.Size(250, 20);
            this.txtSerwer.TabIndex = 0;
            // 
            // lblUzytkownik
            // 
            this.lblUzytkownik.AutoSize = true;
            this.lblUzytkownik.Location = new System.Drawing.Point(12, 41);
            this.lblUzytkownik.Name = "lblUzytkownik";
            this.lblUzytkownik.Text = "Użytkownik:";
            // 
            // txtUzytkownik
            // 
            this.txtUzytkownik.Location = new System.Drawing.Point(130, 38);
            this.txtUzytkownik.Name = "txtUzytkownik";
            this.txtUzytkownik.Size = new System.Drawing.Size(250, 20);
            this.txtUzytkownik.TabIndex = 1;
            // 
            // lblHaslo
            // 
            this.lblHaslo.AutoSize = true;
            this.lblHaslo.Location = new System.Drawing.Point(12, 67);
            this.lblHaslo.Name = "lblHaslo";
            this.lblHaslo.Text = "Hasło:";
            // 
            // txtHaslo
            // 
            this.txtHaslo.Location = new System.Drawing.Point(130, 64);
            this.txtHaslo.Name = "txtHaslo";
            this.txtHaslo.PasswordChar = '*';
            this.txtHaslo.Size = new System.Drawing.Size(250, 20);
            this.txtHaslo.TabIndex = 2;
            // 
            // lblBaza
            // 
            this.lblBaza.AutoSize = true;
            this.lblBaza.Location = new System.Drawing.Point(12, 93);
            this.lblBaza.Name = "lblBaza";
            this.lblBaza.Text = "Baza danych:";
            // 
            // cmbBaza
            // 
            this.cmbBaza.Location = new System.Drawing.Point(130, 90);
            this.cmbBaza.Name = "cmbBaza";
            this.cmbBaza.Size = new System.Drawing.Size(170, 21);
            this.cmbBaza.TabIndex = 3;
            // 
            // btnBazy
            // 
            this.btnBazy.Location = new System.Drawing.Point(305, 89);
            this.btnBazy.Name = "btnBazy";
            this.btnBazy.Size = new System.Drawing.Size(75, 23);
            this.btnBazy.TabIndex = 4;
            this.btnBazy.Text = "Pobierz";
            this.btnBazy.Click += new System.EventHandler(this.btnBazy_Click);
            // 
            // lblAdresIp
            // 
            this.lblAdresIp.AutoSize = true;
            this.lblAdresIp.Location = new System.Drawing.Point(12, 120);
            this.lblAdresIp.Name = "lblAdresIp";
            this.lblAdresIp.Text = "Adres IP:";
            // 
            // txtAdresIp
            // 
            this.txtAdresIp.Location = new System.Drawing.Point(130, 117);
            this.txtAdresIp.Name = "txtAdresIp";
            this.txtAdresIp.Size = new System.Drawing.Size(250, 20);
            this.txtAdresIp.TabIndex = 5;
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(12, 146);
            this.lblPort.Name = "lblPort";
            this.lblPort.Text = "Port:";
            // 
            // numPort
            // 
            this.numPort.Location = new System.Drawing.Point(130, 143);
            this.numPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numPort.Name = "numPort";
            this.numPort.Size = new System.Drawing.Size(80, 20);
            this.numPort.TabIndex = 6;
            this.numPort.Value = new decimal(new int[] { 9000, 0, 0, 0 });
            // 
            // btnZapisz
            // 
            this.btnZapisz.Location = new System.Drawing.Point(130, 175);
            this.btnZapisz.Name = "btnZapisz";
            this.btnZapisz.Size = new System.Drawing.Size(80, 25);
            this.btnZapisz.TabIndex = 7;
            this.btnZapisz.Text = "Zapisz";
            this.btnZapisz.Click += new System.EventHandler(this.btnZapisz_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(215, 175);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(80, 25);
            this.btnStart.TabIndex = 8;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(300, 175);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(80, 25);
            this.btnStop.TabIndex = 9;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(12, 210);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(560, 240);
            this.txtLog.TabIndex = 10;
            this.txtLog.WordWrap = false;
            // 
            // FrmSerwis
            // 
            this.ClientSize = new System.Drawing.Size(584, 462);
            this.Controls.Add(this.lblSerwer);
            this.Controls.Add(this.txtSerwer);
            this.Controls.Add(this.lblUzytkownik);
            this.Controls.Add(this.txtUzytkownik);
            this.Controls.Add(this.lblHaslo);
            this.Controls.Add(this.txtHaslo);
            this.Controls.Add(this.lblBaza);
            this.Controls.Add(this.cmbBaza);
            this.Controls.Add(this.btnBazy);
            this.Controls.Add(this.lblAdresIp);
            this.Controls.Add(this.txtAdresIp);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.numPort);
            this.Controls.Add(this.btnZapisz);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.txtLog);
            this.Name = "FrmSerwis";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ZALTAREN Mobile Server";
            this.Load += new System.EventHandler(this.FrmSerwis_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmSerwis_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblSerwer;
        private System.Windows.Forms.TextBox txtSerwer;
        private System.Windows.Forms.Label lblUzytkownik;
        private System.Windows.Forms.TextBox txtUzytkownik;
        private System.Windows.Forms.Label lblHaslo;
        private System.Windows.Forms.TextBox txtHaslo;
        private System.Windows.Forms.Label lblBaza;
        private System.Windows.Forms.ComboBox cmbBaza;
        private System.Windows.Forms.Button btnBazy;
        private System.Windows.Forms.Label lblAdresIp;
        private System.Windows.Forms.TextBox txtAdresIp;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.NumericUpDown numPort;
        private System.Windows.Forms.Button btnZapisz;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.TextBox txtLog;
    }
}
