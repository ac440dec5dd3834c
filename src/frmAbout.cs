/*
 * A fixed dialog that shows the program's name, the version of the running assembly and the maker,
 * under a bold "About" title and a one-pixel black rule.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace mPhoneSchedule
{
	/// <summary>
	/// Shows the program's name, its version and its maker.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblMaker;
		private System.Windows.Forms.MainMenu mainMenu1;
		public frmAbout()
		{
			InitializeComponent();
			// Set after InitializeComponent, because the designer code leaves lblVersion without
			// text.
			this.lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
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
            this.label1 = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblMaker = new System.Windows.Forms.Label();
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
            this.label1.Text = "About";
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblName.Location = new System.Drawing.Point(8, 40);
            this.lblName.Size = new System.Drawing.Size(224, 16);
            this.lblName.Text = "mPhoneSchedule";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblVersion
            // 
            this.lblVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblVersion.Location = new System.Drawing.Point(8, 56);
            this.lblVersion.Size = new System.Drawing.Size(224, 16);
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblMaker
            // 
            this.lblMaker.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblMaker.Location = new System.Drawing.Point(8, 80);
            this.lblMaker.Size = new System.Drawing.Size(224, 16);
            this.lblMaker.Text = "EvveRix.co.uk";
            this.lblMaker.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // frmAbout
            // 
            this.ClientSize = new System.Drawing.Size(242, 288);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblMaker);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Text = "mPhoneSchedule";

		}
		#endregion
	}
}
