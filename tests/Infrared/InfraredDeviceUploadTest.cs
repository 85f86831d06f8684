/*
 * Both tests start a SimCanGobex and seed the node with the IR folder path and a config revision.
 * They build a folder holding one grid of seven functions, each with one RC5 code, make the
 * programmer state machine handler on the proxy, and drive InfraredDeviceAccess by blocking on
 * each task's Result. The handler is disposed in finally. The second test puts RefusedFile in
 * front of the node's file transfer server so that one code file write is refused.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using CanOpenSim;
using Core.Logic.ProgrammerAccess;
using DORRIFEN.Logic;
using DORRIFEN.Tests.Comm;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.RemoteControl;
using NUnit.Framework;

namespace DORRIFEN.Tests.Infrared
{
    /// <summary>
    /// An infrared menu uploaded to the simulated X1 on CAN and read back as the infrared dialog does it
    /// (InfraredDialogPresenter, whose messages need the WPF dialogs): through InfraredDeviceAccess,
    /// which goes through GobexHandler's file transfer.
    /// </summary>
    [TestFixture]
    public class InfraredDeviceUploadTest
    {
        [Test]
        public void MenuUploadedToTheDeviceIsReadBackEqual()
        {
            using var sim = new SimCanGobex();
            // A NUL-terminated path, which the IR files on the card are placed under.
            sim.Node.Gobex.SetValue(0x81E20014, Encoding.UTF8.GetBytes("\\IR\\\0"));
            sim.Node.Gobex.SetValue((uint)Guids.Key_IRConfig_Revision, new byte[] { 2, 0, 0, 0 });
            var folder = new Entry("Living room", EntryType.Folder);
            var grid = new Entry("TV", EntryType.Grid, "Television", folder);
            folder.Entries.Add(grid);
            for (int i = 0; i < 7; i++)
            {
                var function = new Function { Label = "F" + i };
                function.Codes.Add(new Code(2, 3600, 30000, new List<Frame> { new Frame(1, new List<uint> { 889, 889, 1778 }) }) { Type = CodeType.RC5 });
                grid.Functions.Add(function);
            }
            var entries = new ObservableCollection<Entry> { folder };

            var handler = ProgrammerStateMachineHandler.CreateHandler(sim.Proxy);
            try
            {
                var access = new InfraredDeviceAccess(handler, true);
                Assert.IsTrue(access.DoesSdCardExist().Result);
                Assert.IsTrue(access.WriteToDevice(entries).Result);
                // The upload created the screens directory in the node's file store.
                Assert.IsTrue(sim.Node.Files.DirectoryExists("IR/screens"));

                var read = access.ReadFromDevice().Result;
                Assert.IsTrue(read.Item2);
                // The tree read back from the device must equal the tree that was written.
                Assert.IsTrue(X1Project.Equals(entries, read.Item1));
            }
            finally
            {
                handler.Dispose();
            }
        }

        /// <summary>
        /// The card refuses one file: its write is opened for a path the card will not create.
        /// </summary>
        private sealed class RefusedFile : ISdoServer
        {
            private readonly FileTransferServer _files;
            private readonly string _path;
            /// <summary>
            /// Set by the last Download and cleared by the next status read, so one refusal is
            /// reported only once.
            /// </summary>
            private bool _refused;

            public RefusedFile(FileTransferServer files, string path)
            {
                _files = files;
                _path = path;
            }

            /// <summary>
            /// After a refused open, the next read of subindex 2 returns StatusExists once; every
            /// other read goes to the real server.
            /// </summary>
            public byte[] Upload(uint subIndex)
            {
                if (_refused && subIndex == 2)
                {
                    _refused = false;
                    return BitConverter.GetBytes(FileTransferServer.StatusExists);
                }

                return _files.Upload(subIndex);
            }

            public void Download(uint subIndex, byte[] data)
            {
                // Only an open request (first byte Open, second byte 2) for the chosen path is
                // refused, and it is not passed to the server, so the file is never opened.
                _refused = data.Length > 2 && data[0] == FileTransferServer.Open && data[1] == 2 && PathOf(data) == _path;
                if (!_refused)
                {
                    _files.Download(subIndex, data);
                }
            }

            private static string PathOf(byte[] request)
            {
                // The path runs from offset 2 to the first NUL or the end, and separators are
                // normalised, so \IR\8FA00002\1.bin becomes IR/8FA00002/1.bin.
                var end = Array.IndexOf(request, (byte)0, 2);
                var path = Encoding.UTF8.GetString(request, 2, (end < 0 ? request.Length : end) - 2);
                return string.Join("/", path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        [Test]
        public void MenuUploadFailsWhenTheCardRefusesACodeFileThatLaterCodesFollow()
        {
            using var sim = new SimCanGobex();
            sim.Node.Gobex.SetValue(0x81E20014, Encoding.UTF8.GetBytes("\\IR\\\0"));
            sim.Node.Gobex.SetValue((uint)Guids.Key_IRConfig_Revision, new byte[] { 2, 0, 0, 0 });
            // The wrapper replaces the node's file transfer SDO handler and forwards everything
            // else to the node's own files.
            sim.Node.Attach(SimNode.FileTransferSdoIndex, new RefusedFile(sim.Node.Files, "IR/8FA00002/1.bin"));
            var folder = new Entry("Living room", EntryType.Folder);
            var grid = new Entry("TV", EntryType.Grid, "Television", folder);
            folder.Entries.Add(grid);
            for (int i = 0; i < 7; i++)
            {
                var function = new Function { Label = "F" + i };
                function.Codes.Add(new Code(2, 3600, 30000, new List<Frame> { new Frame(1, new List<uint> { 889, 889, 1778 }) }) { Type = CodeType.RC5 });
                grid.Functions.Add(function);
            }
            var entries = new ObservableCollection<Entry> { folder };

            var handler = ProgrammerStateMachineHandler.CreateHandler(sim.Proxy);
            try
            {
                var access = new InfraredDeviceAccess(handler, true);
                Assert.IsTrue(access.DoesSdCardExist().Result);
                Assert.IsFalse(access.WriteToDevice(entries).Result);
                // 2.bin is absent, so no later code file was written after the refused 1.bin.
                Assert.IsNull(sim.Node.Files.GetFile("IR/8FA00002/2.bin"));
            }
            finally
            {
                handler.Dispose();
            }
        }
    }
}
