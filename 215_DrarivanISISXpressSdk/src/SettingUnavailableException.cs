using System;
using System.Runtime.Serialization;

namespace Drarivan.ISISXpressSdk
{
    /// <summary>
	/// Exception to be thrown when an attempts to use a setting which will have ambiguous results.
	/// </summary>
	/// <remarks>e.g. should be thrown when an attempt to read one value of a list object is done when the list
	/// index hasn't been set. It may also be thrown when the setting has an undefined value.
	/// </remarks>
	[Serializable()]
	public sealed class SettingUnavailableException : IsisXpressLibraryException
	{
        /// <summary>Initializes an instance of the <see cref="SettingUnavailableException"/> class.</summary>
        public SettingUnavailableException() { }
        /// <summary>
        /// Initializes an instance of the SettingUnavailableException class.
        /// </summary>
        public SettingUnavailableException(int errorNumber) : base(errorNumber) { }
        /// <summary>Initializes an instance of the <see cref="SettingUnavailableException"/> class.</summary>
        public SettingUnavailableException(string message) : base(message) { }
        /// <summary>
        /// Initializes an instance of the SettingUnavailableException class.
        /// </summary>
        public SettingUnavailableException(int errorNumber, string message) : base(errorNumber, message) { }
        /// <summary>Initializes an instance of the <see cref="SettingUnavailableException"/> class.</summary>
        public SettingUnavailableException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>Handles deserializing and initializing a <see cref="SettingUnavailableException"/> class.</summary>
        SettingUnavailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
