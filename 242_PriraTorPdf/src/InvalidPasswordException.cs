// Missing from the shipped part: written for the build from its callers (the PDF toolkits).
using System;

namespace PriraTor.Pdf
{
    /// <summary>Thrown when a PDF cannot be opened because the password is missing or wrong.</summary>
    public class InvalidPasswordException : Exception
    {
        public InvalidPasswordException(string message)
            : base(message)
        {
        }

        public InvalidPasswordException(string message, Exception inner_exception)
            : base(message, inner_exception)
        {
        }
    }
}
