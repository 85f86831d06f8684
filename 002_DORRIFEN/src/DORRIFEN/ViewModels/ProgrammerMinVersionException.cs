namespace DORRIFEN.ViewModels
{
	using System;

	/// <summary>
	/// Exception to be thrown in case of a too low version of the programmer.
	/// </summary>
	internal class ProgrammerMinVersionException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProgrammerMinVersionException"/> class.
		/// </summary>
		public ProgrammerMinVersionException()
		{
		}
	}
}
