/*
 * Converts grid profile settings between the client configuration models and the authority
 * server's line-item contracts, and wraps the server calls that create and fetch grid profiles.
 * MakeGridProfileFromField builds a server profile from a field's input and output documents,
 * giving each cloned document a fresh uid before the request builder turns it into a request
 * record. Each static Create/Get method opens a client through CreateClient, awaits one call,
 * disposes the client and copies success, value and error message into a result object. In the
 * other direction, the Deserialise methods turn server records back into configuration objects,
 * skipping records that fail. MergeOutputDocuments then folds such objects into an existing list,
 * matched by uid.
 */
using Microsoft.Extensions.Logging;
using NodaTime;
using PriraTor.Core.Settings.Models.Extensions;
using AuthorityServer = PriraTor.AuthorityServer;
using LineItemGridProfile = PriraTor.AuthorityServer.Contracts.LineItems.GridProfile;

namespace PriraTor.Core.LineItems.Remoting;

public class GridProfilesUtil
{
    /// <summary>
    /// Supplies the request builder and the INI serialiser; the methods below ask it for a new one
    /// on each call rather than keeping one.
    /// </summary>
    readonly LineItemsServices _lineItemsServices;

    /// <summary>
    /// Receives deserialisation errors, exceptions and merge progress from the instance methods.
    /// </summary>
    readonly ILogger _logger;

    /// <summary>
    /// Initialize a new <see cref="GridProfilesUtil"/> instance.
    /// </summary>
    public GridProfilesUtil(LineItemsServices line_items_services, ILogger logger)
    {
        _lineItemsServices = line_items_services;
        _logger = logger;
    }


    /// <summary>
    /// Create a LineItemsClient for some long-running task with a custom request timeout.
    /// The caller owns the client object and is responsible for disposing it when done.
    /// </summary>
    public static PriraTor.AuthorityServer.Client.LineItemsClient CreateClient(
        Common.AppContext app_context,
        int timeout_seconds = 30)
    {
        // get the line items client.
        // must dispose when finished
        return app_context.AuthorityServer.CreateLineItemsClient(options =>
        {
            // Defaults to 30 seconds; CreateGridProfileAsync passes 60.
            options.RequestTimeout = TimeSpan.FromSeconds(timeout_seconds);
        });
    }

    /// <summary>
    /// Created and modified fields get the same instant and the same user, the account the process
    /// runs under, because the record is new.
    /// </summary>
    private static PriraTor.AuthorityServer.Contracts.LineItems.PrimaryMetaSettings MakePrimaryMetaSettings(
        string uid, int build_version)
    {
        // setup remoting system metadata for a new record
        Instant now = SystemClock.Instance.GetCurrentInstant();
        return new PriraTor.AuthorityServer.Contracts.LineItems.PrimaryMetaSettings
        {
            Uid = uid,
            CreatedBy = System.Environment.UserName,
            CreatedTime = now,
            ModifiedBy = System.Environment.UserName,
            ModifiedTime = now,
            BuildVersion = build_version,
        };
    }

    /// <summary>
    /// Only the build version is taken from kfi; name and uid come from the caller.
    /// </summary>
    public LineItemGridProfile MakeGridProfileFromField(
        PriraTor.Configuration.Models.KfiConfiguration kfi,
        PriraTor.Configuration.Models.KfiFieldConfiguration field,
        string profile_name,
        string profile_uid)
    {
        // transform the old client-connector settings record to a new server record
        LineItemGridProfile grid_profile = new LineItemGridProfile
        {
            Name = profile_name,
            Meta = MakePrimaryMetaSettings(profile_uid, kfi.Meta.BuildVersion),
        };

        // One builder serves both the input and output mappings below.
        GridProfileRequestBuilder request_builder = _lineItemsServices.CreateGridProfileRequestBuilder();

        // write out input documents, remapping uids
        var input_docs = field.GridInputDocuments.RemoveDuplicateNames(_logger);
        grid_profile.InputDocuments = input_docs
            .Select(document =>
            {
                // ensure all input documents have a unique uid
                var new_document = document.DeepClone();
                // The uid is set on the clone, not on the field's own document; "D" gives the
                // 36-character hyphenated form.
                new_document.Uid = Guid.NewGuid().ToString("D");

                return request_builder.MakeInputDocumentRequest(new_document, null);
            })
            .ToList();

        // Same steps as the input documents: duplicates by name removed, each clone given its own
        // new uid.
        var output_docs = field.GridOutputDocuments.RemoveDuplicateNames(_logger);
        grid_profile.OutputDocuments = output_docs
            .Select(document =>
            {
                var new_document = document.DeepClone();
                new_document.Uid = Guid.NewGuid().ToString("D");

                return request_builder.MakeOutputDocumentRequest(new_document, null);
            })
            .ToList();

        // Both lists were built with ToList, so each uid is generated once; a lazy Select would
        // make new uids on every enumeration.
        return grid_profile;
    }

    public static async Task<CreateGridProfileResult> CreateGridProfileAsync(
        Common.AppContext app_context,
        LineItemGridProfile item)
    {
        // The using declaration disposes the client when the method returns, after the awaited
        // call completes.
        using var client = CreateClient(app_context, 60);
        var result = await client.CreateGridProfileAsync(item);
        return new CreateGridProfileResult(result.Success, result.Value, result.ErrorMessage);
    }

    public static async Task<GetGridProfilesListResult> GetGridProfilesListAsync(Common.AppContext app_context)
    {
        using var client = CreateClient(app_context);
        var result = await client.GetAllGridProfilesAsync();
        return new GetGridProfilesListResult(result.Success, result.Value, result.ErrorMessage);
    }

