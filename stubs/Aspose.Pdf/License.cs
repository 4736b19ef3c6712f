// Stand-in for Aspose.PDF (paid, licence file required, not served for use here): the licence.
// The licence check stays in force: no licence file is accepted, so SetLicense always refuses,
// as the real library does when it can't load a valid licence.
using System;

namespace Aspose.Pdf
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Pdf: the licence '{licenseName}' is not valid here.");
        }

        public void SetLicense(System.IO.Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.Pdf: the licence given as a stream is not valid here.");
        }
    }

    public class FontNotFoundException : Exception
    {
        public FontNotFoundException(string message) : base(message)
        {
        }
    }

    public class InvalidPasswordException : Exception
    {
        public InvalidPasswordException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
