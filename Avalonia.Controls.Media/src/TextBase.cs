using System;
using System.ComponentModel;

/// <summary>
/// An exception that occurs when a Avalonia licensing issue occurs.
/// </summary>
internal class TextBase : Exception
{
	/// <summary>
	/// Constructs the license exception.
	/// </summary>
	/// <param name="message">The error message that explains the reason for the exception</param>
	public TextBase([Localizable(true)] string message) : base(message)
	{

	}

	/// <summary>
	/// Constructs the license exception.
	/// </summary>
	/// <param name="message">The error message that explains the reason for the exception</param>
	/// <param name="innerException">The inner exception associated with this exception, if any</param>
	public TextBase([Localizable(true)] string message, Exception innerException) : base(message, innerException)
	{

	}
}
