/*
 * Builds XML payloads that describe three gaming profiles, each with a name and an icon, and keeps
 * the icon bytes in memory so they can be read back by profile index. GetGamingProfileInfo
 * produces a full snapshot and records each profile's name and an MD5 hash of its icon in the
 * caller's status table. GetChangeGamingProfile later compares the current settings against that
 * table, updates it and emits only the profiles whose name or icon changed. Both calls reload the
 * resource assembly and the hash object, and they first clear every cached icon through
 * UnInitiaClass. As a result, only icons picked up by the latest call can be read through
 * HaveProfileIconResource and GetProfileIconResource.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TorvoTix.ROGGamingProfileXmlHelper;
using System.Windows;
using BriveriaWin32API;
using System.Diagnostics;
using TorvoTix.ELVAVELMachineInformationXMLHelper;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace SelriNia
{
    public class GamingProfileNotifyClass
    {

        /// <summary>
        /// Folder for custom profile icons under the common application data folder. It ends in a
        /// backslash so that a file name can be appended directly.
        /// </summary>
        private String DataDirectory;

        // Default 
        private string[] DefaultIcon = { "", "Image/briveria_rog_ic_gamingprofile1.png", "Image/briveria_rog_ic_gamingprofile2.png", "Image/briveria_rog_ic_gamingprofile3.png" };

        // Formate String
        private string DefaultFormateString = "Profile {0}";

        // Image Source
        private MemoryStream[] IconUMS = new MemoryStream[3 + 1];

        /// <summary>
        /// Backslash-prefixed DLL file name that is appended to the executable's folder to locate
        /// the resource assembly holding the default icons.
        /// </summary>
        private string g_UsedUIResource;

        /// <summary>
        /// asm, res and ha are created at the start of each Get call and released by UnInitiaClass.
        /// IconUMS slots are used only at indexes 1 to 3, matching DefaultIcon, whose entry 0 is
        /// empty.
        /// </summary>
        private Assembly asm;
        private System.Resources.ResourceSet res;
        private HashAlgorithm ha;
        /// <summary>
        /// Only sets up paths and the name template; no icons are loaded until a Get method runs. A
        /// localized Profile string replaces the template and is later used as a format string with
        /// the index as its argument, so without a {0} placeholder every unnamed profile gets the
        /// same text.
        /// </summary>
        public GamingProfileNotifyClass(string UsedUIResource = "ROG_UIResource_HD")
        {
            // 初始化 資料路徑
            DataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\BRIVERIA\\ValraRen\\GameProfile\\";

            // UI Resource
            g_UsedUIResource = @"\" + UsedUIResource + @".dll";




            // 讀取
            String ProfileName = GetDefaultProfileName();
            // if read success, DefaultFormateString replace ProfileName
            if (!string.IsNullOrEmpty(ProfileName))
                DefaultFormateString = ProfileName;
        }

        /// <summary>
        /// Finalization runs the same cleanup as UnInitiaClass.
        /// </summary>
        ~GamingProfileNotifyClass()
        {
            UnInitiaClass();
        }

        /// <summary>
        /// Can run any number of times, because each slot and field is null-checked and then set to
        /// null. Slot 0 is skipped since it is never filled.
        /// </summary>
        public void UnInitiaClass()
        {
            if (IconUMS != null)
            {
                for (int index = 1; index < IconUMS.Length; index++)
                {
                    if (IconUMS[index] != null)
                        IconUMS[index].Close();
                    IconUMS[index] = null;
                }
            }

            if (ha != null)
            {
                ha.Clear();
                ha.Dispose();
            }
            if (res != null)
            {
                res.Dispose();
            }
            ha = null;
            res = null;
            asm = null;
        }


        private String GetDefaultProfileName()
        {
            try
            {
                // Loads the dictionary for the current UI culture, for example
                // ../Language/en-US.xaml. A missing file, a missing Profile key or any other
                // failure is swallowed and yields null.
                ResourceDictionary dictionaryLanguage = Application.LoadComponent(new System.Uri("../Language/" + CultureInfo.CurrentUICulture.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                if (dictionaryLanguage != null)
                    return dictionaryLanguage["Profile"].ToString();

            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// 取出目前設定的GamingProfile
        /// 於正常設定中使用
        /// </summary>
        /// <param name="InitialProfileStatus">Profile設定目前狀態資訊</param>
        /// <returns>設定XML 資料</returns>
        public byte[] GetGamingProfileInfo(ref string[,] InitialProfileStatus)
        {
            int iLaunchApplicationItemIndex = 0;
            string ProfileName = null;

            try
            {

                ELVAVELGamingProfileNotifyXmlHelper xmlHelper = new ELVAVELGamingProfileNotifyXmlHelper();
                string iconFileName = null;

                // Clears every cached icon stream and the previous resource set before reloading,
                // so the cache reflects only this snapshot.
                UnInitiaClass();

                // The resource assembly is expected next to the running executable, and only its
                // first manifest resource is read as the resource set.
                asm = Assembly.LoadFile(System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + g_UsedUIResource);
                res = new System.Resources.ResourceSet(asm.GetManifestResourceStream(asm.GetManifestResourceNames()[0]));
                ha = HashAlgorithm.Create("MD5");


                ROGGamingProfile cgp = new ROGGamingProfile("GamingProfile.xml");

                // The status table needs at least four rows and two columns, and row 0 is unused.
                // Column 0 holds the reported name; column 1 holds the icon index text or, once an
                // icon is loaded, its MD5 hash.
                for (int index = 1; index <= 3; index++)
                {
                    cgp.SelectProfileIndex = index;
                    ProfileName = cgp.ProfileName;

                    // if ProfileName is empty or null, formatted default ProfileName
                    // default Profile : Profile 1
                    if (String.IsNullOrEmpty(ProfileName))
                        ProfileName = string.Format(DefaultFormateString, index);

                    xmlHelper.AddElement("Profile" + index, true);
                    xmlHelper.ProfileIndex = index.ToString();

                    // Store ProfileName Status
                    InitialProfileStatus[index, 0] = ProfileName;
                    // Set ProfileName
                    xmlHelper.ProfileName = ProfileName;

                    // Column 1 starts as the icon index text and is overwritten below with a hash
                    // if any icon bytes are loaded.
                    iLaunchApplicationItemIndex = cgp.LaunchApplicationIconIndex;
                    InitialProfileStatus[index, 1] = iLaunchApplicationItemIndex.ToString();
                    // If Index = 4 + custom Image exit , Check Image content 
                    if (iLaunchApplicationItemIndex == 4)
                    {
                        // Icon index 4 selects a custom picture named after the profile, for
                        // example 2.png in DataDirectory for profile 2. If the file is missing or
                        // unreadable, the slot stays null and the default icon below is used
                        // instead.
                        iconFileName = DataDirectory + index + ".png";

                        if (File.Exists(iconFileName))
                            using (FileStream iconStream = new FileStream(iconFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {

                                if (iconStream.CanRead)
                                {
                                    if (IconUMS[index] != null)
                                    {
                                        IconUMS[index].Close();
                                        IconUMS[index] = null;
                                    }
                                    IconUMS[index] = new MemoryStream((int)iconStream.Length);
                                    iconStream.CopyTo(IconUMS[index]);

                                    
                                    xmlHelper.IconSize = IconUMS[index].Length;
                                    // The stream is rewound before hashing because CopyTo leaves
                                    // it at the end. ComputeHash reads to the end again, so
                                    // readers must rewind later through HaveProfileIconResource.
                                    IconUMS[index].Position = 0;
                                    // BitConverter.ToString renders the 16 MD5 bytes as
                                    // hyphen-separated hex pairs, 47 characters in all.
                                    InitialProfileStatus[index, 1] = BitConverter.ToString(ha.ComputeHash(IconUMS[index])); 
                                }

                                iconStream.Close();
                            }
                    }


                    // If customer icon is null, use default icon
                    if (IconUMS[index] == null)
                        using (UnmanagedMemoryStream bg = res.GetObject(DefaultIcon[index], true) as UnmanagedMemoryStream)
                        {
                            // Default icons are looked up in the resource set by case-insensitive
                            // name. A missing resource leaves the slot empty and reports an icon
                            // size of 0.
                            if (bg == null)
                            {
                                xmlHelper.IconSize = 0;
                            }
                            else
                            {
                                if (IconUMS[index] != null)
                                {
                                    IconUMS[index].Close();
                                    IconUMS[index] = null;
                                }
                                IconUMS[index] = new MemoryStream((int)bg.Length);
                                bg.CopyTo(IconUMS[index]);

                                
                                xmlHelper.IconSize = IconUMS[index].Length;
                                IconUMS[index].Position = 0;
                                InitialProfileStatus[index, 1] = BitConverter.ToString(ha.ComputeHash(IconUMS[index]));
                                bg.Close();

                            }
                        }
                }
                return xmlHelper.GetBytes();
            }
            catch (Exception)
            {
                // Any failure in loading, reading or hashing drops all cached icons and returns
                // null instead of a partial payload.
                UnInitiaClass();
                return null;

            }

        }

        /// <summary>
        /// 設定Profile資訊，於Profile變更時使用
        /// </summary>
        /// <param name="InitialProfileStatus">Profile設定目前狀態資訊</param>
        /// <returns>設定XML 資料</returns>
        public byte[] GetChangeGamingProfile(string[,] InitialProfileStatus)
        {
            // Compares each profile against the status table filled by GetGamingProfileInfo or by
            // an earlier call here, and updates it in place. IconSize above 0 marks a changed
            // icon, and a profile enters the payload when its icon changed or its name differs
            // from column 0. Returns null when nothing changed or on error.
            int iLaunchApplicationItemIndex = 0;
            string ProfileName = null;
            string ImageHashNew = null;
            long IconSize = 0;


            try
            {

                ELVAVELGamingProfileNotifyXmlHelper xmlHelper = new ELVAVELGamingProfileNotifyXmlHelper();
                string iconFileName = null;
                // All cached icons are cleared first, so after this call only the icons reported
                // as changed can be read back.
                UnInitiaClass();

                asm = Assembly.LoadFile(System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + g_UsedUIResource);
                res = new System.Resources.ResourceSet(asm.GetManifestResourceStream(asm.GetManifestResourceNames()[0]));
                ha = HashAlgorithm.Create("MD5");


                ROGGamingProfile cgp = new ROGGamingProfile("GamingProfile.xml");

                for (int index = 1; index <= 3; index++)
                {
                    cgp.SelectProfileIndex = index;
                    // Reset for each profile so that a change found at one index does not carry
                    // over to the next.
                    IconSize = 0;
                    ImageHashNew = null;

                    ProfileName = cgp.ProfileName;

                    // if ProfileName is empty or null, formatted default ProfileName
                    // default Profile : Profile 1
                    if (String.IsNullOrEmpty(ProfileName))
                    {
                        ProfileName = string.Format(DefaultFormateString, index);
                    }

                    iLaunchApplicationItemIndex = cgp.LaunchApplicationIconIndex;
                    // If Index = 4 + custom Image exit , Check Image content 
                    if (iLaunchApplicationItemIndex == 4)
                    {

                        iconFileName = DataDirectory + index + ".png";

                        if (File.Exists(iconFileName))
                            using (FileStream iconStream = new FileStream(iconFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            {

                                if (iconStream.CanRead)
                                {
                                    if (IconUMS[index] != null)
                                    {
                                        IconUMS[index].Close();
                                        IconUMS[index] = null;
                                    }
                                    IconUMS[index] = new MemoryStream((int)iconStream.Length);
                                    iconStream.CopyTo(IconUMS[index]);

                                    IconUMS[index].Position = 0;
                                    // The custom file is kept only when its hash differs from
                                    // column 1. An unchanged file leaves IconSize at 0, and its
                                    // stream is closed just below.
                                    ImageHashNew = BitConverter.ToString(ha.ComputeHash(IconUMS[index]));
                                    if (ImageHashNew != InitialProfileStatus[index, 1])
                                    {
                                        IconUMS[index].Position = 0;
                                        InitialProfileStatus[index, 1] = ImageHashNew;
                                        IconSize = IconUMS[index].Length;
                                    }
                                }

                                iconStream.Close();
                                //if no Icon , cancel bitmap
                                if (IconSize == 0)
                                {
                                    if (IconUMS[index] != null)
                                        IconUMS[index].Close();
                                    IconUMS[index] = null;
                                }
                            }
                    }
                    else
                        // If customer icon is null, use default icon
                        if (InitialProfileStatus[index, 1] != iLaunchApplicationItemIndex.ToString())
                    {
                        // For built-in icons, column 1 holds the icon index text, and the default
                        // image is reloaded only when that text differs, for example after a
                        // switch from a custom picture, whose column holds a hash, to icon 2.
                        using (UnmanagedMemoryStream bg = res.GetObject(DefaultIcon[index], true) as UnmanagedMemoryStream)
                        {
                            if (bg == null)
                            {
                                // Clearing column 1 makes the comparison differ again on the next
                                // call, so a missing resource is tried again.
                                InitialProfileStatus[index, 1] = null;
                                IconSize = 0;
                            }
                            else
                            {
                                if (IconUMS[index] != null)
                                {
                                    IconUMS[index].Close();
                                    IconUMS[index] = null;
                                }
                                IconUMS[index] = new MemoryStream((int)bg.Length);
                                bg.CopyTo(IconUMS[index]);
                                bg.Close();

                                
                                // Unlike the snapshot path, a built-in icon is remembered here by
                                // its index text, not by its hash.
                                InitialProfileStatus[index, 1] = iLaunchApplicationItemIndex.ToString();
                                IconSize = IconUMS[index].Length;

                            }
                        }

                    }

                    //if Icon Change or ProfileName change, return xml
                    if ((IconSize > 0) || (ProfileName != InitialProfileStatus[index, 0]))
                    {
                        // A name change alone produces an element without an icon size; IconSize
                        // is set only when the icon changed.
                        xmlHelper.AddElement("Profile" + index, true);
                        xmlHelper.ProfileIndex = index.ToString();


                        // Store ProfileName Status
                        InitialProfileStatus[index, 0] = ProfileName;
                        // Set ProfileName
                        xmlHelper.ProfileName = ProfileName;

                        if (IconSize > 0)
                            xmlHelper.IconSize = IconSize;
                    }
                }


                // If xml is null,return null
                if (xmlHelper.Count > 0)
                    return xmlHelper.GetBytes();

            }
            catch (Exception)
            {
                // Errors release every cache and fall through to the null return.
                UnInitiaClass();
            }

            return null;

        }
        /// <summary>
        /// 取出目前Profile的Icon，於遠端app使用
        /// </summary>
        /// <param name="ProfileIndex">Profile設定Index</param>
        /// <param name="buffer">Input buffer</param>
        /// <param name="offset">Input offset</param>
        /// <param name="count">input count</param>
        /// <returns></returns>
        public int GetProfileIconResource(int ProfileIndex, Byte[] buffer, int offset, int count)
        {
            // check memory exists
            if (IconUMS[ProfileIndex] != null)
                return IconUMS[ProfileIndex].Read(buffer, offset, count);
            // Reads continue from the stream's current position, so callers read in chunks until 0
            // comes back. An empty slot also gives 0, while an index outside 0 to 3 throws.
            return 0;
        }

        /// <summary>
        /// 判斷指定的index的Content是否存在
        /// </summary>
        /// <param name="ProfileIndex">Profile設定Index</param>
        /// <returns></returns>
        public bool HaveProfileIconResource(int ProfileIndex)
        {
            // Besides reporting whether an icon is cached, this rewinds it to the start, so it
            // must be called before a sequence of GetProfileIconResource reads. Index 0 passes
            // this check but always returns false below.
            if ((ProfileIndex < 0) || (ProfileIndex > 3))
                return false;

            if (IconUMS[ProfileIndex] == null)
                return false;

            IconUMS[ProfileIndex].Position = 0;

            return true;
        }
    }
}
