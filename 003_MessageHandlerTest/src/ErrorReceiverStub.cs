using System;
using System.Collections.Generic;
using MessageHandler.Interface;
using NUnit.Framework;

namespace MessageHandler.Test {
	public class ErrorReceiverStub : IReceiveMessage
	{
		
		public List<MessageProvider> Messages
		{
			get {
				return mMessages;	
			}
		}
		

		/// <summary>
		/// New Message Available
		/// </summary>
		/// <param name="aMessageProvider">Message to be handled</param>
		public void GetMessage(MessageProvider aMessageProvider)
		{
			// Both receiving methods append to the same list, so a message arriving through both
			// counts twice.
			Messages.Add(aMessageProvider);
		}
		
		
		/// <summary>
		/// Message received by Core runtime
		/// </summary>
		/// <param name="aMeldung">Message from CoreClass</param>
		public void Received(MessageProvider aMeldung)
		{
			Messages.Add (aMeldung);
		}
		
		public void NoMessagesAvailable()
		{
			// Fails if any message was delivered at all.
			Assert.AreEqual(0, mMessages.Count, "Keine eine Meldung erwartet");
		}
		
		public void ErrorMessageAvailable(MessageProvider aMeldungen)
		{
			// Requires exactly one stored message and that it is the same one that was sent.
			Assert.AreEqual(1, mMessages.Count, "Genau eine Meldung erwartet");
			Assert.AreEqual(aMeldungen, mMessages[0]);	
		}

		private readonly List<MessageProvider> mMessages = new List<MessageProvider>();
		
	}
}
