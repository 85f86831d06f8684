/*
 * Turns feature types into WPF Visibility values for bindings, kept current by brand and
 * access-level events. The base class stores the latest brand id and access level and decides
 * visibility: an entry in the local feature visibility service wins in any mode, cloud modes
 * otherwise ask the cloud service, and everything else is visible.
 * FeatureVisibilityTranslatorCollapsed exposes a read-only indexer that never returns Hidden.
 * FeatureVisibilityTranslator's indexer can also be set, storing an override in the local service
 * that later lookups prefer.
 */
namespace DORRIFEN.Logic.Branded
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Prism.Mvvm;
    using Jalvetia.Econ.Branding.Logic.Feature;
    using Jalvetia.Econ.Core.DataModel;
    using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
    using Jalvetia.Econ.Core.Utilities.Logging;
    using DORRIFEN.DataTypes.Events;
    using DORRIFEN.DataTypes.Events.Branding;
    using DORRIFEN.Utilities;
    using Jalvetia.Drarodex.Output;
    using Prism.Events;

    public class FeatureVisibilityTranslatorBase : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        protected readonly IFeatureVisibilityService _featureVisibilityService;
        private readonly ICloudFeatureVisibilityService _cloudFeatureVisibilityService;
        /// <summary>
        /// Start values until the first events arrive: user level and no brand.
        /// </summary>
        protected EAccessLevel _accessLevel = EAccessLevel.EE_AL_USER;
        protected uint? _brandId;


        public FeatureVisibilityTranslatorBase(
            IEventAggregator eventAggregator,
            IFeatureVisibilityService featureVisibilityService,
            ICloudFeatureVisibilityService cloudFeatureVisibilityService)
        {
            this._eventAggregator = eventAggregator;
            this._featureVisibilityService = featureVisibilityService;
            this._cloudFeatureVisibilityService = cloudFeatureVisibilityService;
            this._eventAggregator.GetEvent<BrandChangedEvent>().Subscribe(this.BrandChanged);
            this._eventAggregator.GetEvent<AccessLevelChangedEvent>().Subscribe(this.AccessLevelChanged);
        }

        /// <summary>
        /// Example: in cloud mode, a feature absent from the local service with no cloud service
        /// configured stays Collapsed. Exceptions from either service are logged and rethrown as
        /// ArgumentException naming the feature.
        /// </summary>
        protected Visibility GetVisibility(FeatureType feature)
        {
            var ret = Visibility.Collapsed;

            try
            {
                if (this._featureVisibilityService.ContainsFeature(feature))
                {
                    ret = this._featureVisibilityService.CheckVisibility(feature);
                }
                else if (EconConditional.IsCloudMode || EconConditional.IsCloudModeDeveloper)
                {
                    // disable features in cloud mode that are not in the list of FeatureVisibilityService
                    if (this._cloudFeatureVisibilityService != null)
                    {
                        ret = this._cloudFeatureVisibilityService.CheckReadVisibility(feature, this._accessLevel, this._brandId)
                            .ToWpfVisibility();
                    }
                }
                else
                {
                    ret = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex);
                throw new ArgumentException($"Item {feature} was not found in Features view model");
            }

            return ret;
        }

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
            // Only the new level is kept; maximum level and reason are ignored, so every
            // access-level event refreshes bindings.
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
            // Every brand event refreshes all bindings, even when the id is unchanged.
            this._brandId = args.BrandId;
            EconLogger.Log.Trace($"The new brand ID is {this._brandId}");
            this.Invalidate();
        }
    }

    public class FeatureVisibilityTranslatorCollapsed : FeatureVisibilityTranslatorBase
    {
        /// <summary>
        /// Resolved once from the application container on first use of the type's static members.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static FeatureVisibilityTranslatorCollapsed Instance { get; } = App.ResolveInstance<FeatureVisibilityTranslatorCollapsed>();

        public FeatureVisibilityTranslatorCollapsed(
            IEventAggregator eventAggregator,
            IFeatureVisibilityService featureVisibilityService,
            ICloudFeatureVisibilityService cloudFeatureVisibilityService)
            : base(eventAggregator, featureVisibilityService, cloudFeatureVisibilityService)
        {
        }

        public virtual Visibility this[FeatureType feature]
        {
            get
            {
                var ret = this.GetVisibility(feature);

                // Hidden becomes Collapsed so the element also gives up its layout space; Visible
                // and Collapsed pass through unchanged.
                ret = ret == Visibility.Hidden ? Visibility.Collapsed : ret;

                return ret;
            }
        }
    }

    public class FeatureVisibilityTranslator : FeatureVisibilityTranslatorBase
    {
        [ExcludeFromCodeCoverage]
        public static FeatureVisibilityTranslator Instance { get; } = App.ResolveInstance<FeatureVisibilityTranslator>();

        public FeatureVisibilityTranslator(
            IEventAggregator eventAggregator,
            IFeatureVisibilityService featureVisibilityService,
            ICloudFeatureVisibilityService cloudFeatureVisibilityService)
            : base(eventAggregator, featureVisibilityService, cloudFeatureVisibilityService)
        {
        }

        public virtual Visibility this[FeatureType feature]
        {
            get
            {
                return this.GetVisibility(feature);
            }

            set
            {
                this.SetVisibility(feature, value);
            }
        }

        /// <summary>
        /// Replaces any existing entry by remove then add, so the stored value is what
        /// GetVisibility returns first. No change notification is raised here, so bound views
        /// refresh only after Invalidate or the next brand or access-level event; with no local
        /// service nothing is stored.
        /// </summary>
        public bool SetVisibility(FeatureType feature, Visibility aVisibility)
        {
            if (this._featureVisibilityService == null)
            {
                return false;
            }

            if (!this._featureVisibilityService.ContainsFeature(feature))
            {
                this._featureVisibilityService.AddFeature(feature, aVisibility);
            }
            else
            {
                this._featureVisibilityService.RemoveFeature(feature);
                this._featureVisibilityService.AddFeature(feature, aVisibility);
            }

            return false;
        }
    }
}
