/*
 * Checks ROGRegSetting's reboot flag, installer key and XMP frequency under HKEY_LOCAL_MACHINE,
 * and checks that MointorManualMode notices writes to the manual tuning file.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using TelvoTro;
using TelvoTro.ROGRegistry;
using Xunit;

public class TelvoTroTests
{
    [Fact]
    public void RebootFlagSetByServiceIsTheOneReadBackAndNoneAfterRestart()
    {
        // The flag written is the one HaveRebootFlag returns.
        ROGRegSetting.SetRebootFlag((int)RebootFlag.OverclockConfigureFile);
        Assert.Equal((int)RebootFlag.OverclockConfigureFile, ROGRegSetting.HaveRebootFlag());

        // A restart drops the volatile key: then no restart is pending.
        Registry.LocalMachine.DeleteSubKeyTree(ROGRegSetting.DEFAULT_VOLATILE_REGISTRY_INFORMATION, false);
        Assert.Equal((int)RebootFlag.NO_REBOOT, ROGRegSetting.HaveRebootFlag());
    }

    [Fact]
    public void InstallIsRunningWhileTheInstallerKeyStandsAndTuningFinishedLetsItGoOn()
    {
        string key = ROGRegSetting.DEFAULT_INSTALLER_REGISTRY_INFORMATION;
        // Passing false lets the delete go through when the key is absent.
        Registry.LocalMachine.DeleteSubKeyTree(key, false);
        bool running = true;
        // With no installer key, the call succeeds and reports that no install is running.
        Assert.True(ROGRegSetting.IsInstallRuning(ref running));
        Assert.False(running);

        // The key is made volatile, like the one a restart drops, and its presence alone counts as
        // a running install.
        Registry.LocalMachine.CreateSubKey(key, RegistryKeyPermissionCheck.Default, RegistryOptions.Volatile).Close();
        ROGRegSetting.IsInstallRuning(ref running);
        Assert.True(running);

        // SetTuningFinished writes Status 1 under the installer key; a missing value reads as the
        // default 0 and fails the assert.
        ROGRegSetting.SetTuningFinished();
        using (RegistryKey sub = Registry.LocalMachine.OpenSubKey(key))
        {
            Assert.Equal(1, (int)sub.GetValue("Status", 0));
        }
        Registry.LocalMachine.DeleteSubKeyTree(key, false);
    }

    [Fact]
    public void XMPFrequencyIsKeptUntilTheXMPProfileRegistryIsRemoved()
    {
        ROGRegSetting.XMPFrequencyFromRegsitry = "3200";
        ROGRegSetting.SetSupportXMPProfile(true);
        // Setting XMP profile support keeps the stored frequency, and RemoveXMPProfileRegistry
        // clears it to an empty string.
        Assert.Equal("3200", ROGRegSetting.XMPFrequencyFromRegsitry);

        ROGRegSetting.RemoveXMPProfileRegistry();
        Assert.Equal(string.Empty, ROGRegSetting.XMPFrequencyFromRegsitry);
    }

    [Fact]
    public void MointorManualModeReportsAChangedManualFile()
    {
        string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BRIVERIA", "ValraRen", "Data");
        string file = Path.Combine(dir, "ROGTurboGearManual.xml");
        Directory.CreateDirectory(dir);
        // The file appears only after the monitor starts.
        File.Delete(file);

        // Mono's inotify watcher doesn't map the backslash path; its managed watcher does.
        string watcherKind = Environment.GetEnvironmentVariable("MONO_MANAGED_WATCHER");
        Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "1");
        // The variable is set only for the constructor and then restored; restoring null removes
        // it again.
        MointorManualMode monitor = new MointorManualMode(string.Empty);
        Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", watcherKind);
        Assert.False(monitor.IsChangeModify);
        // Rewrites the file up to 25 times, 200 ms apart (about 5 seconds in all), and stops once
        // a change is seen, since the watcher may miss the first write.
        for (int i = 0; i < 25 && !monitor.IsChangeModify; i++)
        {
            File.WriteAllText(file, "<BRIVERIA_ROG_GAMING_CENTER />");
            Thread.Sleep(200);
        }
        // The watcher is released before the assert, so it goes whether or not the check passes.
        monitor.UnRegisterFileSystemWatcher();
        Assert.True(monitor.IsChangeModify);
    }
}
