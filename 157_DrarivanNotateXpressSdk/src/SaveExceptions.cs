using System;

namespace Drarivan.NotateXpressSdk;

/// <summary>
/// An exception that occurs when attempting to save to a single layer file.
/// </summary>
/// <remarks>
/// The SDK throws this exception when saving to a single layer file and there is more
/// than one layer or there is a malformed layer. This exception is serializable.
/// </remarks>
/// <ncmember>Syntax   [Visual Basic] Public Class SaveFileOneLayerException : Inherits NotateXpressException</ncmember>
/// <ncmember>Syntax   [C#] public class SaveFileOneLayerException : NotateXpressException</ncmember>
/// <ncmember>Syntax   [Managed C++] public __gc class SaveFileOneLayerException : public NotateXpressException</ncmember>
/// <ncmember>Syntax   [Visual J#] public class SaveFileOneLayerException extends NotateXpressException</ncmember>
[Serializable]
public sealed class SaveFileOneLayerException : NotateXpressException
{
	/// <summary>
	/// Initializes a new instance of the SaveFileOneLayerException class.
	/// </summary>
	/// <returns>
	/// An instance of SaveFileOneLayerException.
	/// </returns>
	/// <ncmember>Syntax   [Visual Basic] Overloads Public Sub New()</ncmember>
	/// <ncmember>Syntax   [C#] public SaveFileOneLayerException()</ncmember>
	/// <ncmember>Syntax   [Managed C++] public: SaveFileOneLayerException();</ncmember>
	/// <ncmember>Syntax   [Visual J#] public SaveFileOneLayerException()</ncmember>
	public SaveFileOneLayerException() : base() { }

	/// <summary>
	/// Intialize the SaveFileOneLayerException class with the specified error number.
	/// </summary>
	/// <param name="errorNumber">
	/// The NotateXpress error number associated with the exception.
	/// </param>
	/// <returns>
	/// An instance of SaveFileOneLayerException.
	/// </returns>
	/// <ncmember>Syntax   [Visual Basic] Overloads Public Sub New( _</ncmember>
	/// <ncmember>           ByVal errorNumber As Integer _         </ncmember>
	/// <ncmember>                                                  )</ncmember>
	/// <ncmember>Syntax   [C#] public SaveFileOneLayerException( int errorNumber )</ncmember>
	/// <ncmember>Syntax   [Managed C++] public: SaveFileOneLayerException( int errorNumber );</ncmember>
	/// <ncmember>Syntax   [Visual J#] public SaveFileOneLayerException( int errorNumber )</ncmember>
	public SaveFileOneLayerException(int errorNumber) : base(errorNumber) { }

	/// <summary>
	/// Intialize the SaveFileOneLayerException class with the specified error message.
	/// </summary>
	/// <param name="message">
	/// The error message to return with the exception.
	/// </param>
	/// <returns>
	/// An instance of SaveFileOneLayerException.
	/// </returns>
	/// <ncmember>Syntax   [Visual Basic] Overloads Public Sub New( _</ncmember>
	/// <ncmember>           ByVal message As String _         </ncmember>
	/// <ncmember>                                                  )</ncmember>
	/// <ncmember>Syntax   [C#] public SaveFileOneLayerException( string message )</ncmember>
	/// <ncmember>Syntax   [Managed C++] public: SaveFileOneLayerException( String* message );</ncmember>
	/// <ncmember>Syntax   [Visual J#] public SaveFileOneLayerException( String message )</ncmember>
	public SaveFileOneLayerException(string message) : base(message) { }

	/// <summary>
	/// Intialize the SaveFileOneLayerException class with the specified error number and message.
	/// </summary>
	/// <param name="errorNumber">
	/// The NotateXpress error number.
	/// </param>
	/// <param name="message">
	/// The error message to return with the exception.
	/// </param>
	/// <returns>
	/// An instance of SaveFileOneLayerException.
	/// </returns>
	/// <ncmember>Syntax   [Visual Basic] Overloads Public Sub New( _</ncmember>
	/// <ncmember>           ByVal errorNumber As Integer, _</ncmember>
	/// <ncmember>           ByVal message As String _</ncmember>
	/// <ncmember>         )</ncmember>
	/// <ncmember>Syntax   [C#] public SaveFileOneLayerException ( int errorNumber, string message)</ncmember>
	/// <ncmember>Syntax   [Visual J#] public SaveFileOneLayerException ( int errorNumber, String message)</ncmember>
	public SaveFileOneLayerException(int errorNumber, string message) : base(errorNumber, message) { }

	/// <summary>
	/// Intialize the SaveFileOneLayerException class with the specified error message and
	/// inner exception.
	/// </summary>
	/// <param name="message">
	/// The error message to return with the exception.
	/// </param>
	/// <param name="innerException">
	/// The error information to return with the exception.
	/// </param>
	/// <returns>
	/// An instance of SaveFileOneLayerException.
	/// </returns>
	/// <ncmember>Syntax   [Visual Basic] Overloads Public Sub New( _</ncmember>
	/// <ncmember>           ByVal message As String, _</ncmember>
	/// <ncmember>           ByVal innerException As Exception _</ncmember>
	/// <ncmember>         )</ncmember>
	/// <ncmember>Syntax   [C#] public SaveFileOneLayerException ( string message, System.Exception innerException)</ncmember>
	/// <ncmember>Syntax   [Visual J#] public SaveFileOneLayerException ( String* message, System.Exception innerException)</ncmember>
	public SaveFileOneLayerException(string message, Exception innerException) : base(message, innerException) { }

	/// <summary>
	/// This is the serialization constructor that the Serializable attribute relies on. It is
	/// private because the class is sealed.
	/// </summary>
	private SaveFileOneLayerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}
