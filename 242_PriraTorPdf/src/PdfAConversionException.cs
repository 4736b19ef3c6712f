/*
 * Exception for a failed PDF/A conversion, carrying a message and an optional inner exception.
 */
using System;

namespace PriraTor.Pdf
{
    public class PdfAConversionException : Exception
    {
        public PdfAConversionException(string message)
            : base(message) {}

        public PdfAConversionException(string message, Exception inner_exception)
            : base(message, inner_exception) {}
    }
}
