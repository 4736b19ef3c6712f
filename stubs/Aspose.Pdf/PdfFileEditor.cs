// Stand-in for Aspose.PDF's file editor facade (paid, not served for use here): joining whole PDF files and
// splitting one at a page.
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

        /// <summary>Writes the source's pages from location (1-based) to the last to the output.</summary>
        public bool SplitToEnd(Stream inputStream, int location, Stream outputStream) =>
            copyPages(inputStream, outputStream, index => index + 1 >= location);

        /// <summary>Writes the source's pages from the first to location (1-based) to the output.</summary>
        public bool SplitFromFirst(Stream inputStream, int location, Stream outputStream) =>
            copyPages(inputStream, outputStream, index => index + 1 <= location);

        private static bool copyPages(Stream inputStream, Stream outputStream, System.Func<int, bool> keep)
        {
            using (var source = PdfReader.Open(inputStream, PdfDocumentOpenMode.Import))
            using (var target = new PdfDocument())
            {
                for (var i = 0; i < source.PageCount; i++)
                {
                    if (keep(i))
                        target.AddPage(source.Pages[i]);
                }

                target.Save(outputStream, false);
            }

            return true;
        }
    }
}
