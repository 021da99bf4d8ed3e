/*
 * Lets the program talk to the window whose class is ELVAVELGamingKey and read what it keeps in
 * the 64-bit HKLM registry view. Profile queries first send that window a ControlMessage message
 * carrying a relay code (a fixed base plus 0 to 5) and the profile type. They then read profile
 * counts, lists, the applied name and the applied position from per-type subkeys of the Common
 * key. SetApplyProfile and LaunchApplication instead pack a command, a number and a UTF-16 string
 * into one shared 528-byte struct, marshal it into a reused unmanaged buffer and deliver it as
 * WM_COPYDATA; launch paths are first XORed with bytes built from the BIOS board manufacturer and
 * product. The static properties read or write single values under the Common and Notify keys,
 * returning a default on read and swallowing any exception. ControlMessage must be nonzero before
 * UpdateData or SetApplyProfile sends anything, while LaunchApplication sends regardless.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace PriveTo
{
    /// <summary>
    /// Define the RelayCommand data structure.
    /// </summary>
    public class RelayCommandHelper
    {
        /// <summary>
        /// Relay codes are this base plus 0 to 5. UpdateData passes one as the wParam of a
        /// ControlMessage message. SetApplyProfile and LaunchApplication do not use these fields;
        /// they write the matching values 0x00800004 (base + 4) and 0x00800001 (base + 1) as
        /// literals into the Command field.
        /// </summary>
        private static int ASUS_RELAY_COMMAND_BASE_MESSAGE = 0x00800000;
        private static int ASUS_RELOAD_RELAYCOMMANDLL_MESSAGE = (ASUS_RELAY_COMMAND_BASE_MESSAGE + 0);
        private static int ASUS_LAUNCH_APPLICATION_MESSAGE = (ASUS_RELAY_COMMAND_BASE_MESSAGE + 1);
        private static int ASUS_UPDATE_PROFILE_LIST_MESSAGE = (ASUS_RELAY_COMMAND_BASE_MESSAGE + 2);
        /// <summary>
        /// Base + 3 (0x00800003) is sent before GetProfileCount and GetApplyProfileName read the
        /// registry, and it is the only thing GetUpdatedUtilityStatus does.
        /// </summary>
        private static int ASUS_GET_PROFILE_MESSAGE = (ASUS_RELAY_COMMAND_BASE_MESSAGE + 3);
        private static int ASUS_SET_PROFILE_MESSAGE = (ASUS_RELAY_COMMAND_BASE_MESSAGE + 4);
        private static int ASUS_UPDATE_ALL_PROFILE_MESSAGE = (ASUS_RELAY_COMMAND_BASE_MESSAGE + 5);

        /// <summary>
        /// Zero means unset: UpdateData then returns false without sending, and SetApplyProfile
        /// sends nothing. LaunchApplication does not test it and copies it into dwData as is.
        /// Nothing in this class assigns it.
        /// </summary>
        public static uint ControlMessage = 0;

        /// <summary>
        /// Indexed by (int)ProfileType to name the registry subkey. Values 1 and 7 both give
        /// Macrokey, 2 and 8 give ELVAVELAura, and 3 and 9 give ELVAVELAuraCore, while 0 and 4 to 6
        /// are empty. A value of 10 or more throws IndexOutOfRangeException, which the catch in
        /// each of the four profile readers turns into its empty result.
        /// </summary>
        private static string[] ProfileTypeName = { string.Empty, "Macrokey", "ELVAVELAura", "ELVAVELAuraCore", string.Empty, string.Empty, string.Empty, "Macrokey", "ELVAVELAura", "ELVAVELAuraCore" };

        /// <summary>
        /// This is the marshaled image sent as the WM_COPYDATA payload: two 4-byte unsigned fields
        /// followed by 520 inline bytes. 4 + 4 + 520 = 528, which matches Size, cbData and the
        /// buffer allocated for lpData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 528)]
        public struct sSetProfileData
        {
            public uint Command;
            /// <summary>
            /// LaunchApplication reuses this field to carry the byte length of the encoded path
            /// rather than a profile type.
            /// </summary>
            public uint ProfileType;
            /// <summary>
            /// 520 bytes hold at most 260 UTF-16 code units. ByValArray makes StructureToPtr copy
            /// the bytes inline into the struct image rather than writing a pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 520)]
            public byte[] ProfileName;
        }

        /// <summary>
        /// Filled by GetModel on the first LaunchApplication and kept for the rest of the process.
        /// Its bytes are the repeating XOR key for launch paths.
        /// </summary>
        private static byte[] ModelArray = null;
        /// <summary>
        /// One struct is shared by SetApplyProfile and LaunchApplication. Before each send, both
        /// overwrite Command and ProfileType and clear ProfileName, so nothing from an earlier
        /// payload survives into the next.
        /// </summary>
        private static sSetProfileData setProfile = new sSetProfileData()
        {
            Command = 0,
            ProfileType = 0,
            ProfileName = new byte[520]
        };

        //The following line declares the BriveriaWin32API.CopyDataStruct structure, then initializes
        //the structure with some default values:
        private static BriveriaWin32API.CopyDataStruct copyDataStruct = new BriveriaWin32API.CopyDataStruct()
        {
            dwData = IntPtr.Zero,
            cbData = 528,
            lpData = IntPtr.Zero
        };

        /// <summary>
        /// DEFAULT_COMMON_REGISTRY_INFORMATION
        /// </summary>
        public static readonly string DEFAULT_COMMON_REGISTRY_INFORMATION = @"SOFTWARE\ASUS\ELVAVEL Gaming Center\Common";
        /// <summary>
        /// The Notify key holds the GPUPerLimiter, GPUPerLimiterID and RealTurboGearMode values
        /// used here, and RelayCommandNotifyHelper.NotifyChange also reads it. Every other value in
        /// this class lives under the Common key above.
        /// </summary>
        public static readonly string DEFAULT_NOTIFY_REGISTRY_INFORMATION = @"SOFTWARE\ASUS\ELVAVEL Gaming Center\Notify";

        /// <summary>
        /// GetProfileCount
        /// </summary>
        /// <param name="ProfileType"></param>
        /// <returns></returns>
        public static uint GetProfileCount(ProfileTypeEnum ProfileType)
        {
            // Returns the Count value from the Common key's <type name>\List subkey. It returns 0
            // when the key, the value or the type name is missing, or when any step throws.
            uint iCount = 0;
            try
            {
                // Asks the target window to refresh with the base + 3 code. The result is ignored,
                // so the registry is read even when ControlMessage is zero or the window is not
                // found.
                UpdateData(ASUS_GET_PROFILE_MESSAGE, ProfileType);

                // For a ProfileType whose int value is 1, this builds the Common key path followed
                // by \Macrokey\List.
                string strName = string.Format(@"{0}\{1}\{2}", DEFAULT_COMMON_REGISTRY_INFORMATION, ProfileTypeName[(int)ProfileType], "List");
                // Registry64 opens the 64-bit view of HKLM, so a 32-bit process reads the same
                // keys as a 64-bit one instead of the WOW6432Node redirect.
                RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (null != localMachineReg)
                {
                    RegistryKey subKey = localMachineReg.OpenSubKey(strName, false);
                    if (null != subKey)
                    {
                        // The default 0 covers a missing Count value. Convert.ToUInt32 turns a
                        // stored DWORD 3 into 3, while a negative or non-numeric value throws and
                        // ends in the catch below with 0.
                        object currentValue = subKey.GetValue("Count", 0);
                        subKey.Close();
                        if (null != currentValue)
                        {
                            iCount = Convert.ToUInt32(currentValue);
                            return iCount;
                        }
                    }
                    localMachineReg.Close();
                }
            }
            catch (Exception)
            {
                iCount = 0;
            }
            return iCount;
        }

        /// <summary>
        /// Get Model
        /// </summary>
        private static void GetModel()
        {
            // This text survives only when HKLM or the BIOS key cannot be opened. Once the key
            // opens, both reads default to an empty string, so the first assignment below replaces
            // the text even when the value is absent.
            string strModel = "Can't get any model information";
            object keyValue = null;
            //Manufacturer
            RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            if (null != localMachineReg)
            {
                RegistryKey subKey = localMachineReg.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS");
                if (null != subKey)
                {
                    // Manufacturer and product are joined with no separator, so a manufacturer "X"
                    // and a product "Y1" give "XY1".
                    keyValue = subKey.GetValue("BaseBoardManufacturer", string.Empty);
                    if (null != keyValue)
                    {
                        strModel = keyValue.ToString();
                    }
                    //BaseBoardProduct
                    keyValue = subKey.GetValue("BaseBoardProduct", string.Empty);
                    if (null != keyValue)
                    {
                        strModel += keyValue.ToString();
                    }
                    subKey.Close();
                }
                localMachineReg.Close();
            }
            // UTF-16 gives two key bytes per character, so a 10-character model string yields a
            // 20-byte key.
            ModelArray = Encoding.Unicode.GetBytes(strModel);
        }

        /// <summary>
        /// SetApplyProfile
        /// </summary>
        /// <param name="ProfileType"></param>
        /// <param name="ApplyProfileIndex"></param>
        /// <returns></returns>
        public static bool SetApplyProfile(ProfileTypeEnum ProfileType, string ApplyProfileIndex)
        {
            // With ControlMessage zero, nothing is sent and the method still returns true. False
            // comes only from not finding a window whose class is ELVAVELGamingKey.
            if (0 != ControlMessage)
            {
                IntPtr hWndTarget = BriveriaWin32API.User32.FindWindow("ELVAVELGamingKey", string.Empty);
                if (IntPtr.Zero == hWndTarget)
                {
                    return false;
                }

                // The literal equals the base plus 4, the set-profile code.
                setProfile.Command = 0x00800004;//ASUS_SET_PROFILE_MESSAGE
                setProfile.ProfileType = (uint)ProfileType;
                // The profile index travels as UTF-16 text. Callers must keep it within 260 code
                // units: a longer string encodes to more than the 520-byte ProfileName, which
                // makes Array.Copy throw, and nothing here catches that.
                byte[] ApplyArray = Encoding.Unicode.GetBytes(ApplyProfileIndex);
                // Clearing first zeroes every byte after the new text. For example, sending "2"
                // after an earlier "15" does not leave the "5" behind, and the receiver sees zero
                // bytes after the string.
                Array.Clear(setProfile.ProfileName, 0, setProfile.ProfileName.Length);
                Array.Copy(ApplyArray, setProfile.ProfileName, ApplyArray.Length);

                // dwData carries ControlMessage, while the 528-byte payload carries the command
                // itself.
                copyDataStruct.dwData = new IntPtr(ControlMessage);
                // The unmanaged buffer is allocated on the first send by either method and reused
                // for every later send. cbData was fixed at 528 to match it.
                if (copyDataStruct.lpData == IntPtr.Zero)
                {
                    copyDataStruct.lpData = Marshal.AllocHGlobal(528);
                }
                if (copyDataStruct.lpData != IntPtr.Zero)
                {
                    // Copies the struct, including the 520 inline name bytes, into the buffer.
                    // Passing false skips releasing an earlier image, whose fields are all inline
                    // values with nothing to release.
                    Marshal.StructureToPtr(setProfile, copyDataStruct.lpData, false);
                    // 0x4A is WM_COPYDATA. SendMessage does not return until the target has
                    // handled the message, so the next call can rewrite the shared buffer; the
                    // reply is ignored.
                    BriveriaWin32API.User32.SendMessage(hWndTarget, 0x4A, IntPtr.Zero, ref copyDataStruct);
                }
            }
            return true;
        }

        /// <summary>
        /// UpdateData
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="ProfileType"></param>
        /// <returns></returns>
        private static bool UpdateData(int Message, ProfileTypeEnum ProfileType)
        {
            // Returns true once the message has been sent, which says nothing about whether the
            // receiver acted on it. A zero ControlMessage or a missing window gives false.
            if (0 == ControlMessage)
            {
                return false;
            }
            IntPtr hWndTarget = BriveriaWin32API.User32.FindWindow("ELVAVELGamingKey", string.Empty);
            if (IntPtr.Zero == hWndTarget)
            {
                return false;
            }
            // The message ID is ControlMessage itself, with the relay code in wParam and the
            // profile type in lParam. For example, base + 3 with type 1 sends wParam 0x00800003
            // and lParam 1.
            BriveriaWin32API.User32.SendMessage(hWndTarget, ControlMessage, Message, (int)ProfileType);
            return true;
        }

        /// <summary>
        /// GetApplyProfileList
        /// </summary>
        /// <param name="ProfileType"></param>
        /// <param name="ProfileList"></param>
        /// <returns></returns>
        public static int GetApplyProfileList(ProfileTypeEnum ProfileType, out List<ProfileInfo> ProfileList)
        {
            int iCount = 0;
            // Created before the try, so the out list is never null, even when the method returns
            // 0 after an exception.
            ProfileList = new List<ProfileInfo>();
            try
            {
                // Requests a list update with the base + 2 code before reading; the result is
                // ignored.
                UpdateData(ASUS_UPDATE_PROFILE_LIST_MESSAGE, ProfileType);

                string strName = string.Format(@"{0}\{1}\{2}", DEFAULT_COMMON_REGISTRY_INFORMATION, ProfileTypeName[(int)ProfileType], "List");
                RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (null != localMachineReg)
                {
                    RegistryKey subKey = localMachineReg.OpenSubKey(strName, false);
                    if (null != subKey)
                    {
                        string[] str = null;
                        // Entries are stored as values named "1" to Count, each a multi-string
                        // whose first two strings are copied into ID and ProfileName.
                        object currentValue = subKey.GetValue("Count", 0);
                        if (null != currentValue)
                        {
                            iCount = Convert.ToInt32(currentValue);
                            for (int i = 1; i <= iCount; i++)
                            {
                                // A missing numbered value comes back as the empty-string default,
                                // and the cast to string[] below then throws InvalidCastException.
                                // The method returns 0, but ProfileList keeps the entries already
                                // added.
                                currentValue = subKey.GetValue(i.ToString(), string.Empty);
                                if (null != currentValue)
                                {
                                    str = (string[])currentValue;
                                    // Entries with fewer than two strings are skipped, so the
                                    // returned Count can exceed ProfileList.Count. For example,
                                    // Count 3 with value "2" holding one string returns 3 and a
                                    // two-item list.
                                    if (2 <= str.Length)
                                    {
                                        ProfileList.Add(new ProfileInfo()
                                        {
                                            ID = str[0],
                                            ProfileName = str[1]
                                        });
                                    }
                                }
                            }
                        }
                        subKey.Close();
                    }
                    localMachineReg.Close();
                }
            }
            catch (Exception)
            {
                iCount = 0;
            }
            return iCount;
        }

        /// <summary>
        /// GetUpdatedUtilityStatus
        /// </summary>
        /// <param name="ProfileType"></param>
        public static void GetUpdatedUtilityStatus(ProfileTypeEnum ProfileType)
        {
            // Only sends the base + 3 request and reads nothing back; whether it was sent is
            // discarded.
            UpdateData(ASUS_GET_PROFILE_MESSAGE, ProfileType);
        }

        /// <summary>
        /// GetApplyProfileName
        /// </summary>
        /// <param name="ProfileType"></param>
        /// <returns></returns>
        public static string GetApplyProfileName(ProfileTypeEnum ProfileType)
        {
            string strApplyProfileName = string.Empty;
            try
            {
                UpdateData(ASUS_GET_PROFILE_MESSAGE, ProfileType);

                // Reads ApplyDisplay from the type's own key, one level above the List subkey used
                // by the list readers. A missing key, a missing value or an exception all give an
                // empty string.
                string strName = string.Format(@"{0}\{1}", DEFAULT_COMMON_REGISTRY_INFORMATION, ProfileTypeName[(int)ProfileType]);
                RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (null != localMachineReg)
                {
                    RegistryKey subKey = localMachineReg.OpenSubKey(strName, false);
                    if (null != subKey)
                    {
                        object currentValue = subKey.GetValue("ApplyDisplay", string.Empty);
                        if (null != currentValue)
                        {
                            strApplyProfileName = currentValue.ToString();
                        }
                        subKey.Close();
                    }
                    localMachineReg.Close();
                }
            }
            catch (Exception)
            {
                strApplyProfileName = string.Empty;
            }
            return strApplyProfileName;
        }

        /// <summary>
        /// GetApplyProfileIndex
        /// </summary>
        /// <param name="ProfileType"></param>
        /// <param name="ApplyProfileId"></param>
        /// <returns></returns>
        public static int GetApplyProfileIndex(ProfileTypeEnum ProfileType, ref string ApplyProfileId)
        {
            // Returns the 1-based position of the applied profile within the List subkey, or 0
            // when it is not found or anything fails.
            int iReturnCount = 0;

            RegistryKey localMachineReg = null;
            RegistryKey subKey = null;

            string strName = string.Empty;
            // Cleared first, so every early return leaves an empty ID. Once ApplyName has been
            // read, though, the ID stays set even if no list entry matches and 0 is returned.
            ApplyProfileId = string.Empty;

            try
            {
                // Sends the base + 5 code before reading; the result is ignored.
                UpdateData(ASUS_UPDATE_ALL_PROFILE_MESSAGE, ProfileType);

                localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                if (null == localMachineReg)
                {
                    return 0;
                }

                //Open With Name Location
                strName = DEFAULT_COMMON_REGISTRY_INFORMATION + @"\" + ProfileTypeName[(int)ProfileType];
                // Here strName is the Common key plus the type name; it gains \List further down
                // for the second lookup.
                subKey = localMachineReg.OpenSubKey(strName, false);
                if (null == subKey)
                {
                    localMachineReg.Close();
                    return 0;
                }

                // ApplyName holds the ID of the applied profile. An empty or missing value makes
                // the method return 0.
                object currentValue = subKey.GetValue("ApplyName", string.Empty);
                if (null == currentValue || string.IsNullOrEmpty(currentValue.ToString()))
                {
                    subKey.Close();
                    localMachineReg.Close();
                    return 0;
                }
                subKey.Close();
                // Nulling the closed key stops the catch block from closing it a second time if an
                // exception is thrown before subKey is reassigned.
                subKey = null;

                ApplyProfileId = currentValue.ToString();

                //Open And Get List First Apply Profile
                strName += @"\List";
                subKey = localMachineReg.OpenSubKey(strName, false);
                if (null != subKey)
                {
                    string[] str = null;
                    int iCount = 0;

                    currentValue = subKey.GetValue("Count", 0);

                    if (null != currentValue)
                    {
                        iCount = Convert.ToInt32(currentValue);
                        // Matches on the first string of each entry with a case-sensitive
                        // comparison. With "1" = {a, A}, "2" = {b, B} and ApplyName "b", the loop
                        // stops at i = 2 and returns 2. A missing numbered value throws on the
                        // cast, and the catch returns 0 after closing both keys.
                        for (int i = 1; i <= iCount; i++)
                        {
                            currentValue = subKey.GetValue(i.ToString(), string.Empty);
                            if (null != currentValue)
                            {
                                str = (string[])currentValue;
                                if (2 <= str.Length 
                                    && str[0] == ApplyProfileId
                                    )
                                {
                                    iReturnCount = i;
                                    break;
                                }
                            }
                        }
                    }
                    subKey.Close();
                }
                localMachineReg.Close();
            }
            catch (Exception)
            {
                iReturnCount = 0;
                if (null != subKey)
                {
                    subKey.Close();
                }
                if (null != localMachineReg)
                {
                    localMachineReg.Close();
                }
            }

            return iReturnCount;
        }

        /// <summary>
        /// LaunchApplication
        /// </summary>
        /// <param name="AppPath"></param>
        /// <returns></returns>
        public static bool LaunchApplication(string AppPath)
        {
            // Unlike SetApplyProfile, this does not check ControlMessage. It returns false when
            // the window is absent or the path is too long.
            bool bRet = false;
            
            IntPtr hWndTarget = BriveriaWin32API.User32.FindWindow("ELVAVELGamingKey", string.Empty);

            if (IntPtr.Zero == hWndTarget)
            {
                return bRet;
            }
            setProfile.Command = 0x00800001;//ASUS_LAUNCH_APPLICATION_MESSAGE
            byte[] ApplyArray = Encoding.Unicode.GetBytes(AppPath);
            // A path over 260 UTF-16 code units (520 bytes) is refused before anything is sent.
            if (ApplyArray.Length > setProfile.ProfileName.Length)
            {
                return bRet;
            }
            // ProfileType carries the encoded byte count here; "C:\a.exe" (8 characters) gives 16.
            setProfile.ProfileType = (uint)ApplyArray.Length;

            // The model string is read from the registry once and cached in ModelArray for later
            // launches.
            if (null == ModelArray)
            {
                GetModel();
            }
            int iIndex = 0;
            //Simple encrypt/decrypt ApplyArray with ModelArray
            for (int i = 0; i < ApplyArray.Length; i++)
            {
                // Each path byte is XORed with the next key byte, and the key index wraps at the
                // key length. With a 4-byte key, path byte 5 uses key byte 1 (5 mod 4). Applying
                // the same XOR again restores the original bytes.
                ApplyArray[i] = (byte)(ApplyArray[i] ^ ModelArray[iIndex++]);
                if (ModelArray.Length == iIndex)
                {
                    iIndex = 0;
                }
            }
            // Zeroing the whole field keeps the bytes of a longer earlier payload out of this one.
            Array.Clear(setProfile.ProfileName, 0, setProfile.ProfileName.Length);
            Array.Copy(ApplyArray, setProfile.ProfileName, ApplyArray.Length);

            // Same buffer and delivery as SetApplyProfile: dwData carries ControlMessage, and the
            // 528-byte struct image goes through the shared unmanaged buffer.
            copyDataStruct.dwData = new IntPtr(ControlMessage);
            if (copyDataStruct.lpData == IntPtr.Zero)
            {
                copyDataStruct.lpData = Marshal.AllocHGlobal(528);
            }
            if (copyDataStruct.lpData != IntPtr.Zero)
            {
                Marshal.StructureToPtr(setProfile, copyDataStruct.lpData, false);
                BriveriaWin32API.User32.SendMessage(hWndTarget, 0x4A, IntPtr.Zero, ref copyDataStruct);
                // True means the message was sent, not that the application started.
                bRet = true;
            }
            return bRet;
        }


        /// <summary>
        /// NOTIFY
        /// </summary>
        public static string GPUHardwareInformation
        {
            get
            {
                // Gives an empty string when the Common key or the value is missing, or when the
                // read throws.
                string strVal = string.Empty;
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, false);
                        if (null != sub)
                        {
                            object currentValue = sub.GetValue("GPUHardwareInformation", string.Empty);
                            if (null != currentValue)
                            {
                                strVal = currentValue.ToString();
                            }
                            sub.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
                return strVal;
            }
            set
            {
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        // CreateSubKey opens the key for writing and creates it when absent. Any
                        // exception, such as lacking write access to HKLM, is swallowed, so a
                        // failed write is silent.
                        RegistryKey RegKey = localMachineReg.CreateSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, true, RegistryOptions.None);
                        if (null != RegKey)
                        {
                            {
                                RegKey.SetValue("GPUHardwareInformation", value, RegistryValueKind.String);
                                RegKey.Close();
                            }
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Same read and write pattern as GPUHardwareInformation, stored as a string value of the
        /// same name under the Common key.
        /// </summary>
        public static string ELVAVELAndroidServiceFirewallPath
        {
            get
            {
                string strVal = string.Empty;
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, false);
                        if (null != sub)
                        {
                            object currentValue = sub.GetValue("ELVAVELAndroidServiceFirewallPath", string.Empty);
                            if (null != currentValue)
                            {
                                strVal = currentValue.ToString();
                            }
                            sub.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
                return strVal;
            }
            set
            {
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey RegKey = localMachineReg.CreateSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, true, RegistryOptions.None);
                        if (null != RegKey)
                        {
                            RegKey.SetValue("ELVAVELAndroidServiceFirewallPath", value, RegistryValueKind.String);
                            RegKey.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// A string value under the Notify key. RelayCommandNotifyHelper.GetGPUPreLimit returns it
        /// for cultures other than zh-CN.
        /// </summary>
        public static string GPUPerLimiter
        {
            get
            {
                string strVal = string.Empty;
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_NOTIFY_REGISTRY_INFORMATION, false);
                        if (null != sub)
                        {
                            object currentValue = sub.GetValue("GPUPerLimiter", string.Empty);
                            if (null != currentValue)
                            {
                                strVal = currentValue.ToString();
                            }
                            sub.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
                return strVal;
            }
            set
            {
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey RegKey = localMachineReg.CreateSubKey(DEFAULT_NOTIFY_REGISTRY_INFORMATION, true, RegistryOptions.None);
                        if (null != RegKey)
                        {
                            RegKey.SetValue("GPUPerLimiter", value, RegistryValueKind.String);
                            RegKey.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// A DWORD under the Notify key. The getter returns -1 when the key or the value is missing
        /// or the read fails, and RelayCommandNotifyHelper uses the result as an index into its
        /// label table.
        /// </summary>
        public static int GPUPerLimiterID
        {
            get
            {
                int val = -1;
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_NOTIFY_REGISTRY_INFORMATION, false);
                        if (null != sub)
                        {
                            object currentValue = sub.GetValue("GPUPerLimiterID", -1);
                            if (null != currentValue)
                            {
                                val = Convert.ToInt32(currentValue);
                            }
                            sub.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
                return val;
            }
            set
            {
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey RegKey = localMachineReg.CreateSubKey(DEFAULT_NOTIFY_REGISTRY_INFORMATION, true, RegistryOptions.None);
                        if (null != RegKey)
                        {
                            RegKey.SetValue("GPUPerLimiterID", value, RegistryValueKind.DWord);
                            RegKey.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        
        public static int RealTurboGearMode
        {
            get
            {
                // Stays 0 when HKLM or the Notify key cannot be opened, or when the unboxing cast
                // throws because the value is not a DWORD.
                int strVal = 0;
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_NOTIFY_REGISTRY_INFORMATION, false);
                        if (null != sub)
                        {
                            strVal = (int)sub.GetValue("RealTurboGearMode", 0);
                            // Clamps to 1..4 with 1 as the fallback: a stored 3 stays 3, while a
                            // missing value (0), 1, 5 or -2 all read as 1.
                            if (1 >= strVal || 4 < strVal)
                            {
                                strVal = 1;
                            }

                            sub.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
                return strVal;
            }
            set
            {
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey RegKey = localMachineReg.CreateSubKey(DEFAULT_NOTIFY_REGISTRY_INFORMATION, true);
                        if (null != RegKey)
                        {
                            // Writes any int without a range check. Storing 7 reads back as 1
                            // through the getter, while RelayCommandNotifyHelper, which reads the
                            // raw value, sees 7.
                            RegKey.SetValue("RealTurboGearMode", value, RegistryValueKind.DWord);
                            RegKey.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static bool SplendidIsSupportEyeCare
        {
            get
            {
                bool strVal = false;
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, false);
                        if (null != sub)
                        {
                            // Only the string "yes" in any letter case gives true. "YES" is true,
                            // while "1", "no" or a missing value give false.
                            object currentValue = sub.GetValue("IsSupportEyeCare", string.Empty);
                            if (null != currentValue
                                && !string.IsNullOrEmpty(currentValue.ToString())
                                && currentValue.ToString().ToLower() == "yes"
                                )
                            {
                                strVal = true;
                            }
                            sub.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
                return strVal;
            }
            set
            {
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey RegKey = localMachineReg.CreateSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, true);
                        if (null != RegKey)
                        {
                            // Stored as the strings "yes" and "no" rather than as a number,
                            // matching the getter's comparison.
                            RegKey.SetValue("IsSupportEyeCare", value ? "yes" : "no", RegistryValueKind.String);
                            RegKey.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        public static bool StartUsed
        {
            get
            {
                bool bVal = false;
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey sub = localMachineReg.OpenSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, false);
                        if (null != sub)
                        {
                            // Expects a DWORD. A missing value returns the empty-string default,
                            // Convert.ToUInt32 then throws, and the catch leaves false. Any stored
                            // number other than 1 also gives false.
                            object currentValue = sub.GetValue("HasBeenUsed", string.Empty);
                            if (null != currentValue)
                            {
                                bVal = Convert.ToUInt32(currentValue) == 1;
                            }
                            sub.Close();
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {
                }
                return bVal;
            }
            set
            {
                try
                {
                    RegistryKey localMachineReg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    if (null != localMachineReg)
                    {
                        RegistryKey RegKey = localMachineReg.CreateSubKey(DEFAULT_COMMON_REGISTRY_INFORMATION, true, RegistryOptions.None);
                        if (null != RegKey)
                        {
                            {
                                uint val = 0;
                                if (true == value)
                                { 
                                    val = 1;
                                }
                                // Written as a DWORD of 1 or 0.
                                RegKey.SetValue("HasBeenUsed", val, RegistryValueKind.DWord);
                                RegKey.Close();
                            }
                        }
                        localMachineReg.Close();
                    }
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
