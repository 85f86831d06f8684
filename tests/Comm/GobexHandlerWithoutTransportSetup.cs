using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DORRIFEN.Tests.Comm
{
    /// <summary>
    /// ParameterPathTesting.GobexBulkRead_IntegerTest (a first-commit MSTest) takes GobexHandler.GetInstance((ICanAccess)null):
    /// a handler with no transport. Its constructor asks the WPF App for services, so here that handler is made without it.
    /// </summary>
    [TestClass]
    public class GobexHandlerWithoutTransportSetup
    {
        [AssemblyInitialize]
        public static void HandlerWithoutTransport(TestContext context)
        {
            GobexHandlerInstance.Install();
        }

        [AssemblyCleanup]
        public static void NoHandler()
        {
            GobexHandlerInstance.Uninstall();
        }
    }
}
