/*
 * Imports one page of records from a Content Manager service. Search variables first get their
 * before-search modifiers, and their values fill the `<<name>>` placeholders in the query text.
 * The service is then asked for one page of records, and each record is processed in order: an
 * optional checkout and field update is posted, its documents are retrieved through the chosen
 * strategy, and error fields are posted if retrieval fails. A progress item tracks the loop, which
 * ends early on user cancel or after three failures in a row. After-search modifiers run only when
 * the service reports no more items, so paged callers keep the same variable values until the last
 * page.
 */
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using FluentResults;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

static class DocumentImporter
{
    /// <summary>
    /// Modifiers are applied before the query is built so that placeholder replacement sees the
    /// modified values. `ToList` is only there to reach `ForEach`, and `ApplyModifier` is called on
    /// each variable in turn.
    /// </summary>
    public static BulkImportQuery ApplyBeforeSearchModifiersAndBuildQuery(IContext context, IEnumerable<SearchVariable> search_variables, string query_text)
    {
        context.Logger.LogDebug("Applying before search modifiers to search variables");

        search_variables.ToList().ForEach(i => i.ApplyModifier(context, ModifierTypes.BeforeSearch));

        var import_query = new BulkImportQuery(ReplaceQueryPlaceholders(context, query_text, search_variables));

        return import_query;
    }

    /// <summary>
    /// `start` is the result offset and `page_size` the number of records asked for. Only the
    /// properties in `SEARCH_RESULT_PROPERTIES` are requested, and in-transit URIs are not fetched.
    /// </summary>
    public static async Task<RecordsResponse> SearchForImportDocumentsAsync(IContext context, TrimClient client, BulkImportQuery import_query,
        int start, int page_size, CancellationToken cancellation_token = default)
    {
        context.Logger.LogInformation($"Searching records: Query='{import_query.Query}' Start={start} PageSize={page_size}");
        var search_result = await client.SearchRecordsAsync(import_query.Query, SEARCH_RESULT_PROPERTIES, Start: start,
            PageSize: page_size, FetchInTransitUris: false, cancellation_token: cancellation_token).ConfigureAwait(false);
        return search_result;
    }

    /// <summary>
    /// `ImportDocumentSearchResultAsync` reads `RevisionNumber` and `Extension` from each result
    /// and logs `Uri`, `Number` and `Title`, so these must stay in the requested set.
    /// </summary>
    static readonly PropertyIds[] SEARCH_RESULT_PROPERTIES =
        new PropertyIds[]
        {
                PropertyIds.Uri,
                PropertyIds.RevisionNumber,
                PropertyIds.Extension,
                PropertyIds.Number,
                PropertyIds.Title
        };

    /// <summary>
    /// Picks `AllRevisionsStrategy` when `DownloadAllRevisions` is set, else
    /// `CurrentRevisionStrategy`. Both get one bundle factory rooted at `target_folder` and the
    /// same `ReturnFields`.
    /// </summary>
    static IDocumentRetrievalStrategy CreateDocumentRetrievalStrategy(string target_folder, TrimClient client, RecordImportOptions record_options, ILogger logger)
    {
        var bundle_factory = new RecordRevisionFileBundleFactory(target_folder, logger);

        return record_options.DownloadAllRevisions
            ? new AllRevisionsStrategy(client, bundle_factory, record_options.ReturnFields, logger)
            : new CurrentRevisionStrategy(client, bundle_factory, record_options.ReturnFields, logger);
    }

