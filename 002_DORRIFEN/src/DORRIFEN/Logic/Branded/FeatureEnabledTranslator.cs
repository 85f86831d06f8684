/*
 * Answers, per feature, whether it may be written, for bindings that index this object by
 * FeatureType. It keeps the latest brand id and access level from Prism brand and access-level
 * events, starting at EE_AL_USER with no brand, and after each event signals that all properties
 * changed so bound indexers re-query.
 */
namespace DORRIFEN.Logic.Branded
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using Prism.Mvvm;
    using Jalvetia.Econ.Branding.Logic.Feature;
    using Jalvetia.Econ.Core.DataModel;
    using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
    using Jalvetia.Econ.Core.Utilities.Logging;
    using DORRIFEN.DataTypes.Events;
    using DORRIFEN.DataTypes.Events.Branding;
    using Jalvetia.Drarodex.Output;
    using Prism.Events;

    public class FeatureEnabledTranslator : BindableBase
    {
        private readonly ICloudFeatureVisibilityService _cloudFeatureVisibilityService;
        private EAccessLevel _accessLevel = EAccessLevel.EE_AL_USER;
        private uint? _brandId;
        private readonly IFeatureVisibilityService _featureVisibilityService;

        public FeatureEnabledTranslator(
            IEventAggregator eventAggregator,
            IFeatureVisibilityService featureVisibilityService,
            ICloudFeatureVisibilityService cloudFeatureVisibilityService)
        {
            this._cloudFeatureVisibilityService = cloudFeatureVisibilityService;
            this._featureVisibilityService = featureVisibilityService;
            _ = this._featureVisibilityService;

            // Subscribe to notifications on changed brand
            eventAggregator.GetEvent<BrandChangedEvent>().Subscribe(this.BrandChanged);

            // Subscribe to notifications on access level changes
            eventAggregator.GetEvent<AccessLevelChangedEvent>().Subscribe(this.AccessLevelChanged);
        }

        /// <summary>
        /// Resolved from the application container once, when the type's static members are first
        /// used.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static FeatureEnabledTranslator Instance { get; } = App.ResolveInstance<FeatureEnabledTranslator>();

        /// <summary>
        /// Outside cloud modes every feature is enabled. In cloud modes the cloud service decides
        /// from the last seen level and brand; any failure is logged and rethrown as
        /// ArgumentException naming the feature.
        /// </summary>
        public bool this[FeatureType feature]
        {
            get
            {
                bool ret = true;

                if (EconConditional.IsCloudMode || EconConditional.IsCloudModeDeveloper)
                {
                    try
                    {
                        ret = this._cloudFeatureVisibilityService.IsWriteAccessLevel(feature, this._accessLevel, this._brandId);
                    }
                    catch (Exception ex)
                    {
                        EconLogger.Log.Error(ex);
                        throw new ArgumentException($"Item {feature} was not found in Features view model");
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// A null property name tells WPF bindings that every property, the indexer included, has
        /// changed.
        /// </summary>
        public void Invalidate()
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// Handles access level changes
        /// </summary>
        /// <param name="args">Access level changed event arguments</param>
        private void AccessLevelChanged(AccessLevelChangedEventArgs args)
        {
            // Only the level is taken; maximum level and reason are ignored, so even an
            // AccessLevelNotChanged event triggers a refresh.
            this._accessLevel = args.AccessLevel;
            EconLogger.Log.Trace($"The new access level is {this._accessLevel}");
            this.Invalidate();
        }

        /// <summary>
        /// Handles a change of OEM
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void BrandChanged(BrandChangedEventArgs args)
        {
            // Every brand event refreshes all bindings, even when the id is the same as before.
            this._brandId = args.BrandId;
            EconLogger.Log.Trace($"The new brand ID is {this._brandId}");
            this.Invalidate();
        }
    }
}
