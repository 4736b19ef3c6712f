// Missing from the shipped part: members its callers use, written for the build.
#pragma warning disable
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Security
{
    partial class PdfSecurityHandler
    {
        internal byte[] QuoteDeployment { get => documentID; set => documentID = value; }
        internal byte[] DocumentId { get => documentID; set => documentID = value; }
        internal byte[] FileId { get => documentID; set => documentID = value; }

        /// <summary>Prepares the handler before a save (key set-up for encrypting handlers).</summary>
        internal virtual void SplitDockingPane() { InitializeKeys(); OnDocumentSecuring(); }
        internal virtual void InitializeKeys() { }
        internal virtual void OnDocumentSecuring() { }

        /// <summary>Decrypts a stream's data read from the file.</summary>
        internal Stream BuildStream(Stream content, int objectNumber, int generationNumber) => DecryptStreamContent(content, objectNumber, generationNumber) ?? content;

        /// <summary>Decrypts string bytes read from the file.</summary>
        internal byte[] BuildStream(byte[] data, int objectNumber, int generationNumber) => DecryptString(data, objectNumber, generationNumber) ?? data;

        internal object InsertDevice(PdfBlockStream content, int objectNumber, int generationNumber) => EncryptStreamContent(content, objectNumber, generationNumber) ?? content;


        /// <summary>Starts encrypted output on the stream (no-op unless the handler encrypts).</summary>
        internal virtual void OpenDirectory(PdfOutputStream output) { }
    }
}
