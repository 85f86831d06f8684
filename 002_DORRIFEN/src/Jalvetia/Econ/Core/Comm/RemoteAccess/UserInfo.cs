/*
 * Carries the user's data as a protobuf contract; Email is optional, so an unset (null) Email
 * reads as "" but is left out of serialization.
 */
using ProtoBuf;

namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// Protobuf contract of the user on either end, exchanged when a session authenticates.
    /// </summary>
    [ProtoContract(Name = @"UserInfo")]
    public class UserInfo
    {
        private string _Email;

        [ProtoMember(1, Name = @"UserId")]
        public string UserId { get; set; }

        [ProtoMember(2, Name = @"AccessLevel")]
        public string AccessLevel { get; set; }

        [ProtoMember(3, Name = @"Name")]
        public string Name { get; set; }

        [ProtoMember(4, IsRequired = false, Name = @"Email")]
        public string Email
        {
            get { return _Email ?? ""; }
            set { _Email = value; }
        }

        public bool EmailSpecified
        {
            get { return _Email != null; }
            // Acts only when the flag would change: true on a null Email stores "", making an
            // empty Email specified; false clears it to null.
            set { if (value == (_Email == null)) _Email = value ? Email : null; }
        }

        private bool ShouldSerializeEmail() { return EmailSpecified; }
    }
}
