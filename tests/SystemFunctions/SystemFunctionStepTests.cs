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
            // A next-step reference of 0 means no next step, so button 2 ends the function and
            // CurrentStep becomes null.
            function.Steps.Add(new SystemFunctionStep { Guid = 10, NextStep1GuidRef = 20, NextStep2GuidRef = 0 });
            function.Steps.Add(new SystemFunctionStep { Guid = 20, NextStep1GuidRef = 10, NextStep2GuidRef = 0 });
            function.InitializeFirstTime(null, null, null);
            int lastState = -1;
            // The third argument tells which button triggered the step: 1 or 2.
            function.StepTriggered += (executed, old, state) => lastState = state;

            function.ChangeStep(10, 0);
            function.CurrentStep.TriggerStep1();
            Assert.AreEqual(20u, function.CurrentStep.Guid);
            Assert.AreEqual(1, lastState);

            function.CurrentStep.TriggerStep2();
            Assert.IsNull(function.CurrentStep);
            Assert.AreEqual(2, lastState);
        }
    }
}
