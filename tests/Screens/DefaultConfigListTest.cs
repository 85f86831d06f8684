using System;
using System.Linq;
using System.Text;
using DORRIFEN.Models.SystemConfigurations;
using DORRIFEN.Tests.Comm;
using DORRIFEN.ViewModels.SystemConfigurations;
using NUnit.Framework;

namespace DORRIFEN.Tests.Screens
{
    /// <summary>
    /// The list of stored system configurations that the system configurations screen keeps on the chair
    /// (DefaultConfigHandler through GobexHandler on the simulated X1 node). Moving the XPA files themselves
    /// shows a WPF progress window, so only the list is taken here.
    /// </summary>
    [TestFixture]
    public class DefaultConfigListTest
    {
        [Test]
        public void AChairWithoutAListGetsOneAndASavedEntryIsLoadedBack()
        {
            using var sim = new SimCanGobex();
            sim.Node.Gobex.SetValue(0x81E20017, Encoding.UTF8.GetBytes("/DEFSETS/XPALIST.XPB\0"));
            sim.Node.Gobex.SetValue(0x81E20018, Encoding.UTF8.GetBytes("/FACTORY/FACTDEF.XPA\0"));
            sim.Node.Files.AddFile("/FACTORY/FACTDEF.XPA", new byte[] { 1 });
            var handler = new DefaultConfigHandler();
            handler.Init(true).Wait();

            var fresh = handler.LoadFileListAsync().Result;
            var saved = new DefaultConfigData { FileName = "DEF_0.XPA", FileNameDisp = "Workshop", Comment = "low speed", UserId = 7, DateTime = new DateTime(2026, 12, 1, 9, 30, 0) };
            handler.WriteFileListAsync(fresh.Append(saved).ToArray()).Wait();
            var reloaded = new DefaultConfigHandler();
            reloaded.Init(true).Wait();
            var list = reloaded.LoadFileListAsync().Result;

            Assert.AreEqual(1, fresh.Count);
            Assert.IsInstanceOf<FactoryConfigData>(list[0]);
            Assert.IsTrue(list[0].BtnLoadVisible);
            Assert.AreEqual(2, list.Count);
            Assert.AreEqual(("DEF_0.XPA", "Workshop", "low speed", 7, saved.DateTime, "/DEFSETS"),
                (list[1].FileName, list[1].FileNameDisp, list[1].Comment, list[1].UserId, list[1].DateTime, list[1].Path));
            Assert.AreEqual(10u, reloaded.MaxNumFiles);
        }

        [Test]
        public void AListThatCannotBeWrittenIsReported()
        {
            using var sim = new SimCanGobex();
            // The list's folder lies in a folder the chair does not have, so it cannot be made.
            sim.Node.Gobex.SetValue(0x81E20017, Encoding.UTF8.GetBytes("/EXTDATA/DEFSETS/XPALIST.XPB\0"));
            var handler = new DefaultConfigHandler();
            handler.Init(false).Wait();

            Assert.IsFalse(handler.WriteFileListAsync(new DefaultConfigData[0]).Result);
        }
    }
}
