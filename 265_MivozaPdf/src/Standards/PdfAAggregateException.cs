/*
 * Groups a list of PdfAException instances under one exception with its own error code and
 * message, and exposes them through a read-only PdfAExceptionCollection.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.Standards
{
    public class PdfAAggregateException : PdfAException
    {
        PdfAExceptionCollection _exceptions;
        internal PdfAAggregateException(PdfAError errorCode, string message, List<PdfAException> innerExceptions) : base(errorCode, message)
        {
            _exceptions = new PdfAExceptionCollection(innerExceptions);
        }

        public PdfAExceptionCollection InnerExceptions { get { return _exceptions; } }
    }


}
