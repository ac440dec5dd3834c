/*
 * Shows and accepts a five-part registration key and stores a valid one under stAppKey in HKLM. A
 * key passes when UnHash of the joined key gives text longer than myApp whose first myApp.Length
 * characters equal myApp, ignoring case. btnRegister_Click applies this test to typed input and,
 * on success, locks the inputs and stores the key. The Activated handler applies the same test to
 * the stored key each time the form is activated, refilling and locking the boxes when it passes
 * and unlocking them otherwise. Any exception while unhashing or reading counts as a failed key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvveRix.MyRegistration;
using EvveRix.MyRegistry;

namespace mPhoneSchedule
{
	/// <summary>
	/// Summary description for frmRegistration.
	/// </summary>
	public class frmRegistration : System.Windows.Forms.Form
	{

		EvveRix.MyRegistration.MyRegistration myRegistration;
		EvveRix.MyRegistry.MyRegistry myRegistry;
        public const string myApp = "mPhoneSch";
        public const string stAppKey = @"\Software\EvveRix.co.uk\mPhoneSch";
        /// <summary>
        /// The five boxes take up to four characters each; the key is joined in the order txtReg1
        /// to txtReg5 and split back in that order.
        /// </summary>
        private System.Windows.Forms.TextBox txtReg5;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox txtReg4;
		private System.Windows.Forms.TextBox txtReg3;
		private System.Windows.Forms.TextBox txtReg2;
		private System.Windows.Forms.TextBox txtReg1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Label label9;
		public frmRegistration()
		{
			InitializeComponent();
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
            this.txtReg5 = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.txtReg4 = new System.Windows.Forms.TextBox();
            this.txtReg3 = new System.Windows.Forms.TextBox();
            this.txtReg2 = new System.Windows.Forms.TextBox();
            this.txtReg1 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.btnRegister = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            // 
            // txtReg5
            // 
            this.txtReg5.Location = new System.Drawing.Point(192, 48);
            this.txtReg5.MaxLength = 4;
            this.txtReg5.Size = new System.Drawing.Size(40, 20);
            this.txtReg5.Text = "";
            // 
            // txtReg4
            // 
            this.txtReg4.Location = new System.Drawing.Point(146, 48);
            this.txtReg4.MaxLength = 4;
            this.txtReg4.Size = new System.Drawing.Size(40, 20);
            this.txtReg4.Text = "";
            // 
            // txtReg3
            // 
            this.txtReg3.Location = new System.Drawing.Point(100, 48);
            this.txtReg3.MaxLength = 4;
            this.txtReg3.Size = new System.Drawing.Size(40, 20);
            this.txtReg3.Text = "";
            // 
            // txtReg2
            // 
            this.txtReg2.Location = new System.Drawing.Point(54, 48);
            this.txtReg2.MaxLength = 4;
            this.txtReg2.Size = new System.Drawing.Size(40, 20);
            this.txtReg2.Text = "";
            // 
            // txtReg1
            // 
            this.txtReg1.Location = new System.Drawing.Point(8, 48);
            this.txtReg1.MaxLength = 4;
            this.txtReg1.Size = new System.Drawing.Size(40, 20);
            this.txtReg1.Text = "";
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label7.Location = new System.Drawing.Point(140, 50);
            this.label7.Size = new System.Drawing.Size(8, 16);
            this.label7.Text = "-";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(186, 50);
            this.label5.Size = new System.Drawing.Size(8, 16);
            this.label5.Text = "-";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label4.Location = new System.Drawing.Point(94, 50);
            this.label4.Size = new System.Drawing.Size(8, 16);
            this.label4.Text = "-";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(48, 50);
            this.label2.Size = new System.Drawing.Size(8, 16);
            this.label2.Text = "-";
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.label8.Location = new System.Drawing.Point(8, 128);
            this.label8.Size = new System.Drawing.Size(224, 16);
            this.label8.Text = "www.handango.com";
            this.label8.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label6.Location = new System.Drawing.Point(8, 112);
            this.label6.Size = new System.Drawing.Size(224, 16);
            this.label6.Text = "You can purchase a registration key from:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnRegister
            // 
            this.btnRegister.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnRegister.Location = new System.Drawing.Point(88, 80);
            this.btnRegister.Size = new System.Drawing.Size(64, 24);
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label3.Location = new System.Drawing.Point(8, 32);
            this.label3.Size = new System.Drawing.Size(124, 16);
            this.label3.Text = "Registration key:";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Size = new System.Drawing.Size(240, 1);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(8, 6);
            this.label1.Size = new System.Drawing.Size(224, 16);
            this.label1.Text = "Registration";
            // 
            // label10
            // 
            this.label10.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label10.Location = new System.Drawing.Point(8, 144);
            this.label10.Size = new System.Drawing.Size(224, 16);
            this.label10.Text = "or";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(8, 160);
            this.label9.Size = new System.Drawing.Size(224, 16);
            this.label9.Text = "www.pocketgear.com";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // frmRegistration
            this.Controls.Add(this.txtReg1);
            this.Controls.Add(this.txtReg2);
            this.Controls.Add(this.txtReg3);
            this.Controls.Add(this.txtReg4);
            this.Controls.Add(this.txtReg5);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "mPhoneSchedule";
            this.Activated += new System.EventHandler(this.frmRegistration_Activated);

		}
		#endregion


		private void btnRegister_Click(object sender, System.EventArgs e)
		{
            string strRegKey, strRegistrationWithAppName;
            int result;
            uint hKey = 0;

            // Upper-cased so the stored key and the value given to UnHash don't depend on the case
            // typed; for example "ab12" and "Cd34" join to "AB12CD34".
            strRegKey = this.txtReg1.Text.ToUpper() + this.txtReg2.Text.ToUpper() 
                + this.txtReg3.Text.ToUpper() + this.txtReg4.Text.ToUpper() + this.txtReg5.Text.ToUpper();

            strRegistrationWithAppName = "";
            try
            {
                strRegistrationWithAppName = this.myRegistration.UnHash(strRegKey);
                // Needs strictly more characters than myApp, so an unhashed value equal to myApp
                // alone is rejected with code 02.
                if (strRegistrationWithAppName.Length > myApp.Length)
                {
                    // Compares only the first myApp.Length characters, ignoring case, with the
                    // invariant culture; 0 means they match.
                    result = String.Compare(myApp, 0, strRegistrationWithAppName, 0, myApp.Length, true, System.Globalization.CultureInfo.InvariantCulture);
                    if (result == 0)
                    {
                        // The inputs are locked before the registry is opened, so they stay locked
                        // even when the key cannot be opened.
                        this.txtReg1.Enabled = false;
                        this.txtReg2.Enabled = false;
                        this.txtReg3.Enabled = false;
                        this.txtReg4.Enabled = false;
                        this.txtReg5.Enabled = false;
                        this.btnRegister.Enabled = false;
                        hKey = myRegistry.OpenKey("HKLM", frmRegistration.stAppKey);
                        if (hKey != 0)
                        {
                            this.myRegistry.WriteString(hKey, "Registration", "REG_SZ", strRegKey);
                        }
                        else
                        {
                            MessageBox.Show("Missing registry key. Please re-install software.");
                        }
                        // The success message below follows in both branches, whether or not the
                        // write took place.
                        this.myRegistry.CloseKey(hKey);
                        MessageBox.Show("Registered!");
                    }
                    else
                    {
                        MessageBox.Show("Incorrect registration key (01).");
                    }
                }
                else
                {
                    MessageBox.Show("Incorrect registration key (02).");
                }
            }
            catch
            {
                // Any exception raised in the try, whether from UnHash or from the registry calls,
                // is reported as code 03.
                MessageBox.Show("Incorrect registration key (03).");
            }
        }

		private void frmRegistration_Activated(object sender, System.EventArgs e)
		{
            uint hKey = 0;
            // Runs on every activation, so the lock state follows what is stored at that moment.
            hKey = this.myRegistry.OpenKey("HKLM",frmRegistration.stAppKey);
            string appKey = "";
            // When the key cannot be opened nothing changes, and the controls keep their current
            // enabled state.
            if (hKey != 0)
            {
				try
				{
					string regKey = this.myRegistry.ReadString(hKey, "Registration");
					// The handle is closed before unhashing, so an exception from UnHash comes
					// after the close.
					this.myRegistry.CloseKey(hKey);
					appKey = this.myRegistration.UnHash(regKey);
					if (appKey.Length > myApp.Length)
					{
						int result = String.Compare(myApp, 0, appKey, 0, myApp.Length, true, System.Globalization.CultureInfo.InvariantCulture);
						if (result == 0)
						{
                            // Expects the stored key to hold at least 20 characters; a shorter one
                            // throws ArgumentOutOfRangeException, and the catch below turns that
                            // into the unlocked state.
                            this.txtReg1.Text = regKey.Substring(0, 4);
                            this.txtReg2.Text = regKey.Substring(4, 4);
                            this.txtReg3.Text = regKey.Substring(8, 4);
                            this.txtReg4.Text = regKey.Substring(12, 4);
                            this.txtReg5.Text = regKey.Substring(16, 4);
                            this.txtReg1.Enabled = false;
                            this.txtReg2.Enabled = false;
                            this.txtReg3.Enabled = false;
                            this.txtReg4.Enabled = false;
                            this.txtReg5.Enabled = false;
                            this.btnRegister.Enabled = false;
                        }
                        else
                        {
                            // A stored key that fails the prefix test unlocks entry, just as a
                            // too-short result or an exception does.
                            this.txtReg1.Enabled = true;
                            this.txtReg2.Enabled = true;
                            this.txtReg3.Enabled = true;
                            this.txtReg4.Enabled = true;
                            this.txtReg5.Enabled = true;
                            this.btnRegister.Enabled = true;
                        }
                    }
                    else
                    {
                        this.txtReg1.Enabled = true;
                        this.txtReg2.Enabled = true;
                        this.txtReg3.Enabled = true;
                        this.txtReg4.Enabled = true;
                        this.txtReg5.Enabled = true;
                        this.btnRegister.Enabled = true;
                    }
                }
				catch
				{
					this.txtReg1.Enabled = true;
					this.txtReg2.Enabled = true;
					this.txtReg3.Enabled = true;
					this.txtReg4.Enabled = true;
					this.txtReg5.Enabled = true;
					this.btnRegister.Enabled = true;
				}
			}
		}
	}
}
