/*
 * Tests the Logger and MSIControlHelper against real machine state: a log file in a fresh temp
 * directory, and uninstall entries written under HKLM in the 64-bit registry view. AddProduct
 * creates an entry with a new product code and a given Publisher value, and the MSI tests look
 * that code up or remove it. Each test removes what it created, because the registry is shared by
 * the whole machine.
 */
using System;
using System.IO;
using BriveriaWin32API;
using BriveriaWin32API.MSIControlLibrary;
using Microsoft.Win32;
using Xunit;

// The Logger is one static for the whole process: its test runs alone.
[CollectionDefinition("Logger", DisableParallelization = true)]
public class LoggerCollection { }

[Collection("Logger")]
public class BriveriaWin32APITests
{
    /// <summary>
    /// This path is relative to HKLM, and AddProduct appends the product code to it.
    /// </summary>
    const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

    static string AddProduct(string publisher)
    {
        // The "B" format puts braces around the GUID, and ToUpper makes every hex digit upper
        // case, so the key name looks like {0F3A...}.
        string code = Guid.NewGuid().ToString("B").ToUpper();
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(Uninstall + code))
            key.SetValue("Publisher", publisher);
        return code;
    }

    [Fact]
    public void Logger_WritesTheFileInitNamesOnlyWhileEnabled()
    {
        string dir = Path.Combine(Path.GetTempPath(), "LoggerTest_" + Guid.NewGuid().ToString("N"));
        try
        {
            Logger.init("ServiceLog", dir);
            Logger.log_info("before enable", "Test", "M");
            // Only calls made between enable and disable may reach the file, at every level. The
            // assertions check that the info and trace lines appear and that the lines logged
            // before enable and after disable do not.
            Logger.enable(-1);
            Logger.log_info("info line", "Test", "M");
            Logger.log_trace("trace line", "Test", "M");
            Logger.disable(-1);
            Logger.log_error("after disable", "Test", "M");
            // The log is closed before it is read, and the finally block closes it again, so the
            // directory delete always follows a close, even when an assertion fails.
            Logger.close();

            string log = File.ReadAllText(Path.Combine(dir, "ServiceLog.log"));
            Assert.Contains("info line", log);
            Assert.Contains("trace line", log);
            Assert.DoesNotContain("before enable", log);
            Assert.DoesNotContain("after disable", log);
        }
        finally
        {
            Logger.close();
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void MSIIsExist_FindsOnlyTheProductsOwnUninstallEntry()
    {
        string own = AddProduct("BRIVERIA Computer Inc.");
        string other = AddProduct("Someone Else");

        // A valid entry with another publisher must be rejected just like a code that has no entry
        // at all.
        Assert.True(MSIControlHelper.MSIIsExist(own, RegistryView.Registry64));
        Assert.False(MSIControlHelper.MSIIsExist(other, RegistryView.Registry64));
        Assert.False(MSIControlHelper.MSIIsExist(Guid.NewGuid().ToString("B"), RegistryView.Registry64));

        // Both entries are deleted because the registry outlives the test run.
        MSIControlHelper.RemoveInstallPackageInformation(RegistryView.Registry64, other);
        MSIControlHelper.RemoveInstallPackageInformation(RegistryView.Registry64, own);
    }

    [Fact]
    public void RemoveInstallPackageInformation_DeletesTheUninstallEntry()
    {
        string code = AddProduct("BRIVERIA Computer Inc.");
        // A child key makes the entry non-empty, so the check below shows that removal takes the
        // whole subtree.
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(Uninstall + code + @"\Sub")) { }

        MSIControlHelper.RemoveInstallPackageInformation(RegistryView.Registry64, code);

        Assert.False(MSIControlHelper.MSIIsExist(code, RegistryView.Registry64));
        // OpenSubKey returns null when the key does not exist, so a null here proves the entry is
        // gone.
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(Uninstall + code))
            Assert.Null(key);
    }
}
