/*
 * Security handler that leaves data unchanged: strings come back as the same array, and streams
 * are either copied as they are or returned as the same instance.
 */
using System.IO;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NETStandard
{
    internal class XmlFile : PdfSecurityHandler
    {
        public XmlFile() : base()
        {
        }

        internal override byte[] EncryptString(byte[] clearText, int objectNumber, int generationNumber)
        {
            return clearText;
        }

        internal override byte[] DecryptString(byte[] cipherText, int objectNumber, int generationNumber)
        {
            return cipherText;
        }

        internal override void EncryptStreamContent(Stream srcStream, Stream destStream, int objectNumber, int generationNumber)
        {
            // Copies in 64 KiB blocks from the source's current position until Read returns 0.
            byte[] dataBuffer = new byte[65536];

            int bytesRead = srcStream.Read(dataBuffer, 0, dataBuffer.Length);

            while (bytesRead > 0)
            {
                destStream.Write(dataBuffer, 0, bytesRead);
                bytesRead = srcStream.Read(dataBuffer, 0, dataBuffer.Length);
            }
        }

        /// <summary>
        /// Returns the same stream instance; no new stream is created.
        /// </summary>
        internal override Stream EncryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            return content;
        }

        internal override Stream DecryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            return content;
        }
    }
}
