// Missing from the shipped part: written for the build from its callers. The base of the fixed,
// flow and portfolio documents: the loaded file, the document ID (the first part of /ID, made at
// random for a new file), the id of the save in progress, and saving to a file or stream.
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf
{
    public abstract class PdfDocument
    {
        internal PdfFile pdfFile = new PdfFile();

        /// <summary>The document ID written to /ID (16 bytes).</summary>
        internal byte[] id;

        /// <summary>Non-zero while a save is in progress.</summary>
        internal int sessionID;

        internal PdfFile File => pdfFile;

        internal PdfFile DisableMenuItem => pdfFile;

        public virtual string Language
        {
            get
            {
                return (pdfFile?.Catalog?[PdfNames.Lang] as PdfCosString)?.Value;
            }
            set
            {
                if (pdfFile?.Catalog != null)
                    pdfFile.Catalog[PdfNames.Lang] = value == null ? null : new PdfCosString(value);
            }
        }

        protected virtual void InitDocument(PdfFile file)
        {
            pdfFile = file;
            id = file?.DocumentId;
            if (id == null)
            {
                id = new byte[16];
                (file?.OrderTemplate() ?? new Random()).NextBytes(id);
            }
        }

        protected virtual void UpdateFileAttachments()
        {
        }

        public virtual void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
        {
        }

        /// <summary>Writes the document to a new file (an existing one is replaced).</summary>
        public virtual void Save(string fileName, PdfSecurityHandler securityHandler, bool enableObjectCompression)
        {
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                Save(stream, securityHandler, enableObjectCompression);
            }
        }

        public void Save(Stream stream)
        {
            Save(stream, null, false);
        }

        public void Save(Stream stream, PdfSecurityHandler securityHandler)
        {
            Save(stream, securityHandler, false);
        }

        public void Save(string fileName)
        {
            Save(fileName, null, false);
        }

        public void Save(string fileName, PdfSecurityHandler securityHandler)
        {
            Save(fileName, securityHandler, false);
        }
    }
}
