/*
 * Error codes a remote server reports, with noError as the zero default.
 */
namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Server
{
    public enum RemoteServerError
    {
        noError,
        wrongKey,
        serverDisconnecting,
        serverDisconnected,
        unknownCommand,
        exception,
        serverError
    }
}
