/*
 * Closes, ends and restarts other programs, reads and changes a few shell settings, and handles
 * icon and screen images, mostly for a memory-freeing and gaming feature. Most native work goes
 * through NativeGamingCenterHelper.dll; the static field below adds its x64 folder to the DLL
 * search path before any import is resolved. Callers pass string arrays, which are turned into
 * native arrays of UTF-16 string pointers and freed after each call. TermialProcesses routes
 * release-list entries to the Metro, tray-icon or WMI termination paths.
 * GetCurrentOpenExplorerPath and ReOpenExplorerWindows are meant as a pair: the first records open
 * Explorer folders and the second opens that list again.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriveriaWin32API;
using Microsoft.Win32;
using TorvoTix;

#endregion

namespace TelvoTro.ELVAVELFreeUpMemory
{
    /// <summary>
    /// Stateless except for the DLL-directory field and the two name-format numbers, so all members
    /// can be called from any class without setup.
    /// </summary>
    public static class GamingCenterHelper
    {

        #region 共用常数、变数

        public static int NameSamCompatible = 2;

        /// <summary>
        /// Format number given first to Secur32.GetUserNameEx in GetDisplayName to ask for the
        /// account's display name.
        /// </summary>
        public static int NameDisplay = 3;

        /// <summary>
        /// Adds the "x64" folder beside the main module's executable to the DLL search path, so the
        /// NativeGamingCenterHelper.dll imports below are loaded from there. It holds the bool that
        /// SetDllDirectory returns.
        /// </summary>
        private static bool bIsInitialization = Kernel32.SetDllDirectory(Path.GetDirectoryName(Process.GetCurrentProcess().Modules[0].FileName) + "\\x64");

        /// <summary>
        /// An explicit static constructor makes the field above run before any method of this
        /// class, the imports included, and not only on first field access.
        /// </summary>
        static GamingCenterHelper()
        {
        }

        #endregion

        #region 关闭Metro应用程式
        /// <summary>
        /// Native launcher taking a full path and a separate command line, both marshalled as
        /// UTF-16 strings.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool StandardRunProcessByShellWindow(string m_RunProcessFullPath, string m_RunProcessCommandLine);

        /// <summary>
        /// Takes a native array of UTF-16 string pointers and its length; CloseMetroApplication
        /// builds and frees that array around the call.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern void CloseMetroApplications(IntPtr m_pMetroProcessist, int m_NumberOfProcess);

        /// <summary>
        /// Returns an int and writes a native list pointer through the ref argument; the pointer
        /// and count are the inputs FreeProcessListOfMetroApp expects.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int FindProcessOfMetroApp(ref IntPtr ppptMetroProcessInformationList);

        /// <summary>
        /// Releases a list filled by FindProcessOfMetroApp, given the same pointer and its count.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern void FreeProcessListOfMetroApp(IntPtr ppptMetroProcessInformationList, int ListCount);


        #endregion

        #region 取得Metro应用图标
        /// <summary>
        /// Returns a byte length and writes a native buffer pointer into IconHandle;
        /// RetrieveLargeIconFromExecuteFile reads that many bytes as icon file data.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint GetLargeIconFromExe(string FileFullPath, ref IntPtr IconHandle);

        /// <summary>
        /// Frees the buffer from GetLargeIconFromExe; the bytes must be copied out before this
        /// call.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern uint DestoryLargeIcon(IntPtr IconHandle);
        #endregion

        #region 关闭桌面应用程式
        /// <summary>
        /// The three Find calls share one shape: each writes a native list pointer through the ref
        /// argument and returns an int, and FreeProcessListOfDesktopApp takes that pointer and
        /// count back.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int FindProcessOfDesktopApp(ref IntPtr pppDesktopProcessInformationList);

        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int FindProcessOfTrayApp(ref IntPtr pppDesktopProcessInformationList);

        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int FindProcessOfTaskBarApp(ref IntPtr pppDesktopProcessInformationList);

        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int FreeProcessListOfDesktopApp(IntPtr pppDesktopProcessInformationList, int ListCount);

        /// <summary>
        /// An argument of 0 is the default, so calling it with no argument passes 0 as the process
        /// id to leave out.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern void CleanWorkingSet(UInt32 m_WithoutProcessID = 0);

        /// <summary>
        /// The native side writes the value into the ref UInt32, so the caller must pass a
        /// variable, not a constant.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern void GetUsedMemorySize([In, Out]ref UInt32 m_UsedMemorySize);

        #endregion

        #region 取得指定执行档的图标 - by API

        /// <summary>
        /// Returns a raw icon handle; ConvertToImageSource can turn such a handle into a WPF image.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr GetIconFromExeByAPI(string FileName);

        #endregion

        #region Native 
        /// <summary>
        /// Writes a UTF-16 string into a caller-supplied buffer; GetATKPackageRegPath supplies 1024
        /// bytes.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetPackageRegPath(IntPtr FileName);

        /// <summary>
        /// Close TrayIconWindow
        /// </summary>
        /// <param name="m_pTrayIconList"> 索引值 </param>
        /// <param name="m_NumberOfProcess"> 要关闭视窗的总数</param>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern void CloseTrayIconWindow(IntPtr m_pTrayIconList, int m_NumberOfProcess);

        /// <summary>
        /// Takes a package family name and reports a count through the ref argument, with a uint
        /// return.
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint ChckPackageByPackageFamily(string PackageFamily, ref int count);

        /// <summary>
        /// Get Connected WlanSSID
        /// </summary>
        [DllImport("NativeGamingCenterHelper.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetConnectedWlanSSID(IntPtr SSID);

        #endregion
       
        #region 取得ROGPacket MSI安装档的注册表路径
        /// <summary>
        /// Returns the path string from GetPackageRegPath, or an empty string when the call returns
        /// false or allocation fails.
        /// </summary>
        public static string GetATKPackageRegPath()
        {
            String PackagePath = String.Empty;

            try
            {
                // 1024 bytes hold up to 511 UTF-16 characters plus the terminating null that
                // PtrToStringUni stops at.
                IntPtr t_PackageRegPath = Marshal.AllocHGlobal(1024);
                if (t_PackageRegPath != IntPtr.Zero)
                {
                    if (GetPackageRegPath(t_PackageRegPath))
                    {
                        PackagePath = Marshal.PtrToStringUni(t_PackageRegPath);
                    }
                    // Freed on both the success and the false branch, since it sits after the
                    // inner if.
                    Marshal.FreeHGlobal(t_PackageRegPath);
                }
            }
            catch (Exception)
            { }

            return PackagePath;
        }
        #endregion
        

        /// <summary>
        /// 初始Gaming Center函式庫
        /// </summary>
        public static void InitialGamingCenterHelper()
        {
        }

        /// <summary>
        /// 检查是否为ROG机型
        /// HARDWARE\DESCRIPTION\System\BIOS
        /// </summary>
        public static bool IsELVAVELModel()
        {
            // Stays false when the BIOS key can't be opened.
            bool isELVAVEL = false;

            RegistryKey regkeyBIOSInfo = Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\BIOS", false);
            if (regkeyBIOSInfo != null)
            {
                // A missing BaseBoardProduct value becomes "", whose IndexOf('G') is -1, so the
                // result is false; "g531gw" becomes "G531GW" and gives index 0, so true.
                isELVAVEL = ((string)regkeyBIOSInfo.GetValue("BaseBoardProduct", "")).ToUpper().IndexOf('G') == 0;//"BaseBoardProduct" is GX531, XG5...., G531GW, etc.
                regkeyBIOSInfo.Close();
            }

            return isELVAVEL;
        }

        #region 取得Metro应用程式的图示
        /// <summary>
        /// Wraps a caller-owned icon handle; Icon.FromHandle does not take ownership, so disposing
        /// the wrapper leaves the handle for the caller to destroy. Returns null on any failure.
        /// </summary>
        public static ImageSource ConvertToImageSource(IntPtr iconHandle)
        {
            ImageSource bmpSource = null;
            
            try
            {
                using (var icon = System.Drawing.Icon.FromHandle(iconHandle))
                {
                    // The rectangle covers the whole icon, so the bitmap has the icon's own pixel
                    // size.
                    bmpSource =
                        Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height),
                                                            BitmapSizeOptions.FromEmptyOptions());
                }

            }
            catch (Exception)
            { }

            return bmpSource;
        }
        #endregion



        #region 取得指定路径执行档的图示

        /// <summary>
        /// Returns the icon Windows associates with the file, or null for a null or empty path or
        /// on any failure.
        /// </summary>
        public static ImageSource RetrieveIconFromExecuteFile(string executeFilePath)
        {
            ImageSource bmpSource = null;

            try
            {
                if (!String.IsNullOrEmpty(executeFilePath))
                {
                    //取得伺服器图示
                    using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(executeFilePath))
                    {
                        bmpSource =
                            Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height),
                                                                BitmapSizeOptions.FromEmptyOptions());
                    }
                }
            }
            catch (Exception)
            { }

            return bmpSource;
        }

        /// <summary>
        /// Tries the native full-resolution icon first; if that yields nothing, the finally block
        /// falls back to RetrieveIconFromExecuteFile, so null comes back only when both ways fail.
        /// </summary>
        public static ImageSource RetrieveLargeIconFromExecuteFile(string executeFilePath)
        {
            IntPtr IconHandle = IntPtr.Zero;
            UInt32 GetReturnLength = 0;
            ImageSource bmpSource = null;

            try
            {
                //查询伺服器的图标
                GetReturnLength = GetLargeIconFromExe(executeFilePath, ref IconHandle);

                // A zero length or a zero pointer means the native call found no icon, leaving
                // bmpSource null for the fallback.
                if (GetReturnLength > 0 && IconHandle != IntPtr.Zero)
                {
                    // The native buffer is copied into managed memory because DestoryLargeIcon
                    // releases it on the next line, while the bytes are still needed to build the
                    // Icon.
                    byte[] myByte = new byte[GetReturnLength];
                    Marshal.Copy(IconHandle, myByte, 0, (int)GetReturnLength);


                    DestoryLargeIcon(IconHandle);

                    // The copied bytes are parsed as an icon file from the stream, keeping
                    // whatever size the native side chose instead of the small associated icon.
                    using (MemoryStream m = new MemoryStream(myByte))
                    {
                        System.Drawing.Icon myIcon = new System.Drawing.Icon(m);
                        //
                        //  任意分辨率图标
                        //
                        bmpSource =
                            Imaging.CreateBitmapSourceFromHIcon(myIcon.Handle, new Int32Rect(0, 0, myIcon.Width, myIcon.Height),
                                                                BitmapSizeOptions.FromEmptyOptions());
                    }
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Runs after success, after a caught exception or after the length check failed,
                // so every failure path ends in the small-icon fallback.
                if (bmpSource == null)
                {
                    bmpSource = RetrieveIconFromExecuteFile(executeFilePath);
                }
            }

            return bmpSource;
        }

        #endregion

        #region  判断执行档是否需要以系统管理员权限执行

        /// <summary>
        /// Callback for Kernel32.EnumResourceNames, called once per resource name of the requested
        /// type; it returns true only when a manifest's requestedExecutionLevel element contains
        /// "requireAdministrator".
        /// </summary>
        public static bool EnumResNameProcFunc(IntPtr hModule, RT lpszType, IntPtr lpszName, IntPtr lParam)
        {
            bool bResult = false;

            try
            {
                //Find the Manifest information.
                IntPtr tHrsrc = Kernel32.FindResource(hModule, lpszName, lpszType);
                //
                //   把内存中某个读取伺服器路存取取得申请管理者权限的XML字串
                //   被外部权限管理软体保护, 因而改成读取XML字串内容判断是否为读取二进档资源
                //
                if (lpszType == RT.MANIFEST)
                {
                    // An empty resource is skipped, leaving the result false.
                    if (Kernel32.SizeofResource(hModule, tHrsrc) > 0)
                    {
                        //Load the Manifest file.
                        IntPtr HGlobalPtr2 = Kernel32.LoadResource(hModule, tHrsrc);
                        //
                        if (HGlobalPtr2 != IntPtr.Zero)
                        {
                            //Lock the Manifest file down in memory;
                            string xmlString = Marshal.PtrToStringAnsi(Kernel32.LockResource(HGlobalPtr2));
                            //
                            if (!String.IsNullOrEmpty(xmlString))
                            {
                                //Search the end keyword.
                                Int32 WordIndex = xmlString.IndexOf("<requestedExecutionLevel");

                                // A manifest without requestedExecutionLevel returns false, as
                                // does any text not found below.
                                if (WordIndex != -1)
                                {
                                    //Judgment is executive or not.
                                    Int32 WordIndex2 = xmlString.IndexOf("/>", WordIndex);
                                    // Handles both the self-closing form and the form with a
                                    // separate closing tag, searching only from the element's
                                    // start.
                                    if (WordIndex2 == -1)
                                    {
                                        WordIndex2 = xmlString.IndexOf("</requestedExecutionLevel>", WordIndex);
                                    }
                                    
                                    if (WordIndex2 != -1)
                                    {
                                        //Cut the word.
                                        xmlString = xmlString.Substring(WordIndex, WordIndex2 - WordIndex);
                                        //
                                        if (!String.IsNullOrEmpty(xmlString))
                                        {
                                            bResult = xmlString.Contains("requireAdministrator");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            return bResult;
        }

        /// <summary>
        /// Reports whether the file's manifest asks for administrator rights; false when the file
        /// can't be loaded or any step throws.
        /// </summary>
        public static bool RequiredAdministrator(string ExecuteFile)
        {
            bool requireAdministrator = false;

            try
            {
                //Load the file to memory first.
                //因为是直接读取某个记忆体中的档案,登录档内容不需要写入实体档案,因而速度比较快.
                IntPtr hModule = Kernel32.LoadLibraryEx(ExecuteFile, IntPtr.Zero, LoadLibraryFlags.LOAD_LIBRARY_AS_DATAFILE);
                if (hModule != IntPtr.Zero)
                {
                    //setup procedure function
                    Kernel32.EnumResNameProcDelegate lpEnumFunc = new Kernel32.EnumResNameProcDelegate(EnumResNameProcFunc);
                    // 구하고자 하는 resource type
                    requireAdministrator = Kernel32.EnumResourceNames(hModule, RT.MANIFEST, lpEnumFunc, IntPtr.Zero);

                    // Unmapped only after enumeration ends, since the callback reads resources
                    // from this module.
                    Kernel32.FreeLibrary(hModule);
                }
            }
            catch (Exception)
            { }

            return requireAdministrator;
        }

        #endregion

        #region 执行档程序

        /// <summary>
        /// Closes what each release entry names and then ends matching processes of the current
        /// user; null or empty input does nothing.
        /// </summary>
        public static void TermialProcesses(TorvoTix.ELVAVELReleaseFileListXmlHelper.ReleaseFileProcess[] releaseFileInfo)
        {
            if (releaseFileInfo != null && releaseFileInfo.Length > 0)
            {
                for (int iteProcessList = 0; iteProcessList < releaseFileInfo.Length; iteProcessList++)
                {
                    // Type "2" entries go to the Metro close call, and their FullPath is blanked
                    // so the WMI pass below skips them. This changes the caller's array.
                    if (releaseFileInfo[iteProcessList].ProcessType == "2")
                    {
                        GamingCenterHelper.CloseMetroApplication(new String[] {releaseFileInfo[iteProcessList].FullPath});
                        releaseFileInfo[iteProcessList].FullPath = "";
                    }
                    else if (releaseFileInfo[iteProcessList].ProcessType == "0")
                    {
                        GamingCenterHelper.RemoveTrayIcon(new String[] { releaseFileInfo[iteProcessList].FullPath });
                    }
                }

                var mngScope = new ManagementScope("root\\CIMV2");
                // Only processes in the same session as this one are listed, so other users'
                // sessions are not scanned.
                var myQuery = new ObjectQuery(string.Format("SELECT * FROM Win32_Process WHERE SessionId = {0}", Process.GetCurrentProcess().SessionId));
                var searcher = new ManagementObjectSearcher(mngScope, myQuery);

                if (searcher == null)
                {
                    return;
                }

                var items = searcher.Get();
                if (items == null)
                {
                    return;
                }

                // The results are copied into a list once, so the nested loop can index them many
                // times.
                var lstProcesses = items.Cast<ManagementObject>().ToList();
                // GetOwner writes its two out values, user then domain, into this array; the one
                // array is reused for every call.
                object[] OwnerInfo = new Object[2];

                // Every process is compared with every entry whose path is non-empty, so the work
                // grows with processes times entries.
                for (int iteProcessList = 0; iteProcessList < lstProcesses.Count; iteProcessList++)
                {
                    for (int iteProcessCount = 0; iteProcessCount < releaseFileInfo.Length; iteProcessCount++)
                    {
                        if (!String.IsNullOrEmpty(releaseFileInfo[iteProcessCount].FullPath))
                        {
                            // Each process and entry pair has its own try, so one failure moves on
                            // to the next pair without ending the scan.
                            try
                            {
                                String exPath = lstProcesses[iteProcessList]["ExecutablePath"] != null ? lstProcesses[iteProcessList]["ExecutablePath"].ToString() : null;
                                // Compared with ToLower on both sides, so "C:\Game\A.EXE" and
                                // "c:\game\a.exe" match; processes without an ExecutablePath are
                                // skipped.
                                if (exPath != null && releaseFileInfo[iteProcessCount].FullPath.ToLower() == exPath.ToLower())
                                {
                                     lstProcesses[iteProcessList].InvokeMethod("GetOwner", OwnerInfo);
                                     // A process is ended only when its owner's user name and
                                     // domain both equal this process's user, so another account's
                                     // copy of the same program is left running.
                                     if (OwnerInfo[0].ToString() == Environment.UserName && OwnerInfo[1].ToString() == Environment.UserDomainName)
                                     {
                                         lstProcesses[iteProcessList].InvokeMethod("Terminate", null);
                                     }
                                }
                            }
                            catch (Exception)
                            { }
                        }
                    }
                }
            }
        }
        #endregion
        #region 移除系统占用
        /// <summary>
        /// 移除TrayIcon 系统占用
        /// </summary>
        /// <param name="processPath">要移除的路径</param>
        public static void RemoveTrayIcon(String processPath)
        {
            // A null or empty path does nothing.
            if (!String.IsNullOrEmpty(processPath))
            {
                try
                {
                    IntPtr pIconProcessPath = IntPtr.Zero;
                    // The single string pointer is placed in a one-element pointer array, passed
                    // with a count of 1.
                    pIconProcessPath = Marshal.StringToHGlobalUni(processPath);
                    IntPtr pIconProcessList = Marshal.AllocHGlobal(IntPtr.Size);
                    Marshal.WriteIntPtr(pIconProcessList, pIconProcessPath);
                    CloseTrayIconWindow(pIconProcessList, 1);
                    Marshal.FreeHGlobal(pIconProcessList);
                    // The list holding the pointer is freed first, then the string it pointed to.
                    Marshal.FreeHGlobal(pIconProcessPath);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Builds a native array with one UTF-16 string pointer per name and passes its length; a
        /// null or empty array does nothing.
        /// </summary>
        public static void CloseMetroApplication(String[] serverNameList)
        {
            if (serverNameList != null && serverNameList.Length > 0)
            {
                try
                {
                    IntPtr pSystemResourceOccupancy = IntPtr.Zero;
                    // One pointer slot per name: three names on a 64-bit process need 24 bytes,
                    // written at offsets 0, 8 and 16.
                    IntPtr pSystemResourceList = Marshal.AllocHGlobal(IntPtr.Size * serverNameList.Length);
                    for (int iteProcessList = 0; iteProcessList < serverNameList.Length; iteProcessList++)
                    {
                        pSystemResourceOccupancy = Marshal.StringToHGlobalUni(serverNameList[iteProcessList]);
                        Marshal.WriteIntPtr(pSystemResourceList, IntPtr.Size * iteProcessList, pSystemResourceOccupancy);
                    }
                    CloseMetroApplications(pSystemResourceList, serverNameList.Length);
                    // Each string pointer is read back from the array to be freed, then the array
                    // itself, so nothing the loop above allocated is left after the call.
                    for (int iteProcessList = 0; iteProcessList < serverNameList.Length; iteProcessList++)
                    {
                        pSystemResourceOccupancy = Marshal.ReadIntPtr(pSystemResourceList, IntPtr.Size * iteProcessList);
                        Marshal.FreeHGlobal(pSystemResourceOccupancy);
                    }
                    Marshal.FreeHGlobal(pSystemResourceList);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Same native-array pattern as CloseMetroApplication but for CloseTrayIconWindow; the
        /// single-path overload builds a one-element array instead.
        /// </summary>
        public static void RemoveTrayIcon(String[] processPathList)
        {
            if (processPathList != null && processPathList.Length > 0)
            {
                try
                {
                    IntPtr pSystemResourceOccupancy = IntPtr.Zero;
                    IntPtr pSystemResourceList = Marshal.AllocHGlobal(IntPtr.Size * processPathList.Length);
                    for (int iteProcessList = 0; iteProcessList < processPathList.Length; iteProcessList++)
                    {
                        pSystemResourceOccupancy = Marshal.StringToHGlobalUni(processPathList[iteProcessList]);
                        Marshal.WriteIntPtr(pSystemResourceList, IntPtr.Size * iteProcessList, pSystemResourceOccupancy);
                    }
                    CloseTrayIconWindow(pSystemResourceList, processPathList.Length);
                    for (int iteProcessList = 0; iteProcessList < processPathList.Length; iteProcessList++)
                    {
                        pSystemResourceOccupancy = Marshal.ReadIntPtr(pSystemResourceList, IntPtr.Size * iteProcessList);
                        Marshal.FreeHGlobal(pSystemResourceOccupancy);
                    }
                    Marshal.FreeHGlobal(pSystemResourceList);
                }
                catch (Exception)
                { }
            }
        }

        #endregion
        /// <summary>
        /// Starts a program through the shell with its own folder as working directory; any
        /// failure, such as a missing file, is swallowed.
        /// </summary>
        public static void RunDesktopApplication(String fileName, String arguments)
        {
            try
            {
                Process myProcess = new Process();

                // Only the file name is set here; with UseShellExecute set, the shell looks for it
                // in WorkingDirectory, which is the folder part of the full path.
                myProcess.StartInfo.FileName = System.IO.Path.GetFileName(fileName);
                myProcess.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(fileName);
                myProcess.StartInfo.Arguments = arguments;
                myProcess.StartInfo.UseShellExecute = true;
                myProcess.StartInfo.CreateNoWindow = true;

                myProcess.Start();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns the account's display name, or when that is empty the user part of the SAM-style
        /// name, or an empty string when both are empty.
        /// </summary>
        public static String GetDisplayName()
        {
            String displayName = String.Empty;
            // The buffer and NameSize both start at 1024 characters, so the two agree on the
            // capacity given to GetUserNameEx.
            StringBuilder accountName = new StringBuilder(1024);
            UInt32 NameSize = 1024;
            //
            //GetUserNameEx EXTENDED_NAME_FORMAT.NameDisplay
            Secur32.GetUserNameEx(NameDisplay, accountName, ref NameSize);

            if (accountName.Length == 0)
            {
                //GetUserNameEx EXTENDED_NAME_FORMAT.NameSamCompatible
                Secur32.GetUserNameEx(NameSamCompatible, accountName, ref NameSize);

                if (accountName.Length > 0)
                {
                    displayName = accountName.ToString();
                    displayName = displayName.Substring(displayName.LastIndexOf(@"\") + 1);
                }
            }
            else
            {
                displayName = accountName.ToString();
            }

            return displayName;
        }

        /// <summary>
        /// Loads the account picture as a bitmap, or null if the path can't be built or the file
        /// can't be loaded.
        /// </summary>
        public static ImageSource LoadUserPicture()
        {
            ImageSource myPictureSource = null;
            String filePath = String.Empty;

            try
            {
                var startPath = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
                //取得正确槽位
                startPath = startPath.Substring(0, startPath.IndexOf(":") + 2);
                //写入Path to User Account
                startPath = startPath + @"ProgramData\Microsoft\User Account Pictures";
                //
                FileInfo userInfo = new FileInfo(startPath + @"\" + Environment.UserName + ".dat");
                //判断有没有客制化档案
                if (!userInfo.Exists || userInfo.Length == 0)
                {
                    filePath = startPath + @"\user.bmp";
                }
                else
                {
                    filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    filePath = filePath + @"\Temp\" + Environment.UserDomainName + Environment.UserName + ".bmp";
                }
                //Read the User Picture
                myPictureSource = new BitmapImage(new Uri(filePath, UriKind.Absolute));
            }
            catch (Exception)
            { }

            return myPictureSource;
        }
        
        /// <summary>
        /// Renders the image at its WPF size and writes it to the given path as PNG; any failure is
        /// swallowed.
        /// </summary>
        public static void SavePNGImageFromImageSource(string ThumbnailPath, ImageSource imageSource)
        {
            try
            {
                FileStream stream = new FileStream(ThumbnailPath, FileMode.OpenOrCreate);

                //按分辨率渲染
                DrawingVisual v = new DrawingVisual();
                DrawingContext dc = v.RenderOpen();
                // The drawing fills a rectangle of the source's device-independent width and
                // height.
                dc.DrawImage(imageSource, new Rect(new System.Windows.Size(imageSource.Width, imageSource.Height)));
                dc.Close();
                // At 96 DPI one device-independent unit is one pixel, so a 48 by 48 image gives a
                // 48 by 48 pixel PNG; fractional sizes are cut down by the int casts, 32.7
                // becoming 32.
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)imageSource.Width, (int)imageSource.Height, 96, 96,
                                                                PixelFormats.Default);
                bmp.Render(v);

                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(stream);
                stream.Close();
                stream.Dispose();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Takes a bitmap already on the clipboard, copies its top-left ScreenPixelWidth by
        /// ScreenPixelHeight area and saves it as BMP. The WPF clipboard must be used from an STA
        /// thread, and exceptions here are not caught.
        /// </summary>
        public static void SavePrintScreen(String SaveImagePath, int ScreenPixelWidth, int ScreenPixelHeight)
        {
            //----------------------------------------------------- 採擷螢幕

            //從剪貼簿取得螢幕圖像
            IDataObject data = Clipboard.GetDataObject();

            //如果剪貼簿內容為點陣圖
            if (data.GetDataPresent(DataFormats.Bitmap, true))
            {
                //取得點陣圖物件
                InteropBitmap bmp = data.GetData(DataFormats.Bitmap, true) as InteropBitmap;

                // Clipboard content that is not an InteropBitmap is ignored, and nothing is saved.
                if (bmp != null)
                {
                    /*———————————— 建立儲存點陣圖內容的空間 ———————————*/

                    //記憶體內暫存的點陣圖（用於儲存影像）
                    System.Drawing.Bitmap savebmp = new System.Drawing.Bitmap(ScreenPixelWidth, ScreenPixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    //
                    //用於向暫存點陣圖中繪製影像的圖像物件
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(savebmp);
                    //
                    //內容區域
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, ScreenPixelWidth, ScreenPixelHeight);

                    //將剪貼簿中的影像繪製到暫存的點陣圖中
                    System.IO.MemoryStream stream = new System.IO.MemoryStream();

                    // The WPF bitmap is encoded to PNG in memory so System.Drawing can load it;
                    // Seek(0) rewinds the stream so the Bitmap constructor reads from the start.
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bmp));
                    encoder.Save(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    System.Drawing.Bitmap testBitmap2 = new System.Drawing.Bitmap(stream);
                    // Copies the source area of the given size into the 32-bit target; a source
                    // smaller than that leaves the rest of the target unfilled.
                    g.DrawImage(testBitmap2, rect, 0, 0, ScreenPixelWidth, ScreenPixelHeight, System.Drawing.GraphicsUnit.Pixel);

                    //將點陣圖儲存至檔案（若檔案不存在將會自動建立）
                    savebmp.Save(SaveImagePath, System.Drawing.Imaging.ImageFormat.Bmp);
                }
            }
        }


        /// <summary>
        /// True unless the policy key holds a non-zero NoTrayItemsDisplay; a missing key or value
        /// counts as enabled.
        /// </summary>
        public static bool GetTrayIconAreaStatus()
        {
            bool isEnableTrayIconArea = true;

            RegistryKey myRegkey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer", false);
            if (myRegkey != null)
            {
                // The value is cast to Int32, so it must be stored as a DWORD; 0 gives true and 1
                // gives false.
                isEnableTrayIconArea = !Convert.ToBoolean((Int32)myRegkey.GetValue("NoTrayItemsDisplay", 0));
                myRegkey.Close();
            }

            return isEnableTrayIconArea;
        }


        public static bool GetToastNotificationStatus()
        {
            // Stays true when the PushNotifications key does not exist.
            bool isEnableToastNotificationOpen = true;

            RegistryKey myRegkey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\PushNotifications", false);
            if (myRegkey != null)
            {
                // A missing value defaults to 1, which means enabled. This reads ToastEnabled
                // under PushNotifications, where SettingToastNotification writes it.
                isEnableToastNotificationOpen = Convert.ToBoolean((Int32)myRegkey.GetValue("ToastEnabled", 1));
                myRegkey.Close();
            }

            return isEnableToastNotificationOpen;
        }

        /// <summary>
        /// Rewrites one byte per step in the IconStreams blob and saves the whole blob back;
        /// nothing happens when the key or the value is missing.
        /// </summary>
        public static void SettingTrayIconAreaStatus(bool IsHideTrayIcon)
        {
            byte[] regValue = null;

            RegistryKey regkHideTrayIcon = Registry.CurrentUser.OpenSubKey("Software\\Classes\\Local Settings\\Software\\Microsoft\\Windows\\CurrentVersion\\TrayNotify", true);
            if (regkHideTrayIcon != null)
            {
                regValue = (byte[])regkHideTrayIcon.GetValue("IconStreams", null);
                if (regValue != null)
                {
                    // Adding the loop's steps to the 528 in the body makes each step 1640 bytes:
                    // the bytes changed are at 548, 2188, 3828 and so on.
                    for (int i = 20; i < regValue.Length; i += 4, i += 512, i += 592, i += 4)
                    {
                        // The bounds check must follow this addition, because the loop test ran on
                        // the index from before it; with a 3000-byte blob, 548 and 2188 are
                        // changed and 3828 ends the loop.
                        i += 528;
                        if (i >= regValue.Length)
                        {
                            break;
                        }

                        // Hiding writes 0x02 at each of those offsets and showing writes 0x01.
                        if (IsHideTrayIcon)
                        {
                            regValue[i] = 0x02;
                        }
                        else
                        {
                            regValue[i] = 0x01;
                        }
                    }
                    // The whole blob, changed bytes and all, is written back as binary.
                    regkHideTrayIcon.SetValue("IconStreams", regValue, RegistryValueKind.Binary);
                }
                regkHideTrayIcon.Close();
            }
        }

        /// <summary>
        /// Writes the policy that GetTrayIconAreaStatus reads, so the two stay opposite: enabling
        /// stores 0, disabling stores 1. The key is opened and not created, so nothing is written
        /// when it is missing.
        /// </summary>
        public static void EnableTrayIconArea(bool IsEnableTrayIconArea)
        {
            //NoTrayItemsDisplay HKCU\Software\Microsoft\Windows\CurrentVersion\Policies\Explorer DWORD FALSE/TRUE (0/1)
            RegistryKey regkeyTrayIconArea = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer", true);
            if (regkeyTrayIconArea != null)
            {
                if (IsEnableTrayIconArea)
                {
                    regkeyTrayIconArea.SetValue("NoTrayItemsDisplay", 0, RegistryValueKind.DWord);
                }
                else
                {
                    regkeyTrayIconArea.SetValue("NoTrayItemsDisplay", 01, RegistryValueKind.DWord);
                }
                regkeyTrayIconArea.Close();
            }
         }

        /// <summary>
        /// Writes both toast values together in opposite sense: enabling stores
        /// NoToastApplicationNotification 0 and ToastEnabled 1, disabling the reverse.
        /// GetToastNotificationStatus reads only ToastEnabled.
        /// </summary>
        public static void SettingToastNotification(bool IsEnableToastNotification)
        {
            //NoToastApplicationNotification HKCU\Software\Microsoft\Windows\CurrentVersion\PushNotifications DWORD FALSE (0)
            //ToastEnabled HKCU\Software\Microsoft\Windows\CurrentVersion\PushNotifications DWORD TRUE (1)
            RegistryKey regkeyToastNotification = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\PushNotifications", true);
            // OpenSubKey does not create the key, so nothing is written when it is missing.
            if (regkeyToastNotification != null)
            {
                if (IsEnableToastNotification)
                {
                    regkeyToastNotification.SetValue("NoToastApplicationNotification", 0, RegistryValueKind.DWord);
                    regkeyToastNotification.SetValue("ToastEnabled", 1, RegistryValueKind.DWord);
                }
                else
                {
                    regkeyToastNotification.SetValue("NoToastApplicationNotification", 1, RegistryValueKind.DWord);
                    regkeyToastNotification.SetValue("ToastEnabled", 0, RegistryValueKind.DWord);
                }

                regkeyToastNotification.Close();
            }
        }

        /// <summary>
        /// Lists the local folders open in Explorer windows and returns their count; the out array
        /// holds the same paths for ReOpenExplorerWindows.
        /// </summary>
        public static int GetCurrentOpenExplorerPath(out string[] pathList)
        {
            var currentOpenFolder = new List<string>();
            // Lowercased so it can be compared with each window's lowercased FullName, for example
            // "c:\windows\explorer.exe".
            var windowsPath = Environment.GetFolderPath(Environment.SpecialFolder.Windows).ToLower() + @"\explorer.exe";
            dynamic clsId = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));

            try
            {
                dynamic allWindows = clsId.Windows();

                for (int idx = 0; idx < allWindows.Count; idx++)
                {
                    dynamic oIe = allWindows.Item(idx);
                    if (oIe != null)
                    {
                        var exePath = (string)(oIe.FullName);
                        if (exePath != null && !string.Empty.Equals(exePath))
                        {
                            // The shell window list can hold windows of other programs; only those
                            // whose host is the Windows folder's explorer.exe are kept.
                            if (exePath.ToLower() == windowsPath)
                            {
                                var pathString = (string)oIe.LocationURL;
                                if (!string.Empty.Equals(pathString) && Uri.IsWellFormedUriString(pathString, UriKind.Absolute))
                                {
                                    currentOpenFolder.Add(new Uri(pathString).LocalPath);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {                
                // Runs even when the loop throws: the COM object is released and pathList is set
                // to what was gathered, though the exception still reaches the caller.
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(clsId);
                pathList = currentOpenFolder.ToArray();
            }

            return currentOpenFolder.Count;
        }

        /// <summary>
        /// Opens each saved folder minimized, skipping empty strings; a null array does nothing.
        /// </summary>
        public static void ReOpenExplorerWindows(string[] currentOpenFolder)
        {
            if (currentOpenFolder != null)
            {
                // One ProcessStartInfo is reused, and only FileName changes between starts.
                ProcessStartInfo startinfo = new ProcessStartInfo();

                for (int idx = 0; idx < currentOpenFolder.Length; idx++)
                {
                    if (currentOpenFolder[idx] != string.Empty)
                    {
                        startinfo.FileName = currentOpenFolder[idx];                       
                        startinfo.WindowStyle = ProcessWindowStyle.Minimized;
                        // Not wrapped in a try, so a folder that no longer exists throws and the
                        // rest of the list is not opened.
                        Process.Start(startinfo);                        
                    }
                }
            }
        }

        /// <summary>
        /// Nested, so callers write GamingCenterHelper.TOUCH_PAD_CONTROL; DISABLE is 0 and so is
        /// the default value of an unset field of this type.
        /// </summary>
        public enum TOUCH_PAD_CONTROL
        {
            STATUS = 2,
            ENABLE = 1,
            DISABLE = 0,
            DOTCHANG = -1
        }
    }
}
