/*
 * Gathers machine details for display: the user name through Secur32, the board model, CPU name,
 * CPU clock and one installed program's version from the local-machine registry, and disk and
 * memory totals through Kernel32. Each registry reader opens the hive, reads one value with a
 * fallback, swallows any exception and closes its keys. DisplaySystemInformation calls
 * RetriveSystemInfo, which fills private holder objects through GetAvailableDiskSize and
 * GetAvailableMemorySize and turns them into GB figures. Callers set GBString and availableString
 * before formatting; string.Format renders a null one as empty text.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.IO;
using BriveriaWin32API;

namespace TelvoTro.ELVAVELSystemInformation
{
	public class SystemInformationHelper
	{
        /// <summary>
        /// Unit label placed after every number in the formatted disk and memory strings.
        /// </summary>
        public static string GBString;
        public static string availableString;


        /// <summary>
        /// Asks first for the SAM-compatible name, such as "PC\guest", and returns it with its
        /// prefix kept. Only when that leaves the buffer empty does it ask for the display name and
        /// keep the text after the last backslash. A name without a backslash gets LastIndexOf of
        /// -1, so Substring(0) keeps it whole.
        /// </summary>
        public static string GetDisplayName()
        {
            string displayUserName = string.Empty;
            //NameSamCompatible 3      NameDisplay 2
            EXTENDED_NAME_FORMAT format = EXTENDED_NAME_FORMAT.NameDisplay;
            EXTENDED_NAME_FORMAT format1 = EXTENDED_NAME_FORMAT.NameSamCompatible;
            // The buffer holds 1024 characters, and nSize passes that capacity by reference to the
            // native call.
            StringBuilder userName = new StringBuilder(1024);
            uint nSize = 1024;
            //尝试以SamCompatible方式获取用户名--通过该方式可以获取本地用户，如guest，administarator等
            int ret = Secur32.GetUserNameEx((int)format1, userName, ref nSize);
            // The choice rests on the buffer's contents, not on the returned ret.
            if (userName.Length == 0)
            {
                ret = Secur32.GetUserNameEx((int)format, userName, ref nSize);
                if (userName.Length > 0)
                {
                    displayUserName = userName.ToString();
                    displayUserName = displayUserName.Substring(displayUserName.LastIndexOf(@"\") + 1);
                }
            }
            else
            {
                displayUserName = userName.ToString();
            }
            return displayUserName;
        }

		public static string ProduceModel()
		{
			RegistryKey loadKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
			// This default survives only when the hive or the BIOS key cannot be opened, or the
			// value is not a string and the cast throws. A key that lacks the value yields "", so
			// the result is then empty.
			string model = "GX700";
			if (loadKey != null)
			{
				RegistryKey bootKey = null;
				try
				{
					bootKey = loadKey.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\BIOS", false);

					if (bootKey != null)
					{
						model = (string)bootKey.GetValue("BaseBoardProduct", "");
						bootKey.Close();
					}
				}
				catch (System.Exception ex)
				{
				}
				// Runs after the try whether or not the read threw, because the catch swallows the
				// exception.
				loadKey.Close();
			}
			return model;
		}

		public static string ProcessorName()
		{
			RegistryKey loadKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
			string processor = string.Empty;

			if (loadKey != null)
			{
				RegistryKey bootKey = null;
				try
				{
					// Only the first processor's key is read.
					bootKey = loadKey.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0", false);
                    if (bootKey != null)
                    {
                        processor = (string)bootKey.GetValue("ProcessorNameString", string.Empty);
                        bootKey.Close();
                    }
				}
				catch (Exception ex)
				{
				}
				loadKey.Close();
			}
			return processor;
		}

		public static string ELVAVELGaminCenterVersion()
		{
			// Registry32 selects the 32-bit view, so on 64-bit Windows the read goes through the
			// redirected 32-bit software branch.
			RegistryKey loadKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
			string version = string.Empty;
			if (loadKey != null)
			{
				RegistryKey bootKey = null;
				try
				{
					bootKey = loadKey.OpenSubKey("Software\\Briveria\\ELVAVEL Gaming Center", false);
					if (bootKey != null)
					{
						version = (string)bootKey.GetValue("DisplayVersion", string.Empty);
						bootKey.Close();
					}
				}
				catch (Exception ex)
				{
				}
				loadKey.Close();
			}
			return version;
		}

		public static int CPUMaximFreq()
		{
			RegistryKey loadKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
			// 3000 is returned when the key or the value is missing. A "~MHz" value that does not
			// unbox to int throws inside the try and also leaves 3000.
			int maxFreq = 3000;
			if (loadKey != null)
			{
				RegistryKey bootKey = null;
				try
				{
					bootKey = loadKey.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0", false);
					if (bootKey != null)
					{
						maxFreq = (int)bootKey.GetValue("~MHz", 3000);
						bootKey.Close();
					}
				}
				catch (Exception ex)
				{
				}
				loadKey.Close();
			}
			return maxFreq;
		}

        /// <summary>
        /// Holds byte sums and whole-GB figures filled by GetAvailableDiskSize.
        /// </summary>
        private class DiskAvailableSize
        {
            public UInt64 disk_totalDiskSum;
            public UInt64 disk_usedDiskSum;
            public UInt64 disk_totalDiskGB;
            public UInt64 disk_usedDiskGB;
            public UInt64 disk_freeDiskGB;
        }

        private class MemAvailableSize
        {
            public double mem_totalMemoryGB;
            public UInt64 mem_ullTotalPhys;
            public double mem_usedMemory;
            public double mem_usedMemoryGB;
        }


        public static void DisplaySystemInformation(out String DiskVolume,
            out String MemoryUtilization)
        {
            UInt64 TotalDiskSize;
            UInt64 AvailableDiskSize;
            double TotalMemorySize;
            double AvailableMemorySize;
            RetriveSystemInfo(out TotalDiskSize, out AvailableDiskSize, out TotalMemorySize, out AvailableMemorySize);
            // With a total of 476, an available figure of 300, GBString "GB" and availableString
            // "available", this gives "476GB HD ( 300 GB available )".
            DiskVolume = string.Format("{0}{1} HD ( {2} {3} {4} )", TotalDiskSize, GBString, AvailableDiskSize, GBString, availableString);
            // The doubles use the current culture's decimal separator.
            MemoryUtilization = string.Format("{0}{1} RAM ( {2} {3} {4} )", TotalMemorySize.ToString(), GBString, AvailableMemorySize.ToString(), GBString, availableString);
        }

        /// <summary>Get the system info</summary>
        /// <param name="TotalDiskSize">out param,the size of the totalDisk size</param>
        /// <param name="AvailableDiskSize">out param,the size of the available Disk size</param>
        /// <param name="TotalMemorySize">out param,the size of the totalMemory size</param>
        /// <param name="AvailableMemorySize">out param,the size of the Available memory size</param>
        public static void RetriveSystemInfo(out UInt64 TotalDiskSize,
            out UInt64 AvailableDiskSize, 
            out double TotalMemorySize, 
            out double AvailableMemorySize)
        {
            DiskAvailableSize deskAvaliableStruct = new DiskAvailableSize();
            GetAvailableDiskSize(ref deskAvaliableStruct);
            TotalDiskSize = deskAvaliableStruct.disk_totalDiskGB;
            // Available space is whole total GB minus whole used GB, each floored on its own. For
            // example, 1.9 GB total and 0.5 GB used give 1 and 0, so 1 GB is reported available.
            AvailableDiskSize = TotalDiskSize - deskAvaliableStruct.disk_usedDiskGB;

            MemAvailableSize memAvailableStruct = new MemAvailableSize();
            GetAvailableMemorySize(ref memAvailableStruct);
            TotalMemorySize = memAvailableStruct.mem_totalMemoryGB;
            AvailableMemorySize = TotalMemorySize - memAvailableStruct.mem_usedMemoryGB;
        }

        /// <summary>
        /// A memory-only variant that skips drive enumeration.
        /// </summary>
        public static void RetriveSystemInfo(out double TotalMemorySize,out double AvailableMemorySize)
        {
            MemAvailableSize memAvailableStruct = new MemAvailableSize();
            GetAvailableMemorySize(ref memAvailableStruct);
            TotalMemorySize = memAvailableStruct.mem_totalMemoryGB;
            AvailableMemorySize = TotalMemorySize - memAvailableStruct.mem_usedMemoryGB;
        }

        /// <summary>
        /// Sums every fixed drive whose GetDiskFreeSpaceEx call succeeds and skips any drive whose
        /// call fails. "Used" counts bytes not available to the caller, so space held back by a
        /// quota counts as used. With no drives, every field keeps its zero.
        /// </summary>
        private static void GetAvailableDiskSize(ref DiskAvailableSize size)
        {
            UInt64 FreeBytesAvailable = 0;
            UInt64 TotalNumberOfBytes = 0;
            UInt64 TotalNumberOfFreeBytes = 0;

            UInt64 disk_totalBytesAvailable = 0;
            UInt64 disk_totalNumberOfBytes = 0;
            UInt64 disk_totalNumberOfFreeBytes = 0;

            DriveInfo[] drives = DriveInfo.GetDrives();

            if (drives.Length > 0)
            {
                foreach (DriveInfo d in drives)
                {
                    if(d.DriveType == DriveType.Fixed)
                    {
                        if(Kernel32.GetDiskFreeSpaceEx (d.Name,  ref FreeBytesAvailable, ref TotalNumberOfBytes, ref TotalNumberOfFreeBytes))
                        {
                            disk_totalBytesAvailable += FreeBytesAvailable;
                            disk_totalNumberOfBytes += TotalNumberOfBytes;
                            disk_totalNumberOfFreeBytes += TotalNumberOfFreeBytes;
                        }
                    }
                }

                size.disk_totalDiskSum = disk_totalNumberOfBytes ;
                size.disk_usedDiskSum = disk_totalNumberOfBytes - disk_totalBytesAvailable;
                // Integer division floors the result: 500,107,862,016 bytes is about 465.76 GB and
                // becomes 465.
                size.disk_totalDiskGB = disk_totalNumberOfBytes / 1024 / 1024 / 1024;
                size.disk_usedDiskGB = (disk_totalNumberOfBytes - disk_totalBytesAvailable) / 1024 / 1024 / 1024;
            }
        }

        private static void GetAvailableMemorySize(ref MemAvailableSize size)
        {
            MEMORYSTATUSEX memStatus = new MEMORYSTATUSEX();
            bool isSuccessCallKernel32Dll = Kernel32.GlobalMemoryStatusEx(memStatus);

            if (isSuccessCallKernel32Dll == true)
            {
                // Rounds to one decimal: 17,094,868,992 bytes is about 15.921 GB, times 10 rounds
                // to 159, so 15.9.
                size.mem_totalMemoryGB =  Math.Round(memStatus.ullTotalPhys / 1024.00 / 1024.00 / 1024.00 * 10.0) / 10.0;
                size.mem_ullTotalPhys = memStatus.ullTotalPhys;
                double memAvailableSize = Math.Round(memStatus.ullAvailPhys / 1024.00 / 1024.00 / 1024.00 * 10.0) / 10.0;
                // Used memory is the rounded total minus the rounded available memory, so the
                // caller's subtraction gets the rounded available figure back. If the native call
                // fails, every field stays 0.
                size.mem_usedMemoryGB = size.mem_totalMemoryGB - memAvailableSize;
            }
        }
    }
}
