/*
 * Exercises the main schedule window from start to exit. It covers the installed defaults, the
 * per-day tick boxes and on/off TimeBoxes, and the Monday-for-all option. It also covers saving
 * each change to the registry, the wake-up set for the next on or off time, and radio switching on
 * the timer tick. SIM unlocking, the trial countdown and shutdown are tested too. Controls and
 * private fields are reached by name with Ui.Get, handlers are run with Ui.Click and Ui.Call, and
 * the radio is read and set with Ui.Radio and Ui.SetRadio. Several tests call Ui.Start again to
 * check what the previous form saved.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvveRix.MyNotifyIcon;
using EvveRix.MyRegistration;
using Microsoft.Win32;
using OpenNETCF.Tapi;
using ReflectionIT;
using ReflectionIT.Windows.Forms;
using Xunit;

namespace mPhoneSchedule.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Prefixes of the day controls and settings: "Tue" gives chkTue, tbxTueOn, tbxTueOff and
        /// the TueSch, TueSchOn and TueSchOff settings. Monday comes first, so Skip(1) yields the
        /// other six days.
        /// </summary>
        static readonly string[] stDays = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };

        static TimeBox Box(frmMain main, string stName)
        {
            return Ui.Get<TimeBox>(main, "tbx" + stName);
        }

        static CheckBox Check(frmMain main, string stName)
        {
            return Ui.Get<CheckBox>(main, "chk" + stName);
        }

        /// <summary>
        /// Drops the date and the seconds, so 14:37:52 on any day becomes Time(14, 37).
        /// </summary>
        static Time At(DateTime dtTime)
        {
            return new Time(dtTime.Hour, dtTime.Minute);
        }

        static void AssertWakeUp(DateTime dtTime)
        {
            // Only the tail of the last wake-up record is matched: the executable name and the
            // minute it is due. The seconds of the expected DateTime therefore never matter.
            Assert.EndsWith("mPhoneSchedule.exe at " + dtTime.ToString("yyyy-MM-dd HH:mm"), Ui.LastWakeUp());
        }

        static NotifyIcon TrayIcon(frmMain main)
        {
            // The tray NotifyIcon is the private myIcon field of frmMain's MyNotifyIcon, reached
            // in two steps by name.
            return Ui.Get<NotifyIcon>(Ui.Get<MyNotifyIcon>(main, "myNotifyIcon"), "myIcon");
        }

        [Fact]
        public void StartLoadsInstalledScheduleOpensLineShowsTrayIconAndRegistersWakeUp()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();

            foreach (string stDay in stDays)
            {
                // The installed defaults tick every day, with on at 07:30 and off at 22:30.
                Assert.True(Check(myMain, stDay).Checked);
                Assert.Equal("07:30", Box(myMain, stDay + "On").Text);
                Assert.Equal("22:30", Box(myMain, stDay + "Off").Text);
            }
            Assert.True(Check(myMain, "UseMonForAllDays").Checked);
            // While Monday-for-all is ticked, only Monday's boxes accept edits.
            Assert.True(Box(myMain, "MonOn").Enabled);
            Assert.False(Box(myMain, "TueOn").Enabled);
            Assert.True(Ui.LineOpen(Ui.Get<Line>(myMain, "line")));
            Assert.True(TrayIcon(myMain).Visible);
            AssertWakeUp(DateTime.Today.AddHours(22).AddMinutes(30));
        }

        [Fact]
        public void TrayIconClickShowsWindow()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            myMain.WindowState = FormWindowState.Minimized;
            // Minimizing is carried through the message loop, so Ui.Pump is given the state to
            // wait for.
            Ui.Pump(() => myMain.WindowState == FormWindowState.Minimized);

            // NotifyIcon has no public way to raise Click, so its protected OnClick is invoked by
            // reflection. MyNotifyIcon forwards that click, and the test expects frmMain to
            // restore the window.
            typeof(NotifyIcon).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(TrayIcon(myMain), new object[] { EventArgs.Empty });
            Ui.Pump(() => myMain.WindowState == FormWindowState.Normal);

            Assert.Equal(FormWindowState.Normal, myMain.WindowState);
        }

        [Fact]
        public void WeekdayTickEnablesItsTimesAndSavesItsFlag()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            // Monday-for-all is cleared first, because while it is set the weekday boxes stay
            // ticked and disabled.
            Check(myMain, "UseMonForAllDays").Checked = false;

            Check(myMain, "Tue").Checked = true;
            Assert.True(Box(myMain, "TueOn").Enabled);
            // The box's back colour follows the tick, Window when on and ScrollBar when off, as
            // well as its Enabled state.
            Assert.Equal(SystemColors.Window, Box(myMain, "TueOff").BackColor);
            // The tick is saved at once as the DWORD TueSch, 1 or 0.
            Assert.Equal(1, Ui.Setting("TueSch"));

            Check(myMain, "Tue").Checked = false;
            Assert.False(Box(myMain, "TueOn").Enabled);
            Assert.Equal(SystemColors.ScrollBar, Box(myMain, "TueOff").BackColor);
            Assert.Equal(0, Ui.Setting("TueSch"));
        }

        [Fact]
        public void TimeChangeIsSavedAndRearmsWakeUp()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            DateTime dtOff = DateTime.Now.AddHours(2);

            // Setting Time raises TimeChanged. With Monday-for-all set, the new off time is
            // expected to be copied to every day's SchOff setting and to become the wake-up.
            Box(myMain, "MonOff").Time = At(dtOff);

            foreach (string stDay in stDays)
                Assert.Equal(dtOff.ToString("HH:mm"), Ui.Setting(stDay + "SchOff"));
            AssertWakeUp(dtOff);
        }

        [Fact]
        public void UseMondayForAllCopiesAndLocksDaysAndClearingUnlocksThem()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();

            // Clearing the option saves UseMonForAll as 0 and leaves the six other days unticked,
            // enabled, and saved as 0.
            Check(myMain, "UseMonForAllDays").Checked = false;
            Assert.Equal(0, Ui.Setting("UseMonForAll"));
            foreach (string stDay in stDays.Skip(1))
            {
                Assert.False(Check(myMain, stDay).Checked);
                Assert.True(Check(myMain, stDay).Enabled);
                Assert.Equal(0, Ui.Setting(stDay + "Sch"));
            }

            Box(myMain, "MonOn").Time = new Time(6, 15);
            Box(myMain, "MonOff").Time = new Time(23, 45);
            // While the option is off, Monday's edits stay on Monday, and Sunday still shows the
            // default.
            Assert.Equal("07:30", Box(myMain, "SunOn").Text);

            // Ticking it again copies Monday's tick and times to every day, locks those days, and
            // saves all three settings for each.
            Check(myMain, "UseMonForAllDays").Checked = true;
            Assert.Equal(1, Ui.Setting("UseMonForAll"));
            foreach (string stDay in stDays.Skip(1))
            {
                Assert.True(Check(myMain, stDay).Checked);
                Assert.False(Check(myMain, stDay).Enabled);
                Assert.False(Box(myMain, stDay + "On").Enabled);
                Assert.Equal("06:15", Box(myMain, stDay + "On").Text);
                Assert.Equal(1, Ui.Setting(stDay + "Sch"));
                Assert.Equal("06:15", Ui.Setting(stDay + "SchOn"));
                Assert.Equal("23:45", Ui.Setting(stDay + "SchOff"));
            }
        }

        [Fact]
        public void DefaultResetsOnYesAndKeepsScheduleOnNo()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            Check(myMain, "UseMonForAllDays").Checked = false;
            Box(myMain, "MonOn").Time = new Time(5, 0);

            // Answering No leaves both the edited time and the cleared option as they were.
            string stAsked = Ui.Answer(DialogResult.No, () => Ui.Get<Button>(myMain, "btnDefault").PerformClick());
            Assert.Equal("Reset Schedule to Default Values?", stAsked);
            Assert.Equal("05:00", Box(myMain, "MonOn").Text);
            Assert.False(Check(myMain, "UseMonForAllDays").Checked);

            // Answering Yes restores the installed defaults on screen and in the registry.
            Ui.Answer(DialogResult.Yes, () => Ui.Get<Button>(myMain, "btnDefault").PerformClick());
            Assert.True(Check(myMain, "UseMonForAllDays").Checked);
            foreach (string stDay in stDays)
            {
                Assert.True(Check(myMain, stDay).Checked);
                Assert.Equal("07:30", Box(myMain, stDay + "On").Text);
                Assert.Equal("22:30", Box(myMain, stDay + "Off").Text);
                Assert.Equal("07:30", Ui.Setting(stDay + "SchOn"));
            }
        }

        [Fact]
        public void SettingsWrittenByHandlersAreLoadedByNextStart()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            Check(myMain, "UseMonForAllDays").Checked = false;
            Check(myMain, "Wed").Checked = true;
            Box(myMain, "WedOff").Time = new Time(20, 15);

            // A second Start builds a new frmMain that loads what the first one wrote.
            myMain = Ui.Start();

            Assert.False(Check(myMain, "UseMonForAllDays").Checked);
            Assert.True(Check(myMain, "Wed").Checked);
            Assert.True(Box(myMain, "WedOff").Enabled);
            Assert.Equal("20:15", Box(myMain, "WedOff").Text);
            // Thursday was never ticked, so it loads unticked with its boxes disabled.
            Assert.False(Check(myMain, "Thu").Checked);
            Assert.False(Box(myMain, "ThuOn").Enabled);
        }

        [Fact]
        public void TimerTickSwitchesRadioAtTodaysTimesOnlyForTickedDay()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            // The test waits out the last ten seconds of a minute. This keeps the minute taken as
            // now current through every tick below, since the times match only to the minute.
            while (DateTime.Now.Second > 50)
                Thread.Sleep(200);
            DateTime dtNow = DateTime.Now;

            // The on time equals the current minute, so the tick raises the radio from MINIMUM to
            // FULL.
            Box(myMain, "MonOn").Time = At(dtNow);
            Ui.SetRadio(myMain, LINEEQUIPSTATE.MINIMUM);
            Ui.Call(myMain, "Timer_Tick");
            Assert.Equal(LINEEQUIPSTATE.FULL, Ui.Radio(myMain));

            Box(myMain, "MonOn").Time = At(dtNow.AddHours(1));
            // Now the off time is the current minute and the on time is an hour away, so the tick
            // drops the radio to MINIMUM.
            Box(myMain, "MonOff").Time = At(dtNow);
            Ui.Call(myMain, "Timer_Tick");
            Assert.Equal(LINEEQUIPSTATE.MINIMUM, Ui.Radio(myMain));

            Box(myMain, "MonOn").Time = At(dtNow);
            Box(myMain, "MonOff").Time = At(dtNow.AddHours(1));
            // With Monday unticked, its matching on time is ignored and the radio stays at
            // MINIMUM.
            Check(myMain, "Mon").Checked = false;
            Ui.Call(myMain, "Timer_Tick");
            Assert.Equal(LINEEQUIPSTATE.MINIMUM, Ui.Radio(myMain));

            // A SIM that fails to initialize is reported and the switch-on stands.
            using (RegistryKey myKey = Registry.LocalMachine.OpenSubKey(Ui.stAppKey, true))
                myKey.SetValue("PINRequired", 1);
            Check(myMain, "Mon").Checked = true;
            // The variable is cleared in finally, so a failing assertion cannot leave it set for
            // later tests.
            Environment.SetEnvironmentVariable("SIM_INIT_FAILS", "1");
            try
            {
                Assert.Equal("Could not initialize SIM.", Ui.Answer(DialogResult.OK, () => Ui.Call(myMain, "Timer_Tick")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SIM_INIT_FAILS", null);
            }
            Assert.Equal(LINEEQUIPSTATE.FULL, Ui.Radio(myMain));
        }

        [Fact]
        public void WakeUpIsTheNextOnOrOffTime()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            DateTime dtNow = DateTime.Now;
            DateTime dtTomorrow = dtNow.AddDays(1);
            // On, off, and the wake-up expected; every day shares Monday's times.
            var cases = new[]
            {
                new { On = -2, Off = 2, Wake = dtNow.AddHours(2) },
                new { On = -3, Off = -2, Wake = dtTomorrow.AddHours(-3) },
                new { On = -2, Off = -3, Wake = dtTomorrow.AddHours(-3) },
                new { On = 2, Off = -2, Wake = dtNow.AddHours(2) },
                new { On = 2, Off = 3, Wake = dtNow.AddHours(2) },
                new { On = 3, Off = 2, Wake = dtNow.AddHours(2) },
            };
            // The wake-up is the earliest on or off time still ahead today; when both have passed,
            // it is the earlier one tomorrow. For On -3, Off -2, both are past, so the wake-up is
            // tomorrow at now minus three hours.
            foreach (var myCase in cases)
            {
                Box(myMain, "MonOn").Time = At(dtNow.AddHours(myCase.On));
                Box(myMain, "MonOff").Time = At(dtNow.AddHours(myCase.Off));
                AssertWakeUp(myCase.Wake);
            }
        }

        [Fact]
        public void PhoneOnUnlocksSimWithStoredPinAndPhoneOffDropsRadio()
        {
            Ui.Install();
            using (RegistryKey myKey = Registry.LocalMachine.OpenSubKey(Ui.stAppKey, true))
            {
                myKey.SetValue("PINRequired", 1);
                // The PIN is stored hashed, and SIM_PIN is set to the same digits.
                myKey.SetValue("PIN", new MyRegistration().Hash("4321"));
            }
            Environment.SetEnvironmentVariable("SIM_PIN", "4321");
            frmMain myMain = Ui.Start();
            Ui.SetRadio(myMain, LINEEQUIPSTATE.MINIMUM);

            // Phone On raises the radio to FULL, and the last unlock record shows that the SIM was
            // unlocked.
            Ui.Click(myMain, "mnuToolsPhoneOn");
            Assert.Equal(LINEEQUIPSTATE.FULL, Ui.Radio(myMain));
            Assert.Equal("SimUnlockPhone: unlocked", Ui.LastUnlock());

            Ui.Click(myMain, "mnuToolsPhoneOff");
            Assert.Equal(LINEEQUIPSTATE.MINIMUM, Ui.Radio(myMain));
        }

        [Fact]
        public void TrialCountsDownFromFifteenDaysAndEndsAfterDayFifteen()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            // A first start writes today's date, hashed, under the trial key and shows all 15
            // days.
            Assert.Equal("15 days", Ui.Get<Label>(myMain, "lblDays").Text);
            using (RegistryKey myKey = Registry.ClassesRoot.OpenSubKey(Ui.stTrialKey))
                Assert.Equal(DateTime.Today.ToShortDateString(), new MyRegistration().UnHash((string)myKey.GetValue("Date")));

            // Days left are 15 minus the days since the stored date, never below 0; nine days back
            // shows 6 days. The phone menus and the timer stay enabled through day 15 and are off
            // from day 16.
            var cases = new[]
            {
                new { DaysBack = 9, Shown = "6 days", On = true },
                new { DaysBack = 15, Shown = "0 days", On = true },
                new { DaysBack = 16, Shown = "0 days", On = false },
            };
            foreach (var myCase in cases)
            {
                using (RegistryKey myKey = Registry.ClassesRoot.OpenSubKey(Ui.stTrialKey, true))
                    myKey.SetValue("Date", new MyRegistration().Hash(DateTime.Today.AddDays(-myCase.DaysBack).ToShortDateString()));
                myMain = Ui.Start();
                Assert.Equal(myCase.Shown, Ui.Get<Label>(myMain, "lblDays").Text);
                Assert.Equal(myCase.On, Ui.Get<MenuItem>(myMain, "mnuToolsPhoneOn").Enabled);
                Assert.Equal(myCase.On, Ui.Get<MenuItem>(myMain, "mnuToolsPhoneOff").Enabled);
                Assert.Equal(myCase.On, Ui.Get<System.Windows.Forms.Timer>(myMain, "Timer").Enabled);
            }
        }

        [Fact]
        public void MissingRegistryKeyIsReportedInsteadOfThrowing()
        {
            Ui.Install();
            // With the application key deleted, Start reports the missing key. myMain is assigned
            // inside the lambda because the message box appears during Start.
            Registry.LocalMachine.DeleteSubKeyTree(Ui.stAppKey);
            frmMain myMain = null;

            string stShown = Ui.Answer(DialogResult.OK, () => myMain = Ui.Start());

            Assert.Equal("Missing registry key. Please re-install software.", stShown);
            // The form still shows, but its timer is left off.
            Assert.True(myMain.Visible);
            Assert.False(Ui.Get<System.Windows.Forms.Timer>(myMain, "Timer").Enabled);
        }

        [Fact]
        public void HelpAboutOpensAboutWindow()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();

            Ui.Click(myMain, "mnuHelpAbout");
            frmAbout myAbout = Ui.Open<frmAbout>();

            Assert.Equal("mPhoneSchedule", myAbout.Text);
            // Closing the About window is expected to dispose it.
            myAbout.Close();
            Assert.True(myAbout.IsDisposed);
        }

        [Fact]
        public void ExitRemovesTrayIconShutsTelephonyDownAndCloses()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            // The line is taken before Exit, because the form is disposed afterwards.
            Line myLine = Ui.Get<Line>(myMain, "line");

            Ui.Click(myMain, "mnuToolsExit");

            // Exit is expected to hide the tray icon, close the telephony line and dispose the
            // form.
            Assert.False(TrayIcon(myMain).Visible);
            Assert.False(Ui.LineOpen(myLine));
            Assert.True(myMain.IsDisposed);
        }
    }
}
