/*
 * Static helpers that send rendered output and failed input to their destinations.
 * OutputToTargetFile copies or moves a file to its target, or merges PDF or TIF pages into an
 * existing target. CopyOrRenderDocumentsToExceptionsFolder copies failed pages' original and
 * companion files to an exceptions folder when PagesContainUniqueSourceFiles allows it. Otherwise
 * it renders the pages to one TIF and copies the batch index and zone-exceptions files beside it.
 */
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Pdf;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Managers;

public static class DocumentOutputManager
{
  /// <summary>
  /// Prefers the page's own source file when its current location has a pdf extension, keeping the
  /// source page number and applied rotation. Otherwise it uses the first PDF alternate render with
  /// rotation 0, or returns null when neither exists.
  /// </summary>
  public static PdfPageSource OriginalPdfPageOrCurrent(this IDocumentPage page)
  {
    if (page.SourceDocument?.SourceFile?.CurrentLocation != null
        && PathUtil.FileHasExtension(page.SourceDocument.SourceFile.CurrentLocation, "pdf"))
    {
      return new PdfPageSource
      {
        Path = page.SourceDocument.SourceFile.CurrentLocation,
        PageNumber = page.SourcePageNumber,
        TransformRotation = page.RotationApplied
      };
    }

    var pdf_alt = page.AlternateRenders?.FirstOrDefault(alt => PathUtil.FileHasExtension(alt.Path, "pdf"));

    return pdf_alt != null
      ? new PdfPageSource { Path = pdf_alt.Path, PageNumber = pdf_alt.PageNumber, TransformRotation = 0 }
      : null;
  }

  /// <summary>
  /// Method that outputs a file from the source location to the target location
  /// Copies, moves and concatenates file at source location based on the properties passed as parameters
  /// to the method.
  /// </summary>
  /// <param name="output_file_type"></param>
  /// <param name="source_file_path"></param>
  /// <param name="target_file_path"></param>
  /// <param name="output_file_mode"></param>
  /// <param name="delete_source_file"></param>
  /// <param name="maintain_create_date"></param>
  /// <param name="source_file"></param>
  /// <param name="event_notifier"></param>
  /// <param name="logger"></param>
  /// <returns></returns>
  public static bool OutputToTargetFile(string output_file_type, string source_file_path, string target_file_path,
    OutputFileMode output_file_mode, bool delete_source_file, bool maintain_create_date,
    SourceFile? source_file, IEventNotifier event_notifier, ILogger logger)
  {
    // This is only a label for log and warning text: Append, Prepend, or Moving/Copying depending
    // on whether the source will be deleted.
    var file_mode = output_file_mode switch
    {
      OutputFileMode.Append => "Append",
      OutputFileMode.Prepend => "Prepend",
      _ => delete_source_file ? "Moving" : "Copying"
    };

    try
    {
      var success = false;

      // Upper-casing makes the PDF/TIF match case-insensitive. A null type becomes empty and falls
      // to the unsupported warning.
      output_file_type = output_file_type?.ToUpperInvariant() ?? string.Empty;

      // Merging happens only when the target already exists and the mode isn't Copy. Otherwise,
      // including Append or Prepend onto a missing target, the source is copied or moved over the
      // target.
      if (File.Exists(target_file_path) && output_file_mode != OutputFileMode.Copy)
      {
        switch (output_file_type)
        {
          case "PDF":
            success = PdfCombiner.AppendToPdf(source_file_path, target_file_path,
              output_file_mode == OutputFileMode.Prepend, event_notifier, logger);
            break;

          case "TIF":
            success = Core.Images.TifCombiner.AppendToTifStrict(source_file_path, target_file_path,
              output_file_mode == OutputFileMode.Prepend, event_notifier, logger);
            break;

          default:
            event_notifier.NotifyWarning(
              new NotificationEvent(file_mode + " to file is not supported for the current output file type " + output_file_type,
                file_mode + " to file not supported"));
            break;
        }

        // The source is deleted only after a successful merge, and the created date is never
        // applied on this path.
        if (success && delete_source_file)
        {
          Core.IO.FileDeleter.Instance.Delete(source_file_path);
        }
      }
      else
      {
        logger.LogInformation($"{file_mode} output file '{source_file_path}' to '{target_file_path}'");

        if (delete_source_file)
        {
          success = PriraTor.Core.IO.FileSystemUtil.MoveFileOver(source_file_path, target_file_path, logger);
        }
        else
        {
          success = PriraTor.Core.IO.FileSystemUtil.CopyFileOver(source_file_path,
            target_file_path, logger) == FileSystemResult.Ok;
        }

        if (!success)
        {
          event_notifier.NotifyWarning(new NotificationEvent(
            $"Error {file_mode.ToLower()} output file to target destination '{target_file_path}'",
            PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName));
        }

        // The created date is stamped only on copied or moved files, and only when a source file
        // is supplied.
        if (success && maintain_create_date && source_file != null)
        {
          ApplyCreatedDate(source_file, new[] { target_file_path }, logger);
        }
      }

      return success;
    }
    catch (Exception ex)
    {
      // Any exception is logged and turned into false, so callers see failures only through the
      // return value.
      logger.LogError("{ex}", ex);
      return false;
    }
  }

