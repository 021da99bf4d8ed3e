/*
 * Loads a native touchpad library at run time and calls its exports through delegates to read, set
 * and toggle the touchpad state. The static BriveriaSGIsExist must run first. It reads the install
 * folder from the registry and stores a DLL path, chosen by OS bitness, in a static field shared
 * by every instance. The constructor then loads the library, resolves four exports and runs the
 * hardware init export; ReleaseBriveriaTPLibrary, also run by the finalizer, undoes this. Status
 * calls return the error value or false when the library or the export they need is absent.
 */
using System;
using Microsoft.Win32;
using BriveriaWin32API;
using System.IO;

namespace TelvoTro
{
    public class BRIVERIASmartGestureHelper
    {
        private static string DllPath = string.Empty;

        private delegate bool ATPDLL_GetDrvLoadStatus();

        /// <summary>
        /// The native reader reports through a by-reference integer, where 1 means on and any other
        /// value off.
        /// </summary>
        private delegate bool ATPDLL_GetTPStatus(ref int pnAsyncStreamStatus);

        private delegate bool ATPDLL_SetTPStatus(int nAsyncStreamStatus);

        private delegate bool ATPDLL_BriveriaTPHwInit();

        private delegate bool ATPDLL_BriveriaTPHwDeInit();

        public static bool BriveriaSGIsExist()
        {
            bool bResult = false;
            RegistryKey rKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\BRIVERIA\\BRIVERIA Smart Gesture", false);
            if (rKey != null)
            {
                object objValue = rKey.GetValue("InstalledDir", string.Empty);   // 取 64bit Key的 data;
                if (objValue == null)
                {
                    return false;
                }

                string strValue = objValue.ToString();
                if (!string.IsNullOrEmpty(strValue))
                {
                    if (Environment.Is64BitOperatingSystem)
                    {   // x64
                        // The folder value is joined without a separator, so it must already end
                        // with a backslash for the path to resolve.
                        DllPath = strValue + @"AsTPCenter\x64\BriveriaTPApi.dll";
                    }
                    else
                    {   // x86
                        DllPath = strValue + @"AsTPCenter\x86\BriveriaTPApi.dll";
                    }
                    // 偵測是否存在, 若不存在則 返回 空字串.
                    if (File.Exists(DllPath))
                    {
                        bResult = true;
                    }
                    else
                    {
                        // A path that fails the existence check is cleared, so later loads stop at
                        // the empty-path test.
                        DllPath = string.Empty;
                    }
                }
                rKey.Close();
            }
            return bResult;
        }

        /// <summary>
        /// Handle of the loaded library; zero means not loaded, and each status method checks it
        /// before invoking a delegate.
        /// </summary>
        private IntPtr hTPLib = IntPtr.Zero;

        private ATPDLL_GetTPStatus pATPDLL_GetTPStatus = null;
        private ATPDLL_SetTPStatus pATPDLL_SetTPStatus = null;
        private ATPDLL_BriveriaTPHwInit pATPDLL_BriveriaTPHwInit = null;
        private ATPDLL_BriveriaTPHwDeInit pATPDLL_BriveriaTPHwDeInit = null;

        /// <summary>
        /// Records whether the hardware init export reported success, so the matching deinit is
        /// called only after a successful init.
        /// </summary>
        private bool IsEnableTPHw = false;
        private bool g_Initizated = false;

        public BRIVERIASmartGestureHelper()
        {
            // Loading happens here, so BriveriaSGIsExist must have set DllPath beforehand or
            // IsInitizated stays false.
            g_Initizated = LoadBriveriaTPLibrary();
        }

        ~BRIVERIASmartGestureHelper()
        {
            ReleaseBriveriaTPLibrary();
        }

        public bool LoadBriveriaTPLibrary()
        {
            // Already loaded: returning early avoids a second LoadLibrary and a second init call.
            if (hTPLib != IntPtr.Zero)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(DllPath))
            {
                /// A. Get Load Library handle
                hTPLib = Kernel32.LoadLibrary(DllPath);
                if (hTPLib != IntPtr.Zero)
                {
                    /// B. Get Functions Point
                    pATPDLL_GetTPStatus = (ATPDLL_GetTPStatus)Kernel32.GetFunctionAddress(hTPLib, "ATPDLL_GetTPStatus", typeof(ATPDLL_GetTPStatus));
                    // A missing export frees the library and zeroes the handle; delegates resolved
                    // before it stay set but go unused, because the status methods check the
                    // handle first.
                    if (pATPDLL_GetTPStatus == null)
                    {   // Release Library .
                        Kernel32.FreeLibrary(hTPLib);
                        hTPLib = IntPtr.Zero;
                        return false;
                    }
                    pATPDLL_SetTPStatus = (ATPDLL_SetTPStatus)Kernel32.GetFunctionAddress(hTPLib, "ATPDLL_SetTPStatus", typeof(ATPDLL_SetTPStatus));
                    if (pATPDLL_SetTPStatus == null)
                    {   // Release Library .
                        Kernel32.FreeLibrary(hTPLib);
                        hTPLib = IntPtr.Zero;
                        return false;
                    }
                    pATPDLL_BriveriaTPHwInit = (ATPDLL_BriveriaTPHwInit)Kernel32.GetFunctionAddress(hTPLib, "ATPDLL_BriveriaTPHwInit", typeof(ATPDLL_BriveriaTPHwInit));
                    if (pATPDLL_BriveriaTPHwInit == null)
                    {   // Release Library .
                        Kernel32.FreeLibrary(hTPLib);
                        hTPLib = IntPtr.Zero;
                        return false;
                    }
                    pATPDLL_BriveriaTPHwDeInit = (ATPDLL_BriveriaTPHwDeInit)Kernel32.GetFunctionAddress(hTPLib, "ATPDLL_BriveriaTPHwDeInit", typeof(ATPDLL_BriveriaTPHwDeInit));
                    if (pATPDLL_BriveriaTPHwDeInit == null)
                    {   // Release Library .
                        Kernel32.FreeLibrary(hTPLib);
                        hTPLib = IntPtr.Zero;
                        return false;
                    }
                }
                else
                {
                    return false;   // false, "LoadLibrary 取得 失敗";
                }
            }
            else
            {
                return false;   // false, "無存在 Dll 路徑.";
            }

