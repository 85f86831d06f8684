/*
 * Brings exception-expecting tests back to NUnit 3. The attribute's Wrap puts a command around the
 * test method's command. That command runs the test, catches whatever it throws and sets the test
 * result from the exception's type alone.
 */
using System;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Commands;

namespace NUnit.Framework
{
    /// <summary>
    /// NUnit 2's ExpectedException, which NUnit 3 dropped: the test passes only when it throws
    /// an exception of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExpectedExceptionAttribute : NUnitAttribute, IWrapTestMethod
    {
        private readonly Type expectedType_;

        public ExpectedExceptionAttribute(Type expectedType)
        {
            expectedType_ = expectedType;
        }

        /// <summary>
        /// Called with the command that runs the test method; the expected type is handed on to the
        /// wrapping command.
        /// </summary>
        public TestCommand Wrap(TestCommand command)
        {
            return new ExpectedExceptionCommand(command, expectedType_);
        }

        private class ExpectedExceptionCommand : DelegatingTestCommand
        {
            private readonly Type expectedType_;

            public ExpectedExceptionCommand(TestCommand innerCommand, Type expectedType) : base(innerCommand)
            {
                expectedType_ = expectedType;
            }

            public override TestResult Execute(TestExecutionContext context)
            {
                Type caughtType = null;
                try
                {
                    innerCommand.Execute(context);
                }
                catch (Exception ex)
                {
                    // The test's own exception is compared, not NUnit's wrapper around it.
                    if (ex is NUnitException)
                        ex = ex.InnerException;
                    caughtType = ex.GetType();
                }
                // Types must match exactly: with ArgumentException expected, a thrown
                // ArgumentNullException fails with "Expected ArgumentException but got
                // ArgumentNullException". The result set here replaces whatever the inner command
                // reported.
                if (caughtType == expectedType_)
                    context.CurrentResult.SetResult(ResultState.Success);
                else if (caughtType != null)
                    context.CurrentResult.SetResult(ResultState.Failure,
                        $"Expected {expectedType_.Name} but got {caughtType.Name}");
                else
                    context.CurrentResult.SetResult(ResultState.Failure,
                        $"Expected {expectedType_.Name} but no exception was thrown");
                return context.CurrentResult;
            }
        }
    }
}