    /// <summary>
    /// Returns `Failed` after three consecutive record failures and `Cancelled` when the user
    /// cancels. Otherwise it returns `Success`, including for an empty page. The `using` block
    /// disposes the progress item on each of these returns.
    /// </summary>
    public static async Task<ActionResult> ImportDocumentsAsync(IContext context, TrimClient client, string target_folder, string text_query,
        int start, int page_size, IEnumerable<SearchVariable> search_variables, RecordImportOptions record_options,
        CancellationToken cancellation_token = default)
    {
        IDocumentRetrievalStrategy retrieval_strategy = CreateDocumentRetrievalStrategy(target_folder, client, record_options, context.Logger);

        // Starts with a maximum of 100 and a value of 0; the maximum is reset once the page size
        // is known.
        using (var progress_item = context.ProgressItems.CreateItem("Importing from AlraVia Content Manager", "Search for records", 100, 0))
        {
            var import_query = ApplyBeforeSearchModifiersAndBuildQuery(context, search_variables, text_query);

            var search_response = await SearchForImportDocumentsAsync(context, client, import_query, start, page_size, cancellation_token).ConfigureAwait(false);

            if (search_response.Results.Any())
            {
                context.Logger.LogInformation($"Page result count = {search_response.Results.Count}, has more items = {search_response.HasMoreItems}");

                // With N results the loop reports values 1 to N against a maximum of N + 1, and
                // `Complete` closes the item afterwards.
                progress_item.StatusMax = search_response.Results.Count + 1;

                // Counts failures in a row, not in total: a success resets it to zero. So fail,
                // fail, success, fail leaves 1 and the loop goes on.
                int download_errors = 0;

                // The cancel flag and failure count are checked only before each record, so a
                // record that has started always runs to its end.
                for (int result_index = 0; result_index < search_response.Results.Count && download_errors < 3 && !progress_item.UserCancelled; ++result_index)
                {
                    progress_item.Update($"Downloading record {(result_index + 1)} of {search_response.Results.Count}", result_index + 1);

                    bool result =
                        await ImportDocumentSearchResultAsync(context, retrieval_strategy, record_options, client, search_response.Results[result_index], cancellation_token).ConfigureAwait(false);

                    download_errors = result ? 0 : download_errors + 1;
                }

                // Tested before the cancel flag, so when the third failure and a user cancel
                // coincide the result is `Failed`.
                if (download_errors >= 3)
                {
                    context.Logger.LogInformation("Failed to download several documents");

                    progress_item.Complete("Import documents failed");

                    return ActionResult.Failed;
                }

                if (progress_item.UserCancelled)
                {
                    context.Logger.LogInformation("User cancelled import documents");

                    progress_item.Complete("Import documents cancelled");

                    return ActionResult.Cancelled;
                }
            }
            else
            {
                context.Logger.LogInformation("No results found");
            }

            // Also runs when the page was empty. The early returns above mean a failed or
            // cancelled run never applies after-search modifiers.
            if (!search_response.HasMoreItems)
            {
                context.Logger.LogInformation("Applying after search modifiers to search variables");

                search_variables.ToList().ForEach(i => i.ApplyModifier(context, ModifierTypes.AfterSearch));

            }
            else
            {
                context.Logger.LogInformation("Not updating search variables as more records might be available");
            }

            progress_item.Complete("Download completed");

            return ActionResult.Success;
        }
    }