    public static async Task<GridProfileResult> GetGridProfileAsync(Common.AppContext app_context, Guid uid)
    {
        using var client = CreateClient(app_context);
        var result = await client.GetGridProfileAsync(uid);
        return new GridProfileResult(result.Success, result.Value, result.ErrorMessage);
    }

    public IEnumerable<PriraTor.Configuration.Models.GridInputDocumentConfiguration> DeserialiseInputDocumentRecords(
        IEnumerable<PriraTor.AuthorityServer.Contracts.LineItems.InputDocument> records)
    {
        // Records that fail are left out, so the result can be shorter than records; an empty
        // input gives an empty list.
        var input_documents = new List<PriraTor.Configuration.Models.GridInputDocumentConfiguration>();

        foreach (var record in records)
        {
            if (TryDeserialiseInputDocumentRecord(record, out var input_document))
            {
                input_documents.Add(input_document);
            }
        }

        return input_documents;
    }

    public IEnumerable<PriraTor.Configuration.Models.GridOutputDocumentConfiguration> DeserialiseOutputDocumentRecords(
        IEnumerable<PriraTor.AuthorityServer.Contracts.LineItems.OutputDocument> records)
    {
        var output_documents = new List<PriraTor.Configuration.Models.GridOutputDocumentConfiguration>();

        foreach (var record in records)
        {
            if (TryDeserialiseOutputDocumentRecord(record, out var output_document))
            {
                output_documents.Add(output_document);
            }
        }

        return output_documents;
    }

    /// <summary>
    /// input_document is always assigned a new object, even on failure, so callers must check the
    /// return value rather than the out value.
    /// </summary>
    public bool TryDeserialiseInputDocumentRecord(
        PriraTor.AuthorityServer.Contracts.LineItems.InputDocument record,
        out PriraTor.Configuration.Models.GridInputDocumentConfiguration input_document)
    {
        // compacted data is moved out to a separate field
        input_document = new PriraTor.Configuration.Models.GridInputDocumentConfiguration();   

        try
        {
            // Fills input_document in place from the record's compacted data, passing the record's
            // uid and build version to the serialiser.
            var result = _lineItemsServices.CreateGridProfileIniSerialiser().Deserialise(
                record.Meta.Uid,
                record.Meta.BuildVersion,
                input_document,
                record.CompactedData);

            if (result.Succeeded)
            {
                // Uid and name come from the record and are set only on success.
                input_document.Uid = record.Meta.Uid;   // put uid in client copy
                input_document.Name = record.Name;      // put name in client copy

                return true;
            }

            // One error line names the record, then each serialiser message is logged as its own
            // warning.
            _logger.LogError($"Deserialise input document '{record.Name}' failed");
            result.ErrorMessages.ForEach(msg =>
            {
                _logger.LogWarning($" - {msg}");
            });

            return false;
        }
        catch(Exception ex)
        {
            // Any exception, including a null record or null Meta, is logged and reported as false
            // instead of propagating.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Mirrors TryDeserialiseInputDocumentRecord for output documents.
    /// </summary>
    public bool TryDeserialiseOutputDocumentRecord(
        PriraTor.AuthorityServer.Contracts.LineItems.OutputDocument record,
        out PriraTor.Configuration.Models.GridOutputDocumentConfiguration output_document)
    {
        // compacted data is moved out to a separate field
        output_document = new PriraTor.Configuration.Models.GridOutputDocumentConfiguration();

        try
        {
            var result = _lineItemsServices.CreateGridProfileIniSerialiser().Deserialise(
                record.Meta.Uid,
                record.Meta.BuildVersion,
                output_document,
                record.CompactedData);

            if (result.Succeeded)
            {
                output_document.Uid = record.Meta.Uid;  // put uid in client copy
                output_document.Name = record.Name;     // put name in client copy

                return true;
            }

            _logger.LogError($"Deserialise output document '{record.Name}' failed");
            result.ErrorMessages.ForEach(msg =>
            {
                _logger.LogWarning($" - {msg}");
            });

            return false;
        }
        catch(Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Unconditionally add or replace output documents in `target` preserving output document order
    /// in target list order.
    /// Note. Unlike features that target List&lt;Extraction_Engine_Settings&gt; we don't use the
    /// uniqueness of the Name to identify output documents but instead use the Uid.
    ///
    /// </summary>
    public void MergeOutputDocuments(
        IEnumerable<PriraTor.Configuration.Models.GridOutputDocumentConfiguration> output_documents,
        List<PriraTor.Configuration.Models.GridOutputDocumentConfiguration> target)
    {
        // The try covers the whole loop, so an exception stops the merge partway, leaves earlier
        // changes in target and is only logged.
        try
        {
            foreach (var record in output_documents)
            {
                // Documents with no uid are skipped and never added to target.
                if (string.IsNullOrEmpty(record.Uid))
                {
                    _logger.LogWarning("Output document does not have a valid uid");
                }
                else if (target.ContainsUid(record.Uid))
                {
                    _logger.LogDebug($"Writing changes to output document '{record.Name}' Uid={record.Uid}");
                    // ContainsUid has just matched, so the lookup finds an item; copying onto it
                    // in place keeps its position in target.
                    var target_document = target.ItemByUid(record.Uid)!;
                    record.CopyPropertiesTo(target_document);
                }
                else
                {
                    _logger.LogDebug($"Adding new output document '{record.Name}' Uid={record.Uid}");
                    // new output document
                    var new_document = record.DeepClone();
                    target.Add(new_document);
                }
            }
        }
        catch(Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }
}
