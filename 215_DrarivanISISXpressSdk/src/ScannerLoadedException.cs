using System;
using System.Runtime.Serialization;


namespace Drarivan.ISISXpressSdk
{
    /// <summary>
    /// Exception to be thrown when an attempts to use a scanner while it is engaged in
    /// an action wherein prohibited, for example changing settings while the scanner driver is loaded.
    /// </summary>
    [Serializable()]
    public sealed class ScannerLoadedException : IsisXpressLibraryException
    {
        /// <summary>Initializes an instance of the <see cref="ScannerLoadedException"/> class.</summary>
        public ScannerLoadedException() { }
        /// <summary>
        /// Initializes an instance of the ScannerLoadedException class.
        /// </summary>
        public ScannerLoadedException(int errorNumber) : base(errorNumber) { }
        /// <summary>Initializes an instance of the <see cref="ScannerLoadedException"/> class.</summary>
        public ScannerLoadedException(string message) : base(message) { }
        /// <summary>
        /// Initializes an instance of the ScannerLoadedException class.
        /// </summary>
        public ScannerLoadedException(int errorNumber, string message) : base(errorNumber, message) { }
        /// <summary>Initializes an instance of the <see cref="ScannerLoadedException"/> class.</summary>
        public ScannerLoadedException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>Handles deserializing and initializing a <see cref="ScannerLoadedException"/> class.</summary>
        ScannerLoadedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
