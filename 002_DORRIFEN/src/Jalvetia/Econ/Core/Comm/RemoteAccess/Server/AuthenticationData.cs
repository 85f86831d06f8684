
/*
 * Holds the outcome of an authentication attempt: whether it succeeded, the user's info, and
 * whether it was the same user.
 */
namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Server
{

    public class AuthenticationData
    {
        private bool _Successfull;

        public UserInfo Info { get; set; }
        public bool Successfull { get { return _Successfull; } set { _Successfull = value; } }
        public bool SameUser { get; set; }
    }
}
