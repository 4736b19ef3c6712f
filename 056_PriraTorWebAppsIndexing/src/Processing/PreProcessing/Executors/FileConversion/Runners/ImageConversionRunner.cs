/*
 * Turns an image stream into a one-page PDF preview. The image goes on a single page sized to its
 * bitmap with no margins. The document is then saved into a new "pdf" artefact from the conversion
 * context. Success is reported only after saving finishes, and any exception passes to the caller.
 */
using Aspose.Pdf;
using PriraTor.WebApps.Bundle;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;

internal class ImageConversionRunner : IFileConversionRunner
{
    private readonly ILogger<ImageConversionRunner> _logger;

    public ImageConversionRunner(ILogger<ImageConversionRunner> logger)
    {
        _logger = logger;
    }

    public async Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken)
    {
        var document = new Aspose.Pdf.Document();

        var image = new Aspose.Pdf.Image
        {
            ImageStream = input
        };

        var page = document.Pages.Add();

        // The page takes the bitmap's height and width, so an image measuring 800 by 600 gives a
        // page of 800 by 600 in the same units.
        page.PageInfo.Height = image.BitmapSize.Height;
        page.PageInfo.Width = image.BitmapSize.Width;

        // Zero margins keep the image from being inset on the page.
        page.PageInfo.Margin.Bottom = 0;
        page.PageInfo.Margin.Top = 0;
        page.PageInfo.Margin.Right = 0;
        page.PageInfo.Margin.Left = 0;

        page.Paragraphs.Add(image);

        IArtefact artefact = context.CreateArtefact("pdf");
        artefact.Info.Tool = typeof(Administration.Pages.Indexing.PreProcessing.FileConversionStage).FullName;
        artefact.Info.Type = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";
        // The output stream is disposed when the method exits, which is after SaveAsync has
        // finished writing.
        await using Stream output = artefact.Open();

        await document.SaveAsync(output, cancellationToken);

        return new ConversionResult
        {
            Success = true,
        };
    }
}
