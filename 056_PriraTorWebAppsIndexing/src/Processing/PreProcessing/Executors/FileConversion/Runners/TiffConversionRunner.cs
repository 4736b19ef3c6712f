/*
 * Converts a TIFF stream into a PDF preview artefact. It sets the artefact's tool and type, opens
 * its stream, and passes the input and output streams to TiffToPdfConverter on a background task.
 */
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Pdf;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;

internal class TiffConversionRunner : IFileConversionRunner
{
    private readonly ILogger<TiffConversionRunner> _logger;

    public TiffConversionRunner(ILogger<TiffConversionRunner> logger)
    {
        _logger = logger;
    }

    public async Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken)
    {
        IArtefact artefact = context.CreateArtefact("pdf");
        artefact.Info.Tool = typeof(Administration.Pages.Indexing.PreProcessing.FileConversionStage).FullName;
        artefact.Info.Type = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";
        var pdfConverter = new TiffToPdfConverter(_logger);

        await using Stream output = artefact.Open();

        // Rewinds the output so the converter writes from the start of the stream.
        output.Position = 0;

        // Task.Run moves the synchronous conversion off the calling thread. The token only stops
        // the task from starting if cancellation has already been requested; it does not stop a
        // conversion that is running.
        await Task.Run(() => pdfConverter.Convert(input, output), cancellationToken);
        
        return new ConversionResult
        {
            Success = true,
        };
    }
}
