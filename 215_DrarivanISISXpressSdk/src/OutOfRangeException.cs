using System;

namespace Drarivan.ISISXpressSdk
{
	
	/// <summary>
	/// Indicates the specified value index is out of the range. The WrkrGetSupportedValue will throw
	/// an OutOfRange exception for scanner drivers that return a range.
	/// </summary>
	/// <remarks>
	/// <para>
	/// All ISISxpress exceptions inherit from the Exception Class. 
	/// </para>
	/// <para>
	/// This exception would be thrown if GetSupportedValueFromList was passed an index set to three if the scanner supported DPI values of 100, 200, 300.
	/// </para>
	///	</remarks>
	[Serializable()]
	public sealed class OutOfRangeException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		public OutOfRangeException() : base()
		{

		}

		/// <summary>
		/// Other constructors leave Number at 0.
		/// </summary>
		public OutOfRangeException(int errorNumber) : base(errorNumber)
		{
			
		}
		
		public OutOfRangeException(string message) : base(message)
		{

		}

		public OutOfRangeException(int errorNumber, string message) : base(errorNumber, message)
		{
			
		}

		public OutOfRangeException(string message, System.Exception innerException) : base(message, innerException)
		{

		}

		/// <summary>
		/// Number is not restored on deserialization.
		/// </summary>
		private OutOfRangeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
