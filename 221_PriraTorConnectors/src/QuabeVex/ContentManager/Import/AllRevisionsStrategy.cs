/*
 * Downloads a document and a metadata XML file for every revision of one record, reusing files
 * that earlier runs already wrote. It asks the client for the record's revisions and walks them in
 * ascending revision order. Revisions whose files already exist are reopened, and the rest are
 * fetched, downloaded and described in turn. A second pass then deletes local revisions the server
 * no longer lists. Every bundle opened or created is disposed at the end. Failures are thrown to
 * the caller instead of being returned as a failed Result.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using FluentResults;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

/// <summary>
///     Retrieves documents for all revisions of the record. Each document is saved with the revision number appended
///     to the filename. If a revision that exists in Content Manager is not found in a previous run, then it will be
///     downloaded. A metadata XML file is also created for each downloaded revision.
/// </summary>
internal sealed class AllRevisionsStrategy : IDocumentRetrievalStrategy
{
    /// <summary>
    /// Built-in property set requested for each revision's metadata; it is converted to names and
    /// merged with the configured extra properties once, in the constructor.
    /// </summary>
    static readonly PropertyIds[] IMPORT_RECORD_PROPERTIES =
    [
        PropertyIds.UniqueID,
        PropertyIds.Title,
        PropertyIds.UriKey,
        PropertyIds.RecordNumber,
        PropertyIds.RecordType,
        PropertyIds.Dates,
        PropertyIds.ContainerSecurityLevel,
        PropertyIds.Owner,
        PropertyIds.OwnerLogin,
        PropertyIds.OwnerShort,
        PropertyIds.OwnerShortAndLogin,
        PropertyIds.CreatedBy,
        PropertyIds.CreatedByLogin,
        PropertyIds.CreatedByShort,
        PropertyIds.CreatedByShortAndLogin,
        PropertyIds.DateCreated,
        PropertyIds.DateModified,
        PropertyIds.PrimaryContactString,
        PropertyIds.PrimaryContactAddressRole,
        PropertyIds.StandardOwner,
        PropertyIds.StandardOwnerLogin,
        PropertyIds.StandardOwnerShort,
        PropertyIds.StandardOwnerShortAndLogin,
        PropertyIds.ExternalVersion,
        PropertyIds.ExternalTitle,
        PropertyIds.ExternalVolume,
        PropertyIds.HomeLocation,
        PropertyIds.HomeLocationName,
        PropertyIds.HomeLocationLogin,
        PropertyIds.HomeLocationShort,
        PropertyIds.HomeLocationShortAndLogin,
        PropertyIds.BarcodeString,
        PropertyIds.ExtendedType,
        PropertyIds.IsLocationRequestOutstanding,
        PropertyIds.LocationSecurityLevel,
        PropertyIds.ExtendedNumber,
        PropertyIds.MediaFormat,
        PropertyIds.CurrentLocation,
        PropertyIds.CurrentLocationUri,
        PropertyIds.CurrentLocationName,
        PropertyIds.CurrentLocationLogin,
        PropertyIds.CurrentLocationShort,
        PropertyIds.CurrentLocationShortAndLogin,
        PropertyIds.CurrentLocationDate,
        PropertyIds.CurrentLocationOwnerDateReceived,
        PropertyIds.LocationStandardOwner,
        PropertyIds.LocationStandardOwnerUri,
        PropertyIds.LocationStandardOwnerName,
        PropertyIds.LocationStandardOwnerLogin,
        PropertyIds.LocationStandardOwnerShort,
        PropertyIds.LocationStandardOwnerShortAndLogin,
        PropertyIds.NumberOfReviews,
        PropertyIds.DateLastReviewed,
        PropertyIds.ReviewCommentsAsString,
        PropertyIds.IsCompleted,
        PropertyIds.DateDue,
        PropertyIds.AccessControlList,
        PropertyIds.AccessControlListAsString,
        PropertyIds.PaperLinkAsString,
        PropertyIds.NumberText
    ];

    private readonly TrimClient _client;
    private readonly RecordRevisionFileBundleFactory _bundleFactory;
    private readonly RecordMetadataXmlWriter _metadataWriter;
    private readonly IReadOnlyList<string> _metadataProperties;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    /// <summary>
    /// The metadata writer shares the strategy's logger, and the property name list is computed
    /// once here and reused for every revision fetched.
    /// </summary>
    public AllRevisionsStrategy(TrimClient client, RecordRevisionFileBundleFactory bundle_factory,
        IReadOnlyList<string> include_properties, Microsoft.Extensions.Logging.ILogger logger)
    {
        _client = client;
        _bundleFactory = bundle_factory;
        _metadataWriter = new RecordMetadataXmlWriter(logger);
        _metadataProperties = GetDistinctMetdataPropertyIds(include_properties);
        _logger = logger;
    }

    /// <summary>
    /// Concatenates the built-in names with include_properties, treating null as empty, then drops
    /// repeats with Distinct's default case-sensitive string comparison, so a configured name that
    /// exactly matches a built-in one is requested only once.
    /// </summary>
    private static IReadOnlyList<string> GetDistinctMetdataPropertyIds(IReadOnlyList<string> include_properties)
    {
        return TrimClient.ConvertPropertyIdsToNames(IMPORT_RECORD_PROPERTIES)
            .Concat(include_properties ?? Array.Empty<string>())
            .Distinct()
            .ToArray();
    }

    public async Task<Result> RetrieveDocuments(long record_uri, CancellationToken cancellation_token)
    {
        // Requests no extra properties, since only each revision's number is used. Sorting by it
        // means revisions 3, 1, 2 are processed as 1, 2, 3.
        var revisions = (await _client.GetRevisionsAsync(record_uri, Array.Empty<PropertyIds>(),
            cancellation_token)
            .ConfigureAwait(false)).Results
            .OrderBy(x => x.RevisionNumber.Value)
            .ToArray();

        // Holds every bundle reopened or newly written so the finally block can dispose them
        // whether the loop finishes or throws.
        var document_bundles = new List<RecordRevisionFileBundle>();

        try
        {
            foreach (var revision in revisions)
            {
                // A revision without a number throws here, because reading Value on an empty
                // nullable fails. When files for this revision already exist, the reopened bundle
                // is kept only for disposal and nothing is downloaded again.
                if (_bundleFactory.TryCreateExisting(record_uri, revision.RevisionNumber.Value!.Value,
                        out var bundle))
                {
                    document_bundles.Add(bundle!);
                    continue;
                }

                // Versionless together with RevisionNumber selects this one revision's metadata
                // rather than the record's current state.
                var options = new GetRecordOptions
                {
                    PropertiesAsStrings = _metadataProperties,
                    Versionless = true,
                    RevisionNumber = revision.RevisionNumber.Value.Value,
                    PropertyValue = "Both"
                };

                _logger.LogInformation("Fetching record metadata:");
                var response = await _client.GetRecordByUriAsync(record_uri, options, cancellation_token)
                    .ConfigureAwait(false);

                // First throws InvalidOperationException if the response has no results, which
                // propagates out of this method.
                var record = response.Results.First();

                // A missing revision number or extension aborts before any file is created, so
                // nothing has to be cleaned up.
                var record_revision_number = record.RevisionNumber.Value ??
                                             throw new Exception($"Revision Number cannot be null. Uri={record_uri}");
                var record_extension = record.Extension.Value ??
                                       throw new Exception($"Record Extension cannot be null. Uri={record_uri}");

                // Files are named from the revision number and extension returned with the record
                // metadata.
                var document_bundle =
                    _bundleFactory.CreateNew(record_uri, record_revision_number, record_extension);

                try
                {
                    await _client.DownloadRecordAsync(record_uri.ToString(), document_bundle.DocumentStream,
                            cancellation_token)
                        .ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // The half-written bundle is deleted before rethrowing so that a later run
                    // does not treat it as an existing revision. It is not added to
                    // document_bundles, so the finally block does not dispose it.
                    _logger.LogError("Download record failed. Ex={ex}", ex);
                    document_bundle.Delete();
                    throw;
                }

                try
                {
                    _logger.LogInformation("Write document CSV {FilePath}", document_bundle.MetadataStream.Name);
                    _metadataWriter.WriteToStream(record, document_bundle.MetadataStream, true);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Write record metadata failed. Ex={ex}", ex);
                    document_bundle.Delete();
                    throw;
                }

                // A bundle is added only after both the document and its metadata were written.
                document_bundles.Add(document_bundle);
            }

            // Second pass over local files. For example, if files exist for revisions 1 to 4 but
            // the server lists only 1 to 3, revision 4 is deleted.
            foreach (var record_revision_number in _bundleFactory.FindAllRevisions(record_uri))
            {
                // If this revision is no longer in Content Manager, remove downloaded document and metadata file
                if (revisions.Any(x => x.RevisionNumber.Value!.Value == record_revision_number))
                {
                    continue;
                }

                // Deletion goes through the reopened bundle. If TryCreateExisting returns false,
                // nothing is deleted for that number.
                if (_bundleFactory.TryCreateExisting(record_uri, record_revision_number, out var record_revision_bundle))
                {
                    _logger.LogInformation(
                        "Existing revision not found in Content Manager - deleting document. Record Uri={Uri} Version={Version}",
                        record_uri,
                        record_revision_number);
                    record_revision_bundle!.Delete();
                }
            }

            // This is the only returned value; every failure above leaves as an exception.
            return Result.Ok();
        }
        finally
        {
            // Runs on success and on exceptions, so every reopened or completed bundle is
            // disposed.
            document_bundles.ForEach(x => x.Dispose());
        }
    }
}
