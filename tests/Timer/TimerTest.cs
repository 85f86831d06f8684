/*
 * Checks the portable timer's one-shot, periodic, Change, Cancel and Dispose behaviour by counting
 * callbacks with Interlocked across sleeps. After a stop, each test waits briefly before sampling
 * the count, which lets a callback already running finish. It then waits longer and requires the
 * count to stay the same.
 */
using System.Threading;
using NUnit.Framework;
using PortableTimer = galvitix.SimpleTimerPortable.Timer;

namespace DORRIFEN.Tests.Timer
{
    [TestFixture]
    public class TimerTest
    {
        [Test]
        public void PeriodZeroCallsBackOnce()
        {
            int calls = 0;
            object seenState = null;
            // A due time of 10 ms and a period of 0 give exactly one call within 300 ms, and the
            // state argument reaches the callback unchanged.
            using (new PortableTimer((sender, state) => { seenState = state; Interlocked.Increment(ref calls); }, "state", 10, 0))
            {
                Thread.Sleep(300);
            }
            Assert.AreEqual(1, calls);
            Assert.AreEqual("state", seenState);
        }

        [Test]
        public void PeriodCallsBackRepeatedlyUntilCancel()
        {
            int calls = 0;
            var timer = new PortableTimer((sender, state) => Interlocked.Increment(ref calls), null, 0, 20);
            Thread.Sleep(300);
            timer.Cancel();
            Thread.Sleep(60);
            int afterCancel = calls;
            Thread.Sleep(200);
            // A 20 ms period over 300 ms would give about 15 calls; at least 3 are required, to
            // allow for scheduling delays.
            Assert.GreaterOrEqual(afterCancel, 3);
            Assert.AreEqual(afterCancel, calls);
            timer.Dispose();
        }

        [Test]
        public void ChangeReschedulesTheCallbackGivenAtConstruction()
        {
            int calls = 0;
            // An infinite due time schedules nothing; only the Change(0, 0) call fires the
            // callback given at construction, once.
            using (var timer = new PortableTimer((sender, state) => Interlocked.Increment(ref calls), null, Timeout.Infinite, 0))
            {
                timer.Change(0, 0);
                Thread.Sleep(300);
            }
            Assert.AreEqual(1, calls);
        }

        [Test]
        public void ChangeEndsTheLoopStartedBefore()
        {
            int calls = 0;
            using (var timer = new PortableTimer((sender, state) => Interlocked.Increment(ref calls)))
            {
                timer.Change(0, 20);
                Thread.Sleep(100);
                // Moving the due time to 5000 ms stops the 20 ms loop already running, so no
                // further call arrives within the next 260 ms.
                timer.Change(5000, 20);
                Thread.Sleep(60);
                int afterChange = calls;
                Thread.Sleep(200);
                Assert.Greater(afterChange, 0);
                Assert.AreEqual(afterChange, calls);
            }
        }

        [Test]
        public void NoCallbackAfterDispose()
        {
            int calls = 0;
            var timer = new PortableTimer((sender, state) => Interlocked.Increment(ref calls));
            timer.Change(0, 20);
            Thread.Sleep(200);
            timer.Dispose();
            Thread.Sleep(60);
            int afterDispose = calls;
            Thread.Sleep(200);
            Assert.Greater(afterDispose, 0);
            Assert.AreEqual(afterDispose, calls);

            // Disposing before the 100 ms due time passes means the callback never runs.
            var pending = new PortableTimer((sender, state) => Interlocked.Increment(ref calls), null, 100, 0);
            pending.Dispose();
            Thread.Sleep(250);
            Assert.AreEqual(afterDispose, calls);
        }
    }
}