            // Init runs only after all four exports resolve; its result does not change the true
            // return, only whether deinit is called later.
            IsEnableTPHw = pATPDLL_BriveriaTPHwInit();

            return true;
        }

        /// <summary>
        /// On a second call the deinit delegate is already null and the handle zero, so only fields
        /// are reset; the method always returns true.
        /// </summary>
        public bool ReleaseBriveriaTPLibrary()
        {
            g_Initizated = false;
            if ((IsEnableTPHw) && (pATPDLL_BriveriaTPHwDeInit != null))
            {
                pATPDLL_BriveriaTPHwDeInit();
            }
            if (hTPLib != IntPtr.Zero)
            {
                Kernel32.FreeLibrary(hTPLib);
            }
            hTPLib = IntPtr.Zero;
            pATPDLL_GetTPStatus = null;
            pATPDLL_SetTPStatus = null;
            pATPDLL_BriveriaTPHwInit = null;
            pATPDLL_BriveriaTPHwDeInit = null;   // 釋放 Dll Library
            return true;
        }

        public TOUCHPAD_STATUS BriveriaTPStatusRead()
        {
            int nReadTpStatus = 0;

            if ((hTPLib == IntPtr.Zero) || (hTPLib == null))
            {
                return TOUCHPAD_STATUS.BRIVERIA_TP_ERROR;
            }
            if (pATPDLL_GetTPStatus == null)
            {
                return TOUCHPAD_STATUS.BRIVERIA_TP_ERROR;
            }

            // A false return from the export is treated as an error; otherwise the out value
            // decides between ON and OFF.
            if (pATPDLL_GetTPStatus(ref nReadTpStatus))
            {
                if (nReadTpStatus == 1)
                {   // 觸控板 狀態  On
                    return TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_ON;
                }
                else
                {   // 觸控板 狀態  Off
                    return TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_OFF;
                }
            }
            else
            {
                return TOUCHPAD_STATUS.BRIVERIA_TP_ERROR;
            }
        }

        public bool BriveriaTPStatusWrite(TOUCHPAD_STATUS tpStatus)
        {
            if ((hTPLib == IntPtr.Zero) || (hTPLib == null))
            {
                return false;
            }
            if (pATPDLL_SetTPStatus == null)
            {
                return false;
            }

            // Only ON and OFF map to 1 and 0; any other status, such as the error value, is
            // rejected with false before the library is called.
            int nWriteTpStatus = 0;
            if (tpStatus == TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_ON)
            {
                nWriteTpStatus = 1;
            }
            else if (tpStatus == TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_OFF)
            {
                nWriteTpStatus = 0;
            }
            else
            {
                return false;
            }

            if (pATPDLL_SetTPStatus(nWriteTpStatus))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public TOUCHPAD_STATUS BriveriaTPStatusSwitch()
        {
            if ((hTPLib == IntPtr.Zero) || (hTPLib == null))
            {
                return TOUCHPAD_STATUS.BRIVERIA_TP_ERROR;
            }
            if (pATPDLL_SetTPStatus == null)
            {
                return TOUCHPAD_STATUS.BRIVERIA_TP_ERROR;
            }

            // Reads the current state, then writes its opposite. Example: reading ON writes 0 and
            // returns OFF. If the read gives the error value, neither branch runs and that error
            // is returned as is.
            int nWriteTpStatus = (int)BriveriaTPStatusRead();

            if (nWriteTpStatus == (int)TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_ON)
            {
                nWriteTpStatus = (int)TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_OFF;
                if (!pATPDLL_SetTPStatus(0))
                {
                    return TOUCHPAD_STATUS.BRIVERIA_TP_ERROR;
                }
            }
            else if (nWriteTpStatus == (int)TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_OFF)
            {
                nWriteTpStatus = (int)TOUCHPAD_STATUS.BRIVERIA_TP_STATUS_ON;
                if (!pATPDLL_SetTPStatus(1))
                {
                    return TOUCHPAD_STATUS.BRIVERIA_TP_ERROR;
                }
            }

            return (TOUCHPAD_STATUS)nWriteTpStatus;
        }

        #region - Properties -
        /// <summary>
        /// Set by the constructor's load and cleared by ReleaseBriveriaTPLibrary; calling
        /// LoadBriveriaTPLibrary directly afterwards does not set it.
        /// </summary>
        public bool IsInitizated
        {
            get { return g_Initizated; }
        }
        #endregion
    }
}
