/*
 * Merges one document into another of the same format, supporting TIFF and PDF. It checks that
 * both files exist and that the extensions match, then delegates to the TIFF or PDF combiner,
 * passing whether the source goes before or after the target's pages. Every failure, including
 * exceptions, is logged and reported as false rather than thrown.
 */
namespace PriraTor.Core.Integrations.Connectors
{
  using System;
  using System.IO;
  using Microsoft.Extensions.Logging;
  using PriraTor.Connectors.Sdk;
  using PriraTor.Core.Common.Notifications;
  using PriraTor.Core.Images;
  using PriraTor.Core.Pdf;
  using PriraTor.IO;

  internal class DocumentCombiner : IDocumentCombiner
  {
    /// <summary>
    /// Either spelling counts as TIFF, so a .tif source may merge into a .tiff target.
    /// </summary>
    private static readonly string[] TIF_EXTENSIONS = ["tif", "tiff"];
    private const string PDF_EXTENSION = "pdf";

    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;

    public DocumentCombiner(IEventNotifier event_notifier, ILogger logger)
    {
      _eventNotifier = event_notifier;
      _logger = logger;
    }


    /// <summary>
    /// Explicit interface implementation: reachable only through an IDocumentCombiner reference.
    /// </summary>
    bool IDocumentCombiner.MergeDocuments(string source_file, string target_file, MergeActions merge_action)
    {
      try
      {
        _logger.LogInformation($"Merging document '{source_file}' to '{target_file}', action = {merge_action}");

        // Both existence checks come before the format check, so a missing file is reported even
        // if its extension is unsupported.
        if (!File.Exists(source_file))
        {
          _logger.LogError("MergeDocuments() - Source file does not exist: " + source_file);
          return false;
        }

        if (!File.Exists(target_file))
        {
          _logger.LogError("MergeDocuments() - Target file does not exist: " + target_file);
          return false;
        }

        // Only Prepend puts the source first; any other MergeActions value appends.
        var prepend = merge_action == MergeActions.Prepend;


        // The source extension picks the format and the target must match; a .tif source with a
        // .pdf target returns false without touching either file.
        if (PathUtil.FileHasExtension(source_file, TIF_EXTENSIONS))
        {
          if (!PathUtil.FileHasExtension(target_file, TIF_EXTENSIONS))
          {
            _logger.LogError($"MergeDocuments() - Target file extension '{Path.GetExtension(target_file)}' does not match source file extension '{Path.GetExtension(source_file)}'");
            return false;
          }

          // Uses the strict TIFF append; its boolean result is passed back unchanged.
          if (TifCombiner.AppendToTifStrict(source_file, target_file, prepend, _eventNotifier, _logger))
          {
            _logger.LogInformation("Merge documents successful");
            return true;
          }
          else
          {
            _logger.LogWarning("Merge documents failed");
            return false;
          }
        }
        else if (PathUtil.FileHasExtension(source_file, PDF_EXTENSION))
        {
          if (!PathUtil.FileHasExtension(target_file, PDF_EXTENSION))
          {
            _logger.LogError($"MergeDocuments() - Target file extension '{Path.GetExtension(target_file)}' does not match source file extension '{Path.GetExtension(source_file)}'");
            return false;
          }

          // As with TIFF, the PDF combiner's boolean result becomes the return value.
          if (PdfCombiner.AppendToPdf(source_file, target_file, prepend, _eventNotifier, _logger))
          {
            _logger.LogInformation("Merge documents successful");
            return true;
          }
          else
          {
            _logger.LogWarning("Merge documents failed");
            return false;
          }
        }
        else
        {
          // Anything other than TIFF or PDF is rejected before any file is opened.
          _logger.LogError("MergeDocuments() - Source file extension '" + Path.GetExtension(source_file) + "' is not supported");
          return false;
        }

      }
      catch (Exception ex)
      {
        // Exceptions from the combiners or file checks are logged and become false.
        _logger.LogError("{ex}", ex);
        return false;
      }
    }
  }
}
