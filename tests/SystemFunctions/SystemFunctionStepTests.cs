/*
 * Covers how system function steps move on and how EconFunctionExecutor behaves when device access
 * fails. Step navigation follows each step's NextStep guids, and StepTriggered reports which
 * button fired. Button 2 of Adjust type writes its adjust parameters. Failures inside async void
 * handlers reach the current SynchronizationContext, so a CatchingContext is installed around
 * those calls to catch the exception and restore the previous context afterwards. FailingReads
 * serves as device access whose reads fail on demand, which lets the tests check that step changes
 * and polling still work afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.SystemFunctions;
using jalvetia.ex1.logicalMaster.csrf;
using jalvetia.systemfunctions;
using NUnit.Framework;

namespace DORRIFEN.Tests.SystemFunctions
{
    [TestFixture]
    public class SystemFunctionStepTests
    {
        [Test]
        public void ButtonsMoveToTheirNextStepAndAnEmptyNextStepEndsTheFunction()
        {
            var function = new SystemFunction { Guid = 1 };
            function.Steps.Add(new SystemFunctionStep { Guid = 10, NextStep1GuidRef = 20, NextStep2GuidRef = 0 });
            function.Steps.Add(new SystemFunctionStep { Guid = 20, NextStep1GuidRef = 10, NextStep2GuidRef = 0 });
            function.InitializeFirstTime(null, null, null);
            int lastState = -1;
            function.StepTriggered += (executed, old, state) => lastState = state;

            // Starts at step 10. Button 1 follows NextStep1GuidRef to step 20, and StepTriggered
            // reports state 1 for button 1.
            function.ChangeStep(10, 0);
            function.CurrentStep.TriggerStep1();
            Assert.AreEqual(20u, function.CurrentStep.Guid);
            Assert.AreEqual(1, lastState);

            // Step 20 has NextStep2GuidRef 0, so button 2 ends the function: CurrentStep becomes
            // null and the reported state is 2.
            function.CurrentStep.TriggerStep2();
            Assert.IsNull(function.CurrentStep);
            Assert.AreEqual(2, lastState);
        }

        /// <summary>
        /// A step whose button 2 is of Adjust type and adjusts the one given parameter; both button
        /// 2 tests use it.
        /// </summary>
        private static SystemFunctionStep AdjustOnButtonTwo(BaseParameter parameter)
        {
            var step = new SystemFunctionStep { Button2Type = (uint)SelectorTypes.Adjust };
            step.ParameterAdjustRefList.Add(parameter);
            return step;
        }

        [Test]
        public void ButtonTwoOfAdjustTypeWritesTheAdjustParameters()
        {
            var speed = new Int32Parameter { Int32ParamTypeRef = new Int32ParameterType { AbsoluteMaximum = 10 }, ActualValue = 5 };
            var executor = new EconFunctionExecutor { CurrentStep = AdjustOnButtonTwo(speed) };

            executor.TriggerStep2();

            // The value 5 lies within the maximum of 10 and ends up pending as the value to write.
            Assert.AreEqual(5, ((BaseParameter)speed).PendingWriteValue);
        }

        /// <summary>
        /// Runs what an async void method posts (its exception) at once, and keeps the exception.
        /// </summary>
        private class CatchingContext : SynchronizationContext
        {
            public Exception Thrown;

            /// <summary>
            /// Runs the posted callback right away on the posting thread instead of queueing it.
            /// The exception from the async void method is therefore recorded before TriggerStep2
            /// returns, and the test can check it immediately.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Thrown = e;
                }
            }
        }

        [Test]
        public void ButtonTwoIsTakenAgainAfterAFailedWrite()
        {
            var executor = new EconFunctionExecutor { CurrentStep = AdjustOnButtonTwo(new Int32Parameter()) };
            // The previous context is restored in finally, so later code on this thread does not
            // keep running callbacks synchronously.
            var previous = SynchronizationContext.Current;
            var context = new CatchingContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                // The parameter has no type, so its range check throws.
                executor.TriggerStep2();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            Assert.IsNotNull(context.Thrown);

            executor.CurrentStep = new SystemFunctionStep();
            // Running the call on another thread with a 2 second limit turns a button left blocked
            // by the failed write into a test failure rather than a hang.
            Assert.IsTrue(Task.Run(() => executor.TriggerStep2()).Wait(2000));
        }

        /// <summary>
        /// Device access whose reads fail while Failing is set.
        /// </summary>
        private class FailingReads : ISystemAccess
        {
            public bool Failing = true;

            /// <summary>
            /// Returns a faulted task, so awaiting code sees a TimeoutException while Failing is
            /// set.
            /// </summary>
            public Task ReadGobexValue(BaseParameter parameter) => Failing ? Task.FromException(new TimeoutException()) : Task.CompletedTask;
            public Task WriteGobexAsync(BaseParameter theParam) => Task.CompletedTask;
            public Task GetMonitorValues(List<BaseMonitorValue> monitorParameter) => Task.CompletedTask;
            public Task ActivateMonitor(bool activate, uint monitorValueDeviceId, uint monitorValueGuid) => Task.CompletedTask;
            public Task TriggerSystemState(uint accessMode) => Task.CompletedTask;
            public void Dispose() { }
        }

        [Test]
        public void StepChangesAndPollingGoOnAfterAFailedRead()
        {
            var access = new FailingReads();
            var executor = new EconFunctionExecutor();
            executor.SetCommInterface(access);
            var step = new SystemFunctionStep { Guid = 10, NextStep1GuidRef = 20 };
            step.ParameterValueRefList.Add(new Int32Parameter());

            // The failed read propagates out of the step change to its caller.
            Assert.ThrowsAsync<TimeoutException>(() => executor.TriggerStepChange(step, null, 1));
            access.Failing = false;
            Assert.IsTrue(Task.Run(() => executor.TriggerStepChange(step, null, 1)).Wait(2000));

            // A polling tick (the timer's first one is 400 ms away) whose read fails.
            var previous = SynchronizationContext.Current;
            var context = new CatchingContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                access.Failing = true;
                // Calls the polling callback directly, with null as its timer state, while reads
                // fail. The null Thrown assertion afterwards shows the failure is kept inside the
                // tick.
                typeof(EconFunctionExecutor).GetMethod("CheckParamsAndMonitors", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(executor, new object[] { null });
                access.Failing = false;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            Assert.IsNull(context.Thrown);
            Assert.IsTrue(Task.Run(() => executor.TriggerStepChange(step, null, 1)).Wait(2000));
            executor.Dispose();
        }
    }
}
