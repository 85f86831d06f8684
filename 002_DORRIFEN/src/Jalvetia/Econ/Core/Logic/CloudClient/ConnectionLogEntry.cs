/*
 * Data contract for one connection-log record, sent by AddConnectionLogEntryAsync and returned in
 * arrays by GetAllConnLogEntriesAsync on the cloud client. It carries the account credentials, a
 * user id, IP address and access level for each of the DorriFen and EconR sides, the serial
 * numbers and models of the logical master and powerbase along with the wheelchair serial, and a
 * session id.
 */
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    [DataContract]
    public class ConnectionLogEntry
    {
        /// <summary>
        /// Every member is required, so deserializing a record that lacks any of these fourteen
        /// keys fails; Order fixes their sequence from 0 to 13.
        /// </summary>
        [DataMember(Name = "userEmail", IsRequired = true, Order = 0)]
        public string UserEmail { get; set; }

        [DataMember(Name = "password", IsRequired = true, Order = 1)]
        public string Password { get; set; }

        [DataMember(Name = "userIdDorriFen", IsRequired = true, Order = 2)]
        public string UserIdDorriFen { get; set; }

        [DataMember(Name = "ipAddressDorriFen", IsRequired = true, Order = 3)]
        public string IpAddressDorriFen { get; set; }

        [DataMember(Name = "accessLevelDorriFen", IsRequired = true, Order = 4)]
        public string AccessLevelDorriFen { get; set; }

        [DataMember(Name = "userIdEconR", IsRequired = true, Order = 5)]
        public string UserIdEconR { get; set; }

        [DataMember(Name = "ipAddressEconR", IsRequired = true, Order = 6)]
        public string IpAddressEconR { get; set; }

        [DataMember(Name = "accessLevelEconR", IsRequired = true, Order = 7)]
        public string AccessLevelEconR { get; set; }

        [DataMember(Name = "wheelchairSN", IsRequired = true, Order = 8)]
        public string WheelchairSn { get; set; }

        [DataMember(Name = "logicalMasterSN", IsRequired = true, Order = 9)]
        public string LogicalMasterSn { get; set; }

        [DataMember(Name = "logicalMasterModel", IsRequired = true, Order = 10)]
        public string LogicalMasterModel { get; set; }

        [DataMember(Name = "powerbaseSN", IsRequired = true, Order = 11)]
        public string PowerbaseSn { get; set; }

        [DataMember(Name = "powerbaseModel", IsRequired = true, Order = 12)]
        public string PowerbaseModel { get; set; }

        /// <summary>
        /// The wire key is spelled sessionID, with a capitalised suffix unlike most keys here, so
        /// serialized names must match it exactly.
        /// </summary>
        [DataMember(Name = "sessionID", IsRequired = true, Order = 13)]
        public string SessionID { get; set; }
    }
}
