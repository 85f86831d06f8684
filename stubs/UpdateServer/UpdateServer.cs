// Stands in for the web update server (version list, program setup, firmware package, seat
// presets and their release notes): a small HTTP server on 127.0.0.1 that serves, under
// /Download/, the files of a folder its caller fills. A file that isn't there answers 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        private readonly string _folder;
        private readonly HttpListener _listener = new HttpListener();

        public UpdateServer(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// The address the program's web update setting is pointed at, ending in '/'.
        /// </summary>
        public string Url { get; private set; }

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = $"http://127.0.0.1:{port}/Download/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                using (var response = context.Response)
                {
                    var name = Path.GetFileName(context.Request.Url.AbsolutePath);
                    var file = Path.Combine(_folder, name);
                    if (context.Request.HttpMethod != "GET" || name.Length == 0 || !File.Exists(file))
                    {
                        response.StatusCode = 404;
                        continue;
                    }

                    var data = File.ReadAllBytes(file);
                    response.ContentLength64 = data.Length;
                    await response.OutputStream.WriteAsync(data, 0, data.Length);
                }
            }
        }
    }
}
