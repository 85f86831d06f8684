using System;
using System.Collections.Generic;
using Core.Logic.XPAHandler;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.ParameterCloning
{
    [TestFixture]
    public class CloningHelperTests
    {
        private static Float32Parameter Float(float value, float step)
        {
            return new Float32Parameter
            {
                Float32ParamTypeRef = new Float32ParameterType { AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = step },
                Guid = 1,
                ActualValue = value
            };
        }

        [Test]
        public void AFloatSnappedToTheTargetsStepIsWrittenAsSnapped()
        {
            var source = new List<BaseParameter> { Float(45.9f, 0.1f) };
            var target = new List<BaseParameter> { Float(10f, 0.5f) };

            var cloned = CloningHelper.PrepareCloningList(new List<uint> { 1 }, source, target);

            Assert.AreEqual(46f, ((Float32Parameter)cloned[0]).ActualValue);
            // The bulk write sends the pending write value.
            Assert.AreEqual(BitConverter.ToUInt32(BitConverter.GetBytes(46f), 0), cloned[0].PendingWriteValueAsUInt());
        }
    }
}
