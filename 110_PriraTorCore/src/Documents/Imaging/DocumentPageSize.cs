/*
 * Estimates the size of one page as the file length divided by its page count; for example, a
 * 900,000-byte, three-page file gives 300,000 bytes.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Imaging;

public static class DocumentPageSize
{
    public static long EstimatePageFileSize(ImagXpress imagxpress, IFilePageReference page)
    {
        var pages_in_file = ImageX.NumPages(imagxpress, page.Path);

        if (pages_in_file == 1)
            return new FileInfo(page.Path).Length;
        return new FileInfo(page.Path).Length / pages_in_file;
    }
}
