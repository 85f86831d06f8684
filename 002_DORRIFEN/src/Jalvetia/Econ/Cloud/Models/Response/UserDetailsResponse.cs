using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalvetia.Econ.Cloud.Models.Response
{
    /// <summary>
    /// The signed-in user as the cloud describes him: name, accesses per domain and the programming
    /// devices registered for him.
    /// </summary>
    public class UserDetailsResponse : CloudResponse
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// The cloud's text of the previous login, for example "Mon Mar 04 14:05:09 UTC 2019".
        /// </summary>
        public string LastLogin { get; set; }

        /// <summary>
        /// When this computer last signed the user in online; the offline period counts from here.
        /// </summary>
        public DateTime LastOnlineLogin { get; set; }

        public List<CloudUserAccess> Access { get; set; }
        public ProgrammingDeviceList ProgrammingDevice { get; set; }

        public CloudUserAccess FindAccess(uint domainCode)
        {
            return Access?.FirstOrDefault(access => access.DomainCode == domainCode);
        }
    }

    public class ProgrammingDeviceList
    {
        public List<RegisteredProgrammingDevice> RegisteredDevices { get; set; }
    }

    public class RegisteredProgrammingDevice
    {
        public string Name { get; set; }
    }
}
