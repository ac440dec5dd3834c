using System;
using System.Text;

namespace EvveRix.MyRegistration
{
    /// <summary>
    /// The reversible encoding the SIM PIN, the trial's start date and the registration key are
    /// stored in: each character becomes two upper-case hex digits of its code mixed with a
    /// fixed byte.
    /// </summary>
    public class MyRegistration
    {
        const int inMix = 0x5A;

        public string Hash(string stPlain)
        {
            StringBuilder stHashed = new StringBuilder();
            foreach (char chPlain in stPlain)
            {
                stHashed.Append((chPlain ^ inMix).ToString("X2"));
            }
            return stHashed.ToString();
        }

        /// <summary>
        /// Throws a FormatException on text that is not pairs of hex digits.
        /// </summary>
        public string UnHash(string stHashed)
        {
            if (stHashed.Length % 2 != 0)
                throw new FormatException("Hashed text has an odd length.");

            StringBuilder stPlain = new StringBuilder();
            for (int inPos = 0; inPos < stHashed.Length; inPos += 2)
            {
                stPlain.Append((char)(Convert.ToByte(stHashed.Substring(inPos, 2), 16) ^ inMix));
            }
            return stPlain.ToString();
        }
    }
}
