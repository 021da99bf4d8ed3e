/*
 * Gates process start in App's static constructor: a named mutex detects whether another process
 * already created it, and the process exits unless this is the first instance, the user is an
 * administrator, and the command line contains "/RunByTaskScheduler". Each failed check exits with
 * a ProcessErrorCode value. When every check passes, the process priority is raised to High.
 */
using BriveriaWin32API;
using BriveriaWin32API.ASUSAPI;
using BriveriaWin32API.Service;
using DorraBex.Pipe.MonitorInformation;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ServiceProcess;
using System.Threading;

namespace TordaDor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    [SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "<Pending>")]
    public partial class App
    {
        public static bool g_ServiceFlagShow;
        private static readonly bool createdNew_;
        private static Mutex _mutex;

        static App()
        {
            // createdNew_ is false when another process already created this name; the mutex is
            // released right away in both cases, so only its existence matters, and the static
            // field keeps the handle open.
            _mutex = new Mutex(false, "{B0D1C0DF-BB44-4D6C-93EB-18C45F7B0322}", out createdNew_);
            _mutex.WaitOne();
            if (!createdNew_)
            {
                _mutex.ReleaseMutex();
                Environment.Exit((int)ProcessErrorCode.ErrorGamingCenterService_ServiceWasStarted);
            }
            else
            {
                _mutex.ReleaseMutex();
            }

            if (!BriveriaAPIClass.IsUserAdmin())
            {
                // A non-administrator exit reuses the duplicate-instance error code.
                Environment.Exit((int)ProcessErrorCode.ErrorGamingCenterService_ServiceWasStarted);
            }

            // A substring check, so the switch can appear anywhere in the command line.
            if (!Environment.CommandLine.Contains("/RunByTaskScheduler"))
            {
                Environment.Exit((int)ProcessErrorCode.ErrorGamingCenterService_InvalidCommandLine);
            }

            // The using block disposes only the Process handle, and the High priority class stays
            // in effect.
            using (Process currentProcess = Process.GetCurrentProcess())
            {
                currentProcess.PriorityClass = ProcessPriorityClass.High;
            }
        }
    }
}
