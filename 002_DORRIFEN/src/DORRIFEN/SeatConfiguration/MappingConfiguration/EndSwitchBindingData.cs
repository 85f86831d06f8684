/*
 * Wraps one end switch binding for editing: its logical end switch, the module it is wired to, and
 * the physical input on that module. Logical names come from shared tables, while physical names
 * come from per-module mappings of the owning seat configuration. The physical getters and lists
 * therefore depend on Module being set. As with actuators, one constructor starts a fresh binding
 * from a logical id and the other wraps a binding loaded from a stored assignment.
 */
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using prineNia;
using System.Collections.Generic;
using System.Linq;

namespace DORRIFEN.SeatConfiguration.MappingConfiguration
{
    using EndswitchBinding = prineNia.EndswitchBinding;

    public class EndSwitchBindingData : BindingData
    {
        public EndSwitchBindingData(SeatConfig seatConfiguration, uint endSwitchId, List<string> modules)
        {
            SeatConfiguration = seatConfiguration;
            EndSwitchBinding = new EndswitchBinding
            {
                logicalEndswitchId = endSwitchId
            };
            Modules = modules;
        }

        public EndSwitchBindingData(SeatConfig seatConfiguration, EndswitchBinding endSwitchBinding, uint moduleType, List<string> modules)
        {
            SeatConfiguration = seatConfiguration;
            EndSwitchBinding = endSwitchBinding;
            ModuleType = moduleType;
            Modules = modules;
        }
        public SeatConfig SeatConfiguration { get; }

        public EndswitchBinding EndSwitchBinding { get; }

        public string LogicalEndSwitch
        {
            get
            {
                // The getter reads from SeatConfig.GetEndSwitchIds() but the setter resolves
                // through Dependencies.EndSwitchIds, so a name round-trips only when both tables
                // map it the same way; an id that is missing shows as an empty string.
                SeatConfig.GetEndSwitchIds().TryGetValue(EndSwitchBinding.logicalEndswitchId, out var logicalEndSwitchId);
                return logicalEndSwitchId ?? string.Empty;
            }
            set
            {
                EndSwitchBinding.logicalEndswitchId = Dependencies.EndSwitchIds.FirstOrDefault(x => x.Value == value).Key;
            }
        }

        public string[] LogicalEndSwitches => new[] { LogicalEndSwitch };

        public new string Module
        {
            get { return base.Module; }
            set
            {
                base.Module = value;
                // Raised so that bound lists of physical inputs reload for the new module; the
                // stored physical id is left unchanged.
                RaisePropertyChanged(nameof(PhysicalEndSwitches));
            }
        }

        public string PhysicalEndSwitch
        {
            get
            {
                var physicalEndSwitches = SeatConfiguration.GetEndSwitchIdsPhysicalMapping(Module);
                physicalEndSwitches.TryGetValue(EndSwitchBinding.physicalEndswitchId, out var physicalEndSwitchId);
                return physicalEndSwitchId ?? string.Empty;
            }
            set
            {
                var physicalEndSwitches = SeatConfiguration.GetEndSwitchIdsPhysicalMapping(Module);
                // A name that is not offered for the current module stores the key type's default.
                EndSwitchBinding.physicalEndswitchId = physicalEndSwitches.FirstOrDefault(x => x.Value == value).Key;
            }
        }

        public List<string> PhysicalEndSwitches
        {
            get 
            {
                if (string.IsNullOrEmpty(Module))
                    return new List<string>();

                var results = new List<string>();
                // Physical inputs are offered only when the module name is known and has an entry
                // in the input count table; otherwise the list is empty.
                if (Dependencies.EndSwitchesInputNumber != null && 
                    SeatConfig.ModuleNames != null &&
                    SeatConfig.ModuleNames.ContainsKey(Module) &&
                    Dependencies.EndSwitchesInputNumber.ContainsKey(SeatConfig.ModuleNames[Module]))
                {
                    results = SeatConfiguration.GetEndSwitchIdsPhysical(Module);
                }

                return results;
            }
        }
    }
}