  /// <summary>
  /// Copies original documents that failed import render to the exceptions folder. If no original files are available then a
  /// fallback rendering of the original pages will occur. This fallback rendering ensures that document verification
  /// correctly recognises the exception as having been documents.
  /// </summary>
  public static string[] CopyOrRenderDocumentsToExceptionsFolder(Batch batch, IList<DocumentPage> pages, string exceptions_folder,
    CancellationToken cancellation_token,
    ILogger logger)
  {
    // Any page with a ScanSource forces the render path, even when its source files are unique.
    var has_virtual_sources = pages.Any(page => page.ScanSource != null);
    var exception_outputs = new List<string>();
    Directory.CreateDirectory(exceptions_folder);

    // Originals are copied only when no source file of these pages is used by other batch pages or
    // by completed documents.
    if (!has_virtual_sources && PagesContainUniqueSourceFiles(batch, pages))
    {
      logger.LogInformation("Outputting original documents to exception folder '" + exceptions_folder + "'");
      // Collects each page's main source file and companion files, drops nulls, and lets Distinct
      // remove repeated entries.
      var source_files = pages
        .Select(page => page.SourceDocument?.SourceFile)
        .Concat(pages.SelectMany(page => page.SourceDocument?.CompanionFiles ?? Enumerable.Empty<SourceFile>()))
        .Where(sf => sf != null)
        .Distinct();
      return CopyDocumentsToExceptionsFolder(exceptions_folder, source_files!, logger).ToArray();
    }

    logger.LogInformation("Outputting render of documents to exception folder '" + exceptions_folder + "'");
    var image_save_options = PriraTor.Core.Documents.ImportRendering.Images.ImageDocumentRenderUtil.FallbackImageSaveOptions();
    var pdf_image_options = PriraTor.Core.Documents.ImportRendering.Images.ImageDocumentRenderUtil.FallbackRenderPdfToImageOptions();
    var image_image_options = PriraTor.Core.Documents.ImportRendering.Images.ImageDocumentRenderUtil.FallbackRenderImageToImageOptions();
    var render_options = PriraTor.Core.Documents.ImportRendering.Text.TextDocumentRenderUtil.FallbackImageDocumentRenderOptions();
    var page_renderer_factory = new Documents.Renderers.Images.ImageDocumentRendererFactory(pdf_image_options, image_image_options, image_save_options, logger);
    // Rendering goes into a temp ExceptionRender folder, which the finally block deletes whether
    // or not rendering succeeds.
    var document_render_path = PathUtil.Combine(PriraTor.Core.Common.ApplicationInstance.TempFolder, "ExceptionRender");

    if (DirectoryUtil.Create(document_render_path, logger) != FileSystemResult.Ok)
    {
      throw new DirectoryNotFoundException("Unable to create directory '" + document_render_path + "'");
    }

    try
    {
      render_options.TempBuildFolder = document_render_path;
      var render_path = PathUtil.GenerateTempFilePath(document_render_path, "tif");
      var render_result = PriraTor.Core.Documents.Renderers.DocumentRenderer.Render(
        pages.Select(p => p.PageReference).ToArray(),
        render_path,
        page_renderer_factory,
        render_options,
        cancellation_token,
        logger);

      if (render_result.Success)
      {
        // The name comes from the first page's original file name with a .tif extension, e.g.
        // 'scan.pdf' becomes 'scan.tif'. Without one, a timestamped name is used.
        var exception_file_name = pages.First().SourceDocument?.SourceFile?.SourceDetails?.OriginalFileName;

        if (string.IsNullOrEmpty(exception_file_name))
        {
          exception_file_name = $"Exception_{DateTime.Now:yyyyMMdd_hhmmss}.tif";
        }
        else
        {
          exception_file_name = Path.ChangeExtension(exception_file_name, ".tif");
        }

        // The returned path, not the requested one, is recorded and used to name the companion
        // copies.
        var exception_file = CopyFileToExceptionsFolder(render_path,
          PathUtil.Combine(exceptions_folder, exception_file_name),
          logger);
        exception_outputs.Add(exception_file);
        logger.LogInformation("Output to exception file '" + exception_file + "'");

        // The index is copied beside the render, with the render's base name and its own
        // extension: 'scan.tif' plus 'idx.xml' gives 'scan.xml'.
        var batch_index = batch.PrimaryInputDocument?.IndexFile?.CurrentLocation;
        if (!string.IsNullOrEmpty(batch_index))
        {
          exception_outputs.Add(CopyFileToExceptionsFolder(batch_index,
            Path.ChangeExtension(exception_file, Path.GetExtension(batch_index)),
            logger));
        }

        var zone_exceptions = batch.PrimaryInputDocument?.ZoneExceptionsFile?.CurrentLocation;
        if (!string.IsNullOrEmpty(zone_exceptions))
        {
          exception_outputs.Add(CopyFileToExceptionsFolder(zone_exceptions,
            Path.ChangeExtension(exception_file, Path.GetExtension(zone_exceptions)),
            logger));
        }
      }
      else
      {
        // A failed render returns null, not an empty array, after the finally cleanup.
        return null;
      }
    }
    finally
    {
      Core.IO.DirectoryDeleter.DebugInstance.Delete(document_render_path);
    }

    return exception_outputs.ToArray();
  }

