/*
 * Tests of the parameter model's rules, each building small parameter objects by hand and checking
 * the model's result. Range checks clamp ActualValue to limits taken from referenced parameters,
 * and step sizing snaps values to a grid set by StepSize. Copy constructors keep the shared type
 * objects, and editing a copied block array leaves the source's parameters unchanged.
 */
using Jalvetia.econ.Core.Utilities;
using Jalvetia.Econ.Core.DataModel;
using NUnit.Framework;

namespace DORRIFEN.Tests.DataModel
{
    [TestFixture]
    public class ParameterRuleTests
    {
        [Test]
        public void FloatRangeCheckClampsToTheLimitOfAReference()
        {
            var limit = new Float32Parameter { Float32ParamTypeRef = new Float32ParameterType { AbsoluteMaximum = 100 }, ActualValue = 60 };
            // The referenced limit's ActualValue of 60 is tighter than the type's maximum of 100,
            // so 80 is clamped to 60 rather than to 100. CheckRange still returns true after
            // clamping.
            var speed = new Float32Parameter { Float32ParamTypeRef = new Float32ParameterType { AbsoluteMinimum = 0, AbsoluteMaximum = 100 }, MaxParRefReal_1 = limit, ActualValue = 80 };

            Assert.IsTrue(speed.CheckRange());
            Assert.AreEqual(60f, speed.ActualValue);
        }

        [Test]
        public void IntRangeCheckUsesMinAndMaxReferences()
        {
            var type = new Int32ParameterType { AbsoluteMinimum = 0, AbsoluteMaximum = 1000 };
            var upper = new Int32Parameter { Int32ParamTypeRef = type, ActualValue = 250 };
            var lower = new Int32Parameter { Int32ParamTypeRef = type, ActualValue = 20 };
            // Both references share the same type with range 0 to 1000. Their values, 20 and 250,
            // become the effective bounds, so 5 rises to 20 and 300 falls to 250.
            var value = new Int32Parameter { Int32ParamTypeRef = type, MaxParRefReal_1 = upper, MinParRefReal_1 = lower, ActualValue = 5 };

            Assert.IsTrue(value.CheckRange());
            Assert.AreEqual(20, value.ActualValue);
            value.ActualValue = 300;
            value.CheckRange();
            Assert.AreEqual(250, value.ActualValue);
        }

        [Test]
        public void FloatStepSizingSnapsToTheGrid()
        {
            var param = new Float32Parameter { Float32ParamTypeRef = new Float32ParameterType { AbsoluteMinimum = 1, AbsoluteMaximum = 10, StepSize = 0.5f, Float32Kind = Float32Kind.OneDecimal } };

            // With minimum 1 and step 0.5 the grid is 1, 1.5, …, 3.5, 4, so 3.6 snaps down to 3.5
            // and is not itself step-sized.
            Assert.AreEqual(3.5f, param.GetStepSizedValue(3.6f));
            param.ActualValue = 3.6f;
            Assert.IsFalse(param.StepSized());
        }

        [Test]
        public void IntStepSizingSnapsFromTheMinimum()
        {
            var param = new Int32Parameter { Int32ParamTypeRef = new Int32ParameterType { AbsoluteMinimum = 2, AbsoluteMaximum = 100, StepSize = 5 } };

            // The grid starts at the minimum of 2 rather than at 0: 2, 7, 12, 17. So 13 snaps down
            // to 12, and 17 already lies on the grid.
            Assert.AreEqual(12, param.GetStepSizedValue(13));
            param.ActualValue = 17;
            Assert.IsTrue(param.StepSized());
        }

        [Test]
        public void CopiedBlocksKeepTheirBlockTypes()
        {
            var blockType = new FunctionalBlockType { Guid = 0x10 };
            var block = new FunctionalBlock { Guid = 1, FbtRef = blockType, ParamsByGuid = new System.Collections.Generic.Dictionary<uint, BaseParameter>() };
            var array = new FunctionalBlockArray { Guid = 2, BaseFbtRef = blockType, FnBlocksByGuid = new System.Collections.Generic.Dictionary<uint, FunctionalBlock>() };

            // The copies are checked with AreSame, so they must hold the same block type instance,
            // not a duplicate of it.
            Assert.AreSame(blockType, new FunctionalBlock(block).FbtRef);
            Assert.AreSame(blockType, new FunctionalBlockArray(array).BaseFbtRef);
            Assert.AreEqual(5u, new BinParameterType(new BinParameterType { Unit = 5 }).Unit);
        }

        [Test]
        public void EditingACopiedArrayLeavesTheSourceArray()
        {
            var voltage = new Int32Parameter { Guid = 0x51, Int32ParamTypeRef = new Int32ParameterType { AbsoluteMaximum = 30 }, ActualValue = 24 };
            var block = new FunctionalBlock { Guid = 1, ParamsByGuid = new System.Collections.Generic.Dictionary<uint, BaseParameter> { { 0x51, voltage } } };
            var array = new FunctionalBlockArray { Guid = 2, FnBlocksByGuid = new System.Collections.Generic.Dictionary<uint, FunctionalBlock> { { 1, block } } };

            // Setting the copy's voltage to 12 must not reach the source parameter, which keeps
            // 24.
            var copy = new FunctionalBlockArray(array);
            ((Int32Parameter)copy.FnBlocksByGuid[1].ParamsByGuid[0x51]).ActualValue = 12;

            Assert.AreEqual(24, voltage.ActualValue);
        }
    }
}
