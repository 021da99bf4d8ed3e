/*
 * Keeps the program to one running instance and loads the localized string dictionary at startup.
 * The static constructor checks a named mutex before any instance code runs. When another process
 * already created that mutex, the running window is found by its title and sent the registered
 * display message, and this process exits. Otherwise startup continues to OnStartup, which merges
 * the language dictionary for the current UI culture.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media.Converters;
using System.Windows.Shapes;
using System.Windows.Threading;
using BriveriaWin32API;
using ROGDialogResource.Common;
using TelvoTro.ROGRegistry;

namespace TurboGearMessage
{
    public partial class App : Application
    {
        public static bool g_ServiceFlagShow = false;
        static readonly bool createdNew_;
        static Mutex _mutex;
        /// <summary>
        /// Name registered as a window message on both sides; MainWindow registers the same string,
        /// so the posted message carries the ID its hook compares against.
        /// </summary>
        public static string DisplayMessageDefine = "DisplayROGTurboGearRebootMessageWindow";
        private static string exeNameOfStarter = "TurboGearMessage.exe";
        /// <summary>
        /// Title that FindWindow searches for; it has to match the main window's title for a second
        /// launch to reach the running window.
        /// </summary>
        private static string windowNameOfMainWindow = "ROG TurboGear Message Window";
        public static string strCurLanguage = "en-US";
        #region Constructor
        static App()
        {
            // createdNew_ comes back false when a mutex with this name already exists, which marks
            // this process as a second launch.
            _mutex = new Mutex(false, "{65080282-887D-4CD4-939F-2AB888BF1728}", out createdNew_);
            _mutex.WaitOne();

            if (createdNew_ == false)
            {
                _mutex.ReleaseMutex();
                // Passing false only signals the running window and never starts another copy,
                // since this process is itself the duplicate.
                PushTaskBarOrDirectlyExecute(false);
                System.Environment.Exit(0x6789);
            }
            else
            {
                _mutex.ReleaseMutex();
            }
        }
        #endregion
        #region FrameWork override function
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            try
            {
                var strInputLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
                LoadLanguage(strInputLanguage);
            }
            catch { Environment.Exit(0x8888); }
        }
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }
        #endregion
        #region Function
        private void LoadLanguage(string strInputLanguage = null)
        {
            ResourceDictionary res = null;

            try
            {

                // For culture de-DE this loads ../language/de-DE.xaml; a missing file throws, the
                // catch swallows it and res stays null.
                res = LoadComponent(new Uri("../language/" + strInputLanguage + ".xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch (Exception)
            {
            }

            if (null == res)
            {
                res = LoadComponent(new Uri("../language/en-US.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            else
            {
                // Removes earlier dictionaries whose Source contains Language; the index advances
                // only when nothing is removed, because RemoveAt shifts the next entry into slot
                // i.
                for (int i = 0; i < this.Resources.MergedDictionaries.Count; )
                {
                    if (this.Resources.MergedDictionaries[i].Source.ToString().Contains("Language"))
                    {
                        this.Resources.MergedDictionaries.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            this.Resources.MergedDictionaries.Add(res);
        }
        #endregion

        #region Global Function
        private static void PushTaskBarOrDirectlyExecute(Boolean WantToLaunch)
        {
            try
            {
                var tmpIntPtr = User32.FindWindow(null, windowNameOfMainWindow);

                if (IntPtr.Zero != tmpIntPtr)
                {
                    User32.PostMessage(tmpIntPtr, User32.RegisterWindowMessage(DisplayMessageDefine), 0, 0);
                }
                else if (WantToLaunch)
                {
                    // Looks for the executable beside the entry assembly; exceptions from any step
                    // are swallowed, so a failed lookup or launch ends silently.
                    string tmpPath = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\" + exeNameOfStarter;

                    if (!string.IsNullOrEmpty(tmpPath) && File.Exists(tmpPath))
                    {
                        Process.Start(tmpPath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
