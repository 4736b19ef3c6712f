/*
 * Validates a field's text against an ODBC lookup chosen by the field's
 * RebuildValidateOdbcLookupList setting. DatabaseRebuild compares the input with the first value
 * the query returns. ShowImage fetches a record and, on a match, either shows a binary image or
 * opens a returned URL/UNC path; any other setting passes. Both lookups run synchronously through
 * KfiOdbc, with settings built from the field and the context's placeholder replacer. An
 * OdbcValidationState from CreateInitialState, passed back into every ValidateValue call,
 * remembers the last SQL statement run so an unchanged statement is not queried again, and each
 * path that rejects or substitutes the value clears it first.
 */
using System;
using System.Linq;
using System.Threading;
using PriraTor.Abstractions;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Mediator;
using PriraTor.Core.Primitives;
using PriraTor.Configuration.Models;
using PriraTor.Data;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.InputTextValidation;
using PriraTor.Kfis.ViewManagers;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.InputTextValidation
{
    public class OdbcValidator : IInputTextValidator
    {
        /// <summary>
        /// Used only by the ShowImage mode, which checks it for null and throws rather than
        /// validating without it.
        /// </summary>
        private readonly IOdbcImageViewer _imageViewer;
        /// <summary>
        /// Handed unchanged to every KfiOdbc lookup call in both modes.
        /// </summary>
        private readonly IDataSourceLookupHandlerFactory 
            _dataSourceLookupHandlerFactory;

        private readonly IEventNotifier _eventNotifier;
        private readonly ILogger _logger;

        /// <summary>
        /// Cache carried between ValidateValue calls: LastQuery holds the SQL statement most
        /// recently run, and LastQueryResult holds the trimmed first value it returned (value
        /// lookup only).
        /// </summary>
        private class OdbcValidationState : IInputTextValidatorState
        {
            public string LastQuery { get; set; } = string.Empty;
            public string? LastQueryResult { get; set; }

            /// <summary>
            /// Clearing LastQuery makes the next validation run the query again even when the
            /// statement is unchanged, and clearing the result stops a stale value from matching.
            /// </summary>
            public void Reset()
            {
                LastQuery = string.Empty;
                LastQueryResult = null;
            }
        }

        public string Name
        {
            get { return "Odbc"; }
        }

        public OdbcValidator(
            IOdbcImageViewer image_viewer,
            IDataSourceLookupHandlerFactory
                data_source_lookup_handler_factory,
            IEventNotifier event_notifier,
            ILogger logger)
        {
            _imageViewer = image_viewer;
            _dataSourceLookupHandlerFactory =
                data_source_lookup_handler_factory;
            _eventNotifier = event_notifier;
            _logger = logger;
        }

        /// <summary>
        /// Each call returns a fresh state; the caller must keep it and pass it back to
        /// ValidateValue, which rejects any other state type.
        /// </summary>
        public IInputTextValidatorState? CreateInitialState()
        {
            return new OdbcValidationState();
        }

        public InputTextValidationResult ValidateValue(
            string? input_text,
            IInputTextValidatorState? state,
            IInputTextValidationContext context)
        {
            IInputTextValidationContext lcontext = context;

            // A null or foreign state throws ArgumentException, so the state must come from this
            // validator's CreateInitialState.
            OdbcValidationState lstate = state as OdbcValidationState
                ?? throw new ArgumentException("Invalid type", nameof(state));
            
            return ValidateValueCore(input_text, lcontext.Kfi, 
                lcontext.Field, lstate, lcontext);
        }

        private InputTextValidationResult ValidateValueCore(
            string? input_text,
            KfiConfiguration kfi,
            KfiFieldConfiguration field,
            OdbcValidationState state,
            IInputTextValidationContext context)
        {
            // Only the two lookup modes do any work; every other setting returns success and
            // leaves the text unchanged.
            switch (field.RebuildValidateOdbcLookupList)
            {
                case OdbcLookupTypes.DatabaseRebuild:
                    return ValidateUsingValueLookup(input_text, 
                        kfi, field, state, context);
                case OdbcLookupTypes.ShowImage:
                    return ValidateUsingImageLookup(input_text, 
                        kfi, field, state, context);
                default:
                    return InputTextValidationResult.Success();
            }
        }

        private InputTextValidationResult ValidateUsingValueLookup(
            string? input_text,
            KfiConfiguration kfi,
            KfiFieldConfiguration field,
            OdbcValidationState state,
            IInputTextValidationContext context)
        {
            // The settings are rebuilt with the context's placeholder replacer on every call, and
            // a change in the SqlStatement they yield is what triggers a new query.
            OdbcLookupSettings lookupSettings =
                KfiOdbc.CreateFieldOdbcValidationSettings(
                    field,
                    true,
                    context.PlaceholderReplacer);

            // When the statement equals the one last run, the query is skipped and the input is
            // compared with the cached result below; two validations with the same statement hit
            // the database once. Otherwise the call blocks on the async lookup,
            // GetAwaiter().GetResult() rethrows any lookup exception directly, and the using
            // declaration disposes the result when this if block ends.
            if (lookupSettings.SqlStatement != state.LastQuery)
            {
                using DbQueryResult query_value =
                    KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
                            _dataSourceLookupHandlerFactory, lookupSettings, 
                            kfi, input_text ?? string.Empty, string.Empty, 
                            context.PlaceholderReplacer, 
                            _eventNotifier, CancellationToken.None, _logger)
                        .GetAwaiter().GetResult();

                // Recorded before the row check so a successful lookup is cached; the zero-row
                // branch immediately undoes this through Reset.
                state.LastQuery = lookupSettings.SqlStatement;
                if (query_value.RowsAffected > 0)
                {
                    // Only the first flattened value is kept, trimmed, so surrounding spaces in
                    // the database value never cause a mismatch.
                    state.LastQueryResult =
                        query_value.FlattenedResults.First().Trim();
                }
                else
                {
                    // Resetting here means the same statement is queried again on the next
                    // validation instead of being compared with an empty cache.
                    state.Reset();

                    // Failure handling has three tiers, used the same way after a mismatch below:
                    // substitution text wins over a custom fail message, which wins over the
                    // built-in message.
                    if (field.EnableOdbcValidationErrorSubstitutionText)
                    {
                        _logger.LogInformation(
                            "ODBC Validation Lookup Failed. 0 Rows Found," +
                            " Using Substitution Value Instead");

                        // Substitution turns the failure into success but replaces the field text
                        // with the placeholder-replaced substitution text, marking the change as
                        // Automatic.
                        InputTextValidationResult result =
                            InputTextValidationResult.Success();
                        result.ChangeInputText(InputTextSourceTypes.Automatic,
                            context.PlaceholderReplacer.Replace(
                                field.OdbcValidationErrorSubstitutionText));
                        return result;
                    }
                    else if (!string.IsNullOrWhiteSpace(
                        field.ValidateOdbcFailMessage))
                    {
                        // The custom message is passed through the placeholder replacer before it
                        // is returned.
                        return InputTextValidationResult.Failure(
                            context.PlaceholderReplacer.Replace(
                                field.ValidateOdbcFailMessage),
                            ValidationErrorCodes.ValueInvalid);
                    }
                    else
                    {
                        return InputTextValidationResult.Failure(
                            "ODBC Validation Lookup Failed. 0 Rows Found",
                            ValidationErrorCodes.ValueInvalid);
                    }
                }
            }

            // Both sides are trimmed and compared case-insensitively in the current culture.
            // Example: a cached 'AB12' matches input ' ab12 '; a null input becomes empty and
            // matches only an empty cached value.
            string input_text_trimmed = input_text?.Trim() ?? string.Empty;

            if (string.Equals(state.LastQueryResult, input_text_trimmed,
                StringComparison.CurrentCultureIgnoreCase))
            {
                _logger.LogDebug(
                    "ODBC validation lookup was successful");
                return InputTextValidationResult.Success();
            }
            else
            {
                // The cached value is copied before Reset clears it, so the log and the default
                // message can still report what the database returned.
                string? last_query_result = state.LastQueryResult;
                state.Reset();

                if (field.EnableOdbcValidationErrorSubstitutionText)
                {
                    _logger.LogInformation("ODBC Validation Lookup Failed. " +
                        $"Searched for = '{input_text_trimmed}', " + 
                        $"Returned value = '{last_query_result}, " + 
                        "Using Substitution Value Instead");

                    InputTextValidationResult result =
                        InputTextValidationResult.Success();
                    result.ChangeInputText(InputTextSourceTypes.Automatic,
                        context.PlaceholderReplacer.Replace(
                            field.OdbcValidationErrorSubstitutionText));
                    return result;
                }
                else if (!string.IsNullOrWhiteSpace(
                    field.ValidateOdbcFailMessage))
                {
                    return InputTextValidationResult.Failure(
                        context.PlaceholderReplacer.Replace(
                            field.ValidateOdbcFailMessage),
                        ValidationErrorCodes.ValueInvalid);
                }
                else
                {
                    // The default message quotes the trimmed input and the returned value; a null
                    // returned value prints as empty quotes.
                    return InputTextValidationResult.Failure(
                        "ODBC Validation Lookup Failed. " +
                        $"Searched for = '{input_text_trimmed}', " +
                        $"Returned value = '{last_query_result}'",
                        ValidationErrorCodes.ValueInvalid);
                }
            }
        }

        /// <summary>
        /// Unlike the value lookup, a hit here shows or opens a document, and an unchanged
        /// statement returns success without any lookup or comparison, so the document is shown
        /// once per distinct statement. This path has no substitution-text option.
        /// </summary>
        private InputTextValidationResult ValidateUsingImageLookup(
            string? input_text,
            KfiConfiguration kfi,
            KfiFieldConfiguration field,
            OdbcValidationState state,
            IInputTextValidationContext context)
        {
            // Checked before any query, so a context without a viewer throws instead of querying
            // and then having nothing to show the result with.
            if (_imageViewer == null)
            {
                throw new InvalidOperationException(
                    "ODBC image viewer is unavailble in this context");
            }

            OdbcLookupSettings lookupSettings =
                KfiOdbc.CreateFieldOdbcValidationSettings(
                    field,
                    true,
                    context.PlaceholderReplacer);

            if (lookupSettings.SqlStatement !=
                (state.LastQuery ?? string.Empty))
            {
                _logger.LogInformation("Performing ODBC lookup for an image" +
                    " using placeholder field value(s)");

                string document_local_file_path = string.Empty;
                // In binary mode a new temp path with a tif extension is generated, and any file
                // already there is deleted before the path is handed to the lookup; other modes
                // pass an empty path.
                if (field.ValidateOdbcImageRetrievalOption ==
                    OdbcImageReturnTypes.ReturnBinaryContent)
                {
                    document_local_file_path =
                        FileSystemUtil
                            .GenerateTempFilePathInApplicationTempFolder("tif",
                                _logger);
                    FileDeleter.Instance.Delete(document_local_file_path);
                }

                // This result is not in a using declaration; the finally block below disposes it
                // whichever branch runs or whatever throws inside the try.
                DbQueryResult query_results = 
                    KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
                        _dataSourceLookupHandlerFactory, lookupSettings, 
                        kfi, input_text ?? string.Empty, 
                        document_local_file_path, context.PlaceholderReplacer, 
                        _eventNotifier, CancellationToken.None, _logger)
                            .GetAwaiter().GetResult();

                InputTextValidationResult return_value;

                try
                {
                    // Cached before the rows are inspected; every rejecting branch below calls
                    // Reset, so only a successful match keeps the statement.
                    state.LastQuery = lookupSettings.SqlStatement;
                    if (query_results.RowsAffected > 0)
                    {
                        string query_results_string = 
                            query_results.FlattenedResults.First().Trim();
                        
                        if (field.ValidateOdbcImageRetrievalOption ==
                            OdbcImageReturnTypes.ReturnBinaryContent)
                        {
                            // Example: a record keyed ' INV7 ' matches input 'inv7', and the file
                            // at the temp path is shown in the secondary viewer and then deleted.
                            if (string.Equals(query_results_string,
                                input_text?.Trim() ?? string.Empty,
                                StringComparison.CurrentCultureIgnoreCase))
                            {
                                _imageViewer.ShowInSecondaryViewer(
                                    document_local_file_path);
                                FileDeleter.Instance.Delete(
                                    document_local_file_path);
                                return_value =
                                    InputTextValidationResult.Success();
                            }
                            else
                            {
                                // Reset drops the cached statement, so entering the same value
                                // again reruns the lookup and shows the image on a match.
                                state.Reset();
                                if (!string.IsNullOrWhiteSpace(
                                    field.ValidateOdbcFailMessage))
                                {
                                    return_value =
                                        InputTextValidationResult.Failure(
                                            context.PlaceholderReplacer.Replace(
                                                field.ValidateOdbcFailMessage
                                            ),
                                            ValidationErrorCodes.ValueInvalid
                                        );
                                }
                                else
                                {
                                    return_value =
                                        InputTextValidationResult.Failure(
                                            "ODBC Validation BLOB Lookup " +
                                            "Failed. Searched for = " +
                                            $"{input_text?.Trim()}, " +
                                            "Returned value = " +
                                            $"{query_results_string}",
                                            ValidationErrorCodes.ValueInvalid);
                                }
                            }
                        }
                        else
                        {
                            _logger.LogInformation("query_results = " +
                                $"{query_results_string}");
                            // This mode reads the first text row as an array and expects at least
                            // two values: position 0 is compared with the input, and position 1
                            // holds the URL or UNC path to open. The raw values are logged at
                            // information level first.
                            string[] query_results_array =
                                query_results.TextResults.First().ToArray();
                            _logger.LogInformation("query_results[0] = " +
                                $"{query_results_array[0]}");
                            _logger.LogInformation("query_results[1] = " +
                                $"{query_results_array[1]}");
                            if (string.Equals(query_results_array[0].Trim(),
                                input_text?.Trim() ?? string.Empty,
                                StringComparison.CurrentCultureIgnoreCase))
                            {
                                string url_path = query_results_array[1].Trim();
                                _logger.LogInformation(
                                    $"Launching URL/UNC path = {url_path}");
                                // The trimmed path goes to the viewer to open with its default
                                // program rather than to the secondary viewer.
                                _imageViewer.OpenWithDefaultProgram(url_path);
                                return_value =
                                    InputTextValidationResult.Success();
                            }
                            else
                            {
                                state.Reset();
                                if (!string.IsNullOrWhiteSpace(
                                    field.ValidateOdbcFailMessage))
                                {
                                    return_value =
                                        InputTextValidationResult.Failure(
                                            context.PlaceholderReplacer.Replace(
                                                field.ValidateOdbcFailMessage
                                            ),
                                            ValidationErrorCodes.ValueInvalid
                                        );
                                }
                                else
                                {
                                    return_value =
                                        InputTextValidationResult.Failure(
                                            "ODBC Validation URL/UNCPath " +
                                            "Lookup Failed. Searched for = " +
                                            $"{input_text?.Trim()}, " +
                                            "Returned value = " +
                                            $"{query_results_string}",
                                            ValidationErrorCodes.ValueInvalid
                                        );
                                }
                            }
                        }
                    }
                    else
                    {
                        // Zero rows always fails here, preferring the placeholder-replaced custom
                        // message over the built-in one.
                        state.Reset();
                        if (!string.IsNullOrWhiteSpace(
                            field.ValidateOdbcFailMessage))
                        {
                            return_value =
                                InputTextValidationResult.Failure(
                                    context.PlaceholderReplacer.Replace(
                                        field.ValidateOdbcFailMessage),
                                    ValidationErrorCodes.ValueInvalid);
                        }
                        else
                        {
                            return_value =
                                InputTextValidationResult.Failure(
                                    "ODBC Validation Lookup Failed. 0 Rows " +
                                    "Found",
                                    ValidationErrorCodes.ValueInvalid);
                        }
                    }
                }
                finally
                {
                    // Runs after every branch, including when a viewer call throws.
                    query_results?.Dispose();
                }
                
                return return_value;
            }

            // Reached only when the statement equals the one last run, so a repeat validation
            // passes without querying or comparing the input.
            return InputTextValidationResult.Success();
        }
    }
}
