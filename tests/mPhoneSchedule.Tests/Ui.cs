/*
 * Test helpers that drive the program's forms through a message loop pumped by hand, reading and
 * calling their private members by reflection and stepping the simulated telephony radio. The
 * static constructor points the registry at a fresh folder and moves local time near noon before
 * any test runs. Install resets the settings; Start then replaces the one main window that all
 * tests share. That shared window, the registry folder and the telephony state are why the
 * assembly turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using OpenNETCF.Tapi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mPhoneSchedule.Tests
{
    /// <summary>
    /// Runs the program's forms as the program does, on a registry folder of the tests' own that
    /// starts from the installed settings, at a local time near noon so that times a few hours
    /// either side of now fall on the same day. Message boxes are answered here.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// The settings key under HKLM that Install rebuilds and Setting reads.
        /// </summary>
        public const string stAppKey = @"Software\EvveRix.co.uk\mPhoneSch";
        /// <summary>
        /// The HKCR key holding the trial's start date; Install deletes it, so the next start
        /// begins a new trial.
        /// </summary>
        public const string stTrialKey = @"CLSID\{24E85D36-1A28-43b5-BBD9-D9B085F96C5A}\InprocServer32";

        static readonly string stHere = Path.GetDirectoryName(typeof(Ui).Assembly.Location);
        static frmMain myMain;

        static Ui()
        {
            // The folder is deleted on each test run, so no settings written by an earlier run
            // survive.
            string stRegistry = Path.Combine(stHere, "test-registry");
            if (Directory.Exists(stRegistry))
                Directory.Delete(stRegistry, true);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", stRegistry);
            // The offset brings local time to noon: at 15:00 UTC it is -3, giving "Etc/GMT+3",
            // which is UTC-3 because Etc names carry the reverse sign. At 05:00 UTC it is 7,
            // giving "Etc/GMT-7".
            int inOffset = 12 - DateTime.UtcNow.Hour;
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (inOffset > 0 ? "-" : "+") + Math.Abs(inOffset));
            // Without this, TimeZoneInfo could keep the zone it read before TZ was changed.
            TimeZoneInfo.ClearCachedData();
        }

        /// <summary>
        /// Puts back the installed settings and removes the trial's start date.
        /// </summary>
        public static void Install()
        {
            // The false argument means a key that does not exist yet throws nothing.
            Registry.LocalMachine.DeleteSubKeyTree(stAppKey, false);
            Registry.ClassesRoot.DeleteSubKeyTree(stTrialKey, false);
            // Each element of values.xml becomes one value: type "int" is stored as an integer,
            // any other type as its text.
            using (RegistryKey myKey = Registry.LocalMachine.CreateSubKey(stAppKey))
                foreach (XElement myValue in XDocument.Load(Path.Combine(stHere, "registry/LocalMachine/software/evverix.co.uk/mphonesch/values.xml")).Root.Elements())
                    myKey.SetValue((string)myValue.Attribute("name"), (string)myValue.Attribute("type") == "int" ? (object)(int)myValue : (string)myValue);
        }

        public static object Setting(string stName)
        {
            using (RegistryKey myKey = Registry.LocalMachine.OpenSubKey(stAppKey))
                return myKey.GetValue(stName);
        }

        /// <summary>
        /// Creates and shows the main window as Main does, and waits until it is activated. The
        /// window of the previous start is put away first, its timer stopped.
        /// </summary>
        public static frmMain Start()
        {
            if (myMain != null)
            {
                // Stopped first so that the old window's ticks cannot act during the next test.
                Get<System.Windows.Forms.Timer>(myMain, "Timer").Enabled = false;
                myMain.Dispose();
            }
            myMain = new frmMain("");
            bool bActivated = false;
            myMain.Activated += delegate { bActivated = true; };
            myMain.Show();
            // Show returns before activation; the loop pumps messages until Activated has fired.
            Pump(() => bActivated);
            return myMain;
        }

        /// <summary>
        /// Polls at most 10 seconds and returns without error on timeout, so callers check the
        /// state themselves.
        /// </summary>
        public static void Pump(Func<bool> done)
        {
            DateTime dtUntil = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < dtUntil)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Open<T>() where T : Form
        {
            T myForm = null;
            // First waits for a form of type T to be among the open forms, then waits for it to
            // become visible.
            Pump(() => (myForm = (T)Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is T)) != null);
            Pump(() => myForm.Visible);
            return myForm;
        }

        public static T Get<T>(object form, string stName)
        {
            return (T)form.GetType().GetField(stName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form);
        }

        public static void Call(object form, string stMethod)
        {
            // Invokes a private event handler with a null sender, as the handlers' two parameters
            // need.
            form.GetType().GetMethod(stMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        public static void Click(Form form, string stMenuItem)
        {
            Get<MenuItem>(form, stMenuItem).PerformClick();
        }

        /// <summary>
        /// Runs the action, answering the message box it shows; returns the box's text, or null
        /// when none was shown.
        /// </summary>
        public static string Answer(DialogResult answer, Action action)
        {
            string stShown = null;
            System.Windows.Forms.Timer myTimer = new System.Windows.Forms.Timer();
            myTimer.Interval = 50;
            // The tick runs inside the message box's modal loop; only the first box is recorded
            // and answered, and setting DialogResult closes it.
            myTimer.Tick += delegate
            {
                Form myBox = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (myBox != null && stShown == null)
                {
                    stShown = Get<string>(myBox, "msgbox_text");
                    myBox.DialogResult = answer;
                }
            };
            myTimer.Start();
            action();
            myTimer.Dispose();
            return stShown;
        }

        public static bool LineOpen(Line line)
        {
            LINEEQUIPSTATE eqState;
            LINERADIOSUPPORT supportLevel;
            // True only when the handle is open and belongs to the cellular line, since NativeTapi
            // returns 0 only then.
            return NativeTapi.lineGetEquipmentState(line.hLine, out eqState, out supportLevel) == 0;
        }

        public static LINEEQUIPSTATE Radio(frmMain main)
        {
            LINEEQUIPSTATE eqState;
            LINERADIOSUPPORT supportLevel;
            NativeTapi.lineGetEquipmentState(Get<Line>(main, "line").hLine, out eqState, out supportLevel);
            return eqState;
        }

        public static void SetRadio(frmMain main, LINEEQUIPSTATE eqState)
        {
            // The result code is ignored; a handle that is not an open cellular line leaves the
            // radio unchanged.
            NativeTapi.lineSetEquipmentState(Get<Line>(main, "line").hLine, eqState);
        }

        [DllImport("coredll")]
        static extern IntPtr CeRunAppAtTimeLastRequest();

        [DllImport("cellcore.dll")]
        static extern IntPtr SimUnlockPhoneLastResult();

        public static string LastWakeUp()
        {
            // The returned pointer is read as an ANSI string.
            return Marshal.PtrToStringAnsi(CeRunAppAtTimeLastRequest());
        }

        public static string LastUnlock()
        {
            return Marshal.PtrToStringAnsi(SimUnlockPhoneLastResult());
        }
    }
}
