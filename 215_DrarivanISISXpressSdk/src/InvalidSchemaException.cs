using System;

namespace Drarivan.ISISXpressSdk
{

	/// <summary>
	/// Indicates the schema passed to WrkrSetSchema is invalid. This exception will be thrown when
	/// the WrkrSetSchema contains more than one percent sign.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Use the WrkrSetSchema method to scan and automatically save images to a directory 
	/// using a specific format. The WrkrSetSchema method only supports one percent sign in a specified schema. 
	/// For example, \My Documents\InvoiceImages\IsisXpressImages%%%%%.tif is valid but
	/// \My Documents\InvoiceImages%%\IsisXpressImages%%%%%.tif is not.
	/// </para>
	/// </remarks>
	[Serializable()]
	public sealed class InvalidSchemaException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		/// <summary>
		/// Constructors without errorNumber leave Number at 0.
		/// </summary>
		public InvalidSchemaException() : base()
		{

		}


		public InvalidSchemaException(int errorNumber) : base(errorNumber)
		{
		
		}

		public InvalidSchemaException(string message) : base(message)
		{

		}

		public InvalidSchemaException(int errorNumber, string message) : base(errorNumber, message)
		{
		
		}

		public InvalidSchemaException(string message, System.Exception innerException) : base(message, innerException)
		{

		}

		/// <summary>
		/// Deserialization drops Number, because the base constructor does not restore it.
		/// </summary>
		private InvalidSchemaException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
