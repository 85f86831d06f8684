/*
 * Declares product tags and the callback types for update progress (data size, progress, file
 * name), completion and messages.
 */
using System;

namespace Core.Logic.WebUpdater
{
	public enum ProductTag
	{
		Undefined = 0,
		DorriFen = 1,
		EconI = 2,
		SeatPresets = 3,
		FwPackage = 4
	}

	public delegate void UpdateProgressEvent(Int64 aDataSize, Int64 aProgress, String aFile);
	public delegate void UpdateCompletedEvent(Boolean aSuccess);
	public delegate void WebUpdateMessageEvent(String aMessage, Boolean aSuccess);
}
