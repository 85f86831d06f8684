/*
 * Wraps one actuator's binding for editing: the module that drives it and the module output
 * (BbcId) it uses. The getters translate between stored numeric ids and display names through
 * lookup tables in Dependencies and SeatConfig. The first constructor starts a fresh binding and
 * the second wraps one loaded from a stored hardware assignment. When no output is marked as
 * specified, both constructors fall back to the output stored under key 0. Changing Module also
 * refreshes BbcIds, so the outputs offered follow the chosen module.
 */
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using prineNia;
using System.Collections.Generic;
using System.Linq;

namespace DORRIFEN.SeatConfiguration.MappingConfiguration
{
    public class ActuatorBindingData : BindingData
    {
        private readonly Actuator _actuator;

        public ActuatorBindingData(Actuator actuator, List<string> modules)
        {
            _actuator = actuator;
            // Only the logical actuator id is filled in, so Module stays unset until a module is
            // picked.
            ActuatorBinding = new ActuatorBinding
            {
                logicalActuatorId = actuator.logicalActuatorId
            };
            Modules = modules;

            if (Dependencies.ModuleOutputs != null && !ActuatorBinding.assignedBbcIdSpecified)
            {
                BbcId = Dependencies.ModuleOutputs[0];
            }
        }

        public ActuatorBindingData(Actuator actuator, ActuatorBinding actuatorBinding, uint moduleType, List<string> modules)
        {
            _actuator = actuator;
            ActuatorBinding = actuatorBinding;
            // This goes through BindingData.ModuleType, which writes BindingData.Module directly,
            // so this class's Module setter and its BbcId defaulting do not run here; the check
            // below repeats that defaulting.
            ModuleType = moduleType;
            Modules = modules;

            if (Dependencies.ModuleOutputs != null && !ActuatorBinding.assignedBbcIdSpecified)
            {
                BbcId = Dependencies.ModuleOutputs[0];
            }
        }

        public ActuatorBinding ActuatorBinding { get; }

        public string ActuatorId
        {
            get
            {
                var actuatorIds = _actuator.OutputIdType.EnumDispTypeRef;
                // Finds the position of the logical id among the enumerator values and returns the
                // display name at that position, or null when the type has no display table.
                return actuatorIds?.DisplayNames?[actuatorIds.FindIndexByEnumeratorValue(ActuatorBinding.logicalActuatorId)];
            }
        }

        public string[] ActuatorIds => new[] { ActuatorId };

        /// <summary>
        /// This hides BindingData.Module, so the setter runs only when the object is used as an
        /// ActuatorBindingData. An empty name clears the output first, and an unspecified output is
        /// then defaulted again.
        /// </summary>
        public new string Module
        {
            get { return base.Module; }
            set
            {
                base.Module = value;
                if (string.IsNullOrEmpty(value))
                {
                    BbcId = string.Empty;
                }
                if (Dependencies.ModuleOutputs != null && !ActuatorBinding.assignedBbcIdSpecified)
                {
                    BbcId = Dependencies.ModuleOutputs[0];
                }
                RaisePropertyChanged(nameof(BbcIds));
            }
        }

        public string BbcId
        {
            get { return Dependencies.ModuleOutputs[ActuatorBinding.assignedBbcId]; }
            set
            {
                // Looks the output name up in reverse to get its key; a name that is not in the
                // table stores the key type's default.
                ActuatorBinding.assignedBbcId = Dependencies.ModuleOutputs.FirstOrDefault(x => x.Value == value).Key;
                RaisePropertyChanged();
            }
        }

        public List<string> BbcIds
        {
            get
            {
                if (string.IsNullOrEmpty(Module)) return new List<string>();

                if (SeatConfig.ModuleNames != null)
                {
                    uint moduleId = SeatConfig.ModuleNames[Module];
                    if (Dependencies.ActuatorsOutputNumber != null &&
                        Dependencies.ActuatorsOutputNumber.ContainsKey(moduleId))
                    {
                        int actuatorsOutputNumber = Dependencies.ActuatorsOutputNumber[moduleId];
                        var bbcIds = Dependencies.ModuleOutputs.Values.ToList();
                        // Offers the first output-count + 1 names in the table's enumeration
                        // order; for example, an entry of 3 yields four names.
                        return bbcIds.GetRange(0, actuatorsOutputNumber + 1);
                    }
                }
                return new List<string>();
            }
        }
    }
}
