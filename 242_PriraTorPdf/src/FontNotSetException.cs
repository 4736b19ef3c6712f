/*
 * Exception signalling that a font has not been set, with a message and an optional inner
 * exception.
 */
using System;

namespace PriraTor.Pdf
{
    public class FontNotSetException : Exception
    {
        public FontNotSetException(string message)
            : base(message)
        {
        }

        public FontNotSetException(string message, Exception inner_exception)
            : base(message, inner_exception)
        {
        }
    }
}
