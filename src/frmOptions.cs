/*
 * Lets the user turn a PIN requirement on or off and set the PIN, keeping both under stAppKey in
 * HKLM. Load reads the stored flag and hashed PIN, unhashes the PIN and fills both boxes. The
 * check box handler enables or clears the PIN fields. Closing refuses to close while the two
 * entries differ or a required PIN is empty, and Closed then writes the flag and the hashed PIN
 * back. The registry and hashing helpers are created once in the constructor and shared by these
 * handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvveRix.MyRegistration;
using EvveRix.MyRegistry;


namespace mPhoneSchedule
{
	/// <summary>
	/// Summary description for frmOptions.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		EvveRix.MyRegistration.MyRegistration myRegistration;
		EvveRix.MyRegistry.MyRegistry myRegistry;
        public const string myApp = "mPhoneSch";
        public const string stAppKey = @"\Software\EvveRix.co.uk\mPhoneSch";
        private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblEnterPIN;
		private System.Windows.Forms.CheckBox chkPINRequired;
		private System.Windows.Forms.Label lblConfirmPIN;
		private System.Windows.Forms.TextBox txtConfirmPIN;
		private System.Windows.Forms.TextBox txtEnterPIN;
		private System.Windows.Forms.MainMenu mainMenu1;
		public frmOptions()
		{
			InitializeComponent();
			// Created after InitializeComponent, and before Load or Closed can run and use them.
			myRegistry = new EvveRix.MyRegistry.MyRegistry();
			myRegistration = new EvveRix.MyRegistration.MyRegistration();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.lblEnterPIN = new System.Windows.Forms.Label();
            this.chkPINRequired = new System.Windows.Forms.CheckBox();
            this.lblConfirmPIN = new System.Windows.Forms.Label();
            this.txtConfirmPIN = new System.Windows.Forms.TextBox();
            this.txtEnterPIN = new System.Windows.Forms.TextBox();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Size = new System.Drawing.Size(240, 1);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.label5.Location = new System.Drawing.Point(8, 6);
            this.label5.Size = new System.Drawing.Size(224, 16);
            this.label5.Text = "Options";
            // 
            // lblEnterPIN
            // 
            this.lblEnterPIN.Enabled = false;
            this.lblEnterPIN.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblEnterPIN.Location = new System.Drawing.Point(8, 64);
            this.lblEnterPIN.Size = new System.Drawing.Size(64, 16);
            this.lblEnterPIN.Text = "Enter PIN:";
            // 
            // chkPINRequired
            // 
            this.chkPINRequired.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkPINRequired.Location = new System.Drawing.Point(8, 40);
            this.chkPINRequired.Size = new System.Drawing.Size(96, 16);
            this.chkPINRequired.Text = "PIN Required?";
            this.chkPINRequired.CheckedChanged += new System.EventHandler(this.chkPINRequired_CheckStateChanged);
            // 
            // lblConfirmPIN
            // 
            this.lblConfirmPIN.Enabled = false;
            this.lblConfirmPIN.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblConfirmPIN.Location = new System.Drawing.Point(80, 64);
            this.lblConfirmPIN.Size = new System.Drawing.Size(72, 16);
            this.lblConfirmPIN.Text = "Confirm PIN:";
            // 
            // txtConfirmPIN
            // 
            this.txtConfirmPIN.Enabled = false;
            this.txtConfirmPIN.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.txtConfirmPIN.Location = new System.Drawing.Point(80, 80);
            this.txtConfirmPIN.PasswordChar = '*';
            this.txtConfirmPIN.Size = new System.Drawing.Size(64, 21);
            this.txtConfirmPIN.Text = "";
            // 
            // txtEnterPIN
            // 
            this.txtEnterPIN.Enabled = false;
            this.txtEnterPIN.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.txtEnterPIN.Location = new System.Drawing.Point(8, 80);
            this.txtEnterPIN.PasswordChar = '*';
            this.txtEnterPIN.Size = new System.Drawing.Size(64, 21);
            this.txtEnterPIN.Text = "";
            // 
            // frmOptions
            // 
            this.ClientSize = new System.Drawing.Size(242, 288);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblEnterPIN);
            this.Controls.Add(this.chkPINRequired);
            this.Controls.Add(this.lblConfirmPIN);
            this.Controls.Add(this.txtConfirmPIN);
            this.Controls.Add(this.txtEnterPIN);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "mPhoneSchedule";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmOptions_Closing);
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.Closed += new System.EventHandler(this.frmOptions_Closed);

		}
		#endregion


		private void chkPINRequired_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (this.chkPINRequired.Checked)
				{
                this.lblConfirmPIN.Enabled = true;
                this.txtConfirmPIN.Enabled = true;
					this.lblEnterPIN.Enabled = true;
					this.txtEnterPIN.Enabled = true;
                }
				else
				{
					this.lblEnterPIN.Enabled = false;
					this.txtEnterPIN.Enabled = false;
					// Clearing both boxes when the box is unchecked makes Closing's match test
					// pass, and makes Closed hash and store an empty PIN.
					this.txtEnterPIN.Text = "";
					this.lblConfirmPIN.Enabled = false;
					this.txtConfirmPIN.Enabled = false;
					this.txtConfirmPIN.Text = "";
			}
		}

		private void frmOptions_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{		
			// The mismatch test comes first and ignores the check box; when the box is unchecked
			// both boxes are empty, so it passes.
			if (this.txtEnterPIN.Text != this.txtConfirmPIN.Text)
				{
				e.Cancel = true;
					MessageBox.Show("PIN numbers do not match, please re-enter.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			else
			{
					// An empty PIN blocks closing only when a PIN is required; for example,
					// checked with both boxes empty passes the match test but is cancelled here.
					if (chkPINRequired.Checked && txtEnterPIN.Text == "")
					{
						e.Cancel = true;
						MessageBox.Show("PIN must be at least 1 digit long.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				}
			}		 
		}

		private void frmOptions_Closed(object sender, System.EventArgs e)
		{
			uint hKey = myRegistry.OpenKey("HKLM", stAppKey);
			if (hKey != 0)
			{
				// Turns the bool into 0 or 1, then into the character with that code, then into a
				// one-character string, which WriteString receives with type REG_DWORD.
				string regPINRequired = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkPINRequired.Checked)));
				myRegistry.WriteString(hKey, "PINRequired", "REG_DWORD", regPINRequired);	

				string regPlainPIN = this.txtEnterPIN.Text;
				// The PIN is hashed and written even when it is empty or not required, so the
				// stored PIN value is always replaced.
				string regHashedPIN = myRegistration.Hash(regPlainPIN);
				myRegistry.WriteString(hKey, "PIN", "REG_SZ", regHashedPIN);
				myRegistry.CloseKey(hKey);
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
		}

		private void frmOptions_Load(object sender, System.EventArgs e)
		{
			uint hKey = myRegistry.OpenKey("HKLM",stAppKey);
			if (hKey != 0)
			{
				int pinRequired = myRegistry.ReadDWord(hKey, "PINRequired");
				string regHashedPIN = myRegistry.ReadString(hKey, "PIN");
				string plainPIN = myRegistration.UnHash(regHashedPIN);
				
				// Convert.ToBoolean maps any nonzero value to true; setting Checked to true raises
				// CheckedChanged, which enables the PIN fields before they are filled below.
				this.chkPINRequired.Checked = Convert.ToBoolean(pinRequired);
				if (chkPINRequired.Checked)
				{
					this.txtEnterPIN.Text = plainPIN;
					this.txtConfirmPIN.Text = plainPIN;
				}
				myRegistry.CloseKey(hKey);
			}
			else
			{
				MessageBox.Show("Missing registry key. Please re-install software.","mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}

		}

		}
}
