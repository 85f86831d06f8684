using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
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
                Assert.IsTrue(sim.Node.Files.DirectoryExists("IR/screens"));

                var read = access.ReadFromDevice().Result;
                Assert.IsTrue(read.Item2);
                Assert.IsTrue(X1Project.Equals(entries, read.Item1));
            }
            finally
            {
                handler.Dispose();
            }
        }
    }
}
