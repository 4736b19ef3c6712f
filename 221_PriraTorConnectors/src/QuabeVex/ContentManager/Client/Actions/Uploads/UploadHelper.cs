/*
 * Resolves the record an upload targets and converts user-entered custom field values into typed
 * properties for a record update. GetTargetRecord and ResolveRecordField choose a lookup by URI or
 * by number from the field's selected type. They return a failed Result, not an exception, when
 * the record is missing or the URI is not a whole number. ParseCustomFieldsAsync fetches the
 * record type's field definitions once and maps each non-ignored field name to its search clause
 * name. It parses each value by the selected type and throws on any name or value it cannot
 * handle.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using FluentResults;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions.Uploads
{
    internal sealed class UploadHelper
    {
        private readonly ILogger             _logger;
        private readonly TrimClient   _client;
        /// <summary>
        /// Matched without regard to case in ParseBooleanField, so 'yes', 'Y' and '1' all give
        /// true. A value in neither list throws.
        /// </summary>
        private static readonly string[]     BOOLEAN_TRUE_VALUES  = ["True", "T", "Yes", "Y", "1"];
        private static readonly string[]     BOOLEAN_FALSE_VALUES = ["False", "F", "No", "N", "0"];

        public UploadHelper(ILogger logger, TrimClient client)
        {
            _logger   = logger;
            _client   = client;
        }

        /// <summary>
        /// Uses the same dispatch as ResolveRecordField but with default GetRecordOptions, and
        /// copies the errors of the chosen lookup into a new failed Result.
        /// </summary>
        public async Task<Result<Record>> GetTargetRecord(ITargetField record_field, CancellationToken cancellation_token)
        {
            var upload_record = record_field.SelectedType == UploadFieldTypes.RECORD_URI_FIELD_TYPE
                ? await ResolveRecordFieldByUri( record_field, new GetRecordOptions(), cancellation_token ).ConfigureAwait( false )
                : await ResolveRecordFieldByNumber( record_field, new GetRecordOptions(), cancellation_token ).ConfigureAwait( false );

            if ( upload_record.IsFailed )
            {
                return Result.Fail( upload_record.Errors );
            }

            return Result.Ok( upload_record.Value );
        }

        /// <summary>
        /// Public form of the dispatch that lets callers pass their own GetRecordOptions.
        /// </summary>
        public async Task<Result<Record>> ResolveRecordField(ITargetField upload_field, GetRecordOptions options, CancellationToken cancellation_token)
        {
            return upload_field.SelectedType == UploadFieldTypes.RECORD_URI_FIELD_TYPE
                ? await ResolveRecordFieldByUri( upload_field, options, cancellation_token ).ConfigureAwait( false )
                : await ResolveRecordFieldByNumber( upload_field, options, cancellation_token ).ConfigureAwait( false );
        }

        /// <summary>
        /// Sends the raw value to the server. Zero results give a failed Result; otherwise the
        /// first result is returned, even if several match.
        /// </summary>
        private async Task<Result<Record>> ResolveRecordFieldByNumber(ITargetField upload_field, GetRecordOptions options, CancellationToken cancellation_token)
        {
            _logger.LogInformation("Getting record info by number: {Number}", upload_field.Value);

            var response = await _client.GetRecordByNumberAsync( upload_field.Value, options, cancellation_token ).ConfigureAwait(false);

            if (response.TotalResults == 0)
            {
                _logger.LogWarning("Could not find record by number: {Number}", upload_field.Value);
                return Result.Fail( $"Could not find record by number '{upload_field.Value}'." );
            }

            return Result.Ok(response.Results.First());
        }

        private async Task<Result<Record>> ResolveRecordFieldByUri(ITargetField upload_field, GetRecordOptions options, CancellationToken cancellation_token)
        {
            // A value that is not a whole number, such as '12a' or an empty string, fails here
            // without any server call.
            if (!long.TryParse( upload_field.Value, out var record_uri) )
            {
                _logger.LogWarning(" Value '{Uri}' is not a valid URI. UploadField={Field}", upload_field.Value, upload_field.Name);
                return Result.Fail( $"Value '{upload_field.Value}' is not a valid URI. UploadField={upload_field.Name}" );
            }

            _logger.LogInformation("Getting record info by uri: {Uri}", record_uri);

            var response = await _client.GetRecordByUriAsync( record_uri, options, cancellation_token ).ConfigureAwait(false);

            if (response.TotalResults == 0)
            {
                _logger.LogWarning("Could not find record by uri: {Uri}", record_uri);
                return Result.Fail( $"Could not find record by uri '{upload_field.Value}'." );
            }

            return Result.Ok(response.Results.First());
        }

        /// <summary>
        /// Blocks on the async version with no cancellation. UpdateRecordMetadataUploadProvider
        /// calls this form.
        /// </summary>
        public static FieldDictionary ParseCustomFields(ILogger logger, TrimClient client, RecordTypeRef record_type, IFieldsView<ITargetField> custom_fields)
        {
            return ParseCustomFieldsAsync(logger, client, record_type, custom_fields, CancellationToken.None).GetAwaiter().GetResult();
        }

        public static async Task<FieldDictionary> ParseCustomFieldsAsync(ILogger logger, TrimClient client, RecordTypeRef record_type, IFieldsView<ITargetField> custom_fields, CancellationToken cancellation_token)
        {
            // With no custom fields at all, the server is not queried and an empty dictionary is
            // returned.
            if ( !custom_fields.Any() )
            {
                return new FieldDictionary();
            }

            // Definitions are fetched once per call along with their SearchClauseName, which
            // becomes the dictionary key for each value.
            var fields       = await client.GetAllFieldDefinitionsForRecordTypeAsync( record_type.Uri.ToString(), new [] { "SearchClauseName" }, cancellation_token ).ConfigureAwait(false);
            var record_data  = new FieldDictionary();

            foreach (var custom_field in custom_fields)
            {
                // Ignored fields are left out of the dictionary entirely, unlike empty values,
                // which are added as null.
                if ( custom_field.IsIgnored )
                {
                    continue;
                }

                // The user's field name is matched to the definition's name without regard to
                // case. No match throws, with the record type URI in the message, and aborts the
                // whole parse.
                var field_definition = fields.FirstOrDefault( f => string.Equals( f.Name.Value, custom_field.Name, StringComparison.CurrentCultureIgnoreCase ) )
                                    ?? throw new Exception($"Could not find field definition by name '{custom_field.Name}' for record type '{record_type.Uri}'");

                var field_name       = field_definition.SearchClauseName.Value;

                logger.LogInformation( "Updating field: Id='{Id}  Name='{Name}' SelectedType='{SelectedType}' Value='{Value}'", field_name, custom_field.Name, custom_field.SelectedType, custom_field.Value );

                ITrimProperty? data = null;

                // An empty value gives a null entry for every type except Boolean, which gives a
                // property whose Value is null.
                switch ( custom_field.SelectedType )
                {
                    case UploadFieldTypes.BOOLEAN_FIELD_TYPE:
                        data = ParseBooleanField( custom_field );
                        break;
                    
                    case UploadFieldTypes.DATE_FIELD_TYPE:
                        if ( string.IsNullOrEmpty( custom_field.Value ) )
                        {
                            data = null;
                            break;
                        }
                        // Dates must be a four-digit year, month and day joined by hyphens, and
                        // the time part is marked clear.
                        if ( DateTime.TryParseExact( custom_field.Value, "yyyy'-'MM'-'dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var d ) )
                        {
                            data = new TrimDateTime { IsClear = false, IsTimeClear = true,  DateTime = d };
                            break;
                        }
                        throw new Exception($"Could not parse Date value '{custom_field.Value}'");

                    case UploadFieldTypes.DATE_TIME_FIELD_TYPE:
                        if ( string.IsNullOrEmpty( custom_field.Value ) )
                        {
                            data = null;
                            break;
                        }
                        // The zzz specifier needs an offset such as +02:00. Without one the exact
                        // parse fails and the code throws.
                        if ( DateTime.TryParseExact( custom_field.Value, "yyyy'-'MM'-'dd'T'HH':'mm':'sszzz", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var dt ) )
                        {
                            data = new TrimDateTime { IsClear = false, IsTimeClear = false, DateTime = dt };
                            break;
                        }
                        throw new Exception($"Could not parse DateTime value '{custom_field.Value}'");

                    case UploadFieldTypes.DECIMAL_FIELD_TYPE:
                        if ( string.IsNullOrEmpty( custom_field.Value ) )
                        {
                            data = null;
                            break;
                        }
                        // This parse uses the invariant culture, so the decimal separator is a dot
                        // whatever the machine's settings.
                        if ( decimal.TryParse( custom_field.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var dec ) )
                        {
                            // NumberStyles.Number also accepts a sign and thousands separators, so
                            // '-1,234.5' parses to -1234.5.
                            data = new TrimProperty<decimal>{ Value = dec };
                            break;
                        }
                        throw new Exception($"Could not parse Decimal value '{custom_field.Value}'");

                    case UploadFieldTypes.INTEGER_FIELD_TYPE:
                        if ( string.IsNullOrEmpty( custom_field.Value ) )
                        {
                            data = null;
                            break;
                        }
                        // Parses with the current culture and integer style, so '1,000' or '1.5'
                        // fails and throws. The same holds for Long below.
                        if ( int.TryParse( custom_field.Value, out var i ) )
                        {
                            data = new TrimProperty<int> { Value = i };
                            break;
                        }
                        throw new Exception($"Could not parse Integer value '{custom_field.Value}'");

                    case UploadFieldTypes.LONG_FIELD_TYPE:
                        if ( string.IsNullOrEmpty( custom_field.Value ) )
                        {
                            data = null;
                            break;
                        }
                        if ( long.TryParse( custom_field.Value, out var l ) )
                        {
                            data = new TrimProperty<long>{ Value = l };
                            break;
                        }
                        throw new Exception($"Could not parse Long value '{custom_field.Value}'");

                    // Record Number, Record Uri, Location and any unknown type fall through to
                    // here and are sent as plain strings.
                    case UploadFieldTypes.STRING_FIELD_TYPE:
                    default:
                        if ( string.IsNullOrEmpty( custom_field.Value ) )
                        {
                            data = null;
                            break;
                        }
                        data = new TrimStringProperty { Value = custom_field.Value };
                        break;
                }
                // The key is the search clause name, and null data is added for empty values too.
                record_data.Add( field_name, data );
            }

            return record_data;
        }

        /// <summary>
        /// An empty value gives a null-valued property, a listed true or false word gives that
        /// value, and anything else throws.
        /// </summary>
        private static TrimProperty<bool> ParseBooleanField(ITargetField custom_field)
        {
            if (string.IsNullOrEmpty( custom_field.Value ) )
            {
                return new TrimProperty<bool>{ Value = null };
            }

            if (BOOLEAN_TRUE_VALUES.Contains( custom_field.Value, StringComparer.CurrentCultureIgnoreCase ) )
            {
                return new TrimProperty<bool>{ Value = true };
            }

            if (BOOLEAN_FALSE_VALUES.Contains( custom_field.Value, StringComparer.CurrentCultureIgnoreCase ) )
            {
                return new TrimProperty<bool>{ Value = false };
            }
            throw new Exception($"Could not parse Boolean value '{custom_field.Value}'");
        }
    }
}
