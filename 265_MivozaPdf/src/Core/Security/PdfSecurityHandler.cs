/*
 * Base class for the document's security handlers. Every hook is virtual and by default does
 * nothing or returns null, except the chunked stream write, which passes bytes through unchanged.
 * A subclass overrides only what it needs.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core.Security
{
    /// <summary>
    /// The base class all PDF security handlers inherit from.
    /// </summary>
    public abstract partial class PdfSecurityHandler
    {
        #region Protected Fields

        /// <summary>
        /// Exposed through DocumentID and holds whatever the caller assigns, including null.
        /// </summary>
        protected byte[] documentID;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of PdfSecurityHandler.
        /// </summary>
        public PdfSecurityHandler()
        {
        }

        #endregion

        #region Internal Properties

        internal byte[] DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        #endregion

        #region Internal Methods

        internal virtual void DisposeHandler()
        {
        }

        /// <summary>
        /// Returns null rather than the input, so a handler that does not override it produces no
        /// string.
        /// </summary>
        internal virtual byte[] EncryptString(byte[] clearText, int objectNumber, int generationNumber)
        {
            return null;
        }

        internal virtual byte[] DecryptString(byte[] cipherText, int objectNumber, int generationNumber)
        {
            return null;
        }

        internal virtual void InitializeStreamSecurity(int objectNumber, int generationNumber)
        {
        }

        /// <summary>
        /// Writes the chunk unchanged, so a handler without this override stores stream data as
        /// plain bytes.
        /// </summary>
        internal virtual void EncryptStreamContent(byte[] bytes, int offset, int count, Stream destStream)
        {
            destStream.Write(bytes, offset, count);
        }

        internal virtual void FinishStreamEncryption(Stream destStream)
        {
        }

        /// <summary>
        /// By default writes nothing to destStream.
        /// </summary>
        internal virtual void EncryptStreamContent(Stream srcStream, Stream destStream, int objectNumber, int generationNumber)
        {
        }

        internal virtual Stream EncryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            return null;
        }

        internal virtual Stream DecryptStreamContent(Stream content, int objectNumber, int generationNumber)
        {
            return null;
        }

        internal virtual PdfCosDictionaryContainer GetEncryptionDictionary()
        {
            return null;
        }

        #endregion
    }
}
