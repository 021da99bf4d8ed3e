/*
 * Checks that IntelOverclockClass and IntelMonitorClass carry an encrypted TurboGear table's
 * values into the in-memory SDK machine, the GPU back-end and the ATK device. Each test gets its
 * own temporary folder as the table base path and a freshly seeded machine, and Dispose puts the
 * path back and deletes the folder. SaveTable writes the table and Start loads it and initialises
 * both libraries. The tests then call TuningMode, the temporary switches or the XMP check and read
 * back active control values, GPU tuning, ATK device status or registry values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarreLor;
using Intel.Overclocking.SDK;
using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.Tuning;
using Microsoft.Win32;
using PriraVan.FentaLio;
using PriraVan.SyteZoLibrary;
using PriveTo.SELVIROInformation;
using TelvoTro.ROGRegistry;
using TorvoTix;
using Xunit;

public class PriraVanTests : IDisposable
{
    const string Model = "PRV531";
    // Core 1 multiplier, cache ratio, turbo power max, XMP status, turbo boost enable.
    const uint Core1 = 0x1D, CacheRatio = 0x4C, PowerMax = 0x30, XmpStatus = 0x40, TurboEnable = 0x31;
    /// <summary>
    /// A new GUID per test instance keeps each test's table files apart from leftovers of any other
    /// run.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "PriraVanTests_" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Kept so Dispose can put the static path back for the test classes that run afterwards.
    /// </summary>
    readonly string savedBase = ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH;

    // Mono has no WMI, which the class asks for the core count only while it doesn't know it.
    class Overclock : IntelOverclockClass
    {
        public Overclock() { g_PhysicalCount = 4; }
    }

    public PriraVanTests()
    {
        Directory.CreateDirectory(dir);
        ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH = dir;
        // OverclockingMachine is static and outlives each test, so its lists are emptied before
        // reseeding.
        OverclockingMachine.Controls.Clear();
        OverclockingMachine.XmpProfiles.Clear();
        foreach (uint id in new[] { Core1, CacheRatio, PowerMax, XmpStatus, TurboEnable })
        {
            // Every control starts at 1 and accepts only the whole numbers 0 to 99, so a table
            // value such as 250 is refused by ProposeChange.
            OverclockingMachine.Controls.Add(new ClientTuningControl { Id = id, Name = "Control" + id, DefaultValue = 1, ActiveValue = 1, ProposedValue = 1, SupportedValues = Enumerable.Range(0, 100).Select(v => (decimal)v).ToList() });
        }
        GPUCPlusClass.DisplayVendor = 2;
        // A new device clears the CurrentTuning of earlier tests; the voltage range stays 0 to 0,
        // so ConfigureTuningValue accepts only a zero voltage offset.
        GPUCPlusClass.GPU = new GPUDevice { TuningRange = new ASUSGPUTuningRange { ProcessorClockMaximum = 200, ProcessorClockMinimum = -50, MemoryClockMaximum = 200, MemoryClockMinimum = -50 } };
    }

    public void Dispose()
    {
        ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH = savedBase;
        Directory.Delete(dir, true);
    }

    // Saves the model's encrypted TurboGear table: CPU and GPU, modes 1 to 4 with values from the mode.
    static void SaveTable(string extremeCore1 = null)
    {
        TorvoTixTests.SetBios("BaseBoardProduct", Model);
        TorvoTixTests.SetCpu("Intel(R) Core(TM) i7-9750H CPU @ 2.60GHz");
        var table = new ROGTurboGearConfiguration(ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH, Model);
        Assert.True(table.SelectedCPUType("i7-9750H"));
        table.SupportOverClockMode = 4;
        table.OverClockType = (int)OVERCLOCK_TYPE.CPU_OVERCLOCK;
        table.XMPFrequency = "3200";
        table.IsSupportDNotify = true;
        // Mode m gets Core1 40+m, cache ratio 30+m, power max 50+m, GPU offsets 10m and 20m; mode
        // 4 gives 44, 34, 54, 40 and 80, all inside the seeded ranges.
        for (int mode = 1; mode <= 4; mode++)
        {
            Assert.True(table.SelectedOverClockMode(mode));
            table.ActivitCore1 = (40 + mode).ToString();
            table.ProcessorCacheRatio = (30 + mode).ToString();
            table.TurboBoostPowerMax = (50 + mode).ToString();
            table.MemoryControl = "1";
            table.GPUProcessorClockOffset = (10 * mode).ToString();
            table.GPUMemoryClockOffset = (20 * mode).ToString();
        }
        // This runs after the loop, so it overwrites only mode 3's Core1 and leaves mode 3's other
        // values as the loop set them.
        if (extremeCore1 != null)
        {
            table.SelectedOverClockMode(3);
            table.ActivitCore1 = extremeCore1;
        }
        table.SaveConfigureFileWithEncrypt(Model);
    }

    static Overclock Start()
    {
        var oc = new Overclock();
        Assert.True(oc.LoadConfigureFile());
        Assert.True(oc.SupportCPUTuning && oc.SupportGPUTuning);
        Assert.Equal("3200", oc.XMPFrequencyByConfig);
        Assert.True(oc.CPULibraryInitialization(1));
        Assert.True(oc.GPULibraryInitialization(2));
        return oc;
    }

    /// <summary>
    /// Single throws if the id is missing or seeded twice, so a broken seed fails loudly.
    /// </summary>
    static decimal Active(uint id) => OverclockingMachine.Controls.Single(c => c.Id == id).ActiveValue;

    /// <summary>
    /// The GPU mode is passed separately because Restore expects the CPU values of mode 1 together
    /// with zero GPU offsets.
    /// </summary>
    static void AssertMode(int mode, int gpuMode)
    {
        Assert.Equal(40 + mode, Active(Core1));
        Assert.Equal(30 + mode, Active(CacheRatio));
        Assert.Equal(50 + mode, Active(PowerMax));
        Assert.Equal(10 * gpuMode, GPUCPlusClass.GPU.CurrentTuning.ProcessorClockOffset);
        Assert.Equal(20 * gpuMode, GPUCPlusClass.GPU.CurrentTuning.MemoryClockOffset);
    }

    [Fact]
    public void TuningModeSendsTheTableValuesOfEachModeToTheSdkAndTheGpu()
    {
        SaveTable();
        var oc = Start();
        var atk = new BriveriaWin32API.ATKLib();
        atk.InitializeATKACPIdevice();
        foreach (int mode in new[] { 1, 2, 4 })
        {
            oc.TuningMode(mode, false);
            Assert.True(oc.CPUTuningIsSuccessed && oc.GPUTuningIsSuccessed);
            AssertMode(mode, mode);
            // D-Notify through ATK: 2 for Standard, 0 for Optimized, 1 otherwise.
            uint dNotify = 9;
            Assert.True(atk.One_WMIMethod_INT(BriveriaWin32API.ATKLib.STSD, 0x00120074, ref dNotify));
            // Indexed by mode - 1: mode 1 expects 2, mode 2 expects 0 and mode 4 expects 1.
            Assert.Equal(new uint[] { 2, 0, 9, 1 }[mode - 1], dNotify);
        }
        // Restore (5) sends the Standard CPU values and zero GPU offsets.
        oc.TuningMode(5, false);
        // Expects 41, 31 and 51 on the CPU and offsets of 0 and 0 on the GPU.
        AssertMode(1, 0);
        // Fan full speed is set through the CPU fan command, the one IsTurnOnFullSpeed reads.
        bool fullSpeed = true;
        Assert.True(oc.SetTurnOnFullSpeed(ref fullSpeed));
        uint cpuFan = 0;
        Assert.True(atk.One_WMIMethod_INT(BriveriaWin32API.ATKLib.STSD, 0x00110013, ref cpuFan));
        Assert.Equal(1u, cpuFan);
    }

    [Fact]
    public void TuningModeFailsWhenTheSdkRejectsAValueAndChangesNothing()
    {
        // Mode 3's Core1 becomes 250, which lies outside the controls' 0 to 99.
        SaveTable(extremeCore1: "250");
        var oc = Start();
        // Mode 1 goes in first, so the values that must survive the refused change are 41 and 31.
        oc.TuningMode(1, false);
        oc.TuningMode(3, false);
        Assert.False(oc.CPUTuningIsSuccessed);
        // ProposeChange stores nothing when any value fails, so the cache ratio stays 31 rather
        // than mode 3's 33.
        Assert.Equal(41, Active(Core1));
        Assert.Equal(31, Active(CacheRatio));
    }

    [Fact]
    public void TemporarySwitchSendsOnlyMultipliersAndCacheRatio()
    {
        SaveTable();
        var oc = Start();
        oc.TuningMode(1, false);

        // With false, the multiplier and cache ratio move to mode 4's 44 and 34 and the GPU to its
        // offset 40, while power max keeps mode 1's 51.
        Assert.True(oc.SetCPUTemporaryManualMode(false));
        Assert.True(oc.SetGPUTemporaryManualMode(false));
        Assert.Equal(44, Active(Core1));
        Assert.Equal(34, Active(CacheRatio));
        Assert.Equal(51, Active(PowerMax));
        Assert.Equal(40, GPUCPlusClass.GPU.CurrentTuning.ProcessorClockOffset);

        // With true, every value returns to mode 1, GPU included.
        Assert.True(oc.SetCPUTemporaryManualMode(true));
        Assert.True(oc.SetGPUTemporaryManualMode(true));
        AssertMode(1, 1);
    }

    [Fact]
    public void IsSupportXmpWritesSupportAndMemoryStatus()
    {
        SaveTable();
        // Set before Start, so the XMP status control already reads 2 when IsSupportXMP looks at
        // it.
        OverclockingMachine.Controls.Single(c => c.Id == XmpStatus).ActiveValue = 2;
        var oc = Start();
        OverclockingMachine.XmpProfiles.Add(new List<ClientTuningProposal> { new ClientTuningProposal { Id = 0x49, Value = 0 }, new ClientTuningProposal { Id = 0x13, Value = 24 } });
        oc.IsSupportXMP();
        Assert.Equal(1, Xmp("SupportXMPProfile"));
        Assert.Equal(2, Xmp("CurrentMemoryStatus"));

        // Setting the second proposal of the profile to 0 is expected to turn the support flag to
        // 0.
        OverclockingMachine.XmpProfiles[0][1].Value = 0;
        oc.IsSupportXMP();
        Assert.Equal(0, Xmp("SupportXMPProfile"));
    }

    static int Xmp(string name)
    {
        // Reads the 64-bit view of HKLM, and the cast expects a DWORD value.
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(ROGRegSetting.DEFAULT_XMP_REGISTRY_INFORMATION))
            return (int)key.GetValue(name);
    }

    // The readings themselves are DorraBexTests.MonitorRepliesDecodeToTheMonitorsReadings.
    [Fact]
    public void MonitorRangesComeFromTheSdkMonitorsAndEachCoreReadsItsOwnTemperature()
    {
        // Two physical and two logical cores, so the monitor expects two sets of per-core
        // readings.
        OverclockingMachine.PhysicalCores = 2;
        OverclockingMachine.LogicalCores = 2;
        OverclockingMachine.Monitors.Clear();
        OverclockingMachine.Monitors.Add(new ClientMonitor { Id = 5, Minimum = 0.8m, Maximum = 5 });
        OverclockingMachine.Monitors.Add(new ClientMonitor { Id = 17, Minimum = 1000, Maximum = 3200 });
        OverclockingMachine.Monitors.Add(new ClientMonitor { Id = 2768240644, Minimum = 0.5m, Maximum = 1.5m });
        OverclockingMachine.Readings[5] = 3.2m;
        OverclockingMachine.Readings[17] = 2666;
        // Readings 7 and 8 are the two cores' temperatures, so core i is expected to read 61 + i.
        OverclockingMachine.Readings[7] = 61;
        OverclockingMachine.Readings[8] = 62;

        var monitor = new IntelMonitorClass();
        Assert.True(monitor.InitialMonitorHelper());
        var cpu = monitor.GetCurrentCPUStatus();
        Assert.Equal(2u, cpu.MointorCoreCount);
        for (int i = 0; i < 2; i++)
        {
            // Monitor 5's minimum of 0.8 is expected as 800, and monitor 2768240644's maximum of
            // 1.5 as 1500.
            Assert.Equal(800, cpu.ProcessorFrequency[i].Minimum);
            Assert.Equal(3200, cpu.MemoryFrequency[i].Maximum);
            Assert.Equal(61 + i, cpu.Temp[i]);
            Assert.Equal(1500f, cpu.ProcessorVoltage[i].Maximum);
        }
        monitor.UnInitialMonitorHelper();
    }
}
