using System;
using System.Collections.Generic;
using DORRIFEN.Logic.Branded;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Branding.Logic.Feature;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Cloud.Services;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using NUnit.Framework;
using Prism.Events;
using Prism.Ioc;

namespace DORRIFEN.Tests.Branding
{
    /// <summary>
    /// The connectors' access check asks the feature translators whether the signed-in user may
    /// use the feature. The enabled translator answers, through the cloud feature service the
    /// program's container builds, from the user's cloud feature access at the level the brand
    /// gives.
    /// </summary>
    [TestFixture]
    public class CloudFeatureAccessTest
    {
        private const uint Brand = 9;

        [Test]
        public void OnlyAUserWhoseCloudAccessHoldsTheFeatureMayUseIt()
        {
            var container = new UnityContainerExtension();
            container.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            AppRegistrations.RegisterTypes(container);
            var cloud = container.Resolve<ICloudService>();
            var brandManager = container.Resolve<BrandManager>();
            // The local visibility list, which the enabled translator does not read, holds WPF values that do not load here.
            container.Register(typeof(IFeatureVisibilityService), _ => null);
            var check = container.Resolve<FeatureEnabledTranslator>();

            Assert.IsFalse(check[FeatureType.Diagnostic], "no user signed in");

            SignIn(cloud, brandManager, new FeatureAccess { Feature = FeatureType.Seat, WriteAccessLevel = EAccessLevel.EE_AL_USER });
            Assert.IsFalse(check[FeatureType.Diagnostic], "the user's access lacks the feature");
            Assert.IsTrue(check[FeatureType.Seat]);

            SignIn(cloud, brandManager, new FeatureAccess { Feature = FeatureType.Diagnostic, WriteAccessLevel = EAccessLevel.EE_AL_SERVICE });
            Assert.IsTrue(check[FeatureType.Diagnostic]);

            SignIn(cloud, brandManager, new FeatureAccess { Feature = FeatureType.Diagnostic, WriteAccessLevel = EAccessLevel.EE_AL_DEALER });
            Assert.IsFalse(check[FeatureType.Diagnostic], "the feature asks a higher level than the user's");
        }

        /// <summary>
        /// A user at service level for the brand, with the given feature access, signed in as the
        /// cloud provider does it; then the brand of the connected chair is set.
        /// </summary>
        private static void SignIn(ICloudService cloud, BrandManager brandManager, FeatureAccess feature)
        {
            var access = new CloudUserAccess
            {
                DomainCode = Brand,
                AccessLevel = EAccessLevel.EE_AL_SERVICE,
                AccessLevelExpiration = DateTime.Now.AddDays(1),
                FeatureAccess = new List<FeatureAccess> { feature }
            };
            cloud.CurrentUserDetails = new UserDetailsResponse { Id = 7, Access = new List<CloudUserAccess> { access } };
            brandManager.SetAccess(cloud.CurrentUserDetails.Access);
            brandManager.LoadExtendMaxAccessLevels(new Dictionary<uint, EAccessLevel> { { Brand, access.AccessLevel } });
            brandManager.LoadExtendAccessLevels(new Dictionary<uint, EAccessLevel> { { Brand, access.AccessLevel } });
            brandManager.CurrentBrand = new ActiveBrand { Id = Brand };
        }
    }
}
