using System;
using System.Collections.Generic;
using DORRIFEN.DataTypes.Events.Branding;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.CloudService;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Cloud.Models;
using Jalvetia.Econ.Cloud.Models.DataStorage;
using Jalvetia.Econ.Cloud.Models.Response;
using Jalvetia.Econ.Cloud.Services;
using NUnit.Framework;
using Prism.Events;

namespace DORRIFEN.Tests.Cloud
{
    /// <summary>
    /// The remote-access (iAssist) subscription end, as a login stores it and the remote access check
    /// reads it. Both go through the Windows registry (ConfUtils; there is no registry on Linux), so this
    /// runs on Windows only, and it writes the program's cloud settings under HKCU.
    /// </summary>
    [TestFixture]
    [Platform("Win")]
    public class IAssistSubscriptionTest
    {
        private const uint BrandId = 7;

        /// <summary>
        /// Hands a user whose access for the chair's brand ends then to the provider, as a sign-in does,
        /// and reads the stored end back.
        /// </summary>
        private static DateTime StoreAndReadBack(DateTime end)
        {
            var events = new EventAggregator();
            var provider = new CloudServiceProvider(events, new BrandManager(events, new AccessLevelModel(), new ProcessManager(), null),
                new LegacyCloudService(new UsersStorageWrapper()), null);
            events.GetEvent<BrandChangedEvent>().Publish(new BrandChangedEventArgs(BrandId));
            var user = new UserDetailsResponse
            {
                Id = 42,
                Access = new List<CloudUserAccess> { new CloudUserAccess { DomainCode = BrandId, AccessLevel = EAccessLevel.EE_AL_SERVICE, AccessLevelExpiration = end } },
            };
            provider.CurrentUserDetails = user;

            provider.ConfigureUserDetails(user, true);

            return provider.GetIAssistSubscriptionEnd();
        }

        [Test]
        public void EndedSubscriptionReadsBackExpired_FutureEndDoesNot()
        {
            var ended = DateTime.Now.AddDays(-3);
            var future = DateTime.Now.AddDays(30);

            var endedRead = StoreAndReadBack(ended);
            var futureRead = StoreAndReadBack(future);

            // Expired as the main window and the countdown judge it: the end lies before now.
            Assert.AreEqual(ended.Date, endedRead);
            Assert.Less(endedRead, DateTime.Now);
            Assert.AreEqual(future.Date, futureRead);
            Assert.Greater(futureRead, DateTime.Now);
        }
    }
}
