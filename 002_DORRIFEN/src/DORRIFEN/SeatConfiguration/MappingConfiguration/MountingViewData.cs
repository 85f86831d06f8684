using System.Collections.Generic;
using System.Linq;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using prineNia;

namespace DORRIFEN.SeatConfiguration.MappingConfiguration
{
    /// <summary>
    /// Wraps a Mounting for binding, exposing sensor and tilt angle choices as display strings.
    /// </summary>
    public class MountingViewData : BindingData
    {
        public MountingViewData(Mounting mounting, List<string> modules)
        {
            Mounting = mounting;
            Modules = modules;
        }

        public MountingViewData(Mounting mounting, uint moduleType, List<string> modules)
        {
            Mounting = mounting;
            this.ModuleType = moduleType;
            Modules = modules;
        }

        #region Properties

        public string InclinationSensor
        {
            // Throws KeyNotFoundException if the stored sensor id is not a key in
            // InclinationSensorIds.
            get => Dependencies.InclinationSensorIds[this.Mounting.assignedLogicalInclinationSensorId];
            set
            {
                // Reverse lookup by display name; an unknown name gives the default key of the
                // dictionary's key type, because FirstOrDefault returns a default pair.
                this.Mounting.assignedLogicalInclinationSensorId = Dependencies.InclinationSensorIds.FirstOrDefault(x => x.Value == value).Key;
                base.OnPropertyChanged(nameof(InclinationSensor));
            }
        }


        /// <summary>
        /// Legacy when definition and direction use different enum parameter types; only then are
        /// the parameters' own display names used as headers.
        /// </summary>
        bool IsLegacy
        {
            get => !(this.Mounting.DefinitionType == this.Mounting.DirectionType);
        }

        /// <summary>
        /// This property is used by the UI to according to the bit depth of the declaration and direction param type set the header row of the 'Tilt Angle Definition' description. 
        /// </summary>
        public string DefinitionText => !IsLegacy ? "Connectors facing direction" : this.Mounting.DefinitionParameter.ActLangDisplayName;

        /// <summary>
        /// This property is used by the UI to according to the bit depth of the declaration and direction param type set the header row of the 'Tilt Angle Direction' description. 
        /// </summary>
        public string DirectionText => !IsLegacy ? "Base plate facing direction" : this.Mounting.DirectionParameter.ActLangDisplayName;

        public string[] InclinationSensors => Dependencies.InclinationSensorIds.Values.ToArray();
        public string[] TiltAngleDefinitions => GetDisplayNames(this.Mounting.DefinitionType);
        public string[] TiltAngleDirections => GetDisplayNames(this.Mounting.DirectionType);

        /// <summary>
        /// Get the Mounting object this ModelData instance holds
        /// </summary>
        public Mounting Mounting { get; }



        #endregion

        #region Helper
        /// <summary>
        /// Replaces every "00000000" entry with an empty string so that value shows as a blank
        /// choice.
        /// </summary>
        string[] GetDisplayNames(EnumParameterType ept)
        {
            // DisplayNames is written to in place, so the blanking also changes the array held by
            // the enum type definition.
            var type = ept.EnumDispTypeRef.DisplayNames;

            for (int i = 0; i < type.Length; i++)
            {
                if (type[i] == "00000000")
                {
                    type[i] = string.Empty;
                }
            }

            return type;
        }
        #endregion
    }
}
