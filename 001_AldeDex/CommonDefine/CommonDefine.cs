/*
 * Shared definitions for the account window: result codes for login, logout, profile loading and
 * cloud configuration queries, the signed-in account record with its display name and picture, and
 * thin static wrappers that pass INI file access and logging on to BriveriaWin32API.
 */
using System.Text;
using System.Windows.Media.Imaging;
using GamingCenterIII.Backend.Common;

namespace AldeDex.CommonDefine
{
    /// <summary>
    /// Each enum here numbers its values from 0 in declaration order, so LOGIN_SUCCESS is 0 and
    /// QUERY_FAIL is 2; reordering them changes every code that is stored or compared.
    /// </summary>
    public enum LoginReturnType : uint
    {
        LOGIN_SUCCESS,
        LOGIN_FAIL,
        QUERY_FAIL
    }

    public enum LogoutReturnType : uint
    {
        LOGOUT_SUCCESS,
        LOGOUT_FAIL,
        QUERY_FAIL
    }

    public enum LoadUserProfileReturnType : uint
    {
        QUERY_USER_PROFILE_SUCCESS,
        QUERY_USER_PROFILE_FAIL
    }

    public enum QueryConfigReturnType : uint
    {
        CLOUD_CONFIG_SUCCESS,
        CLOUD_CONFIG_DATA_FAIL,
        CLOUD_CONFIG_NEED_LOGIN,
        CLOUD_CONFIG_QUERY_FAIL
    }

    /// <summary>
    /// The signed-in account as the account window keeps it: 007's account data (cus_id) with the
    /// user's name and picture.
    /// </summary>
    public class BRIVERIAAccountData : BriveriaAccountData
    {
        public string login_name = "";
        public string userImageUrl = "";
        public BitmapImage userBitmapImage;

        /// <summary>
        /// Resets the inherited cus_id, ticket and login as well as this class's own fields;
        /// strings become empty rather than null, and only the bitmap is set to null.
        /// </summary>
        public void Clear()
        {
            cus_id = "";
            ticket = "";
            login = "";
            login_name = "";
            userImageUrl = "";
            userBitmapImage = null;
        }
    }

    /// <summary>
    /// The INI file access of the account window, through kernel32.
    /// </summary>
    public static class CommonFunction
    {
        public static uint GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
            => BriveriaWin32API.Kernel32.GetPrivateProfileString(section, key, def, retVal, size, filePath);

        public static bool WritePrivateProfileString(string section, string key, string val, string filePath)
            => BriveriaWin32API.Kernel32.WritePrivateProfileString(section, key, val, filePath);
    }

    /// <summary>
    /// The account window's log calls, handed on to the suite's logger.
    /// </summary>
    public static class Logger
    {
        public static void init(string name, string directory) => BriveriaWin32API.Logger.init(name, directory);

        public static void enable(int level) => BriveriaWin32API.Logger.enable(level);

        /// <summary>
        /// The error code is folded into the text instead of being passed on as an argument:
        /// log_error("Open failed", 5, ...) logs "Open failed (5)".
        /// </summary>
        public static void log_error(string message, int errorCode, string source, string function)
            => BriveriaWin32API.Logger.log_error(message + " (" + errorCode + ")", source, function);

        public static void log_trace(string message, string module, string function) => BriveriaWin32API.Logger.log_trace(message, module, function);
    }
}
