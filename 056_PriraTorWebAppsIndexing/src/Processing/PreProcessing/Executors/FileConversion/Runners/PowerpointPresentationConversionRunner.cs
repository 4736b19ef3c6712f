/*
 * Loads a PowerPoint presentation with Aspose.Slides off the calling thread and saves it as a PDF
 * preview artefact through context.CreateArtefact. The presentation is disposed when done. The
 * result reports success with no metadata or attachments, so the executor's recursive queue gets
 * nothing more from this runner.
 */
using Aspose.Slides;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;

internal class PowerpointPresentationConversionRunner : IFileConversionRunner
{
    public async Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken)
    {
        var presentation = await Task.Run(() => new Presentation(input), cancellationToken);
        using (presentation)
        {
            var artefact = context.CreateArtefact("pdf");
            artefact.Info.Tool = typeof(FileConversionStage).FullName;
            artefact.Info.Type = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";

            await using (var stream = artefact.Open())
                await Task.Run(() => presentation.Save(stream, Aspose.Slides.Export.SaveFormat.Pdf), cancellationToken);

            return new ConversionResult
            {
                Success = true
            };
        }

    }
}
