/*
 * Keeps one static receiver for the whole program: RegisterMessageReceiver replaces any earlier
 * one, and SendMessage hands messages to it, throwing NotSupportedException until one is
 * registered.
 */
using System;
using MessageHandler.Interface;

namespace MessageHandler
{
    /// <summary>
    /// Holds the one receiver to which every message of the program is sent.
    /// </summary>
    public class MessageProviderBase
    {
        private static IReceiveMessage messageReceiver_;

        public static void RegisterMessageReceiver(IReceiveMessage receiver)
        {
            messageReceiver_ = receiver;
        }

        public static bool IsReceiverRegistered => messageReceiver_ != null;

        public static void SendMessage(MessageProvider messageProvider)
        {
            // Read once into a local so the null check and the call use the same receiver.
            IReceiveMessage receiver = messageReceiver_;
            if (receiver == null)
            {
                throw new NotSupportedException("No message receiver registered");
            }
            receiver.GetMessage(messageProvider);
        }
    }
}