    /// <summary>
    /// Returns true only when document retrieval succeeds. It returns false when the pre-download
    /// update reports errors (retrieval is then skipped), when retrieval fails, or on any
    /// exception.
    /// </summary>
    static async Task<bool> ImportDocumentSearchResultAsync(IContext context, IDocumentRetrievalStrategy retrieval_strategy, RecordImportOptions record_options,
        TrimClient client, Record record, CancellationToken cancellation_token = default)
    {
        context.Logger.LogInformation($"Found record: Number='{record.Number}' Uri='{record.Uri}' RevisionNumber='{record.RevisionNumber}' Title='{record.Title}'");

        try
        {
            // These reads are discarded. A record lacking a revision number or extension throws
            // here and is counted as a failure by the `catch`, before any update is posted.
            _ = record.RevisionNumber.Value.Value;

            _ = record.Extension.Value;

            // The success fields are posted before retrieval, so if retrieval then fails the
            // record gets both the success fields and the error fields.
            if (record_options.Checkout || record_options.UpdateFieldsOnSuccess.Any())
            {
                // Stays null when only fields are updated, so the update carries no checkout.
                Checkout? checkout = null;

                if (record_options.Checkout)
                {
                    context.Logger.LogInformation("Enabling Checkout: Comments='" + record_options.CheckoutComments + "'");

                    checkout = new Checkout
                    {
                        Comments = record_options.CheckoutComments
                    };
                }

                var record_update = new Record
                {
                    Uri = record.Uri,
                    Number = record.Number,
                    Checkout = checkout,
                    Fields = BuildRecordFields(context, record_options.UpdateFieldsOnSuccess)
                };

                context.Logger.LogInformation("Updating record metadata for download success");

                var update_result = await client.PostRecordAsync(record_update, cancellation_token).ConfigureAwait(false);

                // `?.Any() == true` treats a null error list the same as an empty one.
                if (update_result.UpdateErrorResults?.Any() == true)
                {
                    context.Logger.LogWarning("Update record failed");

                    update_result.UpdateErrorResults.ForEach((e) =>
                    {
                        context.Logger.LogWarning($"[{e.ErrorCode}] {e.Message}");
                    });

                    return false;
                }
            }

            var download_result = await retrieval_strategy.RetrieveDocuments(record.Uri, cancellation_token).ConfigureAwait(false);

            if (download_result.IsSuccess)
            {
                return true;
            }

            // Carries no `Checkout`. Its errors are only logged, and the method returns false
            // either way.
            var failure_record_update = new Record
            {
                Uri = record.Uri,
                Number = record.Number,
                Fields = BuildRecordFields(context, record_options.UpdateFieldsOnError)
            };

            context.Logger.LogInformation("Updating record metadata for download failure");

            var failure_update_result = await client.PostRecordAsync(failure_record_update, cancellation_token).ConfigureAwait(false);

            if (failure_update_result.UpdateErrorResults?.Any() == true)
            {
                context.Logger.LogWarning("Update record failed");

                failure_update_result.UpdateErrorResults.ForEach((e) =>
                {
                    context.Logger.LogWarning($"[{e.ErrorCode}] {e.Message}");
                });
            }

            return false;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning("Import record failed. Ex={ex}", ex);

            return false;
        }
    }

