/*
 * NUnit tests that pass a MessageProvider to a MessageDistributer and check what an
 * ErrorReceiverStub subscriber collected. Each test builds its own distributer and stub, so only
 * the static receiver registration on MessageProviderBase is shared across tests, which is why
 * TearDown resets it.
 */
using System;
using MessageHandler;
using NUnit.Framework;

namespace MessageHandler.Test {
	[TestFixture ()]
	public class ErrorHandlerTest {
		

		[TearDown]
		public void TearDown()
		{
			// Passing null clears the static receiver so a registration cannot carry over into
			// later tests.
			MessageProviderBase.RegisterMessageReceiver(null);
		}
		
		[Test()]
		public void CheckErrorHandlerWithFilter ()
		{
			MessageTypeFilter messageFilter = new MessageTypeFilter(MessageType.Error);
			MessageDistributer errorDistributer = new MessageDistributer(messageFilter);
			
			ErrorReceiverStub receiver = new ErrorReceiverStub();
			errorDistributer.AddSubscription(receiver, messageFilter);
			MessageProvider errorMessage = new MessageProvider(MessageType.Error, "Demo Error");
			
			errorDistributer.GetMessage(errorMessage);
			receiver.ErrorMessageAvailable(errorMessage);
		}
		
		
		[Test()]
		public void CheckErrorHandlerWithoutFilter ()
		{
			MessageDistributer errorDistributer = new MessageDistributer();
			
			ErrorReceiverStub receiver = new ErrorReceiverStub();
			errorDistributer.AddSubscription(receiver);
			// With no filter on the distributer or the subscription, the message is expected to
			// reach the stub.
			MessageProvider errorMessage = new MessageProvider(MessageType.Error, "");
			
			errorDistributer.GetMessage(errorMessage);
			receiver.ErrorMessageAvailable(errorMessage);
		}
		
		[Test]
		public void CheckErrorHandlerWithWrongFilter ()
		{
			MessageTypeFilter messageFilter = new MessageTypeFilter(MessageType.Error);
			MessageDistributer errorDistributer = new MessageDistributer(messageFilter);
			
			ErrorReceiverStub receiver = new ErrorReceiverStub();
			errorDistributer.AddSubscription(receiver, messageFilter);
			// CodeError does not match the Error filter, so the stub is expected to stay empty.
			MessageProvider errorMessage = new MessageProvider(MessageType.CodeError, "Demo Error");
			
			errorDistributer.GetMessage(errorMessage);
			receiver.NoMessagesAvailable();
		}
			
		[Test()]
		[ExpectedException(typeof(NotSupportedException))]
		public void CheckNoReceiverRegistered ()
		{
			// With no receiver registered, SendMessage is expected to throw NotSupportedException.
			MessageProviderBase.SendMessage(new MessageProvider(MessageType.Info, ""));
		}
	}
}