  public static IEnumerable<string> CopyDocumentsToExceptionsFolder(string exceptions_folder, IEnumerable<SourceFile> files_to_copy,
    ILogger logger)
  {
    // Each copy takes the file name of its original SourceLocation. The Select is lazy, so copying
    // happens only when the result is enumerated.
    Directory.CreateDirectory(exceptions_folder);
    return files_to_copy.Select(f =>
      CopyFileToExceptionsFolder(f.CurrentLocation, PathUtil.Combine(exceptions_folder, Path.GetFileName(f.SourceDetails.SourceLocation)), logger));
  }

  private static string CopyFileToExceptionsFolder(string source_file, string target_path, ILogger logger)
  {
    // An empty returned path counts as failure and is thrown as IOException, which propagates out
    // of both exception-folder methods.
    var path =
      PriraTor.Core.IO.FileSystemUtil.CopyFileUsingVersioning(source_file, target_path, logger);
    if (string.IsNullOrEmpty(path))
    {
      throw new IOException($"Failed to output '{source_file}' to '{target_path}'");
    }

    logger.LogInformation($"Copying '{source_file}' to '{path}'");
    return path;
  }

  public static bool PagesContainUniqueSourceFiles(Batch batch, IList<DocumentPage> pages)
  {
    var all_successful_pages_file_guids = batch.CompletedDocuments
      .SelectMany(cd => cd.Document.Pages.Select(page => page.SourceDocument?.SourceFile?.Guid));
    var other_pages_file_guids = batch.Pages()
      .Except(pages)
      .Select(page => page.SourceDocument?.SourceFile?.Guid)
      .Concat(all_successful_pages_file_guids)
      .Distinct()
      .ToArray();

    // Returns true when none of these pages' non-null source GUIDs appears elsewhere. Pages
    // without a source file are ignored, so pages with no source files give true.
    return !other_pages_file_guids
      .Intersect(pages.Select(page => page.SourceDocument?.SourceFile?.Guid))
      .Any(guid => guid != null);
  }

  public static void ApplyCreatedDate(ISourceFile source_file, IEnumerable<string> output_paths, ILogger logger)
  {
    // The metadata created date wins over the file's own CreatedDate. If both are null, only a
    // warning is logged, and First throws on empty output_paths.
    var created_date = source_file.MetaData?.CreatedDate ?? source_file.CreatedDate;

    if (created_date != null)
    {
      logger.LogInformation($"Applying created date '{created_date:u}'");
      foreach (var output_path in output_paths)
      {
        PriraTor.Core.IO.FileSystemUtil.SetFileCreationDateTime(output_path, (DateTime)created_date, logger);
      }
    }
    else
    {
      logger.LogWarning($"Unable to maintain created date on file '" + output_paths.First() +
                        "' as it has not been stored");
    }
  }
}
