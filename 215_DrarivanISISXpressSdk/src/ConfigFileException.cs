using System;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Indicates the scanner resource file could not be found or could not be parsed.
	/// </summary>
	/// <remarks>
	/// All ISISxpress exceptions inherit from the Exception Class. Before accessing scanner settings,
	/// set the FormsResource or IniFile property.
	/// </remarks>
	[Serializable()]
	public sealed class ConfigFileException : Drarivan.ISISXpressSdk.IsisXpressLibraryException
	{
		/// <summary>
		/// Number stays 0 unless it is passed in explicitly.
		/// </summary>
		public ConfigFileException() : base()
		{

		}
		
		public ConfigFileException(int errorNumber) : base(errorNumber)
		{
		
		}

		public ConfigFileException(string message) : base(message)
		{

		}

		public ConfigFileException(int errorNumber, string message) : base(errorNumber, message)
		{

		}


		public ConfigFileException(string message, System.Exception innerException) : base(message, innerException)
		{

		}

		/// <summary>
		/// Number is not carried through serialization, because the base constructor ignores it.
		/// </summary>
		private ConfigFileException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
