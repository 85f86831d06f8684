/*
 * Fetches a product's version from an update server's list file and downloads release notes and
 * update files over HTTP(S), using one HttpClient with a 30-second timeout and a certificate
 * callback. GetActualVersion reads the list synchronously and parses it line by line.
 * DownloadReleaseNotes and WebUpdateStart both pass their files one at a time to the private
 * Download, which streams each into a .part file and moves it into place only after a complete
 * transfer. All downloads share one CancellationTokenSource: WebUpdateCancel cancels it, and the
 * next Download replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Logic.WebUpdater
{
    public interface IWebUpdateProvider : IDisposable
    {
        event UpdateProgressEvent OnUpdateProgress;
        event UpdateCompletedEvent OnUpdateCompleted;
        event WebUpdateMessageEvent OnWebUpdateMessage;
        event Action<List<bool>> OnDownloadReleaseNotesCompleted;

        VersionsInfoContext GetActualVersion(string aUri, ProductTag aTag);
        Task DownloadReleaseNotes(string aUri, string aCachePath, List<string> aFileList, List<bool> aResults);
        Task WebUpdateStart(List<string> aSourceFiles, List<string> aTargetFiles);
        void WebUpdateCancel();
    }

    /// <summary>
    /// Reads the update server over HTTP(S). The server's version list is the text file
    /// VersionListFile beside the downloads, one line per product: "&lt;ProductTag&gt; major.minor.release".
    /// Server certificates are checked by the process-wide ServicePointManager callback when one
    /// is set, else by the system's TLS validation.
    /// </summary>
    public class WebUpdateProvider : IWebUpdateProvider
    {
        /// <summary>
        /// Appended to aUri by plain concatenation, so aUri needs its trailing '/' for the request
        /// to reach the list file.
        /// </summary>
        public const string VersionListFile = "Versions.txt";

        private readonly HttpClient _client;
        /// <summary>
        /// Not readonly: Download swaps in a fresh source once a cancel has been requested.
        /// </summary>
        private CancellationTokenSource _cancel = new CancellationTokenSource();

        public event UpdateProgressEvent OnUpdateProgress;
        public event UpdateCompletedEvent OnUpdateCompleted;
        public event WebUpdateMessageEvent OnWebUpdateMessage;
        public event Action<List<bool>> OnDownloadReleaseNotesCompleted;

        public WebUpdateProvider()
        {
            var handler = new HttpClientHandler();
            // The process-wide callback is read at each handshake, so one installed after
            // construction still applies; without one, only a chain with no policy errors passes.
            handler.ServerCertificateCustomValidationCallback = (request, cert, chain, errors) =>
            {
#pragma warning disable SYSLIB0014
                var check = ServicePointManager.ServerCertificateValidationCallback;
#pragma warning restore SYSLIB0014
                return check != null ? check(request, cert, chain, errors) : errors == SslPolicyErrors.None;
            };
            // With ResponseHeadersRead, as Download uses it, this timeout covers only the wait for
            // headers, so long file bodies are not cut off at 30 seconds.
            _client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
        }

        /// <summary>
        /// Returns the server's version of the product, or null when the list can't be read
        /// (reported through OnWebUpdateMessage) or doesn't name the product.
        /// </summary>
        public VersionsInfoContext GetActualVersion(string aUri, ProductTag aTag)
        {
            string list;
            try
            {
                // The synchronous Send blocks the calling thread; any failure, including a
                // non-success status from EnsureSuccessStatusCode, ends in the catch below.
                using (var response = _client.Send(new HttpRequestMessage(HttpMethod.Get, aUri + VersionListFile)))
                {
                    response.EnsureSuccessStatusCode();
                    using (var reader = new StreamReader(response.Content.ReadAsStream()))
                    {
                        list = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller sees only null, the same result as a list that lacks the product.
                OnWebUpdateMessage?.Invoke(ex.Message, false);
                return null;
            }

            // Split on '\n' alone; the Trim below strips a trailing '\r', so CRLF files parse too.
            foreach (var line in list.Split('\n'))
            {
                // A line such as "MyTag 2.10.3" checked against tag MyTag gives the parts
                // ["MyTag", "2.10.3"], with case ignored; blank lines, lines with extra words and
                // lines for other products are skipped.
                var parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2 || !parts[0].Equals(aTag.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Exactly three unsigned numbers are required: "2.10" or "2.10.x" fails, and the
                // loop goes on to later lines, so the first well-formed matching line wins.
                var numbers = parts[1].Split('.');
                if (numbers.Length == 3 && uint.TryParse(numbers[0], out var major) && uint.TryParse(numbers[1], out var minor) && uint.TryParse(numbers[2], out var release))
                {
                    // VersionString keeps the text as written, so "02.10.3" keeps its leading zero
                    // while MajorVersion is 2.
                    return new VersionsInfoContext
                    {
                        MajorVersion = major,
                        MinorVersion = minor,
                        ReleaseVersion = release,
                        Tag = (uint)aTag,
                        VersionString = parts[1]
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Downloads each named file into aCachePath; aResults[i] tells whether file i arrived.
        /// </summary>
        public async Task DownloadReleaseNotes(string aUri, string aCachePath, List<string> aFileList, List<bool> aResults)
        {
            // aResults is written by index, so it must already hold at least aFileList.Count
            // entries; one failed file does not stop the others.
            for (var i = 0; i < aFileList.Count; i++)
            {
                // Each file has the same name on the server and in the cache; aReport false
                // suppresses progress and error messages.
                aResults[i] = await Download(aUri + aFileList[i], Path.Combine(aCachePath, aFileList[i]), false);
            }

            OnDownloadReleaseNotesCompleted?.Invoke(aResults);
        }

        /// <summary>
        /// Downloads aSourceFiles[i] to aTargetFiles[i] in turn, reporting progress; stops at the
        /// first failure. OnUpdateCompleted tells whether all arrived.
        /// </summary>
        public async Task WebUpdateStart(List<string> aSourceFiles, List<string> aTargetFiles)
        {
            var success = true;
            // Checking success in the loop condition stops after the first failed file, so later
            // files are not tried; aTargetFiles must be at least as long as aSourceFiles.
            for (var i = 0; i < aSourceFiles.Count && success; i++)
            {
                success = await Download(aSourceFiles[i], aTargetFiles[i], true);
            }

            // With an empty source list success stays true and completion is still reported.
            OnUpdateCompleted?.Invoke(success);
        }

        public void WebUpdateCancel()
        {
            // Ends only the transfers holding the current token; the next Download sees the
            // request and creates a new source.
            _cancel.Cancel();
        }

        public void Dispose()
        {
            _cancel.Cancel();
            _client.Dispose();
        }

        /// <summary>
        /// The file is written beside its target and moved there only when all the bytes the
        /// server announced arrived, so a failed download leaves no file behind.
        /// </summary>
        private async Task<bool> Download(string aSource, string aTarget, bool aReport)
        {
            // Replacing a cancelled source lets a later update run after a cancel. In
            // WebUpdateStart a cancel makes the current file fail, which ends the loop before this
            // reset is reached.
            if (_cancel.IsCancellationRequested)
            {
                _cancel = new CancellationTokenSource();
            }

            // Captured once, so this transfer keeps its token even if another download replaces
            // the field.
            var token = _cancel.Token;
            var partFile = aTarget + ".part";
            var fileName = Path.GetFileName(aTarget);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(aTarget));
                using (var response = await _client.GetAsync(aSource, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    response.EnsureSuccessStatusCode();
                    // -1 marks a response without Content-Length; then no progress is raised and
                    // the length check below is skipped.
                    var size = response.Content.Headers.ContentLength ?? -1;
                    long done = 0;
                    using (var source = await response.Content.ReadAsStreamAsync(token))
                    using (var target = File.Create(partFile))
                    {
                        var buffer = new byte[64 * 1024];
                        int read;
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                        {
                            await target.WriteAsync(buffer, 0, read, token);
                            done += read;
                            // size > 0 also skips reporting for a zero-length body, so listeners
                            // never get a total of zero.
                            if (aReport && size > 0)
                            {
                                OnUpdateProgress?.Invoke(size, done, fileName);
                            }
                        }
                    }

                    // Catches a body cut short, for example 40000 of 65536 bytes. The streams are
                    // already closed here, so the catch can delete the part file.
                    if (size >= 0 && done != size)
                    {
                        throw new IOException($"{fileName}: {done} of {size} bytes received");
                    }
                }

                // Overwrites an existing target only after a complete transfer, so the old file
                // stays in place when a download fails.
                File.Move(partFile, aTarget, true);
                return true;
            }
            catch (Exception ex)
            {
                // Cancellation also ends here and returns false, like any other failure.
                File.Delete(partFile);
                // Release note downloads fail without a message; only update downloads report the
                // error text.
                if (aReport)
                {
                    OnWebUpdateMessage?.Invoke(ex.Message, false);
                }

                return false;
            }
        }
    }
}
