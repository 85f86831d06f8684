/*
 * Receiver collects every message it is given. EconEnvironment.EconMessage writes to the log file
 * when no receiver is registered, and otherwise forwards the message to the registered receiver.
 * Registration is static, so both SetUp and TearDown paths clear it with null.
 */
using System.Collections.Generic;
using System.IO;
using Jalvetia.Econ.Core.Utilities.Logging;
using MessageHandler;
using MessageHandler.Interface;
using NUnit.Framework;

namespace DORRIFEN.Tests.Infra
{
    [TestFixture]
    public class EconEnvironmentTest
    {
        private class Receiver : IReceiveMessage
        {
            public readonly List<MessageProvider> Messages = new List<MessageProvider>();

            public void GetMessage(MessageProvider messageProvider)
            {
                Messages.Add(messageProvider);
            }
        }

        [TearDown]
        public void TearDown()
        {
            MessageProviderBase.RegisterMessageReceiver(null);
        }

        [Test]
        public void EconMessageIsLoggedBeforeAReceiverIsRegistered()
        {
            MessageProviderBase.RegisterMessageReceiver(null);

            // The log line is matched as the type name, a space, then the message text.
            EconEnvironment.EconMessage(MessageType.ERROR, "no receiver yet 4711");

            StringAssert.Contains("ERROR no receiver yet 4711", File.ReadAllText(EconLogger.Log.FilePath));
        }

        [Test]
        public void EconMessageReachesTheRegisteredReceiver()
        {
            var receiver = new Receiver();
            MessageProviderBase.RegisterMessageReceiver(receiver);

            EconEnvironment.EconMessage(MessageType.Warning, "to the receiver");

            // Exactly one message arrives, with its type and text unchanged.
            Assert.AreEqual(1, receiver.Messages.Count);
            Assert.AreEqual(MessageType.Warning, receiver.Messages[0].Type);
            Assert.AreEqual("to the receiver", receiver.Messages[0].Text);
        }
    }
}
