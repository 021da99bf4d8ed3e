/*
 * Drives the DorraBex service the way the service manager would, through a subclass that exposes
 * the protected start, custom-command and shutdown methods and reads private fields by reflection.
 * The constructor points both XML base paths at a per-test temp directory, seeds HKLM with a board
 * model, a CPU name and common settings, and fills the static OverclockingMachine with two tuning
 * controls. Dispose shuts the service down and restores the static paths. SaveTable writes the
 * encrypted table that Start loads, and StartWithTuning then waits for the pipe helper and raises
 * its XTU-started event. The tests check the effects of mode and restart commands, the
 * manual-config backup, and the byte layout of the pipe replies.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using DorraBex;
using DorraBex.Pipe.MonitorInformation;
using GarreLor;
using Intel.Overclocking.SDK;
using Intel.Overclocking.SDK.Tuning;
using Microsoft.Win32;
using PriraVan.SyteZoLibrary;
using PriveTo;
using PriveTo.MonitorInformation;
using PriveTo.SELVIROInformation;
using TelvoTro.ROGRegistry;
using TorvoTix;
using Xunit;

public class DorraBexTests : IDisposable
{
    /// <summary>
    /// The same string is stored as BaseBoardProduct and passed to SaveTable, so the table that
    /// Start looks up belongs to this board.
    /// </summary>
    const string Model = "DBX100";
    /// <summary>
    /// These are the Ids given to the two ClientTuningControls, and Control() uses them to find
    /// each control.
    /// </summary>
    const uint ActivitCore1 = 0x1D, TurboBoostEnable = 0x31;
    /// <summary>
    /// Used to reach private instance members: the service's fields, IsMatchBackupFile, and the
    /// pipe helper's stream field and method.
    /// </summary>
    static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    readonly string dir = Path.Combine(Path.GetTempPath(), "DorraBexTests_" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured before the constructor overwrites these static paths, so Dispose can put them back
    /// and they do not leak into later test classes.
    /// </summary>
    readonly string savedXmlBase = XmlHelper.DEFAULT_XML_BASE_PATH, savedTableBase = ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH;
    /// <summary>
    /// Stays null until a test creates the service, and Dispose shuts it down only in that case.
    /// </summary>
    Service service;

    /// <summary>The service as the SCM drives it.</summary>
    class Service : DorraBex.DorraBex
    {
        public Service() : base(new string[0]) { }
        public void Start() { OnStart(new string[0]); }
        public void Command(int command) { CustomCommand(command); }
        public void Shutdown() { OnShutdown(); }
        /// <summary>
        /// The lookup goes through the declared base type, because reflection on the subclass type
        /// does not return the base class's private fields.
        /// </summary>
        public object Field(string name) { return typeof(DorraBex.DorraBex).GetField(name, Private).GetValue(this); }
    }

    public DorraBexTests()
    {
        Directory.CreateDirectory(dir);
        XmlHelper.DEFAULT_XML_BASE_PATH = dir;
        ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH = dir;
        using (var lm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
        {
            lm.CreateSubKey(@"HARDWARE\DESCRIPTION\System\BIOS").SetValue("BaseBoardProduct", Model);
            lm.CreateSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0").SetValue("ProcessorNameString", "Intel(R) Core(TM) i7-9750H CPU @ 2.60GHz");
            // The false argument makes the delete succeed when the key is missing, so each test
            // starts without volatile values left by an earlier one.
            lm.DeleteSubKeyTree(ROGRegSetting.DEFAULT_VOLATILE_REGISTRY_INFORMATION, false);
            using (var common = lm.CreateSubKey(RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION))
            {
                // HasBeenUsed takes the start path that waits for the XTU service instead of
                // registering the native control handler at once.
                foreach (var value in new[] { "HasBeenUsed", "NormalLog", "AgingLog", "EnableGPUOC", "ReInitialXTUService", "SupportTurboGearMode", "SupportOverClockType", "TurboGearMode" })
                {
                    // HasBeenUsed is set to 1 and every other value to 0. The support flags
                    // therefore read 0 until a loaded table overwrites them (4 and 1 in
                    // StartLoadsTheModelTable...).
                    common.SetValue(value, value == "HasBeenUsed" ? 1 : 0);
                }
            }
        }
        // The control list is static, so it is cleared before the two controls are added. Their
        // default and active values are 40 and 1.
        OverclockingMachine.Controls.Clear();
        OverclockingMachine.Controls.Add(new ClientTuningControl { Id = ActivitCore1, DefaultValue = 40, ActiveValue = 40, ProposedValue = 40, SupportedValues = { 40, 41, 42, 43, 44 } });
        OverclockingMachine.Controls.Add(new ClientTuningControl { Id = TurboBoostEnable, DefaultValue = 1, ActiveValue = 1, ProposedValue = 1, SupportedValues = { 0, 1 } });
    }

    public void Dispose()
    {
        if (service != null)
        {
            service.Shutdown();
        }
        XmlHelper.DEFAULT_XML_BASE_PATH = savedXmlBase;
        ROGTurboGearConfiguration.DEFAULT_XML_BASE_PATH = savedTableBase;
        Directory.Delete(dir, true);
    }

    // The model's table: CPU tuning, four modes, ActivitCore1 = 40 + mode, memory voltage 0 for
    // Extreme and 1 for the others.
    void SaveTable()
    {
        var table = new ROGTurboGearConfiguration(dir, Model);
        table.SelectedCPUType("i7-9750H");
        // Start copies these two values into SupportTurboGearMode and SupportOverClockType in the
        // common registry key.
        table.SupportOverClockMode = 4;
        table.OverClockType = 1;
        // Each mode gets its own values. For example, mode 2 stores "42" and memory voltage 1,
        // while mode 3 stores "43" and memory voltage 0.
        for (int mode = 1; mode <= 4; mode++)
        {
            table.SelectedOverClockMode(mode);
            table.ActivitCore1 = (40 + mode).ToString();
            table.MemoryVoltageByATK = mode == 3 ? 0 : 1;
        }
        table.SaveConfigureFileWithEncrypt(Model);
    }

    static int Common(string name)
    {
        // A missing value reads as -1, which differs from the 0 the constructor wrote.
        using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(RelayCommandHelper.DEFAULT_COMMON_REGISTRY_INFORMATION))
            return Convert.ToInt32(key.GetValue(name, -1));
    }

    static ClientTuningControl Control(uint id)
    {
        // Single throws when no control, or more than one control, has this id.
        return OverclockingMachine.Controls.Single(c => c.Id == id);
    }

    // Starts the service and, once its timer has made the pipe helper, raises the helper's
    // XTU-started event as the helper does when XTU3SERVICE runs.
    void StartWithTuning()
    {
        SaveTable();
        service = new Service();
        service.Start();
        AsynchronousNamedPipeHelper helper = null;
        // The helper is created later by the service's timer, so the loop polls for up to 50 × 100
        // ms = 5 s.
        for (int i = 0; i < 50 && helper == null; i++)
        {
            Thread.Sleep(100);
            helper = (AsynchronousNamedPipeHelper)service.Field("asynchronousPipeHelper");
        }
        Assert.NotNull(helper);
        // The event initialises the SDK, then stops here at WMI (Windows only) or the power status.
        Record.Exception(() => helper.XTUServiceStartEvent());
    }

    [Fact]
    public void StartLoadsTheModelTableAndWritesTheSupportFlags()
    {
        SaveTable();
        service = new Service();
        service.Start();
        // A non-null overclock class shows that Start found and loaded the model's table.
        Assert.NotNull(service.Field("g_OverclockClass"));
        Assert.Equal(4, Common("SupportTurboGearMode"));
        Assert.Equal(1, Common("SupportOverClockType"));
    }

    [Fact]
    public void StartWithoutATableForTheModelWritesNoSupportFlags()
    {
        service = new Service();
        // Without a table the service goes straight to registering its native control handler,
        // which is Windows' own (advapi32).
        Assert.Throws<DllNotFoundException>(() => service.Start());
        Assert.Null(service.Field("g_OverclockClass"));
        Assert.Equal(0, Common("SupportTurboGearMode"));
    }

    [Fact]
    public void ModeCommandsTuneTheModesTableValuesAndKeepTheMode()
    {
        StartWithTuning();
        var atk = new BriveriaWin32API.ATKLib();
        atk.InitializeATKACPIdevice();
        // Each pair gives a command and the mode it should leave behind. For example, 0xA3 must
        // give mode 3 and ActivitCore1 = 43.
        var commands = new[] { (0xA1, 1), (0xA2, 2), (0xA3, 3), (0xA4, 4), (0xB3, 3), (0xB1, 1), (0xB2, 2) };
        foreach (var (command, mode) in commands)
        {
            service.Command(command);
            Assert.Equal(40 + mode, Control(ActivitCore1).ActiveValue);
            Assert.Equal(mode, ROGRegSetting.GetTurboGearMode());
            Assert.Equal(mode, RelayCommandHelper.RealTurboGearMode);
            // The ATK memory voltage follows the table.
            uint memoryVoltage = 9;
            Assert.True(atk.One_WMIMethod_INT(BriveriaWin32API.ATKLib.STSD, 0x00120073, ref memoryVoltage));
            Assert.Equal(mode == 3 ? 0u : 1u, memoryVoltage);
        }

        // The quiet command restores the defaults (the Standard values) and keeps the mode before.
        service.Command((int)CharmRequiredInformation.CharmTurboGearModeManual);
        // The last command left mode 2. The quiet command applies the Standard value 41 (40 + 1)
        // but leaves the mode at 2.
        Assert.Equal(41, Control(ActivitCore1).ActiveValue);
        Assert.Equal(2, ROGRegSetting.GetTurboGearMode());
    }

    [Fact]
    public void WhileARestartIsPendingOnlyTheRestartCommandsAct()
    {
        // The flag is set before Start, so the service starts with a restart already pending.
        ROGRegSetting.SetRebootFlag((int)RebootFlag.OverclockConfigureFile);
        StartWithTuning();

        service.Command(0xA3);
        // Without the pending restart, 0xA3 would give 43. The value stays at the default 40.
        Assert.Equal(40, Control(ActivitCore1).ActiveValue);

        // 185 (ONLYRESTART) restarts: what was proposed and not applied is dropped.
        Control(ActivitCore1).ProposedValue = 44;
        service.Command(185);
        Assert.Equal(40, Control(ActivitCore1).ProposedValue);
        Assert.Equal(40, Control(ActivitCore1).ActiveValue);

        // 188 (RESTARTTODEFAULT) sets Standard, the default, and keeps it.
        service.Command(188);
        Assert.Equal(41, Control(ActivitCore1).ActiveValue);
        Assert.Equal(1, ROGRegSetting.GetTurboGearMode());
    }

    [Fact]
    public void ManualConfigIsRestoredFromItsBackupOnlyOnReset()
    {
        SaveTable();
        service = new Service();
        service.Start();
        // This folder is machine-wide, not the test directory, so the test deletes the manual file
        // itself at the end.
        string data = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\BRIVERIA\ValraRen\Data";
        Directory.CreateDirectory(data);
        string manual = data + @"\ROGTurboGearManual.xml", backup = data + @"\ROGTurboGearManual.backup";
        MethodInfo isMatchBackupFile = typeof(DorraBex.DorraBex).GetMethod("IsMatchBackupFile", Private);

        File.WriteAllText(manual, "changed");
        File.WriteAllText(backup, "saved");
        // With false, the manual file is left as it is and only the backup is deleted.
        isMatchBackupFile.Invoke(service, new object[] { false });
        Assert.Equal("changed", File.ReadAllText(manual));
        Assert.False(File.Exists(backup));

        File.WriteAllText(backup, "saved");
        // With true, the backup's content replaces the manual file and the backup is then removed.
        isMatchBackupFile.Invoke(service, new object[] { true });
        Assert.Equal("saved", File.ReadAllText(manual));
        Assert.False(File.Exists(backup));
        File.Delete(manual);
    }

    /// <summary>The pipe server's reply builders, without the pipe's Windows ACL.</summary>
    class PipeServer : AsynchronousNamedPipeHelper
    {
        public byte[] MonitorReply(byte type) { return GetMonitorInformation(type); }

        public byte[] TuningReply(uint id)
        {
            // Each call gets a unique pipe name, so repeated calls never meet a pipe that is still
            // open.
            string name = "DorraBexTests" + Guid.NewGuid().ToString("N");
            using (var server = new NamedPipeServerStream(name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            using (var client = new NamedPipeClientStream(".", name, PipeDirection.InOut))
            {
                // The server instance already exists, so the client can connect first on the same
                // thread, and WaitForConnection then returns at once.
                client.Connect(5000);
                server.WaitForConnection();
                // Putting the connected server end into the helper's private stream field makes
                // RetrieveCPUTuningInfo write its reply where the client can read it.
                typeof(AsynchronousNamedPipeHelper).GetField("namedPipeStreamAsynch", Private).SetValue(this, server);
                typeof(AsynchronousNamedPipeHelper).GetMethod("RetrieveCPUTuningInfo", Private).Invoke(this, new object[] { id });
                var reply = new byte[1024];
                // The buffer is cut to the bytes returned by one Read, up to 1024.
                return reply.Take(client.Read(reply, 0, reply.Length)).ToArray();
            }
        }
    }

    [Fact]
    public void MonitorRepliesDecodeToTheMonitorsReadings()
    {
        // With one physical and one logical core, the CPU reply carries a single core's readings.
        OverclockingMachine.PhysicalCores = OverclockingMachine.LogicalCores = 1;
        OverclockingMachine.Monitors.Clear();
        OverclockingMachine.Readings.Clear();
        OverclockingMachine.Readings[17] = 2666;   // memory frequency
        OverclockingMachine.Readings[5] = 3.2m;    // processor frequency, GHz
        OverclockingMachine.Readings[7] = 61;      // core 0 temperature
        // The GPU reply below depends on DisplayVendor. The second half of the test sets it to 0
        // to get a reply with no GPU reading.
        GPUCPlusClass.DisplayVendor = 2;
        GPUCPlusClass.GPU.Information.Count = 1;
        GPUCPlusClass.GPU.Information.GPUInformation[0] = new ASUSGPUInformation { CurrentGPUFrequency = 1500, CurrentMemoryFrequency = 6000, MaximumGPUFrequency = 1800, MaximumMemoryFrequency = 7000, GPUTemp = 55 };
        var server = new PipeServer { g_SyteZoClass = new IntelMonitorClass() };
        Assert.True(server.g_SyteZoClass.InitialMonitorHelper());

        byte[] cpu = server.MonitorReply(0x11);
        // Every monitor reply starts with the byte 0x0A followed by the requested type, and the
        // readings are decoded from offset 2.
        Assert.Equal(new byte[] { 0x0A, 0x11 }, cpu.Take(2));
        var cpuInfo = MonitorCoreInformation.ReadFromStream(new MemoryStream(cpu, 2, cpu.Length - 2));
        Assert.Equal(1u, cpuInfo.MointorCoreCount);
        // The reading of 3.2 becomes 3200 in the reply, a factor of 1000.
        Assert.Equal(3200, cpuInfo.ProcessorFrequency[0].Current);
        Assert.Equal(2666, cpuInfo.MemoryFrequency[0].Current);
        Assert.Equal(61, cpuInfo.Temp[0]);

        byte[] gpu = server.MonitorReply(0x21);
        Assert.Equal(new byte[] { 0x0A, 0x21 }, gpu.Take(2));
        var gpuInfo = MonitorCoreInformation.ReadFromStream(new MemoryStream(gpu, 2, gpu.Length - 2));
        Assert.Equal(1500, gpuInfo.ProcessorFrequency[0].Current);
        Assert.Equal(6000, gpuInfo.MemoryFrequency[0].Current);
        Assert.Equal(55, gpuInfo.Temp[0]);
        server.Close();

        // With no GPU reading, a GPU request after a CPU request carries only its own header.
        GPUCPlusClass.DisplayVendor = 0;
        server = new PipeServer { g_SyteZoClass = new IntelMonitorClass() };
        server.g_SyteZoClass.InitialMonitorHelper();
        server.MonitorReply(0x11);
        // The expected reply is exactly the two header bytes, with no readings after them.
        Assert.Equal(new byte[] { 0x0A, 0x21 }, server.MonitorReply(0x21));
        server.Close();
    }

    [Fact]
    public void TuningRangeReplyCarriesTheControlsValuesAndIsEmptyForAnUnknownItem()
    {
        StartWithTuning();
        // The reply is built from the overclock class that the running service loaded from the
        // table.
        var server = new PipeServer { g_VelvoZoClass = (PriraVan.FentaLio.VelvoZoBaseClass)service.Field("g_OverclockClass") };

        byte[] known = server.TuningReply(ActivitCore1);
        var reader = new BinaryReader(new MemoryStream(known));
        Assert.Equal(0x1A, reader.ReadByte());
        // The length is 96 because the reply holds 6 decimals (the default plus five supported
        // values), and BinaryWriter writes each decimal as 16 bytes.
        Assert.Equal(6 * 16, reader.ReadInt32());
        Assert.Equal(40m, reader.ReadDecimal());
        Assert.Equal(new[] { 40m, 41m, 42m, 43m, 44m }, Enumerable.Range(0, 5).Select(i => reader.ReadDecimal()));

        // An unknown id still gets the 0x1A type byte, followed by a zero Int32 length and nothing
        // else.
        Assert.Equal(new byte[] { 0x1A, 0, 0, 0, 0 }, server.TuningReply(0x7777));
    }
}
