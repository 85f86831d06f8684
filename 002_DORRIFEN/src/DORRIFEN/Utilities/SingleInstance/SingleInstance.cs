using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.Utilities.SingleInstance
{
    /// <summary>
    /// Keeps the program to one instance per user: the first instance holds a named mutex and
    /// listens on a named pipe; a later one sends its command line there and ends.
    /// </summary>
    public static class SingleInstance
    {
        private static Mutex _singleInstanceMutex;

        /// <summary>
        /// True for the first instance, whose app then receives the command lines of later ones;
        /// false for a later instance, after its command line has been handed to the first.
        /// </summary>
        public static bool InitializeAsFirstInstance(ISingleInstanceApp app, string uniqueName, IList<string> commandLineArgs)
        {
            var channelName = uniqueName + Environment.UserName;
            _singleInstanceMutex = new Mutex(true, channelName, out bool firstInstance);
            if (firstInstance)
            {
                ListenForCommandLines(app, channelName);
            }
            else
            {
                SendCommandLine(channelName, commandLineArgs);
            }

            return firstInstance;
        }

        public static void Cleanup()
        {
            _singleInstanceMutex?.Dispose();
            _singleInstanceMutex = null;
        }

        private static void SendCommandLine(string channelName, IList<string> commandLineArgs)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", channelName, PipeDirection.Out))
                {
                    pipe.Connect(3000);
                    using (var writer = new StreamWriter(pipe))
                    {
                        // A file is sent with its full path: the first instance runs in a folder of its own.
                        foreach (var arg in commandLineArgs)
                        {
                            writer.WriteLine(File.Exists(arg) ? Path.GetFullPath(arg) : arg);
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is TimeoutException)
            {
                EconLogger.Log.Error(e, "Command line not handed to the running instance");
            }
        }

        private static async void ListenForCommandLines(ISingleInstanceApp app, string channelName)
        {
            while (true)
            {
                var args = new List<string>();
                using (var pipe = new NamedPipeServerStream(channelName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    await pipe.WaitForConnectionAsync();
                    using (var reader = new StreamReader(pipe))
                    {
                        string line;
                        while ((line = await reader.ReadLineAsync()) != null)
                        {
                            args.Add(line);
                        }
                    }
                }

                await app.SignalExternalCommandLineArgs(args);
            }
        }
    }
}
