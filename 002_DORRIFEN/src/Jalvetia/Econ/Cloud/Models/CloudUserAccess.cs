using System;
using System.Collections.Generic;
using Jalvetia.Econ.Cloud.Services.OidcClientService;
using Jalvetia.Drarodex.Output;

namespace Jalvetia.Econ.Cloud.Models
{
    /// <summary>
    /// The access a user holds in one domain (brand): its level, how long it lasts and how long the
    /// user may work offline (RevalidatePeriod, in seconds) before signing in online again.
    /// </summary>
    public class CloudUserAccess
    {
        /// <summary>
        /// Domain of the sign-in service's own accesses, whose features the OIDC login loads.
        /// </summary>
        private const uint GenericJalvetiaDomainCode = 3;

        /// <summary>
        /// Domain of the legacy cloud, whose features the name and password login loads.
        /// </summary>
        private const uint PrideDomainCode = 9;

        public CloudUserAccess()
        {
        }

        public CloudUserAccess(CloudUserAccess access)
        {
            DomainCode = access.DomainCode;
            DomainName = access.DomainName;
            AccessLevel = access.AccessLevel;
            AccessLevelExpiration = access.AccessLevelExpiration;
            LicenseExpiration = access.LicenseExpiration;
            LicenseType = access.LicenseType;
            RevalidatePeriod = access.RevalidatePeriod;
            TemporaryAccess = access.TemporaryAccess;
            FeatureAccessResource = access.FeatureAccessResource;
            FeatureAccess = access.FeatureAccess;
        }

        public uint DomainCode { get; set; }
        public string DomainName { get; set; }
        public EAccessLevel AccessLevel { get; set; }
        public DateTime AccessLevelExpiration { get; set; }
        public DateTime? LicenseExpiration { get; set; }
        public string LicenseType { get; set; }
        public int RevalidatePeriod { get; set; }

        /// <summary>
        /// Set on accesses cloned for a brand during this session; they are not the cloud's.
        /// </summary>
        public bool TemporaryAccess { get; set; }

        public FeatureAccessResource FeatureAccessResource { get; set; }

        /// <summary>
        /// The features of the access's licence, loaded after the login.
        /// </summary>
        public List<FeatureAccess> FeatureAccess { get; set; }

        /// <summary>
        /// An access counts until its level and, if it has one, its licence expire.
        /// </summary>
        public bool IsValid()
        {
            var now = DateTime.Now;
            return AccessLevelExpiration >= now && (LicenseExpiration == null || LicenseExpiration >= now);
        }

        public bool IsGenericJalvetiaAccess()
        {
            return DomainCode == GenericJalvetiaDomainCode;
        }

        public bool IsPrideDomain()
        {
            return DomainCode == PrideDomainCode;
        }
    }
}
