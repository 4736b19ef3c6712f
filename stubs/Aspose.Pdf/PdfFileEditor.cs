// Stand-in for Aspose.PDF's file editor facade (paid, not served for use here): joining whole PDF files.
// The work is handed on to PDFsharp, which imports every page of each source into one new document.
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Aspose.Pdf.Facades
{
    public class PdfFileEditor
    {
        /// <summary>
        /// Writes the pages of the sources, in order, to the output as one PDF. The sources are read from their
        /// current position and left open; the output is left open too.
        /// </summary>
        public bool Concatenate(Stream[] inputStreams, Stream outputStream)
        {
            using (var target = new PdfDocument())
            {
                foreach (var input in inputStreams)
                {
                    using (var source = PdfReader.Open(input, PdfDocumentOpenMode.Import))
                    {
                        foreach (var page in source.Pages)
                            target.AddPage(page);
                    }
                }

                target.Save(outputStream, false);
            }

            return true;
        }
    }
}
