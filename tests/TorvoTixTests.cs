/*
 * xUnit tests that save the TurboGear tables, trust list, gaming profile and release list to disk
 * and load them back. Each test instance gets its own temporary directory, and both static base
 * paths point to it until Dispose puts back the saved values and deletes the directory. The tests
 * write model and CPU names into the registry and expect the loaders to pick them up. Dispose does
 * not restore those registry values, so each test uses its own model name.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using TorvoTix;
using TorvoTix.ELVAVELReleaseFileListXmlHelper;
using TorvoTix.ROGGamingProfileXmlHelper;
using Xunit;

public class TorvoTixTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps test runs from sharing or clobbering each other's files.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "TorvoTixTests_" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// These are captured at field initialisation, before the constructor overwrites the statics,
    /// so Dispose can restore the real defaults.
    /// </summary>
    readonly string savedXmlBase = XmlHelper.DEFAULT_XML_BASE_PATH, savedTableBase = ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH;

    public TorvoTixTests()
    {
        Directory.CreateDirectory(dir);
        XmlHelper.DEFAULT_XML_BASE_PATH = dir;
        ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH = dir;
    }

    public void Dispose()
    {
        XmlHelper.DEFAULT_XML_BASE_PATH = savedXmlBase;
        ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH = savedTableBase;
        Directory.Delete(dir, true);
    }

    internal static void SetBios(string name, string value)
    {
        // The 64-bit view is opened explicitly so the value lands in the same key whether the test
        // host runs as 32-bit or 64-bit.
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(@"HARDWARE\DESCRIPTION\System\BIOS"))
            key.SetValue(name, value);
    }

    internal static void SetCpu(string name)
    {
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
            key.SetValue("ProcessorNameString", name);
    }

    // Saves an encrypted table for the model with Manual (mode 4) values for the CPU token.
    void SaveTable(string model, string keyModel, decimal coreVoltage)
    {
        var table = new ROGTurboGearConfiguration(dir, model);
        Assert.True(table.SelectedCPUType("i7-9750H"));
        table.SupportOverClockMode = 4;
        Assert.True(table.SelectedOverClockMode(4));
        table.SetAttribute("CoreVoltage", coreVoltage);
        table.SaveConfigureFileWithEncrypt(keyModel);
    }

    [Fact]
    public void TurboGearTableSavedEncryptedLoadsForTheRegistryModel()
    {
        SetBios("BaseBoardProduct", "TTX531");
        SaveTable("TTX531", "TTX531", 1.25m);
        var file = Path.Combine(dir, "Data", "ROGTurboGear_TTX531.xml");
        // The raw file must not contain the CPU token in plain text, which shows that the table
        // was written encrypted.
        Assert.DoesNotContain("i7-9750H", File.ReadAllText(file));

        // The true argument makes the table load using the model set in the registry above, not a
        // path given by the caller.
        var table = new ROGTurboGearConfiguration(true);
        Assert.True(table.IsLoadCompleted());
        Assert.True(table.SelectedCPUType("i7-9750H"));
        Assert.Equal(4, table.SupportOverClockMode);
        Assert.True(table.SelectedOverClockMode(4));
        decimal value;
        Assert.True(table.GetAttribute("CoreVoltage", out value));
        Assert.Equal(1.25m, value);
    }

    [Fact]
    public void TurboGearTableFailsToLoadWithAnotherKeyOrWithoutFile()
    {
        SetBios("BaseBoardProduct", "TTX532");
        // No table has been saved for this model yet, so loading fails.
        Assert.False(new ROGTurboGearConfiguration(true).IsLoadCompleted());

        SaveTable("TTX532", "OTHERMODEL", 1.1m);
        // The file now exists, but it was encrypted under another model name, so loading with this
        // model still fails.
        Assert.False(new ROGTurboGearConfiguration(true).IsLoadCompleted());
    }

    [Fact]
    public void ManualTableIsCopiedFromTheModelTableAndSavedWithBackup()
    {
        SetBios("BaseBoardProduct", "TTX533");
        SetCpu("Intel(R) Core(TM) i7-9750H CPU @ 2.60GHz");
        SaveTable("TTX533", "TTX533", 1.2m);

        decimal value;
        // Construction alone should succeed by copying from the model table, because the registry
        // model and CPU name match the saved table.
        Assert.True(new ROGTurboGearManualConfiguration().IsInitialization);
        var manual = new ROGTurboGearManualConfiguration();
        Assert.True(manual.GetAttribute("CoreVoltage", out value));
        Assert.Equal(1.2m, value);
        manual.SetAttribute("CoreVoltage", 1.3m);
        manual.SaveConfigureFileWithEncrypt();
        // Saving the manual table leaves a backup file next to it.
        Assert.True(File.Exists(Path.Combine(dir, "Data", "ROGTurboGearManual.backup")));

        Assert.True(new ROGTurboGearManualConfiguration().GetAttribute("CoreVoltage", out value));
        Assert.Equal(1.3m, value);

        // The same object saves again.
        manual.SetAttribute("CoreVoltage", 1.4m);
        manual.SaveConfigureFileWithEncrypt();
        Assert.True(new ROGTurboGearManualConfiguration().GetAttribute("CoreVoltage", out value));
        Assert.Equal(1.4m, value);
    }

    [Fact]
    public void TrustListSavedEncryptedReadsBackOnlyForItsModel()
    {
        SetBios("SystemProductName", "TTXPHONE1");
        var list = new TrustDeviceConfigure(dir, true);
        Assert.True(list.AddReleaseFile(new TrustDevice { DeviceName = "Phone", DeviceMacAddress = "AA:BB:CC:DD:EE:FF" }));
        list.SaveConfigureFileWithEncrypt();

        TrustDevice[] devices;
        Assert.True(new TrustDeviceConfigure(dir, false).GetTrustDeviceList(out devices));
        Assert.Equal("Phone", devices.Single().DeviceName);
        Assert.Equal("AA:BB:CC:DD:EE:FF", devices.Single().DeviceMacAddress);

        SetBios("SystemProductName", "TTXPHONE2");
        Assert.Equal(-1, new TrustDeviceConfigure(dir, false).Count);
    }

    [Fact]
    public void GamingProfileWrittenAndReadBack()
    {
        var profile = new ROGGamingProfile("GamingProfile.xml");
        profile.SelectProfileIndex = 2;
        profile.ProfileName = "Race";
        profile.TurboGearMode = 3;
        profile.IsDisableWinKey = true;
        profile.FlushXml();

        var back = new ROGGamingProfile("GamingProfile.xml");
        back.SelectProfileIndex = 2;
        Assert.Equal("Race", back.ProfileName);
        Assert.Equal(3, back.TurboGearMode);
        Assert.True(back.IsDisableWinKey);
        back.SelectProfileIndex = 1;
        // Profile 1 was never written here, so 2 is the value the loaded file already gives it.
        Assert.Equal(2, back.TurboGearMode);

        // Saving over the file works, and a save that can't be written is reported.
        string path = Path.Combine(dir, "GamingProfile.xml");
        Assert.True(back.SaveToFile(path));
        // The missing subdirectory is never created, so this save has to report failure instead of
        // throwing.
        Assert.False(back.SaveToFile(Path.Combine(dir, "missing", "GamingProfile.xml")));
        // The failed save must not have touched the file that was saved earlier in the temporary
        // directory.
        Assert.Equal(3, new ROGGamingProfile("GamingProfile.xml") { SelectProfileIndex = 2 }.TurboGearMode);
    }

    [Fact]
    public void ReleaseListWrittenAndReadBack()
    {
        var list = new ELVAVELReleaseFileList();
        // The directory is fresh, so the test expects the false flag to fail and the true flag to
        // create a new list.
        Assert.False(list.InitialReleaseFileList(false));
        Assert.True(list.InitialReleaseFileList(true));
        list.DisplayConfirmDialogMessage = false;
        Assert.True(list.AddReleaseFile(new ReleaseFileProcess { FileIndex = "1", FullPath = @"C:\game.exe", ProcessType = "0", GroupType = "1", Title = "Game" }));
        list.FlushXml();

        var back = new ELVAVELReleaseFileList();
        Assert.True(back.InitialReleaseFileList(false));
        Assert.False(back.DisplayConfirmDialogMessage);
        ReleaseFileProcess[] files;
        Assert.True(back.GetReleaseFileList(out files));
        Assert.Equal(@"C:\game.exe", files.Single().FullPath);
        Assert.Equal("Game", files.Single().Title);
    }
}
