/*
 * Converts a Word document to a PDF preview artefact and returns success with no metadata or
 * attachments.
 */
using Aspose.Words;
using Aspose.Words.Saving;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;

internal class WordDocumentConversionRunner : IFileConversionRunner
{
    public async Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken)
    {
        // Unlike the other runners, this load runs on the calling thread; only the PDF save is
        // offloaded to Task.Run.
        var document = new Document(input);

        var artefact = context.CreateArtefact("pdf");
        artefact.Info.Tool = typeof(FileConversionStage).FullName;
        artefact.Info.Type = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";

        await using (var stream = artefact.Open())
            await Task.Run(() => document.Save(stream, Aspose.Words.SaveFormat.Pdf), cancellationToken);

        return new ConversionResult
        {
            Success = true
        };
    }
}
