/*
 * Keeps the active device brand and the access levels per brand, and turns changes to them into
 * Prism events. Two tables in the shared AccessLevelModel, current levels and maximum levels keyed
 * by brand id, are filled by LoadExtendAccessLevels and LoadExtendMaxAccessLevels. SetAccess
 * stores the cloud user access list. Setting CurrentBrand publishes a brand change and runs
 * SetBrandedAccessLevel, which in cloud modes picks a level from the table and the access list and
 * writes it through CurrentAccessLevel. Tables and access list are therefore best loaded before a
 * brand is set.
 */
namespace DORRIFEN.Logic.Branded
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using Dialogs;
    using Jalvetia.Econ.Branding.Logic.AccessLevel;
    using Jalvetia.Econ.Branding.Logic.Process;
    using Jalvetia.Econ.Cloud.Models;
    using Jalvetia.Econ.Core.DataModel;
    using Jalvetia.Econ.Core.Utilities.Logging;
    using Jalvetia.Econ.Resource.Localization;
    using DORRIFEN.DataTypes.Enums.Dialogs;
    using DORRIFEN.DataTypes.Events;
    using DORRIFEN.DataTypes.Events.Branding;
    using DORRIFEN.Extensions.Events;
    using Prism.Events;

    public class BrandManager : IBrandAccessLevelService
    {
        /// <summary>
        /// Shared model holding the BrandedAccessLevel tables; every getter below falls back to
        /// level 0 when a brand id has no entry.
        /// </summary>
        private readonly AccessLevelModel _accessLevel;
        private readonly IEventAggregator _eventAggregator;
        private readonly INotificationDialogService _notificationDialogService;
        private readonly ProcessManager _processManager;
        private ActiveBrand _currentBrand;
        private bool _validBrand;
        /// <summary>
        /// Cloud user access entries last passed to SetAccess, read by SetBrandedAccessLevel to
        /// decide whether a stored level is granted; null until SetAccess is called.
        /// </summary>
        private ICollection<CloudUserAccess> _access;

        public BrandManager(
            IEventAggregator eventAggregator,
            AccessLevelModel accessLevelModel,
            ProcessManager processManager,
            INotificationDialogService notificationDialogService)
        {
            this._eventAggregator = eventAggregator;
            this._accessLevel = accessLevelModel;
            this._processManager = processManager;
            this._notificationDialogService = notificationDialogService;
        }

        public IProcess CurrentProcess => this._processManager.Process;

        public virtual ActiveBrand CurrentBrand
        {
            [ExcludeFromCodeCoverage]
            get => this._currentBrand;

            // Assigning null only stores it, with no brand event and no change to levels. A
            // non-null brand publishes BrandChanged and then re-evaluates its level, which may
            // publish an access-level event too.
            set
            {
                EconLogger.Log.Debug($"CurrentBrand: old value: {this._currentBrand?.Id}, new value: {value?.Id}");
                this._currentBrand = value;

                if (value != null)
                {
                    this._eventAggregator?.PublishBrandChanged(value.Id);
                    this.SetBrandedAccessLevel(value.Id);
                }
            }
        }

        public bool DeviceRegistrationOk { get; set; }

        public virtual Jalvetia.Drarodex.Output.EAccessLevel CurrentAccessLevel
        {
            [ExcludeFromCodeCoverage]
            get => this.GetBrandedAccessLevel(this.CurrentBrand);

            // Ignored while no brand is set. The value replaces the current brand's entry (Remove
            // first, since Dictionary.Add throws on an existing key), and an event carrying the
            // brand's maximum level is published every time.
            set
            {
                if (this.CurrentBrand == null)
                {
                    return;
                }

                var reason =
                    AccessLevelChangedEnum.CurrentAccessLevelChanged;

                // An unchanged level still publishes, only with reason AccessLevelNotChanged, e.g.
                // stored User and set User.
                if (this._accessLevel.BrandedAccessLevel.AccessLevel.TryGetValue(this.CurrentBrand.Id, out var oldLevel) && oldLevel == value)
                {
                    reason = AccessLevelChangedEnum.AccessLevelNotChanged;
                }

                this._accessLevel.BrandedAccessLevel.AccessLevel.Remove(this.CurrentBrand.Id);
                this._accessLevel.BrandedAccessLevel.AccessLevel.Add(
                    this.CurrentBrand.Id,
                    value);

                this._eventAggregator?.PublishAccessLevelChanged(
                    new AccessLevelChangedEventArgs
                    {
                        AccessLevel = value,
                        MaxAccessLevel = this.GetBrandedMaxAccessLevel(this.CurrentBrand.Id),
                        AccessLevelChangedReason = reason
                    });
            }
        }

        public Jalvetia.Drarodex.Output.EAccessLevel CurrentMaxAccessLevel
        {
            [ExcludeFromCodeCoverage]
            get => this.GetBrandedMaxAccessLevel(this.CurrentBrand);

            // Replaces the current brand's maximum entry without publishing any event; a current
            // brand must be set because its Id is the key.
            set
            {
                EconLogger.Log.Debug($"CurrentMaxAccessLevel: old value: {this.CurrentBrand.Id}, new value: {value}");
                this._accessLevel?.BrandedAccessLevel?.AccessLevelMaximal?.Remove(this.CurrentBrand.Id);
                this._accessLevel?.BrandedAccessLevel?.AccessLevelMaximal?.Add(this.CurrentBrand.Id, value);
            }
        }

        [ExcludeFromCodeCoverage]
        public Jalvetia.Drarodex.Output.EAccessLevel GetBrandedAccessLevel(uint oemId)
        {
            // Stays 0 when the brand has no entry or any link of the model chain is null, since
            // the null-conditional call is then skipped.
            Jalvetia.Drarodex.Output.EAccessLevel accessLevel = 0;
            this._accessLevel?.BrandedAccessLevel?.AccessLevel?.TryGetValue(oemId, out accessLevel);
            return accessLevel;
        }

        private Jalvetia.Drarodex.Output.EAccessLevel GetBrandedAccessLevel(ActiveBrand currentBrand)
        {
            return currentBrand != null ? this.GetBrandedAccessLevel(currentBrand.Id) : 0;
        }

        [ExcludeFromCodeCoverage]
        public Jalvetia.Drarodex.Output.EAccessLevel GetBrandedMaxAccessLevel(uint oemId)
        {
            Jalvetia.Drarodex.Output.EAccessLevel accessLevel = 0;
            this._accessLevel?.BrandedAccessLevel?.AccessLevelMaximal?.TryGetValue(oemId, out accessLevel);
            return accessLevel;
        }

        private Jalvetia.Drarodex.Output.EAccessLevel GetBrandedMaxAccessLevel(ActiveBrand currentBrand)
        {
            return currentBrand != null ? this.GetBrandedMaxAccessLevel(currentBrand.Id) : 0;
        }

        /// <summary>
        /// Replaces the whole current-level table; a null table is ignored with no log and no
        /// event. The current brand, if any, is re-evaluated, which can publish its own event, and
        /// then one AllAccessLevelsChanged event follows with the resulting levels, 0 and 0 when no
        /// brand is set.
        /// </summary>
        public void LoadExtendAccessLevels(Dictionary<uint, Jalvetia.Drarodex.Output.EAccessLevel> accessLevelTable)
        {
            if (accessLevelTable != null)
            {
                var msg = $@"{MethodBase.GetCurrentMethod()?.Name} with {string.Join(" | ", accessLevelTable)}";
                EconLogger.Log.Debug(msg);

                this._accessLevel?.BrandedAccessLevel?.AccessLevel?.Clear();

                foreach (var pair in accessLevelTable)
                {
                    this._accessLevel?.BrandedAccessLevel?.AccessLevel?.Remove(pair.Key);
                    this._accessLevel?.BrandedAccessLevel?.AccessLevel?.Add(pair.Key, pair.Value);
                }

                if (this.CurrentBrand != null)
                {
                    this.SetBrandedAccessLevel(this.CurrentBrand.Id);
                }

                this._eventAggregator?.PublishAccessLevelChanged(
                    new AccessLevelChangedEventArgs
                    {
                        AccessLevel = this.GetBrandedAccessLevel(this.CurrentBrand),
                        MaxAccessLevel = this.GetBrandedMaxAccessLevel(this.CurrentBrand),
                        AccessLevelChangedReason = AccessLevelChangedEnum.AllAccessLevelsChanged,
                    });
            }
        }

        /// <summary>
        /// Replaces the maximum table the same way, but publishes nothing and does not re-evaluate
        /// the current brand.
        /// </summary>
        public void LoadExtendMaxAccessLevels(Dictionary<uint, Jalvetia.Drarodex.Output.EAccessLevel> maxAccessLevelTable)
        {
            if (maxAccessLevelTable != null)
            {
                var msg = $@"{MethodBase.GetCurrentMethod()?.Name} with {string.Join(" | ", maxAccessLevelTable)}";
                EconLogger.Log.Debug(msg);

                this._accessLevel?.BrandedAccessLevel?.AccessLevelMaximal?.Clear();

                foreach (var pair in maxAccessLevelTable)
                {
                    this._accessLevel.BrandedAccessLevel.AccessLevelMaximal.Remove(pair.Key);
                    this._accessLevel.BrandedAccessLevel.AccessLevelMaximal.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Does nothing outside cloud and cloud-developer modes. A brand found in the table gets
        /// its stored level only if the access list has a valid entry whose DomainCode equals the
        /// brand id, otherwise 0. A missing brand, outside OEM mode, may fall back to a valid
        /// generic access with a level value of at least 13. Otherwise the brand is rejected.
        /// Levels go through CurrentAccessLevel, so they are stored under CurrentBrand's id and
        /// dropped while CurrentBrand is null.
        /// </summary>
        public void SetBrandedAccessLevel(uint brandId)
        {
            EconLogger.Log.Debug($"SetBrandedAccessLevel with brandId: {brandId}");
            var accessLevelTable = this._accessLevel.BrandedAccessLevel.AccessLevel;

            if (EconConditional.IsCloudMode || EconConditional.IsCloudModeDeveloper)
            {
                if (accessLevelTable?.Count > 0)
                {
                    if (accessLevelTable.ContainsKey(brandId))
                    {
                        // Example: table {5: L}, brandId 5 and a valid access entry with
                        // DomainCode 5 give L; without such an entry 0 is stored for the brand,
                        // which still counts as valid.
                        accessLevelTable.TryGetValue(brandId, out var accessLevel);

                        this.CurrentAccessLevel = this._access.Any(access => access.DomainCode == brandId && access.IsValid()) ? accessLevel : 0;
                        this.BrandIsValid = true;
                        return;
                    }

                    var cloudAccess = this._access?.FirstOrDefault(
                        cloudAccess => cloudAccess.IsGenericJalvetiaAccess() && cloudAccess.IsValid());

                    if (!EconConditional.IsOemMode && cloudAccess != null && (uint)cloudAccess.AccessLevel >= 13)
                    {
                        // Without a successful device registration the generic access is capped at
                        // EE_AL_USER.
                        this.CurrentAccessLevel = this.DeviceRegistrationOk
                            ? cloudAccess.AccessLevel
                            : Jalvetia.Drarodex.Output.EAccessLevel.EE_AL_USER;

                        this.BrandIsValid = true;
                        return;
                    }

                    // Reached when the brand is missing and the generic fallback does not apply;
                    // this and the empty-table branch both fall through to the NotSupportedBrand
                    // event below.
                    this.ShowNotSupportedNotification();
                    this.BrandIsValid = false;
                }
                else
                {
                    this.ShowNotSupportedNotification();
                    this.BrandIsValid = false;
                }

                this._eventAggregator?.PublishNotSupportedBrand(
                    new NotSupportedBrandEventArgs
                    {
                        BrandId = brandId
                    });
            }
        }

        /// <summary>
        /// Virtual so a subclass can replace the error dialog; with no dialog service nothing is
        /// shown.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual void ShowNotSupportedNotification()
        {
            this._notificationDialogService?.ShowNotification(NotificationType.Error, AppResources.Msg_Brand_Not_Support);
        }


        [ExcludeFromCodeCoverage]
        public virtual bool BrandIsValid
        {
            get => this._validBrand;

            set => this._validBrand = value;
        }

        /// <summary>
        /// PreProcessBrandData runs before the null and validity checks, so it sees the raw
        /// branding. For a valid brand, the CurrentBrand setter already publishes BrandChanged and
        /// evaluates the level, and a second BrandChanged with the same id follows. BrandIsValid
        /// becomes true only inside SetBrandedAccessLevel.
        /// </summary>
        public void LoadDeviceBranding(jalvetia_ex1_branding_PB.DeviceBranding deviceBranding)
        {
            this.CurrentProcess.PreProcessBrandData(deviceBranding);

            if (deviceBranding != null && this.CurrentProcess.IsBrandValid(deviceBranding?.oemId ?? 0))
            {
                this.CurrentBrand = new ActiveBrand
                                        { Id = deviceBranding.oemId,
                                            Year = deviceBranding.date.year,
                                            Month = deviceBranding.date.month,
                                            Day = deviceBranding.date.day,
                                            BrandingSerial = deviceBranding.brandingSerial,
                                        };

                this._eventAggregator?.PublishBrandChanged(
                    this.CurrentBrand.Id);
            }
            else
            {
                // The brand is cleared first, so the call with uint.MaxValue stores no level; in
                // cloud modes it can still show the notification and publish NotSupportedBrand, or
                // set BrandIsValid back to true through the generic-access branch.
                this.CurrentBrand = null;
                this.BrandIsValid = false;
                this.SetBrandedAccessLevel(uint.MaxValue);

                if (this._eventAggregator != null)
                {
                    // The event with the real oem id needs branding data to have been received.
                    if (deviceBranding != null)
                    {
                        var args = new NotSupportedBrandEventArgs
                        {
                            BrandId = deviceBranding.oemId,
                        };

                        this._eventAggregator.PublishNotSupportedBrand(args);
                    }
                }
            }
        }

        public void ResetAccessLevel()
        {
            EconLogger.Log.Debug("Reset current brand");
            this.Reset(false);
        }

        /// <summary>
        /// With true, both tables keep their keys but every value becomes EE_AL_USER and the brand
        /// stays; with false, only the brand is cleared. Either way one AllAccessLevelsChanged
        /// event follows, carrying 0 and 0 after a brand reset.
        /// </summary>
        private void Reset(bool setAllAccessLevelsToUser)
        {
            if (setAllAccessLevelsToUser)
            {
                // Copies are taken because the loops below need the old keys after the live tables
                // are emptied.
                Dictionary<uint, Jalvetia.Drarodex.Output.EAccessLevel> newAccessLevel = new Dictionary<uint, Jalvetia.Drarodex.Output.EAccessLevel>(this._accessLevel.BrandedAccessLevel.AccessLevel);
                Dictionary<uint, Jalvetia.Drarodex.Output.EAccessLevel> newAccessLevelMaximal = new Dictionary<uint, Jalvetia.Drarodex.Output.EAccessLevel>(this._accessLevel.BrandedAccessLevel.AccessLevelMaximal);

                this._accessLevel.BrandedAccessLevel.AccessLevel.Clear();
                this._accessLevel.BrandedAccessLevel.AccessLevelMaximal.Clear();

                foreach (var pair in newAccessLevel)
                {
                    this._accessLevel.BrandedAccessLevel.AccessLevel.Add(pair.Key, Jalvetia.Drarodex.Output.EAccessLevel.EE_AL_USER);
                }

                foreach (var pair in newAccessLevelMaximal)
                {
                    this._accessLevel.BrandedAccessLevel.AccessLevelMaximal.Add(pair.Key, Jalvetia.Drarodex.Output.EAccessLevel.EE_AL_USER);
                }
            }
            else
            {
                this.CurrentBrand = null;
            }

            this._eventAggregator?.PublishAccessLevelChanged(
                new AccessLevelChangedEventArgs
                {
                    AccessLevel = this.CurrentAccessLevel,
                    MaxAccessLevel = this.CurrentMaxAccessLevel,
                    AccessLevelChangedReason = AccessLevelChangedEnum.AllAccessLevelsChanged
                });
        }

        public void LogOut()
        {
            EconLogger.Log.Debug("Logout and reset all access levels");
            this.Reset(true);
        }

        /// <summary>
        /// True for any entry in the current-level table, whatever its level and regardless of the
        /// access list.
        /// </summary>
        public bool BrandIsAvailable(uint brandId)
        {
            return this._accessLevel.BrandedAccessLevel.AccessLevel.ContainsKey(brandId);
        }

        /// <summary>
        /// Stores the list, null included, without re-evaluating the current brand. Invalid entries
        /// give one warning, e.g. invalid domains A and B append "A / B" to the message.
        /// </summary>
        public void SetAccess(ICollection<CloudUserAccess> access)
        {
            this._access = access;

            if (access != null && access.Any(userAccess => !userAccess.IsValid()))
            {
                EconEnvironment.EconMessage(MessageHandler.MessageType.Warning, AppResources.Cloud_Domain_Invalid + Environment.NewLine +
                                            string.Join(" / ", access.Where(userAccess => !userAccess.IsValid()).Select(userAccess => userAccess.DomainName)));
            }
        }

        /// <summary>
        /// Process validation is skipped, reporting Valid, when the maximum level is at or above
        /// EE_AL_DEVELOPER by underlying enum value.
        /// </summary>
        public SystemValidationResponse IsSystemValid(List<X1TopoDevice> x1Devices)
        {
            return this.CurrentMaxAccessLevel < Jalvetia.Drarodex.Output.EAccessLevel.EE_AL_DEVELOPER
                ? this.CurrentProcess.IsSystemValid(x1Devices)
                : SystemValidationResponse.Valid;
        }
    }
}
