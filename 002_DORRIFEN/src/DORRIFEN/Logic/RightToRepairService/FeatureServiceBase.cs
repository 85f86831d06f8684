/*
 * Shared base of the feature services. It holds the current access level, chooses one of the two
 * FeaturesModel tables and follows access-level changes in the application settings. When the
 * settings report a new AccessLevel, the handler copies it and calls Invalidate. Invalidate raises
 * PropertyChanged with a null name, which tells WPF bindings to read every property again, the
 * indexers included.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Jalvetia.Econ.Core.DataModel;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Models.Settings;

namespace DORRIFEN.Logic.RightToRepairService
{
    public class FeatureServiceBase : INotifyPropertyChanged, IAccessLevel
    {
        private readonly EconSettings _AppSettings;
        protected FeaturesModel _Model = new FeaturesModel();

        /// <summary>
        /// While true, the right-to-repair table is selected; while false, the standard table is.
        /// Changing this raises nothing, so Invalidate must follow for bound views to refresh.
        /// </summary>
        public bool ServiceIsActivated { get; set; } = true;


        protected FeatureServiceBase()
        {
            _AppSettings = ApplicationStettingsProvider.ApplicationSettings;
            if (_AppSettings != null)
            {
                _AppSettings.PropertyChanged -= AppSettingsOnPropertyChanged;
                _AppSettings.PropertyChanged += AppSettingsOnPropertyChanged;
            }
        }

        protected Dictionary<FeatureVisibility.FeatureType, EAccessLevel> ActiveModel
        {
            get
            {
                if (!ServiceIsActivated)
                {
                    return _Model.StandardAccessLevelDefinitions;
                }                

                return _Model.RightToRepairAccessLevelDefinitions;
            }
        }
        /// <summary>
        /// Setting this directly raises no notification either; only the settings handler pairs the
        /// change with Invalidate.
        /// </summary>
        public EAccessLevel AccessLevel { get; set; }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        private void AppSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EconSettings.AccessLevel))
            {
                AccessLevel = ApplicationStettingsProvider.ApplicationSettings.AccessLevel;
                Invalidate();
            }
        }

        public void Invalidate()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
