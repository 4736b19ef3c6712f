/*
 * Applies the configured markup text to an uploaded document, using a writer that
 * IMarkupWriterFactory creates for the document's file extension. Apply reports its progress
 * through the events handler's status. It returns a FluentResults Ok when markup is disabled, when
 * the text is empty, when the extension is unsupported, or when the writer succeeds. It returns
 * Fail only when the writer's Write call returns false.
 */
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using FluentResults;
using Microsoft.Extensions.Logging;
using System.IO;

namespace PriraTor.Uploads.Markup;

public class UploadMarkup
{
    private readonly IMarkupWriterFactory _markupWriterFactory;
    private readonly UploadConfiguration _upload;
    private readonly IUploadEvents _eventsHandler;
    private readonly ILogger _logger;

    public UploadMarkup(IMarkupWriterFactory markup_writer_factory, UploadConfiguration upload, IUploadEvents events_handler, ILogger logger)
    {
        _markupWriterFactory = markup_writer_factory;
        _upload = upload;
        _eventsHandler = events_handler;
        _logger = logger;
    }

    public Result Apply(string document_path, PlaceholderReplacer placeholder_replacer)
    {
        if (NothingToDo())
        {
            return Result.Ok();
        }

        var file_ext = Path.GetExtension(document_path);

        if (_markupWriterFactory.IsSupported(file_ext))
        {
            _eventsHandler.SetStatus("Applying document markup");

            var markup_writer = _markupWriterFactory.Create(_upload, file_ext);

            _logger.LogDebug("Starting upload document markup");

            var markup_writer_result = markup_writer.Write(document_path, placeholder_replacer);

            _logger.LogDebug("Finished upload document markup");

            if (markup_writer_result)
            {
                _eventsHandler.SetStatus("Document markup completed successfully");

                return Result.Ok();
            }

            var failure_message = "Document markup failed";

            _eventsHandler.SetStatus(failure_message);

            return Result.Fail(failure_message);
        }

        // An unsupported extension is not an error: it is logged and treated as success, and the
        // status is left untouched.
        _logger.LogInformation("Skipping markup on unsupported file type: {filetype}", Path.GetExtension(document_path));

        return Result.Ok();
    }

    private bool NothingToDo()
    {
        // Work is done only when UseMarkup is true and MarkupText is non-empty; UseMarkup true
        // with MarkupText "" still counts as nothing to do.
        return !_upload.UseMarkup || string.IsNullOrEmpty(_upload.MarkupText);
    }
}
