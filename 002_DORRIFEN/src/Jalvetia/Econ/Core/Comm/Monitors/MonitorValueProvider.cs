using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities;

namespace Jalvetia.Econ.Core.Comm.Monitors
{
    /// <summary>
    /// Reads the live monitor values of the connected device through a monitor communication and
    /// stores them in the monitor model.
    /// </summary>
    public class MonitorValueProvider
    {
        private readonly MonitorRoot _monitorRoot;
        private readonly IMonitorCommunicationInterface _communication;
        private readonly bool _bulkEnabled;

        /// <summary>
        /// The request to switch a monitor on or off; the Gobex link reads each monitor by its guid
        /// when asked, so the request carries nothing (MonitorCommunication.WriteGobex).
        /// </summary>
        public class MonitorGobex
        {
        }

        /// <summary>
        /// With bulk enabled all values are read in one request; otherwise one request per value.
        /// </summary>
        public MonitorValueProvider(MonitorRoot monitorRoot, IMonitorCommunicationInterface communication, bool bulkEnabled = false)
        {
            _monitorRoot = monitorRoot;
            _communication = communication;
            _bulkEnabled = bulkEnabled;
        }

        internal static MonitorValue Create(ParameterDataType dataType)
        {
            return MonitorValue.Create(dataType);
        }

        public Task<bool> ActivateMonitor(bool activate, uint deviceId, uint guid)
        {
            return _communication.WriteGobex(new MonitorGobex());
        }

        /// <summary>
        /// Reads the given monitors and returns their values as text (invariant culture), by guid.
        /// A guid that is no monitor of the model is left out.
        /// </summary>
        public async Task<Dictionary<uint, string>> GetMonitorValues(List<uint> guids)
        {
            var monitors = guids.Select(guid => _monitorRoot.GetParameterRef(guid) as BaseMonitorValue).Where(monitor => monitor != null).ToList();
            await GetMonitorValues(monitors);
            return monitors.GroupBy(monitor => monitor.Guid)
                .ToDictionary(group => group.Key, group => Convert.ToString(ParameterPatching.PatchedActualValue(group.First()), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads the given monitors from the device into their ActualValue. A value the device
        /// does not answer keeps its old value.
        /// </summary>
        public async Task GetMonitorValues(List<BaseMonitorValue> monitors)
        {
            var requests = monitors.Where(monitor => monitor != null)
                .Select(monitor => new KeyValueObject { Key = monitor.Guid, Value = new byte[Math.Max(4, (int)monitor.dataSize)] })
                .ToList();
            var answers = new List<KeyValueObject>();
            if (_bulkEnabled)
            {
                answers.AddRange(requests);
                await _communication.GetMonitorValues(answers);
            }
            else
            {
                foreach (var request in requests)
                {
                    if (await _communication.GetMonitorValue(request.Key, request.Value))
                    {
                        answers.Add(request);
                    }
                }
            }

            foreach (var answer in answers)
            {
                foreach (var monitor in monitors.Where(monitor => monitor != null && monitor.Guid == answer.Key))
                {
                    if (answer.Value != null && answer.Value.Length >= 4)
                    {
                        MonitorRoot.SetMonitorValue(monitor, answer.Value);
                    }
                }
            }
        }
    }
}
