// Stand-in for the Intel Overclocking SDK, which drives the CPU through the XTU service and can't be had here.
// Only the members that 009_PriraVan calls. The SDK's state lives in its service, shared by every library
// object; here it lives in OverclockingMachine, which tests seed (controls, XMP profiles, monitors, cores).
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.ServiceInfo;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK
{
    /// <summary>
    /// Keeps everything the tuning, monitoring and processor-info calls act on in the static
    /// members of OverclockingMachine, so every library object a test creates sees the same
    /// controls, XMP profiles, monitors, readings and core counts that the test seeded.
    /// ProposeChange checks all proposals first and only then stores them as proposed values.
    /// ApplyChanges copies proposed to active on every control and ignores its argument, while
    /// Restart copies active back over proposed. The Initialize methods and SetTuningDelay have
    /// empty bodies, and the control and monitor getters hand out list copies, while GetXmpProfiles
    /// returns the shared list itself.
    /// </summary>
    public interface IIntelOverclockingLibrary
    {
        ITuningLibrary TuningLib { get; }
        IServiceInfoLibrary SystemInfoLib { get; }
        IMonitoringLibrary MonitoringLib { get; }
    }

    /// <summary>The machine the SDK drives.</summary>
    public static class OverclockingMachine
    {
        public static readonly List<ClientTuningControl> Controls = new List<ClientTuningControl>();
        public static readonly List<List<ClientTuningProposal>> XmpProfiles = new List<List<ClientTuningProposal>>();
        public static readonly List<ClientMonitor> Monitors = new List<ClientMonitor>();
        public static readonly Dictionary<uint, decimal> Readings = new Dictionary<uint, decimal>();
        public static uint PhysicalCores = 1;
        public static uint LogicalCores = 1;
    }

    public class IntelOverclockingLibrary : IIntelOverclockingLibrary
    {
        public ITuningLibrary TuningLib { get; } = new TuningLibrary();
        public IServiceInfoLibrary SystemInfoLib { get; } = new ServiceInfoLibrary();
        public IMonitoringLibrary MonitoringLib { get; } = new MonitoringLibrary();
    }
}

namespace Intel.Overclocking.SDK.Tuning
{
    public class ClientTuningControl
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public decimal DefaultValue { get; set; }
        public decimal ActiveValue { get; set; }
        public decimal ProposedValue { get; set; }
        public List<decimal> SupportedValues { get; set; } = new List<decimal>();
        /// <summary>A change to this control takes effect only after a restart.</summary>
        public bool RequiresReboot { get; set; }
    }

    public class ClientTuningProposal
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
    }

    public class ClientTuningProposalResult
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
        public bool Enabled { get; set; }
        public bool RebootRequired { get; set; }
    }

    public interface ITuningLibrary
    {
        void Initialize();
        List<ClientTuningControl> GetAvailableControls();
        void SetTuningDelay(int delay);
        ClientTuningControl GetControl(uint id);
        List<List<ClientTuningProposal>> GetXmpProfiles();
        bool ProposeChange(List<ClientTuningProposal> proposals, out List<ClientTuningProposalResult> results, out bool restartRequired);
        bool ApplyChanges(bool restartRequired);
        void Restart();
    }

    class TuningLibrary : ITuningLibrary
    {
        public void Initialize() { }

        public List<ClientTuningControl> GetAvailableControls() => OverclockingMachine.Controls.ToList();

        public void SetTuningDelay(int delay) { }

        public ClientTuningControl GetControl(uint id) => OverclockingMachine.Controls.FirstOrDefault(c => c.Id == id);

        public List<List<ClientTuningProposal>> GetXmpProfiles() => OverclockingMachine.XmpProfiles;

        /// <summary>
        /// Each proposal is checked against its control: the control must exist and support the value.
        /// Only when all pass do they become the controls' proposed values.
        /// </summary>
        public bool ProposeChange(List<ClientTuningProposal> proposals, out List<ClientTuningProposalResult> results, out bool restartRequired)
        {
            results = new List<ClientTuningProposalResult>();
            foreach (ClientTuningProposal proposal in proposals)
            {
                ClientTuningControl control = GetControl(proposal.Id);
                results.Add(new ClientTuningProposalResult
                {
                    Id = proposal.Id,
                    Value = proposal.Value,
                    Enabled = control != null && control.SupportedValues.Contains(proposal.Value),
                    RebootRequired = control != null && control.RequiresReboot && control.ActiveValue != proposal.Value
                });
            }
            restartRequired = results.Any(r => r.RebootRequired);
            if (results.Any(r => !r.Enabled))
            {
                return false;
            }
            foreach (ClientTuningProposal proposal in proposals)
            {
                GetControl(proposal.Id).ProposedValue = proposal.Value;
            }
            return true;
        }

        /// <summary>Makes every proposed value active.</summary>
        public bool ApplyChanges(bool restartRequired)
        {
            foreach (ClientTuningControl control in OverclockingMachine.Controls)
            {
                control.ActiveValue = control.ProposedValue;
            }
            return true;
        }

        /// <summary>Restarts the service: proposals not yet applied are dropped.</summary>
        public void Restart()
        {
            foreach (ClientTuningControl control in OverclockingMachine.Controls)
            {
                control.ProposedValue = control.ActiveValue;
            }
        }
    }
}

namespace Intel.Overclocking.SDK.Monitoring
{
    public class ClientMonitor
    {
        public uint Id { get; set; }
        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }
    }

    public interface IMonitoringLibrary
    {
        void Initialize();
        IEnumerable<ClientMonitor> GetAvailableMonitors();
        decimal GetValue(uint id);
    }

    class MonitoringLibrary : IMonitoringLibrary
    {
        public void Initialize() { }

        public IEnumerable<ClientMonitor> GetAvailableMonitors() => OverclockingMachine.Monitors.ToList();

        /// <summary>The current reading of a monitor; throws KeyNotFoundException for a sensor the machine lacks.</summary>
        public decimal GetValue(uint id) => OverclockingMachine.Readings[id];
    }
}

namespace Intel.Overclocking.SDK.ServiceInfo
{
    public class ProcessorInfo
    {
        public uint GetPhysicalCpuCoreCount() => OverclockingMachine.PhysicalCores;
        public uint GetLogicalCpuCoreCount() => OverclockingMachine.LogicalCores;
    }

    public interface IServiceInfoLibrary
    {
        void Initialize();
        ProcessorInfo Processor { get; }
    }

    class ServiceInfoLibrary : IServiceInfoLibrary
    {
        public void Initialize() { }
        public ProcessorInfo Processor { get; } = new ProcessorInfo();
    }
}
