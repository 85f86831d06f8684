using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DORRIFEN.Utilities.SingleInstance;
using NUnit.Framework;

namespace DORRIFEN.Tests.App
{
    [TestFixture]
    public class SingleInstanceTest
    {
        private class ReceivingApp : ISingleInstanceApp
        {
            public TaskCompletionSource<IList<string>> Received { get; } = new TaskCompletionSource<IList<string>>();

            public Task<bool> SignalExternalCommandLineArgs(IList<string> args)
            {
                Received.TrySetResult(args);
                return Task.FromResult(true);
            }
        }

        [Test]
        public void ALaterStartHandsItsCommandLineToTheFirstAndEnds()
        {
            var name = "DORRIFEN.Test." + Guid.NewGuid().ToString("N");
            var first = new ReceivingApp();
            try
            {
                Assert.IsTrue(SingleInstance.InitializeAsFirstInstance(first, name, new[] { "DORRIFEN.exe" }));

                Assert.IsFalse(SingleInstance.InitializeAsFirstInstance(new ReceivingApp(), name, new[] { "DORRIFEN.exe", "/data/seat.xpa" }));

                Assert.IsTrue(first.Received.Task.Wait(TimeSpan.FromSeconds(10)));
                CollectionAssert.AreEqual(new[] { "DORRIFEN.exe", "/data/seat.xpa" }, first.Received.Task.Result);
            }
            finally
            {
                SingleInstance.Cleanup();
            }
        }
    }
}
