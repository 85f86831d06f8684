using System.Collections.Generic;

namespace Jalvetia.Econ.Cloud.Models.DataStorage
{
    /// <summary>
    /// The users kept on this computer for offline login.
    /// </summary>
    public interface IUsersStorageWrapper
    {
        /// <summary>
        /// The users that can log in offline (those with a PIN), with their remaining offline time.
        /// </summary>
        List<OfflineUserDetails> OfflineUsers();

        /// <summary>
        /// The stored user, or null.
        /// </summary>
        OfflineUserDetails FindUser(int userId);

        void SaveUser(OfflineUserDetails user);
    }
}