    /// <summary>
    /// Converts each `UpdateField` into a typed property keyed by its name. An empty or null value
    /// produces a cleared property for the date and numeric types. A value that fails to parse is
    /// logged and skipped through `continue`, so that field is left out of the update rather than
    /// cleared.
    /// </summary>
    static FieldDictionary BuildRecordFields(IContext context, IList<UpdateField> update_fields)
    {
        var fields = new FieldDictionary();

        foreach (var update_field in update_fields)
        {
            context.Logger.LogInformation($"Updating field: Name='{update_field.Name}' DataType='{update_field.DataType}' Value='{update_field.Value}'");

            ITrimProperty? field_value = null;

            switch (update_field.DataType)
            {
                case FieldDataTypes.Date:
                    // Clears both the date and the time part of the field.
                    if (string.IsNullOrEmpty(update_field.Value))
                    {
                        field_value = new TrimDateTime()
                        {
                            IsClear = true,
                            IsTimeClear = true
                        };
                    }
                    else
                    {
                        // Accepts only a four-digit year, two-digit month and two-digit day joined
                        // by hyphens, with no time. `AssumeLocal` marks the result as local time.
                        if (DateTime.TryParseExact(update_field.Value, "yyyy'-'MM'-'dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out var date_value))
                        {
                            field_value = new TrimDateTime()
                            {
                                IsClear = false,
                                IsTimeClear = false,
                                DateTime = date_value
                            };
                        }
                        else
                        {
                            context.Logger.LogWarning("Could not parse Date value '" + update_field.Value + "'");
                            // Skips the `Add` below, so this field is not sent at all.
                            continue;
                        }
                    }
                    break;
                case FieldDataTypes.DateTime:
                    if (string.IsNullOrEmpty(update_field.Value))
                    {
                        field_value = new TrimDateTime()
                        {
                            IsClear = true,
                            IsTimeClear = true,
                            DateTime = null
                        };
                    }
                    else
                    {
                        // Requires seconds and a numeric offset such as `+02:00`. With the offset
                        // present, the parsed value is converted to local time.
                        if (DateTime.TryParseExact(update_field.Value, "yyyy'-'MM'-'dd'T'HH':'mm':'sszzz", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out var timestamp_value))
                        {
                            field_value = new TrimDateTime()
                            {
                                IsClear = false,
                                IsTimeClear = false,
                                DateTime = timestamp_value
                            };
                        }
                        else
                        {
                            context.Logger.LogWarning("Could not parse DateTime value '" + update_field.Value + "'");
                            continue;
                        }
                    }
                    break;
                case FieldDataTypes.Decimal:
                    if (string.IsNullOrEmpty(update_field.Value))
                    {
                        field_value = new TrimProperty<decimal>()
                        {
                            Value = null
                        };
                    }
                    else
                    {
                        // Parses with the current culture, so the decimal and group separators
                        // accepted depend on the process culture.
                        if (decimal.TryParse(update_field.Value, out var decimal_value))
                        {
                            field_value = new TrimProperty<decimal>()
                            {
                                Value = decimal_value
                            };
                        }
                        else
                        {
                            context.Logger.LogWarning("Could not parse Decimal value '" + update_field.Value + "'");
                            continue;
                        }
                    }
                    break;
                case FieldDataTypes.Integer:
                    if (string.IsNullOrEmpty(update_field.Value))
                    {
                        field_value = new TrimProperty<int>()
                        {
                            Value = null
                        };
                    }
                    else
                    {
                        // Values outside the `Int32` range, such as `3000000000`, fail here and
                        // are skipped, while the `Long` case accepts them.
                        if (int.TryParse(update_field.Value, out var integer_value))
                        {
                            field_value = new TrimProperty<int>()
                            {
                                Value = integer_value
                            };
                        }
                        else
                        {
                            context.Logger.LogWarning("Could not parse Integer value '" + update_field.Value + "'");
                            continue;
                        }
                    }
                    break;
                case FieldDataTypes.Long:
                    if (string.IsNullOrEmpty(update_field.Value))
                    {
                        field_value = new TrimProperty<long>()
                        {
                            Value = null
                        };
                    }
                    else
                    {
                        if (long.TryParse(update_field.Value, out var long_value))
                        {
                            field_value = new TrimProperty<long>()
                            {
                                Value = long_value
                            };
                        }
                        else
                        {
                            context.Logger.LogWarning("Could not parse Long value '" + update_field.Value + "'");
                            continue;
                        }
                    }
                    break;
                // String and any unlisted data type pass the raw value through, including null or
                // empty, with no parsing.
                case FieldDataTypes.String:
                default:
                    field_value = new TrimStringProperty() { Value = update_field.Value };
                    break;
            }

            fields.Add(update_field.Name, field_value);
        }

        return fields;
    }

    /// <summary>
    /// Replaces each `&lt;&lt;...&gt;&gt;` token containing at least one character and no `&gt;`. A
    /// null query is treated as empty. For example, `Due &lt; &lt;&lt;Limit&gt;&gt;` with a
    /// variable named `Limit` becomes `Due &lt; ` followed by that variable's formatted value.
    /// </summary>
    static string ReplaceQueryPlaceholders(IContext context, string? query_text, IEnumerable<SearchVariable> search_variables)
    {
        context.Logger.LogInformation("Replacing placeholders in query = '" + query_text + "'");

        string new_query = System.Text.RegularExpressions.Regex.Replace(query_text ?? string.Empty, "<<[^>]+>>", (match) =>
        {
            return GetQueryPlaceholderValue(context, search_variables, match.Value);
        });

        return new_query;
    }

    /// <summary>
    /// The first variable whose name matches, ignoring case under the current culture, wins.
    /// Unmatched tokens are passed whole, brackets included, to `context.ReplacePlaceholders`. A
    /// variable with a null name compares against `&lt;&lt;&gt;&gt;`, which the pattern never
    /// produces.
    /// </summary>
    static string GetQueryPlaceholderValue(IContext context, IEnumerable<SearchVariable> search_variables, string placeholder_text)
    {
        foreach (var variable in search_variables)
        {
            if (string.Equals(placeholder_text, "<<" + variable.Name + ">>", StringComparison.CurrentCultureIgnoreCase))
                return variable.GetFormattedValue();
        }

        return context.ReplacePlaceholders(placeholder_text);
    }
}
