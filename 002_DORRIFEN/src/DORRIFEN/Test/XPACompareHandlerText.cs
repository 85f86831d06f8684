/*
 * Compares Master.xpa with Compared.xpa through XPACompareHandler at access level UNKNOWN. No
 * assertion follows, so the test passes whenever the comparison does not throw.
 */
using System.IO;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Drarodex.Output;
using NUnit.Framework;

namespace DORRIFEN.Test
{
    public class XPACompareHandlerText : TestBase
    {
        [Test]
        public void CompareXPATest()
        {
            var leftSide = Path.Combine(GetTestResultPath(), "Master.xpa");
            var rightSide = Path.Combine(GetTestResultPath(),"Compared.xpa");

            XPACompareHandler compareHandler = new XPACompareHandler(EAccessLevel.UNKNOWN);
            compareHandler.CompareParameterData(leftSide, rightSide);
            

        }

        /// <summary>
        /// Hides the base helper and returns the folder of this source file without the TestResult
        /// subfolder, so both files are read from that folder.
        /// </summary>
        static string GetTestResultPath()
        {
            return
                Path.Combine(Path.GetDirectoryName(new System.Diagnostics.StackFrame(true).GetFileName()));
        }
    }
}
