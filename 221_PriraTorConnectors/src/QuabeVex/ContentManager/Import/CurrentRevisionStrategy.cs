/*
 * Fetches the record's current metadata, then downloads its document and writes a metadata XML
 * file into a bundle named from the returned revision number and extension. No check is made for
 * files from earlier runs. Every failure is logged and turned into Result.Fail instead of being
 * thrown. If the download or the metadata write fails, the bundle's files are deleted first.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using FluentResults;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

/// <summary>
///     Retrieves the document for the current revision of the record. The document is saved in the import directory
///     along with a metadata XML file.
/// </summary>
internal sealed class CurrentRevisionStrategy : IDocumentRetrievalStrategy
{
    /// <summary>
    /// Built-in metadata properties for the current revision. They are merged with configured
    /// extras once, in the constructor, in the same way as the all-revisions strategy.
    /// </summary>
    private static readonly PropertyIds[] IMPORT_RECORD_PROPERTIES =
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

    public CurrentRevisionStrategy(TrimClient client, RecordRevisionFileBundleFactory bundle_factory,
        IReadOnlyList<string> include_properties, Microsoft.Extensions.Logging.ILogger logger)
    {
        _client = client;
        _bundleFactory = bundle_factory;
        _metadataWriter = new RecordMetadataXmlWriter(logger);
        _metadataProperties = GetDistinctMetdataPropertyIds(include_properties);
        _logger = logger;
    }

    /// <summary>
    /// Null include_properties counts as empty. Names that exactly match a built-in one are kept
    /// once because of Distinct's case-sensitive default comparison.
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
        try
        {
            // No revision is selected here. The revision number that comes back with the record
            // decides which bundle is created.
            var options = new GetRecordOptions
            {
                PropertiesAsStrings = _metadataProperties,
                PropertyValue = "Both"
            };

            _logger.LogInformation("Fetching record metadata: Uri={Uri}", record_uri);
            var response = await _client.GetRecordByUriAsync(record_uri, options, cancellation_token).ConfigureAwait(false);
            
            // An empty result makes First throw; the outer catch turns that into a failed Result.
            var record = response.Results.First();
            // A missing revision number or extension is thrown before any bundle exists and
            // becomes a failed Result in the outer catch.
            var record_revision_number = record.RevisionNumber.Value ??
                                         throw new Exception($"Revision Number cannot be null. Uri={record_uri}");
            var record_extension = record.Extension.Value ??
                                   throw new Exception($"Record Extension cannot be null. Uri={record_uri}");

            // The using declaration disposes the bundle on every exit below, including the early
            // failure returns after Delete.
            using var bundle = _bundleFactory.CreateNew(record_uri, record_revision_number, record_extension);

            try
            {
                await _client
                    .DownloadRecordAsync(record_uri.ToString(), bundle.DocumentStream,
                        cancellation_token)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Deletes the partial files and returns directly, so the outer catch does not log
                // the same failure a second time.
                _logger.LogError("Download record failed. Ex={ex}", ex);
                bundle.Delete();
                return Result.Fail(new ExceptionalError(ex));
            }

            try
            {
                _logger.LogInformation("Writing document metadata to XML {MetadataPath}",
                    bundle.MetadataStream.Name);
                _metadataWriter.WriteToStream(record, bundle.MetadataStream, true);
            }
            catch (Exception ex)
            {
                // A metadata failure also deletes the already downloaded document, so a document
                // is never left without its XML.
                _logger.LogError("Write record metadata failed. Ex={ex}", ex);
                bundle.Delete();
                return Result.Fail(new ExceptionalError(ex));
            }
            
            return Result.Ok();
        }
        catch (Exception ex)
        {
            // Reached for failures before the bundle exists: the metadata request, an empty
            // result, the null checks, or CreateNew itself.
            _logger.LogError("Retrieve record document failed. Ex={ex}", ex);
            return Result.Fail(new ExceptionalError(ex));
        }
    }
}
