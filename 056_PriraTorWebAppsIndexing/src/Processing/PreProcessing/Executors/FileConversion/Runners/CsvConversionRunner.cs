/*
 * Loads CSV input into an Aspose.Cells workbook off the calling thread and auto-fits the column
 * widths of the first worksheet. It then saves the workbook as a PDF preview artefact named
 * through context.CreateArtefact. The result reports success with no metadata or attachments.
 */
using Aspose.Cells;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;

internal class CsvConversionRunner : IFileConversionRunner
{
    public async Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken)
    {
        // With Task.Run, the token only stops work that has not started yet; a running load is not
        // interrupted.
        var workbook = await Task.Run(() => new Workbook(input), cancellationToken);
        using (workbook)
        {
            workbook.Worksheets[0].AutoFitColumns();

            var artefact = context.CreateArtefact("pdf");
            artefact.Info.Tool = typeof(FileConversionStage).FullName;
            artefact.Info.Type = "http://norvetra.prirator.com.au/bundle/artefacts/type/preview";

            await using (var stream = artefact.Open())
                await Task.Run(() => workbook.Save(stream, Aspose.Cells.SaveFormat.Pdf), cancellationToken);

            return new ConversionResult
            {
                Success = true
            };
        }

    }
}
