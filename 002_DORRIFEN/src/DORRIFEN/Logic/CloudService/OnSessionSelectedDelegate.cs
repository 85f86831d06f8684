using System.Collections.Generic;

namespace DORRIFEN.Logic.CloudService
{
    /// <summary>
    /// Raised with the session ids of the access log rows the user selected.
    /// </summary>
    public delegate void OnSessionSelectedDelegate(IEnumerable<uint> sessionIds);
}
