/*
 * Tests three rules of the registration and phone-line helpers. Hash must give only digits and
 * capitals that UnHash turns back into the plain text, while UnHash returns empty text for empty
 * input and throws FormatException on other text. A registry DWORD written from a one-character
 * string must read back as that character's code, and opening a missing key must give 0. A line
 * descriptor must show its line name, or "Unknown" without capabilities.
 */
using System;
using EvveRix.MyRegistration;
using EvveRix.MyRegistry;
using OpenNETCF.Tapi;
using Xunit;

namespace mPhoneSchedule.Tests
{
    public class RuleTests
    {
        [Fact]
        public void HashRoundTripsInDigitsAndCapitalsAndUnHashRefusesOtherText()
        {
            MyRegistration myRegistration = new MyRegistration();
            foreach (string stPlain in new[] { "0000", "12/14/2026", "mPhoneSch" })
            {
                string stHashed = myRegistration.Hash(stPlain);
                Assert.Matches("^[0-9A-F]+$", stHashed);
                Assert.Equal(stPlain, myRegistration.UnHash(stHashed));
            }
            Assert.Equal("", myRegistration.UnHash(""));
            // "GG" holds letters outside 0-9 and A-F, and "ABC" has three characters.
            Assert.ThrowsAny<FormatException>(() => myRegistration.UnHash("GG"));
            Assert.ThrowsAny<FormatException>(() => myRegistration.UnHash("ABC"));
        }

        [Fact]
        public void DWordWrittenFromOneCharacterReadsBackAsNumberAndMissingKeyOpensAsZero()
        {
            Ui.Install();
            MyRegistry myRegistry = new MyRegistry();
            uint inKey = myRegistry.OpenKey("HKLM", frmMain.stAppKey);
            Assert.NotEqual(0u, inKey);

            foreach (int inFlag in new[] { 0, 1 })
            {
                // Convert.ToChar(1) gives the character with code 1, so ReadDWord is expected to
                // return 1.
                myRegistry.WriteString(inKey, "MonSch", "REG_DWORD", Convert.ToString(Convert.ToChar(inFlag)));
                Assert.Equal(inFlag, myRegistry.ReadDWord(inKey, "MonSch"));
            }
            myRegistry.CloseKey(inKey);
            myRegistry.CloseKey(inKey);

            // A key that does not exist opens as 0.
            Assert.Equal(0u, myRegistry.OpenKey("HKLM", frmMain.stAppKey + "\\Missing"));
        }

        [Fact]
        public void LineDescriptorShowsLineNameOrUnknown()
        {
            LINEDEVCAPS myCaps = new LINEDEVCAPS();
            myCaps.LineName = "Cellular Line";

            Assert.Equal("Cellular Line", new LineDescriptor(0, myCaps).ToString());
            // With null capabilities, ToString falls back to "Unknown".
            Assert.Equal("Unknown", new LineDescriptor(1, null).ToString());
        }
    }
}
