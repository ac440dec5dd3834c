/*
 * Runs a Windows CE phone scheduler that switches the cellular radio on and off at set times for
 * each day, and registers with CeRunAppAtTime so the system launches it again at the next switch
 * time. Main builds the form. The Load handler opens the cellular TAPI line, hides the window
 * behind a tray icon, fills the day check boxes and time boxes from the registry, and registers
 * the next wake-up through MySetWakeUp. Those controls hold the live schedule: every change writes
 * its value back under stAppKey and calls MySetWakeUp again, and every five seconds the Timer
 * compares the current hour and minute with today's pair to call the phone-on or phone-off
 * handler. On each activation, Activated checks whether the registration value is valid or the
 * trial still has days left, and only then enables the Timer and the two phone menu items.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EvveRix.MyRegistry;
using EvveRix.MyRegistration;
using EvveRix.MyNotifyIcon;
using ReflectionIT;
using ReflectionIT.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using OpenNETCF.Tapi;


namespace mPhoneSchedule
{
    /// <summary>
    /// Holds the whole program: the controls built in InitializeComponent, the native imports and
    /// every handler. Whenever a handler needs a day's times or its checked state, it reads the
    /// controls directly.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Prefix that a value decoded by UnHash must start with. Activated compares it
        /// case-insensitively over exactly its own length, so any text after the prefix is ignored.
        /// </summary>
        public const String	myApp = "mPhoneSch";

        /// <summary>
        /// Registry path opened under HKLM for the per-day values (MonSch, MonSchOn, MonSchOff and
        /// the same for the other days), UseMonForAll, Registration, PINRequired and PIN. The
        /// handlers reopen and close it for each write and show the reinstall message when it
        /// cannot be opened.
        /// </summary>
        public const string stAppKey = "\\Software\\EvveRix.co.uk\\mPhoneSch";
        /// <summary>
        /// Path opened under HKCR whose Date value holds the trial start date, encoded with Hash.
        /// Activated creates the key when it is absent and stores the date on the first
        /// unregistered activation.
        /// </summary>
        public const string stRegKey = "\\CLSID\\{24E85D36-1A28-43b5-BBD9-D9B085F96C5A}\\InprocServer32";

        /// <summary>
        /// Managed copy of the native SYSTEMTIME structure, passed by reference to CeRunAppAtTime.
        /// The sequential layout and the field order below must not change, because the native side
        /// reads eight 16-bit values in a row.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            /// <summary>
            /// 0 is Sunday through 6 for Saturday, the same numbering that DayOfWeek converts to in
            /// MySetWakeUp.
            /// </summary>
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            /// <summary>
            /// MySetWakeUp sets seconds and milliseconds to zero, so each launch falls at the start
            /// of its minute.
            /// </summary>
            public ushort wMilliseconds;
        }

        /// <summary>
        /// Opens a session on the SIM and returns its handle through lphSim. The phone-on handler
        /// passes zero for the flags, callback and parameter and treats any nonzero return as
        /// failure.
        /// </summary>
        [DllImport("cellcore.dll")]
        private static extern IntPtr SimInitialize(
            IntPtr dwFlags, IntPtr lpfnCallBack, IntPtr dwParam, out IntPtr
            lphSim);

        /// <summary>
        /// Closes the handle from SimInitialize. The phone-on handler calls it only after
        /// SimInitialize has succeeded.
        /// </summary>
        [DllImport("cellcore.dll")]
        private static extern IntPtr SimDeinitialize(IntPtr hSim);

        /// <summary>
        /// The phone-on handler passes the decoded stored PIN as stPassword and an empty string as
        /// stNewPin.
        /// </summary>
        [DllImport("cellcore.dll")]
        private static extern IntPtr SimUnlockPhone(
            IntPtr  hSim,
            string  stPassword,
            string  stNewPin);


        /// <summary>
        /// Asks the system to launch the named executable at the given local time. MySetWakeUp is
        /// its only caller here and does not look at the returned flag.
        /// </summary>
        [DllImport("coredll", SetLastError=true)]
        private static extern bool CeRunAppAtTime(string pwszAppName, ref SystemTime lpSystemTime);

        /// <summary>
        /// Finds a top-level window by its caption. The tray-icon handler looks up
        /// "mPhoneSchedule", the form text set in InitializeComponent, so the two strings must stay
        /// equal.
        /// </summary>
        [DllImport("coredll.dll")] 
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// Brings the window found by FindWindow to the front after the form has been made visible.
        /// </summary>
        [DllImport("coredll.dll")] 
        internal static extern int SetForegroundWindow(IntPtr hWnd); 

        /// <summary>
        /// Path of the running executable, which MySetWakeUp passes to CeRunAppAtTime. Load assigns
        /// it first, before any step that can lead to MySetWakeUp.
        /// </summary>
        public string stAppPath ;

        /// <summary>
        /// Tray icon shown by Load once the form is hidden. Its Click event is the way back to the
        /// form, and the Exit menu item removes it.
        /// </summary>
        MyNotifyIcon	myNotifyIcon;
        /// <summary>
        /// Supplies Hash and UnHash for the registration value, the trial start date and the stored
        /// PIN.
        /// </summary>
        MyRegistration	myRegistration;
        /// <summary>
        /// Registry helper. OpenKey returns a handle that the code treats as failed when it is 0,
        /// and each opened handle here is released with CloseKey.
        /// </summary>
        MyRegistry		myRegistry;

        public  string	stDate;
        /// <summary>
        /// Registration text read from HKLM on each activation. It keeps its earlier value when the
        /// app key cannot be opened.
        /// </summary>
        public	string	stRegistration;
        public string stSwitch;

        public int      inMon;
        public int      inTue;
        public int      inWed;
        public int      inThu;
        public int      inFri;
        public int      inSat;
        public int      inSun;

        public int      inUseMonForAll;

        public int      inMonOnHour;
        public  int     inMonOnMin ;
        public int      inMonOffHour;
        public int      inMonOffMin ;

        public int      inTueOnHour;
        public int      inTueOnMin;
        public int      inTueOffHour;
        public int      inTueOffMin;

        public int      inWedOnHour;
        public int      inWedOnMin;
        public int      inWedOffHour;
        public int      inWedOffMin;

        public int      inThuOnHour;
        public int      inThuOnMin;
        public int      inThuOffHour;
        public int      inThuOffMin ;

        public int      inFriOnHour;
        public int      inFriOnMin;
        public int      inFriOffHour;
        public int      inFriOffMin;

        public int      inSatOnHour;
        public int      inSatOnMin;
        public int      inSatOffHour;
        public int      inSatOffMin;

        public int      inSunOnHour;
        public int      inSunOnMin ;
        public int      inSunOffHour;
        public int      inSunOffMin ;

        private System.Windows.Forms.Label lblRegistered;
        private System.Windows.Forms.Label lblDays;
        private System.Windows.Forms.Label lblTrialTimeRemaining;
        private System.Windows.Forms.Label lblThisSoftwareIs;
        private System.Windows.Forms.MenuItem menuItem4;
        /// <summary>
        /// Polls the schedule every 5000 ms. It starts disabled and is switched on only by
        /// Activated, when the registration is valid or the trial has days left. Activated turns it
        /// off again when the trial has run out or the app key is missing.
        /// </summary>
        internal System.Windows.Forms.Timer Timer;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.MenuItem mnuTools;
        private System.Windows.Forms.MenuItem mnuToolsOptions;
        private System.Windows.Forms.MenuItem mnuToolsRegistration;
        private System.Windows.Forms.MenuItem mnuToolsExit;
        private System.Windows.Forms.MenuItem mnuHelp;
        private System.Windows.Forms.MenuItem mnuHelpAbout;
        private TimeBox tbxSunOff;
        private TimeBox tbxSunOn;
        private TimeBox tbxSatOff;
        private TimeBox tbxSatOn;
        private TimeBox tbxFriOff;
        private TimeBox tbxFriOn;
        private TimeBox tbxThuOff;
        private TimeBox tbxThuOn;
        private TimeBox tbxWedOff;
        private TimeBox tbxWedOn;
        private TimeBox tbxTueOff;
        private TimeBox tbxTueOn;
        private TimeBox tbxMonOff;
        private TimeBox tbxMonOn;
        private System.Windows.Forms.CheckBox chkUseMonForAllDays;
        private System.Windows.Forms.CheckBox chkSun;
        private System.Windows.Forms.CheckBox chkSat;
        private System.Windows.Forms.CheckBox chkFri;
        private System.Windows.Forms.CheckBox chkThu;
        private System.Windows.Forms.CheckBox chkWed;
        private System.Windows.Forms.CheckBox chkTue;
        private System.Windows.Forms.Label lblPhoneOff;
        private System.Windows.Forms.Label lblPhoneOn;
        private System.Windows.Forms.CheckBox chkMon;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Both phone menu items start disabled. Activated enables them together under the same
        /// conditions as the Timer, and disables them when the trial has expired.
        /// </summary>
        private System.Windows.Forms.MenuItem mnuToolsPhoneOn;
        private System.Windows.Forms.MenuItem mnuToolsPhoneOff;
        private System.Windows.Forms.MainMenu mainMenu1;

        /// <summary>
        /// TAPI session created in Load and shut down by the Exit menu item.
        /// </summary>
        OpenNETCF.Tapi.Tapi tapi;
        /// <summary>
        /// Cellular line opened in Load. It stays null when no device is named "Cellular Line", and
        /// both phone handlers read its hLine.
        /// </summary>
        OpenNETCF.Tapi.Line line;
        OpenNETCF.Tapi.Call call;

    /// <summary>
    /// stArg is the first command-line argument, or empty.
    /// </summary>
    public frmMain(string stArg)
		{			
			InitializeComponent();
            stSwitch = stArg;
            // The helpers are only created here. The tray icon appears only when Load calls Add,
            // after the form has been hidden.
            myNotifyIcon = new MyNotifyIcon();
            myRegistry = new MyRegistry();
            myRegistration = new MyRegistration();
            // Clicking the tray icon runs myNotifyIcon_Click, which shows the form again.
            myNotifyIcon.Click += new System.EventHandler(this.myNotifyIcon_Click);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the base class is disposed here. TAPI shutdown and tray icon removal happen in
			// the Exit menu handler.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuTools = new System.Windows.Forms.MenuItem();
            this.mnuToolsPhoneOn = new System.Windows.Forms.MenuItem();
            this.mnuToolsPhoneOff = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuToolsOptions = new System.Windows.Forms.MenuItem();
            this.mnuToolsRegistration = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mnuToolsExit = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
            this.lblRegistered = new System.Windows.Forms.Label();
            this.lblDays = new System.Windows.Forms.Label();
            this.lblTrialTimeRemaining = new System.Windows.Forms.Label();
            this.lblThisSoftwareIs = new System.Windows.Forms.Label();
            this.Timer = new System.Windows.Forms.Timer();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.tbxSunOff = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxSunOn = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxSatOff = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxSatOn = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxFriOff = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxFriOn = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxThuOff = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxThuOn = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxWedOff = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxWedOn = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxTueOff = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxTueOn = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxMonOff = new ReflectionIT.Windows.Forms.TimeBox();
            this.tbxMonOn = new ReflectionIT.Windows.Forms.TimeBox();
            this.chkUseMonForAllDays = new System.Windows.Forms.CheckBox();
            this.chkSun = new System.Windows.Forms.CheckBox();
            this.chkSat = new System.Windows.Forms.CheckBox();
            this.chkFri = new System.Windows.Forms.CheckBox();
            this.chkThu = new System.Windows.Forms.CheckBox();
            this.chkWed = new System.Windows.Forms.CheckBox();
            this.chkTue = new System.Windows.Forms.CheckBox();
            this.lblPhoneOff = new System.Windows.Forms.Label();
            this.lblPhoneOn = new System.Windows.Forms.Label();
            this.chkMon = new System.Windows.Forms.CheckBox();
            this.btnDefault = new System.Windows.Forms.Button();

            this.mainMenu1.MenuItems.Add(this.mnuTools);
            this.mainMenu1.MenuItems.Add(this.mnuHelp);
            this.mnuTools.MenuItems.Add(this.mnuToolsPhoneOn);
            this.mnuTools.MenuItems.Add(this.mnuToolsPhoneOff);
            this.mnuTools.MenuItems.Add(this.menuItem1);
            this.mnuTools.MenuItems.Add(this.mnuToolsOptions);
            this.mnuTools.MenuItems.Add(this.mnuToolsRegistration);
            this.mnuTools.MenuItems.Add(this.menuItem4);
            this.mnuTools.MenuItems.Add(this.mnuToolsExit);
            this.mnuTools.Text = "&Tools";

            this.mnuToolsPhoneOn.Enabled = false;
            this.mnuToolsPhoneOn.Text = "Phone O&n";
            this.mnuToolsPhoneOn.Click += new System.EventHandler(this.mnuToolsPhoneOn_Click);

            this.mnuToolsPhoneOff.Enabled = false;
            this.mnuToolsPhoneOff.Text = "Phone O&ff";
            this.mnuToolsPhoneOff.Click += new System.EventHandler(this.mnuToolsPhoneOff_Click);

            this.menuItem1.Text = "-";

            this.mnuToolsOptions.Text = "&Options...";
            this.mnuToolsOptions.Click += new System.EventHandler(this.mnuToolsOptions_Click);

            this.mnuToolsRegistration.Text = "&Registration...";
            this.mnuToolsRegistration.Click += new System.EventHandler(this.mnuToolsRegistration_Click);

            this.menuItem4.Text = "-";

            this.mnuToolsExit.Text = "E&xit";
            this.mnuToolsExit.Click += new System.EventHandler(this.mnuToolsExit_Click);

            this.mnuHelp.MenuItems.Add(this.mnuHelpAbout);
            this.mnuHelp.Text = "&Help";

            this.mnuHelpAbout.Text = "&About mPhoneSchedule...";
            this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);

            // lblRegistered
            this.lblRegistered.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblRegistered.Location = new System.Drawing.Point(88, 232);
            this.lblRegistered.Size = new System.Drawing.Size(144, 16);
            this.lblRegistered.Text = "Unregistered";
            this.lblRegistered.Visible = false;
            // 
            // lblDays
            // 
            this.lblDays.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblDays.Location = new System.Drawing.Point(112, 248);
            this.lblDays.Size = new System.Drawing.Size(120, 16);
            this.lblDays.Text = "15 days";
            this.lblDays.Visible = false;
            // 
            // lblTrialTimeRemaining
            // 
            this.lblTrialTimeRemaining.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblTrialTimeRemaining.Location = new System.Drawing.Point(8, 248);
            this.lblTrialTimeRemaining.Size = new System.Drawing.Size(112, 16);
            this.lblTrialTimeRemaining.Text = "Trial time remaining:";
            this.lblTrialTimeRemaining.Visible = false;
            // 
            // lblThisSoftwareIs
            // 
            this.lblThisSoftwareIs.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblThisSoftwareIs.Location = new System.Drawing.Point(8, 232);
            this.lblThisSoftwareIs.Size = new System.Drawing.Size(88, 16);
            this.lblThisSoftwareIs.Text = "This software is";
            this.lblThisSoftwareIs.Visible = false;

            // Timer
            this.Timer.Interval = 5000;
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);

            this.tbxSunOff.BackColor = System.Drawing.SystemColors.Window;
            this.tbxSunOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxSunOff.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxSunOff.Location = new System.Drawing.Point(164, 168);
            this.tbxSunOff.MinuteIncrement = 5;
            this.tbxSunOff.Size = new System.Drawing.Size(68, 20);
            this.tbxSunOff.Time = new ReflectionIT.Time(22, 30);
            this.tbxSunOff.TimeChanged += new System.EventHandler(this.tbxSunOff_TimeChanged);

            this.tbxSunOn.BackColor = System.Drawing.SystemColors.Window;
            this.tbxSunOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxSunOn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxSunOn.Location = new System.Drawing.Point(88, 168);
            this.tbxSunOn.MinuteIncrement = 5;
            this.tbxSunOn.Size = new System.Drawing.Size(68, 20);
            this.tbxSunOn.Time = new ReflectionIT.Time(7, 30);
            this.tbxSunOn.TimeChanged += new System.EventHandler(this.tbxSunOn_TimeChanged);			

            this.tbxSatOff.BackColor = System.Drawing.SystemColors.Window;
            this.tbxSatOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxSatOff.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxSatOff.Location = new System.Drawing.Point(164, 144);
            this.tbxSatOff.MinuteIncrement = 5;
            this.tbxSatOff.Size = new System.Drawing.Size(68, 20);
            this.tbxSatOff.Time = new ReflectionIT.Time(22, 30);
            this.tbxSatOff.TimeChanged += new System.EventHandler(this.tbxSatOff_TimeChanged);
            // 
            // tbxSatOn
            // 
            this.tbxSatOn.BackColor = System.Drawing.SystemColors.Window;
            this.tbxSatOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxSatOn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxSatOn.Location = new System.Drawing.Point(88, 144);
            this.tbxSatOn.MinuteIncrement = 5;
            this.tbxSatOn.Size = new System.Drawing.Size(68, 20);
            this.tbxSatOn.Time = new ReflectionIT.Time(7, 30);
            this.tbxSatOn.TimeChanged += new System.EventHandler(this.tbxSatOn_TimeChanged);
            // 
            // tbxFriOff
            // 
            this.tbxFriOff.BackColor = System.Drawing.SystemColors.Window;
            this.tbxFriOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxFriOff.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxFriOff.Location = new System.Drawing.Point(164, 120);
            this.tbxFriOff.MinuteIncrement = 5;
            this.tbxFriOff.Size = new System.Drawing.Size(68, 20);
            this.tbxFriOff.Time = new ReflectionIT.Time(22, 30);
            this.tbxFriOff.TimeChanged += new System.EventHandler(this.tbxFriOff_TimeChanged);
            // 
            // tbxFriOn
            // 
            this.tbxFriOn.BackColor = System.Drawing.SystemColors.Window;
            this.tbxFriOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxFriOn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxFriOn.Location = new System.Drawing.Point(88, 120);
            this.tbxFriOn.MinuteIncrement = 5;
            this.tbxFriOn.Size = new System.Drawing.Size(68, 20);
            this.tbxFriOn.Time = new ReflectionIT.Time(7, 30);
            this.tbxFriOn.TimeChanged += new System.EventHandler(this.tbxFriOn_TimeChanged);
            // 
            // tbxThuOff
            // 
            this.tbxThuOff.BackColor = System.Drawing.SystemColors.Window;
            this.tbxThuOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxThuOff.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxThuOff.Location = new System.Drawing.Point(164, 96);
            this.tbxThuOff.MinuteIncrement = 5;
            this.tbxThuOff.Size = new System.Drawing.Size(68, 20);
            this.tbxThuOff.Time = new ReflectionIT.Time(22, 30);
            this.tbxThuOff.TimeChanged += new System.EventHandler(this.tbxThuOff_TimeChanged);
            // 
            // tbxThuOn
            // 
            this.tbxThuOn.BackColor = System.Drawing.SystemColors.Window;
            this.tbxThuOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxThuOn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxThuOn.Location = new System.Drawing.Point(88, 96);
            this.tbxThuOn.MinuteIncrement = 5;
            this.tbxThuOn.Size = new System.Drawing.Size(68, 20);
            this.tbxThuOn.Time = new ReflectionIT.Time(7, 30);
            this.tbxThuOn.TimeChanged += new System.EventHandler(this.tbxThuOn_TimeChanged);
            // 
            // tbxWedOff
            // 
            this.tbxWedOff.BackColor = System.Drawing.SystemColors.Window;
            this.tbxWedOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxWedOff.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxWedOff.Location = new System.Drawing.Point(164, 72);
            this.tbxWedOff.MinuteIncrement = 5;
            this.tbxWedOff.Size = new System.Drawing.Size(68, 20);
            this.tbxWedOff.Time = new ReflectionIT.Time(22, 30);
            this.tbxWedOff.TimeChanged += new System.EventHandler(this.tbxWedOff_TimeChanged);
            // 
            // tbxWedOn
            // 
            this.tbxWedOn.BackColor = System.Drawing.SystemColors.Window;
            this.tbxWedOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxWedOn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxWedOn.Location = new System.Drawing.Point(88, 72);
            this.tbxWedOn.MinuteIncrement = 5;
            this.tbxWedOn.Size = new System.Drawing.Size(68, 20);
            this.tbxWedOn.Time = new ReflectionIT.Time(7, 30);
            this.tbxWedOn.TimeChanged += new System.EventHandler(this.tbxWedOn_TimeChanged);
            // 
            // tbxTueOff
            // 
            this.tbxTueOff.BackColor = System.Drawing.SystemColors.Window;
            this.tbxTueOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxTueOff.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxTueOff.Location = new System.Drawing.Point(164, 48);
            this.tbxTueOff.MinuteIncrement = 5;
            this.tbxTueOff.Size = new System.Drawing.Size(68, 20);
            this.tbxTueOff.Time = new ReflectionIT.Time(22, 30);
            this.tbxTueOff.TimeChanged += new System.EventHandler(this.tbxTueOff_TimeChanged);
            // 
            // tbxTueOn
            // 
            this.tbxTueOn.BackColor = System.Drawing.SystemColors.Window;
            this.tbxTueOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxTueOn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tbxTueOn.Location = new System.Drawing.Point(88, 48);
            this.tbxTueOn.MinuteIncrement = 5;
            this.tbxTueOn.Size = new System.Drawing.Size(68, 20);
            this.tbxTueOn.Time = new ReflectionIT.Time(7, 30);
            this.tbxTueOn.TimeChanged += new System.EventHandler(this.tbxTueOn_TimeChanged);
            // 
            // tbxMonOff
            // 
            this.tbxMonOff.BackColor = System.Drawing.SystemColors.Window;
            this.tbxMonOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxMonOff.Location = new System.Drawing.Point(164, 24);
            this.tbxMonOff.MinuteIncrement = 5;
            this.tbxMonOff.Size = new System.Drawing.Size(68, 20);
            this.tbxMonOff.Time = new ReflectionIT.Time(22, 30);
            this.tbxMonOff.TimeChanged += new System.EventHandler(this.tbxMonOff_TimeChanged);
            // 
            // tbxMonOn
            // 
            this.tbxMonOn.BackColor = System.Drawing.SystemColors.Window;
            this.tbxMonOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.tbxMonOn.Location = new System.Drawing.Point(88, 24);
            this.tbxMonOn.MinuteIncrement = 5;
            this.tbxMonOn.Size = new System.Drawing.Size(68, 20);
            this.tbxMonOn.Time = new ReflectionIT.Time(7, 30);
            this.tbxMonOn.TimeChanged += new System.EventHandler(this.tbxMonOn_TimeChanged);			
            // 
            // chkUseMonForAllDays
            // 
            this.chkUseMonForAllDays.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkUseMonForAllDays.Location = new System.Drawing.Point(8, 200);
            this.chkUseMonForAllDays.Size = new System.Drawing.Size(144, 16);
            this.chkUseMonForAllDays.Text = "Use Monday for all days";
            this.chkUseMonForAllDays.CheckedChanged += new System.EventHandler(this.chkUseMonForAllDays_CheckStateChanged);
            // 
            // chkSun
            // 
            this.chkSun.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkSun.Location = new System.Drawing.Point(8, 168);
            this.chkSun.Size = new System.Drawing.Size(80, 16);
            this.chkSun.Text = "Sunday";
            this.chkSun.CheckedChanged += new System.EventHandler(this.chkSun_CheckStateChanged);
            // 
            // chkSat
            // 
            this.chkSat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkSat.Location = new System.Drawing.Point(8, 144);
            this.chkSat.Size = new System.Drawing.Size(80, 16);
            this.chkSat.Text = "Saturday";
            this.chkSat.CheckedChanged += new System.EventHandler(this.chkSat_CheckStateChanged);
            // 
            // chkFri
            // 
            this.chkFri.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkFri.Location = new System.Drawing.Point(8, 120);
            this.chkFri.Size = new System.Drawing.Size(80, 16);
            this.chkFri.Text = "Friday";
            this.chkFri.CheckedChanged += new System.EventHandler(this.chkFri_CheckStateChanged);
            // 
            // chkThu
            // 
            this.chkThu.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkThu.Location = new System.Drawing.Point(8, 96);
            this.chkThu.Size = new System.Drawing.Size(80, 16);
            this.chkThu.Text = "Thursday";
            this.chkThu.CheckedChanged += new System.EventHandler(this.chkThu_CheckStateChanged);
            // 
            // chkWed
            // 
            this.chkWed.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkWed.Location = new System.Drawing.Point(8, 72);
            this.chkWed.Size = new System.Drawing.Size(80, 16);
            this.chkWed.Text = "Wednesday";
            this.chkWed.CheckedChanged += new System.EventHandler(this.chkWed_CheckStateChanged);
            // 
            // chkTue
            // 
            this.chkTue.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkTue.Location = new System.Drawing.Point(8, 48);
            this.chkTue.Size = new System.Drawing.Size(80, 16);
            this.chkTue.Text = "Tuesday";
            this.chkTue.CheckedChanged += new System.EventHandler(this.chkTue_CheckStateChanged);
            // 
            // lblPhoneOff
            // 
            this.lblPhoneOff.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblPhoneOff.Location = new System.Drawing.Point(164, 8);
            this.lblPhoneOff.Size = new System.Drawing.Size(60, 16);
            this.lblPhoneOff.Text = "Phone Off:";
            // 
            // lblPhoneOn
            // 
            this.lblPhoneOn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblPhoneOn.Location = new System.Drawing.Point(88, 8);
            this.lblPhoneOn.Size = new System.Drawing.Size(60, 16);
            this.lblPhoneOn.Text = "Phone On:";
            // 
            // chkMon
            // 
            this.chkMon.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.chkMon.Location = new System.Drawing.Point(8, 24);
            this.chkMon.Size = new System.Drawing.Size(80, 16);
            this.chkMon.Text = "Monday";
            this.chkMon.CheckedChanged += new System.EventHandler(this.chkMon_CheckStateChanged);
            // 
            // btnDefault
            // 
            this.btnDefault.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnDefault.Location = new System.Drawing.Point(166, 196);
            this.btnDefault.Size = new System.Drawing.Size(64, 24);
            this.btnDefault.Text = "Default";
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(482, 270);
            this.Controls.Add(this.tbxSunOff);
            this.Controls.Add(this.tbxSunOn);
            this.Controls.Add(this.tbxSatOff);
            this.Controls.Add(this.tbxSatOn);
            this.Controls.Add(this.tbxFriOff);
            this.Controls.Add(this.tbxFriOn);
            this.Controls.Add(this.tbxThuOff);
            this.Controls.Add(this.tbxThuOn);
            this.Controls.Add(this.tbxWedOff);
            this.Controls.Add(this.tbxWedOn);
            this.Controls.Add(this.tbxTueOff);
            this.Controls.Add(this.tbxTueOn);
            this.Controls.Add(this.tbxMonOff);
            this.Controls.Add(this.tbxMonOn);
            this.Controls.Add(this.chkUseMonForAllDays);
            this.Controls.Add(this.chkSun);
            this.Controls.Add(this.chkSat);
            this.Controls.Add(this.chkFri);
            this.Controls.Add(this.chkThu);
            this.Controls.Add(this.chkWed);
            this.Controls.Add(this.chkTue);
            this.Controls.Add(this.lblPhoneOff);
            this.Controls.Add(this.lblPhoneOn);
            this.Controls.Add(this.chkMon);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.lblRegistered);
            this.Controls.Add(this.lblDays);
            this.Controls.Add(this.lblTrialTimeRemaining);
            this.Controls.Add(this.lblThisSoftwareIs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Text = "mPhoneSchedule";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Activated += new System.EventHandler(this.frmMain_Activated);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] stArgArray)
		{
            // Defaults to empty, so the form never receives null when there are no arguments; only
            // the first argument is kept.
            String	stArg = "";

            if (stArgArray.Length > 0) {
                stArg = stArgArray[0];
            }

			// Runs the message loop until the main form closes, which the Exit menu item triggers.
			Application.Run(new frmMain(stArg));
		}

        /// <summary>
        /// The steps run in a set order. The executable path must be known before MySetWakeUp runs,
        /// the line must be open before any phone handler runs, and the schedule must be in the
        /// controls before MySetWakeUp reads them.
        /// </summary>
        private void frmMain_Load(object sender, System.EventArgs e)
        {
              // CodeBase gives the path of the running assembly. CeRunAppAtTime takes the
              // application name alone and passes its own argument to the relaunched process.
              stAppPath = Assembly.GetExecutingAssembly().GetName().CodeBase;

            // Initialize has to come before NumDevices and GetDevCaps, which list the devices of
            // this session.
            tapi = new Tapi();
            tapi.Initialize();

            // Scans every TAPI device. When several are named "Cellular Line", each one opens a
            // line and line keeps the last one found.
            for (int iLine = 0; iLine < tapi.NumDevices; iLine++)
            {
                LINEDEVCAPS  devCaps;
                // Fills devCaps for device index iLine; only LineName is looked at.
                tapi.GetDevCaps(iLine, out devCaps);
                // Exact, case-sensitive name match; a device with any other name is skipped.
                if (devCaps.LineName =="Cellular Line")
                {
                    LINEMEDIAMODE mediaModes = LINEMEDIAMODE.INTERACTIVEVOICE | 
                        LINEMEDIAMODE.DATAMODEM;
                    // Opened for voice and data-modem media with both monitor and owner
                    // privileges. Its hLine is what the phone handlers pass to
                    // lineGetEquipmentState, lineSetEquipmentState and lineRegister.
                    line = tapi.CreateLine(iLine, mediaModes, 
                        LINECALLPRIVILEGE.MONITOR |
                        LINECALLPRIVILEGE.OWNER);
                }
            }
            //--------------------------------


              this.Visible = false;
              // With the form hidden, this tray icon is the only way back to it.
              myNotifyIcon.Add();



              //---------------------Load Schedule Values from Registry------------------//

                    MyLoadScheduleRegistry();

                //--------------------------------------------------------------------//

                    MySetWakeUp();
        }

        /// <summary>
        /// Shows the hidden form and brings its window to the front.
        /// </summary>
        private void myNotifyIcon_Click(object sender, System.EventArgs e)
        {
            // Looks the window up by caption before Visible is set.
            IntPtr hwnd = FindWindow(null, "mPhoneSchedule");

            this.Visible = true;                        
            SetForegroundWindow(hwnd);
        }

        /// <summary>
        /// Runs on every activation, so the registration and trial check repeats each time the form
        /// comes to the front. The label text, "Registered" or "Unregistered", decides which path
        /// follows. A registered state found once stays for the session unless a later check sets
        /// the text back.
        /// </summary>
        private void frmMain_Activated(object sender, System.EventArgs e)
        {
            // Stays empty when the HKCR key cannot be opened. An unregistered run then goes to the
            // branch that stores today's date.
            string stInstalledDate = "";


            uint inHwnd = myRegistry.OpenKey("HKCR", stRegKey);
            if (inHwnd != 0)
            {
                 stInstalledDate = myRegistry.ReadString(inHwnd, "Date");
            }
            else
            {
                // Creates the key so that the first-run branch below can open it again and write
                // the date.
                myRegistry.CreateKey("HKCR", stRegKey);
                stDate = "";
            }
            // Called with the handle whether or not the open succeeded.
            myRegistry.CloseKey(inHwnd);


            uint inAppKey = myRegistry.OpenKey("HKLM", stAppKey);
            if (inAppKey != 0)
            {
                stRegistration = myRegistry.ReadString(inAppKey, "Registration");
                myRegistry.CloseKey(inAppKey);
            }
            else
            {
                // The Timer is stopped here. The registered branch below can still start it again
                // from a stRegistration value kept from an earlier activation.
                this.Timer.Enabled = false;
            }


            // An empty registration skips the check, leaving the label text from the previous
            // activation or the designer default "Unregistered".
            if (stRegistration != "")
            {
            try{
                string stPassword = myRegistration.UnHash(stRegistration);
                // Compares the first myApp.Length characters (nine for "mPhoneSch") of both
                // strings, ignoring case. A decoded value such as "MPHONESCH-1234" passes; a
                // shorter or different value fails.
                if (String.Compare(myApp, 0, stPassword, 0, myApp.Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    // A valid registration hides all four trial labels. Setting the text to
                    // "Registered" is what keeps the trial branch below from running.
                    lblThisSoftwareIs.Visible = false;
                    lblRegistered.Visible = false;
                    lblTrialTimeRemaining.Visible = false;
                    lblDays.Visible = false;
                    lblRegistered.Text = "Registered";

                    // A valid registration enables manual switching and the Timer, whatever the
                    // install date.
                    this.mnuToolsPhoneOn.Enabled = true;
                    this.mnuToolsPhoneOff.Enabled = true;
                    if (Timer.Enabled == false)
                    {
                        this.Timer.Enabled = true;
                    }

                }
                else
                {
                    // A decoded value without the prefix counts as unregistered.
                    lblRegistered.Text = "Unregistered";
                }
                }
                catch
                {
                    // Any exception thrown while decoding or comparing also counts as
                    // unregistered.
                    lblRegistered.Text = "Unregistered";
                }
            }

            // Trial path: shows the trial labels, then either counts down from the stored date or
            // stores today as the start.
            if (lblRegistered.Text == "Unregistered")
            {
                lblThisSoftwareIs.Visible = true;
                lblRegistered.Visible = true;
                lblTrialTimeRemaining.Visible = true;
                lblDays.Visible = true;

                   if (stInstalledDate != "")
                    {
                        string stDecodedInstalledDate = myRegistration.UnHash(stInstalledDate);
                        // The decoded text is parsed with the current culture, the same one
                        // ToShortDateString used when the date was stored. A value that does not
                        // parse throws out of this handler.
                        DateTime dtInstalled = Convert.ToDateTime(stDecodedInstalledDate);
                        // Converts today to its short date string and back, so both dates are
                        // plain midnights and the difference counts whole days.
                        DateTime dtToday = Convert.ToDateTime(DateTime.Today.ToShortDateString());
                        TimeSpan tsDifference = dtToday.Subtract(dtInstalled);

                        // The trial ends once more than 15 whole days have passed. Installed on
                        // the 1st, the 16th gives 15 days and still runs, showing "0 days"; the
                        // 17th gives 16 and disables the phone menu items and the Timer.
                        if (tsDifference.Days > 15)
                        {
                            lblDays.Text = "0 days";
                            this.mnuToolsPhoneOn.Enabled = false;
                            this.mnuToolsPhoneOff.Enabled = false;
                            this.Timer.Enabled = false;
                        }
                        else
                        {
                            // Shows the days left and enables manual switching and the Timer; 3
                            // days after installation the label reads "12 days".
                            lblDays.Text = Convert.ToString(15 - tsDifference.Days) + " days";
                            this.mnuToolsPhoneOn.Enabled = true;
                            this.mnuToolsPhoneOff.Enabled = true;
                            if (Timer.Enabled == false)
                            {
                                this.Timer.Enabled = true;
                            }
                        }
                    }
                    else
                    {
                        // First unregistered activation: today's short date is encoded with Hash
                        // and stored under Date. This branch does not enable the phone menu items
                        // or the Timer; that happens on a later activation, once the date is
                        // found.
                        string stToday = DateTime.Today.ToShortDateString();
                        stInstalledDate = myRegistration.Hash(stToday);
                        // Reopens the key created above. If it still cannot be opened, nothing is
                        // written and the next activation comes back to this branch.
                        inHwnd = myRegistry.OpenKey("HKCR", stRegKey);
                        if (inHwnd != 0)
                        {
                            myRegistry.WriteString(inHwnd, "Date", "REG_SZ", stInstalledDate);
                            myRegistry.CloseKey(inHwnd);
                        }
                    }
            }
        }
        
        /// <summary>
        /// Removes the tray icon and shuts down TAPI before closing. Closing the main form ends the
        /// message loop started in Main.
        /// </summary>
        private void mnuToolsExit_Click(object sender, System.EventArgs e)
        {
            myNotifyIcon.Remove();
            tapi.Shutdown();
            this.Close();
        }

        /// <summary>
        /// Each click opens a new options form without waiting for it to close.
        /// </summary>
        private void mnuToolsOptions_Click(object sender, System.EventArgs e)
        {
            Form optionsForm = new frmOptions();
            optionsForm.Show();
        }

        /// <summary>
        /// Each click opens a new registration form. Activated reads the Registration value again
        /// on the next activation, so any change made in the meantime takes effect then.
        /// </summary>
        private void mnuToolsRegistration_Click(object sender, System.EventArgs e)
        {
            Form registrationForm = new frmRegistration();
            registrationForm.Show();
        }

        /// <summary>
        /// Each click opens a new About form.
        /// </summary>
        private void mnuHelpAbout_Click(object sender, System.EventArgs e)
        {
            Form aboutForm = new frmAbout();
            aboutForm.Show();
        }


        /// <summary>
        /// Registers the next launch time with CeRunAppAtTime, using today's and tomorrow's on and
        /// off times. It reads the time boxes of both days whether or not their check boxes are
        /// ticked, and compares all times as minutes since midnight.
        /// </summary>
        private void MySetWakeUp()
        {
                          // DayOfWeek converts to 0 for Sunday through 6 for Saturday, which the
                          // switch cases below follow.
                          uint inDayOfWeek = Convert.ToUInt16(System.DateTime.Now.DayOfWeek);

                          // Pair 1 is today's on time and pair 2 today's off time, both taken from
                          // today's boxes.
                          int wHour1 = 0 ;
                          int wMinute1 = 0;
                          int wHour2 = 0;
                          int wMinute2 = 0;

                          // Pairs 3 and 4 are the next day's on and off times.
                          int wHour3 = 0;
                          int wMinute3 = 0;
                          int wHour4 = 0;
                          int wMinute4 = 0;

                          switch (inDayOfWeek)
                          {
                            case 0:   //Sunday
                              wHour1 = tbxSunOn.Time.Hours;
                              wMinute1 = tbxSunOn.Time.Minutes;
                              wHour2 = tbxSunOff.Time.Hours;
                              wMinute2 = tbxSunOff.Time.Minutes;
                              wHour3 = tbxMonOn.Time.Hours;
                              wMinute3 = tbxMonOn.Time.Minutes;
                              wHour4 = tbxMonOff.Time.Hours;
                              wMinute4 = tbxMonOff.Time.Minutes;
                              break;	
                            case 1:	//Monday
                              wHour1 = tbxMonOn.Time.Hours;
                              wMinute1 = tbxMonOn.Time.Minutes;
                              wHour2 = tbxMonOff.Time.Hours;
                              wMinute2 = tbxMonOff.Time.Minutes;
                              wHour3 = tbxTueOn.Time.Hours;
                              wMinute3 = tbxTueOn.Time.Minutes;
                              wHour4 = tbxTueOff.Time.Hours;
                              wMinute4 = tbxTueOff.Time.Minutes;
                              break;	
                            case 2:	//Tuesday
                              wHour1 = tbxTueOn.Time.Hours;
                              wMinute1 = tbxTueOn.Time.Minutes;
                              wHour2 = tbxTueOff.Time.Hours;
                              wMinute2 = tbxTueOff.Time.Minutes;
                              wHour3 = tbxWedOn.Time.Hours;
                              wMinute3 = tbxWedOn.Time.Minutes;
                              wHour4 = tbxWedOff.Time.Hours;
                              wMinute4 = tbxWedOff.Time.Minutes;
                              break;	
                            case 3:	//Wednesday
                              wHour1 = tbxWedOn.Time.Hours;
                              wMinute1 = tbxWedOn.Time.Minutes;
                              wHour2 = tbxWedOff.Time.Hours;
                              wMinute2 = tbxWedOff.Time.Minutes;
                              wHour3 = tbxThuOn.Time.Hours;
                              wMinute3 = tbxThuOn.Time.Minutes;
                              wHour4 = tbxThuOff.Time.Hours;
                              wMinute4 = tbxThuOff.Time.Minutes;
                              break;	
                            case 4:	//Thursday
                              wHour1 = tbxThuOn.Time.Hours;
                              wMinute1 = tbxThuOn.Time.Minutes;
                              wHour2 = tbxThuOff.Time.Hours;
                              wMinute2 = tbxThuOff.Time.Minutes;
                              wHour3 = tbxFriOn.Time.Hours;
                              wMinute3 = tbxFriOn.Time.Minutes;
                              wHour4 = tbxFriOff.Time.Hours;
                              wMinute4 = tbxFriOff.Time.Minutes;
                              break;
                           case 5:	//	Friday
                              wHour1 = tbxFriOn.Time.Hours;
                              wMinute1 = tbxFriOn.Time.Minutes;
                              wHour2 = tbxFriOff.Time.Hours;
                              wMinute2 = tbxFriOff.Time.Minutes;
                              wHour3 = tbxSatOn.Time.Hours;
                              wMinute3 = tbxSatOn.Time.Minutes;
                              wHour4 = tbxSatOff.Time.Hours;
                              wMinute4 = tbxSatOff.Time.Minutes;
                              break;	
                           // On Saturday, the next day's pair wraps round to Sunday's boxes.
                           case 6:	//Saturday
                              wHour1 = tbxSatOn.Time.Hours;
                              wMinute1 = tbxSatOn.Time.Minutes;
                              wHour2 = tbxSatOff.Time.Hours;
                              wMinute2 = tbxSatOff.Time.Minutes;
                              wHour3 = tbxSunOn.Time.Hours;
                              wMinute3 = tbxSunOn.Time.Minutes;
                              wHour4 = tbxSunOff.Time.Hours;
                              wMinute4 = tbxSunOff.Time.Minutes;
                              break;	
                           }

                              // Today at the on time; 07:30 gives today's date with wHour 7 and
                              // wMinute 30.
                              SystemTime stTime = new SystemTime(); 
                              stTime.wYear = Convert.ToUInt16(System.DateTime.Now.Year);
                              stTime.wMonth = Convert.ToUInt16(System.DateTime.Now.Month);
                              stTime.wDayOfWeek = Convert.ToUInt16(System.DateTime.Now.DayOfWeek);
                              stTime.wDay = Convert.ToUInt16(System.DateTime.Now.Day);
                              stTime.wHour = Convert.ToUInt16(wHour1);
                              stTime.wMinute = Convert.ToUInt16(wMinute1);
                              stTime.wSecond = 0;
                              stTime.wMilliseconds = 0;

                              // Minutes since midnight: 07:30 gives 7 * 60 + 30 = 450.
                              int wTotalMin = ( wHour1 * 60) + wMinute1;

                              //Time 2 is set
                              SystemTime stTimeOff = new SystemTime(); 
                              // Today at the off time, built the same way as the on time.
                              stTimeOff.wYear = Convert.ToUInt16(System.DateTime.Now.Year);
                              stTimeOff.wMonth = Convert.ToUInt16(System.DateTime.Now.Month);
                              stTimeOff.wDayOfWeek = Convert.ToUInt16(System.DateTime.Now.DayOfWeek);
                              stTimeOff.wDay = Convert.ToUInt16(System.DateTime.Now.Day);
                              stTimeOff.wHour = Convert.ToUInt16(wHour2);
                              stTimeOff.wMinute = Convert.ToUInt16(wMinute2);
                              stTimeOff.wSecond = 0;
                              stTimeOff.wMilliseconds = 0;

                              // AddDays handles month and year rollover, so on 31 December
                              // tomorrow's fields carry 1 January of the next year.
                              DateTime tomorrow  = System.DateTime.Now.AddDays(1);
                              
                              // 22:30 gives 22 * 60 + 30 = 1350.
                              int wTotalMin2 = ( wHour2 * 60) + wMinute2;

                              // Tomorrow at its on time.
                              SystemTime stTime2 = new SystemTime();
                              stTime2.wYear = Convert.ToUInt16(tomorrow.Year);
                              stTime2.wMonth = Convert.ToUInt16(tomorrow.Month);
                              stTime2.wDayOfWeek = Convert.ToUInt16(tomorrow.DayOfWeek);
                              stTime2.wDay = Convert.ToUInt16(tomorrow.Day);
                              stTime2.wHour = Convert.ToUInt16(wHour3);
                              stTime2.wMinute = Convert.ToUInt16(wMinute3);
                              stTime2.wSecond = 0;
                              stTime2.wMilliseconds = 0;

                              int wTotalMin3 = ( wHour3 * 60) + wMinute3;

                              //Off Time
                              SystemTime stTimeOff2 = new SystemTime(); 
                              // Tomorrow at its off time.
                              stTimeOff2.wYear = Convert.ToUInt16(tomorrow.Year);
                              stTimeOff2.wMonth = Convert.ToUInt16(tomorrow.Month);
                              stTimeOff2.wDayOfWeek = Convert.ToUInt16(tomorrow.DayOfWeek);
                              stTimeOff2.wDay = Convert.ToUInt16(tomorrow.Day);
                              stTimeOff2.wHour = Convert.ToUInt16(wHour4);
                              stTimeOff2.wMinute = Convert.ToUInt16(wMinute4);
                              stTimeOff2.wSecond = 0;
                              stTimeOff2.wMilliseconds = 0;

                              int wTotalMin4 = (wHour4 * 60) + wMinute4;

                              // Current time on the same minutes-since-midnight scale. At most one
                              // of the six tests below can hold. None holds when the time is past
                              // both of today's times and tomorrow's on and off are equal, or
                              // before both of today's times and those two are equal.
                              int inCurrentTime = (System.DateTime.Now.Hour * 60) + System.DateTime.Now.Minute;
                            
                              //After 2nd Off Time RUn
                              if (inCurrentTime >= wTotalMin && inCurrentTime >= wTotalMin2 && wTotalMin3 < wTotalMin4)
                              {
                                    // Past both of today's times, and tomorrow's on comes before
                                    // its off: wake at tomorrow's on time. With 07:30 and 22:30 on
                                    // both days, 23:00 (1380) picks tomorrow 07:30.
                                    CeRunAppAtTime(stAppPath , ref stTime2);
                              }

                              //After 2nd Off Time RUN
                              if (inCurrentTime >= wTotalMin && inCurrentTime >= wTotalMin2 && wTotalMin3 > wTotalMin4)
                              {
                                    // Past both of today's times, and tomorrow's off comes before
                                    // its on, as in an overnight schedule of on 22:00 and off
                                    // 06:00: wake at tomorrow's off time.
                                    CeRunAppAtTime(stAppPath , ref stTimeOff2);
                              }

                              //After 1st On Time RUN
                              if (inCurrentTime >= wTotalMin && inCurrentTime < wTotalMin2)
                              {
                                    // Between today's on and off: wake at today's off time. At
                                    // 12:00 (720), with 450 and 1350, this picks 22:30 today.
                                    CeRunAppAtTime(stAppPath , ref stTimeOff);
                              }

                              //After 1st Off Time RUN
                              if (inCurrentTime < wTotalMin && inCurrentTime >= wTotalMin2)
                              {
                                    // Past today's off but not yet at its on: wake at today's on
                                    // time. At 12:00 (720), with on 22:00 (1320) and off 06:00
                                    // (360), this picks 22:00 today.
                                    CeRunAppAtTime(stAppPath , ref stTime);
                              }

                              //Before BOTH RUN ALL
                              if (inCurrentTime < wTotalMin && inCurrentTime < wTotalMin2 && wTotalMin < wTotalMin2)
                              {
                                    // Before both, with on earlier than off: wake at today's on
                                    // time. At 06:00 (360), with 450 and 1350, this picks 07:30.
                                    CeRunAppAtTime(stAppPath , ref stTime);
                              }

                              //Before BOTH REVERSE
                              if (inCurrentTime < wTotalMin && inCurrentTime < wTotalMin2 && wTotalMin> wTotalMin2)
                              {
                                    // Before both, with off earlier than on: wake at today's off
                                    // time. At 03:00 (180), with on 1320 and off 360, this picks
                                    // 06:00.
                                    CeRunAppAtTime(stAppPath , ref stTimeOff);
                              }
        }

        /// <summary>
        /// Writes one day's checked state, on time and off time, plus the UseMonForAll flag. stDay
        /// must be one of the three-letter names in the switch; any other value writes only
        /// UseMonForAll.
        /// </summary>
        private void MyUpdateScheduleRegistry(string stDay)
        {
            //-------------------------------------------------------------------
            uint inResult;
            string stHostKey = "HKLM";

            string stSetting = "";

            inResult = myRegistry.OpenKey(stHostKey, stAppKey);
            if (inResult != 0)
            {
                switch(stDay)
                {	
                case "Mon":	//Monday
                    // The checked state becomes 0 or 1 and then the character with that code, so
                    // the string holds a control character, not a digit. It is written with type
                    // REG_DWORD, and MyLoadScheduleRegistry reads it back with ReadDWord.
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkMon.Checked)));
                    myRegistry.WriteString(inResult, "MonSch", "REG_DWORD", stSetting);
                    // MyLoadScheduleRegistry parses this text by position: hours from the first
                    // two characters and minutes from the two starting at index 3. The stored form
                    // must therefore be two-digit hours and minutes with one separator between
                    // them, as in "07:30".
                    stSetting = tbxMonOn.Time.ToString();
                    myRegistry.WriteString(inResult, "MonSchOn", "REG_SZ", stSetting);
                    stSetting = tbxMonOff.Time.ToString();
                    myRegistry.WriteString(inResult, "MonSchOff", "REG_SZ", stSetting);
                    break;	
                case "Tue":	//Tuesday
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkTue.Checked)));
                    myRegistry.WriteString(inResult, "TueSch", "REG_DWORD", stSetting);
                    stSetting = tbxTueOn.Time.ToString();
                    myRegistry.WriteString(inResult, "TueSchOn", "REG_SZ", stSetting);
                    stSetting = tbxTueOff.Time.ToString();
                    myRegistry.WriteString(inResult, "TueSchOff", "REG_SZ", stSetting);
                    break;	
                case "Wed":	//Wednesday
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkWed.Checked)));
                    myRegistry.WriteString(inResult, "WedSch", "REG_DWORD", stSetting);
                    stSetting = tbxWedOn.Time.ToString();
                    myRegistry.WriteString(inResult, "WedSchOn", "REG_SZ", stSetting);
                    stSetting = tbxWedOff.Time.ToString();
                    myRegistry.WriteString(inResult, "WedSchOff", "REG_SZ", stSetting);
                    break;	
                case "Thu":	//Thursday
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkThu.Checked)));
                    myRegistry.WriteString(inResult, "ThuSch", "REG_DWORD", stSetting);
                    stSetting = tbxThuOn.Time.ToString();
                    myRegistry.WriteString(inResult, "ThuSchOn", "REG_SZ", stSetting);
                    stSetting = tbxThuOff.Time.ToString();
                    myRegistry.WriteString(inResult, "ThuSchOff", "REG_SZ", stSetting);
                    break;
                case "Fri":	//	Friday
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkFri.Checked)));
                    myRegistry.WriteString(inResult, "FriSch", "REG_DWORD", stSetting);
                    stSetting = tbxFriOn.Time.ToString();
                    myRegistry.WriteString(inResult, "FriSchOn", "REG_SZ", stSetting);
                    stSetting = tbxFriOff.Time.ToString();
                    myRegistry.WriteString(inResult, "FriSchOff", "REG_SZ", stSetting);
                    break;	
                case "Sat":	//Saturday
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkSat.Checked)));
                    myRegistry.WriteString(inResult, "SatSch", "REG_DWORD", stSetting);
                    stSetting = tbxSatOn.Time.ToString();
                    myRegistry.WriteString(inResult, "SatSchOn", "REG_SZ", stSetting);
                    stSetting = tbxSatOff.Time.ToString();
                    myRegistry.WriteString(inResult, "SatSchOff", "REG_SZ", stSetting);
                    break;
                case "Sun":	//Sunday
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkSun.Checked)));
                    myRegistry.WriteString(inResult, "SunSch", "REG_DWORD", stSetting);
                    stSetting = tbxSunOn.Time.ToString();
                    myRegistry.WriteString(inResult, "SunSchOn", "REG_SZ", stSetting);
                    stSetting = tbxSunOff.Time.ToString();
                    myRegistry.WriteString(inResult, "SunSchOff", "REG_SZ", stSetting);
                    break;
                }
                
                // Written whatever day was passed in.
                stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkUseMonForAllDays.Checked)));
                myRegistry.WriteString(inResult, "UseMonForAll", "REG_DWORD", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                // Nothing is written when the key is missing; every handler that writes to this
                // key shows the same message.
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Copies the stored schedule into the controls and sets each day's time boxes to editable
        /// or greyed. Assigning Checked raises CheckedChanged whenever the value changes, so the
        /// day handlers run during loading, each writing its state back and calling MySetWakeUp.
        /// </summary>
        private void MyLoadScheduleRegistry()
        {
            //--------------------------------------------
            uint inResult;
            string stHostKey = "HKLM";
            string stSetting = "";
            int inSetting = 0;

            inResult = myRegistry.OpenKey(stHostKey, stAppKey);
            if (inResult != 0)
            {
             
                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "UseMonForAll");
                // UseMonForAll is applied before the days, so the later enable-or-grey decisions
                // for Tuesday to Sunday see the final flag. When it changes, its handler runs at
                // once and copies Monday's checked state, not yet loaded, to the other days before
                // their own values are read.
                if (Convert.ToBoolean(inSetting) != chkUseMonForAllDays.Checked)
                {
                    chkUseMonForAllDays.Checked = Convert.ToBoolean(inSetting);
                }

                // Reused for each parsed time; the first value is replaced before it is used.
                Time tbxTime = new Time();

                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "MonSch");
                // Any nonzero DWORD means checked.
                chkMon.Checked = Convert.ToBoolean(inSetting);

                stSetting = myRegistry.ReadString(inResult, "MonSchOn");
                // Parses by position: "22:30" gives Substring(0,2) "22" and Substring(3,2) "30",
                // so Time(22, 30). Text shorter than five characters makes Substring throw, and
                // non-digits make Convert.ToInt16 throw. Neither is caught here, so loading stops
                // at that value.
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxMonOn.Time = tbxTime;

                stSetting = myRegistry.ReadString(inResult, "MonSchOff");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxMonOff.Time = tbxTime;

                // Monday's boxes depend only on its own check box, since Monday is the source day
                // when UseMonForAll is set.
                if (chkMon.Checked == true)
                {
                    tbxMonOn.Enabled = true;
                    tbxMonOff.Enabled = true;
                    // Window colour marks an editable box and ScrollBar colour a disabled one, the
                    // same convention the check box handlers use.
                    tbxMonOn.BackColor = SystemColors.Window;
                    tbxMonOff.BackColor = SystemColors.Window;
                }
                else
                {
                    tbxMonOn.Enabled = false;
                    tbxMonOff.Enabled = false;
                    tbxMonOn.BackColor = SystemColors.ScrollBar;
                    tbxMonOff.BackColor = SystemColors.ScrollBar;		
                }

                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "TueSch");
                chkTue.Checked = Convert.ToBoolean(inSetting);

                stSetting = myRegistry.ReadString(inResult, "TueSchOn");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxTueOn.Time = tbxTime;

                stSetting = myRegistry.ReadString(inResult, "TueSchOff");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxTueOff.Time = tbxTime;

                // The other days are editable only when they are checked and not driven by Monday.
                if (chkTue.Checked == true)
                {
                    if (chkUseMonForAllDays.Checked == false)
                    {
                        tbxTueOn.Enabled = true;
                        tbxTueOff.Enabled = true;
                        tbxTueOn.BackColor = SystemColors.Window;
                        tbxTueOff.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        tbxTueOn.Enabled = false;
                        tbxTueOff.Enabled = false;
                        tbxTueOn.BackColor = SystemColors.ScrollBar;
                        tbxTueOff.BackColor = SystemColors.ScrollBar;		
                    }
                }
                else
                {
                    tbxTueOn.Enabled = false;
                    tbxTueOff.Enabled = false;
                    tbxTueOn.BackColor = SystemColors.ScrollBar;
                    tbxTueOff.BackColor = SystemColors.ScrollBar;		
                }
                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "WedSch");
                // Wednesday follows the same pattern as Tuesday: checked state, then on and off
                // times, then enable or grey the boxes.
                chkWed.Checked = Convert.ToBoolean(inSetting );

                stSetting = myRegistry.ReadString(inResult, "WedSchOn");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxWedOn.Time = tbxTime;

                stSetting = myRegistry.ReadString(inResult, "WedSchOff");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxWedOff.Time = tbxTime;

                if (chkWed.Checked == true)
                {
                    if (chkUseMonForAllDays.Checked == false)
                    {
                        tbxWedOn.Enabled = true;
                        tbxWedOff.Enabled = true;
                        tbxWedOn.BackColor = SystemColors.Window;
                        tbxWedOff.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        tbxWedOn.Enabled = false;
                        tbxWedOff.Enabled = false;
                        tbxWedOn.BackColor = SystemColors.ScrollBar;
                        tbxWedOff.BackColor = SystemColors.ScrollBar;		
                    }
                }
                else
                {
                    tbxWedOn.Enabled = false;
                    tbxWedOff.Enabled = false;
                    tbxWedOn.BackColor = SystemColors.ScrollBar;
                    tbxWedOff.BackColor = SystemColors.ScrollBar;		
                }

                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "ThuSch");
                chkThu.Checked = Convert.ToBoolean(inSetting);

                stSetting = myRegistry.ReadString(inResult, "ThuSchOn");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxThuOn.Time = tbxTime;

                stSetting = myRegistry.ReadString(inResult, "ThuSchOff");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxThuOff.Time = tbxTime;

                if (chkThu.Checked == true)
                {
                    if (chkUseMonForAllDays.Checked == false)
                    {
                        tbxThuOn.Enabled = true;
                        tbxThuOff.Enabled = true;
                        tbxThuOn.BackColor = SystemColors.Window;
                        tbxThuOff.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        tbxThuOn.Enabled = false;
                        tbxThuOff.Enabled = false;
                        tbxThuOn.BackColor = SystemColors.ScrollBar;
                        tbxThuOff.BackColor = SystemColors.ScrollBar;		
                    }
                }
                else
                {
                    tbxThuOn.Enabled = false;
                    tbxThuOff.Enabled = false;
                    tbxThuOn.BackColor = SystemColors.ScrollBar;
                    tbxThuOff.BackColor = SystemColors.ScrollBar;		
                }

                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "FriSch");
                chkFri.Checked = Convert.ToBoolean(inSetting );

                stSetting = myRegistry.ReadString(inResult, "FriSchOn");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxFriOn.Time = tbxTime;

                stSetting = myRegistry.ReadString(inResult, "FriSchOff");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxFriOff.Time = tbxTime;

                if (chkFri.Checked == true)
                {
                    if (chkUseMonForAllDays.Checked == false)
                    {
                        tbxFriOn.Enabled = true;
                        tbxFriOff.Enabled = true;
                        tbxFriOn.BackColor = SystemColors.Window;
                        tbxFriOff.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        tbxFriOn.Enabled = false;
                        tbxFriOff.Enabled = false;
                        tbxFriOn.BackColor = SystemColors.ScrollBar;
                        tbxFriOff.BackColor = SystemColors.ScrollBar;		
                    }
                }
                else
                {
                    tbxFriOn.Enabled = false;
                    tbxFriOff.Enabled = false;
                    tbxFriOn.BackColor = SystemColors.ScrollBar;
                    tbxFriOff.BackColor = SystemColors.ScrollBar;		
                }

                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "SatSch");
                chkSat.Checked = Convert.ToBoolean(inSetting);

                stSetting = myRegistry.ReadString(inResult, "SatSchOn");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxSatOn.Time = tbxTime;

                stSetting = myRegistry.ReadString(inResult, "SatSchOff");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxSatOff.Time = tbxTime;

                if (chkSat.Checked == true)
                {
                    if (chkUseMonForAllDays.Checked == false)
                    {
                        tbxSatOn.Enabled = true;
                        tbxSatOff.Enabled = true;
                        tbxSatOn.BackColor = SystemColors.Window;
                        tbxSatOff.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        tbxSatOn.Enabled = false;
                        tbxSatOff.Enabled = false;
                        tbxSatOn.BackColor = SystemColors.ScrollBar;
                        tbxSatOff.BackColor = SystemColors.ScrollBar;		
                    }
                }
                else
                {
                    tbxSatOn.Enabled = false;
                    tbxSatOff.Enabled = false;
                    tbxSatOn.BackColor = SystemColors.ScrollBar;
                    tbxSatOff.BackColor = SystemColors.ScrollBar;		
                }

                //-------------------------------------------
                inSetting = myRegistry.ReadDWord(inResult, "SunSch");
                chkSun.Checked = Convert.ToBoolean(inSetting);

                stSetting = myRegistry.ReadString(inResult, "SunSchOn");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxSunOn.Time = tbxTime;
                
                stSetting = myRegistry.ReadString(inResult, "SunSchOff");
                tbxTime = new Time(Convert.ToInt16(stSetting.Substring(0,2)),Convert.ToInt16(stSetting.Substring(3,2)));
                tbxSunOff.Time = tbxTime;

                if (chkSun.Checked == true)
                {
                    if (chkUseMonForAllDays.Checked == false)
                    {
                        tbxSunOn.Enabled = true;
                        tbxSunOff.Enabled = true;
                        tbxSunOn.BackColor = SystemColors.Window;
                        tbxSunOff.BackColor = SystemColors.Window;
                    }
                    else
                    {
                        tbxSunOn.Enabled = false;
                        tbxSunOff.Enabled = false;
                        tbxSunOn.BackColor = SystemColors.ScrollBar;
                        tbxSunOff.BackColor = SystemColors.ScrollBar;		
                    }
                }
                else
                {
                    tbxSunOn.Enabled = false;
                    tbxSunOff.Enabled = false;
                    tbxSunOn.BackColor = SystemColors.ScrollBar;
                    tbxSunOff.BackColor = SystemColors.ScrollBar;		
                }

                // Reached only when all seven days have parsed; a time that fails to parse leaves
                // the method before this close.
                myRegistry.CloseKey(inResult);
            }
            else
            {
                // When the key is missing, the controls keep their designer defaults: all days
                // unchecked, with 07:30 and 22:30.
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Switches the Monday-for-all mode. Turning it on copies Monday's checked state and times
        /// to every other day and locks their controls. Turning it off unchecks Tuesday to Sunday
        /// and unlocks their check boxes; their time boxes stay disabled until each day is checked
        /// again.
        /// </summary>
        private void chkUseMonForAllDays_CheckStateChanged(object sender, System.EventArgs e)
        {

            if (chkUseMonForAllDays.Checked == true)
            {
                // Each assignment that changes a day's checked state runs that day's handler,
                // which writes the state to the registry and calls MySetWakeUp.
                chkTue.Checked = chkMon.Checked;
                chkWed.Checked = chkMon.Checked;
                chkThu.Checked = chkMon.Checked;
                chkFri.Checked = chkMon.Checked;
                chkSat.Checked = chkMon.Checked;
                chkSun.Checked = chkMon.Checked;

                chkTue.Enabled = false;
                chkWed.Enabled = false;
                chkThu.Enabled = false;
                chkFri.Enabled = false;
                chkSat.Enabled = false;
                chkSun.Enabled = false;

                tbxTueOn.Enabled = false;
                tbxWedOn.Enabled = false;
                tbxThuOn.Enabled = false;
                tbxFriOn.Enabled = false;
                tbxSatOn.Enabled = false;
                tbxSunOn.Enabled = false;

                tbxTueOff.Enabled = false;
                tbxWedOff.Enabled = false;
                tbxThuOff.Enabled = false;
                tbxFriOff.Enabled = false;
                tbxSatOff.Enabled = false;
                tbxSunOff.Enabled = false;

                tbxTueOn.BackColor = SystemColors.ScrollBar;
                tbxWedOn.BackColor = SystemColors.ScrollBar;
                tbxThuOn.BackColor = SystemColors.ScrollBar;
                tbxFriOn.BackColor = SystemColors.ScrollBar;
                tbxSatOn.BackColor = SystemColors.ScrollBar;
                tbxSunOn.BackColor = SystemColors.ScrollBar;

                tbxTueOff.BackColor = SystemColors.ScrollBar;
                tbxWedOff.BackColor = SystemColors.ScrollBar;
                tbxThuOff.BackColor = SystemColors.ScrollBar;
                tbxFriOff.BackColor = SystemColors.ScrollBar;
                tbxSatOff.BackColor = SystemColors.ScrollBar;
                tbxSunOff.BackColor = SystemColors.ScrollBar;

                // Copies Monday's on time into the other days; these copies are what MySetWakeUp
                // and the Timer read for those days.
                tbxTueOn.Time = tbxMonOn.Time;
                tbxWedOn.Time = tbxMonOn.Time;
                tbxThuOn.Time = tbxMonOn.Time;
                tbxFriOn.Time = tbxMonOn.Time;
                tbxSatOn.Time = tbxMonOn.Time;
                tbxSunOn.Time = tbxMonOn.Time;

                tbxTueOff.Time = tbxMonOff.Time;
                tbxWedOff.Time = tbxMonOff.Time;
                tbxThuOff.Time = tbxMonOff.Time;
                tbxFriOff.Time = tbxMonOff.Time;
                tbxSatOff.Time = tbxMonOff.Time;
                tbxSunOff.Time = tbxMonOff.Time;

            }
            else
            {
                // The other days keep the times copied from Monday; only their checked states are
                // reset.
                chkTue.Checked = false;
                chkWed.Checked = false;
                chkThu.Checked = false;
                chkFri.Checked = false;
                chkSat.Checked = false;
                chkSun.Checked = false;

                chkTue.Enabled = true;
                chkWed.Enabled = true;
                chkThu.Enabled = true;
                chkFri.Enabled = true;
                chkSat.Enabled = true;
                chkSun.Enabled = true;

            }
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", frmMain.stAppKey);
            if (inResult != 0)
            {
                // Stored as a one-character string with code 0 or 1 and type REG_DWORD, as in
                // MyUpdateScheduleRegistry.
                stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkUseMonForAllDays.Checked)));
                myRegistry.WriteString(inResult, "UseMonForAll", "REG_DWORD", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            // Registers the wake-up again, since the times of the other days may just have
            // changed.
            MySetWakeUp();
        }

        /// <summary>
        /// Once confirmed, restores the default schedule: Monday-for-all mode on, and every day
        /// checked with 07:30 to 22:30. The wake-up is registered again whether or not the reset
        /// was confirmed.
        /// </summary>
        private void btnDefault_Click(object sender, System.EventArgs e)
        {

            string stMessage = "Reset Schedule to Default Values?";
            string stCaption = "mPhoneSchedule";
            // Yes is the default button.
            DialogResult objResult = MessageBox.Show(stMessage, stCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

            if (objResult == DialogResult.Yes)
            {

                //Monday
                chkUseMonForAllDays.Checked = true;
                // Monday-for-all is set first, so Monday's check handler, run by this assignment,
                // already copies the state to the other days.
                chkMon.Checked = true;

                // Same values as the designer defaults for every time box.
                Time tmp = new Time(7,30);
                tbxMonOn.Time = tmp;
                tmp = new Time(22,30);
                tbxMonOff.Time = tmp;

                // Checks every day explicitly, whatever the copying handlers have already done.
                chkTue.Checked = true;
                chkWed.Checked = true;
                chkThu.Checked = true;
                chkFri.Checked = true;
                chkSat.Checked = true;
                chkSun.Checked = true;

                chkTue.Enabled = false;
                chkWed.Enabled = false;
                chkThu.Enabled = false;
                chkFri.Enabled = false;
                chkSat.Enabled = false;
                chkSun.Enabled = false;

                tbxTueOn.Enabled = false;
                tbxWedOn.Enabled = false;
                tbxThuOn.Enabled = false;
                tbxFriOn.Enabled = false;
                tbxSatOn.Enabled = false;
                tbxSunOn.Enabled = false;

                tbxTueOff.Enabled = false;
                tbxWedOff.Enabled = false;
                tbxThuOff.Enabled = false;
                tbxFriOff.Enabled = false;
                tbxSatOff.Enabled = false;
                tbxSunOff.Enabled = false;

                tbxTueOn.BackColor = SystemColors.ScrollBar;
                tbxWedOn.BackColor = SystemColors.ScrollBar;
                tbxThuOn.BackColor = SystemColors.ScrollBar;
                tbxFriOn.BackColor = SystemColors.ScrollBar;
                tbxSatOn.BackColor = SystemColors.ScrollBar;
                tbxSunOn.BackColor = SystemColors.ScrollBar;

                tbxTueOff.BackColor = SystemColors.ScrollBar;
                tbxWedOff.BackColor = SystemColors.ScrollBar;
                tbxThuOff.BackColor = SystemColors.ScrollBar;
                tbxFriOff.BackColor = SystemColors.ScrollBar;
                tbxSatOff.BackColor = SystemColors.ScrollBar;
                tbxSunOff.BackColor = SystemColors.ScrollBar;

                tbxTueOn.Time = tbxMonOn.Time;
                tbxWedOn.Time = tbxMonOn.Time;
                tbxThuOn.Time = tbxMonOn.Time;
                tbxFriOn.Time = tbxMonOn.Time;
                tbxSatOn.Time = tbxMonOn.Time;
                tbxSunOn.Time = tbxMonOn.Time;

                tbxTueOff.Time = tbxMonOff.Time;
                tbxWedOff.Time = tbxMonOff.Time;
                tbxThuOff.Time  = tbxMonOff.Time;
                tbxFriOff.Time = tbxMonOff.Time;
                tbxSatOff.Time = tbxMonOff.Time;
                tbxSunOff.Time = tbxMonOff.Time;

            }
            MySetWakeUp();

        }

        /// <summary>
        /// Every tick, compares the current hour and minute with today's on and off times and, if
        /// today's box is checked, calls the matching phone handler. The match is by minute, so
        /// about twelve ticks fall within it. The phone handlers check the radio state first, so
        /// later ticks in that minute only register the wake-up again.
        /// </summary>
        private void Timer_Tick(object sender, System.EventArgs e)
        {
            // 0 is Sunday, as in MySetWakeUp.
            uint inDayOfWeek = Convert.ToUInt16(DateTime.Now.DayOfWeek);

            int wHour1 = 0;
            int wMinute1 = 0;
            int wHour2 = 0;
            int wMinute2 = 0;
            bool bChecked = false;


            // Seconds are ignored; only the hour and minute are compared.
            int inHour = DateTime.Now.Hour;
            int inMinute = DateTime.Now.Minute;

            switch (inDayOfWeek)
            {
                case 0:		//Sunday
                    bChecked = chkSun.Checked;
                    wHour1 = tbxSunOn.Time.Hours;
                    wMinute1 = tbxSunOn.Time.Minutes;
                    wHour2 = tbxSunOff.Time.Hours;
                    wMinute2 = tbxSunOff.Time.Minutes;
                    break;	
                case 1:	//Monday
                    bChecked = chkMon.Checked;
                    wHour1 = tbxMonOn.Time.Hours;
                    wMinute1 = tbxMonOn.Time.Minutes;
                    wHour2 = tbxMonOff.Time.Hours;
                    wMinute2 = tbxMonOff.Time.Minutes;
                    break;	
                case 2:	//Tuesday
                    bChecked = chkTue.Checked;
                    wHour1 = tbxTueOn.Time.Hours;
                    wMinute1 = tbxTueOn.Time.Minutes;
                    wHour2 = tbxTueOff.Time.Hours;
                    wMinute2 = tbxTueOff.Time.Minutes;
                    break;	
                case 3:	//Wednesday
                    bChecked = chkWed.Checked;
                    wHour1 = tbxWedOn.Time.Hours;
                    wMinute1 = tbxWedOn.Time.Minutes;
                    wHour2 = tbxWedOff.Time.Hours;
                    wMinute2 = tbxWedOff.Time.Minutes;
                    break;	
                case 4:	//Thursday
                    bChecked = chkThu.Checked;
                    wHour1 = tbxThuOn.Time.Hours;
                    wMinute1 = tbxThuOn.Time.Minutes;
                    wHour2 = tbxThuOff.Time.Hours;
                    wMinute2 = tbxThuOff.Time.Minutes;
                    break;	
                case 5:	//Friday
                    bChecked = chkFri.Checked;
                    wHour1 = tbxFriOn.Time.Hours;
                    wMinute1 = tbxFriOn.Time.Minutes;
                    wHour2 = tbxFriOff.Time.Hours;
                    wMinute2 = tbxFriOff.Time.Minutes;
                    break;	
                case 6:	//Saturday
                    bChecked = chkSat.Checked;
                    wHour1 = tbxSatOn.Time.Hours;
                    wMinute1 = tbxSatOn.Time.Minutes;
                    wHour2 = tbxSatOff.Time.Hours;
                    wMinute2 = tbxSatOff.Time.Minutes;
                    break;	
            }

            // Unchecked days are skipped here, although MySetWakeUp still uses their times.
            if (bChecked == true)
            {
                // The two tests run separately, so equal on and off times call phone-on and then
                // phone-off in the same tick.
                if (wHour1 == inHour && wMinute1 == inMinute)
                {
                    // Sender and arguments are null; the handler uses neither.
                    this.mnuToolsPhoneOn_Click(null, null);
                }
                if (wHour2 == inHour && wMinute2 == inMinute)
                {
                    this.mnuToolsPhoneOff_Click(null, null);
                }
            
            }
                // Runs on every tick, whether or not today is checked.
                MySetWakeUp();
        }

        /// <summary>
        /// Makes Monday's time boxes editable or greyed, copies its checked state to the other days
        /// when Monday-for-all is on, stores MonSch and registers the wake-up again.
        /// </summary>
        private void chkMon_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (this.chkMon.Checked == true)
            {
                tbxMonOn.Enabled = true;
                tbxMonOff.Enabled = true;
                tbxMonOn.BackColor = SystemColors.Window;
                tbxMonOff.BackColor = SystemColors.Window;
            }
            else
            {
                //--------------------------
                tbxMonOn.Enabled = false;
                tbxMonOff.Enabled = false;
                tbxMonOn.BackColor = SystemColors.ScrollBar;
                tbxMonOff.BackColor = SystemColors.ScrollBar;		
                //---------------------------
            }


                //-------------------------
            if (chkUseMonForAllDays.Checked == true)
            {
                    // Each day whose state changes runs its own handler. That handler greys the
                    // day's boxes, because Monday-for-all is on, and writes the day's own value.
                    chkTue.Checked = chkMon.Checked;
                    chkWed.Checked = chkMon.Checked;
                    chkThu.Checked = chkMon.Checked;
                    chkFri.Checked = chkMon.Checked;
                    chkSat.Checked = chkMon.Checked;
                    chkSun.Checked = chkMon.Checked;
            }

                  //-------------------------------------------------------------------
                uint inResult;

                string stSetting = "";

                inResult = myRegistry.OpenKey("HKLM", stAppKey);
                if (inResult != 0)
                {
                    // Code 0 or 1 in a one-character string, written as REG_DWORD.
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkMon.Checked)));
                    myRegistry.WriteString(inResult, "MonSch", "REG_DWORD", stSetting);

                    myRegistry.CloseKey(inResult);
                }
                else
                {
                    MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                MySetWakeUp();
        }

        /// <summary>
        /// Tuesday's check handler, also run when Monday's state is copied or when loading sets it.
        /// The boxes are editable only when Tuesday is checked and Monday-for-all is off; the
        /// handler stores TueSch and registers the wake-up again.
        /// </summary>
        private void chkTue_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (this.chkTue.Checked == true)
            {
                //--------------------------
                if (chkUseMonForAllDays.Checked == false)
                {
                    tbxTueOn.Enabled = true;
                    tbxTueOff.Enabled = true;
                    tbxTueOn.BackColor = SystemColors.Window;
                    tbxTueOff.BackColor = SystemColors.Window;		
                }
                else
                {
                    // In Monday-for-all mode the boxes stay locked even when checked, because
                    // their times come from Monday.
                    tbxTueOn.Enabled = false;
                    tbxTueOff.Enabled = false;
                    tbxTueOn.BackColor = SystemColors.ScrollBar;
                    tbxTueOff.BackColor = SystemColors.ScrollBar;		
                }
            }
            else
            {
                //--------------------------
                tbxTueOn.Enabled = false;
                tbxTueOff.Enabled = false;
                tbxTueOn.BackColor = SystemColors.ScrollBar;
                tbxTueOff.BackColor = SystemColors.ScrollBar;		
                //---------------------------
            }


                //-------------------------------------------------------------------
                uint inResult;

                string stSetting = "";

                inResult = myRegistry.OpenKey("HKLM", stAppKey);
                if (inResult != 0)
                {
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkTue.Checked)));
                    myRegistry.WriteString(inResult, "TueSch", "REG_DWORD", stSetting);

                    myRegistry.CloseKey(inResult);
                }
                else
                {
                    MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                MySetWakeUp();
        }

        /// <summary>
        /// Same rules as Tuesday, for Wednesday; the state is stored as WedSch.
        /// </summary>
        private void chkWed_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (this.chkWed.Checked == true)
            {
                //--------------------------
                if (chkUseMonForAllDays.Checked == false)
                {
                    tbxWedOn.Enabled = true;
                    tbxWedOff.Enabled = true;
                    tbxWedOn.BackColor = SystemColors.Window;
                    tbxWedOff.BackColor = SystemColors.Window;		
                }
                else
                {
                    tbxWedOn.Enabled = false;
                    tbxWedOff.Enabled = false;
                    tbxWedOn.BackColor = SystemColors.ScrollBar;
                    tbxWedOff.BackColor = SystemColors.ScrollBar;		
                }
            }
            else
            {
                //--------------------------
                tbxWedOn.Enabled = false;
                tbxWedOff.Enabled = false;
                tbxWedOn.BackColor = SystemColors.ScrollBar;
                tbxWedOff.BackColor = SystemColors.ScrollBar;		
                //---------------------------
            }


                //-------------------------------------------------------------------
                uint inResult;

                string stSetting = "";

                inResult = myRegistry.OpenKey("HKLM", stAppKey);
                if (inResult != 0)
                {
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(chkWed.Checked)));
                    // The value name must match the one MyLoadScheduleRegistry reads for
                    // Wednesday.
                    myRegistry.WriteString(inResult, "WedSch", "REG_DWORD", stSetting );

                    myRegistry.CloseKey(inResult);
                }
                else
                {
                    MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                MySetWakeUp();
        }

        /// <summary>
        /// Same rules as Tuesday, for Thursday; the state is stored as ThuSch.
        /// </summary>
        private void chkThu_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (this.chkThu.Checked == true)
            {
                //--------------------------
                if (chkUseMonForAllDays.Checked == false)
                {
                    tbxThuOn.Enabled = true;
                    tbxThuOff.Enabled = true;
                    tbxThuOn.BackColor = SystemColors.Window;
                    tbxThuOff.BackColor = SystemColors.Window;		
                }
                else
                {
                    tbxThuOn.Enabled = false;
                    tbxThuOff.Enabled = false;
                    tbxThuOn.BackColor = SystemColors.ScrollBar;
                    tbxThuOff.BackColor = SystemColors.ScrollBar;		
                }
            }
            else
            {
                //--------------------------
                tbxThuOn.Enabled = false;
                tbxThuOff.Enabled = false;
                tbxThuOn.BackColor = SystemColors.ScrollBar;
                tbxThuOff.BackColor = SystemColors.ScrollBar;		
                //---------------------------
            }


                //-------------------------------------------------------------------
                uint inResult;

                string stSetting = "";

                inResult = myRegistry.OpenKey("HKLM", stAppKey);
                if (inResult != 0)
                {
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(this.chkThu.Checked)));
                    myRegistry.WriteString(inResult, "ThuSch", "REG_DWORD", stSetting);

                    myRegistry.CloseKey(inResult);
                }
                else
                {
                    MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                MySetWakeUp();

        }

        /// <summary>
        /// Same rules for Friday, stored as FriSch. If the app key is missing, the message appears
        /// but the boxes still change and the wake-up is still registered again.
        /// </summary>
        private void chkFri_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (this.chkFri.Checked == true)
            {
                //--------------------------
                if (chkUseMonForAllDays.Checked == false)
                {
                    tbxFriOn.Enabled = true;
                    tbxFriOff.Enabled = true;
                    tbxFriOn.BackColor = SystemColors.Window;
                    tbxFriOff.BackColor = SystemColors.Window;		
                }
                else
                {
                    tbxFriOn.Enabled = false;
                    tbxFriOff.Enabled = false;
                    tbxFriOn.BackColor = SystemColors.ScrollBar;
                    tbxFriOff.BackColor = SystemColors.ScrollBar;		
                }
            }
            else
            {
                //--------------------------
                tbxFriOn.Enabled = false;
                tbxFriOff.Enabled = false;
                tbxFriOn.BackColor = SystemColors.ScrollBar;
                tbxFriOff.BackColor = SystemColors.ScrollBar;		
                //---------------------------
            }


                //-------------------------------------------------------------------
                uint inResult;

                string stSetting = "";

                inResult = myRegistry.OpenKey("HKLM", stAppKey);
                if (inResult != 0)
                {
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(this.chkFri.Checked)));
                    myRegistry.WriteString(inResult, "FriSch", "REG_DWORD", stSetting);

                    myRegistry.CloseKey(inResult);
                    
                }
                    else
                    {
                        MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                MySetWakeUp();

        }

        /// <summary>
        /// Same rules for Saturday; the state is stored as SatSch.
        /// </summary>
        private void chkSat_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (this.chkSat.Checked == true)
            {
                //--------------------------
                if (chkUseMonForAllDays.Checked == false)
                {
                    tbxSatOn.Enabled = true;
                    tbxSatOff.Enabled = true;
                    tbxSatOn.BackColor = SystemColors.Window;
                    tbxSatOff.BackColor = SystemColors.Window;		
                }
                else
                {
                    tbxSatOn.Enabled = false;
                    tbxSatOff.Enabled = false;
                    tbxSatOn.BackColor = SystemColors.ScrollBar;
                    tbxSatOff.BackColor = SystemColors.ScrollBar;		
                }
            }
            else
            {
                //--------------------------
                tbxSatOn.Enabled = false;
                tbxSatOff.Enabled = false;
                tbxSatOn.BackColor = SystemColors.ScrollBar;
                tbxSatOff.BackColor = SystemColors.ScrollBar;		
                //---------------------------
            }


                //-------------------------------------------------------------------
                uint inResult;

                string stSetting = "";

                inResult = myRegistry.OpenKey("HKLM", stAppKey);
                if (inResult != 0)
                {
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(this.chkSat.Checked)));
                    myRegistry.WriteString(inResult, "SatSch", "REG_DWORD", stSetting);

                    myRegistry.CloseKey(inResult);
                }
                else
                {
                    MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                MySetWakeUp();

        }

        /// <summary>
        /// Same rules for Sunday, stored as SunSch. When today is Saturday, MySetWakeUp also reads
        /// Sunday's times as tomorrow's.
        /// </summary>
        private void chkSun_CheckStateChanged(object sender, System.EventArgs e)
        {
            if (this.chkSun.Checked == true)
            {
                //--------------------------
                if (chkUseMonForAllDays.Checked == false)
                {
                    tbxSunOn.Enabled = true;
                    tbxSunOff.Enabled = true;
                    tbxSunOn.BackColor = SystemColors.Window;
                    tbxSunOff.BackColor = SystemColors.Window;		
                }
                else
                {
                    tbxSunOn.Enabled = false;
                    tbxSunOff.Enabled = false;
                    tbxSunOn.BackColor = SystemColors.ScrollBar;
                    tbxSunOff.BackColor = SystemColors.ScrollBar;		
                }
            }
            else
            {
                //--------------------------
                tbxSunOn.Enabled = false;
                tbxSunOff.Enabled = false;
                tbxSunOn.BackColor = SystemColors.ScrollBar;
                tbxSunOff.BackColor = SystemColors.ScrollBar;		
                //---------------------------
            }


                //-------------------------------------------------------------------
                uint inResult;

                string stSetting = "";

                inResult = myRegistry.OpenKey("HKLM", stAppKey);
                if (inResult != 0)
                {
                    stSetting = Convert.ToString(Convert.ToChar(Convert.ToInt32(this.chkSun.Checked)));
                    myRegistry.WriteString(inResult, "SunSch", "REG_DWORD", stSetting);

                    myRegistry.CloseKey(inResult);
                }
                else
                {
                    MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                MySetWakeUp();

        }

        /// <summary>
        /// Stores Monday's on time and, in Monday-for-all mode, first copies it to every other day.
        /// </summary>
        private void tbxMonOn_TimeChanged(object sender, System.EventArgs e)
        {
            if (chkUseMonForAllDays.Checked == true)
            {
                // These assignments change only the other days' controls; this handler itself
                // stores MonSchOn alone.
                tbxTueOn.Time = tbxMonOn.Time;
                tbxWedOn.Time = tbxMonOn.Time;
                tbxThuOn.Time = tbxMonOn.Time;
                tbxFriOn.Time = tbxMonOn.Time;
                tbxSatOn.Time = tbxMonOn.Time;
                tbxSunOn.Time = tbxMonOn.Time;
            }

            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                // Stored as the Time's text, which MyLoadScheduleRegistry parses by position.
                stSetting = tbxMonOn.Time.ToString();
                myRegistry.WriteString(inResult, "MonSchOn", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            // Registers again, since today's or tomorrow's on time may now be Monday's.
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Monday's off time and, in Monday-for-all mode, first copies it to every other
        /// day.
        /// </summary>
        private void tbxMonOff_TimeChanged(object sender, System.EventArgs e)
        {
            if (chkUseMonForAllDays.Checked == true)
            {
                // The same copying as for the on time, applied to the off boxes.
                tbxTueOff.Time = tbxMonOff.Time;
                tbxWedOff.Time = tbxMonOff.Time;
                tbxThuOff.Time = tbxMonOff.Time;
                tbxFriOff.Time = tbxMonOff.Time;
                tbxSatOff.Time = tbxMonOff.Time;
                tbxSunOff.Time = tbxMonOff.Time;
            }

            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                // Only MonSchOff is written here, even when the other days' boxes were just
                // changed.
                stSetting = tbxMonOff.Time.ToString();
                myRegistry.WriteString(inResult, "MonSchOff", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Tuesday's on time. MySetWakeUp reads it as tomorrow's on time on Monday and as
        /// today's on time on Tuesday.
        /// </summary>
        private void tbxTueOn_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxTueOn.Time.ToString();
                myRegistry.WriteString(inResult, "TueSchOn", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Tuesday's off time, which MySetWakeUp reads as tomorrow's off time on Monday and
        /// today's off time on Tuesday.
        /// </summary>
        private void tbxTueOff_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxTueOff.Time.ToString();
                myRegistry.WriteString(inResult, "TueSchOff", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Wednesday's on time, read by MySetWakeUp on Tuesday as tomorrow's and on
        /// Wednesday as today's.
        /// </summary>
        private void tbxWedOn_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxWedOn.Time.ToString();
                myRegistry.WriteString(inResult, "WedSchOn", "REG_SZ", stSetting );

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Wednesday's off time, read on Tuesday as tomorrow's and on Wednesday as today's.
        /// </summary>
        private void tbxWedOff_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxWedOff.Time.ToString();
                myRegistry.WriteString(inResult, "WedSchOff", "REG_SZ", stSetting );

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Thursday's on time, read on Wednesday as tomorrow's and on Thursday as today's.
        /// </summary>
        private void tbxThuOn_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxThuOn.Time.ToString();
                myRegistry.WriteString(inResult, "ThuSchOn", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Thursday's off time, read on Wednesday as tomorrow's and on Thursday as today's.
        /// </summary>
        private void tbxThuOff_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxThuOff.Time.ToString();
                myRegistry.WriteString(inResult, "ThuSchOff", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
                MySetWakeUp();
        }

        /// <summary>
        /// Stores Friday's on time, read on Thursday as tomorrow's and on Friday as today's.
        /// </summary>
        private void tbxFriOn_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxFriOn.Time.ToString();
                myRegistry.WriteString(inResult, "FriSchOn", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Friday's off time, read on Thursday as tomorrow's and on Friday as today's.
        /// </summary>
        private void tbxFriOff_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxFriOff.Time.ToString();
                myRegistry.WriteString(inResult, "FriSchOff", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Saturday's on time, read on Friday as tomorrow's and on Saturday as today's.
        /// </summary>
        private void tbxSatOn_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxSatOn.Time.ToString();
                myRegistry.WriteString(inResult, "SatSchOn", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Saturday's off time, read on Friday as tomorrow's and on Saturday as today's.
        /// </summary>
        private void tbxSatOff_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxSatOff.Time.ToString();
                myRegistry.WriteString(inResult, "SatSchOff", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Sunday's on time, read on Saturday as tomorrow's and on Sunday as today's.
        /// </summary>
        private void tbxSunOn_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxSunOn.Time.ToString();
                myRegistry.WriteString(inResult, "SunSchOn", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Stores Sunday's off time, read on Saturday as tomorrow's and on Sunday as today's.
        /// </summary>
        private void tbxSunOff_TimeChanged(object sender, System.EventArgs e)
        {
            //-------------------------------------------------------------------
            uint inResult;

            string stSetting = "";

            inResult = myRegistry.OpenKey("HKLM", stAppKey);
            if (inResult != 0)
            {
                stSetting = tbxSunOff.Time.ToString();
                myRegistry.WriteString(inResult, "SunSchOff", "REG_SZ", stSetting);

                myRegistry.CloseKey(inResult);
            }
            else
            {
                MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            MySetWakeUp();
        }

        /// <summary>
        /// Raises the radio to full power only when it is not already at full power. It then
        /// unlocks the SIM with the stored PIN if that is required, and asks the line to register
        /// on a network automatically. The wake-up is registered again either way.
        /// </summary>
        private void mnuToolsPhoneOn_Click(object sender, System.EventArgs e)
        {       
            OpenNETCF.Tapi.LINEEQUIPSTATE eqState;
            OpenNETCF.Tapi.LINERADIOSUPPORT supportLevel;

            // Reads the current radio state of the cellular line opened in Load.
            OpenNETCF.Tapi.NativeTapi.lineGetEquipmentState(line.hLine, out eqState, out supportLevel);

            // Any equipment state other than FULL counts as off and leads to the switch-on below.
            if (eqState != OpenNETCF.Tapi.LINEEQUIPSTATE.FULL)
            {

                // Read the stored SIM PIN
                uint inAppKey = myRegistry.OpenKey("HKLM", stAppKey);
                // The PIN and flag default to empty and 0, so a missing key skips the unlock but
                // the radio is still switched on.
                string stSimPin = "";
                int inUnlock = 0;
                if (inAppKey != 0)
                {
                    // Any nonzero value turns on the SIM unlock step below.
                    inUnlock = myRegistry.ReadDWord(inAppKey, "PINRequired");
                    string stSIM = myRegistry.ReadString(inAppKey, "PIN");
                    // Stored encoded, so it is decoded with UnHash and trimmed of surrounding
                    // whitespace before use.
                    stSimPin = myRegistration.UnHash(stSIM).Trim();
                    myRegistry.CloseKey(inAppKey);
                }
                else
                {
                    MessageBox.Show("Missing registry key. Please re-install software.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }



                //turn on phone
                OpenNETCF.Tapi.NativeTapi.lineSetEquipmentState(line.hLine, OpenNETCF.Tapi.LINEEQUIPSTATE.FULL);


                // The unlock step runs after the radio has been set to full power.
                if (Convert.ToBoolean(inUnlock) == true)
                { 
                    IntPtr hSim;
                    // SimInitialize returns zero on success. Any other value is reported, the
                    // unlock is skipped and SimDeinitialize is not reached.
                    IntPtr inSimResult = SimInitialize(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out hSim);
                    if (inSimResult != IntPtr.Zero)
                    {
                        // Shown only when the SIM session could not be opened; the radio has
                        // already been switched on by then.
                        MessageBox.Show("Could not initialize SIM.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        // Exceptions from the unlock call are swallowed so that SimDeinitialize
                        // always runs on the handle opened above; they count as a failed unlock.
                        inSimResult = new IntPtr(-1);
                        try
                        {
                            // stSimPin is sent as the password and an empty string as the new PIN.
                            inSimResult = SimUnlockPhone(hSim, stSimPin, "");
                        }
                        catch
                        {
                        }
                        SimDeinitialize(hSim);
                        if (inSimResult != IntPtr.Zero)
                        {
                            // Any nonzero result, including the -1 kept when the call threw, leads
                            // to this message.
                            MessageBox.Show("Could not unlock SIM. Please check the PIN in Options.", "mPhoneSchedule", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
  
                //bring the line back
                OpenNETCF.Tapi.NativeTapi.lineRegister(line.hLine, OpenNETCF.Tapi.LINEREGMODE.AUTOMATIC, "", OpenNETCF.Tapi.LINEOPFORMAT.NONE);

            }
                // Runs whether or not the radio needed switching. At exactly today's on time,
                // 07:30 (450) with off 22:30 (1350), MySetWakeUp picks today's off time.
                MySetWakeUp();
        }

        /// <summary>
        /// Drops the radio to minimum power only when it is at full power; any other state is left
        /// unchanged. The wake-up is registered again either way.
        /// </summary>
        private void mnuToolsPhoneOff_Click(object sender, System.EventArgs e)
        {
     
            OpenNETCF.Tapi.LINEEQUIPSTATE eqState;
            OpenNETCF.Tapi.LINERADIOSUPPORT supportLevel;

            // The same state query as phone-on, on the same line handle.
            OpenNETCF.Tapi.NativeTapi.lineGetEquipmentState(line.hLine, out eqState, out supportLevel);

            //Check it actually is on
            if (eqState == OpenNETCF.Tapi.LINEEQUIPSTATE.FULL)
            {
                // Minimum, not fully off. Phone-on treats any state other than full, this one
                // included, as off.
                OpenNETCF.Tapi.NativeTapi.lineSetEquipmentState(line.hLine, OpenNETCF.Tapi.LINEEQUIPSTATE.MINIMUM);
            }
                // At exactly today's off time, say 22:30 (1350) with on 07:30 (450), MySetWakeUp
                // finds the current time past both and registers tomorrow's on time.
                MySetWakeUp();
        }

    }
}
