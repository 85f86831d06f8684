/*
 * Request and reply contracts for looking up user details. A request carries the caller's
 * credentials and a list of user ids, and the reply extends BaseResponse with one detail record
 * per user.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalvetia.Econ.Core.Logic.CloudClient
{
    [DataContract]
    public class GetUserData
    {
        [DataMember(Name = "userEmail", IsRequired = true, Order = 0)]
        public string UserEmail { get; set; }
        [DataMember(Name = "password", IsRequired = true, Order = 1)]
        public string Password { get; set; }
        /// <summary>
        /// Each id is wrapped in its own object, so the list serializes as objects with a userId
        /// key rather than as bare strings.
        /// </summary>
        [DataMember(Name = "listOfUsers", IsRequired = true, Order = 2)]
        public List<GetUserDataUserId> ListOfUsers { get; set; }
    }

    [DataContract]
    public class GetUserDataUserId
    {
        [DataMember(Name = "userId", IsRequired = true, Order = 0)]
        public string UserID { get; set; }
    }


    [DataContract]
    public class GetUserDataResponse : BaseResponse
    {
        /// <summary>
        /// Order 2 places the list after the status code and message inherited from BaseResponse.
        /// </summary>
        [DataMember(Name = "listOfUsers", Order = 2, IsRequired = true)]
        public List<UserDetailInfo> UserData { get; set; }
    }

    [DataContract]
    public class UserDetailInfo
    {
        [DataMember(Name = "userId", IsRequired = true, Order = 0)]
        public string UserId { get; set; }

        [DataMember(Name = "userEmailId", IsRequired = true, Order = 1)]
        public string UserEmail { get; set; }

        [DataMember(Name = "userName", IsRequired = true, Order = 2)]
        public string UserName { get; set; }

        [DataMember(Name = "accessLevelName", IsRequired = true, Order = 3)]
        public string UserAccessLevel { get; set; }
    }
}
