/*
 * Defines an exception that carries a message and, through its second constructor, an inner
 * exception handed to the base class.
 */
using System;

namespace PriraTor.WebApps.Pdf
{
    public class PdfAConversionException:Exception
    {
        public PdfAConversionException(string message) : base(message)
        {
        }


        public PdfAConversionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
