/*
 * Drives the Options and Registration dialogs from the main window's Tools menu. The tests check
 * each validation message, whether the dialog stays open, and what reaches the registry settings.
 * Each test calls Ui.Install and Ui.Start before clicking a menu item and taking the dialog with
 * Ui.Open. Ui.Answer is given the button that dismisses the expected message box and the action
 * that should raise it. Its result is compared with that message's text, or with null when no box
 * should appear.
 */
using System;
using System.Windows.Forms;
using EvveRix.MyRegistration;
using Xunit;

namespace mPhoneSchedule.Tests
{
    public class DialogTests
    {
        [Fact]
        public void OptionsKeepsBadPinsOpenAndSavesMatchingPinHashed()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            Ui.Click(myMain, "mnuToolsOptions");
            frmOptions myOptions = Ui.Open<frmOptions>();
            // Ticking PIN required enables the entry box that the later steps type into.
            Ui.Get<CheckBox>(myOptions, "chkPINRequired").Checked = true;
            Assert.True(Ui.Get<TextBox>(myOptions, "txtEnterPIN").Enabled);

            Ui.Get<TextBox>(myOptions, "txtEnterPIN").Text = "1234";
            Ui.Get<TextBox>(myOptions, "txtConfirmPIN").Text = "1235";
            // With mismatched PINs the form is expected to show the message and stay undisposed,
            // so the close is refused.
            Assert.Equal("PIN numbers do not match, please re-enter.", Ui.Answer(DialogResult.OK, myOptions.Close));
            Assert.False(myOptions.IsDisposed);

            Ui.Get<TextBox>(myOptions, "txtEnterPIN").Text = "";
            Ui.Get<TextBox>(myOptions, "txtConfirmPIN").Text = "";
            // Empty PINs match each other, but they are refused for their length.
            Assert.Equal("PIN must be at least 1 digit long.", Ui.Answer(DialogResult.OK, myOptions.Close));
            Assert.False(myOptions.IsDisposed);

            Ui.Get<TextBox>(myOptions, "txtEnterPIN").Text = "1234";
            Ui.Get<TextBox>(myOptions, "txtConfirmPIN").Text = "1234";
            // Matching PINs close the form without a message. The stored PIN is the MyRegistration
            // hash: "1234" becomes "6B68696E", because 0x31 xor 0x5A is 0x6B, and so on for each
            // digit.
            Assert.Null(Ui.Answer(DialogResult.OK, myOptions.Close));
            Assert.True(myOptions.IsDisposed);
            Assert.Equal(1, Ui.Setting("PINRequired"));
            Assert.Equal(new MyRegistration().Hash("1234"), Ui.Setting("PIN"));
            Assert.NotEqual("1234", Ui.Setting("PIN"));

            Ui.Click(myMain, "mnuToolsOptions");
            myOptions = Ui.Open<frmOptions>();
            // On reopening, the tick is kept and the stored PIN is shown unhashed in both boxes.
            Assert.True(Ui.Get<CheckBox>(myOptions, "chkPINRequired").Checked);
            Assert.True(Ui.Get<TextBox>(myOptions, "txtEnterPIN").Enabled);
            Assert.Equal("1234", Ui.Get<TextBox>(myOptions, "txtEnterPIN").Text);
            Assert.Equal("1234", Ui.Get<TextBox>(myOptions, "txtConfirmPIN").Text);
            myOptions.Close();
        }

        [Fact]
        public void RegistrationRefusesBadKeysAndStaysOpenForAKey()
        {
            Ui.Install();
            frmMain myMain = Ui.Start();
            string stOtherProgram = new MyRegistration().Hash("mPhoneXyz1");
            // Each key is paired with the error code it should draw: 03 for text that is not hex
            // digits, 02 for the four-digit hex key, and 01 for the well-formed hash in
            // stOtherProgram.
            var cases = new[]
            {
                new { Key = "ZZZZZZZZZZZZZZZZZZZZ", Shown = "Incorrect registration key (03)." },
                new { Key = "3F3E", Shown = "Incorrect registration key (02)." },
                new { Key = stOtherProgram, Shown = "Incorrect registration key (01)." },
            };
            Ui.Click(myMain, "mnuToolsRegistration");
            frmRegistration myRegistration = Ui.Open<frmRegistration>();
            foreach (var myCase in cases)
            {
                // The key is padded to 20 characters and cut into five boxes of four, with the
                // padding trimmed. So "3F3E" fills only txtReg1 and leaves the other four boxes
                // empty.
                string stKey = myCase.Key.PadRight(20);
                for (int inBox = 0; inBox < 5; inBox++)
                    Ui.Get<TextBox>(myRegistration, "txtReg" + (inBox + 1)).Text = stKey.Substring(inBox * 4, 4).Trim();
                Assert.Equal(myCase.Shown, Ui.Answer(DialogResult.OK, Ui.Get<Button>(myRegistration, "btnRegister").PerformClick));
                // A refused key leaves the entry boxes enabled for another try.
                Assert.True(Ui.Get<TextBox>(myRegistration, "txtReg1").Enabled);
            }
            myRegistration.Close();
            // After three refusals, no Registration value has been written.
            Assert.Null(Ui.Setting("Registration"));

            Ui.Click(myMain, "mnuToolsRegistration");
            myRegistration = Ui.Open<frmRegistration>();
            // Because nothing was registered, reopening still offers key entry.
            Assert.True(Ui.Get<TextBox>(myRegistration, "txtReg1").Enabled);
            Assert.True(Ui.Get<Button>(myRegistration, "btnRegister").Enabled);
            myRegistration.Close();
        }
    }
}
