/*
 * Renders spreadsheets by saving them as a temporary PDF with Aspose.Cells, then passing that PDF
 * to whichever handler the render options pick for it. Each page result from that handler has the
 * spreadsheet appended to its source chain. Failures are wrapped in ImportRenderException, except
 * import-render, cancellation and page-limit exceptions, which pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Aspose.Cells;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class ExcelImportRenderHandler : IImportRenderHandler
{
    public string[] SupportedFileTypes { get; } =
    [
        ".ods",
        ".ots",
        ".xls",
        ".xlt",
        ".xla",
        ".xlsx",
        ".xltx",
        ".xlsm",
        ".xltm",
        ".xlsb"
    ];

    public string[] SupportedMimeTypes { get; } =
    [
        "application/vnd.ms-excel",
        "application/vnd.oasis.opendocument.spreadsheet",
        "application/vnd.oasis.opendocument.spreadsheet-template",
        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
        "application/vnd.openxmlformats-officedocument.spreadsheetml.template",
        "application/vnd.ms-excel.sheet.macroEnabled.12",
        "application/vnd.ms-excel.template.macroEnabled.12",
        "application/vnd.ms-excel.sheet.binary.macroEnabled.12"
    ];

    /// <summary>
    /// Only Resolution is read here; it becomes the resolution used when the intermediate PDF is
    /// rasterised.
    /// </summary>
    private readonly OfficeImportRenderOptions _options;
    private readonly ILogger _logger;

    public ExcelImportRenderHandler(OfficeImportRenderOptions office_render_options, ILogger logger)
    {
        _options = office_render_options;
        _logger = logger;
    }

    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token)
    {
        try
        {
            // The Aspose license is loaded from a file name on every call, before the workbook is
            // opened.
            var license = new License();
            license.SetLicense("Aspose.Total.lic");
            _logger.LogInformation("Opening Excel file for rendering '{source_path}'", source_path);
            var worbook = new Workbook(source_path);
            var saveOptions = new PdfSaveOptions();
            // The intermediate PDF goes into the caller's target folder, next to the rendered
            // output, under a generated name.
            var temp_filepath = PathUtil.GenerateTempFilePath(render_options.TargetFolderPath, "pdf");
            _logger.LogInformation("Rendering to: {temp_filepath}", temp_filepath);
            worbook.Save(temp_filepath, saveOptions);
            // The follow-on handler is chosen from the temporary PDF's path, not from the original
            // spreadsheet path.
            IImportRenderHandler next_handler = render_options.NextRenderHandler(temp_filepath);
            // The options are cloned before the override is set, so the caller's options object
            // keeps its own resolution setting.
            ImportRenderOptions import_render_options = render_options.Clone();
            import_render_options.PdfRenderResolutionOverride = _options.Resolution;
            IEnumerable<ImportRenderPageResult> returned_render_results = next_handler.Render(temp_filepath, import_render_options, item_progress_factory, cancellation_token);
            // Select is deferred, so ApplySourceDocument runs only as the caller enumerates the
            // results.
            return returned_render_results.Select(r => ApplySourceDocument(r, source_path));
        }
        catch (Exception ex) when (ex is ImportRenderException or OperationCanceledException or PageRenderOverLimitException)
        {
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw new ImportRenderException(source_path, $"Failed to render '{source_path}'", ex);
        }
    }

    /// <summary>
    /// Mutates the given result by adding the spreadsheet at page 0 to the end of its source chain,
    /// then returns the same object.
    /// </summary>
    private ImportRenderPageResult ApplySourceDocument(ImportRenderPageResult render_result, string source_path)
    {
        render_result.SourceDocumentChain.Add(new ImportRenderSource
        {
            SourceDocument = new FilePageReference(0, source_path)
        });
        return render_result;
    }
}
