using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Utilities
{
    /// <summary>
    /// Contains helper methods for encrypting and decrypting PDF document.
    /// </summary>
    public class PdfEncryptor
    {
        internal PdfEncryptor() { }

        /// <summary>
        /// Encrypts PDF file with specified security settings. 
        /// </summary>
        /// <param name="inputFileName">Name of the file containing PDF document.</param> 
        /// <param name="outputFileName">Name of the file where encrypted PDF document will be saved.</param> 
        /// <param name="securityHandler">Specifies PDF document encryption.</param> 
        /// <param name="enableObjectCompression">Specified is file objects should be compressed.</param>         
        public static void EncryptFile(string inputFileName, string outputFileName, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
        {
            EncryptFile(inputFileName, null, outputFileName, securityHandler, enableObjectCompression);
        }

        /// <summary>
        /// Encrypts PDF file with specified security settings. 
        /// </summary>
        /// <param name="inputFileName">Name of the file containing PDF document.</param>
        /// <param name="inputPassword">User password of the input  PDF document.</param>
        /// <param name="outputFileName">Name of the file where encrypted PDF document will be saved.</param> 
        /// <param name="securityHandler">Specifies PDF document encryption.</param> 
        /// <param name="enableObjectCompression">Specified is file objects should be compressed.</param> 
        public static void EncryptFile(string inputFileName, string inputPassword, string outputFileName, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
        {
            using (FileStream inputStream = File.OpenRead(inputFileName))
            {
                // Created after the input opens, so a missing input file leaves no empty output
                // behind. The finally block closes the output even when encryption throws.
                var outputStream = File.Create(outputFileName);

                try
                {
                    EncryptFile(inputStream, inputPassword, outputStream, securityHandler, enableObjectCompression);
                    outputStream.Flush();
                }
                finally
                {
                    if (outputStream != null) outputStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Encrypts PDF file with specified security settings. 
        /// </summary>
        /// <param name="input">Stream containing PDF document.</param> 
        /// <param name="output">Stream where encrypted PDF document will be saved.</param> 
        /// <param name="securityHandler">Specifies PDF document encryption.</param> 
        /// <param name="enableObjectCompression">Specified if file objects should be compressed.</param> 
        public static void EncryptFile(Stream input, Stream output, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
        {
            EncryptFile(input, null, output, securityHandler, enableObjectCompression);
        }

        /// <summary>
        /// Encrypts PDF file with specified security settings. 
        /// </summary>
        /// <param name="input">Stream containing PDF document.</param>
        /// <param name="inputPassword">User password of the input  PDF document.</param> 
        /// <param name="output">Stream where encrypted PDF document will be saved.</param> 
        /// <param name="securityHandler">Specifies PDF document encryption.</param> 
        /// <param name="enableObjectCompression">Specified is file objects should be compressed.</param> 
        public static void EncryptFile(Stream input, string inputPassword, Stream output, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
        {
            // The input password opens an encrypted source. Null is passed for files that need no
            // password.
            PdfFile pdfFile = new PdfFile(input, inputPassword, (PdfDocumentFeatures)null);

            PdfCosObject cosPages = pdfFile.Root[PdfNames.Pages];

            // One random source provides both the 16-byte document ID and the extra integer handed
            // to ReorganizeFile.
            var random = pdfFile.CreateRandom();
            var serialNumber = new byte[16];
            random.NextBytes(serialNumber);

            if (securityHandler != null)
            {
                // The handler's keys are computed from the new document ID, so the ID must be set
                // before InitializeKeys.
                securityHandler.DocumentId = serialNumber;
                securityHandler.InitializeKeys();
            }

            // The whole file is written anew to output. When securityHandler is null the result is
            // unencrypted, and DecryptFile relies on this.
            pdfFile.ReorganizeFile(output, serialNumber, securityHandler, enableObjectCompression, random.Next());
        }

        /// <summary>
        /// Decrypts PDF file.
        /// </summary>
        /// <param name="inputFileName">Name of the file containing encrypted PDF document.</param>
        /// <param name="inputPassword">User password of the input  PDF document.</param>
        /// <param name="outputFileName">Name of the file where unencrypted PDF document will be saved.</param>
        /// <param name="enableObjectCompression">Specified if file objects should be compressed.</param>         
        public static void DecryptFile(string inputFileName, string inputPassword, string outputFileName, bool enableObjectCompression = false)
        {
            using (FileStream inputStream = File.OpenRead(inputFileName))
            {
                // The output is disposed in finally, so the file is closed even when decryption
                // fails. It may then be left partly written.
                FileStream outputStream = File.Create(outputFileName);

                try
                {
                    DecryptFile(inputStream, inputPassword, outputStream, enableObjectCompression);
                    outputStream.Flush();
                }
                finally
                {
                    if (outputStream != null) outputStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Decrypts PDF file.
        /// </summary>
        /// <param name="input">Stream containing encrypted PDF document.</param>
        /// <param name="inputPassword">User password of the input  PDF document.</param>
        /// <param name="output">Stream where unencrypted PDF document will be saved.</param>
        /// <param name="enableObjectCompression">Specified if file objects should be compressed.</param>  
        public static void DecryptFile(Stream input, string inputPassword, Stream output, bool enableObjectCompression = false)
        {
            // Passes a null handler so the file is rewritten without encryption.
            EncryptFile(input, inputPassword, output, null, enableObjectCompression);
        }
    }
}
