using System;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Indicates a general ISIS driver error ocurred.
	/// </summary>
	/// <remarks>
	/// <para>
	/// All ISISxpress exceptions inherit from the Exception Class. 
	/// </para>
	///	</remarks>
	[Serializable()]
	public sealed class IsisDriverException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		public IsisDriverException() : base()
		{}

		/// <summary>
		/// Only this overload and the one with a message set Number.
		/// </summary>
		public IsisDriverException(int errorNumber) : base(errorNumber)
		{}

		public IsisDriverException(string message) : base(message)
		{}

		public IsisDriverException(int errorNumber, string message) : base(errorNumber, message)
		{}

		public IsisDriverException(string message, System.Exception innerException) : base(message, innerException)
		{}

		/// <summary>
		/// A deserialized instance has Number 0.
		/// </summary>
		private IsisDriverException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{}
	}
}
