using System;
using System.Collections;
using Microsoft.Win32;

namespace EvveRix.MyRegistry
{
    /// <summary>
    /// Registry access by handle: a key is opened under "HKLM" or "HKCR" by its path, read and
    /// written through the handle OpenKey returns, and closed by that handle.
    /// </summary>
    public class MyRegistry
    {
        Hashtable myKeys = new Hashtable();
        uint myLastHandle = 0;

        private static RegistryKey MyRoot(string stRoot)
        {
            return stRoot == "HKCR" ? Registry.ClassesRoot : Registry.LocalMachine;
        }

        /// <summary>
        /// A handle keeps the root and path of its key. Mono's registry invalidates every open key
        /// of a path once one of them is closed, and the forms open the same key again while it
        /// is open, so each read or write opens the key for itself.
        /// </summary>
        private RegistryKey MyOpen(uint inKey)
        {
            string[] stKey = (string[])myKeys[inKey];
            return MyRoot(stKey[0]).OpenSubKey(stKey[1], true);
        }

        /// <summary>
        /// Returns 0 when the key does not exist.
        /// </summary>
        public uint OpenKey(string stRoot, string stPath)
        {
            stPath = stPath.TrimStart('\\');
            RegistryKey myKey = MyRoot(stRoot).OpenSubKey(stPath);
            if (myKey == null)
                return 0;
            myKey.Close();

            myLastHandle++;
            myKeys[myLastHandle] = new string[] { stRoot, stPath };
            return myLastHandle;
        }

        public void CreateKey(string stRoot, string stPath)
        {
            MyRoot(stRoot).CreateSubKey(stPath.TrimStart('\\')).Close();
        }

        public string ReadString(uint inKey, string stName)
        {
            using (RegistryKey myKey = MyOpen(inKey))
                return Convert.ToString(myKey.GetValue(stName, ""));
        }

        public int ReadDWord(uint inKey, string stName)
        {
            using (RegistryKey myKey = MyOpen(inKey))
                return Convert.ToInt32(myKey.GetValue(stName, 0));
        }

        /// <summary>
        /// "REG_DWORD" stores the code of the value's one character, as the callers make it with
        /// Convert.ToChar(0 or 1); any other type stores the string.
        /// </summary>
        public void WriteString(uint inKey, string stName, string stType, string stValue)
        {
            using (RegistryKey myKey = MyOpen(inKey))
            {
                if (stType == "REG_DWORD")
                    myKey.SetValue(stName, (int)stValue[0], RegistryValueKind.DWord);
                else
                    myKey.SetValue(stName, stValue);
            }
        }

        /// <summary>
        /// A handle of 0, or one already closed, is ignored.
        /// </summary>
        public void CloseKey(uint inKey)
        {
            myKeys.Remove(inKey);
        }
    }
}
