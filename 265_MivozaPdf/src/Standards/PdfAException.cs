/*
 * An exception based on PdfException that pairs its message with a PdfAError code, readable
 * through ErrorCode.
 */
using Mivoza.Pdf.Core.Exceptions;
namespace Mivoza.Pdf.Standards
{
    public class PdfAException : PdfException
    {
        PdfAError _errorCode;

        public PdfAException(PdfAError errorCode, string message):base(message)
        {
            _errorCode = errorCode;

        }

        public PdfAError ErrorCode { get { return _errorCode; } }
    }


}
