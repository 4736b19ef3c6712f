// Missing from the shipped part: written for the build from its callers. The handler of a
// document without encryption: strings and streams pass through unchanged.
using System.IO;

namespace Mivoza.Pdf.Core.Security
{
    internal class PdfNoOpSecurityHandler : PdfSecurityHandler
    {
        internal override byte[] EncryptString(byte[] clearText, int objectNumber, int generationNumber) => clearText;

        internal override byte[] DecryptString(byte[] cipherText, int objectNumber, int generationNumber) => cipherText;

        internal override void EncryptStreamContent(Stream srcStream, Stream destStream, int objectNumber, int generationNumber) => srcStream.CopyTo(destStream);

        internal override Stream EncryptStreamContent(Stream content, int objectNumber, int generationNumber) => content;

        internal override Stream DecryptStreamContent(Stream content, int objectNumber, int generationNumber) => content;
    }
}
