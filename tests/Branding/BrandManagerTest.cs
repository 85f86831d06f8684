/*
 * Tests how BrandManager settles the current brand and access level. SetUp gives it a fresh
 * EventAggregator and records every AccessLevelChangedEvent in _published. It also loads a brand
 * table that gives brand 7 service level. Connect sets the cloud user's access for that brand
 * first, then loads the connected device's branding, and the asserts run after that. The tests
 * vary the licence end and the brand id to cover a valid brand, an expired licence and a brand
 * missing from the table.
 */
using System;
using System.Collections.Generic;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.Logic.Branded;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Cloud.Models;
using jalvetia_ex1_branding_PB;
using NUnit.Framework;
using Prism.Events;

namespace DORRIFEN.Tests.Branding
{
    /// <summary>
    /// The access level of a connected brand, from the brand table and the signed-in user's cloud access.
    /// </summary>
    [TestFixture]
    public class BrandManagerTest
    {
        private const uint BrandId = 7;
        private EventAggregator _events;
        private BrandManager _manager;
        private AccessLevelChangedEventArgs _published;

        [SetUp]
        public void SetUp()
        {
            _events = new EventAggregator();
            // The handler keeps only the latest published arguments, and _published stays null if
            // nothing is published.
            _events.GetEvent<AccessLevelChangedEvent>().Subscribe(args => _published = args);
            _manager = new BrandManager(_events, new AccessLevelModel(), new ProcessManager(), null);
            // The table is keyed by brand id and holds only brand 7.
            _manager.LoadExtendAccessLevels(new Dictionary<uint, EAccessLevel> { { BrandId, EAccessLevel.EE_AL_SERVICE } });
        }

        private void Connect(DateTime? licenseExpiration)
        {
            _manager.SetAccess(new List<CloudUserAccess>
            {
                new CloudUserAccess
                {
                    DomainCode = BrandId,
                    AccessLevel = EAccessLevel.EE_AL_SERVICE,
                    AccessLevelExpiration = DateTime.Now.AddDays(1),
                    LicenseExpiration = licenseExpiration,
                },
            });
            // oemId carries the brand id the manager looks up. The serial and date are filled in,
            // but no assert depends on them.
            _manager.LoadDeviceBranding(new DeviceBranding { oemId = BrandId, brandingSerial = 1, date = new Date { year = 2024, month = 5, day = 3 } });
        }

        [Test]
        public void BrandWithValidUserAccessGetsItsLevel()
        {
            // The licence ends in 30 days and the access level in one day, so both are still
            // running and service level is kept.
            Connect(DateTime.Now.AddDays(30));

            Assert.IsTrue(_manager.BrandIsValid);
            Assert.AreEqual(BrandId, _manager.CurrentBrand.Id);
            Assert.AreEqual(EAccessLevel.EE_AL_SERVICE, _manager.CurrentAccessLevel);
            Assert.AreEqual(EAccessLevel.EE_AL_SERVICE, _published.AccessLevel);
        }

        [Test]
        public void ExpiredLicenceGivesTheLowestLevel()
        {
            // A licence that ended yesterday gives user level, even though the access level itself
            // still runs one more day.
            Connect(DateTime.Now.AddDays(-1));

            Assert.AreEqual(EAccessLevel.EE_AL_USER, _manager.CurrentAccessLevel);
            Assert.AreEqual(EAccessLevel.EE_AL_USER, _published.AccessLevel);
        }

        [Test]
        public void BrandMissingFromTheTableIsNotValid()
        {
            _manager.SetAccess(new List<CloudUserAccess>());
            // Brand id 8 is not in the table, which holds only 7, and the user has no cloud access
            // at all.
            _manager.LoadDeviceBranding(new DeviceBranding { oemId = BrandId + 1, date = new Date() });

            Assert.IsFalse(_manager.BrandIsValid);
            // Without a valid brand the level stays at the lowest, user.
            Assert.AreEqual(EAccessLevel.EE_AL_USER, _manager.CurrentAccessLevel);
        }
    }
}
