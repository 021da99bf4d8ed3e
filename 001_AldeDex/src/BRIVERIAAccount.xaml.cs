/*
 * A WPF window that signs a user in through an embedded browser, reads the resulting access ticket
 * from the browser's HttpOnly cookies, caches the user name, image URL and picture under the
 * common application data folder, and calls a configuration service to upload, download and list
 * configuration files. Each public Query method first calls DetectRegion, which fixes m_bChinaIP
 * once per instance and so chooses the regional sign-in endpoint. It then calls LoadTicket to fill
 * m_strAccessTicket. QueryLogin works across two instances: a hidden helper built with AutoClose
 * true creates a visible instance that shows the sign-in page. The config methods fetch the
 * customer id through AcManager, set m_strServerUrl and only then call WebApiPostRequest, which
 * posts protobuf bodies to that base URL.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Reflection;

using AldeDex.CommonDefine;
using GamingCenterIII.Backend.Common;

namespace AldeDex
{
    /// <summary>
    /// BRIVERIAAccount.xaml 的互動邏輯
    /// BRIVERIAAccount.xaml interactive logic
    /// </summary>

    public partial class BRIVERIAAccount : Window
    {
        /// <summary>
        /// True unless the constructor ran with AutoClose false; QueryLogin uses it to decide
        /// between spawning a visible login window and running the sign-in in this instance.
        /// </summary>
        bool m_isWindowClosed = true;
        /// <summary>
        /// Set when a ticket cookie is found or the browser reaches the return URL; QueryLogin
        /// turns it into its return code.
        /// </summary>
        bool m_isLoginSuccessful;
        /// <summary>
        /// Makes the country lookup run at most once per instance; it is set even when the lookup
        /// fails, so a failure is not retried.
        /// </summary>
        bool m_hasCheckingIP;
        /// <summary>
        /// Chooses the regional sign-in URL and is passed to every AcManager call; it stays false
        /// when the lookup fails or has not finished.
        /// </summary>
        bool m_bChinaIP;

        /// <summary>
        /// Logger folder, Config.ini and user.jpg are all built from this directory, so it must
        /// keep its trailing backslash.
        /// </summary>
        string m_strConfigDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ASUS\SocialNetwork\";
        /// <summary>
        /// Stays empty until LoadUserInfo, SaveUserInfo or MainWb_OnNavigated first needs it; each
        /// of them fills this and the picture path the same way.
        /// </summary>
        string m_strConfigPath = "";
        string m_strUserPicturePath = "";

        /// <summary>
        /// Holds the 32-character cookie value found by LoadTicket; an empty string means no
        /// signed-in user, and every public method checks it that way.
        /// </summary>
        string m_strAccessTicket = "";
        /// <summary>
        /// Base prefix that WebApiPostRequest joins with the action name; each config method sets
        /// it right before posting, choosing the development or production service.
        /// </summary>
        string m_strServerUrl = "";

        /// <summary>
        /// Read only by the QueryUpload overload that does not take software name, version and
        /// agreement time as arguments.
        /// </summary>
        string RootRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\ROG Gaming Center";

        /// <summary>
        /// Replaced by each QueryUserData result, so it may become null after a failed lookup.
        /// </summary>
        BRIVERIAAccountData m_AsAccountData = new BRIVERIAAccountData();

        /// <summary>
        /// The first argument is the saved picture path, or empty when there is no image; both
        /// arguments are empty after a logout.
        /// </summary>
        public delegate void RequestCompletedHandler(string requestResult, string strUserName);

        #region Constructor
        /// <summary>
        /// With AutoClose true the instance is closed at once and never shown: it only loads cached
        /// user data and serves as a non-visual object whose Query methods are called. With false
        /// it becomes the sign-in window that hosts MainWb. Any exception here is logged and the
        /// half-built instance is left as it is.
        /// </summary>
        public BRIVERIAAccount(bool AutoClose = true)
        {
            try
            {
                InitializeComponent();

                // Logging is set up before anything else, so later errors from this instance land
                // in a Logger subfolder of the config directory.
                Logger.init("AldeDex", m_strConfigDirectory + @"Logger\");
                Logger.enable(-1);

                if (AutoClose)
                {
                    // Closing before loading keeps the helper invisible; the Valid flag that
                    // LoadUserInfo returns is ignored here, and only the name and image URL it
                    // fills are kept.
                    Close();

                    LoadUserInfo();
                }
                else
                {
                    // Marks this as the visible window, so its own QueryLogin takes the in-place
                    // branch instead of creating yet another window.
                    m_isWindowClosed = false;

                    // Lets the browser's window messages close this window; see
                    // MainWb_MessageHook.
                    MainWb.MessageHook += MainWb_MessageHook;

                    // Sets the user agent for the process's urlmon session before any navigation,
                    // so the sign-in pages receive this string.
                    ChangeUserAgent("Mozilla / 4.0(compatible; MSIE 7.0; Windows NT 6.0) like Gecko");
                }
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "LoadTicket()");
            }
        }

        #endregion

        /// <summary>
        /// When the hosted browser window gets message 0x0082 the login window closes, which also
        /// ends the ShowDialog call in ImplementLogin; handled stays false and zero is returned, so
        /// the message is still processed normally.
        /// </summary>
        IntPtr MainWb_MessageHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x0082)
            {
                Close();
            }
            return IntPtr.Zero;
        }

        #region Window Function
        /// <summary>
        /// Lets the user drag the window by any spot that raises left mouse-down.
        /// </summary>
        protected void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        protected void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Logger.log_error(ex.Message, 0, ex.Source, "CloseBtn_Click()");
            }
        }
        #endregion

        #region Web Browser Function
        /// <summary>
        /// The refresh option goes first with a null buffer, then the new agent is set with its
        /// character count; the ANSI marshalling in the import makes that count equal the byte
        /// count for single-byte text.
        /// </summary>
        void ChangeUserAgent(string Agent)
        {
            const int URLMON_OPTION_USERAGENT = 0x10000001;
            const int URLMON_OPTION_USERAGENT_REFRESH = 0x10000002;

            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT_REFRESH, null, 0, 0);
            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, Agent, Agent.Length, 0);
        }

        /// <summary>
        /// The WPF WebBrowser does not expose the ActiveX control's Silent property, so it is
        /// reached through the private field and set by late-bound COM. If the field does not
        /// exist, nothing happens. If the control is not created yet (null before Loaded), the call
        /// is retried once the browser raises Loaded.
        /// </summary>
        void HideScriptErrors(WebBrowser wb, Boolean hideScriptError)
        {
            try
            {
                FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fi == null)
                {
                    return;
                }

                Object obj = fi.GetValue(wb);
                if (obj == null)
                {
                    wb.Loaded += (oo, ee) => { HideScriptErrors(wb, hideScriptError); };
                    return;
                }

                obj.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, obj, new object[] { hideScriptError });
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "SaveUserInfo()");
            }
        }

        private void MainWb_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
        }

        /// <summary>
        /// A navigation whose URL starts with the ReturnURL prefix sent in ImplementLogin means the
        /// sign-in has finished. The window is closed first, which lets ShowDialog return. Only the
        /// Valid flag is written to the INI; the user name and picture are saved later, by the
        /// profile query.
        /// </summary>
        protected void MainWb_OnNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            try
            {
                if (e.Uri.ToString().StartsWith("https://login-return.example/1.html"))
                {
                    Close();

                    m_isLoginSuccessful = true;

                    if (string.IsNullOrEmpty(m_strConfigPath))
                    {
                        m_strConfigPath = m_strConfigDirectory + "Config.ini";
                        m_strUserPicturePath = m_strConfigDirectory + "user.jpg";
                    }
                    CommonFunction.WritePrivateProfileString("BRIVERIAAccount", "Valid", "1", m_strConfigPath);

                    Logger.log_trace("Finish Login", "AldeDex", "MainWb_OnNavigated()");
                }
            }
            catch (Exception exp)
            {
                Logger.log_error(exp.Message, 0, exp.Source, "MainWb_OnNavigated()");
            }
        }
        #endregion

        #region Win32 Function Export
        /// <summary>
        /// ANSI marshalling is used for the user-agent string passed by ChangeUserAgent.
        /// </summary>
        [DllImport("urlmon.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern int UrlMkSetSessionOption(int dwOption, string pBuffer, int dwBufferLength, int dwReserved);

        /// <summary>
        /// Passed to InternetGetCookieEx so that cookies marked HttpOnly are returned too, along
        /// with the rest.
        /// </summary>
        const int INTERNET_COOKIE_HTTPONLY = 0x00002000;
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool InternetGetCookieEx(
            string pchURL,
            string pchCookieName,
            StringBuilder pchCookieData,
            ref uint pcchCookieData,
            int dwFlags,
            IntPtr lpReserved);

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool InternetSetCookie(string lpszUrlName, string lpszCookieName, string lpszCookieData);

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool InternetSetOption(int hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        /// <summary>
        /// Starts a separate RunDll32 process and returns without waiting for it, so cookies may
        /// still exist when the caller goes on; start failures are logged here rather than thrown.
        /// </summary>
        private void ClearIECookies()
        {
            try
            {
                System.Diagnostics.Process.Start("RunDll32.exe", "InetCpl.cpl ClearMyTracksByProcess 258");
            }
            catch (Exception exp)
            {
                Logger.log_error(exp.Message, 0, exp.Source, "SaveUserInfo()");
            }
        }

        void ClearFolder(DirectoryInfo folder)
        {
            try
            {
                foreach (FileInfo file in folder.GetFiles())
                {
                    file.Attributes = FileAttributes.Normal;
                    file.Delete();
                }

                foreach (DirectoryInfo subfolder in folder.GetDirectories())
                {
                    ClearFolder(subfolder);
                }
            }
            catch (Exception exp)
            {
                Logger.log_error(exp.Message, 0, exp.Source, "SaveUserInfo()");
            }
        }

        /// <summary>
        /// Reads every cookie for the regional sign-in URL and extracts the aticket value. It
        /// returns true only when a value of exactly 32 characters follows the aticket name. Any
        /// exception returns false with the ticket left empty.
        /// </summary>
        bool LoadTicket()
        {
            try
            {
                m_strAccessTicket = "";

                var uri = m_bChinaIP ? "https://account-cn.example/signin.aspx" : "https://account.example/signin.aspx";

                // This is an in/out count: it goes in as the buffer capacity, and after a failed
                // call it holds the size the data needs.
                uint uiDataSize = 260;
                var cookieData = new StringBuilder((int)uiDataSize);
                if (!InternetGetCookieEx(uri, null, cookieData, ref uiDataSize, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                {
                    if (uiDataSize < 0)
                        return false;

                    // A second try with a buffer of the size the first call reported; if that also
                    // fails, there is no ticket.
                    cookieData = new StringBuilder((int)uiDataSize);
                    if (!InternetGetCookieEx(uri, null, cookieData, ref uiDataSize, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                        return false;
                }

                //Get aticket from cookies
                var strCookies = cookieData.ToString().Split(new char[] { ';', ',', '=', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // The cookie string is split on ';', ',', '=' and space, so names and values
                // alternate as tokens. For example, "x=1; aticket=<32 chars>; y=2" gives [x, 1,
                // aticket, <32 chars>, y, 2], and the token after "aticket" (matched
                // case-insensitively) is the candidate.
                bool getKey = false;
                for (int iCount = 0; iCount < strCookies.Length; iCount++)
                {
                    if (strCookies[iCount].Equals("aticket", StringComparison.InvariantCultureIgnoreCase))
                    {
                        getKey = true;
                    }
                    else if (getKey)
                    {
                        // Only the first token after the name is examined; if its length is not
                        // 32, the scan stops and the ticket stays empty.
                        if (strCookies[iCount].Length != 32)
                            break;

                        m_strAccessTicket = strCookies[iCount];
                        break;
                    }
                }

                return m_strAccessTicket != "";
            }
            catch (Exception exp)
            {
                Logger.log_error(exp.Message, 0, exp.Source, "LoadTicket()");
            }

            return false;
        }
        #endregion

        #region User Config File 
        /// <summary>
        /// Loads the cached user name and image URL from Config.ini into m_AsAccountData, and
        /// returns true only if the Valid key reads "1". When the file or a key is missing, the
        /// defaults "" and "0" apply, so a first run returns false. It creates the hidden config
        /// directory as a side effect.
        /// </summary>
        bool LoadUserInfo()
        {
            try
            {
                //Create the folder and keep it hidden.
                Directory.CreateDirectory(m_strConfigDirectory).Attributes = FileAttributes.Hidden | FileAttributes.Directory;

                if (string.IsNullOrEmpty(m_strConfigPath))
                {
                    m_strConfigPath = m_strConfigDirectory + "Config.ini";
                    m_strUserPicturePath = m_strConfigDirectory + "user.jpg";
                }

                // One buffer serves all three reads; each read overwrites it, so each value is
                // copied out before the next read.
                StringBuilder encrypt_data = new StringBuilder(260);
                CommonFunction.GetPrivateProfileString("BRIVERIAAccount", "UserName", "", encrypt_data, 260, m_strConfigPath);
                m_AsAccountData.login_name = encrypt_data.ToString();

                CommonFunction.GetPrivateProfileString("BRIVERIAAccount", "ImageUrl", "", encrypt_data, 260, m_strConfigPath);
                m_AsAccountData.userImageUrl = encrypt_data.ToString();

                CommonFunction.GetPrivateProfileString("BRIVERIAAccount", "Valid", "0", encrypt_data, 260, m_strConfigPath);
                return encrypt_data.ToString() == "1";
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "LoadUserInfo()");
            }

            return false;
        }

        /// <summary>
        /// Writes the name, image URL and, when a bitmap exists, a JPEG copy of it, then the Valid
        /// flag ("1" or "0" from bValidToken). Valid is written even when m_AsAccountData is null.
        /// An exception at any step returns false, and the keys after that step are not written.
        /// </summary>
        bool SaveUserInfo(bool bValidToken)
        {
            try
            {
                //Create the folder and keep it hidden.
                Directory.CreateDirectory(m_strConfigDirectory).Attributes = FileAttributes.Hidden | FileAttributes.Directory;

                if (string.IsNullOrEmpty(m_strConfigPath))
                {
                    m_strConfigPath = m_strConfigDirectory + "Config.ini";
                    m_strUserPicturePath = m_strConfigDirectory + "user.jpg";
                }

                if (m_AsAccountData != null)
                {
                    CommonFunction.WritePrivateProfileString("BRIVERIAAccount", "UserName", m_AsAccountData.login_name, m_strConfigPath);
                    CommonFunction.WritePrivateProfileString("BRIVERIAAccount", "ImageUrl", m_AsAccountData.userImageUrl, m_strConfigPath);

                    if (m_AsAccountData.userBitmapImage != null)
                    {
                        // The picture is re-encoded as JPEG whatever its source format, and
                        // FileMode.Create replaces any earlier user.jpg.
                        JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(m_AsAccountData.userBitmapImage));

                        using (var fileStream = new System.IO.FileStream(m_strUserPicturePath, System.IO.FileMode.Create))
                        {
                            encoder.Save(fileStream);
                        }
                    }
                }

                string strValid = bValidToken ? "1" : "0";
                CommonFunction.WritePrivateProfileString("BRIVERIAAccount", "Valid", strValid, m_strConfigPath);
                return true;
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "SaveUserInfo()");
            }

            return false;
        }

        /// <summary>
        /// ClearIECookies catches and logs its own exceptions, so this returns true whenever that
        /// call returns, before the clearing process has finished.
        /// </summary>
        bool ClearWebBrowerCache()
        {
            try
            {
                ClearIECookies();

                return true;
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "ClearWebBrowerCache()");
            }

            return false;
        }
        #endregion

        #region Web Service Function 
        /// <summary>
        /// Posts data as a protobuf body to m_strServerUrl plus the action name; for example, a
        /// base ending in "/Config/" with "UploadConfig" gives ".../Config/UploadConfig". The base
        /// must be set before calling. A new HttpClient is created for each call.
        /// </summary>
        private async Task<T2> WebApiPostRequest<T1, T2>(string request, T1 data) where T1 : class where T2 : class
        {
            // This returns null both for a non-success HTTP status and for any exception; callers
            // check for null before they read the result's status.
            T2 responseMessage = default(T2);
            try
            {
                string url = m_strServerUrl + request;
                HttpClient client = new HttpClient();
                var content = new ByteArrayContent(ProtobufSerializer.ProtoSerialize<T1>(data));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-protobuf");
                var response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    responseMessage = ProtobufSerializer.ProtoDeserialize<T2>(await response.Content.ReadAsByteArrayAsync());
                }
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "WebApiPostRequest()");
            }

            return responseMessage;
        }
        #endregion

        /// <summary>
        /// Posts the sign-in form to the regional page inside MainWb, then shows this window as a
        /// topmost modal dialog. ShowDialog blocks until the window closes: through
        /// MainWb_OnNavigated at the return URL, the close button, or the message hook. Only the
        /// first case sets m_isLoginSuccessful.
        /// </summary>
        void ImplementLogin()
        {
            try
            {
                // The ReturnURL here must match the prefix checked in MainWb_OnNavigated, or a
                // completed sign-in is never detected.
                string strPostData = "lang=\"en-us\"&site=\"global\"&login_panel=simply&AppID=YOUR_APP_ID&ReturnURL=https://login-return.example/1.html&login_background=general_black";

                byte[] postDataBytes = Encoding.UTF8.GetBytes(strPostData);

                var uri = m_bChinaIP ? "https://account-cn.example/signin.aspx" : "https://account.example/signin.aspx";
                string strRequest = "Content-Type: application/x-www-form-urlencoded";

                // Script errors are silenced before the navigation starts, so pages in the sign-in
                // flow do not raise error dialogs.
                HideScriptErrors(MainWb, true);
                MainWb.Navigate(new Uri(uri).AbsoluteUri, string.Empty, postDataBytes, strRequest);

                Topmost = true;
                ShowDialog();
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "ImplementLogoutAsync()");
            }
        }

        #region Al Server API Interface
        /// <summary>
        /// 查詢 Profile Service
        /// </summary>
        /// <returns></returns>
        private async Task ImplementQueryProfileAsync(RequestCompletedHandler completedHandler)
        {
            //Check IP
            try
            {
                // The region must be known before QueryUserData, because the China flag is passed
                // to it; after the first call on this instance, DetectRegion does no work.
                await DetectRegion();

                // If the lookup returns null, nothing is saved and completedHandler is never
                // called.
                m_AsAccountData = await AcManager.QueryUserData(m_strAccessTicket, m_bChinaIP);
                if (m_AsAccountData != null)
                {
                    // The action runs through Dispatcher.Invoke, so the BitmapImage is created on
                    // this window's dispatcher thread, where its DownloadCompleted event is
                    // raised.
                    Action ac = delegate ()
                    {
                        if (!string.IsNullOrEmpty(m_AsAccountData.userImageUrl))
                        {
                            // With an image URL, completedHandler is called twice: once below,
                            // right after a save that may still lack the new picture, and again
                            // here when the download ends and the save writes the finished JPEG to
                            // user.jpg.
                            m_AsAccountData.userBitmapImage = new BitmapImage();
                            m_AsAccountData.userBitmapImage.DownloadCompleted += (oo, ee) =>
                            {
                                SaveUserInfo(m_AsAccountData != null);
                                completedHandler?.Invoke(m_strUserPicturePath, m_AsAccountData.login_name);
                            };
                            m_AsAccountData.userBitmapImage.BeginInit();
                            m_AsAccountData.userBitmapImage.UriSource = new Uri(m_AsAccountData.userImageUrl, UriKind.Absolute);
                            m_AsAccountData.userBitmapImage.EndInit();
                        }

                        // m_AsAccountData is non-null on this path, so this saves Valid as "1"
                        // along with the name and URL.
                        SaveUserInfo(m_AsAccountData != null);
                        if (!string.IsNullOrEmpty(m_AsAccountData.userImageUrl))
                        {
                            completedHandler?.Invoke(m_strUserPicturePath, m_AsAccountData.login_name);
                        }
                        else
                        {
                            // Without an image URL the handler gets an empty path, so callers can
                            // tell that there is no picture.
                            completedHandler?.Invoke("", m_AsAccountData.login_name);
                        }
                    };

                    Dispatcher.Invoke(ac);
                }

                Logger.log_trace("Finish QueryProfile", "AldeDex", "ImplementQueryProfileAsync()");
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "ImplementQueryProfileAsync()");
            }
        }

        /// <summary>
        /// Fetches the country code from the config service once per instance and sets m_bChinaIP
        /// for "CHN" or "CN" (exact case only). It returns true only on the call that performed a
        /// successful lookup; later calls and failures return false, and callers ignore the result.
        /// On any exception the flag falls back to false.
        /// </summary>
        private async Task<bool> DetectRegion()
        {
            //Check IP
            try
            {
                if (!m_hasCheckingIP)
                {
                    // The flag is set before the await, so a second call made while the request is
                    // in flight returns at once, with m_bChinaIP still at its earlier value.
                    m_hasCheckingIP = true;

                    HttpClient client = new HttpClient();
                    string s_url = "https://config.example:14393/api/V1/Config/GetCountryCode";
                    var responseMessage = await client.GetStringAsync(s_url);
                    var strCountryCode = GamingCenterIII.Backend.Common.JsonSerializer.DeserializeJSon<string>(responseMessage);

                    // A null code makes Equals throw; the catch then sets the non-China default.
                    m_bChinaIP = strCountryCode.Equals("CHN") || strCountryCode.Equals("CN");
                    return true;
                }
            }
            catch (Exception e)
            {
                m_hasCheckingIP = true;
                m_bChinaIP = false;

                Logger.log_error(e.Message, 0, e.Source, "DetectRegion_Async()");
            }

            m_hasCheckingIP = true;
            return false;
        }


        /// <summary>
        /// 登入 Profile Service
        /// </summary>
        /// <returns></returns>
        public async Task<UInt32> QueryLogin()
        {
            // On the hidden helper (m_isWindowClosed true), this creates a visible instance and
            // awaits that instance's QueryLogin. On the visible instance it checks for an existing
            // ticket and shows the sign-in page only when there is none. The return value is
            // LOGIN_SUCCESS or LOGIN_FAIL, or QUERY_FAIL when an exception occurs.
            try
            {
                //Check IP
                await DetectRegion();

                // The feature-control value is written under HKLM before any browser is created,
                // so the process needs write access there. If the FeatureControl key cannot be
                // opened, key is null, the call throws, and the method returns QUERY_FAIL.
                if (m_isWindowClosed)
                {
                    //Register class
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl", true);
                    // CreateSubKey makes sure the key exists before it is reopened writable;
                    // FeatureControl values are named after the executable file, so this one
                    // applies only to a process named ValraRen.exe.
                    key.CreateSubKey("FEATURE_96DPI_PIXEL");
                    key.OpenSubKey("FEATURE_96DPI_PIXEL", true).SetValue("ValraRen.exe", "1", RegistryValueKind.DWord);

                    // The new instance's own QueryLogin takes the else branch below; its result is
                    // mirrored into this helper's success flag.
                    BRIVERIAAccount wnd = new BRIVERIAAccount(false);
                    var ret = await wnd.QueryLogin();
                    m_isLoginSuccessful = (ret == (uint)LoginReturnType.LOGIN_SUCCESS);
                    return ret;
                }
                else
                {
                    // This runs on the window's dispatcher. With a ticket cookie present, the
                    // profile query starts and success is assumed without showing the page.
                    // Otherwise ImplementLogin blocks in ShowDialog, and the flag afterwards
                    // reflects whether the return URL was reached.
                    Action ac = () =>
                    {
                        LoadTicket();
                        if (!string.IsNullOrEmpty(m_strAccessTicket))
                        {
                            
                            // An async lambda stored as an Action is fire-and-forget:
                            // Dispatcher.Invoke returns at its first await, so the profile query
                            // can still be running after QueryLogin has returned. Its exceptions
                            // are caught inside ImplementQueryProfileAsync.
                            Action ac1 = async () =>
                            {
                                await ImplementQueryProfileAsync(null);
                            };

                            Dispatcher.Invoke(ac1);

                            m_isLoginSuccessful = true;
                        }
                        else
                        {
                            ImplementLogin();
                        }
                    };

                    Dispatcher.Invoke(ac);

                    return (uint)(m_isLoginSuccessful ? LoginReturnType.LOGIN_SUCCESS : LoginReturnType.LOGIN_FAIL);
                }
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "QueryLogin()");
            }

            return (uint)LoginReturnType.QUERY_FAIL;
        }

        /// <summary>
        /// 登出 Profile Service
        /// </summary>
        /// <returns></returns>
        public async Task<UInt32> QueryLogout(RequestCompletedHandler completedHandler)
        {
            // With no ticket, logout counts as already done: it returns success without clearing
            // cookies, calling the server or invoking completedHandler. Otherwise it clears the
            // browser cookies, logs out on the server, deletes the cached picture and resets local
            // state. LOGOUT_FAIL is returned only when the cache clearing reports false.
            try
            {
                //Check IP
                await DetectRegion();

                if (!LoadTicket())
                {
                    return (uint)LogoutReturnType.LOGOUT_SUCCESS;
                }

                if (ClearWebBrowerCache())
                {
                    await AcManager.Logout(m_strAccessTicket, m_bChinaIP);
                    System.IO.File.Delete(m_strUserPicturePath);

                    // The handler is called before local state is reset, and always with two empty
                    // strings.
                    completedHandler?.Invoke("", "");

                    Logger.log_trace("Finish logout", "AldeDex", "ImplementLogoutAsync()");

                    // The account data is cleared before SaveUserInfo(false), so the INI gets
                    // whatever Clear leaves in the name and URL fields, with Valid set to "0".
                    m_AsAccountData.Clear();
                    SaveUserInfo(false);

                    m_strAccessTicket = "";

                    return (uint)LogoutReturnType.LOGOUT_SUCCESS;

                }

                return (uint)LogoutReturnType.LOGOUT_FAIL;
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "QueryLogout()");
            }

            return (uint)LogoutReturnType.QUERY_FAIL;
        }

        /// <summary>
        /// 載入 User Profile
        /// </summary>
        /// <returns></returns>
        public async Task<UInt32> QueryLoadUserProfile(RequestCompletedHandler completedHandler)
        {
            // Returns success once the profile query has been awaited, whether or not it obtained
            // user data. It fails only when there is no ticket or an exception occurs. When an
            // image is downloading, completedHandler may be called again after this method
            // returns.
            try
            {
                //Check IP
                await DetectRegion();

                LoadTicket();
                if (!string.IsNullOrEmpty(m_strAccessTicket))
                {
                    await ImplementQueryProfileAsync(completedHandler);

                    return (uint)LoadUserProfileReturnType.QUERY_USER_PROFILE_SUCCESS;
                }

            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "QueryLoadUserProfile()");
            }

            return (uint)LoadUserProfileReturnType.QUERY_USER_PROFILE_FAIL;
        }
        /// <summary>
        /// Checks run in this order: required arguments, file existence, ticket, user lookup, then
        /// the post. A missing argument or file gives CLOUD_CONFIG_DATA_FAIL, no ticket gives
        /// CLOUD_CONFIG_NEED_LOGIN, a null or non-success reply gives CLOUD_CONFIG_DATA_FAIL, and
        /// an exception gives CLOUD_CONFIG_QUERY_FAIL. This overload takes software name, version
        /// and agreement time from its caller.
        /// </summary>
        public async Task<UInt32> QueryUpload(string strSoftwareName, string strSoftwareVersion, string strPPAgreeTime, string strAppGuid, string strModelName,
        string strDeviceSSN, string strConfigPath, bool bDevelopServer = true)
        {
            try
            {
                //Check IP
                await DetectRegion();

                if (string.IsNullOrEmpty(strAppGuid) || string.IsNullOrEmpty(strModelName) || string.IsNullOrEmpty(strDeviceSSN))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                if (!File.Exists(strConfigPath))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                LoadTicket();
                if (string.IsNullOrEmpty(m_strAccessTicket))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_NEED_LOGIN;
                }

                // If the lookup returns null, reading cus_id below throws, and the method returns
                // CLOUD_CONFIG_QUERY_FAIL.
                m_AsAccountData = await AcManager.QueryUserData(m_strAccessTicket, m_bChinaIP);

                // The base URL must be set before WebApiPostRequest runs; since bDevelopServer
                // defaults to true, callers get the development service unless they pass false.
                m_strServerUrl = bDevelopServer ? "https://config-dev.example:2351/api/V1/Config/" : "https://config.example:14393/api/V1/Config/";
                // The whole config file is read into memory as metadata, and the model name
                // doubles as the display name.
                var request = new ConfigData
                {
                    briveria_cus_id = m_AsAccountData.cus_id,
                    model_name = strModelName,
                    app_guid = strAppGuid,
                    device_id = strDeviceSSN,
                    metadata = File.ReadAllBytes(strConfigPath),
                    display_name = strModelName,
                    software_name = strSoftwareName,
                    software_version = strSoftwareVersion,
                    software_pp_agree_time = strPPAgreeTime
                };

                var webAPIResult = await WebApiPostRequest<ConfigData, WebAPIResult>("UploadConfig", request);
                if (webAPIResult == null)
                {
                    Logger.log_error("Fail QueryUpload", 0, "AldeDex", "ImplementUploadAsync()");
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                if (webAPIResult.Status != WebAPIResultStatus.Success)
                {
                    Logger.log_error("Fail QueryUpload", 0, "AldeDex", "ImplementUploadAsync()");
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                Logger.log_trace("Finish QueryUpload", "AldeDex", "ImplementUploadAsync()");
                return (uint)QueryConfigReturnType.CLOUD_CONFIG_SUCCESS;
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "QueryUpload()");
            }

            return (uint)QueryConfigReturnType.CLOUD_CONFIG_QUERY_FAIL;
        }

        /// <summary>
        /// 上傳設定檔
        /// </summary>
        /// <returns></returns>
        public async Task<UInt32> QueryUpload(string strAppGuid, string strModelName,
        string strDeviceSSN, string strConfigPath, bool bDevelopServer = true)
        {
            // Same sequence and return codes as the overload above, except that the software name,
            // version and agreement time are read from the registry after the user lookup.
            try
            {
                //Check IP
                await DetectRegion();

                if (string.IsNullOrEmpty(strAppGuid) || string.IsNullOrEmpty(strModelName) || string.IsNullOrEmpty(strDeviceSSN))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                if (!File.Exists(strConfigPath))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                LoadTicket();
                if (string.IsNullOrEmpty(m_strAccessTicket))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_NEED_LOGIN;
                }

                m_AsAccountData = await AcManager.QueryUserData(m_strAccessTicket, m_bChinaIP);

                m_strServerUrl = bDevelopServer ? "https://config-dev.example:2351/api/V1/Config/" : "https://config.example:14393/api/V1/Config/";

                // If the key is absent, Registry.GetValue returns null rather than the "" default,
                // so these fields are null; if only the value is missing, they get "".
                string strSoftwareName = (string)Registry.GetValue(RootRegistryKey, "DisplayName", "");
                string strSoftwareVersion = (string)Registry.GetValue(RootRegistryKey, "DisplayVersion", "");
                string strPPAgreeTime = (string)Registry.GetValue(RootRegistryKey, "PPTime", "");

                var request = new ConfigData
                {
                    briveria_cus_id = m_AsAccountData.cus_id,
                    model_name = strModelName,
                    app_guid = strAppGuid,
                    device_id = strDeviceSSN,
                    metadata = File.ReadAllBytes(strConfigPath),
                    display_name = strModelName,
                    software_name = strSoftwareName,
                    software_version = strSoftwareVersion,
                    software_pp_agree_time = strPPAgreeTime
                };

                var webAPIResult = await WebApiPostRequest<ConfigData, WebAPIResult>("UploadConfig", request);
                if (webAPIResult == null)
                {
                    Logger.log_error("Fail QueryUpload", 0, "AldeDex", "ImplementUploadAsync()");
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                if (webAPIResult.Status != WebAPIResultStatus.Success)
                {
                    Logger.log_error("Fail QueryUpload", 0, "AldeDex", "ImplementUploadAsync()");
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                Logger.log_trace("Finish QueryUpload", "AldeDex", "ImplementUploadAsync()");
                return (uint)QueryConfigReturnType.CLOUD_CONFIG_SUCCESS;
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "QueryUpload()");
            }

            return (uint)QueryConfigReturnType.CLOUD_CONFIG_QUERY_FAIL;
        }

        /// <summary>
        /// 拉取設定檔
        /// </summary>
        /// <returns></returns>
        public async Task<UInt32> QueryDownload(string strAppGuid, string strModelName,
        string strDeviceSSN, string strConfigPath, bool bDevelopServer = true)
        {
            // Unlike upload, there is no file-existence check, because strConfigPath is the
            // target; the request sends only ids, without metadata. A reply with Success status
            // overwrites the local file with the returned bytes.
            try
            {
                //Check IP
                await DetectRegion();

                if (string.IsNullOrEmpty(strAppGuid) || string.IsNullOrEmpty(strModelName) || string.IsNullOrEmpty(strDeviceSSN))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                LoadTicket();
                if (string.IsNullOrEmpty(m_strAccessTicket))
                {
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_NEED_LOGIN;
                }

                m_AsAccountData = await AcManager.QueryUserData(m_strAccessTicket, m_bChinaIP);

                m_strServerUrl = bDevelopServer ? "https://config-dev.example:2351/api/V1/Config/" : "https://config.example:14393/api/V1/Config/";
                var request = new ConfigData
                {
                    briveria_cus_id = m_AsAccountData.cus_id,
                    model_name = strModelName,
                    app_guid = strAppGuid,
                    device_id = strDeviceSSN,
                };

                var webAPIResult = await WebApiPostRequest<ConfigData, DownloadConfigWebAPIResult>("DownloadConfig", request);
                if (webAPIResult == null)
                {
                    Logger.log_error("Fail QueryDownload", 0, "AldeDex", "ImplementDownloadAsync()");
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                // The file is written only for a Success status; with any other status the local
                // file is left untouched and the download is reported as failed.
                if (webAPIResult.Status == WebAPIResultStatus.Success)
                {
                    try
                    {
                        // Creates the parent folder, so a first download into a new location
                        // works.
                        Directory.CreateDirectory(Path.GetDirectoryName(strConfigPath));

                        if (File.Exists(strConfigPath))
                        {
                            // Resetting the attributes lets WriteAllBytes replace a file marked
                            // read-only or hidden.
                            File.SetAttributes(strConfigPath, FileAttributes.Normal);
                        }    

                        File.WriteAllBytes(strConfigPath, webAPIResult.Metadata);
                    }
                    catch (Exception e)
                    {
                        // A local write failure is reported as CLOUD_CONFIG_DATA_FAIL, not the
                        // QUERY_FAIL used by the outer catch.
                        Logger.log_error(e.Message, 0, e.Source, "ImplementDownloadAsync()");
                        return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                    }
                }
                else
                {
                    Logger.log_error("Fail QueryDownload", 0, "AldeDex", "ImplementDownloadAsync()");
                    return (uint)QueryConfigReturnType.CLOUD_CONFIG_DATA_FAIL;
                }

                Logger.log_trace("Finish QueryDownload", "AldeDex", "ImplementDownloadAsync()");
                return (uint)QueryConfigReturnType.CLOUD_CONFIG_SUCCESS;
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "QueryDownload()");
            }

            return (uint)QueryConfigReturnType.CLOUD_CONFIG_QUERY_FAIL;
        }

        /// <summary>
        /// Returns one line per history record, or an empty string for a missing app id, no ticket,
        /// a null reply, a non-success status or an exception. Callers therefore cannot tell an
        /// empty history from a failure.
        /// </summary>
        public async Task<String> QueryHistory(string strAppGuid, bool bDevelopServer = true)
        {
            try
            {
                //Check IP
                await DetectRegion();

                if (string.IsNullOrEmpty(strAppGuid))
                {
                    return "";
                }


                LoadTicket();
                if (string.IsNullOrEmpty(m_strAccessTicket))
                {
                    return "";
                }

                m_AsAccountData = await AcManager.QueryUserData(m_strAccessTicket, m_bChinaIP);

                m_strServerUrl = bDevelopServer ? "https://config-dev.example:2351/api/V1/Config/" : "https://config.example:14393/api/V1/Config/";
                
                var request = new ConfigData
                {
                    briveria_cus_id = m_AsAccountData.cus_id,
                    app_guid = strAppGuid,
                };

                // Only the customer id and app id are sent, so the history covers every model and
                // device for that app.
                var webAPIResult = await WebApiPostRequest<ConfigData, ConfigHistoryWebAPIResult>("GetConfigHistory", request);
                if (webAPIResult == null)
                {
                    Logger.log_error("Fail QueryHistory", 0, "AldeDex", "QueryHistoryAsync()");
                    return "";
                }

                string strResult = "";
                if (webAPIResult.Status == WebAPIResultStatus.Success)
                {
                    foreach (ConfigHistory tempConfigHistory in webAPIResult.HistoryList)
                    {
                        // Each record becomes " [model][device][timestamp]" plus CRLF. In the
                        // custom format, '/' and ':' are replaced by the current culture's date
                        // and time separators.
                        strResult += " [" + tempConfigHistory.ModelName + "][" + tempConfigHistory.DeviceId + "][" + tempConfigHistory.LastUpdate.ToString("yyyy/MM/dd HH:mm:ss") + "]\r\n";
                    }
                }

                // This trace is written even when the status was not Success and the result is
                // empty.
                Logger.log_trace("Finish QueryHistory", "AldeDex", "QueryHistoryAsync()");

                return strResult;
            }
            catch (Exception e)
            {
                Logger.log_error(e.Message, 0, e.Source, "QueryHistory()");
            }

            return "";
        }

        #endregion
    }
}
