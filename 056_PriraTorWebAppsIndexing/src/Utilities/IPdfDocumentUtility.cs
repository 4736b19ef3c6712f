/*
 * PDF page edits that read an input stream, write an output stream and return a status: rotate
 * listed pages by degrees, delete listed pages, or move one page.
 */
using PriraTor.WebApps.Indexing.Utilities.Models;

namespace PriraTor.WebApps.Indexing.Utilities;

public interface IPdfDocumentUtility
{
    Task<AsposePdfDocumentStatus> RotatePages(Stream inputStream, List<int> pageNumbers, int rotateDegrees, Stream outputStream);

    Task<AsposePdfDocumentStatus> DeletePages(Stream inputStream, List<int> pageNumbers, Stream outputStream);

    Task<AsposePdfDocumentStatus> MovePages(Stream inputStream, int sourcePageNumber, int targetPageNumber, Stream outputStream);
}
