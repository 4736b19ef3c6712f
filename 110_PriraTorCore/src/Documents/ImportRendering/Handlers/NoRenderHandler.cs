/*
 * Produces one blank page for a document instead of rendering its content. It writes a minimal
 * white TIFF to a temporary file in the target folder and yields one result for page 1 of that
 * file, with the source recorded at page 0. It never opens the source, and its supported type
 * lists are empty.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class NoRenderHandler : IImportRenderHandler
{
    public string[] SupportedFileTypes { get; } = [];

    public string[] SupportedMimeTypes { get; } = [];

    private readonly ILogger _logger;

    public NoRenderHandler(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// This is an iterator: the TIFF is written and the ImagXpress instance created only when the
    /// caller starts enumerating. They are disposed once enumeration ends or the enumerator is
    /// disposed.
    /// </summary>
    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token)
    {
        var target_filepath = PathUtil.GenerateTempFilePath(render_options.TargetFolderPath, "tif");
        using var imagxpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();
        using var dummy_image = new ImageX(imagxpress, 1, 1, 1, Color.White);
        var save_options = new Drarivan.ImagXpressSdk.SaveOptions
        {
            Format = ImageXFormat.Tiff
        };
        _logger.LogDebug("Saving dummy page to \"" + target_filepath + "\"");
        dummy_image.Save(target_filepath, save_options);
        yield return new ImportRenderPageResult
        {
            OutputFile = new FilePageReference
            {
                Path = target_filepath,
                PageNumber = 1
            },
            SourceDocumentChain =
            [
                new ImportRenderSource
                {
                    SourceDocument = new FilePageReference
                    {
                        Path = source_path,
                        PageNumber = 0
                    }
                }
            ]
        };
    }
}
