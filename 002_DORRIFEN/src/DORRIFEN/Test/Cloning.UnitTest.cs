/*
 * Unit tests for CloningHelper.PrepareCloningList, which takes each listed guid's value from the
 * read (source) list and fits it to the matching parameter in the special list, which acts as the
 * target. Each test method runs Arrange, Act and Assert four times, once each for float, 32-bit
 * integer, enum and string parameters, and reassigns the same local lists between rounds. The
 * first method checks a plain in-range copy and the pending write value. The second checks
 * adjustment to the target's limits, and the third shows that the source's own limits are not
 * applied. Results are read back by index and cast to the concrete parameter type.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using Core.Logic.XPAHandler;
using System;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Test {
    [TestClass]
    public partial class CloningTesting {
        #region Parameter
        /// <summary>
        /// Both lists carry the same guid and a type definition with limits 0 to 100. The read
        /// value 55 therefore lies inside the target range and should replace the target's 50
        /// unchanged. The same guid list is reused for all four type rounds.
        /// </summary>
        [TestMethod]
        public void SimpleSingleParamCloning() {
            //Arrange
            List<BaseParameter> result;

            // Target side: its type reference supplies the limits, and its current value 50 is
            // expected to be overwritten.
            var sourceSpecialParams = new List<BaseParameter>() {
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 100.0f, AbsoluteMinimum = 0, StepSize = 1.0f},
                    Guid = 123, ActualValue = 50f }
            };
            // Source side with the same guid; its value 55 is the one the result should carry.
            var sourceReadParams = new List<BaseParameter>() {
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 100.0f, AbsoluteMinimum = 0, StepSize = 1.0f},
                    Guid = 123, ActualValue = 55f }
            };
            // Only parameters whose guid is listed here are requested, so a single entry gives a
            // one-element result read at index zero.
            var guids = new List<uint>() { 123 };

            //Act
            result = CloningHelper.PrepareCloningList(guids, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.IsTrue((result[0] as Float32Parameter).ActualValue == 55);
            // For a float parameter, the pending write value is compared with the float's raw IEEE
            // 754 bit pattern read back as a 32-bit integer, not with its numeric value. So 55f
            // must match its bit pattern, which is not the integer 55.
            Assert.IsTrue(BitConverter.ToInt32(BitConverter.GetBytes((result[0] as Float32Parameter).ActualValue),0) == (result[0] as Float32Parameter).PendingWriteValue);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 123, ActualValue = 50 }
            };
            // Integer round, shaped like the float round, with the source value 55 inside the
            // shared range 0 to 100.
            sourceReadParams = new List<BaseParameter>() {
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 123, ActualValue = 55 }
            };

            //Act
            result = CloningHelper.PrepareCloningList(guids, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.IsTrue((result[0] as Int32Parameter).ActualValue == 55);
            // For integer parameters the pending write value must equal the actual value directly,
            // with no bit reinterpretation.
            Assert.IsTrue((result[0] as Int32Parameter).ActualValue == (result[0] as Int32Parameter).PendingWriteValue);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new EnumParameter() {EnumParamTypeRef = new EnumParameterType(){ EnumDispTypeRef = new EnumTypeDefinition(){ EnumeratorValues = new List<uint>() { 0, 50, 55, 100 } } },
                    Guid = 123, ActualValue = 50 }
            };
            // Enum round: 55 appears in both enumerator lists, so it is a valid target value and
            // passes through.
            sourceReadParams = new List<BaseParameter>() {
                new EnumParameter() {EnumParamTypeRef = new EnumParameterType(){ EnumDispTypeRef = new EnumTypeDefinition(){ EnumeratorValues = new List<uint>() { 0, 50, 55, 100 } } },
                    Guid = 123, ActualValue = 55 }
            };

            //Act
            result = CloningHelper.PrepareCloningList(guids, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.IsTrue((result[0] as EnumParameter).ActualValue == 55);
            // The enum pending write value matches the chosen enumerator value itself.
            Assert.IsTrue((result[0] as EnumParameter).ActualValue == (result[0] as EnumParameter).PendingWriteValue);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 100, MinLen = 1},
                    Guid = 123, ActualValue = "50"}
            };
            // String round: "55" has two characters, within the target length bounds 1 to 100, so
            // it is copied as is.
            sourceReadParams = new List<BaseParameter>() {
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 100, MinLen = 1},
                    Guid = 123, ActualValue = "55"}
            };

            //Act
            result = CloningHelper.PrepareCloningList(guids, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.IsTrue((result[0] as StringParameter).ActualValue == "55");
            // The string pending write value holds the same text as the actual value.
            Assert.IsTrue((result[0] as StringParameter).ActualValue == (result[0] as StringParameter).PendingWriteValue);
        }

        /// <summary>
        /// Target limits that exclude the source value force an adjustment. For floats and
        /// integers, guid 1 has target range 0 to 50 and guid 2 has 100 to 500. A source value of
        /// 55 becomes 50 (cut to the maximum) and 100 (raised to the minimum). The target's own
        /// prior values, 50 and 150, play no part in the outcome.
        /// </summary>
        [TestMethod]
        public void SimpleSingleParamCloning_OutOfTargetsRange() {
            //Arrange
            IEnumerable<BaseParameter> sourceSpecialParams = new List<BaseParameter>() {
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 50, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 1, ActualValue = 50 },
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 500, AbsoluteMinimum = 100, StepSize = 1},
                    Guid = 2, ActualValue = 150 }
            };
            // Both source entries read 55, inside their own range 0 to 100, so only the target
            // range decides the adjustment.
            IEnumerable<BaseParameter> sourceReadParams = new List<BaseParameter>() {
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 1, ActualValue = 55 },
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 2, ActualValue = 55 }
            };

            //Act
            var result = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.IsTrue((result[0] as Float32Parameter).ActualValue == 50);
            // Index one corresponds to guid 2: its value 55 is below the target minimum 100 and
            // lands on 100.
            Assert.IsTrue((result[1] as Float32Parameter).ActualValue == 100);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 50, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 1, ActualValue = 50 },
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 500, AbsoluteMinimum = 100, StepSize = 1},
                    Guid = 2, ActualValue = 150 }
            };
            // Integer round repeating the float scenario: 55 against target ranges 0 to 50 and 100
            // to 500.
            sourceReadParams = new List<BaseParameter>() {
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 1, ActualValue = 55 },
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 2, ActualValue = 55 }
            };

            //Act
            var result_i = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.AreEqual((result_i[0] as Int32Parameter).ActualValue,50);
            // The expected values mirror the float case: 50 from the maximum and 100 from the
            // minimum.
            Assert.AreEqual((result_i[1] as Int32Parameter).ActualValue,100);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new EnumParameter() {EnumParamTypeRef = new EnumParameterType(){ EnumDispTypeRef = new EnumTypeDefinition(){ EnumeratorValues = new List<uint>() { 0, 50, 100 } } },
                    Guid = 123, ActualValue = 50 }
            };
            // The source value 55 is a listed enumerator on the source side but is not in the
            // target list 0, 50, 100. The result becomes 0, not the target's current 50 and not
            // the nearer 50 or 100. Because the target's first enumerator is also 0, this test
            // cannot tell a first-entry fallback from a zero default.
            sourceReadParams = new List<BaseParameter>() {
                new EnumParameter() {EnumParamTypeRef = new EnumParameterType(){ EnumDispTypeRef = new EnumTypeDefinition(){ EnumeratorValues = new List<uint>() { 0, 50, 55, 100 } } },
                    Guid = 123, ActualValue = 55 }
            };

            //Act
            var result_e = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.AreEqual((result_e[0] as EnumParameter).ActualValue,0u);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 3, MinLen = 1},
                    Guid = 1, ActualValue = "50"},
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 10, MinLen = 3},
                    Guid = 2, ActualValue = "500"}
                    
            };
            // Guid 1 reads "55555555" (eight characters) against target MaxLen 3. Guid 2 reads
            // "22" (two characters) against target MinLen 3. The source bounds of 1 to 100 allow
            // both, so only the target bounds matter.
            sourceReadParams = new List<BaseParameter>() {
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 100, MinLen = 1},
                    Guid = 1, ActualValue = "55555555"},
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 100, MinLen = 1},
                    Guid = 2, ActualValue = "22"},
            };

            //Act
            var result_s = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.AreEqual((result_s[0] as StringParameter).ActualValue, "555");

            // Text that is too short is padded on the right with spaces up to the target minimum:
            // "22" plus one space gives length 3. Text that is too long was cut to its first three
            // characters, "555".
            Assert.AreEqual((result_s[1] as StringParameter).ActualValue, "22 ");
        }

        /// <summary>
        /// Source values break their own type's limits while staying inside the target's limits,
        /// and the result keeps them unchanged, which shows the source constraints are not applied.
        /// Guid 1 reads 100, above its source maximum 95; guid 2 reads 5, below its source minimum
        /// 10. Both lie within the target range 0 to 100.
        /// </summary>
        [TestMethod]
        public void SimpleSingleParamCloning_OutOfSourceRange() {
            //Arrange
            IEnumerable<BaseParameter> sourceSpecialParams = new List<BaseParameter>() {
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 1, ActualValue = 50 },
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 2, ActualValue = 50 }
            };
            // These source definitions are violated by their own read values: 100 exceeds 95 and 5
            // is below 10.
            IEnumerable<BaseParameter> sourceReadParams = new List<BaseParameter>() {
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 95, AbsoluteMinimum = 10, StepSize = 1},
                    Guid = 1, ActualValue = 100 },
                new Float32Parameter() {Float32ParamTypeRef = new Float32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 10, StepSize = 1},
                    Guid = 2, ActualValue = 5 }
            };

            //Act
            var result = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.IsTrue((result[0] as Float32Parameter).ActualValue == 100);
            // The expected results equal the raw source values, 100 and 5, not 95 and 10.
            Assert.IsTrue((result[1] as Float32Parameter).ActualValue == 5);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 1, ActualValue = 50 },
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1},
                    Guid = 2, ActualValue = 50 }
            };
            // Integer round with the same out-of-source numbers.
            sourceReadParams = new List<BaseParameter>() {
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 95, AbsoluteMinimum = 10, StepSize = 1},
                    Guid = 1, ActualValue = 100 },
                new Int32Parameter() {Int32ParamTypeRef = new Int32ParameterType(){ AbsoluteMaximum = 100, AbsoluteMinimum = 10, StepSize = 1},
                    Guid = 2, ActualValue = 5 }
            };

            //Act
            var result_i = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.AreEqual((result_i[0] as Int32Parameter).ActualValue,100);
            // As with floats, 100 and 5 pass through without clamping.
            Assert.AreEqual((result_i[1] as Int32Parameter).ActualValue,5);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new EnumParameter() {EnumParamTypeRef = new EnumParameterType(){ EnumDispTypeRef = new EnumTypeDefinition(){ EnumeratorValues = new List<uint>() { 0, 50, 55, 100 } } },
                    Guid = 123, ActualValue = 50 }
            };
            // 55 is missing from the source enumerator list 0, 50, 100 but present in the target
            // list, so it is kept.
            sourceReadParams = new List<BaseParameter>() {
                new EnumParameter() {EnumParamTypeRef = new EnumParameterType(){ EnumDispTypeRef = new EnumTypeDefinition(){ EnumeratorValues = new List<uint>() { 0, 50, 100 } } },
                    Guid = 123, ActualValue = 55 }
            };

            //Act
            var result_e = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.AreEqual((result_e[0] as EnumParameter).ActualValue,55u);

            //Arrange
            sourceSpecialParams = new List<BaseParameter>() {
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 10, MinLen = 1},
                    Guid = 1, ActualValue = " "},
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 10, MinLen = 1},
                    Guid = 2, ActualValue = "  "}

            };
            // Guid 1's text "123456" has six characters, over the source MaxLen 5 but within the
            // target's 10. Guid 2's text "12" is shorter than the source MinLen 3 but meets the
            // target MinLen 1.
            sourceReadParams = new List<BaseParameter>() {
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 5, MinLen = 1},
                    Guid = 1, ActualValue = "123456"},
                new StringParameter() {StringTypeRef = new StringParameterType(){ MaxLen = 5, MinLen = 3},
                    Guid = 2, ActualValue = "12"},
            };

            //Act
            var result_s = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, sourceReadParams, sourceSpecialParams);

            //Assert
            Assert.IsTrue((result_s[0] as StringParameter).ActualValue == "123456");
            // Neither value is cut or padded, since only the target length bounds 1 to 10 are
            // applied.
            Assert.IsTrue((result_s[1] as StringParameter).ActualValue == "12");
        }
        #endregion



    }
}
