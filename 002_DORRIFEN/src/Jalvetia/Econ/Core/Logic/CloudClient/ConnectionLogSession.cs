/*
 * Defines the data contracts of the cloud connection-log calls. ConnectionLogSessionCreate opens a
 * session, and ConnectionLogSessionResponse returns its id, which ConnectionLogSessionAdd and
 * ConnectionLogSessionEnd then carry under the same "sessionID" key. Each request adds its members
 * to those of UserDetails.
 */
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    /// <summary>
    /// Opens a connection-log session of a remote connection; the answer carries its session id.
    /// </summary>
    [DataContract]
    public class ConnectionLogSessionCreate : UserDetails
    {
        /// <summary>
        /// Name sets the serialized key, and Order the sequence after the base class's members;
        /// IsRequired makes deserialization fail when the key is missing.
        /// </summary>
        [DataMember(Name = "userIdDorriFen", IsRequired = true, Order = 2)]
        public string UserIdDorriFen { get; set; }

        [DataMember(Name = "ipAddressDorriFen", IsRequired = true, Order = 3)]
        public string IpAddressDorriFen { get; set; }

        [DataMember(Name = "accessLevelDorriFen", IsRequired = true, Order = 4)]
        public string AccessLevelDorriFen { get; set; }

        /// <summary>
        /// The property name starts in lowercase, but the serialized key comes from Name, so only
        /// C# code sees the difference.
        /// </summary>
        [DataMember(Name = "countryOfOriginDorriFen", IsRequired = true, Order = 5)]
        public string countryOfOriginDorriFen { get; set; }

        [DataMember(Name = "userIdEconR", IsRequired = true, Order = 6)]
        public string UserIdEconR { get; set; }

        [DataMember(Name = "ipAddressEconR", IsRequired = true, Order = 7)]
        public string IpAddressEconR { get; set; }

        [DataMember(Name = "accessLevelEconR", IsRequired = true, Order = 8)]
        public string AccessLevelEconR { get; set; }

        [DataMember(Name = "wheelchairSN", IsRequired = true, Order = 9)]
        public string WheelchairSn { get; set; }

        [DataMember(Name = "logicalMasterSN", IsRequired = true, Order = 10)]
        public string LogicalMasterSn { get; set; }

        [DataMember(Name = "logicalMasterModel", IsRequired = true, Order = 11)]
        public string LogicalMasterModel { get; set; }

        [DataMember(Name = "powerbaseSN", IsRequired = true, Order = 12)]
        public string PowerbaseSn { get; set; }

        [DataMember(Name = "powerbaseModel", IsRequired = true, Order = 13)]
        public string PowerbaseModel { get; set; }
    }

    /// <summary>
    /// Adds an entry to an open connection-log session.
    /// </summary>
    [DataContract]
    public class ConnectionLogSessionAdd : UserDetails
    {
        [DataMember(Name = "sessionID", IsRequired = true, Order = 2)]
        public string SessionID { get; set; }
    }

    /// <summary>
    /// Ends a connection-log session with the reason the connection ended.
    /// </summary>
    [DataContract]
    public class ConnectionLogSessionEnd : UserDetails
    {
        [DataMember(Name = "sessionID", IsRequired = true, Order = 2)]
        public string SessionID { get; set; }

        /// <summary>
        /// Sent as a free string; the shown code sets no allowed values.
        /// </summary>
        [DataMember(Name = "connectionTermination", IsRequired = true, Order = 3)]
        public string ConnectionTermination { get; set; }
    }

    /// <summary>
    /// The answer to the session calls; its SessionID is the id that the add and end requests send
    /// back.
    /// </summary>
    [DataContract]
    public class ConnectionLogSessionResponse : BaseResponse
    {
        [DataMember(Name = "sessionID", Order = 2, IsRequired = true)]
        public string SessionID { get; set; }
    }
}
