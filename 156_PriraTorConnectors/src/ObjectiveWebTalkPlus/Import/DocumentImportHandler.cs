/*
 * Downloads one document's content to a file in the target folder, records its fields in a
 * matching XML file, and writes configured catalogue values back to the document depending on the
 * outcome. ExecuteAsync downloads first, then applies the success values, then re-reads the
 * document with its fields and latest version and serialises that to the XML. Any failure inside
 * that sequence marks the written files for deletion and applies the error values, logging their
 * own failures without throwing. It then rethrows, wrapped with the document id. Each catalogue
 * update builds a fresh provider and builder tied to the document id.
 */
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Security.AccessControl;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.ObjectiveEcmApi.Params;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    // This class DownloadDocument from the DMS and saves it to disk, along with its metadata in an accompanying xml file.
    internal class DocumentImportHandler : IDocumentImportHandler
    {
        private readonly ILogger _logger;
        private readonly EcmHttpClient _client;

        public string TargetFolder { get; }

        /// <summary>
        /// Either list may be null or empty, in which case the matching catalogue update is
        /// skipped.
        /// </summary>
        public IReadOnlyList<CatalogueFieldUpdate> FieldValuesToApplyOnSuccess { get; }
        public IReadOnlyList<CatalogueFieldUpdate> FieldValuesToApplyOnError { get; }

        public DocumentImportHandler(
            ILogger logger,
            EcmHttpClient client,
            CatalogueRepository catalogue_repository,
            string target_folder,
            IReadOnlyList<CatalogueFieldUpdate> update_catalogue_fields_on_success,
            IReadOnlyList<CatalogueFieldUpdate> update_catalogue_fields_on_error)
        {
            _logger = logger;
            _client = client;
            TargetFolder = target_folder;
            FieldValuesToApplyOnSuccess = update_catalogue_fields_on_success;
            FieldValuesToApplyOnError = update_catalogue_fields_on_error;
        }

        public async Task ExecuteAsync(ResponseEDocument document_info, IProgress<int> progress, CancellationToken cancellation_token)
        {
            var latest_doc_version = (ResponseDocumentVersion)document_info.LatestOpenableVersion;

            _logger.LogInformation($"Found document: Id='{document_info.Id}' VersionNumber='{latest_doc_version.Revision}' VersionLabel='{latest_doc_version.VersionLabel}' Name='{document_info.Name}'");

            // Create the files

            string document_file_name_base_without_extension = $"{document_info.Id}_{latest_doc_version.Id}";
            // The name is the document id, an underscore, the version id and the version's
            // extension with leading dots removed; for example, ids 12 and 34 with extension
            // ".pdf" give "12_34.pdf".
            string document_file_name_without_extension = $"{document_file_name_base_without_extension}.{latest_doc_version.Extension.TrimStart('.')}";
            String document_file_path = new UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(Path.Combine(TargetFolder, document_file_name_without_extension), 0);

            _logger.LogInformation("Creating file stream '" + document_file_path + "'");
            // CreateNew makes this fail if the path already exists. Because it sits outside the
            // try, such a failure skips both the error catalogue update and the wrapping below.
            // FileShare.None keeps other handles off the file until it is closed.
            using (FileStream document_stream = new FileInfo(document_file_path).Create(System.IO.FileMode.CreateNew, FileSystemRights.Read | FileSystemRights.Write | FileSystemRights.Delete, FileShare.None, 4096, FileOptions.None, null))
            {
                try
                {
                    await _client.DownloadDocument(document_info.Id, document_stream).ConfigureAwait(false);

                    // Cancel before applying the catalogue values
                    cancellation_token.ThrowIfCancellationRequested();

                    // Runs before the metadata fetch, so the document is read back only after the
                    // success values were sent. If a later step fails, the error values are
                    // applied as well.
                    await OnDownloadSucceeded(document_info).ConfigureAwait(false);

                    // Fetch the document info separately
                    var get_options = new GetDocumentOptions
                    {
                        Expand = new string[] {
                            "LatestOpenableVersion",
                            "Fields"
                        }
                    };
                    _logger.LogInformation("Fetching document info: Id=" + document_info.Id);
                    var document_metadata = await _client.GetDocument(document_info.Id, get_options).ConfigureAwait(false);

                    // The XML shares the document file's path with only the extension changed, and
                    // FileMode.Create overwrites an existing XML there.
                    string metadata_xml_file_path = Path.ChangeExtension(document_file_path, ".xml");
                    using (var metadata_stream = new FileInfo(metadata_xml_file_path).Create(System.IO.FileMode.Create, FileSystemRights.Read | FileSystemRights.Write | FileSystemRights.Delete, FileShare.None, 4096, FileOptions.None, null))
                    {
                        try
                        {
                            _logger.LogInformation("Writing document metadata to XML '" + metadata_xml_file_path + "'");
                            MetadataXmlSerialiser metadata_serialiser = new MetadataXmlSerialiser(_logger);
                            metadata_serialiser.Serialise(document_metadata, metadata_stream);
                        }
                        catch
                        {
                            // Delete the partially written metadata file when the stream is disposed
                            new StreamHelper(_logger).SetStreamToBeDeletedOnClose(metadata_stream);
                            // Rethrowing sends the failure to the outer catch, which also marks
                            // the downloaded document for deletion.
                            throw;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A cancellation thrown above also lands here and is wrapped like any other
                    // failure, with the OperationCanceledException as the inner exception.
                    _logger.LogWarning(ex, ex.ToString());
                    new StreamHelper(_logger).SetStreamToBeDeletedOnClose(document_stream);

                    // Awaited before the wrap so the error values are written back first. The
                    // NoThrow wrapper keeps a failure here from replacing the original exception.
                    await OnDownloadFailedNoThrow(document_info).ConfigureAwait(false);

                    // Wrap exceptions to allow the caller to catch and log with document details
                    throw new Exception($"Import document {document_info.Id} failed", ex);
                }
            }
        }

        /// <summary>
        /// Returns early when no success values are configured. Otherwise it resolves catalogue ids
        /// against the document's own catalogue values and sends all grouped updates in one call.
        /// Its exceptions propagate into the catch in ExecuteAsync.
        /// </summary>
        private async Task OnDownloadSucceeded(ResponseEDocument document_info)
        {
            if (FieldValuesToApplyOnSuccess is null || FieldValuesToApplyOnSuccess.Count == 0)
                return;

            // Update catalogue values after successful download
            _logger.LogInformation("Building success catalogue values for document {DocumentId}", document_info.Id);
            var catalogue_values_provider = new ObjectCatalogueValuesProvider(_logger, _client, document_info.Id);
            var catalogue_builder = new CatalogueUpdatesBuilder(catalogue_values_provider, _logger);

            IList<RequestCatalogue> catalogue_request = await catalogue_builder.Build(FieldValuesToApplyOnSuccess, CancellationToken.None).ConfigureAwait(false);

            _logger.LogInformation("Applying success catalogue values to document {DocumentId}", document_info.Id);
            await _client.UpdateDocumentCatalogueValues(document_info.Id, true, catalogue_request).ConfigureAwait(false);
        }

        /// <summary>
        /// Mirrors OnDownloadSucceeded but uses the error list; it is reached only through
        /// OnDownloadFailedNoThrow.
        /// </summary>
        private async Task OnDownloadFailed(ResponseEDocument document_info)
        {
            if (FieldValuesToApplyOnError is null || FieldValuesToApplyOnError.Count == 0)
                return;

            // Update catalogue values on error
            _logger.LogInformation("Building error catalogue values for document {DocumentId}", document_info.Id);
            var catalogue_values_provider = new ObjectCatalogueValuesProvider(_logger, _client, document_info.Id);
            var catalogue_builder = new CatalogueUpdatesBuilder(catalogue_values_provider, _logger);

            IList<RequestCatalogue> catalogue_request = await catalogue_builder.Build(FieldValuesToApplyOnError, CancellationToken.None).ConfigureAwait(false);

            _logger.LogInformation("Applying error catalogue values to document {DocumentId}", document_info.Id);
            await _client.UpdateDocumentCatalogueValues(document_info.Id, true, catalogue_request).ConfigureAwait(false);
        }

        /// <summary>
        /// Logs and discards any exception, so a failure to record the error state does not mask
        /// the import failure being reported.
        /// </summary>
        private async Task OnDownloadFailedNoThrow(ResponseEDocument document_info)
        {
            try
            {
                await OnDownloadFailed(document_info).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                // Swallow
            }
        }
    }
}
