/*
 * Loads an Excel workbook off the calling thread and saves the whole workbook as a PDF preview
 * artefact. The result reports success with no metadata or attachments. It matches the CSV runner
 * except that no column widths are adjusted.
 */
using Aspose.Cells;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.Runners;

internal class ExcelSpreadsheetConversionRunner : IFileConversionRunner
{
    public async Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken)
    {
        var workbook = await Task.Run(() => new Workbook(input), cancellationToken);
        using (workbook)
        {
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
