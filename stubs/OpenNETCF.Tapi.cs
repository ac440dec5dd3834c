// Stand-in for the phone's telephony service (OpenNETCF.Tapi over the device's TAPI) and its
// cellular radio, with only the members frmMain and LineDescriptor use. The simulated phone
// has two line devices, "Cellular Line" and a modem, and one radio, which starts at FULL and
// is reached through the cellular line only.
// Each call that changes the radio or registers the line prints one line on standard output.
using System;
using System.Collections;

namespace OpenNETCF.Tapi
{
    public enum LINEEQUIPSTATE { MINIMUM = 1, FULL = 5 }

    public enum LINERADIOSUPPORT { OFF = 1, ON = 2 }

    public enum LINEREGMODE { AUTOMATIC = 1 }

    public enum LINEOPFORMAT { NONE = 0 }

    [Flags]
    public enum LINEMEDIAMODE { INTERACTIVEVOICE = 0x4, DATAMODEM = 0x10 }

    [Flags]
    public enum LINECALLPRIVILEGE { MONITOR = 0x2, OWNER = 0x4 }

    public class LINEDEVCAPS
    {
        public string LineName;
    }

    public class Call
    {
    }

    public class Line
    {
        IntPtr myLine;

        internal Line(IntPtr hLine)
        {
            myLine = hLine;
        }

        public IntPtr hLine { get { return myLine; } }
    }

    public class Tapi
    {
        internal static readonly string[] myLineNames = { "Cellular Line", "Hayes Compatible on COM1:" };

        ArrayList myLines = new ArrayList();

        public void Initialize()
        {
        }

        public int NumDevices { get { return myLineNames.Length; } }

        public int GetDevCaps(int inDevice, out LINEDEVCAPS devCaps)
        {
            devCaps = new LINEDEVCAPS();
            devCaps.LineName = myLineNames[inDevice];
            return 0;
        }

        public Line CreateLine(int inDevice, LINEMEDIAMODE mediaModes, LINECALLPRIVILEGE privileges)
        {
            IntPtr hLine = NativeTapi.Open(inDevice);
            myLines.Add(hLine);
            return new Line(hLine);
        }

        public void Shutdown()
        {
            foreach (IntPtr hLine in myLines)
                NativeTapi.Close(hLine);
            myLines.Clear();
        }
    }

    public class NativeTapi
    {
        const int LINEERR_INVALLINEHANDLE = unchecked((int)0x8000002B);
        const int LINEERR_OPERATIONUNAVAIL = unchecked((int)0x80000048);

        static Hashtable myOpenLines = new Hashtable();
        static int myLastLine = 0;
        static LINEEQUIPSTATE myRadio = LINEEQUIPSTATE.FULL;

        internal static IntPtr Open(int inDevice)
        {
            IntPtr hLine = new IntPtr(++myLastLine);
            myOpenLines[hLine] = Tapi.myLineNames[inDevice];
            return hLine;
        }

        internal static void Close(IntPtr hLine)
        {
            myOpenLines.Remove(hLine);
        }

        /// <summary>
        /// Only the cellular line reaches the radio; 0 for it, an error for any other handle.
        /// </summary>
        static int MyRadioLine(IntPtr hLine)
        {
            if (!myOpenLines.Contains(hLine))
                return LINEERR_INVALLINEHANDLE;
            return (string)myOpenLines[hLine] == Tapi.myLineNames[0] ? 0 : LINEERR_OPERATIONUNAVAIL;
        }

        public static int lineGetEquipmentState(IntPtr hLine, out LINEEQUIPSTATE eqState, out LINERADIOSUPPORT supportLevel)
        {
            eqState = myRadio;
            supportLevel = LINERADIOSUPPORT.ON;
            return MyRadioLine(hLine);
        }

        public static int lineSetEquipmentState(IntPtr hLine, LINEEQUIPSTATE eqState)
        {
            int inResult = MyRadioLine(hLine);
            if (inResult != 0)
                return inResult;
            myRadio = eqState;
            Console.WriteLine("TAPI: " + myOpenLines[hLine] + " equipment state " + eqState);
            return 0;
        }

        public static int lineRegister(IntPtr hLine, LINEREGMODE regMode, string stOperator, LINEOPFORMAT opFormat)
        {
            int inResult = MyRadioLine(hLine);
            if (inResult != 0)
                return inResult;
            Console.WriteLine("TAPI: " + myOpenLines[hLine] + " registered " + regMode);
            return 0;
        }
    }
}
