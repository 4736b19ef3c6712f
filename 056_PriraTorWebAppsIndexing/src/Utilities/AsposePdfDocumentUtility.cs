/*
 * Edits PDF pages with Aspose.Pdf: it rotates, deletes or moves pages of a document read from an
 * input stream and saves the result to an output stream. Each method checks its arguments and
 * returns a failed status with a message instead of throwing for bad ones. It then optimises
 * resources, retrying once after a repair if that throws, and returns a success status after
 * saving.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Indexing.Utilities.Models;
using Serilog;

namespace PriraTor.WebApps.Indexing.Utilities;

public class AsposePdfDocumentUtility : IPdfDocumentUtility
{
    private readonly IFileSystem _filesystem;


    private ILogger _logger = Log.ForContext<AsposePdfDocumentUtility>();

    public AsposePdfDocumentUtility(IFileSystem filesystem)
    {
        _filesystem = filesystem;
    }

    public async Task<AsposePdfDocumentStatus> RotatePages(Stream inputStream,
        List<int> pageNumbers,
        int rotateDegrees, Stream outputStream)
    {
        if (!pageNumbers.Any())
        {
            return new AsposePdfDocumentStatus(false, "No pages submitted for rotation");
        }

        if (rotateDegrees != 90 && rotateDegrees != 180 && rotateDegrees != 270)
        {
            return new AsposePdfDocumentStatus(false,
                "Invalid rotation amount. Only 90, 180 and 270 is permitted");
        }

        // Reading starts from the beginning of the stream, wherever the caller left its position.
        inputStream.Position = 0;
        var document = new Aspose.Pdf.Document(inputStream);
        foreach (var pageNumber in pageNumbers)
        {
            // Page numbers index the Pages collection, which Aspose.Pdf numbers from 1.
            var page = document.Pages[pageNumber];
            var currentRotation = (page.Rotate == Aspose.Pdf.Rotation.None ? 0 :
                page.Rotate == Aspose.Pdf.Rotation.on90 ? 90 :
                page.Rotate == Aspose.Pdf.Rotation.on180 ? 180 : 270);

            // Rotation adds to the page's current rotation: a page at 270 turned by 180 gives 450
            // % 360 = 90, so it becomes on90.
            var nextRotation = (currentRotation + rotateDegrees) % 360;
            page.Rotate = (nextRotation == 90 ? Aspose.Pdf.Rotation.on90 :
                nextRotation == 180 ? Aspose.Pdf.Rotation.on180 :
                nextRotation == 270 ? Aspose.Pdf.Rotation.on270 : Aspose.Pdf.Rotation.None);
        }


        try
        {
            document.OptimizeResources();
        }
        catch (Exception e)
        {
            _logger.Error(e.ToString(), e);
            _logger.Warning("PDF might be corrupted. Attempting repair before retrying optimisations");
            // If OptimizeResources fails again after the repair, the exception reaches the caller.
            document.Repair();
            document.OptimizeResources();
        }

        document.Save(outputStream);
        return new AsposePdfDocumentStatus(true);
    }

    public async Task<AsposePdfDocumentStatus> DeletePages(Stream inputStream, List<int> pageNumbers,
        Stream outputStream)
    {
        if (!pageNumbers.Any())
        {
            return new AsposePdfDocumentStatus(false, "No pages submitted for deletion");
        }

        inputStream.Position = 0;
        var document = new Aspose.Pdf.Document(inputStream);
        // All listed pages are removed in a single call.
        document.Pages.Delete(pageNumbers.ToArray());
        try
        {
            document.OptimizeResources();
        }
        catch (Exception e)
        {
            _logger.Error(e.ToString(), e);
            _logger.Warning("PDF might be corrupted. Attempting repair before retrying optimisations");
            document.Repair();
            document.OptimizeResources();
        }

        document.Save(outputStream);
        return new AsposePdfDocumentStatus(true);
    }

    public async Task<AsposePdfDocumentStatus> MovePages(Stream inputStream, int sourcePageNumber,
        int targetPageNumber, Stream outputStream)
    {
        var document = new Aspose.Pdf.Document(inputStream);
        if (document.Pages.Count() < sourcePageNumber)
        {
            return new AsposePdfDocumentStatus(false, "Source page number is larger than page count");
        }

        var page = document.Pages[sourcePageNumber];
        var actualTargetPageNumber = targetPageNumber;
        // The original page is still present when the copy is inserted, so a forward move targets
        // one slot later. With 5 pages, moving page 2 to 4 inserts at 5, and deleting the original
        // page 2 then leaves the moved page fourth.
        if (sourcePageNumber < targetPageNumber)
        {
            actualTargetPageNumber++;
        }

        // Targets past the end are clamped, so the page is appended. With 5 pages, moving page 3
        // to 9 inserts at 6 and the page ends up last.
        if (actualTargetPageNumber > document.Pages.Count() + 1)
        {
            actualTargetPageNumber = document.Pages.Count() + 1;
        }

        document.Pages.Insert(actualTargetPageNumber, page);
        document.Pages.Delete(page.Number);
        try
        {
            document.OptimizeResources();
        }
        catch (Exception e)
        {
            _logger.Error(e.ToString(), e);
            _logger.Warning("PDF might be corrupted. Attempting repair before retrying optimisations");
            document.Repair();
            document.OptimizeResources();
        }

        document.Save(outputStream);
        return new AsposePdfDocumentStatus(true);
    }
}
