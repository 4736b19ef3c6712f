using System;

namespace Drarivan.ISISXpressSdk
{

	/// <summary>
	/// Indicates the system ran out of memory.
	/// </summary>
	/// <remarks>
	/// <para>
	/// All ISISxpress exceptions inherit from the Exception Class. 
	/// </para>
	///	</remarks>
	[Serializable()]
	public sealed class OutOfMemoryException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		public OutOfMemoryException() : base()
		{

		}

		/// <summary>
		/// Number is set only by the errorNumber overloads.
		/// </summary>
		public OutOfMemoryException(int errorNumber) : base(errorNumber)
		{
			
		}

		public OutOfMemoryException(string message) : base(message)
		{

		}

		public OutOfMemoryException(int errorNumber, string message) : base(errorNumber, message)
		{
		
		}


		public OutOfMemoryException(string message, System.Exception innerException) : base(message, innerException)
		{

		}

		private OutOfMemoryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
