/*
 * Checks the single-instance handshake. The first InitializeAsFirstInstance call under a fresh
 * name claims that name and returns true. A second call under the same name returns false and
 * passes its arguments to the first app's SignalExternalCommandLineArgs. ReceivingApp keeps those
 * arguments in a TaskCompletionSource, so the test can wait for them even when they arrive on
 * another thread. Cleanup in finally releases the name whether or not the asserts pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
                // TrySetResult keeps only the first delivery, and a repeated signal does not
                // throw.
                Received.TrySetResult(args);
                return Task.FromResult(true);
            }
        }

        [Test]
        public void ALaterStartHandsItsCommandLineToTheFirstAndEnds()
        {
            // A new GUID in the name stops this run from finding an instance left by another run.
            var name = "DORRIFEN.Test." + Guid.NewGuid().ToString("N");
            var first = new ReceivingApp();
            // A file given relative to the later start's folder reaches the first as a full path.
            var file = name + ".xpa";
            File.WriteAllText(file, string.Empty);
            try
            {
                Assert.IsTrue(SingleInstance.InitializeAsFirstInstance(first, name, new[] { "DORRIFEN.exe" }));

                Assert.IsFalse(SingleInstance.InitializeAsFirstInstance(new ReceivingApp(), name, new[] { "DORRIFEN.exe", file }));

                // The arguments can arrive after the second call returns, so the test waits up to
                // ten seconds instead of reading the result at once.
                Assert.IsTrue(first.Received.Task.Wait(TimeSpan.FromSeconds(10)));
                CollectionAssert.AreEqual(new[] { "DORRIFEN.exe", Path.GetFullPath(file) }, first.Received.Task.Result);
            }
            finally
            {
                SingleInstance.Cleanup();
                File.Delete(file);
            }
        }
    }
}
