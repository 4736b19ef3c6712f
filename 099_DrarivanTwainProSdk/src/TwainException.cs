using System;
using System.Runtime.Serialization;

namespace Drarivan.TwainProSdk
{
    /// <summary>
    /// A TwainException
    /// </summary>
    [Serializable]
    public sealed class TwainException : TwainProException
    {
        #region Fields
        /// <summary>
        /// Holds the default ConditionCode (zero cast to the enum) until SetConditionCode is
        /// called, so a caught exception that never had it set still reads as that default value.
        /// </summary>
        private ConditionCode myConditionCode;
        /// <summary>
        /// Starts as an empty string rather than null, so ConditionDescription can be read without
        /// a null check when no description was set.
        /// </summary>
        private string myConditionDesc = "";
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the TwainException with no properties or fields assigned.
        /// </summary>
        public TwainException()
        {
        }
        /// <summary>
        /// Initializes a new instance of the TwainException with the given error number.
        /// </summary>
        public TwainException(int errorNumber): base(errorNumber)
        {
        }
        /// <summary>
        /// Initializes a new instance of the TwainException with the given message.
        /// </summary>
        public TwainException(string message) : base(message)
        {
        }
        /// <summary>
        /// Initializes a new instance of the TwainException with the given errorNumber and messages.
        /// </summary>
        public TwainException(int errorNumber, string message): base(errorNumber, message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TwainException with the given message and inner exception.
        /// </summary>
        public TwainException(string message, Exception innerException): base(message, innerException)
        {
        }
        /// <summary>
        /// Serialization constructor
        /// </summary>
        private TwainException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
        #endregion
        #region Properties

        /// <summary>
        /// The TWAIN Condition Code returned by a Twain Acquire Exception
        /// </summary>
        public ConditionCode ConditionCode
        {
            get
            {
                return myConditionCode;
            }
        }
        
        /// <summary>
        /// The raw integer is cast to ConditionCode without checking that it is defined, so an
        /// unknown code is stored as an unnamed enum value.
        /// </summary>
        internal void SetConditionCode(int conditionCode)
        {
            myConditionCode = (ConditionCode)conditionCode;
        }
        
        /// <summary>
        /// Stays empty unless SetConditionDescription runs, and both setters are internal, so only
        /// this assembly can fill in the condition.
        /// </summary>
        public string ConditionDescription
        {
            get
            {
                return myConditionDesc;
            }
        }
        
        internal void SetConditionDescription(string conditionDesc)
        {
            myConditionDesc = conditionDesc;
        }
        #endregion
    }
}
