/*
 * Lists the commands a remote-access server answers. Every method takes a raw request body as a
 * byte array and returns the reply body, either directly or as a task. The bulk gobex calls and
 * the chunked or async file transfers also take a correlationId string. The events report
 * progress, chat messages, requests for the online XPA container and authenticated clients to the
 * hosting side.
 */
namespace Jalvetia.Econ.Core.Comm.RemoteAccess.Server
{
    using System;
    using System.Threading.Tasks;

    public interface IServerCommands
    {
        event EventHandler<ProgressEventArgs> Progress;

        event EventHandler<string> ChatMessageReceived;

        event EventHandler<ResponseEventArgs> GetOnlineXpa;

        event EventHandler<AuthenticationData> ClientAuthenticated;

        byte[] CheckSendConnectionSpeed(byte[] body);

        byte[] CheckReceiveConnectionSpeed(byte[] body);

        byte[] GetSystemProgrammerState(byte[] body);

        byte[] SetSystemProgrammerState(byte[] body);

        byte[] SendChatMessage(byte[] body);

        byte[] ServerDelay(byte[] body);

        byte[] GetServerTime(byte[] body);

        byte[] Authenticate(byte[] body);

        byte[] GetOnlineXpaContainer(byte[] body);

        byte[] DoReadGobexValue(byte[] body);

        byte[] DoWriteGobexValue(byte[] body);

        /// <summary>
        /// The names ending in Async still return byte[] synchronously here. Only members typed
        /// Task&lt;byte[]&gt; can be awaited.
        /// </summary>
        byte[] DoReadGobexValueAsync(byte[] body);

        byte[] DoWriteGobexValueAsync(byte[] body);

        byte[] ReadGobexString(byte[] body);

        byte[] ReadGobexStringAsync(byte[] body);

        byte[] ReadGobexStringsBulk(byte[] body);

        /// <summary>
        /// The bulk read returns its byte[] directly while the matching bulk write returns a task.
        /// Both carry the correlationId.
        /// </summary>
        byte[] DoReadGobexBulkValuesAsync(byte[] body, string correlationId);

        Task<byte[]> DoWriteGobexBulkValuesAsync(byte[] body, string correlationId);
                
        Task<byte[]> WriteFileAsync(byte[] body, string correlationId);

        byte[] ReadFileAsync(byte[] body, string correlationId);

        Task<byte[]> DeleteFileAsync(byte[] body);

        Task <byte[]> RemoveDirectory(byte[] body);

        Task<byte[]> IsDirectoryExisting(byte[] body);

        Task<byte[]> IsFileExisting(byte[] body);

        Task<byte[]> MakeDirectory(byte[] body);

        /// <summary>
        /// SendFileInChunks can be awaited, while ReceiveFileInChunks returns its reply
        /// synchronously.
        /// </summary>
        Task<byte[]> SendFileInChunks(byte[] body, string correlationId);

        byte[] ReceiveFileInChunks(byte[] body, string correlationId);

        Task<byte[]> DoWriteMioConfigAsync(byte[] body);

        Task<byte[]> DoWriteSeatConfigValueAsync(byte[] body);

        byte[] DoResetBatteryStatisticConfigAsync(byte[] body);

        byte[] ReadByteArrayFromSystemAsync(byte[] body);

        byte[] ReadByteArrayFromSystem(byte[] body);

        byte[] ReadByteArrayFromSystemBulk(byte[] body);

        Task<byte[]> WriteByteArrayToSystem(byte[] body);

        Task<byte[]> GetMonitorValues(byte[] body);

        Task<byte[]> GetMonitorValue(byte[] body);
    }
}
