/*
 * Updates an existing ECM document through EcmHttpClient in one of four ways: adding a new version
 * from a local file, appending a local file to the downloaded current content and adding the
 * result as a version, replacing content in place, or changing metadata only. The version path
 * reads a document snapshot, applies catalogue values, creates a version, releases the file into
 * it and then sets name, comment and note. If the release step fails, it asks the server to revert
 * the document. Failures are mostly reported through Success/ErrorMessage tuples, but
 * AddNewVersionAndUpdateMetadata lets errors from calls outside its release block propagate.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using PriraTor.ObjectiveEcmApi.Models.Requests;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
  class DocumentUpdater
  {
    readonly ILogger _logger;

    readonly EcmHttpClient _objectiveClient;

    public DocumentUpdater(ILogger logger, EcmHttpClient objective_client,
      CatalogueRepository catalogue_repository)
    {
      _logger = logger;
      _objectiveClient = objective_client;
    }

    public Task<(bool Success, ResponseDocumentVersion Version, string ErrorMessage)>
      AddNewVersion(string document_path, string document_id, UpdateDocumentOptions options)
    {
      _logger.LogInformation("Adding new version to existing document {DocumentId}",
        document_id);
      // The callee takes the id before the path, which is the reverse of this method's parameter
      // order.
      return this.AddNewVersionAndUpdateMetadata(document_id, document_path, options);
    }

    /// <summary>
    /// Downloads the current content into a unique temp file and has the combiner merge the local
    /// file with it. It then releases the temp file as a new version, so the combiner's result is
    /// expected to be in that file.
    /// </summary>
    public async Task<(bool Success, ResponseDocumentVersion Version, string ErrorMessage)>
      AppendDocument(IDocumentCombiner document_combiner, string document_path,
        string document_id, UpdateDocumentOptions options)
    {
      _logger.LogInformation("Appending to existing document {DocumentId}",
        document_id);
      // For example, "report.docx" gives "docx", so the temp file keeps the same file type.
      var file_extension = Path.GetExtension(document_path).TrimStart('.');
      var temp_file_path = GenerateTempFilePath(Path.GetTempPath(), file_extension);
      try
      {
        _logger.LogInformation("Creating file stream '{FilePath}'", temp_file_path);
        // CreateNew fails if the path appeared after the uniqueness check, and FileShare.None
        // keeps other processes out of the file while it downloads.
        using (var document_stream = new FileInfo(temp_file_path).Create(FileMode.CreateNew,
          FileSystemRights.CreateFiles | FileSystemRights.AppendData
          | FileSystemRights.ReadData | FileSystemRights.ReadExtendedAttributes
          | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes
          | FileSystemRights.WriteAttributes | FileSystemRights.Delete
          | FileSystemRights.ReadPermissions,
          FileShare.None, 4096, FileOptions.None, null))
        {
          try
          {
            await _objectiveClient.DownloadDocument(document_id, document_stream)
              .ConfigureAwait(false);
          }
          catch (Exception e)
          {
            _logger.LogWarning(e, e.ToString());
            var safe_file_deleter = new StreamHelper(_logger);
            // The stream is marked for deletion on close, and the using block closes it before
            // this return completes.
            safe_file_deleter.SetStreamToBeDeletedOnClose(document_stream);
            return (Success: false, Version: null, ErrorMessage: "Unable to download document '"
              + document_id + "'");
          }
        }
        // This runs only after the using block has closed the temp file, which was opened with
        // FileShare.None.
        var merged = document_combiner.MergeDocuments(document_path, temp_file_path,
          default(MergeActions));
        if (!merged)
        {
          return (Success: false, Version: null, ErrorMessage: "Unable to append document");
        }
        return await this.AddNewVersionAndUpdateMetadata(document_id, temp_file_path, options)
          .ConfigureAwait(false);
      }
      finally
      {
        // Runs on every path, including the failed-download return and any thrown exception.
        var file_deleter = new InformationLoggedSafeFileDeleter(_logger);
        file_deleter.Delete(temp_file_path);
      }
    }

    /// <summary>
    /// Tries random names with the given extension until one matches no existing file or directory.
    /// If 100 candidates are all taken, the next attempt throws IOException instead of looping
    /// forever.
    /// </summary>
    static string GenerateTempFilePath(string folder_path, string extension)
    {
      string file_path;
      int counter = 0;
      do
      {
        var file_name = Path.GetRandomFileName();
        var file_name_with_extension = Path.ChangeExtension(file_name, extension);
        file_path = Path.Combine(folder_path, file_name_with_extension);
        ++counter;
        if (counter > 100)
        {
          throw new IOException("Unable to create a unique temporary file name under path '"
            + folder_path + "'.");
        }
      } while (Exists(file_path));
      return file_path;
    }

    static bool Exists(string item_path)
    {
      return Directory.Exists(item_path) || File.Exists(item_path);
    }

    /// <summary>
    /// Uploads the file into the existing document with UploadContentOnly set, without calling
    /// CreateDocumentVersion, and then applies metadata. Any exception from either step comes back
    /// as a failed result.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> ReplaceDocument(string document_path,
      string document_id, UpdateDocumentOptions options)
    {
      try
      {
        _logger.LogInformation("Replace exisiting document {DocumentId}", document_id);
        using (var stream = File.OpenRead(document_path))
        {
          var release = new RequestDocumentRelease
          {
            FileName = Path.GetFileName(document_path),
            Content = stream,
            UploadContentOnly = true
          };
          await _objectiveClient.ReleaseDocument(document_id, release).ConfigureAwait(false);
          await this.UpdateDocumentMetadataCore(document_id, options).ConfigureAwait(false);
          return (Success: true, ErrorMessage: null);
        }
      }
      catch (Exception e)
      {
        _logger.LogWarning(e, e.ToString());
        return (Success: false, ErrorMessage: e.Message);
      }
    }

    /// <summary>
    /// The snapshot is read before the new version exists, so ShouldPublishDocument compares
    /// version numbers as they stood before this upload. Only the release block is guarded: a
    /// failure there triggers a revert. Errors from the snapshot, catalogue, version creation,
    /// rename, comment or note calls propagate to the caller.
    /// </summary>
    async Task<(bool Success, ResponseDocumentVersion Value, string ErrorMessage)>
      AddNewVersionAndUpdateMetadata(string document_id, string document_path,
      UpdateDocumentOptions options)
    {
      _logger.LogInformation("Getting document info {DocumentId}", document_id);
      var document_snapshot = await _objectiveClient.GetDocument(document_id, null)
        .ConfigureAwait(false);
      // Catalogue values are written before the version is created, so they stay in place even if
      // the later release is reverted.
      if (options.CatalogueFields?.Any() == true)
      {
        await this.UpdateCatalogueValues(document_id, options.CatalogueFields)
          .ConfigureAwait(false);
      }

      var version_request = new RequestDocumentVersionCreate
      {
        DocumentId = document_id,
        Reason = options.ReasonForChange
      };
      _logger.LogInformation("Creating new version of document {DocumentId}", document_id);
      var document_version = await _objectiveClient.CreateDocumentVersion(version_request)
        .ConfigureAwait(false);
      try
      {
        _logger.LogInformation("Opening read-only file stream '{DocumentPath}'", document_path);
        using (var stream = File.OpenRead(document_path))
        {
          var release = new RequestDocumentRelease
          {
            FileName = Path.GetFileName(document_path),
            Content = stream
          };
          if (!string.IsNullOrEmpty(options.Comment))
          {
            release.VersionComment = options.ReasonForChange;
            _logger.LogInformation("Version Comment = '" + options.ReasonForChange + "'");
          }
          // On this path the corporate value travels with the release request rather than through
          // the separate corporate value call that UpdateDocumentMetadataCore uses.
          if (options.CorporateValue.HasValue)
          {
            release.CorporateValue = options.CorporateValue.Value;
            _logger.LogInformation($"Corporate Value = '{release.CorporateValue}'");
          }
          // When Status is unset, Publish keeps whatever default the request type gives it.
          if (options.Status.HasValue)
          {
            release.Publish = this.ShouldPublishDocument(options.Status.Value,
              document_snapshot);
            _logger.LogInformation("Publish = '{Publish}'", release.Publish);
          }
          _logger.LogInformation("Releasing document version {VersionId}. FileLength={Length}",
            document_version.Id, ByteFormatter.FormatValue(stream.Length, ByteFormats.Auto,
              "#,##0", "#,##0.0"));
          await _objectiveClient.ReleaseDocumentVersion(document_version.Id, release)
            .ConfigureAwait(false);
        }
      }
      catch (Exception ex)
      {
        _logger.LogWarning(ex, ex.ToString());
        // A version was already created before the failing release, so the document is asked to go
        // back to its previous version. A failure of the revert itself is only logged.
        await this.RevertDocumentNoThrow(document_id).ConfigureAwait(false);
        return (false, null, ex.Message);
      }
      // These steps run only after a successful release, so a failed upload leaves the name,
      // comment and note unchanged.
      if (!string.IsNullOrEmpty(options.NewName))
      {
        _logger.LogInformation("Renaming document to '{NewName}'", options.NewName);
        var rename = new RequestRename { Name = options.NewName };
        await _objectiveClient.PutDocumentsNameByIdAsync(document_id, rename)
          .ConfigureAwait(false);
      }
      if (!string.IsNullOrEmpty(options.Comment))
      {
        _logger.LogInformation("Setting document comment = '{Comment}'", options.Comment);
        var comment = new RequestComment { Comment = options.Comment };
        await _objectiveClient.PutDocumentsCommentByIdAsync(document_id, comment)
          .ConfigureAwait(false);
      }
      if (!string.IsNullOrEmpty(options.Note))
      {
        _logger.LogInformation("Setting document note = '{Note}'", options.Note);
        var note = new RequestNote { Note = options.Note };
        await _objectiveClient.PutDocumentsNoteByIdAsync(document_id, note).ConfigureAwait(false);
      }
      return (true, document_version, null);
    }

    /// <summary>
    /// Metadata-only update with no content upload; any exception is caught and returned as a
    /// failed result.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> UpdateDocumentMetadata(
      string document_id, UpdateDocumentOptions options)
    {
      try
      {
        _logger.LogInformation("Updating document metadata. DocumentId={DocumentId}", document_id);
        await this.UpdateDocumentMetadataCore(document_id, options).ConfigureAwait(false);
        return (Success: true, ErrorMessage: null);
      }
      catch (Exception e)
      {
        _logger.LogWarning(e, e.ToString());
        return (Success: false, ErrorMessage: e.Message);
      }
    }

    /// <summary>
    /// Applies catalogue values, then name, comment, note and corporate value, each only when set.
    /// The first failing call stops the rest and leaves earlier changes in place.
    /// </summary>
    async Task UpdateDocumentMetadataCore(string document_id, UpdateDocumentOptions options)
    {
      if (options.CatalogueFields?.Any() == true)
      {
        await this.UpdateCatalogueValues(document_id, options.CatalogueFields)
          .ConfigureAwait(false);
      }

      if (!string.IsNullOrEmpty(options.NewName))
      {
        _logger.LogInformation("Renaming document to '{NewName}'", options.NewName);
        var rename = new RequestRename { Name = options.NewName };
        await _objectiveClient.PutDocumentsNameByIdAsync(document_id, rename)
          .ConfigureAwait(false);
      }
      if (!string.IsNullOrEmpty(options.Comment))
      {
        _logger.LogInformation("Setting document comment = '{Comment}'", options.Comment);
        var comment = new RequestComment { Comment = options.Comment };
        await _objectiveClient.PutDocumentsCommentByIdAsync(document_id, comment)
          .ConfigureAwait(false);
      }
      if (!string.IsNullOrEmpty(options.Note))
      {
        _logger.LogInformation("Setting document note = '{Note}'", options.Note);
        var note = new RequestNote { Note = options.Note };
        await _objectiveClient.PutDocumentsNoteByIdAsync(document_id, note).ConfigureAwait(false);
      }
      if (options.CorporateValue.HasValue)
      {
        _logger.LogInformation("Setting document corporate value = '{CorporateValue}'",
          options.CorporateValue);
        var corporate_value = new RequestCorporateValue { CorporateValue = options.CorporateValue.Value };
        await _objectiveClient.PutDocumentsCorporatevalueByIdAsync(document_id, corporate_value)
          .ConfigureAwait(false);
      }
    }

    async Task UpdateCatalogueValues(string document_id, System.Collections.Generic.IList<RequestCatalogue> catalogue_updates)
    {
      _logger.LogInformation("Applying catalogue values to document {DocumentId}",
        document_id);
      // All catalogue updates are sent to the server in a single call.
      await _objectiveClient.UpdateDocumentCatalogueValues(document_id,
        true, catalogue_updates).ConfigureAwait(false);
    }

    /// <summary>
    /// Publish always publishes and Draft never does. Current publishes only if the snapshot's
    /// current version equalled its last published version, so 4 and 4 gives true while 5 and 4
    /// gives false.
    /// </summary>
    bool ShouldPublishDocument(DocumentStates document_state, ResponseEDocument document)
    {
      switch (document_state)
      {
        case DocumentStates.Publish:
          return true;
        case DocumentStates.Draft:
          return false;
        case DocumentStates.Current:
          _logger.LogInformation(
            "Checking if current version is published: CurrentVersionId={CurrentVersionId}, LastPublishedVersionId={PublishedVersionId}",
            document.CurrentVersionNumber, document.LastPublishedVersionNumber);
          return document.CurrentVersionNumber == document.LastPublishedVersionNumber;
        default:
          throw new ArgumentException($"Document state '{document_state}' is not supported");
      }
    }

    /// <summary>
    /// Catches and logs every exception so the caller can still return its original failure
    /// message.
    /// </summary>
    async Task RevertDocumentNoThrow(string document_id)
    {
      try
      {
        _logger.LogWarning("Reverting document " + document_id + " to previous version");
        await _objectiveClient.RevertDocument(document_id).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        _logger.LogWarning(e, e.ToString());
      }
    }
  }
}
