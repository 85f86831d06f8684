/*
 * Shared NUnit base fixture. Before each test it makes sure the TestResult folder exists, then
 * wires a fresh MessageDistributer into MessageProviderBase and subscribes a receiver for errors
 * and warnings. The path helpers find their folders from the source file name recorded in debug
 * symbols.
 */
using System.IO;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Drarodex.Output;
using MessageHandler;
using MessageHandler.Interface;
using NUnit.Framework;

namespace DORRIFEN.Test
{
    [TestFixture]
    public class TestBase
    {

        MessageDistributer GlobalMessageDistributer_;

        [SetUp]
        protected void Setup()
        {
            if (!Directory.Exists(GetTestResultPath()))
            {
                Directory.CreateDirectory(GetTestResultPath());
            }
            // Message handling must be set up first, because CreateMessageDialogSink subscribes on
            // the distributer created here.
            InitializeMessagehandling();
            CreateMessageDialogSink();
        }

        void CreateMessageDialogSink()
        {
            GlobalMessageDistributer_.AddSubscription(new TestMessage(), new MessageTypeFilter(MessageType.Error, MessageType.Warning));
        }

        protected void InitializeMessagehandling()
        {
            GlobalMessageDistributer_ = new MessageDistributer();
            MessageProviderBase.RegisterMessageReceiver(GlobalMessageDistributer_);
        }

        protected static string GetTestPath()
        {
            // StackFrame(true) here describes the frame of this method, so the result is the
            // folder of this base file and not the folder of a derived test's file.
            return
                Path.Combine(Path.GetDirectoryName(new System.Diagnostics.StackFrame(true).GetFileName()));
        }
        protected static string GetTestResultPath()
        {
            return
                Path.Combine(GetTestPath(), "TestResult");
        }
        protected static string GetTestEnvironmentPath()
        {
            return
                Path.GetDirectoryName(new System.Diagnostics.StackFrame(true).GetFileName());
        }

    }

    /// <summary>
    /// The receiver's body is empty, so the errors and warnings it gets are accepted and dropped.
    /// </summary>
    public class TestMessage : IReceiveMessage
    {
        public void GetMessage(MessageProvider messageProvider)
        {
            
        }
    }
}
