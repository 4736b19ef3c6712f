/*
 * An exception type that carries the engine's integer result code alongside the usual message and
 * inner exception, with a serialization constructor to go with the Serializable attribute.
 */
using System;

namespace Drarivan.SmartZoneICRSdk
{
    /// <summary>
    /// Base of the engine's exceptions; ErrorNumber is the engine's result code, 0 when none was given.
    /// </summary>
    [Serializable]
    public class SmartZoneException : Exception
    {
        private readonly int _errorNumber;

        public SmartZoneException() { }

        public SmartZoneException(int errorNumber) { _errorNumber = errorNumber; }

        public SmartZoneException(string message) : base(message) { }

        public SmartZoneException(int errorNumber, string message) : base(message) { _errorNumber = errorNumber; }

        public SmartZoneException(string message, Exception innerException) : base(message, innerException) { }

        protected SmartZoneException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Reads through the virtual GetErrorCode, so a derived exception can report a code other
        /// than the stored field.
        /// </summary>
        public int ErrorNumber => GetErrorCode();

        internal virtual int GetErrorCode()
        {
            return _errorNumber;
        }
    }
}
